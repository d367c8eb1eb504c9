/*
 * Lets the user pick one load carrier that has no movement yet at the current tour position,
 * optionally limited to one transport pool, and returns its ID and name through the modal
 * callback. InsertList builds the SQL from the tour position, the pool and a class-wide sort mode.
 * OnSort flips that mode and rebuilds the page through RefreshDialog, which hands the callback to
 * the new instance. A row click highlights the row and looks up the name. OK reports the selection
 * as a two-element string array in the result Value.
 */
using System;

using Interfaces;
using PageBase;
using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
	//##ModelId=46E7A26202AE
	public class CAuswahlLademittel : PrabordBasePage, IWkModalDlg
	{
		//##ModelId=46E7A26202B2
		private IWkModalDlgEventHandler m_ModalEvent = null;
		private IWkMenueElement[] m_SortMenueItem;

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		//##ModelId=46E7A26202B0
		private static IWkTableRowWrapper m_CurrentRow = null;
		//##ModelId=46E7A26202A8
		private string selected_LM_BEZEICHNUNG = null;

		/// <summary>
		/// Static, so the chosen order survives RefreshDialog and is shared by every instance; -1
		/// means no ORDER BY until the first sort click.
		/// </summary>
		private static int m_iSortType = -1;

		/// <summary>
		/// Liefert eine neue Instanz von CAuswahlLademittel.
		/// </summary>
		public static CAuswahlLademittel ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iTmPoolId)
		{
			return new CAuswahlLademittel(grafikAdapter, parent, iTmPoolId);
		}
		//##ModelId=46E7A26202A4
		private int m_TmPoolId = -1;
		//##ModelId=46E7A262029C
		private int selected_LM_ID = -1;

		/// <summary>
		/// Constructor
		/// </summary>
		public CAuswahlLademittel(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iTmPoolId)
			: base(EnDialogName.LADEMITTEL_ART_PLANUNG, grafikAdapter, parent, false)
		{
			m_TmPoolId = iTmPoolId;

			InitializePage();
		}

		/// <summary>
		/// Refresh Dialog Pattern, erzeugt neuen Dialog mit aktualisierten Daten
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel("");
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
			AddMenueBarSpace(0.2, 0.1);
			m_SortMenueItem = AddMenueBarItem(PrabordIcons.IDI_SORT_AZ_DOWN, CMDEPage.VISIBLE, string.Empty, OnSort);
			AddMenueBarSpace(0.2, 0.1);
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
			SetHeader();

			AddListView(CWKLNG.NOWKT("IDC_LADEMITTEL_LISTE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("")),
				CreateDataRowList(InsertList(), new WkEventHandler(OnClickTable), new string[] { CWKLNG.NOWKT("LM_ID") }));

			ResumePageLayout(RootElement);
		}

		public override void RefreshDialog()
		{
			// The new page receives the same callback, so OK or Cancel on it still reaches the
			// original caller.
			IWkModalDlgEventHandler keepModalEvent = m_ModalEvent;
			CAuswahlLademittel page = new CAuswahlLademittel(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_TmPoolId);
			page.DoModalNotBlocking(keepModalEvent);
		}

		private void OnClickTable(object sender, EventArgs args)
		{
			if (sender is IWkTableRowWrapper)
			{
				// Einfärben
				if (m_CurrentRow != null)
					m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
				// Because m_CurrentRow is static, the row reset to white above may belong to an
				// earlier instance of this page.
				m_CurrentRow = (IWkTableRowWrapper)sender;
				object oTmOrgnr = ((IWkHasTag)sender).GetTag();
				// // die ausgewählte nr ermitteln
				if (oTmOrgnr != null)
				{
					// The tag holds the key column LM_ID given to CreateDataRowList, so this field
					// holds the ID text until the query below replaces it with the name.
					selected_LM_BEZEICHNUNG = ((IWkHolder<string[]>)oTmOrgnr).Value[0];
					selected_LM_ID = WkUtil.ToInt(selected_LM_BEZEICHNUNG);

					m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray));

					// Selektierte Lademittelbezeichnung lesen
					CDbCursorSql cursor = new CDbCursorSql(); ;

					string sqlLM = string.Format(PrabordDB.CWKLNG.NOWKT(
						"SELECT COALESCE(LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG) AS BEZEICHNUNG "
						+ "FROM Lademittel WHERE LM_ID={0}"), selected_LM_ID);
					cursor.Open(sqlLM);
					// If no Lademittel row has this ID, the name field keeps the ID text.
					if (!cursor.MoveFirst())
						return;
					selected_LM_BEZEICHNUNG = cursor.GetString(CWKLNG.NOWKT("BEZEICHNUNG"));
				}
			}
		}
		private WkDataTable InsertList()
		{
			// ausgewählte Lademittel
			CDbCursorSql cursor = new CDbCursorSql();
			string strSelect = PrabordDB.CWKLNG.NOWKT("SELECT LMB_LM_ID "
						+ "FROM Lademittelbewegungen ");
			// Single quotes in the tour position ID are doubled for the SQL literal; a null ID
			// becomes an empty string.
			strSelect += string.Format(PrabordDB.CWKLNG.NOWKT("WHERE LMB_TOURPOS_ID = '{0}'"),
				(CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''"));

			// Alle noch nicht ausgewählten Lademittel
			string strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT LM_ID, COALESCE(LM_BEZEICHNUNG, LM_KURZ_BEZEICHNUNG) "
				+ "AS BEZEICHNUNG FROM Lademittel WHERE LM_ID NOT IN ({0})"), strSelect);

			// Pool ist gesetzt -> nur zugehörige Lademittel laden
			if (m_TmPoolId >= 0)
			{
				// With a pool number, e.g. 3, only carriers whose account is listed for pool 3 in
				// TmPoolTmKonto remain; -1 skips this filter.
				strQuery += string.Format(PrabordDB.CWKLNG.NOWKT(" AND LM_TMKONTO IN "
					+ "(SELECT TMKONTO FROM TmPoolTmKonto WHERE TMPOOL_NR={0})"),
					m_TmPoolId);
			}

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

		private void OnSort(object sender, EventArgs args)
		{
			// Cycles -1 to 1, 1 to 2 and 2 to 1, so the first click sorts by name and the next by
			// ID.
			if (m_iSortType == 1)
				m_iSortType = 2;
			else
				m_iSortType = 1;

			RefreshDialog();
		}

		//##ModelId=46E7A262029E
		public override void OnCancel(object sender, EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			this.Dispose();
		}

		//##ModelId=46E7A26202A0
		private void OnOk(object sender, EventArgs args)
		{
			// selected_LM_ID starts at -1 and is set only by a row click, so this catches OK
			// without a selection.
			if (selected_LM_ID < 0)
			{
				ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)),
					WkSessionData.Instance.INI_Ablauf.GetString(
					CWKLNG.NOWKT("Allgemein"),
					CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) ==
					CWKLNG.NOWKT("CALRILIA")
					? LNG.DE(CWKLNG.WKT_(46672))
					: LNG.DE(CWKLNG.WKT_(73011)),
					LNG.DE(CWKLNG.WKT_(22799)),
					null);
				return; // keine Auswahl getroffen
			}
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				WkModalDlgResult result = new WkModalDlgResult(WkModalDlgResult.OK);
				// Value carries the ID as text and the name, e.g. "7" and the name looked up in
				// OnClickTable.
				result.Value = new string[] { "" + selected_LM_ID, selected_LM_BEZEICHNUNG };
				m_ModalEvent(this, result);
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
