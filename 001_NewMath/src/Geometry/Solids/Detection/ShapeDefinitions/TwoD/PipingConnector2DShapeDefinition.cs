/*
 * Describes a planar piping connector symbol, built only from a Solids.Body, which supplies the
 * length, scale, display properties, rotation and translation. GetPath draws the symbol as a stem
 * running back from the origin along local −X, plus a short crossbar through the origin. The
 * points are placed with a planar transform that uses only Rotation.Z and the X/Y of Translation.
 */
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD
{
    public class PipingConnector2DShapeDefinition : ShapeDefinition
    {
        #region Fields

        /// <summary>
        /// Length of the stem, copied from the body's Length1; it also sets the crossbar, whose
        /// half-length is one tenth of this value.
        /// </summary>
        private readonly double Length;

        /// <summary>
        /// The body's GlobalScale, stored for reading by other code.
        /// </summary>
        public readonly double GlobalScale;

        #endregion

        #region Constructors

        /// <summary>
        /// Visible is not copied from the body.
        /// </summary>
        public PipingConnector2DShapeDefinition(Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            Length = body.Length1;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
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
                return ShapeType.PipingConnector2D;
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
        /// Example with Length 10 and no rotation or translation: (0, 0), (−10, 0), (0, 0), (0, 1),
        /// (0, −1). This draws a stem 10 long and a crossbar 2 long across the origin.
        /// </summary>
        public override IEnumerable<Algebra.Vector2D> GetPath(int quality)
        {
            var matrix = new Algebra.Matrix3D(Rotation.Z, new Algebra.Vector2D(Translation.X, Translation.Y));

            yield return matrix * new Algebra.Vector2D(0.0, 0.0);
            yield return matrix * new Algebra.Vector2D(-Length, 0.0);
            yield return matrix * new Algebra.Vector2D(0.0, 0.0);
            // The path jumps from the origin to the top of the bar and then passes back through
            // the origin to the bottom, so the whole crossbar is drawn in one stroke.
            yield return matrix * new Algebra.Vector2D(0.0, Length / 10.0);
            yield return matrix * new Algebra.Vector2D(0.0, -Length / 10.0);
        }
        public override Algebra.Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }

        public override Collider GetCollider()
        {
            throw new NotImplementedException();
        }

        #endregion

        #endregion
    }
}
