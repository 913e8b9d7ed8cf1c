/*
 * Serializable box of Min, Center and Max points; Center is stored, not computed.
 */
using System;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model
{
	[Serializable, DataContract]
	public struct Bounds
	{
		[DataMember]
		public Vector3 Min;
		[DataMember]
		public Vector3 Center;
		[DataMember]
		public Vector3 Max;
	}
}
