/*
 * Records services (articles with a pack count) for one tour position and shows them as a tab
 * page. All entries live in one static container shared by every instance and the static
 * accessors. The constructor loads that container only when it does not already hold this tour
 * position. Tapping a listed article, or choosing a new one through "new", asks for a quantity and
 * passes it to Dienstleistung_SetPackAnz. That method adds or updates the entry and rebuilds the
 * page, which inside a tab holder means a fresh instance replaces this one. The "done" button
 * marks the container processed, and Finished reports that flag.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    public class CDienstleistung : PrabordBasePage, IWkModalDlg, IWkProcTabPage
    {
        IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// Being static, the entries survive when RefreshDialog swaps in a new page instance, so
        /// edits are not lost while the list is rebuilt.
        /// </summary>
        static readonly CBewegungsdatenContainer<CDienstleistungBewegungsdatenItem> m_DienstleistungBewegungsdatenContainer = new CBewegungsdatenContainer<CDienstleistungBewegungsdatenItem>();
        bool m_bShowOnly;
        string m_strTourPosID;
        public static CBewegungsdatenContainer<CDienstleistungBewegungsdatenItem> GetDienstleistungBewegungsdaten()
        {
            return m_DienstleistungBewegungsdatenContainer;
        }

        /// <summary>
        /// If the shared container already holds this tour position it is returned. Otherwise the
        /// data is loaded into a new container that is returned but not kept, so the shared state
        /// stays on its current tour position.
        /// </summary>
        public static CBewegungsdatenContainer<CDienstleistungBewegungsdatenItem> GetDienstleistungBewegungsdaten(string strTourPosID)
        {
            if (m_DienstleistungBewegungsdatenContainer.IsContext(strTourPosID))
                return m_DienstleistungBewegungsdatenContainer;

            CBewegungsdatenContainer<CDienstleistungBewegungsdatenItem> cl = new CBewegungsdatenContainer<CDienstleistungBewegungsdatenItem>();
            CDienstleistungBewegungsdatenItem.Load(cl, strTourPosID, false);
            return cl;
        }

        /// <summary>
        /// Empties the shared container, so the next constructor call reloads from the store.
        /// </summary>
        public static void ClearDienstleistungBewegungsdaten()
        {
            m_DienstleistungBewegungsdatenContainer.Clear();
        }

        public static CDienstleistung ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID)
        {
            return new CDienstleistung(grafikAdapter, parent, tabName, showOnly, strTourPosID);
        }

        public string TabName { get; private set; }

        /// <summary>
        /// Prefix and separator of the ID column built by MkEntladestelleId.
        /// </summary>
        private readonly string VerwalterProcessingPrefix = "EID--";
        private readonly string ParamDelimiter = "::";

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// True only after the "done" button (or its confirmation) has called SetProcessed(true) on
        /// the shared container.
        /// </summary>
        public bool Finished()
        {
            return GetDienstleistungBewegungsdaten().IsProcessed;
        }

        /// <summary>
        /// A container that already holds this tour position is not reloaded, so entries added but
        /// not yet stored stay visible.
        /// </summary>
        public CDienstleistung(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID)
            : base(442, grafikAdapter, parent, false)
        {
            TabName = tabName;
            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;
            if (!m_DienstleistungBewegungsdatenContainer.IsContext(strTourPosID))
                CDienstleistungBewegungsdatenItem.Load(m_DienstleistungBewegungsdatenContainer, strTourPosID, false);
            InitializeData();
            InitializePage();
        }

        private void InitializeData()
        {

        }

        /// <summary>
        /// The recorded services as an HTML list keyed by article id (OnClickListItemHTML), with
        /// "new" and "done" unless the page only shows.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(TabName);

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(ReturnToParentOnClick));
            AddMenueBarSpace(0.2, 0.1);

            if (!m_bShowOnly)
            {
                AddMenueBarItem(PrabordIcons.IDI_ADD, VISIBLE, CWKLNG.NOWKT("OnNeu"), new EventHandler(OnNeu));
                AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
                SetHeader();
            }
            else
            {
                AddFiller(AutoID, PlaceNotSpecified, 1);
            }

            AddWebView(CWKLNG.NOWKT("IDC_LISTE"), BelowPreviousElement, WkElementProperties.CreateSize(1),
                CEntladen.HtmlListe(InsertList(), CWKLNG.NOWKT("ARTIKEL_ID"), CWKLNG.NOWKT("ARTIKEL_NAME_1"), CWKLNG.NOWKT("GELADEN")),
                new WkEventHandler(OnClickListItemHTML));

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Joins the parts with "::" behind "EID--". For example ("12", "K", "", "", "T1") gives
        /// "EID--12::K::::::T1".
        /// </summary>
        private string MkEntladestelleId(string EntladestellenNummer, string EntladestellenArt, string VerwalterNr, string VerwalterArt, string TourposId)
        {
            return VerwalterProcessingPrefix + EntladestellenNummer + ParamDelimiter + EntladestellenArt + ParamDelimiter + VerwalterNr + ParamDelimiter + VerwalterArt + ParamDelimiter + TourposId;
        }

        /// <summary>
        /// Does nothing in show-only mode or for other event types. The first string of the event
        /// carries the URL-encoded article id.
        /// </summary>
        public void OnClickListItemHTML(object sender, EventArgs args)
        {
            if (m_bShowOnly)
                return;

            if (!(args is WkStringArrEventArgs))
                return;

            WkStringArrEventArgs arg = (WkStringArrEventArgs)args;
            string strARTID = WkUtil.URLDecode(arg.StrArray[0]);

            int iPackAnz = 0;
            // The default target position is the tour position without its last three characters,
            // followed by " -2". For example "ABCDEFG" becomes "ABCD -2".
            string strZiellager = JalreRio.StringUtils.Substring(m_strTourPosID, 0, m_strTourPosID.Length - 3) + " -2";

            CDienstleistungBewegungsdatenItem item = null;
            // Takes the first entry with the same article, loading position and target, so its
            // current pack count becomes the start value of the quantity dialog.
            foreach (CDienstleistungBewegungsdatenItem itemTmp in m_DienstleistungBewegungsdatenContainer)
            {
                if (itemTmp.strArtikelNummer == strARTID && itemTmp.strPosIDLaden == m_strTourPosID && itemTmp.strPosIDEntladen == strZiellager)
                {
                    item = itemTmp;
                    break;
                }
            }

            if (item != null)
            {
                iPackAnz = item.iPackAnz;
            }

            // When the INI setting Allgemein/Firma is "LANRIRIO", a question replaces the quantity
            // dialog. The first answer handler stores 1 and the second stores 0.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "LANRIRIO")
            {

                ARTIKEL_DATA ad = ARTIKEL_DATA.GetArtikelDaten(strARTID);
                string fragetext = string.Format(CWKLNG.WKT_(97805), ad.strArtikelName1);

                ShowQuestion(fragetext, (s, r) => { Dienstleistung_SetPackAnz(item, "P", strARTID, m_strTourPosID, strZiellager, 1, -1, "", "", "", "", "", 0.0); }, (s1, r2) => { Dienstleistung_SetPackAnz(item, "P", strARTID, m_strTourPosID, strZiellager, 0, -1, "", "", "", "", "", 0.0); });
            }
            else
            {
                // On OK the dialog's Value is an int array whose element 0 is the new pack count.
                // The dialog returns to its parent whether or not OK was chosen.
                CLeergutBearb.ShowDialog(m_GrafikAdapter, this, strARTID, iPackAnz).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r1)
                {
                    if (r1.Status == WkModalDlgResult.OK)
                    {
                        int[] values = (int[])r1.Value;

                        Dienstleistung_SetPackAnz(item, "P", strARTID, m_strTourPosID, strZiellager, values[0], -1, "", "", "", "", "", 0.0);
                    }
                    s.ReturnToParent(true);
                });

            }
        }

        /// <summary>
        /// Inside a tab holder the page is rebuilt through SelectThis, so the new list reflects the
        /// shared container. The copied fields are the ones the new instance received in
        /// SelectThis.
        /// </summary>
        public override void RefreshDialog()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                CDienstleistung newDialog = (CDienstleistung)SelectThis();
                newDialog.m_ModalEvent = m_ModalEvent;
                newDialog.m_bShowOnly = m_bShowOnly;
                newDialog.m_strTourPosID = m_strTourPosID;
            }
            else
                base.RefreshDialog();
        }

        public void OnUnselectTabpage()
        { }

        public void OnSelectTabpage()
        { }

        /// <summary>
        /// Builds a new page with the same tab name, mode and tour position and hands it the
        /// current modal handler. It then asks the tab holder to swap it in for this one. Outside a
        /// tab holder this instance is returned unchanged.
        /// </summary>
        public PageBase.WkBasicDialog SelectThis()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                var ev = this.m_ModalEvent;
                CDienstleistung newDialog = new CDienstleistung(((PageBase.WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, this.TabName, m_bShowOnly, m_strTourPosID);
                newDialog.DoModalNotBlocking(ev);
                ((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, newDialog);
                return newDialog;
            }
            return this;
        }

        public void RecreateTabActionBar()
        {
            if (m_Parent is IWkIsTabHolderPage)
                ((IWkIsTabHolderPage)m_Parent).Tabholder.ResumePageLayout();
        }

        /// <summary>
        /// Overridden with an empty body, so this page sets no action bar from the title.
        /// </summary>
        public override void SetActionBar(string dlgtitel)
        {
        }

        /// <summary>
        /// The unloading place for the selection is the customer number and type of the last
        /// position of the current tour.
        /// </summary>
        private void OnNeu(object sender, EventArgs args)
        {

            JalreRio.CStringArray vAllTourPositionen = new JalreRio.CStringArray();
            TourenUtils.GetTourPositionenZurTour(CBcSetup.Instance.m_strTourID, vAllTourPositionen);

            string strAktKundenNo;
            string strAktKundenArt;
            TourenUtils.GetKundenNummerUndArt(vAllTourPositionen.GetAt(vAllTourPositionen.GetCount() - 1), out strAktKundenNo, out strAktKundenArt);

            AuswahlDienstleistung(this, null, null, strAktKundenNo, strAktKundenArt, null);
        }

        /// <summary>
        /// Cancel closes the selection. With a non-empty article id on OK, the loading place is the
        /// customer of this page's tour position and editing continues in
        /// NeueDienstleistungBearbeiten.
        /// </summary>
        private void AuswahlDienstleistung(IWkBasicDialog parent, string strVerwalterNummer, string strVerwalterArt, string strEntladestellenNummer, string strEntladestellenArt, string strEntladeTourPosID)
        {
            CAuswahlLeergut.ShowDialog(m_GrafikAdapter, parent, strVerwalterNummer, strVerwalterArt, strEntladestellenNummer, strEntladestellenArt, strEntladeTourPosID, false, 3).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }
                CAuswahlLeergut dlg = (CAuswahlLeergut)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                    string strARTID = dlg.selected_ARTID;

                    if (!String.IsNullOrEmpty(strARTID))
                    {
                        string strKundennummer;
                        string temporareKundenArt;
                        TourenUtils.GetKundenNummerUndArt(m_strTourPosID, out strKundennummer, out temporareKundenArt);

                        NeueDienstleistungBearbeiten(strARTID, parent, strKundennummer, temporareKundenArt, strEntladestellenNummer, strEntladestellenArt, strEntladeTourPosID);
                    }
                }
            });
        }

        /// <summary>
        /// Works like OnClickListItemHTML, but also passes loading and unloading place data into a
        /// newly created entry. It uses strEntladeTourPosID as the target when it is given and the
        /// computed " -2" position otherwise. OnNeu passes null, so the fallback applies.
        /// </summary>
        public void NeueDienstleistungBearbeiten(string strARTID, IWkBasicDialog parent, string strBeladestelleNummer, string strBeladestelleArt, string strEntladestellenNummer, string strEntladestellenArt, string strEntladeTourPosID)
        {
            int iPackAnz = 0;
            string strZiellager = JalreRio.StringUtils.Substring(m_strTourPosID, 0, m_strTourPosID.Length - 3) + " -2";

            CDienstleistungBewegungsdatenItem item = null;
            foreach (CDienstleistungBewegungsdatenItem itemTmp in m_DienstleistungBewegungsdatenContainer)
            {
                if (itemTmp.strArtikelNummer == strARTID && itemTmp.strPosIDLaden == m_strTourPosID && itemTmp.strPosIDEntladen == strZiellager)
                {
                    item = itemTmp;
                    break;
                }
            }

            if (item != null)
            {
                iPackAnz = item.iPackAnz;
            }
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "LANRIRIO")
            {

                ARTIKEL_DATA ad = ARTIKEL_DATA.GetArtikelDaten(strARTID);
                string fragetext = string.Format(CWKLNG.WKT_(97805), ad.strArtikelName1);

                ShowQuestion(fragetext, (s, r) => { Dienstleistung_SetPackAnz(item, "P", strARTID, m_strTourPosID, String.IsNullOrEmpty(strEntladeTourPosID) ? strZiellager : strEntladeTourPosID, 1, -1, strBeladestelleNummer, strBeladestelleArt, strEntladestellenNummer, strEntladestellenArt, "", 0.0); }, (s1, r2) => { Dienstleistung_SetPackAnz(item, "P", strARTID, m_strTourPosID, String.IsNullOrEmpty(strEntladeTourPosID) ? strZiellager : strEntladeTourPosID, 0, -1, strBeladestelleNummer, strBeladestelleArt, strEntladestellenNummer, strEntladestellenArt, "", 0.0); });
            }
            else
            {
                CLeergutBearb.ShowDialog(m_GrafikAdapter, parent, strARTID, iPackAnz).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r1)
                {
                    if (r1.Status == WkModalDlgResult.OK)
                    {
                        int[] values = (int[])r1.Value;

                        Dienstleistung_SetPackAnz(item, "P", strARTID, m_strTourPosID, String.IsNullOrEmpty(strEntladeTourPosID) ? strZiellager : strEntladeTourPosID, values[0], -1, strBeladestelleNummer, strBeladestelleArt, strEntladestellenNummer, strEntladestellenArt, "", 0.0);
                    }
                    s.ReturnToParent(true);
                });

            }
        }

        /// <summary>
        /// A null item creates a new entry from all parameters and adds it to the shared container.
        /// An existing item only gets its pack count changed, and the other parameters are ignored.
        /// A count of 0 is stored but hidden by InsertList.
        /// </summary>
        public void Dienstleistung_SetPackAnz(CDienstleistungBewegungsdatenItem item, string prefix, string strArtikelNummer, string strPosIDLaden, string strPosIDEntladen, int iPackAnz, double dVE_UST, string strBeladestelleNummer, string strBeladestelleArt, string strEntladestellenNummer, string strEntladestellenArt, string strTourPosID, double dEinheiten)
        {
            if (item == null)
            {
                item = new CDienstleistungBewegungsdatenItem(prefix, strArtikelNummer, strPosIDLaden, strPosIDEntladen, iPackAnz, dVE_UST, strBeladestelleNummer, strBeladestelleArt, strEntladestellenNummer, strEntladestellenArt, strTourPosID, dEinheiten);
                m_DienstleistungBewegungsdatenContainer.Add(item);
            }
            else
            {
                item.SetPackAnz(iPackAnz);
            }

            RefreshDialog();
        }

        /// <summary>
        /// Closes the task by setting the processed flag and letting the tab holder refresh. How an
        /// empty list is handled depends on the INI setting Allgemein/Firma.
        /// </summary>
        private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // With any recorded item the task is done and the tab holder moves on.
            if (m_DienstleistungBewegungsdatenContainer.Count > 0)
            {
                m_DienstleistungBewegungsdatenContainer.SetProcessed(true);
                ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                return;
            }
            else if ((WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "LANRIRIO") || WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "DALMEDOR" || WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "OBTANO")
            {
                // For these three settings an empty list counts as done without a question, but
                // only when the parent is a tab holder.
                if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
                {
                    m_DienstleistungBewegungsdatenContainer.SetProcessed(true);
                    ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                }
            }

            else
            {
                // Any other setting must confirm that there are no services. Declining leaves the
                // container unprocessed.
                ShowQuestion("Bitte bestätigen Sie, dass kein Dienstleistung vorhanden sind!",
                    delegate (object s1, EventArgs r1)
                    {
                        if (m_Parent != null && m_Parent is IWkIsTabHolderPage)
                        {
                            m_DienstleistungBewegungsdatenContainer.SetProcessed(true);
                            ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                        }
                    },
                    delegate (object s2, EventArgs r2)
                    {
                        return;
                    }
                 );
            }
        }


        /// <summary>
        /// Builds the table behind the HTML list. An empty container yields a table with columns
        /// but no rows.
        /// </summary>
        private WkDataTable InsertList()
        {
            WkDataTable result = new WkDataTable();

            result.Columns.Add("ARTIKEL_ID", typeof(string));
            result.Columns.Add("ARTIKEL_NAME_1", typeof(string));
            result.Columns.Add("GELADEN", typeof(int));
            result.Columns.Add("VERWALTERNAME", typeof(string));
            result.Columns.Add("ENTLADESTELLE", typeof(string));
            result.Columns.Add("STELLPLAETZE", typeof(double));
            result.Columns.Add("ID", typeof(string));

            if (m_DienstleistungBewegungsdatenContainer.Count == 0)
                return result;

            CDbCursorSql SQLCursor = null;

            string strVerwalterNr = string.Empty;

            string strVerwalterName = string.Empty;
            string strVerwalterArt = string.Empty;
            string strEntladestelle = string.Empty;

            foreach (CDienstleistungBewegungsdatenItem item in m_DienstleistungBewegungsdatenContainer)
            {
                if (item.iPackAnz > 0)
                {
                    // Only entries with a positive pack count get a row. The manager name,
                    // unloading place text and manager parts of the ID come from the empty strings
                    // set above.
                    result.Rows.Add(item.strArtikelNummer, item.strArtikelName, item.iPackAnz, strVerwalterName, strEntladestelle, item.Einheiten, MkEntladestelleId(item.EntladestellenNummer, item.EntladestellenArt, strVerwalterNr, strVerwalterArt, item.strPosIDEntladen));
                }
            }
            if (SQLCursor != null)
                SQLCursor.Close();

            return result;
        }


        /// <summary>
        /// Without a handler an error is shown and the page returns to its parent. Otherwise Cancel
        /// goes to the handler. The page is disposed in both cases.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name)); //74182=Fehler in {0}. Der Dialog wird verlassen.
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            Dispose();
        }
    }
}
