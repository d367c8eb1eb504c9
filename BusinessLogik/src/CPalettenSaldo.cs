using System;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Shows the load carrier (pallet) account of the customer at the arrival: one row per load
    /// carrier of the current stop whose account is not balanced. OK or back goes on with the
    /// arrival (CAktionenZiel), which is why this page returns to its parent by itself.
    /// </summary>
    public class CPalettenSaldo : PrabordBasePage, IWkModalDlg
    {
        IWkModalDlgEventHandler m_ModalEvent;

        public static CPalettenSaldo ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CPalettenSaldo(grafikAdapter, parent);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CPalettenSaldo(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(610, grafikAdapter, parent, false)
        {
            InitializePage();
        }

        /// <summary>
        /// Load carrier name and current account of the current stop, for every carrier whose
        /// account is not zero.
        /// </summary>
        public static WkDataTable GetPalettensaldoTable()
        {
            CDbCursorSql cursor = new CDbCursorSql();
            cursor.SQLQuery(CWKLNG.NOWKT("SELECT LMB_LM_ID, LM_BEZEICHNUNG, LMB_KONTO_AKTUELL FROM Lademittelbewegungen, Lademittel "
                + "WHERE LM_ID = LMB_LM_ID AND LMB_TOURPOS_ID = ? AND LMB_KONTO_AKTUELL <> 0 ORDER BY LM_BEZEICHNUNG"),
                CBcSetup.Instance.m_strTourPosID ?? "");
            return cursor.ToDataTable();
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(string.Empty);
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            AddListView(CWKLNG.NOWKT("IDC_PALETTENSALDO_LISTE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("")),
                CreateDataRowList(GetPalettensaldoTable(), NullWkEventHandler, new string[] { CWKLNG.NOWKT("LMB_LM_ID") }));

            ResumePageLayout(RootElement);
        }

        public void OnOk(object sender, EventArgs args)
        {
            Beenden(WkModalDlgResult.Ok);
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            Beenden(WkModalDlgResult.Cancel);
        }

        void Beenden(WkModalDlgResult result)
        {
            ReturnToParent(false);
            if (m_ModalEvent != null)
                m_ModalEvent(this, result);
        }
    }
}
