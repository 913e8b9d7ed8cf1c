/*
 * Plain classes without data contract attributes that wrap serialized content as a string with
 * metadata: optional identifiers, name, feature type, major and minor version, viewer version and
 * optional creation date.
 */
using System;

namespace UniversalPlantViewerApi.Model.Parameter
{
    public class ApiSerializationContainer
    {
        public ApiMetadata Info { get; set; }
        public string Content { get; set; }
    }

    public class ApiMetadata
    {
        public Guid? Identifier { get; set; }

        public Guid? VersionIdentifier { get; set; }

        public string Name { get; set; }

        public FeatureTypes FeatureType { get; set; }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public string ViewerVersion { get; set; }

        public DateTime? CreatedDate { get; set; }
    }

}
