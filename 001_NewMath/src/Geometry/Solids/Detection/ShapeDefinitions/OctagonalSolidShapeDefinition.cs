/*
 * Describes a straight prism with a regular octagonal cross-section for detection and display. The
 * solid runs from 0 to Length1 along its local X axis, and Length4 is the length of each octagon
 * side in the local YZ plane. The private GetCornerPoints computes all sixteen corners through one
 * matrix built from Rotation and Translation. GetEdges and the public GetCornerPoints both read
 * from it, and GetMidPoints reads GetEdges in turn. The mesh is made by an eight-sided cylinder,
 * while circles, paths and the center are not provided.
 */
#define QUAD
#define SHOW_PATH
#define OPTIMIZE_MESH
#define GENERATE_RADIAL
#define USE_CACHE

using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Rotation and Translation have public setters and are read again on every geometry call, so
    /// corners, edges, handles and mesh always reflect their current values.
    /// </summary>
    public class OctagonalSolidShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Prism length along the local X axis: the far cap's corners v8 to v15 sit at x = Length1.
        /// </summary>
        public readonly double Length1;
        /// <summary>
        /// Side length s of the regular octagon: the flat faces lie at s/2 + s·√2/2 from the axis,
        /// e.g. s = 2 gives 1 + 1.414 = 2.414.
        /// </summary>
        public readonly double Length4;
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.OctagonalSolid;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        /// <summary>
        /// SupportsCenter is false, and GetCenter below throws.
        /// </summary>
        public override bool SupportsCenter => false;

        /// <summary>
        /// Sets only dimensions and placement; Visible, Color, Name and Path keep the values the
        /// base class gives them.
        /// </summary>
        public OctagonalSolidShapeDefinition(int aspect, double length1, double length4, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Length1 = length1;
            Length4 = length4;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Copies display state, dimensions and placement from the body when the definition is
        /// built.
        /// </summary>
        public OctagonalSolidShapeDefinition(Solids.Body body)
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

        public override Colliders.Collider GetCollider()
        {
            return new OctagonalSolidCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // Agrees with SupportsCircles being false, since the outline has no circles.
            throw new NotSupportedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            // Yields 25 two-point polygons in a fixed order: the center line, then 8 lengthwise
            // edges, then the 16 cap sides.
            GetCornerPoints(out Vector3D v0, out Vector3D v1, out Vector3D v2, out Vector3D v3, out Vector3D v4, out Vector3D v5, out Vector3D v6, out Vector3D v7, out Vector3D v8, out Vector3D v9, out Vector3D v10, out Vector3D v11, out Vector3D v12, out Vector3D v13, out Vector3D v14, out Vector3D v15);

            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            // The center line runs along local X from the origin to the far cap, through the same
            // matrix as the corners.
            Vector3D mid1 = matrix.Transform(new Vector3D(0, 0, 0));
            Vector3D mid2 = matrix.Transform(new Vector3D(Length1, 0, 0));

            yield return new Polygon3D(new Vector3D[] {mid1, mid2}, DetectionEdgeType.CenterLine);

            // Each lengthwise edge joins near-cap corner vi to its far-cap twin vi+8.
            yield return new Polygon3D(new Vector3D[] { v0, v8 });
            yield return new Polygon3D(new Vector3D[] { v1, v9 });
            yield return new Polygon3D(new Vector3D[] { v2, v10 });
            yield return new Polygon3D(new Vector3D[] { v3, v11 });
            yield return new Polygon3D(new Vector3D[] { v4, v12 });
            yield return new Polygon3D(new Vector3D[] { v5, v13 });
            yield return new Polygon3D(new Vector3D[] { v6, v14 });
            yield return new Polygon3D(new Vector3D[] { v7, v15 });

            //1rst set of edges
            yield return new Polygon3D(new Vector3D[] { v0, v1 });
            yield return new Polygon3D(new Vector3D[] { v2, v3 });
            yield return new Polygon3D(new Vector3D[] { v4, v5 });
            yield return new Polygon3D(new Vector3D[] { v6, v7 });

            // Far-cap copies of the four sides above, which are parallel to local Y (v0-v1, v2-v3
            // at z = ±2.414 for s = 2) or to local Z (v4-v5, v6-v7 at y = ±2.414).
            yield return new Polygon3D(new Vector3D[] { v8, v9 });
            yield return new Polygon3D(new Vector3D[] { v10, v11 });
            yield return new Polygon3D(new Vector3D[] { v12, v13 });
            yield return new Polygon3D(new Vector3D[] { v14, v15 });

            //2nd set of edges
            yield return new Polygon3D(new Vector3D[] { v0, v4 });
            // The diagonal sides join a corner on a z face to the nearest corner on a y face, e.g.
            // for s = 2, v0 (0,-1,-2.414) to v4 (0,-2.414,-1); v0-v4 precedes this line.
            yield return new Polygon3D(new Vector3D[] { v1, v6 });
            yield return new Polygon3D(new Vector3D[] { v2, v5 });
            yield return new Polygon3D(new Vector3D[] { v3, v7 });

            // Far-cap diagonals use the same pairing shifted by 8.
            yield return new Polygon3D(new Vector3D[] { v8, v12 });
            yield return new Polygon3D(new Vector3D[] { v9, v14 });
            yield return new Polygon3D(new Vector3D[] { v10, v13 });
            yield return new Polygon3D(new Vector3D[] { v11, v15 });
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            // Returns an empty sequence instead of throwing.
            yield break;
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {

            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            Matrix4D matrixRotate = new Matrix4D(Rotation, Vector3D.Zero);

            // Length1 handle: it uses the shape's own orientation and position and accepts values
            // from 0 up with no upper limit.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length1, String.Empty, Rotation, Translation);

            // Length4 handle: its orientation composes the shape rotation with an extra 90° about
            // Z, read back through Angles(), and it sits at corner v0's local point.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length4, String.Empty
                , (matrixRotate * new Matrix4D(new Vector3D(0,0,Helper.ToRad(90)), Vector3D.Zero)).Angles()
                ,matrix.Transform(new Vector3D(0, -Length4  / 2, -Length4  / 2 - Length4  * Math.Sqrt(2) / 2)));
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            // Near cap v0 to v7 come first and far cap v8 to v15 after, so index i+8 is always the
            // far twin of index i.
            GetCornerPoints(out Vector3D v0, out Vector3D v1, out Vector3D v2, out Vector3D v3, out Vector3D v4, out Vector3D v5, out Vector3D v6, out Vector3D v7, out Vector3D v8, out Vector3D v9, out Vector3D v10, out Vector3D v11, out Vector3D v12, out Vector3D v13, out Vector3D v14, out Vector3D v15);

            yield return v0;
            yield return v1;
            yield return v2;
            yield return v3;
            yield return v4;
            yield return v5;
            yield return v6;
            yield return v7;

            yield return v8;
            yield return v9;
            yield return v10;
            yield return v11;
            yield return v12;
            yield return v13;
            yield return v14;
            yield return v15;
        }

        /// <summary>
        /// Per cap, v0 to v3 have y = ±s/2 and z = ±(s/2 + s·√2/2), and v4 to v7 swap y and z. The
        /// near cap lies at x = 0 and the far cap at x = Length1, and each point then goes through
        /// the rotation-translation matrix.
        /// </summary>
        private void GetCornerPoints(out Vector3D v0, out Vector3D v1, out Vector3D v2, out Vector3D v3, out Vector3D v4, out Vector3D v5, out Vector3D v6, out Vector3D v7, out Vector3D v8, out Vector3D v9, out Vector3D v10, out Vector3D v11, out Vector3D v12, out Vector3D v13, out Vector3D v14, out Vector3D v15)
        {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);

            v0 = matrix.Transform(new Vector3D(0, -Length4  / 2, -Length4  / 2 - Length4  * Math.Sqrt(2) / 2));
            v1 = matrix.Transform(new Vector3D(0, Length4  / 2, -Length4  / 2 - Length4  * Math.Sqrt(2) / 2));
            v2 = matrix.Transform(new Vector3D(0, -Length4  / 2, Length4  / 2 + Length4  * Math.Sqrt(2) / 2));
            v3 = matrix.Transform(new Vector3D(0, Length4  / 2, Length4  / 2 + Length4  * Math.Sqrt(2) / 2));
            v4 = matrix.Transform(new Vector3D(0, -Length4  / 2 - Length4  * Math.Sqrt(2) / 2, -Length4  / 2));
            v5 = matrix.Transform(new Vector3D(0, -Length4  / 2 - Length4  * Math.Sqrt(2) / 2, Length4  / 2));
            v6 = matrix.Transform(new Vector3D(0, Length4  / 2 + Length4  * Math.Sqrt(2) / 2, -Length4  / 2));
            v7 = matrix.Transform(new Vector3D(0, Length4  / 2 + Length4  * Math.Sqrt(2) / 2, Length4  / 2));
            v8 = matrix.Transform(new Vector3D(Length1, -Length4  / 2, -Length4  / 2 - Length4  * Math.Sqrt(2) / 2));
            v9 = matrix.Transform(new Vector3D(Length1, Length4  / 2, -Length4  / 2 - Length4  * Math.Sqrt(2) / 2));
            v10 = matrix.Transform(new Vector3D(Length1, -Length4  / 2, Length4  / 2 + Length4  * Math.Sqrt(2) / 2));
            v11 = matrix.Transform(new Vector3D(Length1, Length4  / 2, Length4  / 2 + Length4  * Math.Sqrt(2) / 2));
            v12 = matrix.Transform(new Vector3D(Length1, -Length4  / 2 - Length4  * Math.Sqrt(2) / 2, -Length4  / 2));
            v13 = matrix.Transform(new Vector3D(Length1, -Length4  / 2 - Length4  * Math.Sqrt(2) / 2, Length4  / 2));
            v14 = matrix.Transform(new Vector3D(Length1, Length4  / 2 + Length4  * Math.Sqrt(2) / 2, -Length4  / 2));
            v15 = matrix.Transform(new Vector3D(Length1, Length4  / 2 + Length4  * Math.Sqrt(2) / 2, Length4  / 2));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (Polygon3D edge in GetEdges())
            {
                // Averages the two ends of each edge, yielding 25 points; the first is the
                // center-line midpoint, local (Length1/2, 0, 0).
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
            }
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // quality is passed on, but PlaceOctagonalSolid does not use it.
            return PlaceOctagonalSolid(Length1, Length4, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public static PseudoMesh PlaceOctagonalSolid(double l1, double l4, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
        {
            // angle = 2π/16 = 22.5°, half the 45° step between octagon corners. The first cylinder
            // argument, l4 / sin 22.5° ≈ 2.613·l4, is twice the circumradius s/(2·sin 22.5°) of an
            // octagon with side s; e.g. l4 = 2 gives ≈ 5.226. The extra 22.5° is added to rx, and
            // eight segments are always requested, whatever edges holds.
            double angle = (Math.PI * 2.0) / 16.0;
            return CylinderShapeDefinition.PlaceCylinder(l4 / Math.Sin(angle), l1, angle + rx, ry, rz, tx, ty, tz, 8, true, color);
        }

        public override IEnumerable<string> CommandString()
        {
            // Rotation is stored in radians and written here in degrees; lengths and translation
            // are written unchanged.
            yield return CommandString(Aspect, "PlaceOctagonalSolid", Length1, Length4, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }

        public override int TriangleCount(int quality)
        {
            // Always 32, whatever the quality, in line with the fixed eight segments used for the
            // mesh.
            return 8 * 2 + 8 * 2;
        }
    }
}
