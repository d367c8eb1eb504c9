/*
 * Produces the transport document for a tour, either printed or shown on screen, optionally
 * limited to one country. TransportDokument is the entry point: depending on one position of the
 * AusdruckAdrNachLand INI value, it either opens this page so the user picks printer or screen, or
 * goes straight to AusgabeTransportDokument with medium 0. AusgabeTransportDokument checks another
 * position of the same value to decide whether a country selection dialog comes first. The chosen
 * ISO3 code, or an empty string, is then handed to PrintTransportDokument or
 * ShowTransportDokument, which both build the report lines with DRUCK_TourBericht. The page keeps
 * the tour ID and the callback registered through DoModalNotBlocking, which OnOk and OnCancel
 * invoke before disposing the page.
 */
using Interfaces;
using PageBase;
using System;
using System.Collections;
using JalreRio;

/// <summary>
/// Page für die Erstellung des Transportdokuments über die Steuerung
/// </summary>
///
namespace BusinessLogik
{
    public class CAusgabeTransportdokument : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Tour whose document the printer and screen buttons produce; it is set once in the
        /// constructor.
        /// </summary>
        private string m_strTourID;

        public static void TransportDokument(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID)
        {
            // Position 2,1 of the setting decides whether the user chooses the output medium on
            // this page; any value other than "1", including the default "0", skips the page.
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Drucken", "AusdruckAdrNachLand", 2, 1, "0") == "1")
            {
                ShowDialog(grafikAdapter, parent, strTourID).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
                {
                    // Whichever way the page closes, control returns to the parent without a
                    // refresh.
                    s.ReturnToParent(false);
                });
            }
            else
            {
                AusgabeTransportDokument(grafikAdapter, parent, 0, strTourID);
            }
        }

        public static void AusgabeTransportDokument(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iAusgabeMedium, string strTourID)
        {
            // Position 2,0 of the same setting turns the country selection on; when it is off, the
            // document is built for an empty country code.
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Drucken", "AusdruckAdrNachLand", 2, 0, "0") == "1")
            {
                // Tells the country dialog which output it is called for; a medium that is neither
                // printer nor screen leaves it empty and then produces no output on OK.
                string strAufrufer = "";

                if (iAusgabeMedium == (int)CPrabordEnums.DocuMediumEnum.dmEnumPrinter)
                {
                    strAufrufer = "TourKopfPrn";
                }
                else if (iAusgabeMedium == (int)CPrabordEnums.DocuMediumEnum.dmEnumScreen)
                {
                    strAufrufer = "TourKopfScr";
                }

                CAuswahlLandISO3.ShowDialog(grafikAdapter, parent, strAufrufer).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
                {
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        // The country dialog itself becomes the parent of the print or display
                        // step.
                        CAuswahlLandISO3 dlg = (CAuswahlLandISO3)s;
                        string strLandISO = dlg.m_strLandISO3;

                        if (iAusgabeMedium == (int)CPrabordEnums.DocuMediumEnum.dmEnumPrinter)
                        {
                            PrintTransportDokument(grafikAdapter, dlg, strLandISO, strTourID);
                        }
                        else if (iAusgabeMedium == (int)CPrabordEnums.DocuMediumEnum.dmEnumScreen)
                        {
                            ShowTransportDokument(grafikAdapter, dlg, strLandISO, strTourID);
                        }
                    }
                    else
                    {
                        // Any result other than OK closes the country dialog without producing
                        // output.
                        s.ReturnToParent(false);
                    }
                });
            }
            else
            {
                if (iAusgabeMedium == (int)CPrabordEnums.DocuMediumEnum.dmEnumPrinter)
                {
                    // The parent must be a CMDEPage here, or the cast throws an
                    // InvalidCastException.
                    PrintTransportDokument(grafikAdapter, (CMDEPage)parent, "", strTourID);
                }
                else if (iAusgabeMedium == (int)CPrabordEnums.DocuMediumEnum.dmEnumScreen)
                {
                    ShowTransportDokument(grafikAdapter, (CMDEPage)parent, "", strTourID);
                }
            }
        }

        public static void PrintTransportDokument(IWkGrafik grafikAdapter, CMDEPage parent, string strLandISO3, string strTourID)
        {
            // A fixed 50000-byte working buffer is passed to DRUCK_TourBericht together with the
            // list it fills with report lines; the last argument true selects the print variant,
            // while ShowTransportDokument passes false.
            byte[] bytes = new byte[50000];
            CStringArray arZeilen = new CStringArray();

            PrabordPrinterUtils.DRUCK_TourBericht(arZeilen, bytes, strTourID, strLandISO3, true);

            // The lines go to the printer named in the system INI (empty by default) at offset 0,
            // with a text file in the application directory passed along.
            string strCSV = WkEnvironment.Instance.GetApplicationDir() + "TourBerichtAusdruck.txt";
            string strPrinter = WkSessionData.Instance.INI_System.GetString("Drucken", "Drucker", "");
            int nOffset = 0;

            PrabordPrinterHandler.PrintPage((PrabordBasePage)parent, strPrinter, (ArrayList)arZeilen, nOffset, strCSV);
        }

        public static void ShowTransportDokument(IWkGrafik grafikAdapter, CMDEPage parent, string strLandISO3, string strTourID)
        {
            byte[] bytes = new byte[50000];
            CStringArray arZeilen = new CStringArray();

            PrabordPrinterUtils.DRUCK_TourBericht(arZeilen, bytes, strTourID, strLandISO3, false);

            // The viewer returns to its parent with a refresh requested once it closes.
            CAnzeigeTransportdokument.ShowDialog(grafikAdapter, parent, arZeilen).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
            {
                s.ReturnToParent(true);
            });
        }

        public static CAusgabeTransportdokument ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID)
        {
            return new CAusgabeTransportdokument(grafikAdapter, parent, strTourID);
        }

        public CAusgabeTransportdokument(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID) :
           base(712, grafikAdapter, parent, true)
        {
            m_strTourID = strTourID;
            InitializePage();
        }

        private IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// This only registers the callback and returns the page; nothing blocks, and the callback
        /// runs when OK or Cancel is pressed.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Builds a menu bar with cancel, printer and screen items separated by spaces, plus an OK
        /// button at the top, then sets the header and lays out the page.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
            AddMenueBarSpace(0.7, 0.2);
            AddMenueBarItem(PrabordIcons.IDI_PRINTER, CMDEPage.VISIBLE, string.Empty, OnAusgabeDrucker);
            AddMenueBarSpace(0.7, 0.2);
            AddMenueBarItem(PrabordIcons.IDI_VIEW, CMDEPage.VISIBLE, string.Empty, OnAusgabeBildschirm);
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();
            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Reuses the static flow with this page as parent, so the optional country selection
        /// applies here too.
        /// </summary>
        public void OnAusgabeDrucker(object sender, EventArgs args)
        {
            AusgabeTransportDokument(this.m_GrafikAdapter, this, (int)CPrabordEnums.DocuMediumEnum.dmEnumPrinter, m_strTourID);
        }

        public void OnAusgabeBildschirm(object sender, EventArgs args)
        {
            AusgabeTransportDokument(this.m_GrafikAdapter, this, (int)CPrabordEnums.DocuMediumEnum.dmEnumScreen, m_strTourID);
        }

        void OnOk(object sender, EventArgs args)
        {
            // Without a registered callback, an error naming this page type is shown and the page
            // returns to its parent unrefreshed. In either case the page is disposed afterwards.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            // Same handling as OnOk, but reports Cancel to the callback.
            if (m_ModalEvent == null)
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
        /// Explicit interface member that forwards to the base page's ReturnToParent, which the
        /// modal callbacks reach through IWkModalDlg.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog) { return base.ReturnToParent(refreshDialog); }

    }
}
