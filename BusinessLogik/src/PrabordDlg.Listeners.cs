/*
 * Reacts to device and service notifications for the main dashboard page: telephony, power,
 * ignition, connection state, message queue counts, location and activity changes each update
 * shared flags and named screen elements. The background tick drives the standstill warnings and
 * the ignition-off shutdown. Several handlers check InstanceIsInvalid first. XForm builds route
 * connection state and message counts through a lazily created ConnectionDashButtonController
 * instead of text fields. UI work from other threads goes through RunOnUiThread, either with a
 * lambda or via FkTForUIThread, which refreshes the whole dialog, and the target-address handlers
 * pick a follow-up dialog from the clicked address prefix or the tour status.
 */
using System;

namespace BusinessLogik
{
	public partial class PrabordDlg : PrabordBasePage, Interfaces.IHasFktForUIThread
	{

		/// <summary>
		/// Updates the signal bars and the provider label. It returns early when bars are disabled,
		/// when no telephony object is given, or when the page has no IDC_GPRS_SIG_0 element, so
		/// pages without the bar layout stay untouched.
		/// </summary>
		private void TelefonListener(Interfaces.IWkTelephony telefon)
		{
			if (!m_showGSMBars)
			{
				return;
			}
			if (telefon == null)
			{
				return;
			}

			if (!ExistsElement(CWKLNG.NOWKT("IDC_GPRS_SIG_0")))
			{
				return;
			}

			m_GSM_LEVEL = telefon.SignalLevel;

			SetGSMStatus();

			String strOperatorName = telefon.NetworkOperatorName;
			// When no operator name is reported, the label falls back to one of two texts, chosen
			// by whether the OS telephony reports an ICC card.
			if (String.IsNullOrEmpty(strOperatorName))
			{
			    if (!MobileMain.GetOsAdapter().GetTelephony().HasIccCard)
			    {
			        strOperatorName = JalreRio.LNG.DE(CWKLNG.WKT_(77506)); //"Kein SIM-Karte"); // Ist noch im Prabord-DB so definiert !!
			    }
			    else
			    {
			        strOperatorName = JalreRio.LNG.DE(CWKLNG.WKT_(77507)); //"Suche Provider");
			    }
            }
			// The explicit cast throws InvalidCastException if the IDC_PROVIDER element does not
			// implement IWkHasText.
			Interfaces.IWkHasText hasText = (Interfaces.IWkHasText) GetElement(CWKLNG.NOWKT("IDC_PROVIDER")  );
			hasText.Text = strOperatorName;
			// Roaming is read from the OS adapter's telephony rather than from the passed object.
			// Roaming switches the text to a warning colour (yellow on black at night, red on
			// white by day); otherwise the text uses the normal contrast colour for the mode.
			if (JalreRio.WkEnvironment.Instance.NightMode)
			{
				if (MobileMain.GetOsAdapter().GetTelephony().IsNetworkRoaming)
				{
					hasText.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Yellow));
				}
				else
				{
					hasText.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
				}
				hasText.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black));
			}
			else
			{
				if ( MobileMain.GetOsAdapter().GetTelephony().IsNetworkRoaming)
				{
					hasText.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Red));
				}
				else
				{
					hasText.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black));
				}
				hasText.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
			}
		}

		private void CANListener(JalreRio.IWkCANData aCANData)
		{
		}

		/// <summary>
		/// Sends a Satzart911 battery status record only when the power connection reports a
		/// changed battery status; other power events are ignored.
		/// </summary>
		private void PowerConnectionListener(Object sender, EventArgs args)
		{
			if (MobileMain.GetOsAdapter().GetPowerConnection().BatteryStatusChanged)
			{
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_SYSTEM_BATT);
			}

            return;
		}

		/// <summary>
		/// The first notification while `initial` is set is consumed without reading the ignition.
		/// Later ones refresh m_Ignition, which ZuendungsUeberwachung also reads.
		/// </summary>
		private void AutomotiveGenSensorListener(JalreRio.IWkAutomotiveGenSensorData aSensorData)
		{
			if (initial)
			{
				initial = false;
				return;
			}

			m_Ignition = DeviceHardware.GetIgnitionState();

			// Keep-awake is requested for any non-zero state, including negative values, because
			// this runs before the negative check returns.
			MobileMain.GetOsAdapter().SetStatusKeepAwake(m_Ignition != 0);

			// A negative state skips the indicator update, and ZuendungsUeberwachung ignores it as
			// well.
			if (m_Ignition < 0)
			{
				return;
			}
			if (!ExistsElement(CWKLNG.NOWKT("IDC_IGNITION_ON")))
			{
				return;
			}

			// Exactly one of the two ignition icons is shown: 0 shows IDC_IGNITION_OFF and any
			// positive value shows IDC_IGNITION_ON. Only the ON element's presence is checked.
			if (m_Ignition == 0)
			{
				GetElement(CWKLNG.NOWKT("IDC_IGNITION_ON")).Visible(false);
				GetElement(CWKLNG.NOWKT("IDC_IGNITION_OFF")).Visible(true);
			}
			else
			{
				GetElement(CWKLNG.NOWKT("IDC_IGNITION_ON")).Visible(true);
				GetElement(CWKLNG.NOWKT("IDC_IGNITION_OFF")).Visible(false);
			}
		}

		/// <summary>
		/// Callback target for RunOnUiThread(this) from TourListener. Any exception from
		/// RefreshDialog is logged and swallowed so it does not leave the UI-thread callback.
		/// </summary>
		public void FkTForUIThread(Object tag)
		{
			try
			{
				RefreshDialog();
			}
			catch (Exception ex)
			{
				JalreRio.WkEnvironment.Instance.Logger.error("PrabordMain: FkTForUIThread " + ex.ToString());
			}
		}

		/// <summary>
		/// A null tourdata is a request to refresh the whole page. A non-null one updates the
		/// new-tour marker and the target field for status 1 and 2; other statuses change nothing.
		/// </summary>
		public void TourListener(ProgrammTourStatus tourdata)
		{

		    if (tourdata == null)
		    {
		        // The check-and-set under lock(this) lets only one caller through while
		        // TourListenerLocked is set, so repeated null notifications schedule at most one
		        // refresh until the flag is cleared.
		        lock (this)
		        {
		            if (TourListenerLocked)
		                return;
		            TourListenerLocked = true;
		        }
		        // The refresh is posted only when this page is the current one.
		        if (PageBase.WkBasicDialog.CurrentPage == this)
		            MobileMain.GetOsAdapter().RunOnUiThread(this);
				return;
			}

		    Interfaces.IWkGrafikElement feldZiel = null;
		    if (ExistsElement(CWKLNG.NOWKT("IDC_ZIELADRESSE"))){
		        feldZiel = GetElement(CWKLNG.NOWKT("IDC_ZIELADRESSE"));
		    }

		    // Status 1 raises the new-tour signal and writes the fixed no-tour text into the
		    // target field.
		    if (tourdata.Status == 1)
		    {
		        SetNeueTourSichbarkeit(true);

		        if (feldZiel != null)
		        {
		            string strZiel = JalreRio.LNG.DE(CWKLNG.WKT_(73153)); // KEINE TOUR
		            m_GrafikAdapter.UpdateText(feldZiel, strZiel + CWKLNG.CR);
		        }
		    }
		    else if (tourdata.Status == 2)
		    {
		        // Status 2 clears the signal and shows the address of the current tour position
		        // taken from CBcSetup.m_strTourPosID.
		        SetNeueTourSichbarkeit( false );

		        if (feldZiel != null)
		        {
					string strZiel = TourenUtils.GetTargetAdress(CBcSetup.Instance.m_strTourPosID);
					m_GrafikAdapter.UpdateText(feldZiel, strZiel + CWKLNG.CR);
				}
			}
		}
		/// <summary>
		/// Keeps the shared CBcSetup.m_bSignalNeuesEreignis flag, the IDC_NEUE_TOUR_MELDEN icon and
		/// the signal tone in step. The tone starts or stops even on pages without the icon, and
		/// when shown the icon's visibility still follows m_bShowHorn.
		/// </summary>
		public void SetNeueTourSichbarkeit(bool bVisible)
		{
			CBcSetup.Instance.m_bSignalNeuesEreignis = bVisible;
			if (bVisible)
			{
				if (ExistsElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")))
				{
					GetElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")).Visible(m_bShowHorn);
				}
				StartSignalton();
			}
			else
			{
				if (ExistsElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")))
				{
					GetElement(CWKLNG.NOWKT("IDC_NEUE_TOUR_MELDEN")).Visible(false);
				}
				StopSignalton();
			}
		}

		/// <summary>
		/// Picks the XForm or the legacy handling on each notification from the environment
		/// setting.
		/// </summary>
		private void VerbindusgstatusListener(WkVerbindungsStatus status)
		{
			if (JalreRio.WkEnvironment.Instance.IsXForm)
			{
				VerbindusgstatusListener_XForm(status);
			}
			else
			{
				VerbindusgstatusListener_Legacy(status);
			}
		}

		/// <summary>
		/// Creates the dash button controller on first use, since this listener or either message
		/// listener may be the first to need it.
		/// </summary>
		private void VerbindusgstatusListener_XForm(WkVerbindungsStatus status)
		{
			if (connectionDashButtonController == null)
			{
				connectionDashButtonController = new BusinessImpl.Dialoge.ConnectionDashButtonController(m_GrafikAdapter, CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG"));
			}

			connectionDashButtonController.ProcessStatus(status);

			WkVerbindungsStatus.GetCurrentStatus();
			// A disconnected instance marks a signal error; only the VerbindungOk branch below
			// clears it again.
			if (WkVerbindungsStatus.GetCurrentStatus() == WkVerbindungsStatus.EInstanzState.Disconnect)
			{
				m_SIG_ERR = true;
			}

			// Compact layouts without GSM display stop here, after the controller update and the
			// disconnect check, leaving m_NO_CONN unchanged.
			if (!m_bShowGSM && m_Compact)
			{
				return;
			}
			if (!ExistsElement(CWKLNG.NOWKT("IDC_GPRS_VERBINDUNG")))
			{
				return;
			}

			// An error sets m_NO_CONN, and OK clears both m_NO_CONN and m_SIG_ERR. Any other
			// status raises a signal error only while the instance is still in InitState.
			if (status.VerbindungErr())
			{
				m_NO_CONN = true;
			}
			else if (status.VerbindungOk())
			{
				m_NO_CONN = false;
				m_SIG_ERR = false;
			}
			else if (WkVerbindungsStatus.GetCurrentStatus() == WkVerbindungsStatus.EInstanzState.InitState)
			{
				m_SIG_ERR = true;
			}
		}

		/// <summary>
		/// Uses the same flag logic as the XForm variant. It also writes the status text and, when
		/// signal bars are not used, toggles the three connection icons directly, then redraws the
		/// GSM status.
		/// </summary>
		private void VerbindusgstatusListener_Legacy(WkVerbindungsStatus status)
		{
		    if (InstanceIsInvalid)
		        return;

			if (JalreRio.WkEnvironment.Instance.IsXForm)
			{
				connectionDashButtonController.ProcessStatus(status);
			}

			Interfaces.IWkGrafikElement feldStatusVerbindung = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_STATUS_VERBINDUNG"));
			if (feldStatusVerbindung != null)
			{
				// The status text is wrapped in CWKLNG.BRB and CWKLNG.BRE, like the message
				// counters on this page.
				m_GrafikAdapter.UpdateText(feldStatusVerbindung, CWKLNG.BRB + status.ToString() + CWKLNG.BRE);
			}
			WkVerbindungsStatus.GetCurrentStatus();
			if (WkVerbindungsStatus.GetCurrentStatus() == WkVerbindungsStatus.EInstanzState.Disconnect)
			{

				m_SIG_ERR = true;
			}

			if (!m_bShowGSM && m_Compact)
			{
				return;
			}
			if (!ExistsElement(CWKLNG.NOWKT("IDC_GPRS_VERBINDUNG")))
			{
				return;
			}

			if (status.VerbindungErr())
			{
				m_NO_CONN = true;
				// Without signal bars the icons carry the state: an error shows only
				// IDC_GPRS_KEINE_VERBINDUNG_ERR.
				if (!m_showGSMBars)
				{
					GetElement(CWKLNG.NOWKT("IDC_GPRS_VERBINDUNG")).Visible(false);
					GetElement(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG_ERR")).Visible(true);
					GetElement(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG")).Visible(false);
				}
			}
			else if (status.VerbindungOk())
			{
				m_NO_CONN = false;
				m_SIG_ERR = false;
				// OK shows only IDC_GPRS_VERBINDUNG.
				if (!m_showGSMBars)
				{
					GetElement(CWKLNG.NOWKT("IDC_GPRS_VERBINDUNG")).Visible(true);
					GetElement(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG_ERR")).Visible(false);
					GetElement(CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG")).Visible(false);
				}
			}
			else if (WkVerbindungsStatus.GetCurrentStatus() == WkVerbindungsStatus.EInstanzState.InitState)
			{
				m_SIG_ERR = true;
			}

			// Reached for every status that passes the element checks, so the GSM display reflects
			// the flags just changed.
			SetGSMStatus();
		}

		private void ShowGPRSVerbindungHandler(Object sender, EventArgs args)
		{
			PrabordStatusDlg.ShowPage(m_GrafikAdapter, this);
		}

		/// <summary>
		/// XForm builds pass the outgoing count to the controller. Otherwise the count text is
		/// written into IDC_OFFEN if that element exists.
		/// </summary>
		private void NachrichtenAusgangListener(WkNachrichtenAusgang anzahl)
		{
		    if (InstanceIsInvalid)
		        return;

            if (JalreRio.WkEnvironment.Instance.IsXForm)
			{
				if (connectionDashButtonController == null)
				{
					connectionDashButtonController = new BusinessImpl.Dialoge.ConnectionDashButtonController(m_GrafikAdapter, CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG"));
				}

				connectionDashButtonController.ProcessOutgoingMessages_Xforms(anzahl.Anzahl);
			}
			else
			{
				Interfaces.IWkGrafikElement NachrichtenAusgang = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_OFFEN"));
				if (NachrichtenAusgang != null)
				{
					m_GrafikAdapter.UpdateText(NachrichtenAusgang, CWKLNG.BRB + anzahl.ToString() + CWKLNG.BRE);
				}
			}
		}

		private void NachrichtenEingangListener(WkNachrichtenEingang anzahl)
		{		    if (InstanceIsInvalid)
		        return;

            if (JalreRio.WkEnvironment.Instance.IsXForm)
			{
				if (connectionDashButtonController == null)
				{
					connectionDashButtonController = new BusinessImpl.Dialoge.ConnectionDashButtonController(m_GrafikAdapter, CWKLNG.NOWKT("IDC_GPRS_KEINE_VERBINDUNG"));
				}
				// Here the incoming count comes from the static WkNachrichtenEingang.GetAnzahl()
				// rather than from the passed object; the passed object's ToString() feeds the
				// legacy text.
				connectionDashButtonController.ProcessIncomingMessages_Xforms(WkNachrichtenEingang.GetAnzahl());
			}
			else
			{
				Interfaces.IWkGrafikElement NachrichtenEingang = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_ANZ_NA_VERARB"));
				if (NachrichtenEingang != null)
				{
					m_GrafikAdapter.UpdateText(NachrichtenEingang, CWKLNG.BRB + anzahl.ToString() + CWKLNG.BRE);
				}
			}
		}

		/// <summary>
		/// Invalidity is checked both before posting and inside the posted lambda, because the page
		/// can become invalid between posting and running on the UI thread. If m_GrafikAdapter is
		/// null, nothing is posted.
		/// </summary>
		private void LocationListener(Interfaces.IWkLocation location)
		{
		    if (InstanceIsInvalid)
		        return;

            m_GrafikAdapter?.RunOnUiThread(() =>
                {
		            if (InstanceIsInvalid)
		                return;

					Interfaces.IWkGrafikElement MsgSat = m_GrafikAdapter.GetElement(CWKLNG.NOWKT("IDC_ANZ_SATELLIT"));

					// Without IDC_GPS_DATEN_OK the whole update is skipped, including speed and
					// kilometres.
					if (!ExistsElement(CWKLNG.NOWKT("IDC_GPS_DATEN_OK")))
					{
						return;
					}

					// The GPS block is skipped only when the page is compact and also shows GSM.
					if (!m_bShowGSM || !m_Compact)
					{
						// An invalid fix shows the no-data icon and writes 0 into the counter
						// field.
						if (!location.IsValid)
						{
							GetElement(CWKLNG.NOWKT("IDC_GPS_DATEN_OK")).Visible(false);
							GetElement(CWKLNG.NOWKT("IDC_GPS_DATEN")).Visible(true);
							if (MsgSat != null)
							{
								m_GrafikAdapter.UpdateText(MsgSat, CWKLNG.BRB + (0).ToString() + CWKLNG.BRE);
							}
						}
						else
						{
							GetElement(CWKLNG.NOWKT("IDC_GPS_DATEN_OK")).Visible(true);
							GetElement(CWKLNG.NOWKT("IDC_GPS_DATEN")).Visible(false);
							// Accuracy is truncated to int and capped at 999. For example, 1234.7
							// becomes 1234 and then 999, while 12.9 becomes 12.
							int accuracy = (int)(location.Accuracy);
							if (accuracy > 999)
							{
								accuracy = 999;
							}
							if (MsgSat != null)
							{
								m_GrafikAdapter.UpdateText(MsgSat, CWKLNG.BRB + accuracy.ToString() + CWKLNG.BRE);
							}
						}
					}

					// Geschwindigkeit
					MsgSat = GetElement(CWKLNG.NOWKT("IDC_EINSATZZEIT_REST"));
					int speed;
					if (MsgSat != null)
					{
						// Speed is converted from m/s to km/h and truncated, and a negative speed
						// shows 0. For example, 2.5 m/s gives 9, which is under 10 and so gets a
						// CWKLNG.BL prefix; 13.9 m/s gives 50 with no prefix.
						speed = (int)(location.Speed < 0 ? 0 : location.Speed * 3.6);
						if (speed < 10)
						{
							m_GrafikAdapter.UpdateText(MsgSat, CWKLNG.BL + speed.ToString() + (CWKLNG.NOWKT(" km/h")));
						}
						else
						{
							m_GrafikAdapter.UpdateText(MsgSat, speed.ToString() + (CWKLNG.NOWKT(" km/h")));
						}
					}

					//... und hier update der laufenden KM
					if (ExistsElement(CWKLNG.NOWKT("IDC_LAUFENDE_KM")))
					{
						MsgSat = GetElement(CWKLNG.NOWKT("IDC_LAUFENDE_KM"));
						double dLaufendeKM = ThreadData.Instance.m_dLaufendeKM;
						// A running total of exactly zero shows fixed zero text. Otherwise the
						// shown value is the difference to m_dLetzteLaufendeKM.
						if (dLaufendeKM == 0)
						{
							if (m_Compact)
            				{
            					m_GrafikAdapter.UpdateText(MsgSat, CWKLNG.NOWKT("0 km"));
            				}
            				else
            				{
            					m_GrafikAdapter.UpdateText(MsgSat, CWKLNG.NOWKT(" | 0 km"));
            				}
						}
						else
						{
							if (m_Compact)
							{
								// The compact layout rounds to whole km, so 12.46 becomes "12 km".
								// The wide layout uses one decimal and at least two integer
								// digits, so 3.24 becomes " 03.2 km".
								m_GrafikAdapter.UpdateText(MsgSat, string.Format(CWKLNG.NOWKT("{0:###0} km"), (dLaufendeKM - ThreadData.Instance.m_dLetzteLaufendeKM)));
							}
							else
							{
								m_GrafikAdapter.UpdateText(MsgSat, string.Format(CWKLNG.NOWKT(" {0:00.0} km"), (dLaufendeKM - ThreadData.Instance.m_dLetzteLaufendeKM)));
							}
						}
					}
                
		        });
		}

		/// <summary>
		/// The current activity is read under a lock on ThreadData.Instance and pushed into the
		/// session as vehicle state, before the optional Satzart211 record and the label update.
		/// </summary>
		private void OnActivityChanged(IWkActivityChanged acticityChanged)
		{
			int curActivity;
			lock (ThreadData.Instance)
			{
				curActivity = ThreadData.Instance.m_nCurActivity;
			}
			WkSessionData.Instance.Set_VEHICLE_STATE(curActivity);

			if (acticityChanged != null)
			{
				if (acticityChanged.WriteSA211)
				{
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
				}
			}

			// Any exception from the label update is swallowed; by then the session state and the
			// record are already written.
			try
			{
				Interfaces.IWkGrafikElement feldAktion = GetElement(CWKLNG.NOWKT("IDC_AKTION"));
				String strTourAktion = TourenUtils.GetAktionBez(curActivity);
				m_GrafikAdapter.UpdateText(feldAktion, strTourAktion);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only refreshes the activity label. It reads m_nCurActivity without taking the lock and
		/// swallows exceptions.
		/// </summary>
		private void OnActivityChangedBackground(IWkActivityBackground fahren)
		{
			try
			{
				Interfaces.IWkGrafikElement feldAktion = GetElement(CWKLNG.NOWKT("IDC_AKTION"));
				String strTourAktion = TourenUtils.GetAktionBez(ThreadData.Instance.m_nCurActivity);
				m_GrafikAdapter.UpdateText(feldAktion, strTourAktion);
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Runs ignition monitoring even for null data, then enables or disables the container.
		/// While not driving, it checks two standstill cases, which can switch the activity and
		/// open the standstill warning.
		/// </summary>
		private void OnBackground(IWkBackground fahren)
		{
		    if (InstanceIsInvalid)
		        return;

			ZuendungsUeberwachung(fahren);

			if (fahren == null)
				return;
			
			//Bug 2388 Entladebereich beim Leerguttransport ausgrauen
			if (!TourenUtils.GefahrgutTransport_AktionErlaubt())
			{
				// Enabling follows TourenUtils.GefahrgutTransport_AktionErlaubt on every tick.
				m_GrafikAdapter.EnableContainer(m_GrafikAdapter, false);
			}
			else
			{
				m_GrafikAdapter.EnableContainer(m_GrafikAdapter, true);
			}

			// Activity and driving state are captured once, so both checks below work on the same
			// values.
			int recentActivity = ThreadData.Instance.m_nCurActivity;
			bool recentIsInDrivingState = fahren.IsInDrivingState;

			/*
			 * Wenn jetzt eine Fahrt läuft, gibt es nichts mehr weiter zu tun
			 */
			if (TourenUtils.Fahren()) return;

			/*
			 * Unterscheidung ob noch irgendwo aufgehalten oder nur noch Pause ist, von der Bewertung her
			 */
			bool locked = ThreadData.Instance.m_bActivityIsLocked;
			// DelayStand is compared directly with millisecond differences, and a value of 0 or
			// less turns off both standstill checks.
			long DelayStand = CBcSetup.Instance.m_dwDelayBisWarnungBeiStand;
			// Standstill length in ms since fahren.aSysTimePauseTimer. The warning dialog gets it
			// in whole seconds, so 425300 ms shows as 425.
			long standzeitInMS = JalreRio.WkUtil.CurrentTimeMillis() - fahren.aSysTimePauseTimer;

			/*
			 * Wenn im Lade- oder Entladebereich eine zu lange Standzeit vorliegt, soll auf Ziel- bzw Fahrt- 
			 * Tätigkeit gesetzt werden, unabhängig vom aktuellen Status
			 */
			if (DelayStand > 0 && JalreRio.COleDateTime.IsValid(ThreadData.Instance.m_odtZeitAbLadenEntladen) && !CAbfahrtBestaetigenZusatzort.m_bDlgAbfahrtBestaetigenZusatzortAktiv)
			{
			    // Requires a tour ID, a tour status above 1, no driving and no interrupted
			    // position (m_iTourPosUnterbrochen below 0). Otherwise the load/unload start time
			    // is invalidated, so this branch is skipped on later ticks until that time is set
			    // again.
			    if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) && CBcSetup.Instance.m_iTourStatus > 1 && !recentIsInDrivingState && CBcSetup.Instance.m_iTourPosUnterbrochen < 0)
			    {
			        TimeSpan aTimeGesamt = DateTime.Now - ThreadData.Instance.m_odtZeitAbLadenEntladen.GetDateTime();

			        // m_dwDelayDauerBisPause is in seconds. With 900, an arrival activity still
			        // unchanged more than 15 minutes after m_odtZeitAbLadenEntladen switches to
			        // the still default, unless the activity is locked.
			        if (CBcSetup.Instance.m_dwDelayDauerBisPause > 0 && (aTimeGesamt.TotalSeconds > CBcSetup.Instance.m_dwDelayDauerBisPause)
			            && (recentActivity == CBcSetup.Instance.m_nAnkunftDefault)
			            && !locked)
			        {
			            ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nStillDefault;
			            try
			            {
			                Interfaces.IWkGrafikElement feldAktion = GetElement(CWKLNG.NOWKT("IDC_AKTION"));
			                // This uses the activity just set, so the label shows the still
			                // default.
			                String strTourAktion = TourenUtils.GetAktionBez(ThreadData.Instance.m_nCurActivity);
			                m_GrafikAdapter.UpdateText(feldAktion, strTourAktion);
			            }
			            catch
			            {
			            }

			            // The pause start is seeded from the load/unload start only if no pause
			            // time is set yet.
			            if (!JalreRio.COleDateTime.IsValid( ThreadData.Instance.m_odtPauseZeit))
			            {
			                ThreadData.Instance.m_odtPauseZeit = ThreadData.Instance.m_odtZeitAbLadenEntladen;
			            }

			            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

			            // The dialog is built on the UI thread. Cancel just closes it, its two
			            // actions open activity selection or target actions, and any other action
			            // does nothing.
			            m_GrafikAdapter.RunOnUiThread(() =>
				            {
				                CStandOhneTaetigkeitsWechsel dlgWarnungStand = CStandOhneTaetigkeitsWechsel.ShowDialog(
				                    m_GrafikAdapter,
				                    this,
				                    standzeitInMS / 1000,
				                    "");

				                dlgWarnungStand?.DoModalNotBlocking((s, r) =>
				                    {
				                        if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
				                        {
				                            s.ReturnToParent(true);

				                        }
				                        else
				                        {
				                            if (dlgWarnungStand.Action == CStandOhneTaetigkeitsWechsel.TaetigkeitWechseln)
				                            {
				                                OnAktionAuswahl(this, EventArgs.Empty);
				                            }
				                            else if (dlgWarnungStand.Action == CStandOhneTaetigkeitsWechsel.AnkunftBestaetigen)
				                            {
				                                DoAktionenZiel(this, EventArgs.Empty);
				                            }
				                        }
				                    });
				            });

			            // Returning here keeps the driving-activity check below from opening a
			            // second warning on the same tick.
			            return;
			        }
			    }
			    else
			    {
					JalreRio.COleDateTime.SetStatusInvalid(ThreadData.Instance.m_odtZeitAbLadenEntladen);
				}
			}

			// A driving activity with no movement for longer than DelayStand ms opens the same
			// warning without changing the activity, for example 420000 ms elapsed against a
			// DelayStand of 300000.
			if (!String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID)
				&& CBcSetup.Instance.m_iTourStatus > 1
				&& DelayStand > 0
				&& standzeitInMS > DelayStand
				&& recentActivity == CBcSetup.Instance.m_nFahrtDefault && !locked
				&& !CAbfahrtBestaetigenZusatzort.m_bDlgAbfahrtBestaetigenZusatzortAktiv)
			{
				m_GrafikAdapter.RunOnUiThread(() =>
						{
							CStandOhneTaetigkeitsWechsel dlgWarnungStand = CStandOhneTaetigkeitsWechsel.ShowDialog(
									m_GrafikAdapter,
									this,
									standzeitInMS / 1000,
									"");

							dlgWarnungStand?.DoModalNotBlocking((s, r) =>
								{
									if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
									{
										s.ReturnToParent(true);

									}
									else
									{
										if	(dlgWarnungStand.Action == CStandOhneTaetigkeitsWechsel.TaetigkeitWechseln)
										{
											OnAktionAuswahl(this, EventArgs.Empty);
										}
										else if (dlgWarnungStand.Action == CStandOhneTaetigkeitsWechsel.AnkunftBestaetigen)
										{
											DoAktionenZiel(this, EventArgs.Empty);
										}
									}

								});
						});
			}

		}

		/// <summary>
		/// Counts down to automatic shutdown while the ignition is off. It does nothing for
		/// negative ignition values or when the Ignition/Ignition setting is "0", which is its
		/// default.
		/// </summary>
		private void ZuendungsUeberwachung(IWkBackground data)
		{
			if (m_Ignition < 0)
			{
				return;
			}

			String csIgnitionOff = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("0"));
			if (csIgnitionOff == CWKLNG.NOWKT("0"))
			{
				return;
			}

			// Ignition on, or -1 in m_iAusZeitSEK, restarts the off timer and resets the alarm
			// threshold to 60 seconds.
			if (m_Ignition > 0 || m_iAusZeitSEK == -1)
			{
				ThreadData.Instance.aSysTimeZuendungTimer = System.DateTime.Now;
				m_iAusZeitSEK = 60;
				return;
			}

			long lIgnitionZeitMS = PrabordTools.GetIgnitionAusZeitMS();

			// A configured off time of 0 or less disables the countdown.
			if (lIgnitionZeitMS <= 0)
			{
				return;
			}

			long standZeitInMS = (long)(DateTime.Now - ThreadData.Instance.aSysTimeZuendungTimer).TotalMilliseconds;

			// With IgnitionAlarm set to 1, a sound plays once the remaining whole seconds drop to
			// the threshold, which then falls by 15. For example, with 300000 ms configured and
			// 240500 ms elapsed, 59 ≤ 60 beeps and sets 45; the next beep comes at 45 seconds
			// left, then 30, and so on.
			if (WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("IgnitionAlarm"), 0) == 1 && ((lIgnitionZeitMS - standZeitInMS) / 1000) <= m_iAusZeitSEK)
			{
				m_iAusZeitSEK -= 15;
				MobileMain.GetOsAdapter().GetSoundGenerator().SoundVar(120, 55);
			}

			// Once the off time is reached the timer restarts, so shutdown or the question repeats
			// at most once per full period. SilentShutdown defaults to 1, which powers down
			// without asking.
			if (standZeitInMS >= lIgnitionZeitMS)
			{
				ThreadData.Instance.aSysTimeZuendungTimer = System.DateTime.Now;

				int csSilent = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("SilentShutdown"), 1);
				if (csSilent == 1)
				{
					DoPowerDown(this, EventArgs.Empty);
				}
				else
				{
					// Otherwise a question box offers power down on one button and does nothing on
					// the other.
					String strMessage = JalreRio.LNG.DE(CWKLNG.WKT_(77508)); // "App ausschalten" 
					ShowMessageBoxFrage(JalreRio.LNG.DE(CWKLNG.WKT_(19711)), strMessage,
						JalreRio.LNG.DE(CWKLNG.WKT_(401)), new EventHandler((s, r) => { DoPowerDown(this, EventArgs.Empty); }),
						JalreRio.LNG.DE(CWKLNG.WKT_(72936)), null);
				}
			}
		}

		/// <summary>
		/// Handles a clicked target link: the first URL-decoded entry of the string array selects
		/// the action by its prefix. Other event args are ignored, and an empty array would throw.
		/// </summary>
		public void ZielAdresseEventHandlerHtml(Object sender, EventArgs args)
		{
			if (args is JalreRio.WkStringArrEventArgs)
			{
				String strAddress = JalreRio.WkUtil.URLDecode(((JalreRio.WkStringArrEventArgs)args).StrArray[0]);
				// "TP_TEXT::" links show the decoded loading remark looked up with the full
				// prefixed string, or nothing if the remark is empty.
				if (strAddress.StartsWith(CWKLNG.NOWKT("TP_TEXT::")))
				{
					String strBemerkung;
					TourenUtils.GetTourPosLadeBemerkung(strAddress, CBcSetup.Instance.m_strTourID, out strBemerkung, false);
					strBemerkung = JalreRio.WkUtil.DecodeString(strBemerkung);
					if (String.IsNullOrEmpty(strBemerkung))
					{
						return;
					}

		            ShowMessageBoxHinweis(JalreRio.LNG.DE(CWKLNG.WKT_(21904)), strBemerkung, JalreRio.LNG.DE(CWKLNG.WKT_(282)), null);
				}
				else if (!strAddress.StartsWith(CWKLNG.NOWKT("VKST::")))
				{

					// Any address without the "VKST::" prefix opens the target actions dialog.
					CAktionenZiel.ShowDialog(m_GrafikAdapter, this, strAddress, false, 3);
				}
				else
				{
					// "VKST::" links are refused with an error when the transport check disallows
					// the action.
					if (!TourenUtils.GefahrgutTransport_AktionErlaubt())
					{
						String strMessage = JalreRio.LNG.DE(CWKLNG.WKT_(72979)); //"Kein Leergutscan erlaubt!");
						ShowError(strMessage);
						return;
					}

					String strVKSTInfo1;
					String strVKSTInfo2;
					String strBemerkung = "";

					// Drops the six characters of "VKST::", so "VKST::4711" becomes "4711".
					strAddress = strAddress.Substring(6);

					// The remark is looked up only when the configured company setting matches one
					// specific value; otherwise an empty remark is passed on.
					if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("KUNDE-B"))
					{
						TourenUtils.GetTourPosLadeBemerkung(strAddress, CBcSetup.Instance.m_strTourID, out strBemerkung, false);
					}
					TourenUtils.GetVKSTInfo(strAddress, out strVKSTInfo1, out strVKSTInfo2);
					CVKSTInfo.ShowDialog(m_GrafikAdapter, this, strVKSTInfo1, strVKSTInfo2, 
						strBemerkung, CBcSetup.Instance.m_strTourID, strAddress,
						new Interfaces.IWkModalDlgEventHandler((s, r) => { s.ReturnToParent(true); }));
				}
			}
		}

		/// <summary>
		/// The sender's tag must be an IWkHolder&lt;String[]&gt;, otherwise the cast throws, and
		/// its first entry becomes the address for the target actions dialog. Senders without
		/// IWkHasTag, or with a null tag, are ignored.
		/// </summary>
		public void ZielAdresseEventHandler2(Object sender, EventArgs args)
		{
			if (sender is Interfaces.IWkHasTag)
			{
				Object tag = ((Interfaces.IWkHasTag)sender).GetTag();
				if (tag != null)
				{
					String strTelefon = ((Interfaces.IWkHolder<String[]>)tag).Value[0];
					CAktionenZiel.ShowDialog(m_GrafikAdapter, this, strTelefon, false, 3);
				}
			}
		}

		/// <summary>
		/// Sends a Satzart911 ping record before showing the tour request hint.
		/// </summary>
		private void OnHinweisTouranfordern(Object sender, EventArgs args)
		{
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_SYSTEM_PING);

			CHinweisTouranfordern.ShowDialog(m_GrafikAdapter,this,0);
		}

		/// <summary>
		/// With tour status 0, the tour request hint is shown only when Server/CheckConnection is
		/// 1, which is its default. Any other status goes to ZielAdresseEventHandler.
		/// </summary>
		private void OnZieladressekeineTour(Object sender, EventArgs args)
		{
			if (CBcSetup.Instance.m_iTourStatus == 0)
			{
				if (WkSessionData.Instance.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("CheckConnection"), 1, 0) == 1)
				{
					OnHinweisTouranfordern(sender, args);
				}
			}
			else
			{
				ZielAdresseEventHandler(sender, args);
			}
		}

		/// <summary>
		/// Stops the pending timer before compacting the database. A failed vacuum is only logged,
		/// and the normal target handler runs in either case.
		/// </summary>
		private void ZielAdresseEventHandlerDbReorg(Object sender, EventArgs args)
		{
			if (m_Timer != null)
			{
				m_Timer.Cancel();
				m_Timer = null;
			}

			try
			{
				PrabordDB.LogDBStatistik(CWKLNG.NOWKT("DBReorg Start"));
				PrabordDB.Instance.Vacuum();
				PrabordDB.LogDBStatistik(CWKLNG.NOWKT("DBReorg Success"));
			}
			catch
			{
				PrabordDB.LogDBStatistik(CWKLNG.NOWKT("DBReorg Fail"));
			}

			ZielAdresseEventHandler(sender, args);
		}

		/// <summary>
		/// Resumes an interrupted position. It cancels the timer, and if manual pause counting is
		/// on and the activity is the manual pause default, it only opens activity selection.
		/// </summary>
		private void ZielAdresseUnterbrochenEventHandler(Object sender, EventArgs args)
		{
			if (m_Timer != null)
			{
				m_Timer.Cancel();
				m_Timer = null;
			}

			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("ZeitZaehlerPauseManuell"), 0) == 1 && ThreadData.Instance.m_nCurActivity == CBcSetup.Instance.m_nPauseManuellDefault)
			{
				OnAktionAuswahl(this, EventArgs.Empty);
				return;
			}

			// Running kilometres are persisted before the log entry and the confirmation dialog.
			TourenUtils.SetLaufendeKmIntoFlashStorage(ThreadData.Instance.m_dLaufendeKM);

			EventLog(CWKLNG.NOWKT("ZielAdresseUnterbrochen"));

			// Only tour status 2 asks for station identification; other statuses end after
			// logging.
			if (CBcSetup.Instance.m_iTourStatus == 2)
			{
				String strBemerkung = CWKLNG.WKT_(21620) + CWKLNG.BL + CWKLNG.WKT_(72966);

				String strMessage = JalreRio.LNG.DE(CWKLNG.WKT_(85329)) /*"Weiterfahren"*/ + CWKLNG.NOWKT(".");
				String strBemerkungTitel = "";

				CMengeEingabe.ShowDialog(m_GrafikAdapter, this, strBemerkung, strMessage, strBemerkungTitel, 0.6, true, true, true).
						DoModalNotBlocking((s, r) =>	{
								if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
								{
									s.ReturnToParent(true);
								}
								else
								{
									CMengeEingabe dlg = (CMengeEingabe)s;

									if (r.Status == Interfaces.WkModalDlgResult.OK)
									{
										String strEingabe = dlg.m_strMenge;

										DB_KUNDEN_DATEN kundenDaten = new DB_KUNDEN_DATEN();

										TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, kundenDaten);

										String rfid = kundenDaten.strRFID;

										// With the tour-station scan option on, empty input is
										// replaced by the RFID, so it passes the comparison below.
										if (String.IsNullOrEmpty(strEingabe) && WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("OptionFuerTourStationScannen"), 0) == 1)
										{
											strEingabe = rfid;
										}

										// The input must match the customer RFID exactly, ordinal
										// and case-sensitive. A mismatch shows an error and closes
										// the dialog without resuming.
										if (!String.Equals(rfid, strEingabe))
										{
											String strMessage2 = JalreRio.LNG.DE(CWKLNG.WKT_(11125)) + CWKLNG.BL;
											strMessage2 += CWKLNG.WKT_(46678) + CWKLNG.CR + CWKLNG.CR;
											strMessage2 += CWKLNG.WKT_(43191) + CWKLNG.BL + CWKLNG.WKT_(5963) + CWKLNG.NOWKT("!");

											ShowError(strMessage2);
											s.ReturnToParent(true);
											return;

										}

										// -1 marks the position as no longer interrupted, which
										// matches the below-zero check in OnBackground.
										CBcSetup.Instance.m_iTourPosUnterbrochen = -1;

										bool istManuell = dlg.Manuell;
										// Arrival is confirmed with 3 for manual entry and 1
										// otherwise.
										int iIst = 3;
										if (!istManuell)
										{
											iIst = 1;
										}

										AutoAnkunftBestaetigung(rfid, istManuell, iIst);
									}
					
								}

						});
			}
		}
	}
}
