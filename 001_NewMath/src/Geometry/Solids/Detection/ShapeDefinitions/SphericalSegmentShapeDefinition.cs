/*
 * Describes a spherical segment. It is a surface cut from an ellipsoid with semi-axis Radius along
 * local X and Diameter / 2 across Y and Z. The surface is bounded by the latitude angles Angle1 to
 * Angle2 and swept by Angle3 around the X axis. The constructors take the parameters directly or
 * copy them from a Body. The same parametrisation drives the corner points, the mesh built by the
 * static PlaceSphericalSegment, and the command string. Rotation and Translation are combined into
 * one Matrix4D wherever points are placed in world space, and GetCollider hands the whole
 * definition to a SphericalSegmentCollider.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class SphericalSegmentShapeDefinition : ShapeDefinition
    {
        #region public properties

        /// <summary>
        /// Start latitude in radians; points use its sine along X and its cosine across the Y-Z
        /// plane.
        /// </summary>
        public readonly double Angle1;

        public readonly double Angle2;

        /// <summary>
        /// Sweep in radians around local X, starting at -90 degrees and turning in the negative
        /// direction.
        /// </summary>
        public readonly double Angle3;

        /// <summary>
        /// Full width across the Y-Z plane; only half of it is used as the semi-axis.
        /// </summary>
        public readonly double Diameter;

        /// <summary>
        /// Semi-axis along local X, used as is, unlike Diameter, which is halved.
        /// </summary>
        public readonly double Radius;

        #endregion

        #region public overrides

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.SphericalSegment;

        public override bool SupportsCircles => false;
        public override bool SupportsEdges => true;
        public override bool SupportsHandles => true;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;

        #endregion

        #region constructors

        public SphericalSegmentShapeDefinition(int aspect, double angle1, double angle2, double angle3, double diameter, double radius, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Angle1 = angle1;
            Angle2 = angle2;
            Angle3 = angle3;
            Diameter = diameter;
            Radius = radius;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Copies the display state and the body's first diameter and radius slots; Angle1 to
        /// Angle3 map one to one.
        /// </summary>
        public SphericalSegmentShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Angle1 = body.Angle1;
            Angle2 = body.Angle2;
            Angle3 = body.Angle3;
            Diameter = body.Diameter1;
            Radius = body.Radius1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        #endregion

        #region methods

        public override Collider GetCollider()
        {
            return new SphericalSegmentCollider(this);
        }
        
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

    

        /// <summary>
        /// Yields an empty sequence instead of throwing.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            yield break;
        }
        
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }

        /// <summary>
        /// One handle for Diameter, turned 90 degrees about local Z from the body rotation and
        /// placed at (0, -Diameter / 2, 0), the rim on the negative Y side.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            var m = new Matrix4D(Rotation, Translation);
            var rot = new Matrix4D(Rotation, Vector3D.Zero);
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Diameter, string.Empty, (rot * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), m.Transform(new Vector3D(0, -Diameter / 2, 0)));
        }
        
        /// <summary>
        /// Yields eight points: the latitudes Angle1, mid-arc and Angle2, each at both ends of the
        /// Angle3 sweep. Mid-arc comes out of both halves of the outer loop, so its two points
        /// appear twice. Each p2 precedes its p3, the order the mesh also uses.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            var ts = new Matrix4D(Rotation, Translation);
            var r2 = Diameter / 2.0;
            var arc = Angle2 - Angle1;

            for (var j = 0; j <= 1; j++)
            {
                var a1 = Angle1 + j * arc / 2;
                var a2 = Angle1 + (j + 1) * arc / 2;

                var sinT1 = Math.Sin(a1);
                var cosT1 = Math.Cos(a1);
                var sinT2 = Math.Sin(a2);
                var cosT2 = Math.Cos(a2);

                for (var i = 1; i <= 2; i++)
                {
                    // For i = 1 the angle is -90 degrees, where cosT3 is 0, so the point is (sin a
                    // * Radius, 0, cos a * r2); i = 2 gives -90 degrees minus Angle3, the end of
                    // the sweep.
                    var j3 = -Helper.ToRad(90) + (i - 1) * -Angle3 / 1;
                    var cosT3 = Math.Cos(j3);
                    var sinT3 = Math.Sin(j3);

                    var p2 = new Vector3D(sinT2 * Radius, cosT2 * cosT3 * r2, -cosT2 * sinT3 * r2);
                    yield return new Vector3D(ts.Transform(p2));
                    
                    var p3 = new Vector3D(sinT1 * Radius, cosT1 * cosT3 * r2, -cosT1 * sinT3 * r2);
                    yield return new Vector3D(ts.Transform(p3));
                }
            }
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            yield break;
        }

        /// <summary>
        /// quality becomes the edge count of PlaceSphericalSegment, fixing the sweep steps and,
        /// together with the arc, the number of latitude bands.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PlaceSphericalSegment(Angle1, Angle2, Angle3, Diameter, Radius, Rotation.X, Rotation.Y, Rotation.Z, Translation.X,
                Translation.Y, Translation.Z, quality, Color);
        }
        
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotSupportedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Builds vertical latitude bands, each a strip of hedges quads. Bands share no vertices,
        /// so the mesh holds vertical * 2 * (hedges + 1) vertices and 2 * vertical * hedges
        /// triangles.
        /// </summary>
        public static PseudoMesh PlaceSphericalSegment(double a1, double a2, double a3, double d1, double r1, double rx, double ry, double rz,
            double tx, double ty, double tz, int edges, Color32? color)
        {
            var t = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var m = new PseudoMesh();
            var hedges = edges;
            var d2 = d1 / 2;
            var arc = a2 - a1;
            
            // Band count scales with the share of a full turn the arc covers and is always even
            // and at least 2. Example: edges 16 and arc pi give 0.5 * 16 * 0.5 * 1.5 = 6, so
            // vertical = 12. It reads the signed edges value, because hedges is made positive only
            // below.
            var vertical = Math.Max(2, 2 * (int)Math.Round(0.5 * hedges * arc / (2 * Math.PI) * 1.5));
            
            if (hedges < 0)
            {
                hedges = -hedges;
            }

            for (var j = 0; j <= vertical - 1; j++)
            {
                var ar1 = a1 + j * arc / vertical;
                var ar2 = a1 + (j + 1) * arc / vertical;

                var sinT1 = Math.Sin(ar1);
                var cosT1 = Math.Cos(ar1);
                var sinT2 = Math.Sin(ar2);
                var cosT2 = Math.Cos(ar2);

                for (var i = 1; i <= hedges + 1; i++)
                {
                    // Step is a3 / hedges, so column 1 sits at -90 degrees and column hedges + 1
                    // at -90 degrees minus a3.
                    var j3 = -Helper.ToRad(90) + (i - 1) * -a3 / hedges;
                    var cosT3 = Math.Cos(j3);
                    var sinT3 = Math.Sin(j3);

                    var p2 = new Vector3D(sinT2 * r1, cosT2 * cosT3 * d2, -cosT2 * sinT3 * d2);
                    // Every point satisfies x²/r1² + (y² + z²)/d2² = 1; the normal is the gradient
                    // of that ellipsoid, normalized.
                    var n2 = new Vector3D(p2.X / (r1 * r1), p2.Y / (d2 * d2), p2.Z / (d2 * d2)).Normalized;
                    // Vertices go in pairs per column: the even index lies on the upper latitude
                    // ar2 and the odd index on ar1, both transformed by t.
                    m.VerticesAdd(p2, n2, t);

                    var p3 = new Vector3D(sinT1 * r1, cosT1 * cosT3 * d2, -cosT1 * sinT3 * d2);
                    var n3 = new Vector3D(p3.X / (r1 * r1), p3.Y / (d2 * d2), p3.Z / (d2 * d2)).Normalized;
                    m.VerticesAdd(p3, n3, t);
                }
            }
            
            for (var i = 0; i < vertical; i++)
            {
                for (var j = 0; j <= hedges - 1; j++)
                {
                    // Indices are offset by the band base i * 2 * (hedges + 1); the two triangles
                    // join column j (2j, 2j+1) with column j + 1 (2j+2, 2j+3). Example: hedges 4
                    // puts band 1 at index 10, so its first triangles are (10, 11, 12) and (11,
                    // 13, 12).
                    m.TrianglesAdd(j * 2 + i * 2 * (hedges + 1), 1 + j * 2 + i * 2 * (hedges + 1),
                        2 + j * 2 + i * 2 * (hedges + 1));
                    m.TrianglesAdd(1 + j * 2 + i * 2 * (hedges + 1), 3 + j * 2 + i * 2 * (hedges + 1),
                        2 + j * 2 + i * 2 * (hedges + 1));
                }
            }

            // Colors are set only after all vertices exist; without a color SetColors is not
            // called.
            if (color.HasValue)
            {
                m.SetColors(color.Value);
            }

            return m;
        }

        /// <summary>
        /// Angles and rotation are written in degrees and lengths as stored, in the parameter order
        /// PlaceSphericalSegment takes.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect, "PlaceSphericalSegment",
                Helper.ToDeg(Angle1), Helper.ToDeg(Angle2), Helper.ToDeg(Angle3), Diameter, Radius,
                Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y,
                Translation.Z);
        }
        /// <summary>
        /// Depends on quality alone, not on the angles; quality 16 gives 512.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 2 * quality * quality;
        }

        #endregion
    }
}
