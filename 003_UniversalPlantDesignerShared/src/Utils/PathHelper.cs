/*
 * Normalizes file and folder paths to absolute URI strings and back to readable form, and compares
 * them. Conversions go through UriFactory.Create. On any exception the input is returned
 * unchanged, so the convert methods never throw. ArePathsEqual compares the normalized forms and
 * ignores case only for file URIs on Windows.
 */
using System;
using System.IO;

namespace UniversalPlantDesignerShared.Utils
{
    public static class PathHelper
    {
        public enum PathType
        {
            Undefined,
            Folder,
            File
        }

        public static string ConvertPathToAbsolutePath(string path, PathType pathType)
        {
            try
            {
                Uri uri;
                if (pathType == PathType.Folder)
                {
                    uri = UriFactory.Create(EnforceEndSlashForFolderPath(path));
                }
                else
                {
                    uri = UriFactory.Create(path);
                }

                return uri.AbsoluteUri;
            }
            catch
            {
                return path;
            }
        }

        public static string ConvertPathToUserFriendlyPath(string path, PathType pathType)
        {
            try
            {
                var absolutePath = pathType == PathType.Folder ? EnforceEndSlashForFolderPath(path) : path;
                var uri = UriFactory.Create(absolutePath);
                // The scheme is read from the input path, not from the converted one. File paths
                // come back as local paths such as "C:\Models\"; other paths come back as absolute
                // URIs.
                return IsFileSchemePath(path) ? UriFactory.Create(uri.AbsoluteUri).LocalPath : uri.AbsoluteUri;
            }
            catch
            {
                return path;
            }
        }

        /// <summary>
        /// Produces a loadable URI string. Every '#' becomes %23, including in http and https
        /// paths, which are otherwise kept as they are.
        /// </summary>
        public static string AddUriProtocol(string pathToLoad)
        {
            var pathHasUriProtocol =
                pathToLoad.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                pathToLoad.StartsWith("https://", StringComparison.OrdinalIgnoreCase);

            // escapes '#' char only for Unity, which does not accept '#' for network references.
            // due to removal of string.Escape, now escape String manually
            pathToLoad = pathToLoad.Replace("#", "%23");

            if (pathHasUriProtocol)
            {
                return pathToLoad;
            }

            if (pathToLoad.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
            {
                pathToLoad = @"file://" + pathToLoad.Substring(2);
            }
            else if (!pathToLoad.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                if (pathToLoad.StartsWith("/"))
                {
                    pathToLoad = @"file://" + pathToLoad;
                }
                else
                {
                    pathToLoad = @"file:///" + pathToLoad;
                }
            }

            return pathToLoad;
        }

        public static bool ArePathsEqual(string pathA, string pathB, PathType pathType)
        {
            try
            {
                var pathAAbsolute = ConvertPathToAbsolutePath(pathA, pathType);
                var pathBAbsolute = ConvertPathToAbsolutePath(pathB, pathType);
                // Case is ignored only on Windows and only when both sides are file URIs. Web URIs
                // and paths on other platforms compare exactly.
                if (IsWindowsPlatform() && IsFileSchemePath(pathAAbsolute) && IsFileSchemePath(pathBAbsolute))
                {
                    return string.Equals(pathAAbsolute, pathBAbsolute, StringComparison.OrdinalIgnoreCase);
                }

                return string.Equals(pathAAbsolute, pathBAbsolute, StringComparison.Ordinal);
            }
            catch
            {
                // Reached when a converted path can't be parsed again to read its scheme; falls
                // back to plain string equality.
                return pathA == pathB;
            }
        }

        private static bool IsFileSchemePath(string path)
        {
            var scheme = UriFactory.Create(path).Scheme;
            return string.Equals(scheme, "file", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsWindowsPlatform()
        {
            return Path.DirectorySeparatorChar == '\\';
        }

        private static string EnforceEndSlashForFolderPath(string path)
        {
            // All trailing slashes are trimmed before one is added, so an AbsoluteUri ending in
            // "a//" ends in "a/".
            return UriFactory.Create(path).AbsoluteUri.TrimEnd('/') + "/";
        }
    }
}
