// Stand-in for the two navigation apps on the phone (host programs that can't be had here): the
// truck navigation app that 002's binding (LORRIRIA) talks to, and the NavApp that 005's binding
// (ZalvaFen) talks to. Plain: each is "installed" and "running" on the stand-in phone, answers the
// Java calls of its binding through handlers in the JNI dispatcher (MapTrip.cs, NavApp.cs), writes
// each destination, via point and route request it is sent to its log in the phone's folder
// (<device>/navigation/<package>.log), and calls the app's listeners back as the binding's
// listener types define. It plans no real routes: distances are straight lines from the phone's
// last GPS position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Runtime;
using Java.Interop;

namespace NavigationApps
{
	public static partial class Device
	{
		static readonly object gate = new object ();
		static readonly List<(string cls, string member, JniHandler handler)> registered = new List<(string, string, JniHandler)> ();
		static string root;

		/// <summary>Installs both navigation apps on the phone whose folder is deviceRoot ($DEVICE_ROOT or ./device).</summary>
		public static void Install (string deviceRoot)
		{
			lock (gate) {
				root = Path.GetFullPath (string.IsNullOrEmpty (deviceRoot) ? "device" : deviceRoot);
				if (registered.Count > 0)
					return;
				InstallPhone ();
				MapTrip.Install ();
				NavApp.Install ();
			}
		}

		/// <summary>Removes both apps from the phone again.</summary>
		public static void Uninstall ()
		{
			lock (gate) {
				foreach (var h in registered)
					JniDispatcher.Off (h.cls, h.member, h.handler);
				registered.Clear ();
			}
		}

		/// <summary>The log in which the app of package records what it is sent.</summary>
		public static string LogPath (string package) => Path.Combine (root ?? Path.GetFullPath ("device"), "navigation", package + ".log");

		static readonly string[] packages = { MapTrip.Package, NavApp.Package };

		/// <summary>What the phone answers about the apps: installed (a launch intent), running, started.</summary>
		static void InstallPhone ()
		{
			On ("android/content/pm/PackageManager", "getLaunchIntentForPackage.(Ljava/lang/String;)Landroid/content/Intent;",
				c => Array.IndexOf (packages, c.Args [0] as string) >= 0 ? new Intent (Intent.ActionMain) { Package = (string) c.Args [0] } : null);
			On ("android/app/ActivityManager", "getRunningAppProcesses.()Ljava/util/List;", c => {
				var list = new List<ActivityManager.RunningAppProcessInfo> ();
				if (Application.Context != null)
					list.Add (new ActivityManager.RunningAppProcessInfo (Application.Context.PackageName));
				foreach (var p in packages)
					list.Add (new ActivityManager.RunningAppProcessInfo (p));
				return list;
			});
			On ("android/content/Context", "startActivity.(Landroid/content/Intent;)V", c => Start (c.Args [0] as Intent));
			On ("android/app/Activity", "startActivityForResult.(Landroid/content/Intent;I)V", c => Start (c.Args [0] as Intent));
		}

		/// <summary>An app's launch intent brings it to the front; the NavApp also shows geo: places.</summary>
		static object Start (Intent intent)
		{
			if (intent == null)
				return null;
			if (Array.IndexOf (packages, intent.Package) >= 0) {
				Record (intent.Package, "started");
				return true;
			}
			if (intent.Action == Intent.ActionView && intent.Data != null && intent.Data.ToString ().StartsWith ("geo:")) {
				Record (NavApp.Package, "show map " + intent.Data);
				return true;
			}
			return null;
		}

		internal static void On (string javaClass, string member, JniHandler handler)
		{
			JniDispatcher.On (javaClass, member, handler);
			registered.Add ((javaClass, member, handler));
		}

		/// <summary>Appends one line to the app's log.</summary>
		internal static void Record (string package, string text)
		{
			lock (gate) {
				string path = LogPath (package);
				Directory.CreateDirectory (Path.GetDirectoryName (path));
				File.AppendAllText (path, DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + text + Environment.NewLine);
			}
		}

		internal static string Coordinates (double latitude, double longitude) =>
			latitude.ToString ("0.######", CultureInfo.InvariantCulture) + " " + longitude.ToString ("0.######", CultureInfo.InvariantCulture);

		/// <summary>The constant of a Java enum class, the one object the binding's enum property also returns.</summary>
		internal static JniInstance Constant (string enumClass, string name)
		{
			var members = new XAPeerMembers (enumClass, typeof (Java.Lang.Object));
			return JniDispatcher.InstanceOf (members.StaticFields.GetObjectValue (name + ".L" + enumClass + ";").Handle);
		}

		/// <summary>
		/// Calls the Java method name(signature) of a listener the app registered, later on the main
		/// thread as Android delivers it; Java objects among args become the parameter's managed peer.
		/// </summary>
		internal static void Callback (object listener, string name, string signature, params object[] args)
		{
			if (listener == null)
				return;
			foreach (var itf in listener.GetType ().GetInterfaces ())
				foreach (var m in itf.GetMethods ()) {
					var reg = m.GetCustomAttribute<RegisterAttribute> ();
					if (reg == null || reg.Name != name || reg.Signature != signature)
						continue;
					new Android.OS.Handler (Android.OS.Looper.MainLooper).Post (() => {
						var ps = m.GetParameters ();
						var values = new object [ps.Length];
						for (int i = 0; i < ps.Length; i++)
							values [i] = args [i] is JniInstance inst ? Java.Lang.Object.GetObject (inst.Handle, JniHandleOwnership.DoNotTransfer, ps [i].ParameterType) : args [i];
						try {
							m.Invoke (listener, values);
						} catch (TargetInvocationException e) {
							Console.Error.WriteLine ("NavigationApps: " + name + " of " + listener.GetType () + " threw " + e.InnerException);
						}
					});
					return;
				}
		}

		/// <summary>The phone's last GPS position, null before the first fix.</summary>
		internal static Android.Locations.Location Position (Context context) =>
			(context?.GetSystemService (Context.LocationService) as Android.Locations.LocationManager)?.GetLastKnownLocation (Android.Locations.LocationManager.GpsProvider);

		/// <summary>Straight-line metres from position to the destination.</summary>
		internal static double MetersTo (Android.Locations.Location position, double latitude, double longitude)
		{
			var result = new float [1];
			Android.Locations.Location.DistanceBetween (position.Latitude, position.Longitude, latitude, longitude, result);
			return result [0];
		}

		/// <summary>Seconds to drive metres at the plain average speed of a truck (60 km/h).</summary>
		internal static double SecondsFor (double meters) => meters / (60 / 3.6);
	}
}
