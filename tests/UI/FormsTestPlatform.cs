using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using NavigationTests;
using PriveVel;
using PriveVel.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace UITests
{
	/// <summary>
	/// A Forms platform for the UI tests: the test thread is the UI thread (work posted to it runs
	/// at once), the app's assets are the Assets folder that 003 ships into the output, and the
	/// app is the project's own App with its main page and grafik adapter.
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
						Device.PlatformServices = new InlinePlatformServices();
						Device.Info = new TestDeviceInfo();
						DependencyService.Register<ISystemResourcesProvider, SystemResources>();
						DependencyService.Register<IAssetService, OutputAssets>();
						s_App = new App(null, null, null);
					}
					return s_App;
				}
			}
		}

		public static MainPage MainPage => (MainPage)((NavigationPage)App.MainPage).RootPage;

		class SystemResources : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		class OutputAssets : IAssetService
		{
			static string PathOf(string file) => Path.Combine(AppContext.BaseDirectory, "Assets", file);

			public string Read(string filePath) => File.ReadAllText(PathOf(filePath));

			public Stream ReadStreamFromDrawable(string fileName) => File.OpenRead(PathOf(fileName));

			public Stream ReadStream(string filePath) => File.OpenRead(PathOf(filePath));
		}

		class TestDeviceInfo : DeviceInfo
		{
			public override Size PixelScreenSize => new Size(1080, 1920);
			public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);
			public override double ScalingFactor => 2.625;
		}

		class InlinePlatformServices : IPlatformServices
		{
			public bool IsInvokeRequired => false;
			public string RuntimePlatform => Device.Android;
			public OSAppTheme RequestedTheme => OSAppTheme.Light;
			public void BeginInvokeOnMainThread(Action action) => action();
			public Ticker CreateTicker() => null;
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
			public string GetHash(string input) => input;
			public string GetMD5Hash(string input) => input;
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
			public Color GetNamedColor(string name) => Color.Default;
			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
			public void OpenUriAction(Uri uri) { }
			public void StartTimer(TimeSpan interval, Func<bool> callback) { }
			public void QuitApplication() { }
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
		}
	}
}
