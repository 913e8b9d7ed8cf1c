namespace NewMath.Geometry.Solids.Detection
{
    /// <summary>
    /// What Body.DetectShape does with the meshes: fit primitives or keep ply meshes, add circles
    /// to the fallback meshes, and make the results green.
    /// </summary>
    public enum DetectionMode
    {
        Primitives,
        PrimitivesAndCircles,
        PrimitivesAndGreen,
        PrimitivesAndCirclesAndGreen,
        Ply,
        PlyAndCircles,
        PlyAndGreen,
        PlyAndCirclesAndGreen
    }
}
