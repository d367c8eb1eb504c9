using System;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Threading;
using System.Collections;

#pragma warning disable 1591

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>
	/// An extended FTP connection: allows recursive operations, file dates,
	/// resumable transfers, automatic login to a server, and many other features.
	/// <para>Events can also be triggered for various FTP operations.
	/// This is the recommended object to use.</para>
	/// </summary>
	public class ExFTPConnection : FTPConnection
	{
		private EnterpriseDT.Util.Debug.Logger log = EnterpriseDT.Util.Debug.Logger.GetLogger("ExFTPConnection");
		protected Http.HttpClient httpClient = new Http.HttpClient();
		
		/// <summary>Detect ASCII/binary transfer in multiple file operations.</summary>
		private bool detectTransferMode = true;

		/// <summary>Stay connected when connection is idle.</summary>
		private bool keepConnectionAliveIdle = true;

		/// <summary>How often we send 'no-op' command to keep connection alive when idle.</summary>
		private int keepAliveTime = 30;

		/// <summary>When we last received a message from the FTP server</summary>
		private DateTime lastReplyTime = System.DateTime.MinValue;

		/// <summary>Default synchronization rules.</summary>
		private FTPSyncRules defaultSyncRules = new FTPSyncRules();

		private const int KEEP_ALIVE_PERIOD_WARN = 10;
		private const int DEFAULT_RETRY_COUNT = 3;
		private const int DEFAULT_RETRY_DELAY = 5000;

		/// <summary>Number of transfer retries.</summary>
		private int retryCount = DEFAULT_RETRY_COUNT;

		/// <summary>Time to wait before retrying a failing transfer (in milliseconds).</summary>
		private int retryDelay = DEFAULT_RETRY_DELAY;

		private System.ComponentModel.Container components;
		private ConnRecursiveOperations rops;

		internal EnterpriseDT.Util.License.LicenseProperties licenseProps;
		protected string key;
		protected string owner;

		private static System.Collections.ArrayList simpleXmlProperties = new System.Collections.ArrayList();

		/// <summary>
		/// Filled once per application domain before any instance is created. The entries are
		/// property names of this class, given as plain strings.
		/// </summary>
		static ExFTPConnection()
		{
			simpleXmlProperties.Add("Name");
			simpleXmlProperties.Add("Protocol");
			simpleXmlProperties.Add("AutoLogin");
			simpleXmlProperties.Add("AutoPassiveIPSubstitution");
			simpleXmlProperties.Add("CloseStreamsAfterTransfer");
			simpleXmlProperties.Add("CompressionPreferred");
			simpleXmlProperties.Add("ConnectMode");
			simpleXmlProperties.Add("DeleteOnFailure");
			simpleXmlProperties.Add("DetectTransferMode");
			simpleXmlProperties.Add("IntegrityCheckTransfers");
			simpleXmlProperties.Add("KeepAliveIdle");
			simpleXmlProperties.Add("KeepAlivePeriodSecs");
			simpleXmlProperties.Add("KeepAliveTransfer");
			simpleXmlProperties.Add("LocalDirectory");
			simpleXmlProperties.Add("MaxTransferRate");
			simpleXmlProperties.Add("MultiTransferCountBeforeSleep");
			simpleXmlProperties.Add("MultiTransferSleepEnabled");
			simpleXmlProperties.Add("MultiTransferSleepTime");
			simpleXmlProperties.Add("Password");
			simpleXmlProperties.Add("AccountInfo");
			simpleXmlProperties.Add("SynchronizePassiveConnections");
			simpleXmlProperties.Add("PublicIPAddress");
			simpleXmlProperties.Add("ServerAddress");
			simpleXmlProperties.Add("ServerDirectory");
			simpleXmlProperties.Add("ServerPort");
			simpleXmlProperties.Add("ShowHiddenFiles");
			simpleXmlProperties.Add("StrictReturnCodes");
			simpleXmlProperties.Add("TimeDifference");
			simpleXmlProperties.Add("Timeout");
			simpleXmlProperties.Add("TransferBufferSize");
			simpleXmlProperties.Add("TransferNotifyInterval");
			simpleXmlProperties.Add("TransferNotifyListings");
			simpleXmlProperties.Add("TransferType");
			simpleXmlProperties.Add("UseGuiThreadIfAvailable");
			simpleXmlProperties.Add("UserName");
			simpleXmlProperties.Add("Version");
		}
		
		public ExFTPConnection() : this(new ExFTPClient())
		{
			dirCache = new FTPDirectoryCache(this);

			//
			// Required for Windows.Forms Class Composition Designer support
			//
			components = new System.ComponentModel.Container();


		}

		protected ExFTPConnection(ExFTPClient ftpClient) : base(ftpClient)
		{
			rops = new ConnRecursiveOperations(this);
			synchronizer = new FTPSynchronizer(this);

			// Register property change handler for proxy settings object:
			ExActiveClient.ProxySettings.PropertyChangeHandler = new System.ComponentModel.PropertyChangedEventHandler(OnProxySettingsChanged);

			// HTTP transfer progress goes through the same handler as FTP, so one BytesTransferred
			// event covers both protocols.
			httpClient.BytesTransferred += new BytesTransferredHandler(ftpClient_BytesTransferred);

			// Set-up directory cache
			dirCache = new FTPDirectoryCache(this);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// An open connection is closed before the designer container and the base class are
			// disposed. Only the managed path does this.
			if (disposing) 
			{
				// Try to close the connection if it is open
				if(IsConnected)
				{
					Close(true);
				}
				
				if (components != null) 
				{
					components.Dispose();
				}
				
			}
			base.Dispose( disposing );
		}



		#region Bean properties
		////////////////////////////////////////////////
		// Bean properties
		/// <summary>
		/// The protocol - use this in the 'Connect' method.
		/// </summary>
		/// 
		[System.ComponentModel.DefaultValue(FileTransferProtocol.FTP)]
		[EnterpriseDT.CF.Category("Connection")]
		[EnterpriseDT.CF.Description("File transfer protocol to use.")]
		[PropertyOrder(0)]
		public override FileTransferProtocol Protocol
		{

			get
			{
				return ftpType;
			}
			set
			{
				// The protocol cannot be changed while connected. Changing it switches which
				// client later calls go to.
				CheckConnection(false);
				// changed is computed before ftpType is updated, and the port conversion below
				// tests the old protocol. So this ordering must stay: switching from FTP to HTTP
				// while on port 21 moves to 80, and leaving HTTP while on port 80 moves to 21.
				bool changed = !(ftpType == value);
				if (value == FileTransferProtocol.HTTP)
				{

					// Only the HTTP and FTP client objects are chosen here. Every protocol other
					// than HTTP uses ftpClient.
					ActiveClient = httpClient;
				}
				else
				{

					ActiveClient = ftpClient;
				}

				// Convert default ports
				if (changed)
				{
					if (ftpType.Equals(FileTransferProtocol.FTP) && value == FileTransferProtocol.HTTP && ServerPort == 21)
					{
						ServerPort = 80;
					}
					else if (ftpType.Equals(FileTransferProtocol.HTTP) && ServerPort == 80)
					{
						ServerPort = 21;
					}
				}
				ftpType = value;
				if (changed)
				{
					OnPropertyChanged("Protocol");
				}
			}
		}

		/// <summary>
		/// The size of the buffers used in writing to and reading from the data 
		/// sockets..
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[System.ComponentModel.DefaultValue(65535)]
		[EnterpriseDT.CF.Description("The size of the buffers used in writing to and reading from the data sockets.")]
		public override int TransferBufferSize
		{
			get
			{
				return base.TransferBufferSize;
			}
			set
			{
				// changed is read before both clients are updated. Each shared transfer setting is
				// written to both the FTP and the HTTP client so it survives a protocol switch.
				// The same pattern is used by the setters that follow.
				bool changed = TransferBufferSize != value;
				ftpClient.TransferBufferSize = value;
				httpClient.TransferBufferSize = value;
				if (changed)
				{
					OnPropertyChanged("TransferBufferSize");
				}
			}
		}

		/// <summary>
		/// If set to true this <see cref="FTPClient"/> will close the data transfer streams
		/// after the transfer is completed. This is the default behavior of the FTPClient;
		/// Setting this property to <code>false</code> will keep all transfer streams open
		/// until the FTPClient instance is closed or the <see cref="FTPClient.CloseTransferStreams()"/>
		/// method is called.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Determines if stream-based transfer-methods should close the stream once the transfer is completed.")]
		public override bool CloseStreamsAfterTransfer
		{
			get
			{
				return base.CloseStreamsAfterTransfer;
			}
			set
			{
				bool changed = CloseStreamsAfterTransfer != value;
				ftpClient.CloseStreamsAfterTransfer = value;
				httpClient.CloseStreamsAfterTransfer = value;
				if (changed)
				{
					OnPropertyChanged("CloseStreamsAfterTransfer");
				}

			}
		}

		/// <summary>
		/// The number of bytes transferred between each notification of the 
		/// BytesTransferred event.
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[System.ComponentModel.DefaultValue(4096L)]
		[EnterpriseDT.CF.Description("The number of bytes transferred between each notification of the BytesTransferred event.")]
		public override long TransferNotifyInterval
		{

			get
			{
				return base.TransferNotifyInterval;
			}
			set
			{
				bool changed = TransferNotifyInterval != value;
				ftpClient.TransferNotifyInterval = value;
				httpClient.TransferNotifyInterval = value;
				if (changed)
				{
					OnPropertyChanged("TransferNotifyInterval");
				}
			}
		}

		/// <summary>
		/// Controls the reporting of transfers during directory listings (LIST or NLST commands).
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[System.ComponentModel.DefaultValue(false)]
		[EnterpriseDT.CF.Description("Controls if BytesTransferred event is triggered during directory listings.")]
		public override bool TransferNotifyListings
		{

			get
			{
				return base.TransferNotifyListings;
			}
			set
			{
				bool changed = TransferNotifyListings != value;
				ftpClient.TransferNotifyListings = value;
				httpClient.TransferNotifyListings = value;
				if (changed)
				{
					OnPropertyChanged("TransferNotifyListings");
				}
			}
		}

		private bool integrityCheckTransfers = false;
		/// <summary>
		/// Setting IntegrityCheckTransfers to true will cause the client to check the 
		/// integrity of each transfer after it is completed. The client uses the CRC command
		/// if it is supported by the server. Otherwise, file sizes are compared to determine 
		/// that the transfer has succeeded. Note that only binary transfers
		/// will be checked.  A FTPIntegrityCheckException is thrown if the integrity check does not pass.
		/// </summary>

		[EnterpriseDT.CF.Category("FTP/FTPS")]
		[EnterpriseDT.CF.Description("Enable integrity checking for transfers in binary mode.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool IntegrityCheckTransfers
		{
			get
			{
				return integrityCheckTransfers;
			}
			set
			{
				bool changed = integrityCheckTransfers != value;
				integrityCheckTransfers = value;
				if (changed)
				{
					OnPropertyChanged("IntegrityCheckTransfers");
				}
			}
		}

		private bool crcSupported = true;	// Is CRC command supported?
		protected bool compressionPreferred_ = false;

		/// <summary>
		/// Enable/disable MODE Z compression for transfers.
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Enable/disable MODE Z compression for transfers.")]
		[System.ComponentModel.DefaultValue(false)]
		public virtual bool CompressionPreferred
		{
			get 
			{
				return compressionPreferred_;
			}
			set
			{
				bool changed = compressionPreferred_ != value;
				compressionPreferred_ = value;
				// Turning compression on while connected negotiates MODE Z at once. Turning it on
				// while disconnected waits for PostLogin. Turning it off sends nothing to the
				// server.
				if (compressionPreferred_) 
				{
					// Try to negotiate
					if(changed && IsConnected) 
					{
						try 
						{
							((ExFTPClient)ftpClient).EnableModeZCompression();
						} 
						catch (Exception e) 
						{
							// A failure is only logged, and CompressionPreferred stays true even
							// if the server refused.
							log.Warn("Failed to enable MODE Z compression: " + e.Message);
						}
					}
				}
				if (changed)
				{
					OnPropertyChanged("CompressionPreferred");
				}
			}
		}

		/// <summary>
		/// The character-encoding to use for data transfers.  (Note: this must be set before
		/// logging in, and only applies to ASCII transfers.)
		/// </summary>
		[EnterpriseDT.CF.Category("FTP/FTPS/HTTP")]
		[EnterpriseDT.CF.Description("The character-encoding to use for data transfers in ASCII mode only.")]
		[System.ComponentModel.DefaultValue(null)]
		public override Encoding DataEncoding 
		{
			get 
			{
				return base.DataEncoding;
			}
			set 
			{
				bool changed = DataEncoding != value;
				ftpClient.DataEncoding = value;
				httpClient.DataEncoding = value;
				if (changed)
				{
					OnPropertyChanged("DataEncoding");
				}
			}
		}

		/// <summary>
		/// The domain-name or IP address of the server.
		/// </summary>
		[EnterpriseDT.CF.Category("Connection")]
		[EnterpriseDT.CF.Description("The domain-name or IP address of the FTP server.")]
		[System.ComponentModel.DefaultValue(null)]
		public override string ServerAddress
		{
			get
			{
				return base.ServerAddress;
			}
			set
			{
				bool changed = ServerAddress != value;
				ftpClient.RemoteHost = value;
				httpClient.RemoteHost = value;
				if (changed)
				{
					OnPropertyChanged("ServerAddress");
				}
			}
		}

		/// <summary>
		/// Port on the server to which to connect.  Will be automatically changed to 80
		/// if Protocol is set to HTTP.
		/// </summary>
		[EnterpriseDT.CF.Category("Connection")]
		[EnterpriseDT.CF.Description("Port on the server to which to connect.")]
		[System.ComponentModel.DefaultValue(21)]
		public override int ServerPort
		{
			get
			{
				return base.ServerPort;
			}
			set
			{
				bool changed = ServerPort != value;
				ftpClient.ControlPort = value;
				httpClient.ControlPort = value;
				if (changed)
				{
					OnPropertyChanged("ServerPort");
				}
			}
		}

		/// <summary>
		/// Controls whether or not a file is deleted when a failure occurs while it 
		/// is being transferred.
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Controls whether or not a file is deleted when a failure occurs while it is transferred.")]
		[System.ComponentModel.DefaultValue(true)]
		public override bool DeleteOnFailure
		{
			get
			{
				return base.DeleteOnFailure;
			}
			set
			{
				bool changed = DeleteOnFailure != value;
				ftpClient.DeleteOnFailure = value;
				httpClient.DeleteOnFailure = value;
				if (changed)
				{
					OnPropertyChanged("DeleteOnFailure");
				}
			}
		}

		/// <summary>
		/// Password of account on the server.
		/// </summary>
		[EnterpriseDT.CF.Category("Connection")]
		[EnterpriseDT.CF.Description("Password of account on the server.")]
		[System.ComponentModel.DefaultValue(null)]
		[PropertyOrder(4)]
		public override string Password
		{
			get
			{
				return base.Password;
			}
			set
			{
				base.Password = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether a file transfer is currently in progress (all clients).
		/// </summary>
		/// <value><code>true</code> if there is a file transfer in progress; <code>false</code> otherwise.</value>
		[EnterpriseDT.CF.Browsable(false)]
		public override bool IsTransferring 
		{
			get {
				return base.IsTransferring;
			}
		}

		/// <summary>
		/// The character-encoding to use when sending FTP commands.
		/// </summary>
		[EnterpriseDT.CF.Category("FTP/FTPS")]
		[EnterpriseDT.CF.Description("The character-encoding to use for FTP control commands.")]
		[System.ComponentModel.DefaultValue(null)]
		public override Encoding CommandEncoding 
		{
			get 
			{
				return base.CommandEncoding;
			}
			set 
			{
				base.CommandEncoding = value;
			}
		}
	
		/// <summary>
		/// Determines whether or not "sleeping" is enabled during multiple FTP data
		/// transfers.  This will cause the FTP client to spend a period of time "sleeping" 
		/// while periodically transferring files.  The period is defined by <see cref="MultiTransferCountBeforeSleep"/> 
		/// property and <see cref="MultiTransferSleepTime"/> property.
		/// </summary>
		[EnterpriseDT.CF.Category("FTP/FTPS")]
		[EnterpriseDT.CF.Description("Determines whether or not \"sleeping\" is enabled during multiple FTP/FTPS data transfers.")]
		[System.ComponentModel.DefaultValue(false)]
		public virtual bool MultiTransferSleepEnabled 
		{
			get 
			{
				return rops.SleepEnabled;
			}
			set 
			{
				bool changed = MultiTransferSleepEnabled != value;
				rops.SleepEnabled = value;
				if (changed)
				{
					OnPropertyChanged("MultiTransferSleepEnabled");
				}
			}
		}

		/// <summary>
		/// The number of transfers before "sleeping" during multiple FTP data transfers.
		/// </summary>
		[EnterpriseDT.CF.Category("FTP/FTPS")]
		[EnterpriseDT.CF.Description("Number of transfers before \"sleeping\" during multiple FTP/FTPS data transfers.")]
		[System.ComponentModel.DefaultValue(100)]
		public virtual int MultiTransferCountBeforeSleep 
		{
			get 
			{
				return rops.CountBeforeSleep;
			}
			set 
			{
				bool changed = MultiTransferCountBeforeSleep != value;
				rops.CountBeforeSleep = value;
				if (changed)
				{
					OnPropertyChanged("MultiTransferCountBeforeSleep");
				}
			}
		}

		/// <summary>
		/// The number of seconds spent "sleeping" during a multiple FTP data transfers.
		/// </summary>
		[EnterpriseDT.CF.Category("FTP/FTPS")]
		[EnterpriseDT.CF.Description("Number of seconds spent \"sleeping\" during multiple FTP/FTPS data transfers.")]
		[System.ComponentModel.DefaultValue(60)]
		public virtual int MultiTransferSleepTime 
		{
			get 
			{
				return rops.SleepTime;
			}
			set 
			{
				bool changed = MultiTransferSleepTime != value;
				rops.SleepTime = value;
				if (changed)
				{
					OnPropertyChanged("MultiTransferSleepTime");
				}
			}
		}

		/// <summary>
		/// Whether or not the transfer mode in operations involving multiple files is automatically changed between ASCII and binary as appropriate.   If false, all transfers involving multiple files (<code>UploadMultiple, DownloadMultiple, Upload, Download</code>) will default to binary mode.  Note that this has no affect on single file transfers which are the only invocations of the <code>Put, Get, Send, Retrieve</code> methods.
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Determines whether the transfer mode in operations involving multiple files is automatically changed between ASCII and binary as appropriate.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool DetectTransferMode
		{
			get 
			{
				return detectTransferMode;
			}

			set 
			{
				bool changed = DetectTransferMode != value;
				detectTransferMode = value;
				if (changed)
				{
					OnPropertyChanged("DetectTransferMode");
				}
			}
		}


		/// <summary>
		/// Set/get SocksContext.
		/// </summary>
		[System.Obsolete("Use ProxySettings")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[EnterpriseDT.CF.Browsable(false)]
		[EnterpriseDT.CF.DesignerSerializationVisibility(EnterpriseDT.CF.DesignerSerializationVisibility.Hidden)]
		public virtual EnterpriseDT.Util.Socks.SocksContext SocksProxySettings 
		{
			get 
			{
				return ExActiveClient.SocksContext;
			}
			set 
			{
				ExActiveClient.SocksContext = value;
			}
		}

		/// <summary>
		/// Set/get Proxy settings.
		/// </summary>
		[EnterpriseDT.CF.Category("Connection")]
		[EnterpriseDT.CF.Description("Settings for HTTP and SOCKS proxies.")]
		[System.ComponentModel.DefaultValue(null)]
		[PropertyOrder(9)]
		public virtual EnterpriseDT.Net.Proxy.ProxySettings ProxySettings 
		{
			get 
			{
				return ExActiveClient.ProxySettings;
			}
			set 
			{
				bool changed = ProxySettings != value;
				ExActiveClient.ProxySettings = value;
				// The change handler is re-registered on the new settings object. Changes to its
				// sub-properties then surface as "ProxySettings.<name>" notifications.
				value.PropertyChangeHandler = new System.ComponentModel.PropertyChangedEventHandler(OnProxySettingsChanged);
				if (changed)
				{
					OnPropertyChanged("ProxySettings");
				}
			}
		}



		/// <summary>
		/// If true then the client will periodically contact the server during large transfers
		/// so that the connection doesn't time out.
		/// </summary>
		[EnterpriseDT.CF.Category("Connection")]
		[EnterpriseDT.CF.Description("If KeepAliveTransfer is set then the client will periodically contact the server during large transfers so that the connection doesn't time out.")]
		[System.ComponentModel.DefaultValue(false)]
		[PropertyOrder(11)]
		public bool KeepAliveTransfer 
		{
			get 
			{
				return keepConnectionAliveTransfer;
			}
			set 
			{
				bool changed = KeepAliveTransfer != value;
				keepConnectionAliveTransfer = value;
				// The wake-up interval copies KeepAlivePeriodSecs as it is when this is set.
				// Changing the period later does not update it until this property is set again.
				// Zero turns wake-ups off.
				if (!keepConnectionAliveTransfer) 
				{
					ftpClient.ServerWakeupInterval = 0;
				} 
				else 
				{
					ftpClient.ServerWakeupInterval = KeepAlivePeriodSecs;
				}
				if (changed)
				{
					OnPropertyChanged("KeepAliveTransfer");
				}
			}
		}

		/// <summary>
		/// If true then the client will periodically contact the server in idle time
		/// so that the connection doesn't time out.
		/// </summary>
		[EnterpriseDT.CF.Category("Connection")]
		[PropertyOrder(10)]
		[EnterpriseDT.CF.Description("If KeepAliveIdle is set then the client will periodically contact the server in idle time so that the connection doesn't time out.")]
		[System.ComponentModel.DefaultValue(true)]
		public bool KeepAliveIdle 
		{
			get 
			{
				return keepConnectionAliveIdle;
			}
			set 
			{
				bool changed = KeepAliveIdle != value;
				// The thread is started only when connected. If not connected, OnConnected starts
				// it later, using the flag stored below.
				if (value && IsConnected) 
				{
					StartKeepAliveThread();
				} 
				else 
				{
					StopKeepAliveThread();
				}
				keepConnectionAliveIdle = value;
				if (changed)
				{
					OnPropertyChanged("KeepAliveIdle");
				}
			}
		}

		/// <summary>
		/// When the connection is live, the client must contact the server frequently so that the connection doesn't time out.
		/// KeepAlivePeriodSecs is the period (in seconds) at which the client contacts the server
		/// </summary>
		[EnterpriseDT.CF.Description("KeepAlivePeriodSecs is the period (in seconds) at which the client contacts the server so that the connection doesn't time out.")]
		[EnterpriseDT.CF.Category("Connection")]
		[PropertyOrder(12)]
		[System.ComponentModel.DefaultValue(30)]
		public int KeepAlivePeriodSecs 
		{
			get 
			{
				return keepAliveTime;
			}
			set 
			{
				// Zero or negative periods throw. Values from 1 to 9 are accepted with a warning,
				// for example 5 gives a warning but takes effect.
				if ( value <= 0) 
				{
					throw new System.ArgumentException("KeepAlivePeriodSecs must be greater that zero.");
				}
			
				if (value < KEEP_ALIVE_PERIOD_WARN) 
				{
					log.Warn("Values of KeepAlivePeriodSecs less than "+KEEP_ALIVE_PERIOD_WARN+" seconds are not advised.");
				}
				bool changed = KeepAlivePeriodSecs != value;
				keepAliveTime = value;
				if (changed)
				{
					OnPropertyChanged("KeepAlivePeriodSecs");
				}
			}
		}

		/// <summary>
		/// The default synchronization rules to use when synchronizing directories.
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Rules that are used during synchronization operations when no other rules are specified.")]
		[EnterpriseDT.CF.DesignerSerializationVisibility(EnterpriseDT.CF.DesignerSerializationVisibility.Content)]
		public FTPSyncRules DefaultSyncRules 
		{
			get 
			{
				return defaultSyncRules;
			}
		}
		
		/// <summary>
		/// Number of times to retry a failing file-transfer before giving up.
		/// </summary>
		[System.ComponentModel.DefaultValue(DEFAULT_RETRY_COUNT)]
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Number of times to retry a failing file-transfer before giving up.")]
		public int RetryCount {

			get { return retryCount; }
			// Negative values are clamped to 0. With 0, the plain download and the upload run once
			// without a retry loop.
			set { retryCount = System.Math.Max(0, value); }
		}

		/// <summary>
		/// Milliseconds to wait for before retrying a failing file-transfer (if RetryCount>0).
		/// </summary>
		[System.ComponentModel.DefaultValue(DEFAULT_RETRY_DELAY)]
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Milliseconds to wait for before retrying a failing file-transfer (if RetryCount>0).")]
		public int RetryDelay {

			get { return retryDelay; }
			// Negative delays are clamped to 0, meaning retry at once with no sleep.
			set { retryDelay = System.Math.Max(0, value); }
		}

		/// <summary>
		/// Set/get transfer limit in bytes/sec. -1 means unlimited.
		/// </summary>
		[System.ComponentModel.DefaultValue(-1)]
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Controls maximum transfer rate in bytes/sec.")]
		public virtual int MaxTransferRate {

			get {
				return ExActiveClient.MaxTransferRate;
			}

			set {
				log.Debug("Setting transfer limit of {0} bytes/sec", value);
				bool changed = ExActiveClient.MaxTransferRate != value;
				ExActiveClient.MaxTransferRate = value;
				if (changed)
				{
					OnPropertyChanged("MaxTransferRate");
				}
			}
		}

		
		/// <summary>
		/// The license owner.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		[EnterpriseDT.CF.Category("Licensing")]
		[EnterpriseDT.CF.Description("License owner.")]
		public override string LicenseOwner 
		{
			get 
			{
				return owner;
			}
			set 
			{
				bool changed = LicenseOwner != value;
				owner = value;
				if (changed)
				{
					OnPropertyChanged("LicenseOwner");
				}
			}
		}
		
		/// <summary>
		/// The license key.
		/// </summary>
		[EnterpriseDT.CF.Description("License key.")]
		[System.ComponentModel.DefaultValue(null)]
		[EnterpriseDT.CF.Category("Licensing")]
		public override string LicenseKey 
		{
			get 
			{
				return key;
			}
			set 
			{
				bool changed = LicenseKey != value;
				key = value;
				if (changed)
				{
					OnPropertyChanged("LicenseKey");
				}
			}
		}


		// Internal
		protected internal IExFileTransferClient ExActiveClient  
		{
			get 
			{
				return (IExFileTransferClient)ActiveClient;
			} 
		}
	
		internal virtual bool IsControlChannelSecure 
		{

			get 
			{
				return false;
			}
		}

		internal AbstractRecursiveOperations RecursiveOperations {
			get { return rops; }
		}

		/// <summary>
		/// Enables caching of directory listings
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Cache directory listings")]
		[System.ComponentModel.DefaultValue(false)]
		public bool CacheListings  
		{
			get 
			{
				return isDirCached;
			}
			set 
			{
				isDirCached = value;
			}
		}
		#endregion

		#region Event Declarations
		/// <summary>
		/// Occurs when the component encounters an error.
		/// </summary>
		[EnterpriseDT.CF.Category("Connection")]
		[EnterpriseDT.CF.Description("Occurs when the component encounters an error.")]
		public virtual event FTPErrorEventHandler Error 
		{
			add 
			{
				error += value;
			}
			remove 
			{
				error -= value;
			}
		}

		
		/// <summary>
		/// Triggered before synchronization actions are begun.
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Triggered before synchronization actions are begun.")]
		public event FTPSyncEventHandler Synchronizing 
		{
			add 
			{
				synchronizing += value;
			}
			remove 
			{
				synchronizing -= value;
			}
		}
		
		/// <summary>
		/// Triggered when synchronization actions have been completed.
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Triggered when synchronization actions have been completed.")]
		public event FTPSyncEventHandler Synchronized 
		{
			add 
			{
				synchronized += value;
			}
			remove 
			{
				synchronized -= value;
			}
		}

		/// <summary>
		/// Triggered when a decision is being made on how to synchronize a particular file
		/// (i.e. transfer, delete or skip).
		/// </summary>
		[EnterpriseDT.CF.Category("Transfer")]
		[EnterpriseDT.CF.Description("Triggered when a decision is being made on how to synchronize a particular file (i.e. transfer, delete or skip).")]
		public event FTPSyncFileEventHandler SynchronizingFile 
		{
			add 
			{
				synchronizingFile += value;
			}
			remove 
			{
				synchronizingFile -= value;
			}
		}
		
		/// <summary>
		/// Occurs when properties are loaded from a file.
		/// </summary>
		[EnterpriseDT.CF.Category("Property Changed")]
		[EnterpriseDT.CF.Description("Occurs when properties are loaded from a file.")]
		public virtual event FTPLoadSaveEventHandler PropertiesLoaded 
		{
			add 
			{
				onPropertyLoaded += value;
			}
			remove 
			{
				onPropertyLoaded -= value;
			}
		}
		
		/// <summary>
		/// Occurs when properties are cleared.
		/// </summary>
		[EnterpriseDT.CF.Category("Property Changed")]
		[EnterpriseDT.CF.Description("Occurs when properties are cleared.")]
		public virtual event FTPLoadSaveEventHandler PropertiesCleared 
		{
			add 
			{
				onPropertyClear += value;
			}
			remove 
			{
				onPropertyClear -= value;
			}
		}

		/// <summary>
		/// Occurs when properties are saved to a file.
		/// </summary>
		[EnterpriseDT.CF.Category("Property Changed")]
		[EnterpriseDT.CF.Description("Occurs when properties are saved to a file.")]
		public virtual event FTPLoadSaveEventHandler PropertiesSaved 
		{
			add 
			{
				onPropertySave += value;
			}
			remove 
			{
				onPropertySave -= value;
			}
		}

		#endregion

		#region FTP Commands

		/// <summary>
		/// Connect to the server using the current property values and check the license.
		/// Exceptions are thrown if there are network problems, authentication 
		/// failures or license verification failures.
		/// </summary>
		/// <exception cref="LoginFailedException">If authentication fails.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <exception cref="LicenseNotFoundException">If the license is not found.</exception>
		/// <exception cref="LicenseIncorrectException">If the license is incorrect.</exception>
		/// <exception cref="InvalidLicenseKeyException">If the key is invalid.</exception>
		/// <exception cref="InvalidLicenseOwnerException">If the owner is invalid.</exception>
		/// <exception cref="LicenseHasExpiredException">If the license has expired.</exception>
		[MethodIdentifier(MethodIdentifier.Connect)]
		public override void Connect() 
		{
			// The licence is checked before any network activity. An invalid owner or key throws
			// here, so no connection is opened. The active client is then given the same
			// credentials before connecting.
			CheckLicense();
			ExActiveClient.Unlock(this.owner, this.key);
			base.Connect();
		}
		
		/// <summary>
		/// Log in to the server.
		/// </summary>
		/// <exception cref="LoginFailedException">If authentication fails.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		[MethodIdentifier(MethodIdentifier.Login)]
		public override void Login()
		{
			base.Login();
		}

		/// <summary>
		/// Called after login; resets CRC support and tries to enable compression
		/// if it is preferred.
		/// </summary>
		/// <exception cref="FTPException">If there are network problems.</exception>
		public override void PostLogin()
		{
			base.PostLogin();

			// CRC support is assumed again on each login, so a new or different server gets the
			// CRC check attempted once more.
			this.crcSupported = true;

			// Try to negotiate compression
			if(this.Protocol != FileTransferProtocol.HTTP && compressionPreferred_) 
			{
				try 
				{
					((ExFTPClient)ftpClient).EnableModeZCompression();
				} 
				catch (Exception e) 
				{
					log.Warn("Failed to enable MODE Z compression: " + e.Message);
				}
			}

		}
		
		protected override bool PerformAutoLogin() 
		{
			// HTTP has no login exchange. The credentials are stored on the HTTP client for its
			// later requests. The login events are still raised, with success, so listeners see
			// the same sequence as with FTP.
			if (Protocol.Equals(FileTransferProtocol.HTTP))
			{
				OnLoggingIn(UserName, Password, false);
				((Http.HttpClient)ActiveClient).UserName = UserName;
				((Http.HttpClient)ActiveClient).Password = Password;
				OnLoggedIn(UserName, Password, true);
				return true;
			}
			return base.PerformAutoLogin();
		}
		
		/// <summary>
		/// Send UserName to the server to login.
		/// </summary>
		/// <exception cref="LoginFailedException">If the USER is refused by the server.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <param name="user">the user name</param>
		[MethodIdentifier(MethodIdentifier.SendUserName, typeof(string))]
		public override void SendUserName(string user)
		{	
			base.SendUserName(user);
		}
		
		/// <summary>
		/// Send Password to the server to login.
		/// </summary>
		/// <exception cref="LoginFailedException">If the USER is refused by the server.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <param name="loginPassword">the user password</param>
		[MethodIdentifier(MethodIdentifier.SendPassword, typeof(string))]
		public override void SendPassword(string loginPassword) 
		{
			base.SendPassword(loginPassword);
		}

		
		/// <summary>
		/// Resume transfer after an exception is thrown.  Should be called when
		/// TransferType is BINARY and an exception has just been thrown (as happens
		/// when a connection is reset, timed out, for example).
		/// </summary>
		[MethodIdentifier(MethodIdentifier.ResumeTransfer)]
		public override void ResumeTransfer() {

			base.ResumeTransfer();
		}
		
		/// <summary>
		/// Abort the current transfer and explicitly stop the transfer - normally
		/// this would be called from another thread while a transfer is in progress.
		/// </summary>
		public override void CancelTransfer() {
			base.CancelTransfer();
		}

		/// <summary>
		/// Transfer a file directly from the connection represented by this instance 
		/// (the source) to another connection (the destination) using File eXchange 
		/// Protocol (FXP).   The PASSV command is used intitially, and the server
		/// represented by this instance (the source) must support this command.
		/// </summary>
		/// <param name="destination">The destination connection</param>
		/// <param name="sourceFile">The source file</param>
		/// <param name="destinationFile">The destination file</param>
		[MethodIdentifier(MethodIdentifier.TransferFileFXP, typeof(ExFTPConnection ), typeof(string), typeof(string))]
		public void TransferFileFXP(ExFTPConnection destination, 
			string sourceFile, 
			string destinationFile) 
		{

			// FXP needs plain FTP on both ends, because the data channel is opened by sending PASV
			// and PORT commands between the two control connections.
			if(Protocol != FileTransferProtocol.FTP || destination.Protocol != FileTransferProtocol.FTP) 
			{
				throw new FTPException("FXP is only supported for standard FTP");
			}

			FTPClient srcClient = ftpClient;
			FTPClient destClient = (FTPClient)destination.ActiveClient;

			// Both connections are marked as transferring for the whole exchange. This keeps the
			// keep-alive threads of both instances from sending PWD in the middle of it. The
			// finally block clears both flags even on failure.
			isTransferringData = true;
			destination.SetIsTransferring(true);
			try 
			{
				// Initialize passive mode connection
				FTPReply reply = srcClient.SendCommand("PASV");
				srcClient.ValidateReply(reply, "227");
				string replyText = reply.ReplyText;
					
				// Send PASV information on destination
				string pasv_address = srcClient.GetPASVAddress(replyText);
				// A PASV reply with no parsable address stops the copy before the destination is
				// sent any command.
				if (pasv_address == null) 
				{
					throw new MalformedReplyException("Malformed PASV reply: " + replyText); 
				}
				StringBuilder pasv_cmd = new StringBuilder("PORT ").Append(pasv_address);
				reply = destClient.SendCommand(pasv_cmd.ToString());
				destClient.ValidateReply(reply, new string[]{ "200", "250" });
					
				// Send STOR command to destination
				reply = destClient.SendCommand("STOR " + destinationFile);
				destClient.ValidateReply(reply, new string[]{ "125", "150", "151", "350" });
					
				// Send RETR command to source
				reply = srcClient.SendCommand("RETR " + sourceFile);
				srcClient.ValidateReply(reply, new string[]{ "125", "150" });
					
				// Both final transfer replies must be read: the destination's first, then the
				// source's. Otherwise the control connections are left with unread replies.
				destClient.ValidateTransfer();
				srcClient.ValidateTransfer();
			} 
			finally 
			{
				isTransferringData = false;
				destination.SetIsTransferring(false);
			}
		}
		

		/// <summary>
		/// Transfers all new <see cref="System.IO.FileInfo"/> objects from file system into remote 
		/// directory structure. No synchronization rules are used.
		/// </summary>
		/// <param name="localDirectory">the local directory</param>
		/// <param name="remoteDirectory">the remote directory</param>
		[MethodIdentifier(MethodIdentifier.UploadDirectory, typeof(string), typeof(string))]
		public virtual void UploadDirectory(string localDirectory, string remoteDirectory) 
		{
			UploadMultiple(localDirectory, remoteDirectory, "*", true);
		}

		/// <summary>
		/// Upload all <see cref="System.IO.FileInfo"/> objects from local directory 
		/// which match <code>wildcard</code> to the current directory (no recursion).
		/// Uses <code>Put</code>.
		/// </summary>
		/// <param name="localDirectory">the local directory</param>
		/// <param name="wildcard">file selection string e.g. *.txt</param>
		public virtual void UploadMultiple(string localDirectory, string wildcard) 
		{
			this.SyncUploadMultiple(localDirectory, wildcard);
		}

		/// <summary>
		/// Upload all <see cref="System.IO.FileInfo"/> objects from local directory 
		/// which match <code>wildcard</code> to the current directory (no recursion).
		/// Uses <code>Put</code>.
		/// </summary>
		/// <param name="localDirectory">the local directory</param>
		/// <param name="wildcard">file selection string e.g. *.txt</param>
		[MethodIdentifier(MethodIdentifier.UploadMultiple, typeof(string), typeof(string))]
		protected void SyncUploadMultiple(string localDirectory, string wildcard) 
		{
			// Multi-file operations hold clientLock for their whole run, so single commands from
			// other threads wait until it finishes.
			lock (clientLock)
			{
				string dir = localDirectory;
				// A relative local directory is resolved against LocalDirectory when one is set.
				// Otherwise the path is used as given. The same rule applies in every multi-file
				// overload.
				if (this.localDir != null) {
					dir = this.RelativePathToAbsolute(this.localDir, localDirectory);
				}

				rops.PutFilesIntoCurrentDir(dir, wildcard, detectTransferMode);
			}
		}

		/// <summary>
		/// Upload all <see cref="System.IO.FileInfo"/> objects from local directory 
		/// which the specified filter accepts to the current directory (no recursion).
		/// Uses <code>Put</code>.
		/// </summary>
		/// <param name="localDirectory">the local directory</param>
		/// <param name="filter">a <see cref="FileFilter"/> instance</param>
		public virtual void UploadMultiple(string localDirectory, FileFilter filter) 
		{
			SyncUploadMultiple(localDirectory, filter);
		}

		/// <summary>
		/// Upload all <see cref="System.IO.FileInfo"/> objects from local directory 
		/// which the specified filter accepts to the current directory (no recursion).
		/// Uses <code>Put</code>.
		/// </summary>
		/// <param name="localDirectory">the local directory</param>
		/// <param name="filter">a <see cref="FileFilter"/> instance</param>
		[MethodIdentifier(MethodIdentifier.UploadMultiple, typeof(string), typeof(FileFilter))]
		protected void SyncUploadMultiple(string localDirectory, FileFilter filter) 
		{
			lock (clientLock)
			{
				string dir = localDirectory;
				if (this.localDir != null) {
					dir = this.RelativePathToAbsolute(this.localDir, localDirectory);
				}

				rops.PutFilesIntoCurrentDir(dir, filter, detectTransferMode);
			}
		}


		/// <summary>
		/// Upload all <see cref="System.IO.FileInfo"/> objects from local directory and 
		/// its subdirectories which match <code>wildcard</code> to the specified remote directory.
		/// Uses <code>Put</code>.
		/// </summary>
		/// <param name="localDirectory">the local directory (and subdirectories)</param>
		/// <param name="remoteDirectory">the destination directory on the remote server</param>
		/// <param name="wildcard">file selection string e.g. "*.txt" or "text_*.java"</param>
		/// <param name="includeSubDirs">if true, include sub-directories</param>
		public virtual void UploadMultiple(string localDirectory, string remoteDirectory, 
			string wildcard, 
			bool includeSubDirs) 
		{
			SyncUploadMultiple(localDirectory, remoteDirectory, wildcard, includeSubDirs);
		}

		/// <summary>
		/// Upload all <see cref="System.IO.FileInfo"/> objects from local directory and 
		/// its subdirectories which match <code>wildcard</code> to the specified remote
		/// directory.
		/// Uses <code>Put</code>.
		/// </summary>
		/// <param name="localDirectory">the local directory (and subdirectories)</param>
		/// <param name="remoteDirectory">the destination directory on the remote server</param>
		/// <param name="wildcard">file selection string e.g. "*.txt" or "text_*.java"</param>
		/// <param name="includeSubDirs">if true, include sub-directories</param>
		[MethodIdentifier(MethodIdentifier.UploadMultiple, 
		     typeof(string), 
			 typeof(string), 
			 typeof(string), 
			 typeof(bool))]
		protected void SyncUploadMultiple(string localDirectory, string remoteDirectory, 
			string wildcard, 
			bool includeSubDirs) 
		{
			lock (clientLock)
			{
				string dir = localDirectory;
				if (this.localDir != null) {
					dir = this.RelativePathToAbsolute(this.localDir, localDirectory);
				}

				rops.Put(dir, remoteDirectory, wildcard, detectTransferMode, includeSubDirs);
			}
		}

		/// <summary>
		/// Upload all <see cref="System.IO.FileInfo"/> objects from local directory and 
		/// its subdirectories which the specified file filter accepts to the specified
		/// remote directory.
		/// Uses <code>Put</code>.
		/// </summary>
		/// <param name="localDirectory">the local directory (and subdirectories)</param>
		/// <param name="remoteDirectory">the destination directory on the remote server</param>
		/// <param name="filter">a <see cref="FileFilter"/> instance</param>
		/// <param name="includeSubDirs">if true, include sub-directories</param>
		public virtual void UploadMultiple(string localDirectory, string remoteDirectory, 
			FileFilter filter, 
			bool includeSubDirs) 
		{
			SyncUploadMultiple(localDirectory, remoteDirectory, filter, includeSubDirs);
		}

		/// <summary>
		/// Upload all <see cref="System.IO.FileInfo"/> objects from local directory and 
		/// its subdirectories which the specified file filter accepts to the specified
		/// remote directory.
		/// Uses <code>Put</code>.
		/// </summary>
		/// <param name="localDirectory">the local directory (and subdirectories)</param>
		/// <param name="remoteDirectory">the destination directory on the remote server</param>
		/// <param name="filter">a <see cref="FileFilter"/> instance</param>
		/// <param name="includeSubDirs">if true, include sub-directories</param>
		[MethodIdentifier(MethodIdentifier.UploadMultiple, 
		     typeof(string), 
			 typeof(string), 
			 typeof(FileFilter), 
			 typeof(bool))]
		protected void SyncUploadMultiple(string localDirectory, string remoteDirectory, 
			FileFilter filter, 
			bool includeSubDirs) 
		{
			lock (clientLock)
			{
				string dir = localDirectory;
				if (this.localDir != null) {
					dir = this.RelativePathToAbsolute(this.localDir, localDirectory);
				}

				rops.Put(dir, remoteDirectory, filter, detectTransferMode, includeSubDirs);
			}
		}

		/// <summary>
		/// Transfers a file from an input stream to the server and names the destination file 
		/// remoteFile. Currently this command will fail if it is called more than once 
		/// and the remoteFile is the same in each call for the life of the 
		/// <code>FTPClient</code> instance.  This is due to limitations in the FTP protocol.
		/// </summary>
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <param name="srcStream">source stream</param>		
		/// <param name="remoteFile">The remote file name.</param>		
		[MethodIdentifier(MethodIdentifier.UploadStream, typeof(Stream), typeof(string))]
		public override void UploadStream(Stream srcStream, string remoteFile)
		{
			base.UploadStream(srcStream, remoteFile);
		}

		
		/// <summary>
		/// Upload the contents of a byte array to the server as remoteFile.
		/// Currently this command will fail if it is called more than once 
		/// and remoteFile is the same in each call for the life of the 
		/// FTPClient instance.  This is due to limitations in the FTP protocol.
		/// </summary>
		/// <param name="bytes">byte array to upload</param>		
		/// <param name="remoteFile">The remote file name.</param>		
		[MethodIdentifier(MethodIdentifier.UploadByteArray, typeof(byte[]), typeof(string))]
		public override void UploadByteArray(byte[] bytes, string remoteFile)
		{			
			base.UploadByteArray(bytes, remoteFile);
		}
		

		/// <summary>
		/// Transfers a file from an input stream to the server and names the destination
		/// file remoteFile.  This command will succeed even for consecutive calls with the same
		/// remoteFile.  If the specified file already exists it will be overwritten.
		/// This method can also be used to resume an interrupted upload if append is 
		/// set to <code>true</code>.
		/// </summary>
		/// <param name="srcStream">source stream</param>		
		/// <param name="remoteFile">The remote file name.</param>
		/// <param name="append">Resume interrupted upload.</param>	
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		[MethodIdentifier(MethodIdentifier.UploadStream, 
		     typeof(Stream), 
			 typeof(string),
		     typeof(bool))]
		public override void UploadStream(Stream srcStream, string remoteFile, 
			bool append)
		{
			base.UploadStream(srcStream, remoteFile, append);
		}
	
		/// <summary>
		/// Store the contents of a byte array to the server as <code>remoteFile</code>.
		/// This command will succeed even for consecutive calls with the same
		/// remoteFile.  If the specified file already exists it will be overwritten.
		/// This method can also be used to resume an interrupted upload if append is 
		/// set to true.
		/// </summary>
		/// <param name="bytes">byte array to upload</param>		
		/// <param name="remoteFile">The remote file name.</param>
		/// <param name="append">Resume interrupted upload.</param>	
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		[MethodIdentifier(MethodIdentifier.UploadByteArray, 
		     typeof(byte[]), 
			 typeof(string),
		     typeof(bool))]
		public override void UploadByteArray(byte[] bytes, string remoteFile, bool append)
		{			
			base.UploadByteArray(bytes, remoteFile, append);
		}

		/// <summary>
		/// Uploads the local file to the specified remote file name.  This command will succeed even for consecutive calls with the same
		/// remoteFile.  If the specified file already exists it will be overwritten.
		/// This method can also be used to resume an interrupted upload if append is 
		/// set to <code>true</code>.
		/// </summary>
		/// <param name="localPath">The local file name.</param>
		/// <param name="remoteFile">The remote file name.</param>
		/// <param name="append">Resume interrupted upload.</param>	
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>		
		public override void UploadFile(string localPath, string remoteFile, 
			bool append) 
		{
			SyncUploadFile(localPath, remoteFile, append);
		}
		
		/// <summary>
		/// Uploads the local file to the specified remote file name.  This command will succeed even for consecutive calls with the same
		/// remoteFile.  If the specified file already exists it will be overwritten.
		/// This method can also be used to resume an interrupted upload if append is 
		/// set to <code>true</code>.
		/// </summary>
		/// <param name="localPath">The local file name.</param>
		/// <param name="remoteFile">The remote file name.</param>
		/// <param name="append">Resume interrupted upload.</param>	
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>		
		[MethodIdentifier(MethodIdentifier.UploadFile, 
		     typeof(string), 
			 typeof(string),
		     typeof(bool))]
		protected void SyncUploadFile(string localPath, string remoteFile, 
			bool append) 
		{
			lock (clientLock)
			{
				// With RetryCount 0, or when appending, the upload runs once with no retry loop.
				// An append is already a resume, so it is not repeated here.
				if(retryCount == 0 || append) 
				{
					base.UploadFile(localPath, remoteFile, append);
				} 
				else 
				{
					int attemptNumber = 1;
					while(true) 
					{
						try 
						{
							// Resume if not the first retry
							if(attemptNumber > 1 && TransferType == FTPTransferType.BINARY) 
							{
								ResumeTransfer();
							}
							base.UploadFile(localPath, remoteFile, append);
							break;
						} 
						catch (Exception e) 
						{
							// Exceptions that ProcessTransferException declines are rethrown with
							// their original stack. Declined means not transfer-related, retries
							// used up, or reconnect failed.
							if (!ProcessTransferException(e, attemptNumber)) 
							{
								throw;
							}
						}
						attemptNumber++;
						
					} // while
				} // if
				// The integrity check runs after the retry loop, so it checks the final attempt's
				// result. It runs inside the lock so no other operation can change the remote file
				// or the transfer type in between.
				IntegrityCheckTransfer(localPath, remoteFile, append);
			} // lock
		} // SyncUploadFile

		private void IntegrityCheckTransfer(string localPath, string remoteFile, 
			bool append) 
		{
			// Try to check integrity (if option is set)
			if(integrityCheckTransfers)
			{
				// Integrity is only checked for non-HTTP, non-append, binary transfers. Append
				// covers only part of the file, and ASCII may change line endings, so neither can
				// be compared with the local file.
				if(this.Protocol != FileTransferProtocol.HTTP && 
					!append && TransferType == FTPTransferType.BINARY) 
				{
					if(crcSupported) 
					{
						// An integrity failure is rethrown as is. Any other FTPException from the
						// CRC path is taken as "CRC not supported", and size comparison is used
						// instead. That choice stays in effect until PostLogin resets it on the
						// next login.
						try 
						{
							IntegrityCheckTransferCRC(localPath, remoteFile);
						}
						catch(FTPIntegrityCheckException)
						{
							throw;
						}
						catch(FTPException e) 
						{
							// The flag is cleared so later transfers skip the CRC attempt and go
							// straight to size comparison.
							crcSupported = false;
							log.Debug("CRC checking not supported. Using size (" + e.Message + ")");
							IntegrityCheckTransferSize(localPath, remoteFile);
						}
					} 
					else 
					{
						log.Debug("CRC checking not supported. Using size");
						IntegrityCheckTransferSize(localPath, remoteFile);
					}
				} 
				else 
				{
					log.Warn("Could not integrity check transfer - must be binary, FTP/FTPS and not append mode");
				}
			}
		}
		
		private void IntegrityCheckTransferCRC(string localPath, string remoteFile) 
		{
			
			uint remoteCRC, localCRC;
				
			// Remote
			remoteCRC = ExActiveClient.GetRemoteCRC(remoteFile);
			
			// Local
			string fileName = localPath;
			// A relative local path is resolved against LocalDirectory, so it matches the file the
			// transfer used.
			if(localDir != null)
				fileName = RelativePathToAbsolute(localDir,localPath);
			localCRC = ExActiveClient.GetLocalCRC(fileName);
			
			// Any CRC difference throws FTPIntegrityCheckException. Local and remote values go
			// into the message in that order.
			if(remoteCRC == localCRC) 
			{
				log.Debug("CRCs match - files identical");
			}
			else 
			{
				String msg = "Integrity check failure - CRCs do not match ("
					+ localCRC + " != " 
					+ remoteCRC + ")";
					
				log.Error(msg);
				throw new FTPIntegrityCheckException(msg);
			}
		}
		
		
		private void IntegrityCheckTransferSize(string localPath, string remoteFile) 
		{
			// Switch to binary if necessary, size() will fail for ASCII
			FTPTransferType savedTransferType = TransferType;
			if(savedTransferType == FTPTransferType.ASCII) 
			{
				TransferType = FTPTransferType.BINARY;
			}
			// Server
			long remoteSize = ExActiveClient.Size(remoteFile);
			// Restore transfer type
			if(savedTransferType == FTPTransferType.ASCII) 
			{
				TransferType = FTPTransferType.ASCII;
			}

			// Local
			string fileName = localPath;
			if(localDir != null)
				fileName = RelativePathToAbsolute(localDir,localPath);
			FileInfo lFile = new FileInfo(fileName);			
			
			// Equal sizes are taken as success. Two files with the same length but different
			// content pass this check.
			if(remoteSize == lFile.Length) 
			{
				log.Debug("Sizes match - files assumed identical");
			}
			else 
			{
				String msg = "Integrity check failure - sizes do not match ("
					+ lFile.Length + " != " 
					+ remoteSize + ")";
					
				log.Error(msg);
				throw new FTPIntegrityCheckException(msg);
			}
		}
		
		/// <summary>
		/// Transfers all files from a directory on the server into
		/// a directory on the local file system.  If subdirectories
		/// are encountered these are also retrieved.  The structure of the server
		/// sub-directories is duplicated.
		/// </summary>
		/// <param name="localDirectory">The destination directory (on the client).</param>
		/// <param name="remoteDirectory">The directory to retrieve (from the server).</param>
		[MethodIdentifier(MethodIdentifier.DownloadDirectory, typeof(string), typeof(string))]
		public virtual void DownloadDirectory(string localDirectory, string remoteDirectory) 
		{
			DownloadMultiple(localDirectory, remoteDirectory, "*", true);
		}
		
		/// <summary>
		/// Transfers all files whose names match the wildcard (e.g. 
		/// "my*.txt") from the current directory on the server to the given 
		/// local directory.  Subdirectories are not operated on.
		/// </summary>
		/// <param name="localDirectory">the local destination directory.</param>
		/// <param name="wildcard">(e.g. "my_*.txt").</param>
		public void DownloadMultiple(string localDirectory, string wildcard) 
		{
			SyncDownloadMultiple(localDirectory, wildcard);
		}

		/// <summary>
		/// Transfers all files whose names match the wildcard (e.g. 
		/// "my*.txt") from the current directory on the server to the given 
		/// local directory.  Subdirectories are not operated on.
		/// </summary>
		/// <param name="localDirectory">the local destination directory.</param>
		/// <param name="wildcard">(e.g. "my_*.txt").</param>
		[MethodIdentifier(MethodIdentifier.DownloadMultiple, typeof(string), typeof(string))]
		protected void SyncDownloadMultiple(string localDirectory, string wildcard) 
		{
			lock (clientLock)
			{
				string dir = localDirectory;
				if (this.localDir != null) {
					dir = this.RelativePathToAbsolute(this.localDir, localDirectory);
				}

				rops.GetFilesFromCurrentDir(dir, wildcard, detectTransferMode);
			}
		}
		
		/// <summary>
		/// Transfers all files which the given file filter accepts from the current 
		/// directory on the server to the local directory.  Subdirectories are not operated on.
		/// </summary>
		/// <param name="localDirectory">the local destination directory.</param>
		/// <param name="filter">a <see cref="FileFilter"/> instance.</param>
		public void DownloadMultiple(string localDirectory, FileFilter filter) 
		{
			SyncDownloadMultiple(localDirectory, filter);
		}
		
		/// <summary>
		/// Transfers all files which the given file filter accepts from the current 
		/// directory on the server to the local directory.  Subdirectories are not operated on.
		/// </summary>
		/// <param name="localDirectory">the local destination directory.</param>
		/// <param name="filter">a <see cref="FileFilter"/> instance.</param>
		[MethodIdentifier(MethodIdentifier.DownloadMultiple, typeof(string), typeof(FileFilter))]
		protected void SyncDownloadMultiple(string localDirectory, FileFilter filter) 
		{
			lock (clientLock)
			{
				string dir = localDirectory;
				if (this.localDir != null) {
					dir = this.RelativePathToAbsolute(this.localDir, localDirectory);
				}

				rops.GetFilesFromCurrentDir(dir, filter, detectTransferMode);
			}
		}

		/// <summary>
		/// Recursively get all files on the server which match the given wildcard
		/// from the given directory on the server and in other directories recursively found on the server.
		/// </summary>
		/// <param name="localDirectory">the local destination directory.</param>
		/// <param name="remoteDirectory">(remote server directory)</param>
		/// <param name="wildcard">(e.g. "my_*.txt").</param>
		/// <param name="includeSubDirs">true if directories are recursively operated on.</param>
		public void DownloadMultiple(string localDirectory, 
									    string remoteDirectory, 
										string wildcard, bool includeSubDirs) 
		{
			SyncDownloadMultiple(localDirectory, remoteDirectory, wildcard, includeSubDirs);
		}

		/// <summary>
		/// Recursively get all files on the server which match the given wildcard
		/// from the given directory on the server and in other directories recursively found on the server.
		/// </summary>
		/// <param name="localDirectory">the local destination directory.</param>
		/// <param name="remoteDirectory">(remote server directory)</param>
		/// <param name="wildcard">(e.g. "my_*.txt").</param>
		/// <param name="includeSubDirs">true if directories are recursively operated on.</param>
		[MethodIdentifier(MethodIdentifier.DownloadMultiple, 
		     typeof(string), 
			 typeof(string), 
			 typeof(string), 
			 typeof(bool))]
		protected void SyncDownloadMultiple(string localDirectory, 
									    string remoteDirectory, 
										string wildcard, bool includeSubDirs) 
		{
			lock (clientLock)
			{
				string dir = localDirectory;
				if (this.localDir != null) {
					dir = this.RelativePathToAbsolute(this.localDir, localDirectory);
				}

				rops.Get(dir, remoteDirectory, wildcard, detectTransferMode, includeSubDirs);
			}
		}

		/// <summary>
		/// Recursively transfer all files which the given file filter accepts from the
		/// given directory on the server to the local directory.
		/// </summary>
		/// <param name="localDirectory">the local destination directory.</param>
		/// <param name="remoteDirectory">(remote server directory)</param>
		/// <param name="filter">a <see cref="FileFilter"/> instance.</param>
		/// <param name="includeSubDirs">true if directories are recursively operated on.</param>
		public void DownloadMultiple(string localDirectory, 
									    string remoteDirectory, 
										FileFilter filter, 
										bool includeSubDirs) 
		{
			SyncDownloadMultiple(localDirectory, remoteDirectory, filter, includeSubDirs);
		}
		
		/// <summary>
		/// Recursively transfer all files which the given file filter accepts from the
		/// given directory on the server to the local directory.
		/// </summary>
		/// <param name="localDirectory">the local destination directory.</param>
		/// <param name="remoteDirectory">(remote server directory)</param>
		/// <param name="filter">a <see cref="FileFilter"/> instance.</param>
		/// <param name="includeSubDirs">true if directories are recursively operated on.</param>
		[MethodIdentifier(MethodIdentifier.DownloadMultiple, 
		     typeof(string), 
			 typeof(string), 
			 typeof(FileFilter), 
			 typeof(bool))]
		protected void SyncDownloadMultiple(string localDirectory, 
									    string remoteDirectory, 
										FileFilter filter, 
										bool includeSubDirs) 
		{
			lock (clientLock)
			{
				string dir = localDirectory;
				if (this.localDir != null) {
					dir = this.RelativePathToAbsolute(this.localDir, localDirectory);
				}

				rops.Get(dir, remoteDirectory, filter, detectTransferMode, includeSubDirs);
			}
		}

		/// <summary>
		/// Retrieve a copy of the server file to the destStream.  The destStream
		/// is closed at the end of the transfer ONLY IF THE <code>CloseStreamsAfterTransfer</code>
		/// property is set to true.
		/// </summary>
		/// <param name="destStream">destination stream</param>
		/// <param name="remoteFile">The remote file name.</param>		
		[MethodIdentifier(MethodIdentifier.DownloadStream, typeof(Stream ), typeof(string))]
		public override void DownloadStream(Stream destStream, string remoteFile) 
		{
			base.DownloadStream(destStream, remoteFile);
		}

	
		/// <summary>
		/// Retrieve a copy of the server file as a byte array.  The transfer is
		/// performed using the binary method so that the bytes are not modified.
		/// </summary>
		/// <param name="remoteFile">The remote file name.</param>	
		/// <returns>file as byte array</returns>
		[MethodIdentifier(MethodIdentifier.DownloadByteArray, typeof(string))]
		public override byte[] DownloadByteArray(string remoteFile)
		{
			return base.DownloadByteArray(remoteFile);
		}
		
		
		/// <summary>
		/// Transfers a copy of the remote file to the local file path.
		/// </summary>
		/// <param name="localPath">The destination path on the local file system.</param>
		/// <param name="remoteFile">The source path on the remote server file system.</param>
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>		
		public override void DownloadFile(string localPath, string remoteFile) 
		{
			SyncDownloadFile(localPath, remoteFile);
		}
		
		/// <summary>
		/// Transfers a copy of the remote file to the local file path.
		/// </summary>
		/// <param name="localPath">The destination path on the local file system.</param>
		/// <param name="remoteFile">The source path on the remote server file system.</param>
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>		
		[MethodIdentifier(MethodIdentifier.DownloadFile, typeof(string), typeof(string))]
		protected void SyncDownloadFile(string localPath, string remoteFile) 
		{
			lock (clientLock)
			{
				if(retryCount == 0) 
				{
					base.DownloadFile(localPath, remoteFile);
				} 
				else 
				{
					int attemptNumber = 1;
					while(true) 
					{
						try 
						{
							// Resume if not the first retry
							if(attemptNumber > 1 && TransferType == FTPTransferType.BINARY) 
							{
								ResumeTransfer();
							}
							log.Debug("Attempt #" + attemptNumber);
							base.DownloadFile(localPath, remoteFile);
							break;
						}
						catch(Exception e) 
						{
							if (!ProcessTransferException(e, attemptNumber)) 
							{
								throw;
							}
						}					
						attemptNumber++;
					}
				}
				// Try to check integrity (if option is set)
				IntegrityCheckTransfer(localPath, remoteFile, false);
			}
		}
		
		/// <summary>
		/// Transfers a copy of the remote file to the local file path.
		/// </summary>
		/// <param name="localPath">The destination path on the local file system.</param>
		/// <param name="remoteFile">The source path on the remote server file system.</param>
		/// <param name="transferParams">Additional transfer settings.</param>
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>		
		public void DownloadFile(string localPath, string remoteFile, TransferParameters transferParams) 
		{
			SyncDownloadFile(localPath, remoteFile, transferParams);
		}
		
		/// <summary>
		/// Transfers a copy of the remote file to the local file path.
		/// </summary>
		/// <param name="localPath">The destination path on the local file system.</param>
		/// <param name="remoteFile">The source path on the remote server file system.</param>
		/// <param name="transferParams">Additional transfer settings.</param>
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>		
		[MethodIdentifier(MethodIdentifier.DownloadFile, typeof(string), typeof(string), typeof(TransferParameters))]
		protected void SyncDownloadFile(string localPath, string remoteFile, TransferParameters transferParams) 
		{
			lock (clientLock)
			{
				// Unlike the overload without transfer parameters, this path always enters the
				// retry loop. Whether it retries is decided only by ProcessTransferException.
				int attemptNumber = 1;
				while(true) 
				{
					try 
					{
						// Resume if not the first retry
						if(attemptNumber > 1 && TransferType == FTPTransferType.BINARY) 
						{
							ResumeTransfer();
						}
						log.Debug("Attempt #" + attemptNumber);
						// The HTTP method and parameters are applied again on every attempt. The
						// parameter set is cleared first so a retry does not collect duplicates.
						if(this.Protocol.Equals(FileTransferProtocol.HTTP)) 
						{
							((Http.HttpClient)ActiveClient).HttpMethod = transferParams.HttpMethod;
							((Http.HttpClient)ActiveClient).HttpParameters.Clear();
							((Http.HttpClient)ActiveClient).HttpParameters.Add(transferParams.HttpParameters);
						}

						base.DownloadFile(localPath, remoteFile);
						break;
					}
					catch(Exception e) 
					{
						if (!ProcessTransferException(e, attemptNumber)) 
						{
							throw;
						}
					}					
					attemptNumber++;
				}
				// Integrity check (if option is set)
				IntegrityCheckTransfer(localPath, remoteFile, false);
			}
		}

		/// <summary>
		/// Delete the specified remote file.
		/// </summary>
		/// <param name="remoteFile">name of the remote file</param>
		/// <returns>true if the file was deleted</returns>
		[MethodIdentifier(MethodIdentifier.DeleteFile, typeof(string))]
		public override bool DeleteFile(string remoteFile)
		{
			return base.DeleteFile(remoteFile);
		}

		/// <summary>
		/// Delete the specified remote directory.
		/// </summary>
		/// <param name="directory">name of the remote directory</param>
		[MethodIdentifier(MethodIdentifier.DeleteDirectory, typeof(string))]
		public override void DeleteDirectory(string directory)
		{
			base.DeleteDirectory(directory);
		}
	
		/// <summary>
		/// Delete files on the server with names that match the given wildcard, e.g.
		/// "*.txt".  Do not recurse to other remote directories.
		/// </summary>
		/// <param name="wildcard">File selection string of wildcard type.</param>
		[MethodIdentifier(MethodIdentifier.DeleteMultipleFiles, typeof(string))]
		public virtual void DeleteMultipleFiles(string wildcard) 
		{
			lock (clientLock)
			{				
				rops.DeleteFilesCurrentDir(wildcard);
			}
		}
		
		/// <summary>
		/// Delete files on the server which the file filter accepts.
		/// Do not recurse to other remote directories.
		/// </summary>
		/// <param name="filter">a <see cref="FileFilter"/> instance.</param>
		[MethodIdentifier(MethodIdentifier.DeleteMultipleFiles, typeof(FileFilter))]
		public virtual void DeleteMultipleFiles(FileFilter filter) 
		{
			lock (clientLock)
			{				
				rops.DeleteFilesCurrentDir(filter);
			}
		}

		/// <summary>
		/// Recursively delete files on the server with names that match the given wildcard
		/// e.g. "*.txt".  
		/// </summary>
		/// <param name="remoteDirectory">The remote directory to start from.</param>
		/// <param name="wildcard">Wildcard file selection string e.g. "*.txt".</param>
		/// <param name="includeSubDirs">true if sub-directories are recursively deleted.</param>
		[MethodIdentifier(MethodIdentifier.DeleteMultipleFiles, 
		     typeof(string), 
			 typeof(string), 
			 typeof(bool))]
		public virtual void DeleteMultipleFiles(string remoteDirectory, 
												   string wildcard, bool includeSubDirs) 
		{
			lock (clientLock)
			{				
				rops.DeleteFiles(remoteDirectory, wildcard, includeSubDirs);
			}
		}

		/// <summary>
		/// Recursively delete files on the server which the file filter accepts.
		/// </summary>
		/// <param name="remoteDirectory">The remote directory to start from.</param>
		/// <param name="filter">a <see cref="FileFilter"/> instance.</param>
		/// <param name="includeSubDirs">true if sub-directories are recursively deleted.</param>
		[MethodIdentifier(MethodIdentifier.DeleteMultipleFiles, 
		     typeof(string), 
			 typeof(FileFilter), 
			 typeof(bool))]
		public virtual void DeleteMultipleFiles(string remoteDirectory, 
			FileFilter filter, 
			bool includeSubDirs) 
		{
			lock (clientLock)
			{				
				rops.DeleteFiles(remoteDirectory, filter, includeSubDirs);
			}
		}

		

		/// <summary>
		/// Recursively delete a directory and all subdirectories on remote server.
		/// </summary>
		/// <param name="remoteDirectory">remote server directory</param>
		[MethodIdentifier(MethodIdentifier.DeleteDirectoryTree, typeof(string))]
		public virtual void DeleteDirectoryTree(string remoteDirectory) 
		{
			lock (clientLock)
			{
				// The deleted-directory event always fires: with the exception on failure, with
				// the cancelled flag when a handler vetoed the delete, or plain on success.
				Exception localException = null;
				bool wasCancelled = false;
				try 
				{
					if(OnDeletingDirectory(remoteDirectory)) 
					{
						rops.Delete(remoteDirectory);
					} 
					else 
					{
						wasCancelled = true;
					}
				}
				catch(Exception e) 
				{
					localException = e;
					throw;
				}
				finally 
				{
					OnDeletedDirectory(remoteDirectory, wasCancelled, localException);
				}
			}
			
		}


		/// <summary>
		/// Synchronizes the remote server directory with the current local directory
		/// using the default synchronization rules. May only be called after login.
		/// </summary>
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>The results of the synchronization operation.</returns>
		public FTPSyncResults Synchronize() 
		{
			return Synchronize(null, null, null);
		}

		/// <summary>
		/// Synchronizes the two specified directories using the default synchronization rules. 
		/// May only be called after login.
		/// </summary>
		/// <param name="localDirectory">the local directory to synchronize</param>
		/// <param name="serverDirectory">the server directory to synchronize</param>
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>The results of the synchronization operation.</returns>
		public FTPSyncResults Synchronize(string localDirectory, 
			string serverDirectory) 
		{
			return Synchronize(localDirectory, serverDirectory, null);
		}

		/// <summary>
		/// Synchronizes the remote server directory with the current local directory
		/// using the specified synchronization rules. May only be called after login.
		/// </summary>
		/// <param name="syncRules">Specification of required synchronization.</param>
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>The results of the synchronization operation.</returns>
		public FTPSyncResults Synchronize(FTPSyncRules syncRules) 
		{
			return Synchronize(null, null, syncRules);
		}

		/// <summary>
		/// Synchronizes the two specified directories using the specified synchronization rules. 
		/// May only be called after login.
		/// </summary>
		/// <param name="localDirectory">the local directory to synchronize</param>
		/// <param name="serverDirectory">the server directory to synchronize</param>
		/// <param name="syncRules">Specification of required synchronization.</param>
		/// <exception cref="TransferCancelledException">If the transfer is cancelled.</exception>
		/// <exception cref="TransferFailedException">If there is a problem with the transfer.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>The results of the synchronization operation.</returns>
		public FTPSyncResults Synchronize(string localDirectory, string serverDirectory, 
			FTPSyncRules syncRules) 
		{
			// A null argument falls back to the default rules, the current LocalDirectory or the
			// current ServerDirectory.
			return synchronizer.Synchronize(
				((syncRules == null) ? defaultSyncRules : syncRules), 
				((localDirectory == null) ? LocalDirectory : localDirectory),
				((serverDirectory == null) ? ServerDirectory : serverDirectory));
		}

		/// <summary>
		/// Sends an FTP SITE command.  An example is:
		/// <code>invokeSiteCommand("CHMOD 777 *.html", "200");</code> 
		/// </summary>
		/// <param name="command">site command</param>
		/// <param name="arguments">any arguments</param>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success and 
		/// <see cref="FTPConnection.LogErrors"/> is false.  Note: If <see cref="FTPConnection.LogErrors"/>
		/// is set to false then you must
		/// test the body of the reply in user code (with respect to valid response codes).
		/// </exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		[MethodIdentifier(MethodIdentifier.InvokeSiteCommand, typeof(string), typeof(string[]))]
		public override FTPReply InvokeSiteCommand(string command, params string[] arguments)
		{
			return base.InvokeSiteCommand(command, arguments);
		}
		
		/// <summary>
		/// Send an FTP command without using the arguments syntax used in the <code>invokeSiteCommand</code>
		/// method.
		/// </summary>
		/// <param name="command">FTP command</param>
		/// <param name="validCodes">The response codes to be considered valid in the result of the command.</param>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success and 
		/// strict return codes is switched on in the client.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		[MethodIdentifier(MethodIdentifier.InvokeFTPCommand, typeof(string), typeof(string[]))]
		public override FTPReply InvokeFTPCommand(string command, params string[] validCodes) 
		{  
			return base.InvokeFTPCommand(command, validCodes);
		}
		
		/// <summary>
		/// Get an unsorted array of names of supported commands and features.
		/// This array is also stored in member <see cref="FTPConnection.Features"/>.
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		[MethodIdentifier(MethodIdentifier.GetFeatures)]
		public override string[] GetFeatures() 
		{
			return base.GetFeatures();
		}
                
		/// <summary>
		/// Get the system type.
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		[MethodIdentifier(MethodIdentifier.GetSystemType)]
		public override string GetSystemType() 
		{
			return base.GetSystemType();
		}
		
		/// <summary>Get help for <code>command</code> as a single multi-line string.</summary>
		/// <param name="command">path to file on remote server</param>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		[MethodIdentifier(MethodIdentifier.GetCommandHelp, typeof(string))]
		public override string GetCommandHelp(string command)
		{
			return base.GetCommandHelp(command);
		}

		/// <summary>
		/// Get all the files on the current directory on the server.
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		[MethodIdentifier(MethodIdentifier.GetFileInfos)]
		public override FTPFile[] GetFileInfos()
		{						
			// An empty string lists the current remote directory and goes through the caching
			// overload.
			return GetFileInfos(""); 
		}
		
		/// <summary>
		/// Returns a list of FTP filenames (no full path) in the specified remote server directory.
		/// </summary>
		/// <param name="directory">server directory</param>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>array of FTPFile info</returns>
		[MethodIdentifier(MethodIdentifier.GetFileInfos, typeof(string))]
		public override FTPFile[] GetFileInfos(string directory)
		{
			// A null directory is treated as "", which means the current remote directory.
			if (directory == null)
			{
				directory = "";
			}
			
			// Make absolute
			string absDir = EnterpriseDT.Util.PathUtil.IsAbsolute(directory) ? directory : EnterpriseDT.Util.PathUtil.Combine(remoteDir, directory);
			
			// Don't cache wildcards
			bool isWild = (directory.IndexOf("?") >= 0) || (directory.IndexOf("*") >= 0);
			
			FTPFile[] rc;
			
			if (isDirCached && !isWild)
			{
				rc = dirCache[absDir];
	
				if (rc != null)
				{
					// On a cache hit, the listing events are still raised in the same order as for
					// a real listing, with no exception. Listeners cannot tell a cached result
					// from a fetched one.
					OnDirectoryListing(directory);
					OnDirectoryListed(directory, rc, null);
					return rc;
				}
			}
		
			rc = base.GetFileInfos(directory);
			
			return rc;
		}

		/// <summary>
		/// Returns an unsorted list of filenames in the current directory on the server.
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>array of filename strings</returns>
		[MethodIdentifier(MethodIdentifier.GetFiles)]
		public override string[] GetFiles()  
		{			
			return base.GetFiles();
		}
		
		/// <summary>
		/// Returns an unsorted list of filenames in the specified remote server directory.
		/// a shallow array is built by this method.
		/// </summary>
		/// <param name="directory">server directory</param>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>array of filename strings</returns>
		[MethodIdentifier(MethodIdentifier.GetFiles, typeof(string))]
		public override string[] GetFiles(string directory)  
		{
			return base.GetFiles(directory);
		}
		
		/// <summary>
		/// Returns a shallow or full listing, describing the filenames in the specified remote server directory.
		/// A short form means just the filenames with no full path.
		/// </summary>
		/// <param name="directory">server directory</param>
		/// <param name="full">if true then return a "full" listing else return a "short" listing</param>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>array of filename strings</returns>
		[MethodIdentifier(MethodIdentifier.GetFiles, typeof(string), typeof(bool))]
		public override string[] GetFiles(string directory, bool full)  
		{			
			return base.GetFiles(directory, full);
		}
		
		/// <summary>
		/// Get the files from the specified directory, and another directories recursively
		/// found in the directory.
		/// </summary>
		/// <param name="directory">a server directory</param>
		/// <param name="includeSubdirectories">if true, get files from subdirectories recursively</param>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>array of FTPFile instances</returns>
		[MethodIdentifier(MethodIdentifier.GetFileInfos, typeof(string), typeof(bool))]
		public FTPFile[] GetFileInfos(string directory, 
			bool includeSubdirectories) 
		{
			FTPFile[] fileArray;

			if(includeSubdirectories) 
			{
				lock (clientLock)
				{
					fileArray = rops.DirDetails(directory);
				}
			}
			else
			{
				// The non-recursive path goes through the caching overload, so it can return a
				// cached listing.
				fileArray = GetFileInfos(directory);
			}

			return fileArray;
		}

		/// <summary>
		/// Get the files from the specified directory, and another directories recursively
		/// found in the directory. This method is like the GetFileInfos method but the files
		/// in specified directory are filtered by the wildcard.
		/// </summary>
		/// <param name="directory">a server directory</param>
		/// <param name="wildcard">server files in directory are filtered by this wildcard</param>
		/// <param name="includeSubdirectories">if true, get files from subdirectories recursively</param>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>array of FTPFile instances</returns>
		[MethodIdentifier(MethodIdentifier.GetFileInfos, 
		     typeof(string), 
			 typeof(string), 
			 typeof(bool))]
		public FTPFile[] GetFileInfos(string directory, 
									    string wildcard, 
										bool includeSubdirectories) 
		{
			FTPFile[] fileArray;

			lock (clientLock)
			{					
				if(includeSubdirectories) 
				{
					fileArray = rops.DirDetails(directory, wildcard);
				}
				else
				{
					if(directory == null || directory == "") 
					{
						directory = wildcard;
					}
					else 
					{
						if ( ! directory.EndsWith("/") )
						{
							directory = directory + "/";
						}						
						directory = directory + wildcard;
					}
					fileArray = GetFileInfos(directory);
				}
			}
			return fileArray;
		}
	
		/// <summary>
		/// Get the files from the specified directory, and another directories recursively
		/// found in the directory. This method is like the GetFileInfos method but the files
		/// in specified directory are filtered by the wildcard. Exceptions raises while getting
		/// the infos are noted in the sent exceptions hashtable.
		/// </summary>
		/// <param name="directory">a server directory</param>
		/// <param name="wildcard">server files in directory are filtered by this wildcard</param>
		/// <param name="includeSubdirectories">if true, get files from subdirectories recursively</param>
		/// <param name="exceptions">anny exception that occurs will be put into this table
		/// with (directory, ex) pairs</param>
		/// <returns>array of FTPFile instances</returns>
		[MethodIdentifier(MethodIdentifier.GetFileInfos, 
		     typeof(string), 
			 typeof(string), 
			 typeof(bool), 
			 typeof(Hashtable))]
		internal FTPFile[] GetFileInfos(string directory, 
			string wildcard, 
			bool includeSubdirectories, 
			Hashtable exceptions) 
		{
			FTPFile[] fileArray;

			lock (clientLock)
			{	
				// A listing failure is recorded against its directory, and an empty array is
				// returned instead of throwing. A later failure for the same directory overwrites
				// the earlier entry.
				try 
				{
					fileArray = GetFileInfos(directory, wildcard, includeSubdirectories);
				}
				catch(Exception e) 
				{
					exceptions[directory] = e;
					fileArray = new FTPFile[0];
				}
			}
			return fileArray;
		}

		/// <summary>
		/// Create a new directory on the server with pathname <code>directory</code>.
		/// </summary>
		/// <param name="directory">server path to new directory</param>
		[MethodIdentifier(MethodIdentifier.CreateDirectory, typeof(string))]
		public override void CreateDirectory(string directory) 
		{
			base.CreateDirectory(directory);	
		}
		
		/// <summary>
		/// Returns the current working directory on the server. Repeated calls to this method
		/// will be cached and return a cached result if the connection was not closed in between.
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>current working directory</returns>
		[System.Obsolete("Use FTPConnection.ServerDirectory.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[MethodIdentifier(MethodIdentifier.GetWorkingDirectory)]
		public override string GetWorkingDirectory()
		{
			return base.GetWorkingDirectory();
		}
		
		/// <summary>
		/// Tries to change the current working directory on the server
		/// to the one specified by <code>directory</code>.
		/// The target directory can be absolute or relative to the
		/// current one. The method returns true on success and false if the 
		/// target directory does not exist on the server.  An exception is 
		/// raised for other errors on the server.
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <param name="directory">the new remote directory.</param>
		/// <returns>true if the change succeeds, false if the directory did not exist.</returns>
		[MethodIdentifier(MethodIdentifier.ChangeWorkingDirectory, typeof(string))]
		public override bool ChangeWorkingDirectory(string directory) 
		{ 
			return base.ChangeWorkingDirectory(directory);		
		}
	
		/// <summary>
		/// Tries to move the current directory on the server to the parent of
		/// the current one.  false is returned if there is no parent 
		/// (i.e. this is the root directory).
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>true if the change succeeds, false if there was no parent (i.e. this was the root dir)</returns>
		[MethodIdentifier(MethodIdentifier.ChangeWorkingDirectoryUp)]
		public override bool ChangeWorkingDirectoryUp()
		{
			return base.ChangeWorkingDirectoryUp();
		}

		/// <summary>
		/// Clears the cache of directory listings for this FTP client
		/// </summary>
		public void ClearDirectoryCache() 
		{
			dirCache.ClearDirectoryCache();
		}

		/// <summary>
		/// Clears the cache of directory listings for the specified path
		/// </summary>
		public void ClearDirectoryCache(string directory) 
		{
			// Make absolute if necessary
			string absDir = EnterpriseDT.Util.PathUtil.IsAbsolute(directory) ? directory : EnterpriseDT.Util.PathUtil.Combine(remoteDir, directory);
			// Relative paths are resolved against the current remote directory, so they clear the
			// same entry a listing stored.
			dirCache.ClearDirectoryCache(absDir);
		}

		/// <summary>
		/// Rename a remote file from <code>from</code> to <code>to</code>.  This command will
		/// fail (return <code>false</code>) if there is a file named <code>to</code> existing
		/// on the remote server.
		/// You must have write and delete permission to call this function.
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <param name="from">a remote file name.</param>
		/// <param name="to">a remote file name.</param>
		/// <returns>true if the operation succeeds, false if the operation failed (a file was overwritten, for example).</returns>
		[MethodIdentifier(MethodIdentifier.RenameFile, typeof(string), typeof(string))]
		public override bool RenameFile(string from, string to)
		{
			return base.RenameFile(from, to);
		}

		/// <summary>
		/// Returns the size of a remote file as a long.  Not available for AS/400.
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <param name="remoteFile">The remote file whose size is to be fetched.</param>
		/// <returns>file size as a long</returns>
		[MethodIdentifier(MethodIdentifier.GetSize, typeof(string))]
		public override long GetSize(string remoteFile)
		{
			return base.GetSize(remoteFile);
		}

		/// <summary>
		/// Check if a remote file exists.
		/// </summary>
		/// <param name="remoteFile">name of the remote file</param>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <returns>true if it exists, false otherwise</returns>
		[MethodIdentifier(MethodIdentifier.Exists, typeof(string))]
		public override bool Exists(string remoteFile)
		{
			return base.Exists(remoteFile);
		}

		/// <summary>
		/// Check if a remote directory exists.
		/// </summary>
		/// <param name="remoteDirectory">name of the remote directory</param>
		/// <returns>true if it exists, false otherwise</returns>
		[MethodIdentifier(MethodIdentifier.DirectoryExists, typeof(string))]
		public override bool DirectoryExists(string remoteDirectory)
		{
			return base.DirectoryExists(remoteDirectory);
		}
		
		/// <summary>
		/// Returns last modified date of remote file.
		/// </summary>
		/// <exception cref="UnexpectedReplyCodeException">If the response from the server doesn't indicate success.</exception>
		/// <exception cref="FTPException">If there are network problems.</exception>
		/// <param name="remoteFile">file on remote server.</param>
		/// <returns>the last date that this file was modfied according 
		///          to the remote server.  This takes account of any offset between
		///          the local time and the remote server. </returns>
		[MethodIdentifier(MethodIdentifier.GetLastWriteTime, typeof(string))]
		public override DateTime GetLastWriteTime(string remoteFile)
		{
			return base.GetLastWriteTime(remoteFile);
		}


		/// <summary>
		/// Unlock this component with the specified license owner and license key.
		/// </summary>
		/// 
		/// <exception cref="EnterpriseDT.Util.License.InvalidLicenseOwnerException">If the owner is invalid.</exception>
		/// <exception cref="EnterpriseDT.Util.License.InvalidLicenseKeyException">If the key is invalid.</exception>
		/// <exception cref="EnterpriseDT.Util.License.LicenseHasExpiredException">If the license has expired.</exception>
		/// 
		/// <param name="owner">The license owner.</param>
		/// <param name="key">The license key.</param>
		public virtual void Unlock(string owner, string key)
		{
			this.owner = owner;
			this.key = key;
		}

		internal virtual void CheckLicense()
		{
			// Owner and key are read when connecting. Calling Unlock or setting the licence
			// properties later has no effect until the next Connect.
			licenseProps = new EnterpriseDT.Util.License.LicenseProperties(this.owner, this.key);
			EnterpriseDT.Util.License.EdtProduct[] validProducts = new EnterpriseDT.Util.License.EdtProduct[]{
				EnterpriseDT.Util.License.EdtProduct.ZalvoTro,
				EnterpriseDT.Util.License.EdtProduct.ZalvoTroExpress,
				EnterpriseDT.Util.License.EdtProduct.ZalvoTroCompact
			};
			licenseProps.CheckLicense("ExFTPConnection", validProducts);
		}
		#endregion

		#region Event Methods

		protected override void OnConnected(bool hasConnected)
		{
			base.OnConnected(hasConnected);

			// Set default error reporting
			if(hasConnected && Protocol != FileTransferProtocol.SFTP && Protocol != FileTransferProtocol.HTTP) 
			{
				ftpClient.control.CommandError += new FTPErrorEventHandler(this.ftpClient_CommandError);
				
				if(keepConnectionAliveIdle)
				{
					StartKeepAliveThread();
				}
			}
		}

		protected override void OnClosing()
		{
			// Keep-alive is stopped before closing, so the thread does not send PWD on a
			// connection that is closing.
			StopKeepAliveThread();
			base.OnClosing ();
		}
		
		/// <summary>
		/// There is at most one keep-alive thread per instance. A second start while one is running
		/// does nothing. The static counter is shared by all instances and is guarded by its own
		/// lock.
		/// </summary>
		private void StartKeepAliveThread()
		{
			if (keepAliveThread != null)
			{
				return;
			}
			
			keepAliveThread = new System.Threading.Thread(new System.Threading.ThreadStart(KeepAliveRun));
			lock (keepAliveThreadCountMutex)
			{
				keepAliveThreadCount++;
			}
			keepAliveThread.Start();
		}
		
		private void StopKeepAliveThread()
		{
			// This only sets a flag. The thread sees it on its next check, within about 500 ms,
			// and then clears its own reference. A start during that window sees the old thread
			// and does nothing.
			this.keepAliveRunning = false;
		}
		
		private void KeepAliveRun()
		{
			log.Debug("Starting KeepAlive thread with period {0}s", keepAliveTime);
			keepAliveRunning = true;
			// The idle timer starts from the thread's start, so the first PWD is sent no earlier
			// than one full period after connecting.
			lastReplyTime = DateTime.Now;
			
			// Run thread while connection is open and keep-alive is still enabled
			while (IsConnected && keepAliveRunning)
			{
				TimeSpan ts = DateTime.Now - lastReplyTime;
				
				// No PWD is sent during a transfer. For example, with a 30 s period and the last
				// reply 31 s ago, the next check sends PWD. That reply then resets lastReplyTime.
				if ((!IsTransferring) && (ts.TotalSeconds > keepAliveTime))
				{
					log.Debug("KeepAlive - testing connection");
					TestConnection();
				}

				// A 500 ms poll keeps the thread responsive to stop requests and disconnects. It
				// also means the probe can come up to half a second after the period ends.
				Thread.Sleep(500);
			}
			
			log.Debug("KeepAlive thread finished.");
			
			keepAliveRunning = false;
			keepAliveThread = null;
		}

		protected internal override void ftpClient_ReplyReceived(object sender, FTPMessageEventArgs e) 
		{
			base.ftpClient_ReplyReceived(sender, e);
			// Every server reply resets the idle timer, so ordinary commands also count as
			// keep-alive traffic.
			lastReplyTime = DateTime.Now;
		}
		
		private void ftpClient_CommandError(object sender, FTPErrorEventArgs e)
		{
			isTransferringData = false;
			log.Error("Command error", e.Exception);
			
			// The connection is closed only when the active client reports it has lost its link.
			// Errors from that close are swallowed, because this runs inside an event handler.
			if (!ActiveClient.IsConnected)
			{
		        try { Close(true); }
				catch(Exception) {}
			}
		}

		protected bool TestConnection()
		{
			try
			{
				log.Debug("Testing connection");
				
				// PWD has no side effects on the server's state, so it is used as the liveness
				// probe.
				ftpClient.Pwd();
				return true;
			}
			catch (Exception e1)
			{
				log.Error("Connection test failed.  Closing...", e1);
				
				// A failure during the close after a failed probe is logged with the probe's
				// exception, and false is still returned.
				try
				{
					Close(true);
				}
				catch (Exception)
				{
					log.Error(e1);
				}
				
				return false;
			}
		}

		protected virtual void OnProxySettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) 
		{
			OnPropertyChanged("ProxySettings." + e.PropertyName);
		}

		/// <summary>
		/// To be called whenever a class property is changed (for notifying the Beans framework).
		/// Do not do anything if we are still in the process of loading property values.
		/// </summary>
		/// <param name="propertyName">the name of the property that has been changed</param>
		protected override void OnPropertyChanged(string propertyName) 
		{
			// Notifications are suppressed while loadingProperties is true, so loading many values
			// does not raise one event per property.
			if (!loadingProperties)
			{
				base.OnPropertyChanged(propertyName);
			}
		}

		private void poolSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) 
		{
			OnPropertyChanged("ConcurrentTransferSettings." + e.PropertyName);
		}
		
		/// <summary>
		/// To be called whenever the bean is about to start a synchronization operation. 
		/// (Only if events are enabled of course).
		/// </summary>
		/// <param name="localDirectory"></param>
		/// <param name="serverDirectory"></param>
		protected internal virtual bool OnSynchronizing(
			string localDirectory, 
			string serverDirectory) 
		{
			// With no handler, synchronization continues. A handler can cancel by setting Cancel.
			// If events are disabled, Cancel stays false and the operation proceeds.
			if(this.synchronizing != null) 
			{
				FTPSyncEventArgs e = new FTPSyncEventArgs(
					localDirectory, 
					serverDirectory, 
					true, 
					false, 
					null, 
					null);
				
				RaiseSynchronizing(e);

				return !e.Cancel;
			}
			return true; // continue
		}

		/// <summary>
		/// To be called whenever a synchronization operation ends. (Only if events are
		/// enabled of course).
		/// </summary>
		/// <param name="localDirectory"></param>
		/// <param name="serverDirectory"></param>
		/// <param name="cancelled"></param>
		/// <param name="ex"></param>
		/// <param name="results"></param>
		protected internal virtual void OnSynchronized(
			string localDirectory, 
			string serverDirectory, 
			bool cancelled, 
			Exception ex, FTPSyncResults results) 
		{
			RaiseSynchronized(new FTPSyncEventArgs(
				localDirectory, 
				serverDirectory, 
				false, 
				cancelled, 
				ex, 
				results));
		}
		
		/// <summary>
		/// To be called whenever the bean is about to synchronize a file.
		/// </summary>
		protected internal virtual void OnSynchronizingFile(FTPSyncFileEventArgs e) 
		{
			if(this.synchronizingFile != null) 
			{
				this.synchronizingFile(this, e);
			}
		}
	
		#endregion
		
		#region Internal helper methods

		/// <summary>
		/// Indicates if encountered transfer-related exception should be handled or not
		/// (i.e. will it result in a retry attempt or not).
		/// </summary>
		private bool ProcessTransferException(Exception ex, int attemptNumber) 
		{
			// Only I/O, socket and malformed-reply failures count as transfer failures that can be
			// retried. Any other exception returns false at once, so the caller rethrows it
			// unchanged. A retry is granted while attemptNumber is at most RetryCount + 1, after
			// sleeping RetryDelay milliseconds when that is above zero.
			if(ex is IOException || ex is SocketException || ex is MalformedReplyException) 
			{
				if(attemptNumber <= retryCount + 1) 
				{
					// Wait a bit (and "handle" this exception)
					if(retryDelay > 0) 
					{
						Thread.Sleep(this.retryDelay);
					}
					
					log.Error("Transfer error on attempt #" + attemptNumber + " retrying: ", ex);
					
					// With AutoLogin on, the link is probed with PWD before the retry. If the
					// probe fails, TestConnection has already closed the connection, so a full
					// Connect is needed, and that repeats the licence check. If the reconnect
					// fails, no retry is granted and the original transfer exception is rethrown
					// by the caller.
					if(AutoLogin && !TestConnection()) 
					{
						log.Warn("Connection broken - attempting reconnect");
						try 
						{
							Connect();
						} 
						catch (Exception e) 
						{
							log.Error("Reconnection attempt failed - giving up", e);
							return false;
						}
					}
					
					// signal retry
					return true; 
				} 
				else 
				{
					// attemptNumber starts at 1, so this branch always logs when retries are used
					// up.
					if(attemptNumber > 0) 
					{
						log.Info("Failed " + attemptNumber + " attempts - giving up");
					}
				}
			}
			
			// Exception is not transfer-related or we have reached the max number of retries
			return false; 
		}
		
		protected internal void RaisePropertiesLoaded(FTPLoadSaveEventArgs e)
		{
			// Every Raise method checks areEventsEnabled as well as the handler, so disabling
			// events silences them all.
			if (this.areEventsEnabled && (this.onPropertyLoaded != null))
			{
				this.onPropertyLoaded(this, e);
			}
		}
		
		protected internal void RaisePropertiesSaved(FTPLoadSaveEventArgs e)
		{
			if (this.areEventsEnabled && (this.onPropertySave != null))
			{
				this.onPropertySave(this, e);
			}
		}

		protected internal void RaiseSynchronized(FTPSyncEventArgs e)
		{
			if (this.areEventsEnabled && (this.synchronized != null))
			{
				this.synchronized(this, e);
			}
		}

		protected internal void RaiseSynchronizing(FTPSyncEventArgs e)
		{
			if (this.areEventsEnabled && (this.synchronizing != null))
			{
				this.synchronizing(this, e);
			}
		}
	
		protected internal void RaiseSynchronizingFile(FTPSyncFileEventArgs e)
		{
			if (this.areEventsEnabled && (this.synchronizingFile != null))
			{
				this.synchronizingFile(this, e);
			}
		}
		#endregion




		#region Properties

		protected bool loadingProperties = false;
		private FTPSynchronizer synchronizer;
		private static int keepAliveThreadCount = 0;
		private static object keepAliveThreadCountMutex = new object();
		private bool keepConnectionAliveTransfer;
		private System.Threading.Thread keepAliveThread;
		private bool keepAliveRunning;
		private bool isDirCached = false;
		private FTPDirectoryCache dirCache = null;

		private FTPErrorEventHandler error;
		private FTPSyncEventHandler synchronizing;
		private FTPSyncEventHandler synchronized;
		private FTPSyncFileEventHandler synchronizingFile;
		private FTPLoadSaveEventHandler onPropertyLoaded;
		private FTPLoadSaveEventHandler onPropertyClear;
		private FTPLoadSaveEventHandler onPropertySave;
	
		#endregion
	}
}
