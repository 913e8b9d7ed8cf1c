/*
 * Describes a box that the detection code can query for corners, edges, edge midpoints, a center,
 * length handles, a flat-shaded mesh, a collider and a placement command. The local box runs from
 * x = 0 to Length1 and is centered on the X axis, with Length3 spanning Y and Length2 spanning Z.
 * Rotation (in radians) and Translation map that frame to world space through Matrix4D. A private
 * out-parameter GetCornerPoints computes the eight corners. The public corner, edge and midpoint
 * queries all build on it, so their orders stay linked.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class BoxShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Extent along local X, measured from the face at x = 0.
        /// </summary>
        public readonly double Length1;
        /// <summary>
        /// Extent along local Z, centered on 0.
        /// </summary>
        public readonly double Length2;
        /// <summary>
        /// Extent along local Y, centered on 0.
        /// </summary>
        public readonly double Length3;

        public override Vector3D Rotation { get; set; }

        public override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Box;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => true;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => true;

        /// <summary>
        /// Sets geometry and Aspect only. Visible, Color, Name and Path are not assigned here, so
        /// GetMesh uses whatever Color the base holds.
        /// </summary>
        public BoxShapeDefinition(int aspect, double length1, double length2, double length3, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Copies the display properties and the three lengths straight from the body.
        /// </summary>
        public BoxShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Length1 = body.Length1;
            Length2 = body.Length2;
            Length3 = body.Length3;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new BoxCollider(this);
        }

        /// <summary>
        /// Boxes have no circular features, which matches SupportsCircles being false.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Twelve edges. Corners 1–4 lie on the x = 0 face and 5–8 on the x = Length1 face. Pairs
        /// such as 1–5 are the four edges along X, and the pairs within each face are the Y and Z
        /// edges.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            GetCornerPoints(out Vector3D cornerPoint1, out Vector3D cornerPoint2, out Vector3D cornerPoint3, out Vector3D cornerPoint4, out Vector3D cornerPoint5,
                out Vector3D cornerPoint6, out Vector3D cornerPoint7, out Vector3D cornerPoint8);
            yield return new Polygon3D(new[] { cornerPoint1, cornerPoint2 });
            yield return new Polygon3D(new[] { cornerPoint1, cornerPoint3 });
            yield return new Polygon3D(new[] { cornerPoint1, cornerPoint5 });
            yield return new Polygon3D(new[] { cornerPoint2, cornerPoint4 });
            yield return new Polygon3D(new[] { cornerPoint2, cornerPoint6 });
            yield return new Polygon3D(new[] { cornerPoint3, cornerPoint4 });
            yield return new Polygon3D(new[] { cornerPoint3, cornerPoint7 });
            yield return new Polygon3D(new[] { cornerPoint4, cornerPoint8 });
            yield return new Polygon3D(new[] { cornerPoint5, cornerPoint6 });
            yield return new Polygon3D(new[] { cornerPoint5, cornerPoint7 });
            yield return new Polygon3D(new[] { cornerPoint6, cornerPoint8 });
            yield return new Polygon3D(new[] { cornerPoint7, cornerPoint8 });
        }

        /// <summary>
        /// Returns an empty sequence even though SupportsHandles is true; the box offers only
        /// linear handles.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }

        /// <summary>
        /// Three linear handles, one per length. All get the same Aspect, 0, positive infinity and
        /// empty string; only the value, orientation and anchor differ.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            // Rotation-only matrix used to derive the handle orientations; handle positions come
            // from the full matrix.
            Matrix4D matrixRotation = new Matrix4D(Rotation, Vector3D.Zero);

            //Length1 handle
            yield return new LinearHandleShapeDefinition(Aspect, 0, Double.PositiveInfinity, Length1, string.Empty, Rotation, Translation);

            //Length2 handle
            Matrix4D localYRotation = matrixRotation * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero);

            // The Length2 handle is turned 90° about local Y and anchored at local (0, 0,
            // Length2/2) on the x = 0 face. The combined matrix's Angles() supplies its rotation.
            yield return new LinearHandleShapeDefinition(Aspect, 0, Double.PositiveInfinity, Length2, string.Empty, localYRotation.Angles(), matrix.Transform(new Vector3D(0, 0, Length2 / 2)));

            //Length3 handle
            Matrix4D localZRotation = matrixRotation * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero);
            // The Length3 handle is turned −90° about local Z and anchored at local (0, Length3/2,
            // 0).
            yield return new LinearHandleShapeDefinition(Aspect, 0, Double.PositiveInfinity, Length3, string.Empty, localZRotation.Angles(), matrix.Transform(new Vector3D(0, Length3 / 2, 0)));
        }

        /// <summary>
        /// Corner n (1–8) follows the bits of n − 1. Bit 0 picks +Length2/2 over −Length2/2 on Z,
        /// bit 1 picks +Length3/2 on Y, and bit 2 picks x = Length1 over 0. Example: corner 6 has n
        /// − 1 = 5 = 101b, giving (Length1, −Length3/2, +Length2/2).
        /// </summary>
        private void GetCornerPoints(out Vector3D cornerPoint1, out Vector3D cornerPoint2, out Vector3D cornerPoint3, out Vector3D cornerPoint4, out Vector3D cornerPoint5, out Vector3D cornerPoint6,
            out Vector3D cornerPoint7, out Vector3D cornerPoint8)
        {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);

            cornerPoint1 = matrix.Transform(new Vector3D(0, -Length3 / 2, -Length2 / 2));
            cornerPoint2 = matrix.Transform(new Vector3D(0, -Length3 / 2, Length2 / 2));
            cornerPoint3 = matrix.Transform(new Vector3D(0, Length3 / 2, -Length2 / 2));
            cornerPoint4 = matrix.Transform(new Vector3D(0, Length3 / 2, Length2 / 2));
            cornerPoint5 = matrix.Transform(new Vector3D(Length1, -Length3 / 2, -Length2 / 2));
            cornerPoint6 = matrix.Transform(new Vector3D(Length1, -Length3 / 2, Length2 / 2));
            cornerPoint7 = matrix.Transform(new Vector3D(Length1, Length3 / 2, -Length2 / 2));
            cornerPoint8 = matrix.Transform(new Vector3D(Length1, Length3 / 2, Length2 / 2));
        }

        /// <summary>
        /// Yields the corners in the 1–8 order above; GetEdges relies on the same numbering.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            GetCornerPoints(out Vector3D cornerPoint1, out Vector3D cornerPoint2, out Vector3D cornerPoint3, out Vector3D cornerPoint4, out Vector3D cornerPoint5,
                out Vector3D cornerPoint6, out Vector3D cornerPoint7, out Vector3D cornerPoint8);
            yield return cornerPoint1;
            yield return cornerPoint2;
            yield return cornerPoint3;
            yield return cornerPoint4;
            yield return cornerPoint5;
            yield return cornerPoint6;
            yield return cornerPoint7;
            yield return cornerPoint8;
        }

        /// <summary>
        /// One midpoint per edge, in GetEdges order, so a box yields twelve. Each edge polygon
        /// holds exactly two vertices.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (Polygon3D edge in GetEdges())
            {
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
            }
        }

        /// <summary>
        /// Ignores quality: the box mesh is always the same twelve triangles.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceBox(Length1, Length2, Length3, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The box starts at x = 0 and is centered in Y and Z, so its center is local (Length1/2,
        /// 0, 0).
        /// </summary>
        public override Vector3D GetCenter()
        {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            return matrix.Transform(new Vector3D(Length1 / 2, 0, 0));
        }

        /// <summary>
        /// rx, ry and rz are radians, since GetMesh passes Rotation without conversion. Each face
        /// gets its own four vertices carrying that face's normal, so every corner appears three
        /// times (24 vertices) to keep the shading flat. Triangle indices start at 4 × face index,
        /// in the face order −X, +X, −Z, +Z, −Y, +Y.
        /// </summary>
        public static PseudoMesh PlaceBox(double l1, double l2, double l3, double rx, double ry, double rz, double tx, double ty, double tz, Color32? color)
        {
            var rotation = new Vector3D(rx, ry, rz);
            var translation = new Vector3D(tx, ty, tz);

            var matrix = new Matrix4D(rotation, translation);

            var mesh = new PseudoMesh();
            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, -l2 / 2), new Vector3D(-1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, -l2 / 2), new Vector3D(-1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, l2 / 2), new Vector3D(-1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, l2 / 2), new Vector3D(-1, 0, 0), matrix);
            // The vertex order differs from face to face. Each face's index triples are written
            // against that face's own order, so change vertices and triangles together.
            mesh.TrianglesAdd(0, 2, 1);
            mesh.TrianglesAdd(2, 0, 3);

            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, -l2 / 2), new Vector3D(1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, -l2 / 2), new Vector3D(1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, l2 / 2), new Vector3D(1, 0, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, l2 / 2), new Vector3D(1, 0, 0), matrix);
            mesh.TrianglesAdd(4, 5, 6);
            mesh.TrianglesAdd(4, 6, 7);

            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, -l2 / 2), new Vector3D(0, 0, -1), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, -l2 / 2), new Vector3D(0, 0, -1), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, -l2 / 2), new Vector3D(0, 0, -1), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, -l2 / 2), new Vector3D(0, 0, -1), matrix);
            mesh.TrianglesAdd(8, 9, 10);
            mesh.TrianglesAdd(9, 11, 10);

            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, l2 / 2), new Vector3D(0, 0, 1), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, l2 / 2), new Vector3D(0, 0, 1), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, l2 / 2), new Vector3D(0, 0, 1), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, l2 / 2), new Vector3D(0, 0, 1), matrix);
            mesh.TrianglesAdd(12, 14, 13);
            mesh.TrianglesAdd(13, 14, 15);

            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, -l2 / 2), new Vector3D(0, -1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, -l3 / 2, l2 / 2), new Vector3D(0, -1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, -l2 / 2), new Vector3D(0, -1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, -l3 / 2, l2 / 2), new Vector3D(0, -1, 0), matrix);
            mesh.TrianglesAdd(16, 18, 17);
            mesh.TrianglesAdd(17, 18, 19);

            mesh.VerticesAdd(new Vector3D(0, l3 / 2, -l2 / 2), new Vector3D(0, 1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(0, l3 / 2, l2 / 2), new Vector3D(0, 1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, -l2 / 2), new Vector3D(0, 1, 0), matrix);
            mesh.VerticesAdd(new Vector3D(l1, l3 / 2, l2 / 2), new Vector3D(0, 1, 0), matrix);
            mesh.TrianglesAdd(20, 21, 22);
            mesh.TrianglesAdd(21, 23, 22);

            // Vertex colors are set only when a color is given.
            if (color != null)
                mesh.SetColors(color.Value);
            return mesh;
        }

        public override IEnumerable<string> CommandString()
        {
            // Writes the lengths unchanged and the rotations in degrees, whereas Rotation is
            // stored in radians.
            yield return CommandString(Aspect, "PlaceBox", Length1, Length2, Length3, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z),
                Translation.X, Translation.Y, Translation.Z);
        }

        public override int TriangleCount(int quality)
        {
            // Six faces at two triangles each, matching PlaceBox regardless of quality.
            return 12;
        }
    }
}
