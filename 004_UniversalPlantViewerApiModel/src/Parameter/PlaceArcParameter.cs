/*
 * Data contract for placing an arc: drawing id, position, Euler rotation and color, plus angle and
 * radius as doubles.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class PlaceArcParameter
    {
        [DataMember]
        public string DrawingId;
        [DataMember]
        public Vector3 Position;
        [DataMember]
        public Vector3 EulerRotation;
        [DataMember]
        public Color Color;
        [DataMember]
        public double Angle;
        [DataMember]
        public double Radius;
    }
}
