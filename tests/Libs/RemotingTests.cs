using System;
using System.IO;
using System.Security;
using Valralix.Mobile.Utils;
using Valralix.Remoting;
using Xunit;

namespace LibsTests
{
    public class RemotingTests
    {
        /// <summary>
        /// {0} receives the body content, which string.Format fills in for each test case.
        /// </summary>
        private const string Envelope =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>{0}</s:Body></s:Envelope>";

        // the app asks the office server for its update settings: the request names the function,
        // the SOAP answer carries the settings as XML text (lagfunk/65532.xml of the office stand-in)
        [Fact]
        public void UpdateParamsAreReadFromTheSoapAnswer()
        {
            string dir = Path.Combine(Path.GetTempPath(), "remoting-" + Guid.NewGuid().ToString("N"));
            using var office = UITests.Screens.Office(dir, out int port);
            File.WriteAllText(Path.Combine(dir, "lagfunk", "65532.xml"), "<Root><AutoUpdate><Version>2.1.7</Version><UpdateMode>0</UpdateMode><FtpUrl>ftp://127.0.0.1/update</FtpUrl>"
                + "<FtpUser>driver</FtpUser><FtpPassword>secret</FtpPassword><DetectChanges>1</DetectChanges><NoUpdate>1</NoUpdate></AutoUpdate></Root>");

            CWkAppUpdateParams aParams = CWkRemoting.GetUpdateParams(CWkRemoting.NewObject("http://127.0.0.1:" + port + "/ValralixMDEServer"), "Apps/Truck");

            Assert.Contains("\tSOAP\t65532\t", File.ReadAllText(Path.Combine(dir, "records.log")));
            Assert.Contains("Apps/Truck", File.ReadAllText(Path.Combine(dir, "records.log")));
            Assert.Equal("2.1.7", aParams.m_sVersion);
            Assert.Equal(CWkAppUpdateParams.EUpdateMode.eAndroidFtp, aParams.m_eUpdateMode);
            // UpdateMode 0 and DetectChanges 1 in the served XML come back as eAndroidFtp and
            // eFilesInfo.
            Assert.Equal(CWkAppUpdateParams.EDetectChanges.eFilesInfo, aParams.m_eDetectChanges);
            Assert.Equal("ftp://127.0.0.1/update", aParams.m_sFtpUrl);
            Assert.Equal("driver", aParams.m_sFtpUser);
            Assert.True(aParams.m_bNoUpdate);
        }

        // a SOAP fault from the server becomes the remote exception its code names
        [Theory]
        [InlineData("s:CWkException", "#CWkErr.Code:-15001#logon refused", typeof(CWkRemoteInvalidLogonCredsException))]
        [InlineData("s:Client", "Some other failure", typeof(CWkRemoteServerException))]
        public void SoapFaultBecomesItsRemoteException(string faultCode, string faultString, Type expected)
        {
            // The fault string is escaped with SecurityElement.Escape so any XML-special
            // characters still give valid XML.
            string fault = string.Format(Envelope, "<s:Fault><faultcode>" + faultCode + "</faultcode><faultstring>"
                + SecurityElement.Escape(faultString) + "</faultstring></s:Fault>");

            // Record.Exception catches what the constructor throws so its exact type can be
            // compared. If nothing were thrown it would return null and IsType would fail.
            Exception e = Record.Exception(() => new CWkSoapResponse(fault));

            Assert.IsType(expected, e);
        }
    }
}
