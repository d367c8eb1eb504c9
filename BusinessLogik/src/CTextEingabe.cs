/*
 * Shows a modal page where the user enters or edits a text in a box of one or two lines, and
 * reports OK or Cancel through the handler set by DoModalNotBlocking. The box can also be filled
 * from scanned barcodes or from text blocks picked in a second dialog. Callers create the page
 * with ShowDialog or the constructor, which builds the page at once, and then must call
 * DoModalNotBlocking. OnOk and OnCancel invoke that handler and then dispose the page. Subclasses
 * add controls below the text box by overriding AdditionalElements.
 */
using System;
using Interfaces;
using JalreRio;
using CommonUtilities;

namespace BusinessLogik
{
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	public class CTextEingabe : PrabordBasePage, IWkModalDlg
	{
		private string m_strInfoText;
		private int m_iEditTextLines;
		/// <summary>
		/// Set only by DoModalNotBlocking; while it is null, OnOk, OnCancel and OnTextbausteine
		/// show an error and return to the parent instead of reporting a result.
		/// </summary>
		private IWkModalDlgEventHandler m_ModalEvent = null;

		/// <summary>
		/// Holds the preset text until OnOk replaces it with the box content; a scan sets it to
		/// just the scanned barcode, so callers should read it only after OK.
		/// </summary>
		public string m_strText { get; private set; }
		public string m_strTitel { get; private set; }

		public static CTextEingabe ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText, string strText, int iEditTextLines)
		{
			// ShowDialog caps the box at two lines and the constructor raises it to at least one,
			// so 5 becomes 2 and 0 becomes 1; direct callers of the constructor get only the lower
			// bound.
			if (iEditTextLines > 2)
				iEditTextLines = 2;

			return new CTextEingabe(grafikAdapter, parent, strInfoText, strText, iEditTextLines, LNG.DE(CWKLNG.WKT_(73196)));
		}

		public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			// Stores the handler and returns this page, so the call can be chained to ShowDialog.
			m_ModalEvent = weiter;
			return this;
		}

		/** ************************************************* **/
		public CTextEingabe(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText, string strText, int iEditTextLines, string strTitel)
			: base(605,  grafikAdapter, parent, true)
		{
			m_strInfoText = strInfoText;
			m_strText = strText;
			m_iEditTextLines = iEditTextLines;
			if (m_iEditTextLines < 1)
				m_iEditTextLines = 1;

			m_strTitel = strTitel;

			// InitializePage runs inside the constructor, so overrides of AdditionalElements
			// execute before any subclass constructor body.
			InitializePage();
		}

		/** ************************************************* **/
		/// <summary>
		/// The info text above the text box IDC_TEXT (m_iEditTextLines lines) that OnOk reads
		/// back; scanned barcodes are appended to it.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(m_strTitel);

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.2, 0.1);
			AddMenueBarItem(PrabordIcons.IDI_EXTRAS, VISIBLE, LNG.DE(CWKLNG.WKT_(22411)), new EventHandler(OnExtras));
			AddMenueBarItem(PrabordIcons.IDI_BEMERKUNG, VISIBLE, CWKLNG.NOWKT("OnTextbausteine"), new EventHandler(OnTextbausteine));

			AddFiller(AutoID, BelowPreviousElement, 1);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strInfoText, NullWkEventHandler);

			// The box is named IDC_TEXT; OnOk, OnTextbausteine, the scan handler and the
			// subclasses all look it up by that name.
			WkElementProperties props = EditTextProps(1);
			props.SetLines(m_iEditTextLines);
			AddEditBox(CWKLNG.NOWKT("IDC_TEXT"), BelowPreviousElement, props, m_strText, NullWkEventHandler).DoFocus();

			// Subclass controls are added after the text box and before the layout is resumed, so
			// they appear below it.
			AdditionalElements();

			ResumePageLayout(RootElement);

			AddScanListener(OnProcessScanning);
		}

		/** ************************************************* **/
		protected virtual void AdditionalElements()
		{
		}

		/** ************************************************* **/
		public void OnTextbausteine(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				base.ReturnToParent(false);
				return;
			}

			// Cancel closes only the text-block dialog; OK reads Textbaustein before closing it
			// and appends the block to the current box text, so "Abc" plus "def" gives "Abcdef".
			CAuswahlTextbaustein.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
			{
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					s.ReturnToParent(true);
					return;
				}

				CAuswahlTextbaustein dlg = (CAuswahlTextbaustein)s;

				if (r.Status == WkModalDlgResult.OK)
				{
					string strTextbaustein = dlg.Textbaustein;
					s.ReturnToParent(false);

					string strNeuerText = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TEXT"))).Text + strTextbaustein;
					m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_TEXT")), strNeuerText);
				}
			});
		}

		/** ************************************************* **/
		private void OnProcessScanning(IWkScanResult scanResult)
		{
			// Scans are ignored while this page is not in front, and also when the scanner mask
			// rejects the code or leaves it empty.
			if (scanResult == null || !IamForeground())
				return;

			string strBarcode;
			if (!WkScannerMaskFactory.Create().Filter(scanResult.Barcode, out strBarcode))
				return;

			if (string.IsNullOrEmpty(strBarcode))
				return;

			// The barcode is appended, not substituted, so several scans accumulate in the box.
			m_strText = strBarcode;
			((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TEXT"))).Append(strBarcode);
		}

		/** ************************************************* **/
		public void OnOk(object sender, EventArgs e)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			m_strText = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TEXT"))).Text;
			// An empty box keeps the page open with an error and invokes no handler.
			if (string.IsNullOrEmpty(m_strText))
			{
				ShowError(LNG.DE(CWKLNG.WKT_(73197)));
				return;
			}

			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				base.ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Ok);
			}

			// Dispose runs after the handler call, on both the handler and the no-handler path.
			Dispose();
		}

		/** ************************************************* **/
		public override void OnCancel(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				base.ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}

			Dispose();
		}

		/** ************************************************* **/
		public void OnExtras(object sender, EventArgs e)
		{
			CExtras.ShowDialog(m_GrafikAdapter, this);
		}

/*******************************/
	}
}
