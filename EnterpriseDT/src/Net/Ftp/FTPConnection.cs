/*
 * Wraps a file-transfer client in a component. Most settings are forwarded to the active client,
 * while the user name, password, local directory and server directory are kept on the connection
 * itself. Connect must succeed first: after that, almost every operation takes clientLock, checks
 * that the connection is open, calls the client and raises events or logs before and after. Every
 * upload and download runs through Transfer, which sets the transferring flag only while the
 * client works. remoteDir is refreshed from the server's Pwd after login and after each directory
 * change, and GetFileInfos uses it to make listed paths absolute. Login, byte-count and
 * property-change events are suppressed when areEventsEnabled is false; the connect, download and
 * listing events are not.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using EnterpriseDT.Util.Debug;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>
	/// A connection to a file server: holds the settings, connects and logs in, and passes each
	/// operation to the client of the active protocol, raising the connection's events.
	/// </summary>
	public class FTPConnection : Component
	{
		private Logger log = Logger.GetLogger("FTPConnection");

		protected FTPClient ftpClient;
		protected FileTransferProtocol ftpType = FileTransferProtocol.FTP;
		/// <summary>
		/// Most operations below lock this, so one command or transfer runs at a time; Close,
		/// ResumeTransfer and CancelTransfer do not take it.
		/// </summary>
		protected internal object clientLock = new object();
		protected string localDir;
		protected string remoteDir;
		/// <summary>
		/// Volatile because IsTransferring may be read from another thread while the thread that
		/// holds clientLock sets and clears it in Transfer.
		/// </summary>
		protected volatile bool isTransferringData;
		/// <summary>
		/// When false, OnLoggingIn, OnLoggedIn, ftpClient_BytesTransferred and OnPropertyChanged
		/// raise nothing.
		/// </summary>
		protected bool areEventsEnabled = true;

		/// <summary>
		/// Starts as ftpClient. File operations go through it, but Login, PostLogin, SendUserName,
		/// SendPassword, raw commands, features, system type, help and CommandEncoding always use
		/// ftpClient directly.
		/// </summary>
		private IFileTransferClient activeClient;
		private string userName;
		private string password;
		private bool autoLogin = true;

		private FTPConnectionEventHandler connecting;
		private FTPConnectionEventHandler connected;
		private FTPLogInEventHandler loggingIn;
		private FTPLogInEventHandler loggedIn;
		private BytesTransferredHandler bytesTransferred;
		private FTPFileTransferEventHandler downloading;
		private FTPFileTransferEventHandler downloaded;

		public event PropertyChangedEventHandler PropertyChanged;
		internal event FTPDirectoryListEventHandler DirectoryListed;

		/// <summary>
		/// Subscribes to the client's events so that byte counts and replies can be re-raised or
		/// handled on this connection.
		/// </summary>
		protected FTPConnection(FTPClient ftpClient)
		{
			this.ftpClient = ftpClient;
			activeClient = ftpClient;
			ftpClient.BytesTransferred += new BytesTransferredHandler(ftpClient_BytesTransferred);
			// Routed through a delegate so that the virtual handler is dispatched, and an override
			// in a subclass sees every reply.
			ftpClient.ReplyReceived += delegate(object sender, FTPMessageEventArgs e) { ftpClient_ReplyReceived(sender, e); };
		}

		/// <summary>The level of the library's log messages.</summary>
		public static LogLevel LogLevel
		{
			get { return Logger.CurrentLevel; }
			set { Logger.CurrentLevel = value; }
		}

		#region Events
		public event FTPConnectionEventHandler Connecting { add { connecting += value; } remove { connecting -= value; } }
		public event FTPConnectionEventHandler Connected { add { connected += value; } remove { connected -= value; } }
		public event FTPLogInEventHandler LoggingIn { add { loggingIn += value; } remove { loggingIn -= value; } }
		public event FTPLogInEventHandler LoggedIn { add { loggedIn += value; } remove { loggedIn -= value; } }
		public event BytesTransferredHandler BytesTransferred { add { bytesTransferred += value; } remove { bytesTransferred -= value; } }
		public event FTPFileTransferEventHandler Downloading { add { downloading += value; } remove { downloading -= value; } }
		public event FTPFileTransferEventHandler Downloaded { add { downloaded += value; } remove { downloaded -= value; } }
		#endregion

		#region Properties
		protected internal IFileTransferClient ActiveClient
		{
			get { return activeClient; }
			set { activeClient = value; }
		}

		public virtual FileTransferProtocol Protocol
		{
			get { return ftpType; }
			set { ftpType = value; }
		}

		public virtual string ServerAddress
		{
			get { return activeClient.RemoteHost; }
			set { activeClient.RemoteHost = value; }
		}

		public virtual int ServerPort
		{
			get { return activeClient.ControlPort; }
			set { activeClient.ControlPort = value; }
		}

		public string UserName
		{
			get { return userName; }
			set { userName = value; OnPropertyChanged("UserName"); }
		}

		public virtual string Password
		{
			get { return password; }
			set { password = value; OnPropertyChanged("Password"); }
		}

		/// <summary>Log in on Connect with UserName and Password.</summary>
		public bool AutoLogin
		{
			get { return autoLogin; }
			set { autoLogin = value; }
		}

		/// <summary>Milliseconds to wait for the server.</summary>
		public int Timeout
		{
			get { return activeClient.Timeout; }
			// Both fields are set, so ftpClient keeps the timeout even when a different client is
			// active; when the two are the same object it is simply set twice.
			set { ftpClient.Timeout = value; activeClient.Timeout = value; OnPropertyChanged("Timeout"); }
		}

		public FTPTransferType TransferType
		{
			get { return activeClient.TransferType; }
			set { activeClient.TransferType = value; OnPropertyChanged("TransferType"); }
		}

		public virtual int TransferBufferSize
		{
			get { return activeClient.TransferBufferSize; }
			set { activeClient.TransferBufferSize = value; }
		}

		public virtual bool CloseStreamsAfterTransfer
		{
			get { return activeClient.CloseStreamsAfterTransfer; }
			set { activeClient.CloseStreamsAfterTransfer = value; }
		}

		public virtual long TransferNotifyInterval
		{
			get { return activeClient.TransferNotifyInterval; }
			set { activeClient.TransferNotifyInterval = value; }
		}

		public virtual bool TransferNotifyListings
		{
			get { return activeClient.TransferNotifyListings; }
			set { activeClient.TransferNotifyListings = value; }
		}

		public virtual Encoding DataEncoding
		{
			get { return activeClient.DataEncoding; }
			set { activeClient.DataEncoding = value; }
		}

		public virtual Encoding CommandEncoding
		{
			get { return ftpClient.CommandEncoding; }
			set { ftpClient.CommandEncoding = value; OnPropertyChanged("CommandEncoding"); }
		}

		public virtual bool DeleteOnFailure
		{
			get { return activeClient.DeleteOnFailure; }
			set { activeClient.DeleteOnFailure = value; }
		}

		public virtual bool IsTransferring
		{
			get { return isTransferringData; }
		}

		public bool IsConnected
		{
			get { return activeClient.IsConnected; }
		}

		public virtual string LicenseOwner { get; set; }
		public virtual string LicenseKey { get; set; }

		/// <summary>The local directory that relative local paths start from.</summary>
		public string LocalDirectory
		{
			get { return localDir; }
			set { localDir = value; OnPropertyChanged("LocalDirectory"); }
		}

		/// <summary>The current directory on the server.</summary>
		public string ServerDirectory
		{
			get { return remoteDir; }
			set
			{
				// When connected, the server changes directory and remoteDir takes the path the
				// server reports. Otherwise the value is only stored, and PostLogin changes into
				// it after the next login.
				if (IsConnected)
					ChangeWorkingDirectory(value);
				else
					remoteDir = value;
			}
		}

		/// <summary>Whether listed modification times carry seconds; LIST gives minutes at best.</summary>
		internal bool TimeIncludesSeconds
		{
			get { return false; }
		}
		#endregion

		#region Connection
		[MethodIdentifier(MethodIdentifier.Connect)]
		public virtual void Connect()
		{
			lock (clientLock)
			{
				// Throws if the connection is already open, so Connect cannot be called twice
				// without a Close.
				CheckConnection(false);
				if (connecting != null)
					connecting(this, new FTPConnectionEventArgs(ServerAddress, ServerPort, false));
				try
				{
					activeClient.Connect();
				}
				catch (Exception)
				{
					// Connected is raised with false on failure and the original exception is
					// rethrown.
					OnConnected(false);
					throw;
				}
				OnConnected(true);
				if (autoLogin)
				{
					try
					{
						PerformAutoLogin();
					}
					catch (Exception)
					{
						// If auto-login fails, the connection is dropped without QUIT. Any error
						// from that close is swallowed, so the caller sees the login exception.
						try { Close(true); } catch (Exception) { }
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Connect ignores the return value; a subclass can override this to change how auto-login
		/// is done.
		/// </summary>
		protected virtual bool PerformAutoLogin()
		{
			Login();
			return true;
		}

		[MethodIdentifier(MethodIdentifier.Login)]
		public virtual void Login()
		{
			// Login does not call CheckConnection. LoggedIn is raised with false and the exception
			// rethrown on failure, and PostLogin runs only after a successful login.
			lock (clientLock)
			{
				OnLoggingIn(userName, password, false);
				try
				{
					ftpClient.Login(userName, password);
				}
				catch (Exception)
				{
					OnLoggedIn(userName, password, false);
					throw;
				}
				OnLoggedIn(userName, password, true);
				PostLogin();
			}
		}

		/// <summary>After login: goes to ServerDirectory if one was set, and reads where it is.</summary>
		public virtual void PostLogin()
		{
			// A null or empty remoteDir means no directory change; in either case remoteDir is
			// then replaced by the server's current directory.
			if (!string.IsNullOrEmpty(remoteDir))
				ftpClient.ChDir(remoteDir);
			remoteDir = ftpClient.Pwd();
		}

		public virtual void SendUserName(string user)
		{
			lock (clientLock)
			{
				// Stored, so that later Login calls and login events use this user name.
				userName = user;
				ftpClient.User(user);
			}
		}

		public virtual void SendPassword(string loginPassword)
		{
			lock (clientLock)
			{
				password = loginPassword;
				ftpClient.Password(loginPassword);
			}
		}

		/// <summary>Closes the connection; abruptly drops it without QUIT.</summary>
		public void Close(bool abruptly)
		{
			// Neither locks nor checks the connection state; the Connect failure path calls it
			// while it already holds clientLock.
			OnClosing();
			if (abruptly)
				activeClient.QuitImmediately();
			else
				activeClient.Quit();
		}

		/// <summary>
		/// For example, CheckConnection(true) on a closed connection throws, and
		/// CheckConnection(false) on an open one throws.
		/// </summary>
		protected void CheckConnection(bool shouldBeConnected)
		{
			if (shouldBeConnected && !IsConnected)
				throw new FTPException("The connection must be open to do this.");
			if (!shouldBeConnected && IsConnected)
				throw new FTPException("The connection must be closed to do this.");
		}

		internal void SetIsTransferring(bool isTransferring)
		{
			isTransferringData = isTransferring;
		}

		protected string RelativePathToAbsolute(string absolutePath, string relativePath)
		{
			// A rooted second path is returned as it is. Otherwise it is joined by Path.Combine,
			// so on Windows ("C:\\data", "a.txt") gives "C:\\data\\a.txt", and ("C:\\data",
			// "D:\\x") gives "D:\\x".
			return Path.IsPathRooted(relativePath) ? relativePath : Path.Combine(absolutePath, relativePath);
		}

		private string LocalPath(string localPath)
		{
			// With no LocalDirectory set, the path is passed on unchanged.
			return localDir != null ? RelativePathToAbsolute(localDir, localPath) : localPath;
		}
		#endregion

		#region Transfers
		public virtual void ResumeTransfer()
		{
			activeClient.Resume();
		}

		public virtual void CancelTransfer()
		{
			activeClient.CancelTransfer();
		}

		public virtual void UploadStream(Stream srcStream, string remoteFile)
		{
			UploadStream(srcStream, remoteFile, false);
		}

		public virtual void UploadStream(Stream srcStream, string remoteFile, bool append)
		{
			Transfer(delegate { activeClient.Put(srcStream, remoteFile, append); });
		}

		public virtual void UploadByteArray(byte[] bytes, string remoteFile)
		{
			UploadByteArray(bytes, remoteFile, false);
		}

		public virtual void UploadByteArray(byte[] bytes, string remoteFile, bool append)
		{
			Transfer(delegate { activeClient.Put(bytes, remoteFile, append); });
		}

		public void UploadFile(string localPath, string remoteFile)
		{
			UploadFile(localPath, remoteFile, false);
		}

		public virtual void UploadFile(string localPath, string remoteFile, bool append)
		{
			string local = LocalPath(localPath);
			// The local path is resolved before Transfer takes the lock.
			Transfer(delegate { activeClient.Put(local, remoteFile, append); });
		}

		public virtual void DownloadStream(Stream destStream, string remoteFile)
		{
			Transfer(delegate { activeClient.Get(destStream, remoteFile); });
		}

		public virtual byte[] DownloadByteArray(string remoteFile)
		{
			// Assigned inside the delegate. Because Transfer rethrows any failure, the method
			// returns only after Get has returned.
			byte[] bytes = null;
			Transfer(delegate { bytes = activeClient.Get(remoteFile); });
			return bytes;
		}

		public virtual void DownloadFile(string localPath, string remoteFile)
		{
			string local = LocalPath(localPath);
			// Downloading is raised before Transfer checks the connection, so it fires even when
			// the download then fails with a closed connection.
			if (downloading != null)
				downloading(this, new FTPFileTransferEventArgs(local, remoteFile, null));
			Exception error = null;
			try
			{
				Transfer(delegate { activeClient.Get(local, remoteFile); });
			}
			catch (Exception e)
			{
				error = e;
				throw;
			}
			finally
			{
				// Downloaded is raised on success and on failure; on failure it carries the
				// exception, which is also rethrown.
				if (downloaded != null)
					downloaded(this, new FTPFileTransferEventArgs(local, remoteFile, error));
			}
		}

		/// <summary>
		/// Runs one transfer under clientLock with the connection required to be open. The finally
		/// block clears the flag even when the action throws.
		/// </summary>
		private void Transfer(Action action)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				isTransferringData = true;
				try
				{
					action();
				}
				finally
				{
					isTransferringData = false;
				}
			}
		}
		#endregion

		#region Files and directories
		public virtual bool DeleteFile(string remoteFile)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				try
				{
					activeClient.Delete(remoteFile);
					return true;
				}
				catch (FTPException e)
				{
					// A 550 reply makes this return false. Any other FTPException, or any other
					// exception, propagates.
					if (e.ReplyCode == 550)
						return false;
					throw;
				}
			}
		}

		public virtual void DeleteDirectory(string directory)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				activeClient.RmDir(directory);
			}
		}

		public virtual void CreateDirectory(string directory)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				activeClient.MkDir(directory);
			}
		}

		public virtual FTPReply InvokeSiteCommand(string command, params string[] arguments)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				// For example, ("CHMOD", "644", "a.txt") builds "SITE CHMOD 644 a.txt"; with no
				// arguments it sends just "SITE CHMOD".
				string line = "SITE " + command;
				if (arguments != null && arguments.Length > 0)
					line += " " + string.Join(" ", arguments);
				return ftpClient.Quote(line, null);
			}
		}

		public virtual FTPReply InvokeFTPCommand(string command, params string[] validCodes)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				return ftpClient.Quote(command, validCodes);
			}
		}

		public virtual string[] GetFeatures()
		{
			lock (clientLock)
			{
				CheckConnection(true);
				return ftpClient.Features();
			}
		}

		public virtual string GetSystemType()
		{
			lock (clientLock)
			{
				CheckConnection(true);
				return ftpClient.GetSystem();
			}
		}

		public virtual string GetCommandHelp(string command)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				return ftpClient.Help(command);
			}
		}

		public virtual FTPFile[] GetFileInfos()
		{
			return GetFileInfos("");
		}

		/// <summary>
		/// Lists a directory (or the files a wildcard path names). Each entry's Path is the listed
		/// path, made absolute, joined with the entry's name.
		/// </summary>
		public virtual FTPFile[] GetFileInfos(string directory)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				// A null directory is treated as empty, and the empty string is passed on to the
				// client.
				if (directory == null)
					directory = "";
				OnDirectoryListing(directory);
				FTPFile[] files = null;
				Exception error = null;
				// An absolute directory is used as it is; a relative one is joined to remoteDir.
				string absDir = EnterpriseDT.Util.PathUtil.IsAbsolute(directory) ? directory : EnterpriseDT.Util.PathUtil.Combine(remoteDir, directory);
				try
				{
					files = activeClient.DirDetails(directory);
					// Listings from the HTTP protocol keep the Path values the client gave them.
					if (ftpType != FileTransferProtocol.HTTP)
						foreach (FTPFile file in files)
							file.Path = EnterpriseDT.Util.PathUtil.Combine(absDir, file.Name);
				}
				catch (Exception e)
				{
					error = e;
					throw;
				}
				finally
				{
					// Logged in finally, so failures are logged too; DirectoryListed below is
					// raised only after success, which keeps failed listings out of the directory
					// cache.
					OnDirectoryListed(directory, files, error);
				}
				if (DirectoryListed != null)
					DirectoryListed(this, new FTPDirectoryListEventArgs(absDir, files));
				return files;
			}
		}

		public virtual string[] GetFiles()
		{
			return GetFiles("");
		}

		public virtual string[] GetFiles(string directory)
		{
			return GetFiles(directory, false);
		}

		public virtual string[] GetFiles(string directory, bool full)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				return activeClient.Dir(directory, full);
			}
		}

		[System.Obsolete("Use FTPConnection.ServerDirectory.")]
		public virtual string GetWorkingDirectory()
		{
			lock (clientLock)
			{
				CheckConnection(true);
				return activeClient.Pwd();
			}
		}

		public virtual bool ChangeWorkingDirectory(string directory)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				activeClient.ChDir(directory);
				// remoteDir takes the path the server reports, not the argument, so relative moves
				// such as ".." are stored as the resulting absolute path. The method returns true
				// or throws, never false.
				remoteDir = activeClient.Pwd();
				OnPropertyChanged("ServerDirectory");
				return true;
			}
		}

		public virtual bool ChangeWorkingDirectoryUp()
		{
			lock (clientLock)
			{
				CheckConnection(true);
				activeClient.CdUp();
				remoteDir = activeClient.Pwd();
				OnPropertyChanged("ServerDirectory");
				return true;
			}
		}

		public virtual bool RenameFile(string from, string to)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				activeClient.Rename(from, to);
				return true;
			}
		}

		public virtual long GetSize(string remoteFile)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				return activeClient.Size(remoteFile);
			}
		}

		public virtual bool Exists(string remoteFile)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				return activeClient.Exists(remoteFile);
			}
		}

		/// <summary>Tries to change into the directory and back.</summary>
		public virtual bool DirectoryExists(string remoteDirectory)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				// The starting directory is saved so it can be restored. remoteDir is not changed
				// because the move is undone.
				string current = activeClient.Pwd();
				try
				{
					activeClient.ChDir(remoteDirectory);
				}
				catch (FTPException)
				{
					// Only an FTPException from changing into the directory means "absent". An
					// exception while changing back propagates.
					return false;
				}
				activeClient.ChDir(current);
				return true;
			}
		}

		public virtual DateTime GetLastWriteTime(string remoteFile)
		{
			lock (clientLock)
			{
				CheckConnection(true);
				return activeClient.ModTime(remoteFile);
			}
		}
		#endregion

		#region Event methods
		/// <summary>
		/// Not gated by areEventsEnabled, unlike the login and property events.
		/// </summary>
		protected virtual void OnConnected(bool hasConnected)
		{
			if (connected != null)
				connected(this, new FTPConnectionEventArgs(ServerAddress, ServerPort, hasConnected));
		}

		protected virtual void OnClosing()
		{
			log.Debug("Closing connection");
		}

		protected void OnLoggingIn(string user, string loginPassword, bool hasLoggedIn)
		{
			if (areEventsEnabled && loggingIn != null)
				loggingIn(this, new FTPLogInEventArgs(user, hasLoggedIn));
		}

		protected void OnLoggedIn(string user, string loginPassword, bool hasLoggedIn)
		{
			if (areEventsEnabled && loggedIn != null)
				loggedIn(this, new FTPLogInEventArgs(user, hasLoggedIn));
		}

		/// <summary>Whether the directory may be deleted; nothing here vetoes it.</summary>
		protected bool OnDeletingDirectory(string directory)
		{
			log.Debug("Deleting directory " + directory);
			return true;
		}

		protected void OnDeletedDirectory(string directory, bool cancelled, Exception ex)
		{
			log.Debug("Deleted directory " + directory + (cancelled ? " (cancelled)" : "") + (ex != null ? " failed: " + ex.Message : ""));
		}

		protected void OnDirectoryListing(string directory)
		{
			log.Debug("Listing directory " + directory);
		}

		protected void OnDirectoryListed(string directory, FTPFile[] files, Exception ex)
		{
			log.Debug("Listed directory " + directory + (ex != null ? " failed: " + ex.Message : ""));
		}

		protected internal virtual void ftpClient_ReplyReceived(object sender, FTPMessageEventArgs e)
		{
		}

		protected internal void ftpClient_BytesTransferred(object sender, BytesTransferredEventArgs e)
		{
			// Re-raised with this connection as the sender; the arguments object is passed on
			// unchanged.
			if (areEventsEnabled && bytesTransferred != null)
				bytesTransferred(this, e);
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (areEventsEnabled && PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}
}
