/*
 * Starts the application module, keeps it running and stops its background work again. StartModule
 * stores the OS adapter; ProceedStartModule requests a permission and then calls CheckIniFiles.
 * From there the start runs through ReadIniFiles, PruefeBCId, LaufendeKilometerErmitteln,
 * StartMainPage and StartMain, passed on through dialogs, UI-thread posts and background tasks.
 * Configuration files are copied from packaged assets or a branding folder into the application
 * directory before they are read. After start, a timer and two threads poll for attachments and
 * telemetry, and each watches the static m_DoStop flag that StopRequest sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using PageBase;
using JalreRio;
using DialogUtilities;
using System.IO;
using Interfaces;
using WebUtils;

namespace BusinessLogik
{
    /// <summary>
    /// The adapters, the main page, the stop flags and the asset size cache are static, so every
    /// instance and every background thread of this class shares them.
    /// </summary>
    public class MobileMain : IStartableModule, IWkStoppable
    {
        /// <summary>
        /// Written by the constructor, so GetInstance returns the most recently constructed
        /// instance, or null before any exists.
        /// </summary>
        static MobileMain m_MobileMain;

        /// <summary>The app was sent to the background and has not been resumed since.</summary>
        public static bool IsAppInBackground
        {
            // BackPressed sets this flag to true when it moves the task to the back, and OnResume
            // clears it.
            get { return ActivityState.Instance.m_IsAppInBackground; }
        }

        public static MobileMain GetInstance()
        {
            return m_MobileMain;
        }

        /// <summary>The app is in front again after a wait for it: the current page is drawn anew.</summary>
        public void AppInBackgroundHasCought()
        {
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("MobileMain: app in front again"));
            // Redraw prefers the current dialog page over MainPage and logs any exception instead
            // of letting it escape.
            Redraw();
        }
        /// <summary>
        /// Created in StartMain from AttachmentVerarbeitung. StopRequest disposes it and sets it to
        /// null, and so does the timer callback itself once m_DoStop is set.
        /// </summary>
        static System.Threading.Timer m_AttachmentTimer = null;
        /// <summary>
        /// Set to true only by StopRequest. The attachment timer checks it on each tick, and the
        /// polling threads check it on each pass and every second inside ThreadVerarbeitung_Wait,
        /// so a stop ends them within about a second or by the next tick.
        /// </summary>
        static bool m_DoStop = false;
        /// <summary>
        /// Set at the end of StopRequest even when a disposal failed, and reported by StopDone; it
        /// does not wait for the background threads to finish.
        /// </summary>
        static bool m_StopDone = false;
 
        public WkVersion Version
        {
            get
            {
                String strVer = CWKLNG.NOWKT("0.0.0");
                // Without an OS adapter the version string stays "0.0.0". Otherwise the adapter's
                // version name is parsed together with the module name and the value 100.
                if (m_OsAdapter != null)
                    strVer = m_OsAdapter.GetVersionName();
                return WkVersion.Parse(strVer, CWKLNG.NOWKT("Prabord"), 100);
            }
        }
        public static WkVersion GetVersion()
        {
            // The null-conditional access returns null while no instance has been constructed yet.
            return m_MobileMain?.Version;
        }
        public string ModuleName { get { return CWKLNG.NOWKT("Prabord"); } }
        public bool MemoryAccessMandatory { get { return true; } }
        public MobileMain()
        {
            m_MobileMain = this;
        }

        public void StopRequest()
        {
            // The flag is set before any disposal, so the timer callback and the polling threads
            // stop on their next check even if a disposal below throws.
            m_DoStop = true;
            // CWkFahren is disposed only when it was initialised, which happens in StartMainPage.
            // Exceptions from either disposal are swallowed, so m_StopDone is always reached.
            try
            {
                if (CWkFahren.IsInit)
                    CWkFahren.Instance.Dispose();
                if (m_AttachmentTimer != null)
                    m_AttachmentTimer.Dispose();
                m_AttachmentTimer = null;
            }
            catch
            {
                // OK
            }
            m_StopDone = true;
        }
        public bool StopDone()
        {
            return m_StopDone;
        }

        //****************************************************************************
        private string GetTourIdFromUri(string callingUri)
        {
            // Returns a tour id only when the URI is not empty and the TourenAnfordern setting of
            // Fahreranmeldung starts with "8"; with its default "1", nothing is returned. The id
            // is the query value tn, so a URI ending in "?tn=123&x=1" gives "123" and a URI
            // without tn gives null. new Uri throws for a relative or malformed string.
            if (string.IsNullOrEmpty(callingUri))
                return null;
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("TourenAnfordern"), CWKLNG.NOWKT("1")).StartsWith(CWKLNG.NOWKT("8")) == false)
                return null;
            Dictionary<string, string> queryDic = WebUtils.UriExtensions.ParseQueryString(new Uri(callingUri));
            queryDic.TryGetValue(CWKLNG.NOWKT("tn"), out string strTourID);
            return strTourID;
        }

        //****************************************************************************
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can be placed inside a single-quoted SQL
            // literal: O'Neil becomes O''Neil. Null stays null, and string.Format writes a null
            // argument as an empty string.
            return value?.Replace("'", "''");
        }

        //******************************************************** IStartableModule
        public void OnExtenalUriReceived(String callingUri)
        {
            // Handles a URI passed to the running app, and does nothing unless GetTourIdFromUri
            // yields an id. The request is refused with a toast when the tour stored in the setup
            // (m_strTourID, not the requested id) exists, and with an information box when no role
            // is set (m_iRolle below zero). Otherwise the tour is requested at once, without the
            // delay used during start.
            String strTourID = GetTourIdFromUri(callingUri);

            if (string.IsNullOrEmpty(strTourID))
                return;

            if (TourenUtils.ExistTour(CBcSetup.Instance.m_strTourID) == 1)
            {
                m_GrafikAdapter?.ShowToast(LNG.DE(CWKLNG.WKT_(99195)), false);
                return;
            }
            if (CBcSetup.Instance.m_iRolle < 0)
            {
                m_GrafikAdapter.ShowInformation(CWKLNG.WKT_(99196));
                return;
            }
            TourAnforderung(strTourID, 0);
        }
        //****************************************************************************
        void TourAnforderung(String strTourID, int delayMs)
        {
            // Writes a type-100 record with code 3 for the tour and sends the role only when it is
            // positive; a role of 0 or -1 is sent as 0. It then calls SetNewPingTime(15) on the
            // service.
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(3,
                strTourID,
                CBcSetup.Instance.m_iRolle > 0 ? CBcSetup.Instance.m_iRolle : 0
                );

            PrabordService.Instance.SetNewPingTime(15);
            // A delay of zero or less shows the confirmation toast immediately. A positive delay
            // shows it through WkRetardEventHandler after delayMs; StartMainPage passes 6000 and
            // then calls StartMain right away.
            if (delayMs <= 0)
            {
                m_GrafikAdapter?.ShowToast(string.Format(LNG.DE(CWKLNG.WKT_(99197)), strTourID), false);
                return;
            }
            new WkRetardEventHandler(delayMs, (object s, EventArgs r) =>
            {
                m_GrafikAdapter?.ShowToast(string.Format(LNG.DE(CWKLNG.WKT_(99197)), strTourID), false);
            });
        }
        //****************************************************************************
        public void OnRestart()
        {
            String updateDir; String updateVersion;
            // Acts only when PrabordUpdate reports an update. The information box shows the update
            // version, and PerformUpdate is called with the directory found here only from that
            // box's callback.
            if (PrabordUpdate.UpdateAvailable(out updateDir, out updateVersion))
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("OnRestart UpdateAvailable updateDir=") + updateDir + CWKLNG.NOWKT("  updateVersion=") + updateVersion);
                m_GrafikAdapter.ShowInformation(LNG.DE(CWKLNG.WKT_(73147)) + CWKLNG.CR
                    + LNG.DE(CWKLNG.WKT_(41242)) + CWKLNG.COLONBL + updateVersion + CWKLNG.CR
                    + LNG.DE(CWKLNG.WKT_(76324)), (object s1, EventArgs e1) =>
                {
                    PrabordUpdate.PerformUpdate(updateDir, m_GrafikAdapter, false);
                });
            }
        }
        //****************************************************************************
        public void OnResume()
        {
            // The background flag is cleared before the adapter check, so it is reset even when
            // the module has not been started yet.
            ActivityState.Instance.m_IsAppInBackground = false;
            if (m_OsAdapter == null)
                return;

            try
            {
                // With auto configuration on (default 1), the ZebraDataWedge device module is
                // requested on every resume, the same call ReadIniFiles makes at start.
                if (WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Scannen"), CWKLNG.NOWKT("ZebraDatawedgeAutoKonfig"), 1) == 1)
                    // DW_Version im IniDir ermitteln und ggf. neuen installieren
                    m_OsAdapter.GetDeviceSpecificModul(CWKLNG.NOWKT("ZebraDataWedge"));

                System.Version dataWedgeVersion = m_OsAdapter.GetScannerHandler().DataWedgeVersion;
                // DataWedge 6.3 or newer needs nothing more: 6.3 or 7.0 returns here, while 6.2
                // continues. Below 6.3 the scanner is reinitialised only when DataWedge is
                // available and ScanKeyEvent does not start with "0" (default "1").
                if (dataWedgeVersion.Major > 6 || (dataWedgeVersion.Major == 6 && dataWedgeVersion.Minor >= 3))
                    return;

                // ansonsten
                if (m_OsAdapter.IsZebraDataWedgeAvailable() && WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Scannen"), CWKLNG.NOWKT("ScanKeyEvent"), CWKLNG.NOWKT("1")).StartsWith(CWKLNG.NOWKT("0")) == false)
                    m_OsAdapter.GetScannerHandler().reInitScanner();
            }
            catch (Exception e)
            {
                // Any exception in the scanner steps, including one from a null scanner handler,
                // is logged with this fixed text and otherwise dropped.
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("SymbolEMDK not initialized"));
            }
        }

        //****************************************************************************
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        static void NaviInfoListener(object sender, EventArgs args)
        {
            // MethodImplOptions.Synchronized on a static method locks on the type, so concurrent
            // callbacks run one at a time. The first call with a valid sender copies the
            // navigation versions and device id into ThreadData and writes one type-911 ping
            // record. After that the flag makes every later call return at once, so the record is
            // written once per process. A null or wrongly typed sender is only logged and leaves
            // the flag unset.
            if (m_bNaviInfoListener911)
                return;

            if (sender == null)
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("NaviInfoListener: sender==null"));
                return;
            }
            if ((sender is IWkNavigationInfo) == false)
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("NaviInfoListener: sender isnot IWkNavigationInfo"));
                return;
            }

            IWkNavigationInfo dev = (IWkNavigationInfo)sender;

            ThreadData.Instance.G_strMaptripVersion = dev.NaviVersion;
            ThreadData.Instance.G_strMapVersion = dev.MapVersion;
            ThreadData.Instance.G_strMaptripAPIVersion = dev.ApiVersion;
            ThreadData.Instance.G_strMaptripDeviceID = dev.DeviceID;
            int NavigationStatus = (int)dev.NavigationStatus;

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("NaviInfoListener: SA911 ") + dev.MapVersion + " " + dev.NaviVersion + " " + dev.ApiVersion);

            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_SYSTEM_PING);
            m_bNaviInfoListener911 = true;
        }
        //****************************************************************************
        public bool OnKeyDown(int keyCode)
        {
            // Returns false for every key code.
            return false;
        }

        /// <summary>
        /// Set by StartMain from PrabordDlg.ShowPageAppStart. GetExitMessage and Redraw fall back
        /// to it and handle it being null before start.
        /// </summary>
        static PageBase.CMDEPage MainPage = null;
        public String GetExitMessage()
        {
            // Before the main page exists this returns null. Afterwards it always returns the main
            // page's back-press question text, whichever page is current.
            if (MainPage == null)
                return null;
            return MainPage.QuestionTextIfBackpressed;
        }

        //****************************************************************************
        public void Redraw()
        {
            try
            {
                // The current dialog page is redrawn when there is one; MainPage is used only when
                // no page is current.
                if (WkBasicDialog.CurrentPage != null)
                    WkBasicDialog.CurrentPage.ResumePageLayout();
                else if (MainPage != null)
                    MainPage.ResumePageLayout();
            }
            catch (Exception e)
            {
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Redraw() " + e.ToString()));
            }
        }

        /// <summary>
        /// Set in StartModule before ProceedStartModule runs; GetOsAdapter exposes it to other
        /// classes.
        /// </summary>
        static IWkOs m_OsAdapter;
        /// <summary>
        /// Assigned in ProceedStartModule after the HTML style setup and before the permission
        /// request, so code that runs before that point sees null here.
        /// </summary>
        static IWkGrafik m_GrafikAdapter;
        /// <summary>
        /// Maps asset names to sizes. It is null until the parameterless CopyFromAssets loads the
        /// directory list; after that AssetfileSize uses it as a size cache and adds counts it has
        /// read.
        /// </summary>
        static Hashtable m_AssetDirlist = null;
        //****************************************************************************
        public static IWkOs GetOsAdapter()
        {
            return m_OsAdapter;
        }
        public static IWkGrafik GetGrafikAdapter()
        {
            return m_GrafikAdapter;
        }

        //****************************************************************************
        public int CleanUpAtStart()
        {
            // Deletes aged log files and rotates the input and output trace files once a day.
            // Files matching the log pattern that are older than 3*24*3600 = 259200 are removed
            // first. BZ_*.txt and ModemStatus_*.txt older than 7*24*3600 = 604800 follow. Each
            // call overwrites nDelCount, so the value returned is the ModemStatus count only.
            int nDelCount = 0;

            String sDirFilePattern = WkEnvironment.Instance.GetLogDirPattern();
            int lMaxAge = 3 * 24 * 3600; // max 3 Tage
            String sLogDir = WkEnvironment.Instance.GetLogDir();

            nDelCount = WkFileUtils.DeleteOldFiles(sLogDir, sDirFilePattern, lMaxAge);

            WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.WKT_(73296)) + CWKLNG.NOWKT(" ... ") +
                LNG.DE(CWKLNG.WKT_(73297), new object[] { nDelCount + CWKLNG.NOWKT(" (Log)") }));

            lMaxAge = 7 * 24 * 3600; // max 1 Woche
            nDelCount = WkFileUtils.DeleteOldFiles(sLogDir, CWKLNG.NOWKT("BZ_*.txt"), lMaxAge);

            sDirFilePattern = CWKLNG.NOWKT("ModemStatus_*.txt");
            nDelCount = WkFileUtils.DeleteOldFiles(sLogDir, sDirFilePattern, lMaxAge);

            WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.WKT_(73296)) + CWKLNG.NOWKT(" ... ") +
                LNG.DE(CWKLNG.WKT_(73297), new object[] { nDelCount + CWKLNG.NOWKT(" (ModemStatus)") }));

            // input.txt = Eingang
            String sLogFile = WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input.txt");
            bool bCreate = false;
            // input.txt is rotated when its creation day or month differs from today's. The order
            // is: delete input003, rename 002 to 003, rename 001 to 002, rename the current file
            // to 001. Going oldest first means no rename lands on an existing name. A file created
            // on the same day and month of another year counts as current.
            if (WkFileUtils.Exists(sLogFile))
            {
                DateTime fileTime = WkFileUtils.GetCreationTime(sLogFile);
                if (fileTime.Day != DateTime.Now.Day || fileTime.Month != DateTime.Now.Month)
                {       // rollierendes Verfahren....

                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input003.txt"));
                    if (WkFileUtils.RenameFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input002.txt"), WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input003.txt")))
                        WkEnvironment.StaticRescanFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input003.txt"));
                    if (WkFileUtils.RenameFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input001.txt"), WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input002.txt")))
                        WkEnvironment.StaticRescanFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input002.txt"));
                    if (WkFileUtils.RenameFile(sLogFile, WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input001.txt")))
                        WkEnvironment.StaticRescanFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("input001.txt"));
                    bCreate = true;
                }
            }
            else
                bCreate = true;
            // A fresh input.txt is created by appending one empty line, both after a rotation and
            // when none existed. A failure is logged and the cleanup goes on with output.txt.
            if (bCreate)
            {
                try
                {
                    StreamWriter buffWriter = new StreamWriter(sLogFile, true);
                    buffWriter.WriteLine(CWKLNG.NOWKT(""));
                    buffWriter.Close();
                    WkEnvironment.StaticRescanFile(sLogFile);
                }
                catch (Exception e)
                {
                    WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(73298), new object[] { sLogFile }) + CWKLNG.CR + e.ToString());
                }
            }

            // output.txt = Ausgang
            sLogFile = WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output.txt");
            bCreate = false;
            // Rotates and recreates output.txt with output001 to output003, using the same
            // day-or-month test and the same order as for input.txt.
            if (WkFileUtils.Exists(sLogFile))
            {
                DateTime fileTime = WkFileUtils.GetCreationTime(sLogFile);
                if (fileTime.Day != DateTime.Now.Day || fileTime.Month != DateTime.Now.Month)
                {       // rollierendes Verfahren....

                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output003.txt"));
                    if (WkFileUtils.RenameFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output002.txt"), WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output003.txt")))
                        WkEnvironment.StaticRescanFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output003.txt"));
                    if (WkFileUtils.RenameFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output001.txt"), WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output002.txt")))
                        WkEnvironment.StaticRescanFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output002.txt"));
                    if (WkFileUtils.RenameFile(sLogFile, WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output001.txt")))
                        WkEnvironment.StaticRescanFile(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("output001.txt"));
                    bCreate = true;
                }
            }
            else
                bCreate = true;
            if (bCreate)
            {
                try
                {
                    StreamWriter buffWriter = new StreamWriter(sLogFile, true);
                    buffWriter.WriteLine(CWKLNG.NOWKT(""));
                    buffWriter.Close();
                    WkEnvironment.StaticRescanFile(sLogFile);
                }
                catch (Exception e)
                {
                    WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(73298), new object[] { sLogFile }) + CWKLNG.CR + e.ToString());
                }
            }

            return nDelCount;
        }

        //****************************************************************************
        public static void SaveStatus()
        {
            // Saves the session data first and then flushes the logger; CleanUpForExit runs just
            // this on exit.
            WkSessionData.Instance.Save();
            WkEnvironment.Instance.Logger.Flush();
        }

        //****************************************************************************
        public void CleanUpForExit()
        {
            SaveStatus();
        }

        //****************************************************************************
        public bool BackPressed()
        {
            // Returns true when there is no current page, or when the page has a back-press
            // question and BackPressedReturnToParent returns false. It returns false when the task
            // was moved to the back, when the page has no question text, or when the page went
            // back to its parent. The cast to CMDEPage throws for a page of another type.
            if (WkBasicDialog.CurrentPage == null)
                return true;

            // On the main dialog with ZenmeFen installed, Back sends the app to the background
            // instead of closing it.
            if (WkBasicDialog.CurrentPage is PrabordDlg)
                if (MobileMain.GetOsAdapter().IsPackageAvailable(WkExtAppUri.ZenmeFen))
                {
                    MobileMain.GetOsAdapter().MoveTaskToBack(true);
                    // This is the flag IsAppInBackground reports until OnResume clears it.
                    ActivityState.Instance.m_IsAppInBackground = true;
                    return false;
                }

            if (WkBasicDialog.CurrentPage.QuestionTextIfBackpressed == null)
                return false;
          
            if (((CMDEPage)WkBasicDialog.CurrentPage).BackPressedReturnToParent())
                return false;

            return true;
        }

        public int WkDisplayModeHandler(Object sender)
        {
            // Night display applies only when the environment's NightMode is on and the current
            // page is the main dialog; every other page keeps the standard mode. ReadIniFiles
            // registers this method with WkDisplayMode.SetHandler, and sender is not used.
            if (!WkEnvironment.Instance.NightMode)
                return WkDisplayMode.eSTANDARD;
            if (!(WkBasicDialog.CurrentPage is PrabordDlg))
                return WkDisplayMode.eSTANDARD;
            return WkDisplayMode.eNIGHT;
        }

        /// <summary>
        /// Set by the first valid NaviInfoListener call and never reset in this class.
        /// </summary>
        static bool m_bNaviInfoListener911 = false;

        //******************************************************** IStartableModule
        public void StartModule(IWkGrafik grafikAdapter, WkDbInterface.IWkDbConnectionFactory DbFactory, IWkOs OsAdapter)
        {
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("******** ") +
                LNG.DE(CWKLNG.NOWKT("Start Modul {0}"), new object[] { GetType().ToString() }));

            // The adapter is stored and keep-awake is turned on before anything else, because
            // ProceedStartModule and every later step use the static m_OsAdapter rather than the
            // parameter.
            m_OsAdapter = OsAdapter;
            m_OsAdapter.SetStatusKeepAwake(true);

            // Files from the external SD card are copied before any INI file is read, so they take
            // effect on this start. Only a positive count is logged.
            int nSDCount = WkEnvironment.Instance.CopyConfigFromExtSDCard(false);
            if (nSDCount > 0)
                WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("{0} Datei(en) von der SD-Karte {1} kopiert."),
                    new object[] { nSDCount.ToString(), WkEnvironment.Instance.GetExtSDAppDir() }));

            ProceedStartModule(grafikAdapter, DbFactory, OsAdapter);
        }
        //****************************************************************************
        private void ProceedStartModule(IWkGrafik grafikAdapter, WkDbInterface.IWkDbConnectionFactory DbFactory, IWkOs OsAdapter)
        {
            // INI_CustomParameter.txt is read from the assets first, because the style choice
            // below depends on CustomParameter.CustomView.
            using (Stream stream = m_OsAdapter.GetAssetStream(CWKLNG.NOWKT("INI_CustomParameter.txt")))
            {
                CustomParameter.SetParameter(WkProperty.Create(stream));
            }

            // XForm builds take the global web view style from the graphics resources. Other
            // builds get a custom font style only when CustomView has the value tested here and
            // the font file exists in the application directory; otherwise no global style is set.
            if (WkEnvironment.Instance.IsXForm)
            {
                JalreRio.WkHtmlGenerator.SetGlobalCustomStyle(grafikAdapter.WkResources.GlobalWebViewStyle);
            }
            else
                if (CustomParameter.CustomView == CWKLNG.NOWKT("RENVIVO"))
            {
                String fn = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("PostSans-Regular.otf");
                if (WkFileUtils.Exists(fn))
                {
                    String attr = CWKLNG.NOWKT("font-family: CustomFont; font-size: medium; text-align: justify;");
                    JalreRio.WkHtmlGenerator.SetGlobalCustomStyle(CWKLNG.NOWKT("\r\n<style type=\"text/css\">@font-face { font-family: CustomFont; src: url(\"file://") +
                        fn
                        + CWKLNG.NOWKT("\")}  body {") + attr + CWKLNG.NOWKT("}</style>\r\n"));
                }
            }

            m_GrafikAdapter = grafikAdapter;

            if (WkEnvironment.Instance.IsXForm)
            {
                new CSecondLoadingScreen(grafikAdapter, null);    // zeigt und versteckt sich selbst
            }
            // The permission request uses code 5, and the same code is checked later with
            // PermissionGranted(5). A missing grant only logs a warning in CheckIniFiles, so the
            // start goes on without it.
            m_OsAdapter.ShowRequestPermission(5,
                null,
                (object s, EventArgs r) =>
                {
                    if (WkEnvironment.Instance.IsXForm)// nur xforms macht request parallel, sonst sequenziell das system zum abort zwingen
					{
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            CheckIniFiles(DbFactory);
                        });
                    }
                    else
                        CheckIniFiles(DbFactory);
                }
            );
        }
        //****************************************************************************
        private void CheckIniFiles(WkDbInterface.IWkDbConnectionFactory DbFactory)
        {
            // Decides whether the user INI file is present. When INI_PraUsr.txt is not found, the
            // method waits 2000 ms and checks again, then accepts a packaged asset of at least 10
            // bytes. Any of the three tests counts as present and leads straight to ReadIniFiles.
            if (m_OsAdapter.PermissionGranted(5) == false)
                WkEnvironment.Instance.Logger.warn(CWKLNG.NOWKT("Kein Zugriff auf das Telefonmodul! -> IMEI kann nicht ermittelt werden"));

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("AppDir: ") + WkEnvironment.Instance.GetApplicationDir());

            // ist ein neues Fahrzeug eingebaut, und PraUsr noch auf INI-Init
            bool IniPrausrExists = WkProperty.ExistsIni(CWKLNG.NOWKT("INI_PraUsr.txt"));

            if (IniPrausrExists == false) // nochmal probieren bei Xform
            {
                WkUtil.Sleep(2000);
                IniPrausrExists = WkProperty.ExistsIni(CWKLNG.NOWKT("INI_PraUsr.txt")); // hier dann mit non process stream                
                if (IniPrausrExists == false)
                {                    
                    IniPrausrExists = (AssetfileSize(CWKLNG.NOWKT("INI_PraUsr.txt"), 10) >= 10);
                }
            }
            if (IniPrausrExists == true)
            {
                ReadIniFiles(DbFactory);
                return;
            }

            // Without the file the user is asked. Confirming copies the resource configs when
            // WkEnvironment.OS is 3, overwriting only import.txt, and then goes on with
            // ReadIniFiles. Declining ends the app with FinishApp(-1, 10).
            m_GrafikAdapter.ShowQuestion(
                CWKLNG.WKT_(91234) + CWKLNG.CRLF +
                CWKLNG.WKT_(91235) + CWKLNG.BL + CWKLNG.WKT_(91236) + CWKLNG.CRLF +
                CWKLNG.WKT_(91237) + CWKLNG.CRLF + CWKLNG.WKT_(91238),
                (object s1, EventArgs r1) =>
                {
                    if (WkEnvironment.Instance.OS == 3)
                    {
                        LoadResouceConfig(CWKLNG.NOWKT("INI_Protokoll.txt"), false);
                        LoadResouceConfig(CWKLNG.NOWKT("INI_Kommunikation.txt"), false);
                        LoadResouceConfig(CWKLNG.NOWKT("INI_Ablauf.txt"), false);
                        LoadResouceConfig(CWKLNG.NOWKT("INI_Layout.txt"), false);
                        LoadResouceConfig(CWKLNG.NOWKT("INI_System.txt"), false);
                        LoadResouceConfig(CWKLNG.NOWKT("import.txt"), true); // enthält die eingegebene IMEI und den CamParameter
                    }
                    ReadIniFiles(DbFactory);
                },
                (object s2, EventArgs r2) =>
                {
                    m_OsAdapter.FinishApp(-1, 10); // exit
                });
        }
        /// <summary>
        /// Reports an asset's size but reads no more than max bytes, so a result equal to max means
        /// at least max. It checks, in this order: a file under the branding folder's Current/App
        /// subfolder, used when it has at least max bytes; the cached size in m_AssetDirlist; then
        /// a real read of the asset stream. It returns -1 for an empty name, max itself when max is
        /// zero or below, and -2 when the asset cannot be opened or read.
        /// </summary>
        public static long AssetfileSize(string name, long max)
        {
            if (string.IsNullOrEmpty(name))
                return -1;
            if (max <= 0)
                return max;

            string sBrand = WkEnvironment.Instance.GetBrandingDir();
            if (WkFileUtils.ExistsDirectory(sBrand)) // Quick do we have that file or copied by branding
            {
                // A branding directory "/b" becomes "/b/Current/App/", whether or not it already
                // ends with a slash. When the directory does not exist, the returned path is used
                // unchanged.
                if (!sBrand.EndsWith(CWKLNG.NOWKT("/")))
                    sBrand = sBrand + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("Current") + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("App") + CWKLNG.NOWKT("/");
                else
                    sBrand = sBrand + CWKLNG.NOWKT("Current") + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("App") + CWKLNG.NOWKT("/");
            }
            long fsize = WkFileUtils.FileSize(sBrand + CWKLNG.NOWKT("/") + name);
            if (fsize >= max)
                return (int)fsize;

            int i = -1;
            if (m_AssetDirlist != null) // look in directory
                i = m_AssetDirlist.ContainsKey(name) ? WkUtil.toInt(m_AssetDirlist[name]) : -1;
            // A cached entry of zero or more is returned even when it is below max; a missing
            // entry falls through to reading the stream.
            if (i >= 0)
                return i;

            if (max <= 0)
                return max;
            // The buffer is capped at 1,000,000 bytes, so this path never reports more than that.
            // A request for 2,000,000 bytes of a 3 MB asset returns at most 1,000,000.
            if (max > 1000000)
                max = 1000000;

            try  // unteres ist sehr performance-hungrig!!!
            {
                using (Stream stream = m_OsAdapter.GetAssetStream(name))
                {
                    byte[] b = new byte[max];
                    i = stream.Read(b, 0, (int)max);
                    // The count from this single Read is cached under the asset name, so later
                    // calls return it without opening the stream again.
                    m_AssetDirlist?.Add(name, i); // merken für die erneute Verwendung
                    return i;
                }
            }
            catch
            {
                return -2;
            }
        }

        /// <summary>
        /// For each language offered by the language selector, refreshes
        /// INI_Layout_&lt;language&gt;.txt and, for each language other than the standard one, the
        /// lower-case language name plus CWKLNG.EXT. A file is copied when bNewVersion is set, when
        /// it is missing locally, or when the asset's size differs from the local file's.
        /// </summary>
        private void LoadWktFromAsset(bool bNewVersion)
        {
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("LoadWktFromAsset NewVersion=" + bNewVersion.ToString()));

            List<string> languages = CMDEPageLanguage.GetLanguages();  // languages used in language selector
            foreach (string language in languages)
            {
                string file = CWKLNG.NOWKT("INI_Layout_") + language + CWKLNG.NOWKT(".txt");
                bool bCopy = bNewVersion;
                if (bCopy == false)
                    bCopy = !WkFileUtils.Exists(WkEnvironment.Instance.GetApplicationDir() + file);
                if (bCopy == false)
                {
                    long flen = WkFileUtils.FileSize(WkEnvironment.Instance.GetApplicationDir() + file);
                    // Asking for up to flen+10 bytes makes a larger asset visible. With a 500-byte
                    // local file, a 500-byte asset gives 500 and no copy, while an 800-byte asset
                    // gives 510 (or 800 from the branding folder) and a copy. An asset of 10 bytes
                    // or less never causes a copy here.
                    long alen = AssetfileSize(file, flen + 10);
                    bCopy = alen > 10 && (flen == alen) == false; // copy if filesize differs
                }
                if (bCopy)
                {
                    // The layout file goes to an explicit target. A negative result is logged as a
                    // missing file, zero as an empty one.
                    int len = CopyFromAssets(file, WkEnvironment.Instance.GetApplicationDir() + file);
                    if (len <= 0)
                    {
                        if (len < 0)
                            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Language Layout: File ") + file + CWKLNG.NOWKT(" does not exist"));
                        else
                            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Language Layout: ") + file + CWKLNG.NOWKT(" empty"));
                    }
                    else
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Language Layout: ") + file + CWKLNG.NOWKT(" loaded"));
                }

                // The standard language has no separate translation file, so processing for it
                // stops after the layout file.
                if (language == CWKLNG.STANDARD)
                    continue;
                // there are translated languages available, for example fr.wkt
                file = language.ToLower() + CWKLNG.EXT;
                bCopy = bNewVersion;
                if (bCopy == false)
                    bCopy = !WkFileUtils.Exists(WkEnvironment.Instance.GetApplicationDir() + file);
                if (bCopy == false)
                {
                    long flen = WkFileUtils.FileSize(WkEnvironment.Instance.GetApplicationDir() + file);
                    long alen = AssetfileSize(file, flen + 10);
                    bCopy = alen > 10 && (flen == alen) == false; // copy if filesize differs
                    // Unlike the layout file, a translation asset under 10 bytes skips the
                    // language completely. This check runs only when the file already existed
                    // locally and bNewVersion is false.
                    if (alen < 10)
                    {
                        if (alen < 0)
                            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Language: '") + language + CWKLNG.NOWKT("' not vailable"));
                        else
                            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Language: '") + language + CWKLNG.NOWKT("' empty file"));
                        continue;
                    }
                }
                if (bCopy)
                {
                    // The single-argument overload targets the same file name in the application
                    // directory.
                    int len = CopyFromAssets(file);
                    if (len <= 0)
                    {
                        if (len < 0)
                            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Language: File ") + file + CWKLNG.NOWKT(" does not exist"));
                        else
                            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Language: File ") + file + CWKLNG.NOWKT(" empty"));
                    }
                    else
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Laguage: File ") + file + CWKLNG.NOWKT(" loaded, size=") + len.ToString());
                }
            }
        }

        /// <summary>
        /// Copies a platform resource stream into the application directory one byte at a time.
        /// Returns -1 for an empty name, 0 when the INI exists and overwrite is false, and -2 after
        /// a toast on an exception. Otherwise it returns 1, even when the stream was null or empty
        /// and nothing was written. With overwrite, the old file is deleted before the stream is
        /// opened.
        /// </summary>
        private int LoadResouceConfig(string filename, bool overwrite)
        {
            if (string.IsNullOrEmpty(filename))
                return -1;
            int rv;

            string dest = WkEnvironment.Instance.GetApplicationDir();
            bool exists = WkProperty.ExistsIni(filename);
            if (overwrite || !exists)
            {
                if (overwrite)
                    WkFileUtils.DeleteFile(dest + filename);

                try
                {
                    using (Stream stream = GetOsAdapter().GetResourceStream(filename))
                    {
                        if (stream != null && stream.Length > 0)
                        {
                            using (FileStream fos = new FileStream(dest + filename, FileMode.Create, FileAccess.Write))
                                while ((rv = stream.ReadByte()) >= 0)
                                    fos.WriteByte((byte)rv);
                        }
                    }
                    return 1;
                }
                catch (Exception e)
                {
                    m_GrafikAdapter?.ShowToast(CWKLNG.NOWKT("Error LoadResouceConfig: ") + filename + CWKLNG.CRLF + e.Message, false);
                    return -2;
                }
            }
            else
                return 0;
        }


        //***********************************************************************
        private static void DownloadConfig(WkDbInterface.IWkDbConnectionFactory DbFactory)
        {
            IWkWebClient Client = GetOsAdapter().GetWkWebClient();
            string BaseUrl = CWKLNG.NOWKT("http://10.198.20.152/xchg/pup/XFORMS/");

            BaseUrl += CWKLNG.NOWKT("RELEASE/");

            byte[] data = Client.Download(new WkUrl(BaseUrl + CWKLNG.NOWKT("config.txt")));

            bool bOverwrite = false;
            bool bRestoreDefault = false;
            bool bIgnore = false;

            if (data == null || data.Length == 0)
                bIgnore = true;
            else
            {
                foreach (string item in WkUtil.ToString(data).Split('\n'))
                {
                    var entry = item.Trim();
                    if (!string.IsNullOrEmpty(entry))
                    {
                        if (entry.Equals(CWKLNG.NOWKT("overwrite")))
                            bOverwrite = true;
                        if (entry.Equals(CWKLNG.NOWKT("restoredefault")))
                            bRestoreDefault = true;
                        if (entry.Equals(CWKLNG.NOWKT("ignore")))
                            bIgnore = true;
                        if (entry.Equals(CWKLNG.NOWKT("recreatedb")))
                        {
                            PrabordDB.CreateDB(DbFactory);
                            bool bNewVersion = true;
                            CAufgaben.Reset();
                            CEntladen.ClearMengenAenderung();
                            CLaden.ClearMengenAenderung();
                            CLeergut.ClearLeergutBewegungsdaten();
                            CDienstleistung.ClearDienstleistungBewegungsdaten();
                            CEntladen.ClearPfandBewegungsdaten();
                            CLaden.ClearPfandBewegungsdaten();
                            CLademittel.Clear();
                            WkFileUtils.DeleteDirContent(((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir());
                            PrabordDB.Instance.TabellenLoeschen();
                            CBcSetup.Instance.ClearSetup();
                            PrabordDB.Instance.TabellenErstellen(bNewVersion);
                            PrabordDB.Instance.TabellenAktualisieren(bNewVersion);
                            CBcSetup.Instance.ReadSetup();
                        }
                    }
                }
            }

            if (bIgnore == false)
            {
                if (bRestoreDefault)
                    WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("INI_PraUsr.txt"));

                RemoteFileHnd(Client, BaseUrl, CWKLNG.NOWKT("INI_Ablauf.txt"), bOverwrite, bRestoreDefault);
                RemoteFileHnd(Client, BaseUrl, CWKLNG.NOWKT("INI_System.txt"), bOverwrite, bRestoreDefault);
                RemoteFileHnd(Client, BaseUrl, CWKLNG.NOWKT("INI_Layout.txt"), bOverwrite, bRestoreDefault);
                RemoteFileHnd(Client, BaseUrl, CWKLNG.NOWKT("INI_Kommunikation.txt"), bOverwrite, bRestoreDefault);
                RemoteFileHnd(Client, BaseUrl, CWKLNG.NOWKT("import.txt"), bOverwrite, bRestoreDefault);
            }
        }
        // returns number of bytes stored, 0 if the default is restored, -1 if the file already exists, -2 if no data is available or -3 if the data cannot be written to disk
        private static int RemoteFileHnd(IWkWebClient client, string baseUrl, string fn, bool bOverwrite, bool bRestoreDefault)
        {
            string localFilename = WkEnvironment.Instance.GetApplicationDir() + fn;

            if (bRestoreDefault)
            {
                WkFileUtils.DeleteFile(localFilename);
                WkEnvironment.Instance.Logger.log(string.Format(CWKLNG.WKT_(99198), fn));
                return 0;
            }
            if (bOverwrite == false && WkFileUtils.Exists(localFilename))
            {
                WkEnvironment.Instance.Logger.log(string.Format(CWKLNG.WKT_(99199), fn) + CWKLNG.BL + CWKLNG.WKT_(99200));
                return -1;
            }
            byte[] data = null;
            data = client.Download(new WkUrl(baseUrl + fn));

            if (data == null)
            {
                WkEnvironment.Instance.Logger.log(string.Format(CWKLNG.WKT_(99201), fn));
                return -2;
            }

            try
            {
                System.IO.File.WriteAllBytes(localFilename, data);
                WkEnvironment.Instance.Logger.log(string.Format(CWKLNG.WKT_(99202), fn) + CWKLNG.BL + data.Length.ToString() + CWKLNG.NOWKT(" bytes"));
                return data.Length;
            }
            catch
            {
                WkEnvironment.Instance.Logger.log(string.Format(CWKLNG.WKT_(99203), localFilename));
                return -3;
            }
        }
        //***********************************************************************
        private static void TestDirectories()
        {
            string[] asData = CWKLNG.NOWKT("\r\n0: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents/Desktop\r\n5: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents\r\n6: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Library/Favorites\r\n13: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents/Music\r\n14: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents/Videos\r\n16: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents/Desktop\r\n20: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents/.fonts\r\n21: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents/Templates\r\n26: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents/.config\r\n28: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents\r\n32: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Library/Caches\r\n35: /usr/share\r\n38: /Applications\r\n39: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Documents/Pictures\r\n40: /private/var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A\r\n45: /usr/share/templates\r\n56: /var/mobile/Containers/Data/Application/027ACBDD-B181-49FB-96A3-2B91B775819A/Library\r\n")
                .Split('\n');
            string resAppHome = WkEnvironment.Instance.GetResidentWritableAppHome();
            resAppHome = resAppHome.Substring(0, resAppHome.Length - CWKLNG.NOWKT("/Library/Application Support").Length);
            StringBuilder sbRes = new StringBuilder();
            foreach (string s in asData)
            {
                if (string.IsNullOrEmpty(s))
                    continue;
                string d = s.Trim();
                int p = d.IndexOf(CWKLNG.NOWKT(":"));
                if (p < 0)
                    continue;
                string k = StringUtils.Substring(d, 0, p).Trim();
                p = d.IndexOf(CWKLNG.NOWKT("2B91B775819A/"));
                d = StringUtils.Substring(d, p + CWKLNG.NOWKT("2B91B775819A/").Length);
                if (string.IsNullOrEmpty(d))
                    continue;
                d = d.Trim();
                if (string.IsNullOrEmpty(d))
                    continue;
                d = resAppHome + d;
                try
                {
                    if (System.IO.Directory.Exists(d + CWKLNG.NOWKT("/prabord_tmp_") + k))
                        sbRes.Append(k + " " + d + CWKLNG.NOWKT("\r\n"));
                }
                catch
                {
                    // OK
                }
            }
        }

        //***********************************************************
        private static void CopyFromAssets()
        {
            // Loads the asset directory list into m_AssetDirlist, which AssetfileSize uses as its
            // size cache from then on. Each listed file of at least 10 bytes is copied when it is
            // not yet in the application directory, except for the five excluded names;
            // INI_Kommunikation and INI_PraUsr are copied in ReadIniFiles instead. The dir-info
            // file itself is copied again on every call.
            using (Stream stream = m_OsAdapter.GetAssetStream(PrabordTools.m_DirInfoFilename))
            {
                m_AssetDirlist = PrabordTools.GetAssetDirList(stream);
                if (m_AssetDirlist != null)
                {
                    bool bCurCopy;
                    foreach (string s in m_AssetDirlist.Keys)
                    {
                        // The cast to int throws when a value in the list is not a boxed int.
                        int d = (int)m_AssetDirlist[s];
                        bCurCopy = WkFileUtils.Exists(WkEnvironment.Instance.GetApplicationDir() + s);
                        if (d >= 10 && s != CWKLNG.NOWKT("INI_Kommunikation.txt") && s != CWKLNG.NOWKT("INI_PraUsr.txt") && s != CWKLNG.NOWKT("dirlist.txt") && s != CWKLNG.NOWKT("dwprofile_Valralix.db") && s != CWKLNG.NOWKT("EMDKConfig.xml"))
                        {
                            if (!bCurCopy)
                                CopyFromAssets(s);
                            else if (s == PrabordTools.m_DirInfoFilename)
                                CopyFromAssets(s);
                        }
                    }

                    return;
                }
            }
        }
        //**************************************************************************************************
        public static int CopyFromAssets(string assetfile)
        {
            return CopyFromAssets(assetfile, WkEnvironment.Instance.GetApplicationDir() + assetfile);
        }
        /// <summary>
        /// Copies an asset to target and returns the number of bytes written. A branding copy of at
        /// least 10 bytes under &lt;branding&gt;/Current/App/ takes precedence. If CopyFile reports
        /// zero or less, the packaged asset is used instead. Returns 0 for an empty name or target,
        /// -1 when the asset stream is null, and -2 on any exception while reading or writing.
        /// </summary>
        public static int CopyFromAssets(string assetfile, string target)
        {
            // android resource extraction
            if (string.IsNullOrEmpty(assetfile) || string.IsNullOrEmpty(target))
                return 0;

            // check for binding first: ./FirmenDir/Current/App/INI_...
            string sBrand = WkEnvironment.Instance.GetBrandingDir();
            if (WkFileUtils.ExistsDirectory(sBrand)) // Quick do we have that file or copied by branding???
            {
                if (!sBrand.EndsWith(CWKLNG.NOWKT("/")))
                    sBrand = sBrand + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("Current") + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("App") + CWKLNG.NOWKT("/");
                else
                    sBrand = sBrand + CWKLNG.NOWKT("Current") + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("App") + CWKLNG.NOWKT("/");
                String fullpath = sBrand + assetfile;
                if (WkFileUtils.FileSize(fullpath) >= 10)
                {
                    long lenw = WkFileUtils.CopyFile(fullpath, target, false);
                    if (lenw > 0)
                    {
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Copy from branding ") + assetfile + CWKLNG.BL + lenw.ToString());
                        return (int)lenw;
                    }
                }
            }

            try
            {
                using (Stream stream = m_OsAdapter.GetAssetStream(assetfile))
                {
                    if (stream == null)
                        return -1;

                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Copy Asset-file ") + assetfile + "->" + target);

                    int read = 0;
                    int rv;
                    // FileMode.Create creates or truncates the target, so an existing file is
                    // replaced. Bytes are copied one at a time, and the counter becomes the
                    // returned length.
                    using (FileStream fos = new FileStream(target, FileMode.Create, FileAccess.Write))
                    {
                        while ((rv = stream.ReadByte()) >= 0)
                        {
                            fos.WriteByte((byte)rv);
                            read++;
                        }
                    }
                    return read;
                }
            }
            catch
            {
                return -2;
            }
        }

        //**************************************************************************************************
        private void ReadIniFiles(WkDbInterface.IWkDbConnectionFactory DbFactory)
        {
            // wie in Kommunikation definierter Datenbank-Handler

            PrabordDB.CreateDB(DbFactory);
            // INI_PraUsr.txt comes from the assets only when it is missing, never on a new
            // version, so a stored BC_ID survives updates.
            string AssetFn = CWKLNG.NOWKT("INI_PraUsr.txt");
            if (WkProperty.ExistsIni(AssetFn) == false)
                if (AssetfileSize(AssetFn, 10) >= 10)
                    CopyFromAssets(AssetFn);

            PrabordDB.CreateDB(DbFactory);
            WkProperty INI_prausr = WkProperty.MakeInstance(CWKLNG.NOWKT("INI_PraUsr.txt"));

            WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("Read Prabord-Version")));
            String iniVersion = CBcSetup.ReadObdemexVersion();

            WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("Prabord-Version ") + iniVersion + CWKLNG.NOWKT(" -- ") + m_OsAdapter.GetVersionName()));
            // Any difference between the version stored in the setup and the app's version name
            // counts as a new version, in either direction. It forces the asset copies below and
            // the setup version write in PruefeBCId.
            bool bNewVersion = iniVersion != m_OsAdapter.GetVersionName();

            String sFn = CWKLNG.NOWKT("INI_Ablauf.txt");
            // Each INI file is taken from the assets when the version changed or the local file is
            // missing, provided the asset has at least 10 bytes. MakeInstance runs in either case.
            if (bNewVersion || !WkProperty.ExistsIni(sFn))
                if (AssetfileSize(sFn, 10) >= 10)
                    CopyFromAssets(sFn);
            WkProperty INI_Ablauf = WkProperty.MakeInstance(sFn);

            sFn = CWKLNG.NOWKT("INI_Kommunikation.txt");
            // For the RENVIVO company INI_Kommunikation is refreshed on a new version as well. For
            // all others only a missing file is restored, so their local communication settings
            // survive updates.
            if (INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO"))
            {
                if ((bNewVersion || !WkProperty.ExistsIni(sFn)) && AssetfileSize(sFn, 10) >= 10)
                    CopyFromAssets(sFn);
            }
            else if (!WkProperty.ExistsIni(sFn) && AssetfileSize(sFn, 10) >= 10)
                CopyFromAssets(sFn);
            WkProperty INI_kommunikation = WkProperty.MakeInstance(sFn);

            sFn = CWKLNG.NOWKT("INI_System.txt");
            if (bNewVersion || !WkProperty.ExistsIni(sFn))
                if (AssetfileSize(sFn, 10) >= 10)
                    CopyFromAssets(sFn);
            WkProperty INI_System = WkProperty.MakeInstance(sFn);

            sFn = CWKLNG.NOWKT("INI_Layout.txt");
            if (bNewVersion || !WkProperty.ExistsIni(sFn))
                if (AssetfileSize(sFn, 10) >= 10)
                    CopyFromAssets(sFn);
            WkProperty INI_Layout = WkProperty.MakeInstance(sFn);

            sFn = CWKLNG.NOWKT("INI_Protokoll.txt");
            if (bNewVersion || !WkProperty.ExistsIni(sFn))
                if (AssetfileSize(sFn, 10) >= 10)
                    CopyFromAssets(sFn);
            WkProperty INI_Protokoll = WkProperty.MakeInstance(sFn);

            // import.txt is refreshed only on XForm builds and gets no property instance here.
            if (WkEnvironment.Instance.IsXForm)
            {
                sFn = CWKLNG.NOWKT("import.txt");
                if (bNewVersion || !WkProperty.ExistsIni(sFn))
                    if (AssetfileSize(sFn, 10) >= 10)
                        CopyFromAssets(sFn);
            }
            WkPropertyR ResidentParameters = WkPropertyR.Instance;

            // ScanKeyEvent defaults to "0" here, while OnResume reads the same key with the
            // default "1".
            WkBasicDialog.ScanKeyEvent = INI_System.GetString(CWKLNG.NOWKT("Scannen"), CWKLNG.NOWKT("ScanKeyEvent"), CWKLNG.NOWKT("0"));
            if (INI_System.GetInt(CWKLNG.NOWKT("Scannen"), CWKLNG.NOWKT("ZebraDatawedgeAutoKonfig"), 1) == 1)
                // DW_Version im IniDir ermitteln und ggf. neuen installieren
                m_OsAdapter.GetDeviceSpecificModul(CWKLNG.NOWKT("ZebraDataWedge"));
            // Log cleanup and trace file rotation run after the INI files are in place and before
            // the display handler is registered.
            CleanUpAtStart();

            WkDisplayMode.SetHandler(WkDisplayModeHandler);

            // The configured language is read before the wait cursor starts, so its callback can
            // request it and name it in the messages.
            string configuredLang = INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
            var cur = GetOsAdapter().WaitCursor();
            // The cursor callback copies the assets and loads the language files; its UI updates
            // are posted with RunOnUiThread. If the configured language cannot be loaded, the
            // cursor shows a message, the layout INI is set back to the standard language and that
            // language is requested instead. The value 120 is passed to Start as given.
            cur.Start(LNG.DE(CWKLNG.WKT_(100060)) + CWKLNG.NOWKT(" ..."), 120, (object s, EventArgs r) =>
            {
                WkEnvironment.Instance.Logger.log("Load languages");
                CopyFromAssets();

                if (PrabordTools.DirInfoExists())
                    WkEnvironment.Instance.Logger.log("DirInfo: " + PrabordTools.GetBrandingInfo().Replace(CWKLNG.CRLF, "; "));
                else
                    WkEnvironment.Instance.Logger.log("No DirInfo");

                LoadWktFromAsset(bNewVersion);  // weitere translation files
                bool ok = CWKLNG.RequestLanguage(configuredLang);

                m_OsAdapter.RunOnUiThread(() =>
                {
                    if (!ok)
                    {
                        cur.SetText(LNG.DE(CWKLNG.WKT_(73792) + CWKLNG.NOWKT("\n") + LNG.DE(CWKLNG.WKT_(73808)), new object[] { configuredLang }));
                        INI_Layout.Set(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
                        CWKLNG.RequestLanguage(CWKLNG.STANDARD);
                    }
                    else
                        cur.SetText(LNG.DE(CWKLNG.WKT_(73809), new object[] { configuredLang }));
                    cur.Cancel();

                    // PruefeBCId is posted to the UI thread once more, so it runs after the cursor
                    // has been cancelled.
                    m_OsAdapter.RunOnUiThread(() =>
                    {
                        PruefeBCId(bNewVersion,
                                INI_kommunikation,
                                INI_prausr,
                                INI_Ablauf,
                                INI_System,
                                INI_Layout,
                                INI_Protokoll,
                                ResidentParameters);
                    });
                });
            });
        }

        // --- Q&A for missing BC id (Betriebscomputer-ID)
        private void PruefeBCId(bool bNewVersion,
            WkProperty INI_kommunikation,
            WkProperty INI_prausr,
            WkProperty INI_Ablauf,
            WkProperty INI_System,
            WkProperty INI_Layout,
            WkProperty INI_Protokoll,
            WkPropertyR ResidentParameters)
        {
            // Makes sure the device has a BC id, builds the session and moves on to
            // LaufendeKilometerErmitteln. An auto-id app asks a three-button question. Otherwise,
            // when BC_ID is empty or ANDROID_UNDEF and the TourenAnfordern value is not "6", an
            // input dialog asks for the id. In all other cases the session is built directly and
            // old tours are deleted. The setup version is written whenever bNewVersion is set.
            WkEnvironment.Instance.Logger.log("PruefeBCId");
            // The pages shown below (device-id input) read the display settings before SetConfig runs.
            WkSessionData.Instance.INI_System = INI_System;
            WkSessionData session;

            if (WkSessionData.IsAutoBcIdApp(INI_prausr, INI_kommunikation))
            {
                // The first button resets and configures in a background task behind a loading
                // popup. The second ends the app with FinishApp(0, 20). The third shows the same
                // question again and opens a privacy page in the browser.
                m_GrafikAdapter.ShowQuestion3(
                    CWKLNG.WKT_(100064) + CWKLNG.BL + CWKLNG.WKT_(99207) + CWKLNG.CRLF +
                    CWKLNG.WKT_(99205),
                    async (object s1, EventArgs r1) =>
                    {
                        m_GrafikAdapter.ShowLoadingPopup();
                        await System.Threading.Tasks.Task.Run(() =>
                        {
                            // A missing BC_ID reads as "#AUTO-TIME#". So a missing id, like any id
                            // still starting with "#AUTO-", clears and recreates the tables and
                            // clears the setup before the session is built.
                            if (INI_prausr.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("BC_ID"), CWKLNG.NOWKT("#AUTO-TIME#")).StartsWith(CWKLNG.NOWKT("#AUTO-")))
                            {
                                PrabordDB.Instance.TabellenLoeschen();
                                CBcSetup.Instance.ClearSetup();// resets bcId into UnDef
                                bool bNewVersion2 = true;
                                PrabordDB.Instance.TabellenErstellen(bNewVersion2);
                                PrabordDB.Instance.TabellenAktualisieren(bNewVersion2);
                            }
                            if (bNewVersion == true)
                            {
                                string strPrabordVersion = m_OsAdapter.GetVersionName();
                                string strSQL;
                                strSQL = string.Format(CWKLNG.NOWKT("SETUP_VERSION = '{0}'"), SqlText(strPrabordVersion));
                                CBcSetup.Instance.WriteSetup(strSQL);
                                CBcSetup.Instance.m_ObdemexVersion = strPrabordVersion;
                            }
                            // When MATCHCODE.ini exists, its first comma-separated field becomes
                            // the customer matchcode; 100 is passed to GetFileAsString as given.
                            // Content "ABC, 1, 2" gives "ABC", and an empty first field leaves the
                            // setting unchanged.
                            string ac = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("MATCHCODE.ini");
                            if (WkFileUtils.Exists(ac))
                            {
                                String[] al = (WkFileUtils.GetFileAsString(ac, 100) ?? string.Empty).Split(',');
                                ac = al.Length > 0 ? al[0].Trim() : string.Empty;
                                if (!string.IsNullOrEmpty(ac))
                                    INI_kommunikation.Set(CWKLNG.NOWKT("Customer"), CWKLNG.NOWKT("Matchcode"), ac);
                            }

                            // Sitzung vollständig erstellen
                            session = WkSessionData.Instance;
                            // The session is cleared and configured before ReadSetup and before
                            // LaufendeKilometerErmitteln, which reads INI_Prausr and INI_Ablauf
                            // through WkSessionData.
                            session.Clear();
                            session.SetConfig(INI_prausr,
                                INI_kommunikation,
                                INI_Ablauf,
                                INI_Layout,
                                INI_System,
                                INI_Protokoll,
                                ResidentParameters,
                                m_GrafikAdapter);
                            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("PruefeBcID ReadSetup()"));
                            CBcSetup.Instance.ReadSetup();

                            // The continuation is posted to the UI thread from the task, and the
                            // popup is hidden only after the awaited task has finished.
                            m_GrafikAdapter.RunOnUiThread(LaufendeKilometerErmitteln);
                        });
                        m_GrafikAdapter.HideLoadingPopup();
                    },
                    (object s2, EventArgs r2) =>
                    {
                        GetOsAdapter().FinishApp(0, 20);
                    },
                    CWKLNG.WKT_(99206), (s3, r3) =>
                    {
                        PruefeBCId(bNewVersion,
                        INI_kommunikation,
                        INI_prausr,
                        INI_Ablauf,
                        INI_System,
                        INI_Layout,
                        INI_Protokoll,
                        ResidentParameters);

                        m_GrafikAdapter.OpenBrowser(CWKLNG.NOWKT("https://www.vendor.example/de/datenschutz"), true);
                    });
                return;
            }
            string strBC_ID; // auf Empfang der BC_ID prüfen
            if (bNewVersion)
            {
                string strSQL;
                String strPrabordVersion = m_OsAdapter.GetVersionName();
                strSQL = string.Format(CWKLNG.NOWKT("SETUP_VERSION = '{0}'"), SqlText(strPrabordVersion));
                CBcSetup.Instance.WriteSetup(strSQL);
                CBcSetup.Instance.m_ObdemexVersion = strPrabordVersion;
            }
            // Reads position 2 of the TourenAnfordern value (default "1"). The value "6" skips the
            // id prompt even when BC_ID is empty.
            String settingAblauf = INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("TourenAnfordern"), 2, 0, CWKLNG.NOWKT("1"));
            strBC_ID = INI_prausr.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("BC_ID"), "");
            if (settingAblauf != CWKLNG.NOWKT("6") && (string.IsNullOrEmpty(strBC_ID) || strBC_ID == CWKLNG.NOWKT("ANDROID_UNDEF")))
            {
                CEingabeDialog.ShowPage(m_GrafikAdapter, null, LNG.DE(CWKLNG.WKT_(73300)), //Device-ID:
                    LNG.DE(CWKLNG.WKT_(73301)) + CWKLNG.CR + CWKLNG.NOWKT("Please enter the OBC ID (onbord computer ID)!") + CWKLNG.CR, false)
                    .DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) => // OK / Cancel
                    {
                        CEingabeDialog dlg = (CEingabeDialog)s;
                        string strBCId = null;
                        if (dlg.Values != null && dlg.Values.Length > 0)
                            strBCId = dlg.Values[0];
                        if (string.IsNullOrEmpty(strBCId))
                        {
                            return;
                        }
                        else
                            if (StringUtils.StringIsValid(strBCId, CWKLNG.NOWKT("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_+-*/@")) == false)
                        {
                            dlg.ShowError(LNG.DE(CWKLNG.WKT_(73302)) + CWKLNG.CR +
                                    LNG.DE(CWKLNG.WKT_(73303), new object[] { CWKLNG.NOWKT("_+-*/@") }));
                        }
                        else
                        {
                            // A valid id is saved to INI_PraUsr before the session is built, so
                            // the next start finds it and skips the prompt.
                            INI_prausr.Set(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("BC_ID"), strBCId);
                            INI_prausr.Save();

                            // Sitzung vollständig erstellen
                            session = WkSessionData.Instance;
                            session.Clear();
                            session.SetConfig(INI_prausr,
                                INI_kommunikation,
                                INI_Ablauf,
                                INI_Layout,
                                INI_System,
                                INI_Protokoll,
                                ResidentParameters,
                                m_GrafikAdapter);
                            CBcSetup.Instance.ReadSetup();

                            dlg.Dispose();
                            m_GrafikAdapter.ClearContainer();

                            LaufendeKilometerErmitteln();
                        }
                    });
                return;
            }
            // Sitzung vollständig erstellen
            session = WkSessionData.Instance;
            session.Clear();
            session.SetConfig(INI_prausr,
                INI_kommunikation,
                INI_Ablauf,
                INI_Layout,
                INI_System,
                INI_Protokoll,
                ResidentParameters,
                m_GrafikAdapter);
            CBcSetup.Instance.ReadSetup();

            // Only on this path, where an id already existed, are old tours deleted before the
            // kilometre check.
            TourenUtils.DeleteAlteTouren(false);   // mit den alten Touren (auch fertige)

            LaufendeKilometerErmitteln();
        }
        //***********************************************************************
        private void LaufendeKilometerErmitteln()
        {
            // anfanglichen Gerätenamen (einmalig) aus DB holen :
            m_OsAdapter.WkDeviceId = WkSessionData.Instance.INI_Prausr.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("BC_ID"), "");

            // Restores the activity, driver and vehicle from the setup, makes sure a positive
            // running kilometre value exists, then starts the main page. The device id is set from
            // BC_ID first, and waypoints older than 8*24*3600 = 691200 are purged.
            TourenUtils.GetAktionBez(ThreadData.Instance.m_nCurActivity);

            String message = CWKLNG.BEB + LNG.DE(CWKLNG.WKT_(11102)) + CWKLNG.BEE;

            // Wegepunkte bereinigen
            TourenUtils.BereinigeWegepunkte(8 * 24 * 3600);

            // The activity stored in the setup is the one from before the last exit or crash. It
            // becomes both the vehicle state and the current activity.
            int nCurActivityBefCrash = CBcSetup.Instance.m_nActivity;
            WkSessionData.Instance.Set_VEHICLE_STATE(nCurActivityBefCrash); // default Aktion holen
            ThreadData.Instance.m_nCurActivity = nCurActivityBefCrash;
            // the login ends the app (PrabordDlg Epilog): its driver and vehicle come back from the setup
            ThreadData.Instance.m_strFahrer1ID = CBcSetup.Instance.m_strFahrer;
            ThreadData.Instance.m_strFazKennzeichen = TourenUtils.GetKennzeichen(CBcSetup.Instance.m_strFahrzeug, 0);
            TourenUtils.GetAktionBez(nCurActivityBefCrash);
            ThreadData.Instance.m_odtPauseZeit = new COleDateTime();

            // For an external driver the role is forced to 0 and stored, and the kilometre value
            // is set to 1. The main page then starts without a kilometre prompt or a system time
            // check.
            if (AppModus.IstFremdfahrer())
            {
                CBcSetup.Instance.m_iRolle = 0;
                string strSQL = string.Format(CWKLNG.NOWKT("SETUP_ROLLE = {0}"), CBcSetup.Instance.m_iRolle);
                CBcSetup.Instance.WriteSetup(strSQL);
                TourenUtils.SetLaufendeKm(1);
                StartMainPage();
                return;
            }

            double dLaufendeKM = TourenUtils.GetLaufendeKm();
            // A value of exactly 0 marks a fresh start only when no active tour has status 1, 2, 3
            // or 6. An active tour keeps bSet1 false, so the stored value stays.
            bool bSet1 = dLaufendeKM == 0.0;
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Initial km=") + dLaufendeKM.ToString() + CWKLNG.NOWKT("  Set1=") + bSet1.ToString());
            // keine Tour vorhandene Tour laufend?
            if (bSet1)
            {
                using (CDbCursorSql aq = new CDbCursorSql())
                {
                    aq.Open(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourkopf WHERE TOUR_STATUS IN (1, 2, 3, 6) AND TOUR_AKTIV = 1"));
                    if (aq.MoveFirst() && aq.GetInt(CWKLNG.NOWKT("ANZ")) > 0)
                    {
                        bSet1 = false;
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Tour ex: Set1=") + bSet1.ToString());
                    }
                }
            }

            // km Startstand automatisch per Ini setzen? und falls keine Tour, dann auf 1 setzen
            if (((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) && dLaufendeKM <= 0) || bSet1)
            {
                // Reached when the company setting has the value tested above and the value is
                // zero or below, or on a fresh start. The value becomes 1 and is stored as both
                // the running and the manual value, and the last value is synced from ThreadData.
                dLaufendeKM = 1;
                TourenUtils.SetLaufendeKm(dLaufendeKM);
                TourenUtils.SetKmManuell(dLaufendeKM);
                ThreadData.Instance.m_dLetzteLaufendeKM = ThreadData.Instance.m_dLaufendeKM;
            }

            // jetzt haben wir in jedem Fall von daher prüfen ob der Km-Stand<=0
            if (dLaufendeKM <= 0 && WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) != 10)
                CKilometerBearb.ShowPage(m_GrafikAdapter, null, false, 0).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
                {
                    // The kilometre dialog appears while the value is still zero or below and
                    // GasRueckerfassen is not 10. For example, a value of 0 with one active tour
                    // of status 2 leaves bSet1 false, so the dialog is shown. Cancel or an invalid
                    // entry shows an error and keeps the dialog open; only a positive entry is
                    // stored and leads on to StartMainPage and CheckSysTime.
                    CKilometerBearb kmDlg = (CKilometerBearb)s;
                    bool ok = kmDlg.bOk;
                    if (r.Status == WkModalDlgResult.CANCEL || !ok)
                    {
                        kmDlg.ShowError(LNG.DE(CWKLNG.WKT_(73305)), (object s1, EventArgs r1) =>
                        {
                            kmDlg.RefreshDialog();
                        });
                        return;
                    }

                    dLaufendeKM = kmDlg.dKmStandManuell;
                    if (dLaufendeKM <= 0)
                    {
                        kmDlg.ShowError(LNG.DE(CWKLNG.WKT_(73305)));
                        return;
                    }

                    TourenUtils.SetLaufendeKm(dLaufendeKM);
                    TourenUtils.SetKmManuell(dLaufendeKM); // der Weg wird ermittelt via CAktionSendung.GetFahrweg
                    ThreadData.Instance.m_dLetzteLaufendeKM = ThreadData.Instance.m_dLaufendeKM;

                    // jetzt gehts erst los
                    kmDlg.Dispose();
                    m_GrafikAdapter.ClearContainer();
                    StartMainPage();
                    CheckSysTime();
                });
            else
            {
                // Without the dialog the current value is stored as it is, which can still be 0 or
                // below when GasRueckerfassen is 10.
                TourenUtils.SetLaufendeKm(dLaufendeKM);
                StartMainPage();
                CheckSysTime();
            }
        }
        //****************************************************
        public static bool CheckSysTime()
        {
            // Catches a device clock that runs far behind. The newest known time is the later of
            // the build time parsed from the version name and the adapter's last update time, both
            // in milliseconds since 1970. If that time is less than 25 hours ahead of now, true is
            // returned. Otherwise the adapter is asked to set the date and time, three toasts show
            // the device time, and false is returned.
            double dCurTime = -1;
            double dNewTime = -1;
            double okTime;

            String cDate = m_OsAdapter.GetVersionName();
            if (!string.IsNullOrEmpty(cDate))
            {
                // The build time is the text after " Build ", trimmed and cut at its last space,
                // then parsed as dd.MM.yyyy HH:mm:ss. Without " Build ", without a later space, or
                // with a text that does not parse, dCurTime stays -1 and only the last update time
                // counts.
                int j = cDate.IndexOf(CWKLNG.NOWKT(" Build "));
                if (j >= 0)
                {
                    String cd2 = StringUtils.Substring(cDate, j + CWKLNG.NOWKT(" Build ").Length);
                    if (!string.IsNullOrEmpty(cd2))
                    {
                        cd2 = cd2.Trim();
                        j = cd2.LastIndexOf(CWKLNG.NOWKT(" "));
                        if (j >= 0)
                        {
                            cd2 = StringUtils.Substring(cd2, 0, j).Trim();
                            try
                            {
                                dCurTime = (DateTime.ParseExact(cd2, CWKLNG.NOWKT("dd.MM.yyyy HH:mm:ss"), System.Globalization.CultureInfo.InvariantCulture) - WkUtil.DATETIME_1970).TotalMilliseconds;
                            }
                            catch
                            {
                                // OK
                            }
                        }
                    }
                }
            }
            dNewTime = m_OsAdapter.GetLastUpdateTime();
            if (dCurTime > dNewTime)
                dNewTime = dCurTime;

            okTime = WkUtil.CurrentTimeMillis() + 90000000; //25h
            if (okTime > dNewTime)
                return true;

            if (m_OsAdapter != null)
                m_OsAdapter.SetDateTime();
            if (m_GrafikAdapter != null)
            {
                m_GrafikAdapter.ShowToast(CWKLNG.WKT_(99208), false);
                m_GrafikAdapter.ShowToast(CWKLNG.WKT_(99209) + CWKLNG.COLONBL + DateTime.Now.ToString(CWKLNG.NOWKT("dd.MM.yyyy HH:mm")), false);
                m_GrafikAdapter.ShowToast(CWKLNG.WKT_(99208), false);
            }
            return false;
        }
        //****************************************************
        private void StartMainPage()
        {
            // Scaling is given in percent (default 100) and clamped to 20..200: 250 becomes 200
            // and 10 becomes 20.
            int iSkalierung = WkSessionData.Instance.INI_Layout.GetInt(CWKLNG.NOWKT("Display"), CWKLNG.NOWKT("Skalierung"), 100);
            if (iSkalierung < 20)
                iSkalierung = 20;
            if (iSkalierung > 200)
                iSkalierung = 200;
            WkEnvironment.Instance.SetControlScalingInPercent(iSkalierung); // Skalierung aktivieren

            // Both the last kilometre value and the trip start value begin at the current running
            // value.
            ThreadData.Instance.m_dLetzteLaufendeKM = ThreadData.Instance.m_dLaufendeKM;
            ThreadData.Instance.m_dFahrtBeginnKM = ThreadData.Instance.m_dLaufendeKM;

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("BC-ID: ") + CBcSetup.Instance.m_strBCID);
            // GPS-Positionen einstreuen (auch unabhängig von einem ggf. vorhandenen Positionsreiter)

            var Scheduler = WkScheduler<IWkLocation>.Instance;
            // GPS starts feeding the scheduler before the session's location listener is added. A
            // failure while adding the listener is logged and the start goes on.
            m_OsAdapter.StartGPSAsync(Scheduler);

            try
            {
                if (WkScheduler<IWkLocation>.Instance.Contains(WkSessionData.Instance.LocationListener))
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("WkScheduler<IWkLocation>.Instance.Contains((WkSessionData.Instance.LocationListener)"));
                else
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("!WkScheduler<IWkLocation>.Instance.Contains((WkSessionData.Instance.LocationListener)"));

                WkScheduler<IWkLocation>.Instance.AddOrReplaceListener(WkSessionData.Instance.LocationListener, true);

            }
            catch (Exception e)
            {
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Anbindung Session-Klasse an GPS-Daten ") + e.ToString());
            }

            if (WkScheduler<IWkNavigationStatusInfo>.Instance.Contains(ThreadData.Instance.NavigationStatusInfoListener))
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("WkScheduler<IWkNavigationStatusInfo>.Instance.AddOrReplaceListener(ThreadData.Instance.NavigationStatusInfoListener)"));
            WkScheduler<IWkNavigationStatusInfo>.Instance.AddOrReplaceListener(ThreadData.Instance.NavigationStatusInfoListener);
            // GPS logging takes the WriteGpsInOutPtk value as given. The network logger starts
            // only when ModemStatusConnectPTK is 1.
            GpsLogger.Init(WkSessionData.Instance.INI_Protokoll.GetInt(CWKLNG.NOWKT("Protokolle"), CWKLNG.NOWKT("WriteGpsInOutPtk"), 0));
            if (WkSessionData.Instance.INI_Protokoll.GetInt(CWKLNG.NOWKT("Protokolle"), CWKLNG.NOWKT("ModemStatusConnectPTK"), 0) == 1)
                CNetWorkLogger.Init();

            // Zugriffspunktname (APN) des Druckbereitstellung setzen
            string StrApn = WkSessionData.Instance.INI_Prausr.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("DefaultApn"), "");
            string StrApnName = WkSessionData.Instance.INI_Prausr.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("DefaultApnName"), "");

            // A printer name starting with USB_ enables the USB handler, and the two named models
            // also get a fixed id filter.
            if (WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "").StartsWith(CWKLNG.NOWKT("USB_")))
            {
                m_OsAdapter.GetUSBHandler().SetEnabled(true);
                if (WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "") == CWKLNG.NOWKT("USB_PL2303"))
                    m_OsAdapter.GetUSBHandler().SetFilter(0x2303 /*8963*/, 0x067b /*1659*/);
                if (WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "") == CWKLNG.NOWKT("USB_OKIMICROLINE280"))
                    m_OsAdapter.GetUSBHandler().SetFilter(0x74, 0x6bc /*1724*/);
            }

            // An APN is inserted only when a name is configured, and the apn value is added only
            // when it is set. A negative result is logged as a warning and does not stop the
            // start.
            if (!string.IsNullOrEmpty(StrApnName))
            {
                Hashtable StrHash = new Hashtable();
                if (!string.IsNullOrEmpty(StrApn))
                    StrHash.Add(CWKLNG.NOWKT("apn"), StrApn);
                int res = m_OsAdapter.GetTelephony().InsertAPN(StrApnName, StrHash, true);
                if (res < 0)
                    WkEnvironment.Instance.Logger.warn(LNG.DE(CWKLNG.WKT_(75359), new object[] { StrApnName }) + CWKLNG.BL + CWKLNG.NOWKT("Error: ") + res.ToString());
            }

            // Gas-Rückerfassung behandeln. Die Abmeldung entfällt dann...
            int nRuecknahme = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0);
            // GasRueckerfassen values 9, 10 and 11 log the driver off automatically. The value 10
            // also suppresses the kilometre dialog in LaufendeKilometerErmitteln.
            if (nRuecknahme == 9 || nRuecknahme == 10 || nRuecknahme == 11)
                TourenUtils.FahrerAbmeldenAutomatik(true);

            // PRABORD-Anmeldung SA 911 an
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_PRABORD_AN);
            WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("SA 911 AN geschrieben")));


            // CWkFahren Singleton erstellen, CAktionenZiel reißt bei einigen Firmen das Geofencing Modul an
            CWkFahren.Init();
            // The geofencing callback is set right after Init, on the same instance that
            // StopRequest later disposes.
            CWkFahren.Instance.m_Geofencing = CAktionenZiel.GetGeofencingCallback();

            // jetzt foreground service starten
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartModule: ") + LNG.DE(CWKLNG.NOWKT("Starte Hintergrundprozess")));
            m_OsAdapter.StartService(PrabordService.Instance);

            // NaviInfoListener is registered only after the start record of type 911 has been
            // written above.
            m_OsAdapter.SetNavInfoCallBack(NaviInfoListener);

            try
            {
                // When the setup has no tour or no tour position, the first active tour found with
                // status 1 is set back to status 0. Any error here is ignored.
                if (string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) || string.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
                {
                    string strSQL = "SELECT TOUR_ID FROM Tourkopf WHERE TOUR_STATUS = 1 AND TOUR_AKTIV = 1 ";
                    using (CDbCursorSql aq = new CDbCursorSql())
                    {
                        aq.Open(strSQL);
                        if (aq.MoveFirst())
                        {
                            string TmpTOURID = aq.GetString(CWKLNG.NOWKT("TOUR_ID"));
                            if (!string.IsNullOrEmpty(TmpTOURID))
                            {
                                strSQL = string.Format(CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_STATUS = 0 WHERE TOUR_ID = '{0}'"), SqlText(TmpTOURID));
                                aq.SQLExecute(strSQL);
                            }
                        }
                    }
                }
            }
            catch
            {
                // OK
            }

            // A tour id from the URI the app was launched with goes through the same checks as
            // OnExtenalUriReceived. Here the messages and the request are delayed by 6000 ms, and
            // StartMain runs right after them.
            string Uri = WkEnvironment.Instance.GetArg(WkEnvironment.CallingUri);
            String strTourID = GetTourIdFromUri(Uri);

            if (strTourID == null || strTourID.Length == 0)
            {
                StartMain(this, EventArgs.Empty);
                return;
            }

            if (TourenUtils.ExistTour(CBcSetup.Instance.m_strTourID) == 1)
            {
                new WkRetardEventHandler(6000, (object s, EventArgs r) =>
                {
                    m_GrafikAdapter?.ShowToast(LNG.DE(CWKLNG.WKT_(99195)), false);
                });
                StartMain(this, EventArgs.Empty);
                return;
            }

            // falls noch nicht angemeldet, dann anmelden!
            if (CBcSetup.Instance.m_iRolle < 0)
            {
                WkBasicDialog dlg = WkBasicDialog.CurrentPage;
                if (dlg is CAnmeldung)
                    dlg = WkSessionData.Instance.m_PrabordDlg;
                dlg = null;
                m_GrafikAdapter?.ShowToast(LNG.DE(CWKLNG.WKT_(99210)), false);
                // With no role set, the login dialog is shown first, and Cancel just starts the
                // main page. After login, a role of zero or more requests the tour with the 6000
                // ms delay. Otherwise a delayed toast names the tour that was not requested. The
                // main page starts in both cases.
                CAnmeldung.ShowDialog(m_GrafikAdapter, dlg, false).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
                {
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        StartMain(this, EventArgs.Empty); // nöch ok...
                        return;
                    }
                    else
                    {
                        if (CBcSetup.Instance.m_iRolle >= 0)
                            TourAnforderung(strTourID, 6000);
                        else
                            new WkRetardEventHandler(6000, (object s2, EventArgs r2) =>
                            {
                                m_GrafikAdapter?.ShowToast(String.Format(LNG.DE(CWKLNG.WKT_(99211)), strTourID), false);
                            });
                    }
                    StartMain(this, EventArgs.Empty);
                });
                return;
            }

            TourAnforderung(strTourID, 6000);
            StartMain(this, EventArgs.Empty);
        }
        //****************************************************
        private void StartMain(object sender, EventArgs args)
        {
            // Shows the main dialog, keeps it in MainPage and starts the background work. The
            // attachment timer is kept in m_AttachmentTimer so StopRequest can dispose it. The
            // master attachment thread also starts, and the telemetry thread starts when FahrerID
            // is above 0. Ignition, CAN bus and geofencing from the tour positions are applied
            // 15000 ms later through WkRetardEventHandler.
            m_GrafikAdapter.ClearContainer();

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartModule: ") + LNG.DE(CWKLNG.NOWKT("Starte Dialog")));
            MainPage = PrabordDlg.ShowPageAppStart(m_GrafikAdapter);

            m_AttachmentTimer = MobileMain.AttachmentVerarbeitung();
            StammAttachmentVerarbeitung();

            bool bEvalTemperature = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Services"), CWKLNG.NOWKT("Temperatur"), 0) > 0;
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Services"), CWKLNG.NOWKT("FahrerID"), 0) > 0)
                TelemetryService(bEvalTemperature);

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StartModule: ") + CWKLNG.NOWKT("Done"));

            new WkRetardEventHandler(15000, (object s, EventArgs r) =>
            {
                if (WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("Ignition"), 0) > 0)
                {
                    DeviceHardware.EnableIgnition(true);
                    // The power-down time is the configured minutes plus 60, times 60: the default
                    // 960 gives (960 + 60) * 60 = 61200. The monitor suspend time is minutes times
                    // 60, so the default 5 gives 300. A value of 0 or less skips the setting.
                    int min = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("AusZeitLang"), 16 * 60); // max 16 Stunden ohne Zündung
                    if (min > 0)
                        DeviceHardware.SetDelayedPorwerDownTime((min + 60) * 60); // plus 1h (60min) Sicherheit
                    min = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("MonitorTimeoutZuendungAus"), 5); // Monitor soll nach 5 Minuten ausschalten (erst Pausieren)
                    if (min > 0)
                        DeviceHardware.IgnitionSuspendTime(min * 60);
                }
                if (WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("CAN-Bus"), CWKLNG.NOWKT("CANBus"), 0) == 1)
                    GetOsAdapter().GetDeviceSpecificModul(CWKLNG.NOWKT("DeviceCAN"));

                TourenUtils.SetGeofencingFromTourPos();
            });

            // Drucker ohne GUI registrieren:

            if (WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "") != "")
                CBlueToothDlg.Register(m_OsAdapter);
        }
        //***********************************************************************
        private static void ThreadVerarbeitung_Wait(int timeSec)
        {
            // Sleeps in one-second steps and checks m_DoStop after each, so a stop ends the wait
            // within about a second. A timeSec of 0 or less returns at once. It blocks the calling
            // thread and is called only from the background threads.
            for (int i = 0; i < timeSec; i++)
            {
                System.Threading.Thread.Sleep(1000);  // Umspringen zum Grafik-Thread
                if (m_DoStop == true)
                    return;
            }
        }

        // aktuell nur Telemetrie aus Pralog
        static public void TelemetryService(bool bEvalTemperature)
        {
            // Starts a background thread that, about every 10 seconds, fetches the current
            // vehicle's telemetry, publishes changed vehicle data through WkScheduler and compares
            // the card driver with the logged-in driver. The two flags and the open message box
            // are shared between the thread and the UI callbacks, and they stop a message from
            // being shown again on each pass.
            bool bMessageKeineFahrerKartennummer = false;
            bool bMessageFahrerKartennummerWechsel = false;
            DialogUtilities.IWkMessageBox aMessageFahrerKartennummerWechsel = null;

            System.Threading.Thread Thr1 = new System.Threading.Thread(() =>
            {
                string srvCustomer = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Services"), CWKLNG.NOWKT("Customer"), "");
                int i = 10; // Wartezeit in Sekunden
                double dNull = -999;
                VehicleContainer aVehicleContainerOld = new VehicleContainer(), aVehicle;
                StringBuilder sb = new StringBuilder();
                double[] Temp = { dNull, dNull, dNull, dNull }, TempNew = new double[Temp.Length];
                string FzRegion = string.Empty;

                for (int k = 0; k < Temp.Length; k++)
                    Temp[k] = TempNew[k] = dNull;
                String dbgCSV = "";

                for (;;)
                {
                    ThreadVerarbeitung_Wait(i);
                    if (m_DoStop == true)
                        return;
                    // Without a vehicle plate or telemetry data the temperatures are reset to -999
                    // and the thread waits a second time, so such a pass takes about 20 seconds.
                    if (string.IsNullOrEmpty(ThreadData.Instance.m_strFazKennzeichen) || TourenUtils.DatenAusTelemetrieVorhanden() == false)
                    {
                        for (int k = 0; k < Temp.Length; k++)
                            Temp[k] = TempNew[k] = dNull;
                        ThreadVerarbeitung_Wait(i);
                    }
                    else // Hat der Fahrer eine ausgegeben KartenId, aus Telemetrie?
                    {
                        sb.Clear();
                        try
                        {
                            string srvNumber = TourenUtils.GetFzExtNum(ThreadData.Instance.m_strFazKennzeichen);
                            aVehicle = ServicesContainer.RequestServiceTelemetry(srvNumber, srvCustomer,null,null);
                            // A null answer ends the pass; continue goes back through the
                            // 10-second wait at the top of the loop.
                            if (aVehicle == null)
                                continue;

                            if (aVehicle.Equals(aVehicleContainerOld) == false)					
                                 WkScheduler<IWkVehicleContainer>.Instance.ScheduleData(aVehicle);// publish Fahrzeuginformationen

                            // The driver checks run in this order. No card driver and no logged-in
                            // driver, or the same driver on both, ends the pass quietly; the same
                            // driver also closes an open change message. A card that was present
                            // before and is now gone also ends quietly. A missing card in any
                            // other case goes to the no-card branch, and a different card driver
                            // goes to the change branch.
                            if (string.IsNullOrEmpty(aVehicle.DriverId) && string.IsNullOrEmpty(ThreadData.Instance.m_strFahrer1ID))
                            {    // gar kein Fahrer im Aufbereiter, und noch nicht gesetzt
                                aVehicleContainerOld = aVehicle;
                                bMessageKeineFahrerKartennummer = false;
                                bMessageFahrerKartennummerWechsel = false;
                                continue;
                            }
                            if (aVehicle.DriverId == ThreadData.Instance.m_strFahrer1ID)
                            {
                                aVehicleContainerOld = aVehicle;  // gleicher Fahrer oder auch keiner eingelegt
                                if (aMessageFahrerKartennummerWechsel != null)
                                {
                                    aMessageFahrerKartennummerWechsel.Close();
                                    aMessageFahrerKartennummerWechsel = null;
                                }
                                bMessageKeineFahrerKartennummer = false;
                                bMessageFahrerKartennummerWechsel = false;
                                continue;
                            }
                            if (!string.IsNullOrEmpty(aVehicleContainerOld.DriverId) && string.IsNullOrEmpty(aVehicle.DriverId))
                            {
                                aVehicleContainerOld = aVehicle;  // gleicher Fahrer oder auch keiner eingelegt
                                bMessageKeineFahrerKartennummer = false;
                                bMessageFahrerKartennummerWechsel = false;
                                continue;
                            }
                            // ThreadData.Instance.m_strFahrer1ID vs. aVehicle.DriverId
                            if (string.IsNullOrEmpty(aVehicle.DriverId))
                            { // Fallunterscheidung was liegt vor:  1) Fahrer ausgelegt, 2) Fahrer in FFB eingesetzt?
                                bMessageFahrerKartennummerWechsel = false; // nicht unterscheiden ob leerer Wert oder Erstwert des Fahrers aus Telemetrie!                                                
                                // No card while a driver is logged in: if the vehicle name is
                                // unchanged and set, the main dialog gets the driver action
                                // dialog. On other pages an information box appears once, until
                                // the flag is reset.
                                if (aVehicle.FahrzeugBezeichnung == aVehicleContainerOld.FahrzeugBezeichnung && !string.IsNullOrEmpty(aVehicle.FahrzeugBezeichnung) && !string.IsNullOrEmpty(ThreadData.Instance.m_strFazKennzeichen))
                                {
                                    if (WkBasicDialog.CurrentPage is PrabordDlg)
                                    {

                                        WkBasicDialog TempCurPage = WkBasicDialog.CurrentPage;
                                        if (aMessageFahrerKartennummerWechsel != null)
                                        {
                                            aMessageFahrerKartennummerWechsel.Close();
                                            aMessageFahrerKartennummerWechsel = null;
                                        }
                                        m_GrafikAdapter?.RunOnUiThread(() =>
                                        {
                                            CAktionFahrer.ShowDialog(TempCurPage.m_GrafikAdapter, TempCurPage,
                                            LNG.DE(CWKLNG.WKT_(99212)) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(99213))).DoModalNotBlocking((s, r) =>
                                            {
                                                s.ReturnToParent(true);
                                            });
                                        });
                                    }
                                    else
                                    {
                                        if (!bMessageKeineFahrerKartennummer)
                                        {
                                            m_GrafikAdapter?.RunOnUiThread(() =>
                                            {
                                                m_GrafikAdapter?.ShowInformation(LNG.DE(CWKLNG.WKT_(99214)));
                                            });
                                        }
                                        bMessageKeineFahrerKartennummer = true;
                                    }
                                }
                                aVehicleContainerOld = aVehicle;
                            }
                            else
                            { // dieser Hinweis hier wird unabahängig vom Anmeldezustand signalisiert, ist ja wichtig wenn ein Fahrer in eine FFB eingelegt wird und zwar JEDESMAL ERNEUT im Dialog-Modus
                                bMessageKeineFahrerKartennummer = false;
                                // A different card driver shows a change message, except on the
                                // login page, and the flag keeps it from reopening on each pass.
                                // Accepting makes the card driver the logged-in driver, stores it
                                // in the setup, writes a type-211 record and refreshes the main
                                // dialog.
                                if (WkBasicDialog.CurrentPage is CAnmeldung == false) // nicht bei der Anmeldung wg. F1
                                {
                                    if (!bMessageFahrerKartennummerWechsel && aVehicle.FahrzeugBezeichnung == aVehicleContainerOld.FahrzeugBezeichnung && !string.IsNullOrEmpty(aVehicle.FahrzeugBezeichnung) && !string.IsNullOrEmpty(ThreadData.Instance.m_strFahrer1ID))
                                    {
                                        bMessageFahrerKartennummerWechsel = true;
                                        string cardDriver = aVehicle.DriverId;
                                        m_GrafikAdapter?.RunOnUiThread(() =>
                                        {
                                            aMessageFahrerKartennummerWechsel = m_GrafikAdapter.ShowInformation(
                                                LNG.DE(CWKLNG.WKT_(99215)) + CWKLNG.CRLF +
                                                LNG.DE(CWKLNG.WKT_(99216)) + CWKLNG.COLONBL + ThreadData.Instance.m_strFahrer1ID + CWKLNG.CRLF +
                                                LNG.DE(CWKLNG.WKT_(99217)) + CWKLNG.COLONBL + cardDriver + CWKLNG.CRLF +
                                                CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(99218)), (object sok, EventArgs rok) =>
                                                {
                                                    aMessageFahrerKartennummerWechsel = null;
                                                    string driver = cardDriver;
                                                    ThreadData.Instance.m_strFahrer1ID = driver;
                                                    CBcSetup.Instance.m_strFahrer = driver;
                                                    String strSQLSetup = string.Format(CWKLNG.NOWKT("SETUP_FAHRER_NR = '{0}'"), SqlText(CBcSetup.Instance.m_strFahrer));
                                                    CBcSetup.Instance.WriteSetup(strSQLSetup);
                                                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0); // Fahrerkarte überschreiben
                                                    if (WkBasicDialog.CurrentPage is PrabordDlg)
                                                        ((PrabordDlg)WkBasicDialog.CurrentPage).RefreshDialog();
                                                    bMessageFahrerKartennummerWechsel = false;
                                                });
                                        });
                                    }
                                    aVehicleContainerOld = aVehicle;
                                }
                            }

                            if (bEvalTemperature == false)
                                continue;

                            // The temperature text is expected as a timestamp, a semicolon, and up
                            // to four comma-separated values before the next semicolon. Values
                            // that do not parse become -999, and a type-231 record is written only
                            // when at least one value has moved.
                            string aKalibrierung = sb.ToString().Trim();
                            int iPos = aKalibrierung.IndexOf(';');
                            if (iPos > 0 && aKalibrierung.Length >= iPos + 3)
                            {
                                DateTime dtTmp;
                                if (!DateTime.TryParseExact(aKalibrierung.Substring(0, iPos),
                                    CWKLNG.NOWKT("dd.MM.yyyy HH:mm:ss+zz"), null,
                                     System.Globalization.DateTimeStyles.AssumeLocal, out dtTmp))
                                    dtTmp = DateTime.MinValue;

                                aKalibrierung = StringUtils.Substring(aKalibrierung, iPos + 1);
                                if ((iPos = aKalibrierung.IndexOf(';')) >= 0)
                                    aKalibrierung = StringUtils.Substring(aKalibrierung, 0, iPos).Trim();
                                if (string.IsNullOrEmpty(aKalibrierung))
                                    continue;
                                String[] sa = aKalibrierung.Split(',');

                                bool bChange = false;
                                for (int z = 0; z < Temp.Length; z++)
                                {
                                    if (z >= sa.Length)
                                        break;
                                    if (!double.TryParse(sa[z].Trim(), out TempNew[z]))
                                        TempNew[z] = dNull;
                                    // A value counts as moved at a difference of 0.5 or more: 4.0
                                    // against 4.4 is unchanged, 4.0 against 4.5 triggers the
                                    // record.
                                    bChange |= Math.Abs(Temp[z] - TempNew[z]) >= 0.5;
                                }
                                if (bChange)
                                {
                                    for (int z = 0; z < Temp.Length; z++)
                                        Temp[z] = TempNew[z];
                                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart231(ThreadData.Instance.m_strFazKennzeichen, FzRegion, dtTmp, Temp);
                                }
                            }
                        }
                        catch (Exception e1)
                        {
                            WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.NOWKT("TelemetryService ")) + e1.Message);
                        }
                    }
                } // for
            });
            Thr1.Start();
        }
        //***********************************************************************
        static public void StammAttachmentVerarbeitung()
        {
            string strDateiName;
            // Starts a thread that handles one master attachment row per pass, with 100 ms between
            // passes and 20 seconds when there is nothing to do or after an error. Rows with
            // status 2 sort first, so a row left in progress by an earlier run is picked up again.
            // The single cursor is used only by this thread and is closed when m_DoStop ends it.
            string strSQL = CWKLNG.NOWKT("SELECT STD_ID, STD_DATEI_NAME FROM Stdattachments WHERE STD_DATEI_NAME<>'' AND (STD_DATEI_STATUS = 1 OR STD_DATEI_STATUS = 2) ORDER BY STD_DATEI_STATUS DESC,STD_ID");
            String strAttachmentDir = ((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir(); // <Symbol-SD-Card>/Android/data/APPExt/FileMrg/
            CDbCursorSql aOleDbSql = new CDbCursorSql();

            System.Threading.Thread Thr1 = new System.Threading.Thread(() =>
            {
                for (;;)
                {
                    System.Threading.Thread.Sleep(100);
                    if (m_DoStop == true)
                    {
                        aOleDbSql.Close();
                        return;
                    }
                    try
                    {
                        aOleDbSql.Open(strSQL);
                        if (!aOleDbSql.MoveFirst())
                        {
                            ThreadVerarbeitung_Wait(20); // war früher15
                            continue;
                        }
                        strDateiName = aOleDbSql.GetString(CWKLNG.NOWKT("STD_DATEI_NAME"));
                        WkEnvironment.Instance.Logger.debug(LNG.DE(CWKLNG.NOWKT("DownLoadStammAttachment: '") + strDateiName + CWKLNG.HYQ));
                        // Status 2 is set before the download. After a successful or empty
                        // download the row is checked again. If the row has gone, the file is
                        // deleted, but only when it lies inside the attachment directory. If it is
                        // still 2, it becomes 3. Any other result sets 0, which the query no
                        // longer selects, so this thread does not retry that file.
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.SetStammAttachmentStatus(aOleDbSql, strDateiName, 2);    // Anhang in Bearbeitung
                        int state = DownLoadAttachment(strDateiName);
                        if (state == 0 || state == 2)
                        {
                            aOleDbSql.Open(string.Format(CWKLNG.NOWKT("SELECT STD_DATEI_STATUS FROM Stdattachments WHERE STD_DATEI_NAME = '{0}' ORDER BY STD_DATEI_STATUS DESC"), SqlText(strDateiName)));
                            if (!aOleDbSql.MoveFirst())
                            {
                                if (IsInsideDir(strAttachmentDir, strAttachmentDir + strDateiName))
                                    WkFileUtils.DeleteFile(strAttachmentDir + strDateiName);
                                continue;
                            }
                            if (aOleDbSql.GetInt(CWKLNG.NOWKT("STD_DATEI_STATUS")) == 2)
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.SetStammAttachmentStatus(aOleDbSql, strDateiName, 3);    // Anhang in Arbeit verbucht
                            continue;
                        }
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.SetStammAttachmentStatus(aOleDbSql, strDateiName, 0);
                    }
                    catch (Exception e1)
                    {
                        WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.NOWKT("StammAttachmentVerarbeitung Exception ")) + e1.Message);
                        ThreadVerarbeitung_Wait(20);
                        continue;
                    }
                }
            });
            Thr1.Start();
        }
        //***********************************************************************
        static public System.Threading.Timer AttachmentVerarbeitung()
        {
            // Creates a timer that first fires after 40000 ms and then every 35000 ms. Each tick
            // handles at most one tour position attachment with status 1 or -1 from a tour not in
            // status 4 or 5. The callback captures bTimerJobRunning, so a tick returns at once
            // while the previous one is still working.
            CDbCursorSql aOleDbSql = new CDbCursorSql();

            // Alle gesichteten Anhänge 
            string strSQL = CWKLNG.NOWKT("SELECT TOURPOS_ID, TOURPOS_ANHANG_DATEINAME,TOURPOS_ANHANG_DATEI_STATUS FROM ");
            strSQL += CWKLNG.NOWKT("Tourstation, Tourkopf, TourPositionAnhang, TourPositionAnhangDatei WHERE ");
            strSQL += CWKLNG.NOWKT("(TOUR_STATUS != 4 AND TOUR_STATUS != 5) AND "); // nix von allen fertigen wg. Performance
            strSQL += CWKLNG.NOWKT("(TOURPOS_ANHANG_DATEI_STATUS = 1 OR TOURPOS_ANHANG_DATEI_STATUS = -1) AND "); // gesichtet, noch nicht bearbeitet: Anforderung an Aufbereiter
            strSQL += CWKLNG.NOWKT("TOURPOS_TOURID = TOUR_ID AND TOURPOS_ID = TOURPOS_ANHANG_TOURPOS_ID AND ");
            strSQL += CWKLNG.NOWKT("TOURPOS_ANHANG_DATEINAME = TOURPOS_ANHANG_DATEI_NAME ");
            strSQL += CWKLNG.NOWKT("ORDER BY TOUR_STATUS DESC, TOURPOS_LFNR ASC, TOURPOS_ANHANG_DATEI_STATUS DESC");
            System.Threading.Timer TmrAnhangVerarbeitung = null;
            bool bTimerJobRunning = false;
            TmrAnhangVerarbeitung = new System.Threading.Timer((s) =>
            {   // Periodisch Attachments abarbeiten
                // Once a stop is requested, the tick disposes the timer kept in m_AttachmentTimer
                // and closes its cursor instead of doing any work.
                if (m_DoStop == true)
                {
                    if (m_AttachmentTimer != null)
                        m_AttachmentTimer.Dispose();
                    m_AttachmentTimer = null;
                    aOleDbSql.Close();
                    return;
                }
                if (bTimerJobRunning)
                    return;
                bTimerJobRunning = true;
                try
                {
                    String strDateiName = null;
                    int i;

                    aOleDbSql.Open(strSQL);
                    if (aOleDbSql.MoveFirst())
                    {
                        strDateiName = aOleDbSql.GetString(CWKLNG.NOWKT("TOURPOS_ANHANG_DATEINAME"));
                        i = aOleDbSql.GetInt(CWKLNG.NOWKT("TOURPOS_ANHANG_DATEI_STATUS"));
                    }
                    if (!string.IsNullOrEmpty(strDateiName))
                    {
                        WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.NOWKT("DownLoadAttachment: ") + strDateiName));
                        // Results 0 or 2 set status 2, which the query no longer selects. Result 1
                        // sets -1, which it still selects, so the file is tried again on a later
                        // tick. Result -2 disposes this timer and stops all further ticks. Other
                        // results leave the status unchanged, so the file is also tried again.
                        int state = DownLoadAttachment(strDateiName);
                        if (state == 0 || state == 2)    // geladen oder leer: Status auf 2 setzen
                        {
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.SetAttachmentStatus(aOleDbSql, strDateiName, 2);
                            bTimerJobRunning = false;
                            return;
                        }
                        if (state == -2)  // kein Web-Client verfügbar => Timer aus
                        {
                            if (TmrAnhangVerarbeitung != null)
                                TmrAnhangVerarbeitung.Dispose();
                            bTimerJobRunning = false;
                            return;
                        }
                        if (state == 1)   // nichts empfangen, später erneut versuchen
                        {
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.SetAttachmentStatus(aOleDbSql, strDateiName, -1);
                            bTimerJobRunning = false;
                            return;
                        }
                    }
                }
                catch (Exception e1)
                {
                    WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.NOWKT("AttachmentVerarbeitung Exception ")) + e1.Message);
                }
                bTimerJobRunning = false;
            }, null, 40000 /* 40s */, 35000 /* 35s Intervall */);
            return TmrAnhangVerarbeitung;
        }
        //***********************************************************************
        private static int DownLoadAttachment(string strDateiName)
        {
            // Downloads one attachment into the attachment directory. Returns 0 when written, 1
            // when nothing was received, 2 for an empty file, -1 for an empty name or one that
            // resolves outside the directory, -2 without a web client, -3 when the URL is neither
            // https nor http, and -4 when writing failed.
            IWkWebClient Client;

            if (string.IsNullOrEmpty(strDateiName))
                return -1;

            // holen
            Client = GetOsAdapter().GetWkWebClient();

            if (Client == null)
            {
                m_GrafikAdapter.ShowToast(LNG.DE(CWKLNG.WKT_(79981)), false);
                return -2;
            }

            Client.PKCStype = WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("KeyStore"), CWKLNG.NOWKT("PKCS12"));
            String ServerUrl = WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("servername"), "");
            ServerUrl = ServerUrl + CWKLNG.NOWKT(":") + WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("serverport"), "");
            String p1 = WkUtil.UrlPathEncode(strDateiName);
            String p2 = String.Format(CWKLNG.NOWKT("/xchg/Attachments/{0}"), p1);
            ServerUrl = ServerUrl + p2;
            p2 = ((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir();

            // A name with a folder keeps that folder below the attachment directory: "sub/a.pdf"
            // is written to <dir>sub/a.pdf, and "sub" is created first. A name such as "../x"
            // fails IsInsideDir before anything is created.
            string dir = System.IO.Path.GetDirectoryName(strDateiName);
            string targetFile;
            if (string.IsNullOrEmpty(dir))
                targetFile = p2 + strDateiName;
            else
                targetFile = p2 + dir + CWKLNG.NOWKT("/") + System.IO.Path.GetFileName(strDateiName);

            if (!IsInsideDir(p2, targetFile))
            {
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("DownLoadAttachment invalid file name: ") + strDateiName);
                return -1;
            }
            if (!string.IsNullOrEmpty(dir))
                WkFileUtils.CreateDirectoryIfNotExist(p2 + dir);

            bool bWrote = false;

            // The https download passes null for URL, certificate and password. An exception from
            // it is dropped and handled like receiving nothing, which returns 1.
            if (ServerUrl.StartsWith("https:"))
            {
                StringBuilder sb = new StringBuilder();
                // Klappt NUR mit HTTPS-Kommunikation und passendem Server-Zertifikat

                string url = null, Zertifikat = null, Passwort = null;
                byte[] bytes = null;
                try
                {
                    bytes = Client.DownloadHttpsClientCert(ServerUrl, url, Zertifikat, Passwort);
                }
                catch (Exception e1)
                {
                }
                if (bytes != null)
                    WkEnvironment.Instance.Logger.debug(CWKLNG.NOWKT("GetFile datalen=") + bytes.Length.ToString());
                else
                    WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("GetFile data=null: ") + strDateiName);
                if (bytes == null)
                    return 1; // Received nothing...
                if (bytes.Length == 0)
                    return 2; // Empty file...

                // After a successful write the thread pauses 1000 ms before returning 0.
                if (WkFileUtils.WriteFile(targetFile, bytes, bytes.Length))
                {
                    bWrote = true;
                    WkUtil.Sleep(1000);
                }
                bytes = null;
            }
            else
                if (ServerUrl.StartsWith("http:"))
            {
                byte[] bytes = Client.Download(new WkUrl(ServerUrl));
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("GetFile data=") + bytes);
                if (bytes == null)
                    return 1; // Received nothing...
                if (bytes.Length == 0)
                    return 2; // Empty file...

                if (WkFileUtils.WriteFile(targetFile, bytes, bytes.Length))
                {
                    bWrote = true;
                    WkUtil.Sleep(1000);
                }
            }
            else
            {
                m_GrafikAdapter.ShowToast(LNG.DE(CWKLNG.WKT_(79182), new object[] { CWKLNG.NOWKT("DownLoadAttachment") }), false);
                return -3;
            }

            if (!bWrote)
            {
                m_GrafikAdapter.ShowInformation(LNG.DE(CWKLNG.WKT_(79183), new object[] { CWKLNG.NOWKT("DownLoadAttachment") }) + CWKLNG.CR +
                    LNG.DE(CWKLNG.WKT_(79184)));
                return -4;
            }

            return 0;
        }

        //***********************************************************************
        private static bool IsInsideDir(string baseDir, string path)
        {
            // Compares full paths as plain ordinal text after "." and ".." are resolved; with "/"
            // as separator, base "/a/b" becomes "/a/b/". So "/a/b/c.pdf" is inside,
            // "/a/b/../c.pdf" resolves to "/a/c.pdf" and is not, and "/a/bc.pdf" does not start
            // with "/a/b/". An empty base stands for the current directory, and any exception
            // gives false.
            try
            {
                string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? CWKLNG.NOWKT(".") : baseDir);
                string sep = System.IO.Path.DirectorySeparatorChar.ToString();
                if (!root.EndsWith(sep))
                    root += sep;
                string full = System.IO.Path.GetFullPath(path);
                return full.StartsWith(root, StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
        }

    }
}
