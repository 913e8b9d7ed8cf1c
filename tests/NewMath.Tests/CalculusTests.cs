using System;
using System.Collections.Generic;
using NewMath.Calculus;
using NewMath.Formatting;
using NewMath.Geometry.Solids;
using Xunit;

namespace NewMath.Tests
{
    public class CalculusTests
    {
        private static string Evaluate(string text, Equation.CalculateExpression callback = null)
        {
            return new Equation(text, callback ?? ((e, r) => "Error: unknown " + e), new Dictionary<string, string>()).Evaluate();
        }

        [Theory]
        [InlineData("1 + 2 * 3", "7")]
        [InlineData("max(3,7)", "7")]
        [InlineData("5 mm", "0.005")]
        [InlineData("1 / 0", "Error: Division by Zero")]
        [InlineData("\"a b\"", "a b")]
        public void EvaluateGivesTheResultAsText(string text, string expected)
        {
            Assert.Equal(expected, Evaluate(text));
        }

        [Fact]
        public void DegreeSignConvertsToRadians()
        {
            Assert.Equal(Math.PI / 2, Evaluate("90°").ToDouble(), 12);
        }

        [Fact]
        public void ReferencesComeFromTheCallback()
        {
            var references = new List<TreeCell>();
            List<TreeCell> passed = null;

            var result = new Equation("L1 * 5", references, (e, r) => { passed = r; return e == "L1" ? "2" : "Error: unknown " + e; }, new Dictionary<string, string>()).Evaluate();

            Assert.Equal("10", result);
            Assert.Same(references, passed);
        }

        [Fact]
        public void CallbackErrorIsReturned()
        {
            Assert.Equal("Error: unknown L9", Evaluate("L9 + 1"));
        }

        [Fact]
        public void PrettyPrintSpacesTheOperatorsForEvaluate()
        {
            var pretty = new Formula("1+2*L1").PrettyPrint();

            Assert.Equal("1 + 2 * L1", pretty);
            Assert.Equal("7", Evaluate(pretty, (e, r) => "3"));
        }

        [Fact]
        public void HexRoundTrip()
        {
            var bytes = new byte[] { 0x3C, 0xFF, 0x00, 0x0A };

            Assert.Equal("3CFF000A", Converter.ByteArrayToHex(bytes));
            Assert.Equal(bytes, Converter.HexToByteArray("3cff000a"));
        }
    }
}
