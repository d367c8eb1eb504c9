/*
 * Loads one tour position row from the Tourstation table into a plain object of public fields.
 * Create builds and runs the query for a tour ID and position ID pair, then hands the open cursor
 * to Load. Load reads each column into the matching field and translates the stored status code.
 * Both return null instead of an object when input is missing or no row matches.
 */
using System;
using JalreRio;
using System.Linq;
using System.Text;

namespace BusinessLogik
{
    public class TOURPOS_DATA
    {
        public string strTourPosID;
        public string strTourID;
        public int iTourPosLfNr;
        public string strKdNr;
        public string strKdArt;
        public string strTankID;
        public string strName1;
        public string strName2;
        public string strStrasse;
        public string strLand;
        public string strPLZ;
        public string strOrt;
        public string strKdGebiet;
        public COleDateTime odtAnkunftPlan; // Tageszeit
        public COleDateTime odtAbfahrtPlan; // Tageszeit
        public COleDateTime odtTerminVon; // Tageszeit VON
        public COleDateTime odtTerminBis; // Tageszeit BIS
        public COleDateTime odtTermin2Von; // Tageszeit VON alternativ
        public COleDateTime odtTermin2Bis; // Tageszeit BIS alternativ
        public string strTelefonNr;
        public string strMobilTelefonNr;
        public int iStatus;
        public string strKdKlassifizierung;
        public string strBemerkung2;
        public string strKzTourPosManuell;

        /// <summary>
        /// Returns null for a null or empty ID, or when the query finds no row. Otherwise only the
        /// first row the cursor yields is read.
        /// </summary>
        public static TOURPOS_DATA Create(string strTourId, string strTourPosId)
        {
            if (string.IsNullOrEmpty(strTourId) || string.IsNullOrEmpty(strTourPosId))
                return null;

            using CDbCursorSql aOleDbSql = new CDbCursorSql();
            // Each ID has its single quotes doubled before it goes inside the quoted SQL literals,
            // so an ID A'B appears as A''B in the query text. The position ID fills the first
            // placeholder and the tour ID the second.
            string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * from Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), strTourPosId.Replace("'", "''"), strTourId.Replace("'", "''"));
            aOleDbSql.Open(strSql);
            if (!aOleDbSql.MoveFirst())
                return null;

            // Load must read every value here, because the using declaration disposes the cursor
            // when this method returns.
            return TOURPOS_DATA.Load(aOleDbSql);
        }
        /// <summary>
        /// Reads the current row of any IWkDataItem, so a caller other than Create can pass its own
        /// cursor already positioned on a row. Returns null for a null source.
        /// </summary>
        public static TOURPOS_DATA Load(IWkDataItem aOleDbSql)
        {
            if (aOleDbSql == null)
                return null;

            TOURPOS_DATA aTourPos = new TOURPOS_DATA();
            aTourPos.strTourPosID = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_ID"));
            aTourPos.strTourID = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_TOURID"));
            aTourPos.strKdNr = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_KDNR"));
            aTourPos.strKdArt = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_KD_ART"));
            aTourPos.strTankID = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_TANK_ID"));
            aTourPos.strName1 = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_NAME1"));
            aTourPos.strName2 = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_NAME2"));
            aTourPos.strStrasse = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_STRASSE"));
            aTourPos.strLand = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_LAND"));
            aTourPos.strPLZ = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_PLZ"));
            aTourPos.strOrt = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_ORT"));
            aTourPos.strKdGebiet = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_KD_GEBIET"));
            aTourPos.odtAnkunftPlan = aOleDbSql.GetDateTime(global::CWKLNG.NOWKT("TOURPOS_ANKUNFT_PLAN"));

            // Terminvon/bis

            aTourPos.odtTerminVon = aOleDbSql.GetDateTime(global::CWKLNG.NOWKT("TOURPOS_TERMIN_VON"));
            aTourPos.odtTerminBis = aOleDbSql.GetDateTime(global::CWKLNG.NOWKT("TOURPOS_TERMIN_BIS"));
            aTourPos.odtTermin2Von = aOleDbSql.GetDateTime(global::CWKLNG.NOWKT("TOURPOS_TERMIN_VON2"));
            aTourPos.odtTermin2Bis = aOleDbSql.GetDateTime(global::CWKLNG.NOWKT("TOURPOS_TERMIN_BIS2"));

            aTourPos.strTelefonNr = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_TELEFON"));
            aTourPos.strMobilTelefonNr = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_MOBILTELEFON"));
            aTourPos.strKdKlassifizierung = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_KD_KLASSIFIZIERUNG"));
            aTourPos.strBemerkung2 = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_BEMERKUNG2"));

            aTourPos.iTourPosLfNr = (int)aOleDbSql.GetInt(global::CWKLNG.NOWKT("TOURPOS_LFNR"));

            aTourPos.odtAbfahrtPlan = aOleDbSql.GetDateTime(global::CWKLNG.NOWKT("TOURPOS_ABFAHRT_PLAN"));

            int iTmp = 0;
            // The raw status is kept in iTmp and only translated below, so iStatus never holds the
            // database value directly.
            iTmp = (int)aOleDbSql.GetInt(global::CWKLNG.NOWKT("TOURPOS_STATUS"));
            aTourPos.strKzTourPosManuell = aOleDbSql.GetString(global::CWKLNG.NOWKT("TOURPOS_MANUELL"));

            // Umwandlung der verschiedenen Status

            aTourPos.iStatus = 0;

            // Maps the stored status to iStatus: 5 becomes 1, 4 becomes 7, and every other value,
            // including 0 or an unknown code, becomes 0. For example, a row with TOURPOS_STATUS 4
            // loads with iStatus 7.
            if (iTmp == 5)
            {
                aTourPos.iStatus = 1;
            }
            else if (iTmp == 4)
            {
                aTourPos.iStatus = 7;
            }

            return aTourPos;
        }

    }
}
