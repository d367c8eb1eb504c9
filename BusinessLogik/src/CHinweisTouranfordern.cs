/*
 * Shows a waiting page and refreshes it every 100 ms from a timer that OnTimer cancels and
 * restarts at the end of each tick. With a positive auto-close time, the ticks only count up and
 * close the page once that time has passed. Without one, each tick first checks whether a tour has
 * arrived, shows a message and closes if so, and otherwise rewrites the two labels from the shared
 * communication state and a connection check. OnCancel stops the timer and returns to the parent,
 * and OnTimer stops once it finds the timer null.
 */
using BusinessLogik;
using System;
using JalreRio;
using Interfaces;
using System.Net.Sockets;

namespace BusinessLogik
{
	public	class CHinweisTouranfordern : ObdemexBasePage
	{
		/// <summary>
		/// Auto-close time in milliseconds; zero or less switches OnTimer to status-monitor mode.
		/// </summary>
		private int m_iAutoCloseMS;
		/// <summary>
		/// Number of timer ticks counted so far in auto-close mode.
		/// </summary>
		private int m_iTimerCounter;

		private	string m_strTextOben;
		private	string	m_strText;

		/// <summary>
		/// Null once OnCancel has run; OnTimer treats null as the signal to stop ticking.
		/// </summary>
		private	Interfaces.IWkCountDownTimer	m_Timer;

		/// <summary>
		/// The constructor already builds the page and starts the timer, so the returned instance
		/// is live at once.
		/// </summary>
		public static CHinweisTouranfordern	ShowDialog( Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iAutoCloseSec )
		{
			return new CHinweisTouranfordern( grafikAdapter, parent, iAutoCloseSec );
		}


		public	CHinweisTouranfordern( Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iAutoCloseSec ) : base (160, grafikAdapter, parent, true)
		{
			// Seconds to milliseconds, e.g. 5 s gives 5000 ms.
			m_iAutoCloseMS	= iAutoCloseSec * 1000;
			m_iTimerCounter	= 0;
			m_strTextOben	= "";

			m_strText		=	CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(73094));
			
			InitializePage();
		}

		/// <summary>
		/// The two info texts that OnTimer rewrites every 100 ms tick.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel( string.Empty );

			AddMenueBarItem( PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel) );

			AddLabel( CWKLNG.NOWKT("IDC_INFO_TEXT_OBEN"), BelowPreviousElement, Size_WrapContent, m_strTextOben, NullWkEventHandler );
			AddLabel( CWKLNG.NOWKT("IDC_INFO_TEXT"), BelowPreviousElement, Size_WrapContent, m_strText, NullWkEventHandler );

			ResumePageLayout( RootElement );

			// The timer is created after layout, so the first tick can find both labels by name.
			m_Timer = MobileMain.GetOsAdapter().CreateTimer( 100L, new EventHandler(OnTimer) );
			m_Timer.StartTimer();
		}

		public override void OnDestroy()
		{
			// Logs the page's runtime type name as it is destroyed.
			EventLog( JalreRio.LNG.DE(CWKLNG.WKT_(72971), GetType().ToString()) );
		} // End Of OnDestroy



		public override void OnCancel (object sender, EventArgs args)
		{

			// The timer is cancelled and cleared before returning, so a tick already queued exits
			// at the null check in OnTimer.
			if (m_Timer != null )
				m_Timer.Cancel();
			m_Timer = null;
 
			ReturnToParent (true);
		} // OnCancel




		/// <summary>
		/// A null or blank target falls back to the TCP status check; anything else is treated as a
		/// URL.
		/// </summary>
		private bool InternetCheckConnection(string strURL)
		{
			if( strURL == null )
				return InternetCheckConnectionTCP();
			strURL = strURL.Trim();
			if( strURL.Length == 0 )
				return InternetCheckConnectionTCP();

			return InternetCheckConnectionURL( strURL );
		}



		private Interfaces.WkAnalyseInternet m_InternetAnalyseHandler = null;
		/// <summary>
		/// The handler is fetched once and cached; any nonzero status counts as connected.
		/// </summary>
		private bool InternetCheckConnectionTCP()
		{
			if (m_InternetAnalyseHandler == null)
				m_InternetAnalyseHandler   = MobileMain.GetOsAdapter().GetWkAnalyseInternet();
			int iStatus = m_InternetAnalyseHandler.ConnectedStatus();

			return (iStatus != 0);
		}

	
		private bool InternetCheckConnectionURL( string strURL )
		{
			// Opens an IPv4 TCP connection to the URL's host and port and waits up to 3000 ms; the
			// result is true only if the wait is signalled and the socket reports connected. A
			// malformed URL makes the Uri constructor throw, but the finally block still closes
			// the socket.
			Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			bool bOK = false;
			try
			{
				Uri uri = new Uri( strURL );
				bOK = sock.BeginConnect(uri.DnsSafeHost, uri.Port, null, null).AsyncWaitHandle.WaitOne(3000, true) && sock.Connected;
			} 
			finally
			{
				sock.Close();
			}
			return bOK;
		}	// InternetCheckConnectionURL 


		



		private void OnTimer(object sender, EventArgs args)
		{
			string	strText;
			int		iTourTeilweise,iPingTime,iSekundenSeitAntwort;
			// With no timer or graphics adapter left, the tick returns without restarting the
			// timer, which ends the tick chain.
			if ((m_Timer == null) || (m_GrafikAdapter == null))
			{
				m_Timer = null;
				return;
			}

		
			if( m_iAutoCloseMS > 0 )
			{
				// Example: 5000 ms closes when counter*100 >= 4900, i.e. when the counter reaches
				// 49 on the 50th tick, about 5 seconds after start.
				if( (m_iTimerCounter * 100) >= (m_iAutoCloseMS - 100) )
				{
					if( m_iAutoCloseMS > 0 )
					{
						OnCancel( this, EventArgs.Empty );
						return;
					} // if( m_iAutoCloseMS > 0 )
					if( ExistsElement(CWKLNG.NOWKT("IDC_INFO_TEXT_OBEN")) )
						((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_INFO_TEXT_OBEN"))).Text = m_strTextOben;
					if( ExistsElement(CWKLNG.NOWKT("IDC_INFO_TEXT")) )
						((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_INFO_TEXT"))).Text = m_strText;
				}
				else m_iTimerCounter++;
			}
			else
			{
				// Any nonzero tour status, or an existing tour below, ends the wait with an
				// information message and closes the page.
				if( CBcSetup.Instance.m_iTourStatus != 0 )
				{
					ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(73096))+CWKLNG.CR+JalreRio.LNG.DE(CWKLNG.WKT_(180))+CWKLNG.COLONBL+ProgrammTourStatus.ToString(CBcSetup.Instance.m_iTourStatus));
					OnCancel( this, EventArgs.Empty );
					return;
				}
				if( TourenUtils.ExistTour() > 0 )
				{
					ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(73096)));
					OnCancel( this, EventArgs.Empty );
					return;
				}

				iTourTeilweise = TourenUtils.ExistTourTeilweise();
				// Read from INI section "Server", key "pingtime", default 120, and never taken
				// below 60 seconds.
				iPingTime = WkSessionData.Instance.INI_Kommunikation.GetInt(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("pingtime"), 120 );
				if( iPingTime < 60 )
					iPingTime = 60;
				
				// 999 seconds stands in when the last server answer has no valid date, so the
				// "recent answer" tests below fail unless the ping time is at least 999.
				iSekundenSeitAntwort = 999;
				if( COleDateTime.IsValid(ThreadData.Instance.g_odtLetzteServerantwort, WkUtil.DATETIME_2002) )
					iSekundenSeitAntwort = (int) ((COleDateTime.Current().m_dt - ThreadData.Instance.g_odtLetzteServerantwort.m_dt) * 24 * 60 * 60);
					
				// The first matching case sets the upper text, so the order of these checks
				// decides which message wins.
				if( ThreadData.Instance.g_bBCID_NichtRegistriert )
				{
					strText = string.Format( JalreRio.LNG.DE(CWKLNG.WKT_(73097)), CBcSetup.Instance.m_strBCID );
				}
				else if( ! ThreadData.Instance.g_bDeviceActivatedAtServer )
				{
					strText = string.Format( JalreRio.LNG.DE(CWKLNG.WKT_(73098)), CBcSetup.Instance.m_strBCID );
				}
				else if( (iSekundenSeitAntwort <= iPingTime)  &&  (ThreadData.Instance.g_bDatenVorhanden_LetzteServerantwort)  &&  (iTourTeilweise > 0) )
				{
					strText = CWKLNG.NOWKT("\n\n") + JalreRio.LNG.DE(CWKLNG.WKT_(99762));
				}
				else if( ThreadData.Instance.g_bSendReceiveInProcess  &&  ThreadData.Instance.g_iReceiveIndex > 100 )
				{
					strText = CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(73100))+CWKLNG.NOWKT(".\n")+JalreRio.LNG.DE(CWKLNG.WKT_(73094));
				}
				else if( (iSekundenSeitAntwort <= iPingTime)  &&  (WkVerbindungsStatus.GetCurrentStatus() < WkVerbindungsStatus.EInstanzState.NetworkBusy) )
				{
					if( ! ThreadData.Instance.g_bDatenVorhanden_LetzteServerantwort )
					{
						strText = JalreRio.LNG.DE(CWKLNG.WKT_(73101))+CWKLNG.CR+JalreRio.LNG.DE(CWKLNG.WKT_(73102));
					}
					else
						strText = "";
				}
				else
				{
					// Only reached when no earlier case matched; the configured value, empty by
					// default, selects a URL check or the TCP status check.
					string	strCon = WkSessionData.Instance.INI_Kommunikation.GetIniValueFromPos(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("CheckConnection"), 2, 1, "" );

					if( InternetCheckConnection(strCon) == false )
						strText = JalreRio.LNG.DE(CWKLNG.WKT_(73103));
					else
						strText = JalreRio.LNG.DE(CWKLNG.WKT_(73104));
				}

				if( ExistsElement(CWKLNG.NOWKT("IDC_INFO_TEXT_OBEN")) )
					((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_INFO_TEXT_OBEN"))).Text = strText;

				// The lower label lists data present, send/receive state, receive index and the
				// last answer time.
				strText = CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(22306))+CWKLNG.NOWKT(":\n\n");
				if( ThreadData.Instance.g_bDatenVorhanden_LetzteServerantwort )
					strText += JalreRio.LNG.DE(CWKLNG.WKT_(73105))+CWKLNG.CR;
				else
					strText += JalreRio.LNG.DE(CWKLNG.WKT_(73106))+CWKLNG.CR;
				if( ThreadData.Instance.g_bSendReceiveInProcess)
					strText += JalreRio.LNG.DE(CWKLNG.WKT_(73107))+CWKLNG.CR;
				else
					strText += JalreRio.LNG.DE(CWKLNG.WKT_(73108))+CWKLNG.CR;

				strText += JalreRio.LNG.DE(CWKLNG.WKT_(73109), ThreadData.Instance.g_iReceiveIndex)+CWKLNG.CR;

				string	strAntwort = CWKLNG.NOWKT("---");
				// Only a valid date whose value is above 4000 is printed; otherwise "---" stays.
				if( COleDateTime.IsValid(ThreadData.Instance.g_odtLetzteServerantwort, WkUtil.DATETIME_2002)  && (ThreadData.Instance.g_odtLetzteServerantwort.m_dt > 4000) )
					strAntwort = (ThreadData.Instance.g_odtLetzteServerantwort.ToString("dd.MM.yyyy HH:mm"));

				strText += JalreRio.LNG.DE(CWKLNG.WKT_(73110))+CWKLNG.NOWKT(":\n") + strAntwort;

				
				if( ExistsElement(CWKLNG.NOWKT("IDC_INFO_TEXT")) )
					((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_INFO_TEXT"))).Text = strText;
			}


			// Cancel and restart schedule the next tick 100 ms from now.
			PrabordService.Instance.Resume();
			m_Timer.Cancel();
			m_Timer.StartTimer();
		}



	} // CHinweisTouranfordern 
}
