/*
 * Builds the page's main tour screen when it is initialized. It reads display, communication and
 * workflow settings, then fills the menu bar with items whose presence depends on those settings,
 * the tour state held in CBcSetup and the device model. It then lays out the body for one of five
 * cases: an interrupted stop or manual pause, a new tour to accept, a running tour, a finished
 * tour, or no tour. For a running tour the stops appear either as a native list or as HTML rows,
 * built from a template whose placeholders are replaced for each DataRow. Finally it registers
 * event listeners, resumes the layout from a hidden root element, and either calls Epilog directly
 * or stores the HTML and reloads the language first.
 */
using System;
using PageBase;
using System.Linq;
using System.Data;
using System.Text;

using JalreRio;
using CommonUtilities;
using Interfaces;


using System.Xml.Serialization;

namespace BusinessLogik
{
    public partial class PrabordDlg : PrabordBasePage, Interfaces.IHasFktForUIThread
    {
        #region Seite initialisieren

        /// <summary>
        /// Runs the whole page setup in one pass. Element order matters because most elements are
        /// placed with BelowPreviousElement or LocateSameAsPreviousElement, so each Add call
        /// anchors on the element added just before it.
        /// </summary>
        public override void InitializePage()
        {
            // The scan listener is attached before any element exists and before any branch, so
            // OnProcessScanning is registered whichever body layout follows.
            base.AddScanListener(OnProcessScanning);

            // strMessage is reused: it first holds the label of an external-app menu entry, then
            // the default body text, and some branches overwrite it with their own text.
            int iPingTime;
            string strMessage;

            // Two property sets are prepared further down: properties for a simple-style chooser
            // and propertiesForExternApp for a grid-style chooser. Which one a chooser gets
            // depends on IsXForm.
            WkElementProperties properties;
            WkElementProperties propertiesForExternApp;

            // Set further down when manual pause counting is on and the current activity is the
            // manual pause. It sends the layout into the interrupted-stop branch even when the
            // stop itself is not interrupted.
            bool bShowTourpositionManual = false;

            // Anzeigemodus selects the header style and whether GSM is shown; the default is 0.
            int iDisplay = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Display"), CWKLNG.NOWKT("Anzeigemodus"), 0);
            switch (iDisplay)
            {
                // 1 gives a compact header with GSM shown, and 2 gives a compact header without
                // GSM.
                case 1:
                    m_Compact = true;
                    m_bShowGSM = true;
                    break;
                case 2:
                    m_Compact = true;
                    m_bShowGSM = false;
                    break;
                // Any other value, including the default 0, lands here. m_bShowGSM is not touched,
                // so it keeps whatever value it had before.
                default:
                    m_Compact = false;
                    break;
            }

            SetDefaultOrientationMode();

            //back button only works for ZenmeFen
            if (!MobileMain.GetOsAdapter().IsPackageAvailable(WkExtAppUri.ZenmeFen))
                DisableBackButton();
            else
                EnableBackButtonWithoutMessage();


            SetTitel(CWKLNG.NOWKT("PraBord"));
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // pingtime defaults to 120 when the entry is missing and is raised to a floor of 60: a
            // configured 30 becomes 60, while 180 stays 180.
            iPingTime = WkSessionData.Instance.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("pingtime"), 120);
            if (iPingTime < 60)
                iPingTime = 60;

            // The clamped value is handed to the shared PrabordService singleton, so it applies to
            // the service as a whole, not only to this page.
            PrabordService.Instance.SetNewPingTime(iPingTime);

            // m_iGasRueckerfassung is read from position 2 of the GasRueckerfassen entry, default
            // "0". The values 8, 9 and 10 switch on extra menu items, and 10 also changes the stop
            // list and the finished-tour screen.
            m_iGasRueckerfassung = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")));

            #region Menü
            // MainMenue_Taetigkeiten is a comma-separated list of action IDs. It is empty by
            // default, which splits into one empty string, so no items are added.
            string selectorValues = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("MainMenue_Taetigkeiten"), CWKLNG.NOWKT(""));
            string[] splitString = selectorValues.Split(',');
            if (splitString != null && splitString.Length > 0)
            {
                for (int by = 0; by < splitString.Length; by++)
                {
                    // Empty parts are skipped, so "3,,7" yields candidates for 3 and 7 only. The
                    // raw part string, not the parsed number, becomes the menu item key.
                    if (!String.IsNullOrEmpty(splitString[by]))
                    {
                        int iId = WkUtil.ToInt(splitString[by]);
                        string strAktionBez = TourenUtils.GetAktionBez(iId);
                        // An action gets a menu item only when CCheckListe.ShowCheckListe approves
                        // the checklist linked to that action. All of these items share the
                        // handler OnChecklisteZurTaetigkeit.
                        if (CCheckListe.ShowCheckListe(TourenUtils.GetAktionCheckListenID(iId)))
                            AddMenueBarItem(splitString[by], CMDEPage.VISIBLE, strAktionBez, OnChecklisteZurTaetigkeit);
                    }
                }
            }

            // Extras
            AddMenueBarItem(PrabordIcons.IDI_EXTRAS, CMDEPage.VISIBLE, 
                JalreRio.LNG.DE(CWKLNG.WKT_(22411)), OnExtras);
            // The same AddMenueBarSpace(0.7, 0.2) call follows most items as a separator; the cash
            // item further down uses 0.5 instead.
            AddMenueBarSpace(0.7, 0.2);

            // The phone support item depends on a flag in CBcSetup rather than on an INI entry,
            // and it reuses the extras icon.
            if (CBcSetup.Instance.m_bTelefonFunktionen)
            {
                AddMenueBarItem(PrabordIcons.IDI_EXTRAS, CMDEPage.VISIBLE, 
                    JalreRio.LNG.DE(CWKLNG.WKT_(12184)), StartPhoneSupport);
                AddMenueBarSpace(0.7, 0.2);
            }

            // NAVIGATION
            if (WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("NavigationAktiviert"), 1) > 0)
            {
                // NavigationAktiviert defaults to 1, so the navigation item is shown unless the
                // entry is set to 0 or below.
                AddMenueBarItem(PrabordIcons.IDI_NAVIGATION, CMDEPage.VISIBLE, 
                    JalreRio.LNG.DE(CWKLNG.WKT_(73162)), NAVISystemAktivieren);
                AddMenueBarSpace(0.7, 0.2);
            }

            // Mail
            AddMenueBarItem(PrabordIcons.IDI_MAIL, CMDEPage.VISIBLE, 
                JalreRio.LNG.DE(CWKLNG.WKT_(11877)), OnMail);
            AddMenueBarSpace(0.7, 0.2);

            // Tourinfo
            if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"),
                CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR")) && 
                ! String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
            {
                // The tour info item appears only for one specific Firma value, which differs from
                // the default Firma, and only while a tour ID is set. It reuses the mail icon.
                AddMenueBarItem(PrabordIcons.IDI_MAIL, CMDEPage.VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(82201)), 
                        OnClickTourInfo);
                AddMenueBarSpace(0.7, 0.2);
            }

            // Tourübersicht
            AddMenueBarItem(PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, 
                JalreRio.LNG.DE(CWKLNG.WKT_(17298)), OnTourUebersicht);

            // Tour abgeben
            if (m_iGasRueckerfassung == 10)
            {
                // Handing in the tour is offered only in mode 10 of m_iGasRueckerfassung, directly
                // after the tour overview item.
                AddMenueBarItem(PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, 
                    JalreRio.LNG.DE(CWKLNG.WKT_(99384)), OnTourAbgeben);
            }

            // TruckWechsel defaults to 1, which means on. The vehicle change item also needs tour
            // status 2 and a non-empty trailer in CBcSetup.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), 
                CWKLNG.NOWKT("TruckWechsel"), 1) > 0 && 
                CBcSetup.Instance.m_iTourStatus == 2)
            {
                DB_TOUR_FAZ_TRAILER_DATEN TourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
                TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, TourFazTrailerDaten);

                // neuer Trailer wird angezeigt wenn bisher alter Trailer 
                if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
                {
                    AddMenueBarItem(PrabordIcons.IDI_FAHRZEUG, CMDEPage.VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(86562)),
                        OnFahrzeugWechsel);
                    AddMenueBarSpace(0.7, 0.2);
                }
            }

            // reanforderung wenn keine tour vorhanden und dann einschalten
            if (TourenUtils.ExistTour() == 0)
            {
                // Only reached when ExistTour returns 0. The request item is added for the
                // tour-request setting values "5" and "7"; any other value leaves it out.
                string strTourenAnfordernMenue = TourenUtils.GetIniValueTourenAnfordern();
                if (strTourenAnfordernMenue == CWKLNG.NOWKT("5") ||
                    // Bei Tourenanforderung langsam soll das Menüfeld nicht angezeigt werden, da sofern nur bei Ausloesung manuell eine Anforderung möglich ist
                    strTourenAnfordernMenue == CWKLNG.NOWKT("7"))
                {
                    AddMenueBarItem(PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(73095)), 
                        OnTourAnfordern);
                }
            }

            // Bargeldbestand erfassen
            if (CBcSetup.Instance.m_iRolle == 0 &&
                TourenUtils.BarzahlerIstAufTour(CBcSetup.Instance.m_strTourID))
            {
                // The cash item needs role 0 and at least one cash payer on the current tour. It
                // is followed by a larger 0.5 spacer.
                AddMenueBarItem(PrabordIcons.IDI_INFO, CMDEPage.VISIBLE, 
                    JalreRio.LNG.DE(CWKLNG.WKT_(82165)), OnBargeldBestand);
                AddMenueBarSpace(0.7, 0.5);
            }

            // All three modes need a tour ID. In mode 9 the tour stop item is always added; in
            // modes 8 and 10 it is added only when position 3 of TourPosEinfuegen is above 0.
            if (m_iGasRueckerfassung == 8 ||
                m_iGasRueckerfassung == 9 ||
                m_iGasRueckerfassung == 10)
            {
                if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                {
                    if (m_iGasRueckerfassung != 10 &&
                        m_iGasRueckerfassung != 8)
                    {
                        // Tourstop
                        AddMenueBarItem(PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, 
                            JalreRio.LNG.DE(CWKLNG.WKT_(76576)), OnTourstopErfassen);
                    }
                    else if (WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"),
                                CWKLNG.NOWKT("TourPosEinfuegen"), 3, 
                                0, CWKLNG.NOWKT("0"))) > 0)
                    {
                        // Tourstop
                        AddMenueBarItem(PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, 
                            JalreRio.LNG.DE(CWKLNG.WKT_(76576)), OnTourstopErfassen);
                    }

                    // Mode 10 also gets the document management item, regardless of the
                    // TourPosEinfuegen check.
                    if (m_iGasRueckerfassung == 10)
                    {
                        AddMenueBarItem(PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, 
                            JalreRio.LNG.DE(CWKLNG.WKT_(27045)), OnBelegeVerwalten);
                    }
                }
            }

            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), 
                CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0)
            {
                // Both fuel items are added as a pair, and only when BrennTreibstoffe is non-zero
                // and the tour status is 2 or 3.
                if (CBcSetup.Instance.m_iTourStatus == 2 || CBcSetup.Instance.m_iTourStatus == 3)
                {
                    AddMenueBarItem(PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, 
                        JalreRio.LNG.DE(CWKLNG.WKT_(95196)), OnBrennTreibstoffe_Umladung);

                    AddMenueBarItem(PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, 
                        JalreRio.LNG.DE(CWKLNG.WKT_(97900)), OnBrennTreibstoffe_Spuelung);
                }
            }

            // StammdatenImport must be exactly 1; other non-zero values do not add the import
            // item.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"),
                CWKLNG.NOWKT("StammdatenImport"), 0) == 1)
            {
                AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, 
                    JalreRio.LNG.DE(CWKLNG.WKT_(26196)), OnImportStammdaten);
            }

            // The unplanned resource change needs RessourcenWechsel non-zero, a tour ID and a
            // Firma other than one specific value. With the default Firma the last condition
            // holds.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("RessourcenVerwaltung"), 
                CWKLNG.NOWKT("RessourcenWechsel"), 0) != 0 &&
                ! String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) && 
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"),
                CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("RENVIVO"))
            {
                    // Ressourcenwechsel ungeplant
                    AddMenueBarSpace(0.7, 0.2);
                    AddMenueBarItem(PrabordIcons.IDI_FAHRZEUG, CMDEPage.VISIBLE, 
                        JalreRio.LNG.DE(CWKLNG.WKT_(67442)), OnRessourcenwechselUngeplant);
            }

            // Info and exit are always added, each preceded by a spacer, so they come after all
            // optional items.
            AddMenueBarSpace(0.7, 0.2);
            AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, 
                JalreRio.LNG.DE(CWKLNG.WKT_(72990)), OnInfo);

            AddMenueBarSpace(0.7, 0.2);
            AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, 
                JalreRio.LNG.DE(CWKLNG.WKT_(73074)), ExitOnClick);

            // Only on one specific device model: a power-down item is added, ignition monitoring
            // is enabled, and a negative m_Ignition is reset to 0, while values of 0 and above are
            // kept.
            if (MobileMain.GetOsAdapter().DeviceModelName() == CWKLNG.NOWKT("A-317"))
            {
                AddMenueBarSpace(0.7, 0.2);
                AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(76584)), 
                    DoPowerDown);

                DeviceHardware.EnableIgnition(true);
                if (m_Ignition < 0)
                    m_Ignition = 0;
            }


            string strExternApp;
            // MainMenueContext_1 holds "label,target". For "Label, com.example" the label becomes
            // "Label" and the trimmed rest after the first comma becomes "com.example".
            strExternApp = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("AppExtern"), 
                CWKLNG.NOWKT("MainMenueContext_1"), "");
            if (!String.IsNullOrEmpty(strExternApp))
            {
                int dt = strExternApp.IndexOf(',');
                // dt > 0 requires at least one character before the first comma, so a value that
                // starts with a comma or has no comma adds nothing.
                if (dt > 0)
                {
                    strMessage = strExternApp.Substring(0, dt).Trim();
                    strExternApp = JalreRio.StringUtils.Substring(
                        strExternApp, (dt + 1)).Trim();

                    // Both parts must be non-empty after trimming, so "Label," and " ,target" add
                    // no item.
                    if (!String.IsNullOrEmpty(strExternApp) && 
                        ! String.IsNullOrEmpty(strMessage))
                    {
                        AddMenueBarSpace(0.7, 0.2);
                        AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, strMessage, 
                            StartExternApp1);
                    }
                }
            }
            #endregion
            
            // RootElement is a hidden anchor line created before the header and body.
            // ResumePageLayout is called with it near the end of this method.
            RootElement = AddLine(CWKLNG.NOWKT("HEADLINE"), CMDEPage.PlaceNotSpecified, NullWkEventHandler);
            RootElement.Visible(false);

            // The header style was chosen from Anzeigemodus at the start of this method.
            if (m_Compact)
                InitHeader_Compact();
            else
                InitHeader_Traditional();

            // Tourstops und die Tour nach der Abgabe hinzuzufügen, nur wenn explizit aktiviert
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), 
                CWKLNG.NOWKT("TourStationScannen"), 0) != 0)
            {
                // The flag is only ever set to true here, so a zero setting does not clear a value
                // that was already true.
                m_bTourStationScannen = true;
            }

            // entsorgung mittels auslaufVerhindern hinzufügen wenn aktiv
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"),
                CWKLNG.NOWKT("AKTION_ENTSORGUNG"), CWKLNG.NOWKT("8")).Split(',').Length > 1)
            {
                // AKTION_ENTSORGUNG defaults to "8". The flag is set only when the value contains
                // at least one comma: "8,12" sets it, "8" does not.
                m_bEntsorgungsCodesDefiniert = true;
            }

            if (m_bTourStationScannen || m_bEntsorgungsCodesDefiniert)
            {
                WkElementProperties.CreatePx(1, 1);
            }

            String strMessageHtml = "";
            // Default body text: plain on XForm, and padded with a CR before and after elsewhere.
            // It is shown unchanged only in the no-tour branch; the other branches that show text
            // replace it.
            strMessage = 
                (WkEnvironment.Instance.IsXForm ? JalreRio.LNG.DE(CWKLNG.WKT_(73144)) : 
                (CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(73144)) + CWKLNG.CR));


            // Simple-style chooser with a gray border of 2, used by the choosers that are not on
            // XForm.
            properties = EditTextProps(1);
            properties.Border = 2;
            properties.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);
            properties.ChooserSetting = new WkChooserSetting { ChooserStyle = WkChooserStyle.WkChooserStyle_Simple };

            // Same border as properties but grid style; used by the XForm choosers.
            propertiesForExternApp = EditTextProps(1);
            propertiesForExternApp.Border = 2;
            propertiesForExternApp.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray);
            propertiesForExternApp.ChooserSetting = new WkChooserSetting { ChooserStyle = WkChooserStyle.WkChooserStyle_Grid };
            
            if (WkEnvironment.Instance.IsXForm)
            {
                // On XForm the chooser becomes square: its width is 55 % of an edit field's full
                // width, and its height is set equal to that width.
                propertiesForExternApp.SetWidthPx(EditTextProps(0.55f).width);
                propertiesForExternApp.SetHeigthPx(propertiesForExternApp.width);
                propertiesForExternApp.ChooserSetting = new WkChooserSetting { ChooserStyle = WkChooserStyle.WkChooserStyle_Grid_Square_Large };
            }            

            // Manual pause needs ZeitZaehlerPauseManuell exactly 1 and the thread's current
            // activity equal to the configured manual pause activity.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"),
                CWKLNG.NOWKT("ZeitZaehlerPauseManuell"), 0) == 1 &&
                ThreadData.Instance.m_nCurActivity == CBcSetup.Instance.m_nPauseManuellDefault)
            {
                bShowTourpositionManual = true;
            }

            // An interrupted stop or a manual pause takes priority over the tour status; the
            // status-based layouts below are built only when neither applies.
            if (m_iTourPosStatus == TourposStatus.Unterbrochen || bShowTourpositionManual)
            {
                // Tourposition unterbrochen
                strMessage = AnzeigeTourposUnterbrochen();

                AddFiller(CWKLNG.NOWKT("FILLER01"), BelowPreviousElement, 2);

                // Parameter 1: TourStationScannen, 0 oder 1
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), 
                    CWKLNG.NOWKT("TourStationScannen"), CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("1"))
                {
                    // When TourStationScannen is not "1", the chooser uses
                    // ZielAdresseEventHandler; for "1" the else branch uses
                    // ZielAdresseUnterbrochenEventHandler. On XForm each variant is a centered
                    // grid chooser with the new-tour icon.
                    if (WkEnvironment.Instance.IsXForm)
                    {
                        AddChooser(CWKLNG.NOWKT("IDC_ZIELADRESSE"), 
                            (BelowPreviousElement + Place_at(Locate.CenterHorizontal, CWKLNG.NOWKT("MAINLAYOUT"))), 
                            propertiesForExternApp,
                            m_GrafikAdapter.GetImage(PrabordIcons.IDI_TOUREN_NEU), strMessage, null, 
                            new WkEventHandler(ZielAdresseEventHandler));
                    }
                    else
                    {
                        AddChooser(CWKLNG.NOWKT("IDC_ZIELADRESSE"), BelowPreviousElement, 
                            properties, strMessage , null, new WkEventHandler(ZielAdresseEventHandler));
                    }
                }
                else
                {
                    if (WkEnvironment.Instance.IsXForm)
                    { 
                        AddChooser(CWKLNG.NOWKT("IDC_ZIELADRESSE"), 
                            (BelowPreviousElement + Place_at(Locate.CenterHorizontal, CWKLNG.NOWKT("MAINLAYOUT"))), 
                            propertiesForExternApp, m_GrafikAdapter.GetImage(PrabordIcons.IDI_TOUREN_NEU), 
                            strMessage, null, new WkEventHandler(ZielAdresseUnterbrochenEventHandler));
                    }
                    else
                    {
                        AddChooser(CWKLNG.NOWKT("IDC_ZIELADRESSE"), BelowPreviousElement, 
                            properties, strMessage, null, new WkEventHandler(ZielAdresseUnterbrochenEventHandler));
                    }
                }

                // The one-second UpdateDateTime timer is created only once; the null check keeps a
                // repeated initialization from starting a second timer.
                if (m_Timer == null)
                {
                    m_Timer = MobileMain.GetOsAdapter().CreateTimer(1000, UpdateDateTime);
                    m_Timer.StartTimer();
                }
            }
            else
            {
                CDbCursorSql Cursor = new CDbCursorSql();
                bool bShow = true;
                // With FahrerPrüfungTourannahme set to 1, a new tour (status 1) is offered only if
                // at least one active Tourkopf row is visible to this driver or co-driver. If
                // there are no active rows, bShow stays false.
                if (CBcSetup.Instance.m_iTourStatus == 1 &&
                    WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), 
                    CWKLNG.NOWKT("FahrerPrüfungTourannahme"), 0) == 1)
                {
                    bShow = false;

                    CDbCursorSql TourKopfCursor = new CDbCursorSql();
                    String command = CWKLNG.NOWKT("SELECT TOUR_FAHRER_NR, TOUR_BEIFAHRER_NR") +
                        CWKLNG.NOWKT(" FROM Tourkopf WHERE TOUR_AKTIV = 1");
                    TourKopfCursor.SQLQuery(command);
                    if (TourKopfCursor.MoveFirst())
                    {
                        // Ticket#2012082710000023: Anpassung auf alle Touren in der Tourkopf. Auch falsche an Device geschickte Touren bereinigen
                        do
                        {
                            string strFahrerNr = TourKopfCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_FAHRER_NR"));
                            string strBeifahrerNr = TourKopfCursor.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_BEIFAHRER_NR"));
                            // The first visible row ends the scan; later rows are not checked.
                            if (TourenUtils.TourFuerFahrerSichtbar(strFahrerNr, strBeifahrerNr))
                            {
                                bShow = true;
                                break;
                            }
                        }
                        while (TourKopfCursor.MoveNext());
                    }
                }

                // If the status is 1 but bShow stayed false, none of the following status checks
                // match, so the no-tour chooser with the default text is built instead.
                if ((CBcSetup.Instance.m_iTourStatus == 1) && bShow)
                {
                    AddFiller(CWKLNG.NOWKT("FILLER01"), BelowPreviousElement, 2);

                    strMessage = JalreRio.LNG.DE(CWKLNG.WKT_(73145));

                    // XForm gets a centered grid chooser with the new-tour icon; other platforms
                    // get a simple chooser with the text only.
                    if (WkEnvironment.Instance.IsXForm)
                    {
                        AddChooser(CWKLNG.NOWKT("IDC_ZIELADRESSE"), 
                            (BelowPreviousElement + Place_at(Locate.CenterHorizontal, CWKLNG.NOWKT("MAINLAYOUT"))), 
                            propertiesForExternApp, 
                            m_GrafikAdapter.GetImage(PrabordIcons.IDI_TOUREN_NEU), strMessage, null, 
                            new WkEventHandler(ZielAdresseEventHandler));
                    }
                    else
                    {
                        AddChooser(CWKLNG.NOWKT("IDC_ZIELADRESSE"), BelowPreviousElement, 
                            properties, strMessage, null, new WkEventHandler(ZielAdresseEventHandler));
                    }

                    // The new-tour indicator, when the header created one, follows
                    // m_bSignalNeuesEreignis.
                    if (ExistsElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")))
                        this.GetElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")).Visible(CBcSetup.Instance.m_bSignalNeuesEreignis);
                }
                // Touransicht anzeigen
                else if (CBcSetup.Instance.m_iTourStatus == 2)
                {
                    // bSupplier adds a third cell with text and info links to each HTML row. It is
                    // forced on in mode 10.
                    bool bSupplier = TourenUtils.ExistVKSTInfoOnTour(CBcSetup.Instance.m_strTourID);
                    if (m_iGasRueckerfassung == 10)
                        bSupplier = true;

                    // The table is built through the two converters in the same way for both
                    // display paths; only the third argument changes, since it is the inverse of
                    // m_bUseHtmlForTPList.
                    TO_STATUS_ToImageConverter converterWorker =
                        new TO_STATUS_ToImageConverter(m_GrafikAdapter);
                    DefaultImageConverter converterExtern = new
                        DefaultImageConverter(m_GrafikAdapter);
                    WkDataTable DataTbl = InsertTable(converterWorker, converterExtern, 
                        !m_bUseHtmlForTPList);

                    // m_bUseHtmlForTPList chooses between the native list view and the generated
                    // HTML web view. Both paths end with a 1x1 IDC_ZIELADRESSE edit box at the
                    // position of the list.
                    if (!m_bUseHtmlForTPList)
                    {
                        // Native list: rows are keyed by TOURPOS_ID, and clicks go to
                        // ZielAdresseEventHandler2.
                        IWkListAdapter<DataRow> oTourAdapter = CreateDataRowList(
                            DataTbl, new EventHandler(ZielAdresseEventHandler2),
                            new String[] { CWKLNG.NOWKT("TOURPOS_ID") });

                        // Once the list is added it is scrolled to
                        // converterWorker.posActTourPosition, which is read after InsertTable and
                        // the list adapter have run.
                        m_ListView =
                            AddListView(CWKLNG.NOWKT("listview1"), Place_at(Locate.Below,
                            PreviousElement), WkElementProperties.CreateSize(1.0),
                            new WkElementContent(CWKLNG.NOWKT("Tabellenkopf")), oTourAdapter);

                        // echte Felder gehen bei zu großer Anzeige immer als erstes verloren, verstecken reicht nicht
                        AddEditBox(CWKLNG.NOWKT("IDC_ZIELADRESSE"), LocateSameAsPreviousElement,
                            WkElementProperties.CreatePx(1, 1), CWKLNG.NOWKT(""), NullWkEventHandler);

                        ((IWkCanScrollTo)m_ListView).ScrollToPosition(converterWorker.posActTourPosition);
                    }
                    else
                    {
                        // Image and text sizes come from the environment's web-view preferences
                        // and are written directly into every img tag and row style.
                        int iImageSize = WkEnvironment.Instance.PreferredIconSizeWebView;
                        int iTextSize = WkEnvironment.Instance.PreferredTextSizeWebView;

                        WkHtmlGenerator oHtmlGenerator;
                        StringBuilder oScriptTags = new StringBuilder();

                        // The scroll script is written only when m_scrollPosition is above 0,
                        // since row 0 is already at the top. The value matches the #POS# index
                        // written into the row ids.
                        if (m_scrollPosition > 0)
                        {
                            oScriptTags.Append(CWKLNG.NOWKT("<script type=\"text/javascript\">"));
                            if (WkEnvironment.Instance.IsXForm)
                            {
                                // The offset shifts the scroll target so the current stop lines up
                                // under the header. It is 4 pixels by default and becomes -4 below
                                // on Windows.
                                int xFormITMOffsetY = 4;    // magic offset - found by testing on XForm 3.2
                                // With xFormITMOffsetY = 4 and m_scrollPosition = 5, the function
                                // becomes window.scrollTo(0, document.getElementById(5).offsetTop
                                // + 4); on Windows the added term is -4.
                                if (WkEnvironment.Instance.OS == WkEnvironment.OS_WINDOWS)
                                {
                                    xFormITMOffsetY = -4;
                                }
                                string strScrollIntoView = "function scrollToCurrentTour() { " +
                                                            "window.scrollTo(0, document.getElementById(" +
                                                            m_scrollPosition.ToString() + string.Format(").offsetTop + {0});", xFormITMOffsetY) +
                                                            " }";
                                oScriptTags.Append(CWKLNG.NOWKT(strScrollIntoView));

                                oScriptTags.Append(CWKLNG.NOWKT("window.onload = scrollToCurrentTour;"));
                            }
                            else    // 2.6
                            {
                                // Outside XForm the page jumps by anchor: for position 5 the
                                // script is window.location.hash=5;, which points at the row whose
                                // id is 5.
                                oScriptTags.Append(CWKLNG.NOWKT("window.location.hash="));
                                oScriptTags.Append(m_scrollPosition.ToString());
                                oScriptTags.Append(CWKLNG.NOWKT(";"));
                            }
                            oScriptTags.Append(CWKLNG.NOWKT("</script>"));
                        }

                        // Night mode only adds a black background attribute to the table. Both
                        // variants put the script tags into the head part passed to the generator.
                        if (WkEnvironment.Instance.NightMode)
                        {
                            string strTableProps = CWKLNG.NOWKT("width='100%' border='0' cellpadding='1' cellspacing='0' backgroundcolor='black' ");
                            oHtmlGenerator = new WkHtmlTableGenerator(
                                CWKLNG.NOWKT("<html><head><meta charset=\"utf-8\">\r\n") +
                                oScriptTags,
                                CWKLNG.NOWKT("\r\n</body></html>"),
                                strTableProps);
                        }    
                        else
                        {
                            string strTableProps = CWKLNG.NOWKT("width='100%' border='0' cellpadding='1' cellspacing='0'");
                            oHtmlGenerator = new WkHtmlTableGenerator(
                                CWKLNG.NOWKT("<html><head><meta charset=\"utf-8\">\r\n") +
                                oScriptTags,
                                CWKLNG.NOWKT("\r\n</body></html>"),
                                strTableProps);
                        }

                        // On XForm each stop gets an empty row carrying id='#POS#' ahead of its
                        // data row, and the data row has no id. Elsewhere the id sits on the data
                        // row itself.
                        string strRowTagTemplate = WkEnvironment.Instance.IsXForm ? 
                                                        CWKLNG.NOWKT("<tr id='#POS#'></tr>") : 
                                                        String.Empty;
                        string strIdInRowPropTemplate = WkEnvironment.Instance.IsXForm ? 
                                                            String.Empty :
                                                            CWKLNG.NOWKT("id='#POS#'");
                        if (WkEnvironment.Instance.NightMode)
                        {
                            // On XForm no background style is written at all, so the row keeps the
                            // page styling.
                            string strBgColor = WkEnvironment.Instance.IsXForm ? String.Empty : 
                                CWKLNG.NOWKT("background-color: black");
                            strRowTagTemplate +=
                                CWKLNG.NOWKT("<tr " + strIdInRowPropTemplate + " " +
                                  "style='text-decoration : none; font-size: " +
                                  iTextSize + CWKLNG.NOWKT("pt; " + strBgColor + ";' >"));
                        }
                        else
                        {
                            // The day template leaves #BGCOLOR# for the per-row step, which fills
                            // FFFFFF in both row cases below.
                            string strBgColor = WkEnvironment.Instance.IsXForm ? String.Empty : 
                                CWKLNG.NOWKT("background-color: #BGCOLOR#");
                            strRowTagTemplate +=
                                CWKLNG.NOWKT("<tr " + strIdInRowPropTemplate + " " +
                                  "style='text-decoration : none; font-size: " +
                                  iTextSize + CWKLNG.NOWKT("pt; " + strBgColor + "' >"));
                        }

                        // On XForm the status column is fixed to the icon width, for example 48
                        // when PreferredIconSizeWebView is 48.
                        string strFixWidthStatus =
                            WkEnvironment.Instance.IsXForm ? String.Format("style='width: {0}px;'", iImageSize) : 
                            String.Empty;

                        // Mode 10 aligns the status cell to the top without centering; in that
                        // mode the cell also holds the stacked extra icons and the line breaks
                        // built for each row.
                        if (m_iGasRueckerfassung == 10)
                            strRowTagTemplate += CWKLNG.NOWKT("<td " + strFixWidthStatus + " valign='top' #INTERNALCLICK(TR)#>#IMG_TPSTATUS#</td>");
                        else
                            strRowTagTemplate += CWKLNG.NOWKT("<td " + strFixWidthStatus + " #INTERNALCLICK(TR)#><center>#IMG_TPSTATUS#</center></td>");

                        // Cell border and font color attributes are written only outside XForm.
                        string strTdBorder = WkEnvironment.Instance.IsXForm ? String.Empty :
                            CWKLNG.NOWKT("border='1'");
                        if (WkEnvironment.Instance.NightMode)
                        {
                            string strFontColor = WkEnvironment.Instance.IsXForm ? String.Empty :
                                CWKLNG.NOWKT("color='white'");
                            strRowTagTemplate +=
                                CWKLNG.NOWKT("<td " + strTdBorder + " #INTERNALCLICK(TR)#><a />" +
                                "<font " + strFontColor + ">#KUNDE#</font></td>");
                            // Supplier rows get a third cell with two links tagged TF and TE.
                            // Outside XForm each stop is followed by a separator row whose hr
                            // spans 3 columns, or 2 without the supplier cell.
                            if (bSupplier)
                            {
                                strRowTagTemplate +=
                                    CWKLNG.NOWKT("<td  ><center><a #INTERNALCLICK(TF)#>#IMG_TP_TEXT#</a>" +
                                    "<br><br><a #INTERNALCLICK(TE)#>#IMG_TP_VKSTINFO#</a></center></td>" +
                                    (WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("</tr>") : CWKLNG.NOWKT("</tr><tr style='background-color: black'><td colspan=3><hr /></td></tr>")));
                            }
                            else strRowTagTemplate += (WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("</tr>") : CWKLNG.NOWKT("</tr><tr style='background-color: black'><td colspan=2><hr /></td></tr>"));
                        }
                        else
                        {
                            strRowTagTemplate +=
                                CWKLNG.NOWKT("<td " + strTdBorder + " #INTERNALCLICK(TR)#><a />#KUNDE#</td>");
                            if (bSupplier)
                            {
                                strRowTagTemplate +=
                                    CWKLNG.NOWKT("<td  ><center><a #INTERNALCLICK(TF)#>#IMG_TP_TEXT#</a>" +
                                    "<br><br><a #INTERNALCLICK(TE)#>#IMG_TP_VKSTINFO#</a></center></td>" +
                                    (WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("</tr>") : CWKLNG.NOWKT("</tr><tr><td colspan=3><hr /></td></tr>")));
                            }
                            else strRowTagTemplate += (WkEnvironment.Instance.IsXForm ? CWKLNG.NOWKT("</tr>") : CWKLNG.NOWKT("</tr><tr><td colspan=2><hr /></td></tr>"));
                        }

                        WkHtmlElement oHtmlList = new WkHtmlElement("");

                        // The click placeholders and the app root are replaced once in the
                        // template. The per-row placeholders (#KUNDE#, #POS#, the keys and the
                        // icons) are left for the loop.
                        String sHtml = strRowTagTemplate.Replace(oHtmlGenerator.ClickHashTag, oHtmlGenerator.InternalClickUrl).
                                                         Replace(oHtmlGenerator.ClickHashTagExtra, oHtmlGenerator.InternalClickUrlExtra).
                                                         Replace(oHtmlGenerator.ClickHashTagExtra2, oHtmlGenerator.InternalClickUrlExtra2).
                                                         Replace(CWKLNG.NOWKT("#EXTSTDAPPROOT#"), WkEnvironment.Instance.GetResidentWritableAppHome()+CWKLNG.NOWKT("/"));

                        // The icons that rows may reference by file path are exported before the
                        // loop. XForm also needs its web-view resource images.
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_TOUREN_NEU);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_KO_SKIPPED_WV);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_TOURPOS_BEARBEITET);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_DUDE_LISTEN_WV);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_TOURPOS_PAUSIERT);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_LISTEN_CHECK_LEER_WV);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_LADEMITTEL);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_TOURPOS_OFFEN);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_INFO);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_GAS_KUNDE);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_GAS_QUELLE);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_GAS_STANDORT);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_GAS_COOL);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_SERVICE);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_MESSAGE);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_ABSAUGAUFTRAG);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_KUNDENZEITFENSTER);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_STOPGELAUFTRAG);
                        m_GrafikAdapter.ExportImageIfNotExists(PrabordIcons.IDI_FOLLOW_ME_ROUTE);
                        
                        if (WkEnvironment.Instance.IsXForm)
                        {
                            m_GrafikAdapter.ExportImageIfNotExists(m_GrafikAdapter.WkResources.InfoImagePathWV);
                            m_GrafikAdapter.ExportImageIfNotExists(m_GrafikAdapter.WkResources.TourDoneImagePathWV);
                            m_GrafikAdapter.ExportImageIfNotExists(m_GrafikAdapter.WkResources.TourNextImagePathWV);
                            m_GrafikAdapter.ExportImageIfNotExists(m_GrafikAdapter.WkResources.TourUpcomingImagePathWV);
                            m_GrafikAdapter.ExportImageIfNotExists(m_GrafikAdapter.WkResources.FollowMeImagePathWV);
                        }

                        // i counts rows from 0 and becomes the #POS# id, so it lines up with the
                        // index used for m_scrollPosition.
                        int i = 0;
                        foreach (DataRow Row in DataTbl.Rows)
                        {
                            // sHygieneIndicator collects the extra icons and spacing placed next
                            // to the status image. Its content depends on which of the three cases
                            // below applies.
                            String sHygieneIndicator = string.Empty;
                            String sTourStopInfo1 = WkUtil.ToString(Row[CWKLNG.NOWKT("TOURPOS_VKST_INFO1")]);
                            String sTourStopInfo2 = WkUtil.ToString(Row[CWKLNG.NOWKT("TOURPOS_VKST_INFO2")]);
                            String strMessage1 = "";
                            bool bTourPosVKSTInfoValid = false;

                            // Mode 10: the loading remark is fetched only for stops that are not
                            // customer type Q, not a warehouse and not position type 6, 7 or 8.
                            // Only those stops get the info cell.
                            if (m_iGasRueckerfassung == 10)
                            {
                                String strTourPosID = WkUtil.ToString(Row[CWKLNG.NOWKT("TOURPOS_ID")]);
                                String strKundeNr;
                                String strKundeArt;
                                TourenUtils.GetKundenNummerUndArt(strTourPosID, out strKundeNr, out strKundeArt);
                                // The customer type is upper-cased before the comparison, so "q"
                                // is treated like "Q".
                                if (!String.IsNullOrEmpty(strKundeArt))
                                    strKundeArt = strKundeArt.ToUpper();

                                bool bLager = TourenUtils.IstLager(strTourPosID); // Ticket#2012121890000022
                                int iTourposType = TourenUtils.GetTourposPositionType(strTourPosID);

                                //Ticket#2012111590000076: unpacking stations don't have any additional informationen in filed BEMERKUNG in TOURPOS
                                if ((strKundeArt != CWKLNG.NOWKT("Q")) 
                                    && (!bLager)
                                    && (iTourposType != 6)
                                    && (iTourposType != 7)
                                    && (iTourposType != 8))
                                {
                                    TourenUtils.GetTourPosLadeBemerkung(strTourPosID,
                                        CBcSetup.Instance.m_strTourID, out strMessage1);
                                    bTourPosVKSTInfoValid = true;
                                }

                                //Ticket#2012080310000106 - AuslieferungsmöglichkeitenbeiWV: ' für Container
                                sHygieneIndicator = WkUtil.ToString(Row[CWKLNG.NOWKT("TOURPOS_ADDITIONAL_ICON")]);

                                // The indicator starts from the row's TOURPOS_ADDITIONAL_ICON
                                // value and gets the cooling icon appended when
                                // ExistAbkuehlfahrtBeschraenkung_KUNDE is true. Two line breaks
                                // follow in every case.
                                if (TourenUtils.ExistAbkuehlfahrtBeschraenkung_KUNDE(strTourPosID))
                                {
                                    sHygieneIndicator += (CWKLNG.NOWKT("<img src='file://") +
                                               WkEnvironment.Instance.GetDrawableDir() + PrabordIcons.IDI_GAS_COOL +
                                               CWKLNG.NOWKT("' width='") + iImageSize.ToString() + CWKLNG.NOWKT("' height='") + iImageSize.ToString() + CWKLNG.NOWKT("' />"));
                                }

                                // Platz noch artificiell aufblasen
                                sHygieneIndicator += CWKLNG.NOWKT("<br/><br/>");
                            }
                            else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"),
                                CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0)
                            {
                                String strTourPosID = WkUtil.ToString(Row[CWKLNG.NOWKT("TOURPOS_ID")]);
                                // Fuel mode uses icons at 60 % of the web-view icon size,
                                // truncated: 40 gives 24, and 45 gives 27.
                                int iSmallerImageSize = (int)(WkEnvironment.Instance.PreferredIconSizeWebView * 0.6);
                                                                
                                // The indicator starts with two line breaks and then stacks up to
                                // three icons, each followed by a break, for
                                // AbsaugAuftragVorhanden, KundenZeitfensterVorhanden and
                                // StopGelAuftragVorhanden.
                                sHygieneIndicator = CWKLNG.NOWKT("<br/><br/>");
                                
                                if (TourenUtils.AbsaugAuftragVorhanden(CBcSetup.Instance.m_strTourID, strTourPosID))
                                {
                                    sHygieneIndicator += (CWKLNG.NOWKT("<img src='file://") +
                                        WkEnvironment.Instance.GetDrawableDir() + PrabordIcons.IDI_ABSAUGAUFTRAG +
                                        CWKLNG.NOWKT("' width='") + iSmallerImageSize.ToString() + CWKLNG.NOWKT("' height='") + iSmallerImageSize.ToString() + CWKLNG.NOWKT("' />"));

                                    sHygieneIndicator += CWKLNG.NOWKT("<br/>");
                                }
                                if (TourenUtils.KundenZeitfensterVorhanden(CBcSetup.Instance.m_strTourID, strTourPosID))
                                {
                                    // The time-window icon is looked up through
                                    // WkResources.GetResource, while the other two icons use their
                                    // names directly.
                                    sHygieneIndicator += (CWKLNG.NOWKT("<img src='file://") +
                                        WkEnvironment.Instance.GetDrawableDir() + m_GrafikAdapter.WkResources.GetResource(PrabordIcons.IDI_KUNDENZEITFENSTER) +
                                        CWKLNG.NOWKT("' width='") + iSmallerImageSize.ToString() + CWKLNG.NOWKT("' height='") + iSmallerImageSize.ToString() + CWKLNG.NOWKT("' />"));

                                    sHygieneIndicator += CWKLNG.NOWKT("<br/>");
                                }
                                if (TourenUtils.StopGelAuftragVorhanden(CBcSetup.Instance.m_strTourID, strTourPosID))
                                {
                                    sHygieneIndicator += (CWKLNG.NOWKT("<img src='file://") +
                                        WkEnvironment.Instance.GetDrawableDir() + PrabordIcons.IDI_STOPGELAUFTRAG +
                                        CWKLNG.NOWKT("' width='") + iSmallerImageSize.ToString() + CWKLNG.NOWKT("' height='") + iSmallerImageSize.ToString() + CWKLNG.NOWKT("' />"));

                                    sHygieneIndicator += CWKLNG.NOWKT("<br/>");
                                }
                            }
                            else
                            {
                                // Default case: a follow-me icon appears when GetFollowMeIDs
                                // returns a source ID. strMessage1 stays empty here, so
                                // #IMG_TP_TEXT# is always blanked for these rows.
                                String strTourPosID = WkUtil.ToString(Row[CWKLNG.NOWKT("TOURPOS_ID")]);
                                String strFollowMeSourceId;
                                String strFollowMeDestId;
                                TourenUtils.GetFollowMeIDs(strTourPosID, out strFollowMeSourceId, out strFollowMeDestId);
                                if (!String.IsNullOrEmpty(strFollowMeSourceId))
                                {
                                    // XForm uses its own web-view follow-me image. The path is
                                    // built from the writable app home plus /Drawable/, not from
                                    // GetDrawableDir as in the other cases.
                                    string followMeIcon = WkEnvironment.Instance.IsXForm ? 
                                        m_GrafikAdapter.WkResources.FollowMeImagePathWV : PrabordIcons.IDI_FOLLOW_ME_ROUTE;

                                    sHygieneIndicator = CWKLNG.NOWKT("<br/><br/>");
                                    sHygieneIndicator += (CWKLNG.NOWKT("<img src='file://") +
                                        WkEnvironment.Instance.GetResidentWritableAppHome() +
                                        CWKLNG.NOWKT("/Drawable/" + followMeIcon + "' width='") + iImageSize.ToString() + CWKLNG.NOWKT("' height='") + iImageSize.ToString() + CWKLNG.NOWKT("' />"));

                                    sHygieneIndicator += CWKLNG.NOWKT("<br/>");
                                }

                                // The info cell is enabled when either VKST info value passes
                                // VKSTInfoWertIsValid. For one specific Firma value, start and
                                // target warehouse stops are excluded again.
                                if (TourenUtils.VKSTInfoWertIsValid(sTourStopInfo1)
                                    || TourenUtils.VKSTInfoWertIsValid(sTourStopInfo2))
                                {
                                    bTourPosVKSTInfoValid = true;

                                    //SPIRIT 1521: Bei dieser Firma POS und ZIEL nicht anzeigen 
                                    if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"),
                                        CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("OBTANO"))
                                    {
                                        if (TourenUtils.IstStartLager(strTourPosID) || TourenUtils.IstZielLager(strTourPosID))
                                            bTourPosVKSTInfoValid = false;
                                    }
                                }
                            }

                            // The customer text is HTML-encoded. For one specific Firma value, the
                            // current stop (the row matching CBcSetup's m_strTourPosID) is wrapped
                            // in bold.
                            String strKunde = WkUtil.ToStringHtmlEncode(Row[CWKLNG.NOWKT("TOURPOS_KUNDE")]);

                            if (CBcSetup.Instance.m_strTourPosID == WkUtil.ToString(Row[CWKLNG.NOWKT("TOURPOS_ID")]) &&
                                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"),
                                CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO"))
                            {
                                strKunde = CWKLNG.NOWKT("<b>") + strKunde + CWKLNG.NOWKT("</b>");
                            }

                            String strImgTpStatus = WkUtil.ToString(Row[CWKLNG.NOWKT("TOURPOS_STATUS1")]);
                            String sRowHtml;
                            // Without fuel mode the extra icons come before the status image; with
                            // it they come after.
                            if (WkSessionData.Instance.INI_Ablauf.GetInt(
                                CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"),
                                0) == 0)
                            {
                                sRowHtml = sHtml.Replace(CWKLNG.NOWKT("#IMG_TPSTATUS#"), sHygieneIndicator + strImgTpStatus);
                            }
                            else
                            {
                                sRowHtml = sHtml.Replace(CWKLNG.NOWKT("#IMG_TPSTATUS#"), strImgTpStatus + sHygieneIndicator);
                            }

                            // In mode 10 these three replacements turn the HTML-encoded forms of
                            // blue and red bold font tags back into markup. For example, &lt;font
                            // color=&#39;red&#39;&gt;&lt;b&gt; becomes <font color='red'><b>.
                            if (WkSessionData.Instance.INI_Ablauf.GetInt(
                                CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"),
                                CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
                            {
                                strKunde = strKunde.Replace("&lt;font color=&#39;blue&#39;&gt;&lt;b&gt;", CWKLNG.NOWKT("<font color='blue'><b>"));
                                strKunde = strKunde.Replace("&lt;font color=&#39;red&#39;&gt;&lt;b&gt;", CWKLNG.NOWKT("<font color='red'><b>"));
                                strKunde = strKunde.Replace("&lt;/b&gt;&lt;/font&gt;", CWKLNG.NOWKT("</b></font>"));
                            }

                            // The three click targets carry distinct keys: the plain TOURPOS_ID,
                            // VKST:: plus the ID, and TP_TEXT:: plus the ID. A stop with ID 17
                            // gives 17, VKST::17 and TP_TEXT::17.
                            sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#KUNDE#"), strKunde);
                            sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#INTERNALKEY#"),
                                WkUtil.ToStringHtmlEncode(Row[CWKLNG.NOWKT("TOURPOS_ID")]));//Keys
                            sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#INTERNALKEYEXTRA#"),
                                CWKLNG.NOWKT("VKST::") + WkUtil.ToStringHtmlEncode(Row[CWKLNG.NOWKT("TOURPOS_ID")]));//Key
                            sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#INTERNALKEYEXTRA2#"),
                                CWKLNG.NOWKT("TP_TEXT::") + WkUtil.ToStringHtmlEncode(Row[CWKLNG.NOWKT("TOURPOS_ID")]));//Key
                            sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#POS#"), i.ToString());
                            // CR is turned into <br> after the customer text is inserted, so line
                            // breaks in TOURPOS_KUNDE appear as HTML breaks.
                            sRowHtml = sRowHtml.Replace(CWKLNG.CR, CWKLNG.NOWKT("<br>"));//statt Linebreak

                            // Rows without valid VKST info get a white background and empty text
                            // and info cells; the supplier cell, if present, stays empty.
                            if (bTourPosVKSTInfoValid == false)
                            {
                                //Keine Lieferantenoption
                                sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#BGCOLOR#"), CWKLNG.NOWKT("FFFFFF"));
                                sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#IMG_TP_TEXT#"), "");
                                sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#IMG_TP_VKSTINFO#"), "");
                            }
                            else
                            {
                                // With valid info the info icon is always written, and the message
                                // icon only when strMessage1 is non-empty. Both MonitorFormat
                                // branches write these two icons the same way.
                                String infoImagePath = WkEnvironment.Instance.IsXForm ?
                                    m_GrafikAdapter.WkResources.InfoImagePathWV : 
                                    PrabordIcons.IDI_INFO;

                                sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#BGCOLOR#"), CWKLNG.NOWKT("FFFFFF"));
                                if (WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Display"),
                                    CWKLNG.NOWKT("MonitorFormat"), 1) == 2)
                                {
                                    if (!String.IsNullOrEmpty(strMessage1))
                                    {
                                        sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#IMG_TP_TEXT#"),
                                            CWKLNG.NOWKT("<img src='file://") +
                                            WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/") + PrabordIcons.IDI_MESSAGE +
                                            CWKLNG.NOWKT("' width='") + iImageSize.ToString() + CWKLNG.NOWKT("' height='") + iImageSize.ToString() + CWKLNG.NOWKT("' />"));
                                    }
                                    else
                                        sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#IMG_TP_TEXT#"), "");

                                    sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#IMG_TP_VKSTINFO#"),
                                        CWKLNG.NOWKT("<img src='file://") +
                                        WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + infoImagePath + "' width='") + iImageSize.ToString() +
                                        CWKLNG.NOWKT("' height='") + iImageSize.ToString() + CWKLNG.NOWKT("' />"));
                                }
                                else
                                {
                                    if (!String.IsNullOrEmpty(strMessage1))
                                    {
                                        sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#IMG_TP_TEXT#"),
                                            CWKLNG.NOWKT("<img src='file://") +
                                            WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/") + PrabordIcons.IDI_MESSAGE +
                                            CWKLNG.NOWKT("' width='") + iImageSize.ToString() + CWKLNG.NOWKT("' height='") + iImageSize.ToString() + CWKLNG.NOWKT("' />"));
                                    }
                                    else
                                        sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#IMG_TP_TEXT#"), "");

                                    sRowHtml = sRowHtml.Replace(CWKLNG.NOWKT("#IMG_TP_VKSTINFO#"),
                                        CWKLNG.NOWKT("<img src='file://") +
                                        WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/" + infoImagePath + "' width='") + iImageSize.ToString() +
                                        CWKLNG.NOWKT("' height='") + iImageSize.ToString() + CWKLNG.NOWKT("' />"));
                                }
                            }

                            oHtmlList.Add(sRowHtml);
                            ++i;
                        }

                        // The generator wraps the collected rows with the head part, which holds
                        // the scroll script, and with the web-view style.
                        WkHtmlElement oHtml = oHtmlGenerator.Generate(oHtmlList, m_GrafikAdapter.WkResources.Dlg_001_WebViewStyle);

                        WkElementProperties oWebViewProperties =
                                WkElementProperties.CreateSize(1.0);

                        if (WkEnvironment.Instance.NightMode)
                        {
                            oWebViewProperties.SetBgColor(
                                m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black));
                        }

                        // The finished HTML is kept in strMessageHtml, and the web view is created
                        // empty. The HTML is handed to Epilog or stored in m_strHtmlCode at the
                        // end of the method.
                        strMessageHtml = oHtml.ToHtmlString();

                        if (WkEnvironment.Instance.IsXForm)
                        {
                            // XForm draws a 4-pixel dashed line above the web view. Its margins
                            // work out to 1 and -1 (4 / 2 - 1 and -(4 / 2) + 1).
                            WkElementProperties lineProps = EditTextProps(1.0);
                            lineProps.SetHeigthPx(4);
                            lineProps.Margin = new Offset(0, (lineProps.height / 2) - 1, 0, -(lineProps.height / 2) + 1);
                            AddDrawable("WEB_DASH_LINE", BelowPreviousElement, lineProps, PrabordIcons.IDI_DASH_LINE, NullWkEventHandler);
                        }

                        // Clicks inside the web view are routed to ZielAdresseEventHandlerHtml.
                        m_WebView = AddWebView(AutoID, BelowPreviousElement, oWebViewProperties,
                            new WkHtmlElement(""),
                            new WkEventHandler(ZielAdresseEventHandlerHtml));

                        // echte Felder gehen bei zu großer Anzeige immer als erstes verloren, verstecken reicht nicht
                        AddEditBox(CWKLNG.NOWKT("IDC_ZIELADRESSE"), LocateSameAsPreviousElement,
                            WkElementProperties.CreatePx(1, 1), CWKLNG.NOWKT(""), NullWkEventHandler);
                    }
                }
                // Rundgang fertig
                else if (CBcSetup.Instance.m_iTourStatus == 3)
                {
                    // Finished tour: the button is full width and, on XForm, 10 % high. Text size
                    // 14 is set only outside XForm.
                    WkElementProperties TourCompleteButtonProps =
                        WkEnvironment.Instance.IsXForm ? WkElementProperties.CreateSize(1.0, 0.1) : WkElementProperties.CreateSize(1.0);

                    TourCompleteButtonProps.emphasized = true;
                    TourCompleteButtonProps.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
                    TourCompleteButtonProps.CornerRadius = m_GrafikAdapter.WkResources.PrimaryCornerRadius;

                    if (!WkEnvironment.Instance.IsXForm)
                    {
                        TourCompleteButtonProps.SetTextSize(14);
                    }

                    // Mode 10 uses a smaller filler and adds a red chooser below the button, with
                    // a heading and four indented dash lines. The button and the chooser share
                    // ZielAdresseEventHandlerDbReorg.
                    if (m_iGasRueckerfassung == 10) // AH Flavour
                    {
                        AddFiller(CWKLNG.NOWKT("FILLER01"), BelowPreviousElement, 1);

                        AddButton(CWKLNG.NOWKT("IDC_ZIELADRESSE"), BelowPreviousElement,
                            TourCompleteButtonProps, CWKLNG.WKT_(23786), new WkEventHandler(ZielAdresseEventHandlerDbReorg));

                        WkElementProperties oAHProps = WkElementProperties.CreateSize(1.0);
                        oAHProps.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Red));
                        oAHProps.SetTextSize(20);

                        // sTab is five BL2 units used as indentation before each line of the
                        // notice.
                        string sTab = CWKLNG.BL2 + CWKLNG.BL2 + CWKLNG.BL2 + CWKLNG.BL2 + CWKLNG.BL2;
                        string strMessageHtml2 = sTab + CWKLNG.WKT_(86775) + CWKLNG.COLON;
                        strMessageHtml2 += CWKLNG.CRLF;
                        strMessageHtml2 += sTab + CWKLNG.NOWKT("- ") + CWKLNG.WKT_(86776);
                        strMessageHtml2 += CWKLNG.CRLF;
                        strMessageHtml2 += sTab + CWKLNG.NOWKT("- ") + CWKLNG.WKT_(86777);
                        strMessageHtml2 += CWKLNG.CRLF;
                        strMessageHtml2 += sTab + CWKLNG.NOWKT("- ") + CWKLNG.WKT_(86778);
                        strMessageHtml2 += CWKLNG.CRLF;
                        strMessageHtml2 += sTab + CWKLNG.NOWKT("- ") + CWKLNG.WKT_(86779);

                        AddChooser(CWKLNG.NOWKT("IDC_ZIELADRESSE_HINWEISE"), BelowPreviousElement,
                            oAHProps, m_GrafikAdapter.GetImage(PrabordIcons.IDI_AU_WARNING), strMessageHtml2, null, new WkEventHandler(ZielAdresseEventHandlerDbReorg));
                    }
                    else // WV / XF Flavour
                    {
                        AddFiller(CWKLNG.NOWKT("FILLER01"), BelowPreviousElement, 2);

                        AddButton(CWKLNG.NOWKT("IDC_ZIELADRESSE"), BelowPreviousElement,
                            TourCompleteButtonProps, CWKLNG.WKT_(23786), new WkEventHandler(ZielAdresseEventHandlerDbReorg));
                    }

                    // The signal tone starts with the finished-tour screen. Here the new-tour
                    // indicator follows m_bShowHorn instead of m_bSignalNeuesEreignis.
                    StartSignalton();
                    if (ExistsElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")))
                        this.GetElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")).Visible(m_bShowHorn);
                }
                // Keine Touren => entweder nicht aktiviert oder noch nichts von der Mobile-Software empfangen
                else
                {
                    // No tour: the chooser shows the default strMessage, with an info icon only on
                    // XForm. Clicks go to OnZieladressekeineTour.
                    IWkImage iconMsgHelpSvr = (WkEnvironment.Instance.IsXForm ? 
                                                   m_GrafikAdapter.GetImage(PrabordIcons.IDI_INFO) : 
                                                   null);

                    AddFiller(CWKLNG.NOWKT("FILLER01"), BelowPreviousElement, 2);
                    AddChooser(CWKLNG.NOWKT("IDC_ZIELADRESSE"), BelowPreviousElement,
                        properties, iconMsgHelpSvr, strMessage, null, new WkEventHandler(OnZieladressekeineTour));
                }
            }
            // The log is flushed right after the body is built, before any listener is registered.
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("InitPage DONE"));
            WkEnvironment.Instance.Logger.Flush();

            // Listeners for location, activity, background, outgoing and incoming messages,
            // connection status, tour status, mail and telephony are registered on the WkScheduler
            // singletons.
            WkScheduler<IWkLocation>.Instance.AddListener(LocationListener);
            WkScheduler<IWkActivityBackground>.Instance.AddListener(OnActivityChangedBackground);
            WkScheduler<IWkBackground>.Instance.AddListener(OnBackground);
            WkScheduler<IWkActivityChanged>.Instance.AddListener(OnActivityChanged);
            WkScheduler<WkNachrichtenAusgang>.Instance.AddListener(NachrichtenAusgangListener);
            WkScheduler<WkNachrichtenEingang>.Instance.AddListener(NachrichtenEingangListener);
            WkScheduler<WkVerbindungsStatus>.Instance.AddListener(VerbindusgstatusListener);
            WkScheduler<ProgrammTourStatus>.Instance.AddListener(TourListener);
            WkScheduler<IWkMailEvent>.Instance.AddListener(MailListener);
            WkScheduler<IWkTelephony>.Instance.AddListener(TelefonListener);

            // Power connection changes are registered through the OS adapter rather than through
            // WkScheduler.
            MobileMain.GetOsAdapter().GetPowerConnection().RegisterListener(PowerConnectionListener);

            // The CAN and automotive sensor listeners are registered only on the specific device
            // model, and only when the activity is not finishing.
            if (MobileMain.GetOsAdapter().DeviceModelName() == CWKLNG.NOWKT("A-317") && !MobileMain.GetOsAdapter().IsFinishing)
            {
                WkScheduler<IWkCANData>.Instance.AddListener(CANListener);
                WkScheduler<IWkAutomotiveGenSensorData>.Instance.AddListener(AutomotiveGenSensorListener);

                // After 20000 ms, initial is set to false and AutomotiveGenSensorListener is
                // called once with null, so the listener runs at least once even without sensor
                // data.
                new WkRetardEventHandler(20000,
                    (object s, EventArgs r) =>
                    {
                        initial = false;
                        AutomotiveGenSensorListener(null);
                    }
                );                
            }

            // Layout updates resume from RootElement once every element has been added.
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("PrabordDlg.ResumePageLayout"));
            ResumePageLayout(RootElement);

            //loesche alte Nachrichten
            TourenUtils.DeleteAlteNachrichten();

            //loesche alte Stammdaten
            PrabordDB.Instance.LoescheAlteStammDatenExportDateien();


            // When the activity is finishing the method stops here. The message and master-data
            // cleanup above has already run, but the indicator is not brought to front and Epilog
            // is not called.
            if (MobileMain.GetOsAdapter().IsFinishing)
                return;

            // The indicator is raised above the body elements that were added after the header.
            if (ExistsElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")))
                this.GetElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")).BringtoFront();

            // The tour-request setting is read again here for Epilog, separately from the earlier
            // menu check.
            String strTourenAnfordern = TourenUtils.GetIniValueTourenAnfordern();

            // Epilog runs at once if the language is loaded or the configured language equals the
            // current one. Otherwise the HTML is stored and LoadLNGandRefreshPage runs after 500
            // ms.
            if (m_LanguageIsLoaded)
            {
                Epilog(strTourenAnfordern, strMessageHtml);
            }
            else
            {
                if (WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"),
                    CWKLNG.STANDARD) == CWKLNG.m_CurrentLanguage) //Standard-Sprache wird nur im Cache "gehalten"
                {
                    Epilog(strTourenAnfordern, strMessageHtml);
                }
                else
                {
                    // m_strHtmlCode takes the HTML that Epilog would otherwise have received, so
                    // it is kept in a field past the end of this method.
                    m_strHtmlCode = strMessageHtml;
                    new WkRetardEventHandler(500, (Object objSender, EventArgs oArgs) =>
                    {
                        LoadLNGandRefreshPage();
                    });
                }
            }
        }


        #endregion
	}
}
