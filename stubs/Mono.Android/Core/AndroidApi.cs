// Stand-in for the Android API (Android.App, Android.Content, Android.OS, Android.Widget, Android.Net):
// the device and OS, plain. What other apps on the "phone" answer (installed packages, running
// processes, started activities) goes to the JniDispatcher, where a stand-in can register handlers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Android.OS
{
	/// <summary>The main (UI) thread's message loop: a dedicated thread running what is posted to it.</summary>
	[Register ("android/os/Looper", DoNotGenerateAcw = true)]
	public sealed partial class Looper : Java.Lang.Object
	{
		static Looper main;
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action> ();
		readonly System.Threading.Thread thread;

		Looper ()
		{
			thread = new System.Threading.Thread (() => {
				foreach (var action in queue.GetConsumingEnumerable ())
					action ();
			}) { IsBackground = true, Name = "main" };
			thread.Start ();
		}

		public static Looper MainLooper {
			get {
				if (main == null)
					System.Threading.Interlocked.CompareExchange (ref main, new Looper (), null);
				return main;
			}
		}

		public Java.Lang.Thread Thread => Java.Lang.Thread.Of (thread);

		internal void Post (Action action) => queue.Add (action);
	}

	[Register ("android/os/Handler", DoNotGenerateAcw = true)]
	public partial class Handler : Java.Lang.Object
	{
		readonly Looper looper;

		public Handler (Looper looper)
		{
			this.looper = looper;
		}

		public bool Post (Action action)
		{
			looper.Post (action);
			// Android returns false when the looper is quitting; this stub's queue is never
			// closed, so it returns true every time.
			return true;
		}

		public bool PostDelayed (Action action, long delayMillis)
		{
			// On Android a negative delay counts as zero, but here Task.Delay throws for a
			// negative value other than -1, and -1 waits forever, so the action is never posted.
			System.Threading.Tasks.Task.Delay ((int) delayMillis).ContinueWith (t => looper.Post (action));
			return true;
		}
	}

	[Register ("android/os/IBinder", "", "Android.OS.IBinderInvoker")]
	public partial interface IBinder : IJavaObject, IJavaPeerable
	{
	}

	[Register ("android/os/IInterface", "", "Android.OS.IInterfaceInvoker")]
	public partial interface IInterface : IJavaObject, IJavaPeerable
	{
		IBinder AsBinder ();
	}

	[Register ("android/os/Binder", DoNotGenerateAcw = true)]
	public partial class Binder : Java.Lang.Object, IBinder
	{
		public Binder ()
		{
		}

		protected Binder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}

	[Register ("android/os/Parcel", DoNotGenerateAcw = true)]
	public sealed partial class Parcel : Java.Lang.Object
	{
		internal Parcel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}

namespace Android.Net
{
	[Register ("android/net/Uri", DoNotGenerateAcw = true)]
	public partial class Uri : Java.Lang.Object
	{
		readonly string text;

		Uri (string text)
		{
			this.text = text;
		}

		public static Uri Parse (string uriString) => new Uri (uriString);

		public override string ToString () => text;
	}
}

namespace Android.Content
{
	[Register ("android/content/Context", DoNotGenerateAcw = true)]
	public abstract partial class Context : Java.Lang.Object
	{
		protected Context ()
		{
		}

		protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Android returns the one application-wide context here, which for an activity is a
		/// different object; this stub returns the context itself.
		/// </summary>
		public virtual Context ApplicationContext => this;

		public virtual PM.PackageManager PackageManager => PM.PackageManager.Instance;

		/// <summary>Hands the intent to the OS: a handler registered for it starts the app; unanswered, no activity handles it.</summary>
		public virtual void StartActivity (Intent intent)
		{
			if (JniDispatcher.Invoke (this, "startActivity.(Landroid/content/Intent;)V", intent) == null)
				throw new ActivityNotFoundException ("No Activity found to handle " + intent);
		}
	}

	[Register ("android/content/ContextWrapper", DoNotGenerateAcw = true)]
	public partial class ContextWrapper : Context
	{
		public ContextWrapper ()
		{
		}

		protected ContextWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}

	[Register ("android/content/Intent", DoNotGenerateAcw = true)]
	public partial class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";

		public Intent (string action)
		{
			Action = action;
		}

		public Intent (string action, Android.Net.Uri uri) : this (action)
		{
			Data = uri;
		}

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string DataString => Data?.ToString ();
		/// <summary>The package whose activity this intent starts.</summary>
		public string Package { get; set; }
	}
}

namespace Android.Content.PM
{
	[Register ("android/content/pm/PackageManager", DoNotGenerateAcw = true)]
	public partial class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager ();

		/// <summary>The launch intent of an installed app, null when no app of that package is installed (no handler answers).</summary>
		public virtual Intent GetLaunchIntentForPackage (string packageName)
		{
			return (Intent) JniDispatcher.Invoke (this, "getLaunchIntentForPackage.(Ljava/lang/String;)Landroid/content/Intent;", packageName);
		}
	}
}

namespace Android.App
{
	[Register ("android/app/Activity", DoNotGenerateAcw = true)]
	public partial class Activity : Android.Content.ContextWrapper
	{
		public Activity ()
		{
		}

		protected Activity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>Runs action on the main thread: at once when called there, else posted to its loop.</summary>
		public void RunOnUiThread (Action action)
		{
			if (Android.OS.Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread ())
				action ();
			else
				new Android.OS.Handler (Android.OS.Looper.MainLooper).Post (action);
		}

		public virtual void StartActivityForResult (Android.Content.Intent intent, int requestCode)
		{
			if (JniDispatcher.Invoke (this, "startActivityForResult.(Landroid/content/Intent;I)V", intent, requestCode) == null)
				throw new Android.Content.ActivityNotFoundException ("No Activity found to handle " + intent);
		}
	}

	[Register ("android/app/ActivityManager", DoNotGenerateAcw = true)]
	public partial class ActivityManager : Java.Lang.Object
	{
		ActivityManager ()
		{
		}

		public static ActivityManager FromContext (Android.Content.Context context) => new ActivityManager ();

		/// <summary>The processes running on the phone, as a handler answers them (null when none answers).</summary>
		public virtual IList<RunningAppProcessInfo> RunningAppProcesses =>
			(IList<RunningAppProcessInfo>) JniDispatcher.Invoke (this, "getRunningAppProcesses.()Ljava/util/List;");

		[Register ("android/app/ActivityManager$RunningAppProcessInfo", DoNotGenerateAcw = true)]
		public partial class RunningAppProcessInfo : Java.Lang.Object
		{
			public RunningAppProcessInfo (string processName)
			{
				ProcessName = processName;
			}

			public string ProcessName { get; set; }
		}
	}
}

namespace Android.Widget
{
	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	[Register ("android/widget/Toast", DoNotGenerateAcw = true)]
	public partial class Toast : Java.Lang.Object
	{
		Toast (string text, ToastLength duration)
		{
			Text = text;
			Duration = duration;
		}

		public string Text { get; }
		public ToastLength Duration { get; }

		public static Toast MakeText (Android.Content.Context context, string text, ToastLength duration) => new Toast (text, duration);

		/// <summary>The phone's screen is the console: the toast is printed there.</summary>
		public virtual void Show ()
		{
			Console.WriteLine ("[Toast] " + Text);
		}
	}
}
