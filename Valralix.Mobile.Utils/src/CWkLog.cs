/*
 * Writes leveled log messages either to an external delegate or to a rotating pair of files named
 * after the executable. Every public entry point filters by level and passes to LogIntern, which
 * formats the message, counts size and rotates under a lock. Type initialization first runs
 * CCleaner, which removes stray .log files from the log folder, then fixes both file paths; CWkEnv
 * is initialized along the way for the executable name. Once ExternLogger is set, messages go only
 * to it and the files are left alone.
 */
using System;
using System.IO;
using System.Threading;

namespace Valralix.Mobile.Utils
{
    public class CWkLog
    {
        /// <summary>
        /// Keeps only files ending in .0.log or .1.log, the naming of the rotating pair, and
        /// deletes any other *.log in the folder. It runs while m_sLogFileActual is still null, so
        /// asserts raised here write nothing.
        /// </summary>
        private class CCleaner
        {
            public CCleaner()
            {
                try
                {
                    string[] files = Directory.GetFiles(LogDir, "*.log");
                    foreach (string sFile in files)
                    {
                        string sLogFile = Path.Combine(LogDir, sFile).ToLower();
                        if (!sLogFile.EndsWith(".0.log") && !sLogFile.EndsWith(".1.log"))
                        {
                            CWkEnv.FileTryDelete(sLogFile);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Assert("Alte log-Datei konnte nicht gelöscht werden.", ex);
                }
            }
        }

        /// <summary>
        /// Order matters: a message is written when its level is at most the configured Level. With
        /// the default Assert, Error, Warning and Assert pass while Info and Trace are dropped;
        /// Level None lets only ELevel.None messages through.
        /// </summary>
        public enum ELevel
        {
            None,
            Error,
            Warning,
            Assert,
            Info,
            Trace
        }

        public delegate void FnLogger(ELevel eLevel, string sMsg);

        /// <summary>
        /// When set, every message that passes the level check goes here and no file is written.
        /// </summary>
        public static FnLogger ExternLogger = null;

        private static ELevel s_eLevel = ELevel.Assert;

        private static long s_nMaxSize = 500000L;

        /// <summary>
        /// -1 means unknown; LogIntern then reads the size from the existing file once.
        /// </summary>
        private static long s_nCurrSize = -1L;

        /// <summary>
        /// Counts failed writes in a row; each successful write resets it.
        /// </summary>
        private static int s_nLoggingErrors = 0;

        private static string m_sLogFileActual = null;

        private static string m_sLogFilePrev = null;

        /// <summary>
        /// Field initializers run in order, so this runs before m_aLogsDir is set to null; the
        /// LogDir it resolved is therefore computed again in the static constructor.
        /// </summary>
        private static CCleaner s_aCleaner = new CCleaner();

        private static string m_aLogsDir = null;

        public static ELevel Level
        {
            get
            {
                return s_eLevel;
            }
            set
            {
                s_eLevel = value;
            }
        }

        /// <summary>
        /// Clamped to the range 50000 to 1000000, so 10 becomes 50000 and 2000000 becomes 1000000.
        /// </summary>
        public static long MaxSize
        {
            get
            {
                return s_nMaxSize;
            }
            set
            {
                s_nMaxSize = value;
                if (s_nMaxSize < 50000L)
                {
                    s_nMaxSize = 50000L;
                }
                else if (s_nMaxSize > 1000000L)
                {
                    s_nMaxSize = 1000000L;
                }
            }
        }

        public static string GetLog(Exception ex)
        {
            return GetLog(ex, bIncludeTrace: true);
        }

        /// <summary>
        /// Walks the InnerException chain and numbers each level from [0] for the outermost. The
        /// stack trace is added only when requested and present; an exception that was never thrown
        /// has none.
        /// </summary>
        public static string GetLog(Exception ex, bool bIncludeTrace)
        {
            string text = "";
            Exception exInner = ex;
            int nLevel = 0;
            while (exInner != null)
            {
                if (text != "")
                {
                    text += "\r\n";
                }
                string message = exInner.Message;
                if (bIncludeTrace && exInner.StackTrace != null)
                {
                    text += $"[{nLevel.ToString()}] {exInner.GetType().ToString()}: {message}\r\nStackTrace:\r\n{exInner.StackTrace}\r\n";
                }
                else
                {
                    text += $"[{nLevel.ToString()}] {exInner.GetType().ToString()}: {message}\r\n";
                }
                exInner = exInner.InnerException;
                nLevel++;
            }
            return text;
        }

        private static void LogIntern(ELevel eLevel, string sMsg)
        {
            try
            {
                if (sMsg == null || eLevel > s_eLevel)
                {
                    return;
                }
                // File output needs both no ExternLogger and known file paths, which stay null
                // during type initialization.
                if (ExternLogger == null && m_sLogFileActual != null)
                {
                    sMsg = sMsg.Replace("\r\n", "\n");
                    string[] arrLines = sMsg.Split(new char[1] { '\n' });
                    if (arrLines != null && arrLines.Length != 0)
                    {
                        // The path string instance serves as the lock and is shared with the catch
                        // block, so both counters change under one lock.
                        string sLock = m_sLogFileActual;
                        bool lockTaken = false;
                        try
                        {
                            Monitor.Enter(sLock, ref lockTaken);
                            // After four failures in a row every later call returns here without
                            // writing, and nothing else resets the count, so file logging stays
                            // off for the rest of the process.
                            if (s_nLoggingErrors > 3)
                            {
                                return;
                            }
                            if (s_nCurrSize < 0)
                            {
                                FileInfo fileInfo = new FileInfo(m_sLogFileActual);
                                s_nCurrSize = fileInfo.Exists ? fileInfo.Length : 0;
                            }
                            // Size is tracked in message characters after line-break folding; the
                            // prefix, tabs and line ends are not counted. Rotation starts when the
                            // current file would pass half of MaxSize, so the pair holds roughly
                            // MaxSize: with the default 500000, the current file rolls over past
                            // 250000 counted characters.
                            long nNewSize = s_nCurrSize + sMsg.Length;
                            if (nNewSize > s_nMaxSize / 2)
                            {
                                // The previous file is discarded and the current one takes its
                                // place; the message that triggered the rotation starts the new
                                // count.
                                if (File.Exists(m_sLogFilePrev))
                                {
                                    File.Delete(m_sLogFilePrev);
                                }
                                File.Move(m_sLogFileActual, m_sLogFilePrev);
                                s_nCurrSize = sMsg.Length;
                            }
                            else
                            {
                                s_nCurrSize = nNewSize;
                            }
                            using (StreamWriter streamWriter = new StreamWriter(m_sLogFileActual, append: true))
                            {
                                // Each entry is the timestamp and level, then every message line
                                // tab-indented on its own line, then a blank line. A multi-line
                                // message with a non-blank first line starts on the line after the
                                // prefix, and a one-line message follows the prefix directly. So
                                // "a\nb" at Info gives the prefix ending in "Info: ", then "\ta",
                                // "\tb" and an empty line.
                                string sPrefix = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + eLevel.ToString() + ": ";
                                streamWriter.Write(sPrefix);
                                if (arrLines.Length > 1 && arrLines[0].Trim() != "")
                                {
                                    streamWriter.WriteLine("");
                                }
                                for (int i = 0; i < arrLines.Length; i++)
                                {
                                    streamWriter.Write('\t');
                                    streamWriter.WriteLine(arrLines[i]);
                                }
                                streamWriter.WriteLine();
                            }
                            s_nLoggingErrors = 0;
                        }
                        finally
                        {
                            if (lockTaken)
                            {
                                Monitor.Exit(sLock);
                            }
                        }
                    }
                }
                else if (ExternLogger != null)
                {
                    // Receives the message with its original line breaks.
                    ExternLogger(eLevel, sMsg);
                }
            }
            catch
            {
                // Any failure, including one thrown by ExternLogger, is swallowed and only
                // counted.
                string sLock = m_sLogFileActual;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(sLock, ref lockTaken);
                    s_nLoggingErrors++;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(sLock);
                    }
                }
            }
        }

        public static bool IsEnabledFor(ELevel eLevel)
        {
            return eLevel <= s_eLevel;
        }

        public static void Error(Exception ex)
        {
            if (IsEnabledFor(ELevel.Error))
            {
                LogIntern(ELevel.Error, GetLog(ex));
            }
        }

        public static void Assert(string sReason, Exception ex)
        {
            if (IsEnabledFor(ELevel.Assert))
            {
                LogIntern(ELevel.Assert, "Reason: " + sReason + "\r\n" + GetLog(ex));
            }
        }

        public static void Log(ELevel eLevel, string sMsg)
        {
            if (IsEnabledFor(eLevel))
            {
                LogIntern(eLevel, sMsg);
            }
        }

        public static void Error(string sMsg)
        {
            if (IsEnabledFor(ELevel.Error))
            {
                LogIntern(ELevel.Error, sMsg);
            }
        }

        public static void Assert(string sReason)
        {
            if (IsEnabledFor(ELevel.Assert))
            {
                LogIntern(ELevel.Assert, "Reason: " + sReason);
            }
        }

        public static void Info(string sMsg)
        {
            if (IsEnabledFor(ELevel.Info))
            {
                LogIntern(ELevel.Info, sMsg);
            }
        }

        public static void Trace(string sMsg)
        {
            if (IsEnabledFor(ELevel.Trace))
            {
                LogIntern(ELevel.Trace, sMsg);
            }
        }

        private static void SetLogDir(string sLogDir)
        {
            try
            {
                // Trims spaces and trailing separators and creates the folder. Any failure is
                // swallowed, keeping the previous folder, or an empty string when none was set,
                // which makes the log paths relative to the current directory.
                sLogDir = sLogDir.Trim().TrimEnd('\\').TrimEnd('/');
                if (!Directory.Exists(sLogDir))
                {
                    Directory.CreateDirectory(sLogDir);
                }
                m_aLogsDir = sLogDir;
            }
            catch
            {
            }
            if (m_aLogsDir == null)
            {
                m_aLogsDir = "";
            }
        }

        /// <summary>
        /// Defaults to a Logs folder under the user's documents folder. Setting it later does not
        /// move the log files, whose paths are fixed by the static constructor.
        /// </summary>
        public static string LogDir
        {
            get
            {
                if (m_aLogsDir == null)
                {
                    string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    SetLogDir(Path.Combine(folderPath, "Logs"));
                }
                return m_aLogsDir;
            }
            set
            {
                SetLogDir(value);
            }
        }

        /// <summary>
        /// Both file names come from the executable name: for "App.exe" they are "App.0.log" for
        /// the current file and "App.1.log" for the previous one.
        /// </summary>
        static CWkLog()
        {
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(CWkEnv.ExecFileName);
            m_sLogFileActual = Path.Combine(LogDir, fileNameWithoutExtension + ".0.log");
            m_sLogFilePrev = Path.Combine(LogDir, fileNameWithoutExtension + ".1.log");
        }
    }
}
