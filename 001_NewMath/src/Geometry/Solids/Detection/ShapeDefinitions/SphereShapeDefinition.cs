/*
 * Describes a sphere by its diameter and pose, and derives its detection features, mesh and
 * command text from them. Features are built by sending local points through the matrix made from
 * Rotation and Translation, and the center is the translation itself. The mesh is delegated to
 * SphericalSegmentShapeDefinition.PlaceSphericalSegment as a segment spanning -90° to 90° with a
 * full turn. CommandString writes the same values in PlaceSphere argument order.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;


namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class SphereShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// The full diameter; features use half of it as the radius.
        /// </summary>
        public readonly double Diameter;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.Sphere;
        public override bool SupportsCircles => true;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => true;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => true;

        public SphereShapeDefinition(int aspect, double diameter, Vector3D rotation, Vector3D translation)
        {
            this.Aspect = aspect;
            this.Diameter = diameter;
            this.Rotation = rotation;
            this.Translation = translation;
        }

        public SphereShapeDefinition(Solids.Body body)
        {
            this.Visible = body.Visible;
            this.Color = body.Color;
            this.Name = body.Name;
            this.Path = body.Path;
            this.Aspect = body.Aspect;
            // Takes the body's Diameter1 as the diameter.
            this.Diameter = body.Diameter1;
            this.Rotation = body.Rotation;
            this.Translation = body.Translation;
        }

        public override Colliders.Collider GetCollider()
        {
            return new Colliders.SphereCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // Diameters below 0.01 yield no circles at all.
            if (this.Diameter < 0.01)
            {
                yield break;
            }

            // Uses rotation only: every circle is centered on Translation and takes one rotated
            // local axis as its normal.
            var rotationMatrix = new Matrix4D(this.Rotation, default(Vector3D));
            var normalX = rotationMatrix.Transform(new Vector3D(1, 0, 0));
            var normalY = rotationMatrix.Transform(new Vector3D(0, 1, 0));
            var normalZ = rotationMatrix.Transform(new Vector3D(0, 0, 1));
            var radius = this.Diameter / 2.0;

            yield return new Circle3D(this.Translation, normalX, radius);
            yield return new Circle3D(this.Translation, normalY, radius);
            yield return new Circle3D(this.Translation, normalZ, radius);
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            // There are no angular handles; the sequence is empty rather than throwing.
            yield break;
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            var matrix = new Matrix4D(this.Rotation, this.Translation); 
            // A single linear handle carries the diameter, with 0.0 and positive infinity as its
            // other numeric arguments. It is anchored where the matrix maps the local point
            // (-radius, 0, 0).
            yield return new LinearHandleShapeDefinition(this.Aspect, 0.0, double.PositiveInfinity, this.Diameter,
                                                         string.Empty, this.Rotation,
                                                         matrix.Transform(new Vector3D(-this.Diameter / 2.0, 0.0, 0.0)));
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            var matrix = new Matrix4D(this.Rotation, this.Translation);
            // Yields the single point the matrix maps the local origin to, although
            // SupportsCornerPoints is false.
            yield return new Vector3D(matrix.Transform(new Vector3D(0.0, 0.0, 0.0)));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            var matrix = new Matrix4D(this.Rotation, this.Translation);
            var radius = this.Diameter / 2.0;

            // Six surface points, at plus and minus the radius along each local axis.
            yield return new Vector3D(matrix.Transform(new Vector3D(-radius, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(radius, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(0, -radius, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(0, radius, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, -radius)));
            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, radius)));
        }

        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceSphere(this.Diameter, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y,
                               Translation.Z, quality, this.Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            // The sphere is centered on its translation, so no matrix is applied.
            return this.Translation;
        }

        /// <summary>
        /// Place a sphere as a special case of a spherical segment
        /// </summary>
        /// <param name="d1">Diameter</param>
        /// <param name="rx">Rotation in X-axis</param>
        /// <param name="ry">Rotation in Y-axis</param>
        /// <param name="rz">Rotation in Z-axis</param>
        /// <param name="tx">Translation in X-axis</param>
        /// <param name="ty">Translation in Y-axis</param>
        /// <param name="tz">Translation in Z-axis</param>
        /// <param name="edges">Number of triangles to be used in mesh generation</param>
        public static PseudoMesh PlaceSphere(double d1, double rx, double ry, double rz, double tx, double ty, double tz, int edges, Color32? color)
        {
            // A latitude range of -90° to 90° with a sweep of 2π makes the segment a full sphere.
            // Both the diameter and half of it are forwarded.
            return SphericalSegmentShapeDefinition.PlaceSphericalSegment(-Helper.ToRad(90), Helper.ToRad(90),
                                                                  2 * Math.PI, d1, d1 / 2, rx, ry, rz, tx, ty, tz,
                                                                  edges, color);
        }

        public override IEnumerable<string> CommandString()
        {
            // Seven values: the diameter, the three rotations through Helper.ToDeg, then the
            // translation as stored. For example, aspect 1, diameter 10 and translation (1.5, 0,
            // 2) give "1 PlaceSphere 10", then the three angles, then "1.5 0 2".
            double[] args = new double[7];
            args[0] = this.Diameter;
            args[1] = Helper.ToDeg(Rotation.X);
            args[2] = Helper.ToDeg(Rotation.Y);
            args[3] = Helper.ToDeg(Rotation.Z);
            args[4] = this.Translation.X;
            args[5] = this.Translation.Y;
            args[6] = this.Translation.Z;

            yield return CommandString(Aspect, "PlaceSphere", args);
        }

        public override int TriangleCount(int quality)
        {
            // Grows with the square of quality; for example, quality 8 gives 128.
            return 2 * quality * quality;
        }
    }
}
