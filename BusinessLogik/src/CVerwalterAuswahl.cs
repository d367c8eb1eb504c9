/*
 * Shows a modal, searchable list of Verwalter entries and reports the chosen number and kind. All
 * rows are loaded once into m_OriginalData. Typing in the search box filters a copy into
 * m_ActualData, and the list adapter and view are then told to redraw. Clearing the search text
 * rebuilds the whole page through RefreshDialog, which keeps the same handler. Clicking a row
 * splits its ID into Nummer and Art. The dialog reports OK only when the Artikel table holds
 * type-1 articles for that pair; otherwise it shows information and stays open.
 */
using WkBase;
using System;
using System.Data;
using DialogUtilities;

using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
	public class CVerwalterAuswahl : PrabordBasePage, IWkModalDlg
	{
		public string Nummer { get; private set; }
		public string Art { get; private set; }

        private IWkModalDlgEventHandler m_ModalEvent;

		/// <summary>
		/// Must match the ' :: ' literal concatenated in the query; the Substring after IndexOf
		/// skips its two characters.
		/// </summary>
		readonly string DelimNrArt = CWKLNG.NOWKT("::");

		public static CVerwalterAuswahl ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent) 
		{
            // Passes null as the current number, so a later RefreshDialog also reopens the page
            // with null.
            return new CVerwalterAuswahl(grafikAdapter, parent, null);
		}

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

		CDbCursorSql m_DbSql;
		public CVerwalterAuswahl(IWkGrafik grafikAdapter, IWkBasicDialog parent, string aktuelleNr) : 
			base(65, grafikAdapter, parent, false)
		{
			m_strAktuelleNr = aktuelleNr;
			InitializePage();
		}

		/// <summary>
		/// Search field and the list of managers; each row's key is "number::kind", which
		/// OnClickListItem splits again.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel(string.Empty);
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));

			AddEditBox(CWKLNG.NOWKT("IDC_SUCHE"), CMDEPage.PlaceNotSpecified, EditTextProps(1), string.Empty, new WkEventHandler(null, OnSearchTextChanged));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			m_DbSql = new CDbCursorSql();
			// The database CONCAT operator builds the ID column; for example, number "17" and kind
			// "A" give "17::A".
			m_DbSql.Open(CWKLNG.NOWKT("SELECT VW_KD_NR ") + WkDbInterface.CWkDbConnection.CONCAT + CWKLNG.NOWKT(" '::' ") + WkDbInterface.CWkDbConnection.CONCAT
				+ CWKLNG.NOWKT(" VW_KD_ART AS ID, VW_KD_NAME AS NAME FROM Verwalter ORDER BY VW_KD_NAME"));
			m_OriginalData = m_DbSql.ToDataTable();
			m_ActualData = new WkArray<DataRow>();
			if (m_OriginalData.Rows.Count > 0)
				m_ActualData.SetData(m_OriginalData.Rows[0]);
			else
				m_ActualData.SetData(new DataRow[0]);

			// The adapter shows the ID column and sends row clicks to OnClickListItem.
			m_ListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickListItem), new string[] { CWKLNG.NOWKT("ID") });
			m_ListView = AddListView(CWKLNG.NOWKT("IDC_VERWALTER"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(string.Empty), m_ListAdapter);
			ResumePageLayout(RootElement);
		}

		public override void OnDestroy()
		{
			if(m_DbSql != null)
			{
				// Errors from closing the cursor are swallowed so the destroy log entry is still
				// written.
				try
				{
					m_DbSql.Close();
				}
				catch 
				{
				}
			}
			
			EventLog(LNG.DE(CWKLNG.WKT_(72971), this.GetType().ToString()));
		}

		string m_strAktuelleNr;

		/// <summary>
		/// Builds a fresh page with the same parent and current number and hands it the existing
		/// handler, so the caller still receives the result.
		/// </summary>
		public override void RefreshDialog()
		{
            var modalDlg = this.m_ModalEvent;
            var dialog = new CVerwalterAuswahl(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_strAktuelleNr);
            dialog.DoModalNotBlocking(modalDlg);
        }

		IWkListAdapter<System.Data.DataRow> m_ListAdapter;
		IWkGrafikElement m_ListView;

        WkDataTable m_OriginalData;
        WkArray<DataRow> m_ActualData;

		/// <summary>
		/// Holds the last search text, so a change from non-empty to empty can be recognised.
		/// </summary>
		string m_StrTextWatcherBuffer;
		void OnSearchTextChanged(object sender, EventArgs args)
		{
			IWkTextWatcher sdr = (IWkTextWatcher) sender;

			if(!string.IsNullOrEmpty(m_StrTextWatcherBuffer) && string.IsNullOrEmpty(sdr.s))
			{
				// X-Button press
				RefreshDialog();
				return;
			}
			m_StrTextWatcherBuffer = sdr.s;

			// DataTable.Clone copies only the structure; matching rows are imported below.
			WkDataTable newData = (WkDataTable)m_OriginalData.Clone();
			// For example, the input "ab" produces the filter NAME LIKE '%ab%'.
			DataRow[] rows = m_OriginalData.Select(CWKLNG.NOWKT("NAME LIKE '%") + EscapeLikeValue(m_StrTextWatcherBuffer) + CWKLNG.NOWKT("%'"));
			if(rows.Length == 0)
			{
				// The "-1" placeholder row carries a no-match text; OnClickListItem treats "-1" as
				// no selection.
				newData.Rows.Add(new object[]{ CWKLNG.NOWKT("-1"), LNG.DE(CWKLNG.WKT_(73132)) });
			}
			else
			{
				newData.ImportRowsUnique(rows, CWKLNG.NOWKT("ID"));
			}
			
			m_ActualData.SetData(newData.Rows[0]);

			m_ListAdapter.NotifyDataSetHasChanged();
 
			m_ListView.InvalidateThis();

		}

		/// <summary>
		/// Turns user text into a literal for a DataTable LIKE filter: [, ], * and % are wrapped in
		/// brackets and quotes are doubled. For example, "50%" becomes "50[%]" and "O'K" becomes
		/// "O''K"; null or empty input is returned unchanged.
		/// </summary>
		static string EscapeLikeValue(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;
			var sb = new System.Text.StringBuilder();
			foreach (char ch in value)
			{
				if (ch == '[' || ch == ']' || ch == '*' || ch == '%')
					sb.Append('[').Append(ch).Append(']');
				else if (ch == '\'')
					sb.Append("''");
				else
					sb.Append(ch);
			}
			return sb.ToString();
		}

		static string SqlText(string value)
		{
			// Doubles single quotes so the value can sit inside a quoted SQL literal; null stays
			// null.
			return value == null ? null : value.Replace("'", "''");
		}

		public void OnClickListItem(object sender, EventArgs e)
		{
			if (sender is IWkHasTag)
			{
				object tag = ((IWkHasTag)sender).GetTag();
				if(tag != null)
				{
					//	Item im clicked							
					m_GrafikAdapter.GetKbdManager().HideSoftKbd();
					// Both are reset first, so the placeholder row leaves them empty instead of
					// keeping an earlier choice.
					Nummer = string.Empty;
					Art = string.Empty;

					//Nr::Art::NAME-HTMLENCODED

					string nrArtNameEncoded = ((IWkHolder<string[]>)tag).Value[0];
					if(!string.IsNullOrEmpty(nrArtNameEncoded) && nrArtNameEncoded != CWKLNG.NOWKT("-1"))
					{
						int delimIdx = nrArtNameEncoded.IndexOf(DelimNrArt);
						Nummer = nrArtNameEncoded.Substring(0, delimIdx);
						// For example, "17::A" gives a delimiter index of 2, so Nummer is "17" and
						// Art is "A".
						Art = nrArtNameEncoded.Substring(delimIdx + 2);
					}

					string strSql = string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZAHL FROM Artikel WHERE ARTIKEL_TYP = 1 AND ARTIKEL_VERWALTER_NR ='{0}' AND ARTIKEL_VERWALTER_ART = '{1}'"), SqlText(Nummer), SqlText(Art));

                    using (var	cDboSQL = new CDbCursorSql())
                    {
                        cDboSQL.SQLQuery(strSql);

                        cDboSQL.MoveFirst();

                        int iAnzahl = cDboSQL.GetInt(CWKLNG.NOWKT("ANZAHL"));
                        // With no matching articles, a Firma-dependent message is shown and the
                        // method returns without reporting, so the dialog stays open.
                        if (iAnzahl == 0)
                        {
                            this.ShowInformation(WkSessionData.Instance.INI_Ablauf.GetString(
                                CWKLNG.NOWKT("Allgemein"),
                                CWKLNG.NOWKT("Firma"),
                                CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA") ? CWKLNG.WKT_(100940) : CWKLNG.WKT_(98439));
                            return;
                        }
                    }

					DialogBeenden(sender, e);
				}
			}
		}

		/// <summary>
		/// Reports OK to the handler or falls back to an error and going back; unlike OnCancel, it
		/// does not dispose the page.
		/// </summary>
		public void DialogBeenden(object sender, EventArgs e)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
        }

        public override void OnCancel(object sender, EventArgs args)
        {

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            this.Dispose();
        }

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
