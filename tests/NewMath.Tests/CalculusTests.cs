/*
 * Tests for the text formula evaluator and two formatting helpers. An Equation takes the formula
 * text, a callback that resolves names it does not know, and a dictionary; Evaluate returns the
 * result as text, with errors as strings beginning "Error: ". The Evaluate helper supplies a
 * default callback that reports every name as unknown.
 */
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
            // The callback gets the unresolved name as e and the references list as r; its
            // returned text stands in for the name.
            return new Equation(text, callback ?? ((e, r) => "Error: unknown " + e), new Dictionary<string, string>()).Evaluate();
        }

        /// <summary>
        /// "5 mm" gives 0.005, a conversion to metres; "1 OR 1 AND 0" gives 1 because AND binds
        /// tighter, 1 OR (1 AND 0), where left to right would give 0; the quoted comma, parenthesis
        /// and degree sign inside iif come back untouched.
        /// </summary>
        [Theory]
        [InlineData("1 + 2 * 3", "7")]
        [InlineData("max(3,7)", "7")]
        [InlineData("5 mm", "0.005")]
        [InlineData("1 / 0", "Error: Division by Zero")]
        [InlineData("\"a b\"", "a b")]
        [InlineData("1 OR 1 AND 0", "1")]
        [InlineData("iif(1, \"a,(b°\", \"c\")", "a,(b°")]
        public void EvaluateGivesTheResultAsText(string text, string expected)
        {
            Assert.Equal(expected, Evaluate(text));
        }

        [Fact]
        public void EvaluateRanksFunctionsAndDivisionsAsVbAndTrimsQuotedReferences()
        {
            Equation.CalculateExpression abc = (e, r) => "'abc'";

            // A function call binds before ^, so sin(0.5) ^ 2 is the square of the sine, not the
            // sine of 0.25.
            Assert.Equal(Math.Pow(Math.Sin(0.5), 2), Evaluate("sin(0.5) ^ 2").ToDouble(), 12);
            Assert.Equal(Math.Exp(2), Evaluate("exp(1) ^ 2").ToDouble(), 12);
            Assert.Equal("9", Evaluate("min(3,7) ^ 2"));
            Assert.Equal("Error: Not a Number", Evaluate("sqrt(-9)"));
            Assert.Equal("Error: Division by Zero", Evaluate("-1 / 0"));
            Assert.Equal("Error: Division by Zero", Evaluate("ln(0)"));
            Assert.Equal("93", Evaluate("93 / 1"));
            Assert.Equal("93", Evaluate("186 \\ 2"));
            Assert.Equal("93", Evaluate("93 \\ 1"));
            // \ ranks below * and /: 7 \ 2 * 2 is 7 \ 4 = 1 rather than (7 \ 2) * 2 = 6, and 8 \ 2
            // / 2 is 8 \ 1 = 8.
            Assert.Equal("1", Evaluate("7 \\ 2 * 2"));
            Assert.Equal("8", Evaluate("8 \\ 2 / 2"));
            // The callback returns 'abc' with single quotes, which compares equal to "abc" once
            // trimmed; true comes out as -1 and false as 0.
            Assert.Equal("-1", Evaluate("L1 = L2", abc));
            Assert.Equal("-1", Evaluate("\"abc\" = L1", abc));
            Assert.Equal("-1", Evaluate("L1 = \"abc\"", abc));
            Assert.Equal("0", Evaluate("L1 <> \"abc\"", abc));
            Assert.Equal("1", Evaluate("iif(T1 = \"DN 50\", 1, 2)", (e, r) => "'DN 50'"));
            // int rounds down, so -2.5 becomes -3, not -2.
            Assert.Equal("-3", Evaluate("int(-2.5)"));
            // 0 * -1 is negative zero in double arithmetic and must still count as false, picking
            // the 2.
            Assert.Equal("2", Evaluate("iif(0 * -1, 1, 2)"));
        }

        [Fact]
        public void DegreeSignConvertsToRadians()
        {
            // The degree sign converts 90 to π/2.
            Assert.Equal(Math.PI / 2, Evaluate("90°").ToDouble(), 12);
        }

        [Fact]
        public void ReferencesComeFromTheCallback()
        {
            var references = new List<TreeCell>();
            List<TreeCell> passed = null;

            // L1 resolves to "2", so 2 * 5 gives 10; Assert.Same checks the callback receives the
            // very list passed to the constructor.
            var result = new Equation("L1 * 5", references, (e, r) => { passed = r; return e == "L1" ? "2" : "Error: unknown " + e; }, new Dictionary<string, string>()).Evaluate();

            Assert.Equal("10", result);
            Assert.Same(references, passed);
        }

        [Fact]
        public void CallbackErrorIsReturned()
        {
            // The callback's error text for L9 becomes the whole result.
            Assert.Equal("Error: unknown L9", Evaluate("L9 + 1"));
        }

        [Fact]
        public void PrettyPrintSpacesTheOperatorsForEvaluate()
        {
            // PrettyPrint adds single spaces around operators, and the spaced text still
            // evaluates: with L1 = 3, 1 + 2 * 3 = 7.
            var pretty = new Formula("1+2*L1").PrettyPrint();

            Assert.Equal("1 + 2 * L1", pretty);
            Assert.Equal("7", Evaluate(pretty, (e, r) => "3"));
        }

        [Fact]
        public void HexRoundTrip()
        {
            // Bytes become two upper-case hex digits each, leading zeros kept as in 00 and 0A; the
            // reverse accepts lower case.
            var bytes = new byte[] { 0x3C, 0xFF, 0x00, 0x0A };

            Assert.Equal("3CFF000A", Converter.ByteArrayToHex(bytes));
            Assert.Equal(bytes, Converter.HexToByteArray("3cff000a"));
        }
    }
}
