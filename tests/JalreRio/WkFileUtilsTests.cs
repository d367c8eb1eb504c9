/*
 * Tests WkFileUtils against a temporary directory with a unique name. xUnit builds a new instance
 * for each test, so the constructor gives every test an empty directory and Dispose removes it
 * with all its contents. One test round-trips text; the other deletes files by pattern.
 */
using System;
using System.IO;
using System.Text;
using JalreRio;
using Xunit;

namespace JalreRioTests
{
    public class WkFileUtilsTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "wkf_" + Guid.NewGuid().ToString("N"));

        public WkFileUtilsTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            if (Directory.Exists(m_Dir))
                Directory.Delete(m_Dir, true);
        }

        // a text written to a file reads back unchanged, whatever its characters
        [Fact]
        public void WrittenTextReadsBackUnchanged()
        {
            string file = Path.Combine(m_Dir, "text.txt");
            // Umlauts, Polish letters, the euro sign and a CRLF break check that writing and
            // reading lose no characters and keep line endings.
            string text = "Grüße aus Łódź, 12 €\r\nZeile 2";

            Assert.True(WkFileUtils.WriteFile(file, new StringBuilder(text)));

            Assert.Equal(text, WkFileUtils.GetFileAsString(file, -1));
        }

        // without an age every matching file is deleted and counted
        [Fact]
        public void DeleteOldFilesWithoutAgeCountsTheDeletedFiles()
        {
            File.WriteAllText(Path.Combine(m_Dir, "a.apk"), "a");
            File.WriteAllText(Path.Combine(m_Dir, "b.apk"), "b");
            File.WriteAllText(Path.Combine(m_Dir, "c.txt"), "c");

            // The pattern "*.apk" matches a.apk and b.apk, so the count is 2, and c.txt is the
            // only file left.
            Assert.Equal(2, WkFileUtils.DeleteOldFiles(m_Dir, "*.apk"));
            Assert.Equal(new[] { Path.Combine(m_Dir, "c.txt") }, Directory.GetFiles(m_Dir));
        }
    }
}
