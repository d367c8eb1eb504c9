using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using BusinessLogik;
using JalreRio;
using PriveVel.Droid.HttpUtils;
using Tests.BusinessLogik;
using Xunit;

namespace Tests.OfficeServer
{
    /// <summary>The office server stand-in, started on a free loopback port, reached by the app's own writers and readers.</summary>
    public class RecordExchangeTests : IClassFixture<PrabordDBFixture>, IDisposable
    {
        readonly int m_Port;
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "officeserver-" + Guid.NewGuid().ToString("N"));
        readonly global::OfficeServer.Server m_Server;
        readonly string m_OldBcid = CBcSetup.Instance.m_strBCID;

        public RecordExchangeTests()
        {
            CBcSetup.Instance.m_strBCID = "DEV1";
            m_Server = UITests.Screens.Office(m_Dir, out m_Port);
        }

        public void Dispose()
        {
            m_Server.Dispose();
            CBcSetup.Instance.m_strBCID = m_OldBcid;
        }

        string Url(string path) => "http://127.0.0.1:" + m_Port + path + "?dummy=" + Environment.TickCount;

        // A ping (no records) fetches the outbox; PrabordService reads the answer after the
        // block id and its 0, as its ServiceWorker does, and stores the tour.
        [Fact]
        public void TourPutInTheOutboxIsStoredInTheDatabase()
        {
            File.WriteAllText(Path.Combine(m_Dir, "outbox", "tour.txt"),
                "10\tDEV1\tT910\tSued\t\t1\t0\t\t\t20240305070000\t\t\t0\r\n20\tDEV1\tT910-1\tT910\t1\tK1\r\n");
            StringBuilder download = new StringBuilder();
            new WkAndroidWebClient().SendGetHttp(Url("/webconn/PrabordConnect.aspx"),
                PrabordService.BuildDataRecordToSend(new StringBuilder(), 0), download);

            int offset = download.ToString().IndexOf('\0', download.ToString().IndexOf('\0') + 1) + 1;
            MethodInfo read = typeof(PrabordService).GetMethod("NachrichtVerarbeiten",
                BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(StringBuilder), typeof(int) });
            Assert.Equal(0, read.Invoke(PrabordService.Instance, new object[] { download, offset }));

            Nachrichtenverarbeitung nv = PrabordDB.Instance.m_Nachrichtenverarbeitung;
            Assert.Equal("Sued", nv.GetTourBez("T910"));
            CStringArray stops = new CStringArray();
            nv.GetTourPosIDs("T910", stops, false, false, true);
            Assert.Equal(1, stops.GetSize());
            Assert.Equal("T910-1", stops.GetAt(0));
        }

        // PrabordService names a signature <device id>__<file>; the app's web client posts it as one multipart part.
        [Fact]
        public void SignatureUploadLandsInTheUploadsFolder()
        {
            byte[] signature = { 0x89, (byte)'P', (byte)'N', (byte)'G', 0, 13, 10, 255 };
            int rc = new WkAndroidWebClient().UploadFileHttp(Url("/webconn/FileUpload.aspx"), "DEV1__sig1.png", signature, new StringBuilder(), "");

            Assert.Equal(signature.Length, rc);
            Assert.Equal(signature, File.ReadAllBytes(Path.Combine(m_Dir, "uploads", "DEV1__sig1.png")));
        }

        // An error status makes the upload report a failure above -100, on which PrabordService keeps the file and retries.
        [Fact]
        public void UploadAnsweredWithAnErrorStatusFails()
        {
            int rc = new WkAndroidWebClient().UploadFileHttp(Url("/webconn/Missing.aspx"), "DEV1__sig2.png", new byte[] { 1, 2 }, new StringBuilder(), "");

            Assert.InRange(rc, -99, -1);
            Assert.False(File.Exists(Path.Combine(m_Dir, "uploads", "DEV1__sig2.png")));
        }

        // An update the office cancels (PrabordUpdate.StopUpdate) while it waits out its start delay is not fetched, so no result comes back.
        [Fact]
        public void UpdateCancelledInItsStartDelayIsNotDownloaded()
        {
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                CUpdateHandlerSSN.StartUpdate(new WkAndroidWebClient(), "http://127.0.0.1", m_Port, "V910", "/xchg/pup", 1, (s, e) => done.Set());
                PrabordUpdate.StopUpdate();

                Assert.False(done.Wait(4000));
            }
            WkFileUtils.DeleteFile(CUpdateHandlerSSN.MakeVersionPath());
        }
    }
}
