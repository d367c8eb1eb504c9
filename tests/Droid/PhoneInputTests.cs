using System;
using System.IO;
using Xunit;
using static UITests.Screens;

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

        [Fact]
        public void TheActionKeyOfTheFocusedDeviceIdFieldConfirmsIt()
        {
            // line 3 is the device id's field; its action key runs the page's OK (the field's click)
            var screens = Phone(m_Device, "", "type 3 BC4711", "key 3", "quit").Split("> ");
            Assert.Contains("#73144", screens[2]);
            Assert.DoesNotContain("entry:", screens[2]);
        }

        [Fact]
        public void ALinkWithATourNumberRequestsThatTour()
        {
            string office = m_Device + "-office";
            using var server = FirstStart(m_Device, office);
            // tours may be requested by link (TourenAnfordern 8); a driver is logged in
            Ini(m_Device, "Ablauf", "TourenAnfordern", "8");
            using (var db = PhoneDatabase(m_Device))
            {
                db.ExecSQL("INSERT INTO Fahrer (FA_NR, FA_NAME, FA_VORNAME) VALUES ('F1', 'Muster', 'Max')");
                db.ExecSQL("UPDATE Setup SET SETUP_FAHRER_NR = 'F1', SETUP_ROLLE = 0");
            }

            // started by one link, handed another while it runs: each requests its tour (record 100 mode 3)
            Phone(m_Device, "link prabord://tour?tn=T5504", "wait 8", "link prabord://tour?tn=T7001", "wait 4", "quit");
            var records = File.ReadAllText(Path.Combine(office, "records.log"));
            Assert.Matches(@"\t100\t.*\t3\tT5504\t", records);
            Assert.Matches(@"\t100\t.*\t3\tT7001\t", records);
            try { Directory.Delete(office, true); } catch (IOException) { }
        }
    }
}
