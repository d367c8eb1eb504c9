// Stand-in for the office server (see Program.cs): the warehouse SOAP service /ValralixMDEServer
// that 010's CLagFunkSession reaches through 007's remote object. The calls it makes:
// RegisterClient (answered with the registration data, so the app keeps its own client id),
// Create (a logon or the return to a session; answered with a new session id), Delete, and
// CallFunctionWithStringInOut (nFuncId = the RemFunc number, sParam = the input XML), answered
// with lagfunk/<nFuncId>.xml of the data folder (sent as the SOAP fault where the file holds an
// <s:Fault> element), or, where that file is missing, with the error reply the app builds itself
// for a failed call (MDE_Output, Status 0, ERROR/Text).
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace OfficeServer
{
    public partial class Server
    {
        private int m_SessionCount;

        private byte[] Soap(byte[] body, out int status)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new MemoryStream(body)); // the app writes a byte order mark first
            XmlElement call = null;
            foreach (XmlNode node in doc.DocumentElement["Body", "http://schemas.xmlsoap.org/soap/envelope/"].ChildNodes)
            {
                call = node as XmlElement;
                if (call != null)
                    break;
            }
            string function = call.LocalName;
            string result;
            status = 200;
            switch (function)
            {
                case "RegisterClient":
                    result = Arg(call, "sRegistrationData");
                    break;
                case "Create":
                    result = "OfficeServer" + System.Threading.Interlocked.Increment(ref m_SessionCount);
                    break;
                case "Delete":
                    result = null;
                    break;
                case "CallFunctionWithStringInOut":
                    string funcId = Arg(call, "nFuncId");
                    string input = Arg(call, "sParam");
                    Log("SOAP", funcId + "\t" + input.Replace("\r", "").Replace("\n", ""));
                    string file = Path.Combine(DataDir, "lagfunk", funcId + ".xml");
                    result = File.Exists(file) ? File.ReadAllText(file)
                        : "<MDE_Output><Status>0</Status><ERROR><Text>OfficeServer: no lagfunk/" + funcId + ".xml</Text></ERROR></MDE_Output>";
                    if (result.StartsWith("<s:Fault>"))
                    {
                        status = 500;
                        return Envelope(result);
                    }
                    break;
                default:
                    status = 500;
                    return Envelope("<s:Fault><faultcode>s:Client</faultcode><faultstring>OfficeServer: "
                        + function + " is not served</faultstring></s:Fault>");
            }
            return Envelope("<" + function + "Response xmlns=\"http://tempuri.org/\">"
                + (result == null ? "" : "<" + function + "Result>" + SecurityElement.Escape(result) + "</" + function + "Result>")
                + "</" + function + "Response>");
        }

        private static string Arg(XmlElement call, string name)
        {
            XmlElement arg = call[name, "http://tempuri.org/"];
            return arg == null ? "" : arg.InnerText;
        }

        private static byte[] Envelope(string body)
        {
            return Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>"
                + body + "</s:Body></s:Envelope>");
        }
    }
}
