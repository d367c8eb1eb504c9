/*
 * Runs an FTP session in which a control connection carries commands and replies, and each
 * transfer or listing opens a new passive data connection. Public operations send a command
 * through SendCommand and check the reply with ValidateReply, which throws on any code not listed.
 * A transfer runs OpenData, then ReadData or WriteData copying through a buffer with optional
 * throttling, compression and progress events, then EndTransfer reading the closing reply. Connect
 * must come first, then Login; the resume, cancel and compression flags are state shared across
 * these calls. FTPFileParser turns LIST lines into FTPFile entries, and ExFTPClient adds rate
 * limits, MODE Z and CRC queries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using EnterpriseDT.Util.Debug;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>
	/// The FTP protocol over a control and (passive mode) data sockets.
	/// </summary>
	public class FTPClient : IFileTransferClient
	{
		private readonly Logger log = Logger.GetLogger("FTPClient");

		internal FTPControlSocket control;
		private string remoteHost;
		private int controlPort = 21;
		/// <summary>
		/// In milliseconds. It is given to the control socket and used for the data connect wait
		/// and the data socket send and receive timeouts; 0 or less makes the data connect wait
		/// without limit.
		/// </summary>
		private int timeout = 120000;
		private FTPTransferType transferType = FTPTransferType.ASCII;
		/// <summary>
		/// Size of the buffer allocated for each transfer, so also the largest chunk copied at
		/// once.
		/// </summary>
		private int transferBufferSize = 65535;
		/// <summary>
		/// Bytes that must pass between two progress events of one transfer.
		/// </summary>
		private long transferNotifyInterval = 4096;
		private bool transferNotifyListings;
		/// <summary>
		/// After a failed Get to a local path, the partly written file is deleted unless the Get
		/// was resuming.
		/// </summary>
		private bool deleteOnFailure = true;
		/// <summary>
		/// Applies to the Stream overloads of Get and Put: they close the caller's stream when
		/// done, also after a failure.
		/// </summary>
		private bool closeStreamsAfterTransfer = true;
		private Encoding dataEncoding;
		private Encoding commandEncoding = Encoding.UTF8;
		private int serverWakeupInterval;
		/// <summary>
		/// Set by Resume and cleared by the next Get to a local path, whether or not a local file
		/// was there to resume.
		/// </summary>
		private bool resume;
		/// <summary>
		/// Volatile so that a set from another thread is seen by the copy loop, which checks it
		/// before each read.
		/// </summary>
		private volatile bool cancelTransfer;
		/// <summary>Set when the server agreed to MODE Z: data is deflate-compressed.</summary>
		protected bool modeZ;
		/// <summary>
		/// When present, it is reset at the start of each transfer and given the running byte count
		/// after each chunk.
		/// </summary>
		protected BandwidthThrottler throttler;

		private BytesTransferredHandler bytesTransferred;
		private FTPMessageHandler replyReceived;

		public event BytesTransferredHandler BytesTransferred
		{
			add { bytesTransferred += value; }
			remove { bytesTransferred -= value; }
		}

		/// <summary>Each reply the server sends.</summary>
		public event FTPMessageHandler ReplyReceived
		{
			add { replyReceived += value; }
			remove { replyReceived -= value; }
		}

		public string RemoteHost { get { return remoteHost; } set { remoteHost = value; } }
		public int ControlPort { get { return controlPort; } set { controlPort = value; } }
		public int Timeout { get { return timeout; } set { timeout = value; } }
		public int TransferBufferSize { get { return transferBufferSize; } set { transferBufferSize = value; } }
		public long TransferNotifyInterval { get { return transferNotifyInterval; } set { transferNotifyInterval = value; } }
		public bool TransferNotifyListings { get { return transferNotifyListings; } set { transferNotifyListings = value; } }
		public bool DeleteOnFailure { get { return deleteOnFailure; } set { deleteOnFailure = value; } }
		public bool CloseStreamsAfterTransfer { get { return closeStreamsAfterTransfer; } set { closeStreamsAfterTransfer = value; } }
		/// <summary>Encoding of ASCII data and listings; null means CommandEncoding.</summary>
		public Encoding DataEncoding { get { return dataEncoding; } set { dataEncoding = value; } }
		public Encoding CommandEncoding { get { return commandEncoding; } set { commandEncoding = value ?? Encoding.UTF8; } }
		/// <summary>Seconds between wake-ups of the server during long transfers; 0 for none.</summary>
		public int ServerWakeupInterval { get { return serverWakeupInterval; } set { serverWakeupInterval = value; } }

		public bool IsConnected
		{
			// Before Connect or after QuitImmediately there is no control socket, so this is
			// false.
			get { return control != null && control.IsConnected; }
		}

		public FTPTransferType TransferType
		{
			get { return transferType; }
			set
			{
				if (IsConnected)
				{
					// The server is told the new type only while connected; otherwise the value is
					// only stored, and Login sends it later.
					FTPReply reply = SendCommand(value == FTPTransferType.ASCII ? "TYPE A" : "TYPE I");
					ValidateReply(reply, "200");
				}
				transferType = value;
			}
		}

		private Encoding ListingEncoding
		{
			get { return dataEncoding ?? commandEncoding; }
		}

		public virtual void Connect()
		{
			log.Debug("Connecting to " + remoteHost + ":" + controlPort);
			control = new FTPControlSocket(remoteHost, controlPort, timeout, commandEncoding);
			// Passes each reply of the control socket on to this client's ReplyReceived
			// subscribers, with this client as sender.
			control.ReplyReceived += delegate(object sender, FTPMessageEventArgs e)
			{
				if (replyReceived != null)
					replyReceived(this, e);
			};
			// The server speaks first; only 220 (ready for a new user) is accepted.
			FTPReply reply = control.ReadReply();
			ValidateReply(reply, "220");
		}

		/// <summary>USER then, when asked for, PASS; then the transfer type is set.</summary>
		public void Login(string user, string password)
		{
			// USER answered with 230 means no password is needed; 331 leads on to PASS.
			if (!User(user))
				Password(password);
			TransferType = transferType;
		}

		/// <summary>Sends USER; true when the server logged in without a password.</summary>
		public bool User(string user)
		{
			FTPReply reply = SendCommand("USER " + user);
			ValidateReply(reply, "230", "331");
			return reply.ReplyCode == "230";
		}

		public void Password(string password)
		{
			FTPReply reply = SendCommand("PASS " + password);
			// 202 means the server did not need the password.
			ValidateReply(reply, "230", "202");
		}

		public FTPReply SendCommand(string command)
		{
			// Every command needs Connect first; without it this throws an FTPException instead of
			// failing on a null socket.
			if (control == null)
				throw new FTPException("Not connected");
			return control.SendCommand(command);
		}

		public void ValidateReply(FTPReply reply, string expectedReplyCode)
		{
			ValidateReply(reply, new string[] { expectedReplyCode });
		}

		/// <summary>
		/// Codes are compared as strings; an empty list of expected codes makes every reply throw.
		/// </summary>
		public void ValidateReply(FTPReply reply, params string[] expectedReplyCodes)
		{
			foreach (string code in expectedReplyCodes)
				if (reply.ReplyCode == code)
					return;
			throw new FTPException(reply);
		}

		/// <summary>Reads the reply that ends a transfer.</summary>
		public void ValidateTransfer()
		{
			// Waits for the closing reply of a data transfer: 226 or 250 for done, 225 for the
			// data connection open with no transfer running.
			ValidateReply(control.ReadReply(), "225", "226", "250");
		}

		/// <summary>Takes "h1,h2,h3,h4,p1,p2" out of a PASV reply text, or null.</summary>
		public string GetPASVAddress(string replyText)
		{
			// The six numbers are the four address bytes and then the port's high and low byte;
			// the first run of six comma-separated numbers anywhere in the text is used.
			Match m = Regex.Match(replyText, @"(\d{1,3},\d{1,3},\d{1,3},\d{1,3},\d{1,3},\d{1,3})");
			return m.Success ? m.Groups[1].Value : null;
		}

		/// <summary>
		/// Opens a passive data connection and sends the command that uses it. The server's
		/// address from the control connection stands in for the one in the PASV reply, which is
		/// often an internal one.
		/// </summary>
		private Stream OpenData(string command, long restartOffset, out TcpClient data)
		{
			FTPReply reply = SendCommand("PASV");
			ValidateReply(reply, "227");
			string address = GetPASVAddress(reply.ReplyText);
			if (address == null)
				throw new MalformedReplyException("Malformed PASV reply: " + reply.ReplyText);
			string[] parts = address.Split(',');
			// E.g. p1 = 195 and p2 = 80 give 195 * 256 + 80 = 50000.
			int port = int.Parse(parts[4]) * 256 + int.Parse(parts[5]);
			data = new TcpClient();
			// Waiting on ConnectAsync gives the connect a time limit; with a timeout of 0 or less
			// it waits indefinitely.
			if (!data.ConnectAsync(control.RemoteAddress, port).Wait(timeout > 0 ? timeout : System.Threading.Timeout.Infinite))
			{
				data.Close();
				throw new FTPException("Timed out opening data connection");
			}
			data.ReceiveTimeout = timeout;
			data.SendTimeout = timeout;
			try
			{
				// REST sets the byte offset at which the following RETR starts; 350 means the
				// server is waiting for that next command.
				if (restartOffset > 0)
					ValidateReply(SendCommand("REST " + restartOffset), "350");
				// 125 and 150 mean the server is using or opening the data connection; on any
				// failure the data socket already opened is closed before the exception goes on.
				ValidateReply(SendCommand(command), "125", "150");
			}
			catch (Exception)
			{
				data.Close();
				throw;
			}
			// The caller closes the socket through the returned TcpClient once the copy ends.
			return data.GetStream();
		}

		private Stream Decompressing(Stream stream)
		{
			// Under MODE Z the bytes on the wire are zlib data, so reads go through a
			// decompressor; otherwise the network stream is used as it is.
			return modeZ ? new ZLibStream(stream, CompressionMode.Decompress) : stream;
		}

		private Stream Compressing(Stream stream)
		{
			// Disposing this compressor at the end of the copy writes the last zlib block before
			// the data socket closes.
			return modeZ ? new ZLibStream(stream, CompressionMode.Compress) : stream;
		}

		private void Notify(string remoteFile, long count, long resumeOffset)
		{
			if (bytesTransferred != null)
				bytesTransferred(this, new BytesTransferredEventArgs(remoteFile, count, resumeOffset));
		}

		/// <summary>Copies a download to dest with progress notifications; returns the byte count.</summary>
		private long ReadData(string command, string remoteFile, Stream dest, long restartOffset, bool notify)
		{
			// A cancel left over from an earlier transfer is cleared so it cannot stop this one.
			cancelTransfer = false;
			TcpClient data;
			Stream input = OpenData(command, restartOffset, out data);
			// notified holds the count at the last progress event: with an interval of 4096 and
			// 65535-byte chunks, an event follows every chunk; with 1000-byte chunks, it follows
			// every fifth chunk (5000 bytes).
			long count = 0, notified = 0;
			try
			{
				using (Stream source = Decompressing(input))
				{
					byte[] buffer = new byte[transferBufferSize];
					int read;
					if (throttler != null)
						throttler.Reset();
					// Ends at end of stream (Read returns 0) or on a cancel, which is checked
					// before each read.
					while (!cancelTransfer && (read = source.Read(buffer, 0, buffer.Length)) > 0)
					{
						dest.Write(buffer, 0, read);
						count += read;
						if (throttler != null)
							throttler.ThrottleTransfer(count);
						if (notify && count - notified >= transferNotifyInterval)
						{
							Notify(remoteFile, count, restartOffset);
							notified = count;
						}
					}
				}
			}
			finally
			{
				// The data socket is closed even when the copy throws; the using block has already
				// disposed the stream chain above it.
				data.Close();
			}
			EndTransfer();
			// A last event reports the full count even when it is below the interval; a cancelled
			// transfer gets none.
			if (notify && !cancelTransfer)
				Notify(remoteFile, count, restartOffset);
			return count;
		}

		private long WriteData(string command, string remoteFile, Stream source)
		{
			cancelTransfer = false;
			TcpClient data;
			// Uploads always start at offset 0, so no REST is sent.
			Stream output = OpenData(command, 0, out data);
			long count = 0, notified = 0;
			try
			{
				using (Stream dest = Compressing(output))
				{
					byte[] buffer = new byte[transferBufferSize];
					int read;
					if (throttler != null)
						throttler.Reset();
					while (!cancelTransfer && (read = source.Read(buffer, 0, buffer.Length)) > 0)
					{
						dest.Write(buffer, 0, read);
						count += read;
						if (throttler != null)
							throttler.ThrottleTransfer(count);
						// Uploads report progress every time, unlike ReadData, where listings can
						// turn it off.
						if (count - notified >= transferNotifyInterval)
						{
							Notify(remoteFile, count, 0);
							notified = count;
						}
					}
				}
			}
			finally
			{
				data.Close();
			}
			EndTransfer();
			if (!cancelTransfer)
				Notify(remoteFile, count, 0);
			return count;
		}

		private void EndTransfer()
		{
			// After a cancel, the server may also answer 426 (transfer aborted) or 451 (local
			// error), and both are accepted.
			if (cancelTransfer)
				ValidateReply(control.ReadReply(), "225", "226", "250", "426", "451");
			else
				ValidateTransfer();
		}

		public void Get(string localPath, string remoteFile)
		{
			// A directory as local path gets the remote file name appended, e.g. C:\in with
			// /out/a.txt gives C:\in\a.txt.
			if (Directory.Exists(localPath))
				localPath = Path.Combine(localPath, Path.GetFileName(remoteFile));
			// Resuming needs an existing local file: its length becomes the REST offset and new
			// data is appended to it.
			bool resuming = resume && File.Exists(localPath);
			long offset = resuming ? new FileInfo(localPath).Length : 0;
			// The flag is used up by this one call, also when the transfer fails later.
			resume = false;
			try
			{
				using (FileStream output = new FileStream(localPath, resuming ? FileMode.Append : FileMode.Create))
					ReadData("RETR " + remoteFile, remoteFile, output, offset, true);
			}
			catch (Exception)
			{
				// A resumed file keeps its earlier part; only a newly created file is deleted, and
				// a failed delete is ignored so the transfer error is the one rethrown.
				if (deleteOnFailure && !resuming)
				{
					try { File.Delete(localPath); } catch (Exception) { }
				}
				throw;
			}
		}

		public void Get(Stream destStream, string remoteFile)
		{
			try
			{
				ReadData("RETR " + remoteFile, remoteFile, destStream, 0, true);
			}
			finally
			{
				if (closeStreamsAfterTransfer)
					destStream.Close();
			}
		}

		public byte[] Get(string remoteFile)
		{
			// The whole file is held in memory before it is returned as an array.
			MemoryStream stream = new MemoryStream();
			ReadData("RETR " + remoteFile, remoteFile, stream, 0, true);
			return stream.ToArray();
		}

		public void Put(string localPath, string remoteFile, bool append)
		{
			// The local file is opened read-only and closed after the upload, whatever
			// CloseStreamsAfterTransfer says.
			using (FileStream input = new FileStream(localPath, FileMode.Open, FileAccess.Read))
				WriteData((append ? "APPE " : "STOR ") + remoteFile, remoteFile, input);
		}

		public long Put(Stream srcStream, string remoteFile, bool append)
		{
			try
			{
				return WriteData((append ? "APPE " : "STOR ") + remoteFile, remoteFile, srcStream);
			}
			finally
			{
				if (closeStreamsAfterTransfer)
					srcStream.Close();
			}
		}

		public void Put(byte[] bytes, string remoteFile, bool append)
		{
			WriteData((append ? "APPE " : "STOR ") + remoteFile, remoteFile, new MemoryStream(bytes));
		}

		/// <summary>LIST (full) or NLST; a directory the server finds empty gives no lines.</summary>
		public string[] Dir(string dirname, bool full)
		{
			// With no directory given, the bare command lists the current directory.
			string command = (full ? "LIST" : "NLST") + (string.IsNullOrEmpty(dirname) ? "" : " " + dirname);
			MemoryStream listing = new MemoryStream();
			try
			{
				// The listing is collected in memory; it raises progress events only when
				// TransferNotifyListings is set.
				ReadData(command, dirname, listing, 0, transferNotifyListings);
			}
			catch (FTPException e)
			{
				// "no files" replies of NLST
				if (!full && (e.ReplyCode == 450 || e.ReplyCode == 550))
					return new string[0];
				throw;
			}
			List<string> lines = new List<string>();
			// Decoded with DataEncoding, or with CommandEncoding when none is set; blank lines are
			// dropped.
			using (StreamReader reader = new StreamReader(new MemoryStream(listing.ToArray()), ListingEncoding))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
					if (line.Trim().Length > 0)
						lines.Add(line);
			}
			return lines.ToArray();
		}

		public FTPFile[] DirDetails(string dirname)
		{
			List<FTPFile> files = new List<FTPFile>();
			foreach (string line in Dir(dirname, true))
			{
				FTPFile file = FTPFileParser.Parse(line);
				// Lines that neither listing format matches come back null and are skipped, as are
				// the . and .. entries.
				if (file != null && file.Name != "." && file.Name != "..")
					files.Add(file);
			}
			return files.ToArray();
		}

		public void ChDir(string dir)
		{
			ValidateReply(SendCommand("CWD " + dir), "200", "250");
		}

		public void CdUp()
		{
			ValidateReply(SendCommand("CDUP"), "200", "250");
		}

		public string Pwd()
		{
			FTPReply reply = SendCommand("PWD");
			ValidateReply(reply, "257");
			string text = reply.ReplyText;
			int start = text.IndexOf('"');
			int end = text.LastIndexOf('"');
			// The path is the quoted part with doubled quotes undone, e.g. "/a ""b""" is current
			// gives /a "b"; a reply without two quotes is returned whole.
			return start >= 0 && end > start ? text.Substring(start + 1, end - start - 1).Replace("\"\"", "\"") : text;
		}

		public void MkDir(string dir)
		{
			ValidateReply(SendCommand("MKD " + dir), "250", "257");
		}

		public void RmDir(string dir)
		{
			ValidateReply(SendCommand("RMD " + dir), "250", "257");
		}

		public void Delete(string remoteFile)
		{
			ValidateReply(SendCommand("DELE " + remoteFile), "200", "250");
		}

		public void Rename(string from, string to)
		{
			ValidateReply(SendCommand("RNFR " + from), "350");
			ValidateReply(SendCommand("RNTO " + to), "250");
		}

		public long Size(string remoteFile)
		{
			FTPReply reply = SendCommand("SIZE " + remoteFile);
			ValidateReply(reply, "213");
			// The first word of the reply text is the size, read with invariant culture.
			return long.Parse(reply.ReplyText.Trim().Split(' ')[0], CultureInfo.InvariantCulture);
		}

		/// <summary>MDTM; the server gives UTC, the result is local time.</summary>
		public DateTime ModTime(string remoteFile)
		{
			FTPReply reply = SendCommand("MDTM " + remoteFile);
			ValidateReply(reply, "213");
			string stamp = reply.ReplyText.Trim().Split(' ')[0];
			// Digits after the fourteenth (fractions of a second) are cut off so the fixed pattern
			// fits.
			if (stamp.Length > 14)
				stamp = stamp.Substring(0, 14);
			// AssumeUniversal with AdjustToUniversal keeps the result in UTC, so ToLocalTime
			// converts it once.
			DateTime utc = DateTime.ParseExact(stamp, "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
				DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
			return utc.ToLocalTime();
		}

		public bool Exists(string remoteFile)
		{
			FTPReply reply = SendCommand("SIZE " + remoteFile);
			// 213 means the file exists, and 550 is taken to mean it does not.
			if (reply.ReplyCode == "213")
				return true;
			if (reply.ReplyCode == "550")
				return false;
			// Any other code, such as from a server without SIZE, falls back to an NLST of the
			// name, and any line returned counts as existing.
			return Dir(remoteFile, false).Length > 0;
		}

		/// <summary>FEAT: the features the server lists.</summary>
		public string[] Features()
		{
			FTPReply reply = SendCommand("FEAT");
			// Any reply but 211 counts as no features rather than as an error.
			if (reply.ReplyCode != "211")
				return new string[0];
			List<string> features = new List<string>();
			// Each ReplyData line is one feature, trimmed of its leading space.
			foreach (string line in reply.ReplyData)
				features.Add(line.Trim());
			return features.ToArray();
		}

		public string GetSystem()
		{
			FTPReply reply = SendCommand("SYST");
			ValidateReply(reply, "200", "213", "215");
			return reply.ReplyText;
		}

		public string Help(string command)
		{
			FTPReply reply = SendCommand(string.IsNullOrEmpty(command) ? "HELP" : "HELP " + command);
			ValidateReply(reply, "211", "214");
			// A multi-line help reply gives its data lines and then the final reply text, joined
			// by newlines.
			return reply.ReplyData.Length > 0 ? string.Join("\n", reply.ReplyData) + "\n" + reply.ReplyText : reply.ReplyText;
		}

		/// <summary>Sends a command; with valid codes given, any other reply throws.</summary>
		public FTPReply Quote(string command, string[] validCodes)
		{
			FTPReply reply = SendCommand(command);
			// A null or empty validCodes returns any reply unchecked.
			if (validCodes != null && validCodes.Length > 0)
				ValidateReply(reply, validCodes);
			return reply;
		}

		public void Resume()
		{
			// Only binary transfers can resume, since an ASCII transfer may change line endings,
			// and then the local file length would not match a remote byte offset.
			if (transferType == FTPTransferType.ASCII)
				throw new FTPException("Resume only supported for BINARY transfers");
			resume = true;
		}

		public void CancelTransfer()
		{
			cancelTransfer = true;
		}

		public void Quit()
		{
			try
			{
				// QUIT is sent only on a live connection; the finally closes the socket even when
				// the reply is not accepted.
				if (IsConnected)
					ValidateReply(SendCommand("QUIT"), "221", "226");
			}
			finally
			{
				QuitImmediately();
			}
		}

		public void QuitImmediately()
		{
			if (control != null)
				control.Close();
			control = null;
			// MODE Z holds for one session, so a later Connect starts without compression.
			modeZ = false;
		}
	}

	/// <summary>Reads the lines of a LIST reply (Unix and Windows formats).</summary>
	internal class FTPFileParser
	{
		/// <summary>
		/// Groups: 1 type letter, 2 size, 3 month, 4 day, 5 time or year, 6 name. E.g. -rw-r--r-- 1
		/// user group 1024 Jan 5 12:00 a.txt gives size 1024 and name a.txt, because the lazy
		/// one-or-two-word part takes the owner and group.
		/// </summary>
		private static readonly Regex unix = new Regex(
			@"^([\-dlbcps])\S{9}\S?\s+\d+\s+(?:\S+\s+){1,2}?(\d+)\s+([A-Za-z]{3})\s+(\d{1,2})\s+(\d{1,2}:\d{2}|\d{4})\s(.+)$");
		private static readonly Regex windows = new Regex(
			@"^(\d{2}-\d{2}-\d{2,4})\s+(\d{1,2}:\d{2}\s*(?:AM|PM)?)\s+(<DIR>|\d+)\s+(.+)$", RegexOptions.IgnoreCase);

		internal static FTPFile Parse(string line)
		{
			Match m = unix.Match(line);
			if (m.Success)
			{
				string name = m.Groups[6].Value.TrimStart();
				bool isLink = m.Groups[1].Value == "l";
				// A symlink appears as name -> target; only the part before the arrow is kept.
				if (isLink && name.IndexOf(" -> ") > 0)
					name = name.Substring(0, name.IndexOf(" -> "));
				// Only type d is a directory; links and other types count as files.
				return new FTPFile(name, long.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture),
					m.Groups[1].Value == "d", UnixDate(m.Groups[3].Value, m.Groups[4].Value, m.Groups[5].Value));
			}
			m = windows.Match(line);
			if (m.Success)
			{
				DateTime date;
				// The space before AM/PM is removed so that 03:30 PM and 03:30PM both fit the
				// h:mmtt formats.
				string stamp = m.Groups[1].Value + " " + m.Groups[2].Value.Replace(" ", "");
				string[] formats = { "MM-dd-yy h:mmtt", "MM-dd-yyyy h:mmtt", "MM-dd-yy HH:mm", "MM-dd-yyyy HH:mm" };
				// A stamp that fits none of the formats gives DateTime.MinValue instead of
				// throwing.
				if (!DateTime.TryParseExact(stamp, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
					date = DateTime.MinValue;
				// A <DIR> entry gets size 0.
				bool isDir = m.Groups[3].Value.ToUpperInvariant() == "<DIR>";
				return new FTPFile(m.Groups[4].Value, isDir ? 0 : long.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture), isDir, date);
			}
			return null;
		}

		/// <summary>"Jan 5 12:00" is this year (last year if that is in the future); "Jan 5 2020" has no time.</summary>
		private static DateTime UnixDate(string month, string day, string timeOrYear)
		{
			DateTime date;
			if (timeOrYear.IndexOf(':') > 0)
			{
				int year = DateTime.Now.Year;
				if (!DateTime.TryParseExact(month + " " + day + " " + year + " " + timeOrYear, "MMM d yyyy H:mm",
					CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
					return DateTime.MinValue;
				// A Unix listing gives a time without a year only for recent entries, so a result
				// more than two days in the future is moved back to last year.
				if (date > DateTime.Now.AddDays(2))
					date = date.AddYears(-1);
				return date;
			}
			// Older entries show a year instead of a time, and the date then falls at midnight.
			if (!DateTime.TryParseExact(month + " " + day + " " + timeOrYear, "MMM d yyyy",
				CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return DateTime.MinValue;
			return date;
		}
	}

	/// <summary>
	/// The FTP client of the extended connection: adds compression, CRC checks, rate limit and
	/// the settings the connection hands on.
	/// </summary>
	public class ExFTPClient : FTPClient, IExFileTransferClient
	{
		private EnterpriseDT.Net.Proxy.ProxySettings proxySettings = new EnterpriseDT.Net.Proxy.ProxySettings();
		private EnterpriseDT.Util.Socks.SocksContext socksContext;
		private string owner;
		private string key;

		public EnterpriseDT.Net.Proxy.ProxySettings ProxySettings
		{
			get { return proxySettings; }
			set { proxySettings = value; }
		}

		public EnterpriseDT.Util.Socks.SocksContext SocksContext
		{
			get { return socksContext; }
			set { socksContext = value; }
		}

		/// <summary>Bytes per second; -1 for no limit.</summary>
		public int MaxTransferRate
		{
			// With no throttler there is no limit, which is reported as -1.
			get { return throttler != null ? throttler.Threshold : -1; }
			set
			{
				// 0 or less removes the limit; a new positive value updates an existing throttler
				// instead of creating another.
				if (value <= 0)
					throttler = null;
				else if (throttler == null)
					throttler = new BandwidthThrottler(value);
				else
					throttler.Threshold = value;
			}
		}

		/// <summary>MODE Z: transfers are deflate-compressed from now on.</summary>
		public void EnableModeZCompression()
		{
			// The flag is set only after the server accepts with 200, and it stays on until
			// QuitImmediately clears it.
			ValidateReply(SendCommand("MODE Z"), "200");
			modeZ = true;
		}

		/// <summary>XCRC: the server's CRC-32 of a file.</summary>
		public uint GetRemoteCRC(string remoteFile)
		{
			FTPReply reply = SendCommand("XCRC " + remoteFile);
			ValidateReply(reply, "250");
			string[] words = reply.ReplyText.Trim().Split(' ');
			// The last word of the reply is read as hex, e.g. 1A2B3C4D gives 439041101.
			return uint.Parse(words[words.Length - 1], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		}

		public uint GetLocalCRC(string localPath)
		{
			// Computed over the local file, for comparison with GetRemoteCRC.
			return new EnterpriseDT.Util.CRC32().CalculateCRC(localPath);
		}

		public void Unlock(string owner, string key)
		{
			this.owner = owner;
			this.key = key;
		}
	}
}
