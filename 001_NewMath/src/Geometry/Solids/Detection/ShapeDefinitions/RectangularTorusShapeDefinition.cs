/*
 * Describes a rectangular-section ring segment. A Length1 by Length2 rectangle lies in the local x
 * = 0 plane, centered on the origin, and is swept by Angle radians about an axis parallel to z
 * through (0, Radius, 0). Each geometry query builds a Matrix4D from Rotation and Translation and
 * maps local points through it, so outlines, snap points, handles and the mesh all share one local
 * frame. GetMidPoints reuses GetEdges, and GetMesh forwards to the static PlaceRectangularTorus.
 * CommandString writes the same parameters in that method's order, with angles in degrees.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using NewMath.Geometry.Solids;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class RectangularTorusShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Sweep angle in radians; a value within 0.00001 of 2π counts as a closed ring in
        /// GetCircles.
        /// </summary>
        public readonly double Angle;
        /// <summary>
        /// Width of the cross-section along local y. At the start face it spans y from -Length1/2
        /// to +Length1/2, so the inner and outer walls lie at Radius - Length1/2 and Radius +
        /// Length1/2 from the axis.
        /// </summary>
        public readonly double Length1;
        /// <summary>
        /// Height along local z, spanning -Length2/2 to +Length2/2.
        /// </summary>
        public readonly double Length2;
        /// <summary>
        /// Distance from the local origin to the sweep axis, which passes through (0, Radius, 0).
        /// </summary>
        public readonly double Radius;

        /// <summary>
        /// Euler angles in radians (CommandString converts them to degrees). Together with
        /// Translation they form the matrix used by every geometry method.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension
        {
            get
            {
                return Dimension.ThreeD;
            }
        }

        public override ShapeType ShapeType
        {
            get
            {
                return ShapeType.RectangularTorus;
            }
        }

        public override bool SupportsCircles
        {
            get { return true; }
        }

        public override bool SupportsEdges
        {
            get { return true; }
        }

        public override bool SupportsHandles
        {
            get { return true; }
        }

        public override bool SupportsCornerPoints
        {
            get { return true; }
        }

        public override bool SupportsMidPoints
        {
            get { return true; }
        }

        public override bool SupportsMeshGeneration
        {
            get { return true; }
        }

        public override bool SupportsBounds
        {
            get { return true; }
        }

        public override bool SupportsCenter
        {
            get { return false; }
        }

        public RectangularTorusShapeDefinition(int aspect, double angle, double length1, double length2, double radius, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Angle = angle;
            Length1 = length1;
            Length2 = length2;
            Radius = radius;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Copies the display properties and takes Angle from body.Angle1 and Radius from
        /// body.Radius1.
        /// </summary>
        public RectangularTorusShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Angle = body.Angle1;
            Length1 = body.Length1;
            Length2 = body.Length2;
            Radius = body.Radius1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new RectangularTorusCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            //Do not show any circles for partial torus
            if (Math.Abs(Angle - 2 * Math.PI) < 0.00001)
            {
                // The four circles are the inner and outer rims of the bottom face (z =
                // -Length2/2, normal -z) and the top face (z = +Length2/2, normal +z), all
                // centered on the sweep axis.
                Matrix4D m = new Matrix4D(Rotation, Translation);
                yield return new Circle3D(m.Transform(new Vector3D(0, Radius, -Length2 / 2)), m.Rotate(new Vector3D(0, 0, -1)), Radius + Length1 / 2);
                yield return new Circle3D(m.Transform(new Vector3D(0, Radius, -Length2 / 2)), m.Rotate(new Vector3D(0, 0, -1)), Radius - Length1 / 2);
                yield return new Circle3D(m.Transform(new Vector3D(0, Radius, Length2 / 2)), m.Rotate(new Vector3D(0, 0, 1)), Radius + Length1 / 2);
                yield return new Circle3D(m.Transform(new Vector3D(0, Radius, Length2 / 2)), m.Rotate(new Vector3D(0, 0, 1)), Radius - Length1 / 2);
            }
        }

        /// <summary>
        /// Returns the rectangular outlines of the two end faces as four segments each; no segments
        /// are produced along the curved walls.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            Matrix4D m = new Matrix4D(Rotation, Translation);
            Vector3D v00 = m.Transform(new Vector3D(0, -Length1 / 2, -Length2 / 2));
            Vector3D v01 = m.Transform(new Vector3D(0, -Length1 / 2, Length2 / 2));
            Vector3D v02 = m.Transform(new Vector3D(0, Length1 / 2, -Length2 / 2));
            Vector3D v03 = m.Transform(new Vector3D(0, Length1 / 2, Length2 / 2));
            // A point at distance d from the axis at sweep angle a sits at (d·sin a, Radius -
            // d·cos a). For example, with Radius 2, Length1 1 and Angle π/2, the inner corner
            // lands at (1.5, 2) and the outer one at (2.5, 2).
            Vector3D v10 = m.Transform(new Vector3D(Math.Sin(Angle) * (Radius - Length1 / 2), Radius - Math.Cos(Angle) * (Radius - Length1 / 2), Length2 / 2));
            Vector3D v11 = m.Transform(new Vector3D(Math.Sin(Angle) * (Radius - Length1 / 2), Radius - Math.Cos(Angle) * (Radius - Length1 / 2), -Length2 / 2));
            Vector3D v12 = m.Transform(new Vector3D(Math.Sin(Angle) * (Radius + Length1 / 2), Radius - Math.Cos(Angle) * (Radius + Length1 / 2), Length2 / 2));
            Vector3D v13 = m.Transform(new Vector3D(Math.Sin(Angle) * (Radius + Length1 / 2), Radius - Math.Cos(Angle) * (Radius + Length1 / 2), -Length2 / 2));
            yield return new Polygon3D(v00, v01);
            yield return new Polygon3D(v00, v02);
            yield return new Polygon3D(v03, v01);
            yield return new Polygon3D(v03, v02);
            yield return new Polygon3D(v10, v11);
            yield return new Polygon3D(v10, v12);
            yield return new Polygon3D(v13, v12);
            yield return new Polygon3D(v13, v11);
        }
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            Matrix4D m = new Matrix4D(Rotation, Translation);
            Matrix4D r = new Matrix4D(Rotation, Vector3D.Zero);
            // A single angular handle built with Angle, placed on the sweep axis and oriented by
            // the body rotation combined with a 90° turn about y.
            yield return new AngularHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Angle, string.Empty, (r * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), m.Transform(new Vector3D(0, Radius, 0)));
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            Matrix4D m = new Matrix4D(Rotation, Translation);
            Matrix4D r = new Matrix4D(Rotation, Vector3D.Zero);
            // The Length1 and Radius handles share a -90° turn about z, while the Length2 handle
            // turns 90° about y. The Length1 handle sits at the start-face edge y = Length1/2, the
            // Length2 handle at the start face's top center, and the Radius handle on the axis.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length1, string.Empty, (r * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(), m.Transform(new Vector3D(0, Length1 / 2, 0)));
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length2, string.Empty, (r * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), m.Transform(new Vector3D(0, 0, Length2 / 2)));
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Radius, string.Empty, (r * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(), m.Transform(new Vector3D(0, Radius, 0)));
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            Matrix4D m = new Matrix4D(Rotation, Translation);
            // Snap points are the start-face center (the origin), the end-face center at distance
            // Radius from the axis, and the point where the two centerline tangents meet.
            yield return new Vector3D(m.Transform(new Vector3D(0, 0, 0)));
            yield return new Vector3D(m.Transform(new Vector3D(Math.Sin(Angle) * Radius, Radius - Math.Cos(Angle) * Radius, 0)));
            // The tangents meet at Radius·tan(Angle/2) along the x axis; for example, Angle π/2
            // and Radius 2 give x = 2, directly below the end center (2, 2). Near Angle = π the
            // tangents are almost parallel and tan grows without bound, so once |tan| reaches 100
            // the point falls back to the origin.
            double alpha = Angle / 2;
            double x = 0;
            if (Math.Abs(Math.Tan(alpha)) < 100)
                x = Math.Tan(alpha) * Radius;
            yield return new Vector3D(m.Transform(new Vector3D(x, 0, 0)));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            // Midpoints of the eight end-face segments from GetEdges, already in transformed
            // coordinates.
            foreach (Polygon3D edge in GetEdges())
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // Quality becomes the number of sweep steps.
            return PlaceRectangularTorus(Angle, Length1, Length2, Radius, Rotation.X, Rotation.Y, Rotation.Z, Translation.X,
                Translation.Y, Translation.Z, quality, Color);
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
        /// Builds the mesh in local coordinates, transforming each vertex by the matrix made from
        /// rx..tz (radians). Vertices 0-3 and 4-7 are the start and end caps. Next come 4(edges+1)
        /// wall vertices with radial normals, then 4(edges+1) copies at the same positions with ±z
        /// normals for the flat faces, giving 8 + 8(edges+1) vertices in all.
        /// </summary>
        public static PseudoMesh PlaceRectangularTorus(double a1, double l1, double l2, double r1, double rx, double ry, double rz, double tx, double ty, double tz, int edges, UnityEngine.Color32? color)
        {
            Matrix4D m = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            PseudoMesh pseudoMesh = new PseudoMesh();
            pseudoMesh.VerticesAdd(new Vector3D(0, +l1 / 2, -l2 / 2), new Vector3D(-1, 0, 0), m);
            pseudoMesh.VerticesAdd(new Vector3D(0, -l1 / 2, -l2 / 2), new Vector3D(-1, 0, 0), m);
            pseudoMesh.VerticesAdd(new Vector3D(0, -l1 / 2, +l2 / 2), new Vector3D(-1, 0, 0), m);
            pseudoMesh.VerticesAdd(new Vector3D(0, +l1 / 2, +l2 / 2), new Vector3D(-1, 0, 0), m);
            pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (-l1 / 2 + r1), Math.Cos(a1) * (+l1 / 2 - r1) + r1, -l2 / 2), new Vector3D(Math.Cos(a1), Math.Sin(a1), 0), m);
            pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (+l1 / 2 + r1), Math.Cos(a1) * (-l1 / 2 - r1) + r1, -l2 / 2), new Vector3D(Math.Cos(a1), Math.Sin(a1), 0), m);
            pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (+l1 / 2 + r1), Math.Cos(a1) * (-l1 / 2 - r1) + r1, +l2 / 2), new Vector3D(Math.Cos(a1), Math.Sin(a1), 0), m);
            pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (-l1 / 2 + r1), Math.Cos(a1) * (+l1 / 2 - r1) + r1, +l2 / 2), new Vector3D(Math.Cos(a1), Math.Sin(a1), 0), m);
            //square at angle 0
            pseudoMesh.TrianglesAdd(0, 1, 2);
            // The start cap uses the order 0,1,2 while the end cap below uses 4,6,5; this reverses
            // the winding so the two caps face away from each other.
            pseudoMesh.TrianglesAdd(0, 2, 3);
            //square at angle a1
            pseudoMesh.TrianglesAdd(4, 6, 5);
            pseudoMesh.TrianglesAdd(4, 7, 6);
            int e = edges;
            // Each ring of four vertices for step i occupies indices 8 + 4i to 8 + 4i + 3, ordered
            // inner-bottom, outer-bottom, outer-top, inner-top. offsetCount rings precede the
            // flat-face copies.
            int offsetCount = e + 1;
            for (int i = 0; i < e + 1; i++)
            {
                // Step angle; e must be positive. With e = 4 and a1 = π, the rings sit at 0, π/4,
                // π/2, 3π/4 and π.
                double a = i * a1 / e;
                // Inner-wall normals point toward the axis and outer-wall normals point away from
                // it.
                pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a)*(-l1/2 + r1), Math.Cos(a)*(+l1/2 - r1) + r1, -l2/2), new Vector3D(-Math.Sin(a), Math.Cos(a), 0), m);
                pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a)*(+l1/2 + r1), Math.Cos(a)*(-l1/2 - r1) + r1, -l2/2), new Vector3D(Math.Sin(a), -Math.Cos(a), 0), m);
                pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a)*(+l1/2 + r1), Math.Cos(a)*(-l1/2 - r1) + r1, +l2/2), new Vector3D(Math.Sin(a), -Math.Cos(a), 0), m);
                pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a)*(-l1/2 + r1), Math.Cos(a)*(+l1/2 - r1) + r1, +l2/2), new Vector3D(-Math.Sin(a), Math.Cos(a), 0), m);
            }
            for (int i = 1; i < e + 1; i++)
            {
                // Joins ring i-1 to ring i: the first two triangles cover the outer wall (offsets
                // 1 and 2) and the last two the inner wall (offsets 0 and 3).
                pseudoMesh.TrianglesAdd(8 + i * 4 - 3, 9 + i * 4, 10 + i * 4);
                pseudoMesh.TrianglesAdd(8 + i * 4 - 3, 10 + i * 4, 8 + i * 4 - 2);
                pseudoMesh.TrianglesAdd(8 + i * 4 - 4, 10 + i * 4 + 1, 9 + i * 4 - 1);
                pseudoMesh.TrianglesAdd(8 + i * 4 - 4, 8 + i * 4 - 1, 10 + i * 4 + 1);
            }
            for (int i = 0; i < e + 1; i++)
            {
                double a = i * a1 / e;
                // Same positions again, but with face normals so the top and bottom render flat
                // instead of sharing the wall normals.
                pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a) * (-l1 / 2 + r1), Math.Cos(a) * (+l1 / 2 - r1) + r1, -l2 / 2), new Vector3D(0, 0, -1), m);
                pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a) * (+l1 / 2 + r1), Math.Cos(a) * (-l1 / 2 - r1) + r1, -l2 / 2), new Vector3D(0, 0, -1), m);
                pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a) * (+l1 / 2 + r1), Math.Cos(a) * (-l1 / 2 - r1) + r1, +l2 / 2), new Vector3D(0, 0, 1), m);
                pseudoMesh.VerticesAdd(new Vector3D(Math.Sin(a) * (-l1 / 2 + r1), Math.Cos(a) * (+l1 / 2 - r1) + r1, +l2 / 2), new Vector3D(0, 0, 1), m);
            }
            for (int i = 1; i < e + 1; i++)
            {
                // The base index is offsetCount*4 + 8, which is 28 when e = 4. The first pair
                // fills the top face between offsets 2 and 3, and the pair shifted by -2 fills the
                // bottom face between offsets 0 and 1.
                pseudoMesh.TrianglesAdd(offsetCount * 4 + 8 + i * 4 - 1, offsetCount * 4 + 8 + i * 4 + 2, offsetCount * 4 + 8 + i * 4 + 3);
                pseudoMesh.TrianglesAdd(offsetCount * 4 + 8 + i * 4 - 1, offsetCount * 4 + 8 + i * 4 - 2, offsetCount * 4 + 8 + i * 4 + 2);
                pseudoMesh.TrianglesAdd(offsetCount * 4 + 8 + i * 4 - 1 - 2, offsetCount * 4 + 8 + i * 4 + 2 - 2, offsetCount * 4 + 8 + i * 4 + 3 - 2);
                pseudoMesh.TrianglesAdd(offsetCount * 4 + 8 + i * 4 - 1 - 2, offsetCount * 4 + 8 + i * 4 - 2 - 2, offsetCount * 4 + 8 + i * 4 + 2 - 2);
            }
            if (color.HasValue)
                pseudoMesh.SetColors(color.Value);
            return pseudoMesh;
        }

        public override IEnumerable<string> CommandString()
        {
            // Arguments follow the PlaceRectangularTorus order, with Angle and Rotation converted
            // from radians to degrees.
            yield return ShapeDefinition.CommandString(Aspect, "PlaceRectangularTorus", Helper.ToDeg(Angle), Length1, Length2, Radius, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }
        public override int TriangleCount(int quality)
        {
            // Four cap triangles plus, per step, four wall and four flat-face triangles; for
            // example, e = 4 gives 36.
            return quality * 8 + 4;
        }
    }
}
