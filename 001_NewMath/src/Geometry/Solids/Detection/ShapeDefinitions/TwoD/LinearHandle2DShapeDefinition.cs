/*
 * Describes a 2D linear handle: a current length value that can move between a minimum and a
 * maximum, positioned by a rotation and a translation. It can be built from explicit values or
 * from a Solids.Body, in which case the value and the parameter formula come from the body's
 * UsesParameter. GetPath draws the handle as one continuous polyline along the local X axis, with
 * tick marks at the clamped limits and a small arrowhead at the current value. The collider is
 * created independently of this instance's fields.
 */
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD
{
    public class LinearHandle2DShapeDefinition : ShapeDefinition
    {
        #region Fields

        /// <summary>
        /// The current value the arrowhead marks, in local X units.
        /// </summary>
        private readonly double _length;

        /// <summary>
        /// Set only by the Body constructor; the value constructor leaves it at 0.0.
        /// </summary>
        public readonly double GlobalScale;

        /// <summary>
        /// Upper limit of the handle's travel. It may be +∞, and GetPath clamps it to 100 for
        /// drawing.
        /// </summary>
        public readonly double Length1Maximum;

        /// <summary>
        /// Lower limit of the handle's travel. GetPath clamps it to −100 for drawing.
        /// </summary>
        public readonly double Length1Minimum;

        /// <summary>
        /// The parameter formula the handle is tied to; taken from UsesParameter.Formula when built
        /// from a body.
        /// </summary>
        public readonly string UsesParameter;

        #endregion
        #region Constructors

        /// <summary>
        ///     Linear 2D
        /// </summary>
        /// <param name="aspect">Aspect</param>
        /// <param name="length1Minimum">Length1Minimum</param>
        /// <param name="length1Maximum">Length1Maximum</param>
        public LinearHandle2DShapeDefinition(int aspect,
                                      double length1Minimum,
                                      double length1Maximum,
                                      double length,
                                      string usesParameter,
                                      double rotation,
                                      Algebra.Vector2D translation)
        {
            // The rotation is stored as its Z component and the translation gets Z = 0. Name,
            // Path, Color and GlobalScale are not set here.
            Aspect = aspect;
            Length1Maximum = length1Maximum;
            Length1Minimum = length1Minimum;
            UsesParameter = usesParameter;
            Rotation = new Algebra.Vector3D(0.0,
                                            0.0,
                                            rotation);
            Translation = new Algebra.Vector3D(translation.X,
                                               translation.Y,
                                               0.0);
            _length = length;
        }

        public LinearHandle2DShapeDefinition(Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Length1Maximum = body.Length1Maximum;
            Length1Minimum = body.Length1Minimum;
            UsesParameter = body.UsesParameter.Formula;
            _length = Helper.ToDouble(body.UsesParameter.NumericValue);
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
                return ShapeType.LinearHandle2D;
            }
        }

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

        public override IEnumerable<string> CommandString()
        {
            throw new NotImplementedException();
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

        /// <summary>
        /// Uses only Rotation.Z and the X/Y of Translation. The path contains eighteen points and
        /// is traced as a single stroke, out along the axis and back, so that all the marks can be
        /// drawn without lifting the pen.
        /// </summary>
        public override IEnumerable<Algebra.Vector2D> GetPath(int quality)
        {
            var matrix = new Algebra.Matrix3D(Rotation.Z, new Algebra.Vector2D(Translation.X, Translation.Y));

            // Only the upward side is clamped, so an infinite maximum is drawn at x = 100; a
            // maximum below −100 passes through unchanged.
            double lengthMax = Length1Maximum;
            if (lengthMax > 100.0)
            {
                lengthMax = 100.0;
            }

            // Only the downward side is clamped, so a minimum below −100 is drawn at x = −100.
            double lengthMin = Length1Minimum;
            if (lengthMin < -100.0)
            {
                lengthMin = -100.0;
            }

            // Example with minimum −200, maximum +∞ and _length 5: the stroke goes from 0 to −100
            // with a tick up, then to 4.999 with a barb up, to 5 and on to 100 with a tick up and
            // down, back to 5, a barb down at 4.999, then to −100 with a tick down, and finally
            // back to 0.
            yield return matrix * new Algebra.Vector2D(0.0, 0.0);
            yield return matrix * new Algebra.Vector2D(lengthMin, 0.0);
            yield return matrix * new Algebra.Vector2D(lengthMin, 0.001);
            yield return matrix * new Algebra.Vector2D(lengthMin, 0.0);
            // The two points 0.001 short of _length, one offset up and one offset down on the
            // return trip, form the small arrowhead that points at the value along +X.
            yield return matrix * new Algebra.Vector2D(_length - 0.001, 0.0);
            yield return matrix * new Algebra.Vector2D(_length - 0.001, 0.001);
            yield return matrix * new Algebra.Vector2D(_length, 0.0);
            yield return matrix * new Algebra.Vector2D(lengthMax, 0.0);
            yield return matrix * new Algebra.Vector2D(lengthMax, 0.001);
            yield return matrix * new Algebra.Vector2D(lengthMax, -0.001);
            yield return matrix * new Algebra.Vector2D(lengthMax, 0.0);
            yield return matrix * new Algebra.Vector2D(_length, 0.0);
            yield return matrix * new Algebra.Vector2D(_length - 0.001, -0.001);
            yield return matrix * new Algebra.Vector2D(_length - 0.001, 0.0);
            yield return matrix * new Algebra.Vector2D(lengthMin, 0.0);
            yield return matrix * new Algebra.Vector2D(lengthMin, -0.001);
            yield return matrix * new Algebra.Vector2D(lengthMin, 0.0);
            yield return matrix * new Algebra.Vector2D(0.0, 0.0);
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
        /// Creates a LinearHandleCollider that receives none of this handle's data.
        /// </summary>
        public override Collider GetCollider()
        {
            return new LinearHandleCollider();
        }

        #endregion

        #endregion
    }
}
