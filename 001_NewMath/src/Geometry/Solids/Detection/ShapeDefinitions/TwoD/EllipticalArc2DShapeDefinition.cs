/*
 * Describes a planar elliptical arc by two angles, a radius and a diameter, placed by a rotation
 * and a translation. It can be built from explicit planar values or copied from a Solids.Body. It
 * reports every Supports capability as false, can produce a PlaceEllipticalArc2D command, and
 * wraps itself in an EllipticalArc2DCollider.
 */
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD
{
    public class EllipticalArc2DShapeDefinition : ShapeDefinition
    {
        #region Fields

        /// <summary>
        /// Angle1 and Angle2 are radians; CommandString converts both with Helper.ToDeg.
        /// </summary>
        public readonly double Angle1;

        public readonly double Angle2;

        /// <summary>
        /// Radius and Diameter are lengths in model units and are written unconverted.
        /// </summary>
        public readonly double Radius;

        public readonly double Diameter;

        #endregion

        #region Constructors

        /// <summary>
        ///     Elliptical arc 2D
        /// </summary>
        /// <param name="aspect">Aspect</param>
        /// <param name="angle1">Angle1</param>
        /// <param name="angle2">Angle2</param>
        /// <param name="radius">Radius</param>
        /// <param name="diameter">Diameter</param>
        /// <param name="rotation">Rotation</param>
        /// <param name="translation">Translation</param>
        public EllipticalArc2DShapeDefinition(int aspect,
                                              double angle1,
                                              double angle2,
                                              double radius,
                                              double diameter,
                                              double rotation,
                                              Algebra.Vector2D translation)
        {
            // The planar rotation becomes the Z component and the translation gets Z = 0. The
            // parameter order here is radius before diameter, which is the reverse of the order in
            // CommandString.
            Aspect = aspect;
            Angle1 = angle1;
            Angle2 = angle2;
            Diameter = diameter;
            Radius = radius;
            Rotation = new Algebra.Vector3D(0.0,
                                            0.0,
                                            rotation);
            Translation = new Algebra.Vector3D(translation.X,
                                               translation.Y,
                                               0.0);
        }

        /// <summary>
        /// The body fields map as Angle1 → Angle1, Angle2 → Angle2, Radius1 → Radius and Diameter1
        /// → Diameter; the full 3D Rotation and Translation are copied as they are.
        /// </summary>
        public EllipticalArc2DShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Angle1 = body.Angle1;
            Radius = body.Radius1;
            Angle2 = body.Angle2;
            Diameter = body.Diameter1;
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
                return ShapeType.EllipticalArc2D;
            }
        }

        /// <summary>
        /// Every Supports flag on this shape is false.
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
                return false;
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
        /// <summary>
        /// A get-only auto property with no initializer and no constructor assignment, so it always
        /// reads false.
        /// </summary>
        public override bool SupportsCenter { get; }

        public override Algebra.Vector3D Rotation { get; set; }

        public override Algebra.Vector3D Translation { get; set; }

        #endregion

        #region Methods

        #region Overrides

        /// <summary>
        /// The argument order is Angle1, Angle2, Diameter, then Radius, with the diameter ahead of
        /// the radius. Angles are in degrees and lengths in model units.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect,
                                       "PlaceEllipticalArc2D",
                                       Helper.ToDeg(Angle1),
                                       Helper.ToDeg(Angle2),
                                       Diameter,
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
            throw new NotImplementedException();
        }
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotImplementedException();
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

        public override IEnumerable<Algebra.Vector2D> GetPath(int quality)
        {
            var _ = new Algebra.Matrix4D(Rotation,
                                         Translation);

            yield break;
        }
        public override Algebra.Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Wraps this definition in an EllipticalArc2DCollider.
        /// </summary>
        public override Collider GetCollider()
        {
            return new EllipticalArc2DCollider(this);
        }

        #endregion

        #endregion
    }
}
