/*
 * Plain settings holder for an application update: a version string, an update mode, a
 * change-detection mode, FTP connection values and a flag that switches updating off.
 */
namespace Valralix.Mobile.Utils
{
	/// <summary>
	/// Параметры обновления
	/// </summary>
	public class CWkAppUpdateParams
	{

		/// <summary>
		/// Defaults are empty strings, update mode eLagFunk, timestamp change detection and
		/// updating left on.
		/// </summary>
		public CWkAppUpdateParams()
		{
			m_sVersion = "";
			m_eUpdateMode = EUpdateMode.eLagFunk;
			m_eDetectChanges = EDetectChanges.eTimeStamp;
			m_sFtpUrl = "";
			m_sFtpUser = "";
			m_sFtpPswd = "";
			m_bNoUpdate = false;
		}

		public string m_sVersion;
		public EUpdateMode m_eUpdateMode;
		public EDetectChanges m_eDetectChanges;

		public enum EUpdateMode
		{
			eAndroidFtp,
			eLagFunk
		}

		public enum EDetectChanges
		{
			eTimeStamp,
			eFilesInfo
		}

		// FTP
		public string m_sFtpUrl = "";
		public string m_sFtpUser = "";
		public string m_sFtpPswd = "";

		public bool m_bNoUpdate;
	}
}
