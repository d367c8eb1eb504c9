/*
 * Builds and parses logon credential strings, turns SOAP faults into typed remote exceptions, and
 * wraps calls on an IWkRemoteObject. Most wrappers serialize a CWkXml request, send it through
 * CallFunctionWithStringInOut under a numeric function id and parse the XML reply; task XML and
 * pings use RegisterClient instead. Ping hands each task returned by the server to the handler
 * registered under its tag name in CWkSrvTasks. KillRemoteSession reads the user back from the
 * object's CreateCreds, so it depends on the layout composed here.
 */
using System;
using System.Collections.Generic;
using Valralix.Mobile.Utils;

namespace Valralix.Remoting
{
    /// <summary>
    /// Common functions for all CWkRemotingPortable implementations.
    /// </summary>
    public partial class CWkRemoting
    {
        public const int ID_WKOBJEKT_BASISFUN_END = 65535;

        #region Helpers Logon
        /// <summary>
        /// Liefert einen String mit der LogonId - Version ohne zu überprüfen.
        /// </summary>
        /// <returns>DoNotCheckVersion</returns>
        private static String GetVersionForLogon()
        {
            return "DoNotCheckVersion";     //Eine Clientversion ist nicht mehr notwengig, nur wenn man eine WS-Verison überwachen möchte.
        }
        public static String ComposeLogonCreds(String sUsername, String sPassword)
        {
            return ComposeLogonCreds(sUsername, sPassword, true);
        }
        /// <summary>
        /// Generiert eine ContructionCreds.
        /// </summary>
        public static String ComposeLogonCreds(String sUsername, String sPassword, bool bCheckVersion)
        {
            // Layout is "#Logon", the version, then "#user#password"; user "alice" and password
            // "pw" without version check give "#LogonDoNotCheckVersion#alice#pw". Nothing is
            // escaped, so a '#' in the user name moves the split done by DecomposeLogonCreds.
            return "#Logon" + (bCheckVersion ? CWkTool.GetWkVersion() : GetVersionForLogon()) + "#" + sUsername + "#" + sPassword;
        }

        public static String ComposeLogonCreds(String sUsername, String sPassword, String sClientId, bool bForceLogon)
        {
            // The unique forms always use the non-checking version text and put the client id
            // before the user, as in "#LogonUniqueDoNotCheckVersion#client#user#password".
            return (bForceLogon ? "#LogonUniqueForce" : "#LogonUnique") + GetVersionForLogon() + "#" + sClientId + "#" + sUsername + "#" + sPassword;
        }
        /// <summary>
        /// Returns offsets into the string rather than copies. Positions stay -1 and lengths 0 when
        /// the string does not start with "#Logon" or lacks a separator. They also stay that way
        /// for a null string, because the NullReferenceException from StartsWith is caught and
        /// logged.
        /// </summary>
        public static void DecomposeLogonCreds(String sObjCreateCreds, out int nPosUser, out int nLenUser, out int nPosPswd, out int nLenPswd)
        {
            nPosUser = -1;
            nLenUser = 0;
            nPosPswd = -1;
            nLenPswd = 0;

            try
            {
                if (sObjCreateCreds.StartsWith("#Logon"))
                {
                    if (sObjCreateCreds.StartsWith("#LogonUnique"))
                    {
                        // "#LogonUniqueForce" also matches "#LogonUnique". Searching from index 1
                        // skips the leading '#', so the first hit is the separator before the
                        // client id and the next one precedes the user.
                        int nPosClientOrUser = sObjCreateCreds.IndexOf('#', 1);

                        if (nPosClientOrUser > -1)  //... # DmsDesktop_123456
                            nPosUser = sObjCreateCreds.IndexOf('#', nPosClientOrUser + 1);
                    }
                    else
                        nPosUser = sObjCreateCreds.IndexOf('#', 1); //... # Benutzer

                    if (nPosUser > -1)
                    {
                        // The password runs to the end of the string and may contain '#'. Trace
                        // for "#LogonDoNotCheckVersion#alice#pw": user separator at 23, password
                        // separator at 29, giving user start 24, length 5, and password start 30,
                        // length 32 - 30 = 2.
                        nPosPswd = sObjCreateCreds.IndexOf('#', nPosUser + 1); //... # 12345
                        if (nPosPswd > -1)
                        {
                            ++nPosUser;
                            nLenUser = nPosPswd - nPosUser;

                            ++nPosPswd;
                            nLenPswd = sObjCreateCreds.Length - nPosPswd;
                        }
                    }
                }
            }
            catch (Exception aExc)
            {
                CWkLog.Error(aExc);
            }
        }
        /// <summary>
        /// Parts whose length came back 0 become "", so malformed or null credentials give two
        /// empty strings instead of an exception.
        /// </summary>
        public static void DecomposeLogonCreds(String sObjCreateCreds, out String sUserName, out String sPassword)
        {
            int nPosUser, nLenUser, nPosPswd, nLenPswd;
            DecomposeLogonCreds(sObjCreateCreds, out nPosUser, out nLenUser, out nPosPswd, out nLenPswd);
            sUserName = nLenUser > 0 ? sObjCreateCreds.Substring(nPosUser, nLenUser) : "";
            sPassword = nLenPswd > 0 ? sObjCreateCreds.Substring(nPosPswd, nLenPswd) : "";
        }
        /// <summary>
        /// Parses the text before the first comma, e.g. "17,abc" gives 17. A missing comma makes
        /// Substring throw on length -1. That case, a null id, or a prefix that is not a valid
        /// UInt32 is logged through CWkLog.Assert, and 0 is returned.
        /// </summary>
        public static UInt32 GetClientNum(String sClientId)
        {
            try
            {
                int nPosComma = sClientId.IndexOf(',');
                return Convert.ToUInt32(sClientId.Substring(0, nPosComma));
             }
            catch (Exception aExc)
            {
                if (sClientId == null)
                    sClientId = "";
                CWkLog.Assert(String.Format("Clientnummer aus '{0}' kann nicht ermittelt werden.", sClientId), aExc);
            }
            return 0;
        }
        #endregion Helpers Logon
        #region WK Errors
        /// <summary>
        /// Only fault codes containing "CWkException" are searched for "#CWkErr.Code:&lt;n&gt;#" in
        /// the fault string, and the text after the closing '#' becomes the message. For example,
        /// "#CWkErr.Code:-15001#Bad login" yields code -15001 and message "Bad login". If the
        /// number does not parse, the empty catch keeps code 0 and the original name, so a plain
        /// CWkRemoteServerException with the full fault string results. A null fault code is
        /// reported as "Unknown".
        /// </summary>
        public static CWkRemoteException GetRemoteException(String sSoapFaultCode, String sSoapFaultString)
        {
            int nWkErr = 0;
            string sRemoteException = sSoapFaultCode == null ? "Unknown" : sSoapFaultCode;
            string sRemoteMessage = sSoapFaultString;
            if (sRemoteException.IndexOf("CWkException") > -1)
            {
                int nBeginWkErr = sSoapFaultString.IndexOf("#CWkErr.Code:");
                if (nBeginWkErr > -1)
                {
                    nBeginWkErr += "#CWkErr.Code:".Length;
                    int nEndWkErr = sSoapFaultString.IndexOf('#', nBeginWkErr);
                    if (nEndWkErr > nBeginWkErr)
                    {
                        try
                        {
                            nWkErr = Convert.ToInt32(sSoapFaultString.Substring(nBeginWkErr, nEndWkErr - nBeginWkErr));
                            sRemoteException = "CWkErr";
                            sRemoteMessage = sSoapFaultString.Substring(nEndWkErr + 1);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Known codes are checked before the generic "CWkErr" case. For -15004, the exception
            // is built with fixed text and code, dropping the server's message.
            if (nWkErr == -15000)    //InvalidSessionId
                return new CWkRemoteInvalidSessionIdException(sRemoteException, sRemoteMessage, nWkErr);
            if (nWkErr == -15001)    //InvalidLogonCreds
                return new CWkRemoteInvalidLogonCredsException(sRemoteException, sRemoteMessage, nWkErr);
            if (nWkErr == -15003)    //AnotherClientLoggedOn
                return new CWkRemoteAnotherClientLoggedOnException(sRemoteException, sRemoteMessage, nWkErr);
            if (nWkErr == -15004)    //InvalidClientVersion
                return new CWkRemoteWrongVersionException();
            // Wrapping in CWkRemoteRequestTimeoutException makes Request treat this as retryable.
            // ThreadProc sleeps one second and calls again, and CallSync returns without marking
            // the request finished.
            if (nWkErr == -15008)    //Timeout vom GDC. Falls Server ohne Antwort oder mit Proxy-PSy. Aber GDC liegt näher am WebServer - kommt zuerst. 
                return new CWkRemoteRequestTimeoutException(new CWkRemoteWkErrException(sRemoteException, sRemoteMessage, nWkErr));
            if (sRemoteException == "CWkErr")
                return new CWkRemoteWkErrException(sRemoteException, sRemoteMessage, nWkErr);
            else
                return new CWkRemoteServerException(sRemoteException, sRemoteMessage);
        }
        #endregion
        #region General Member-Methods
        public static IWkRemotingExecContext CreateExecContext()
        {
            return new CWkRemotingExecContextAndroidORiOS();
        }
        /// <summary>
        /// Initialise runs on the context before the remote object is built from it. The address
        /// overload sets URLString first, so the address is already set when Initialise runs.
        /// </summary>
        public static IWkRemoteObject NewObject(IWkRemotingExecContext aParams)
        {
            aParams.Initialise();
            return new CWkRemoteObjectAndroidORiOS(aParams);
        }
        public static IWkRemoteObject NewObject(String sDispEndpointAddress)
        {
            IWkRemotingExecContext aParams = CreateExecContext();
            aParams.URLString = sDispEndpointAddress;
            return NewObject(aParams);
        }
        /// <summary>
        /// Gibt String zurück. WK muss diesen Echo-Wert liefern.
        /// </summary>
        public static String Echo(IWkRemoteObject aObj, String sEcho)
        {
            return aObj.CallFunctionWithStringInOut(-2, sEcho);
        }
        public static void SendXml(IWkRemoteObject aObj, CWkXml aTask)
        {
            aObj.RegisterClient(aTask.SaveXmlString().Insert(0,CWKLNG.NOWKT("$"))); //Erste Zeichen = $ markiert die Daten als eine Aufgabe für den Client.
        }
        /// <summary>
        /// Lässt den Client durch den WK oder Proxy-Dll zum Server anmelden.
        /// Verbindung kann auf diese Weise sofort auf Gültigkeit überprüft werden.
        /// </summary>
        public static bool Ping(IWkRemoteObject aObj, String sClientId, CWkSrvTasks aTasks)
        {
            bool bResult = false;
            String sTasks = "";
            try
            {
                sTasks = aObj.RegisterClient(sClientId);
                bResult = true;
            }
            catch (CWkRemoteServerException) //Wenn die Verbindung steht aber der Server false meldet, dann ist er aktiv.
            {
                // This catch comes before CWkRemoteException, its base class, so server faults
                // count as a live connection. Exception types outside CWkRemoteException are not
                // caught and propagate after the finally block.
                bResult = true;
            }
            catch (CWkRemoteException)
            {
                bResult = false;
            }
            finally
            {
                // Tasks are handled in finally, but sTasks only changes when RegisterClient
                // returned. After any exception it is still "" and nothing runs; a null aTasks
                // also skips this.
                if (aTasks != null && sTasks.StartsWith("$")) //$ markiert eine Aufgabe vom Server.
                {
                    try
                    {
                        sTasks = sTasks.Substring(1);
                        CWkXml aTasksXml = new CWkXml(sTasks);
                        CWkXml aTask = aTasksXml.GetFirstChild();
                        while (aTask != null)
                        {
                            String sTaskName = aTask.GetName();
                            CWkLog.Trace(CWKLNG.NOWKT("Aufgabe vom Server: ")+sTaskName);

                            // Unknown names are only logged at Info, and a handler exception is
                            // logged as an error, so one failing task does not stop the remaining
                            // ones.
                            if (!aTasks.m_mapTaskFunctions.ContainsKey(sTaskName))
                                CWkLog.Info(String.Format(CWKLNG.NOWKT("Aufgabe '{0}' vom Server ist nicht registriert."), sTaskName));
                            else
                            {
                                try
                                {
                                    aTasks.m_mapTaskFunctions[sTaskName].Invoke(aObj, aTask);
                                    CWkLog.Trace(String.Format(CWKLNG.NOWKT("Aufgabe '{0}' vom Server wurde erfolgreich bearbeitet."), sTaskName));
                                }
                                catch (System.Exception e)
                                {
                                    CWkLog.Error(String.Format(CWKLNG.NOWKT("Bei der Bearbeitung der Aufgabe '{0}' ist ein Fehler aufgetretten.\r\n{1}"), sTaskName, CWkLog.GetLog(e)));
                                }
                            }

                            aTask = aTask.GetNextTag();
                        }
                    }
                    catch (Exception e)
                    {
                        // A reply that fails to parse aborts the whole batch; Ping still returns
                        // its connection result.
                        CWkLog.Error(String.Format(CWKLNG.NOWKT("Bei der Bearbeitung der Aufgaben ist ein Fehler aufgetretten. XML: {0}\r\n{1}"), sTasks, CWkLog.GetLog(e)));
                    }
                }
            }

            return bResult;
        }
        /// <summary>
        /// Only the user name from CreateCreds is sent, together with the current SessionId; the
        /// password is dropped. Request.RemoteCall sends this once when a request is broken off.
        /// </summary>
        public static void KillRemoteSession(IWkRemoteObject aObj)
        {
            String sUserName;
            String sPassword;
            DecomposeLogonCreds(aObj.CreateCreds, out sUserName, out sPassword);

            CWkXml aXml = new CWkXml(CWKLNG.NOWKT("<KillSession/>"));
            aXml.AddSubTag(CWKLNG.NOWKT("User"), sUserName);
            aXml.AddSubTag(CWKLNG.NOWKT("SessionId"), aObj.SessionId);

            SendXml(aObj, aXml);
        }
        /// <summary>
        /// Sends the reference path under function id 65532 and copies the AutoUpdate element into
        /// a new CWkAppUpdateParams. Any failure is rethrown as a plain Exception with the original
        /// as inner exception.
        /// </summary>
        public static CWkAppUpdateParams GetUpdateParams(IWkRemoteObject aObj, String sReferencePath)
        {
            try
            {
                CWkXml aXml = new CWkXml();
                aXml.AddSubTag(CWKLNG.NOWKT("Application"), sReferencePath);
                String sXmlRequest = aXml.SaveXmlString();

                String sXmlResult = aObj.CallFunctionWithStringInOut(65532, sXmlRequest);

                CWkXml aXmlResult = new CWkXml(sXmlResult).GetSubTag(CWKLNG.NOWKT("AutoUpdate"), true);

                CWkAppUpdateParams aResult = new CWkAppUpdateParams();

                aXmlResult.GetSubTag(CWKLNG.NOWKT("Version"), out aResult.m_sVersion, true);

                int nTmp;
                aXmlResult.GetSubTag(CWKLNG.NOWKT("UpdateMode"), out nTmp, true);
                // The integer is cast directly, so a number with no matching enum member is kept
                // as is.
                aResult.m_eUpdateMode = (CWkAppUpdateParams.EUpdateMode)nTmp;

                aXmlResult.GetSubTag(CWKLNG.NOWKT("FtpUrl"), out aResult.m_sFtpUrl, true);
                aXmlResult.GetSubTag(CWKLNG.NOWKT("FtpUser"), out aResult.m_sFtpUser, true);
                aXmlResult.GetSubTag(CWKLNG.NOWKT("FtpPassword"), out aResult.m_sFtpPswd, true);

                aXmlResult.GetSubTag(CWKLNG.NOWKT("DetectChanges"), out nTmp, true);
                aResult.m_eDetectChanges = (CWkAppUpdateParams.EDetectChanges)nTmp;

                aXmlResult.GetSubTag(CWKLNG.NOWKT("NoUpdate"), ref aResult.m_bNoUpdate, false);

                return aResult;
            }
            catch (System.Exception aExc)
            {
                throw new Exception(CWKLNG.NOWKT("GetAutoUpdateParams_fehlgeschlagen"), aExc);
            }
        }
        // Liefert Fileinfo für das Remoteverzeichnis, das über die Logon-Credentials definiert ist.
        public static IEnumerable<CWkFileVersionInfo> FindFiles(IWkRemoteObject aObj, String sReferencePath, String sSearchPattern, bool bRecursive)
        {
            // The reply's root holds one container whose children are the file entries, each read
            // by CWkFileVersionInfo.ReadFromXml. No exception is caught here, and a container
            // without children gives an empty list.
            List<CWkFileVersionInfo> aResultList = new List<CWkFileVersionInfo>();
            CWkXml aXml = new CWkXml();
            aXml.AddSubTag("Application", sReferencePath);
            aXml.AddSubTag("SearchPattern", sSearchPattern);
            aXml.AddSubTag("Recursive", bRecursive);
            aXml.AddSubTag("DirMustExist", true);
            String sXmlRequest = aXml.SaveXmlString();

            CWkXml aResultXml = new CWkXml(aObj.CallFunctionWithStringInOut(65531, sXmlRequest));

            CWkXml aResultFile = aResultXml.GetFirstChild().GetFirstChild();
            while (aResultFile != null)
            {
                CWkFileVersionInfo aFileVersionInfo = new CWkFileVersionInfo();
                aFileVersionInfo.ReadFromXml(aResultFile);
                aResultList.Add(aFileVersionInfo);

                aResultFile = aResultFile.GetNextTag();
            }
            return aResultList;
        }
        /// <summary>
        /// Downloads aFileInfo.FilePath in chunks into a file below sDestDir, calling the progress
        /// callback once with 0 and then after each chunk. Any failure, a rejected path included,
        /// is rethrown as a plain Exception naming the file; a partly written file is not removed.
        /// </summary>
        public static void DownloadFile(IWkRemoteObject aObj, String sReferencePath, CWkFileVersionInfo aFileInfo, String sDestDir, FnOnFileDownloading fnOnDownloadFile)
        {
            try
            {
                String sBaseDir = System.IO.Path.GetFullPath(String.IsNullOrEmpty(sDestDir) ? "." : sDestDir);
                String sDestFullName = System.IO.Path.GetFullPath(System.IO.Path.Combine(sBaseDir, aFileInfo.FilePath));
                // Paths resolving outside the base are rejected. With base "/data/app",
                // "sub/a.bin" becomes "/data/app/sub/a.bin" and passes, while "../x" becomes
                // "/data/x" and throws. The appended separator keeps a sibling like "/data/appX"
                // from matching "/data/app".
                String sBasePrefix = sBaseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                    ? sBaseDir : sBaseDir + System.IO.Path.DirectorySeparatorChar;
                if (!sDestFullName.StartsWith(sBasePrefix, StringComparison.Ordinal))
                    throw new CWkRemoteException(String.Format("Der Dateipfad '{0}' liegt außerhalb des Zielverzeichnisses.", aFileInfo.FilePath));
                sDestDir = System.IO.Path.GetDirectoryName(sDestFullName);
                if (!System.IO.Directory.Exists(sDestDir))
                    System.IO.Directory.CreateDirectory(sDestDir);
                // FileMode.Create overwrites an existing file; when m_nSize is 0 the loop never
                // runs and an empty file remains.
                using (System.IO.FileStream aFileStream = new System.IO.FileStream(sDestFullName, System.IO.FileMode.Create))
                using (System.IO.BinaryWriter aWriter = new System.IO.BinaryWriter(aFileStream))
                {
                    UInt64 nReceivedBytes = 0;
                    if (fnOnDownloadFile != null)
                        fnOnDownloadFile(aFileInfo.FilePath, aFileInfo.m_nSize, nReceivedBytes);
                    // Requests chunks at the current offset until m_nSize bytes have arrived. If
                    // the server returns an empty chunk before that, the loop stops with the bytes
                    // received so far.
                    while (nReceivedBytes < aFileInfo.m_nSize)
                    {
                        CWkXml aSendXml = new CWkXml();
                        aSendXml.AddSubTag("Application", sReferencePath);
                        aSendXml.AddSubTag("FileName", aFileInfo.FilePath);
                        // Pos is the number of bytes already written, so each request resumes
                        // where the previous chunk ended; the data returns base64 encoded in
                        // FileData.
                        aSendXml.AddSubTag("Pos", nReceivedBytes);
                        String sXmlRequest = aSendXml.SaveXmlString();

                        String sXmlResult = aObj.CallFunctionWithStringInOut(65530, sXmlRequest);

                        String sParameter;
                        new CWkXml(sXmlResult).GetSubTag("FileData", out sParameter, true);

                        var aResultBytes = Convert.FromBase64String(sParameter);
                        if (aResultBytes.Length == 0)
                            break;
                        nReceivedBytes += (UInt64)aResultBytes.Length;
                        aWriter.Write(aResultBytes);
                        if (fnOnDownloadFile != null)
                            fnOnDownloadFile(aFileInfo.FilePath, aFileInfo.m_nSize, nReceivedBytes);
                    }
                }
            }
            catch (System.Exception aExc)
            {
                throw new Exception(String.Format("Die Datei '{0}' konnte nicht heruntergeladen werden.", aFileInfo.FilePath), aExc);
            }
        }
        #endregion
    }
}//namespace
