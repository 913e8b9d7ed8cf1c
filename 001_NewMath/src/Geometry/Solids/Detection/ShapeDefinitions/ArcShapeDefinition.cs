/*
 * Describes a circular arc that the detection code can query for end circles, snap corner points,
 * a mesh, a collider and a placement command. In its local frame the arc starts at the origin
 * heading along +X and bends toward +Y around the center (0, Radius, 0). Rotation (in radians) and
 * then Translation place it in the world. Edge, handle, midpoint, path and center queries throw,
 * matching their false Supports flags, so callers must check those flags first.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class ArcShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Swept angle in radians; CommandString converts it with Helper.ToDeg. GetCircles treats
        /// values of 2π or more as a closed loop.
        /// </summary>
        public readonly double Angle;
        public readonly double Radius;

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Arc;

        public override bool SupportsCircles => true;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;

        public override Vector3D Rotation { get; set; }

        public override Vector3D Translation { get; set; }

        /// <summary>
        /// Sets only the geometry and Aspect. Visible, Color, Name and Path are not assigned here.
        /// </summary>
        public ArcShapeDefinition(int aspect, double angle, double radius, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Angle = angle;
            Radius = radius;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Takes the arc's angle and radius from the body's Angle1 and Radius1.
        /// </summary>
        public ArcShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Angle = body.Angle1;
            Radius = body.Radius1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect, "PlaceArc", Helper.ToDeg(Angle), Radius, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), this.Translation.X, this.Translation.Y, this.Translation.Z);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // A full turn has no free ends, so no circles are produced when Angle is 2π or more.
            if (Angle < 2 * Math.PI)
            {
                Vector3D v1 = new Vector3D(1, 0, 0);

                Matrix4D transformationRotation = new Matrix4D(Rotation, new Vector3D());
                v1 = transformationRotation.Transform(v1);

                // Start marker: a small circle (0.005) at the arc's origin whose normal is the
                // rotated reverse of the start tangent, -X.
                yield return new Circle3D(this.Translation, -v1, 0.005);

                // End point of the arc, (R sin A, R − R cos A, 0). For A = π/2 and R = 2 this is
                // (2, 2, 0). It is rotated here and translated when yielded.
                Vector3D circleTranslation2 = new Vector3D(Math.Sin(Angle) * Radius, -Math.Cos(Angle) * Radius + Radius, 0);
                circleTranslation2 = transformationRotation.Transform(circleTranslation2);

                // The normal is the end tangent (cos A, sin A, 0), which is (0, 1, 0) in the same
                // example.
                Vector3D circleNormal2 = new Vector3D(Math.Cos(Angle), Math.Sin(Angle), 0);
                circleNormal2 = transformationRotation.Transform(circleNormal2);
                yield return new Circle3D(circleTranslation2 + this.Translation, circleNormal2, 0.005);
            }
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            // Yields three points: the start, the end, and the point where the start and end
            // tangents meet on the local X axis.
            Matrix4D matrix = new Matrix4D(Rotation, Translation);
            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(Math.Sin(Angle) * Radius, Radius - Math.Cos(Angle) * Radius, 0)));
            double halfAngle = this.Angle / 2;
            double cornerPointX = 0;
            // The tangents meet at x = R·tan(A/2); for A = π/2 and R = 2 that is (2, 0, 0). Near A
            // = π the tangents become parallel and tan grows without bound, so once |tan| reaches
            // 100 the point falls back to the origin.
            if (Math.Abs(Math.Tan(halfAngle)) < 100)
            {
                cornerPointX = Math.Tan(halfAngle) * this.Radius;
            }
            yield return new Vector3D(matrix.Transform(new Vector3D(cornerPointX, 0, 0)));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // Forwards quality to the torus builder. The arc angle, radius, rotation in radians,
            // translation and color come from this shape, plus fixed arguments 0.01 and 1.
            return TorusShapeDefinition.PlaceTorus(Angle, 0.01D, 1, this.Radius, this.Rotation.X, this.Rotation.Y, this.Rotation.Z,
                                                                                                this.Translation.X, this.Translation.Y, this.Translation.Z, quality, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            // Gives 2q² + 2q triangles; quality 8 gives 128 + 16 = 144.
            return quality * 2 * quality + 2 * quality;
        }

        public override Collider GetCollider()
        {
            return new ArcCollider(this);
        }
    }
}
