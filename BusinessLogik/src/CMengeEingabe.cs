/*
 * Asks for a quantity through a text field or a stepped picker, optionally filled from a barcode,
 * and hands it back through the handler given to DoModalNotBlocking. The ShowDialog overloads
 * supply the constructor's defaults: step 1, no unit, no second quantity and index 0. The
 * constructor then normalises the width, the scan setting and the text before building the page.
 * OK and the edit box's finish event go through OnOk and ProcessMenge, a scan goes straight to
 * ProcessMenge, and skipping the scan goes through CVKSTKommentar. Every successful path ends in
 * DialogBeenden, after which the caller reads m_strMenge, m_strMenge2, Manuell and
 * m_strVKSTKommentar.
 */
using Interfaces;
using PageBase;
using JalreRio;
using System;
using CommonUtilities;

namespace BusinessLogik
{
	/// <summary>
	/// Mengeneingabe.
	/// </summary>
	public class CMengeEingabe : PrabordBasePage, IWkModalDlg
	{
		private string m_strTitel;
		private string m_strText;
		private bool m_bScanEnable;
		private bool m_bInputField;
		private bool m_bAlphaNum;
		/// <summary>
		/// The quantity is returned as text: the typed text, the selected picker entry or the raw
		/// barcode.
		/// </summary>
		public  string m_strMenge{get; private set;}
		/// <summary>
		/// The second quantity stays null unless a positive iMenge2 was passed; OnOk overwrites it
		/// from IDC_MENGE2.
		/// </summary>
		public  string m_strMenge2{get; private set;}
		/// <summary>
		/// True for typed or picked quantities and for a skipped scan, false when the quantity came
		/// from a scan.
		/// </summary>
		public  bool   Manuell {get; private set;}
		private string m_strMengenEinheit;
		private string m_strMengenEinheit2;
		private string m_editboxLabel;
		/// <summary>
		/// A preset picker index that takes effect only when above 0; a value of 0 falls back to
		/// matching m_strMenge.
		/// </summary>
		private int    m_iCurrentItemIndex;
		/// <summary>
		/// The reason from CVKSTKommentar, set only when the scan was skipped.
		/// </summary>
		public string m_strVKSTKommentar{get; private set;}
		#region IWkModalDlg members ----------------------------------------
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// Width passed to EditTextProps; the constructor keeps it above 0 and at most 1, replacing
		/// any other value with 0.3.
		/// </summary>
		private double m_dBreiteEingabefeld = 0.3;
		/// <summary>
		/// Picker step: a whole number uses the integer picker, and any other value uses the
		/// decimal one.
		/// </summary>
		private double m_dSchrittweite      = 1;

		private IWkModalDlgEventHandler m_ModalEvent;
		#endregion

		public static CMengeEingabe ShowDialog(IWkGrafik grafikAdapter,
			IWkBasicDialog parent, string strTitel, string strText, string strMenge,
			double dBreiteEingabefeld, bool bScanEnable)
		{
			return new CMengeEingabe(grafikAdapter, parent, strTitel,
				strText, strMenge, dBreiteEingabefeld, bScanEnable, true, false, 1, null, null, 0, null,0);
		}

		public static CMengeEingabe ShowDialog(IWkGrafik grafikAdapter,
			IWkBasicDialog parent, string strTitel, string strText, string strMenge,
			double dBreiteEingabefeld, bool bScanEnable, string editboxLabel)
		{
			return new CMengeEingabe(grafikAdapter, parent, strTitel,
				strText, strMenge, dBreiteEingabefeld, bScanEnable, true, false, 1, null, editboxLabel, 0, null,0);
		}

		public static CMengeEingabe ShowDialog(IWkGrafik grafikAdapter,
		                                       IWkBasicDialog parent, string strTitel, string strText, string strMenge,
		                                       double dBreiteEingabefeld, bool bScanEnable, bool bInputField)
		{
			return new CMengeEingabe(grafikAdapter, parent, strTitel,
				strText, strMenge, dBreiteEingabefeld, bScanEnable, bInputField, false, 1, null, null, 0, null,0);
		}

		public static CMengeEingabe ShowDialog(IWkGrafik grafikAdapter,
		                                       IWkBasicDialog parent, string strTitel, string strText, string strMenge,
		                                       double dBreiteEingabefeld, bool bScanEnable, bool bInputField, bool bAlphaNum)
		{
			return new CMengeEingabe(grafikAdapter, parent, strTitel,
				strText, strMenge, dBreiteEingabefeld, bScanEnable, bInputField, bAlphaNum, 1, null, null, 0, null,0);
		}

		public static CMengeEingabe ShowDialog(IWkGrafik grafikAdapter,
		                                       IWkBasicDialog parent, string strTitel, string strText, string strMenge,
		                                       double dBreiteEingabefeld, bool bScanEnable, bool bInputField, bool bAlphaNum,
		                                       double dSchrittweite, string strMengenEinheit, int iMenge2, string strMengenEinheit2)
		{
			// A step of 0 or below becomes 1. The constructor does not check the step, so only
			// this overload and the next one guard it.
			if (dSchrittweite <= 0)
			{
				dSchrittweite = 1;
			}
			return new CMengeEingabe(grafikAdapter, parent, strTitel,
				strText, strMenge, dBreiteEingabefeld, bScanEnable, bInputField, bAlphaNum, dSchrittweite, strMengenEinheit, null, iMenge2, strMengenEinheit2,0);
		}

		public static CMengeEingabe ShowDialog(IWkGrafik grafikAdapter,
		                                       IWkBasicDialog parent, string strTitel, string strText, string strMenge,
		                                       double dBreiteEingabefeld, bool bScanEnable, bool bInputField, bool bAlphaNum,
		                                       double dSchrittweite, string strMengenEinheit, int iMenge2, string strMengenEinheit2,
		                                       int iCurrentItemIndex)
		{
			if (dSchrittweite <= 0)
			{
				dSchrittweite = 1;
			}
			return new CMengeEingabe(grafikAdapter, parent, strTitel,
				strText, strMenge, dBreiteEingabefeld, bScanEnable, bInputField, bAlphaNum, dSchrittweite, strMengenEinheit, null, iMenge2, strMengenEinheit2,
			                        iCurrentItemIndex);
		}

		public CMengeEingabe(IWkGrafik grafikAdapter,
		                     IWkBasicDialog parent, string strTitel, string strText, string strMenge,
		                     double dBreiteEingabefeld, bool bScanEnable, bool bInputField, bool bAlphaNum,
		                     double dSchrittweite, string strMengenEinheit, string editBoxLabel, int iMenge2, string strMengenEinheit2,
		                     int iCurrentItemIndex)
			: base((int)Dialoge.DLG_BLMENGENEING,
			       grafikAdapter,
			       parent,
			       true)
		{
			m_bInputField = bInputField;
			m_bAlphaNum = bAlphaNum;
			m_strTitel = strTitel;
			m_strText = strText;
			m_iCurrentItemIndex = iCurrentItemIndex;

			// For one configured company value, every "VKST" in the text is replaced by "VST".
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"),CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("COOP-RETAIL")) { // Sonderregelung Coop-Retail
				m_strText = m_strText.Replace(CWKLNG.NOWKT("VKST"), CWKLNG.NOWKT("VST"));
			}

			m_strMenge = strMenge;
			// An iMenge2 of 0 or below leaves m_strMenge2 null, which keeps IDC_MENGE2 off the
			// page.
			if (iMenge2 > 0)
			{
				m_strMenge2 = iMenge2.ToString();
			}
			else
			{
				m_strMenge2 = null;
			}
			m_dSchrittweite = dSchrittweite;
			m_strMengenEinheit = strMengenEinheit;
			m_strMengenEinheit2 = strMengenEinheit2;
			m_dBreiteEingabefeld = dBreiteEingabefeld;
			m_editboxLabel = editBoxLabel;

			if (m_dBreiteEingabefeld <= 0 || m_dBreiteEingabefeld > 1)
			{
				m_dBreiteEingabefeld = 0.3;
			}
			// Scanning is forced off when there is no text field, whatever bScanEnable says.
			if (m_bInputField)
			{
				m_bScanEnable = bScanEnable;
			}
			else
			{
				m_bScanEnable = false;
			}
			InitializePage();
		}

		/// <summary>
		/// The quantity IDC_MENGE that OnOk reads: a text field, or (without input field) a
		/// picker in steps of m_dSchrittweite with a second picker IDC_MENGE2 when a second
		/// quantity is given. With scanning on, a scan fills the quantity and the menu skips
		/// the scan.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(m_strTitel);

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			if (m_bScanEnable)
			{
				AddMenueBarItem(PrabordIcons.IDI_KEYBOARD, VISIBLE, CWKLNG.NOWKT("OnScanUeberspringen"), new EventHandler(OnScanUeberspringen));
			}

			AddFiller(AutoID, BelowPreviousElement, 1);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strText, NullWkEventHandler);

			if (!string.IsNullOrEmpty(m_editboxLabel))
			{
				AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_editboxLabel, NullWkEventHandler);
			}

			if (m_bInputField)
			{
				WkElementProperties props = EditTextProps(m_dBreiteEingabefeld);
				// Without alphanumeric input, the keyboard is switched to numbers.
				if (!m_bAlphaNum)
				{
					props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
				}
				AddEditBox(CWKLNG.NOWKT("IDC_MENGE"), BelowPreviousElement, props, m_strMenge, new WkEventHandler(OnFertig, OnChangeMenge)).DoFocus();
			}
			else
			{
				// For example, a step of 2.0 equals its floor and uses the integer overload, while
				// a step of 0.5 uses the decimal overload.
				if (m_dSchrittweite == Math.Floor(m_dSchrittweite))
				{
					AddItemPicker(CWKLNG.NOWKT("IDC_MENGE"), BelowPreviousElement, BelowPreviousElement, 0, (int)m_dSchrittweite, 999, null, new WkElementContent(string.Empty));
				}
				else
				{
					AddItemPicker(CWKLNG.NOWKT("IDC_MENGE"), BelowPreviousElement, BelowPreviousElement, 0.0, m_dSchrittweite, 999, null);
				}
				IWkStringItemContainer cbmengen = (IWkStringItemContainer)GetElement(CWKLNG.NOWKT("IDC_MENGE"));
				// The preset index wins when it is above 0. Otherwise the entry equal to
				// m_strMenge is chosen, and a value missing from the list (-1) or an index past
				// the end leaves the picker's default selection.
				int index = m_iCurrentItemIndex > 0 ? m_iCurrentItemIndex : Array.IndexOf(cbmengen.Items, m_strMenge);
				if (index >= 0 && index < cbmengen.Items.Length)
				{
					cbmengen.CurrentItemIndex = index;
				}
			}
			if (!string.IsNullOrEmpty(m_strMengenEinheit))
			{
				AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + m_strMengenEinheit, NullWkEventHandler);
			}

			// The second picker exists only in picker mode, which OnOk detects through
			// ExistsElement.
			if (!m_bInputField && m_strMenge2 != null)
			{
				AddItemPicker(CWKLNG.NOWKT("IDC_MENGE2"), BelowPreviousElement, BelowPreviousElement, 0, 999, null);
				IWkStringItemContainer cbmengen2 = (IWkStringItemContainer)GetElement(CWKLNG.NOWKT("IDC_MENGE2"));
				int index2 = Array.IndexOf(cbmengen2.Items, m_strMenge2);
				if (index2 >= 0)
				{
					cbmengen2.CurrentItemIndex = index2;
				}
				if (!string.IsNullOrEmpty(m_strMengenEinheit2))
				{
					AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + m_strMengenEinheit2, NullWkEventHandler);
				}
			}

			ResumePageLayout(RootElement);

			if (m_bScanEnable)
			{
				// Scans are listened for only when m_bScanEnable survived the constructor.
				AddScanListener(OnProcessScanning);
			}
		}

		public void OnScanUeberspringen(object sender, EventArgs args)
		{
			CVKSTKommentar.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
				(s, r) =>
				{
					if (r.Status == WkModalDlgResult.CANCEL)
					{
						// Cancel on the reason dialog returns here with a refresh and keeps this
						// dialog open.
						s.ReturnToParent(true);
						return;
					}

					// Muss gecastet werden, um an den Grund zu kommen
					CVKSTKommentar com = (CVKSTKommentar)s;

					if (r.Status == WkModalDlgResult.OK)
					{
						// Skipping the scan needs a reason from CVKSTKommentar; the dialog then
						// closes as OK with the typed quantity, even an empty one, and the reason
						// kept for the caller.
						Manuell = true;
						m_strVKSTKommentar = com.m_strGrund;
						if (m_bInputField)
						{
							m_strMenge = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_MENGE"))).Text;
						}
						DialogBeenden();
					}
				});
		}

		#region IPageBase members

		#region Scannen ----------------------------------------

		private void OnProcessScanning(IWkScanResult scanResult)
		{
			// The scan flag is checked again, so a stray call never fills a dialog that has
			// scanning off.
			if (scanResult == null || !m_bScanEnable || !IamForeground())
			{
				return;
			}
			string strBarcode = scanResult.Barcode;

			if (string.IsNullOrEmpty(strBarcode))
			{
				string strMessage = LNG.DE(CWKLNG.WKT_(73040));
				ShowError(strMessage);
				return;
			}
			// The barcode becomes the quantity without being written to IDC_MENGE and without OnOk
			// reading the fields.
			Manuell = false;
			m_strMenge = strBarcode;
			ProcessMenge();
		}
		#endregion

		#region Menge eingeben ----------------------------------------

		private void OnChangeMenge(object sender, EventArgs args)
		{
		}

		private void OnFertig(object sender, EventArgs args)
		{
			// Finishing input in the edit box acts exactly like the OK button.
			OnOk(sender, args);
		}

		public void OnOk(object sender, EventArgs e)
		{
			if (m_bInputField)
			{
				m_strMenge = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_MENGE"))).Text;
			}
			else
			{
				m_GrafikAdapter.ClearCurrentFocus();
				m_GrafikAdapter.GetKbdManager().HideSoftKbd();
				IWkStringItemContainer cbmengen = (IWkStringItemContainer)GetElement(CWKLNG.NOWKT("IDC_MENGE"));
				// With a picker, the text of the selected entry is returned, not its index.
				m_strMenge = cbmengen.Items[cbmengen.CurrentItemIndex];
				if (ExistsElement(CWKLNG.NOWKT("IDC_MENGE2")))
				{
					cbmengen = (IWkStringItemContainer)GetElement(CWKLNG.NOWKT("IDC_MENGE2"));
					m_strMenge2 = cbmengen.Items[cbmengen.CurrentItemIndex];
				}
			}
			Manuell = true;
			ProcessMenge();
		}

		private void ProcessMenge()
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			// An empty quantity keeps the dialog open with an error. A scan cannot arrive here
			// empty, because OnProcessScanning stops empty barcodes first.
			if (string.IsNullOrEmpty(m_strMenge))
			{
				ShowError(LNG.DE(CWKLNG.WKT_(77019))); // Bitte eine Menge angeben.
				return;
			}
			DialogBeenden();
		}

		public void DialogBeenden()
		{
			// Without a handler, the dialog shows a fatal error and returns to the parent without
			// a result.
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(72958))); // Fatal: ModalEvent ist nicht gesetzt!
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Ok);
			}
			// Dispose follows the handler call, so the handler sees the dialog and its properties
			// before disposal.
			Dispose();
		}

		#endregion

		#endregion

		public override void OnCancel(object sender, EventArgs args)
		{
			// Hides the soft keyboard before reporting the cancellation.
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182),GetType().Name)); // m_ModalEvent ist nicht gesetzt {0}.DoModal()?
				ReturnToParent (false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			Dispose();
		}

		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}
	}
}
