using System;
using System.IO;
using System.Linq;
using Xunit;
using static UITests.Screens;

namespace DroidTests
{
    // The program as the phone starts it: stubs/AndroidHost launches the app's launcher activity
    // on an empty device folder; the device-id question is answered through the screen and
    // start-up ends on the dashboard, with the app's database on file.
    public class StartTests
    {
        [Fact]
        public void StartReachesTheDashboard()
        {
            var device = Path.Combine(Path.GetTempPath(), "droid-start-" + Guid.NewGuid().ToString("N"));
            // the first screen asks for the device id (line 3 the entry, line 1 OK); a wrong
            // character shows an error (its OK on line 4), and the id is corrected
            string output = Phone(device, "", "type 3 BC 47!1", "tap 1", "tap 4", "type 3 BC4711", "tap 1", "quit");
            var screens = output.Split("> ");
            Assert.Contains("entry: ()", screens[0]);
            Assert.Contains("#73302", screens.First(s => s.StartsWith("tap 1")));
            // after OK: the dashboard with its no-tour text, the question gone
            var dashboard = screens.Last(s => s.StartsWith("tap 1"));
            Assert.Contains("#73144", dashboard);
            Assert.DoesNotContain("entry:", dashboard);

            using (var conn = PhoneDatabase(device))
            using (var cur = conn.RawQuery("SELECT name FROM sqlite_master WHERE type = 'table' AND name IN ('Fahrer', 'Setup', 'Tourkopf')", null))
                Assert.Equal(3, cur.Count);
            try { Directory.Delete(device, true); } catch (IOException) { }
        }
    }
}
