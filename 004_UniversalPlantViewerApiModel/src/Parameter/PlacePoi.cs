/*
 * Data contracts for placing a point of interest: name, position, rotation, links, attributes,
 * file path, color, diameter, type and parent id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [System.Serializable]
    [DataContract]
    public class PlacePoiParameter
    {
        [DataMember]
        public string Name;
        [DataMember]
        public Vector3 Position;
        [DataMember]
        public Vector3 Rotation;
        [DataMember]
        public List<Link> Links;
        /// <summary>
        /// The file does not import System, so Attribute here resolves to a type in this namespace
        /// or its parents, not System.Attribute.
        /// </summary>
        [DataMember]
        public List<Attribute> Attributes;
        [DataMember]
        public string FilePath;
        [DataMember]
        public Color Color;
        [DataMember]
        public double Diameter;
        [DataMember]
        public PointOfInterestType Type;
        [DataMember]
        public long ParentId;
    }

    /// <summary>
    /// Extends the point of interest payload with comment text and an offset; all base members are
    /// serialized along with them.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public class PoIWithCommentParameter : PlacePoiParameter
    {
        [DataMember]
        public string Text;
        [DataMember]
        public double Offset;
    }
}
