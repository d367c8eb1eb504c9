/*
 * Bridges the app's vehicle data and navigation status to the navigation SDK through callback
 * objects nested in ZalvaFen. ZenmeFenVehicleProfile answers the SDK's attribute queries by
 * mapping fixed key strings onto a WkVehicleProfile, and its bool, number and string getters all
 * pass through one switch. ZenmeFenApiListener is one shared object that keeps version strings and
 * notifies a single registered handler; CMapInfoListener fills in its map version and triggers
 * that handler. The other listeners are callbacks for SDK calls, several of them made in the other
 * part of ZalvaFen. They read its static m_Activity and mTripManager, so Init there has to run
 * first.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Util;
using Android.Widget;
using Com.Zenmefen.Navapp;
using Com.Zenmefen.Navapp.Internals;
using Org.Json;
using System;
using JalreRio;

namespace LORRIRIA
{
    public partial class ZalvaFen
    {
        /// <summary>
        /// A read-only vehicle profile for the SDK: instances come only from Create, and the
        /// setters leave the wrapped data untouched.
        /// </summary>
        public class ZenmeFenVehicleProfile : Java.Lang.Object, Com.Zenmefen.Navapp.IVehicleProfile
        {
            private WkVehicleProfile vehicleProfile;

            public static IVehicleProfile Create(WkVehicleProfile vehicleProfile)
            {
                // A null profile, or one failing DataValid, yields null rather than a wrapper
                // around that data.
                if (vehicleProfile == null)
                {
                    return null;
                }

                if (!vehicleProfile.DataValid())
                {
                    return null;
                }
                return new ZenmeFenVehicleProfile { vehicleProfile = vehicleProfile };
            }

            /// <summary>
            /// Private, so Create with its checks is the only way to build one.
            /// </summary>
            private ZenmeFenVehicleProfile()
            {
            }

            /// <summary>
            /// Unknown keys set res to null, which each typed getter turns into its default. The
            /// boxed type of res decides which getters can use a value; for example, a bool only
            /// reaches GetAttributeBoolean.
            /// </summary>
            private void GetAttribute(string a, out object res)
            {
                switch (a)
                {
                    case "VEHICLE_LICENCE_PLATE_NUMBER":
                        res = vehicleProfile.licensePlateNumber;
                        break;
                    case "PLANNING_SPEED_LIMIT":                                //Legt ggf. die Durchschnittsgeschwindigkeit fest
                        // Converts km/h to m/s and scales by 1000; for example, 80 km/h gives 80 *
                        // 1000 / 3.6, about 22222.2.
                        res = (vehicleProfile.SpeedLimitKmh * 1000d / 3.6);
                        break;
                    case "VEHICLE_COMMERCIAL":
                        // Always reported as commercial, so GetAttributeBoolean returns true for
                        // this key whatever default it is given.
                        res = true;
                        break;
                    case "VEHICLE_ENGINE_TYPE":              //COMBUSTION(Verbrennungsmotor), ELECTRIC(Strom), UNKNOWN(unbekannt)
                        res = CWKLNG.NOWKT("COMBUSTION");
                        break;
                    case "VEHICLE_FUEL_TYPE":                //MIXED,ELECTRIC_POWER,LIGHT_FUEL,HEAVY_FUEL,UNKNOWN
                        // An empty string makes GetAttributeString return its default, and
                        // double.TryParse fails on it, so GetAttributeDouble returns its default
                        // too.
                        res = string.Empty;
                        break;
                    // Only gas vehicles get a hazmat value; for other vehicles the empty string
                    // sends the string getter to its default.
                    case "VEHICLE_HAZMAT":                  //RADIOACTIVE,EXPLOSIVE,INFLAMMABLE,POISONOUS,CORROSIVE,MARINE_POLLUTANT,PROHIBITED
                                                            //EU_CORROSIVE,EU_EXPLOSIVE,EU_POISONOUS,EU_RADIOACTIVE,EU_FLAMMABLE,EU_INFLAMMABLE, EU_POLLUTING,EU_CORROSIVE_POLLUTING,
                                                            //UN_CLASS_1,UN_CLASS_2,UN_CLASS_3,UN_CLASS_4_1,UN_CLASS_4_2,UN_CLASS_4_3,UN_CLASS_5_1,UN_CLASS_5_2,UN_CLASS_6_1,UN_CLASS_6_2,UN_CLASS_7,UN_CLASS_8,UN_CLASS_9
                        res = vehicleProfile.isGas ? CWKLNG.NOWKT("EU_EXPLOSIVE") : string.Empty;
                        break;
                    case "VEHICLE_MEASURE_AXLE_WEIGHT":
                        // Spreads truck and trailer weight over all their axles and scales by 1000,
                        // for example 12000 kg + 8000 kg on 5 axles gives 4000000; no axles give no value.
                        int axles = vehicleProfile.TruckNoOfAxles + vehicleProfile.TrailerNoOfAxles;
                        // Casting to object lets the conditional mix a double with null; null
                        // makes the numeric getters return their default.
                        res = axles > 0 ? (object)((vehicleProfile.TruckTotalWeightInKg + vehicleProfile.TrailerTotalWeightInKg) * 1000d / axles) : null;
                        break;
                    case "VEHICLE_MEASURE_HEIGHT":
                        // Reports the larger of truck and trailer height; on a tie the trailer
                        // value is taken, which is the same number.
                        res = (vehicleProfile.TruckHeightMM > vehicleProfile.TrailerHeightMM) ? vehicleProfile.TruckHeightMM : vehicleProfile.TrailerHeightMM;
                        break;
                    case "VEHICLE_MEASURE_LENGTH":
                        res = vehicleProfile.TotalLengthMM;
                        break;
                    case "VEHICLE_MEASURE_WEIGHT":
                        // Gross weight scaled by 1000; for example, a 12000 kg truck plus an 8000
                        // kg trailer gives 20000000.
                        res = (vehicleProfile.TruckTotalWeightInKg + vehicleProfile.TrailerTotalWeightInKg) * 1000d;
                        break;
                    case "VEHICLE_MEASURE_WIDTH":
                        res = (vehicleProfile.TruckWidthMM > vehicleProfile.TrailerWidthMM) ? vehicleProfile.TruckWidthMM : vehicleProfile.TrailerWidthMM;
                        break;
                    case "VEHICLE_TYPE":
                        // A speed limit above 80 reports VAN and 80 or below reports TRUCK; for
                        // example, 90 gives VAN and 80 gives TRUCK.
                        if (vehicleProfile.SpeedLimitKmh > 80)
                        { res = CWKLNG.NOWKT("VAN"); }
                        else
                        { res = CWKLNG.NOWKT("TRUCK"); }
                        break;
                    default:
                        res = null;
                        break;
                }

                return;
            }

            public bool GetAttributeBoolean(string p0)
            {
                return GetAttributeBoolean(p0, false);
            }

            /// <summary>
            /// Only a boxed bool counts; a number or string stored for the key falls back to p1.
            /// </summary>
            public bool GetAttributeBoolean(string p0, bool p1)
            {
                object v;
                GetAttribute(p0, out v);
                if (v is bool)
                {
                    return (bool)v;
                }

                return p1;
            }

            public double GetAttributeDouble(string p0)
            {
                return GetAttributeDouble(p0, (double)0);
            }

            /// <summary>
            /// Takes a boxed double or integer type directly and parses a string with the current
            /// culture; anything else, including null and bool, yields p1.
            /// </summary>
            public double GetAttributeDouble(string p0, double p1)
            {
                object v;

                GetAttribute(p0, out v);
                if (v is double)
                {
                    return (double)v;
                }
                if (v is int)
                {
                    return (double)((int)v);
                }
                if (v is byte)
                {
                    return (double)((byte)v);
                }
                if (v is short)
                {
                    return (double)((short)v);
                }
                if (v is long)
                {
                    return (double)((long)v);
                }
                if (v is string)
                {
                    if (double.TryParse((string)v, out double d))
                        return d;
                }

                return p1;
            }

            public int GetAttributeInt(string p0)
            {
                // The cast truncates toward zero, so 22222.2 becomes 22222; an unknown key gives
                // 0.
                return (int)GetAttributeDouble(p0, (double)0);
            }

            public int GetAttributeInt(string p0, int p1)
            {
                // The int default travels through GetAttributeDouble as a double and is cast back,
                // so an unknown key returns p1 unchanged.
                return (int)GetAttributeDouble(p0, (double)p1);
            }

            /// <summary>
            /// Answers without consulting the profile: this overload returns a new empty array, and
            /// the next one returns the caller's default.
            /// </summary>
            public JSONArray GetAttributeJSONArray(string p0)
            {
                return new JSONArray();
            }

            public JSONArray GetAttributeJSONArray(string p0, JSONArray p1)
            {
                return p1;
            }

            public long GetAttributeLong(string p0)
            {
                // Same truncation as GetAttributeInt, widened to long.
                return (long)GetAttributeDouble(p0, (double)0);
            }

            public long GetAttributeLong(string p0, long p1)
            {
                return (long)GetAttributeDouble(p0, (double)p1);
            }

            public string GetAttributeString(string p0)
            {
                return GetAttributeString(p0, string.Empty);
            }

            public string GetAttributeString(string p0, string p1)
            {
                object v;

                GetAttribute(p0, out v);
                // Returns only non-empty strings; an empty or non-string value, such as the
                // numbers for the measure keys, yields p1.
                if (v != null && v is string && ((string)v).Length > 0)
                {
                    return (string)v;
                }

                return p1;
            }

            /// <summary>
            /// The setters do nothing, so values the SDK writes are not kept, and later reads still
            /// come from the WkVehicleProfile.
            /// </summary>
            public void SetAttributeBoolean(string p0, bool p1)
            {
            }

            public void SetAttributeDouble(string p0, double p1)
            {
            }

            public void SetAttributeInt(string p0, int p1)
            {
            }

            public void SetAttributeJSONArray(string p0, JSONArray p1)
            {
            }

            public void SetAttributeLong(string p0, long p1)
            {
            }

            public void SetAttributeString(string p0, string p1)
            {
            }
        }

        /// <summary>
        /// A shared holder of navigation software and version details exposed through
        /// IWkNavigationInfo, plus one change handler that is called when map info arrives.
        /// </summary>
        public class ZenmeFenApiListener : Java.Lang.Object, IWkNavigationInfo
        {
            private string TTMapVersion = "";
            private string TTNaviVersion = "";
            private string TTApiVersion;
            private string TTDeviceID = "";

            private EventHandler m_DataChangedListener;
            private bool m_InitOk = false;

            /// <summary>
            /// Lazy creates the single instance on the first read of Instance, and its default mode
            /// makes that creation thread-safe.
            /// </summary>
            private static readonly Lazy<ZenmeFenApiListener> lazyInstance = new Lazy<ZenmeFenApiListener>(() => new ZenmeFenApiListener());

            public static ZenmeFenApiListener Instance { get { return lazyInstance.Value; } }

            private ZenmeFenApiListener()
            {
                NavigationStatus = eNavigationStatus.undefined;
                // The API version is read from the SDK's version constant at construction, so it
                // is known before any map info arrives.
                TTApiVersion = Com.Zenmefen.Navapp.Internals.VersionConfig.SdkVersion;
            }

            public eNavigationStatus NavigationStatus { get; private set; }

            public void RegisterDataChangedListener(EventHandler DataChangedListener)
            {
                // Replaces any previous handler rather than adding to it. If an API version is
                // present, it fires the handler at once so the caller can read the current values.
                m_DataChangedListener = DataChangedListener;
                if (string.IsNullOrEmpty(TTApiVersion))
                    return;

                m_DataChangedListener?.Invoke(this, EventArgs.Empty);
            }


            /// <summary>
            /// Fires the registered handler, if any, with this object as sender; CMapInfoListener
            /// calls it after it updates the map version.
            /// </summary>
            public void Invoke()
            {
                m_DataChangedListener?.Invoke(this, EventArgs.Empty);
            }

            public string NaviSoftware { get { return CWKLNG.NOWKT("ZenmeFen"); } }

            public string MapVersion { get { return TTMapVersion; } }
            public string NaviVersion { get { return TTNaviVersion; } }
            public string ApiVersion { get { return TTApiVersion; } }
            public string DeviceID { get { return TTDeviceID; } }
            public bool InitOk { get { return m_InitOk; } }

            /// <summary>
            /// Null or empty strings are ignored, so they cannot clear a known version; a non-empty
            /// value sets InitOk to true, and nothing resets it.
            /// </summary>
            public void SetMapVersion(string s)
            {
                if (string.IsNullOrEmpty(s))
                    return;

                TTMapVersion = s;
                m_InitOk = true;
            }
        }

        private class CWkTripPlanListener : Java.Lang.Object, ITripPlanListener
        {
            private ITrip mTrip;
            public void OnTripPlanResult(ITrip p0, TripPlanResult p1)
            {
                // A null result leaves the previously kept trip in place; otherwise the reported
                // trip replaces it.
                if (p1 == null)
                    return;

                mTrip = p0;
            }
        }

        private class CWkTripProgressListener : Java.Lang.Object, ITripProgressListener
        {
            public void OnTripArrival(ITrip p0)
            {
            }
            public void OnTripProgress(ITrip p0, long etaInSekundenSeit1970, int restmeter)
            {
                // Remaining time is the ETA minus the current time in whole seconds; for example,
                // an ETA of 5000 s with the clock at 4400000 ms gives 600, and a passed ETA gives
                // a negative value.
                long restsekunden = (etaInSekundenSeit1970) - (WkUtil.CurrentTimeMillis() / 1000);
                DateTime etaUTC = WkUtil.toDateTimeFromSecs(etaInSekundenSeit1970);
                DateTime etaLocalTime = WkUtil.ToLocalTime(etaUTC);

                double latitude = 0;
                double longitude = 0;

                // Latitude and longitude are always passed as zero; only distance and
                // remaining seconds carry data.
                WkNavigationStatusInfo wks = new WkNavigationStatusInfo(latitude, longitude, restmeter, restsekunden);
                // Hands the status to the shared WkScheduler instance for IWkNavigationStatusInfo.
                WkScheduler<IWkNavigationStatusInfo>.Instance.ScheduleData(wks);
            }
        }

        private class CWkTripListener : Java.Lang.Object, ITripListener
        {
            public void OnTripActive(ITrip p0)
            {
                if (p0 == null)
                {
                    return;
                }

                // Requests the ETA to the trip's destination through the static mTripManager,
                // which Init must have set; the result arrives in a new CWkTripEtaListener.
                mTripManager.GetWaypointEta(p0, p0.Destination, new CWkTripEtaListener());
            }
        }

        private class CWkTripEtaListener : Java.Lang.Object, ITripEtaListener
        {
            public void OnError(TripRequestError p0)
            {
            }
            public void OnEta(ITrip p0, IRouteable p1, JSONObject p2)
            {
                if (p2 != null)
                {
                    p2.GetInt(CWKLNG.NOWKT("eta"));
                }
            }
        }

        private class CVehicleProfileListener : Java.Lang.Object, IVehicleProfileListener
        {
            public void OnError(VehicleProfileError p0)
            {
            }

            /// <summary>
            /// Accepts SetVehicleProfile results and errors without acting on them.
            /// </summary>
            public void OnInfo(IVehicleProfile p0)
            {
            }
        }

        private class CMapInfoListener : Java.Lang.Object, IMapInfoListener
        {
            private string mapi;
            private string rel;
            private string da;

            public void OnMapInfo(IMapInfo mapInfo)
            {
                // Drops quotes from the map info text and splits it on commas and braces, keeping
                // the remainder of any token that starts with the name, release number or release
                // date prefix. The Substring lengths 5, 15 and 13 equal the lengths of those
                // literal prefixes. The fields persist between calls, so a prefix that never
                // appears keeps its earlier value, which is null on first use and concatenates as
                // empty.
                foreach (string c in mapInfo.ToString().Replace("\"", "").Split(new char[] { ',', '{', '}' }))
                {
                    if (c.StartsWith(CWKLNG.NOWKT("name:")))
                        mapi = c.Substring(5);
                    if (c.StartsWith(CWKLNG.NOWKT("release_number:")))
                        rel = c.Substring(15);
                    if (c.StartsWith(CWKLNG.NOWKT("release_date:")))
                        da = c.Substring(13);
                }
                // Publishes the combined name, release and date to the shared listener, then
                // notifies its handler so that the handler sees the updated MapVersion.
                ZenmeFenApiListener.Instance.SetMapVersion(CWKLNG.NOWKT("ZenmeFen ") + mapi + CWKLNG.NOWKT(" / ") + rel + CWKLNG.NOWKT(" / ") + da);

                ZenmeFenApiListener.Instance.Invoke();
            }
        }

        private class CErrorCallback : Java.Lang.Object, IErrorCallback
        {
            public void OnError(INavAppError p0)
            {
                // Shows each SDK error as a long toast on the activity stored by Init.
                Toast.MakeText(m_Activity, CWKLNG.NOWKT("NavAppError: ") + p0.ErrorMessage, ToastLength.Long).Show();
            }
        }
    }
}
