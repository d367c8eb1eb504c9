/*
 * Prepares the connection settings for a remoting call on Android. It normalises the target URL.
 * For HTTPS it also builds an SSLContext: the client key comes from the Android KeyChain, and
 * server checks go to the platform's default trust manager and hostname verifier. Initialise works
 * as a state machine on State. When a client certificate is needed and no usable alias is known,
 * it opens the system alias chooser. It then polls a static flag until Alias delivers the user's
 * choice. Options in the Android section of the TranspAuthSSL XML override the defaults set by the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Valralix.Mobile.Utils;

using Android.App;
using Android.Runtime;
using Android.Security;
using Java.Security;
using Java.Security.Cert;

using Javax.Net.Ssl;

using Java.Net;


namespace Valralix.Remoting
{
    /// <summary>
    /// Interne Klasse CWkRemotingExecContextAndroidORiOS.
    /// </summary>
    class CWkRemotingExecContextAndroidORiOS : Java.Lang.Object, ITrustManager, IKeyChainAliasCallback, IHostnameVerifier, IWkRemotingExecContext, IX509TrustManager
    {
        private string m_sURL = "";

        public string URLString
        {
            get { return m_sURL; }
            set
            {
                string sURL = value.ToLower();
                int nHttpPos = sURL.IndexOf("http:");
                if (nHttpPos < 0)
                    nHttpPos = sURL.IndexOf("https:");
                if (nHttpPos >= 0)
                    m_sURL = value.Substring(nHttpPos);
                else
                    m_sURL = value;
            }
        }

        public ETranspAuth TranspAuth { get; set; }

        public string TranspAuthUsername { get; set; }

        public string TranspAuthPassword { get; set; }

        public string TranspAuthSSL { get; set; }

        public TimeSpan LogTime { get; set; }

        public TimeSpan ConnectionRenewTime { get; set; }

        public TimeSpan OperationTimeout { get; set; }

        public TimeSpan ConnectionTimeout { get; set; }

        public TimeSpan WaitOnUserActionTimeout { get; set; }

        /// <summary>
        /// Ruft die Schnittstelle ab, über die ein Client-Authentifizierungszertifikat bereitgestellt wird. Siehe auch Android.Security.KeyChain.ChoosePrivateKeyAlias
        /// </summary>  
        public object Activity
        {
            get { return m_aActivity; }
            // Any non-null value that is not an Android Activity throws InvalidCastException. The
            // stored Activity is passed to every KeyChain call in Initialise.
            set { m_aActivity = (Activity)value; }
        }
        private Activity m_aActivity;

        /// <summary>
        /// Ruft den Status des Kontextes ab: Gibt den aktuellen Status des Kontextes zurück Siehe auch Valralix.Remoting.Soap.CWkRemoteObject
        /// </summary>  
        public EState State { get; private set; }

        /// <summary>
        /// Built by Initialise only for HTTPS URLs. An HTTP setup leaves it untouched.
        /// </summary>
        internal Javax.Net.Ssl.SSLContext SslContext { get; private set; }

        internal URL Url { get; private set; }


        /// <summary>
        /// Callback from the KeyChain alias chooser opened in Initialise. Initialise reads a null
        /// or empty alias as a cancel. Clearing the flag ends Initialise's polling loop.
        /// </summary>
        public void Alias(string alias)
        {
            m_sSelectedAlias = alias;
            m_bWaitOnAliasSelection = false;
        }


        /// <summary>
        /// Wird ausgelöst... Siehe auch Android.Security.KeyChain.ChoosePrivateKeyAlias
        /// </summary>  
        /// <param name="chain">The chain</param>
        /// <param name="authType">The authType</param>
        public virtual void CheckClientTrusted(X509Certificate[] chain, string authType)
        {
        }

        /// <summary>
        /// Server certificates are checked by the platform's default X.509 trust manager, so the
        /// SSLContext built in Initialise accepts the same servers as the system store. If there is
        /// no default manager, the handshake is rejected with a CertificateException.
        /// </summary>
        public virtual void CheckServerTrusted(X509Certificate[] chain, string authType)
        {
            IX509TrustManager refDefaultTrustManager = GetDefaultTrustManager();
            if (refDefaultTrustManager == null)
                throw new CertificateException("Kein Standard-TrustManager verfügbar.");
            refDefaultTrustManager.CheckServerTrusted(chain, authType);
        }

        /// <summary>
        /// Reports the default manager's issuers, or an empty array when there is none.
        /// </summary>
        public virtual X509Certificate[] GetAcceptedIssuers()
        {
            IX509TrustManager refDefaultTrustManager = GetDefaultTrustManager();
            return refDefaultTrustManager != null ? refDefaultTrustManager.GetAcceptedIssuers() : new X509Certificate[0];
        }

        /// <summary>
        /// Host names are checked with the platform's default HTTPS verifier.
        /// </summary>
        public virtual bool Verify(string hostname, ISSLSession session)
        {
            return HttpsURLConnection.DefaultHostnameVerifier.Verify(hostname, session);
        }

        /// <summary>
        /// Built once and then cached. Initialising the factory with a null KeyStore makes it use
        /// the system default trust store, and only the first manager it returns is kept. Returns
        /// null if the factory yields none.
        /// </summary>
        private IX509TrustManager GetDefaultTrustManager()
        {
            if (m_aDefaultTrustManager == null)
            {
                TrustManagerFactory refTrustManagerFactory = TrustManagerFactory.GetInstance(TrustManagerFactory.DefaultAlgorithm);
                refTrustManagerFactory.Init((KeyStore)null);
                foreach (ITrustManager aTrustManager in refTrustManagerFactory.GetTrustManagers())
                {
                    m_aDefaultTrustManager = aTrustManager.JavaCast<IX509TrustManager>();
                    break;
                }
            }
            return m_aDefaultTrustManager;
        }

        public void Initialise()
        {
            X509Certificate[] arrCertificateChain = null;

            // If URLString has changed since the last call, a full rebuild is forced, so a context
            // set up for one server is not reused for another.
            if ((Url != null && Url.ToString() != URLString))
                State = EState.eNotInitialised;

            if (State == EState.eNotInitialised)
            {
                Url = new URL(URLString);

                // Plain HTTP needs no SSL setup.
                if (Url.Protocol != "https")

                {
                    State = EState.eInitialised;
                }
                else
                {
                    // Each tag found under Android overrides its matching field. An absent tag
                    // keeps the current value, which starts as the constructor default. An empty
                    // PrivateKeyStoreType turns client certificates off below.
                    CWkXml refAndroid = new CWkXml(TranspAuthSSL).GetSubTag("Android", false);

                    if (refAndroid != null)
                    {
                        CWkXml refKeyTypes = refAndroid.GetSubTag("KeyTypes", false);

                        if (refKeyTypes != null)
                        {
                            List<string> arrKeyTypesS = new List<string>();

                            for (CWkXml refKeyType = refKeyTypes.GetFirstChild(); refKeyType != null; refKeyType = refKeyType.GetNextTag())
                            {
                                arrKeyTypesS.Add(refKeyType.GetName());
                            }

                            m_arrKeyTypes = arrKeyTypesS.ToArray();
                        }


                        {
                            CWkXml refPrivateKeyStoreType = refAndroid.GetSubTag("PrivateKeyStoreType", out string sPrivateKeyStoreType, false);

                            if (refPrivateKeyStoreType != null)
                                m_sPrivateKeyStoreType = sPrivateKeyStoreType;
                        }


                        {
                            CWkXml refPrivateCertFactoryType = refAndroid.GetSubTag("PrivateCertFactoryType", out string sPrivateCertFactoryType, false);

                            if (refPrivateCertFactoryType != null)
                                m_sPrivateCertFactoryType = sPrivateCertFactoryType;
                        }

                        {
                            CWkXml refProtocolName = refAndroid.GetSubTag("ProtocolName", out string sProtocolName, false);

                            if (refProtocolName != null)
                                m_sProtocolName = sProtocolName;
                        }

                        {
                            CWkXml refAlias = refAndroid.GetSubTag("Alias", out string sAlias, false);

                            if (refAlias != null)
                                m_sSelectedAlias = sAlias;
                        }
                    }

                    // Client authentication is tried only when a key store type is set. A stored
                    // alias whose chain can be read skips the chooser. A KeyChainException, a null
                    // chain or an empty alias opens the system chooser and moves State to
                    // eWaitOnUserAction.
                    if (!string.IsNullOrEmpty(m_sPrivateKeyStoreType))
                    {
                        if (!string.IsNullOrEmpty(m_sSelectedAlias))
                        {
                            try
                            {
                                arrCertificateChain = KeyChain.GetCertificateChain(m_aActivity, m_sSelectedAlias);
                            }
                            catch (KeyChainException)
                            {
                            }
                        }

                        if (string.IsNullOrEmpty(m_sSelectedAlias) || arrCertificateChain == null)
                        {
                            m_bWaitOnAliasSelection = true;
                            State = EState.eWaitOnUserAction;
                            KeyChain.ChoosePrivateKeyAlias(m_aActivity, this, m_arrKeyTypes, m_arrPrivateKeyIssuers, null, -1, "");
                        }
                    }
                }
            }

            // Blocks the calling thread, checking once per second until Alias clears the flag or
            // WaitOnUserActionTimeout passes; with a 30 s timeout that is about 30 sleeps. On
            // timeout State stays eWaitOnUserAction, so the switch below throws. A later call then
            // resumes waiting without opening the chooser again, unless the URL has changed.
            if (State == EState.eWaitOnUserAction)
            {
                DateTime firstDateTime = DateTime.Now;
                while (m_bWaitOnAliasSelection)
                {
                    if (DateTime.Now - firstDateTime >= this.WaitOnUserActionTimeout) break;

                    Thread.Sleep(1000);
                }

                if (!m_bWaitOnAliasSelection)
                {
                    if (string.IsNullOrEmpty(m_sSelectedAlias))
                    {
                        State = EState.eCanceledByUser;
                    }
                    else
                    {
                        // Resetting to eNotInitialised lets the next block build the SSLContext
                        // with the chosen alias within this same call.
                        State = EState.eNotInitialised;
                    }
                }
            }

            if (State == EState.eNotInitialised)
            {
                if (Url.Protocol != "https")
                {
                    State = EState.eInitialised;
                }
                else
                {
                    IKeyManager[] arrKeyMeagers;

                    // The private key and its chain from KeyChain go into a new, empty in-memory
                    // store under the alias, with no password, so that KeyManagerFactory can offer
                    // them as the client certificate. A chain already read above is reused; after
                    // the chooser it is fetched here.
                    if (!string.IsNullOrEmpty(m_sPrivateKeyStoreType))
                    {
                        if (arrCertificateChain == null)
                            arrCertificateChain = KeyChain.GetCertificateChain(m_aActivity, m_sSelectedAlias);

                        IPrivateKey aPrivateKey = KeyChain.GetPrivateKey(m_aActivity, m_sSelectedAlias);

                        KeyStore aPrivateKeyStore = KeyStore.GetInstance(m_sPrivateKeyStoreType);
                        aPrivateKeyStore.Load(null);
                        aPrivateKeyStore.SetKeyEntry(m_sSelectedAlias, aPrivateKey, null, arrCertificateChain);

                        KeyManagerFactory refKeyManagerFactory = KeyManagerFactory.GetInstance(KeyManagerFactory.DefaultAlgorithm);
                        refKeyManagerFactory.Init(aPrivateKeyStore, null);
                        arrKeyMeagers = refKeyManagerFactory.GetKeyManagers();
                    }
                    else
                    {
                        // Without a key store type, the handshake offers no client certificate.
                        arrKeyMeagers = new IKeyManager[0];
                    }

                    SslContext = SSLContext.GetInstance(m_sProtocolName);
                    // This instance is the only trust manager, so server checks go through
                    // CheckServerTrusted.
                    SslContext.Init(arrKeyMeagers, new ITrustManager[] { this }, null);

                    State = EState.eInitialised;
                }
            }

            // Maps the final state to the caller's result. Only eInitialised returns normally;
            // every other state throws its matching exception.
            switch (State)
            {
                case EState.eInitialised:
                    break;
                case EState.eCanceledByUser:
                    throw new CWkCanceledByUserException();
                case EState.eWaitOnUserAction:
                    throw new CWkWaitOnUserActionException();
                default:
                    throw new CWkRemoteException("Soap Schnittstelle konnte nicht initialisiert werden.");
            }
        }

        internal CWkRemotingExecContextAndroidORiOS()
        {
            TranspAuth = ETranspAuth.eTranspAuthNone;
            TranspAuthUsername = "";
            TranspAuthPassword = "";

            this.LogTime = CWkRemoting.LogTime;
            this.ConnectionRenewTime = CWkRemoting.ConnectionRenewTime;
            this.OperationTimeout = CWkRemoting.OperationTimeout;
            this.ConnectionTimeout = CWkRemoting.ConnectionTimeout;

            TranspAuthSSL = "";
            Activity = null;

            // The wait for the user's alias choice defaults to the connection timeout.
            WaitOnUserActionTimeout = CWkRemoting.ConnectionTimeout;

            State = EState.eNotInitialised;

            // Defaults that apply until the Android section of TranspAuthSSL overrides them in
            // Initialise.
            m_arrKeyTypes = new string[] { "RSA", "DSA" };
            m_sPrivateKeyStoreType = "PKCS12";
            m_sPrivateCertFactoryType = "X.509";
            m_sProtocolName = "TLS";
            m_arrPrivateKeyIssuers = null;
            m_sSelectedAlias = "";
        }

        private string[] m_arrKeyTypes;
        private string m_sPrivateKeyStoreType;
        private string m_sPrivateCertFactoryType;
        private string m_sProtocolName;
        private Java.Security.IPrincipal[] m_arrPrivateKeyIssuers;
        private string m_sSelectedAlias;
        private IX509TrustManager m_aDefaultTrustManager;

        /// <summary>
        /// Static, so shared by every instance. Initialise sets it before opening the chooser, and
        /// Alias clears it.
        /// </summary>
        private static bool m_bWaitOnAliasSelection;
    }
}
