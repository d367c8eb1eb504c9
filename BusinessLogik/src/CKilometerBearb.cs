/*
 * Runs a page where the odometer reading is entered, either typed twice by hand or filled in from
 * a vehicle telemetry request, and passes the result to a modal handler. The caller gets the page
 * from ShowPage or the constructor and must supply a handler through DoModalNotBlocking before OK
 * or cancel. Without a handler, an error is shown and the page returns to its parent.
 * InitializeData decides whether telemetry is available, and that flag chooses both the layout and
 * the checks OnOk applies. Switching mode, retrying telemetry or picking a trailer rebuilds the
 * page through RefreshDialog, which creates a new instance with the same arguments and handler and
 * disposes this one.
 */
using System;
using Interfaces;
using JalreRio;
using static CWKLNG;
using static JalreRio.LNG;

namespace BusinessLogik
{
    public class CKilometerBearb : PrabordBasePage, IWkModalDlg
    {
        #region data
        /// <summary>
        /// Only stored here and passed on to the replacement page that RefreshDialog builds.
        /// </summary>
        bool m_IstTourEnde;
        /// <summary>
        /// Previous reading. A manual entry must be above it, and when it is above 0 it is also the
        /// base for the KmMaxBeiTour upper limit.
        /// </summary>
        double m_dKilometerLetzterWert;
        /// <summary>
        /// Set by InitializeData. It is true only if telemetry data is reported available and a
        /// vehicle is set up. It decides whether the confirmation box and the manual-entry button
        /// appear, and which branch OnOk takes.
        /// </summary>
        bool m_bDatenAusTelemetrieVorhanden;
        DB_TOUR_FAZ_TRAILER_DATEN m_aDBTourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
        /// <summary>
        /// Set by DoModalNotBlocking. OK and cancel report to it, and RefreshDialog copies it to
        /// the replacement page.
        /// </summary>
        IWkModalDlgEventHandler m_ModalEvent;
        #endregion data

        #region properties
        /// <summary>
        /// True only after DoModalEvent has reached a handler; OnOk and OnCancel first reset it to
        /// false.
        /// </summary>
        public bool bOk { get; private set; }
        public double dKmStandManuell { get; private set; }
        /// <summary>
        /// Filled only on the manual path, from the confirmation box.
        /// </summary>
        public double dKmStandBestaetigt { get; private set; }
        public double dMautManuell { get; private set; }
        #endregion properties

        #region static interface
        public static CKilometerBearb ShowPage(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool istTourEnde, double dKilometerLetzterWert)
        {
            return new CKilometerBearb(grafikAdapter, parent, istTourEnde, dKilometerLetzterWert);
        }
        #endregion static interface

        #region Konstruktur/Destruktor
        /// <summary>
        /// Data is loaded before the layout because InitializePage reads the telemetry flag and the
        /// plates that InitializeData sets.
        /// </summary>
        public CKilometerBearb(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool istTourEnde, double dKilometerLetzterWert) : base(230, grafikAdapter, parent, true)
        {
            m_IstTourEnde = istTourEnde;
            m_dKilometerLetzterWert = dKilometerLetzterWert;
            InitializeData();
            InitializePage();
        }
        #endregion konstruktor/destruktor

        #region public interface
        /// <summary>
        /// Only stores the handler and returns the page itself, so the call does not block; the
        /// handler is called later from OnOk or OnCancel.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }
        #endregion public interface

        #region layout
        /// <summary>
        /// Odometer entry: IDC_KILOMETER and, for a manual reading, the confirmation field
        /// IDC_KILOMETER_BESTAETIGT that OnOk compares with it. With telemetry the truck chooser
        /// asks the vehicle for its reading and a top button switches to manual entry.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(DE(WKT_(8559)));

            if (m_bDatenAusTelemetrieVorhanden)
            {
                AddTopButton(DE(WKT_(16276)), new WkEventHandler(OnManuell));
            }
            AddTopButton(DE(WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // The truck chooser only triggers a request when telemetry is available. The lambda
            // reads the truck plate when it is clicked, not when the layout is built.
            WkEventHandler onTruck = NullWkEventHandler;
            if (m_bDatenAusTelemetrieVorhanden)
            {
                onTruck = new WkEventHandler((s, r) => OnRequestTelemetry(s, new WkStringArrEventArgs(m_aDBTourFazTrailerDaten.strFazKennzeichen)));
            }
            AddChooser(NOWKT("IDC_TRUCK"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG), m_aDBTourFazTrailerDaten.strFazKennzeichen + BL, null, onTruck);
            AddChooser(NOWKT("IDC_TRAILER"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_HAENGER), m_aDBTourFazTrailerDaten.strTrailerKennzeichen + BL, null, new WkEventHandler(OnAuswahlTrailer));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // One property set with a numeric keyboard input type serves both kilometer boxes.
            WkElementProperties props = EditTextProps(0.5);
            props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));

            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, DE(WKT_(8559)) + COLONBL, NullWkEventHandler);
            AddEditBox(NOWKT("IDC_KILOMETER"), BelowPreviousElement, props, string.Empty, NullWkEventHandler).DoFocus();
            AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, BL2 + NOWKT("km"), NullWkEventHandler);

            if (!m_bDatenAusTelemetrieVorhanden)
            {
                // Placed by ID directly below IDC_KILOMETER, with OnOk as its handler.
                AddEditBox(NOWKT("IDC_KILOMETER_BESTAETIGT"), Place_at(Locate.Below, NOWKT("IDC_KILOMETER")), props, string.Empty, new WkEventHandler(OnOk));
                AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, BL2 + NOWKT("km"), NullWkEventHandler);
            }

            ResumePageLayout(RootElement);
        }
        #endregion layout

        #region internals
        void InitializeData()
        {
            // Fills the shared data object with the current tour's truck and trailer plates and
            // numbers, which the layout and the trailer handler then read.
            TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, m_aDBTourFazTrailerDaten);
            m_bDatenAusTelemetrieVorhanden = TourenUtils.DatenAusTelemetrieVorhanden() && !string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug);
        }
        public void OnAuswahlTrailer(object sender, EventArgs e)
        {
            // Trailer choice is active only when the configured setting equals one given value;
            // otherwise the chooser does nothing.
            if (WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT(@"Allgemein"), LNG.NOWKT(@"Firma"), LNG.NOWKT(@"VALRALIX")) != LNG.NOWKT(@"SELNONIA"))
            {
                return;
            }
            CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_aDBTourFazTrailerDaten.strTrailerNummer, m_aDBTourFazTrailerDaten.strTrailerNummer, 1, false)
            .DoModalNotBlocking((dlg, res) => {
                if (res.Status == WkModalDlgResult.OK)
                {
                    var pAuswahlUI = (CTrailerAuswahl)dlg;
                    // On OK, the selected resource ID becomes the setup trailer, is linked to the
                    // tour's truck, written to setup and followed by a record write. RefreshDialog
                    // then rebuilds the page, so InitializeData reads the tour data again.
                    CBcSetup.Instance.m_strTrailer = pAuswahlUI.m_strSelectedRessourcenID;
                    TourenUtils.SetTourFazTrailer(CBcSetup.Instance.m_strTourID, m_aDBTourFazTrailerDaten.strFazNummer, CBcSetup.Instance.m_strTrailer);
                    var strValues = string.Format(CWKLNG.NOWKT(@"SETUP_HAENGER = '{0}'"), CBcSetup.Instance.m_strTrailer);
                    CBcSetup.Instance.WriteSetup(strValues);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);
                    RefreshDialog();
                }
                else
                {
                    // A cancelled chooser returns to its parent without refreshing it.
                    dlg.ReturnToParent(false);
                }
            });
        }
        #endregion internals

        #region virtuals
        public override void RefreshDialog()
        {
            // Without a parent, the global graphics adapter is used. Otherwise the parent must be
            // a CMDEPage, since the cast throws for any other type.
            var grAdapter = m_Parent == null ? MobileMain.GetGrafikAdapter() : (((PageBase.CMDEPage)m_Parent).m_GrafikAdapter);
            var KilometerBearb = new CKilometerBearb(grAdapter, m_Parent, m_IstTourEnde, m_dKilometerLetzterWert);
            // The handler must be copied over, or OK and cancel on the new page would run into the
            // missing-handler error.
            KilometerBearb.m_ModalEvent = m_ModalEvent;
            this.Dispose();
        }
        void OnRequestTelemetry(object sender, WkStringArrEventArgs args)
        {
            var strFzKennzeichen = args.StrArray[0];
            // An empty truck plate means there is nothing to query, so no wait cursor is shown.
            if (string.IsNullOrEmpty(strFzKennzeichen))
            {
                return;
            }
            IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
            cur.Start(LNG.DE(@"Fahrzeuge werden abgefragt"), 60, (s,r) => {
                var strCustomer = WkSessionData.Instance.INI_Ablauf.GetString(LNG.NOWKT(@"Services"), LNG.NOWKT(@"Customer"), @"");
                var strFzExtNum = TourenUtils.GetFzExtNum(strFzKennzeichen);
                // The plate is mapped to an external vehicle number, and the request uses the
                // customer configured under Services.
                var vh = ServicesContainer.RequestServiceTelemetry(strFzExtNum, strCustomer, null, null);
                if (vh == null)
                {
                    cur.Cancel();
                    // If the page is reported invalid by the time the request fails, no question
                    // is shown.
                    if (InstanceIsInvalid == true)
                    {
                        return;
                    }
                    // One answer sets the manual telemetry context before rebuilding; the other
                    // only rebuilds the page.
                    ShowQuestion(WKT_(95252), "Erneut abfragen", "Manuell", (s1,r1) => {
                        ThreadData.Instance.SetKontextTelemetrieManuell(true);
                        RefreshDialog();
                    }, (s2,r2) => {
                        RefreshDialog();
                    });

                    return;
                }
                cur.Cancel();
                // The reading is written through RunOnUiThread, and only if the kilometer box
                // still exists. The int cast drops any fraction, e.g. 154321.8 becomes 154321.
                m_GrafikAdapter.RunOnUiThread(() => {
                    if(ExistsElement(NOWKT("IDC_KILOMETER")))
                    {
                        ((IWkHasText)GetElement(NOWKT("IDC_KILOMETER"))).Text = ((int)vh.OdometerKm).ToString();
                    }
                });
            });
        }

        public void OnManuell(object sender, EventArgs args)
        {
            // The context is set before RefreshDialog, so the replacement page's InitializeData
            // runs after the switch.
            ThreadData.Instance.SetKontextTelemetrieManuell(true);
            RefreshDialog();
        }
        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Resets the result properties a handler may read, except dKmStandBestaetigt, which
            // keeps its last value.
            bOk = false;
            dKmStandManuell = 0;
            dMautManuell = 0;
            if (m_ModalEvent == null)
            {
                ShowError(DE(WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            this.Dispose();
        }
        void OnOk(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            bOk = false;

            var strEingabe = "";

            // The toll value is read only if an IDC_MAUT element exists on the page, and only a
            // non-empty entry overwrites dMautManuell.
            if (ExistsElement(NOWKT("IDC_MAUT")))
            {
                strEingabe = ((IWkHasText)GetElement(NOWKT("IDC_MAUT"))).Text;
                if (!string.IsNullOrEmpty(strEingabe))
                {
                    dMautManuell = WkUtil.ToDouble(strEingabe);
                }
            }
            strEingabe = ((IWkHasText)GetElement(NOWKT("IDC_KILOMETER"))).Text;
            dKmStandManuell = WkUtil.ToDouble(strEingabe);
            // With telemetry, the only check is that the box holds a non-zero value; the
            // confirmation and last-reading checks below apply to manual entry only.
            if (m_bDatenAusTelemetrieVorhanden)
            {
                if (dKmStandManuell == 0)
                {
                    ShowQuestion(@"Es wurde kein gültiger km-Wert empfangen", "Erneut abfragen", "Manuell", (s1, r1) => {
                        ThreadData.Instance.SetKontextTelemetrieManuell(true);
                        RefreshDialog();
                    }, (s2, r2) => {
                        RefreshDialog();
                    });
                    return;
                }
                DoModalEvent();
                return;
            }
            if (String.IsNullOrEmpty(strEingabe))
            {
                ShowError(DE(WKT_(77019)));
                GetElement(NOWKT("IDC_KILOMETER")).DoFocus(0);
                return;
            }

            strEingabe = ((IWkHasText)GetElement(NOWKT("IDC_KILOMETER_BESTAETIGT"))).Text;
            dKmStandBestaetigt = WkUtil.ToDouble(strEingabe);
            // Both boxes must parse to the same number. For example, 120500 and 120050 are
            // rejected, and focus moves to the confirmation box.
            if (dKmStandManuell != dKmStandBestaetigt)
            {
                ShowError(DE(WKT_(77640)));
                GetElement(NOWKT("IDC_KILOMETER_BESTAETIGT")).DoFocus(0);
                return;
            }

            // The reading must be strictly above the last one, so an equal value is rejected too,
            // e.g. last 120000 and entry 120000.
            if (dKmStandManuell <= m_dKilometerLetzterWert)
            {
                ShowError(DE(WKT_(11125)) + BL + DE(WKT_(94336)) + CR + DE(WKT_(73113), m_dKilometerLetzterWert) + CR + DE(WKT_(73114), dKmStandManuell));
                return;
            }

            // The upper limit is checked only when a last reading above 0 exists. With a last
            // reading of 120000 and a KmMaxBeiTour of 2000, 121500 passes and 122500 is rejected.
            if (m_dKilometerLetzterWert > 0)
            {
                var dKmMax = WkSessionData.Instance.INI_Ablauf.GetDouble(
                             NOWKT(@"Tour-/Tourpositionsmerkmale"), NOWKT(@"KmMaxBeiTour"), 2000);
                if (dKmStandManuell > m_dKilometerLetzterWert + dKmMax)
                {
                    ShowError(DE(WKT_(11125)) + BL + DE(WKT_(82817)) + CR + DE(WKT_(82818), m_dKilometerLetzterWert) + CR + DE(WKT_(82819), dKmStandManuell));
                    return;
                }
            }
            DoModalEvent();
        }
        void DoModalEvent()
        {
            // Logs the reading rounded to whole km by F0, e.g. 120500.6 as 120501, on both the
            // telemetry and the manual path.
            WkEnvironment.Instance.Logger.log(NOWKT(@"CKilometerBearb::DoModalEvent(): Kilometerstand wurde manuell eingegeben!") + BL + dKmStandManuell.ToString(NOWKT(@"F0")));
            if (m_ModalEvent == null)
            {
                ShowError(DE(WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                // bOk is already true when the handler reads the page; in both branches the page
                // is disposed afterwards.
                bOk = true;
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            this.Dispose();
        }
        #endregion virtuals

        #region interfaces
        /// <summary>
        /// Forwards the interface call to the page's own ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
        #endregion interfaces
    }
}
