/*
 * Data contracts for placing the file at ObjLocalPath under a drawing id, once per listed
 * instance, with a flag to suppress the loading screen.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class PlaceObjParameter
    {
        [DataMember]
        public string DrawingId;
        [DataMember]
        public List<Instance> Instances;
        [DataMember]
        public string ObjLocalPath;
        [DataMember]
        public bool SuppressLoadingScreen;
    }

    /// <summary>
    /// One entry per placement, each with its own position, rotation and scale.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Instance
    {
        [DataMember]
        public Vector3 Position;
        [DataMember]
        public Vector3 Rotation;
        [DataMember]
        public Vector3 Scale;
    }
}
