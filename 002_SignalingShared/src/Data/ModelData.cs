/*
 * Describes models found on disk or at URLs, and the list DTOs that carry them. LocalModelData
 * normalizes its path once in the constructor and bases equality and hashing on that path alone,
 * so two entries with different names, sizes or times but the same location count as one;
 * ModelFinder relies on this to drop duplicates. ModelData adds an instance count and inherits
 * that equality unchanged.
 */
using System.Collections.Generic;

namespace Signaling.Shared.Data
{
    public class ModelListDto
    {
        public List<ModelStartInfoDto> models;
    }
    public class ModelStartInfoDto
    {
        public ModelData Model { get; set; }
        public string UpvInstanceId { get; set; }
        public bool Available { get; set; }
        public bool IsPreLoaded { get; set; }
    }
    
    public class LocalModelData
    {
        public string name;
        /// <summary>
        /// Readonly because GetHashCode depends on it; name, size and the other fields stay mutable
        /// and take no part in equality.
        /// </summary>
        public readonly string path;
        public long size;
        public System.DateTime? lastModificationTimeUtc;
        public string sourceSearchPath;
        public string[] relativePathSegments;

        public LocalModelData(string path, string name, long size, System.DateTime? lastModificationTimeUtc, string sourceSearchPath)
        {
            this.name = name;
            this.path = TrimEndingDirectorySeparator(path);
            this.size = size;
            this.lastModificationTimeUtc = lastModificationTimeUtc;
            this.sourceSearchPath = sourceSearchPath;
        }

        public static string TrimEndingDirectorySeparator(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            var trimmedPath = path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            if (System.Uri.TryCreate(trimmedPath, System.UriKind.Absolute, out var uri))
            {
                return uri.AbsoluteUri;
            }
            return trimmedPath;
        }

        public static bool ComparePaths(string path, string otherPath)
        {
            return TrimEndingDirectorySeparator(otherPath) == TrimEndingDirectorySeparator(path);
        }

        #region Equality members

        protected bool Equals(LocalModelData other)
        {
            return LocalModelData.ComparePaths(path, other.path);
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Exact type match: a LocalModelData and a ModelData with the same path are not equal.
            if (other.GetType() != GetType()) return false;
            return Equals((LocalModelData) other);
        }

        public override int GetHashCode()
        {
            return path?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// object.Equals handles null on either side before calling the virtual Equals.
        /// </summary>
        public static bool operator ==(LocalModelData left, LocalModelData right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(LocalModelData left, LocalModelData right)
        {
            return !Equals(left, right);
        }

        #endregion
    }

    public class ModelData : LocalModelData
    {
        public int instancesCount;
        public ModelData(string path, string name, long size, System.DateTime? lastModificationTimeUtc, int instancesCount, string sourceSearchPath) : base(
            path, name, size, lastModificationTimeUtc, sourceSearchPath)
        {
            this.instancesCount = instancesCount;
        }
    }
}
