/*
 * Runs a timed reaction test in which the driver must tap 1 to N, scattered over a grid of image
 * elements, in ascending order. Static helpers read INI settings to decide whether the test may or
 * must be shown. The constructor builds the grid and starts a repeating timer. OnTimer then drives
 * a state machine (start message, active countdown, error, success), while ButtonPruefen checks
 * each tap. A failed attempt replaces the dialog with a fresh instance that carries over attempt
 * count, statistics and caller. The final result is sent as a text message and a result record,
 * optionally followed by a supervisor release or password step, before OnOk notifies the
 * registered handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Used as a non-blocking modal dialog: the caller gets an instance from ShowDialog and must
    /// register its handler through DoModalNotBlocking, because OnOk reports the result only
    /// through that handler.
    /// </summary>
    public class CFitForDutyDlg : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Re-armed on every tick by OnTimer. It is set to null when the dialog is replaced, so the
        /// old instance's tick chain stops.
        /// </summary>
        private IWkCountDownTimer m_Timer = null;

        /// <summary>
        /// Filled from the argument, or from the setup if the argument is empty; the value is
        /// reported in the result record.
        /// </summary>
        public string m_strTourID = "";
        public string m_strFahrerNr = "";

        /// <summary>
        /// -1 until the supervisor question is answered, then 1 or 0. OnOk skips the test-data
        /// update only for 0, and the value is also written into the result record.
        /// </summary>
        public int m_iFreigabeStatus = -1;

        //Felder für Button,Bild anzeigen
        private string m_strBTNPrefix = CWKLNG.NOWKT("IDC_BTN_");
        /// <summary>
        /// The OK and ERR prefixes both start with the base prefix. Each number has three
        /// overlapping elements: clickable, OK and ERR. Their names are the prefix followed by the
        /// number, for example "IDC_BTN_OK_7".
        /// </summary>
        private string m_strBTNPrefixOK = CWKLNG.NOWKT("IDC_BTN_OK_");
        private string m_strBTNPrefixERR = CWKLNG.NOWKT("IDC_BTN_ERR_");

        /// <summary>
        /// How many numbers are tapped; it must equal the number of entries SetParameters puts into
        /// m_lstVisibleButtons, since both index m_strArReihenfolgeZahlen.
        /// </summary>
        private int m_iAnzZahlen = 15;
        /// <summary>
        /// Grid size. SetParameters overwrites both values from the display format before the
        /// layout loop reads them.
        /// </summary>
        private int m_iAnzZeilen = 13;
        private int m_iAnzSpalten = 10;

        /// <summary>
        /// Cells, as "row-column", that carry a number. Their order in the list does not matter:
        /// numbers go to them in row-major grid order.
        /// </summary>
        private List<string> m_lstVisibleButtons;
        /// <summary>
        /// The shuffled permutation of "1".."N"; entry k belongs to the k-th visible cell met while
        /// scanning rows top to bottom.
        /// </summary>
        private string[] m_strArReihenfolgeZahlen;
        private int m_iAnzVersucheErlaubt = 3;
        /// <summary>
        /// Both limits are compared against m_iTimeCounter, so they are counted in timer ticks
        /// rather than in the units shown to the user.
        /// </summary>
        private int m_iMinzeit = 1;
        private int m_iMaxzeit = 600;
        /// <summary>
        /// False only in the GasRueckerfassen mode, where a fixed random seed gives the same number
        /// placement on every run.
        /// </summary>
        private bool m_bZahlenAnNeuerPosition = true;

        /// <summary>
        /// The number the driver must tap next, from 1 up to m_iAnzZahlen + 1 once all are done.
        /// </summary>
        private int m_iNextFeldNr = -1;
        /// <summary>
        /// -1 while no wrong tap is pending. In GasRueckerfassen mode it holds the one tolerated
        /// wrong number whose ERR icon is shown.
        /// </summary>
        private int m_iLastErrNr = -1;

        private enum TestStatus
        {
            eUndefiniert = 0,
            eTestStart,
            eTestAktiv,
            eTestOK,
            eTestErr,
            eTestEnde
        }
        /// <summary>
        /// eUndefiniert doubles as a "waiting" state: OnTimer does nothing but re-arm while a
        /// message box is open or after the test has ended.
        /// </summary>
        private TestStatus m_eTestStatus;

        /// <summary>
        /// Raised when the driver confirms the start message, and copied into each replacement
        /// instance, so it counts attempts across dialog instances.
        /// </summary>
        private int m_iAnzahlVersuche = 0;
        /// <summary>
        /// Incremented once per tick while the test is active. Integer division by 10 gives the
        /// reported test time, so 347 ticks report 34.
        /// </summary>
        private int m_iTimeCounter;

        private IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// One text entry per failed attempt (timeout or wrong order). The list is handed over by
        /// reference to each replacement dialog, so all attempts share it.
        /// </summary>
        private List<string> m_arTestStatistik = new List<string>();

        /// <summary>
        /// Returns true only if the INI switch is on, a tour and a driver are known (from the
        /// arguments or the setup), and TourenUtils allows the test for that driver.
        /// </summary>
        public static bool ShowDialogAllowed(string strTourID, string strFahrerNr)
        {
            // Position 0 of the comma-style FitForDutyTest entry is the on/off switch; a missing
            // value defaults to "0", which disables the test.
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Fahreranmeldung")
                , CWKLNG.NOWKT("FitForDutyTest"), 7, 0, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("0"))
            {
                return false;
            }

            // The tour argument is only checked for emptiness here; the later permission check
            // uses the tour position ID from the setup instead.
            if (string.IsNullOrEmpty(strTourID) && string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strFahrerNr) && string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strFahrerNr))
            { 
                strFahrerNr = CBcSetup.Instance.m_strFahrer;
            }

            // The "1" passed here is handed on unchanged to TourenUtils, which decides whether the
            // test applies.
            if (TourenUtils.IsTestAllowed(strFahrerNr, CBcSetup.Instance.m_strTourPosID, "1") == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prüfung Anzeige beim Fahrwechsel
        /// </summary>
        public static bool ForceOpenDialogActivityChanged(int nCurActivity)
        {
            // Positions 1 to 5 of the same INI entry list activity codes that force the test; the
            // defaults are 4 and then 10 four times.
            string strAktivität1 = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(
                CWKLNG.NOWKT("Fahreranmeldung"),CWKLNG.NOWKT("FitForDutyTest"),7, 1, CWKLNG.NOWKT("4"));
            string strAktivität2 = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(
                CWKLNG.NOWKT("Fahreranmeldung"),CWKLNG.NOWKT("FitForDutyTest"), 7, 2, CWKLNG.NOWKT("10"));
            string strAktivität3 = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(
                CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FitForDutyTest"), 7, 3, CWKLNG.NOWKT("10"));
            string strAktivität4 = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(
                CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FitForDutyTest"), 7, 4, CWKLNG.NOWKT("10"));
            string strAktivität5 = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(
                CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FitForDutyTest"), 7, 5, CWKLNG.NOWKT("10"));

            // The test is forced if the current activity matches any one of the five configured
            // codes, for example activity 4 with the default values.
            if (nCurActivity != WkUtil.ToInt(strAktivität1) &&
                nCurActivity != WkUtil.ToInt(strAktivität2) &&
                nCurActivity != WkUtil.ToInt(strAktivität3) &&
                nCurActivity != WkUtil.ToInt(strAktivität4) &&
                nCurActivity != WkUtil.ToInt(strAktivität5))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Building the page and starting the timer both happen in the constructor, so the dialog
        /// is live as soon as this returns.
        /// </summary>
        public static CFitForDutyDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strFahrerNr)
        {
            return new CFitForDutyDlg(grafikAdapter, parent, strTourID, strFahrerNr);
        }

        /// <summary>
        /// Empty tour or driver arguments fall back to the current setup values, so a replacement
        /// created by RefreshDialog keeps the same identities.
        /// </summary>
        public CFitForDutyDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strFahrerNr)
            : base(508, grafikAdapter, parent, false)
        {
            m_strTourID = strTourID;
            if (string.IsNullOrEmpty(m_strTourID))
            {
                m_strTourID = CBcSetup.Instance.m_strTourID;
            }
            m_strFahrerNr = strFahrerNr;
            if (string.IsNullOrEmpty(m_strFahrerNr))
            {
                m_strFahrerNr = CBcSetup.Instance.m_strFahrer;
            }

            // GasRueckerfassen mode switches to 20 numbers, a single attempt and a fixed layout.
            // This must happen before InitializePage, which reads all three settings.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
            {
                m_iAnzZahlen = 20;
                m_iAnzVersucheErlaubt = 1;
                m_bZahlenAnNeuerPosition = false;
            }
            InitializePage();
        }

        /// <summary>
        /// Starts a new attempt by replacing this instance with a fresh one. The new one has a new
        /// grid and shuffle, and carries over attempts, time counter, statistics list and caller
        /// handler.
        /// </summary>
        public override void RefreshDialog()
        {
            // The old timer is cancelled first so this instance stops ticking once it is disposed.
            if (m_Timer != null)
            {
                m_Timer.Cancel();
                m_Timer = null;
            }


            // The new instance's constructor already runs InitializePage and starts its own timer
            // in the eTestStart state.
            CFitForDutyDlg dlg = new CFitForDutyDlg(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, m_strTourID, m_strFahrerNr);
            dlg.m_iAnzahlVersuche = m_iAnzahlVersuche;
            dlg.m_iTimeCounter = m_iTimeCounter;
            // The counters are copied because the new instance's first tick decides from
            // m_iAnzahlVersuche whether to show the instruction text.
            dlg.m_arTestStatistik = m_arTestStatistik;
            // Without the handler, OnOk of the replacement would report an internal error instead
            // of the test result.
            dlg.m_ModalEvent = m_ModalEvent;

            this.Dispose();
        }

        /// <summary>
        /// Only stores the handler; the dialog keeps running through its timer and reports through
        /// OnOk.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Lays out every grid cell and starts the 100-tick timer in the eTestStart state. All
        /// number elements start hidden until the driver confirms the start message.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(LNG.DE(CWKLNG.WKT_(UWK_ID.FITFORDUTY_TEST_TITEL)));

            RootElement = AddLabel(AutoID, PageBase.CMDEPage.PlaceNotSpecified, PageBase.CMDEPage.Size_WrapContent, "", NullWkEventHandler);

            // Needs only m_iAnzZahlen, which the constructor has already set; SetParameters below
            // changes only the grid and visible-cell list.
            ReihenfolgeGenerieren();

            // Takes 95% of the preferred icon size and clears the lowest bit to get an even size.
            // For example, 48 gives 45.6, then 45, then 44.
            int iPixel = (int)(JalreRio.WkEnvironment.Instance.PreferredIconCtrlSize * 0.95) & 0xfffe;

            string strBildname = ObdemexBasePage.ObdemexIcons.IDI_INFO;

            LayoutRuleList pos = LocateSameAsPreviousElement;
            int iIndex = 0;

            SetParameters();

            try
            {
                for (int i = 0; i < m_iAnzZeilen; i++)
                {
                    for (int j = 0; j < m_iAnzSpalten; j++)
                    {
                        // Cell names have the form "row-column", for example "3-10", which matches
                        // the entries in m_lstVisibleButtons.
                        string strFeldName = i.ToString() + CWKLNG.NOWKT("-") + j.ToString();

                        // Cells after the first in a row follow the previous element. The first
                        // cell of each later row is placed below the first cell of the row above,
                        // found by its field name.
                        if (j > 0)
                        {
                            pos = LocateRightOfPreviousElement;
                        }
                        else if (i > 0)
                        {
                            pos = Place_at(Locate.Below, m_strBTNPrefix + (i - 1).ToString() + CWKLNG.NOWKT("-0"));
                        }

                        // A visible cell gets four stacked elements: the clickable number, its OK
                        // and ERR images, and a blank element under the field name.
                        if (m_lstVisibleButtons.Contains(strFeldName))
                        {
                            // Only the clickable element gets ButtonPruefen as its handler, so
                            // taps on the OK, ERR or blank images do nothing.
                            strBildname = CWKLNG.NOWKT("zahl_") + m_strArReihenfolgeZahlen[iIndex] + CWKLNG.NOWKT(".bmp");
                            AddDrawable(
                                  m_strBTNPrefix + m_strArReihenfolgeZahlen[iIndex],
                                  pos,
                                  Interfaces.WkElementProperties.CreateSizePx(iPixel, iPixel),
                                  strBildname,
                                  new WkEventHandler(ButtonPruefen)).Visible(false);

                            strBildname = CWKLNG.NOWKT("zahl_") + m_strArReihenfolgeZahlen[iIndex] + CWKLNG.NOWKT("_ok") + CWKLNG.NOWKT(".bmp");
                            AddDrawable(
                                  m_strBTNPrefixOK + m_strArReihenfolgeZahlen[iIndex],
                                  LocateSameAsPreviousElement,
                                  Interfaces.WkElementProperties.CreateSizePx(iPixel, iPixel),
                                  strBildname,
                                  NullWkEventHandler).Visible(false);

                            strBildname = CWKLNG.NOWKT("zahl_") + m_strArReihenfolgeZahlen[iIndex] + CWKLNG.NOWKT("_err") + CWKLNG.NOWKT(".bmp");
                            AddDrawable(
                                  m_strBTNPrefixERR + m_strArReihenfolgeZahlen[iIndex],
                                  LocateSameAsPreviousElement,
                                  Interfaces.WkElementProperties.CreateSizePx(iPixel, iPixel),
                                  strBildname,
                                  NullWkEventHandler).Visible(false);

                            //Enabled
                            AddDrawable(
                                  m_strBTNPrefix + strFeldName,
                                  LocateSameAsPreviousElement,
                                  Interfaces.WkElementProperties.CreateSizePx(iPixel, iPixel),
                                  ObdemexBasePage.ObdemexIcons.IDI_LEER,
                                  NullWkEventHandler).Visible(false);

                            // Advances to the next shuffled number, so the k-th visible cell in
                            // row-major order shows the k-th entry of the permutation.
                            iIndex++;
                        }
                        else
                        {
                            // Every cell ends with an element named after its field. That is the
                            // element the next cell's right-of placement follows and the next
                            // row's below placement looks up.
                            AddDrawable(
                             m_strBTNPrefix + strFeldName,
                             pos,
                             Interfaces.WkElementProperties.CreateSizePx(iPixel, iPixel),
                             ObdemexBasePage.ObdemexIcons.IDI_LEER,
                             NullWkEventHandler).Visible(false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            ((PageBase.WkBasicDialog)this).ResumePageLayout(RootElement);

            // In GasRueckerfassen mode, both time limits come from TourenUtils per driver. The
            // starting values 1 and 60 are overwritten by the out parameters.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
            {
                int iVorgabeMinuten1 = 1;
                int iVorgabeMinuten2 = 60;
                TourenUtils.GetFitForDutyVorgabeDauer(m_strFahrerNr, out iVorgabeMinuten1, out iVorgabeMinuten2);

                // Multiplied by 10 so they compare against the tick counter. For example, 60
                // becomes a limit of 600 ticks.
                m_iMinzeit = iVorgabeMinuten1 * 10;
                m_iMaxzeit = iVorgabeMinuten2 * 10;
            }

            m_Timer = MobileMain.GetOsAdapter().CreateTimer(100L, new EventHandler(OnTimer));
            m_Timer.StartTimer();
            // Set after the timer starts; the first tick sees eTestStart and opens the information
            // message.
            m_eTestStatus = TestStatus.eTestStart;
        }

        /// <summary>
        /// Picks the grid size and the visible-cell list from the display format and m_iAnzZahlen.
        /// Formats 2 and 4 use a wide 7 by 16 grid; any other value uses 13 by 10.
        /// </summary>
        private void SetParameters()
        {
            int iMonitorFormat = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Display"), CWKLNG.NOWKT("MonitorFormat"), 1);

            //quadratisch 15 Zahlen
            if (iMonitorFormat == 2 || iMonitorFormat == 4)
            {
                // Every cell name in these lists must fall inside the grid set here, otherwise
                // that number gets no element.
                m_iAnzZeilen = 7;
                m_iAnzSpalten = 16;

                // Each list has exactly 15 or 20 entries, matching m_iAnzZahlen.
                if (m_iAnzZahlen == 15)
                {
                    m_lstVisibleButtons = new List<string>
                        {CWKLNG.NOWKT("0-1"), CWKLNG.NOWKT("0-5"), CWKLNG.NOWKT("1-3"), CWKLNG.NOWKT("1-9")
                        ,CWKLNG.NOWKT("2-6"),CWKLNG.NOWKT("3-4"), CWKLNG.NOWKT("3-10") ,CWKLNG.NOWKT("4-2"), CWKLNG.NOWKT("4-8")
                        ,CWKLNG.NOWKT("5-0"),CWKLNG.NOWKT("5-6"), CWKLNG.NOWKT("6-1") ,CWKLNG.NOWKT("6-4"), CWKLNG.NOWKT("6-8"), CWKLNG.NOWKT("6-10")};
                }
                //quadratisch 20 Zahlen
                if (m_iAnzZahlen == 20)
                {
                    m_lstVisibleButtons = new List<string>
                        {CWKLNG.NOWKT("0-1"),  CWKLNG.NOWKT("0-5"), CWKLNG.NOWKT("0-13"),CWKLNG.NOWKT("1-3"), CWKLNG.NOWKT("1-9")
                        ,CWKLNG.NOWKT("2-6"),  CWKLNG.NOWKT("2-11"), CWKLNG.NOWKT("3-4"),  CWKLNG.NOWKT("3-10"), CWKLNG.NOWKT("3-13")
                        ,CWKLNG.NOWKT("4-2"),  CWKLNG.NOWKT("4-8"), CWKLNG.NOWKT("5-0"),  CWKLNG.NOWKT("5-6"),   CWKLNG.NOWKT("5-12")
                        ,CWKLNG.NOWKT("6-1"),  CWKLNG.NOWKT("6-4"), CWKLNG.NOWKT("6-8"),  CWKLNG.NOWKT("6-10"),  CWKLNG.NOWKT("6-14") };

                }
            }
            else
            {
                m_iAnzZeilen = 13;
                m_iAnzSpalten = 10;
                //15 Zahlen
                if (m_iAnzZahlen == 15)
                {
                    m_lstVisibleButtons = new List<string>
                    {
                          CWKLNG.NOWKT("0-5")
                        , CWKLNG.NOWKT("1-0") , CWKLNG.NOWKT("1-7")
                        , CWKLNG.NOWKT("2-4")
                        , CWKLNG.NOWKT("3-1")
                        , CWKLNG.NOWKT("4-3") , CWKLNG.NOWKT("4-6")
                        , CWKLNG.NOWKT("5-0")
                        , CWKLNG.NOWKT("6-2") , CWKLNG.NOWKT("6-5")
                        , CWKLNG.NOWKT("8-4") , CWKLNG.NOWKT("8-7")
                        , CWKLNG.NOWKT("9-1")
                        , CWKLNG.NOWKT("10-3"), CWKLNG.NOWKT("10-6")
                    };

                }

                //20 Zahlen
                if (m_iAnzZahlen == 20)
                {
                        m_lstVisibleButtons = new List<string>
                        {
                              CWKLNG.NOWKT("3-8")
                            , CWKLNG.NOWKT("7-8")
                            , CWKLNG.NOWKT("11-0"), CWKLNG.NOWKT("11-4")
                            , CWKLNG.NOWKT("12-8")
                            , CWKLNG.NOWKT("0-5")
                            , CWKLNG.NOWKT("1-0") , CWKLNG.NOWKT("1-7")
                            , CWKLNG.NOWKT("2-4")
                            , CWKLNG.NOWKT("3-1")
                            , CWKLNG.NOWKT("4-3") , CWKLNG.NOWKT("4-6")
                            , CWKLNG.NOWKT("5-0")
                            , CWKLNG.NOWKT("6-2") , CWKLNG.NOWKT("6-5")
                            , CWKLNG.NOWKT("8-4") , CWKLNG.NOWKT("8-7")
                            , CWKLNG.NOWKT("9-1")
                            , CWKLNG.NOWKT("10-3"), CWKLNG.NOWKT("10-6")
                        };
                }
            }
        }

        /// <summary>
        /// Runs one step of the test state machine per tick and re-arms the timer at the end. More
        /// than one state block can run in the same tick, because each block checks the state left
        /// by the previous one.
        /// </summary>
        private void OnTimer(object sender, EventArgs args)
        {
            // A missing timer or graphics adapter ends the tick chain without re-arming, which is
            // how a replaced or disposed dialog stops.
            if (m_Timer == null || m_GrafikAdapter == null)
            {
                m_Timer = null;
                return;
            }

            if (m_eTestStatus != TestStatus.eUndefiniert)
            {
                //Informationsbildschirm anzeigen
                if(m_eTestStatus == TestStatus.eTestStart)
                {
                    // Moving to eUndefiniert keeps further ticks from opening the message again
                    // while it is shown.
                    m_eTestStatus = TestStatus.eUndefiniert;

                    string strMledung = "";
                    // The instruction text appears only before the first attempt; later attempts
                    // show just the statistics of earlier failures.
                    if(m_iAnzahlVersuche == 0)
                    {
                        strMledung = CWKLNG.WKT_(UWK_ID.FITFORDUTY_INFO_TEST_STARTEN);//Zahlen in aufsteigender Reihenfolge drücken
                        strMledung += CWKLNG.NOWKT("\n\n\n");
                    }
                    strMledung += GetStatistikText();
                    ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(UWK_ID.FITFORDUTY_TEST_TITEL)), strMledung, LNG.DE(CWKLNG.WKT_(UWK_ID.BUTTN_OK)), new EventHandler(delegate (Object s1, EventArgs r1)
                    {
                        //Test freigeben Icons Anzeigen
                        try
                        {
                            // Shows the clickable image for each number; the loop count relies on
                            // the visible-cell list being as long as the permutation.
                            for (int i = 0; i < m_lstVisibleButtons.Count; i++)
                            {
                                AktualisiereAnzeigeIcon(m_strBTNPrefix, WkUtil.ToInt(m_strArReihenfolgeZahlen[i]));
                            }
                        }
                        catch(Exception e)
                        {
                            e.ToString();
                        }
                        // The countdown and the attempt count start only when the driver confirms
                        // the message, not when the page is built.
                        m_eTestStatus = TestStatus.eTestAktiv;
                        m_iAnzahlVersuche++;
                    }));
                }

                if (m_eTestStatus == TestStatus.eTestAktiv)
                {
                    // Countdown 
                    if (m_iTimeCounter++ > m_iMaxzeit)
                    {
                        // The check uses post-increment, so with a limit of 600 it fires on the
                        // tick where the counter already reads 601.
                        string strErr = CWKLNG.WKT_( UWK_ID.FITFORDUTY_TESTABLAUF_ZEITLIMIT);//"Zeitlimit überschritten";
                        m_arTestStatistik.Add(strErr);
                        // If attempts remain, the counter is reset and the dialog replaced. The
                        // return skips re-arming, since RefreshDialog has already cancelled this
                        // timer.
                        if (m_iAnzahlVersuche < m_iAnzVersucheErlaubt)
                        {
                            m_iTimeCounter = 0;
                            RefreshDialog();
                            return;
                        }
                        else
                        {
                            // With no attempts left, the eTestErr block below ends the test as
                            // failed in this same tick.
                            m_eTestStatus = TestStatus.eTestErr;
                        }
                    }
                }

                if (m_eTestStatus == TestStatus.eTestErr)
                {
                    if (m_iAnzahlVersuche >= m_iAnzVersucheErlaubt)
                    {
                        TestBeenden(false);
                    }
                    else
                    {
                        m_eTestStatus = TestStatus.eTestStart;

                    }
                }

                // Reached once ButtonPruefen sets eTestOK after the last correct tap.
                if (m_eTestStatus == TestStatus.eTestOK)
                {
                    // Finishing below the minimum time counts as a failure. With the default
                    // minimum of 1, only a finish on a tick where the counter is still 0 fails.
                    if (m_iTimeCounter++ < m_iMinzeit)
                    {
                        TestBeenden(false);
                    }
                    else
                    {
                        TestBeenden(true);
                    }
                }
            }
            // Cancel and restart re-arm the timer for the next tick, also after TestBeenden; the
            // eUndefiniert state then keeps those ticks idle.
            m_Timer.Cancel();
            m_Timer.StartTimer();
        }

        /// <summary>
        /// Builds a permutation of 1..m_iAnzZahlen by drawing random numbers and keeping only those
        /// not yet in the list, until all N are collected.
        /// </summary>
        private void ReihenfolgeGenerieren()
        {
            List<string> arReihenfolge = new List<string>();

            Random random = null;

            // An unseeded Random gives new placements per attempt. The fixed seed repeats the same
            // sequence, so every attempt gets the same layout.
            if (m_bZahlenAnNeuerPosition)
            {
                random = new Random();
            }
            else
            {
                random = new Random(4712);
            }
            do
            {
                // Next's upper bound is exclusive, so the draw yields 1 to m_iAnzZahlen inclusive.
                int iZahl = random.Next(1,m_iAnzZahlen + 1);
                string strZahl = iZahl.ToString();
                if (arReihenfolge.Contains(strZahl) == false)
                {
                    arReihenfolge.Add(strZahl);
                    if (arReihenfolge.Count == m_iAnzZahlen)
                    {
                        break;
                    }
                }
            } while (true);

            m_strArReihenfolgeZahlen = arReihenfolge.ToArray();
            // Each new permutation restarts the expected sequence at 1.
            m_iNextFeldNr = 1;
        }

        /// <summary>
        /// Handles a tap on a number image and compares it with the expected next number. Timing
        /// and final evaluation are left to OnTimer.
        /// </summary>
        private void ButtonPruefen(object sender, EventArgs args)
        {
            if (m_eTestStatus != TestStatus.eTestAktiv)
            {
                return;
            }

            // Taps after the last number has been accepted are ignored until OnTimer evaluates the
            // result.
            if (m_iNextFeldNr > m_iAnzZahlen)
            {
                return;
            }

            string strFeldName = ((IWkGrafikElement)sender).Name;
            if (string.IsNullOrEmpty(strFeldName))
            {
                return;
            }

            // Stripping the base prefix turns "IDC_BTN_7" into "7".
            strFeldName = strFeldName.Replace(m_strBTNPrefix, "");
            int iZahl = WkUtil.ToInt(strFeldName);

            //Doppelt gedrückt
            if (iZahl == (m_iNextFeldNr - 1))
            {
                // A repeat tap on the number just accepted is ignored rather than counted as
                // wrong.
                return;
            }

            //OK
            if (iZahl == m_iNextFeldNr)
            {
                // Replaces the clickable image with the OK image, so the same number cannot be
                // tapped again.
                AktualisiereAnzeigeIcon(m_strBTNPrefixOK, iZahl);
                m_iNextFeldNr++;

                // After the last number, m_iNextFeldNr is N+1 and the test counts as passed,
                // pending the minimum-time check.
                if (m_iNextFeldNr > m_iAnzZahlen)
                {
                    m_eTestStatus = TestStatus.eTestOK;
                }

                // Gasrückerfassung
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
                {
                    // A correct tap clears a pending wrong tap by restoring that number's
                    // clickable image.
                    if (m_iLastErrNr != -1)
                    {
                        AktualisiereAnzeigeIcon(m_strBTNPrefix, m_iLastErrNr);
                        m_iLastErrNr = -1;
                    }
                }
            }
            //ERR    
            else // zahl != m_iNextFeldNr
            {
                // GasRueckerfassen mode tolerates one wrong tap at a time. The first shows the ERR
                // image; a second wrong tap before the next correct one fails the attempt.
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
                {
                    if(m_iLastErrNr != -1)
                    {
                        VerarbeiteFalscheReihenfolge();
                    } 
                    else
                    {
                        // Showing the ERR image hides that number's clickable element, so it
                        // cannot be tapped again while marked.
                        AktualisiereAnzeigeIcon(m_strBTNPrefixERR, iZahl);
                        m_iLastErrNr = iZahl;
                    }
                } 
                else
                {
                    VerarbeiteFalscheReihenfolge();
                }
            }
        }

        /// <summary>
        /// Records a wrong-order entry, then either ends the test as failed or starts a new attempt
        /// through RefreshDialog with the counter reset.
        /// </summary>
        public void VerarbeiteFalscheReihenfolge()
        {
            string strErr = CWKLNG.WKT_(UWK_ID.FITFORDUTY_TESTABLAUF_FALSCHE_REIHENFOLGE);// "falsche Reihenfolge gedrückt";
            m_arTestStatistik.Add(strErr);
            // Attempts are counted when started, so with 3 allowed the third wrong sequence ends
            // the test.
            if (m_iAnzahlVersuche >= m_iAnzVersucheErlaubt)
            {
                TestBeenden(false);
            }
            else
            {
                m_iTimeCounter = 0;
                RefreshDialog();
            }
        }

        /// <summary>
        /// Shows exactly one of the three overlapping images for a number and hides the other two.
        /// A prefix matching none of the three changes nothing.
        /// </summary>
        public void AktualisiereAnzeigeIcon(string strPrefix_SetVisible, int iZahl_SetVisible)
        {
            //Hilfbutton sichtbar setzen / andere Buttons unsichtbar
            if (strPrefix_SetVisible == m_strBTNPrefix)
            {
                GetElement(m_strBTNPrefix + iZahl_SetVisible.ToString()).Visible(true);
                GetElement(m_strBTNPrefixOK + iZahl_SetVisible.ToString()).Visible(false);
                GetElement(m_strBTNPrefixERR + iZahl_SetVisible.ToString()).Visible(false);
            }

            //Hilfbutton OK sichtbar setzen / andere Buttons unsichtbar
            if (strPrefix_SetVisible == m_strBTNPrefixOK)
            {
                GetElement(m_strBTNPrefixOK + iZahl_SetVisible.ToString()).Visible(true);
                GetElement(m_strBTNPrefix + iZahl_SetVisible.ToString()).Visible(false);
                GetElement(m_strBTNPrefixERR + iZahl_SetVisible.ToString()).Visible(false);
            }

            //Hilfbutton Err sichtbar setzen / andere Buttons unsichtbar
            if (strPrefix_SetVisible == m_strBTNPrefixERR)
            {
                GetElement(m_strBTNPrefixERR + iZahl_SetVisible.ToString()).Visible(true);
                GetElement(m_strBTNPrefixOK + iZahl_SetVisible.ToString()).Visible(false);
                GetElement(m_strBTNPrefix + iZahl_SetVisible.ToString()).Visible(false);
            }
        }
        public void OnOk(Object sender, EventArgs e)
        {
            if (m_Timer != null)
            {
                m_Timer.Cancel();
            }
            // Closing the dialog first stops the timer and hides the soft keyboard.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // Runs for status -1 (no supervisor step) and 1; only the supervisor answer that sets
            // 0 skips this update.
            if (m_iFreigabeStatus != 0)
            {
                TourenUtils.UpdateTestdaten(m_strFahrerNr, CWKLNG.NOWKT("1"));
            }

            // Without a registered handler, the result cannot be delivered, so an internal error
            // is shown and the dialog returns to its parent.
            if (m_ModalEvent == null)
            {
                //Fehler
                ShowError(LNG.DE(CWKLNG.WKT_(UWK_ID.ERR_INTERNAL_MIDAS_PROBLEM),this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        /// <summary>
        /// The empty override means a cancel does not end or skip the test.
        /// </summary>
        public override void OnCancel(Object sender, EventArgs args)
        {
            //nix passiert  
        }

        /// <summary>
        /// Stops the state machine and shows the result message. Statistics are added on failure.
        /// Reporting and the next step run only after the driver confirms.
        /// </summary>
        public void TestBeenden(bool bTestOK)
        {
            // Ticks that follow only re-arm the timer, so the result is not evaluated twice.
            m_eTestStatus = TestStatus.eUndefiniert;

            string strMeldung;

            if (bTestOK)
            {
                strMeldung = CWKLNG.WKT_(UWK_ID.FITFORDUTY_INFO_ERFOLGREICH_ABGESCHLOSSEN);//"Prüfung erfolgreich abgeschlossen";
            }
            else
            {
                strMeldung = CWKLNG.WKT_(UWK_ID.FITFORDUTY_INFO_NICHT_ERFOLGREICH_ABGESCHLOSSEN);//"Prüfung nicht erfolgreich abgeschlossen";
                strMeldung += CWKLNG.NOWKT("\n\n");
                strMeldung += GetStatistikText();
            }

            ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(UWK_ID.FITFORDUTY_TEST_TITEL)), strMeldung, LNG.DE(CWKLNG.WKT_(UWK_ID.BUTTN_OK)), new EventHandler(delegate (Object s, EventArgs r)
            {
                // A text message and a result record with data type 0 are written for both
                // outcomes.
                SendeTextnachrichtAnZentrale_SA300(bTestOK);
                SendeTestErgebnisAnZentrale_SA105(bTestOK, 0, "","");

                //Gasrückerfassung
                if (!bTestOK && WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
                {
                    FreigabeTestNichtBestanden();
                }
                else
                {
                    DialogBeenden(bTestOK);
                }
            }));
        }

        /// <summary>
        /// After a failed test in GasRueckerfassen mode, asks the release question. Either answer
        /// records status 1 or 0 and then asks for the supervisor's name.
        /// </summary>
        public void FreigabeTestNichtBestanden()
        {
            string strDialog = CWKLNG.WKT_(UWK_ID.FITFORDUTY_FREIGABEABFRAGE_TESTNICHTBESTANDEN) + CWKLNG.CRLF + CWKLNG.CRLF;
            strDialog = strDialog+ CWKLNG.WKT_(UWK_ID.FITFORDUTY_FREIGABEABFRAGE_TESTBESTANDEN) + CWKLNG.CRLF + CWKLNG.CRLF;

            // The first handler sets release status 1, the second sets 0.
            ShowQuestion(strDialog, new EventHandler(delegate (Object s1, EventArgs r1)
            {
                m_iFreigabeStatus = 1;
                EingabeNameSupervisor();
            }),
            new EventHandler(delegate (Object s2, EventArgs r2)
            {
                m_iFreigabeStatus = 0;
                EingabeNameSupervisor();
            }));
        }

        /// <summary>
        /// Opens the supervisor entry with the chosen release status. Only an OK there ends the
        /// dialog; any other result repeats the release question.
        /// </summary>
        public void EingabeNameSupervisor()
        {
            CEingabeSupervisor.ShowDialog(m_GrafikAdapter, this, m_iFreigabeStatus)
            .DoModalNotBlocking(new IWkModalDlgEventHandler(delegate (IWkModalDlg s, WkModalDlgResult r)
            {
                CEingabeSupervisor Dlg = (CEingabeSupervisor)s;

                // A second result record with data type 1 carries the supervisor name and comment,
                // then DialogBeenden ends the dialog.
                if (r.Status == WkModalDlgResult.OK)
                {
                    //Mitarbeiterdaten (SA 105) an Zentrale schreiben
                    SendeTestErgebnisAnZentrale_SA105(false, 1, Dlg.m_strName, Dlg.m_strKommentar);
                    DialogBeenden(false);
                }
                else
                {
                    //wieder Freigabeabfrage 
                    FreigabeTestNichtBestanden();
                }
            }));
        }

        /// <summary>
        /// Composes the text message of driver name, result and statistics. Failures are always
        /// sent; a pass is sent only if position 6 of the INI entry is "1".
        /// </summary>
        public void SendeTextnachrichtAnZentrale_SA300(bool bTestOK)
        {
            string strFname = TourenUtils.GetPersonNameVorname(m_strFahrerNr, false);

            strFname = strFname.Trim();

            // The name is trimmed and cut to at most 60 characters before it goes into the
            // message.
            if (strFname.Length > 60)
            {
                strFname = strFname.Substring(0, 60);
            }

            string strText = CWKLNG.NOWKT("FitForDuty ") + strFname + CWKLNG.NOWKT("\r\n\r\n");

            if (bTestOK)
            {
                // The section name here comes from a localized text, not the fixed
                // "Fahreranmeldung" used by the static checks.
                if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(LNG.DE(CWKLNG.WKT_(UWK_ID.FITFORDUTY_TITEL_ABLAUF)) 
                    , CWKLNG.NOWKT("FitForDutyTest"), 7, 6, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("1"))
                {
                    //Erfolgreich Meldung
                    string strBestanden = CWKLNG.WKT_(UWK_ID.FITFORDUTY_INFO_ERFOLGREICH_ABGESCHLOSSEN);
                    strText += strBestanden;
                    strText += CWKLNG.NOWKT("\r\n");

                    // The reported test time is the tick counter divided by 10, rounded down.
                    string strTestZeit = CWKLNG.WKT_(UWK_ID.FITFORDUTY_ZEIT_TEST) + (m_iTimeCounter / 10);
                    strText += strTestZeit;
                    strText += CWKLNG.NOWKT("\r\n\r\n");
                    strText += GetStatistikText();
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300(strText);
                }
            }
            else
            {
                string strNichtBestanden = CWKLNG.WKT_(UWK_ID.FITFORDUTY_INFO_NICHT_ERFOLGREICH_ABGESCHLOSSEN);
                strText += strNichtBestanden;
                strText += CWKLNG.NOWKT("\r\n\r\n");
                strText += GetStatistikText();
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300(strText);
            }
        }


        /// <summary>
        /// Writes the result record with test time, attempt count, pass flag, tour, data type,
        /// release status and the current time; data type 0 is the test result and 1 the supervisor
        /// release.
        /// </summary>
        public void SendeTestErgebnisAnZentrale_SA105(bool bTestOK, int iDatenTyp, string strFreigabeName, string strFreigabeBemerkung)
        {
            //testzeit
            int iTestZeit = m_iTimeCounter / 10;
            // The pass flag is stored as 1 or 0.
            int iTestOk = bTestOK ? 1 : 0;
            COleDateTime dt = COleDateTime.Current();
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart105(m_strFahrerNr,
                                                                         iTestZeit,
                                                                         m_iAnzahlVersuche,
                                                                         iTestOk,
                                                                         m_strTourID,
                                                                         iDatenTyp,
                                                                         m_iFreigabeStatus,
                                                                         dt,
                                                                         strFreigabeName,
                                                                         strFreigabeBemerkung,
                                                                         0);
        }

        /// <summary>
        /// Ends the dialog. A pass, or any result in GasRueckerfassen mode, goes straight to OnOk.
        /// Otherwise a password dialog must be passed first.
        /// </summary>
        public void DialogBeenden(bool bTestOK)
        {
            //ok oder errorcode -> weitermachen
            if (bTestOK)
            {
                OnOk(this, EventArgs.Empty);
                return;
            }

            //Gasrückerfassung
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
            {
                OnOk(this, EventArgs.Empty);
                return;
            }

            // Schleife freigeben (FitForDuty Passwort eingeben)
            CBcSetup.Instance.WriteSetup(PrabordDB.CWKLNG.NOWKT("SETUP_START_OPTION = 'FFD_PWD'"));
            // The start option written above stays set until the password dialog returns OK; only
            // then is it cleared and the dialog closed.
            CPasswortDlg.ShowDialog(m_GrafikAdapter, this, 3)
                    .DoModalNotBlocking(new IWkModalDlgEventHandler(delegate (IWkModalDlg s, WkModalDlgResult r)
                    {
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            CBcSetup.Instance.WriteSetup(PrabordDB.CWKLNG.NOWKT("SETUP_START_OPTION = ''"));
                            OnOk(this, EventArgs.Empty);
                            return;
                        }
                    }));
        }

        /// <summary>
        /// Builds one block per statistics entry, each a heading line then the entry. For example,
        /// two entries give "…1:", the first entry, "…2:", the second entry.
        /// </summary>
        public string GetStatistikText()
        {
            string strErg = "";
            for (int i = 0; i < m_arTestStatistik.Count; i++)
            {
                string strVersuch = "";
                //Gas-/Gefahr- u. Kühltransport
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10)
                {
                    // In GasRueckerfassen mode the heading carries no attempt number, since only
                    // one attempt is allowed.
                    strVersuch = CWKLNG.WKT_(UWK_ID.FITFORDUTY_TESTVERSUCH) + CWKLNG.NOWKT(":");
                }
                else
                {
                    strVersuch = CWKLNG.WKT_(UWK_ID.FITFORDUTY_TESTVERSUCH) + (i + 1).ToString() + CWKLNG.NOWKT(":");
                }
                strVersuch += CWKLNG.NOWKT("\n");
                strVersuch += m_arTestStatistik[i];
                strVersuch += CWKLNG.NOWKT("\n");
                strErg += strVersuch;
            }
            return strErg;
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base page's ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
