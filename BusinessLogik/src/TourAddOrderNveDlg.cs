/*
 * Adds a package to a tour by order number and package barcode. Both edit boxes can be typed into
 * or filled by scanning, and a second scan submits. OnOk splits the order number into number and
 * sub-number and sends them, with the tour number, the date and the barcode, to
 * LagfunkHandler.VerpackungUndAuftragAnlegen under a wait cursor. On an OK status, the page
 * reports Ok on the UI thread and disposes itself. Any other status or an exception shows the
 * message and leaves the page open for another try.
 */
using System;
using Interfaces;
using CommonUtilities;
using PageBase;
using Valralix.RemotingUtils;
using JalreRio;
using static CWKLNG;
using System.IO.Compression;

namespace BusinessLogik
{
  public class TourAddOrderNveDlg: PrabordBasePage, IWkModalDlg
    {
        private  string m_strTourNummer;
        private  string m_strTourDatum;
        private IWkModalDlgEventHandler m_ModalEvent = null;

        public string Barcode { get; private set; } = null;

        public static TourAddOrderNveDlg ShowDialog(IWkGrafik grafikAdapter,
                                           IWkBasicDialog parent,
                                           String strTournummer, String strTourDatum)
        {
            TourAddOrderNveDlg dlg = new TourAddOrderNveDlg(grafikAdapter, parent, strTournummer, strTourDatum);
            return dlg;
        }

        private string prefix = "";
        private string suffix = "";

        public TourAddOrderNveDlg(IWkGrafik grafikAdapter,
                                    IWkBasicDialog parent,
                                    String strTournummer, String strTourDatum) : base(4520, grafikAdapter, parent, true)
        {
            m_strTourNummer = strTournummer;
            m_strTourDatum = strTourDatum;
            this.InitializePage();
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Order number LOAD_TOUR_ORDER and package barcode LOAD_TOUR_NVE, read by OnOk; the first
        /// scan fills the order, the second the package and confirms.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();
            SetTitel(m_strTourNummer + BL + m_strTourDatum);
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(WKT_(37769)), new EventHandler(OnCancel));
            AddTopButton(LNG.DE(WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();
            // Scans reach OnProcessScanning, which acts only while this page is in the foreground.
            AddScanListener(new WkScheduler<IWkScanResult>.ChangedEventHandler(OnProcessScanning));

            // Focus starts in the order box, the field that the first scan fills.
            AddEditBox(NOWKT("LOAD_TOUR_ORDER"), BelowPreviousElement, EditTextProps(1), "", NullWkEventHandler).DoFocus(0);
            AddEditBox(NOWKT("LOAD_TOUR_NVE"), BelowPreviousElement, EditTextProps(1), "", NullWkEventHandler);
            ResumePageLayout(RootElement);
        }

        private void OnProcessScanning(IWkScanResult scanResult)
        {
            if (scanResult == null || !IamForeground())
                return;

            string strScanBarcode = scanResult.Barcode;
            if (String.IsNullOrEmpty(strScanBarcode))
                return;

            if (String.IsNullOrEmpty(((IWkHasText)this.GetElement(NOWKT("LOAD_TOUR_ORDER"))).Text))
                //wenn Auftrag noch nicht gefüllt, dann wir der Auftrag mit diesen Barcode gefüllt
                m_GrafikAdapter.UpdateText(this.GetElement(NOWKT("LOAD_TOUR_ORDER")), strScanBarcode);
            else
            {
                //sonst wird das Formular gesendet
                m_GrafikAdapter.UpdateText(this.GetElement(NOWKT("LOAD_TOUR_NVE")), strScanBarcode);
                // Once the order is filled, every further scan replaces the package barcode and
                // submits again.
                OnOk(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Splits at the last slash and pads the sub-number with spaces to two characters. Example:
        /// '4711/3' gives '4711' and ' 3'; '12/5/10' gives '12/5' and '10'; no slash gives
        /// sub-number ' 0'; '4711/' gives two spaces.
        /// </summary>
        private OrderKey splitOrderKey(String userInput)
        {
          OrderKey Key = default(OrderKey);
            String[] mySplit = userInput.Split('/');

            if (mySplit.Length > 1)
            {
                Key.SubNumber = mySplit[mySplit.Length - 1];
                Key.Number = userInput.Substring(0, userInput.Length - Key.SubNumber.Length - 1);
                Key.SubNumber = Key.SubNumber.PadLeft(2, ' ');
            }
            else
            {
                Key.Number = userInput;
                Key.SubNumber = NOWKT(" 0");
            }
            return Key;
        }

        private void callRfAddOrderNve(OrderKey orderOfPackage, string externBarcode, string produktionsBarcode)
        {
            // The wait cursor is shown for up to 20000 ms while the delegate builds and sends the
            // request.
            MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE(NOWKT("Excec AddOrder")) + NOWKT(" .."), 20000,
              delegate (object s1, EventArgs r1)
              {
                  try
                  {
                         AddNewVPAndOrderRecord request = new AddNewVPAndOrderRecord();
                         request.pltopTourNo = m_strTourNummer;
                         request.pltopTourDate = m_strTourDatum;
                         // The shuttle order fields are sent empty, and OnOk passes an empty
                         // production barcode.
                         request.shuttlePlauNo = "";
                         request.shuttlePlauSubNo = "";
                         request.vpExternBarcode = externBarcode;
                         request.vpProdktsBarcode = produktionsBarcode;
                         request.plauNo = orderOfPackage.Number;
                         request.plauSubNo = orderOfPackage.SubNumber;

                         CWkErr inboundData = LagfunkHandler.BaseInstance.VerpackungUndAuftragAnlegen(request);
                         // Only an OK status closes the page, and it is closed through the UI
                         // thread. Otherwise, the returned message is shown.
                         if (inboundData.Status == CWkErr.OK)
                         {
                            this.m_GrafikAdapter.RunOnUiThread(delegate ()
                             {
                                 DialogBeenden();
                             });
                         }
                         else
                         {
                             String strError = inboundData.Message;
                             ShowError(strError);
                             return;
                         }
                  }
                  catch (Exception ex)
                  {
                      ShowError("callRfAddOrderNve: " + ex.Message);
                  }
              });
        }


        private void OnOk(object sender, EventArgs args)
        {
            // The soft keyboard is hidden before the fields are read.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string strAuftragNr = ((IWkHasText)this.GetElement(NOWKT("LOAD_TOUR_ORDER"))).Text;
            string strNveBarcode = ((IWkHasText)this.GetElement(NOWKT("LOAD_TOUR_NVE"))).Text;

            OrderKey orderKey = splitOrderKey(strAuftragNr);
            // Both fields go into the request unchecked, empty ones included.
            callRfAddOrderNve(orderKey, strNveBarcode, String.Empty);
        }

        private void DialogBeenden ()
        {
            // Reports Ok or, without a handler, shows the error and returns to the parent. The
            // page is disposed in both cases.
            if (m_ModalEvent != null)
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            else
            {
                this.ShowError(LNG.DE(WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            this.Dispose();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            // Reports Cancel or, without a handler, shows the error and returns to the parent,
            // then disposes the page.
            if (m_ModalEvent != null )
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            else
            {
                this.ShowError(LNG.DE(WKT_(74182), this.GetType().Name));
                ReturnToParent(false);
            }
            this.Dispose();
        }

        /// <summary>
        /// Explicit interface member that forwards to the page base implementation.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

    }
}
