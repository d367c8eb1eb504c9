// Stand-in for java.net (URL, HttpURLConnection) and javax.net.ssl.HttpsURLConnection of Mono.Android:
// the request goes out with System.Net.Http over a socket that Connect opens beforehand.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Java.IO
{
	public partial class InterruptedIOException : IOException
	{
		public InterruptedIOException(string message) : base(message)
		{
		}
	}
}

namespace Java.Net
{
	/// <summary>A read or connect took longer than its timeout.</summary>
	public partial class SocketTimeoutException : Java.IO.InterruptedIOException
	{
		public SocketTimeoutException(string message) : base(message)
		{
		}
	}

	/// <summary>HTTP status codes as HttpURLConnection.ResponseCode gives them.</summary>
	public enum HttpStatus
	{
		Ok = 200,
		Accepted = 202,
		NotAuthoritative = 203,
		BadRequest = 400,
		NotFound = 404,
		NotAcceptable = 406,
		InternalError = 500
	}

	public partial class URL : Java.Lang.Object
	{
		private readonly string spec;
		private readonly Uri uri;

		public URL(string spec)
		{
			this.spec = spec;
			uri = new Uri(spec);
		}

		/// <summary>The scheme in lower case, e.g. "https".</summary>
		public string Protocol
		{
			get { return uri.Scheme.ToLowerInvariant(); }
		}

		public URLConnection OpenConnection()
		{
			if (Protocol == "https")
				return new Javax.Net.Ssl.HttpsURLConnection(uri);
			if (Protocol == "http")
				return new HttpURLConnection(uri);
			// Only http and https open here; Java's URL also opens other schemes such as file.
			throw new Java.IO.IOException("Unsupported protocol: " + Protocol);
		}

		public override string ToString()
		{
			return spec;
		}
	}

	public abstract partial class URLConnection : Java.Lang.Object
	{
	}

	/// <summary>
	/// One HTTP exchange: Connect opens the socket, the body is written to OutputStream, and the
	/// first look at the response sends the request.
	/// </summary>
	public partial class HttpURLConnection : URLConnection
	{
		private readonly Uri uri;
		private readonly List<KeyValuePair<string, string>> requestProperties = new List<KeyValuePair<string, string>>();
		private readonly MemoryStream body = new MemoryStream();
		private Stream preConnected;
		private HttpMessageInvoker invoker;
		private HttpResponseMessage response;
		private byte[] responseBody;

		internal HttpURLConnection(Uri uri)
		{
			this.uri = uri;
			RequestMethod = "GET";
			DoInput = true;
		}

		public string RequestMethod { get; set; }
		/// <summary>Milliseconds; 0 waits for ever.</summary>
		public int ConnectTimeout { get; set; }
		/// <summary>Milliseconds; 0 waits for ever.</summary>
		public int ReadTimeout { get; set; }
		public bool DoInput { get; set; }
		public bool DoOutput { get; set; }
		public bool UseCaches { get; set; }

		public void AddRequestProperty(string field, string newValue)
		{
			requestProperties.Add(new KeyValuePair<string, string>(field, newValue));
		}

		/// <summary>Opens the connection to the server (TLS comes with the request).</summary>
		public void Connect()
		{
			if (preConnected != null || response != null)
				return;
			if (Android.OS.Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread())
				throw new Android.OS.NetworkOnMainThreadException();
			TcpClient client = new TcpClient();
			try
			{
				Task connect = client.ConnectAsync(uri.Host, uri.Port);
				if (!connect.Wait(ConnectTimeout > 0 ? ConnectTimeout : Timeout.Infinite))
					throw new SocketTimeoutException("connect timed out: " + uri.Host + ":" + uri.Port);
			}
			catch (AggregateException e)
			{
				client.Close();
				// Every connect failure becomes a plain IOException, without Java's subclasses
				// such as UnknownHostException.
				throw new Java.IO.IOException(e.InnerException != null ? e.InnerException.Message : e.Message);
			}
			catch (SocketTimeoutException)
			{
				client.Close();
				throw;
			}
			preConnected = client.GetStream();
		}

		/// <summary>The request body; it is sent when the response is first asked for.</summary>
		public Stream OutputStream
		{
			get
			{
				if (!DoOutput)
					throw new Java.IO.IOException("DoOutput is false");
				return body;
			}
		}

		public HttpStatus ResponseCode
		{
			get { return (HttpStatus)Response.StatusCode; }
		}

		public string ResponseMessage
		{
			get { return Response.ReasonPhrase; }
		}

		/// <summary>The body of a successful response; an error status throws as on Android.</summary>
		public Stream InputStream
		{
			get
			{
				if ((int)Response.StatusCode >= 400)
				{
					// Only 404 gives FileNotFoundException here, while Android's HttpURLConnection
					// gives it for every status of 400 or more.
					if (ResponseCode == HttpStatus.NotFound)
						throw new Java.IO.FileNotFoundException(uri.ToString());
					throw new Java.IO.IOException("Server returned HTTP response code: " + (int)Response.StatusCode + " for URL: " + uri);
				}
				return new MemoryStream(responseBody);
			}
		}

		/// <summary>The body of an error response, else null.</summary>
		public Stream ErrorStream
		{
			get { return (int)Response.StatusCode >= 400 ? new MemoryStream(responseBody) : null; }
		}

		public void Disconnect()
		{
			if (response != null)
				response.Dispose();
			if (invoker != null)
				invoker.Dispose();
			if (preConnected != null)
				preConnected.Dispose();
			preConnected = null;
		}

		/// <summary>TLS settings of an https connection; none for plain http.</summary>
		internal virtual void ConfigureSsl(SslClientAuthenticationOptions options)
		{
		}

		private HttpResponseMessage Response
		{
			get
			{
				if (response == null)
					Send();
				return response;
			}
		}

		private void Send()
		{
			Connect();
			Stream connected = preConnected;
			// Redirects are not followed, unlike Android, where HttpURLConnection follows them by
			// default.
			SocketsHttpHandler handler = new SocketsHttpHandler
			{
				UseCookies = false,
				AllowAutoRedirect = false,
				ConnectCallback = (context, token) =>
				{
					Stream stream = connected;
					connected = null;
					if (stream != null)
						return new ValueTask<Stream>(stream);
					return new ValueTask<Stream>(OpenSocket(context.DnsEndPoint, token));
				}
			};
			ConfigureSsl(handler.SslOptions);
			invoker = new HttpMessageInvoker(handler);

			HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(RequestMethod), uri);
			List<KeyValuePair<string, string>> contentHeaders = new List<KeyValuePair<string, string>>();
			foreach (KeyValuePair<string, string> property in requestProperties)
			{
				if (property.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					contentHeaders.Add(property);
				else if (property.Key.Equals("Connection", StringComparison.OrdinalIgnoreCase) && property.Value.Equals("close", StringComparison.OrdinalIgnoreCase))
					request.Headers.ConnectionClose = true;
				else if (!property.Key.Equals("Connection", StringComparison.OrdinalIgnoreCase))
					request.Headers.TryAddWithoutValidation(property.Key, property.Value);
			}
			if (DoOutput)
			{
				request.Content = new ByteArrayContent(body.ToArray());
				foreach (KeyValuePair<string, string> header in contentHeaders)
					request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			// ReadTimeout here bounds the whole exchange, sending and reading the body, not each
			// wait for data as in Java.
			CancellationTokenSource cancel = ReadTimeout > 0 ? new CancellationTokenSource(ReadTimeout) : new CancellationTokenSource();
			try
			{
				response = invoker.Send(request, cancel.Token);
				responseBody = response.Content.ReadAsByteArrayAsync(cancel.Token).GetAwaiter().GetResult();
			}
			catch (OperationCanceledException)
			{
				throw new SocketTimeoutException("Read timed out");
			}
			catch (HttpRequestException e)
			{
				if (e.InnerException is System.Security.Authentication.AuthenticationException)
					throw new Javax.Net.Ssl.SSLHandshakeException(e.InnerException.Message);
				throw new Java.IO.IOException(e.Message);
			}
		}

		private static async Task<Stream> OpenSocket(System.Net.DnsEndPoint endPoint, CancellationToken token)
		{
			Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
			await socket.ConnectAsync(endPoint, token);
			return new NetworkStream(socket, true);
		}
	}
}

namespace Android.OS
{
	/// <summary>Network use from the main (UI) thread.</summary>
	public partial class NetworkOnMainThreadException : Java.Lang.RuntimeException
	{
		public NetworkOnMainThreadException()
		{
		}
	}

	/// <summary>Runs RunInBackground on a worker thread.</summary>
	public abstract partial class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
	{
		protected abstract TResult RunInBackground(params TParams[] @params);

		public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
		{
			// Only RunInBackground runs, on a thread-pool task, and its result is dropped:
			// OnPreExecute and OnPostExecute are not called, and a second Execute doesn't throw,
			// unlike Android.
			Task.Run(() => RunInBackground(@params));
			return this;
		}
	}
}

namespace Android.Runtime
{
	public static partial class JavaObjectExtensions
	{
		/// <summary>The same object seen as another Java type.</summary>
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			// This is a plain cast, so it throws InvalidCastException unless the object already
			// implements TResult, where Mono.Android can give a new wrapper of the other Java
			// type.
			return (TResult)(object)instance;
		}
	}
}
