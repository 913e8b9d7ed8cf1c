/*
 * Serializable request carrying custom attribute definitions and an update mode, which defaults to
 * Append, the zero value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.Parameter
{
	[Serializable, DataContract]
	public class SetCustomAttributeConfigParameter
	{
		[DataMember]
		public List<UniversalPlantViewerApi.Model.CustomAttributes.Definition> GeneralDefinitions = null;
		[DataMember]
		public UpdateModes UpdateMode;
	}
}
