/*
 * Shape of a point of interest; Sphere, value zero, is default.
 */
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.Parameter
{
	public enum PointOfInterestType
	{
		Sphere = 0,
		CustomMesh = 1
	}
}
