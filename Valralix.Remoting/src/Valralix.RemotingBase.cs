/*
 * Provides shared session bookkeeping for remote object implementations. OnCreate wraps a
 * subclass's create delegate with a process-wide failed-logon throttle keyed by the credential
 * string. OnChangeSession then stores the new session and decides whether request ids get a
 * numeric suffix. OnContinueLastReq and GetRequestId work together so that a continued request
 * reuses its previous id.
 */
using System;
using System.Collections.Generic;

using Valralix.Mobile.Utils;

namespace Valralix.Remoting
{
    internal class CWkRemoteObjectBase
    {
        /// <summary>
        /// Static lock and map, so every instance with the same credential string shares one
        /// failure record; entries are never removed.
        /// </summary>
        private static object m_aErrLogonLock = new object();
        private static Dictionary<string, CInvalidLogon> m_mapLogonErr = new Dictionary<string, CInvalidLogon>();
        protected delegate string FnCreate(string sObjCreateCreds);

        public int m_nReqNr { get; private set; }           // internal counter for function request call
        public bool m_bLastReqToBeContinued { get; private set; }  // is last request marked to be continued
        /// <summary>
        /// True only when the session id ends with "#", as set in OnChangeSession.
        /// </summary>
        public bool m_bContinueLastReqMode { get; private set; }   // may only change on create and go through logon

        public string m_sSessionId { get; private set; }
        public string m_sObjCreateCreds { get; private set; }

        //---------------------------------------------------------------
        // con/destructor
        //
        public CWkRemoteObjectBase()
        {
            m_sObjCreateCreds = "";
            m_nReqNr = 0;
            m_bLastReqToBeContinued = false;
            m_bContinueLastReqMode = false;

            m_sSessionId = "";
            m_sObjCreateCreds = "";
        }


        //---------------------------------------------------------------
        // functions
        //
        #region functions

        protected string OnCreate(string sObjCreateCreds, FnCreate fnCreate) { 
            DateTime dtNow = DateTime.Now;
            CInvalidLogon aErrLogon;

            lock (m_aErrLogonLock) {
                // The first call for a credential string creates a record with CallCount 0, so it
                // goes straight to the real create.
                if (!m_mapLogonErr.TryGetValue(sObjCreateCreds, out aErrLogon)) {
                    aErrLogon = new CInvalidLogon();
                    m_mapLogonErr[sObjCreateCreds] = aErrLogon;
                }

                // start avoid error if already one err call
                if (aErrLogon.CallCount > 0) {
                    // Throttling applies only within 3 s of the last recorded failure; any later
                    // call falls through, resets the count and tries again.
                    if ((dtNow - aErrLogon.CallTime).TotalMilliseconds<3000) {
                        aErrLogon.CallCount++;

                        string sErrLogonInfo = sObjCreateCreds.EndsWith(CWKLNG.NOWKT("#MDE:#")) || sObjCreateCreds.EndsWith(CWKLNG.NOWKT("#BC:#"))
                            ? CWKLNG.NOWKT("NullAnmeldedaten") : CWKLNG.NOWKT("FalscheAnmeldedaten");

                        // Example: a failed create sets the count to 1, and a second quick retry
                        // makes it 2 and throws without reporting. A third quick retry reports,
                        // provided the last report start is at least 60 minutes old, which is
                        // always true at first because of MinValue. Retries 4 to 12 keep reporting
                        // only while PtkStarted holds.
                        if ((aErrLogon.CallCount == 3 && (dtNow - aErrLogon.PtkStartTime).TotalMinutes>=60)
                            || (aErrLogon.CallCount>3 && aErrLogon.CallCount<=12 && aErrLogon.PtkStarted)
                        ) {
                            string sStackTrace = CWkEnv.GetStackTrace();

                            try {
                                // The stack trace goes to the server through the create delegate,
                                // with "#" replaced, presumably because "#" delimits fields. Any
                                // failure is swallowed so that the throttle exception below still
                                // wins.
                                fnCreate(string.Format(CWKLNG.NOWKT("#ClientCallStack [{0}]: {1}"), sErrLogonInfo, sStackTrace.Replace(CWKLNG.NOWKT("#"), CWKLNG.NOWKT("(=||=)"))));
                            } catch { }

                            CWkLog.Error(string.Format(CWKLNG.NOWKT("{0}: {1}"), sErrLogonInfo, sStackTrace));

                            aErrLogon.CallTime = DateTime.Now;
                            if (aErrLogon.CallCount == 3) {
                                aErrLogon.PtkStartTime = DateTime.Now;
                                aErrLogon.PtkStarted = true;
                            }
                        } else {
                            aErrLogon.CallTime = DateTime.Now;
                            aErrLogon.PtkStarted = false;
                        }

                        // Every throttled call throws here, so the real create is not attempted.
                        throw new CWkRemoteInvalidLogonCredsException(sErrLogonInfo, CWKLNG.WKT_(78958), -15001);
                    }
                }

                aErrLogon.CallCount = 0;
                aErrLogon.PtkStarted = false;
            }

            // Only an invalid-credentials exception starts the throttle, by setting the count to 1
            // with the current time; other exceptions leave the record reset.
            try {
                return fnCreate(sObjCreateCreds);
            } catch (CWkRemoteInvalidLogonCredsException ) {
                lock (m_aErrLogonLock) {
                    aErrLogon.CallCount = 1;
                    aErrLogon.CallTime = DateTime.Now;
                    aErrLogon.PtkStarted = false;
                }
                throw;
            }
        }
        protected void OnChangeSession(string sObjCreateCreds, string sSessionId)
        {
            m_sObjCreateCreds = sObjCreateCreds;
            m_sSessionId = sSessionId;
            m_nReqNr = 0;
            m_bLastReqToBeContinued = false;

            // A trailing "#" switches on numbered request ids.
            m_bContinueLastReqMode = m_sSessionId.EndsWith("#");
        }

        protected void OnContinueLastReq(bool bToBeContinued)
        {
            m_bLastReqToBeContinued = bToBeContinued;
        }

        /// <summary>
        /// Example: with session "s#", successive calls return "s#1" and "s#2". After
        /// OnContinueLastReq(true), the next call returns "s#2" again and clears the flag. Without
        /// the "#" mode, the bare session id is returned.
        /// </summary>
        protected string GetRequestId()
        {
            if (!m_bContinueLastReqMode) return m_sSessionId;

            if (!m_bLastReqToBeContinued) {
                m_nReqNr++;

                // int is periodic
                if (m_nReqNr == 0) m_nReqNr++;
            }
            else {
                m_bLastReqToBeContinued = false;
            }

            return m_sSessionId + m_nReqNr;
        }
        #endregion


        private class CInvalidLogon
        {
            public int CallCount;
            public DateTime CallTime = DateTime.MinValue;
            public bool PtkStarted;
            public DateTime PtkStartTime = DateTime.MinValue;
        }

    }
}
