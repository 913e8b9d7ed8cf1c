/*
 * Describes a straight hexagonal prism whose axis runs along the local X axis from 0 to Length1,
 * with a hexagonal cross section in the local Y-Z plane whose corners lie at distance Length4 from
 * the axis. A private helper computes the twelve corners in local coordinates and maps them
 * through a Matrix4D built from Rotation and Translation. The public corner list, the edge list
 * and, through the edges, the midpoints all derive from it. The mesh comes from a six-sided
 * cylinder in CylinderShapeDefinition, two linear handles edit Length1 and Length4, and
 * CommandString serializes the same parameters with rotation in degrees.
 */
using System;
using System.Collections.Generic;
using NewMath;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids;
using NewMath.Algebra;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class HexagonalSolidShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Length1 is the prism length along the local X axis; Length4 is the distance from the
        /// axis to each hexagon corner, for example Length4 = 2 puts corner e at local (0, 0, 2).
        /// </summary>
        public readonly double Length1;
        public readonly double Length4;

        public override Dimension Dimension
        {
            get { return Dimension.ThreeD; }
        }

        public override ShapeType ShapeType
        {
            get { return ShapeType.HexagonalSolid; }
        }

        public override bool SupportsCircles { get { return false; } }
        public override bool SupportsEdges { get { return true; } }
        public override bool SupportsHandles { get { return true; } }
        public override bool SupportsCornerPoints { get { return true; } }
        public override bool SupportsMidPoints { get { return true; } }
        public override bool SupportsMeshGeneration { get { return true; } }
        public override bool SupportsBounds { get { return true; } }
        public override bool SupportsCenter { get { return false; } }

        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        /// <summary>
        /// This constructor leaves Visible, Color, Name and Path at their defaults; only the
        /// body-based constructor copies them.
        /// </summary>
        public HexagonalSolidShapeDefinition(int aspect, double length1, double length4, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Length1 = length1;
            Length4 = length4;
            Rotation = rotation;
            Translation = translation;
        }

        public HexagonalSolidShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Length1 = body.Length1;
            Length4 = body.Length4;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            // Unlike the connector shapes, this collider receives the definition itself, so it has
            // access to the lengths and pose.
            return new HexagonalSolidCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            Vector3D a, b, c, d, e, f, g, h, i, j, k, l;
            GetCornerPoints(out a, out b, out c, out d, out e, out f, out g, out h, out i, out j, out k, out l);

            // The first polygon is the center line from the local origin to (Length1, 0, 0),
            // tagged DetectionEdgeType.CenterLine; the remaining polygons use the default edge
            // type.
            var matrix = new Matrix4D(Rotation, Translation);
            var axisStart = matrix.Transform(new Vector3D(0, 0, 0));
            var axisEnd = matrix.Transform(new Vector3D(Length1, 0, 0));
            yield return new Polygon3D(new[] {axisStart, axisEnd}, DetectionEdgeType.CenterLine);
            // The near ring at x = 0 runs a-b-f-d-c-e and back to a; with Length4 = 1 the (y, z)
            // positions are a (0.866, 0.5), b (0.866, -0.5), f (0, -1), d (-0.866, -0.5), c
            // (-0.866, 0.5), e (0, 1).
            yield return new Polygon3D(new[] {a, b});
            yield return new Polygon3D(new[] {a, e});
            yield return new Polygon3D(new[] {b, f});
            yield return new Polygon3D(new[] {f, d});
            yield return new Polygon3D(new[] {d, c});
            yield return new Polygon3D(new[] {c, e});

            // The far ring at x = Length1 follows the same order as g-h-l-j-i-k, each letter
            // matching a-b-f-d-c-e.
            yield return new Polygon3D(new[] {g, h});
            yield return new Polygon3D(new[] {g, k});
            yield return new Polygon3D(new[] {h, l});
            yield return new Polygon3D(new[] {l, j});
            yield return new Polygon3D(new[] {j, i});
            yield return new Polygon3D(new[] {i, k});

            // Six lengthwise edges join each near corner to its far partner, giving 19 polygons in
            // total with the center line.
            yield return new Polygon3D(new[] {a, g});
            yield return new Polygon3D(new[] {b, h});
            yield return new Polygon3D(new[] {c, i});
            yield return new Polygon3D(new[] {d, j});
            yield return new Polygon3D(new[] {e, k});
            yield return new Polygon3D(new[] {f, l});
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            // No angular handles exist; the sequence is empty rather than throwing.
            yield break;
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            var matrix = new Matrix4D(Rotation, Translation);
            // rotationMatrix omits the translation so that the product below yields pure
            // orientation angles for the second handle.
            var rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);

            // The first handle edits Length1, with a range of 0 to positive infinity, and sits at
            // the shape's own pose.
            yield return new LinearHandleShapeDefinition(Aspect, 0, Double.PositiveInfinity, Length1, 
                String.Empty, Rotation, Translation);

            // The second handle edits Length4; its orientation adds a rotation of (0, π/6, π/2) to
            // the shape's rotation, and its position is local (0, -Length4·√3/2, -Length4/2),
            // which is corner d.
            yield return new LinearHandleShapeDefinition(Aspect, 0, Double.PositiveInfinity, Length4, 
                String.Empty,
                (rotationMatrix*new Matrix4D(new Vector3D(0, Math.PI/2/3, Helper.ToRad(90)), Vector3D.Zero)).Angles(),
                matrix.Transform(new Vector3D(0, -Length4 * Math.Sqrt(3) / 2, -Length4/2)));
        }
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            Vector3D b, c, d, e, f, g, h, i, j, k, l, a;
            // The twelve points are yielded a to f for the near face, then g to l for the far
            // face.
            GetCornerPoints(out a, out b, out c, out d, out e, out f, out g, out h, out i, out j, out k, out l);

            yield return a;
            yield return b;
            yield return c;
            yield return d;
            yield return e;
            yield return f;

            yield return g;
            yield return h;
            yield return i;
            yield return j;
            yield return k;
            yield return l;
        }

        /// <summary>
        /// Each corner lies on a circle of radius Length4 because (√3/2)² + (1/2)² = 1; points a to
        /// f use x = 0 and g to l use x = Length1 with the same y and z.
        /// </summary>
        private void GetCornerPoints(out Vector3D a, out Vector3D b, out Vector3D c, out Vector3D d, out Vector3D e, out Vector3D f, out Vector3D g, out Vector3D h, out Vector3D i, out Vector3D j, out Vector3D k, out Vector3D l)
        {
            var matrix = new Matrix4D(Rotation, Translation);

            a = matrix.Transform(new Vector3D(0, Length4 * Math.Sqrt(3) / 2, Length4 / 2));
            b = matrix.Transform(new Vector3D(0, Length4 * Math.Sqrt(3) / 2, -Length4 / 2));
            c = matrix.Transform(new Vector3D(0, -Length4 * Math.Sqrt(3) / 2, Length4 / 2));
            d = matrix.Transform(new Vector3D(0, -Length4 * Math.Sqrt(3) / 2, -Length4 / 2));
            e = matrix.Transform(new Vector3D(0, 0, Length4));
            f = matrix.Transform(new Vector3D(0, 0, -Length4));

            g = matrix.Transform(new Vector3D(Length1, Length4 * Math.Sqrt(3) / 2, Length4 / 2));
            h = matrix.Transform(new Vector3D(Length1, Length4 * Math.Sqrt(3) / 2, -Length4 / 2));
            i = matrix.Transform(new Vector3D(Length1, -Length4 * Math.Sqrt(3) / 2, Length4 / 2));
            j = matrix.Transform(new Vector3D(Length1, -Length4 * Math.Sqrt(3) / 2, -Length4 / 2));
            k = matrix.Transform(new Vector3D(Length1, 0, Length4));
            l = matrix.Transform(new Vector3D(Length1, 0, -Length4));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            // Every edge built above has exactly two vertices, so this yields 19 midpoints, the
            // first being the middle of the axis, local (Length1/2, 0, 0).
            foreach (var edge in GetEdges())
            {
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
            }
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // quality is passed on as the edges argument of PlaceHexagonalSolid, which does not
            // use it.
            return PlaceHexagonalSolid(Length1, Length4, Rotation.X, Rotation.Y, Rotation.Z, 
                Translation.X, Translation.Y, Translation.Z, quality, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public static PseudoMesh PlaceHexagonalSolid(double l1, double l4, double rx, double ry, double rz, 
            double tx, double ty, double tz, int edges, Color32? color)
        {
            // The cylinder always gets six segments; its first argument 2·l4 equals the
            // corner-to-corner width of the hexagon, and π/6 (30°, half the 60° spacing between
            // corners) is added to the X rotation.
            return CylinderShapeDefinition.PlaceCylinder(2*l4, l1, Math.PI / 2 / 3 + rx, ry, rz, tx, ty, tz, 6, true, color);
        }

        public override IEnumerable<string> CommandString()
        {
            // Emits one command carrying Length1, Length4, the rotation converted from radians to
            // degrees by Helper.ToDeg, and the translation unchanged.
            yield return CommandString(Aspect, "PlaceHexagonalSolid",
                Length1, Length4, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), 
                Translation.X, Translation.Y, Translation.Z);
        }

        public override int TriangleCount(int quality)
        {
            // A fixed 24 triangles (6 × 4) is reported whatever the quality.
            return 6 * 4;
        }
    }
}
