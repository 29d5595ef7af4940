/*
 * Checks Patterns' input helpers with literal inputs, including double-byte detection and random
 * digit codes.
 */
using PelvaVia.Catering.Commons;
using System.Linq;
using Xunit;

namespace PelvaVia.Catering.Tests.Commons
{
    /// <summary>
    /// Patterns checks what a cashier types: counts and weights (IsFloat, as DishesOperation reads
    /// them) and numbers turned into ints with a default (ReInt).
    /// </summary>
    public class PatternsTests
    {
        [Fact]
        public void IsFloat_TakesOnlyADecimalPoint()
        {
            Assert.True(Patterns.IsFloat("1.5"));
            Assert.True(Patterns.IsFloat("15"));
            Assert.False(Patterns.IsFloat("1a5"));
            // A comma is refused as a decimal separator.
            Assert.False(Patterns.IsFloat("1,5"));
        }

        [Fact]
        public void IsDoubleByteChar_PlainTextHasNone()
        {
            Assert.False(Patterns.IsDoubleByteChar("fizzy water"));
            Assert.True(Patterns.IsDoubleByteChar("可乐"));
        }

        [Fact]
        public void ReInt_TooManyDigitsGiveTheDefault()
        {
            Assert.Equal(42, Patterns.ReInt("42", 7));
            // Eleven nines exceed int's maximum of 2147483647, so the default 7 is expected
            // instead of a parsed value.
            Assert.Equal(7, Patterns.ReInt("99999999999", 7));
        }

        [Fact]
        public void BuildRandomStr_CodesMadeInALoopDifferAndAreNotZeroPadded()
        {
            var codes = Enumerable.Range(0, 20).Select(i => Patterns.BuildRandomStr(16)).ToList();

            // Twenty codes made back to back must each be exactly 16 digits, all distinct, and at
            // least one must not begin with six zeros.
            Assert.All(codes, c => Assert.Matches("^[0-9]{16}$", c));
            Assert.Equal(20, codes.Distinct().Count());
            Assert.Contains(codes, c => !c.StartsWith("000000"));
        }
    }
}
