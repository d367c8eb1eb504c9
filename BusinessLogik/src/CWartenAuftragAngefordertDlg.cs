/*
 * Waiting page shown after an order request is sent. It listens for Satzart50, Satzart51 and
 * connection status, and closes through the stored callback. A non-empty Satzart50 tour ID, or a
 * Satzart51 with at least one tour, ends with OK. A Satzart51 with no tours shows its error text
 * and sets m_bKeinAuftragGefunden; a later cancel then reports OK, so the caller can rebuild the
 * input page. For Fremdfahrer, connection errors or a 30 s timeout show an auto-closing box whose
 * handler exits the app. Otherwise an unregistered or inactive device clears the BCID, deletes its
 * queued outgoing messages and cancels.
 */
using System;
using Interfaces;
using JalreRio;

using CMDEPage = global::PageBase.CMDEPage;
using WkBasicDialog = global::PageBase.WkBasicDialog;

namespace BusinessLogik
{
	public partial class CWartenAuftragAngefordertDlg : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Public so the caller's callback can read it; only EingangSatzart51 sets it, when the
		/// answer holds no tours.
		/// </summary>
		public bool m_bKeinAuftragGefunden;

		private string m_strInfoText;
		private IWkModalDlgEventHandler m_ModalEvent;
		/// <summary>
		/// Milliseconds of the last reset, taken at page build and at each Fremdfahrer message box;
		/// the 30000 ms timeout check compares against it.
		/// </summary>
		private long m_Time;

		/// <summary>
		/// Set by EingangSatzart50 so a Satzart51 that still arrives afterwards is ignored.
		/// </summary>
		private bool m_bSA50alreadyDetected;

		public static CWartenAuftragAngefordertDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText)
		{
			return new CWartenAuftragAngefordertDlg(grafikAdapter, parent, strInfoText);
		}

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;

			return this;
		}

		public CWartenAuftragAngefordertDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText) : base((int)EWkDialogID.ID_AUFTRAG_ANGEFORDERT, grafikAdapter, parent, true)
		{
			m_bKeinAuftragGefunden = false;
			m_strInfoText = strInfoText;

			InitializePage();
		}

		/// <summary>
		/// A non-empty tour ID ends the wait. All three listeners are removed first, so no later
		/// record reaches a page that is being closed.
		/// </summary>
		/// <summary>
		/// The info text and the status line IDC_TXT_TOUR_STATUS that the record 50/51 listeners
		/// write into while the page waits for the server's answer.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel(string.Empty);
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));

			AddFiller(AutoID, BelowPreviousElement, 1);
			AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, m_strInfoText, NullWkEventHandler);
			AddFiller(AutoID, BelowPreviousElement, 1);
			AddLabel(CWKLNG.NOWKT("IDC_TXT_TOUR_STATUS"), BelowPreviousElement, CMDEPage.Size_WrapContent, string.Empty, NullWkEventHandler);
			ResumePageLayout(RootElement);

			// Taken before the listeners are added, so the first timeout counts from page build.
			m_Time = WkUtil.CurrentTimeMillis();
			WkScheduler<WkEingangSatzart50>.Instance.AddListener(EingangSatzart50);
			WkScheduler<WkEingangSatzart51>.Instance.AddListener(EingangSatzart51);
			WkScheduler<WkVerbindungsStatus>.Instance.AddListener(VerbindungsStatusListener);
		}

		private void EingangSatzart50(WkEingangSatzart50 InhaltSA50)
		{
			var strResult = InhaltSA50.GetTourID();
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("EingangSatzart50: ") + strResult);

			// Wenn Prabord den EingangSatzart51 bekommt, hat Prabord die Info, das keine weiteren Touren folgen
			if (!string.IsNullOrEmpty(strResult)) {
				m_bSA50alreadyDetected = true;

				WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
				WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);
				WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);

				// Example: tour ID "T1" shows the localized text, a blank and "(T1)".
				m_GrafikAdapter.UpdateText(
					GetElement(CWKLNG.NOWKT("IDC_TXT_TOUR_STATUS")),
					LNG.DE(CWKLNG.WKT_(73091)) + CWKLNG.BL + CWKLNG.NOWKT("(") + strResult + CWKLNG.NOWKT(")"));
				var osAdapter = MobileMain.GetOsAdapter();
				osAdapter.RunOnUiThreadSync(() =>
				{
					// OnOk runs on the UI thread; it removes the listeners again and disposes the
					// page.
					OnOk(this, EventArgs.Empty);
				});
			}
		}

		private void EingangSatzart51(WkEingangSatzart51 InhaltSA51)
		{
			if (m_bSA50alreadyDetected) return;

			WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
			WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);
			WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);

			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("EingangSatzart51: ") + InhaltSA51.m_iAnzTouren);

			// The return value is not used; the tour count and error text are read from the
			// record's fields afterwards.
			InhaltSA51.GetTouren();
			var iAnzTouren = InhaltSA51.m_iAnzTouren;
			var strFehlertext = InhaltSA51.m_strFehlerText;

			// At least one tour ends the wait with OK, like a Satzart50 tour ID.
			if (iAnzTouren > 0) {
				m_GrafikAdapter.UpdateText(
					GetElement(CWKLNG.NOWKT("IDC_TXT_TOUR_STATUS")),
					LNG.DE(CWKLNG.WKT_(73091)));

				WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
				WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
				WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);

				var osAdapter = MobileMain.GetOsAdapter();
				osAdapter.RunOnUiThreadSync(() =>
				{
					OnOk(this, EventArgs.Empty);
				});
			} else {
				// An empty error text falls back to a fixed text; otherwise it is decoded. A
				// second line is appended either way, and the page stays open.
				if (string.IsNullOrEmpty(strFehlertext)) {
					strFehlertext = LNG.DE(CWKLNG.WKT_(100029));
				}
				else {
					strFehlertext = LNG.DE(WkUtil.DecodeString(strFehlertext));
				}
				strFehlertext = strFehlertext + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(100106));
				m_GrafikAdapter.UpdateText(
					GetElement(CWKLNG.NOWKT("IDC_TXT_TOUR_STATUS")),
					strFehlertext);
				// From now on OnCancel turns into OnOk, so the caller sees the flag.
				m_bKeinAuftragGefunden = true;
			}
		}

		public override void VerbindungsStatusListener(WkVerbindungsStatus status)
		{
			// Ignores events that reach a disposed page or carry no status.
			if (status == null || InstanceIsInvalid) return;

			if (AppModus.IstFremdfahrer()) {
				// Fremdfahrer: Workaround Scheduler #7947
				VerbindungsstatusFremdfahrer(status);
				return;
			}

			// Without a BCID there is nothing to check for this device.
			if(string.IsNullOrEmpty(CBcSetup.Instance.m_strBCID)) return;

			// Either flag starts the deregistration path; listeners go first so no record arrives
			// while the error is shown.
			if (!ThreadData.Instance.g_bDeviceActivatedAtServer || ThreadData.Instance.g_bBCID_NichtRegistriert) {
				WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
				WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);
				WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);

				var strBCID = CBcSetup.Instance.m_strBCID;
				// The BCID is cleared at once; the local copy feeds the message and the delete.
				CBcSetup.Instance.m_strBCID = string.Empty;

				var strMessage = LNG.DE(CWKLNG.WKT_(98931), strBCID) + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(47161));
				ShowError(
					strMessage,
					(s, r) =>
					{
						// Flags are reset before the delete, so the next status event does not
						// repeat this path.
						ThreadData.Instance.g_bDeviceActivatedAtServer = true;
						ThreadData.Instance.g_bBCID_NichtRegistriert = false;
						using(var dbc = new CDbCursorSql()) {
							// Single quotes are doubled; the pattern matches rows whose NA_DATEN
							// holds the BCID between tabs, e.g. "AB1" matches "x\tAB1\ty".
							var sql = string.Format(CWKLNG.NOWKT("DELETE FROM Nachrichtenausgang WHERE NA_DATEN LIKE '%\t{0}\t%'"), strBCID.Replace("'", "''"));
							;dbc.SQLExecute(sql);
						}

						m_GrafikAdapter.GetKbdManager().HideSoftKbd();

						if (m_ModalEvent == null) {
							ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
							ReturnToParent();
						} else {
							m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
						}

						this.Dispose();
					});
			}
		}

		private void VerbindungsstatusFremdfahrer(WkVerbindungsStatus status)
		{
			try
			{
				// On an error, m_Time is reset and a box closing after 15000 ms is shown. Its
				// handler exits via the main dialog or FinishApp(0, 90).
				if (status.VerbindungErr()) {
					m_Time = WkUtil.CurrentTimeMillis();
					ShowMessageBoxAutoClose(
						CWKLNG.WKT_(21904),
						CWKLNG.WKT_(99401) + CWKLNG.CRLF +
						CWKLNG.WKT_(99402) + CWKLNG.CRLF +
						CWKLNG.WKT_(99403) + CWKLNG.CRLF + CWKLNG.CRLF +
						status.ToMessage(),
						15000,
						CWKLNG.WKT_(73074),
						new EventHandler((s,r) =>
						{
							if (WkSessionData.Instance.m_PrabordDlg != null) {
								WkSessionData.Instance.m_PrabordDlg.ExitOnClick(this, EventArgs.Empty);
							} else {
								MobileMain.GetOsAdapter().FinishApp(0, 90);
							}
						}));
				}
				else
				{
					// Example: a connection-OK status 31 s after m_Time shows the timeout box and
					// resets m_Time, so the next one needs another 30 s.
					if (status.VerbindungOk() && (WkUtil.CurrentTimeMillis() - m_Time) > 30000) {
						m_Time = WkUtil.CurrentTimeMillis();
						ShowMessageBoxAutoClose(
							CWKLNG.WKT_(21904),
							CWKLNG.WKT_(99401) + CWKLNG.NOWKT(" (Timeout)") + CWKLNG.CRLF +
							CWKLNG.WKT_(99404) + CWKLNG.CRLF + CWKLNG.WKT_(99405),
							15000,
							CWKLNG.WKT_(73074),
							new EventHandler((s, r) =>
							{
								if (WkSessionData.Instance.m_PrabordDlg != null) {
									WkSessionData.Instance.m_PrabordDlg.ExitOnClick(this, EventArgs.Empty);
								} else {
									MobileMain.GetOsAdapter().FinishApp(0, 90);
								}
							}));
					}
				}
			}
			catch (Exception ex)
			{
				WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("VerbindungsstatusFremdfahrer: ") + ex.Message);
			}
		}

		public void OnOk(object sender, EventArgs e)
		{
			// Guards against a second call after disposal, e.g. a record event racing a button
			// press.
			if (InstanceIsInvalid) return;
			WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
			WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);
			WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);

			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			if (m_ModalEvent == null) {
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent();
			} else {
				m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
			}

			this.Dispose();
		}

		public override void OnCancel(object sender, EventArgs args)
		{
			// After a "no order" answer, cancel reports OK so the caller rebuilds the input page
			// instead of refreshing the parent.
			if (m_bKeinAuftragGefunden) {
				OnOk(this, EventArgs.Empty);
				return;
			}

			if (InstanceIsInvalid) return;


			// Only a confirmed question removes the listeners and cancels; the second handler is
			// empty, so the page keeps waiting.
			ShowQuestion(
				LNG.DE(CWKLNG.WKT_(95257)),
				new EventHandler((s1, r1) =>
				{
					WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
					WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);
					WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);

					m_GrafikAdapter.GetKbdManager().HideSoftKbd();

					if (m_ModalEvent == null) {
						ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
						ReturnToParent();
					} else {
						m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
					}

					Dispose();
				}),
				new EventHandler((s2, r2) =>
				{
				}));
		}

		/// <summary>
		/// Explicit interface member that forwards to the base implementation.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}

	}
}
