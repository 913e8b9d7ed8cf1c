namespace UniversalPlantViewerApi.Model
{
}
