// Stand-in for the truck navigation app behind 002's binding (see Device.cs): the Java side of the
// binding's classes Api, Licence, Navigation, FollowMeRoute and extension/LORRIRIAHelper. Each
// request answers a request id at once; the listener the app registered for that class then gets
// the matching *Result(id, …, ApiError) callback on the main thread, as the binding's listener
// types define.
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Java.Interop;

namespace NavigationApps
{
	public static class MapTrip
	{
		/// <summary>The licensed app, the one the binding and 010 look for as "installed" and "running".</summary>
		public const string Package = "de.velviren.maptrip.navi.license";
		public const string Version = "NavigationApps 1.0";
		public const string ApiVersion = "NavigationApps API 1.0";
		public const string MapVersion = "NavigationApps map 1.0";
		public const string DeviceId = "NAVIGATIONAPPS";

		const string Lorriria = "de/velviren/android/lorriria/";
		const string Error = "Lde/velviren/android/lorriria/enums/ApiError;";

		/// <summary>The ApiError constant that init answers: OK, or the error a tester sets (e.g. NO_LICENCE).</summary>
		public static string InitError { get; set; } = "OK";

		static object api, navigation, licence, followMe;
		static Context context;
		static int lastRequestId;
		static readonly List<double[]> destinations = new List<double[]> ();

		internal static void Install ()
		{
			Listener ("Api", "ApiListener", l => api = l);
			Listener ("Navigation", "NavigationListener", l => navigation = l);
			Listener ("Licence", "LicenceListener", l => licence = l);
			Listener ("FollowMeRoute", "FollowMeRouteListener", l => followMe = l);
			Device.On (Lorriria + "extension/LORRIRIAHelper", "initialize.(Landroid/content/Context;)V", c => context = c.Args [0] as Context);

			Request ("Api", "init.()I", (id, c) => Device.Callback (api, "initResult", "(I" + Error + ")V", id, Ok (InitError)));
			Request ("Api", "getApiVersion.()I", (id, c) => Device.Callback (api, "getApiVersionResult", "(ILjava/lang/String;" + Error + ")V", id, ApiVersion, Ok ()));
			Request ("Api", "getMapVersion.()I", (id, c) => Device.Callback (api, "getMapVersionResult", "(ILjava/lang/String;" + Error + ")V", id, MapVersion, Ok ()));
			Request ("Api", "getMaptripVersion.()I", (id, c) => Device.Callback (api, "getMaptripVersionResult", "(ILjava/lang/String;" + Error + ")V", id, Version, Ok ()));
			Request ("Api", "hideServer.()I", (id, c) => Result (api, "hideServerResult", id));
			Request ("Licence", "getDeviceID.()I", (id, c) => Device.Callback (licence, "getDeviceIDResult", "(ILjava/lang/String;" + Error + ")V", id, DeviceId, Ok ()));
			Request ("Licence", "setDeviceName.(Ljava/lang/String;)I", (id, c) => {
				Device.Record (Package, "device name " + c.Args [0]);
				Result (licence, "setDeviceNameResult", id);
			});

			Request ("Navigation", "stopNavigation.()I", (id, c) => Result (navigation, "stopNavigationResult", id));
			Request ("Navigation", "removeAllDestinationCoordinates.()I", (id, c) => {
				lock (destinations)
					destinations.Clear ();
				Result (navigation, "removeAllDestinationCoordinatesResult", id);
			});
			Request ("Navigation", "insertDestinationCoordinate.(IDD)I", (id, c) => {
				int index = (int) c.Args [0];
				lock (destinations)
					destinations.Insert (System.Math.Min (index, destinations.Count), new[] { (double) c.Args [1], (double) c.Args [2] });
				Device.Record (Package, "via point " + index + " " + Device.Coordinates ((double) c.Args [1], (double) c.Args [2]));
				Result (navigation, "insertDestinationCoordinateResult", id);
			});
			Request ("Navigation", "markDestinationCoordinateAsViaPoint.(II)I", (id, c) => {
				Device.Record (Package, "via point " + c.Args [0] + " radius " + c.Args [1]);
				Result (navigation, "markDestinationCoordinateAsViaPointResult", id);
			});
			Request ("Navigation", "appendDestinationCoordinate.(DD)I", (id, c) => {
				int index;
				lock (destinations) {
					destinations.Add (new[] { (double) c.Args [0], (double) c.Args [1] });
					index = destinations.Count - 1;
				}
				Device.Record (Package, "destination " + Device.Coordinates ((double) c.Args [0], (double) c.Args [1]));
				Device.Callback (navigation, "appendDestinationCoordinateResult", "(II" + Error + ")V", id, index, Ok ());
			});
			Request ("Navigation", "startNavigation.()I", (id, c) => StartRoute (id, "route", "startNavigationResult"));
			Request ("Navigation", "startAlternativeNavigation.()I", (id, c) => StartRoute (id, "alternative route", "startAlternativeNavigationResult"));
			Request ("Navigation", "startReferenceRoute.(Ljava/lang/String;Z)I", (id, c) => {
				Device.Record (Package, "reference route " + c.Args [0]);
				Result (navigation, "startReferenceRouteResult", id);
			});

			Request ("FollowMeRoute", "getFollowMeEvents.()I", (id, c) => Device.Callback (followMe, "getFollowMeEventsResult", "(II" + Error + ")V", id, 0, Ok ()));
			Request ("FollowMeRoute", "startFollowGpsPath.(Ljava/lang/String;)I", (id, c) => {
				Device.Record (Package, "follow-me route " + c.Args [0]);
				Result (followMe, "startFollowGpsPathResult", id);
			});
		}

		static void Listener (string javaClass, string listenerClass, System.Action<object> keep)
		{
			Device.On (Lorriria + javaClass, "registerListener.(L" + Lorriria + listenerClass + ";)V", c => {
				keep (c.Args [0]);
				return true;
			});
		}

		/// <summary>A request of the binding: answered with a new request id, its callbacks follow.</summary>
		static void Request (string javaClass, string member, System.Action<int, JniCall> answer)
		{
			Device.On (Lorriria + javaClass, member, c => {
				int id = Interlocked.Increment (ref lastRequestId);
				answer (id, c);
				return id;
			});
		}

		static JniInstance Ok (string name = "OK") => Device.Constant (Lorriria + "enums/ApiError", name);

		static void Result (object listener, string callback, int id) => Device.Callback (listener, callback, "(I" + Error + ")V", id, Ok ());

		/// <summary>Guidance to the last destination starts: the result, the info that it started, then the status.</summary>
		static void StartRoute (int id, string what, string callback)
		{
			double[] destination;
			lock (destinations)
				destination = destinations.Count > 0 ? destinations [destinations.Count - 1] : null;
			if (destination == null) {
				Device.Callback (navigation, callback, "(I" + Error + ")V", id, Ok ("NO_DESTINATION"));
				return;
			}
			Device.Record (Package, what + " to " + Device.Coordinates (destination [0], destination [1]));
			Result (navigation, callback, id);
			Device.Callback (api, "infoMsg", "(Lde/velviren/android/lorriria/enums/Info;I)V", Device.Constant (Lorriria + "enums/Info", "NAVIGATION_STARTED"), id);
			var position = Device.Position (context);
			if (position != null) {
				double meters = Device.MetersTo (position, destination [0], destination [1]);
				Device.Callback (navigation, "statusInfo", "(DDDD)V", position.Latitude, position.Longitude, meters, Device.SecondsFor (meters));
			}
		}
	}
}
