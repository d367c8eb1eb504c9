/*
 * Checks that the FTP library's licence check rejects the app before any network work. FtpConnect
 * is pointed at a local listener that never accepts, and a licence exception with the expired code
 * must be the inner exception of whatever it throws. A second test calls the licence check
 * directly with no owner and no key.
 */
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
        // the update check connects over FTP; the library's licence refuses the app's key as
        // expired (the reader verifies none) before any connection is made
        [Fact]
        public void FtpConnectIsRefusedByTheLicenceWithoutConnecting()
        {
            // Port 0 lets the system pick a free port. Pending stays false only if no client ever
            // tried to connect.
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

                Assert.Equal(NORREMEXLicenseInfo.EXPIRED, Assert.IsType<NORREMEXLicenseException>(e.InnerException).Info);
                Assert.False(server.Pending());
            }
            finally
            {
                server.Stop();
            }
        }

        // no owner or key is refused as invalid
        [Fact]
        public void LicenceWithoutKeyIsRefusedAsInvalid()
        {
            LicenseProperties licence = new LicenseProperties(null, null);

            NORREMEXLicenseException e = Assert.Throws<NORREMEXLicenseException>(() =>
                licence.CheckLicense("ExFTPConnection", new EdtProduct[] { EdtProduct.ZalvoTro, EdtProduct.ZalvoTroExpress, EdtProduct.ZalvoTroCompact }));

            Assert.Equal(NORREMEXLicenseInfo.INVALID_INFO, e.Info);
        }
    }
}
