/*
 * Describes a solid with one rectangular face at local x = 0, measuring Length1 along y by Length2
 * along z, and a second rectangular face at x = Length5, measuring Length3 by Length4; both faces
 * are centred on the x axis. Each geometric query builds its points in this local frame and maps
 * them through a Matrix4D made from Rotation and Translation. The private GetCornerPoints feeds
 * the edge list and the public corner list, and the midpoints are taken from the edges. The static
 * PlaceTruncatedRectangularPrism builds the render mesh separately from the raw lengths, and
 * CommandString writes the same values back out as one command line.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class TruncatedRectangularPrismShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Extent along local y of the face at x = 0.
        /// </summary>
        public readonly double Length1;

        /// <summary>
        /// Extent along local z of the face at x = 0.
        /// </summary>
        public readonly double Length2;

        /// <summary>
        /// Extent along local y of the face at x = Length5.
        /// </summary>
        public readonly double Length3;

        /// <summary>
        /// Extent along local z of the face at x = Length5.
        /// </summary>
        public readonly double Length4;

        /// <summary>
        /// Local x distance between the two faces; zero puts both faces in the same plane.
        /// </summary>
        public readonly double Length5;

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.TruncatedRectangularPrism;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => true;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;

        /// <summary>
        /// Builds the definition from raw values; unlike the Body constructor it leaves Visible,
        /// Color, Name and Path as the base class has them.
        /// </summary>
        public TruncatedRectangularPrismShapeDefinition(int aspect, double length1, double length2, double length3, double length4, double length5, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;
            Length4 = length4;
            Length5 = length5;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Copies display data as well as geometry from the body, so a definition made this way
        /// carries the body's Color into GetMesh.
        /// </summary>
        public TruncatedRectangularPrismShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Length1 = body.Length1;
            Length2 = body.Length2;
            Length3 = body.Length3;
            Length4 = body.Length4;
            Length5 = body.Length5;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new TruncatedRectangularPrismCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // SupportsCircles is false, which matches this throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Yields the 12 edges as two-point polygons, mixed in the order below: four around the x =
        /// 0 face, four around the x = Length5 face, and four joining matching corners. Every end
        /// point is already transformed.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            GetCornerPoints(out var bottomFront1, out var bottomFront2, out var bottomBack1, out var bottomBack2, out var topFront1, out var topFront2, out var topBack1, out var topBack2);
            yield return new Polygon3D(new[] { bottomFront1, bottomFront2 });
            yield return new Polygon3D(new[] { bottomFront1, bottomBack1 });
            yield return new Polygon3D(new[] { bottomFront1, topFront1 });
            yield return new Polygon3D(new[] { topFront2, topFront1 });
            yield return new Polygon3D(new[] { topFront2, topBack2 });
            yield return new Polygon3D(new[] { topFront2, bottomFront2 });
            yield return new Polygon3D(new[] { bottomBack1, topBack1 });
            yield return new Polygon3D(new[] { bottomBack1, bottomBack2 });
            yield return new Polygon3D(new[] { topBack1, topFront1 });
            yield return new Polygon3D(new[] { topBack1, topBack2 });
            yield return new Polygon3D(new[] { topBack2, bottomBack2 });
            yield return new Polygon3D(new[] { bottomBack2, bottomFront2 });
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            // SupportsHandles is true, so this returns an empty sequence instead of throwing.
            yield break;
        }

        /// <summary>
        /// Yields five linear handles, one per length. transform places the handle positions;
        /// rotation holds only the body's turn, so a further Helper.ToRad(90) turn about a local
        /// axis can be composed after it and read back as angles with Angles().
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            var transform = new Matrix4D(Rotation, Translation);
            var rotation = new Matrix4D(Rotation, Vector3D.Zero);

            // The Length5 handle sits at the local origin with the body's own orientation.
            yield return new LinearHandleShapeDefinition
            (
                Aspect,
                0,
                double.PositiveInfinity,
                Length5,
                string.Empty,
                Rotation,
                Translation
            );

            // The Length2 handle gets an extra turn about local y and sits at the middle of the +z
            // side of the x = 0 face; with Length2 = 4 that is (0, 0, 2) before the transform.
            yield return new LinearHandleShapeDefinition
            (
                Aspect,
                0,
                double.PositiveInfinity,
                Length2,
                string.Empty,
                (rotation * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(),
                transform.Transform(new Vector3D(0, 0, Length2 / 2))
            );

            // The Length1 handle gets an extra negative turn about local z and sits at the middle
            // of the +y side of the x = 0 face.
            yield return new LinearHandleShapeDefinition
            (
                Aspect,
                0,
                double.PositiveInfinity,
                Length1,
                string.Empty,
                (rotation * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(),
                transform.Transform(new Vector3D(0, Length1 / 2, 0))
            );

            // The Length4 handle and the Length3 handle after it repeat the two turns above on the
            // x = Length5 face, shifted by Length5 along x.
            yield return new LinearHandleShapeDefinition
            (
                Aspect,
                0,
                double.PositiveInfinity,
                Length4,
                string.Empty,
                (rotation * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(),
                transform.Transform(new Vector3D(Length5, 0, Length4 / 2))
            );

            yield return new LinearHandleShapeDefinition
            (
                Aspect,
                0,
                double.PositiveInfinity,
                Length3,
                string.Empty,
                (rotation * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(),
                transform.Transform(new Vector3D(Length5, Length3 / 2, 0))
            );
        }

        /// <summary>
        /// Yields the eight corners in a fixed order: the four of the x = 0 face first, then the
        /// four of the x = Length5 face.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            GetCornerPoints(out var a, out var b, out var c, out var d, out var e, out var f, out var g, out var h);
            yield return a;
            yield return b;
            yield return c;
            yield return d;
            yield return e;
            yield return f;
            yield return g;
            yield return h;
        }

        /// <summary>
        /// In local coordinates, bottom means x = 0 and top means x = Length5, front is -y and back
        /// is +y, 1 is -z and 2 is +z. With Length1 = 2 and Length2 = 4, bottomFront1 is (0, -1,
        /// -2) before the transform.
        /// </summary>
        private void GetCornerPoints(out Vector3D bottomFront1, out Vector3D bottomFront2, out Vector3D bottomBack1, out Vector3D bottomBack2, out Vector3D topFront1, out Vector3D topFront2, out Vector3D topBack1, out Vector3D topBack2)
        {
            Matrix4D transform = new Matrix4D(Rotation, Translation);

            bottomFront1 = transform.Transform(new Vector3D(0, -Length1 / 2, -Length2 / 2));
            bottomFront2 = transform.Transform(new Vector3D(0, -Length1 / 2, Length2 / 2));
            bottomBack1 = transform.Transform(new Vector3D(0, Length1 / 2, -Length2 / 2));
            bottomBack2 = transform.Transform(new Vector3D(0, Length1 / 2, Length2 / 2));
            topFront1 = transform.Transform(new Vector3D(Length5, -Length3 / 2, -Length4 / 2));
            topFront2 = transform.Transform(new Vector3D(Length5, -Length3 / 2, Length4 / 2));
            topBack1 = transform.Transform(new Vector3D(Length5, Length3 / 2, -Length4 / 2));
            topBack2 = transform.Transform(new Vector3D(Length5, Length3 / 2, Length4 / 2));
        }

        /// <summary>
        /// Yields one midpoint per edge, in GetEdges order, by averaging the two transformed end
        /// points; the first edge gives the middle of the -y side of the x = 0 face.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (var edge in GetEdges())
            {
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
            }
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // Passes the stored rotation components unchanged, and quality goes in as the edges
            // argument.
            return PlaceTruncatedRectangularPrism(Length1, Length2, Length3, Length4, Length5, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds six faces. Each face has four vertices of its own that carry that face's normal,
        /// so no vertex is shared and the mesh holds 24 vertices. Face k uses indices 4k to 4k + 3
        /// in two triangles. Points are given in local coordinates and passed to VerticesAdd
        /// together with transform.
        /// </summary>
        public static PseudoMesh PlaceTruncatedRectangularPrism(double l1, double l2, double l3, double l4, double l5, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
        {
            var transform = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var mesh = new PseudoMesh();

            mesh.VerticesAdd(new Vector3D(0, l1 / 2, -l2 / 2), new Vector3D(-1, 0, 0), transform);
            mesh.VerticesAdd(new Vector3D(0, -l1 / 2, -l2 / 2), new Vector3D(-1, 0, 0), transform);
            mesh.VerticesAdd(new Vector3D(0, -l1 / 2, l2 / 2), new Vector3D(-1, 0, 0), transform);
            mesh.VerticesAdd(new Vector3D(0, l1 / 2, l2 / 2), new Vector3D(-1, 0, 0), transform);
            mesh.TrianglesAdd(0, 1, 2);
            mesh.TrianglesAdd(2, 3, 0);

            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2, -l4 / 2), new Vector3D(1, 0, 0), transform);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2, -l4 / 2), new Vector3D(1, 0, 0), transform);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2, l4 / 2), new Vector3D(1, 0, 0), transform);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2, l4 / 2), new Vector3D(1, 0, 0), transform);
            mesh.TrianglesAdd(4, 5, 6);
            mesh.TrianglesAdd(4, 6, 7);

            // The four side faces join matching edges of the two end faces, and each of their
            // vertices is given the axis normal listed with it.
            mesh.VerticesAdd(new Vector3D(0, -l1 / 2, -l2 / 2), new Vector3D(0, 0, -1), transform);
            mesh.VerticesAdd(new Vector3D(0, l1 / 2, -l2 / 2), new Vector3D(0, 0, -1), transform);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2, -l4 / 2), new Vector3D(0, 0, -1), transform);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2, -l4 / 2), new Vector3D(0, 0, -1), transform);
            mesh.TrianglesAdd(8, 9, 11);
            mesh.TrianglesAdd(9, 10, 11);

            mesh.VerticesAdd(new Vector3D(0, l1 / 2, l2 / 2), new Vector3D(0, 0, 1), transform);
            mesh.VerticesAdd(new Vector3D(0, -l1 / 2, l2 / 2), new Vector3D(0, 0, 1), transform);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2, l4 / 2), new Vector3D(0, 0, 1), transform);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2, l4 / 2), new Vector3D(0, 0, 1), transform);
            mesh.TrianglesAdd(12, 13, 15);
            mesh.TrianglesAdd(13, 14, 15);

            mesh.VerticesAdd(new Vector3D(0, -l1 / 2, -l2 / 2), new Vector3D(0, -1, 0), transform);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2, -l4 / 2), new Vector3D(0, -1, 0), transform);
            mesh.VerticesAdd(new Vector3D(l5, -l3 / 2, l4 / 2), new Vector3D(0, -1, 0), transform);
            mesh.VerticesAdd(new Vector3D(0, -l1 / 2, l2 / 2), new Vector3D(0, -1, 0), transform);
            mesh.TrianglesAdd(16, 17, 19);
            mesh.TrianglesAdd(17, 18, 19);

            mesh.VerticesAdd(new Vector3D(0, l1 / 2, l2 / 2), new Vector3D(0, 1, 0), transform);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2, l4 / 2), new Vector3D(0, 1, 0), transform);
            mesh.VerticesAdd(new Vector3D(l5, l3 / 2, -l4 / 2), new Vector3D(0, 1, 0), transform);
            mesh.VerticesAdd(new Vector3D(0, l1 / 2, -l2 / 2), new Vector3D(0, 1, 0), transform);
            mesh.TrianglesAdd(20, 21, 22);
            mesh.TrianglesAdd(20, 22, 23);

            // When a color is given, every vertex gets it with each byte scaled to 0..1, so 255
            // becomes 1 and 51 becomes 0.2. One AddColor call per vertex keeps the color count
            // equal to the vertex count.
            if (color != null)
            {
                var col = new Color((float)color.Value.r / 255, (float)color.Value.g / 255, (float)color.Value.b / 255, (float)color.Value.a / 255);
                int count = mesh.GetVertices(false).Count;
                for (int i = 0; i < count; i++)
                {
                    mesh.AddColor(col);
                }
            }

            return mesh;
        }

        public override IEnumerable<string> CommandString()
        {
            // The rotation angles go through Helper.ToDeg, while lengths and translation are
            // written as stored.
            yield return CommandString(Aspect, "PlaceTruncatedRectangularPrism", new[] { Length1, Length2, Length3, Length4, Length5, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z });
        }

        public override int TriangleCount(int quality)
        {
            // Six faces of two triangles each, whatever the quality.
            return 12;
        }
    }
}
