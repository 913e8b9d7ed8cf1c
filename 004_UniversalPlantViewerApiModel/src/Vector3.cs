/*
 * Serializable three-component vector of doubles, zero in a default instance.
 */
using System;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model
{
	[Serializable, DataContract]
	public struct Vector3
	{
		[DataMember]
		public double X, Y, Z;
	}
}
