using System.Collections.Generic;

using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;

namespace NewMath.Geometry.Solids.Generation
{
    /// <summary>
    /// Builds a triangle mesh for the shape types it lists in SupportedShapes.
    /// </summary>
    public interface IShapeGenerator
    {
        IEnumerable<ShapeType> SupportedShapes { get; }

        void GenerateMeshData(ShapeDefinition shapeDefinition, ref IList<Vector3D> outVertices, ref IList<int> outTriangleIndices);
    }
}
