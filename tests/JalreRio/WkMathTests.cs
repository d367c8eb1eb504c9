using JalreRio;
using Xunit;

namespace JalreRioTests
{
    public class WkMathTests
    {
        // a computed sum equals its literal; values that really differ stay unequal
        [Fact]
        public void AboutEqualIgnoresRoundingOnly()
        {
            Assert.True(WkMath.AboutEqual(0.1 + 0.2, 0.3));
            Assert.False(WkMath.AboutEqual(0.3, 0.31));
        }
    }
}
