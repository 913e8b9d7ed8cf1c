/*
 * Round-trips SerializationContainer through its zip form: containers are built in memory,
 * serialized to a byte array and parsed back. The tests cover nested dependencies and how their
 * keys are renamed, file keys that look like the container folder, the info.json entry read as the
 * viewer API's metadata type, the required Info and Content, and an archive that is refused.
 * Serialize takes an optional callback, which the helper here passes through unchanged.
 */
using System;
using System.IO;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using UniversalPlantDesignerShared.SerializationContainer;
using ApiMetadata = UniversalPlantViewerApi.Model.Parameter.ApiMetadata;
using Xunit;
using Container = UniversalPlantDesignerShared.SerializationContainer.SerializationContainer;

namespace UniversalPlantDesignerShared.Tests
{
    public class SerializationContainerTests
    {
        /// <summary>
        /// Every test container is a version 2 Sketch, so metadata round trips can be checked
        /// against fixed values.
        /// </summary>
        private static Container Make(string name, string content)
        {
            return new Container { Info = new Metadata { Name = name, FeatureType = FeatureTypes.Sketch, MajorVersion = 2 }, Content = content };
        }

        /// <summary>
        /// Returns everything written to the stream, which the parse calls below read back as a
        /// complete archive.
        /// </summary>
        private static byte[] Serialize(Container container, Action preClose = null)
        {
            var stream = new MemoryStream();
            container.Serialize(stream, preClose);
            return stream.ToArray();
        }

        [Fact]
        public void NestedContainersRoundTrip()
        {
            var root = Make("root", "{\"a\":1}");
            root.FileDependencies["sub/a.bin"] = new byte[] { 1, 2 };
            root.PreviewFiles["p.png"] = new byte[] { 3 };
            var pump = Make("pump", "pump content");
            pump.FileDependencies["b.bin"] = new byte[] { 4 };
            pump.Dependencies["valve"] = Make("valve", "valve content");
            root.Dependencies["pu/mp"] = pump;
            // Once '/' and '\\' become '_', both keys read PU_MP in some letter case. The later
            // key therefore gets a '(1)' suffix, so the clash check ignores case while each name
            // keeps its own letters.
            root.Dependencies["PU\\MP"] = Make("other", "other content");
            var preCloseCalls = 0;

            var parsed = Container.Parse(new MemoryStream(Serialize(root, () => preCloseCalls++)));

            // The callback runs once for the whole archive, not once per nested container.
            Assert.Equal(1, preCloseCalls);
            Assert.Equal("{\"a\":1}", parsed.Content);
            Assert.Equal(("root", FeatureTypes.Sketch, 2), (parsed.Info.Name, parsed.Info.FeatureType, parsed.Info.MajorVersion));
            // File keys keep their '/' separators; only dependency keys are rewritten.
            Assert.Equal(new byte[] { 1, 2 }, parsed.FileDependencies["sub/a.bin"]);
            Assert.Equal(new byte[] { 3 }, parsed.PreviewFiles["p.png"]);
            Assert.Equal(new[] { "pu_mp", "PU_MP(1)" }, parsed.Dependencies.Keys);
            var parsedPump = parsed.Dependencies["pu_mp"];
            Assert.Equal("pump content", parsedPump.Content);
            Assert.Equal(new byte[] { 4 }, parsedPump.FileDependencies["b.bin"]);
            Assert.Equal("valve content", parsedPump.Dependencies["valve"].Content);
            Assert.Equal("other", parsed.Dependencies["PU_MP(1)"].Info.Name);
        }

        [Fact]
        public void FileKeysMayHoldAContainersFolder()
        {
            var root = Make("root", "r");
            root.FileDependencies["containers/x.bin"] = new byte[] { 1 };
            var child = Make("child", "c");
            child.PreviewFiles["containers/p.png"] = new byte[] { 2 };
            root.Dependencies["child"] = child;

            var parsed = Container.Parse(new MemoryStream(Serialize(root)));

            Assert.Equal(new byte[] { 1 }, parsed.FileDependencies["containers/x.bin"]);
            Assert.Equal(new byte[] { 2 }, parsed.Dependencies["child"].PreviewFiles["containers/p.png"]);
            // A file under a 'containers/' key is not taken for a nested container, so the root
            // still has just its one child.
            Assert.Single(parsed.Dependencies);
        }

        [Fact]
        public void InfoFileReadsAsTheApiMetadata()
        {
            var root = Make("root", "r");
            root.Info.Identifier = Guid.NewGuid();
            root.Info.CreatedDate = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);

            var stream = new MemoryStream();
            // Besides writing the stream, Serialize returns a text summary of the metadata.
            Assert.Contains("Name: root, FeatureType: Sketch", root.Serialize(stream, null));
            var archive = new ZipFile(new MemoryStream(stream.ToArray()));
            var info = new StreamReader(archive.GetInputStream(archive.GetEntry("info.json"))).ReadToEnd();
            // info.json must stay readable as the viewer API's ApiMetadata, so both types have to
            // keep the same property names and FeatureType numbers.
            var apiInfo = JsonConvert.DeserializeObject<ApiMetadata>(info);

            Assert.Equal((root.Info.Identifier, "root", 2, root.Info.CreatedDate), (apiInfo.Identifier, apiInfo.Name, apiInfo.MajorVersion, apiInfo.CreatedDate));
            Assert.Equal((int)FeatureTypes.Sketch, (int)apiInfo.FeatureType);
        }

        [Fact]
        public void ObsoleteCataloguePlacementNamesItsOwnValue()
        {
            var message = typeof(FeatureTypes).GetField("CataloguePlacement").GetCustomAttribute<ObsoleteAttribute>().Message;
#pragma warning disable CS0618
            Assert.Contains($"(or its ID {(int)FeatureTypes.CataloguePlacement})", message);
#pragma warning restore CS0618
        }

        [Fact]
        public void SerializeNeedsInfoAndContent()
        {
            // A missing Info and a missing Content each throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new Container { Content = "c" }.Serialize(new MemoryStream(), null));
            Assert.Throws<ArgumentNullException>(() => new Container { Info = new Metadata() }.Serialize(new MemoryStream(), null));
        }

        [Fact]
        public void ParseRefusesAnArchiveWithoutInfo()
        {
            var stream = new MemoryStream();
            using (var zip = new ZipOutputStream(stream))
            {
                zip.PutNextEntry(new ZipEntry("content.json"));
                zip.Write(new byte[] { 65 }, 0, 1);
            }

            var input = new MemoryStream(stream.ToArray());
            // An archive with content.json but no info.json is refused, and the input stream is
            // closed even on that failure.
            Assert.Throws<ArgumentException>(() => Container.Parse(input));
            Assert.False(input.CanRead);
        }
    }
}
