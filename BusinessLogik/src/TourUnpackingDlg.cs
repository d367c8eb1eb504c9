/*
 * A modal page for entering or scanning the target package when unpacking a source package within
 * a shuttle order. The title shows the source package, an edit box takes the target, and the first
 * row of the passed table is listed. Ok, or a non-empty scan, calls UnpackingVpe with source,
 * target, order number and sub-number under a wait cursor. On success the page returns to its
 * parent and reports Ok to the handler from DoModalNotBlocking; on error it stays open with a
 * message.
 */
using System;
using System.Data;
using CommonUtilities;
using Interfaces;
using JalreRio;
using Valralix.RemotingUtils;
using PageBase;

namespace BusinessLogik
{
    /// <summary>
    /// scannen der Zielvpe
    /// </summary>
    public partial class TourUnpackingDlg : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Copied from the target field by OnOk before the empty check, so it can hold an empty
        /// string after a rejected Ok.
        /// </summary>
        public string Barcode { get; private set; }

        private string m_ShuttleOrderNo;
        private string m_ShuttleOrderSubNo;
        private string m_SourceVpe;

        /// <summary>
        /// Null until DoModalNotBlocking is called; in that case Ok and Cancel show an error and
        /// return with ReturnToParent(false).
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// Only the first column of the first row is shown; a null or empty table shows no list.
        /// </summary>
        private DataTable m_packageTable;





        public static TourUnpackingDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string sourceVpe, string shuttleOrderNo, string shuttleOrderSubNo, DataTable packageTable)
        {
            return new TourUnpackingDlg(grafikAdapter, parent, sourceVpe, shuttleOrderNo, shuttleOrderSubNo, packageTable);
        }






        public TourUnpackingDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, string sourceVpe, string shuttleOrderNo, string shuttleOrderSubNo, DataTable packageTable)
            : base(4570, grafikAdapter, parent, true)
        {
            // The fields are set before InitializePage, because the page reads the source package
            // and the table.
            m_packageTable = packageTable;
            m_ShuttleOrderNo = shuttleOrderNo;
            m_ShuttleOrderSubNo = shuttleOrderSubNo;
            m_SourceVpe = sourceVpe;

            InitializePage();
        }

        /// <summary>
        /// Returns at once; the caller learns the result later through the stored handler.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Scans are ignored while the page is not in the foreground. A non-empty scan fills the
        /// target field and confirms straight away, so no separate tap on Ok is needed.
        /// </summary>
        /// <summary>
        /// The source package, its contents and the target package field LT_TBTARGETVP that OnOk
        /// reads; a scan fills it and confirms.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();
            SetTitel(m_SourceVpe);
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();
            AddScanListener(new WkScheduler<IWkScanResult>.ChangedEventHandler(OnProcessScanning));

            AddEditBox(CWKLNG.NOWKT("LT_TBTARGETVP"), BelowPreviousElement, EditTextProps(1), "", NullWkEventHandler).DoFocus(0);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            if (m_packageTable != null && m_packageTable.Rows.Count > 0)
            {
                WkArray<DataRow> rows = new WkArray<DataRow>();
                // Only Rows[0] goes into the list, so later rows of the table are never shown.
                rows.SetData(m_packageTable.Rows[0]);
                IWkListAdapter<DataRow> adapter = CreateDataRowList(rows, NullWkEventHandler, new string[] { m_packageTable.Columns[0].ColumnName });
                AddListView(CWKLNG.NOWKT("LT_PACKAGES"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(string.Empty), adapter);
            }
            ResumePageLayout(RootElement);
        }

        private void OnProcessScanning(IWkScanResult scanResult)
        {
            // A null result or a scan while another page is in front is dropped, so a scan cannot
            // confirm a hidden page.
            if (scanResult == null || !IamForeground()) return;
            String barcode = scanResult.Barcode;

            if (string.IsNullOrEmpty(barcode)) return;
            m_GrafikAdapter.UpdateText(GetElement("LT_TBTARGETVP"), barcode);
            OnOk(this, EventArgs.Empty);
        }


        private void OnOk(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Reads the field rather than the scan, so typed and scanned targets follow the same
            // path.
            string zielplatz = ((IWkHasText)GetElement("LT_TBTARGETVP")).Text;
            Barcode = zielplatz;
            if (string.IsNullOrEmpty(Barcode))
            {
                ShowError(LNG.DE("geben Sie bitte eine gültige Vpe Bezeichnung ein"));
                return;
            }

            // The unpacking runs inside the wait-cursor callback. The modal handler call and
            // Dispose happen only after a successful unpacking, so the caller is notified
            // once the unpacking has finished.
            MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE("Lade Vpe/LGT") + " ..", 20000
, (c1, c2) =>
{
    try
    {
        CWkErr res = LagfunkHandler.BaseInstance.UnpackingVpe(
                                                                m_SourceVpe,
                                                                zielplatz,
                                                                m_ShuttleOrderNo,
                                                                m_ShuttleOrderSubNo);
                                    // On a failed status only the message is shown; the page stays
                                    // open so the target can be corrected and confirmed again.
                                    if (res.Status != CWkErr.OK)
    {
        ShowError(res.Message);
    }
    else
    {
        // Switches to the UI thread before navigation. It first returns to the parent with refresh
        // requested, then notifies the handler and disposes the page.
        m_GrafikAdapter.RunOnUiThread(() =>
        {
            ReturnToParent(true);
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("{0}: modal event not set", GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            this.Dispose();
        });
    }
}
catch (Exception ex)
{
    // The full exception text is shown and the page stays open; the handler is not called.
    ShowError(ex.ToString());
}
});
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            // The soft keyboard is hidden before the page closes, whether or not a handler is set.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("{0}: modal event not set", GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            this.Dispose();
        }

        /// <summary>
        /// The explicit interface member forwards to the inherited ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
