namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// TwoD shapes lie in a plane and offer a path; ThreeD shapes are solids.
    /// </summary>
    public enum Dimension
    {
        TwoD,
        ThreeD
    }
}
