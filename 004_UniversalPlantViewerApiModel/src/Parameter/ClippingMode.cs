/*
 * Selects the clipping mode; None, value zero, is the default.
 */
namespace UniversalPlantViewerApi.Model.Parameter
{
	public enum ClippingMode
	{
		None = 0,
		Volume = 1,
		GridMeasure = 2,
		Intelli = 3
	}
}
