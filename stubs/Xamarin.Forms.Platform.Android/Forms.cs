// Stand-in for Xamarin.Forms.Platform.Android's Forms class: Forms.Init installs the platform services
// Forms needs (UI thread dispatcher on the main looper, timers, named sizes, text measuring) and
// registers the app's renderers, effects and Dependency services from their attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }

		public static Context Context { get; private set; }

		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			if (IsInitialized)
				return;
			IsInitialized = true;

			Device.PlatformServices = new AndroidPlatformServices();
			Device.Info = new AndroidDeviceInfo();
			if (DependencyService.Resolve<ISystemResourcesProvider>() == null)
				DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();

			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
		}
	}

	/// <summary>Forms' device: a phone with the screen size of the stand-in display.</summary>
	class AndroidDeviceInfo : DeviceInfo
	{
		/// <summary>
		/// Fixed values here; the real Forms reads the screen size and density from the device's
		/// display metrics.
		/// </summary>
		public override Size PixelScreenSize => new Size(1080, 1920);
		public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);
		public override double ScalingFactor => 2.625;
	}

	class SystemResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			return new ResourceDictionary();
		}
	}

	/// <summary>
	/// The services Forms asks its platform for. Work for the UI thread goes to the main looper's
	/// queue; sizes of texts are estimated from their length and font size.
	/// </summary>
	class AndroidPlatformServices : IPlatformServices
	{
		static readonly HttpClient s_Http = new HttpClient();

		public bool IsInvokeRequired => Looper.MainLooper.Thread != Java.Lang.Thread.CurrentThread();

		public string RuntimePlatform => Device.Android;

		/// <summary>
		/// Always Light here, whatever the system setting; the real Forms reads night mode from the
		/// Android configuration.
		/// </summary>
		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public void BeginInvokeOnMainThread(Action action)
		{
			new Handler(Looper.MainLooper).Post(action);
		}

		public Ticker CreateTicker()
		{
			return new AndroidTicker();
		}

		public Assembly[] GetAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetHash(string input)
		{
			return GetMD5Hash(input);
		}

		public string GetMD5Hash(string input)
		{
			var bytes = MD5.HashData(Encoding.UTF8.GetBytes(input));
			return string.Concat(bytes.Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// Fixed sizes here that ignore targetElementType and useOldSizes; the real Forms derives
		/// them from Android's text sizes.
		/// </summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Title: return 24;
				default: return 14;
			}
		}

		/// <summary>
		/// Every name gives Color.Default here; the real Forms looks the name up among Android's
		/// system colors.
		/// </summary>
		public Color GetNamedColor(string name)
		{
			return Color.Default;
		}

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			var response = await s_Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
		}

		/// <summary>
		/// Throws here; the real Forms returns an isolated storage for the app.
		/// </summary>
		public IIsolatedStorageFile GetUserStoreForApplication()
		{
			throw new NotSupportedException("isolated storage");
		}

		public void OpenUriAction(Uri uri)
		{
			Android.App.Application.Context?.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())));
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ =>
			{
				BeginInvokeOnMainThread(() =>
				{
					if (!callback())
						timer.Dispose();
					else
						timer.Change(interval, Timeout.InfiniteTimeSpan);
				});
			}, null, interval, Timeout.InfiniteTimeSpan);
		}

		public void QuitApplication()
		{
			Application.Current?.SendSleep();
		}

		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			double fontSize = 14;
			string text = null;
			switch (view)
			{
				case Label l: text = l.Text ?? l.FormattedText?.ToString(); fontSize = l.FontSize; break;
				case Button b: text = b.Text; fontSize = b.FontSize; break;
				case Entry e: text = string.IsNullOrEmpty(e.Text) ? e.Placeholder : e.Text; fontSize = e.FontSize; break;
				case Editor ed: text = ed.Text; fontSize = ed.FontSize; break;
			}
			if (fontSize <= 0)
				fontSize = 14;
			double lineHeight = Math.Ceiling(fontSize * 1.2);
			double width = (text?.Length ?? 0) * fontSize * 0.55;
			double height = lineHeight;
			if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && width > widthConstraint)
			{
				height = lineHeight * Math.Ceiling(width / widthConstraint);
				width = widthConstraint;
			}
			if (view is Button || view is Entry || view is Picker || view is DatePicker || view is TimePicker)
				height += 16;
			if (view is Editor)
				height = Math.Max(height, lineHeight * 3);
			return new SizeRequest(new Size(width, height), new Size(Math.Min(width, 40), height));
		}
	}

	/// <summary>Animation ticks every 16 ms on the UI thread.</summary>
	class AndroidTicker : Ticker
	{
		Timer _timer;

		protected override void EnableTimer()
		{
			_timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
		}

		protected override void DisableTimer()
		{
			_timer?.Dispose();
			_timer = null;
		}
	}
}
