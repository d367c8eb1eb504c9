/*
 * Reads the dirinfo.txt description file, looking first among the app's assets and then in the
 * application directory, and computes the ignition-off time from INI settings. GetBrandingInfo and
 * DirInfoExists return the '*' command lines of the file, tagged with where they were found.
 * EvalDirInfo walks the file section by section and collects the name-to-size entries of the "dir"
 * section into a Hashtable. GetIgnitionAusZeitMS chooses the short or long off time depending on
 * whether today appears in a configured list of days.
 */
using System;
using JalreRio;

namespace BusinessLogik {
    public class PrabordTools {
        // Name der Datei mit den Fahrzeugnamen in der Firmware der PraBo132
        public static readonly String m_DirInfoFilename = CWKLNG.NOWKT("dirinfo.txt");

        /**
         * Existenzprüfung der Datei 'dirinfo.txt' im Asset bzw. auf der SD-Karte.
         */
        public static bool DirInfoExists() {
            // Prüfung auf einer ev. vorhandenen Datei auf der SD-Karte
            if ( WkFileUtils.Exists( WkEnvironment.Instance.GetApplicationDir() + m_DirInfoFilename))
                return true;

            // Prüfung auf Datei im Asset
            String lsConfigString = GetBrandingInfo();
            // Reached only when no file exists in the application directory, so the result depends
            // on the asset alone.
            if ( String.IsNullOrEmpty(lsConfigString) )
                return false;
            return true;
        }

        /// <summary>
        /// The asset takes priority over a file in the application directory. The result is
        /// prefixed with "Asset" or "App" and a line break, or is empty if neither source exists.
        /// The "App" prefix is added even if the file contains no '*' lines.
        /// </summary>
        public static string GetBrandingInfo() {
            // ZUERST testen ob es die dirinfo.txt im Asset gibt!

            string strRet = GetBrandingInfoFromAsset();
            if (!string.IsNullOrEmpty(strRet))
                return "Asset" + CWKLNG.CRLF + strRet;

            // Prüfung auf einer ev. vorhandenen Dirinfo auf der SD-Karte
            if (!WkFileUtils.Exists(WkEnvironment.Instance.GetApplicationDir() + m_DirInfoFilename))
                return string.Empty;

            // An exception while opening or reading the file is not caught here, unlike in the
            // asset path.
            using (System.IO.StreamReader oReadStream = new System.IO.StreamReader(WkEnvironment.Instance.GetApplicationDir() + m_DirInfoFilename)) {
                return "App" + CWKLNG.CRLF + GetBrandingInfoFromStream(oReadStream);
            }
        }

        /// <summary>
        /// Returns null if the asset is missing or if opening or reading it throws, so callers only
        /// need to check for null or empty.
        /// </summary>
        public static string GetBrandingInfoFromAsset() {
            try {
                using (System.IO.Stream oStream = MobileMain.GetOsAdapter().GetAssetStream(m_DirInfoFilename)) {
                    if (oStream == null)
                        return null;
                    using (System.IO.StreamReader stream = new System.IO.StreamReader(oStream)) {
                        return GetBrandingInfoFromStream(stream);
                    }
                }
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Keeps only lines that start with '*' and contain a space, and adds the trimmed text
        /// after the command word plus a line break for each. For example "*time 12:00" gives
        /// "12:00". It returns an empty string if no line qualifies.
        /// </summary>
        private static string GetBrandingInfoFromStream(System.IO.StreamReader stream) {
            if (stream == null)
                return null;
            string data;
            string strRet = string.Empty;

            while ((data = stream.ReadLine()) != null) {
                data = data.TrimEnd();
                if (!(data.Length > 0 && data[0] == '*'))
                    continue;
                int idx = data.IndexOf(' ');
                if (idx < 0)
                    continue;
                strRet = strRet + (StringUtils.Substring(data, idx)?.Trim() ?? string.Empty) + CWKLNG.CRLF;
            }
            return strRet;
        }

        // dir-Befehl ohne Filter im Inhalt einer Datei 'dirinfo.txt'
        public static System.Collections.Hashtable GetAssetDirList( System.IO.Stream stream ) {
            if (stream == null)
                return null;

            using ( System.IO.StreamReader sr = new System.IO.StreamReader( stream ) ) {

                String lsCmd = CWKLNG.NOWKT("dir");
                String lsFilter = null;

                return EvalDirInfo(sr, lsCmd, lsFilter);
            }
        }

        /// <summary>
        /// Each "*word" line starts a section named after the word. Reading stops at "*end" only
        /// when the current section equals cmd. Within the "dir" section, each file line adds its
        /// last word as the key and the word before it, converted with WkUtil.ToInt, as the value;
        /// e.g. "-rw 1234 FOO.TXT" adds FOO.TXT -&gt; 1234. Hashtable.Add throws ArgumentException
        /// if a name appears twice.
        /// </summary>
        public static System.Collections.Hashtable EvalDirInfo(System.IO.StreamReader sr, string cmd, string filter) {

            if (sr == null)
                return null;

            if (string.IsNullOrEmpty(cmd))
                return null;

            System.Collections.Hashtable oHtFromInfoFile = new System.Collections.Hashtable();
            string cmd1 = string.Empty;
            string strData;
            string strDummy;
            String lsEnd = CWKLNG.NOWKT("*end");

            while ((strData = sr.ReadLine()) != null) {
                strData = strData.TrimEnd();
                if (string.IsNullOrEmpty(strData))
                    continue;

                if (cmd.Equals(cmd1) && lsEnd.Equals(strData))
                    break;
                if (strData.StartsWith(CWKLNG.NOWKT("*"))) {
                    int iIdx = strData.IndexOf( ' ' );
                    // For "*dir extra", the space is at index 4 and the substring from 1 with
                    // length 3 gives "dir".
                    if ( iIdx < 0)
                        cmd1 = strData.Substring(1);
                    else
                        cmd1 = StringUtils.Substring( strData, 1, iIdx - 1);

                    if (cmd1 == CWKLNG.NOWKT("time") || cmd1 == CWKLNG.NOWKT("user"))
                        continue;

                    // Switching into the dir section uppercases the filter, which is then compared
                    // with the uppercased file name.
                    if (cmd1 == CWKLNG.NOWKT("dir")) {
                        if (filter == null)
                            continue;
                        filter = filter.ToUpper();
                        continue;
                    }
                } else if (cmd1.Length == 0)
                    continue;

                // Indented lines and lines containing <DIR> are skipped, so subdirectory entries
                // are never added.
                if ( cmd1 == CWKLNG.NOWKT("dir") && strData[0] > ' ' && ! strData.ToUpper().Contains(  CWKLNG.NOWKT("<DIR>") ) ) {
                    int iIdx = strData.LastIndexOf( ' ' );
                    strDummy = StringUtils.Substring( strData, iIdx ).Trim();

                    if (string.IsNullOrEmpty(filter) || strDummy.ToUpper().EndsWith(filter)) {
                        strData = StringUtils.Substring( strData, 0, iIdx ).Trim();
                        iIdx = strData.LastIndexOf( ' ' );
                        strData = StringUtils.Substring( strData, iIdx ).Trim();
                        oHtFromInfoFile.Add( strDummy, WkUtil.ToInt(strData) );
                    }
                }
            }
            return oHtFromInfoFile;
        }

        /// <summary>
        /// Today's weekday is looked up in the comma-separated Ignition/TageKurz list, where SO=1
        /// through SA=7, which assumes GetDayOfWeek counts Sunday as 1. A match selects AusZeitKurz
        /// (default 300), otherwise AusZeitLang (default 900) is used. An unknown abbreviation maps
        /// to 0 and never matches.
        /// </summary>
        public static long GetIgnitionAusZeitMS() {
            long iAusTime = 0;

            int iDay = COleDateTime.Current().GetDayOfWeek();

            String lsTageKurz = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("TageKurz"), "");
            CStringArray strArray = new CStringArray();
            TourenUtils.DatenAufbereiten(lsTageKurz, strArray, 7, ',');

            bool bKurz = false;
            for (int i = 0; i < strArray.GetSize(); i++) {
                int iWert = 0;
                string s = strArray.GetAt(i).ToUpper();
                if (s == CWKLNG.NOWKT("SO"))
                    iWert = 1;
                if (s == CWKLNG.NOWKT("MO"))
                    iWert = 2;
                if (s == CWKLNG.NOWKT("DI"))
                    iWert = 3;
                if (s == CWKLNG.NOWKT("MI"))
                    iWert = 4;
                if (s == CWKLNG.NOWKT("DO"))
                    iWert = 5;
                if (s == CWKLNG.NOWKT("FR"))
                    iWert = 6;
                if (s == CWKLNG.NOWKT("SA"))
                    iWert = 7;
                if (iWert == iDay) {
                    bKurz = true;
                    break;
                }
            }
            if (bKurz)
                iAusTime = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("AusZeitKurz"), 300);
            else
                iAusTime = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Ignition"), CWKLNG.NOWKT("AusZeitLang"), 900);
            // Multiplies by 60 000, so the default 300 becomes 18 000 000; the value is stored in
            // a long.
            iAusTime *= 1000 * 60;
            return iAusTime;
        }
    }
}
