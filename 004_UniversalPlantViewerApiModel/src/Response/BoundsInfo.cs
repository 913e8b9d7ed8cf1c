/*
 * Box bounds given in two forms: six low and high coordinate properties and, as plain fields, min,
 * center and max vectors.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class BoundsInfo
    {
        public double LowX { get; set; }
        public double LowY { get; set; }
        public double LowZ { get; set; }

        public double HighX { get; set; }
        public double HighY { get; set; }
        public double HighZ { get; set; }

        public Vector3 Min;
        public Vector3 Center;
        public Vector3 Max;
    }
}
