// Part of the Mono.Android stand-in: Android.Util (display metrics of the stand-in phone, Log to the
// console's error stream), Android.Text, Android.Media (sound settings, media scanner), Android.Net
// (the phone's network: connected over the host's network), Android.Provider, Android.Webkit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Views;

namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
		Pt = 3,
		In = 4,
		Mm = 5,
	}

	public partial interface IAttributeSet
	{
	}

	/// <summary>The stand-in phone's display: 1080 x 1920 pixels at 420 dpi (density 2.625).</summary>
	public partial class DisplayMetrics : Java.Lang.Object
	{
		internal static DisplayMetrics Default { get; } = new DisplayMetrics
		{
			WidthPixels = 1080,
			HeightPixels = 1920,
			Density = 2.625f,
			ScaledDensity = 2.625f,
			DensityDpi = 420,
			Xdpi = 420f,
			Ydpi = 420f,
		};

		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
		public float Density { get; set; }
		public float ScaledDensity { get; set; }
		public int DensityDpi { get; set; }
		public float Xdpi { get; set; }
		public float Ydpi { get; set; }

		public void SetTo(DisplayMetrics o)
		{
			WidthPixels = o.WidthPixels;
			HeightPixels = o.HeightPixels;
			Density = o.Density;
			ScaledDensity = o.ScaledDensity;
			DensityDpi = o.DensityDpi;
			Xdpi = o.Xdpi;
			Ydpi = o.Ydpi;
		}
	}

	/// <summary>The phone's log (logcat): written to standard error as "L/tag: message".</summary>
	public static partial class Log
	{
		static int Write(char level, string tag, string format, object[] args)
		{
			var msg = args == null || args.Length == 0 ? format : string.Format(format, args);
			Console.Error.WriteLine(level + "/" + tag + ": " + msg);
			return msg?.Length ?? 0;
		}

		public static int Debug(string tag, string msg) => Write('D', tag, msg, null);
		public static int Debug(string tag, string format, params object[] args) => Write('D', tag, format, args);
		public static int Error(string tag, string msg) => Write('E', tag, msg, null);
		public static int Error(string tag, string format, params object[] args) => Write('E', tag, format, args);
		public static int Info(string tag, string msg) => Write('I', tag, msg, null);
		public static int Info(string tag, string format, params object[] args) => Write('I', tag, format, args);
		public static int Verbose(string tag, string msg) => Write('V', tag, msg, null);
		public static int Verbose(string tag, string format, params object[] args) => Write('V', tag, format, args);
		public static int Warn(string tag, string msg) => Write('W', tag, msg, null);
		public static int Warn(string tag, string format, params object[] args) => Write('W', tag, format, args);
		public static int Wtf(string tag, string msg) => Write('F', tag, msg, null);
		public static int Wtf(string tag, string format, params object[] args) => Write('F', tag, format, args);
	}
}

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		ClassNumber = 2,
		ClassPhone = 3,
		ClassDatetime = 4,
		NumberFlagSigned = 4096,
		NumberFlagDecimal = 8192,
		TextFlagCapCharacters = 4096,
		TextFlagMultiLine = 131072,
		TextFlagNoSuggestions = 524288,
		TextVariationPassword = 128,
		TextVariationVisiblePassword = 144,
		NumberVariationPassword = 16,
	}

	public partial interface IEditable : Java.Lang.ICharSequence
	{
	}

	public partial interface ISpanned : Java.Lang.ICharSequence
	{
	}

	public static partial class Html
	{
		/// <summary>The text of an HTML fragment: tags dropped, line breaks kept, entities decoded.</summary>
		public static ISpanned FromHtml(string source)
		{
			var s = System.Text.RegularExpressions.Regex.Replace(source ?? "", "<br\\s*/?>|</p>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			s = System.Text.RegularExpressions.Regex.Replace(s, "<[^>]*>", "");
			return new SpannedString(System.Net.WebUtility.HtmlDecode(s));
		}


		sealed class SpannedString : Java.Lang.Object, ISpanned
		{
			readonly string m_Text;

			public SpannedString(string text)
			{
				m_Text = text;
			}

			public char CharAt(int index) => m_Text[index];

			public int Length() => m_Text.Length;

			public override string ToString() => m_Text;

			public IEnumerator<char> GetEnumerator() => m_Text.GetEnumerator();

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		}
	}
}

namespace Android.Media
{
	public enum RingerMode
	{
		Silent = 0,
		Vibrate = 1,
		Normal = 2,
	}

	public partial class AudioManager : Java.Lang.Object
	{
		public RingerMode RingerMode { get; set; } = RingerMode.Normal;
	}

	/// <summary>The media scanner: a file is "scanned" when it exists; the client is told at once.</summary>
	public partial class MediaScannerConnection : Java.Lang.Object
	{
		public interface IOnScanCompletedListener
		{
			void OnScanCompleted(string path, Android.Net.Uri uri);
		}

		public interface IMediaScannerConnectionClient : IOnScanCompletedListener
		{
			void OnMediaScannerConnected();
		}

		readonly IMediaScannerConnectionClient m_Client;
		bool m_Connected;

		public MediaScannerConnection(Context context, IMediaScannerConnectionClient client)
		{
			m_Client = client;
		}

		public bool IsConnected => m_Connected;

		public void Connect()
		{
			m_Connected = true;
			m_Client?.OnMediaScannerConnected();
		}

		public void Disconnect() => m_Connected = false;

		public void ScanFile(string path, string mimeType)
		{
			if (!m_Connected)
				return;
			m_Client?.OnScanCompleted(path, System.IO.File.Exists(path) ? Android.Net.Uri.FromFile(new Java.IO.File(path)) : null);
		}
	}
}

namespace Android.Net
{
	public partial class Uri : Android.OS.IParcelable
	{
		public static Uri FromFile(Java.IO.File file) => Parse("file://" + file.AbsolutePath);

		public static Uri FromParts(string scheme, string ssp, string fragment) => Parse(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));

		/// <summary>Percent-encodes the UTF-8 bytes of s, all but letters, digits and _-!.~'()*.</summary>
		public static string Encode(string s)
		{
			var sb = new System.Text.StringBuilder();
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s))
			{
				if ((b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || "_-!.~'()*".IndexOf((char)b) >= 0)
					sb.Append((char)b);
				else
					sb.Append('%').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		public string Scheme
		{
			get
			{
				var s = ToString();
				int i = s.IndexOf(':');
				return i < 0 ? null : s.Substring(0, i);
			}
		}

		public string Path
		{
			get
			{
				var s = ToString();
				return s.StartsWith("file://") ? s.Substring(7) : (System.Uri.TryCreate(s, UriKind.Absolute, out var u) ? u.AbsolutePath : s);
			}
		}
	}

	public enum ConnectivityType
	{
		Mobile = 0,
		Wifi = 1,
		Wimax = 6,
		Ethernet = 9,
	}

	/// <summary>The phone's network: it has the host's connection, which counts as Ethernet.</summary>
	public partial class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo GetNetworkInfo(ConnectivityType networkType)
		{
			bool up = networkType == ConnectivityType.Ethernet && System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
			return new NetworkInfo(networkType, up);
		}

		public NetworkInfo ActiveNetworkInfo => GetNetworkInfo(ConnectivityType.Ethernet);
	}

	public partial class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(ConnectivityType type, bool connected)
		{
			Type = type;
			IsConnected = connected;
		}

		public ConnectivityType Type { get; }

		public bool IsConnected { get; }

		public bool IsAvailable => IsConnected;
	}
}

namespace Android.Net.Wifi
{
	public partial class WifiManager : Java.Lang.Object
	{
		public bool IsWifiEnabled { get; private set; }

		public bool SetWifiEnabled(bool enabled)
		{
			IsWifiEnabled = enabled;
			return true;
		}
	}
}

namespace Android.Provider
{
	public static partial class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
	}

}

namespace Android.Webkit
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed partial class JavascriptInterfaceAttribute : Attribute
	{
	}

	public partial interface IWebResourceRequest
	{
		Android.Net.Uri Url { get; }
	}

	/// <summary>
	/// A web view keeps what it was given to show; the phone does not render it. A finger on an
	/// element of the page runs the element's handler as the page would: a link (href or
	/// location.href) goes to the client, and a press that the page's script reports on touch end
	/// (startPress with the element's key) reaches the OnClick of the script's bridge, a held one
	/// its OnLongClick.
	/// </summary>
	public partial class WebView : ViewGroup
	{
		static readonly Regex Touchable = new Regex(@"<(\w+)[^>]*?\b(?:ontouchstart=""startPress\(this,\s*\d+,\s*'(?<key>[^']*)'\)""|onclick=""location\.href='(?<url>[^']*)'""|href=""(?<url>[^""]*)"")[^>]*>(?<body>.*?)</\1>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

		readonly Dictionary<string, Java.Lang.Object> m_Bridges = new Dictionary<string, Java.Lang.Object>();
		WebViewClient m_Client;

		public WebView(Context context) : base(context)
		{
		}

		public WebSettings Settings { get; } = new WebSettings();

		public string Url { get; private set; }

		public string Data { get; private set; }

		public int ContentHeight => 0;

		public float Scale => Android.Util.DisplayMetrics.Default.Density;

		public void LoadUrl(string url) => Url = url;

		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Url = baseUrl;
			Data = data;
		}

		public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => m_Bridges[interfaceName] = obj;

		public void SetWebViewClient(WebViewClient client) => m_Client = client;

		/// <summary>The texts of the page's elements that answer a touch, in page order.</summary>
		public IList<string> TouchableTexts()
		{
			return Touchable.Matches(Data ?? "").Select(m => Regex.Replace(System.Net.WebUtility.HtmlDecode(Regex.Replace(m.Groups["body"].Value, "<[^>]*>", " ")), @"\s+", " ").Trim()).ToList();
		}

		/// <summary>A finger on the page's touchable element at index (a short press, no hold).</summary>
		public void Touch(int index)
		{
			var match = Touchable.Matches(Data ?? "")[index];
			if (match.Groups["url"].Success)
			{
				var url = match.Groups["url"].Value;
				if (m_Client == null || !m_Client.ShouldOverrideUrlLoading(this, new Request(Android.Net.Uri.Parse(url))))
					LoadUrl(url);
				return;
			}
			if (!Settings.JavaScriptEnabled)
				return;
			foreach (var bridge in m_Bridges.Values)
			{
				var onClick = bridge.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == "OnClick");
				onClick?.Invoke(bridge, new object[] { match.Groups["key"].Value });
			}
		}

		/// <summary>
		/// A finger resting on the page's touchable element at index past the press time its script
		/// sets: the script asks the bridge's OnLongClick, and where none takes it, the touch end
		/// clicks it. A link has no long press.
		/// </summary>
		public void Hold(int index)
		{
			var match = Touchable.Matches(Data ?? "")[index];
			if (match.Groups["url"].Success || !Settings.JavaScriptEnabled)
				return;
			bool taken = false;
			foreach (var bridge in m_Bridges.Values)
			{
				var onLongClick = bridge.GetType().GetMethods().FirstOrDefault(m => m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == "OnLongClick");
				taken |= onLongClick?.Invoke(bridge, new object[] { match.Groups["key"].Value }) is true;
			}
			if (!taken)
				Touch(index);
		}

		sealed class Request : IWebResourceRequest
		{
			public Request(Android.Net.Uri url) => Url = url;

			public Android.Net.Uri Url { get; }
		}
	}

	public partial class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
	}

	public partial class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;

	}
}
