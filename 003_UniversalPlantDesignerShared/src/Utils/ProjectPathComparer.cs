/*
 * String comparer that treats two project folder paths as equal when PathHelper.ArePathsEqual
 * does. It is meant to be used through Instance as a dictionary or set key comparer.
 */
using System.Collections.Generic;

namespace UniversalPlantDesignerShared.Utils
{
    public class ProjectPathComparer : IEqualityComparer<string>
    {
        public static readonly ProjectPathComparer Instance = new ProjectPathComparer();

        private ProjectPathComparer()
        {
        }

        public bool Equals(string x, string y)
        {
            return PathHelper.ArePathsEqual(x, y, PathHelper.PathType.Folder);
        }

        /// <summary>
        /// Upper-casing gives paths that differ only in case the same hash, which is needed where
        /// equality ignores case on Windows. On other platforms such paths are unequal but share a
        /// hash, which a hash code allows.
        /// </summary>
        public int GetHashCode(string obj)
        {
            // There is no need to dereference - it is already an absolute path.
            return PathHelper.ConvertPathToAbsolutePath(obj, PathHelper.PathType.Folder).ToUpperInvariant().GetHashCode();
        }
    }
}
