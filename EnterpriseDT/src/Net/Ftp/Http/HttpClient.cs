using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using EnterpriseDT.Net.Ftp;
using EnterpriseDT.Util.Debug;
using BufferedStream = EnterpriseDT.CF.BufferedStream;

namespace EnterpriseDT.Net.Ftp.Http
{
    /// <summary>
    /// Basic Http client that can perform GET / POST operations only.  
    /// </summary>
    public class HttpClient : IExFileTransferClient
    {
        /// <summary>
        /// Default number of bytes transferred between notifications
        /// </summary>
        private const int DEFAULT_MONITOR_INTERVAL = 4096;

        /// <summary>
        /// Default size of the transfer buffer
        /// </summary>
        private const int DEFAULT_BUFFER_SIZE = 65535;

        /// <summary>
        /// Default HTTP port
        /// </summary>
        internal const int DEFAULT_PORT = 80;

        /// <summary>
        /// Default user agent
        /// </summary>
        private const string DEFAULT_USER_AGENT = "zalvoTro/PRO";

        /// <summary>
        /// HTTP HEAD method
        /// </summary>
        private const string HEAD_METHOD = "HEAD";

        /// <summary>
        /// Default code page for data encoding
        /// </summary>
        private const int DEFAULT_CODE_PAGE = 1252;

        /// <summary>
        /// File transfer monitor interval
        /// </summary>
        private long monitorInterval = DEFAULT_MONITOR_INTERVAL;

        /// <summary>
        /// Size of the transfer buffer, can be set by the user
        /// </summary>
        private int transferBufferSize = DEFAULT_BUFFER_SIZE;

        private NameValueCollection httpParams = new NameValueCollection();

        private HttpMethod httpMethod = HttpMethod.GET;

        private Regex hrefRegex = new Regex("<a.*?href=[\"'](?<url>.*?)[\"'].*?>" +
            "(?<name>.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// True if we are performing a listing operation
        /// </summary>
        private bool currentlyListing = false;

        /// <summary>
        /// Flag indicating that we are connected.
        /// </summary>
        protected bool connected = false;

        private int controlPort = DEFAULT_PORT;

        string remoteHost;

        string userName;

        string password;

        private String userAgent = DEFAULT_USER_AGENT;

        /// <summary>
        /// Flag controling the deletion of the local file when a get fails
        /// </summary>
        private bool deleteOnFailure = true;

        /// <summary>
        /// True to notify the listener of any bytes transferred
        /// during directory listings, false otherwise.
        /// </summary>
        private bool transferNotifyListings = false;

        /// <summary>
        /// Data encoding for request and response stream.
        /// </summary>
        private System.Text.Encoding dataEncoding = System.Text.Encoding.GetEncoding(DEFAULT_CODE_PAGE);

        /// <summary>
        /// Current dir in terms of where we are on the remote host
        /// </summary>
        protected String currentDirectory = "/";
        
        /// <summary>
        /// Flag indicating that we want to cancel the transfer
        /// </summary>
        private bool cancelTransfer = false;

        /// <summary>
        /// Timeout to use for connections
        /// </summary>
        private int timeout = 120000;

        /// <summary>
        /// True to resume an incomplete download, false to re-download
        /// the whole thing.
        /// </summary>
        private bool resume = false;

        /// <summary>
        /// The point from which to resume. Equivalent 
        /// the length of the local file in this context
        /// </summary>
        private long resumeMarker = 0;

        /// <summary>
        /// Throttler, used when there is a limit to the 
        /// bandwidth usage (file transfer only)
        /// </summary>
        protected BandwidthThrottler throttler;

        /// <summary>
        /// Proxy Server settings
        /// </summary>
        EnterpriseDT.Net.Proxy.ProxySettings proxySettings = new EnterpriseDT.Net.Proxy.ProxySettings();
        
        /// <summary>
        /// Does nothing in C# version, since default is binary
        /// </summary>
        bool detectTransferMode = true;

        /// <summary>
        /// Logger for this class
        /// </summary>
        private Logger log = Logger.GetLogger("HTTPClient");

        /// <summary>	
        /// Handlers
        /// </summary>
        private TransferHandler transferStartedEx;
        private TransferHandler transferCompleteEx;
        private BytesTransferredHandler bytesTransferred;
        private ParseHtmlLinkHandler parseHtmlLink;

        private FTPTransferType transferType = FTPTransferType.BINARY;

        /// <summary>
        /// Number of bytes transferred. Only applicable to the most recent
        /// transfer
        /// </summary>
        internal Int64 lastBytesTransferred = 0L;
        
        /// <summary>
        /// Name of the last file transferred from/to the remote host.
        /// </summary>
        private String lastFileTransferred;
        
        /// <summary>
        /// Object to deal with recursive operations
        /// </summary>
        ClientRecursiveOperations rops;

        /// <summary>
        /// Null - no longer supported
        /// </summary>
        protected internal EnterpriseDT.Util.Socks.SocksContext socks = null;

        /// <summary>
        /// License object
        /// </summary>
        internal EnterpriseDT.Util.License.LicenseProperties licenseProps;

        /// <summary>
        /// The license key
        /// </summary>
        protected string key;

        /// <summary>
        /// The license owner
        /// </summary>
        protected string owner;

        /// <summary>
        /// Constructor. Sets up a new client
        /// </summary>
        public HttpClient()
        {
            // The helper keeps a reference to this client for the recursive listing calls it makes
            // back into it.
            rops = new ClientRecursiveOperations(this);
        }

        /// <summary>
        /// Flag indicating whether we should close streams after a transfer or not.
        /// </summary>
        bool closeStreamsAfterTransfer = true;

        /// <summary>
        /// Flag indicating whether we should close streams after a transfer or not.
        /// </summary>
        /// <remarks>Setting to false ensures the input or output stream keeps
        /// open after a transfer is complete.
        /// </remarks>
        public bool CloseStreamsAfterTransfer
        {
            get
            {
                return closeStreamsAfterTransfer;
            }
            set
            {
                closeStreamsAfterTransfer = value;
            }
        }

        /// <summary>
        /// Parameters for HTTP operation. Unlike FTP operations, you are not
        /// restricted to one single command per request.
        /// </summary>
        public NameValueCollection HttpParameters
        {
            get
            {
                return httpParams;
            }
        }

        /// <summary>
        /// Http method - GET or POST
        /// </summary>
        public HttpMethod HttpMethod
        {
            get
            {
                return httpMethod;
            }
            set
            {
                httpMethod = value;
            }
        }

        /// <summary>
		/// Control port number accessor
		/// </summary>
		public int ControlPort 
		{
			set
			{
				controlPort = value;
			}
			get
			{
				return controlPort;
			}
		}

        /// <summary>
        /// Accessors for data encoding of directory listings. Default is
        /// the ANSI code-page 1252. Useful to set this to something else
        /// to support other character sets.
        /// </summary>
        public System.Text.Encoding DataEncoding
        {
            get
            {
                return dataEncoding;
            }
            set
            {
                dataEncoding = value;
            }
        }

        /// <summary>
        /// HTTP does not support this
        /// </summary>
        public bool ShowHiddenFiles
        {
            get
            {
                return false;
            }
            set
            {
                throw new NotSupportedException("This operation is not currently supported.");
            }
        }

        /// <summary>
        /// HTTP does not support this.
        /// </summary>
        public String[] WelcomeMessage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Number of bytes transferred in the most recent operation
        /// (get or put).
        /// </summary>
        /// <remarks>Useful when used with the BytesTransferred event.
        /// </remarks>
        public virtual Int64 LastBytesTransferred
        {
            get
            {
                return lastBytesTransferred;
            }
        }
        
        /// <summary>
        /// Last file used in a transfer, either <code>put</code> or
        /// <code>get</code>.
        /// </summary>
        /// <remarks>Handy to use in conjunction with the BytesTransferred event.
        /// </remarks> 
        public String LastFileTransferred
        {
            get
            {
                return lastFileTransferred;
            }
        }
        
        /// <summary>
        /// Accessor for delete on failure. Delete on failure if this parameter
        /// is true, otherwise keep the partial file.
        /// </summary>
        /// <returns> delete on failure</returns>
        public bool DeleteOnFailure
        {
            get
            {
                return deleteOnFailure;
            }
            set
            {
                deleteOnFailure = value;
            }
        }

        /// <summary> 
		/// Returns true if connected, false otherwise
		/// </summary>
		/// <returns> connection status</returns>
		public bool IsConnected
		{
			get
			{
				return connected;
			}
		}             

        /// <summary>
		/// Remote host accessor. Mandatory to set before <code>connect()</code>.
		/// </summary>
		public virtual string RemoteHost 
		{
			get
			{
				return remoteHost;
			}	
			set
			{
				remoteHost = value;
			}
		}

        /// <summary>
        /// Accessor for user agent
        /// </summary>
        public virtual String UserAgent
        {
            get
            {
                return userAgent;
            }
            set
            {
                userAgent = value;
            }
        }
        /// <summary>
		/// User name accessor. Must be packaged with setPassword().
		/// </summary>
		/// <param name="userName">user's login id for the remote host</param>
		public virtual string UserName 
		{
			get
			{
				return userName;
			}	
			set
			{
				userName = value;
			}
		}

		/// <summary>
		/// Password accessor. Must be packaged with setUserName.
		/// </summary>
		/// <param name="password">password corresponding to the username set
		/// by setUserName</param>
		public virtual string Password 
		{
			get
			{
				return password;
			}	
			set
			{
				password = value;
			}
		}

        /// <summary>
        /// Accessor for connection/data timeout
        /// </summary>
        /// <remarks>Setting this sets the timeout for the control 
        /// connection</remarks>
        /// <returns>connection timeout</returns>
        /// <value>Timeout in milliseconds - defaults to 120000</value>
        public virtual int Timeout
		{
			get
			{
				return timeout;
			}
			set
			{
				timeout = value;
			}
		}


		/// <summary>
		/// Accessor for transfer buffer size in bytes. This is the amount of data. that will be
        /// transferred to or from the remote host in one iteration of the file transfer 
        /// read-write loop.
		/// </summary>
		/// <returns> transfer buffer size in bytes</returns>
		public int TransferBufferSize 
		{
			set
			{
                // Must be positive, because it sizes the read buffer that each binary chunk fills.
                // The new size takes effect when the next binary transfer allocates its buffer.
                if (value <= 0)
                {
                    throw new ArgumentException("TransferBufferSize must be greater than 0.");
                }
				transferBufferSize = value;
			}
			get
			{
				return transferBufferSize;
			}
		}

		/// <summary>
		/// Accessor for monitor update interval (bytes)
		/// </summary>
		/// <value> The amount of data that needs to be transferred between calls to transfer monitors</value>
		/// <returns> transfer monitor update interval</returns>
		public long TransferNotifyInterval 
		{
			set
			{
				monitorInterval = value;
			}
			get
			{
				return monitorInterval;
			}
		}

		/// <summary>
		/// Accessor for transfer notifications during any listing 
		/// operation (including nlist).
		/// </summary>
		/// <returns> transferNotifyListings</returns>
		/// <value>True to notify the listener of any bytes transferred
		/// during directory listings, false otherwise.</value>
		public bool TransferNotifyListings 
		{
			set
			{
				transferNotifyListings = value;
			}
			get
			{
				return transferNotifyListings;
			}
		}

		/// <summary>
		/// Accessor for the type of transfer to perform (ASCII or BINARY).
		/// </summary>
		/// <value> transfer type</value>
		/// <returns> transfer type (ASCII or BINARY)</returns>
		public FTPTransferType TransferType 
		{
			set
			{
				transferType = value;
			}
			get
			{
				return transferType;
			}
		}

        /// <summary>
        /// Accessor for the maximum transfer rate in bytes/sec. A value less than or equal to 
        /// zero ensures this is switched off.
        /// </summary>
        public int MaxTransferRate 
        {
            get
            {
                if (throttler != null)
                    return throttler.Threshold;
                else 
                    return -1; 
            } 
            set
            {
                // Zero or a negative value removes the throttler, and the getter then returns -1.
                // A positive value updates the existing throttler, keeping its state, or creates a
                // new one.
                if (value <= 0) {
                    throttler = null;
                    log.Debug("No limit now set on transfers");
                }
                else {
                    log.Debug("Setting transfer limit of {0} bytes/sec", value);
                    // if we have a throttler, update it
                    if (throttler == null)
                        throttler = new BandwidthThrottler(value);
                    else
                        throttler.Threshold = value;
                }
            }
        }

		/// <summary>
		/// User can register interest in this event to display a 
		/// visual indication of a transfer in progress. 
		/// to their method(s).
		/// </summary>
		public virtual event TransferHandler TransferStartedEx
		{
			// Subscribing and unsubscribing are synchronized on this instance, so concurrent
			// subscriptions do not lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				transferStartedEx += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				transferStartedEx -= value;
			}
		}

		/// <summary>
		/// User can register interest in this event to find out
		/// when a transfer has finished.
		/// to their method(s).
		/// </summary>
		public virtual event TransferHandler TransferCompleteEx
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add 
			{
				transferCompleteEx += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				transferCompleteEx -= value;
			}
		}

        /// <summary>
        /// User can register interest in this event to display a 
        /// visual indication of the current state of a transfer in progress. 
        /// </summary>
        /// <remarks>The frequency of update is governed by the value 
        /// of the TransferNotifyInterval property.
        /// </remarks>
        public virtual event BytesTransferredHandler BytesTransferred
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                bytesTransferred += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                bytesTransferred -= value;
            }
        }

        /// <summary>
        /// User can register interest in this event to filter the titles and urls
        /// in Dir opertions and implementations can alter or add to the default values
        /// of the FTPFile object.  
        /// </summary>
        public virtual event ParseHtmlLinkHandler ParseHtmlLink
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                parseHtmlLink += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                parseHtmlLink -= value;
            }
        }

        #region IFileTransferClient Members

        /// <summary>
        /// Calculates a CRC32 of the file with the path given, 
        /// so can only be used to get checksums for local
        /// files.
        /// </summary>
        /// <param name="path">Path of local file</param>
        /// <returns>CRC32 of the file</returns>
        public uint GetLocalCRC(string path)
        {
            EnterpriseDT.Util.CRC32 checksum = new EnterpriseDT.Util.CRC32();
            return checksum.CalculateCRC(path);
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="path">Remote path of file to get CRC for</param>
        /// <returns>CRC</returns>
        public uint GetRemoteCRC(string path)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Connect to the remote host. As HTTP is stateless, this only
        /// marks the client as connected.
        /// </summary>
        public virtual void Connect()
        {
            // Only sets the flag. Requests are built and sent per operation and do not depend on
            // it.
            connected = true;
        }
		
        /// <summary>
        /// Disconnect from the server
        /// </summary>
        public void Quit()
        {
            connected = false;
        }

        /// <summary>
        /// Disconnect from the server immediately
        /// </summary>
        public void QuitImmediately()
        {
            connected = false;
        }

        /// <summary>
        /// Get the remote file and store it to the client stream.
        /// by this client program.
        /// </summary>
        /// <param name="destStream">Output stream</param>
        /// <param name="remoteFile">name of the file in the current working
        /// directory on the remote host, or a file in the checked-out directory 
        /// context</param>
        public void Get(Stream destStream, String remoteFile)
        {
            log.Debug("Get(stream, " + remoteFile + ")");
            ITransferRequest req = CreateRequest(remoteFile);
            lastFileTransferred = req.Uri;


            // notify interested parties that transfer has commenced
            if (transferStartedEx != null)
                transferStartedEx(this, new TransferEventArgs(destStream, remoteFile, TransferDirection.DOWNLOAD, transferType));

            // Clears any earlier cancel request and the resume offset before each download.
            // Calling CancelTransfer before Get therefore has no effect on the new transfer.
            InitGet();

            /*
             * Get the file using the appropriate transfer
             * mode to the current local host. We cannot detect
             * and set this at login since there is a danger of
             * overwriting the user's value.
             */
            try {
                if (transferType == FTPTransferType.ASCII)
                    GetASCII(destStream, remoteFile, req);
                else
                    GetBinary(destStream, remoteFile, req);
            } catch (SystemException ex) {
                log.Error("SystemException in Get(Stream,string)", ex);
                throw;
            }

            // notify interested parties that transfer is complete
            if (transferCompleteEx != null)
                transferCompleteEx(this, new TransferEventArgs(destStream, remoteFile, TransferDirection.DOWNLOAD, transferType));
        }

        /// <summary>
        /// Get the remote file and store it to <code>localPath</code>. If
        /// <code>localPath</code> is a directory, the file is stored in it
        /// under the remote file name.
        /// </summary>
        /// <param name="localPath">Path for local destination </param>
        /// <param name="remoteFile">name of the file in the current working
        /// directory on the remote host, or a file in the checked-out directory 
        /// context</param>
        public virtual void Get(String localPath, String remoteFile)
        {
            log.Debug("Get(" + localPath + ", " + remoteFile + ")");
            ITransferRequest req = CreateRequest(remoteFile);
            lastFileTransferred = req.Uri;

            // When localPath is an existing directory, the file is saved inside it under
            // remoteFile. Any path parts in remoteFile become subfolders of that directory.
            if (localPath != null && Directory.Exists(localPath))
            {
                localPath = Path.Combine(localPath, remoteFile);
                log.Debug("Setting local path to " + localPath);
            }
            // notify interested parties that transfer has commenced
            if (transferStartedEx != null)
            {
                // A TransferStartedEx handler may replace LocalFilePath. The value it leaves is
                // the path that is actually written and reported on completion.
                TransferEventArgs evargs = new TransferEventArgs(localPath, remoteFile, TransferDirection.DOWNLOAD, transferType);
                transferStartedEx(this, evargs);
                localPath = evargs.LocalFilePath;
            }

            // Runs after the started event, so a cancel issued from a TransferStartedEx handler is
            // cleared before the transfer begins.
            InitGet();

            /*
             * Get the file using the appropriate transfer
             * mode to the current local host. We cannot detect
             * and set this at login since there is a danger of
             * overwriting the user's value.
             */
            try
            {
                if (transferType == FTPTransferType.ASCII)
                    GetASCII(localPath, remoteFile, req);
                else
                    GetBinary(localPath, remoteFile, req);
            }
            catch (IOException ex)
            {
                log.Error("SystemException in Get(string,string)", ex);
                throw;
            }

            // notify interested parties that transfer is complete
            if (transferCompleteEx != null)
                transferCompleteEx(this, new TransferEventArgs(localPath, remoteFile, TransferDirection.DOWNLOAD, transferType));
        }

        #endregion

        #region Get implementations

        /// <summary>
        /// Common initialisation steps for all Get methods
        /// </summary>
        private void InitGet()
        {
            cancelTransfer = false;
            resumeMarker = 0;
        }


        /// <summary>
        /// Create a request for get
        /// </summary>
        /// <param name="remoteFile">File to request ( relative to current directory )</param>
        /// <returns>Http request for the file</returns>
        internal virtual ITransferRequest CreateRequest(String remoteFile)
        {
            // check license
            CheckLicense();

            String url = "";

            if (remoteFile.StartsWith("http:") || remoteFile.StartsWith("https:"))
                url = remoteFile;
            else
            {
                if (remoteHost.IndexOf("//") <= 0)
                    url = "http://";
                url += remoteHost;

                if (controlPort != DEFAULT_PORT)
                    url += ":" + controlPort;

                // Path.Combine returns remoteFile unchanged when it is rooted. For example,
                // "/x.txt" ignores the current directory. When currentDirectory does not end in a
                // separator, Combine inserts the platform separator, so "/docs" and "a.txt" give
                // "/docs\a.txt".
                url += System.IO.Path.Combine(currentDirectory, remoteFile);
                // Turns any backslash that Path.Combine inserted into a URL slash. For example,
                // "/docs\a.txt" becomes "/docs/a.txt". Any backslash already in remoteFile is
                // converted too.
                url = url.Replace("\\", "/");
            }

            // For GET, parameters go in the query string. For POST, they are passed to the request
            // object instead. The existing query decides the joiner: "/p?x=1" gets "&a=1", and
            // "/p" gets "?a=1".
            if (httpMethod == HttpMethod.GET && httpParams.Count > 0)
            {
                if (url.IndexOf('?') < 0)
                    url += "?";
                else
                    url += "&";
                url += GetParamString(httpParams);
            }

            log.Debug("Get: URL=" + url);
            // Timeout, user agent, credentials and proxy settings are captured now. Later changes
            // to these properties affect only requests created afterwards.
            return new HttpTransferRequest(url, httpMethod, httpParams, timeout, userAgent, userName, password, proxySettings);
        }

        /// <summary>
        /// Builds "key=value" pairs joined by "&amp;" in AllKeys order. For example, {a:1, b:2}
        /// gives "a=1&amp;b=2", and an empty collection gives "". Keys and values are appended as
        /// they are, with no URL encoding. A key holding several values yields them comma-joined
        /// through the indexer.
        /// </summary>
        internal static String GetParamString(NameValueCollection httpParams)
        {
            StringBuilder sb = new StringBuilder();
            String[] keys = httpParams.AllKeys;
            for (int i=0;i<keys.Length;i++) {
                sb.Append(keys[i]).Append("=").Append(httpParams[keys[i]]);
                if (i+1 < keys.Length)
                    sb.Append("&");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Debug response headers
        /// </summary>
        /// <param name="response"></param>
        private void DebugResponse(ITransferResponse response)
        {
            if (response != null)
                log.Debug("StatusCode=" + response.StatusCode);
            else
                log.Debug("Null response");

        }

        /// <summary>
        /// Gets a file from the remote host using an ASCII mode data transfer, 
        /// writing to a file.
        /// </summary>
        /// <remarks>
        /// Changelog:
        /// <br/>
        /// version 1.4.2:
        /// <list type="bullet">
        ///     <item>
        ///         <description>
        ///             (Bugfix) Retrieving the remote file in ASCII was broken
        ///             as a result of switching to chunked reads. This method now
        ///             reads an InputStreamReader directly. 
        ///         </description>
        ///     </item>
        /// </list>
        /// </remarks>
        /// <param name="localPath">destination path on the local file system</param>
        /// <param name="remoteFile">remote file to transfer</param>
        /// <param name="req">Http request</param>
        private void GetASCII(String localPath, String remoteFile, ITransferRequest req)
        {
            log.Debug("GetASCII(" + localPath + ", " + remoteFile + ")");

            // open local file, checking if it exists first
            FileInfo file = new FileInfo(localPath);
            StreamWriter output = null;
            if (file.Exists)
            {
                if (((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
                {
                    throw new FTPException(localPath + " is readonly - cannot write");
                }

                // open the input and output streams
                output = dataEncoding == null ?
                    new StreamWriter(localPath) : new StreamWriter(localPath, false, dataEncoding);
            }

            // Read or write errors are held here so that all three close steps run before the
            // error is rethrown.
            SystemException savedEx = null;

            lastBytesTransferred = 0;
            lastFileTransferred = null;

            
            // This next bit executes the Http request, ensures we detect and report any 
            // problems, and that we always close resources.
            ITransferResponse response = null;
            try
            {
                response = req.GetResponse();
                DebugResponse(response);

                // Any status other than 200 is turned into an FTPException and no local data is
                // written. A 206 or a redirect status is also treated as a failure here.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new FTPException("Failed to retrieve file '" + remoteFile + "': " + response.StatusDescription);
                }
            }
            catch (WebException ex)
            {
                DebugResponse(response);
                if (output != null)
                    output.Close();

                log.Error(ex.Message, ex);
                throw new FTPException(ex.Message, ex);
            }
            catch (Exception ex1)
            {
                if (output != null)
                    output.Close();
                log.Error(ex1.Message, ex1);
                throw new FTPException(ex1.Message, ex1);
            }

            // create local output stream if the local file did not already exist
            if (output == null)
            {
                output = dataEncoding == null ?
                    new StreamWriter(localPath) : new StreamWriter(localPath, false, dataEncoding);
            }

            StreamReader input = null;
            try
            {
                // wrap the response stream in a reader
                Stream responseS = response.GetResponseStream();
                input = dataEncoding == null ? new StreamReader(responseS) : new StreamReader(responseS, dataEncoding);

                long notifyBytes = 0;
                string line = null;
                if (throttler != null)
                    throttler.Reset();

                // The loop stops at end of stream or at the first line after CancelTransfer is
                // set. A cancelled transfer returns normally, with no exception, and the partial
                // file is kept.
                while (((line = ReadLine(input)) != null) && !cancelTransfer)
                {
                    // Each line is counted with 2 extra characters whatever ending it really had.
                    // For example, "abc" counts as 5. These are characters, not encoded bytes, so
                    // the totals are approximate.
                    lastBytesTransferred += line.Length + 2; // extra 2 chars for the CR LF
                    notifyBytes += line.Length + 2;

                    // write the line to the local file
                    output.WriteLine(line);

                    // call the bandwidth throttler if MaxTransferRate is a positive value and we are not listing 
                    // or listing and transferNotifyListings == true
                    if (!currentlyListing && throttler != null)
                        throttler.ThrottleTransfer(lastBytesTransferred);

                    // notify the monitors
                    if (!currentlyListing || (currentlyListing && transferNotifyListings))
                    {
                        if (bytesTransferred != null && !cancelTransfer &&
                            (notifyBytes >= monitorInterval))
                        {
                            bytesTransferred(this, new BytesTransferredEventArgs(remoteFile, 
                                lastBytesTransferred, 0));
                            notifyBytes = 0;
                        }
                    }
                }
            }
            catch (SystemException x)
            {
                savedEx = x;
            }

            // close down
            try
            {
                // close output stream
                output.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing output stream", x);
            }

            try
            {
                // close input stream
                if (input != null)
                    input.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing data socket", x);
            }

            try
            {
                // close response
                response.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing response", x);
            }

            // re-throw any exception we detected - delete local file if it exists
            if (savedEx != null)
            {
                // Only failures while reading or writing data reach this point. The local file is
                // deleted if DeleteOnFailure is true; otherwise the partial file is kept.
                if (deleteOnFailure)
                    file.Delete();
                
                log.Error("Caught exception", savedEx);
                throw savedEx;
            }

            // final transferred notification - if cancelTransfer is true, the user knows that
            // they cancelled, so don't bother with this notification
            if (bytesTransferred != null && !cancelTransfer)
                bytesTransferred(this, new BytesTransferredEventArgs(remoteFile, lastBytesTransferred, 0));
        }


        /// <summary>
        /// Gets a file from the remote host using an ASCII mode data transfer, 
        /// writing to an output stream.
        /// </summary>
        /// <remarks>
        /// Changelog:
        /// <list type="bullet">
        ///     <item>
        ///         <description>
        ///             (Bugfix) Retrieving the remote file in ASCII was broken
        ///             as a result of switching to chunked reads. This method now
        ///             reads an InputStreamReader directly. 
        ///         </description>
        ///     </item>
        /// </list>
        /// </remarks>
        /// <param name="destStream">output stream to write file data to</param>
        /// <param name="remoteFile">remote file to transfer</param>
        /// <param name="req">Http reequest</param>
        private void GetASCII(Stream destStream, String remoteFile, ITransferRequest req)
        {
            log.Debug("GetASCII(stream, " + remoteFile + ")");

            // wrap output stream in a StreamWriter
            StreamWriter output = dataEncoding == null ? 
                new StreamWriter(destStream) : new StreamWriter(destStream, dataEncoding);
            StreamReader input = null;
            
            // This next bit executes the Http request, ensures we detect and report any 
            // problems, and that we always close resources.
            ITransferResponse response = null;
            try
            {
                response = req.GetResponse();
                DebugResponse(response);

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new FTPException("Failed to retrieve file '" + remoteFile + "': " + response.StatusDescription);
                }
            }
            catch (WebException ex)
            {
                DebugResponse(response);

                log.Error(ex.Message, ex);
                throw new FTPException(ex.Message, ex);
            }
            catch (Exception ex1)
            {
                log.Error(ex1.Message, ex1);
                throw new FTPException(ex1.Message, ex1);
            }

            SystemException savedEx = null;
            lastBytesTransferred = 0;
            try
            {
                // wrap the response stream in a reader
                Stream responseS = response.GetResponseStream();
                input = dataEncoding == null ? new StreamReader(responseS) : new StreamReader(responseS, dataEncoding);

                // read the data
                long notifyBytes = 0;
                String line = null;
                if (throttler != null)
                    throttler.Reset();

                // only supports [CR]LF style line breaks
                while (((line = ReadLine(input)) != null) && !cancelTransfer)
                {
                    // update stats
                    lastBytesTransferred += line.Length + 2; // extra 2 chars for the CR LF
                    notifyBytes += line.Length + 2;

                    // write the line to the local file
                    output.WriteLine(line);

                    // call the bandwidth throttler if MaxTransferRate is a positive value and we are not listing 
                    // or listing and transferNotifyListings == true
                    if (!currentlyListing && throttler != null)
                        throttler.ThrottleTransfer(lastBytesTransferred);

                    // notify the monitors
                    if (!currentlyListing || (currentlyListing && transferNotifyListings))
                    {
                        if (bytesTransferred != null && !cancelTransfer &&
                            (notifyBytes >= monitorInterval))
                        {
                            bytesTransferred(this, new BytesTransferredEventArgs(remoteFile, 
                                lastBytesTransferred, 0));
                            notifyBytes = 0;
                        }
                    }

                }

                // ensure buffers are cleared
                output.Flush();
            }
            catch (SystemException x)
            {
                savedEx = x;
            }

            // close down
            try
            {
                // close output stream if configured to do so
                if (closeStreamsAfterTransfer)
                    output.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing output stream", x);
            }

            try
            {
                // close input stream
                if (input != null)
                    input.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing data socket", x);
            }

            try
            {
                // close response
                response.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing response", x);
            }

            // re-throw any exception we detected
            if (savedEx != null)
            {
                log.Error("Caught exception", savedEx);
                throw savedEx;
            }

            // final transferred notification - if cancelTransfer is true, the user knows that
            // they cancelled, so don't bother with this notification
            if (!currentlyListing || (currentlyListing && transferNotifyListings))
            {
                // Reports the total once more at the end, so listeners see the final count even
                // when it never reached the interval.
                if (bytesTransferred != null && !cancelTransfer)
                    bytesTransferred(this, new BytesTransferredEventArgs(remoteFile, lastBytesTransferred, 0));
            }
        }

        /// <summary>
        /// Gets a file from the remote host using a BINARY mode data transfer.
        /// </summary>
        /// <param name="localPath">destination path on the local file system</param>
        /// <param name="remoteFile">remote file to transfer</param>
        /// <param name="req">Http request</param>
        private void GetBinary(String localPath, String remoteFile, ITransferRequest req)
        {
            log.Debug("GetBinary(" + localPath + ", " + remoteFile + ")");

            // open local file, checking if it exists first
            FileInfo file = new FileInfo(localPath);
            // Resuming appends to the existing local file. Otherwise the file is recreated from
            // zero length.
            FileMode fileMode = resume ? System.IO.FileMode.Append : System.IO.FileMode.Create;
            BufferedStream output = null;
            if (file.Exists)
            {
                if (((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly))
                {
                    throw new FTPException(localPath + " is readonly - cannot write");
                }
                // get the existing length of the file if
                // we're resuming, else set to zero
                if (resume)
                    resumeMarker = file.Length;
                else
                    resumeMarker = 0;

                // open stream to local file
                log.Debug("Local file exists. ResumeMarker=" + resumeMarker);

                output = new BufferedStream(new FileStream(localPath, fileMode));

            }

            // request the file with range header if required
            if (resume && (resumeMarker > 0))
            {
                int rangeStart = (int)resumeMarker;
                log.Debug("Adding range=" + rangeStart);
                // The marker is passed as an int offset to the request's range call.
                req.AddRange(rangeStart);
            }


            // This next bit executes the Http request, ensures we detect and report any 
            // problems, and that we always close resources.
            ITransferResponse response = null;
            try
            {
                response = req.GetResponse();
                DebugResponse(response);

                // The status is checked only while resuming. Without resume, the response body is
                // saved whatever the status code.
                if (response.StatusCode != HttpStatusCode.OK &&
                    response.StatusCode != HttpStatusCode.PartialContent
                    && resume)
                {
                    throw new FTPException("Failed to retrieve file '" + remoteFile + "': " + response.StatusDescription);
                }
            }
            catch (WebException ex)
            {
                DebugResponse(response);
                if (output != null)
                    output.Close();
                
                log.Error(ex.Message, ex);
                throw new FTPException(ex.Message, ex);
            }
            catch (Exception ex1)
            {
                if (output != null)
                    output.Close();
                log.Error(ex1.Message, ex1);
                throw new FTPException(ex1.Message, ex1);
            }

            // create local output stream if the local file did not already exist
            if (output == null)
            {
                output = new BufferedStream(new FileStream(localPath, fileMode));
            }
            else if (resume && resumeMarker > 0 && response.StatusCode == HttpStatusCode.OK)
            {
                // a full reply to a ranged request replaces the partial file
                output.Close();
                output = new BufferedStream(new FileStream(localPath, System.IO.FileMode.Create));
                resumeMarker = 0;
            }

            BufferedStream input = null;
            // Counts only the bytes received in this request, not the bytes already on disk from
            // an earlier partial download.
            lastBytesTransferred = 0;
            SystemException savedEx = null;
            try
            {
                // wrap the response stream in a BufferedStream
                input = new BufferedStream(response.GetResponseStream());

                long notifyBytes = 0;
                byte[] chunk = new byte[transferBufferSize];
                int bytesRead;
                DateTime start = DateTime.Now;
                if (throttler != null)
                    throttler.Reset();

                // ReadChunk returns 0 at end of stream, which ends the loop.
                while (((bytesRead = ReadChunk(input, chunk, transferBufferSize)) > 0) && !cancelTransfer)
                {
                    output.Write(chunk, 0, bytesRead);
                    lastBytesTransferred += bytesRead;
                    notifyBytes += bytesRead;

                    // call the bandwidth throttler if MaxTransferRate is a positive value and we are not listing 
                    // or listing and transferNotifyListings == true
                    if (!currentlyListing && throttler != null)
                        throttler.ThrottleTransfer(lastBytesTransferred);

                    // notify the monitors
                    if (!currentlyListing || (currentlyListing && transferNotifyListings))
                    {
                        if (bytesTransferred != null && !cancelTransfer &&
                            (notifyBytes >= monitorInterval))
                        {
                            bytesTransferred(this, new BytesTransferredEventArgs(
                                remoteFile, lastBytesTransferred, resumeMarker));
                            notifyBytes = 0;
                        }
                    }
                }
            }
            catch (SystemException x)
            {
                savedEx = x;
            }

            // reset the resume flag
            resume = false;

            // close down
            try
            {
                //close output stream
                output.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing output stream", x);
            }

            try
            {
                //reader
                if (input != null)
                    input.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing data socket", x);
            }

            try
            {
                //close response
                response.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing response", x);
            }

            // re-throw any exception we detected - delete local file if it exists
            if (savedEx != null)
            {
                if (deleteOnFailure)
                    file.Delete();
                
                log.Error("Caught exception", savedEx);
                throw savedEx;
            }

            // final transferred notification - if cancelTransfer is true, the user knows that
            // they cancelled, so don't bother with this notification
            if (!currentlyListing || (currentlyListing && transferNotifyListings))
            {
                if (bytesTransferred != null && !cancelTransfer)
                    bytesTransferred(this, new BytesTransferredEventArgs(remoteFile, lastBytesTransferred, resumeMarker));
            }
            log.Debug("Transferred " + lastBytesTransferred + " bytes from remote host");
        }

        /// <summary>
        /// Gets a file from the remote host using a BINARY mode data transfer.
        /// </summary>
        /// <param name="destStream">output stream to write file data to</param>
        /// <param name="remoteFile">remote file to transfer</param>
        /// <param name="req">Http request</param>
        private void GetBinary(Stream destStream, String remoteFile, ITransferRequest req)
        {
            log.Debug("GetBinary(stream, " + remoteFile + ")");

            // This next bit executes the Http request, ensures we detect and report any 
            // problems, and that we always close resources.
            ITransferResponse response = null;
            try
            {
                response = req.GetResponse();
                DebugResponse(response);

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new FTPException("Failed to retrieve file '" + remoteFile + "': " + response.StatusDescription);
                }
            }
            catch (WebException ex)
            {
                log.Error(ex.Message, ex);
                throw new FTPException(ex.Message, ex);
            }
            catch (Exception ex1)
            {
                log.Error(ex1.Message, ex1);
                throw new FTPException(ex1.Message, ex1);
            }

            // wrap in BufferedStream
            BufferedStream output = new BufferedStream(destStream);
            BufferedStream input = null;
            lastBytesTransferred = 0;
            SystemException savedEx = null;

            try
            {
                // wrap the response stream in a BufferedStream
                input = new BufferedStream(response.GetResponseStream());

                long notifyBytes = 0;
                byte[] chunk = new byte[transferBufferSize];
                int bytesRead;
                DateTime start = System.DateTime.Now;
                if (throttler != null)
                    throttler.Reset();

                while (((bytesRead = ReadChunk(input, chunk, transferBufferSize)) > 0) && !cancelTransfer)
                {
                    output.Write(chunk, 0, bytesRead);
                    lastBytesTransferred += bytesRead;
                    notifyBytes += bytesRead;

                    // call the bandwidth throttler if MaxTransferRate is a positive value and we are not listing 
                    // or listing and transferNotifyListings == true
                    if (!currentlyListing && throttler != null)
                        throttler.ThrottleTransfer(lastBytesTransferred);

                    // notify the monitors
                    if (!currentlyListing || (currentlyListing && transferNotifyListings))
                    {
                        if (bytesTransferred != null && !cancelTransfer &&
                            (notifyBytes >= monitorInterval))
                        {
                            bytesTransferred(this, new BytesTransferredEventArgs(
                                remoteFile, lastBytesTransferred, resumeMarker));
                            notifyBytes = 0;
                        }
                    }
                }

                // ensure buffers are cleared
                output.Flush();
            }
            catch (SystemException x)
            {
                savedEx = x;
            }


            // close down
            try
            {
                // close output stream if configured to do so
                if (closeStreamsAfterTransfer)
                    output.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing output stream", x);
            }

            try
            {
                //reader
                if (input != null)
                    input.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing data socket", x);
            }

            try
            {
                //close response
                response.Close();
            }
            catch (SystemException x)
            {
                log.Warn("Caught exception closing response", x);
            }

            // re-throw any exception we detected
            if (savedEx != null)
            {
                log.Error("Caught exception", savedEx);
                throw savedEx;
            }

            // final transferred notification - if cancelTransfer is true, the user knows that
            // they cancelled, so don't bother with this notification
            if (!currentlyListing || (currentlyListing && transferNotifyListings))
            {
                if (bytesTransferred != null && !cancelTransfer)
                    bytesTransferred(this, new BytesTransferredEventArgs(remoteFile, lastBytesTransferred, resumeMarker));
            }
            log.Debug("Transferred " + lastBytesTransferred + " bytes from remote host");
        }

        /// <summary>
        /// Get the remote file and return as an array of bytes
        /// </summary>
        /// <param name="remoteFile">Remote file</param>
        /// <returns>data from remote file as array of bytes</returns>
        public byte[] Get(String remoteFile)
        {
            log.Debug("Get(" + remoteFile + ")");
            // A MemoryStream's ToArray still works after the stream is closed, so the default
            // stream-closing setting does not lose the data.
            MemoryStream stream = new MemoryStream();
            Get(stream, remoteFile);
            return stream.ToArray();
        }

        /// <summary>
        /// For overridding in wrapper class
        /// </summary>
        /// <param name="input"></param>
        /// <param name="chunk"></param>
        /// <param name="chunksize"></param>
        /// <returns></returns>
        internal virtual int ReadChunk(Stream input, byte[] chunk, int chunksize)
        {
            // May return fewer bytes than chunksize, or 0 at end of stream. Callers write exactly
            // the count returned.
            return input.Read(chunk, 0, chunksize);
        }

        /// <summary>
        /// For overridding in wrapper class
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        internal virtual int ReadChar(StreamReader input)
        {
            return input.Read();
        }

        /// <summary>
        /// For overridding in wrapper class
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        internal virtual string ReadLine(StreamReader input)
        {
            // Returns null at end of stream, which ends the ASCII loops.
            return input.ReadLine();
        }
		    

        #endregion

        #region Put implementations

        /// <summary>
        /// Put supplied contents to the remote file.  If in binary mode the contents are uploaded verbatim, whereas
		/// in ASCII mode the contents are transfered with line endings converted to the native format of the server.
        /// </summary>
        /// <param name="bytes">Content to write</param>
        /// <param name="remoteFile">Remote file to write content to</param>
        public void Put(byte[] bytes, String remoteFile)
        {
            Put(bytes, remoteFile, false);
        }

        /// <summary>
        /// Puts the supplied contents to the remote file with the option to append the content if the 
        /// remote file already exists.  If in binary mode the contents are uploaded verbatim, whereas
		/// in ASCII mode the contents are transfered with line endings converted to the native format of the server.
        /// </summary>
        /// <param name="bytes">Content to write</param>
        /// <param name="remoteFile">Remote file to write content to</param>
        /// <param name="append">Append the content if the file exists, otherwise it is overwritten.</param>
        public virtual void Put(byte[] bytes, String remoteFile, bool append) 
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Put a local file to the remote host.
        /// </summary>
        /// <param name="localPath">Local file to send</param>
        /// <param name="remoteFile">Name of the file once it lands on the remote
        /// host. Relative to the current working dir, or to the checked-out
        /// directory context.
        /// </param>
        public void Put(String localPath, String remoteFile)
        {
            Put(localPath, remoteFile, false);
        }

        /// <summary>
        /// Put a local file to the remote host.
        /// </summary>
        /// <param name="localPath">Local file to send</param>
        /// <param name="remoteFile">Name of the file once it lands on the remote
        /// host. Relative to the current working dir, or to the checked-out
        /// directory context.
        /// </param>
        /// <param name="append">True to append to the file if it exists on the remote host, false to 
        /// overwrite.</param>
        public virtual void Put(String localPath, String remoteFile, bool append)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Put the contents of a stream to the remote file
        /// </summary>
        /// <param name="srcStream">Source data</param>
        /// <param name="remoteFile">Destination on remote host</param>
        /// <returns>number of bytes transferred</returns>
        public Int64 Put(Stream srcStream, String remoteFile)
        {
            return Put(srcStream, remoteFile, false);
        }

        /// <summary>
        /// Put the contents of a stream to the remote file
        /// </summary>
        /// <param name="srcStream">Source data</param>
        /// <param name="remoteFile">Destination on remote host</param>
        /// <param name="append">True to append to the file if it exists on the remote host, false to 
        /// overwrite.
        /// <returns>number of bytes transferred</returns></param>
        public virtual Int64 Put(Stream srcStream, String remoteFile, bool append)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        #endregion

        #region Dir methods and support

        /// <summary>
        /// Changes the current remote host directory to its parent,
        /// throws an exception if it is not supported.
        /// </summary>
        public void CdUp()
        {
            // http is stateless, but we'll do our best
            if (currentDirectory != "/")
            {
                // Steps up one level. For example, "/a/b/" becomes "/a/b", then "/a". A single top
                // level such as "/a" has its slash at index 0, so it stays "/a".
                currentDirectory = currentDirectory.TrimEnd('/');
                int idx = currentDirectory.LastIndexOf('/');
                if (idx > 0)
                {
                    currentDirectory = currentDirectory.Substring(0, idx);
                }
            }
        }

        /// <summary>
        /// Changes the current remote host directory to the one passed
        /// in as an argument. This routine will work very lik the UNIX
        /// change directory command. Read fullDirPath as, full
        /// directory path.
        /// </summary>
        /// <param name="dir">New remote host directory (may be a relative path
        /// or contain '.' and '..').
        /// </param>
        public virtual void ChDir(String dir)
        {
            if (dir == null)
                throw new ArgumentNullException("dir");

            // http is stateless, but we'll do our best
            log.Debug("CurrentDir=" + currentDirectory + "; ChangeDir=" + dir);

            // ".." is handled only as the whole argument. A path such as "../x" is appended as
            // text.
            if (dir == "..")
            {
                CdUp();
                return;
            }


            if (dir.StartsWith("http:") || dir.StartsWith("/") 
                || dir.StartsWith("https"))
            {
                currentDirectory = dir;
                return;
            }

            // A trailing slash means plain concatenation: "/a/" with "b" gives "/a/b".
            if (currentDirectory.EndsWith("/"))
                currentDirectory += dir;
            else
            {
                // When the current location is a page, its file name is removed before appending.
                // For example, "/a/index.html" with "b" gives "/a/b", while "/a" with "b" gives
                // "/a/b" directly.
                if (IsPage(currentDirectory))
                {
                    int idx = currentDirectory.LastIndexOf('/');
                    if (idx >= 0)
                        currentDirectory = currentDirectory.Substring(0, idx);
                }
                currentDirectory = currentDirectory + "/" + dir;
            }
        }

        /// <summary>
        /// Brute force scraping of hrefs, extracting hrefs into the name of the file.
        /// </summary>
        /// <returns>
        /// The directory listing with file names in directory
        /// specified.
        /// </returns>
        public string[] Dir()
        {
            return Dir("");
        }

        /// <summary>
        /// Brute force scraping of hrefs, extracting hrefs into the name of the file.
        /// </summary>
        /// <param name="dirname">
        /// Directory to list, may be a filter for directories and files,
        /// e.g. *.csv.  May be null or empty in which case the name of 
        /// the remote host's current directory is listed
        /// </param>
        /// <returns>
        /// The directory listing with file names in directory
        /// specified.
        /// </returns>
        public string[] Dir(string dirname, bool full)
        {
            return Dir(dirname);
        }

        /// <summary>
        /// Brute force scraping of hrefs, extracting hrefs into the name of the file.
        /// </summary>
        /// <param name="dirname">
        /// Directory to list, may be a filter for directories and files,
        /// e.g. *.csv.  May be null or empty in which case the name of 
        /// the remote host's current directory is listed
        /// </param>
        /// <returns>
        /// The directory listing with file names in directory
        /// specified.
        /// </returns>
        public virtual string[] Dir(string dirname)
        {
            FTPTransferType savedt = transferType;
            // Listing pages are always fetched in binary, so the raw page bytes arrive unchanged
            // for decoding.
            transferType = FTPTransferType.BINARY;
            byte[] page;
            try {
                // Marks a listing so that throttling is skipped and progress events obey
                // TransferNotifyListings. The finally block clears the flag even when the request
                // fails.
                currentlyListing = true;
                // Combining with the current directory means an empty name lists the current
                // directory itself.
                page = Get(System.IO.Path.Combine(currentDirectory, dirname));
            } finally {
                currentlyListing = false;
            }
            transferType = savedt;

            // scrape the links
            string html = dataEncoding.GetString(page, 0, page.Length);
            
            // Every anchor with a quoted href becomes one entry, in page order. Sort links, parent
            // links and duplicates are all kept, and the href text is returned as written,
            // relative or absolute.
            MatchCollection matches = hrefRegex.Matches(html);
            string[] links = new string[matches.Count];

            int idx = 0;
            foreach (Match match in matches)
            {
                string url = match.Groups["url"].Value;
                links[idx++] = url;
            }
            return links;
        }

        /// <summary>
        /// Return a full listing of a directory in the form of
        /// an array of FTPFile objects.
        /// <b>Note</b>: you must have the permissions on the remote host to perform
        /// such an operation.
        /// </summary>
        /// <param name="dirname">
        /// Directory to list, may be a filter for directories and files,
        /// e.g. *.csv. May be null or empty in which case the name of 
        /// the remote host's current directory is listed
        /// </param>
        /// <returns>
        /// the FTP directory listing with all file attributes
        /// </returns>
        public virtual FTPFile[] DirDetails(string dirname)
        {
            FTPTransferType savedt = transferType;
            transferType = FTPTransferType.BINARY;
            // Fetched in binary so the page bytes are decoded exactly as the server sent them.
            byte[] page = Get(System.IO.Path.Combine(currentDirectory, dirname));
            transferType = savedt;

            // scrape the links, which we assume is all the content as far as
            // a user is  concerned, convert to FTPFile objects
            string html = dataEncoding.GetString(page, 0, page.Length);
            
            MatchCollection matches = hrefRegex.Matches(html);
            FTPFile[] files = new FTPFile[matches.Count];

            int idx = 0;
            foreach (Match match in matches)
            {
                string url = match.Groups["url"].Value;
                string name = match.Groups["name"].Value;
                
                bool isDirectory = false;
                isDirectory = IsDirectory(url);
                // Size 0 and DateTime(0) are placeholders, because a link carries neither.
                // ParseHtmlLink handlers may change these values on the same object.
                FTPFile file = new FTPFile(url, 0, isDirectory, new DateTime(0));
                files[idx++] = file;

                // fire an event so that listeners can filter or alter the file
                if (parseHtmlLink != null)
                {
                    // The handler receives the object already stored in the result array. Changes
                    // it makes appear in the returned listing.
                    ParseHtmlLinkEventArgs e = new ParseHtmlLinkEventArgs(file, url, name);
                    parseHtmlLink(this, e);
                }
            }
            return files;
        }

        /// <summary>
        /// Return a full directory listing, recursing down all
        /// subdirectories other than '.' and '..' until it
        /// has listed the entire sub-tree. <b>Note</b>: you
        /// must have the permissions on the remote host to perform
        /// such an operation.
        /// </summary>
        /// <param name="directory">The directory to start listing
        /// at, or null to just do the currect working directory</param>
        /// <param name="includeSubdirectories">True to recurse down
        /// subdirectories, false to get current dir and subdirs</param>
        /// <returns></returns>
        public FTPFile[] DirDetails(string directory, bool includeSubdirectories)
        {
            // Recursion is delegated to the recursive-operations helper, which calls back into
            // this client for each level.
            if (includeSubdirectories)
                return rops.DirDetails(directory);
            else
                return DirDetails(directory);
        }

        /// <summary>
        /// Heuristically tests if the url is listing of a directory on a web or local FS
        /// </summary>
        /// <param name="url">Hyper link from a web page</param>
        /// <returns>true if its a directory, otherwise its a file</returns>
        private bool IsDirectory(String url)
        {
            // folders on web dirs, direct files on file systems
            if (url.EndsWith("/"))
                return true;

            // pages are treated as directories, everything else as files
            return IsPage(url);
        }

        private bool IsPage(String url)
        {
            // Matching is case-insensitive. Any full http or https URL counts as a page.
            url = url.ToLower();
            if (url.StartsWith("http:") || url.StartsWith("https:"))
                return true;

            string filename = url;

            // split off directory portion
            int sepidx = url.LastIndexOf('/');
            // Takes the last path segment as the file name. A trailing slash, as in "/docs/",
            // leaves the whole URL to be tested.
            if (sepidx >= 0 && (sepidx + 1) < url.Length)
                filename = url.Substring(sepidx + 1);

            // yes I know this is more complex, but works for now
            if (filename.IndexOf(".html") >= 0 ||
                filename.IndexOf(".htm") >= 0 ||
                filename.IndexOf(".shtml") >= 0 ||
                filename.IndexOf(".php") >= 0 ||
                filename.IndexOf(".asp") >= 0 ||
                filename.IndexOf(".aspx") >= 0 ||
                filename.IndexOf(".pl") >= 0 ||
                filename.IndexOf(".jsp") >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Return a detailed listing of the current directory in the form of
        /// an array of FTPFile objects.
        /// <b>Note</b>: you must have the permissions on the remote host to perform
        /// such an operation.
        /// </summary>
        /// <returns>
        /// the FTP directory listing with all file attributes
        /// </returns>
        public FTPFile[] DirDetails()
        {
            return DirDetails("");
        }

        #endregion

        #region Unsupported methods - generate appropriate exceptions if not supported

        /// <summary>
        /// Not supported by client
        /// </summary>
        /// <param name="dir">Ignored</param>
        public void MkDir(String dir)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
		/// Returns the present working directory on the remote host.
		/// </summary>
		public string Pwd() 
		{
			return currentDirectory;
		}

        /// <summary>
        /// Unsupported
        /// </summary>
        /// <param name="dir">Ignored</param>
        public void RmDir(String dir)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Test if file exists
        /// </summary>
        /// <param name="remoteFile">name of the remote file or directory to test the existence of</param>
        /// <returns>true if file exists, false otherwise</returns>
        public bool Exists(String remoteFile)
        {
            ITransferRequest req = CreateRequest(remoteFile);
            // HEAD fetches only headers, so existence is tested without downloading the body.
            req.Method = HEAD_METHOD;

            ITransferResponse response = null;

            // we want to treat responses such as 404 as non-existence
            // rather than as errors
            try
            {
                // Any status other than 200 that comes back without an exception reports false.
                response = req.GetResponse();
                DebugResponse(response);
                if (response.StatusCode == HttpStatusCode.OK)
                    return true;
                else
                    return false;
            }
            catch (WebException ex)
            {
                // again, a 404 etc is not an error, so gobble

                response = (ITransferResponse)ex.Response;
                // Error statuses that the request raises as exceptions are read from the attached
                // response. The statuses listed below mean "does not exist"; any other error is
                // rethrown as FTPException.
                DebugResponse(response);
                if (response != null &&
                    (response.StatusCode == HttpStatusCode.NotFound
                    || response.StatusCode == HttpStatusCode.MovedPermanently
                    || response.StatusCode == HttpStatusCode.MovedPermanently
                    || response.StatusCode == HttpStatusCode.Gone))
                    return false;

                log.Error(ex.Message, ex);
                throw new FTPException(ex.Message, ex);
            }
            catch (Exception ex1)
            {
                log.Error(ex1.Message, ex1);
                throw new FTPException(ex1.Message, ex1);
            }
            finally
            {
                // Closes the response for every outcome, including the early returns above.
                if (response != null)
                    response.Close();
            }
        }

        /// <summary>
        /// Delete the remote file
        /// </summary>
        /// <param name="remoteFile">Remote file to delete</param>
        public virtual void Delete(String remoteFile)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Determines the last modified date of the corresponding remote resource
        /// </summary>
        /// <param name="remoteFile">Remotefile to determine the modification time from</param>
        /// <returns>date of last modification</returns>
        public virtual DateTime ModTime(String remoteFile)
        {
            // perform a head request and return date mod
            ITransferRequest req = CreateRequest(remoteFile);
            req.Method = HEAD_METHOD;

            ITransferResponse response = null;
            try
            {
                response = req.GetResponse();
                DebugResponse(response);

                // A 200 answer is required. Any other status is reported as file not found.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new FTPException("File not found '" + remoteFile + "': " + response.StatusDescription);
                }

                // The value is taken from the response's Last-Modified data as the request object
                // supplies it.
                return response.LastModified;
            }
            catch (WebException ex)
            {
                DebugResponse(response);
                
                log.Error(ex.Message, ex);
                throw new FTPException(ex.Message, ex);
            }
            catch (Exception ex1)
            {
                log.Error(ex1.Message, ex1);
                throw new FTPException(ex1.Message, ex1);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }
        }

        /// <summary>
        /// Unsupported by this implementation
        /// </summary>
        /// <param name="remoteFile"></param>
        /// <param name="modTime"></param>
        public void SetModTime(String remoteFile, DateTime modTime)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Rename file on the remote host
        /// </summary>
        /// <param name="from">Old remote path</param>
        /// <param name="to">New remote path</param>
        public virtual void Rename(String from, String to)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// HEAD request to get content length of remote file
        /// </summary>
        /// <param name="remoteFile">Remote file to determine size of</param>
        /// <returns>remote file size</returns>
        public virtual Int64 Size(String remoteFile)
        {
            // perform a head request and return content length
            ITransferRequest req = CreateRequest(remoteFile);
            req.Method = HEAD_METHOD;

            ITransferResponse response = null;
            try
            {
                response = req.GetResponse();
                DebugResponse(response);

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new FTPException("File not found '" + remoteFile + "': " + response.StatusDescription);
                }

                // This is the Content-Length the server reports for the HEAD request, not a count
                // of bytes read.
                return response.ContentLength;
            }
            catch (WebException ex)
            {
                DebugResponse(response);
                
                log.Error(ex.Message, ex);
                throw new FTPException(ex.Message, ex);

            }
            catch (Exception ex1)
            {
                log.Error(ex1.Message, ex1);
                throw new FTPException(ex1.Message, ex1);
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

        }

        #endregion

        #region Miscellaneous methods

        /// <summary>
        /// Cancels an in-progress transfer, if one is in progress. Must have set
        /// notifyBytesTransfered to a value greater than zero.
        /// </summary>
        public virtual void CancelTransfer()
        {
            // set this flag for the transfer loop to detect
            cancelTransfer = true;
        }

        /// <summary>
        /// Resume a download from the server.  If restarting a previous download of a file using this method, 
        /// it is important to ensure that the TransferType is <code>BINARY</code>, otherwise an 
        /// exception is thrown.        
        /// </summary>
        public virtual void Resume()
        {
            // Resume is refused in ASCII mode. The check runs only here, so switching to ASCII
            // after calling Resume() does not clear the flag.
            if (transferType.Equals(FTPTransferType.ASCII))
                throw new FTPException("Resume only supported for BINARY transfers");

            resume = true;
        }

        /// <summary>
        /// Cancels a Resume() directive.
        /// <see cref="Resume()"/>
        /// </summary>
        public virtual void CancelResume()
        {
            resume = false;
        }

        /// <summary>
        /// Gets / sets the number of iterations before this wrapper will sleep the 
        /// current thread during recursive opertions.  Defaults to 100 to ensure
        /// CPU resources are released regularly in a multi-threaded application
        /// when doing a resursive list operation. 
        /// </summary>
        public int CountBeforeSleep
        {
            get
            {
                return rops.CountBeforeSleep;
            }
            set
            {
                rops.CountBeforeSleep = value;
            }
        }

        /// <summary>
        /// Gets / sets whether this wrapper will sleep the current thread during 
        /// recursive opertions.  Only when set to true will 
        /// <see cref="SleepTime">SleepTime</see> and 
        /// <see cref="CountBeforeSleep">CountBeforeSleep</see> be effective on
        /// recursive operations.
        /// </summary>
        public bool SleepEnabled
        {
            get
            {
                return rops.SleepEnabled;
            }
            set
            {
                rops.SleepEnabled = value;
            }
        }

        /// <summary>
        /// Gets / sets the time to sleep before every pre-determined number of iterations 
        /// during recursive operations.  Only effective when 
        /// <see cref="SleepEnabled">SleepEnabled</see> is true.  Defaults to 10ms to ensure the 
        /// sleeping thread releases CPU resources.
        /// </summary>
        /// <remarks>
        /// Useful when using multi-threaded applications to ensure other threads can
        /// run whilst recursive operations are executing (<see cref="DirDetails(string, bool)"/>
        /// and <see cref="DirDetails()"/>.
        /// </remarks>
        public int SleepTime
        {
            get
            {
                return rops.SleepTime;
            }
            set
            {
                rops.SleepTime = value;
            }
        }

        /// <summary>
        /// For C# version, does nothing, since default mode is binary
        /// </summary>
        public bool DetectTransferMode
        {
            get
            {
                return detectTransferMode;
            }
            set
            {
                this.detectTransferMode = value;
            }
        }

        #endregion

        #region Unsupport methods for a client version - not implemented as these are server side ops

        /// <summary>
        /// Not supported
        /// </summary>
        public void MultipleDelete(String wildcard)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void MultipleDelete(FileFilter filter)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }
        
        /// <summary>
        /// Not supported
        /// </summary>
        public void MultipleDelete(String remoteDir, String wildcard, bool recurse)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }
        
        /// <summary>
        /// Not supported
        /// </summary>
        public void MultipleDelete(string remoteDir, FileFilter filter, bool recurse)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void MultipleDeleteDirectories(string remoteDir)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void MultiplePut(String localDir, String wildcard)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void MultiplePut(String localDir, FileFilter filter)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void MultiplePut(String localDir, String remoteDir, 
            String wildcard, bool recurse)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void MultiplePut(String localDir, String remoteDir, 
            FileFilter filter, bool recurse)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void MultipleGet(String localDir, String wildcard)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public void MultipleGet(String localDir, FileFilter filter)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }
        
        /// <summary>
        /// Not supported
        /// </summary>
        public void MultipleGet(String localDir, String remoteDir, 
            String wildcard, bool recurse)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }
        
        /// <summary>
        /// Not supported
        /// </summary>
        public void MultipleGet(String localDir, String remoteDir, FileFilter filter, 
            bool recurse)
        {
            throw new NotSupportedException("This operation is not currently supported.");
        }

        #endregion

        #region Socks Proxy support

        /// <summary>
        /// Accessor for <code>EnterpriseDT.Util.Socks.SocksContext</code>.
        /// Always null; setting it is not supported.
        /// </summary>
        [Obsolete("Use ProxySettings")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public EnterpriseDT.Util.Socks.SocksContext SocksContext
        {
            get
            {
                return socks;
            }
            set
            {
                // The SOCKS context cannot be set; proxies are configured through ProxySettings.
                throw new NotSupportedException("This property is not supported - use ProxySettings");
            }
        }
        #endregion
        #region Proxy Support
        /// <summary>
        /// Accessor for proxy setiings per client
        /// <see cref="EnterpriseDT.Net.Proxy.ProxySettings">EnterpriseDT.Net.Proxy.ProxySettings</see>.
        /// If null, then it is unused. This is uselful for using a proxy server
        /// firewall access in applications using this component.
        /// </summary>
        public EnterpriseDT.Net.Proxy.ProxySettings ProxySettings
        {
            set
            {
                proxySettings = value;
            }
            get
            {
                return proxySettings;
            }
        }

        #endregion

        #region Licensing support

        /// <summary>
        /// Get the license owner
        /// </summary>
        public string LicenseOwner
        {
            get
            {
                return owner;
            }
            set
            {
                this.owner = value;
            }
        }

        /// <summary>
        /// Get the license key
        /// </summary>
        public string LicenseKey
        {
            get
            {
                return key;
            }
            set
            {
                this.key = value;
            }
        }

        /// <summary>
        /// Unlock this product with owner and key details
        /// </summary>
        /// <param name="owner">Who the license belongs to</param>
        /// <param name="key">The license key</param>
        public void Unlock(string owner, string key)
        {
            this.owner = owner;
            this.key = key;
        }

        #endregion

        /// <summary>
        /// Checks the users license
        /// </summary>
        /// <exception cref="EnterpriseDT.Util.License.LicenseException">If no valid license is found</exception>
        internal virtual void CheckLicense()
        {
            // A new LicenseProperties is built from the current owner and key on every check, so
            // Unlock or the licence properties can be changed between requests.
            licenseProps = new EnterpriseDT.Util.License.LicenseProperties(owner, key);
            EnterpriseDT.Util.License.EdtProduct[] products = new EnterpriseDT.Util.License.EdtProduct[] {
                EnterpriseDT.Util.License.EdtProduct.ZalvoTroPRO,
                EnterpriseDT.Util.License.EdtProduct.ZalvoTroExpress,
                EnterpriseDT.Util.License.EdtProduct.ZalvoTroCompact
            };
            // Throws if the owner and key do not unlock any of the listed products.
            licenseProps.CheckLicense("HttpClient", products);
        }
    }
}
