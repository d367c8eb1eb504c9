using System;
using System.Data;

using CommonUtilities;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// First step of packing (CVpeLgtVerladen.OnVerdichten): the package to be packed is scanned
    /// or typed; it must be one of the tour's packages. IsPacked tells whether it already lies on a
    /// carrier (warehouse service), which CVpeLgtVerladen asks about before the target is chosen.
    /// </summary>
    public class TourPackingSourceDlg : PrabordBasePage, IWkModalDlg
    {
        public string Barcode { get; private set; }
        public bool IsPacked { get; private set; }

        protected DataTable m_packageTable;
        string m_strTourNummer;
        string m_strTourDatum;

        IWkModalDlgEventHandler m_ModalEvent;

        public static TourPackingSourceDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourNummer, string strTourDatum, DataTable packageTable)
        {
            return new TourPackingSourceDlg(grafikAdapter, parent, strTourNummer, strTourDatum, packageTable);
        }

        public TourPackingSourceDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourNummer, string strTourDatum, DataTable packageTable)
            : base(4571, grafikAdapter, parent, true)
        {
            m_strTourNummer = strTourNummer;
            m_strTourDatum = strTourDatum;
            m_packageTable = packageTable;

            InitializePage();
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Barcode field LT_TBVP, read by OnOk; a scan fills it and confirms.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(m_strTourNummer + CWKLNG.BL + m_strTourDatum);

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();
            AddScanListener(new WkScheduler<IWkScanResult>.ChangedEventHandler(OnProcessScanning));

            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, CWKLNG.WKT_(44548) + CWKLNG.NOWKT(": "), NullWkEventHandler);
            AddEditBox(CWKLNG.NOWKT("LT_TBVP"), LocateRightOfPreviousElement, EditTextProps(1), "", new WkEventHandler(OnOk)).DoFocus(0);

            ResumePageLayout(RootElement);
        }

        private void OnProcessScanning(IWkScanResult scanResult)
        {
            if (scanResult == null || !IamForeground() || string.IsNullOrEmpty(scanResult.Barcode))
                return;
            m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("LT_TBVP")), scanResult.Barcode);
            OnOk(this, EventArgs.Empty);
        }

        /// <summary>
        /// A barcode is valid when it is one of the tour's packages.
        /// </summary>
        protected virtual bool BarcodeGueltig(string strBarcode)
        {
            foreach (DataRow row in m_packageTable.Rows)
            {
                if (WkUtil.ToString(row[CWKLNG.NOWKT("BARCODE")]) == strBarcode)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Whether the package lies on a carrier (has a parent packing in the warehouse).
        /// </summary>
        protected virtual bool IstVerpackt(string strBarcode)
        {
            var ans = LagfunkHandler.BaseInstance.GetSQLAsDataTable(CWKLNG.NOWKT("SELECT vp_parent_apnr FROM plvp WHERE vp_lgt_nve = '{0}'"), strBarcode);
            return ans != null && ans.Rows.Count > 0 && !string.IsNullOrEmpty(WkUtil.ToString(ans.Rows[0][0]).Trim());
        }

        private void OnOk(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            string strBarcode = ((IWkHasText)GetElement(CWKLNG.NOWKT("LT_TBVP"))).Text.Trim();
            if (string.IsNullOrEmpty(strBarcode) || !BarcodeGueltig(strBarcode))
            {
                GetSoundGenerator_SoundFail();
                ShowError(LNG.DE(CWKLNG.WKT_(73040)));
                return;
            }
            Barcode = strBarcode;
            // The warehouse is asked off the UI thread (Android refuses network calls there).
            MobileMain.GetOsAdapter().WaitCursor().Start(CWKLNG.WKT_(44548) + CWKLNG.NOWKT(" .."), 20000, (c, r) =>
            {
                try
                {
                    IsPacked = IstVerpackt(strBarcode);
                    m_GrafikAdapter.RunOnUiThread(() => Beenden(WkModalDlgResult.Ok));
                }
                catch (Exception ex)
                {
                    ShowError(ex.ToString());
                }
            });
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            Beenden(WkModalDlgResult.Cancel);
        }

        void Beenden(WkModalDlgResult result)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, result);
            Dispose();
        }

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
