/*
 * Supplies the Android implementation of the shared environment: device identification, screen
 * metrics with derived icon and text sizes, storage paths, preference-backed settings and launch
 * arguments. The constructor captures display metrics, creates the logger and registers the
 * instance as WkEnvironment.Instance, so it must run, with WkActivity.Instance available, before
 * code reads the global environment or its size properties. Icon and text sizes are computed
 * lazily from those metrics and the control scaling percent, then cached until
 * SetControlScalingInPercent clears them. Path getters build on GetHome, which derives the app
 * home from the activity's external files directory, and DeviceType adds model-specific storage
 * locations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Activity = Android.App.Activity;
using System.Net.NetworkInformation;

using Android.OS;
using Android.Util;
using Android.Content;
using Android.App;
using Android.Provider;
using Android.Runtime;
using Android.Content.Res;
using Android.Widget;
using Android.Views;

using Xamarin.Essentials;

using Java.IO;
using Java.Util;

using BusinessLogik;

using JalreRio;

using PriveVel.Droid;

namespace WkAndroidComponents
{
    public class WkEnvironmentAndroid : BusinessImplEnvironment
    {
#region DeviceType
        /// <summary>
        /// Model codes returned by DeviceType; DEVICE_UNDEF only marks the cache as unfilled and is
        /// never returned.
        /// </summary>
        public const int DEVICE_UNDEF = -1;
        public const int DEVICE_OTHER = 0;
        public const int DEVICE_TC55_a = 1;
        public const int DEVICE_A_317 = 2;
        public const int DEVICE_SMT211 = 3;
        public const int DEVICE_TC75 = 4;
        public const int DEVICE_TC8000 = 5;

        public const int DEVICE_ZenmeFenBridge = 6;
        public const int DEVICE_ZenmeFenPRO8275 = 7;

        public const int DEVICE_SMP585M = 8;

        public const int DEVICE_TC25 = 9;

        /// <summary>
        /// Process-wide cache of the detected model code, filled by the first DeviceType call.
        /// </summary>
        static int m_DeviceType = DEVICE_UNDEF;

        /// <summary>
        /// Maps the exact Build.Model string to one of the codes above. Matching is case-sensitive
        /// and whole-string, so "TC55" matches but "TC55CH" falls through to DEVICE_OTHER. Each
        /// branch stores its result, so only the first call compares strings.
        /// </summary>
        public static int DeviceType()
        {
            if (m_DeviceType != DEVICE_UNDEF)
            {
                return m_DeviceType;
            }


            if (DeviceModelName() == "TC25")
            {
                return m_DeviceType = DEVICE_TC25;
            }
            else
            if (DeviceModelName() == "TC55")
            {
                return m_DeviceType = DEVICE_TC55_a;
            }
            else
            if (DeviceModelName() == "TC75")
            {
                return m_DeviceType = DEVICE_TC75;
            }
            else
            if (DeviceModelName() == "TC8000")
            {
                return m_DeviceType = DEVICE_TC8000;
            }
            else
            if (DeviceModelName() == "A-317")
            {
				return m_DeviceType = DEVICE_A_317;
			}
            else
                if ( DeviceModelName() == "SM-T211")
            {
                return m_DeviceType = DEVICE_SMT211;
            }
            else
            if ( DeviceModelName() == "ZenmeFen Bridge")
            {
                return m_DeviceType = DEVICE_ZenmeFenBridge;
            }
            else
            if ( DeviceModelName() == "ZenmeFen PRO 8275")
            {
                return m_DeviceType = DEVICE_ZenmeFenPRO8275;
            }
            else
            if ( DeviceModelName() == "SM-P585M")
            {
                return m_DeviceType = DEVICE_SMP585M;
            }

            // Unknown models are cached as DEVICE_OTHER as well, so the lookup is not repeated for
            // them.
            return m_DeviceType = DEVICE_OTHER;
        }
#endregion

        /// <summary>
        /// Business implementation name from the constructor; used as a folder name under Valralix
        /// and as the package suffix in GetResourcesRootUri.
        /// </summary>
        private string m_BusinessImplName;

        public override bool IsXForm
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reports Java VM heap figures in bytes. Free and total describe the current heap,
        /// maxMemory is the limit it may grow to, and usedSize is total minus free, e.g. 64 MB
        /// total with 24 MB free gives 40 MB used.
        /// </summary>
        public override bool GetMemInfo( out long freeSize, out long totalSize, out long usedSize, out long maxMemory )
        {
            try
            {
                var runtime = Java.Lang.Runtime.GetRuntime();
                freeSize = runtime.FreeMemory();
                totalSize = runtime.TotalMemory();
                maxMemory = runtime.MaxMemory();
                usedSize = totalSize - freeSize;
            }
            catch
            {
                // If the runtime query throws, every output is -1 and the method returns false, so
                // callers can tell the figures are invalid.
                freeSize = -1;
                totalSize = -1;
                usedSize = -1;
                maxMemory = -1;
                return false;
            }

            return true;
        }

#region ScreenType
        /// <summary>
        /// Cached screen class for GetScreenType: 0 means not yet computed, 1 tablet, 2 anything
        /// else.
        /// </summary>
        private static int ScreenType = 0;

        /// <summary>
        /// Treats the device as a tablet when the configuration's smallest screen width is at least
        /// 600 dp. The field is read through Java reflection, and only on API level 13 or higher.
        /// </summary>
        public static bool IsTablet()
        {
            var context = WkActivity.Instance;

            try
            {
                if ((int)Build.VERSION.SdkInt >= 13)
                {
                    Android.Content.Res.Configuration config = WkActivity.Instance.Resources.Configuration;
                    Java.Lang.Class ConfigClass = config.Class;
                    Java.Lang.Reflect.Field SmallestScreenWidthDpField = ConfigClass.GetDeclaredField("smallestScreenWidthDp");

                    return SmallestScreenWidthDpField.GetInt(config) >= 600;
                }
            }
            catch (Exception exception)
            {
            }

            // Older API levels and any reflection failure end here, so a detection error
            // classifies the device as non-tablet.
            return false;
        }

        /// <summary>
        /// Computed once and cached; because IsTablet swallows failures, a failed check is cached
        /// as 2.
        /// </summary>
        public override int GetScreenType()
        {
            if (ScreenType != 0)
            {
                return ScreenType;
            }

            if (IsTablet())
            {
                return ScreenType = 1;
            }

            return ScreenType = 2;
        }
#endregion

        public static string DeviceModelName()
        {
            return Build.Model;
        }

        public override void RescanFile(string path)
        {
            // Null or empty paths are ignored; otherwise a SingleMediaScanner is created for the
            // path and not kept by this method.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            var mDummyObj = new SingleMediaScanner(WkActivity.Instance, path);
        }

        /// <summary>
        /// Empty until GetHome resolves it; from then on the stored value is returned.
        /// </summary>
        String HomeDir = "";

        /// <summary>
        /// Cache for GetResidentWritableAppHome, filled from GetHome on first use.
        /// </summary>
        String ResidentWritableSDHomeDir;

        /// <summary>
        /// Base icon size in pixels, cached in m_PreferredIconSize. The other icon sizes are
        /// multiples of it, each rounded down to an even number by the &amp; ~1 mask.
        /// </summary>
        public override int PreferredIconSize
        {
            get
            {
                if (m_PreferredIconSize > 0)
                {
                    return m_PreferredIconSize;
                }

                // Low-density screens get a fixed 54 pixels scaled by the control percent, e.g. 54
                // at 100 percent, and 81 masked to 80 at 150 percent.
                if ( Density <= 1.0f )
                {
                    return m_PreferredIconSize = (int)(54 * m_ControlScalingInPercent / 100.0) & (~1);
                }

                // The size grows with the screen's pixel diagonal, times a factor that shrinks as
                // the physical size grows. Example: 1080 x 1920 at 480 dpi gives size 1440, inchSq
                // 3 and scale 0.5 + 0.82 / 1.732 ≈ 0.973, so 1440 × 0.973 × 0.08 ≈ 112 at 100
                // percent.
                double inchSq = Math.Sqrt((double)(HeightPixels * WidthPixels)) / Dpi;
                double scale = 0.5 + 0.82 / Math.Sqrt(inchSq);
                double size = Math.Sqrt((double)(HeightPixels * WidthPixels));
                m_PreferredIconSize = ((int)(m_ControlScalingInPercent / 100.0 * size * scale * 0.08)) & (~1);
                return m_PreferredIconSize;
            }
        }

        /// <summary>
        /// Converts the pixel size to density-independent units for web content, e.g. 112 pixels at
        /// density 2 gives 56. A zero density falls back to the pixel value instead of dividing by
        /// zero.
        /// </summary>
        public override int PreferredIconSizeWebView
        {
            get
            {
                if (Density == 0)
                {
                    return PreferredIconSize;
                }
                else
                {
                    return (int)(PreferredIconSize / Density);
                }
            }
        }
        /// <summary>
        /// With a base of 112 the derived sizes are 56 small, 84 medium, 168 large, 280 huge, 134
        /// control (134.4 truncated) and 168 dash button.
        /// </summary>
        public override int PreferredIconSizeSmall
        {
            get
            {
                return ((int)(PreferredIconSize * 0.5)) & (~1);
            }
        }

        public override int PreferredIconSizeMedium
        {
            get
            {
                return ((int)(PreferredIconSize * 0.75)) & (~1);
            }
        }

        public override int PreferredIconSizeLarge
        {
            get
            {
                return ((int)(PreferredIconSize * 1.5)) & (~1);
            }
        }

        public override int PreferredIconSizeHuge
        {
            get
            {
                return ((int)(PreferredIconSize * 2.5)) & (~1);
            }
        }

        public override int PreferredIconCtrlSize
        {
            get
            {
                return ((int)(PreferredIconSize * 1.2)) & (~1);
            }
        }
        
        public override int PreferredDashButtonSize
        {
            get
            {
                return ((int)(PreferredIconSize * 1.5)) & (~1);
            }
        }

        /// <summary>
        /// Zero means not yet computed; SetControlScalingInPercent resets it to force
        /// recomputation.
        /// </summary>
        private int m_PreferredIconSize;

        /// <summary>
        /// Zero means not yet computed; filled by PreferredTextSize.
        /// </summary>
        private int m_PreferredTextSize;

        /// <summary>
        /// Percentage applied to the icon sizes and the low-density web text size; 100 means
        /// unscaled.
        /// </summary>
        private int m_ControlScalingInPercent = 100;

        /// <summary>
        /// Values outside 50 to 200 inclusive are ignored and leave the current scaling and caches
        /// unchanged. An accepted value clears both cached sizes, so the next getter call
        /// recomputes them with the new percent.
        /// </summary>
        public override void SetControlScalingInPercent(int percent)
        {
            if (percent < 50 || percent > 200)
            {
                return;
            }
            m_ControlScalingInPercent  = percent;
            m_PreferredTextSize = 0;
            m_PreferredIconSize = 0;
        }

        public override int PreferredTextSize
        {
            get
            {
                // The base text size is Xamarin.Forms' default Label font size plus 2, cached; the
                // control scaling percent does not apply to it.
                if (m_PreferredTextSize <= 0)
                {
                    m_PreferredTextSize = (int)Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Default, typeof(Xamarin.Forms.Label)) + 2;
                }
                return m_PreferredTextSize;
            }
        }

        public override int PreferredTextSizeWebView
        {
            get
            {
                    // Low-density screens use 20 scaled by the control percent and rounded to
                    // even; other screens use three quarters of the base text size, without even
                    // rounding.
                    if (Density <= 1.0f)
                    {
                        return ((int)(20 * m_ControlScalingInPercent / 100.0)) & (~1);
                    }
                return (int)(PreferredTextSize * 0.75);
            }
        }
        /// <summary>
        /// Derived text sizes are fractions of the base, rounded down to even. For example, a base
        /// of 16 gives 12 small, 19.2 → 18 large and 25.6 → 24 huge.
        /// </summary>
        public override int PreferredTextSizeSmall
        {
            get
            {
                return ((int)(0.75 * PreferredTextSize)) & (~1);
            }
        }
        public override int PreferredTextSizeLarge
        {
            get
            {
                return ((int)(1.2 * PreferredTextSize)) & (~1);
            }
        }

        public override int PreferredTextSizeHuge
        {
            get
            {
                return ((int)(1.6 * PreferredTextSize)) & (~1);
            }
        }

        public override String GetCustomFontPath(string fontFileName)
        {
            var fontPath = "file:///android_asset";
            if( string.IsNullOrEmpty(fontFileName) )
            {
                return fontPath;
            }

            return Path.Combine(fontPath, fontFileName);
        }

        public override String GetUpdatePackageExtension()
        {
            return ".apk";
        }

        /// <summary>
        /// Resolves the app home once, under a lock: the activity's external files directory with a
        /// trailing "/files" removed, so ".../Android/data/pkg/files" becomes
        /// ".../Android/data/pkg". If the lookup throws, "/data/data" is stored and returned
        /// instead.
        /// </summary>
        public override String GetHome()
        {
            lock (HomeDir)
            {
                if (!String.IsNullOrEmpty(HomeDir))
                {
                    return HomeDir;
                }

                try
                {
                    var appContext = WkActivity.Instance.GetExternalFilesDir("");
                    var homeDir = appContext.AbsolutePath;
                    if (homeDir.EndsWith("/files"))
                    {
                        homeDir = homeDir.Substring(0, homeDir.LastIndexOf("/files"));
                    }
                    HomeDir = homeDir;
                }
                catch
                {
                    HomeDir = "/data/data";
                }

                return HomeDir;
            }
        }

        public override String GetDirectoryScreenshots()
        {
            // Creates the Screenshots folder under the app home if it is missing, then returns its
            // path.
            var screenshotDir = Path.Combine(this.GetResidentWritableAppHome(), "Screenshots");
            JalreRio.WkFileUtils.CreateDirectoryIfNotExist(screenshotDir);
            return screenshotDir;
        }

        /// <summary>
        /// Probes candidate SD card paths in a fixed order and returns the first one that exists
        /// and is readable, or an empty string when none do. TC55 and A-317 devices also try
        /// /mnt/sdcard before the generic locations, followed by the removable volume and the
        /// mounts reported by CAndroidUtils.
        /// </summary>
        public override String GetExtSDDir()
        {
            var sdList = new List<string>();

            sdList.Add("/external");
            if (DeviceType() == DEVICE_TC55_a || DeviceType() == DEVICE_A_317)
            {
                sdList.Add("/mnt/sdcard");
            }
            sdList.Add("/storage/extSdCard");
            sdList.Add("/storage/sdcard1");
            sdList.Add(GetRemovableSDDir());
            sdList.AddRange(CAndroidUtils.GetExternalMounts());
            foreach (var sdDir in sdList)
            {
                if (JalreRio.WkFileUtils.ExistsDirectory(sdDir) && WkFileUtilsAndroid.CanRead(sdDir))
                {
                    return sdDir;
                }
            }

            return "";
        }

        /// <summary>
        /// On KitKat and later, GetExternalFilesDirs lists the app's directory on each storage
        /// volume with the primary one first, so index 1 is a secondary volume. Returns null below
        /// KitKat or when there is no second volume.
        /// </summary>
        public override String GetRemovableSDDir()
        {
            Java.IO.File[] roots = null;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                roots = WkActivity.Instance.GetExternalFilesDirs(null);
            }

            if ((roots != null) && (roots.Length > 1) && (roots[1] != null))
            {
                string retVal = roots[1].AbsolutePath;

                // The path is cut at "/Android/data" or "/Android/Data" to get the volume root,
                // e.g. "/storage/sdcard1/Android/data/pkg/files" becomes "/storage/sdcard1". If
                // neither segment appears, the full path is kept.
                string[] splitString = retVal.Split(new String[] { "/Android/data", "/Android/Data" }, StringSplitOptions.RemoveEmptyEntries);
                if ((splitString != null) && (splitString.Length > 1))
                {
                    retVal = splitString[0];
                }

                return retVal;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Only the fixed mount point /mnt/usbdisk2 is checked; returns an empty string when it
        /// does not exist.
        /// </summary>
        public override String GetUSB()
        {
            var usbDir = "/mnt/usbdisk2";
            if (JalreRio.WkFileUtils.ExistsDirectory(usbDir))
            {
                return usbDir;
            }

            return "";
        }

        /// <summary>
        /// Builds sd/Valralix/business-name/App on the card found by GetExtSDDir without creating
        /// it. Returns null rather than an empty string when no card is found.
        /// </summary>
        public override String GetExtSDAppDir()
        {
            var extSD = GetExtSDDir();
            if (string.IsNullOrEmpty(extSD))
            {
                return null;
            }

            extSD = extSD + FileSep + "Valralix" + FileSep + m_BusinessImplName + FileSep + "App";
            return extSD;
        }

        /// <summary>
        /// Same directory as GetHome, cached separately after the first call.
        /// </summary>
        public override String GetResidentWritableAppHome()
        {
            if (!string.IsNullOrEmpty(ResidentWritableSDHomeDir))
            {
                return ResidentWritableSDHomeDir;
            }

            ResidentWritableSDHomeDir = GetHome();
            return ResidentWritableSDHomeDir;
        }


        public override String GetResidentWritableValralixHome()
        {
            // The Valralix home is the parent folder of the app home.
            DirectoryInfo info = Directory.GetParent(GetResidentWritableAppHome());
            return info.FullName;
        }

        /// <summary>
        /// Checks writability by creating Valralix and then the business-name folder under path,
        /// then writing the current time into a test file there. Any failed directory creation or
        /// write returns false.
        /// </summary>
        bool IsBusinessDirWritable(string path)
        {
            path += "/Valralix";
            if (!WkFileUtils.CreateDirectoryIfNotExist(path))
            {
                return false;
            }

            path = path + FileSep + m_BusinessImplName;
            if (!WkFileUtils.CreateDirectoryIfNotExist(path))
            {
                return false;
            }
            string testFile = path + FileSep + m_BusinessImplName + ".txt";
            // An existing test file is first opened to all users with chmod through a runtime
            // process before it is overwritten. A chmod failure is ignored, and the write alone
            // decides the result.
            if (WkFileUtils.Exists(testFile))
            {
#pragma warning disable 0168
                try
                {
                    Java.Lang.Runtime.GetRuntime().Exec(new string[] { "chmod", "777", testFile });
                }
                catch
                {
                }
#pragma warning restore 0168
            }

            try
            {
                FileStream testout = new FileStream(testFile, FileMode.Create);
                TextOutputStreamWriter testWriter = new TextOutputStreamWriter(testout);
                testWriter.Write(DateTime.Now.ToString() ?? "");
                testWriter.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The root and data getters return absolute OS directories with a trailing separator. The
        /// downloads and pictures getters return only the standard folder name, such as "Download",
        /// plus a separator, not an absolute path.
        /// </summary>
        public override String GetRootDirectory()
        {
            return Android.OS.Environment.RootDirectory+FileSep;
        }
        public override String GetDataDirectory()
        {
            return Android.OS.Environment.DataDirectory + FileSep;
        }
        public override String GetDirectoryDownloads()
        {
            return Android.OS.Environment.DirectoryDownloads + FileSep;
        }
        public override String GetDirectoryPictures()
        {
            return Android.OS.Environment.DirectoryPictures + FileSep;
        }
        public override String GetResourcesRootUri()
        {
            // Resource URI whose authority is "Valralix." followed by the business implementation
            // name.
            return "android.resource://Valralix."+m_BusinessImplName;
        }

		/*****************************************/
		/* Setter and Getter                     */  
		/*****************************************/
        public override String GetBusinessImplName()
        {
				return m_BusinessImplName;
		}

		public override String GetDirectoryInternal()
		{
		    string test;

		    // TC55 and A-317 have fixed internal storage paths; other models use the primary
		    // external storage directory. The chosen path is returned only if it exists, otherwise
		    // null.
		    switch (DeviceType())
		    {
		        case DEVICE_TC55_a:
		            test = "/mnt/internal";
		            break;
		        case DEVICE_A_317:
		            test = "/data/internal_Storage";
		            break;
		        default:
		            test = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
		            break;
		    }

		    if (JalreRio.WkFileUtils.ExistsDirectory(test))
		    {
		        return test;
		    }

		    return null;
		}

        public override string GetCompanyDir(string companyId = "")
        {
            // Without an explicit id, the id that SetCurrentCompany saved under the "Current"
            // preference is used. If none was saved, the result is an empty string rather than the
            // branding directory.
            if (String.IsNullOrEmpty(companyId))
            {
                companyId = Preferences.Get("Current", String.Empty);
                if (String.IsNullOrEmpty(companyId))
                {
                    return String.Empty;
                }
            }
            return Path.Combine(GetBrandingDir(), companyId);
        }
        public override void SetCurrentCompany(string companyId)
        {
            Preferences.Set("Current", companyId);
        }

        protected override string GetEnvVar(string varname)
        {
            // A null name returns null instead of reaching the environment lookup, which would
            // throw on null.
            if (varname == null)
                return null;

            return System.Environment.GetEnvironmentVariable(varname);
        }

        public override string GetExtApkPath()
        {
            // Reads through the global instance, which the constructor sets to this object, and
            // yields app-home/Download/files.
            string externalPath = WkEnvironment.Instance.GetResidentWritableAppHome() + "/" + "Download";

            return Path.Combine(externalPath, "files");
        }


        /// <summary>
        /// Infers the display's natural orientation. Landscape now at rotation 0 or 180, or
        /// portrait now at rotation 90 or 270, means the unrotated display is landscape.
        /// </summary>
        public bool DeviceDefaultOrientationIsLandscape()
        {
            var configuration = WkActivity.Instance.Resources.Configuration;
            var displayRotation = WkActivity.Instance.WindowManager.DefaultDisplay.Rotation;
            if( ( ( displayRotation == SurfaceOrientation.Rotation0 || displayRotation == SurfaceOrientation.Rotation180 ) && configuration.Orientation == Android.Content.Res.Orientation.Landscape )
                || ( ( displayRotation == SurfaceOrientation.Rotation90 || displayRotation == SurfaceOrientation.Rotation270 ) && configuration.Orientation == Android.Content.Res.Orientation.Portrait ) )
            {
                return true;
            }
            return false;

        }

        public override bool OrientationPortrait()
        {
            // Reports the current configuration orientation, not the natural one; any orientation
            // other than portrait returns false.
            if (WkActivity.Instance.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                return true;
            }
            return false;
        }

        public override void RestartApp(string key)
        {
                WkActivity.Instance.OsAdapter.RestartUsingWkShell();
        }

        /// <summary>
        /// Null until first read, so the preference is loaded lazily.
        /// </summary>
        JalreRio.AppTheme? _appTheme;
        public override JalreRio.AppTheme AppTheme
        {
            get
            {
                // The theme is read from preferences on first access and defaults to System (follow the system setting).
                if ( _appTheme == null )
                {
                    _appTheme = (JalreRio.AppTheme)Xamarin.Essentials.Preferences.Get("AppThemeKey", (int)JalreRio.AppTheme.System );
                }
                return (JalreRio.AppTheme)_appTheme;
            }
            set
            {
                // Only a real change is persisted and raises OnAppThemeChanged; assigning the
                // current value does nothing.
                if ( _appTheme != value )
                {
                    _appTheme = value;
                    Xamarin.Essentials.Preferences.Set("AppThemeKey", (int)value);
                    OnAppThemeChanged(value);
                }
            }
        }


        public WkEnvironmentAndroid(String BussinessImplName)
        {
            // The business name and FileSep are set before the metrics and logger; the path
            // helpers in this class build on them.
            m_ControlScalingInPercent = 100;
            OS = OS_ANDROID;
            FileSep = Path.DirectorySeparatorChar.ToString() ?? "";
            m_BusinessImplName = BussinessImplName;

            try
            {
                DisplayMetrics metrics = new DisplayMetrics();
                WkActivity.Instance.WindowManager.DefaultDisplay.GetMetrics(metrics);

                Density = (metrics.Density);
                ScaledDensity = (metrics.ScaledDensity);
                Dpi = (int)(metrics.DensityDpi);
                Xdpi = (metrics.Xdpi);
                Ydpi = (metrics.Ydpi);
                // Width and height are stored in portrait order, with the shorter side as width,
                // so sizes do not depend on the orientation at construction. For example, 1920 x
                // 1080 landscape metrics are stored as width 1080 and height 1920.
                if (metrics.HeightPixels < metrics.WidthPixels)
                {
                    WidthPixels = metrics.HeightPixels;
                    HeightPixels = metrics.WidthPixels;
                }
                else
                {
                    HeightPixels = metrics.HeightPixels;
                    WidthPixels = metrics.WidthPixels;
                }

                var resources = new PriveVel.Resources.StaticResources();
                Object value;
                // An integer GlobalPadding resource is scaled by density and removed from both
                // sides of the width, e.g. padding 8 at density 2 subtracts 32 pixels. Any failure
                // in this block leaves the metrics at their prior values.
                if (resources.TryGetValue("GlobalPadding", out value) && value is int)
                {
                    int padding = (int)value;
                    WidthPixels -= (int)(2 * padding * Density);
                }

            }
            catch
            {
            }

            // A DEBUG.txt file in the application directory raises the logger's debug level from 1
            // to 3.
            int debugLevil = 1;
            if (WkFileUtils.Exists(GetApplicationDir() + "DEBUG.txt"))
            {
                debugLevil = 3;
            }
            Logger = new WkLoggerStd(GetLogDir(), typeof(MobileMain).ToString());
            JalreRio.WkEnvironment.StaticRescanFile(this.Logger.FileName);
            Logger.DebugLevel = debugLevil;

            // Registered last, so WkEnvironment.Instance points to this object only after its
            // metrics and logger are set.
            JalreRio.WkEnvironment.Instance = this;
        }


        Bundle m_Bundle;

        /// <summary>
        /// Logs every key with its string value, then keeps the bundle as the source for GetArg. A
        /// null bundle is logged and stored, which makes GetArg return null.
        /// </summary>
        public void SetBundle(Bundle bundle)
        {
            if( bundle == null)
            {
                Logger.log("AndroidEnvironment SetBundle: NULL");
            }
            else
            {
                Logger.log("AndroidEnvironment SetBundle: " + bundle.ToString());

                foreach (string key in bundle.KeySet())
                {
                        Logger.log(CWKLNG.BL + key + " = " + bundle.GetString(key));
                }
            }

            m_Bundle = bundle;
        }

        public override string GetArg(string key)
        {
            // Returns null when no bundle has been set; otherwise the string stored under key.
            if( m_Bundle == null)
            {
                return null;
            }

            return m_Bundle.GetString(key);
        }

		public override void ClearArgs()
		{
			// Empties the stored bundle in place, so later GetArg calls find no values while the
			// reference stays set.
			if (m_Bundle == null)
			{
				return;
			}

			m_Bundle.Clear();
		}
	}
}
