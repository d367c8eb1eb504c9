/*
 * Lists the load carriers with their booked counts for one tour stop, and lets the driver open a
 * quantity editor for a row and mark the task done. The list is built by InsertList from a SQL
 * query whose columns and filter depend on INI settings and on the customer filter. A tapped row
 * opens CLadeMittelBearb and writes the result through TourenUtils. IsProcessed and the
 * highlighted row are static and shared by every instance: the done button sets IsProcessed,
 * Finished reports it, and Clear resets it. RefreshDialog and SelectThis rebuild the page with the
 * same arguments and pass the stored handler on to the new instance.
 */
using Interfaces;
using PageBase;

using System;

using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
    public class CLademittel
        : PrabordBasePage, IWkModalDlg, IWkProcTabPage, IWkTabPage, IWkBasicDialog
    {
        private IWkModalDlgEventHandler m_ModalEvent;
        private IWkGrafikElement m_Listview;
        private bool m_bShowOnly;
        /// <summary>
        /// LM_ID of the last tapped row; -1 until a row is tapped.
        /// </summary>
        private int selected_LM_ID = -1;
        private string m_strTourPosID;
        private string m_strFilterKunde;

        /// <summary>
        /// Static, so the highlight of one instance is reset to white by the next tap on any
        /// instance.
        /// </summary>
        private static IWkTableRowWrapper m_CurrentRow;
        public static CLademittel ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, String strTourPosID, string filter)
        {
            return new CLademittel(grafikAdapter, parent, tabName, showOnly, strTourPosID, filter);
        }

        public string TabName { get; private set; }

        /// <summary>
        /// IsProcessed is static and set only by the done button, so a new task must call Clear to
        /// start again as not done.
        /// </summary>
        public static void Clear() => IsProcessed = false;
        public static bool IsProcessed { get; private set; } = false;
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CLademittel(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, String strTourPosID, string filterKunde) :
            base(e_mask.ADR | e_mask.BOTNAV | e_mask.KBD | e_mask.PKZV | e_mask.LFLM | e_mask.SDNA | e_mask.SIM | e_mask.LMBE | e_mask.MENG | e_mask.VEAN | e_mask.VLAD | e_mask.ZKD_TERM_FROM_VLAD,
                   grafikAdapter, parent, false)
        {
            m_strFilterKunde = filterKunde;
            TabName = tabName;
            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;
            // The fields must be set before this call, because InitializePage reads TabName,
            // m_bShowOnly and, through InsertList, the tour stop and the filter.
            InitializePage();
        }

        /// <summary>
        /// The list IDC_LADEMITTEL of load carriers with the quantities booked at this stop; a
        /// tapped row carries LM_ID and opens the quantity edit. The done button closes the task.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(TabName);

            // The done button is added only when the page is not show-only; OnClickTable also does
            // nothing in show-only mode.
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            if (!m_bShowOnly)
            {
                AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
                SetHeader();
            }

            // LM_ID is named as the tag column, so a tapped row carries its carrier id as the
            // first element of a string array.
            IWkListAdapter<System.Data.DataRow> rows = CreateDataRowList(InsertList(), new WkEventHandler(OnClickTable), new string[] { CWKLNG.NOWKT("LM_ID") });
            m_Listview = AddListView(CWKLNG.NOWKT("IDC_LADEMITTEL"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(TabName), rows);

            ResumePageLayout(RootElement);
        }

        private static string SqlText(string value) => value?.Replace("'", "''");

        public bool Finished() => IsProcessed;

        public override void RefreshDialog()
        {
            Interfaces.IWkModalDlgEventHandler weiter1 = m_ModalEvent;
            // Rebuilds the page as a new instance with the same arguments and the stored handler,
            // so the list is queried again.
            CLademittel.ShowDialog(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID, m_strFilterKunde).DoModalNotBlocking(weiter1);
        }

        public void OnUnselectTabpage()
        {
        }

        public void OnSelectTabpage()
        {
        }

        public PageBase.WkBasicDialog SelectThis()
        {
            // Inside a tab holder a fresh copy replaces this page through Tabholder.Select and is
            // returned; outside one, this page is returned unchanged.
            if (m_Parent is IWkIsTabHolderPage tabHoldingParent)
            {
                Interfaces.IWkModalDlgEventHandler weiter1 = m_ModalEvent;
                CLademittel tabpage = new CLademittel(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID, m_strFilterKunde);
                tabpage.DoModalNotBlocking(weiter1);
                tabHoldingParent.Tabholder.Select(this, tabpage);
                return tabpage;
            }
            return this;
        }

        public void RecreateTabActionBar()
        {
            if (m_Parent is IWkIsTabHolderPage tabHoldingParent)
                tabHoldingParent.Tabholder.ResumePageLayout();
        }

        public override void SetActionBar(string dlgtitel)
        {
        }

        /// <summary>
        /// For the SOLVONOR setting, if the summed loaded count is zero or less, the driver must
        /// confirm before the task is marked done. Only a confirmed answer inside a tab holder sets
        /// IsProcessed.
        /// </summary>
        private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
        {
            // The company key is read from the Allgemein section of INI_Ablauf, with VALRALIX as
            // default when it is missing.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR")
            {
                int isum_geladen = 0;
                int isum_entladen = 0;
                // Only the loaded sum is checked; the unloaded sum is read but not used here.
                TourenUtils.LMBSummeGeladenEntladen(out isum_geladen, out isum_entladen);
                if (isum_geladen <= 0)
                {
                    m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                    ShowQuestion("WRT_LM_RETURN", (s, r) =>
                    {
                        if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
                        {
                            IsProcessed = true;
                            ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                        }
                    }, (s, r) =>
                    {
                    });
                    // Returns whatever the answer is; the negative callback is empty, so on no the
                    // task stays open and nothing else happens.
                    return;
                }
            }

            IsProcessed = true;
            // In a tab holder the holder is only refreshed and this page is not disposed; alone,
            // the handler is called or an error is shown, and the page is disposed afterwards.
            if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
                ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
            else
            {
                if (m_ModalEvent is null)
                {
                    ShowError(LNG.DE("{0}::CloseWithWeiter not implemented!", GetType().Name));
                    ReturnToParent(false);
                }
                else m_ModalEvent(this, WkModalDlgResult.Ok);

                Dispose();
            }
        }

        #region convertion and insert list
        /// <summary>
        /// Returns the carrier rows with LM_ID and a text column LADEMITTEL_TEXT that combines the
        /// name with the counts.
        /// </summary>
        private JalreRio.WkDataTable InsertList()
        {
            CDbCursorSql aCur = new CDbCursorSql();
            string strSQL;
            // CALRILIA shows only the loaded count. Every other setting shows unloaded, loaded and
            // credited counts, each on its own line. Missing movement rows show 0 through
            // COALESCE.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA")
            {
                strSQL = PrabordDB.CWKLNG.NOWKT("SELECT LM_ID, LM_BEZEICHNUNG "
                                                + WkDbInterface.CWkDbConnection.CONCAT + " '\n" + LNG.DE("WRT_GELADEN") + ":  ' " + WkDbInterface.CWkDbConnection.CONCAT
                                                + @" CAST(COALESCE(LMB_ANZ_GELADEN,0) AS VARCHAR) AS LADEMITTEL_TEXT");
            }
            else
            {
                strSQL = PrabordDB.CWKLNG.NOWKT("SELECT LM_ID, LM_BEZEICHNUNG "
                                + WkDbInterface.CWkDbConnection.CONCAT + " '\n" + LNG.DE("WRT_ENTLADEN") + ": ' " + WkDbInterface.CWkDbConnection.CONCAT
                                + @" CAST(COALESCE(LMB_ANZ_ENTLADEN,0) AS VARCHAR) "
                                + WkDbInterface.CWkDbConnection.CONCAT + " '\n" + LNG.DE("WRT_GELADEN") + ":  ' " + WkDbInterface.CWkDbConnection.CONCAT
                                + @" CAST(COALESCE(LMB_ANZ_GELADEN,0) AS VARCHAR) "
                                + WkDbInterface.CWkDbConnection.CONCAT + " '\n" + LNG.DE("WRT_GUTGESCHRIEBEN") + ": ' " + WkDbInterface.CWkDbConnection.CONCAT
                                + @" CAST(COALESCE(LMB_KONTO_AKTUELL,0) AS VARCHAR) AS LADEMITTEL_TEXT ");
            }

            // For the CALRILIA customer filter, only carrier ids 9900 to 9999 are listed. Carriers
            // with account keeping 'N' are always excluded.
            if (m_strFilterKunde == "CALRILIA")
            {
                // The left outer join keeps carriers without a movement at this stop; their counts
                // come out as 0 through COALESCE. The order is loaded count descending, then
                // unloaded count descending, then name.
                strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(@" FROM Lademittel LEFT OUTER JOIN Lademittelbewegungen ON LMB_LM_ID = LM_ID AND LMB_TOURPOS_ID = '{0}' WHERE LM_ID<=9999 AND LM_ID>=9900 AND LM_KONTOFUEHRUNG<>'N' ORDER BY LMB_ANZ_GELADEN DESC, LMB_ANZ_ENTLADEN DESC, LM_BEZEICHNUNG ASC"), SqlText(m_strTourPosID));
            }
            else
                strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(@" FROM Lademittel LEFT OUTER JOIN Lademittelbewegungen ON LMB_LM_ID = LM_ID AND LMB_TOURPOS_ID = '{0}' WHERE LM_KONTOFUEHRUNG<>'N' ORDER BY LMB_ANZ_GELADEN DESC, LMB_ANZ_ENTLADEN DESC, LM_BEZEICHNUNG ASC"), SqlText(m_strTourPosID));


            aCur.Open(strSQL);
            JalreRio.WkDataTable aTab = aCur.ToDataTable();
            // An optional comma-separated key list from INI_Layout is passed to SortKeys with
            // LM_ID as the key column; when it is empty, the SQL order is kept.
            string strSort = WkSessionData.Instance.INI_Layout.GetString("SortierungListe", "SortLademittelListe", "");
            if (string.IsNullOrEmpty(strSort)) return aTab;

            string[] keys = strSort.Split(',');
            return aTab.SortKeys("LM_ID", keys);
        }
        #endregion        
        private void OnClickTable(object sender, EventArgs args)
        {
            // Taps are ignored in show-only mode, so neither the highlight nor the editor changes.
            if (m_bShowOnly) return;
            if (sender is IWkTableRowWrapper)
            {
                if (m_CurrentRow != null)
                    m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
                m_CurrentRow = (IWkTableRowWrapper)sender;
                int iTmpool_nr = 0;
                object item = ((IWkHasTag)sender).GetTag();
                if (item != null)
                {
                    // The first tag element is the LM_ID named in InitializePage; it is converted
                    // with WkUtil.ToInt.
                    selected_LM_ID = WkUtil.ToInt(((IWkHolder<string[]>)item).Value[0]);
                    m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray));

                    CDbCursorSql aCur = new CDbCursorSql();
                    var select = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT LMB_TMPOOL_NR FROM Lademittelbewegungen WHERE LMB_LM_ID = {0} AND LMB_TOURPOS_ID = '{1}'"), selected_LM_ID, SqlText(m_strTourPosID));
                    aCur.Open(select);
                    // The pool number stays 0 when the carrier has no movement row at this stop
                    // yet.
                    if (aCur.MoveFirst())
                    {
                        iTmpool_nr = aCur.GetInt("LMB_TMPOOL_NR");
                    }

                    CLadeMittelBearb.ShowDialog(m_GrafikAdapter, this, selected_LM_ID, m_strTourPosID).DoModalNotBlocking((s, r1) =>
                    {
                        if (r1.Status == WkModalDlgResult.OK)
                        {
                            // On OK the editor returns two ints, passed as the first two counts
                            // together with the pool number and a final 1; any other result writes
                            // nothing.
                            int[] ab = ((int[])r1.Value);
                            TourenUtils.UpdateInsertLademittelBeweg(m_strTourPosID, selected_LM_ID, iTmpool_nr, ab[0], ab[1], 1);
                        }
                        // Passes true for every result, unlike the cancel paths that pass false.
                        s.ReturnToParent(true);
                    });
                }
            }
        }

        /// <summary>
        /// Reports Cancel to the stored handler, or shows an error and returns when none is set,
        /// and then disposes; IsProcessed is not changed.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent is null)
            {
                ShowError(LNG.DE("{0}::OnCancel not implemented!", GetType().Name));
                ReturnToParent(false);
            }
            else m_ModalEvent(this, WkModalDlgResult.Cancel);

            Dispose();
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Always throws a WkException.
            throw new WkException(LNG.DE("CLademittel::OnOk ist nicht implementiert!"));
        }

        bool IWkModalDlg.ReturnToParent(bool refreshDialog) => base.ReturnToParent(refreshDialog);
        bool IWkTabPage.ReturnToParent(bool refreshDialog) => base.ReturnToParent(refreshDialog);
        #region converters
        private class Lademittel_ToImageConverter : IWkTypeConverter
        {
            private IWkGrafik grafikAdapter;
            public Lademittel_ToImageConverter(IWkGrafik ga)
            {
                grafikAdapter = ga;
            }

            /// <summary>
            /// Ignores its arguments and returns the same IDI_LADEMITTEL image for every value.
            /// </summary>
            public object Convert(int pos, Type type, string source)
            {
                return grafikAdapter.GetImage(PrabordIcons.IDI_LADEMITTEL);
            }
        }
        #endregion
        /// <summary>
        /// Explicit interface member that forwards to the class's own Dispose.
        /// </summary>
        void IWkBasicDialog.Dispose() => Dispose();
    }
}
