/*
 * Shows a page with a cancel menu item and a list view whose adapter starts with a zero-length row
 * array. Tapping a row that carries a tag stores its article id in selected_ARTID and confirms
 * through OnOk. OnOk and OnCancel report to the handler stored by DoModalNotBlocking, or show an
 * error and return to the parent when none is set. The constructor builds the page before
 * DoModalNotBlocking can be called, so the handler is only set after the page exists.
 */
using Interfaces;
using System;
using JalreRio;
using WkDbInterface;
using System.Collections.Generic;

namespace BusinessLogik
{
    /// <summary>
    /// Article picker over all articles, without context filter or text search.
    /// </summary>
    public class CAuswahlArtikel_2 : PrabordBasePage, IWkModalDlg
    {
        public string selected_ARTID { get; private set; }
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;
        private List<ARTIKEL_DATEN> m_aArtikelDaten;
        /// <summary>
        /// Static, so the highlighted row carries over between instances, including the one
        /// RefreshDialog opens.
        /// </summary>
        static private IWkTableRowWrapper m_CurrentRow;

        public static CAuswahlArtikel_2 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CAuswahlArtikel_2(grafikAdapter, parent);
        }

        /// <summary>
        /// Returns at once after storing the handler; the result arrives later through OnOk or
        /// OnCancel.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CAuswahlArtikel_2(IWkGrafik grafikAdapter, IWkBasicDialog parent) : base(720, grafikAdapter, parent, false)
        {
            InitializePage();
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);

            InsertList();
            // The adapter receives a zero-length row array; InsertList returns nothing that could
            // fill it.
            WkArray<System.Data.DataRow> data = new WkArray<System.Data.DataRow>();
            data.SetData(new System.Data.DataRow[0]);
            AddListView(CWKLNG.NOWKT("IDC_ARTIKEL_LISTE"), PageBase.CMDEPage.PlaceNotSpecified, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("")),
                m_GrafikAdapter.CreateDataRowAdapter(data, new WkEventHandler(OnClickTable), new string[] { CWKLNG.NOWKT("ARTIKEL_ID") }));

            ResumePageLayout(RootElement);
        }

        private void OnClickTable(object sender, EventArgs args)
        {
            if (sender is IWkTableRowWrapper)
            {
                if (m_CurrentRow != null)
                {
                    // The previous highlight is reset to white before the tapped row becomes
                    // current, even if the tapped row has no tag.
                    m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
                }

                m_CurrentRow = (IWkTableRowWrapper)sender;

                // Element 0 of the tag's string array is the article id; a row without a tag only
                // moves the highlight.
                object tag = ((IWkHasTag)sender).GetTag();
                if (tag != null)
                {
                    // No placeholder id is filtered here, so any id in the tag is stored and
                    // confirmed at once.
                    selected_ARTID = ((IWkHolder<string[]>)tag).Value[0];
                    OnOk(sender, args);
                }
            }
        }

        /// <summary>
        /// Only builds the SQL text; the statement is never opened and the cursor is disposed
        /// unused.
        /// </summary>
        private void InsertList()
        {
            string strArtikelWhere;
            using (CDbCursorSql artikelCursor = new CDbCursorSql())
            {
                strArtikelWhere =
                    PrabordDB.CWKLNG.NOWKT("SELECT ARTIKEL_ID, ARTIKEL_NAME_1 " +
                    CWkDbConnection.CONCAT + CWKLNG.NOWKT(" '\n' ") + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" ARTIKEL_ID AS ARTIKEL_BEZ FROM Artikel")) + 
                    CWKLNG.NOWKT(" ORDER BY ARTIKEL_NAME_1 ASC, ARTIKEL_ID ASC");
            }
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            // Cancel has no selection check, so it always reaches either the handler or the error
            // path.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent != null)
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
            }
            else
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
        }

        /// <summary>
        /// Reopens as a new instance with the same handler.
        /// </summary>
        public override void RefreshDialog()
        {
            // The handler is copied so the new instance reports to the same receiver; this
            // instance is left as it is.
            IWkModalDlgEventHandler refreshEvent = m_ModalEvent;
            ShowDialog(((PageBase.CMDEPage)m_Parent).m_GrafikAdapter, m_Parent).DoModalNotBlocking(refreshEvent);
        }

        /// <summary>
        /// Keeps the dialog open with an error when no article id is selected.
        /// </summary>
        void OnOk(object sender, EventArgs args)
        {
            // The keyboard is hidden before the check, so it closes even when the error keeps the
            // dialog open.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (String.IsNullOrEmpty(selected_ARTID))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77867)));
                return;
            }
            if (m_ModalEvent != null)
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
            }
            else
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
        }

        /// <summary>
        /// Explicit interface member that forwards to the base class ReturnToParent with the same
        /// flag.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
