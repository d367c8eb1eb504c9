/*
 * Walks directory trees for the connection and for the HTTP client. The abstract base holds the
 * logic, and subclasses supply only List. The base builds recursive remote listings, local
 * listings and wildcard filters, and counts transfers so it can pause every CountBeforeSleep of
 * them. ConnRecursiveOperations runs uploads, downloads and deletes of many files through
 * Transfer. Transfer sets the transfer type from the file extension, restores it afterwards, and
 * then counts the transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>
	/// Operations on directory trees: recursive listings (remote and local) and pauses between
	/// many transfers.
	/// </summary>
	internal abstract class AbstractRecursiveOperations
	{
		/// <summary>
		/// This count is never reset, so pauses are spaced across all operations run by this
		/// instance, not per call.
		/// </summary>
		private int transferCount;

		/// <summary>Pause after every CountBeforeSleep transfers.</summary>
		public bool SleepEnabled { get; set; }
		public int CountBeforeSleep { get; set; } = 100;
		/// <summary>Seconds to pause.</summary>
		public int SleepTime { get; set; } = 60;

		/// <summary>Lists one remote directory; the entries carry full paths.</summary>
		protected abstract FTPFile[] List(string directory);

		public FTPFile[] DirDetails(string directory)
		{
			return DirDetails(directory, (FileFilter)null);
		}

		public FTPFile[] DirDetails(string directory, string wildcard)
		{
			return DirDetails(directory, WildcardFilter(wildcard));
		}

		/// <summary>
		/// The entries of a directory; subdirectories carry their own entries in Children.
		/// Files pass the filter; directories are always kept.
		/// </summary>
		public FTPFile[] DirDetails(string directory, FileFilter filter)
		{
			return DirDetails(directory, filter, new HashSet<string>());
		}

		private FTPFile[] DirDetails(string directory, FileFilter filter, HashSet<string> visited)
		{
			// The directory is recorded before its listing is read. A subdirectory whose Path is
			// already in the set keeps empty Children instead of being listed again, which stops a
			// listing that names itself from recursing forever.
			visited.Add(directory ?? "");
			List<FTPFile> result = new List<FTPFile>();
			foreach (FTPFile file in List(directory))
			{
				if (file.Name == "." || file.Name == "..")
					continue;
				// Directories are kept whether or not the filter matches their name. The filter
				// applies only to files, at every depth.
				if (file.Dir)
				{
					if (!visited.Contains(file.Path))
						file.Children = DirDetails(file.Path, filter, visited);
					result.Add(file);
				}
				else if (filter == null || filter(file))
					result.Add(file);
			}
			return result.ToArray();
		}

		/// <summary>The entries of a local directory, with Children when includeSubdirs.</summary>
		public FTPFile[] LocalDirDetails(string localDirectory, bool includeSubdirs)
		{
			List<FTPFile> result = new List<FTPFile>();
			DirectoryInfo dir = new DirectoryInfo(localDirectory);
			// Subdirectories come first in the result, then files. Directories get size 0, and
			// each entry's Path is the full local path.
			foreach (DirectoryInfo sub in dir.GetDirectories())
			{
				FTPFile file = new FTPFile(sub.Name, 0, true, sub.LastWriteTime);
				file.Path = sub.FullName;
				if (includeSubdirs)
					file.Children = LocalDirDetails(sub.FullName, true);
				result.Add(file);
			}
			foreach (FileInfo info in dir.GetFiles())
			{
				FTPFile file = new FTPFile(info.Name, info.Length, false, info.LastWriteTime);
				file.Path = info.FullName;
				result.Add(file);
			}
			return result.ToArray();
		}

		/// <summary>null, "" and "*" select every file.</summary>
		internal static FileFilter WildcardFilter(string wildcard)
		{
			// A null filter stands for "every file"; Matches and DirDetails both treat null that
			// way.
			if (string.IsNullOrEmpty(wildcard) || wildcard == "*")
				return null;
			System.Text.RegularExpressions.Regex regex = FTPSyncRules.WildcardToRegex(wildcard);
			return delegate(FTPFile file) { return regex.IsMatch(file.Name); };
		}

		/// <summary>Counts a transfer and pauses when SleepEnabled says so.</summary>
		protected void CountTransfer()
		{
			transferCount++;
			// Example: with CountBeforeSleep 100 and SleepTime 60, the 100th, 200th and later
			// transfers are each followed by a 60-second pause. A CountBeforeSleep of 0 or less
			// turns pausing off and avoids a modulo by zero.
			if (SleepEnabled && CountBeforeSleep > 0 && transferCount % CountBeforeSleep == 0)
				Thread.Sleep(SleepTime * 1000);
		}
	}

	/// <summary>Recursive listings of the HTTP client.</summary>
	internal class ClientRecursiveOperations : AbstractRecursiveOperations
	{
		private readonly IFileTransferClient client;

		internal ClientRecursiveOperations(IFileTransferClient client)
		{
			this.client = client;
		}

		protected override FTPFile[] List(string directory)
		{
			return client.DirDetails(directory);
		}
	}

	/// <summary>Multi-file and tree operations of a connection.</summary>
	internal class ConnRecursiveOperations : AbstractRecursiveOperations
	{
		private static readonly string[] asciiExtensions = { ".txt", ".xml", ".ini", ".csv", ".htm", ".html", ".log", ".cfg" };
		private readonly ExFTPConnection connection;

		internal ConnRecursiveOperations(ExFTPConnection connection)
		{
			this.connection = connection;
		}

		protected override FTPFile[] List(string directory)
		{
			return connection.GetFileInfos(directory);
		}

		private static bool Matches(FileFilter filter, FTPFile file)
		{
			return filter == null || filter(file);
		}

		/// <summary>With detection on, text files go as ASCII and the rest as binary.</summary>
		private void Transfer(string fileName, bool detectTransferMode, Action action)
		{
			FTPTransferType saved = connection.TransferType;
			if (detectTransferMode)
			{
				// The extension is lower-cased first, so "report.CSV" goes as ASCII. A name
				// without an extension gives "" and goes as binary.
				string ext = Path.GetExtension(fileName).ToLowerInvariant();
				FTPTransferType wanted = Array.IndexOf(asciiExtensions, ext) >= 0 ? FTPTransferType.ASCII : FTPTransferType.BINARY;
				if (wanted != saved)
					connection.TransferType = wanted;
			}
			try
			{
				action();
			}
			finally
			{
				// The finally block restores the caller's transfer type even when the transfer
				// throws. In that case CountTransfer is skipped, so failed transfers are not
				// counted.
				if (connection.TransferType != saved)
					connection.TransferType = saved;
			}
			CountTransfer();
		}

		public void PutFilesIntoCurrentDir(string localDir, string wildcard, bool detectTransferMode)
		{
			PutFilesIntoCurrentDir(localDir, WildcardFilter(wildcard), detectTransferMode);
		}

		public void PutFilesIntoCurrentDir(string localDir, FileFilter filter, bool detectTransferMode)
		{
			// The local listing is not recursive. Only matching files in localDir itself are
			// uploaded, under their bare names into the current remote directory.
			foreach (FTPFile file in LocalDirDetails(localDir, false))
				if (!file.Dir && Matches(filter, file))
					Transfer(file.Name, detectTransferMode, delegate { connection.UploadFile(file.Path, file.Name, false); });
		}

		public void Put(string localDir, string remoteDir, string wildcard, bool detectTransferMode, bool includeSubDirs)
		{
			Put(localDir, remoteDir, WildcardFilter(wildcard), detectTransferMode, includeSubDirs);
		}

		public void Put(string localDir, string remoteDir, FileFilter filter, bool detectTransferMode, bool includeSubDirs)
		{
			// The target directory is created if missing at every level of recursion, so
			// subdirectories that hold no matching files are still created.
			if (!connection.DirectoryExists(remoteDir))
				connection.CreateDirectory(remoteDir);
			foreach (FTPFile file in LocalDirDetails(localDir, false))
			{
				// For example, remote "/in" and local file "a.txt" give "/in/a.txt", and the
				// remote "/in/" gives the same result.
				string remotePath = EnterpriseDT.Util.PathUtil.Combine(remoteDir, file.Name);
				if (file.Dir)
				{
					if (includeSubDirs)
						Put(file.Path, remotePath, filter, detectTransferMode, true);
				}
				else if (Matches(filter, file))
					Transfer(file.Name, detectTransferMode, delegate { connection.UploadFile(file.Path, remotePath, false); });
			}
		}

		public void GetFilesFromCurrentDir(string localDir, string wildcard, bool detectTransferMode)
		{
			GetFilesFromCurrentDir(localDir, WildcardFilter(wildcard), detectTransferMode);
		}

		public void GetFilesFromCurrentDir(string localDir, FileFilter filter, bool detectTransferMode)
		{
			// The local directory is created if needed; an existing one is left as it is.
			Directory.CreateDirectory(localDir);
			// An empty name is passed to list the current remote directory. Each file is saved
			// under its bare name in localDir.
			foreach (FTPFile file in connection.GetFileInfos(""))
				if (!file.Dir && Matches(filter, file))
					Transfer(file.Name, detectTransferMode, delegate { connection.DownloadFile(Path.Combine(localDir, file.Name), file.Path); });
		}

		public void Get(string localDir, string remoteDir, string wildcard, bool detectTransferMode, bool includeSubDirs)
		{
			Get(localDir, remoteDir, WildcardFilter(wildcard), detectTransferMode, includeSubDirs);
		}

		public void Get(string localDir, string remoteDir, FileFilter filter, bool detectTransferMode, bool includeSubDirs)
		{
			Directory.CreateDirectory(localDir);
			// The local tree mirrors the remote one. Each remote subdirectory becomes a folder of
			// the same name inside localDir, and that folder is created by the recursive call.
			foreach (FTPFile file in connection.GetFileInfos(remoteDir))
			{
				if (file.Name == "." || file.Name == "..")
					continue;
				string localPath = Path.Combine(localDir, file.Name);
				if (file.Dir)
				{
					if (includeSubDirs)
						Get(localPath, file.Path, filter, detectTransferMode, true);
				}
				else if (Matches(filter, file))
					Transfer(file.Name, detectTransferMode, delegate { connection.DownloadFile(localPath, file.Path); });
			}
		}

		public void DeleteFilesCurrentDir(string wildcard)
		{
			// An empty directory name stands for the current remote directory, with subdirectories
			// excluded.
			DeleteFiles("", WildcardFilter(wildcard), false);
		}

		public void DeleteFilesCurrentDir(FileFilter filter)
		{
			DeleteFiles("", filter, false);
		}

		public void DeleteFiles(string remoteDir, string wildcard, bool includeSubDirs)
		{
			DeleteFiles(remoteDir, WildcardFilter(wildcard), includeSubDirs);
		}

		public void DeleteFiles(string remoteDir, FileFilter filter, bool includeSubDirs)
		{
			foreach (FTPFile file in connection.GetFileInfos(remoteDir))
			{
				if (file.Name == "." || file.Name == "..")
					continue;
				// Only files are deleted; directories stay even when emptied. Use Delete to remove
				// a whole tree.
				if (file.Dir)
				{
					if (includeSubDirs)
						DeleteFiles(file.Path, filter, true);
				}
				else if (Matches(filter, file))
					connection.DeleteFile(file.Path);
			}
		}

		/// <summary>Deletes a directory with everything in it.</summary>
		public void Delete(string remoteDir)
		{
			// Deletion is depth-first. Each subdirectory is emptied and removed before this
			// directory is removed last, because DeleteDirectory runs only after every entry is
			// gone.
			foreach (FTPFile file in connection.GetFileInfos(remoteDir))
			{
				if (file.Name == "." || file.Name == "..")
					continue;
				if (file.Dir)
					Delete(file.Path);
				else
					connection.DeleteFile(file.Path);
			}
			connection.DeleteDirectory(remoteDir);
		}
	}
}
