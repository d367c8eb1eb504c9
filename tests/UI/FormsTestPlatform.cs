using System;
using System.Threading.Tasks;
using NavigationTests;
using PriveVel;
using PriveVel.Droid;
using Xamarin.Forms;

namespace UITests
{
	/// <summary>
	/// The Forms platform for the UI tests: the stand-in Android platform (Forms.Init with its UI
	/// thread, the main looper) on the app's activity, 010's services, and the project's own App
	/// with its main page and grafik adapter.
	/// </summary>
	static class FormsTestPlatform
	{
		static App s_App;

		public static App App
		{
			get
			{
				lock (typeof(FormsTestPlatform))
				{
					if (s_App == null)
					{
						NavTestEnvironment.Ensure();
						// The app's activity as WkActivity.OnCreate sets it up (OnCreate itself starts the
						// whole app and is not called here); Forms.Init then finds 010's Dependency services.
						if (WkActivity.Instance == null)
							typeof(WkActivity).GetProperty("Instance").SetValue(null, new WkActivity());
						Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = WkActivity.Instance;
						Xamarin.Essentials.Platform.Init(WkActivity.Instance, null);
						Forms.Init(WkActivity.Instance, null);
						OnUiThread(() => s_App = new App(null, null, null));
					}
					return s_App;
				}
			}
		}

		public static MainPage MainPage => (MainPage)((NavigationPage)App.MainPage).RootPage;

		/// <summary>Runs action on the UI thread and returns once the work it posted there is done too.</summary>
		public static void OnUiThread(Action action)
		{
			var done = new TaskCompletionSource<bool>();
			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					action();
					Device.BeginInvokeOnMainThread(() => done.SetResult(true));
				}
				catch (Exception e)
				{
					done.SetException(e);
				}
			});
			if (!done.Task.Wait(TimeSpan.FromSeconds(20)))
				throw new TimeoutException("UI thread");
		}

	}
}
