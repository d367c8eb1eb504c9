/*
 * Contract for an FTP client: connect, look up remote files as version-info records, and download
 * one file or a whole directory while reporting progress through the two callback delegates.
 */
using System;

namespace Valralix.Mobile.Utils
{
	public delegate void FnOnDownloadProgress(string strMessage, int nProgress);
	public delegate void FnOnFileDownloading(string sFilePath, UInt64 nSize, UInt64 nPos);

    public interface IWkFtp : IDisposable
    {

        void Connect();

        CWkFileVersionInfo FindFile(string sFileName);

        System.Collections.Generic.IEnumerable<CWkFileVersionInfo> FindFiles(string sPattern, bool bIncludeSubdirs);

        void DownloadFile(CWkFileVersionInfo aFileInfo, string sLocalPath, FnOnFileDownloading fnOnFileDownloading);

        void DownloadDir(string sDestination, FnOnDownloadProgress fnOnDownloadProgress);

    }

}
