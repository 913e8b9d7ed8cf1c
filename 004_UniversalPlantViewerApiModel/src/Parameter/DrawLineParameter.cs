/*
 * Data contract for drawing a line through an array of vertices, with a drawing id, width, color,
 * a visibility bitmask and a scale value per bit.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class DrawLineParameter
    {
        [DataMember]
        public string DrawingId;
        [DataMember]
        public Vector3[] Vertices;
        [DataMember]
        public double Width;
        [DataMember]
        public Color Color;
        [DataMember]
        public int VisibilityBitmask;
        [DataMember]
        public double ScalePerBit;
    }
}
