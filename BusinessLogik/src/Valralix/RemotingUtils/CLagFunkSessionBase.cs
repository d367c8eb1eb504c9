/*
 * Provides static settings and helpers for a session with the LagfunkServer. Port, server name and
 * BC_ID are read from INI sections on every access. Login prefix, name, password, instance id and
 * the lock flag live in static fields that every derived class shares. The helpers find the
 * machine's IPv4 address, escape text for XML, and wrap an exception message in an MDE_Output
 * error document with Status 0.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Xml;

namespace Valralix.RemotingUtils
{
    public class CLagFunkSessionBase
    {
        /// <summary>
        /// The field is static and protected, and only a getter is public, so only this class and
        /// derived classes can change the lock state; all of them share the one value.
        /// </summary>
        protected static bool m_bIsLocked = false;

        public static bool IsLocked
        {
            get { return m_bIsLocked; }
        }

        public static string PrinterLocation = string.Empty;

        protected static bool isReloginActivated = false;

        protected static string s_sLoginName = "";
        /// <summary>
        /// This starts as the MDE prefix, so IsBC stays false until SetLoginPrefix replaces it with
        /// the BC prefix.
        /// </summary>
        protected static string s_sLoginPrefix = CWKLNG.NOWKT("MDE:");
        protected static string s_sLoginPassword = "";
        protected static string s_sObjInstanceId = "";

        /// <summary>
        /// The constructor is protected, so only derived classes can create instances.
        /// </summary>
        protected CLagFunkSessionBase()
        {
        }
        public static string Port
        {
            get
            {
                // The value is not cached, so a changed INI value is used on the next read; 12000
                // is passed as the default argument.
                return BusinessLogik.WkSessionData.Instance.INI_Kommunikation.GetString(
                    CWKLNG.NOWKT("LagfunkServer"),
                    CWKLNG.NOWKT("serverport"),
                    "12000");
            }
        }
        public static string IpNumber
        {
            get
            {
                return BusinessLogik.WkSessionData.Instance.INI_Kommunikation.GetString(
                    CWKLNG.NOWKT("LagfunkServer"),
                    CWKLNG.NOWKT("servername"),
                    CWKLNG.NOWKT("http://10.198.30.65"));
            }
        }
        public static string MdeNumber
        {
            get
            {
                return BusinessLogik.WkSessionData.Instance.INI_Prausr.GetString(
                    CWKLNG.NOWKT("Allgemein"),
                    CWKLNG.NOWKT("BC_ID"),
                    "");
            }
        }

        public static bool IsBC
        {
            get 
            {
                return s_sLoginPrefix == CWKLNG.NOWKT("BC:");
            }
        }

        public static void SetLoginPrefix(string loginPrefix)
        {
            CLagFunkSessionBase.s_sLoginPrefix = loginPrefix;
        }

        public static System.Net.IPAddress GetMyIPAddress()
        {
            try
            {
                IPHostEntry host;
                host = Dns.GetHostEntry(Dns.GetHostName());
                // The first IPv4 entry in the host's address list is returned and IPv6 entries are
                // skipped; if there is no IPv4 entry, or the lookup throws a SocketException, the
                // loopback address is returned.
                foreach (IPAddress ip in host.AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return ip;
                    }
                }
            }
            catch (SocketException)
            {
            }
            return IPAddress.Loopback;
        }

        public static string GetEncodedXML(string inputString)
        {
            // The ampersand must be replaced first, or the ampersands added by later replacements
            // would be escaped again: "<" would become "&amp;lt;" instead of "&lt;". Null input
            // throws, because Replace is called on it.
            return
               inputString.Replace(CWKLNG.NOWKT("&"),CWKLNG.NOWKT("&amp;"))
               .Replace(CWKLNG.NOWKT("<"),CWKLNG.NOWKT("&lt;"))
               .Replace(CWKLNG.NOWKT(">"),CWKLNG.NOWKT("&gt;"))
               .Replace(CWKLNG.NOWKT("\""),CWKLNG.NOWKT("&quot;"))
               .Replace(CWKLNG.NOWKT("'"),CWKLNG.NOWKT("&apos;"));

        }

        public static string CreateXmlWkErrOutput(System.Exception ex)
        {
            try
            {
                // The message goes in unescaped, so this string is well-formed only when the
                // message holds no markup characters that break the XML.
                string strCreated =
                    CWKLNG.NOWKT("<MDE_Output><Status>0</Status><ERROR><Text>")
                    + ex.Message
                    + CWKLNG.NOWKT("</Text></ERROR></MDE_Output>")
                    ;


                // Reading to the end only checks that the XML is well-formed; an XmlException
                // jumps to the catch block, which rebuilds the same structure with escaping.
                using (StringReader se = new StringReader(strCreated))
                {
                    using (XmlReader rdr = XmlReader.Create(se))
                    {
                        while (rdr.Read())
                        {
                        }
                    }
                }
                return strCreated;
            }
            catch
            {
                XmlDocument doc = new XmlDocument();
                
                //root
                XmlElement root  = doc.CreateElement(CWKLNG.NOWKT("MDE_Output"));
                doc
                    .AppendChild(root);

                    XmlElement status = doc.CreateElement(CWKLNG.NOWKT("Status"));
                    status.InnerText = CWKLNG.NOWKT("0");
                    root.AppendChild(status);

                    XmlElement error = doc.CreateElement(CWKLNG.NOWKT("ERROR"));
                    root.AppendChild(error);
                    {
                        XmlElement text = doc.CreateElement(CWKLNG.NOWKT("Text"));
                        // InnerText escapes the message, so "a < b" becomes <Text>a &lt; b</Text>
                        // in the output.
                        text.InnerText = ex.Message;
                        error.AppendChild(text);
                    }
                return doc.OuterXml;
            }


        }


    }
}
