/*
 * Builds Uri objects from model paths in file, UNC and web form. Create handles a single string.
 * CreateWithoutQueryParams normalizes a model path through PathHelper and Create, and the
 * QueryParameters overload adds a query on top of that. BuildWebServicesModelUri re-escapes an
 * already absolute URI.
 */
using System;
using System.IO;
using System.Linq;

namespace UniversalPlantDesignerShared.Utils
{
    public static class UriFactory
    {
        public static bool TryCreate(string path, UriKind uriKind, out Uri uri)
        {
            return Uri.TryCreate(path, uriKind, out uri);
        }

        /// <summary>
        /// new Uri throws on relative or malformed input. escapeHashtag turns '#' into %23, so the
        /// text after it stays in the path instead of starting a fragment.
        /// </summary>
        public static Uri Create(string path, bool escapeHashtag = false)
        {
            var pathToLoad = path;
            if (escapeHashtag)
            {
                pathToLoad = EscapeHashtag(pathToLoad);
            }

            if (pathToLoad.StartsWith("//"))
            {
                pathToLoad = "file:" + pathToLoad;
            }

            return new Uri(pathToLoad);
        }

        public static string EscapeHashtag(string path)
        {
            return path.Replace("#", "%23");
        }

        /// <summary>
        /// Without query args the normalized URI is returned as is. Otherwise UriBuilder sets the
        /// query, replacing any query the path already had.
        /// </summary>
        public static Uri Create(string path, QueryParameters queryArgs)
        {
            Uri uri = CreateWithoutQueryParams(path);

            if (queryArgs != null && queryArgs.Any())
            {
                return new UriBuilder(uri) { Query = queryArgs.QueryString }.Uri;
            }

            return uri;
        }

        public static Uri CreateWithoutQueryParams(string modelPath)
        {
            Uri modelUri;

            if (!TryCreate(modelPath, UriKind.Absolute, out modelUri))
            {
                if (!modelPath.StartsWith("/") || !TryCreate("file://" + modelPath, UriKind.Absolute, out modelUri))
                {
                    throw new ArgumentException("Illegal modelPath argument [" + modelPath + "]! Uri creation failed");
                }
            }

            // we need to unescape all previous escaped URLs, otherwise % and % char is lost
            var escapedUriString = Uri.EscapeUriString(Uri.UnescapeDataString(Uri.UnescapeDataString(modelUri.AbsoluteUri)));

            Uri uri;
            // Non-file URIs that still contain '#' are converted as files, with the '#' left as
            // is. All others are converted with PathType.Folder, which appends a trailing '/' when
            // it succeeds, and then get '#' escaped to %23.
            if (!modelUri.IsFile && escapedUriString.Contains("#"))
            {
                uri = Create(PathHelper.ConvertPathToAbsolutePath(escapedUriString, PathHelper.PathType.File));
            }
            else
            {
                uri = Create(PathHelper.ConvertPathToAbsolutePath(escapedUriString, PathHelper.PathType.Folder), true);
            }

            return uri;
        }

        public static Uri BuildWebServicesModelUri(string modelPath)
        {
            // Relative or malformed input throws UriFormatException here.
            var modelUri = new Uri(modelPath, UriKind.Absolute);

            // The unescaping is done twice and the escaping once, so the result is escaped
            // exactly once. resultUri is null if TryCreate fails.
            Uri.TryCreate(Uri.EscapeUriString(Uri.UnescapeDataString(Uri.UnescapeDataString(modelUri.AbsoluteUri))), UriKind.Absolute, out var resultUri);

            return resultUri;
        }
    }
}
