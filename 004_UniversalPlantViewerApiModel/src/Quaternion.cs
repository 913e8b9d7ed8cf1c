/*
 * Serializable quaternion of four double components; the default instance is all zeros, not
 * identity.
 */
using System;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model
{
	[Serializable, DataContract]
	public struct Quaternion
	{
		[DataMember]
		public double x;
		[DataMember]
		public double y;
		[DataMember]
		public double z;
		[DataMember]
		public double w;
	}
}
