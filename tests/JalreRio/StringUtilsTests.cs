using JalreRio;
using Xunit;

namespace JalreRioTests
{
    public class StringUtilsTests
    {
        // items are joined with the delimiter between them, none after the last one
        [Theory]
        [InlineData(" ", "Berlin Hauptstr. 5")]
        [InlineData(", ", "Berlin, Hauptstr., 5")]
        public void ConcatPutsTheDelimiterOnlyBetweenItems(string delim, string expected)
        {
            Assert.Equal(expected, StringUtils.Concat(delim, " Berlin ", null, "Hauptstr.", " ", "5"));
        }
    }
}
