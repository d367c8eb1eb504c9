/*
 * Captures a tank fill level and checks that it is plausible before reporting it to a handler. The
 * constructor stores the context (0 heating, 1 tour start, 2 tour end). InitializeData loads
 * conversion factors, the tour's unit and the preset or computed level, and InitializePage builds
 * the entry field from these. CheckData parses the entry into m_iTankfuellstand and enforces a
 * range that depends on the context, and both printing and OnOk require it to pass. OnOk reports
 * Ok, asking first in GasRueckerfassen mode 9 when nothing was printed, and OnCancel reports
 * Cancel; each disposes the page when it reports.
 */
namespace BusinessLogik
{
    using System;
    using JalreRio;
    using System.Text;
    using Interfaces;
    using CommonUtilities;

    public partial class CTankfuellstand : PrabordBasePage, Interfaces.IWkModalDlg
    {
        #region Deklarationen

        private int m_iKontext = 0;            // 0=Heizung, 1=Tour-Start, 2=Tour-Ende

        /// <summary>
        /// Start level from the tour's movement data. It stays 0 when there are none.
        /// </summary>
        private int m_iTankFuellstandTourStart = 0;
        private int m_iSumMengeAbgetanktGesamt = 0;
        private int m_iSumMengeGetanktGesamt = 0;
        /// <summary>
        /// Start level plus refuelled quantity minus dispensed quantity, computed only for contexts
        /// 1 and 2. It is the centre of the ±5% band in CheckData.
        /// </summary>
        private int m_iTankfuellstandBerechnet = 0;
        /// <summary>
        /// Value preset in the entry field. Context 0 uses the loaded last level, context 1
        /// replaces it with the computed level and context 2 with 0.
        /// </summary>
        private int m_iFazLetzterFuellstand = 0;

        /// <summary>
        /// Set when the print callback runs, which lets OnOk skip the not-printed confirmation.
        /// </summary>
        private Boolean m_DokumentWurdeGedruckt = false;

        /// <summary>
        /// Tour unit, KG unless GetTourFuellstandEinheit supplies another. It decides which
        /// conversion factor CheckData applies.
        /// </summary>
        private string m_strEinheit = "";

        private Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;

        #endregion

        #region Properties

        /// <summary>
        /// Parsed entry, written by CheckData and again by OnOk. Callers read it after Ok.
        /// </summary>
        public int m_iTankfuellstand
        {
            get;
            private set;
        }

        #endregion

        #region Methoden


        #region Statische VI-C Aufrufe

        public static CTankfuellstand ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext)
        {
            return new CTankfuellstand(grafikAdapter, parent, iKontext);
        }


        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            this.m_ModalEvent = weiter;
            return this;
        }
        #endregion

        /// <summary>
        /// Factors from kilograms to cubic metres and to litres. They stay 1 unless InitializeData
        /// finds positive values.
        /// </summary>
        private double m_dFktKG2CBM = 1;
        private double m_dFktKG2LTR = 1;

        public CTankfuellstand(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext)
            : base(500, grafikAdapter, parent, true)
        {
            m_iKontext = iKontext;

            InitializeData();
            this.InitializePage();
        }

        private void InitializeData()
        {
            //-----------------------------------------------------
            // Umrechnungswerte für KG zu CBM und LTR aus der Versandeinheit holen, um den Calc-Check ordentlich durchzuführen.
            // ... für alle Stellplätze der Tour holen
            // Fall A - SELECT * FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN IN (...) OR VE_ID_TOURPOS_LADEN IN (...)

            string strIn = "";

            // Alle umrechnen lassen, auch die Abgeholten, da wir alle Stellplätze wollen.
            CStringArray arrTourPosID = new CStringArray();

            //Tankfüllstand auf Quelle und Ziel erfassen
            PrabordDB.Instance.m_Nachrichtenverarbeitung.GetTourPosIDs(CBcSetup.Instance.m_strTourID, arrTourPosID, true /* mitQuellenTouren */, false /* liste */, false);

            // Builds the SQL IN list. Each ID (null taken as empty) is quoted with embedded quotes
            // doubled and followed by a comma. For example A and O'B give 'A','O''B' once the
            // trailing comma is trimmed.
            int iCount = arrTourPosID.GetCount(),
                iIndex;
            for (iIndex = 0; iIndex < iCount; iIndex++)
            {
                string strTourPosID = arrTourPosID.GetAt(iIndex);
                strTourPosID = string.Format("'{0}',", (strTourPosID ?? "").Replace("'", "''"));
                strIn += strTourPosID;
            }

            // With no tour positions the query is skipped and both factors stay 1.
            if (!string.IsNullOrEmpty(strIn))
            {
                strIn = strIn.TrimEnd(',');

                string strQuery = string.Format("SELECT * FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN IN ({0}) OR VE_ID_TOURPOS_LADEN IN ({0})", strIn);

                using (CDbCursorSql cursor = new CDbCursorSql())
                {
                    cursor.Open(strQuery);
                    // Only the first matching row supplies the factors. Zero or negative values
                    // fall back to 1, since a factor of 0 would shrink the heating limit in
                    // CheckData to 0.
                    if (cursor.MoveFirst())
                    {
                        m_dFktKG2CBM = cursor.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_CBM"));
                        m_dFktKG2LTR = cursor.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_LTR"));

                        if (m_dFktKG2CBM <= 0)
                        {
                            m_dFktKG2CBM = 1;
                        }

                        if (m_dFktKG2LTR <= 0)
                        {
                            m_dFktKG2LTR = 1;
                        }
                    }
                }
            }

            //-----------------------------------------------------
            m_strEinheit = CWKLNG.NOWKT("KG");
            // Supplies the last fill level and the unit by ref. Context 0 uses the level as it
            // comes.
            TourenUtils.GetTourFuellstandEinheit(CBcSetup.Instance.m_strTourID, ref m_iFazLetzterFuellstand, ref m_strEinheit);

            if (m_iKontext == 1 || m_iKontext == 2)
            {
                //-----------------------------------------------------
                // Tankfüllstand zusammenrechnen
                // Tankanfangswert

                TOUR_BEWEGUNGS_DATEN bewDaten = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
                if (bewDaten != null)
                {
                    m_iTankFuellstandTourStart = bewDaten.iTankFuellstandTourStart;
                }

                m_iSumMengeAbgetanktGesamt = TourenUtils.GetSumAbgetankteMengeInEinheit(CBcSetup.Instance.m_strTourID, m_strEinheit);
                m_iSumMengeGetanktGesamt = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);

                // Example: start 1000, refuelled 500 and dispensed 300 give 1200. The int cast of
                // the refuelled sum drops any fraction.
                m_iTankfuellstandBerechnet = m_iTankFuellstandTourStart + m_iSumMengeGetanktGesamt - m_iSumMengeAbgetanktGesamt;
            }

            // Context 1 presets the field with the computed level and context 2 with 0; context 0
            // keeps the loaded last level.
            if (m_iKontext == 1)
            {
                m_iFazLetzterFuellstand = m_iTankfuellstandBerechnet;
            }
            else if (m_iKontext == 2)
            {
                m_iFazLetzterFuellstand = 0;
            }
        }

        /// <summary>
        /// Returns true when the entered level is plausible, and otherwise shows an error and
        /// returns false. The parsed value is stored in m_iTankfuellstand in both cases, and a
        /// negative value fails before any range check.
        /// </summary>
        public Boolean CheckData()
        {
            string strValue = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_MENGE"))).Text;
            m_iTankfuellstand = WkUtil.ToInt(strValue);

            if (m_iTankfuellstand < 0)
            {
                ShowMessageBoxFehler("", LNG.DE(CWKLNG.WKT_(77817)), CWKLNG.WKT_(22799));
                return false;
            }

            Int32 intMin = 0;
            Int32 intMax = 0;

            //Heizung
            if (m_iKontext == 0)
            {
                DB_TOUR_FAZ_TRAILER_DATEN fazDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
                TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, fazDaten);

                // For heating the upper limit is the combined load weight of vehicle and trailer
                // plus 10%. For CBM it is multiplied by the CBM factor, and for LTR or ZLF by the
                // litre factor, while the minimum stays 0. Example: 10000 + 20000 kg gives 33000
                // in KG, and the cast truncates any fraction.
                Double dMaxLadegewicht = (double)fazDaten.iFazLadegewicht + (double)fazDaten.iTrailerLadegewicht;

                intMax = (Int32)(dMaxLadegewicht * 1.1);

                if (m_strEinheit == CWKLNG.NOWKT("CBM"))
                {
                    intMax = (Int32)(((double)fazDaten.iFazLadegewicht + fazDaten.iTrailerLadegewicht) * 1.1 * m_dFktKG2CBM);
                }
                else if (m_strEinheit == CWKLNG.NOWKT("LTR") || m_strEinheit == CWKLNG.NOWKT("ZLF"))
                {
                    intMax = (Int32)(((double)fazDaten.iFazLadegewicht + fazDaten.iTrailerLadegewicht) * 1.1 * m_dFktKG2LTR);
                }


                if (m_iTankfuellstand < intMin || m_iTankfuellstand > intMax)
                {
                    string strInfo = string.Format(LNG.DE(CWKLNG.WKT_(77818)), intMin, intMax);
                    ShowMessageBoxFehler("", strInfo, CWKLNG.WKT_(22799));
                    return false;
                }
            }
            else if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 11 && m_iKontext == 2)
            {
                // Gasrückerfassung - Tankdruck muss nicht geprüft werden
                // Fakt = 11 bereits hier keine Werte prüfen
            }
            else
            {
                // Other contexts allow the computed level ±5%, with the half-width truncated
                // toward zero. Example: a computed level of 1200 gives 60, so 1140 to 1260 passes.
                Double dProzent = (double)m_iTankfuellstandBerechnet * 0.05;
                intMin = m_iTankfuellstandBerechnet - (Int32)dProzent;
                intMax = m_iTankfuellstandBerechnet + (Int32)dProzent;

                // A negative computed level inverts the band: -100 gives a minimum of -95 and a
                // maximum of -105. This step turns it into 0 to 0, so only 0 passes.
                if (intMax < 0)
                {
                    intMin = 0;
                    intMax = 0;
                }

                if (m_iTankfuellstand < intMin || m_iTankfuellstand > intMax)
                {
                    string strInfo = string.Format(LNG.DE(CWKLNG.WKT_(77818)), intMin, intMax);
                    ShowMessageBoxFehler("", strInfo, CWKLNG.WKT_(22799));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Printing is only allowed for a plausible entry, so the report never shows a rejected
        /// value.
        /// </summary>
        /// <summary>
        /// The tank level field IDC_MENGE (preset to the last or computed level, in the tour's
        /// unit) that CheckData and OnOk read; the menu prints the tour report.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            AddMenueBarItem(PrabordIcons.IDI_PRINTER, VISIBLE, LNG.DE(CWKLNG.WKT_Tourabschlussbericht), new EventHandler(OnTourBerichtDrucken));

            AddFiller(AutoID, BelowPreviousElement, 1);
            WkElementProperties props = EditTextProps(0.5);
            props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            AddEditBox(CWKLNG.NOWKT("IDC_MENGE"), BelowPreviousElement, props, m_iFazLetzterFuellstand.ToString(), new WkEventHandler(OnFertig)).DoFocus();
            AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + m_strEinheit, NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Validates first, then fills a 50000-byte buffer. Mode 9 prints the summary and any other
        /// mode prints the tour report, each with its own file name in the application directory.
        /// After printing, the callback marks the document as printed and offers a reprint, which
        /// runs from the wait cursor's callback and then cancels the cursor.
        /// </summary>
        public void OnTourBerichtDrucken(Object sender, EventArgs args)
        {
            if (!CheckData())
            {
                return;
            }

            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string sPrinterDevice = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            CStringArray pageData = new CStringArray();

            byte[] DRUCK_STRING = new byte[50000];
            string dateiName = "";
            int iBytes = 0;

            string strGasRueckerfassung = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0"));
            if (strGasRueckerfassung == CWKLNG.NOWKT("9"))
            {
                iBytes = PrabordPrinterUtils.DRUCK_Summary(pageData, DRUCK_STRING, CBcSetup.Instance.m_strTourID);
                dateiName = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("SummaryAusdruck.txt");
            }
            else
            {
                iBytes = PrabordPrinterUtils.DRUCK_TourBericht(pageData, DRUCK_STRING, CBcSetup.Instance.m_strTourID, "", true);
                dateiName = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("TourBerichtAusdruck.txt");
            }

            PrabordPrinterHandler.PrintPage(this, sPrinterDevice, pageData, iBytes, dateiName, null,
                (s, r) =>
                {
                    m_DokumentWurdeGedruckt = true;
                    m_GrafikAdapter.ShowQuestion(LNG.DE(CWKLNG.WKT_(77637)),
                        (s1, r1) =>
                       {
                           var cur = MobileMain.GetOsAdapter().WaitCursor();
                            cur.Start(LNG.DE(CWKLNG.WKT_(77638)) + CWKLNG.NOWKT(" ..."), 30,
                                 (s2, r2) =>
                                 {
                                     ((CommonUtilities.PrinterHandler)s).PrintAgain();
                                     cur.Cancel();
                                 });
                       },
                        (s3, r3) => { });
                });
        }

        /// <summary>
        /// Event of the entry field: it validates and hides the keyboard but neither closes the
        /// page nor reports a result.
        /// </summary>
        public void OnFertig(Object sender, EventArgs e)
        {
            CheckData();
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
        }

        public void OnOk(Object sender, EventArgs e)
        {
            // The handler is checked before validation, so without one the entry is not checked.
            if (this.m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
                return;
            }

            if (!CheckData())
            {
                return;
            }

            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string strValue = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_MENGE"))).Text;
            // An empty field is refused here, after CheckData has run.
            if (string.IsNullOrEmpty(strValue))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74981)));
                return;
            }
            m_iTankfuellstand = WkUtil.ToInt(strValue);

            string strLayoutLanguage = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
            // In mode 9 without a printout, the user must confirm. The first handler reports Ok
            // and disposes the page, and the second leaves the page open.
            if (!m_DokumentWurdeGedruckt && WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("9"))
            {
                string question = LNG.DE(CWKLNG.WKT_(83438));
                // For Italian layout with the company setting SOLBETIX a fixed Italian question
                // replaces the translated text.
                if (strLayoutLanguage == CWKLNG.NOWKT("ITA") &&
                     WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLBETIX"))
                {
                    question = CWKLNG.NOWKT("Sei sicuro di non stampare il documento?");
                }
                ShowQuestion(question, (s1, r1) =>
                {
                    this.m_ModalEvent(this, WkModalDlgResult.Ok);
                    Dispose();
                }, (s2, r2) =>
                {
                });
                return;
            }

            this.m_ModalEvent(this, WkModalDlgResult.Ok);
            Dispose();
        }

        /// <summary>
        /// Hides the keyboard and reports Cancel, or returns to the parent when no handler is set.
        /// The page is disposed in both cases.
        /// </summary>
        public override void OnCancel(Object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (this.m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        /// <summary>
        /// Forwards the interface call to the inherited ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return this.ReturnToParent(refreshDialog);
        }

        #endregion
    }
}
