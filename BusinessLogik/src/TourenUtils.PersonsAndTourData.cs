/*
 * Static helpers on TourenUtils that read and write driver master data in the Fahrer table, tour
 * header rows in Tourkopf, tour stations in Tourstation, shipping units in Versandeinheit and load
 * carrier movements in Lademittelbewegungen. Each helper builds its SQL text with string.Format,
 * passes every text value through SqlEscape, runs it on a CDbCursorSql and, for most lookups,
 * reads only the first row after MoveFirst. Several methods ignore their parameters for the tour
 * context and act on the current tour, station, role and driver held in CBcSetup.Instance, so that
 * state must be set before they are called. UpdateTourPositionStatus calls UpdateTourPosStat and
 * then writes a 120 record. The name lookups share arStrGemeldeteKartenIDs, so each mismatching
 * card ID is warned about only once.
 */
using WkDbInterface;
using JalreRio;


namespace BusinessLogik
{
    public partial class TourenUtils
    {
        #region Stammdaten

        /// <summary>
        /// Returns "first name last name" for a driver number, trimmed. A null or empty ID is
        /// returned unchanged, and an unknown ID is returned as given, so a caller always has
        /// something to display. Example: first name "Ab" with an empty last name gives "Ab " after
        /// formatting and "Ab" after Trim.
        /// </summary>
        public static string GetPersonNameVorname(string strPersID, bool shorten = false)
        {
            if (string.IsNullOrEmpty(strPersID))
                return strPersID;

            string strPersIDIn = strPersID;

            // Kombi-Nr auswerten
            bool bIDWurdeErweitert = false;
            string strKartenID = "";

            string strPersNamePlusVorname = "";
            bool bFahrerGefunden = true;

            using (CDbCursorSql personCursor = new CDbCursorSql())
            {
                string sqlCmd;

                // With bIDWurdeErweitert set, the query matches every FA_NR that starts with the
                // given ID and also selects FA_NR, so the card ID of the first match can be
                // compared below. Otherwise FA_NR must match exactly.
                if (bIDWurdeErweitert)
                    sqlCmd = string.Format(CWKLNG.NOWKT("SELECT FA_NR, FA_NAME, FA_VORNAME FROM Fahrer WHERE FA_NR LIKE '{0}%'"), SqlEscape(strPersIDIn));
                else
                    sqlCmd = string.Format(CWKLNG.NOWKT("SELECT FA_NAME, FA_VORNAME FROM Fahrer WHERE FA_NR = '{0}'"), SqlEscape(strPersIDIn));

                personCursor.Open(sqlCmd);
                // A false MoveFirst means there is no driver row. The flag makes the method return
                // the raw ID only after the using block has disposed the cursor.
                if (!personCursor.MoveFirst())
                    bFahrerGefunden = false;
                else
                {
                    if (bIDWurdeErweitert)
                        strKartenID = personCursor.GetString(CWKLNG.NOWKT("FA_NR"));

                    string name = personCursor.GetString(CWKLNG.NOWKT("FA_NAME"));
                    string vorname = personCursor.GetString(CWKLNG.NOWKT("FA_VORNAME"));

                    // Only one part is shortened: the last name if it is non-empty, otherwise the
                    // first name. A present last name leaves the first name in full. Example: "Ab"
                    // and "Cd Ef" give "Ab Cd E.".
                    if (shorten)
                    {
                        if (!string.IsNullOrEmpty(name))
                        {
                            name = ShortenName(name);
                        }
                        else if (!string.IsNullOrEmpty(vorname))
                        {
                            vorname = ShortenName(vorname);
                        }
                    }
                    // The first name comes first. Trim removes the separating blank when either
                    // part is empty.
                    strPersNamePlusVorname = string.Format(CWKLNG.NOWKT("{0} {1}"), vorname, name);
                    strPersNamePlusVorname = strPersNamePlusVorname.Trim();
                }
            }
            if (!bFahrerGefunden)
                return strPersID;

            // Überprüfung, ob die Kombi-Nr unterschiedlich ist, d.h.:
            // - Der Fahrer auf der Karte ist nicht derselbe wie der Fahrer, der in PrabTOUR2 läuft
            // - Der Fahrer auf der Kate gehört zwar zum selben Unternehmen, ist aber nicht derselbe wie der den PrabTOUR2 läuft
            if (bIDWurdeErweitert)
            {
                // Both IDs lose their first two characters before comparing, so IDs that differ
                // only in those characters count as equal. Both IDs need at least two characters,
                // because Substring(2) throws ArgumentOutOfRangeException on shorter strings.
                string idsLiefer = strPersIDIn.Substring(2);
                string idsLaden = strKartenID.Substring(2);

                if (idsLiefer != idsLaden)
                {
                    bool bSchonGemeldet = false;

                    // The shared list holds input IDs that were already warned about, so repeated
                    // lookups of the same mismatching ID produce a single warning.
                    foreach (string strID in arStrGemeldeteKartenIDs)
                    {
                        if (strPersIDIn == strID)
                        {
                            bSchonGemeldet = true;
                            break;
                        }
                    }

                    if (!bSchonGemeldet)
                    {
                        // Die KartenID unterscheidet sich bei Fahrer '#1'! Bitte Stammdaten prüfen! ('#2', '#3')
                        arStrGemeldeteKartenIDs.Add(strPersIDIn);
                        // The message template takes the full name, the input ID and the card ID
                        // as its three arguments. The ID is added to the list before the 300
                        // record is written.
                        string strWarnMsg = string.Format(LNG.DE(CWKLNG.WKT_(73436)), strPersNamePlusVorname, strPersIDIn, strKartenID);
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300(strWarnMsg);
                    }
                }
            }
            return strPersNamePlusVorname;
        }

        /// <summary>
        /// Splits the trimmed name on single blanks. Every token except the last is kept in full
        /// and followed by a blank, and the last token is cut to its first character plus ".".
        /// Example: "Cd Ef" builds "Cd " and then "Cd E.", while the single token "Cd" gives "C.".
        /// Callers pass only non-empty names, because indexing [0] on an empty token throws.
        /// </summary>
        private static string ShortenName(string name)
        {
            string[] tokensName = name.Trim().Split(' ');
            if (tokensName.Length > 1)
            {
                name = "";

                for (int i = 0; i < tokensName.Length; i++)
                {
                    if (i == tokensName.Length - 1)
				        name = name + tokensName[i][0] + CWKLNG.NOWKT(".");
                    else
                        name = name + tokensName[i] + CWKLNG.NOWKT(" ");;
                }
            }
            else
            {
                name = name[0] + CWKLNG.NOWKT(".");
            }
            return name;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal, for example O'Ab
        /// becomes O''Ab. Null or empty input is returned as it is, and string.Format renders null
        /// as nothing.
        /// </summary>
        private static string SqlEscape(string strWert)
        {
            if (string.IsNullOrEmpty(strWert))
                return strWert;

            return strWert.Replace(CWKLNG.NOWKT("'"), CWKLNG.NOWKT("''"));
        }

        /// <summary>
        /// Runs the same lookup and card-ID check as GetPersonNameVorname but returns only FA_NAME,
        /// untrimmed and never shortened. An existing row with an empty FA_NAME yields that value,
        /// while a missing row yields the input ID.
        /// </summary>
        public static string GetPersonName(string strPersID)
        {
            if (string.IsNullOrEmpty(strPersID))
                return strPersID;

            string strPersIDIn = strPersID;

            // Kombi-Nr auswerten
            bool bIDWurdeErweitert = false;
            string strKartenID = "";

            // Personennamen ohne Vornamen liefern!
            string strPersName = "";
            bool bFahrerGefunden = true;

            using (CDbCursorSql personCursor = new CDbCursorSql())
            {
                string sqlCmd;

                if (bIDWurdeErweitert)
                    sqlCmd = string.Format(CWKLNG.NOWKT("SELECT FA_NR, FA_NAME, FA_VORNAME FROM Fahrer WHERE FA_NR LIKE '{0}%'"), SqlEscape(strPersIDIn));
                else
                    sqlCmd = string.Format(CWKLNG.NOWKT("SELECT FA_NAME, FA_VORNAME FROM Fahrer WHERE FA_NR = '{0}'"), SqlEscape(strPersIDIn));

                personCursor.Open(sqlCmd);
                if (!personCursor.MoveFirst())
                    bFahrerGefunden = false;
                else
                {
                    if (bIDWurdeErweitert)
                        strKartenID = personCursor.GetString(CWKLNG.NOWKT("FA_NR"));

                    strPersName = personCursor.GetString(CWKLNG.NOWKT("FA_NAME"));
                }
            }
            if (!bFahrerGefunden)
                return strPersID;

            // Überprüfung, ob die Kombi-Nr unterschiedlich ist, d.h.:
            // - Der Fahrer auf der Karte ist nicht derselbe wie der Fahrer, der in PrabTOUR2 läuft
            // - Der Fahrer auf der Kate gehört zwar zum selben Unternehmen, ist aber nicht derselbe wie der den PrabTOUR2 läuft
            if (bIDWurdeErweitert)
            {
                string idsLiefer = strPersIDIn.Substring(2);
                string idsLaden = strKartenID.Substring(2);

                if (idsLiefer != idsLaden)
                {
                    bool bSchonGemeldet = false;

                    foreach (string strID in arStrGemeldeteKartenIDs)
                    {
                        if (strPersIDIn == strID)
                        {
                            bSchonGemeldet = true;
                            break;
                        }
                    }

                    if (!bSchonGemeldet)
                    {
                        // Die KartenID unterscheidet sich bei Fahrer '#1'! Bitte Stammdaten prüfen! ('#2', '#3')
                        arStrGemeldeteKartenIDs.Add(strPersIDIn);
                        // This warning is built from an inline German template rather than from
                        // the numbered text used in GetPersonNameVorname, and it names the driver
                        // by last name only.
                        string strWarnMsg = string.Format(LNG.DE(CWKLNG.NOWKT("Die KartenID unterscheidet sich bei Fahrer '{0}'! Bitte Stammdaten prüfen! ('{1}', '{2}')!")), strPersName, strPersIDIn, strKartenID);
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300(strWarnMsg);
                    }
                }
            }
            return strPersName;
        }

        /// <summary>
        /// True only when a row exists and FA_EIGEN_FREMD is exactly "1". An unknown driver or any
        /// other value gives false.
        /// </summary>
        public static bool IstFremdFahrer(string strPersID)
        {
            bool bIstFremdFahrer = false;

            string strSQL = string.Format(CWKLNG.NOWKT("SELECT FA_EIGEN_FREMD FROM Fahrer WHERE FA_NR = '{0}'"), SqlEscape(strPersID));
            using (CDbCursorSql personCursor = new CDbCursorSql())
            {
                personCursor.Open(strSQL);
                if (personCursor.MoveFirst())
                {
                    if (personCursor.GetString(CWKLNG.NOWKT("FA_EIGEN_FREMD")) == CWKLNG.NOWKT("1"))
                        bIstFremdFahrer = true;
                }
            }

            return bIstFremdFahrer;
        }

        /// <summary>
        /// Starts from acceptance. It returns false only when a row exists, the stored FA_PASSWORT
        /// is non-empty and it differs from strPwd under ordinal, case-sensitive string comparison.
        /// An unknown driver number or an empty stored password accepts any input.
        /// </summary>
        public static bool CheckPersonPassword(string strPersID, string strPwd)
        {
            bool bRet = true;

            string strSQL = string.Format(CWKLNG.NOWKT("SELECT FA_PASSWORT FROM Fahrer WHERE FA_NR = '{0}'"), SqlEscape(strPersID));
            using (CDbCursorSql personCursor = new CDbCursorSql())
            {
                personCursor.Open(strSQL);
                if (personCursor.MoveFirst())
                {
                    string strPasswort = personCursor.GetString(CWKLNG.NOWKT("FA_PASSWORT"));
                    if (!string.IsNullOrEmpty(strPasswort))
                    {
                        if (strPasswort != strPwd)
                            bRet = false;
                    }
                }
            }
            return bRet;
        }

        // Fit-for-Duty: (FfD)
        public static void GetFitForDutyVorgabeDauer(string strPersID, out int iUntergrenze, out int iObergrenze)
        {
            // The defaults 1 and 60 are returned when the driver is not found. Stored values of
            // zero or below are replaced by the same defaults each on its own. Example: stored 0
            // and 45 give 1 and 45.
            iUntergrenze = 1;
            iObergrenze = 60;

            string strSQL = string.Format(CWKLNG.NOWKT("SELECT FA_FIT_FOR_DUTY_VORGABE_DAUER_UNTERGRENZE, FA_FIT_FOR_DUTY_VORGABE_DAUER FROM Fahrer WHERE FA_NR = '{0}'"), SqlEscape(strPersID));

            using (CDbCursorSql personCursor = new CDbCursorSql())
            {
                personCursor.Open(strSQL);
                if (!personCursor.MoveFirst())
                    return;

                iUntergrenze = personCursor.GetInt(CWKLNG.NOWKT("FA_FIT_FOR_DUTY_VORGABE_DAUER_UNTERGRENZE"));
                iObergrenze = personCursor.GetInt(CWKLNG.NOWKT("FA_FIT_FOR_DUTY_VORGABE_DAUER"));

                if (iUntergrenze <= 0)
                    iUntergrenze = 1;

                if (iObergrenze <= 0)
                    iObergrenze = 60;
            }
        }

        // Letzten Checklisten-Zeitpunkt (bei Tour-Start) ... dies ist ein Tag im Jahr, an dem der Fahrer eine Tour gestartet hat
        // Beim Tour-Start wird der Wert geschrieben, bei der Tour-Annahme gelesen, ob am gleichen Tag eine andere Tour bereits gestartet ist
        public static void SetDatumLetzteChecklisteTouStart(string strFahrerNr)
        {
            // The timestamp is the DATETIME_NOW SQL fragment, concatenated into the template
            // before string.Format fills {0}, so no client-side time value is sent. An unknown
            // driver number updates no row.
            using (CDbCursorSql dbCmd = new CDbCursorSql())
            {
                string strSQL = string.Format(CWKLNG.NOWKT("UPDATE Fahrer SET FA_LETZTE_CHECKLISTE_TOUR_START = ") + CWkDbConnection.DATETIME_NOW + CWKLNG.NOWKT(" WHERE FA_NR = '{0}'"), SqlEscape(strFahrerNr));
                dbCmd.SQLExecute(strSQL);
            }
        }

        public static COleDateTime GetDatumLetzteChecklisteTouStart(string strFahrerNr)
        {
            // A default-constructed COleDateTime is returned when the driver row is missing, so
            // callers must treat that value as "no date".
            COleDateTime dtLetzterTag = new COleDateTime();

            using (CDbCursorSql dbCmd = new CDbCursorSql())
            {
                string strSQL = string.Format(CWKLNG.NOWKT("SELECT FA_LETZTE_CHECKLISTE_TOUR_START FROM Fahrer WHERE FA_NR = '{0}'"), SqlEscape(strFahrerNr));
                dbCmd.Open(strSQL);

                if (dbCmd.MoveFirst())
                    dtLetzterTag = dbCmd.GetDateTime(CWKLNG.NOWKT("FA_LETZTE_CHECKLISTE_TOUR_START"));
            }

            return dtLetzterTag;
        }

        /// <summary>
        /// Role values of zero or below count as driver: 0 gives true and 1 gives false.
        /// UpdateTourPosStat treats roles 1 and 2 separately.
        /// </summary>
        public static bool IstRolleFahrer(int iRolle)
        {
            return (iRolle <= 0);
        }

        #endregion Stammdaten

        #region Tour

        public static COleDateTime GetTourBeginnPlan(string strTourID)
        {
            // Returns a default-constructed COleDateTime for an unknown tour. The early return
            // inside the using block still disposes the cursor.
            COleDateTime dtTourBeginnPlan = new COleDateTime();

            using (CDbCursorSql tourCursor = new CDbCursorSql())
            {
                string strSQLCmd = string.Format(CWKLNG.NOWKT("SELECT TOUR_TOURBEGIN_PLAN FROM Tourkopf WHERE TOUR_ID  = '{0}'"), SqlEscape(strTourID));
                tourCursor.Open(strSQLCmd);

                if (!tourCursor.MoveFirst())
                    return dtTourBeginnPlan;

                dtTourBeginnPlan = tourCursor.GetDateTime(CWKLNG.NOWKT("TOUR_TOURBEGIN_PLAN"));
            }
            return dtTourBeginnPlan;
        }

        #endregion Tour

        #region Tourposition

        public static string GetTourPosKdArt(string strTourPosID, string strTourID)
        {
            // A station is identified by both its ID and its tour ID. The stored customer type is
            // upper-cased so callers can compare against upper-case codes such as "Q". An empty
            // string means no row or an empty value.
            string strKdArt = "";

            string strSQLCmd = CWKLNG.NOWKT("SELECT TOURPOS_KD_ART FROM Tourstation ");
            string strSQLCmd2 = string.Format(CWKLNG.NOWKT("WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), SqlEscape(strTourPosID), SqlEscape(strTourID));

            strSQLCmd += strSQLCmd2;

            using (CDbCursorSql tourCursor = new CDbCursorSql())
            {
                tourCursor.Open(strSQLCmd);
                if (tourCursor.MoveFirst())
                {
                    strKdArt = tourCursor.GetString(CWKLNG.NOWKT("TOURPOS_KD_ART"));
                    if (!string.IsNullOrEmpty(strKdArt))
                        strKdArt = strKdArt.ToUpper();
                }
            }

            return strKdArt;
        }

        // Setzt den Status für die gesamte Tour, bzw. Tourposition
        public static bool UpdateTourStat(int iStatus, string strTourID)
        {
            // Verhindert, dass z.B. der Remote-Prozess in eine leere TourID schreibt.
            if (string.IsNullOrEmpty(strTourID))
                return false;

            // Der Tour-Status darf sich an dieser Stelle nie rückwärts bewegen können, außer durch einen expliziten Aufruf
            // Denn durch einen Aufruf durch den Aufrufer SatzartenAuswertung.IstJob() (wegen Zeitstempel neu schreiben) gibt es eine rückwärtslagerung
            // des Tour-Status von 5 (Fahrzeug abgestellt) auf 4 (Tour beendet) ... dies verursacht ohne diese Prüfung wiederum eine zweite Journaldatei
            // der "Obdemex3/Tourenabrechnung" (wegen Rückwerts-Lagerung des Satzsignal 300 innerhalb des Journals)
            int iTourStat = GetTourStat(strTourID);
            // Returns true without touching the database, so the caller sees success. Only this
            // one pair of requested and stored status is blocked, and other backward moves still
            // write.
            if (iStatus == BusinessLogik.TourStatus.eBEENDET && iTourStat == BusinessLogik.TourStatus.eFAHRZEUG_ABGESTELLT)
                return true;

            CDbCursorSql tourstatusCursor = new CDbCursorSql();
            // Status 1 writes TOUR_TOURBEGIN only while the stored status is below 1, so a later
            // restart keeps the first start time. Status 5 stamps TOUR_TOURENDE every time it is
            // set. Any other status changes only TOUR_STATUS. Example: stored 0 and requested 1
            // writes the start stamp, while stored 2 and requested 1 writes the status only.
            string strSQLCmd;

            // Falls der Task das erste Mal gestartet wird, dann Beginn-Zeitstempel schreiben
            if (iStatus == 1 && iTourStat < 1)
                strSQLCmd = string.Format(CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_STATUS = {0}, TOUR_TOURBEGIN = " + CWkDbConnection.DATETIME_NOW), iStatus);
            else if (iStatus == 5)
                strSQLCmd = string.Format(CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_STATUS = {0}, TOUR_TOURENDE = " + CWkDbConnection.DATETIME_NOW), iStatus);
            else // Ansonsten einfach den Status updaten
                strSQLCmd = string.Format(CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_STATUS = {0} "), iStatus);

            string strSQLCmd2 = string.Format(CWKLNG.NOWKT("WHERE TOUR_ID = '{0}'"), SqlEscape(strTourID));
            strSQLCmd += strSQLCmd2;
            tourstatusCursor.SQLExecute(strSQLCmd);

            // The waypoint cleanup runs only for status 4 or 5, and only when the INI key
            // Navigation/Wegepunkte is 1. With the default 0 nothing is cleaned.
            if (iStatus == 4 || iStatus == 5)
            {
                // Prüfen, ob der Wegepunktetask vorhanden ist, dann zum Schluss einmal den Wegepunktetask aufrufen, der per Time-Out einmal aufgeräumt wird
                if (WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("Wegepunkte"), 0) == 1)
                {
                    BereinigeWegepunkte(691200);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.ClearWegepunkte();
                }
            }

            // Set Tour Beginn / Ende DateTime-Stamps ...
            if (iStatus == 1 || iStatus == 5)
            {
                // These in-memory timestamps use CBcSetup.Instance.m_strTourID, not the strTourID
                // parameter, so they match the database update only when the caller passes the
                // current tour. The start time follows the same "stored status below 1" rule as
                // the SQL branch.
                COleDateTime dtNow = COleDateTime.Current();
                if ((iStatus == 1) && (iTourStat < 1))
                    CTourBewegungsDaten.Instance.SetDateTimeTourStart(CBcSetup.Instance.m_strTourID, dtNow);

                if (iStatus == 5)
                    CTourBewegungsDaten.Instance.SetDateTimeTourEnde(CBcSetup.Instance.m_strTourID, dtNow);
            }

            // UpdateTestdaten("", "") runs only when a current driver is set and the tour reaches
            // status 4 or 5.
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
            {
                if (iStatus == 4 || iStatus == 5)
                    UpdateTestdaten("", "");
            }
            // False is returned only for an empty tour ID. Every path that reaches the database
            // returns true.
            return true;
        }

        // Dient zum Holen/schreiben km-Stand etc
        public static void UpdateTourKm(int iKm, bool bStart)
        {
            // Always targets the current tour from CBcSetup. bStart chooses the start or the end
            // odometer column, and the value is written as an unquoted integer literal.
            string strSQLCmd;
            if (bStart)
                strSQLCmd = string.Format(CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_KM_STAND_START = {0} "), iKm);
            else
                strSQLCmd = string.Format(CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_KM_STAND_ENDE = {0} "), iKm);
            string strSQLCmd2 = string.Format(CWKLNG.NOWKT("WHERE TOUR_ID = '{0}'"), SqlEscape(CBcSetup.Instance.m_strTourID));
            strSQLCmd += strSQLCmd2;

            using (CDbCursorSql dbCmd = new CDbCursorSql())
            {
                TR.Begin();
                dbCmd.SQLExecute(strSQLCmd);
                TR.End();
            }
        }

        /// <summary>
        /// The flag is stored as the text '1'. TourWurdeAngefordert reads it back with an exact
        /// comparison.
        /// </summary>
        public static void SetzeKennzeichenTourAngefordert(string strTourID)
        {
            // Eine Tour als ungelesen kennzeichnen - d.h. zukünftig auf der Mobile-Oberfläche mit Aktualisieren anzeigen
            string strUpdateSQLCmd = string.Format(CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_KENNZ_ANGEFORDERT = '1' WHERE TOUR_ID = '{0}'"), SqlEscape(strTourID));

            using (CDbCursorSql dbCmd = new CDbCursorSql())
            {
                TR.Begin();
                dbCmd.SQLExecute(strUpdateSQLCmd);
                TR.End();
            }
        }

        public static bool TourWurdeAngefordert(string strTourID)
        {
            // False for an unknown tour or for any stored value other than "1".
            bool bRet = false;

            string strCmd = string.Format(CWKLNG.NOWKT("SELECT TOUR_KENNZ_ANGEFORDERT FROM Tourkopf WHERE TOUR_ID = '{0}'"), SqlEscape(strTourID));
            using (CDbCursorSql dbCmd = new CDbCursorSql())
            {
                dbCmd.Open(strCmd);
                if (dbCmd.MoveFirst())
                {
                    if (dbCmd.GetString(CWKLNG.NOWKT("TOUR_KENNZ_ANGEFORDERT")) == CWKLNG.NOWKT("1"))
                        bRet = true;
                }
            }
            return bRet;
        }

        public static void UpdateTourPositionStatus(int iStatus)
        {
            // Roles 1 and 2 skip both the status update and the 120 record. Otherwise
            // UpdateTourPosStat runs first, and the 120 record for the current tour and station is
            // written even if that method returned early on an invalid change.
            if (CBcSetup.Instance.m_iRolle == 1 || CBcSetup.Instance.m_iRolle == 2)
                return;

            UpdateTourPosStat(iStatus);

            // War im Original einmal für ALT-PrabTOUR relevant, läuft neu im Remote-Prozess
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, (int)CBcSetup.InstanzSender.eSender_Fahrer,
                                                                                       0f, -999, -999);
        }

        public static void UpdateTourPosStat(int iStatus)
        {
            // Role 2 never changes a station status.
            if (CBcSetup.Instance.m_iRolle == 2)
                return;

            // Role 1 drops every requested status except TourposStatus.Beendet and replaces it
            // with 7. From here on iStatus is 7, so the checks below that compare iStatus with
            // TourposStatus.Beendet see 7.
            if (CBcSetup.Instance.m_iRolle == 1)
            {
                if (iStatus != TourposStatus.Beendet) // Entlager Auslager kann auf Ende (7) wechseln
                    return;

                iStatus = 7;
            }

            // Tour-Position-Status alten Wert holen ...
            int iTourPosStatus = GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);

            // Ending a station is allowed only from Begonnen or WiederAufgenommen. Any other
            // stored status logs an error with the current stack trace and returns before
            // TR.Begin, so no write happens. Other target statuses are not checked.
            if ((iStatus == TourposStatus.Beendet) && (iTourPosStatus != TourposStatus.Begonnen) && (iTourPosStatus != TourposStatus.WiederAufgenommen))
            {
                string strInfo = string.Format(CWKLNG.NOWKT("Ungültiger Statuswechsel von ({0}) auf (5) (TourPos: {1})"), iTourPosStatus, CBcSetup.Instance.m_strTourPosID);
                WkEnvironment.Instance.Logger.error(strInfo + System.Environment.StackTrace);
                return;
            }

            string strTmp = string.Format(CWKLNG.NOWKT("UpdateTourPosStat:  von ({0}) auf ({1}) (TourPos: {2})  (Rolle: {3})"), iTourPosStatus, iStatus, CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_iRolle);
            WkEnvironment.Instance.Logger.log(strTmp);

            // SQL-Statement erstellen
            CDbCursorSql tourstatusCursor = new CDbCursorSql();

            // The station update and, for Beendet, the setup write and the Tourkopf update all run
            // between TR.Begin and TR.End. Every early return above happens before TR.Begin.
            TR.Begin();

            string strSQLCmd = string.Format(CWKLNG.NOWKT("UPDATE Tourstation SET TOURPOS_STATUS = {0} "), iStatus);
            string strSQLCmd2 = string.Format(CWKLNG.NOWKT("WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), SqlEscape(CBcSetup.Instance.m_strTourPosID), SqlEscape(CBcSetup.Instance.m_strTourID));
            strSQLCmd += strSQLCmd2;
            tourstatusCursor.SQLExecute(strSQLCmd);

            if (iStatus == TourposStatus.Beendet)
            {
                // Keeps the finished station in memory and persists it through WriteSetup, which
                // receives only the column assignment fragment.
                CBcSetup.Instance.m_strLastDoneTourPosID = CBcSetup.Instance.m_strTourPosID;
                strSQLCmd2 = string.Format(CWKLNG.NOWKT("SETUP_LAST_DONE_TOUR_POS_ID = '{0}'"), SqlEscape(CBcSetup.Instance.m_strLastDoneTourPosID));
                CBcSetup.Instance.WriteSetup(strSQLCmd2);
                // Stations for which IstLager is true do not change TOUR_LAST_DONE_TOURPOS_LFNR.
                // For the others, the value written is this station's running number as returned
                // by GetTourPosLfNr.
                if (!IstLager(CBcSetup.Instance.m_strTourPosID))
                {
                    // Immer den höchsten abgeschlossenen tourpos-Wert mitführen
                    int iTourPosLfNr = GetTourPosLfNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
                    strSQLCmd = string.Format(CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_LAST_DONE_TOURPOS_LFNR = {0} WHERE TOUR_ID = '{1}'"), iTourPosLfNr, SqlEscape(CBcSetup.Instance.m_strTourID));
                    tourstatusCursor.SQLExecute(strSQLCmd);
                }
            }

            TR.End();
        }

        public static KUNDEN_DATEN GetKundenDaten(string strTourID, string strTyp)
        {
            // An empty KUNDEN_DATEN is returned when no station matches, so callers always receive
            // an object.
            KUNDEN_DATEN kundenDaten = new KUNDEN_DATEN();

            // SQL-Statement erstellen
            CDbCursorSql cdbc = new CDbCursorSql();

            string strSQLCmd = string.Format(CWKLNG.NOWKT("SELECT * FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), SqlEscape(strTourID));
            // strTyp "Q" filters on customer type Q, "S" on running number 0 and "Z" on running
            // number 99. Any other value is taken as a station ID. Example: "S" appends " AND
            // TOURPOS_LFNR = 0". The query has no ORDER BY, so with several matching rows the one
            // loaded is the first the database returns.
            if (strTyp == CWKLNG.NOWKT("Q")) //  Quelle
                strSQLCmd += CWKLNG.NOWKT(" AND TOURPOS_KD_ART = 'Q'");
            else if (strTyp == CWKLNG.NOWKT("S")) //  StartQuelle = TourPos-Lfd-Nr = 0
                strSQLCmd += CWKLNG.NOWKT(" AND TOURPOS_LFNR = 0");
            else if (strTyp == CWKLNG.NOWKT("Z")) //  EndZiel = TourPos-Lfd-Nr = 99
                strSQLCmd += CWKLNG.NOWKT(" AND TOURPOS_LFNR = 99");
            else // Ansonsten: TourposID
            {
                string strSQLCmd2 = string.Format(CWKLNG.NOWKT(" AND TOURPOS_ID = '{0}'"), SqlEscape(strTyp));
                strSQLCmd += strSQLCmd2;
            }

            cdbc.Open(strSQLCmd);
            if (cdbc.MoveFirst())
                kundenDaten = KUNDEN_DATEN.Load(cdbc);
            return kundenDaten;
        }

        #endregion Tourposition

        public static string GetTourBemerkung(string strTourID)
        {
            string strRet = "";

            using (CDbCursorSql tourCursor = new CDbCursorSql())
            {
                string strSQLCmd = string.Format(CWKLNG.NOWKT("SELECT TOUR_BEMERKUNG FROM Tourkopf WHERE TOUR_ID  = '{0}'"), SqlEscape(strTourID));
                tourCursor.Open(strSQLCmd);

                if (tourCursor.MoveFirst())
                {
                    strRet = tourCursor.GetValue(CWKLNG.NOWKT("TOUR_BEMERKUNG"));
                    // Trailing blanks from the stored value are removed. The result stays empty
                    // for an unknown tour.
                    strRet = strRet.TrimEnd();
                }
            }

            return strRet;
        }

        // Ermittelt für einen Tourprozess den (ersten) zuzuweisenden Produktnamen eines Produkttransports
        public static bool GetProduktFromTour(string strTourID, out string strProduktName, out string strProduktNr)
        {
            // Works in two steps. The first station with a running number above 0, in ascending
            // order, supplies TOURPOS_TANK_ID, and that ID is then looked up in TANK. If no
            // station matches, strTankID stays empty and the tank query still runs. True is
            // returned only when a TANK row is found.
            string strTankID = "";
            bool bRet = false;

            strProduktName = "";
            strProduktNr = "";

            string strSqlTP = string.Format(CWKLNG.NOWKT("SELECT TOURPOS_TANK_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}' AND "), SqlEscape(strTourID));
            strSqlTP += CWKLNG.NOWKT("TOURPOS_LFNR > 0 ORDER BY TOURPOS_LFNR ASC");

            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                cdbc.Open(strSqlTP);
                if (cdbc.MoveFirst())
                    strTankID = cdbc.GetString(CWKLNG.NOWKT("TOURPOS_TANK_ID"));
            }

            string strSqlTA = string.Format(CWKLNG.NOWKT("SELECT TK_PRODUKT, TK_PRODUKT_NR FROM TANK WHERE TK_ID = '{0}'"), SqlEscape(strTankID));
            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                cdbc.Open(strSqlTA);
                if (cdbc.MoveFirst())
                {
                    strProduktName = cdbc.GetString(CWKLNG.NOWKT("TK_PRODUKT"));
                    strProduktNr = cdbc.GetString(CWKLNG.NOWKT("TK_PRODUKT_NR"));
                    bRet = true;
                }
            }

            return bRet;
        }

        // Ermittelt für einen Tourprozess die (ersten) zuzuweisenden Artikeldaten eines Produkttransports
        public static void GetArtikelFromTour(string strTourID, out string strArtikeNr, out string strArtikeName1, out string strArtikeName2, out string strArtikeName3, out string strArtikeName4,
                                                out string strArtikeName5)
        {
            // All outputs are set first, so every early return leaves defined empty values.
            strArtikeNr = "";
            strArtikeName1 = "";
            strArtikeName2 = "";
            strArtikeName3 = "";
            strArtikeName4 = "";
            strArtikeName5 = "";

            string strSqlStr, strTourPosID;

            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                // Only stations with a running number above 0 and customer type '1' qualify, and
                // the lowest running number wins.
                strSqlStr = string.Format(CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}' AND "), SqlEscape(strTourID));
                strSqlStr += CWKLNG.NOWKT("TOURPOS_LFNR > 0 AND TOURPOS_KD_ART = '1' ORDER BY TOURPOS_LFNR ASC");
                cdbc.Open(strSqlStr);
                if (!cdbc.MoveFirst())
                    return;

                strTourPosID = cdbc.GetString(CWKLNG.NOWKT("TOURPOS_ID"));
            }

            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                strSqlStr = string.Format(CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_ARTIKEL_NAME_2, VE_ARTIKEL_NAME_3, VE_ARTIKEL_NAME_4, VE_ARTIKEL_NAME_5 FROM Versandeinheit "), strTourID);
                // Shipping units loaded or unloaded at that station both match. Only the first
                // returned row is read.
                strSqlStr += string.Format(CWKLNG.NOWKT("WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}' "), SqlEscape(strTourPosID), SqlEscape(strTourPosID));
                cdbc.Open(strSqlStr);
                if (!cdbc.MoveFirst())
                    return;

                strArtikeNr = cdbc.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));
                // Article names 1 to 3 pass through StammdatenUebersetzung, keyed by their
                // EUebersetzungVE value and the article number. Names 4 and 5 are returned as
                // stored.
                strArtikeName1 = ObdemexBasePage.StammdatenUebersetzung((int)ObdemexBasePage.EUebersetzungVE.eArtikelName1, cdbc.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")),
                                                                            cdbc.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1")));
                strArtikeName2 = ObdemexBasePage.StammdatenUebersetzung((int)ObdemexBasePage.EUebersetzungVE.eArtikelName2, cdbc.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")),
                                                                            cdbc.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_2")));
                strArtikeName3 = ObdemexBasePage.StammdatenUebersetzung((int)ObdemexBasePage.EUebersetzungVE.eArtikelName3, cdbc.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")),
                                                                            cdbc.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_3")));
                strArtikeName4 = cdbc.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_4"));
                strArtikeName5 = cdbc.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_5"));
            }
        }

        // Ermittelt für einen Tourprozess den (ersten) zuzuweisenden GGVS-Bezeichnung eines Produkttransports
        public static bool GetGGSVFromTour(string strTourID, out string strGGVSNr, out string strGGVSBezeichnung1, out string strGGVSBezeichnung2)
        {
            // Uses the same first-station selection as GetProduktFromTour without a customer-type
            // filter. True is returned when any shipping unit loaded or unloaded there exists.
            string strTourPosID = "";
            bool bRet = false;

            strGGVSNr = "";
            strGGVSBezeichnung1 = "";
            strGGVSBezeichnung2 = "";

            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                string strSqlTP = string.Format(CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}' AND "), SqlEscape(strTourID));
                strSqlTP += CWKLNG.NOWKT("TOURPOS_LFNR > 0 ORDER BY TOURPOS_LFNR ASC");

                cdbc.Open(strSqlTP);
                if (cdbc.MoveFirst())
                    strTourPosID = cdbc.GetString(CWKLNG.NOWKT("TOURPOS_ID"));
            }

            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                string strSqlVE = string.Format(CWKLNG.NOWKT("SELECT VE_GGVS_NR, VE_GGVS_BEZEICHNUNG_1, VE_GGVS_BEZEICHNUNG_2 FROM Versandeinheit "), strTourID);
                strSqlVE += string.Format(CWKLNG.NOWKT("WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}' "), SqlEscape(strTourPosID), SqlEscape(strTourPosID));
                cdbc.Open(strSqlVE);
                if (cdbc.MoveFirst())
                {
                    strGGVSNr = cdbc.GetString(CWKLNG.NOWKT("VE_GGVS_NR"));
                    strGGVSBezeichnung1 = cdbc.GetString(CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_1"));
                    strGGVSBezeichnung2 = cdbc.GetString(CWKLNG.NOWKT("VE_GGVS_BEZEICHNUNG_2"));
                    bRet = true;
                }
            }

            return bRet;
        }

        public static bool GetOrgAuNrFromTour(string strTourID, out string strOrgAuNr)
        {
            // Unlike the hazardous-goods lookup, this one accepts only shipping units unloaded at
            // the first station with a running number above 0.
            string strTourPosID = "";
            bool bRet = false;

            strOrgAuNr = "";

            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                string strSqlTP = string.Format(CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}' AND "), SqlEscape(strTourID));
                strSqlTP += CWKLNG.NOWKT("TOURPOS_LFNR > 0 ORDER BY TOURPOS_LFNR ASC");

                cdbc.Open(strSqlTP);
                if (cdbc.MoveFirst())
                    strTourPosID = cdbc.GetString(CWKLNG.NOWKT("TOURPOS_ID"));
            }

            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                string strSqlVE = string.Format(CWKLNG.NOWKT("SELECT VE_ORGAUNR FROM Versandeinheit "), strTourID);
                strSqlVE += string.Format(CWKLNG.NOWKT("WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), SqlEscape(strTourPosID));
                cdbc.Open(strSqlVE);
                if (cdbc.MoveFirst())
                {
                    strOrgAuNr = cdbc.GetString(CWKLNG.NOWKT("VE_ORGAUNR"));
                    bRet = true;
                }
            }

            return bRet;
        }

        public static void SetzeLademittelAusTpAuftraege(bool bLaden, string strTourPosID)
        {
            // For the loading case, sums the ten load carrier columns over all shipping units
            // loaded at the station, otherwise over those unloaded there. Each carrier with a
            // positive sum is then written as a movement on the station, together with the counts
            // already stored for it.
            string strSQLCmd = CWKLNG.NOWKT("SELECT VE_TM_1,VE_TM_2,VE_TM_3,VE_TM_4,VE_TM_5,VE_TM_6,VE_TM_7,VE_TM_8,VE_TM_9,VE_TM_10 FROM Versandeinheit ");
            if (bLaden)
                strSQLCmd += string.Format(CWKLNG.NOWKT(" WHERE VE_ID_TOURPOS_LADEN ='{0}'"), SqlEscape(strTourPosID));
            else
                strSQLCmd += string.Format(CWKLNG.NOWKT(" WHERE VE_ID_TOURPOS_ENTLADEN ='{0}'"), SqlEscape(strTourPosID));

            using (CDbCursorSql dbCmd = new CDbCursorSql())
            {
                int[] iLademittelSumme = new int[10];

                int iLMBSatzID = 0;
                // Lademittel-Bewegungen werden auf den TourPos-Satz gebucht!

                dbCmd.SQLQuery(strSQLCmd);
                // The do/while starts after MoveFirst, so the first row is included. The column
                // name is built from the index: i = 0 reads VE_TM_1 and i = 9 reads VE_TM_10.
                if (dbCmd.MoveFirst())
                {
                    do
                    {
                        for (int i = 0; i < 10; i++)
                            iLademittelSumme[i] += dbCmd.GetInt(CWKLNG.NOWKT("VE_TM_") + (i + 1).ToString());
                    } while (dbCmd.MoveNext());
                }

                for (int i = 0; i < 10; i++)
                {
                    // Carriers whose summed count is zero or below get no movement written. Array
                    // index i stands for carrier ID i + 1.
                    if (iLademittelSumme[i] <= 0)
                        continue;

                    int iAnzahlGeladenAlt, iAnzahlEntladenAlt;
                    // Reads the loaded and unloaded counts already booked for this carrier on the
                    // station. They are passed on with the new sum and record ID 0.
                    GetLademittelBewegAbZu(strTourPosID, i + 1, out iAnzahlGeladenAlt, out iAnzahlEntladenAlt);
                    if (bLaden)
                        UpdateInsertLademittelBeweg(strTourPosID, i + 1, iLMBSatzID, iAnzahlGeladenAlt, iLademittelSumme[i], 0);
                    else
                        UpdateInsertLademittelBeweg(strTourPosID, i + 1, iLMBSatzID, iLademittelSumme[i], iAnzahlEntladenAlt, 0);
                }
            }
        }

        // Prüft in der LMB-Tabelle für alle Lademittel, ob das Konto der aktuellen Tour ausgeglichen ist
        public static bool LMBKontoAusgeglichenGesamt()
        {
            // Collects every distinct carrier ID in the whole table, then sums loaded minus
            // unloaded for each over the rows whose station ID starts with the current tour ID. A
            // positive difference returns false at once, while zero or negative differences pass.
            // An empty table gives true. Example: 5 loaded and 3 unloaded gives 2 and returns
            // false; 3 and 5 gives -2 and passes.
            int iLMIndex;

            string strSQLCmd = PrabordDB.CWKLNG.NOWKT("SELECT DISTINCT LMB_LM_ID FROM Lademittelbewegungen");

            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                cdbc.Open(strSQLCmd);
                if (!cdbc.MoveFirst())
                    return true;

                do
                {
                    iLMIndex = cdbc.GetInt(PrabordDB.CWKLNG.NOWKT("LMB_LM_ID"));

                    strSQLCmd = PrabordDB.CWKLNG.NOWKT("SELECT SUM(LMB_ANZ_GELADEN) - SUM(LMB_ANZ_ENTLADEN) AS DIFFERENZ ");
                    strSQLCmd += string.Format(CWKLNG.NOWKT(" FROM Lademittelbewegungen WHERE LMB_TOURPOS_ID LIKE '{0}%' AND LMB_LM_ID={1}"), SqlEscape(CBcSetup.Instance.m_strTourID), iLMIndex);

                    using (CDbCursorSql cdbc1 = new CDbCursorSql())
                    {
                        cdbc1.Open(strSQLCmd);
                        if (cdbc1.MoveFirst())
                        {
                            if (cdbc1.GetInt(CWKLNG.NOWKT("DIFFERENZ")) > 0)
                                return false;
                        }
                    }
                }
                while (cdbc.MoveNext());
            }
            return true;
        }

        /// <summary>
        /// Sums the loaded and unloaded counts for one carrier over all station IDs starting with
        /// the current tour ID, and returns them separately. Both stay 0 when no row comes back.
        /// </summary>
        public static void GetLademittelBestandZiellager(int iLMID, out int iGeladen, out int iEntladen)
        {
            iGeladen = 0;
            iEntladen = 0;

            string strSQLCmd = PrabordDB.CWKLNG.NOWKT("SELECT SUM(LMB_ANZ_GELADEN) AS ANZ_GELADEN, SUM(LMB_ANZ_ENTLADEN) AS ANZ_ENTLADEN ");
            strSQLCmd += string.Format(CWKLNG.NOWKT(" FROM Lademittelbewegungen WHERE LMB_TOURPOS_ID LIKE '{0}%' AND LMB_LM_ID={1}"), SqlEscape(CBcSetup.Instance.m_strTourID), iLMID);

            using (CDbCursorSql cdbc = new CDbCursorSql())
            {
                cdbc.Open(strSQLCmd);
                if (!cdbc.MoveFirst())
                    return;

                iGeladen = cdbc.GetInt(CWKLNG.NOWKT("ANZ_GELADEN"));
                iEntladen = cdbc.GetInt(CWKLNG.NOWKT("ANZ_ENTLADEN"));
            }
        }

        /// <summary>
        /// Forwards to the overload that takes a station ID, using the current station from
        /// CBcSetup.
        /// </summary>
        public static void LMBSummeGeladenEntladen(out int iSUMAnzGeladen, out int iSUMAnzEntladen)
        {
            LMBSummeGeladenEntladen(CBcSetup.Instance.m_strTourPosID, out iSUMAnzGeladen, out iSUMAnzEntladen);
        }
    }
}
