/*
 * Holds a container's identity, name, feature type, version numbers, viewer version and creation
 * date, all settable, and prints them on one line through ToString.
 */
using System;

namespace UniversalPlantDesignerShared.SerializationContainer
{
    /// <summary>
    /// The container's info.json. The names match the API's ApiMetadata, so the file reads as
    /// ApiSerializationContainer.Info.
    /// </summary>
    public class Metadata
    {
        /// <summary>
        /// Null when the identifier is not set.
        /// </summary>
        public Guid? Identifier { get; set; }

        public Guid? VersionIdentifier { get; set; }

        public string Name { get; set; }

        public FeatureTypes FeatureType { get; set; }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public string ViewerVersion { get; set; }

        public DateTime? CreatedDate { get; set; }

        public override string ToString()
        {
            // Null values print as empty text, and CreatedDate uses the current culture's date
            // format, because string interpolation formats with the current culture.
            return $"{nameof(Identifier)}: {Identifier}, {nameof(VersionIdentifier)}: {VersionIdentifier}, " +
                   $"{nameof(Name)}: {Name}, {nameof(FeatureType)}: {FeatureType}, " +
                   $"{nameof(MajorVersion)}: {MajorVersion}, {nameof(MinorVersion)}: {MinorVersion}, " +
                   $"{nameof(ViewerVersion)}: {ViewerVersion}, {nameof(CreatedDate)}: {CreatedDate}";
        }
    }
}
