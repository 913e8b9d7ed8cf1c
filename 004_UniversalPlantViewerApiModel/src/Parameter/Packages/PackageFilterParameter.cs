/*
 * Serializable parameter carrying a package both as a Package object and as a JSON string.
 */
using System;
using System.Runtime.Serialization; // DataContract
using UniversalPlantViewerApi.Model.SerializationContainer;

namespace UniversalPlantViewerApi.Model.Parameter.Packages
{
	[Serializable, DataContract]
	public class PackageFilterParameter
	{
		[DataMember]
		public Package Package;
		[DataMember]
		public string PackageJson;
	}
}
