/*
 * Covers the shared helpers: joining attribute values from '%name%' definitions, converting
 * between plain paths and file URIs, building URIs with query parameters, splitting and rewriting
 * viewer API command strings, and JSON conversion of Vector3D. Each test is a table of inputs and
 * the exact strings expected back, so these pin down escaping, trailing slashes and letter case.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using Newtonsoft.Json;
using UniversalPlantDesignerShared.Json.Converter;
using UniversalPlantDesignerShared.Utils;
using Xunit;

namespace UniversalPlantDesignerShared.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// 'A%B' holds a literal percent and '2ndName' starts with a digit, so the definitions
        /// below can test those edge cases.
        /// </summary>
        private static readonly Dictionary<string, string> _attributes = new Dictionary<string, string>
        {
            { "A", "1" }, { "B", "2" }, { "A%B", "esc" }, { "2ndName", "second" }, { "Plain", "p" }
        };

        /// <summary>
        /// With full set, a definition without '%' is read as one attribute name ('Plain' gives
        /// 'p'); without it, the definition is literal text. A missing attribute adds nothing, and
        /// '%25' inside a name stands for '%', so '%A%25B%' reads attribute 'A%B'.
        /// </summary>
        [Theory]
        [InlineData("%A%-%B%", true, "1-2")]
        [InlineData("Plain", true, "p")]
        [InlineData("Plain", false, "Plain")]
        [InlineData("x%Missing%y", true, "xy")]
        [InlineData("%A%25B%", true, "esc")]
        [InlineData("", true, "")]
        public void AttributeDefinitionsJoinTheValues(string definition, bool full, string expected)
        {
            Assert.Equal(expected, AttributeValueConcatenator.ParseAttributeDefinition(definition, full).GetValue(_attributes));
        }

        [Theory]
        [InlineData("%2ndName%", "second", new[] { "2ndName" })]
        [InlineData("%A%2x", "12x", new[] { "A" })]
        public void AttributeNamesMayBeFollowedOrStartedByDigits(string definition, string expected, string[] attributes)
        {
            // Text after a closing '%' is literal even when it starts with a digit, so '%A%2x'
            // gives '1' and then '2x'. A name may itself start with a digit, and neither case
            // counts as attribute only.
            var concatenator = AttributeValueConcatenator.ParseAttributeDefinition(definition);

            Assert.False(concatenator.IsAttributeOnly);
            Assert.Equal(attributes, concatenator.RelevantAttributes);
            Assert.Equal(expected, concatenator.GetValue(_attributes));
        }

        [Fact]
        public void PathsBecomeAbsoluteUris()
        {
            // Folders gain a trailing slash and spaces are percent-encoded. The user-friendly form
            // keeps the plain path, and text that is not a path comes back unchanged.
            Assert.Equal("file:///data/my%20model/", PathHelper.ConvertPathToAbsolutePath("/data/my model", PathHelper.PathType.Folder));
            Assert.Equal("file:///data/a.txt", PathHelper.ConvertPathToAbsolutePath("/data/a.txt", PathHelper.PathType.File));
            Assert.Equal("/data/my model/", PathHelper.ConvertPathToUserFriendlyPath("/data/my model", PathHelper.PathType.Folder));
            Assert.Equal("not a uri", PathHelper.ConvertPathToAbsolutePath("not a uri", PathHelper.PathType.File));
            // Equality treats the plain and file URI forms alike and ignores a folder's trailing
            // slash, but not letter case.
            Assert.True(PathHelper.ArePathsEqual("/data/a", "file:///data/a/", PathHelper.PathType.Folder));
            Assert.False(PathHelper.ArePathsEqual("/data/A", "/data/a", PathHelper.PathType.Folder));
        }

        /// <summary>
        /// A UNC path keeps its backslashes after 'file:', '#' becomes %23 so it is not read as a
        /// fragment, and an existing scheme keeps its own case.
        /// </summary>
        [Theory]
        [InlineData(@"\\127.0.0.1\share", @"file://127.0.0.1\share")]
        [InlineData("/data/a#1", "file:///data/a%231")]
        [InlineData("c:/data", "file:///c:/data")]
        [InlineData("file:///data", "file:///data")]
        [InlineData("HTTP://127.0.0.1/a#1", "HTTP://127.0.0.1/a%231")]
        public void UriProtocolIsAdded(string path, string expected)
        {
            Assert.Equal(expected, PathHelper.AddUriProtocol(path));
        }

        [Fact]
        public void UriFactoryBuildsModelUris()
        {
            // 'flag' has no value and is written bare in the query.
            var query = new QueryParameters { { "k", "v w" }, { "flag" } };

            Assert.Equal("file://127.0.0.1/share/m", UriFactory.Create("//127.0.0.1/share/m").AbsoluteUri);
            // The true flag escapes '#' as part of the path instead of leaving a fragment.
            Assert.Equal("file:///a%23b", UriFactory.Create("file:///a#b", true).AbsoluteUri);
            Assert.Equal("http://127.0.0.1/m/?k=v%20w&flag", UriFactory.Create("http://127.0.0.1/m", query).AbsoluteUri);
            // An already encoded %20 is not encoded again.
            Assert.Equal("file:///data/my%20model/", UriFactory.CreateWithoutQueryParams("/data/my%20model").AbsoluteUri);
            Assert.Equal("http://127.0.0.1/a%20b", UriFactory.BuildWebServicesModelUri("http://127.0.0.1/a b").AbsoluteUri);
            Assert.Throws<ArgumentException>(() => UriFactory.CreateWithoutQueryParams("relative"));
        }

        [Fact]
        public void ApiCommandHelperSplitsQueriesAndStripsTheProtocol()
        {
            // Splits at the first '?' and keeps any later '?' in the condition.
            var query = ApiCommandHelper.ParseQuery("m?a?b");

            Assert.Equal("m", query.Model);
            Assert.Equal("a?b", query.Condition);
            Assert.Equal("", ApiCommandHelper.ParseQuery("m").Condition);
            Assert.Equal("http://127.0.0.1/m?x=1", ApiCommandHelper.StripAPIProtocol("upvapi://http/127.0.0.1/m?x=1"));
            Assert.Equal("?cmd", ApiCommandHelper.StripAPIProtocol("UPVAPI:/?cmd"));
            Assert.Null(ApiCommandHelper.StripAPIProtocol("upvapi://"));
            // A file URI with one slash gains the missing slashes, and a bare host/share path
            // turns into a decoded UNC path.
            Assert.Equal("file:///c:/x", ApiCommandHelper.FixInvalidPaths("file:/c:/x"));
            Assert.Equal(@"\\127.0.0.1\share x", ApiCommandHelper.FixInvalidPaths("127.0.0.1/share%20x"));
        }

        [Fact]
        public void Vector3DConverterWritesAndReadsXyz()
        {
            var converter = new Vector3DConverter();

            // Whole numbers are written with '.0'. Reading matches property names in any case,
            // turns JSON null into a null Vector3D?, and fails when a coordinate is missing.
            Assert.Equal("{\"X\":1.0,\"Y\":2.5,\"Z\":-3.0}", JsonConvert.SerializeObject(new Vector3D(1, 2.5, -3), converter));
            Assert.Equal(new Vector3D(1, 2, 3), JsonConvert.DeserializeObject<Vector3D>("{\"x\":1,\"Y\":2,\"z\":3}", converter));
            Assert.Null(JsonConvert.DeserializeObject<Vector3D?>("null", converter));
            Assert.ThrowsAny<Exception>(() => JsonConvert.DeserializeObject<Vector3D>("{\"X\":1,\"Y\":2}", converter));
        }
    }
}
