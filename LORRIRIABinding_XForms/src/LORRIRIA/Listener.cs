/*
 * Receives callbacks from the navigation API through four singleton listener classes: general API,
 * vehicle profiles, follow-me routes and navigation. Most callbacks only pass their request id to
 * LORRIRIABinding.SetGlobalLastReqId, which each class does under a lock, and they ignore negative
 * ids. LORRIRIAApiListener also caches the version strings, the init outcome and the navigation
 * status, and it notifies a single registered EventHandler when these change. The follow-me
 * listener keeps the last result text and raises LORRIRIABinding.m_FollowMeIDResult. The
 * navigation listener passes position and progress updates to WkScheduler.
 */
using System;

namespace LORRIRIA
{
	/// <summary>
	/// API callback listener.
	/// </summary>
	public class LORRIRIAApiListener : Java.Lang.Object, DE.Velviren.Android.Lorriria.IApiListener, JalreRio.IWkNavigationInfo, JalreRio.IWkWaiHandle
	{
		//lazy thread-safe singleton implementation
		static readonly Lazy<LORRIRIAApiListener> lazyInstance = new Lazy<LORRIRIAApiListener>(() => new LORRIRIAApiListener());
		/// <summary>
		/// Built on first access, so every caller that uses Instance shares one set of cached
		/// versions, one init flag and one handler.
		/// </summary>
		public static LORRIRIAApiListener Instance { get { return lazyInstance.Value; } }

		#region versionen parameter

		/// <summary>
		/// The three version strings stay null until the matching Get...Result callback reports
		/// ApiError.Ok, so MapVersion, NaviVersion and ApiVersion return null before then.
		/// </summary>
		private string LorririaMapVersion = null;
		private string LorririaNaviVersion = null;
		private string LorririaApiVersion = null;
		/// <summary>
		/// True only after an InitResult with ApiError.Ok. RegisterDataChangedListener clears it
		/// again, so after re-registering it reads false until the next InitResult arrives.
		/// </summary>
		private bool m_InitOk = false;
		/// <summary>
		/// Holds exactly one handler. Each registration replaces the previous one instead of
		/// combining with it, and null is allowed.
		/// </summary>
		private EventHandler m_DataChangedListener;
		
		/// <summary>
		/// A new instance starts with status undefined and init not ok. An instance built here
		/// keeps its own state, separate from the one returned by Instance.
		/// </summary>
		public LORRIRIAApiListener()
		{
			NavigationStatus = JalreRio.eNavigationStatus.undefined;
			m_InitOk = false;
		}

		public string DeviceID
		{
			get
			{
				try
				{
					// If the licence lookup throws for any reason, the property returns an empty
					// string instead of passing the exception on.
					return LORRIRIALicence.Instance.DeviceID; 
				}
				catch
				{
					return "";
				}
			}
		}

		public string NaviSoftware
		{
			get
			{
				return CWKLNG.NOWKT("Maptrip");
			}
		}

		public string MapVersion
		{
			get
			{
				return LorririaMapVersion;
			}
		}

		public string NaviVersion
		{
			get
			{
				return LorririaNaviVersion;
			}
		}

		public string ApiVersion
		{
			get
			{
				return LorririaApiVersion;
			}
		}

		/// <summary>
		/// These setters overwrite the cached value directly and, unlike the Get...Result
		/// callbacks, never raise the data-changed event.
		/// </summary>
		public void SetMapVersion(string s)
		{
			LorririaMapVersion = s;
		}
		public void SetNaviVersion(string s)
		{
			LorririaNaviVersion = s;
		}
		public void SetApiVersion(string s)
		{
			LorririaApiVersion = s;
		}

		public bool InitOk
		{
			get { return m_InitOk; }
		}

		/// <summary>
		/// Shared by every result callback in this class. For example, p = -1 is dropped, while p =
		/// 7 is stored as the global last request id.
		/// </summary>
		private void SetLastRequestId(int p)
		{
			if (p < 0)
				return;

			// The lock object is this class's own static Lazy field, so calls into
			// SetGlobalLastReqId from this class are serialized with each other.
			lock(lazyInstance)
			{
				LORRIRIABinding.SetGlobalLastReqId(p);
			}
		}
		#endregion

		/// <summary>
		/// Clears InitOk, stores the handler, then calls it once right away if an API version is
		/// already cached. This way a late subscriber still sees data that arrived before it
		/// registered.
		/// </summary>
		public void RegisterDataChangedListener(EventHandler DataChangedListener)
		{
			m_InitOk = false ;

			m_DataChangedListener = DataChangedListener;

			// For example, if GetApiVersionResult has already stored a version, the new handler is
			// invoked immediately. If no version is cached yet, the first notification has to wait
			// for a later callback.
			if (string.IsNullOrEmpty(LorririaApiVersion))
				return;

			m_DataChangedListener?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The payload and the error code are discarded, and only the request id is recorded. The
		/// same holds for every result callback below that contains a single call.
		/// </summary>
		public void CustomFunctionResult(int p0, string p1, string p2, DE.Velviren.Android.Lorriria.Enums.ApiError p3)
		{
			SetLastRequestId(p0);
		}

		public void SetDataUsageMonthlyLimitResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void ResetDataUsageMonthlyLimitResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void IsNetworkConnectionEnabledResult(int p0, bool p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
		}

		public void GetDataUsageRemainingQuotaResult(int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
		}

		public void GetDataUsageMonthlyLimitResult(int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
		}

		public void EnableNetworkConnectionsResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void FindServerResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		/// <summary>
		/// The event fires only on a successful, changed value. For example, a first Ok with "3.1"
		/// stores it and notifies, and a repeated Ok with "3.1" returns without notifying. Any
		/// non-Ok error leaves the old value and raises nothing.
		/// </summary>
		public void GetApiVersionResult(int p0, string p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);

			if (p2 == DE.Velviren.Android.Lorriria.Enums.ApiError.Ok)
			{
				if(LorririaApiVersion == p1)
					return;

				//save resultchanged
				LorririaApiVersion = p1;

				m_DataChangedListener?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Follows the same Ok-and-changed rule as the API version, but writes the map version
		/// cache.
		/// </summary>
		public void GetMapVersionResult(int p0, string p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);

			if (p2 == DE.Velviren.Android.Lorriria.Enums.ApiError.Ok)
			{
				if (LorririaMapVersion == p1)
					return;

				//save resultchanged
				LorririaMapVersion = p1;

				m_DataChangedListener?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The Maptrip version reported here is what NaviVersion returns, under the same
		/// Ok-and-changed rule.
		/// </summary>
		public void GetMaptripVersionResult(int p0, string p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);

			if (p2 == DE.Velviren.Android.Lorriria.Enums.ApiError.Ok)
			{
				if (LorririaNaviVersion == p1)
					return;

				//save result
				LorririaNaviVersion = p1;

				m_DataChangedListener?.Invoke(this, EventArgs.Empty);
			}
		}

		// ###################################
		// NavigationStatus     
		// ###################################

		/// <summary>
		/// current State of Navigation
		/// </summary>
		public JalreRio.eNavigationStatus NavigationStatus { get; private set; }

		/// <summary>
		/// Each check is independent and at most one matches a given value. An Info value not
		/// listed here leaves NavigationStatus unchanged. Only MaptripStarted notifies the handler,
		/// so the other states are seen only by reading NavigationStatus.
		/// </summary>
		public void InfoMsg(DE.Velviren.Android.Lorriria.Enums.Info p0, int p1)
		{
			if (p0 == DE.Velviren.Android.Lorriria.Enums.Info.MaptripStarted)
			{
				NavigationStatus = JalreRio.eNavigationStatus.NavappStarted;

				// Status is NavappStarted only while listeners run, then falls back to
				// undefined, so a later read of NavigationStatus never sees it. Subscribers have to
				// read it inside the callback.
				m_DataChangedListener?.Invoke(this, EventArgs.Empty);

				NavigationStatus = JalreRio.eNavigationStatus.undefined;
			}
			// Minimized, restored, navigation started, destination, interstation and
			// ready-for-input all persist until the next matching InfoMsg, without any
			// notification.
			if (p0 == DE.Velviren.Android.Lorriria.Enums.Info.MaptripWasMinimized)
			{
				NavigationStatus = JalreRio.eNavigationStatus.NavappWasMinimized;
			}
			if (p0 == DE.Velviren.Android.Lorriria.Enums.Info.MaptripWasRestored)
			{
				NavigationStatus = JalreRio.eNavigationStatus.NavappWasRestored;
			}
			if (p0 == DE.Velviren.Android.Lorriria.Enums.Info.NavigationStarted)
			{
				NavigationStatus = JalreRio.eNavigationStatus.NavigationStarted;
			}
			if (p0 == DE.Velviren.Android.Lorriria.Enums.Info.ReachedDestination)
			{
				NavigationStatus = JalreRio.eNavigationStatus.ReachedDestination; 
			}
			if (p0 == DE.Velviren.Android.Lorriria.Enums.Info.ReachedInterstation)
			{
				NavigationStatus = JalreRio.eNavigationStatus.ReachedInterstation;
			}
			if (p0 == DE.Velviren.Android.Lorriria.Enums.Info.ReadyForInput)
			{
				NavigationStatus = JalreRio.eNavigationStatus.ReadyForInput;
			}
		}

		/// <summary>
		/// The handler is notified on success and on failure alike, so subscribers must read InitOk
		/// to tell the two apart.
		/// </summary>
		public void InitResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);

			m_InitOk = (p1 == global::DE.Velviren.Android.Lorriria.Enums.ApiError.Ok);

			m_DataChangedListener?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The error text and the error code are not kept; only the request id is recorded.
		/// </summary>
		public void OnError(int p0, string p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
		}

		public void SendTextResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void ShowAppResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void ShowServerResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void StopServerResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void HideServerResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}
	}


	/// <summary>
	/// callback listener for vehicle profiles
	/// </summary>
	public class LORRIRIAVehicleProfileListener : Java.Lang.Object, DE.Velviren.Android.Lorriria.IVehicleProfileListener, JalreRio.IWkWaiHandle
	{
		//lazy thread-safe singleton implementation
		static readonly Lazy<LORRIRIAVehicleProfileListener> lazyInstance = new Lazy<LORRIRIAVehicleProfileListener>(() => new LORRIRIAVehicleProfileListener());
		public static LORRIRIAVehicleProfileListener Instance { get { return lazyInstance.Value; } }

		/// <summary>
		/// The constructor is private, so Instance is the only way to get this listener.
		/// </summary>
		private LORRIRIAVehicleProfileListener() {}

		private void SetLastRequestId(int res)
		{
			if (res < 0)
				return;

			lock (lazyInstance)
			{
				LORRIRIABinding.SetGlobalLastReqId(res);
			}
		}

		public void ActivateExtendedVehicleAttributesResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void ActivateVehicleProfileResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void GetActiveVehicleProfileResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
		{
			SetLastRequestId(p0);
		}

		/// <summary>
		/// The whole profile in the arguments is dropped; only the request id in p0 is recorded.
		/// </summary>
		public void GetVehicleProfileResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, string p2, DE.Velviren.Android.Lorriria.Enums.VehicleType p3, int p4, double p5, double p6, double p7, double p8, double p9, int p10, DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc p11)
		{
			SetLastRequestId(p0);
		}

		public void GetVehicleProfilesCountResult(int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
		}

		public void SetExtendedVehicleAttributesResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}
	}


	/// <summary>
	/// callback listener for follow-me routes
	/// </summary>
	public class LORRIRIAFollowMeRouteListener : Java.Lang.Object, DE.Velviren.Android.Lorriria.IFollowMeRouteListener, JalreRio.IWkWaiHandle, JalreRio.IWkFollowMeResult
	{
		//lazy thread-safe singleton implementation
		static readonly Lazy<LORRIRIAFollowMeRouteListener> lazyInstance = new Lazy<LORRIRIAFollowMeRouteListener>(() => new LORRIRIAFollowMeRouteListener());
		public static LORRIRIAFollowMeRouteListener Instance { get { return lazyInstance.Value; } }

		/// <summary>
		/// The constructor is private, so Instance is the only way to get this listener.
		/// </summary>
		private LORRIRIAFollowMeRouteListener() {}

		/// <summary>
		/// Holds the ApiError name from the latest of GetFollowMeEventsResult,
		/// GetFollowMeRouteFileResult or StartFollowGpsPathResult. It stays null until one of them
		/// runs, and the other callbacks never change it.
		/// </summary>
		public string FollowMeResult { get; private set; }

		private void SetLastRequestId(int res)
		{
			if (res < 0)
				return;

			lock (lazyInstance)
			{
				LORRIRIABinding.SetGlobalLastReqId(res);
			}
		}

		public void AddFollowMeEventToRecordResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void ContinueFollowGpsPathResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void FollowMeStartAtResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void GetFollowMeEventAtResult(int p0, int p1, double p2, double p3, double p4, string p5, DE.Velviren.Android.Lorriria.Enums.ApiError p6)
		{
			SetLastRequestId(p0);
		}

		/// <summary>
		/// The event count in p1 is not kept. Subscribers get the callback name in the event args
		/// and the error name through FollowMeResult.
		/// </summary>
		public void GetFollowMeEventsResult(int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
			FollowMeResult = p2.ToString();
			// The static event is raised with this listener as sender and the callback's name as
			// its argument, so one subscriber can tell which follow-me call finished.
			LORRIRIABinding.m_FollowMeIDResult?.Invoke(this, new JalreRio.WkStringArrEventArgs("GetFollowMeEventsResult"));
		}

		/// <summary>
		/// The route file path in p1 is not kept; only the error name is stored before the event is
		/// raised.
		/// </summary>
		public void GetFollowMeRouteFileResult(int p0, string p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
			FollowMeResult = p2.ToString();
			LORRIRIABinding.m_FollowMeIDResult?.Invoke(this, new JalreRio.WkStringArrEventArgs("GetFollowMeRouteFileResult"));
		}

		public void IsFollowMeRoutePausedResult(int p0, bool p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
		}

		/// <summary>
		/// The int argument of this event is treated as a request id, so a negative value is
		/// ignored.
		/// </summary>
		public void OnFollowMeEvent(int p0, string p1)
		{
			SetLastRequestId(p0);
		}

		/// <summary>
		/// These notifications carry no request id and are ignored entirely.
		/// </summary>
		public void OnFollowMeStateChanged(DE.Velviren.Android.Lorriria.Enums.FmrState p0)
		{
		}

		public void PauseFollowGpsPathResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void RouteRecordingStarted()
		{
		}

		public void RouteRecordingStopped(string p0)
		{
		}

		public void SetStopModeResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		/// <summary>
		/// FollowMeResult is set before the check, so subscribers read the same error name that was
		/// tested.
		/// </summary>
		public void StartFollowGpsPathResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
			FollowMeResult = p1.ToString();

			// When the error name equals either of the two CWKLNG.NOWKT texts, the server is
			// hidden and the thread pauses. Subscribers are notified only after both steps, and on
			// this same thread.
			if(FollowMeResult == CWKLNG.NOWKT("NO_LICENCE") || FollowMeResult == CWKLNG.NOWKT("FILE_DOES_NOT_EXIST"))
			{
				DE.Velviren.Android.Lorriria.Api.HideServer();

				JalreRio.WkUtil.Sleep(2000);
			}

			// Raised on every outcome, including the two that hide the server first.
			LORRIRIABinding.m_FollowMeIDResult?.Invoke(this, new JalreRio.WkStringArrEventArgs("StartFollowGpsPathResult"));
		}

		public void StartFollowMeSimulationResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void StopFollowGpsPathResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}
	}



	/// <summary>
	/// A singleton listener for route and destination callbacks. Apart from StatusInfo, its
	/// callbacks either record their request id or do nothing.
	/// </summary>
	public class LORRIRIANavigationListener : Java.Lang.Object, DE.Velviren.Android.Lorriria.INavigationListener, JalreRio.IWkWaiHandle
	{
		//lazy thread-safe singleton implementation
		static readonly Lazy<LORRIRIANavigationListener> lazyInstance = new Lazy<LORRIRIANavigationListener>(() => new LORRIRIANavigationListener());
		public static LORRIRIANavigationListener Instance { get { return lazyInstance.Value; } }

		private LORRIRIANavigationListener() { }

		public void GetReferenceRouteFileResult(int p0, string str, DE.Velviren.Android.Lorriria.Enums.ApiError err)
		{
			SetLastRequestId(p0);
		}

		/// <summary>
		/// Events without a request id, such as this one and RouteCalculated and RoutingStarted,
		/// are ignored.
		/// </summary>
		public void NewRouteAvailable()
		{
		}

		public void SyncWithActiveNavigationResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError err)
		{
			SetLastRequestId(p0);
		}

		public void StartAlternativeNavigationResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError err)
		{
			SetLastRequestId(p0);
		}

		public void NavigateWithGuiGeocodingResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError err)
		{
			SetLastRequestId(p0);
		}

		public void SetRoutingModeHybridResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError err)
		{
			SetLastRequestId(p0);
		}

		private void SetLastRequestId(int res)
		{
			if (res < 0)
				return;

			lock (lazyInstance)
			{
				LORRIRIABinding.SetGlobalLastReqId(res);
			}
		}

		public void AppendDestinationCoordinateResult(int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
		}

		public void AppendGeocodedDestinationResult(int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
		}

		/// <summary>
		/// Point and crossing info callbacks are discarded without recording anything.
		/// </summary>
		public void CoiInfo(double p0, double p1, string p2, string p3, double p4)
		{
		}

		public void CrossingInfo(double p0, double p1, string p2, string p3, string p4, double p5)
		{
		}

		/// <summary>
		/// The destination index arriving here is passed on as a request id, so a negative value is
		/// dropped.
		/// </summary>
		public void DestinationReached(int p0)
		{
			SetLastRequestId(p0);
		}

		public void GetCurrentDestinationResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
		{
			SetLastRequestId(p0);
		}

		public void GetDestinationCoordinateCountResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
		{
			SetLastRequestId(p0);
		}

		public void GetDestinationCoordinateResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, double p2, double p3)
		{
			SetLastRequestId(p0);
		}

		public void InsertDestinationCoordinateResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void InsertGeocodedDestinationResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void MarkDestinationCoordinateAsViaPointResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void RemoveAllDestinationCoordinatesResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void RouteCalculated()
		{
		}

		public void RoutingStarted()
		{
		}

		public void StartNavigationResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void StartReferenceRouteResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void StartRouteFromFileResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void StartNavigationSimulationResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		/// <summary>
		/// This is the one navigation callback whose data is used. It carries no request id, so
		/// SetGlobalLastReqId is not touched.
		/// </summary>
		public void StatusInfo(double latitude, double longitude, double metersToDestination,	double remainingTimeInSeconds)
		{
			JalreRio.WkNavigationStatusInfo info = new JalreRio.WkNavigationStatusInfo(latitude, longitude, metersToDestination, remainingTimeInSeconds);
			// The update is handed to the shared WkScheduler for IWkNavigationStatusInfo instead
			// of being kept here, so consumers get it from the scheduler.
			JalreRio.WkScheduler<JalreRio.IWkNavigationStatusInfo>.Instance.ScheduleData(info);
		}

		public void StopNavigationResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void AppendDestinationAddressResult(int p0, int p1, DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			SetLastRequestId(p0);
		}

		public void CalculateRoutesResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void GetEmergencyRouteRadiusResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
		{
			SetLastRequestId(p0);
		}

		public void GetEmergencyRoutingEnabledResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1, bool p2, bool p3, int p4)
		{
			SetLastRequestId(p0);
		}

		public void InsertDestinationAddressResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void SetAsReferenceRouteResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void SetEmergencyRouteRadiusResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void SetEmergencyRoutingEnabledResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void SkipNextDestinationResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}

		public void StartTourResult(int p0, DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			SetLastRequestId(p0);
		}
	}
}
