using Interfaces;
using System;
using System.Data;
using System.Text;
using JalreRio;
using PageBase;

/**
  \ingroup BusinessLogik
*/
namespace BusinessLogik
{
    /// <summary>
    /// Dialog für Standortzuordnung
    /// </summary>
    public class CStandortAuswahl : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Modaler Event Handler für ModalDialog
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Datenbankschnittstelle. Auf m_DbSql.Close() achten!
        /// </summary>
        private CDbCursorSql m_DbSql;

        /// <summary>
        /// Schnittstelle zur Grafik
        /// </summary>
        private IWkListAdapter<DataRow> m_ListAdapter;

        /// <summary>
        /// Schnittstelle zur Grafik
        /// </summary>
        private IWkGrafikElement m_ListView;

        /// <summary>
        /// Originaldaten
        /// </summary>
        private WkDataTable m_OriginalData;

        /// <summary>
        /// Angezeigte Daten
        /// </summary>
        private WkArray<DataRow> m_ActualData;

        /// <summary>
        /// ausgewählte Standortnummer
        /// </summary>
        private string m_StandortNr;

        /// <summary>
        /// ausgewählte Standortbezeichnung
        /// </summary>
        private string m_StandortBez;

        /// <summary>
        /// ausgewählter Standorttyp
        /// </summary>
        private string m_StandortTyp;


        /// <summary>
        /// Dialog "Standortauswahl" erzeugen.
        /// </summary>
        /// <param name="grafikAdapter">Grafikadapter</param>
        /// <param name="parent">Vorgänger-Dialog</param>
        /// <returns>Dialog</returns>
        public static CStandortAuswahl ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CStandortAuswahl(grafikAdapter, parent);
        }

        /// <summary>
        /// Dialog anzeigen und modal zum Aufrufer zurück
        /// </summary>
        /// <param name="weiter">Antwortmöglichkeiten</param>
        /// <returns>Dialog</returns>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="grafikAdapter">Grafik-Adapter</param>
        /// <param name="parent">Vorgänger-Dialog</param>
        public CStandortAuswahl(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(80, grafikAdapter, parent, /*isPopup*/ false)
        {
            this.InitializePage();
        }

        /// <summary>
        /// Aktionsleiste mit OK-Schaltfläche anlegen.
        /// </summary>
        /// <param name="dlgtitel">Titel des Dialogs</param>
        /// <summary>
        /// The search field IDC_SUCHE filtering the list of locations from Stellplatz; a row's
        /// tag is its number and type separated by a tab, as OnClickListItem reads it.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(this.OnOk), true);
            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddEditBox(CWKLNG.NOWKT("IDC_SUCHE"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(null, OnSearchTextChanged));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            m_DbSql = new CDbCursorSql();
            m_DbSql.Open(CWKLNG.NOWKT("SELECT DISTINCT STP_STANDORT_NR ") + WkDbInterface.CWkDbConnection.CONCAT + CWKLNG.NOWKT(" char(9) ") + WkDbInterface.CWkDbConnection.CONCAT
                + CWKLNG.NOWKT(" STP_STANDORT_TYP AS PKEY, STP_STANDORT_BEZ AS STANDORT FROM Stellplatz ORDER BY STP_STANDORT_BEZ"));
            m_OriginalData = m_DbSql.ToDataTable();
            m_ActualData = new WkArray<DataRow>();
            if (m_OriginalData.Rows.Count > 0)
                m_ActualData.SetData(m_OriginalData.Rows[0]);
            else
                m_ActualData.SetData(new DataRow[0]);

            m_ListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickListItem), new string[] { CWKLNG.NOWKT("PKEY") });
            m_ListView = AddListView(CWKLNG.NOWKT("IDC_STANDORTE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(string.Empty), m_ListAdapter);

            ResumePageLayout(RootElement);
        }

        public override void SetActionBar(string dlgtitel)
        {
            CreateOkActionBar(dlgtitel, ObdemexBasePage.ObdemexIcons.IDI_OK, this.OnOk).SetActionBar();
        }

        /// <summary>
        /// Standort-Name zurückgeben
        /// </summary>
        /// <param name="standortNr">Standortnummer</param>
        /// <returns>Standortbezeichnung</returns>
        private string GetStandortBez(string standortNr)
        {
            return TourenUtils.GetStandortBez(standortNr);
        }

        /// <summary>
        /// Dialog verlassen. Verbundene Datenstrukturen löschen.
        /// </summary>
        public override void OnDestroy()
        {
            // The cursor is closed on leaving; close errors are swallowed so the dialog can always
            // be left.
            if (m_DbSql != null)
            {
                try
                {
                    m_DbSql.Close();
                }
                catch
                {
                }
            }
            EventLog(LNG.DE("Verlasse Dialog {0}", this.GetType().ToString()));
        }

        /// <summary>
        /// Sonderzeichen für einen LIKE-Ausdruck maskieren.
        /// </summary>
        /// <param name="value">Suchtext</param>
        /// <returns>maskierter Suchtext</returns>
        private static string EscapeLikeValue(string value)
        {
            // Wildcards '*' and '%' and the brackets are wrapped in brackets to match literally; a
            // quote is doubled so it cannot end the filter string, e.g. "A%'" becomes "A[%]''".
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    sb.Append("''");
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Suchtext hat sich geändert.
        /// </summary>
        /// <param name="sender">Text-Watcher</param>
        /// <param name="args">unused</param>
        private void OnSearchTextChanged(Object sender, EventArgs args)
        {
            IWkTextWatcher watcher = (IWkTextWatcher)sender;
            string s = watcher.s;
            // A trailing carriage return means the driver pressed enter; only the keyboard is
            // hidden and the list stays as it is.
            if (s.EndsWith(CWKLNG.CR))
            {
                m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                return;
            }
            if (m_OriginalData == null) return;
            int start = watcher.start;
            int before = watcher.before;
            int count = watcher.count;
            int row = 0;

            // neue Tabelle mit gefundenen Sätzen
            WkDataTable DTstandort = (WkDataTable)m_OriginalData.Clone();

            // Standort von vorn
            DataRow[] RowsFound = m_OriginalData.Select("STANDORT LIKE '" + EscapeLikeValue(s) + "%'");

            // wenn nichts, dann Standort an jeder Stelle
            if (RowsFound.Length == 0)
            {
                RowsFound = m_OriginalData.Select("STANDORT LIKE '%" + EscapeLikeValue(s) + "%'");
            }
            // Nach PKEY Indizieren
            DTstandort.ImportRowsUnique(RowsFound, "PKEY");

            if (row + RowsFound.Length == 0)
            {
                // A placeholder row with key "-1" keeps the list non-empty when nothing matches.
                DTstandort.Rows.Add(new object[] { "-1", LNG.DE("Keine Daten gefunden.") });//Nix gefunden
            }

            m_ActualData.SetData(DTstandort.Rows[0]);
            m_ListAdapter.NotifyDataSetHasChanged();
            m_ListView.InvalidateThis();
        }

        /// <summary>
        /// Ein Eintrag aus der Liste ausgewählt.
        /// </summary>
        /// <param name="sender">ausgewählter Eintrag</param>
        /// <param name="e">unused</param>
        public void OnClickListItem(Object sender, EventArgs e)
        {
            if (sender is IWkHasTag)
            {
                Object tag = ((IWkHasTag)sender).GetTag();
                if (tag != null)
                {
                    try
                    {
                        String[] sarrWert = ((IWkHolder<String[]>)tag).Value;                                   //gesendeten Wert auslesen.
                        // The tag holds number and type separated by a tab; a tag without a tab
                        // throws and the click is ignored.
                        String[] sarrWert2 = sarrWert[0].Split('\t');    
                        m_StandortNr = sarrWert2[0];                                                       
                        m_StandortTyp = sarrWert2[1];                                                       
                        m_StandortBez = TourenUtils.GetStandortBez(m_StandortNr, m_StandortTyp);

                        /** Ergebnisstruktur füllen, wie rückgabewert zurückgegeben werden soll. */
                        WkModalDlgResult mdlgResult = new WkModalDlgResult(WkModalDlgResult.OK);
                        // The selection returns number and name; OnOk instead reports Cancel and
                        // its result object is not passed on.
                        mdlgResult.Value = new string[] { m_StandortNr, m_StandortBez };
                        m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                        // Called without a null check; a missing handler throws and is swallowed,
                        // leaving the dialog open.
                        m_ModalEvent(this, mdlgResult);
                        Dispose();
                    }
                    catch (Exception ec)
                    {
                        ec.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// OK
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        public void OnOk(Object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            WkModalDlgResult mdlgResult = new WkModalDlgResult(WkModalDlgResult.OK);
            mdlgResult.Value = new string[] { m_StandortNr };
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Unerwarteter Aufruf von {0}", GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        /// <summary>
        /// Zurück zum Parent-Dialog
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="args">unused</param>
        public override void OnCancel(Object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Unerwarteter Aufruf von {0}", GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        /// <summary>
        /// Left empty on purpose: the message box closes by itself within three seconds.
        /// </summary>
        public void OnMessageBoxAbort(Object sender, EventArgs e)
        {
            // Event wird nicht behandelt, MsgBox max 3 Sekunden sichtbar
            // wenn aktive Tour, dann kommt später aktuellere Message
        }
    }
}
