/*
 * Hosts the Xamarin.Forms app as the Android launcher activity and connects the platform to the
 * business module. OnCreate sets up Forms and the plugin libraries and installs crash hooks that
 * write a fatal report. It then builds the environment, OS adapter, database factory and business
 * module, logs a long device and runtime inventory, and passes those objects to the Forms App
 * through LoadApplication. The lifecycle overrides forward resume and restart to the business
 * module, register a barcode receiver in OnPostResume and unregister it in OnPause, and enable NFC
 * foreground dispatch so tags and incoming links arrive through OnNewIntent. Permission results go
 * to per-permission handlers and activity results go to the OS adapter, while the static Instance
 * gives other code a way to reach the activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Media;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Collections;
using PriveVel.Droid.DbConnection;
using WkAndroidComponents;
using Android.Provider;
using JalreRio;

using Interfaces;

namespace PriveVel.Droid
{
    /// <summary>
    /// This is the launcher activity with the splash theme. Because orientation and screen-size
    /// changes are declared as handled, rotating the device does not recreate the activity or rerun
    /// OnCreate. SingleTop lets a running instance at the top receive new intents in OnNewIntent,
    /// and the VIEW filter for the custom scheme lets browsable links start or reach the app.
    /// </summary>
    [Activity(Label = "PraBord", Theme = "@style/ValralixTheme.Splash", MainLauncher = true,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.AdjustResize, LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "prabord")]

    public class WkActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        #region ---------------- Attribut ------------------------

        // OnCreate sets this to the most recently created activity, and it stays null until the
        // first OnCreate. PerformExceptionStop and OnDestroy reach the activity through it.
        public static WkActivity Instance { get; private set; } 

        // Maps a permission name to one EventHandler. Registering again for the same permission
        // replaces the old handler, and OnRequestPermissionsResult removes the entry before
        // invoking it, so each registration fires at most once.
        private readonly System.Collections.Hashtable m_PermissEventHandlerContainer = new System.Collections.Hashtable();

        //Receive DataWedge Info
        private DataWedgeBroadcastReceiver DataWedgeBroadcastReceiver = new DataWedgeBroadcastReceiver();

        // OnPostResume registers this receiver when the OS adapter's IsZebraDataWedgeAvailable
        // returns false. OnPause and OnDestroy unregister it together with the other scanner
        // receiver.
        private M3BroadcastReceiver M3BroadcastReceiver = new M3BroadcastReceiver();

        // The database factory, business module and OS adapter are public and are created in
        // OnCreate, then passed together to the Forms App. They are null before OnCreate runs.
        public WkDbInterface.IWkDbConnectionFactory DbAdapter;
        public IStartableModule m_BusinessImplementierung;
        // SetStatusKeepAwakeAndroid creates this on its first call and reuses it after that.
        private PowerManager.WakeLock m_WakeLock;
        // Holds the last value passed to SetStatusKeepAwakeAndroid. OnResume re-acquires the wake
        // lock while this is true.
        private bool m_KeepAwake;
        // OnResume returns at once while this is still null.
        public IWkOs OsAdapter;
        // The per-activity environment whose logger receives all diagnostics. It is null before
        // OnCreate, so most methods check it first.
        private JalreRio.WkEnvironment wkenvironment;

        // A public constant that nothing in this class reads.
        public const string FileProviderAuthority = "com.valralix.prabord.fileprovider";

        // The handler installed by SetNfcHandler. OnNewIntent gives it tag intents. It is null
        // until a handler is set and again after ResetServiceNFC.
        private IWkAndroidIntentHandler m_ServiceNFC;
        // Filled in OnCreate, and null on devices without NFC. In that case OnResume skips
        // foreground dispatch and SetNfcHandler returns a message.
        private Android.Nfc.NfcAdapter m_NfcAdapter;
        #endregion


        #region ---------------- Methodenimplementierungen ----------------

        // Activity is created
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Start time for the TimeRequiredForStartup log entry. It is reset further down to
            // time the scanner check and LoadApplication separately.
            var startMillis = WkUtil.CurrentTimeMillis();
            // Replaces the splash theme from the Activity attribute before base.OnCreate builds
            // the views.
            SetTheme(Resource.Style.MaterialTheme);

            // The activity is published to the plugin and to the static Instance before any
            // library init below could look it up.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
            Instance = this;

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.FormsMaterial.Init(this, savedInstanceState);
            // The tab and toolbar layouts are static fields of the Forms activity, so they are set
            // before base.OnCreate.
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

            m_NfcAdapter = Android.Nfc.NfcAdapter.GetDefaultAdapter(this);

            Acr.UserDialogs.UserDialogs.Init(this);
            // Replaces the default dialog instance created by Init with a custom one whose factory
            // always returns this activity.
            Acr.UserDialogs.UserDialogs.Instance = new Utils.CustomUserDialog(() =>
            {
                return this;
            });

            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            // Only references the type; the variable is never read.
            var ignore = typeof(FFImageLoading.Svg.Forms.SvgCachedImage);

            // base.OnCreate runs after the static Forms settings above and before Forms.Init.
            base.OnCreate(savedInstanceState);

            // Both crash hooks build the same report: the module name (or UNKNOWN if the business
            // module does not exist yet), the hook's name, the local time and the exception text.
            // They pass it to PerformExceptionStop.
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) =>
            {
                string strName = CWKLNG.NOWKT("UNKNOWN");
                if (m_BusinessImplementierung is not null)
                    strName = m_BusinessImplementierung.ModuleName;
                string strTmp = strName + CWKLNG.NOWKT(" \nUnhandledExceptionRaiser \n") + DateTime.Now.ToString() + CWKLNG.CRLF + args.Exception.ToString();
                PerformExceptionStop(strName, strTmp);
            };

            // This second hook covers exceptions that reach the AppDomain. ExceptionObject is
            // typed as object, so ToString supplies its text.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                string strName = CWKLNG.NOWKT("UNKNOWN");
                if (m_BusinessImplementierung is not null)
                    strName = m_BusinessImplementierung.ModuleName;
                string strTmp = strName + CWKLNG.NOWKT(" \nUnhandledException \n") + DateTime.Now.ToString() + CWKLNG.CRLF + args.ExceptionObject.ToString();
                PerformExceptionStop(strName, strTmp);
            };

            Plugin.InputKit.Platforms.Droid.Config.Init(this, savedInstanceState);
            Rg.Plugins.Popup.Popup.Init(this);

            // Forms.Init runs after the popup and input-kit setup and before InitXFormsExtension
            // registers into the Forms registrar.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            // The barcode scanner library is initialized with the Application object.
            ZXing.Mobile.MobileBarcodeScanner.Initialize(Application);

            FFImageLoading.Forms.Platform.CachedImageRenderer.InitImageViewHandler();

            InitXFormsExtension();

            //##################
            //Umgebung ermitteln
            wkenvironment = new WkAndroidComponents.WkEnvironmentAndroid("Prabord");
            // A link that started the app is read at the module's start under CallingUri.
            if (Intent?.Data is not null)
            {
                Bundle args = new Bundle();
                args.PutString(WkEnvironment.CallingUri, Intent.DataString);
                ((WkAndroidComponents.WkEnvironmentAndroid)wkenvironment).SetBundle(args);
            }

            // Created before LoadApplication, which receives it. OnResume and OnActivityResult
            // depend on it being non-null.
            OsAdapter = new AndroidOsAdapter();
            // OnDestroy unregisters these two receivers: battery state for the dashboard, Bluetooth devices coming and going.
            RegisterReceiver(PowerConnectionReceiver.Instance, new IntentFilter(Intent.ActionBatteryChanged));
            // One filter carries both the connect and the disconnect action, so a single receiver
            // gets both events.
            var btFilter = new IntentFilter(Android.Bluetooth.BluetoothDevice.ActionAclConnected);
            btFilter.AddAction(Android.Bluetooth.BluetoothDevice.ActionAclDisconnected);
            RegisterReceiver(BTReceiver.Instance, btFilter);
            //##################


            //######################
            //Datenbankverbindung Factory herstellen
            DbAdapter = new CWkDbConnectionFactoryAndroid();
            //#####################


            m_BusinessImplementierung = new BusinessLogik.MobileMain();


            //#################################################
            //Logging in der Geraeteumgebung herbeifuehren
            wkenvironment.Logger.log(CWKLNG.NOWKT("Android Main.OnCreate"));

            // The package version comes from the PackageManager and is logged together with the
            // module name.
            wkenvironment.Logger.log(CWKLNG.NOWKT("Businessimpl-Version  : ") + PackageManager.GetPackageInfo(PackageName, 0).VersionName + " " + m_BusinessImplementierung.ModuleName);
            wkenvironment.Logger.log(CWKLNG.NOWKT("Serial-No.  : ") + Android.OS.Build.Serial);
            wkenvironment.Logger.log(CWKLNG.NOWKT("Lib-Version: ") + JalreRio.WkVersion.GetVersion());
            wkenvironment.Logger.log(CWKLNG.NOWKT("Home       : ") + wkenvironment.GetHome());
            wkenvironment.Logger.log(CWKLNG.NOWKT("ResidentWritableAppHome: ") + wkenvironment.GetResidentWritableAppHome());
            wkenvironment.Logger.log(CWKLNG.NOWKT("ExtSDDir: ") + wkenvironment.GetExtSDDir());
            wkenvironment.Logger.log(CWKLNG.NOWKT("ExtSDAppDir: ") + wkenvironment.GetExtSDAppDir());
            wkenvironment.Logger.log(CWKLNG.NOWKT("RemovableSDDir: ") + wkenvironment.GetRemovableSDDir());

            // Each external mount gets its own line, numbered from zero: ExtMount0, ExtMount1 and
            // so on.
            string[] exMounts = CAndroidUtils.GetExternalMounts();
            for (int i = 0; i < exMounts.Length; i++)
            {
                wkenvironment.Logger.log(CWKLNG.NOWKT("ExtMount") + i + CWKLNG.NOWKT(": ") + exMounts[i]);
            }


            string strFile;
            // strFile is a scratch string reused for every entry below. It starts as unknown so
            // that a failed read still logs a value.
            strFile = CWKLNG.NOWKT("unknown");
            try
            {
                // Reads only the first line of /proc/version through a 256-character buffer. Any
                // failure is swallowed and the default text stays.
                Java.IO.File procVersionFile = new Java.IO.File(CWKLNG.NOWKT("/proc/version"));
                Java.IO.Reader r = new Java.IO.FileReader(procVersionFile);
                Java.IO.BufferedReader br = new Java.IO.BufferedReader(r, 256);
                try
                {
                    strFile = br.ReadLine();
                }
                finally
                {
                    br.Close();
                }
            }
            catch { }

            // Splits the kernel line after its last closing parenthesis. For "Linux version 4.9
            // (b@h) (gcc 4.9) #1 SMP", part 1 ends at "(gcc 4.9)" and part 2 is " #1 SMP". A line
            // with no ')', such as the default unknown, is logged whole.
            int endIndex = strFile.LastIndexOf(')');
            if (endIndex < 0)
                wkenvironment.Logger.log(CWKLNG.NOWKT("Proc Version: ") + strFile);
            else
            {
                wkenvironment.Logger.log(CWKLNG.NOWKT("Proc Version (1): ") + strFile.Substring(0, endIndex + 1));
                wkenvironment.Logger.log(CWKLNG.NOWKT("Proc Version (2): ") + JalreRio.StringUtils.Substring(strFile, endIndex + 1));
            }

            try
            {
                // Starts with the codename and SDK string, each followed by CWKLNG.BL. The switch
                // then appends a release label.
                strFile = Android.OS.Build.VERSION.Codename + CWKLNG.BL + Android.OS.Build.VERSION.Sdk + CWKLNG.BL;

                // Matches on the numeric SDK level. Any level without a case, including every
                // level above R, falls to default, which overwrites the whole string and so drops
                // the codename and SDK prefix.
                switch (Android.OS.Build.VERSION.SdkInt)
                {
                    case Android.OS.BuildVersionCodes.R:
                        strFile += CWKLNG.NOWKT("Android\t11    API level 30");
                        break;

                    case Android.OS.BuildVersionCodes.Q:
                        strFile += CWKLNG.NOWKT("Android \t10    API level 29");
                        break;

                    case Android.OS.BuildVersionCodes.P:
                        strFile += CWKLNG.NOWKT("Pie \t9 \tAPI   level 28");
                        break;

                    case Android.OS.BuildVersionCodes.OMr1:
                        strFile += CWKLNG.NOWKT("Oreo \t8.1 \tAPI level 27");
                        break;

                    case Android.OS.BuildVersionCodes.O:
                        strFile += CWKLNG.NOWKT("Oreo \t8.0 \tAPI level 26");
                        break;

                    case Android.OS.BuildVersionCodes.NMr1:
                        strFile += CWKLNG.NOWKT("Nougat \t7.1 \tAPI level 25");
                        break;

                    case Android.OS.BuildVersionCodes.N:
                        strFile += CWKLNG.NOWKT("Nougat \t7.0 \tAPI level 24");
                        break;

                    case Android.OS.BuildVersionCodes.M:
                        strFile += CWKLNG.NOWKT("Marshmallow \t6.0 \tAPI level 23");
                        break;

                    case Android.OS.BuildVersionCodes.LollipopMr1:
                        strFile += CWKLNG.NOWKT("Lollipop \t5.1 \tAPI level 22");
                        break;

                    case Android.OS.BuildVersionCodes.Lollipop:
                        strFile += CWKLNG.NOWKT("Lollipop \t5.0 \tAPI level 21");
                        break;

                    case Android.OS.BuildVersionCodes.Kitkat:
                        strFile += CWKLNG.NOWKT("KitKat \t4.4 - 4.4.4 \tAPI level 19");
                        break;

                    case Android.OS.BuildVersionCodes.JellyBeanMr2:
                        strFile += CWKLNG.NOWKT("Jelly Bean \t4.3.x \tAPI level 18");
                        break;

                    case Android.OS.BuildVersionCodes.JellyBeanMr1:
                        strFile += CWKLNG.NOWKT("Jelly Bean \t4.2.x \tAPI level 17");
                        break;

                    case Android.OS.BuildVersionCodes.JellyBean:
                        strFile += CWKLNG.NOWKT("Jelly Bean \t4.1.x \tAPI level 16");
                        break;

                    case Android.OS.BuildVersionCodes.IceCreamSandwichMr1:
                        strFile += CWKLNG.NOWKT("Ice Cream Sandwich \t4.0.3 - 4.0.4 \tAPI level 15, NDK 8");
                        break;

                    case Android.OS.BuildVersionCodes.IceCreamSandwich:
                        strFile += CWKLNG.NOWKT("Ice Cream Sandwich \t4.0.1 - 4.0.2 \tAPI level 14, NDK 7");
                        break;

                    case Android.OS.BuildVersionCodes.HoneycombMr2:
                        strFile += CWKLNG.NOWKT("Honeycomb \t3.2.x \tAPI level 13");
                        break;

                    case Android.OS.BuildVersionCodes.HoneycombMr1:
                        strFile += CWKLNG.NOWKT("Honeycomb \t3.1 \tAPI level 12, NDK 6");
                        break;

                    case Android.OS.BuildVersionCodes.Honeycomb:
                        strFile += CWKLNG.NOWKT("Honeycomb \t3.0 \tAPI level 11");
                        break;

                    case Android.OS.BuildVersionCodes.GingerbreadMr1:
                        strFile += CWKLNG.NOWKT("Gingerbread \t2.3.3 - 2.3.7 \tAPI level 10");
                        break;

                    case Android.OS.BuildVersionCodes.Gingerbread:
                        strFile += CWKLNG.NOWKT("Gingerbread \t2.3 - 2.3.2 \tAPI level 9, NDK 5");
                        break;

                    case Android.OS.BuildVersionCodes.Froyo:
                        strFile += CWKLNG.NOWKT("Froyo \t2.2.x \tAPI level 8, NDK 4");
                        break;

                    case Android.OS.BuildVersionCodes.EclairMr1:
                        strFile += CWKLNG.NOWKT("Eclair \t2.1 \tAPI level 7, NDK 3");
                        break;

                    case Android.OS.BuildVersionCodes.Eclair01:
                        strFile += CWKLNG.NOWKT("Eclair \t2.0.1 \tAPI level 6");
                        break;

                    case Android.OS.BuildVersionCodes.Eclair:
                        strFile += CWKLNG.NOWKT("Eclair \t2.0 \tAPI level 5");
                        break;

                    case Android.OS.BuildVersionCodes.Donut:
                        strFile += CWKLNG.NOWKT("Donut \t1.6 \tAPI level 4, NDK 2");
                        break;

                    case Android.OS.BuildVersionCodes.Cupcake:
                        strFile += CWKLNG.NOWKT("Cupcake \t1.5 \tAPI level 3, NDK 1");
                        break;
                    default:
                        strFile = CWKLNG.NOWKT("unknown: ") + Android.OS.Build.VERSION.Sdk;
                        break;
                }
            }
            catch { strFile = CWKLNG.NOWKT("---"); }
            // Holds the release label, the default text, or --- if reading the build fields threw.
            wkenvironment.Logger.log(CWKLNG.NOWKT("AndroidVersionNumber: ") + strFile);

            wkenvironment.Logger.log(CWKLNG.NOWKT("Environment: "));
            // Logs every environment variable as key=value on its own line, indented by four
            // spaces.
            foreach (object env in System.Environment.GetEnvironmentVariables().Keys)
            {
                wkenvironment.Logger.log(CWKLNG.NOWKT("    ") + env + "=" + System.Environment.GetEnvironmentVariables()[env]);
            }

            strFile = System.Environment.CommandLine;
            wkenvironment.Logger.log(CWKLNG.NOWKT("CommandLine: ") + strFile);

            strFile = System.Environment.CurrentDirectory;
            wkenvironment.Logger.log(CWKLNG.NOWKT("CurrentDirectory: ") + strFile);

            strFile = wkenvironment.GetRootDirectory();
            wkenvironment.Logger.log(CWKLNG.NOWKT("GetRootDirectory: ") + strFile);

            strFile = wkenvironment.GetDataDirectory();
            wkenvironment.Logger.log(CWKLNG.NOWKT("GetDataDirectory: ") + strFile);

            strFile = wkenvironment.GetDirectoryDownloads();
            wkenvironment.Logger.log(CWKLNG.NOWKT("GetDirectoryDownloads: ") + strFile);

            strFile = wkenvironment.GetDirectoryScreenshots();
            wkenvironment.Logger.log(CWKLNG.NOWKT("GetDirectoryScreenshots: ") + strFile);

            strFile = wkenvironment.GetDirectoryPictures();
            wkenvironment.Logger.log(CWKLNG.NOWKT("GetDirectoryPictures: ") + strFile);

            strFile = wkenvironment.GetDatabaseDirectory();
            wkenvironment.Logger.log(CWKLNG.NOWKT("GetDatabaseDirectory: ") + strFile);


            strFile = wkenvironment.GetLogDir();
            wkenvironment.Logger.log(CWKLNG.NOWKT("GetLogDir: ") + strFile);

            strFile = System.Environment.MachineName;
            wkenvironment.Logger.log(CWKLNG.NOWKT("MachineName: ") + strFile);

            strFile = System.Environment.Version.ToString();
            wkenvironment.Logger.log(CWKLNG.NOWKT("Version: ") + strFile);

            strFile = WkEnvironmentAndroid.DeviceModelName();
            wkenvironment.Logger.log(CWKLNG.NOWKT("Model: ") + strFile);

            strFile = WkEnvironmentAndroid.DeviceType().ToString();
            wkenvironment.Logger.log(CWKLNG.NOWKT("Device-Type: ") + strFile);

            strFile = WkEnvironmentAndroid.IsTablet().ToString();
            wkenvironment.Logger.log(CWKLNG.NOWKT("Tablet: ") + strFile);


            // Reads the named variables one at a time. A variable that is not set returns null,
            // which concatenates as an empty value.
            strFile = System.Environment.GetEnvironmentVariable(CWKLNG.NOWKT("HOME"));
            wkenvironment.Logger.log(CWKLNG.NOWKT("ENV-HOME: ") + strFile);

            strFile = System.Environment.GetEnvironmentVariable(CWKLNG.NOWKT("LANG"));
            wkenvironment.Logger.log(CWKLNG.NOWKT("ENV-LANG: ") + strFile);

            strFile = System.Environment.GetEnvironmentVariable(CWKLNG.NOWKT("LOGNAME"));
            wkenvironment.Logger.log(CWKLNG.NOWKT("ENV-LOGNAME: ") + strFile);

            strFile = System.Environment.GetEnvironmentVariable(CWKLNG.NOWKT("MACHTYPE"));
            wkenvironment.Logger.log(CWKLNG.NOWKT("ENV-MACHTYPE: ") + strFile);

            strFile = System.Environment.GetEnvironmentVariable(CWKLNG.NOWKT("BASH_VERSION"));
            wkenvironment.Logger.log(CWKLNG.NOWKT("ENV-BASH_VERSION: ") + strFile);

            strFile = System.Environment.GetEnvironmentVariable(CWKLNG.NOWKT("EXTERNAL_STORAGE"));
            wkenvironment.Logger.log(CWKLNG.NOWKT("ENV-EXTERNAL_STORAGE: ") + strFile);

            strFile = System.Environment.GetEnvironmentVariable(CWKLNG.NOWKT("EXTERNAL_SDCARD_STORAGE"));
            wkenvironment.Logger.log(CWKLNG.NOWKT("ENV-EXTERNAL_SDCARD_STORAGE: ") + strFile);

            strFile = System.Environment.GetEnvironmentVariable(CWKLNG.NOWKT("PATH"));
            wkenvironment.Logger.log(CWKLNG.NOWKT("ENV-PATH: ") + strFile);

            wkenvironment.Logger.log(CWKLNG.NOWKT("CanonicalPath: ") + FilesDir.CanonicalPath);

            // The CPU detail list is joined with ';' into one log line, and the memory detail
            // further down is joined the same way.
            wkenvironment.Logger.log(CWKLNG.NOWKT("CPUInfo: ") + JalreRio.WkUtil.ToString(CAndroidUtils.CPUInfo(), CWKLNG.NOWKT(";")));


            wkenvironment.Logger.log(CWKLNG.NOWKT("MemInfo ") + GetMemoryInfo());

            long freeSize;
            long totalSize;
            long usedSize;
            long maxMemory;

            // The runtime memory figures come back through out parameters and are logged divided
            // by 1024, so 2097152 is logged as 2048.
            wkenvironment.GetMemInfo(out freeSize, out totalSize, out usedSize, out maxMemory);
            wkenvironment.Logger.log(CWKLNG.NOWKT("MemRT/kB ") +
                CWKLNG.NOWKT("freeSize: ") + (freeSize / 1024L).ToString() +
                CWKLNG.NOWKT("  totalSize: ") + (totalSize / 1024L).ToString() +
                CWKLNG.NOWKT("  usedSize: ") + (usedSize / 1024L).ToString() +
                CWKLNG.NOWKT("  maxMemory: ") + (maxMemory / 1024L).ToString());
            wkenvironment.Logger.log(CWKLNG.NOWKT("MemDetail: ") + JalreRio.WkUtil.ToString(CAndroidUtils.MemInfo(), CWKLNG.NOWKT(";")));

            strFile = System.Environment.GetEnvironmentVariable(CWKLNG.NOWKT("OSTYPE"));
            wkenvironment.Logger.log(CWKLNG.NOWKT("ENV-OSTYPE: ") + strFile);


            // The display metrics are read from the shared WkEnvironment.Instance instead of the
            // local field.
            wkenvironment.Logger.log(CWKLNG.NOWKT("WidthPixels: ") + JalreRio.WkEnvironment.Instance.WidthPixels);
            wkenvironment.Logger.log(CWKLNG.NOWKT("HeightPixels: ") + JalreRio.WkEnvironment.Instance.HeightPixels);
            wkenvironment.Logger.log(CWKLNG.NOWKT("ScaledDensity: ") + JalreRio.WkEnvironment.Instance.ScaledDensity);
            wkenvironment.Logger.log(CWKLNG.NOWKT("Density: ") + JalreRio.WkEnvironment.Instance.Density);
            wkenvironment.Logger.log(CWKLNG.NOWKT("Dpi: ") + JalreRio.WkEnvironment.Instance.Dpi);
            wkenvironment.Logger.log(CWKLNG.NOWKT("XDpi: ") + JalreRio.WkEnvironment.Instance.Xdpi);
            wkenvironment.Logger.log(CWKLNG.NOWKT("YDpi: ") + JalreRio.WkEnvironment.Instance.Ydpi);
            wkenvironment.Logger.log(CWKLNG.NOWKT("Text-Size: ") + JalreRio.WkEnvironment.Instance.PreferredTextSize);
            wkenvironment.Logger.log(CWKLNG.NOWKT("Icon-Size: ") + JalreRio.WkEnvironment.Instance.PreferredIconSize);
            wkenvironment.Logger.log(CWKLNG.NOWKT("Ctrl-Icon-Size: ") + JalreRio.WkEnvironment.Instance.PreferredIconCtrlSize);


            wkenvironment.Logger.log(CWKLNG.NOWKT("****************** App-Processes ******************"));
            // The ActivityManager is used twice. Its list of running app processes can be null, in
            // which case it is skipped. Running services are requested with int.MaxValue as the
            // upper bound.
            var am = (ActivityManager)GetSystemService(ActivityService);
            var appProcesses = am.RunningAppProcesses;
            if (appProcesses is not null)
            {
                foreach (ActivityManager.RunningAppProcessInfo pid in appProcesses)
                {
                    wkenvironment.Logger.log(CWKLNG.NOWKT("  User: ") + pid.Uid + CWKLNG.BL + pid.ProcessName);
                }
            }

            wkenvironment.Logger.log(CWKLNG.NOWKT("******************** Services *********************"));
            foreach (ActivityManager.RunningServiceInfo lService in am.GetRunningServices(int.MaxValue))
            {
                // This line logs through WkEnvironment.Instance instead of the local field.
                JalreRio.WkEnvironment.Instance.Logger.log("  " + lService.Service.ClassName);
            }
            wkenvironment.Logger.log(CWKLNG.NOWKT("***************************************************"));
            // The inventory is flushed before the startup time is logged.
            wkenvironment.Logger.Flush();


            // Milliseconds since startMillis, which covers the library init and the whole
            // inventory.
            wkenvironment.Logger.log(CWKLNG.NOWKT("TimeRequiredForStartup: ") + (JalreRio.WkUtil.CurrentTimeMillis() - startMillis));
            wkenvironment.Logger.Flush();

            //###################################
            //wenn verfügbar, um Version nachfragen und dann Profil aktivieren
            startMillis = JalreRio.WkUtil.CurrentTimeMillis();
            // The version check runs only when the receiver class reports availability, and
            // OsAdapter?. skips it if the adapter is null. Both callbacks only log success or
            // failure.
            if (DataWedgeBroadcastReceiver.IsMotorolaDataWedgeAvailable())
                OsAdapter?.CheckScannerVersion((s1, r1) =>
                {
                    wkenvironment.Logger.log(CWKLNG.NOWKT("DataWedge: Scanner Version-Info Received ") + DataWedgeBroadcastReceiver.DataWedgeVersion);
                }, (s2, r2) =>
                {
                    wkenvironment.Logger.log(CWKLNG.NOWKT("DataWedge: Scanner Error no Version-Info"));
                });
            //###################################

            LoadApplication(new App(m_BusinessImplementierung, OsAdapter, DbAdapter));


            // Measures only the scanner check and LoadApplication, because startMillis was reset
            // just before them.
            wkenvironment.Logger.log(CWKLNG.NOWKT("StartupTime LoadApplication: ") + (JalreRio.WkUtil.CurrentTimeMillis() - startMillis));
            wkenvironment.Logger.Flush();
        }

        // Records a crash report in two places. First it writes the time and report to a dump
        // file, ignoring any error. Then it writes the report to the logger as FATAL and flushes
        // and closes it. This activity's own environment is tried first and the method returns
        // after using it. Only when that environment or its logger is null does it fall back to
        // the environment of Instance.
        private void PerformExceptionStop(string Name, string strTmp)
        {
            try
            {
                // The second argument false opens the file for overwrite, so each crash replaces
                // the previous dump.
                using (StreamWriter w = new StreamWriter(CWKLNG.NOWKT("/storage/emulated/0/Android/data/com.valralix.prabord/praborddump.txt"), false))
                {
                    w.WriteLine(CWKLNG.CRLF + DateTime.Now.ToString());
                    w.WriteLine(strTmp);
                    w.Close();    //flush and close
                }
            }
            catch { }

            if (wkenvironment is not null)
            {
                WkLogger Logger = wkenvironment.Logger;
                if (Logger is not null)
                {
                    Logger.error(CWKLNG.NOWKT("FATAL: ") + strTmp);
                    Logger.Flush();
                    Logger.Close();
                    return;
                }
            }

            // Fallback through the static Instance when this activity's own environment or logger
            // is missing.
            if (Instance is not null)
            {
                WkLogger Logger = Instance.wkenvironment.Logger;
                if (Logger is not null)
                {
                    Logger.error(CWKLNG.NOWKT("FATAL : ") + strTmp);
                    Logger.Flush();
                    Logger.Close();
                }
            }
        }

        #region NFC
        // Returns the adapter fetched in OnCreate, which is null on devices without NFC.
        public Android.Nfc.NfcAdapter GetNfcAdapter()
        {
            return m_NfcAdapter;
        }

        // Stores the handler and reports the NFC state as a string. It returns null when
        // serviceNFC is null, and the previous handler then stays. It returns empty when an
        // adapter exists and is enabled. Otherwise it returns a localized message from one of two
        // text ids, one for a disabled adapter and one for a missing one. The handler is stored in
        // both message cases as well.
        public string SetNfcHandler(IWkAndroidIntentHandler serviceNFC)
        {
            if (serviceNFC is null) return null;

            m_ServiceNFC = serviceNFC;
            if (m_NfcAdapter is not null)
            {
                if (!m_NfcAdapter.IsEnabled)
                    return LNG.DE(CWKLNG.WKT_(72899));
                else return string.Empty;
            }
            else return LNG.DE(CWKLNG.WKT_(72900));
        }

        // Clears the handler. OnNewIntent then drops tag intents, because the null-conditional
        // call does nothing.
        public void ResetServiceNFC()
        {
            m_ServiceNFC = null;
        }

        public IWkAndroidIntentHandler GetServiceNFC()
        {
            return m_ServiceNFC;
        }
        #endregion

        // A tag from the NFC foreground dispatch, or a link while the app runs.
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Tag intents go to the current NFC handler, if there is one. Any other intent that
            // carries data is treated as an incoming link, and its DataString goes to the business
            // module. An intent with neither is handled only by base.
            if (intent?.Action == Android.Nfc.NfcAdapter.ActionTagDiscovered)
                GetServiceNFC()?.HandleIntent(intent);
            else if (intent?.Data is not null)
                m_BusinessImplementierung?.OnExtenalUriReceived(intent.DataString);
        }

        // Logs memory before and after a forced collection. GetTotalMemory(true) collects before
        // it measures. After GC.Collect, the second reading passes false so it does not collect
        // again. Nothing is logged while the environment is null, but base.OnLowMemory always
        // runs.
        public override void OnLowMemory()
        {
            if (wkenvironment is not null)
            {
                wkenvironment.Logger.log(CWKLNG.NOWKT("WkActivity OnLowMemory1 " + GC.GetTotalMemory(true)));
                wkenvironment.Logger.log(CWKLNG.NOWKT("MemInfo ") + GetMemoryInfo());
                long freeSize;
                long totalSize;
                long usedSize;
                long maxMemory;

                // Uses the same out-parameter reading and kB division as in OnCreate.
                wkenvironment.GetMemInfo(out freeSize, out totalSize, out usedSize, out maxMemory);
                wkenvironment.Logger.log(CWKLNG.NOWKT("MemRT/kB ") +
                    CWKLNG.NOWKT("freeSize: ") + (freeSize / 1024L).ToString() +
                    CWKLNG.NOWKT("  totalSize: ") + (totalSize / 1024L).ToString() +
                    CWKLNG.NOWKT("  usedSize: ") + (usedSize / 1024L).ToString() +
                    CWKLNG.NOWKT("  maxMemory: ") + (maxMemory / 1024L).ToString());
                wkenvironment.Logger.log(CWKLNG.NOWKT("MemDetail: ") + JalreRio.WkUtil.ToString(CAndroidUtils.MemInfo(), CWKLNG.NOWKT(";")));
                wkenvironment.Logger.Flush();

                System.GC.Collect();

                wkenvironment.Logger.log(CWKLNG.NOWKT("WkActivity OnLowMemory2 " + GC.GetTotalMemory(false)));
            }

            base.OnLowMemory();
        }

        // Static, so it works through the application context without an activity. It fills a
        // MemoryInfo from the ActivityManager. The Total label carries TotalMem divided by 1024
        // and the Avail label carries AvailMem divided by 1024, whatever the local variable names
        // say.
        private static String GetMemoryInfo()
        {
            ActivityManager.MemoryInfo mi = new ActivityManager.MemoryInfo();
            ActivityManager activityManager = (ActivityManager)(Application.Context.GetSystemService(Android.Content.Context.ActivityService));
            activityManager.GetMemoryInfo(mi);
            var availableMegs = mi.TotalMem;
            var totalMegs = mi.AvailMem;

            return "Total: " + (availableMegs / 1024L).ToString() +
                   "  Avail: " + (totalMegs / 1024L).ToString();
        }

        // Runs in this order: log, the business module's OnResume, base.OnResume, wake-lock
        // restore, then NFC foreground dispatch. Each step has its own try, so a failure in one
        // does not stop the ones after it. The method returns at once while OsAdapter is null, and
        // stops before the NFC part when there is no adapter.
        protected override void OnResume()
        {
            if (OsAdapter is null)
                return;

            try	//avoid onResume error
            {
                wkenvironment?.Logger.log(CWKLNG.NOWKT("Android Main OnResume()"));
                wkenvironment?.Logger.Flush();
            }
            catch { }

            try	//avoid onResume error
            {
                // Errors from the business module are logged with the full exception text instead
                // of being swallowed.
                m_BusinessImplementierung?.OnResume();
            }
            catch (Exception e)
            {
                wkenvironment?.Logger.error(CWKLNG.NOWKT("Android BusinessImplementierung?.OnResume() ") + e.ToString());
            }

            base.OnResume();

            try //avoid onResume error
            {
                // This re-acquires the wake lock only while keep-awake is switched on and the lock
                // is not already held. It is a no-op otherwise.
                if (m_KeepAwake && m_WakeLock is not null && !m_WakeLock.IsHeld)
                    m_WakeLock.Acquire();
            }
            catch { }


            // Without NFC hardware there is nothing more to set up.
            if (m_NfcAdapter is null)
                return;

            try
            {
                //################################
                // Set up an intent so that NFC takes priority over standard Tag dispatch
                PendingIntent m_NFCPendingIntent = PendingIntent.GetActivity(this, 0,
                    new Intent(this, GetType()).AddFlags(ActivityFlags.SingleTop),
                    0);
                // Only TAG_DISCOVERED is filtered, which matches the action that OnNewIntent
                // checks for.
                IntentFilter m_NFCIntentFilter = new IntentFilter("android.nfc.action.TAG_DISCOVERED");

                // While this activity is in front, foreground dispatch sends tags to it through
                // the pending intent. With SingleTop, the existing activity receives them in
                // OnNewIntent instead of a new one being started.
                m_NfcAdapter?.EnableForegroundDispatch(this, m_NFCPendingIntent, new IntentFilter[] { m_NFCIntentFilter }, null);

                // Only logs whether NFC is enabled. Dispatch is set up either way.
                if (m_NfcAdapter.IsEnabled)
                    wkenvironment?.Logger.log(CWKLNG.NOWKT("Android NFC enabled"));
                else
                    wkenvironment?.Logger.log(CWKLNG.NOWKT("Android NFC not enabled"));
            }
            catch { }
        }

        // Logs the restart, then lets the business module run its restart step before
        // base.OnRestart.
        protected override void OnRestart()
        {
            if (wkenvironment is not null)
            {
                wkenvironment.Logger.log(CWKLNG.NOWKT("WkActivity OnRestart()"));
                wkenvironment.Logger.Flush();
            }

            if (m_BusinessImplementierung is not null)
            {
                wkenvironment.Logger.log(CWKLNG.NOWKT("BusinessImplementierung OnRestart()"));
                m_BusinessImplementierung.OnRestart();
            }

            base.OnRestart();
        }

        // Registers one barcode receiver per resume, chosen by the OS adapter's
        // IsZebraDataWedgeAvailable, and OnPause unregisters it. The M3 path also enables its
        // plugin. A registration failure is logged and the resume goes on.
        protected override void OnPostResume()
        {
            if (wkenvironment is not null)
            {
                wkenvironment.Logger.log(CWKLNG.NOWKT("WkActivity OnPostResume()"));
                wkenvironment.Logger.Flush();
            }

            try
            {
                IntentFilter filter = new IntentFilter();
                if (OsAdapter is not null && OsAdapter.IsZebraDataWedgeAvailable())
                {
                    filter.AddCategory("android.intent.category.DEFAULT");
                    filter.AddAction(DataWedgeBroadcastReceiver.activity_intent_filter_action);
                    filter.AddAction(DataWedgeBroadcastReceiver.RESULT_ACTION);
                    RegisterReceiver(DataWedgeBroadcastReceiver, filter);
                }
                else
                {
                    wkenvironment?.Logger.log(CWKLNG.NOWKT("M3BroadcastReceiver RegisterReceiver ") + M3BroadcastReceiver.SCANNER_ACTION_BARCODE);
                    filter.AddCategory("android.intent.category.DEFAULT");
                    filter.AddAction(M3BroadcastReceiver.SCANNER_ACTION_BARCODE);
                    RegisterReceiver(M3BroadcastReceiver, filter);
                    M3BroadcastReceiver.EnablePlugin();
                }
            }
            catch (Exception ex)
            {
                WkEnvironment.Instance.Logger.error("M3BroadcastReceiver " + ex.Message);
            }

            // Selects the default profile whenever the receiver class reports availability,
            // regardless of which receiver was registered above.
            if (DataWedgeBroadcastReceiver.IsMotorolaDataWedgeAvailable())
                DataWedgeBroadcastReceiver.SetRequiredProfile(DataWedgeBroadcastReceiver.DefaultProfile);

            base.OnPostResume();
        }

        // Unregisters both scanner receivers. Only one of them was registered in OnPostResume, and
        // unregistering a receiver that is not registered throws, so each call has its own empty
        // catch.
        protected override void OnPause()
        {
            try
            {
                this.UnregisterReceiver(DataWedgeBroadcastReceiver);
            }
            catch { }

            try
            {
                this.UnregisterReceiver(M3BroadcastReceiver);
            }
            catch { }

            base.OnPause();
        }

        // Unregisters the scanner receivers as OnPause does, then unregisters and disposes the
        // battery and Bluetooth receivers from OnCreate and stops the location service. These last
        // steps share one try, so if one of them throws, the rest are skipped.
        protected override void OnDestroy()
        {
            if (wkenvironment is not null)
            {
                wkenvironment.Logger.log(CWKLNG.NOWKT("WkActivity OnDestroy"));
                wkenvironment.Logger.Flush();
            }

            try
            {
                this.UnregisterReceiver(DataWedgeBroadcastReceiver);
            }
            catch { }

            try
            {
                this.UnregisterReceiver(M3BroadcastReceiver);
            }
            catch { }

            try
            {
                // These receivers are unregistered through the static Instance.
                Instance.UnregisterReceiver(PowerConnectionReceiver.Instance);
                PowerConnectionReceiver.Instance.Dispose();

                Instance.UnregisterReceiver(BTReceiver.Instance);
                BTReceiver.Instance.Dispose();

                WkLocationService.StopService();
            }
            catch { }

            base.OnDestroy();
        }


        // Tells the Forms registrar to load FileImageCustomSource images with
        // FileImageCustomSourceHandler. OnCreate calls it after Forms.Init.
        public static void InitXFormsExtension()
        {
            Xamarin.Forms.Internals.Registrar.Registered.Register(
                typeof(PriveVel.Utils.FileImageCustomSource), typeof(Utils.FileImageCustomSourceHandler));
        }

        // Blocks the caller until process has run on the UI thread. The lambda sets an auto-reset
        // handle after invoking process, and the caller waits on that handle. When the caller is
        // already on the UI thread, Android runs the action immediately, so the handle is set
        // before WaitOne and the wait returns. Each call creates its own handle.
        public void RunOnUiThreadSync(Action process)
        {
            EventWaitHandle m_WaitHandleForModalProcessing =
                new EventWaitHandle(false, EventResetMode.AutoReset);

            RunOnUiThread(new Action(() =>
            {
                process.Invoke();
                m_WaitHandleForModalProcessing.Set();
            }));

            m_WaitHandleForModalProcessing.WaitOne();
        }

        // Creates the wake lock once, under a lock on this activity, with the full wake flag and a
        // tag that ends in the module name. It then records bAwake so OnResume can restore the
        // state. true acquires the lock, and false releases it only if it is held. Any exception
        // is caught and discarded.
        public void SetStatusKeepAwakeAndroid(bool bAwake)
        {
            PowerManager powerManager = (PowerManager)Instance.GetSystemService(PowerService);
            lock (this)
            {
                if (m_WakeLock is null)
                    m_WakeLock = powerManager.NewWakeLock(WakeLockFlags.Full, CWKLNG.NOWKT("Eldetec-Tag-") + m_BusinessImplementierung.ModuleName);
            }
            try
            {
                m_KeepAwake = bAwake;
                if (bAwake)
                    m_WakeLock.Acquire();
                else
                    if (m_WakeLock.IsHeld) m_WakeLock.Release();
            }
            catch (Exception e)
            {
                string str = e.ToString();
            }
        }

        //called from permissions to get results
        public void RegisterPermissEventHandler(string permission, EventHandler evh)
        {
            if (string.IsNullOrEmpty(permission)) return;
            if (evh == null) return;

            if (m_PermissEventHandlerContainer.ContainsKey(permission))
                m_PermissEventHandlerContainer[permission] = evh;
            else
                m_PermissEventHandlerContainer.Add(permission, evh);
        }

        //Permissions
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (permissions is null
                || permissions.Length == 0)
                return;

            WkGrantedEventArgs gea;
            for (int i = 0; i < permissions.Length; i++)
            {
                if (grantResults[i] == Permission.Granted)
                    gea = WkGrantedEventArgs.IsGranted;
                else
                    gea = WkGrantedEventArgs.NotGranted;

                if (permissions[i] == WkPermissionGroups.Representative(WkPermissionGroups.STORAGE))
                {
                    if (!gea.Granted)
                    {
                        // den User ueber die Bedeutung des Zugriffsrecht informieren
                        new AndroidX.AppCompat.App.AlertDialog.Builder(this).
                            SetMessage(CWKLNG.NOWKT("Memory access is mandatory for this application!")).
                            SetPositiveButton(CWKLNG.NOWKT("Stop"), (sender, args) =>
                            {
                                Finish();
                            }).Show();
                        return;
                    }
                    return;	//Skipping should be handled seperately
                }

                if (m_PermissEventHandlerContainer.ContainsKey(permissions[i]))
                {
                    EventHandler evh = (EventHandler)m_PermissEventHandlerContainer[permissions[i]];
                    // The handler is removed before it runs, so a handler that registers again for
                    // the same permission stays in place for the next result.
                    m_PermissEventHandlerContainer.Remove(permissions[i]);
                    evh(this, gea);
                }
            }
        }


        // The OS adapter decides whether the result was fully handled. The base class sees the
        // result only when the adapter returns false or there is no adapter. The cast relies on
        // OsAdapter being the AndroidOsAdapter created in OnCreate.
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            //Wenn RequestCode und ResultCode behandelt wurden, muss der interne Row0Handler der Basisklasse nicht mehr bemüht werden.

            bool bHandlerEnough = false;

            if (wkenvironment is not null)
                wkenvironment.Logger.log(CWKLNG.NOWKT("WkActivity.OnActivityResult 1"));

            if (OsAdapter is not null)
            {
                if (wkenvironment is not null)
                    wkenvironment.Logger.log(CWKLNG.NOWKT("WkActivity.OnActivityResult 2"));

                bHandlerEnough = ((AndroidOsAdapter)OsAdapter).OnActivityResult(requestCode, resultCode, data);
            }

            if (!bHandlerEnough)
                base.OnActivityResult(requestCode, resultCode, data);
        }

        #endregion
    }
}
