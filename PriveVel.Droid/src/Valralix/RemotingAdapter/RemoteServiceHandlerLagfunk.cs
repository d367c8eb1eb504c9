/*
 * Connects the app to the Lagfunk remoting server. A lazily created single
 * RemoteServiceHandlerLagfunk takes the login parameters and installs an SSL execution context on
 * CLagFunkSession. The single CRemoteFunctions instance then sends an RF_LOGIN call, and the
 * handler returns either the server's XML output or the error. CRemoteFunctions keeps each
 * response in the static CRemoteFunctionsBase.xmlOutput, so the login and the read of that output
 * happen together under one lock. Disconnect sends RF_LOGOUT and clears the stored login info.
 */
using System;
using System.IO;
using JalreRio;
using Valralix.Remoting;
using Valralix.RemotingUtils;

namespace Valralix.RemotingAdapter
{
	public class RemoteServiceHandlerLagfunk : RemoteServiceHandlerLagfunkBase, IWkRemotingHandler, IDisposable
	{
		#region  Implementations
		private static readonly Lazy<RemoteServiceHandlerLagfunk> lazyInstance = new Lazy<RemoteServiceHandlerLagfunk>(() => { return new RemoteServiceHandlerLagfunk(); });
		/// <summary>
		/// Serializes Connect's login and its read of the shared static XML output, so one caller
		/// cannot pick up another caller's response.
		/// </summary>
		private static readonly object xmlOutputLock = new object();
		public static RemoteServiceHandlerLagfunk Instance()
		{
			return lazyInstance.Value;
		}

		/// <summary>The single instance, as WkEnvironment.GetRemotingHandler asks for it.</summary>
		public static RemoteServiceHandlerLagfunk Create()
		{
			return Instance();
		}

		public object GetBase()
		{
			return CRemoteFunctions.GetInstance();
		}

		void IWkRemotingHandler.SetURL(string url)
		{
			base.SetURL(url);
		}

		/// <summary>
		/// The parameters are positional: login prefix, user name, password, branch-group id,
		/// keystore value, alias. Missing trailing entries leave the first three fields at their
		/// earlier values and the rest empty, so a three-element array logs in with an empty
		/// nlsgId. Returns status 0 with the XML output as Data, or -1 with the CWkErr as Data.
		/// </summary>
		public WkRemotingResult Connect(params string[] par)
		{
			string keystorePwd = string.Empty;
			string nlsgId = string.Empty;
			string alias = string.Empty;

			if (par != null)
			{
				if (par.Length > 0)
				{
					m_loginPrefix = par[0];
				}
				if (par.Length > 1)
				{
					m_name = par[1];
				}
				if (par.Length > 2)
				{
					m_pwd = par[2];
				}

				if (par.Length > 3)
				{
					nlsgId = par[3];
				}
				if (par.Length > 4)
				{
					keystorePwd = par[4];
				}
				if (par.Length > 5)
				{
					alias = par[5];
				}
			}
			// The context is stored on CLagFunkSession before ExchangeUserData runs, and the fifth
			// parameter goes to the key store type setting.
			SetSslContext(alias, keystorePwd);
			var rfc = CRemoteFunctions.GetInstance();
			CWkErr err;
			lock (xmlOutputLock)
			{
				err = rfc.ExchangeUserData(m_loginPrefix, m_name, m_pwd, nlsgId);
				if (err.Status != CWkErr.OK)
				{
					var err2 = new WkRemotingResult(-1);
					err2.Data = err;
					return err2;
				}
				var res = new WkRemotingResult(0);
				res.Data = rfc.getXmlOutput();
				return res;
			}
		}

		public virtual WkRemotingResult CallFunction(string function, params string[] par)
		{
			// Always throws, naming the requested function in the message.
			throw new Exception("RemotingAdapter invalid CallFunction " + function);
		}

		System.IO.Stream IWkRemotingHandler.GetStream(string[] par)
		{
			return base.GetStream(par);
		}
		public void Disconnect()
		{
			CWkErr err; var rfc = CRemoteFunctions.GetInstance(); 
			err = rfc.Logout();
		}

		public void SetSslContext(string alias, string PKCStype)
		{
			// Builds the server URL from the base URL plus a fixed path, and the zero TimeSpan
			// sets no wait time for user actions. The finished context replaces whatever context
			// CLagFunkSession held before.
			string serverUrl = m_Url.ToString() + global::CWKLNG.NOWKT("/ValralixMDEServer");
			var sslBuilder = new CWkSslStringBuilder();
			sslBuilder.SetAndroidAlias(alias);
			sslBuilder.SetAndroidPrivateKeyStoreType(PKCStype);

			var context = CWkRemoting.CreateExecContext();
			context.URLString = serverUrl;
			context.WaitOnUserActionTimeout = new TimeSpan(0L);
			context.TranspAuthSSL = sslBuilder.ToString();
			CLagFunkSession.RemotingExecContext = context;
		}

		#endregion
		#region IDisposable Support

		bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				disposedValue = true;
			}
		}
		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}

namespace Valralix.RemotingAdapter
{
	public class CRemoteFunctions : CRemoteFunctionsBase
	{
		public static CRemoteFunctions GetInstance()
		{
			return Nested.instance;
		}

		/// <summary>
		/// A nested class ensures thread safty and lazyness. The nested class is only
		/// loaded at the first access of Instance. Usually you will also have to implement
		/// a double-checked lock but that does not hold when a nested singleton is used.
		/// </summary>
		private class Nested
		{
			internal static readonly CRemoteFunctions instance = new CRemoteFunctions();
			// Ensure static initializer of Singleton
			private Nested() { }
		}

			public bool IsLocked
			{
				get
				{
					return CLagFunkSessionBase.IsLocked;
				}
			}

			public CRemoteFunctions() : base()
			{
				// Wires the base class's call delegate to CLagFunkSession.CallLagFunkFunction.
				CLagFunkSessionCallLagFunkFunction = new CLagFunkSession_CallLagFunkFunction(CLagFunkSession.CallLagFunkFunction);
			}
			
			/// <summary>
			/// Sends RF_LOGOUT with whatever XML the shared envelope generator currently holds and
			/// resets the remote session. It then parses the server status from the response into
			/// err and clears user and password.
			/// </summary>
			public CWkErr Logout()
			{
				CWkErr err = new CWkErr();
				var generator = SoapEnvelopGenerator.getInstance();
			CRemoteFunctionsBase.xmlOutput = CLagFunkSession.CallLagFunkFunction(RemFunc.RF_LOGOUT, generator.XmlInput);
				CLagFunkSession.ResetRemote();
				readServerStatus(err);

				CLagFunkSession.SetLoginInfo("", "");

				return err;
			} // Logout()

			/// <summary>
			/// CallLagFunkFunction RF_LOGIN
			/// </summary>
			/// <param name="loginPrefix">login Prefix</param>
			/// <param name="strUser">user</param>
			/// <param name="strPassword">password</param>
			/// <param name="nlsg">Niederlassungsgruppe</param>
			/// <returns>success code</returns>
			public CWkErr ExchangeUserData(string loginPrefix, string strUser, 
				string strPassword, string nlsg)
			{
				CWkErr err = new CWkErr();
				CLagFunkSession.SetLoginInfo(strUser, strPassword);
				CLagFunkSession.SetLoginPrefix(loginPrefix);

				var generator = SoapEnvelopGenerator.getInstance();
				generator.AddItem(SoapEnvelopGenerator.PRINT_LOCATION, CLagFunkSession.PrinterLocation);
				generator.AddItem(SoapEnvelopGenerator.NIEDERLASSUNG_ID, nlsg);

				string smsg = generator.XmlInput;
				// An empty or null response counts as no connection and yields NOT_OK without
				// parsing. The database type is read only after an OK status on a non-empty
				// response.
				CRemoteFunctionsBase.xmlOutput = CLagFunkSession.CallLagFunkFunction(RemFunc.RF_LOGIN, smsg);

				if (!String.IsNullOrEmpty(CRemoteFunctionsBase.xmlOutput))
				{
					this.readServerStatus(err);
				}
				else
				{
					err.Status = CWkErr.NOT_OK;
					err.Message = "Keine Verbindung zum Lagfunk-Server";
				}
				if (err.Status == CWkErr.OK &&
					!String.IsNullOrEmpty(CRemoteFunctionsBase.xmlOutput))
				{
					// get Datastore-Type
					this.getDatabaseType();
				}

				return err;
			} //ExchangeUserData(string, string, string, string)
		} // CRemoteFunctions
}
