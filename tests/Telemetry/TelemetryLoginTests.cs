using System;
using System.IO;
using System.Linq;
using Xunit;
using static UITests.Screens;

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

        /// <summary>
        /// The first start with telemetry on, drivers and vehicles: the login opens with the
        /// telemetry vehicles; S-VX 707 brings its card driver; OK, OK: the app ends itself.
        /// Returns the telemetry answer's file and the login's output.
        /// </summary>
        string TelemetryLogin(out string login)
        {
            string telemetry = Path.Combine(Directory.CreateDirectory(Path.Combine(m_Office, "telemetry")).FullName, "VX707.txt");
            File.WriteAllText(telemetry, "S-VX 707;4711;123456\n");
            Ini(m_Device, "Ablauf", "FahrerID", "1");
            Ini(m_Device, "Ablauf", "Customer", "CUST1");
            using (var conn = PhoneDatabase(m_Device))
            {
                conn.ExecSQL("INSERT INTO Fahrer (FA_NR, FA_NAME, FA_VORNAME) VALUES ('4711', 'Muster', 'Anna'), ('4712', 'Beispiel', 'Bernd')");
                conn.ExecSQL("INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_KENNZEICHEN, FAHRZEUG_EXT_NUM) VALUES ('FZ1', 'S-VX 707', 'VX707'), ('FZ2', 'S-VX 808', 'VX808')");
            }
            login = Phone(m_Device, "", "tap 4", "tap 2", "tap 2", "wait 5");
            return telemetry;
        }

        [Fact]
        public void TelemetryLoginIsDoneOnceAndACardChangeIsStoredAndReported()
        {
            using var office = FirstStart(m_Device, m_Office);
            string telemetry = TelemetryLogin(out string login);
            Assert.Contains("#62143", login.Split("> ")[0]);
            Assert.Contains("4711", login.Split("> ").Single(s => s.StartsWith("tap 4")));
            Assert.DoesNotContain("> quit", login);

            // the next start: the dashboard with the stored driver, the login's 211 reaches the office;
            // the card driver changes and the change question's OK takes the new one, whose 211
            // (score 20) goes with the next ping (pingtime, 120 s)
            File.WriteAllText(telemetry, "S-VX 707;4712;123500\n");
            string records = Path.Combine(m_Office, "records.log");
            string next = Phone(m_Device, "", "wait 2", "wait 33", "tap 4", "wait 110", "quit");
            string[] screens = next.Split("> ");
            Assert.Contains("Anna M.", screens.First(s => s.StartsWith("wait 2")));
            Assert.DoesNotContain("#62143", next);
            Assert.Contains("#99217: 4712", screens.Single(s => s.StartsWith("wait 33")));
            Assert.Contains("Bernd B.", screens.Single(s => s.StartsWith("tap 4")));
            Assert.Matches(@"\t211\t(?:[^\t]*\t){6}4711\t", File.ReadAllText(records));
            Assert.Matches(@"\t211\t(?:[^\t]*\t){6}4712\t", File.ReadAllText(records));
            using (var conn = PhoneDatabase(m_Device))
            using (var cur = conn.RawQuery("SELECT SETUP_FAHRER_NR FROM Setup", null))
            {
                Assert.True(cur.MoveToFirst());
                Assert.Equal("4712", cur.GetString(0));
            }
        }

        // The change question stays open while the telemetry answers nothing more: its OK takes the
        // card driver that the question named.
        [Fact]
        public void CardChangeConfirmedAfterTheTelemetryFellSilentTakesTheNamedDriver()
        {
            using var office = FirstStart(m_Device, m_Office);
            string telemetry = TelemetryLogin(out _);

            File.WriteAllText(telemetry, "S-VX 707;4712;123500\n");
            using var phone = StartPhone(m_Device);
            phone.StandardInput.WriteLine("wait 33");
            string line;
            while ((line = phone.StandardOutput.ReadLine()) != null && !line.Contains("#99217: 4712"))
                ;
            Assert.NotNull(line);
            File.Delete(telemetry);
            phone.StandardInput.WriteLine("wait 25");
            phone.StandardInput.WriteLine("tap 4");
            phone.StandardInput.WriteLine("quit");
            var rest = phone.StandardOutput.ReadToEndAsync();
            Assert.True(phone.WaitForExit(180000), "the phone did not end");
            using (var conn = PhoneDatabase(m_Device))
            using (var cur = conn.RawQuery("SELECT SETUP_FAHRER_NR FROM Setup", null))
            {
                Assert.True(cur.MoveToFirst());
                Assert.Equal("4712", cur.GetString(0));
            }
        }
    }
}
