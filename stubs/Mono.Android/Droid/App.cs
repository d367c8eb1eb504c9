// Part of the Mono.Android stand-in (Android.App, Android.Runtime extras): the activity's life cycle
// as the stand-in phone (stubs/AndroidHost) drives it, services started in-process, dialogs kept in
// a list of what is on screen so the phone can show and press their buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName)
		{
			FullName = fullName;
		}

		public string FullName { get; set; }

		public bool IsApplication { get; set; }
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; }

		public bool Handled { get; set; }
	}

	public static class AndroidEnvironment
	{
		/// <summary>Raised by the phone for an exception that reached the main loop unhandled.</summary>
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

		public static bool RaiseUnhandled(Exception e)
		{
			var args = new RaiseThrowableEventArgs(e);
			var handler = UnhandledExceptionRaiser;
			if (handler == null)
				return false;
			handler(null, args);
			return true;
		}
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public LaunchMode LaunchMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed partial class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string DataHost { get; set; }
		public string DataMimeType { get; set; }
		public int Priority { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
		public string Label { get; set; }
	}

	public enum Result
	{
		Canceled = 0,
		Ok = -1,
		FirstUser = 1,
	}

	/// <summary>The running app: its context is the launched activity.</summary>
	public partial class Application : ContextWrapper
	{
		public static Context Context { get; internal set; }
	}

	public partial class Activity
	{
		Application m_Application;
		int m_Theme;

		/// <summary>Activities in the order the phone created them; the last one is on top.</summary>
		internal static readonly List<Activity> Running = new List<Activity>();

		public Application Application => m_Application ?? (m_Application = new Application());

		public bool IsFinishing { get; private set; }

		public View CurrentFocus { get; internal set; }

		public IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);

		public Intent Intent { get; set; }

		public int ThemeResId => m_Theme;

		public virtual void SetTheme(int resid)
		{
			m_Theme = resid;
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPostResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnNewIntent(Intent intent)
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void OnLowMemory()
		{
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
		}

		public virtual void Finish()
		{
			IsFinishing = true;
			Finished?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// This does nothing but report success, whereas Android moves the task behind the others.
		/// </summary>
		public virtual bool MoveTaskToBack(bool nonRoot)
		{
			return true;
		}

		/// <summary>Raised when the activity finishes (the phone then stops it).</summary>
		public event EventHandler Finished;

		// The phone drives the life cycle through these, as Android's ActivityThread does.

		public void PerformCreate(Bundle savedInstanceState)
		{
			lock (Running)
				Running.Add(this);
			Application.Context = this;
			OnCreate(savedInstanceState);
		}

		public void PerformStart() => OnStart();

		public void PerformRestart() => OnRestart();

		public void PerformResume()
		{
			OnResume();
			OnPostResume();
		}

		public void PerformPause() => OnPause();

		/// <summary>An intent for the activity on top that is not started anew (single top): paused, handed the intent, resumed.</summary>
		public void PerformNewIntent(Intent intent)
		{
			PerformPause();
			OnNewIntent(intent);
			PerformResume();
		}

		public void PerformStop() => OnStop();

		public void PerformDestroy()
		{
			OnDestroy();
			lock (Running)
				Running.Remove(this);
		}

		public void PerformBackPressed() => OnBackPressed();

		public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
	}

	/// <summary>Services run in-process: StartService creates the service once and calls its start.</summary>
	public abstract partial class Service : ContextWrapper
	{
		static readonly Dictionary<Type, Service> s_Running = new Dictionary<Type, Service>();
		int m_StartId;

		public abstract IBinder OnBind(Intent intent);

		public virtual void OnCreate()
		{
		}

		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			return StartCommandResult.Sticky;
		}

		public virtual void OnDestroy()
		{
		}

		public void StopSelf()
		{
			Stop(GetType());
		}

		internal static void Start(Type type, Intent intent)
		{
			Service service;
			bool created = false;
			lock (s_Running)
			{
				if (!s_Running.TryGetValue(type, out service))
				{
					service = (Service)Activator.CreateInstance(type, true);
					s_Running[type] = service;
					created = true;
				}
			}
			// Android runs onCreate and onStartCommand later on the main thread. Here both run at
			// once on the caller's thread, before StartService returns, and Stop likewise calls
			// OnDestroy directly on the caller's thread. The StartCommandResult that comes back is
			// ignored.
			if (created)
				service.OnCreate();
			service.OnStartCommand(intent, 0, ++service.m_StartId);
		}

		internal static bool Stop(Type type)
		{
			Service service;
			lock (s_Running)
			{
				if (!s_Running.TryGetValue(type, out service))
					return false;
				s_Running.Remove(type);
			}
			service.OnDestroy();
			return true;
		}
	}

	[Flags]
	public enum StartCommandFlags
	{
		Redelivery = 1,
		Retry = 2,
	}

	public enum StartCommandResult
	{
		StickyCompatibility = 0,
		Sticky = 1,
		NotSticky = 2,
		RedeliverIntent = 3,
	}

	public partial class ActivityManager
	{
		public partial class RunningAppProcessInfo
		{
			public int Pid { get; set; }
			public int Uid { get; set; }
		}

		public partial class RunningServiceInfo : Java.Lang.Object
		{
			public ComponentName Service { get; set; }
		}

		public partial class MemoryInfo : Java.Lang.Object
		{
			public long AvailMem { get; set; }
			public long TotalMem { get; set; }
			public long Threshold { get; set; }
			public bool LowMemory { get; set; }
		}

		/// <summary>Memory as this process sees it.</summary>
		public virtual void GetMemoryInfo(MemoryInfo outInfo)
		{
			var info = GC.GetGCMemoryInfo();
			outInfo.TotalMem = info.TotalAvailableMemoryBytes;
			// These values describe the .NET GC's view of this process, not the device. For
			// example, 8 GB total with a 6 GB load gives 2 GB available, and with a 7.2 GB
			// high-load threshold LowMemory turns true only below 0.72 GB.
			outInfo.AvailMem = Math.Max(0, info.TotalAvailableMemoryBytes - info.MemoryLoadBytes);
			outInfo.Threshold = info.HighMemoryLoadThresholdBytes;
			outInfo.LowMemory = outInfo.AvailMem < outInfo.Threshold / 10;
		}

		/// <summary>The app's services that are running in-process.</summary>
		public virtual IList<RunningServiceInfo> GetRunningServices(int maxNum)
		{
			// This is always empty, even while Service.Start has services in s_Running. Android
			// lists the running ones, up to maxNum.
			return new List<RunningServiceInfo>();
		}

		/// <summary>
		/// This does nothing, whereas Android would kill that package's background processes.
		/// </summary>
		public virtual void KillBackgroundProcesses(string packageName)
		{
		}
	}

	public partial class PendingIntent : Java.Lang.Object
	{
		PendingIntent(Context context, Intent intent)
		{
			Context = context;
			Intent = intent;
		}

		public Context Context { get; }

		public Intent Intent { get; }

		/// <summary>
		/// requestCode and flags are ignored, so each call yields a new PendingIntent. Android
		/// matches existing ones by request code and intent and applies the flags.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, int flags) => new PendingIntent(context, intent);

		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, int flags) => new PendingIntent(context, intent);
	}

	/// <summary>A dialog on the phone's screen: while shown it is in Showing, where the phone reads its texts and buttons.</summary>
	public partial class Dialog : Java.Lang.Object, IDialogInterface
	{
		/// <summary>The dialogs on screen, the last one on top.</summary>
		public static readonly List<Dialog> Showing = new List<Dialog>();

		public Dialog(Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public string Title { get; private set; }

		public bool Cancelable { get; private set; } = true;

		public View ContentView { get; private set; }

		public void SetTitle(string title) => Title = title;

		public void SetTitle(Java.Lang.ICharSequence title) => Title = title?.ToString();

		public void SetCancelable(bool flag) => Cancelable = flag;

		public void SetContentView(View view) => ContentView = view;

		public virtual void Show()
		{
			lock (Showing)
				if (!Showing.Contains(this))
					Showing.Add(this);
		}

		public virtual void Dismiss()
		{
			lock (Showing)
				Showing.Remove(this);
		}

		public void Cancel() => Dismiss();

		public View FindViewById(int id) => ContentView?.FindViewById(id);

		public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
	}

	public partial class AlertDialog : Dialog
	{
		internal AlertDialog(Context context) : base(context)
		{
		}

		public string Message { get; internal set; }

		public void SetMessage(string message) => Message = message;

		public View CustomTitle { get; internal set; }

		public View View { get; internal set; }

		internal readonly Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new Dictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

		internal IListAdapter Adapter;
		internal EventHandler<DialogClickEventArgs> AdapterHandler;

		/// <summary>The dialog's buttons in screen order (positive, neutral, negative) and the list items.</summary>
		public IList<string> ButtonTexts
		{
			get
			{
				var texts = new List<string>();
				if (Adapter != null)
					for (int i = 0; i < Adapter.Count; i++)
						texts.Add(Adapter.GetItem(i)?.ToString());
				foreach (var which in new[] { (int)DialogButtonType.Positive, (int)DialogButtonType.Neutral, (int)DialogButtonType.Negative })
					if (Buttons.TryGetValue(which, out var b))
						texts.Add(b.Key);
				return texts;
			}
		}

		/// <summary>Presses the n-th entry of ButtonTexts: the dialog closes and the button's handler runs.</summary>
		public void Press(int index)
		{
			int items = Adapter?.Count ?? 0;
			if (index < items)
			{
				Dismiss();
				AdapterHandler?.Invoke(this, new DialogClickEventArgs(index));
				return;
			}
			index -= items;
			foreach (var which in new[] { (int)DialogButtonType.Positive, (int)DialogButtonType.Neutral, (int)DialogButtonType.Negative })
			{
				if (!Buttons.TryGetValue(which, out var b))
					continue;
				if (index-- == 0)
				{
					Dismiss();
					b.Value?.Invoke(this, new DialogClickEventArgs(which));
					return;
				}
			}
		}

		public partial class Builder : Java.Lang.Object
		{
			readonly AlertDialog m_Dialog;

			public Builder(Context context)
			{
				m_Dialog = new AlertDialog(context);
			}

			public Builder(Context context, int themeResId) : this(context)
			{
			}

			public Context Context => m_Dialog.Context;

			public Builder SetTitle(string title) { m_Dialog.SetTitle(title); return this; }
			/// <summary>
			/// The resource id is ignored and the title is left as it was, where Android would load
			/// the string resource.
			/// </summary>
			public Builder SetTitle(int titleId) { return this; }
			public Builder SetMessage(string message) { m_Dialog.Message = message; return this; }
			public Builder SetCustomTitle(View customTitleView) { m_Dialog.CustomTitle = customTitleView; return this; }
			public Builder SetView(View view) { m_Dialog.View = view; return this; }
			public Builder SetCancelable(bool cancelable) { m_Dialog.SetCancelable(cancelable); return this; }
			public Builder SetIcon(int iconId) { return this; }
			public Builder SetIcon(Android.Graphics.Drawables.Drawable icon) { return this; }

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { m_Dialog.Buttons[(int)DialogButtonType.Positive] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { m_Dialog.Buttons[(int)DialogButtonType.Negative] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler); return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { m_Dialog.Buttons[(int)DialogButtonType.Neutral] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler); return this; }

			public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => SetPositiveButton(text, (s, e) => listener?.OnClick((IDialogInterface)s, e.Which));
			public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => SetNegativeButton(text, (s, e) => listener?.OnClick((IDialogInterface)s, e.Which));
			public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => SetNeutralButton(text, (s, e) => listener?.OnClick((IDialogInterface)s, e.Which));

			public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler)
			{
				m_Dialog.Adapter = adapter;
				m_Dialog.AdapterHandler = handler;
				return this;
			}

			/// <summary>
			/// This returns the same AlertDialog on every call, so later builder setters still
			/// change it. Android's create builds a new dialog each time.
			/// </summary>
			public virtual AlertDialog Create() => m_Dialog;

			public AlertDialog Show()
			{
				var d = Create();
				d.Show();
				return d;
			}
		}
	}

	public enum DialogButtonType
	{
		Negative = -2,
		Neutral = -3,
		Positive = -1,
	}
}
