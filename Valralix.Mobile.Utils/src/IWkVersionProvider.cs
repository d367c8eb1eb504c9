using System;

namespace Valralix.Mobile.Utils
{
	/// <summary>
	/// Интфейс преоставляет информацию о версиях
	/// </summary>
	public interface IWkVersionProvider
	{

		/// <summary>
		/// A true result means no update is needed; Actualize then skips download and install.
		/// </summary>
		Boolean CheckVersion( CAlleTecLoader aLoader );

		void DownloadNewVersion( CAlleTecLoader aLoader );

	}

}
