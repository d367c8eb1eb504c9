/*
 * Defines the event-argument classes and delegate types raised by the connection, the control
 * socket, the directory cache, synchronization and the HTTP client. Each delegate takes the sender
 * and one argument object. Most arguments are fixed once built; FTPSyncEventArgs.Cancel,
 * FTPSyncFileEventArgs.Action and TransferEventArgs.LocalFilePath are settable, so a handler can
 * pass a decision back to the code that raised the event.
 */
using System;
using System.IO;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>Base of the event arguments of the FTP classes.</summary>
	public class FTPEventArgs : EventArgs
	{
	}

	public class FTPConnectionEventArgs : FTPEventArgs
	{
		private readonly string serverAddress;
		private readonly int serverPort;
		private readonly bool isConnected;

		/// <summary>
		/// FTPConnection passes false for isConnected when it raises Connecting and after a failed
		/// connect, and true after a successful one.
		/// </summary>
		public FTPConnectionEventArgs(string serverAddress, int serverPort, bool isConnected)
		{
			this.serverAddress = serverAddress;
			this.serverPort = serverPort;
			this.isConnected = isConnected;
		}

		public string ServerAddress { get { return serverAddress; } }
		public int ServerPort { get { return serverPort; } }
		public bool IsConnected { get { return isConnected; } }
	}
	public delegate void FTPConnectionEventHandler(object sender, FTPConnectionEventArgs e);

	public class FTPLogInEventArgs : FTPEventArgs
	{
		private readonly string userName;
		private readonly bool hasLoggedIn;

		/// <summary>
		/// Carries no password, although FTPConnection's login event methods receive one.
		/// </summary>
		public FTPLogInEventArgs(string userName, bool hasLoggedIn)
		{
			this.userName = userName;
			this.hasLoggedIn = hasLoggedIn;
		}

		public string UserName { get { return userName; } }
		public bool HasLoggedIn { get { return hasLoggedIn; } }
	}
	public delegate void FTPLogInEventHandler(object sender, FTPLogInEventArgs e);

	public class BytesTransferredEventArgs : FTPEventArgs
	{
		private readonly string remotePath;
		private readonly long byteCount;
		private readonly long resumeOffset;

		/// <summary>
		/// Both counts are taken as given; nothing here checks them against each other.
		/// </summary>
		public BytesTransferredEventArgs(string remotePath, long byteCount, long resumeOffset)
		{
			this.remotePath = remotePath;
			this.byteCount = byteCount;
			this.resumeOffset = resumeOffset;
		}

		public string RemotePath { get { return remotePath; } }
		/// <summary>Bytes transferred so far in this transfer.</summary>
		public long ByteCount { get { return byteCount; } }
		public long ResumeOffset { get { return resumeOffset; } }
	}
	public delegate void BytesTransferredHandler(object sender, BytesTransferredEventArgs e);

	public class FTPFileTransferEventArgs : FTPEventArgs
	{
		private readonly string localFile;
		private readonly string remoteFile;
		private readonly Exception exception;

		/// <summary>
		/// FTPConnection passes a null exception for Downloading and for a successful Downloaded.
		/// </summary>
		public FTPFileTransferEventArgs(string localFile, string remoteFile, Exception exception)
		{
			this.localFile = localFile;
			this.remoteFile = remoteFile;
			this.exception = exception;
		}

		public string LocalFile { get { return localFile; } }
		public string RemoteFile { get { return remoteFile; } }
		public Exception Exception { get { return exception; } }
	}
	public delegate void FTPFileTransferEventHandler(object sender, FTPFileTransferEventArgs e);

	public class FTPMessageEventArgs : FTPEventArgs
	{
		private readonly string message;

		/// <summary>
		/// FTPControlSocket fills this with the first line of the reply only.
		/// </summary>
		public FTPMessageEventArgs(string message)
		{
			this.message = message;
		}

		public string Message { get { return message; } }
	}
	public delegate void FTPMessageHandler(object sender, FTPMessageEventArgs e);

	public class FTPErrorEventArgs : FTPEventArgs
	{
		private readonly Exception exception;

		/// <summary>
		/// FTPControlSocket uses this for failed writes and for IO errors while reading.
		/// </summary>
		public FTPErrorEventArgs(Exception exception)
		{
			this.exception = exception;
		}

		public Exception Exception { get { return exception; } }
	}
	public delegate void FTPErrorEventHandler(object sender, FTPErrorEventArgs e);

	/// <summary>A directory was listed; the directory cache keeps the result.</summary>
	internal class FTPDirectoryListEventArgs : FTPEventArgs
	{
		/// <summary>
		/// FTPConnection.GetFileInfos passes the absolute directory it computed and the listing
		/// after the entry paths are set.
		/// </summary>
		internal FTPDirectoryListEventArgs(string directory, FTPFile[] files)
		{
			Directory = directory;
			Files = files;
		}

		internal string Directory { get; private set; }
		internal FTPFile[] Files { get; private set; }
	}
	internal delegate void FTPDirectoryListEventHandler(object sender, FTPDirectoryListEventArgs e);

	public class FTPSyncEventArgs : FTPEventArgs
	{
		/// <summary>
		/// Cancel is not a constructor argument, so it always starts false.
		/// </summary>
		public FTPSyncEventArgs(string localDirectory, string serverDirectory, bool canCancel,
			bool cancelled, Exception exception, FTPSyncResults results)
		{
			LocalDirectory = localDirectory;
			ServerDirectory = serverDirectory;
			CanCancel = canCancel;
			Cancelled = cancelled;
			Exception = exception;
			Results = results;
		}

		public string LocalDirectory { get; private set; }
		public string ServerDirectory { get; private set; }
		public bool CanCancel { get; private set; }
		public bool Cancelled { get; private set; }
		public Exception Exception { get; private set; }
		public FTPSyncResults Results { get; private set; }
		/// <summary>Set by a handler of Synchronizing to stop the synchronization.</summary>
		public bool Cancel { get; set; }
	}
	public delegate void FTPSyncEventHandler(object sender, FTPSyncEventArgs e);

	public class FTPSyncFileEventArgs : FTPEventArgs
	{
		/// <summary>
		/// Action starts as the value given here; what a handler writes into it is what is read
		/// back.
		/// </summary>
		public FTPSyncFileEventArgs(FTPSyncRules rules, FTPFileSyncPair pair, FTPSyncFileAction action)
		{
			Rules = rules;
			Pair = pair;
			Action = action;
		}

		public FTPSyncRules Rules { get; private set; }
		public FTPFileSyncPair Pair { get; private set; }
		/// <summary>The action to take; a handler may change it.</summary>
		public FTPSyncFileAction Action { get; set; }
	}
	public delegate void FTPSyncFileEventHandler(object sender, FTPSyncFileEventArgs e);

	public class FTPLoadSaveEventArgs : FTPEventArgs
	{
	}
	public delegate void FTPLoadSaveEventHandler(object sender, FTPLoadSaveEventArgs e);

	/// <summary>Start or end of a transfer of the HTTP client.</summary>
	public class TransferEventArgs : FTPEventArgs
	{
		public TransferEventArgs(string localFilePath, string remoteFile, TransferDirection direction, FTPTransferType transferType)
		{
			LocalFilePath = localFilePath;
			RemoteFile = remoteFile;
			Direction = direction;
			TransferType = transferType;
		}

		/// <summary>
		/// The null is cast to string so the call picks the string overload; a plain null would
		/// match both constructors.
		/// </summary>
		public TransferEventArgs(Stream dataStream, string remoteFile, TransferDirection direction, FTPTransferType transferType)
			: this((string)null, remoteFile, direction, transferType)
		{
			DataStream = dataStream;
		}

		/// <summary>The local file; a handler of the start event may change it.</summary>
		public string LocalFilePath { get; set; }
		public Stream DataStream { get; private set; }
		public string RemoteFile { get; private set; }
		public TransferDirection Direction { get; private set; }
		public FTPTransferType TransferType { get; private set; }
	}
	public delegate void TransferHandler(object sender, TransferEventArgs e);
}
