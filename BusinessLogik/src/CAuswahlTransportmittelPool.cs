/*
 * Lists the transport pools that share an account with at least one load carrier and reports the
 * chosen pool number through the modal callback. A row click stores the number in PoolNr and
 * confirms at once through OnOk; the OK button checks the same property. GetPools runs the same
 * pool filter without the page, so that other dialogs can learn whether any pool exists and look
 * up pool names.
 */
using System;

using Interfaces;
using PageBase;
using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
	public class CAuswahlTransportmittelPool : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// The caller reads this after an OK result; OnClickTable sets it to -1 before reading the
		/// clicked row.
		/// </summary>
		public int PoolNr
		{ get; private set; }

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// Liefert eine neue Instanz von CAuswahlTransportmittelPool.
		/// </summary>
		public static CAuswahlTransportmittelPool ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourPosID)
		{
			return new CAuswahlTransportmittelPool(grafikAdapter, parent, strTourPosID);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CAuswahlTransportmittelPool(IWkGrafik grafikAdapter, IWkBasicDialog parent,
			string strTourPosID)
			: base(EnDialogName.TM_POOL_AUSWAHL, grafikAdapter, parent, false)
		{
			// The tour position ID is kept only so RefreshDialog can pass it on; the pool list
			// does not depend on it.
			m_strTourPosID = strTourPosID;

			InitializePage();
		}



		//##ModelId=46E7A262029C
		private string m_strTourPosID;

		//##ModelId=46E7A26202A0
		private IWkModalDlgEventHandler m_ModalEvent = null;

		//##ModelId=46E7A26202A4
		private static IWkTableRowWrapper m_CurrentRow = null;

		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel("");
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
			AddMenueBarSpace(0.2, 0.1);
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
			SetHeader();

			// The key column TMPOOL_NR becomes the row tag that OnClickTable reads.
			AddListView(CWKLNG.NOWKT("IDC_TMPOOL_LISTE"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(CWKLNG.NOWKT("")),
				CreateDataRowList(InsertList(), new WkEventHandler(OnClickTable), new string[] { CWKLNG.NOWKT("TMPOOL_NR") }));

			ResumePageLayout(RootElement);
		}

		private WkDataTable InsertList()
		{
			CDbCursorSql cursor = new CDbCursorSql();

			// The label joins the number and the name, e.g. 4, then '  -  ', then the pool name;
			// rows are ordered by number.
			string strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TMPOOL_NR,TMPOOL_NR " +
				CWkDbConnection.CONCAT + CWKLNG.NOWKT(" '  -  ' ")
				+ CWkDbConnection.CONCAT + CWKLNG.NOWKT(" TMPOOL_BEZEICHNUNG "
				+ " FROM TransportmittelPool WHERE TMPOOL_NR IN "
				+ "(SELECT TMPOOL_NR FROM TmPoolTmKonto WHERE TMKONTO IN "
				+ "(SELECT LM_TMKONTO FROM Lademittel)) ORDER BY TMPOOL_NR")));

			cursor.Open(strQuery);
			return cursor.ToDataTable();
		}

		public static WkDataTable GetPools()
		{
			CDbCursorSql cursor = new CDbCursorSql();

			// Uses the same filter as InsertList but returns number and name as separate columns,
			// ordered by name, so callers can match TMPOOL_NR and show TMPOOL_BEZEICHNUNG.
			string strQuery = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TMPOOL_NR,TMPOOL_BEZEICHNUNG "
				+ "FROM TransportmittelPool WHERE TMPOOL_NR IN "
				+ "(SELECT TMPOOL_NR FROM TmPoolTmKonto WHERE TMKONTO IN "
				+ "(SELECT LM_TMKONTO FROM Lademittel)) ORDER BY TMPOOL_BEZEICHNUNG"));

			cursor.Open(strQuery);
			return cursor.ToDataTable();
		}

		/// <summary>
		/// Refresh Dialog Pattern, erzeugt neuen Dialog mit aktualisierten Daten
		/// </summary>
		public override void RefreshDialog()
		{
			IWkModalDlgEventHandler keepModalEvent = m_ModalEvent;
			CAuswahlTransportmittelPool page = new CAuswahlTransportmittelPool(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent,
				m_strTourPosID);
			page.DoModalNotBlocking(keepModalEvent);
		}


		private void OnClickTable(object sender, EventArgs args)
		{
			if (InstanceIsInvalid)
				return;

			if (sender is IWkTableRowWrapper)
			{
				// Reset first, so that a row without a tag leaves no earlier pool selected and a
				// later OK is rejected.
				PoolNr = -1;
				// Einfärben
				if (m_CurrentRow != null)
					m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
				m_CurrentRow = (IWkTableRowWrapper)sender;
				object oTmOrgnr = ((IWkHasTag)sender).GetTag();
				// // die ausgewählte nr ermitteln
				if (oTmOrgnr != null)
				{
					string str = ((IWkHolder<string[]>)oTmOrgnr).Value[0];
					PoolNr = WkUtil.ToInt(str);

					m_CurrentRow.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Gray));
					// Choosing a row confirms without the OK button.
					OnOk(sender, EventArgs.Empty); // autom. OK

				}
			}
		}

		/// <summary>
		/// OnCancel
		/// </summary>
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

		private void OnOk(object sender, EventArgs args)
		{
			// Catches a tapped row without a tag, since that leaves PoolNr at -1.
			if (PoolNr < 0)
			{
				ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)),
					LNG.DE(CWKLNG.WKT_(82992)),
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
				m_ModalEvent(this, WkModalDlgResult.Ok);
			this.Dispose();
		}

		/// <summary>
		/// Explicit interface member that child callbacks reach through the IWkModalDlg cast; it
		/// forwards to the page's own ReturnToParent.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}
	}
}
