using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Valralix.Mobile.Utils;
using Valralix.Remoting;
using Xunit;

namespace LibsTests
{
    public class RemotingTests
    {
        private const string Envelope =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>{0}</s:Body></s:Envelope>";

        // a SOAP service on 127.0.0.1 that answers each request with what answer() makes of it
        private static string Serve(Func<string, string, string> answer, out HttpListener listener)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/soap/";
            HttpListener server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            listener = server;
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = server.GetContext(); }
                    catch (Exception) { return; }
                    string request;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        request = reader.ReadToEnd();
                    string reply = answer(context.Request.Headers["SOAPAction"], request);
                    context.Response.StatusCode = reply.Contains("Fault>") ? 500 : 200;
                    byte[] body = Encoding.UTF8.GetBytes(reply);
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return url;
        }

        // the app asks the server for its update settings: the request names the function, the
        // SOAP answer carries the settings as XML text
        [Fact]
        public void UpdateParamsAreReadFromTheSoapAnswer()
        {
            string settings = "<Root><AutoUpdate><Version>2.1.7</Version><UpdateMode>0</UpdateMode><FtpUrl>ftp://127.0.0.1/update</FtpUrl>"
                + "<FtpUser>driver</FtpUser><FtpPassword>secret</FtpPassword><DetectChanges>1</DetectChanges><NoUpdate>1</NoUpdate></AutoUpdate></Root>";
            string action = null, sent = null;
            HttpListener server;
            string url = Serve((soapAction, request) =>
            {
                action = soapAction;
                sent = request;
                return string.Format(Envelope, "<CallFunctionWithStringInOutResponse xmlns=\"http://tempuri.org/\"><CallFunctionWithStringInOutResult>"
                    + SecurityElement.Escape(settings) + "</CallFunctionWithStringInOutResult></CallFunctionWithStringInOutResponse>");
            }, out server);
            try
            {
                IWkRemoteObject aObj = CWkRemoting.NewObject(url);

                CWkAppUpdateParams aParams = CWkRemoting.GetUpdateParams(aObj, "Apps/Truck");

                Assert.Equal("http://tempuri.org/IWkObjectContract/CallFunctionWithStringInOut", action);
                CWkXml aSent = new CWkXml(sent).GetSubTag("CallFunctionWithStringInOut", true);
                int nFuncId;
                aSent.GetSubTag("nFuncId", out nFuncId, true);
                Assert.Equal(65532, nFuncId);
                string sParam;
                aSent.GetSubTag("sParam", out sParam, true);
                Assert.Contains("Apps/Truck", sParam);

                Assert.Equal("2.1.7", aParams.m_sVersion);
                Assert.Equal(CWkAppUpdateParams.EUpdateMode.eAndroidFtp, aParams.m_eUpdateMode);
                Assert.Equal(CWkAppUpdateParams.EDetectChanges.eFilesInfo, aParams.m_eDetectChanges);
                Assert.Equal("ftp://127.0.0.1/update", aParams.m_sFtpUrl);
                Assert.Equal("driver", aParams.m_sFtpUser);
                Assert.True(aParams.m_bNoUpdate);
            }
            finally
            {
                server.Stop();
            }
        }

        // a SOAP fault from the server becomes the remote exception its code names
        [Theory]
        [InlineData("s:CWkException", "#CWkErr.Code:-15001#logon refused", typeof(CWkRemoteInvalidLogonCredsException))]
        [InlineData("s:Client", "Some other failure", typeof(CWkRemoteServerException))]
        public void SoapFaultBecomesItsRemoteException(string faultCode, string faultString, Type expected)
        {
            string fault = string.Format(Envelope, "<s:Fault><faultcode>" + faultCode + "</faultcode><faultstring>"
                + SecurityElement.Escape(faultString) + "</faultstring></s:Fault>");

            Exception e = Record.Exception(() => new CWkSoapResponse(fault));

            Assert.IsType(expected, e);
        }
    }
}
