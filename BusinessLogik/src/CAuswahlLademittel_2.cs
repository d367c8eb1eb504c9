/*
 * Lets the user pick a load carrier that has no loaded or unloaded count yet at the current tour
 * position, with an optional pool chooser and a search box. InitializePage runs InsertList once
 * into m_OriginalData and binds the list view to m_ActualData. OnSearchTextChanged then refills
 * m_ActualData from m_OriginalData without querying the database again. Choosing a pool or
 * clearing a scanned filter rebuilds the page through RefreshDialog, which keeps the pool number
 * and the caller's callback. A row click confirms at once through OnOk; the caller then reads
 * selected_LM_ID and PoolNr from the page.
 */
using System;

using Interfaces;
using PageBase;
using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
	public class CAuswahlLademittel_2 : PrabordBasePage, IWkModalDlg
	{
		//##ModelId=46E7A26202B2
		private IWkModalDlgEventHandler m_ModalEvent = null;

		public static CAuswahlLademittel_2 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iTmPoolID)
		{
			return new CAuswahlLademittel_2(grafikAdapter, parent, iTmPoolID);
		}

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		//##ModelId=46E7A26202B0
		private static IWkTableRowWrapper m_CurrentRow = null;

		#region inst vars

		//##ModelId=4752DDF00079
		private WkArray<System.Data.DataRow> m_ActualData;

		/// <summary>
		/// True when GetPools found any pool; it decides whether the pool chooser is shown and
		/// whether InsertList filters by pool account.
		/// </summary>
		private bool m_bPoolsExist;

		//##ModelId=4752DDF0004F
		private IWkListAdapter<System.Data.DataRow> m_LademittelListAdapter;

		//##ModelId=4752DDF0005D
		private IWkGrafikElement m_LademittelListView;

		//##ModelId=4752DDF0006B
		private WkDataTable m_OriginalData;

		//##ModelId=47CE48360000
		private string m_StrTextWatcherBuffer;

		/// <summary>
		/// Holds the LM_ID text of the clicked row, or "-1" for the no-match placeholder row; null
		/// until a row is clicked.
		/// </summary>
		public string selected_LM_ID
		{
			get;
			private set;
		}

		/// <summary>
		/// -1 means that no pool is chosen.
		/// </summary>
		private int m_iTmPoolNr = -1;

		private static int m_iSortType = -1;

		/// <summary>
		/// Selektierter Pool wird zurückgegeben
		/// </summary>
		public int PoolNr
		{ get { return m_iTmPoolNr; } }
		#endregion inst vars

		/// <summary>
		/// Constructor
		/// </summary>
		public CAuswahlLademittel_2(
				IWkGrafik grafikAdapter,
				IWkBasicDialog parent,
				int iTmPoolID)
			: base(EnDialogName.LADEMITTEL_COUNT, grafikAdapter, parent, false)
		{
			m_iTmPoolNr = iTmPoolID;

			InitializePage();
		}

		/// <summary>
		/// The pool chooser (when pools exist), the search field IDC_LADEMITTEL_FILTER and the list
		/// of load carriers not yet counted at this stop.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel("");
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
			AddMenueBarSpace(0.2, 0.1);

			WkDataTable pools = CAuswahlTransportmittelPool.GetPools();
			m_bPoolsExist = pools.Rows.Count > 0;
			if (m_bPoolsExist)
			{
				string strPool = string.Empty;
				foreach (System.Data.DataRow row in pools.Rows)
				{
					// Finds the current pool's name for the chooser label; with no match, e.g.
					// m_iTmPoolNr -1, the label is only CWKLNG.BL.
					if (WkUtil.ToInt(WkUtil.ToString(row[CWKLNG.NOWKT("TMPOOL_NR")])) == m_iTmPoolNr)
						strPool = WkUtil.ToString(row[CWKLNG.NOWKT("TMPOOL_BEZEICHNUNG")]);
				}
				AddChooser(CWKLNG.NOWKT("IDC_TMPOOL"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_POOL),
					strPool + CWKLNG.BL, null, new WkEventHandler(OnSelectPool));
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			}

			AddEditBox(CWKLNG.NOWKT("IDC_LADEMITTEL_FILTER"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(m_NoOpEventHandler, OnSearchTextChanged));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			m_OriginalData = InsertList();
			// The list view is bound to this array so the search can swap its rows in place; with
			// no rows an empty array is set instead of reading Rows[0].
			m_ActualData = new WkArray<System.Data.DataRow>();
			if (m_OriginalData.Rows.Count > 0)
				m_ActualData.SetData(m_OriginalData.Rows[0]);
			else
				m_ActualData.SetData(new System.Data.DataRow[0]);
			m_LademittelListAdapter = m_GrafikAdapter.CreateDataRowAdapter(m_ActualData, new WkEventHandler(OnClickTable), new string[] { CWKLNG.NOWKT("LM_ID") });
			m_LademittelListView = AddListView(CWKLNG.NOWKT("IDC_LADEMITTEL_LISTE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("")), m_LademittelListAdapter);

			ResumePageLayout(RootElement);
		}

		private void OnSelectPool(object sender, EventArgs args)
		{
			CAuswahlTransportmittelPool.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourPosID)
				.DoModalNotBlocking((s, r) =>
				{
					// Cancel returns to this page without rebuilding it, so the pool stays
					// unchanged.
					if (r.Status == WkModalDlgResult.CANCEL)
					{
						((IWkModalDlg)s).ReturnToParent(false);
						return;
					}
					CAuswahlTransportmittelPool page = (CAuswahlTransportmittelPool)s;
					m_iTmPoolNr = page.PoolNr;
					// Rebuilding reruns InsertList with the new pool number in both the movement
					// subquery and the account filter.
					RefreshDialog();
				});
		}

		private void OnClickTable(object sender, EventArgs args)
		{
			if (InstanceIsInvalid)
				return;

			if (sender is IWkTableRowWrapper)
			{
				// Einfärben
				if (m_CurrentRow != null && m_GrafikAdapter != null)
					m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));

				m_CurrentRow = (IWkTableRowWrapper)sender;
				object oTmOrgnr = ((IWkHasTag)sender).GetTag();
				// die ausgewählte nr ermitteln
				if (oTmOrgnr != null)
				{
					selected_LM_ID = ((IWkHolder<string[]>)oTmOrgnr).Value[0];
					// The placeholder row shown when a search has no match carries ID "-1" and
					// cannot be selected.
					if (selected_LM_ID == CWKLNG.NOWKT("-1"))
						return;
					// A valid row click confirms immediately, since this page adds no OK button.
					OnOk(sender, args);
				}
			}
		}

		private WkDataTable InsertList()
		{
			CDbCursorSql cursor = new CDbCursorSql();
			// Only movements with a nonzero loaded or unloaded count exclude a carrier, so a
			// carrier whose two counts are both zero stays in the list.
			string strSelect = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT LMB_LM_ID FROM Lademittelbewegungen WHERE "
				+ "LMB_TOURPOS_ID = '{0}' "
				+ "AND (LMB_ANZ_GELADEN <> 0 OR LMB_ANZ_ENTLADEN <> 0) "),
				(CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''"));
			// The movement subquery is narrowed to the chosen pool only when one is set.
			if (m_iTmPoolNr >= 0)
				strSelect += string.Format(PrabordDB.CWKLNG.NOWKT(" AND LMB_TMPOOL_NR={0}"), m_iTmPoolNr);

			string strQuery;
			// The Firma value in the Allgemein section chooses the label: three values get the
			// ORGNR-based label, any other value the short-name label.
			if (WkSessionData.Instance.INI_Ablauf.GetString(
				CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO")
				|| WkSessionData.Instance.INI_Ablauf.GetString(
				CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
				|| WkSessionData.Instance.INI_Ablauf.GetString(
				CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"))
			{
				// The label is the ORGNR, or the ID when ORGNR is empty, followed by ' - ' and the
				// name; CONCAT is the connection's concatenation operator.
				strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT LM_ID, "
				+ "(CASE WHEN LM_ORGNR!='' THEN LM_ORGNR ELSE LM_ID END)"
				+ CWkDbConnection.CONCAT + CWKLNG.NOWKT(" ' - ' ")
				+ CWkDbConnection.CONCAT + CWKLNG.NOWKT(" COALESCE(LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG) "
				+ "AS BEZEICHNUNG FROM Lademittel WHERE LM_ID NOT IN ({0}) "
				+ "AND LM_KONTOFUEHRUNG<>'N'")), strSelect);

			}
			else
			{
				string strWhere = "";
				if (WkSessionData.Instance.INI_Ablauf.GetString(
					CWKLNG.NOWKT("Allgemein"),
					CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) ==
					CWKLNG.NOWKT("CALRILIA"))
				{
					// For this setting value only IDs 1 to 99 are listed; the trailing AND joins
					// this with the NOT IN condition in the format string.
					strWhere = PrabordDB.CWKLNG.NOWKT("LM_ID >= 1 AND LM_ID <= 99 AND");
				}
				strQuery = string.Format(PrabordDB.CWKLNG.NOWKT(
					"SELECT LM_ID, LM_KURZ_BEZEICHNUNG " + CWkDbConnection.CONCAT + CWKLNG.NOWKT(" ' - ' ")
					+ CWkDbConnection.CONCAT + CWKLNG.NOWKT(" COALESCE(LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG) AS BEZEICHNUNG "
					+ "FROM Lademittel WHERE {0} LM_ID NOT IN ({1}) "
					+ "AND LM_KONTOFUEHRUNG<>'N'")), strWhere, strSelect);

			}

			// This account filter depends only on pools existing, not on a pool being chosen, and
			// uses m_iTmPoolNr as it stands.
			if (m_bPoolsExist)
				strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" AND LM_TMKONTO IN "
				+ "(SELECT TMKONTO FROM TmPoolTmKonto WHERE TMPOOL_NR={0})"), m_iTmPoolNr);

			// Sortieren
			if (m_iSortType == 1)
			{
				strQuery += PrabordDB.CWKLNG.NOWKT(" ORDER BY LM_BEZEICHNUNG");
			}
			// alphabetisch nach namen
			else if (m_iSortType == 2)
			{
				strQuery += PrabordDB.CWKLNG.NOWKT(" ORDER BY LM_ID");
				// nach nr
			}
			cursor.Open(strQuery);
			return cursor.ToDataTable();
		}

		private void OnSearchTextChanged(object sender, EventArgs args)
		{
			IWkTextWatcher tw = (IWkTextWatcher)sender;
			// Kein erneuter Aufruf, falls Wincan bzw. der Leser Inhalt im Buffer gespeichert hatte.
			if (!string.IsNullOrEmpty(m_StrTextWatcherBuffer) && string.IsNullOrEmpty(tw.s))
			{
				// After a scanned value has been written into the box, emptying the box rebuilds
				// the page, which clears both the buffer and the filter.
				RefreshDialog();
				return;
			}
			string KZsBarcode = null;
			string strSplitter = null;

			// The barcode prefix and splitter are passed as null.
			string temp = WkBarcode.ProcessInput((tw.s), KZsBarcode, strSplitter);
			// A non-empty result is remembered and written into the filter box; the list is not
			// filtered in this pass.
			if (!string.IsNullOrEmpty(temp))
			{
				// Buffer reservieren, damit kein erneuter Aufruf erfolgt.
				m_StrTextWatcherBuffer = temp;
				((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_LADEMITTEL_FILTER"))).Text = this.m_StrTextWatcherBuffer;
				m_GrafikAdapter.GetKbdManager().HideSoftKbd();
				return;
			}
			if (m_OriginalData == null)
				return;

			int iDummy = 0;
			WkDataTable newTable = (WkDataTable)m_OriginalData.Clone();
			// Substring match on BEZEICHNUNG over the rows loaded at start, with single quotes
			// doubled for the filter expression; e.g. the text pal keeps every row whose label
			// contains pal.
			System.Data.DataRow[] selected = m_OriginalData.Select(CWKLNG.NOWKT("BEZEICHNUNG LIKE '%") + (tw.s ?? "").Replace("'", "''") + CWKLNG.NOWKT("%'"));
			// ImportRowsUnique is given LM_ID as its key column.
			newTable.ImportRowsUnique(selected, CWKLNG.NOWKT("LM_ID"));
			if (iDummy + selected.Length == 0)
			{
				// With no match, the list shows a single placeholder row with ID "-1", which
				// OnClickTable and OnOk ignore.
				newTable.Rows.Add(new object[] { CWKLNG.NOWKT("-1"), LNG.DE(CWKLNG.WKT_(73132)) });
			}
			// The adapter keeps the same array; only its data is replaced before the adapter and
			// the view are told to redraw.
			m_ActualData.SetData(newTable.Rows[0]);
			m_LademittelListAdapter.NotifyDataSetHasChanged();
			m_LademittelListView.InvalidateThis();

		}

		/// <summary>
		/// OnCancel
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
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

		/// <summary>
		/// Refresh Dialog Pattern, erzeugt neuen Dialog mit aktualisierten Daten
		/// </summary>
		public override void RefreshDialog()
		{
			IWkModalDlgEventHandler keepModalEvent = m_ModalEvent;
			// The new page shows the same pool, but the search text is not carried over.
			ShowDialog(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_iTmPoolNr).DoModalNotBlocking(keepModalEvent);
		}

		//##ModelId=47CDE31F003F
		private void OnOk(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			// The message depends on the same Firma setting used in InsertList.
			if (string.IsNullOrEmpty(selected_LM_ID))
			{
				ShowError(WkSessionData.Instance.INI_Ablauf.GetString(
					CWKLNG.NOWKT("Allgemein"),
					CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) ==
					CWKLNG.NOWKT("CALRILIA")
					? LNG.DE(CWKLNG.WKT_(46672))
					: LNG.DE(CWKLNG.WKT_(73010)));
				return; // keine Auswahl getroffen
			}

			// Ending on the placeholder row returns silently and keeps the page open.
			if (selected_LM_ID == CWKLNG.NOWKT("-1"))
				return;

			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				// The result carries no Value; the caller reads selected_LM_ID and PoolNr from the
				// sender.
				m_ModalEvent(this, WkModalDlgResult.Ok);
			}
			this.Dispose();
		}

		//##ModelId=47CDE31F0035
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}
	}
}
