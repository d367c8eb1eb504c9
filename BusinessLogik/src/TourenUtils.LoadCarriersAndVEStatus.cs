/*
 * Reads and writes several tables with SQL text built by string formatting and run on a
 * short-lived CDbCursorSql: load-carrier movements per tour position, inbox and outbox messages,
 * tour stations and shipping-unit status. Many methods take the current tour position and the
 * device's driver and co-driver from CBcSetup.Instance, and the status writers take the position
 * from WkSessionData.Instance, so both must be filled before these calls.
 * UpdateInsertLademittelBeweg asks ExistLademittelBeweg first and then calls the update or insert
 * method, and the short UpdateVEStatus overload reads via GetVEStatus before it delegates to the
 * full overload. Some writes run between TR.Begin and TR.End, others call SQLExecute directly.
 */
using System;
using System.Linq;
using JalreRio;
using WkDbInterface;
using static BusinessLogik.PrabordDB.CWKLNG;

namespace BusinessLogik
{
    public partial class TourenUtils
    {
        /// <summary>
        /// Adds up loaded and unloaded counts over every movement row of one tour position; e.g.
        /// rows (geladen 5, entladen 3) and (2, 4) give 7 and 7.
        /// </summary>
        public static void LMBSummeGeladenEntladen(string strTourPosId, out int iSUMAnzGeladen, out int iSUMAnzEntladen)
        {
            // Both outputs start at zero so that the early returns still leave defined values.
            iSUMAnzGeladen = 0;
            iSUMAnzEntladen = 0;

            if (String.IsNullOrEmpty(strTourPosId))
            {
                return;
            }

            string strSql = NOWKT("SELECT SUM(LMB_ANZ_GELADEN) AS SUM_LMB_ANZ_GELADEN, SUM(LMB_ANZ_ENTLADEN) AS SUM_LMB_ANZ_ENTLADEN ");
            strSql += NOWKT("FROM Lademittelbewegungen ");

            string strWhere = string.Format(NOWKT("WHERE LMB_TOURPOS_ID = '{0}'"), SqlText(strTourPosId));
            strSql += strWhere;

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.Open(strSql);
                // If the cursor yields no row the zeros set above are what the caller gets.
                if (!dbc.MoveFirst())
                    return;

                iSUMAnzGeladen = dbc.GetInt(NOWKT("SUM_LMB_ANZ_GELADEN"));
                iSUMAnzEntladen = dbc.GetInt(NOWKT("SUM_LMB_ANZ_ENTLADEN"));
            }
        }

        /// <summary>
        /// Reports whether each movement row of the current tour position
        /// (CBcSetup.Instance.m_strTourPosID) has equal loaded and unloaded counts. Rows are
        /// compared one by one, not summed per carrier: rows (3,3) and (2,1) give false at the
        /// second row. A position with no rows counts as balanced and returns true.
        /// </summary>
        public static bool LMBKontoAusgeglichen()
        {
            Boolean bAusgeglichen = true;

            string strSql = NOWKT("SELECT LMB_LM_ID, LMB_ANZ_GELADEN, LMB_ANZ_ENTLADEN ");
            strSql += NOWKT("FROM Lademittelbewegungen ");

            string strWhere = string.Format(NOWKT("WHERE LMB_TOURPOS_ID = '{0}'"), CBcSetup.Instance.m_strTourPosID);
            strSql += strWhere;

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.Open(strSql);
                if (!dbc.MoveFirst())
                    return bAusgeglichen;

                do
                {
                    int geladen = dbc.GetInt(NOWKT("LMB_ANZ_GELADEN"));
                    int entladen = dbc.GetInt(NOWKT("LMB_ANZ_ENTLADEN"));
                    if (geladen != entladen)
                    {
                        bAusgeglichen = false;
                        // The first unequal row decides the result, so the loop stops there.
                        break;
                    }
                }while (dbc.MoveNext());
            }
            return bAusgeglichen;
        }
        /// <summary>
        /// Overwrites the counts and the processed flag of the row keyed by carrier, tour position
        /// and pool number. iAb goes to LMB_ANZ_ENTLADEN and iZu to LMB_ANZ_GELADEN, the same
        /// mapping as the insert and the reader below.
        /// </summary>
        public static void UpdateLademittelBeweg(string strTourPosID, int iLMID, int iTmpool_nr, int iAb, int iZu, int iKennzBearbeitet)
        {
            string strSql = string.Format(NOWKT("UPDATE Lademittelbewegungen SET LMB_KZ_BEARBEITET = {0}, LMB_ANZ_ENTLADEN = {1}, LMB_ANZ_GELADEN = {2} "), iKennzBearbeitet, iAb, iZu);
            string strWhere = string.Format(NOWKT("WHERE LMB_LM_ID = {0} AND LMB_TOURPOS_ID = '{1}' AND LMB_TMPOOL_NR = {2}"), iLMID, SqlText(strTourPosID), iTmpool_nr);
            strSql += strWhere;

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                TR.Begin();
                dbc.SQLExecute(strSql);
                TR.End();
            }
        }
        /// <summary>
        /// Creates a movement row with the same key and column mapping as the update;
        /// LMB_KZ_GELOESCHT and LMB_KONTO_AKTUELL are always written as 0.
        /// </summary>
        public static void InsertLademittelBeweg(string strTourPosID, int iLMID, int iTmpool_nr, int iAb, int iZu, int iKennzBearbeitet)
        {
            string strSql = string.Format(
            NOWKT("INSERT INTO Lademittelbewegungen (LMB_LM_ID, LMB_TOURPOS_ID, LMB_ANZ_ENTLADEN, LMB_ANZ_GELADEN, LMB_KZ_GELOESCHT, LMB_KONTO_AKTUELL, LMB_TMPOOL_NR, LMB_KZ_BEARBEITET) VALUES ({0},'{1}',{2},{3},{4},{5},{6},{7})"),
                 iLMID, SqlText(strTourPosID), iAb, iZu, 0, 0, iTmpool_nr, iKennzBearbeitet);

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                TR.Begin();
                dbc.SQLExecute(strSql);
                TR.End();
            }
        }

        /// <summary>
        /// Looks up the row keyed by carrier, tour position and pool number; on a hit it returns
        /// true and hands back its LMB_KZ_BEARBEITET, otherwise false with the flag left at 0.
        /// </summary>
        public static bool ExistLademittelBeweg(string strTourPosID, int iLMID, int iTmpool_nr, out int iKennzBearbeitet)
        {
            iKennzBearbeitet = 0;
            bool bExist = false;
            string strSql = NOWKT("SELECT LMB_LM_ID, LMB_KZ_BEARBEITET FROM  Lademittelbewegungen ");
            string strWhere = string.Format(NOWKT("WHERE LMB_LM_ID = {0} AND LMB_TOURPOS_ID = '{1}' AND LMB_TMPOOL_NR = {2}"), iLMID, SqlText(strTourPosID), iTmpool_nr);
            strSql += strWhere;

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.Open(strSql);
                if (dbc.MoveFirst())
                {
                    iKennzBearbeitet = dbc.GetInt(NOWKT("LMB_KZ_BEARBEITET"));
                    bExist = true;
                }
                return bExist;
            }
        }
        /// <summary>
        /// Reads loaded (iZu) and unloaded (iAb) counts for a carrier on a tour position. The key
        /// here has no pool number, so when several pool rows exist the values come from whichever
        /// row the cursor returns first; with no row both stay 0.
        /// </summary>
        public static void GetLademittelBewegAbZu(string strTourPosID, int iLMID,  out int iAb, out int iZu)
        {
            iZu = 0;
            iAb = 0;
            string strSql = NOWKT("SELECT LMB_ANZ_GELADEN, LMB_ANZ_ENTLADEN FROM  Lademittelbewegungen ");
            string strWhere = string.Format(NOWKT("WHERE LMB_LM_ID = {0} AND LMB_TOURPOS_ID = '{1}'"), iLMID, SqlText(strTourPosID));
            strSql += strWhere;

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.Open(strSql);
                if (dbc.MoveFirst())
                {
                    iZu = dbc.GetInt(NOWKT("LMB_ANZ_GELADEN"));
                    iAb = dbc.GetInt(NOWKT("LMB_ANZ_ENTLADEN"));
                }
            }

        }

        /// <summary>
        /// Writes one movement as update-or-insert, keyed by carrier, tour position and pool
        /// number. For an existing row the stored processed flag is kept unless the caller passes
        /// 1: stored 1 with 0 passed stays 1, stored 0 with 1 passed becomes 1, stored 0 with 0
        /// passed stays 0. A new row takes the passed flag as it is.
        /// </summary>
        public static void UpdateInsertLademittelBeweg(string strTourPosID, int iLMID, int iTmpool_nr, int iAb, int iZu, int iKennzBearbeitet)
        {
            int bBearb;
            if (ExistLademittelBeweg(strTourPosID, iLMID, iTmpool_nr, out bBearb))
            {
                if (iKennzBearbeitet == 1) //wenn bearbeitet auf 1 setzen, sonst gesamten WErt verwenden
                    bBearb = 1;
                UpdateLademittelBeweg(strTourPosID, iLMID, iTmpool_nr, iAb, iZu, bBearb);
            }
            else
                InsertLademittelBeweg(strTourPosID, iLMID, iTmpool_nr, iAb, iZu, iKennzBearbeitet);
        }

        /// <summary>
        /// Deletes every movement row of the carrier on this tour position, whatever its pool
        /// number, since the condition leaves LMB_TMPOOL_NR out.
        /// </summary>
        public static void DeleteLademittelBeweg(string strTourPosID, int iLMID)
        {
            string strSql = string.Format(NOWKT("DELETE FROM Lademittelbewegungen WHERE LMB_LM_ID = {0} AND LMB_TOURPOS_ID = '{1}'"), iLMID, SqlText(strTourPosID));

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                TR.Begin();
                dbc.SQLExecute(strSql);
                TR.End();
            }
        }

        //Als Manuell angelegt kennzeichnen
        public static void SetLademittelBewegManuellAngelegt(string strTourPosID, int iLMID, int iTmpool_nr)
        {
            string strSql = string.Format(NOWKT("UPDATE Lademittelbewegungen SET LMB_KZ_MANUELL_ANGELEGT = 1 WHERE LMB_LM_ID = {0} AND LMB_TOURPOS_ID = '{1}' AND LMB_TMPOOL_NR = {2}"), iLMID, SqlText(strTourPosID), iTmpool_nr);

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                TR.Begin();
                dbc.SQLExecute(strSql);
                TR.End();
            }
        }

        /// <summary>
        /// Returns the number of rows in TransportmittelPool; the aggregate query yields a single
        /// row, which is read without checking MoveFirst.
        /// </summary>
        public static int TmPoolCount()
        {
            string strSql = NOWKT("SELECT COUNT(*) AS ANZ FROM TransportmittelPool");
            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.Open(strSql);
                dbc.MoveFirst();
                return dbc.GetInt(global::CWKLNG.NOWKT("ANZ"));
            }
        }

        /// <summary>
        /// Sets the read flag to 1 or 0 on every inbox row that carries the given original message
        /// id.
        /// </summary>
        public static void UpdatePEStatusGelesen(Int64 iOrgPEID, Boolean bGelesen)
        {
            string strSql;
            if (bGelesen)
            {
                strSql = string.Format(NOWKT("UPDATE Posteingang SET PE_KZ_GELESEN = 1 WHERE PE_ORGID = {0}"), iOrgPEID);
            }
            else
            {
                strSql = string.Format(NOWKT("UPDATE Posteingang SET PE_KZ_GELESEN = 0 WHERE PE_ORGID = {0}"), iOrgPEID);
            }

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                TR.Begin();
                dbc.SQLExecute(strSql);
                TR.End();
            }
        }
         
        /// <summary>
        /// Returns true only when a matching inbox row exists and its read flag is nonzero; an
        /// unknown id gives false.
        /// </summary>
        public static Boolean NachrichtIstGelesen(Int64 iOrgPEID)
        {
            string strSql = string.Format(NOWKT("SELECT PE_KZ_GELESEN FROM Posteingang WHERE PE_ORGID = {0}"), iOrgPEID);

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.Open(strSql);
                if (!dbc.MoveFirst())
                    return false;

                return dbc.GetInt(NOWKT("PE_KZ_GELESEN")) != 0;
            }
        }

        /// <summary>
        /// Removes inbox and outbox entries older than the retention setting. Ids of expired rows
        /// are gathered into one comma list, then removed with a single DELETE per table, so
        /// nothing is deleted while the cursor is still being read. The same cursor and the same
        /// day count serve both tables, inbox first.
        /// </summary>
        public static void DeleteAlteNachrichten()
        {
            string strSql;
            string strTemp;

            CDbCursorSql dbc = new CDbCursorSql();

            COleDateTime dtEmpfang;
            COleDateTime dtErstellt;

            // Retention comes from the Optionen section, key PETageLoeschen, with "14" as default
            // text.
            int iPETageLoeschen = WkUtil.toInt(WkSessionData.Instance.INI_Ablauf.GetString(global::CWKLNG.NOWKT("Optionen"), global::CWKLNG.NOWKT("PETageLoeschen"), global::CWKLNG.NOWKT("14")));     //Default 14 Tage
            // Zero or negative settings fall back to 14, so a bad entry cannot make every message
            // count as expired.
            if ( iPETageLoeschen <= 0)
                iPETageLoeschen = 14;
            string strIDS = "";

            strSql = NOWKT("SELECT PE_ID, PE_EMPFANGSZEIT FROM Posteingang");
            dbc.Open(strSql);

            if (dbc.MoveFirst())
            {
                do
                {
                    dtEmpfang = dbc.GetDateTime(NOWKT("PE_EMPFANGSZEIT"));
                    // The m_dt difference is compared straight with the day count; with the
                    // default 14, an entry whose m_dt lies more than 14 below the current one is
                    // collected, one of exactly 14 is kept.
                    if ((COleDateTime.Current().m_dt - dtEmpfang.m_dt) > iPETageLoeschen)
                    {
                        // Ids are appended with a trailing comma: ids 4 and 9 build "4,9,".
                        strTemp = dbc.GetValue(NOWKT("PE_ID")) + global::CWKLNG.NOWKT(",");
                        strIDS += strTemp;
                    }
                } while (dbc.MoveNext());

                if (!String.IsNullOrEmpty(strIDS))
                {
                    // Dropping the last comma turns "4,9," into "4,9" so the IN list is valid SQL.
                    strIDS = strIDS.TrimEnd(',');
                    strSql = String.Format(NOWKT("DELETE FROM Posteingang WHERE PE_ID IN ({0})"), strIDS);

                    TR.Begin();
                    dbc.SQLExecute(strSql);
                    TR.End();
                }
            }

            // The list is reset so outbox ids are not mixed with inbox ids already deleted.
            strIDS = "";
            strSql = NOWKT("SELECT PA_ID, PA_ERSTELLZEIT FROM Postausgang");
            dbc.Open(strSql);

            if (dbc.MoveFirst())
            {
                do
                {
                    dtErstellt = dbc.GetDateTime(NOWKT("PA_ERSTELLZEIT"));
                    if ((COleDateTime.Current().m_dt - dtErstellt.m_dt) > iPETageLoeschen)
                    {
                        strTemp = dbc.GetValue(NOWKT("PA_ID")) + global::CWKLNG.NOWKT(",");
                        strIDS += strTemp;
                    }
                } while (dbc.MoveNext());

                if (!String.IsNullOrEmpty(strIDS))
                {
                    strIDS = strIDS.TrimEnd(',');
                    strSql = String.Format(NOWKT("DELETE FROM Postausgang WHERE PA_ID IN ({0})"), strIDS);

                    TR.Begin();
                    dbc.SQLExecute(strSql);
                    TR.End();
                }
            }
        }

        /// <summary>
        /// Walks the stations of a tour and asks GetTourPosLadeBemerkung for each one's loading
        /// remark, with true as its last argument. It stops at the first non-empty remark and
        /// returns true; a tour without stations or remarks returns false.
        /// </summary>
        public static Boolean ExistTourPosLadeBemerkungOnTour(string strTourID)
        {
            Boolean bExist = false;

            CDbCursorSql dbc = new CDbCursorSql();
            string strSql = string.Format(NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), SqlText(strTourID));
            dbc.Open(strSql);

            if (dbc.MoveFirst())
            {
                do
                {
                    string strBemerkung;
                    GetTourPosLadeBemerkung(dbc.GetString(NOWKT("TOURPOS_ID")), strTourID, out strBemerkung, true);
                    if (!String.IsNullOrEmpty(strBemerkung))
                    {
                        bExist = true;
                        break;
                    }
                }while (dbc.MoveNext());
            }
            return bExist;
        }

        /// <summary>
        /// Decides whether a tour is shown to the driver using this device. A tour with no driver
        /// and no co-driver entered is visible to everyone. Otherwise either entered number, after
        /// trimming, must equal the device's driver or co-driver number: "  17 " becomes "17" and
        /// matches a co-driver "17". A whitespace-only number passes the first check, trims to
        /// empty, skips both matches and yields false.
        /// </summary>
        public static Boolean TourFuerFahrerSichtbar(string strFahrerNr, string strBeiFahrerNr)
        {
            if(String.IsNullOrEmpty(strFahrerNr) && String.IsNullOrEmpty(strBeiFahrerNr))
                return true;

            // Null checks keep Trim from being called on a missing number when only one of the two
            // is set.
            if (strFahrerNr != null)
                strFahrerNr = strFahrerNr.Trim();
            if (strBeiFahrerNr != null)
                strBeiFahrerNr = strBeiFahrerNr.Trim();

            //Für mich zugeordnet
            if (!String.IsNullOrEmpty(strFahrerNr))
            {
                if (strFahrerNr == CBcSetup.Instance.m_strFahrer)
                    return true;
                if (strFahrerNr == CBcSetup.Instance.m_strBeifahrer)
                    return true;
            }
 
             if (!String.IsNullOrEmpty(strBeiFahrerNr))
            {
                if (strBeiFahrerNr == CBcSetup.Instance.m_strFahrer)
                    return true;
                if (strBeiFahrerNr == CBcSetup.Instance.m_strBeifahrer)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the loading or unloading remark of a shipping unit, but only on the row whose
        /// loading or unloading tour position is the current one.
        /// </summary>
        public static void UpdateVEBemerkung(string strVEID, string strBemerkung, bool bLaden)
        {
            //ab der 71. Stelle zerschiesst das Sync
            strBemerkung = JalreRio.WkUtil.EncodeString(strBemerkung, true);
            // The cut is made after encoding, so the encoded text is what is held to 70
            // characters; a 90-character encoded remark keeps its first 70.
            if (strBemerkung.Length > 70)
            {
                string strTemp = strBemerkung.Substring(0, 70);
                strBemerkung = strTemp;
            }

            string strSql;

            if (bLaden)
            {
                strSql = String.Format(NOWKT("UPDATE Versandeinheit SET VE_LADEN_BEMERKUNG = '{0}' "), SqlText(strBemerkung));
                string strWhere = String.Format(NOWKT("WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlText(strVEID), CBcSetup.Instance.m_strTourPosID);
                strSql += strWhere;
            }
            else
            {
                strSql = String.Format(NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_BEMERKUNG = '{0}' "), SqlText(strBemerkung));
                string strWhere = String.Format(NOWKT("WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlText(strVEID), CBcSetup.Instance.m_strTourPosID);
                strSql += strWhere;
            }

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.SQLExecute(strSql);
            }

        }

        /// <summary>
        /// Skips the write when the stored status already equals the requested one. Otherwise it
        /// calls the full overload with iSperrKz 0, so a loading update here also writes VE_SPERRKZ
        /// as 0. When GetVEStatus finds no row it returns -1, which differs from any status passed
        /// here, so the update still runs, against no matching row.
        /// </summary>
        public static void UpdateVEStatus(string strVEID, int iStatus, bool bLaden, int iZuordnungArt, string strStatusKommentar,Boolean bIsSammelbarcode)
        {
            int iVEStatus = GetVEStatus(strVEID, bLaden, bIsSammelbarcode);
            if (iStatus == iVEStatus)
                return;

            UpdateVEStatus(strVEID, iStatus, bLaden, iZuordnungArt, strStatusKommentar, bIsSammelbarcode, 0);
        }
        
        /// <summary>
        /// Sets the loading or unloading status, assignment type, comment, timestamp and the
        /// session coordinates of shipping units at the current tour position. With
        /// bIsSammelbarcode the id is matched against VE_BARCODE_GESTELL, so every unit on that
        /// rack is changed at once; otherwise only the unit with that VE_ID. Only the loading
        /// branches write iSperrKz.
        /// </summary>
        public static void UpdateVEStatus(string strVEID, int iStatus, bool bLaden, int iZuordnungArt, string strStatusKommentar, Boolean bIsSammelbarcode, int iSperrKz)
        {
            string strSql;
            double dLatitude = WkSessionData.Instance.m_Latitude;
            double dLongitude = WkSessionData.Instance.m_Longitude;

            if(bLaden)
            {
                if (bIsSammelbarcode)
                {
                    // CWkDbConnection.DATETIME_NOW is concatenated into the SET clause as the
                    // value of the time column, not passed as a format argument.
                    strSql = string.Format(NOWKT("UPDATE Versandeinheit SET VE_LADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_SPERRKZ = {3}, VE_LADEN_ZEIT = "
                            + CWkDbConnection.DATETIME_NOW),
                            iStatus, iZuordnungArt, SqlText(strStatusKommentar), iSperrKz);
                    // ToString uses the current culture, so a comma decimal separator is swapped
                    // for a dot: 48,137 becomes 48.137 in the SQL text.
                    strSql += string.Format(global::CWKLNG.NOWKT(", VE_LATITUDE={0}, VE_LONGITUDE={1}"), dLatitude.ToString().Replace(',', '.'), dLongitude.ToString().Replace(',', '.'));
                    string strWhere = string.Format( NOWKT(" WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlText(strVEID) , CBcSetup.Instance.m_strTourPosID);
                    strSql += strWhere;
                }
                else
                { 
                    strSql = string.Format(NOWKT("UPDATE Versandeinheit SET VE_LADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_SPERRKZ = {3}, VE_LADEN_ZEIT = "
                            + CWkDbConnection.DATETIME_NOW),
                            iStatus, iZuordnungArt, SqlText(strStatusKommentar), iSperrKz);
                    strSql += string.Format(global::CWKLNG.NOWKT(", VE_LATITUDE={0}, VE_LONGITUDE={1}"), dLatitude.ToString().Replace(',', '.'), dLongitude.ToString().Replace(',', '.'));
                    string strWhere = string.Format(NOWKT(" WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlText(strVEID) , CBcSetup.Instance.m_strTourPosID);
                    strSql += strWhere;
                }
            }
            else
            {
                // Unloading matches on VE_ID_TOURPOS_ENTLADEN and leaves VE_SPERRKZ untouched.
                if (bIsSammelbarcode)
                {
                    strSql = string.Format(NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_ENTLADEN_ZEIT = "
                        + CWkDbConnection.DATETIME_NOW),
                        iStatus, iZuordnungArt, SqlText(strStatusKommentar));
                    strSql += string.Format(global::CWKLNG.NOWKT(", VE_LATITUDE={0}, VE_LONGITUDE={1}"), dLatitude.ToString().Replace(',', '.'), dLongitude.ToString().Replace(',', '.'));
                    string strWhere = string.Format(NOWKT(" WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlText(strVEID), CBcSetup.Instance.m_strTourPosID); 
                    strSql += strWhere;
                }
                else
                { 
                    strSql = string.Format(NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_ENTLADEN_ZEIT = "
                        + CWkDbConnection.DATETIME_NOW),
                        iStatus, iZuordnungArt, SqlText(strStatusKommentar));
                    strSql += string.Format(global::CWKLNG.NOWKT(", VE_LATITUDE={0}, VE_LONGITUDE={1}"), dLatitude.ToString().Replace(',', '.'), dLongitude.ToString().Replace(',', '.'));
                    string strWhere = string.Format(NOWKT(" WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlText(strVEID), CBcSetup.Instance.m_strTourPosID);
                    strSql += strWhere;
                }
            }
            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.SQLExecute(strSql);
            }
        }

        /// <summary>
        /// Sets a status only on units of the current tour position whose loading or unloading
        /// status is still 0, leaving units already handled unchanged. Unlike the other status
        /// writers, no coordinates are stored.
        /// </summary>
        public static void UpdateVEStatusNurOffene(int iStatus, bool bLaden, int iZuordnungArt, string strStatusKommentar)
        {
            string strSql;
            if (bLaden)
            {
                strSql = String.Format(NOWKT("UPDATE Versandeinheit SET VE_LADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_LADEN_ZEIT = " + CWkDbConnection.DATETIME_NOW), iStatus, iZuordnungArt, SqlText(strStatusKommentar));
                string strWhere = String.Format(NOWKT("WHERE VE_LADEN_STATUS = 0 AND VE_ID_TOURPOS_LADEN = '{0}'"), CBcSetup.Instance.m_strTourPosID);
                strSql += strWhere;
            }
            else
            { 
                strSql = String.Format(NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_ENTLADEN_ZEIT = " + CWkDbConnection.DATETIME_NOW), iStatus, iZuordnungArt, SqlText(strStatusKommentar));
                string strWhere = String.Format(NOWKT("WHERE VE_ENTLADEN_STATUS = 0 AND VE_ID_TOURPOS_ENTLADEN = '{0}'"), CBcSetup.Instance.m_strTourPosID);
                strSql += strWhere;
            }

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.SQLExecute(strSql);
            }

        }

        /// <summary>
        /// Sets the loading or unloading status, comment, time and coordinates on every shipping
        /// unit of the current tour position, whatever their present status.
        /// </summary>
        public static void UpdateVEStatusAlle(int iStatus, bool bLaden, int iZuordnungArt, string strStatusKommentar)
        { 
             string strSql;
            double dLatitude = WkSessionData.Instance.m_Latitude;
            double dLongitude = WkSessionData.Instance.m_Longitude;

            if (bLaden)
            {
                strSql = String.Format(NOWKT("UPDATE Versandeinheit SET VE_LADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_LADEN_ZEIT = ") + CWkDbConnection.DATETIME_NOW, iStatus, iZuordnungArt, SqlText(strStatusKommentar));
                strSql += string.Format(global::CWKLNG.NOWKT(", VE_LATITUDE={0}, VE_LONGITUDE={1}"), dLatitude.ToString().Replace(',', '.'), dLongitude.ToString().Replace(',', '.'));
                string strWhere = String.Format(NOWKT(" WHERE VE_ID_TOURPOS_LADEN = '{0}'"), CBcSetup.Instance.m_strTourPosID);
                strSql += strWhere;
            }
            else
            { 
                strSql = String.Format(NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_ENTLADEN_ZEIT = ") + CWkDbConnection.DATETIME_NOW, iStatus, iZuordnungArt, SqlText(strStatusKommentar));
                strSql += string.Format(global::CWKLNG.NOWKT(", VE_LATITUDE={0}, VE_LONGITUDE={1}"), dLatitude.ToString().Replace(',', '.'), dLongitude.ToString().Replace(',', '.'));
                string strWhere = String.Format(NOWKT(" WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"), CBcSetup.Instance.m_strTourPosID);
                strSql += strWhere;
            }

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.SQLExecute(strSql);
            }
        }

        /// <summary>
        /// Unloading-only variant for a whole rack: every unit with this VE_BARCODE_GESTELL on the
        /// current unloading position gets the status, time and coordinates, without a status
        /// comment.
        /// </summary>
        public static void UpdateVEStatusGestell(string strGestell, int iStatus, int iZuordnungArt)
        {
            string strSql;
           double dLatitude = WkSessionData.Instance.m_Latitude;
            double dLongitude = WkSessionData.Instance.m_Longitude;

            strSql = String.Format(NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_ENTLADEN_ZEIT = " + CWkDbConnection.DATETIME_NOW), iStatus, iZuordnungArt);
            strSql += string.Format(global::CWKLNG.NOWKT(", VE_LATITUDE={0}, VE_LONGITUDE={1}"), dLatitude.ToString().Replace(',', '.'), dLongitude.ToString().Replace(',', '.'));
            string strWhere = String.Format(NOWKT(" WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlText(strGestell), CBcSetup.Instance.m_strTourPosID);
            strSql += strWhere;

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.SQLExecute(strSql);
            }

        }

        /// <summary>
        /// Changes the loading or unloading status of all units that belong to a resource or to the
        /// VE_MW_HG group, then calls SetzeLademittelAusTpAuftraege for the current position. An
        /// iMWHG of 1 or 2 takes precedence over the resource number: "A1" with iMWHG 0 filters
        /// VE_TOUR_RESSOURCE_NR = 'A1', "A1" with iMWHG 2 filters VE_MW_HG = 2. An empty resource
        /// number with any other iMWHG returns without a write.
        /// </summary>
        public static void UpdateRessourceVEEntladeStatus(string strRessourceNr, int iStatus, int iZuordnungArt, bool bLaden, bool bTauschposition, int iMWHG)
        {
            string strSql;
            string strWhere;
            string strWhereClause;

            if (String.IsNullOrEmpty(strRessourceNr))
            {
                if (iMWHG == 1 || iMWHG == 2)
                    strWhereClause = String.Format(global::CWKLNG.NOWKT("VE_MW_HG = {0}"), iMWHG);
                else
                    return;
            }
            else
            {
                if (iMWHG == 1 || iMWHG == 2)
                    strWhereClause = String.Format(global::CWKLNG.NOWKT("VE_MW_HG = {0}"), iMWHG);
                else
                    strWhereClause = String.Format(global::CWKLNG.NOWKT("VE_TOUR_RESSOURCE_NR = '{0}'"), SqlText(strRessourceNr));
            }

            if (bLaden)
            {
                strSql = String.Format(global::CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_LADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_LADEN_ZEIT = " + CWkDbConnection.DATETIME_NOW), iStatus, iZuordnungArt);
                strWhere = global::CWKLNG.NOWKT(" WHERE ") + strWhereClause + String.Format(global::CWKLNG.NOWKT(" AND VE_ID_TOURPOS_LADEN = '{0}' "), CBcSetup.Instance.m_strTourPosID);
            }
            else
            {
                strSql = String.Format(global::CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_ENTLADEN_ZEIT = " + CWkDbConnection.DATETIME_NOW), iStatus, iZuordnungArt);
                strWhere = global::CWKLNG.NOWKT(" WHERE ") + strWhereClause + String.Format(global::CWKLNG.NOWKT(" AND VE_ID_TOURPOS_ENTLADEN = '{0}' "), CBcSetup.Instance.m_strTourPosID);
            }

            // Without bTauschposition the units are further limited to those whose
            // VE_TANK_FEIERTAG_BELIEFERUNG equals '311'.
            if (bTauschposition == false)
                strWhere += global::CWKLNG.NOWKT(" AND VE_TANK_FEIERTAG_BELIEFERUNG = '311'");

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                // A SELECT with the same WHERE runs first; if nothing matches, the method returns
                // before the update and before SetzeLademittelAusTpAuftraege.
                dbc.Open(global::CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit ") + strWhere);
                dbc.Count();
                if (!dbc.MoveFirst())
                    return;
            }
            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.SQLExecute(strSql + strWhere);
            }

            SetzeLademittelAusTpAuftraege(bLaden, CBcSetup.Instance.m_strTourPosID);
        }

        /// <summary>
        /// Stores the collected amount on a unit for the given unloading position; the amount goes
        /// through ToString with a comma swapped for a dot, so 12,5 is written as 12.5.
        /// </summary>
        public static void UpdateVEInkassoErhalten(string strVEID, double dInkassoErhalten, string strTourPosID)
        {
            string strSql = String.Format(NOWKT("UPDATE Versandeinheit SET VE_INKASSO_ERHALTEN = {0} "), dInkassoErhalten.ToString().Replace(',','.'));
            string strWhere = String.Format(NOWKT("WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlText(strVEID), SqlText(strTourPosID));
            strSql += strWhere;

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.SQLExecute(strSql);
            }

        }
     
        /// <summary>
        /// Records on which resource type and number a unit was loaded, matching the unit only on
        /// the loading tour position passed in, not the one in CBcSetup.
        /// </summary>
        public static void UpdateVERessource_LADEN(string strVEID, string strTourPosID, int iGeladenAufRessourcenTyp, string strGeladenAufRessourcenNr)
        {
            string strSql = String.Format(NOWKT("UPDATE Versandeinheit SET VE_TOUR_RESSOURCE_TYP = {0}, VE_TOUR_RESSOURCE_NR = '{1}' "), iGeladenAufRessourcenTyp, SqlText(strGeladenAufRessourcenNr));
            string strWhere = String.Format(NOWKT("WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlText(strVEID), SqlText(strTourPosID));
            strSql += strWhere;

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
                dbc.SQLExecute(strSql);
            }
        }

        /// <summary>
        /// Reads the loading or unloading status of a unit, or of a rack when bIsammelBarcode is
        /// set, at the current tour position. Returns -1 when no row matches. For a rack several
        /// units can match, and the first row the cursor returns decides the value, which
        /// UpdateVEStatus then compares against.
        /// </summary>
        public static int GetVEStatus(string strVEID, bool bLaden, bool bIsammelBarcode)
        {
            int iStatus = -1;
            string strSql;
            string strWhere;

            if(bLaden)
            {
                strSql = NOWKT("SELECT VE_LADEN_STATUS FROM Versandeinheit ");
                if (bIsammelBarcode)
                {
                    strWhere = string.Format(NOWKT( "WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlText(strVEID), CBcSetup.Instance.m_strTourPosID);
                }
                else
                {
                    strWhere = string.Format(NOWKT("WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlText(strVEID), CBcSetup.Instance.m_strTourPosID);
                }
            }
            else
            {
                strSql = NOWKT("SELECT VE_ENTLADEN_STATUS FROM Versandeinheit ");
                if (bIsammelBarcode)
                {
                    strWhere = string.Format(NOWKT("WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlText(strVEID), CBcSetup.Instance.m_strTourPosID);
                }
                else
                {
                    strWhere = string.Format(NOWKT("WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlText(strVEID), CBcSetup.Instance.m_strTourPosID);
                }
            }
            strSql += strWhere;

            using (CDbCursorSql dbc = new CDbCursorSql())
            {
            dbc.Open(strSql);
            if (dbc.MoveFirst())
            {
                // The column read here must match the one selected above, which is why bLaden is
                // checked again.
                if(bLaden)
                {
                    iStatus = dbc.GetInt(NOWKT("VE_LADEN_STATUS"));
                }
                else
                { 
                    iStatus = dbc.GetInt(NOWKT("VE_ENTLADEN_STATUS"));
                }
            }
            }

            return iStatus;
        }

     }
}
