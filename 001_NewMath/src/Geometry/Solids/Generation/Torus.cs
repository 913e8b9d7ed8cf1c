/*
 * Builds a tube swept along a circular arc for a TorusShapeDefinition: rings of 12 points are
 * placed at even steps over the arc's Angle, neighbouring rings are joined by quads, and the
 * result is rotated and translated. The arc starts at the origin and turns about (0, Radius, 0) in
 * the XY plane. The output lists replace whatever the ref arguments held.
 */
using System;
using System.Collections.Generic;

using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;

namespace NewMath.Geometry.Solids.Generation
{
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
            // ringPoints is the number of points around the tube cross-section; fullTurnSteps is the
            // number of sweep steps a full 360 degrees would use.
            int ringPoints = 12;
            int fullTurnSteps = 12;
            TorusShapeDefinition torus = (TorusShapeDefinition)shapeDefinition;
            outVertices = new List<Vector3D>();
            outTriangleIndices = new List<int>();
            // Example: Angle = π/2 gives round(12 × 0.25) = 3 steps of 30 degrees, so 4 rings and
            // 2 + 48 = 50 vertices. Math.Max keeps at least 1 step for a tiny angle.
            int steps = Math.Max((int)Math.Round((double)fullTurnSteps * torus.Angle / (2.0 * Math.PI)), 1);
            // Vertices 0 and 1 are the start and the end of the arc's centre line, which is why
            // the ring vertices start at index 2.
            outVertices.Add(new Vector3D(0.0, 0.0, 0.0));
            outVertices.Add(new Vector3D(Math.Sin(torus.Angle) * torus.Radius, torus.Radius - Math.Cos(torus.Angle) * torus.Radius, 0.0));
            // Uses <= so there are steps + 1 rings, one at each end of the sweep.
            for (int ring = 0; ring <= steps; ++ring)
            {
                double sweepAngle = (double)ring * (torus.Angle / (double)steps);
                double cos = Math.Cos(sweepAngle);
                double sin = Math.Sin(sweepAngle);
                for (int point = 0; point <= ringPoints - 1; ++point)
                {
                    double tubeAngle = (double)point * (Helper.ToRad(360.0) / (double)ringPoints);
                    // Distance from the sweep centre for this point of the ring: Radius plus the
                    // tube radius times cos(tubeAngle).
                    double distance = torus.Radius + torus.Diameter / 2.0 * Math.Cos(tubeAngle);
                    // At sweepAngle 0 the ring lies in the plane x = 0 around the origin; larger
                    // angles turn it about (0, Radius, 0).
                    outVertices.Add(new Vector3D(sin * distance, -cos * distance + torus.Radius, -(torus.Diameter / 2.0) * Math.Sin(tubeAngle)));
                }
            }
            Matrix4D m = new Matrix4D(torus.Rotation, new Vector3D());
            for (int index = 0; index <= outVertices.Count - 1; ++index)
                outVertices[index] = m.Transform(outVertices[index]);
            for (int index = 0; index <= outVertices.Count - 1; ++index)
                outVertices[index] = outVertices[index] + torus.Translation;
            // Each step joins ring to ring + 1; ring r starts at vertex 2 + r * ringPoints.
            for (int ring = 0; ring <= steps - 1; ++ring)
            {
                // point stops at ringPoints - 2 so that point + 1 stays inside the ring, and the
                // six indices after this loop close each band from the last point back to point 0.
                // Each step adds 12 quads, 24 triangles.
                for (int point = 0; point <= ringPoints - 2; ++point)
                {
                    outTriangleIndices.Add(2 + ring * ringPoints + point);
                    outTriangleIndices.Add(2 + ring * ringPoints + point + 1);
                    outTriangleIndices.Add(2 + (ring + 1) * ringPoints + point);
                    outTriangleIndices.Add(2 + ring * ringPoints + point + 1);
                    outTriangleIndices.Add(2 + (ring + 1) * ringPoints + point + 1);
                    outTriangleIndices.Add(2 + (ring + 1) * ringPoints + point);
                }
                outTriangleIndices.Add(2 + ring * ringPoints + (ringPoints - 1));
                outTriangleIndices.Add(2 + ring * ringPoints);
                outTriangleIndices.Add(2 + (ring + 1) * ringPoints + (ringPoints - 1));
                outTriangleIndices.Add(2 + ring * ringPoints);
                outTriangleIndices.Add(2 + (ring + 1) * ringPoints);
                outTriangleIndices.Add(2 + (ring + 1) * ringPoints + (ringPoints - 1));
            }
        }
    }
}
