/*
 * Describes a planar circular arc as a detectable shape: it holds a sweep angle and a radius plus
 * a rotation and a translation, and turns them into a sampled outline, a placement command and a
 * collider. Instances come either from explicit planar values or from a Solids.Body, whose 3D
 * rotation and translation are copied whole. GetPath builds one transform from Rotation and
 * Translation, sends every sampled local point through it and keeps only X and Y. CommandString
 * converts angles to degrees and passes lengths through unchanged.
 */
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD
{
    /// <summary>
    /// The arc starts on the local +X axis at distance Radius from the local origin and sweeps by
    /// Angle, so the local origin is the circle's centre and not a point on the arc.
    /// </summary>
    public class Arc2DShapeDefinition : ShapeDefinition
    {
        #region Fields

        /// <summary>
        /// Sweep in radians: GetPath feeds it straight into Math.Cos and Math.Sin, and
        /// CommandString converts it with Helper.ToDeg.
        /// </summary>
        public readonly double Angle;

        public readonly double Radius;

        #endregion

        #region Constructors

        /// <summary>
        ///     Arc 2D
        /// </summary>
        /// <param name="aspect">Aspect</param>
        /// <param name="angle">Angle</param>
        /// <param name="radius">Radius</param>
        /// <param name="rotation">Rotation</param>
        /// <param name="translation">Translation</param>
        public Arc2DShapeDefinition(int aspect,
                                    double angle,
                                    double radius,
                                    double rotation,
                                    Algebra.Vector2D translation)
        {
            // The planar inputs are lifted to 3D. The single rotation becomes the Z component,
            // with X and Y left at zero, and the translation gets Z = 0, so the arc stays in the
            // XY plane. Visible, Color, Name and Path are not set here and keep whatever the base
            // class gives them.
            Aspect = aspect;
            Angle = angle;
            Radius = radius;
            Rotation = new Algebra.Vector3D(0.0,
                                            0.0,
                                            rotation);
            Translation = new Algebra.Vector3D(translation.X,
                                               translation.Y,
                                               0.0);
        }

        /// <summary>
        /// Maps the body's Angle1 and Radius1 onto this arc's Angle and Radius. Rotation and
        /// Translation are taken as they are, so any X or Y rotation on the body is kept and
        /// reaches GetPath through the 4D matrix.
        /// </summary>
        public Arc2DShapeDefinition(Solids.Body body)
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

        #endregion

        #region Properties

        public override Dimension Dimension
        {
            get
            {
                return Dimension.TwoD;
            }
        }

        public override ShapeType ShapeType
        {
            get
            {
                return ShapeType.Arc2D;
            }
        }

        /// <summary>
        /// Of the Supports flags on this shape, only SupportsHandles is true; callers read these
        /// flags to decide which query methods to call.
        /// </summary>
        public override bool SupportsCircles
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsEdges
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsHandles
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsCornerPoints
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsMidPoints
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsMeshGeneration
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsBounds
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsCenter
        {
            get
            {
                return false;
            }
        }

        public override Algebra.Vector3D Rotation { get; set; }

        public override Algebra.Vector3D Translation { get; set; }

        #endregion

        #region Methods

        #region Overrides

        /// <summary>
        /// Emits a single PlaceArc2D command. Angle and all three rotation components go through
        /// Helper.ToDeg, while Radius and the translation components are written in model units.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect,
                                       "PlaceArc2D",
                                       Helper.ToDeg(Angle),
                                       Radius,
                                       Helper.ToDeg(Rotation.X),
                                       Helper.ToDeg(Rotation.Y),
                                       Helper.ToDeg(Rotation.Z),
                                       Translation.X,
                                       Translation.Y,
                                       Translation.Z);
        }

        public override IEnumerable<Algebra.Circle3D> GetCircles()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Algebra.Polygon3D> GetEdges()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            yield break;
        }
        public override IEnumerable<Algebra.Vector3D> GetCornerPoints()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Algebra.Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// quality is the number of equal angular steps, and each angle is computed as
        /// i·Angle/quality, so quality has to be at least 1.
        /// </summary>
        public override IEnumerable<Algebra.Vector2D> GetPath(int quality)
        {
            var matrix = new Algebra.Matrix4D(Rotation,
                                              Translation);

            // quality + 1 points run along the arc from the local X axis at distance Radius. With
            // Angle = π/2 and Radius = 2, the local end point is (0, 2) before rotation and
            // translation.
            for (int i = 0; i <= quality; i++)
            {
                // Angle i·Angle/quality for sample i: with quality 4 and Angle π the samples sit
                // at 0, π/4, π/2, 3π/4 and π.
                Algebra.Vector3D point = matrix.Transform(new Algebra.Vector3D(Math.Cos(i * Angle / quality) * Radius,
                                                                               Math.Sin(i * Angle / quality) * Radius));

                // The Z of the transformed point is dropped, so a rotation about X or Y shows up
                // only as a foreshortened XY outline.
                yield return new Algebra.Vector2D(point.X,
                                                  point.Y);
            }
        }
        public override Algebra.Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reports zero triangles, which matches SupportsMeshGeneration being false.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 0;
        }

        /// <summary>
        /// Wraps this definition in an Arc2DCollider.
        /// </summary>
        public override Collider GetCollider()
        {
            return new Arc2DCollider(this);
        }

        #endregion

        #endregion
    }
}
