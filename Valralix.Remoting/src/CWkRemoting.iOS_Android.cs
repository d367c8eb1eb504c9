using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.IO;
using Valralix.Mobile.Utils;

namespace Valralix.Remoting
{
    #region Exceptions
    /// <summary>
    /// Generische Ausnahme für die gesamte CWkRemoting.
    /// </summary>
    public class CWkRemoteException : Exception
    {
        /// <summary>
        /// Base type for every error raised by this remoting layer, so callers can catch one type
        /// for all remote failures.
        /// </summary>
        public CWkRemoteException() { }
        public CWkRemoteException(String sMsg) : base(sMsg) { }
        public CWkRemoteException(String sMsg, Exception innerException) : base(sMsg, innerException) { }
    }
    /// <summary>
    /// Besteht deine CWkRemoteWkExc;
    /// </summary>
    public class CWkRemoteServerException : CWkRemoteException
    {
        public String RemoteException { get; private set; }
        public String RemoteMessage { get; private set; }
        /// <summary>
        /// The message combines the fault code and the fault text, and both parts are also kept
        /// separately for callers that branch on them.
        /// </summary>
        public CWkRemoteServerException(String sRemoteException, String sRemoteMessage)
            : base(String.Format("Remote Server Exception [{0}]:\r\n{1}", sRemoteException, sRemoteMessage))
        { 
            RemoteException = sRemoteException;
            RemoteMessage = sRemoteMessage;
        }
    }
    public class CWkRemoteWkErrException : CWkRemoteServerException
    {
        public int WkErrCode { get; private set; }
        /// <summary>
        /// WkErrCode holds the negative code parsed from the server fault text. GetRemoteException
        /// maps known codes such as -15000 to subclasses.
        /// </summary>
        public CWkRemoteWkErrException(String sRemoteException, String sRemoteMessage, int nWkErrCode)
            : base(sRemoteException, sRemoteMessage)
        { 
            WkErrCode = nWkErrCode;
        }
    }

    /// <summary>
    /// Wird erzeugt wenn und beim dem Anmeldevorgang die Fehlermeldung mit dem Code "InvalidSessionId" erhalten wird.
    /// </summary>
    public class CWkRemoteInvalidSessionIdException : CWkRemoteWkErrException
    {
        public CWkRemoteInvalidSessionIdException(String sRemoteException, String sRemoteMessage, int nWkErrCode)
            : base(sRemoteException, sRemoteMessage, nWkErrCode)
        {
        }
    }
    /// <summary>
    /// Wird erzeugt wenn und beim dem Erstellen des Objektes die Fehlermeldung mit dem Code "AnotherClientLoggedOn" erhalten wird.
    /// </summary>
    public class CWkRemoteAnotherClientLoggedOnException : CWkRemoteWkErrException
    {
        public CWkRemoteAnotherClientLoggedOnException(String sRemoteException, String sRemoteMessage, int nWkErrCode)
            : base(sRemoteException, sRemoteMessage, nWkErrCode)
        {
        }
    }
    /// <summary>
    /// Wird erzeugt wenn beim dem Anmeldevorgang die Versionsüberprüfung nicht bestanden wurde (wenn die Clientversion vom Serverseitigem Datenbankschema nicht unterstützt wird).
    /// </summary>
    public class CWkRemoteWrongVersionException : CWkRemoteWkErrException
    {
        /// <summary>
        /// Built locally with the fixed code -15004, because GetRemoteException drops the server
        /// text for this case.
        /// </summary>
        public CWkRemoteWrongVersionException()
            : base("CWkErr", "Die Clientversion stimmt nicht mit der Serverversion überein!", -15004)
        {
        }
    }
    /// <summary>
    /// Wird erzeugt wenn und beim dem Erstellen des Objektes die Fehlermeldung mit dem Code "InvalidLogonCreds" erhalten wird.
    /// </summary>
    public class CWkRemoteInvalidLogonCredsException : CWkRemoteWkErrException
    {
        public CWkRemoteInvalidLogonCredsException(String sRemoteException, String sRemoteMessage, int nWkErrCode)
            : base(sRemoteException, sRemoteMessage, nWkErrCode)
        {
        }
    }

    /// <summary>
    /// XML-Fehler bei der Analyse der Antwort des Servers.
    /// </summary>
    public class CWkNativeSoapXmlException : CWkRemoteException
    {
        public CWkNativeSoapXmlException(String sMsg) : base(sMsg) { }
    }
    /// <summary>
    /// WinSockets-Fehler;
    /// </summary>
    public class CWkNativeSoapWinSocketsException : CWkRemoteException
    {
        /// <summary>
        /// Holds the native socket error number passed in by whoever raises this exception.
        /// </summary>
        public int WinSocksErr { get; private set; }
        public CWkNativeSoapWinSocketsException(String sMsg, int nWinSocksErr) : base(sMsg)
        {
            WinSocksErr = nWinSocksErr;
        }
    }
    /// <summary>
    /// Sonstige Fehler (meist im Bereich von http).
    /// </summary>
    public class CWkNativeSoapSysException : CWkRemoteException
    {
        public CWkNativeSoapSysException() { }
        public CWkNativeSoapSysException(String sMsg) : base(sMsg) { }
    }

    /// <summary>
    /// WARNING-Exception: Vorgang kann nicht vollendet weil es auf die Benuterereingabe wartet (zum Beispiel wenn eine Messagebox geöffnet ist).
    /// </summary>
    public class CWkWaitOnUserActionException : CWkRemoteException
    {
        public CWkWaitOnUserActionException() : base("Warten auf die Aktion von Benutzer.") { }
    }
    /// <summary>
    /// WARNING-Exception: Der Vorgang wurde vom Benutzer gebrochen. Die Ortsetzung vom Vorgang ist nicht möglich.
    /// </summary>
    public class CWkCanceledByUserException : CWkRemoteException
    {
        public CWkCanceledByUserException() : base("Der Benutzer hat die Operation gebrochen.") { }
    }
    /// <summary>
    /// Fehler der Verbindung: Timeout
    /// </summary>
    public class CWkRemoteConnectionTimeoutException : CWkRemoteException
    {
        /// <summary>
        /// Reads innerException.Message while building the message, so innerException must not be
        /// null.
        /// </summary>
        public CWkRemoteConnectionTimeoutException(System.Exception innerException) : base("Die Verbindung mit dem Remoteserver kann nicht hergestellt werden: " + innerException.Message, innerException) { }
    }
    /// <summary>
    /// Fehler der Verbindung: Timeout
    /// </summary>
    public class CWkRemoteRequestTimeoutException : CWkRemoteException
    {
        /// <summary>
        /// Request.ThreadProc and CallSync treat this exception as retryable and do not treat it as
        /// a final error. Wrapping another failure in it makes that call be repeated.
        /// </summary>
        public CWkRemoteRequestTimeoutException(System.Exception innerException) : base("Währen des Zeitlimits für eine Anforderung wurde keine Antwort empfangen: " + innerException.Message, innerException) { }
    }
    #endregion
    /// <summary>
    /// Common functions for all CWkRemotingPortable implementations.
    /// </summary>
    public partial class CWkRemoting
    {
        //Timeout für Errorlogging.
        public static TimeSpan LogTime
        {
            get { return s_dtLogTime; }
            set { s_dtLogTime = value; }
        }
        static TimeSpan s_dtLogTime = new TimeSpan(0, 0, 5);

        //Timeout für Verbindung. Hierunter wird die Antwort des Servers verstanden.
        public static TimeSpan ConnectionTimeout
        {
            get { return s_dtConnectionTimeout; }
            set { s_dtConnectionTimeout = value; }
        }
        static TimeSpan s_dtConnectionTimeout = new TimeSpan(0, 0, 30);

        //Liste der HttpStati, bei denen die Files mit Anfragen und Antworten gespeichert werden.
        public static HashSet<int> LogHttpStatusList = new HashSet<int>();

        //Maximale Anzahl der Files mit Anfragen und Antworten für einen HttpStatus in einer Liste  LogHttpStatusList .
        public static int LogHttpStatusMaxFilesCount = 3;

        static object s_lockLog = new object();
        /// <summary>
        /// Starts one second in the past so that the first LogHttpRequest call does not spin in its
        /// wait loop.
        /// </summary>
        static DateTime s_dtLogLastWrite = DateTime.Now - new TimeSpan(0, 0, 1);

        /// <summary>
        /// Writes one request/response pair per call into the log directory and keeps at most
        /// LogHttpStatusMaxFilesCount files per HTTP status. Any failure is logged and swallowed,
        /// so logging never breaks the caller.
        /// </summary>
        public static void LogHttpRequest(int nHttpStatus, String sRequest, String sResponse)
        {
            lock (s_lockLog)
            {
                try
                {
                    while (DateTime.Now <= s_dtLogLastWrite) ;
                    s_dtLogLastWrite = DateTime.Now;

                    String sBaseFileName = CWKLNG.NOWKT("log_")+CWKLNG.NOWKT("HttpStatus")+nHttpStatus.ToString()+CWKLNG.NOWKT("_");
                    String sFilePaht = System.IO.Path.Combine(CWkLog.LogDir, sBaseFileName + s_dtLogLastWrite.ToString(CWKLNG.NOWKT("yyyyMMddHHmmss")) + CWKLNG.NOWKT(".txt"));

                    String[] asFoundFiles = Directory.GetFiles(CWkLog.LogDir, sBaseFileName + CWKLNG.NOWKT("*.txt"));
                    // Deletes enough old files that, after the new one is written, exactly
                    // LogHttpStatusMaxFilesCount remain. For example, with a max of 3 and 3 files
                    // found, i runs from 0 to 0, so one file is deleted, leaving 2 plus the new
                    // one.
                    if (asFoundFiles.Length >= LogHttpStatusMaxFilesCount)
                    {
                        // The timestamp yyyyMMddHHmmss sorts lexically in time order, so the
                        // oldest files come first.
                        Array.Sort(asFoundFiles);   //aufsteigende Sortierung nach der Erstellungszeit vom Namen.
                        for (int i = 0; i <= asFoundFiles.Length - LogHttpStatusMaxFilesCount; i++)
                            File.Delete(asFoundFiles[i]);
                    }

                    using (System.IO.Stream aLogFileStream = new System.IO.FileStream(sFilePaht, FileMode.Create))
                    using (System.IO.StreamWriter aLog = new System.IO.StreamWriter(aLogFileStream, Encoding.UTF8))
                    {
                        aLog.WriteLine(CWKLNG.NOWKT("---Request Begin---"));
                        aLog.Write(sRequest);
                        aLog.WriteLine();
                        aLog.WriteLine(CWKLNG.NOWKT("---Request End---"));

                        aLog.WriteLine(CWKLNG.NOWKT("---Response Begin---"));
                        aLog.Write(sResponse);
                        aLog.WriteLine();
                        aLog.WriteLine(CWKLNG.NOWKT("---Response End---"));
                    }
                }
                catch (Exception e)
                {
                    CWkLog.Error(e);
                }
            }
        }
        /// <summary>
        /// Zeit nach dem lezten Aufruf, wobei aber die Verbindung neu aufgebaut wird. Wird hier eine Teit >0 gesetzt, wird die Verbindung hier automatisch und regelmässig erneuert.
        /// </summary>
        public static TimeSpan ConnectionRenewTime
        {
            get { return s_dtConnectionRenewTime; }
            set { s_dtConnectionRenewTime = value; }
        }
        /// <summary>
        /// A zero value means the connection is not renewed automatically.
        /// </summary>
        static TimeSpan s_dtConnectionRenewTime = new TimeSpan(0);

        //Timeout für einen einzelnen Aufruf der Remotemethode.
        public static TimeSpan OperationTimeout
        {
            get { return s_dtOperationTimeout; }
            set { s_dtOperationTimeout = value; }
        }
        static TimeSpan s_dtOperationTimeout = new TimeSpan(0, 1, 0);

        public static TimeSpan WaitOnUserActionTimeout
        {
            get { return s_dtWaitOnUserActionTimeout; }
            set { s_dtWaitOnUserActionTimeout = value; }
        }
        static TimeSpan s_dtWaitOnUserActionTimeout = new TimeSpan(0, 0, 30);

        //Interval in dem der Server angepingt wird wenn die Verbindung mit ihm nicht funktioniert.
        public static TimeSpan RepeatPingOnConnectionTimeoutInterval
        {
            get { return s_dtRepeatPingOnConnectionTimeoutInterval; }
            set { s_dtRepeatPingOnConnectionTimeoutInterval = value; }
        }
        /// <summary>
        /// RequestPing passes this interval to its ping delegate as the timeout for each ping
        /// attempt.
        /// </summary>
        public static TimeSpan s_dtRepeatPingOnConnectionTimeoutInterval = new TimeSpan(0, 0, 6);

        //Interval in dem der Button zum Beenden der Anwedung erscheint wenn die Verbindung mit ihm nicht funktioniert.
        public static TimeSpan ShowBeendenButtonOnConnectionTimeoutInterval
        {
            get { return s_dtShowBeendenButtonOnConnectionTimeoutInterval; }
            set { s_dtShowBeendenButtonOnConnectionTimeoutInterval = value; }
        }
        static TimeSpan s_dtShowBeendenButtonOnConnectionTimeoutInterval = new TimeSpan(0, 2, 0);

        //Interval vor dem wievielem der Anmeldevorgang abgebrochen wird und beim Server eine Session geöffnet.
        public static TimeSpan WarteOnBreakRequestInterval
        {
            get { return s_dtWarteOnBreakRequestInterval; }
            set { s_dtWarteOnBreakRequestInterval = value; }
        }
        static TimeSpan s_dtWarteOnBreakRequestInterval = new TimeSpan(0, 0, 20);
        /// <summary>
        /// Asynchroner Request (Anfrage) an den Remoteserver.
        /// </summary>
        public abstract class Request
        {
            /// <summary>
            /// Request can be driven either on its own worker thread (CallAsync) or inline
            /// (CallSync). A request timeout never ends it; any other exception ends it and is
            /// stored in Error.
            /// </summary>
            public bool IsFinished { get; private set; } //wird = true wenn ein Request fertig ist.
            public Exception Error { get; private set; }
            public bool IsStarted { get; private set; }
            
            public bool InBreakMode { get; private set; }
            public bool InBreakSending { get; private set; }
            public bool IsBreakSent { get; private set; }

            protected Thread m_aCallThread = null;
            protected IWkRemoteObject m_aRemoteObj;

            /// <summary>
            /// Both values are Environment.TickCount readings. Duration casts their difference to
            /// uint, so it stays correct when TickCount wraps past int.MaxValue.
            /// </summary>
            protected int m_nStartTicks;
            protected int m_nEndTicks;

            /// <summary>
            /// Dauer des Remotevorganges. Gibt außerdem an ob der Remotevorgang abgeschlossen ist.
            /// </summary>
            public uint Duration
            {     
                get
                {
                    lock (m_lockDuration)
                        return (uint)(IsFinished ? m_nEndTicks - m_nStartTicks : IsStarted ? Environment.TickCount - m_nStartTicks : 0);
                }
            }

            protected object m_lockDuration = new object();

            public Request(IWkRemoteObject aObj)
            {
                m_aRemoteObj = aObj;
                m_nEndTicks = m_nStartTicks = Environment.TickCount;
            }
            private void RemoteCall()
            {
                // In break mode, KillRemoteSession is sent once before the normal call continues.
                // If it times out, IsBreakSent stays unset and InBreakSending is cleared, so a
                // later iteration resends it.
                if (InBreakMode && !IsBreakSent && !InBreakSending)
                {
                    try
                    {
                        InBreakSending = true;
                        if (m_aRemoteObj != null)
                            CWkRemoting.KillRemoteSession(m_aRemoteObj);
                        IsBreakSent = true;
                        InBreakSending = false;
                    }
                    catch (CWkRemoteRequestTimeoutException)    //nicht weiter testen. es wird versucht es nach timeout erneut zu senden.
                    {
                        InBreakSending = false;
                        throw;
                    }
                    catch (System.Exception)
                    {
                        InBreakSending = false;
                        throw;
                    }
                }
                // Start ticks are reset only on the first iteration, so Duration covers all
                // timeout retries together.
                if (!IsStarted)     //Erster Call.
                {
                    lock (m_lockDuration)
                    {
                        IsStarted = true;
                        m_nEndTicks = m_nStartTicks = Environment.TickCount;
                    }
                }
                else        //Weitere Iterationen aufrunden.
                {
                    // On retries the remote object resumes the pending request instead of starting
                    // a new one. For this reason RequestFunctionWithStringInOut sends an empty
                    // parameter on later iterations.
                    if(m_aRemoteObj != null)
                        m_aRemoteObj.ContinueLastRequest();    //Letzter Request wird nicht wiederholt Wiederholung wird mit ContinueLastRequest  unten wieder eingeleitet.
                }
                // If OnRemoteCall throws, the request is not marked finished here. The caller
                // decides whether to retry or to record the error.
                OnRemoteCall();
                lock (m_lockDuration)
                {
                    m_nEndTicks = Environment.TickCount;
                    IsFinished = true;
                }
            }
            private void ThreadProc()
            {
                // Loops until the request is finished. Each timeout is followed by a one-second
                // pause and another call, with no upper limit on attempts.
                while (!IsFinished)
                {
                    try
                    {
                        RemoteCall();
                    }
                    catch (CWkRemoteRequestTimeoutException) //nicht weiter testen. es wird versucht es nach timeout erneut zu senden.
                    {
                        Thread.Sleep(1000);
                    }
                    catch (System.Exception aExc)
                    {
                        lock (m_lockDuration)
                        {
                            m_nEndTicks = Environment.TickCount;
                            IsFinished = true;
                            Error = aExc;
                        }
                    }
                }
                // Cleared when the loop ends so that CheckThread can tell a running request from
                // an idle one.
                m_aCallThread = null;
            }
            private void CheckThread()
            {
                // At most one worker thread exists per request, and a finished request never
                // starts a new one.
                if (m_aCallThread != null || IsFinished)
                    return;

                try
                {
                    m_aCallThread = new Thread(new ThreadStart(ThreadProc));
                    m_aCallThread.Start();
                }
                catch (System.Exception)
                {
                    IsFinished = true;
                    m_aCallThread = null;
                    throw;
                }
            }
            protected abstract void OnRemoteCall();
            /// <summary>
            /// Vorgang synchron ausführen.
            /// </summary>
            /// <returns>True wenn der Vorgang abgeschlossen ist</returns>
            public bool CallSync()
            {
                if (m_aCallThread == null && !IsFinished)
                {
                    try
                    {
                        RemoteCall();
                    }
                    catch (CWkRemoteRequestTimeoutException) //nicht weiter testen. es wird versucht es nach timeout erneut zu senden.
                    {
                    }
                    catch (System.Exception aExc)
                    {
                        m_nEndTicks = Environment.TickCount;
                        IsFinished = true;
                        Error = aExc;
                    }
                }
                return IsFinished;
            }
            /// <summary>
            /// Vorgang asynchron starten oder das Ergebnis abfragen.
            /// </summary>
            /// <returns>True wenn der Vorgang abgeschlossen ist</returns>
            public bool CallAsync()
            {
                CheckThread();
                return IsFinished;
            }
            /// <summary>
            /// Der Vorgang mit dem besimmten Timeout asynchron ausführen.
            /// </summary>
            /// <param name="tsWaitTime">Wartezeit</param>
            /// <returns>True wenn der Vorgang abgeschlossen ist</returns>
            public bool CallAsync(TimeSpan tsWaitTime)
            {
                // Clamps negative waits to 0 and very large ones to UInt32.MaxValue before the
                // cast to uint.
                uint nWaitTime = (uint)Math.Min(Math.Max(0, tsWaitTime.TotalMilliseconds), UInt32.MaxValue);

                uint nTimeStart = (uint)Environment.TickCount;
                // The subtraction is unsigned, so the elapsed time stays correct across a
                // TickCount wrap. Completion is polled every 100 ms.
                while (!CallAsync() && (uint)Environment.TickCount - nTimeStart < nWaitTime)
                    Thread.Sleep(100);
                return IsFinished;
            }
            /// <summary>
            /// Marks the request for a break. The next iteration sends KillRemoteSession first; for
            /// a ping it makes the call return without pinging.
            /// </summary>
            public void Break()
            {
                InBreakMode = true;
                CallAsync();
            }
        }  
        /// <summary>
        ///  Remotevorgang "Aufruf einer Remotefunktion". 
        ///  Die Remotefunktion akzeptiert einen String als Param, und liefert einen String als Ergebnis zurück.
        /// </summary>
        public class RequestFunctionWithStringInOut : Request
        {
            public int m_nFuncId { get; private set; }
            public string m_sParam { get; private set; }
            public string m_sResult { get; private set; }
            public RequestFunctionWithStringInOut(IWkRemoteObject aObj, int nFuncId, string sParam)
                : base(aObj) 
            {
                m_nFuncId = nFuncId;
                m_sParam = sParam;
                m_sResult = "";
            }
            protected override void OnRemoteCall()
            {
                // On continued iterations an empty parameter is sent, because the server still
                // holds the original one.
                m_sResult = m_aRemoteObj.CallFunctionWithStringInOut(m_nFuncId, m_aRemoteObj.LastRequestToBeContinued ? "" : m_sParam);    //Parameter wird nur beim der ersten Iteration mitgegeben. beim den Iterationen die dazukumen muss der einfach nicht mehr geliefert werden.
            }
        }
        public class RequestPing : Request
        {
            public delegate bool FnPing(TimeSpan tsTimeout);
            FnPing m_fnPing;
            /// <summary>
            /// Passes no remote object. Because of that, RemoteCall never sends a kill or a
            /// continue for pings, and every retry is a fresh ping.
            /// </summary>
            public RequestPing(FnPing fnPing)
                : base(null)  //Beim Ping wollen wir nicht den Aufruf wiederholen wenn kein Ergebnis is. 
            {
                m_fnPing = fnPing;
            }
            protected override void OnRemoteCall()
            {
                if (InBreakMode)
                    return;
                // A failed ping is reported as a request timeout so that the retry loop in Request
                // keeps pinging until it succeeds or Break is called.
                if (!m_fnPing(CWkRemoting.RepeatPingOnConnectionTimeoutInterval)) //Ping in wunschlicher Iteration.
                    throw new CWkRemoteRequestTimeoutException(new Exception(CWKLNG.NOWKT("Ping timed out.")));
            }
        }
    }
}//namespace
