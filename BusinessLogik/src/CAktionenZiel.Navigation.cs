/*
 * Handles arriving at and leaving a tour stop, and starts the navigation app for the current
 * target. On departure, one configured company setting lets a start depot stop be finished
 * automatically: its arrival, two status records and its departure are written before the next
 * target is set. After that, control goes back to the main dialog. For navigation, NAVISystemStart
 * loads the target address and coordinates of the tour position into ThreadData and picks a
 * coordinate mode from the configuration and the coordinate source. The static
 * NAVISystemAktivieren then builds the address and vehicle profile and calls the OS adapter.
 * CBcSetup.m_nZielUeberKoord is shared state: NAVISystemStart writes it and NAVISystemAktivieren
 * reads it, so they must run in that order.
 */
using System;

namespace BusinessLogik
{
    //-------------------------------------------------------------------------------
    public partial class CAktionenZiel : PrabordBasePage
    {
        /// <summary>
        /// Finishes a departure. When the company setting matches, the last done position is a
        /// start depot with customer number 4710 or 4720, and the current position has the depot
        /// number below, that stop is recorded and completed automatically. Then the arrival time
        /// is stamped, the activity is unlocked, a hint is shown if an approach FollowMe ID exists,
        /// and the page returns.
        /// </summary>
        private void Abfahrt_VonKunde3()
        {
            //Nochmals das Startlager prüfen
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "OBTANO")
            {
                if (TourenUtils.IstStartLager(CBcSetup.Instance.m_strLastDoneTourPosID))
                {
                    string strNlsgLastDone;
                    string strKundenArtLastDone;
                    TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strLastDoneTourPosID, out strNlsgLastDone, out strKundenArtLastDone);
                    if ((strNlsgLastDone == "4710") || (strNlsgLastDone == "4720"))
                    {
                        string strNlsgCurrentDone;
                        string strKundenArtCurrentDone;
                        TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out strNlsgCurrentDone, out strKundenArtCurrentDone);
                        if (strNlsgCurrentDone == "0040000478")
                        {
                            //immmer NLSG-Nr 0040000478 bei Obtano ist das Startlager
                            CTourBewegungsDaten.Instance.SetKundeAnkunft(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, JalreRio.COleDateTime.Current());
                            // Each WriteSatzart120 call records the status set just before it, so
                            // each status update must come before its write. Begonnen goes with
                            // the arrival, and Beendet comes only after the open orders are
                            // closed.
                            TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);//für satzart120 wichtig (nur 1 und 5 werden gelesen)
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0, -999, -999);

                            // Open orders of this stop are closed with the configured default VE
                            // status values for loading and unloading before the stop is marked
                            // finished.
                            TourenUtils.OffeneAuftraegeAutoErledigen(CBcSetup.Instance.m_nVEStatLadenDefault, CBcSetup.Instance.m_nVEStatEntladenDefault);
                            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);//für satzart120 wichtig (nur 1 und 5 werden gelesen)
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0, -999, -999);
                            CTourBewegungsDaten.Instance.SetKundeAbfahrt(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, JalreRio.COleDateTime.Current());
                            // SetNextTarget moves on to the following stop; the rest of this
                            // method still runs afterwards.
                            TourenUtils.SetNextTarget(true, true, this);
                        }
                    }
                }
            }

            // These run on every path, whether or not the depot stop was completed automatically.
            ThreadData.Instance.m_odtKundenAnkunft = JalreRio.COleDateTime.Current();
            ThreadData.Instance.m_bActivityIsLocked = false;

            //check ob es einen FollowMe im Ablauf zum aktuellen Ziel gibt
            //schreibe eine Infomeldung wenn es im Ablauf FollowMe-IDs gibt
            string strFollowMeIDAnfahrt;
            string strFollowMeIDAbfahrt;
            TourenUtils.GetFollowMeIDs(CBcSetup.Instance.m_strTourPosID, out strFollowMeIDAnfahrt, out strFollowMeIDAbfahrt);
            // Only the approach ID triggers the hint; the departure ID is fetched but not checked
            // here.
            if (!String.IsNullOrEmpty(strFollowMeIDAnfahrt))
            {
                base.ShowMessageBoxHinweis(
                    "Hinweis",
                    "[ZielNavigationMITFollowMeAlsoOHNEFollowMeGestartet]!",
                    JalreRio.LNG.DE("OK"),
                    null);
            }
            // If the main dialog exists, it is shown again with refresh; otherwise this page
            // returns to its parent.
            if (WkSessionData.Instance.m_PrabordDlg != null) {
                //die neue Position soll ungefähr an der Stelle im Dlg stehen,
                //an die die position zuvor gestanden hat

                WkSessionData.Instance.m_PrabordDlg.m_htmlPosY += 200;

                base.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
            }
            else {
                base.ReturnToParent(true);
            }
        }

        /// <summary>
        /// Shows the arrival dialog with iMinuten. Cancel only closes it. OK takes the minutes and
        /// arrival time from the dialog, writes record 121 with them, writes record 211 with zero
        /// values, and continues with Abfahrt_VonKunde2. Any other result does nothing.
        /// </summary>
        private void AnkunftAvisieren(int iMinuten)
        {
            CAnkunftBestaetigen.ShowDialog(base.m_GrafikAdapter, this, iMinuten).DoModalNotBlocking(delegate (Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
            {
                if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(false);
                }
                else
                {
                    CAnkunftBestaetigen dlg = s as CAnkunftBestaetigen;

                    if (r.Status == Interfaces.WkModalDlgResult.OK)
                    {
                        iMinuten = dlg.m_iMinuten;
                        JalreRio.COleDateTime odtAnkunftZeit = new JalreRio.COleDateTime();
                        odtAnkunftZeit = dlg.m_odtAnkunftZeit;

                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart121(CBcSetup.Instance.m_strTourPosID, iMinuten, odtAnkunftZeit);
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);

                        Abfahrt_VonKunde2();

                    }
                }
            });
        }

        /// <summary>
        /// For tour position status 1 or 3, CEntladenUnterbrechen asks how to leave the position.
        /// TourPosUnterbrechen true sets Unterbrochen and false sets Abgebrochen; both return to
        /// the main dialog, and this page is disposed afterwards. Cancel in that dialog only closes
        /// it. Any other status returns to the parent at once.
        /// </summary>
        public override void OnCancel(System.Object sender, System.EventArgs args)
        {
            switch (TourenUtils.GetTourposStatus(m_strTourId, m_strTourPosId))
            {
                case 1:
                case 3:
                    CEntladenUnterbrechen.ShowDialog(base.m_GrafikAdapter, this, m_strTourPosId).DoModalNotBlocking(delegate (Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
                    {
                        if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                            s.ReturnToParent(false);
                        else
                        {
                            CEntladenUnterbrechen dlg = s as CEntladenUnterbrechen;
                            if (dlg.TourPosUnterbrechen)
                            {
                                TourenUtils.UpdateTourPositionStatus(TourposStatus.Unterbrochen);

                                dlg.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                            }
                            else
                            {
                                TourenUtils.UpdateTourPositionStatus(TourposStatus.Abgebrochen);
                                dlg.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                            }
                            Dispose();
                        }
                    });
                    break;

                default:
                    base.ReturnToParent(true);
                    break;
            }
        }
        private void OnClickHomeButton(System.Object sender, System.EventArgs args)
        {
            //das abbrechen wird beim parent ausgefuehrt
            base.ReturnToParent(true);
        }

        private void Anfahrtsbeschreibung(System.Object sender, System.EventArgs e)
        {

            // With exactly one attachment, the file is opened directly from the attachment
            // directory. With none or several, the CAnfahrtsBeschreibung list page is shown
            // instead.
            if (m_arTourPosAttachments.GetCount() == 1)
            {
                string strFileName = m_arTourPosAttachments.GetAt(0);
                string strFullfilename = (JalreRio.WkEnvironment.Instance as BusinessImplEnvironment).GetAttachmentDir() + strFileName;
                CWebViewer.ShowDialog(base.m_GrafikAdapter, this, strFullfilename, strFileName).DoModalNotBlocking(delegate (Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r)
                {
                    if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                        s.ReturnToParent(false);
                });

            }
            else
            {
                CAnfahrtsBeschreibung.ShowDialog(base.m_GrafikAdapter, this, m_strTourPosId);
            }
        }

        private void StarteNavigationCheckData(System.Object sender, System.EventArgs e)
        {
            bool bCheckData = true;
            // Without a tour position ID there is no target to look up, so the user is asked
            // whether to start navigation at all. Ja goes straight to NAVISystemAktivieren.
            if (bCheckData && (String.IsNullOrEmpty(this.m_strTourPosId)))
            {
                var NavigationFuerProsos = JalreRio.LNG.DE("Soll das Navigationssystem gestartet werden?");
                base.ShowMessageBoxFrage(
                    JalreRio.LNG.DE("Hinweis"),
                    NavigationFuerProsos,
                    JalreRio.LNG.DE("[Ja]"),
                    new System.EventHandler(NAVISystemAktivieren),
                    JalreRio.LNG.DE("[Nein]"),
                    null, null, null);
            }
            else
            {
                NAVISystemStart(bCheckData);
            }
        }

        private void NAVISystemStart(bool bCheckData)
        {
            // Called without a tour position: navigation starts without loading a target.
            if (String.IsNullOrEmpty(this.m_strTourPosId))
            {
                NAVISystemAktivieren(null, null);
                return;
            }

            string strLand, strPLZ, strOrt, strStrasse, strHausNr;
            double latDbl, lonDbl;
            String sNavTargetCoordSource;
            int iLVKundeNr;

            var appData = ThreadData.Instance;

            // The non-short-circuit & always runs the lookup. The error is shown only when the
            // lookup fails and bCheckData is true; otherwise the method goes on with whatever the
            // lookup returned.
            if (!TourenUtils.GetZielNavDaten(this.m_strTourPosId, out strLand,
                                                                          out strPLZ,
                                                                          out strOrt,
                                                                          out strStrasse,
                                                                          out strHausNr,
                                                                          out latDbl,
                                                                          out lonDbl,
                                                                          out sNavTargetCoordSource,
                                                                          out iLVKundeNr)
                & bCheckData) // nur Fehler zeigen, wenn bCheckData
            {
                string sText = JalreRio.LNG.DE("Für das aktuelle Ziel wurden keine navigierbaren Adressdaten gefunden!");
                JalreRio.WkEnvironment.Instance.Logger.error(sText);                
                base.ShowError(sText);
                return;
            }

            // save to threadData

            lock (ThreadData.Instance)
            {
                // The target fields are written together under the ThreadData lock, so readers
                // taking the same lock see a complete target. m_bNewDestinaton marks it as new.
                appData.m_dTargetLatitude = latDbl;
                appData.m_dTargetLongitude = lonDbl;
                appData.m_strTargetLand = strLand;
                appData.m_strTargetPLZ = strPLZ;
                appData.m_strTargetOrt = strOrt;
                appData.m_strTargetStrasse = strStrasse;
                appData.m_strTargetHausNummer = strHausNr;
                appData.m_bNewDestinaton = true;
            }

            //Entscheiden mit welchen Koordinaten verschickt wird !

            CBcSetup.Instance.m_nZielUeberKoord = WkSessionData.Instance.INI_System.GetInt("Navigation", "ZielMitKoordinaten", 1);
            // Mode 0 sends no coordinates. It is raised to 1 when the coordinate source is D in
            // either case, so that target is sent with coordinates.
            if (CBcSetup.Instance.m_nZielUeberKoord == 0)
            {
                sNavTargetCoordSource = sNavTargetCoordSource.ToUpper();
                if (sNavTargetCoordSource == "D")
                {
                    CBcSetup.Instance.m_nZielUeberKoord = 1;
                }
                NAVISystemAktivieren(null, null);
                return;
            }
            else if (CBcSetup.Instance.m_nZielUeberKoord == 1)
            {
                string strComment = null;
                // Source s gets a note about source coordinates. Sources o, O and P get a note
                // that the coordinates come from the last position, with its address when known,
                // and the destination is no longer flagged as new. Any other source starts
                // navigation without a note.
                if (sNavTargetCoordSource == "s")
                {
                    strComment = JalreRio.LNG.DE("QuellCoordinaten");
                }
                else if (sNavTargetCoordSource == "o" || sNavTargetCoordSource == "O" || sNavTargetCoordSource == "P")
                {
                    appData.m_bNewDestinaton = false;
                    string strAddressZeile = null;
                    string aktStrAdressart, aktStrLand, aktStrPLZ, aktStrOrt, aktStrStrasse;
                    double aktDeltaLat, aktDeltaLon;
                    if (TourenUtils.GetAktuelleAdressDaten(out aktStrAdressart,
                                                                                out aktStrLand,
                                                                                out aktStrPLZ,
                                                                                out aktStrOrt,
                                                                                out aktStrStrasse,
                                                                                out aktDeltaLat,
                                                                                out aktDeltaLon))
                    {
                        // For land D, PLZ 12345, Ort A and Strasse B this gives "D-12345  A, B",
                        // with two spaces before the town.
                        strAddressZeile = String.Format(CWKLNG.NOWKT("{0}-{1}  {2}, {3}"), aktStrLand, aktStrPLZ, aktStrOrt, aktStrStrasse);
                    }

                    strComment = JalreRio.LNG.DE("LetzterStandortKoordinaten");
                    if (!String.IsNullOrEmpty(strAddressZeile))
                    {
                        strComment = strComment + CWKLNG.NOWKT("\n\n") + JalreRio.LNG.DE("LetzteAdresse: ") + strAddressZeile;
                    }
                }
                else
                {
                    NAVISystemAktivieren(null, null);
                    return;
                }
                // NAVISystemAktivieren is passed as the button handler, so navigation starts only
                // when the note is confirmed.
                base.ShowMessageBoxHinweis(JalreRio.LNG.DE("Hinweis"),
                                         strComment,
                                         JalreRio.LNG.DE("OK"),
                                         new System.EventHandler(NAVISystemAktivieren));
                return;
            }
            else if (CBcSetup.Instance.m_nZielUeberKoord == 2)
            {
                // Mode 2 falls back to 0 for sources o, O and P, so those targets go by address
                // only; other sources keep coordinates.
                if (sNavTargetCoordSource == "o" || sNavTargetCoordSource == "O" || sNavTargetCoordSource == "P")
                {
                    CBcSetup.Instance.m_nZielUeberKoord = 0;
                }
                NAVISystemAktivieren(null, null);
                return;
            }
            // Reached for a mode other than 0, 1 or 2; any mode above 0 still sends coordinates.
            NAVISystemAktivieren(null, null);
        }

        /// <summary>
        /// Event handler form that can serve as a message box callback. It looks up the FollowMe
        /// IDs of this page's tour position.
        /// </summary>
        private void NAVISystemAktivieren(System.Object sender, System.EventArgs args)
        {
            string strFollowMeIDAnfahrt;  //nur anfahrt wird ausgefowrt
            string strFollowMeIDAbfahrt;
            TourenUtils.GetFollowMeIDs(this.m_strTourPosId, out strFollowMeIDAnfahrt, out strFollowMeIDAbfahrt);

            CAktionenZiel.NAVISystemAktivieren_2(this, strFollowMeIDAnfahrt, strFollowMeIDAbfahrt);
        }

        /// <summary>
        /// Starts navigation with a FollowMe result handler and passes on only the approach ID.
        /// Results OK and NO_FOLLOW_ME_RUNNING are ignored. NO_LICENCE and FILE_DOES_NOT_EXIST are
        /// logged and lead to a question whether to start anyway. Any other failure is logged, and
        /// navigation restarts at once without FollowMe. Restarts pass an empty ID and a null
        /// handler, so they do not loop.
        /// </summary>
        public static void NAVISystemAktivieren_2(PageBase.CMDEPage parent, string strFollowMeIDAnfahrt, string strFollowMeIDAbfahrt)
        {
            System.EventHandler FollowMeResult = (s, r) =>
            {
                JalreRio.IWkFollowMeResult args = s as JalreRio.IWkFollowMeResult;

                if (args.FollowMeResult != CWKLNG.NOWKT("OK") && args.FollowMeResult != CWKLNG.NOWKT("NO_FOLLOW_ME_RUNNING"))
                {
                    // The first string of the event args is logged next to the result code.
                    string strLog = string.Format(CWKLNG.NOWKT("EventHandler FollowMeResult: {0}={1}"),
                                                                (r as JalreRio.WkStringArrEventArgs).StrArray[0],
                                                                args.FollowMeResult);
                    JalreRio.WkEnvironment.Instance.Logger.log(strLog);

                    if (args.FollowMeResult == CWKLNG.NOWKT("NO_LICENCE") || args.FollowMeResult == CWKLNG.NOWKT("FILE_DOES_NOT_EXIST"))
                    {
                        string strMsg = "NavIntegrationsLizenzFehlt";
                        strMsg += CWKLNG.CRLF;
                        strMsg += strFollowMeIDAnfahrt;
                        strMsg += CWKLNG.CRLF;
                        strMsg += CWKLNG.CRLF;
                        strMsg += ("UrsacheFehler" + CWKLNG.COLONBL + args.FollowMeResult);
                        strMsg += CWKLNG.CRLF;
                        strMsg += "NavIntegrationsLizenzDateinameErklaerung";
                        strMsg += CWKLNG.CRLF;
                        strMsg += CWKLNG.CRLF;
                        strMsg += "NavigationTrotzdemStarten?";

                        // The question is posted to the main dialog's UI thread. Ja restarts
                        // navigation without FollowMe; Nein does nothing.
                        WkSessionData.Instance.m_PrabordDlg.m_GrafikAdapter.RunOnUiThread(() =>
                        {
                            WkSessionData.Instance.m_PrabordDlg.ShowQuestion(strMsg, "Ja", "Nein", (object s1, System.EventArgs r1) =>
                            {
                                NAVISystemAktivieren(parent, "", null);
                            },
                             (object s2, System.EventArgs r2) =>
                             {

                             });
                        });
                    }
                    else
                    {
                        NAVISystemAktivieren(parent, "", null);
                    }
                }
            };

            NAVISystemAktivieren(parent, strFollowMeIDAnfahrt, FollowMeResult);

        }

        /// <summary>
        /// Builds the destination from the ThreadData target and starts the navigation app through
        /// the OS adapter, then returns from parent if one is given.
        /// </summary>
        public static void NAVISystemAktivieren(PageBase.CMDEPage parent, string strFollowMeID, System.EventHandler FollowMeResult)
        {
            ThreadData appData = ThreadData.Instance;
            // The address starts with the session's current longitude and latitude, which stay in
            // place when the mode is 0.
            Interfaces.WkAddress addr = new Interfaces.WkAddress(WkSessionData.Instance.m_Longitude,
                                                                  WkSessionData.Instance.m_Latitude);

            if (CBcSetup.Instance.m_nZielUeberKoord > 0)
            {
                // Stored target coordinates are scaled by 100000, so a stored 5012345 becomes
                // 50.12345.
                addr.xcoord = (appData.m_dTargetLongitude / 100000d);
                addr.ycoord = (appData.m_dTargetLatitude / 100000d);
            }

            addr.City = appData.m_strTargetOrt;
            addr.Street = appData.m_strTargetStrasse;
            addr.HouseNo = appData.m_strTargetHausNummer;
            addr.Country = appData.m_strTargetLand;
            addr.Postcode = appData.m_strTargetPLZ;

            // get vehicle profile for navigation

            JalreRio.WkVehicleProfile vehicleProfile = null;
            // The profile stays null when neither vehicle nor trailer data are found. Trailer data
            // extend the vehicle profile or start a new one.
            var fzDaten = new FAHRZEUG_DATEN();
            if (TourenUtils.GetFahrzeugDaten(CBcSetup.Instance.m_strFahrzeug, fzDaten))
            {
                vehicleProfile = new JalreRio.WkVehicleProfile();
                fzDaten.SetVehicleProfile(vehicleProfile);
            }

            // update vehicle profile with optionally additional trailer profile
            TRAILER_DATEN trDaten = new TRAILER_DATEN();
            TourenUtils.GetTrailerDaten(CBcSetup.Instance.m_strTrailer, trDaten);
            if (TourenUtils.GetTrailerDaten(CBcSetup.Instance.m_strTrailer, trDaten))
            {
                if (vehicleProfile == null) { vehicleProfile = new JalreRio.WkVehicleProfile(); }
                trDaten.SetVehicleProfile(vehicleProfile);
            }



            // Two comma-separated values from one setting; the default "4,2" gives a start delay
            // of 4 and a run delay of 2.
            int iDelayStart = JalreRio.WkUtil.ToInt(WkSessionData.Instance.INI_System.GetIniValueFromPos("Navigation", "NavigationDelay", 2, 0, "4,2"));
            int iDelayRun = JalreRio.WkUtil.ToInt(WkSessionData.Instance.INI_System.GetIniValueFromPos("Navigation", "NavigationDelay", 2, 1, "4,2"));

            string[] wegepunkte = null;
            // Waypoints are offered only when the Wegepunkte setting is nonzero and both the
            // current and the last done position IDs are set. Ja reads the waypoint file and its
            // CSV name; Nein starts with no waypoints.
            if (WkSessionData.Instance.INI_System.GetInt("Navigation", "Wegepunkte", 0) != 0
                && !String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID)
                && !String.IsNullOrEmpty(CBcSetup.Instance.m_strLastDoneTourPosID))
            {
                PageBase.WkBasicDialog.CurrentPage.ShowQuestion("DellaykaDuWegpunkterichtung", "Ja", "Nein", new System.EventHandler((s, r) =>
                {
                    wegepunkte = TourenUtils.ReadWegepunktFile(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strLastDoneTourPosID, CBcSetup.Instance.m_strTourPosID);
                    string strWegepunktFileCSV = TourenUtils.GenerateWegepunktFilenameCSV(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strLastDoneTourPosID, CBcSetup.Instance.m_strTourPosID, false);
                    MobileMain.GetOsAdapter().StartNavi(addr,
                                                      WkSessionData.Instance.INI_System.GetInt("Navigation", "NavigationAktiviert", 1),
                                                      WkSessionData.Instance.INI_System.GetString("Navigation", "Navapp", ""),
                                                      wegepunkte,
                                                      strWegepunktFileCSV,
                                                      vehicleProfile,
                                                      WkSessionData.Instance.INI_System.GetInt("Navigation", "NavigationMitAlternativrouten", 1),
                                                      iDelayStart,
                                                      iDelayRun,
                                                      strFollowMeID,
                                                      FollowMeResult);
                }),
                new System.EventHandler((s, r) =>
                {
                    MobileMain.GetOsAdapter().StartNavi(addr,
                                                  WkSessionData.Instance.INI_System.GetInt("Navigation", "NavigationAktiviert", 1),
                                                  WkSessionData.Instance.INI_System.GetString("Navigation", "Navapp", ""),
                                                  wegepunkte,
                                                  null,
                                                  vehicleProfile,
                                                  WkSessionData.Instance.INI_System.GetInt("Navigation", "NavigationMitAlternativrouten", 1),
                                                  iDelayStart,
                                                  iDelayRun,
                                                  strFollowMeID,
                                                  FollowMeResult);
                    // Only the Nein answer writes record 300.
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300("Startkomprejekt");
                }));
            }
            else
            {
                MobileMain.GetOsAdapter().StartNavi(addr,
                                                   WkSessionData.Instance.INI_System.GetInt("Navigation", "NavigationAktiviert", 1),
                                                   WkSessionData.Instance.INI_System.GetString("Navigation", "Navapp", ""),
                                                   wegepunkte,
                                                   null,
                                                   vehicleProfile,
                                                   WkSessionData.Instance.INI_System.GetInt("Navigation", "NavigationMitAlternativrouten", 1),
                                                   iDelayStart,
                                                   iDelayRun,
                                                   strFollowMeID,
                                                   FollowMeResult);
            }

            // In the waypoint branch, StartNavi runs only from the answer handlers, not before
            // this point.
            if (parent != null)
            {
                parent.ReturnToParent(true);
            }
        }

        /// <summary>
        /// Modal dialog callback that shows this page again with refresh, whatever the result.
        /// </summary>
        private void ReturnToThisPageHandler(Interfaces.IWkModalDlg s1, Interfaces.WkModalDlgResult r1)
        {
            base.ReturnToThisPage(this, true);
        }

        /// <summary>
        /// Expects WkStringArrEventArgs and shows its first string.
        /// </summary>
        private void ShowInformationHandler(object s, System.EventArgs r)
        {
            string strText = (r as JalreRio.WkStringArrEventArgs).StrArray[0];
            base.ShowInformation(strText);
        }
    }
}
