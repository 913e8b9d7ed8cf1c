/*
 * Describes a cylinder for shape detection. Its axis runs along local +X from the origin to
 * Length, and Rotation and Translation place it in the world. The corner-point helper puts four
 * rim points on each end cap, and the edge and midpoint queries reuse those points, so all three
 * stay consistent. Mesh building is handed to the cone builder with two equal diameters, and
 * CommandString writes the same parameters back out as a PlaceCylinder command with the angles in
 * degrees.
 */
using NewMath.Algebra;
using System.Collections.Generic;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class CylinderShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Full diameter; every rim point and circle in this class uses half of it as the radius.
        /// </summary>
        public readonly double Diameter;
        /// <summary>
        /// Extent along the local X axis; the start cap sits at x = 0 and the end cap at x =
        /// Length.
        /// </summary>
        public readonly double Length;

        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension { get { return Dimension.ThreeD; } }
        public override ShapeType ShapeType { get { return ShapeType.Cylinder; } }
        public override bool SupportsCircles { get { return true; } }
        public override bool SupportsEdges { get { return true; } }
        public override bool SupportsHandles { get { return true; } }
        public override bool SupportsCornerPoints { get { return true; } }
        public override bool SupportsMidPoints { get { return true; } }
        public override bool SupportsMeshGeneration { get { return true; } }
        public override bool SupportsBounds { get { return true; } }
        public override bool SupportsCenter { get { return false; } }

        public CylinderShapeDefinition(int aspect, double diameter, double length, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Diameter = diameter;
            Length = length;

            Rotation = rotation;
            Translation = translation;
        }
        public CylinderShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            // The body's first diameter and first length are the ones a cylinder uses.
            Diameter = body.Diameter1;
            Length = body.Length1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Colliders.Collider GetCollider()
        {
            return new Colliders.CylinderCollider(this);
        }
        public override IEnumerable<Circle3D> GetCircles()
        {
            // Local X is the cylinder axis. It is turned by a rotation-only matrix so the normal
            // stays a pure direction and is not shifted by Translation.
            Vector3D normal = new Vector3D(1, 0, 0);
            Matrix4D m = new Matrix4D(Rotation, default(Vector3D));
            normal = m.Transform(normal);
            // Start cap at Translation with its normal pointing back along the axis. With Diameter
            // 10 its radius is 5.
            yield return new Circle3D(Translation, -normal, Diameter / 2);
            // End cap moved Length along the rotated axis with an outward normal. With Length 20
            // its centre is 20 units from Translation.
            yield return new Circle3D(Translation + Length * normal, normal, Diameter / 2);
        }
        public override IEnumerable<Polygon3D> GetEdges()
        {
            // Edges join matching rim points of the two caps, so they share the private
            // corner-point layout.
            GetCornerPoints(out Vector3D p11, out Vector3D p12, out Vector3D p21, out Vector3D p22, out Vector3D p31, out Vector3D p32, out Vector3D p41, out Vector3D p42);
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            Vector3D p0 = matrix.Transform(new Vector3D(0, 0, 0));
            Vector3D p1 = matrix.Transform(new Vector3D(Length, 0, 0));

            // The axis segment is tagged as a centre line so it can be told apart from the four
            // outline edges that follow.
            yield return new Polygon3D(new Vector3D[] { p0, p1 }, DetectionEdgeType.CenterLine);

            // Side lines run from the start-cap rim at local -Y, +Y, -Z and +Z to the end-cap
            // point with the same offset.
            yield return new Polygon3D(new Vector3D[] { p11, p31 });
            yield return new Polygon3D(new Vector3D[] { p12, p32 });
            yield return new Polygon3D(new Vector3D[] { p21, p41 });
            yield return new Polygon3D(new Vector3D[] { p22, p42 });
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            // The diameter handle's angles are the cylinder rotation combined with a 90° turn
            // about local Z, so the handle lies across the axis instead of along it. It is placed
            // at the start-cap rim point at local -Y.
            Matrix4D rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Diameter, "",
                (rotationMatrix * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90d)), Vector3D.Zero)).Angles(),
                matrix.Transform(new Vector3D(0, -Diameter / 2d, 0)));

            // The length handle uses the cylinder's own rotation and translation, so it lies along
            // the axis and starts at the start cap.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length, "", Rotation, Translation);
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            GetCornerPoints(out Vector3D p11, out Vector3D p12, out Vector3D p21, out Vector3D p22, out Vector3D p31, out Vector3D p32, out Vector3D p41, out Vector3D p42);
            yield return p11;
            yield return p12;
            yield return p21;
            yield return p22;
            yield return p31;
            yield return p32;
            yield return p41;
            yield return p42;
        }
        /// <summary>
        /// Builds eight rim points, four per cap at ±radius along local Y and Z. p11, p12, p21 and
        /// p22 lie on the start cap. p31, p32, p41 and p42 lie on the end cap at x = Length.
        /// </summary>
        void GetCornerPoints(out Vector3D p11, out Vector3D p12, out Vector3D p21, out Vector3D p22, out Vector3D p31, out Vector3D p32, out Vector3D p41, out Vector3D p42)
        {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            p11 = new Vector3D(matrix.Transform(new Vector3D(0, -Diameter / 2, 0)));
            p12 = new Vector3D(matrix.Transform(new Vector3D(0, Diameter / 2, 0)));

            p21 = new Vector3D(matrix.Transform(new Vector3D(0, 0, -Diameter / 2)));
            p22 = new Vector3D(matrix.Transform(new Vector3D(0, 0, Diameter / 2)));

            p31 = new Vector3D(matrix.Transform(new Vector3D(Length, -Diameter / 2, 0)));
            p32 = new Vector3D(matrix.Transform(new Vector3D(Length, Diameter / 2, 0)));

            p41 = new Vector3D(matrix.Transform(new Vector3D(Length, 0, -Diameter / 2)));
            p42 = new Vector3D(matrix.Transform(new Vector3D(Length, 0, Diameter / 2)));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            // Start, middle and end of the axis come first, followed by the eight rim points, for
            // eleven points in total.
            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(Length / 2, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(Length, 0, 0)));
            foreach (Vector3D point in GetCornerPoints()) 
            {
                yield return point;
            }
        }

        public override Mesh.PseudoMesh GetMesh(int quality)
        {
            // Quality is passed on as the segment count around the circumference, and caps are
            // shown.
            return PlaceCylinder(Diameter, Length, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, quality, true, Color);
        }
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotImplementedException();
        }
        public override Vector3D GetCenter()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// A cylinder is built as a cone whose two diameters are both d1.
        /// </summary>
        public static Mesh.PseudoMesh PlaceCylinder(double d1, double l1,
        double rx, double ry, double rz, double tx, double ty, double tz,
        int edges, bool showCaps, UnityEngine.Color32? color)
        {
            return ConeShapeDefinition.PlaceCone(d1, d1, l1,
                rx, ry, rz, tx, ty, tz,
                edges, showCaps, color);
        }
        /// <summary>
        /// Builds only the side wall as a revolved solid: a straight profile at height diameter/2
        /// from 0 to -length, swept through a full turn of 2π.
        /// </summary>
        public static ShapeDefinition CreateNoCapCylinder(int aspect, double diameter, double length, Vector3D rotation, Vector3D translation)
        {
            var path = new List<Vector2D>
                    {
                        new Vector2D(0, diameter/2),
                        new Vector2D(-length, diameter/2)
                    };
            return new RotationalSolidShapeDefinition(aspect, 1, 2 * System.Math.PI, path, rotation, translation);
        }

        /// <summary>
        /// Generates a command string.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            // Eight values in this fixed order: diameter, length, the three rotation angles
            // converted from radians to degrees, then the translation.
            double[] data = new double[]
                    {
                        Diameter,
                        Length,
                        Helper.ToDeg(Rotation.X),
                        Helper.ToDeg(Rotation.Y),
                        Helper.ToDeg(Rotation.Z),
                        Translation.X,
                        Translation.Y,
                        Translation.Z
                    };
            yield return ShapeDefinition.CommandString(Aspect, "PlaceCylinder", data);
        }

        public override int TriangleCount(int quality)
        {
            // Grows linearly with quality. For example, quality 16 gives 64 triangles.
            return quality * 4;
        }
    }
}
