/*
 * Builds a capped cylinder mesh along the X axis for a CylinderShapeDefinition: two cap centres, a
 * 12-point ring at each end, fans for the caps and quads for the side, then the stored rotation
 * and translation. The new vertex and index lists replace whatever the ref arguments held.
 */
using System;
using System.Collections.Generic;

using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;

namespace NewMath.Geometry.Solids.Generation
{
    public class Cylinder : IShapeGenerator
    {
        public IEnumerable<ShapeType> SupportedShapes
        {
            get
            {
                yield return ShapeType.Cylinder;
            }
        }

        public void GenerateMeshData(ShapeDefinition shapeDefinition, ref IList<Vector3D> outVertices, ref IList<int> outTriangleIndices)
        {
            int segments = 12;
            CylinderShapeDefinition cylinder = (CylinderShapeDefinition)shapeDefinition;
            outVertices = new List<Vector3D>();
            outTriangleIndices = new List<int>();
            outVertices.Add(new Vector3D(0.0, 0.0, 0.0));
            outVertices.Add(new Vector3D(cylinder.Length, 0.0, 0.0));
            // Ring point i lies at vertex 2 + 2i on the x = 0 end and at 3 + 2i on the x = Length
            // end; with 12 segments that gives 26 vertices, with vertices 0 and 1 as the cap
            // centres.
            for (int index = 0; index <= segments - 1; ++index)
            {
                double angle = (double)index * Helper.ToRad(360.0) / (double)segments;
                outVertices.Add(new Vector3D(0.0, Math.Sin(angle) * cylinder.Diameter / 2.0, Math.Cos(angle) * cylinder.Diameter / 2.0));
                outVertices.Add(new Vector3D(cylinder.Length, Math.Sin(angle) * cylinder.Diameter / 2.0, Math.Cos(angle) * cylinder.Diameter / 2.0));
            }
            // Rotation is applied about the origin first and Translation is added after it, so the
            // cylinder turns about its start-cap centre.
            Matrix4D m = new Matrix4D(cylinder.Rotation, new Vector3D());
            for (int index = 0; index <= outVertices.Count - 1; ++index)
                outVertices[index] = m.Transform(outVertices[index]);
            for (int index = 0; index <= outVertices.Count - 1; ++index)
                outVertices[index] = outVertices[index] + cylinder.Translation;
            // Iteration i joins ring points i - 1 and i (vertices 2i to 2i + 3) with four
            // triangles: one fan piece per cap and two for the side. It runs from 1 to 11,
            // covering 11 of the 12 segments, and the block after it closes the ring from point 11
            // (vertex 24) back to point 0 (vertex 2), for 48 triangles in all.
            for (int index = 1; index <= segments - 1; ++index)
            {
                outTriangleIndices.Add(0);
                outTriangleIndices.Add(index * 2);
                outTriangleIndices.Add(index * 2 + 2);
                outTriangleIndices.Add(1);
                outTriangleIndices.Add(index * 2 + 2 + 1);
                outTriangleIndices.Add(index * 2 + 1);
                outTriangleIndices.Add(index * 2);
                outTriangleIndices.Add(index * 2 + 1);
                outTriangleIndices.Add(index * 2 + 2);
                outTriangleIndices.Add(index * 2 + 1);
                outTriangleIndices.Add(index * 2 + 3);
                outTriangleIndices.Add(index * 2 + 2);
            }
            outTriangleIndices.Add(0);
            outTriangleIndices.Add(segments * 2);
            outTriangleIndices.Add(2);
            outTriangleIndices.Add(1);
            outTriangleIndices.Add(3);
            outTriangleIndices.Add(segments * 2 + 1);
            outTriangleIndices.Add(segments * 2);
            outTriangleIndices.Add(segments * 2 + 1);
            outTriangleIndices.Add(2);
            outTriangleIndices.Add(segments * 2 + 1);
            outTriangleIndices.Add(3);
            outTriangleIndices.Add(2);
        }
    }
}
