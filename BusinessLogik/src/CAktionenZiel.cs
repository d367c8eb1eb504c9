/*
 * Builds the page for one tour stop: its customer, address, notes, attachments and phone numbers,
 * a menu of stop actions, and one chooser that depends on the stop's status, such as confirming
 * arrival, parking the vehicle or picking the next target. The page is opened through the static
 * ShowDialog overloads or by the geofencing callback. The callback opens it for the current stop
 * only after tour, role, setting and page checks all pass. The constructor stores the IDs and
 * reads the gas setting, then calls InitializePage, which loads stop data into fields the phone
 * and dialog handlers read later. Most of the branching reads the shared CBcSetup.Instance
 * (current tour, current stop, role) and settings from WkSessionData.Instance.INI_Ablauf.
 */
using System;
using System.Linq;
using System.Text;
using JalreRio;
using Interfaces;
using CommonUtilities;


namespace BusinessLogik
{
    public partial class CAktionenZiel : PrabordBasePage
    {
        /// <summary>
        /// Hands out the private geofencing callback as an EventHandler, so other code can
        /// subscribe it without having access to the method itself.
        /// </summary>
        public static EventHandler GetGeofencingCallback()
        {
            return GeofencingCallback;
        }

        /// <summary>
        /// Opens this page for the current stop when a geofencing event arrives. Each guard below
        /// returns silently, so the page appears only when every condition holds.
        /// </summary>
        private static void GeofencingCallback(object sender, EventArgs args)
        {
            // Only acts while the shared tour status equals 2.
            if (CBcSetup.Instance.m_iTourStatus != 2) {
                return;
            }
            // Needs both a current tour ID and a current stop ID. Roles above 0 are excluded, so
            // only role 0 or below gets an automatic arrival page.
            if (String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID) || String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) || CBcSetup.Instance.m_iRolle > 0) {
                return;
            }
            // The Geofencing/GeofencingAnkunft setting defaults to 0, which turns the whole
            // callback off.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Geofencing"), CWKLNG.NOWKT("GeofencingAnkunft"), 0) == 0) {
                return;
            }
            int iPosStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
            // Only a stop that is still open or has been resumed gets an arrival prompt. Begun,
            // finished or cancelled stops are ignored.
            if (iPosStatus != TourposStatus.Offen && iPosStatus != TourposStatus.WiederAufgenommen) {
                return;
            }
            // The page is opened only when the current page is exactly PrabordDlg. On any other
            // page, including an already open CAktionenZiel, geofencing is switched back on in
            // CWkFahren instead, and nothing is shown.
            if (PageBase.WkBasicDialog.CurrentPage.GetType() == typeof(CAktionenZiel) || PageBase.WkBasicDialog.CurrentPage.GetType() != typeof(PrabordDlg)) {
                CWkFahren.Instance.SetGeofencingEnabled();
                return;
            }
            // Opens on top of the current page for the shared tour and stop, with automatic
            // arrival confirmation off and confirmation type 3.
            ShowDialog(PageBase.WkBasicDialog.CurrentPage.m_GrafikAdapter, PageBase.WkBasicDialog.CurrentPage, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false, 3);
        }

        /// <summary>
        /// Constructing the page is enough to build and show it, because the constructor ends by
        /// calling InitializePage. The returned instance lets callers chain calls onto it.
        /// </summary>
        public static CAktionenZiel ShowDialog ( IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosId, bool bAutoAnkunftBestaetigen, int iBestaetigungsart )
        {
            return new CAktionenZiel( grafikAdapter, parent, strTourID, strTourPosId, bAutoAnkunftBestaetigen, iBestaetigungsart );
        }

        public static CAktionenZiel ShowDialog (IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourPosId, bool bAutoAnkunftBestaetigen, int iBestaetigungsart )
        {
            // Overload for callers that have only a stop ID. It uses the tour ID of the shared
            // current tour.
            return ShowDialog( grafikAdapter, parent, CBcSetup.Instance.m_strTourID, strTourPosId, bAutoAnkunftBestaetigen, iBestaetigungsart );
        }

        private string  m_strTourPosId;
        private string  m_strTourId;
        private bool    m_bAutoAnkunftBestaetigen; 
        private int     m_iBestaetigungsart;
        private string m_strTourPosBemerkung = "";
        private string m_strVKSTInfo1 = "";
        private string m_strVKSTInfo2 = "";
        private string m_strVKSTKommentar = "";
        /// <summary>
        /// Attachment names of this stop. It is emptied and refilled on each InitializePage, and
        /// only the first entry is shown.
        /// </summary>
        private CStringArray m_arTourPosAttachments = new CStringArray();
        private bool    m_bAuftragVorhanden;
        private bool    m_bStartlagerAutomaticCheckAVIS;
        private bool m_bManuell;
        /// <summary>
        /// Value read from the gas/hazard setting in the constructor. Values 8 to 11 allow the
        /// source flag, and 9 also picks a direct new-target chooser in
        /// GenerateChooser_ANKUNFT_BESTAETIGEN.
        /// </summary>
        private int m_iGasRueckerfassung;
        /// <summary>
        /// Set in the constructor when the stop's customer type is Q under gas values 8 to 11. It
        /// adds the source-change menu item.
        /// </summary>
        private bool m_bQuelle;
        private bool m_bForceOpenDialogActivityChanged;
        private bool m_bWeitereRueckerfassungMoeglich;
        private string m_Ansprechpartner;
        private string m_TelefonKunde;
        private string m_MobilKunde;
        private string m_KundenNr;
        private double dKmStandManuell;
        private double dMautManuell;
        private bool bDigitalisieren;
        private int nCurActivity;

        public CAktionenZiel (IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourId, string strTourPosId, bool bAutoAnkunftBestaetigen, int iBestaetigungsart) : base(250, grafikAdapter, parent, true)
        {
            // Turns the CAufgaben setting off before this page builds its layout.
            CAufgaben.SetAlleRegisterAnzeigen( false );
            m_strTourId                 = strTourId;
            m_strTourPosId              = strTourPosId;
            m_bAutoAnkunftBestaetigen   = bAutoAnkunftBestaetigen;
            m_iBestaetigungsart         = iBestaetigungsart;
            m_bAuftragVorhanden         = false;
            m_bStartlagerAutomaticCheckAVIS = false;
            m_bWeitereRueckerfassungMoeglich = false;
            m_bQuelle                   = false;
            m_bForceOpenDialogActivityChanged = false;

            // Reads position 2 of the GasRueckerfassen value, defaulting to "0", and converts it
            // to an integer.
            m_iGasRueckerfassung = WkUtil.ToInt( WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos( CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0") ) );
            if ( m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 9 || m_iGasRueckerfassung == 10 || m_iGasRueckerfassung == 11 )
            {
                // The customer type is trimmed and upper-cased first, so " q" also matches.
                if (TourenUtils.GetTourPosKdArt(m_strTourPosId, m_strTourId).Trim().ToUpper() == CWKLNG.NOWKT("Q"))
                {
                    m_bQuelle = true;
                }
            }

            // Must come last: InitializePage reads m_bQuelle and the stored IDs, which are set
            // above.
            InitializePage();
        }

        /// <summary>
        /// The stop with its customer (details), address (navigation), notes, attachments and phone
        /// numbers, the arrival or next-target chooser for its status, and the stop actions in the
        /// menu. Reads the stop data the handlers use later.
        /// </summary>
        public override void InitializePage()
        {
            // Back leaves the page without a confirmation message.
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            string strBemerkung1, strBemerkung2;
            // The two remark parts are joined with a line break only when the second is non-empty.
            // For example "A" and "" give "A", while "A" and "B" give "A", CR, "B".
            TourenUtils.GetTourPosBemerkung(m_strTourPosId, out strBemerkung1, out strBemerkung2);
            m_strTourPosBemerkung = string.IsNullOrEmpty(strBemerkung2) ? strBemerkung1 : strBemerkung1 + CWKLNG.CR + strBemerkung2;
            // The VKST values fill fields directly. They are checked below with
            // VKSTInfoWertIsValid before the info icon is added.
            TourenUtils.GetVKSTInfo(m_strTourPosId, out m_strVKSTInfo1, out m_strVKSTInfo2);
            // Cleared first so that calling InitializePage again does not append the same
            // attachments twice.
            m_arTourPosAttachments.RemoveAll();
            PrabordDB.Instance.m_Nachrichtenverarbeitung.GetTourPosAttachments(m_strTourPosId, m_arTourPosAttachments);
            DB_KUNDEN_DATEN kunde = new DB_KUNDEN_DATEN();
            // Phone, mobile, contact person and customer number are copied into fields because
            // StartPhone1 and StartPhone2 dial from them after the page is built.
            TourenUtils.GetKundenDaten(m_strTourId, m_strTourPosId, kunde);
            m_TelefonKunde = kunde.strTelefon;
            m_MobilKunde = kunde.strMobilTelefon;
            m_Ansprechpartner = kunde.strAnsprech1;
            m_KundenNr = kunde.strKdNr;

            string strKundenName = TourenUtils.GetKundenName(m_strTourId, m_strTourPosId);
            SetTitel(strKundenName);

            // ------------------------
            //          -SOFTKEYS
            // ------------------------
            AddMenueBarItem(PrabordIcons.IDI_ZURUK, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnClickHomeButton));
            AddMenueBarSpace(0.7, 0.2);
            // The support phone item appears only when phone functions are enabled in setup.
            if (CBcSetup.Instance.m_bTelefonFunktionen)
            {
                AddMenueBarItem(PrabordIcons.IDI_PHONE_CALL, VISIBLE, LNG.DE(CWKLNG.WKT_TELEFONSUPPORT_12184), new EventHandler(StartPhoneSupport));
                AddMenueBarSpace(0.7, 0.2);
            }
            AddMenueBarItem(PrabordIcons.IDI_ZIEL_STORNO, VISIBLE, CWKLNG.NOWKT("OnZielStornieren"), new EventHandler(OnZielStornieren));
            AddMenueBarSpace(0.7, 0.2);
            AddMenueBarItem(PrabordIcons.IDI_TOURSTOP_ERFASSEN, VISIBLE, LNG.DE(CWKLNG.WKT_(76576)), new EventHandler(OnTourstopErfassen));
            AddMenueBarSpace(0.7, 0.2);
            AddMenueBarItem(PrabordIcons.IDI_DELETE, VISIBLE, CWKLNG.NOWKT("OnDeleteTourPos"), new EventHandler(OnDeleteTourPos));
            AddMenueBarSpace(0.7, 0.2);
            AddMenueBarItem(PrabordIcons.IDI_ENTLADEN, VISIBLE, LNG.DE(CWKLNG.WKT_(11125)), new EventHandler(OnNullEntladung));
            // Source-change item only for stops flagged in the constructor.
            if (m_bQuelle)
            {
                AddMenueBarSpace(0.7, 0.2);
                AddMenueBarItem(PrabordIcons.IDI_GAS_QUELLE, VISIBLE, CWKLNG.NOWKT("OnQuelleAendern"), new EventHandler(OnQuelleAendern));
            }

            // ------------------------
            //          ZIEL
            // ------------------------
            AddChooser(CWKLNG.NOWKT("IDC_KUNDE"), PlaceNotSpecified, m_GrafikAdapter.GetImage(PrabordIcons.IDI_KUNDE), strKundenName + CWKLNG.BL, null, new WkEventHandler(OnClickDetails));
            // Each row is followed by a separator line. All later rows are stacked with
            // BelowPreviousElement, so the order of these calls is the order on screen.
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddChooser(CWKLNG.NOWKT("IDC_ADRESSE"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_NAVIGATION), TourenUtils.GetTargetAdress(m_strTourPosId, true) + CWKLNG.BL, null, new WkEventHandler(StarteNavigationCheckData));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // Optional rows (notes, VKST info, attachment, phone, mobile) are added only when
            // their data exists, so the row count varies per stop.
            if (!string.IsNullOrEmpty(m_strTourPosBemerkung))
            {
                AddChooser(CWKLNG.NOWKT("IDC_HINWEISE"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_AU_WARNING), m_strTourPosBemerkung, null, new WkEventHandler(ShowHinweisText));
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }
            if (TourenUtils.VKSTInfoWertIsValid(m_strVKSTInfo1) || TourenUtils.VKSTInfoWertIsValid(m_strVKSTInfo2))
            {
                AddDrawable(CWKLNG.NOWKT("IDC_VKSTINFO"), BelowPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_INFO, new WkEventHandler(ShowVKSTInfo));
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }
            if (m_arTourPosAttachments.GetCount() > 0)
            {
                AddChooser(CWKLNG.NOWKT("IDC_ANFAHRTSBESCHREIBUNG"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_PDF), m_arTourPosAttachments.GetAt(0), null, new WkEventHandler(Anfahrtsbeschreibung));
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }
            if (!string.IsNullOrEmpty(m_TelefonKunde))
            {
                // The phone row shows the contact person as its second text. The mobile row has
                // none.
                AddChooser(CWKLNG.NOWKT("IDC_TELEFON"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_PHONE_CALL), m_TelefonKunde, m_Ansprechpartner, new WkEventHandler(StartPhone1));
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }
            if (!string.IsNullOrEmpty(m_MobilKunde))
            {
                AddChooser(CWKLNG.NOWKT("IDC_MOBIL"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_MOBILE_PHONE), m_MobilKunde, null, new WkEventHandler(StartPhone2));
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }

            // ------------------------
            //   ANKUNFT / NEUES ZIEL
            // ------------------------
            GenerateChooser_ANKUNFT_BESTAETIGEN(TourenUtils.GetTourposStatus(m_strTourId, m_strTourPosId));

            // Registered after the layout is built. Handlers that open child dialogs remove it
            // first, so scans are not handled by this page while a child is on top.
            AddScanListener(new JalreRio.WkScheduler<CommonUtilities.IWkScanResult>.ChangedEventHandler(this.OnProcessScanning));
            // Lays out all elements added above. Without this call the added rows would not be
            // arranged.
            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Maps the four warehouse customer numbers that GenerateChooser_ANKUNFT_BESTAETIGEN
        /// accepts to the value passed to CLagerModul. "9000" and "6000" map to themselves, "7100"
        /// maps to "5", and "0010" maps to "10". Any other value, null or empty gives an empty
        /// string.
        /// </summary>
        public static String ConvertToNlsgID(string strKdNr)
        {
            if (String.IsNullOrEmpty(strKdNr))
            {
                return String.Empty;
            }
            if (strKdNr.Equals("9000"))
            {
                return "9000";
            }
            else if (strKdNr.Equals("6000"))
            {
                return "6000";
            }
            else if (strKdNr.Equals("7100"))
            {
                return "5";
            }
            else if (strKdNr.Equals("0010"))
            {
                return "10";
            }
            return String.Empty;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL string literal, for
        /// example O'Neil becomes O''Neil. Null is passed through as null.
        /// </summary>
        private static string SqlEscape(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Adds at most one action chooser for this stop, chosen from the stop status, whether it
        /// is the shared current stop, the driver role, the warehouse type and several settings.
        /// Each branch adds its chooser and returns, so the first matching case wins, and some
        /// cases deliberately add nothing.
        /// </summary>
        private void GenerateChooser_ANKUNFT_BESTAETIGEN(int tourPosStatus)
        { 
            bool bTpAbbrechen;
            // The warehouse-module shortcut exists only on Android devices. On other platforms the
            // normal rules below apply directly.
            if (MobileMain.GetOsAdapter().GetDeviceOS().PlatformName == IDeviceOS.Android)
            {
                if (tourPosStatus == TourposStatus.Offen || tourPosStatus == TourposStatus.BegonnenLager)
                {
                    // Requires this page to show the shared current stop, the stop not to be a
                    // target warehouse, and the Lagerfunktionen setting to be above 0.
                    if (m_strTourPosId == CBcSetup.Instance.m_strTourPosID && !TourenUtils.IstZielLager(m_strTourPosId)
                         && WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"),
                                                                     CWKLNG.NOWKT("Lagerfunktionen"), 0) > 0
                       )
                    {
                        // Case 965120
                        string strKundenNr, strKundenArt;
                        TourenUtils.GetKundenNummerUndArt(m_strTourPosId, out strKundenNr, out strKundenArt);
                        // The commas around both sides make only whole numbers match. For "7100"
                        // the search text ",7100," is found, while "100" would give ",100," and
                        // not match. An empty number gives ",," and does not match.
                        if (",9000,6000,7100,0010,".Contains("," + strKundenNr + ","))
                        {
                            JalreRio.WkEnvironment.Instance.Logger.log("GenerateChooser_ANKUNFT_BESTAETIGEN LL");

                            // Lademittel-Lager
                            string strNlsgID = ConvertToNlsgID(strKundenNr);

                            // The caption text is literal, not a text ID. Clicking reads the tour
                            // name and then opens the warehouse module.
                            this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_LADEMITTEL_WHITE), "Ankunft bestätigen (LagerModul)", null, new WkEventHandler(delegate(object s, EventArgs r)
                            {
                                // Shown as the module caption if no name is read.
                                String strCaption = "-----";
                                using(CDbCursorSql cCursor = new CDbCursorSql())
                                {
                                   // Reads the tour header of this page's tour. Only
                                   // TOUR_BEZEICHNUNG is used. The ID passes through SqlEscape
                                   // before it is placed between the quotes.
                                   String sStmt = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOUR_BEZEICHNUNG" +
                                                                ", TOUR_TOURBEGIN_PLAN" +
                                                                ", TOUR_TOURENDE_PLAN" +
                                                                ", TOUR_FAHRER_NR" + 
                                                                ", TOUR_BEIFAHRER_NR" + 
                                                                ", TOUR_STATUS" + 
                                                                ", TOUR_KZ_REIHENFOLGE" + 
                                                                ", TOUR_KZ_EINGABE_KM_STAND" +
                                                                ", TOUR_BEMERKUNG" +
                                                                ", TOUR_TOURBEGIN" +
                                                                ", TOUR_TOURENDE" +
                                                                ", TOUR_SOLL_KM" +
                                                                CWKLNG.NOWKT(", TOUR_FAZ_NUMMER,TOUR_TRAILER_NUMMER") +
                                                                CWKLNG.NOWKT(" FROM Tourkopf WHERE TOUR_ID='{0}'")), SqlEscape(m_strTourId));
                                    cCursor.Open(sStmt);
                                    strCaption = cCursor.GetString("TOUR_BEZEICHNUNG");
                                }

                                // The module receives the shared current tour ID, not m_strTourId,
                                // together with the warehouse value from ConvertToNlsgID. When it
                                // closes, control returns to this page.
                                CLagerModul.ShowDialog(this.m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID, strCaption, strNlsgID, false).DoModalNotBlocking(delegate(IWkModalDlg s1, WkModalDlgResult r1)
                                {
                                    ReturnToThisPage(this, true);
                                });
                            }),
                             WkChooserStyle.NoChooserImage);

                            // Skips all other choosers, so this stop shows only the
                            // warehouse-module entry.
                            return;
                        }
                    }
                }
            }

            // Case 0002629: neue INI-Einstellung
            bTpAbbrechen = (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"),
                                                                     CWKLNG.NOWKT("TourPosAbbrechen"), 1) == 2);
            // Everything inside this block handles the stop that is currently being driven. Other
            // stops continue at the new-target logic further down.
            if (m_strTourPosId == CBcSetup.Instance.m_strTourPosID)
            {
                // A cancelled current stop can be started again when the reopen setting allows it.
                if ((tourPosStatus == TourposStatus.Storniert) && bTpAbbrechen)
                {
                    // POI neu anfahren
                    this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KUNDE), LNG.DE(CWKLNG.WKT_(72960)), null, new WkEventHandler(OnAnkunftBestaetigenBEGIN), WkChooserStyle.Standard);
                    return;
                }
                // Role 1 always gets the status-entry chooser for the current stop, whatever the
                // status.
                if (CBcSetup.Instance.m_iRolle == 1)
                {
                    // Statuserfassung fuer Beifahrer
                    this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KUNDE), LNG.DE(CWKLNG.WKT_(96472)), null, new WkEventHandler(OnAnkunftBestaetigenPruefeUpdate), WkChooserStyle.Standard);
                    return;
                }

                // Role selection mode. Values 2 and 3 add the vehicle-parking chooser in case 1c.
                int iAnmeldung = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("Rollenauswahl"), 0);

                // Fall 1: Auftragsstart-Lager und Abbruch-Lager
                if (tourPosStatus != TourposStatus.Storniert && (CBcSetup.Instance.m_iRolle == 0 || CBcSetup.Instance.m_iRolle == 2))
                {
					if (TourenUtils.IstZielLager(m_strTourPosId))
					{
                        bool bShowAbstellen = false;

						{
                            // Three configured Firma values use the overall container-account
                            // check. Every other value, including the default, uses the
                            // role-selection and single-account checks below.
                            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO")
                                  || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
                                  || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"))
                            {
                                // Parking is offered when the overall account is not balanced, or
                                // when unloading records remain for the current stop.
                                bShowAbstellen = (!TourenUtils.LMBKontoAusgeglichenGesamt()) || (VE_ENTLADEN_DATA.GetCount(CBcSetup.Instance.m_strTourPosID) > 0);
                            }
                            else
                            {
                                // Leergut fehlt noch zum Abstellen Lagermodul?
                                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("Rollenauswahl"), "0") != "0")
                                {
                                    bShowAbstellen = true;
                                }

                                // mind. 1 VE-Datensatz offen?
                                if ((VE_ENTLADEN_DATA.GetCount(CBcSetup.Instance.m_strTourPosID) > 0) ||
                                    (!TourenUtils.LMBKontoAusgeglichen()))
                                {
                                    bShowAbstellen = true;
                                }
                            }

                            // With outstanding work the driver is first sent to confirm arrival
                            // and unload.
                            if (bShowAbstellen)
                            {
                                // Fall 1c: Anfahrt Zielziel/Lastadresse
                                if (CBcSetup.Instance.m_iRolle == 0)
                                {
                                    this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_FAHRER_DUNKEL), LNG.DE(CWKLNG.WKT_(81908)), null, new WkEventHandler(OnAnkunftBestaetigenBEGIN), WkChooserStyle.Standard);
                                    // In addition to arrival, role 0 can park the vehicle right
                                    // away when role selection is 2 or 3.
                                    if (iAnmeldung == 2 || iAnmeldung == 3)
                                    {
                                        this.AddChooser(CWKLNG.NOWKT("IDC_FAHRZEUG_ABSTELLEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_FAHRZEUG_DUNKEL), LNG.DE(CWKLNG.WKT_(91572)), null, new WkEventHandler(OnFahrzeugAbstellenNochZuEntladen), WkChooserStyle.Standard);
                                    }
                                }
                                else // Fall 1e: Alleinfahrer kommt am Zielziel/Lastadresse an
                                {
                                    this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_FAHRER), LNG.DE(CWKLNG.WKT_(14636)), null, new WkEventHandler(OnAnkunftBestaetigenBEGIN), WkChooserStyle.Standard);
                                }
                                return;
                            }

                            // Fall 1d: Alleinfahrer bring das Fahrzeug wohin es gehoert
                            if (CBcSetup.Instance.m_iRolle <= 0)
                            {
                                this.AddChooser(CWKLNG.NOWKT("IDC_FAHRZEUG_ABSTELLEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_FAHRZEUG_EM), LNG.DE(CWKLNG.WKT_(66772)), null, new WkEventHandler(OnFahrzeugAbstellen), WkChooserStyle.Standard);
                                return;
                            }
						}
                    }
                }

                if ( tourPosStatus == TourposStatus.Begonnen ) 
                {
                    // Fall 2: Start-Lager und kein Oeffnen am Lager/Ausgang
                    if (TourenUtils.IstStartLager(m_strTourPosId) && WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), 0) == 3)
                    {
                        this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KUNDE), LNG.DE(CWKLNG.WKT_(72961)), null, new WkEventHandler(OnAnkunftBestaetigenBEGIN), WkChooserStyle.Standard);
                        return;
                    }
                    this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KUNDE), LNG.DE(CWKLNG.WKT_(72962)), null, new WkEventHandler(OnAnkunftBestaetigenPruefeUpdate), WkChooserStyle.Standard);
                    return;
                }

                // Lademittellager, Statuswechsel auf natuerliche Art nicht moeglich daher wenn ankommen nur Text, der Dialog Lademittellager erledigt das automatisch
                if (tourPosStatus == TourposStatus.Abgebrochen || tourPosStatus == TourposStatus.WiederAufgenommen)
                {
                    this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KUNDE), LNG.DE(CWKLNG.WKT_(73681)), null, new WkEventHandler(OnAnkunftBestaetigenPruefeUpdate), WkChooserStyle.Standard);
                    return;
                }

                // Fall 3: Start-Lager und kein Beenden, also den Auftrag von hier fortsetzen
                if (tourPosStatus != TourposStatus.Storniert)
                {
                    if (TourenUtils.IstStartLager(m_strTourPosId) && WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), 0) == 3)
                    {
                        this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KUNDE), LNG.DE(CWKLNG.WKT_(72961)), null, new WkEventHandler(OnAnkunftBestaetigenBEGIN), WkChooserStyle.Standard);
                        return;
                    }
                    else 
                    {
                        if (TourenUtils.IstZielLager(m_strTourPosId))
                        {
                            // At a target warehouse, no chooser appears while more than one stop
                            // of the current tour is still open.
                            if (GetOpenTpCount() > 1)
                            {
                                return;
                            }
                        }

                        // Role 2 gets its own arrival text instead of the general one.
                        if (CBcSetup.Instance.m_iRolle == 2)
                        {
                            this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KUNDE), LNG.DE(CWKLNG.WKT_(94822)), null, new WkEventHandler(OnAnkunftBestaetigenPruefeUpdate), WkChooserStyle.Standard);
                            return;
                        }

                        // A finished current stop gets no chooser here.
                        if (tourPosStatus != TourposStatus.Beendet)
                        {
                            this.AddChooser(CWKLNG.NOWKT("IDC_ANKUNFT_BESTAETIGEN"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KUNDE), LNG.DE(CWKLNG.WKT_(72962)), null, new WkEventHandler(OnAnkunftBestaetigenPruefeUpdate), WkChooserStyle.Standard);
                        }
                    }
                }
                // The current stop is fully handled. The code below runs only for stops other than
                // the current one.
                return;
            }
            // A stop that is neither cancelled nor finished can be chosen as the next target,
            // subject to the checks below.
            if (tourPosStatus != TourposStatus.Storniert && tourPosStatus != TourposStatus.Beendet)
            {
                // For one configured Firma value with gas setting 9, choosing this stop sets it as
                // the next target and confirms arrival in one step.
                if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLBETIX")) && (m_iGasRueckerfassung == 9))
                {
                    this.AddChooser(CWKLNG.NOWKT("IDC_NEUES_ZIEL"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_NEUES_ZIEL), LNG.DE(CWKLNG.WKT_(72962)), null, new WkEventHandler(TourpositionSofortNeuesZielFestlegenUndAnkunftbestaetigen), WkChooserStyle.Standard);
                    return;
                }

                // Fall 1b: Durchfahrt der Werktore
                // Case 0002601: Rueckgabewagen wird nur angeboten wenn noch was anderes zu fahren ist.
                string strSql = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_STATUS != 4 and TOURPOS_STATUS != 5 AND TOURPOS_TOURID='{0}' "), SqlEscape(CBcSetup.Instance.m_strTourID));
                using (CDbCursorSql cCursor = new CDbCursorSql())
                {
                    cCursor.Open(strSql);
                    // With exactly one stop left and a Leergut setting other than 2: if that stop
                    // is not a target warehouse and either this stop or the current stop is a
                    // warehouse, no chooser is shown.
                    if (cCursor.Count() == 1)
                    {
                        if ((WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("Leergut"), 0) != 2))
                        {
                            cCursor.MoveFirst();
                            if (!TourenUtils.IstZielLager(cCursor.GetString(CWKLNG.NOWKT("TOURPOS_ID"))))
                            {
                                if (TourenUtils.IstLager(m_strTourPosId) || TourenUtils.IstLager(CBcSetup.Instance.m_strTourPosID))
                                {
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With zero or several stops left, a target warehouse here or a start
                        // warehouse as the current stop hides the chooser.
                        if (TourenUtils.IstZielLager(m_strTourPosId) || TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID))
                        {
                            return;
                        }
                    }
                }

                string strText;
                // The label depends on whether the order of stops may be changed (flag value 1) or
                // not.
                if ( CBcSetup.Instance.m_nKzReihenfolgeAenderbar == 1 )
                    strText = CWKLNG.WKT_(72963);
                else
                    strText = CWKLNG.WKT_(84322);

                this.AddChooser(CWKLNG.NOWKT("IDC_NEUES_ZIEL"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_NEUES_ZIEL), strText, null, new WkEventHandler(OnNeuesZiel), WkChooserStyle.Standard);
            }
            else if ( tourPosStatus == TourposStatus.Storniert && bTpAbbrechen)
            {
                // Fall 4: Durchfahrt der Werktore
                this.AddChooser(CWKLNG.NOWKT("IDC_NEUES_ZIEL"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_KUNDE), LNG.DE(CWKLNG.WKT_(72964)), null, new WkEventHandler(OnReaktivierenUndNeuesZiel), WkChooserStyle.Standard);
            }
            else if (TourenUtils.IstStartLager(m_strTourPosId) && TourenUtils.LademittelNacherfassungMoeglich())
            {
                //Starttour und offen im Startlager: dann Lademittel nacherfassen
                this.AddChooser(CWKLNG.NOWKT("IDC_THM_NACHERFASSUNG"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_LADEMITTEL), LNG.DE(CWKLNG.WKT_(94823)), null, new WkEventHandler(OnLademittelNacherfassen), WkChooserStyle.Standard);
            }
        }

        /// <summary>
        /// Counts the stops of the shared current tour whose status is other than 4 and 5. It
        /// returns 0 when the query yields no row.
        /// </summary>
        private static int GetOpenTpCount() 
        {
            int iCount;
            string strSql = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT COUNT(TOURPOS_ID) AS ANZ" + " FROM Tourstation WHERE TOURPOS_STATUS != 4 and TOURPOS_STATUS != 5 AND TOURPOS_TOURID='{0}' "), SqlEscape(CBcSetup.Instance.m_strTourID));
            using (CDbCursorSql cCursor = new CDbCursorSql())
            {
                cCursor.Open(strSql);
                if (!cCursor.MoveFirst())
                {
                    return 0;
                }
                iCount = cCursor.GetInt(CWKLNG.NOWKT("ANZ"));
            }
            return iCount;
        }

        public override void OnDestroy()
        {
            // Logs the page's type name through the text resource when the page is destroyed.
            base.EventLog(LNG.DE(CWKLNG.WKT_(72971), this.GetType().ToString()));
        }

        /// <summary>
        /// Rebuilds the page by constructing a new one with the same tour, stop and confirmation
        /// values. The constructor builds the new page, then this instance is disposed.
        /// </summary>
        public override void RefreshDialog()
        {
            CAktionenZiel dlg;
            dlg = new CAktionenZiel(((PageBase.CMDEPage)this.m_Parent).m_GrafikAdapter, this.m_Parent, m_strTourId, m_strTourPosId, m_bAutoAnkunftBestaetigen, m_iBestaetigungsart);
            this.Dispose();
            return;
        }

        protected void OnLademittelNacherfassen(object sender, EventArgs args)
        {
            // Scans must not reach this page while the container dialog is open.
            this.RemoveScanListener();

            // Both container buffers and the "nothing entered" flag are reset so the dialog starts
            // empty. After it closes, this page also returns to its parent with a refresh.
            CLademittel.Clear();
            CLademittel_2.Clear();
            CAufgaben.EsWurdenKeineLademittelNacherfasst = false;
            CAufgaben.ShowDialog_DoModalNotBlocking(this.m_GrafikAdapter, this, false, true, m_strTourPosId, "", "", delegate(IWkModalDlg s, WkModalDlgResult r)
            {
                this.ReturnToParent(true);
            });
        }

        protected void OnTourstopErfassen(object sender, EventArgs args)
        {
            this.RemoveScanListener();
            // Opens the stop-entry dialog for this tour and stop. The scan listener stays removed
            // afterwards.
            CTourstopErfassen.ShowDialog(this.m_GrafikAdapter, this, m_strTourId, m_strTourPosId, 0);
        }

        protected void OnDeleteTourPos(object sender, EventArgs args)
        {
            this.RemoveScanListener();
            string sLoName = TourenUtils.GetKundenName(m_strTourId, m_strTourPosId);

            // Asks for confirmation, showing the customer name. Yes deletes the stop and closes
            // this page. No adds back the scan listener removed above, so scanning works again on
            // this page.
            this.ShowQuestion(LNG.DE(CWKLNG.WKT_(89553), sLoName), new EventHandler(delegate(object s1, EventArgs r1)
            {
                CTourstopErfassen.DeleteTourPos(m_strTourId, m_strTourPosId);
                this.ReturnToParent(true); 
            }),
            new EventHandler(delegate(object s2, EventArgs r2) 
            {
                
                this.AddScanListener(new JalreRio.WkScheduler<CommonUtilities.IWkScanResult>.ChangedEventHandler(this.OnProcessScanning));
            }));
        }

        protected void OnQuelleAendern(object sender, EventArgs args)
        {
            this.RemoveScanListener();
            CQuelleAendern.ShowDialog(this.m_GrafikAdapter, this, m_strTourId, m_strTourPosId).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
            {
                // Cancel closes only the source-change dialog. OK also closes this page with a
                // refresh. Any other result changes nothing.
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(false);
                }

                if (r.Status == WkModalDlgResult.OK)
                {
                    this.ReturnToParent(true);
                }
            });
        }

        protected void OnNullEntladung(object sender, EventArgs args)
        {
            // Passes the manually entered km value to the zero-unloading page. Cancel closes only
            // that page.
            CNullEntladung.ShowPage(this.m_GrafikAdapter, this, TourenUtils.GetKmManuell()).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
            {
                if (r.Status == WkModalDlgResult.CANCEL) 
                {
                    s.ReturnToParent(true);
                    return;
                }
                // After confirming, the next target is set and the main dialog's target address
                // text is refreshed before this page closes.
                TourenUtils.SetNextTarget(true,true);
                WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
                this.ReturnToParent(true);
            }
            );
        }

        protected void StartPhoneSupport(object sender, EventArgs args)
        {
            // On any OS value other than 3 the support number is dialled without checking, even
            // when it is empty. On value 3 an empty number shows an information message instead.
            bool bStarted = (WkEnvironment.Instance.OS != 3);
            // The support number comes from the Telefon/TelefonSupport setting, defaulting to
            // empty.
            string strTelefonNr = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Telefon"), CWKLNG.NOWKT("TelefonSupport"), "", 0);

            // Case 293569
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("OBTANO"))
            {
                // For one configured Firma value, the advice phone number of the shared current
                // stop replaces the setting, but only when it is non-empty.
                string strAvisTelefon = TourenUtils.GetTelefonNrAvisierung(CBcSetup.Instance.m_strTourPosID);
                if (!String.IsNullOrEmpty(strAvisTelefon))
                {
                    strTelefonNr = strAvisTelefon;
                }
            }

            if (bStarted)
            {
                MobileMain.GetOsAdapter().StartPhone(strTelefonNr.Trim());
            }
            else 
            {
                if (String.IsNullOrEmpty(strTelefonNr))
                {
                    ShowInformation(LNG.DE(CWKLNG.WKT_(72972)));
                    return;
                }
                MobileMain.GetOsAdapter().StartPhone(strTelefonNr.Trim());
            }
        }
        /// <summary>
        /// Dials the customer phone read in InitializePage, or the advice number of the shared
        /// current stop under the same Firma rule as support.
        /// </summary>
        protected void StartPhone1(object sender, EventArgs args)
        {
            string strTelefonNr = m_TelefonKunde;

            // Case 293569
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("OBTANO"))
            {
                string strAvisTelefon = TourenUtils.GetTelefonNrAvisierung(CBcSetup.Instance.m_strTourPosID);
                if (!String.IsNullOrEmpty(strAvisTelefon))
                {
                    strTelefonNr = strAvisTelefon;
                }
            }

            // BestaetigungAnwahl 0 dials at once. Any other value asks first, showing the number,
            // and No does nothing.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Telefon"), CWKLNG.NOWKT("BestaetigungAnwahl"), 0) == 0)
            {
                MobileMain.GetOsAdapter().StartPhone(strTelefonNr);
            }
            else
            {
                string strQuestion = LNG.DE(CWKLNG.WKT_(96473), strTelefonNr);
                this.ShowQuestion(strQuestion, new EventHandler(delegate(object s1, EventArgs r1)
                {
                    MobileMain.GetOsAdapter().StartPhone(strTelefonNr);
                }),
            new EventHandler(delegate(object s2, EventArgs r2)
            {

            }));
            }
        }
        /// <summary>
        /// Dials the stored mobile number directly, with no Firma override and no confirmation.
        /// </summary>
        protected void StartPhone2(object sender, EventArgs args)
        {
            MobileMain.GetOsAdapter().StartPhone(m_MobilKunde);
        }

    }
}
