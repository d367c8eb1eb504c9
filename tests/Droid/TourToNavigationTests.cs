using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static UITests.Screens;

namespace DroidTests
{
    // The whole program from its start: the office server stand-in has a tour in its outbox, the
    // phone (stubs/AndroidHost) starts the app, the tour comes in with a ping and shows in the tour
    // list, the driver accepts and activates it, opens its stop and taps the address, the navigation
    // app receives the stop's coordinates, and the customer's signature at the stop goes to the
    // office. And a driver with co-driver logs in and drives off.
    public class TourToNavigationTests : IDisposable
    {
        readonly string m_Device = Path.Combine(Path.GetTempPath(), "droid-tour-" + Guid.NewGuid().ToString("N"));
        readonly string m_Office = Path.Combine(Path.GetTempPath(), "droid-office-" + Guid.NewGuid().ToString("N"));
        readonly BlockingCollection<string> m_Output = new BlockingCollection<string>();
        Process m_Host;

        public void Dispose()
        {
            if (m_Host != null && !m_Host.HasExited)
                m_Host.Kill(true);
            try { Directory.Delete(m_Device, true); Directory.Delete(m_Office, true); } catch (IOException) { }
        }

        void StartHost()
        {
            m_Host = StartPhone(m_Device);
            m_Host.OutputDataReceived += (s, e) => { if (e.Data != null) m_Output.Add(e.Data); };
            m_Host.BeginOutputReadLine();
        }

        /// <summary>Sends a command and returns the screen the host prints after it, as its numbered lines (a line's text may run over several lines).</summary>
        Dictionary<int, string> Send(string command)
        {
            m_Host.StandardInput.WriteLine(command);
            while (true)
            {
                Assert.True(m_Output.TryTake(out var echo, TimeSpan.FromSeconds(90)), "no answer to " + command);
                if (echo == "> " + command)
                    break;
            }
            var lines = new List<string>();
            int separators = 0;
            while (separators < 2)
            {
                Assert.True(m_Output.TryTake(out var line, TimeSpan.FromSeconds(90)), "no screen after " + command);
                if (line.StartsWith("-----"))
                    separators++;
                else if (separators == 1)
                    lines.Add(line);
            }
            var screen = new Dictionary<int, string>();
            int current = 0;
            foreach (var line in lines)
            {
                var m = Regex.Match(line, @"^\s*(\d+) (.*)$");
                if (m.Success && int.Parse(m.Groups[1].Value) == current + 1)
                    screen[current = int.Parse(m.Groups[1].Value)] = m.Groups[2].Value;
                else if (current > 0)
                    screen[current] += "\n" + line;
            }
            return screen;
        }

        void Quit()
        {
            m_Host.StandardInput.WriteLine("quit");
            Assert.True(m_Host.WaitForExit(30000), "the host did not end");
        }

        /// <summary>Taps the line that shows text (a tappable line, or a button), once the screen shows it.</summary>
        Dictionary<int, string> Tap(Dictionary<int, string> screen, string text)
        {
            for (int i = 0; ; i++)
            {
                var line = screen.FirstOrDefault(l => l.Value.Contains(text) && l.Value.Contains("(tap)") || l.Value.Contains("[" + text));
                if (line.Key > 0)
                    return Send("tap " + line.Key);
                Assert.True(i < 20, text + " is not on the screen:\n" + string.Join("\n", screen.Values));
                screen = Send("wait 1");
            }
        }

        /// <summary>Taps the row of a list that shows text.</summary>
        Dictionary<int, string> Row(Dictionary<int, string> screen, string text) =>
            Send("tap " + screen.First(l => l.Value.Contains("- " + text)).Key);

        /// <summary>
        /// Waits until the office has a record that matches pattern; returns all it has. A record
        /// whose score is below 100 (a 211 has 20) waits for more or for the next ping (pingtime, 120 s).
        /// </summary>
        string Records(string pattern)
        {
            string records = Path.Combine(m_Office, "records.log");
            for (int i = 0; i < 150 && !(File.Exists(records) && Regex.IsMatch(File.ReadAllText(records), pattern)); i++)
                Send("wait 1");
            return File.ReadAllText(records);
        }

        [Fact]
        public void TourFromTheOfficeIsDrivenToItsStopAndSigned()
        {
            using var office = FirstStart(m_Device, m_Office);
            File.WriteAllText(Path.Combine(m_Office, "outbox", "tour.txt"),
                "10\tBC4711\tT912\tWest\t\t1\t0\t\t\t" + DateTime.Now.ToString("yyyyMMdd") + "000100\t\t\t-1\t1\r\n" +
                "20\tBC4711\tT912-1\tT912\t1\tK7\tMeier GmbH\t\tHauptstr. 5\tD\t80331\tMuenchen\t\t\t\t\t\t\t\t\t\t\t\t\t0\t4813710\t1157540\t\t\t0\r\n");

            StartHost();
            // the tour comes with a ping: the stand-in moves it to sent/ once the app confirmed it
            for (int i = 0; i < 45 && !File.Exists(Path.Combine(m_Office, "outbox", "sent", "tour.txt")); i++)
                Send("wait 2");
            var screen = Send("wait 2");
            screen = Send("tap " + screen.Keys.Max());              // the menu of the navigation bar
            screen = Tap(screen, "#17298");                         // tour list
            screen = Tap(screen, "T912");                           // the tour's row in the web view
            screen = Tap(screen, "#WKT_Tour_akzeptieren");
            screen = Tap(screen, "#WKT_Tour_aktivieren");
            screen = Tap(screen, "Meier GmbH Hauptstr. 5");          // the stop's row on the dashboard
            screen = Tap(screen, "Hauptstr. 5\nD 80331 Muenchen");   // the stop's address
            // the navigation app gets the destination after the app's start delay
            string navigation = Path.Combine(m_Device, "navigation", "de.velviren.maptrip.navi.license.log");
            for (int i = 0; i < 30 && !(File.Exists(navigation) && File.ReadAllText(navigation).Contains("destination")); i++)
                screen = Send("wait 1");
            Assert.Contains("destination 48.1371 11.5754", File.ReadAllText(navigation));

            // at the stop: arrival, its task done, the customer signs
            screen = Tap(screen, "Meier GmbH Hauptstr. 5");
            screen = Tap(screen, "#72962");
            screen = Tap(screen, "#9766");
            Send("draw " + screen.Single(l => l.Value.Contains("(draw)")).Key);
            screen = Tap(screen, "#282");
            string records = Records(@"\t120\t.*\tT912-1\t[^\t]*\t[0-9A-F]{150,}X");
            Quit();

            // record 110 of the accept and of the start, each with the tour's status (0 accepted, 1 begun)
            Assert.Matches(@"\t110\t.*\tT912\t0\t0\t0\t\t0\t0\t", records);
            Assert.Matches(@"\t110\t.*\tT912\t0\t0\t0\t\t1\t0\t", records);
            Assert.Matches(@"\t120\t.*\tT912-1\t[^\t]*\t[0-9A-F]{150,}X", records);
        }

        /// <summary>
        /// A driver with co-driver logs in, then the truck drives off (two fixes at
        /// 15 m/s). The login and the drive start each send record 211 as the session data build it
        /// (time, latitude, longitude, device, activity, km/h, driver, co-driver, ...): the login
        /// before any fix with 0 0, the drive start (activity 5) with the last fix.
        /// </summary>
        [Fact]
        public void LoginWithCoDriverAndDriveStartReportBothPersonsAndThePosition()
        {
            using var office = FirstStart(m_Device, m_Office);
            using (var conn = PhoneDatabase(m_Device))
                conn.ExecSQL("INSERT INTO Fahrer (FA_NR, FA_NAME, FA_VORNAME) VALUES ('F102', 'Berger', 'Anna'), ('F103', 'Kurz', 'Otto'); INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_KENNZEICHEN) VALUES ('LKW1', 'B-XY 1')");

            StartHost();
            var screen = Send("tap 1");                             // the dashboard's login
            screen = Row(Tap(screen, "#72992"), "Berger Anna");
            screen = Row(Tap(screen, "#72993"), "Kurz Otto");
            screen = Tap(Row(Tap(screen, "#77825"), "B-XY 1"), "#282");
            Tap(screen, "#282");
            Records(@"\t211\t.*\tF102\tF103\t");
            Send("gps 52.5200 13.4050 15");
            Send("wait 2");
            Send("gps 52.5210 13.4060 15");
            string records = Records(@"\t211\t[^\t]*\t52\.521\t");
            Quit();

            Assert.Matches(@"\t211\t\d{14}[+-]\d{4}\t0\t0\tBC4711\t\d+\t0\tF102\tF103\t", records);
            Assert.Matches(@"\t211\t\d{14}[+-]\d{4}\t52\.521\t13\.406\tBC4711\t5\t54\tF102\tF103\t", records);
        }

        /// <summary>
        /// With the GPS log in detail mode (INI_Protokoll WriteGpsInOutPtk=2) the start opens a
        /// status file GPSStatus_&lt;time&gt;.txt in the log folder, and each fix is written there.
        /// </summary>
        [Fact]
        public void GpsDetailLogWritesEachFixToItsStatusFile()
        {
            using var office = FirstStart(m_Device, m_Office);
            Ini(m_Device, "Protokoll", "WriteGpsInOutPtk", "2");

            StartHost();
            Send("wait 2");
            Send("gps 52.5200 13.4050 15");
            Send("wait 2");
            Quit();

            string status = Assert.Single(Directory.GetFiles(App(m_Device, "files/Log"), "GPSStatus_*.txt"));
            string text = File.ReadAllText(status);
            Assert.Contains("INIT", text);
            Assert.Contains(" > CU: 52.52 13.405 ", text);
        }
    }
}
