/*
 * Presents a modal tank picker. InitializePage loads the tanks of the Tank table through
 * InsertList, whose query is chosen by the context number, into a list view. The filter box
 * narrows that list through OnSearchTextChanged, and an entry wrapped in the start and end markers
 * looks up a tank number directly. A result goes back only through the handler stored by
 * DoModalNotBlocking, so callers chain it right after ShowDialog. Clearing the filter builds a
 * fresh instance through RefreshDialog, which hands the same handler on.
 */
using System;
using System.Text;
using System.Linq;
using Interfaces;
using WkDbInterface;
using JalreRio;

using PageBase;



namespace BusinessLogik
{
    public class CAuswahlTank : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Building the page runs InitializePage in the constructor; the caller still has to call
        /// DoModalNotBlocking on the returned instance to receive a result.
        /// </summary>
        public static CAuswahlTank ShowDialog( IWkGrafik grafikAdapter, IWkBasicDialog parent, Int32 iKontext)
        {
            return new CAuswahlTank(grafikAdapter, parent, iKontext);
        }

        /// <summary>
        /// Set only in OnClickTable; OnOk refuses to finish while it is null or empty.
        /// </summary>
        public string m_strSelectedTankNr { get; private set; }
        /// <summary>
        /// Picks the WHERE clause and display columns in InsertList, and is passed on by
        /// RefreshDialog so the rebuilt dialog shows the same set of tanks.
        /// </summary>
        Int32 m_iKontext;
        // Dient zum Weiterleiten des Ergebnisses
        IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Returns this for chaining. Without a handler, OnOk and OnCancel show an error and return
        /// to the parent instead of reporting a result.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CAuswahlTank(IWkGrafik grafikAdapter, IWkBasicDialog parent, Int32 iKontext)
            : base((Int32)CURRENT_TABLET_DIALOG.TABLET__DIALOG__AUSWAHL_TANK,
                grafikAdapter, parent, false)
        {
            // Must be set before InitializePage, because InsertList reads it while the page is
            // built.
            m_iKontext = iKontext;
            InitializePage();
        }



        /// <summary>
        /// Static, so the last highlighted row outlives this instance and survives RefreshDialog,
        /// which builds a new dialog; it is only ever reset by the next click.
        /// </summary>
        /// <summary>
        /// The search field IDC_TANK_FILTER (filters or takes a scanned tank number) above the tank
        /// list of the context; a tapped row picks the tank.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel("");
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);

            // Every text change in this box, typed or scanned, goes to OnSearchTextChanged.
            AddEditBox(CWKLNG.NOWKT("IDC_TANK_FILTER"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(m_NoOpEventHandler, OnSearchTextChanged));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // Kept unfiltered as the source for every later filter pass; only m_ActualData is
            // replaced.
            m_OriginalData = InsertList();
            m_ActualData = new JalreRio.WkArray<System.Data.DataRow>();
            // The row count check avoids indexing Rows[0] on an empty result, which would throw.
            if (m_OriginalData.Rows.Count > 0)
                m_ActualData.SetData(m_OriginalData.Rows[0]);
            else
                m_ActualData.SetData(new System.Data.DataRow[0]);
            // Taps on a list row are delivered to OnClickTable with the row wrapper as sender.
            m_TankListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickTable), new string[] { CWKLNG.NOWKT("TK_ID") });
            m_TankListView = AddListView(CWKLNG.NOWKT("IDC_TANK_LISTE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("")), m_TankListAdapter);

            ResumePageLayout(RootElement);
        }

        static IWkTableRowWrapper m_CurrentRow;
        private void OnClickTable(Object sender, EventArgs args)
        {
            // Senders that are not table rows are ignored.
            if (sender is IWkTableRowWrapper)
            {
                // Da mehrere Datenzeilen gleichzeitig angezeigt werden,
                // ist es wichtig, die jeweils zuletzt selektierte Zeile zu
                // deeselektieren!
                if (m_CurrentRow != null)
                {
                    ((IWkHasBgColor)m_CurrentRow).SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
                }

                // Remembered so the next tap can reset this row to white; no highlight colour is
                // set on it here.
                m_CurrentRow = (IWkTableRowWrapper)sender;
                Object o = ((IWkHasTag)sender).GetTag();
                // A row without a tag does nothing and the dialog stays open.
                if (o != null)
                {
                    // String Array bestehend aus Tank Id und TankNr
                    String[] kategorie = ((IWkHolder<String[]>)o).Value;
                    // The tag holds { TK_ID, ... }, so index 0 is the tank id, not TK_TANKNR,
                    // despite the field name. A "no match" placeholder row carries "-1" here and
                    // is not a selection.
                    if (kategorie[0] == CWKLNG.NOWKT("-1"))
                    {
                        return;
                    }
                    m_strSelectedTankNr = kategorie[0];
                    // OnOk does the handler check, reports Ok and disposes the page.
                    OnOk(sender, args);

                }
            }



        }

        JalreRio.WkArray<System.Data.DataRow> m_ActualData;
        Interfaces.IWkListAdapter<System.Data.DataRow> m_TankListAdapter;
        Interfaces.IWkGrafikElement m_TankListView;
        private JalreRio.WkDataTable m_OriginalData;
        /// <summary>
        /// Builds one SELECT whose concatenated fields, joined with CWkDbConnection.CONCAT and
        /// '\n', form the TK_ANZEIGE column that both the list and the filter use. For context 4,
        /// for example: TK_ID, then TK_NAME, street, place, area and TK_TANKNR, plus the bracketed
        /// type label, FROM Tank WHERE TK_KDART &lt;&gt; 'Q'. Every context ends sorted by
        /// TK_KDART, then TK_NAME.
        /// </summary>
        private WkDataTable InsertList()
        {
            CDbCursorSql cderSql = new CDbCursorSql();
            //Zu Anzeige
            String sSQLSTring ="";

            // Contexts 5, 6 and 7 show the customer number and name separated by " / "; all others
            // start with the name alone.
            if (m_iKontext == 5 || m_iKontext == 6 || m_iKontext == 7)
            {
                sSQLSTring = PrabordDB.CWKLNG.NOWKT("SELECT TK_ID, TK_KDNR ");
                sSQLSTring += CWkDbConnection.CONCAT + CWKLNG.NOWKT("' / '") + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" TK_NAME");
            }
            else
            {
                sSQLSTring = PrabordDB.CWKLNG.NOWKT("SELECT TK_ID, TK_NAME ");
            }
            sSQLSTring += CWkDbConnection.CONCAT + CWKLNG.NOWKT("'\n'") + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" TK_STRASSE ");
            sSQLSTring += CWkDbConnection.CONCAT + CWKLNG.NOWKT("'\n'") + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" TK_ORT ");
            sSQLSTring += CWkDbConnection.CONCAT + CWKLNG.NOWKT("'\n'") + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" TK_GEBIET");

            //Die TankNr auch bei der 3. und 4. Stammdaten-Abfrage
            if (m_iKontext == 3 || m_iKontext == 4)
            {
                sSQLSTring += CWKLNG.NOWKT(" ") + CWkDbConnection.CONCAT + CWKLNG.NOWKT("'\n'") + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" TK_TANKNR");
            }

            //Quelllenanzeige
            if ( m_iKontext == 1 )
            {
                sSQLSTring += PrabordDB.CWKLNG.NOWKT(" AS TK_ANZEIGE FROM Tank WHERE TK_KDART = 'Q'");
            }
            //Zugriff auf gültige Tanks
            else if ( m_iKontext == 2 )
            {
                // Translated text that is written into the SQL as a quoted literal after the
                // capacity.
                String kontext2String = LNG.DE(CWKLNG.WKT_(5814), new object[] { });

                sSQLSTring += CWkDbConnection.CONCAT + CWKLNG.NOWKT("'\n'") + CWkDbConnection.CONCAT;
                // Context 2 adds product number and capacity as two more lines.
                sSQLSTring += PrabordDB.CWKLNG.NOWKT(" TK_PRODUKT_NR " + CWkDbConnection.CONCAT + CWKLNG.NOWKT("'\n'") + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" TK_KAPAZITAET") + CWkDbConnection.CONCAT + CWKLNG.NOWKT("' ") + kontext2String + CWKLNG.NOWKT("'"));

                sSQLSTring += PrabordDB.CWKLNG.NOWKT(" AS TK_ANZEIGE FROM Tank WHERE TK_KDART <> 'Q' AND TK_GUELTIG_BIS >= " + CWkDbConnection.DATETIME_NOW);
            }
            // Stammdatenabfragen (Listen)
            else if (m_iKontext == 3 || m_iKontext == 4)
            {
                sSQLSTring += CWkDbConnection.CONCAT;

                // Appends one bracketed label for source tanks (TK_KDART 'Q') and another for
                // every other tank; context 3 lists all tanks, context 4 drops sources.
                string sAnzeige = string.Format(PrabordDB.CWKLNG.NOWKT(" (CASE WHEN TK_KDART = 'Q' THEN '   ({0})' ELSE '   ({1})' END) "),
                    CWKLNG.WKT_(20483), CWKLNG.WKT_(5815));

                sSQLSTring += sAnzeige;

                sSQLSTring += PrabordDB.CWKLNG.NOWKT(" AS TK_ANZEIGE FROM Tank");
                if (m_iKontext == 4)
                {
                    sSQLSTring += PrabordDB.CWKLNG.NOWKT("  WHERE TK_KDART <> 'Q'");
                }
            }
            //Zugriff auf gültige Tank Vertragstanks
            else if ( m_iKontext == 5 || m_iKontext == 7)
            {
                sSQLSTring += PrabordDB.CWKLNG.NOWKT(" AS TK_ANZEIGE FROM Tank WHERE (TK_KDART = 'V' OR TK_KDART = 'L') AND TK_GUELTIG_BIS >= " + CWkDbConnection.DATETIME_NOW);
            }
            //Zugriff auf gültige Vertragstanks
            else if ( m_iKontext == 6 )
            {
                sSQLSTring += PrabordDB.CWKLNG.NOWKT(" AS TK_ANZEIGE FROM Tank WHERE TK_KDART = 'V' AND TK_GUELTIG_BIS >= " + CWkDbConnection.DATETIME_NOW);
            }

            // Sortierung nach Namen
            sSQLSTring += PrabordDB.CWKLNG.NOWKT(" ORDER BY TK_KDART, TK_NAME ASC");

            cderSql.Open(sSQLSTring);

            // The resulting table holds the columns TK_ID and TK_ANZEIGE, in query order.
            return cderSql.ToDataTable();
        }

        #region Suchfilter

        /// <summary>
        /// Liste nach Tank Name filtern
        /// </summary>
        String m_StrTextWatcherBuffer;
        /// <summary>
        /// Handles, in this order: a cleared field (full reload), a trailing CR (hide the keyboard
        /// only), a complete marker-wrapped tank number (direct lookup), an entry that is only
        /// opened with the start marker (wait for more input), and everything else as a substring
        /// filter.
        /// </summary>
        private void OnSearchTextChanged(Object sender, EventArgs args)
        {
            IWkTextWatcher watcher = (IWkTextWatcher)sender;

            // Zurück zur vollständigen Liste
            if (!String.IsNullOrEmpty(m_StrTextWatcherBuffer) && String.IsNullOrEmpty(watcher.s))
            {
                // Rebuilding the dialog is the way back to the unfiltered list; this instance does
                // not restore m_ActualData itself.
                RefreshDialog();
                return;
            }

            m_StrTextWatcherBuffer = watcher.s;
            // Falls der String mit einem CR endet, die Tastatur ausblenden.
            if (m_StrTextWatcherBuffer.EndsWith(CWKLNG.CR))
            {
                m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                return;
            }
            // Falls der String mit "'" endet, direkte Auswahl des Tanks gemäß der
            // eingetragenen Tanknummer
            else if (m_StrTextWatcherBuffer.EndsWith(CWKLNG.BEB))
            {
                IWkHasText eTextObj = (IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TANK_FILTER"));

                if (m_StrTextWatcherBuffer.StartsWith(CWKLNG.BEE))
                {
                    try
                    {
                        m_GrafikAdapter.GetKbdManager().HideSoftKbd();

                        // Die Tanknummer herausholen
                        String tankNr = StringUtils.Substring(m_StrTextWatcherBuffer, 1, m_StrTextWatcherBuffer.Length - 2);

                        // Den Tank auslesen
                        CDbCursorSql tankusCursor = new CDbCursorSql();
                        // Single quotes in the number are doubled so the value stays inside the
                        // SQL literal.
                        tankusCursor.SQLQuery(String.Format(PrabordDB.CWKLNG.NOWKT("SELECT TK_NAME FROM Tank WHERE TK_TANKNR='{0}'"), tankNr.Replace("'", "''")));

                        // Hatten wir überhaupt nichts gefunden?
                        if (!tankusCursor.MoveFirst())
                        {
                            // When no tank is found, the bare number is put back into the field
                            // without the markers.
                            eTextObj.Text = tankNr;
                            return;
                        }

                        String tankName = tankusCursor.GetString(CWKLNG.NOWKT("TK_NAME"));

                        tankusCursor.Close();

                        WkModalDlgResult wkModalDlgResult = new WkModalDlgResult(WkModalDlgResult.OK);
                        // Unlike the tap path, this result carries the tank name and number in
                        // Value.
                        wkModalDlgResult.Value = new String[] { tankName, tankNr };

                        // Wir reichen die Daten weiter und schließen unser Dialog.
                        m_ModalEvent.Invoke(this, wkModalDlgResult);
                        Dispose();
                    }
                    catch (Exception)
                    {

                    }
                    return;
                }
            }
            else if (m_StrTextWatcherBuffer.StartsWith(CWKLNG.BEE)) // Zu viele Hochkommas?
            {
                // Text with only the start marker is treated as a scan still in progress, so no
                // filtering happens yet.
                return;
            }

            if (null == m_OriginalData)
            {
                return;
            }

            // ignore the '
            if (m_StrTextWatcherBuffer.StartsWith(CWKLNG.BEE))
            {
                m_StrTextWatcherBuffer = StringUtils.Substring(m_StrTextWatcherBuffer, 1);
            }

            // Clone copies only the column layout, so filteredData starts empty with the same
            // TK_ID and TK_ANZEIGE columns.
            var filteredData = (WkDataTable)m_OriginalData.Clone();
            // Substring match anywhere in TK_ANZEIGE; quotes in the typed text are doubled for the
            // filter expression.
            var resultDataRows = m_OriginalData.Select(CWKLNG.NOWKT("TK_ANZEIGE LIKE '%") + m_StrTextWatcherBuffer.Replace("'", "''") + CWKLNG.NOWKT("%'"));
            if (resultDataRows.Length == 0)
            {
                // The placeholder row carries "-1" as TK_ID, which OnClickTable ignores, plus a
                // message in TK_ANZEIGE.
                filteredData.Rows.Add(CWKLNG.NOWKT("-1"), LNG.DE(CWKLNG.WKT_(73132), new object[] { }));
            }
            else
            {
                filteredData.ImportRows(resultDataRows);
            }

            // The placeholder guarantees at least one row, so Rows[0] cannot fail here.
            this.m_ActualData.SetData(filteredData.Rows[0]);
            this.m_TankListAdapter.NotifyDataSetHasChanged();
            this.m_TankListView.InvalidateThis();
        }

        #endregion

        /// <summary>
        /// Dialog zurückweisen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void OnCancel(Object sender, EventArgs args)
        {
            // Both paths dispose the page; the handler, when present, receives Cancel without a
            // value.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (null == m_ModalEvent)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), new Object[] { GetType().Name }));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        public override void RefreshDialog()
        {
            // Weiterleitungsinfo abspeichern
            IWkModalDlgEventHandler modalDlgEventHandler = m_ModalEvent;

            // Den Dialog wieder anzeigen...
            CAuswahlTank auswahlTank = CAuswahlTank.ShowDialog(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_iKontext);
            auswahlTank.DoModalNotBlocking(modalDlgEventHandler);
        }

        void OnOk(Object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Guards against OnOk being reached before any row was tapped.
            if (String.IsNullOrEmpty(m_strSelectedTankNr))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77867), new object[] { }));
                return;
            }
            if (null == m_ModalEvent)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), new Object[] { GetType().Name }));
                ReturnToParent(false);
            }
            else
            {
                // The Ok result carries no tank value; the selection is left in
                // m_strSelectedTankNr.
                m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }


        /// <summary>
        /// Explicit interface implementation that forwards to the base page's ReturnToParent.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(Boolean refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
