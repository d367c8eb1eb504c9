/*
 * Tests WkProperty ini loading against a temporary directory with a unique name. Each test gets
 * its own directory, which Dispose removes. The test changes a value in memory, rewrites the file
 * behind the instance, then checks Reload, Save and a fresh load.
 */
using System;
using System.IO;
using JalreRio;
using Xunit;

namespace JalreRioTests
{
    public class WkPropertyTests : IDisposable
    {
        /// <summary>
        /// The trailing separator lets ini paths be built by plain concatenation, as in m_Dir +
        /// "ablauf.ini".
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "wkp_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public WkPropertyTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            if (Directory.Exists(m_Dir))
                Directory.Delete(m_Dir, true);
        }

        // a value changed in memory survives a reload and is written by the next save;
        // keys only the file has are taken in
        [Fact]
        public void ReloadKeepsChangedValuesForTheNextSave()
        {
            File.WriteAllText(m_Dir + "ablauf.ini", "[Drucken]\r\nKopien=1\r\n");
            WkProperty ini = WkProperty.MakeInstance(m_Dir, "ablauf.ini", true);
            ini.Set("Drucken", "Kopien", "3");
            // The rewritten file still says Kopien=1 and adds Drucker, so Reload must keep the
            // in-memory 3 while taking in the new key.
            File.WriteAllText(m_Dir + "ablauf.ini", "[Drucken]\r\nKopien=1\r\nDrucker=ZQ520\r\n");

            ini.Reload();

            Assert.Equal("3", ini.GetString("Drucken", "Kopien", ""));
            Assert.Equal("ZQ520", ini.GetString("Drucken", "Drucker", ""));
            Assert.Equal(0, ini.Save());
            // A fresh instance reads only the disk, so both values here prove Save wrote the
            // merged state.
            WkProperty saved = WkProperty.MakeInstance(m_Dir, "ablauf.ini", true);
            Assert.Equal("3", saved.GetString("Drucken", "Kopien", ""));
            Assert.Equal("ZQ520", saved.GetString("Drucken", "Drucker", ""));
        }
    }
}
