using System;
using System.IO;
using System.Reflection;


namespace JalreRio {

	/// <summary>
	/// Explicit values keep integers that are stored or passed around stable if members are
	/// reordered.
	/// </summary>
	public enum AppTheme
	{
		Light = 0,
		Dark = 1,
		System = 2
	}

	/// <summary>
	/// Platform base class. A subclass sets the static Instance. Static helpers either return early
	/// or throw while Instance is null.
	/// </summary>
	public abstract class WkEnvironment {
		public event EventHandler<AppTheme> AppThemeChanged;

		public static WkEnvironment Instance { get; protected set; }

		// to be set in constructor
		public int OS { get; protected set; }

		public float Density { get; protected set; }
		public int HeightPixels { get; protected set; }
		public float ScaledDensity { get; protected set; }
		public int WidthPixels { get; protected set; }
		public int Dpi { get; protected set; }
		public float Xdpi { get; protected set; }
		public float Ydpi { get; protected set; }
		public const int OS_UNKNOWN = 0;
		public const int OS_ANDROID = 1;
		public const int OS_WINDOWS = 2;
		public const int OS_IOS = 3;

		public const int DEVICE_ORIENTATION_UNDEFINED = 0;
		public const int DEVICE_ORIENTATION_LANDSCAPE = 4;
		public const int DEVICE_ORIENTATION_REVERSEPORTRAIT = 3;
		public const int DEVICE_ORIENTATION_REVERSELANDSCAPE = 2;
		public const int DEVICE_ORIENTATION_PORTRAIT = 1;

		/// <summary>
		/// Returns DEVICE_ORIENTATION_UNDEFINED unless overridden.
		/// </summary>
		public virtual int DeviceOrientation()
		{
			return DEVICE_ORIENTATION_UNDEFINED;
		}

		public const int SCREENTYPE_UNDEFINED = 0;
		public const int SCREENTYPE_LANDSCAPE = 1;
		public const int SCREENTYPE_PORTRAIT = 2;

		/// <summary>
		/// Funktion für statische Bildschirm-Austypisierung bei Android benötigt. Ansonsten auf Default <c>SCREENTYPE_UNDEFINED</c> bzw. aus den Knstruktordaten hier ermittelt.
		/// </summary>
		/// <returns>Bildschirm-Austypisierungswert.</returns>
		public abstract int GetScreenType();

		public virtual string GetBusinessImplName()
		{
			return "";
		}

		public bool TopButtonVerticalLayout;

		/// <summary>
		/// Must be implemented in the environment specific part (WindowsEnvironment, DroidEnvironment...)
		/// </summary>
		public abstract bool GetMemInfo(out long freeSize,  out long totalSize,
					out long usedSize,  out long maxMemory);

		public abstract void SetControlScalingInPercent(int percent);
		/// <summary>
		/// icon size in pixels
		/// </summary>
		public abstract int PreferredIconSize {
			get; }
		/// <summary>
		/// icon size for webview, which differs due to screen resolutio
		/// and may be influenced by class LayoutChanger
		/// </summary>
		public abstract int PreferredIconSizeWebView {
			get; }
		/// <summary>
		/// icon size in pixels
		/// </summary>
		public abstract int PreferredIconSizeSmall {
			get; }
		public abstract int PreferredIconSizeMedium {
			get; }
		/// <summary>
		/// icon size in pixels
		/// </summary>
		public abstract int PreferredIconSizeLarge {
			get; }
		/// <summary>
		/// icon size in pixels
		/// </summary>
		public abstract int PreferredIconSizeHuge {
			get; }
		/// <summary>
		/// icon size in pixels
		/// </summary>
		public abstract int PreferredIconCtrlSize {
			get; }
		/// <summary>
		/// text size in points
		/// </summary>
		public abstract int PreferredTextSizeSmall {
			get; }
		public abstract int PreferredTextSize {
			get; }
		public abstract int PreferredTextSizeWebView {
			get; }
		/// <summary>
		/// text size in points
		/// </summary>
		public abstract int PreferredTextSizeLarge {
			get; }
		/// <summary>
		/// text size in points
		/// </summary>
		public abstract int PreferredTextSizeHuge {
			get; }
		public abstract int PreferredDashButtonSize {
			get; }

		public abstract string GetAppHomeFiles();

		public abstract string GetApplicationDir();
		public abstract string GetUpdateDir();
		public abstract string GetLogDir();
		public abstract string GetLogDirPattern();
		public abstract string GetDrawableDir();
		public abstract string GetHome();
		public abstract string GetExtSDDir();
		public abstract string GetRemovableSDDir();
		public abstract string GetUSB();
		public abstract string GetExtSDAppDir();
		public abstract string GetResidentWritableAppHome();
		public abstract string GetResidentWritableValralixHome();
		public abstract string GetRootDirectory();
		public abstract string GetDataDirectory();
		public abstract string GetDirectoryDownloads();
		public abstract string GetDirectoryScreenshots();
		public abstract string GetDirectoryPictures();

		public abstract string GetResourcesRootUri();
		public abstract string GetDatabaseDirectory();

		public virtual string GetAttachmentDir()
		{
			return String.Empty;
		}

		public virtual string GetAttachmentUrlWebView()
		{
			return String.Empty;
		}

		public virtual string GetCustomFontPath( String fontFileName )
		{
			return String.Empty;
		}

		public abstract string GetUpdatePackageExtension();

		public abstract string GetExtApkPath();

		public abstract string GetDirectoryInternal();

		public virtual string GetCompanyDir(string companyId="")
		{
			return String.Empty;
		}
		/// <summary>
		/// With an empty app home, Path.Combine yields just "Branding". A null home throws
		/// ArgumentNullException.
		/// </summary>
		public virtual string GetBrandingDir()
		{
			return Path.Combine( GetResidentWritableAppHome(), "Branding" );
		}

		public virtual void SetCurrentCompany( string companyId )
		{
		}
		public virtual bool IsXForm
		{
			get
			{
				return false;
			}
		}


		public abstract string GetArg( string key );
		public abstract void ClearArgs();
		public abstract void RestartApp( string key );


		public bool NightMode { get; set; }

		public virtual AppTheme AppTheme { get; set; }

		///abstraction from / or \
		public string FileSep { get; protected set; }

		public System.DateTime StartTime { get; private set; }
		public WkLogger Logger { get; protected set; }
		public virtual void RescanFile(string path)
		{
		}
		/// <summary>
		/// Alias of the client certificate in the key chain for https with client certificate;
		/// none at this level, the business environment takes it from its settings.
		/// </summary>
		public virtual string GetClientCertAlias()
		{
			return null;
		}

		/// <summary>
		/// Handlers run on the caller's thread. With no subscribers this does nothing.
		/// </summary>
		public virtual void OnAppThemeChanged( AppTheme theme )
		{
			if( AppThemeChanged != null)
			{
				AppThemeChanged(this, theme);
			}
		}
		/// <summary>
		/// Null or empty paths, and calls made before Instance exists, are ignored silently.
		/// </summary>
		public static void StaticRescanFile(string path)
		{
			if (String.IsNullOrEmpty(path))
			{
				return;
			}

			if (Instance == null)
			{
				return;
			}

			Instance.RescanFile(path);
		}
		/// <summary>
		/// Defaults set here can be changed by the subclass constructor. StartTime is local time at
		/// construction.
		/// </summary>
		public WkEnvironment()
		{
			StartTime = System.DateTime.Now;
			OS = OS_UNKNOWN;
			FileSep = "/";
		}

		protected bool CreateIfNotExists(string path)
		{
			return WkFileUtils.CreateDirectoryIfNotExist(path);
		}
		/// <summary>
		/// Throws a WkException rather than returning null when no Instance has been set.
		/// </summary>
		public static string GetEnvironmentVariable(string varname)
		{
			if (Instance == null)
			{
				throw new WkException(LNG.DE(CWKLNG.WKT_(73467)));
			}
			return Instance.GetEnvVar(varname);
		}

		protected abstract string GetEnvVar(string varname);

		/// <summary>
		/// Returns 0 when there is no external SD app dir, otherwise the copy result.
		/// forceOverwrite decides whether existing files in the application dir are replaced.
		/// </summary>
		public int CopyConfigFromExtSDCard(bool forceOverwrite)
		{
			if (String.IsNullOrEmpty(GetExtSDAppDir()))
			{
				return 0;
			}
			int r = -1;

			if (forceOverwrite)
			{
				r = WkFileUtils.CopyFiles(GetExtSDAppDir(), GetApplicationDir(), CWKLNG.NOWKT("*.*"), true);
			}
			else
			{
				r = WkFileUtils.CopyFilesNoOverwrite(GetExtSDAppDir(), GetApplicationDir(), "*.*", true);
			}

			return r;
		}

			/// <summary>
			/// With n &lt;= 0 the GC always runs. With n &gt; 0 it runs only when measured free
			/// memory is between 1 and 600000. For example, 500000 collects, while 700000 or 0 (not
			/// measurable) does not.
			/// </summary>
			public void Collect(int n)
			{
				if (n > 0)
				{
					long ramFree, ramTotal, ramUsed, ramMax;
					GetMemInfo(out ramFree, out ramTotal, out ramUsed, out ramMax);
					if (ramFree > 600000)
					{
						return;
					}
					if (ramFree <= 0) //nicht messbar
					{
						return;
					}
				}
				GC.Collect();
			}

		/// <summary>
		/// Loads "Valralix.RemotingAdapter.RemoteServiceHandler" + provider from assembly dll. For
		/// example, provider "Abc" with dll "X" gives "...RemoteServiceHandlerAbc,X". Any failure
		/// returns null.
		/// </summary>
		public Valralix.RemotingAdapter.IWkRemotingHandler GetRemotingHandler(string provider, string dll) {
			if (string.IsNullOrEmpty(provider)) {
				return null;
			}
			try {
				Type t = Type.GetType("Valralix.RemotingAdapter.RemoteServiceHandler" + provider + "," + dll, true);
				if (t == null) {
					Instance.Logger.error("ERROR Type.GetType fail RemoteServiceHandler" + provider);
					return null;
				}
				// GetMethod finds only public methods, and Invoke(null, null) needs Create to be
				// static and parameterless.
				MethodInfo m = t.GetMethod("Create");
				return (Valralix.RemotingAdapter.IWkRemotingHandler)m.Invoke(null, null);
			}
			catch (Exception) {
				return null;
			}
		}
		public abstract bool OrientationPortrait();
		public static readonly string CallingUri = "CallingUri";
		public string KOMM_CERT_ALIAS_SECTION = "Auth";
		public string KOMM_CERT_ALIAS_ENTRY = "ClientCertAlias";
		public string KOMM_INI_FILE = "INI_Kommunikation.txt";


	}


}
