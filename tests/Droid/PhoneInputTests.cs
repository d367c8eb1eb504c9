using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Database.Sqlite;
using Xunit;

namespace DroidTests
{
    // The phone's own input reaching the app's code: a field focused through its renderer and the
    // keyboard's action key running the field's click handler (010 WkEditTextRenderer), and a link
    // with ?tn= handed to the app at its start and while it runs (010 WkActivity).
    public class PhoneInputTests : IDisposable
    {
        readonly string m_Device = Path.Combine(Path.GetTempPath(), "droid-input-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(m_Device, true); } catch (IOException) { }
        }

        /// <summary>Runs the phone with the arguments and the commands (one a line) and returns all it printed.</summary>
        string Phone(string arguments, params string[] commands)
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "TruckApp.sln")))
                dir = Path.GetDirectoryName(dir);
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll") + "\" " + arguments) { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.Environment["DEVICE_ROOT"] = m_Device;
            start.Environment["ANDROID_ASSETS"] = Path.Combine(dir, "003_PriveVel", "Assets");
            using var phone = Process.Start(start);
            var output = phone.StandardOutput.ReadToEndAsync();
            foreach (var command in commands)
                phone.StandardInput.WriteLine(command);
            phone.StandardInput.WriteLine("quit");
            Assert.True(phone.WaitForExit(120000), "the phone did not end");
            return output.Result;
        }

        string App(string file) => Path.Combine(m_Device, "storage", "emulated", "0", "Android", "data", "com.valralix.prabord", file);

        [Fact]
        public void TheActionKeyOfTheFocusedDeviceIdFieldConfirmsIt()
        {
            // line 3 is the device id's field; its action key runs the page's OK (the field's click)
            var screens = Phone("", "type 3 BC4711", "key 3").Split("> ");
            Assert.Contains("#73144", screens[2]);
            Assert.DoesNotContain("entry:", screens[2]);
        }

        [Fact]
        public void ALinkWithATourNumberRequestsThatTour()
        {
            Phone("", "type 3 BC4711", "tap 1");
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string office = m_Device + "-office";
            using var server = new global::OfficeServer.Server(port, office);
            server.Start();
            // tours may be requested by link (TourenAnfordern 8); a driver is logged in
            string kommunikation = App("App/INI_Kommunikation.txt"), ablauf = App("App/INI_Ablauf.txt");
            File.WriteAllText(kommunikation, Regex.Replace(File.ReadAllText(kommunikation), @"(?m)^serverport=\d+", "serverport=" + port));
            File.WriteAllText(ablauf, Regex.Replace(File.ReadAllText(ablauf), @"(?m)^TourenAnfordern=\r?$", "TourenAnfordern=8\r"));
            using (var db = SQLiteDatabase.OpenDatabase(App("files/Database/prabord.db3"), null, DatabaseOpenFlags.OpenReadwrite))
            {
                db.ExecSQL("INSERT INTO Fahrer (FA_NR, FA_NAME, FA_VORNAME) VALUES ('F1', 'Muster', 'Max')");
                db.ExecSQL("UPDATE Setup SET SETUP_FAHRER_NR = 'F1', SETUP_ROLLE = 0");
            }

            // started by one link, handed another while it runs: each requests its tour (record 100 mode 3)
            Phone("link prabord://tour?tn=T5504", "wait 8", "link prabord://tour?tn=T7001", "wait 4");
            var records = File.ReadAllText(Path.Combine(office, "records.log"));
            Assert.Matches(@"\t100\t.*\t3\tT5504\t", records);
            Assert.Matches(@"\t100\t.*\t3\tT7001\t", records);
            try { Directory.Delete(office, true); } catch (IOException) { }
        }
    }
}
