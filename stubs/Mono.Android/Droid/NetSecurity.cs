// Part of the Mono.Android stand-in: the java.net / java.security members the app head (010) uses
// beside those of Net/: URLConnection's members (as on Android, they belong to every connection; the
// only connections are HTTP ones), SetRequestProperty, the default SSL socket factory, the X.509
// certificate factory and certificate dates, KeyStore.Load(stream, password).
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Java.Net
{
	public abstract partial class URLConnection
	{
		HttpURLConnection Http => (HttpURLConnection)this;

		public int ConnectTimeout { get => Http.ConnectTimeout; set => Http.ConnectTimeout = value; }

		public int ReadTimeout { get => Http.ReadTimeout; set => Http.ReadTimeout = value; }

		public bool DoInput { get => Http.DoInput; set => Http.DoInput = value; }

		public bool DoOutput { get => Http.DoOutput; set => Http.DoOutput = value; }

		public Stream InputStream => Http.InputStream;

		public void AddRequestProperty(string field, string newValue) => Http.AddRequestProperty(field, newValue);

		public void SetRequestProperty(string field, string newValue) => Http.SetRequestProperty(field, newValue);
	}

	public partial class HttpURLConnection
	{
		/// <summary>Sets the request header, replacing the values it had.</summary>
		public new void SetRequestProperty(string field, string newValue)
		{
			requestProperties.RemoveAll(p => string.Equals(p.Key, field, StringComparison.OrdinalIgnoreCase));
			requestProperties.Add(new System.Collections.Generic.KeyValuePair<string, string>(field, newValue));
		}
	}
}

namespace Javax.Net.Ssl
{
	public partial class HttpsURLConnection
	{
		/// <summary>The socket factory (client certificates, trust) for connections opened from now on.</summary>
		public static SSLSocketFactory DefaultSSLSocketFactory { get; set; }
	}
}

namespace Java.Security
{
	public partial class KeyStore
	{
		/// <summary>Starts the store empty (the app loads no store file).</summary>
		public void Load(Stream stream, char[] password)
		{
			Load((ILoadStoreParameter)null);
		}
	}

	sealed class DistinguishedName : Java.Lang.Object, IPrincipal
	{
		readonly string m_Name;

		public DistinguishedName(string name)
		{
			m_Name = name;
		}

		public string Name => m_Name;

		public override string ToString() => m_Name;
	}
}

namespace Java.Security.Cert
{
	public partial class CertificateFactory : Java.Lang.Object
	{
		CertificateFactory(string type)
		{
			Type = type;
		}

		public string Type { get; }

		public static CertificateFactory GetInstance(string type)
		{
			if (type != "X.509")
				throw new CertificateException(type + " not found");
			return new CertificateFactory(type);
		}

		public X509Certificate GenerateCertificate(Stream inStream)
		{
			var ms = new MemoryStream();
			inStream.CopyTo(ms);
			return new X509Certificate(X509CertificateLoader.LoadCertificate(ms.ToArray()));
		}
	}

	public partial class X509Certificate
	{
		public Java.Util.Date NotBefore => new CertificateDate(Certificate.NotBefore);

		public Java.Util.Date NotAfter => new CertificateDate(Certificate.NotAfter);

		public Java.Security.IPrincipal IssuerDN => new Java.Security.DistinguishedName(Certificate.Issuer);

		/// <summary>The issuer's unique id bits; certificates of today carry none.</summary>
		public bool[] GetIssuerUniqueID() => null;
	}

	/// <summary>A validity date of a certificate.</summary>
	sealed class CertificateDate : Java.Util.Date
	{
		readonly DateTime m_Utc;

		public CertificateDate(DateTime time) : base(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			m_Utc = time.ToUniversalTime();
		}

		public override string ToString() => m_Utc.ToString("ddd MMM dd HH:mm:ss 'UTC' yyyy", System.Globalization.CultureInfo.InvariantCulture);
	}
}
