using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Prism from a Length1 (Y) by Length2 rectangle at the local origin, tilted by Angle1, to a
    /// Length3 (Y) by Length4 rectangle at X = Length5, tilted by Angle2. The far rectangle starts
    /// Length6 above the near bottom edge and is shifted by Length7 in Z. Angles are in radians.
    /// </summary>
    public class EccentricRectangularPrismShapeDefinition : ShapeDefinition
    {
        public readonly double Angle1;
        public readonly double Angle2;
        public readonly double Length1;
        public readonly double Length2;
        public readonly double Length3;
        public readonly double Length4;
        public readonly double Length5;
        public readonly double Length6;
        public readonly double Length7;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.EccentricRectangularPrism;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        public EccentricRectangularPrismShapeDefinition(int aspect, double angle1, double angle2, double length1, double length2, double length3, double length4,
            double length5, double length6, double length7, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Angle1 = angle1;
            Angle2 = angle2;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;
            Length4 = length4;
            Length5 = length5;
            Length6 = length6;
            Length7 = length7;
            Rotation = rotation;
            Translation = translation;
        }

        public override Collider GetCollider()
        {
            return new EccentricRectangularPrismCollider(this);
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
            return PlaceEccentricRectangularPrism(Angle1, Angle2, Length1, Length2, Length3, Length4, Length5, Length6, Length7, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, quality, Color);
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
        /// Six quads of four vertices each, with one flat normal per face; the corners are those
        /// of Solids/EccentricRectangularPrism. The edges parameter is not used.
        /// </summary>
        public static PseudoMesh PlaceEccentricRectangularPrism(double a1, double a2, double l1, double l2, double l3, double l4, double l5, double l6, double l7,
            double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
        {
            var m = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var mesh = new PseudoMesh();

            // Near face: "1" is -Y, "2" is +Y; "a" is the -L2/2 side, "b" the +L2/2 side.
            var nearA1 = new Vector3D(Math.Sin(a1) * -l2 / 2, -l1 / 2, Math.Cos(a1) * -l2 / 2);
            var nearA2 = new Vector3D(Math.Sin(a1) * -l2 / 2, l1 / 2, Math.Cos(a1) * -l2 / 2);
            var nearB1 = new Vector3D(Math.Sin(a1) * l2 / 2, -l1 / 2, Math.Cos(a1) * l2 / 2);
            var nearB2 = new Vector3D(Math.Sin(a1) * l2 / 2, l1 / 2, Math.Cos(a1) * l2 / 2);
            // Far face: Y from -L1/2 + L6 to -L1/2 + L6 + L3; Z shifted by L4/2 - L2/2 + L7.
            var farA1 = new Vector3D(Math.Sin(a2) * -l4 / 2 + l5, -l1 / 2 + l6, Math.Cos(a2) * -l4 / 2 + l4 / 2 - l2 / 2 + l7);
            var farA2 = new Vector3D(Math.Sin(a2) * -l4 / 2 + l5, -l1 / 2 + l6 + l3, Math.Cos(a2) * -l4 / 2 + l4 / 2 - l2 / 2 + l7);
            var farB1 = new Vector3D(Math.Sin(a2) * l4 / 2 + l5, -l1 / 2 + l6, Math.Cos(a2) * l4 / 2 + l4 / 2 - l2 / 2 + l7);
            var farB2 = new Vector3D(Math.Sin(a2) * l4 / 2 + l5, -l1 / 2 + l6 + l3, Math.Cos(a2) * l4 / 2 + l4 / 2 - l2 / 2 + l7);

            // Each quad is given counter-clockwise seen from outside: near, far, -Y, +Y, -Z, +Z.
            AddQuad(mesh, nearA1, nearB1, nearB2, nearA2, m);
            AddQuad(mesh, farA1, farA2, farB2, farB1, m);
            AddQuad(mesh, nearA1, farA1, farB1, nearB1, m);
            AddQuad(mesh, nearA2, nearB2, farB2, farA2, m);
            AddQuad(mesh, nearA1, nearA2, farA2, farA1, m);
            AddQuad(mesh, nearB1, farB1, farB2, nearB2, m);

            if (color.HasValue)
            {
                mesh.SetColors(color.Value);
            }

            return mesh;
        }

        /// <summary>
        /// Appends four vertices with the face normal (b - a) x (c - a) and two triangles.
        /// </summary>
        private static void AddQuad(PseudoMesh mesh, Vector3D a, Vector3D b, Vector3D c, Vector3D d, Matrix4D m)
        {
            var start = mesh.GetVertices(false).Count;
            var normal = ((b - a) * (c - a)).Normalized;
            mesh.VerticesAdd(a, normal, m);
            mesh.VerticesAdd(b, normal, m);
            mesh.VerticesAdd(c, normal, m);
            mesh.VerticesAdd(d, normal, m);
            mesh.TrianglesAdd(start, start + 1, start + 2);
            mesh.TrianglesAdd(start, start + 2, start + 3);
        }

        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect, "PlaceEccentricRectangularPrism", Helper.ToDeg(Angle1), Helper.ToDeg(Angle2), Length1, Length2, Length3, Length4, Length5, Length6, Length7,
                Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }

        public override int TriangleCount(int quality)
        {
            // Six quads of two triangles each, whatever the quality.
            return 12;
        }
    }
}
