/*
 * Implements remote-object calls on Android by sending each call as a SOAP POST over
 * HttpURLConnection and parsing the reply into a CWkSoapResponse. Every public operation fills a
 * reusable request object and passes it to SoapRequest. SoapRequest takes a connection from
 * GetConnection, writes the request, reads the body and maps transport failures to remoting
 * exceptions. Connections are pooled in a static dictionary shared by all instances, keyed by
 * function name plus URL and guarded by locking the dictionary; a background task refills a pool
 * once it runs empty. Session state lives in the base class and is updated through OnChangeSession
 * in Create2 and Delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Android.OS; // NetworkOnMainThreadException, AsyncTask
using Java.IO; // IOException
using Java.Net; // HttpURLConnection, SocketTimeoutException
using Javax.Net.Ssl; // HttpsUrlConnection
using Valralix.Mobile.Utils;
using Encoding = System.Text.Encoding;

namespace Valralix.Remoting
{
	// SOAP introducing
	//https://docs.oracle.com/javase/tutorial/jaxws/intro/soap.html#BABBHGFA
	//http://en.wikipedia.org/wiki/SOAP#Message_format
	// Xamarin SOAP-Befehle
	//https://developer.xamarin.com/guides/cross-platform/application_fundamentals/web_services/

	// Lusta, hogy mindent le akarok írni, inkább csak másolok :-)
	//http://stackoverflow.com/questions/14192502/how-to-use-httpurlconnection-in-android-to-do-post-request

	internal class CWkRemoteObjectAndroidORiOS : CWkRemoteObjectBase, IWkRemoteObject, IDisposable
	{
		/// <summary>
		/// Request objects are built once per instance and reused; each public method overwrites
		/// their parameters with SetParameters right before sending, so the XML body always
		/// reflects the latest call.
		/// </summary>
		CWkSoapRequest_RegisterClient m_aReqRegisterClient = new CWkSoapRequest_RegisterClient();
		CWkSoapRequest_Create m_aReqCreate = new CWkSoapRequest_Create();
		CWkSoapRequest_Delete m_aReqDelete = new CWkSoapRequest_Delete();
		/// <summary>
		/// The constructor argument becomes the root element name of the body. Through
		/// XmlFunc.GetName in SoapRequest it is also the function name used for the pool key and
		/// the SOAPAction header.
		/// </summary>
		CWkSoapRequest_GetField m_aReqGetFieldBool = new CWkSoapRequest_GetField("GetFieldBool");
		CWkSoapRequest_GetField m_aReqGetFieldLong = new CWkSoapRequest_GetField("GetFieldLong");
		CWkSoapRequest_GetField m_aReqGetFieldShort = new CWkSoapRequest_GetField("GetFieldShort");
		CWkSoapRequest_GetField m_aReqGetFieldString = new CWkSoapRequest_GetField("GetFieldString");
		CWkSoapRequest_GetField m_aReqGetFieldDouble = new CWkSoapRequest_GetField("GetFieldDouble");
		CWkSoapRequest_GetField m_aReqGetFieldDateTime = new CWkSoapRequest_GetField("GetFieldDateTime");
		/// <summary>
		/// Same pattern as the getters: one instance per value type, differing only in the root
		/// element name.
		/// </summary>
		CWkSoapRequest_SetField m_aReqSetFieldBool = new CWkSoapRequest_SetField("SetFieldBool");
		CWkSoapRequest_SetField m_aReqSetFieldLong = new CWkSoapRequest_SetField("SetFieldLong");
		CWkSoapRequest_SetField m_aReqSetFieldShort = new CWkSoapRequest_SetField("SetFieldShort");
		CWkSoapRequest_SetField m_aReqSetFieldString = new CWkSoapRequest_SetField("SetFieldString");
		CWkSoapRequest_SetField m_aReqSetFieldDouble = new CWkSoapRequest_SetField("SetFieldDouble");
		CWkSoapRequest_SetField m_aReqSetFieldDateTime = new CWkSoapRequest_SetField("SetFieldDateTime");
		CWkSoapRequest_CallFunction m_aReqCallFunction = new CWkSoapRequest_CallFunction();
		CWkSoapRequest_CallFunctionWithParams m_aReqCallFunctionWithParams = new CWkSoapRequest_CallFunctionWithParams();
		CWkSoapRequest_CallFunctionWithStringInOut m_aReqCallFunctionWithStringInOut = new CWkSoapRequest_CallFunctionWithStringInOut();
		CWkSoapRequest_Function m_aReqFunction = new CWkSoapRequest_Function();
		/// <summary>
		/// Used by RegisterClient and Create2 to encrypt outgoing text and decrypt incoming text in
		/// place through ref parameters.
		/// </summary>
		CWkCrypt m_aCrypt = new CWkCrypt();

		private CWkRemotingExecContextAndroidORiOS m_aExecContext;
		internal CWkRemoteObjectAndroidORiOS(IWkRemotingExecContext aExecContext)
		{
			// The cast requires the Android context type, which supplies the URL, SslContext and
			// hostname verification; any other IWkRemotingExecContext makes the constructor throw
			// InvalidCastException.
			m_aExecContext = (CWkRemotingExecContextAndroidORiOS) aExecContext;
		}

        public IWkRemotingExecContext ExecContext { get { return m_aExecContext; } }

        // Für alle Caching-Funktionalitäten: Die Browser und .NET benutzen einen Keep-Alive-Connection-Pool
		private static TimeSpan m_dtConnectionTimeout = new TimeSpan(0, 0, 5);
		/// <summary>
		/// Becomes ReadTimeout in CreateConnection; a read that exceeds it surfaces as
		/// SocketTimeoutException, which SoapRequest reports as a request timeout once the body was
		/// sent.
		/// </summary>
		private static TimeSpan m_dtOperationTimeout = new TimeSpan(0, 0, 10);
		// Nach Ablauf dieser Zeit spätestens wird eine neue Verbindung aufgemacht, auch wenn noch keine correcte Antwort erhalten wurde
		private static TimeSpan m_dtRenewConnection = new TimeSpan(0, 0, 50);
		// Und das ist die Verbindungssammlung: Für jeden connection-Type, und die an jeder Stelle kann man beliebig viele Verbindungen speichern
		// Man kann maximal 2 Einträge drin speichern
		private static Dictionary<string, Queue<CCachedConn>> m_aConnections = new Dictionary<string, Queue<CCachedConn>>();

		// Die Funktion nimmt die letzte Verbindung aus die Sammlung der Verbindungen, und als es keine gibt, macht eine neue auf
		private CCachedConn GetConnection(string sFuncName, CWkRemotingExecContextAndroidORiOS aExecContext)
		{
			// Stays null when the pool has no fresh entry; in that case a new connection is opened
			// outside the lock at the end.
			CCachedConn aCachedConn = null;
			int nMaxCachedConnections = GetMaxCachedConnections(sFuncName);
			int nCachedConnections = 0;
			lock (m_aConnections)
			{
				Queue<CCachedConn> aConnections = null;
				// Wegen dem Abschalten von Zertifikaten-Überprüfung wird die URL hier zusätzlich berücksichtigt
				if (m_aConnections.TryGetValue(sFuncName + CWKLNG.NOWKT("/") + aExecContext.URLString, out aConnections))
				{
					// Each queued entry is dequeued exactly once: expired entries are disposed,
					// the first fresh one is kept for this call, and the other fresh ones go back
					// in the same order. Example: with entries aged 60 s and 10 s, the first is
					// disposed (60 > 50), the second is taken, and the queue ends empty, so the
					// refill below starts.
					nCachedConnections = aConnections.Count;
					while (nCachedConnections > 0)
					{
						nCachedConnections--;
						CCachedConn aPooledConn = aConnections.Dequeue();
						// Bevor wir die Verbindung zurück geben, prüfen wir ob sie ziemlich katt ist, dann geben wir die frei
						if (System.DateTime.Now - aPooledConn.m_dtCreated > m_dtRenewConnection)
						{
							aPooledConn.Dispose();
						}
						else
						{
							if (aCachedConn == null)
							{
								aCachedConn = aPooledConn;
							}
							else
							{
								aConnections.Enqueue(aPooledConn);
							}
						}
					}
					// Count of what is left for later calls; zero here triggers the background
					// refill.
					nCachedConnections = aConnections.Count;
				}
				else
				{
					// First call for this key: the pool is filled synchronously while the lock is
					// held, so other callers wait until all connections are open. For a default
					// function this opens two connections, hands out one and leaves one queued.
					// For Create or Delete the maximum is 0, so nothing is queued and a connection
					// is opened below.
					nCachedConnections = nMaxCachedConnections;
					// Wegen dem Abschalten von Zertifikaten-Überprüfung wird die URL hier zusätzlich berücksichtigt
					aConnections = new Queue<CCachedConn>();
					m_aConnections.Add(sFuncName + CWKLNG.NOWKT("/") + aExecContext.URLString, aConnections);
					// Und dann bereiten wir die Queue für die restlichen Verbindungen vor, also nur abzüglich der erste (bzw. letzte)
					for (int i = 0; i < nCachedConnections; i++)
					{
						aConnections.Enqueue(CreateConnection(sFuncName, aExecContext));
					}
					// Hier nehmen wir eine Basisverbindung
					if (nCachedConnections > 0)
					{
						nCachedConnections--;
						aCachedConn = aConnections.Dequeue();
					}
				}
			}
			// Und falls die Queue-Warteschlange nachher geleert wird, dann fang ich schon an aufzufüllen
			if (nMaxCachedConnections > 0 && nCachedConnections <= 0)
			{
				// The refill runs on an AsyncTask so this caller does not wait for extra connects,
				// and it is skipped for functions whose maximum is 0. For RegisterClient, with a
				// maximum of 1, it fires after every handout from the pool.
				new CAsyncTaskPreareConnection(this).Execute(sFuncName);
			}
			// Reached when the pool was empty or all its entries were expired, and always for
			// Create and Delete.
			if (aCachedConn == null)
			{
				aCachedConn = CreateConnection(sFuncName, aExecContext);
			}
			return aCachedConn;
		}

		/// <summary>
		/// Maximum number of pooled connections per function name: Create and Delete never pool,
		/// RegisterClient keeps one, and every other function keeps two.
		/// </summary>
		private static int GetMaxCachedConnections(string sFuncName)
		{
			if (sFuncName == CWKLNG.NOWKT("Create"))
			{
				return 0;
			}
			if (sFuncName == CWKLNG.NOWKT("Delete"))
			{
				return 0;
			}
			if (sFuncName == CWKLNG.NOWKT("RegisterClient"))
			{
				return 1;
			}
			return 2;
		}

		/// <summary>
		/// Disposes every queued connection of every key but keeps the keys and their now empty
		/// queues. The next GetConnection for a key therefore finds an empty queue, opens one
		/// connection on demand and leaves the refill to the background task instead of prefilling
		/// synchronously.
		/// </summary>
		private void RemoveAllCachedConnections()
		{
			lock (m_aConnections)
			{
				// Bei jedem übertragungsfehler werden alle Verbindungen geschlossen
				foreach (var aPair in m_aConnections)
				{
					var aQueue = aPair.Value;
					while (aQueue.Count > 0)
					{
						CCachedConn aCachedConn = aQueue.Dequeue();
						aCachedConn.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Pairs an open connection with its SSL context and creation time; the time drives the 50
		/// second expiry in GetConnection and the 5 second freshness check in SoapRequest.
		/// </summary>
		private class CCachedConn : IDisposable
		{
			public SSLContext m_aSslContext = null;
			public HttpURLConnection m_aURLConn = null;
			public DateTime m_dtCreated;

			public CCachedConn(SSLContext aSslContext, HttpURLConnection aURLConn)
			{
				m_aSslContext = aSslContext;
				m_aURLConn = aURLConn;
				m_dtCreated = System.DateTime.Now;
			}
			
			/// <summary>
			/// Each close step has its own empty catch, so a failure while closing the stream or
			/// disconnecting still lets the later steps run, and Dispose does not throw.
			/// </summary>
			public void Dispose()
			{
				try
				{
					m_aURLConn.InputStream.Close();
				}
				catch
				{ }
				try
				{
					m_aURLConn.Disconnect();
				}
				catch
				{ }
				try
				{
					m_aURLConn.Dispose();
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Background refill for one pool key, given the function name as its single parameter; it
		/// copies the parent's execution context so the key matches the one GetConnection built.
		/// </summary>
		private class CAsyncTaskPreareConnection : AsyncTask<string, object, object>
		{
			private CWkRemotingExecContextAndroidORiOS m_aExecContext;
			
			public CAsyncTaskPreareConnection(CWkRemoteObjectAndroidORiOS aParent)
			{
				m_aExecContext = aParent.m_aExecContext;
			}

			protected override object RunInBackground(params string[] arrParams)
			{
				try
				{
					string sFuncName = arrParams[0];
					int nCachedConnections = 0;
					var nMaxCachedConnections = GetMaxCachedConnections(sFuncName);
					Queue<CCachedConn> aConnections = null;
					lock (m_aConnections)
					{
						// Wegen dem Abschalten von Zertifikaten-Überprüfung wird die URL hier zusätzlich berücksichtigt
						if (!m_aConnections.TryGetValue(sFuncName + CWKLNG.NOWKT("/") + m_aExecContext.URLString, out aConnections))
						{
							aConnections = new Queue<CCachedConn>();
							m_aConnections.Add(sFuncName + CWKLNG.NOWKT("/") + m_aExecContext.URLString, aConnections);
						}
						// The count is read under the lock, but connections are opened outside it
						// so GetConnection callers are not blocked by slow connects. The count is
						// re-read after each enqueue, so connections taken meanwhile are replaced
						// as well.
						nCachedConnections = aConnections.Count;
					}
					while (nCachedConnections < nMaxCachedConnections)
					{
						var aCachedConn = CreateConnection(sFuncName, m_aExecContext);
						lock (m_aConnections)
						{
							aConnections.Enqueue(aCachedConn);
							nCachedConnections = aConnections.Count;
						}
					}
				}
				catch (Exception e)
				{
					// Failures are only logged; the pool then stays short, and GetConnection opens
					// connections on demand.
					CWkLog.Error(e);
				}
				return null;
			}
		}

		/// <summary>
		/// Opens and configures one POST connection to the context URL with the function name in
		/// the SOAPAction header. It connects immediately, so pooled entries are already connected
		/// when handed out.
		/// </summary>
		private static CCachedConn CreateConnection(string sFuncName, CWkRemotingExecContextAndroidORiOS aExecContext)
		{
			var aSslContext = aExecContext.SslContext;
			HttpURLConnection aURLConn = (HttpURLConnection) aExecContext.Url.OpenConnection();

			aURLConn.RequestMethod = "POST";
			// Timeouts are given in milliseconds: 5000 for connecting and 10000 for reading.
			aURLConn.ConnectTimeout = (int) m_dtConnectionTimeout.TotalMilliseconds;
			aURLConn.ReadTimeout = (int) m_dtOperationTimeout.TotalMilliseconds;
			aURLConn.AddRequestProperty("User-Agent", "Valralix Soap Client for Android");
			aURLConn.AddRequestProperty("SOAPAction", "http://tempuri.org/IWkObjectContract/" + sFuncName);
			aURLConn.AddRequestProperty("Content-type", "text/xml; charset=utf-8");
			// Keep-alive is requested only for plain connections; with an SSL context the server
			// is asked to close after the response.
			if (aSslContext == null)
			{
				aURLConn.AddRequestProperty("Connection", "keep-alive");
			}
			else
			{
				aURLConn.AddRequestProperty("Connection", "close");
			}
			aURLConn.DoInput = true;
			aURLConn.DoOutput = true;
			aURLConn.UseCaches = false;
			if (aSslContext != null)
			{
				// The cast assumes an HTTPS URL whenever the context has an SSL context; the
				// context itself serves as hostname verifier.
				var aSslURLConn = (HttpsURLConnection) aURLConn;
				aSslURLConn.SSLSocketFactory = aSslContext.SocketFactory;
				aSslURLConn.HostnameVerifier = aExecContext;
			}
			try
			{
				aURLConn.Connect();
			}
			catch (Exception e)
			{
				// NetworkOnMainThreadException passes through unchanged, so a call from the UI
				// thread stays recognizable as such; every other connect failure becomes
				// CWkRemoteConnectionTimeoutException.
				if (e is NetworkOnMainThreadException)
				{
					throw;
				}
				throw new CWkRemoteConnectionTimeoutException(e);
			}
			return new CCachedConn(aSslContext, aURLConn);
		}

		/// <summary>
		/// Sends one request and returns the parsed response, making at most two attempts. Each
		/// attempt uses one connection that the using block disposes afterwards. Only an
		/// IOException on a connection older than 5 seconds at the time of use leads to a second
		/// attempt, after all pools are cleared.
		/// </summary>
		private CWkSoapResponse SoapRequest(CWkSoapRequest aReq)
		{
			// If both attempts end in the retry path, the loop finishes with this empty text and
			// passes it to CWkSoapResponse.
			string sResult = "";
			// 2 Versuche machen wir
			for (int nAttempts = 0; nAttempts < 2; nAttempts++)
			{
				bool bSended = false;
				// Both times start equal, so an IOException before a connection was obtained gives
				// an age near 0 and is reported as a connection error.
				var dtCreated = System.DateTime.Now;
				var dtBeforeGet = System.DateTime.Now;
				try
				{
					// Hier cachen wir die angefrage Verbindung
					using (CCachedConn aCachedConn = GetConnection(aReq.XmlFunc.GetName(), m_aExecContext))
					{
						dtCreated = aCachedConn.m_dtCreated;
						dtBeforeGet = System.DateTime.Now;
						string sSoapRequest = aReq.SaveXmlString();

						// Übertragung der Daten
						using (StreamWriter aPostWriter = new StreamWriter(aCachedConn.m_aURLConn.OutputStream, Encoding.UTF8))
						{
							aPostWriter.Write(sSoapRequest);
						}
						bSended = true;
						// Reading ResponseCode waits for the server's reply; from this point on, a
						// read timeout counts as a timeout after sending.
						if ((int) aCachedConn.m_aURLConn.ResponseCode != 200)
						{
							System.Exception ex = null;
							try
							{
								using (StreamReader aPostReader = new StreamReader(aCachedConn.m_aURLConn.ErrorStream, Encoding.UTF8))
								{
									sResult = aPostReader.ReadToEnd().ToString();
								}
							}
							catch (System.Exception exStreamReader)
							{
								CWkLog.Error("Fehler beim Lesen Http-ErrorStream:\r\n" + CWkLog.GetLog(exStreamReader));
								ex = new CWkRemoteException(string.Format("Http Fehler {0} beim Übertragen von Daten:\r\n{1}", aCachedConn.m_aURLConn.ResponseCode, aCachedConn.m_aURLConn.ResponseMessage));
							}
							// Status 500 with a readable error body is not thrown here: the body
							// is returned below, and CWkSoapResponse turns a SOAP fault in it into
							// the matching remote exception. Example: 404 with body "x" throws
							// with "x", while 404 with an empty body uses ResponseMessage.
							if (ex == null && (int) aCachedConn.m_aURLConn.ResponseCode != 500)
							{
								ex = new CWkRemoteException(string.Format("Http Fehler {0} beim Übertragen von Daten:\r\n{1}", aCachedConn.m_aURLConn.ResponseCode, string.IsNullOrEmpty(sResult) ? aCachedConn.m_aURLConn.ResponseMessage : sResult));
							}
							// DEBUG: Temporär zu Debug-Zwecken
							if (CWkRemoting.LogHttpStatusList.Contains((int) aCachedConn.m_aURLConn.ResponseCode))
							{
								CWkRemoting.LogHttpRequest((int) aCachedConn.m_aURLConn.ResponseCode, sSoapRequest, sResult);
							}
							if (ex != null)
							{
								CWkLog.Error(string.Format("HttpStatus:{0}\r\n", aCachedConn.m_aURLConn.ResponseCode) + CWkLog.GetLog(ex));
								throw ex;
							}
						}
						else
						{
							// Lesen der Antwort
							try
							{
								using (StreamReader aPostReader = new StreamReader(aCachedConn.m_aURLConn.InputStream, Encoding.UTF8))
								{
									sResult = aPostReader.ReadToEnd().ToString();
								}
							}
							catch (System.Exception exStreamReader)
							{
								CWkLog.Error("Fehler beim Lesen Http-InputStream:\r\n" + CWkLog.GetLog(exStreamReader));
								throw;
							}
							if (CWkRemoting.LogHttpStatusList.Contains((int) aCachedConn.m_aURLConn.ResponseCode))
							{
								CWkRemoting.LogHttpRequest((int) aCachedConn.m_aURLConn.ResponseCode, sSoapRequest, sResult);
							}
						}
					}
				}
				catch (Java.IO.IOException e)
				{
					// Example: a reply that takes longer than 10 s after a complete write becomes
					// CWkRemoteRequestTimeoutException, and no retry is made.
					if (bSended && e is SocketTimeoutException)
					{
						// Jeden Fall in dem wir erfolgreich gesendet haben soll hier als "Antwort-Timeout" zurück gegeben werden
						throw new CWkRemoteRequestTimeoutException(e);
					}
					// War die Verbindung noch frisch, dann wird der IO-Fehler als Verbindungsfehler gemeldet
					if ((dtBeforeGet - dtCreated).TotalSeconds < 5)
					{
						// Example: a connection created 3 s before use gives 3 < 5 and this error;
						// one created 20 s before use skips it and triggers the retry.
						throw new CWkRemoteException("Verbindungsfehler", e);
					}
					// Sonst war die gecachte Verbindung vermutlich veraltet: alle verwerfen und nochmal versuchen
					RemoveAllCachedConnections();
					continue;
				}
				// Reached only when the attempt finished without exception; exceptions other than
				// IOException leave the method without a retry.
				break;
			}

			return new CWkSoapResponse(sResult);
		}

		/// <summary>
		/// Empty registration data is sent unencrypted, while the result is always decrypted before
		/// it is returned.
		/// </summary>
		public string RegisterClient(string sRegistrationData)
	    {
		   	if (sRegistrationData.Length > 0)
				m_aCrypt.EncryptCommunicationData(ref sRegistrationData);
	 	    
		    m_aReqRegisterClient.SetParameters(sRegistrationData);
		    string sResult = SoapRequest(m_aReqRegisterClient).XmlResult.GetValueString();

		    m_aCrypt.DecryptCommunicationData(ref sResult);
			
		    return sResult;
	    }
		
		public string Create(string sObjCreateCreds)
		{
			// Delegates to OnCreate in the base class, passing Create2 as the step that performs
			// the actual request.
			return OnCreate(sObjCreateCreds, Create2);
		}

		/// <summary>
		/// Ends any current session first and keeps the plain credentials, because
		/// EncryptCommunicationData replaces the string through ref. Both the plain credentials and
		/// the decrypted result go to OnChangeSession, and m_sSessionId is returned as it stands
		/// afterwards.
		/// </summary>
		private string Create2(string sObjCreateCreds)
		{
			Delete();

			string sPlainCreateCreds = sObjCreateCreds; 
		    m_aCrypt.EncryptCommunicationData(ref sObjCreateCreds);
		    m_aReqCreate.SetParameters(sObjCreateCreds);
		    string sResult = SoapRequest(m_aReqCreate).XmlResult.GetValueString();

		    m_aCrypt.DecryptCommunicationData(ref sResult);
		    OnChangeSession(sPlainCreateCreds, sResult);
		    return m_sSessionId;
		}

		/// <summary>
		/// Sends Delete only while a session id is set. Errors are logged, not thrown, and the
		/// finally block clears the session state in every case, so the local session ends even
		/// when the server call fails.
		/// </summary>
		public void Delete()
		{
			try 
			{
	   			if (m_sSessionId != "")
		   		{
					m_aReqDelete.SetParameters(GetRequestId());
					SoapRequest(m_aReqDelete);
		   		}
	  		}
	   		catch (System.Exception e)
	   		{
		 		CWkLog.Error(e);
	   		}
	   		finally
	   		{
		  		OnChangeSession("", "");
			}
		}

		public void ContinueLastRequest()
		{
			OnContinueLastReq(true);
		}

		public bool LastRequestToBeContinued
		{ get {return m_bLastReqToBeContinued;} }

		public string SessionId
		{ get {return m_sSessionId;} }

		public string CreateCreds
		{ get {return m_sObjCreateCreds;} }

		/// <summary>
		/// Getters send the request id and the field id. GetFieldBool and GetFieldString read the
		/// result element directly; the others convert its text with GetResultValue in invariant
		/// culture, for example "3.5" becomes 3.5 in GetFieldDouble.
		/// </summary>
		public bool GetFieldBool(int nFieldId)
	    {
		    m_aReqGetFieldBool.SetParameters(GetRequestId(), nFieldId);
		    return SoapRequest(m_aReqGetFieldBool).XmlResult.GetValueBool();
	    }
		
	    /// <summary>
	    /// The Long operation maps to int; a result outside the int range, such as "3000000000",
	    /// makes GetResultValue throw ArgumentException.
	    /// </summary>
	    public int GetFieldLong(int nFieldId)
	    {
		    m_aReqGetFieldLong.SetParameters(GetRequestId(), nFieldId);
			int aValue;
		    SoapRequest(m_aReqGetFieldLong).GetResultValue<int>(out aValue);
		    return aValue;
	    }
		
	    /// <summary>
	    /// Same for short: "40000" exceeds the range and fails the conversion.
	    /// </summary>
	    public short GetFieldShort(int nFieldId)
	    {
		    m_aReqGetFieldShort.SetParameters(GetRequestId(), nFieldId);
			short aValue;
		    SoapRequest(m_aReqGetFieldShort).GetResultValue<short>(out aValue);
		    return aValue;
	    }
		
	    public string GetFieldString(int nFieldId)
	    {
		    m_aReqGetFieldString.SetParameters(GetRequestId(), nFieldId);
		    return SoapRequest(m_aReqGetFieldString).XmlResult.GetValueString();
	    }
		
	    public double GetFieldDouble(int nFieldId)
	    {
		    m_aReqGetFieldDouble.SetParameters(GetRequestId(), nFieldId);
			double aValue;
		    SoapRequest(m_aReqGetFieldDouble).GetResultValue<double>(out aValue);
		    return aValue;
	    }
		
	    public System.DateTime GetFieldDateTime(int nFieldId)
	    {
		    m_aReqGetFieldDateTime.SetParameters(GetRequestId(), nFieldId);
			System.DateTime aValue;
		    SoapRequest(m_aReqGetFieldDateTime).GetResultValue<System.DateTime>(out aValue);
		    return aValue;
	    }
		
	    /// <summary>
	    /// Setters discard the response, but constructing it still throws when the reply holds a
	    /// SOAP fault.
	    /// </summary>
	    public void SetFieldBool(int nFieldId, bool aValue)
	    {
		    m_aReqSetFieldBool.SetParameters(GetRequestId(), nFieldId, aValue);
		    SoapRequest(m_aReqSetFieldBool);
	    }
		
	    public void SetFieldLong(int nFieldId, int aValue)
	    {
		    m_aReqSetFieldLong.SetParameters(GetRequestId(), nFieldId, aValue);
		    SoapRequest(m_aReqSetFieldLong);
	    }
		
	    public void SetFieldShort(int nFieldId, short aValue)
	    {
		    m_aReqSetFieldShort.SetParameters(GetRequestId(), nFieldId, aValue);
		    SoapRequest(m_aReqSetFieldShort);
	    }
		
	    public void SetFieldString(int nFieldId, string aValue)
	    {
		    m_aReqSetFieldString.SetParameters(GetRequestId(), nFieldId, aValue);
		    SoapRequest(m_aReqSetFieldString);
	    }
		
	    public void SetFieldDouble(int nFieldId, double aValue)
	    {
		    m_aReqSetFieldDouble.SetParameters(GetRequestId(), nFieldId, aValue);
		    SoapRequest(m_aReqSetFieldDouble);
	    }
		
	    public void SetFieldDateTime(int nFieldId, System.DateTime aValue)
	    {
		    m_aReqSetFieldDateTime.SetParameters(GetRequestId(), nFieldId, aValue);
		    SoapRequest(m_aReqSetFieldDateTime);
	    }
		
	    public void CallFunction(int nFuncId)
	    {
		    m_aReqCallFunction.SetParameters(GetRequestId(), nFuncId);
		    SoapRequest(m_aReqCallFunction);
	    }
		
	    public object[] CallFunctionWithParams(int nFuncId, object[] arrParams)
	    {
		    m_aReqCallFunctionWithParams.SetParameters(GetRequestId(), nFuncId, arrParams);
		    SoapRequest(m_aReqCallFunctionWithParams);
		    return null;
	    }
		
	    public string CallFunctionWithStringInOut(int nFuncId, string sParam)
	    {
		    m_aReqCallFunctionWithStringInOut.SetParameters(GetRequestId(), nFuncId, sParam);
		    return SoapRequest(m_aReqCallFunctionWithStringInOut).XmlResult.GetValueString();
	    }
		
	    public string Function(string sFunc, string sParam)
	    {
		    m_aReqFunction.SetParameters(GetRequestId(), sFunc, sParam);
		    return SoapRequest(m_aReqFunction).XmlResult.GetValueString();
	    }
		
	    /// <summary>
	    /// Ends the server session if one exists and swallows any exception, so disposal does not
	    /// fail; Delete itself also clears the local session state.
	    /// </summary>
	    public void Dispose()
	    {
		    // Schließt die offene Session
		    try
		    {
			    if (SessionId != "")
				    Delete();
		    }
		    catch
		    {}
	    }
	}
}
