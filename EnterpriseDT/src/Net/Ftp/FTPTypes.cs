using System;
using System.IO;
using System.Threading;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>ASCII or binary transfers.</summary>
	public enum FTPTransferType
	{
		ASCII,
		BINARY
	}

	/// <summary>The protocol a connection speaks.</summary>
	public enum FileTransferProtocol
	{
		FTP,
		HTTP,
		SFTP
	}

	/// <summary>Direction of a transfer.</summary>
	public enum TransferDirection
	{
		UPLOAD,
		DOWNLOAD
	}

	/// <summary>Names the operation a method of the connection performs.</summary>
	public enum MethodIdentifier
	{
		ChangeWorkingDirectory, ChangeWorkingDirectoryUp, Connect, CreateDirectory, DeleteDirectory,
		DeleteDirectoryTree, DeleteFile, DeleteMultipleFiles, DirectoryExists, DownloadByteArray,
		DownloadDirectory, DownloadFile, DownloadMultiple, DownloadStream, Exists, GetCommandHelp,
		GetFeatures, GetFileInfos, GetFiles, GetLastWriteTime, GetSize, GetSystemType,
		GetWorkingDirectory, InvokeFTPCommand, InvokeSiteCommand, Login, RenameFile, ResumeTransfer,
		SendPassword, SendUserName, TransferFileFXP, UploadByteArray, UploadDirectory, UploadFile,
		UploadMultiple, UploadStream
	}

	/// <summary>Marks a method with the operation it performs and its parameter types.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class MethodIdentifierAttribute : Attribute
	{
		public MethodIdentifierAttribute(MethodIdentifier identifier, params Type[] argumentTypes)
		{
			Identifier = identifier;
			ArgumentTypes = argumentTypes;
		}
		public MethodIdentifier Identifier { get; private set; }
		public Type[] ArgumentTypes { get; private set; }
	}

	/// <summary>Order of a property in the designer.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyOrderAttribute : Attribute
	{
		public PropertyOrderAttribute(int order) { Order = order; }
		public int Order { get; private set; }
	}

	/// <summary>Selects files in multi-file operations.</summary>
	public delegate bool FileFilter(FTPFile file);

	/// <summary>A reply from the FTP server: the three-digit code and its text.</summary>
	public class FTPReply
	{
		private readonly string replyCode;
		private readonly string replyText;
		private readonly string[] replyData;

		internal FTPReply(string replyCode, string replyText, string[] replyData)
		{
			this.replyCode = replyCode;
			this.replyText = replyText;
			this.replyData = replyData;
		}

		public string ReplyCode { get { return replyCode; } }
		public string ReplyText { get { return replyText; } }
		/// <summary>The lines between first and last line of a multi-line reply.</summary>
		public string[] ReplyData { get { return replyData; } }
	}

	/// <summary>An entry of a directory listing (remote or local).</summary>
	public class FTPFile
	{
		private readonly string name;
		private string path;
		private readonly long size;
		private readonly bool isDir;
		private readonly DateTime lastModified;
		private FTPFile[] children = new FTPFile[0];

		public FTPFile(string name, long size, bool isDir, DateTime lastModified)
		{
			this.name = name;
			this.path = name;
			this.size = size;
			this.isDir = isDir;
			this.lastModified = lastModified;
		}

		public string Name { get { return name; } }
		/// <summary>The full path of the entry.</summary>
		public string Path { get { return path; } internal set { path = value; } }
		public long Size { get { return size; } }
		public bool Dir { get { return isDir; } }
		public DateTime LastModified { get { return lastModified; } }
		/// <summary>The entries of a directory when listed recursively.</summary>
		public FTPFile[] Children { get { return children; } internal set { children = value ?? new FTPFile[0]; } }
	}

	/// <summary>A failed file transfer operation; ReplyCode is the server's code, or -1.</summary>
	public class FileTransferException : Exception
	{
		private readonly int replyCode = -1;

		public FileTransferException(string message) : base(message) { }
		public FileTransferException(string message, Exception inner) : base(message, inner) { }
		public FileTransferException(string message, int replyCode) : base(message)
		{
			this.replyCode = replyCode;
		}

		public int ReplyCode { get { return replyCode; } }
	}

	/// <summary>An FTP operation failed (network, protocol, or an error reply).</summary>
	public class FTPException : FileTransferException
	{
		public FTPException(string message) : base(message) { }
		public FTPException(string message, Exception inner) : base(message, inner) { }
		public FTPException(string message, int replyCode) : base(message, replyCode) { }
		public FTPException(FTPReply reply) : base(reply.ReplyText, ParseCode(reply.ReplyCode)) { }

		private static int ParseCode(string code)
		{
			int value;
			return int.TryParse(code, out value) ? value : -1;
		}
	}

	/// <summary>The server's reply could not be read.</summary>
	public class MalformedReplyException : FTPException
	{
		public MalformedReplyException(string message) : base(message) { }
	}

	/// <summary>A transfer did not pass its integrity check.</summary>
	public class FTPIntegrityCheckException : FTPException
	{
		public FTPIntegrityCheckException(string message) : base(message) { }
	}

	/// <summary>An operation was cancelled.</summary>
	public class FTPTransferCancelledException : FTPException
	{
		public FTPTransferCancelledException(string message, int replyCode) : base(message, replyCode) { }
	}

	/// <summary>
	/// Limits the transfer rate to Threshold bytes per second by sleeping between blocks.
	/// </summary>
	public class BandwidthThrottler
	{
		private int threshold;
		private DateTime start = DateTime.Now;

		public BandwidthThrottler(int threshold)
		{
			this.threshold = threshold;
		}

		public int Threshold
		{
			get { return threshold; }
			set { threshold = value; }
		}

		public void Reset()
		{
			start = DateTime.Now;
		}

		public void ThrottleTransfer(long bytesSoFar)
		{
			if (threshold <= 0)
				return;
			double elapsedMs = (DateTime.Now - start).TotalMilliseconds;
			double neededMs = bytesSoFar * 1000.0 / threshold;
			if (neededMs > elapsedMs)
				Thread.Sleep((int)(neededMs - elapsedMs));
		}
	}
}
