/*
 * Builds and runs the task screen for one tour stop. It decides from the configuration, the stop's
 * data and the session settings which tab pages to create, orders them, and then either shows them
 * or completes the stop at once. The static factory reads the settings and calls the constructor,
 * which stores the flags and then runs InitializeData and InitializePage in that order. Every
 * child tab reports back through ModalEvent, which leads either to OnOK or to the interrupt
 * dialog. OnOK checks for open units and deposits, then TourpositionAbschliessen may collect a
 * signature and sends the stop records inside a wait-cursor callback. DialogBeenden notifies the
 * caller's handler and disposes the screen; static fields carry state from one instance to the
 * next.
 */
using Interfaces;

using PageBase;




using System;
using System.Collections.Generic;

using WkBase;

namespace BusinessLogik {
    /// <summary>
    /// Tab-holding dialog for one tour stop. The constructor does all the work, so creating an
    /// instance can already finish the stop or return to the parent.
    /// </summary>
    public class CAufgaben : WkBasicDialog, IWkIsTabHolderPage, IWkModalDlg {
        public System.EventHandler ClickEventHander { get; set; }

        /// <summary>
        /// Created in InitializePage from the ordered tab array and set to null again by Dispose,
        /// so any code that runs after disposal finds it empty.
        /// </summary>
        public MDETabholder Tabholder { get; private set; }
        /// <summary>
        /// Handler that receives the final result. DialogBeenden and the Lademittel follow-up path
        /// in OnOK call it; when it is null they show an error and return to the parent instead.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent = null;
        /// <summary>
        /// Passed as the first argument of SendeAlleLadestati_Laden in both closing paths; no shown
        /// code assigns it.
        /// </summary>
        private bool m_bDummyAuftragUngeplanteAbholung = false;
        /// <summary>
        /// Selects the Lademittel tab variant: 1 builds CLademittel, 2 or 3 builds CLademittel_2,
        /// and any other value builds no Lademittel tab. The factory reads it from
        /// LademittelLeergut/Lademittel with a default of 1.
        /// </summary>
        private int m_iLademittelExist = 1;
        /// <summary>
        /// Enables the empty-goods tab; it is only built when TourenUtils.LeergutaufnahmeMoeglich
        /// also agrees for the stop.
        /// </summary>
        private bool m_bLeergutExist = true;
        /// <summary>
        /// Stop type flags filled in the constructor from TourenUtils. InitializePage uses them to
        /// skip the customer-number lookup at depots.
        /// </summary>
        private bool m_bIstStartlager = false;
        private bool m_bIstZiellager = false;
        private bool m_bLademittel2Exist = false;
        /// <summary>
        /// True for a copied stop. Such a stop loses its loading tab, except for one Firma value in
        /// the edit branch.
        /// </summary>
        private bool m_bIstKopierteTp = false;
        /// <summary>
        /// Enables the deposit tab and deposit completion checks; a Firma override in the
        /// constructor can force it to false.
        /// </summary>
        private bool m_bPfandExist = false;
        /// <summary>
        /// Enables the returns tab. Only the constructor's Firma override sets it, and it also
        /// makes records be written when the stop is closed.
        /// </summary>
        private bool m_bRetoureExist = false;
        /// <summary>
        /// When true, the signature is taken right after the deposit step and not at the end, so
        /// the end-of-stop path asks for one only if none is stored yet.
        /// </summary>
        private bool m_bUnterschriftNachPfandAufrufen = false;
        /// <summary>
        /// Read-only mode: any tab result or cancel returns straight to the parent, and no stop
        /// records are written.
        /// </summary>
        private bool m_bShowOnly = false;
        /// <summary>
        /// Follow-up capture of Lademittel: suppresses the loading and unloading tabs, and makes
        /// OnOK post Lademittel differences instead of closing the stop.
        /// </summary>
        private bool m_bLademittelNacherfassung = false;
        /// <summary>
        /// Set once the resource action tab has been built.
        /// </summary>
        private bool m_bRessourcenExist = false;
        /// <summary>
        /// Computed by InitializeData. When true, the first processable tab is selected and the
        /// automatic OK is skipped on the first visit to a stop.
        /// </summary>
        private bool m_bForceShowFirstTab = false;

        /// <summary>
        /// Static, so it outlives instances. It records which stop the screen was last opened for,
        /// and Reset clears it.
        /// </summary>
        private static string m_strLastDoneTourPosID = null;
        private string m_strTourPosID = null;
        /// <summary>
        /// Signature data carried across rebuilds. RefreshTabhholder and the cancel paths pass
        /// these values to the new instance.
        /// </summary>
        private string m_strUnterschrift = null;
        private string m_strMitarbeiterName = null;

        /// <summary>
        /// Static tab-order selector for ResortPages. The constructor assigns it only when a
        /// condition matches, so a value set by an earlier instance stays in place otherwise.
        /// </summary>
        private static Signature m_Signature = Signature.S81234567;

        /// <summary>
        /// Each member picks one ordering sequence in ResortPages; two of them keep the original
        /// order.
        /// </summary>
        private enum Signature {
            S_RENVIVO = 0,
            S81234567 = 1,
            S12345678 = 2,
            S1234567 = 3,
            S12534 = 4,
            S123465 = 5,
            S_CALRILIA_BT = 6,
        }

        /// <summary>
        /// When true, some tabs are created even without matching data. OnOK sets it back to false.
        /// </summary>
        public static bool AlleRegisterAnzeigen { get; private set; }

        public static void SetAlleRegisterAnzeigen(bool b) {
            AlleRegisterAnzeigen = b;
        }

        /// <summary>
        /// Clears the static state that links one opening of the screen to the next: the last stop
        /// ID and the Lademittel follow-up marker.
        /// </summary>
        public static void Reset() {
            m_strLastDoneTourPosID = null;
            EsWurdenKeineLademittelNacherfasst = false;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal. For example, a'b
        /// becomes a''b, and null stays null.
        /// </summary>
        private static string SqlText(string value) {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Reads the Lademittel, Leergut and deposit settings, works out the flags and builds the
        /// screen. modalEvent is passed to the constructor, so the caller needs no separate
        /// DoModalNotBlocking call.
        /// </summary>
        public static CAufgaben ShowDialog_DoModalNotBlocking(
            IWkGrafik grafikAdapter,
            IWkBasicDialog parent,
            bool showOnly,
            bool bLademittelNacherfassung,
            string strTourPosID,
            string strUnterschrift,
            string strMitarbeiterName,
            IWkModalDlgEventHandler modalEvent)
        {
            // Lademittel defaults to 1 and Leergut to 0, so without configuration the first
            // Lademittel tab variant is on and empty goods are off.
            int iLademittelExist = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("Lademittel"), 1);
            bool bLeergutExist = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("Leergut"), 0) > 0;

            // For these three Firma values, empty goods are never offered at the start depot,
            // whatever the Leergut setting says.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") ||
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR") ||
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")) {

                if (TourenUtils.IstStartLager(strTourPosID)) {
                    bLeergutExist = false;
                }
            }
            // Both flags stay false unless deposit processing is enabled.
            bool bPfandExist = false;
            bool bUnterschriftNachPfandAufrufen = false;
            // Only SOLVONOR asks for the signature right after the deposit step, and only when
            // deposit processing is enabled.
            if (TourenUtils.PfandProcessingEnabled()) {
                bPfandExist = true;
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR")) {
                    bUnterschriftNachPfandAufrufen = true;
                }
            }

            // The constructor does the whole build, so the returned instance is already showing or
            // has already finished.
            return new CAufgaben(grafikAdapter, parent, iLademittelExist, bLeergutExist, bPfandExist, bUnterschriftNachPfandAufrufen, showOnly, bLademittelNacherfassung, strTourPosID, strUnterschrift, strMitarbeiterName, modalEvent);
        }

        /// <summary>
        /// Replaces the result handler and returns this so the call can be chained after
        /// ShowDialog-style factories.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter) {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Order matters here: the tab-order selector and the flags must be set before
        /// InitializeData and InitializePage run, because those read them.
        /// </summary>
        public CAufgaben(IWkGrafik grafikAdapter,
            IWkBasicDialog parent,
            int iLademittelExist,
            bool LeergutExist,
            bool PfandExist,
            bool UnterschriftNachPfandAufrufen,
            bool showOnly,
            bool bLademittelNacherfassung,
            string strTourPosID,
            string strUnterschrift,
            string strMitarbeiterName,
            IWkModalDlgEventHandler modalEvent) {

            // The Firma checks run in sequence and the last match wins. The fuel setting is
            // checked last, so it overrides any Firma-based ordering.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") ||
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR") ||
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")) {
                m_Signature = Signature.S12534;
            }
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA")) {
                m_Signature = Signature.S123465;
            }
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) {
                m_Signature = Signature.S_RENVIVO;
            }
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0) {
                m_Signature = Signature.S_CALRILIA_BT;
            }

            // Start time for the construction duration that is logged at the end.
            long lStartTime = JalreRio.WkUtil.CurrentTimeMillis();
            m_bLademittelNacherfassung = bLademittelNacherfassung;
            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;
            // Static field overwritten by each new instance. SelectTabPage uses it to decide
            // whether to log tab changes.
            m_IstBarzahler = TourenUtils.KundeIstBarzahler(m_strTourPosID);

            m_Parent = parent;
            // A top-level screen uses the given adapter directly; a child screen gets an adapter
            // derived from the parent.
            if (parent == null) {
                m_GrafikAdapter = grafikAdapter;
            }
            else {
                m_GrafikAdapter = grafikAdapter.CreateAdapterForChildPage(parent, false);
            }

            CurrentPage = this;

            m_bIstStartlager = TourenUtils.IstStartLager(strTourPosID);
            m_bIstZiellager = TourenUtils.IstZielLager(strTourPosID);
            m_bIstKopierteTp = TourenUtils.IstKopierteTp(strTourPosID);

            // The constructor argument becomes the result handler; DoModalNotBlocking can replace
            // it later.
            m_ModalEvent = modalEvent;
            m_iLademittelExist = iLademittelExist;
            m_bPfandExist = PfandExist;

            // For CYRIVIK the returns tab is always shown and the deposit tab never, whatever the
            // caller passed. This must run after m_bPfandExist is assigned, or the caller's value
            // would win.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CYRIVIK")) {
                m_bRetoureExist = true; // immer anzeigen
                m_bPfandExist = false; // niemals anzeigen
            }

            // Stored after the Firma override; these fields are not affected by it.
            m_bUnterschriftNachPfandAufrufen = UnterschriftNachPfandAufrufen;
            m_strUnterschrift = strUnterschrift;
            m_strMitarbeiterName = strMitarbeiterName;
            m_bLeergutExist = LeergutExist;

            // Only this Firma value enables the second Lademittel flag, which is used for the GERU
            // tab decisions.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA")) {
                m_bLademittel2Exist = true;
            }
            // InitializeData must run first because InitializePage reads m_bForceShowFirstTab.
            InitializeData();
            InitializePage();

            JalreRio.WkEnvironment.Instance.Logger.log(GetType().Name + CWKLNG.NOWKT(" dt=") + (JalreRio.WkUtil.CurrentTimeMillis() - lStartTime).ToString());
        }

        /// <summary>
        /// Forces the first tab only on the first opening for a stop. For example: opening stop A
        /// gives true, reopening A (as RefreshTabhholder does) gives false, and then opening B
        /// gives true again.
        /// </summary>
        private void InitializeData() {
            if (m_strLastDoneTourPosID != null &&
                m_strLastDoneTourPosID == m_strTourPosID) {
                m_bForceShowFirstTab = false;
            }
            else {
                m_strLastDoneTourPosID = m_strTourPosID;
                m_bForceShowFirstTab = true;
            }
        }

        /// <summary>
        /// Builds every tab that applies, orders them with ResortPages and creates the tab bar. In
        /// read-only mode it shows that bar; otherwise it either selects the first unfinished tab
        /// or completes the stop through OnOK.
        /// </summary>
        protected void InitializePage() {

            // Worked out before any tab exists. Both checks look up movement data only when the
            // matching flag is set.
            bool bPfandIsDone = PfandVerarbeitungIstAbgeschlossen();
            bool bRetoureIsDone = RetoureVerarbeitungIstAbgeschlossen();
            // Stays false here and is passed to the unloading and loading tab factories.
            bool bIstGastLager = false;

            {
                // Makes sure the check-list icons are available to the adapter before the tabs use
                // them.
                m_GrafikAdapter.ExportImageIfNotExists(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_LEER_WV);
                m_GrafikAdapter.ExportImageIfNotExists(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV);
                m_GrafikAdapter.ExportImageIfNotExists(PrabordBasePage.PrabordIcons.IDI_KO_WV);
            }

            // Unloading status code for CEntladen, 100 unless Aktionen/STATUS_ENTLADEN is set.
            int iStatusEntladen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);

            CEntladen entladenTab = null;
            CLaden ladenTab = null;
            CLadenTHM ladenTHMTAB = null;
            CEntladenTHM entladenTHMTAB = null;
            CWertsendungenTAB wertsendungTab = null;
            IWkTabPage brennTreibstoffeKundenInfoTab = null;
            IWkTabPage brennTreibstoffeLiefernTab = null;
            IWkTabPage brennTreibstoffeCheckListenTab = null;
            IWkTabPage brennTreibstoffeCheckListen2Tab = null;

            // Current resource state from setup; it is shared by the THM loading tab and the
            // resource action tab.
            TourRessourcenHandler trh = new TourRessourcenHandler();
            trh.LoadIstFromSetUp();

            // The first block of tabs is chosen by Firma or mode: RENVIVO gets value and THM tabs,
            // BrennTreibstoffe gets the fuel tabs, and everyone else gets plain unloading and
            // loading.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) {
                // AlleRegisterAnzeigen forces the value tab and the loading THM tab even when the
                // stop has no matching data.
                if (AlleRegisterAnzeigen || TourenUtils.WertsendungExists(m_strTourPosID)) {
                    wertsendungTab = (CWertsendungenTAB)CWertsendungenTAB.ShowDialog(m_GrafikAdapter, this, CWKLNG.WKT_(68398), m_bShowOnly, m_strTourPosID)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                }
                if (AlleRegisterAnzeigen || TourenUtils.ExistLadeVersandeinheiten(m_strTourPosID)) {
                    ladenTHMTAB = (CLadenTHM)CLadenTHM.ShowDialog(m_GrafikAdapter, this, CWKLNG.WKT_(96511), m_bShowOnly, m_strTourPosID, trh)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                }
                // The unloading THM tab depends only on unloading units existing;
                // AlleRegisterAnzeigen does not force it.
                if (TourenUtils.ExistEntladeVersandeinheiten(m_strTourPosID)) {
                    entladenTHMTAB = (CEntladenTHM)CEntladenTHM.ShowDialog(m_GrafikAdapter, this, CWKLNG.WKT_(97647), m_bShowOnly, m_strTourPosID)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0) {
                // Fuel mode always builds the customer info, delivery and first checklist tabs.
                brennTreibstoffeKundenInfoTab = (CBrennTreibstoffeKundenInfo)CBrennTreibstoffeKundenInfo.ShowDialog(m_GrafikAdapter, this, CWKLNG.WKT_(97271), m_bShowOnly, m_strTourPosID)
                    .DoModalNotBlocking(
                    new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                    {
                        ModalEvent(sender, result);
                    }));

                brennTreibstoffeLiefernTab = (CBrennTreibstoffeLiefern)CBrennTreibstoffeLiefern.ShowDialog(m_GrafikAdapter, this, CWKLNG.WKT_(13826), m_bShowOnly, m_strTourPosID)
                    .DoModalNotBlocking(
                    new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                    {
                        ModalEvent(sender, result);
                    }));

                // Checklist activity from Checklisten/Taetigkeit_1, default "0", converted to an
                // int and mapped to the action ID the checklist tab needs.
                string strActivity = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_1"), CWKLNG.NOWKT("0"));
                int iRetAktionID = TourenUtils.GetAktionCheckListenID(JalreRio.WkUtil.ToInt(strActivity));
                brennTreibstoffeCheckListenTab = (CCheckListe)CCheckListe.ShowDialog(m_GrafikAdapter, this, iRetAktionID, strActivity, true, CWKLNG.WKT_(97272), m_bShowOnly)
                    .DoModalNotBlocking(
                    new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                    {
                        ModalEvent(sender, result);
                    }));

                // The second checklist tab is built only for stops that
                // CBrennTreibstoffeLiefern.Planversorgt accepts.
                if (CBrennTreibstoffeLiefern.Planversorgt(m_strTourPosID)) {
                    strActivity = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_2"), CWKLNG.NOWKT("0"));
                    iRetAktionID = TourenUtils.GetAktionCheckListenID(JalreRio.WkUtil.ToInt(strActivity));
                    brennTreibstoffeCheckListen2Tab = (CCheckListe)CCheckListe.ShowDialog(m_GrafikAdapter, this, iRetAktionID, strActivity, false, CWKLNG.WKT_(33571), m_bShowOnly)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                }
            }
            else {
                // During Lademittel follow-up capture, neither the unloading nor the loading tab
                // is built.
                if (!m_bLademittelNacherfassung && TourenUtils.ExistEntladeVersandeinheiten(m_strTourPosID)) {
                    entladenTab = (CEntladen)CEntladen.ShowDialog(m_GrafikAdapter, this, m_bShowOnly, m_strTourPosID, bIstGastLager, CEntladen.AnzeigeModusListe.eStandard, iStatusEntladen)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                }
                if (!m_bLademittelNacherfassung && TourenUtils.ExistLadeVersandeinheiten(m_strTourPosID)) {
                    ladenTab = (CLaden)CLaden.ShowDialog(m_GrafikAdapter, this, m_bShowOnly, m_strTourPosID, bIstGastLager, CLaden.AnzeigeModusListe.eKundenbezug)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                }
            }

            // Tabs of the second block. Any tab left null is simply absent from the ordered array.
            IWkTabPage ressourcenAktionAnzeigenTAB = null;
            IWkTabPage pfandTab = null;
            IWkTabPage retoureTab = null;
            IWkTabPage lmTab = null;
            IWkTabPage ninoxGERUTab = null;
            IWkTabPage leergutTab = null;
            IWkTabPage dienstleistungTab = null;
            // Resource management defaults to on (1), and it is skipped in read-only mode.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("RessourcenVerwaltung"), CWKLNG.NOWKT("RessourcenWechsel"), 1) != 0 && !m_bShowOnly) {
                int iZuordCount = 0;
                int iResetCount = 0;
                // Counts resource assignments and resets for this stop, which decide whether the
                // resource tab is needed.
                RESSOURCE_DATEN.CheckTourResourcenWechsel(CBcSetup.Instance.m_strTourID, m_strTourPosID, out iZuordCount, out iResetCount);
                if (AlleRegisterAnzeigen || (iZuordCount > 0 || iResetCount > 0)) {
                    // The target state starts from the setup and is then adjusted. Resets are
                    // removed before assignments are applied, so a type found in both lists ends
                    // up set.
                    TourRessourcenHandler trhSoll = new TourRessourcenHandler();
                    trhSoll.LoadSollFromSetUp();
                    List<RESSOURCE_DATEN> resDaten = new List<RESSOURCE_DATEN>();
                    if (iResetCount > 0) {
                        // In the reset branch the records are fetched with 0 as the third
                        // argument, and each returned type is removed from the target state.
                        RESSOURCE_DATEN.GetTourRessourcen(CBcSetup.Instance.m_strTourID, m_strTourPosID, 0, resDaten);
                        foreach (var res in resDaten) {
                            trhSoll.RemoveRessource(res.iTyp);
                        }
                    }

                    if (iZuordCount > 0) {
                        // The list is reused, so it is cleared before the assignment records are
                        // fetched.
                        resDaten.Clear();
                        RESSOURCE_DATEN.GetTourRessourcen(CBcSetup.Instance.m_strTourID, m_strTourPosID, 1, resDaten);
                        foreach (var res in resDaten) {
                            trhSoll.SetRessource(res.iTyp, res.strRessourceNr, res.strPlombennummer);
                        }
                    }
                    m_bRessourcenExist = true;
                    // Gets both the current and the target resource handlers, so the tab can show
                    // the change between them.
                    ressourcenAktionAnzeigenTAB = (IWkTabPage)new CRessourcenAktionTAB(m_GrafikAdapter, this, m_bShowOnly, CBcSetup.Instance.m_strTourID, m_strTourPosID, trh, trhSoll, null, false)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                }
            }

            bool bIstKartendurchgangUndGastLager = false;
            // For this Firma value, stops that are neither start nor destination depot look up the
            // customer number. When no row matches, strKdNr is empty, so StartsWith is never
            // called on null from this path.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA")) {
                if (m_bIstStartlager || m_bIstZiellager) {
                    bIstKartendurchgangUndGastLager = false;
                }
                else {
                    string strKdNr;
                    using (var cursor = new CDbCursorSql()) {
                        // Both IDs pass through SqlText because they are placed inside quoted
                        // literals.
                        cursor.Open(string.Format(CWKLNG.NOWKT("SELECT TOURPOS_KDNR FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"),
                            SqlText(m_strTourPosID), SqlText(CBcSetup.Instance.m_strTourID)));

                        if (cursor.MoveFirst()) {
                            strKdNr = cursor.GetString(CWKLNG.NOWKT("TOURPOS_KDNR"));
                        }
                        else {
                            strKdNr = "";
                        }
                    }
                    if (!strKdNr.StartsWith(CWKLNG.NOWKT("S4K"))) {
                        bIstKartendurchgangUndGastLager = false;
                    }
                }
            }

            // Gates the Lademittel and GERU tabs in both branches.
            bool bLademittelaufnahmeMoeglich = TourenUtils.LademittelaufnahmeMoeglich(m_strTourPosID);

            // Read-only branch. Deposit and returns tabs appear only when movement data exists for
            // the stop, because there is nothing to show without it.
            if (m_bShowOnly) {
                // Empty unloading tabs are left out of the read-only bar.
                if (entladenTab != null && (entladenTab.ItemCount <= 0)) {
                    entladenTab = null;
                }
                // A copied stop never shows its loading tab in read-only mode.
                if ((ladenTab != null && (ladenTab.ItemCount <= 0)) || m_bIstKopierteTp) {
                    ladenTab = null;
                }
                if (m_bPfandExist && TourenUtils.PfandaufnahmeMoeglich(m_strTourPosID)) {
                    if (CTourBewegungsDaten.Instance.GET_TourVEDatenCount(CBcSetup.Instance.m_strTourID, m_strTourPosID, "") > 0) {
                        pfandTab = (IWkTabPage)new CPfand(m_GrafikAdapter, this, m_bShowOnly, m_strTourPosID)
                            .DoModalNotBlocking(
                            new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                            {
                                ModalEvent(sender, result);
                            }));
                    }
                }
                if (m_bRetoureExist) {
                    if (CTourBewegungsDaten.Instance.GET_TourVEDatenCount(CBcSetup.Instance.m_strTourID, m_strTourPosID, "") > 0) {
                        retoureTab = (IWkTabPage)new CRetoure(m_GrafikAdapter, this, m_bShowOnly, m_strTourPosID)
                            .DoModalNotBlocking(
                            new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                            {
                                ModalEvent(sender, result);
                            }));
                    }
                }

                if (bLademittelaufnahmeMoeglich) {
                    // The values 1 and 2 or 3 exclude each other, so at most one Lademittel
                    // variant fills lmTab.
                    if (m_iLademittelExist == 1)
                    {
                        // At the destination depot the tab is only offered if the tour has a
                        // Lademittel stop.
                        if (!TourenUtils.IstZielLager(m_strTourPosID) || TourenUtils.ExistLademittelTP(CBcSetup.Instance.m_strTourID))
                        {
                            lmTab = (IWkTabPage)new CLademittel(m_GrafikAdapter, this, WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") ? JalreRio.LNG.DE(CWKLNG.WKT_(156)) : JalreRio.LNG.DE(CWKLNG.WKT_(9323)), m_bShowOnly, m_strTourPosID, "")
                                .DoModalNotBlocking(
                                new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                                {
                                    ModalEvent(sender, result);
                                }));
                        }
                    }
                    if (m_iLademittelExist == 2 || m_iLademittelExist == 3) {
                        lmTab = (IWkTabPage)new CLademittel_2(m_GrafikAdapter, this, WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") ? JalreRio.LNG.DE(CWKLNG.WKT_(156)) : JalreRio.LNG.DE(CWKLNG.WKT_(9323)), m_bShowOnly, m_strTourPosID)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                    }
                    // Both operands are bools, so the single & gives a logical and that evaluates
                    // both sides.
                    if (m_bLademittel2Exist & bIstKartendurchgangUndGastLager) {
                        ninoxGERUTab = (IWkTabPage)new CLademittel(m_GrafikAdapter, this, CWKLNG.NOWKT("Kowag GERU "), m_bShowOnly, m_strTourPosID, CWKLNG.NOWKT("CALRILIA"))
                            .DoModalNotBlocking(
                            new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                            {
                                ModalEvent(sender, result);
                            }));
                    }
                }
                if (m_bLeergutExist) {
                    if (TourenUtils.LeergutaufnahmeMoeglich(m_strTourPosID)) {
                        leergutTab = (IWkTabPage)new CLeergut(m_GrafikAdapter, this, WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") ? JalreRio.LNG.DE(CWKLNG.WKT_(25159)) : JalreRio.LNG.DE(CWKLNG.WKT_(73121)), m_bShowOnly, m_strTourPosID)
                            .DoModalNotBlocking(
                            new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                            {
                                ModalEvent(sender, result);
                            }));
                    }
                }
                if (TourenUtils.DienstleistungenErfassen(m_strTourPosID)) {
                    dienstleistungTab = (IWkTabPage)new CDienstleistung(m_GrafikAdapter, this, JalreRio.LNG.DE(CWKLNG.WKT_(97766)), m_bShowOnly, m_strTourPosID)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                }
                // The array position is the numbering that the ResortPages sequences use: 1
                // unloading, 2 loading, 3 empty goods, 4 deposit, 5 Lademittel, 6 GERU, 7 returns,
                // 8 resources, 9 unloading THM, 10 loading THM, 11 value, 12 to 15 the fuel tabs
                // and 16 services. The edit branch uses the same layout.
                IWkTabPage[] tabPages = ResortPages(new IWkTabPage[] {
                    entladenTab, ladenTab, leergutTab, pfandTab, lmTab, ninoxGERUTab, retoureTab, ressourcenAktionAnzeigenTAB, entladenTHMTAB, ladenTHMTAB, wertsendungTab, brennTreibstoffeKundenInfoTab, brennTreibstoffeLiefernTab, brennTreibstoffeCheckListenTab, brennTreibstoffeCheckListen2Tab, dienstleistungTab });
                Tabholder = MDETabholder.CreateTabActionBar(m_GrafikAdapter, tabPages);
                // With nothing to show, the user gets one of two messages and the screen returns
                // to the parent with a refresh.
                if (Tabholder.Count == 0) {
                    if (m_bShowOnly)
                        ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(97648)));
                    else
                        ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(73003)));
                    ReturnToParent(true);
                    return;
                }
                // Opens on the first of unloading or loading that still has open items; otherwise
                // the tab bar's default selection stays.
                if (entladenTab != null && entladenTab.offenCount > 0) {
                    SelectTabPage(entladenTab);
                }
                else if (ladenTab != null && ladenTab.offenCount > 0) {
                    SelectTabPage(ladenTab);
                }
                Tabholder.ResumePageLayout();
                ResumePageLayout();
            }
            else {
                // Edit branch. Unlike read-only mode, the deposit tab needs no existing movement
                // data, and the returns tab is built whenever its flag is set.
                if (m_bPfandExist)
                    if (TourenUtils.PfandaufnahmeMoeglich(m_strTourPosID)) {
                        pfandTab = (IWkTabPage)new CPfand(m_GrafikAdapter, this, m_bShowOnly, m_strTourPosID)
                            .DoModalNotBlocking(
                            new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                            {
                                ModalEvent(sender, result);
                            }));
                    }
                if (m_bRetoureExist) {
                    retoureTab = (IWkTabPage)new CRetoure(m_GrafikAdapter, this, m_bShowOnly, m_strTourPosID)
                            .DoModalNotBlocking(
                            new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                            {
                                ModalEvent(sender, result);
                            }));
                }
                if (bLademittelaufnahmeMoeglich) {
                    if (m_iLademittelExist == 1) {
                        if (!TourenUtils.IstZielLager(m_strTourPosID) || TourenUtils.ExistLademittelTP(CBcSetup.Instance.m_strTourID)) {
                            lmTab = (IWkTabPage)new CLademittel(m_GrafikAdapter, this, WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") ? JalreRio.LNG.DE(CWKLNG.WKT_(156)) : JalreRio.LNG.DE(CWKLNG.WKT_(9323)), m_bShowOnly, m_strTourPosID, "")
                                .DoModalNotBlocking(
                                new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                                {
                                    ModalEvent(sender, result);
                                }));
                        }
                    }

                    if (m_iLademittelExist == 2 || m_iLademittelExist == 3) {
                        // For CALRILIA the second Lademittel variant replaces the GERU tab rather
                        // than appearing beside it, and it skips the destination-depot check.
                        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA")) {
                            // For this Firma value there is no destination-depot check; the second
                            // variant is built unless both GERU conditions hold.
                            if (!(m_bLademittel2Exist & bIstKartendurchgangUndGastLager)) {
                                lmTab = (IWkTabPage)new CLademittel_2(m_GrafikAdapter, this, WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") ? JalreRio.LNG.DE(CWKLNG.WKT_(156)) : JalreRio.LNG.DE(CWKLNG.WKT_(9323)), m_bShowOnly, m_strTourPosID)
                                    .DoModalNotBlocking(
                                    new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                                    {
                                        ModalEvent(sender, result);
                                    }));
                            }
                        }
                        else {
                            if (!TourenUtils.IstZielLager(m_strTourPosID) || TourenUtils.ExistLademittelTP(CBcSetup.Instance.m_strTourID)) {
                                lmTab = (IWkTabPage)new CLademittel_2(m_GrafikAdapter, this, WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") ? JalreRio.LNG.DE(CWKLNG.WKT_(156)) : JalreRio.LNG.DE(CWKLNG.WKT_(9323)), m_bShowOnly, m_strTourPosID)
                                    .DoModalNotBlocking(
                                    new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                                    {
                                        ModalEvent(sender, result);
                                    }));
                            }
                        }
                    }

                    if (m_bLademittel2Exist & bIstKartendurchgangUndGastLager) {
                        ninoxGERUTab = (IWkTabPage)new CLademittel(m_GrafikAdapter, this, CWKLNG.NOWKT("Kowag GERU "), m_bShowOnly, m_strTourPosID, CWKLNG.NOWKT("CALRILIA"))
                            .DoModalNotBlocking(
                            new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                            {
                                ModalEvent(sender, result);
                            }));
                    }
                }
                if (m_bLeergutExist) {
                    if (TourenUtils.LeergutaufnahmeMoeglich(m_strTourPosID)) {
                        leergutTab = (IWkTabPage)new CLeergut(m_GrafikAdapter, this, WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") ? JalreRio.LNG.DE(CWKLNG.WKT_(25159)) : JalreRio.LNG.DE(CWKLNG.WKT_(73121)), m_bShowOnly, m_strTourPosID)
                            .DoModalNotBlocking(
                            new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                            {
                                ModalEvent(sender, result);
                            }));
                    }
                }
                if (TourenUtils.DienstleistungenErfassen(m_strTourPosID)) {
                    dienstleistungTab = (IWkTabPage)new CDienstleistung(m_GrafikAdapter, this, JalreRio.LNG.DE(CWKLNG.WKT_(97766)), m_bShowOnly, m_strTourPosID)
                        .DoModalNotBlocking(
                        new IWkModalDlgEventHandler((IWkModalDlg sender, WkModalDlgResult result) =>
                        {
                            ModalEvent(sender, result);
                        }));
                }
                // Empty unloading tabs are disposed before ordering so that they never reach the
                // tab bar.
                if (entladenTab != null && (entladenTab.ItemCount <= 0)) {
                    entladenTab.Dispose();
                    entladenTab = null;
                }

                // For LANRIRIO a copied stop keeps its loading tab; for everyone else a copied stop
                // always loses it.
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO")) {
                    if ((ladenTab != null && (ladenTab.ItemCount <= 0)) && !m_bIstKopierteTp) {
                        ladenTab?.Dispose();
                        ladenTab = null;
                    }
                }
                else {
                    if ((ladenTab != null && (ladenTab.ItemCount <= 0)) || m_bIstKopierteTp) {
                        ladenTab?.Dispose();
                        ladenTab = null;
                    }
                }

                // Same layout as in the read-only branch, so the sequence numbers in ResortPages
                // refer to the same tabs.
                IWkTabPage[] tabPages = ResortPages(new IWkTabPage[] {
                    entladenTab, ladenTab, leergutTab, pfandTab, lmTab, ninoxGERUTab, retoureTab, ressourcenAktionAnzeigenTAB, entladenTHMTAB, ladenTHMTAB, wertsendungTab, brennTreibstoffeKundenInfoTab, brennTreibstoffeLiefernTab, brennTreibstoffeCheckListenTab, brennTreibstoffeCheckListen2Tab, dienstleistungTab });
                Tabholder = MDETabholder.CreateTabActionBar(m_GrafikAdapter, tabPages);

                // When no tab applies, the stop goes straight into the OK flow, which checks for
                // open units and then completes the stop.
                if (Tabholder.Count == 0) {
                    OnOK(this, EventArgs.Empty);
                    return;
                }

                // Scans the ordered tabs for the first one that still needs work. Processable tabs
                // count as done when Finished() returns true. Deposit and returns tabs that are
                // not processable count as done through the results computed at the start.
                // Example: if unloading is finished and the deposit tab is not done, the deposit
                // tab is selected and bDoOK becomes false.
                IWkProcTabPage procPage = null;
                IWkProcTabPage firstProcTab = null;
                bool bDoOK = true;
                try {
                    for (int i = 0; i < tabPages.Length; i++) {
                        if (tabPages[i] != null) {
                            procPage = tabPages[i] as IWkProcTabPage;
                            // procPage is null for pages that are not processable, so the check
                            // repeats until the first processable page is found.
                            if (firstProcTab == null) {
                                firstProcTab = procPage;
                            }
                            if (procPage != null) {
                                if (procPage.Finished())
                                    continue;
                                if (!m_bForceShowFirstTab)
                                    SelectTabPage(procPage);
                                bDoOK = false;
                                break;
                            }
                            // Only reached for non-null pages that are not IWkProcTabPage, because
                            // processable pages always continue or break above.
                            if (tabPages[i] is CPfand) {
                                if (pfandTab != null && !bPfandIsDone) {
                                    if (!m_bForceShowFirstTab)
                                        SelectTabPage(pfandTab);
                                    bDoOK = false;
                                    break;
                                }
                            }
                            if (tabPages[i] is CRetoure) {
                                if (retoureTab != null && !bRetoureIsDone) {
                                    if (!m_bForceShowFirstTab)
                                        SelectTabPage(retoureTab);
                                    bDoOK = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    JalreRio.WkEnvironment.Instance.Logger.error("CAufgaben1 " + ex.ToString());
                }

                try {
                    // On the first visit to a stop the first processable tab is shown and the
                    // method returns, so the automatic OK below is skipped even when every tab is
                    // finished.
                    if (m_bForceShowFirstTab) {
                        // Cleared so that a later pass on this instance does not force the first
                        // tab again.
                        m_bForceShowFirstTab = false;
                        if (firstProcTab != null) {
                            SelectTabPage(firstProcTab);
                            Tabholder.ResumePageLayout();
                            ResumePageLayout();
                            return;
                        }
                    }
                }
                catch (Exception ex) {
                    JalreRio.WkEnvironment.Instance.Logger.error("CAufgaben2 " + ex.ToString());
                }

                try {
                    // Every tab is done, so the stop is completed without user input.
                    if (bDoOK) {
                        OnOK(this, EventArgs.Empty);
                        return;
                    }
                }
                catch (Exception ex) {
                    JalreRio.WkEnvironment.Instance.Logger.error("CAufgaben3 " + ex.ToString());
                }

                try {
                    Tabholder.ResumePageLayout();
                }
                catch (Exception ex) {
                    JalreRio.WkEnvironment.Instance.Logger.log("CAufgaben4 " + ex.ToString());
                }

                try {
                    ResumePageLayout();
                }
                catch (Exception ex) {
                    JalreRio.WkEnvironment.Instance.Logger.log("CAufgaben5 " + ex.ToString());
                }

                try {
                    // Signature-after-deposit mode: once the deposit is done, nothing is left to
                    // load or unload and no signature is stored yet, the signature is requested at
                    // once.
                    int iOffenLaden = 0;
                    if (ladenTab != null) {
                        iOffenLaden = ladenTab.offenCount;
                    }
                    int iOffenEntladen = 0;
                    if (entladenTab != null) {
                        iOffenEntladen = entladenTab.offenCount;
                    }
                    if (m_bUnterschriftNachPfandAufrufen && bPfandIsDone && iOffenEntladen == 0 && iOffenLaden == 0 && string.IsNullOrEmpty(m_strUnterschrift)) {
                        // With customer information disabled (0), the signature dialog opens
                        // directly; otherwise the info dialog comes first and leads on to the
                        // signature.
                        if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("AnzeigeKundeninformation"), 0) == 0) {
                            DoUnterschrift(pfandTab, this, null);
                        }
                        else {
                            ShowTourposInfo(pfandTab);
                        }
                    }
                }
                catch (Exception ex) {
                    JalreRio.WkEnvironment.Instance.Logger.log("CAufgaben6 " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Logs every tab change for cash-paying customers, then selects the page in the tab bar.
        /// </summary>
        private void SelectTabPage(IWkTabPage page) {
            if (m_IstBarzahler && page != null) {
                TourenUtils.WriteBarzahlerLog(CWKLNG.NOWKT("TAB: ") + page.GetType().Name);
            }
            Tabholder.Select(page);

            JalreRio.WkEnvironment.Instance.Collect(0);
        }

        /// <summary>
        /// Returns a new array built from the 1-based sequence string of the current ordering
        /// signature. Indexes outside the input are left as null entries, and pages not named in
        /// the sequence are dropped. Example: "1,2,5,3,16,4" gives unloading, loading, Lademittel,
        /// empty goods, services, deposit, and leaves out returns and every other tab.
        /// </summary>
        private IWkTabPage[] ResortPages(IWkTabPage[] tabPages) {
            // Null or single-page arrays need no ordering.
            if (tabPages == null || tabPages.Length < 2)
                return tabPages;

            if (m_Signature == Signature.S1234567) {
                return tabPages;
            }
            if (m_Signature == Signature.S12345678) {
                return tabPages;
            }

            string strSequence = null;
            if (m_Signature == Signature.S_RENVIVO) {
                strSequence = CWKLNG.NOWKT("8,9,10,11,1,2,3,4,6,5,6,7");
            }
            if (m_Signature == Signature.S81234567) {
                strSequence = CWKLNG.NOWKT("8,1,2,3,16,4,6,5,6,7");
            }
            if (m_Signature == Signature.S12534) {
                strSequence = CWKLNG.NOWKT("1,2,5,3,16,4");
            }
            if (m_Signature == Signature.S123465) {
                strSequence = CWKLNG.NOWKT("1,2,3,4,6,5");
            }
            if (m_Signature == Signature.S_CALRILIA_BT) {
                strSequence = CWKLNG.NOWKT("12,13,14,15");
            }

            // A signature without a sequence keeps the original order.
            if (strSequence == null) {
                return tabPages;
            }

            string[] astrTmp = JalreRio.WkUtil.ToTrimmedStringArray(strSequence, ',');
            // The result has one slot per sequence entry, not per input page, so its length can
            // differ from the input's.
            IWkTabPage[] resultPages = new IWkTabPage[astrTmp.Length];
            int iPageindex;
            for (int i = 0; i < resultPages.Length; i++) {
                // The sequence is 1-based, so entry "1" selects tabPages[0].
                iPageindex = JalreRio.WkUtil.ToInt(astrTmp[i]) - 1; // Stellt die Reihenfolge der TabPages dar
                if (iPageindex >= 0 && iPageindex < (tabPages.Length)) {
                    resultPages[i] = tabPages[iPageindex];
                }
            }
            return resultPages;
        }

        /// <summary>
        /// Does nothing when customer information is disabled. On cancel it returns to the current
        /// tab, or to the parent when there is none; any other result goes on to the signature.
        /// </summary>
        private void ShowTourposInfo(IWkTabPage cpfand) {
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("AnzeigeKundeninformation"), 0) == 0) {
                return;
            }

            CTourPosInfo.ShowDialog(m_GrafikAdapter, this, m_strTourPosID, (s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL) {
                    IWkTabPage tabpage = Tabholder.GetAktuelleTabPage();
                    if (tabpage != null) {
                        SelectTabPage(tabpage);
                        Tabholder.ResumePageLayout();
                        ResumePageLayout();
                    }
                    else {
                        s.ReturnToParent(false);
                    }
                }
                else {
                    DoUnterschrift(cpfand, this, null);
                }
            });
        }

        /// <summary>
        /// Signature step for signature-after-deposit mode. Cancel reselects the deposit tab. OK
        /// stores the signature and name, then rebuilds the screen through RefreshTabhholder; the
        /// new instance holds a non-empty signature, so it does not ask again.
        /// </summary>
        private void DoUnterschrift(IWkTabPage cpfand, WkBasicDialog parent, IWkGrafikElement backGround) {
            string strStandardUnterschriftsText = SetzeStandardText();

            if (parent == null)
                parent = this;

            // The dialog gets the standard signature text from SetzeStandardText, so the text
            // reflects the delivered quantities at this moment.
            CUnterschrift.ShowDialog(m_GrafikAdapter, parent, strStandardUnterschriftsText, backGround, null)
            .DoModalNotBlocking(new IWkModalDlgEventHandler(
                (s, r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL) {
                        SelectTabPage(cpfand);
                        Tabholder.ResumePageLayout();
                        ResumePageLayout();
                        return;
                    }
                    CUnterschrift unterschrift = (CUnterschrift)s;
                    if (r.Status == WkModalDlgResult.OK) {
                        m_strUnterschrift = unterschrift.Unterschrift;
                        m_strMitarbeiterName = unterschrift.m_MitarbeiterName;

                        RefreshTabhholder(this);
                    }
                }
            ));
        }

        /// <summary>
        /// Has no effect for this screen, so the calls after Tabholder.ResumePageLayout only do the
        /// tab bar's work.
        /// </summary>
        public override void ResumePageLayout() {
            // Nichts zu tun
        }

        /// <summary>
        /// Disposes the tab bar and drops the result handler before the base cleanup, so a disposed
        /// instance no longer reports results.
        /// </summary>
        public void Dispose() {
            if (Tabholder != null) {
                Tabholder.Dispose();
                Tabholder = null;
            }
            m_ModalEvent = null;
            base.Dispose();
        }

        /// <summary>
        /// Gives control back to the parent dialog. It returns false without acting when this
        /// instance is invalid or has no parent; otherwise it restores the parent's screen
        /// orientation, makes the parent current, sets its title, optionally refreshes it, and
        /// disposes this screen.
        /// </summary>
        public bool ReturnToParent(bool refreshDialog) {
            if (InstanceIsInvalid) {
                JalreRio.WkEnvironment.Instance.Logger.warn("Invalid ReturnToParent in CAufgaben: " + Environment.StackTrace);
                return false;
            }

            if (m_Parent == null) {
                return false;
            }
            // Orientation follows the parent's flags; a parent that is neither portrait nor
            // landscape leaves the orientation unchanged.
            if (m_Parent.ThisIsAPortraitDialog) {
                if (m_Parent.ThisDialogDisplayReverse) {
                    m_GrafikAdapter.SetOrientation(PageBase.ScreenOrientation.REVERSEPORTRAIT);
                }
                else {
                    m_GrafikAdapter.SetOrientation(PageBase.ScreenOrientation.PORTRAIT);
                }
            }
            else if (m_Parent.ThisIsALandscapeDialog) {
                if (m_Parent.ThisDialogDisplayReverse) {
                    m_GrafikAdapter.SetOrientation(PageBase.ScreenOrientation.REVERSELANDSCAPE);
                }
                else {
                    m_GrafikAdapter.SetOrientation(PageBase.ScreenOrientation.LANDSCAPE);
                }
            }

            CurrentPage = (CMDEPage)m_Parent;

            // Falls back to the dialog number as the action bar text when the parent has no title.
            if (CurrentPage.Titel != null) {
                ((CMDEPage)CurrentPage).SetActionBar(CurrentPage.Titel.ToString());
            }
            else {
                ((CMDEPage)CurrentPage).SetActionBar(CWKLNG.BEB + m_DialogNummer.ToString() + CWKLNG.BEE);
            }

            // Without a refresh only the layout and title are restored; with one, the parent
            // reloads its data first.
            if (refreshDialog == false) {
                CurrentPage.ResumePageLayout();
                ((CMDEPage)CurrentPage).SetTitel();
            }
            else {
                ((CMDEPage)CurrentPage).RefreshDialog();
                ((CMDEPage)CurrentPage).ResumePageLayout();
                ((CMDEPage)CurrentPage).SetTitel();
            }
            ((CMDEPage)CurrentPage).OnReturnToMe();

            // Disposal comes last because the steps above still use m_Parent and m_GrafikAdapter.
            Dispose();
            GC.SuppressFinalize(this);

            return true;
        }

        public override void OnDestroy() {
        }

        /// <summary>
        /// Rebuilds the screen as a fresh instance in edit mode (showOnly false), carrying over the
        /// signature, employee name and result handler, then disposes this instance. The new
        /// instance sees the same stop ID, so it does not force the first tab.
        /// </summary>
        public void RefreshTabhholder(object sender) {
            JalreRio.WkEnvironment.Instance.Logger.log("Aufgaben.RefreshTabhholder " + (sender != null ? sender.ToString() : null));

            if (m_Parent == null) {
                ShowDialog_DoModalNotBlocking(
                    m_GrafikAdapter,
                    null,
                    false,
                    m_bLademittelNacherfassung,
                    m_strTourPosID,
                    m_strUnterschrift,
                    m_strMitarbeiterName,
                    m_ModalEvent);
            }
            else {
                ShowDialog_DoModalNotBlocking(
                    m_Parent.m_GrafikAdapter,
                    m_Parent,
                    false,
                    m_bLademittelNacherfassung,
                    m_strTourPosID,
                    m_strUnterschrift,
                    m_strMitarbeiterName,
                    m_ModalEvent);
            }

            Dispose();
            GC.Collect();
        }

        /// <summary>
        /// Done unless deposits are enabled and no movement data ID exists for the stop; a negative
        /// ID means there is none.
        /// </summary>
        public bool PfandVerarbeitungIstAbgeschlossen() {
            // Sollte Pfand auf der TP vorhanden sein, aber die Aktion noch nicht ausgeführt worden sein,
            // muess diese Task erledigt werden => Task zur Erledigung vorhanden
            bool bRetValue = true;

            if (m_bPfandExist) {
                string strLMVEID = "";
                if (CTourBewegungsDaten.Instance.GetTourVEBewegungsDatenID(CBcSetup.Instance.m_strTourID, m_strTourPosID, strLMVEID) < 0) {
                    bRetValue = false;
                }
            }
            return bRetValue;
        }

        /// <summary>
        /// Same lookup as the deposit check, with the same empty VE ID, guarded by the returns
        /// flag.
        /// </summary>
        public bool RetoureVerarbeitungIstAbgeschlossen() {
            bool bRetValue = true;

            if (m_bRetoureExist) {
                string strLMVEID = "";
                if (CTourBewegungsDaten.Instance.GetTourVEBewegungsDatenID(CBcSetup.Instance.m_strTourID, m_strTourPosID, strLMVEID) < 0) {
                    bRetValue = false;
                }
            }
            return bRetValue;
        }

        /// <summary>
        /// Common handler for every tab. Read-only mode returns to the parent, OK goes to OnOK, and
        /// any other result clears the tabs and opens the interrupt dialog.
        /// </summary>
        private void ModalEvent(IWkModalDlg sender, WkModalDlgResult result) {
            if (m_bShowOnly == true) {
                ReturnToParent(true);
                return;
            }
            if (result.Status == WkModalDlgResult.OK) {
                OnOK(sender, EventArgs.Empty);
            }
            else {
                // The tabs are removed before the interrupt dialog, so cancelling it has to
                // rebuild the screen, not just reselect a tab.
                Tabholder.RemoveAllTabpages();
                CEntladenUnterbrechen.ShowDialog(m_GrafikAdapter, this, m_strTourPosID).
                DoModalNotBlocking(new IWkModalDlgEventHandler(
                    (s, r) =>
                    {
                        CEntladenUnterbrechen entladenUnterbrechen = s as CEntladenUnterbrechen;
                        if (r.Status == WkModalDlgResult.CANCEL) {
                            // Zurück zur TabPage, so wie es die Tabholder übergeben hat
                            ShowDialog_DoModalNotBlocking(m_GrafikAdapter, m_Parent, m_bShowOnly, m_bLademittelNacherfassung, m_strTourPosID, m_strUnterschrift, m_strMitarbeiterName, m_ModalEvent);
                        }
                        else {
                            // Roles of 0 or below set the stop status themselves and go back to
                            // the main dialog; other roles end the dialog with Cancel and leave
                            // that to the caller.
                            if (CBcSetup.Instance.m_iRolle <= 0)
                            {
                                if (entladenUnterbrechen.TourPosUnterbrechen) {
                                    TourenUtils.UpdateTourPositionStatus(TourposStatus.Unterbrochen);
                                    entladenUnterbrechen.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                                }
                                else {
                                    // An abort discards the fuel delivery data collected so far,
                                    // in its three static stores.
                                    CBrennTreibstoffeLiefern.Clear();
                                    CBrennTreibstoffeLiefern.ListLiefernAuftraegeClear();
                                    CBrennTreibstoffeLiefern.IXSANIAZugewieseMengenClear();
                                    TourenUtils.UpdateTourPositionStatus(TourposStatus.Abgebrochen);
                                    entladenUnterbrechen.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                                }
                                Dispose();
                            }
                            else
                            {
                                DialogBeenden(WkModalDlgResult.Cancel);
                            }
                        }
                    }));
            }
        }

        /// <summary>
        /// Cancel from the screen. Read-only mode returns to the parent; otherwise the interrupt
        /// dialog decides. Cancel there rebuilds the screen, while interrupt or abort sets the stop
        /// status and returns to the main dialog.
        /// </summary>
        public override void OnCancel(object sender, System.EventArgs args) {
            
            if (InstanceIsInvalid) {
                return;
            }
            if (m_bShowOnly == true) {
                ReturnToParent(true);
                return;
            }
            CEntladenUnterbrechen.ShowDialog(m_GrafikAdapter, this, m_strTourPosID).
                DoModalNotBlocking(new IWkModalDlgEventHandler(
                    (s, r) =>
                    {
                        CEntladenUnterbrechen entladenUnterbrechen = s as CEntladenUnterbrechen;
                        if (r.Status == WkModalDlgResult.CANCEL) {
                            ShowDialog_DoModalNotBlocking(m_GrafikAdapter, m_Parent, m_bShowOnly, m_bLademittelNacherfassung, m_strTourPosID, m_strUnterschrift, m_strMitarbeiterName, m_ModalEvent);
                            Dispose();
                        }
                        else {
                            if (entladenUnterbrechen.TourPosUnterbrechen) {
                                TourenUtils.UpdateTourPositionStatus(TourposStatus.Unterbrochen);
                                entladenUnterbrechen.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                            }
                            else {
                                TourenUtils.UpdateTourPositionStatus(TourposStatus.Abgebrochen);
                                entladenUnterbrechen.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                            }
                            Dispose();
                        }
                    }));
        }

        /// <summary>
        /// Static and public; each constructor overwrites it from the stop's customer.
        /// </summary>
        public static bool m_IstBarzahler = false;
        /// <summary>
        /// Set by the normal OK path and cleared by Reset.
        /// </summary>
        public static bool EsWurdenKeineLademittelNacherfasst = false;
        /// <summary>
        /// Completion entry point. Read-only mode returns to the parent; Lademittel follow-up posts
        /// the differences and reports OK; the normal path checks for open units, open returns and
        /// open deposits before closing the stop.
        /// </summary>
        private void OnOK(object sender, System.EventArgs args) {

            if (InstanceIsInvalid) {
                return;
            }

            // Clears the show-all-tabs switch so it applies to one pass only.
            AlleRegisterAnzeigen = false; // re-set

            if (m_bShowOnly == true) {
                ReturnToParent(false);
                return;
            }

            // Follow-up path: reads the planned and actual Lademittel moves of the stop and posts
            // the remaining differences.
            if (m_bLademittelNacherfassung == true) {
                string strSql = CWKLNG.NOWKT("SELECT LMB_LM_ID, LMB_ANZ_GELADEN, LMB_ANZ_ENTLADEN, LMB_TMPOOL_NR, ");
                strSql += CWKLNG.NOWKT("LMB_ANZ_GELADEN_IST, LMB_ANZ_ENTLADEN_IST ");
                strSql += CWKLNG.NOWKT("FROM Lademittelbewegungen ");
                string strWHERE = String.Format(CWKLNG.NOWKT("WHERE LMB_TOURPOS_ID = '{0}'"), SqlText(m_strTourPosID));
                strSql += strWHERE;
                List<VE_LMB_DATA> arrLMB = new List<VE_LMB_DATA>();
                using (var cursor = new CDbCursorSql()) {
                    cursor.Open(strSql);

                    if (cursor.MoveFirst()) {
                        // Speichere Satz in interner Liste arrLMB
                        do {
                            int iLMID = cursor.GetInt(CWKLNG.NOWKT("LMB_LM_ID"));
                            int iLaden = cursor.GetInt(CWKLNG.NOWKT("LMB_ANZ_GELADEN"));
                            int iEntladen = cursor.GetInt(CWKLNG.NOWKT("LMB_ANZ_ENTLADEN"));
                            int iLadenIst = cursor.GetInt(CWKLNG.NOWKT("LMB_ANZ_GELADEN_IST"));
                            int iEntladenIst = cursor.GetInt(CWKLNG.NOWKT("LMB_ANZ_ENTLADEN_IST"));
                            int iTmPoolNr = cursor.GetInt(CWKLNG.NOWKT("LMB_TMPOOL_NR"));

                            VE_LMB_DATA lmd = new VE_LMB_DATA();
                            lmd.iLMID = iLMID;
                            // Remaining amount is plan minus actual. A negative remainder on one
                            // side moves to the other. Example: loaded plan 5, actual 7 gives -2;
                            // unloaded plan 3, actual 1 gives 2. The second side becomes 2+2=4 and
                            // the first 0.
                            lmd.iLaden = iLaden - iLadenIst;
                            lmd.iEntladen = iEntladen - iEntladenIst;
                            if (lmd.iLaden < 0) {
                                lmd.iEntladen -= lmd.iLaden;
                                lmd.iLaden = 0;
                            }
                            if (lmd.iEntladen < 0) {
                                lmd.iLaden -= lmd.iEntladen;
                                lmd.iEntladen = 0;
                            }
                            lmd.iTmpool_nr = iTmPoolNr;
                            arrLMB.Add(lmd);
                        } while (cursor.MoveNext());
                    }
                }

                for (int i = 0; i < arrLMB.Count; i++) {
                    VE_LMB_DATA lmd = arrLMB[i];

                    // Rows with no remaining difference send nothing.
                    if (lmd != null &&
                        (lmd.iLaden != 0 || lmd.iEntladen != 0)) {

                        CDbCursorSql cursor;

                        // Each difference is reported as a record 125 and also added to the actual
                        // columns. COALESCE treats a null actual as 0.
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart125(m_strTourPosID, lmd.iLMID, lmd.iLaden, lmd.iEntladen, lmd.iTmpool_nr);

                        strSql = string.Format(CWKLNG.NOWKT("UPDATE Lademittelbewegungen SET LMB_ANZ_GELADEN_IST={0}+COALESCE(LMB_ANZ_GELADEN_IST,0), LMB_ANZ_ENTLADEN_IST={1}+COALESCE(LMB_ANZ_ENTLADEN_IST,0) WHERE LMB_LM_ID={2} AND LMB_TOURPOS_ID='{3}'"), lmd.iLaden, lmd.iEntladen, lmd.iLMID, SqlText(m_strTourPosID));
                        using (cursor = new CDbCursorSql()) {
                            cursor.SQLExecute(strSql);
                        }
                    }
                }
                // Without a handler the user sees an error naming this class and the screen
                // returns to the parent.
                if (m_ModalEvent == null) {
                    ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                    ReturnToParent(false);
                }
                else {
                    m_ModalEvent(this, WkModalDlgResult.Ok);
                }
                Dispose();
            }
            else {
                CAufgaben.EsWurdenKeineLademittelNacherfasst = true;

                string strTourID = CBcSetup.Instance.m_strTourID;
                string strTourPosID = m_strTourPosID;

                // Counts still-open units for unloading and for returns, passing the returns
                // captured by the unloading and loading tabs.
                int iAnzahlOffeneVEn = TourenUtils.GetAnzahlOffeneVersandeinheiten(false, strTourPosID, CEntladen.GetRetouren());
                int iAnzahlRetouren = TourenUtils.GetAnzahlOffeneVersandeinheiten(true, strTourPosID, CLaden.GetGeplRetoureVorhWare());

                // Both conditions can apply, and the message then lists both parts, separated by a
                // blank.
                if (iAnzahlOffeneVEn > 0 || iAnzahlRetouren > 0) {
                    string strTmp = "";
                    if (iAnzahlRetouren > 0) {
                        strTmp = strTmp + JalreRio.LNG.DE(CWKLNG.WKT_(14638)) + CWKLNG.BL;
                    }
                    if (iAnzahlOffeneVEn > 0) {
                        strTmp = strTmp + JalreRio.LNG.DE(CWKLNG.WKT_(14636));
                    }

                    ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(73005), strTmp.Trim()));
                }
                else {
                    // A deposit step that is possible but not yet done blocks completion with an
                    // error.
                    if (!PfandVerarbeitungIstAbgeschlossen() && TourenUtils.PfandaufnahmeMoeglich(strTourPosID)) {
                        ShowError(CWKLNG.WKT_(73688));
                    }
                    else {
                        // Roles 1 and 2 skip the departure confirmation.
                        if (CBcSetup.Instance.m_iRolle == 1 ||
                            CBcSetup.Instance.m_iRolle == 2) {
                            TourpositionAbschliessen(sender, args);
                        }
                        else {
                            // TourpositionAbfahrtBestaetigen: 0, or any destination depot, closes
                            // at once. 1 confirms only at the start depot, 2 confirms everywhere,
                            // 3 confirms only away from the start depot, and any other value
                            // closes without confirming.
                            int iValue = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("TourpositionAbfahrtBestaetigen"), 0);
                            if (iValue == 0 || TourenUtils.IstZielLager(m_strTourPosID)) {
                                TourpositionAbschliessen(sender, args);
                                return;
                            }

                            // && binds tighter than ||, so this reads as (1 or 2 at the start
                            // depot) or (2 or 3 elsewhere).
                            if ((iValue == 1 || iValue == 2) && TourenUtils.IstStartLager(m_strTourPosID) ||
                               ((iValue == 2 || iValue == 3) && !TourenUtils.IstStartLager(m_strTourPosID))) {
                                // The stop closes after the confirmation dialog whatever its
                                // result.
                                CAbfahrtBestaetigen.ShowDialog(m_GrafikAdapter, this)
                                    .DoModalNotBlocking(new IWkModalDlgEventHandler((s, r) =>
                                    {
                                        TourpositionAbschliessen(sender, args);
                                    }));
                            }
                            else {
                                TourpositionAbschliessen(sender, args);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Saves the captured returns. For five Firma values at a depot outside fuel mode, it sends
        /// everything without a signature; otherwise it decides whether a signature is needed.
        /// </summary>
        private void TourpositionAbschliessen(object sender, System.EventArgs args) {
            if (this.InstanceIsInvalid) {
                return;
            }

            // Saved first, so both closing routes work with the stored returns.
            CEntladen.SaveRetouren();
            CLaden.SaveGeplRetoureVorhWare();

            if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("BELVINO") ||
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") ||
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") ||
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR") ||
                WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")) &&
                TourenUtils.IstLager(m_strTourPosID) && WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) == 0) {

                JalreRio.IWkWaitCursor osWaitCursor = MobileMain.GetOsAdapter().WaitCursor();
                // All sending runs inside the wait-cursor callback, and the dialog ends only after
                // the cursor is cancelled.
                osWaitCursor.Start(JalreRio.LNG.DE(CWKLNG.WKT_(97649)) + CWKLNG.NOWKT(" ..."), 20000, (s1, r2) =>
                {
                    TourenUtils.SendeAlleLadestati_Laden(m_bDummyAuftragUngeplanteAbholung, CLaden.GetGeplRetoureVorhWare());
                    TourenUtils.SendeAlleLadestati_Entladen(CEntladen.GetRetouren());
                    TourenUtils.SendeTourVEDaten_SA134(CWertsendungBarcodes.OEPAG_WERTSENDUNG, CWertsendungenTAB.m_strZutrittskarteMitarbeiterRFID);
                    // Cleared after sending so the card value is not reused for another stop.
                    CWertsendungenTAB.m_strZutrittskarteMitarbeiterRFID = null;
                    {
                        var olRessourceAktion = CRessourcenAktion.GetRessourceAktionenTourPos(m_strTourPosID, 1);
                        foreach (RESSOURCE_DATEN ressourceAktion in olRessourceAktion) {
                            // Only resource actions with a seal number produce a record 129.
                            if (!string.IsNullOrEmpty(ressourceAktion.strPlombennummer)) {
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart129(ressourceAktion);
                            }
                        }
                        // Resource tab data is cleared once it has been sent.
                        CRessourcenAktionTAB.Clear();
                    }
                    TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);

                    TourenUtils.WriteSatzartenLMB();

                    ThreadData.Instance.m_odtZeitAbLadenEntladen = JalreRio.COleDateTime.Current();
                    // The closing record 120 carries an empty name and signature on this route.
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, m_strTourPosID, "", "", false, 0, 0, -999, -999);

                    osWaitCursor.Cancel();

                    DialogBeenden(WkModalDlgResult.Ok);
                });
            }
            else {
                // Signature decision. In signature-after-deposit mode, ask only when none is
                // stored. Otherwise none is asked when the dialog is not allowed for the stop.
                // KeineUnterschrift 0 always asks. With 2, customer stops ask and depots follow
                // the rule for other non-zero values. Under that rule, the signature is skipped
                // unless UnterschriftPalettenKontoDiff is set and the pallet account is not
                // balanced.
                bool bIsUnterschriftsdiag = true;
                if (m_bUnterschriftNachPfandAufrufen) {
                    if (!string.IsNullOrEmpty(m_strUnterschrift))
                        bIsUnterschriftsdiag = false;
                }
                else {
                    if (CUnterschrift.ShowDialogAllowed(m_strTourPosID) == false) {
                        bIsUnterschriftsdiag = false;
                    }
                    else {
                        int iKeineUnterschrift = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("KeineUnterschrift"), 0);
                        if (iKeineUnterschrift != 0) {
                            if (iKeineUnterschrift != 2 || TourenUtils.IstStartLager(m_strTourPosID) || TourenUtils.IstZielLager(m_strTourPosID)) {
                                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("UnterschriftPalettenKontoDiff"), 0) == 0) {
                                    bIsUnterschriftsdiag = false;
                                }
                                else {
                                    if (TourenUtils.LMBKontoAusgeglichen() == true)
                                        bIsUnterschriftsdiag = false;
                                }
                            }
                        }
                    }
                }
                // Role 1 never gets the signature dialog.
                if (CBcSetup.Instance.m_iRolle == 1)
                    bIsUnterschriftsdiag = false;

                // The running kilometres are stored before either route.
                TourenUtils.SetLaufendeKmIntoFlashStorage(ThreadData.Instance.m_dLaufendeKM);

                if (bIsUnterschriftsdiag == false) {
                    // Closes with amount 0 and an empty signature and name.
                    TourpositionAbschliessen(0, "", "");
                }
                else {
                    OnUnterschrift();
                }
            }
        }

        private void OnUnterschrift() {
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0")) {
                TourenUtils.IstStartLager(m_strTourPosID);
            }

            // With customer information disabled, the signature dialog opens straight away with
            // amount 0.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("AnzeigeKundeninformation"), 0) == 0) {
                DoUnterschriftSendeLadeStatus(this, null, 0);
            }
            else {
                // Cancel returns to the current tab, or to the parent when none is current.
                // Otherwise the info dialog's choice decides whether to sign, and its amount is
                // passed on.
                CTourPosInfo.ShowDialog(m_GrafikAdapter, this, m_strTourPosID, (s, r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL) {
                        IWkTabPage tabpage = Tabholder.GetAktuelleTabPage();
                        if (tabpage != null) {
                            SelectTabPage(tabpage);
                            Tabholder.ResumePageLayout();
                            ResumePageLayout();
                        }
                        else {
                            s.ReturnToParent(false);
                        }
                    }
                    else {
                        CTourPosInfo tpinfo = (CTourPosInfo)s;
                        bool bMitUnterschrift = tpinfo.bUnterschrift;
                        if (bMitUnterschrift == true) {
                            // A geofenced departure cancels the signature the user asked for.
                            if (CTourPosInfo.GeofencingAbfahrt(m_strTourPosID) == true) {
                                bMitUnterschrift = false;
                            }
                        }
                        if (bMitUnterschrift == true) {

                            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) {
                                // For this Firma value, customer type L with nothing to unload
                                // closes without a signature.
                                int iZuEntladen = TourenUtils.GetAnzZuEntladen(m_strTourPosID);
                                if (iZuEntladen == 0) {
                                    string strKdNr;
                                    string strKdArt;
                                    TourenUtils.GetKundenNummerUndArt(m_strTourPosID, out strKdNr, out strKdArt);
                                    // For RENVIVO, customer type "L" with nothing to unload closes
                                    // without a signature, using the driver as the name.
                                    if (strKdArt == CWKLNG.NOWKT("L")) {
                                        bMitUnterschrift = false;
                                    }
                                }
                            }
                        }

                        if (bMitUnterschrift == true) {
                            // Uses the parent as the dialog owner; DoUnterschriftSendeLadeStatus
                            // falls back to this screen when it is null.
                            DoUnterschriftSendeLadeStatus((WkBasicDialog)m_Parent, null, tpinfo.Betrag);
                        }
                        else {
                            // Closing without a signature records the driver as the name.
                            TourpositionAbschliessen(tpinfo.Betrag, "", CBcSetup.Instance.m_strFahrer);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// End-of-stop signature. Cancel keeps the stop open. OK closes it with the signature,
        /// after an extra confirmation question in fuel mode.
        /// </summary>
        private void DoUnterschriftSendeLadeStatus(WkBasicDialog parent, IWkGrafikElement backGround, double dBetrag) {
            string strStandardUnterschriftsText = SetzeStandardText();

            if (parent == null)
                parent = this;

            // The flag is the negation of the cash-customer check, so it is true for customers who
            // are not cash payers.
            bool bShowBarzahlerScreen = !TourenUtils.KundeIstBarzahler(m_strTourPosID);
            CUnterschrift.ShowDialog(m_GrafikAdapter, parent, strStandardUnterschriftsText, backGround, null, "", false, bShowBarzahlerScreen, false)
            .DoModalNotBlocking(new IWkModalDlgEventHandler(
                (s, r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL) {
                        TourpositionNochNichtAbschliessen(s);
                        return;
                    }
                    CUnterschrift unterschrift = (CUnterschrift)s;
                    string strUnterschrift = unterschrift.Unterschrift;
                    string strMitarbeiterName = unterschrift.m_MitarbeiterName;
                    // Fuel mode asks for confirmation: the first answer closes the stop and the
                    // second keeps it open.
                    if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0) {
                        string strMess = CWKLNG.CRLF + CWKLNG.WKT_(97752) + CWKLNG.CRLF + CWKLNG.CRLF;
                        strMess += CWKLNG.WKT_(11125) + CWKLNG.CRLF;
                        strMess += CWKLNG.WKT_(97753) + CWKLNG.CRLF;
                        ShowQuestion(strMess, (s1, r1) => { TourpositionAbschliessen(dBetrag, strUnterschrift, strMitarbeiterName); }, (s2, r2) => { TourpositionNochNichtAbschliessen(s); });
                    }
                    else {
                        TourpositionAbschliessen(dBetrag, strUnterschrift, strMitarbeiterName);
                    }
                }
            ));
        }

        /// <summary>
        /// Keeps the stop open: it reselects the current tab, or returns the calling dialog to its
        /// parent when no tab is current.
        /// </summary>
        private void TourpositionNochNichtAbschliessen(IWkModalDlg s) {
            JalreRio.WkEnvironment.Instance.Logger.log("TourpositionNochNichtAbschliessen " + CBcSetup.Instance.m_strTourPosID);
            IWkTabPage tabpage = Tabholder.GetAktuelleTabPage();
            if (tabpage != null) {
                JalreRio.WkEnvironment.Instance.Logger.log("TourpositionNochNichtAbschliessen: " + tabpage.TabName);
                SelectTabPage(tabpage);
                Tabholder.ResumePageLayout();
                ResumePageLayout();
                return;
            }
            JalreRio.WkEnvironment.Instance.Logger.log("TourpositionNochNichtAbschliessen: aktuelleTabPage=null");
            s.ReturnToParent(false);
        }
        /// <summary>
        /// Final closing. It stores the signature and name, hands fuel mode to its own routine, and
        /// otherwise sends all stop records inside a wait cursor before ending the dialog with OK.
        /// </summary>
        private void TourpositionAbschliessen(double dBetrag, string strUnterschrift, string strMitarbeiterName) {
            m_strUnterschrift = strUnterschrift;
            m_strMitarbeiterName = strMitarbeiterName;

            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0) {
                TourpositionAbschliessen_BrennTreibstoffe(dBetrag, strUnterschrift, strMitarbeiterName);
                return;
            }

            JalreRio.IWkWaitCursor cursor = MobileMain.GetOsAdapter().WaitCursor();
            cursor.Start(JalreRio.LNG.DE(CWKLNG.WKT_(97649)) + CWKLNG.NOWKT(" .."), 20000,
            (s1, r2) =>
            {
                // Loading and unloading statuses go out first, with the returns captured by the
                // tabs.
                TourenUtils.SendeAlleLadestati_Laden(m_bDummyAuftragUngeplanteAbholung, CLaden.GetGeplRetoureVorhWare());
                TourenUtils.SendeAlleLadestati_Entladen(CEntladen.GetRetouren());
                TourenUtils.SendeTourVEDaten_SA134(CWertsendungBarcodes.OEPAG_WERTSENDUNG, CWertsendungenTAB.m_strZutrittskarteMitarbeiterRFID);
                CWertsendungenTAB.m_strZutrittskarteMitarbeiterRFID = null;

                {
                    var olRessourceAktion = CRessourcenAktion.GetRessourceAktionenTourPos(m_strTourPosID, 1);
                    foreach (RESSOURCE_DATEN ressourceAktion in olRessourceAktion) {
                        if (!string.IsNullOrEmpty(ressourceAktion.strPlombennummer)) {
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart129(ressourceAktion);
                        }
                    }
                    CRessourcenAktionTAB.Clear();
                }

                // Empty-goods and service movements are processed and then cleared, so they are
                // not sent again for a later stop.
                TourenUtils.VerarbeiteLeergutTourpos(CLeergut.GetLeergutBewegungsdaten());
                CLeergut.GetLeergutBewegungsdaten().Clear();

                TourenUtils.VerarbeiteDienstleistungTourpos(CDienstleistung.GetDienstleistungBewegungsdaten());
                CDienstleistung.GetDienstleistungBewegungsdaten().Clear();

                CDokumentationWareneingang.SendeSA232AnZentrale();

                TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);

                // A cash amount is stored only when it is non-zero.
                if (dBetrag != 0) {
                    CTourBewegungsDaten.Instance.SetBargeld(CBcSetup.Instance.m_strTourID, m_strTourPosID, dBetrag);
                }

                TourenUtils.WriteSatzartenLMB();

                int iBarcodeAufnehmen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("BarcodeAufnehmen"), 0);
                // Barcode records are written only when deposits or returns exist or
                // BarcodeAufnehmen is 2. SOLVONOR, CYRIVIK and any non-zero BarcodeAufnehmen send
                // Satzart 150; all other cases write the barcode to the local database.
                if (m_bPfandExist || m_bRetoureExist || iBarcodeAufnehmen == 2) {
                    bool bSend = false;
                    if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR") ||
                        WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CYRIVIK")) {
                        bSend = true;
                    }

                    if (iBarcodeAufnehmen != 0) {
                        bSend = true;
                    }

                    // Movement data per unit; each unit can carry several scanned barcodes, and
                    // each barcode is handled once below.
                    TOURVE_BEWEGUNGS_DATEN[] daten = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID, "");
                    String Artikelnummer_1 = "";
                    String strTourPosID;
                    int iZuordArt = 1;
                    String strProduktKategory;
                    int iSAIndex = 1;
                    string strArtikelnummer_2 = "";
                    string strArtikelname_2 = "";
                    string strArtikelName_1 = "";
                    String strMenge_2_ME_Kz = "";
                    int ipim = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);

                    // Counts down once per barcode across all units, giving local IDs ending in
                    // |999, |998 and so on.
                    int iTempVEID = 999;
                    // Article number for local barcode records, read from
                    // LademittelLeergut/PfandsackArtikelNr and empty when unset.
                    String strPfandSackArtikelnr = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("PfandsackArtikelNr"), "");
                    if (daten != null) {
                        // For these three Firma values, the lowest unit marker of units loaded or
                        // unloaded at this stop becomes article name 2 for the local writes.
                        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") ||
                            WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR") ||
                            WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")) {
                            string strSQL = string.Format(CWKLNG.NOWKT("SELECT MIN(VE_ZEICHEN_NR) AS ZEICHEN FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"),
                                SqlText(m_strTourPosID), SqlText(m_strTourPosID));
                            using (CDbCursorSql dbCursor = new CDbCursorSql()) {
                                dbCursor.Open(strSQL);
                                if (dbCursor.MoveFirst()) {
                                    strArtikelname_2 = dbCursor.GetString(CWKLNG.NOWKT("ZEICHEN"));
                                }
                            }
                        }
                        foreach (TOURVE_BEWEGUNGS_DATEN bewDaten in daten) {
                            foreach (TOURVE_SCANBARCODE tvebarcode in bewDaten.m_aTourVEBarcodes) {
                                Artikelnummer_1 = tvebarcode.strBarcode;
                                strTourPosID = bewDaten.strTourPosID;
                                iZuordArt = tvebarcode.iZuordArt;
                                strProduktKategory = tvebarcode.strProdukt;

                                // With BarcodeAufnehmen 2 the barcode's unit ID becomes article
                                // number 2; otherwise it keeps its earlier value, which starts
                                // empty.
                                if (iBarcodeAufnehmen == 2) {
                                    strArtikelnummer_2 = tvebarcode.strVEID;
                                }

                                if (bSend == true) {
                                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart150(strArtikelnummer_2, Artikelnummer_1, iSAIndex, strTourPosID, iZuordArt, iSAIndex, strArtikelName_1, strMenge_2_ME_Kz, strProduktKategory);
                                }
                                else {
                                    // Local ID: the unit ID, or "PP" plus the stop ID when the
                                    // unit ID is empty, followed by "|" and the countdown.
                                    string strID = string.IsNullOrEmpty(bewDaten.strVEID) ? CWKLNG.NOWKT("PP") + strTourPosID : bewDaten.strVEID;
                                    strID += CWKLNG.NOWKT("|") + iTempVEID.ToString();
                                    iZuordArt = 1;
                                    tvebarcode.WriteToDB(strID, strPfandSackArtikelnr, CWKLNG.WKT_(80668), 1, Artikelnummer_1, strArtikelname_2);
                                }
                                iTempVEID--;
                            }
                        }
                    }
                }

                TourenUtils.AnkunftAbfahrtGeofencingKommentar(false);

                if (!string.IsNullOrEmpty(m_strUnterschrift) && m_strUnterschrift != CWKLNG.NOWKT("X")) {
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, m_strTourPosID, m_strMitarbeiterName, m_strUnterschrift, false, 0, 0, -999, -999, dBetrag);
                }
                else {
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, m_strTourPosID, m_strMitarbeiterName, m_strUnterschrift, false, 0, 0, -999, -999, dBetrag);
                }

                // Records when loading or unloading ended, then ends the dialog from inside the
                // callback.
                ThreadData.Instance.m_odtZeitAbLadenEntladen = JalreRio.COleDateTime.Current();
                cursor.Cancel();
                DialogBeenden(WkModalDlgResult.Ok);
            });

        }

        /// <summary>
        /// Fuel-mode closing. Read-only mode only clears the delivery data. Otherwise it sends
        /// changed customer data, changed restrictions, deliveries and checklist records, then
        /// marks the stop finished and writes the closing record.
        /// </summary>
        private void TourpositionAbschliessen_BrennTreibstoffe(double dBetrag, string strUnterschrift, string strMitarbeiterName) {

            if (m_bShowOnly) {
                CBrennTreibstoffeLiefern.Clear();
                CBrennTreibstoffeLiefern.ListLiefernAuftraegeClear();
                CBrennTreibstoffeLiefern.IXSANIAZugewieseMengenClear();
                DialogBeenden(WkModalDlgResult.Ok);
                return;
            }
            JalreRio.IWkWaitCursor cursor = MobileMain.GetOsAdapter().WaitCursor();
            cursor.Start(JalreRio.LNG.DE(CWKLNG.WKT_(97649)) + CWKLNG.NOWKT(" .."), 20000,
            (s1, r2) =>
            {
                CBrennTreibstoffeKundenInfo.Clear();
                // Customer data is sent as a record 102 only when it was changed.
                if (CBrennTreibstoffeKundenInfo.KundenDatenGeaendert(m_strTourPosID)) {
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart102(CBrennTreibstoffeKundenInfo.m_aKundenDaten.strKdNr, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strKdArt, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strName1, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strName2, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strStrasse, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strOrt, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strPLZ, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strTelefon, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strMobilTelefon, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strAnsprech1, CBrennTreibstoffeKundenInfo.m_aKundenDaten.strAnsprech2);
                }
                if (CBrennTreibstoffeKundenInfo.m_aKundenDaten != null)
                    CBrennTreibstoffeKundenInfo.KundenDatenClear();

                // Only restrictions whose state differs from the initial one send a record 123;
                // the list is cleared afterwards.
                foreach (KUNDEN_BESCHRAENKUNGEN besch in KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen) {
                    if (besch.bGesetztInitial != besch.bGesetzt) {
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart123(m_strTourPosID, besch.iBesNr, besch.bGesetzt);
                    }
                }
                KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen.Clear();

                CBrennTreibstoffeLiefern.Clear();
                CBrennTreibstoffeLiefern.SendeSA130AnZentrale();
                CBrennTreibstoffeLiefern.ListLiefernAuftraegeClear();
                CBrennTreibstoffeLiefern.IXSANIAZugewieseMengenClear();

                CCheckListe.Clear();
                // Switches the current activity to checklist activity 1 so the checklist records
                // are sent under it, then restores the previous activity. A record 211 is written
                // after each switch.
                int iRetAktionID = JalreRio.WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_1"), CWKLNG.NOWKT("0")));
                int nOldCurActivity = ThreadData.Instance.m_nCurActivity;
                ThreadData.Instance.m_nCurActivity = iRetAktionID;
                WkSessionData.Instance.Set_VEHICLE_STATE(iRetAktionID);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                CCheckListe.CheckListe_SendeSatzartenAnZentrale();
                CCheckListe.m_aListCheckSatzarten.Clear();
                CCheckListe.CheckDataRemoveFromDB();

                ThreadData.Instance.m_nCurActivity = nOldCurActivity;
                WkSessionData.Instance.Set_VEHICLE_STATE(nOldCurActivity);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);

                if (!string.IsNullOrEmpty(strUnterschrift)) {
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, m_strTourPosID, strMitarbeiterName, strUnterschrift, false, 0, 0, -999, -999, dBetrag);
                }
                else {
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, m_strTourPosID, strMitarbeiterName, strUnterschrift, false, 0, 0, -999, -999, dBetrag);
                }

                ThreadData.Instance.m_odtZeitAbLadenEntladen = JalreRio.COleDateTime.Current();
                cursor.Cancel();
                DialogBeenden(WkModalDlgResult.Ok);
            });

        }
        /// <summary>
        /// Resets the resource action flags when resource management is on (default 1). It then
        /// reports the result on the UI thread, or shows an error and returns to the parent when no
        /// handler exists, and disposes this screen last.
        /// </summary>
        private void DialogBeenden(WkModalDlgResult res) {
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("RessourcenVerwaltung"), CWKLNG.NOWKT("RessourcenWechsel"), 1) != 0) {
                CBcSetup.Instance.m_bDoneAktionFahrzeug = false;
                CBcSetup.Instance.m_bDoneAktionTrailer = false;
                CBcSetup.Instance.m_bDoneAktionWABFahrzeug = false;
                CBcSetup.Instance.m_bDoneAktionWABTrailer = false;
                CBcSetup.Instance.m_bDoneAktionFahrzeugGetauscht = false;
                CBcSetup.Instance.m_bDoneAktionTrailerGetauscht = false;
                CBcSetup.Instance.m_bDoneAktionWABFahrzeugGetauscht = false;
                CBcSetup.Instance.m_bDoneAktionWABTrailerGetauscht = false;
            }
            // Runs synchronously on the UI thread, so Dispose below only runs after the handler
            // has returned.
            MobileMain.GetOsAdapter().RunOnUiThreadSync(() =>
            {
                if (m_ModalEvent == null) {
                    ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                    ReturnToParent(false);
                }
                else {
                    m_ModalEvent(this, res);
                }
            });
            Dispose();
        }

        public static string SetzeStandardText() {
            string strZeile2 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("UnterschriftText"), CWKLNG.NOWKT("UNTERSCHRIFT_TEXT_ZEILE2"), "");
            if (string.IsNullOrEmpty(strZeile2)) {
                strZeile2 = CWKLNG.WKT_(73006);
            }
            else if (strZeile2.Contains(CWKLNG.NOWKT("#AnzahlEinheiten_Geliefert#"))) {
                int iPackAnzSumme = 0;
                int iRetourSumme = 0;

                // Sums pack counts over the unloading units of the current stop, and the return
                // quantities of those units. Example: packs 4 and 6 with 3 returned gives "7".
                AUFTRAG_MENGEN_AENDERUNG olRetouren = CEntladen.GetRetouren();
                VE_ENTLADEN_DATA entladen = VE_ENTLADEN_DATA.Create(CBcSetup.Instance.m_strTourPosID);
                while (entladen != null) {
                    iPackAnzSumme += entladen.iPackAnz;
                    if (olRetouren != null) {
                        // The double negation reads as: the returns belong to the current stop.
                        if (!(olRetouren.TourPosID != CBcSetup.Instance.m_strTourPosID)) {
                            if (olRetouren.Exists(entladen.strVEID)) {
                                AUFTRAG_MENGEN_AENDERUNG entladenFiltered = olRetouren.FilterVEID(entladen.strVEID);
                                if (entladenFiltered != null) {
                                    foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM item in entladenFiltered.Daten) {
                                        iRetourSumme += item.iMenge;
                                    }
                                }
                            }
                        }
                    }
                    if (!entladen.Next()) {
                        break;
                    }
                }
                // The unloading data is closed after the loop.
                if (entladen != null) entladen.Close();

                string strValue = "";
                strValue = (iPackAnzSumme - iRetourSumme).ToString();

                strZeile2 = strZeile2.Replace(CWKLNG.NOWKT("#AnzahlEinheiten_Geliefert#"), strValue);
            }

            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0) {


                strZeile2 += CWKLNG.CRLF;
                foreach (var liefernAuftrag in CBrennTreibstoffeLiefern.m_aListLiefernAuftraege) {
                    // Quantity shown is delivered plus flushed, for example 1000 plus 20 gives
                    // 1020.
                    double dLMenge = liefernAuftrag.dLiefermengeIst + liefernAuftrag.dSpuelmengeIst;
                    strZeile2 += CWKLNG.CRLF;
                    strZeile2 = strZeile2 + CWKLNG.WKT_(13826) + CWKLNG.COLONBL +
                        liefernAuftrag.strArtikelName + CWKLNG.TAB +
                        CWKLNG.BRB + dLMenge.ToString() + CWKLNG.BL + liefernAuftrag.strEinheit + CWKLNG.BRE;
                }
            }

            return MkeUnterschriftText(strZeile2);

        }

        public static string MkeUnterschriftText(string strZeile2) {
            string strUnterschrift = "";

            JalreRio.COleDateTime odtCurrent = JalreRio.COleDateTime.Current();
            KUNDEN_DATEN kunde = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);

            string strZeile1 = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("UnterschriftText"), CWKLNG.NOWKT("UNTERSCHRIFT_TEXT_ZEILE1"), CWKLNG.NOWKT("#Lieferdatum# #Name1#"));

            if (string.IsNullOrEmpty(strZeile1)) {
                strZeile1 = odtCurrent.ToString(CWKLNG.NOWKT("dd.MM.yy")) + CWKLNG.BL + kunde.strName1;
            }
            else {
                strZeile1 = TourenUtils.FormatiereLayoutKdZeile(strZeile1, kunde, false, CBcSetup.Instance.m_strTourPosID);
            }
            if (!string.IsNullOrEmpty(strZeile1)) {
                strUnterschrift = strUnterschrift + strZeile1 + CWKLNG.CRLF;
            }
            strUnterschrift += strZeile2;

            return strUnterschrift;
        }

    }
}
