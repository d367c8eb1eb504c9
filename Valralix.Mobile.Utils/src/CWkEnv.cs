/*
 * Static helpers for the running process: executable and library paths, platform-dependent root
 * and startup folders, recursive copy and delete of folders, process start, local IPv4 lookup and
 * an FTP connect with retries. The static constructor resolves the executable path once, and
 * ExecDirectory derives from it lazily. File removal goes through FileForceDelete, which clears
 * attributes and retries for about five seconds, so DirectoryCopy, DirectoryClean and
 * DirectoryDelete all inherit that wait. Most failures are rethrown with a message and the
 * original as inner exception, and the delete and retry paths report through CWkLog.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using EnterpriseDT.Net.Ftp;

namespace Valralix.Mobile.Utils
{
    public class CWkEnv
    {

        public const uint MB_OK = 0u;

        public const uint MB_ICONHAND = 16u;

        public const uint MB_ICONQUESTION = 32u;

        public const uint MB_ICONEXCLAMATION = 48u;

        public const uint MB_ICONASTERISK = 64u;

        /// <summary>
        /// Executable path resolved by the static constructor and not reassigned afterwards.
        /// </summary>
        private static string s_sExecFileName;

        private static string s_sExecDirectory;

        /// <summary>
        /// Internal so other code of the assembly can preset it; the getter then returns the preset
        /// value without checking the platform.
        /// </summary>
        internal static string m_sStartupDir;

        /// <summary>
        /// Same rule as m_sStartupDir.
        /// </summary>
        internal static string m_sRootDir;

        /// <summary>
        /// Set by the first InitialiseApp call; later calls return early.
        /// </summary>
        private static bool s_bInitialized;

        /// <summary>
        /// Null until arguments are set; GetCommandArguments turns null into an empty array.
        /// </summary>
        private static string[] s_sCmdArguments;

        /// <summary>
        /// The first frame is GetStackTrace itself, followed by its callers.
        /// </summary>
        public static string GetStackTrace()
        {
            return new StackTrace().ToString();
        }

        public static string ExecFileName => s_sExecFileName;

        /// <summary>
        /// Computed on first use from ExecFileName and cached for later reads.
        /// </summary>
        public static string ExecDirectory
        {
            get
            {
                if (s_sExecDirectory == null)
                {
                    s_sExecDirectory = Path.GetDirectoryName(ExecFileName);
                }
                return s_sExecDirectory;
            }
        }

        /// <summary>
        /// Adds the platform separator so callers can append a file name directly.
        /// </summary>
        public static string GetExecDirectory()
        {
            return ExecDirectory + Path.DirectorySeparatorChar;
        }


        public static string GetBaseDirectory()
        {
            string path = Assembly.GetExecutingAssembly().GetName().CodeBase;
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                path = path.Remove(0, 8);
            }
            path = path.ToLower();
            path = path.Replace("Valralix.Mobile.Utils.DLL".ToLower(), "");
            return path;
        }

        public static void DirectoryCopy(string strSource, string strDestination, bool bCopySubDirs)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(strSource);
            if (!directoryInfo.Exists)
            {
                throw new DirectoryNotFoundException(string.Format("Source directory does not exist or could not be found: {0}", strSource));
            }
            // The subfolder list is taken before the destination is created, so a new destination
            // inside the source is not copied into itself at this level.
            DirectoryInfo[] directories = directoryInfo.GetDirectories();
            if (!Directory.Exists(strDestination))
            {
                Directory.CreateDirectory(strDestination);
            }
            // The destination folder already exists at this point, even when the source holds no
            // files.
            FileInfo[] files = directoryInfo.GetFiles();
            foreach (FileInfo fileInfo in files)
            {
                string strDestFile = Path.Combine(strDestination, fileInfo.Name);
                try
                {
                    // Force-deleting first clears a read-only attribute that would block the
                    // overwrite, and waits out a briefly locked target.
                    FileForceDelete(strDestFile);
                    fileInfo.CopyTo(strDestFile, overwrite: true);
                }
                catch (Exception innerException)
                {
                    throw new Exception(string.Format("Die Datei konnte nicht kopiert werden. Source: '{0}', Destination: {1}", fileInfo.Name, strDestFile), innerException);
                }
            }
            // Without bCopySubDirs only the top-level files are copied.
            if (!bCopySubDirs)
            {
                return;
            }
            foreach (DirectoryInfo subDirInfo in directories)
            {
                string strDestSubDir = Path.Combine(strDestination, subDirInfo.Name);
                DirectoryCopy(subDirInfo.FullName, strDestSubDir, bCopySubDirs);
            }
        }

        /// <summary>
        /// Empties the folder but keeps it; a missing folder is not an error, and any failure is
        /// rethrown with the folder name.
        /// </summary>
        public static void DirectoryClean(string strSource)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(strSource);
                if (!directoryInfo.Exists)
                {
                    return;
                }
                FileInfo[] files = directoryInfo.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    FileForceDelete(fileInfo.FullName);
                }
                DirectoryInfo[] directories = directoryInfo.GetDirectories();
                foreach (DirectoryInfo subDirInfo in directories)
                {
                    DirectoryDelete(subDirInfo.FullName);
                }
            }
            catch (Exception innerException)
            {
                throw new Exception(string.Format("Ordner '{0}' konnte nicht geleert werden.", strSource), innerException);
            }
        }

        /// <summary>
        /// Depth-first: files and subfolders go first because Delete without recursion removes only
        /// an empty folder. A failure deep in the tree is wrapped once per level, so the exception
        /// chain names every folder on the way up.
        /// </summary>
        public static void DirectoryDelete(string strSource)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(strSource);
                if (!directoryInfo.Exists)
                {
                    return;
                }
                FileInfo[] files = directoryInfo.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    FileForceDelete(fileInfo.FullName);
                }
                DirectoryInfo[] directories = directoryInfo.GetDirectories();
                foreach (DirectoryInfo subDirInfo in directories)
                {
                    DirectoryDelete(subDirInfo.FullName);
                }
                // Clears read-only and other attributes, which would otherwise make the folder
                // delete fail.
                directoryInfo.Attributes = FileAttributes.Normal;
                directoryInfo.Delete();
            }
            catch (Exception innerException)
            {
                throw new Exception(string.Format("Ordner '{0}' konnte nicht gelöscht werden.", strSource), innerException);
            }
        }

        /// <summary>
        /// Returns true when the file is gone, including when it never existed; any failure is
        /// logged as an assert and reported as false instead of thrown.
        /// </summary>
        public static bool FileTryDelete(string sFilename)
        {
            try
            {
                if (sFilename == null)
                {
                    // Gives the log message a printable name; the ArgumentNullException then takes
                    // the same path as other failures.
                    sFilename = "";
                    throw new ArgumentNullException("sFilename");
                }
                if (File.Exists(sFilename))
                {
                    File.Delete(sFilename);
                }
                return true;
            }
            catch (Exception ex)
            {
                CWkLog.Assert(string.Format("Die Datei {0} konnte nicht gelöscht werden.", sFilename), ex);
                return false;
            }
        }

        /// <summary>
        /// Null or blank names are only logged, and missing files return at once.
        /// </summary>
        public static void FileForceDelete(string sFileName)
        {
            if (sFileName == null || sFileName.Trim() == "")
            {
                CWkLog.Assert("Leere Parameter 'sFileName' wurde in die Funktion FileForceDelete übergeben.");
                return;
            }
            FileInfo fileInfo = new FileInfo(sFileName);
            if (!fileInfo.Exists)
            {
                return;
            }
            DateTime now = DateTime.Now;
            while (true)
            {
                try
                {
                    // Clearing the attributes first lets read-only files be deleted.
                    fileInfo.Attributes = FileAttributes.Normal;
                    fileInfo.Delete();
                }
                catch (Exception innerException)
                {
                    // A locked file is retried every 500 ms until more than 5000 ms have passed
                    // since the first try, so about eleven attempts run before the exception is
                    // thrown.
                    if ((DateTime.Now - now).TotalMilliseconds > 5000.0)
                    {
                        throw new Exception(string.Format("Die Datei {0} konnte nicht gelöscht werden.", sFileName), innerException);
                    }
                    Thread.Sleep(500);
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Resolved only on WinCE and cached there; on every other platform each read throws
        /// NotImplementedException unless m_sStartupDir was preset.
        /// </summary>
        public static string StartupDir
        {
            get
            {
                if (m_sStartupDir == null)
                {
                    if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    {
                        m_sStartupDir = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\";
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }
                return m_sStartupDir;
            }
        }

        /// <summary>
        /// PlatformID values below WinCE are the desktop Windows kinds, which get C:\; WinCE gets
        /// its single root \, and later values such as Unix throw.
        /// </summary>
        public static string RootDir
        {
            get
            {
                if (m_sRootDir == null)
                {
                    if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    {
                        m_sRootDir = "\\";
                    }
                    else if (Environment.OSVersion.Platform < PlatformID.WinCE)
                    {
                        m_sRootDir = "C:\\";
                    }
                    else
                    {
                        throw new NotImplementedException("RootDir");
                    }
                }
                return m_sRootDir;
            }
        }

        /// <summary>
        /// Shell execution with the "open" verb lets sFileName be a document opened by its
        /// associated program. The started Process is returned, so the caller owns it and its
        /// disposal.
        /// </summary>
        public static Process ProcessStart(string sFileName, string sArguments, string sWorkingDir)
        {
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = sFileName;
                process.StartInfo.Arguments = sArguments;
                process.StartInfo.WorkingDirectory = sWorkingDir;
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Verb = "open";
                process.Start();
                return process;
            }
            catch (Exception innerException)
            {
                throw new Exception(string.Format("Die Datei: {0} konnte nicht gestartet werden.", sFileName), innerException);
            }
        }

        /// <summary>
        /// Uses the file's own folder as working directory; for a bare file name
        /// Path.GetDirectoryName gives an empty string.
        /// </summary>
        public static Process ProcessStart(string sFileName, string sArguments)
        {
            return ProcessStart(sFileName, sArguments, Path.GetDirectoryName(sFileName));
        }

        public static IPAddress GetMyIPAddress()
        {
            try
            {
                IPAddress aLoopback = IPAddress.Parse("127.0.0.1");
                IPAddress aMyAddress = IPAddress.Parse("127.0.0.1");

                IPHostEntry hostByName = Dns.GetHostByName(Dns.GetHostName());
                for (int i = 0; i < hostByName.AddressList.Length; i++)
                {
                    if (!aLoopback.Equals(hostByName.AddressList[i]))
                    {
                        if (!hostByName.AddressList[i].ToString().Contains(":"))
                        {
                            aMyAddress = hostByName.AddressList[i];
                            break;
                        }
                    }
                }

                return aMyAddress;
            }
            catch (Exception innerException)
            {
                throw new Exception("Ip-Adress konnte nicht gelesen werden.", innerException);
            }
        }

        /// <summary>
        /// Builds a fresh CWkFtp for every attempt and disposes a failed one before the next. The
        /// first attempt always runs, even with a zero timeout. Once the time since the first
        /// attempt reaches aParams.m_dtConnectTimeout, the last error is rethrown and wrapped
        /// below; otherwise the loop waits one second. With a 5-second timeout and connects that
        /// fail at once, attempts start at about 0, 1, 2, 3, 4 and 5 seconds.
        /// </summary>
        public static IWkFtp FtpConnect(CWkFtpParams aParams)
        {
            try
            {
                CWkFtp cWkFtp = null;
                DateTime now = DateTime.Now;
                while (true)
                {
                    CWkLog.Info("Die Ftp-Verbindung wird initialisiert.");
                    cWkFtp = new CWkFtp(aParams);
                    try
                    {
                        cWkFtp.Connect();
                        break;
                    }
                    catch (Exception ex)
                    {
                        cWkFtp.Dispose();
                        cWkFtp = null;
                        if (DateTime.Now - now >= aParams.m_dtConnectTimeout)
                        {
                            throw;
                        }
                        CWkLog.Error(string.Format("Die Ftp-Verbindung konnte nicht erstellt werden. Nach 1 Sekunde wird es erneut versucht. Fehler:{0}", CWkLog.GetLog(ex)));
                        Thread.Sleep(1000);
                    }
                }
                CWkLog.Info("Die Ftp-Verbindung wurde erfolgreich initialisiert.");
                return cWkFtp;
            }
            catch (Exception innerException)
            {
                throw new Exception("Das Erstellen der FTP-Verbindung ist fehlgeschlagen.", innerException);
            }
        }

        static CWkEnv()
        {
            s_sExecFileName = (Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()).GetName().CodeBase;
            s_sExecFileName = s_sExecFileName.Replace("file://", "");
            if (Environment.OSVersion.Platform < PlatformID.WinCE)
            {
                s_sExecFileName = s_sExecFileName.TrimStart('/');
            }
        }

        /// <summary>
        /// Only the first call stores the arguments, while SetCommandArguments replaces them at any
        /// time.
        /// </summary>
        public static void InitialiseApp(string[] pCommandArguments)
        {
            if (s_bInitialized)
            {
                return;
            }
            SetCommandArguments(pCommandArguments);
            s_bInitialized = true;
        }

        public static void SetCommandArguments(string[] pCommandArgs)
        {
            s_sCmdArguments = pCommandArgs;
        }

        private static string[] GetCommandArguments()
        {
            if (s_sCmdArguments == null)
            {
                return new string[0];
            }
            return s_sCmdArguments;
        }

        public static string GetTempPath()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty file on disk and returns its path, so callers must
        /// delete it.
        /// </summary>
        public static string GetTempFileName()
        {
            return Path.GetTempFileName();
        }
    }
}
