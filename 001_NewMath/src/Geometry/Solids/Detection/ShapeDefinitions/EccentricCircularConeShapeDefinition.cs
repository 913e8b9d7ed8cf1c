using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Cone from a circle of Diameter1 at the local origin to a circle of Diameter2 at X = Length,
    /// each end tilted by Angle1 or Angle2. The far centre sits at Y = -(r1 - r2 - OffsetY) and
    /// Z = -(r1 - r2 - OffsetZ), so offsets of r1 - r2 make the cone concentric. Angles are in
    /// radians.
    /// </summary>
    public class EccentricCircularConeShapeDefinition : ShapeDefinition
    {
        public readonly double Angle1;
        public readonly double Angle2;
        public readonly double Diameter1;
        public readonly double Diameter2;
        public readonly double StepA;
        public readonly double StepB;
        public readonly double Length;
        public readonly double OffsetY;
        public readonly double OffsetZ;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.EccentricCircularCone;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        public EccentricCircularConeShapeDefinition(int aspect, double angle1, double angle2, double diameter1, double diameter2, double stepA, double stepB,
            double length, double offsetY, double offsetZ, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Angle1 = angle1;
            Angle2 = angle2;
            Diameter1 = diameter1;
            Diameter2 = diameter2;
            StepA = stepA;
            StepB = stepB;
            Length = length;
            OffsetY = offsetY;
            OffsetZ = offsetZ;
            Rotation = rotation;
            Translation = translation;
        }

        public override Collider GetCollider()
        {
            return new EccentricCircularConeCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotSupportedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceEccentricCircularCone(Angle1, Angle2, Diameter1, Diameter2, StepA, StepB, Length, OffsetY, OffsetZ, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, quality, true, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotSupportedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Vertex layout: ring A (edges vertices) and ring B (edges vertices) with side normals;
        /// with caps, then the centre of A, a copy of ring A, the centre of B and a copy of ring B,
        /// with cap normals. stepA and stepB scale the sine terms of their ring (1 gives a circle).
        /// db = 0 gives a tip and l = 0 with yDev = zDev = 0 a flat disc.
        /// </summary>
        public static PseudoMesh PlaceEccentricCircularCone(double angleA, double angleB, double da, double db, double stepA, double stepB, double l,
            double yDev, double zDev, double rx, double ry, double rz, double tx, double ty, double tz, int edges, bool showCaps, Color32? color)
        {
            var m = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var mesh = new PseudoMesh();
            var ra = da / 2;
            var rb = db / 2;
            // The far centre; e.g. ra = 5, rb = 2 and yDev = zDev = 3 put it on the X axis.
            var centreB = new Vector3D(l, -(ra - rb - yDev), -(ra - rb - zDev));
            var ringA = new List<Vector3D>();
            var ringB = new List<Vector3D>();
            var sideNormals = new List<Vector3D>();
            for (var j = 0; j < edges; j++)
            {
                var t = j * (2 * Math.PI / edges);
                var sin = Math.Sin(t);
                var cos = Math.Cos(t);
                // Cos goes to Y and the sine is split between X and Z by the tilt, as in
                // Solids/EccentricCircularCone.
                var a = new Vector3D(sin * ra * stepA * Math.Sin(angleA), cos * ra, sin * ra * stepA * Math.Cos(angleA));
                var b = new Vector3D(sin * rb * stepB * Math.Sin(angleB), cos * rb, sin * rb * stepB * Math.Cos(angleB)) + centreB;
                ringA.Add(a);
                ringB.Add(b);
                // The side normal is the ring tangent crossed with the generator from A to B.
                var tangent = new Vector3D(cos * ra * stepA * Math.Sin(angleA), -sin * ra, cos * ra * stepA * Math.Cos(angleA)) +
                              new Vector3D(cos * rb * stepB * Math.Sin(angleB), -sin * rb, cos * rb * stepB * Math.Cos(angleB));
                sideNormals.Add((tangent * (b - a)).Normalized);
            }

            for (var j = 0; j < edges; j++)
            {
                mesh.VerticesAdd(ringA[j], sideNormals[j], m);
            }

            for (var j = 0; j < edges; j++)
            {
                mesh.VerticesAdd(ringB[j], sideNormals[j], m);
            }

            // Two side triangles per segment; the last segment joins back to vertex 0.
            for (var j = 0; j < edges; j++)
            {
                var k = (j + 1) % edges;
                mesh.TrianglesAdd(j, k, edges + j);
                mesh.TrianglesAdd(k, edges + k, edges + j);
            }

            if (showCaps)
            {
                // The cap normals are the ring planes' normals, pointing out of each end.
                var normalA = new Vector3D(-Math.Cos(angleA), 0, Math.Sin(angleA));
                var normalB = new Vector3D(Math.Cos(angleB), 0, -Math.Sin(angleB));
                var n = 2 * edges;
                mesh.VerticesAdd(new Vector3D(0, 0, 0), normalA, m);
                for (var j = 0; j < edges; j++)
                {
                    mesh.VerticesAdd(ringA[j], normalA, m);
                }

                mesh.VerticesAdd(centreB, normalB, m);
                for (var j = 0; j < edges; j++)
                {
                    mesh.VerticesAdd(ringB[j], normalB, m);
                }

                for (var j = 0; j < edges; j++)
                {
                    var k = (j + 1) % edges;
                    mesh.TrianglesAdd(n, n + 1 + k, n + 1 + j);
                    mesh.TrianglesAdd(n + edges + 1, n + edges + 2 + j, n + edges + 2 + k);
                }
            }

            if (color.HasValue)
            {
                mesh.SetColors(color.Value);
            }

            return mesh;
        }

        /// <summary>
        /// The long form of 17 tokens, which PrimitivesReader reads back; angles in degrees.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect, "PlaceEccentricCircularCone", Helper.ToDeg(Angle1), Helper.ToDeg(Angle2), Diameter1, Diameter2, StepA, StepB, Length, OffsetY, OffsetZ,
                Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }

        public override int TriangleCount(int quality)
        {
            // Two side triangles and one triangle on each cap per edge.
            return quality * 4;
        }
    }
}
