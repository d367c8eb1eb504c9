using System;
using System.IO;
using System.IO.Compression;
using System.Data;
using System.Text;
using System.Collections;

using JalreRio;

using Interfaces;
using DialogUtilities;
using PageBase;

namespace BusinessLogik {
/// <summary>
/// Rollenauswahl, Login oder Telemetrieauswahl Fahrzeug
/// Daten werden per SQL aus der DB geholt
/// </summary>
public partial class CAnmeldung : PrabordBasePage, IWkModalDlg {
    /// <summary>
    /// Login flow selector read in InitializeData from position 2 of the INI entry
    /// GasRueckerfassen. Values 8 and 9 give personnel-number entry, 10 gives password login with
    /// separate driver and co-driver entry, 11 shows number plus plate on the vehicle choosers, and
    /// 0 skips all checklists in Checkliste. It stays 0 on the role page, because InitializeData is
    /// not run there.
    /// </summary>
    private int m_iGasRueckerfassung;
    /// <summary>
    /// True whenever m_iGasRueckerfassung is above 0. It disables the trailer chooser and the
    /// trailer-remove button, lets vehicle selection use the list dialog, and makes scanned codes
    /// go into the number edit box instead of the person fields.
    /// </summary>
    private bool m_bGasRueckerfassen = false;
    /// <summary>
    /// Only set when m_bGasRueckerfassen holds and the INI entry AhMwTauschAnmeldung is 1. Truck
    /// and trailer numbers are then held swapped in this instance, so every path that hands them to
    /// a new instance or writes them to setup swaps them back first.
    /// </summary>
    private bool m_bTruckTrailerTauschen = false;

    /// <summary>
    /// Role-selection page flag. When true, the constructor skips InitializeData and InitializePage
    /// shows only the role choosers.
    /// </summary>
    private bool m_bRollenAuswahl = false;
    /// <summary>
    /// Selects the vehicle list page (dialog 52) in InitializePage. Several handlers set it from
    /// the telemetry state before calling RefreshDialog.
    /// </summary>
    private bool m_bServiceFahrzeugListe = false;
    /// <summary>
    /// In mode 10, true while the entry field and the checks apply to the co-driver instead of the
    /// driver. OnCancel resets it to leave co-driver entry.
    /// </summary>
    private bool m_bGas10EingabeBeifahrer = false;

    /// <summary>
    /// Lets KeinFahrerInListe offer a master-data request only once per instance. RefreshDialog
    /// does not pass it on, so a rebuilt page can ask again.
    /// </summary>
    private bool m_bStammdatenAngefordert = false;

    /// <summary>
    /// Completion callback stored by DoModalNotBlocking and copied to each replacement instance.
    /// Closing paths invoke it with OK or Cancel; when it is null, they show an error and fall back
    /// to ReturnToParent.
    /// </summary>
    private IWkModalDlgEventHandler m_ModalEvent = null;

    /// <summary>
    /// Last known odometer reading. The telemetry login page shows it in IDC_KM when it is above 0,
    /// and a vehicle tapped in the list can replace it.
    /// </summary>
    private double m_dOdometerKM;

    /// <summary>
    /// Driver number and display name. A name equal to the number is treated as an unknown person
    /// (see OnChangeFahrerNr and OnOk), because GetPersonNameVorname then hands back its input.
    /// </summary>
    private string m_strFahrerNr = null;
    private string m_strFahrerName = null;

    /// <summary>
    /// Co-driver number and name, resolved the same way as the driver's.
    /// </summary>
    private string m_strBeifahrerNr = null;
    private string m_strBeifahrerName = null;

    /// <summary>
    /// Truck number and its display label (plate or number). m_strTruckExtNr holds the external
    /// number of the row tapped in the vehicle list.
    /// </summary>
    private string m_strTruckNr = null;
    private string m_strTruckBezeichnung = null;
    private string m_strTruckExtNr = null;
    /// <summary>
    /// From vehicle master data: 0 opens the CTrailerAuswahl list in OnAuswahlTruck, 1 or 2 opens
    /// free-text entry, and any other value makes the chooser do nothing.
    /// </summary>
    private int m_iTruckEigenFremd;

    /// <summary>
    /// Trailer counterparts of the truck fields. m_iTrailerEigenFremd picks list or free-text entry
    /// in OnAuswahlTrailer the same way.
    /// </summary>
    private string m_strTrailerNr = null;
    private string m_strTrailerBezeichnung = null;
    private int m_iTrailerEigenFremd;

    /// <summary>
    /// True when the login reactivates a tour. It keeps the trailer chooser available for some
    /// Firma values and is passed unchanged to every replacement instance.
    /// </summary>
    private bool m_bTourActivation = false;

    /// <summary>
    /// Layout mode. 0 is the normal form. 1 uses choosers plus an "add co-driver" menu entry. 2
    /// additionally shows the co-driver chooser. ShowDialog sets 1 for one Firma value, and
    /// InitFahrerBeifahrer raises it to 2 when a co-driver is already known.
    /// </summary>
    private int m_iModusFahrerBeifahrer = 0;

    /// <summary>
    /// Vehicle list state. m_OriginalData holds every vehicle row, m_ActualData feeds the adapter,
    /// and m_FazListAdapter and m_FazListView are refreshed after each search.
    /// </summary>
    private WkArray<System.Data.DataRow> m_ActualData = null;
    private IWkListAdapter<System.Data.DataRow> m_FazListAdapter = null;
    private IWkGrafikElement m_FazListView = null;
    private JalreRio.WkDataTable m_OriginalData = null;
    /// <summary>
    /// Looked up by plate in OnClickTableDlg52. The null-conditional check treats a null table as
    /// "no entry", so driver and odometer are then left unchanged.
    /// </summary>
    private Hashtable FzVerfuegbar = null;
    /// <summary>
    /// Static, so it outlives RefreshDialog and the next tap can reset the highlight of the row
    /// marked on an earlier instance.
    /// </summary>
    private static IWkTableRowWrapper m_CurrentRow = null;
    /// <summary>
    /// Last search text. OnSearchTextChanged uses it to detect a cleared field and rebuild the full
    /// list.
    /// </summary>
    private string m_StrTextWatcherBuffer = null;

    // --------------------------------------------------------------------------
    public static IWkModalDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent) {
        // A tour status above 0 counts as tour activation; otherwise the three-argument overload
        // runs with false.
        if (TourenUtils.GetTourStat(CBcSetup.Instance.m_strTourID) > 0)
            return ShowDialog(grafikAdapter, parent, true);

        return ShowDialog(grafikAdapter, parent, false);
    } //ShowDialog

    // --------------------------------------------------------------------------
    public static IWkModalDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool tourActivation) {
        // Telemetry data exist but no plate is chosen yet. The login then opens on the vehicle
        // list (bServiceFahrzeugListe) with the non-scroll layout.
        bool bTelemetryAction = TourenUtils.DatenAusTelemetrieVorhanden() && string.IsNullOrEmpty(ThreadData.Instance.m_strFazKennzeichen);

        // Mode 1 (choosers with "add co-driver") applies only for one specific Firma value; every
        // other value keeps mode 0.
        int iModusFahrerBeifahrer = 0;
        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"),CWKLNG.NOWKT("Firma"),CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO"))
            iModusFahrerBeifahrer = 1;

        //Dlg Auswahl Rolle
        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahreranmeldung"),CWKLNG.NOWKT("Rollenauswahl"),CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0"))
            if (CBcSetup.Instance.m_iRolle == -1)
                return new CAnmeldung(true, grafikAdapter, parent, true, "", "", "", "", tourActivation, false, bTelemetryAction, 0, -1, iModusFahrerBeifahrer);

        //Dlg Anmeldung
        return new CAnmeldung(!bTelemetryAction, grafikAdapter, parent, false, "", "", "", "", tourActivation, false, bTelemetryAction, 0, -1, iModusFahrerBeifahrer);
    } // ShowDialog

    /// <summary>
    /// -1 means no manual odometer has been entered. FahrzeugWechsel stores a real value,
    /// Checkliste mode 8 checks it, and TruckTauschenSetupAktualisieren writes it only when it is
    /// above -1.
    /// </summary>
    private double m_dFahrzeugWechsel_KmStandManuell = -1;

    // --------------------------------------------------------------------------
    // Parameter entsprechend der Buttonbelegnung (Strings, die in der CBcSestup-Klasse nachgeschaut werden):
    // ScrollLayout             : Auswahl Layout Einchecken Fahrer (falls true) oder Vorlader (falls false)
    // bRollenAuswahl           : falls true, nur Auswahl der Rolle des Anmeldenden (Fahrer, Vorlader, Entlader)
    // strFahrerNr              : (Parameter wird an die Anmelde-Seite durchgereicht) -> wird von CBcSetup.m_sFahrer geliefer
    // strBeifahrerNr           : (Parameter wird an die Anmelde-Seite durchgereicht) -> wird von CBcSetup.m_sBeifahrer geliefert
    // strTruckNr               : (Parameter wird an die Anmelde-Seite durchgereicht) -> wird von CBcSetup.m_sFahrzeug geliefert
    // strTrailerNr             : (Parameter wird an die Anmelde-Seite durchgereicht) -> wird von CBcSetup.m_sTrailer geliefert
    // tourActivation           : entweder false oder true (wird nur auf _true_ gesetzt, falls im UI die Tour-(Neu-)Aktivierung angestossen wird)
    // bGas10EingabeBeifahrer   : nur für DB_GASRUECKERF -> GAS_RUECK_ERF_ABLAUF==10 !
    // bServiceFahrzeugListe    : false, falls im UI der Button "Manuelle Eingabe" ausgelöst wird, ansonsten true
    // dOdometerKM              : letzter bekannter KM-Stand
    // iModusFahrerBeifahrer    : 0, 1 oder 2
    private CAnmeldung
          (bool ScrollLayout, IWkGrafik grafikAdapter, IWkBasicDialog parent, bool bRollenAuswahl, string strFahrerNr, string strBeifahrerNr, string strTruckNr, string strTrailerNr
          , bool tourActivation, bool bGas10EingabeBeifahrer, bool bServiceFahrzeugListe, double dOdometerKM, double dFahrzeugWechsel_KmStandManuell, int iModusFahrerBeifahrer) : base(50, grafikAdapter, parent, ScrollLayout)
    {
        // Parameters are copied into fields before InitializeData and InitializePage run, because
        // both read them; empty strings here mean "take the default from setup or tour".
        m_bTourActivation = tourActivation;
        m_strFahrerNr = strFahrerNr;
        m_strBeifahrerNr = strBeifahrerNr;
        m_iModusFahrerBeifahrer = iModusFahrerBeifahrer;
        m_strTruckNr = strTruckNr;
        m_strTrailerNr = strTrailerNr;

        m_bServiceFahrzeugListe = bServiceFahrzeugListe;
        m_dOdometerKM = dOdometerKM;
        m_bGas10EingabeBeifahrer = bGas10EingabeBeifahrer;

        m_dFahrzeugWechsel_KmStandManuell = dFahrzeugWechsel_KmStandManuell;

        // InitializeData must run before InitializePage, since the page shows names and labels it
        // resolves. The role page needs none of that and skips it.
        m_bRollenAuswahl = bRollenAuswahl;
        if (!m_bRollenAuswahl)
            InitializeData();
        
        InitializePage();
    } // CAnmeldung

    // --------------------------------------------------------------------------
    private void InitializeData() {
        // wird von der ini-Datei gelesen
        m_iGasRueckerfassung = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")));
        // Any nonzero flow enables the GasRueckerfassen behaviour; swapping truck and trailer
        // additionally needs AhMwTauschAnmeldung == 1.
        if (m_iGasRueckerfassung > 0) {
            m_bGasRueckerfassen = true;
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("AhMwTauschAnmeldung"),0) == 1)
                m_bTruckTrailerTauschen = true;
        }

        // InitTruck must run before InitTrailer, because the Firma fallback in InitTrailer copies
        // m_iTruckEigenFremd.
        InitFahrerBeifahrer();
        InitTruck();
        InitTrailer();

        // swap from server!
        if (m_bTruckTrailerTauschen) {
            // Only numbers and labels are swapped; the EigenFremd values stay with their original
            // vehicles. Example: setup truck T1 (label P1) and trailer A1 (label Q1) give
            // m_strTruckNr = A1 and m_strTruckBezeichnung = Q1 on the page.
            string strTemp = m_strTruckNr;
            m_strTruckNr = m_strTrailerNr;
            m_strTrailerNr = strTemp;

            strTemp = m_strTruckBezeichnung;
            m_strTruckBezeichnung = m_strTrailerBezeichnung;
            m_strTrailerBezeichnung = strTemp;
        }
    } // InitializeData

    // --------------------------------------------------------------------------
    private void InitFahrerBeifahrer() {
        // An empty passed number falls back to the stored setup driver; the name lookup runs
        // either way, even for an empty number.
        if (string.IsNullOrEmpty(m_strFahrerNr))
            m_strFahrerNr = CBcSetup.Instance.m_strFahrer;
        m_strFahrerName = TourenUtils.GetPersonNameVorname(m_strFahrerNr, false);

        if (string.IsNullOrEmpty(m_strBeifahrerNr))
            m_strBeifahrerNr = CBcSetup.Instance.m_strBeifahrer;
        m_strBeifahrerName = TourenUtils.GetPersonNameVorname(m_strBeifahrerNr, false);

        // A known co-driver moves mode 1 to mode 2, so the co-driver chooser is shown right away.
        if (m_iModusFahrerBeifahrer == 1 && !string.IsNullOrEmpty(m_strBeifahrerNr))
            m_iModusFahrerBeifahrer = 2;
    }

    // --------------------------------------------------------------------------
    // check if current vehicle is at least available, take it otherwise!
    private void InitTruck() {
        // Truck number order: parameter, then CBcSetup.m_strFahrzeug, then the truck assigned to
        // the current tour. The label comes from vehicle master data, else from tour data when the
        // number matches the tour's truck, else from the number itself.
        FAHRZEUG_DATEN fahrzeug_daten = new FAHRZEUG_DATEN();
        DB_TOUR_FAZ_TRAILER_DATEN tourFazTrailerDaten = null;
        // Tour vehicle data are read only when a tour ID exists; otherwise the tour fallbacks
        // below are skipped.
        if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID)) {
            tourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
            TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, tourFazTrailerDaten);
        }

        if (string.IsNullOrEmpty(m_strTruckNr))
            m_strTruckNr = CBcSetup.Instance.m_strFahrzeug;

        // use last vehicle!
        if (string.IsNullOrEmpty(m_strTruckNr)) {
            if (tourFazTrailerDaten != null) {
                m_strTruckNr = tourFazTrailerDaten.strFazNummer;
                m_strTruckBezeichnung = tourFazTrailerDaten.strFazKennzeichen;
            }
        }
        // valid vehicle?
        else {
            // GetFahrzeugDaten fills fahrzeug_daten and reports success; on failure the label
            // stays empty, so the fallbacks below apply.
            if (TourenUtils.GetFahrzeugDaten(m_strTruckNr, fahrzeug_daten))
                m_strTruckBezeichnung = fahrzeug_daten.strKennzeichen;
        }

        if (string.IsNullOrEmpty(m_strTruckBezeichnung) && tourFazTrailerDaten != null && m_strTruckNr == tourFazTrailerDaten.strFazNummer)
            m_strTruckBezeichnung = tourFazTrailerDaten.strFazKennzeichen;

        // use vehicle nr as label
        if (string.IsNullOrEmpty(m_strTruckBezeichnung))
            m_strTruckBezeichnung = m_strTruckNr;

        // get current data to set proper icons/corp/group colors
        if (TourenUtils.GetFahrzeugDaten(m_strTruckNr, fahrzeug_daten))
            m_iTruckEigenFremd = fahrzeug_daten.iEigenFremd;
        else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            m_iTruckEigenFremd = 1;
    } // InitTruck

    // --------------------------------------------------------------------------
    private void InitTrailer() {
        // Same resolution order as InitTruck, using CBcSetup.m_strTrailer and the tour's trailer
        // fields.
        TRAILER_DATEN trailer_daten = new TRAILER_DATEN();
        DB_TOUR_FAZ_TRAILER_DATEN tourFazTrailerDaten = null;
        if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID)) {
            tourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
            TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, tourFazTrailerDaten);
        }

        if (string.IsNullOrEmpty(m_strTrailerNr))
            m_strTrailerNr = CBcSetup.Instance.m_strTrailer;

        // use last trailer!
        if (string.IsNullOrEmpty(m_strTrailerNr)) {
            if (tourFazTrailerDaten != null) {
                m_strTrailerNr = tourFazTrailerDaten.strTrailerNummer;
                m_strTrailerBezeichnung = tourFazTrailerDaten.strTrailerKennzeichen;
            }
        }
        // valid trailer?
        else {
            if (TourenUtils.GetTrailerDaten(m_strTrailerNr, trailer_daten))
                m_strTrailerBezeichnung = trailer_daten.strKennzeichen;
        }

        if (string.IsNullOrEmpty(m_strTrailerBezeichnung) && tourFazTrailerDaten != null && m_strTrailerNr == tourFazTrailerDaten.strTrailerNummer)
            m_strTrailerBezeichnung = tourFazTrailerDaten.strTrailerKennzeichen;

        // use trailer nr as label
        if (string.IsNullOrEmpty(m_strTrailerBezeichnung))
            m_strTrailerBezeichnung = m_strTrailerNr;

        // get current data to set proper icons/corp/group colors
        if (TourenUtils.GetTrailerDaten(m_strTrailerNr, trailer_daten))
            m_iTrailerEigenFremd = trailer_daten.iEigenFremd;
        else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            m_iTrailerEigenFremd = m_iTruckEigenFremd;
    } // InitTrailer

    // --------------------------------------------------------------------------
    public override void OnReturnToMe() {
        // Stops a signal tone that may still be playing when a child dialog returns to this page.
        StopSignalton();
    } // OnReturnToMe

    // --------------------------------------------------------------------------
    public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter) {
        // Does not block: it stores the handler and returns at once. The result arrives later
        // through m_ModalEvent from OnCancel, OnOk, RefreshDialog or
        // TruckTauschenSetupAktualisieren.
        m_ModalEvent = weiter;
        return this;
    } // DoModalNotBlocking

    // --------------------------------------------------------------------------
    // Seite aufbauen
    public override void InitializePage() {
        // Page choice order: role selection, vehicle list, telemetry login data, then the normal
        // form. The first three return early.
        StopSignalton();

        bool bXForm = WkEnvironment.Instance.IsXForm;

        if (m_bRollenAuswahl) {
            // Dialog number 51 marks the role page; the list page and telemetry page set 52 and 53
            // in their own builders.
            m_DialogNummer = 51;

            InitializePage_Rollenauswahl();
            return;
        }

        if (m_bServiceFahrzeugListe) {
            InitializePage_ServiceFahrzeugListe();
            return;
        }

        // Anmeldung nach Telemetrie die bislang noch nicht angemeldet ist
        if (TourenUtils.DatenAusTelemetrieVorhanden()) {
            // After telemetry is received, the login-data page appears until both the dialog's
            // driver number and ThreadData's Fahrer1ID are set; OnAnmeldung sets both.
            if (string.IsNullOrEmpty(m_strFahrerNr) || string.IsNullOrEmpty(ThreadData.Instance.m_strFahrer1ID)) {
                InitializePage_Anmeldedaten();
                return;
            }
        }

        // The back button is disabled when FahrerAnmeldeDialog forces a login and no driver is
        // stored. When the page was opened from the tour overview actions, back is allowed only in
        // flow 11.
        if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnmeldeDialog"), 0) == 1 && string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
            DisableBackButton();
        else if (m_Parent is CDialogTourenUebersichtActions) {
            if (m_iGasRueckerfassung != 11)
                DisableBackButton();
            else
                EnableBackButtonWithoutMessage();
        }
        else
            EnableBackButtonWithoutMessage();

        SetDefaultOrientationMode();

        // Kopfzeile
        string strHead = LNG.DE(CWKLNG.WKT_(18664));
        // Reads the INI entry directly with GetInt instead of using m_iGasRueckerfassung; value 10
        // replaces the title with "Login".
        if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10) {
            strHead = CWKLNG.NOWKT("Login");
        }
        SetTitel(strHead);

        // Add top buttons
        if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Services"), CWKLNG.NOWKT("FahrerID"), 0) > 0)
            AddTopButton(LNG.DE(CWKLNG.WKT_(62143)), new WkEventHandler(delegate(object s, EventArgs r) {
                // Switching to the vehicle list drops the manual-telemetry context and the chosen
                // plate, so the list page starts without a preselected vehicle.
                ThreadData.Instance.SetKontextTelemetrieManuell(false);
                ThreadData.Instance.m_strFazKennzeichen = string.Empty;
                m_bServiceFahrzeugListe = true;
                RefreshDialog();
            }));

        // The emphasized top button starts OnOk, the entry to validation and the checklist chain.
        AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), emphasize: true);

        SetHeader();

        // Menuebar - von links nach rechts
        if ((!bXForm)) {
            // The status bar shows the stored role only when role selection is configured; roles
            // 0, 1 and 2 map to their texts, and other values leave the role part empty.
            string sTableColor = "";
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("Rollenauswahl"), CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0")) {
                string sRole = "";
                if (CBcSetup.Instance.m_iRolle == 0)
                    sRole = CWKLNG.WKT_(3940);
                else if (CBcSetup.Instance.m_iRolle == 1)
                    sRole = LNG.DE(CWKLNG.WKT_(82284));
                else if (CBcSetup.Instance.m_iRolle == 2)
                    sRole = LNG.DE(CWKLNG.WKT_(82285));
                sTableColor = CWKLNG.WKT_(31926) + CWKLNG.NOWKT(":") + CWKLNG.BL + sRole;
            }
            AddStatusBar(sTableColor, false);
        }

        // Swapping driver and co-driver is offered only when both are set and the flow is not 10,
        // which enters them one at a time.
        if (!string.IsNullOrEmpty(m_strFahrerNr) && !string.IsNullOrEmpty(m_strBeifahrerNr) && m_iGasRueckerfassung != 10) {
            // FahrerBeifahrerTausch
            AddMenueBarItem(PrabordIcons.IDI_OK, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(72989)), FahrerTausch);
            AddMenueBarSpace();
        }

        // Rollenauswahl
        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("Rollenauswahl"), CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0")) {
            AddMenueBarItem(PrabordIcons.IDI_FAHRER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(21002) + CWKLNG.BL + CWKLNG.WKT_(31926)), OnAuswahlRolle);
            AddMenueBarSpace();
        }

        // Buttons zum Austragen
        bool bExecuteJournalTabletFiller = true;
        // A driver stored in setup gets a logout entry with confirmation; a driver chosen only in
        // this dialog gets a plain remove entry.
        if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer)) {
            if (bExecuteJournalTabletFiller) AddMenueBarItem(PrabordIcons.IDI_OK, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(73130)), OnFahrerAbmelden);
            if (bExecuteJournalTabletFiller) AddMenueBarSpace();
        }
        else if (!string.IsNullOrEmpty(m_strFahrerNr)) {
            AddMenueBarItem(PrabordIcons.IDI_OK, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(29980)), OnFahrerEntfernen);
            AddMenueBarSpace();
        }
        // Same split for the co-driver. Mode 2 also offers removal with no co-driver chosen, which
        // hides the co-driver chooser again.
        if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strBeifahrer)) {
            AddMenueBarItem(PrabordIcons.IDI_OK, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(76578)), OnBeifahrerAbmelden);
            AddMenueBarSpace();
        }
        else if (!string.IsNullOrEmpty(m_strBeifahrerNr) || m_iModusFahrerBeifahrer == 2) {
            AddMenueBarItem(PrabordIcons.IDI_OK, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(29984)), OnBeifahrerEntfernen);
            AddMenueBarSpace();
        }

        // RessourcenWechsel defaults to 1, so the truck and trailer remove entries appear only
        // when the INI sets it to 0.
        int iRessourcenWechsel = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("RessourcenVerwaltung"), CWKLNG.NOWKT("RessourcenWechsel"), 1);
        // Truck removal is not offered for roles 1 and 2 or in flow 10; trailer removal needs the
        // driver role and no GasRueckerfassen flow.
        if (!string.IsNullOrEmpty(m_strTruckNr) && CBcSetup.Instance.m_iRolle != 1 && CBcSetup.Instance.m_iRolle != 2 && m_iGasRueckerfassung != 10 && iRessourcenWechsel == 0) {
            AddMenueBarItem(PrabordIcons.IDI_OK, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(68915)), OnTruckEntfernen);
            AddMenueBarSpace();
        }
        if (!string.IsNullOrEmpty(m_strTrailerNr) && TourenUtils.IstRolleFahrer(CBcSetup.Instance.m_iRolle) && !m_bGasRueckerfassen && iRessourcenWechsel == 0) {
            AddMenueBarItem(PrabordIcons.IDI_OK, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(29976)), OnTrailerEntfernen);
            AddMenueBarSpace();
        }

        if (m_iModusFahrerBeifahrer == 1 ) // "Beifahrer hinzufügen" wird links von den anderen Buttons positioniert  
            AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(96445)), OnBeifahrerEinblenden);

        // Sprache
        AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(73768)), OnSprache);
        // Infos
        AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(72990)), OnInfo);

        if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("StammdatenImport"), 0) == 1)
            AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(26196)), OnImportStammdaten);

        // Extras and exit are reachable only while no tour or no driver is set, so a logged-in
        // driver on a tour cannot leave through this menu.
        if (string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) || string.IsNullOrEmpty(m_strFahrerNr)) {
            AddMenueBarSpace();
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(22411)), OnExtras);
            AddMenueBarSpace();
            // Abbrechen
            AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(73074)), ExitOnClick);
        }

        // Edit boxes are narrower outside XForm; the truck and trailer choosers later reset props
        // to full width.
        WkElementProperties props;
        if (bXForm)
            props = EditTextProps(1);
        else
            props = EditTextProps(0.8);

        // Trenner zeichnen
        if (!bXForm) 
            AddLine(CWKLNG.NOWKT("L0"), BelowPreviousElement, NullWkEventHandler);

        // Scans are routed to OnProcessScanning, which fills driver, then co-driver, or writes
        // into the number box in the GasRueckerfassen flows.
        AddScanListener(OnProcessScanning);

        // Truck and trailer choosers are shown unless a rule below clears bMitTrailerAuswahl.
        // bMitBeifahrerAuswahl is later reused to enable or disable both vehicle choosers.
        bool bMitBeifahrerAuswahl = true;
        bool bMitTrailerAuswahl = true;

        if (!TourenUtils.IstRolleFahrer(CBcSetup.Instance.m_iRolle))
            bMitTrailerAuswahl = false;

        // For two Firma values the vehicle choosers are disabled, and they are hidden entirely
        // unless a tour is being activated.
        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("COOP@HOME") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("COOP-RETAIL")) {
            bMitBeifahrerAuswahl = false;
            if (!m_bTourActivation)
                bMitTrailerAuswahl = false;
        }

        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR") && !m_bTourActivation)
            bMitTrailerAuswahl = false;

        if (m_iGasRueckerfassung == 10)
            bMitTrailerAuswahl = false;

        if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0)
            bMitTrailerAuswahl = false;

        // Anmeldung mit Personalnummer
        if (m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 9) {
            string strFahrerName = m_strFahrerName;
            if (string.IsNullOrEmpty(strFahrerName))
                strFahrerName = CWKLNG.NOWKT("[") + LNG.DE(CWKLNG.WKT_(3940)) + CWKLNG.NOWKT("]");

            // The label sits to the right of a SCANNER_ANMELDUNG element when one exists;
            // otherwise it is placed below the previous element.
            if (ExistsElement(CWKLNG.NOWKT("SCANNER_ANMELDUNG")))
                AddLabel(CWKLNG.NOWKT("IDC_FAHRER_NAME_AKTUELL"), Place_at(Locate.Below, CWKLNG.NOWKT("L0"), Locate.RightOf, CWKLNG.NOWKT("SCANNER_ANMELDUNG")), CMDEPage.Size_WrapContent, strFahrerName+ CWKLNG.NOWKT("\n"), NullWkEventHandler);
            else
                AddLabel(CWKLNG.NOWKT("IDC_FAHRER_NAME_AKTUELL"), BelowPreviousElement, CMDEPage.Size_WrapContent, strFahrerName + CWKLNG.NOWKT("\n"), NullWkEventHandler);

            AddDrawable(CWKLNG.NOWKT("IDC_FAHRER"), BelowPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_FAHRER, NullWkEventHandler).Visible(true);

            props.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray));
            // OnChangeFahrerNr is registered for both handler slots, so the name label follows
            // every edit of the number.
            AddEditBox(CWKLNG.NOWKT("IDC_FAHRER_NAME"), LocateRightOfPreviousElement, props, m_strFahrerNr, new WkEventHandler(OnChangeFahrerNr, OnChangeFahrerNr));

            if (bMitTrailerAuswahl) {
                AddFiller(CWKLNG.NOWKT("F1"), BelowPreviousElement, 1);
                if ((!bXForm))
                    AddLine(CWKLNG.NOWKT("L3"), BelowPreviousElement, NullWkEventHandler);
            }

            GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")).DoFocus(0);
        }
        // PASSWORD-Anmeldung
        else if (m_iGasRueckerfassung == 10) {
            // Flow 10 shows one number box for whichever person m_bGas10EingabeBeifahrer selects,
            // with matching icon and placeholder, followed by a password field.
            string strFahrerName = "";
            string strFahrerNr = "";
            string sIcon = "";
            if (!m_bGas10EingabeBeifahrer) {
                sIcon = PrabordIcons.IDI_FAHRER;
                strFahrerNr = m_strFahrerNr;
                strFahrerName = m_strFahrerName;
                if (string.IsNullOrEmpty(strFahrerName))
                    strFahrerName = CWKLNG.NOWKT("[") + LNG.DE(CWKLNG.WKT_(3940)) + CWKLNG.NOWKT("]");
            }
            else {
                sIcon = PrabordIcons.IDI_BEIFAHRER;
                strFahrerNr = m_strBeifahrerNr;
                strFahrerName = m_strBeifahrerName;
                if (string.IsNullOrEmpty(strFahrerName))
                    strFahrerName = CWKLNG.NOWKT("[") + LNG.DE(CWKLNG.WKT_(3951)) + CWKLNG.NOWKT("]");
            }

            if (ExistsElement(CWKLNG.NOWKT("SCANNER_ANMELDUNG")))
                AddLabel(CWKLNG.NOWKT("IDC_FAHRER_NAME_AKTUELL"), Place_at(Locate.Below, CWKLNG.NOWKT("L0"), Locate.RightOf, CWKLNG.NOWKT("SCANNER_ANMELDUNG")), CMDEPage.Size_WrapContent, strFahrerName + CWKLNG.NOWKT("\n"), NullWkEventHandler);
            else
                AddLabel(CWKLNG.NOWKT("IDC_FAHRER_NAME_AKTUELL"), BelowPreviousElement, CMDEPage.Size_WrapContent, strFahrerName + CWKLNG.NOWKT("\n"), NullWkEventHandler);

            AddDrawable(CWKLNG.NOWKT("IDC_FAHRER"), BelowPreviousElement, DefaultIconCtrlSize, sIcon, NullWkEventHandler).Visible(true);
            props.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray));
            AddEditBox(CWKLNG.NOWKT("IDC_FAHRER_NAME"), LocateRightOfPreviousElement, props, strFahrerNr, new WkEventHandler(OnChangeFahrerNr, OnChangeFahrerNr));

            AddFiller(AutoID, BelowPreviousElement, 2);

            WkElementProperties PropsLabel = WkElementProperties.CreateSize(0.3);
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, CWKLNG.WKT_(14416) + CWKLNG.COLONBL, NullWkEventHandler);
            // Confirming the password field calls OnOk directly, the same as the top OK button.
            AddPassword(CWKLNG.NOWKT("IDC_PASSWORT"), LocateRightOfPreviousElement, PropsLabel, "", new WkEventHandler(OnOk));

            GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")).DoFocus(0);
        }
        else {
            // Start mit der Rolle
            string strLabel;
            // Default layout: the chooser label depends on the stored role, and one Firma value
            // adds an RFID marker to the driver chooser.
            if (TourenUtils.IstRolleFahrer(CBcSetup.Instance.m_iRolle))
                strLabel = LNG.DE(CWKLNG.WKT_(72992));  // "Fahrer:"
            else
                strLabel = LNG.DE(CWKLNG.WKT_(6578));   // "Vorlader:"

            string Token = null;
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO"))
                Token = PrabordIcons.IDI_RFID_DARK; 
            
            IWkGrafikElement chooserPrev = AddChooser(CWKLNG.NOWKT("IDC_FAHRER_NAME"), strLabel, m_strFahrerName + CWKLNG.BL, PrabordIcons.IDI_FAHRER, Token, new WkEventHandler(OnAuswahlFahrer), WkChooserStyle.ASSISTED);
            // Modes 1 and 2 end the layout here, so no truck or trailer chooser is added; mode 2
            // also shows the co-driver chooser.
            if (m_iModusFahrerBeifahrer > 0) {
                if (m_iModusFahrerBeifahrer == 2) {
                    // mit Beifahrer
                    AddFiller(AutoID, BelowPreviousElement, WkElementProperties.CreateSizePx(1, 5)).Visible(false);
                    AddChooser(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME"), LNG.DE(CWKLNG.WKT_(72993)), m_strBeifahrerName + CWKLNG.BL, PrabordIcons.IDI_BEIFAHRER, PrabordIcons.IDI_RFID_DARK, new WkEventHandler(OnAuswahlBeifahrer), WkChooserStyle.ASSISTED);
                }
                ResumePageLayout(RootElement);
                StopSignalton();
                return;
            }

            // Auswahl Beifahrer nur für die Rolle Fahrer
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("AuswahlBeifahrer"), 1) == 1) {
                if (TourenUtils.IstRolleFahrer(CBcSetup.Instance.m_iRolle)) {
                    AddChooser(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME"), BelowPreviousElement, props, m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEIFAHRER), m_strBeifahrerName + CWKLNG.BL, LNG.DE(CWKLNG.WKT_(72993)), new WkEventHandler(OnAuswahlBeifahrer));
                    if ((!bXForm)) {
                        AddLine(CWKLNG.NOWKT("L2"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")), NullWkEventHandler);
                        AddFiller(CWKLNG.NOWKT("F2"), Place_at(Locate.Below, chooserPrev), WkElementProperties.CreateSizePx(1, (int)((DefaultIconCtrlSize.height / 2.5)))).Visible(false);
                    }

                    if ((!bXForm)) {
                        if (bMitTrailerAuswahl) {
                            AddFiller(CWKLNG.NOWKT("F3"), Place_at(Locate.Below, CWKLNG.NOWKT("L2")), 2);
                            AddLine(CWKLNG.NOWKT("L3"), Place_at(Locate.Below, CWKLNG.NOWKT("F3")), NullWkEventHandler);
                        }
                    }
                }
            }
        }

        // Vehicle choosers show the resolved labels. Flow 11 shows number and label joined by
        // CWKLNG.SLASH, e.g. number 17 with label P1 gives 17, separator, P1; a missing label
        // leaves just the number.
        if (bMitTrailerAuswahl) {
            string strTruckBezeichnung = m_strTruckBezeichnung;
            string strTrailerBezeichnung = m_strTrailerBezeichnung;

            // Nummer und Kennzeichen anzeigen
            if (m_iGasRueckerfassung == 11) {
                strTruckBezeichnung = m_strTruckNr;
                if (!string.IsNullOrEmpty(m_strTruckBezeichnung))
                    strTruckBezeichnung = strTruckBezeichnung + CWKLNG.SLASH + m_strTruckBezeichnung;
                strTrailerBezeichnung = m_strTrailerNr;
                if (!string.IsNullOrEmpty(m_strTrailerBezeichnung))
                    strTrailerBezeichnung = strTrailerBezeichnung + CWKLNG.SLASH + m_strTrailerBezeichnung;
            }

            props = EditTextProps(1);
            AddChooser(CWKLNG.NOWKT("IDC_TRUCK"), BelowPreviousElement, props, m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG), strTruckBezeichnung + CWKLNG.BL, LNG.DE(CWKLNG.WKT_(77825)), new WkEventHandler(OnAuswahlTruck));
            GetElement(CWKLNG.NOWKT("IDC_TRUCK")).SetEnabled(bMitBeifahrerAuswahl);

            if ((!bXForm)) {
                AddLine(CWKLNG.NOWKT("L4"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_TRUCK")), NullWkEventHandler);
                AddFiller(CWKLNG.NOWKT("F4"), Place_at(Locate.Below, CWKLNG.NOWKT("L4")), WkElementProperties.CreateSizePx(1, (int)((DefaultIconCtrlSize.height / 2.5)))).Visible(false);
            }

            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("AuswahlAnhaenger"), 1) == 1) {
                AddChooser(CWKLNG.NOWKT("IDC_TRAILER"), BelowPreviousElement, props, m_GrafikAdapter.GetImage(PrabordIcons.IDI_HAENGER), strTrailerBezeichnung + CWKLNG.BL, LNG.DE(CWKLNG.WKT_(69293)), new WkEventHandler(OnAuswahlTrailer));
                // In the GasRueckerfassen flows the trailer chooser is always disabled; otherwise
                // it follows the same enable rule as the truck.
                if (m_bGasRueckerfassen)
                    GetElement(CWKLNG.NOWKT("IDC_TRAILER")).SetEnabled(false);
                else
                    GetElement(CWKLNG.NOWKT("IDC_TRAILER")).SetEnabled(bMitBeifahrerAuswahl);

                if ((!bXForm))
                    AddLine(CWKLNG.NOWKT("L5"), Place_at(Locate.Below, CWKLNG.NOWKT("IDC_TRAILER")), NullWkEventHandler);
            }
        }

        ResumePageLayout(RootElement);
        StopSignalton();

        // In flow 10 with a driver already stored, a prompt asks who is logging in. With a tour,
        // the buttons are cancel, driver (checklist, then logout of the stored driver) and
        // co-driver. Without a tour, the driver button just stays on the page and the co-driver
        // button switches to co-driver entry.
        if (m_iGasRueckerfassung == 10 && !m_bGas10EingabeBeifahrer && !string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer)) {
            IWkMessageBox msgBox = m_GrafikAdapter.CreateMessageBox();
            string Body = CWKLNG.WKT_(85966) + CWKLNG.COLONBL + CWKLNG.BL + CWKLNG.WKT_(3940) + CWKLNG.NOWKT(" / ") + CWKLNG.WKT_(3951);
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) || TourenUtils.ExistTour() > 0) {
                msgBox.ShowMessageBox2(2/*ButtonLayout.Horizontal*/, Body, "", LNG.DE(CWKLNG.WKT_(19109)), delegate(Object s1, EventArgs r1) {
                    OnCancel(s1, r1);
                }, LNG.DE(CWKLNG.WKT_(3940)), delegate(Object s2, EventArgs r2) {
                    // Checklist action 17 must be released before the stored driver is logged out;
                    // if no checklist is configured for it, nothing happens.
                    int iAktion = 17;
                    if (CCheckListe.ShowCheckListe(iAktion)) {
                        CCheckListe.ShowDialog(m_GrafikAdapter, this, iAktion, ThreadData.Instance.m_nCurActivity.ToString(), true)
                            .DoModalNotBlocking(delegate(Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r) {
                                if (r.Status == Interfaces.WkModalDlgResult.CANCEL) {
                                    OnCancel(s2, r2);
                                }
                                else if (r.Status == Interfaces.WkModalDlgResult.OK) {
                                    // Logout on checklist OK: the test data reset, the cleared
                                    // setup field and records 211 and 215 are written before the
                                    // page is rebuilt without a driver.
                                    TourenUtils.UpdateTestdaten(CBcSetup.Instance.m_strFahrer, "");
                                    CBcSetup.Instance.m_strFahrer = "";
                                    m_strFahrerName = "";
                                    m_strFahrerNr = "";
                                    m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), m_strFahrerName);
                                    string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR = '{0}'"), CBcSetup.Instance.m_strFahrer);
                                    CBcSetup.Instance.WriteSetup(strSql);
                                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(ThreadData.Instance.m_nCurActivity, CWKLNG.WKT_(84154));
                                    RefreshDialog();
                                }
                            });
                    }
                }, LNG.DE(CWKLNG.WKT_(3951)), delegate(Object s3, EventArgs r3) {
                    // Switching to co-driver entry only flips the flag; the rebuilt page then
                    // shows the co-driver icon and number.
                    m_bGas10EingabeBeifahrer = true;
                    RefreshDialog();
                }
                );
            }
            else {
                msgBox.ShowMessageBox2(2/*ButtonLayout.Horizontal*/, strHead, Body, LNG.DE(CWKLNG.WKT_(3940)), delegate(Object s1, EventArgs r1) {
                }, LNG.DE(CWKLNG.WKT_(3951)), delegate(Object s2, EventArgs r2) {
                    m_bGas10EingabeBeifahrer = true;
                    RefreshDialog();
                }, null, delegate(Object s3, EventArgs r3) {
                }
                );
            }
        }
    } // InitializePage

    // --------------------------------------------------------------------------
    // Beifahrer einblenden
    public void OnBeifahrerEinblenden(object sender, EventArgs e) {
        m_iModusFahrerBeifahrer = 2; // Beifahrer wird immer angezeigt!
        RefreshDialog();
    } // OnBeifahrerEinblenden

    // --------------------------------------------------------------------------
    // Auswahl der Sprache
    public void OnSprache(object sender, EventArgs e) {
        CMDEPagePrabordLanguage.AuswahlSprache(m_GrafikAdapter, this);
    } // OnSprache

    // --------------------------------------------------------------------------
    // Aktuelle Nummer des Fahrers sofort umsetzen
    private void OnChangeFahrerNr(object sender, EventArgs args) {
        // GetPersonNameVorname hands back its input for unknown numbers, so an unknown number such
        // as "999" shows the bracketed driver placeholder instead.
        string strText = ((IWkTextWatcher)sender).s;
        string strName = TourenUtils.GetPersonNameVorname(strText, false);
        if (strName == strText)
            strName = CWKLNG.NOWKT("[") + LNG.DE(CWKLNG.WKT_(3940)) + CWKLNG.NOWKT("]");

        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME_AKTUELL")), strName + CWKLNG.NOWKT("\n"));
    } // OnChangeFahrerNr

    // --------------------------------------------------------------------------
    private void OnProcessScanning(CommonUtilities.IWkScanResult scanResult) {
        // Scans are ignored while another page is in front, because the scan listener stays
        // registered for this page.
        if (scanResult == null || !IamForeground())
            return;

        string strText = null;
        // The scanner mask decides whether the code is accepted. A rejected code gives a fail
        // sound and an error that includes the filtered text when there is any; closing the error
        // rebuilds the page.
        if (!WkScannerMaskFactory.Create().Filter(scanResult.Barcode, out strText)) {
            PrabordBasePage.GetSoundGenerator_SoundFail();

            string strMsg;
            if (string.IsNullOrEmpty(strText))
                strMsg = LNG.DE(CWKLNG.WKT_(73040));
            else
                strMsg = LNG.DE(CWKLNG.WKT_(73041)) + CWKLNG.COLONBL + strText;
            ShowError(strMsg, delegate(object s, EventArgs r) {
                RefreshDialog();
            });
            return;
        }

        // An accepted but empty result is ignored without any sound.
        if (string.IsNullOrEmpty(strText))
            return;

        // In the GasRueckerfassen flows the code only fills the number box; the name label changes
        // only when the lookup gives a non-empty result.
        if (m_bGasRueckerfassen) {
            m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), strText);
            string name = TourenUtils.GetPersonNameVorname(strText, false);
            if (!string.IsNullOrEmpty(name))
                m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME_AKTUELL")), name);
        }
        else {
            // A code that is already driver or co-driver is rejected with a fail sound and a
            // toast, so the same person cannot fill both roles.
            if (m_strFahrerNr == strText) {
                PrabordBasePage.GetSoundGenerator_SoundFail();
                ShowToast(LNG.DE(CWKLNG.WKT_(96446), m_strFahrerNr), false);
            }
            else if (m_strBeifahrerNr == strText) {
                PrabordBasePage.GetSoundGenerator_SoundFail();
                ShowToast(LNG.DE(CWKLNG.WKT_(96447), m_strBeifahrerNr), false);
            }
            else if (string.IsNullOrEmpty(m_strFahrerNr)) {
                m_strFahrerNr = strText;
                m_strFahrerName = TourenUtils.GetPersonNameVorname(strText, false);
                if (string.IsNullOrEmpty(m_strFahrerName)) {
                    MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail();
                    return;
                }

                // For one Firma value an unknown number (name equal to number) is rejected and the
                // driver field is cleared again.
                if (m_strFahrerName == m_strFahrerNr && WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) {
                    ShowError(LNG.DE(CWKLNG.WKT_(96448), m_strFahrerNr));
                    m_strFahrerNr = null;
                    MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail();
                    return;
                }

                m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), m_strFahrerName);
                MobileMain.GetOsAdapter().GetSoundGenerator().SoundOk();
                RefreshDialog();
            }
            else if (string.IsNullOrEmpty(m_strBeifahrerNr)) {
                // A second person is taken only in modes 0 and 2; in mode 1 the co-driver chooser
                // is hidden, so the scan is dropped silently.
                if (m_iModusFahrerBeifahrer == 0 || m_iModusFahrerBeifahrer == 2) {
                    m_strBeifahrerNr = strText;
                    m_strBeifahrerName = TourenUtils.GetPersonNameVorname(m_strBeifahrerNr, false);
                    if (string.IsNullOrEmpty(m_strBeifahrerName)) {
                        MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail();
                        return;
                    }
                    if (m_strBeifahrerName == m_strBeifahrerNr && WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) {
                        ShowError(LNG.DE(CWKLNG.WKT_(96448), m_strBeifahrerNr));
                        m_strBeifahrerNr = null;
                        MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail();
                        return;
                    }

                    // The chooser exists only in layouts that show a co-driver, hence the
                    // existence check before the update.
                    if (ExistsElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")))
                        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")), m_strBeifahrerName);
                    MobileMain.GetOsAdapter().GetSoundGenerator().SoundOk();
                    RefreshDialog();
                }
            }
        }
    } // OnProcessScanning

    // --------------------------------------------------------------------------
    public override void OnDestroy() {
        // Logs the page type when the page is destroyed.
        EventLog(LNG.DE(CWKLNG.WKT_(72971), GetType().ToString()));
    } // OnDestroy

    // --------------------------------------------------------------------------
    public override void OnCancel(object sender, EventArgs args) {
        // In flow 10, cancelling co-driver entry means "no co-driver": the flag is reset and the
        // chain continues with the last checklist step instead of closing the page.
        if (m_iGasRueckerfassung == 10 && m_bGas10EingabeBeifahrer) {
            m_bGas10EingabeBeifahrer = false;
            Checkliste_3(m_strFahrerNr);
            return;
        }

        // The telemetry vehicle listener is removed before closing, so updates stop reaching a
        // disposed page.
        WkScheduler<IWkVehicleContainer>.Instance.RemoveListener(this);

        // Without a stored callback the page reports an error and returns to its parent; otherwise
        // the caller receives Cancel.
        if (m_ModalEvent == null) {
            ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
            ReturnToParent(false);
        }
        else
            m_ModalEvent(this, WkModalDlgResult.Cancel);

        Dispose();
    } // OnCancel

    // --------------------------------------------------------------------------
    public void OnInfo(object sender, EventArgs args) {
        // Shows system information from TourenUtils under an info heading.
        ShowInformation(LNG.DE(CWKLNG.WKT_(72994)) + CWKLNG.NOWKT(":\n") + TourenUtils.GetSystemInfo());
    } // OnInfo

    // --------------------------------------------------------------------------
    public void OnImportStammdaten(object sender, EventArgs args) {
        // The import file is masterdata.txt in the application directory; a missing file only
        // shows an information message.
        string strImportFile = CWKLNG.NOWKT("masterdata.txt");

        strImportFile = WkEnvironment.Instance.GetApplicationDir() + strImportFile;
        if (WkFileUtils.Exists(strImportFile) == false) {
            string strTemp2 = string.Format(LNG.DE(CWKLNG.WKT_(75280)), strImportFile);
            ShowInformation(strTemp2);
            return;
        }

        string strFrage = CWKLNG.WKT_(26196) + CWKLNG.NOWKT("?") + CWKLNG.CRLF + CWKLNG.BRB + strImportFile + CWKLNG.BRE;
        ShowQuestion(strFrage, delegate(object s1, EventArgs e1) {

            // Resets the main dialog's HTML scroll position before the import can change what it
            // shows.
            if (WkSessionData.Instance.m_PrabordDlg != null)
                WkSessionData.Instance.m_PrabordDlg.m_htmlPosY = 0;

            PrabordDB.LogDBStatistik(CWKLNG.NOWKT("StammdatenImportieren-1"));

            IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
            string strWait = CWKLNG.WKT_(26196) + CWKLNG.NOWKT(" ...");
            cur.Start(strWait, 60, delegate(object s, EventArgs r) {
                try {
                    int count = 0;
                    char cDelim = '\t';
                    // Each line is "record type, tab, data". Example: "100<tab>A<tab>B" gives type
                    // 100 with data "A<tab>B" passed to NachrichtVerarbeiten. Lines without a tab
                    // are skipped and not counted.
                    using (StreamReader srStemm = new StreamReader(strImportFile)) {
                        string strDaten = srStemm.ReadLine();
                        while (strDaten != null) {
                            int iSatzArt = 0; // default wert
                            int pos = strDaten.IndexOf(cDelim);
                            if (pos >= 0) {
                                string strTemp = strDaten.Substring(0, pos);
                                strDaten = strDaten.Substring(pos + 1);
                                iSatzArt = WkUtil.ToInt(strTemp);

                                count++;
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(iSatzArt, strDaten, cDelim);
                                // The wait cursor text is updated every tenth processed record to
                                // limit UI updates.
                                if (count % 10 == 0)
                                    ((IWkHasSetText)cur).SetText(LNG.DE(CWKLNG.WKT_(73070), count));
                            }

                            strDaten = srStemm.ReadLine();
                        }
                        srStemm.Close();
                    }

                    // Setup is reread because imported records can change the stored setup values.
                    CBcSetup.Instance.ReadSetup();

                    cur.Cancel();
                    // The result message is posted to the UI thread, since this callback runs
                    // under the wait cursor; it differs for zero and non-zero record counts.
                    MobileMain.GetOsAdapter().RunOnUiThread(delegate {
                        if (count > 0)
                            ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)), CWKLNG.WKT_(95537), LNG.DE(CWKLNG.WKT_(22799)), null);
                        else
                            ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)), CWKLNG.WKT_(95538), LNG.DE(CWKLNG.WKT_(22799)), null);
                    });

                    PrabordDB.LogDBStatistik(CWKLNG.NOWKT("StammdatenImportieren-2"));
                }
                catch (Exception exc) {
                    cur.Cancel();
                    ShowMessageBoxFehler(LNG.DE(CWKLNG.WKT_(73073)), exc.ToString(), LNG.DE(CWKLNG.WKT_(22799)));
                }
            });
        }, delegate(object s2, EventArgs e2) {
        });
    } // OnImportStammdaten

    // --------------------------------------------------------------------------
    public override void RefreshDialog() {
        // Rebuilds the page. Without a parent the page is treated as finished and reports OK. With
        // a parent, a new instance is built from the current fields and this one is disposed.
        // Labels are not passed on and are recomputed from the numbers.
        WkScheduler<IWkVehicleContainer>.Instance.RemoveListener(this);
        if (m_Parent == null) {
            if (m_ModalEvent == null) {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
            }
            else {
                WkModalDlgResult Result = new WkModalDlgResult(WkModalDlgResult.OK);
                m_ModalEvent(this, Result);
            }
            Dispose();
        }
        else {
            // Swaps back to setup order, because the new instance's InitializeData swaps again.
            // Example: truck field A1 and trailer field T1 are passed as truck T1 and trailer A1,
            // and the new page shows A1 as truck once more.
            if (m_bTruckTrailerTauschen) {
                string strTemp = m_strTrailerNr;
                m_strTrailerNr = m_strTruckNr;
                m_strTruckNr = strTemp;
            }

            CAnmeldung anmeldung = new CAnmeldung(!m_bServiceFahrzeugListe, ((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_bRollenAuswahl, m_strFahrerNr, m_strBeifahrerNr, m_strTruckNr, m_strTrailerNr, m_bTourActivation, m_bGas10EingabeBeifahrer, m_bServiceFahrzeugListe, m_dOdometerKM, m_dFahrzeugWechsel_KmStandManuell, m_iModusFahrerBeifahrer);

            // The new instance takes over the caller's callback, so the final result still reaches
            // the original caller.
            anmeldung.m_ModalEvent = m_ModalEvent; // Auf diesen Event soll man zurueckspringen
            Dispose();
        }
    } //RefreshDialog

    // --------------------------------------------------------------------------
    public void OnFahrerAbmelden(object sender, EventArgs e) {
        ShowQuestion(
            LNG.DE(CWKLNG.WKT_(72995)) // "Fahrer wirklich abmelden?"
            , delegate(Object s, EventArgs r) {
                // Infomessage level 1 or higher shows the logout time before the logout is done.
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnAbmeldungInfomessage"), 0) >= 1) {
                    string strText = CWKLNG.WKT_(85276) + CWKLNG.COLONBL + COleDateTime.Current().ToString(CWKLNG.NOWKT("HH:mm")) + CWKLNG.BL + CWKLNG.WKT_(25385);
                    ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(73824)), strText, LNG.DE(CWKLNG.WKT_(37551)));
                }

                // Clearing the test data makes the next login repeat the fit-for-duty and
                // checklist tests.
                TourenUtils.UpdateTestdaten(CBcSetup.Instance.m_strFahrer, "");
                // Unless the Firma value matches or Infomessage is 2, the logout is only the field
                // reset plus record 211. Otherwise the logout action is reported first and
                // followed by a pause, so the server handles the 211 record before the activity
                // change.
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("SOLVONOR") && WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnAbmeldungInfomessage"), 0) != 2) {
                    FahrerEntfernen(true);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0); // Landeskennzeichennummer für Satzart 211 noch nicht behandelt
                }
                else {
                    int iAktionFahrerAbmeldung = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_FAHRER_ABMELDUNG"), 0); // TC: 700
                    WkSessionData.Instance.Set_VEHICLE_STATE(iAktionFahrerAbmeldung);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0); // Landeskennzeichennummer für Satzart 211 noch nicht behandelt
                    WkUtil.Sleep(1100); // Sekunden warten, damit der Server die Aktion nachvollziehen kann (der Satz 211 ist jederzeit verfügbar, von daher sollte der Server die Gelegenheit haben, VOR der Fahrer-Abmelde-Aktion den Satz zu behandeln)
                
                    // Fahrer wurde abgemeldet
                    FahrerEntfernen(true);

                    // Motor aus + im Home
                    ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nStillDefault;
                    // After logout the activity returns to the still default, which is both
                    // reported and written to setup.
                    WkSessionData.Instance.Set_VEHICLE_STATE(CBcSetup.Instance.m_nStillDefault); // Aktion "Bereit in Home" 
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0); // WKT -> Landeskennzeichennummer für Satzart 211 noch nicht behandelt

                    // Aktuelle Aktion in der ini-Datei ablegen
                    CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_AKTION = {0}"), ThreadData.Instance.m_nCurActivity));

                    // TimeStep ausloesen, um die neue Aktion(StayPut) frueher als eine Sekunde zu setzen.
                    IWkActivityChanged Activity = null;
                    // Scheduling a null activity triggers the activity step early instead of
                    // waiting for the next regular one.
                    WkScheduler<IWkActivityChanged>.Instance.ScheduleData(Activity);
                }

                ThreadData.Instance.SetKontextTelemetrieManuell(false);

                // anmeldung aus telemetrie
                m_bServiceFahrzeugListe = TourenUtils.DatenAusTelemetrieVorhanden() && string.IsNullOrEmpty(ThreadData.Instance.m_strFazKennzeichen);
                RefreshDialog();
            }
            , delegate(object s1, EventArgs r2) {
            });
    } // OnFahrerAbmelden

    // --------------------------------------------------------------------------
    // Fahrer entfernen
    public void FahrerEntfernen(bool bWriteSetup) {
        // Passing false resets the role to -1 in memory only; passing true persists the empty
        // driver and the current role. All calls shown pass true.
        ThreadData.Instance.SetKontextTelemetrieManuell(false);

        CBcSetup.Instance.m_strFahrer = "";
        if (!bWriteSetup)
            CBcSetup.Instance.m_iRolle = -1;
        
        m_strFahrerName = "";
        m_strFahrerNr = "";
        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), m_strFahrerName);
        if (bWriteSetup) {
            string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR = '{0}'"), CBcSetup.Instance.m_strFahrer);
            CBcSetup.Instance.WriteSetup(strSql);
            strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_ROLLE = {0}"), CBcSetup.Instance.m_iRolle);
            CBcSetup.Instance.WriteSetup(strSql);
        }
    } // FahrerEntfernen

    // --------------------------------------------------------------------------
    public void OnFahrerEntfernen(object sender, EventArgs e) {
        // Same reset as a confirmed logout but without a question, action reports or record 211.
        FahrerEntfernen(true);
        m_bServiceFahrzeugListe = TourenUtils.DatenAusTelemetrieVorhanden() && string.IsNullOrEmpty(ThreadData.Instance.m_strFazKennzeichen);
        RefreshDialog();
    } // OnFahrerEntfernen

    // --------------------------------------------------------------------------
    public void OnBeifahrerAbmelden(object sender, EventArgs e) {
        ShowQuestion(
            LNG.DE(CWKLNG.WKT_(72996)) // "Beifahrer wirklich abmelden?"
            , delegate(Object s, EventArgs r) {

                // The co-driver's test data are cleared, so the tests run again at the next login.
                TourenUtils.UpdateTestdaten(CBcSetup.Instance.m_strBeifahrer, "");
                
                CBcSetup.Instance.m_strBeifahrer = "";
                m_strBeifahrerName = "";
                m_strBeifahrerNr = "";
                if (ExistsElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")))
                    m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")), m_strBeifahrerName);
                string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_BEIFAHRER_NR = '{0}'"), CBcSetup.Instance.m_strBeifahrer);
                CBcSetup.Instance.WriteSetup(strSql);

                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0); // WKT -> Landeskennzeichennummer für Satzart 211 noch nicht behandelt

                RefreshDialog();
            }
            , delegate(object s1, EventArgs r2) {
            });
    } // OnBeifahrerAbmelden

    // --------------------------------------------------------------------------
    public void OnBeifahrerEntfernen(object sender, EventArgs e) {
        // Dialog-only removal: setup keeps any stored co-driver. Mode 2 drops back to 1, so the
        // co-driver chooser disappears and the "add co-driver" entry returns.
        m_strBeifahrerName = "";
        m_strBeifahrerNr = "";
        if (m_iModusFahrerBeifahrer == 2)
            m_iModusFahrerBeifahrer = 1;
        if (ExistsElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")))
            m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")), m_strBeifahrerName);
        RefreshDialog();
    } // OnBeifahrerEntfernen

    // --------------------------------------------------------------------------
    public void OnAuswahlFahrer(object sender, EventArgs e) {
        // Benutzerkennung statt (!) Auswahl aus Personalliste
        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) {
            // For one Firma value a typed user ID replaces the person list, and the chooser is
            // inert while a driver is set; removal must come first.
            if (!string.IsNullOrEmpty(m_strFahrerNr))
                return;

            CTextEingabe.ShowDialog(m_GrafikAdapter, this, CWKLNG.WKT_(96449), string.Empty, 1).DoModalNotBlocking(
                delegate(IWkModalDlg s, WkModalDlgResult r) {
                    if (r.Status == WkModalDlgResult.CANCEL) {
                        s.ReturnToParent(false);
                        return;
                    }

                    // Eingabe Benutzerkennung
                    CTextEingabe dlg = s as CTextEingabe;

                    if (r.Status == WkModalDlgResult.OK) {
                        string strEntry = dlg.m_strText;

                        if (string.IsNullOrEmpty(strEntry)) {
                            s.ReturnToParent(false);
                            return;
                        }

                        // The co-driver's number is refused here, so one person cannot hold both
                        // roles.
                        if (strEntry == m_strBeifahrerNr) {
                            ShowError(LNG.DE(CWKLNG.WKT_(97898)), delegate(object s1, EventArgs r1) { s.ReturnToParent(false); });
                            return;
                        }

                        string name = TourenUtils.GetPersonNameVorname(strEntry, false);
                        // A name equal to the input means the person is unknown, so the entry is
                        // rejected with the ID in the message.
                        if (strEntry == name) {
                            ShowError(LNG.DE(CWKLNG.WKT_(96450), strEntry) + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(96452)), delegate(object s1, EventArgs r1) { s.ReturnToParent(false); });
                            return;
                        }

                        m_strFahrerNr = strEntry;
                        m_strFahrerName = name;
                        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), m_strFahrerName);

                        // ReturnToParent(true) rebuilds this page, so the chosen driver shows up
                        // in the chooser.
                        s.ReturnToParent(true);
                    }
                });

            return;
        }

        // With no drivers in master data, the list would be empty; KeinFahrerInListe offers a
        // master-data request instead.
        if (TourenUtils.GetAnzFahrer() == 0) {
            KeinFahrerInListe();
            return;
        }

        // Result array: index 0 is the name, index 1 the number when present. Any non-null,
        // non-empty result rebuilds the page, even a cancelled one.
        CPersonAuswahl.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strFahrer).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
            if (r.Status == WkModalDlgResult.OK) {
                string[] strText = (string[])r.Value;
                if (strText == null)
                    return;
                if (strText.Length == 0)
                    return;

                m_strFahrerName = strText[0];
                m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), m_strFahrerName);
                if (strText.Length > 1)
                    m_strFahrerNr = strText[1];
            }
            RefreshDialog();
        });
    } // OnAuswahlFahrer

    // --------------------------------------------------------------------------
    // 1. Aktion für Fahrer-Checkliste
    // 2. Aktion für Fahrer-Checkliste
    // 3. Standard (eine "Tätigkeit" wird in Aktionen (SA401) definiert + 3 Checklisten-Buttons)
    public void FitForDuty(string strTourPosID) {
        // The name is taken from m_strFahrerNr before any dialog runs and is passed through the
        // whole chain, ending as the header text in TruckTauschenSetupAktualisieren.
        string strFahrerName = TourenUtils.GetPersonNameVorname(m_strFahrerNr, false);

        // Flows 8 and 9 show the fit-for-duty dialog when it is allowed for tour and driver; any
        // result other than OK stops the chain there.
        if (m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 9) {
            if (CFitForDutyDlg.ShowDialogAllowed(CBcSetup.Instance.m_strTourID, m_strFahrerNr)) {
                CFitForDutyDlg.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID, m_strFahrerNr).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
                    if (r.Status == WkModalDlgResult.OK) {
                        Checkliste(strFahrerName);
                    }
                });
            }
            else {
                Checkliste(strFahrerName);
            }
        }
        else if (m_iGasRueckerfassung == 10) {
            string strPersNr = "";
            if (!m_bGas10EingabeBeifahrer)
                strPersNr = m_strFahrerNr;
            else
                strPersNr = m_strBeifahrerNr;

            // Flow 10 shows the test only when position 7 of FitForDutyTest is not "0" and test
            // "1" is still allowed for that person. A failed release clears the person and
            // rebuilds the page.
            string strEnabled = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FitForDutyTest"), 7, 0, CWKLNG.NOWKT("0"));
            if (strEnabled != CWKLNG.NOWKT("0") && TourenUtils.IsTestAllowed(strPersNr, strTourPosID, CWKLNG.NOWKT("1"))) {
                CFitForDutyDlg.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID, strPersNr).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
                    if (((CFitForDutyDlg)s).m_iFreigabeStatus != 0)
                        Checkliste(strFahrerName);
                    else {
                        if (!m_bGas10EingabeBeifahrer) {
                            m_strFahrerNr = "";
                            m_strFahrerName = "";
                        }
                        else {
                            m_strBeifahrerNr = "";
                            m_strBeifahrerName = "";
                        }
                        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), m_strFahrerName);
                        RefreshDialog();
                    }
                });
            }
            else {
                Checkliste(strFahrerName);
            }
        }
        else
            Checkliste(strFahrerName);
    } // FitForDuty

    // --------------------------------------------------------------------------
    // Dieser Teil der Checkliste wurde aus FitForDuty ausgelagert.
    private void Checkliste(string strFahrerName) {
        // Flow 0 skips all checklists; flow 10 continues with its own three-step chain in
        // Checkliste_1.
        if (m_iGasRueckerfassung == 0) {
            TruckTauschenSetupAktualisieren(strFahrerName);
            return;
        }
        else if (m_iGasRueckerfassung == 10) {
            Checkliste_1(strFahrerName);
            return;
        }

        bool bShowCheckliste = true;
        // Flow 8 without manual odometer skips the tour-start checklist when the last one has no
        // valid date or the same day, and both driver and truck match the last login. Example: the
        // same driver and truck logging in again on the same day are not asked again.
        if (m_iGasRueckerfassung == 8 && !(m_dFahrzeugWechsel_KmStandManuell > -1)) {
            COleDateTime lastCheckliste = TourenUtils.GetDatumLetzteChecklisteTouStart(m_strFahrerNr);
            if (!COleDateTime.IsValid(lastCheckliste, WkUtil.DATETIME_2002) || COleDateTime.Current().GetDay() == lastCheckliste.GetDay())
                if (m_strFahrerNr == CBcSetup.Instance.m_strZuletztAngemeldeterFahrer)
                    if (m_strTruckNr == CBcSetup.Instance.m_strZuletztAngemeldetesFahrzeug)
                        bShowCheckliste = false;
        }

        if (bShowCheckliste) {
            if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOUR_START)) {
                int iTourStat = -1;
                if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                    iTourStat = TourenUtils.GetTourStat(CBcSetup.Instance.m_strTourID);
                // The checklist is skipped in flow 8 without a usable tour status (negative, 4 or
                // 5), and in flows 9 and 11 unless the status is 0. Example: flow 9 with status 2
                // goes straight to the setup update.
                if (m_iGasRueckerfassung != 8 || (iTourStat >= 0 && iTourStat != 4 && iTourStat != 5)) {
                    if (!(m_iGasRueckerfassung == 9 || m_iGasRueckerfassung == 11) || iTourStat == 0) {
                        // The setup driver is set to the new driver while the checklist runs, so
                        // the checklist is recorded for that person; it is restored in the
                        // callback.
                        string fahrerAkt = CBcSetup.Instance.m_strFahrer;
                        CBcSetup.Instance.m_strFahrer = m_strFahrerNr;
                        CCheckListe.ShowDialog(m_GrafikAdapter, this, CCheckListe.CHECKLISTE_TOUR_START, "", true).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {

                            // revert -> OnOk(...) will continue if passed
                            CBcSetup.Instance.m_strFahrer = fahrerAkt;

                            // Only a passed checklist records the date and continues; otherwise
                            // the page is rebuilt and the login is not saved.
                            if (r.Status == WkModalDlgResult.OK) {
                                TourenUtils.SetDatumLetzteChecklisteTouStart(m_strFahrerNr);
                                TruckTauschenSetupAktualisieren(strFahrerName);
                            } else
                                s.ReturnToParent(true);
                        });
                        // Returning here keeps the setup update below from also running before the
                        // checklist result is known.
                        return;
                    }
                }
            }
        }

        TruckTauschenSetupAktualisieren(strFahrerName);
    } // Checkliste

    // --------------------------------------------------------------------------
    // Aktion für Fahrer-Checkliste
    private void Checkliste_1(string strFahrerName) {
            // Step 1 of the flow 10 chain, for the person being entered. If test "2" is not
            // allowed, the chain skips to step 2.
            string strPersNr = m_strFahrerNr;
            if (m_bGas10EingabeBeifahrer)
                strPersNr = m_strBeifahrerNr;

            if (!TourenUtils.IsTestAllowed(strPersNr, CBcSetup.Instance.m_strTourPosID, CWKLNG.NOWKT("2"))) {
                Checkliste_2(strFahrerName);
                return;
            }

            // Taetigkeit_1 names the activity under which the checklist runs;
            // GetAktionCheckListenID maps it to the checklist's action ID.
            string strAktionId = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_1"), CWKLNG.NOWKT("0"));
            int iTAetigkeitFreieCheckliste = WkUtil.ToInt(strAktionId);
            int iAktionFahrerChecklisteKfz = TourenUtils.GetAktionCheckListenID(iTAetigkeitFreieCheckliste);

            if (CCheckListe.ShowCheckListe(iAktionFahrerChecklisteKfz)) {
                string strAktFahrerNr = CBcSetup.Instance.m_strFahrer;
                string strAktBeifahrerNr = CBcSetup.Instance.m_strBeifahrer;
                int iLastActivity = ThreadData.Instance.m_nCurActivity;

                // The vehicle state is switched to the checklist activity for the duration of the
                // checklist; the callback must revert it.
                SetTemp_Taetigkeit_Fahrer_Checkliste_1_2_3_SA401(iTAetigkeitFreieCheckliste, out iLastActivity, out strAktFahrerNr, out strAktBeifahrerNr);
                
                // Aktivität einfrieren (Fahrzeugwechsel / Trailerwechsel)
                ThreadData.Instance.m_bActivityIsLocked = true;

                CCheckListe.ShowDialog(m_GrafikAdapter, this, iAktionFahrerChecklisteKfz, strAktionId, false).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {

                    ThreadData.Instance.m_bActivityIsLocked = false;
                    RevertTemp_Taetigkeit_Fahrer_Checkliste_1_2_3_SA401(iLastActivity, strAktFahrerNr, strAktBeifahrerNr);

                    // A release marks test "2" as done and continues. Without release, the person
                    // is cleared and the page rebuilt, which ends this login attempt.
                    if (((CCheckListe)s).m_iFreigabeStatus != 0) {
                        TourenUtils.UpdateTestdaten(strPersNr, CWKLNG.NOWKT("2"));
                        Checkliste_2(strFahrerName);
                    } else {
                        if (!m_bGas10EingabeBeifahrer) {
                            m_strFahrerNr = "";
                            m_strFahrerName = "";
                        } else {
                            m_strBeifahrerNr = "";
                            m_strBeifahrerName = "";
                        }
                        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), m_strFahrerName);
                        RefreshDialog();
                    }
                });
            } else
                Checkliste_2(strFahrerName);
        } // Checkliste_1

    // --------------------------------------------------------------------------
    // Aktion für Fahrer-Checkliste
    private void Checkliste_2(string strFahrerName) {
        // Step 2, the same pattern as step 1 with test "3" and activity Taetigkeit_2; it continues
        // with the co-driver question.
        string strPersNr = m_strFahrerNr;
        if (m_bGas10EingabeBeifahrer)
            strPersNr = m_strBeifahrerNr;

        if (!TourenUtils.IsTestAllowed(strPersNr, CBcSetup.Instance.m_strTourPosID, CWKLNG.NOWKT("3"))) {
            BeiFahrerPruefen(strFahrerName);
            return;
        }

        string strAktionId = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_2"), CWKLNG.NOWKT("0"));
        int iTAetigkeitFreieCheckliste = WkUtil.ToInt(strAktionId);
        int iAktionFahrerChecklisteNeTa = TourenUtils.GetAktionCheckListenID(iTAetigkeitFreieCheckliste);

        if (CCheckListe.ShowCheckListe(iAktionFahrerChecklisteNeTa)) {
            string strAktFahrerNr = CBcSetup.Instance.m_strFahrer;
            string strAktBeifahrerNr = CBcSetup.Instance.m_strBeifahrer;
            int iLastActivity = ThreadData.Instance.m_nCurActivity;

            SetTemp_Taetigkeit_Fahrer_Checkliste_1_2_3_SA401(iTAetigkeitFreieCheckliste, out iLastActivity, out strAktFahrerNr, out strAktBeifahrerNr);
                
            // Aktivität einfrieren (Fahrzeugwechsel / Trailerwechsel)
            ThreadData.Instance.m_bActivityIsLocked = true;

            CCheckListe.ShowDialog(m_GrafikAdapter, this, iAktionFahrerChecklisteNeTa, strAktionId, false).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
                
                ThreadData.Instance.m_bActivityIsLocked = false;
                RevertTemp_Taetigkeit_Fahrer_Checkliste_1_2_3_SA401(iLastActivity, strAktFahrerNr, strAktBeifahrerNr);

                if (((CCheckListe)s).m_iFreigabeStatus != 0) {
                    TourenUtils.UpdateTestdaten(strPersNr, CWKLNG.NOWKT("3"));
                    BeiFahrerPruefen(strFahrerName);
                } else {
                    if (!m_bGas10EingabeBeifahrer) {
                        m_strFahrerNr = "";
                        m_strFahrerName = "";
                    } else {
                        m_strBeifahrerNr = "";
                        m_strBeifahrerName = "";
                    }
                    m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), m_strFahrerName);
                    RefreshDialog();
                }
            });
        } else
            BeiFahrerPruefen(strFahrerName);
    } // Checkliste_2

    // --------------------------------------------------------------------------
    // Beifahrer nachfragen, falls noch keiner angemeldet ist
    public void BeiFahrerPruefen(string strFahrerName) {
        // The question is skipped when co-driver entry is already active or a co-driver is stored.
        // Yes switches the page to co-driver entry; no continues with the last checklist.
        if (m_bGas10EingabeBeifahrer || !string.IsNullOrEmpty(CBcSetup.Instance.m_strBeifahrer)) {
            Checkliste_3(strFahrerName);
            return;
        }

        ShowQuestion(LNG.DE(CWKLNG.WKT_(85598)), delegate(object s, EventArgs r) {
            m_bGas10EingabeBeifahrer = true;
            RefreshDialog();
        }, delegate(object s1, EventArgs r1) {
            Checkliste_3(strFahrerName);
        });
    } // BeiFahrerPruefen

    // --------------------------------------------------------------------------
    // Aktion für Fahrer-Checkliste
    private void Checkliste_3(string strFahrerName) {
        // The last checklist runs only for the driver, only with a tour and only while test "4" is
        // allowed; otherwise the login is saved directly.
        if (m_bGas10EingabeBeifahrer || string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) || !TourenUtils.IsTestAllowed(m_strFahrerNr, CBcSetup.Instance.m_strTourPosID, CWKLNG.NOWKT("4"))) {
            TruckTauschenSetupAktualisieren(strFahrerName);
        }
        else {
            string strAktionId = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_3"), CWKLNG.NOWKT("0"));
            int iTAetigkeitFreieCheckliste = WkUtil.ToInt(strAktionId);
            int iAktionFahrerChecklisteNTFe = TourenUtils.GetAktionCheckListenID(iTAetigkeitFreieCheckliste);

            if (CCheckListe.ShowCheckListe(iAktionFahrerChecklisteNTFe)) {
                string strAktFahrerNr = CBcSetup.Instance.m_strFahrer;
                string strAktBeifahrerNr = CBcSetup.Instance.m_strBeifahrer;
                int iLastActivity = ThreadData.Instance.m_nCurActivity;

                SetTemp_Taetigkeit_Fahrer_Checkliste_1_2_3_SA401(iTAetigkeitFreieCheckliste, out iLastActivity, out strAktFahrerNr, out strAktBeifahrerNr);

                // Aktivität einfrieren (Fahrzeugwechsel / Trailerwechsel)
                ThreadData.Instance.m_bActivityIsLocked = true;

                // The journal filler is turned off when the last activity equals the action at
                // position 2 of AKTION_POSITIONS_TYP_8, or when the dialog's driver differs from
                // the stored driver.
                bool isAllowToExecuteJournalTabletFiller = true; // "STANDARD_SPEZIAL" already processed if isAllowToExecuteJournalTabletFiller = false
                string strAktionIdPosTyp8 = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_POSITIONS_TYP_8"), 2, 1, CWKLNG.NOWKT("1"));
                if (!string.IsNullOrEmpty(strAktionIdPosTyp8)) {
                    int iAktionId = WkUtil.ToInt(strAktionIdPosTyp8);
                    if (iLastActivity == iAktionId)
                        isAllowToExecuteJournalTabletFiller = false;
                }

                if (m_strFahrerNr != strAktFahrerNr)
                    isAllowToExecuteJournalTabletFiller = false;

                CCheckListe.ShowDialog(m_GrafikAdapter, this, iAktionFahrerChecklisteNTFe, strAktionId, isAllowToExecuteJournalTabletFiller).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {

                    ThreadData.Instance.m_bActivityIsLocked = false;
                    RevertTemp_Taetigkeit_Fahrer_Checkliste_1_2_3_SA401(iLastActivity, strAktFahrerNr, strAktBeifahrerNr);

                    // Unlike steps 1 and 2, this result does not block the login: the setup update
                    // follows either way, and only a release marks test "4" as done.
                    if (((CCheckListe)s).m_iFreigabeStatus != 0)
                        TourenUtils.UpdateTestdaten(m_strFahrerNr, CWKLNG.NOWKT("4"));

                    TruckTauschenSetupAktualisieren(strFahrerName);
                });
            }
            else
                TruckTauschenSetupAktualisieren(strFahrerName);
        }
    } // Checkliste_3

    // --------------------------------------------------------------------------
    private void SetTemp_Taetigkeit_Fahrer_Checkliste_1_2_3_SA401(int iTaetigkeitFreieCheckliste, out int iLastActivity, out string strAktFahrerNr, out string strAktBeifahrerNr) {
        // Saves the stored persons, puts the dialog's persons into setup, and saves the current
        // activity before switching to the checklist activity. Record 211 is written with both
        // persons set; afterwards the person not being checked is blanked for the checklist.
        strAktFahrerNr = CBcSetup.Instance.m_strFahrer;
        strAktBeifahrerNr = CBcSetup.Instance.m_strBeifahrer;
        CBcSetup.Instance.m_strFahrer = m_strFahrerNr;
        CBcSetup.Instance.m_strBeifahrer = m_strBeifahrerNr;
        iLastActivity = ThreadData.Instance.m_nCurActivity;
        ThreadData.Instance.m_nCurActivity = iTaetigkeitFreieCheckliste;
        WkSessionData.Instance.Set_VEHICLE_STATE(iTaetigkeitFreieCheckliste);
        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
        if (m_bGas10EingabeBeifahrer)
            CBcSetup.Instance.m_strFahrer = "";
        else
            CBcSetup.Instance.m_strBeifahrer = "";
    }

    // --------------------------------------------------------------------------
    private void RevertTemp_Taetigkeit_Fahrer_Checkliste_1_2_3_SA401(int iLastActivity, string strAktFahrerNr, string strAktBeifahrerNr) {
        // The state report and record 211 for the old activity are sent with the dialog's persons
        // in setup; only afterwards are the saved setup persons restored.
        CBcSetup.Instance.m_strFahrer = m_strFahrerNr;
        CBcSetup.Instance.m_strBeifahrer = m_strBeifahrerNr;
        ThreadData.Instance.m_nCurActivity = iLastActivity;
        WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);
        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
        CBcSetup.Instance.m_strFahrer = strAktFahrerNr;
        CBcSetup.Instance.m_strBeifahrer = strAktBeifahrerNr;
    }

    // --------------------------------------------------------------------------
    // Vertausche die m_strTruckNr und m_strTrailerNr, falls ini vorsieht!
    // Aktualisiere CBcSetup
    private void TruckTauschenSetupAktualisieren(string strFahrerName) {
        string strSql;

        // Undoes the page swap, so the numbers are persisted in setup order.
        if (m_bTruckTrailerTauschen) {
            string strTemp = m_strTrailerNr;
            m_strTrailerNr = m_strTruckNr;
            m_strTruckNr = strTemp;

            strTemp = m_strTrailerBezeichnung;
            m_strTrailerBezeichnung = m_strTruckBezeichnung;
            m_strTruckBezeichnung = strTemp;
        }

        // A manual odometer from a vehicle change is written and sent as record 190 together with
        // the trailer number.
        if (m_dFahrzeugWechsel_KmStandManuell > -1) {
            TourenUtils.SetKmManuell(m_dFahrzeugWechsel_KmStandManuell);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart190("", 0, m_strTrailerNr, m_dFahrzeugWechsel_KmStandManuell);
        }
    
        // For one Firma value or Infomessage 2, a driver change is reported as actions in
        // sequence: logout of the previous driver (if any), login of the new one, then the default
        // start activity, each followed by a pause so the server can process it.
        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR") || WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnAbmeldungInfomessage"), 0) == 2) {
            if (m_strFahrerNr != CBcSetup.Instance.m_strFahrer) {
                if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer)) {
                    // aktuellen Fahrer zuerst abmelden (FAHRER_CTRL)
                    int iAktionFahrerAbmeldung = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_FAHRER_ABMELDUNG"), 0); // = 700 in CONFIG
                    WkSessionData.Instance.Set_VEHICLE_STATE(iAktionFahrerAbmeldung);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                    WkUtil.Sleep(1100);// keine Zeit zu verlieren: In WKP werden alle 200ms die Aktionen (SA400-SA403)  geprüft. Ggf. kann WKP mehre Aktionen ersetzen (wird z.Z. noch nicht gemacht)
                }
                CBcSetup.Instance.m_strFahrer = m_strFahrerNr;

                // Infomessage
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnAbmeldungInfomessage"), 0) >= 1) {
                    string strText = CWKLNG.WKT_(85275) + CWKLNG.COLONBL + COleDateTime.Current().ToString(CWKLNG.NOWKT("HH:mm"));
                    ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(18664)), strText, LNG.DE(CWKLNG.WKT_(37551)));
                }

                // neuen Fahrer anmelden - wird "sofort" von WKP verarbeitet
                int iAktionFahrerAnmeldung = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_FAHRER_ANMELDUNG"), 0); // = 600 in CONFIG
                WkSessionData.Instance.Set_VEHICLE_STATE(iAktionFahrerAnmeldung);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                WkUtil.Sleep(1100); // keine Zeit zu verlieren: In WKP werden alle 200ms die Aktionen (SA400-SA403)  geprüft. Ggf. kann WKP mehre Aktionen ersetzen (wird z.Z. noch nicht gemacht)
                int iAktionDefaultStartTaetigkeit = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_DEFAULT_STARTTAETIGKEIT"), 0); // = 601 in CONFIG
                WkSessionData.Instance.Set_VEHICLE_STATE(iAktionDefaultStartTaetigkeit);
                ThreadData.Instance.m_nCurActivity = iAktionDefaultStartTaetigkeit;
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_AKTION = {0}"), ThreadData.Instance.m_nCurActivity));

                // TimeStep ausloesen, so dass die neue Aktion fruehestens nach einer Sekunde gesetzt wird.
                IWkActivityChanged Activity = null;
                WkScheduler<IWkActivityChanged>.Instance.ScheduleData(Activity);
            }
        }

        // Each setup value is set in memory and then written as its own SQL fragment. SqlText
        // doubles single quotes, e.g. A'1 becomes 'A''1'.
        CBcSetup.Instance.m_strZuletztAngemeldeterFahrer = m_strFahrerNr;
        strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_LAST_FAHRER_NR = '{0}'"), SqlText(CBcSetup.Instance.m_strZuletztAngemeldeterFahrer));
        CBcSetup.Instance.WriteSetup(strSql);

        CBcSetup.Instance.m_strFahrer = m_strFahrerNr;
        strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR = '{0}'"), SqlText(m_strFahrerNr));
        CBcSetup.Instance.WriteSetup(strSql);

        CBcSetup.Instance.m_strBeifahrer = m_strBeifahrerNr;
        strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_BEIFAHRER_NR = '{0}'"), SqlText(m_strBeifahrerNr));
        CBcSetup.Instance.WriteSetup(strSql);

        // When swapping, the last logged-in vehicle is taken from the trailer field instead of the
        // truck field.
        if (m_bTruckTrailerTauschen)
            CBcSetup.Instance.m_strZuletztAngemeldetesFahrzeug = m_strTrailerNr;
        else
            CBcSetup.Instance.m_strZuletztAngemeldetesFahrzeug = m_strTruckNr;
        strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_LAST_FAZ_NR = '{0}'"), SqlText(CBcSetup.Instance.m_strZuletztAngemeldetesFahrzeug));
        CBcSetup.Instance.WriteSetup(strSql);

        CBcSetup.Instance.m_strFahrzeug = m_strTruckNr;
        strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRZEUG = '{0}'"), SqlText(m_strTruckNr));
        CBcSetup.Instance.WriteSetup(strSql);

        CBcSetup.Instance.m_strTrailer = m_strTrailerNr;
        strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_HAENGER = '{0}'"), SqlText(m_strTrailerNr));
        CBcSetup.Instance.WriteSetup(strSql);

        // The tour's truck and trailer assignment is updated, and record 211 announces the new
        // crew and vehicles.
        TourenUtils.SetTourFazTrailer(CBcSetup.Instance.m_strTourID, m_strTruckNr, m_strTrailerNr);
        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0); // WKT -> Landeskennzeichennummer für Satzart 211 noch nicht behandelt

        // Der Name des Fahrers soll nun in der Überschriftsleiste angezeigt werden
        IWkGrafik gr = WkSessionData.Instance.m_PrabordDlg.m_GrafikAdapter;
        gr.UpdateText(gr.GetElement(CWKLNG.NOWKT("IDC_FAHRER")), strFahrerName);

        // Fahrzeugdaten immer anfordern, da aufgrund von Verspätung oder Vordisponierung die Tour nicht auf das angemeldete Fahrzeug fahren muss!

        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO") && !TourenUtils.IstFremdFahrer(CBcSetup.Instance.m_strFahrer)) {
            string strControlID = CWKLNG.NOWKT("7");
            CTourUebernehmen.TourenAnfordern(m_GrafikAdapter, this, strControlID);
        }
        else {
            if (m_ModalEvent == null) {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else {
                WkModalDlgResult Result = new WkModalDlgResult(WkModalDlgResult.OK);
                m_ModalEvent(this, Result);
            }
            Dispose();
        }
    } // TruckTauschenSetupAktualisieren

    // --------------------------------------------------------------------------
    public void OnExtras(object sender, EventArgs e) {
        CExtras.ShowDialog(m_GrafikAdapter, this);
    } // OnExtras

    // --------------------------------------------------------------------------
    public void OnAuswahlRolle(object sender, EventArgs args) {
        // Role and driver are cleared in memory only, without a setup write, and the page rebuilds
        // as the role page.
        m_bRollenAuswahl = true;
        CBcSetup.Instance.m_strFahrer = "";
        CBcSetup.Instance.m_iRolle = -1;
        m_strFahrerNr = "";

        RefreshDialog();
    } // OnAuswahlRolle

    // --------------------------------------------------------------------------
    // Auswahl Truck bei der Anmeldung ohne Auswahl via Telemetrieserver
    // einzig: Anzeige teilweise von Telemetriedaten
    public void OnTelemetryAuswahlTruck(object sender, EventArgs e) {
        // Builds a fresh list-mode page with empty persons and vehicles, keeping only tour
        // activation, layout mode and the callback.
        bool bTelemetryAction = true;

        CAnmeldung anmeldung = new CAnmeldung(!bTelemetryAction, m_GrafikAdapter, m_Parent, false, "", "", "", "", m_bTourActivation, false, bTelemetryAction, 0, -1, m_iModusFahrerBeifahrer);

        anmeldung.m_ModalEvent = m_ModalEvent; // Auf diesen Event soll man zurueckspringen
        Dispose();
    } // OnTelemetryAuswahlTruck

    // --------------------------------------------------------------------------
    // Auswahl des Trucks
    public void OnAuswahlTruck(object sender, EventArgs e) {
        // Nur in diesen Abläufen wird die Fahrernr. aus dem Eingabefeld übernommen
        if (m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 9 || m_iGasRueckerfassung == 10) {
            m_strFahrerNr = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME"))).Text;
        }

        // Own vehicles and the GasRueckerfassen flows use the list; option 1 is passed while
        // swapping, the same option the trailer selection uses.
        if (m_iTruckEigenFremd == 0 || m_bGasRueckerfassen) {
            int iOpt = 0;
            if (m_bTruckTrailerTauschen) {
                iOpt = 1;  
            }
            CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_strTruckNr, m_strTruckNr, iOpt, false).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
                if (r.Status == WkModalDlgResult.OK) {
                    CTrailerAuswahl dlg = (CTrailerAuswahl)s;
                    m_strTruckNr = dlg.m_strSelectedRessourcenID;
                    // den Truck nur manuell wechselbar erlauben!
                    if (m_iGasRueckerfassung != 10)
                        if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("TruckWechsel"), 1) > 0)
                            if (CBcSetup.Instance.m_iTourStatus == 2) {
                                FahrzeugWechsel(sender, e);
                                return;
                            }
                    RefreshDialog();
                }
                else
                    s.ReturnToParent(false);
            });
        }
        else if (m_iTruckEigenFremd == 1 || m_iTruckEigenFremd == 2) {
            string strTitel = LNG.DE(CWKLNG.WKT_(3942));
            string strInput = m_strTruckNr;
            string strLabel = CWKLNG.WKT_(18019);
            CMengeEingabe.ShowDialog(m_GrafikAdapter, this, strTitel, strLabel, strInput, 0.6, true, true, true).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
                CMengeEingabe dlg = (CMengeEingabe)s;
                if (r.Status == WkModalDlgResult.OK) {
                    m_strTruckNr = dlg.m_strMenge;
                    m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_TRUCK")), dlg.m_strMenge);
                    RefreshDialog();
                }
                else
                    s.ReturnToParent(false);
            });
        }
    } // OnAuswahlTruck

    // --------------------------------------------------------------------------
    // Fahrzeugwechsel: KM-Stand manuell erfassen
    private void FahrzeugWechsel(object sender, EventArgs e) {
        // The odometer page is opened with a trailer set in setup. If none is stored, the new
        // truck number fills in temporarily and is cleared again afterwards.
        ThreadData.Instance.SetKontextTelemetrieManuell(false);

        bool bTrailerIsEmpty = false;

        // CBcSetup.Instance.m_strTrailer wird für die Kilometereingabe gesetzt
        if (string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer)) {
            CBcSetup.Instance.m_strTrailer = m_strTruckNr;
            bTrailerIsEmpty = true;
        }

        // KM-Standmanuell setzen (Telemetrie sowie tourtFaz muss überschrieben werden!)
        CKilometerBearb.ShowPage(m_GrafikAdapter, this, false, 0).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
            if(bTrailerIsEmpty)
                CBcSetup.Instance.m_strTrailer = "";

		    // Cancel or an unconfirmed reading rebuilds the page without a manual odometer; the
		    // truck choice itself was already stored in the field.
		    if (r.Status == WkModalDlgResult.CANCEL || !((CKilometerBearb)s).bOk) {
                s.ReturnToParent(true);
                return;
            }

            // commit änderung, wird zusätzlich auch in der Anmeldung verwaltet:
            m_dFahrzeugWechsel_KmStandManuell = ((CKilometerBearb)s).dKmStandManuell;

            RefreshDialog();
        });
    } // FahrzeugWechsel

    // --------------------------------------------------------------------------
    public void OnTruckEntfernen(object sender, EventArgs e) {
        // Removing the truck clears truck and trailer together, in setup memory and in the dialog,
        // plus the telemetry plate and any manual odometer.
        CBcSetup.Instance.m_strFahrzeug = string.Empty;
        CBcSetup.Instance.m_strFahrzeugNrFremd = string.Empty;
        m_strTruckNr = string.Empty;

        CBcSetup.Instance.m_strTrailer = string.Empty;
        CBcSetup.Instance.m_strTrailerNrFremd = string.Empty;
        m_strTrailerNr = string.Empty;

        ThreadData.Instance.m_strFazKennzeichen = string.Empty;
        m_bServiceFahrzeugListe = TourenUtils.DatenAusTelemetrieVorhanden() && string.IsNullOrEmpty(ThreadData.Instance.m_strFazKennzeichen);

        m_dFahrzeugWechsel_KmStandManuell = -1;

        // Type 1 is deleted while swapping, since the truck field then holds the other vehicle;
        // otherwise type 0.
        if (m_bTruckTrailerTauschen)
            TourenUtils.DeleteTourFazTrailer(CBcSetup.Instance.m_strTourID, 1/*FAZ_TRAILER_FAZ_TYP_ZUG*/);
        else
            TourenUtils.DeleteTourFazTrailer(CBcSetup.Instance.m_strTourID, 0/*FAZ_TRAILER_FAZ_TYP_ZUGMASCHINE*/);

        RefreshDialog();
    } // OnTruckEntfernen

    // --------------------------------------------------------------------------
    public void OnTrailerEntfernen(object sender, EventArgs e) {
        CBcSetup.Instance.m_strTrailer = "";
        m_strTrailerNr = "";

        // Type 1 is the trailer; while swapping, the trailer field holds the truck, so type 0 is
        // deleted instead.
        int faz_trailer_faz_typ = 1; // Trailer!
        if (m_bTruckTrailerTauschen)
            faz_trailer_faz_typ = 0; // m_strTrailerNr ist in Wahrheit die Truck-ID
        TourenUtils.DeleteTourFazTrailer(CBcSetup.Instance.m_strTourID, faz_trailer_faz_typ); 

        RefreshDialog();
    } // OnTrailerEntfernen

    // --------------------------------------------------------------------------
    // Auswahl eines anderen Anhaengers
    public void OnAuswahlTrailer(object sender, EventArgs e) {
        // List selection stores the ID and shows the chosen plate; free-text entry (values 1 or 2)
        // stores and shows the typed text.
        if (m_iTrailerEigenFremd == 0 || m_bGasRueckerfassen) {
            CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_strTrailerNr, m_strTrailerNr, 1, false).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
                if (r.Status == WkModalDlgResult.OK) {
                    CTrailerAuswahl dlg = (CTrailerAuswahl)s;
                    m_strTrailerNr = dlg.m_strSelectedRessourcenID;
                    m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_TRAILER")), dlg.m_strSelected_KENNZEICHEN);
                    RefreshDialog();
                }
                else
                    s.ReturnToParent(false);
            });
        }
        else if (m_iTrailerEigenFremd == 1 || m_iTrailerEigenFremd == 2) {
            string strTitel = LNG.DE(CWKLNG.WKT_(13689));
            string strInput = m_strTrailerNr;
            string strLabel = CWKLNG.WKT_(18021);
            CMengeEingabe.ShowDialog(m_GrafikAdapter, this, strTitel, strLabel, strInput, 0.6, true, true, true).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
                CMengeEingabe dlg = (CMengeEingabe)s;
                if (r.Status == WkModalDlgResult.OK) {
                    m_strTrailerNr = dlg.m_strMenge;
                    m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_TRAILER")), dlg.m_strMenge);
                    RefreshDialog();
                }
                else
                    s.ReturnToParent(false);
            });
        }
    } // OnAuswahlTrailer

    // --------------------------------------------------------------------------------
    // Fahrer- und Beifahrertausch
    public void FahrerTausch(object sender, EventArgs e) {
        // Swapping is offered only when both persons are stored in setup, not when they are merely
        // chosen in this dialog.
        if (string.IsNullOrEmpty(CBcSetup.Instance.m_strBeifahrer) || string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer)) {
            ShowInformation(LNG.DE(CWKLNG.WKT_(72997)));
            return;
        }

        ShowQuestion(LNG.DE(CWKLNG.WKT_(72998)),
            delegate(Object s, EventArgs r) {
                // Numbers and names are swapped together and persisted in one setup write; the
                // page updates its fields in place without a rebuild.
                WkUtil.Swap(ref m_strFahrerNr, ref m_strBeifahrerNr);
                WkUtil.Swap(ref m_strFahrerName, ref m_strBeifahrerName);

                CBcSetup.Instance.m_strFahrer = m_strFahrerNr;
                CBcSetup.Instance.m_strBeifahrer = m_strBeifahrerNr;

                string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR = '{0}', SETUP_BEIFAHRER_NR = '{1}'"), SqlText(m_strFahrerNr), SqlText(m_strBeifahrerNr));
                CBcSetup.Instance.WriteSetup(strSql);

                if (ExistsElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")))
                    m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), m_strFahrerName);
                if (ExistsElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")))
                    m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")), m_strBeifahrerName);

                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0); // WKT -> Landeskennzeichennummer für Satzart 211 noch nicht behandelt
            },
            delegate(object s1, EventArgs r1) {
            }
        );
    } // FahrerTausch

    // --------------------------------------------------------------------------
    public void OnOk(object sender, EventArgs e) {
        // The soft keyboard is hidden first, so messages and later dialogs are not covered by it.
        m_GrafikAdapter.GetKbdManager().HideSoftKbd();

        string strFahrerName = "";

        // In flows without typed numbers a missing driver stops OnOk for four Firma values. With
        // FahrerauswahlTourannahme set, it is allowed only at tour status 0, 4 or 5.
        if (string.IsNullOrEmpty(m_strFahrerNr) && m_iGasRueckerfassung != 8 && m_iGasRueckerfassung != 9 && m_iGasRueckerfassung != 10) {
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"),CWKLNG.NOWKT("Firma"),CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) {
                ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(18664)), LNG.DE(CWKLNG.WKT_(72999)), LNG.DE(CWKLNG.WKT_(37551)));
                return;
            }

            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerauswahlTourannahme"), 0) != 0) {
                int iStat = TourenUtils.GetTourStat(CBcSetup.Instance.m_strTourID);
                switch (iStat) {
                    case 0:
                    case 4:
                    case 5:
                        break;
                    default:
                        ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(18664)), LNG.DE(CWKLNG.WKT_(96453)), LNG.DE(CWKLNG.WKT_(37551)));
                        return;
                }
            }
        }

        // For one Firma value a truck must be chosen before login.
        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("HB") && string.IsNullOrEmpty(m_strTruckNr)) {
            ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(18664)), LNG.DE("Bitte wählen Sie ein Fahrzeug aus"), LNG.DE(CWKLNG.WKT_(37551)));
            return;
        }

        // Flows 8 and 9 take the number from the edit box. It must be non-empty and known (name
        // differs from number), and a truck must be set; each failure refocuses the relevant
        // field.
        if (m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 9) {
            m_strFahrerNr = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME"))).Text;

            if (string.IsNullOrEmpty(m_strFahrerNr)) {
                ShowError(LNG.DE(CWKLNG.WKT_(32781)));
                GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")).DoFocus(0);
                return;
            }
            strFahrerName = TourenUtils.GetPersonNameVorname(m_strFahrerNr, false);
            if (strFahrerName == m_strFahrerNr) {
                string strErr = string.Format(LNG.DE(CWKLNG.WKT_(79961)), m_strFahrerNr);
                ShowError(strErr);
                GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")).DoFocus(0);
                return;
            }
            if (string.IsNullOrEmpty(m_strTruckNr)) {
                ShowError(LNG.DE(CWKLNG.WKT_(78101)));
                GetElement(CWKLNG.NOWKT("IDC_TRUCK")).DoFocus(0);
                return;
            }
        }
        else if(m_iGasRueckerfassung == 10) {
            // Flow 10 stores the typed number in the role being entered, then requires a known
            // person and a non-empty password that CheckPersonPassword accepts.
            string strFahrerNr = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME"))).Text;
            if(!m_bGas10EingabeBeifahrer)
                m_strFahrerNr = strFahrerNr;
            else
                m_strBeifahrerNr = strFahrerNr;

            if (string.IsNullOrEmpty(strFahrerNr)) {
                ShowError(LNG.DE(CWKLNG.WKT_(32781)));
                GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")).DoFocus(0);
                return;
            }
            strFahrerName = TourenUtils.GetPersonNameVorname(strFahrerNr, false);
            if (strFahrerName == strFahrerNr) {
                string strErr = string.Format(LNG.DE(CWKLNG.WKT_(79961)), strFahrerNr);
                ShowError(strErr);
                GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")).DoFocus(0);
                return;
            }

            string strPW = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_PASSWORT"))).Text;
            if (string.IsNullOrEmpty(strPW)) {
                ShowError(LNG.DE(CWKLNG.WKT_(73127)));
                GetElement(CWKLNG.NOWKT("IDC_PASSWORT")).DoFocus(0);
                return;
            }

            if (!TourenUtils.CheckPersonPassword(strFahrerNr, strPW)) {
                ShowError(LNG.DE(CWKLNG.WKT_(73128)));
                return;
            }

            // wurde die Personalnummer geändert?
            bool bValid = false;
            // A newly entered number that equals the other role's number is rejected; both fields
            // are cleared and focus returns to the number box.
            if (m_bGas10EingabeBeifahrer) {
                if (m_strBeifahrerNr != CBcSetup.Instance.m_strBeifahrer && !string.IsNullOrEmpty(m_strBeifahrerNr))
                    if (m_strFahrerNr == m_strBeifahrerNr)
                        bValid = true;
            } else {
                if (m_strFahrerNr != CBcSetup.Instance.m_strFahrer && !string.IsNullOrEmpty(m_strFahrerNr))
                    if (m_strFahrerNr == m_strBeifahrerNr)
                        bValid = true;
            }

            if (bValid) {
                if (m_bGas10EingabeBeifahrer)
                    m_strBeifahrerNr = "";
                else
                    m_strFahrerNr = "";

                m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")), CWKLNG.NOWKT(""));
                m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_PASSWORT")), CWKLNG.NOWKT(""));
                GetElement(CWKLNG.NOWKT("IDC_FAHRER_NAME")).DoFocus(0);
                ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(18664)), LNG.DE(CWKLNG.WKT_(73001)), LNG.DE(CWKLNG.WKT_(37551)));
                return;
            }
        }

        // Flow 10 compares only persons with setup; other flows also compare truck and trailer.
        // With nothing changed, the page closes with OK and no checklists run.
        bool bChanged = true;
        if (m_iGasRueckerfassung == 10) {
            if (m_strFahrerNr == CBcSetup.Instance.m_strFahrer && m_strBeifahrerNr == CBcSetup.Instance.m_strBeifahrer)
                bChanged = false;
        } else {
            if (m_strFahrerNr == CBcSetup.Instance.m_strFahrer && m_strBeifahrerNr == CBcSetup.Instance.m_strBeifahrer && m_strTruckNr == CBcSetup.Instance.m_strFahrzeug && m_strTrailerNr == CBcSetup.Instance.m_strTrailer)
                bChanged = false;
        }

        if (!bChanged) {
            WkScheduler<IWkVehicleContainer>.Instance.RemoveListener(this); // Wurde eventuell in der Anmeldung eingefügt

            if (m_ModalEvent == null) {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else {
                WkModalDlgResult Result = new WkModalDlgResult(WkModalDlgResult.OK);
                m_ModalEvent(this, Result);
            }
            Dispose();
            return;
        }

        // Removing the stored driver without choosing another is not accepted.
        if (m_strFahrerNr != CBcSetup.Instance.m_strFahrer) {
            if(string.IsNullOrEmpty(m_strFahrerNr)) {
                ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(18664)), LNG.DE(CWKLNG.WKT_(72999)), LNG.DE(CWKLNG.WKT_(37551)));
                return;
            }
        }

        // Outside the GasRueckerfassen flows a new co-driver must differ from the driver.
        if (!m_bGasRueckerfassen && m_strBeifahrerNr != CBcSetup.Instance.m_strBeifahrer) {
            if (!string.IsNullOrEmpty(m_strBeifahrerNr)) {
                if (m_strFahrerNr == m_strBeifahrerNr) {
                    ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(18664)), LNG.DE(CWKLNG.WKT_(73001)), LNG.DE(CWKLNG.WKT_(37551)));
                    return;
                }
            }
        }

        // Wenn die bisher angemeldeten Mitarbeiter nicht mehr angemeldet sind,
        // dann besteht keine Notwendigkeit, dass die Tests nochmals ausgeführt
        // werden müssen
        if (m_bGas10EingabeBeifahrer) {
            // Only the person being replaced gets reset test data: the stored co-driver in
            // co-driver entry, otherwise the stored driver.
            if (m_strBeifahrerNr != CBcSetup.Instance.m_strBeifahrer && !string.IsNullOrEmpty(CBcSetup.Instance.m_strBeifahrer))
                TourenUtils.UpdateTestdaten(CBcSetup.Instance.m_strBeifahrer, "");
        }
            else if (m_strFahrerNr != CBcSetup.Instance.m_strFahrer && !string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
            TourenUtils.UpdateTestdaten(CBcSetup.Instance.m_strFahrer, "");

        // Continues with the test and checklist chain for the current tour position; the login is
        // saved only at its end.
        FitForDuty(CBcSetup.Instance.m_strTourPosID);

    } // OnOk

    // --------------------------
    public void OnAuswahlBeifahrer(object sender, EventArgs e) {
        // Mirrors OnAuswahlFahrer for the co-driver, with the driver's number as the refused
        // duplicate.
        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) {
            if (!string.IsNullOrEmpty(m_strBeifahrerNr))
                return;

            CTextEingabe.ShowDialog(m_GrafikAdapter, this, CWKLNG.WKT_(96449), string.Empty, 1).DoModalNotBlocking(
                delegate(IWkModalDlg s, WkModalDlgResult r) {
                    if (r.Status == WkModalDlgResult.CANCEL) {
                        s.ReturnToParent(false);
                        return;
                    }

                    // Eingabe Benutzerkennung
                    CTextEingabe dlg = s as CTextEingabe;

                    if (r.Status == WkModalDlgResult.OK) {
                        string strEntry = dlg.m_strText;

                        if (string.IsNullOrEmpty(strEntry)) {
                            s.ReturnToParent(false);
                            return;
                        }
                        if (strEntry == m_strFahrerNr) {
                            ShowError(LNG.DE(CWKLNG.WKT_(97899)), delegate(object s1, EventArgs r1) { s.ReturnToParent(false); });
                            return;
                        }

                        string name = TourenUtils.GetPersonNameVorname(strEntry, false);
                        if (strEntry == name) {
                            ShowError(LNG.DE(CWKLNG.WKT_(96450), strEntry) + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(96452)), delegate(object s1, EventArgs r1) { s.ReturnToParent(false); });
                            return;
                        }

                        m_strBeifahrerNr = strEntry;
                        m_strBeifahrerName = name;
                        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")), m_strBeifahrerName);

                        s.ReturnToParent(true);
                    }
                });

            return;
        }

        if (TourenUtils.GetAnzFahrer() == 0) {
            KeinFahrerInListe();
            return;
        }

        // The stored co-driver is passed to the selection dialog, which uses the same name/number
        // result array.
        CPersonAuswahl.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strBeifahrer).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
            if (r.Status == WkModalDlgResult.OK) {
                string[] strText = (string[])r.Value;
                if (strText == null)
                    return;
                if (strText.Length == 0)
                    return;

                m_strBeifahrerName = strText[0];
                m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_BEIFAHRER_NAME")), m_strBeifahrerName);
                if (strText.Length > 1)
                    m_strBeifahrerNr = strText[1];
            }

            RefreshDialog();
        });
    } // OnAuswahlBeifahrer

    // --------------------------
    public void KeinFahrerInListe() {
        // The second time (the flag is set), only a hint is shown; the first time, the user is
        // asked whether to request master data.
        string strMessage = CWKLNG.WKT_(95245);
        if (m_bStammdatenAngefordert) {
            ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(73129)), strMessage, LNG.DE(CWKLNG.WKT_(37551)));
            return;
        }

        strMessage += CWKLNG.CRLF;
        strMessage += CWKLNG.CRLF;
        strMessage += CWKLNG.WKT_(73083); // "Sollen Stammdaten vom Server angefordert werden?"

        ShowQuestion(strMessage, delegate(Object s, EventArgs r) {
            m_bStammdatenAngefordert = true;
            string strWkpSetup = "";
            // A yes sends record 100 with the values 50 and an empty setup string; nothing else
            // waits for the reply here.
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(50, strWkpSetup, 0);

        }, delegate(object s1, EventArgs r2) {
        });

    } // KeinFahrerInListe

    // --------------------------------------------------------------------------
    public void InitializePage_Anmeldedaten() {
        // Dialog 53: login data from telemetry. The truck comes from the telemetry plate, and
        // odometer and driver ID can be filled by ProcessVehicleContainer.
        m_DialogNummer = 53;

        EnableBackButtonWithoutMessage();
        SetTitel(LNG.DE(CWKLNG.WKT_(22231))); // "Anmeldedaten"

        // Menuebar - von oben nach unten
        AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(22411)), OnExtras);
        AddMenueBarSpace();
                
        // Infos
        AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(72990)), OnInfo);
        AddMenueBarSpace();

        // Fixpunkt
        AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(73074)), ExitOnClick);

        // "Manual" goes to the normal form through OnManuell; the emphasized button confirms
        // through OnAnmeldung.
        AddTopButton(LNG.DE(CWKLNG.WKT_(16276)), new WkEventHandler(OnManuell));
        AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnAnmeldung), emphasize: true);

        SetHeader();

        AddStatusBar("", false);

        AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

        // The truck label is looked up by number with type 0; an empty label later suppresses the
        // telemetry request.
        m_strTruckBezeichnung = TourenUtils.GetKennzeichen(m_strTruckNr, 0);

        AddChooser(CWKLNG.NOWKT("IDC_TRUCK"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG), m_strTruckBezeichnung + CWKLNG.BL, LNG.DE(CWKLNG.WKT_(77825)), new WkEventHandler(OnTelemetryAuswahlTruck));

        // A numeric keyboard with decimal input is requested for the odometer.
        WkElementProperties Props = EditTextProps(0.5);
        // nur Zahlen
        Props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber | m_GrafikAdapter.KbdInputType.NumberFlagDecimal));

        AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, LNG.DE(CWKLNG.WKT_(8559)), NullWkEventHandler);

        // Values at or below 0 leave the field empty. Otherwise a decimal comma is shown as a
        // point, e.g. 12345,6 becomes 12345.6.
        if (m_dOdometerKM <= 0)
            AddLabel(CWKLNG.NOWKT("IDC_KM"), BelowPreviousElement, Props, string.Empty, new WkEventHandler(OnAnmeldung));
        else
            AddLabel(CWKLNG.NOWKT("IDC_KM"), BelowPreviousElement, Props, "" + m_dOdometerKM.ToString().Replace(',', '.'), new WkEventHandler(OnAnmeldung));

        // in stat bar incl unit and background on update
        AddLabel(AutoID, LocateRightOfPreviousElement, CMDEPage.Size_WrapContent, CWKLNG.BL2 + CWKLNG.NOWKT("km"), NullWkEventHandler);
        AddSpacer(CWKLNG.NOWKT("SP1"), BelowPreviousElement, 1);
        string strFahrerName = string.Empty;
        if (!string.IsNullOrEmpty(m_strFahrerNr))
            strFahrerName = TourenUtils.GetPersonNameVorname(m_strFahrerNr, false);
        AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, LNG.DE(CWKLNG.WKT_(6578)) + CWKLNG.COLONBL, NullWkEventHandler); // "Vorlader"
        AddLabel(CWKLNG.NOWKT("IDC_NAME"), LocateRightOfPreviousElement, EditTextProps(1), strFahrerName, NullWkEventHandler);

        AddDrawable(AutoID, Place_at(Locate.Below, CWKLNG.NOWKT("SP1"), Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")) , DefaultIconCtrlSize, PrabordIcons.IDI_REFRESH, new WkEventHandler(OnRefresh));
        AddSpacer(AutoID, BelowPreviousElement, 1);
        AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, LNG.DE(CWKLNG.WKT_(54837)) + CWKLNG.COLONBL, NullWkEventHandler);
        AddLabel(CWKLNG.NOWKT("IDC_FAHRERID"), LocateRightOfPreviousElement, EditTextProps(1), m_strFahrerNr, NullWkEventHandler);

        ResumePageLayout(RootElement);

        // The listener stays active until RefreshDialog, OnCancel or an unchanged OnOk removes it.
        WkScheduler<IWkVehicleContainer>.Instance.AddListener(ProcessVehicleContainer);

        // Will dialog nichdt von der Telemetrie aktualisiert werden?
        if (string.IsNullOrEmpty(m_strTruckBezeichnung) || !string.IsNullOrEmpty(ThreadData.Instance.m_strFahrer1ID))
            return;

        // Telemetry is requested under a wait cursor. The success and failure callbacks both stop
        // the cursor, and the returned container is then processed.
        IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
        cur.Start(LNG.DE(CWKLNG.WKT_(96454)), 60, delegate(object s, EventArgs r) {

            string strCustomer = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Services"), CWKLNG.NOWKT("Customer"), "");
            VehicleContainer vh = ServicesContainer.RequestServiceTelemetry(TourenUtils.GetFzExtNum(m_strTruckBezeichnung), strCustomer,
                delegate() {
                    cur.Cancel();
                },
                delegate() {
                    cur.Cancel();
                    ShowError("Keine Telemetrie-Daten empfangen");
                });
            ProcessVehicleContainer(vh);
        });

    } // InitializePage_Anmeldedaten

    // --------------------------------------------------------------------------
    private void ProcessVehicleContainer(IWkVehicleContainer vh) {
        // Updates from an invalid instance or empty containers are ignored; the listener can fire
        // after the page is gone.
        if (InstanceIsInvalid || vh == null || vh.Empty())
            return;

        try {
            // The odometer is truncated to whole units, e.g. 12345.9 shows 12345. A telemetry
            // driver ID replaces the dialog's driver number, and the name label follows when the
            // ID field changes.
            m_GrafikAdapter?.RunOnUiThread(delegate() {

                if (ExistsElement(CWKLNG.NOWKT("IDC_KM"))) {
                    ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_KM"))).Text = ((int)vh.OdometerKm).ToString();
                }

                if (!string.IsNullOrEmpty(vh.DriverId))
                    m_strFahrerNr = vh.DriverId;
                if (!string.IsNullOrEmpty(m_strFahrerNr) && ExistsElement(CWKLNG.NOWKT("IDC_FAHRERID")) && ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_FAHRERID"))).Text != m_strFahrerNr) {
                    ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_FAHRERID"))).Text = m_strFahrerNr;
                    string strName = TourenUtils.GetPersonNameVorname(m_strFahrerNr, false);
                    if (ExistsElement(CWKLNG.NOWKT("IDC_NAME"))) {
                        ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_NAME"))).Text = strName;
                    }
                }

                // A telemetry vehicle ID is used only when no truck number is set yet.
                if (string.IsNullOrEmpty(m_strTruckNr))
                    m_strTruckNr = vh.FahrzeugID;
                if (!string.IsNullOrEmpty(vh.FahrzeugBezeichnung) && ExistsElement(CWKLNG.NOWKT("IDC_TRUCK")) && ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TRUCK"))).Text != vh.FahrzeugBezeichnung) 
                    ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TRUCK"))).Text = vh.FahrzeugBezeichnung;
            });
        }
        catch { // handle Intent-passed visible to invisible or even disposed GrafikElement
        }
    } // ProcessVehicleContainer

    // --------------------------------------------------------------------------
    private void OnZurueck(object sender, System.EventArgs args) {
        // Toggles the telemetry login: an empty Fahrer1ID takes the stored driver; a set one is
        // cleared together with the plate.
        if (string.IsNullOrEmpty(ThreadData.Instance.m_strFahrer1ID))
            ThreadData.Instance.m_strFahrer1ID = CBcSetup.Instance.m_strFahrer;
        else {
            ThreadData.Instance.m_strFahrer1ID = string.Empty;
            ThreadData.Instance.m_strFazKennzeichen = string.Empty;
        }

        // zurück zu eigentlicher Anmeldung / back to login
        ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
    } // OnZurueck

    // --------------------------------------------------------------------------
    // Trucknr prüfen
    private void OnRefresh(object sender, System.EventArgs args) {
        // A plate in the truck field overrides the one held in ThreadData; with no plate, nothing
        // is requested.
        string strFzKennzeichen = ThreadData.Instance.m_strFazKennzeichen;
        if (ExistsElement(CWKLNG.NOWKT("IDC_TRUCK")))
            strFzKennzeichen = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TRUCK"))).Text.Trim();
        if (string.IsNullOrEmpty(strFzKennzeichen))
            return;

        IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
        cur.Start(LNG.DE(CWKLNG.WKT_(96454)), 60, delegate(object s, EventArgs r) {

            string strCustomer = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Services"), CWKLNG.NOWKT("Customer"), "");
            VehicleContainer vh = ServicesContainer.RequestServiceTelemetry(TourenUtils.GetFzExtNum(strFzKennzeichen), strCustomer);
            // Without data the user chooses manual context (telemetry marked manual) or a plain
            // rebuild; both end in RefreshDialog.
            if (vh == null || vh.Empty()) {
                cur.Cancel();

                if (InstanceIsInvalid)
                    return;

                ShowQuestion(CWKLNG.WKT_(95252) + " :: " + vh, LNG.DE(CWKLNG.WKT_(96455)), LNG.DE(CWKLNG.WKT_(16276)), delegate(object s1, EventArgs r1) {
                    ThreadData.Instance.SetKontextTelemetrieManuell(true);
                    RefreshDialog();
                }, delegate(object s2, EventArgs r2) {
                    RefreshDialog();
                });

                return;
            }

            cur.Cancel();

            ProcessVehicleContainer(vh);
        });

    } // OnRefresh

    // --------------------------------------------------------------------------
    private void OnAnmeldung(object sender, EventArgs args) {
        // Driver ID and odometer are required; a value of 0 is rejected and focus moves to the
        // field concerned.
        string strFahrerNr = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_FAHRERID"))).Text;
        if (string.IsNullOrEmpty(strFahrerNr)) {
            ShowError(LNG.DE(CWKLNG.WKT_(95249)), delegate(object s, EventArgs r) {
                GetElement(CWKLNG.NOWKT("IDC_FAHRERID")).DoFocus(1);
            });
            return;
        }

        double dKm = WkUtil.ToDouble(((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_KM"))).Text);
        if (dKm == 0) {
            ShowError(LNG.DE(CWKLNG.WKT_(95250)), delegate(object s, EventArgs r) {
                GetElement(CWKLNG.NOWKT("IDC_KM")).DoFocus(1);
            });
            return;
        }

        // Setting Fahrer1ID and the driver number makes the rebuilt page skip the login-data page
        // and show the normal form.
        ThreadData.Instance.m_strFahrer1ID = strFahrerNr;
        m_strFahrerNr = strFahrerNr;
        TourenUtils.SetLaufendeKm(dKm);

        ThreadData.Instance.m_dLetzteLaufendeKM = 0; // force SA190 to be written
        m_GrafikAdapter.GetKbdManager().HideSoftKbd();

        RefreshDialog();
    } // OnAnmeldung

    // --------------------------------------------------------------------------
    // Anzeige der vorhandenen Fz. - selektieren
    private void OnManuell(object sender, System.EventArgs args) {
        ThreadData.Instance.SetKontextTelemetrieManuell(true);

        // Leaves list mode, so the rebuilt page uses the scroll layout of the normal form.
        m_bServiceFahrzeugListe = false;

        // The new instance swaps truck and trailer again, so the numbers go back to setup order first.
        if (m_bTruckTrailerTauschen) {
            string strTemp = m_strTrailerNr;
            m_strTrailerNr = m_strTruckNr;
            m_strTruckNr = strTemp;
        }

        CAnmeldung anmeldung = new CAnmeldung(!m_bServiceFahrzeugListe, ((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_bRollenAuswahl, m_strFahrerNr, m_strBeifahrerNr, m_strTruckNr, m_strTrailerNr, m_bTourActivation, m_bGas10EingabeBeifahrer, m_bServiceFahrzeugListe, m_dOdometerKM, m_dFahrzeugWechsel_KmStandManuell, m_iModusFahrerBeifahrer);

        anmeldung.m_ModalEvent = m_ModalEvent; // Auf diesen Event soll man zurueckspringen
        Dispose();
    } // OnManuell

    // --------------------------------------------------------------------------
    private void OnManuellTruck(object sender, System.EventArgs args) {
        // Marks the telemetry context as manual, then does the same rebuild as OnManuell.
        ThreadData.Instance.SetKontextTelemetrieManuell(true);
        OnManuell(sender, args);
    } // OnManuellTruck

    // --------------------------------------------------------------------------
    private void OnSearchTextChanged(object sender, EventArgs args) {
        IWkTextWatcher textWatcher = (IWkTextWatcher)sender;
        string strBuffer = textWatcher.s;
        // Clearing a non-empty search rebuilds the page with the full list.
        if(!string.IsNullOrEmpty(m_StrTextWatcherBuffer) && string.IsNullOrEmpty(strBuffer)) {
            RefreshDialog(); // reset in case of back
            return;
        }

        m_StrTextWatcherBuffer = strBuffer;
        // A trailing CR from the keyboard only closes the keyboard and leaves the current filter
        // unchanged.
        if (m_StrTextWatcherBuffer.EndsWith(CWKLNG.CR)) {
            // drop editor if '\n' passed by kbd
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            return;
        }
        
        WkDataTable searchResult = (WkDataTable)m_OriginalData.Clone();

        // Prefix match first, substring match as fallback. Example: plates AB1 and XAB searched
        // with "AB" give only AB1; "B1" finds no prefix and falls back to AB1. Wildcards are
        // bracketed, e.g. 5% becomes 5[%].
        string strFilter = EscapeLikeValue(m_StrTextWatcherBuffer);

        // like x%
        DataRow[] entries = m_OriginalData.Select(CWKLNG.NOWKT("VEHICLE_ID LIKE '") + strFilter + CWKLNG.NOWKT("%'"));

        // otherwise like %x%
        if (entries.Length == 0)
            entries = m_OriginalData.Select(CWKLNG.NOWKT("VEHICLE_ID LIKE '%") + strFilter + CWKLNG.NOWKT("%'"));

        // import unique rows
        searchResult.ImportRowsUnique(entries, CWKLNG.NOWKT("ID"));

        // prepare no entry found!
        if (entries.Length == 0)
            searchResult.Rows.Add(CWKLNG.NOWKT("-1"), LNG.DE(CWKLNG.WKT_(73132))); // No data found

        // replace data!
        m_ActualData.SetData(searchResult.Rows[0]);

        // notify changes for recyclerAdapter!
        m_FazListAdapter.NotifyDataSetHasChanged();
        // The adapter is notified and the view invalidated, so the list shows the new rows.
        m_FazListView.InvalidateThis();
    } // OnSearchTextChanged

    // --------------------------------------------------------------------------
    private void OnClickTableDlg52(object sender, System.EventArgs args) {
        // Only row taps are handled. The previously marked row is reset to white before the new
        // row becomes current.
        if(sender is IWkTableRowWrapper) {

            // recover last marked row
            if (m_CurrentRow != null)
                ((IWkHasBgColor)m_CurrentRow).SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
            m_CurrentRow = (IWkTableRowWrapper)sender;

            // get fz-data
            object content = ((IWkHasTag)sender).GetTag();
            if(content != null) {

                string[] values = ((IWkHolder<string[]>)content).Value;
                // The "no data found" row carries "-1" and selects nothing.
                if (values[0] == CWKLNG.NOWKT("-1"))
                    return;
                m_strTruckExtNr = values[0];
                
                // The external number is looked up in table Fahrzeug. If it is not found, both
                // truck number and label become the external number.
                using (CDbCursorSql dbCursor = new CDbCursorSql()) {

                    // fetch all necessary DB data
                    dbCursor.SQLQuery(string.Format(CWKLNG.NOWKT("SELECT FAHRZEUG_ID, FAHRZEUG_BCID, FAHRZEUG_KENNZEICHEN FROM Fahrzeug WHERE FAHRZEUG_EXT_NUM = '{0}'"), SqlText(m_strTruckExtNr)));
                     if(dbCursor.MoveFirst()) { 
                        m_strTruckNr = dbCursor.GetString(CWKLNG.NOWKT("FAHRZEUG_ID"));
                        m_strTruckBezeichnung = dbCursor.GetString(CWKLNG.NOWKT("FAHRZEUG_KENNZEICHEN"));
                    } else {
                        m_strTruckNr = m_strTruckBezeichnung = m_strTruckExtNr;
                    }

                // The plate is stored in ThreadData, so the telemetry checks in ShowDialog and
                // later handlers see a chosen vehicle.
                ThreadData.Instance.m_strFazKennzeichen = m_strTruckBezeichnung;
                }

                // When availability data exist for the plate, driver and odometer are taken from
                // it.
                if (FzVerfuegbar?.ContainsKey(m_strTruckBezeichnung) == true) {
                    VehicleContainer selectedFz = (VehicleContainer)FzVerfuegbar[m_strTruckBezeichnung];
                    m_strFahrerNr = selectedFz.DriverId;
                    ThreadData.Instance.m_strFahrer1ID = m_strFahrerNr;
                    m_dOdometerKM = selectedFz.OdometerKm;
                }

                m_bServiceFahrzeugListe = false;
                ThreadData.Instance.m_strFahrer1ID = string.Empty;
               
                // The new instance opens the normal form in scroll layout with the chosen truck
                // and keeps the caller's callback.
                CAnmeldung anmeldung = new CAnmeldung(true, ((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_bRollenAuswahl, m_strFahrerNr, m_strBeifahrerNr, m_strTruckNr, m_strTrailerNr, m_bTourActivation, m_bGas10EingabeBeifahrer, m_bServiceFahrzeugListe, m_dOdometerKM, m_dFahrzeugWechsel_KmStandManuell, m_iModusFahrerBeifahrer);
                anmeldung.m_ModalEvent = m_ModalEvent; // return to parent menue model
                Dispose();
            }
        }
    } // OnClickTableDlg52

    // --------------------------------------------------------------------------
    /// <summary>
    /// Vehicle list (dialog 52): a search field (OnSearchTextChanged filters VEHICLE_ID) over the
    /// vehicles of table Fahrzeug; a row's tag is its external number (ID), which
    /// OnClickTableDlg52 takes over. The top button switches to the manual entry.
    /// </summary>
    public void InitializePage_ServiceFahrzeugListe() {
        m_DialogNummer = 52;
        SetTitel(LNG.DE(CWKLNG.WKT_(62143)));

        AddTopButton(LNG.DE(CWKLNG.WKT_(16276)), new WkEventHandler(OnManuell));
        SetHeader();

        AddEditBox(CWKLNG.NOWKT("IDC_SUCHE"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(null, OnSearchTextChanged));
        AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

        // Every vehicle is loaded at once, sorted by plate; searches then filter this table in
        // memory.
        using (CDbCursorSql dbCursor = new CDbCursorSql()) {
            dbCursor.Open(CWKLNG.NOWKT("SELECT FAHRZEUG_EXT_NUM AS ID, FAHRZEUG_KENNZEICHEN AS VEHICLE_ID FROM Fahrzeug ORDER BY FAHRZEUG_KENNZEICHEN"));
            m_OriginalData = dbCursor.ToDataTable();
        }
        m_ActualData = new WkArray<System.Data.DataRow>();
        if (m_OriginalData.Rows.Count > 0)
            m_ActualData.SetData(m_OriginalData.Rows[0]);
        else
            m_ActualData.SetData(new System.Data.DataRow[0]);

        // The adapter shows the ID column and routes taps to OnClickTableDlg52.
        m_FazListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickTableDlg52), new string[] { CWKLNG.NOWKT("ID") });
        m_FazListView = AddListView(CWKLNG.NOWKT("IDC_FAHRZEUGLISTE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(string.Empty), m_FazListAdapter);

        ResumePageLayout(RootElement);
    } // InitializePage_ServiceFahrzeugListe

    // --------------------------------------------------------------------------
    public void InitializePage_Rollenauswahl() {
        // Back is disabled on the role page; extras are offered only when the page has a parent.
        DisableBackButton();
        SetTitel(LNG.DE(CWKLNG.WKT_(21002) + CWKLNG.BL + CWKLNG.WKT_(31926)));

        // Menuebar
        if (m_Parent != null) {
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(22411)), OnExtras);
            AddMenueBarSpace();
        }
        // Infos
        AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(72990)), OnInfo);
        AddMenueBarSpace();

        // Fixpunkt
        AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(73074)), ExitOnClick);

        AddStatusBar(LNG.DE(CWKLNG.WKT_(82969)) + CWKLNG.NOWKT(":"), false);

        // FILLER1 is the horizontal anchor that the role choosers are placed against.
        AddLabel(CWKLNG.NOWKT("FILLER1"), WkEnvironment.Instance.IsXForm ? (BelowPreviousElement + Place_at(Locate.CenterHorizontal, CWKLNG.NOWKT("MAINLAYOUT"))) : BelowPreviousElement, WkEnvironment.Instance.IsXForm ? WkElementProperties.CreateSize(WrapWidth, 0.001) : CMDEPage.Size_WrapContent, CWKLNG.NOWKT("      "), NullWkEventHandler);
        AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

        if (!WkEnvironment.Instance.IsXForm)
            AddFiller(AutoID, BelowPreviousElement, 1);

        // Rollenauswahl "1" offers driver and preloader, "2" all three roles, "3" driver and
        // unloader; any other value shows no chooser.
        string TypClient = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("Rollenauswahl"), CWKLNG.NOWKT("0"));
        if (TypClient == CWKLNG.NOWKT("1")) {
            if (!WkEnvironment.Instance.IsXForm)
                AddFiller(AutoID, BelowPreviousElement, 1);

            // Fahrer
            AddChooser(AutoID, BelowPreviousElement + Place_at(WkEnvironment.Instance.IsXForm ? Locate.CenterHorizontal : Locate.RightOf, CWKLNG.NOWKT("FILLER1")), EditTextProps(0.7), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER), CWKLNG.BL + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(3940)), null, new WkEventHandler(OnRolleFahrer));
            if (!WkEnvironment.Instance.IsXForm)
                AddFiller(AutoID, BelowPreviousElement, 1);
            // Vorlader
            AddChooser(AutoID, BelowPreviousElement + Place_at(WkEnvironment.Instance.IsXForm ? Locate.CenterHorizontal : Locate.RightOf, CWKLNG.NOWKT("FILLER1")), EditTextProps(0.7), m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEIFAHRER), CWKLNG.BL + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(82284)), null, new WkEventHandler(OnRolleVorlader));
        }
        else if (TypClient == CWKLNG.NOWKT("2")) {
            // Fahrer
            AddChooser(AutoID, BelowPreviousElement + Place_at(WkEnvironment.Instance.IsXForm ? Locate.CenterHorizontal : Locate.RightOf, CWKLNG.NOWKT("FILLER1")), EditTextProps(0.7), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER), CWKLNG.BL + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(3940)), null, new WkEventHandler(OnRolleFahrer));
            if (!WkEnvironment.Instance.IsXForm)
                AddFiller(AutoID, BelowPreviousElement, 1);
            // Vorlader
            AddChooser(AutoID, BelowPreviousElement + Place_at(WkEnvironment.Instance.IsXForm ? Locate.CenterHorizontal : Locate.RightOf, CWKLNG.NOWKT("FILLER1")), EditTextProps(0.7), m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEIFAHRER), CWKLNG.BL + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(82284)), null, new WkEventHandler(OnRolleVorlader));
            if (!WkEnvironment.Instance.IsXForm)
                AddFiller(AutoID, BelowPreviousElement, 1);
            // Entlader
            AddChooser(AutoID, BelowPreviousElement + Place_at(WkEnvironment.Instance.IsXForm ? Locate.CenterHorizontal : Locate.RightOf, CWKLNG.NOWKT("FILLER1")), EditTextProps(0.7), m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEIFAHRER), CWKLNG.BL + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(82285)), null, new WkEventHandler(OnRolleEntlader));
        }
        else if (TypClient == CWKLNG.NOWKT("3")) {
            if (!WkEnvironment.Instance.IsXForm)
                AddFiller(AutoID, BelowPreviousElement, 1);
            // Fahrer
            AddChooser(AutoID, BelowPreviousElement + Place_at(WkEnvironment.Instance.IsXForm ? Locate.CenterHorizontal : Locate.RightOf, CWKLNG.NOWKT("FILLER1")), EditTextProps(0.7), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER), CWKLNG.BL + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(3940)), null, new WkEventHandler(OnRolleFahrer));
            if (!WkEnvironment.Instance.IsXForm)
                AddFiller(AutoID, BelowPreviousElement, 1);
            // Entlader
            AddChooser(AutoID, BelowPreviousElement + Place_at(WkEnvironment.Instance.IsXForm ? Locate.CenterHorizontal : Locate.RightOf, CWKLNG.NOWKT("FILLER1")), EditTextProps(0.7), m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEIFAHRER), CWKLNG.BL + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(82285)), null, new WkEventHandler(OnRolleEntlader));
        }

        ResumePageLayout(RootElement);
    } // InitializePage_Rollenauswahl

    // --------------------------------------------------------------------------
    public void OnRolleFahrer(object sender, EventArgs args) {
        // Role numbers: 0 driver, 1 preloader, 2 unloader, matching the status bar mapping in
        // InitializePage.
        RolleUebernehmen(0);
    } // OnRolleFahrer

    public void OnRolleVorlader(object sender, EventArgs args) {
        RolleUebernehmen(1);
    } 

    public void OnRolleEntlader(object sender, System.EventArgs args) {
        RolleUebernehmen(2);
    } 

    // --------------------------------------------------------------------------
    public void RolleUebernehmen(int iRolle) {
        // Roles 1 and 2 first log out automatically, remove truck and trailer and delete old
        // tours, so a non-driver role starts without a vehicle or tour.
        if (iRolle == 1 || iRolle == 2) {
            // Neuen Fahrer usw. anfordern
            TourenUtils.FahrerAbmeldenAutomatik(false);
            TourenUtils.TruckTrailerEntfernen();
            TourenUtils.DeleteAlteTourenUndSchreibeSetup();
        }

        CBcSetup.Instance.m_iRolle = iRolle;
        string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_ROLLE = {0}"), iRolle);
        CBcSetup.Instance.WriteSetup(strSql);

        m_bRollenAuswahl = false;
        // The new role is persisted, and the login form, or the vehicle list when telemetry exists
        // without Fahrer1ID, is built next.
        m_bServiceFahrzeugListe = TourenUtils.DatenAusTelemetrieVorhanden() && string.IsNullOrEmpty(ThreadData.Instance.m_strFahrer1ID);
        RefreshDialog();
    } // RolleUebernehmen

    // --------------------------------------------------------------------------
    bool IWkModalDlg.ReturnToParent(bool refreshDialog) {
        // Explicit interface member that forwards to the base implementation.
        return base.ReturnToParent(refreshDialog);
    } // IWkModalDlg.ReturnToParent

    // --------------------------------------------------------------------------
    // Text für ein SQL-Literal in Hochkommas aufbereiten
    private static string SqlText(string value) {
        // Doubles single quotes for use inside a quoted SQL literal; null stays null. Example: A'B
        // becomes A''B.
        return value == null ? null : value.Replace("'", "''");
    } // SqlText

    // --------------------------------------------------------------------------
    // Suchtext für einen LIKE-Ausdruck der DataTable aufbereiten
    private static string EscapeLikeValue(string value) {
        // Escapes text for DataTable LIKE: *, %, [ and ] are bracketed and quotes doubled.
        // Example: a[1 becomes a[[]1.
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value) {
            if (c == '*' || c == '%' || c == '[' || c == ']')
                sb.Append('[').Append(c).Append(']');
            else if (c == '\'')
                sb.Append("''");
            else
                sb.Append(c);
        }
        return sb.ToString();
    } // EscapeLikeValue

    // --------------------------------------------------------------------------
} // class CAnmeldung
} // namespace BusinessLogik
