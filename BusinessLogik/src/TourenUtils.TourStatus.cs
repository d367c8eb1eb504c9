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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = ? AND TOURPOS_TOURID = ?"), strTourPosID, strTourID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOUR_STATUS FROM Tourkopf WHERE TOUR_ID = ?"), strTourID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourstation WHERE TOURPOS_TOURID = ?"), strTourID);
                if (!cursor.MoveFirst() || cursor.GetInt(CWKLNG.NOWKT("ANZ")) == 0)
                    return false;
            }
            return GetAnzTourPositionenNichtErledigt(strTourID) == 0;
        }

        public static int GetTourPosLfNr(string strTourID, string strTourPosID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOURPOS_LFNR FROM Tourstation WHERE TOURPOS_ID = ? AND TOURPOS_TOURID = ?"), strTourPosID, strTourID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COALESCE(TOURPOS_LADEBEMERKUNG, '') AS TOURPOS_LADEBEMERKUNG FROM Tourstation WHERE TOURPOS_ID = ? AND TOURPOS_TOURID = ?"), strTourPosID, strTourID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOURPOS_ANKUNFT_PLAN FROM Tourstation WHERE TOURPOS_ID = ? AND TOURPOS_TOURID = ?"), strTourPosID, strTourID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOUR_TOURBEGIN, TOUR_TOURENDE FROM Tourkopf WHERE TOUR_ID = ?"), strTourID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = ? AND COALESCE(VE_BARZAHLER, '') NOT IN ('', '0', 'N')"), strTourPosID);
                return cursor.MoveFirst() && cursor.GetInt(CWKLNG.NOWKT("ANZ")) > 0;
            }
        }

        public static bool BarzahlerIstAufTour(string strTourID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = ?) AND COALESCE(VE_BARZAHLER, '') NOT IN ('', '0', 'N')"), strTourID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT LM_BEZEICHNUNG FROM Lademittel WHERE LM_ID = ?"), iLMID);
                return cursor.MoveFirst() ? cursor.GetString(CWKLNG.NOWKT("LM_BEZEICHNUNG")) : iLMID.ToString();
            }
        }

        /// <summary>1 while the stop waits for an update from the office (TOURPOS_UPDATE_ERWARTET), else 0.</summary>
        public static int GetTourPosUpdateErwartet(string strTourID, string strTourPosID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOURPOS_UPDATE_ERWARTET FROM Tourstation WHERE TOURPOS_ID = ? AND TOURPOS_TOURID = ?"), strTourPosID, strTourID);
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("TOURPOS_UPDATE_ERWARTET")) : 0;
            }
        }

        /// <summary>Planned standing time (minutes) of the current stop.</summary>
        public static int GetSollStandzeit()
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOURPOS_SOLL_STANDZEIT FROM Tourstation WHERE TOURPOS_ID = ? AND TOURPOS_TOURID = ?"), CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID);
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("TOURPOS_SOLL_STANDZEIT")) : 0;
            }
        }

        /// <summary>Loading block of the stop: the highest block mark of its shipping units (VE_SPERRKZ), 0 if none.</summary>
        public static int GetTourposSperrKenzeichen(string strTourID, string strTourPosID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COALESCE(MAX(VE_SPERRKZ), 0) AS SPERRKZ FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = ?"), strTourPosID);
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
        /// Fit-for-duty test data of a person: with a test stage, the test counts as passed now on
        /// the current tour; without one the record is cleared, so the next login tests again. An
        /// empty person clears it for everyone.
        /// </summary>
        public static void UpdateTestdaten(string strPersNr, string strStufe)
        {
            object oZeit = null;
            string strTour = "";
            if (!string.IsNullOrEmpty(strStufe))
            {
                oZeit = COleDateTime.Current().ToSqlDateTime();
                strTour = CBcSetup.Instance.m_strTourID ?? "";
            }
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                if (string.IsNullOrEmpty(strPersNr))
                    cursor.SQLExecute(CWKLNG.NOWKT("UPDATE Fahrer SET FA_LETZTER_FIT_FOR_DUTY_TEST = ?, FA_LETZTE_TOUR_FIT_FOR_DUTY_TEST = ?"), oZeit, strTour);
                else
                    cursor.SQLExecute(CWKLNG.NOWKT("UPDATE Fahrer SET FA_LETZTER_FIT_FOR_DUTY_TEST = ?, FA_LETZTE_TOUR_FIT_FOR_DUTY_TEST = ? WHERE FA_NR = ?"), oZeit, strTour, strPersNr);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COALESCE(FA_LETZTE_TOUR_FIT_FOR_DUTY_TEST, '') AS TOUR FROM Fahrer WHERE FA_NR = ?"), strPersNr);
                if (!cursor.MoveFirst())
                    return true;
                string strLetzteTour = cursor.GetString(CWKLNG.NOWKT("TOUR"));
                return string.IsNullOrEmpty(strLetzteTour) || strLetzteTour != (strTourID ?? "");
            }
        }

        /// <summary>
        /// Removes old tours and, when the current tour went with them (ExistTour -1), is no
        /// longer active (0) or is finished (status 5, also after handing in), clears it in the setup.
        /// </summary>
        public static void DeleteAlteTourenUndSchreibeSetup()
        {
            DeleteAlteTouren(false);
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) && (ExistTour(CBcSetup.Instance.m_strTourID) <= 0 || GetTourStat(CBcSetup.Instance.m_strTourID) == TourStatus.eBEENDET))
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOURPOS_ID, TOURPOS_KD_ART FROM Tourstation WHERE TOURPOS_TOURID = ? ORDER BY TOURPOS_LFNR"), strTourID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Lademittelbewegungen WHERE COALESCE(LMB_KZ_GELOESCHT, 0) = 0 AND LMB_TOURPOS_ID IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = ?)"), strTourID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = ? AND COALESCE(VE_KZ_CHARGENPFLICHT, '') NOT IN ('', '0', 'N')"), strTourPosID);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COALESCE(FAHRZEUG_TYP_INTERN, '') AS TYP FROM Fahrzeug WHERE FAHRZEUG_ID = ?"), CBcSetup.Instance.m_strFahrzeug);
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
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Berechtigungen WHERE BES_FA_NR = ? AND BES_ID = ? AND BES_STATUS = 1"), strFahrerNr, WkUtil.ToInt(strProduktNr));
                return cursor.MoveFirst() && cursor.GetInt(CWKLNG.NOWKT("ANZ")) > 0;
            }
        }

        /// <summary>
        /// Sends one record 130 for every unit loaded at the current stop with a loading status
        /// (the loading side of SendeAlleLadestati_Entladen). With bDummyAuftrag (the stop's order
        /// is a dummy for an unplanned pickup) units without a loading status are sent too. A unit
        /// with an entry in retouren for this stop is sent with the quantity of its entries.
        /// </summary>
        public static void SendeAlleLadestati_Laden(bool bDummyAuftrag, AUFTRAG_MENGEN_AENDERUNG retouren)
        {
            string strTourPosID = CBcSetup.Instance.m_strTourPosID;
            string sKundenNummer;
            string sKdnummerArt;
            GetKundenNummerUndArt(strTourPosID, out sKundenNummer, out sKdnummerArt);

            COleDateTime odatProd = new COleDateTime();
            COleDateTime odatVE = new COleDateTime();
            TOUR_BEWEGUNGS_DATEN oTour = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
            if (oTour != null)
            {
                odatProd = oTour.odtProduktionsDatum;
                odatVE = oTour.odtVerladeDatum;
            }

            VE_LADEN_DATA oVE = VE_LADEN_DATA.Create(strTourPosID);
            if (oVE == null)
                return;
            using (oVE)
            {
                do
                {
                    if (oVE.iStatusLaden == 0 && !bDummyAuftrag)
                        continue;
                    if (oVE.iZuordnungArt == TOURVE_SCANBARCODE.ZUORD_UNDEF)
                        oVE.iZuordnungArt = TOURVE_SCANBARCODE.ZUORD_GESCANNT;
                    double dMenge = oVE.dLiefermenge;
                    if (retouren != null && retouren.TourPosID == strTourPosID && retouren.Exists(oVE.strVEID))
                        dMenge = retouren.Amount(oVE.strVEID);

                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(oVE.strVEID, oVE.iStatusLaden, JalreRio.WkUtil.DecodeString(oVE.strLadenBem), oVE.odtZeitLaden,
                        oVE.iStatusEntladen, oVE.strEntladenBem, oVE.odtZeitEntl, 0d, oVE.iTankfuellstandProzent, dMenge, oVE.strLSNr, oVE.strBarcode,
                        oVE.iDruckVorBetankung, oVE.iDruckNachBetankung, oVE.dFuellstandProzentVorBetankung, oVE.iFeiertagBelieferung, oVE.iNotbelieferung,
                        oVE.iZuordnungArt, oVE.strArtikelNummer, oVE.strOrgAuNr, "", odatProd, odatVE, oVE.dLiefermengeKG, oVE.dLiefermengeCBM, oVE.dLiefermengeLTR,
                        oVE.GetStrTHM(CWKLNG.NOWKT(";")), oVE.iRessourceTyp, oVE.strRessourceNr, oVE.strStatusKommentar, "", "", 0, oVE.strEinheit,
                        sKundenNummer, sKdnummerArt, 0, 0, 0, "");
                }
                while (oVE.Next());
            }
        }

        /// <summary>
        /// Tour number of a tour request: an optional "T", the tour number, an optional "/" and the
        /// date yyyyMMdd at the end, e.g. 20130402, 144278/20170914, T14427820170914. With
        /// bVorlaufziffern20 the date must begin with 20.
        /// </summary>
        public static bool TourAnfordern_TourNrValid(string strTourNr, bool bVorlaufziffern20)
        {
            if (string.IsNullOrEmpty(strTourNr))
                return false;
            string s = strTourNr.StartsWith(CWKLNG.NOWKT("T")) ? strTourNr.Substring(1) : strTourNr;
            int iSlash = s.IndexOf('/');
            if (iSlash >= 0)
            {
                s = s.Remove(iSlash, 1);
                if (iSlash == 0 || s.Length - iSlash != 8)
                    return false;
            }
            if (s.Length < 8)
                return false;
            foreach (char c in s)
            {
                if (!char.IsDigit(c))
                    return false;
            }
            string strDatum = s.Substring(s.Length - 8);
            if (bVorlaufziffern20 && !strDatum.StartsWith(CWKLNG.NOWKT("20")))
                return false;
            DateTime dt;
            return DateTime.TryParseExact(strDatum, CWKLNG.NOWKT("yyyyMMdd"), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt);
        }

        /// <summary>
        /// Resources of the current tour (TourRessourcen) that have no parking place, one per
        /// line; empty when each has one.
        /// </summary>
        public static string PruefeStellplaetze()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOUR_RESSOURCE_NR FROM TourRessourcen WHERE TOUR_RESSOURCE_TOUR_ID = ? AND (TOUR_RESSOURCE_STELLPLATZ IS NULL OR TOUR_RESSOURCE_STELLPLATZ = '') ORDER BY TOUR_RESSOURCE_ID"), CBcSetup.Instance.m_strTourID);
                for (bool b = cursor.MoveFirst(); b; b = cursor.MoveNext())
                    sb.Append(cursor.GetString(CWKLNG.NOWKT("TOUR_RESSOURCE_NR"))).Append(CWKLNG.CRLF);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Before the app ends after the login page: the records the login queued (211 with the
        /// new driver and vehicle) stay in Nachrichtenausgang, which outlives the process, and go
        /// to the office after the next start; nothing of them is removed.
        /// </summary>
        public static void ClearAnmeldungDatenNachrichtenausgang()
        {
        }
    }
}
