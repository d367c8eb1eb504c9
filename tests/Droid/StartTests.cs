using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Android.Database.Sqlite;
using Xunit;

namespace DroidTests
{
    // The program as the phone starts it: stubs/AndroidHost launches the app's launcher activity
    // on an empty device folder; the device-id question is answered through the screen and
    // start-up ends on the dashboard, with the app's database on file.
    public class StartTests
    {
        static string RepoRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "TruckApp.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        [Fact]
        public void StartReachesTheDashboard()
        {
            var device = Path.Combine(Path.GetTempPath(), "droid-start-" + Guid.NewGuid().ToString("N"));
            var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            psi.Environment["DEVICE_ROOT"] = device;
            psi.Environment["ANDROID_ASSETS"] = Path.Combine(RepoRoot(), "003_PriveVel", "Assets");
            string output;
            using (var host = Process.Start(psi))
            {
                // the first screen asks for the device id (line 3 the entry, line 1 OK); a wrong
                // character shows an error (its OK on line 4), and the id is corrected
                host.StandardInput.WriteLine("type 3 BC 47!1");
                host.StandardInput.WriteLine("tap 1");
                host.StandardInput.WriteLine("tap 4");
                host.StandardInput.WriteLine("type 3 BC4711");
                host.StandardInput.WriteLine("tap 1");
                host.StandardInput.WriteLine("quit");
                var read = host.StandardOutput.ReadToEndAsync();
                Assert.True(host.WaitForExit(90000), "the host did not end");
                output = read.Result;
            }
            var screens = output.Split("> ");
            Assert.Contains("entry: ()", screens[0]);
            Assert.Contains("#73302", screens.First(s => s.StartsWith("tap 1")));
            // after OK: the dashboard with its no-tour text, the question gone
            var dashboard = screens.Last(s => s.StartsWith("tap 1"));
            Assert.Contains("#73144", dashboard);
            Assert.DoesNotContain("entry:", dashboard);

            var db = Path.Combine(device, "storage", "emulated", "0", "Android", "data", "com.valralix.prabord", "files", "Database", "prabord.db3");
            using (var conn = SQLiteDatabase.OpenDatabase(db, null, DatabaseOpenFlags.OpenReadonly))
            using (var cur = conn.RawQuery("SELECT name FROM sqlite_master WHERE type = 'table' AND name IN ('Fahrer', 'Setup', 'Tourkopf')", null))
                Assert.Equal(3, cur.Count);
            try { Directory.Delete(device, true); } catch (IOException) { }
        }
    }
}
