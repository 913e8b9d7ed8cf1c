using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;

namespace NewMath.Geometry.Solids.Extensions
{
    public static class ShapeDefinitionExtensions
    {
        /// <summary>
        /// Lets the colliders name the arguments divisions and rotate; it hands them on to
        /// GetBounds(quality, swapYWithZ).
        /// </summary>
        public static BoundsD GetBounds(this ShapeDefinition shapeDefinition, int divisions, bool rotate)
        {
            return shapeDefinition.GetBounds(divisions, rotate);
        }
    }
}
