using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security.Permissions;
namespace JalreRio
{
	// Utility class with some File Stuff
	public sealed class WkFileUtils
	{
		private WkFileUtils() { }



		/// <summary>
		/// Creates a directory in the file system (like the java File.mkdirs function)
		/// </summary>
		/// <param name="path">directory path</param>
		/// <returns>true if the directory exists afterwards</returns>
		public static bool CreateDirectory(string path)
		{
			if (path == null)
				return false;

			try {
				// 
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission f = 
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219

			} catch {
			}

			try {
				// Directory.CreateDirectory creates all missing parents and does not fail when the
				// directory already exists.
				return Directory.CreateDirectory(path).Exists;
			} catch {
				return false;
			} 
		}

		/// <summary>
		/// checks if a file is locked i.e. not accessable
		/// </summary>
		/// <param name="fn">file name of the file</param>
		/// <returns>true if the file cannot be opened</returns>
		public static bool IsFileLocked(string fn)
		{
			if (string.IsNullOrEmpty(fn))
				return false;

			try {

				// Any failure building the FileInfo, such as an invalid path, is reported as not
				// locked.
				return IsFileLocked(new FileInfo(fn));

			} catch {
				return false;
			}
		}



		/// <summary>
		/// checks if a file is locked i.e. not accessable
		/// </summary>
		/// <param name="file">file reference of the file</param>
		/// <returns>true if the file cannot be opened</returns>
		public static bool IsFileLocked(FileInfo file)
		{
			if (file == null)
				return false;

			try {
				// Opening for read/write with FileShare.None fails if any other handle is open,
				// which is what the lock check relies on; the stream is closed immediately.
				using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
			} catch (IOException e) {
				// The low 16 bits of the HRESULT hold the Win32 error code; 32 is a sharing
				// violation and 33 a lock violation, so only those two count as locked. Any other
				// IO error yields false.
				int errorCode = Marshal.GetHRForException(e) & ((1 << 16) - 1);

				return errorCode == 32 || errorCode == 33;
			} catch (Exception) {
				return false;
			}

			return false;
		}


		/// <summary>
		/// Deletes a directory and all files and subdirectories
		/// </summary>
		/// <param name="path">the directory</param>
		/// <returns>returns true if successful</returns>
		public static bool DeleteDir(string path)
		{
			if (path == null)
				return false;

			try {

				string[] files = Directory.GetFiles(path);
				string[] directories = Directory.GetDirectories(path);

				// files
				foreach (string filename in files) {
					// Clearing attributes first lets read-only files be deleted; without it
					// File.Delete would throw and the whole call would return false.
					File.SetAttributes(filename, FileAttributes.Normal);
					File.Delete(filename);
				}

				// subdirs
				foreach (string dirname in directories) {
					// The result of the recursive call is ignored; a failed subdirectory surfaces
					// only when the non-recursive Directory.Delete below throws because the folder
					// is not empty.
					DeleteDir(dirname);
				}

				// now the root-directory itself
				Directory.Delete(path, false);

				return true;

			} catch {
				return false;
			}
		}

		/// <summary>
		/// Deletes a directory and all files and subdirectories
		/// but NOT the root-directory
		/// </summary>
		/// <param name="path">the directory</param>
		/// <returns>returns true if successful</returns>
		public static bool DeleteDirContent(string path)
		{
			if (path == null)
				return false;

			try {

				// Subdirectories go first, then the files of the root; the root directory itself
				// is kept.
				foreach (string dirname in Directory.GetDirectories(path)) {
					DeleteDir(dirname);
				}

				return DeleteAllFilesInDir(path);

			} catch {
				return false;
			}
		}


		/// <summary>
		/// Deletes all files in a directory
		/// </summary>
		/// <param name="path">the directory</param>
		/// <returns>returns true if successful</returns>
		public static bool DeleteAllFilesInDir(string path)
		{
			if (path == null)
				return false;

			try {
				// 
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission f = 
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219
			} catch {
			}

			try {
				// GetFileList returns null on error, so iterating it throws and the catch turns
				// that into false. Failures of single files are not reported.
				foreach (string fileName in GetFileList(path)) {

					DeleteFile(fileName);
				}

				return true;

			} catch {
				return false;
			}
		}


		public static bool DeleteFile(string path)
		{
			if (path == null)
				return false;
			
			try {
				// 
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission f = 
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219
			} catch {
			}

			try {
				File.Delete(path);
				return true;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// deletes all files(with given pattern) that are older x seconds since last modification i.e. file-time
		/// </summary>
		/// <param name="path">directory path</param>
		/// <param name="pattern">search pattern i.e. *.txt</param>
		/// <param name="timespan">timespan in seconds</param>
		/// <returns>>=0 number of deleted files, -1 on error</returns>
		public static int DeleteOldFiles(string path, string pattern, int timespan = 0)
		{
			string[] flist = GetFileList(path, pattern);

			// A null list means the directory could not be listed, reported as -1; an empty list
			// gives 0.
			if (flist == null)
				return -1;

			DateTime time;
			TimeSpan diff;
			int deleted = 0;

			for (int i = 0; i < flist.Length; i++) {
				try {
					// With a timespan of zero or less every matching file is deleted.
					if (timespan <= 0) {

						if (DeleteFile(flist[i]) == true) {
							deleted++;
						}

					} else {
						// Age is measured from the last write time; a file
						// whose time cannot be read gets WkUtil.NODATE.
						time = GetLastWriteTime(flist[i]);
						diff = DateTime.Now - time;

						if (diff.TotalSeconds > timespan) {
							if (DeleteFile(flist[i]) == true) {
								deleted++;
							}
						}
					}
				} catch { }
			}

			return deleted;
		}

		/// <summary>
		/// returns the file last write time
		/// </summary>
		/// <param name="path">file path</param>
		/// <returns>last write time or WkUtil.NODATE on error</returns>
		public static DateTime GetLastWriteTime(string path)
		{
			if (string.IsNullOrEmpty(path))
				return WkUtil.NODATE;

			try {
				//
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission f = 
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219
			} catch {
			}

			try {

				// if file does not exist, return bad date
				if(File.Exists(path) == false)
					return WkUtil.NODATE;

				return File.GetLastWriteTime(path);

			} catch {
				return WkUtil.NODATE;
			}
		}



		/// <summary>
		/// returns the file 'age' in seconds i.e. the current time in seconds minus the 
		/// file last write time.
		/// </summary>
		/// <param name="path">file path</param>
		/// <returns>file 'age' or -1 on error</returns>
		public static long TimeSinceLastWriteSec(string path)
		{
			DateTime t = WkFileUtils.GetLastWriteTime(path);

			// in case of error, return -1
			if (t == WkUtil.NODATE)
				return -1;

			DateTime now = DateTime.Now;
			TimeSpan diff = now.Subtract(t);

			// Whole seconds, truncated toward zero: 2999 ms gives 2. A write time in the future
			// gives a negative age.
			long msec = (long)diff.TotalMilliseconds;

			return (msec / 1000);
		}

		/// <summary>
		/// returns the file last access time
		/// </summary>
		/// <param name="path">file path</param>
		/// <returns>last access time or WkUtil.NODATE on error</returns>
		public static DateTime GetLastAccessTime(string path)
		{
			if (string.IsNullOrEmpty(path))
				return WkUtil.NODATE;

			try {
				// 
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission f = 
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219
			} catch {
			}

			try {

				return File.GetLastAccessTime(path);

			} catch {
				return WkUtil.NODATE;
			}
		}

		/// <summary>
		/// returns the file creation time
		/// </summary>
		/// <param name="path">file path</param>
		/// <returns>creation time or WkUtil.NODATE on error</returns>
		public static DateTime GetCreationTime(string path)
		{
			if (string.IsNullOrEmpty(path))
				return WkUtil.NODATE;

			try {
				//
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission f =
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219
			} catch {
			}

			try {

				return File.GetCreationTime(path);

			} catch {
				return WkUtil.NODATE;
			}
		}


		/// <summary>
		/// Creates a directory in the file system (like the java File.mkdirs function)
		/// Only if it does not already exist
		/// </summary>
		/// <param name="path">directory path</param>
		/// <returns>true if the directory exists afterwards</returns>
		public static bool CreateDirectoryIfNotExist(string path)
		{
			if (string.IsNullOrEmpty(path))
					return false;

			if(ExistsDirectory(path))
				return true;

			return CreateDirectory(path);
		}

		/// <summary>
		/// checks if a directory exists i.e. is accessable
		/// </summary>
		/// <param name="path">directory path</param>
		/// <returns>returns true if exists</returns>
		public static bool ExistsDirectory(string path)
		{
			if (path == null)
				return false;

			try {
				// 
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission f = 
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219

			} catch {
			}

			try {
				return Directory.Exists(path);

			} catch {
				return false;
			}
		}

		/// <summary>
		/// checks if a file exists i.e. is accessable
		/// </summary>
		/// <param name="path">file path</param>
		/// <returns>returns true if exists</returns>
		public static bool Exists(string path)
		{
			if (string.IsNullOrEmpty(path))
				return false;

			try {
				// 
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission f = 
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219

			} catch {
			}

			try {

				return File.Exists(path);

			} catch {
				return false;
			}
		}

		/// <summary>
		/// checks if two files are equal i.e. content is the same
		/// </summary>
		/// <param name="first">file path</param>
		/// <param name="second">file path</param>
		/// <returns>returns true if they are equal</returns>
		public static bool FilesAreEqual(string first, string second)
		{
			if (string.IsNullOrEmpty(first) || string.IsNullOrEmpty(second))
				return false;

			try {
				return FilesAreEqual(new FileInfo(first), new FileInfo(second));

			} catch {
				return false;
			}
		}

		/// <summary>
		/// checks if two files are equal i.e. content is the same
		/// </summary>
		/// <param name="first">first file</param>
		/// <param name="second">second file</param>
		/// <returns>returns true if they are equal</returns>
		public static bool FilesAreEqual(FileInfo first, FileInfo second)
		{
			if (first == null || second == null)
				return false;

			// Different lengths decide the result without opening either file. The byte loop then
			// runs for exactly that length.
			if (first.Length != second.Length)
				return false;

			using (FileStream fs1 = first.OpenRead()) {
				using (FileStream fs2 = second.OpenRead()) {
					for (int i = 0; i < first.Length; i++) {
						// Compares one byte at a time; streams are closed on every return path
						// through the using blocks.
						if (fs1.ReadByte() != fs2.ReadByte()) {
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Same as Move
		/// </summary>
		/// <param name="oldName">path of old file</param>
		/// <param name="newName">path of new file</param>
		/// <returns>returns true if successful</returns>
		public static bool RenameFile(string oldName, string newName)
		{
			return WkFileUtils.Move(oldName, newName);
		}

		/// <summary>
		/// Rename or Move a file.
		/// </summary>
		/// <param name="oldName">path of old file</param>
		/// <param name="newName">path of new file</param>
		/// <returns>returns true if successful</returns>
		public static bool Move(string oldName, string newName)
		{
			if (string.IsNullOrEmpty(oldName) || string.IsNullOrEmpty(newName))
				return false;

			try {
				// 
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission f = 
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219
			} catch {
			}


			try {
				File.Move(oldName, newName);
				return true;

			} catch {
				return false;
			}
		}

		/// <summary>
		/// returns the size of a file
		/// </summary>
		/// <param name="f">file name</param>
		/// <returns>size of a file or &lt;0 on error</returns>
		public static long FileSize(string f)
		{
			// -2 covers both a null name and a missing file; -1 only a failure while reading the
			// length.
			if (f == null)
				return -2;

			if (!WkFileUtils.Exists(f))
				return -2;

			try {
				// 
				// this is for avoiding to always ask for permissions (file-dialog)
				//
				FileIOPermission fp = 
#pragma warning disable 219
					new FileIOPermission(PermissionState.Unrestricted);
#pragma warning restore 219
			} catch {
			}


			try {
				FileInfo fi = new FileInfo(f);
				return fi.Length; // in bytes

			} catch {
				return -1;
			}
		}

		/// <summary>
		/// Check if a directory exists and contains files (with any extension and subdirs)
		/// </summary>
		/// <param name="path">directory path</param>
		/// <returns>returns true if directory exists AND contains one or more files</returns>
		public static bool DirContainsFiles(string path)
		{
			if (string.IsNullOrEmpty(path))
				return false;

			// check if the dir exists
			if (WkFileUtils.ExistsDirectory(path) == false)
				return false;

			DirectoryInfo di = new DirectoryInfo(path);
			FileInfo[] fis = di.GetFiles();

			// check if there are files in this dir
			if ((fis != null) && (fis.Length > 0))
				return true;

			return false;
		}

		/// <summary>
		/// Copies a directory source to the given location. The optional flag allows to copy subdirectories as well.
		/// </summary>
		/// <param name="sourceDirName">source dir name</param>
		/// <param name="destDirName">destination dir name</param>
		/// <param name="updateSubDirs">whether or not the subdirectories should be copied as well i.e. TRUE =
		/// includes all subdirectories.</param>
		/// <returns>returns the number of copied files, 0 if error</returns>
		public static int DirectoryUpdate(string sourceDirName, string destDirName, bool updateSubDirs)
		{
			if (string.IsNullOrEmpty(sourceDirName) || string.IsNullOrEmpty(destDirName))
				return 0;

			sourceDirName = sourceDirName.Trim();
			destDirName = destDirName.Trim();
			// Identical source and target would delete and re-copy onto themselves, so nothing is
			// done and 0 is returned.
			if (sourceDirName.Equals(destDirName))
				return 0;

			if (!Directory.Exists(destDirName)) {
				Directory.CreateDirectory(destDirName);
			}

			int count = 0;
			string[] sourceSubDirs = null;

			try {
				sourceSubDirs = Directory.GetDirectories(sourceDirName);
			} catch { return 0; }

			string[] destSubDirs = null;
			try {
				destSubDirs = Directory.GetDirectories(destDirName);
			} catch { }

			HashSet<string> subDirs;

			// first the directories

			if (updateSubDirs) {

				subDirs = new HashSet<string>();

				// store source subdirs
				if ((sourceSubDirs != null) && (sourceSubDirs.Length > 0)) {
					foreach (string path in sourceSubDirs) {
						// Entries are reduced to names relative to the parent so that source and
						// destination listings can be compared. Example: "/a/src/x" with source
						// "/a/src" gives "/x", then "x". A leading '/' or '\\' is stripped, so a trailing
						// separator on the parent leaves the name already clean.
						string sn = path.Substring(sourceDirName.Length);

						if (sn.StartsWith("/") || sn.StartsWith("\\")) {
							sn = sn.Substring(1);
						}

						subDirs.Add(sn);
					}
				}

				// now compare with dest 
				if (destSubDirs != null) {
					foreach (string path in destSubDirs) {
						string sn = path.Substring(destDirName.Length);

						if (sn.StartsWith("/") || sn.StartsWith("\\")) {
							sn = sn.Substring(1);
						}

						// delete dest subdir that is not in source dir
						if (!subDirs.Contains(sn)) {
							// Destination subdirectories with no matching source subdirectory are
							// removed with all their content, which mirrors the source.
							Directory.Delete(path, true);
						}

					}
				}
			
				// now recursive for all source subdirs
				foreach (string s in subDirs) {
					count += DirectoryUpdate(Path.Combine(sourceDirName, s), Path.Combine(destDirName, s), updateSubDirs);
				}
			}
			
			// now the files
			string[] sourceFiles = null;
			try {
				sourceFiles = Directory.GetFiles(sourceDirName);
			} catch { }
		
			string[] destFiles = null;
			try {
				destFiles = Directory.GetFiles(destDirName);
			} catch { }

			// The set is reused for file names; the directory names were only needed for the
			// recursion above.
			subDirs = new HashSet<string>();

			// store source files
			if ((sourceFiles != null) && (sourceFiles.Length > 0)) {
				foreach (string path in sourceFiles) {
					string sn = path.Substring(sourceDirName.Length);
					if (sn.StartsWith("/") || sn.StartsWith("\\")) {
						sn = sn.Substring(1);
					}
					
					subDirs.Add(sn);
				}
			}

			// now compare with dest 
			if (destFiles != null) {
				foreach (string path in destFiles) {
					string sn = path.Substring(destDirName.Length);
					if (sn.StartsWith("/") || sn.StartsWith("\\")) {
						sn = sn.Substring(1);
					}

					// delete file that is not in source dir
					if (!subDirs.Contains(sn)) {
						// Destination files absent in the source are deleted, so after the call
						// the destination holds exactly the source files.
						File.Delete(path);
					}

				}
			}
			
			// now copy all source files
			foreach (string sn in subDirs) {
				// Every source file is copied with overwrite, even when unchanged; the count
				// therefore equals the number of source files mirrored.
				File.Copy(Path.Combine(sourceDirName, sn), Path.Combine(destDirName, sn), true);
				count++;
			}

			return count;
		}

		/// <summary>
		/// Copies a directory source to the given location. The optional flag allows to copy subdirectories as well.
		/// 
		/// Do not copy hidden files in destination folder.
		/// </summary>
		/// <param name="sourceDirName">source dir name</param>
		/// <param name="destDirName">destination dir name</param>
		/// <param name="copySubDirs">whether or not the subdirectories should be copied as well i.e. TRUE =
		/// includes all subdirectories.</param>
		/// <param name="forceCreateDirectory">if destination dir does not exists, force its creation</param>
		/// <param name="doNotCopyFilesInRooDir">Do not copy files directly in destination directory</param>
		/// <returns>returns the number of copied files, 0 if error</returns>
		public static int DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool forceCreateDirectory, bool doNotCopyFilesInRooDir)
		{
			return DirectoryCopy(sourceDirName, destDirName, copySubDirs, forceCreateDirectory, doNotCopyFilesInRooDir, null);
		}


		/// <summary>
		/// Copies a directory source to the given location. The optional flag allows to copy subdirectories as well.
		/// 
		/// Do not copy hidden, or ending with an exclude file extension.
		/// </summary>
		/// <param name="sourceDirName">source dir name</param>
		/// <param name="destDirName">destination dir name</param>
		/// <param name="copySubDirs">whether or not the subdirectories should be copied as well i.e. TRUE =
		/// includes all subdirectories.</param>
		/// <param name="forceCreateDirectory">if destination dir does not exists, force its creation</param>
		/// <param name="doNotCopyFilesInRootDir">Do not copy files directly in destination directory</param>
		/// <param name="excludeExt">A string ending file that do not copy. Ignore case.</param>
		/// <returns>returns the number of copied files, 0 if error</returns>
		public static int DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool forceCreateDirectory, bool doNotCopyFilesInRootDir, string excludeExt)
		{
			return DirectoryCopy(sourceDirName, destDirName, copySubDirs, forceCreateDirectory, doNotCopyFilesInRootDir, new string[] { excludeExt }, false);
		}

		/// <summary>
		/// Copies a directory source to the given location. The optional flag allows to copy subdirectories as well.
		/// 
		/// Do not copy hidden, or ending with an exclude file extension.
		/// </summary>
		/// <param name="sourceDirName">source dir name</param>
		/// <param name="destDirName">destination dir name</param>
		/// <param name="copySubDirs">whether or not the subdirectories should be copied as well i.e. TRUE =
		/// includes all subdirectories.</param>
		/// <param name="forceCreateDirectory">if destination dir does not exists, force its creation</param>
		/// <param name="doNotCopyFilesInRootDir">Do not copy files directly in destination directory</param>
		/// <param name="excludeExts">A string array ending file that do not copy.</param>
		/// <param name="ignoreCaseExcludeExts">set true to ignore case, false to be case sensitive.</param>
		/// <returns>returns the number of copied files, 0 if error</returns>
		public static int DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool forceCreateDirectory, bool doNotCopyFilesInRootDir, string[] excludeExts, bool ignoreCaseExcludeExts)
		{
			if (sourceDirName == null || destDirName == null)
				return 0;

			sourceDirName = sourceDirName.Trim();
			destDirName = destDirName.Trim();

			// Get the subdirectories for the specified directory.
			DirectoryInfo dirsource = new DirectoryInfo(sourceDirName);
			// Subdirectories are listed only for an existing source directory; a missing one
			// returns 0 below.
			DirectoryInfo[] dirs = dirsource.Exists ? dirsource.GetDirectories() : new DirectoryInfo[0];

			// if source dir does not exists
			if (!dirsource.Exists)
				return 0;

			if (!WkFileUtils.ExistsDirectory(destDirName)) {
				if (!forceCreateDirectory)
					return 0;
				else
					Directory.CreateDirectory(destDirName);
			}

			int files = 0;

			// do not copy files in destination directorie?
			if (!doNotCopyFilesInRootDir) {
				// Get the files in the directory and copy them to the new location.
				FileInfo[] fis = dirsource.GetFiles();
				foreach (FileInfo file in fis) {

					// Check if file ending with an exclude one
					bool mustExcludeFile = false;

					// excludeExts must not be null here; a null entry or empty string in it is
					// skipped and excludes nothing.
					foreach (String excludeExt in excludeExts) {
						// Matching is on the end of the file name with the invariant culture, so
						// ".TXT" matches ".txt" only when ignoreCaseExcludeExts is true.
						if (!string.IsNullOrEmpty(excludeExt) && file.Name.EndsWith(excludeExt, ignoreCaseExcludeExts, System.Globalization.CultureInfo.InvariantCulture)) {
							mustExcludeFile = true;
							break;
						}
					}

					// Do not copy file if it must be excluded
					if (!mustExcludeFile) {
						string temppath = Path.Combine(destDirName, file.Name);
						file.CopyTo(temppath, true);
						files++;
					}
				}
			}

			// first level? yes i.e. sub-dirs only:
			if (copySubDirs)
				if (dirsource.Exists) {
					foreach (DirectoryInfo subdir in dirs) {
						string temppath = Path.Combine(destDirName, subdir.Name);
						// Recursive calls always copy the files of the subdirectory, whatever
						// doNotCopyFilesInRootDir was at the top.
						files += WkFileUtils.DirectoryCopy(subdir.FullName, temppath, copySubDirs, forceCreateDirectory, false, excludeExts, ignoreCaseExcludeExts);
					}
				}

			return files;
		}



		/// <summary>
		/// Copies all files with any (or * for all) extension
		/// from srcDir to dstDir - similar to 'dir' console command
		/// if searchPattern is null it uses *.* to search
		/// </summary>
		/// <param name="srcDir">source directory</param>
		/// <param name="dstDir">destination directory</param>
		/// <param name="searchPattern">search pattern i.e. *.txt or null for all entries</param>
		/// <param name="forceCreateDirectory">if true i.e. if the target directory doesn't exist it will be created</param>
		/// <returns>number of copied files >0 or -1 if error</returns>
		public static int CopyFiles(string srcDir, string dstDir, string searchPattern, bool forceCreateDirectory)
		{
			string[] flist = WkFileUtils.GetDirList(srcDir, searchPattern, SearchOption.AllDirectories);

			if (flist == null || flist.Length == 0)
				return 0;

			int cnt = 0;

			foreach (string f in flist) {
				if (!string.IsNullOrEmpty(f)) {
					// The last separator of either kind marks the start of the bare file name;
					// whichever of '\\' and '/' occurs later wins. Example: "a\\b/c.txt" gives
					// "c.txt".
					int l = f.LastIndexOf('\\');

					if (l < 0) {
						l = f.LastIndexOf('/');
					} else if (l < f.LastIndexOf('/')) {
						l = f.LastIndexOf('/');
					}

					string pureFn;
					if (l < 0)
						pureFn = f;
					else
						pureFn = StringUtils.Substring(f, l+1);

					// All files, including those found in subdirectories, land flat in dstDir, so
					// equal names from different folders overwrite one another.
					long l2 = WkFileUtils.CopyFile(f, dstDir + CWKLNG.NOWKT("/") + pureFn, forceCreateDirectory);

					if (l2 >= 0)
						cnt++;
				}
			}

			return cnt;
		}

		/// <summary>
		/// Copies all files with any (or * for all) extension
		/// from srcDir to dstDir - similar to 'dir' console command
		/// if searchPattern is null it uses *.* to search
		/// Do not copy if one file with same name exists.
		/// </summary>
		/// <param name="srcDir">source directory</param>
		/// <param name="dstDir">destination directory</param>
		/// <param name="searchPattern">search pattern i.e. *.txt or null for all entries</param>
		/// <param name="forceCreateDirectory">if true i.e. if the target directory doesn't exist it will be created</param>
		/// <returns>number of copied files >0 or -1 if error</returns>
		public static int CopyFilesNoOverwrite(string srcDir, string dstDir, string searchPattern, bool forceCreateDirectory)
		{
			string[] flist = WkFileUtils.GetDirList(srcDir, searchPattern, SearchOption.AllDirectories);

			if (flist == null || flist.Length == 0)
				return 0;

			int cnt = 0;

			foreach (string f in flist) {
				if (!string.IsNullOrEmpty(f)) {
					int l = f.LastIndexOf('\\');

					if (l < 0) {
						l = f.LastIndexOf('/');
					} else if (l < f.LastIndexOf('/')) {
						l = f.LastIndexOf('/');
					}

					string pureFn;
					if (l < 0)
						pureFn = f;
					else
						pureFn = StringUtils.Substring(f, l + 1);

					// The existence check and the copy are separate steps, so a file created in
					// between can still be overwritten.
					if (!WkFileUtils.Exists(dstDir + CWKLNG.NOWKT("/") + pureFn)) {
						long l2 = WkFileUtils.CopyFile(f, dstDir + CWKLNG.NOWKT("/") + pureFn, forceCreateDirectory);

						if (l2 >= 0)
							cnt++;
					}
				}
			}

			return cnt;
		}

		/// <summary>
		/// Copies a single file or files from given directory to given target directory
		/// </summary>
		/// <param name="fileName">full path to file or directory i.e. either like /temp/test/bla.txt
		/// or /temp/test/bla/ (files = all files within this dir) </param> 
		/// <param name="dest">either directory or full file name</param>
		/// <param name="forceCreateDirectory">
		/// in case of directory it will be created if it doesn't exist
		/// in case of file it will be forced but it might be an exception-error</param> 
		/// <returns>number of copied bytes, -1 on error, -2 on bad arguments</returns>
		public static long CopyFile(string fileName, string dest, bool forceCreateDirectory)
		{
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(dest))
				return -2;

			int data;
			long rc = 0;

			// check target
			bool dirmode = (dest.EndsWith(CWKLNG.NOWKT("\\")) || dest.EndsWith(CWKLNG.NOWKT("/"))); // dir mode: append slash automatically

            int l = dest.LastIndexOf('\\');

            if (l < 0) {
				l = dest.LastIndexOf('/');
			} else if (l < dest.LastIndexOf('/')) {
				l = dest.LastIndexOf('/');
			}

			string pureDir;
			if (l < 0)
				pureDir = "";
			else
				pureDir = StringUtils.Substring(dest, 0, l);

			if (forceCreateDirectory) {
				CreateDirectory(pureDir);
			}

			try {

				using (FileStream source = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {

					if (dirmode) {
                        l = fileName.LastIndexOf('\\');

                        if (l < 0) {
							l = fileName.LastIndexOf('/');
						} else if (l < fileName.LastIndexOf('/')) {
							l = fileName.LastIndexOf('/');
						}

						if (l >= 0) {
							pureDir = dest + StringUtils.Substring(fileName, l + 1);
						}

					} else {
						pureDir = dest;
					}

					using (FileStream target = new FileStream(pureDir, FileMode.Create, FileAccess.Write)) {

						// Copies byte by byte and counts them; an empty file returns 0, which
						// callers still count as success.
						while ((data = source.ReadByte()) >= 0) {
							rc++;
							target.WriteByte((byte)data);
						}
					}
				}

			} catch {
				rc = -1;
			}

			return rc;
		}



		/// <summary>
		/// Move a file
		/// </summary>
		/// <param name="srcfile">source file</param>
		/// <param name="destDir">destination directory</param>
		/// <param name="forceCreateDirectory">auto create destinaton directory if it doesnt exist</param>
		/// <returns>0 if success</returns>
		public static long MoveFile(string srcfile, string destDir, bool forceCreateDirectory)
		{
			string pureFn;
			string pureDir;

			int l = srcfile.LastIndexOf('\\');

			if (l < 0) {
				l = srcfile.LastIndexOf('/');
			} else if (l < srcfile.LastIndexOf('/')) {
				l = srcfile.LastIndexOf('/');
			}

			if (l < 0) {
				pureDir = "";
				pureFn = srcfile;
			} else {
				pureDir = StringUtils.Substring(srcfile, 0, l);
				pureFn = StringUtils.Substring(srcfile, l + 1);
			}

			return WkFileUtils.MoveFile(pureFn, pureDir, destDir, forceCreateDirectory);
		}

		/// <summary>
		/// Move a file
		/// </summary>
		/// <param name="fileName">the file name</param>
		/// <param name="srcDir">source directory</param>
		/// <param name="destDir">destination directory</param>
		/// <param name="forceCreateDirectory">auto create destinaton directory if it doesnt exist</param>
		/// <returns>0 if success</returns>
		public static long MoveFile(string fileName, string srcDir, string destDir, bool forceCreateDirectory)
		{
			// fileName is checked twice while srcDir is not checked; a null srcDir throws
			// inside the try and gives -1, an empty one means the current directory.
			if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(destDir) || string.IsNullOrEmpty(fileName))
				return -2;

			long rc = 0;

			if (forceCreateDirectory) {
				CreateDirectory(destDir);
			}

			try {

				string destination;
				// A separator is added only when destDir does not already end with one, so "dir/"
				// and "dir" give the same target.
				if (destDir[destDir.Length - 1] != '/' && destDir[destDir.Length - 1] != '\\') {
					destination = destDir + WkEnvironment.Instance.FileSep + fileName;
				} else {
					destination = destDir + fileName;
				}

				string source;
				if (srcDir.Length > 0 && srcDir[srcDir.Length - 1] != '/' && srcDir[srcDir.Length - 1] != '\\') {
					source = srcDir + WkEnvironment.Instance.FileSep + fileName;
				} else {
					source = srcDir + fileName;
				}

				File.Move(source, destination);

			} catch {
				rc = -1;
			}

			return rc;
		}


		/// <summary>
		/// Reads a file into a byte array
		/// </summary>
		/// <param name="fileName">file name (dir is attached by the function)</param>
		/// <param name="maxSize">max size of the file i.e. if file greater - no more content is read</param>
		/// <returns>null on error else the content</returns>
		public static byte[] GetFileAsByteArray(string fileName, int maxSize)
		{
			byte[] content = null;

			try {
				int i;
				int data;

				using (FileStream f = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
					long l = f.Length;

					// A negative maxSize means no limit; a larger file returns null instead of a
					// truncated content.
					if (l <= maxSize || maxSize < 0) {
						content = new byte[l];

						for (i = 0; i < l; i++) {
							data = f.ReadByte();

							// If the file shrinks while reading, the remaining array bytes stay
							// zero.
							if (data < 0)
								break;

							content[i] = (byte)data;
						}
					}
				}
			} catch {
			}

			return content;
		}

		/// <summary>
		/// Reads a file into a byte array
		/// </summary>
		/// <param name="f">file name (dir is attached by the function)</param>
		/// <param name="maxlines">how many lines to read from the file, 0 and negative = all</param>
		/// <param name="omitstr">string with lines to omit i.e. starting with on of the patterns</param>
		/// <returns>null on error else the content</returns>
		public static string[] GetFileAsStringArrayFormatted(string f, int maxlines, string omitstr)
		{
			if (WkFileUtils.Exists(f) == false)
				return null;

			List<string> arr = new List<string>();

			string[] arros = new string[0];
			if (omitstr != null) {
				omitstr = omitstr.Trim();
				if (omitstr.Length > 0) {
					// Prefixes are comma separated and not trimmed, so "#, //" gives "#" and "
					// //"; the latter never matches a trimmed line.
					arros = omitstr.Split(',');
				}
			}

			int cnt = 0;
			int i;

			using (StreamReader sr = new StreamReader(f)) {
				String line;
				while ((line = sr.ReadLine()) != null) {
					line = line.Trim();
					if (line.Length == 0)
						continue;

					for (i = 0; i < arros.Length; i++) {
						if ((arros[i].Length > 0) && line.StartsWith(arros[i]))
							break;
					}

					// The loop only stops early when a prefix matched, so i below the count means
					// the line is skipped.
					if (i < arros.Length)
						continue;

					arr.Add(line);

					if (maxlines > 0) {
						// Only kept lines count toward maxlines; empty and omitted lines do not.
						if (++cnt >= maxlines) {
							break;
						}
					};
				}
			}

			return arr.ToArray();
		}


		/// <summary>
		/// Reads a file into a string
		/// </summary>
		/// <param name="fileName">file name (dir is attached by the function)</param>
		/// <param name="maxSize">max size of the file i.e. if file greater - no more content is read</param>
		/// <returns>null on error else the content</returns>
		public static string GetFileAsString(string fileName, int maxSize)
		{
			string content = null;

			try {
				using (FileStream f = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
					// Size is compared in bytes before decoding; a too large file yields null, not
					// a partial string.
					if (maxSize >= f.Length || maxSize < 0) {
						using (StreamReader s = new StreamReader(f)) {
							content = s.ReadToEnd();
						}
					}
				}
			} catch {
			}

			return content;
		}

		/// <summary>
		/// returns a list of files in the given (absolute) path
		/// similar to 'dir' command
		/// </summary>
		/// <param name="path">directory path</param>
		/// <returns>string[] file names null on error</returns>
		public static string[] GetFileList(string path)
		{
			if (path == null)
				path = "";

			try {
				return Directory.GetFiles(path);
			} catch {
				return null;
			}
		}
		/// <summary>
		/// returns a list of files in the given (absolute) path
		/// similar to 'dir' command
		/// </summary>
		/// <param name="path">directory path</param>
		/// <param name="searchPattern">search pattern</param>
		/// <returns>string[] file names null on error</returns>
		public static string[] GetFileList(string path, string searchPattern)
		{
			if(searchPattern == null)
				return GetFileList(path);

			if (path == null)
				path = "";

			try {
				return Directory.GetFiles(path, searchPattern);
			} catch {
				return null;
			}
		}

		/// <summary>
		/// returns a list of files in the given (absolute) path
		/// similar to 'dir' command
		/// </summary>
		/// <param name="path">directory path</param>
		/// <param name="searchPattern">search pattern</param>
		/// <param name="opt">opt</param>
		/// <returns>string[] file names null on error</returns>
		public static string[] GetDirList(string path, string searchPattern, SearchOption opt = SearchOption.TopDirectoryOnly)
		{
			if (searchPattern == null)
				return GetFileList(path);

			if (path == null)
				path = "";

			try {
				return Directory.GetFiles(path, searchPattern, opt);
			} catch {
				return null;
			}
		}


		#region Get Encoding File
		/// <summary>
		/// Checks encoding of a file.
		/// </summary>
		/// <param name="filename">file to check.</param>
		/// <returns>Encoding of the file.</returns>
		public static System.Text.Encoding GetEncoding(string filename) {
			// ASCII is the fallback; with byte order mark detection on, Peek reads enough for
			// CurrentEncoding to reflect a BOM if present.
			using (var reader = new System.IO.StreamReader(filename, System.Text.Encoding.ASCII, true)) {
				reader.Peek();
				return reader.CurrentEncoding;
			}
		}
		#endregion

		public static bool WriteFile(string fileName, byte[] content, int contentSize)
		{
			try {
				using (FileStream f = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {

					f.Write(content, 0, contentSize);
					f.Flush();
				}
			} catch {
				return false;
			}

			return true;
		}

		/// <summary>
		/// totaly exception free file write
		/// </summary>
		/// <param name="fileName">filename of the file full-path i.e. \blabla\textedir\file.txt</param>
		/// <param name="content">the file content</param>
		/// <returns>true on success</returns>
		public static bool WriteFile(string fileName, StringBuilder content)
		{
			try {
				// Create truncates an existing file, so no older content remains after the
				// written bytes.
				using (FileStream f = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {

					// Written as UTF-8 without a byte order mark, as GetFileAsString reads it back.
					byte[] bytes = Encoding.UTF8.GetBytes(content.ToString());
					f.Write(bytes, 0, bytes.Length);
				}
			} catch {
				return false;
			}

			return true;
		}

		/// <summary>
		/// returns the parent directory of a given path
		/// <IMPORTANT>The given path must exists!
		///  </IMPORTANT>	
		/// </summary>
		/// <param name="path">directory path</param>
		/// <returns>directory path</returns>
		public static string GetParentDirectory(string path)
		{
			// The result always starts with a separator and has no trailing one, as CombineDirs
			// produces.
			path = CombineDirs(new string[] { path });

			return Directory.GetParent(path).FullName;
		}

		/// <summary>
		/// Combines 2 directories. Adds automatically a slash between them; Removes preceding slashes of
		/// the 2nd dir. i.e.
		/// root/myapp/+data/blabla.txt
		/// </summary>
		/// <param name="dir">path to directory</param>
		/// <param name="dir2">path of subdirectory (or file)</param>
		/// <returns>combined string</returns>
		public static string CombineDirs(string dir, string dir2)
		{
			return CombineDirs(new string[] { dir, dir2 });
		}

		/// <summary>
		/// Combines 2 directories. Adds automatically a slash between them; Removes preceding slashes of
		/// the 2nd dir. i.e.
		/// root/myapp/+data/blabla.txt
		/// </summary>
		/// <param name="dirs">path to directory</param>
		/// <returns>combined string</returns>
		public static string CombineDirs(string[] dirs)
		{
			if (dirs == null || dirs.Length < 1)
				return null;

			StringBuilder res = new StringBuilder();
			string sep = Path.DirectorySeparatorChar.ToString();
			string ds = null;

			foreach (string dir in dirs) {

				if (dir != null) {
					// Backslashes become '/', but each part is prefixed with
					// Path.DirectorySeparatorChar; on Android both are '/'. Example: "root/myapp/"
					// and "/data/blabla.txt" give "/root/myapp/data/blabla.txt".
					ds = dir.Replace(CWKLNG.NOWKT("\\"), CWKLNG.NOWKT("/"));
					ds = ds.TrimStart(new char[] { '/', ' ' });
					ds = ds.TrimEnd(new char[] { '/', ' ' });

					if (!string.IsNullOrEmpty(ds.ToString())) {
						res.Append(sep);
						res.Append(ds);
					}
				}
			}

			// Collapses repeated slashes left inside a part, such as "a//b" becoming "a/b".
			while (res.ToString().Contains(CWKLNG.NOWKT("//"))) {
				res = res.Replace(CWKLNG.NOWKT("//"), CWKLNG.NOWKT("/"));
			}

			return res.ToString();
		}
	}
}
