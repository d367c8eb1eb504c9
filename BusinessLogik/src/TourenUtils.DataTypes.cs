/*
 * Static helpers for tour data that read from the database through CDbCursorSql. Each query method
 * builds SQL with string.Format, passes every inserted value through SqlEscape, opens a cursor and
 * reads either the first row or all rows. When no row matches, the methods return fixed defaults
 * such as an empty list, empty strings, -1 or EUR. Some lookups depend on global state rather than
 * on parameters: the INI company setting and the current tour and station held by
 * CBcSetup.Instance. GetLastOpenTourposID combines two other TourenUtils methods instead of
 * querying directly.
 */
using System;
using System.Collections.Generic;

using JalreRio;

namespace BusinessLogik
{
    public partial class TourenUtils
    {
        /// <summary>
        /// Three independent goods-type flags; the constructor sets all of them to false.
        /// </summary>
        public class VE_WAREN_TYPEN
        {
            public bool bVorgeladen;
            public bool bNormalWare;
            public bool bWertsendung;
            public VE_WAREN_TYPEN()
            {
                bVorgeladen = false;
                bNormalWare = false;
                bWertsendung = false;
            }
        }


        /// <summary>
        /// One row of the Versandeinheit table, with one field per selected column.
        /// </summary>
        public class VERSANDEINHEIT_DATEN
        {
            public string strVEID;
            public string strTourposLaden;
            public string strTourposEntladen;
            public string strOrgAuNr;
            public string strArtNr;
            public string strBestNr;
            public string strBarcode;
            public string strLSNR;
            public int iStatusEntladen;
            public int iStatusLaden;
            

            /// <summary>
            /// bLaden picks the matching column: VE_ID_TOURPOS_LADEN when true,
            /// VE_ID_TOURPOS_ENTLADEN when false. The result is an empty list when no row matches.
            /// </summary>
            public static List<VERSANDEINHEIT_DATEN> CreateList(string strTourPosID, bool bLaden)
            {
                List<VERSANDEINHEIT_DATEN> l = new List<VERSANDEINHEIT_DATEN>();

                CDbCursorSql ds = new CDbCursorSql();
                string sSQl;
                if (bLaden)
                {
                    sSQl = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_ORGAUNR, VE_ARTIKEL_NR, VE_BESTELL_NR, VE_BARCODE, VE_LSNR, VE_ENTLADEN_STATUS, VE_LADEN_STATUS FROM Versandeinheit WHERE (VE_ID_TOURPOS_LADEN = '{0}')"), SqlEscape(strTourPosID));
                }
                else
                {
                    sSQl = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_ORGAUNR, VE_ARTIKEL_NR, VE_BESTELL_NR, VE_BARCODE, VE_LSNR, VE_ENTLADEN_STATUS, VE_LADEN_STATUS FROM Versandeinheit WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}')"), SqlEscape(strTourPosID));
                }
                {
                    // The company name comes from section Allgemein, key Firma of the INI_Ablauf
                    // settings, and defaults to VALRALIX when the key is absent.
                    string sFirma = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"));
                    if (sFirma == CWKLNG.NOWKT("RENVIVO"))
                    {
                        // The condition is appended after the closing parenthesis of the WHERE
                        // clause, so it is ANDed with it. In SQL, rows where VE_KENNZEICHEN3 is
                        // NULL are dropped as well, because NULL <> 1 is not true.
                        sSQl += PrabordDB.CWKLNG.NOWKT(" AND VE_KENNZEICHEN3 <> 1");
                    }
                }
                ds.Open(sSQl);

                l = new List<VERSANDEINHEIT_DATEN>();
                // A false MoveFirst means no rows, so the loop body never runs; otherwise do-while
                // reads the current row before each MoveNext.
                if (ds.MoveFirst())
                {
                    do
                    {
                        VERSANDEINHEIT_DATEN ve = new VERSANDEINHEIT_DATEN();
                        ve.strVEID = ds.GetString(PrabordDB.CWKLNG.NOWKT("VE_ID"));
                        ve.strTourposLaden = ds.GetValue(PrabordDB.CWKLNG.NOWKT("VE_ID_TOURPOS_LADEN"));
                        ve.strTourposEntladen = ds.GetValue(PrabordDB.CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN"));
                        ve.strOrgAuNr = ds.GetValue(PrabordDB.CWKLNG.NOWKT("VE_ORGAUNR"));
                        ve.strArtNr = ds.GetValue(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NR"));
                        ve.strBestNr = ds.GetValue(PrabordDB.CWKLNG.NOWKT("VE_BESTELL_NR"));
                        ve.strBarcode = ds.GetValue(PrabordDB.CWKLNG.NOWKT("VE_BARCODE"));
                        ve.strLSNR = ds.GetValue(PrabordDB.CWKLNG.NOWKT("VE_LSNR"));
                        ve.iStatusEntladen = ds.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
                        ve.iStatusLaden = ds.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));
                        l.Add(ve);
                    }
                    while (ds.MoveNext());
                }
                ds.Close();

                return l;
            }
        }


        private static readonly int KM_KONTEXT_MANUELL = 1;
        private static readonly int KM_KONTEXT_AUTO = 0;

        /// <summary>
        /// Static, so this array is shared by every caller of TourenUtils for the lifetime of the
        /// process.
        /// </summary>
        private static CStringArray arStrGemeldeteKartenIDs = new CStringArray();




        //
        // Liefert Waehrungssymobl (nach ISO 4217) zu einer Tourstation.
        //
        public static string GetCurrencySymbol(bool bHtml)
        {
            // EUR is kept when the station row is missing.
            string sResult = CWKLNG.NOWKT("EUR"); // Default

            // The station is identified by the current TOURPOS_ID and TOURID in CBcSetup.Instance
            // rather than by a parameter, so the result follows the global setup state.
            string strSql = string.Format(CWKLNG.NOWKT("SELECT TOURPOS_CURRENCY FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"),
                SqlEscape(CBcSetup.Instance.m_strTourPosID), SqlEscape(CBcSetup.Instance.m_strTourID));
            using (CDbCursorSql ds = new CDbCursorSql())
            {
                ds.Open(strSql);
                if (ds.MoveFirst())
                {
                    sResult = ds.GetString(CWKLNG.NOWKT("TOURPOS_CURRENCY"));
                    // A null or empty column value also falls back to EUR.
                    if (String.IsNullOrEmpty(sResult))
                    {
                        sResult = CWKLNG.NOWKT("EUR");
                    }
                }
            }

            // The ISO code is converted into either an HTML or a plain-text symbol by
            // WkCurrencyISO.
            if (bHtml)
            {
                return WkCurrencyISO.IsoToHtml(sResult);
            }
            else
            {
                return WkCurrencyISO.IsoToText(sResult);
            }
        }


        public static void GetFollowMeIDs(string strTourPosID, out string strFollowMeIDAnfahrt, out string strFollowMeIDAbfahrt)
        {

            // Both out values stay empty when no station row matches strTourPosID.
            strFollowMeIDAnfahrt = "";
            strFollowMeIDAbfahrt = "";

            using (CDbCursorSql ds = new CDbCursorSql())
            {
                string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_FOLLOW_ME_ID_ANFAHRT, TOURPOS_FOLLOW_ME_ID_ABFAHRT FROM Tourstation WHERE TOURPOS_ID = '{0}' "), SqlEscape(strTourPosID));
                ds.Open(strSql);
                if (ds.MoveFirst())
                {
                    strFollowMeIDAnfahrt = ds.GetValue(PrabordDB.CWKLNG.NOWKT("TOURPOS_FOLLOW_ME_ID_ANFAHRT"));
                    strFollowMeIDAbfahrt = ds.GetValue(PrabordDB.CWKLNG.NOWKT("TOURPOS_FOLLOW_ME_ID_ABFAHRT"));
                }
            }
        }


        public static int GetCount_VerwalterLeergutabladestellen(string strTourID, string strVerwalterNummer, string strVerwalterArt)
        {
            // -1 is returned only when the cursor yields no row at all; otherwise the COUNT value,
            // possibly 0, is returned.
            int iResult = -1;
            using (CDbCursorSql ds = new CDbCursorSql())
            {
                // The count is filtered only by administrator number and type.
                string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Leergutabladestellen WHERE LGAS_VW_NR = '{0}' AND  LGAS_VW_ART = '{1}'"), SqlEscape(strVerwalterNummer), SqlEscape(strVerwalterArt));
                ds.Open(strSql);
                if (ds.MoveFirst())
                {
                    iResult = ds.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ"));
                }

                return iResult;
            }
        }



        /// <summary>
        /// Walks the tour positions backwards, in the order GetTourPositionenZurTour fills them,
        /// and returns the first one whose status is neither Storniert nor Beendet. For example,
        /// with positions A, B and C where C is Beendet and B is open, the result is B.
        /// String.Empty is returned when the tour has no positions or all of them are closed.
        /// </summary>
        public static string GetLastOpenTourposID(string strTourID)
        {
            CStringArray sa = new CStringArray();

            TourenUtils.GetTourPositionenZurTour(strTourID, sa);

            for (int i = sa.GetCount() - 1; i >= 0; i--)
            {
                string strTourposID = sa.GetAt(i);

                int iTourposstat = TourenUtils.GetTourposStatus(strTourID, strTourposID);
                if (iTourposstat != TourposStatus.Storniert && iTourposstat != TourposStatus.Beendet)
                {
                    return strTourposID;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Static hashtables, shared by all callers across the process.
        /// </summary>
        private static System.Collections.Hashtable m_SortimentBez = new System.Collections.Hashtable();
        private static System.Collections.Hashtable m_TranslateLademittel = new System.Collections.Hashtable();

        /// <summary>
        /// Maps the current OS to a SQLite provider name: Android.Database.Sqlite on Android,
        /// Mono.Data.Sqlite on Windows, and an empty string for any other OS value.
        /// </summary>
        private static string GetDbType()
        {
            switch (WkEnvironment.Instance.OS)
            {
                case WkEnvironment.OS_ANDROID:
                    return "Android.Database.Sqlite";
                case WkEnvironment.OS_WINDOWS:
                    return "Mono.Data.Sqlite";
                default:
                    return string.Empty;
            }

        }



    }
}
