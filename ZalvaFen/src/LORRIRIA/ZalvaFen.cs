/*
 * Starts navigation in the navigation SDK from an Android activity. Init connects to the SDK once
 * and stores the activity, client, utilities and trip manager in static fields that the later
 * calls read. StartZenmeFenNavigation then takes one of three paths. A 0,0 destination opens a map
 * view; with no waypoints it plans a trip to the destination alone; otherwise it builds a track
 * from waypoint strings that ends at the destination. Plan results arrive later through the
 * listener classes in the other part of ZalvaFen.
 */
using System;

using Android.Runtime;
using Android.App;
using Android.Widget;
using Java.Lang;
using Android.Content;
using Com.Zenmefen.Navapp;
using Com.Zenmefen.Navapp.Internals;

using JalreRio;

using Org.Json;
using Android.Net;
using System.Globalization;

namespace LORRIRIA
{
    public partial class ZalvaFen 
    {

        protected static Android.App.Activity m_Activity;
        protected static ITripManager mTripManager;
        protected static INavAppClient mNavappClient;
        private static IErrorCallback mErrorCallback;
        private static IUtils mSDKUtils;

        public static bool Init(object activity, EventHandler DataChangedListener)
        {
            try
            {
                // A failed cast lands in the outer catch and returns false silently. Only failures
                // after the activity is stored are shown as a toast.
                m_Activity = (Activity)activity;
                // Registering first means the handler is already set when CMapInfoListener calls
                // Invoke.
                ZalvaFen.ZenmeFenApiListener.Instance.RegisterDataChangedListener(DataChangedListener);

                try
                {
                    mErrorCallback = new CErrorCallback();
                    mNavappClient = NavAppClientFactory.Make(m_Activity, mErrorCallback);

                    mSDKUtils = mNavappClient.Utils;
                    mSDKUtils.GetMapInfo(new CMapInfoListener());

                    mTripManager = mNavappClient.TripManager;
                    // StartZenmeFenNavigation refuses to run while this is null, so a missing trip
                    // manager counts as a failed Init.
                    if (mTripManager == null)
                    {
                        return false;
                    }

                    return true;
                }
                catch (System.Exception e)
                {
                    string err = e.ToString();
                    Toast.MakeText(m_Activity, CWKLNG.NOWKT("NavApp Exception: \n") + err, ToastLength.Long).Show();
                    return false;
                }
            }
            catch (System.Exception e)
            {
                return false;
            }
        }


        public static bool StartZenmeFenNavigation(double DESTINATION_LATITUDE, double DESTINATION_LONGITUDE, string[] Wegepunkte, WkVehicleProfile wkVehicleProfile)
        {
            // Without a successful Init, this returns false and does nothing.
            if (mTripManager == null || mNavappClient == null)
            {
                return false;
            }

            // The pair 0,0 is treated as no destination, so a map view opens instead of a planned
            // trip.
            if (DESTINATION_LATITUDE == 0 && DESTINATION_LONGITUDE == 0)
            {
                return StartZenmeFenNavigationNoDest();
            }

            IVehicleProfile vehicleProfile = null;

            if (Wegepunkte == null || Wegepunkte.Length == 0)
            {
                return StartZenmeFenNavigationOnlyDest(DESTINATION_LATITUDE, DESTINATION_LONGITUDE, vehicleProfile);
            }

            return StartZenmeFenNavigationMitWegepunkte(DESTINATION_LATITUDE, DESTINATION_LONGITUDE, Wegepunkte, vehicleProfile);
        }

        private static bool StartZenmeFenNavigationMitWegepunkte(double DESTINATION_LATITUDE, double DESTINATION_LONGITUDE, string[] Wegepunkte, IVehicleProfile vehicleProfile)
        {
            // Repeats the caller's checks so the method also holds its preconditions when called
            // on its own.
            if ((DESTINATION_LATITUDE == 0 && DESTINATION_LONGITUDE == 0) || Wegepunkte == null || Wegepunkte.Length == 0)
            {
                return false;
            }

            if (vehicleProfile != null)
            {
                mSDKUtils?.SetVehicleProfile(vehicleProfile, new CVehicleProfileListener());
            }

            JSONArray latJA = new JSONArray();
            JSONArray lonJA = new JSONArray();

            foreach (string a in Wegepunkte)
            {
                // Each waypoint is lat;lon with a dot decimal, for example 48.1;11.5. Entries that
                // do not give exactly two non-empty parts, or that fail to parse, are skipped.
                // Latitude and longitude are added only together, so both arrays stay the same
                // length.
                string[] c = a.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (c != null && c.Length == 2 && c[0] != null && c[1] != null)
                {
                    double dLat, dLon;
                    try
                    {
                        dLat = double.Parse(c[0], CultureInfo.InvariantCulture);
                        dLon = double.Parse(c[1], CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        continue;
                    }

                    latJA.Put(NavAppClientUtils.MicroDegreeFromDegree(dLat));
                    lonJA.Put(NavAppClientUtils.MicroDegreeFromDegree(dLon));
                }
            }

            // The destination is appended last, so the track ends there, after all valid waypoints
            // in their given order.
            latJA.Put(NavAppClientUtils.MicroDegreeFromDegree(DESTINATION_LATITUDE));
            lonJA.Put(NavAppClientUtils.MicroDegreeFromDegree(DESTINATION_LONGITUDE));

            ITrack wkB = mNavappClient.MakeTrack();      //https://docs.zenmefen.com/zenmefen-maps-navigation-for-automotive-integrate-atom/public/android/com/zenmefen/navapp/TrackableFactory.html#makeTrack--
            // The two coordinate lists go onto the track as parallel arrays, matched by index.
            wkB.SetAttributeJSONArray("LATITUDE_VALUES", latJA);
            wkB.SetAttributeJSONArray("LONGITUDE_VALUES", lonJA);

            JSONObject js = new JSONObject();
            //https://docs.zenmefen.com/zenmefen-maps-navigation-for-drive-integrate-atom/android/com/zenmefen/navapp/compatibility/apilevel1/Keys.ROUTE.html#PLANNING_STATE
            //activate_to_nearest:  "Trip will be created and activated to the closest waypoint on the route without activating any subsequent waypoints."
            js.Put("planning_state", "activate_to_nearest");
            // Returns true once the plan request is sent; the outcome only reaches
            // CWkTripPlanListener later, so true does not mean planning succeeded.
            mTripManager.PlanTrip(wkB, js, new CWkTripPlanListener());      //https://docs.zenmefen.com/zenmefen-maps-navigation-for-automotive-integrate-atom/public/android/com/zenmefen/navapp/TripManager.ITripManager.html#planTrip-com.zenmefen.navapp.IInfo-org.json.JSONObject-com.zenmefen.navapp.ITripPlanListener-

            return true;
        }

        private static bool StartZenmeFenNavigationOnlyDest(double DESTINATION_LATITUDE, double DESTINATION_LONGITUDE, IVehicleProfile vehicleProfile)
        {
            if (DESTINATION_LATITUDE == 0 && DESTINATION_LONGITUDE == 0)
            {
                return false;
            }

            // Errors from setting the profile are caught, so the trip is still planned without it.
            try
            {
                if (vehicleProfile != null && mSDKUtils != null)
                {
                    mSDKUtils.SetVehicleProfile(vehicleProfile, new CVehicleProfileListener());
                }
            }
            catch (System.Exception ex)
            {
                ex.Message.Contains(CWKLNG.NOWKT("not a proxy instance"));
            }

            IRouteable dest = mNavappClient.MakeRouteable(DESTINATION_LATITUDE, DESTINATION_LONGITUDE);                 //https://docs.zenmefen.com/zenmefen-maps-navigation-for-automotive-integrate-atom/public/android/com/zenmefen/navapp/TrackableFactory.html#makeRouteable-double-double-
            mTripManager.PlanTrip(dest, new CWkTripPlanListener());
            // Each call registers a new progress listener, which turns updates into
            // WkNavigationStatusInfo.
            mTripManager.RegisterTripProgressListener(new CWkTripProgressListener());
            return true;
        }

        private static bool StartZenmeFenNavigationNoDest()
        {
            // Needs m_Activity from Init. Starts a view intent for a geo URI, letting Android pick
            // an app that handles it, and returns true once the activity is started.
            string uri = CWKLNG.NOWKT("geo:");
            Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri));
            m_Activity.StartActivity(intent);
            return true;
        }
    }
}
