/*
 * Stands in for the platform environment that the navigation code reads. Every path query returns
 * one temporary folder made on construction, sizes and screen type are zero, and argument and
 * environment lookups return null. The logger writes to the console at WkLogger.MIN. Ensure
 * installs a single instance under a lock, so tests that run side by side share whichever
 * environment was installed first.
 */
using System;
using System.IO;
using JalreRio;

namespace NavigationTests
{
	/// <summary>The platform the navigation wrappers log through: every folder is one temporary folder.</summary>
	public class NavTestEnvironment : WkEnvironment
	{
		/// <summary>
		/// A new GUID per instance gives each run its own folder under the temp path.
		/// </summary>
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), "navtests-" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// Private, so only Ensure creates one. The constructor publishes itself through Instance
		/// as its last step, after the folder, logger and density are set.
		/// </summary>
		NavTestEnvironment()
		{
			Directory.CreateDirectory(m_Dir);
			Logger = new WkLoggerConsole { DebugLevel = WkLogger.MIN };
			// the phone's display density, read as WkEnvironmentAndroid reads it
			var metrics = new Android.Util.DisplayMetrics();
			// A new Activity's window manager fills the metrics from the default display, and
			// Density is taken from them.
			new Android.App.Activity().WindowManager.DefaultDisplay.GetMetrics(metrics);
			Density = metrics.Density;
			Instance = this;
		}

		/// <summary>Installs one unless another test already installed an environment.</summary>
		public static void Ensure()
		{
			// Locking on the type makes the null check and the creation one step, so two tests
			// calling Ensure at once cannot both construct an environment.
			lock (typeof(NavTestEnvironment))
				if (Instance == null)
					new NavTestEnvironment();
		}

		public override int GetScreenType() => 0;
		/// <summary>
		/// Returns false with every size zero, reporting memory information as unavailable.
		/// </summary>
		public override bool GetMemInfo(out long freeSize, out long totalSize, out long usedSize, out long maxMemory) { freeSize = totalSize = usedSize = maxMemory = 0; return false; }
		public override void SetControlScalingInPercent(int percent) { }
		public override int PreferredIconSize => 0;
		public override int PreferredIconSizeWebView => 0;
		public override int PreferredIconSizeSmall => 0;
		public override int PreferredIconSizeMedium => 0;
		public override int PreferredIconSizeLarge => 0;
		public override int PreferredIconSizeHuge => 0;
		public override int PreferredIconCtrlSize => 0;
		public override int PreferredTextSizeSmall => 0;
		public override int PreferredTextSize => 0;
		public override int PreferredTextSizeWebView => 0;
		public override int PreferredTextSizeLarge => 0;
		public override int PreferredTextSizeHuge => 0;
		public override int PreferredDashButtonSize => 0;
		public override string GetAppHomeFiles() => m_Dir;
		public override string GetApplicationDir() => m_Dir;
		public override string GetUpdateDir() => m_Dir;
		public override string GetLogDir() => m_Dir;
		public override string GetLogDirPattern() => m_Dir;
		public override string GetDrawableDir() => m_Dir;
		public override string GetHome() => m_Dir;
		public override string GetExtSDDir() => m_Dir;
		public override string GetRemovableSDDir() => m_Dir;
		public override string GetUSB() => m_Dir;
		public override string GetExtSDAppDir() => m_Dir;
		public override string GetResidentWritableAppHome() => m_Dir;
		public override string GetResidentWritableValralixHome() => m_Dir;
		public override string GetRootDirectory() => m_Dir;
		public override string GetDataDirectory() => m_Dir;
		public override string GetDirectoryDownloads() => m_Dir;
		public override string GetDirectoryScreenshots() => m_Dir;
		public override string GetDirectoryPictures() => m_Dir;
		public override string GetResourcesRootUri() => m_Dir;
		public override string GetDatabaseDirectory() => m_Dir;
		/// <summary>
		/// The update package extension is also the folder path, so callers get a non-null string
		/// here too.
		/// </summary>
		public override string GetUpdatePackageExtension() => m_Dir;
		public override string GetExtApkPath() => m_Dir;
		public override string GetDirectoryInternal() => m_Dir;
		public override string GetArg( string key ) => null;
		public override void ClearArgs() { }
		public override void RestartApp( string key ) { }
		protected override string GetEnvVar(string varname) => null;
		public override bool OrientationPortrait() => false;
	}
}
