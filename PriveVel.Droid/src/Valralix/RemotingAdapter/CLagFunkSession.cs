/*
 * Wraps one shared SOAP remote object for the Valralix MDE server and serialises each call through
 * it with one lock. SetLoginInfo and ResetRemote manage the static session state, a proxy and an
 * instance id, which CallFunctionWithStringInOutViaSoap rebuilds lazily. That rebuild sets
 * timeouts once, registers the client and logs on before it invokes the numbered function and
 * decrypts the reply. Remote errors are either rethrown, wrapped, or turned into MDE_Output error
 * XML, and CallLagFunkFunction converts whatever still escapes into error XML too.
 */
using System;
using System.IO;
using System.Net.Cache;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Valralix.Mobile.Utils;
using Valralix.Remoting;
using Valralix.RemotingUtils;
using JalreRio;

namespace Valralix.RemotingAdapter
{
    public class CLagFunkSession : Valralix.RemotingUtils.CLagFunkSessionBase
    {
        /// <summary>
        /// Held for the whole SOAP call, so only one thread at a time touches the shared proxy,
        /// instance id, client id and crypt object.
        /// </summary>
        private static object m_Semaphore = new object();
        private static IWkRemotingExecContext s_aExecContext = CWkRemoting.CreateExecContext();
        /// <summary>
        /// Applied to CWkRemoting once, before the first proxy is built: 20 s log time, 60 s
        /// connect, 180 s renew, 90 s per operation.
        /// </summary>
        private static TimeSpan s_tsSoapLogTime = new TimeSpan(0, 0, 20);
        private static TimeSpan s_tsSoapConnectionTimeout = new TimeSpan(0, 0, 60);
        private static TimeSpan s_tsSoapConnectionRenewTime = new TimeSpan(0, 0, 180);
        private static TimeSpan s_tsSoapOperationTimeout = new TimeSpan(0, 0, 90);

        /// <summary>
        /// Empty until the first registration, then replaced by the id RegisterClient returns and
        /// reused for every later registration and logon.
        /// </summary>
        private static string s_sClientId = "";

        private static bool isSoapInitialized = false;
        /// <summary>
        /// Cached proxy; null means the next call must build a new one and log on.
        /// </summary>
        private static IWkRemoteObject s_aObjSoap = null;
        private static CWkCrypt s_aCrypt = new CWkCrypt();

        public static IWkRemotingExecContext RemotingExecContext
        {
            get { return s_aExecContext; }
            // A null assignment is ignored, so the context stays non-null once created.
            set { if (value != null) s_aExecContext = value; }
        }

        public static void SetLoginInfo(string sLoginName, string sLoginPassword)
        {
            // Names are compared case-insensitively, and only a different user drops the session;
            // a password change alone keeps the current logon. sLoginName must not be null.
            if (sLoginName.ToUpper() != s_sLoginName.ToUpper())
            {
                ResetRemote();
            }

            s_sLoginName = sLoginName;
            s_sLoginPassword = sLoginPassword;
        }

        /// <summary>
        /// Clearing the instance id as well makes the next call register and log on from scratch
        /// instead of reattaching by id.
        /// </summary>
        public static void ResetRemote()
        {
            if (s_aObjSoap != null)
            {
                s_aObjSoap.Dispose();
            }

            s_aObjSoap = null;
            s_sObjInstanceId = "";
        }

        public static string CreateXmlWkErrOutput(CWkRemoteWkErrException ex)
        {
            string strErrorMessage = GetEncodedXML(ex.RemoteMessage);
            try
            {
                // The message is concatenated into the envelope and run through a reader; if that
                // throws, the catch builds the same MDE_Output/Status/ERROR/Text tree with
                // XmlDocument, whose InnerText escapes the message.
                StringBuilder outputbXMLBuilder = new StringBuilder(CWKLNG.NOWKT("<MDE_Output><Status>0</Status><ERROR><Text>") + strErrorMessage + CWKLNG.NOWKT("</Text></ERROR></MDE_Output>"));
                XmlReaderSettings xmlSettings = new XmlReaderSettings();
                xmlSettings.ValidationType = ValidationType.None;
                using (StringReader stringReader = new StringReader(outputbXMLBuilder.ToString()))
                {
                    using (XmlReader xmlReader = XmlReader.Create(stringReader, xmlSettings))
                    {
                        xmlReader.Read();
                    }
                }
                return outputbXMLBuilder.ToString();
            }
            catch
            {
                XmlDocument xmlSoapOutput = new XmlDocument();
                XmlElement xmlSoapOutputDataElement = xmlSoapOutput.CreateElement(CWKLNG.NOWKT("MDE_Output"));
                xmlSoapOutput.AppendChild(xmlSoapOutputDataElement);
                XmlElement xmlSoapOutputStatus = xmlSoapOutput.CreateElement(CWKLNG.NOWKT("Status"));
                xmlSoapOutputStatus.InnerText = CWKLNG.NOWKT("0");
                xmlSoapOutputDataElement.AppendChild(xmlSoapOutputStatus);
                XmlElement xmlSoapOutputErrorElement = xmlSoapOutput.CreateElement(CWKLNG.NOWKT("ERROR"));
                xmlSoapOutputDataElement.AppendChild(xmlSoapOutputErrorElement);
                XmlElement xmlSoapOutputErrorTextElement = xmlSoapOutput.CreateElement(CWKLNG.NOWKT("Text"));
                xmlSoapOutputErrorTextElement.InnerText = strErrorMessage;
                xmlSoapOutputErrorElement.AppendChild(xmlSoapOutputErrorTextElement);
                return xmlSoapOutput.OuterXml;
            }
        }

        /// <summary>
        /// Returns the decrypted reply XML, WkErr error XML, or an empty string when the session
        /// had to be dropped.
        /// </summary>
        private static string CallFunctionWithStringInOutViaSoap(RemFunc iFunctionNr, string strXMLInput)
        {
            int nStarttime = Environment.TickCount;
            int nStarttimeIntern, nStarttimeIntern_1;
            lock (m_Semaphore)
            {
                try
                {
                    bool bLockState = m_bIsLocked;
                    // Marks the session busy for the call; the finally block clears it on every
                    // exit path.
                    m_bIsLocked = true;

                    String strXMLOutput = "";
                    bool bException = false;

                    try
                    {
                        // A proxy left without an instance id is disposed, so logon always starts
                        // on a fresh proxy.
                        if (s_sObjInstanceId == "" && s_aObjSoap != null)
                        {
                            s_aObjSoap.Dispose();
                            s_aObjSoap = null;
                        }

                        if (s_aObjSoap == null)
                        {
                            // Runs once per process; later proxies reuse the timeouts already set
                            // on CWkRemoting.
                            if (isSoapInitialized == false)
                            {
                                CWkRemoting.LogTime = s_tsSoapLogTime;
                                CWkRemoting.ConnectionTimeout = s_tsSoapConnectionTimeout;
                                CWkRemoting.ConnectionRenewTime = s_tsSoapConnectionRenewTime;
                                CWkRemoting.OperationTimeout = s_tsSoapOperationTimeout;
                                isSoapInitialized = true;
                            }
                            string strAddress;
                            if (IpNumber.StartsWith("http"))
                            {
                                strAddress = IpNumber + ":" + Port + "/ValralixMDEServer";
                            }
                            else
                            {
                                strAddress = "http://" + IpNumber + ":" + Port + "/ValralixMDEServer";
                            }
                            WkEnvironment.Instance.Logger.log("CallFunctionWithStringInOutViaSoap URL: " + strAddress);
                            WkEnvironment.Instance.Logger.log("CallFunctionWithStringInOutViaSoap Login: " + s_sLoginPrefix + s_sLoginName);

                            // The context URL is only rewritten when the address changed.
                            if (RemotingExecContext.URLString != strAddress)
                            {
                                RemotingExecContext.URLString = strAddress;
                            }
                            s_aObjSoap = CWkRemoting.NewObject(RemotingExecContext);

                            // With no instance id, the client registers and then logs on with
                            // credentials; otherwise the new proxy reattaches to the existing
                            // server instance by id.
                            if (s_sObjInstanceId == "")
                            {
                                if (s_sClientId == "")
                                {
                                    s_sClientId = MdeNumber + "," + GetMyIPAddress();
                                }
                                s_sClientId = s_aObjSoap.RegisterClient(s_sClientId);

                                try
                                {
                                    // The first logon passes false as the last argument; if
                                    // another client already holds this login, the same
                                    // credentials are retried with true.
                                    s_sObjInstanceId = s_aObjSoap.Create(CWkRemoting.ComposeLogonCreds(s_sLoginPrefix + s_sLoginName, s_sLoginPassword, s_sClientId, false));
                                }
                                catch (CWkRemoteAnotherClientLoggedOnException)
                                {
                                    s_sObjInstanceId = s_aObjSoap.Create(CWkRemoting.ComposeLogonCreds(s_sLoginPrefix + s_sLoginName, s_sLoginPassword, s_sClientId, true));
                                }
                            }
                            else
                            {
                                s_sObjInstanceId = s_aObjSoap.Create(s_sObjInstanceId);
                            }
                        }

                        // Only proctor calls are encrypted on the way out, but every reply goes
                        // through DecryptCommunicationData.
                        if (iFunctionNr == RemFunc.srvPROCTOR) // this is a proctor call
                        {
                            s_aCrypt.EncryptCommunicationData(ref strXMLInput);
                        }
                        nStarttimeIntern = Environment.TickCount;
                        strXMLOutput = s_aObjSoap.CallFunctionWithStringInOut((int)iFunctionNr, strXMLInput);
                        nStarttimeIntern_1 = Environment.TickCount;
                        s_aCrypt.DecryptCommunicationData(ref strXMLOutput);
                        bException = true;
                    }

                    catch (CWkRemoteInvalidSessionIdException ex1)
                    {
                        // When the server rejects the session, a fresh logon is attempted and any
                        // failure is only logged. ResetRemote then discards that proxy and id,
                        // relogin is flagged in the base class, and the method returns an empty
                        // string.
                        WkEnvironment.Instance.Logger.log("ERROR CallFunctionWithStringInOutViaSoap1: " + ex1.ToString());

                        try // try to login again .
                        {
                            s_sObjInstanceId = s_aObjSoap.Create(CWkRemoting.ComposeLogonCreds(s_sLoginPrefix + s_sLoginName, s_sLoginPassword, s_sClientId, false));
                        }
                        catch (Exception ex2)
                        {
                            WkEnvironment.Instance.Logger.log("ERROR CallFunctionWithStringInOutViaSoap2: " + ex2.ToString());
                        }

                        CLagFunkSessionBase.isReloginActivated = true;
                        ResetRemote();
                        m_bIsLocked = false;
                    }
                    catch (CWkRemoteInvalidLogonCredsException ex)
                    {
                        WkEnvironment.Instance.Logger.log("ERROR CallFunctionWithStringInOutViaSoap3: " + ex.ToString());
                        // For rejected credentials, if relogin is already flagged the call returns
                        // an empty string; otherwise it throws MDEAnmeldeException with localized
                        // text from CWKLNG.WKT_.
                        ResetRemote();
                        string strMessage = CWKLNG.WKT_(74117);
                        if (CLagFunkSessionBase.isReloginActivated)
                        {
                            m_bIsLocked = false;
                        }
                        else
                        {
                            throw new MDEAnmeldeException((new Exception(strMessage)));
                        }
                    }
                    catch (CWkRemoteWrongVersionException)
                    {
                        // A version mismatch propagates unchanged and is not logged here.
                        throw;
                    }
                    catch (CWkRemoteWkErrException ex)
                    {
                        WkEnvironment.Instance.Logger.log("ERROR CallFunctionWithStringInOutViaSoap4: " + ex.ToString());
                        bException = true;
                        // A server-side WkErr is not thrown on; the caller receives it as
                        // MDE_Output error XML.
                        strXMLOutput = CreateXmlWkErrOutput(ex);
                    }
                    catch (CWkRemoteServerException ex)
                    {
                        WkEnvironment.Instance.Logger.log("ERROR CallFunctionWithStringInOutViaSoap5: " + ex.ToString());
                        // Logged and wrapped in MDEAnmeldeException.
                        throw new MDEAnmeldeException(ex);
                    }
                    catch (CWkRemoteException ex)
                    {
                        // Any other remote error is logged and passed on to the caller.
                        WkEnvironment.Instance.Logger.log("ERROR CallFunctionWithStringInOutViaSoap6: " + ex.ToString());
                        throw;
                    }

                    return strXMLOutput;
                }
                finally
                {
                    m_bIsLocked = false;
                }
            }
        }

        /// <summary>
        /// Public entry point: each exception from the SOAP call, including MDEAnmeldeException and
        /// version mismatches, is logged and converted by the base class's Exception overload of
        /// CreateXmlWkErrOutput.
        /// </summary>
        public static string CallLagFunkFunction(RemFunc iFunctionNr, string strXMLInput)
        {
            try
            {
                return CallFunctionWithStringInOutViaSoap(iFunctionNr, strXMLInput);
            }
            catch (Exception ex)
            {
                WkEnvironment.Instance.Logger.log("ERROR CallLagFunkFunction: " + ex.ToString());
                return CLagFunkSessionBase.CreateXmlWkErrOutput(ex);
            }
        }
    }
}
