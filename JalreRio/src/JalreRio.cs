/*
 * Collects small shared helpers and the background update that fetches, reassembles and unpacks an
 * application update. CUpdateHandlerSSN.StartUpdate keeps one handler in the static Instance,
 * writes the version name to a file and starts a thread. That thread waits, calls DownloadSSN to
 * fetch an index and the listed .ssn parts through GetFile, then calls DecodeFiles to decode the
 * parts into one gzip-compressed tar stream that TarGZip extracts into the update directory.
 * StopRequest and StopDone share two flags with that thread, so a newer call can cancel an older
 * run. The other types convert currency codes, run actions off the calling thread, measure
 * distances between coordinates, record the last error and carry event data.
 */
using ICSharpCode.SharpZipLib.Tar;
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;

namespace JalreRio
{
    public class WkCurrencyISO
    {
        /// <summary>
        /// Each row holds the ISO code, a display name, the plain-text symbol and the HTML form of
        /// that symbol. Both lookups match on column 0; IsoToText returns column 2 and IsoToHtml
        /// returns column 3.
        /// </summary>
        private static string[][] aTabelle;

        /// <summary>
        /// Each cache maps a normalized code to its result, and unknown codes are stored mapped to
        /// themselves, so the table is scanned at most once per distinct code. Each cache is also
        /// the lock object for its own conversion.
        /// </summary>
        private static Hashtable mConversionText;
        private static Hashtable mConversionHtml;

        /// <summary>
        /// The caches are created before Init runs because Init clears mConversionText.
        /// </summary>
        static WkCurrencyISO()
        {
            mConversionText = new Hashtable();
            mConversionHtml = new Hashtable();
            Init();
        }

        /// <summary>
        /// Rebuilds the table and empties the text cache, so later IsoToText lookups are computed
        /// again from the new rows.
        /// </summary>
        public static void Init()
        {
            mConversionText.Clear();
            aTabelle = new string[][]{
                            new string[]{CWKLNG.NOWKT("EUR"),CWKLNG.NOWKT("Euro"),CWKLNG.NOWKT("€"),CWKLNG.NOWKT("&euro;")},
                            new string[]{CWKLNG.NOWKT("PLN"),CWKLNG.NOWKT("Zloty"),CWKLNG.NOWKT("zł"),CWKLNG.NOWKT("z&#322;")},
                            new string[]{CWKLNG.NOWKT("CHF"),CWKLNG.NOWKT("Schweizer Franken"),CWKLNG.NOWKT("CHF"),CWKLNG.NOWKT("CHF")},
                            new string[]{CWKLNG.NOWKT("USD"),CWKLNG.NOWKT("US Dollar"),CWKLNG.NOWKT("$"),CWKLNG.NOWKT("&#36;")},
                            new string[]{CWKLNG.NOWKT("RUB"),CWKLNG.NOWKT("Rubel"),CWKLNG.NOWKT("₽"),CWKLNG.NOWKT("&#8381;")}
                };
        }

        /// <summary>
        /// The code is trimmed and upper-cased first, so " eur " becomes "EUR" and returns "€".
        /// Null gives an empty string and blank input gives the empty trimmed string. An unknown
        /// code such as "GBP" is returned unchanged and cached that way.
        /// </summary>
        public static string IsoToText(string strISO)
        {
            if (strISO == null)
                return "";
            strISO = strISO.Trim().ToUpperInvariant();
            if (strISO.Length == 0)
                return strISO;
            // The check and the add run under the same lock, so two threads cannot both add the
            // same key, which Hashtable.Add would reject with an exception.
            lock (mConversionText)
            {
                if (mConversionText.ContainsKey(strISO))
                    return (string)mConversionText[strISO];
                for (int i = 0; i < aTabelle.Length; i++)
                {
                    if (strISO.Equals(aTabelle[i][0]))
                    {
                        mConversionText.Add(strISO, aTabelle[i][2]);
                        return aTabelle[i][2];
                    }
                }
                mConversionText.Add(strISO, strISO);
            }
            return strISO;
        }

        /// <summary>
        /// Works like IsoToText but returns the HTML form, for example "PLN" gives "z&amp;#322;".
        /// It keeps its own cache and lock.
        /// </summary>
        public static string IsoToHtml(string strISO)
        {
            if (strISO == null)
                return "";
            strISO = strISO.Trim().ToUpperInvariant();
            if (strISO.Length == 0)
                return strISO;
            lock (mConversionHtml)
            {
                if (mConversionHtml.ContainsKey(strISO))
                    return (string)mConversionHtml[strISO];
                for (int i = 0; i < aTabelle.Length; i++)
                {
                    if (strISO.Equals(aTabelle[i][0]))
                    {
                        mConversionHtml.Add(strISO, aTabelle[i][3]);
                        return aTabelle[i][3];
                    }
                }
                mConversionHtml.Add(strISO, strISO);
            }
            return strISO;
        }
    }

    /// <summary>
    /// Fuehrt 'action' in einem eigenen Thread aus
    /// </summary>
    public class WkModalThread
    {
        /// <summary>
        /// Prefix of the names given to threads started here. IamModalthread tests only this
        /// prefix, so a thread with any suffix still counts.
        /// </summary>
        public static readonly string ThName = "MODALTHREAD";

        public static void Start(Action action)
        {
            // Forwards to the two-argument overload, using the suffix that CWKLNG.NOWKT returns
            // for an empty string.
            Start(CWKLNG.NOWKT(""), action);
        }

        /// <summary>
        /// Chooses how to run action. When IsXForm is set, it is queued with Task.Run. Otherwise, a
        /// thread whose name starts with ThName runs it synchronously. Any other thread starts a
        /// new thread named ThName plus suffix. Control returns before action finishes except in
        /// the synchronous case, and exceptions from action are not caught here.
        /// </summary>
        public static void Start(string suffix, Action action)
        {
            if (WkEnvironment.Instance.IsXForm)
            {
                System.Threading.Tasks.Task.Run(action);
            }
            else
            {
                // Running inline means no further thread is started when the caller is already one
                // of these threads.
                if (IamModalthread())
                {
                    action();
                }
                else
                {
                    new Thread(() =>
                    {
                        action();
                    })
                    {
                        Name = ThName + suffix
                    }.Start();
                }
            }
        }

        /// <summary>
        /// An unnamed thread, whose Name is null, counts as not started here.
        /// </summary>
        public static bool IamModalthread()
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
            {
                return false;
            }
            return Thread.CurrentThread.Name.StartsWith(ThName);
        }
    }

    public static class TarGZip
    {
        /// <summary>
        /// Returns false without reading in three cases: a path is empty, the archive file is
        /// missing, or the output directory is missing and may not or cannot be created. The
        /// archive is fully decompressed into memory before the tar contents are written under
        /// outputDir. Unlike the stream overload, this one does not delete outputDir first and lets
        /// exceptions from ExtractContents propagate.
        /// </summary>
        public static bool Extract(string inputFile, string outputDir, bool bCreateOutputDir)
        {
            if (string.IsNullOrEmpty(inputFile) || string.IsNullOrEmpty(outputDir))
                return false;
            if (!WkFileUtils.Exists(inputFile))
                return false;
            if (!WkFileUtils.Exists(outputDir))
            {
                if (!bCreateOutputDir)
                    return false;
                if (!WkFileUtils.CreateDirectory(outputDir))
                    return false;
            }

            using (Stream inputStream = File.OpenRead(inputFile))
            {
                using (Stream tarStream = UnGZipSteam(inputStream))
                {
                    if (tarStream == null)
                        return false;
                    TarArchive.CreateInputTarArchive(tarStream).ExtractContents(outputDir);
                }
            }

            return true;
        }

        /// <summary>
        /// Entpackt den tgz-Stream in das (neu angelegte) Verzeichnis outputDir
        /// </summary>
        /// <param name="inputStream"></param>
        /// <param name="outputDir"></param>
        /// <returns></returns>
        public static bool Extract(Stream inputStream, string outputDir)
        {
            // outputDir is deleted and recreated before extraction, so anything already in it is
            // lost. Extraction errors are logged and reported as false instead of being thrown.
            if (inputStream == null || string.IsNullOrEmpty(outputDir))
                return false;

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("tgz Extract 1 outputDir=") + outputDir, new string[] { });
            WkFileUtils.DeleteDir(outputDir);
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("tgz Extract 3"), new string[] { });
            if (!WkFileUtils.CreateDirectory(outputDir))
                return false;
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("tgz Extract 4"), new string[] { });
            using (Stream tarStream = UnGZipSteam(inputStream))
            {
                if (tarStream == null)
                    return false;
                // tarStream is the MemoryStream built by UnGZipSteam, so its Length is known here.
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("tgz Extract 5 tarStream.Length=") + tarStream.Length.ToString(), new string[] { });
                TarArchive tarArchive = TarArchive.CreateInputTarArchive(tarStream);
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("tgz Extract 6 ") + outputDir, new string[] { });
                try
                {
                    tarArchive.ExtractContents(outputDir);
                }
                catch (Exception e)
                {
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("tgz Extract 6b ") + e.ToString(), new string[] { });
                    return false;
                }
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("tgz Extract 7"), new string[] { });
            }
            return true;
        }

        /// <summary>
        /// Decompresses all of inputStream into a MemoryStream rewound to position 0, giving the
        /// tar reader a seekable stream. Disposing the GZipStream also closes inputStream, because
        /// it is not opened with leaveOpen. Any exception, such as data that is not gzip, is logged
        /// and turned into null, which both Extract overloads map to false.
        /// </summary>
        static Stream UnGZipSteam(Stream inputStream)
        {
            //https://stackoverflow.com/questions/27160877/decompress-gzip-stream-without-losing-empty-data

            try
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("UnGZipSteam start"), new string[] { });
                using (GZipStream gzipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                {
                    MemoryStream outputStream = new MemoryStream();
                    gzipStream.CopyTo(outputStream);
                    outputStream.Position = 0;
                    return outputStream;
                }
            }
            catch (Exception e)
            {
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Exception UnGZipSteam ") + e.ToString(), new string[] { });
                return null;
            }
        }
    }

    public class CUpdateHandlerSSN : IWkStoppable
    {
        /// <summary>
        /// The handler of the most recent accepted StartUpdate call. StartUpdate reuses it for
        /// identical parameters and replaces it otherwise.
        /// </summary>
        public static CUpdateHandlerSSN Instance;

        /// <summary>
        /// Joins servername, CWKLNG.COLON, the port, relUrl, a slash and versionname, with no check
        /// of their format. It returns null for any empty string or a port of zero or below;
        /// DownloadSSN then rejects that null with -999.
        /// </summary>
        public static string MakeDownloadUrl(string servername, int port, string versionname, string relUrl)
        {
            if (string.IsNullOrEmpty(servername) || string.IsNullOrEmpty(versionname) || string.IsNullOrEmpty(relUrl) || port <= 0)
            {
                return null;
            }
            return servername + CWKLNG.COLON + port.ToString() + relUrl + "/" + versionname;
        }

        /// <summary>
        /// Path of the archive inside the version's download directory, the same file name that
        /// DecodeFiles writes while assembling the parts.
        /// </summary>
        public static string MakeTGZPath(string versionname)
        {
            if (string.IsNullOrEmpty(versionname))
                return null;
            return MakeDownloadDir(versionname) + CWKLNG.NOWKT("/lib.tgz");
        }

        /// <summary>
        /// Creates the shared Download directory on each call but not the version subdirectory,
        /// which DownloadSSN creates. The result is a plain concatenation of GetAppHomeFiles,
        /// "Download/" and versionname.
        /// </summary>
        public static string MakeDownloadDir(string versionname)
        {
            if (string.IsNullOrEmpty(versionname))
                return null;
            WkFileUtils.CreateDirectory(WkEnvironment.Instance.GetAppHomeFiles() + "Download");
            return WkEnvironment.Instance.GetAppHomeFiles() + "Download/" + versionname;
        }

        /// <summary>
        /// Creates the Update directory if needed and returns its path with a trailing slash. The
        /// version, update.inf and StartUpd.dat paths below are appended to it.
        /// </summary>
        public static string MakeUpdateRootDir()
        {
            WkFileUtils.CreateDirectory(WkEnvironment.Instance.GetAppHomeFiles() + "Update");
            return WkEnvironment.Instance.GetAppHomeFiles() + "Update/";
        }

        public static string MakeUpdateDir(string versionname)
        {
            if (string.IsNullOrEmpty(versionname))
                return null;
            return MakeUpdateRootDir() + versionname;
        }

        public static string MakeVersionPath()
        {
            return MakeUpdateRootDir() + CWKLNG.NOWKT("version.txt");
        }

        public static string MakeUpdateInfPath()
        {
            return MakeUpdateRootDir() + CWKLNG.NOWKT("update.inf");
        }

        public static string MakeStartUpdPath()
        {
            return MakeUpdateRootDir() + CWKLNG.NOWKT("StartUpd.dat");
        }

        /// <summary>
        /// delayInSec: Wartezeit in Sekunden, bevor der Download startet
        /// </summary>
        /// <param name="servername"></param>
        /// <param name="port"></param>
        /// <param name="versionname"></param>
        /// <param name="handler"></param>
        public static IWkStoppable StartUpdate(IWkWebClient handler, string servername, int port,
           string versionname, string relUrl, int delayInSec, EventHandler OnDonePrepareUpdate)
        {
            // Logs the request, then returns null without starting anything if handler, servername
            // or versionname is missing or the port is not positive. relUrl is not checked here.
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CUpdateHandlerSSN start handler=")
                + ((handler==null)?null:handler.ToString())
            + CWKLNG.NOWKT(" servername=") + servername
            + CWKLNG.NOWKT(" port=") + port.ToString(), new string[] { });
            if (handler == null || string.IsNullOrEmpty(servername) || string.IsNullOrEmpty(versionname) || port <= 0)
            {
                return null;
            }
            // An existing handler for the same version, server and port is returned unchanged, so
            // repeated calls do not start a second download. Otherwise the old handler is asked to
            // stop unless it already reports done, and it is dropped without waiting for its
            // thread to end.
            if (Instance != null)
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CUpdateHandlerSSN 1"), new string[] { });
                lock (Instance)
                {
                    if (Instance.VersionName == versionname && Instance.Servername == servername && Instance.Port == port)
                        return Instance;
                    if (!Instance.StopDone())
                        Instance.StopRequest();
                    Instance = null;
                }
            }
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CUpdateHandlerSSN 2"), new string[] { });
            // The version name is written to version.txt in the update root before the new handler
            // exists or any download starts.
            TextOutputStreamWriter versionWriter = new TextOutputStreamWriter(MakeVersionPath());
            versionWriter.Write(versionname);
            versionWriter.Close();
            Instance = new CUpdateHandlerSSN(handler);
            Instance.SetDownloadParams(versionname, servername, port);

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CUpdateHandlerSSN versionname=") + versionname, new string[] { });

            // Thread, der die Updatedateien herunterlaedt und entpackt
            CUpdateHandlerSSN thInst = Instance;
            // thInst is captured so the thread keeps working on this handler even after a later
            // call replaces Instance. The thread first waits delayInSec seconds in one-second
            // steps. It leaves early if a stop was requested or StopDone is already true.
            new Thread(new ThreadStart(() =>
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CUpdateHandlerSSN Thread start"), new string[] { });
                while (delayInSec > 0)
                {
                    if (thInst.g_bUpdateDoStop || thInst.StopDone()) // Wenn schon vorher Update gestoppt wurde abbrechen ...
                        return;
                    WkUtil.Sleep(1000);
                    delayInSec--;
                }
                if (thInst.g_bUpdateDoStop) // also when stopped in the last second of the delay
                    return;
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("CUpdateHandlerSSN Thread"), new string[] { });
                WkEnvironment.Instance.Logger.Flush();
                CUpdateHandlerSSN inst = thInst;
                // An empty relUrl makes this URL null, so DownloadSSN returns -999 and the failure
                // branch runs.
                string downloadurl = MakeDownloadUrl(servername, port, versionname, relUrl);
                string downloadDir = MakeDownloadDir(versionname);
                string updateDir = MakeUpdateDir(versionname);
                // The download directory is emptied before each run, so parts from an earlier
                // attempt are never reused here.
                WkFileUtils.DeleteDir(downloadDir);
                int ret = inst.DownloadSSN(downloadurl, downloadDir, true);
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Instance.DownloadSSN1 anzahlDateien=")
                        + ret.ToString() + CWKLNG.NOWKT(" downloadDir=") + downloadDir + CWKLNG.NOWKT("  updateDir=") + updateDir, new string[] { });
                // ev is created before DecodeFiles and holds the DownloadSSN count. The callback
                // therefore receives the number of downloaded parts; the decode result is only
                // logged.
                WkIntEventArgs ev = new WkIntEventArgs(ret);
                if (ret > 0)
                {
                    ret = inst.DecodeFiles(downloadDir, updateDir, true);
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Instance.DownloadSSN2 anzahlDateien=")
                            + ret.ToString(), new string[] { });
                    if (OnDonePrepareUpdate != null)
                    {
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Instance.DownloadSSN3 anzahlDateien=")
                            + ret.ToString(), new string[] { });
                        // 31.12.22: 15 Sekunden warten, bis die Datein geschrieben sind
                        //           Was dagegen spricht ist, dass bei anliegendem WLAN jederzeit ein Update erfolgen
                        //           kann, also beim Statsrt der APP vom anderen Handy aus
                        //           Das ist ABER auch der Fall, wenn ein anderes Handy einen Client direkt anspricht
                        //           Dann aber SERVER und CLIENT jeweils neu Starten ...

                        WkUtil.Sleep(15000);
                        OnDonePrepareUpdate.Invoke(inst, ev);
                    }
                }
                else
                {
                    // A count of zero or a negative code skips decoding and the 15-second wait,
                    // and the callback fires at once with that value in ev.
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Instance.DownloadSSN1 FAIL reult=")
                            + ret.ToString(), new string[] { });
                    if (OnDonePrepareUpdate != null)
                        OnDonePrepareUpdate.Invoke(inst, ev);
                }
            })).Start();
            // Returns at once with the new handler while the thread runs. Callers can cancel the
            // run through StopRequest on it.
            return Instance;
        }

        /// <summary>
        /// Update directory for this handler's version, the directory that DecodeFiles extracts
        /// into.
        /// </summary>
        public string GetUpdateDir()
        {
            return MakeUpdateDir(VersionName);
        }
        /// <summary>
        /// CUpdateHandlerSSN
        /// </summary>
        public CUpdateHandlerSSN(IWkWebClient handler)
        {
            // Both stop flags start false. downloadData is sized to BLKSIZE characters and reused
            // for every GetFile call.
            g_bUpdateDoStop = false;
            m_ASCIIEnc = new WkASCIIEnc();
            m_handler = handler;
            downloadData = new StringBuilder(BLKSIZE);
        }

        ~CUpdateHandlerSSN()
        {
        }

        /// <summary>
        /// The only setter for VersionName, Servername and Port. StartUpdate compares these three
        /// values to decide whether to reuse Instance.
        /// </summary>
        public void SetDownloadParams(string ver, string server, int port)
        {
            VersionName = ver;
            Servername = server;
            Port = port;
        }

        /// <summary>
        /// Fuer IWkStoppable
        ///     
        /// </summary>
        public void StopRequest()
        {
            // Only sets a flag. The update thread and DownloadSSN poll it during their one-second
            // waits and before each part, so a stop takes effect at the next check. DecodeFiles
            // does not check it.
            g_bUpdateDoStop = true;
        }
        /// <summary>
        /// 
        /// fuer IWkStoppable
        /// 
        /// </summary>
        public bool StopDone()
        {
            // Becomes true once DownloadSSN exits after a stop request or after finishing the file
            // list. It is false before DownloadSSN starts. It is not set by DownloadSSN's argument
            // checks, its index-failure and -2 returns, or by DecodeFiles.
            return g_bUpdateStopDone;
        }

        public string VersionName
        {
            get;
            private set;
        }


        public string Servername
        {
            get;
            private set;
        }


        public int Port
        {
            get;
            private set;
        }

        /// <summary>
        /// DownloadData
        /// </summary>
        /// <param name="urlRoot"></param>
        /// <param name="targetDir"></param>
        /// <param name="bCreateTargetDir"></param>
        private int DownloadSSN(string urlRoot, string targetDir, bool bCreateTargetDir)
        {
            // Returns the number of parts written, or one of these codes: -999 for an empty
            // argument; -998 or -997 when the target directory is missing and may not or cannot be
            // created; -2 when no list is parsed; -990 or -996 on a stop request. When the index
            // cannot be fetched, or a stop arrives while retrying it, it returns the last GetFile
            // result, which is zero or below.
            if (string.IsNullOrEmpty(urlRoot) || string.IsNullOrEmpty(targetDir))
                return -999;

            if (!WkFileUtils.Exists(targetDir))
            {
                if (!bCreateTargetDir)
                    return -998;
                if (!WkFileUtils.CreateDirectory(targetDir))
                    return -997;
            }
            // Reset here so that StopDone stays false while this run is in progress.
            g_bUpdateStopDone = false;

            downloadData.Clear();

            // The index file lists the parts. FileList reduces each of its lines to a part name.
            string url = urlRoot + "/" + CWKLNG.NOWKT("PORTARIS_INSTALL_INFO");
            int size = GetFile(url, downloadData);
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DownloadSSN: GetFile Init size=") + size.ToString(), new string[] { });
            // After a failed first fetch, up to 10 retries follow. Each comes after 61 one-second
            // sleeps, since i runs from 60 down to 0 inclusive, so giving up takes a little over
            // 10 minutes. A stop request ends the wait and returns the last size.
            if (size <= 0)
            { // Loop 10 times ...
                for (int j = 0; j < 10; j++)
                {
                    // ... for 60 seconds
                    for (int i = 60; i >= 0; i--)
                    {
                        WkUtil.Sleep(1000);
                        if (g_bUpdateDoStop)
                        {
                            g_bUpdateStopDone = true;
                            return size;
                        }
                    }
                    size = GetFile(url, downloadData);
                    if (size > 0)
                    {
                        break;
                    }
                }
                if (size <= 0)
                {
                    WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("DownloadSSN: Download Init fail size=") + size.ToString(), new string[] { });
                    return size;
                }
            }
            string[] sArr = FileList(downloadData);
            if (sArr == null)
            {
                return -2;
            }
            int numFiles = 0;
            for (int j = 0; j < sArr.Length; j++)
            {
                if (!string.IsNullOrEmpty(sArr[j]) && sArr[j].EndsWith(".ssn"))
                {
                    if (g_bUpdateDoStop)
                    {
                        g_bUpdateStopDone = true;
                        return -990;
                    }
                    // The check looks at the entry after this .ssn name. If that entry is
                    // non-empty and already exists in targetDir, this part is skipped and not
                    // counted in numFiles.
                    if (j + 1 < sArr.Length && !string.IsNullOrEmpty(sArr[j + 1]) && WkFileUtils.Exists(targetDir + "/" + sArr[j + 1]))
                    {
                        WkEnvironment.Instance.Logger.log("Exists " + targetDir + "/" + sArr[j + 1], new string[] { });
                        continue; // nicht loeschen
                    }
                    downloadData.Clear();
                    url = urlRoot + "/" + sArr[j];
                    int size2 = GetFile(url, downloadData);
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DownloadSSN: GetFile ") + j.ToString() + CWKLNG.NOWKT("  size=") + size2.ToString(), new string[] { });
                    // A negative GetFile result waits 31 seconds while polling for a stop. Then
                    // j-- cancels the loop's increment, so the same entry is fetched again,
                    // repeating until it succeeds or a stop is requested. A result of 0 is not
                    // retried and writes an empty file.
                    if (size2 < 0)
                    {
                        for (int i = 30; i >= 0; i--)
                        {
                            WkUtil.Sleep(1000);
                            if (g_bUpdateDoStop)
                            {
                                g_bUpdateStopDone = true;
                                return -996;
                            }
                        }
                        j--;
                        continue;
                    }
                    // FileMode.Create replaces any existing file of that name. For http URLs,
                    // downloadData holds one char per downloaded byte.
                    using (FileStream fs1 = new FileStream(targetDir + "/" + sArr[j], FileMode.Create))
                    {
                        using (TextOutputStreamWriter sw = new TextOutputStreamWriter(fs1))
                        {
                            sw.Write(downloadData.ToString());
                            sw.Close();
                        }
                    }
                    numFiles++;
                }
            }
            // The done flag is also set on normal completion, so StopDone turns true after a
            // successful download too.
            g_bUpdateStopDone = true;
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DownloadSSN done fileCount=") + numFiles.ToString(), new string[] { });
            return numFiles;
        }

        /// <summary>
        /// DecodeFiles
        /// </summary>
        /// <param name="sourceDir"></param>
        /// <param name="targetDir"></param>
        /// <param name="bCreateTargetDir"></param>
        private int DecodeFiles(string sourceDir, string targetDir, bool bCreateTargetDir)
        {
            // Return codes: -999 for an empty argument; -998 or -997 when the target directory is
            // missing and not creatable; -996 when the count file lib_.ssn is missing; -995 for a
            // missing part; -993 for a decoded size out of range; -994 when extraction fails. On
            // success it returns the part count read from lib_.ssn.
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles Start ") + sourceDir + " " + targetDir, new string[] { });
            if (string.IsNullOrEmpty(sourceDir) || string.IsNullOrEmpty(targetDir))
                return -999;

            if (!WkFileUtils.Exists(targetDir))
            {
                if (!bCreateTargetDir)
                {
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles ERROR 998: Target-Dir ") + targetDir + CWKLNG.NOWKT(" does not exist!"), new string[] { });
                    return -998;
                }
                if (!WkFileUtils.CreateDirectory(targetDir))
                {
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles ERROR 997: Can not create Target-Dir"), new string[] { });
                    return -997;
                }
            }
            if (!WkFileUtils.Exists(sourceDir + "/" + CWKLNG.NOWKT("lib_.ssn")))
                return -996;

            byte[] bArray = new byte[BLKSIZE];
            int anzahlDateien = 0;
            int size1 = 0;
            using (FileStream fs1 = File.OpenRead(sourceDir + "/" + CWKLNG.NOWKT("lib_.ssn")))
            {
                // A single Read of up to BLKSIZE bytes is made, and its text is parsed as the
                // number of parts N.
                size1 = fs1.Read(bArray, 0, BLKSIZE);
                anzahlDateien = WkUtil.ToInt(WkUtil.ToString(bArray, size1));
                fs1.Close();
            }

            MemoryStream mStream = new MemoryStream();
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles anzahlDateien=") + anzahlDateien.ToString(), new string[] { });

            using (FileStream fs2 = File.OpenWrite(sourceDir + "/" + CWKLNG.NOWKT("lib.tgz")))
            {
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles Source=") + sourceDir + "/" + CWKLNG.NOWKT("lib.tgz"), new string[] { });
                byte[] bArray2 = new byte[BLKSIZE];
                // Each part name pads i to three digits: i = 7 gives lib_007.ssn, i = 12 gives
                // lib_012.ssn, and from 1000 on no padding is added. Parts are handled in
                // ascending order because their payloads are appended into one archive.
                for (int i = 1; i <= anzahlDateien; i++)
                {
                    string nr = i.ToString();
                    while (nr.Length < 3)
                    { nr = "0" + nr; }
                    string fil = CWKLNG.NOWKT("lib_") + nr + ".ssn";
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles: decode i=") + i.ToString() + "  " + sourceDir + "/" + fil, new string[] { });
                    if (!WkFileUtils.Exists(sourceDir + "/" + fil))
                    {
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles ERROR -995: File does not exist: ") + sourceDir + "/" + fil, new string[] { });
                        return -995;
                    }
                    int size2 = 0;
                    using (FileStream fs1 = File.OpenRead(sourceDir + "/" + fil))
                    {
                        // Each part is read with a single Read of at most BLKSIZE bytes. decode6
                        // writes the decoded bytes into bArray2 and returns how many there are.
                        size1 = fs1.Read(bArray, 0, BLKSIZE);
                        size2 = m_ASCIIEnc.decode6(bArray, size1, bArray2);
                        fs1.Close();
                    }
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles 9 i=") + i.ToString()
                        + CWKLNG.NOWKT("  size1=") + size2.ToString() + " " + sourceDir + "/" + fil, new string[] { });
                    if (size2 < 0 || size2 > bArray2.Length)
                    {
                        WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles ERROR -993 size1=") + size2.ToString() + CWKLNG.NOWKT("  result.length=") + bArray2.Length.ToString(), new string[] { });
                        fs2.Close();
                        mStream.Close();
                        return -993;
                    }
                    // The first 8 decoded bytes of each part are dropped, and the rest goes both
                    // into mStream, which is extracted, and into lib.tgz on disk. For example, a
                    // part decoding to 50008 bytes adds 50000 bytes.
                    mStream.Write(bArray2, 8, size2 - 8);
                    fs2.Write(bArray2, 8, size2 - 8);
                }
                fs2.Close();
            }
            // Once all parts are written, lib.tgz is passed to StaticRescanFile and mStream is
            // rewound so extraction reads it from the start.
            WkEnvironment.StaticRescanFile(sourceDir + "/" + CWKLNG.NOWKT("lib.tgz"));
            mStream.Seek(0, SeekOrigin.Begin);
            // Dateien extrahieren

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles: Extract files into ") + targetDir, new string[] { });
            // TarGZip.Extract deletes and recreates targetDir, so the directory created above is
            // replaced and earlier contents of the update directory are removed.
            if (!TarGZip.Extract(mStream, targetDir))
            {
                mStream.Close();
                WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles ERROR 994: Error when extract into ") + targetDir, new string[] { });
                return -994;
            }
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles Success: Number of files extracted: ") + anzahlDateien.ToString(), new string[] { });
            mStream.Close();
            WkUtil.Sleep(1000);

            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("DecodeFiles: Delete ") + sourceDir, new string[] { });
            // Removes the downloaded parts and lib.tgz only after a successful extraction. On
            // every error return they stay in place.
            WkFileUtils.DeleteDir(sourceDir);
            return anzahlDateien;
        }

        /// <summary>
        /// Holt Daten aus URL
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="downloadData"></param>
        /// <returns>-1  : Fehler
        ///          -98 : Exception
        ///          -99 : falsches Protokoll
        ///          >=0: Size
        /// </returns>
        private int GetFile(string strUrl, StringBuilder downloadData)
        {
            // Dispatches on the URL scheme. An https URL goes to DownloadHttpsClientCert with no
            // client certificate, password or referer, and its result is returned as is. An http
            // URL goes to Download, and each byte is appended as one char with the same code from
            // 0 to 255. A null strUrl throws inside the try and is reported as -98, like every
            // other exception.
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("GetFile ") + strUrl, new string[] { });
            try
            {
                if (strUrl.StartsWith(CWKLNG.NOWKT("https:")))
                {
                    string userJks = null;
                    string userJksPwd = null;
                    string sRefererHost = null;

                    return m_handler.DownloadHttpsClientCert(strUrl, userJks, userJksPwd, sRefererHost, downloadData);
                }
                else if (strUrl.StartsWith(CWKLNG.NOWKT("http:")))
                {
                    byte[] bydata = m_handler.Download(new WkUrl(strUrl));
                    WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("GetFile data=") + ((bydata == null) ? null : bydata.ToString()), new string[] { });

                    // Null from Download means failure (-1). An empty array is a valid download of
                    // size 0 and appends nothing.
                    if (bydata == null)
                    {
                        return -1;
                    }
                    if (bydata.Length == 0)
                        return 0;
                    for (int i = 0; i < bydata.Length; i++)
                    {
                        downloadData.Append((char)bydata[i]);
                    }

                    return bydata.Length;
                }
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Fehler in Funktion GetFile: Unbekanntes Protokoll") + CWKLNG.BL + strUrl, new string[] { });
                return -99;
            }
            catch (Exception e)
            {
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Exception ") + e.Message + CWKLNG.BL + strUrl, new string[] { });
                return -98;
            }
        }

        /// <summary>
        /// Splits the index on line feeds. For a line containing the marker " lib_", it keeps the
        /// text starting one character past the marker's position, trimmed. Other lines become
        /// empty strings, so positions stay aligned with the lines. Example: "120 lib_003.ssn\r"
        /// gives "lib_003.ssn", while a header line gives "".
        /// </summary>
        private string[] FileList(StringBuilder downloadData)
        {
            string[] strList = downloadData.ToString().Split('\n');
            if (strList == null || strList.Length == 0)
                return strList;
            for (int i = 0; i < strList.Length; i++)
            {
                int pos = strList[i].IndexOf(CWKLNG.NOWKT(" lib_"));
                if (pos < 0)
                    strList[i] = "";
                else
                    strList[i] = strList[i].Substring(pos + 1).Trim();
            }
            return strList;
        }

        private WkASCIIEnc m_ASCIIEnc;
        private IWkWebClient m_handler;
        /// <summary>
        /// Set by StopRequest and polled by the update thread and DownloadSSN. Nothing resets it
        /// after construction, so a stopped handler stays stopped.
        /// </summary>
        private bool g_bUpdateDoStop;
        /// <summary>
        /// Written only by DownloadSSN, and read through StopDone by StartUpdate and the update
        /// thread.
        /// </summary>
        private bool g_bUpdateStopDone;
        private StringBuilder downloadData;

        /// <summary>
        /// Capacity for downloadData and the size of the read and decode buffers in DecodeFiles. A
        /// count file or part file is read only up to this many bytes.
        /// </summary>
        private const int BLKSIZE = 75000;
    }

    /// <summary>
    /// Mathematische Berechnungen
    /// </summary>
    public class WkMath
    {
        /// <summary>
        /// Bogenmaß -> Gradmaß
        /// 
        /// </summary>
        /// <param name="dValue"> in Bogenmaß </param>
        /// <returns> Wert in Gradmaß </returns>
        public static double GRAD(double dValue)
        {
            // The factor is 180 divided by pi, so 1 radian gives about 57.2958 degrees.
            return 57.29577951308232D * dValue;
        }

        /// <summary>
        /// Gradmaß -> Bogenmaß
        /// 
        /// </summary>
        /// <param name="dValue"> in Gradmaß </param>
        /// <returns> Wert in Bogenmaß </returns>
        public static double BOGENMASS(double dValue)
        {
            // The factor is pi divided by 180, so 180 degrees gives pi.
            return 0.017453292519943295D * dValue;
        }

        /// <summary>
        /// Entfernungsberechnung
        /// <br>
        /// Geogrid Point 1
        /// </br>
        /// <br>
        /// Geogrid Point 2
        /// </br>
        /// <p>
        /// Berechnung der Enternung beider Punkte in km
        /// </p>
        /// </summary>
        private const double dErdRadius = 6378.16D;
        /// <summary>
        /// dErdUmfang equals 2 pi times dErdRadius. dConst is dErdUmfang divided by 360, the
        /// kilometres per degree of a great circle.
        /// </summary>
        private const double dErdUmfang = 40075.16119884055D;
        private const double dConst = 111.31989221900153D;

        /// <summary>
        /// Applies the spherical law of cosines to the co-latitudes (90 - latitude) to get the
        /// cosine of the central angle. It converts that angle to degrees and multiplies by dConst.
        /// Arguments are degrees, latitude before longitude. Example: (0, 0) and (0, 1) give
        /// cos(1°), an angle of 1 degree and about 111.32 km.
        /// </summary>
        public static double GetCoordDistance(double dPrevLat, double dPrevLong, double dCurrLat, double dCurrLong)
        {
            double dLat1 = 0.0D;

            double dLon1 = 0.0D, dLat2 = 0.0D, dLon2 = 0.0D, dEntfx = 0.0D;

            dLat1 = dPrevLat;
            dLon1 = dPrevLong;
            dLat2 = dCurrLat;
            dLon2 = dCurrLong;

            //**** E N T F E R N U N G S B E R E C H N U N G

            dEntfx = System.Math.Cos(BOGENMASS(90.0D - dLat2)) * System.Math.Cos(BOGENMASS(90.0D - dLat1)) + System.Math.Sin(BOGENMASS(90.0D - dLat2)) * System.Math.Sin(BOGENMASS(90.0D - dLat1)) * System.Math.Cos(BOGENMASS(dLon1 - dLon2));

            // Rounding can push the cosine slightly outside [-1, 1], where Acos would return NaN.
            // Any such value is reported as a distance of 0.
            if ((dEntfx < -1.0D) || (dEntfx > 1.0D))
                return 0;

            // 111,31989 = Erdumfang 40075,16119884055 / 360
            dEntfx = dConst * GRAD(System.Math.Acos(dEntfx));

            return dEntfx;
        }

        /// <summary>
        /// Relative comparison: the allowed difference is epsilon times the larger magnitude.
        /// Example: 100 and 100.5 with epsilon 0.01 give a tolerance of 1.005, so they count as
        /// equal. Two zeros are equal. Zero against a non-zero value is equal only when epsilon is
        /// 1 or more.
        /// </summary>
        public static bool AboutEqual(double x, double y, double epsilon)
        {
            // This computes the "epsilon" used for this comparison.  double.Epsilon is 
            // for comparisons near zero.  To determine the epsilon to use for larger numbers,
            // we do the following:
            double epsilon2 = System.Math.Abs(System.Math.Max(System.Math.Abs(x), System.Math.Abs(y)) * epsilon);

            // If they're "close enough", return true
            return System.Math.Abs(x - y) <= epsilon2;
        }

        /// <summary>
        /// Berechnung: Sind 2 Doubles gleich?
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool AboutEqual(double x, double y)
        {
            // A relative tolerance of 1E-15 means the values must agree to roughly fifteen
            // significant digits.
            return AboutEqual(x, y, 1E-15);
        }
    }

    /// <summary>
    /// 
    /// Fehlerbehandlung
    /// </summary>
    public class CWkError
    {

        // Declares a static readonly field with the private Singleton instance.
        private static readonly Lazy<CWkError> lazyInstance =
            new Lazy<CWkError>(() => new CWkError());

        // Public property referencing the static readonly Singleton instance
        public static CWkError Instance
        {
            get
            {
                // Lazy<T> in its default mode creates the instance only once, even when it is
                // first read from several threads at the same time.
                return lazyInstance.Value;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        private CWkError()
        {
            ClearError();
        }

        public string LastErrorMessage { get; private set; }

        public DateTime LastErrorDateTime { get; private set; }

        /// <summary>
        /// Leert die letzte Fehlermeldung
        /// </summary>        
        public void ClearError()
        {
            LastErrorMessage = CWKLNG.NOWKT("");
            // DateTime.MinValue marks that no error has been set since the last clear.
            LastErrorDateTime = DateTime.MinValue;
        }

        /// <summary>
        /// Setzt die letzte Fehlermeldung
        /// </summary>
        /// <param name="errMsg"> Fehlermeldung </param>
        public void SetError(string errMsg)
        {
            // A null message is ignored and keeps the previous error and time. Any other value,
            // including an empty string, replaces both and stamps the local time.
            if (errMsg == null)
                return;
            LastErrorMessage = errMsg;
            LastErrorDateTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Eine nicht implementierte Methode wurde aufgerufen
    /// <br>
    /// History
    /// </br>
    /// <para>
    /// 15.06.12 eigene Klasse fuer [NotImplemented] code. Derzeitige Fehlersuche macht das schwierig ...
    /// </para>
    /// </summary>
    public class WkNotImplementedException : NotImplementedException
    {

        /// <summary>
        /// Adds no behavior to NotImplementedException. Being a separate type, it can be caught or
        /// searched for apart from the framework exception.
        /// </summary>
        public WkNotImplementedException() : base()
        {
        }

        public WkNotImplementedException(string sMsg) : base(sMsg)
        {
        }

        /// <summary>
        /// Exceptions von untergeordneter Ebene wie z.B. SQL-Exceptions
        /// </summary>
        /// <param name="innerException"></param>
        public WkNotImplementedException(string sMsg, Exception innerException) : base(sMsg, innerException)
        {
        }
    }

    /// <summary>
    /// Exception, die sich beim Erzeugen im Logfile protokolliert
    /// </summary>
    public class WkException : Exception
    {

        /// <summary>
        /// Every constructor writes to the error log and flushes it when the object is created,
        /// whether or not the exception is later thrown or caught. Nothing is logged when Logger is
        /// null. This one logs Environment.StackTrace because an exception that has not been thrown
        /// has no stack trace of its own.
        /// </summary>
        public WkException()
        {
            if (WkEnvironment.Instance.Logger != null)
            {
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("WkException(): ") + Environment.StackTrace, new string[] { });
                WkEnvironment.Instance.Logger.Flush();
            }
        }

        public WkException(string sMsg) : base(sMsg)
        {
            if (WkEnvironment.Instance.Logger != null)
            {
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("WkException(msg): ") + sMsg, new string[] { });
                WkEnvironment.Instance.Logger.Flush();
            }
        }

        /// <summary>
        /// Exceptions von untergeordneter Ebene wie z.B. SQL-Exceptions
        /// </summary>
        /// <param name="innerException"></param>
        public WkException(string sMsg, Exception innerException) : base(sMsg, innerException)
        {
            if (WkEnvironment.Instance.Logger != null)
            {
                // The inner exception is logged in full through ToString, after the message and
                // CWKLNG.CR.
                WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("WkException(msg,inex): ") + sMsg + CWKLNG.CR + innerException.ToString(), new string[] { });
                WkEnvironment.Instance.Logger.Flush();
            }
        }
    }

    public class WkObjectEventArgs : EventArgs
    {
        public object Value { get; set; }

        public WkObjectEventArgs(object obj)
        {
            Value = obj;
        }
    }
    public class WkObjectArrEventArgs : EventArgs
    {
        public object[] Value { get; set; }

        public WkObjectArrEventArgs(object[] obj)
        {
            Value = obj;
        }
    }

    public class WkIntEventArgs : EventArgs
    {
        /// <summary>
        /// StartUpdate uses this type to pass the downloaded part count, or a negative code, to its
        /// callback.
        /// </summary>
        public int Value { get; set; }

        public WkIntEventArgs(int n)
        {
            Value = n;
        }
    }
    public class WkGrantedEventArgs : EventArgs
    {
        /// <summary>
        /// Granted has a private setter, so callers cannot change the shared IsGranted and
        /// NotGranted instances.
        /// </summary>
        public bool Granted { get; private set; }

        public WkGrantedEventArgs(bool n)
        {
            Granted = n;
        }

        public static readonly WkGrantedEventArgs IsGranted = new WkGrantedEventArgs(true);
        public static readonly WkGrantedEventArgs NotGranted = new WkGrantedEventArgs(false);
    }

    public class WkOkCancelEventArgs : EventArgs
    {
        public int Value { get; set; }

        /// <summary>
        /// Ok uses OK, which is declared below. This works because const values are fixed at
        /// compile time, so Ok.Value is 0 regardless of field order. Ok and Cancel are single
        /// shared instances, and Value has a public setter, so an assignment through either one is
        /// seen by every holder.
        /// </summary>
        public static readonly WkOkCancelEventArgs Ok = new WkOkCancelEventArgs(OK);
        public const int OK = 0;

        public static readonly WkOkCancelEventArgs Cancel = new WkOkCancelEventArgs(CANCEL);
        public const int CANCEL = 1;

        public WkOkCancelEventArgs(int n)
        {
            Value = n;
        }
    }

    public class WkStringArrEventArgs : EventArgs
    {
        public string[] StrArray { get; set; }

        /// <summary>
        /// Leaves StrArray null until a caller assigns it.
        /// </summary>
        public WkStringArrEventArgs() { }

        public WkStringArrEventArgs(string str)
        {
            StrArray = new string[] { str };
        }

        public WkStringArrEventArgs(string str1, string str2)
        {
            StrArray = new string[] { str1, str2 };
        }

    }
}
