/*
 * Asks for an order number, typed, scanned or taken from an incoming Satzart50 tour ID, and passes
 * it to the callback stored by DoModalNotBlocking. AuftragAnfordern drives the flow. On OK it
 * removes the parent's Satzart50 listener, writes a Satzart100 with "requestID|tourPosID", sets
 * the ping time to 10 and opens CWartenAuftragAngefordertDlg. When that wait page closes, the ping
 * time is restored from the ini file. On cancel, the parent's tab holders are refreshed. If no
 * callback is set, OK and cancel show an error and return to the parent.
 */
using System;
using CommonUtilities;
using Interfaces;
using JalreRio;

using CMDEPage = global::PageBase.CMDEPage;
using WkBasicDialog = global::PageBase.WkBasicDialog;

namespace BusinessLogik
{
	public partial class CAuftragAnfordern : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Set by OnOk from the edit field or by EingangSatzart50 from the tour ID; the OK branch
		/// of AuftragAnfordern reads it to build the Satzart100 text.
		/// </summary>
		public string m_strRequestID { get; private set; }

		/// <summary>
		/// Stored by DoModalNotBlocking; RefreshDialog copies it to the replacement page so the
		/// same continuation survives a rebuild.
		/// </summary>
		private IWkModalDlgEventHandler m_ModalEvent;

		/// <summary>
		/// Set on the first non-empty tour ID so that any further Satzart50 event reaching this
		/// page is dropped.
		/// </summary>
		private bool m_bSA50alreadyDetected;

		public static void AuftragAnfordern(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourPosID)
		{
			// The constructor already builds the page; the chained call only stores the lambda,
			// which runs later from OnOk, OnCancel or EingangSatzart50.
			ShowDialog(grafikAdapter, parent)
				.DoModalNotBlocking((s, r) =>
					{
						// parent must be a CAufgaben here and below, or the casts throw
						// InvalidCastException.
						if (r.Status == WkModalDlgResult.CANCEL) {
							// Refresh alle Tabholder
							var aufgaben = (CAufgaben)parent;
							aufgaben.RefreshTabhholder(s);
							return;
						}

						var dlg = (CAuftragAnfordern)s;
						if (r.Status == WkModalDlgResult.OK) {
							// Scheduler anhalten
							WkScheduler<WkEingangSatzart50>.Instance.RemoveListener((IWkDisposable)parent);

							var strOpRequestID = dlg.m_strRequestID;
							// Example: request ID "4711" and tour position "12" give "4711|12".
							var strTextSa100 = strOpRequestID + CWKLNG.NOWKT("|") + strTourPosID;
							PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(30, strTextSa100, 0);

							// This short ping time stays in force until the wait page's callback
							// sets it back.
							PrabordService.Instance.SetNewPingTime(10);

							var strInfoTextWarten = string.Format(CWKLNG.WKT_(100030), strOpRequestID);
							CWartenAuftragAngefordertDlg.ShowDialog(grafikAdapter, dlg, strInfoTextWarten)
								.DoModalNotBlocking((s1, r1) =>
								{
									var dlgWarten = (CWartenAuftragAngefordertDlg)s1;
									// Pingtime aus inifile holen, mindestens 60
									var iPingtime = WkSessionData.Instance.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("pingtime"), 120);
									if (iPingtime < 60) iPingtime = 60;
									PrabordService.Instance.SetNewPingTime(iPingtime);

									// If no order was found, the input dialog is rebuilt with the
									// same callback, so the driver can enter another number.
									if (r1.Status == WkModalDlgResult.OK && dlgWarten.m_bKeinAuftragGefunden) {
										dlg.RefreshDialog();
										return;
									}

									// Every other outcome of the wait page, including cancel,
									// refreshes the parent's tab holders with the wait page as
									// sender.
									var dlgAufgaben = (CAufgaben)parent;
									dlgAufgaben.RefreshTabhholder(s1);
								});
						}
					});
		}

		public static CAuftragAnfordern ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
		{
			return new CAuftragAnfordern(grafikAdapter, parent);
		}

		/// <summary>
		/// Only stores the callback and returns this so the call can chain; it does not show
		/// anything.
		/// </summary>
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;

			return this;
		}

		/// <summary>
		/// Both stay empty in this class and are passed to WkBarcode.ProcessInput on every text
		/// change.
		/// </summary>
		private string prefix = "";
		private string suffix = "";

		public CAuftragAnfordern(IWkGrafik grafikAdapter, IWkBasicDialog parent) : base((int)EWkDialogID.ID_AUFTRAG_ANFORDERN, grafikAdapter, parent, true)
		{
			InitializePage();
		}

		/// <summary>
		/// Barcode scans are ignored while this page is not in the foreground and when the code is
		/// empty. Otherwise the code fills the field and submits at once.
		/// </summary>
		/// <summary>
		/// The order number field IDC_EDIT_AUFTRAGS_NUMMER (typed or scanned); a record 50 from the
		/// office that names an order also ends the dialog.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel("");

			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.2, 0.1);
			AddMenueBarItem(PrabordIcons.IDI_EXTRAS, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_EXTRAS_22411), new EventHandler(OnExtras));
			AddMenueBarSpace(0.2, 0.1);
			AddMenueBarItem(PrabordIcons.IDI_INFO, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(72994)), new EventHandler(wv));
			AddMenueBarSpace(0.2, 0.1);
			AddMenueBarItem(PrabordIcons.IDI_DELETE, CMDEPage.VISIBLE, string.Empty, new EventHandler(ww));
			AddMenueBarSpace(0.2, 0.1);
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
			SetHeader();

			AddFiller(AutoID, BelowPreviousElement, 1);
			// OnOk and OnEditTextScanning share one WkEventHandler on the edit box, which also
			// takes the initial focus.
			AddEditBox(CWKLNG.NOWKT("IDC_EDIT_AUFTRAGS_NUMMER"), BelowPreviousElement, EditTextProps(1), string.Empty, new WkEventHandler(OnOk, OnEditTextScanning)).DoFocus();

			AddScanListener(OnProcessScanning);
			// EingangSatzart50 removes this listener again once a tour ID arrives.
			WkScheduler<WkEingangSatzart50>.Instance.AddListener(new WkScheduler<WkEingangSatzart50>.ChangedEventHandler(EingangSatzart50));

			ResumePageLayout(RootElement);
		}

		private void OnProcessScanning(IWkScanResult scanResult)
		{
			if (scanResult == null) return;
			if (!IamForeground()) return;

			var strBarcodeScanner = scanResult.Barcode;
			if (string.IsNullOrEmpty(strBarcodeScanner)) return;

			m_GrafikAdapter.UpdateText(
				GetElement(CWKLNG.NOWKT("IDC_EDIT_AUFTRAGS_NUMMER")),
				strBarcodeScanner);

			// A scan submits at once, so an empty or bad code is handled by OnOk's own check.
			OnOk(this, EventArgs.Empty);
		}

		public override void RefreshDialog()
		{
			// The replacement page starts with an empty field and the same callback; this page is
			// disposed right after.
			var dlg = new CAuftragAnfordern(m_Parent.m_GrafikAdapter, m_Parent);
			dlg.m_ModalEvent = this.m_ModalEvent;
			this.Dispose();
		}

		/// <summary>
		/// Left empty, so connection status changes do nothing on this page.
		/// </summary>
		public override void VerbindungsStatusListener(WkVerbindungsStatus status)
		{
		}

		private void EingangSatzart50(WkEingangSatzart50 InhaltSA50)
		{
			if (m_bSA50alreadyDetected) return;
			var strResult = InhaltSA50.GetTourID();
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("EingangSatzart50: ") + strResult);
			if (!string.IsNullOrEmpty(strResult)) {
				m_bSA50alreadyDetected = true;

				WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);
				WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);

				m_strRequestID = strResult;
				var osAdapter = MobileMain.GetOsAdapter();
				// The callback and the Dispose in DoModalEvent run on the UI thread while this
				// handler waits for them.
				osAdapter.RunOnUiThreadSync(() =>
				{
					DoModalEvent();
				});
			}
		}

		private void OnEditTextScanning(object sender, EventArgs args)
		{
			if (sender == null)
				return;
			if (!(sender is IWkTextWatcher))
				return;
			if (((IWkTextWatcher)sender).s == null)
				return;

			// A non-null result replaces the field text; with null the typed text stays unchanged.
			var barcode = WkBarcode.ProcessInput(((IWkTextWatcher)sender).s, prefix, suffix);
			if (barcode != null) {
				m_GrafikAdapter.UpdateText(
					GetElement(CWKLNG.NOWKT("IDC_EDIT_AUFTRAGS_NUMMER")),
					barcode);
			}
		}

		public void OnOk(object sender, EventArgs e)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			var input = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_AUFTRAGS_NUMMER"))).Text;
			// prefix und suffix entfernen aus input
			var strPrefix = "";
			var strSuffix = "";
			// With both affixes empty, a null result means the raw field text is used as the
			// request ID.
			var barcode = WkBarcode.ProcessInput(input, strPrefix, strSuffix);
			// falls prefix und suffix gefunden wurde, diese entfernt zurückgeben
			if (barcode != null) {
				this.m_strRequestID = barcode;
			} else {
				this.m_strRequestID = input;
			}

			// Example: an empty field gives an empty ID, so an error is shown and the page stays
			// open.
			if (string.IsNullOrEmpty(this.m_strRequestID)) {
				ShowError(LNG.DE(CWKLNG.WKT_(77982)));
				return;
			}
			DoModalEvent();
		}

		/// <summary>
		/// Reports Ok to the callback, or shows an error and returns to the parent when none is
		/// set; the page is disposed in both cases.
		/// </summary>
		private void DoModalEvent()
		{
			if (m_ModalEvent == null) {
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent();
			} else {
				m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
			}

			this.Dispose();
		}

		/// <summary>
		/// Same pattern as DoModalEvent but with Cancel, after hiding the soft keyboard.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			if (m_ModalEvent == null) {
				ShowError(LNG.DE(CWKLNG.WKT_(72958)));
				ReturnToParent();
			} else {
				m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
			}

			this.Dispose();
		}

		public void OnExtras(object sender, EventArgs e)
		{
			CExtras.ShowDialog(m_GrafikAdapter, this);
		}

		/// <summary>
		/// Explicit interface member that forwards to the base implementation.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}

		private void wv(object s, EventArgs r)
		{
			// Shows the system info text from TourenUtils under the menu item's title.
			ShowInformation(LNG.DE(CWKLNG.WKT_(72994)) + CWKLNG.NOWKT(":\n") + TourenUtils.GetSystemInfo());
		}

		private void ww(object s, EventArgs r)
		{
			// Clears the order number field and puts the focus back into it.
			var strResult = "";
			m_GrafikAdapter.UpdateText(
				GetElement(CWKLNG.NOWKT("IDC_EDIT_AUFTRAGS_NUMMER")),
				strResult);
			GetElement(CWKLNG.NOWKT("IDC_EDIT_AUFTRAGS_NUMMER")).DoFocus();
		}
	}
}
