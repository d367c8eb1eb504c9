// Part of the Mono.Android stand-in: Android's Apache HTTP client (Android.Net.Http.AndroidHttpClient,
// Org.Apache.Http.*) as far as the app uses it — a POST with a byte body whose answer is read as a
// stream — handed on to System.Net.Http.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Org.Apache.Http;
using Org.Apache.Http.Client.Methods;
using Org.Apache.Http.Conn;
using Org.Apache.Http.Params;

namespace Org.Apache.Http
{
	public partial interface IHttpEntity
	{
		Stream Content { get; }
		long ContentLength { get; }
	}

	public partial interface IHttpResponse
	{
		IHttpEntity Entity { get; }
		int StatusCode { get; }
	}

	public sealed partial class HttpVersion : Java.Lang.Object
	{
		HttpVersion(Version version)
		{
			Version = version;
		}

		internal Version Version { get; }

		public static HttpVersion Http10 { get; } = new HttpVersion(new Version(1, 0));
		public static HttpVersion Http11 { get; } = new HttpVersion(new Version(1, 1));
	}

	sealed class StreamEntity : Java.Lang.Object, IHttpEntity
	{
		public StreamEntity(Stream content, long length)
		{
			Content = content;
			ContentLength = length;
		}

		public Stream Content { get; }
		public long ContentLength { get; }
	}

	sealed class Response : Java.Lang.Object, IHttpResponse
	{
		public Response(int status, IHttpEntity entity)
		{
			StatusCode = status;
			Entity = entity;
		}

		public IHttpEntity Entity { get; }
		public int StatusCode { get; }
	}
}

namespace Org.Apache.Http.Params
{
	public partial interface IHttpParams
	{
		IHttpParams SetBooleanParameter(string name, bool value);
		IHttpParams SetIntParameter(string name, int value);
		IHttpParams SetParameter(string name, Java.Lang.Object value);
		object GetParameter(string name);
	}

	public partial class BasicHttpParams : Java.Lang.Object, IHttpParams
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public IHttpParams SetBooleanParameter(string name, bool value) { m_Values[name] = value; return this; }
		public IHttpParams SetIntParameter(string name, int value) { m_Values[name] = value; return this; }
		public IHttpParams SetParameter(string name, Java.Lang.Object value) { m_Values[name] = value; return this; }
		public object GetParameter(string name) => m_Values.TryGetValue(name, out var v) ? v : null;
	}

	public static partial class HttpProtocolParams
	{
		public const string ProtocolVersion = "http.protocol.version";

		public static void SetVersion(IHttpParams @params, HttpVersion version)
		{
			@params.SetParameter(ProtocolVersion, version);
		}
	}
}

namespace Org.Apache.Http.Message
{
	public abstract partial class AbstractHttpMessage : Java.Lang.Object
	{
		internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>();

		public IHttpParams Params { get; set; } = new BasicHttpParams();

		public void SetHeader(string name, string value) => Headers[name] = value;

		/// <summary>
		/// Apache's addHeader keeps earlier headers of the same name and adds one more. Here it
		/// replaces them, exactly like SetHeader.
		/// </summary>
		public void AddHeader(string name, string value) => Headers[name] = value;
	}
}

namespace Org.Apache.Http.Entity
{
	public partial class ByteArrayEntity : Java.Lang.Object, IHttpEntity
	{
		internal readonly byte[] Bytes;

		public ByteArrayEntity(byte[] b)
		{
			Bytes = b ?? throw new Java.Lang.IllegalArgumentException("Source byte array may not be null");
		}

		public Stream Content => new MemoryStream(Bytes, false);

		public long ContentLength => Bytes.Length;
	}
}

namespace Org.Apache.Http.Client.Methods
{
	public abstract partial class HttpRequestBase : Org.Apache.Http.Message.AbstractHttpMessage
	{
		protected HttpRequestBase(string uri)
		{
			Uri = new Uri(uri);
		}

		public Uri Uri { get; }

		public abstract string Method { get; }
	}

	public abstract partial class HttpEntityEnclosingRequestBase : HttpRequestBase
	{
		protected HttpEntityEnclosingRequestBase(string uri) : base(uri)
		{
		}

		public IHttpEntity Entity { get; set; }
	}

	public partial class HttpPost : HttpEntityEnclosingRequestBase
	{
		public HttpPost(string uri) : base(uri)
		{
		}

		public override string Method => "POST";
	}
}

namespace Org.Apache.Http.Conn
{
	public partial interface IClientConnectionManager
	{
		void Shutdown();
	}
}

namespace Android.Net.Http
{
	/// <summary>The platform's HTTP client: requests are sent with System.Net.Http.</summary>
	public sealed partial class AndroidHttpClient : Java.Lang.Object
	{
		readonly HttpClient m_Client;
		readonly Manager m_Manager;

		AndroidHttpClient(string userAgent)
		{
			var handler = new HttpClientHandler();
			m_Client = new HttpClient(handler);
			if (!string.IsNullOrEmpty(userAgent))
				m_Client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
			m_Manager = new Manager(m_Client);
		}

		public static AndroidHttpClient NewInstance(string userAgent, Android.Content.Context context) => new AndroidHttpClient(userAgent);

		public static AndroidHttpClient NewInstance(string userAgent) => new AndroidHttpClient(userAgent);

		/// <summary>
		/// Execute never reads these client params, so timeouts or other settings placed here have
		/// no effect, unlike on the platform client.
		/// </summary>
		public IHttpParams Params { get; } = new BasicHttpParams();

		public IClientConnectionManager ConnectionManager => m_Manager;

		/// <summary>Sends the request; the answer's body is read completely before this returns.</summary>
		public IHttpResponse Execute(HttpRequestBase request)
		{
			var message = new HttpRequestMessage(new HttpMethod(request.Method), request.Uri);
			var version = request.Params.GetParameter(HttpProtocolParams.ProtocolVersion) as HttpVersion;
			if (version != null)
				message.Version = version.Version;
			// Only a ByteArrayEntity body is sent. Any other entity type is dropped, whereas
			// Apache would write it to the request.
			if (request is HttpEntityEnclosingRequestBase withEntity && withEntity.Entity is Org.Apache.Http.Entity.ByteArrayEntity bytes)
				message.Content = new ByteArrayContent(bytes.Bytes);
			foreach (var h in request.Headers)
				message.Headers.TryAddWithoutValidation(h.Key, h.Value);
			try
			{
				using (var response = m_Client.Send(message))
				{
					var body = new MemoryStream();
					response.Content.ReadAsStream().CopyTo(body);
					body.Position = 0;
					return new Org.Apache.Http.Response((int)response.StatusCode, new StreamEntity(body, body.Length));
				}
			}
			catch (HttpRequestException e)
			{
				// Only HttpRequestException becomes an IOException. A timeout from HttpClient
				// comes out as TaskCanceledException, not the SocketTimeoutException (an
				// IOException) that Apache raises.
				throw new Java.IO.IOException(e.Message);
			}
		}

		/// <summary>
		/// This is empty here. AndroidHttpClient.close shuts down its connection manager, which
		/// this stub leaves running until Dispose.
		/// </summary>
		public void Close()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_Client.Dispose();
			base.Dispose(disposing);
		}

		sealed class Manager : Java.Lang.Object, IClientConnectionManager
		{
			readonly HttpClient m_Client;

			public Manager(HttpClient client)
			{
				m_Client = client;
			}

			public void Shutdown() => m_Client.CancelPendingRequests();
		}
	}
}
