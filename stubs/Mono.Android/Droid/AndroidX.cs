// Part of the Mono.Android stand-in: the AndroidX and Material members the app head uses
// (AppCompat activity, dialog and popup menu, permission checks, file provider, material button).
// The stand-in phone grants each permission the app requests and answers through
// OnRequestPermissionsResult on the main loop, as the system's permission dialog would.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
	public partial class AppCompatActivity : Activity
	{
		public AppCompatActivity()
		{
		}

		protected AppCompatActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	public partial class AlertDialog : Android.App.Dialog
	{
		AlertDialog(Context context) : base(context)
		{
		}

		/// <summary>Builds the platform's alert dialog (the phone shows both kinds alike).</summary>
		public partial class Builder : Java.Lang.Object
		{
			readonly Android.App.AlertDialog.Builder m_Builder;

			public Builder(Context context)
			{
				m_Builder = new Android.App.AlertDialog.Builder(context);
			}

			public Builder SetTitle(string title) { m_Builder.SetTitle(title); return this; }
			public Builder SetMessage(string message) { m_Builder.SetMessage(message); return this; }
			public Builder SetCancelable(bool cancelable) { m_Builder.SetCancelable(cancelable); return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { m_Builder.SetPositiveButton(text, handler); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { m_Builder.SetNegativeButton(text, handler); return this; }
			public Android.App.AlertDialog Show() => m_Builder.Show();
		}
	}
}

namespace AndroidX.AppCompat.Widget
{
	/// <summary>A popup menu: shown as a dialog listing its items; pressing one raises MenuItemClick.</summary>
	public partial class PopupMenu : Java.Lang.Object
	{
		readonly Context m_Context;

		public PopupMenu(Context context, View anchor)
		{
			m_Context = context;
			Anchor = anchor;
		}

		public View Anchor { get; }

		public IMenu Menu { get; } = new MenuImpl();

		public class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs(bool handled, IMenuItem item)
			{
				Handled = handled;
				Item = item;
			}

			public bool Handled { get; set; }

			public IMenuItem Item { get; }
		}

		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

		/// <summary>The menu resource's own items (none in this app's menus).</summary>
		public void Inflate(int menuRes)
		{
		}

		public void Show()
		{
			var items = new List<string>();
			for (int i = 0; i < Menu.Size(); i++)
				items.Add(Menu.GetItem(i).TitleFormatted);
			new Android.App.AlertDialog.Builder(m_Context)
				.SetAdapter(new ArrayAdapter<string>(m_Context, Android.Resource.Layout.SimpleListItem1, items), (s, e) =>
					MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, Menu.GetItem(e.Which))))
				.Show();
		}
	}
}

namespace AndroidX.Core.Content
{
	public partial class ContextCompat : Java.Lang.Object
	{
		internal static readonly HashSet<string> Granted = new HashSet<string>();

		public static Permission CheckSelfPermission(Context context, string permission)
		{
			lock (Granted)
				return Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
		}

		/// <summary>The app's drawables have no files here: none is found.</summary>
		public static Drawable GetDrawable(Context context, int id) => null;
	}

	public partial class FileProvider : Java.Lang.Object
	{
		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			return Android.Net.Uri.Parse("content://" + authority + "/files" + file.AbsolutePath);
		}
	}
}

namespace AndroidX.Core.App
{
	public partial class ActivityCompat : AndroidX.Core.Content.ContextCompat
	{
		/// <summary>The phone grants every requested permission and reports it to the activity.</summary>
		public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			lock (Granted)
				foreach (var p in permissions)
					Granted.Add(p);
			var results = new Permission[permissions.Length];
			new Handler(Looper.MainLooper).Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
		}

		public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
	}
}

namespace AndroidX.Core.Widget
{
	public partial class TextViewCompat : Java.Lang.Object
	{
		public static void SetAutoSizeTextTypeUniformWithConfiguration(TextView textView, int autoSizeMinTextSize, int autoSizeMaxTextSize, int autoSizeStepGranularity, int unit)
		{
		}
	}
}

namespace Google.Android.Material.Button
{
	public partial class MaterialButton : global::Android.Widget.Button
	{
		public MaterialButton(Context context) : base(context)
		{
		}
	}
}
