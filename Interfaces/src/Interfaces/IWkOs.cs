/*
 * Single gateway from shared code to device services. Many members return a handler object, such
 * as Bluetooth, USB, file, power, camera, telephony, NFC, scanner, sound, timer or remoting.
 * Others start an action whose outcome comes back later through an EventHandler argument.
 * Permission checks, UI-thread dispatch, installing and launching apps, downloads, assets and
 * navigation also go through it. Many operations come as overload pairs that differ by one extra
 * option or by a callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using PageBase;
using CommonUtilities;
using System;
using System.IO;
using JalreRio;
using Valralix.RemotingAdapter;

namespace Interfaces
{
	// The operation system of the device
	public interface IWkOs
	{
       
		IDeviceOS GetDeviceOS();

        void StartOCR(string senderIDC, int category, EventHandler OnSuccess, EventHandler OnFail);

		bool IsAppeared { get; set; }

		int GetSdkInt();

		string GenerateSystemID(string strAlg, int iMaxLen);

		/// <summary>
		/// The same check can be done by permission name or by numeric permission group.
		/// ShowRequestPermission offers the same pair and takes an EventHandler for the outcome.
		/// </summary>
		bool PermissionGranted(string permission);
		bool PermissionGranted(int permissionGroup);

		void RegisterPermissEventHandler(string permission, EventHandler evh);

		void ShowRequestPermission(string permission, string msgPermission, EventHandler evh);
		void ShowRequestPermission(int permissionGroup, string msgPermission, EventHandler evh);

		string WkDeviceId { get; set; }
        IWkImage GetImage(string filename);

		bool BtIsEnabled { get; }

		/// <summary>
		/// The parameterless overload takes no flag; pass a bool to choose the state explicitly.
		/// </summary>
		void BtEnable(bool bEnable);
		void BtEnable();

		void StartBTconfig();

		int BTAdapterState { get; }

		bool IsFinishing { get; }

		ICollection<IWkExternalDevice> GetPairedBtDevices();
        System.IO.Stream GetOutputStream(IWkExternalDevice dev);
        System.IO.Stream GetOutputStream(IWkExternalDevice dev, int timeoutSec);
		System.IO.Stream GetBtOutputStream(string name);
		/// <summary>
		/// The deviceList overload takes the candidate devices from the caller, for example the
		/// collection GetPairedBtDevices returns, which has the same type.
		/// </summary>
		System.IO.Stream GetBtOutputStream(string name, ICollection<IWkExternalDevice> deviceList);

		IWkBTConnection GetBTConnection();

		IWkUSBhandler GetUSBHandler();

		IWkFileHandler GetFileHandler(string path);

		IWkPowerConnection GetPowerConnection();

		IWkFotoModul GetFotoModul();

		int MyPid(); // Process Id

		string DeviceModelName();

		// Only for Symbol Devices
		bool IsZebraDataWedgeAvailable();

		IWkTelephony GetTelephony();

		bool RestartUsingWkShell();

		void SetStatusKeepAwake(bool bAwake);

        Stream GetResourceStream(string name);

		/// <summary>
		/// Gets the charging status of the device.
		/// </summary>
		/// <returns>The battery charging status.</returns>
		WkBatteryStatus Charging();

		/// <summary>
		/// Creates the timer.
		/// </summary>
		/// <returns>The timer.</returns>
		/// <param name="millisInFuture">Milliseconds in future.</param>
		/// <param name="onFinishEvh">CountDownFinished as EventHandler</param>
        IWkCountDownTimer CreateTimer(string countDownTimerKind, long millisInFuture, EventHandler onFinishEvh);
        IWkCountDownTimer CreateTimer(long millisInFuture, EventHandler onFinishEvh);

        IWkCountDownTimerFactory MkeCountDownTimerFactory();

        IWkScannerHandler GetScannerHandler();

        void CheckScannerVersion(EventHandler OnCheckScannerVersionOk, EventHandler OnCheckScannerVersionErr);

		void FinishApp(int recode, int timeOutInSec);

		bool MoveTaskToBack(bool nonRoot);

		bool OrientationPortrait();

		/// <summary>
		/// Work can be handed to the UI thread as an IHasFktForUIThread object or as an Action.
		/// RunOnUiThreadSync is the synchronous counterpart of the Action overload.
		/// </summary>
		void RunOnUiThread(IHasFktForUIThread process);
        void RunOnUiThread(Action process);
        void RunOnUiThreadSync(Action process);

        void StartService(IWkServiceWorker service);

		/// <summary>
		/// Positions are delivered to the WkScheduler&lt;IWkLocation&gt; the caller supplies.
		/// GetLastKnownLocation instead returns one IWkLocation, whose IsValid should be checked
		/// before use.
		/// </summary>
		void StartGPSAsync(WkScheduler<IWkLocation> gpsSetter);

		IWkLocation GetLastKnownLocation();

		void StartPhone(string phoneNum);

		bool StartApplication(string strAppUri);

        /// <summary>
        /// The short form takes only the address and the start and delay options. The long form
        /// adds Wegepunkte, strRefrouteFile, a WkVehicleProfile and strFollowMeID, whose outcome
        /// arrives through FollowMeResult.
        /// </summary>
        void StartNavi(WkAddress addr, int navConfig, string navApplication, int iStartOption, int iDelayStart, int iDelayRun);

        void StartNavi(
			WkAddress addr,
			int navConfig,
			string navApplication,
			string[] Wegepunkte,
			string strRefrouteFile,
			WkVehicleProfile profile,
			int iStartOption,
			int iDelayStart,
			int iDelayRun,
			String strFollowMeID,
            EventHandler FollowMeResult);

        void SetNavInfoCallBack(EventHandler navInfoCallback);

		void StartFotoSystem(string strFotoVerzeichnis);

		/// <summary>
		/// Every camera start except the one-argument StartFotoSystem returns a bool. The StartFoto
		/// overloads add JpegQuality and Rotate4, and finally a separate fileName.
		/// </summary>
		bool StartFotoSystem(string strFotoVerzeichnis, EventHandler OnFinishFoto);

		bool StartFoto(string strFotoVerzeichnis, EventHandler OnFinishFoto);

		bool StartFoto(string strFotoVerzeichnis, EventHandler OnFinishFoto, int JpegQuality, int Rotate4);
        
        bool StartFoto(string folder, string fileName, EventHandler OnFinishFoto, int JpegQuality, int Rotate4);

		void StartApplicationDetailsSettings();

		bool IsPackageAvailable(string action);

		string GetExternVersion(string path);

        /// <summary>
        /// This form returns an int for the caller to inspect. The overload with downloadFinished
        /// returns void, so its outcome is only available through that callback.
        /// </summary>
        int Download(WkUrl url, string targetfile);

        void Download(WkUrl url, string targetfile, EventHandler downloadFinished);

        Stream GetAssetStream(string fileName);

        string[] GetAssetList(string path);

		/// <summary>
		/// The caller owns buffer. Besides the long return value, the asset's stream length comes
		/// back through the out parameter, so the two can be compared.
		/// </summary>
		long LoadFromAsset(string fileName, Byte[] buffer, out long streamlength);

		XmlDocument LoadXmlFromAsset(string fileName);

		/// <summary>
		/// Install and uninstall calls return a bool at once; later results come through
		/// OnActivityResult. The newtask overload adds a flag the two-argument form lacks.
		/// </summary>
		bool UninstallApplication(string packageName, EventHandler OnActivityResult);

		bool InstallAndUpdateApksFromDir(string targetApkFileDir);
		bool InstallAndUpdateApksFromDirUsingWkShell(string targetApkFileDir);

		bool InstallApplicationFromUrl(string url, EventHandler OnActivityResult);

		bool InstallApplicationFromFile(string fileName, EventHandler OnActivityResult);
		bool InstallApplicationFromFile(string fileName, bool newtask, EventHandler OnActivityResult);

		object OsCmd(string strCmd);

		Hashtable MemInfo();

		string GetApplicationMeta(string key);

		string GetVersionName();

        long GetLastUpdateTime();

		int GetVersionCode();

        IWkWebClient GetWkWebClient();

        WkAnalyseInternet GetWkAnalyseInternet();

        IWkSoundGenerator GetSoundGenerator();

        IWkWaitCursor WaitCursor();

        IWkWaitCursor WaitCursor2();

        bool RootElementAtTop(IWkGrafikElement rootElement);


		bool KillProcess(string ProcessName);


		IWkNfcAdapter GetNfcInstance();


		/// <summary>
		/// With requestCode and OnActivityResult, the started activity's result can come back to
		/// the caller. The params-only overload has no callback, so only its bool comes back.
		/// </summary>
		bool StartActivity(string targetPackageName, int requestCode, EventHandler OnActivityResult, params string[] args);

		bool StartActivity(string activity, params string[] args);

		void SetDateTime();


		/// <summary>
		/// Returns a reference of the root Activity of the application.
		/// </summary>
		object GetActivityRef();


		/// <summary>
		/// Sets the thread policy permit all.
		/// </summary>
		void SetThreadPolicyPermitAll();


		/// <summary>
		/// Gets the device specific modul.
		/// </summary>
		/// <returns>The device specific modul.</returns>
		/// <param name="modulName">Modul name.</param>
        IWkModuleBase GetDeviceSpecificModul(string modulName);

		/// <summary>
		/// Vibrate on a time in millisec.
		/// </summary>
		/// <param name="millisec">Time.</param>
		void Vibrate(long millisec);

		/// <summary>
		/// Performs the action on the device
		/// </summary>
		/// <param name="buttonType">The type of the action to perform.</param>
		void PerformAction (WkButtonType buttonType);

		/// <summary>
		/// Sets the odometer.
		/// </summary>
		/// <param name="meter">Meter.</param>
		void SetOdometer(double meter);

		/// <summary>
		/// Takes the and save screenshot.
		/// </summary>
		/// <param name="m_FilePath">Path.</param>
		/// <param name="m_FileName">File name.</param>
		/// <param name="m_Quality">Quality.</param>
		/// <param name="bCreate">If set to <c>true</c> create.</param>
		void TakeAndSaveScreenshot(string m_FilePath=null,string m_FileName=null,
			short m_Quality = 100,
			bool bCreate = false);

        //Remote via RemotingAdapter
        IWkRemotingHandler GetRemotingHandler(string provider);
	}
}
