/*
 * Opens a TCP connection to the server, waiting at most the timeout to connect, and then uses that
 * timeout for each read and write. SendCommand encodes a command followed by CRLF, writes it and
 * calls ReadReply, which reads lines byte by byte and joins multi-line replies into one FTPReply.
 * ReadReply is internal, so it can also be called without sending anything. ReplyReceived fires
 * once for each parsed reply; CommandError fires for write failures and for IO errors while
 * reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using EnterpriseDT.Util.Debug;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>
	/// The control connection to an FTP server: sends commands and reads the replies.
	/// </summary>
	internal class FTPControlSocket
	{
		private readonly Logger log = Logger.GetLogger("FTPControlSocket");
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly Encoding encoding;

		internal event FTPMessageHandler ReplyReceived;
		internal event FTPErrorEventHandler CommandError;

		internal FTPControlSocket(string host, int port, int timeout, Encoding encoding)
		{
			this.encoding = encoding;
			client = new TcpClient();
			// A timeout of zero or less waits without limit. On a timeout the client is closed
			// before the exception is thrown.
			if (!client.ConnectAsync(host, port).Wait(timeout > 0 ? timeout : System.Threading.Timeout.Infinite))
			{
				client.Close();
				throw new FTPException("Timed out connecting to " + host + ":" + port);
			}
			client.ReceiveTimeout = timeout;
			client.SendTimeout = timeout;
			stream = client.GetStream();
		}

		internal bool IsConnected
		{
			get { return client.Connected; }
		}

		/// <summary>The address of the server, used for passive data connections.</summary>
		internal IPAddress RemoteAddress
		{
			get { return ((IPEndPoint)client.Client.RemoteEndPoint).Address; }
		}

		internal int Timeout
		{
			get { return client.ReceiveTimeout; }
		}

		internal FTPReply SendCommand(string command)
		{
			// The password is masked in the log; only the log line is changed, not the bytes that
			// are sent.
			log.Debug("---> " + (command.StartsWith("PASS ") ? "PASS ********" : command));
			try
			{
				byte[] bytes = encoding.GetBytes(command + "\r\n");
				stream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e)
			{
				OnError(e);
				throw;
			}
			return ReadReply();
		}

		/// <summary>Reads one reply, multi-line replies included.</summary>
		internal FTPReply ReadReply()
		{
			try
			{
				// For "230-Welcome", "line", "230 Done" the code is 230, the text is
				// "Welcome\nDone" and the data is ["line"]. A single "200 OK" gives the text "OK"
				// and no data.
				string first = ReadLine();
				if (first == null)
					throw new FTPException("Connection closed by server");
				if (first.Length < 3)
					throw new MalformedReplyException("Short reply received: " + first);
				string code = first.Substring(0, 3);
				List<string> data = new List<string>();
				string last = first;
				if (first.Length > 3 && first[3] == '-')
				{
					while (true)
					{
						string line = ReadLine();
						if (line == null)
							throw new FTPException("Connection closed by server");
						// A multi-line reply ends at a line made of the same code followed by a
						// space, or at a line holding only the code; every other line is added to
						// the data.
						if (line.Length > 3 && line.StartsWith(code) && line[3] == ' ')
						{
							last = line;
							break;
						}
						if (line == code)
						{
							last = line;
							break;
						}
						data.Add(line);
					}
				}
				string text = first.Length > 4 ? first.Substring(4) : "";
				if (last != first && last.Length > 4)
					text = text + "\n" + last.Substring(4);
				FTPReply reply = new FTPReply(code, text, data.ToArray());
				// The handler is copied to a local so that an unsubscribe between the test and the
				// call cannot leave it null. The event carries only the first line.
				FTPMessageHandler handler = ReplyReceived;
				if (handler != null)
					handler(this, new FTPMessageEventArgs(first));
				log.Debug(first);
				return reply;
			}
			catch (IOException e)
			{
				OnError(e);
				throw;
			}
		}

		private string ReadLine()
		{
			List<byte> bytes = new List<byte>();
			while (true)
			{
				// Returns null at end of stream when no bytes were read, and a partial line
				// otherwise. CR is stripped only directly before LF, and the whole line is decoded
				// at once, so multi-byte characters stay whole.
				int b = stream.ReadByte();
				if (b < 0)
					return bytes.Count > 0 ? encoding.GetString(bytes.ToArray()) : null;
				if (b == '\n')
				{
					if (bytes.Count > 0 && bytes[bytes.Count - 1] == '\r')
						bytes.RemoveAt(bytes.Count - 1);
					return encoding.GetString(bytes.ToArray());
				}
				bytes.Add((byte)b);
			}
		}

		private void OnError(Exception e)
		{
			FTPErrorEventHandler handler = CommandError;
			if (handler != null)
				handler(this, new FTPErrorEventArgs(e));
		}

		internal void Close()
		{
			// Errors from closing the stream are ignored so that the client is still closed.
			try { stream.Close(); } catch (Exception) { }
			client.Close();
		}
	}
}
