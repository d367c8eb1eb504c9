/*
 * Builds the extras page, a list of tappable choosers that each open another dialog or run a
 * maintenance action, and holds the handlers behind them. The constructor runs InitializePage,
 * which picks one of two layouts from the IsXForm flag: a grouped, styled layout with category
 * headers, or a flat layout of red choosers. Both layouts store their first element in RootElement
 * and pass it to ResumePageLayout. Which choosers appear is decided at build time from INI values,
 * session tour state, CAN and NFC hardware, printer setup and the Fremdfahrer mode, so the page
 * only reflects changes to these after it is rebuilt, as RefreshDialog does. Several handlers
 * first ask for confirmation through ShowQuestion callbacks and then work on the shared session,
 * environment and setup singletons.
 */
using System;
using static CWKLNG;
using System.Collections.Generic;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    public class CExtras : PrabordBasePage
    {
        /// <summary>
        /// Constructing the page is all this does, because the constructor already logs and builds
        /// the complete layout; the new instance is returned to the caller.
        /// </summary>
        public static CExtras ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CExtras(grafikAdapter, parent);
        }

        /// <summary>
        /// The base constructor gets the EXTRAS title key, the adapter and the parent. The body
        /// then logs statistics under the class name and builds the page, so creating an instance
        /// is enough to fill it with content.
        /// </summary>
        public CExtras(IWkGrafik grafikAdapter, IWkBasicDialog parent) : base(WkT_.EXTRAS, grafikAdapter, parent, true)
        {
            PrabordDB.LogDBStatistik("CExtras");
            InitializePage();
        }

        /// <summary>
        /// The extras list: InitXFormLayout on XForms, else InitLayout.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(LNG.DE(WkT_.EXTRAS));

            // Only this branch calls ResumePageLayout here; InitLayout makes that call itself as
            // its last step, so a second call after it would resume the layout twice.
            if (WkEnvironment.Instance.IsXForm)
            {
                InitXFormLayout();
                ResumePageLayout(RootElement);
            }
            else
            {
                InitLayout();
            }
        }

        private void InitXFormLayout()
        {
            // This styling is applied to the first category only; the later Daten and Gerät
            // categories use the AddCategory overload without properties.
            WkElementProperties categoryProperties = WkElementProperties.CreateSize(1);
            categoryProperties.SetTextColorKey(m_GrafikAdapter.WkResources.TextLightColorKey);
            categoryProperties.SetBgColorKey(m_GrafikAdapter.WkResources.ActiveColorKey);
            categoryProperties.Margin = new Offset(16, 32, 16, 0);
            categoryProperties.CornerRadius = 8;
            categoryProperties.XFormsPadding = new Offset(12, 2);
            categoryProperties.SetTextSize(10);

            // The first category anchors the layout that InitializePage resumes. Every later
            // element is placed with BelowPreviousElement, so the order of the calls below is the
            // order on screen.
            RootElement = AddCategory("Benutzeroberfläche", BelowPreviousElement, "Benutzeroberfläche", categoryProperties);

            // One shared instance is reused for every chooser below that has no switch.
            WkElementProperties nonToggableProperty = WkElementProperties.CreateSize(1);
            nonToggableProperty.ChooserSetting = new WkChooserSetting() { ChooserStyle = WkChooserStyle.Default };

            // The switch mirrors the theme: it is toggled only for Dark and is disabled while the
            // theme follows the system. With System it therefore shows as off and greyed out.
            WkElementProperties toggableProperty = WkElementProperties.CreateSize(1);
            toggableProperty.ChooserSetting = new WkChooserSetting()
            {
                ToggableChooserSetting = new WkToggableChooserSetting()
                {
                    IsToggled = WkEnvironment.Instance.AppTheme == AppTheme.Dark,
                    IsEnabled = WkEnvironment.Instance.AppTheme != AppTheme.System,
                    OnToggleHandler = ToggleNightMode
                },
                ChooserStyle = WkChooserStyle.Default
            };

            // The title suffix is System when the theme follows the system and the app option
            // otherwise. OnNightModeClicked writes the same two texts back, so the strings in both
            // places must stay in step.
            var curNightMode = WkEnvironment.Instance.AppTheme == AppTheme.System ? "System" : LNG.NOTRANSLATE("PraBord");
            string nightModeChooserTitle = $"Nachtmodus: {curNightMode}";

            // This method runs only from the IsXForm branch, so the tap handler resolves to
            // OnNightModeClicked, which opens the theme popup; the switch itself calls
            // ToggleNightMode. OnNightModeClicked finds this chooser again by the
            // IDC_.BTN_NACHTMODUS id.
            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_NACHTMODUS),
                BelowPreviousElement,
                toggableProperty,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_NACHTMODUS),
                nightModeChooserTitle,
                null,
                new JalreRio.WkEventHandler(WkEnvironment.Instance.IsXForm ? (EventHandler)OnNightModeClicked : ToggleNightMode)
            );

            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_LANGUAGE),
                BelowPreviousElement,
                nonToggableProperty,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_LANGUAGE),
                LNG.DE(WkT_.LANGUAGE),
                null,
                new JalreRio.WkEventHandler(OnSprache)
            );

            // Sound-Auswahlchooser (PrabordSound)
            // Nur anzeigen, wenn nicht Gas-Transport
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(LNG.NOTRANSLATE("Gas-/Gefahr- u. Kühltransport"), LNG.NOTRANSLATE(INIITEM.GASRUECKERFASSEN), 2, 0, LNG.NOTRANSLATE("0")) != LNG.NOTRANSLATE("8"))
            {
                // Sound is offered whenever the GASRUECKERFASSEN value read by GetIniValueFromPos
                // (default "0") differs from "8". The parking-spot entry below needs that value to
                // be exactly "0". For example, "3" shows sound but hides the parking spot, and "0"
                // shows both.
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_SOUND),
                    BelowPreviousElement,
                    nonToggableProperty,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_SOUND),
                    LNG.DE(WkT_.PRABORD_SOUND),
                    null,
                    new JalreRio.WkEventHandler(OnSound)
                );
            }
            
            AddCategory("Daten", BelowPreviousElement, "Daten");

            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_SYSTEMKONFIGURATION),
                BelowPreviousElement,
                nonToggableProperty,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_EINSTELLUNGEN),
                LNG.DE(WkT_.PRABORD_CONFIG),
                null,
                new JalreRio.WkEventHandler(OnEinstellungen)
            );

            // The CAN monitor is listed only on hardware that reports CAN support.
            if (DeviceHardware.HasCAN())
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_CANMONITOR),
                    BelowPreviousElement,
                    nonToggableProperty,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG),
                    LNG.DE(WkT_.CAN_MONITOR),
                    null,
                    new JalreRio.WkEventHandler(OnCANMonitor)
                );
            }

            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_STAMMDATEN_ANFORDERN),
                BelowPreviousElement,
                nonToggableProperty,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_NEU),
                LNG.DE(WkT_.PRABORDSTAMMDATENREQUEST),
                null,
                new JalreRio.WkEventHandler(StammdatenAnfordern)
            );

            // Resource change needs a nonzero RESSOURCENWECHSEL value; the default of 0 hides it.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOTRANSLATE(INISECTION.RESSOURCENVERWALTUNG), LNG.NOTRANSLATE(INIITEM.RESSOURCENWECHSEL), 0) != 0)
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_RESSOURCENWECHSEL),
                    BelowPreviousElement,
                    nonToggableProperty,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_RECYCLE),
                    LNG.DE(WkT_.PRABORDRESSOURCE),
                    null,
                    new JalreRio.WkEventHandler(OnRessourcenwechsel)
                );
            }

            // Fremdfahrer Stellplatz nur anzeigen, wenn nicht Gas-Transport
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(LNG.NOTRANSLATE("Gas-/Gefahr- u. Kühltransport"), LNG.NOTRANSLATE(INIITEM.GASRUECKERFASSEN), 2, 0, LNG.NOTRANSLATE("0")) == LNG.NOTRANSLATE("0"))
            {
                // The gas test here is stricter than the sound entry's "not 8" test.
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_STELLPLATZ_BESTIMMEN),
                    BelowPreviousElement,
                    nonToggableProperty,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG2),
                    LNG.DE(WkT_.SETZESTELLPLATZUMBUCHEN),
                    null,
                    new JalreRio.WkEventHandler(OnStellplatz)
                );
            }

            if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOTRANSLATE("Tour-/Tourpositionsmerkmale"), LNG.NOTRANSLATE(INIITEM.TOUR_ABBRECHEN), 0) == 1 && !string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) && CBcSetup.Instance.m_iTourStatus == 2)
            {
                // Tour abort needs TOUR_ABBRECHEN to be exactly 1 (a value of 2 hides it), a
                // non-empty current tour id and tour status 2. OnTourAbbrechen may call
                // RefreshDialog afterwards, which runs this test again on the new page.
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_TOURABBRECHEN),
                    BelowPreviousElement,
                    nonToggableProperty,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_ROTES_KREUZ),
                    LNG.DE(WkT_.TOURABBRUCH),
                    null,
                    new JalreRio.WkEventHandler(OnTourAbbrechen)
                );
            }

            // The printer name comes from INI_System, while the print-to-file value comes from
            // INI_Protokoll. The entry appears when the named printer exists or print-to-file is
            // 2, so an empty name still shows it when that value is 2.
            string printerName = WkSessionData.Instance.INI_System.GetString(LNG.NOTRANSLATE(INISECTION.DRUCKEN), LNG.NOTRANSLATE(INIITEM.DRUCKER), "");
            int iDruckInDateiValue = WkSessionData.Instance.INI_Protokoll.GetInt(LNG.NOTRANSLATE(INISECTION.DRUCKEN), LNG.NOTRANSLATE(INIITEM.DRUCK_IN_DATEI), 0);
            if (PrabordPrinterHandler.Exists(printerName) || iDruckInDateiValue == 2)
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_PRINTER_TEST),
                    BelowPreviousElement,
                    nonToggableProperty,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_PRINTER),
                    LNG.DE(WkT_.PRABORD_PRINTER),
                    null,
                    new JalreRio.WkEventHandler(DruckerTest)
                );
            }

            // Config reset is offered only in Fremdfahrer mode or when ForceFremdFahrer is set.
            if (AppModus.IstFremdfahrer() || WkSessionData.ForceFremdFahrer)
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_DELETE_KONFIG),
                    BelowPreviousElement,
                    nonToggableProperty,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_ROTES_KREUZ),
                    LNG.DE(WkT_.KONFIGURATION_ZURUECKSETZEN),
                    null,
                    new JalreRio.WkEventHandler(DeleteConfigFiles)
                );
            }

            AddCategory("Gerät", BelowPreviousElement, "Gerät");

            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_SCANNER_VALIDIEREN),
                BelowPreviousElement,
                nonToggableProperty,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_BARCODE),
                LNG.DE(WkT_.VALIDATESCANNER),
                null,
                new JalreRio.WkEventHandler(OnScannerValidation)
            );

            // Memory cleanup is listed in every configuration, unlike most entries above.
            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_MEMCLEAN),
                BelowPreviousElement,
                nonToggableProperty,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_RECYCLE2),
                LNG.DE(WkT_.PRABORD_MEMCLEANTITLE),
                null,
                new JalreRio.WkEventHandler(OnCleanMemory)
            );

            // Check if device has NFC, if so offer NFC validation
            if (MobileMain.GetOsAdapter().GetNfcInstance()?.IsAvailable == true)
            {
                // The null-conditional access compared with == true treats a missing NFC instance
                // the same as an unavailable one, so no entry is added in either case.
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_NFC_VALIDIEREN),
                    BelowPreviousElement,
                    nonToggableProperty,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_RFID_DARK),
                    LNG.DE(WkT_.VALIDATENFC),
                    null,
                    new JalreRio.WkEventHandler(OnNfcValidation)
                );
            }
        }

        /// <summary>
        /// Opens the sound dialog with this page as its parent; only the XForms layout offers this
        /// entry.
        /// </summary>
        private void OnSound(object sender, EventArgs args)
        {
            CSoundDlg.ShowDialog(m_GrafikAdapter, this);
        }
        
        /// <summary>
        /// Flat layout: red choosers with no category headers, and an exit entry first. Unlike the
        /// XForms layout, it has no sound entry, lists scanner and NFC before tour abort, and adds
        /// a company check to resource change and parking spot.
        /// </summary>
        private void InitLayout()
        {
            // The exit chooser is the anchor that ResumePageLayout receives at the end.
            RootElement = AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_PRABORD_BEENDEN),
                BelowPreviousElement,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_SUSPEND),
                LNG.DE(WkT_.PRABORDENDE),
                null,
                new JalreRio.WkEventHandler(ExitOnClick),
                WkChooserStyle.Red
            );

            // The label names the action, not the state: DEAKTIVIERE while night mode is on and
            // AKTIVIERE while it is off. ToggleNightMode leaves the page afterwards, so the label
            // is recomputed on the next visit.
            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_NACHTMODUS),
                BelowPreviousElement,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_NACHTMODUS),
                WkEnvironment.Instance.NightMode ? LNG.DE(WkT_.DEAKTIVIERE) : LNG.DE(WkT_.AKTIVIERE),
                null,
                new JalreRio.WkEventHandler(ToggleNightMode),
                WkChooserStyle.Red
            );

            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_LANGUAGE),
                BelowPreviousElement,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_LANGUAGE),
                LNG.DE(WkT_.LANGUAGE),
                null,
                new JalreRio.WkEventHandler(OnSprache),
                WkChooserStyle.Red
            );

            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_SYSTEMKONFIGURATION),
                BelowPreviousElement,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_EINSTELLUNGEN),
                LNG.DE(WkT_.PRABORD_CONFIG),
                null,
                new JalreRio.WkEventHandler(OnEinstellungen),
                WkChooserStyle.Red
            );

            if (DeviceHardware.HasCAN())
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_CANMONITOR),
                    BelowPreviousElement,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG),
                    LNG.DE(WkT_.CAN_MONITOR),
                    null,
                    new JalreRio.WkEventHandler(OnCANMonitor),
                    WkChooserStyle.Red
                );
            }

            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_STAMMDATEN_ANFORDERN),
                BelowPreviousElement,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_NEU),
                LNG.DE(WkT_.PRABORDSTAMMDATENREQUEST),
                null,
                new JalreRio.WkEventHandler(StammdatenAnfordern),
                WkChooserStyle.Red
                );

            // The classic layout also hides resource change and parking spot for the RENVIVO
            // company value; the XForms layout has no such check.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOTRANSLATE(INISECTION.RESSOURCENVERWALTUNG), LNG.NOTRANSLATE(INIITEM.RESSOURCENWECHSEL), 0) != 0 && WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOTRANSLATE(INISECTION.ALLGEMEIN), LNG.NOTRANSLATE(INIITEM.FIRMA), LNG.NOTRANSLATE("VALRALIX")) != LNG.NOTRANSLATE("RENVIVO"))
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_RESSOURCENWECHSEL),
                    BelowPreviousElement,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_RECYCLE),
                    LNG.DE(WkT_.PRABORDRESSOURCE),
                    null,
                    new JalreRio.WkEventHandler(OnRessourcenwechsel),
                    WkChooserStyle.Red
                );
            }

            // Fremdfahrer Stellplatz nur anzeigen, wenn nicht Gas-Transport
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(LNG.NOTRANSLATE("Gas-/Gefahr- u. Kühltransport"), LNG.NOTRANSLATE(INIITEM.GASRUECKERFASSEN), 2, 0, LNG.NOTRANSLATE("0")) == LNG.NOTRANSLATE("0") && WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOTRANSLATE(INISECTION.ALLGEMEIN), LNG.NOTRANSLATE(INIITEM.FIRMA), LNG.NOTRANSLATE("VALRALIX")) != LNG.NOTRANSLATE("RENVIVO"))
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_STELLPLATZ_BESTIMMEN),
                    BelowPreviousElement,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG),
                    LNG.DE(WkT_.SETZESTELLPLATZUMBUCHEN),
                    null,
                    new JalreRio.WkEventHandler(OnStellplatz),
                    WkChooserStyle.Red
                );
            }

            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_SCANNER_VALIDIEREN),
                BelowPreviousElement,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_BARCODE),
                LNG.DE(WkT_.VALIDATESCANNER),
                null,
                new JalreRio.WkEventHandler(OnScannerValidation),
                WkChooserStyle.Red
            );

            // Check if device has NFC, if so offer NFC validation
            if (MobileMain.GetOsAdapter().GetNfcInstance()?.IsAvailable == true)
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_NFC_VALIDIEREN),
                    BelowPreviousElement,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_RFID_DARK),
                    LNG.DE(WkT_.VALIDATENFC),
                    null,
                    new JalreRio.WkEventHandler(OnNfcValidation),
                    WkChooserStyle.Red
                );
            }

            // The same three-part tour-abort test as in the XForms layout.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(LNG.NOTRANSLATE("Tour-/Tourpositionsmerkmale"), LNG.NOTRANSLATE(INIITEM.TOUR_ABBRECHEN), 0) == 1 && !string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) && CBcSetup.Instance.m_iTourStatus == 2)
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_TOURABBRECHEN),
                    BelowPreviousElement,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_ROTES_KREUZ),
                    LNG.DE(WkT_.TOURABBRUCH),
                    null,
                    new JalreRio.WkEventHandler(OnTourAbbrechen),
                    WkChooserStyle.Red
                );
            }

            string printerName = WkSessionData.Instance.INI_System.GetString(LNG.NOTRANSLATE(INISECTION.DRUCKEN), LNG.NOTRANSLATE(INIITEM.DRUCKER), "");
            int iDruckInDateiValue = WkSessionData.Instance.INI_Protokoll.GetInt(LNG.NOTRANSLATE(INISECTION.DRUCKEN), LNG.NOTRANSLATE(INIITEM.DRUCK_IN_DATEI), 0);
            // The same printer test as in the XForms layout: the printer exists, or print-to-file
            // equals 2.
            if (PrabordPrinterHandler.Exists(printerName) || iDruckInDateiValue == 2)
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_PRINTER_TEST),
                    BelowPreviousElement,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_PRINTER),
                    LNG.DE(WkT_.PRABORD_PRINTER),
                    null,
                    new JalreRio.WkEventHandler(DruckerTest),
                    WkChooserStyle.Red
                );
            }

            AddChooser(
                LNG.NOTRANSLATE(IDC_.BTN_MEMCLEAN),
                BelowPreviousElement,
                m_GrafikAdapter.GetImage(PrabordIcons.IDI_RECYCLE),
                LNG.DE(WkT_.PRABORD_MEMCLEANTITLE),
                null,
                new JalreRio.WkEventHandler(OnCleanMemory),
                WkChooserStyle.Red
            );

            if (AppModus.IstFremdfahrer() || WkSessionData.ForceFremdFahrer)
            {
                AddChooser(
                    LNG.NOTRANSLATE(IDC_.BTN_DELETE_KONFIG),
                    BelowPreviousElement,
                    m_GrafikAdapter.GetImage(PrabordIcons.IDI_ROTES_KREUZ),
                    LNG.DE(WkT_.KONFIGURATION_ZURUECKSETZEN),
                    null,
                    new JalreRio.WkEventHandler(DeleteConfigFiles),
                    WkChooserStyle.Red
                );
            }

            // This call must stay last so the layout resumes only after every conditional chooser
            // has been added.
            ResumePageLayout(RootElement);
        }

        public override void OnDestroy()
        {
            // Only logs the page type; nothing is released here.
            EventLog(LNG.DE(WkT_.DESTROY_PAGE, GetType().ToString()));
        }

        //
        // OnCancel
        //

        public override void OnCancel(object sender, EventArgs args)
        {
            ReturnToParent(true);
        }

        private void DeleteConfigFiles(object sender, EventArgs args)
        {
            // Two confirmations guard the reset. The outer question proceeds in its first
            // callback. The inner one, given explicit yes and no labels, does nothing in its first
            // callback and deletes in its second.
            ShowQuestion(LNG.DE(WkT_.DELETECONFIGFILES1), delegate (object s1, EventArgs e1)
            {
                ShowQuestion(LNG.DE(WkT_.DELETECONFIGFILES2) + CRLF + LNG.DE(WkT_.DELETECONFIGFILESHINT), LNG.DE(WkT_.YES), LNG.DE(WkT_.NO), delegate (object s4, EventArgs e4)
                {
                    return;
                }, delegate (object s3, EventArgs e3)
                {
                    // Six INI files are removed; each path is the application directory joined
                    // directly to the file name, with no separator added in between.
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + LNG.NOTRANSLATE("INI_PraUsr.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + LNG.NOTRANSLATE("INI_Ablauf.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + LNG.NOTRANSLATE("INI_System.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + LNG.NOTRANSLATE("INI_Layout.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + LNG.NOTRANSLATE("INI_Protokoll.txt"));
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + LNG.NOTRANSLATE("INI_Kommunikation.txt"));

                    // Only after the information box is confirmed does its callback end the app
                    // with FinishApp(0, 90), so that the deleted configuration is not used further
                    // in this run.
                    ShowInformation(LNG.DE(WkT_.DELETECONFIGFILESFINISHED) + CRLF + LNG.DE(WkT_.APPFINISHREQUEST), delegate (object s5, EventArgs r5)
                    {
                        MobileMain.GetOsAdapter().FinishApp(0, 90);
                    });
                });
            }, delegate (object s2, EventArgs e2)
            {
                return;
            });
        }

        private void OnCleanMemory(object sender, EventArgs args)
        {
            // Nothing is deleted unless the question is confirmed; the second callback just
            // returns.
            ShowQuestion(LNG.DE(WkT_.PRABORD_MEMCLEANQUESTION), delegate (object s1, EventArgs r1)
            {
                IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
                // The cleanup runs inside the callback given to the wait cursor's Start. The
                // captured cur is used to update the text after each step and to cancel the cursor
                // at the end.
                cur.Start(LNG.DE(WkT_.PRABORD_MEMCLEANINPROGRESS) + LNG.NOTRANSLATE(" ..."), 60, delegate(object s, EventArgs r)
                    {
                        // The Update and Download directories under the app home are removed
                        // entirely, with no age limit.
                        WkFileUtils.DeleteDir(WkEnvironment.Instance.GetAppHomeFiles() + LNG.NOTRANSLATE("Update"));
                        WkUtil.Sleep(1000);  // Just some delay to see better whats happening
                        cur.SetText(LNG.DE(WkT_.PRABORD_MEMCLEANDELETEDDIRY));

                        WkFileUtils.DeleteDir(WkEnvironment.Instance.GetAppHomeFiles() + LNG.NOTRANSLATE("Download"));
                        WkUtil.Sleep(1000);
                        cur.SetText(LNG.DE(WkT_.PRABORD_MEMCLEANDELETEDDOWNLOAD));

                        // 3 * 24 * 3600 = 259200 seconds, which is three days. The same limit is
                        // used for old log files, old apk files and BereinigeWegepunkte.
                        int cSecondsPerDay = 3 * 24 * 3600;     //3 Tage
                        WkFileUtils.DeleteOldFiles(WkEnvironment.Instance.GetAppHomeFiles() + LNG.NOTRANSLATE("Log"), LNG.NOTRANSLATE("log_*.txt"), cSecondsPerDay);
                        // Unlike the log_*.txt cleanup above, this call receives the log directory
                        // joined with a wildcard pattern and no age limit.
                        WkFileUtils.DeleteAllFilesInDir(WkEnvironment.Instance.GetLogDir() + LNG.NOTRANSLATE("signature*.bmp"));
                        WkUtil.Sleep(1000);
                        cur.SetText(LNG.DE(WkT_.PRABORD_MEMCLEANDELETEDFILES));

                        WkFileUtils.DeleteOldFiles(WkEnvironment.Instance.GetResidentWritableAppHome(), LNG.NOTRANSLATE("Valralix.Prabord*.apk"), cSecondsPerDay);
                        WkUtil.Sleep(1000);
                        cur.SetText(LNG.DE(WkT_.PRABORD_MEMCLEANDELETEDAPKFILES));

                        TourenUtils.BereinigeWegepunkte(cSecondsPerDay);
                        WkUtil.Sleep(1000);
                        cur.SetText(LNG.DE(WkT_.PRABORD_MEMCLEANDELETEDWEGPUNKTE));

                        WkUtil.Sleep(1000);
                        // This step sleeps before deleting, while the earlier steps sleep after;
                        // each step still ends with its own status text.
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.BereinigeStammAttachments();
                        cur.SetText(LNG.DE(WkT_.PRABORD_MEMCLEANDELETEDSTAMMATT));

                        WkUtil.Sleep(1000);
                        // The cursor is stopped before the completion message is shown.
                        cur.Cancel();
                        ShowMessageBoxHinweis(LNG.DE(WkT_.BOCT_CLEANMEMORY), LNG.DE(WkT_.PRABORD_MEMCLEANFINISHED), LNG.DE(WkT_.OK), null);
                    });
                }, delegate (object s2, EventArgs r2)
                {
                    return;
                });
        }

        //
        // DruckerTest
        //

        private void DruckerTest(object sender, EventArgs args)
        {
            CDruckerTest.ShowDialog(m_GrafikAdapter, this);
        }

        private void OnRessourcenwechsel(object sender, EventArgs e)
        {
            // A fresh TourRessourcenHandler is created on each tap and passed along with the
            // current tour and position ids. Whatever result the modal dialog returns, its
            // callback sends that dialog back to its parent, this page.
            TourRessourcenHandler ressourcenHandler = new TourRessourcenHandler();
            CRessourcenAktion.ShowDialog(m_GrafikAdapter, this, false, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, ressourcenHandler).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
            {
                s.ReturnToParent(true);
            });
        }

        //
        // OnTourAbbrechen
        //

        private void OnTourAbbrechen(object sender, EventArgs e)
        {
            // The question names the current tour. If AktiveTourAbbrechen fails, an error naming
            // that tour is shown and the flow stops.
            ShowQuestion(LNG.DE(WkT_.TOURABBRUCH__, CBcSetup.Instance.m_strTourID), delegate (object s1, EventArgs e1)
            {
                if (!TourenUtils.AktiveTourAbbrechen())
                {
                    ShowError(LNG.DE(WkT_.PRABORD_TOURABRUCH) + CR + LNG.DE(WkT_.CLOSETOUR1, CBcSetup.Instance.m_strTourID));
                    return;
                }

                // When ExistTour returns 0, control leaves this page by one of three routes. Any
                // other value rebuilds this page through RefreshDialog, so the tour-abort entry is
                // checked again.
                if (TourenUtils.ExistTour() == 0)
                {
                    if (!AppModus.IstFremdfahrer())
                    {
                        // A tour-request value of "0" returns to the main dialog stored in the
                        // session; any other value is passed on to TourenAnfordern.
                        string autoAnmeldung = TourenUtils.GetIniValueTourenAnfordern();
                        if (autoAnmeldung == LNG.NOTRANSLATE("0"))
                        {
                            ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                        }
                        else
                        {
                            CTourUebernehmen.TourenAnfordern(m_GrafikAdapter, WkSessionData.Instance.m_PrabordDlg, autoAnmeldung);
                        }
                    }
                    else
                    {
                        // In Fremdfahrer mode the main dialog closes the external tour instead of
                        // requesting new tours.
                        WkSessionData.Instance.m_PrabordDlg.ExitFremdTourabschluss();
                    }

                }
                else
                {
                    RefreshDialog();
                }
            }, delegate (object s2, EventArgs e2)
            {
                return;
            });
        }

        //
        // OnNachtmodus
        //

        public void ToggleNightMode(object sender, EventArgs args)
        {
            // Both the XForms switch and the classic chooser call this method. In XForms the theme
            // is flipped in place without a rebuild, since the switch already shows its new
            // position. In the classic layout NightMode is flipped and the page returns to its
            // parent, so the stale label built in InitLayout is not left on screen.
            if (WkEnvironment.Instance.IsXForm)
            {
                if (WkEnvironment.Instance.AppTheme != AppTheme.System)
                {
                    // Only flips between Dark and Light; when the theme is System the switch
                    // is disabled in the XForms layout and this branch leaves the theme unchanged.
                    WkEnvironment.Instance.AppTheme = WkEnvironment.Instance.AppTheme == AppTheme.Dark ? AppTheme.Light : AppTheme.Dark;
                }
            }
            else
            {
                WkEnvironment.Instance.NightMode = !WkEnvironment.Instance.NightMode;
                ReturnToParent(true);
            }
        }

        private void OnNightModeClicked(object sender, EventArgs args)
        {
            // The popup updates a toggable chooser that only the XForms layout creates, so the
            // classic layout exits early.
            if (!WkEnvironment.Instance.IsXForm)
            {
                return;
            }

            string prabordOption = LNG.NOTRANSLATE("PraBord");
            string systemOption = "System";
            // System is listed first, and the current mode is preselected. Both Light and Dark map
            // to the app option.
            var options = new List<string> { systemOption, prabordOption };
            string currentOption = WkEnvironment.Instance.AppTheme == AppTheme.System ? systemOption : prabordOption;

            m_GrafikAdapter.ShowRadioButtonsPopup(options, currentOption, delegate (string selectedOption)
            {
                // The chooser is looked up by the same id used when it was created and cast to the
                // toggable type that the XForms layout builds.
                var nightModeChooser = (IWkToggableChooser)GetElement(LNG.NOTRANSLATE(IDC_.BTN_NACHTMODUS));
                if (selectedOption == systemOption)
                {
                    // Following the system turns the switch off and disables it, matching the
                    // state InitXFormLayout gives a System theme.
                    WkEnvironment.Instance.AppTheme = AppTheme.System;
                    nightModeChooser.SetSwitchToggled(false);
                    nightModeChooser.SetSwitchEnabled(false);
                    nightModeChooser.Text = "Nachtmodus: System";
                }
                else if (selectedOption == prabordOption)
                {
                    // Choosing the app option always starts from Light, with the switch off but
                    // enabled, so the user then picks Dark with the switch. Choosing it while
                    // already Dark resets the theme to Light.
                    WkEnvironment.Instance.AppTheme = AppTheme.Light;
                    nightModeChooser.SetSwitchEnabled(true);
                    nightModeChooser.SetSwitchToggled(false);
                    nightModeChooser.Text = "Nachtmodus: PraBord";
                }
            });
        }

        //
        // RefreshDialog
        //

        public override void RefreshDialog()
        {
            // A replacement page is built for the same parent, using the parent's graphics
            // adapter, and lays itself out in its constructor. This instance is disposed only
            // after the replacement exists.
            new CExtras(m_Parent.m_GrafikAdapter, m_Parent);

            Dispose();
        }

        //
        // OnInfo
        //

        public void OnInfo(object sender, EventArgs args)
        {
            // The message is the version label, a colon and a newline, followed by the system info
            // text.
            ShowInformation(LNG.DE(WkT_.VERSIONSINFO) + LNG.NOTRANSLATE(":\n") + TourenUtils.GetSystemInfo());
        }

        private void StammdatenAnfordern(object sender, EventArgs args)
        {
            ShowQuestion(LNG.DE(WkT_.PRABORD_STAMMANFORDERTITEL), delegate(object s, EventArgs r)
                {
                    string empty = "";
                    // After confirmation, WriteSatzart100 is called with the fixed arguments 50,
                    // an empty string and 0. The local variable only supplies that empty string,
                    // and nothing is shown to the user afterwards.
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(50, empty, 0);
                }, delegate (object s1, EventArgs r2)
                {
                    return;
                }
            );
        }

        public void OnStellplatz(object sender, EventArgs e)
        {
            // Opens the rebooking dialog with this page as parent and both optional arguments
            // null.
            CFahrzeugUmbuchen.ShowDialog(m_GrafikAdapter, this, null, null);
        }

        public void OnScannerValidation(object sender, EventArgs e)
        {
            // Opens scanner validation with this page as parent and both optional arguments null.
            CValidateScanner.ShowDialog(m_GrafikAdapter, this, null, null);
        }

        public void OnNfcValidation(object sender, EventArgs e)
        {
            // Opens NFC validation with this page as parent and both optional arguments null.
            CValidateNfc.ShowDialog(m_GrafikAdapter, this, null, null);
        }

        //
        // OnSprache
        //
        public void OnSprache(object sender, EventArgs e)
        {
            CMDEPagePrabordLanguage.AuswahlSprache(m_GrafikAdapter, this);
        }

        //
        // OnEinstellungen
        //

        private void OnEinstellungen(object sender, EventArgs args)
        {
            // With PasswordProtection set, the password dialog must return OK before the system
            // configuration opens. CANCEL sends that dialog back to its parent, and any other
            // status does nothing here.
            if (PasswordProtection)
            {
                CPasswortDlg.ShowDialog(m_GrafikAdapter, this, 0).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
                {
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(true);
                    }
                    else if (r.Status == WkModalDlgResult.OK)
                    {
                        CSystemKonfig.ShowDialog(m_GrafikAdapter, this);
                    }
                });
            }
            else
            {
                CSystemKonfig.ShowDialog(m_GrafikAdapter, this);
            }
        }

        //
        // OnCANMonitor
        //
        private void OnCANMonitor(object sender, EventArgs args)
        {
            CCANMonitor.ShowDialog(m_GrafikAdapter, this);
        }

    }
}
