/*
 * Part of the PrabordDlg dialog: it records a free-text remark for a shipping unit, handles
 * barcode scans, and builds the screen header in a compact or a traditional layout. A scan first
 * has to pass the scanner-mask filter. Under one company setting it may then be treated as a
 * disposal code; otherwise, if tour-station scanning is on, it triggers automatic arrival
 * confirmation. That confirmation compares the scan with the RFID of the current tour position's
 * customer and, on a mismatch, with those of the tour's other positions, switching the active
 * position when one matches. The methods share tour state in CBcSetup.Instance and
 * ThreadData.Instance, INI settings from WkSessionData, and dialog fields such as m_bShowHorn and
 * m_bTourStationScannen.
 */
using System;
using PageBase;
using WkBase;
using JalreRio;
using Interfaces;
using CommonUtilities;


namespace BusinessLogik
{
    public partial class PrabordDlg : PrabordBasePage, IHasFktForUIThread
    {
        // -------------------------------------------------------------------------------------
        public void OnBemerkungenErfassen(object sender, EventArgs args)
        {
            // The same ID and load flag are used both to read the old remark and to write the new
            // one, so the dialog edits exactly one stored record.
            string selected_VEID = CWKLNG.NOWKT("gjdG");
            bool m_bLaden = true;

            string strMessage = CWKLNG.WKT_(73727);

            // The stored remark is passed as the dialog's initial text, so the user edits it
            // rather than starting from empty.
            string strOldAdditionalData = TourenUtils.GetVEBemerkung(selected_VEID, m_bLaden);

            // DoModalNotBlocking returns at once; the callback runs later, when the dialog closes,
            // and uses the captured ID and flag.
            CTextEingabe.ShowDialog(m_GrafikAdapter, this, strMessage, strOldAdditionalData, 10).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
            {
                // Cancel closes the dialog without touching the stored remark.
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                CTextEingabe pTextEingabeDlg = (CTextEingabe)s;

                // Only OK writes the text back. Any other status neither saves nor returns to the
                // parent.
                if (r.Status == WkModalDlgResult.OK)
                {
                    string strAdditionalData = pTextEingabeDlg.m_strText;
                    TourenUtils.UpdateVEBemerkung(selected_VEID, strAdditionalData, m_bLaden);

                    s.ReturnToParent(true);
                }
            });
        }

        /// <summary>
        /// Entry point for a scanner result. Its steps run in order: mask filtering, then the
        /// disposal-code check, then automatic arrival confirmation.
        /// </summary>
        private void OnProcessScanning(IWkScanResult scanresult)
        {
            // Scans are ignored unless tour-station scanning or disposal codes are enabled and
            // this dialog is in the foreground.
            if ((!m_bTourStationScannen && !m_bEntsorgungsCodesDefiniert) || !IamForeground())
            {
                return;
            }

            // Receives the filter's output. Later steps use this, not the raw barcode.
            string szNewCommand = "";
            string[] szabScannerMask = null;
            // For the company setting SOLVONOR the scanner mask stays null and no mask from the
            // system INI is applied; every other value uses ScanMask, which defaults to "0,0,0".
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("SOLVONOR"))
            {
                // The comma list from the INI becomes the mask array; with the default "0,0,0" it
                // has three elements.
                string szScanMask = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Scannen"), CWKLNG.NOWKT("ScanMask"), CWKLNG.NOWKT("0,0,0"));
                szabScannerMask = szScanMask.Split(',');
            }
            //  Filtern / Erkennung
            if (!WkScannerMaskFactory.Create(szabScannerMask).Filter(scanresult.Barcode, out szNewCommand))
            {
                // The filter rejected the barcode. The message is either a plain error text or,
                // when the filter still produced text, that text followed by a colon and a blank.
                GetSoundGenerator_SoundFail(80);

                string strMessage;
                if (string.IsNullOrEmpty(szNewCommand))
                {
                    strMessage = JalreRio.LNG.DE(CWKLNG.WKT_(73040));
                }
                else
                {
                    strMessage = JalreRio.LNG.DE(CWKLNG.WKT_(73041)) + CWKLNG.COLONBL + szNewCommand;
                }

                // Passed to ShowError as its callback, so the dialog is redrawn after the error is
                // dismissed.
                void doKeypadQuery(object s, EventArgs r)
                {
                    RefreshDialog();
                }
                ShowError(strMessage, doKeypadQuery);

                return;
            }
            // Disposal-code handling exists only for the SOLVONOR company setting.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            {
                // A scan counts as a disposal code only when codes are defined and TourenUtils
                // recognises the filtered text.
                bool bIstEntsorgungsCode = false;
                if (m_bEntsorgungsCodesDefiniert && TourenUtils.IstEntsorgungsCode(szNewCommand))
                {
                    bIstEntsorgungsCode = true;
                }
                if (bIstEntsorgungsCode)
                {
                    // Unless the current position is a target storage location, a disposal code
                    // needs at least one shipping unit for either flag value. With counts 0 and 0
                    // at a non-target position, the code is treated as an ordinary scan and falls
                    // through to arrival confirmation.
                    bool bIstZiel = TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID);

                    if (!bIstZiel && TourenUtils.GetAnzahlAlleVersandeinheiten(false, CBcSetup.Instance.m_strTourPosID) <= 0 &&
                                     TourenUtils.GetAnzahlAlleVersandeinheiten(true, CBcSetup.Instance.m_strTourPosID) <= 0)
                    {
                        bIstEntsorgungsCode = false;
                    }

                    if (bIstEntsorgungsCode)
                    {
                        // Disposal handling replaces arrival confirmation for this scan.
                        DoPfandProcessing();
                        return;
                    }
                }
            }

            // Autozielankunft wenn JA
            if (m_bTourStationScannen)
            {
                // An automatic scan arrival: bManuell false and confirmation type 1, so the target
                // dialog later receives true as its automatic flag.
                AutoAnkunftBestaetigung(szNewCommand, false, 1);
                return;
            }
        }

        /// <summary>
        /// Confirms arrival at a tour position from a scanned customer RFID, switching the active
        /// position when the scan matches another customer of the tour. When the preconditions are
        /// not met (tour-station scanning off, tour status not 2, or an empty tour or position ID),
        /// bOk stays true, so neither the target dialog nor an error is shown.
        /// </summary>
        private void AutoAnkunftBestaetigung(string strScanResult, bool bManuell, int iBestaetigungsart)
        {
            // Erstmal alle Fälle ausschliessen, die nicht von der Unterfunktion behandelt werden 
            //
            bool bOk = true;

            // Tour und Tourposition MUSS gesetzt sein
            if ((m_bTourStationScannen) && ((CBcSetup.Instance.m_iTourStatus == 2) && !string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) && !string.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID)))
            {
                // An empty scan cannot match any customer and leads to the error message.
                if (string.IsNullOrEmpty(strScanResult))
                {
                    bOk = false;
                }
                else
                {
                    // Passt die Kundennummer?
                    DB_KUNDEN_DATEN kundDat = new DB_KUNDEN_DATEN();
                    // Fills kundDat for the current position; the same object is reused for each
                    // position checked below.
                    TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, kundDat);
                    string strKndnNr = kundDat.strRFID;

                    // Aha, doch ein ANdere Ziel
                    string strNewTourPosID = CBcSetup.Instance.m_strTourPosID;
                    // The scan is not the current customer's RFID, so the tour's other positions
                    // are searched for it.
                    if (strScanResult != strKndnNr)
                    {
                        // bestimmen, wer genau denn gemeint ist
                        bool bZielGefunden = false;
                        JalreRio.CStringArray Towtouren = new CStringArray();
                        TourenUtils.GetTourPositionenZurTour(CBcSetup.Instance.m_strTourID, Towtouren);
                        int touranzahl = Towtouren.GetCount();
                        for (int n = 0; n < touranzahl - 1; n++)
                        {
                            // Loads each candidate position's customer data into kundDat and
                            // compares its RFID with the scan.
                            string strWant_TourPosID = Towtouren.GetAt(n);
                            TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, strWant_TourPosID, kundDat);
                            strKndnNr = kundDat.strRFID;

                            if (strScanResult == strKndnNr)
                            {
                                // Match found: remaining distance and time are reset to -1 and the
                                // new position ID is stored in memory and persisted via WriteSetup
                                // before the messages below are written.
                                ThreadData.Instance.m_RestMeter = -1;
                                ThreadData.Instance.m_RestSekunden = -1;

                                CBcSetup.Instance.m_strTourPosID = strWant_TourPosID;

                                CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_POS_ID = '{0}'"), CBcSetup.Instance.m_strTourPosID));

                                /* Müssen noch mehr Werten aktualisiert/rückgesetzt 
                                   werden, wie sonst für das normale ANKUNFT-KUNDE gilt. 
                                   Als Erstes alle Versandeinheiten aus dem Transportmittel ausbuchen */
                                CLademittel.Clear();
                                // Both load-carrier lists are emptied so that no shipping units
                                // remain booked on the vehicle for the new position.
                                CLademittel_2.Clear();

                                // Echter Neustart der Tourstation 

                                JalreRio.COleDateTime DummyPickBondate = new COleDateTime();
                                // The message writes use the already updated position ID, with 0
                                // and a default-constructed date as values. Geofencing is then
                                // rebuilt from the tour position.
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart121(CBcSetup.Instance.m_strTourPosID, 0, DummyPickBondate);

                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                                TourenUtils.SetGeofencingFromTourPos();

                                bZielGefunden = true;
                                strNewTourPosID = strWant_TourPosID;

                                // Damit können weitere Kunden zum selben Ziel erkannt werden
                                int eKundStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, strWant_TourPosID);
                                // A match whose position status is KUNDE_NICHT_IN_REICHWEITE or
                                // KUNDE_CHECKIN does not end the loop. A later position with the
                                // same RFID then repeats the switch and becomes the target; any
                                // other status stops the search at that match.
                                if (eKundStatus != TourposStatus.KUNDE_NICHT_IN_REICHWEITE
                                 && eKundStatus != TourposStatus.KUNDE_CHECKIN)
                                    break;
                            }
                        }
                        // No position of the tour carries the scanned RFID, so an error is shown.
                        if (!bZielGefunden)
                        {
                            bOk = false;
                        }
                    }
                    if (bOk)
                    {
                        // Opens the target-actions dialog for the matched or unchanged position.
                        // The return skips the error block below.
                        CAktionenZiel.ShowDialog(m_GrafikAdapter, this, strNewTourPosID, !bManuell, iBestaetigungsart);
                        return;
                    }
                }
            }
            if (!bOk)
            {
                // The error text joins two message texts with a blank. The soft keyboard is hidden
                // both before the error is shown and again in its callback.
                string strMessage = JalreRio.LNG.DE(CWKLNG.WKT_(11125)) + CWKLNG.BL;
                strMessage += JalreRio.LNG.DE(CWKLNG.WKT_(79805));

                m_GrafikAdapter.GetKbdManager().HideSoftKbd();

                void doKeypadQuery(object s, EventArgs r)
                {
                    m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                }
                ShowError(strMessage, doKeypadQuery);
            }
        }

        #region Legacy Transitional 
        /// <summary>
        /// Creates the header for the screen.
        /// Compact layout for Alt Version.
        /// </summary>
        private void InitHeader_Compact()
        {
            // The display scale from the layout INI is clamped to 20–200 and then reduced to 85 %
            // for this layout: 100 gives 85, 300 gives 200 and then 170, and 10 gives 20 and then
            // 17.
            int iUserScale = WkSessionData.Instance.INI_Layout.GetInt(CWKLNG.NOWKT("Display"), CWKLNG.NOWKT("Skalierung"), 100);
            if (iUserScale < 20)
            {
                iUserScale = 20;
            }
            if (iUserScale > 200)
            {
                iUserScale = 200;
            }
            JalreRio.WkEnvironment.Instance.SetControlScalingInPercent((int)(iUserScale * 0.85));

            // The blank label starts the row; the tacho icon and speed label follow to its right,
            // the label showing "-- km/h" as its initial text.
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, CWKLNG.NOWKT(" "), NullWkEventHandler);
            AddDrawable(AutoID, LocateRightOfPreviousElement, LocateRightOfPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_TACHO, NullWkEventHandler);
            AddLabel(CWKLNG.NOWKT("IDC_EINSATZZEIT_REST"), LocateRightOfPreviousElement, CMDEPage.Size_WrapContent,
                CWKLNG.NOWKT("-- km/h"), NullWkEventHandler);


            AddDrawable(AutoID, LocateRightOfPreviousElement, LocateRightOfPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_KILOMETER, NullWkEventHandler);

            // Shows the distance run since the last stored reading. With 1234.56 and 1200, the
            // compact format "###0" rounds to "35 km" and the other format gives "34.56 km"; when
            // both values are zero, "0 km" is shown.
            double dLaufendeKM = ThreadData.Instance.m_dLaufendeKM;
            string strLaufendeKM;
            if (dLaufendeKM == 0 && ThreadData.Instance.m_dLetzteLaufendeKM == 0)
            {
                strLaufendeKM = CWKLNG.NOWKT("0 km");
            }
            else
                if (m_Compact)
            {
                strLaufendeKM = string.Format(CWKLNG.NOWKT("{0:###0} km"), dLaufendeKM - ThreadData.Instance.m_dLetzteLaufendeKM);
            }
            else
            {
                strLaufendeKM = string.Format(CWKLNG.NOWKT("{0:00.00} km"), dLaufendeKM - ThreadData.Instance.m_dLetzteLaufendeKM);
            }
            // The km label is shown only when KmStandAendernBeiTour is non-zero; tapping it calls
            // OnSetLaufendeKm.
            AddLabel(CWKLNG.NOWKT("IDC_LAUFENDE_KM"), LocateRightOfPreviousElement, CMDEPage.Size_WrapContent,
                strLaufendeKM, new WkEventHandler(OnSetLaufendeKm))
            .Visible(WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("KmStandAendernBeiTour"), 0) != 0);


            // Die GPS-Icons erst ganz nach rechts
            AddDrawable(CWKLNG.NOWKT("IDC_GPS_DATEN"), Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                DefaultIconCtrlSize, PrabordIcons.IDI_GPS_DATEN, new WkEventHandler(PrabordStatusDlgShow))
                .Visible(!m_bShowGSM);
            // Both GPS icons sit at the right edge. The plain icon is hidden when GSM is shown,
            // and the OK variant always starts hidden.
            AddDrawable(CWKLNG.NOWKT("IDC_GPS_DATEN_OK"), Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")),
                DefaultIconCtrlSize, PrabordIcons.IDI_GPS_DATEN_OK, new WkEventHandler(PrabordStatusDlgShow))
                .Visible(false);


            // Verbindungssymbol
            int gprs_status = (m_bShowGSM) == true ? WkVerbindungsStatus.GetCurrentStatus() : -1;

            // The three connection icons share one position, and their conditions pick one of
            // them: connected, connecting or uploading uses the first; a status above NetworkBusy
            // uses the error icon; and the third applies otherwise, but only for non-negative
            // statuses, because -1 stands for GSM not being shown.
            AddDrawable(CWKLNG.NOWKT("IDC_GPRS_VERBINDUNG"), LocateSameAsPreviousElement, IconSizeLarge, PrabordIcons.IDI_GPRS_VERBINDUNG,
                new WkEventHandler(PrabordStatusDlgShow))
                .Visible(gprs_status == WkVerbindungsStatus.EInstanzState.Connected ||
                    gprs_status == WkVerbindungsStatus.EInstanzState.NetworkConnecting ||
                    gprs_status == WkVerbindungsStatus.EInstanzState.Uploading);
            AddDrawable(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG_ERR"), LocateSameAsPreviousElement, IconSizeLarge, PrabordIcons.IDI_GPRS_KEINE_VERBINDUNG_ERR,
                new WkEventHandler(PrabordStatusDlgShow))
                .Visible(gprs_status > WkVerbindungsStatus.EInstanzState.NetworkBusy);
            AddDrawable(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG"), LocateSameAsPreviousElement, IconSizeLarge, PrabordIcons.IDI_GPRS_KEINE_VERBINDUNG,
                new WkEventHandler(PrabordStatusDlgShow))
                .Visible(gprs_status <= WkVerbindungsStatus.EInstanzState.NetworkBusy &&
                    gprs_status != WkVerbindungsStatus.EInstanzState.Connected &&
                    gprs_status != WkVerbindungsStatus.EInstanzState.NetworkConnecting &&
                    gprs_status != WkVerbindungsStatus.EInstanzState.Uploading &&
                    !(gprs_status < 0)
                    );



            // Driver chooser with a light-gray border of 2 at full width. AktualisiereFahrename is
            // called once it has been added.
            WkElementProperties easyProp = EditTextProps(1.0);
            easyProp.Border = 2;
            easyProp.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);
            AddChooser(CWKLNG.NOWKT("IDC_FAHRER"), BelowPreviousElement, easyProp,
                             m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER), "", null,
                new WkEventHandler(OnAnmeldung));

            AktualisiereFahrename();

            AddLine(CWKLNG.NOWKT("LINE_1"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_FAHRER")), NullWkEventHandler).Visible(false);


            easyProp = EditTextProps(0.8);
            easyProp.Border = 2;
            easyProp.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);
            // A null action name is turned into "" before Trim, so a missing activity shows an
            // empty chooser.
            string strAktionBez = WkUtil.Coalesce(TourenUtils.GetAktionBez(ThreadData.Instance.m_nCurActivity), "").Trim(); ;
            AddChooser(CWKLNG.NOWKT("IDC_AKTION"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_FAHRER")), easyProp,
                             m_GrafikAdapter.GetImage(PrabordIcons.IDI_PAUSE), strAktionBez, null,
                new WkEventHandler(OnAktionAuswahl));

            easyProp = EditTextProps(0.18);
            easyProp.Border = 2;
            easyProp.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);


            // Signalton selects the horn and sound icons: 1 turns both off, 2 turns both on, and
            // any other value shows the horn without sound.
            bool bShowSound = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("Signalton"), 1) == 2;
            m_bShowHorn = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("Signalton"), 1) != 1;
            if (!m_bShowHorn) { bShowSound = false; }

            // Tour status 1 is marked as SIGNAL_NEUE_TOUR. It shows the new-tour icon according to
            // the sound setting and starts the signal; otherwise the icon follows the new-event
            // flag and the signal is stopped.
            if (CBcSetup.Instance.m_iTourStatus == 1 /*SIGNAL_NEUE_TOUR*/)
            {
                SetNeueTourSichbarkeit(bShowSound);
                AddDrawable(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_FAHRER")) + Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")), IconSizeMedium, PrabordIcons.IDI_NEUE_TOUR, new WkEventHandler(OnNeueTourMelden))
                .Visible(bShowSound);
                StartSignalton();
            }
            else
            {
                AddDrawable(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_FAHRER")) + Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")), IconSizeMedium, PrabordIcons.IDI_NEUE_TOUR, new WkEventHandler(OnNeueTourMelden))
                .Visible(CBcSetup.Instance.m_bSignalNeuesEreignis);
                StopSignalton();
            }
            AddLine(AutoID, Place_at(Locate.Below, CWKLNG.NOWKT("IDC_AKTION")), NullWkEventHandler).Visible(false);

            // Unread mail adds a mail chooser and restarts the signal even when it was stopped
            // above. The separator line then goes below the mail chooser instead of below the
            // action chooser.
            if (TourenUtils.UnreadMailExist())
            {
                easyProp = EditTextProps(1.0);
                easyProp.Border = 2;
                easyProp.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);
                AddChooser(CWKLNG.NOWKT("IDC_MAIL"), BelowPreviousElement, easyProp,
                                 m_GrafikAdapter.GetImage(PrabordIcons.IDI_MAIL_NEW), JalreRio.LNG.DE(CWKLNG.WKT_(78066)), null,
                    new WkEventHandler(OnNewMail));

                StartSignalton();
                if (ExistsElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")) & bShowSound)
                {
                    // The horn icon visibility is reapplied only when the element exists and sound
                    // is enabled.
                    GetElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")).Visible(m_bShowHorn);
                }

                AddLine(AutoID, Place_at(Locate.Below, CWKLNG.NOWKT("IDC_MAIL")), NullWkEventHandler);
            }
            else
            {
                AddLine(AutoID, Place_at(Locate.Below, CWKLNG.NOWKT("IDC_AKTION")), NullWkEventHandler);
            }
        }

        /// <summary>
        /// Methode für den Umgang mit den NewMail Dashboard-Button
        /// </summary>
        private void UpdateMailDashButton()
        {
            // Shows the unread mail count as the button text, or null when there is none. Any
            // exception, including an element that does not implement IWkHasText, is caught and
            // ignored, so header building continues.
            try
            {
                if (!ExistsElement(CWKLNG.NOWKT("IDC_MAIL"))) { return; }
                IWkGrafikElement pEmailDashElement = GetElement(CWKLNG.NOWKT("IDC_MAIL"));
                int unreadMailCount = TourenUtils.UnreadMailCount();
                IWkHasText pHasText = pEmailDashElement as IWkHasText;
                pHasText.Text = unreadMailCount > 0 ? unreadMailCount.ToString() : null;
            }
            catch { }
        }


        /// <summary>
        /// Creates the header for the screen.
        /// Legacy traditional layout.
        /// </summary>
        private void InitHeader_Traditional_Xforms()
        {
            // The same 20–200 clamp as the compact header, but the scale is applied unreduced
            // here.
            int iUserScale = WkSessionData.Instance.INI_Layout.GetInt(CWKLNG.NOWKT("Display"), CWKLNG.NOWKT("Skalierung"), 100);
            if (iUserScale < 20)
            {
                iUserScale = 20;
            }
            if (iUserScale > 200)
            {
                iUserScale = 200;
            }
            JalreRio.WkEnvironment.Instance.SetControlScalingInPercent(iUserScale);

            // 70 % of the display width is the working area, split into six segments (four for a
            // foreign driver), with equal margins on both sides. For 1000 px this gives a 700 px
            // area, 150 px margins and segments of about 116.67 px (175 px for four).
            bool btShowSofortmeldungLayout = !AppModus.IstFremdfahrer();
            // Breite des Displays ermitteln 
            int displayWidthInPixels = SizeWidth(1.0).width;
            // Globaler Puffer, in dem die Dashboard-Elemente positioniert werden 
            double puffat = 0.70;
            // ... gemeinsamer Arbeitspufferbereich                           
            double Berbieten = puffat * displayWidthInPixels;
            // ... Randbreite links und rchts vom gemeinsamen Arbeitsbereich 
            double Barand = (displayWidthInPixels * (1.0 - puffat) / 2);

            double Ebereich;
            if (btShowSofortmeldungLayout) { Ebereich = (Berbieten / 6); }
            else { Ebereich = (Berbieten / 4); }

            Interfaces.WkElementProperties pPixelBasierteDashBtnProp;
            int regularTextBoxHeight;
            float  deviceScalingFact = JalreRio.WkEnvironment.Instance.Density;
            int dashButtonDim;
            // Text-box height, derived from the width of an 8 % edit field divided by the screen
            // density; it is used for the top and bottom button margins.
            regularTextBoxHeight = (int)(this.EditTextProps(0.08).width / JalreRio.WkEnvironment.Instance.Density);
            dashButtonDim = WkEnvironment.Instance.PreferredDashButtonSize;

            pPixelBasierteDashBtnProp = SizePx(dashButtonDim, dashButtonDim);
            // The first button is centred on the first segment boundary. With 1000 px, density 2
            // and a button width of 100, the left margin is (150 + 116.67 − 50) / 2 ≈ 108.
            double leftMarginFor1stButton = ((Barand + Ebereich - (pPixelBasierteDashBtnProp.width / 2)) / deviceScalingFact);
            pPixelBasierteDashBtnProp.Margin = new  Offset((int)leftMarginFor1stButton, (regularTextBoxHeight - m_GrafikAdapter.WkResources.GlobalPadding) /* obere Padding */, 0 /* rechte Padding */, regularTextBoxHeight /* untere Padding */);

            Interfaces.WkElementProperties pPixelBasierteDashBtnProp2;
            // Größe des 2. Buttonen anpassen 
            pPixelBasierteDashBtnProp2 = SizePx(dashButtonDim, dashButtonDim);
            // The second button's margin is measured from the right edge of the first: (233.33 −
            // 50 − 50) / 2 ≈ 66 with the same numbers.
            double leftMarginFor2ndButton = ((Ebereich * 2) - (pPixelBasierteDashBtnProp2.width / 2) -
                                     (pPixelBasierteDashBtnProp.width / 2)) / deviceScalingFact;
            pPixelBasierteDashBtnProp2.Margin = new Offset((int)leftMarginFor2ndButton,
                                    (regularTextBoxHeight - m_GrafikAdapter.WkResources.GlobalPadding), 0, regularTextBoxHeight);

            // Layout for drivers who are not foreign drivers: the driver button comes first and
            // the mail button sits to its right with the second margin. Otherwise the mail button
            // takes the first position and margin.
            if (btShowSofortmeldungLayout == true)
            {
                IWkGrafikElement pFahrer = AddDashButton(CWKLNG.NOWKT("IDC_FAHRER_DASH"), BelowPreviousElement,
                    pPixelBasierteDashBtnProp, m_GrafikAdapter.GetImage(PrabordIcons.IDI_NO_DRIVER), "",
                    new WkEventHandler(OnAnmeldung));

                AktualisiereFahrename();

                AddDashButton(CWKLNG.NOWKT("IDC_MAIL"), Place_at(Locate.RightOf, CWKLNG.NOWKT("IDC_FAHRER_DASH")), pPixelBasierteDashBtnProp2,
                              m_GrafikAdapter.GetImage(PrabordIcons.IDI_MAIL), "", new WkEventHandler(OnNewMail));
                // Brings the driver button in front of the mail button placed next to it.
                pFahrer.BringtoFront();
            }
            else
            {
                AddDashButton(CWKLNG.NOWKT("IDC_MAIL"), BelowPreviousElement, pPixelBasierteDashBtnProp,
                              m_GrafikAdapter.GetImage(PrabordIcons.IDI_MAIL), "", new WkEventHandler(OnNewMail));
            }


            // Must run after IDC_MAIL has been added, because UpdateMailDashButton returns at once
            // when the element does not exist. Both branches create IDC_MAIL, which the GPRS
            // button below is then placed right of.
            UpdateMailDashButton();

            // GPRS-Status-Button steht immer nach dem Mail-Button
            AddDashButton(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG"), Place_at(Locate.RightOf, CWKLNG.NOWKT("IDC_MAIL")), pPixelBasierteDashBtnProp2,
                            m_GrafikAdapter.GetImage(PrabordIcons.IDI_CONNECTION), null, new WkEventHandler(ShowGPRSVerbindungHandler));

            // Ignition icons appear only for a non-negative ignition value: greater than 0 shows
            // the on icon and 0 shows the off icon.
            if (m_Ignition >= 0)
            {
                WkElementProperties  pIconProp = WkElementProperties.CreatePx(WkEnvironment.Instance.PreferredIconSizeMedium, WkEnvironment.Instance.PreferredIconSizeMedium);
                AddDrawable(CWKLNG.NOWKT("IDC_IGNITION_ON"), Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT"), Locate.Below, CWKLNG.NOWKT("IDC_ANZ_NA_VERARB")),
                    pIconProp, PrabordIcons.IDI_IGNITION_ON, NullWkEventHandler).Visible(m_Ignition > 0);
                AddDrawable(CWKLNG.NOWKT("IDC_IGNITION_OFF"), LocateSameAsPreviousElement,
                    pIconProp, PrabordIcons.IDI_IGNITION_OFF, NullWkEventHandler).Visible(m_Ignition == 0);
            }

            if (m_showGSMBars)
            {
                // Optionales  Element
                // Netzanbutes Zeige
                string networkOperatorName = MobileMain.GetOsAdapter().GetTelephony().NetworkOperatorName;
                // With no operator name, the label reports either a missing SIM or an unrecognised
                // network, depending on whether an ICC card is present.
                if (string.IsNullOrEmpty(networkOperatorName))
                {
                    if (!MobileMain.GetOsAdapter().GetTelephony().HasIccCard)
                    {
                        networkOperatorName = JalreRio.LNG.DE(CWKLNG.WKT_(77506)); // Kein SIM vorhanden 
                    }
                    else
                    {
                        networkOperatorName = JalreRio.LNG.DE(CWKLNG.WKT_(77507)); // Netzwerk nicht erkannt
                    }
                }

                WkElementProperties pPropsNetworkOperatorname = WkElementProperties.Create();

                // While roaming, the operator name is shown in red.
                if (MobileMain.GetOsAdapter().GetTelephony().IsNetworkRoaming == true)
                {
                    pPropsNetworkOperatorname.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Red));
                }

                AddLabel(CWKLNG.NOWKT("IDC_PROVIDER"), Place_at(Locate.LeftOf, CWKLNG.NOWKT("IDC_ANZ_NA_VERARB"), Locate.Below, CWKLNG.NOWKT("IDC_MAIL")), pPropsNetworkOperatorname, networkOperatorName, NullWkEventHandler);
            }


            Interfaces.WkElementProperties easyProp = EditTextProps(1.0);
            easyProp.Border = 2;
            easyProp.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray); ;
            string strAktionBez = WkUtil.Coalesce(TourenUtils.GetAktionBez(ThreadData.Instance.m_nCurActivity), "").Trim(); ;
            // Full-width action chooser, opened as a fixed dialog, with a bottom margin of a 4 %
            // edit field's width divided by the density.
            easyProp.Margin = new Offset(0, 0, 0,
                                    (int)(this.EditTextProps(0.04).width / JalreRio.WkEnvironment.Instance.Density));
            easyProp.ChooserSetting = new WkChooserSetting() { ChooserStyle = WkChooserStyle.FixedDialogAtForm_0x2 };
            AddChooser(CWKLNG.NOWKT("IDC_AKTION"), BelowPreviousElement, easyProp,
                           m_GrafikAdapter.GetImage(PrabordIcons.IDI_PAUSE), strAktionBez, null,
                           new WkEventHandler(OnAktionAuswahl));

            // Only the horn flag is set in this layout; no sound icon is created here.
            m_bShowHorn = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("Signalton"), 1) != 1;

            if (CBcSetup.Instance.m_iTourStatus == 1 /*SIGNAL_NEUE_TOUR*/)
            {
                StartSignalton();
            }
            else
            {
                StopSignalton();
            }

            // Checked after the tour status, so unread mail restarts a signal that the else branch
            // just stopped.
            if (TourenUtils.UnreadMailExist())
            {
                StartSignalton();
            }
        }

        /// <summary>
        /// Creates the header for the screen.
        /// Legacy traditional layout.  Switch.
        /// </summary>
        private void InitHeader_Traditional()
        {

            // XForms environments get the XForms header, and all others the legacy one.
            if (WkEnvironment.Instance.IsXForm == true)
            {
                this.InitHeader_Traditional_Xforms();
                return;
            }

            this.InitHeader_Traditional_Legacy();
        }
        #endregion Legacy Transitional 
    }
}
