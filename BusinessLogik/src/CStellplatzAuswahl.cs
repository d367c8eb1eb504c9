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
    /// Dialog für Stellplatzauswahl.
    /// </summary>
    public class CStellplatzAuswahl : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Modaler Event Handler für ModalDialog
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Datenbankschnittstelle. Auf m_DbSql.Close() achten!
        /// </summary>
        private CDbCursorSql m_DbSql;

        private string m_StandortNr;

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
        /// ausgewählte Stellplatznummer
        /// </summary>
        private string m_StellplatzNr;


        /// <summary>
        /// Dialog "Stellplatzauswahl" erzeugen.
        /// </summary>
        /// <param name="grafikAdapter">Grafikadapter</param>
        /// <param name="parent">Vorgänger-Dialog</param>
        /// <param name="standortNr">Standort-Nr</param>
        /// <returns>Dialog</returns>
        public static CStellplatzAuswahl ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string standortNr)
        {
            return new CStellplatzAuswahl(grafikAdapter, parent, standortNr);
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
        /// <param name="standortNr">Standort-Nr</param>
        public CStellplatzAuswahl(IWkGrafik grafikAdapter, IWkBasicDialog parent, string standortNr)
            : base(81, grafikAdapter, parent, /*isPopup*/ false)
        {
            // The bay list is tied to this location number.
            m_StandortNr = standortNr;
            this.InitializePage();
        }

        /// <summary>
        /// Aktionsleiste mit OK-Schaltfläche anlegen.
        /// </summary>
        /// <param name="dlgtitel">Titel des Dialogs</param>
        /// <summary>
        /// The search field IDC_SUCHE filtering the list of parking places of the chosen
        /// location; a row's tag is its STP_ID, as OnClickListItem reads it.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(TourenUtils.GetStandortBez(m_StandortNr));
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(this.OnOk), true);
            SetHeader();

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddEditBox(CWKLNG.NOWKT("IDC_SUCHE"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(null, OnSearchTextChanged));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            m_DbSql = new CDbCursorSql();
            m_DbSql.Open(CWKLNG.NOWKT("SELECT STP_ID, STP_ID AS STP_STELLPLATZ, STP_STANDORT_NR FROM Stellplatz ORDER BY STP_ID"));
            WkDataTable alle = m_DbSql.ToDataTable();
            m_OriginalData = (WkDataTable)alle.Clone();
            foreach (DataRow row in alle.Rows)
            {
                if (row[CWKLNG.NOWKT("STP_STANDORT_NR")].ToString() == m_StandortNr)
                    m_OriginalData.ImportRow(row);
            }
            m_ActualData = new WkArray<DataRow>();
            if (m_OriginalData.Rows.Count > 0)
                m_ActualData.SetData(m_OriginalData.Rows[0]);
            else
                m_ActualData.SetData(new DataRow[0]);

            m_ListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickListItem), new string[] { CWKLNG.NOWKT("STP_ID") });
            m_ListView = AddListView(CWKLNG.NOWKT("IDC_STELLPLAETZE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(string.Empty), m_ListAdapter);

            ResumePageLayout(RootElement);
        }

        public override void SetActionBar(string dlgtitel)
        {
            CreateOkActionBar(dlgtitel, ObdemexBasePage.ObdemexIcons.IDI_OK, this.OnOk).SetActionBar();
        }

        /// <summary>
        /// Dialog verlassen. Verbundene Datenstrukturen löschen.
        /// </summary>
        public override void OnDestroy()
        {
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
            // Enter only hides the keyboard; the filter is not reapplied.
            if (s.EndsWith(CWKLNG.CR))
            {
                m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                return;
            }
            // Until the data is loaded, typing changes nothing.
            if (m_OriginalData == null) return;
            int start = watcher.start;
            int before = watcher.before;
            int count = watcher.count;
            int row = 0;

            // neue Tabelle mit gefundenen Sätzen
            WkDataTable DTstellplatz = (WkDataTable)m_OriginalData.Clone();

            // Stellplatz von vorn
            DataRow[] RowsFound = m_OriginalData.Select("STP_STELLPLATZ LIKE '" + EscapeLikeValue(s) + "%'");

            // wenn nichts, dann Stellplatz an jeder Stelle
            if (RowsFound.Length == 0)
            {
                RowsFound = m_OriginalData.Select("STP_STELLPLATZ LIKE '%" + EscapeLikeValue(s) + "%'");
            }
            // Nach STP_ID Indizieren
            DTstellplatz.ImportRowsUnique(RowsFound, "STP_ID");

            if (row + RowsFound.Length == 0)
            {
                // A placeholder row with id "-1" keeps the list non-empty when nothing matches.
                DTstellplatz.Rows.Add(new object[] { "-1", LNG.DE("Keine Daten gefunden.") });//Nix gefunden
            }

            m_ActualData.SetData(DTstellplatz.Rows[0]);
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
                        // Only the first tag value, the bay number, is returned to the caller.
                        m_StellplatzNr = sarrWert[0];                                                       

                        /** Ergebnisstruktur füllen, wie rückgabewert zurückgegeben werden soll. */
                        WkModalDlgResult mdlgResult = new WkModalDlgResult(WkModalDlgResult.OK);
                        mdlgResult.Value = new string[] { m_StellplatzNr };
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
            WkModalDlgResult mdlgResult = new WkModalDlgResult(WkModalDlgResult.OK);
            mdlgResult.Value = new string[] { m_StellplatzNr};
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Unerwarteter Aufruf von {0}", GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, mdlgResult);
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
