/*
 * Holds one order line as a record of public fields. The constructor sets every string field
 * except the unit to an empty string, so a new line has no nulls in its text fields.
 */
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// One load or unload order line; the defaults give an undeleted head-office line in litres
    /// with zero target and actual quantities.
    /// </summary>
    public class LADEN_AUFTRAG
    {
        public bool bVorgabeZentrale;
        public int iAbsaugAuftrag;
        public bool bDalrelio;
        public string strControlID;
        public string strAuftragNr;
        public string strPosIDLaden;
        public string strPosIDEntladen;
        public string strArtikelNr;
        public string strArtikelName;
        public string strAbholNr;
        public string strEinheit;
        public double dMengeSoll;
        public double dMengeIst;
        public string strLadescheinNr;
        public bool bGeloescht;
        public COleDateTime odtZeitpunktLaden;

        /// <summary>
        /// Nothing is checked here or on later assignments. Any code holding the object can set the
        /// fields to any value, including null, after construction.
        /// </summary>
        public LADEN_AUFTRAG()
        {
            bVorgabeZentrale = true;
            // -1 is the default here.
            iAbsaugAuftrag = -1;
            bDalrelio = false;
            strControlID = "";
            strAuftragNr = "";
            strPosIDLaden = "";
            strPosIDEntladen = "";
            strArtikelNr = "";
            strArtikelName = "";
            strAbholNr = "";
            strEinheit = "L";
            dMengeSoll = 0;
            dMengeIst = 0;
            strLadescheinNr = "";
            bGeloescht = false;
            odtZeitpunktLaden = new COleDateTime();
        }
    }
}
