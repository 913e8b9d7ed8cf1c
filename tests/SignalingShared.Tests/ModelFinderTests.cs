/*
 * Tests model discovery against a throwaway folder tree: the constructor creates a unique temp
 * folder, each test fills it with zero-filled files, and Dispose deletes it. Every test goes
 * through Find, which wraps the search paths in options and runs FindModelsAsync. A local model is
 * a folder whose data subfolder holds a projectInfo.bytes file, matched without regard to case,
 * except under a catalogue folder. Web URLs are listed without being visited, unusable paths only
 * add a warning, and trailing separators are trimmed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Signaling.Shared;
using Signaling.Shared.Data;
using Xunit;

namespace SignalingShared.Tests
{
    public class ModelFinderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "modelfinder-" + Guid.NewGuid().ToString("N"));

        public ModelFinderTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            // The delete is recursive, so every file and folder a test added goes with it.
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Files hold only zero bytes, so the given length is the only thing that affects the model
        /// sizes the finder adds up.
        /// </summary>
        private void AddFile(string relativePath, int bytes)
        {
            var path = Path.Combine(_root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[bytes]);
        }

        /// <summary>
        /// The token source is never cancelled. With suppressSizeCheck set, the finder reports -1
        /// instead of a folder size.
        /// </summary>
        private static Task<ModelFinder.ModelFinderResult> Find(bool suppressSizeCheck, params string[] paths)
        {
            var options = new ModelFinder.ModelFinderOptions { ModelSearchPaths = paths, SuppressLocalSizeCheck = suppressSizeCheck };
            return new ModelFinder(options).FindModelsAsync(new CancellationTokenSource());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task FindsModelFoldersAndSkipsCatalogue(bool suppressSizeCheck)
        {
            // A's marker (3 bytes) plus model.bin (4 bytes) gives the expected size of 7.
            AddFile("A/data/projectInfo.bytes", 3);
            AddFile("A/model.bin", 4);
            // Nested one level deeper and spelled in other case, this is still found as model B.
            AddFile("group/B/Data/PROJECTINFO.bytes", 1);
            // Has a valid marker but sits under catalogue, so C must not be listed.
            AddFile("catalogue/C/data/projectInfo.bytes", 1);
            // D has a data folder but no projectInfo.bytes, so it is not a model.
            AddFile("D/data/other.bytes", 1);

            // the same folder twice still lists each model once
            var result = await Find(suppressSizeCheck, _root, _root);

            var models = result.Models.OrderBy(m => m.name).ToList();
            Assert.Equal(new[] { "A", "B" }, models.Select(m => m.name));
            // The path is the folder's file URI with no trailing slash.
            Assert.Equal(new Uri(Path.Combine(_root, "A")).AbsoluteUri, models[0].path);
            Assert.Equal(suppressSizeCheck ? -1 : 7, models[0].size);
            Assert.Equal(_root, models[0].sourceSearchPath);
            // Size-scan notes are the only warnings allowed.
            Assert.Empty(result.Warnings.Where(w => !w.StartsWith("Scanning directory of size:")));
        }

        [Theory]
        [InlineData("https://127.0.0.1/models/Plant%20X+One", "Plant X+One")]
        [InlineData("https://127.0.0.1/models/Plant/", "Plant")]
        public async Task ListsWebModelsWithoutVisitingThem(string url, string name)
        {
            // The name is the last URL segment unescaped ("%20" becomes a space, "+" is kept). The
            // path loses a trailing slash, and the size stays -1 because nothing is fetched.
            var model = Assert.Single((await Find(false, url)).Models);

            Assert.Equal(name, model.name);
            Assert.Equal(url.TrimEnd('/'), model.path);
            Assert.Equal(-1, model.size);
        }

        [Theory]
        [InlineData("models/relative", "Can't parse model path: models/relative.")]
        [InlineData("ftp://127.0.0.1/models", "Unsupported uri scheme: ftp")]
        [InlineData("http://127.0.0.1/a b", "Skipping URL http://127.0.0.1/a b as it is malformed")]
        public async Task WarnsAboutPathsItCannotUse(string path, string warning)
        {
            var result = await Find(false, path);

            Assert.Empty(result.Models);
            // Each bad path gives exactly one warning, and only its beginning is compared.
            Assert.StartsWith(warning, Assert.Single(result.Warnings));
        }

        [Theory]
        [InlineData("/a/b/", "file:///a/b")]
        [InlineData("relative/b/", "relative/b")]
        [InlineData(null, null)]
        public void TrimEndingDirectorySeparator(string path, string expected)
        {
            // An absolute path becomes a file URI without the trailing slash. A relative path is
            // only trimmed, and null comes back as null.
            Assert.Equal(expected, LocalModelData.TrimEndingDirectorySeparator(path));
        }
    }
}
