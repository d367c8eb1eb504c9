using System;

namespace Valralix.Mobile.Utils
{
	/// <summary>
	/// Base mobile loader class (this interface allows to obtain various versions on the server)
	/// </summary>
	public abstract class CAlleTecLoader
	{

		public abstract IWkVersionProvider VersionProvider { get; }
		public abstract string ReferencePath { get; }
		public abstract string DownloadDir { get; }
		public abstract string Version { get; }
		public abstract CWkFtpParams FtpParams { get; }

		protected abstract void Install();

		/// <summary>
		/// Returns false when CheckVersion reports the current version is up to date; otherwise
		/// downloads, installs and returns true.
		/// </summary>
		public bool Actualize()
		{
			if (VersionProvider.CheckVersion(this))
			{
				return false;
			}

			// Install runs only after the download returns, so it must find the files already in
			// place.
			VersionProvider.DownloadNewVersion(this);
			Install();

			return true;
		}

	}
}
