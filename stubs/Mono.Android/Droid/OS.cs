// Part of the Mono.Android stand-in (Android.OS): the stand-in phone's build data, storage folders,
// bundles, timers on the main loop, wake locks, battery constants, process and vibrator.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
	public enum BuildVersionCodes
	{
		Base = 1, Base11 = 2, Cupcake = 3, Donut = 4, Eclair = 5, Eclair01 = 6, EclairMr1 = 7, Froyo = 8,
		Gingerbread = 9, GingerbreadMr1 = 10, Honeycomb = 11, HoneycombMr1 = 12, HoneycombMr2 = 13,
		IceCreamSandwich = 14, IceCreamSandwichMr1 = 15, JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18,
		Kitkat = 19, KitkatWatch = 20, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26,
		OMr1 = 27, P = 28, Q = 29, R = 30, S = 31,
	}

	/// <summary>The stand-in phone's build: an Android 11 device.</summary>
	public static partial class Build
	{
		public static string Manufacturer => "Stand-in";
		public static string Model => "AndroidHost";
		public static string Serial => "0000000000";

		public static partial class VERSION
		{
			/// <summary>
			/// Fixed at R (API 30) whatever the host is; a real device reports its own API level.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
			public static string Sdk => ((int)SdkInt).ToString();
			public static string Release => "11";
			public static string Codename => "REL";
		}
	}

	/// <summary>The phone's storage folders, inside the stand-in phone's folder.</summary>
	public static partial class Environment
	{
		public static string DirectoryDownloads => "Download";
		public static string DirectoryPictures => "Pictures";

		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(DroidStorage.ExternalStorage);
		public static Java.IO.File RootDirectory => new Java.IO.File(DroidStorage.SystemDir);
		public static Java.IO.File DataDirectory => new Java.IO.File(DroidStorage.Data);

		/// <summary>
		/// Creates the folder when it is missing, while Android only returns the path and leaves
		/// creating it to the app.
		/// </summary>
		public static Java.IO.File GetExternalStoragePublicDirectory(string type)
		{
			var path = System.IO.Path.Combine(DroidStorage.ExternalStorage, type);
			System.IO.Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}
	}

	public partial interface IParcelable
	{
	}

	public partial class ParcelUuid : Java.Lang.Object, IParcelable
	{
		public ParcelUuid(Java.Util.UUID uuid)
		{
			Uuid = uuid;
		}

		public Java.Util.UUID Uuid { get; }

		public override string ToString() => Uuid.ToString();
	}

	/// <summary>Values by key, as Android's Bundle.</summary>
	public partial class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public Bundle()
		{
		}

		public int Size() => m_Values.Count;
		public void Clear() => m_Values.Clear();
		public bool ContainsKey(string key) => m_Values.ContainsKey(key);
		public ICollection<string> KeySet() => m_Values.Keys.ToList();
		public object Get(string key) => m_Values.TryGetValue(key, out var v) ? v : null;

		public void Put(string key, object value) => m_Values[key] = value;
		public void PutString(string key, string value) => m_Values[key] = value;
		public void PutInt(string key, int value) => m_Values[key] = value;
		public void PutLong(string key, long value) => m_Values[key] = value;
		public void PutDouble(string key, double value) => m_Values[key] = value;
		public void PutBoolean(string key, bool value) => m_Values[key] = value;

		public string GetString(string key) => Get(key) as string;
		public string GetString(string key, string defaultValue) => Get(key) as string ?? defaultValue;
		public string[] GetStringArray(string key) => Get(key) as string[];
		public int GetInt(string key) => GetInt(key, 0);
		public int GetInt(string key, int defaultValue) => Get(key) is int i ? i : defaultValue;
		public long GetLong(string key) => GetLong(key, 0L);
		/// <summary>
		/// A stored int is widened to long here; Android's Bundle returns the default for an int
		/// value.
		/// </summary>
		public long GetLong(string key, long defaultValue) => Get(key) is long l ? l : (Get(key) is int i ? i : defaultValue);
		public double GetDouble(string key) => GetDouble(key, 0.0);
		public double GetDouble(string key, double defaultValue) => Get(key) is double d ? d : defaultValue;
		public bool GetBoolean(string key) => GetBoolean(key, false);
		public bool GetBoolean(string key, bool defaultValue) => Get(key) is bool b ? b : defaultValue;
	}

	/// <summary>Counts down on the main loop: OnTick every interval, OnFinish at the end.</summary>
	public abstract partial class CountDownTimer : Java.Lang.Object
	{
		readonly long m_MillisInFuture;
		readonly long m_CountdownInterval;
		Timer m_Timer;
		long m_StopAt;
		int m_Generation;

		protected CountDownTimer(long millisInFuture, long countDownInterval)
		{
			m_MillisInFuture = millisInFuture;
			m_CountdownInterval = countDownInterval;
		}

		public abstract void OnTick(long millisUntilFinished);

		public abstract void OnFinish();

		public CountDownTimer Start()
		{
			lock (this)
			{
				m_Timer?.Dispose();
				int generation = ++m_Generation;
				// A zero or negative duration posts OnFinish to the main loop, whereas Android
				// calls onFinish at once inside start.
				if (m_MillisInFuture <= 0)
				{
					Post(generation, OnFinish);
					return this;
				}
				m_StopAt = Environment2.NowMillis + m_MillisInFuture;
				long interval = Math.Max(1, Math.Min(m_CountdownInterval, m_MillisInFuture));
				// The first OnTick comes one interval after start; Android ticks once right away.
				m_Timer = new Timer(_ => Tick(generation), null, interval, interval);
			}
			return this;
		}

		void Tick(int generation)
		{
			long left = m_StopAt - Environment2.NowMillis;
			if (left <= 0)
			{
				lock (this)
				{
					if (generation != m_Generation)
						return;
					m_Timer?.Dispose();
					m_Timer = null;
				}
				Post(generation, OnFinish);
			}
			else
				Post(generation, () => OnTick(left));
		}

		void Post(int generation, Action action)
		{
			new Handler(Looper.MainLooper).Post(() =>
			{
				if (generation == m_Generation)
					action();
			});
		}

		public void Cancel()
		{
			lock (this)
			{
				m_Generation++;
				m_Timer?.Dispose();
				m_Timer = null;
			}
		}
	}

	static class Environment2
	{
		public static long NowMillis => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary>Runs DoInBackground on a worker thread, the pre and post steps on the main loop.</summary>
	public abstract partial class AsyncTask : Java.Lang.Object
	{
		protected virtual void OnPreExecute()
		{
		}

		protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);

		protected virtual void OnPostExecute(Java.Lang.Object result)
		{
		}

		/// <summary>
		/// OnPreExecute is posted to the main loop instead of running inside Execute as on Android,
		/// and a second Execute goes ahead, whereas Android throws.
		/// </summary>
		public AsyncTask Execute(params Java.Lang.Object[] @params)
		{
			var handler = new Handler(Looper.MainLooper);
			handler.Post(() =>
			{
				OnPreExecute();
				Task.Run(() =>
				{
					var result = DoInBackground(@params);
					handler.Post(() => OnPostExecute(result));
				});
			});
			return this;
		}
	}

	public enum BatteryStatus
	{
		Unknown = 1,
		Charging = 2,
		Discharging = 3,
		NotCharging = 4,
		Full = 5,
	}

	public enum BatteryHealth
	{
		Unknown = 1,
		Good = 2,
		Overheat = 3,
		Dead = 4,
		OverVoltage = 5,
		UnspecifiedFailure = 6,
		Cold = 7,
	}

	[Flags]
	public enum BatteryPlugged
	{
		Ac = 1,
		Usb = 2,
		Wireless = 4,
	}

	public partial class BatteryManager : Java.Lang.Object
	{
		public const string ExtraHealth = "health";
		public const string ExtraIconSmall = "icon-small";
		public const string ExtraLevel = "level";
		public const string ExtraPlugged = "plugged";
		public const string ExtraPresent = "present";
		public const string ExtraScale = "scale";
		public const string ExtraStatus = "status";
		public const string ExtraTechnology = "technology";
		public const string ExtraTemperature = "temperature";
		public const string ExtraVoltage = "voltage";
	}

	[Flags]
	public enum WakeLockFlags
	{
		Partial = 1,
		ScreenDim = 6,
		ScreenBright = 10,
		Full = 26,
	}

	public partial class PowerManager : Java.Lang.Object
	{
		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

		public partial class WakeLock : Java.Lang.Object
		{
			int m_Count;

			internal WakeLock(string tag)
			{
				Tag = tag;
			}

			public string Tag { get; }

			public bool IsHeld => m_Count > 0;

			public void Acquire() => m_Count++;

			public void Release()
			{
				if (m_Count == 0)
					throw new Java.Lang.RuntimeException("WakeLock under-locked " + Tag);
				m_Count--;
			}
		}
	}

	public partial class Vibrator : Java.Lang.Object
	{
		/// <summary>
		/// Does nothing here, unlike Android, which vibrates the device.
		/// </summary>
		public void Vibrate(long milliseconds)
		{
		}
	}

	public static partial class Process
	{
		public static int MyPid() => System.Environment.ProcessId;

		/// <summary>Killing the app's own process ends the program, as on the phone.</summary>
		public static void KillProcess(int pid)
		{
			// Any other process id is ignored here.
			if (pid == MyPid())
				System.Environment.Exit(0);
		}
	}

	public static partial class StrictMode
	{
		public static void SetThreadPolicy(ThreadPolicy policy)
		{
		}

		public sealed partial class ThreadPolicy : Java.Lang.Object
		{
			ThreadPolicy()
			{
			}

			public sealed partial class Builder : Java.Lang.Object
			{
				public Builder PermitAll() => this;

				public ThreadPolicy Build() => new ThreadPolicy();
			}
		}
	}
}
