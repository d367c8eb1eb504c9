using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Database.Sqlite;
using Xunit;

namespace TelemetryTests
{
    // The driver card from telemetry, from the phone's start (stubs/AndroidHost) with the office
    // stand-in answering the telemetry service: the login opens with the vehicle list, takes the
    // card driver of S-VX 707, stores it and ends the app; the next start reaches the dashboard and
    // sends the login's 211; a changed card driver in the telemetry answer brings up the change
    // question, whose choice is stored and reported.
    public class TelemetryLoginTests : IDisposable
    {
        // the phone's storage and the office's data folder, both under one folder of the test
        readonly string m_Root = Directory.CreateTempSubdirectory("telemetry-").FullName;
        string m_Device => Path.Combine(m_Root, "device");
        string m_Office => Path.Combine(m_Root, "office");

        public void Dispose() => Directory.Delete(m_Root, true);

        string App(string name) => Path.Combine(m_Device, "storage", "emulated", "0", "Android", "data", "com.valralix.prabord", name);

        /// <summary>Starts the phone, types the commands and returns what it showed; the host ends on quit or when the app ends itself.</summary>
        string Run(params string[] commands)
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "TruckApp.sln")))
                dir = Path.GetDirectoryName(dir);
            var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            psi.Environment["DEVICE_ROOT"] = m_Device;
            psi.Environment["ANDROID_ASSETS"] = Path.Combine(dir, "003_PriveVel", "Assets");
            using var host = Process.Start(psi);
            foreach (string command in commands)
                host.StandardInput.WriteLine(command);
            var read = host.StandardOutput.ReadToEndAsync();
            bool ended = host.WaitForExit(180000);
            if (!ended)
                host.Kill(true);
            Assert.True(ended, "the host did not end");
            return read.Result;
        }

        [Fact]
        public void TelemetryLoginIsDoneOnceAndACardChangeIsStoredAndReported()
        {
            using var office = UITests.Screens.Office(m_Office, out int port);
            string telemetry = Path.Combine(Directory.CreateDirectory(Path.Combine(m_Office, "telemetry")).FullName, "VX707.txt");
            File.WriteAllText(telemetry, "S-VX 707;4711;123456\n");

            // first start: the device id; then telemetry on, the stand-in's port, drivers and vehicles
            Run("type 3 BC4711", "tap 1", "quit");
            string ablauf = App(Path.Combine("App", "INI_Ablauf.txt")), kommunikation = App(Path.Combine("App", "INI_Kommunikation.txt"));
            File.WriteAllText(ablauf, Regex.Replace(Regex.Replace(File.ReadAllText(ablauf), @"(?m)^FahrerID=\d+", "FahrerID=1"), @"(?m)^Customer=\w+", "Customer=CUST1"));
            File.WriteAllText(kommunikation, Regex.Replace(File.ReadAllText(kommunikation), @"(?m)^serverport=\d+", "serverport=" + port));
            string db = App(Path.Combine("files", "Database", "prabord.db3"));
            using (var conn = SQLiteDatabase.OpenDatabase(db, null, DatabaseOpenFlags.OpenReadwrite))
            {
                conn.ExecSQL("INSERT INTO Fahrer (FA_NR, FA_NAME, FA_VORNAME) VALUES ('4711', 'Muster', 'Anna'), ('4712', 'Beispiel', 'Bernd')");
                conn.ExecSQL("INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_KENNZEICHEN, FAHRZEUG_EXT_NUM) VALUES ('FZ1', 'S-VX 707', 'VX707'), ('FZ2', 'S-VX 808', 'VX808')");
            }

            // the login opens with the telemetry vehicles; S-VX 707 brings its card driver; OK, OK: the app ends itself
            string login = Run("tap 4", "tap 2", "tap 2", "wait 5");
            Assert.Contains("#62143", login.Split("> ")[0]);
            Assert.Contains("4711", login.Split("> ").Single(s => s.StartsWith("tap 4")));
            Assert.DoesNotContain("> quit", login);

            // the next start: the dashboard with the stored driver, the login's 211 reaches the office;
            // the card driver changes and the change question's OK takes the new one
            File.WriteAllText(telemetry, "S-VX 707;4712;123500\n");
            string records = Path.Combine(m_Office, "records.log");
            string next = Run("wait 2", "wait 33", "tap 4", "wait 20", "quit");
            string[] screens = next.Split("> ");
            Assert.Contains("Anna M.", screens.First(s => s.StartsWith("wait 2")));
            Assert.DoesNotContain("#62143", next);
            Assert.Contains("#99217: 4712", screens.Single(s => s.StartsWith("wait 33")));
            Assert.Contains("Bernd B.", screens.Single(s => s.StartsWith("tap 4")));
            Assert.Matches(@"\t211\t(?:[^\t]*\t){6}4711\t", File.ReadAllText(records));
            Assert.Matches(@"\t211\t(?:[^\t]*\t){6}4712\t", File.ReadAllText(records));
            using (var conn = SQLiteDatabase.OpenDatabase(db, null, DatabaseOpenFlags.OpenReadonly))
            using (var cur = conn.RawQuery("SELECT SETUP_FAHRER_NR FROM Setup", null))
            {
                Assert.True(cur.MoveToFirst());
                Assert.Equal("4712", cur.GetString(0));
            }
        }
    }
}
