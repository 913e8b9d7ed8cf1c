/*
 * Builds the side wall of an extruded profile for an ExtrudedSolidShapeDefinition: each 2D profile
 * point becomes a pair of vertices at x = 0 and x = Length, neighbouring pairs are joined by two
 * triangles, and the mesh is then rotated and translated. No cap triangles are produced.
 */
using System.Collections.Generic;

using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;

namespace NewMath.Geometry.Solids.Generation
{
    public class ExtrudedSolid : IShapeGenerator
    {
        public IEnumerable<ShapeType> SupportedShapes
        {
            get
            {
                yield return ShapeType.ExtrudedSolid;
            }
        }

        public void GenerateMeshData(ShapeDefinition shapeDefinition, ref IList<Vector3D> outVertices, ref IList<int> outTriangleIndices)
        {
            ExtrudedSolidShapeDefinition extrudedSolid = (ExtrudedSolidShapeDefinition)shapeDefinition;
            outVertices = new List<Vector3D>();
            outTriangleIndices = new List<int>();
            foreach (Vector2D profilePoint in extrudedSolid.Vertices)
            {
                // A profile point (x, y) becomes Y and Z, so the extrusion runs along X and point
                // k gives vertices 2k and 2k + 1. For example, a 4-point profile gives 8 vertices,
                // three quads from the loop plus the closing quad, 8 triangles in all.
                Vector3D point = (Vector3D)profilePoint;
                outVertices.Add(new Vector3D(0.0, point.X, point.Y));
                outVertices.Add(new Vector3D(extrudedSolid.Length, point.X, point.Y));
            }
            // One quad per profile edge: outVertices.Count / 2 is the profile point count, and the
            // closing quad below joins the last pair, outVertices.Count - 2 and - 1.
            for (int index = 0; index <= outVertices.Count / 2 - 2; ++index)
            {
                outTriangleIndices.Add(index * 2);
                outTriangleIndices.Add(index * 2 + 1);
                outTriangleIndices.Add(index * 2 + 2);
                outTriangleIndices.Add(index * 2 + 2);
                outTriangleIndices.Add(index * 2 + 1);
                outTriangleIndices.Add(index * 2 + 2 + 1);
            }
            // Closes the wall by joining the pair at outVertices.Count - 2 and outVertices.Count - 1
            // back to the first pair, 0 and 1.
            outTriangleIndices.Add(outVertices.Count - 2);
            outTriangleIndices.Add(outVertices.Count - 1);
            outTriangleIndices.Add(0);
            outTriangleIndices.Add(0);
            outTriangleIndices.Add(outVertices.Count - 1);
            outTriangleIndices.Add(1);
            // Rotation about the origin comes first and the translation second, as in the cylinder
            // and torus generators.
            Matrix4D m = new Matrix4D(extrudedSolid.Rotation, new Vector3D());
            for (int index = 0; index <= outVertices.Count - 1; ++index)
                outVertices[index] = m.Transform(outVertices[index]);
            for (int index = 0; index <= outVertices.Count - 1; ++index)
                outVertices[index] = outVertices[index] + extrudedSolid.Translation;
        }
    }
}
