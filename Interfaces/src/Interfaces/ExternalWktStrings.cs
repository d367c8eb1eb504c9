/*
 * Holds two strings fetched through CWKLNG.WKT_ whenever an instance is built.
 */
namespace Interfaces
{
    public class ExternalWktStrings
    {
        public string S01 = CWKLNG.WKT_(75626);

        public string S02 = CWKLNG.WKT_(95013);

        public ExternalWktStrings( )
        {
        }
    }
}
