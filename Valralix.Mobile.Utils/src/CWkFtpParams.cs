/*
 * Holds FTP transfer settings (URL, credentials, binary flag and two timeouts), either as fixed
 * defaults or read from one section of an INI file.
 */
using System;

namespace Valralix.Mobile.Utils
{
	/// <summary>
	/// Класс описывает параметры FTP
	/// </summary>
	public class CWkFtpParams
	{

		public string m_sDownloadURL;
		public string m_sUserName;
		public string m_sPassword;
		public bool m_bTransferAsBinary;
		public TimeSpan m_dtTimeout;
		public TimeSpan m_dtConnectTimeout;

		public CWkFtpParams()
		{
			m_sDownloadURL = "";
			m_sUserName = "";
			m_sPassword = "";
			m_bTransferAsBinary = false;
			m_dtTimeout = new TimeSpan(0, 0, 30);
			m_dtConnectTimeout = new TimeSpan(0, 0, 5);
		}

		public CWkFtpParams(CWkIniFile aIni, string sSection)
		{
			Initialize(aIni, sSection);
		}

		/// <summary>
		/// User name and password are not read here, so they keep their prior values, which are
		/// null after the INI constructor.
		/// </summary>
		public void Initialize(CWkIniFile aIni, string sSection)
		{
			m_sDownloadURL = aIni.GetValue(sSection, "URL", "");
			// Binary transfer is on only when the value is exactly "1".
			m_bTransferAsBinary = aIni.GetValue(sSection, "TransferAsBinary", "0") == "1";
			// The INI timeouts are in milliseconds and fill the milliseconds slot, so 30000 gives
			// 30 seconds.
			m_dtTimeout = new TimeSpan(0, 0, 0, 0, aIni.GetValue(sSection, "Timeout", 30000));
			m_dtConnectTimeout = new TimeSpan(0, 0, 0, 0, aIni.GetValue(sSection, "ConnectTimeout", 5000));
		}

	}
}
