/*
 * Dialog pages for the tour list and its follow-up actions. CDialogTourenUebersicht loads Tourkopf
 * rows into a map keyed by TOUR_ID and shows them as an HTML list. A click either fills an empty
 * tour, reports the selection to the caller, opens CTourAktionen to reactivate an aborted tour, or
 * opens the actions dialog. CTourAbschliessen is a plain confirmation page. CTourBerichtDrucken
 * shows fuel totals, prints the tour report and may run a checklist. All pages share the global
 * setup (current tour, position, vehicle, trailer, driver) and INI settings from the session, and
 * most report back through a continuation stored by DoModalNotBlocking, which is chained onto
 * ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Text;

using JalreRio;

using CommonUtilities;
using Interfaces;
using PageBase;

namespace BusinessLogik
{
    public partial class CTourAktionen : PrabordBasePage
    {
        #region Private Membervariablen
        /// <summary>
        /// The id and name come from the row map in the constructor; the id becomes the current
        /// setup tour when reactivation succeeds.
        /// </summary>
        private string              m_strTourId;
        private string              m_strTourBez;
        private int                 m_iTourStatus;
        /// <summary>
        /// One tour row as built by CDialogTourenUebersicht.SetRowDataTourkopf, so it carries the
        /// keys TOUR_ID, TourBezeichnung and TourStatus read below.
        /// </summary>
        private WkDataItemDictionary<string> m_mapValues;
        #endregion

        #region Konstruktoren

        /// <summary>
        /// Only constructs the page, and the constructor already lays it out; this class offers no
        /// DoModalNotBlocking, so the caller gets no result callback.
        /// </summary>
        public static CTourAktionen ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string tourId, string tourBez, int tourStatus, WkDataItemDictionary<string> mapValues)
        {
            return new CTourAktionen(grafikAdapter, parent, tourId, tourBez, tourStatus, mapValues);
        }

        #endregion

        #region Operationen

        /// <summary>
        /// Id, name and status stored here are taken from mapValues. A missing or empty name
        /// becomes an empty string, so the title and the messages never show null.
        /// </summary>
        public CTourAktionen(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string tourId, string tourBez, int tourStatus, WkDataItemDictionary<string> mapValues)
            : base(100, grafikAdapter, parent, true)
        {
            m_mapValues     = mapValues;

            m_strTourBez    = m_mapValues[CWKLNG.NOWKT("TourBezeichnung")];
            if (string.IsNullOrEmpty(m_strTourBez))
            {
                m_strTourBez = "";
            }

            m_iTourStatus    = WkUtil.ToInt(m_mapValues[CWKLNG.NOWKT("TourStatus")]);
            m_strTourId      = m_mapValues[CWKLNG.NOWKT("TOUR_ID")];

            InitializePage();
        }

        /// <summary>
        /// The title is the id and name joined by " - ". Besides cancel, the only action is the top
        /// button that starts the reactivation.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(m_strTourId + CWKLNG.NOWKT(" - ") + m_strTourBez);
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddTopButton(LNG.DE(CWKLNG.WKT_(73203), m_strTourId, m_strTourBez), new WkEventHandler(OnTourReaktivieren), true);
            SetHeader();
            AddFiller(AutoID, BelowPreviousElement, 1);
            ResumePageLayout(RootElement);
        }

        public override void OnDestroy()
        {
            base.EventLog(LNG.DE(CWKLNG.WKT_(72971 /*{0} wird zerstoert*/), GetType().ToString()));
        }

        public override void OnCancel(object sender, System.EventArgs args)
        {
            ReturnToParentOnClick(sender, args);
        }

        /// <summary>
        /// Checks that the tour has positions, reads two flags from its Tourkopf row and asks for
        /// confirmation. Only after a yes does it switch the current tour, possibly with a driver
        /// login in between.
        /// </summary>
        private void OnTourReaktivieren(object sender, EventArgs args)
        {
            // A tour with no positions cannot be reactivated: the two-line error is shown and
            // nothing changes.
            int iAnzTourPos = TourenUtils.GetAnzTourPositionen(m_strTourId);
            if (iAnzTourPos == 0)
            {
                base.ShowError(LNG.DE(CWKLNG.WKT_(73201 /*Für die Tour %s - %s gibt es noch keine Touren-Positionen.*/), m_strTourId, m_strTourBez) + CWKLNG.CR + 
                               LNG.DE(CWKLNG.WKT_(73202 /*Die Tour kann deshalb nicht reaktiviert werden.*/)));
                return;
            }
            CDbCursorSql c = new CDbCursorSql();
            // Single quotes in the id are doubled because the id is pasted into SQL text, and a
            // null id becomes empty.
            string strTourIdSql = (m_strTourId ?? "").Replace("'", "''");
            // Of the selected columns only TOUR_KZ_REIHENFOLGE and TOUR_KZ_EINGABE_KM_STAND are
            // used; they are copied into the setup on success.
            string strSqlTourkopf = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOUR_BEZEICHNUNG, TOUR_TOURBEGIN_PLAN, TOUR_TOURENDE_PLAN, TOUR_FAHRER_NR, TOUR_BEIFAHRER_NR, " +
                "TOUR_STATUS, TOUR_KZ_REIHENFOLGE, TOUR_KZ_EINGABE_KM_STAND, TOUR_BEMERKUNG, TOUR_TOURBEGIN, TOUR_TOURENDE, TOUR_SOLL_KM" +
                CWKLNG.NOWKT(", TOUR_FAZ_NUMMER,TOUR_TRAILER_NUMMER") + CWKLNG.NOWKT(" FROM Tourkopf WHERE TOUR_ID='{0}'")), strTourIdSql);
            
            c.Open(strSqlTourkopf);
            string strKzReihenfolgeAenderbar    = c.GetString(CWKLNG.NOWKT("TOUR_KZ_REIHENFOLGE"));
            string strKzEingabeKm               = c.GetString(CWKLNG.NOWKT("TOUR_KZ_EINGABE_KM_STAND"));
            // The cursor is closed before the question, so the two flags are held as strings for
            // the confirm handler.
            c.Close();

            // The second handler is empty, so declining leaves the page open with nothing changed.
            ShowQuestion(LNG.DE(CWKLNG.WKT_(73203 /*Tour %s - %s reaktivieren?*/), m_strTourId, m_strTourBez),
                         new EventHandler((object s1, EventArgs r1) =>
                         {
                             // Setup assignment text that WriteSetup stores later. The id uses the
                             // escaped form, while the two flags are inserted as read, without
                             // quotes.
                             string strUpdateTourID = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_ID = '{0}', SETUP_TOUR_KZ_REIHENFOLGE = {1}, SETUP_TOUR_KZ_EINGABE_KM = {2}"),
                                                      strTourIdSql, strKzReihenfolgeAenderbar, strKzEingabeKm);

                             // The old current tour is remembered so every abort path below can
                             // put it back. The new id is set now so a login dialog already sees
                             // the tour being reactivated.
                             string strAlteTourID = CBcSetup.Instance.m_strTourID;
                             CBcSetup.Instance.m_strTourID = m_strTourId;
                             // Vehicle and trailer are filled from the tour only where the setup
                             // has none; values already set are kept.
                             if (string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug) || string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
                             {
                                 DB_TOUR_FAZ_TRAILER_DATEN tourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
                                 TourenUtils.GetTourFazTrailerDaten(m_strTourId, tourFazTrailerDaten);
                                 if (string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug))
                                 {
                                     CBcSetup.Instance.m_strFahrzeug = tourFazTrailerDaten.strFazNummer;
                                 }
                                 
                                 if (string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
                                 {
                                     CBcSetup.Instance.m_strTrailer = tourFazTrailerDaten.strTrailerNummer;
                                 }
                             }

                             // Three paths depend on the INI. FahrerAnmeldeDialog = 3 forces the
                             // login first. FahrerauswahlTourannahme = 1 with no driver shows a
                             // notice, then the login. Otherwise the tour is taken at once. Each
                             // successful path writes the setup, marks the tour
                             // eWIEDER_AUFGENOMMEN and opens the main dialog, in that order.
                             if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnmeldeDialog"), 0) == 3)
                             {
                                 CAnmeldung.ShowDialog(m_GrafikAdapter, this)
                                 .DoModalNotBlocking(new IWkModalDlgEventHandler((IWkModalDlg s, WkModalDlgResult r) =>
                                 {
                                     // Only an OK login commits. Any other result restores the old
                                     // tour id and returns to this page with a refresh.
                                     if (r.Status == WkModalDlgResult.OK)
                                     {
                                         CBcSetup.Instance.WriteSetup(strUpdateTourID);
                                         TourenUtils.UpdateTourStat(TourStatus.eWIEDER_AUFGENOMMEN, m_strTourId);

                                         HauptDialogOeffnen();
                                     }
                                     else
                                     {
                                         CBcSetup.Instance.m_strTourID = strAlteTourID;
                                         s.ReturnToParent(true);
                                     }
                                 }));
                             }
                             else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerauswahlTourannahme"), 0) == 1 && string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
                             {
                                 // The login opens only after this notice is acknowledged.
                                 base.ShowInformation(LNG.DE(CWKLNG.WKT_(72999 /*noch kein Fahrer angemeldet.*/)),
                                                      new EventHandler((object s, EventArgs r) =>
                                 {
                                     string strTourFahrer;
                                     string strTourBeifahrer;
                                     TourenUtils.GetTourFahrerBeifahrer(m_strTourId, out strTourFahrer, out strTourBeifahrer);

                                     CAnmeldung.ShowDialog(m_GrafikAdapter, this)
                                     .DoModalNotBlocking(new IWkModalDlgEventHandler((IWkModalDlg s2, WkModalDlgResult r2) =>
                                     {
                                         // A failed login restores the old tour and returns
                                         // without a refresh.
                                         if (r2.Status != WkModalDlgResult.OK)
                                         {
                                             CBcSetup.Instance.m_strTourID = strAlteTourID;
                                             s2.ReturnToParent(false);
                                         }
                                         else
                                         {
                                             // Even after an OK login the driver may still be
                                             // empty; the reactivation is then dropped the same
                                             // way.
                                             if (string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
                                             {
                                                 CBcSetup.Instance.m_strTourID = strAlteTourID;
                                                 s2.ReturnToParent(false);
                                                 return;
                                             }

                                             CBcSetup.Instance.WriteSetup(strUpdateTourID);
                                             TourenUtils.UpdateTourStat(TourStatus.eWIEDER_AUFGENOMMEN, m_strTourId);

                                             HauptDialogOeffnen();
                                         }
                                     }));
                                 }));
                             }
                             else
                             {
                                 // No login step is configured, so the tour is committed
                                 // immediately.
                                 CBcSetup.Instance.WriteSetup(strUpdateTourID);
                                 TourenUtils.UpdateTourStat(TourStatus.eWIEDER_AUFGENOMMEN, m_strTourId);

                                 HauptDialogOeffnen();
                             }
                         }),
                         new EventHandler((object s2, EventArgs r2) =>
                         {

                         }));
        }

        /// <summary>
        /// If a main dialog exists, it moves to the next target, updates the main dialog's target
        /// address text, shifts its HTML position down by 200 and returns to it with a refresh.
        /// Otherwise it simply goes back to the parent.
        /// </summary>
        protected void HauptDialogOeffnen()
        {
            if (WkSessionData.Instance.m_PrabordDlg != null)
            {
                TourenUtils.SetNextTarget();
                WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
                WkSessionData.Instance.m_PrabordDlg.m_htmlPosY += 200;

                ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
            }
            else
            {
                ReturnToParent(true);
            }
        }

        #endregion
    }

    public partial class CTourAbschliessen : PrabordBasePage, IWkModalDlg
    {
        #region Private Membervariablen
        /// <summary>
        /// The continuation set by DoModalNotBlocking. OK and Cancel report through it and then
        /// dispose the page.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;
        #endregion

        #region Konstruktoren

        public static CTourAbschliessen ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent)
        {
            return new CTourAbschliessen(grafikAdapter, parent);
        }

        #endregion

        #region Operationen

        public CTourAbschliessen(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent)
            : base(270, grafikAdapter, parent, true)
        {
            InitializePage();
        }

        /// <summary>
        /// The back button is disabled, so the page can only be left through the cancel item or the
        /// OK top button, and both report to the continuation.
        /// </summary>
        public override void InitializePage()
        {
            DisableBackButton();
            SetTitel(LNG.DE(CWKLNG.WKT_(73158)));
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();
            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, LNG.DE(CWKLNG.WKT_(73158)), NullWkEventHandler);
            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Stores the handler and returns this page so the call can be chained onto ShowDialog. The
        /// constructor has already built the page, so the handler must be attached before the user
        /// presses a button.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Without a continuation it shows the error and returns to the parent. Either way Dispose
        /// runs last, after the handler has finished.
        /// </summary>
        private void OnOk(object sender, System.EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182 /*Keinen Handler für M_ModalEvent in der Klasse: %s vorhanden*/), GetType().Name));
                ReturnToParent();
            }
            else
            {
                m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }



        /// <summary>
        /// Same flow as OnOk, but reports Cancel.
        /// </summary>
        public override void OnCancel(object sender, System.EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182 /*Keinen Handler für M_ModalEvent in der Klasse: %s vorhanden*/), GetType().Name));
                ReturnToParent();
            }
            else
            {
                m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        #endregion

        /// <summary>
        /// Lets continuations that hold only IWkModalDlg send the page back with s.ReturnToParent;
        /// it forwards to the inherited method.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }

    /// <summary>
    /// Tour-Bericht-Drucken.
    /// </summary>
    public partial class CTourBerichtDrucken : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Fuel figures for the current setup tour. InitializeData fills them and they are shown as
        /// four labels; all stay 0 when no movement data exists.
        /// </summary>
        private int m_iTankFuellstandTourStart;
        private int m_iSumMengeAbgetanktGesamt;
        private int m_iSumMengeGetanktGesamt;
        private int m_iTankfuellstandFaz;

        /// <summary>
        /// Set when the print callback fires. OnOk uses it to decide whether to offer printing
        /// before the checklist.
        /// </summary>
        private bool m_TourberichWurdeGedruckt;

        #region Private Membervariablen
        private IWkModalDlgEventHandler m_ModalEvent;
        #endregion

        #region Konstruktoren

        public static CTourBerichtDrucken ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CTourBerichtDrucken(grafikAdapter, parent);
        }

        #endregion

        #region Operationen

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Data must load before the page is built, because InitializePage writes the figures into
        /// labels.
        /// </summary>
        public CTourBerichtDrucken(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent)
            : base(542, grafikAdapter, parent, true)
        {
            InitializeData();
            InitializePage();
        }

        /// <summary>
        /// Labels in order: tank level at tour start, total loaded, total unloaded, computed
        /// vehicle level. The printer item and the OK button are the ways forward.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(LNG.DE(CWKLNG.WKT_(77638)));
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.7, 0.5);
            AddMenueBarItem(PrabordIcons.IDI_PRINTER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(77638)), new EventHandler(OnTourBerichtDrucken));
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();
            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, m_iTankFuellstandTourStart.ToString(), NullWkEventHandler);
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, m_iSumMengeGetanktGesamt.ToString(), NullWkEventHandler);
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, m_iSumMengeAbgetanktGesamt.ToString(), NullWkEventHandler);
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, m_iTankfuellstandFaz.ToString(), NullWkEventHandler);
            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Reads everything for CBcSetup's current tour id. If no movement data comes back, no
        /// field is touched.
        /// </summary>
        private void InitializeData()
        {
            TOUR_BEWEGUNGS_DATEN tourBewegungsDaten = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
            
            if (tourBewegungsDaten != null)
            {
                m_iTankFuellstandTourStart = tourBewegungsDaten.iTankFuellstandTourStart;
                m_iSumMengeAbgetanktGesamt = TourenUtils.GetSumAbgetankteMenge(CBcSetup.Instance.m_strTourID);
                m_iSumMengeGetanktGesamt = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);
                // For example, start 1000, loaded 300 and unloaded 450 give 1000 + 300 - 450 =
                // 850. The loaded sum is cast to int, which drops any fraction.
                m_iTankfuellstandFaz = m_iTankFuellstandTourStart + m_iSumMengeGetanktGesamt - m_iSumMengeAbgetanktGesamt;
            }
        }

        /// <summary>
        /// Builds the print lines for the current tour and hands them to the printer handler. The
        /// continuation logic lives in the print callback.
        /// </summary>
        public void OnTourBerichtDrucken(object sender, System.EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            string strPrinter   = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            byte[] BereitsGedruckt  = new byte[50000];

            int rc = 0;
            string strDateiName = "";
            CStringArray arrDrucken = new CStringArray();

            // The INI value at position 2 of GasRueckerfassen picks the layout. "9" prints a
            // summary and anything else prints the tour report; the text also goes to a matching
            // file in the application directory.
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("9"))
            {
                rc = PrabordPrinterUtils.DRUCK_Summary(arrDrucken, BereitsGedruckt, CBcSetup.Instance.m_strTourID);
                strDateiName = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("SummaryAusdruck.txt");
            }
            else
            {
                rc = PrabordPrinterUtils.DRUCK_TourBericht(arrDrucken, BereitsGedruckt, CBcSetup.Instance.m_strTourID, "", true);
                strDateiName = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("TourBerichtAusdruck.txt");
            }

            // After printing, the callback marks the report as printed and asks whether it came
            // out correctly. The first answer starts a 30-unit wait cursor whose handler reprints
            // through the PrinterHandler that raised the callback and then stops the cursor. The
            // second answer goes on to Checkliste.
            PrabordPrinterHandler.PrintPage(this, strPrinter, arrDrucken, rc, strDateiName,
                                                 null,
            new EventHandler((object s, EventArgs r) =>
            {
                m_TourberichWurdeGedruckt = true;

                m_GrafikAdapter.ShowQuestion(LNG.DE(CWKLNG.WKT_(77637 /*Tourbericht korrekt gedruckt?*/)),
                new EventHandler((object s1, EventArgs r1) =>
                {
                    IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
                    cur.Start(LNG.DE(CWKLNG.WKT_(77638 /*Ausdruck*/)) + CWKLNG.NOWKT(" ..."), 30, new EventHandler((object s2, EventArgs r2) =>
                    {
                        ((PrinterHandler)s).PrintAgain();
                        cur.Cancel();
                    }));
                }),
                new EventHandler((object s3, EventArgs r3) =>
                {
                    Checkliste();
                    }
                ));
            })
            );
        }

        /// <summary>
        /// With no continuation it shows the error and returns. Otherwise every path ends in
        /// Checkliste, either directly or after printing.
        /// </summary>
        public void OnOk(object sender, System.EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182 /*Keinen Handler für M_ModalEvent in der Klasse: %s vorhanden*/), GetType().Name));
                ReturnToParent();
                return;
            }

            // Not yet printed: the first answer prints, which reaches Checkliste later through the
            // print question; the second answer skips straight to the checklist.
            if (m_TourberichWurdeGedruckt == false)
            {
                string fragetext = LNG.DE(CWKLNG.WKT_(84253) /*Der Tourbericht wurde noch nicht gedruckt. Jetzt drucken?*/);
                ShowQuestion(fragetext,
                             new System.EventHandler((object s1, System.EventArgs r1) =>
                             {
                                 OnTourBerichtDrucken(sender, e);
                             }),
                             new System.EventHandler((object s2, System.EventArgs r2) =>
                             {
                                 Checkliste();
                             }));
            }
            else
            {
                Checkliste();
            }
        }

        /// <summary>
        /// Shows a checklist before the dialog ends, but only for one configuration and certain
        /// article groups. Otherwise it ends the dialog with OK.
        /// </summary>
        public void Checkliste()
        {
            int iLastActivity;

            // Only the value "11" at this INI position can lead to a checklist.
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("11"))
            {
                DialogBeenden();
                return;
            }

            string strArtNrProduktgruppe;
            string vollLeergut;
            string orderMeThreshold;
            string orderMaxThreshold;
            string orderEmThreshold;
            string orderEmMaxThreshold;
            TourenUtils.GetArtikelFromTour(CBcSetup.Instance.m_strTourID, out strArtNrProduktgruppe, out vollLeergut, out orderMeThreshold, out orderMaxThreshold, out orderEmThreshold, out orderEmMaxThreshold);
            // The article group of the current tour must be 9018 or 9012; any other group ends the
            // dialog.
            if (strArtNrProduktgruppe != CWKLNG.NOWKT("9018") && strArtNrProduktgruppe != CWKLNG.NOWKT("9012"))
            {
                DialogBeenden();
                return;
            }

            // The activity comes from INI Checklisten/Taetigkeit_3 (default "0", which ToInt turns
            // into 0) and selects the checklist id.
            string strTaetigkeit = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_3"), CWKLNG.NOWKT("0"));
            int iBcActivity = WkUtil.ToInt(strTaetigkeit);

            int iCheckListID = TourenUtils.GetAktionCheckListenID(iBcActivity);
            // While the checklist is open, the current activity and vehicle state are switched to
            // it and a 211 record is written. When it closes, both are restored from iLastActivity
            // and a record is written again, whatever the result.
            if (CCheckListe.ShowCheckListe(iCheckListID))
            {
                iLastActivity = ThreadData.Instance.m_nCurActivity;
                ThreadData.Instance.m_nCurActivity = iBcActivity;
                WkSessionData.Instance.Set_VEHICLE_STATE(iBcActivity);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211();

                CCheckListe.ShowDialog(m_GrafikAdapter, this, iCheckListID, strTaetigkeit, true)
                .DoModalNotBlocking(new IWkModalDlgEventHandler((IWkModalDlg s, WkModalDlgResult r) =>
                {
                    ThreadData.Instance.m_nCurActivity = iLastActivity;
                    WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211();
                    // Only OK ends this dialog; otherwise this page is shown again with a refresh.
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        DialogBeenden();
                    }
                    else
                    {
                        s.ReturnToParent(true);
                    }
                }));
            }
            else
            {
                DialogBeenden();
            }
        }

        /// <summary>
        /// Reports OK to the continuation and disposes the page. Checkliste calls it on every path
        /// that does not reopen this page.
        /// </summary>
        public void DialogBeenden()
        {
            m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
            Dispose();
        }

        /// <summary>
        /// Hides the soft keyboard first, then follows the same Cancel pattern as the other pages:
        /// report Cancel, or without a continuation show the error and go back, then dispose.
        /// </summary>
        public override void OnCancel(object sender, System.EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182 /*Keinen Handler für M_ModalEvent in der Klasse: %s vorhanden*/), GetType().Name));
                ReturnToParent();
            }
            else
            {
                m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        #endregion

        /// <summary>
        /// Forwards IWkModalDlg.ReturnToParent to the inherited method, so continuations can send
        /// this page back.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }

    public partial class CDialogTourenUebersicht : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// The caller's continuation. It is copied into the replacement page when the list is
        /// rebuilt by RefreshDialog or OnClickShowAllTours, so the caller still gets the result.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        #region Private Membervariablen

        /// <summary>
        /// True lists every tour; false adds the TOUR_AKTIV = 1 filter.
        /// </summary>
        private bool m_bForceShowAllTours;
        private WkDataTable m_DataTable;
        #endregion
        
        #region Öffentliche Membervariablen
        /// <summary>
        /// Maps TOUR_ID to the row values from SetRowDataTourkopf. It is rebuilt on every
        /// InitializePage and used by the click handlers and GetFormattedString.
        /// </summary>
        public WkDataItemDictionary<WkDataItemDictionary<string>> m_mapTourData;
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Always opens the list with active tours only.
        /// </summary>
        public static CDialogTourenUebersicht ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CDialogTourenUebersicht(grafikAdapter, parent, false);
        }

        #endregion

        #region Operationen

        public CDialogTourenUebersicht(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool bForceShowAllTours)
            : base(120, grafikAdapter, parent, false)
        {
            m_bForceShowAllTours = bForceShowAllTours;
            InitializePage();
        }

        /// <summary>
        /// The tours as an HTML list, one row per tour keyed by its TOUR_ID (see
        /// OnClickListItemHTML); m_mapTourData holds each tour's values for the dialogs it opens.
        /// Without forcing, only active tours are listed.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_Abbrechen), new EventHandler(OnClickHomeButton));
            AddMenueBarItem(PrabordIcons.IDI_REFRESH_EMB, VISIBLE, CWKLNG.NOWKT("OnRefreshDialog"), new EventHandler(OnRefreshDialog));
            AddMenueBarItem(PrabordIcons.IDI_DETAILS, VISIBLE, CWKLNG.NOWKT("OnClickShowAllTours"), new EventHandler(OnClickShowAllTours));
            AddMenueBarItem(PrabordIcons.IDI_TOUREN_NEU, VISIBLE, CWKLNG.NOWKT("OnClickTourGet"), new EventHandler(OnClickTourGet));

            // A fresh map per build, so tours removed from the table disappear after a refresh.
            m_mapTourData = new WkDataItemDictionary<WkDataItemDictionary<string>>();
            using (CDbCursorSql dbCursor = new CDbCursorSql())
            {
                string strSql = CWKLNG.NOWKT("SELECT * FROM Tourkopf");
                if (!m_bForceShowAllTours)
                {
                    strSql += CWKLNG.NOWKT(" WHERE TOUR_AKTIV = 1");
                }
                // Rows arrive sorted by planned begin, then id. A repeated TOUR_ID replaces the
                // earlier entry in the map.
                strSql += CWKLNG.NOWKT(" ORDER BY TOUR_TOURBEGIN_PLAN, TOUR_ID");
                dbCursor.Open(strSql);
                if (dbCursor.MoveFirst())
                {
                    do
                    {
                        WkDataItemDictionary<string> rowItem = SetRowDataTourkopf(dbCursor);
                        m_mapTourData[rowItem[CWKLNG.NOWKT("TOUR_ID")]] = rowItem;
                    }
                    while (dbCursor.MoveNext());
                }
            }

            WkHtmlTableGenerator generator = new WkHtmlTableGenerator(CWKLNG.NOWKT("<html><head><meta charset=\"utf-8\">\r\n"), CWKLNG.NOWKT("</body></html>"), CWKLNG.NOWKT("width='100%' border='0' cellspacing='4'"));
            WkHtmlElement body = new WkHtmlElement(string.Empty);
            // One placeholder cache per format line. GetFormattedString fills each list on first
            // use, so each list must stay tied to one format.
            List<string> arrZeile1 = new List<string>();
            List<string> arrZeile2 = new List<string>();
            foreach (string strTourID in m_mapTourData.Keys)
            {
                // Each tour is one bordered cell with two lines: tour number, date and planned
                // start time, then the name.
                string strRow = CWKLNG.NOWKT("<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;' #INTERNALCLICK(TR)#>")
                    + GetFormattedString(strTourID, CWKLNG.NOWKT("#TourNr# #TourDatum# #TourBeginnPlanOnlyTime#"), arrZeile1) + CWKLNG.NOWKT("<br/>")
                    + GetFormattedString(strTourID, CWKLNG.NOWKT("#TourBezeichnung#"), arrZeile2) + CWKLNG.NOWKT("</td>");
                // The click tag becomes the generator's internal click URL, and #INTERNALKEY#
                // becomes the HTML-encoded tour id. The click handlers read that key back from the
                // first string of the event args and URL-decode it.
                strRow = strRow.Replace(generator.ClickHashTag, generator.InternalClickUrl);
                strRow = strRow.Replace(CWKLNG.NOWKT("#INTERNALKEY#"), strTourID.ToStringHtmlEncode());
                body.Add(CWKLNG.NOWKT("<tr>"));
                body.Add(strRow);
                body.Add(CWKLNG.NOWKT("</tr>"));
            }
            // With no tours, a single centred message row is shown instead.
            if (m_mapTourData.Count == 0)
            {
                body.Add(CWKLNG.NOWKT("<tr><td><center>") + LNG.DE(CWKLNG.WKT_(73106)) + CWKLNG.NOWKT("</center></td></tr>"));
            }

            // The web view routes short clicks to OnClickListItemHTML and long clicks to
            // OnLongClickListItemHTML.
            AddWebView(CWKLNG.NOWKT("IDC_TOUREN"), BelowPreviousElement, WkElementProperties.CreateSize(1), generator.Generate(body),
                new WkEventHandler(OnClickListItemHTML, null, OnLongClickListItemHTML));

            ResumePageLayout(RootElement);
        }

        private void OnLongClickListItemHTML(object sender, EventArgs args)
        {
            if (args is WkStringArrEventArgs)
            {
                // When the configured Firma value equals "SOLVONOR", a long click opens the tour
                // info. Otherwise it acts like a normal click.
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
                {
                    // The decoded key is the clicked row's TOUR_ID.
                    string strID = WkUtil.URLDecode(((WkStringArrEventArgs)args).StrArray[0]);
                    CTourInfo.ShowDialog(m_GrafikAdapter, this, strID)
                    .DoModalNotBlocking(new IWkModalDlgEventHandler((IWkModalDlg s, WkModalDlgResult r) =>
                    {
                        s.ReturnToParent(true);
                    }));
                }
                else
                {
                    OnClickListItemHTML(sender, args);
                }
            }
        }

        /// <summary>
        /// Public so a caller can read the chosen tour after OnClickListItemHTML reports OK.
        /// </summary>
        public string m_SelectedTourID { get; private set; }

        /// <summary>
        /// Checks run in a fixed order: empty-tour capture, role-based selection, reactivation of
        /// an aborted tour, and finally the actions dialog.
        /// </summary>
        public void OnClickListItemHTML(object sender, EventArgs args)
        {
            if (args is WkStringArrEventArgs)
            {
                string strID = WkUtil.URLDecode(((WkStringArrEventArgs)args).StrArray[0]);
                // Set before any branch, so LeereTourFuellen and a caller receiving OK both see
                // the clicked tour.
                m_SelectedTourID = strID;

                // Tourleer Datenerfassung
                if (WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0"))) == 9)
                {
                    if (TourenUtils.GetAnzTourPositionen(m_SelectedTourID) == 0) // leere Tour
                    {
                        LeereTourFuellen();
                        return;
                    }
                }

                // Roles 1 and 2 only report the selection to the caller; without a continuation
                // the click does nothing more.
                if (CBcSetup.Instance.m_iRolle == 1 || CBcSetup.Instance.m_iRolle == 2)
                {
                    if (m_ModalEvent != null)
                    {
                        m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
                    }
                    return;
                }

                // An aborted tour opens the reactivation page, but only while the setup has no
                // current tour.
                int status = WkUtil.ToInt(m_mapTourData[strID][CWKLNG.NOWKT("TourStatus")]);
                if (status == TourStatus.eABGEBROCHEN && string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                {
                    CTourAktionen.ShowDialog(m_GrafikAdapter, this, m_SelectedTourID, m_mapTourData[strID][CWKLNG.NOWKT("TourBezeichnung")], status, m_mapTourData[strID]);
                    return;
                }

                // Every other tour opens the actions dialog with its row. A Cancel there returns
                // to this list with a refresh.
                CDialogTourenUebersichtActions.ShowDialog(m_GrafikAdapter, this, m_mapTourData[strID])
                .DoModalNotBlocking(new IWkModalDlgEventHandler((IWkModalDlg s, WkModalDlgResult r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(true);
                    }
                }));
            }
        }

        /// <summary>
        /// Makes the clicked tour current and opens the source/customer selection with 2.
        /// </summary>
        private void LeereTourFuellen()
        {
            CBcSetup.Instance.m_strTourID    = m_SelectedTourID;
            // The position id is the tour id followed by "/xxx"; for example, tour "123" gives
            // "123/xxx".
            CBcSetup.Instance.m_strTourPosID = m_SelectedTourID + CWKLNG.NOWKT("/xxx");
            int iKundenNr    = 2;
            CAuswahlQuelleKunde.ShowDialog(m_GrafikAdapter, this, iKundenNr)
            .DoModalNotBlocking(new IWkModalDlgEventHandler((IWkModalDlg s, WkModalDlgResult r) =>
            {
                // Cancel clears both the tour and the position id. OK clears only the position id,
                // so the tour stays current. Both return here with a refresh.
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    CBcSetup.Instance.m_strTourID = "";
                    CBcSetup.Instance.m_strTourPosID = "";
                    s.ReturnToParent(true);
                }
                else if (r.Status == WkModalDlgResult.OK)
                {
                    CBcSetup.Instance.m_strTourPosID = "";
                    s.ReturnToParent(true);
                }
            }));
        }

        /// <summary>
        /// Abbruch des Dialogs. Im aufrufenden Dialog weitermachen
        /// </summary>
        public override void OnCancel(Object sender, EventArgs args)
        {
            // Without a continuation it shows the error and goes back to the parent.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182 /*Keinen Handler für M_ModalEvent in der Klasse: %s vorhanden*/), GetType().Name));
                ReturnToParent();
            }
            else
            {
                m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
            }
        }

        /// <summary>
        /// Rebuilds the list by constructing a new page for the same parent, always in active-only
        /// mode. It hands over the continuation and then disposes this page.
        /// </summary>
        public override void RefreshDialog()
        {
            CDialogTourenUebersicht myShl = new CDialogTourenUebersicht(m_Parent.m_GrafikAdapter, m_Parent, false);
            myShl.m_ModalEvent = this.m_ModalEvent;
            Dispose();
        }
        #endregion

        #region protected Methoden

        public void OnRefreshDialog(object sender, EventArgs args)
        {
            RefreshDialog();
        }

        public override void OnDestroy()
        {
            base.EventLog(LNG.DE(CWKLNG.WKT_(72971 /*{0} wird zerstoert*/), GetType().ToString()));
        }
        /// <summary>
        /// Bound to the cancel menu item. It goes back to the parent with a refresh and does not
        /// invoke the continuation.
        /// </summary>
        protected void OnClickHomeButton(object sender, EventArgs args)
        {
            ReturnToParent(true);
        }

        /// <summary>
        /// The same swap as RefreshDialog, but the new page lists all tours.
        /// </summary>
        protected void OnClickShowAllTours(object sender, EventArgs args)
        {
            CDialogTourenUebersicht myShl     = new CDialogTourenUebersicht(m_Parent.m_GrafikAdapter, m_Parent, true);
            myShl.m_ModalEvent = this.m_ModalEvent;
            Dispose();
        }

        protected void OnClickTourGet(object sender, EventArgs args)
        {
            // This INI value is passed unchanged to TourenAnfordern; only "7" is checked here.
            string showDialog = TourenUtils.GetIniValueTourenAnfordern();
            
            // Wenn der Fahreranmelden ini muss und kein Fahrer angemeldet wurde, wird nichts gemacht.
            if (showDialog == CWKLNG.NOWKT("7") && string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
            {
                ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(18664 /*Info*/)),
                                      LNG.DE(CWKLNG.WKT_(72999/*noch kein Fahrer angemeldet.*/)) ,
                                      LNG.DE(CWKLNG.WKT_(37551/*OK*/)),
                                      null);
                return;
            }

            CTourUebernehmen.TourenAnfordern(m_GrafikAdapter, this, showDialog);
        }

        /// <summary>
        /// Copies every column of the cursor's current row into a string map, with null stored as
        /// empty. TOUR_BEZEICHNUNG becomes TourBezeichnung, and TOUR_STATUS is stored under both
        /// TOUR_STATUS and TourStatus. Planned begin and end each get a "dd.MM.yy HH:mm" and an
        /// "HH:mm" form. TOUR_ID adds TourNr and a "dd.MM.yyyy" TourDatum. All other columns keep
        /// their names.
        /// </summary>
        protected WkDataItemDictionary<string> SetRowDataTourkopf(CDbCursorSql dbCursor)
        {
            WkDataItemDictionary<string> rowItem = new WkDataItemDictionary<string>();
            foreach (string column in dbCursor.GetColumnNames())
            {
                string value = dbCursor.GetValue(column) ?? string.Empty;

                switch (column)
                {
                    case "TOUR_KZ_REIHENFOLGE":
                        rowItem.Add(CWKLNG.NOWKT("TOUR_KZ_REIHENFOLGE"), value);
                        break;
                    case "TOUR_KZ_EINGABE_KM_STAND":
                        rowItem.Add(CWKLNG.NOWKT("TOUR_KZ_EINGABE_KM_STAND"), value);
                        break;
                    case "TOUR_ID":

                        string tourNr;
                        string tourDatum;

                        // Splits the id into its number and date parts.
                        TourenUtils.GetTourNrTourDatum(value, out tourNr, out tourDatum);
                        // A tour id without its date part ("number/date") shows the planned begin the office sent.
                        if (tourDatum == string.Empty)
                            tourDatum = dbCursor.GetValue(CWKLNG.NOWKT("TOUR_TOURBEGIN_PLAN")) ?? string.Empty;

                        rowItem.Add(CWKLNG.NOWKT("TOUR_ID"), value);
                        rowItem.Add(CWKLNG.NOWKT("TourNr"), tourNr);
                        rowItem.Add(CWKLNG.NOWKT("TourDatum"), WkUtil.toDateTimeNoTimeZone(tourDatum).ToString(CWKLNG.NOWKT("dd.MM.yyyy")));
                        break;
                    case "TOUR_BEZEICHNUNG":
                        rowItem.Add(CWKLNG.NOWKT("TourBezeichnung"), value);
                        break;
                    case "TOUR_STATUS":
                        rowItem.Add(CWKLNG.NOWKT("TOUR_STATUS"), value);
                        rowItem.Add(CWKLNG.NOWKT("TourStatus"), value);
                        break;
                    case "TOUR_TOURBEGIN_PLAN":
                        rowItem.Add(CWKLNG.NOWKT("TourBeginnPlan"), WkUtil.toDateTimeNoTimeZone(value).ToString(CWKLNG.NOWKT("dd.MM.yy HH:mm")));
                        rowItem.Add(CWKLNG.NOWKT("TourBeginnPlanOnlyTime"), WkUtil.toDateTimeNoTimeZone(value).ToString(CWKLNG.NOWKT("HH:mm")));
                        break;
                    case "TOUR_TOURENDE_PLAN":
                        rowItem.Add(CWKLNG.NOWKT("TourEndePlan"), WkUtil.toDateTimeNoTimeZone(value).ToString(CWKLNG.NOWKT("dd.MM.yy HH:mm")));
                        rowItem.Add(CWKLNG.NOWKT("TourEndePlanOnlyTime"), WkUtil.toDateTimeNoTimeZone(value).ToString(CWKLNG.NOWKT("HH:mm")));
                        break;
                    default:
                        rowItem.Add(column, value);
                        break;
                }
            }
            return rowItem;
        }

        /// <summary>
        /// Replaces #Name# placeholders in strFormat with that tour's row values. An empty or null
        /// format is returned as is.
        /// </summary>
        private string GetFormattedString(string strTourID, string strFormat, List<string> arrPlatzhalter)
        {
            if (string.IsNullOrEmpty(strFormat))
            {
                return strFormat;
            }

            string strResult = strFormat.Trim();

            WkDataItemDictionary<string> dict;

            // Splitting on '#' puts placeholder names at odd positions. For example, "#TourNr#
            // #TourDatum#" gives "", "TourNr", " ", "TourDatum", "", so the toggle keeps TourNr
            // and TourDatum and drops the empty pieces.
            if (arrPlatzhalter.Count == 0) // Damit bei jedem Aufruf für jede Tour die Arrays nicht neu aufgebaut werden müssen.
            {
                bool bSucheMehrArt = false;
                foreach (string item in strFormat.Split('#', StringSplitOptions.None))
                {
                    if (bSucheMehrArt && item != string.Empty)
                    {
                        arrPlatzhalter.Add(item);
                    }

                    bSucheMehrArt = !bSucheMehrArt; // bzw.: ^= true;
                }
            }

            // An unknown tour gets back the trimmed format with its placeholders intact. A
            // placeholder missing from the row stays in the text as #Name#.
            if (m_mapTourData.TryGetValue(strTourID, out dict))
            {
                foreach (string strPlatzhalter in arrPlatzhalter)
                {
                    string value = strPlatzhalter;
                    if (dict.TryGetValue(strPlatzhalter, out value))
                    {
                        // The result is trimmed after each replacement, so an empty value at
                        // either end leaves no stray space.
                        strResult = strResult.Replace(CWKLNG.SHARP + strPlatzhalter + CWKLNG.SHARP, value).Trim();
                    }
                }
            }

            return strResult;
        }

        #endregion
        
        /// <summary>
        /// Forwards IWkModalDlg.ReturnToParent to the inherited method, so continuations can send
        /// this list back.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
