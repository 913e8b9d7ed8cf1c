/*
 * Describes a planar rectangle that is anchored at the midpoint of one short side and extends
 * Length1 along the local X axis, with Length2 centred across the local Y axis. A private helper
 * computes the four transformed corners once per call, and the edges, corner points and closed
 * path are all built from those four points; the midpoints are derived from the edges. Two linear
 * handles are produced: one along the Length1 direction and one turned 90° for Length2.
 * CommandString emits the lengths unchanged and the rotation in degrees.
 */
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD
{
    /// <summary>
    /// Local frame: the corners lie at x = 0 and x = Length1, and at y = ±Length2/2.
    /// </summary>
    public class Box2DShapeDefinition : ShapeDefinition
    {
        #region Fields

        /// <summary>
        /// Extent along the local X axis, measured from the anchor side.
        /// </summary>
        public readonly double Length1;

        /// <summary>
        /// Full extent across the local Y axis, split evenly on both sides of the X axis.
        /// </summary>
        public readonly double Length2;

        #endregion

        #region Constructors

        /// <summary>
        ///     Box 2D
        /// </summary>
        /// <param name="aspect">Aspect</param>
        /// <param name="length1">Length1</param>
        /// <param name="length2">Length2</param>
        /// <param name="rotation">Rotation</param>
        /// <param name="translation">Translation</param>
        public Box2DShapeDefinition(int aspect,
                                    double length1,
                                    double length2,
                                    double rotation,
                                    Algebra.Vector2D translation)
        {
            // The single planar rotation is stored as the Z component of Rotation, and the
            // translation is given Z = 0. The display properties (Visible, Color, Name, Path) are
            // left at their base defaults.
            Aspect = aspect;
            Length1 = length1;
            Length2 = length2;
            Rotation = new Algebra.Vector3D(0.0,
                                            0.0,
                                            rotation);
            Translation = new Algebra.Vector3D(translation.X,
                                               translation.Y,
                                               0.0);
        }

        /// <summary>
        /// Copies the body's display properties, maps Length1 and Length2 directly, and keeps the
        /// body's full 3D Rotation and Translation.
        /// </summary>
        public Box2DShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Length1 = body.Length1;
            Length2 = body.Length2;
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
                return ShapeType.Box2D;
            }
        }

        /// <summary>
        /// Edges, handles, corner points and midpoints are reported as supported; circles, mesh
        /// generation, bounds and centre are not.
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
                return true;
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
                return true;
            }
        }

        public override bool SupportsMidPoints
        {
            get
            {
                return true;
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

        public override Collider GetCollider()
        {
            return new Box2DCollider(this);
        }

        public override IEnumerable<Algebra.Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The out arguments bind by position, so these p1 to p4 receive the helper's p4, p1, p2,
        /// p3 in that order. The four segments therefore walk the corners in sequence and close
        /// back on the first corner.
        /// </summary>
        public override IEnumerable<Algebra.Polygon3D> GetEdges()
        {
            GetCornerPoints(out Algebra.Vector2D p1,
                            out Algebra.Vector2D p2,
                            out Algebra.Vector2D p3,
                            out Algebra.Vector2D p4);

            yield return new Algebra.Polygon3D(new Algebra.Vector3D[] { p1, p2 });
            yield return new Algebra.Polygon3D(new Algebra.Vector3D[] { p2, p3 });
            yield return new Algebra.Polygon3D(new Algebra.Vector3D[] { p3, p4 });
            yield return new Algebra.Polygon3D(new Algebra.Vector3D[] { p4, p1 });
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }
        /// <summary>
        /// Yields the Length1 handle first and the Length2 handle second. Both have the range 0 to
        /// +∞ and no parameter name.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            // matrix carries rotation and translation and is used to place a point; rotationMatrix
            // carries the rotation alone and is used to compose the second handle's orientation.
            var matrix = new Algebra.Matrix4D(Rotation, Translation);
            var rotationMatrix = new Algebra.Matrix4D(Rotation, Algebra.Vector3D.Zero);

            // This handle shares the box's own rotation and translation, so it starts at the
            // anchor and runs along local X over Length1.
            yield return new LinearHandleShapeDefinition(
                Aspect,
                length1Minimum: 0.0,
                length1Maximum: double.PositiveInfinity,
                length: Length1,
                usesParameter: string.Empty,
                rotation: Rotation,
                translation: Translation);

            // The rotation is the box rotation followed by a local 90° turn about Z, read back as
            // angles. The start point is local (0, −Length2/2), the lower corner of the anchor
            // side, so the handle runs up that side over Length2.
            yield return new LinearHandleShapeDefinition(
                aspect: Aspect,
                length1Minimum: 0.0,
                length1Maximum: double.PositiveInfinity,
                length: Length2,
                usesParameter: string.Empty,
                rotation: (rotationMatrix * new Algebra.Matrix4D(new Algebra.Vector3D(0.0, 0.0, Helper.ToRad(90.0)), Algebra.Vector3D.Zero)).Angles(),
                translation: matrix.Transform(new Algebra.Vector3D(0.0, -Length2 / 2.0, 0.0)));
        }

        /// <summary>
        /// Corner order: (0, +L2/2), (0, −L2/2), (L1, −L2/2), (L1, +L2/2), going around the
        /// rectangle.
        /// </summary>
        public override IEnumerable<Algebra.Vector3D> GetCornerPoints()
        {
            GetCornerPoints(out Algebra.Vector2D p4,
                            out Algebra.Vector2D p1,
                            out Algebra.Vector2D p2,
                            out Algebra.Vector2D p3);

            yield return p4;
            yield return p1;
            yield return p2;
            yield return p3;
        }
        /// <summary>
        /// Uses only Rotation.Z and the X/Y of Translation, unlike the handles, which use the full
        /// 3D rotation. Example with Length1 = 4, Length2 = 2, no rotation and translation (1, 0):
        /// the corners are (1, 1), (1, −1), (5, −1), (5, 1).
        /// </summary>
        private void GetCornerPoints(out Algebra.Vector2D p4,
                                     out Algebra.Vector2D p1,
                                     out Algebra.Vector2D p2,
                                     out Algebra.Vector2D p3)
        {
            var matrix = new Algebra.Matrix3D(Rotation.Z, new Algebra.Vector2D(Translation.X, Translation.Y));

            p4 = matrix * new Algebra.Vector2D(0, Length2 / 2.0);
            p1 = matrix * new Algebra.Vector2D(0, -Length2 / 2.0);
            p2 = matrix * new Algebra.Vector2D(Length1, -Length2 / 2.0);
            p3 = matrix * new Algebra.Vector2D(Length1, Length2 / 2.0);
        }

        /// <summary>
        /// Averages the two ends of each edge. With the example box above this gives (1, 0), (3,
        /// −1), (5, 0), (3, 1), the first being the anchor point.
        /// </summary>
        public override IEnumerable<Algebra.Vector3D> GetMidPoints()
        {
            foreach (Algebra.Polygon3D edge in GetEdges())
            {
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2.0;
            }
        }

        public override PseudoMesh GetMesh(int quality)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Repeats the first corner at the end, giving five points, so the drawn outline closes on
        /// itself.
        /// </summary>
        public override IEnumerable<Algebra.Vector2D> GetPath(int quality)
        {
            GetCornerPoints(out Algebra.Vector2D p4,
                            out Algebra.Vector2D p1,
                            out Algebra.Vector2D p2,
                            out Algebra.Vector2D p3);

            yield return p4;
            yield return p1;
            yield return p2;
            yield return p3;
            yield return p4;
        }

        public override Algebra.Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Emits a single PlaceBox2D command with Length1 and Length2 in model units and the
        /// rotation converted to degrees.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect,
                                       "PlaceBox2D",
                                       Length1,
                                       Length2,
                                       Helper.ToDeg(Rotation.X),
                                       Helper.ToDeg(Rotation.Y),
                                       Helper.ToDeg(Rotation.Z),
                                       Translation.X,
                                       Translation.Y,
                                       Translation.Z);
        }

        /// <summary>
        /// Reports zero triangles, which matches SupportsMeshGeneration being false.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 0;
        }

        #endregion

        #endregion
    }
}
