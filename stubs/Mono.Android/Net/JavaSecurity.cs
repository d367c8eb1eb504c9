// Stand-in for java.security, javax.net.ssl and android.security.KeyChain of Mono.Android: keys,
// certificates, trust and TLS go to System.Security.Cryptography and System.Net.Security; the
// device's key chain is the current user's certificate store.
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Net509 = System.Security.Cryptography.X509Certificates;

namespace Java.Security
{
	public partial interface IPrincipal : Android.Runtime.IJavaObject
	{
	}

	public partial interface IKey : Android.Runtime.IJavaObject
	{
	}

	public partial interface IPrivateKey : IKey
	{
	}

	/// <summary>The private key of a certificate from the key chain.</summary>
	internal class PrivateKeyImpl : Java.Lang.Object, IPrivateKey
	{
		internal PrivateKeyImpl(X509Certificate2 certificate)
		{
			Certificate = certificate;
		}

		/// <summary>The certificate that holds the key.</summary>
		internal X509Certificate2 Certificate { get; private set; }
	}

	public partial class SecureRandom : Java.Lang.Object
	{
	}

	/// <summary>An in-memory key store of certificates with their keys.</summary>
	public partial class KeyStore : Java.Lang.Object
	{
		public partial interface ILoadStoreParameter : Android.Runtime.IJavaObject
		{
		}

		private readonly Dictionary<string, X509Certificate2> entries = new Dictionary<string, X509Certificate2>();

		private KeyStore()
		{
		}

		/// <summary>Every type is kept the same way, in memory.</summary>
		public static KeyStore GetInstance(string type)
		{
			// An unknown type also gives a store here, where Java throws KeyStoreException.
			return new KeyStore();
		}

		/// <summary>Starts the store empty.</summary>
		public void Load(ILoadStoreParameter param)
		{
			entries.Clear();
		}

		public void SetKeyEntry(string alias, IKey key, char[] password, Java.Security.Cert.X509Certificate[] chain)
		{
			PrivateKeyImpl privateKey = key as PrivateKeyImpl;
			// Java keeps the key with the whole chain, but only one certificate is kept per alias
			// here: the key-chain certificate behind the key, else chain[0]. The rest of the chain
			// and the password are ignored.
			entries[alias] = privateKey != null ? privateKey.Certificate : chain[0].Certificate;
		}

		internal IEnumerable<X509Certificate2> Certificates
		{
			get { return entries.Values; }
		}
	}
}

namespace Java.Security.Cert
{
	/// <summary>An X.509 certificate.</summary>
	public partial class X509Certificate : Java.Lang.Object
	{
		internal X509Certificate(X509Certificate2 certificate)
		{
			Certificate = certificate;
		}

		internal X509Certificate2 Certificate { get; private set; }
	}

	public partial class CertificateException : Java.Lang.Exception
	{
		public CertificateException(string message) : base(message)
		{
		}
	}
}

namespace Javax.Net.Ssl
{
	using Java.Security;
	using Java.Security.Cert;

	public partial interface ITrustManager : Android.Runtime.IJavaObject
	{
	}

	public partial interface IX509TrustManager : ITrustManager
	{
		void CheckClientTrusted(X509Certificate[] chain, string authType);
		void CheckServerTrusted(X509Certificate[] chain, string authType);
		X509Certificate[] GetAcceptedIssuers();
	}

	public partial interface IKeyManager : Android.Runtime.IJavaObject
	{
	}

	public partial interface ISSLSession : Android.Runtime.IJavaObject
	{
	}

	public partial interface IHostnameVerifier : Android.Runtime.IJavaObject
	{
		bool Verify(string hostname, ISSLSession session);
	}

	public partial class SSLHandshakeException : Java.IO.IOException
	{
		public SSLHandshakeException(string message) : base(message)
		{
		}
	}

	/// <summary>The peer's certificate of a TLS connection.</summary>
	internal class SSLSessionImpl : Java.Lang.Object, ISSLSession
	{
		internal SSLSessionImpl(X509Certificate2 peerCertificate)
		{
			PeerCertificate = peerCertificate;
		}

		internal X509Certificate2 PeerCertificate { get; private set; }
	}

	/// <summary>Accepts a host name that the peer certificate names.</summary>
	internal class DefaultHostnameVerifierImpl : Java.Lang.Object, IHostnameVerifier
	{
		public bool Verify(string hostname, ISSLSession session)
		{
			SSLSessionImpl impl = session as SSLSessionImpl;
			return impl != null && impl.PeerCertificate != null && impl.PeerCertificate.MatchesHostname(hostname);
		}
	}

	/// <summary>Checks chains against the system's roots, or against a key store's certificates.</summary>
	internal class X509TrustManagerImpl : Java.Lang.Object, IX509TrustManager
	{
		private readonly KeyStore anchors;

		internal X509TrustManagerImpl(KeyStore anchors)
		{
			this.anchors = anchors;
		}

		public void CheckClientTrusted(X509Certificate[] chain, string authType)
		{
			Check(chain);
		}

		public void CheckServerTrusted(X509Certificate[] chain, string authType)
		{
			Check(chain);
		}

		private void Check(X509Certificate[] chain)
		{
			if (chain == null || chain.Length == 0)
				throw new CertificateException("Empty certificate chain");
			using (X509Chain builder = new X509Chain())
			{
				builder.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
				for (int i = 1; i < chain.Length; i++)
					builder.ChainPolicy.ExtraStore.Add(chain[i].Certificate);
				if (anchors != null)
				{
					builder.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
					foreach (X509Certificate2 anchor in anchors.Certificates)
						builder.ChainPolicy.CustomTrustStore.Add(anchor);
				}
				if (!builder.Build(chain[0].Certificate))
				{
					string status = builder.ChainStatus.Length > 0 ? builder.ChainStatus[0].StatusInformation : "untrusted";
					throw new CertificateException("Trust anchor for certification path not found: " + status);
				}
			}
		}

		public X509Certificate[] GetAcceptedIssuers()
		{
			List<X509Certificate> issuers = new List<X509Certificate>();
			if (anchors != null)
			{
				foreach (X509Certificate2 anchor in anchors.Certificates)
					issuers.Add(new X509Certificate(anchor));
			}
			else
			{
				using (X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
				{
					store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
					foreach (X509Certificate2 root in store.Certificates)
						issuers.Add(new X509Certificate(root));
				}
			}
			return issuers.ToArray();
		}
	}

	/// <summary>Presents the certificates (with keys) of a key store as client certificates.</summary>
	internal class X509KeyManagerImpl : Java.Lang.Object, IKeyManager
	{
		internal X509KeyManagerImpl(IEnumerable<X509Certificate2> certificates)
		{
			Certificates = new List<X509Certificate2>(certificates);
		}

		internal List<X509Certificate2> Certificates { get; private set; }
	}

	public partial class TrustManagerFactory : Java.Lang.Object
	{
		private KeyStore anchors;

		private TrustManagerFactory()
		{
		}

		public static string DefaultAlgorithm
		{
			get { return "PKIX"; }
		}

		public static TrustManagerFactory GetInstance(string algorithm)
		{
			// Any algorithm name is accepted, where Java throws NoSuchAlgorithmException for an
			// unknown one.
			return new TrustManagerFactory();
		}

		/// <summary>null selects the system's trust anchors.</summary>
		public void Init(KeyStore ks)
		{
			anchors = ks;
		}

		public ITrustManager[] GetTrustManagers()
		{
			return new ITrustManager[] { new X509TrustManagerImpl(anchors) };
		}
	}

	public partial class KeyManagerFactory : Java.Lang.Object
	{
		private KeyStore store;

		private KeyManagerFactory()
		{
		}

		public static string DefaultAlgorithm
		{
			get { return "X509"; }
		}

		public static KeyManagerFactory GetInstance(string algorithm)
		{
			// As with trust managers, any algorithm is accepted, and Init below ignores the
			// password.
			return new KeyManagerFactory();
		}

		public void Init(KeyStore ks, char[] password)
		{
			store = ks;
		}

		public IKeyManager[] GetKeyManagers()
		{
			return new IKeyManager[] { new X509KeyManagerImpl(store != null ? store.Certificates : new X509Certificate2[0]) };
		}
	}

	public partial class SSLSocketFactory : Java.Lang.Object
	{
		internal SSLSocketFactory(SSLContext context)
		{
			Context = context;
		}

		internal SSLContext Context { get; private set; }
	}

	/// <summary>The key and trust managers a TLS connection uses.</summary>
	public partial class SSLContext : Java.Lang.Object
	{
		private SSLContext()
		{
		}

		internal IKeyManager[] KeyManagers { get; private set; }
		internal ITrustManager[] TrustManagers { get; private set; }

		/// <summary>The protocol versions are those System.Net.Security negotiates.</summary>
		public static SSLContext GetInstance(string protocol)
		{
			return new SSLContext();
		}

		public void Init(IKeyManager[] km, ITrustManager[] tm, SecureRandom random)
		{
			KeyManagers = km ?? new IKeyManager[0];
			TrustManagers = tm;
		}

		public SSLSocketFactory SocketFactory
		{
			get { return new SSLSocketFactory(this); }
		}
	}

	/// <summary>
	/// An https connection: the server's chain goes to the trust managers of the SSL context
	/// (default: the system's roots), the host name to the hostname verifier.
	/// </summary>
	public partial class HttpsURLConnection : Java.Net.HttpURLConnection
	{
		private static readonly IHostnameVerifier defaultHostnameVerifier = new DefaultHostnameVerifierImpl();

		internal HttpsURLConnection(Uri uri) : base(uri)
		{
			HostnameVerifier = defaultHostnameVerifier;
			SSLSocketFactory = DefaultSSLSocketFactory;
		}

		public static IHostnameVerifier DefaultHostnameVerifier
		{
			get { return defaultHostnameVerifier; }
		}

		public SSLSocketFactory SSLSocketFactory { get; set; }
		public IHostnameVerifier HostnameVerifier { get; set; }

		internal override void ConfigureSsl(SslClientAuthenticationOptions options)
		{
			SSLContext context = SSLSocketFactory != null ? SSLSocketFactory.Context : null;
			ITrustManager[] trustManagers = context != null && context.TrustManagers != null
				? context.TrustManagers : DefaultTrustManagers();
			if (context != null)
			{
				Net509.X509CertificateCollection clientCertificates = new Net509.X509CertificateCollection();
				foreach (IKeyManager keyManager in context.KeyManagers)
				{
					X509KeyManagerImpl impl = keyManager as X509KeyManagerImpl;
					if (impl != null)
						foreach (X509Certificate2 certificate in impl.Certificates)
							clientCertificates.Add(certificate);
				}
				options.ClientCertificates = clientCertificates;
			}
			IHostnameVerifier verifier = HostnameVerifier;
			options.RemoteCertificateValidationCallback = (sender, certificate, chain, errors) =>
			{
				if (certificate == null)
					return false;
				X509Certificate2 peer = new X509Certificate2(certificate);
				List<X509Certificate> javaChain = new List<X509Certificate> { new X509Certificate(peer) };
				// The issuers passed on come from the chain .NET built, not from the list the
				// server sent, which is what Java's CheckServerTrusted gets.
				if (chain != null)
					for (int i = 1; i < chain.ChainElements.Count; i++)
						javaChain.Add(new X509Certificate(chain.ChainElements[i].Certificate));
				try
				{
					foreach (ITrustManager trustManager in trustManagers)
					{
						IX509TrustManager x509 = trustManager as IX509TrustManager;
						if (x509 != null)
							x509.CheckServerTrusted(javaChain.ToArray(), "RSA");
					}
				}
				catch (CertificateException)
				{
					return false;
				}
				return verifier == null || verifier.Verify(options.TargetHost, new SSLSessionImpl(peer));
			};
		}

		private static ITrustManager[] DefaultTrustManagers()
		{
			TrustManagerFactory factory = TrustManagerFactory.GetInstance(TrustManagerFactory.DefaultAlgorithm);
			factory.Init(null);
			return factory.GetTrustManagers();
		}
	}
}

namespace Android.Security
{
	using Java.Security;
	using Java.Security.Cert;

	public partial interface IKeyChainAliasCallback : Android.Runtime.IJavaObject
	{
		void Alias(string alias);
	}

	public partial class KeyChainException : Java.Lang.Exception
	{
		public KeyChainException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// The device's key chain: here the current user's personal certificate store. An alias is a
	/// certificate's friendly name, or its thumbprint when it has none.
	/// </summary>
	public static partial class KeyChain
	{
		private static string AliasOf(X509Certificate2 certificate)
		{
			return string.IsNullOrEmpty(certificate.FriendlyName) ? certificate.Thumbprint : certificate.FriendlyName;
		}

		private static List<X509Certificate2> Certificates()
		{
			List<X509Certificate2> result = new List<X509Certificate2>();
			using (X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
			{
				try
				{
					store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
				}
				catch (System.Security.Cryptography.CryptographicException)
				{
					return result;
				}
				foreach (X509Certificate2 certificate in store.Certificates)
					if (certificate.HasPrivateKey)
						result.Add(certificate);
			}
			return result;
		}

		private static X509Certificate2 Find(string alias)
		{
			foreach (X509Certificate2 certificate in Certificates())
				if (AliasOf(certificate) == alias)
					return certificate;
			// Android's GetPrivateKey and GetCertificateChain give null for an unknown alias, but
			// this stub throws KeyChainException.
			throw new KeyChainException("No key found for alias: " + alias);
		}

		public static X509Certificate[] GetCertificateChain(Android.Content.Context context, string alias)
		{
			X509Certificate2 certificate = Find(alias);
			List<X509Certificate> chain = new List<X509Certificate>();
			using (X509Chain builder = new X509Chain())
			{
				builder.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
				builder.Build(certificate);
				foreach (X509ChainElement element in builder.ChainElements)
					chain.Add(new X509Certificate(element.Certificate));
			}
			if (chain.Count == 0)
				chain.Add(new X509Certificate(certificate));
			return chain.ToArray();
		}

		public static IPrivateKey GetPrivateKey(Android.Content.Context context, string alias)
		{
			return new PrivateKeyImpl(Find(alias));
		}

		/// <summary>
		/// Where the device asks the user, the first certificate whose key type is wanted is chosen;
		/// with none, the answer is null (cancelled). The answer comes on another thread.
		/// </summary>
		public static void ChoosePrivateKeyAlias(Android.App.Activity activity, IKeyChainAliasCallback response,
			string[] keyTypes, IPrincipal[] issuers, string host, int port, string alias)
		{
			// The issuers, host, port and suggested alias are ignored in the choice here.
			string chosen = null;
			foreach (X509Certificate2 certificate in Certificates())
			{
				string keyType = certificate.GetKeyAlgorithmParameters() != null ? KeyTypeOf(certificate) : "";
				if (keyTypes == null || keyTypes.Length == 0 || Array.IndexOf(keyTypes, keyType) >= 0)
				{
					chosen = AliasOf(certificate);
					break;
				}
			}
			Task.Run(() => response.Alias(chosen));
		}

		private static string KeyTypeOf(X509Certificate2 certificate)
		{
			switch (certificate.PublicKey.Oid.Value)
			{
				case "1.2.840.113549.1.1.1": return "RSA";
				case "1.2.840.10040.4.1": return "DSA";
				case "1.2.840.10045.2.1": return "EC";
				default: return "";
			}
		}
	}
}
