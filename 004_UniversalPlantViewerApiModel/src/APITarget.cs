/*
 * Names the viewer an API call targets; zero means undefined.
 */
namespace UniversalPlantViewerApi.Model
{
	public enum ApiTarget
	{
		Undefined = 0,
		ThreeD = 1,
		Intellipid = 10
	}
}
