using System;
using System.Collections.Generic;
using System.IO;
using Valralix.Mobile.Utils;

namespace Valralix.Remoting
{
    /// <summary>
    /// Der CWkVersionProvider stellt eine Methode bereit um Versions-Aktualisierungen bzw. Änderungen festzustellen
    /// (CheckVersion) und bei Bedarf ermöglicht diese Klasse ein Versions-Update herunterzuladen (DownloadNewVersion). 
    /// Mit diesem Lademechanismus wird gewährleistet,
    /// dass ein LagfunkAppMobile-Client das gleiche Versionsstaat wie der LagFunkServer kennt. Gibt es auf dem LagFunkServer keine Änderung,
    /// so wird auch im LagFunkAppMobile kein Download ausgeloest.
    /// </summary>
    public class CWkVersionProvider : IWkVersionProvider
    {
        /// <summary>
        /// Konstruktor des CWkVersionProvider
        /// </summary>
        /// <param name="aRemoteObj">Dateidowloads erfolgen mit Hilfe eines Soap-Objektes (CWkRemoteObject)</param>
        public CWkVersionProvider(IWkRemoteObject aRemoteObj)
        {
            this.m_aRemoteObj = aRemoteObj;
        }

        private Dictionary<string, ulong> m_mapFiles = new Dictionary<string, ulong>();
        /// <summary>
        /// Turns per-file byte positions into overall progress. Each file's last position is kept
        /// so only the increase is added. Example: earlier 1024 and now 3072 adds 2048.
        /// </summary>
        private void OnFileDownloading(string sFilePath, ulong nSize, ulong nPos)
        {
            ulong nPosPrevious;
            if (!m_mapFiles.TryGetValue(sFilePath, out nPosPrevious))
            {
                m_mapFiles.Add(sFilePath, 0);
                nPosPrevious = 0;
            }

            m_nDownloadedSize += nPos - nPosPrevious;
            m_mapFiles[sFilePath] = nPos;

            // A zero m_nFullSize throws DivideByZeroException; this happens when all changed files
            // report size 0.
            OnDownloading(string.Format("{0} ({1} von {2} KB)...", sFilePath, nPos / 1024, nSize / 1024), (int)(m_nDownloadedSize * 100 / m_nFullSize));
        }

        /// <summary>
        /// Sucht die durch sFileName beschriebene Datei im Download-Verzeichnis dieses Programms und gibt die Dateiinformationen aus.
        /// </summary>
        /// <param name="sFileName">Name der Datei zum Download.</param>
        /// <param name="sReferencePath">Pfad auf dem Server relativ zu dem gedownloaded werden soll.</param>
        /// <param name="sDestDir">Zielpfad fuer den Download.</param>
        /// <param name="aDownloader">Download-Objekt.</param>
        /// <returns>Informationen zur Datei</returns>
        static public CWkFileVersionInfo FindFile(string sFileName, string sReferencePath, string sDestDir, object aDownloader)
        {
            try
            {
                if (aDownloader is IWkRemoteObject)
                {
                    IWkRemoteObject refDownloader = (IWkRemoteObject)aDownloader;
                    foreach (CWkFileVersionInfo aFileInfo in CWkRemoting.FindFiles(refDownloader, sReferencePath, sFileName, false))
                    {
                        return (aFileInfo);
                    }
                }
                else
                {
                    IWkFtp refDownloader = (IWkFtp)aDownloader;
                    foreach (CWkFileVersionInfo aFileInfo in refDownloader.FindFiles(sFileName, false))
                    {
                        return (aFileInfo);
                    }
                }
            }
            catch (FileNotFoundException)
            {
            }

            return (null);
        }

        /// <summary>
        /// Downloaded diese Datei in das Download-Verzeichnis dieses Programms.
        /// </summary>
        /// <param name="aFileInfo">Die im Download anzugebenden Dateiinformationen.</param>
        /// <param name="sReferencePath">Pfad auf dem Server relativ zu dem gedownloaded werden soll.</param>
        /// <param name="sDestDir">Zielpfad fuer den Download.</param>
        /// <param name="aDownloader">Download-Objekt.</param>
        /// <param name="fnOnFileDownloading">Aufrufhandler für den Download-Fortschritt (keine neue APK).</param>
        /// <returns>Kontrolle ob die Datei tatsächlich geladen wurde, wenn das Ergebnis: 'true' dann ja oder bei: 'false' nein.</returns>
        static public bool DownloadFile(CWkFileVersionInfo aFileInfo, string sReferencePath, string sDestDir, object aDownloader, FnOnFileDownloading fnOnFileDownloading)
        {
            // The target path must resolve inside sDestDir, so a server-supplied path such as
            // "../x" is refused before anything is deleted.
            if (aFileInfo == null) return false;

            string sDestFilePath = Path.Combine(sDestDir, aFileInfo.FilePath);
            if (!IsPathInsideDir(sDestDir, sDestFilePath)) return false;
            // The old file is removed before the download, so a failed download leaves no file at
            // that path.
            CWkEnv.FileForceDelete(sDestFilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(sDestFilePath));

            try
            {
                if (aDownloader is IWkRemoteObject)
                {
                    // The remote variant gets the directory and builds the file path itself; the
                    // FTP variant gets the full path.
                    CWkRemoting.DownloadFile((IWkRemoteObject)aDownloader, sReferencePath, aFileInfo, sDestDir, fnOnFileDownloading);
                }
                else
                {
                    ((IWkFtp)aDownloader).DownloadFile(aFileInfo, sDestFilePath, fnOnFileDownloading);
                }
            }
            catch (FileNotFoundException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sucht die durch sFileName beschriebene Datei im Download-Verzeichnis des durch sURL beschriebenen LagFunkServers und downloaded
        /// in das Download-Verzeichnis dieses Programms.
        /// </summary>
        /// <param name="sFileName">Name der Datei zum Download.</param>
        /// <param name="sReferencePath">Pfad auf dem Server relativ zu dem gedownloaded werden soll.</param>
        /// <param name="sDestDir">Zielpfad fuer den Download.</param>
        /// <param name="aDownloader">Download-Objekt.</param>
        /// <param name="fnOnFileDownloading">Aufrufhandler für den Download-Fortschritt (keine neue APK).</param>
        /// <returns>Informationen zur gedownloaden Datei.</returns>
        static public CWkFileVersionInfo DownloadFile(string sFileName, string sReferencePath, string sDestDir, object aDownloader, FnOnFileDownloading fnOnFileDownloading)
        {
            CWkFileVersionInfo aFileInfo = FindFile(sFileName, sReferencePath, sDestDir, aDownloader);

            if (!CWkVersionProvider.DownloadFile(aFileInfo, sReferencePath, sDestDir, aDownloader, fnOnFileDownloading))
            {
                aFileInfo = null;
            }

            return (aFileInfo);
        }

        static public bool DownloadFile(CDownloadInfo aDownloadInfo, CWkFileVersionInfo aFileInfo, string sReferencePath, object aDownloader, FnOnFileDownloading fnOnFileDownloading)
        {
            // The old entry and file are removed first, so after a failed download the record no
            // longer lists the file.
            aDownloadInfo.Delete(aFileInfo.FilePath);

            if (!DownloadFile(aFileInfo, sReferencePath, aDownloadInfo.DownloadFilesDir, aDownloader, fnOnFileDownloading))
                return false;

            aDownloadInfo.Add(aFileInfo);
            // Saved after each file, so the record on disk matches the files downloaded so far if
            // an update stops midway.
            aDownloadInfo.Save();

            return true;
        }

        /// <summary>
        /// Prüft die Version der aktuellen Software, darf bei einer Versionsabweichung 'false' als Ergebnis an den LagFunkServerLoader zurückgeben um ein Funtionsaktualisierungsprozess einzuleiten.
        /// </summary>
        /// <param name="aLoader">Aufrufknotentyp zur Identifizierung von Systemobjekten.</param>
        /// <returns>'true' wenn Versionsgleichheit besteht, andernfalls 'false'</returns>
        virtual public bool CheckVersion(CAlleTecLoader aLoader)
        {
            CWkAppUpdateParams refUpdateParams = GetUpdateParams(aLoader);

            if (aLoader.Version != refUpdateParams.m_sVersion)
            {
                if (refUpdateParams.m_bNoUpdate)
                    throw new Exception(string.Format("Die Clientversion '{0}' stimmt nicht mit der Serverversion '{1}' überein! Es wird auch kein automatisches Software-Update durchgeführt, weil der LagFunk Server mit dem Parametern /NoUpdate gestartet wurde.", aLoader.Version, refUpdateParams.m_sVersion));

                return (false);
            }

            if (refUpdateParams.m_bNoUpdate) return (true);

            CDownloadInfo refDownloadInfo = new CDownloadInfo(Path.Combine(aLoader.DownloadDir, "Files"), Path.Combine(aLoader.DownloadDir, "FilesInfo.xml"));

            if (refUpdateParams.m_eDetectChanges == CWkAppUpdateParams.EDetectChanges.eTimeStamp)
            {
                string sTimeStamp = "0";

                object aDownloader = null;
                try
                {
                    if (refUpdateParams.m_eUpdateMode == CWkAppUpdateParams.EUpdateMode.eAndroidFtp)
                    {
                        aDownloader = CWkEnv.FtpConnect(aLoader.FtpParams);
                    }
                    else if (refUpdateParams.m_eUpdateMode == CWkAppUpdateParams.EUpdateMode.eLagFunk)
                    {
                        aDownloader = this.m_aRemoteObj;
                    }

                    // A missing or failed ini download leaves the timestamp at "0", which counts
                    // as unchanged.
                    if (DownloadFile("alletecloader.ini", aLoader.ReferencePath, CWkEnv.GetTempPath(), aDownloader, null) != null)
                    {
                        string sIniFilePath = Path.Combine(CWkEnv.GetTempPath(), "alletecloader.ini");
                        CWkIniFile aIniFile = new CWkIniFile();
                        aIniFile.Load(sIniFilePath);
                        sTimeStamp = aIniFile.GetValue("Main", "Timestamp", "0");
                    }
                }
                finally
                {
                    if (aDownloader != null && aDownloader is IWkFtp)
                    {
                        ((IWkFtp)aDownloader).Dispose();
                    }
                    // The temporary ini is deleted even when the download or parsing throws.
                    CWkEnv.FileForceDelete(Path.Combine(CWkEnv.GetTempPath(), "alletecloader.ini"));
                }

                // "0" means the server has no timestamp; any other value that differs from the
                // stored one means an update is needed.
                if (sTimeStamp != "0" && sTimeStamp != refDownloadInfo.TimeStamp) return false;
            }
            else if (refUpdateParams.m_eDetectChanges == CWkAppUpdateParams.EDetectChanges.eFilesInfo)
            {
                if (refUpdateParams.m_eUpdateMode == CWkAppUpdateParams.EUpdateMode.eAndroidFtp)
                {
                    using (IWkFtp aFtp = CWkEnv.FtpConnect(aLoader.FtpParams))
                    {
                        // Any changed or new file is enough; the loop returns on the first one.
                        foreach (CWkFileVersionInfo aFileInfo in CWkFileVersionInfo.GetChanged(refDownloadInfo.FilesInfo, aFtp.FindFiles("", true), IsFileAccepted))
                        {
                            return false;
                        }
                    }
                }
                if (refUpdateParams.m_eUpdateMode == CWkAppUpdateParams.EUpdateMode.eLagFunk)
                {
                    foreach (CWkFileVersionInfo aFileInfo in CWkFileVersionInfo.GetChanged(refDownloadInfo.FilesInfo, CWkRemoting.FindFiles(m_aRemoteObj, aLoader.ReferencePath, "*.*", true), IsFileAccepted))
                    {
                        return false;
                    }
                }
            }
            else
            {
                CWkLog.Assert("Bitte die Logik für das neue Update-Modus realisieren!");
            }

            return true;
        }

        /// <summary>
        /// Child-Instanz Überschreibungsaufrufhandler zur Aktualisierung der Software.
        /// </summary>
        /// <param name="aLoader">Aufrufknotentyp zur Identifizierung von Systemobjekten.</param>
        virtual public void DownloadNewVersion(CAlleTecLoader aLoader)
        {
            // Progress counters are reset so a second update starts again at 0 percent.
            m_nFullSize = 0;
            m_nDownloadedSize = 0;
            m_mapFiles.Clear();

            object aDownloader = null;
            try
            {
                CWkAppUpdateParams refUpdateParams = GetUpdateParams(aLoader);

                CDownloadInfo refDownloadInfo = new CDownloadInfo(Path.Combine(aLoader.DownloadDir, "Files"), Path.Combine(aLoader.DownloadDir, "FilesInfo.xml"));

                IEnumerable<CWkFileVersionInfo> refFilesInfo = null;

                if (refUpdateParams.m_eUpdateMode == CWkAppUpdateParams.EUpdateMode.eAndroidFtp)
                {
                    IWkFtp refDownloader = CWkEnv.FtpConnect(aLoader.FtpParams);
                    aDownloader = refDownloader;
                    refFilesInfo = refDownloader.FindFiles("", true);
                }
                else if (refUpdateParams.m_eUpdateMode == CWkAppUpdateParams.EUpdateMode.eLagFunk)
                {
                    aDownloader = this.m_aRemoteObj;
                    refFilesInfo = CWkRemoting.FindFiles(m_aRemoteObj, aLoader.ReferencePath, "*.*", true);
                }

                {
                    bool bNoFilesFound = true;
                    // Only checks whether the list has at least one entry; an empty listing is an
                    // error, not a signal that nothing changed. A null listing, for an unknown
                    // mode, throws NullReferenceException.
                    foreach (CWkFileVersionInfo aFileInfo in refFilesInfo)
                    {
                        bNoFilesFound = false;
                        break;
                    }

                    if (bNoFilesFound)
                    {
                        if (refUpdateParams.m_eUpdateMode == CWkAppUpdateParams.EUpdateMode.eAndroidFtp)
                        {
                            throw new Exception(string.Format(@"Auf dem ftp-Server {0} gibt es keine Dateien für das Software-Update.", aLoader.FtpParams.m_sDownloadURL));
                        }
                        else
                        {
                            throw new Exception("Unterschiedliche Versionen:" + "\n\n" +
                            string.Format("Die Version '{0}' der Applikation stimmt nicht mit der LagFunkServer-Version überein.", aLoader.Version) + "\n\n" +
                            string.Format(@"Es wurde versucht, eine zur LagFunkServer-Version passende Apk-Datei herunter zu laden. Jedoch gibt es auf dem LagFunkServer im Verzeichnis '{0}' keine Dateien für das Software-Update.", aLoader.ReferencePath));
                        }
                    }
                }

                if (refUpdateParams.m_eDetectChanges == CWkAppUpdateParams.EDetectChanges.eTimeStamp)
                {
                    // Timestamp mode cannot tell which files changed, so the local copy is wiped
                    // and everything is downloaded again.
                    refDownloadInfo.DeleteAll();
                }

                IEnumerable<CWkFileVersionInfo> refChangedFilesInfo = new List<CWkFileVersionInfo>();

                if (refUpdateParams.m_eDetectChanges == CWkAppUpdateParams.EDetectChanges.eFilesInfo)
                {
                    refChangedFilesInfo = CWkFileVersionInfo.GetChanged(refDownloadInfo.FilesInfo, refFilesInfo, IsFileAccepted);
                }
                else
                {
                    foreach (CWkFileVersionInfo aFileInfo in refFilesInfo)
                    {
                        if (IsFileAccepted(aFileInfo))
                        {
                            ((List<CWkFileVersionInfo>)refChangedFilesInfo).Add(aFileInfo);
                        }
                    }
                }

                // The sizes are summed before any download so that progress percentages have a
                // fixed total.
                foreach (CWkFileVersionInfo aFileInfo in refChangedFilesInfo)
                {
                    m_nFullSize += aFileInfo.m_nSize;
                }

                foreach (CWkFileVersionInfo aFileInfo in refChangedFilesInfo)
                {
                    if (!DownloadFile(refDownloadInfo, aFileInfo, aLoader.ReferencePath, aDownloader, OnFileDownloading))
                        throw new Exception(string.Format("Die Datei '{0}' konnte für das Software-Update nicht heruntergeladen werden.", aFileInfo.FilePath));
                }

                string sTimeStamp = "0";

                // The ini is read from the download folder, so it has to be among the downloaded
                // files; otherwise the default "0" is stored.
                string sIniFilePath = Path.Combine(refDownloadInfo.DownloadFilesDir, "alletecloader.ini");
                CWkIniFile refIniFile = new CWkIniFile();
                refIniFile.Load(sIniFilePath);
                sTimeStamp = refIniFile.GetValue("Main", "Timestamp", "0");

                refDownloadInfo.SetTimeStamp(sTimeStamp);
            }
            finally
            {
                if (aDownloader != null && aDownloader is IWkFtp)
                {
                    ((IWkFtp)aDownloader).Dispose();
                }
            }
        }

        /// <summary>
        /// Child-Instanz Überschreibungsaufrufhandler zum Überspringen ausgewählter Software-Dateien auf deren Aktuallisierung.
        /// Diese Methode liefert grundsätzlich den Wert 'true'. Um eine Datei vor der Aktualisierung zu schützen, dieser 'false' als Wert zurückliefern.
        /// </summary>
        /// <remarks>
        /// Gründe zum Überspringen der Datei: 1) Datei ist gesperrt und wird von einem anderen Programm verwendet, 2) Datei ist beschädigt,
        /// 3) sonstiger spezieller Grund zum Überspringen...
        /// </remarks>
        /// <param name="aFile">Identifikation der Datei.</param>
        /// <returns>'true' wenn die Datei aktualisiert werden soll, andernfalls 'false'.</returns>
        protected virtual bool IsFileAccepted(CWkFileVersionInfo aFile)
        {
            // Returns true for every file; a subclass returns false to keep a file from being
            // updated.
            return true;
        }

        /// <summary>
        /// Child-Instanz Überschreibungsaufrufhandler zur Einstellung von Update-Verfahrensparametern.
        /// </summary>
        /// <param name="aLoader">Loader der Anwendung.</param>
        /// <returns>Reference auf einen neu angelegten CWkAppUpdateParams-Objekt.</returns>
        public virtual CWkAppUpdateParams GetUpdateParams(CAlleTecLoader aLoader)
        {
            return new CWkAppUpdateParams();
        }

        /// <summary>
        /// Child-Instanz Überschreibungsaufrufhandler zur Ausgabe des aktuellen Download-Fortschrittes.
        /// </summary>
        /// <param name="strMessage">Nachricht zur Dateidownload-Sitiuation.</param>
        /// <param name="nProgress">Prozentuale Fortschrittsangabe.</param>
        virtual protected void OnDownloading(string strMessage, int nProgress)
        {
        }

        /// <summary>
        /// Compares full paths with a trailing separator so that "/a/bc" is not taken as inside
        /// "/a/b". Uses an ordinal, case-sensitive comparison. An empty dir means the current
        /// directory.
        /// </summary>
        private static bool IsPathInsideDir(string sDir, string sPath)
        {
            string sFullDir = Path.GetFullPath(string.IsNullOrEmpty(sDir) ? "." : sDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string sFullPath = Path.GetFullPath(sPath);
            return sFullPath.StartsWith(sFullDir, StringComparison.Ordinal);
        }

        protected IWkRemoteObject m_aRemoteObj;
        private ulong m_nFullSize = 0;
        private ulong m_nDownloadedSize = 0;

        /// <summary>
        /// Die Infoklasse repräsentiert Software-Download-Informationen.
        /// </summary>
        public class CDownloadInfo
        {
            /// <summary>
            /// Konstruktor des CDownloadInfo
            /// </summary>
            /// <param name="sDownloadFilesDir">Verzeichnis zur Ablage der Dateien auf dieser Client-Applikationsinstanz.</param>
            /// <param name="sFilesInfoPath">Die Identifikation (Pfad) zur Lesen/Schreiben der Dateiinformationen.</param> 
            public CDownloadInfo(string sDownloadFilesDir, string sFilesInfoPath)
            {
                this.DownloadFilesDir = sDownloadFilesDir;
                this.FilesInfoPath = sFilesInfoPath;

                // Signature and TimeStamp fall back to whatever GetSubTag leaves when a tag is
                // missing. For duplicate paths in the file, the first entry wins.
                CWkXml refXml = CWkXml.LoadXmlFile(FilesInfoPath);

                string sSignature = "";
                refXml.GetSubTag("Signature", out sSignature, false);
                this.Signature = sSignature;

                string sTimeStamp = "";
                refXml.GetSubTag("TimeStamp", out sTimeStamp, false);
                this.TimeStamp = sTimeStamp;

                refXml = refXml.GetSubTag("Files", false);
                if (refXml != null)
                {
                    for (refXml = refXml.GetFirstChild(); refXml != null; refXml = refXml.GetNextTag())
                    {
                        CWkFileVersionInfo aFileInfo = new CWkFileVersionInfo();
                        aFileInfo.ReadFromXml(refXml);

                        if (!m_mapFiles.ContainsKey(aFileInfo.FilePath))
                        {
                            m_mapFiles.Add(aFileInfo.FilePath, aFileInfo);
                        }
                    }
                }
            }

            /// <summary>
            /// Ruft den Pfad der Dateifreigabe dieser Client-Applikationsinstanz ab und zurück.
            /// </summary>
            public string DownloadFilesDir
            {
                get;
                private set;
            }

            /// <summary>
            /// Ruft den Pfad der zuletzt heruntergeladenen Dateien dieser Client-Applikationsinstanz ab und zurück.
            /// </summary>
            public string FilesInfoPath
            {
                get;
                private set;
            }

            /// <summary>
            /// Ruft die Zeitmarke von der zuletzt heruntergeladenen Daten dieser Client-Applikationsinstanz ab und zurück.
            /// </summary>
            public string TimeStamp
            {
                get;
                private set;
            }

            /// <summary>
            /// Ruft die Signatur von der zuletzt heruntergeladenen Daten dieser Client-Applikationsinstanz ab zurück.
            /// </summary>
            /// <remarks>
            /// Bei jedem Speichern wird die Signatur neu aus der lokalen Zeit im Format "yyyyMMddHHmmss" und dem TickCount-Wert des Systems gebildet.
            /// </remarks>
            public string Signature
            {
                get;
                private set;
            }

            /// <summary>
            /// Setzt die gewuenschte Zeitmarke und speichert danach mittels CDownloadInfo.Save().
            /// </summary>
            /// <param name="sTimeStamp">Die gewuenschte Zeitmarke.</param>
            public void SetTimeStamp(string sTimeStamp)
            {
                this.TimeStamp = sTimeStamp;
                this.Save();
            }

            private Dictionary<string, CWkFileVersionInfo> m_mapFiles = new Dictionary<string, CWkFileVersionInfo>();

            /// <summary>
            /// Beschreibt die gelesenen Dateiinformationen.
            /// </summary>
            public IEnumerable<CWkFileVersionInfo> FilesInfo
            {
                get
                {
                    foreach (KeyValuePair<string, CWkFileVersionInfo> aPair in m_mapFiles)
                    {
                        yield return aPair.Value;
                    }
                }
            }

            /// <summary>
            /// Setzt Zeitmarke und Dateiinformationen zurück, speichert diese und leert das Download-Verzeichnis.
            /// </summary>
            public void DeleteAll()
            {
                this.TimeStamp = "0";
                this.Signature = "";
                m_mapFiles.Clear();
                Save();
                CWkEnv.DirectoryClean(DownloadFilesDir);
            }

            /// <summary>
            /// Schreibt die Dateiinformationen in die Datei CDownloadInfo.FilesInfoPath und generiert dazu eine neue 
            /// Signatur zur vereinfachten Erkennung von etwaigen Datenänderungen.
            /// </summary>
            public void Save()
            {
                // Each save gets a new signature from local time plus the tick count, so two saves
                // in the same second still differ.
                this.Signature = DateTime.Now.ToString("yyyyMMddHHmmss") + Environment.TickCount;

                CWkXml refXml = new CWkXml();
                refXml.AddSubTag("Signature", this.Signature);
                refXml.AddSubTag("TimeStamp", this.TimeStamp);

                CWkXml refFilesXml = refXml.AddSubTag("Files");
                foreach (CWkFileVersionInfo aFileInfo in FilesInfo)
                {
                    aFileInfo.AppendToXml(refFilesXml);
                }

                refXml.SaveXmlFile(FilesInfoPath);
            }

            /// <summary>
            /// Fügt eine neue oder aktualisierte Datei zu den Verwaltungsinformationen hinzu (nicht auf den Datenträger).
            /// </summary>
            /// <param name="aFileInfo">Informationen zur Datei.</param>
            public void Add(CWkFileVersionInfo aFileInfo)
            {
                // Replaces an existing entry for the same path; the change stays in memory until
                // Save.
                if (m_mapFiles.ContainsKey(aFileInfo.FilePath))
                    m_mapFiles.Remove(aFileInfo.FilePath);
                m_mapFiles.Add(aFileInfo.FilePath, aFileInfo);
            }

            /// <summary>
            /// Löscht die angabegemäß referenzierte Datei von dem Datenträger und entfernt die referenzierten Verwaltungsinformationen.
            /// </summary>
            /// <param name="sFileName">Name der zu löschenden Datei.</param>
            public void Delete(string sFileName)
            {
                // The key is lowercased, trimmed and given forward slashes before lookup. This
                // only matches entries whose FilePath uses the same form. Save runs only if an
                // entry was removed.
                sFileName = sFileName.ToLower().Trim().Replace('\\', '/');

                if (m_mapFiles.ContainsKey(sFileName))
                {
                    m_mapFiles.Remove(sFileName);
                    Save();
                }

                // The file is deleted only when the path resolves inside DownloadFilesDir.
                string sFilePath = Path.Combine(DownloadFilesDir, sFileName);
                if (IsPathInsideDir(DownloadFilesDir, sFilePath))
                    CWkEnv.FileForceDelete(sFilePath);
            }
        }
    }
}
