/*
 * Normalizes API command strings of the form "upvapi:..." into a model path plus an optional
 * query. StripAPIProtocol removes the scheme prefix. StripProtocolInternal then separates the path
 * from the query at the first '?' and passes only the path to FixInvalidPaths, so the query text
 * is never rewritten. ParseQuery splits a path into model and condition at the first '?'.
 * FixInvalidPaths is public as well and works on text that carries no query.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace UniversalPlantDesignerShared.Utils
{
    public static class ApiCommandHelper
    {
        /// <summary>
        /// Result of ParseQuery; both fields are null when the input was null.
        /// </summary>
        public struct SplittedQuery
        {
            public string Model;
            public string Condition;
        }

        /// <summary>
        /// Splits at the first '?' only, so "a?b?c" gives Model "a" and Condition "b?c". With no
        /// '?' the Condition is an empty string rather than null.
        /// </summary>
        public static SplittedQuery ParseQuery(string modelPathWithQuery)
        {
            if (modelPathWithQuery == null)
            {
                return new SplittedQuery();
            }

            var parts = modelPathWithQuery.Split(new char[] { '?' }, 2);

            switch (parts.Length)
            {
                case 1:
                    return new SplittedQuery
                    {
                        Model = parts[0],
                        Condition = ""
                    };
                case 2:
                    return new SplittedQuery
                    {
                        Model = parts[0],
                        Condition = parts[1]
                    };
                default:
                    return new SplittedQuery();
            }
        }

        /// <summary>
        /// Null, empty or whitespace-only input returns null. A string with neither prefix is
        /// returned unchanged, and prefix matching ignores case.
        /// </summary>
        public static string StripAPIProtocol(string modelPath)
        {
            if (IsNullOrWhiteSpace(modelPath))
            {
                return null;
            }

            if (modelPath.StartsWith("upvapi://", StringComparison.InvariantCultureIgnoreCase))
            {
                modelPath = StripProtocolInternal("upvapi://", modelPath);
            }
            else if (modelPath.StartsWith("upvapi:", StringComparison.InvariantCultureIgnoreCase))
            {
                modelPath = StripProtocolInternal("upvapi:", modelPath);
            }

            return modelPath;
        }

        private static string StripProtocolInternal(string apiCall, string modelPath)
        {
            modelPath = modelPath.Substring(apiCall.Length);

            // A bare prefix such as "upvapi:" yields null, like the empty check in
            // StripAPIProtocol.
            if (IsNullOrWhiteSpace(modelPath))
            {
                return null;
            }

            if (modelPath.StartsWith("/?") || modelPath.StartsWith("\\?"))
            {
                // skip empty path definitions, for command calls (e.g. error)
                // strip '/' entirely
                modelPath = modelPath.Substring(1); // remove '/' or '\'
            }
            else if (!modelPath.StartsWith("?"))           // direct command (e.g. error)
            {
                // Text starting with "?" is a pure query and is kept as is. Otherwise the query is
                // cut off here, so only the path goes through FixInvalidPaths and the query is
                // appended again unchanged.
                var parts = modelPath.Split(new char[] { '?' }, 2);
                var pathPart = parts[0];
                var queryPart = string.Empty;

                if (parts.Length > 1)
                {
                    queryPart = "?" + parts[1];
                }

                // remove '/' from path
                modelPath = FixInvalidPaths(pathPart) + queryPart;
            }

            return modelPath;
        }

        /// <summary>
        /// Rewrites a path in stages. It restores a colon dropped after http or https, doubles a
        /// single slash after the scheme, and turns "file:" drive paths into the three-slash form.
        /// Text without a file, http or https scheme is treated as a local or UNC path. All regexes
        /// ignore case.
        /// </summary>
        public static string FixInvalidPaths(string modelPath)
        {
            var httpWithoutColon = new Regex("^http/", RegexOptions.IgnoreCase);
            var httpsWithoutColon = new Regex("^https/", RegexOptions.IgnoreCase);
            if (httpWithoutColon.IsMatch(modelPath))
            {
                modelPath = "http:/" + modelPath.Substring(5);
            }
            else if (httpsWithoutColon.IsMatch(modelPath))
            {
                modelPath = "https:/" + modelPath.Substring(6);
            }

            var httpWithSlash = new Regex(@"^http:/[^/]", RegexOptions.IgnoreCase);
            var httpsWithSlash = new Regex(@"^https:/[^/]", RegexOptions.IgnoreCase);
            // Matches "file:" followed by one slash or backslash and then a non-separator, e.g.
            // "file:/C:/x" or "file:\C:\x".
            var fileWithSlashOrBackSlash = new Regex(@"^file:[/\\][^/\\]", RegexOptions.IgnoreCase);
            var fileNetworkPath = new Regex(@"^file:[/\\][/\\][a-z]:", RegexOptions.IgnoreCase);
            var onlyOneSlashOrBackSlashInSchema = new Regex("^(?:(?:file)|(?:http[s]?)):[\\/\\\\]", RegexOptions.IgnoreCase);
            var windowsUnescapedPath = new Regex("^[a-z]:[\\\\\\/]", RegexOptions.IgnoreCase);

            if (httpWithSlash.IsMatch(modelPath))
            {
                modelPath = "http://" + modelPath.Substring(6);
            }
            else if (httpsWithSlash.IsMatch(modelPath))
            {
                modelPath = "https://" + modelPath.Substring(7);
            }
            else if (fileWithSlashOrBackSlash.IsMatch(modelPath))
            {
                modelPath = modelPath.Replace('\\', '/');
                modelPath = "file://" + modelPath.Substring(6);
            }

            if (fileNetworkPath.IsMatch(modelPath))
            {
                modelPath = modelPath.Replace('\\', '/');
                modelPath = "file:///" + modelPath.Substring(7);
            }

            // This regex also matches two slashes, so any text starting with file:, http: or
            // https: plus a separator skips this block. All other text is percent-decoded.
            if (!onlyOneSlashOrBackSlashInSchema.IsMatch(modelPath))
            {
                modelPath = Uri.UnescapeDataString(modelPath);
                // A decoded path that starts with neither a separator nor a drive letter becomes a
                // network share path: "server/share/m" becomes "\\server\share\m".
                if (!modelPath.StartsWith("/") && !modelPath.StartsWith("\\") && !windowsUnescapedPath.IsMatch(modelPath))
                {
                    modelPath = modelPath.Replace('/', '\\');
                    modelPath = @"\\" + modelPath;
                }
            }

            return modelPath;
        }

        /// <summary>
        /// An empty string counts as whitespace, because All is true when there are no characters.
        /// </summary>
        public static bool IsNullOrWhiteSpace(string value)
        {
            return value == null || value.All(char.IsWhiteSpace);
        }

    }
}
