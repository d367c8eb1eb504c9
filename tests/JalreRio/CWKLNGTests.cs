/*
 * Tests the static language texts: placeholder output when no texts are loaded, refusing and
 * switching languages, loading a language from a stream, and listing the languages found in a
 * directory. The current language is static, so Dispose requests the standard language again and
 * removes the temporary directory; without that, a switch to ITA would carry into later tests.
 */
using System;
using System.IO;
using JalreRio;
using Xunit;

namespace JalreRioTests
{
    public class CWKLNGTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own unique directory.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "wkt_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            CWKLNG.RequestLanguage(CWKLNG.STANDARD);
            if (Directory.Exists(m_Dir))
                Directory.Delete(m_Dir, true);
        }

        // no texts are shipped: every text shows the number it names
        [Fact]
        public void TextsShowPlaceholderNamingTheNumber()
        {
            // With no texts loaded, every lookup gives "#" plus the number, whether it goes
            // through WKT_, GetWkt with a language, a named constant or LNG.DE.
            Assert.Equal("#73467", CWKLNG.WKT_(73467));
            Assert.Equal("#401", CWKLNG.GetWkt("ITA", 401));
            Assert.Equal("#17298", CWKLNG.WKT_TOUR_17298);
            // The expected "#72941: x" shows that COLONBL adds ": " and that NOWKT leaves "x" as
            // it is.
            Assert.Equal("#72941: x", LNG.DE(72941) + CWKLNG.COLONBL + "x".NOWKT());
        }

        // start-up: a configured language that cannot be loaded falls back to the standard language
        [Fact]
        public void MissingLanguageIsRefusedAndStandardAlwaysWorks()
        {
            Assert.True(CWKLNG.RequestLanguage(CWKLNG.STANDARD));

            // An unknown language is refused, and the current language stays STANDARD.
            Assert.False(CWKLNG.RequestLanguage("ZZZ"));
            Assert.Equal(CWKLNG.STANDARD, CWKLNG.m_CurrentLanguage);

            // Loading ITA with the flag false stores it but does not switch to it; a later
            // RequestLanguage("ITA") then succeeds.
            Assert.True(CWKLNG.WKT_load_lng("ITA", new MemoryStream(new byte[] { 1, 2, 3 }), false));
            Assert.Equal(CWKLNG.STANDARD, CWKLNG.m_CurrentLanguage);
            Assert.True(CWKLNG.RequestLanguage("ITA"));
            Assert.Equal("ITA", CWKLNG.m_CurrentLanguage);
            // Loading FRA from a null stream fails even with the flag set, and ITA stays current.
            Assert.False(CWKLNG.WKT_load_lng("FRA", null, true));
            Assert.Equal("ITA", CWKLNG.m_CurrentLanguage);
        }

        // the language page offers the standard language and each language file present
        [Fact]
        public void AvailableLanguagesComeFromTheFilesPresent()
        {
            Directory.CreateDirectory(m_Dir);
            File.WriteAllText(Path.Combine(m_Dir, "ita.wkt"), "");
            File.WriteAllText(Path.Combine(m_Dir, "rus_translit.wkt"), "");
            File.WriteAllText(Path.Combine(m_Dir, "INI_Layout_POL.txt"), "");

            // Each .wkt file gives its upper-cased name stem and other files are ignored, so
            // ita.wkt gives ITA and INI_Layout_POL.txt gives nothing; DEU is always included.
            var langs = CWKLNG.WKT_Available_Languages(m_Dir);

            // The result is compared as a sorted set, so its order and any duplicates do not
            // matter.
            Assert.Equal(new[] { "DEU", "ITA", "RUS_TRANSLIT" }, new System.Collections.Generic.SortedSet<string>(langs));
            Assert.Equal(new[] { "DEU" }, CWKLNG.WKT_Available_Languages(Path.Combine(m_Dir, "none")));
        }
    }
}
