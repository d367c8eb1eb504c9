/*
 * Defines what a connection needs from the client of its protocol: connection settings, the
 * transfer and listing calls, directory and file management, and resume and cancel.
 * IExFileTransferClient adds proxy settings, a rate limit, CRC lookups and unlocking for the
 * extended connection.
 */
using System;
using System.IO;
using System.Text;

namespace EnterpriseDT.Net.Ftp
{
	/// <summary>
	/// What a connection asks of the client of its protocol (FTP or HTTP).
	/// </summary>
	public interface IFileTransferClient
	{
		string RemoteHost { get; set; }
		int ControlPort { get; set; }
		int Timeout { get; set; }
		FTPTransferType TransferType { get; set; }
		int TransferBufferSize { get; set; }
		long TransferNotifyInterval { get; set; }
		bool TransferNotifyListings { get; set; }
		bool DeleteOnFailure { get; set; }
		bool CloseStreamsAfterTransfer { get; set; }
		Encoding DataEncoding { get; set; }
		bool IsConnected { get; }

		void Connect();
		void Quit();
		void QuitImmediately();
		void Get(string localPath, string remoteFile);
		void Get(Stream destStream, string remoteFile);
		byte[] Get(string remoteFile);
		void Put(string localPath, string remoteFile, bool append);
		long Put(Stream srcStream, string remoteFile, bool append);
		void Put(byte[] bytes, string remoteFile, bool append);
		string[] Dir(string dirname, bool full);
		/// <summary>
		/// ClientRecursiveOperations builds its recursive listings on this call. It passes each
		/// returned directory's Path back in as the next directory to list, so Path must be usable
		/// that way.
		/// </summary>
		FTPFile[] DirDetails(string dirname);
		void ChDir(string dir);
		void CdUp();
		string Pwd();
		void MkDir(string dir);
		void RmDir(string dir);
		void Delete(string remoteFile);
		void Rename(string from, string to);
		long Size(string remoteFile);
		DateTime ModTime(string remoteFile);
		bool Exists(string remoteFile);
		void Resume();
		void CancelTransfer();
	}

	/// <summary>
	/// The client members the extended connection uses besides those of IFileTransferClient.
	/// </summary>
	public interface IExFileTransferClient : IFileTransferClient
	{
		EnterpriseDT.Net.Proxy.ProxySettings ProxySettings { get; set; }
		EnterpriseDT.Util.Socks.SocksContext SocksContext { get; set; }
		int MaxTransferRate { get; set; }
		uint GetRemoteCRC(string remoteFile);
		uint GetLocalCRC(string localPath);
		void Unlock(string owner, string key);
	}
}
