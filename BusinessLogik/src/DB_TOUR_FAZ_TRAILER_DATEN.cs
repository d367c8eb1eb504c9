/*
 * Holds number, plate and three weight values for the Faz and for the trailer, plus the
 * strFazNummerOrg and strTrailerNummerOrg fields. The constructor sets every string to empty and
 * every weight to zero, so a fresh object reads as blank and no field is null.
 */
namespace BusinessLogik
{
    public class DB_TOUR_FAZ_TRAILER_DATEN
    {
        public string strFazNummer;
        public string strFazKennzeichen;
        public int iFazLadegewicht;
        public int iFazLeergewicht;
        public int iFazGesamtgewicht;
        public string strTrailerNummer;
        public string strTrailerKennzeichen;
        public int iTrailerLadegewicht;
        public int iTrailerLeergewicht;
        public int iTrailerGesamtgewicht;
        public string strFazNummerOrg;
        public string strTrailerNummerOrg;

        public DB_TOUR_FAZ_TRAILER_DATEN()
        {            
            iFazLadegewicht = 0;
            iFazLeergewicht = 0;
            iFazGesamtgewicht = 0;
            iTrailerLadegewicht = 0;
            iTrailerLeergewicht = 0;
            iTrailerGesamtgewicht = 0;
            strFazNummer = "";
            strFazKennzeichen = "";
            strTrailerNummer = "";
            strTrailerKennzeichen = "";
            strFazNummerOrg = "";
            strTrailerNummerOrg = "";
        }      
    }
}
