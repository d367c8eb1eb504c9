/*
 * Presents a list of the text snippets stored in the Textbausteine table, one chooser per row,
 * with a label instead when the table is empty. Tapping a chooser stores its displayed text in
 * Textbaustein and asks for confirmation. On yes, Ok goes to the handler set by DoModalNotBlocking
 * and the page is disposed; on no, the list stays open. Cancel returns to the parent with refresh
 * and sends nothing to the handler.
 */
using System;
using System.Text;
using BusinessLogik;
using Interfaces;
using WkDbInterface;
using JalreRio;

using PageBase;
using CORE = Functions.Core;

namespace BusinessLogik
{
    /// <summary>
    /// Carries one table row from InsertListTextbausteine to AddTextbausteinItem.
    /// </summary>
    public class TEXTBAUSTEIN_DATA
    {
        public Int32 iID;
        public String strText;
    }

	public class CAuswahlTextbaustein : PrabordBasePage, IWkModalDlg
	{
		public static CAuswahlTextbaustein ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
		{
			return new CAuswahlTextbaustein(grafikAdapter, parent);
		}

		// Dient zum Weiterleiten des Ergebnisses
		IWkModalDlgEventHandler m_ModalEvent;
		/// <summary>
		/// Holds the chooser's displayed text, which can be the translated form, not necessarily
		/// the stored TXTBA_TEXT.
		/// </summary>
		public String Textbaustein { get; private set; }

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		public CAuswahlTextbaustein(IWkGrafik grafikAdapter, IWkBasicDialog parent)
			: base((Int32)CURRENT_TABLET_DIALOG.TABLET__DIALOG__AUSWAHL_TEXTBAUSTEIN,
				grafikAdapter, parent, true)
		{
			InitializePage();
		}

		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel("");
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
			AddMenueBarSpace(0.2, 0.1);

			// The count is only used to decide whether the "no entries" label is shown.
			if (InsertListTextbausteine() == 0)
			{
				AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(73028)), NullWkEventHandler);
			}

			ResumePageLayout(RootElement);
		}

		private void AddTextbausteinItem(TEXTBAUSTEIN_DATA pData)
		{
			// The element id is the row's TXTBA_ID as a string; the shown text comes from
			// StammdatenUebersetzung for the TANK_TEXTBAUSTEIN entry type.
			AddChooser(pData.iID.ToString(), BelowPreviousElement,
				EditTextProps(1d),
				StammdatenUebersetzung((int)CORE.StammdatenEintragsart.TANK_TEXTBAUSTEIN, pData.iID.ToString(), pData.strText),
				null, new WkEventHandler(OnClickChooser));
		}

		private Int32 InsertListTextbausteine()
		{
			CDbCursorSql cderSql = new CDbCursorSql();
			cderSql.Open(PrabordDB.CWKLNG.NOWKT("SELECT TXTBA_ID, TXTBA_TEXT FROM Textbausteine"));

			Int32 iAnzEintraege = 0;

			// An empty table returns before the loop; do/while is used because MoveFirst has
			// already positioned the cursor on the first row.
			if (!cderSql.MoveFirst())
			{
				return 0;
			}

			TEXTBAUSTEIN_DATA tbaustein = null;
			do
			{
				tbaustein = new TEXTBAUSTEIN_DATA();
				tbaustein.iID = cderSql.GetInt(PrabordDB.CWKLNG.NOWKT("TXTBA_ID"));
				tbaustein.strText = cderSql.GetString(PrabordDB.CWKLNG.NOWKT("TXTBA_TEXT"));

				AddTextbausteinItem(tbaustein);
				iAnzEintraege++;
			}
			while (cderSql.MoveNext());

			return iAnzEintraege;
		}

		/// <summary>
		/// Dialog zurückweisen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		public override void OnCancel(Object sender, EventArgs args)
		{
			// Unlike OnClickChooser, cancelling does not invoke the handler.
			ReturnToParent(true);
		}

		private void OnClickChooser(Object sender, EventArgs args)
		{
			// Checked before reading the text, so without a handler nothing is stored.
			if (null == m_ModalEvent)
			{
				ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), new Object[] { GetType().Name }));
				ReturnToParent(false);
				return;
			}

			IWkGrafikElement TextBaustein = (IWkGrafikElement)sender;
			Textbaustein = ((IWkHasText)TextBaustein).Text;

			String strWeiter = "";

			// A 40-character text is shown as its first 15 characters plus " ..."; a 10-character
			// text is shown whole without a suffix.
			Int32 iTextbaustein_Anzeigelaenge = Textbaustein.Length;
			//Nur die ersten 15 Zeichen des Textbausteins anzeigen
			if (iTextbaustein_Anzeigelaenge > 15)
			{
				iTextbaustein_Anzeigelaenge = 15;
				strWeiter = CWKLNG.NOWKT(" ...");
			}

			String strTemp = Textbaustein.Substring(0, iTextbaustein_Anzeigelaenge);

			String strMsg = CWKLNG.WKT_(73689) + CWKLNG.NOWKT(" '") + strTemp + strWeiter + CWKLNG.HYQ;

			ShowQuestion(
				strMsg,
				(s1, r1) =>
				{
					// The Ok result carries no value; the chosen text is read from Textbaustein.
					m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);

					Dispose();
				},
				(s2, r2) =>
				{
					// Kehrt anschließend automatisch zum Dialog Textbaustein zurück.
					return;
				});
		}


		bool IWkModalDlg.ReturnToParent(Boolean refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}
	}
}
