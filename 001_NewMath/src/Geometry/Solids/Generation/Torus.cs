using System;
using System.Collections.Generic;

using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;

namespace NewMath.Geometry.Solids.Generation
{
    /// <summary>
    /// Builds a bend: a tube of diameter Diameter swept through Angle radians on a circle of radius
    /// Radius.
    /// </summary>
    public class Torus : IShapeGenerator
    {
        public IEnumerable<ShapeType> SupportedShapes
        {
            get
            {
                yield return ShapeType.Torus;
            }
        }

        public void GenerateMeshData(ShapeDefinition shapeDefinition, ref IList<Vector3D> outVertices, ref IList<int> outTriangleIndices)
        {
            // num1 is the number of points around the tube cross-section; num2 is the number of
            // sweep steps a full 360 degrees would use.
            int num1 = 12;
            int num2 = 12;
            TorusShapeDefinition shapeDefinition1 = (TorusShapeDefinition)shapeDefinition;
            outVertices = new List<Vector3D>();
            outTriangleIndices = new List<int>();
            // Sweep steps are scaled to the bend angle and never fall below 1; for example Angle =
            // pi/2 gives round(12 * 0.25) = 3 steps.
            int num3 = Math.Max((int)Math.Round((double)num2 * shapeDefinition1.Angle / (2.0 * Math.PI)), 1);
            // Vertices 0 and 1 are the start and end points of the centre line; they come before
            // the rings but no triangle uses them, so ring vertices begin at index 2.
            outVertices.Add(new Vector3D(0.0, 0.0, 0.0));
            // The sweep centre sits at (0, Radius, 0), so the centre line starts at the origin;
            // for example Angle = pi/2 and Radius = 1 put the end point at (1, 1, 0).
            outVertices.Add(new Vector3D(Math.Sin(shapeDefinition1.Angle) * shapeDefinition1.Radius, shapeDefinition1.Radius - Math.Cos(shapeDefinition1.Angle) * shapeDefinition1.Radius, 0.0));
            // Uses <= so there are num3 + 1 rings, one at each end of the sweep.
            for (int index = 0; index <= num3; ++index)
            {
                double num4 = (double)index * (shapeDefinition1.Angle / (double)num3);
                double num5 = Math.Cos(num4);
                double num6 = Math.Sin(num4);
                for (int index1 = 0; index1 <= num1 - 1; ++index1)
                {
                    double num7 = (double)index1 * (Helper.ToRad(360.0) / (double)num1);
                    // Distance from the sweep centre for this point of the ring: Radius plus the
                    // tube radius times cos(num7).
                    double num8 = shapeDefinition1.Radius + shapeDefinition1.Diameter / 2.0 * Math.Cos(num7);
                    outVertices.Add(new Vector3D(num6 * num8, -num5 * num8 + shapeDefinition1.Radius, -(shapeDefinition1.Diameter / 2.0) * Math.Sin(num7)));
                }
            }
            Matrix4D m = new Matrix4D(shapeDefinition1.Rotation, new Vector3D());
            for (int index = 0; index <= outVertices.Count - 1; ++index)
                outVertices[index] = m.Transform(outVertices[index]);
            for (int index = 0; index <= outVertices.Count - 1; ++index)
                outVertices[index] = outVertices[index] + shapeDefinition1.Translation;
            // Each step joins ring index1 to ring index1 + 1; ring r starts at vertex 2 + r *
            // num1.
            for (int index1 = 0; index1 <= num3 - 1; ++index1)
            {
                for (int index2 = 0; index2 <= num1 - 2; ++index2)
                {
                    outTriangleIndices.Add(2 + index1 * num1 + index2);
                    outTriangleIndices.Add(2 + index1 * num1 + index2 + 1);
                    outTriangleIndices.Add(2 + (index1 + 1) * num1 + index2);
                    outTriangleIndices.Add(2 + index1 * num1 + index2 + 1);
                    outTriangleIndices.Add(2 + (index1 + 1) * num1 + index2 + 1);
                    outTriangleIndices.Add(2 + (index1 + 1) * num1 + index2);
                }
                // Closing quad of the ring, joining the last point back to the first.
                outTriangleIndices.Add(2 + index1 * num1 + (num1 - 1));
                outTriangleIndices.Add(2 + index1 * num1);
                outTriangleIndices.Add(2 + (index1 + 1) * num1 + (num1 - 1));
                outTriangleIndices.Add(2 + index1 * num1);
                outTriangleIndices.Add(2 + (index1 + 1) * num1);
                outTriangleIndices.Add(2 + (index1 + 1) * num1 + (num1 - 1));
            }
        }
    }
}
