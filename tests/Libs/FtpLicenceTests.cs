using System;
using System.Net;
using System.Net.Sockets;
using EnterpriseDT.Net.Ftp;
using EnterpriseDT.Util.License;
using Valralix.Mobile.Utils;
using Xunit;

namespace LibsTests
{
    public class FtpLicenceTests
    {
        // the update check connects over FTP; the library's licence refuses the app's key before
        // any connection is made
        [Fact]
        public void FtpConnectIsRefusedByTheLicenceWithoutConnecting()
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                CWkIniFile aIni = new CWkIniFile();
                aIni.SetValue("Update", "URL", "ftp://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/update/");
                aIni.SetValue("Update", "TransferAsBinary", "1");
                aIni.SetValue("Update", "ConnectTimeout", 0);
                CWkFtpParams aParams = new CWkFtpParams(aIni, "Update");
                aParams.m_sUserName = "driver";
                aParams.m_sPassword = "secret";

                Exception e = Assert.ThrowsAny<Exception>(() => CWkEnv.FtpConnect(aParams));

                Assert.IsType<NORREMEXLicenseException>(e.InnerException);
                Assert.False(server.Pending());
            }
            finally
            {
                server.Stop();
            }
        }

        // no owner/key is refused as invalid, any key as expired: the reader verifies none
        [Theory]
        [InlineData(null, null, NORREMEXLicenseInfo.INVALID_INFO)]
        [InlineData("YOUR_LICENSE_OWNER", "YOUR_LICENSE_KEY", NORREMEXLicenseInfo.EXPIRED)]
        [InlineData("Some Owner", "0123-4567-89AB-CDEF", NORREMEXLicenseInfo.EXPIRED)]
        public void LicenceRefusesEveryKey(string owner, string key, NORREMEXLicenseInfo reason)
        {
            LicenseProperties licence = new LicenseProperties(owner, key);

            NORREMEXLicenseException e = Assert.Throws<NORREMEXLicenseException>(() =>
                licence.CheckLicense("ExFTPConnection", new EdtProduct[] { EdtProduct.ZalvoTro, EdtProduct.ZalvoTroExpress, EdtProduct.ZalvoTroCompact }));

            Assert.Equal(reason, e.Info);
        }
    }
}
