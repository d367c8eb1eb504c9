/*
 * Holds a service URL and login fields for derived handlers. SetURL parses the text into a
 * System.Uri, which throws on a malformed URL. The other methods do nothing here, and GetStream
 * returns null.
 */
using System.Net.Sockets;
using System.IO;


namespace Valralix.RemotingUtils
{
    public class RemoteServiceHandlerLagfunkBase
    {
        protected System.Uri m_Url;
        protected string m_name;
        protected string m_pwd;
        protected string m_loginPrefix;

        public void SetURL(string url)
        {
            m_Url = new System.Uri(url);
        }

        public void SetCertparams(string alias, string PKCStype)
        {
        }

        public void Init()
        {
        }


        public Stream GetStream(params string[] par)
        {
            return null;
        }

    }
}
