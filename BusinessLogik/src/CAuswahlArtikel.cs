/*
 * Lets the user pick one article from a filtered, searchable list and reports the choice to a
 * caller. InsertList builds one query whose WHERE clause depends on the selection context and a
 * given article number. Its result stays in m_OriginalData for the page's lifetime. Typing in the
 * filter box narrows a copy of that table into the list adapter's data. Tapping a row stores its
 * id in selected_ARTID and confirms at once through OnOk. ShowDialog creates the page, and
 * DoModalNotBlocking must then register the handler that receives Ok or Cancel.
 */
using Interfaces;
using System;
using System.Text;
using JalreRio;
using WkDbInterface;
using System.Data;

namespace BusinessLogik
{
    public class CAuswahlArtikel : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Chooses the filter InsertList adds: none, articles whose id does not start with 6, or a
        /// fixed id list for the eBTUmladen and eBTSpuelen cases.
        /// </summary>
        public enum KontextArtikelAuswahl {
            eOhneFilter = 0,
            eBTArtikel,
            eBTUmladen,
            eBTSpuelen
        }

        /// <summary>
        /// Set only when a real row is tapped; OnOk refuses to confirm while it is null or empty.
        /// </summary>
        public string selected_ARTID { get; private set; }
        private KontextArtikelAuswahl m_eKontext;
        private string m_strBTArtikelNr;
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// Static, so the last tapped row is shared by all instances of this page, including one
        /// reopened by RefreshDialog; the next tap resets that row's background to white.
        /// </summary>
        static private IWkTableRowWrapper m_CurrentRow;

        /// <summary>
        /// Data handed to the list adapter; each search replaces it with the filtered rows.
        /// </summary>
        private WkArray<DataRow> m_ActualData;
        private IWkListAdapter<DataRow> m_ListAdapter;
        private IWkGrafikElement m_ListView;
        /// <summary>
        /// The unfiltered query result; every search starts again from this table.
        /// </summary>
        private WkDataTable m_OriginalData;
        /// <summary>
        /// Holds the last non-empty barcode result; while it is set, clearing the filter box
        /// reopens the page instead of filtering.
        /// </summary>
        private string m_StrTextWatcherBuffer;

        public static CAuswahlArtikel ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strBTArtikelNr, KontextArtikelAuswahl eKontext)
        {
            return new CAuswahlArtikel(grafikAdapter, parent, strBTArtikelNr, eKontext);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Stores the context and article number before InitializePage, because InsertList reads
        /// both to build the query.
        /// </summary>
        public CAuswahlArtikel (IWkGrafik grafikAdapter, IWkBasicDialog parent, string strBTArtikelNr, KontextArtikelAuswahl eKontext) : base(720, grafikAdapter, parent, false)
        {
            m_eKontext = eKontext;
            m_strBTArtikelNr = strBTArtikelNr;
            InitializePage();
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);

            // Every text change in this box runs OnSearchTextChanged.
            AddEditBox(CWKLNG.NOWKT("IDC_ARTIKEL_FILTER"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(m_NoOpEventHandler, OnSearchTextChanged));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            m_OriginalData = InsertList();
            m_ActualData = new WkArray<DataRow>();
            // An empty result gives the list an empty row array.
            if (m_OriginalData.Rows.Count > 0)
                m_ActualData.SetData(m_OriginalData.Rows[0]);
            else
                m_ActualData.SetData(new DataRow[0]);

            // The adapter is given the column ARTIKEL_ID; OnClickTable reads the first value of a
            // row's tag as the article id.
            m_ListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickTable), new string[] { CWKLNG.NOWKT("ARTIKEL_ID") });
            m_ListView = AddListView(CWKLNG.NOWKT("IDC_ARTIKEL_LISTE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("")), m_ListAdapter);

            ResumePageLayout(RootElement);
        }

        private void OnClickTable(object sender, EventArgs args)
        {
            // Clicks from anything other than a table row are ignored.
            if (sender is IWkTableRowWrapper)
            {
                if (m_CurrentRow != null)
                {
                    m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
                }

                m_CurrentRow = (IWkTableRowWrapper)sender;

                object tag = ((IWkHasTag)sender).GetTag();
                if (tag != null)
                {
                    // The placeholder row of an empty search carries "-1" and selects nothing.
                    if (((IWkHolder<string[]>)tag).Value[0] == CWKLNG.NOWKT("-1"))
                        return;
                    selected_ARTID = ((IWkHolder<string[]>)tag).Value[0];
                    // A single tap selects and confirms at once; the page itself adds no OK
                    // button.
                    OnOk(sender, args);
                }
            }
        }

        /// <summary>
        /// Returns the full article table for the current context, ordered by name and then id,
        /// with columns ARTIKEL_ID and ARTIKEL_BEZ.
        /// </summary>
        WkDataTable InsertList()
        {
            // Sprache ermitteln
            string strSprache = WkSessionData.Instance.INI_Layout.GetString("Allgemein", "Language", CWKLNG.STANDARD);

            string sqlArtikelStatement;
            using (CDbCursorSql artikelCursor = new CDbCursorSql())
            {
                // ARTIKEL_BEZ is the translated name from Sprachen (table id 100, the configured
                // language, number equal to the article id), or ARTIKEL_NAME_1 when no translation
                // exists, followed by a line break and the id; for article 130 named Box it reads
                // Box, line break, 130, so a search can match either name or id.
                sqlArtikelStatement =
                    PrabordDB.CWKLNG.NOWKT("SELECT ARTIKEL_ID, COALESCE(") +
                    PrabordDB.CWKLNG.NOWKT("(SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=100 AND SPR_SPRACHE='") + (strSprache ?? "").Replace("'", "''") +
                    PrabordDB.CWKLNG.NOWKT("' AND SPR_NUMMER = ARTIKEL_ID), ARTIKEL_NAME_1)" +
                    CWkDbConnection.CONCAT + CWKLNG.NOWKT(" '\n' ") + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" ARTIKEL_ID AS ARTIKEL_BEZ FROM Artikel"));
                if (m_eKontext != KontextArtikelAuswahl.eOhneFilter)
                {
                    if (m_eKontext == KontextArtikelAuswahl.eBTArtikel)
                    {
                        // Excludes every article whose id begins with the character 6.
                        sqlArtikelStatement += CWKLNG.NOWKT(" WHERE SUBSTR(ARTIKEL_ID, 1, 1) <> '6'");
                    }
                    else if (m_eKontext == KontextArtikelAuswahl.eBTUmladen)
                    {
                        if (string.IsNullOrEmpty(m_strBTArtikelNr))
                        {
                            // Without a given article number, all eight listed ids are offered.
                            sqlArtikelStatement += CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (130, 160, 470, 481, 482, 210, 220, 486)");
                        }
                        else
                        {
                            string strWhere = "";
                            // Each known number maps to its own id list; for example, 160 offers
                            // 100, 130 and 160. Any other number leaves strWhere empty, so all
                            // articles are listed.
                            if(m_strBTArtikelNr == "130")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (100, 130)");
                            }
                            else if (m_strBTArtikelNr == "160")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (100, 130, 160)");
                            }
                            else if (m_strBTArtikelNr == "470")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (470, 486)");
                            }
                            else if (m_strBTArtikelNr == "481")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (470, 481, 486)");
                            }
                            else if (m_strBTArtikelNr == "482")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (470, 481, 482, 486)");
                            }
                            else if (m_strBTArtikelNr == "210")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (200, 210)");
                            }
                            else if (m_strBTArtikelNr == "220")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (200, 220)");
                            }
                            else if(m_strBTArtikelNr == "486")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (486)");
                            }
                            sqlArtikelStatement += strWhere;
                        }
                    }
                    else if (m_eKontext == KontextArtikelAuswahl.eBTSpuelen)
                    {
                        if (string.IsNullOrEmpty(m_strBTArtikelNr))
                        {
                            sqlArtikelStatement += CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (470, 486, 481, 482)");
                        }
                        else
                        {
                            string strWhere = "";
                            // As above: 481 and 482 share one list, and a number not handled here
                            // adds no WHERE clause, so all articles are offered.
                            if (m_strBTArtikelNr == "470")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (100, 130, 160, 486)");
                            }
                            else if (m_strBTArtikelNr == "486")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (100, 130, 160)");
                            }
                            else if (m_strBTArtikelNr == "481" || m_strBTArtikelNr == "482")
                            {
                                strWhere = CWKLNG.NOWKT(" WHERE ARTIKEL_ID IN (100, 130, 160, 470, 486)");
                            }
                            sqlArtikelStatement += strWhere;
                        }
                    }
                }
                // Sorting by name and then by id keeps the order fixed for articles with equal
                // names.
                sqlArtikelStatement += CWKLNG.NOWKT(" ORDER BY ARTIKEL_NAME_1 ASC, ARTIKEL_ID ASC");
                
                artikelCursor.Open(sqlArtikelStatement);

                // The table is built before the using block disposes the cursor.
                return artikelCursor.ToDataTable();
            }
        }

        /// <summary>
        /// Runs on every change of the filter text and then does one of three things: reopens the
        /// page, takes over a barcode result, or filters the stored article table.
        /// </summary>
        private void OnSearchTextChanged(object sender, System.EventArgs args)
        {
            IWkTextWatcher watcher = (IWkTextWatcher)sender;
            
            // Intellisearch (undo Barcodesuche) Ein Zeichen hinzugefügt ?

            if (!String.IsNullOrEmpty(m_StrTextWatcherBuffer) && String.IsNullOrEmpty(watcher.s))
            {
                // Anzeige zurückholen
                RefreshDialog(); // neue Suche, aufsetzen
                // Reached when the box is cleared after a barcode result; the reopened page starts
                // again with the unfiltered list.
                return;
            }

            // im ArtikelID-Feld kann eine komplette ArtikelBezeichnung stehen (Barcode gelesen)
            string sqlArtikelStatement = null;
            string sqlTourBezeichnung = null;
            // ProcessInput gets the raw text and two null strings; a non-empty result is written
            // back into the filter box and kept in m_StrTextWatcherBuffer, and this call ends
            // without filtering.
            string strResult = WkBarcode.ProcessInput(watcher.s, sqlArtikelStatement, sqlTourBezeichnung);
            if (!string.IsNullOrEmpty(strResult))
            {
                m_StrTextWatcherBuffer = strResult; // Leer-Runs überbrücken
                ((IWkHasText)GetElement("IDC_ARTIKEL_FILTER")).Text = m_StrTextWatcherBuffer;
                m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                return;
            }

            // Intellisearch !
            if (m_OriginalData == null)
                return;
            int iCountOnline = 0;
            // Clone copies only the table structure, so searchResult starts empty and receives
            // just the matching rows.
            WkDataTable searchResult = (WkDataTable)m_OriginalData.Clone();
            // The search is a substring match on ARTIKEL_BEZ with single quotes doubled; typing 13
            // matches every article whose name or id contains 13.
            DataRow[] trows = m_OriginalData.Select("ARTIKEL_BEZ LIKE '%" + (watcher.s ?? "").Replace("'", "''") + "%'");
            searchResult.ImportRowsUnique(trows, "ARTIKEL_ID");
            // When nothing matches, a single placeholder row with id -1 and a message is shown,
            // which OnClickTable ignores when tapped.
            if (iCountOnline + trows.Length == 0)
                searchResult.Rows.Add("-1", LNG.DE(CWKLNG.WKT_(73132)));
            m_ActualData.SetData(searchResult.Rows[0]);
            // The adapter is notified and the view redrawn so the list shows the new rows.
            m_ListAdapter.NotifyDataSetHasChanged();
            m_ListView.InvalidateThis();
        }

        /// <summary>
        /// Hides the soft keyboard, then reports Cancel to the registered handler; without a
        /// handler it shows an error and returns to the parent page.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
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
        /// Reopens the page as a new instance with the same parent, article number and context, and
        /// passes on the current handler, so the caller still gets the result from the fresh page.
        /// </summary>
        public override void RefreshDialog()
        {
            IWkModalDlgEventHandler refreshEvent = m_ModalEvent;
            ShowDialog(((PageBase.CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_strBTArtikelNr, m_eKontext).DoModalNotBlocking(refreshEvent);
        }

        /// <summary>
        /// Without a selected article an error is shown and the page stays open. Otherwise Ok goes
        /// to the handler; without a handler an error is shown and control returns to the parent.
        /// </summary>
        void OnOk(object sender, EventArgs args)
        {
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
        /// Forwards the interface call to the page's own ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
