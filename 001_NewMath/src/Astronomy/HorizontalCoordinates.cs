namespace NewMath.Astronomy
{
    /// <summary>
    /// Direction in the sky as seen from a place, in radians. Azimuth counts from north.
    /// </summary>
    public struct HorizontalCoordinates
    {
        public double Azimuth;
        public double Altitude;
    }
}
