/*
 * Checks the text parsers for colour definition files and document link files, the colour name and
 * hex parser, and hex writing. Each test sends a literal string through one parse call and
 * compares the resulting colours byte by byte through AssertColor, so float rounding in Color
 * never counts as a mismatch.
 */
using System;
using System.Linq;
using UnityEngine;
using UniversalPlantDesignerShared.ColorFiles;
using UniversalPlantDesignerShared.Utils;
using Xunit;

namespace UniversalPlantDesignerShared.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// Converts the float Color to Color32 and compares all four channels as one tuple, so a
        /// failure reports every channel at once.
        /// </summary>
        internal static void AssertColor(Color32 expected, Color actual)
        {
            Color32 c = actual;
            Assert.Equal((expected.r, expected.g, expected.b, expected.a), (c.r, c.g, c.b, c.a));
        }

        [Fact]
        public void TextColorFileGivesColourAspectsAndCondition()
        {
            // Of the seven lines, only the first two give definitions and only three count as
            // skipped, so two of the other five are passed over without being counted. Aspects are
            // split on ';' and trimmed, and the '\r' before the newline does not end up in the
            // condition.
            var result = new TextColorFileParser("red;Pipe; Valve |x = 1\r\n#00FF00?y\n\n  \nbad\nnocolor|z\nred?a?b\n").Parse();

            Assert.Equal(3, result.SkippedCount);
            Assert.Equal(new[] { "" }, result.Groups);
            Assert.Equal(2, result.ColorDefinitions.Count);
            var first = result.ColorDefinitions[0];
            Assert.Equal(new Color32(255, 0, 0, 255), first.Color);
            Assert.Equal(new[] { "Pipe", "Valve" }, first.Aspects);
            Assert.Equal("x = 1", first.ConditionQuery);
            Assert.True(first.LegendDisplay);
            Assert.Equal("y", result.ColorDefinitions[1].ConditionQuery);
            Assert.Empty(result.ColorDefinitions[1].Aspects);
        }

        [Fact]
        public void TextLinkFileGivesLinksAndErrors()
        {
            // Fields are read as url|query|name|colour, so 'a|b|c' names the link 'c'. A
            // 'url?query' line uses the url as its name, and the trailing newline does not add a
            // fifth line.
            var result = DocumentLinkParser.ParseLinks("a|b|c\nn|u|q|#FF0000\nx?y\nbad\n");
            var links = result.Links.ToList();

            Assert.Equal(4, result.AllLinesCount);
            Assert.Equal(new[] { "Line 'bad' is not in a valid format." }, result.Errors);
            Assert.Equal(("c", "a", "b", false), (links[0].Name, links[0].Url, links[0].Query, links[0].Color.HasValue));
            Assert.Equal(("q", "n", "u"), (links[1].Name, links[1].Url, links[1].Query));
            AssertColor(new Color32(255, 0, 0, 255), links[1].Color.Value);
            Assert.Equal(("x", "x", "y"), (links[2].Name, links[2].Url, links[2].Query));
        }

        [Theory]
        [InlineData("Red", 255, 0, 0, 255)]
        [InlineData("#FF8000", 255, 128, 0, 255)]
        [InlineData("ff800080", 255, 128, 0, 128)]
        public void ColoursParseFromNamesAndHex(string text, byte r, byte g, byte b, byte a)
        {
            // Names and hex with or without '#' are accepted. With eight digits alpha comes last,
            // so 80 gives 128.
            Assert.True(ColorParser.TryParseColor(text, out var color));
            AssertColor(new Color32(r, g, b, a), color);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("#12345")]
        [InlineData("GG0000")]
        [InlineData("000000GG")]
        public void BadColoursAreRefusedAsBlack(string text)
        {
            // On refusal the out value is opaque black, not transparent.
            Assert.False(ColorParser.TryParseColor(text, out var color));
            AssertColor(new Color32(0, 0, 0, 255), color);
        }

        [Fact]
        public void HexIsWrittenWithAndWithoutAlpha()
        {
            // Alpha is left out unless asked for; 64 is written as 40.
            Assert.Equal("#FF8000", ColorHelper.GetHexFromColor(new Color32(255, 128, 0, 64)));
            Assert.Equal("#FF800040", ColorHelper.GetHexFromColor(new Color32(255, 128, 0, 64), true));
            AssertColor(new Color32(0, 0, 0, 255), ColorHelper.GetColorFromHex("nothex"));
            Assert.Throws<NullReferenceException>(() => ColorHelper.GetColorFromHex(null));
        }
    }
}
