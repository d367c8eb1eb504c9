/*
 * Supplies a fixed build stamp string that CWkTool passes on unchanged.
 */
namespace Valralix.Mobile.Utils
{
    public class CWkBuildVersion
    {
        public static string GetWkBuildVersion()
        {
            return "27.10.2022 15:58:03 30.1";
        }
    }
}
