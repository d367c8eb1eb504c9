using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using BusinessLogik;
using Xunit;

namespace Tests.OfficeServer
{
    /// <summary>The office server stand-in, reached with a record block as PrabordService builds it.</summary>
    public class RecordExchangeTests
    {
        [Fact]
        public void RecordFromTheAppIsLoggedAndAccepted()
        {
            NavigationTests.NavTestEnvironment.Ensure();
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string dir = Path.Combine(Path.GetTempPath(), "officeserver-" + Guid.NewGuid().ToString("N"));
            string oldBcid = CBcSetup.Instance.m_strBCID;
            CBcSetup.Instance.m_strBCID = "DEV1";
            try
            {
                using (global::OfficeServer.Server server = new global::OfficeServer.Server(port, dir))
                using (HttpClient http = new HttpClient())
                {
                    server.Start();
                    byte[] block = PrabordService.BuildDataRecordToSend(new StringBuilder("300\tA8"), 7);
                    byte[] answer = http.PostAsync("http://127.0.0.1:" + port + "/webconn/PrabordConnect.aspx?dummy=1",
                        new ByteArrayContent(block)).Result.Content.ReadAsByteArrayAsync().Result;

                    // status 'V' (accepted, server version 'A'), the block's id echoed, then 0: nothing to receive
                    Assert.Equal("\x02VA7\0", Encoding.Latin1.GetString(answer));
                    Assert.EndsWith("\tDEV1\t300\tA8\n", File.ReadAllText(Path.Combine(dir, "records.log")));
                }
            }
            finally
            {
                CBcSetup.Instance.m_strBCID = oldBcid;
            }
        }
    }
}
