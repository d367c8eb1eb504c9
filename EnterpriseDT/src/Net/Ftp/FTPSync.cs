using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>What synchronization does with one file.</summary>
	public enum FTPSyncFileAction
	{
		None,
		Upload,
		Download,
		DeleteLocal,
		DeleteRemote
	}

	/// <summary>How files are chosen for synchronization.</summary>
	public enum FTPFilterType
	{
		/// <summary>By the wildcards in FileNameFilter.</summary>
		Wildcard,
		/// <summary>By FilterCallback.</summary>
		Callback
	}

	/// <summary>Rules for synchronizing a local and a server directory.</summary>
	public class FTPSyncRules
	{
		private string fileNameFilter;

		public TransferDirection Direction { get; set; } = TransferDirection.UPLOAD;
		public bool IncludeSubdirectories { get; set; }
		public bool StopOnError { get; set; } = true;
		public bool DeleteIfSourceAbsent { get; set; }
		public bool TransferAlways { get; set; }
		public bool TransferMatchingOnly { get; set; }
		public bool TransferNewOnly { get; set; }
		public bool IgnoreDate { get; set; }
		public FTPFilterType FilterType { get; set; } = FTPFilterType.Wildcard;
		public FileFilter FilterCallback { get; set; }
		/// <summary>Whether the server lists only files that match FileNameFilter.</summary>
		public bool FilterOnServer { get; set; }
		/// <summary>True: files matching the filter are included; false: they are excluded.</summary>
		public bool IncludeFilesInFilter { get; set; } = true;

		/// <summary>Wildcards separated by ';', e.g. "*.txt;*.dat"; null for all files.</summary>
		public string FileNameFilter
		{
			get { return fileNameFilter; }
			set { fileNameFilter = value; }
		}

		/// <summary>FileNameFilter as regular expressions, or null when there is none.</summary>
		internal Regex[] FileRegEx
		{
			get
			{
				if (string.IsNullOrEmpty(fileNameFilter))
					return null;
				ArrayList list = new ArrayList();
				foreach (string wildcard in fileNameFilter.Split(';'))
					if (wildcard.Trim().Length > 0)
						list.Add(WildcardToRegex(wildcard.Trim()));
				return (Regex[])list.ToArray(typeof(Regex));
			}
		}

		internal static Regex WildcardToRegex(string wildcard)
		{
			return new Regex("^" + Regex.Escape(wildcard).Replace("\\*", ".*").Replace("\\?", ".") + "$",
				RegexOptions.IgnoreCase);
		}
	}

	/// <summary>A local and a remote file with the same path relative to the synchronized directories.</summary>
	public class FTPFileSyncPair : IComparable
	{
		public FTPFileSyncPair(string relativePath, FTPFile localFile, FTPFile remoteFile)
		{
			RelativePath = relativePath;
			LocalFile = localFile;
			RemoteFile = remoteFile;
		}

		public string RelativePath { get; private set; }
		public FTPFile LocalFile { get; private set; }
		public FTPFile RemoteFile { get; private set; }

		public int CompareTo(object obj)
		{
			return string.CompareOrdinal(RelativePath, ((FTPFileSyncPair)obj).RelativePath);
		}

		public override string ToString()
		{
			return RelativePath;
		}
	}

	/// <summary>The outcome of a synchronization: each action taken and whether it succeeded.</summary>
	public class FTPSyncResults
	{
		private readonly ArrayList actions = new ArrayList();
		private int failureCount;

		internal void AddAction(FTPFileSyncPair pair, FTPSyncFileAction action, bool success, Exception exception)
		{
			lock (actions)
			{
				actions.Add(new object[] { pair, action, success, exception });
				if (!success)
					failureCount++;
			}
		}

		public int TotalCount { get { return actions.Count; } }
		public int FailureCount { get { return failureCount; } }
	}
}
