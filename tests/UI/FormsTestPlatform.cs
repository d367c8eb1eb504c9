using System;
using System.IO;
using System.Threading.Tasks;
using NavigationTests;
using PriveVel;
using PriveVel.Interfaces;
using Xamarin.Forms;

namespace UITests
{
	/// <summary>
	/// The Forms platform for the UI tests: the stand-in Android platform (Forms.Init with its UI
	/// thread, the main looper), the app's assets from the Assets folder that 003 ships into the
	/// output, and the project's own App with its main page and grafik adapter.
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
						var activity = new Android.App.Activity();
						Xamarin.Essentials.Platform.Init(activity, null);
						Forms.Init(activity, null);
						DependencyService.Register<IAssetService, OutputAssets>();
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

		class OutputAssets : IAssetService
		{
			static string PathOf(string file) => Path.Combine(AppContext.BaseDirectory, "Assets", file);

			public string Read(string filePath) => File.ReadAllText(PathOf(filePath));

			public Stream ReadStreamFromDrawable(string fileName) => File.OpenRead(PathOf(fileName));

			public Stream ReadStream(string filePath) => File.OpenRead(PathOf(filePath));
		}
	}
}
