/*
 * Carries one comment as a data contract: a linked id and text, plus a stored camera position and
 * rotation, volume clipping bounds and near and far clip plane distances.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class CommentParameter
    {
        [DataMember]
        public string LinkedId;
        [DataMember]
        public string Text;
        [DataMember]
        public Vector3 CameraViewPosition;
        [DataMember]
        public Vector3 CameraViewRotation;
        [DataMember]
        public Bounds VolumeClippingBounds;
        [DataMember]
        public double NearClipPlane;
        [DataMember]
        public double FarClipPlane;
    }
}
