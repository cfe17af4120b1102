/*
 * Checks that EngineeringParse scales a number by its k, m, u or M suffix, reads a plain signed
 * number as is, and throws FormatException for text without a number, a bare suffix included.
 */
using System;
using Xunit;

namespace RenveVo.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void EngineeringParseReadsSuffixesAndRefusesOtherText()
        {
            // Results pass through Convert.ToSingle before comparing.
            Assert.Equal(1500f, Convert.ToSingle(Utilities.Utilities.EngineeringParse("1.5k")));
            Assert.Equal(0.02f, Convert.ToSingle(Utilities.Utilities.EngineeringParse("20m")));
            Assert.Equal(0.000003f, Convert.ToSingle(Utilities.Utilities.EngineeringParse("3u")));
            Assert.Equal(2000000f, Convert.ToSingle(Utilities.Utilities.EngineeringParse("2M")));
            Assert.Equal(-4.5f, Convert.ToSingle(Utilities.Utilities.EngineeringParse("-4.5")));
            Assert.Throws<FormatException>(() => Utilities.Utilities.EngineeringParse("abc"));
            Assert.Throws<FormatException>(() => Utilities.Utilities.EngineeringParse("k"));
        }
    }
}
