/*
 * Runs the application self-update through marker files that survive restarts. StartUpdate parses
 * a tab-separated 700 record, saves it to the update-inf file and hands the download to
 * CUpdateHandlerSSN, with OnDonePrepareUpdate as the callback. On success the callback writes the
 * download folder into the start-update file. UpdateAvailable later reads that file to get the
 * folder and version, and PerformUpdate installs from it, clears the markers and reports a 710
 * record. ResumeUpdate restarts an interrupted download from the saved record, and StopUpdate
 * cancels it and deletes both markers.
 */
using System;
using System.Threading;
using JalreRio;
using LNG = JalreRio.LNG;

namespace BusinessLogik
{
    public class PrabordUpdate
    {
        #region Update

        /// <summary>
        /// Needs at least seven tab-separated fields and uses fields 0, 4, 5 and 6, ignoring 1 to
        /// 3. For example "V2\ta\tb\tc\thost\t8080\t/pup" gives version V2, address host, port 8080
        /// and path /pup.
        /// </summary>
        public static bool Parse700(string sa700,
            out string versionname, out string ipaddr,
            out int port, out string relurl)
        {
            // All outputs are reset before any early return, so a false result leaves them null
            // and 0.
            versionname = null;
            ipaddr = null;
            port = 0;
            relurl = null;
            if (string.IsNullOrEmpty(sa700))
                return false;
            string[] s700 = sa700.Split('\t');
            if (s700.Length < 7)
            {
                return false;
            }
            versionname = s700[0].Trim();
            ipaddr = s700[4].Trim();
            port = JalreRio.WkUtil.ToInt(s700[5].Trim());
            relurl = s700[6].Trim();
            return true;
        }

        /// <summary>
        /// prabordRestartNecessary is passed by value: setting it below only steers the rest of
        /// this call and is not seen by the caller.
        /// </summary>
        public static void PerformUpdate
            (string updateDir, Interfaces.IWkGrafik m_grafik,
            bool prabordRestartNecessary)
        {
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("PerformUpdate: ") + updateDir, new string[] { });
            if (string.IsNullOrEmpty(updateDir))
                return;
            // The version marker is copied into the app home as version.txt before the update
            // markers are removed.
            string oldmkversionfile = CUpdateHandlerSSN.MakeVersionPath();
            if (JalreRio.WkFileUtils.Exists(oldmkversionfile))
                JalreRio.WkFileUtils.CopyFile(oldmkversionfile,
                        JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("version.txt"), true);
            string[] pups = JalreRio.WkFileUtils.GetFileList(updateDir,
                CWKLNG.NOWKT("*") + WkEnvironment.Instance.GetUpdatePackageExtension());
            if (pups != null && pups.Length > 0)
            {
                // Finding any update package forces the install path at the end of this method.
                prabordRestartNecessary = true;
                // move *.pup files to App root
                string destDir = JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome();
                // Earlier *.apk files are removed from the resident app home before the new
                // packages are copied there.
                JalreRio.WkFileUtils.DeleteOldFiles(destDir, CWKLNG.NOWKT("*.apk"));
                JalreRio.WkFileUtils.CopyFiles(updateDir, destDir,
                    CWKLNG.NOWKT("*") + WkEnvironment.Instance.GetUpdatePackageExtension(), false);
            }
            // update.ini suchen
            string fupdateini = updateDir + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("update.ini");
            // When a restart is due, update.ini is not applied now but moved into the application
            // folder.
            if (prabordRestartNecessary)
            {
                // verschiebe update.ini bei erzwungenem Neustart
                if (JalreRio.WkFileUtils.Exists(fupdateini))
                {
                    string appupdateini = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("update.ini");
                    JalreRio.WkFileUtils.CopyFile(fupdateini, appupdateini, true);
                    JalreRio.WkFileUtils.DeleteFile(fupdateini);
                }
            }
            else
            {
                // aendere Parameter per update.ini
                bool bUpdIni = JalreRio.WkFileUtils.Exists(fupdateini);
                // Counts the update.ini lines that SetINIforKey accepts; a rejected line is logged
                // and shown as a toast, and the loop goes on.
                int cntUpdParam = 0;
                if (bUpdIni)
                {
                    foreach (string s in JalreRio.WkFileUtils.GetFileAsStringArrayFormatted(
                            updateDir + CWKLNG.NOWKT("/") + CWKLNG.NOWKT("update.ini"), 10000, null))
                    {
                        if (WkSessionData.Instance.SetINIforKey(s))
                            cntUpdParam++;
                        else
                        {
                            WkEnvironment.Instance.Logger.warn(
                                CWKLNG.NOWKT("Error in update.ini: INI-key '{0}' does not exist!"), new string[] { s });
                            m_grafik.ShowToast(string.Format(CWKLNG.WKT_(82251), s), true);
                        }
                    }
                    if (cntUpdParam > 0)
                    {
                        prabordRestartNecessary = true;
                        WkSessionData.Instance.Save();
                    }
                    // update.ini is deleted even when every line was rejected.
                    JalreRio.WkFileUtils.DeleteFile(fupdateini);
                }
            }
            // Deleting both markers stops UpdateAvailable and ResumeUpdate from seeing this update
            // again.
            JalreRio.WkFileUtils.DeleteFile(CUpdateHandlerSSN.MakeStartUpdPath());
            JalreRio.WkFileUtils.DeleteFile(CUpdateHandlerSSN.MakeUpdateInfPath());
            // The packages were already copied to the app home, so the originals in the update
            // folder are deleted.
            if (pups != null)
                foreach (string p in pups)
                    JalreRio.WkFileUtils.DeleteFile(p);
            // move all to App root
            foreach (string f in JalreRio.WkFileUtils.GetFileList(updateDir, CWKLNG.NOWKT("*")))
            {
                JalreRio.WkFileUtils.CopyFile(f, JalreRio.WkEnvironment.Instance.GetApplicationDir(), true);
                JalreRio.WkFileUtils.DeleteFile(f);
            }
            JalreRio.WkFileUtils.DeleteAllFilesInDir(updateDir);
            // Verarbeitung einer Update - Anforderung
            string ups = "";
            // Without a running handler the 710 record carries an empty version followed by six
            // tabs.
            if (CUpdateHandlerSSN.Instance != null)
                ups = CUpdateHandlerSSN.Instance.VersionName;
            // send 710 - ">Update done"
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart710(ups + CWKLNG.NOWKT("\t\t\t\t\t\t"),
                CWKLNG.NOWKT("PERFORM UPDATE"));

            // after perform update
            try
            {
                String AppDir = JalreRio.WkEnvironment.Instance.GetResidentWritableAppHome();
                // SDK level 23 is the boundary. Below it, and only if the WkShell package is
                // present, installation goes through the shell; otherwise the direct installer is
                // used.
                bool versionBelow6 = MobileMain.GetOsAdapter().GetSdkInt() < 23; //LollipopMR1Api22Build;

                // With no restart needed, only an information message is shown and nothing is
                // installed.
                if (!prabordRestartNecessary)
                {
                    m_grafik.ShowInformation(LNG.DE(CWKLNG.WKT_(73291)));
                }
                else
                {
                    if (versionBelow6 && MobileMain.GetOsAdapter().IsPackageAvailable(CWKLNG.NOWKT("Valralix.WkShell")))
                    {
                        MobileMain.GetOsAdapter().InstallAndUpdateApksFromDirUsingWkShell(AppDir);
                    }
                    else
                    {
                        MobileMain.GetOsAdapter().InstallAndUpdateApksFromDir(AppDir);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures during installation are shown to the user as an error and are not
                // rethrown.
                m_grafik.ShowError(e.ToString(), null);
            }
        }

        /// <summary>
        /// The start-update file holds the download folder, and its last path segment is the
        /// version. For example "/data/upd/V2" gives version "V2". A backslash is searched for only
        /// when no "/" is found, and a separator at index 0 makes the whole text the version.
        /// </summary>
        public static bool UpdateAvailable(out string updateDir, out string version)
        {
            updateDir = null;
            version = null;
            string startupd;

            // If the marker path cannot be built, this counts as no update available.
            try
            {
                startupd = CUpdateHandlerSSN.MakeStartUpdPath();
            }
            catch
            {
                return false;
            }


            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("UpdateAvialble Exists: ") + startupd, new string[] { });
            if (!WkFileUtils.Exists(startupd))
            {
                return false;
            }

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("UpdateAvialble yes: ") + startupd, new string[] { });
            updateDir = WkFileUtils.GetFileAsString(startupd, 1000);
            if (string.IsNullOrEmpty(updateDir))
            {
                return false;
            }
            updateDir = updateDir.Trim();
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("UpdateAvialble: ") + updateDir, new string[] { });
            int lastslash;

            lastslash = updateDir.LastIndexOf(CWKLNG.NOWKT("/"));
            if (lastslash < 0)
                lastslash = updateDir.LastIndexOf(CWKLNG.NOWKT("\\"));
            if (lastslash > 0)
                version = StringUtils.Substring(updateDir, lastslash + 1);
            else
                version = updateDir;

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("UpdateAvialble: ") + version, new string[] { });

            // Trimmed text that is empty, because the file held only whitespace, reports no
            // update.
            return updateDir.Length > 0;
        }

        /// <summary>
        /// With no version marker there is nothing to resume. If the running handler's version
        /// equals the marker content, compared untrimmed, that handler is returned. Otherwise the
        /// saved record in the update-inf file is needed, and any handler still running is asked to
        /// stop first.
        /// </summary>
        public static IWkStoppable ResumeUpdate()
        {
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("PrabordUpdate.ResumeUpdate"), new string[] { });
            // FALL 1
            string mkversionfile = CUpdateHandlerSSN.MakeVersionPath();
            if (!WkFileUtils.Exists(mkversionfile))
            {
                return null;
            }
            string vname;
            if (CUpdateHandlerSSN.Instance != null)
            {
                string vnamemk = WkFileUtils.GetFileAsString(mkversionfile, 1000);
                if (CUpdateHandlerSSN.Instance.VersionName == vnamemk)
                {
                    return CUpdateHandlerSSN.Instance;
                }
                WkEnvironment.Instance.Logger.log(LNG.DE(CWKLNG.WKT_(73293), vnamemk), new string[] { });
                // Fehler! es läuft eine andere Version ab!
                mkversionfile = CUpdateHandlerSSN.MakeUpdateInfPath();
                if (!WkFileUtils.Exists(mkversionfile))
                {
                    return null;
                }
                if (!CUpdateHandlerSSN.Instance.StopDone())
                {
                    CUpdateHandlerSSN.Instance.StopRequest();
                }
                // fortsetzung in StartUpdate
                // OnDonePrepareUpdate wird mit dem Fehlerwert -2 aufgerufen.
            }
            else
            {
                mkversionfile = CUpdateHandlerSSN.MakeUpdateInfPath();
                if (!WkFileUtils.Exists(mkversionfile))
                {
                    return null;
                }
            }

            // The update-inf file holds the full 700 record written by StartUpdate, so vname is
            // that record and not just a version name. It is passed on as sa700 with a 30 second
            // delay.
            vname = WkFileUtils.GetFileAsString(mkversionfile, 1000);
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Resume Update - StartUpdate ") + vname, new string[] { });

            return StartUpdate(vname, 30);
        }

        /// <summary>
        /// Stops a running handler if there is one and deletes both markers, so neither
        /// UpdateAvailable nor ResumeUpdate picks the update up again.
        /// </summary>
        public static void StopUpdate()
        {
            if (CUpdateHandlerSSN.Instance != null)
            {
                CUpdateHandlerSSN.Instance.StopRequest();
            }
            WkFileUtils.DeleteFile(CUpdateHandlerSSN.MakeStartUpdPath());
            WkFileUtils.DeleteFile(CUpdateHandlerSSN.MakeUpdateInfPath());
        }

        /// <summary>
        /// Returns null when there is no web client or the record fails Parse700; otherwise it
        /// returns the stoppable handler from CUpdateHandlerSSN.
        /// </summary>
        public static IWkStoppable StartUpdate(string sa700, int delayInSec)
        {
            IWkWebClient __webclient = MobileMain.GetOsAdapter().GetWkWebClient();
            if (__webclient == null)
                return null;
            // The key store type comes from the Auth/KeyStore setting and defaults to PKCS12.
            __webclient.PKCStype =
                WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("KeyStore"), CWKLNG.NOWKT("PKCS12"));
            string vname, httpurl;
            int port;
            string relurl;
            if (!PrabordUpdate.Parse700(sa700, out vname, out httpurl, out port, out relurl))
                return null;
            // strip "http://" or , "https://"
            if (httpurl.StartsWith(CWKLNG.NOWKT("http://")))
                httpurl = StringUtils.Substring(httpurl, CWKLNG.NOWKT("http://").Length);
            else if (httpurl.StartsWith(CWKLNG.NOWKT("https://")))
                httpurl = StringUtils.Substring(httpurl, CWKLNG.NOWKT("https://").Length);
            string servername;
            if (WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Server"), CWKLNG.NOWKT("servername"), "").StartsWith(CWKLNG.NOWKT("https://")))
                servername = CWKLNG.NOWKT("https://") + httpurl;
            else
                servername = CWKLNG.NOWKT("http://") + httpurl;

            WkFileUtils.CreateDirectory(CUpdateHandlerSSN.MakeUpdateDir(vname));

            // The raw record is saved here so that ResumeUpdate can restart the download after an
            // interruption.
            TextOutputStreamWriter twrt = new TextOutputStreamWriter(CUpdateHandlerSSN.MakeUpdateInfPath());
            twrt.Write(sa700);
            twrt.Close();

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CUpdateHandlerSSN.StartUpdate delayInSec =") + delayInSec, new string[] { });
            return CUpdateHandlerSSN.StartUpdate(__webclient, servername, port, vname, relurl, delayInSec,
                new System.EventHandler(OnDonePrepareUpdate));
        }

        /// <summary>
        /// Blocks the calling thread until the handler's callback fires, then returns the
        /// callback's integer value. It uses the fixed path /xchg/pup and a 5 second delay.
        /// </summary>
        public static int DownloadTest(string servername, int port, string versionname)
        {
            IWkWebClient _webclient = MobileMain.GetOsAdapter().GetWkWebClient();
            _webclient.PKCStype =
                WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("KeyStore"), CWKLNG.NOWKT("PKCS12"));

            // Auto-reset event: the callback sets it after storing the result, and WaitOne
            // releases this thread once.
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            int anzahlDateien = -1;
            CUpdateHandlerSSN.StartUpdate(_webclient, servername, port, versionname, "/xchg/pup", 5,
                new EventHandler((s, r) =>
                {
                    anzahlDateien = ((WkIntEventArgs)r).Value;
                    waitHandle.Set();
                }));
            waitHandle.WaitOne();
            return anzahlDateien;
        }

        /// <summary>
        /// The sender must be a CUpdateHandlerSSN and args a WkIntEventArgs; a negative value means
        /// the download failed.
        /// </summary>
        public static void OnDonePrepareUpdate(Object sender, System.EventArgs args)
        {
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("OnDonePrepareUpdate Start"), new string[] { });
            WkEnvironment.Instance.Logger.Flush();
            CUpdateHandlerSSN handler = (CUpdateHandlerSSN)sender;

            int res = ((WkIntEventArgs)args).Value;

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("OnDonePrepareUpdate res=") + res, new string[] { });

            if (res < 0)
            {
                // Fehler beim DownloadTest
                string smsg;
                // -1, -990 and other negative values get different messages and 710 texts; -990 is
                // logged at normal level rather than as an error. For example res = -5 writes
                // "ERROR 5: UPDATE CANCEL".
                if (res == -1)
                {
                    // Wenn das Update 0 Downloads hat
                    smsg = LNG.DE(CWKLNG.WKT_(37694)) + CWKLNG.BL +      //"Update"
                    LNG.DE(CWKLNG.WKT_(3895)) + CWKLNG.COLONBL + (-res) +        //"Fehler"
                    CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(83436)) //"!Betroffene Daten werden nicht aktualisiert!"
                    + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(41242)) + CWKLNG.COLONBL + handler.VersionName + CWKLNG.CR //"Version"
                    + LNG.DE(CWKLNG.WKT_(5806)) + CWKLNG.COLONBL + WkUtil.GetShortDateTime(DateTime.Now); //"Datum"
                    WkEnvironment.Instance.Logger.error(smsg, new string[] { });
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart710(
                        handler.VersionName + CWKLNG.NOWKT("\t\t\t\t\t\t"), CWKLNG.NOWKT("DOWNLOAD FAIL: UPDATE CANCEL"));
                }
                else if (res == -990)
                {
                    // Wenn kein Update mehr für diese versionsnummer möglich
                    smsg = LNG.DE(CWKLNG.WKT_(78893)) + CWKLNG.COLONBL + (-res) +        //"Fehler"
                    CWKLNG.BL2 + LNG.DE(CWKLNG.WKT_(41242)) + CWKLNG.COLONBL + handler.VersionName + CWKLNG.CR //"Version"
                    + LNG.DE(CWKLNG.WKT_(5806)) + CWKLNG.COLONBL + WkUtil.GetShortDateTime(DateTime.Now); //"Datum"
                    WkEnvironment.Instance.Logger.log(smsg, new string[] { });
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart710(
                        handler.VersionName + CWKLNG.NOWKT("\t\t\t\t\t\t"), CWKLNG.NOWKT("UPDATE CANCEL"));
                }
                else
                {
                    smsg = LNG.DE(CWKLNG.WKT_(37694)) + CWKLNG.BL +      //"Update"
                    LNG.DE(CWKLNG.WKT_(3895)) + CWKLNG.COLONBL + (-res) +        //"Fehler"
                    CWKLNG.BL2 + LNG.DE(CWKLNG.WKT_(41242)) + CWKLNG.COLONBL + handler.VersionName + CWKLNG.CR //"Version"
                    + LNG.DE(CWKLNG.WKT_(5806)) + CWKLNG.COLONBL + WkUtil.GetShortDateTime(DateTime.Now); //"Datum"
                    WkEnvironment.Instance.Logger.error(smsg, new string[] { });
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart710(
                        handler.VersionName + CWKLNG.NOWKT("\t\t\t\t\t\t"), string.Format(CWKLNG.NOWKT("ERROR {0}: UPDATE CANCEL"), -res));
                                       
                }
                // On any failure the driver is told, and the download folder and update-inf file
                // are deleted, so ResumeUpdate will not retry.
                PrabordDB.Instance.m_Nachrichtenverarbeitung.TextnachrichtAnFahrer(smsg);
                WkFileUtils.DeleteDir(handler.GetUpdateDir());
                WkFileUtils.DeleteFile(CUpdateHandlerSSN.MakeUpdateInfPath());
                return;
            }

            string startupdatestr = handler.GetUpdateDir();

            if (string.IsNullOrEmpty(startupdatestr))
            {
                string message = LNG.DE(CWKLNG.WKT_(73295));         //"Fehlernummer 73.295 ist aufgeteten"
                WkEnvironment.Instance.Logger.error(message, new string[] { });
                MobileMain.GetGrafikAdapter().ShowToast(message, false);
                return;
            }
            else
            {
                string message = LNG.DE(CWKLNG.WKT_(73147)) // Update verfügbar
                    + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(41242)) + CWKLNG.COLONBL + handler.VersionName + CWKLNG.CR //"Version"
                    + LNG.DE(CWKLNG.WKT_(5806)) + CWKLNG.COLONBL + WkUtil.GetShortDateTime(DateTime.Now); //"Datum"
                WkEnvironment.Instance.Logger.log(message, new string[] { });
                PrabordDB.Instance.m_Nachrichtenverarbeitung.TextnachrichtAnFahrer(message);
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("TextnachrichtAnFahrer done"), new string[] { });

                // Writing the download folder here is what makes UpdateAvailable report the update
                // and gives PerformUpdate its folder.
                using (TextOutputStreamWriter twrt = new TextOutputStreamWriter(CUpdateHandlerSSN.MakeStartUpdPath()))
                {
                    twrt.Write(startupdatestr);
                }

                PrabordDlg dlg = PageBase.WkBasicDialog.CurrentPage as PrabordDlg;
                if (dlg != null)
                {
                    // Falls Shell offen, Dialogzustand sofort neu malen
                    MobileMain.GetOsAdapter().RunOnUiThread(() => { dlg.RefreshDialog(); });
                }
                else // Falls nicht Shell offen, Toast einblenden
                    MobileMain.GetGrafikAdapter().ShowToast(LNG.DE(message), false);
            }
        }

        #endregion

    }
}
