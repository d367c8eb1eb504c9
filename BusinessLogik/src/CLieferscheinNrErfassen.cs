/*
 * Takes a delivery note number, typed or scanned, with a second field to confirm it, and stores it
 * on the shipping units of the current tour position. The constructor always turns the
 * confirmation field on, and a scan that passes the configured scan mask fills both fields. OnOk
 * reads the fields and checks emptiness, maximum length and equality only when the number is
 * mandatory. It then writes the number with UpdateLSNR, except for one configured company value,
 * and reports OK to the handler from DoModalNotBlocking. Static helpers count open delivery notes
 * and run the SQL update, doubling quotes with SqlText.
 */
using Interfaces;
using PageBase;
using JalreRio;
using System;
using CommonUtilities;

namespace BusinessLogik
{
	/// <summary>
	/// LieferscheinNr erfassen.
	/// </summary>
	public class CLieferscheinNrErfassen : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Holds the number read by OnOk, so the caller can take it from the dialog after OK.
		/// </summary>
		public string m_strLSNR;
		/// <summary>
		/// When this is false, OnOk skips every check, so an empty or mismatched number is still
		/// stored and reported as OK.
		/// </summary>
		private bool m_bMussFeld;
		// soll LSNR-Bestätigung angezeigt werden?
		bool m_bLSNRBestaetigung;

		#region Modal Dialog members ----------------------------------------

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		private IWkModalDlgEventHandler m_ModalEvent;

		#endregion

		public static CLieferscheinNrErfassen ShowDialog(IWkGrafik grafikAdapter,
			IWkBasicDialog parent, bool bMussFeld)
		{
			return new CLieferscheinNrErfassen(grafikAdapter, parent, bMussFeld);
		}

		public CLieferscheinNrErfassen(IWkGrafik grafikAdapter,
			IWkBasicDialog parent, bool bMussFeld)
			: base((int)Dialoge.DLG_BLSNREING,
					grafikAdapter,
					parent,
					true)
		{
			m_bMussFeld = bMussFeld;
			// Always true here, so the confirmation field is always built and compared.
			m_bLSNRBestaetigung = true;
			InitializePage();
		}

		/// <summary>
		/// The delivery note number IDC_LSNR and its confirmation IDC_LSNR_BESTAETIGT that OnOk
		/// compares; a scan fills both.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(LNG.DE(CWKLNG.WKT_(10232)));

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			AddFiller(AutoID, BelowPreviousElement, 1);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(10232)), NullWkEventHandler);
			AddEditBox(CWKLNG.NOWKT("IDC_LSNR"), BelowPreviousElement, EditTextProps(1), string.Empty, NullWkEventHandler).DoFocus();
			if (m_bLSNRBestaetigung)
			{
				// Finishing input in the confirmation field calls OnOk directly, just like the OK
				// button.
				AddEditBox(CWKLNG.NOWKT("IDC_LSNR_BESTAETIGT"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(OnOk));
			}

			ResumePageLayout(RootElement);

			AddScanListener(OnProcessScanning);
		}

		public override void SetActionBar(string dlgtitel)
		{
			base.CreateOkActionBar(dlgtitel, PrabordIcons.IDI_OK, new EventHandler(this.OnOk)).SetActionBar();
		}

		#region IPageBase members

		#region Scannen ----------------------------------------

		private void OnProcessScanning(IWkScanResult scanResult)
		{
			// Scans are ignored while another page is in front of this one.
			if (scanResult == null || !IamForeground())
			{
				return;
			}
			string[] scanParams = null;
			// For one configured company value, scanParams stays null and the factory receives
			// null. Otherwise the mask is read from Scannen/ScanMask, with the default "0,0,0",
			// and split at commas.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"),CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("BERG")) {
				scanParams = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Scannen"),
																	CWKLNG.NOWKT("ScanMask"),
		                                                            CWKLNG.NOWKT("0,0,0")
		                                                           ).Split(CWKLNG.COMMAc);
			}

			string strBarcodeValue;
			if (!WkScannerMaskFactory.Create(scanParams).Filter(scanResult.Barcode, out strBarcodeValue))
			{
				// A rejected barcode plays the fail sound and shows either the invalid-code text
				// or the wrong-code text with the filtered value. The page is refreshed after the
				// message is confirmed.
				GetSoundGenerator_SoundFail(80);
				string strMessage;
				if (string.IsNullOrEmpty(strBarcodeValue))
				{
					strMessage = LNG.DE(CWKLNG.WKT_(73040)); // Ungültiger Code gescannt!
				}
				else
				{
					strMessage = LNG.DE(CWKLNG.WKT_(73041)) + CWKLNG.COLONBL + strBarcodeValue; // Falscher Code gescannt!
				}
				ShowError(strMessage, (s, r) => // OK
				{
					this.RefreshDialog();
				});
				return;
			}

			// A barcode that passes the filter but yields no value changes no field.
			if (string.IsNullOrEmpty(strBarcodeValue))
			{
				return;
			}

			// Filling both fields makes a scanned number pass the equality check in OnOk.
			m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_LSNR")), strBarcodeValue);
			if (m_bLSNRBestaetigung) {
				m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_LSNR_BESTAETIGT")), strBarcodeValue);
			}
		}
		#endregion
		#endregion

		public override void OnCancel(object sender, EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name)); // m_ModalEvent ist nicht gesetzt.
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			Dispose();
		}

		/// <summary>
		/// LieferscheinNr eingeben.
		/// </summary>
		private void OnOk(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			// Lieferscheinnummer
			m_strLSNR = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_LSNR"))).Text;

			string strLSNR2 = m_strLSNR;

			// LSNR Bestätigung
			if (m_bLSNRBestaetigung)
			{
				strLSNR2 = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_LSNR_BESTAETIGT"))).Text;
			}

			// Pflichtfeld
			if (m_bMussFeld)
			{
				if (string.IsNullOrEmpty(m_strLSNR))
				{
					ShowError(LNG.DE(CWKLNG.WKT_(10232))); // Bitte eine Lieferscheinnummer angeben!
					GetElement(CWKLNG.NOWKT("IDC_LSNR")).DoFocus();
					return;
				}

				// The maximum length is read from the LSNrErfassen entry of
				// Tour-/Tourpositionsmerkmale, with the default 0. A value of 0 turns the limit
				// off; with a limit of 10, an 11-character number is rejected.
				int iMaxLen =  WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LSNrErfassen"), 2, 1, CWKLNG.NOWKT("0")).ToInt();
				if (iMaxLen > 0 && m_strLSNR.Length > iMaxLen) {
					string strMessage = string.Format(LNG.DE(CWKLNG.WKT_(77892)), iMaxLen);
					ShowError(strMessage);
					GetElement(CWKLNG.NOWKT("IDC_LSNR")).DoFocus();
					return;
				}

				// Empty or too long input moves the focus to the first field, and only a mismatch
				// moves it to the confirmation field.
				if (m_bLSNRBestaetigung && m_strLSNR != strLSNR2)
				{
					ShowError(LNG.DE(CWKLNG.WKT_(77872))); // Bitte beide Lieferscheinnummer angeben!
					GetElement(CWKLNG.NOWKT("IDC_LSNR_BESTAETIGT")).DoFocus();
					return;
				}
			}

			// LSNR speichern (nicht bei Firma BERG)
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"),CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("BERG")) {
				// The number is saved before the handler is checked, so it is stored even when no
				// handler is set.
				UpdateLSNR(m_strLSNR);
			}

			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name)); // m_ModalEvent ist nicht gesetzt {0}.DoModal()?
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Ok);
			}
			Dispose();
		}

		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}

		#region static helpers ----------------------------------------

		/// <summary>
		/// Counts the distinct VE_LSNR values among units not yet unloaded at the current position.
		/// Each GROUP BY row has a count of at least one, so each row adds one: open units numbered
		/// A, A and B give 2. No open units give 0.
		/// </summary>
		public static int GetAnzOffeneLieferscheine()
		{
			int iResult = 0;
			CDbCursorSql cursor = new CDbCursorSql();
			string strSql = string.Format(PrabordDB.CWKLNG.NOWKT(
				"SELECT COUNT(*) AS ANZ_OFFEN FROM Versandeinheit " +
				"WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}') AND (VE_ENTLADEN_STATUS = 0) GROUP BY VE_LSNR")
				, SqlText(CBcSetup.Instance.m_strTourPosID));

			cursor.Open(strSql);
			if (cursor.MoveFirst())
			{
				do
				{
					if (cursor.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ_OFFEN")) > 0)
					{
						++iResult;
					}
				}
				while (cursor.MoveNext());
			}
			cursor.Close();
			return iResult;
		}

		public static void UpdateLSNR(string strLSNR)
		{
			CDbCursorSql cursor = new CDbCursorSql();
			// Writes the same number to every unit loaded or unloaded at the current position,
			// replacing any earlier value.
			string strSql = string.Format(PrabordDB.CWKLNG.NOWKT(
				"UPDATE Versandeinheit SET VE_LSNR = '{0}' " +
				"WHERE VE_ID_TOURPOS_ENTLADEN = '{1}' OR VE_ID_TOURPOS_LADEN = '{2}'")
				, SqlText(strLSNR), SqlText(CBcSetup.Instance.m_strTourPosID), SqlText(CBcSetup.Instance.m_strTourPosID));

			cursor.SQLExecute(strSql);
		}

		private static string SqlText(string strValue)
		{
			// Doubles single quotes so a value cannot end the SQL literal early; "AB'12" becomes
			// "AB''12". Null is passed on as null.
			return strValue == null ? null : strValue.Replace("'", "''");
		}
		#endregion
	}
}
