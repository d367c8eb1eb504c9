using System;
using System.Globalization;
using System.IO;
using System.Text;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Messages to and from the office server. Each WriteSatzartNNN builds one tab-separated record
    /// "NNN\t&lt;header&gt;\t&lt;fields&gt;" and queues it in table Nachrichtenausgang, from where
    /// PrabordService sends it (LoadDataFromDB). The header holds time, driver, vehicle, trailer,
    /// tour, stop, activity, role and a running number (fields 1 to 10), so the first field of a
    /// record starts at index 11. NachrichtVerarbeiten takes records that arrive from the server or
    /// are produced locally.
    /// </summary>
    public class Nachrichtenverarbeitung
    {
        public const int PRABORD_STATUS_PRABORD_AN = 1;
        public const int PRABORD_STATUS_PRABORD_AUS = 2;
        public const int PRABORD_STATUS_SYSTEM_PING = 3;
        public const int PRABORD_STATUS_SYSTEM_BATT = 4;
        public const int PRABORD_STATUS_BLOCK_START = 5;
        public const int PRABORD_STATUS_BLOCK_ENDE = 6;

        private const char TAB = '\t';
        private const int NA_BLOCK = 1024;
        private const int DEFAULT_SCORE = 100;

        private static int m_iLfdNr = 0;

        #region Satzarten

        public void WriteSatzart100(int iTyp, string strText, int iRolle)
        {
            Write(100, iTyp, strText, iRolle);
        }

        public void WriteSatzart101(string strTyp, string strMatchcode, int iAnzahl)
        {
            Write(101, strTyp, strMatchcode, iAnzahl);
        }

        /// <summary>Changed customer data: number, kind, names, street, town, zip, phones, contacts.</summary>
        public void WriteSatzart102(params object[] aKundenDaten)
        {
            Write(102, aKundenDaten);
        }

        /// <summary>Fit-for-duty / checklist result: driver, seconds, tries, passed, tour, type, release ...</summary>
        public void WriteSatzart105(params object[] aTestDaten)
        {
            Write(105, aTestDaten);
        }

        public void WriteSatzart110(string strTourID, long lTankfuellstand, double dKmStand, double dMaut, string strXENr, int iStatus, int iGrund, string strBemerkung = "")
        {
            Write(110, strTourID, lTankfuellstand, dKmStand, dMaut, strXENr, TourenUtils.GetTourStat(strTourID), iGrund, strBemerkung);
        }

        /// <summary>Loading quantity of an article (begin/end stock, time stamps, context, tanks).</summary>
        public int WriteSatzart112(params object[] aMengenDaten)
        {
            return Write(112, aMengenDaten);
        }

        /// <summary>Stop state: tour, stop, name and signature of the recipient, km, temperatures, amount.</summary>
        public void WriteSatzart120(string strTourID, string strTourPosID, string strName = "", string strUnterschrift = "", bool bRueckerfassung = false, int iGrund = 0, double dKmStand = 0, int iTK = -999, int iFD = -999, double dBetrag = 0, int iBestaetigungsart = 0)
        {
            Write(120, strTourID, strTourPosID, strName, strUnterschrift, bRueckerfassung, iGrund, dKmStand, iTK, iFD, dBetrag, iBestaetigungsart);
        }

        public void WriteSA120Status(string strKey, int iStatus)
        {
            Write(120, strKey, "", "", "", false, 0, 0, -999, -999, 0, 0, iStatus);
        }

        /// <summary>Pre-advice of the arrival: stop, minutes until arrival, planned arrival time.</summary>
        public void WriteSatzart121(string strTourPosID, int iMinuten, COleDateTime odtAnkunft)
        {
            Write(121, strTourPosID, iMinuten, odtAnkunft);
        }

        public void WriteSatzart123(string strTourPosID, int iBeschraenkungNr, bool bGesetzt)
        {
            Write(123, strTourPosID, iBeschraenkungNr, bGesetzt);
        }

        /// <summary>Load carrier booking: stop, carrier id, loaded, unloaded, pool number.</summary>
        public void WriteSatzart125(string strTourPosID, int iLMID, int iLaden, int iEntladen, int iTmPoolNr)
        {
            Write(125, strTourPosID, iLMID, iLaden, iEntladen, iTmPoolNr);
        }

        /// <summary>Resource change at a stop: tour, stop, resource, kind, plate, place, load up/put down, own/other, value, seal, rack vehicle, entry kind, parking place, km.</summary>
        public void WriteSatzart129(RESSOURCE_DATEN rd)
        {
            Write(129, rd.strTourID, rd.strTourPosID, rd.strRessourceNr, rd.iTyp, rd.strKennzeichen, rd.strOrt, rd.iVorgabe, rd.iEigenFremd,
                rd.strErfassterWert, rd.strPlombennummer, rd.strGestellFahrzeug, rd.iEingabeTyp, rd.strStellplatz, rd.dKmStandManuell);
        }

        /// <summary>Shipping unit state: unit, load/unload state, remarks, times, amounts, quantities, article ...</summary>
        public void WriteSatzart130(params object[] aVEDaten)
        {
            Write(130, aVEDaten);
        }

        /// <summary>Picture or signature file: object, file name (field 12), file type.</summary>
        public void WriteSatzart131(string strObjektID, string strDateiName, string strDateiTyp)
        {
            Write(131, strObjektID, strDateiName, strDateiTyp);
        }

        /// <summary>Order quantities (empties, services, manual orders).</summary>
        public void WriteSatzart132(params object[] aAuftragDaten)
        {
            Write(132, aAuftragDaten);
        }

        public void WriteSatzart134(string strBarcode, string strLSPosID, int iZuordArt, string strMitarbeiter)
        {
            Write(134, strBarcode, strLSPosID, iZuordArt, strMitarbeiter);
        }

        public void WriteSatzart135(params object[] aUmbuchung)
        {
            Write(135, aUmbuchung);
        }

        public void WriteSatzart150(params object[] aArtikelDaten)
        {
            Write(150, aArtikelDaten);
        }

        /// <summary>Vehicle change: trailer/vehicle and km before, vehicle and km after.</summary>
        public void WriteSatzart190(string strAlt, double dKmAlt, string strNeu, double dKmNeu)
        {
            Write(190, strAlt, dKmAlt, strNeu, dKmNeu);
        }

        /// <summary>
        /// Vehicle position and state as WkSessionData.WriteSA211 builds it: the fix (time, last
        /// position, device, vehicle state, speed, driver, co-driver, trailer, distance) with the
        /// setup's persons, then the telemetry fields.
        /// </summary>
        public void WriteSatzart211(long lParam = 0, int iParam = 0)
        {
            StringBuilder sb = new StringBuilder();
            WkSessionData.Instance.MakeFixdaten(0.0, 0.0);
            if (WkSessionData.Instance.WriteSA211(sb))
                WriteSatzartIntern(211, sb.ToString().Substring(4), "");
        }

        /// <summary>Activity change with comment.</summary>
        public void WriteSatzart215(int iAktionID, string strKommentar)
        {
            Write(215, iAktionID, strKommentar);
        }

        public void WriteSatzart216(int iAktionID, int iMinuten)
        {
            Write(216, iAktionID, iMinuten);
        }

        /// <summary>Temperatures of the vehicle from telemetry: registration, region, time, up to four sensors.</summary>
        public void WriteSatzart231(string strKennzeichen, string strRegion, DateTime dtZeit, double[] adTemperatur)
        {
            object[] aFelder = new object[3 + adTemperatur.Length];
            aFelder[0] = strKennzeichen;
            aFelder[1] = strRegion;
            aFelder[2] = new COleDateTime(dtZeit);
            for (int i = 0; i < adTemperatur.Length; i++)
                aFelder[3 + i] = adTemperatur[i];
            Write(231, aFelder);
        }

        public void WriteSatzart232(string strTourPosID, string strVEID, string strTemperatur, string strBemerkung)
        {
            Write(232, strTourPosID, strVEID, strTemperatur, strBemerkung);
        }

        /// <summary>Text message from the driver to the office.</summary>
        public void WriteSatzart300(string strText)
        {
            Write(300, strText);
        }

        public void WriteSatzart310(string strText, COleDateTime odtZeit)
        {
            Write(310, strText, odtZeit);
        }

        public void WriteSatzart400(int iCheckID, int iCheckErgebnis, string strText, string strTourID, string strTourPosID)
        {
            Write(400, iCheckID, iCheckErgebnis, strText, strTourID, strTourPosID);
        }

        public void WriteSatzart401(params object[] aCheckDaten)
        {
            Write(401, aCheckDaten);
        }

        public void WriteSatzart450(params object[] aBelegDaten)
        {
            Write(450, aBelegDaten);
        }

        /// <summary>
        /// File of an object (photo, checklist, tour report): fields 11-16 object, type, info, tour,
        /// stop, time; field 17 the file name and 18 its type, which PrabordService reads to upload
        /// the file.
        /// </summary>
        public void WriteSatzart500(string strObjektID, int iObjektTyp, string strObjektInfo, string strDateiName, string strDateiTyp)
        {
            Write(500, strObjektID, iObjektTyp, strObjektInfo, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, COleDateTime.Current(), strDateiName, strDateiTyp);
        }

        /// <summary>Answer to an update record; strRecord already carries its fields.</summary>
        public void WriteSatzart710(string strRecord, string strStatus)
        {
            Queue(710, CWKLNG.NOWKT("710") + TAB + strStatus + TAB + strRecord);
        }

        public void WriteSatzart911(int iStatus)
        {
            Write(911, iStatus);
        }

        /// <summary>Status record with a named event instead of a status number.</summary>
        public void WriteSatzart911(string strStatus)
        {
            Write(911, strStatus);
        }

        /// <summary>Record whose fields the caller has built (strFix from the fix data, strLfd starting with a tab).</summary>
        public void WriteSatzartIntern(int iSatzart, string strFix, string strLfd)
        {
            Queue(iSatzart, iSatzart.ToString() + TAB + strFix + strLfd);
        }

        #endregion

        #region Post

        public void InsertPostausgang(string strText)
        {
            COleDateTime odtNow = COleDateTime.Current();
            Execute(CWKLNG.NOWKT("INSERT INTO Postausgang (PA_ERSTELLZEIT, PA_KZ_GESENDET, PA_TEXT) VALUES (?, 0, ?)"), odtNow.ToSqlDateTime(), strText);
        }

        /// <summary>Text for the driver, put into the inbox under the office's message id (-1: created locally).</summary>
        public void TextnachrichtAnFahrer(string strText, long lOrgID = -1)
        {
            COleDateTime odtNow = COleDateTime.Current();
            Execute(CWKLNG.NOWKT("INSERT INTO Posteingang (PE_EMPFANGSZEIT, PE_KZ_GELESEN, PE_TEXT, PE_ORGID) VALUES (?, 0, ?, ?)"), odtNow.ToSqlDateTime(), strText, lOrgID);
        }

        #endregion

        #region Eingang

        /// <summary>
        /// Processes one incoming record of class iSatzart whose fields are separated by cDelim;
        /// field 0 is the device (BCID). Tours come as record 10 (tour head, table Tourkopf) and
        /// record 20 (stop, table Tourstation), their fields in the columns' order as record 30
        /// brings a shipping unit (unit id, loading and unloading stop, packs). Record 50 reports
        /// a tour that has arrived, record 51 the tours on offer (count, tours separated by ';',
        /// error text) to the dialogs waiting for them. Text messages (300) go to the inbox.
        /// Others are logged.
        /// </summary>
        public void NachrichtVerarbeiten(int iSatzart, string strDaten, char cDelim)
        {
            if (strDaten == null)
                return;
            string[] aFelder = strDaten.Split(cDelim);
            switch (iSatzart)
            {
                case 10:
                    SatzInTabelle(CWKLNG.NOWKT("Tourkopf"), aFelder);
                    break;
                case 20:
                    SatzInTabelle(CWKLNG.NOWKT("Tourstation"), aFelder);
                    break;
                case 30:
                    VersandeinheitAnlegen(aFelder);
                    break;
                case 50:
                    WkScheduler<WkEingangSatzart50>.Instance.ScheduleData(new WkEingangSatzart50(aFelder.Length > 1 ? aFelder[1] : ""));
                    break;
                case 51:
                    WkScheduler<WkEingangSatzart51>.Instance.ScheduleData(new WkEingangSatzart51(aFelder.Length > 1 ? WkUtil.ToInt(aFelder[1]) : 0,
                        aFelder.Length > 2 ? aFelder[2] : "", aFelder.Length > 3 ? aFelder[3] : ""));
                    break;
                case 300:
                    // 0 BCID, 1 the office's message id (read receipt 310 names it), last the text
                    TextnachrichtAnFahrer(aFelder[aFelder.Length - 1], aFelder.Length > 2 ? WkUtil.ToLong(aFelder[1]) : -1);
                    break;
                default:
                    WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("Nachricht {0} nicht verarbeitet: {1}"), iSatzart, strDaten));
                    break;
            }
        }

        // Record 30 holds the columns of Versandeinheit in their order, without the columns the
        // phone keeps itself (below); its builders (VE_ENTLADEN_DATA, VE_LADEN_DATA,
        // TOURVE_SCANBARCODE.WriteSA30) place the preloaded status in field 22, article number and
        // name in 36 and 37, the rack barcode in 60, container count and unit in 87 and 88. States,
        // the partial-unit and blocking flags and notes the record leaves empty start at 0 and empty,
        // and so do the text and number columns it leaves out.
        private int VersandeinheitAnlegen(string[] f)
        {
            if (SatzInTabelle(CWKLNG.NOWKT("Versandeinheit"), f, CWKLNG.NOWKT("VE_LADEN_ZEIT"), CWKLNG.NOWKT("VE_STATUS_KOMMENTAR"), CWKLNG.NOWKT("VE_INKASSO_ERHALTEN"),
                CWKLNG.NOWKT("VE_TANK_FUELLSTAND_EINHEIT"), CWKLNG.NOWKT("VE_TANK_FKT_MESSUHR_FUELLSTAND"), CWKLNG.NOWKT("VE_TANK_FKT_MENGE_FUELLSTAND"), CWKLNG.NOWKT("VE_TANK_PROZENT_UEBERTANKUNG"),
                CWKLNG.NOWKT("VE_STELLPLATZ"), CWKLNG.NOWKT("VE_MAIL5"), CWKLNG.NOWKT("VE_ZUORDNUNG_ART"), CWKLNG.NOWKT("VE_MW_HG")) == 0)
                return 0;
            Execute(CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_HINWEIS_LADEN = COALESCE(VE_HINWEIS_LADEN, ''), VE_HINWEIS_ENTLADEN = COALESCE(VE_HINWEIS_ENTLADEN, ''), VE_LADEN_STATUS = COALESCE(VE_LADEN_STATUS, 0), VE_ENTLADEN_STATUS = COALESCE(VE_ENTLADEN_STATUS, 0), VE_KZ_GELOESCHT = COALESCE(VE_KZ_GELOESCHT, 0), VE_ANBRUCH = COALESCE(VE_ANBRUCH, 0), VE_SPERRKZ = COALESCE(VE_SPERRKZ, 0)")
                + CWKLNG.NOWKT(", VE_STATUS_KOMMENTAR = ?, VE_TANK_FUELLSTAND_EINHEIT = ?, VE_STELLPLATZ = ?, VE_MAIL5 = ?, VE_INKASSO_ERHALTEN = ?, VE_TANK_FKT_MESSUHR_FUELLSTAND = ?, VE_TANK_FKT_MENGE_FUELLSTAND = ?, VE_TANK_PROZENT_UEBERTANKUNG = ?, VE_ZUORDNUNG_ART = ?, VE_MW_HG = ? WHERE VE_ID = ?"), "", "", "", "", 0, 0, 0, 0, 0, 0, f[1]);
            return 1;
        }

        /// <summary>
        /// Writes fields 1.. of a record into the columns of the table in their order (a row with
        /// the same key is replaced), leaving out the columns named in aOhne. Dates come as
        /// yyyyMMdd[HHmmss]; columns that are no text and get an empty value keep their default.
        /// </summary>
        private static int SatzInTabelle(string strTabelle, string[] f, params string[] aOhne)
        {
            if (f.Length < 2 || string.IsNullOrEmpty(f[1]))
                return 0;
            System.Collections.Generic.List<string> aSpalten = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<object> aWerte = new System.Collections.Generic.List<object>();
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("PRAGMA table_info(") + strTabelle + CWKLNG.NOWKT(")"));
                int iFeld = 1;
                for (bool b = cursor.MoveFirst(); b && iFeld < f.Length; b = cursor.MoveNext())
                {
                    if (Array.IndexOf(aOhne, cursor.GetString(CWKLNG.NOWKT("NAME"))) >= 0)
                        continue;
                    string strTyp = cursor.GetString(CWKLNG.NOWKT("TYPE")).ToUpperInvariant();
                    string strWert = f[iFeld++];
                    object oWert = strWert;
                    if (strTyp == CWKLNG.NOWKT("DATETIME"))
                    {
                        COleDateTime odt = PrabordDB.DatumVonZentraleAufbereiten(strWert);
                        oWert = COleDateTime.IsValid(odt) ? odt.ToSqlDateTime() : null;
                    }
                    else if (!strTyp.StartsWith(CWKLNG.NOWKT("VARCHAR")))
                        oWert = string.IsNullOrEmpty(strWert) ? null : strWert.Replace(',', '.');
                    if (oWert == null)
                        continue;
                    aSpalten.Add(cursor.GetString(CWKLNG.NOWKT("NAME")));
                    aWerte.Add(oWert);
                }
            }
            string strSql = CWKLNG.NOWKT("INSERT OR REPLACE INTO ") + strTabelle + CWKLNG.NOWKT(" (") + string.Join(CWKLNG.NOWKT(", "), aSpalten)
                + CWKLNG.NOWKT(") VALUES (") + string.Join(CWKLNG.NOWKT(", "), aSpalten.ConvertAll(c => CWKLNG.NOWKT("?"))) + CWKLNG.NOWKT(")");
            Execute(strSql, aWerte.ToArray());
            return 1;
        }

        #endregion

        #region Abfragen

        public void GetTourPosIDs(string strTourID, CStringArray arTourPosIDs, bool bMitQuellenTouren, bool bListe, bool bAlle)
        {
            arTourPosIDs.RemoveAll();
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = ? ORDER BY TOURPOS_LFNR"), strTourID);
                for (bool b = cursor.MoveFirst(); b; b = cursor.MoveNext())
                    arTourPosIDs.Add(cursor.GetString(CWKLNG.NOWKT("TOURPOS_ID")));
            }
        }

        public string GetTourBez(string strTourID)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOUR_BEZEICHNUNG FROM Tourkopf WHERE TOUR_ID = ?"), strTourID);
                return cursor.MoveFirst() ? cursor.GetString(CWKLNG.NOWKT("TOUR_BEZEICHNUNG")) : "";
            }
        }

        /// <summary>Master-data text in a language (table Sprachen); empty when there is none.</summary>
        public string Translate(int iTabellenID, string strSprache, string strNummer)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID = ? AND SPR_SPRACHE = ? AND SPR_NUMMER = ?"), iTabellenID, strSprache, strNummer);
                return cursor.MoveFirst() ? cursor.GetString(CWKLNG.NOWKT("SPR_TEXT")) : "";
            }
        }

        public void AktualisiereZieladresseNurText()
        {
            if (WkSessionData.Instance.m_PrabordDlg != null)
                WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
        }

        /// <summary>Waypoint files of the finished tours (folder Wegepunkte) are removed.</summary>
        public void ClearWegepunkte()
        {
            TourenUtils.BereinigeWegepunkte(0);
        }

        #endregion

        #region Anhaenge

        public void GetTourPosAttachments(string strTourPosID, CStringArray arAttachments)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOURPOS_ANHANG_DATEINAME FROM TourPositionAnhang WHERE TOURPOS_ANHANG_TOURPOS_ID = ? ORDER BY TOURPOS_ANHANG_ID"), strTourPosID);
                for (bool b = cursor.MoveFirst(); b; b = cursor.MoveNext())
                    arAttachments.Add(cursor.GetString(CWKLNG.NOWKT("TOURPOS_ANHANG_DATEINAME")));
            }
        }

        public void GetStammAttachments(int iTabellenID, string strNummer, CStringArray arAttachments)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT STD_DATEI_NAME FROM Stdattachments WHERE STD_TABELLEN_ID = ? AND STD_NUMMER = ? ORDER BY STD_ID"), iTabellenID, strNummer);
                for (bool b = cursor.MoveFirst(); b; b = cursor.MoveNext())
                    arAttachments.Add(cursor.GetString(CWKLNG.NOWKT("STD_DATEI_NAME")));
            }
        }

        /// <summary>Download state of a stop attachment: -1 unknown or failed, 0 done, 1 waiting, 2 loading.</summary>
        public int GetAttachmentStatus(string strDateiName)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOURPOS_ANHANG_DATEI_STATUS FROM TourPositionAnhangDatei WHERE TOURPOS_ANHANG_DATEI_NAME = ?"), strDateiName);
                return cursor.MoveFirst() ? cursor.GetInt(CWKLNG.NOWKT("TOURPOS_ANHANG_DATEI_STATUS")) : -1;
            }
        }

        public void SetAttachmentStatus(CDbCursorSql aOleDbSql, string strDateiName, int iStatus)
        {
            Execute(CWKLNG.NOWKT("UPDATE TourPositionAnhangDatei SET TOURPOS_ANHANG_DATEI_STATUS = ? WHERE TOURPOS_ANHANG_DATEI_NAME = ?"), iStatus, strDateiName);
        }

        public void SetStammAttachmentStatus(CDbCursorSql aOleDbSql, string strDateiName, int iStatus)
        {
            Execute(CWKLNG.NOWKT("UPDATE Stdattachments SET STD_DATEI_STATUS = ? WHERE STD_DATEI_NAME = ?"), iStatus, strDateiName);
        }

        /// <summary>Sets the state of every attachment of the stops of a tour (e.g. 1 = load again).</summary>
        public void SetTourAttachmentStatus(string strTourID, int iStatus)
        {
            Execute(CWKLNG.NOWKT("UPDATE TourPositionAnhangDatei SET TOURPOS_ANHANG_DATEI_STATUS = ? WHERE TOURPOS_ANHANG_DATEI_NAME IN (SELECT TOURPOS_ANHANG_DATEINAME FROM TourPositionAnhang WHERE TOURPOS_ANHANG_TOURPOS_ID IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = ?))"), iStatus, strTourID);
        }

        public void DeleteAttachment(string strDateiName)
        {
            Execute(CWKLNG.NOWKT("DELETE FROM TourPositionAnhangDatei WHERE TOURPOS_ANHANG_DATEI_NAME = ?"), strDateiName);
        }

        /// <summary>Master-data attachments whose file is missing are set to be loaded again.</summary>
        public void BereinigeStammAttachments()
        {
            string strDir = WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Attachments/");
            CStringArray arFehlend = new CStringArray();
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(CWKLNG.NOWKT("SELECT STD_DATEI_NAME FROM Stdattachments WHERE STD_DATEI_STATUS = 0"));
                for (bool b = cursor.MoveFirst(); b; b = cursor.MoveNext())
                {
                    string strName = cursor.GetString(CWKLNG.NOWKT("STD_DATEI_NAME"));
                    if (!File.Exists(strDir + strName))
                        arFehlend.Add(strName);
                }
            }
            foreach (string strName in arFehlend)
                SetStammAttachmentStatus(null, strName, 1);
        }

        #endregion

        #region Ausgang

        /// <summary>Queues the record and returns its running number (header field 10).</summary>
        private int Write(int iSatzart, params object[] aFelder)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(iSatzart);
            CBcSetup setup = CBcSetup.Instance;
            object[] aKopf = {
                COleDateTime.Current(), setup.m_strFahrer, setup.m_strFahrzeug, setup.m_strFahrzeugNrFremd, setup.m_strTrailer,
                setup.m_strTourID, setup.m_strTourPosID, ThreadData.Instance.m_nCurActivity, setup.m_iRolle, ++m_iLfdNr };
            int iLfdNr = m_iLfdNr;
            foreach (object o in aKopf)
                sb.Append(TAB).Append(Feld(o));
            foreach (object o in aFelder)
                sb.Append(TAB).Append(Feld(o));
            Queue(iSatzart, sb.ToString());
            return iLfdNr;
        }

        private static string Feld(object o)
        {
            if (o == null)
                return "";
            if (o is string s)
                return s.Replace(TAB, ' ').Replace('\r', ' ').Replace('\n', ' ').Replace('\x08', ' ');
            if (o is bool b)
                return b ? CWKLNG.NOWKT("1") : CWKLNG.NOWKT("0");
            if (o is COleDateTime odt)
                return COleDateTime.IsValid(odt) ? odt.ToDateTimeString() : "";
            if (o is IFormattable f)
                return f.ToString(null, CultureInfo.InvariantCulture);
            return Feld(o.ToString());
        }

        /// <summary>
        /// Stores a finished record in Nachrichtenausgang, split into the four data columns, with
        /// the score of its record kind (Nachrichtenscore, else 100: send at once).
        /// </summary>
        private void Queue(int iSatzart, string strRecord)
        {
            int iScore = DEFAULT_SCORE;
            string[] aTeil = new string[4];
            for (int i = 0; i < 4; i++)
            {
                int iStart = i * NA_BLOCK;
                aTeil[i] = iStart < strRecord.Length ? strRecord.Substring(iStart, Math.Min(NA_BLOCK, strRecord.Length - iStart)) : "";
            }
            int iAnzahl;
            lock (typeof(Nachrichtenverarbeitung))
            {
                using (CDbCursorSql cursor = new CDbCursorSql())
                {
                    cursor.SQLQuery(CWKLNG.NOWKT("SELECT NS_SCORE FROM Nachrichtenscore WHERE NS_SATZART = ? ORDER BY NS_OPERATORID"), iSatzart);
                    if (cursor.MoveFirst())
                        iScore = cursor.GetInt(CWKLNG.NOWKT("NS_SCORE"));
                    cursor.SQLExecute(CWKLNG.NOWKT("INSERT INTO Nachrichtenausgang (NA_KZ_GESENDET, NA_SCORE, NA_DATEN, NA_DATEN2, NA_DATEN3, NA_DATEN4) VALUES (0, ?, ?, ?, ?, ?)"),
                        iScore, aTeil[0], aTeil[1], aTeil[2], aTeil[3]);
                    cursor.Open(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang"));
                    iAnzahl = cursor.GetInt(CWKLNG.NOWKT("ANZ"));
                }
            }
            WkScheduler<WkNachrichtenAusgang>.Instance.ScheduleData(new WkNachrichtenAusgang(iAnzahl));
        }

        private static void Execute(string strSql, params object[] args)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLExecute(strSql, args);
            }
        }

        #endregion
    }
}
