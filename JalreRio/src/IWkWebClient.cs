/*
 * HTTP client contract: downloads to a file (with a completion handler, or returning an int) or to
 * a byte array, and GET and file-upload calls over http, https and https with a client
 * certificate, proxy and credentials. Response text comes back through a caller-supplied
 * StringBuilder while the method returns an int. InitRemotingCerts and the settable PKCStype
 * concern certificate setup.
 */
using System;
using System.Text;

namespace JalreRio {
	public interface IWkWebClient {
		string PKCStype {
			get;
			set;
		}

		void Download( WkUrl url, string targetfile, EventHandler downloadCompleted );
		int Download( WkUrl url, string targetfile );
		byte [] Download( WkUrl url );

		int SendGetHttp( string strUrl, byte [] bUploadData, StringBuilder downloadData );
		int SendGetHttps( string strUrl, byte [] bUploadData, StringBuilder downloadData, string strHost );
		int UploadFileHttp( string strUrl, string fileName, byte [] bUploadData, StringBuilder downloadData, string strHost );
		int UploadFileHttps( string strUrl, string fileName, byte [] bUploadData, StringBuilder downloadData, string strHost );

		int SendGetHttpsClientCert( string strUrl, string strProxy, string userName, string passWord, byte [] bUploadData, StringBuilder downloadData );
		int DownloadHttpsClientCert( string strUrl, string strProxy, string userName, string passWord, StringBuilder downloadData );
		/// <summary>
		/// Same arguments as the overload above minus the StringBuilder, returning the body as a
		/// byte array instead.
		/// </summary>
		byte [] DownloadHttpsClientCert( string strUrl, string strProxy, string userName, string passWord );
		int UploadFileHttpsClientCert( string strUrl, string fileName, string strProxy, string userName, string passWord, byte [] bUploadData, StringBuilder downloadData );

		int InitRemotingCerts( string alias, string PKCStype );
	}
}
