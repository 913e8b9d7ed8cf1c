namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base
{
    /// <summary>
    /// Holds the namespace that the colliders import; nothing in it is used.
    /// </summary>
    internal static class BaseNamespace
    {
    }
}
