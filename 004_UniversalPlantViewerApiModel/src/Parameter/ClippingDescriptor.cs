/*
 * Describes a clipping setup as a data contract: a mode together with two nested descriptors, one
 * holding volume bounds and one holding a list of element strings with a numeric offset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class ClippingDescriptor
    {
        [Serializable]
        [DataContract]
        public class VolumeClippingDescriptor
        {
            [DataMember]
            public Bounds Bounds;
        }

        [Serializable]
        [DataContract]
        public class IntelliClippingDescriptor
        {
            [DataMember]
            public List<string> Elements;
            [DataMember]
            public double Offset;
        }

        /// <summary>
        /// Both nested descriptors are separate members beside Mode, so a sender may fill either,
        /// both or neither.
        /// </summary>
        [DataMember]
        public ClippingMode Mode;

        [DataMember]
        public VolumeClippingDescriptor VolumeClipping;

        [DataMember]
        public IntelliClippingDescriptor IntelliClipping;
    }
}
