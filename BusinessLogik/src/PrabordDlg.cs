/*
 * Builds and rebuilds a page dialog for the current tour, with its own tour-related state and GSM
 * display flags. Both static factories first set the shared m_showGSMBars flag from the device
 * model name, then construct a page. The constructor registers the new instance in WkSessionData,
 * stores its arguments, reads tour data and then calls InitializePage. RefreshDialog replaces the
 * page with a fresh instance on a child adapter, moves the named controls across, and then tears
 * the old instance down.
 */
using Interfaces;
using System;
using WkBase;
using JalreRio;

using BusinessImpl.Dialoge;

namespace BusinessLogik
{
	public partial class PrabordDlg : PrabordBasePage, IHasFktForUIThread
	{
		// --- Members
		private bool m_bEntsorgungsCodesDefiniert;
		private bool m_bTourStationScannen;
		private bool m_bTourAbgeben;
		private int m_iGasRueckerfassung;
		private bool m_Compact = false;
		private IWkGrafikElement m_WebView;
		private bool m_bStart;
		private IWkGrafikElement m_ListView;
		private bool m_bFahrerAuswahlDlgWegenFahrenOhneFahrer;
		/// <summary>
		/// Stays null until a timer is assigned, so RefreshDialog cancels it only when one exists.
		/// </summary>
		private IWkCountDownTimer m_Timer = null;

        /// <summary>
        /// Set from the constructor and passed on to the replacement in RefreshDialog, so a rebuilt
        /// page gets the same value.
        /// </summary>
        public int m_htmlPosY = 0;
		private int m_scrollPosition;

        private bool m_bShowHorn;

		// GSM RelatedVariables ---------
		private static int m_GSM_LEVEL = 0;
		private static bool m_SIG_ERR = false;
		private static bool m_CancelUpdateMessage = false;
		private static bool m_LanguageIsLoaded = false;
		private bool m_bUseHtmlForTPList = true;
        private int m_iTourPosStatus = -1;
		/// <summary>
		/// Both factories pass -1 here, and RefreshDialog forwards the current value to the new
		/// instance.
		/// </summary>
		private int m_iDauerManuellePause = -1;

		private static bool toLandscape = false;

		private bool m_bShowGSM = true;
        private int m_iAusZeitSEK = -1;

        bool MailListenerLocked = false;
        bool TourListenerLocked = false;

        ConnectionDashButtonController connectionDashButtonController;

		// --- Constructor
		public static PrabordDlg ShowPageAppStart(IWkGrafik grafikAdapter)
		{

			// Static, so the value is shared by all instances and set again on every factory call;
			// it is true only when the device model name equals this fixed string.
			m_showGSMBars = MobileMain.GetOsAdapter().DeviceModelName() == CWKLNG.NOWKT("A-317");

			// App-start variant: no parent, pause value -1, HTML position 0 and bStart true.
			return new PrabordDlg(grafikAdapter, null,-1,0, true);
		}
		public static PrabordDlg ShowPage(IWkGrafik grafikAdapter, IWkBasicDialog parent, int htmlPosY)
		{
			m_showGSMBars = MobileMain.GetOsAdapter().DeviceModelName() == CWKLNG.NOWKT("A-317");

			// Same as the app-start path, but with the caller's parent and HTML position, and
			// bStart false.
			return new PrabordDlg(grafikAdapter, parent,-1, htmlPosY, false);
		}
		public PrabordDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent,int iDauerManuellePause, int htmlPosY, bool bStart)
			: base(1, grafikAdapter, parent, false)
		{
            // The reference is set before initialization, so the most recently constructed
            // instance is the one held in the session; a refresh replaces it with the new dialog.
            WkSessionData.Instance.m_PrabordDlg = this;
			m_iDauerManuellePause = iDauerManuellePause;
			m_htmlPosY = htmlPosY;
			m_bStart = bStart;

			// This order sets the tour status and m_iTourPosStatus before InitializePage runs.
			InitializeData();
			InitializePage();

		}

		// --- Methods
		public override void RefreshDialog()
		{
			// Scan input, the timer and scheduler callbacks are detached from the old instance
			// before the replacement is built, so it no longer reacts to them.
			RemoveScanListener();

			if (m_Timer != null)
				m_Timer.Cancel();

			// Without a graphics adapter, only the listener and timer cleanup above happens; no
			// new dialog is built and Dispose is not called.
			if (m_GrafikAdapter != null)
			{
				SchedulerContainer.Instance.RemoveAllListeners(this);

				// Device-Rotation führt zu Neuerstellung des Dialoges, hierfür brauche ich ein eigenes Objekt des Dialoges um im
				// ausgewählten Fahrer den realen Fahrer und nicht den letzten manuell ausgewählten FAhrer zu haben
				PrabordDlg dlg = new PrabordDlg(m_GrafikAdapter.CreateAdapterForChildPage(null, false), m_Parent, m_iDauerManuellePause, m_htmlPosY, false);


				// Carries the controls with these IDs from the old container into the new dialog's
				// adapter, including every signal icon variant for levels 0 to 5 with error,
				// no-connection and night combinations.
				dlg.m_GrafikAdapter.UpdateContainer(m_GrafikAdapter,
										new string[] {CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN"),
	                                                  CWKLNG.NOWKT("IDC_FAHRER_DASH"),
												      CWKLNG.NOWKT("IDC_FAHRER"),
												      CWKLNG.NOWKT("IDC_AKTION"),
                                                      CWKLNG.NOWKT("IDC_MAIL"),
											          CWKLNG.NOWKT("IDC_ZIELADRESSE"),
											          CWKLNG.NOWKT("IDC_LAUFENDE_KM"),

													  CWKLNG.NOWKT("IDC_GPRS_SIG_0"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_0_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_0"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_0_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_0_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_0_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_0_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_0_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_1"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_1_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_1"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_1_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_1_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_1_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_1_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_1_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_2"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_2_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_2"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_2_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_2_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_2_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_2_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_2_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_3"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_3_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_3"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_3_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_3_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_3_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_3_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_3_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_4"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_4_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_4"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_4_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_4_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_4_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_4_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_4_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_5"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_5_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_5"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_5_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_5_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_5_NACHT_ERR"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_5_NACHT"),
													  CWKLNG.NOWKT("IDC_GPRS_SIG_NO_CON_5_NACHT_ERR"),



													  });
				if (m_GrafikAdapter != null)
				{
					m_GrafikAdapter.ClearContainer(); // lässt parent weiterleben -> parent grafikAdapter muss auch ClearContainer() bekommen!

					this.OnDestroy(); // offener Gedanke: wenn Gesamterzeugung aus nur einem Container besteht kann ClearContainer entfaellen!!!
				}

				// Runs after OnDestroy, which ends this instance; the new dlg created above takes
				// its place.
				Dispose();
			}
		}

		/// <summary>
		/// The override is empty, so a cancel on this page has no effect.
		/// </summary>
		public override void OnCancel(object sender, System.EventArgs args)
        {
        }

		public void OnInfo(object sender, System.EventArgs args)
        {
            // The text is a translated heading, a colon and line break, then the system info
            // string.
            ShowInformation(LNG.DE(CWKLNG.WKT_(72994 /* System-Informationen*/)) + CWKLNG.NOWKT(":\n") + TourenUtils.GetSystemInfo());
		}

        public void OnTest(object sender, System.EventArgs args)
        {
            // CTourVerladenTourPositionen is initialized with this adapter before the module
            // dialog opens.
            CTourVerladenTourPositionen.Init(m_GrafikAdapter);
            string strRefNummer = "9000";
            // Opens the storage module with fixed tour and reference values without blocking, and
            // the callback returns to the parent with true.
            CLagerModul.ShowDialog(m_GrafikAdapter, this, "607539/20220110", "strTourBez", strRefNummer, false).DoModalNotBlocking(delegate (IWkModalDlg s1, WkModalDlgResult r1)
            {
                s1.ReturnToParent(true);
            });
        }

        public void OnExportDB(object sender, System.EventArgs args)
        {
			// Delegates the export to the database singleton.
			PrabordDB.Instance.ExportDB();
        }

		private void InitializeData()
		{
            // The tour status is set first; the position status is then read for the tour and
            // position IDs held in the setup singleton.
            TourenUtils.TourStatusSetzen();
		    m_iTourPosStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
		}
	}
}
