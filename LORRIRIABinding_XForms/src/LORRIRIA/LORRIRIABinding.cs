/*
 * Connects the host app to an external navigation app through the LORRIRIA library. It launches
 * the app, initialises the library, collects version information and sends destinations or
 * reference routes. InitDeviceName, or Init, runs first. It stores the activity that
 * RunOnUiThreadSync needs when called from a background thread, registers the listeners, calls
 * Api.Init and then reads version data from a file or from the API. Most library calls go through
 * RunOnUiThreadSync, and the result is stored in res. lorriria_api_waitTillCallbackFinished then
 * polls globalLastRequestId, which SetGlobalLastReqId raises, until that id reaches res or the
 * wait times out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.OS;
using System.Threading;
using Android.Widget;
using JalreRio;

using Android.App;
using DE.Velviren.Android.Lorriria;
using System.IO;
using Android.Content;
using DE.Velviren.Android.Lorriria.Extension;

namespace LORRIRIA
{
	public class LORRIRIABinding : Java.Lang.Object
	{
		/// <summary>
		/// Set by StartNavigation and InitDeviceName. RunOnUiThreadSync uses it from background
		/// threads, and the toasts use it as their context.
		/// </summary>
		private static Activity m_Activity;
		private static readonly String m_NavigationApp = CWKLNG.NOWKT("de.velviren.maptrip.navi");
		private static readonly String m_NavigationAppLicense = CWKLNG.NOWKT("de.velviren.maptrip.navi.license");
		/// <summary>
		/// Stays true until an InitDeviceName call ends with a non-negative res. While true, it
		/// forces the 2-second start wait, all three Api.Init attempts, the info read from the API
		/// and the device-name call.
		/// </summary>
		private static bool m_bInitialStart = true;

		/// <summary>
		/// The highest request id reported so far. InitGlobalLastReqId resets it to -1, and
		/// SetGlobalLastReqId only ever raises it.
		/// </summary>
		private static int globalLastRequestId = -1;
		// Parameterresult Catcher for Event FollowMeIDResult
		public static EventHandler m_FollowMeIDResult { get; private set; }


		/// <summary>
		/// A read-only view of a WkVehicleProfile that combines truck and trailer values and
		/// converts millimetres to metres. Instances can only be made through Create.
		/// </summary>
		public class MapTripVehicleProfile
		{
			private WkVehicleProfile vehicleProfile;
			/// <summary>
			/// Returns null for a null profile or one whose DataValid() is false, so a non-null
			/// result always wraps valid data.
			/// </summary>
			public static MapTripVehicleProfile Create(WkVehicleProfile vehicleProfile)
			{
				if (vehicleProfile == null)
				{
					return null;
				}

				if (!vehicleProfile.DataValid())
				{
					return null;
				}

				return new MapTripVehicleProfile() { vehicleProfile = vehicleProfile };
			}

			private MapTripVehicleProfile()
			{
			}

			public int LoadType
			{
				get
				{
					return vehicleProfile.LoadType;
				}
			}

			public double TotalWeightInKg
			{
				get
				{
					// Adds the truck and trailer weights. For example, a 12000 kg truck and a
					// 28000 kg trailer give 40000.
					return vehicleProfile.TrailerTotalWeightInKg + vehicleProfile.TruckTotalWeightInKg;
				}
			}

			public double WeightPerAxleInKg
			{
				get
				{
					// Divides the combined weight by the combined axle count. For example, 40000
					// kg over 5 axles gives 8000. With zero axles it returns 0 instead of
					// dividing.
					int axles = NumberOfAxles;
					if (axles > 0)
					{
						return TotalWeightInKg / axles;
					}
					else
					{
						return 0;
					}
				}
			}

			public double TotalLengthInMeters
			{
				get
				{
					// Converts millimetres to metres. For example, 16500 gives 16.5.
					return vehicleProfile.TotalLengthMM / 1000d;
				}
			}

			public double VehicleWidthInMeters
			{
				get
				{
					// Takes the larger of the truck and trailer widths. For example, 2550 and 2500
					// give 2.55 metres.
					return (vehicleProfile.TruckWidthMM > vehicleProfile.TrailerWidthMM ? vehicleProfile.TruckWidthMM : vehicleProfile.TrailerWidthMM) / 1000d;
				}
			}

			public double VehicleHeightInMeters
			{
				get
				{
					// Takes the larger of the two heights, so a trailer taller than the truck sets
					// the value.
					return (vehicleProfile.TruckHeightMM > vehicleProfile.TrailerHeightMM ? vehicleProfile.TruckHeightMM : vehicleProfile.TrailerHeightMM) / 1000d;
				}
			}

			public int NumberOfAxles
			{
				get
				{
					return vehicleProfile.TrailerNoOfAxles + vehicleProfile.TruckNoOfAxles;
				}
			}
		}

		/// <summary>
		/// The values read from the first three properties are discarded. Only Api.ApiVersion is
		/// returned, and InitDeviceName treats it as the request id to wait for.
		/// </summary>
		private static int GetNavigationInfos()
		{
			_ = Licence.DeviceID;
			_ = Api.MapVersion;
			_ = Api.MaptripVersion;
			return Api.ApiVersion;
		}

		/// <summary>
		/// Launches the main navigation package. If that throws, it tries the license package. A
		/// requestCode of 0 or less uses a plain start; otherwise the caller gets a result. Returns
		/// false only for a null activity or when both starts throw.
		/// </summary>
		public static bool StartNavigation(Android.App.Activity act, int requestCode)
		{
			bool bRes = true;
			if (act != null)
			{
				m_Activity = act;
				Intent intent = act.PackageManager.GetLaunchIntentForPackage(m_NavigationApp);
				try
				{
					if (requestCode <= 0)
					{
						act.StartActivity(intent);
					}
					else
					{
						act.StartActivityForResult(intent, requestCode);
					}
				}
				catch (Exception e1)
				{
					// This fallback runs for any exception from the first start, whatever its
					// cause.
					intent = act.PackageManager.GetLaunchIntentForPackage(m_NavigationAppLicense);
					try
					{
						if (requestCode <= 0)
						{
							act.StartActivity(intent);
						}
						else
						{
							act.StartActivityForResult(intent, requestCode);
						}
					}
					catch (Exception e2)
					{
						WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIABinding.StartNavigation: Start failed - ") + e1.Message + CWKLNG.SLASH + e2.Message);
						// The toast is posted to the UI thread because the caller's thread is
						// unknown. The error log joins both exception messages.
						act.RunOnUiThread(()=>
						{
							Toast.MakeText(act, LNG.DE(CWKLNG.WKT_(79958)) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(99393)), ToastLength.Long).Show();
						});
						bRes = false;
					}
				}
				return bRes;
			}
			return false;
		}

		/// <summary>
		/// Passes no device name and no follow-me handler, so a device name is never set and
		/// m_FollowMeIDResult becomes null.
		/// </summary>
		public static bool Init(Object activity, EventHandler DataChangedListener)
		{
			return InitDeviceName(activity, DataChangedListener, null, null);
		}

		/// <summary>
		/// Returns null when the file is missing, when checking for it throws, or when opening or
		/// parsing it throws. The stream is disposed once WkProperty.Create returns.
		/// </summary>
		public static WkProperty ReadProperty(String strFilePath)
		{
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Read Maptrip-Info: ") + strFilePath);
			try
			{
				if (!File.Exists(strFilePath))
				{
					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("File does not exist: ") + strFilePath);
					return null;
				}
			}
			catch (Exception e1)
			{
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Can not access ") + strFilePath + CWKLNG.CRLF + e1);
				return null;
			}

			try
			{
				using (FileStream ft = new FileStream(strFilePath, FileMode.Open, FileAccess.Read))
				{
					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Success read File ") + strFilePath);
					return WkProperty.Create(ft);
				}
			}
			catch (Exception e2)
			{
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Can not read ") + strFilePath + e2.Message);
				return null;
			}
		}

		/// <summary>
		/// Tries the candidate appinfo.log paths in a fixed order, external SD paths first and only
		/// when that directory is non-empty, then the internal directory. The first file that
		/// parses wins. On success it passes the version, API and map fields to LORRIRIAApiListener
		/// and returns true.
		/// </summary>
		public static bool ReadMaptripInfoFromFile()
		{
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Read Maptrip-Info from file"));

			var appinfo = default(WkProperty);

			// external SD
			var strExtSDDir = WkEnvironment.Instance.GetExtSDDir();
			if (!string.IsNullOrEmpty(strExtSDDir))
			{
				if (appinfo == null)
				{
					appinfo = ReadProperty(strExtSDDir + CWKLNG.NOWKT("/maptrip/data/logs/appinfo.log"));
				}

				if (appinfo == null)
				{
					appinfo = ReadProperty(strExtSDDir + CWKLNG.NOWKT("/maptrip/user/logs/appinfo.log"));
				}

				if (appinfo == null)
				{
					appinfo = ReadProperty(strExtSDDir + CWKLNG.NOWKT("/maptrip/temp/logs/appinfo.log"));
				}

				if (appinfo == null)
				{
					appinfo = ReadProperty(strExtSDDir + CWKLNG.NOWKT("/Android/data/de.velviren.maptrip.navi.license/files/maptrip/user/logs/appinfo.log"));
				}
			}

			if (appinfo == null)
			{
				appinfo = ReadProperty(CWKLNG.NOWKT("/external/Android/data/de.velviren.maptrip.navi.license/files/maptrip/user/logs/appinfo.log"));
			}

			string strDir = WkEnvironment.Instance.GetDirectoryInternal();
			if (appinfo == null)
			{
				appinfo = ReadProperty(strDir + CWKLNG.NOWKT("/maptrip/data/logs/appinfo.log"));
			}

			if (appinfo == null)
			{
				appinfo = ReadProperty(strDir + CWKLNG.NOWKT("/maptrip/user/logs/appinfo.log"));
			}

			if (appinfo == null)
			{
				appinfo = ReadProperty(strDir + CWKLNG.NOWKT("/maptrip/temp/logs/appinfo.log"));
			}

			if (appinfo == null)
			{
				appinfo = ReadProperty(strDir + CWKLNG.NOWKT("/Android/data/de.velviren.maptrip.navi.license/files/maptrip/user/logs/appinfo.log"));
			}

			if (appinfo == null)
			{
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("ReadMaptripInfoFromFile: FAIL"));
				return false;
			}

			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("ReadMaptripInfo: appinfo != null"));

			String ver = appinfo.GetString("", CWKLNG.NOWKT("VERSION_NAME"), "");
			String id = appinfo.GetString("", CWKLNG.NOWKT("deviceId"), "");
			String order = appinfo.GetString("", CWKLNG.NOWKT("orderNumber"), "");
			String api = appinfo.GetString("", CWKLNG.NOWKT("ApiVersion"), "");
			String mapVer = appinfo.GetString("", CWKLNG.NOWKT("Map Info"), "");
			String strCountries = appinfo.GetString("", CWKLNG.NOWKT("countries"), "");

			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("ReadMaptripInfo parameter") + appinfo);

			// The map version shown is "countries / map info". For example, "DE" and "X" give "DE
			// / X". Missing keys become empty strings.
			LORRIRIAApiListener.Instance.SetMapVersion(strCountries + CWKLNG.NOWKT(" / ") + mapVer);
			LORRIRIAApiListener.Instance.SetApiVersion(api);
			LORRIRIAApiListener.Instance.SetNaviVersion(ver);
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("ReadMaptripInfo Set done") + appinfo);
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("ReadMaptripInfoFromFile SUCCESS ") + mapVer + CWKLNG.BL + api + CWKLNG.BL + ver);
			return true;
		}

		/// <summary>
		/// Runs the full start-up sequence and returns false on a failed Api.Init loop, a stopped
		/// navigation app, a negative final res or any exception. Only a full success clears
		/// m_bInitialStart, so a failed first start repeats every initial-only step on the next
		/// call.
		/// </summary>
		public static bool InitDeviceName(Object activity, EventHandler DataChangedListener, String deviceName, EventHandler FollowMeIDResult)
		{
			// Save the delegate
			m_FollowMeIDResult = FollowMeIDResult;

			try
			{
				m_Activity = (Android.App.Activity)activity;
				var listener = LORRIRIAApiListener.Instance;
				int res;
				listener.RegisterDataChangedListener(DataChangedListener);

				// On the first start, or while the navigation app is not running, this gives it
				// time to come up before the LORRIRIA library is loaded and initialised.
				if (m_bInitialStart || NaviIsRunning(activity) == 0)
				{
					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA InitDeviceNameWAIT 2 Sec"));
					WkUtil.Sleep(2000);
				}

				// Resets the id before any request, so the waits below compare against ids from
				// this run only.
				InitGlobalLastReqId();

				res = -1;
				try
				{
					// Loads the native library and registers every listener on the main thread.
					// LORRIRIAHelper.Initialize reads m_Activity, which is assigned above. A
					// failure to register the licence listener is logged and does not stop the
					// rest.
					RunOnUiThreadSync(() =>
					{

						Java.Lang.Runtime.GetRuntime().LoadLibrary(CWKLNG.NOWKT("lorriria"));

						Navigation.RegisterListener(LORRIRIANavigationListener.Instance);
						VehicleProfile.RegisterListener(LORRIRIAVehicleProfileListener.Instance);
						FollowMeRoute.RegisterListener(LORRIRIAFollowMeRouteListener.Instance);

						LORRIRIAHelper.Initialize(m_Activity.ApplicationContext);
						try
						{
							Licence.RegisterListener(LORRIRIALicence.Instance);
							WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Licence.Instance DONE"));
						}
						catch (Exception e)
						{
							WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Exeption LORRIRIA Licence.Instance: ") + e.Message);
						}

						Api.RegisterListener(listener);
					});
					WkUtil.Sleep(100);

					// Calls Api.Init up to three times. The loop ends early when a callback
					// arrives within about 2 seconds, and always after the first try once
					// m_bInitialStart is false. If the app is found not running, the method
					// returns false at once.
					for (int i = 0; i < 3; i++)
					{
						RunOnUiThreadSync(() =>
						{
							res = Api.Init();
						});

						WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request ") + i + CWKLNG.NOWKT(" Api.Init=") + res);
						if (NaviIsRunning(activity) == 0)
						{
							WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("LORRIRIABinding InitDeviceName NaviIsRunning=FALSE"));
							return false;
						}

						if (lorriria_api_waitTillCallbackFinished(res, 2000) || !m_bInitialStart)
						{
							break;
						}
					}

					// Info is read from the API when the navigation app runs (or its state is
					// unknown) and the file read fails, or on any initial start. If the app is
					// known not running, the file is skipped and the API is asked only on an
					// initial start.
					bool bReadMaptripInfo = false;
					if (NaviIsRunning(activity) != 0)
					{
						bReadMaptripInfo = (!ReadMaptripInfoFromFile());
					}
					bReadMaptripInfo |= m_bInitialStart;

					if (bReadMaptripInfo)
					{
						WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Read Maptrip-Info from API"));
						RunOnUiThreadSync(() =>
						{
							try
							{
								res = GetNavigationInfos();
								WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request GetNavigationInfos=") + res);
								Toast.MakeText(m_Activity, CWKLNG.NOWKT("Read Maptrip Information"), ToastLength.Long).Show();
							}
							catch (Exception e)
							{
								WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request GetNavigationInfos ") + e.ToString());
							}
						});

						// Here res is the API version returned by GetNavigationInfos. If that call
						// throws, res keeps its value from the Api.Init loop.
						lorriria_api_waitTillCallbackFinished(res, 4000);
					}

					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA MaptripInfo: ") + LORRIRIAApiListener.Instance.MapVersion + CWKLNG.BL + LORRIRIAApiListener.Instance.ApiVersion + CWKLNG.BL + LORRIRIAApiListener.Instance.NaviVersion);

					// The device name is sent only during the initial start and only when one is
					// given.
					if (m_bInitialStart && !string.IsNullOrEmpty(deviceName))
					{
						RunOnUiThreadSync(() =>
						{
							try
							{
								res = Licence.SetDeviceName(deviceName);
								WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Licence.SetDeviceName DONE: ") + deviceName);
							}
							catch
							{
								WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Licence.SetDeviceName FAIL: ") + deviceName);
							}
						});
						lorriria_api_waitTillCallbackFinished(res, 3000);
					}

					// Checks whichever of Api.Init, GetNavigationInfos or SetDeviceName assigned
					// res last, so a failure in an earlier step can be hidden by a later success.
					if (res < 0)
					{
						return false;
					}

					m_bInitialStart = false;
				}
				catch (Exception e0)
				{
					String str = e0.ToString();
					return false;
				}
			}
			catch (Exception e)
			{
				String str = e.ToString();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns 1 when a process name starts with the navigation package. It returns 0 when the
		/// list has more than one entry and none match. It returns -1 for a null activity, a null
		/// list or a list of one entry or less. Callers test only for 0, so -1 neither triggers the
		/// start wait nor aborts the init.
		/// </summary>
		private static int NaviIsRunning(Object activity)
		{
			if (activity == null)
			{
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA NaviIsRunning NULL activity"));
				return -1;
			}
			IList<ActivityManager.RunningAppProcessInfo> runningAppProcesses = ActivityManager.FromContext((Activity)activity).RunningAppProcesses;
			if (runningAppProcesses == null)
			{
				return -1;
			}
			foreach (var info in runningAppProcesses)
			{
				// The license package name begins with the main package name, so processes of
				// either app match this prefix test.
				if (info.ProcessName.StartsWith(m_NavigationApp))
				{
					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA NaviIsRunning TRUE"));
					return 1;
				}
			}
			if (runningAppProcesses.Count > 1)
			{
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA NaviIsRunning FALSE"));
				return 0;
			}
			return -1;
		}

		/// <summary>
		/// Runs process on the main thread and blocks the caller until it has finished. Called on
		/// the main thread, it runs inline to avoid a deadlock. m_Activity must already be set.
		/// An exception thrown by process is thrown again to the caller, as when it runs inline.
		/// </summary>
		private static void RunOnUiThreadSync(Action process)
		{
			if (process == null)
			{
				return;
			}
			if (Android.OS.Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread())
			{
				process();
			}
			else
			{
				// The event is set after process runs even if it throws, so WaitOne cannot wait
				// forever on a failed action.
				EventWaitHandle syncWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
				Exception processError = null;
				m_Activity.RunOnUiThread(() =>
				{
					try
					{
						process();
					}
					catch (Exception e)
					{
						processError = e;
					}
					syncWaitHandle.Set();
				});

				syncWaitHandle.WaitOne();
				if (processError != null)
				{
					// ExceptionDispatchInfo rethrows the caught exception on the calling thread
					// and keeps its original stack trace.
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(processError).Throw();
				}
			}
		}

		/// <summary>
		/// Only raises the id. For example, with the id at 5, a call with 3 leaves it at 5, and a
		/// call with 7 sets it to 7.
		/// </summary>
		public static void SetGlobalLastReqId(int reqId)
		{
			if (globalLastRequestId < reqId)
			{
				globalLastRequestId = reqId;
			}
		}

		public static void InitGlobalLastReqId()
		{
			globalLastRequestId = -1;
		}

		// warten auf Ergebnis des Aufrufs

		private static bool lorriria_api_waitTillCallbackFinished(int res, int timeInMs)
		{
			WkUtil.Sleep(100);
			bool bSuccess = false;
			var lastRequestId = -2;
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA wait for ReqRes=") + res + CWKLNG.NOWKT("  (glob ") + globalLastRequestId + CWKLNG.NOWKT(")"));
			int i;
			for (i = 0; i < (timeInMs / 500); i++)
			{
				lock (LORRIRIAApiListener.Instance)
				{
					lastRequestId = globalLastRequestId;
				}

				if (lastRequestId >= res)
				{
					bSuccess = true;
					break;
				}
				WkUtil.Sleep(500);
			}

			if (bSuccess)
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("MIT wait success ReqRes=") + res + CWKLNG.NOWKT(" last=") + lastRequestId + CWKLNG.NOWKT(" Time=") + (i / 2));
			else
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA wait fail res=") + res + CWKLNG.NOWKT(" last=") + lastRequestId + CWKLNG.NOWKT(" Time=") + (i / 2));
			return bSuccess;
		}

		/// <summary>
		/// A null or empty text returns 0 with no LORRIRIA call. Lines are split on '\n' only.
		/// </summary>
		private static int InsertDestinationCoordinateList(String strWegePunkte, int radiusInmeter)
		{
			if (string.IsNullOrEmpty(strWegePunkte))
			{
				return 0;
			}
			// Splitting on '\n' alone leaves a '\r' at the end of each line, which the Trim in the
			// array overload removes.
			return InsertDestinationCoordinateList(strWegePunkte.Split('\n'), radiusInmeter);
		}

		/// <summary>
		/// Returns the LORRIRIA result of StartReferenceRoute, where a negative value means failure.
		/// Stop and clear run first, as in SendeZielAnNavigation.
		/// </summary>
		public static int StartReferenceRoute(String strCSVFilename, bool doGuideThroughStartingPoint, WkVehicleProfile wkVehicleProfile, string strFollowMeID = null)
		{
			// Create returns null for a missing or invalid profile. That value is then not passed
			// to any call in this method.
			MapTripVehicleProfile vehicleProfile = MapTripVehicleProfile.Create(wkVehicleProfile);
			int res = -1;

			RunOnUiThreadSync(() =>
			{
				// Stops guidance and waits, then clears destinations and waits, before starting
				// the route, as SendeZielAnNavigation does.
				res = Navigation.StopNavigation();
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request StartReferenceRoute StopNavigation=") + res);
			});

			lorriria_api_waitTillCallbackFinished(res, 20001);

			RunOnUiThreadSync(() =>
			{
				res = Navigation.RemoveAllDestinationCoordinates();
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request StartReferenceRoute RemoveAllDestinationCoordinates=") + res);
			});

			lorriria_api_waitTillCallbackFinished(res, 20003);

			RunOnUiThreadSync(() =>
			{
				res = Navigation.StartReferenceRoute(strCSVFilename, doGuideThroughStartingPoint);
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request StartReferenceRoute StartReferenceRoutes=") + res);
				if (res < 0)
				{
					Toast.MakeText(m_Activity, CWKLNG.WKT_(79959) + CWKLNG.NOWKT("StartReferenceRoute ") + res, ToastLength.Long).Show();
				}
			});

			return res;
		}

		/// <summary>
		/// Each line is "latitude;longitude", split at the first ';'. Empty lines and lines without
		/// ';' are skipped and do not take an index. Example: "48.1;11.5" followed by "49.0;8.4"
		/// gives indices 0 and 1 and returns 2. A negative LORRIRIA result is returned at once.
		/// </summary>
		private static int InsertDestinationCoordinateList(String[] strArrWegePunkte, int radiusInmeter)
		{
			int iKoordIndex = 0;
			int res = -1;
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("MIT InsertDestinationCoordinateList"));
			foreach (string s in strArrWegePunkte)
			{
				var strOne = s;
				if (!string.IsNullOrEmpty(strOne))
				{
					strOne = strOne.Trim();
					var p = strOne.IndexOf(';');
					if (p >= 0)
					{
						String strWP1 = strOne.Substring(0, p);
						String strWP2 = strOne.Substring(p + 1);
						double dLatitudeViaPoint = WkUtil.ToDouble(strWP1);
						double dLongitudeViaPoint = WkUtil.ToDouble(strWP2);

						// Zwischenziel anhaengen
						RunOnUiThreadSync(() =>
						{
							// res is set inside the lambda, and RunOnUiThreadSync blocks until the
							// lambda has run, so the check below sees the new value.
							res = Navigation.InsertDestinationCoordinate(iKoordIndex, dLatitudeViaPoint, dLongitudeViaPoint);
							if (res < 0)
							{
								Toast.MakeText(m_Activity, CWKLNG.WKT_(79959) + res, ToastLength.Long).Show();
							}
						});
						if (res < 0)
						{
							WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("MIT InsertDestinationCoordinateList A ") + res);
							return res;
						}

						// Zwischenziel als ViaPoint kennzeichnen
						RunOnUiThreadSync(() =>
						{
							// Marks the coordinate just inserted, at the same index, as a via
							// point with the given radius.
							res = Navigation.MarkDestinationCoordinateAsViaPoint(iKoordIndex, radiusInmeter);
							if (res < 0)
							{
								WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA InsertDestinationCoordinateList B ") + res);
								Toast.MakeText(m_Activity, CWKLNG.WKT_(79960) + res, ToastLength.Long).Show();
							}
						});
						if (res < 0)
						{
							WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("MIT InsertDestinationCoordinateList C ") + res);
							return res;
						}
						++iKoordIndex;
					}
				}
			}
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA done InsertDestinationCoordinateList iKoordIndex=") + iKoordIndex);
			return iKoordIndex;
		}

		// real interfaces for MapIT using
		public static bool SendeZielAnNavigation(double dLatitude, double dLongitude, String[] strArrWegePunkte, int radiusInMeter, WkVehicleProfile wkVehicleProfile, int iStartOption, string strFollowMeID)
		{
			// Refused on the main thread because this method blocks for up to about a minute in
			// the waits, and RunOnUiThreadSync would run the actions inline there.
			if (Android.OS.Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread())
			{
				throw new WkException(LNG.DE(CWKLNG.NOWKT("Intern: Die Funktion SendeZielAnMapIT darf nicht im UI-Thread aufgerufen werden!")));
			}

			int res = -1;

			// With no waypoints and a destination of 0,0 there is nothing to send, so it returns
			// before navigation is stopped.
			if ((strArrWegePunkte == null || (strArrWegePunkte.Length == 0)) && dLatitude == 0 && dLongitude == 0)
			{
				return false;
			}

			RunOnUiThreadSync(() =>
			{
				res = Navigation.StopNavigation();
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request SendeZielAnNavigation StopNavigation=") + res);
			});

			lorriria_api_waitTillCallbackFinished(res, 20001);

			RunOnUiThreadSync(() =>
			{
				res = Navigation.RemoveAllDestinationCoordinates();
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request SendeZielAnNavigation RemoveAllDestinationCoordinates=") + res);
			});

			lorriria_api_waitTillCallbackFinished(res, 20002);


			// With a follow-me id, it starts following that GPS path and returns true whatever the
			// results. Waypoints and the destination are ignored.
			if (!string.IsNullOrEmpty(strFollowMeID))
			{
				RunOnUiThreadSync(() =>
				{
					res = FollowMeRoute.FollowMeEvents;
					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request SendeZielAnNavigation getFollowMeEvents=") + res);
				});

				lorriria_api_waitTillCallbackFinished(res, 20005);

				RunOnUiThreadSync(() =>
				{
					res = FollowMeRoute.StartFollowGpsPath(strFollowMeID);
					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request SendeZielAnNavigation startFollowGpsPath=") + res);
				});

				lorriria_api_waitTillCallbackFinished(res, 20006);


				return true; // ##### FINISH WITHOUT STARTING NAVIGATION #####
			}


			if (strArrWegePunkte != null && strArrWegePunkte.Length != 0)
			{
				// The count or error code from the insertion is not checked, and the destination
				// is appended either way.
				InsertDestinationCoordinateList(strArrWegePunkte, radiusInMeter);
			}

			Thread.Sleep(500);

			// End-Ziel setzen
			RunOnUiThreadSync(() =>
			{
				// Appended after the inserted via points, so the destination is the last entry.
				res = Navigation.AppendDestinationCoordinate(dLatitude, dLongitude);
				WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request SendeZielAnNavigation AppendDestinationCoordinate=") + res);
			});

			lorriria_api_waitTillCallbackFinished(res, 20004);


			// With a 0,0 destination and only waypoints, the coordinate is still appended, but
			// routing is not started and the method returns true.
			if (dLatitude != 0 || dLongitude != 0)
			{

				Thread.Sleep(500);
				RunOnUiThreadSync(() =>
				{
					// startet die Berechnung der Route und automatische aktiviert die Navigation
					if (iStartOption == 0)
					{
						res = Navigation.StartNavigation();
					}
					else
					{
						res = Navigation.StartAlternativeNavigation();
					}
					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request SendeZielAnNavigation StartNavigation=") + res);
					if (res < 0)
					{
						WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request SendeZielAnNavigation FAIL WAIT 5 Sec, try again res=") + res);
						// On a negative result, it schedules a call with a 5000 ms delay that runs
						// Navigation.StartNavigation on the UI thread and overwrites res. This
						// retry always uses plain StartNavigation, even for the alternative
						// option.
						new WkRetardEventHandler(5000, (s, r) =>
						{
							m_Activity.RunOnUiThread(() =>
							{
								res = Navigation.StartNavigation();
								WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Request SendeZielAnNavigation StartNavigation2=") + res);
							});
						});

					}
				});

				// A negative res passes the wait check at the first poll, so a failed first start
				// returns false here before the 5-second retry can update res.
				lorriria_api_waitTillCallbackFinished(res, 60001);

				if (res < 0)
				{
					return false;
				}
			}

			return true;
		}
	}
}
