#define TRACE
using System;
using System.Diagnostics;
using System.IO;

namespace JalreRio
{/// <summary>
    /// Description of Logger.
    /// </summary>
    public class WkLogger
    {
        // Loglevels:
        public const int MIN = 0;  // prints always
        public const int INFO = 1;
        public const int VERBOSE = 2;
        public const int DEBUG = 3;
        public const int TRACE = 4; // must be switched
        /// <summary>
        /// Threshold compared against the level constants: log needs at least INFO and debug needs
        /// at least DEBUG, so the default INFO turns debug output off and MIN turns log off too.
        /// </summary>
        public int DebugLevel = INFO;
        /// <summary>
        /// Rotation limit for WkLoggerStd, measured against BytesWritten; 5000 * 1024 gives
        /// 5,120,000.
        /// </summary>
        public static readonly int MaxfilesizeInKB = 5000;

        protected bool m_IncludePIDinLogfile = true;
        public int BytesWritten
        {
            get;
            protected set;
        }
        protected static bool m_CanAccessStackFrame = true;
        public string FileName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Runs the virtual log during finalization, so the subclass's own log is called; for the
        /// base class it does nothing.
        /// </summary>
        ~WkLogger()
        {
            log("", CWKLNG.NOWKT("DISPOSITNG WkLogger"));
        }

        /// <summary>
        /// The rotation setters do nothing here and are not overridden by the subclasses shown, so
        /// WkLoggerStd rotates only on its fixed size limit.
        /// </summary>
        public virtual void SetLogrotate(int MaxFileSize, int MaxFilenum)
        {
            return;
        }
        public virtual void SetLogrotateDaily()
        {
            return;
        }

        /// <summary>
        /// Every base method returns true without output, so a WkLogger instance can stand in
        /// wherever a logger is needed and stay silent.
        /// </summary>
        public virtual bool log(string s, params String[] values)
        {
            return true;
        }

        public virtual bool debug(string s, params String[] values)
        {
            return true;
        }

        public virtual bool fatal(string s, params String[] values)
        {
            return true;
        }

        public virtual bool warn(string s, params String[] values)
        {
            return true;
        }

        public virtual bool error(string s, params String[] values)
        {
            return true;
        }

        public virtual bool Assert(string s, params String[] values)
        {
            return true;
        }

        public virtual bool TODO(string s, params String[] values)
        {
            return true;
        }
        public virtual void write(string s)
        {
            return;
        }


        /// <summary>
        /// flush and close stream
        /// </summary>
        public virtual void Close()
        {
            return;
        }
        public virtual void Flush()
        {
            return;
        }

    }

    public class WkLoggerConsole : WkLogger
    {
        ~WkLoggerConsole()
        {
            log("", CWKLNG.NOWKT("DISPOSITNG WkLoggerConsole"));
        }

        public override bool log(string s, params String[] values)
        {
            // The values are never substituted here; the console variant prints the message text
            // unchanged.
            if (DebugLevel < INFO)
            {
                return false;
            }
            Console.WriteLine(CWKLNG.COLON + s);
            return true;
        }
        public override bool debug(string s, params String[] values)
        {
            if (DebugLevel < DEBUG)
            {
                return false;
            }
            Console.WriteLine(CWKLNG.NOWKT("D:") + s);
            return true;
        }
        /// <summary>
        /// These entry kinds have no level check and print whatever DebugLevel is.
        /// </summary>
        public override bool fatal(string s, params String[] values)
        {
            Console.WriteLine(CWKLNG.COLON + s);
            return true;
        }
        public override bool warn(string s, params String[] values)
        {
            Console.WriteLine(CWKLNG.COLON + s);
            return true;
        }
        public override bool error(string s, params String[] values)
        {
            Console.WriteLine(CWKLNG.COLON + s);
            return true;
        }
        public override bool Assert(string s, params String[] values)
        {
            Console.WriteLine(CWKLNG.COLON + s);
            return true;
        }
        public override bool TODO(string s, params String[] values)
        {
            Console.WriteLine(CWKLNG.COLON + s);
            return true;
        }
    }

    public sealed class WkLoggerStd : WkLogger, IWkDisposable
    {
        private TextOutputStreamWriter m_LogFile = null;
        private string m_LogDirectory;
        private string m_ModuleName;
        /// <summary>
        /// Static lock shared by every WkLoggerStd instance, so entries from different loggers
        /// never interleave and rotation can't run during another write.
        /// </summary>
        private static object semaphore = new object();

        public bool InstanceIsInvalid { get; private set; }
        public WkLoggerStd(StreamWriter fileStream)
        {
            FileName = CWKLNG.NOWKT("StreamWriter");
            m_LogFile = new TextOutputStreamWriter(fileStream);
        }

        public WkLoggerStd(FileStream fileStream)
        {
            FileName = fileStream.Name;
            m_LogFile = new TextOutputStreamWriter(fileStream);
        }

        /// <summary>
        /// Opens a new file in logdir, in append mode, named from the module name and the current
        /// time to the second. logdir is joined without a separator, so it needs its own trailing
        /// one.
        /// </summary>
        public WkLoggerStd(string logdir, string mobileMain)
        {
            m_LogDirectory = logdir;
            m_ModuleName = mobileMain;
            FileName = MakeLogFileName();
            FileStream fileStream = new FileStream(FileName, FileMode.Append);

            m_LogFile = new TextOutputStreamWriter(fileStream);
            m_LogFile.Write(CWKLNG.NOWKT("New File ") + DateTime.Now.ToString() + CWKLNG.CRLF);
            m_LogFile.Flush();
        }

        private string MakeLogFileName()
        {
            DateTime currentDate = DateTime.Now;
            // The name has one-second resolution, so two files made in the same second share a
            // name and append to the same file.
            return m_LogDirectory + CWKLNG.NOWKT("log_") + m_ModuleName + CWKLNG.NOWKT("_") + currentDate.ToString(CWKLNG.NOWKT("yyyyMMddHHmmss")) + CWKLNG.NOWKT(".txt");
        }

        private void WriteToLogfile(string s, object[] values)
        {
            lock (semaphore)
            {

            // if no logfile exists
                if (m_LogFile == null)
                {
                    return;
                }
                try
                {
                    lock (m_LogFile)
                    {
                        string fullEntry;
                        // Each entry starts with the date-time, the process's total CPU time and
                        // its private memory divided by 1000, separated by the blank, before the
                        // message text.
                        fullEntry = WkUtil.GetDateTime() + CWKLNG.BL + Process.GetCurrentProcess().TotalProcessorTime.ToString() + CWKLNG.BL + (Process.GetCurrentProcess().PrivateMemorySize64 / 1000).ToString() + CWKLNG.BL;

                        // Format placeholders are expanded only when values were passed. A message
                        // that doesn't match its values throws FormatException, and the raw text
                        // is logged instead so the entry isn't lost.
                        if ((values == null) || (values.Length == 0) || (string.IsNullOrEmpty(s)))
                        {
                            fullEntry += s;
                        }
                        else
                        {
                            try
                            {
                                fullEntry += string.Format(s, values);
                            }
                            catch (FormatException)
                            {
                                fullEntry += s;
                            }
                        }

                        m_LogFile.Write(fullEntry);
                        m_LogFile.Write(CWKLNG.CRLF);
                        // Counts characters, not encoded bytes, plus 2 for the line end; the
                        // counter also carries over from earlier files until a rotation resets it.
                        BytesWritten += fullEntry.Length + 2;
                        m_LogFile.Flush();
                    }
                    // The cheap 20000 check comes first; rotation itself happens only past
                    // 5,120,000. Then the old file is closed, a new timestamped file is opened and
                    // the counter returns to 0.
                    if (BytesWritten > 20000)
                    {
                        if ((MaxfilesizeInKB * 1024) < BytesWritten)
                        {

                            m_LogFile.Write(CWKLNG.NOWKT("************* Do Logrotate now .... \r\n"));
                            m_LogFile.Close();
                            string newFileName = MakeLogFileName();
                            FileStream fs = new FileStream(newFileName, FileMode.Append);

                            m_LogFile = new TextOutputStreamWriter(fs);
                            m_LogFile.Write(CWKLNG.NOWKT("Logrotate done ... ") + DateTime.Now.ToString() + CWKLNG.CRLF);
                            m_LogFile.Flush();
                            WkEnvironment.StaticRescanFile(newFileName);
                            BytesWritten = 0;
                        }
                    }
                }
                catch
                {
                }
            }
        }
        public override bool log(string s, params string[] values)
        {
            if (DebugLevel < WkLoggerStd.INFO)
            {
                return false;
            }
            // The tag holds the numeric level, so an INFO line is marked with 1 and a debug line
            // with 3.
            string message = CWKLNG.SHARP + WkLoggerStd.INFO + CWKLNG.NOWKT("# ") + s;
            object[] o1 = values;
            WriteToLogfile(message, o1);
            return true;
        }
        public override void Flush()
        {
            if (m_LogFile == null)
            {
                return;
            }
            lock (semaphore)
            {
                m_LogFile.Flush();
                WkEnvironment.StaticRescanFile(m_LogFile.FileName);
            }
        }
        public override bool debug(string s, params string[] values)
        {
            if (DebugLevel < WkLoggerStd.DEBUG)
            {
                return false;
            }
            string message = CWKLNG.SHARP + WkLoggerStd.DEBUG + CWKLNG.NOWKT("# ") + s;
            object[] o1 = values;
            WriteToLogfile(message, o1);
            // Debug entries are flushed and rescanned one more time after being written, a step
            // the other entry kinds skip.
            Flush();
            return true;
        }

        public override bool fatal(string s, params string[] values)
        {
            string message = CWKLNG.NOWKT("#F# ") + s;
            object[] o1 = values;
            WriteToLogfile(message, o1);
            return true;
        }

        public override bool warn(string s, params string[] values)
        {
            string message = CWKLNG.NOWKT("#W# ") + s;
            object[] o1 = values;
            WriteToLogfile(message, o1);
            return true;
        }

        public override bool error(string s, params string[] values)
        {
            string message = CWKLNG.NOWKT("#E# ") + s;
            object[] o1 = values;
            WriteToLogfile(message, o1);
            return true;
        }
        public override bool Assert(string s, params string[] values)
        {
            string message = CWKLNG.NOWKT("#A# ") + s;
            object[] o1 = values;
            WriteToLogfile(message, o1);
            return true;
        }
        public override bool TODO(string s, params string[] values)
        {
            string message = CWKLNG.NOWKT("TODO ") + s;
            object[] o1 = values;
            WriteToLogfile(message, o1);
            return true;
        }


        public override void Close()
        {
            if (m_LogFile == null)
            {
                return;
            }
            // The file name is read before closing, and the field is cleared afterwards, so later
            // writes hit the null check and return without output.
            string FileName = m_LogFile.FileName;
            lock (semaphore)
            {
                m_LogFile.Close();
                WkEnvironment.StaticRescanFile(FileName);
                m_LogFile = null;
            }
        }

        /// <summary>
        /// Marks the instance invalid and closes the file without taking the shared lock.
        /// Suppressing finalization keeps the inherited finalizer from calling log on a disposed
        /// logger.
        /// </summary>
        public void Dispose()
        {
            InstanceIsInvalid = true;
            if (m_LogFile != null)
            {
                m_LogFile.Close();
            }
            m_LogFile = null;
            GC.SuppressFinalize(this);          // this call tells the garbage collector that the instance was finalized and the garbage collection only has to clean up its sub-instances, but not the instance itself.
        }
    }
}
