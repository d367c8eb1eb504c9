// Stand-in for the NavApp behind 005's binding (see Device.cs): the Java side of the SDK objects the
// binding reaches (NavAppClient$Factory, NavAppClient, Utils, TripManager, MapInfo, Routeable,
// Trip). The client is made at once; map info, trip plan results and trip progress come back to
// the app's listeners on the main thread.
using System.Collections.Generic;
using Android.Content;
using Java.Interop;

namespace NavigationApps
{
	/// <summary>
	/// Answers the SDK's Java calls through dispatcher handlers that Install registers: the client
	/// factory keeps the app's Context, makeRouteable stores and logs the destination coordinates,
	/// and planTrip makes its Trip the active one, reports PLAN_OK and sends progress to each
	/// registered listener. Progress goes out only once a trip is planned and a GPS fix exists,
	/// with arrival as now plus straight-line metres at 60 km/h.
	/// </summary>
	public static class NavApp
	{
		public const string Package = "com.zenmefen.navpad.navapp";
		public const string MapName = "NavigationApps";
		public const string MapRelease = "1.0";
		public const string MapDate = "2026-12";

		const string Navapp = "com/zenmefen/navapp/";

		static Context context;
		static JniInstance trip;
		static readonly List<object> progressListeners = new List<object> ();

		internal static void Install ()
		{
			Device.On (Navapp + "NavAppClient$Factory", "make.(Landroid/content/Context;Lcom/zenmefen/navapp/ErrorCallback;)Lcom/zenmefen/navapp/NavAppClient;", c => {
				context = c.Args [0] as Context;
				return JniDispatcher.NewObject (Navapp + "NavAppClient");
			});
			Device.On (Navapp + "NavAppClient", "getUtils.()Lcom/zenmefen/navapp/Utils;", c => JniDispatcher.NewObject (Navapp + "Utils"));
			Device.On (Navapp + "NavAppClient", "getTripManager.()Lcom/zenmefen/navapp/TripManager;", c => JniDispatcher.NewObject (Navapp + "TripManager"));
			Device.On (Navapp + "Utils", "getMapInfo.(Lcom/zenmefen/navapp/MapInfo$Listener;)V", c => {
				var info = JniDispatcher.NewObject (Navapp + "MapInfo");
				// its toString(): the map info as JSON
				info.Name = "{\"name\":\"" + MapName + "\",\"release_number\":\"" + MapRelease + "\",\"release_date\":\"" + MapDate + "\"}";
				Device.Callback (c.Args [0], "onMapInfo", "(Lcom/zenmefen/navapp/MapInfo;)V", info);
				return true;
			});
			Device.On (Navapp + "NavAppClient", "makeRouteable.(DD)Lcom/zenmefen/navapp/Routeable;", c => {
				var routeable = JniDispatcher.NewObject (Navapp + "Routeable");
				routeable.State = new[] { (double) c.Args [0], (double) c.Args [1] };
				Device.Record (Package, "destination " + Device.Coordinates ((double) c.Args [0], (double) c.Args [1]));
				return routeable;
			});
			Device.On (Navapp + "TripManager", "planTrip.(Lcom/zenmefen/navapp/Routeable;Lcom/zenmefen/navapp/Trip$PlanListener;)V", c => {
				var destination = (double[]) Instance (c.Args [0]).State;
				Device.Record (Package, "route to " + Device.Coordinates (destination [0], destination [1]));
				var planned = JniDispatcher.NewObject (Navapp + "Trip");
				planned.State = destination;
				trip = planned;
				Device.Callback (c.Args [1], "onTripPlanResult", "(Lcom/zenmefen/navapp/Trip;Lcom/zenmefen/navapp/Trip$PlanResult;)V", planned, Device.Constant (Navapp + "Trip$PlanResult", "PLAN_OK"));
				lock (progressListeners)
					foreach (var listener in progressListeners)
						Progress (listener);
				return true;
			});
			Device.On (Navapp + "TripManager", "registerTripProgressListener.(Lcom/zenmefen/navapp/Trip$ProgressListener;)V", c => {
				lock (progressListeners)
					progressListeners.Add (c.Args [0]);
				Progress (c.Args [0]);
				return true;
			});
		}

		static JniInstance Instance (object arg) => arg as JniInstance ?? JniDispatcher.InstanceOf (arg);

		/// <summary>The active trip's progress: its arrival time (epoch seconds) and the metres left.</summary>
		static void Progress (object listener)
		{
			var active = trip;
			var position = Device.Position (context);
			if (active == null || position == null)
				return;
			var destination = (double[]) active.State;
			double meters = Device.MetersTo (position, destination [0], destination [1]);
			long eta = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds () + (long) Device.SecondsFor (meters);
			Device.Callback (listener, "onTripProgress", "(Lcom/zenmefen/navapp/Trip;JI)V", active, eta, (int) meters);
		}
	}
}
