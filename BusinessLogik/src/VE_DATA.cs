/*
 * Plain data holders for shipping-unit records, with public fields and no behaviour beyond
 * constructor defaults. VE_DATA_STORNO has no constructor, so every one of its strings starts
 * null.
 */
namespace BusinessLogik
{
    public class VE_DATA_STORNO
    {
        public string strVEID;
        public string strTourPosLaden;
        public string strTourPosEntladen;
        public string strLsNr;
        public string strArtikelNr;
        public string strOrgAuNr;
        public string strBestellNr;
    }
	
    /// <summary>
    /// Only iStatus is set, to 0, which is its default anyway; every string field starts null.
    /// </summary>
    public class DB_ENTLADEN_SORT_DATEN
    {
        public string strVE_ID;
        public string strBarcode;
        public string strWBZ;
        public string strOrgAuNr;
        public string strTOURPOS_Name1;
        public string strSortimentName;
        public int iStatus;
        public string strVE_BarcodeGestell;

        public DB_ENTLADEN_SORT_DATEN()
        {
            iStatus = 0;
        }
    }

    public class DB_LADEN_SORT_DATEN
    {
        public string strVE_ID;
        public string strBarcode;
        public string strWBZ;
        public string strOrgAuNr;
        public string strVE_BarcodeGestell;
        public string strTOURPOS_KdNr;
        public string strTOURPOS_Name1;
        public string strTOURPOS_Name2;
        public string strVEZeichenNr;
        public string strSortimentName;
        public string strMW_HG;
        public string strLadezone;
        public string strPackart;

        public int iSortimentID;
        public int iStatus;

        /// <summary>
        /// Most strings start empty and iSortimentID starts at -1; strWBZ and the three strTOURPOS_
        /// fields are not set here and stay null.
        /// </summary>
        public DB_LADEN_SORT_DATEN()
        {
            iStatus = 0;
            strSortimentName = string.Empty;
            iSortimentID = -1;
            strBarcode = string.Empty;
            strOrgAuNr = string.Empty;
            strVE_BarcodeGestell = string.Empty;
            strVE_ID = string.Empty;
            strVEZeichenNr = string.Empty;
            strMW_HG = string.Empty;
            strLadezone = string.Empty;
            strPackart = string.Empty;
        }
    }
}
