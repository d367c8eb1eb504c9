/*
 * Round-trips two utility-library helpers. An INI file is written, extended by hand and read back,
 * and session text is encrypted and then decrypted by CWkCrypt, whose decrypt acts only on text
 * that carries its marker.
 */
using System;
using System.IO;
using Valralix.Mobile.Utils;
using Xunit;

namespace LibsTests
{
    public class MobileUtilsTests
    {
        // the loader keeps its settings (update URL, timestamp) in INI files
        [Fact]
        public void IniFileIsReadBackAsWritten()
        {
            string sPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                CWkIniFile aWritten = new CWkIniFile();
                aWritten.SetValue("Main", "Timestamp", "20240305");
                aWritten.SetValue("Update", "Timeout", 45000);
                aWritten.Save(sPath);
                // The appended key is expected under Update, the last section written, and the
                // comment line must be skipped on reading.
                File.AppendAllText(sPath, "; comment\nURL=ftp://127.0.0.1/update\n");

                CWkIniFile aRead = new CWkIniFile();
                aRead.Load(sPath);

                // Section and key match regardless of case. The third argument comes back when a
                // key is missing, as the Missing check shows.
                Assert.Equal("20240305", aRead.GetValue("main", "TIMESTAMP", "0"));
                // The int overload reads back the number that SetValue's int overload wrote.
                Assert.Equal(45000, aRead.GetValue("Update", "Timeout", 30000));
                Assert.Equal("ftp://127.0.0.1/update", aRead.GetValue("Update", "URL", ""));
                Assert.Equal("0", aRead.GetValue("Main", "Missing", "0"));
            }
            finally
            {
                File.Delete(sPath);
            }
        }

        // the remoting registration data goes out encrypted and the answer is decrypted
        [Fact]
        public void CommunicationDataSurvivesTheRoundTrip()
        {
            using (CWkCrypt aCrypt = new CWkCrypt())
            {
                // The non-ASCII letters check that the text encoding survives both directions.
                string sSession = "driver=4711;device=ABC-\u00e4\u00f6\u00fc";
                aCrypt.EncryptCommunicationData(ref sSession);
                Assert.StartsWith("#$", sSession);
                Assert.DoesNotContain("4711", sSession);

                Assert.True(aCrypt.DecryptCommunicationData(ref sSession));
                Assert.Equal("driver=4711;device=ABC-\u00e4\u00f6\u00fc", sSession);
            }
        }

        // text without the marker is left as it is
        [Fact]
        public void PlainCommunicationDataIsNotDecrypted()
        {
            using (CWkCrypt aCrypt = new CWkCrypt())
            {
                string sSession = "plain";
                Assert.False(aCrypt.DecryptCommunicationData(ref sSession));
                Assert.Equal("plain", sSession);
            }
        }
    }
}
