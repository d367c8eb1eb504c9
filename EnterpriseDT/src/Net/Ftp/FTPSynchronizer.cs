namespace EnterpriseDT.Net.Ftp
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Threading;
    using System.Text.RegularExpressions;
    using EnterpriseDT.Util.Debug;

    /// <summary>
    /// Object to perform synchronization of a local and remote directory tree.
    /// </summary>
	internal class FTPSynchronizer
	{
		private ExFTPConnection ftp;
		private bool cancel;
		private Logger log = Logger.GetLogger("FTPSynchronizer");
		private object cancelMutex = new object();
		public ArrayList allSyncTasks = new ArrayList();
		
		public FTPSynchronizer(ExFTPConnection ftp)
		{
			this.ftp = ftp;
		}
		
		/// <summary> Examines the local and remote (server) directories based on the rules
		/// provided, then synchronizes the local directory and the remote directory
		/// by transferring new and newer files in the direction given by the rules,
		/// subject to filtering.  Optionally deletes files whose source is absent.
		/// This is a blocking (synchronous) method and does not return until the process
		/// has been completed.  Events are raised to show progress and
		/// provide opportunities for the user to abort the process.
		/// 
		/// </summary>
		/// <param name="syncRules">rules governing the synchronization process. </param>
		/// <param name="localDirectory">the local directory to examine for uploads and download
		///  target. </param>
		/// <param name="serverDirectory">the server directory to examine for uploads and download
		///  target.
		/// </param>
		public FTPSyncResults Synchronize(FTPSyncRules syncRules, String localDirectory, String serverDirectory)
		{
			log.Info("Synchronize " + localDirectory + " with " + serverDirectory);
			
			// Check synchronize arguments
			if (syncRules.FilterType == FTPFilterType.Callback && syncRules.FilterCallback == null)
			{
				throw new ArgumentNullException("SyncRules.FilterCallback");
			}
			if (localDirectory == null)
			{
				throw new ArgumentNullException("localDirectory");
			}
			if (serverDirectory == null)
			{
				throw new ArgumentNullException("serverDirectory");
			}
			SyncTask syncTask = new SyncTask(ftp);
			syncTask.syncRules = syncRules;
			syncTask.localDirectory = GetLocalDirectory(ftp.LocalDirectory, localDirectory);
			syncTask.serverDirectory = GetServerDirectory(ftp.ServerDirectory, serverDirectory);
			syncTask.results = new FTPSyncResults();
			syncTask.transferCounter = new TransferCounter(null, syncTask);
			
			// If the server directory does not exist, the listing stays empty, and every local
			// file is treated as absent on the server.
			FTPFile[] remoteFiles = new FTPFile[0];
			if (ftp.DirectoryExists(serverDirectory))
			{
				// get date relative to server, so that local changes in time zone or from
				// daylight saving changes in local clock don't affect results of sync
				String fileNameFilter = syncRules.FilterOnServer ? syncRules.FileNameFilter : null;
				if (fileNameFilter != null)
				{
					remoteFiles = ftp.GetFileInfos(serverDirectory, fileNameFilter, syncRules.IncludeSubdirectories);
				}
				else
				{
					remoteFiles = ftp.GetFileInfos(serverDirectory, syncRules.IncludeSubdirectories);
				}
			}
			// Do the synchronization
			Synchronize(syncTask, remoteFiles);
			return syncTask.results;
		}
		
		/// <summary>Matches the local and remote files and applies the resulting actions</summary>
		private void  Synchronize(SyncTask syncTask, FTPFile[] remoteFiles)
		{
			log.Debug("Synchronize() - entry");
			ExFTPConnection connection = syncTask.Connection;
			
			try
			{
				ArrayList syncPairs = new ArrayList();
				ArrayList remoteDirs = new ArrayList();
				
				FTPFile[] localFiles = GetLocalFileListing(connection, syncTask.localDirectory, syncTask.syncRules.IncludeSubdirectories);
				Hashtable actions = MatchDirectories(syncTask, localFiles, remoteFiles, syncPairs, remoteDirs);
				// The Synchronizing handler can return false to cancel. Nothing has been changed
				// on either side yet, and Synchronized is raised with the cancelled flag set.
				if (connection.OnSynchronizing(syncTask.localDirectory, syncTask.serverDirectory))
				{
					// proceed even if no differences - in the event of no differences
					// at least we can confirm to the user no errors were encountered
					// during the transfer
					
					// Create any missing dirs
					Hashtable failedDirs = new Hashtable();
					// Directories are created before any file is moved, so that uploads and
					// downloads find their parent folders. Failures are recorded in failedDirs so
					// that the files below them are skipped.
					CreateDirectoryTree(connection, syncTask, remoteDirs, actions, failedDirs);
					// Synchronize the files
					SynchronizeFiles(syncTask, syncPairs, actions, failedDirs);
				}
				else
				{
					// Cancelled from within event
					connection.OnSynchronized(syncTask.localDirectory, syncTask.serverDirectory, true, syncTask.Exception, syncTask.results);
				}
			}
			catch (System.Exception e)
			{
				log.Error(e);
				throw e;
			}
			finally
			{
				log.Debug("Synchronize() - exit");
			}
		}
		
		// a transfer batch has been completed
		private void OnAllTransfersComplete(IAsyncResult res)
		{
			// This works because SyncTask is the IAsyncResult passed in by SynchronizeFiles. When
			// any action failed, an FTPSyncException that carries the results is handed to the
			// Synchronized event.
			SyncTask syncTask = (SyncTask) res;
			ExFTPConnection connection = syncTask.Connection;
			
			// check for failed transfers
			if (syncTask.results.FailureCount > 0)
			{
				String message = String.Format("{0} out of {1} transfers failed", syncTask.results.FailureCount, syncTask.results.TotalCount);
				syncTask.Exception = new FTPSyncException(message, syncTask.results);
			}
			// raise Synchronized event
			connection.OnSynchronized(syncTask.localDirectory, syncTask.serverDirectory, cancel, syncTask.Exception, syncTask.results);
		}
		
		/// <summary> Matches up local and remote directories</summary>
		/// <returns> a hash of paired dirs to their FTPSyncFileAction
		/// </returns>
		private Hashtable MatchDirectories(SyncTask syncTask, FTPFile[] localFiles, FTPFile[] remoteFiles, ArrayList syncPairs, ArrayList remoteDirs)
		{
			log.Debug("MatchDirectories() - entry");
			if (remoteFiles.Length > 0)
			{
				// Entries named "." or ".." are removed before matching. When subdirectories are
				// not included, all remote directories are removed too, which matches how
				// GetLocalFileListing drops local directories.
				remoteFiles = FilterOutDotDirs(syncTask.syncRules.IncludeSubdirectories, remoteFiles);
			}
			MatchFiles(syncTask.localDirectory, localFiles, syncTask.serverDirectory, remoteFiles, syncPairs, remoteDirs);
			Hashtable actions = new Hashtable();
			foreach (FTPFileSyncPair pair in syncPairs)
			{
				lock(cancelMutex)
				{
					if (cancel)
					{
						throw new FTPTransferCancelledException("Synchronize operation cancelled.", 0);
					}
				}
					// Store the action to perform
				actions[pair]= GetFileAction(syncTask.syncRules, pair, syncTask.Connection.TimeIncludesSeconds);
			}
			log.Debug("MatchDirectories() - exit");
			return actions;
		}
		
		/// <summary>
		/// Matches local files with corresponding "fake" files representing remote equivalents,
		/// based on relative path.
		/// </summary>
		private void MatchFiles(String localDir, FTPFile[] localFileArray, String remoteDir, FTPFile[] remoteFileArray, ArrayList pairs, ArrayList remoteDirs)
		{
			Hashtable localFiles = new Hashtable();
			ArrayList localDirs = new ArrayList();
			// A trailing backslash is added so that removing the root in MapFiles leaves no
			// leading separator in the relative key.
			if (!localDir.EndsWith("\\"))
			{
				localDir += "\\";
			}
			MapFiles(localDir, localFileArray, localFiles, localDirs);
			Hashtable remoteFiles = new Hashtable();
			remoteDir = TrailingSlash(remoteDir);
			MapFiles(remoteDir, remoteFileArray, remoteFiles, remoteDirs);
			
			// match up local and remote files
			foreach (String path in localFiles.Keys)
			{
				pairs.Add(new FTPFileSyncPair(path, (FTPFile) localFiles[path], (FTPFile) remoteFiles[path]));
				remoteFiles.Remove(path);
			}
			foreach (String path in remoteFiles.Keys)
			{
				pairs.Add(new FTPFileSyncPair(path, null, (FTPFile) remoteFiles[path]));
			}
			// Sorting gives a stable order, and SynchronizeFiles processes the pairs in this
			// order.
			pairs.Sort();
			if (log.IsEnabledFor(Level.ALL))
			{
				log.Log(Level.ALL, "Pairs:");
				foreach (FTPFileSyncPair pair in pairs)
				{
					log.Log(Level.ALL, "  {0}: {1} <-> {2}", pair.RelativePath, pair.LocalFile != null ? pair.LocalFile.Path : "(none)", pair.RemoteFile != null ? pair.RemoteFile.Path : "(none)");
				}
			}
		}
		
		/// <summary> Recursively maps out all files and directories a directory. Each is mapped
		/// from its relative path from the root directory to the FTPFile entry.
		/// </summary>
		private void MapFiles(String rootDir, FTPFile[] fileArray, Hashtable fileMap, ArrayList dirs)
		{
			if (fileArray != null)
			{
				foreach (FTPFile file in fileArray)
				{
					// Convert to a slash notation to match FTP representation
					String relativePath = (file.Path.StartsWith(rootDir) ? file.Path.Substring(rootDir.Length) : file.Path).Replace("\\", "/");
					// A later entry with the same relative path overwrites an earlier one.
					fileMap[relativePath] = file;
					if (file.Dir)
					{
						dirs.Add(file.Path);
						// Children are mapped with the same root, so keys for nested entries stay
						// relative to the top directory and are not relative to their parent.
						MapFiles(rootDir, file.Children, fileMap, dirs);
					}
				}
			}
		}
		
		/// <summary> Create any directories in the directory hierarchy that don't exist at the
		/// other end.  Don't create any that have been excluded or don't fall
		/// within the filtering scope.
		/// </summary>
		private void CreateDirectoryTree(ExFTPConnection connection, SyncTask syncTask, ArrayList remoteDirs, Hashtable actions, Hashtable failedDirs)
		{
			log.Debug("CreateDirectoryTree - entry");
			String restoreServerDir = connection.ServerDirectory;
			
			try
			{
				// This loop covers the directory pairs as well as the file pairs. Creation depends
				// only on the action, so it happens only for pairs whose action is Upload or
				// Download.
				foreach (FTPFileSyncPair pair in actions.Keys)
				{
					FTPSyncFileAction action = (FTPSyncFileAction) actions[pair];
					
					switch (action)
					{
						
						case FTPSyncFileAction.Download: 
							
							String localPath = pair.RelativePath;
							try
							{
								// A remote relative path that is rooted or contains ".." makes
								// CombineLocalPath throw. That is handled like a failed directory,
								// so no file is written outside localDirectory.
								localPath = CombineLocalPath(syncTask.localDirectory, pair.RelativePath.Replace("/", "\\"));
								// Ensure all intermediate directories are created
								CreateLocalDir(Path.GetDirectoryName(localPath));
							}
							catch (System.Exception e)
							{
								if (syncTask.syncRules.StopOnError)
								{
									throw;
								}
								log.Error("Error while creating {0}", e, localPath);
								// The failure is stored under the relative path of the file
								// itself, so FindPathInList later skips only that pair and any
								// pair below it.
								failedDirs[pair.RelativePath] = e;
							}
							break;
						
						case FTPSyncFileAction.Upload: 
								
							// Remote dir note terminated with a slash and prefixed with root dir
							String remoteDir = syncTask.serverDirectory + pair.RelativePath;
							
							// If its a dir, then the remote path may not exist. All we can do
							// is assume that the full path will not exist.
							String remoteDirToCreate = pair.LocalFile.Dir ? remoteDir : remoteDir.Substring(0, remoteDir.LastIndexOf("/") + 1);
							String localDirToCreate = pair.LocalFile.Dir ? pair.RelativePath : pair.RelativePath.Substring(0, pair.RelativePath.LastIndexOf("/") + 1);
							
							try
							{
								// Make sure ancestors have been created
								if (FindPathInList(localDirToCreate, failedDirs.Keys) == null)
								{
									CreateRemoteDir(connection, remoteDirToCreate, remoteDirs, failedDirs, syncTask.serverDirectory);
								}
							}
							catch (System.Exception e)
							{
								if (syncTask.syncRules.StopOnError)
								{
									throw;
								}
								log.Error("Error while creating {0}", e, localDirToCreate);
								failedDirs[localDirToCreate] = e;
							}
							break;
						}
				}
			}
			finally
			{
				// put server directory back to original
				connection.ServerDirectory = restoreServerDir;
			}
			
			log.Debug("CreateDirectoryTree - exit");
		}
		
		private void CreateLocalDir(String dirPath)
		{
			if (!Directory.Exists(dirPath))
			{
				// ensure parent dirs are created first
				CreateLocalDir(Path.GetDirectoryName(dirPath));
				log.Debug("Creating local directory {0}", dirPath);
				Directory.CreateDirectory(dirPath);
			}
			else
			{
				log.Debug("Local directory {0} exists", dirPath);
			}
		}
		
		/// <summary> This method is recursive and will be called once for every directory in
		/// the path that is missing.
		/// </summary>
		private void  CreateRemoteDir(ExFTPConnection connection, String dirPath, ArrayList existingDirs, Hashtable failedDirs, String rootDir)
		{
			// normalize any trailing slashes
			if (dirPath.Length > 1 && dirPath.EndsWith("/"))
			{
				dirPath = dirPath.Substring(0,dirPath.Length - 1);
			}
			// A trailing slash is removed from both paths so that dirPath and rootDir can be
			// compared with Equals, and the parent can be found with LastIndexOf.
			if (rootDir.Length > 1 && rootDir.EndsWith("/"))
			{
				rootDir = rootDir.Substring(0,rootDir.Length - 1);
			}
				
			log.Debug("CreateRemoteDir(dirPath={0}, rootDir={1})", dirPath, rootDir);
			
			// existingDirs holds the remote directories already known from the listing plus those
			// created here. It works as a cache, so each path is checked or created at most once.
			if (!existingDirs.Contains(dirPath))
			{
				log.Debug("Remote dir {0} not cached", dirPath);
				if (dirPath.Equals(rootDir))
				{
					// never attempt to create the root directory
					if (!connection.DirectoryExists(rootDir))
					{
						log.Debug("Creating remote base directory {0}", rootDir);
						connection.CreateDirectory(rootDir);
					}
				}
				else
				{
					// not the root
					if (dirPath.LastIndexOf("/") > 0)
					{
						String parentDir = dirPath.Substring(0, dirPath.LastIndexOf("/"));
						CreateRemoteDir(connection, parentDir, existingDirs, failedDirs, rootDir);
					}
					// ensure all parents have been created, now create the actual dir
					if (!connection.DirectoryExists(dirPath))
					{
						log.Debug("Creating remote directory {0}", dirPath);
						connection.CreateDirectory(dirPath);
					}
				}
				existingDirs.Add(dirPath);
			}
			else
			{
				log.Debug("Remote dir {0} already cached", dirPath);
			}
		}
		
		/// <summary> Now for the syncPairsronization.  Upload files that don't exist or are newer
		/// at the server.  Download files that don't exist or are newer locally.
		/// </summary>
		private void SynchronizeFiles(SyncTask syncTask, ArrayList syncPairs, Hashtable actions, Hashtable failedDirs)
		{
			log.Debug("SynchronizeFiles() - entry");
			FTPSyncFileAction action;
			String failedDir;
			
			foreach (FTPFileSyncPair pair in syncPairs)
			{
				action = (FTPSyncFileAction) actions[pair];
				// determine if relevant path has not been created at other end
				if ((failedDir = FindPathInList(pair.RelativePath, failedDirs.Keys)) != null)
				{
					// error during directory creation, so cannot continue with
					// file PUT operations
					log.Debug("Skipping {0} since creation of parent directory failed", pair.RelativePath);
					syncTask.results.AddAction(pair, action, false, (Exception) failedDirs[failedDir]);
				}
				else
				{
					log.Debug("Applying action {0} to {1} <=> {2}", action, pair.LocalFile != null ? pair.LocalFile.Path : "null", pair.RemoteFile != null ? pair.RemoteFile.Path : "null");
					try
					{
						switch (action)
						{
							case FTPSyncFileAction.DeleteLocal : 
								// Only files are deleted or transferred here. Directory pairs
								// still take part in directory creation, but no action is recorded
								// for them in the results.
								if (!pair.LocalFile.Dir)
								{
									File.Delete(pair.LocalFile.Path);
									syncTask.results.AddAction(pair, action, true, null);
									log.Debug("DeleteLocalFile {0} {1}", syncTask.localDirectory, pair);
								}
								break;
							
							case FTPSyncFileAction.DeleteRemote : 
								if (!pair.RemoteFile.Dir)
								{
									DeleteRemoteFile(syncTask, pair, action);
								}
								break;
							
							case FTPSyncFileAction.Download : 
								if (!pair.RemoteFile.Dir)
								{
									DownloadFile(syncTask, pair, action);
								}
								break;
							
							case FTPSyncFileAction.Upload : 
								if (!pair.LocalFile.Dir)
								{
									UploadFile(syncTask, pair, action);
								}
								break;
						}
					}
					catch (System.Exception e)
					{
						// With StopOnError false, a failure is recorded and the loop goes on to
						// the next pair. With StopOnError true, the exception ends the whole
						// synchronization.
						syncTask.results.AddAction(pair, action, false, e);
						if (syncTask.syncRules.StopOnError) 
						{
							throw;
						}
					}
				}
			}
			// The counter is created without a callback, so Decrement never raises completion.
			// OnAllTransfersComplete is therefore called here once all pairs have been processed,
			// whether or not any transfer or remote delete was attempted.
			if (syncTask.transferCounter.AttemptCount == 0)
			{
				// no transfers actually requested - call OnAllTransfersComplete directly
				OnAllTransfersComplete(syncTask);
			}
			else
			{
				// all transfers are synchronous and have completed - call OnAllTransfersComplete
				OnAllTransfersComplete(syncTask);
			}
			log.Debug("SynchronizeFiles() - exit");
		}
		
		/// <summary> Download a file.</summary>
		private void  DownloadFile(SyncTask syncTask, FTPFileSyncPair pair, FTPSyncFileAction action)
		{
			log.Debug("DownloadFile {0} {1}", syncTask.localDirectory, pair);
			// The relative path is checked again, so that a downloaded file cannot land outside
			// localDirectory.
			String fullLocalPath = CombineLocalPath(syncTask.localDirectory, pair.RelativePath);
			
			// Increment and Decrement bracket each operation. If StopOnError rethrows, Decrement
			// is skipped and the count stays raised, but the run is ending anyway.
			syncTask.transferCounter.Increment();

			ExFTPConnection connection = syncTask.Connection;
			log.Log(Level.ALL, "DownloadFile {0}", pair);
			try
			{
				// do the (synchronous) download.
				connection.DownloadFile(fullLocalPath, pair.RemoteFile.Path);
				syncTask.results.AddAction(pair, action, true, null);
			}
			catch (Exception ex)
			{
				syncTask.results.AddAction(pair, action, false, ex);
				syncTask.transferCounter.AddException(pair.RemoteFile.Path, ex);
				if (syncTask.syncRules.StopOnError)
				{
					throw ex;
				}
			}
			// decrement the counter and check for completion of transfers
			syncTask.transferCounter.Decrement();
		}
		
		/// <summary> Upload a file</summary>
		private void UploadFile(SyncTask syncTask, FTPFileSyncPair pair, FTPSyncFileAction action)
		{
			log.Debug("UploadFile {0} {1}", syncTask.serverDirectory, pair);
			// serverDirectory already ends with "/" from GetServerDirectory, so TrailingSlash only
			// guards the join. For example, "/pub/" and "x/y.txt" give "/pub/x/y.txt".
			String remotePath = TrailingSlash(syncTask.serverDirectory) + pair.RelativePath;
			syncTask.transferCounter.Increment();
			ExFTPConnection connection = syncTask.Connection;
			try
			{
				log.Log(Level.ALL, "UploadFile {0}", pair);
				connection.UploadFile(pair.LocalFile.Path, remotePath);
				syncTask.results.AddAction(pair, action, true, null);
			}
			catch (Exception ex)
			{
				syncTask.results.AddAction(pair, action, false, ex);
				syncTask.transferCounter.AddException(pair.RelativePath, ex);
				if (syncTask.syncRules.StopOnError)
				{
					throw ex;
				}
			}
			// decrement the counter and check for completion of transfers
			syncTask.transferCounter.Decrement();
		}
		
		/// <summary> Delete a remote file.</summary>
		private void DeleteRemoteFile(SyncTask syncTask, FTPFileSyncPair pair, FTPSyncFileAction action)
		{
			log.Debug("DeleteRemoteFile {0} {1}", syncTask.serverDirectory, pair);
			String remotePath = TrailingSlash(syncTask.serverDirectory) + pair.RelativePath;
			syncTask.transferCounter.Increment();
			ExFTPConnection connection = syncTask.Connection;
			try
			{
				log.Log(Level.ALL, "DeleteFile {0}", pair);
				connection.DeleteFile(remotePath);
				syncTask.results.AddAction(pair, action, true, null);
			}
			catch (Exception ex)
			{
				syncTask.results.AddAction(pair, action, false, ex);
				syncTask.transferCounter.AddException(pair.RelativePath, ex);
				if (syncTask.syncRules.StopOnError)
				{
					throw ex;
				}
			}
			// decrement the counter and check for completion of transfers
			syncTask.transferCounter.Decrement();
		}
		
		private FTPSyncFileAction GetFileAction(FTPSyncRules syncRules, FTPFileSyncPair pair, bool timeIncludesSeconds)
		{
			// The default action goes to the connection's OnSynchronizingFile, and whatever Action
			// comes back replaces it. A handler can therefore turn any default into a transfer, a
			// delete or None.
			FTPSyncFileEventArgs syncFileEventArgs = new FTPSyncFileEventArgs(syncRules, pair, GetDefaultFileAction(syncRules, pair, timeIncludesSeconds));
			ftp.OnSynchronizingFile(syncFileEventArgs);
			return syncFileEventArgs.Action;
		}
		
		/// <summary> Determines whether a file should be affected by the synchronization - whether
		/// it should be transferred and in what direction.
		/// </summary>
		private FTPSyncFileAction GetDefaultFileAction(FTPSyncRules syncRules, FTPFileSyncPair pair, bool timeIncludesSeconds)
		{
			// The name filter and the Dir check use whichever side is present. A pair always has
			// at least one side, since MatchFiles builds pairs only from files that were found.
			FTPFile file = (pair.LocalFile != null) ? pair.LocalFile : pair.RemoteFile;

			// source and target file used to compare dates and sizes
			FTPFile sourceFile = (syncRules.Direction == TransferDirection.UPLOAD) ? pair.LocalFile : pair.RemoteFile;
			FTPFile targetFile = (syncRules.Direction == TransferDirection.DOWNLOAD) ? pair.LocalFile : pair.RemoteFile;
			
			bool targetIsMissing = (targetFile == null);
			bool sourceIsMissing = (sourceFile == null);
			// Dates are compared through CompareDates, so when the server time has no seconds,
			// 10:15:59 and 10:15:02 are treated as equal and neither side counts as newer.
			bool sourceIsNewer = (!sourceIsMissing && !targetIsMissing && CompareDates(sourceFile.LastModified, targetFile.LastModified, timeIncludesSeconds) > 0);
			bool sourceIsEqual = (!sourceIsMissing && !targetIsMissing && CompareDates(sourceFile.LastModified, targetFile.LastModified, timeIncludesSeconds) == 0);
			bool sizeIsDifferent = (!sourceIsMissing && !targetIsMissing && sourceFile.Size != targetFile.Size);
			FTPSyncFileAction transferAction = (syncRules.Direction == TransferDirection.UPLOAD) ? FTPSyncFileAction.Upload : FTPSyncFileAction.Download;
			
			// Filter files by name
			if (!file.Dir && !ShouldIncludeFile(syncRules, file))
			{
				log.Debug("Skipping since file-name filtered out: {0}", pair.RelativePath);
				return FTPSyncFileAction.None;
			}
			// delete local or remote file if out of scope of local or remote tree
			if (sourceIsMissing && !targetIsMissing)
			{
				if (syncRules.DeleteIfSourceAbsent)
				{
					log.Debug("Deleting target since source absent: {0}", pair.RelativePath);
					return syncRules.Direction == TransferDirection.UPLOAD ? FTPSyncFileAction.DeleteRemote : FTPSyncFileAction.DeleteLocal;
				}
				else
				{
					log.Debug("Skipping since source absent: {0}", pair.RelativePath);
					return FTPSyncFileAction.None;
				}
			}
			
			if (syncRules.TransferAlways)
			{
				log.Debug("Transferring since TransferAlways: {0}", pair.RelativePath);
				return transferAction;
			}
			
			// not transfering always - compare sizes and dates
			
			if (!sourceIsMissing && targetIsMissing && syncRules.TransferMatchingOnly)
			{
				log.Debug("Skipping since target absent and transferring matching only: {0}", pair.RelativePath);
				return FTPSyncFileAction.None;
			}
			if (!sourceIsMissing && targetIsMissing)
			{
				log.Debug("Transferring since target absent: {0}", pair.RelativePath);
				return transferAction;
			}
			if (syncRules.TransferNewOnly)
			{
				log.Debug("Skipping since target present: {0}", pair.RelativePath);
				return FTPSyncFileAction.None;
			}
			if (sizeIsDifferent)
			{
				log.Debug("Transferring since target has different size: {0} (local={1}, remote={2})", pair.RelativePath, pair.LocalFile.Size, pair.RemoteFile.Size);
				return transferAction;
			}
			if (syncRules.IgnoreDate)
			{
				log.Debug("Skipping since target has same size and ignoring dates: {0}", pair.RelativePath);
				return FTPSyncFileAction.None;
			}
			if (sourceIsNewer)
			{
				log.Debug("Transferring since target older: {0} (local={1}, remote={2})", pair.RelativePath, pair.LocalFile.LastModified, pair.RemoteFile.LastModified);
				return transferAction;
			}
			if (sourceIsEqual)
			{
				log.Debug("Skipping since same date & size: {0} (local={1}, remote={2})", pair.RelativePath, pair.LocalFile.LastModified, pair.RemoteFile.LastModified);
				return FTPSyncFileAction.None;
			}
			// last chance
			log.Debug("Skipping since source older: {0} (local={1}, remote={2})", pair.RelativePath, pair.LocalFile.LastModified, pair.RemoteFile.LastModified);
			return FTPSyncFileAction.None;
		}
		
		/// <summary> Determine whether the filename should be filtered in or out</summary>
		private bool  ShouldIncludeFile(FTPSyncRules syncRules, FTPFile file)
		{
			Boolean include;
			
			if (syncRules.FilterType == FTPFilterType.Callback)
			{
				// When the callback filter is set, it alone decides. Synchronize has already
				// checked that the callback is not null.
				include = syncRules.FilterCallback(file);
			}
			else if (syncRules.FileRegEx == null)
			{
				include = true;
			}
			else
			{
				include = false;	
				// if the regex list variable is non-null then we have to check it
				// if at least one single item in the regex list is included in the filter then we proceed.
				foreach (Regex rex in syncRules.FileRegEx)
				{
					// With IncludeFilesInFilter true, a file is kept if any pattern matches it.
					// With it false, a file is kept if any pattern fails to match. It is not kept
					// only when every pattern matches.
					if (syncRules.IncludeFilesInFilter == rex.IsMatch(file.Name))
					{
						include = true;
					}
				}
			}
			
			return include;
		}
		
		/// <summary> Method to establish the local directory, based on the local directory and the
		/// currently set local (FTPLib) working directory
		/// </summary>
		private String GetLocalDirectory(String localWorkingDirectory, String localDirectory)
		{
			// A null, blank or "." directory means the connection's current local directory. A
			// relative path is resolved against that directory.
			if (localDirectory == null || localDirectory.Trim().Equals("") || localDirectory.Equals("."))
			{
				localDirectory = localWorkingDirectory;
			}
			else if (!Path.IsPathRooted(localDirectory))
			{
				localDirectory = Path.Combine(localWorkingDirectory, localDirectory);
			}
			return localDirectory;
		}
		
		/// <summary> Obtain the directory listing for a local directory</summary>
		private FTPFile[] GetLocalFileListing(ExFTPConnection connection, String localDirectory, bool includeSubdirs)
		{
			log.Debug("GetLocalFileListing({0},{1})", localDirectory, includeSubdirs);
			FTPFile[] listing = new FTPFile[0];
			
			// A local directory that does not exist gives an empty listing. Every remote file then
			// counts as having no local partner.
			if (Directory.Exists(localDirectory))
			{
				listing = connection.RecursiveOperations.LocalDirDetails(localDirectory, includeSubdirs);
			}
			// Without subdirectories, directory entries are dropped, so they are never paired,
			// created or deleted.
			if (!includeSubdirs)
			{
				// filter out all directories
				ArrayList vector = new ArrayList();
				foreach (FTPFile file in listing)
				{
					if (!file.Dir)
					{
						vector.Add(file);
					}
				}
				listing = (FTPFile[]) vector.ToArray(typeof(FTPFile));
			}
			log.Debug("GetLocalFileListing()");
			return listing;
		}
		
		/// <summary> Method to establish the server working directory, based on the server directory</summary>
		private String GetServerDirectory(String serverWorkingDirectory, String serverDirectory)
		{
			if (serverDirectory == null || serverDirectory.Trim().Equals("") || serverDirectory.Equals("."))
			{
				serverDirectory = serverWorkingDirectory;
			}
			else if (!serverDirectory.StartsWith("/"))
			{
				serverDirectory = TrailingSlash(serverWorkingDirectory) + serverDirectory;
			}
			serverDirectory = TrailingSlash(serverDirectory);
			return serverDirectory;
		}

		private String FindPathInList(String path, IEnumerable paths)
		{
			// we need to test equals and also if the path is a child of any of the failed dirs
			foreach (String p in paths)
			{
				// A slash is appended to both sides so that "a/b" matches the failed "a" and "a"
				// itself, but "ab" does not match "a".
				if ((path + "/").StartsWith(p + "/"))
				{
					return p;
				}
			}
			return null;
		}

		private FTPFile[] FilterOutDotDirs(bool includeSubdirs, FTPFile[] files)
		{
			ArrayList vector = new ArrayList();
			foreach (FTPFile file in files)
			{
				if (file.Name.EndsWith(".") || file.Name.EndsWith("..") || (!includeSubdirs && file.Dir))
				{
					log.Debug("Filtered out dot dir {0}", file.Name);
				}
				else
				{
					vector.Add(file);
				}
			}
			return (FTPFile[]) vector.ToArray(typeof(FTPFile));
		}

		private int CompareDates(DateTime l, DateTime r, bool timeIncludesSeconds)
		{
			if (!timeIncludesSeconds)
			{
				// Seconds and anything smaller are dropped from both dates, so that servers that
				// list only minutes do not make every file look different.
				DateTime lWithoutSeconds = new DateTime(l.Year, l.Month, l.Day, l.Hour, l.Minute, 0);
				DateTime rWithoutSeconds = new DateTime(r.Year, r.Month, r.Day, r.Hour, r.Minute, 0);
				return lWithoutSeconds < rWithoutSeconds ? -1 : (lWithoutSeconds > rWithoutSeconds ? 1 : 0);
			}

			return DateTime.Compare(l, r);
		}

		private String TrailingSlash(String s)
		{
			return (!s.EndsWith("/")) ? s + "/" : s;
		}

		/// <summary> Combines the local directory with a relative path, which must
		/// stay within the local directory.
		/// </summary>
		private String CombineLocalPath(String localDirectory, String relativePath)
		{
			// A rooted path or any ".." segment, with either separator, is rejected before
			// joining. This keeps the result inside localDirectory.
			if (Path.IsPathRooted(relativePath))
			{
				throw new IOException("Path is not relative to the local directory: " + relativePath);
			}
			foreach (String part in relativePath.Split('/', '\\'))
			{
				if (part.Trim().Equals(".."))
				{
					throw new IOException("Path is outside the local directory: " + relativePath);
				}
			}
			return Path.Combine(localDirectory, relativePath);
		}

		#region Private classes
		
		/// <summary>A small object to record the number of pending transfers and hook
		/// into the ASync callback mechanism on completion of the batch.</summary>
		class TransferCounter
		{
			private int taskCounter;
			private int attempts;
			private AsyncCallback callback;
			private SyncTask task;
			private Logger log = Logger.GetLogger("TransferCounter");
			private Hashtable exceptions = new Hashtable();
			protected object syncRoot = new Object();
			
			public TransferCounter(AsyncCallback callback, SyncTask task)
			{
				this.callback = callback;
				this.task = task;
			}
			
			public void Increment()
			{
				lock(syncRoot)
				{
					++taskCounter;
					++attempts;
					log.Log(Level.ALL, "TransferCounter incremented to {0}", taskCounter);
				}
			}
			
			public void Decrement()
			{
				lock(syncRoot)
				{
					--taskCounter;
					log.Log(Level.ALL, "TransferCounter decremented to {0}", taskCounter);
					// The callback runs while the lock is held, and only when the count of pending
					// operations drops to zero.
					if (taskCounter == 0 && callback != null)
					{
						log.Log(Level.ALL, "Invoking callback");
						callback(task);
					}
				}
			}
			
			public void AddException(String remotePath, Exception ex)
			{
				exceptions[remotePath] = ex;
			}
			
			public int AttemptCount
			{
				get
				{
					return attempts;
				}
				
			}
			public Hashtable Exceptions
			{
				get
				{
					return exceptions;
				}
				
			}
		}
		
		/// <summary> Provides the details of an ASync file transfer operation</summary>
		class TransferState
		{
			public SyncTask syncTask;
			public FTPFileSyncPair pair;
			public FTPSyncFileAction action;
			
			public TransferState(SyncTask syncTask, FTPFileSyncPair pair, FTPSyncFileAction action)
			{
				this.syncTask = syncTask;
				this.pair = pair;
				this.action = action;
			}
		}
		
		/// <summary> Holder for parameters that are introduced by each AsyncPair
		/// method operation.
		/// </summary>
		class SyncTask : IAsyncResult
		{
			public FTPSyncRules syncRules;
			public String localDirectory, serverDirectory;
			public TransferCounter transferCounter;
			public FTPSyncResults results;
			public Hashtable dirExceptions = new Hashtable();
			
			protected ExFTPConnection connection;
			private object state;
			private bool isCompleted;
			private Exception exception;
			private ManualResetEvent waitHandle = new ManualResetEvent(false);

			public SyncTask(ExFTPConnection connection)
			{
				this.connection = connection;
			}
			
			public ExFTPConnection Connection
			{
				get
				{
					return this.connection;
				}
				
			}
			public object AsyncState
			{
				get
				{
					return state;
				}
				
			}
			public bool CompletedSynchronously
			{
				get
				{
					return false;
				}
				
			}
			public WaitHandle AsyncWaitHandle
			{
				get
				{
					return waitHandle;
				}
				
			}
			public bool IsCompleted
			{
				get
				{
					return isCompleted;
				}
			}
			
			internal Exception Exception
			{
				get
				{
					return exception;
				}
				set
				{
					this.exception = value;
				}
			}
		}
		#endregion
	}
}
