/*
 * Holds an article number and name as public strings, both starting empty rather than null.
 */
using JalreRio;
using WkDbInterface;


namespace BusinessLogik
{
    public class ARTIKEL_DATEN
    {
        public string strArtikelNr;
        public string strArtikelName;

        public ARTIKEL_DATEN()
        {
            strArtikelNr = "";
            strArtikelName = "";
        }
    }
}
