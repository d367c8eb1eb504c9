using System;
using System.IO;
using Valralix.Mobile.Utils;
using EnterpriseDT.Net.Ftp;
using System.Collections.Generic;
using EnterpriseDT.Util.Debug;

namespace Valralix.Mobile.Utils
{
	//--------------------------------------------------------------------------
	/// <summary>Die Klasse für den Ftp-Konekt.</summary>
	/// <remarks>Die Klasse kapselt das Protokoll Ftp. Wird benötigt für das herunterladen der Update-Dateien vom Ftp-Server.</remarks>
	internal class CWkFtp : ExFTPConnection, IWkFtp
	{
		//--------------------------------------------------------------------------
		/// <summary>Die Summe von der Dateigröße, die heruntergelade werden.</summary>
		private ulong m_nFullSize;
		//--------------------------------------------------------------------------
		/// <summary>Die Summe von der Dateigröße, die heruntergelade wird, bereits gesetzt.</summary>
		private ulong m_nDownloadedSize;
		//--------------------------------------------------------------------------
		private FnOnDownloadProgress m_fnOnDownloadProgress;
		//--------------------------------------------------------------------------
		private FnOnFileDownloading m_fnOnFileDownloading;
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion zeigt der Fortschritt der Aktionen außerhalb der Datei-Downloading-Funktionen an.</summary>
		/// <param name="sMessage">Die Nachricht.</param>
		private void ShowProgress(string sMessage)
		{
			CWkLog.Info(sMessage);
			if(m_fnOnDownloadProgress != null)
				m_fnOnDownloadProgress(sMessage, m_nFullSize > 0 ? (int)((m_nDownloadedSize * 100) / m_nFullSize) : 0);
		}
		//--------------------------------------------------------------------------
		private void ftpNotify_Connecting(object sender, FTPConnectionEventArgs e)
			{ ShowProgress("Die Verbindung mit dem Ftp-Server herstellen..."); }
		//--------------------------------------------------------------------------
		private void ftpNotify_LoggingIn(object sender, FTPLogInEventArgs e)
			{ ShowProgress("Anmeldung zum Ftp-Server gestarted..."); }
		//--------------------------------------------------------------------------
		private void ftpNotify_LoggedIn(object sender, FTPLogInEventArgs e)
		{
			if(e.HasLoggedIn) ShowProgress("Anmeldung zum Ftp-Server abgeschlossen...");
			if(!e.HasLoggedIn) ShowProgress("Anmeldung zum Ftp-Server ist fehlgeschlagen...");
		}
		//--------------------------------------------------------------------------
		private void ftpNotify_Connected(object sender, FTPConnectionEventArgs e)
		{
			if(e.IsConnected) ShowProgress("Die Verbindung mit dem Ftp-Server ist abgeschlossen.");
			else ShowProgress("Die Verbindung mit dem Ftp-Server ist fehlgeschlagen.");
		}
		//--------------------------------------------------------------------------
		private Dictionary<string, ulong> m_mapFiles = new Dictionary<string, ulong>();
		//--------------------------------------------------------------------------
		/// <summary>The path on the Ftp server, as the server spells it, of each file FindFiles listed, by its (lowercased) FilePath.</summary>
		private Dictionary<string, string> m_mapRemotePaths = new Dictionary<string, string>();
		//--------------------------------------------------------------------------
		private void ftpNotify_BytesTransferred(object sender, BytesTransferredEventArgs e)
		{
			//Fortschritt berechnen und anzeigen
			ulong nOldByteCount;
			if(!m_mapFiles.TryGetValue(e.RemotePath, out nOldByteCount))
			{
				//Füge der Datei in die Tabelle ein und merke den Index der Datei
				m_mapFiles.Add(e.RemotePath, 0); nOldByteCount = 0;
			}
			m_nDownloadedSize += (ulong)e.ByteCount - nOldByteCount;
			m_mapFiles[e.RemotePath] = (ulong)e.ByteCount;
			//Und schon zur anzeigen
            if(m_fnOnFileDownloading != null)
				m_fnOnFileDownloading(e.RemotePath, m_nFullSize, m_nDownloadedSize);
			else ShowProgress(string.Format("Die Datei '{0}' wird heruntergeladen [{1}KB]...", e.RemotePath, e.ByteCount / 1024L));
		}
		//--------------------------------------------------------------------------
		private void ftpNotify_Downloading(object sender, FTPFileTransferEventArgs e)
			{ ShowProgress(string.Format("Die Datei {0} wird vom Ftp-Server heruntergeladen...", e.LocalFile)); }
		//--------------------------------------------------------------------------
		private void ftpNotify_Downloaded(object sender, FTPFileTransferEventArgs e)
		{ ShowProgress(string.Format("Die Datei {0} wurde vom Ftp-Server heruntergeladen.", e.LocalFile)); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion liefert das Path der Datei auf dem Ftp-Server zurück, bezogen auf das Download-Directory.</summary>
		public string LocalPath {get; private set;}
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion loggt die ftp-Aktion weg.</summary>
		/// <param name="sender">Der Sender.</param>
		/// <param name="e">Die Log-Event-Paramenter.</param>
		private static void ftpLogMessage(object sender, LogMessageEventArgs e)
		{
			try
			{
				LogLevel aLogLevel = e.LogLevel.GetLevel();
				CWkLog.ELevel eLevel = (aLogLevel == LogLevel.Off || aLogLevel == LogLevel.Fatal) ?
					CWkLog.ELevel.Error : (aLogLevel == LogLevel.Error || aLogLevel == LogLevel.Warning) ?
					CWkLog.ELevel.Warning : CWkLog.ELevel.Info;
				if(CWkLog.IsEnabledFor(eLevel))
				{
					//Bilden die Nachricht
					string sMessage = !String.IsNullOrEmpty(e.Text) ?
						(e.Arguments != null ? string.Format(e.Text, e.Arguments) : e.Text) : "";
					string sOutput = string.Format("[FTP.{0}]: {1}", e.LoggerName, sMessage);
					CWkLog.Log(eLevel, sOutput);
				}
			}
			catch (Exception e1) { CWkLog.Assert("Fehler in ftpLogMessage Funktion", e1); }
		}
		//--------------------------------------------------------------------------
		static CWkFtp()
		{
			EnterpriseDT.Net.Ftp.FTPConnection.LogLevel = LogLevel.All;
			Logger.LogMessageReceived += new LogMessageHandler(ftpLogMessage);
		}
		//--------------------------------------------------------------------------
		/// <summary>Kunstruktor.</summary>
		/// <param name="aParams">Die Parameter für der Kunstruktor.</param>
		public CWkFtp(CWkFtpParams aParams)
		{
			LicenseOwner = "YOUR_LICENSE_OWNER";
			LicenseKey = "YOUR_LICENSE_KEY";
			TransferNotifyInterval = 50000L;
			Uri aURL = new Uri(aParams.m_sDownloadURL.Replace("\\", "/"));
			LocalPath = aURL.LocalPath;
			ServerAddress = aURL.Host;
			ServerPort = aURL.Port;
			UserName = aParams.m_sUserName;
			Password = aParams.m_sPassword;
			TransferType = aParams.m_bTransferAsBinary ? FTPTransferType.BINARY : FTPTransferType.ASCII;
			Timeout = (int)aParams.m_dtTimeout.TotalMilliseconds;
			Connecting += new FTPConnectionEventHandler(ftpNotify_Connecting);
			LoggingIn += new FTPLogInEventHandler(ftpNotify_LoggingIn);
			LoggedIn += new FTPLogInEventHandler(ftpNotify_LoggedIn);
			Connected += new FTPConnectionEventHandler(ftpNotify_Connected);
			//Wir wollen den Fortschritt sehen
			BytesTransferred += new BytesTransferredHandler(ftpNotify_BytesTransferred);
			Downloading += new FTPFileTransferEventHandler(ftpNotify_Downloading);
			Downloaded += new FTPFileTransferEventHandler(ftpNotify_Downloaded);
		}
		//--------------------------------------------------------------------------
		IEnumerable<CWkFileVersionInfo> IWkFtp.FindFiles(string sPattern, bool bIncludeSubdirs)
			{ return FindFiles(sPattern, bIncludeSubdirs); }
		//--------------------------------------------------------------------------
		/// <summary>Die Funktion listet alle Files nach dem Pattern auf.</summary>
		/// <param name="sPattern">Das Muster.</param>
		/// <param name="bIncludeSubdirs">Den Subfolder berücksichtigen?
		/// <br><b>TRUE</b> - Ja.</br>
		/// <br><b>FALSE</b> - Nein.</br></param>
		/// <returns></returns>
		public IEnumerable<CWkFileVersionInfo> FindFiles(string sPattern, bool bIncludeSubdirs)
		{
			string sRootDir = LocalPath; sPattern = sPattern.Replace('\\', '/');
			int nPos = sPattern.LastIndexOf('/');
			if(nPos > 0)
			{
				sRootDir = Path.Combine(LocalPath, sPattern.Substring(0, nPos));
				sRootDir = sRootDir.Replace('\\', '/');
				sPattern = sPattern.Length - 1 == nPos ? "" : sPattern.Substring(nPos + 1);
			}
			List<CWkFileVersionInfo> aListFiles = new List<CWkFileVersionInfo>();
			//Da die Files können in den Subdirs zu finden sein, benötigen wir einen Queue für alle möglichen DIrectories
			Queue<string> aQueue = new Queue<string>(); aQueue.Enqueue(sRootDir);
			while(aQueue.Count > 0)
			{
				//Aus der Queue holen wir das nächstes Directory heraus
				string sRemoteDir = aQueue.Dequeue();
				try
				{
					//Lesen alle Unterdirectories und die Dateien aus dem Directory
					foreach(FTPFile aFTPFile in GetFileInfos(sRemoteDir, sPattern, bIncludeSubdirs))
					{
						//Überschreiten wir alle Directories
						if(aFTPFile.Dir)
						{
							//Fügen wir den Subdirectory der Queue hinzu
							aQueue.Enqueue(aFTPFile.Path);
							continue;
						}
						//Verschreiben wir die Dateien in die Ergebnisliste
						CWkFileVersionInfo aFileInfo = new CWkFileVersionInfo();
						//Bilden wir den Relativpath
						aFileInfo.FilePath = aFTPFile.Path;
						if(LocalPath != "" && aFileInfo.FilePath.StartsWith(LocalPath.ToLower()))
							aFileInfo.FilePath = aFileInfo.FilePath.Substring(LocalPath.Length).TrimStart('/');
						//Wenn wir nur einer Dateien suchen, dann gibt der Ftp-Driver den gesamten Path zurück
						if(sPattern != "")
						{
							string sRelativePath = sPattern + "/" + Path.GetFileName(aFileInfo.FilePath);
							if(aFileInfo.FilePath.EndsWith(sRelativePath))
							aFileInfo.FilePath = aFileInfo.FilePath.Substring(0, aFileInfo.FilePath.Length - sRelativePath.Length)
								+ Path.GetFileName(aFileInfo.FilePath);
						}
						m_mapRemotePaths[aFileInfo.FilePath] = Path.Combine(sRemoteDir, aFTPFile.Name).Replace('\\', '/');
						aFileInfo.m_nSize = (ulong)aFTPFile.Size;
						aFileInfo.m_sSignature = aFTPFile.LastModified.Ticks.ToString();
						aListFiles.Add(aFileInfo);
					}
				}
				catch(FileTransferException e)
				{
					if(e.ReplyCode == 550)
						throw new FileNotFoundException(string.Format("Verzeichnis '{0}' ist nicht gefunden.",
							sRemoteDir + sPattern));
					throw;
				}
			}
			return aListFiles;
		}
		//--------------------------------------------------------------------------
		CWkFileVersionInfo IWkFtp.FindFile(string sFileName)
		{
			foreach(CWkFileVersionInfo aFileInfo in FindFiles(sFileName, false))
				return aFileInfo;
			return null;
		}
		//--------------------------------------------------------------------------
		void IWkFtp.DownloadFile(CWkFileVersionInfo aFileInfo, string sLocalPath, FnOnFileDownloading fnOnFileDownloading)
		{
			m_nFullSize = 0; m_nDownloadedSize = 0; m_mapFiles.Clear();
			m_fnOnDownloadProgress = null; m_fnOnFileDownloading = fnOnFileDownloading;
			m_nFullSize = aFileInfo.m_nSize;
			string sRemotePath;
			if(!m_mapRemotePaths.TryGetValue(aFileInfo.FilePath, out sRemotePath))
				sRemotePath = Path.Combine(LocalPath, aFileInfo.FilePath).Replace('\\', '/');
			try { DownloadFile(sLocalPath, sRemotePath); }
			catch(FileTransferException e)
			{
				if(e.ReplyCode == 550) throw new FileNotFoundException(string.Format("ftp-Datei '{0}' ist nicht gefunden.",
					Path.Combine(LocalPath, aFileInfo.FilePath)));
				throw;
			}
		}
		//--------------------------------------------------------------------------
		void IWkFtp.DownloadDir(string sDestination, FnOnDownloadProgress fnOnDownloadProgress)
		{
			m_nFullSize = 0; m_nDownloadedSize = 0; m_mapFiles.Clear();
			m_fnOnDownloadProgress = fnOnDownloadProgress;
			m_fnOnFileDownloading = null;
			foreach(FTPFile aFile in GetFileInfos())
				m_nFullSize += (ulong)aFile.Size;
			DownloadMultiple(sDestination, LocalPath, "", true);
		}
	}
}
