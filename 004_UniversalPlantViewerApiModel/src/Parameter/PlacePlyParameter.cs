/*
 * Data contract for placing a ply shape from a drawing id, a color and an array of vertices.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class PlacePlyParameter
    {
        [DataMember]
        public string DrawingId;
        [DataMember]
        public Color Color;
        [DataMember]
        public Vector3[] Vertices;
    }
}
