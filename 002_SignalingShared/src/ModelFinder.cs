/*
 * Scans a list of search paths for model folders and returns them with any warnings.
 * FindModelsAsync walks the paths in order on one thread-pool task. It records http and https URLs
 * as they are, walks file URIs (plain absolute paths included) with the recursive TreeScan, and
 * turns anything else into a warning. A folder counts as a model when it has a child named data
 * holding projectInfo.bytes. Results and warnings collect in per-instance lists that drop
 * duplicates and are never cleared, so a second call on the same finder returns the first call's
 * entries too.
 */
using Signaling.Shared.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using File = System.IO.File;

namespace Signaling.Shared
{
    public class ModelFinder
    {
        public class ModelFinderOptions
        {
            public IEnumerable<string> ModelSearchPaths;
            public bool SuppressLocalSizeCheck;
        }

        public class ModelFinderResult
        {
            public IEnumerable<LocalModelData> Models;
            public IEnumerable<string> Warnings;
        }

        private readonly ModelFinderOptions _modelFinderOptions;
        private readonly List<LocalModelData> _modelPaths;
        private readonly List<string> _warnings;

        public ModelFinder(ModelFinderOptions modelFinderOptions)
        {
            _modelFinderOptions = modelFinderOptions;
            _warnings = new List<string>();
            _modelPaths = new List<LocalModelData>();
        }

        /// <summary>
        /// The token goes only to Task.Run, which checks it before the delegate starts, and the
        /// loop never reads it once scanning runs. If the token is already cancelled, the await
        /// below throws TaskCanceledException.
        /// </summary>
        public async Task<ModelFinderResult> FindModelsAsync(CancellationTokenSource cancellationTokenSource)
        {
            var scanTask = Task.Run(
                async () =>
                {
                    foreach (var processedModelPath in _modelFinderOptions.ModelSearchPaths)
                    {
                        // Kept apart from processedModelPath: modelPath may be turned into its
                        // local form, while the original string is what each model found under it
                        // records as its source search path.
                        var modelPath = processedModelPath;

                        // take the path, verify if we have url for network path:
                        if (Uri.TryCreate(modelPath, UriKind.Absolute, out var uri))
                        {
                            if (uri.Scheme == Uri.UriSchemeFile)
                            {
                                modelPath = uri.LocalPath;
                            }
                            else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                            {
                                if (Uri.IsWellFormedUriString(processedModelPath, UriKind.Absolute))
                                {
                                    LocalModelData data = new LocalModelData(
                                        uri.AbsoluteUri,
                                        BuildModelNameFromPath(uri.Segments),
                                        -1,
                                        null,
                                        processedModelPath
                                    );

                                    AddModelDataToList(data);
                                }
                                else
                                {
                                    AddWarningToList("Skipping URL " + processedModelPath + " as it is malformed");
                                }

                                continue;
                            }
                            else
                            {
                                AddWarningToList($"Unsupported uri scheme: {uri.Scheme}, for model path {uri}.");
                                continue;
                            }
                        }
                        else
                        {
                            // Reached for relative paths and any other text that is not an
                            // absolute URI.
                            AddWarningToList("Can't parse model path: " + modelPath + ".");
                            continue;
                        }

                        DirectoryInfo baseDir;
                        try
                        {
                            // DirectoryInfo rejects malformed paths here; a well-formed path that
                            // does not exist passes and is dropped silently by TreeScan.
                            baseDir = new DirectoryInfo(modelPath);
                        }
                        catch (Exception)
                        {
                            AddWarningToList("Invalid local model path: " + modelPath);
                            continue;
                        }

                        await TreeScan(baseDir, processedModelPath);
                    }
                },
                cancellationTokenSource.Token
            );

            // With one task this just awaits the scan; exceptions not caught inside TreeScan
            // surface here.
            await Task.WhenAll(scanTask);

            // The result holds the finder's own lists, not copies, so later calls on this instance
            // change what an earlier result shows.
            lock (_modelPaths)
            {
                return new ModelFinderResult
                {
                    Warnings = _warnings,
                    Models = _modelPaths
                };
            }
        }

        private void AddModelDataToList(LocalModelData modelData)
        {
            lock (_modelPaths)
            {
                // Contains uses LocalModelData equality on the normalized path. When two search
                // paths overlap, the first one to reach a model keeps it, along with its
                // sourceSearchPath.
                if (!_modelPaths.Contains(modelData))
                {
                    _modelPaths.Add(modelData);
                }
            }
        }

        private void AddWarningToList(string error)
        {
            lock (_warnings)
            {
                if (!_warnings.Contains(error))
                {
                    _warnings.Add(error);
                }
            }
        }

        private async Task TreeScan(DirectoryInfo baseDir, string modelPath)
        {
            if (!baseDir.Exists)
            {
                return;
            }

            // One try covers both loops, so an exception part way through stops the rest of this
            // directory, its recursion included, while the caller's loop goes on.
            try
            {
                foreach (var subDir in baseDir.GetDirectories())
                {
                    if (string.Equals(subDir.Name, "catalogue", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Example: for C:\Models\Car\Data\projectInfo.bytes, TreeScan(C:\Models\Car)
                    // sees the Data child and records C:\Models\Car under the name "Car"; the Data
                    // folder itself is not the model.
                    if (string.Equals(subDir.Name, "data", StringComparison.OrdinalIgnoreCase))
                    {
                        // Find project info - skip directory if this doesn't exist
                        FileInfo projectInfo = subDir.EnumerateFiles().FirstOrDefault(file =>
                            String.Equals(file.Name, "projectInfo.bytes", StringComparison.OrdinalIgnoreCase));

                        if (projectInfo == null)
                        {
                            continue;
                        }

                        // The base directory is where the UPV exists, the subDir is typically the Content or standard Windows directory which we don't want to target
                        string path = baseDir.FullName;

                        if (Uri.TryCreate(path, UriKind.Absolute, out var uri))
                        {
                            long size = await GetDirectorySizeAsync(baseDir);
                            DateTime lastModificationTime = projectInfo.LastWriteTimeUtc;
                            LocalModelData data = new LocalModelData(path, BuildModelNameFromPath(uri.Segments),
                                size, lastModificationTime, modelPath);
                            AddModelDataToList(data);
                        }
                        else
                        {
                            AddWarningToList("Skipping model [" + path + "]. Can't create Uri scheme.");
                        }
                    }
                }

                // Recursion goes into every child except catalogue, including data folders and the
                // folders of a model already recorded, so nested models are found as well.
                foreach (var subDir in baseDir.GetDirectories())
                {
                    if (string.Equals(subDir.Name, "catalogue", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    await TreeScan(subDir, modelPath);
                }
            }
            catch (DirectoryNotFoundException)
            {
                // Ignore DirectoryNotFoundException - broken junctions etc.
            }
            catch (IOException)
            {
                // Ignore IOExceptions - Broken junction points with alternate data streams
                // InvalidDataException is a subclass of IOException
            }
            catch (System.UnauthorizedAccessException exception)
            {
                // Only access errors reach the warnings; the two catches above drop their errors
                // silently.
                AddWarningToList(
                    $@"UnauthorizedAccessException in [{baseDir.FullName}] 
                        - This might happen occasionally 
                        - Make sure the service has access to the watched directories:
                        {Environment.NewLine}{exception}{Environment.NewLine}{exception.StackTrace}"
                );
            }
        }

        private string BuildModelNameFromPath(string[] segments)
        {
            var lastSegment = segments.LastOrDefault()?.TrimEnd('/', '\\');
            if (!string.IsNullOrEmpty(lastSegment) && lastSegment != "/" && lastSegment != "\\")
            {
                return Uri.UnescapeDataString(lastSegment);
            }

            return null;
        }

        private async Task<long> GetDirectorySizeAsync(DirectoryInfo dirInfo)
        {
            // -1 marks an unknown size without touching the disk; URL entries use the same value.
            if (_modelFinderOptions.SuppressLocalSizeCheck)
            {
                return -1;
            }

            DateTime start = DateTime.UtcNow;
            // Sums the length of every file under the directory, at all depths, on a pool thread;
            // an exception here propagates into TreeScan's catches.
            long size = await Task.Run(() => { return dirInfo.EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length); });

            var timeTakenToScan = (DateTime.UtcNow - start).TotalMilliseconds;
            // Scans over 500 ms add a warning; because the message includes size and time, such
            // warnings rarely merge as duplicates.
            if (timeTakenToScan > 500)
            {
                AddWarningToList($"Scanning directory of size:{size} took:{timeTakenToScan} milliseconds for {dirInfo.FullName}. Consider blocking");
            }

            return size;
        }
    }
}
