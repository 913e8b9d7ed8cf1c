/*
 * Chooses Append or Full update; Append, value zero, is default.
 */
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.Parameter
{
	public enum UpdateModes
	{
		Append = 0,
		Full = 1
	}
}
