using System;
using JalreRio;

namespace BusinessLogik
{
    public partial class TourenUtils
    {
        /// <summary>
        /// Tour state of the device (CBcSetup.m_iTourStatus), same values as ProgrammTourStatus:
        /// waiting for a tour, tour without a current stop, driving to a stop, tour to be handed in.
        /// </summary>
        public enum eTourStatus
        {
            Tourannahme = 0,
            TourOhneStop = 1,
            TourMitStop = 2,
            TourAbgeben = 3,
        }

        /// <summary>Kinds of tour (Tourkopf.TOUR_TYP).</summary>
        public static class TourType
        {
            public const int RENVIVO_Hauptlauf = 1;
            public const int Fremdanlieferung = 2;
        }

        /// <summary>State of a stop (Tourstation.TOURPOS_STATUS, see TourposStatus); -1 if there is no such stop.</summary>
        public static int GetTourposStatus(string strTourID, string strTourPosID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), SqlEscape(strTourPosID), SqlEscape(strTourID)));
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("TOURPOS_STATUS")) : -1;
            }
        }

        public static int GetTourposStatus(string strTourPosID)
        {
            return GetTourposStatus(GetTourIdFromTourPosId(strTourPosID), strTourPosID);
        }

        /// <summary>State of a tour (Tourkopf.TOUR_STATUS, see TourStatus); -1 if there is no such tour.</summary>
        public static int GetTourStat(string strTourID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT TOUR_STATUS FROM Tourkopf WHERE TOUR_ID = '{0}'"), SqlEscape(strTourID)));
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("TOUR_STATUS")) : -1;
            }
        }

        /// <summary>A tour is done when it has stops and every stop is finished or cancelled (4 or 5).</summary>
        public static bool GetTourErledigt(string strTourID)
        {
            if (string.IsNullOrEmpty(strTourID))
                return false;
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), SqlEscape(strTourID)));
                if (!cursor.MoveFirst() || cursor.GetInt(CWKLNG.NOWKT("ANZ")) == 0)
                    return false;
            }
            return GetAnzTourPositionenNichtErledigt(strTourID) == 0;
        }

        public static int GetTourPosLfNr(string strTourID, string strTourPosID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT TOURPOS_LFNR FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), SqlEscape(strTourPosID), SqlEscape(strTourID)));
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("TOURPOS_LFNR")) : -1;
            }
        }

        /// <summary>
        /// Makes the next open stop the current target (after the current one when bForceNextLfNr,
        /// else the first open one) and, with bTourStatusSetzen, sets the tour state from it.
        /// False when no open stop is left.
        /// </summary>
        public static bool SetNextTarget(bool bForceNextLfNr = true, bool bTourStatusSetzen = true, Interfaces.IWkBasicDialog parent = null)
        {
            bool bOk = SetzeNaechsteFreieTourposition(bForceNextLfNr);
            if (!bOk && bForceNextLfNr)
                bOk = SetzeNaechsteFreieTourposition(false);
            if (bTourStatusSetzen)
                TourStatusSetzen();
            return bOk;
        }

        /// <summary>Load remark of a stop; empty when there is none.</summary>
        public static bool GetTourPosLadeBemerkung(string strTourPosID, string strTourID, out string strLadeBemerkung, bool bNurTour = false)
        {
            strLadeBemerkung = "";
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COALESCE(TOURPOS_LADEBEMERKUNG, '') AS TOURPOS_LADEBEMERKUNG FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), SqlEscape(strTourPosID), SqlEscape(strTourID)));
                if (!cursor.MoveFirst())
                    return false;
                strLadeBemerkung = cursor.GetString(CWKLNG.NOWKT("TOURPOS_LADEBEMERKUNG")) ?? "";
            }
            return strLadeBemerkung.Length > 0;
        }

        public static bool GetTourPosAnkunftPlan(string strTourPosID, string strTourID, ref COleDateTime odtAnkunftPlan)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT TOURPOS_ANKUNFT_PLAN FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), SqlEscape(strTourPosID), SqlEscape(strTourID)));
                if (!cursor.MoveFirst())
                    return false;
                odtAnkunftPlan = cursor.GetDateTime(CWKLNG.NOWKT("TOURPOS_ANKUNFT_PLAN"));
            }
            return true;
        }

        /// <summary>Planned minutes from the last stop done to the next target (from the planned arrivals); 0 if unknown.</summary>
        public static int GetMinutesToNextTarget(string strTourPosID, string strLastDoneTourPosID)
        {
            string strTourID = CBcSetup.Instance.m_strTourID;
            COleDateTime odtZiel = new COleDateTime();
            COleDateTime odtLetzte = new COleDateTime();
            if (!GetTourPosAnkunftPlan(strTourPosID, strTourID, ref odtZiel) || !COleDateTime.IsValid(odtZiel, WkUtil.DATETIME_2002))
                return 0;
            if (string.IsNullOrEmpty(strLastDoneTourPosID) || !GetTourPosAnkunftPlan(strLastDoneTourPosID, strTourID, ref odtLetzte) || !COleDateTime.IsValid(odtLetzte, WkUtil.DATETIME_2002))
                return 0;
            return Math.Max(0, (int)(odtZiel.GetDateTime() - odtLetzte.GetDateTime()).TotalMinutes);
        }

        public static bool GetTourStartTourEnde(string strTourID, out COleDateTime odtTourStart, out COleDateTime odtTourEnde)
        {
            odtTourStart = new COleDateTime();
            odtTourEnde = new COleDateTime();
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT TOUR_TOURBEGIN, TOUR_TOURENDE FROM Tourkopf WHERE TOUR_ID = '{0}'"), SqlEscape(strTourID)));
                if (!cursor.MoveFirst())
                    return false;
                odtTourStart = cursor.GetDateTime(CWKLNG.NOWKT("TOUR_TOURBEGIN"));
                odtTourEnde = cursor.GetDateTime(CWKLNG.NOWKT("TOUR_TOURENDE"));
            }
            return true;
        }

        /// <summary>Splits a tour id "number/date" into its parts, the date as sent (yyyyMMdd...).</summary>
        public static void GetTourNrTourDatum(string strTourID, out string strTourNr, out string strTourDatum)
        {
            strTourNr = strTourID ?? "";
            strTourDatum = "";
            int iPos = strTourNr.IndexOf('/');
            if (iPos < 0)
                return;
            strTourDatum = strTourNr.Substring(iPos + 1).Trim();
            strTourNr = strTourNr.Substring(0, iPos).Trim();
        }

        /// <summary>Cash customer: a shipping unit of the stop is marked VE_BARZAHLER.</summary>
        public static bool KundeIstBarzahler(string strTourPosID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' AND COALESCE(VE_BARZAHLER, '') NOT IN ('', '0', 'N')"), SqlEscape(strTourPosID)));
                return cursor.MoveFirst() && cursor.GetInt(CWKLNG.NOWKT("ANZ")) > 0;
            }
        }

        public static bool BarzahlerIstAufTour(string strTourID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}') AND COALESCE(VE_BARZAHLER, '') NOT IN ('', '0', 'N')"), SqlEscape(strTourID)));
                return cursor.MoveFirst() && cursor.GetInt(CWKLNG.NOWKT("ANZ")) > 0;
            }
        }

        /// <summary>Trace of the cash-customer bookings, one time-stamped line each, in Barzahler.txt of the log folder.</summary>
        public static void WriteBarzahlerLog(string strText)
        {
            lock (typeof(TourenUtils))
            {
                try
                {
                    if (m_BarzahlerLog == null)
                        m_BarzahlerLog = new TextOutputStreamWriter(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("Barzahler.txt"), true);
                    m_BarzahlerLog.Write(DateTime.Now.ToString(CWKLNG.NOWKT("yyyy-MM-dd HH:mm:ss ")) + strText + CWKLNG.CRLF);
                    m_BarzahlerLog.Flush();
                }
                catch (Exception e)
                {
                    WkEnvironment.Instance.Logger.error(e.ToString());
                }
            }
        }

        public static void CloseBarzahlerLog()
        {
            lock (typeof(TourenUtils))
            {
                if (m_BarzahlerLog != null)
                    m_BarzahlerLog.Close();
                m_BarzahlerLog = null;
            }
        }

        public static int GetAnzFahrer()
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Fahrer"));
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("ANZ")) : 0;
            }
        }

        public static string GetLademittelBezeichnung(int iLMID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT LM_BEZEICHNUNG FROM Lademittel WHERE LM_ID = {0}"), iLMID));
                return cursor.MoveFirst() ? cursor.GetString(CWKLNG.NOWKT("LM_BEZEICHNUNG")) : iLMID.ToString();
            }
        }

        /// <summary>1 while the stop waits for an update from the office (TOURPOS_UPDATE_ERWARTET), else 0.</summary>
        public static int GetTourPosUpdateErwartet(string strTourID, string strTourPosID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT TOURPOS_UPDATE_ERWARTET FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), SqlEscape(strTourPosID), SqlEscape(strTourID)));
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("TOURPOS_UPDATE_ERWARTET")) : 0;
            }
        }

        /// <summary>Planned standing time (minutes) of the current stop.</summary>
        public static int GetSollStandzeit()
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT TOURPOS_SOLL_STANDZEIT FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), SqlEscape(CBcSetup.Instance.m_strTourPosID), SqlEscape(CBcSetup.Instance.m_strTourID)));
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("TOURPOS_SOLL_STANDZEIT")) : 0;
            }
        }

        /// <summary>Loading block of the stop: the highest block mark of its shipping units (VE_SPERRKZ), 0 if none.</summary>
        public static int GetTourposSperrKenzeichen(string strTourID, string strTourPosID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COALESCE(MAX(VE_SPERRKZ), 0) AS SPERRKZ FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}'"), SqlEscape(strTourPosID)));
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("SPERRKZ")) : 0;
            }
        }

        public static double GetToPosAbgetankteMenge(string strTourID, string strTourPosID)
        {
            return GetSumAbgetankteMenge(strTourID, strTourPosID);
        }

        /// <summary>All open orders of the current stop get the given load and unload state.</summary>
        public static void OffeneAuftraegeAutoErledigen(int iStatusLaden, int iStatusEntladen)
        {
            StatusSetzenAlleOffenen_Laden(iStatusLaden, "");
            StatusSetzenAlleOffenen_Entladen(iStatusEntladen, "");
        }

        /// <summary>
        /// Fit-for-duty test data of a person: with a stop, the test counts as done now for the
        /// stop's tour; without one the record is cleared, so the next login tests again. An empty
        /// person clears it for everyone.
        /// </summary>
        public static void UpdateTestdaten(string strPersNr, string strTourPosID)
        {
            string strSet;
            if (string.IsNullOrEmpty(strTourPosID))
                strSet = CWKLNG.NOWKT("FA_LETZTER_FIT_FOR_DUTY_TEST = NULL, FA_LETZTE_TOUR_FIT_FOR_DUTY_TEST = ''");
            else
                strSet = string.Format(CWKLNG.NOWKT("FA_LETZTER_FIT_FOR_DUTY_TEST = '{0}', FA_LETZTE_TOUR_FIT_FOR_DUTY_TEST = '{1}'"), COleDateTime.Current().ToSqlDateTime(), SqlEscape(GetTourIdFromTourPosId(strTourPosID)));
            string strWhere = string.IsNullOrEmpty(strPersNr) ? "" : string.Format(CWKLNG.NOWKT(" WHERE FA_NR = '{0}'"), SqlEscape(strPersNr));
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLExecute(CWKLNG.NOWKT("UPDATE Fahrer SET ") + strSet + strWhere);
            }
        }

        /// <summary>A fit-for-duty test is due for the person unless it already passed one for the stop's tour.</summary>
        public static bool IsTestAllowed(string strPersNr, string strTourPosID, string strStufe)
        {
            if (string.IsNullOrEmpty(strPersNr))
                return false;
            string strTourID = string.IsNullOrEmpty(strTourPosID) ? CBcSetup.Instance.m_strTourID : GetTourIdFromTourPosId(strTourPosID);
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COALESCE(FA_LETZTE_TOUR_FIT_FOR_DUTY_TEST, '') AS TOUR FROM Fahrer WHERE FA_NR = '{0}'"), SqlEscape(strPersNr)));
                if (!cursor.MoveFirst())
                    return true;
                string strLetzteTour = cursor.GetString(CWKLNG.NOWKT("TOUR"));
                return string.IsNullOrEmpty(strLetzteTour) || strLetzteTour != (strTourID ?? "");
            }
        }

        /// <summary>Removes old tours and, when the current tour went with them, clears it in the setup.</summary>
        public static void DeleteAlteTourenUndSchreibeSetup()
        {
            DeleteAlteTouren(false);
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) && ExistTour(CBcSetup.Instance.m_strTourID) == 0)
            {
                CBcSetup.Instance.m_strTourID = "";
                CBcSetup.Instance.m_strTourPosID = "";
                CBcSetup.Instance.WriteSetup(CWKLNG.NOWKT("SETUP_TOUR_ID = '', SETUP_TOUR_POS_ID = ''"));
            }
            TourStatusSetzen();
        }

        /// <summary>Hydrogen transport flow: INI [Gas-/Gefahr- u. Kühltransport] Wasserstoff = 1.</summary>
        public static bool WASSERSTOFF_Ablauf()
        {
            return WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("Wasserstoff"), 0) == 1;
        }

        /// <summary>Hydrogen transport of a tour: its first stop is the starting point, its last stop the end point.</summary>
        public static GAS_WASSERSTOFF_DATEN GetWasserstoffDaten(string strTourID)
        {
            GAS_WASSERSTOFF_DATEN daten = new GAS_WASSERSTOFF_DATEN();
            daten.iTourTyp = GetTourTyp(strTourID);
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT TOURPOS_ID, TOURPOS_KD_ART FROM Tourstation WHERE TOURPOS_TOURID = '{0}' ORDER BY TOURPOS_LFNR"), SqlEscape(strTourID)));
                for (bool b = cursor.MoveFirst(); b; b = cursor.MoveNext())
                {
                    if (string.IsNullOrEmpty(daten.strStartingPointTourPosID))
                    {
                        daten.strStartingPointTourPosID = cursor.GetString(CWKLNG.NOWKT("TOURPOS_ID"));
                        daten.strStartingPointType = cursor.GetString(CWKLNG.NOWKT("TOURPOS_KD_ART"));
                    }
                    daten.strEndPointTourPosID = cursor.GetString(CWKLNG.NOWKT("TOURPOS_ID"));
                    daten.strEndPointType = cursor.GetString(CWKLNG.NOWKT("TOURPOS_KD_ART"));
                }
            }
            return daten;
        }

        /// <summary>Load carriers are booked at a stop of the tour.</summary>
        public static bool ExistLademittelTP(string strTourID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Lademittelbewegungen WHERE COALESCE(LMB_KZ_GELOESCHT, 0) = 0 AND LMB_TOURPOS_ID IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}')"), SqlEscape(strTourID)));
                return cursor.MoveFirst() && cursor.GetInt(CWKLNG.NOWKT("ANZ")) > 0;
            }
        }

        /// <summary>Stores the current odometer reading as the start or end reading of the current tour.</summary>
        public static void AktualisiereKmStand(bool bStart)
        {
            double dKm = GetKmManuell();
            if (dKm <= 0)
                dKm = GetLaufendeKm();
            UpdateTourKm((int)dKm, bStart);
        }

        /// <summary>A shipping unit unloaded at the stop needs a batch number (VE_KZ_CHARGENPFLICHT).</summary>
        public static bool GetChargenPflicht(string strTourPosID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' AND COALESCE(VE_KZ_CHARGENPFLICHT, '') NOT IN ('', '0', 'N')"), SqlEscape(strTourPosID)));
                return cursor.MoveFirst() && cursor.GetInt(CWKLNG.NOWKT("ANZ")) > 0;
            }
        }

        /// <summary>
        /// Which temperatures the current vehicle takes: a vehicle whose internal type names FD
        /// (fresh) or TK (frozen) takes only that one, any other vehicle both.
        /// </summary>
        public static void TemperaturEingabe_FD_TK(out bool bFD, out bool bTK)
        {
            string strTyp = "";
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COALESCE(FAHRZEUG_TYP_INTERN, '') AS TYP FROM Fahrzeug WHERE FAHRZEUG_ID = '{0}'"), SqlEscape(CBcSetup.Instance.m_strFahrzeug)));
                if (cursor.MoveFirst())
                    strTyp = (cursor.GetString(CWKLNG.NOWKT("TYP")) ?? "").ToUpperInvariant();
            }
            bFD = strTyp.Contains(CWKLNG.NOWKT("FD"));
            bTK = strTyp.Contains(CWKLNG.NOWKT("TK"));
            if (!bFD && !bTK)
                bFD = bTK = true;
        }

        /// <summary>The driver holds the permission (Berechtigungen, BES_STATUS 1) whose id is the product number of the tour; a tour without product needs none.</summary>
        public static bool PruefeBerechtigungFahrerProdukt(string strTourID, string strFahrerNr)
        {
            string strProduktName, strProduktNr;
            if (!GetProduktFromTour(strTourID, out strProduktName, out strProduktNr) || WkUtil.ToInt(strProduktNr) == 0)
                return true;
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Berechtigungen WHERE BES_FA_NR = '{0}' AND BES_ID = {1} AND BES_STATUS = 1"), SqlEscape(strFahrerNr), WkUtil.ToInt(strProduktNr)));
                return cursor.MoveFirst() && cursor.GetInt(CWKLNG.NOWKT("ANZ")) > 0;
            }
        }
    }
}
