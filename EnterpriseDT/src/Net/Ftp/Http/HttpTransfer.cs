/*
 * Turns one transfer request into an HTTP call on a single shared HttpClient and wraps the reply,
 * so callers read status, date, length and body through ITransferRequest and ITransferResponse.
 * The constructor and AddRange only store settings. GetResponse builds and sends the message and
 * returns once the headers arrive. The body is then read from GetResponseStream until Close
 * disposes the reply.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace EnterpriseDT.Net.Ftp.Http
{
	/// <summary>The HTTP method of a transfer.</summary>
	public enum HttpMethod
	{
		GET,
		POST
	}

	public delegate void ParseHtmlLinkHandler(object sender, ParseHtmlLinkEventArgs e);

	/// <summary>One HTTP request of the HTTP client.</summary>
	internal interface ITransferRequest
	{
		string Uri { get; }
		/// <summary>Overrides the method, e.g. "HEAD".</summary>
		string Method { get; set; }
		void AddRange(int from);
		ITransferResponse GetResponse();
	}

	/// <summary>The answer to an ITransferRequest.</summary>
	internal interface ITransferResponse
	{
		HttpStatusCode StatusCode { get; }
		string StatusDescription { get; }
		DateTime LastModified { get; }
		long ContentLength { get; }
		Stream GetResponseStream();
		void Close();
	}

	/// <summary>
	/// An HTTP request sent with System.Net.Http. Error statuses come back as responses, not
	/// exceptions.
	/// </summary>
	internal class HttpTransferRequest : ITransferRequest
	{
		/// <summary>
		/// One client serves every request. Its own timeout is infinite, so the per-request timeout
		/// applied in GetResponse through a cancellation token is the only limit.
		/// </summary>
		private static readonly System.Net.Http.HttpClient client =
			new System.Net.Http.HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		private readonly string uri;
		private string method;
		private readonly NameValueCollection parameters;
		private readonly int timeout;
		private readonly string userAgent;
		private readonly string userName;
		private readonly string password;
		/// <summary>
		/// -1 means no Range header is sent; AddRange sets the first byte wanted.
		/// </summary>
		private int rangeFrom = -1;

		internal HttpTransferRequest(string uri, HttpMethod method, NameValueCollection parameters, int timeout,
			string userAgent, string userName, string password, EnterpriseDT.Net.Proxy.ProxySettings proxySettings)
		{
			this.uri = uri;
			this.method = method.ToString();
			this.parameters = parameters;
			this.timeout = timeout;
			this.userAgent = userAgent;
			this.userName = userName;
			this.password = password;
		}

		public string Uri { get { return uri; } }
		public string Method { get { return method; } set { method = value; } }

		public void AddRange(int from)
		{
			rangeFrom = from;
		}

		public ITransferResponse GetResponse()
		{
			HttpRequestMessage request = new HttpRequestMessage(new System.Net.Http.HttpMethod(method), uri);
			// Parameters become a form-urlencoded body only for POST; requests with any other
			// method do not send them.
			if (method == "POST" && parameters.Count > 0)
			{
				List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
				foreach (string key in parameters.AllKeys)
					pairs.Add(new KeyValuePair<string, string>(key, parameters[key]));
				request.Content = new FormUrlEncodedContent(pairs);
			}
			if (!string.IsNullOrEmpty(userAgent))
				request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
			// The Basic credential is base64 of UTF-8 "user:password", so "u" and "p" give "dTpw".
			// An empty but non-null user name still sends the header.
			if (userName != null)
				request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
					Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password)));
			// The range is open-ended: AddRange(1000) asks for "bytes=1000-", which is everything
			// from byte 1000 to the end.
			if (rangeFrom >= 0)
				request.Headers.Range = new RangeHeaderValue(rangeFrom, null);
			// The timeout counts milliseconds. Zero or less leaves the token uncancelled, so the
			// call may wait indefinitely.
			CancellationTokenSource cancel = timeout > 0 ? new CancellationTokenSource(timeout) : new CancellationTokenSource();
			// ResponseHeadersRead makes Send return after the headers, so the body is streamed
			// rather than buffered first.
			return new HttpTransferResponse(client.Send(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token));
		}
	}

	internal class HttpTransferResponse : ITransferResponse
	{
		private readonly HttpResponseMessage response;

		internal HttpTransferResponse(HttpResponseMessage response)
		{
			this.response = response;
		}

		public HttpStatusCode StatusCode { get { return response.StatusCode; } }
		public string StatusDescription { get { return response.ReasonPhrase; } }

		public DateTime LastModified
		{
			get
			{
				DateTimeOffset? modified = response.Content.Headers.LastModified;
				// A missing Last-Modified header yields the current local time rather than a
				// sentinel value.
				return modified.HasValue ? modified.Value.LocalDateTime : DateTime.Now;
			}
		}

		public long ContentLength
		{
			get { return response.Content.Headers.ContentLength ?? -1; }
		}

		public Stream GetResponseStream()
		{
			return response.Content.ReadAsStream();
		}

		public void Close()
		{
			response.Dispose();
		}
	}
}
