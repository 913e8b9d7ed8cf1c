/*
 * Models a solid that runs from a rectangular end centred at the local origin to a round end of
 * diameter Diameter centred at (Length3, Length4, Length5), and answers snap, handle, mesh and
 * command queries for it in world space through Rotation and Translation. The private
 * GetCornerPoints computes eight points: four rectangle corners and four quarter points on the
 * round rim. GetEdges, the public GetCornerPoints and GetMidPoints all build on it, so changing
 * its formulas changes all three together. The static PlaceEccentricTransitionElement builds the
 * mesh from the same corner and rim formulas, so mesh seams meet these snap points. CommandString
 * writes the parameters in the order that static method takes them.
 */
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class EccentricTransitionElementShapeDefinition : ShapeDefinition
    {

        /// <summary>
        /// Turns the rectangle's width direction about local Y: the width runs along (sin Angle1,
        /// 0, cos Angle1), so 0 lays it on local Z. Held in radians; CommandString converts it to
        /// degrees.
        /// </summary>
        public readonly double Angle1;
        /// <summary>
        /// Turns the round end the same way: its rim spans local Y and (sin Angle2, 0, cos Angle2).
        /// </summary>
        public readonly double Angle2;
        /// <summary>
        /// Diameter of the round end; below 1E-3 GetCircles yields nothing.
        /// </summary>
        public readonly double Diameter;
        /// <summary>
        /// Height of the rectangle end along local Y, centred on 0.
        /// </summary>
        public readonly double Length1;
        /// <summary>
        /// Width of the rectangle end along the Angle1 direction, centred on 0.
        /// </summary>
        public readonly double Length2;
        /// <summary>
        /// Length3, Length4 and Length5 are the local X, Y and Z offsets of the round end's centre
        /// from the rectangle's centre at the local origin.
        /// </summary>
        public readonly double Length3;
        public readonly double Length4;
        public readonly double Length5;


        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }


        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.EccentricTransitionElement;

        public override bool SupportsCircles => true;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => true;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;



        /// <summary>
        /// Angles are expected in radians, since CommandString passes them through Helper.ToDeg.
        /// Visible, Color, Name and Path keep their defaults here, unlike the Body overload.
        /// </summary>
        public EccentricTransitionElementShapeDefinition(int aspect, double angle1, double angle2, double diameter, double length1, double length2, double length3, double length4, double length5, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;

            Angle1 = angle1;
            Angle2 = angle2;
            Diameter = diameter;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;
            Length4 = length4;
            Length5 = length5;

            Rotation = rotation;

            Translation = translation;
        }

        /// <summary>
        /// Copies display data and parameters from a Body; the round end's diameter comes from
        /// Body.Diameter1.
        /// </summary>
        public EccentricTransitionElementShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;

            Aspect = body.Aspect;

            Angle1 = body.Angle1;
            Angle2 = body.Angle2;
            Diameter = body.Diameter1;
            Length1 = body.Length1;
            Length2 = body.Length2;
            Length3 = body.Length3;
            Length4 = body.Length4;
            Length5 = body.Length5;

            Rotation = body.Rotation;

            Translation = body.Translation;
        }





        /// <summary>
        /// The collider receives this definition itself, so it reads the same parameter values.
        /// </summary>
        public override Collider GetCollider()
        {
            return new EccentricTransitionElementCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // The circle normal is the local X axis turned by Angle2 about local Y, as the mesh
            // tilts the round end, then rotated into world space.
            var direction = new Vector3D(Math.Cos(Angle2), 0, -Math.Sin(Angle2));

            // Built without translation because it only turns the normal; the centre below adds
            // Translation on its own.
            var matrix = new Matrix4D(Rotation, new Vector3D());
            direction = matrix.Transform(direction);

            // A round end under 1E-3 across gives an empty sequence rather than a degenerate
            // circle.
            if (Diameter < 1E-3)
                yield break;

            yield return new Circle3D(Translation + matrix.Transform(new Vector3D(Length3, Length4, Length5)), direction, Diameter / 2);
        }

        /// <summary>
        /// Twelve segments: the four rectangle sides (p1–p3, p1–p2, p4–p3, p4–p2), then eight
        /// connectors, each rectangle corner joined to its two neighbouring rim points. For
        /// example, bottom corners p1 and p2 both reach rim bottom p5. The rim itself comes from
        /// GetCircles, not from here.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            GetCornerPoints(out var p1, out var p2, out var p3, out var p4, out var p5, out var p6, out var p7, out var p8);

            yield return new Polygon3D(p1, p3);
            yield return new Polygon3D(p1, p2);
            yield return new Polygon3D(p4, p3);
            yield return new Polygon3D(p4, p2);
            yield return new Polygon3D(p1, p5);
            yield return new Polygon3D(p2, p5);
            yield return new Polygon3D(p3, p6);
            yield return new Polygon3D(p4, p6);
            yield return new Polygon3D(p1, p8);
            yield return new Polygon3D(p3, p8);
            yield return new Polygon3D(p4, p7);
            yield return new Polygon3D(p2, p7);
        }

        /// <summary>
        /// Two handles, both oriented by the body's rotation alone: one at the rectangle centre
        /// carrying Angle1, one at the round end's centre carrying Angle2. Each passes 0 and
        /// double.PositiveInfinity ahead of its value.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            var matrix = new Matrix4D(Rotation, Translation);
            var rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);

            yield return new AngularHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Angle1, string.Empty, (rotationMatrix * new Matrix4D(Vector3D.Zero, Vector3D.Zero)).Angles(), matrix.Transform(Vector3D.Zero));

            yield return new AngularHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Angle2, string.Empty, (rotationMatrix * new Matrix4D(Vector3D.Zero, Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(Length3, Length4, Length5)));
        }
        
        /// <summary>
        /// The first handle carries the radius, not the diameter, and sits at the rim's bottom
        /// point, the local position of p5. The other three sit at the rectangle centre and differ
        /// only in orientation: Length3 with no extra turn, Length2 turned 90° about local Z, and
        /// Length1 turned 90° about local Y.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            var matrix = new Matrix4D(Rotation, Translation);
            var rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);

            var half = Diameter / 2;

            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, half, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(Length3, -half + Length4, Length5)));

            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length3, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, 0), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, 0, 0)));

            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length2, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, 0, 0)));

            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length1, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, 0, 0)));
        }
        
        /// <summary>
        /// Yields the points in the fixed order p1 to p8, rectangle corners first and then rim
        /// points, so callers that index this sequence rely on that order.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            GetCornerPoints(out var p1, out var p2, out var p3, out var p4, out var p5 , out var p6 , out var p7 , out var p8);

            yield return p1;
            yield return p2;
            yield return p3;
            yield return p4;
            yield return p5;
            yield return p6;
            yield return p7;
            yield return p8;
        }

        /// <summary>
        /// Rectangle corners are p1 (−width, bottom), p2 (+width, bottom), p3 (−width, top) and p4
        /// (+width, top), with half-width along (sin Angle1, 0, cos Angle1) and half-height on Y.
        /// Rim points around (Length3, Length4, Length5) are p5 (bottom), p6 (top), p7 (+Angle2
        /// side) and p8 (−Angle2 side). Example: Angle1 = 0, Length2 = 4 and Length1 = 2 give p1 =
        /// (0, −1, −2) before the transform.
        /// </summary>
        private void GetCornerPoints(out Vector3D p1, out Vector3D p2, out Vector3D p3, out Vector3D p4, out Vector3D p5, out Vector3D p6, out Vector3D p7, out Vector3D p8)
        {
            var matrix = new Matrix4D(Rotation, Translation);

            p1 = matrix.Transform(new Vector3D(-(Length2 / 2) * Math.Sin(Angle1), -(Length1 / 2), -(Length2 / 2) * Math.Cos(Angle1))); 
            p2 = matrix.Transform(new Vector3D( (Length2 / 2) * Math.Sin(Angle1), -(Length1 / 2),  (Length2 / 2) * Math.Cos(Angle1)));
            p3 = matrix.Transform(new Vector3D(-(Length2 / 2) * Math.Sin(Angle1),  (Length1 / 2), -(Length2 / 2) * Math.Cos(Angle1)));
            p4 = matrix.Transform(new Vector3D( (Length2 / 2) * Math.Sin(Angle1),  (Length1 / 2),  (Length2 / 2) * Math.Cos(Angle1)));
            var half = Diameter / 2;
            p5 = matrix.Transform(new Vector3D(Length3,              -half + Length4, Length5));
            p6 = matrix.Transform(new Vector3D(Length3,               half + Length4, Length5));
            p7 = matrix.Transform(new Vector3D(Length3 +  half * Math.Sin(Angle2), Length4, +half * Math.Cos(Angle2) + Length5));
            p8 = matrix.Transform(new Vector3D(Length3 -  half * Math.Sin(Angle2), Length4, -half * Math.Cos(Angle2) + Length5));
        }

        /// <summary>
        /// Twelve midpoints, one per edge in GetEdges order; each call recomputes the corners.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (var edge in GetEdges())
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
        }



        /// <summary>
        /// Passes the stored values to the static builder, with rotation split into components; the
        /// mesh is rebuilt on every call.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceEccentricTransitionElement(Angle1, Angle2, Diameter, Length1, Length2, Length3, Length4, Length5, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, quality, Color);
        }

        /// <summary>
        /// Throws for this three-dimensional shape.
        /// </summary>
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws; SupportsCenter is false, so callers are expected to check it first.
        /// </summary>
        public override Vector3D GetCenter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds a closed triangle mesh in local coordinates and transforms it by M. Vertex order
        /// is triangle order: 216 vertices for the round cap and four fans, 12 for four flat
        /// triangles, then 4 for the rectangle, 232 in all.
        /// </summary>
        public static PseudoMesh PlaceEccentricTransitionElement(double a1, double a2, double d1, double l1, double l2, double l3,
            double l4, double l5, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
        {
            Matrix4D M = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            PseudoMesh mesh = new PseudoMesh();
            #region trunk long way 
            // i·π/18 steps by 10°, so 36 steps go once round the rim. Each step is a fan triangle
            // from the round end's centre, forming the flat cap with local normal +X.
            for (int i = 0; i < 36; i++)
            {
                mesh.VerticesAdd(new Vector3D(l3, l4, l5), new Vector3D(1, 0, 0), M);
                mesh.VerticesAdd(new Vector3D(Math.Cos(i * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Sin(i * Math.PI / 18.0) * (d1 / 2) + l4, Math.Cos(i * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(1, 0, 0), M);
                mesh.VerticesAdd(new Vector3D(Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2) + l4, Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(1, 0, 0), M);
            }
            #endregion
            #region trunk left quarter
            // The four quarter loops share one rim formula. Angle θ starts at the rim bottom (θ =
            // 0 gives Length4 − d1/2 on Y), reaches the +Angle2 side at 90°, the top at 180° and
            // the −Angle2 side at 270°. Each quarter fans its nine 10° slices to one rectangle
            // corner; this one uses the +width bottom corner, the local p2.
            for (int i = 0; i < 9; i++)
            {
                mesh.VerticesAdd(new Vector3D(l2 / 2 * Math.Sin(a1), -(l1 / 2), l2 / 2 * Math.Cos(a1)), new Vector3D(0, -l1 / 2, l2 / 2), M);
                mesh.VerticesAdd(new Vector3D(Math.Sin(i * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos(i * Math.PI / 18.0) * (d1 / 2) + l4, Math.Sin(i * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos(i * Math.PI / 18.0) * (d1 / 2), Math.Sin(i * Math.PI / 18.0) * (d1 / 2)), M);
                mesh.VerticesAdd(new Vector3D(Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2) + l4, Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2), Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2)), M);
            }
            #endregion
            #region trunk top quarter
            // Covers 90° to 180°, fanned to the +width top corner, the local p4.
            for (int i = 9; i < 18; i++)
            {
                mesh.VerticesAdd(new Vector3D(l2 / 2 * Math.Sin(a1), (l1 / 2), l2 / 2 * Math.Cos(a1)), new Vector3D(0, l1 / 2, l2 / 2), M);
                mesh.VerticesAdd(new Vector3D(Math.Sin(i * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos(i * Math.PI / 18.0) * (d1 / 2) + l4, Math.Sin(i * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos(i * Math.PI / 18.0) * (d1 / 2), Math.Sin(i * Math.PI / 18.0) * (d1 / 2)), M);
                mesh.VerticesAdd(new Vector3D(Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2) + l4, Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2), Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2)), M);
            }
            #endregion
            #region trunk right quarter
            // Covers 180° to 270°, fanned to the −width top corner, the local p3.
            for (int i = 18; i < 27; i++)
            {
                mesh.VerticesAdd(new Vector3D(-(l2 / 2) * Math.Sin(a1), +(l1 / 2), -(l2 / 2) * Math.Cos(a1)), new Vector3D(0, -Math.Cos(i * Math.PI / 18.0) * (d1 / 2), Math.Sin(i * Math.PI / 18.0) * (d1 / 2)), M);
                mesh.VerticesAdd(new Vector3D(Math.Sin(i * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos(i * Math.PI / 18.0) * (d1 / 2) + l4, Math.Sin(i * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos(i * Math.PI / 18.0) * (d1 / 2), Math.Sin(i * Math.PI / 18.0) * (d1 / 2)), M);
                mesh.VerticesAdd(new Vector3D(Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2) + l4, Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2), Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2)), M);
            }
            #endregion
            #region trunk bottom quarter
            // Covers 270° to 360°, fanned to the −width bottom corner, the local p1, which closes
            // the ring.
            for (int i = 27; i < 36; i++)
            {
                mesh.VerticesAdd(new Vector3D(-(l2 / 2) * Math.Sin(a1), -(l1 / 2), -(l2 / 2) * Math.Cos(a1)), new Vector3D(0, -(l1 / 2), -(l2 / 2)), M);
                mesh.VerticesAdd(new Vector3D(Math.Sin(i * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos(i * Math.PI / 18.0) * (d1 / 2) + l4, Math.Sin(i * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos(i * Math.PI / 18.0) * (d1 / 2), Math.Sin(i * Math.PI / 18.0) * (d1 / 2)), M);
                mesh.VerticesAdd(new Vector3D(Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Sin(a2) + l3, -Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2) + l4, Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2) * Math.Cos(a2) + l5), new Vector3D(0, -Math.Cos((i + 1) * Math.PI / 18.0) * (d1 / 2), Math.Sin((i + 1) * Math.PI / 18.0) * (d1 / 2)), M);
            }
            #endregion
            #region trunk cone bottom
            // These four flat triangles fill the gaps between neighbouring fans. Each joins a rim
            // quarter point to the two rectangle corners whose fans meet there; this one joins the
            // rim bottom to p2 and p1. Their normals are fixed local axes.
            mesh.VerticesAdd(new Vector3D(l3, -(d1 / 2) + l4, l5), new Vector3D(0, -1, 0), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (l2 / 2), -(l1 / 2), Math.Cos(a1) * (l2 / 2)), new Vector3D(0, -1, 0), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -(l2 / 2), -(l1 / 2), Math.Cos(a1) * -(l2 / 2)), new Vector3D(0, -1, 0), M);
            #endregion
            #region trunk cone top
            mesh.VerticesAdd(new Vector3D(l3, (d1 / 2) + l4, l5), new Vector3D(0, 1, 0), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -(l2 / 2), (l1 / 2), Math.Cos(a1) * -(l2 / 2)), new Vector3D(0, 1, 0), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (l2 / 2), (l1 / 2), Math.Cos(a1) * (l2 / 2)), new Vector3D(0, 1, 0), M);
            #endregion
            #region trunk cone negative side
            mesh.VerticesAdd(new Vector3D(Math.Sin(a2) * -(d1 / 2) + l3, l4, Math.Cos(a2) * -(d1 / 2) + l5), new Vector3D(0, 0, -1), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -(l2 / 2), -(l1 / 2), Math.Cos(a1) * -(l2 / 2)), new Vector3D(0, 0, -1), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -(l2 / 2), (l1 / 2), Math.Cos(a1) * -(l2 / 2)), new Vector3D(0, 0, -1), M);
            #endregion
            #region trunk cone positive side
            mesh.VerticesAdd(new Vector3D(Math.Sin(a2) * (d1 / 2) + l3, l4, Math.Cos(a2) * (d1 / 2) + l5), new Vector3D(0, 0, 1), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (l2 / 2), (l1 / 2), Math.Cos(a1) * (l2 / 2)), new Vector3D(0, 0, 1), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (l2 / 2), -(l1 / 2), Math.Cos(a1) * (l2 / 2)), new Vector3D(0, 0, 1), M);
            #endregion
            #region rectangle end
            // The rectangle's corners land at indices 228 (−width top), 229 (−width bottom), 230
            // (+width top) and 231 (+width bottom). Four vertices don't form a triple, so they are
            // triangulated by hand below.
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -(l2 / 2), (l1 / 2), Math.Cos(a1) * -(l2 / 2)), new Vector3D(-1, 0, 0), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * -(l2 / 2), -(l1 / 2), Math.Cos(a1) * -(l2 / 2)), new Vector3D(-1, 0, 0), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (l2 / 2), (l1 / 2), Math.Cos(a1) * (l2 / 2)), new Vector3D(-1, 0, 0), M);
            mesh.VerticesAdd(new Vector3D(Math.Sin(a1) * (l2 / 2), -(l1 / 2), Math.Cos(a1) * (l2 / 2)), new Vector3D(-1, 0, 0), M);
            #endregion

            // 76 triangles (36 cap, 36 fan, 4 flat) use vertices 0 to 227 in consecutive triples.
            for (int i = 0; i < 76; i++)
                mesh.TrianglesAdd(i * 3, i * 3 + 1, i * 3 + 2);
            // Splits the rectangle along the 228–231 diagonal into two triangles.
            mesh.TrianglesAdd(228, 229, 231);
            mesh.TrianglesAdd(228, 231, 230);

            if (color.HasValue)
                mesh.SetColors(color.Value);

            return mesh;
        }

        /// <summary>
        /// One command line whose arguments follow the parameter order of
        /// PlaceEccentricTransitionElement, with angles and rotation in degrees and lengths and
        /// translation as stored.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect, "PlaceEccentricTransitionElement", Helper.ToDeg(Angle1), Helper.ToDeg(Angle2), Diameter, Length1, Length2, Length3, Length4, Length5,
                Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }

        public override int TriangleCount(int quality)
        {
            return 0;
        }
    }
}
