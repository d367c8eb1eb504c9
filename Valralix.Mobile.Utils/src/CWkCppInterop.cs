/*
 * Supplies the fixed version string that CWkTool uses until SetWkVersion replaces it.
 */
namespace Valralix.Mobile.Utils
{
    public class CWkCppInterop
    {
        public static string GetWkVersion()
        {
            return "2021.04CalriliaR2.07";
        }
    }
}
