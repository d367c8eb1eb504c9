using System;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Text;
using System.Net.Http;
using Xamarin.Forms;
using PriveVel.Droid.HttpUtils;
using JalreRio;
using System.Net.Security;
using System.Net.Cache;

#if NEU_ANDROID
#elif NEU_ANDROID_XNO
#else
using ZXing;
#endif

namespace PriveVel.Droid.HttpUtils
{
    /******************************/
    /* WkAndroidWebClient         */
    /******************************/
    /**
	* @brief eine Webclient Klasse, die über das .Net WebClient-Interface JalreRio.IWkWebClient
	* mit der Welt außerhalb der App kommunizieren kann
	*/
    public class WkAndroidWebClient : IWkWebClient
    {
        private class KeyChainHandler : Java.Lang.Object, Android.Security.IKeyChainAliasCallback
        {
            private KeyChainHandler()
            {
                IsInit = false;
            }

            private class Nested
            {
                private Nested()
                {
                }

                internal static readonly KeyChainHandler instance = new KeyChainHandler();
            }
            public static KeyChainHandler Instance
            {
                get
                {
                    return Nested.instance;
                }
            }
            public bool IsInit
            {
                get; private set;
            }
            public void Alias(String alias)
            {
                if (String.IsNullOrEmpty(alias))
                {   // Dialog abgebrochen
                    IsInit = false;
                    return;
                }
                else
                {
                    WkEnvironment.Instance.Logger.log(LNG.DE("Alias '{0}' ausgewählt.", alias ?? ""));
                    using (WkProperty properties = WkProperty.GetInstance(WkEnvironment.Instance.KOMM_INI_FILE))
                    {
                        if (properties != null)
                        {
                            properties.Set(WkEnvironment.Instance.KOMM_CERT_ALIAS_SECTION, WkEnvironment.Instance.KOMM_CERT_ALIAS_ENTRY, alias);
                            properties.Save();
                        }
                    }
                }
                IsInit = false;
            }
            public void ChoosePrivateKeyAlias()
            {
                if (IsInit)
                    return;
                IsInit = true;
                try
                {
                    WkEnvironment.Instance.Logger.log("KeyChain.ChoosePrivateKeyAlias");
                    WkEnvironment.Instance.Logger.Flush();
                    Android.Security.KeyChain.ChoosePrivateKeyAlias(WkActivity.Instance, this, new string[] { "RSA", "DSA" }, null, null, -1, "");
                }
                catch (Exception e1)
                {
                    IsInit = false;
                    WkEnvironment.Instance.Logger.log("KeyChain.ChoosePrivateKeyAlias " + e1);
                    WkEnvironment.Instance.Logger.Flush();
                    return;
                }
            }
        }

        private static bool m_bStaticHttpParametersInitialized = false;
        public string PKCStype { get; set; }

        //*********************************
        //* public methodes
        //*********************************
        public void Download(JalreRio.WkUrl url, string targetfile, EventHandler downloadCompleted)
        {
            InitStaticHttpParameters();

            JalreRio.WkEnvironment.Instance.Logger.log("DownloadAsync() Start");
            WebClient WkWebClient = new System.Net.WebClient();

            WkWebClient.DownloadDataCompleted += new System.Net.DownloadDataCompletedEventHandler(
                (s, e) =>
                {
                    try
                    {
                        byte[] result = e.Result;
                        if (result != null)
                        {
                            using (Java.IO.FileOutputStream data = new Java.IO.FileOutputStream(JalreRio.WkEnvironment.Instance.GetUpdateDir() + targetfile))
                            {
                                data.Write(result);
                                data.Close();
                            }
                        }
                    }
                    catch (Exception Exception)
                    {
                        JalreRio.WkEnvironment.Instance.Logger.error("WkAndroidWebClient.Download: " + Exception.Message);
                    }
                    finally
                    {
                        WkWebClient.Dispose();
                    }
                    downloadCompleted(this, new EventArgs());
                });
            Uri uri = new Uri(url.GetFileUrlString());
            WkWebClient.DownloadDataAsync(uri);
        }
        //***** 
        public int Download(JalreRio.WkUrl url, string targetfile)
        {
            InitStaticHttpParameters();
            JalreRio.WkEnvironment.Instance.Logger.log("Download() Start targetfile=" + targetfile);
            using (var WkWebClient = new System.Net.WebClient())
            {
                byte[] data = WkWebClient.DownloadData(url.GetFileUrlString());
                using (Java.IO.FileOutputStream output = new Java.IO.FileOutputStream(JalreRio.WkEnvironment.Instance.GetUpdateDir() + targetfile))
                {
                    output.Write(data);
                    output.Close();
                }
                return data.Length;
            }
        }
        //***** 
        public byte[] Download(JalreRio.WkUrl url)
        {
            InitStaticHttpParameters();
            try
            {
                using (var WkWebClient = new System.Net.WebClient())
                {
                    JalreRio.WkEnvironment.Instance.Logger.log("Download() Start b 1 " + url.GetFileUrlString());
                    byte[] data = WkWebClient.DownloadData(url.GetFileUrlString());
                    JalreRio.WkEnvironment.Instance.Logger.log("Download() Start b done");
                    return data;
                }
            }
            catch (Exception e1)
            {
                JalreRio.WkEnvironment.Instance.Logger.log("Download() Start b Exception " + e1.Message);
            }
            return (null);
        }
        //***** 
        public int SendGetHttp(string strUrl, byte[] bUploadData, StringBuilder downloadData)
        {
            InitStaticHttpParameters();

            Android.Net.Http.AndroidHttpClient client = Android.Net.Http.AndroidHttpClient.NewInstance("Android", WkActivity.Instance);
            try
            {
                Org.Apache.Http.Client.Methods.HttpPost post = new Org.Apache.Http.Client.Methods.HttpPost(strUrl);
                post.SetHeader("Accept", "*/*");
                Org.Apache.Http.Params.BasicHttpParams basicHttpParams = new Org.Apache.Http.Params.BasicHttpParams();
                Org.Apache.Http.Params.HttpProtocolParams.SetVersion(basicHttpParams, Org.Apache.Http.HttpVersion.Http11);
                post.Params = basicHttpParams;
                client.Params.SetBooleanParameter("http.tcp.nodelay", true);
                client.Params.SetIntParameter("http.socket.buffer-size", 25000);
                post.Entity = new Org.Apache.Http.Entity.ByteArrayEntity(bUploadData);
                Org.Apache.Http.IHttpResponse response = client.Execute(post);
                Org.Apache.Http.IHttpEntity entity = response.Entity;
                using (Stream istream = entity.Content)
                {
                    while (true)
                    {
                        int ch = istream.ReadByte();
                        if (ch < 0)
                            break;
                        downloadData.Append((char)ch);
                    }
                }
            }
            finally
            {
                // When HttpClient instance is no longer needed, shut down the connection manager to ensure immediate deallocation of all system resources
                client.Close();
                client.ConnectionManager.Shutdown();
                client.Dispose();
            }
            return downloadData.Length;
        }
        //***** 
        public int SendGetHttps(string strUrl, byte[] bUploadData, StringBuilder downloadData, string strHost)
        {
            InitStaticHttpParameters();
            HttpWebResponse Response = null;

            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(strUrl);
            webReq.Method = "POST";
            webReq.ContentType = "text/html";
            webReq.CachePolicy = WebRequest.DefaultCachePolicy;
            string SenderId = "123";
            webReq.Headers.Add("sender-id", SenderId);
            if (!String.IsNullOrEmpty(strHost))
            {
                webReq.Host = strHost;
            }

            webReq.ContentLength = bUploadData.Length;
            webReq.KeepAlive = false;
            webReq.UserAgent = null;
            webReq.Timeout = 99999;
            webReq.ReadWriteTimeout = 99999;
            webReq.ServicePoint.MaxIdleTime = 99999;
            System.IO.Stream s1 = webReq.GetRequestStream();
            s1.Write(bUploadData, 0, bUploadData.Length);
            s1.Close();

            Response = (HttpWebResponse)webReq.GetResponse();
            if (Response.IsFromCache == true)
            {
                JalreRio.WkEnvironment.Instance.Logger.warn("Data cached! from " + strUrl);
            }
            using (StreamReader strReader = new StreamReader(Response.GetResponseStream()))
            {
                string data = strReader.ReadToEnd();
                downloadData.Append(data);
            }

            if (Response != null)
                Response.GetResponseStream().Close();

            return downloadData.Length;
        }

        public int InitRemotingCerts(string alias, string PKCStype)
        {
            if (String.IsNullOrEmpty(PKCStype))
            {
                return 0;
            }
            Javax.Net.Ssl.SSLContext sslContext = null;
            Javax.Net.Ssl.IKeyManager[] keyManagers = new Javax.Net.Ssl.IKeyManager[0];
            Java.Security.Cert.X509Certificate[] chain = null;
            try
            {
                chain = Android.Security.KeyChain.GetCertificateChain(WkActivity.Instance, alias);
            }
            catch (Android.Security.KeyChainException)
            {
                try
                {
                    KeyChainHandler.Instance.ChoosePrivateKeyAlias();
                }
                catch (Exception)
                {
                    return (-2);
                }
                return (-1);
            }
            if (chain == null)
            {
                KeyChainHandler.Instance.ChoosePrivateKeyAlias();
                return (-1);
            }
            Java.Security.IPrivateKey pk = Android.Security.KeyChain.GetPrivateKey(WkActivity.Instance, alias);
            Java.Security.Cert.X509Certificate cert = chain[0];
            Java.Security.Cert.CertificateFactory cf = Java.Security.Cert.CertificateFactory.GetInstance(CWKLNG.NOWKT("X.509"));
            Java.Security.KeyStore keyStore = Java.Security.KeyStore.GetInstance(PKCStype);
            keyStore.Load(null);
            keyStore.SetKeyEntry(alias, pk, null, chain);
            Java.Security.KeyStore trustStore = Java.Security.KeyStore.GetInstance(CWKLNG.NOWKT("BKS"));
            trustStore.Load(null, null);

            Javax.Net.Ssl.KeyManagerFactory keyManagerFactory = Javax.Net.Ssl.KeyManagerFactory.GetInstance(Javax.Net.Ssl.KeyManagerFactory.DefaultAlgorithm);

            keyManagerFactory.Init(keyStore, null);
            keyManagers = keyManagerFactory.GetKeyManagers();

            Javax.Net.Ssl.ITrustManager[] trustManagers = null;

            sslContext = Javax.Net.Ssl.SSLContext.GetInstance(CWKLNG.NOWKT("TLS"));
            sslContext.Init(keyManagers, trustManagers, null);

            Javax.Net.Ssl.HttpsURLConnection.DefaultSSLSocketFactory = sslContext.SocketFactory;
            return (1);
        }
        //*****  
        //*****
        public int UploadFileHttps(string strUrl, string fileName, byte[] bUploadData, StringBuilder downloadData, string strHost)
        {
            InitStaticHttpParameters();
            return UploadFileHttp(strUrl, fileName, bUploadData, downloadData, strHost);
        }
        //*****
        //*****
        public int UploadFileHttp(string strUrl, string fileName, byte[] bUploadData, StringBuilder downloadData, string strHost)
        {
            int res = -1;
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(strUrl);
                Java.IO.DataOutputStream dataOutputStream = null;

                String lineEnd = "\r\n";
                String twoHyphens = "--";
                String boundary = "*****";

                Java.Net.URL url = new Java.Net.URL(strUrl);
                httpWebRequest.Method = "POST";
                httpWebRequest.KeepAlive = true;
                httpWebRequest.UserAgent = null;
                httpWebRequest.ContentType = "multipart/form-data;boundary=" + boundary;
                httpWebRequest.Headers.Add("uploaded_file", fileName);
                if (!String.IsNullOrEmpty(strHost))
                {
                    httpWebRequest.Host = strHost;
                }

                dataOutputStream = new Java.IO.DataOutputStream(httpWebRequest.GetRequestStream());
                dataOutputStream.WriteBytes(twoHyphens + boundary + lineEnd);
                dataOutputStream.WriteBytes("Content-Disposition: form-data; name=\"uploaded_file\";filename=\"" + fileName + "\"" + lineEnd);
                dataOutputStream.WriteBytes(lineEnd);
                dataOutputStream.Write(bUploadData);
                dataOutputStream.WriteBytes(lineEnd);
                dataOutputStream.WriteBytes(twoHyphens + boundary + twoHyphens + lineEnd);

                dataOutputStream.Flush();
                dataOutputStream.Close();

                var response = httpWebRequest.GetResponse();

                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    string data = sr.ReadToEnd();
                    downloadData.Append(data);
                }
                res = bUploadData.Length;
                response.GetResponseStream().Close();
            }
            catch (Exception e1)
            {
                string err = e1.ToString();
                res = -2;
            }
            return res;
        }
        //*****
        //*****
        public int DownloadHttpsClientCert(string strUrl, string strProxy, string userName, string passWord, StringBuilder downloadData)
        {
            JalreRio.WkLogger log = JalreRio.WkEnvironment.Instance.Logger;
            Javax.Net.Ssl.IKeyManager[] keyManagers = new Javax.Net.Ssl.IKeyManager[0];
            if (!String.IsNullOrEmpty(PKCStype))
            {
                string alias = JalreRio.WkEnvironment.Instance.GetClientCertAlias();
                Java.Security.Cert.X509Certificate[] chain = null;
                try
                {
                    chain = Android.Security.KeyChain.GetCertificateChain(WkActivity.Instance, alias);
                }
                catch (Android.Security.KeyChainException e1)
                {
                    try
                    {
                        JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("KeyChainHandler.Instance.ChoosePrivateKeyAlias()"));
                        JalreRio.WkEnvironment.Instance.Logger.Flush();
                        KeyChainHandler.Instance.ChoosePrivateKeyAlias();
                    }
                    catch (Exception eXX)
                    {
                        return (-2);
                    }
                    return (-1);
                }
                if (chain == null)
                {
                    KeyChainHandler.Instance.ChoosePrivateKeyAlias();
                    return (-1);
                }
                Java.Security.IPrivateKey pk = Android.Security.KeyChain.GetPrivateKey(WkActivity.Instance, alias);
                Java.Security.Cert.X509Certificate cert = chain[0];
                Java.Security.Cert.CertificateFactory cf = Java.Security.Cert.CertificateFactory.GetInstance(CWKLNG.NOWKT("X.509"));
                Java.Security.KeyStore keyStore = Java.Security.KeyStore.GetInstance(PKCStype);
                keyStore.Load(null);
                keyStore.SetKeyEntry(alias, pk, null, chain);
                Java.Security.KeyStore trustStore = Java.Security.KeyStore.GetInstance(CWKLNG.NOWKT("BKS"));
                trustStore.Load(null, null);

                Javax.Net.Ssl.KeyManagerFactory keyManagerFactory = Javax.Net.Ssl.KeyManagerFactory.GetInstance(Javax.Net.Ssl.KeyManagerFactory.DefaultAlgorithm);

                keyManagerFactory.Init(keyStore, null);
                keyManagers = keyManagerFactory.GetKeyManagers();
            }
            Javax.Net.Ssl.ITrustManager[] trustManagers = null;

            Javax.Net.Ssl.SSLContext sslContext = Javax.Net.Ssl.SSLContext.GetInstance(CWKLNG.NOWKT("TLS"));
            sslContext.Init(keyManagers, trustManagers, null);

            InitStaticHttpParameters();
            string err = null;
            Java.Net.URLConnection connection = null;
            try
            {
                Java.Net.URL url = new Java.Net.URL(strUrl);
                Javax.Net.Ssl.HttpsURLConnection.DefaultSSLSocketFactory = sslContext.SocketFactory;
                connection = url.OpenConnection();

                if (connection is Java.Net.HttpURLConnection)
                    ((Java.Net.HttpURLConnection)connection).RequestMethod = "GET";
                connection.ConnectTimeout = 25000;
                connection.ReadTimeout = 25000;
                connection.DoInput = true;
                connection.DoOutput = false;
                connection.AddRequestProperty(CWKLNG.NOWKT("Accept"), CWKLNG.NOWKT("text/html, text/*, */*"));

                Java.Net.HttpStatus status = Java.Net.HttpStatus.Accepted;
                if (connection is Java.Net.HttpURLConnection)
                {
                    status = ((Java.Net.HttpURLConnection)connection).ResponseCode;
                    if (
                        (status == Java.Net.HttpStatus.BadRequest)
                        || (status == Java.Net.HttpStatus.NotAcceptable)
                        || (status == Java.Net.HttpStatus.NotAuthoritative)
                        )
                    {
                        StringBuilder data = new StringBuilder();
                        using (Stream errStream = ((Java.Net.HttpURLConnection)connection).ErrorStream)
                        {
                            using (StreamReader strReader = new StreamReader(errStream))
                            {
                                int c = strReader.Read();
                                while (c != -1)
                                {
                                    data.Append((char)c);
                                    c = strReader.Read();
                                }
                            }
                            errStream.Close();
                        }
                        JalreRio.WkEnvironment.Instance.Logger.error(JalreRio.LNG.DE("Fehler beim Aufruf der URL '{0}'", strUrl) + CWKLNG.CR + data);

                        return (-(int)status);
                    }
                }
                using (Stream ins1 = connection.InputStream)
                {
                    using (StreamReader strReader = new StreamReader(ins1))
                    {
                        int c = strReader.Read();
                        while (c != -1)
                        {
                            downloadData.Append((char)c);
                            c = strReader.Read();
                        }
                    }
                    ins1.Close();
                }
            }
            catch (Exception e1)
            {
                err = e1.ToString();
            }
            if (connection != null)
            {
                if (connection is Java.Net.HttpURLConnection)
                {
                    try
                    {
                        ((Java.Net.HttpURLConnection)connection).Disconnect();
                    }
                    catch { }
                    finally
                    {
                        connection.Dispose();
                    }
                }
            }
            if (!String.IsNullOrEmpty(err))
            {
                throw new JalreRio.WkException(err);
            }
            return downloadData.Length;
        }
        //*****
        //*****
        public byte[] DownloadHttpsClientCert(string strUrl, string strProxy, string userName, string passWord)
        {
            JalreRio.WkLogger log = JalreRio.WkEnvironment.Instance.Logger;
            Javax.Net.Ssl.IKeyManager[] keyManagers = new Javax.Net.Ssl.IKeyManager[0];
            Java.IO.ByteArrayOutputStream bout = null;

            if (!String.IsNullOrEmpty(PKCStype))
            {
                string alias = "";
                JalreRio.WkProperty properties = JalreRio.WkProperty.GetInstance(CWKLNG.NOWKT("INI_Kommunikation.txt"));
                if (properties != null)
                {
                    alias = properties.GetString(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("ClientCertAlias"), "");
                }
                Java.Security.Cert.X509Certificate[] chain = null;
                try
                {
                    chain = Android.Security.KeyChain.GetCertificateChain(WkActivity.Instance, alias);
                }
                catch (Android.Security.KeyChainException e1)
                {
                    try
                    {
                        JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("KeyChainHandler.Instance.ChoosePrivateKeyAlias()"));
                        JalreRio.WkEnvironment.Instance.Logger.Flush();
                        KeyChainHandler.Instance.ChoosePrivateKeyAlias();
                    }
                    catch (Exception eXX)
                    {
                        return null;
                    }
                    return null;
                }
                if (chain == null)
                {
                    KeyChainHandler.Instance.ChoosePrivateKeyAlias();
                    return null;
                }
                Java.Security.IPrivateKey pk = Android.Security.KeyChain.GetPrivateKey(WkActivity.Instance, alias);
                Java.Security.Cert.X509Certificate cert = chain[0];
                Java.Security.Cert.CertificateFactory cf = Java.Security.Cert.CertificateFactory.GetInstance(CWKLNG.NOWKT("X.509"));
                Java.Security.KeyStore keyStore = Java.Security.KeyStore.GetInstance(PKCStype);
                keyStore.Load(null);
                keyStore.SetKeyEntry(alias, pk, null, chain);
                Java.Security.KeyStore trustStore = Java.Security.KeyStore.GetInstance(CWKLNG.NOWKT("BKS"));
                trustStore.Load(null, null);

                Javax.Net.Ssl.KeyManagerFactory keyManagerFactory = Javax.Net.Ssl.KeyManagerFactory.GetInstance(Javax.Net.Ssl.KeyManagerFactory.DefaultAlgorithm);

                keyManagerFactory.Init(keyStore, null);
                keyManagers = keyManagerFactory.GetKeyManagers();
            }
            Javax.Net.Ssl.ITrustManager[] trustManagers = null;

            Javax.Net.Ssl.SSLContext sslContext = Javax.Net.Ssl.SSLContext.GetInstance(CWKLNG.NOWKT("TLS"));
            sslContext.Init(keyManagers, trustManagers, null);

            InitStaticHttpParameters();
            string err = null;
            Javax.Net.Ssl.HttpsURLConnection connection = null;
            try
            {
                Java.Net.URL url = new Java.Net.URL(strUrl);
                Javax.Net.Ssl.HttpsURLConnection.DefaultSSLSocketFactory = sslContext.SocketFactory;
                connection = (Javax.Net.Ssl.HttpsURLConnection)url.OpenConnection();

                connection.RequestMethod = "GET";
                connection.ConnectTimeout = 25000;
                connection.ReadTimeout = 25000;
                connection.DoInput = true;
                connection.DoOutput = false;
                connection.AddRequestProperty(CWKLNG.NOWKT("Accept"), CWKLNG.NOWKT("text/html, text/*, */*"));

                Java.Net.HttpStatus status = connection.ResponseCode;
                if (
                    (status == Java.Net.HttpStatus.BadRequest)
                    || (status == Java.Net.HttpStatus.NotAcceptable)
                    || (status == Java.Net.HttpStatus.NotAuthoritative)
                    )
                {
                    StringBuilder data = new StringBuilder();
                    using (Stream errStream = connection.ErrorStream)
                    {
                        using (StreamReader strReader = new StreamReader(errStream))
                        {
                            int c = strReader.Read();
                            while (c != -1)
                            {
                                data.Append((char)c);
                                c = strReader.Read();
                            }
                        }
                        errStream.Close();
                    }
                    JalreRio.WkEnvironment.Instance.Logger.error(JalreRio.LNG.DE("Fehler beim Aufruf der URL '{0}'", strUrl) + CWKLNG.CR + data);

                    return null;
                }
                bout = new Java.IO.ByteArrayOutputStream(100000);
                using (Stream ins1 = connection.InputStream)
                {
                    int c = ins1.ReadByte();
                    while (c != -1)
                    {
                        bout.Write(c);
                        c = ins1.ReadByte();
                    }
                    ins1.Close();
                }
            }
            catch (Exception e1)
            {
                err = e1.ToString();
            }
            if (connection != null)
            {
                try
                {
                    connection.Disconnect();
                }
                catch { }
                finally
                {
                    connection.Dispose();
                }
            }
            if (!String.IsNullOrEmpty(err))
            {
                throw new JalreRio.WkException(err);
            }
            if (bout == null)
                return null;
            return bout.ToByteArray();
        }

        //*****
        //*****
        public int SendGetHttpsClientCert(string strUrl, string strProxy, string userName, string passWord, byte[] bUploadData, StringBuilder downloadData)
        {
            JalreRio.WkLogger log = JalreRio.WkEnvironment.Instance.Logger;
            Javax.Net.Ssl.SSLContext sslContext = null;
            string alias = "";
            if (!String.IsNullOrEmpty(PKCStype))
            {
                try
                {
                    using (JalreRio.WkProperty properties = JalreRio.WkProperty.GetInstance(CWKLNG.NOWKT("INI_Kommunikation.txt")))
                    {
                        if (properties != null)
                        {
                            alias = properties.GetString(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("ClientCertAlias"), "");
                        }
                    }
                    Java.Security.Cert.X509Certificate[] chain = null;
                    try
                    {
                        JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("SendGetHttpsClientCert alias=") + alias);
                        chain = Android.Security.KeyChain.GetCertificateChain(WkActivity.Instance, alias);
                        if (JalreRio.WkEnvironment.Instance.Logger.DebugLevel >= 3) if (chain != null)
                        {
                            if (chain.Length > 0)
                            {
                                for (int i = 0; i < chain.Length; i++)
                                {
                                    Java.Security.Cert.X509Certificate cert = chain[i];
                                    JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("cert[") + i.ToString() + "] " + cert?.NotBefore + "  " + cert?.NotAfter + " '" + cert?.IssuerDN + "'  '" + cert?.GetIssuerUniqueID() + "\n" + cert);
                                }
                            }
                        }
                    }
                    catch (Android.Security.KeyChainException e1)
                    {
                        try
                        {
                            JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("KeyChainHandler.Instance.ChoosePrivateKeyAlias() Exception1: " + e1.Message));
                            JalreRio.WkEnvironment.Instance.Logger.Flush();
                            KeyChainHandler.Instance.ChoosePrivateKeyAlias();
                        }
                        catch (Exception eXX)
                        {
                            return (-2);
                        }
                        return (-1);
                    }
                    Java.Security.IPrivateKey pk = Android.Security.KeyChain.GetPrivateKey(WkActivity.Instance, alias);
                    Java.Security.KeyStore keyStore = null;
                    keyStore = Java.Security.KeyStore.GetInstance(PKCStype);
                    keyStore.Load(null);
                    keyStore.SetKeyEntry(alias, pk, null, chain);
                    Javax.Net.Ssl.KeyManagerFactory keyManagerFactory = Javax.Net.Ssl.KeyManagerFactory.GetInstance(Javax.Net.Ssl.KeyManagerFactory.DefaultAlgorithm);

                    keyManagerFactory.Init(keyStore, null);
                    Javax.Net.Ssl.IKeyManager[] keyManagers = keyManagerFactory.GetKeyManagers();

                    Javax.Net.Ssl.ITrustManager[] trustManagers = null;

                    sslContext = Javax.Net.Ssl.SSLContext.GetInstance(CWKLNG.NOWKT("TLS"));
                    sslContext.Init(keyManagers, trustManagers, null);
                }
                catch (Exception e1)
                {
                    JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("SendGetHttpsClientCert Exception2: " + e1.Message));
                }
            }

            Javax.Net.Ssl.HttpsURLConnection httpsConnection = null;
            InitStaticHttpParameters();
            string err = null;
            try
            {
                Java.Net.URL url = new Java.Net.URL(strUrl);
                if (sslContext != null)
                {
                    Javax.Net.Ssl.HttpsURLConnection.DefaultSSLSocketFactory = sslContext.SocketFactory;
                }
                httpsConnection = (Javax.Net.Ssl.HttpsURLConnection)url.OpenConnection();
                if (sslContext != null)
                {
                    httpsConnection.SSLSocketFactory = sslContext.SocketFactory;
                }
                httpsConnection.RequestMethod = "POST";
                httpsConnection.ConnectTimeout = 25000;
                httpsConnection.ReadTimeout = 25000;
                httpsConnection.DoInput = true;
                httpsConnection.DoOutput = true;
                httpsConnection.AddRequestProperty(CWKLNG.NOWKT("Accept"), CWKLNG.NOWKT("text/html, text/*"));
                httpsConnection.AddRequestProperty(CWKLNG.NOWKT("Content-Type"), CWKLNG.NOWKT("text/html"));
                httpsConnection.AddRequestProperty(CWKLNG.NOWKT("Content-Length"), bUploadData.Length.ToString());

                httpsConnection.Connect();
                Stream outStream = httpsConnection.OutputStream;
                outStream.Write(bUploadData, 0, bUploadData.Length);
                outStream.Close();

                Java.Net.HttpStatus status = httpsConnection.ResponseCode;
                if (
                    (status == Java.Net.HttpStatus.BadRequest)
                    || (status == Java.Net.HttpStatus.NotAcceptable)
                    || (status == Java.Net.HttpStatus.NotAuthoritative)
                    )
                {
                    StringBuilder data = new StringBuilder();
                    using (Stream errStream = httpsConnection.ErrorStream)
                    {
                        using (StreamReader strReader = new StreamReader(errStream))
                        {
                            int c = strReader.Read();
                            while (c != -1)
                            {
                                data.Append((char)c);
                                c = strReader.Read();
                            }
                        }
                    }
                    JalreRio.WkEnvironment.Instance.Logger.error(JalreRio.LNG.DE("Fehler beim Aufruf der URL '{0}'", strUrl) + CWKLNG.CR + data);

                    return (-1);
                }
                else
                {
                    using (Stream ins1 = httpsConnection.InputStream)
                    {
                        using (StreamReader strReader = new StreamReader(ins1))
                        {
                            int c = strReader.Read();
                            while (c != -1)
                            {
                                downloadData.Append((char)c);
                                c = strReader.Read();
                            }
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                err = e1.ToString();
                if (!String.IsNullOrEmpty(PKCStype))
                {
                    JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Communication Exception: " + PKCStype + " url=" + strUrl + "\n" + e1.Message));
                    if (e1 is Java.Security.Cert.CertificateException)
                    {
                        using (JalreRio.WkProperty properties = JalreRio.WkProperty.GetInstance(CWKLNG.NOWKT("INI_Kommunikation.txt")))
                        {
                            if (properties != null)
                            {
                                JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Reset ClientCertAlias - old: ") + alias);
                                properties.Set(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("ClientCertAlias"), "");
                            }
                        }
                    }
                }
            }
            finally
            {
                if (httpsConnection != null)
                {
                    try
                    {
                        httpsConnection.Disconnect();
                    }
                    catch { }
                    finally
                    {
                        httpsConnection.Dispose();
                    }
                }
            }
            if (!String.IsNullOrEmpty(err))
            {
                throw new JalreRio.WkException(err);
            }
            return (downloadData.Length);
        }

        //*****
        //*****
        public int UploadFileHttpsClientCert(string strUrl, string fileName, string strProxy, string userName, string passWord, byte[] bUploadData, StringBuilder downloadData)
        {
            JalreRio.WkLogger log = JalreRio.WkEnvironment.Instance.Logger;
            Javax.Net.Ssl.SSLContext sslContext = null;
            if (!String.IsNullOrEmpty(PKCStype))
            {
                string alias = "";
                using (JalreRio.WkProperty properties = JalreRio.WkProperty.GetInstance(CWKLNG.NOWKT("INI_Kommunikation.txt")))
                {
                    if (properties != null)
                    {
                        alias = properties.GetString(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("ClientCertAlias"), "");
                    }
                }
                Java.Security.Cert.X509Certificate[] chain = null;
                try
                {
                    chain = Android.Security.KeyChain.GetCertificateChain(WkActivity.Instance, alias);
                }
                catch (Android.Security.KeyChainException e1)
                {
                    try
                    {
                        JalreRio.WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("KeyChainHandler.Instance.ChoosePrivateKeyAlias()"));
                        JalreRio.WkEnvironment.Instance.Logger.Flush();
                        KeyChainHandler.Instance.ChoosePrivateKeyAlias();
                    }
                    catch (Exception eXX)
                    {
                        return (-2);
                    }
                    return (-1);
                }
                Java.Security.IPrivateKey pk = Android.Security.KeyChain.GetPrivateKey(WkActivity.Instance, alias);
                Java.Security.KeyStore keyStore = null;
                keyStore = Java.Security.KeyStore.GetInstance(PKCStype);
                keyStore.Load(null);
                keyStore.SetKeyEntry(alias, pk, null, chain);
                Javax.Net.Ssl.KeyManagerFactory keyManagerFactory = Javax.Net.Ssl.KeyManagerFactory.GetInstance(Javax.Net.Ssl.KeyManagerFactory.DefaultAlgorithm);

                keyManagerFactory.Init(keyStore, null);
                Javax.Net.Ssl.IKeyManager[] keyManagers = keyManagerFactory.GetKeyManagers();

                Javax.Net.Ssl.ITrustManager[] trustManagers = null;

                sslContext = Javax.Net.Ssl.SSLContext.GetInstance(CWKLNG.NOWKT("TLS"));
                sslContext.Init(keyManagers, trustManagers, null);
            }
            Javax.Net.Ssl.HttpsURLConnection httpsConnection = null;
            InitStaticHttpParameters();
            string err = null;
            int res = -1;
            try
            {
                String lineEnd = CWKLNG.NOWKT("\r\n");
                String twoHyphens = CWKLNG.NOWKT("--");
                String boundary = CWKLNG.NOWKT("*****");
                Java.IO.DataOutputStream dataOutputStream = null;

                Java.Net.URL url = new Java.Net.URL(strUrl);
                if (sslContext != null)
                {
                    Javax.Net.Ssl.HttpsURLConnection.DefaultSSLSocketFactory = sslContext.SocketFactory;
                }
                httpsConnection = (Javax.Net.Ssl.HttpsURLConnection)url.OpenConnection();

                if (sslContext != null)
                {
                    httpsConnection.SSLSocketFactory = sslContext.SocketFactory;
                }
                httpsConnection.RequestMethod = CWKLNG.NOWKT("POST");
                httpsConnection.ConnectTimeout = 25000;
                httpsConnection.ReadTimeout = 25000;
                httpsConnection.DoInput = true;
                httpsConnection.DoOutput = true;
                httpsConnection.UseCaches = false;

                httpsConnection.RequestMethod = CWKLNG.NOWKT("POST");
                httpsConnection.SetRequestProperty(CWKLNG.NOWKT("Connection"), CWKLNG.NOWKT("Keep-Alive"));
                httpsConnection.SetRequestProperty(CWKLNG.NOWKT("ENCTYPE"), CWKLNG.NOWKT("multipart/form-data"));
                httpsConnection.SetRequestProperty(CWKLNG.NOWKT("Content-Type"), CWKLNG.NOWKT("multipart/form-data;boundary=") + boundary);
                httpsConnection.SetRequestProperty(CWKLNG.NOWKT("uploaded_file"), fileName);

                dataOutputStream = new Java.IO.DataOutputStream(httpsConnection.OutputStream);
                dataOutputStream.WriteBytes(twoHyphens + boundary + lineEnd);
                dataOutputStream.WriteBytes(CWKLNG.NOWKT("Content-Disposition: form-data; name=\"uploaded_file\";filename=\"") + fileName + CWKLNG.NOWKT("\"") + lineEnd);
                dataOutputStream.WriteBytes(lineEnd);
                dataOutputStream.Write(bUploadData);
                dataOutputStream.WriteBytes(lineEnd);
                dataOutputStream.WriteBytes(twoHyphens + boundary + twoHyphens + lineEnd);

                Java.Net.HttpStatus status = httpsConnection.ResponseCode;
                string msg = httpsConnection.ResponseMessage;


                if (status == Java.Net.HttpStatus.Ok)
                    res = bUploadData.Length;

                if (
                    (status == Java.Net.HttpStatus.BadRequest)
                    || (status == Java.Net.HttpStatus.NotAcceptable)
                    || (status == Java.Net.HttpStatus.NotAuthoritative)
                    )
                {
                    StringBuilder data = new StringBuilder();
                    using (Stream errStream = httpsConnection.ErrorStream)
                    {
                        using (StreamReader strReader = new StreamReader(errStream))
                        {
                            int c = strReader.Read();
                            while (c != -1)
                            {
                                data.Append((char)c);
                                c = strReader.Read();
                            }
                        }
                    }
                    JalreRio.WkEnvironment.Instance.Logger.error(JalreRio.LNG.DE("Fehler beim Aufruf der URL '{0}'", strUrl) + CWKLNG.CR + data);

                    return (-1);
                }

                dataOutputStream.Flush();
                dataOutputStream.Close();
            }
            catch (Exception e1)
            {
                err = e1.ToString();
            }
            finally
            {
                if (httpsConnection != null)
                {
                    try
                    {
                        httpsConnection.Disconnect();
                    }
                    catch { }
                    finally
                    {
                        httpsConnection.Dispose();
                    }
                }
            }
            if (!String.IsNullOrEmpty(err))
            {
                throw new JalreRio.WkException(err);
            }
            return (res);
        }
        //*****
        //*****
        public int SendGetHttpsCertFile(string strUrl, string strProxy, string userName, string passWord, byte[] bUploadData, StringBuilder downloadData)
        {
            string path = JalreRio.WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("wankotest11.pfx");
            string password = CWKLNG.NOWKT("<PFX_PASSWORD>");
            if (WkFileUtils.Exists(path) == false)
            {
                return (-1);
            }
            X509Certificate2 certificate = new X509Certificate2(path, password);

            HttpWebResponse Response = null;

            HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(strUrl);
            webReq.Method = "POST";
            webReq.ContentType = "text/html";
            string SenderId = "123";
            webReq.Headers.Add("sender-id", SenderId);
            if (!String.IsNullOrEmpty(userName) && !String.IsNullOrEmpty(passWord))
            {
                string up = userName + CWKLNG.NOWKT(":") + passWord;
                up = Convert.ToBase64String(Encoding.Default.GetBytes(up));
                webReq.Headers.Add("Authorization", CWKLNG.NOWKT("Basic ") + up);
                webReq.Credentials = new NetworkCredential(userName, passWord);
            }

            webReq.ContentLength = bUploadData.Length;
            webReq.KeepAlive = false;
            webReq.UserAgent = null;
            webReq.Timeout = 99999;
            webReq.ReadWriteTimeout = 99999;
            webReq.ServicePoint.MaxIdleTime = 99999;
            if (certificate != null)
            {
                webReq.ClientCertificates.Add(certificate);
            }

            InitStaticHttpParameters();

            System.IO.Stream s1 = webReq.GetRequestStream();
            s1.Write(bUploadData, 0, bUploadData.Length);
            s1.Close();

            Response = (HttpWebResponse)webReq.GetResponse();

            using (StreamReader strReader = new StreamReader(Response.GetResponseStream()))
            {
                string data = strReader.ReadToEnd();
                downloadData.Append(data);
            }
            if (Response != null)
                Response.GetResponseStream().Close();
            return downloadData.Length;
        }
        //*********************************
        //* private methodes 
        //*********************************

        private static void InitStaticHttpParameters()
        {
            if (m_bStaticHttpParametersInitialized == true)
            {
                return;
            }
            m_bStaticHttpParametersInitialized = true;
            ServicePointManager.ServerCertificateValidationCallback = delegate (object s, X509Certificate e, X509Chain c, SslPolicyErrors d) { return d == SslPolicyErrors.None; };
            try
            {
                WebRequest.DefaultCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            }
            catch
            {
            }
        }
    }

}
