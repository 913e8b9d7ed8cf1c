/*
 * Stores a tree of containers in one zip archive and rebuilds the tree from it. Serialize writes
 * each container recursively: its text as content.json, its Metadata as indented JSON in
 * info.json, its binary files under files/ and previews/, and each child container under
 * containers/<name>/. Parse reads every file entry and splits its path with GetPathInfo into the
 * owning container's path and the folder inside that container. It fills one container per
 * container path, then attaches each non-root container to its parent's Dependencies. All three
 * dictionaries compare keys ignoring case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using UniversalPlantDesignerShared.Utils;

namespace UniversalPlantDesignerShared.SerializationContainer
{
	public class SerializationContainer
	{
		private const string _keyFilesFolder = "files";
		private const string _keyContainersFolder = "containers";
		private const string _keyContentFile = "content.json";
		private const string _keyInfoFile = "info.json";
		private const string _keyPreviewFolder = "previews";
		
		private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings()
		{
			TypeNameHandling = TypeNameHandling.None,
			Formatting = Formatting.Indented
		};

		public Metadata Info { get; set; }

		public string Content { get; set; }

		public Dictionary<string, SerializationContainer> Dependencies { get; set; }
			= new Dictionary<string, SerializationContainer>(StringComparer.OrdinalIgnoreCase);

		public Dictionary<string, byte[]> FileDependencies { get; set; }
			= new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		public Dictionary<string, byte[]> PreviewFiles { get; set; }
			= new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Only the root's Info and Content are checked here. The callback runs after every entry
		/// is written but before the zip stream is closed. The returned string is a readable
		/// summary of Info and Content, not the archive.
		/// </summary>
		public string Serialize(Stream outStream, Action preCloseCallback)
		{
			ZipOutputStream zipStream = new ZipOutputStream(outStream);
			if (outStream == null)
			{
				throw new ArgumentNullException(nameof(outStream));
			}

			if (Info == null)
			{
				throw new ArgumentNullException(nameof(Info));
			}

			if (Content == null)
			{
				throw new ArgumentNullException(nameof(Content));
			}

			string retString =
				$"Storing state: {Environment.NewLine}{Info}{Environment.NewLine}{Content}";

			// Deflate level on SharpZipLib's 0 to 9 scale, a middle trade between speed and size.
			zipStream.SetLevel(6);

			SerializeContainer(zipStream, this, "");
			if (preCloseCallback != null)
			{
				preCloseCallback();
			}
			zipStream.Close();

			return retString;
		}

		private static void SerializeContainer(ZipOutputStream zipStream, SerializationContainer container, string basePath)
		{
			// Paths are built with the platform separator, and WriteFile's CleanName turns them
			// into zip entry names.
			WriteFile(zipStream, Path.Combine(basePath, _keyContentFile), container.Content.GetBytes());
			WriteFile(zipStream, Path.Combine(basePath, _keyInfoFile), JsonConvert.SerializeObject(container.Info, _jsonSerializerSettings).GetBytes());

			string basePathFiles = Path.Combine(basePath, _keyFilesFolder);
			foreach (var file in container.FileDependencies.EmptyIfNull())
			{
				WriteFile(zipStream, Path.Combine(basePathFiles, file.Key), file.Value);
			}

			string basePathPreviewFiles = Path.Combine(basePath, _keyPreviewFolder);
			foreach (var file in container.PreviewFiles.EmptyIfNull())
			{
				WriteFile(zipStream, Path.Combine(basePathPreviewFiles, file.Key), file.Value);
			}

			string basePathContainers = Path.Combine(basePath, _keyContainersFolder);
			HashSet<string> dependencyNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (var dependency in container.Dependencies.EmptyIfNull())
			{
				// Filtering can map different keys to one folder name, e.g. "a/b" and "a_b" both
				// give "a_b", so CreateUniqueName makes the second "a_b(1)". Parse restores
				// children under these folder names, not the original keys.
				string name = FilterIllegalPathCharacters(dependency.Key);
				name = CreateUniqueName(name, dependencyNames);
				SerializeContainer(zipStream, dependency.Value, Path.Combine(basePathContainers, name));
			}
		}

		/// <summary>
		/// Suffixes always build on the original name: with "x" and "x(1)" taken, it tries x, then
		/// x(1), then returns and records x(2).
		/// </summary>
		private static string CreateUniqueName(string originalName, ISet<string> dependencyNames)
		{
			int i = 1;
			string name = originalName;
			while (dependencyNames.Contains(name))
			{
				name = $"{originalName}({i++})";
			}

			dependencyNames.Add(name);

			return name;
		}

		private static string FilterIllegalPathCharacters(string name)
		{
			var chars = Path.GetInvalidFileNameChars();

			var sb = new StringBuilder(name);
			foreach (char invalidPathChar in chars)
			{
				sb.Replace(invalidPathChar, '_');
			}
			// On Linux '\\' is a valid file name character, but the zip turns it into a folder.
			sb.Replace('\\', '_');

			return sb.ToString();
		}

		/// <summary>
		/// Each entry is written whole from the array, with Size set up front from its length.
		/// </summary>
		private static void WriteFile(ZipOutputStream zipStream, string name, byte[] content)
		{
			name = ZipEntry.CleanName(name);

			var entry = new ZipEntry(name)
			{
				Size = content.Length
			};
			zipStream.PutNextEntry(entry);
			zipStream.Write(content, 0, content.Length);
			zipStream.CloseEntry();
		}

		/// <summary>
		/// Result of GetPathInfo: which container an entry belongs to, the folder within that
		/// container, and the file name.
		/// </summary>
		public class PathInfo
		{
			public string ContainerPath { get; set; }
			public string InternalPath { get; set; }
			public string FileName { get; set; }
			public override string ToString()
			{
				return $"{nameof(ContainerPath)}: {ContainerPath} - " +
				       $"{nameof(InternalPath)}: {InternalPath} - " +
				       $"{nameof(FileName)}: {FileName}";
			}
		}

		public static PathInfo GetPathInfo(string entryPath)
		{
			var path = Path.GetDirectoryName(entryPath);
			if (path == null)
			{
				path = "";
			}
			var fileName = Path.GetFileName(entryPath) ?? "";
			// Folders are walked from the outermost inward: each "containers" folder and the child
			// name after it belong to the container path, and the first other folder starts this
			// container's own path, so a "containers" folder inside files/ or previews/ stays
			// there. Example: containers/pump/files/a.bin gives ContainerPath "containers/pump",
			// InternalPath "files". A path ending in "containers" (a container's own path, the file
			// name being the child name) is all container path.
			List<string> folderNames = path.Split(Path.DirectorySeparatorChar).ToList();

			int containerFolderCount = 0;
			while (containerFolderCount < folderNames.Count &&
			       folderNames[containerFolderCount].Equals(_keyContainersFolder, StringComparison.OrdinalIgnoreCase))
			{
				containerFolderCount = Math.Min(containerFolderCount + 2, folderNames.Count);
			}

			// Whatever follows the container part is internal. A root entry such as content.json
			// has directory "", which splits into one empty name, so both paths come out "" and
			// the entry maps to the root container.
			int internalFolderCount = folderNames.Count - containerFolderCount;


			return new PathInfo()
			{
				FileName = fileName,
				ContainerPath = String.Join(Path.DirectorySeparatorChar.ToString(), folderNames.Take(folderNames.Count - internalFolderCount).ToArray()),
				InternalPath = String.Join(Path.DirectorySeparatorChar.ToString(), folderNames.ToArray().Skip(folderNames.Count - internalFolderCount).ToArray()),
			};
		}

		/// <summary>
		/// The stream is disposed in every case, failures included, so the caller gives up
		/// ownership of it.
		/// </summary>
		public static SerializationContainer Parse(Stream stream)
		{
			var rootContainer = new SerializationContainer();

			ZipFile zipFile = null;
			try
			{
				zipFile = new ZipFile(stream);

				// Keyed by container path; the empty key is the root, so root-level entries land
				// there.
				var tree = new Dictionary<string, SerializationContainer>()
				{
					{ "", rootContainer}
				};

				foreach (ZipEntry entry in zipFile)
				{
					if (!entry.IsFile)
						continue;

					PathInfo pathInfo = GetPathInfo(entry.Name);

					SerializationContainer currentDirectoryEntry;
					if (!tree.TryGetValue(pathInfo.ContainerPath, out currentDirectoryEntry))
					{
						currentDirectoryEntry = new SerializationContainer();
						tree.Add(pathInfo.ContainerPath, currentDirectoryEntry);
					}

					Stream inputStream = zipFile.GetInputStream(entry);

					if (pathInfo.InternalPath.StartsWith(_keyContainersFolder, StringComparison.OrdinalIgnoreCase))
					{ }
					else if (pathInfo.InternalPath.StartsWith(_keyFilesFolder, StringComparison.OrdinalIgnoreCase))
					{
						string key = GetKey(pathInfo, _keyFilesFolder);

						// Dictionary.Add throws ArgumentException when two entries give the same
						// key ignoring case.
						currentDirectoryEntry.FileDependencies.Add(key, inputStream.GetBytes());
					}
					else if (pathInfo.InternalPath.StartsWith(_keyPreviewFolder, StringComparison.OrdinalIgnoreCase))
					{
						string key = GetKey(pathInfo, _keyPreviewFolder);

						currentDirectoryEntry.PreviewFiles.Add(key, inputStream.GetBytes());
					}
					else if (pathInfo.FileName.Equals(_keyContentFile, StringComparison.OrdinalIgnoreCase))
					{
						currentDirectoryEntry.Content = inputStream.GetText();
					}
					else if (pathInfo.FileName.Equals(_keyInfoFile, StringComparison.OrdinalIgnoreCase))
					{
						currentDirectoryEntry.Info = JsonConvert.DeserializeObject<Metadata>(inputStream.GetText());
					}
				}

				// Links children to parents. Example: key "containers/pump/containers/valve" gives
				// ContainerPath "containers/pump/containers" and FileName "valve". Cutting the
				// trailing "containers" and then the separator leaves "containers/pump", and that
				// container gets the child under "valve". For "containers/pump" the cut leaves "",
				// the root.
				foreach (var item in tree)
				{
					if (item.Key == "")
					{
						continue;
					}

					PathInfo pathInfo = GetPathInfo(item.Key);
					string basePath = pathInfo.ContainerPath.Substring(0, pathInfo.ContainerPath.Length - _keyContainersFolder.Length);

					if (basePath.Length > 0 && basePath.LastIndexOf(Path.DirectorySeparatorChar) == basePath.Length - 1)
					{
						basePath = basePath.Substring(0, basePath.Length - 1);
					}

					// The parent must be in the tree, which happens only if it had at least one
					// file entry; archives from Serialize give every container content.json and
					// info.json.
					tree[basePath].Dependencies.Add(pathInfo.FileName, item.Value);
				}

			}
			finally
			{
				zipFile?.Close();
				stream.Dispose();
			}

			// Checked after the stream is closed; an archive without a root info.json is rejected.
			if (rootContainer.Info == null)
			{
				throw new ArgumentException("Invalid container format");
			}
			return rootContainer;
		}

		/// <summary>
		/// Example: InternalPath "files/sub" and FileName "a.bin" give tail "/sub", then "sub",
		/// then key "sub/a.bin"; InternalPath "files" gives just "a.bin".
		/// </summary>
		private static string GetKey(PathInfo pathInfo, string folderName)
		{
			string pathTail = pathInfo.InternalPath.Substring(folderName.Length);
			if (pathTail.IndexOf(Path.DirectorySeparatorChar) == 0)
			{
				pathTail = pathTail.Substring(1);
			}

			return Path.Combine(pathTail, pathInfo.FileName);
		}
	}
}
