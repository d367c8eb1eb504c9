/*
 * Feeds device positions into a WkScheduler. WkLocationService receives a scheduler and a
 * LocationManager through static Prepare before Android constructs it, picks a location provider,
 * asks the user to enable one if needed and subscribes to updates. Fixes and provider outages go
 * through ScheduleData, which hands one position at a time to the scheduler on a background task
 * and drops positions that arrive in the meantime. WkLocation.Create turns raw fixes into
 * positions carrying the distance travelled, and keeps a process-wide odometer and driving time in
 * static fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalreRio;
using Android.Content;
using Android.App;
using Android.Locations;
using Android.OS;
using PriveVel.Droid;
using AndroidApp = Android.App.Application;

namespace WkAndroidComponents
{
	// Intent Service for managing BackgroundTasks
	[Service]
	public class WkLocationService : Service, ILocationListener
	{
		private readonly LocationManager m_LocMgr;
		private readonly WkScheduler<Interfaces.IWkLocation> m_GPSScheduler;
		private static LocationManager static_locMgr = null;
		private static WkScheduler<Interfaces.IWkLocation> static_GPSScheduler = null;
		private static long m_TaskTime;
		private static bool m_TaskRunning;
		/// <summary>
		/// Set only when OnLocationChanged receives a fix, and LocationIsValid measures freshness
		/// from it.
		/// </summary>
		private static long m_LastSysTimeGPSobtained;
		private static bool m_ServiceIsRunning;

		public static string Provider { get; private set; }

		public static long LastSysTimeGPSobtained
		{
			get { return m_LastSysTimeGPSobtained; }
		}

		// Standort ist aktuell, keine Locations älter als 2 min 
		private static readonly long interval_in_ms = 120 * 1000L; // = 2 min

		/// <summary>
		/// A position counts as valid when it is non-null, not at 0/0 (the placeholder for no
		/// position), and a fix arrived within the last 120000 ms. The age comes from the
		/// service-wide last-fix time, not from the location's own Time. For example, with the last
		/// fix 119 s ago it is valid, and at 120 s it is not.
		/// </summary>
		public static bool LocationIsValid(Location location)
		{
			if (location == null)
			{
				return false;
			}
			if (location.Longitude == 0 && location.Latitude == 0)
			{
				return false;
			}
			long elapsed = WkUtil.CurrentTimeMillis() - m_LastSysTimeGPSobtained;
			if (elapsed >= interval_in_ms)
				return false;

			return true;
		}

		public static bool ServiceIsRunning
		{
			get { return m_ServiceIsRunning; }
		}
		private static object semaphore = new object();

		/// <summary>
		/// Only one scheduler task runs at a time. While one is running, new positions are dropped,
		/// and a warning is logged once the running task is older than 15000 ms. The flag and start
		/// time are static, so all service instances share this gate.
		/// </summary>
		private void ScheduleData(Interfaces.IWkLocation location)
		{
			long start = WkUtil.CurrentTimeMillis();
			lock (semaphore)
			{
				if (m_TaskRunning)
				{
					if ((start - m_TaskTime) > 15000)
					{
						WkEnvironment.Instance.Logger.warn(string.Format(CWKLNG.NOWKT("GPS-Process blocked for {0}s: ") + location, (start - m_TaskTime) / 1000));
					}
					return;
				}
				if ((m_TaskTime > 0) && ((start - m_TaskTime) > 15000))
				{
					WkEnvironment.Instance.Logger.debug(string.Format(CWKLNG.NOWKT("GPS-Process running after {0}s: ") + location, (start - m_TaskTime) / 1000));
				}
				m_TaskTime = start;
				m_TaskRunning = true;
			}
			// The task locks the scheduler so its calls never overlap. It clears the running flag
			// even when ScheduleData throws, because the exception is caught and logged.
			Task de = new Task(() =>
			{
				lock (m_GPSScheduler)
				{
					long dbgstart = WkUtil.CurrentTimeMillis();
					try
					{
						m_GPSScheduler.ScheduleData(location);
					}
					catch (Exception ex)
					{
						WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("GPS-Process error: ") + ex);
					}
					m_TaskRunning = false;
					WkEnvironment.Instance.Logger.debug(string.Format(CWKLNG.NOWKT("GPS-Process elapsed {0}ms: ") + location, WkUtil.CurrentTimeMillis() - dbgstart));
				} // lock(m_GPSScheduler)
			});
			de.Start();
		} //ScheduleData(...)

		public static IList<Address> Geocode(double latitude, double longitude, int maxResults)
		{
			var geocoder = new Geocoder(WkActivity.Instance);
			return geocoder.GetFromLocation(latitude, longitude, maxResults);
		}

		public static void Prepare(WkScheduler<Interfaces.IWkLocation> setter, LocationManager locMgr, int timeoutInSec)
		{
			WkEnvironment.Instance.Logger.log(LNG.DE("Prepare: Initialisiere GPS"));
			// Waits up to timeoutInSec seconds for a constructor to take the previous scheduler,
			// then throws if the slot is still filled.
			while (static_GPSScheduler != null && timeoutInSec-- > 0)
			{
				WkUtil.Sleep(1000);
			}

			lock(semaphore)
			{
				if (static_GPSScheduler != null)
				{
					throw new WkException(LNG.DE("LocationService.Prepare static_GPSScheduler != null"));
				}
				static_GPSScheduler = setter;
				static_locMgr = locMgr;
			}
		} //Prepare(...)

		public static void StartService()
		{
			try
			{
				var locIntent = new Intent(WkActivity.Instance, typeof(WkLocationService));
				WkEnvironment.Instance.Logger.log(LNG.DE("StartGPS: StartActivityForResult"));
				WkActivity.Instance.StartService(locIntent);
			}
			catch
			{
				// A failed start request marks the service as not running.
				m_ServiceIsRunning = false;
			}
		} //StartService()

		public static void StopService()
		{
			if (m_ServiceIsRunning)
			{
				m_ServiceIsRunning = false;
				var locIntent = new Intent(WkActivity.Instance, typeof(WkLocationService));
				WkActivity.Instance.StopService(locIntent);
			}
		} //StopService()

		public WkLocationService()
		{
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("WkLocationService Aufruf Konstruktor: m_GPSScheduler=") + m_GPSScheduler + CWKLNG.NOWKT("  static_GPSScheduler=") + static_GPSScheduler);
			// Without a prepared scheduler, the shared WkScheduler instance is used, and the check
			// repeats under the lock. The constructor then takes and clears both static slots,
			// falling back to the system LocationManager.
			if (static_GPSScheduler == null && m_GPSScheduler == null)
			{
				static_GPSScheduler = WkScheduler<Interfaces.IWkLocation>.Instance;
				if (static_GPSScheduler == null)
				{
					throw new WkException(LNG.DE("LocationService: static_GPSScheduler == NULL"));
				}
				WkEnvironment.Instance.Logger.warn(CWKLNG.NOWKT("WkLocationService: Set static_GPSScheduler=") + static_GPSScheduler);
			}
			lock (semaphore)
			{
				if (static_GPSScheduler == null && m_GPSScheduler == null)
				{
					static_GPSScheduler = WkScheduler<Interfaces.IWkLocation>.Instance;
					if (static_GPSScheduler == null)
					{
						throw new WkException(LNG.DE("LocationService:  static_GPSScheduler == NULL"));
					}
					WkEnvironment.Instance.Logger.warn(CWKLNG.NOWKT("WkLocationService:  Set static_GPSScheduler=") + static_GPSScheduler);
				}
				if (static_GPSScheduler != null)
				{
					m_GPSScheduler = static_GPSScheduler;
				}
				static_GPSScheduler = null;
				if (static_locMgr != null)
				{
					m_LocMgr = static_locMgr;
				}
				else
				{
					m_LocMgr = (LocationManager)AndroidApp.Context.GetSystemService(Context.LocationService);
				}
				static_locMgr = null;
				try
				{
					// First picks the best provider regardless of its state. If that one is
					// disabled, it switches to the best enabled one and shows a message box whose
					// button opens the location settings. On return from settings, the provider is
					// chosen again, and updates are requested only if it is now enabled; otherwise
					// Provider becomes empty.
					var locationCriteria = new Criteria { Accuracy = Accuracy.NoRequirement, PowerRequirement = Power.NoRequirement };
					Provider = m_LocMgr.GetBestProvider(locationCriteria, false);
					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Location Best Provider: ") + Provider);
					if (m_LocMgr.IsProviderEnabled(Provider))
					{
						WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Location-Provider enabled: ") + Provider);
					}
					else
					{
						Provider = m_LocMgr.GetBestProvider(locationCriteria, true);
						WkEnvironment.Instance.Logger.warn(CWKLNG.NOWKT("Location: Best Provider not enabled. Current Provider: ") + Provider);
						WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Request Best Provider"));
						string messageTxt = CWKLNG.WKT_(99669);
						var messageBox = new DialogUtilities.CWkMessageBox();
						messageBox.ShowMessageBox(1, CWKLNG.WKT_(6725), messageTxt, CWKLNG.WKT_(37770), (a, b) =>
						{
							int request = AndroidOsAdapter.Instance.RegisterActivityResult((s1, r1) =>
							{
								Provider = m_LocMgr.GetBestProvider(locationCriteria, true);
								WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Location-Service Provider Request: ") + Provider);
								if (m_LocMgr.IsProviderEnabled(Provider))
								{
									m_LocMgr.RequestLocationUpdates(Provider, 990, 0.1f, this);
								}
								else
								{
									WkEnvironment.Instance.Logger.warn(LNG.DE("Location-Service disabled."));
									Provider = string.Empty;
								}
							}, AndroidOsAdapter.REQUEST_CODE_LOCATION);

							WkActivity.Instance.StartActivityForResult(new Intent("android.settings.LOCATION_SOURCE_SETTINGS"), request);
						});
					}
					// Subscribes for updates at least 990 ms and 0.1 m apart. Any exception here
					// is logged, and the running flag is then not set.
					m_LocMgr.RequestLocationUpdates(Provider, 990L, 0.1f, this);
					WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Location-Service startet. Provider: ") + Provider);
					m_ServiceIsRunning = true;
				}
				catch (Exception ex)
				{
					WkEnvironment.Instance.Logger.error(LNG.DE("Location-Service ist nicht verfügbar: {0}", ex.ToString()));
				}
			}
		}

		public override IBinder OnBind(Intent intent)
		{
			WkEnvironment.Instance.Logger.error(LNG.DE("LocationService.OnBind ist nicht implementiert!"));
			return null;
		}

		public override void OnCreate()
		{
			WkEnvironment.Instance.Logger.log(LNG.DE("Initiale Positions-Ermittlung"));
			try
			{
				// Sends the last known position, or a 0/0 placeholder with zero distance when
				// there is none, so the scheduler gets a first position before any update arrives.
				Location loc = m_LocMgr.GetLastKnownLocation(Provider);
				if (loc != null)
				{
					ScheduleData(WkLocation.Create(loc));
				}
				else
				{
					loc = new Location(Provider);
					loc.Reset();
					loc.Longitude = 0;
					loc.Latitude = 0;
					loc.Speed = 0;
					loc.Time = WkUtil.CurrentTimeMillis();
					ScheduleData(new WkLocation(loc, 0));
				}
			}
			catch (Exception ex)
			{
				WkEnvironment.Instance.Logger.error(LNG.DE("Initiale Positions-Ermittlung schlug fehl: {0}", ex.ToString()));
			}
			WkEnvironment.Instance.Logger.log(LNG.DE("DONE Initiale Positions-Ermittlung"));
		}

		public override void OnDestroy()
		{
			m_ServiceIsRunning = false;
			if (m_LocMgr != null)
			{
				m_LocMgr.RemoveUpdates(this);
			}
			base.OnDestroy();

		}

		public void OnLocationChanged(Location location)
		{
			if (location == null)
			{
				return;
			}
			// Records the arrival time before scheduling, so LocationIsValid sees the new fix.
			m_LastSysTimeGPSobtained = WkUtil.CurrentTimeMillis();
			ScheduleData(WkLocation.Create(location));
		}

		public void OnProviderDisabled(string provider)
		{
			// A disabled provider is reported as a 0/0 placeholder built directly rather than
			// through Create, so the odometer is not touched.
			var loc = new Location(provider);
			loc.Reset();
			loc.Longitude = 0;
			loc.Latitude = 0;
			loc.Speed = 0;
			loc.Time = WkUtil.CurrentTimeMillis();
			ScheduleData(new WkLocation(loc, 0));
		}

		public void OnProviderEnabled(string provider)
		{
		}

		public void OnStatusChanged(string provider, Availability status, Bundle extras)
		{
			// Out-of-service and temporarily unavailable statuses send the same 0/0 placeholder,
			// while an available status sends nothing.
			if ((status == Availability.OutOfService) || (Availability.TemporarilyUnavailable == status))
			{
				var loc = new Location(provider);
				loc.Reset();
				loc.Longitude = 0;
				loc.Latitude = 0;
				loc.Speed = 0;
				loc.Time = WkUtil.CurrentTimeMillis();
				ScheduleData(new WkLocation(loc, 0));
			}
		}
	}

	public class WkLocation : Location, Interfaces.IWkLocation
	{
		/// <summary>
		/// Speeds above this count as driving in Create.
		/// </summary>
		public readonly static double LimitFAHREN = 8; // km/h

		static double m_DistanceInMeterSinceStart;
		static long m_TimeDrivingInMS;
		static long m_TimeBasisStart = WkUtil.CurrentTimeMillis();
		static Location aLastGPS;
		static WkLocation aBasisGPS;
		/// <summary>
		/// Shared output buffer for Location.DistanceBetween, used only under semaphore.
		/// </summary>
		static float[] results = new float[3];

		public long LastSysTimeGPSobtained
		{
			get { return WkLocationService.LastSysTimeGPSobtained; }
		}
		public bool IsValid
		{
			get { return WkLocationService.LocationIsValid(this); }
		}
		public double DeltaDistanceInMeter { get; private set; }

		/// <summary>
		/// Only positive values replace the odometer; zero or negative input is ignored.
		/// </summary>
		public static void SetOdometer(double dist)
		{
			if (dist > 0)
			{
				lock (semaphore)
				{
					m_DistanceInMeterSinceStart = dist;
				}
			}
		}

		static private bool IstKoordinatenSprung(Location aGPS1, Location aGPS2, double dLengthInMeter)
		{
			// Flags a step as a jump when the distance divided by the Time difference, times 3600,
			// exceeds 250. For example, 100 m over a difference of 1000 gives 360, a jump, while
			// 10 m over 200 gives 180, not a jump. A zero or negative difference never counts as a
			// jump.
			double dLengthInSeconds = aGPS2.Time - aGPS1.Time;
			bool b = false;
			if (dLengthInSeconds > 0)
			{
				double kmh = (dLengthInMeter / dLengthInSeconds) * 3600;
				if (kmh > 250)
				{
					b = true;
				}
			}
			return b;
		}

		static object semaphore = new object();

		public static WkLocation Create(Location aCurrGPS)
		{
			if (aCurrGPS == null)
			{
				return null;
			}

			// The base is the last accepted position, and distances are measured from it. The
			// first call makes the fix the base with zero distance. A 0/0 input only updates the
			// last fix and returns the previous base, so placeholders never move the base.
			lock (semaphore)
			{
				if (aLastGPS == null)
				{
					aLastGPS = aCurrGPS;
					aBasisGPS = new WkLocation(aCurrGPS, 0);
					return aBasisGPS;
				}

				if (aCurrGPS.Longitude == 0.0 && aCurrGPS.Latitude == 0.0)
				{
					aLastGPS = aCurrGPS;
					return aBasisGPS;
				}

				if (aBasisGPS.Longitude == 0.0 && aBasisGPS.Latitude == 0.0)
				{
					aBasisGPS = new WkLocation(aCurrGPS, 0);
					aLastGPS = aCurrGPS;
					return aBasisGPS;
				}
				// A jump measured from either the base or the last fix restarts the base with zero
				// distance and adds nothing to the totals.
				Location.DistanceBetween(aBasisGPS.Latitude, aBasisGPS.Longitude, aCurrGPS.Latitude, aCurrGPS.Longitude, results);
				double dLengthInMeter = results[0];
				if (IstKoordinatenSprung(aBasisGPS, aCurrGPS, dLengthInMeter))
				{
					aBasisGPS = new WkLocation(aCurrGPS, 0);
					aLastGPS = aCurrGPS;
					return aBasisGPS;
				}
				Location.DistanceBetween(aLastGPS.Latitude, aLastGPS.Longitude, aCurrGPS.Latitude, aCurrGPS.Longitude, results);
				if (IstKoordinatenSprung(aLastGPS, aCurrGPS, results[0]))
				{
					aBasisGPS = new WkLocation(aCurrGPS, 0);
					aLastGPS = aCurrGPS;
					return aBasisGPS;
				}

				// Speed is in m/s, so 3 m/s gives 10.8 km/h, above the 8 km/h limit. Driving, or a
				// step over 200 m, adds the distance and the time since the base to the totals.
				double kmh = aCurrGPS.Speed < 0 ? 0 : aCurrGPS.Speed * 3.6;
				if (kmh > LimitFAHREN)
				{
					m_TimeDrivingInMS += aCurrGPS.Time - aBasisGPS.Time;
					aBasisGPS = new WkLocation(aCurrGPS, dLengthInMeter);
					m_DistanceInMeterSinceStart += dLengthInMeter;
					aLastGPS = aCurrGPS;
					return aBasisGPS;
				}
				else if (dLengthInMeter > 200)
				{
					m_TimeDrivingInMS += aCurrGPS.Time - aBasisGPS.Time;
					aBasisGPS = new WkLocation(aCurrGPS, dLengthInMeter);
					m_DistanceInMeterSinceStart += dLengthInMeter;
					aLastGPS = aCurrGPS;
					return aBasisGPS;
				}
				else
				{
					// A slow step of 200 m or less still moves the base, so its distance is
					// dropped rather than accumulated.
					aBasisGPS = new WkLocation(aCurrGPS, 0);
					aLastGPS = aCurrGPS;
					return aBasisGPS;
				}
			} 
		} //Create(Location)

		public override string ToString()
		{
			return CWKLNG.NOWKT("GPS: ") + Latitude + CWKLNG.BL + Longitude + CWKLNG.BL + Accuracy;
		}

		public WkLocation(Location l, double DeltaDistanceInMeter)
			: base(l)
		{
			this.DeltaDistanceInMeter = DeltaDistanceInMeter;
		}

		public double DistanceInMeterSinceStart()
		{
			lock (semaphore)
			{
				return m_DistanceInMeterSinceStart;
			}
		}
		public double TimeInMSDrivingSinceStart()
		{
			return m_TimeDrivingInMS;
		}

		/// <summary>
		/// Measured from when the class's static fields were initialized.
		/// </summary>
		public double TimeMSElapsedSinceStart()
		{
			long now = WkUtil.CurrentTimeMillis();
			return now - m_TimeBasisStart;
		}
	}

	public class AndroidAddressWrapper : Address, Interfaces.IWkAddress
	{
		public bool hasLatitude { get; private set; }
		public bool hasLongitude{ get; private set; }

		/// <summary>
		/// Copies the given address into a new Address using the activity's current locale; null
		/// input gives null.
		/// </summary>
		public static AndroidAddressWrapper Create(Android.Locations.Address a)
		{
			if(a == null)
			{
				return null;
			}
			return new AndroidAddressWrapper(WkActivity.Instance.Resources.Configuration.Locale, a);
		}

		public AndroidAddressWrapper(Java.Util.Locale l, Address a) : base(l)
		{
			AdminArea = a.AdminArea;
			CountryCode = a.CountryCode;
			CountryName = a.CountryName;
			FeatureName = a.FeatureName;
			hasLatitude = a.HasLatitude;
			hasLongitude = a.HasLongitude; 
			Latitude = a.Latitude;
			Locality = a.Locality;
			Longitude = a.Longitude;
			Phone = a.Phone;
			PostalCode = a.PostalCode;
			Premises = a.Premises;
			SubAdminArea = a.SubAdminArea;
			SubLocality = a.SubLocality;
			SubThoroughfare = a.SubThoroughfare;
			Thoroughfare = a.Thoroughfare;
			Url = a.Url;
		}
	}
}
