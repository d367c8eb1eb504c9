// Part of the Mono.Android stand-in (Android.Content, .PM, .Res): the members the app head (010) uses.
// Broadcasts are delivered in-process to the registered receivers on the main thread; the app's
// folders are those of the stand-in phone (DroidStorage); system services are plain stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
	public partial class Context
	{
		public const string ActivityService = "activity";
		public const string AudioService = "audio";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string LocationService = "location";
		public const string PowerService = "power";
		public const string TelephonyService = "phone";
		public const string UsbService = "usb";
		public const string VibratorService = "vibrator";
		public const string WifiService = "wifi";
		public const string WindowService = "window";

		static readonly Dictionary<string, object> s_Services = new Dictionary<string, object>();
		static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> s_Receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

		public virtual string PackageName => DroidStorage.PackageName;

		public virtual PM.ApplicationInfo ApplicationInfo => new PM.ApplicationInfo { PackageName = PackageName, DataDir = DroidStorage.AppDataDir };

		public virtual Res.Resources Resources => Res.Resources.System;

		public virtual Res.AssetManager Assets => Resources.Assets;

		public virtual ContentResolver ContentResolver => ContentResolver.Instance;

		public virtual Java.IO.File FilesDir => new Java.IO.File(DroidStorage.FilesDir);

		public virtual Java.IO.File GetExternalFilesDir(string type)
		{
			var path = string.IsNullOrEmpty(type) ? DroidStorage.ExternalFilesDir : Path.Combine(DroidStorage.ExternalFilesDir, type);
			Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}

		public virtual Java.IO.File[] GetExternalFilesDirs(string type)
		{
			// Only a single folder is returned, while a device with removable storage gives one
			// per volume.
			return new[] { GetExternalFilesDir(type) };
		}

		/// <summary>The phone's system services; one instance of each.</summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			lock (s_Services)
			{
				if (!s_Services.TryGetValue(name, out var service))
				{
					service = CreateService(name);
					s_Services[name] = service;
				}
				return (Java.Lang.Object)service;
			}
		}

		static object CreateService(string name)
		{
			switch (name)
			{
				case ActivityService: return Android.App.ActivityManager.FromContext(null);
				case AudioService: return new Android.Media.AudioManager();
				case ConnectivityService: return new Android.Net.ConnectivityManager();
				case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case LocationService: return Android.Locations.LocationManager.Instance;
				case PowerService: return new Android.OS.PowerManager();
				case TelephonyService: return new Android.Telephony.TelephonyManager();
				case UsbService: return new Android.Hardware.Usb.UsbManager();
				case VibratorService: return new Android.OS.Vibrator();
				case WifiService: return new Android.Net.Wifi.WifiManager();
				case WindowService: return new Android.Views.WindowManagerImpl();
				default: return null;
			}
		}

		/// <summary>
		/// The battery broadcast is fixed: level 80 of scale 100 (80%), charging from AC,
		/// temperature 250 in tenths of a degree (25.0 °C) and 4200 mV. It stays that way unless
		/// SendStickyBroadcast replaces it.
		/// </summary>
		static readonly Dictionary<string, Intent> s_Sticky = new Dictionary<string, Intent>
		{
			// The phone sits in the truck's cradle: charging from the truck's power.
			[Intent.ActionBatteryChanged] = new Intent(Intent.ActionBatteryChanged)
				.PutExtra(BatteryManager.ExtraStatus, (int)BatteryStatus.Charging)
				.PutExtra(BatteryManager.ExtraPlugged, (int)BatteryPlugged.Ac)
				.PutExtra(BatteryManager.ExtraLevel, 80)
				.PutExtra(BatteryManager.ExtraScale, 100)
				.PutExtra(BatteryManager.ExtraPresent, true)
				.PutExtra(BatteryManager.ExtraHealth, (int)BatteryHealth.Good)
				.PutExtra(BatteryManager.ExtraTemperature, 250)
				.PutExtra(BatteryManager.ExtraVoltage, 4200)
				.PutExtra(BatteryManager.ExtraTechnology, "Li-ion"),
		};

		/// <summary>Registers the receiver (if any); answers the last sticky broadcast the filter takes.</summary>
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			Intent sticky;
			lock (s_Sticky)
				sticky = s_Sticky.Values.FirstOrDefault(i => filter != null && filter.Matches(i));
			if (receiver != null)
			{
				lock (s_Receivers)
				{
					// Android keeps one registration for a receiver and an equal filter: registered again, it only answers the sticky broadcast.
					if (s_Receivers.Any(p => p.Key == receiver && p.Value?.FilterEquals(filter) == true))
						return sticky;
					s_Receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
				}
				// A new receiver gets the sticky broadcast at once.
				if (sticky != null)
				{
					var context = this;
					new Handler(Looper.MainLooper).Post(() => receiver.OnReceive(context, sticky));
				}
			}
			return sticky;
		}

		/// <summary>A broadcast that stays: later registrations get it as their answer.</summary>
		public virtual void SendStickyBroadcast(Intent intent)
		{
			lock (s_Sticky)
				s_Sticky[intent.Action] = intent;
			SendBroadcast(intent);
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			lock (s_Receivers)
			{
				if (s_Receivers.RemoveAll(p => p.Key == receiver) == 0)
					throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
			}
		}

		/// <summary>Delivers the intent to every registered receiver whose filter takes its action.</summary>
		public virtual void SendBroadcast(Intent intent)
		{
			List<BroadcastReceiver> targets;
			lock (s_Receivers)
				targets = s_Receivers.Where(p => p.Value == null || p.Value.Matches(intent)).Select(p => p.Key).ToList();
			var context = this;
			foreach (var receiver in targets)
				new Handler(Looper.MainLooper).Post(() => receiver.OnReceive(context, intent));
		}

		public virtual ComponentName StartService(Intent service)
		{
			var type = service?.ComponentType;
			// Only an intent built with Intent(Context, Type) carries ComponentType. An intent
			// that names its component through SetComponent, or only an action, starts nothing
			// here, where Android would resolve it and start the service.
			if (type == null || !typeof(Android.App.Service).IsAssignableFrom(type))
				return null;
			Android.App.Service.Start(type, service);
			return service.Component;
		}

		public virtual bool StopService(Intent service)
		{
			var type = service?.ComponentType;
			return type != null && Android.App.Service.Stop(type);
		}
	}

	public partial class ContextWrapper
	{
		public virtual Context BaseContext => this;
	}

	public interface IDialogInterface
	{
		void Dismiss();
		void Cancel();
	}

	public interface IDialogInterfaceOnClickListener
	{
		void OnClick(IDialogInterface dialog, int which);
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; }
	}

	[Flags]
	public enum ActivityFlags
	{
		GrantReadUriPermission = 1,
		ClearTop = 67108864,
		SingleTop = 536870912,
		NewTask = 268435456,
		ReorderToFront = 131072,
	}

	public class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException()
		{
		}

		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}

	public abstract partial class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
		public string Name { get; set; }
		public string Label { get; set; }
		public string Permission { get; set; }
	}

	public partial class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls)
		{
			PackageName = pkg;
			ClassName = cls;
		}

		public ComponentName(Context pkg, Type cls) : this(pkg?.PackageName, cls.FullName)
		{
		}

		public string PackageName { get; }

		public string ClassName { get; }
	}

	/// <summary>The phone's content providers (e.g. the APN table): rows kept in memory per URI.</summary>
	public partial class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver Instance = new ContentResolver();

		readonly Dictionary<string, List<Dictionary<string, object>>> m_Tables = new Dictionary<string, List<Dictionary<string, object>>>();

		List<Dictionary<string, object>> Table(Android.Net.Uri uri, out int id)
		{
			var text = uri.ToString();
			id = -1;
			int slash = text.LastIndexOf('/');
			if (slash > 0 && int.TryParse(text.Substring(slash + 1), out var n))
			{
				id = n;
				text = text.Substring(0, slash);
			}
			if (!m_Tables.TryGetValue(text, out var table))
				m_Tables[text] = table = new List<Dictionary<string, object>>();
			return table;
		}

		static bool Matches(Dictionary<string, object> row, int id, string selection, string[] args)
		{
			if (id >= 0 && !Equals(row["_id"], (long)id))
				return false;
			if (string.IsNullOrEmpty(selection))
				return true;
			// Only "column=?" and "column=value" selections are used.
			var parts = selection.Split('=');
			// A selection with more than one '=', such as "a=? AND b=?", is not parsed and takes
			// every row, and only the first argument is ever used. A real provider would apply the
			// full SQL condition.
			if (parts.Length != 2)
				return true;
			var value = parts[1].Trim() == "?" ? args?[0] : parts[1].Trim().Trim('\'');
			return row.TryGetValue(parts[0].Trim(), out var v) && Convert.ToString(v) == value;
		}

		public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			lock (m_Tables)
			{
				// sortOrder is ignored, so rows come back in insertion order.
				var rows = Table(uri, out var id).Where(r => Matches(r, id, selection, selectionArgs)).ToList();
				var columns = projection ?? rows.SelectMany(r => r.Keys).Distinct().DefaultIfEmpty("_id").ToArray();
				var cursor = new Android.Database.MatrixCursor(columns);
				foreach (var r in rows)
					cursor.AddRow(columns.Select(c => r.TryGetValue(c, out var v) ? v : null).ToArray());
				return cursor;
			}
		}

		public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
		{
			lock (m_Tables)
			{
				var table = Table(uri, out _);
				long id = table.Count + 1;
				var row = new Dictionary<string, object>(values.Values) { ["_id"] = id };
				table.Add(row);
				return Android.Net.Uri.Parse(uri.ToString().TrimEnd('/') + "/" + id);
			}
		}

		public int Update(Android.Net.Uri uri, ContentValues values, string where, string[] selectionArgs)
		{
			lock (m_Tables)
			{
				int n = 0;
				foreach (var row in Table(uri, out var id).Where(r => Matches(r, id, where, selectionArgs)))
				{
					foreach (var kv in values.Values)
						row[kv.Key] = kv.Value;
					n++;
				}
				return n;
			}
		}
	}

	public partial class ContentValues : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public void Put(string key, string value) => Values[key] = value;
		public void Put(string key, int value) => Values[key] = (long)value;
		public void Put(string key, long value) => Values[key] = value;
		public void Put(string key, bool value) => Values[key] = value ? 1L : 0L;
		public void Put(string key, double value) => Values[key] = value;
	}

	public partial class Intent
	{
		public const string ActionCall = "android.intent.action.CALL";
		public const string ActionDelete = "android.intent.action.DELETE";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionInstallPackage = "android.intent.action.INSTALL_PACKAGE";
		public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
		public const string ActionPowerConnected = "android.intent.action.ACTION_POWER_CONNECTED";
		public const string ActionPowerDisconnected = "android.intent.action.ACTION_POWER_DISCONNECTED";
		public const string CategoryHome = "android.intent.category.HOME";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

		readonly List<string> m_Categories = new List<string>();

		public Intent()
		{
		}

		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
			Component = new ComponentName(packageContext, type);
		}

		/// <summary>The activity or service class the intent names, when it names one of this app.</summary>
		public Type ComponentType { get; private set; }

		public ComponentName Component { get; set; }

		public ActivityFlags Flags { get; private set; }

		public string Type { get; private set; }

		public Bundle Extras { get; private set; }

		public ICollection<string> Categories => m_Categories;

		Bundle EnsureExtras() => Extras ?? (Extras = new Bundle());

		public Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		public Intent AddCategory(string category)
		{
			m_Categories.Add(category);
			return this;
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent SetComponent(ComponentName component)
		{
			Component = component;
			return this;
		}

		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			return this;
		}

		public Intent SetDataAndType(Android.Net.Uri data, string type)
		{
			Data = data;
			Type = type;
			return this;
		}

		public Intent PutExtra(string name, string value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, string[] value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, int value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, long value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, double value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, bool value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, byte[] value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, Bundle value) { EnsureExtras().Put(name, value); return this; }
		public Intent PutExtra(string name, IParcelable value) { EnsureExtras().Put(name, value); return this; }

		public bool HasExtra(string name) => Extras != null && Extras.ContainsKey(name);
		public string GetStringExtra(string name) => Extras?.GetString(name);
		public int GetIntExtra(string name, int defaultValue) => Extras == null ? defaultValue : Extras.GetInt(name, defaultValue);
		public bool GetBooleanExtra(string name, bool defaultValue) => Extras == null ? defaultValue : Extras.GetBoolean(name, defaultValue);
		public byte[] GetByteArrayExtra(string name) => Extras?.Get(name) as byte[];
		public Bundle GetBundleExtra(string name) => Extras?.Get(name) as Bundle;
		public Java.Lang.Object GetParcelableExtra(string name) => Extras?.Get(name) as Java.Lang.Object;
	}

	public partial class IntentFilter : Java.Lang.Object
	{
		readonly List<string> m_Actions = new List<string>();
		readonly List<string> m_Categories = new List<string>();

		public IntentFilter()
		{
		}

		public IntentFilter(string action)
		{
			AddAction(action);
		}

		public void AddAction(string action) => m_Actions.Add(action);

		public void AddCategory(string category) => m_Categories.Add(category);

		/// <summary>
		/// Only the action is compared. Android's matching also checks the intent's categories and
		/// data against the filter, which this stub ignores.
		/// </summary>
		public bool Matches(Intent intent) => intent != null && m_Actions.Contains(intent.Action);

		/// <summary>The same actions and categories.</summary>
		public bool FilterEquals(IntentFilter f) => f != null && m_Actions.Count == f.m_Actions.Count && m_Actions.All(f.m_Actions.Contains)
			&& m_Categories.Count == f.m_Categories.Count && m_Categories.All(f.m_Categories.Contains);
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3,
	}

	[Flags]
	public enum ConfigChanges
	{
		Orientation = 128,
		ScreenSize = 1024,
		KeyboardHidden = 32,
	}

	public enum Permission
	{
		Denied = -1,
		Granted = 0,
	}

	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 1,
	}

	public partial class PackageItemInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string Name { get; set; }
	}

	public partial class ApplicationInfo : PackageItemInfo
	{
		public string DataDir { get; set; }
	}

	public partial class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; set; }
		public string VersionName { get; set; }
		public int VersionCode { get; set; }
		public long LongVersionCode => VersionCode;
	}

	public partial class PackageManager
	{
		public class NameNotFoundException : Java.Lang.Exception
		{
			public NameNotFoundException(string name) : base(name)
			{
			}
		}

		/// <summary>This app's version comes from its assembly; other packages are installed only when a handler says so.</summary>
		public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName == DroidStorage.PackageName)
			{
				var asm = System.Reflection.Assembly.GetEntryAssembly();
				var v = asm?.GetName().Version ?? new Version(1, 0);
				// The version comes from the entry assembly rather than a manifest. For example,
				// 2.3.5 gives VersionName "2.3.5" and VersionCode 2·10000 + 3·100 + 5 = 20305.
				return new PackageInfo { PackageName = packageName, VersionName = v.ToString(3), VersionCode = v.Major * 10000 + v.Minor * 100 + Math.Max(v.Build, 0) };
			}
			var answer = Java.Interop.JniDispatcher.Invoke(this, "getPackageInfo.(Ljava/lang/String;I)Landroid/content/pm/PackageInfo;", packageName, (int)flags);
			if (answer is PackageInfo pi)
				return pi;
			throw new NameNotFoundException(packageName);
		}

		public virtual PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
	}
}

namespace Android.Content.Res
{
	public enum Orientation
	{
		Undefined = 0,
		Portrait = 1,
		Landscape = 2,
	}

	public partial class Configuration : Java.Lang.Object
	{
		public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
		public Orientation Orientation { get; set; } = Orientation.Portrait;
		/// <summary>
		/// These are fixed values for a portrait phone screen. Nothing in this stub updates them on
		/// rotation or resize, as a device would.
		/// </summary>
		public int SmallestScreenWidthDp { get; set; } = 411;
		public int ScreenWidthDp { get; set; } = 411;
		public int ScreenHeightDp { get; set; } = 731;
	}

	public partial class ColorStateList : Java.Lang.Object
	{
		public ColorStateList(int[][] states, int[] colors)
		{
			States = states;
			Colors = colors;
		}

		public int[][] States { get; }
		public int[] Colors { get; }
	}

	/// <summary>The app's assets: the files in the assets folder beside the running program.</summary>
	public partial class AssetManager : Java.Lang.Object
	{
		internal static string Root
		{
			get
			{
				var env = System.Environment.GetEnvironmentVariable("ANDROID_ASSETS");
				return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "Assets") : env;
			}
		}

		public Stream Open(string fileName)
		{
			var path = Path.Combine(Root, fileName);
			if (!File.Exists(path))
				throw new Java.IO.FileNotFoundException(fileName);
			return File.OpenRead(path);
		}

		public string[] List(string path)
		{
			var dir = Path.Combine(Root, path ?? "");
			if (!Directory.Exists(dir))
				return new string[0];
			return Directory.EnumerateFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
		}
	}

	public partial class Resources : Java.Lang.Object
	{
		internal static readonly Resources System = new Resources();

		public AssetManager Assets { get; } = new AssetManager();

		public Configuration Configuration { get; } = new Configuration();

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = Android.Util.DisplayMetrics.Default;

		public partial class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string name) : base(name)
			{
			}
		}

		/// <summary>The app has no raw resource files here: every id is unknown.</summary>
		public System.IO.Stream OpenRawResource(int id)
		{
			throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
		}

		/// <summary>The id of a named resource of the app (its Resource class, found by ResourceDesignerAttribute); 0 when there is none.</summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			if (string.IsNullOrEmpty(name))
				return 0;
			if (defType == null)
			{
				// "package:type/name"
				int colon = name.IndexOf(':');
				int slash = name.IndexOf('/');
				if (slash < 0)
					return 0;
				// Names in the android package give 0 here, while Android returns the framework
				// resource's id.
				if (colon >= 0 && name.Substring(0, colon) == "android")
					return 0;
				defType = name.Substring(colon + 1, slash - colon - 1);
				name = name.Substring(slash + 1);
			}
			var resource = ResourceClass();
			var nested = resource?.GetNestedTypes().FirstOrDefault(t => string.Equals(t.Name, defType, StringComparison.OrdinalIgnoreCase));
			var field = nested?.GetField(name.Replace('.', '_'));
			return field?.GetValue(null) is int id ? id : 0;
		}

		static Type ResourceClass()
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (var a in asm.GetCustomAttributes(typeof(ResourceDesignerAttribute), false).Cast<ResourceDesignerAttribute>())
					if (a.IsApplication)
						return asm.GetType(a.FullName);
			}
			return null;
		}
	}
}
