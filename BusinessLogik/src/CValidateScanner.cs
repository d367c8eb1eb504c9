/*
 * Scanner test page: the user scans a barcode into a single edit box, and a change of its text
 * leads to OnScan evaluating it. Depending on a system setting and on whether
 * WkBarcode.ProcessInput returns a result, OnScan shows either a success message or an error
 * message. The success message contains the processed barcode and, when recognised, its symbology.
 * On devices where Zebra DataWedge is available, the error adds the required DataWedge settings
 * and a button that clears the box and launches the DataWedge apps. Dismissing the success
 * message, or the error's first button, returns to the parent page.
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
	/// <summary>Validates the used scanner device.</summary>
	public class CValidateScanner : PrabordBasePage
	{
		#region ShowDialog

		/// <summary>Show me</summary>
		public static CValidateScanner ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strStandortNr, string strStandortTyp)
		{
			return new CValidateScanner(grafikAdapter, parent, strStandortNr, strStandortTyp);
		}

		#endregion
		
		/** ************************************************* **/
		public CValidateScanner(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strStandortNr, string strStandortTyp)
			: base(694,  grafikAdapter, parent, false)
		{
			// Scans also reach the base class's default handler, which is registered before the
			// page is built.
			AddScanListener(base.DefaultOnProcessScanning);

			InitializeData();
			
			InitializePage();
		}

		/** ************************************************* **/
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel(string.Empty);
			AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddLabel(AutoID, PlaceNotSpecified, Size_WrapContent, CWKLNG.WKT_(83155) + CWKLNG.COLON, NullWkEventHandler);
			AddEditBox(CWKLNG.NOWKT("IDC_SCANBOX_SCANTEST"), BelowPreviousElement, EditTextProps(1), "", new WkEventHandler(null, OnScanTextChanged)).DoFocus();
			ResumePageLayout(RootElement);
		}

		/** ************************************************* **/
		public override void SetActionBar(string dlgtitel)
		{
			CreateStdActionBar(dlgtitel).SetActionBar();
		}
		
		/** ************************************************* **/
		/// <summary>Init the data.</summary>
		public void InitializeData()
		{
		}
		
		/** ************************************************* **/
		public override void OnCancel(object sender, EventArgs args)
		{
			ReturnToParent(true);
		}

		private WkRetardEventHandler processScan;
		
		/** ************************************************* **/
		private void OnScanTextChanged(object sender, EventArgs args)
		{
			// The handler is created only once; later text changes while processScan is set create
			// no other, and only the DataWedge button resets it to null.
			if (null == processScan)
				processScan = new WkRetardEventHandler (500, OnScan);
		}
		
		/** ************************************************* **/
		private void OnScan(object sender, EventArgs args)
		{
			string barcode = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_SCANBOX_SCANTEST"))).Text;
			if (string.IsNullOrEmpty(barcode))
				return;

			// Reads the value at position 6 of Scannen/ScanKeyEvent, defaulting to "0"; when it is
			// "2", the test ends with the information message without evaluating the barcode.
			string strScannen = WkSessionData.Instance.INI_System.GetIniValueFromPos(CWKLNG.NOWKT("Scannen"), CWKLNG.NOWKT("ScanKeyEvent"), 6, 0, CWKLNG.NOWKT("0"));
			if(strScannen == CWKLNG.NOWKT("2"))
			{
				ShowInformation(CWKLNG.WKT_(80163), (r, s) => { ReturnToParent(true); });
				return;
			}


			// The empty prefix and suffix are passed to ProcessInput and are also quoted in the
			// DataWedge settings text below.
			string strPrefix = "";
			string strSuffix = "";
			string strProcessedBarcode = WkBarcode.ProcessInput (barcode, strPrefix, strSuffix);
			// The symbology is taken from the raw barcode, not the processed one, and is added to
			// the message only when it is recognised.
			BarcodeSymbology symo = BarcodeSymbology.GetFromAimBarcode(barcode);
			string strText = CWKLNG.CRLF + CWKLNG.WKT_(83155) + CWKLNG.NOWKT(":\r\n     ") + strProcessedBarcode;
			if (symo != null)
				strText += CWKLNG.CRLF + CWKLNG.WKT_(6552) + CWKLNG.COLONBL + symo.Symbology; 
				
			// A non-null processed barcode counts as success.
			if (strProcessedBarcode != null)
			{
				ShowInformation(CWKLNG.WKT_(80163) + CWKLNG.NOWKT(".") + strText, (r, s) => { ReturnToParent(true); });
				return;
			}
			
			string strPraefButtonTitle = CWKLNG.WKT_(96502);
			string strResult = Environment.NewLine + CWKLNG.WKT_(80164) + Environment.NewLine +
				Environment.NewLine + CWKLNG.WKT_(35993);
			// Without DataWedge, the error shows only the general text with the default second
			// button title.
			if (MobileMain.GetOsAdapter().IsZebraDataWedgeAvailable ())
			{
				strPraefButtonTitle = CWKLNG.NOWKT("DataWedge");
				strResult +=
                    Environment.NewLine + Environment.NewLine + CWKLNG.NOWKT("_______________________________") + Environment.NewLine + Environment.NewLine +
					Environment.NewLine + CWKLNG.NOWKT("Erforderl. Konfig. DataWedge:") +
					Environment.NewLine + Environment.NewLine + CWKLNG.NOWKT("Profil Profil0: aktiv") +
					Environment.NewLine + CWKLNG.NOWKT("Barcode-Eingabe: aktiv") +
					Environment.NewLine + CWKLNG.NOWKT("Tastenanschlag-Ausg. | aktiv") +
					Environment.NewLine + CWKLNG.NOWKT("Tastenanschlag-Ausgabe:") +
					Environment.NewLine + CWKLNG.NOWKT("\tEinfache Datenformatierung:") +
					Environment.NewLine + CWKLNG.NOWKT("\t\taktiviert") +
					Environment.NewLine + CWKLNG.NOWKT("\t\tDatenpräfix | \"") + strPrefix + CWKLNG.NOWKT("\"") +
					Environment.NewLine + CWKLNG.NOWKT("\t\tDatensuffix | \"") + strSuffix  + CWKLNG.NOWKT("\"") +
					Environment.NewLine + CWKLNG.NOWKT("\t\tDaten Senden | aktiv");
			}
				
			// The first button hides the keyboard and returns to the parent. The second clears the
			// box on the UI thread and resets processScan, so the next text change creates a new
			// handler. It then starts the three DataWedge apps in turn and stays on this page.
			ShowMessageBoxFehler (CWKLNG.WKT_(3895), strResult, CWKLNG.WKT_(22799), (r,s) => { m_GrafikAdapter.GetKbdManager().HideSoftKbd(); ReturnToParent(true); }, strPraefButtonTitle, (object s, EventArgs r) =>
            {
				MobileMain.GetOsAdapter().RunOnUiThread(
					delegate
				{
					((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_SCANBOX_SCANTEST"))).Text = "";
				});
                processScan = null;

				MobileMain.GetOsAdapter().StartActivity(WkExtAppUri.SymbolDataWedge);
				MobileMain.GetOsAdapter().StartActivity(WkExtAppUri.MotorolaDataWedge);
				MobileMain.GetOsAdapter().StartActivity(WkExtAppUri.M3DataWedge);
			}, null, null);
		}
	}


}
