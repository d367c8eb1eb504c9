/*
 * Serves streams from the app assembly's embedded resources, using the configured URL as a name
 * prefix and the first argument as the file name. Connect always reports a result built from 0.
 */
using System;
using System.IO;
using WkRemotingInterface;

namespace Valralix.RemotingAdapter
{
    public class RemoteServiceHandlerResources : AbstractRemotingHandler
    {
        private string m_strUrl;

        public static RemoteServiceHandlerResources Create()
        {
            return new RemoteServiceHandlerResources();
        }

        public override void SetURL(string url)
        {
            m_strUrl = url;
        }
        public override Stream GetStream(params string[] par)
        {
            string strFilename = string.Empty;
            // With no arguments the name is the prefix alone. For example, prefix "A." with
            // argument "b.txt" gives "A.b.txt".
            if (par != null && par.Length > 0)
            {
                strFilename = par[0];
            }

            try
            {
                return typeof(PriveVel.App).Assembly.GetManifestResourceStream(m_strUrl + strFilename);
            }
            catch (Exception)
            {
                return Stream.Null;
            }
        }

        public override WkRemotingResult Connect(params string[] par)
        {
            return new WkRemotingResult(0);
        }
    }
}
