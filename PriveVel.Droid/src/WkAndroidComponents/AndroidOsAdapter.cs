/*
 * Implements the IWkOs platform layer on Android by turning each request from shared code into an
 * Android intent, a system-service query or a call into a device helper singleton such as
 * CAndroidBT, WkLocationService or WkDeviceSpecificModules. Almost every call goes through the
 * static WkActivity.Instance, so that activity must exist before these methods run. Requests that
 * expect an answer from another activity register a handler by request code in
 * m_OnActivityResults, and the activity must forward its results to OnActivityResult, which looks
 * the handler up and reports Ok or Cancel. Started background services are kept in a static table
 * so FinishApp can stop every worker, stop its service intent, finish the activity and kill the
 * process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Xml;
using Acr.UserDialogs;
using AndroidX.Core.Content;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Hardware;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.Nfc;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using Android.Util;
using ZXing.Mobile;
using CommonUtilities;
using DialogUtilities;
using Interfaces;
using Java.IO;
using Java.Net;
using Java.Util.Zip;
using AndroidX.Core.App;
using Plugin.CurrentActivity;
using Plugin.Media;
using Rg.Plugins.Popup.Events;
using Trace = System.Diagnostics.Trace;
using WkBase;
using JalreRio;
using Valralix.RemotingAdapter;
using PriveVel.Droid;
using PriveVel.Droid.HttpUtils;

using Context = Android.Content.Context;
using File = Java.IO.File;
using Resource = PriveVel.Droid.Resource;
using RuntimeException = Java.Lang.RuntimeException;
using Uri = Android.Net.Uri;
using Stream = System.IO.Stream;
using WkAndroidComponents;

namespace WkAndroidComponents
{
    /// <summary>
    /// Each construction publishes the new object through Instance, so static code reaches the most
    /// recently created adapter. The request-code constants below are both the keys of
    /// m_OnActivityResults and the codes passed to StartActivityForResult.
    /// </summary>
    public class AndroidOsAdapter : IWkOs
    {
        /// <summary>
        /// The codes 1001 to 1008 are distinct, so a handler registered for one kind of request is
        /// never triggered by the result of another kind.
        /// </summary>
        public static readonly int REQUEST_CODE_InstallApplicationFromUrl = 1001;
        public static readonly int REQUEST_CODE_InstallApplicationFromFile = 1002;
        public static readonly int REQUEST_CODE_UninstallApplication = 1003;
        public static readonly int REQUEST_CODE_StartFotoScanner = 1004;
        public static readonly int REQUEST_CODE_StartFoto = 1005;
        public static readonly int REQUEST_CODE_ENABLE_BT = 1006;
        public static readonly int REQUEST_CODE_PERMISSION = 1007;
        public static readonly int REQUEST_CODE_LOCATION = 1008;
        /// <summary>
        /// Cleared by the first StartNaviMaptrip call in the process, so only that first call waits
        /// iDelayStart seconds and every later call waits iDelayRun seconds. Because it is static,
        /// a newly constructed adapter does not reset it.
        /// </summary>
        private static bool m_bInitialStart = true;

        /// <summary>
        /// Assigned in the constructor. Several methods call Instance.RegisterActivityResult rather
        /// than using this, so their handlers land in the table of the most recently constructed
        /// adapter.
        /// </summary>
        public static AndroidOsAdapter Instance { get; private set; }
        /// <summary>
        /// Minimal IDeviceOS whose one override reports IDeviceOS.Android as the platform name.
        /// GetDeviceOS builds a fresh instance on every call.
        /// </summary>
        class DeviceOS : IDeviceOS
        {
            public override string PlatformName => IDeviceOS.Android;
        }

        // requestCode, Eventhandler
        // für die OnActivityResult() Behandlung
        Hashtable m_OnActivityResults;

        // Service-Worker wieder runterfahren!
        static Hashtable m_StartedServices = new Hashtable();

        /// <summary>
        /// Navigation status listener set by SetNavInfoCallBack. Both the ZenmeFen and the Maptrip
        /// status handlers call it, and only when the reported info carries a non-empty ApiVersion.
        /// </summary>
        private EventHandler m_NavInfoCallback;

        /// <summary>
        /// Creates the per-instance result table and then makes this object the static Instance.
        /// Constructing a second adapter replaces Instance, and handlers registered on the first
        /// one are no longer reached through it.
        /// </summary>
        public AndroidOsAdapter()
        {
            m_OnActivityResults = new Hashtable();
            Instance = this;
        }

        public IDeviceOS GetDeviceOS()
        {
            return new DeviceOS();
        }

        /// <summary>
        /// Always reports true. The setter discards whatever value it is given.
        /// </summary>
        public bool IsAppeared
        {
            get
            {
                // Leider gibt es das nicht in Android
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns the device API level as a plain int. InstallApplicationFromFile performs the
        /// same kind of read when it compares the level with 24.
        /// </summary>
        public int GetSdkInt()
        {
            return (int)Android.OS.Build.VERSION.SdkInt;
        }

        public string WkDeviceId { get; set; }

        public bool PermissionGranted(string permission)
        {
            return WkPermission.Granted(permission);
        }

        /// <summary>
        /// Maps a numeric permission group to one representative permission string and checks only
        /// that permission. The whole group counts as granted exactly when that one permission is
        /// held.
        /// </summary>
        public bool PermissionGranted(int permissionGroup)
        {
            string permission = WkPermissionGroups.Representative(permissionGroup);
            return WkPermission.Granted(permission);
        }

        /// <summary>
        /// Maps the group to its representative permission and then follows the same flow as the
        /// string overload.
        /// </summary>
        public void ShowRequestPermission(int permissionGroup, string msgPermission, EventHandler evh)
        {
            string permission = WkPermissionGroups.Representative(permissionGroup);
            ShowRequestPermission(permission, msgPermission, evh);
        }

        /// <summary>
        /// If the permission is already held, evh is called at once with IsGranted and nothing else
        /// happens. Otherwise evh is registered with WkActivity, which is expected to call it with
        /// a WkGrantedEventArgs once the system answers, and the request is issued either directly
        /// or after an explanatory message box.
        /// </summary>
        public void ShowRequestPermission(string permission, string msgPermission, EventHandler evh)
        {
            if (WkPermission.Granted(permission))
            {
                evh(this, WkGrantedEventArgs.IsGranted);
                return;
            }
            // ShouldShowRequestPermissionRationale is true after the user has declined once
            // without choosing not to be asked again. On a first request it is false, so no
            // explanation is shown.
            var showRationale = ActivityCompat.ShouldShowRequestPermissionRationale(WkActivity.Instance, permission);
            CWkMessageBox mb = new CWkMessageBox();

            // The handler is registered before any request goes out, so it is already in place
            // when the system's answer arrives.
            RegisterPermissEventHandler(permission, evh);

            string[] permissions = { permission };
            // When no rationale is needed, or when no message text was supplied, the request goes
            // straight to the system.
            if (!showRationale  || string.IsNullOrEmpty(msgPermission))
            {

                WkPermission.RequestPermissions(WkActivity.Instance, permissions);
                return;
            }
            else
            {
                if (string.IsNullOrEmpty(msgPermission))
                {
                    WkPermission.RequestPermissions(WkActivity.Instance, permissions);
                    return;
                }
                else
                {
                    // The permission request is made only from the box's button callback, so the
                    // system dialog appears only after the user dismisses the explanation.
                    mb.ShowMessageBox(1, CWKLNG.WKT_(6725), msgPermission, CWKLNG.WKT_(37770), 
                        (s2, r2) =>
                        {
                            WkPermission.RequestPermissions(WkActivity.Instance, permissions);
                        }
                    );
                    return;
                }
            }
        }

        // Ein Image holen
        public IWkImage
            GetImage(string filename)
        {
            return null;
        }

        /// <summary>
        /// Only the algorithm name TIME is recognised; it yields the current time in milliseconds
        /// as decimal text. A null, empty or any other name yields null.
        /// </summary>
        public string GenerateSystemID(string strAlg, int iMaxLen)
        {
            if (String.IsNullOrEmpty(strAlg))
            {
                return null;
            }

            if (strAlg == CWKLNG.NOWKT("TIME"))
            {
                // Basisimplementierung: 
                return JalreRio.WkUtil.CurrentTimeMillis().ToString();
            }

            return null;
        }

        /// <summary>
        /// This property and the Bluetooth members after it forward straight to the static
        /// CAndroidBT helper and add no checks of their own.
        /// </summary>
        public bool BtIsEnabled
        {
            get
            {
                return CAndroidBT.IsEnabled;
            }
        }

        /// <summary>
        /// The bool overload passes the requested state to CAndroidBT, while the parameterless
        /// overload below uses CAndroidBT's own default.
        /// </summary>
        public void BtEnable(bool bEnable)
        {
            CAndroidBT.EnableBT(bEnable);
            return;
        }

        public void BtEnable()
        {
            CAndroidBT.EnableBT();
            return;
        }

        public void StartBTconfig()
        {
            CAndroidBT.StartBTconfig();
            return;
        }

        public ICollection<IWkExternalDevice> GetPairedBtDevices()
        {
            return CAndroidBT.PairedDevices();
        }

        /// <summary>
        /// Only IWkBluetoothDevice instances are supported. Any other device type raises a
        /// WkException whose text ends with the runtime type name, and a null dev throws when
        /// GetType is called on it.
        /// </summary>
        public Stream GetOutputStream(IWkExternalDevice dev)
        {
            if (dev is IWkBluetoothDevice)
            {
                return CAndroidBT.GetOutputStream(dev);
            }
            throw new JalreRio.WkException(CWKLNG.NOWKT("AndroidOsAdapter: Can not get the outputstream of class {0}!") + dev.GetType().ToString());
        }

        /// <summary>
        /// Like GetOutputStream(dev), but gives up when the stream is not open after timeoutSec.
        /// </summary>
        public Stream GetOutputStream(IWkExternalDevice dev, int timeoutSec)
        {
            // The open runs as a thread-pool task while the calling thread waits on the task's
            // wait handle, so with timeoutSec 5 the wait lasts at most five seconds. After that,
            // GetResult rethrows any exception from the open itself, such as the WkException for a
            // non-Bluetooth device, without wrapping it in an AggregateException.
            var open = System.Threading.Tasks.Task.Run(() => GetOutputStream(dev));
            // Task implements IAsyncResult, and its wait handle is signalled when the task ends,
            // whether it succeeded or threw.
            if (!((IAsyncResult)open).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeoutSec)))
                throw new JalreRio.WkException(CWKLNG.NOWKT("AndroidOsAdapter: Timeout opening the outputstream of ") + dev.Name);
            return open.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Text recognition needs an OCR engine on the device; there is none, so OnFail is called.
        /// </summary>
        public void StartOCR(string senderIDC, int category, EventHandler OnSuccess, EventHandler OnFail)
        {
            // The call is synchronous, so OnFail runs before StartOCR returns. A null OnFail is
            // skipped, and OnSuccess is never invoked.
            OnFail?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both name-based overloads forward to CAndroidBT.GetOutputStream. Matching the name
        /// against devices is done there, and the second overload also passes the caller's device
        /// list.
        /// </summary>
        public Stream GetBtOutputStream(string name)
        {
            return CAndroidBT.GetOutputStream(name);
        }

        public Stream GetBtOutputStream(string name, ICollection<IWkExternalDevice> deviceList)
        {
            return CAndroidBT.GetOutputStream(name, deviceList);
        }

        /// <summary>
        /// Reads the adapter state from CAndroidBT on every access; nothing is cached here.
        /// </summary>
        public int BTAdapterState
        {
            get { return CAndroidBT.BTAdapterState(); }
        }

        // to get an USB handler
        public IWkUSBhandler GetUSBHandler()
        {
            return WkUSBhandler.Instance;
        }

        public IWkFileHandler GetFileHandler(string path)
        {
            return WkFileHandler.Create(path);
        }

        public IWkFotoModul GetFotoModul()
        {
            return null;
        }

        // Liefert die PID der App
        public int MyPid()
        {
            // Uses Android's Process.MyPid, which is the same value FinishApp later passes to
            // Process.KillProcess.
            return Process.MyPid();
        }

        // Liefert eine Referenz auf die OS eigene Activity
        public object GetActivityRef()
        {
            return WkActivity.Instance;
        }

        /// <summary>
        /// Returns -1 for a null handler, -2 for a request code of zero or less, and otherwise the
        /// code itself. Registering again under the same code replaces the earlier handler, so only
        /// the latest handler for 1005 is called. OnActivityResult does not remove entries, so a
        /// handler stays registered for every later result with its code.
        /// </summary>
        public int RegisterActivityResult(EventHandler OnActivityResult, int requestCode)
        {
            if (OnActivityResult == null)
            {
                // ungültig
                return -1;
            }
            if (requestCode <= 0)
            {
                return -2;
            }
            // gibt es schon einen Eintrag mit requestCode?
            if (!m_OnActivityResults.ContainsKey(requestCode))
            {
                m_OnActivityResults.Add(requestCode, OnActivityResult);
            }
            else
            {
                m_OnActivityResults[requestCode] = OnActivityResult;
            }
            return requestCode;
        }

        /// <summary>
        /// Returns false and does nothing for codes that have no registered handler. For a known
        /// code it logs the request and result codes and calls the handler with the returned
        /// intent, wrapped by WkIntentWrapper, as the sender; data may be null.
        /// </summary>
        public bool OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (!m_OnActivityResults.ContainsKey(requestCode))
            {
                return false;
            }
            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("ComponentInterf.OnActivityResult requestCode=")+requestCode.ToString()+ CWKLNG.NOWKT("   resultCode=") + resultCode.ToString());

            EventHandler OnActivityResult = (EventHandler)m_OnActivityResults[requestCode];

            // Only Canceled is reported as Cancel. Ok and any custom result code, such as a value
            // from FirstUser upward, are all reported to the handler as Ok.
            if (resultCode == Result.Canceled)
            {
                JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("ComponentInterfacer.OnActivityResult Cancel"));
                // Meldung an den Registranten
                OnActivityResult(WkIntentWrapper.Create(data), WkOkCancelEventArgs.Cancel);
            }
            else
            {
                JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("ComponentInterfacer.OnActivityResult OK"));
                // Meldung an den Registranten
                OnActivityResult(WkIntentWrapper.Create(data), WkOkCancelEventArgs.Ok);
            }
            return true;
        }

        /// <summary>
        /// Stores the handler in WkActivity under the permission string.
        /// ShouldShowRequestPermission and the StartFoto overloads rely on that activity later
        /// calling it with a WkGrantedEventArgs.
        /// </summary>
        public void RegisterPermissEventHandler(string permission, EventHandler evh)
        {
            WkActivity.Instance.RegisterPermissEventHandler(permission, evh);
        }


        // OS stellt den Device-Namen zur Verfuegung
        public string DeviceModelName()
        {
            return WkEnvironmentAndroid.DeviceModelName();
        }

        /// <summary>
        /// Returns true when Build.Manufacturer contains either of the two manufacturer strings.
        /// The test is a case-sensitive substring match, so a string that differs only in letter
        /// case does not count.
        /// </summary>
        public bool IsZebraDataWedgeAvailable()
        {
            if (!(Build.Manufacturer.Contains(CWKLNG.NOWKT("Zebra Technologies")) || Build.Manufacturer.Contains(CWKLNG.NOWKT("Motorola Solutions"))))
            {
                return false;
            }
            return true;
        }

        public IWkBTConnection GetBTConnection()
        {
            return BTReceiver.Instance;
        }

        public IWkPowerConnection GetPowerConnection()
        {
            return PowerConnectionReceiver.Instance;
        }

        /// <summary>
        /// Reads CTelephony.Instance inside a blocking UI-thread call before returning it, so
        /// whatever that getter does on first access happens on the UI thread. The calling thread
        /// then gets the same singleton.
        /// </summary>
        public IWkTelephony GetTelephony()
        {

            // jetzt bleibt er auf dem UI Thread stehen
            BusinessLogik.MobileMain.GetGrafikAdapter().RunOnUiThreadSync(() =>
            {
                CTelephony myCTelephony = CTelephony.Instance;
            });
            return CTelephony.Instance;
        }

        /// <summary>
        /// Starts the WkShell package with a START entry naming the current module and EXIT=2,
        /// waits 2.5 seconds, and then shuts this app down through FinishApp with a 90-second
        /// service timeout. If no launch intent could be built the method returns false and the app
        /// keeps running.
        /// </summary>
        public bool RestartUsingWkShell()
        {
            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("RestartUsingWkShell"));

            string mpKey = CWKLNG.NOWKT("UNKNOWN");

            if (WkActivity.Instance.m_BusinessImplementierung !=  null)
            { 
                // The module name is appended after the Valralix. prefix, so a module named Orders
                // produces START=Valralix.Orders. With no business implementation the value is
                // Valralix.UNKNOWN.
                mpKey = WkActivity.Instance.m_BusinessImplementierung.ModuleName;
            }

            // Prozess StartModulPaket WkShell aufrufen.
            if (StartActivity(CWKLNG.NOWKT("Valralix.WkShell"),
                CWKLNG.NOWKT("START=") +CWKLNG.NOWKT("Valralix.") + mpKey,
                CWKLNG.NOWKT("EXIT=2")))
            {
                JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity Valralix.WkShell success"));
                // The fixed pause comes after the shell start has been queued and before shutdown
                // begins; FinishApp then receives recode 0 and a 90-second timeout.
                WkUtil.Sleep(2500);
                FinishApp(0, 90);
                return true;
            }
            else
            {
                return false;
            }
        }

        //Returns only processes that are running or are able to handle requests
        //Returns true if the process is found on the list, false otherwise
        public bool IsProcessRunning(string ProcessName)
        {
            if (String.IsNullOrEmpty(ProcessName))
            {
                return false;
            }
            ActivityManager activityManager = ActivityManager.FromContext(WkActivity.Instance);
            var procInfos = activityManager.RunningAppProcesses;
            foreach(var proinfo in procInfos)
            {
                if(proinfo.ProcessName == ProcessName)
                {
                    return true;
                }
            }
            return false;
        }

        //This method kills the process
        //Returns if the process was successfully killed true, false otherwiese 
        public bool KillProcess(string ProcessName)
        {
            if (String.IsNullOrEmpty(ProcessName))
            {
                return false;
            }
            ActivityManager activityManager = ActivityManager.FromContext(WkActivity.Instance);
            var procInfos = activityManager.RunningAppProcesses;
            foreach (var proinfo in procInfos)
            {
                if (proinfo.ProcessName == ProcessName)
                {
                    ActivityManager acService = (ActivityManager)(WkActivity.Instance).GetSystemService(Context.ActivityService);
                    try
                    {
                        acService.KillBackgroundProcesses(ProcessName);
                    }
                    catch
                    {
                        try
                        {
                            int iPID = proinfo.Pid;
                            Process.KillProcess(iPID);
                        }
                        catch
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the calling thread's StrictMode policy with one that permits every operation,
        /// so disk or network work on that thread no longer triggers StrictMode penalties.
        /// </summary>
        public void SetThreadPolicyPermitAll()
        {
            StrictMode.ThreadPolicy policy = new StrictMode.ThreadPolicy.Builder().PermitAll().Build();
            Android.OS.StrictMode.SetThreadPolicy(policy);
        }

        public IWkModuleBase GetDeviceSpecificModul(string modulName)
        {
            return WkDeviceSpecificModules.Instance.GetModul(modulName);
        }

        /// <summary>
        /// Always false on this platform, whatever element is passed.
        /// </summary>
        public bool RootElementAtTop(IWkGrafikElement rootElement)
        {
            return false;
        }

        public void SetStatusKeepAwake(bool bAwake)
        {
            WkActivity.Instance.SetStatusKeepAwakeAndroid(bAwake);
            return;
        }

        // Liefert einen resource Stream.
        // WkResourceStream kann diese Methode wegen der AssemblyBezogenen API nicht aufrufen!
        public Stream GetResourceStream(string name)
        {
            // Looks up the embedded resource PriveVel.Resources.<name> in the assembly that
            // defines PriveVel.App, so the name logo.png becomes PriveVel.Resources.logo.png. An
            // unknown name makes GetManifestResourceStream return null without throwing, and the
            // catch turns any other failure into null as well.
            try
            {
                Stream streamTarget = Assembly.GetAssembly(typeof(PriveVel.App))
                                              .GetManifestResourceStream(CWKLNG.NOWKT("PriveVel.Resources.") + name);
                // liefern
                return streamTarget;
            }
            catch
            {
                // nix da
                return null;
            }
        }

        /// <summary>
        /// Registering a null receiver for the sticky BATTERY_CHANGED broadcast returns its last
        /// intent without subscribing to further updates. A status of Charging or Full counts as
        /// charging; AC is then checked before USB, and any other plug value, wireless for example,
        /// gives CHARGING_UNKNOWN.
        /// </summary>
        public WkBatteryStatus Charging()
        {
            IntentFilter iFilter = new IntentFilter(CWKLNG.NOWKT("android.intent.action.BATTERY_CHANGED"));
            Intent batteryStatus = WkActivity.Instance.RegisterReceiver(null, iFilter);

            // A missing status extra is read as -1, which matches neither Charging nor Full and
            // therefore reports NOTCHARGING.
            BatteryStatus status = (BatteryStatus)batteryStatus.GetIntExtra("status", -1);
            bool isCharging = status == BatteryStatus.Charging || status == BatteryStatus.Full;
            if (!isCharging)
                return WkBatteryStatus.NOTCHARGING;

            BatteryPlugged chargePlug = (BatteryPlugged)batteryStatus.GetIntExtra("plugged", -1);
            bool usbCharge = chargePlug == BatteryPlugged.Usb;
            bool acCharge = chargePlug == BatteryPlugged.Ac;
            if (acCharge) return WkBatteryStatus.CHARGING_PLUGGED_AC;
            if (usbCharge) return WkBatteryStatus.CHARGING_PLUGGED_USB;
            return WkBatteryStatus.CHARGING_UNKNOWN;
        }

        /// <summary>
        /// Any exception thrown by the singleton getter is swallowed and null is returned, so
        /// callers have to allow for a null cursor.
        /// </summary>
        public IWkWaitCursor WaitCursor()
        {
            try
            {
                return WkAndroidWaitCursor.Instance;
            }
            catch (Exception eex)
            {
                string strMsg = eex.ToString();
                return null;
            }
        }

        /// <summary>
        /// Follows the same pattern for the second wait-cursor singleton: the first exception
        /// becomes a null result.
        /// </summary>
        public IWkWaitCursor WaitCursor2()
        {
            try
            {
                return WkAndroidWaitCursor2.Instance;
            }
            catch (Exception eex)
            {
                string strMsg = eex.ToString();
                return null;
            }
        }

        public IWkSoundGenerator GetSoundGenerator()
        {
            return WkAudioHandler.Instance;
        }
        /// <summary>
        /// Unlike the singleton getters around it, this and GetWkAnalyseInternet create a new
        /// object on every call.
        /// </summary>
        public IWkWebClient GetWkWebClient()
        {
            return new WkAndroidWebClient();
        }

        public WkAnalyseInternet GetWkAnalyseInternet()
        {
            return new WkAndroidAnalyseInternet();
        }

        // Timer:

        public IWkCountDownTimerFactory MkeCountDownTimerFactory()
        {
            return new WkCountDownTimerFactory();
        }

        // Timer:
        public IWkCountDownTimer CreateTimer(long millisInFuture, EventHandler onFinishEvh)
        {
            // Builds an STD timer on the UI thread and blocks the caller until that is done, then
            // returns the timer to the calling thread.
            IWkCountDownTimer timer = null;
            RunOnUiThreadSync(() =>
            {
                timer = CreateTimer(CWKLNG.NOWKT("STD"), millisInFuture, onFinishEvh);
            });
            return timer;
        }

        // Timer:
        public IWkCountDownTimer CreateTimer(string countDownTimerKind, long millisInFuture, EventHandler onFinishEvh)
        {
            // Only the kind ASYNC yields WkCountDownTimerAsync. Every other kind, including STD,
            // null or an unknown name, yields WkCountDownTimerUI, and that is the kind the
            // two-argument overload creates inside RunOnUiThreadSync.
            if (countDownTimerKind == CWKLNG.NOWKT("ASYNC"))
            {
                return WkCountDownTimerAsync.Create(millisInFuture, onFinishEvh);
            }
            return WkCountDownTimerUI.Create(millisInFuture, onFinishEvh);
        }

        public IWkScannerHandler GetScannerHandler()
        {
            return AndroidScanner.WkScannerHandler.Instance;
        }

        /// <summary>
        /// Returns at once; the result arrives only through the handlers. After a 5-second delay it
        /// requests the version from DataWedgeBroadcastReceiver and then polls once a second for up
        /// to 15 passes, calling exactly one of the two handlers. Either handler may be null.
        /// </summary>
        public void CheckScannerVersion(EventHandler OnCheckScannerVersionOk, EventHandler OnCheckScannerVersionErr)
        {
            WkRetardEventHandler wkRetard = new WkRetardEventHandler(5000, (s2, r2) =>
            {
                DataWedgeBroadcastReceiver.GetVersionInfo();
                // jetzt eine Weile warten, bis Datawedge geantwortet hat.
                for (int iWait = 0; iWait < 15; iWait++)
                {
                    // After each one-second sleep the static version is checked. A major version
                    // above 6 passes whatever the minor is, and with major 6 the minor must be at
                    // least 3, so 7.0 and 6.3 pass while 6.2 fails.
                    WkUtil.Sleep(1000);
                    // chk der Version
                    if (DataWedgeBroadcastReceiver.DataWedgeVersion.Major > 6 || (
                            DataWedgeBroadcastReceiver.DataWedgeVersion.Major == 6 && DataWedgeBroadcastReceiver.DataWedgeVersion.Minor >= 3))
                    {
                        // Scannerversion ist mindestens 6.3
                        if (OnCheckScannerVersionOk != null)
                        {
                            OnCheckScannerVersionOk(this, EventArgs.Empty);
                        }
                        return;
                    }
                    // On the seventh pass, iWait 6, the version request is sent once more, in case
                    // the first reply had not arrived by then.
                    if (iWait == 6)
                    {
                        // noch einmal anfordern
                        DataWedgeBroadcastReceiver.GetVersionInfo();
                    }
                }
                // Scannerversion veraltet
                if (OnCheckScannerVersionErr != null)
                {
                    OnCheckScannerVersionErr(this, EventArgs.Empty);
                }
            });
        }

        // Ermittelt die Bildschirmausrichtung
        // True .. Portrait
        // False .. Landscape
        public bool OrientationPortrait()
        {
            return WkEnvironment.Instance.OrientationPortrait();
        }

        /// <summary>
        /// The default folder comes from the environment's screenshot directory, and the default
        /// name is Screenshot_ followed by the local time down to milliseconds and .jpeg. With
        /// bCreate false the file mode is CreateNew, so an existing name throws IOException; with
        /// bCreate true an existing file is overwritten.
        /// </summary>
        public void TakeAndSaveScreenshot(string m_FilePath = null, string m_FileName = null, short m_Quality = 100, bool bCreate = false)
        {
            FileMode fileMode = FileMode.CreateNew;
            if (bCreate)
            {

                fileMode = FileMode.Create;
            }
            if (String.IsNullOrEmpty(m_FilePath))
            {
                // chk of environment device manager
                m_FilePath = WkEnvironment.Instance.GetDirectoryScreenshots();
            }
            if (String.IsNullOrEmpty(m_FileName))
            {
                // C# uses yyyy-MM-dd_HH-mm-ss-fff for generating filename with maximum precision up to milliseconds.
                m_FileName = CWKLNG.NOWKT("Screenshot_") + DateTime.Now.ToString(CWKLNG.NOWKT("yyyy-MM-dd_HH-mm-ss-fff")) + CWKLNG.NOWKT(".jpeg");
            }

            // The directory is created before the name is joined to it. Path.Combine inserts a
            // separator only when the folder does not already end with one.
            WkFileUtils.CreateDirectoryIfNotExist(m_FilePath);
            m_FilePath = System.IO.Path.Combine(m_FilePath, m_FileName);
            using (var bitmap = TakeScreenshot())
            {

                SaveBitmap(bitmap, m_FilePath, m_Quality, fileMode);
            }
        }

        /// <summary>
        /// A negative quality is replaced by 100 before the JPEG compression; all other values are
        /// handed to Bitmap.Compress unchanged.
        /// </summary>
        private static void SaveBitmap(Bitmap m_Bitmap, string m_Path, short m_Quality = 100, FileMode m_FileMode = FileMode.CreateNew)
        {
            // Unzulässiger Wert für quality muss korrigiert werden
            if (m_Quality < 0)
            {
                m_Quality = 100;
            }

            // The stream is flushed and then disposed by the using block, so the file is complete
            // when the method returns.
            using (var stream = new FileStream(m_Path, m_FileMode))
            {
                m_Bitmap.Compress(Bitmap.CompressFormat.Jpeg, m_Quality, stream);
                stream.Flush();
            }
        }
        private Bitmap TakeScreenshot()
        {
            Bitmap image = null;

            RunOnUiThreadSync(() =>
            {
            });

            return image;
        }


        // starten einer Telefonapp mit der phoneNum im Wahlfeld:
        public void
            StartPhone(string phoneNum)
        {
            // Both branches use ACTION_DIAL, which opens the dialer without placing a call and
            // needs no call permission. A null or blank number opens an empty dialer, while " 0123
            // 456 " is trimmed and passed as tel:0123 456 with no further encoding.
            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Phone: start"));
            if (phoneNum == null)
            {
                phoneNum = "";
            }
            else
            {
                phoneNum = phoneNum.Trim();
            }

            Intent intent;

            if (phoneNum.Length > 0)
            {
                intent = new Intent(Android.Content.Intent.ActionDial);
                Android.Net.Uri uri = Android.Net.Uri.Parse(CWKLNG.NOWKT("tel:") + phoneNum);
                intent.SetData(uri);
                WkActivity.Instance.StartActivity(intent);
            }
            else
            {
                intent = new Intent(Android.Content.Intent.ActionDial);
                WkActivity.Instance.StartActivity(intent);
            }
        }

        // Startet eine Anwendung ueber die Uri aus der Registry
        public bool StartApplication(string strAppUri)
        {
            // strAppUri is used as a package name. When the package has no launcher entry,
            // GetLaunchIntentForPackage returns null and the start call fails, so the catch turns
            // that case, and a failed start, into false.
            if (string.IsNullOrEmpty(strAppUri))
            {
                return false;
            }
            try
            {
                Intent launchIntent = WkActivity.Instance.PackageManager.GetLaunchIntentForPackage(strAppUri);
                WkActivity.Instance.StartActivity(launchIntent);

                return true;
            }
            catch
            {
                return false;
            }
            
        }

        // Starten einer Navigation
        // Bei Fehlern gibt's eine Meldung durchs OS
        public void StartNavi(WkAddress addr, int navConfig, string navApplication, int iStartOption, int iDelayStart, int iDelayRun)
        {
            // Forwards to the full overload with no waypoints, no reference route, no vehicle
            // profile, no follow-me handler and an empty follow-me ID.
            StartNavi(addr, navConfig, navApplication, null, null, null, iStartOption, iDelayStart, iDelayRun, "", null);
        }

        /// <summary>
        /// navConfig 2 with a non-empty navApplication always takes the URI-template path and needs
        /// an address. Otherwise an explicit WkExtAppUri.MapTrip request goes to StartNaviMaptrip,
        /// and any other request tries WkExtAppUri.ZenmeFen, then WkExtAppUri.MapTripLic, then the
        /// URI template, depending on which packages have a launch intent.
        /// </summary>
        public void StartNavi(WkAddress addr, int navConfig, string navApplication, string[] Wegepunkte,
            string strRefrouteFile,
            JalreRio.WkVehicleProfile vehicleProfile, int iStartOption, int iDelayStart, int iDelayRun,
            string strFollowMeID, EventHandler evhFollowMeResult)
        {
            // Intern verwaltete Navigationsapps
            if(navConfig == 2 && !string.IsNullOrEmpty(navApplication))
            {
                // A null address ends the template path quietly, with no log entry and no message
                // to the user.
                if(addr == null)
                {
                    return;
                }
                StartOtherNavi(navApplication, addr);
            }
            else
            {
                if(Wegepunkte == null)
                {
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("NavStart ")+navApplication+CWKLNG.BL+addr);
                }
                else
                {
                    // Waypoint arrays of length 1 or 2 are treated as absent and logged as
                    // ignored. Arrays of 3 or more are passed on unchanged.
                    if(Wegepunkte.Length < 3)
                    {
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("NavStart ") + navApplication + CWKLNG.NOWKT(" Waypoints=") + Wegepunkte.Length + CWKLNG.NOWKT(" (ignored) ") + addr);
                        Wegepunkte = null;
                    }
                    else
                    {
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("NavStart ") + navApplication + CWKLNG.NOWKT(" Waypoints=") + Wegepunkte.Length + CWKLNG.BL + addr);
                    }
                }
                // Option starten
                if (navApplication == WkExtAppUri.MapTrip)
                {
                    StartNaviMaptrip(addr, Wegepunkte, strRefrouteFile, vehicleProfile, iStartOption,
                        iDelayStart, iDelayRun, strFollowMeID, evhFollowMeResult);
                }
                else
                {
                    // Without MapTrip requested, ZenmeFen is preferred if installed, then the
                    // licensed MapTrip, then the link app.
                    if (IsPackageAvailable(WkExtAppUri.ZenmeFen))
                    {
                        StartNaviZenmeFen(addr, Wegepunkte, vehicleProfile);
                    } else
                    {
                        if(IsPackageAvailable(WkExtAppUri.MapTripLic))
                        {
                            StartNaviMaptrip(addr, Wegepunkte, strRefrouteFile, vehicleProfile, iStartOption,
                                    iDelayStart, iDelayRun, strFollowMeID, evhFollowMeResult);
                        }
                        else
                        {
                            StartOtherNavi(navApplication, addr);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Only one callback is kept. Setting a new one replaces the old, and null stops the
        /// forwarding from both navigation paths.
        /// </summary>
        public void SetNavInfoCallBack(EventHandler navInfoCallback)
        {
            m_NavInfoCallback = navInfoCallback;
        }


        public void
            StartFotoSystem(string strFotoVerzeichnis)
        {
            Intent intentFoto = new Intent(MediaStore.ActionImageCapture);
            if (!String.IsNullOrEmpty(strFotoVerzeichnis))
            {
                Uri imageUri = Uri.FromFile(new File(strFotoVerzeichnis));
                intentFoto.PutExtra(MediaStore.ExtraOutput, imageUri);
            }
            WkActivity.Instance.StartActivity(intentFoto);
            return;
        }

        /// <summary>
        /// OnFinishFoto is registered under REQUEST_CODE_StartFoto before the capture starts, so
        /// OnActivityResult later reports Ok or Cancel to it. Returns false if building or starting
        /// the intent throws; the registration made beforehand stays in place.
        /// </summary>
        public bool
            StartFotoSystem(string strFotoVerzeichnis, EventHandler OnFinishFoto)
        {
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartFoto"));
            Instance.RegisterActivityResult(OnFinishFoto, AndroidOsAdapter.REQUEST_CODE_StartFoto);
            try
            {
                Intent intentFoto = new Intent(MediaStore.ActionImageCapture);
                if (!String.IsNullOrEmpty(strFotoVerzeichnis))
                {
                    Uri imageUri = Uri.FromFile(new File(strFotoVerzeichnis));
                    intentFoto.PutExtra(MediaStore.ExtraOutput, imageUri);
                }
                WkActivity.Instance.StartActivityForResult(intentFoto, REQUEST_CODE_StartFoto);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// With permission group 2 already granted, it returns StartFotoIntern's result with
        /// quality 50 and rotation 0. Otherwise it requests the permission and returns false at
        /// once. The photo is then started, or a refusal message shown, from the permission
        /// callback, and that later result is not reported back to the caller.
        /// </summary>
        public bool StartFoto(string strFotoVerzeichnis, EventHandler OnFinishFoto)
        {
            if (WkPermission.Granted(2))
            {
                return StartFotoIntern(strFotoVerzeichnis, OnFinishFoto,
                    50, 0);
            }
            else
            {
                ShowRequestPermission(2, null, (s, r) =>
                {
                    if (((WkGrantedEventArgs)r).Granted)
                    {
                        StartFotoIntern(strFotoVerzeichnis, OnFinishFoto, 50,
                            0);
                    }
                    else
                    {
                        // noch nicht erteilt.
                        // => Message
                        CWkMessageBox mb = new CWkMessageBox();
                        mb.ShowMessageBox(1, CWKLNG.WKT_(6725),
                            CWKLNG.WKT_(84788),
                            CWKLNG.WKT_(22799));
                    }
                });
            }

            return false;
        }

        // Version mit JpegQuality und Rotate4 Angabe
        public bool StartFoto(string strFotoVerzeichnis, EventHandler OnFinishFoto,
                              int JpegQuality, int Rotate4)
        {
            // Same flow as the two-argument overload, except that the caller's JpegQuality and
            // Rotate4 reach StartFotoIntern in both branches.
            if(WkPermission.Granted(2))
            {
                return StartFotoIntern(strFotoVerzeichnis, OnFinishFoto, JpegQuality, Rotate4);
            }
            else
            {
                ShowRequestPermission(2, null,
                    (s, r) => 
                    {
                        if (((WkGrantedEventArgs)r).Granted)
                        {
                            StartFotoIntern(strFotoVerzeichnis, OnFinishFoto, JpegQuality, Rotate4);
                        }
                        else
                        {
                            // noch nicht erteilt.
                            // => Message
                            CWkMessageBox mb = new CWkMessageBox();
                            mb.ShowMessageBox(1, CWKLNG.WKT_(6725), 
                                CWKLNG.WKT_(84788),
                                CWKLNG.WKT_(22799));
                        }
                    });
            }
            return false;
        }
        /// <summary>
        /// Always returns true straight away while the asynchronous capture carries on. A missing
        /// camera or a cancelled capture ends that work without ever calling OnFinishFoto.
        /// </summary>
        public bool StartFoto(string folder, string fileName, EventHandler OnFinishFoto, int JpegQuality, int Rotate4)
        {
            StartFotoAsync(folder, fileName, OnFinishFoto, JpegQuality, Rotate4);

            return true;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it, and success is signalled only through
        /// OnFinishFoto. The media plugin stores the photo under fileName with JpegQuality as its
        /// compression quality. The file is then passed to WkFileUtils.MoveFile with folder as the
        /// destination before the handler runs.
        /// </summary>
        public async void StartFotoAsync(string folder, string fileName, EventHandler OnFinishFoto, int JpegQuality, int Rotate4)
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                return;
            }
            var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                CompressionQuality = JpegQuality,
                Name = fileName
            });
            // The media plugin returns null when the user leaves the camera without taking a
            // picture.
            if(file == null)
            {
                return;
            }
            // Exists is checked first so that MoveFile is never called for a path the plugin
            // reported but did not write; the handler is invoked in either case.
            var oldPath = file.Path;
            if (WkFileUtils.Exists(oldPath))
            {
                WkFileUtils.MoveFile(oldPath, folder, true);
            }
            OnFinishFoto?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Configures the photo module for a single shot and returns whatever StartFotoModul
        /// reports. It returns false when there is no module or the module lists no picture sizes.
        /// The two caught exception types show a dialog that includes the exception text, and they
        /// also return false.
        /// </summary>
        bool StartFotoIntern(string strFotoVerzeichnis, EventHandler OnFinishFoto,
                              int JpegQuality, int Rotate4)
        {
            try {
                IWkFotoModul modul = this.GetFotoModul();
                if (modul == null)
                {
                    return false;
                }
                // gibt es überhaupt Optionen zum Fotografieren?
                var sizes = modul.SupportedPictureSizes;
                if (sizes == null || sizes.Count == 0)
                {
                    return false;
                }
                // parameter für StartFotoScanner
                modul.OnFinishFoto = OnFinishFoto;
                modul.PathFotoVerzeichnis = strFotoVerzeichnis;
                modul.MaxCount = 1;
                // zusätzlich // Neue Funktionen
                modul.JpegQuality = JpegQuality;
                modul.Rotate4 = Rotate4;
                // hier nur Default verwenden
                modul.Size = sizes[0];
                return modul.StartFotoModul();
            }
            catch (RuntimeException rtex)
            {
                // Es kam mal vor, dass der Treiber zu alt war.
                // das scheint mit der neuen EMDK-App aus dem Playstore besser zu funktionieren
                string strMsg = CWKLNG.WKT_(82359) + CWKLNG.BL2 + CWKLNG.WKT_(82360) + CWKLNG.CRLF + CWKLNG.CRLF + rtex.ToString();
                new global::Android.App.AlertDialog.Builder(WkActivity.Instance).SetMessage(strMsg).Show();
                return false;
            }
            catch (TypeInitializationException te)
            {
                string strMsg = CWKLNG.WKT_(82359) + CWKLNG.BL2 + CWKLNG.WKT_(82360) + CWKLNG.CRLF + CWKLNG.CRLF + te.ToString();
                new global::Android.App.AlertDialog.Builder(WkActivity.Instance).SetMessage(strMsg).Show();
                return false;
            }

        }

        /// <summary>
        /// Opens the system app-info screen for the package formed from Valralix. and the business
        /// implementation name, so a business name Orders opens Valralix.Orders.
        /// </summary>
        public void StartApplicationDetailsSettings()
        {
            Intent intent = new Intent(CWKLNG.NOWKT("android.settings.APPLICATION_DETAILS_SETTINGS"),
                                       Uri.FromParts(CWKLNG.NOWKT("package"),
                                       CWKLNG.NOWKT("Valralix.") + WkEnvironment.Instance.GetBusinessImplName(), null));
            WkActivity.Instance.StartActivity(intent);
        }

        ////////////////////////////////////////////////////////////////////////////////////


        // Zeige einen bestimmten Ort
        public void ShowLocationOnMap(object sender, EventArgs ev)
        {
            // sender must be a WkAddress, otherwise the cast throws. xcoord is used as the
            // longitude and ycoord as the latitude.
            WkAddress addr = (WkAddress)sender;
            double dXcoord = addr.xcoord;
            double dYcoord = addr.ycoord;
            // Koord. auf den Kopf stellen, wegen Punkt und Komma:
            string strLon = dXcoord.ToString().Replace(',', '.');
            // Replacing commas makes the numbers culture-independent for the geo URI: under a
            // decimal-comma culture 48,1 becomes 48.1. With ycoord 48.1 and xcoord 11.5 the URI is
            // geo:48.1,11.5.
            string strLat = dYcoord.ToString().Replace(',', '.');
            // in Deutschland muss man mit Komma getrennten Kommazahlen arbeiten
            // ansonsten wird die STandardkarte angezeigt und man muss selbst ein
            // Kreuzchen machen
            string addrSearch = CWKLNG.NOWKT("geo:") +strLat + CWKLNG.NOWKT(",")+ strLon;
            Uri geoUri = Uri.Parse(addrSearch);
            Intent mapIntent = new Intent(Intent.ActionView, geoUri);
            WkActivity.Instance.StartActivity(mapIntent);
        }

        //--------------------------------------------------------------------------------
        // Sonstige Navi, sprich alles außer Mapout

        public void StartOtherNavi(string navApplication, WkAddress addr)
        {
            // navApplication acts as a URI prefix or template. Coordinates come from the address,
            // falling back to its current position when both are zero, and then fill #LAT# and
            // #LON# placeholders or are appended as latitude,longitude. Without coordinates, the
            // address text is URL-encoded and appended instead. The result is opened with
            // ACTION_VIEW, and a failure shows a message and is logged.
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartOtherNavi ")+ navApplication + CWKLNG.COLONBL + addr);
            if (string.IsNullOrEmpty(navApplication))
            {
                return;
            }

            double dXcoord = 0;
            double dYcoord = 0;
            if(addr != null)
            {
                dXcoord = addr.xcoord;
                dYcoord = addr.ycoord;
                // The pair 0,0 is read as "no coordinates", so a destination at exactly that point
                // falls back to the current position or to the address text.
                if(dXcoord == 0 && dYcoord == 0)
                {
                    dXcoord = addr.currentXcoord;
                    dYcoord = addr.currentYcoord;
                }
            }

            string link;
            if(dXcoord != 0 || dYcoord != 0)
            {
                // Koord. auf den Kopf stellen, wegen Punkt und Komma:
                string strLon = dXcoord.ToString().Replace(',', '.');
                string strLat = dYcoord.ToString().Replace(',', '.');

                bool bHandlingFormatierungsFromUser = false;
                // Each pass replaces the placeholder via WkUtil.ReplaceStr, and the loop runs
                // until none is left. The template geo:0,0?q=#LAT#,#LON# with latitude 48.1 and
                // longitude 11.5 therefore becomes geo:0,0?q=48.1,11.5.
                while (navApplication.IndexOf(CWKLNG.NOWKT("#LAT#")) >= 0)
                {
                    bHandlingFormatierungsFromUser = true;
                    WkUtil.ReplaceStr(ref navApplication, CWKLNG.NOWKT("#LAT#"), strLat, false, false);
                }
                while (navApplication.IndexOf(CWKLNG.NOWKT("#LON#")) >= 0)
                {
                    bHandlingFormatierungsFromUser = true;
                    WkUtil.ReplaceStr(ref navApplication, CWKLNG.NOWKT("#LON#"), strLon, false, false);
                }
                // When no placeholder was found the prefix is used as is, with latitude, comma and
                // longitude appended, so geo: becomes geo:48.1,11.5.
                if(bHandlingFormatierungsFromUser)
                {
                    link = navApplication;
                }
                else
                {
                    // default formatting
                    // in Deutschland sieht man nach dem Aufruf der GeoUri nur die Standardkarte

                    link = navApplication + strLat + CWKLNG.NOWKT(",") + strLon;
                }
            }
            else
            {
                // um Fehler zu verhindern
                string strZiel = string.Empty;
                if (addr != null)
                {
                    // The address parts are joined as city, street, house number and country,
                    // separated by CWKLNG.BL, and then URL-encoded as UTF-8, so spaces become + in
                    // the final URI.
                    strZiel = JalreRio.StringUtils.Concat(CWKLNG.BL,
                        addr.City, addr.Street, addr.HouseNo, addr.Country);
                }
                link = navApplication + URLEncoder.Encode(strZiel, CWKLNG.NOWKT("UTF-8"));
            }

            try
            {
                Uri myUri = Uri.Parse(link);
                Intent mapIntent = new Intent(Intent.ActionView, myUri);
                WkActivity.Instance.StartActivity(mapIntent);
            }
            catch (Exception nanfex)
            {
                // Any failure to parse the link or start the activity, for example when no app
                // handles the URI, shows a message box and logs the exception message.
                CWkMessageBox mb = new CWkMessageBox();
                mb.ShowMessageBox(0, CWKLNG.WKT_(3895),CWKLNG.WKT_(79958), CWKLNG.WKT_(282),
                                  (s, r) => { });
                WkEnvironment.Instance.Logger.error(CWKLNG.WKT_(79958) +
                    CWKLNG.CR + nanfex.Message);
            }
        }

        // Own Method to Start Navigation on ZenmeFen
        public void StartNaviZenmeFen(WkAddress addr, string[] Wegepunkte, WkVehicleProfile vehicleProfile)
        {
            // Loads LORRIRIA.ZalvaFen from the ZalvaFen assembly by reflection, so no compile-time
            // reference to that library is needed. If it cannot be loaded, the error is logged and
            // the method returns without navigating.
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartNaviZenmeFen ") + CWKLNG.COLONBL + addr);
            Type myStaticClassType;

            try
            {
                // gibt's ZenmeFen? .. hier LORRIRIA.ZalvaFen wg Link-Binding zum generischen ZalvaFen!
                myStaticClassType = Type.GetType(CWKLNG.NOWKT("LORRIRIA.ZalvaFen,ZalvaFen"), true);
                if (myStaticClassType == null)
                {
                    return;
                }
                else
                {
                    WkEnvironment.Instance.Logger.log("ZenmeFen: success");

                }
                // OK, ZenmeFen steht zur Verfügung:
            }
            catch (Exception exBinding)
            {
                WkEnvironment.Instance.Logger.error("ZenmeFen: "+ exBinding.ToString());
                return;
            }
            // start im UI Thread
            WkActivity.Instance.RunOnUiThread(() => {
                
                // Everything from here runs on the UI thread, in this order: Init with the
                // activity and a status handler, then StartZenmeFenNavigation, then a switch to
                // the home screen after 500 ms that moves this app to the background.
                WkEnvironment.Instance.Logger.log("ZenmeFen: success 1");
                // Status handler for navigation events. Its sender must be an IWkNavigationInfo,
                // and an event reaches m_NavInfoCallback only when a callback is set and
                // ApiVersion is non-empty.
                EventHandler evh = (s2, r2) =>
                {
                    WkEnvironment.Instance.Logger.log("ZenmeFen: success 2");
                    IWkNavigationInfo info = ((IWkNavigationInfo)s2);
                    if (!string.IsNullOrEmpty(info.ApiVersion))
                    {
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("listen.ApiVersion ") + info.ApiVersion);
                    }
                    eNavigationStatus myStat = info.NavigationStatus;
                    if (m_NavInfoCallback != null && !string.IsNullOrEmpty(info.ApiVersion))
                    {
                        m_NavInfoCallback(info, EventArgs.Empty);
                    }
                };

                // Der NavigationIfo-Collector (Eventcapureing)
                object[] initArg = { WkActivity.Instance, evh };
                // Init must run before StartZenmeFenNavigation so the status handler is in place
                // when the first navigation events arrive.
                MethodInfo aGetListenClass = myStaticClassType.GetMethod(CWKLNG.NOWKT("Init"));
                // Init is invoked as a static method with a null target; it runs before the
                // navigation start so the status handler is registered first.
                aGetListenClass.Invoke(null, initArg);

                ////////////////////////////////////////////////////////////////////////////////////

                // Ziel abschicken
                // Wegepunkte nicht unterstützt
                object[] sendeZielAnNavigationMethodArguments = { addr?.ycoord, addr?.xcoord, null, vehicleProfile };
                aGetListenClass = myStaticClassType.GetMethod(CWKLNG.NOWKT("StartZenmeFenNavigation"));
                aGetListenClass.Invoke(null, sendeZielAnNavigationMethodArguments);

                // ist schon auf der UI-Ebene
                var retard = new WkRetardEventHandler(500, (s, r) =>
                {
                    // PerformAction with Home starts the launcher in a new task, which hides this
                    // app while the navigation runs.
                    WkEnvironment.Instance.Logger.log("ZenmeFen: success 3");
                    // close the app
                    PerformAction(WkButtonType.Home);
                });
            });
            return;
        }

        // Own Method to Start Navigation on Maptrip
        // iStartOption
        // Option 0 = Direkt Navi (default)
        // Option 1 = EcoNavi
        // Option 2 = FollowMeNavi
        // Option 3 = EcoFollowMe
        // +100 NavTahData
        public void StartNaviMaptrip(WkAddress addr, string[] Wegepunkte, string strRefrouteFile, WkVehicleProfile vehicleProfile,
                                     int iStartOption, int iDelayStart, int iDelayRun, 
                                     string strFollowMeID, EventHandler evhFollowMeResult)
        {
            // Works in stages. It loads LORRIRIA.LORRIRIABinding by reflection and calls
            // StartNavigation, then after a delay calls InitDeviceName with a status handler,
            // provided CAndroidUtils.IsAppRunning does not report 0. Each status event waits the
            // same delay, and the first one reporting InitOk sends either the destination or the
            // reference route 400 ms later. Errors during setup are logged and shown in a message
            // box.
            WkEnvironment.Instance.Logger.log("StartNaviMaptrip " + iStartOption + CWKLNG.COLONBL + addr);
            string strMsg = "";
            try
            {
                // gibt's Maptrip?
                Type myStaticClassType;
                try
                {
                    myStaticClassType = Type.GetType(CWKLNG.NOWKT("LORRIRIA.LORRIRIABinding,LORRIRIABinding_XForms"), true);
                    if (myStaticClassType == null)
                    {
                        WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("StartNaviMaptrip(addr, Wegepunkte, RefrouteFile): Type.GetType fail"));
                        return;
                    }
                }
                catch (Exception exType)
                {
                    WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("StartNaviMaptrip(addr, Wegepunkte, RefrouteFile): " + exType.Message));
                    return;
                }
                // OK, MAPTRIP steht zur Verfügung:
                double dYcoord = 0;
                // With a null address both coordinates stay 0 and are sent as such.
                double dXcoord = 0;
                if (addr != null)
                {
                    dXcoord = addr.xcoord;
                    dYcoord = addr.ycoord;
                }

                // Vor dem Starten der App: PowerSave Up!
                object[] stop60methodArguments =  { WkActivity.Instance, 0 };
                MethodInfo aMIBindingMethodInfo = myStaticClassType.GetMethod(CWKLNG.NOWKT("StartNavigation"));
                // StartNavigation receives the activity and 0, and it is called before any delay
                // starts.
                aMIBindingMethodInfo.Invoke(null, stop60methodArguments);
                // Values below 1 fall back to 4 seconds for the first start and 2 seconds for
                // later starts. For example, iDelayStart 0 on the first call gives 4 multiplied by
                // SECONDS2MILLISECONDS.
                if (iDelayStart < 1)
                {
                    iDelayStart = 4;
                }
                if (iDelayRun < 1)
                {
                    iDelayRun = 2;
                }
                int iDelay = CWKLNG.SECONDS2MILLISECONDS * iDelayStart;

                // m_bInitialStart is static, so after the first call in the process every later
                // call uses iDelayRun, even when made on a newly constructed adapter.
                if (m_bInitialStart)
                {
                    m_bInitialStart = false;
                }
                else
                {
                    iDelay = CWKLNG.SECONDS2MILLISECONDS * iDelayRun;
                }

                // This flag is captured by the status handler so that one StartNaviMaptrip call
                // sends its destination once, no matter how many later status events report
                // InitOk.
                bool aNavigationIsRunning = false;
                // The handler expects its sender to be an IWkNavigationInfo; the binding receives
                // it through the InitDeviceName arguments built below.
                EventHandler initOkHandler = (s2, r2) =>
                {
                    WkEnvironment.Instance.Logger.error("StartNaviMaptrip invokes evh " + s2);
                    // Each status event is processed only after iDelay milliseconds, and the
                    // forwarding to m_NavInfoCallback below happens after the same delay.
                    WkRetardEventHandler retard = new WkRetardEventHandler(iDelay, (s3, r3) =>
                    {
                        IWkNavigationInfo info = (IWkNavigationInfo)s2;
                        eNavigationStatus myStat = info.NavigationStatus;
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LORRIRIA Callback InitOk=") + info.InitOk + CWKLNG.NOWKT("/") + aNavigationIsRunning + CWKLNG.NOWKT(" ApiVersion=") + info.ApiVersion);
                        // The destination is sent only while InitOk is true and nothing has been
                        // sent yet. Events arriving earlier with InitOk false are only forwarded
                        // to the callback.
                        if (info.InitOk && !aNavigationIsRunning)
                        {
                            if (String.IsNullOrEmpty(strRefrouteFile))
                            {
                                // Without a reference route file, SendeZielAnNavigation receives
                                // latitude, longitude, waypoints, 100, vehicle profile, start
                                // option and follow-me ID in that order.
                                object[] sendeZielAnNavigationMethodArguments = { dYcoord, dXcoord, Wegepunkte, 100, vehicleProfile, iStartOption, strFollowMeID };
                                aMIBindingMethodInfo = myStaticClassType.GetMethod(CWKLNG.NOWKT("SendeZielAnNavigation"));
                                // pull the trigger
                                WkRetardEventHandler retard_2 = new WkRetardEventHandler(400,
                                (s, r) =>
                                {
                                    aMIBindingMethodInfo.Invoke(null, sendeZielAnNavigationMethodArguments);
                                });
                            }
                            else
                            {
                                // With ReferenceRoute
                                object[] sendeZielAnNavigationMethodArguments = { strRefrouteFile, false, vehicleProfile, strFollowMeID };
                                // With a reference route file, StartReferenceRoute receives the
                                // file, false, the vehicle profile and the follow-me ID, and the
                                // coordinates are not used.
                                aMIBindingMethodInfo = myStaticClassType.GetMethod(CWKLNG.NOWKT("StartReferenceRoute"));
                                // pull the trigger
                                WkRetardEventHandler retard_2 = new WkRetardEventHandler(400,
                                    (s, r) =>
                                    {
                                        aMIBindingMethodInfo.Invoke(null, sendeZielAnNavigationMethodArguments);
                                    });
                                aNavigationIsRunning = true;
                            }
                            aNavigationIsRunning = true;
                        }

                        // The callback is reached for every delayed status event that carries an
                        // ApiVersion, including those that arrive after the destination was sent.
                        if (m_NavInfoCallback != null && !string.IsNullOrEmpty(info.ApiVersion))
                        {
                            m_NavInfoCallback(info, EventArgs.Empty);
                        }
                    });
                };

                // ein Delay, damit Maptrip auch läuft ==> Aufgabe des EventHandlers
                // Der NavigationIfo-Collector (Eventcapureing)
                // NEW ARGUMENTS, FollowMeID and FollowMeNaviStartEventHandler
                object[] initArg = { WkActivity.Instance, initOkHandler, WkDeviceId, evhFollowMeResult };
                // After iDelay the binding's InitDeviceName receives the activity, the status
                // handler, WkDeviceId and the follow-me result handler.
                new WkRetardEventHandler(iDelay, (s2, r2) =>
                {
                    // When CAndroidUtils.IsAppRunning reports 0 for WkExtAppUri.MapTripLic, this
                    // delayed step ends silently, so neither status events nor a destination
                    // follow.
                    if (CAndroidUtils.IsAppRunning(WkExtAppUri.MapTripLic) == 0)
                    {
                        return;
                    }
                    aMIBindingMethodInfo =  myStaticClassType.GetMethod(CWKLNG.NOWKT("InitDeviceName"));

                    aMIBindingMethodInfo.Invoke(null, initArg);
                });
                return;
            }
            catch (ActivityNotFoundException anfex)
            {
                // Only errors thrown during setup reach these catch blocks. Errors inside the
                // delayed handlers happen after this method has returned and are not caught here.
                strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(72907), CWKLNG.NOWKT("NaviMaptrip"));
                WkEnvironment.Instance.Logger.error(strMsg + CWKLNG.CR + anfex.ToString());
            }
            catch (Exception ianfex)
            {
                strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(72908)) + CWKLNG.BL + ianfex.ToString();
                WkEnvironment.Instance.Logger.error(strMsg);
            }
            CWkMessageBox mb = new CWkMessageBox();
            mb.ShowMessageBox(0, JalreRio.LNG.DE(CWKLNG.WKT_(3895)), strMsg,
                              JalreRio.LNG.DE(CWKLNG.WKT_(22799)), (s, r) => { });
            return;
        }


        /// <summary>
        /// Event-handler form: uses sender as the number when it is a string, and otherwise opens
        /// an empty dialer.
        /// </summary>
        public void StartPhone(object sender, EventArgs ev)
        {
            string strPhoneNum = "";
            if(sender != null && sender is string)
            {
                strPhoneNum = (string)sender;
            }
            StartPhone(strPhoneNum);
        }

        ////////////////////////////////////////////////////////////////////////////////////

        // Prüfen ob die App installiert ist einschließlich Installlizenzen
        // action Registerwert für den Intent
        // result true "App kann instantiiert werden"
        public bool IsPackageAvailable(string action)
        {
            // action is treated as a package name. The package counts as available when the
            // package manager can build a launch intent for it, so an installed package without a
            // launcher activity reports false.
            try
            {
                Intent launchIntent = WkActivity.Instance.PackageManager.GetLaunchIntentForPackage(action);
                return (launchIntent != null);
            }
            catch
            {
                return false;
            }
        }


        // gibt es eine apk-Innenversion?
        // try to read the xml from the manifest
        public string GetExternVersion(string path)
        {
            // Opens the file as a zip archive and copies the AndroidManifest.xml entry into memory
            // before passing it to ParseVersionName. Inside an APK that entry is stored as binary
            // XML, not plain text. Any failure, including a missing entry, yields null.
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }
            ZipFile f = null;
            System.IO.Stream inputf = null;
            try
            {
                f = new ZipFile(path);
                ZipEntry ze = f.GetEntry(CWKLNG.NOWKT("AndroidManifest.xml"));
                if (ze == null)
                {
                    throw new WkException(CWKLNG.NOWKT("Cannot find AndroidManifest.xml in apk"));
                }
                bool blub2 = ze.IsDirectory;
                long l2 = ze.CompressedSize;
                inputf = f.GetInputStream(ze);
                using (MemoryStream ms = new MemoryStream())
                {
                    inputf.CopyTo(ms);
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    return ParseVersionName(ms);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string ParseVersionName(System.IO.Stream inputStream)
        {
            return null;
        }
        //------------------------------------------------------------------------------
        // der Service wieder runterfahren
        private void DoStopServices(int recode, int timeoutInSec)
        {
            // Works in three phases over m_StartedServices: it asks every worker to stop, then
            // polls once a second and stops the service intent of each worker that reports
            // StopDone, and finally forces StopService for workers whose intent is still running.
            WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.NOWKT("Stop {0} services ..."), m_StartedServices.Count));

            IWkServiceWorker aWorker;
            Intent aCurrwntIntent;
            bool bAllStopped;
            foreach (DictionaryEntry ssE in m_StartedServices)
            {
                aWorker = (IWkServiceWorker)ssE.Key;
                WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.NOWKT("Stoprequest Service {0}"), aWorker.Name));
                aWorker.StopRequest();
            }

            // app wird in 3 sekunden geschlossen, wieder eine Sekunde davon wegnehmen
            WkUtil.Sleep(1200);
            // The first pause uses up one second of the budget, so timeoutInSec 90 allows at most
            // 89 polling rounds. With timeoutInSec 1 the budget drops to 0, and the do-while still
            // makes exactly one pass.
            timeoutInSec -= 1;
            bAllStopped = true;
            try {
                // die gawken sich nach ein sekunden so lange sie tun müssen
                do
                {
                    bAllStopped = true;
                    foreach (DictionaryEntry currWkService in m_StartedServices)
                    {
                        aWorker = (IWkServiceWorker)currWkService.Key;
                        if(aWorker.StopDone())
                        {
                            // intent stoppen falls noch nicht passiert.
                            if (!aWorker.IntentStopped)
                            {
                                // Entries map each worker to the Intent stored by StartService.
                                // IntentStopped marks that StopService was already called, so
                                // later rounds do not call it again for that worker.
                                aCurrwntIntent = (Intent)m_StartedServices[currWkService.Key];
                                try {
                                    WkActivity.Instance.StopService(aCurrwntIntent);
                                    aWorker.IntentStopped = true;
                                    WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.NOWKT("Service {0} gestoppt."), aWorker.Name));
                                }
                                catch (Exception exIntent) {
                                    WkEnvironment.Instance.Logger.error(JalreRio.LNG.DE(CWKLNG.NOWKT("Fehler beim Stoppen von Service {0}: {1}"),aWorker.Name,exIntent.ToString()));
                                }
                            }
                        }
                        else
                        {
                            bAllStopped = false;
                        }
                    }
                    if (bAllStopped)
                    {
                        break;
                    }
                    WkUtil.Sleep(1000);
                    timeoutInSec -= 1;
                } while (timeoutInSec > 0);
            }
            catch (Exception excStop)
            {
                string strMsg = excStop.ToString();
                WkEnvironment.Instance.Logger.error(JalreRio.LNG.DE(CWKLNG.NOWKT("Fehler beim Stoppen der Services: {0}"),excStop.ToString()));
            }

            // ggf alles, was noch klappert stoppen
            if (!bAllStopped)
            {
                // Runs when the last completed poll still found a worker not done. Such workers
                // get StopService regardless, and IntentStopped is not set on this path.
                foreach (DictionaryEntry currWkService in m_StartedServices)
                {
                    aWorker = (IWkServiceWorker)currWkService.Key;
                    if (!aWorker.IntentStopped)
                    {
                        aCurrwntIntent = (Intent)m_StartedServices[aWorker];
                        try
                        {
                            WkActivity.Instance.StopService(aCurrwntIntent);
                            WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.NOWKT("Service {0} gestoppt (force)."), aWorker.Name));
                        }
                        catch (Exception exIntent)
                        {
                            WkEnvironment.Instance.Logger.error(JalreRio.LNG.DE(CWKLNG.NOWKT("Fehler beim Stoppen (force) von Service {0}: {1}"), aWorker.Name, exIntent.ToString()));
                        }
                    }
                }
            }
            WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.NOWKT("Services gestoppt!")));
        }

        /// <summary>
        /// Set at the start of FinishApp and not reset anywhere here, so it stays true for the rest
        /// of the process.
        /// </summary>
        public bool IsFinishing { get; private set; }

        // Beenden der App.
        public void FinishApp(int recode, int timeoutInSec)
        {
            // Shutdown order: stop the location service, unregister and dispose the power and
            // Bluetooth receivers, and stop the device modules. Then, inside the wait cursor's
            // callback, it requests the business implementation to stop, stops the services and
            // the sound, waits for the business part and the modules, closes the log, finishes the
            // activity and kills the process one second later.
            IsFinishing = true;
            try
            { 
                // sofort die App Termination ankünden
                // ==> bei Android weekst auch der GeoInt früher
                WkLocationService.StopService();

                // If one of these calls throws, for example when a receiver was never registered,
                // the rest of this block is skipped and the error is ignored.
                WkActivity.Instance.UnregisterReceiver(PowerConnectionReceiver.Instance);
                PowerConnectionReceiver.Instance.Dispose();
                WkActivity.Instance.UnregisterReceiver(BTReceiver.Instance);
                BTReceiver.Instance.Dispose();
            }
            catch {
                // Bei Exception tu' mal nix
            }
            // stop device specific modules
            WkDeviceSpecificModules.Instance.StopModules();
            IWkWaitCursor cur = WaitCursor();
            // The message and 60 are handed to the cursor. Every remaining shutdown step runs
            // inside this callback rather than on the caller's thread.
            cur.Start(JalreRio.LNG.DE(CWKLNG.WKT_(75626)) + CWKLNG.NOWKT(" ..."), 60, (s, r) =>
            {
                // After a one-second pause, a business implementation that does not implement
                // IWkStoppable is skipped here. Below, the ?? true counts such an implementation
                // as already stopped.
                WkUtil.Sleep(1000);
                (WkActivity.Instance.m_BusinessImplementierung as IWkStoppable)?.StopRequest();
                bool doKillProcess = true;
                if (doKillProcess)
                {
                    // Service wieder runterfahren
                    DoStopServices(recode, timeoutInSec);
                }

                // stop sounds restarted by GeoInt
                GetSoundGenerator().StopSound();

                int i = 0;
                bool StoppedBusinessImpl = false;
                bool StoppedDeviceModules = false;

                // Um den Sanduhrencursor im UI Thread aufzudröseln muss ich den Main-Thread verlassen!
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Stop Components ... "));
                // Durch halten der BusinessApp schließt die App nicht.
                do
                {
                    // Each round sleeps one second before checking. The counter check breaks out
                    // on the twelfth round, about twelve seconds in, whether or not both parts
                    // have reported done.
                    WkUtil.Sleep(1000);
                    // schausolang halten, bis alle herunter geahren sind
                    if(i++ > 10)
                    {
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Force Stop Components ... Done"));
                        WkEnvironment.Instance.Logger.Flush();
                        break;
                    }
                    if (!StoppedBusinessImpl)
                    {
                        // Once a part reports done it is not polled again; StopDone is asked only
                        // until it first returns true.
                        StoppedBusinessImpl = (WkActivity.Instance.m_BusinessImplementierung as IWkStoppable)?.StopDone() ?? true;
                        if (StoppedBusinessImpl)
                        {
                            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("BusinessImplementierung Stop ... Done"));
                            WkEnvironment.Instance.Logger.Flush();
                        }
                    }
                    if (!StoppedDeviceModules)
                    {
                        StoppedDeviceModules = WkDeviceSpecificModules.Instance.StopDone();
                        if(StoppedDeviceModules)
                        {
                            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DeviceSpecificModules Stop ... Done"));
                        }
                    }
                } while (!StoppedBusinessImpl || !StoppedDeviceModules);
                // Log Ausgabe
                WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.WKT_(72915)));
                if (doKillProcess)
                {
                    // The log is closed rather than just flushed because the process is killed
                    // afterwards.
                    WkEnvironment.Instance.Logger.Close();
                }
                else
                {
                    // without Close
                    WkEnvironment.Instance.Logger.Flush();
                }
                // die App herunterfahren
                WkActivity.Instance.RunOnUiThread(() =>
                {
                        // Cancel and Finish run on the UI thread, and the process kill is
                        // scheduled one second after Finish through WkRetardEventHandler.
                        cur.Cancel();
                        WkActivity.Instance.Finish();
                        if (doKillProcess)
                        {
                            new WkRetardEventHandler(1000, (s2, r2) =>
                            {
                                // Kills this app's own process. An exception from the kill is
                                // ignored, since nothing else remains to be done at that point.
                                int iPID = Process.MyPid();
                                try
                                {
                                    Process.KillProcess(iPID);
                                }
                                catch
                                {
                                    // Bei Exception tu' mal nix
                                }
                            });
                        }
                });
            });
        }

        /// <summary>
        /// Passes nonRoot to Activity.MoveTaskToBack. With false, the call works only when this
        /// activity is the root of its task; the return value tells whether the task was actually
        /// moved.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            // false bei Exception, die Task muss ggf. ganz runterfahren.
            return WkActivity.Instance.MoveTaskToBack(nonRoot);
        }

        //--------------------------
        // And my Service Workers
        public void StartService(IWkServiceWorker worker)
        {
            // für den Fall, das es den Worker schon gibt
            try
            {
                // A worker that is already in the table has its previous service intent stopped
                // and its entry removed first, so the Hashtable.Add below does not throw for a
                // duplicate key. Errors during this cleanup are logged and otherwise ignored.
                if (m_StartedServices.ContainsKey(worker))
                {
                    WkActivity.Instance.StopService((Intent)m_StartedServices[worker]);
                    // remove anyway
                    m_StartedServices.Remove(worker);
                }
            }
            catch (Exception exsWkr)
            {
                // Reinigung hat Exception: Ursache unbekannt!
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Startservice1 ") + exsWkr.ToString());
                // Da ist ein Fehler passiert, den wir ignorieren)
            }
            try
            {
                // Prepare hands the worker and a 20-second period to ServiceAdapter before the
                // service is started. The intent itself only names the ServiceAdapter class and
                // carries no worker data.
                int iPeriodInSeconds = 20;
                ServiceAdapter.Prepare(worker, iPeriodInSeconds); // weitere info
                Intent myIntent = new Intent(WkActivity.Instance, typeof(ServiceAdapter));
                ComponentName myComp = myIntent.Component;
                WkActivity.Instance.StartService(myIntent);

                // und merk' dir ihn
                m_StartedServices.Add(worker, myIntent);
            }
            catch (Exception exsWkr)
            {
                // Start des Service hat eine Exception geworfen. Ursache unbekannt!
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Startservice2 ") + exsWkr.ToString());
                // Da ist wohl auch ein Fehler aufgetreten, den wir ignorieren.
            }
        }

        /// <summary>
        /// Calls the object's FkTForUIThread with null on the UI thread; the caller does not wait
        /// for it.
        /// </summary>
        public void RunOnUiThread(IHasFktForUIThread process)
        {
            WkActivity.Instance.RunOnUiThread(() =>
            {
                process.FkTForUIThread(null);
            });
        }

        // UI Thread
        public void RunOnUiThread(Action process)
        { 
            // A null action is ignored rather than being posted to the UI thread.
            if(process != null)
            {
                WkActivity.Instance.RunOnUiThread(process);
            }
        }

        /// <summary>
        /// Blocks the caller until process has run on the UI thread. A new auto-reset handle is
        /// created for each call, so concurrent callers each wait only for their own action.
        /// </summary>
        public void RunOnUiThreadSync(Action process)
        { 
        
            EventWaitHandle m_WaitHandleForModalProcessing = new EventWaitHandle(false, EventResetMode.AutoReset);
            RunOnUiThread(() =>
            {
                process();
                m_WaitHandleForModalProcessing.Set();
            });
            // Warten bis das Event aufwacht
            m_WaitHandleForModalProcessing.WaitOne();
        }

        // Einmal einen GPS bekommen, dann Service nerved
        // gibt eben nur einmal einen GPS-Punkt
        public void StartGPSAsync(WkScheduler<IWkLocation> setter)
        {
            // Requests permission group 9 and then starts location tracking from the callback
            // without reading the granted flag. The setter later receives locations through
            // WkLocationService.
            ShowRequestPermission(9, null, (s, r) => {
                StartGPSIntern(setter);
            });
        }

        /// <summary>
        /// Does nothing while WkLocationService is already running, so a second request before the
        /// first fix neither restarts the service nor replaces its setter. Otherwise the service is
        /// prepared with the setter, the LocationManager and 10, and then started.
        /// </summary>
        public static void StartGPSIntern(WkScheduler<IWkLocation> setter)
        {
            if (WkLocationService.ServiceIsRunning)
            {
                // noch nicht an die GPS-Daten gekomment ==> ignorieren 
                // beim nächsten Mal oder Scheduler wieder servieren
                return;
            }
            LocationManager locationManager = WkActivity.Instance.GetSystemService(Context.LocationService) as LocationManager;
            // Service-Adapter bereit machen
            WkLocationService.Prepare(setter, locationManager, 10);
            // Service starten
            WkLocationService.StartService();
        }

        /// <summary>
        /// Uses the provider name chosen by WkLocationService and returns null until one has been
        /// set. A provider without a last fix passes null to WkLocation.Create, and any exception,
        /// for example from a missing location permission, also yields null.
        /// </summary>
        public IWkLocation GetLastKnownLocation()
        {
            LocationManager locationManager = WkActivity.Instance.GetSystemService(Context.LocationService) as LocationManager;
            string strProvider = WkLocationService.Provider;
            if(String.IsNullOrEmpty(strProvider))
            {
                return null;
            }
            try
            {
                Location loc = locationManager.GetLastKnownLocation(strProvider);
                return WkLocation.Create(loc);
            }
            catch
            {
                // eben nix da
                return null;
            }
        }

        ////////////////////////////////////////////////////////////////////////////////////

        public void Download(WkUrl url, System.Net.DownloadDataCompletedEventHandler DownloadCompleted)
        {
            // The caller's handler is attached directly, so it receives the raw
            // DownloadDataCompletedEventArgs, including Error and Cancelled, and nothing is
            // written to disk.
            WebClient webClient = new WebClient();
            webClient.DownloadDataCompleted += DownloadCompleted;
            System.Uri uri = new System.Uri(url.GetFileUrlString());
            webClient.DownloadDataAsync(uri);
        }


        /// <summary>
        /// The target path is GetUpdateDir() plus targetfile, joined by plain concatenation, so the
        /// update directory must end with a separator: /data/upd/ with app.apk gives
        /// /data/upd/app.apk.
        /// </summary>
        public void Download(WkUrl url, string targetfile, EventHandler downloadCompleted)
        {
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DownloadAsync() Start"));

            WebClient webClient = new WebClient();
            webClient.DownloadDataCompleted += new System.Net.DownloadDataCompletedEventHandler((sender, e) =>
               {
                   // A failed or cancelled download writes no file, and the handler is called
                   // without it; otherwise it is called after the file is written.
                   if (e.Cancelled || e.Error != null)
                   {
                       WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("DownloadAsync() failed ") + (e.Error != null ? e.Error.ToString() : CWKLNG.NOWKT("cancelled")));
                       downloadCompleted(this, new EventArgs());
                       return;
                   }
                   // A null Result without an error makes the handler return without calling
                   // downloadCompleted.
                   byte[] buffer = e.Result;
                   if (buffer == null)
                       return;
                   // FileOutputStream replaces any existing file of the same name before the bytes
                   // are written.
                   using (FileOutputStream outF = new FileOutputStream(WkEnvironment.Instance.GetUpdateDir() + targetfile))
                   {
                       outF.Write(buffer);
                       outF.Close();
                   }
                   downloadCompleted(this, new EventArgs());
               });

            System.Uri uri = new System.Uri(url.GetFileUrlString());
            webClient.DownloadDataAsync(uri);
        }

        /// <summary>
        /// Synchronous variant: it blocks the caller for the whole download, lets WebClient
        /// exceptions propagate, and returns the number of bytes written.
        /// </summary>
        public int Download(WkUrl url, string targetfile)
        {
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Download() Start"));

            WebClient webClient = new WebClient();
            byte[] buffer = webClient.DownloadData(url.GetFileUrlString());
            using (FileOutputStream outF = new FileOutputStream(WkEnvironment.Instance.GetUpdateDir() + targetfile))
            {
                outF.Write(buffer);
                outF.Close();
            }

            return buffer.Length;
        }

        public long LoadFromAsset(string fileName, byte[] buffer, out long streamlength)
        {
            // Results: -2 for an empty name, -3 when opening or reading fails, the stream length
            // (or -1 for a stream that cannot seek) when buffer is null or empty, and otherwise
            // the count from a single Read call. streamlength keeps any value that was set before
            // a failure.
            streamlength = -1;
            if (string.IsNullOrEmpty(fileName))
            {
                return -2;
            }
            System.IO.Stream assetStream = null;
            try
            {
                assetStream = WkActivity.Instance.Resources.Assets.Open(fileName);
                if (assetStream.CanSeek)
                {
                    streamlength = assetStream.Length;
                }

                if (buffer == null || buffer.Length == 0)
                {
                    return streamlength;
                }

                // One Read call may return fewer bytes than buffer.Length even when the asset is
                // larger; the count actually read is returned.
                return assetStream.Read(buffer, 0, buffer.Length);
            }
            catch
            {
                // Wenn die Datei nicht vorhanden kommen wir hierhin
                // egal
            }
            finally
            {
                if (assetStream != null)
                {
                    assetStream.Close();
                }
            }
            return -3;
        }

        // Listet alle Dateien im Folder Asset auf
        // erwartet die Eingabe oder auch nicht
        public String[] GetAssetList(string path)
        {
            // A null path gives null. An empty string lists the root of the assets folder, as
            // AssetManager.List does for that value.
            if (path == null)
            {
                // das gibt einen Fehler
                return null;
            }

            try
            {
                return WkActivity.Instance.Resources.Assets.List(path);
            }
            catch
            {
                return null;
            }

        }

        // die Datei wird aus dem Assetfolder geladen
        public XmlDocument LoadXmlFromAsset(string fileName)
        {
            // Returns the parsed document, or null for an empty name, a missing asset or invalid
            // XML; the stream is closed in every case.
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            System.IO.Stream assetStream = null;
            try
            {
                XmlDocument assetXml = new XmlDocument();
                // With XmlResolver set to null, loading does not fetch external resources such as
                // DTDs referenced by the asset.
                assetXml.XmlResolver = null;
                assetStream = WkActivity.Instance.Resources.Assets.Open(fileName);
                assetXml.Load(assetStream);

                return assetXml;
            }
            catch
            {
                // Wenn die Datei nicht vorhanden kommen wir hierhin
                // egal
            }
            finally
            {
                if (assetStream != null)
                {
                    assetStream.Close();
                }
            }
            return null;
        }

        ////////////////////////////////////////////////////////////////////////////////////


        // Die App soll deinstalliert werden
        // package-Name
        // Das Ergebnis wird an OnActivtyResult weitergeleitet
        public bool UninstallApplication(string packageName, EventHandler OnActivityResult)
        {
            // Opens the system uninstall dialog for package:<packageName> and routes its result
            // under REQUEST_CODE_UninstallApplication. A null handler makes RegisterActivityResult
            // return -1, and a negative request code starts the dialog as a plain activity, with
            // no result delivered.
            if (string.IsNullOrEmpty(packageName))
            {
                return false;
            }
            try
            {
                Uri uri = Uri.Parse(CWKLNG.NOWKT("package:") + packageName);
                Intent intent = new Intent(Intent.ActionDelete, uri);
                int RequestCode = Instance.RegisterActivityResult(OnActivityResult, AndroidOsAdapter.REQUEST_CODE_UninstallApplication);
                WkActivity.Instance.StartActivityForResult(intent, RequestCode);
                return true;
            }
            catch (Exception ex)
            {
                string strMsg = CWKLNG.NOWKT("Exception UninstallApplication\n") + ex.ToString();
                JalreRio.CWkError.Instance.SetError(strMsg);
                JalreRio.WkEnvironment.Instance.Logger.error(strMsg);
                return false;
            }
        }


        // Installiert alle Apks o. Valralix Apk aus targetApkFileDir
        // asynchron
        public bool InstallAndUpdateApksFromDir(string targetApkFileDir)
        {
            // Accepts either a single file path or a directory, which is scanned for files
            // carrying the update package extension. Paths containing this app's package name are
            // moved to the front, and each file is handed to the installer in a new task with no
            // result handler. Returns true for any non-empty argument, even when no file was
            // found.
            if (String.IsNullOrEmpty(targetApkFileDir))
            {
                return false;
            }

            var apkList = new List<string>();
            if (WkFileUtils.Exists(targetApkFileDir))
            {
                // Es wurde nicht der Pfad übergeben, sondern eine konkrete Datei
                apkList = new List<string>();
                apkList.Add(targetApkFileDir);
            }
            else
            {
                apkList = new List<String>(WkFileUtils.GetFileList(targetApkFileDir,
                    CWKLNG.NOWKT("*") + WkEnvironment.Instance.GetUpdatePackageExtension()));
            }
            //
            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Update ohne WkShell, installs: ")+apkList);
            JalreRio.WkEnvironment.Instance.Logger.Flush();
            // Valralix Apk muss ggf. in WkShell aktualisiert werden. 
            // Erst mal sortieren
            string key = WkActivity.Instance.BaseContext.PackageName;

            // With package a.b, the list [x.apk, a.b.apk] sorts to [a.b.apk, x.apk]. List.Sort is
            // not stable, so entries that do not match may change their relative order.
            apkList.Sort(CompareByKey(key));
            // danach jede apk installieren
            foreach (var apk in apkList)
            {
                InstallApplicationFromFile(apk, true, null);
            }
            return true;
        }

        /// <summary>
        /// Builds a comparison that sorts the entries containing the key first
        /// </summary>
        /// <param name="packageName"></param>
        /// <returns></returns>
        private static Comparison<String> CompareByKey(string packageName)
        {
            // Wraps IsKey with the key captured, producing a Comparison that List.Sort can use.
            var comparison = new Comparison<string>((str1, str2) =>
            {
                return IsKey(str1, str2, packageName);
            });
            return comparison;
        }

        /// <summary>
        /// Returns -1 when str1 contains the key, 1 when only str2 contains it, and 0 when neither
        /// does, so only the containment of the key decides the order.
        /// </summary>
        private static int IsKey(string str1, string str2, string key)
        {
            if (str1.Contains(key))
            {
                return -1;
            }

            if (str2.Contains(key))
            {
                return 1;
            }
            return 0;
        }


        // Installiert alle Apks o. Valralix Apk aus targetApkFileDir mit der WkShell und startet diese
        // asynchron
        public bool InstallAndUpdateApksFromDirUsingWkShell(string targetApkFileDir)
        {
            // Builds a comma-separated list from one file path or from every matching file in a
            // directory, then starts the WkShell package with INSTALL=<list>, START=<this package>
            // and EXIT=2. With no files, only START and EXIT are sent. After a successful launch
            // this app is finished two seconds later with a 90-second service timeout; a failed
            // launch throws an exception instead of returning false.
            if (String.IsNullOrEmpty(targetApkFileDir))
            {
                return false;
            }
            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Update mit WkShell:")+targetApkFileDir);
            string apkFilesAsNamList = null;

            if (WkFileUtils.Exists(targetApkFileDir))
            {
                apkFilesAsNamList = targetApkFileDir;
            }
            else
            {

                string[] apkList = WkFileUtils.GetFileList(targetApkFileDir,
                    CWKLNG.NOWKT("*") + WkEnvironment.Instance.GetUpdatePackageExtension());
                if (apkList != null && apkList.Length != 0)
                {
                    apkFilesAsNamList = apkList[0];

                    for (int i = 1; i < apkList.Length; i++)
                    {
                        // Empty entries after the first are skipped, so files a.apk, empty and
                        // b.apk yield INSTALL=a.apk,b.apk.
                        if (!string.IsNullOrEmpty(apkList[i]))
                        {
                            apkFilesAsNamList = apkFilesAsNamList + CWKLNG.NOWKT(",") + apkList[i];
                        }
                    }
                }
            }
            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Update mit WkShell, installs:") + apkFilesAsNamList);
            JalreRio.WkEnvironment.Instance.Logger.Flush();
            bool success;
            if (!string.IsNullOrEmpty(apkFilesAsNamList))
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Update StartWkShell:")+CWKLNG.NOWKT("Valralix.WkShell"),
                    CWKLNG.NOWKT("INSTALL=") + apkFilesAsNamList, CWKLNG.NOWKT("START=") + WkActivity.Instance.BaseContext.PackageName);
                success = BusinessLogik.MobileMain.GetOsAdapter().StartActivity(CWKLNG.NOWKT("Valralix.WkShell"),
                  CWKLNG.NOWKT("INSTALL=") + apkFilesAsNamList, CWKLNG.NOWKT("START=") + WkActivity.Instance.BaseContext.PackageName, CWKLNG.NOWKT("EXIT=2"));
            }
            else
            {
                success = BusinessLogik.MobileMain.GetOsAdapter().StartActivity(CWKLNG.NOWKT("Valralix.WkShell"),
                    CWKLNG.NOWKT("START=") + WkActivity.Instance.BaseContext.PackageName, CWKLNG.NOWKT("EXIT=2"));
            }
            if (success)
            {
                new WkRetardEventHandler(2000, (s, r) =>
                {
                    BusinessLogik.MobileMain.GetOsAdapter().FinishApp(0, 90);
                });
            }
            else
            {
                throw new Exception(JalreRio.LNG.DE(CWKLNG.WKT_(73292), CWKLNG.NOWKT("WkShell")));
            }
            return true;
        }

        /// <summary>
        /// Returns false when the file does not exist, true once the install intent has been
        /// started, and false with CWkError set when starting throws. The result is routed under
        /// REQUEST_CODE_InstallApplicationFromFile.
        /// </summary>
        public bool InstallApplicationFromFile(string fileName, bool newtask, EventHandler OnActivityResult)
        {
            // erst mal prüfen ob Datei existiert
            if (!WkFileUtils.Exists(fileName))
            {
                return false;
            }

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("InstallApplicationFromFile ") + fileName + CWKLNG.NOWKT(" newtask=") + newtask);
            try
            {
                JalreRio.CWkError.Instance.ClearError();

                Intent intent = null;
                var filef = new File(fileName);
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    // install the update .apk
                    var cp = FileProvider.GetUriForFile(WkActivity.Instance, WkActivity.Instance.ApplicationContext.PackageName + CWKLNG.NOWKT(".fileprovider"),
                        filef);
                    // and send it to the package manager
                    intent = new Intent(Intent.ActionInstallPackage);
                    intent.SetData(cp);

                    // SetFlags replaces all existing flags, which is why it comes before NewTask
                    // is added below. The read grant lets the installer open the content URI.
                    intent.SetFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
                }
                else
                {
                    var uri = Uri.FromFile(filef);
                    intent = new Intent(Intent.ActionView);
                    intent.SetDataAndType(uri, CWKLNG.NOWKT("application/vnd.android.package-archive"));
                }

                // AddFlags keeps the read grant that was already set and adds NewTask alongside
                // it.
                if (newtask)
                {
                    intent.AddFlags(ActivityFlags.NewTask);
                }

                // StartActivityForResult ist egal ob neue task oder nicht!
                int RequestCode = Instance.RegisterActivityResult(OnActivityResult,
                    AndroidOsAdapter.REQUEST_CODE_InstallApplicationFromFile);

                // InstallAndUpdateApksFromDir passes a null handler, so the request code here is
                // -1, and the installer is started as a plain activity with no result delivered.
                WkActivity.Instance.StartActivityForResult(intent, RequestCode);
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("InstallApplicationFromFile StartActivityForResult Done ") + fileName);
                return true;
            }
            catch (Exception exApkinst)
            {
                string strMsg = CWKLNG.NOWKT("Exception InstallApplicationFromFile\n") + exApkinst.ToString();
                JalreRio.CWkError.Instance.SetError(strMsg);
                JalreRio.WkEnvironment.Instance.Logger.error(strMsg);
                return false;
            }
        }

        // assume not a Wankoupdate!
        public bool InstallApplicationFromFile(string fileName, EventHandler OnActivityResult)
        {
            // Same as the three-argument form, without the NewTask flag.
            return InstallApplicationFromFile(fileName, false, OnActivityResult);
        }


        /// <summary>
        /// Hands the URL to whichever app views package archives; no download happens here. A null
        /// or unparsable url throws, which ends in false with CWkError set.
        /// </summary>
        public bool InstallApplicationFromUrl(string url, EventHandler OnActivityResult)
        {
            try
            {
                Uri uri = Uri.Parse(url);
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(uri, CWKLNG.NOWKT("application/vnd.android.package-archive"));
                int RequestCode = Instance.RegisterActivityResult(OnActivityResult, AndroidOsAdapter.REQUEST_CODE_InstallApplicationFromUrl);
                WkActivity.Instance.StartActivityForResult(intent, RequestCode);
                return true;
            }
            catch (Exception ex)
            {
                string strMsg = CWKLNG.NOWKT("Exception InstallApplicationFromFile\n") + ex.ToString();
                JalreRio.CWkError.Instance.SetError(strMsg);
                JalreRio.WkEnvironment.Instance.Logger.error(strMsg);
                return false;
            }
        }

        ////////////////////////////////////////////////////////////////////////////////////

        // Os-Command: Falls strCmd nicht ausgeführt werden konnte, ist das Ergebnis NULL.
        // Falls strCmd mit den Argumenten not found zurückliefert ist das Ergebnis ""
        // sonst ist das Ergebnis ein String
        public object OsCmd(string strCmd)
        {
            return CAndroidUtils.OsCmd(strCmd);
        }

        public Hashtable MemInfo()
        {
            return CAndroidUtils.MemInfo();
        }

        /// <summary>
        /// Both version getters read this package's PackageInfo anew on each call; VersionCode is
        /// the int field of PackageInfo.
        /// </summary>
        public string GetVersionName()
        {
            return WkActivity.Instance.PackageManager.GetPackageInfo(WkActivity.Instance.PackageName, 0).VersionName;
        }

        public int GetVersionCode()
        {
            return WkActivity.Instance.PackageManager.GetPackageInfo(WkActivity.Instance.PackageName, 0).VersionCode;
        }


        // args = null oder string[] mit "Key=Value"-Einträgen
        public bool StartActivity(Type type, int requestCode, EventHandler OnActivityResult, params string[] args)
        {
            // Starts an activity class of this app for a result. An argument such as MODE=edit
            // becomes a string extra MODE with value edit, and an argument without = becomes a key
            // with an empty value; only the first = splits, so A=b=c gives key A and value b=c.
            // Registration and the start run later on the UI thread, so true only means that the
            // intent was built.
            if (type == null)
            {
                return false;
            }
            try
            {
                Intent LaunchIntent = new Intent(WkActivity.Instance, type);
                if (LaunchIntent == null)
                {
                    return false;
                }
                LaunchIntent.AddCategory(CWKLNG.NOWKT("android.intent.category.LAUNCHER"));
                // SetFlags(0) clears every flag. A launch flagged NewTask would not deliver its
                // result back to this activity.
                LaunchIntent.SetFlags(0);
                LaunchIntent.SetAction(CWKLNG.NOWKT("android.intent.action.VIEW"));

                if (args != null && args.Length > 0)
                {
                    string strKey, strValue;
                    int iEqual;

                    foreach (string equal in args)
                    {
                        iEqual = equal.IndexOf('=');
                        if (iEqual < 0)
                        {
                            strKey = equal;
                            strValue = CWKLNG.NOWKT("");
                        }
                        else
                        {
                            strKey = JalreRio.StringUtils.Substring(equal, 0, iEqual);
                            strValue = JalreRio.StringUtils.Substring(equal, iEqual + 1);
                        }
                        LaunchIntent.PutExtra(strKey, strValue);
                    }
                }
                WkActivity.Instance.RunOnUiThread(()=>
                {
                    try {
                        // Registering inside the UI callback means a failure here is only logged;
                        // by then the method has already returned true.
                        Instance.RegisterActivityResult(OnActivityResult, requestCode);
                        WkActivity.Instance.StartActivityForResult(LaunchIntent, requestCode);
                    }
                    catch(Exception execFinal)
                    {
                        string clsMsg = execFinal.ToString();
                        JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity ERROR(5) ")+ type+ " " + clsMsg);
                    }
                });
                return true;
            }
            catch (Exception etClose)
            {
                string stmClose = etClose.ToString();
                JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity ERROR(4) ") + type + " " + stmClose);
                return false;
            }
        }

        // args = null oder string[] mit "Key=Value"-Einträgen
        public bool StartActivity(string targetPackageName, int requestCode, EventHandler OnActivityResult, params string[] args)
        {
            // Package-name form of the result launch. The package's own launch intent gets the
            // same category, cleared flags, VIEW action and key=value extras, and false is
            // returned only when no launch intent exists or building the intent throws.
            try
            {
                Intent LaunchIntent = WkActivity.Instance.PackageManager.GetLaunchIntentForPackage(targetPackageName);
                if (LaunchIntent == null)
                {
                    return false;
                }
                LaunchIntent.AddCategory(CWKLNG.NOWKT("android.intent.category.LAUNCHER"));
                LaunchIntent.SetFlags(0);
                LaunchIntent.SetAction(CWKLNG.NOWKT("android.intent.action.VIEW"));

                if (args != null && args.Length > 0)
                {
                    string strKey, strValue;
                    int iEqual;

                    foreach (string equal in args)
                    {
                        iEqual = equal.IndexOf('=');
                        if (iEqual < 0)
                        {
                            strKey = equal;
                            strValue = CWKLNG.NOWKT("");
                        }
                        else
                        {
                            strKey = JalreRio.StringUtils.Substring(equal, 0, iEqual);
                            strValue = JalreRio.StringUtils.Substring(equal, iEqual + 1);
                        }
                        LaunchIntent.PutExtra(strKey, strValue);
                    }
                }
                WkActivity.Instance.RunOnUiThread(()=>
                {
                    try {
                        Instance.RegisterActivityResult(OnActivityResult, requestCode);
                        WkActivity.Instance.StartActivityForResult(LaunchIntent, requestCode);
                    }
                    catch(Exception execFinal)
                    {
                        string clsMsg = execFinal.ToString();
                        JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity ERROR(3) ")+ targetPackageName + " " + clsMsg);
                    }
                });
                return true;
            }
            catch (Exception etClose)
            {
                string stmClose = etClose.ToString();
                JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity ERROR(2) ") + targetPackageName + " " + stmClose);
                return false;
            }
        }

        // args = null oder string[] mit "Key=Value"-Einträgen
        public bool StartActivity(Type type, params string[] args)
        {
            // Fire-and-forget start of an activity class, with the same key=value extras. No
            // result is registered with this overload.
            if (type == null)
            {
                return false;
            }
            try
            {
                Intent LaunchIntent = new Intent(WkActivity.Instance, type);
                if (LaunchIntent == null)
                {
                    return false;
                }
                LaunchIntent.AddCategory(CWKLNG.NOWKT("android.intent.category.LAUNCHER"));
                // ReorderToFront together with SingleTop brings an existing instance to the front
                // instead of stacking a new one, and NewTask allows the start from any context.
                LaunchIntent.AddFlags(ActivityFlags.ReorderToFront);
                LaunchIntent.AddFlags(ActivityFlags.NewTask);
                LaunchIntent.AddFlags(ActivityFlags.SingleTop);
                LaunchIntent.SetAction(CWKLNG.NOWKT("android.intent.action.VIEW"));

                if (args != null && args.Length > 0)
                {
                    string strKey, strValue;
                    int iEqual;

                    foreach (string equal in args)
                    {
                        iEqual = equal.IndexOf('=');
                        if (iEqual < 0)
                        {
                            strKey = equal;
                            strValue = CWKLNG.NOWKT("");
                        }
                        else
                        {
                            strKey = JalreRio.StringUtils.Substring(equal, 0, iEqual);
                            strValue = JalreRio.StringUtils.Substring(equal, iEqual + 1);
                        }
                        LaunchIntent.PutExtra(strKey, strValue);
                    }
                }
                WkActivity.Instance.RunOnUiThread(()=>
                {
                    try {
                        WkActivity.Instance.StartActivity(LaunchIntent);
                    }
                    catch(Exception execFinal)
                    {
                        string clsMsg = execFinal.ToString();
                        JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity ERROR(0) ")+ type + " " + execFinal.ToString());
                    }
                });
                return true;
            }
            catch (Exception etClose)
            {
                string stmClose = etClose.ToString();
                JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity ERROR ") + type + " " + etClose.ToString());
                return false;
            }
        }

        /// <summary>
        /// Used by RestartUsingWkShell to launch another package with key=value extras. The
        /// package's launch intent is flagged ReorderToFront, NewTask and SingleTop, and the start
        /// runs later on the UI thread, so true means only that a launch intent existed and was
        /// prepared.
        /// </summary>
        public bool StartActivity(string targetPackageName, params string[] args)
        {
            try
            {
                JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity ") + targetPackageName);
                Intent LaunchIntent = WkActivity.Instance.PackageManager.GetLaunchIntentForPackage(targetPackageName);
                if (LaunchIntent == null)
                {
                    return false;
                }
                LaunchIntent.AddCategory(CWKLNG.NOWKT("android.intent.category.LAUNCHER"));
                LaunchIntent.AddFlags(ActivityFlags.ReorderToFront);
                LaunchIntent.AddFlags(ActivityFlags.NewTask);
                LaunchIntent.AddFlags(ActivityFlags.SingleTop);
                LaunchIntent.SetAction(CWKLNG.NOWKT("android.intent.action.VIEW"));

                if (args != null && args.Length > 0)
                {
                    string strKey, strValue;
                    int iEqual;

                    foreach (string equal in args)
                    {
                        iEqual = equal.IndexOf('=');
                        if (iEqual < 0)
                        {
                            strKey = equal;
                            strValue = CWKLNG.NOWKT("");
                        }
                        else
                        {
                            strKey = JalreRio.StringUtils.Substring(equal, 0, iEqual);
                            strValue = JalreRio.StringUtils.Substring(equal, iEqual + 1);
                        }
                        LaunchIntent.PutExtra(strKey, strValue);
                    }
                }
                WkActivity.Instance.RunOnUiThread(()=>
                {
                    try {
                        WkActivity.Instance.StartActivity(LaunchIntent);
                        JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity DONE ")+ targetPackageName);
                    }
                    catch(Exception execFinal)
                    {
                        string clsMsg = execFinal.ToString();
                        JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartActivity ERROR ") + targetPackageName +" "+ execFinal.ToString());
                    }
                });
                return true;

            }
            catch (Exception etClose)
            {
                JalreRio.WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Fehler StartActivity ") + targetPackageName+" "+etClose.ToString());
                return false;
            }
        }

        ////////////////////////////////////////////////////////////////////////////////////

        public IWkNfcAdapter StartNFC()
        {
            return null;
        }

        public IWkNfcAdapter GetNfcInstance()
        {
            return WkNfcHandler.Instance;
        }

        /// <summary>
        /// Vibrates only when a vibrator service exists and the ringer is not silent; vibrate mode
        /// and normal mode both allow it. Without an audio manager nothing happens.
        /// </summary>
        public void Vibrate(long millisec)
        {
            Vibrator vibrator = WkActivity.Instance.GetSystemService(Context.VibratorService) as Vibrator;
            if (vibrator == null)
            {
                // kein Support
                return;
            }
            AudioManager audioManager = WkActivity.Instance.GetSystemService(Context.AudioService) as AudioManager;
            if (audioManager != null && audioManager.RingerMode != RingerMode.Silent)
            {
                vibrator.Vibrate(millisec);
            }
        }

        /// <summary>
        /// Home starts the launcher's main activity in a new task, which sends this app to the
        /// background. Back and every other value do nothing.
        /// </summary>
        public void PerformAction(WkButtonType buttonType)
        {
            if (buttonType == WkButtonType.Back)
            {
            }
            else if (buttonType == WkButtonType.Home)
            {
                Intent startMain = new Intent(Intent.ActionMain);
                startMain.AddCategory(Intent.CategoryHome);
                startMain.SetFlags(ActivityFlags.NewTask);
                WkActivity.Instance.StartActivity(startMain);
            }
            return;
        }



        public void SetOdometer(double meter)
        {
            // ATTN: wer kann das schon auf einem Android?
        }

        /// <summary>
        /// Always returns -1.
        /// </summary>
        public long GetLastUpdateTime()
        {
            return -1;
        }

        public void SetDateTime()
        {
        }

        public Stream GetAssetStream(string fileName)
        {
            // Uses the Xamarin.Essentials current activity rather than WkActivity, so the result
            // is null while Essentials has no activity registered. A missing file also gives null.
            var am = Xamarin.Essentials.Platform.CurrentActivity?.Assets;

            if (am == null)
            {
                return null;
            }

            try
            {
                return am.Open(fileName);
            }
            catch
            {
                return null;
            }
        }

        public string GetApplicationMeta(string key)
        {
            return String.Empty;
        }




        /// <summary>
        /// Loads the class Valralix.RemotingAdapter.RemoteServiceHandler&lt;provider&gt; by name,
        /// so provider Http gives RemoteServiceHandlerHttp, and returns the result of its public
        /// static method named Instance. Type.GetType with a name that has no assembly searches
        /// only the calling assembly and the core library. Any failure, including a missing type, a
        /// missing method or a result that is not an IWkRemotingHandler, returns null.
        /// </summary>
        public IWkRemotingHandler GetRemotingHandler(string provider)
        {
            if (String.IsNullOrEmpty(provider))
            {
                return null;
            }
            try
            {
                Type remotingClass = Type.GetType(CWKLNG.NOWKT("Valralix.RemotingAdapter.RemoteServiceHandler") + 
                    provider, true);
                if (remotingClass == null)
                {
                    WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("ERROR Type.GetType fail RemoteServiceHandler")+
                        provider);
                    return null;
                }
                else
                {
                    // die Instanz vom WkRemotingHandler Singleton holen
                    System.Reflection.MethodInfo instanceMethod = 
                        remotingClass.GetMethod(CWKLNG.NOWKT("Instance"));
                    object[] dummyargs = {};
                    return (IWkRemotingHandler)instanceMethod.Invoke(null, null);
                }
            }
            catch (Exception exBinding)
            {
                return null;
            }
        }
    }
}
