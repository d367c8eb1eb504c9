using System.Collections;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>
	/// Keeps the last listing of each directory, by absolute path, as the connection lists them.
	/// </summary>
	internal class FTPDirectoryCache
	{
		private readonly Hashtable listings = Hashtable.Synchronized(new Hashtable());

		internal FTPDirectoryCache(FTPConnection connection)
		{
			connection.DirectoryListed += delegate(object sender, FTPDirectoryListEventArgs e)
			{
				if (e.Directory.IndexOf('*') < 0 && e.Directory.IndexOf('?') < 0)
					listings[e.Directory] = e.Files;
			};
		}

		internal FTPFile[] this[string directory]
		{
			get { return (FTPFile[])listings[directory]; }
		}

		internal void ClearDirectoryCache()
		{
			listings.Clear();
		}

		internal void ClearDirectoryCache(string directory)
		{
			listings.Remove(directory);
		}
	}
}
