/*
 * Describes a torus segment: a tube of width Diameter swept through Angle radians along an arc of
 * radius Radius. The arc starts at the local origin and curves around (0, Radius, 0) in the X-Y
 * plane, and AspectRatio1 scales the tube's cross-section along Z. The static PlaceTorus builds
 * the mesh; GetMesh calls it in full, and GetBounds calls it without triangles. Circles, handles
 * and corner points come from the same arc and are moved by Rotation and Translation. The command
 * string writes the angles in degrees.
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
    public class TorusShapeDefinition : ShapeDefinition
    {
        #region public properties

        /// <summary>
        /// Sweep in radians; GetCircles treats any value below 2 pi as an open segment with end
        /// caps.
        /// </summary>
        public readonly double Angle;

        public readonly double Diameter;

        /// <summary>
        /// Scale of the tube's cross-section along local Z relative to Diameter / 2; a value of 1
        /// gives a round tube.
        /// </summary>
        public readonly double AspectRatio1;

        public readonly double Radius;

        #endregion

        #region public overrides

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Torus;

        public override bool SupportsCircles => true;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => true;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;

        #endregion

        #region methods

        public override IEnumerable<Circle3D> GetCircles()
        {
            // End circles are yielded only for an open sweep with a round cross-section, since an
            // elliptic end is not a circle; otherwise nothing is yielded.
            if (Angle < 2 * Math.PI && Math.Abs(AspectRatio1 - 1) < 0.001)
            {
                var l1 = new Vector3D(1, 0, 0);
                // t is built from Rotation alone and turns directions and the offset p1;
                // Translation is added to p1 separately.
                var t = new Matrix4D(Rotation, default);
                l1 = t.Transform(l1);
                // Start cap, centred on the arc's start point and facing negative local X,
                // opposite to the direction the sweep begins in.
                yield return new Circle3D(Translation, -l1, Diameter / 2);
                
                // End point of the arc. Example: Angle pi/2 and Radius 10 give p1 = (10, 10, 0)
                // and normal l2 = (0, 1, 0), the arc's tangent there.
                var p1 = new Vector3D(Math.Sin(Angle) * Radius, -Math.Cos(Angle) * Radius + Radius, 0);
                p1 = t.Transform(p1);
                var l2 = new Vector3D(Math.Cos(Angle), Math.Sin(Angle), 0);
                l2 = t.Transform(l2);
                yield return new Circle3D(p1 + Translation, l2, Diameter / 2);
            }
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// One handle for Angle, at the arc centre (0, Radius, 0), turned 90 degrees about local Y
        /// from the body rotation.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            var m = new Matrix4D(Rotation, Translation);
            var rot = new Matrix4D(Rotation, Vector3D.Zero);
            yield return new AngularHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Angle, string.Empty, (rot * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), m.Transform(new Vector3D(0, Radius, 0)));
        }
        
        /// <summary>
        /// Two handles: Diameter at the top of the start tube (0, 0, Diameter / 2), turned 90
        /// degrees about Y, and Radius at the arc centre, turned -90 degrees about Z.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            var matrix = new Matrix4D(Rotation, Translation);
            var rotationMatrix = new Matrix4D(Rotation, Vector3D.Zero);

            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Diameter, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, Helper.ToRad(90), 0), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, 0, Diameter / 2)));
            
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Radius, string.Empty, (rotationMatrix * new Matrix4D(new Vector3D(0, 0, -Helper.ToRad(90)), Vector3D.Zero)).Angles(), matrix.Transform(new Vector3D(0, Radius, 0)));
        }
        
        /// <summary>
        /// Yields the start point, the arc's end point, and the point on local X where the tangents
        /// at both ends meet.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            var matrix = new Matrix4D(Rotation, Translation);

            yield return new Vector3D(matrix.Transform(new Vector3D(0, 0, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(Math.Sin(Angle) * Radius, Radius - Math.Cos(Angle) * Radius, 0)));

            var angle = Angle / 2;
            var l = 0.0;
            // l = Radius * tan(Angle / 2) is the distance from the start to that meeting point.
            // Near Angle = pi the tangents are almost parallel, |tan| reaches 100, and l stays 0.
            // Example: Angle pi/2 and Radius 10 give tan = 1 and the point (10, 0, 0).
            if (Math.Abs(Math.Tan(angle)) < 100)
            {
                l = Math.Tan(angle) * Radius;
            }

            yield return new Vector3D(matrix.Transform(new Vector3D(l, 0, 0)));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotSupportedException();
        }

        public override PseudoMesh GetMesh(int edges)
        {
            return PlaceTorus(Angle, Diameter, AspectRatio1, Radius, Rotation.X, Rotation.Y, Rotation.Z, Translation.X,
                Translation.Y, Translation.Z, edges, Color);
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
        /// Builds a mesh with getBoundsOnly set, so only vertices are made, and takes the box from
        /// them.
        /// </summary>
        public override BoundsD GetBounds(int quality, bool swapYWithZ)
        {
            if (!SupportsBounds)
            {
                throw new NotSupportedException();
            }

            return PlaceTorus(Angle, Diameter, AspectRatio1, Radius, Rotation.X, Rotation.Y, Rotation.Z, Translation.X,
                    Translation.Y, Translation.Z, quality, Color, true).GetBounds(swapYWithZ);
        }

        /// <summary>
        /// Vertex layout: 0 and 1 are the cap centres. Then come vertical + 1 rings of edges
        /// vertices starting at index 2, followed by copies of the first and last rings that carry
        /// flat cap normals. The cap fans use those copies, so the cap normals stay separate from
        /// the tube's.
        /// </summary>
        public static PseudoMesh PlaceTorus(double a1, double d1, double ar1, double r1, double rx, double ry, double rz,
            double tx, double ty, double tz, int edges, Color32? color, bool getBoundsOnly = false)
        {
            var t = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var m = new PseudoMesh();
            // Ring steps scale with the share of a full turn and are at least 1. Example: edges 16
            // and a1 pi give 16 * 0.5 * 1.5 = 12 steps, so 13 rings.
            var vertical = (int)Math.Max(Math.Round(edges * a1 / (2 * Math.PI) * 1.5), 1);
            m.VerticesAdd(new Vector3D(0, 0, 0), new Vector3D(-1, 0, 0), t);
            m.VerticesAdd(new Vector3D(Math.Sin(a1) * r1, r1 - Math.Cos(a1) * r1, 0), new Vector3D(Math.Cos(a1), Math.Sin(a1), 0), t);
            for (var i = 0; i <= vertical; i++)
            {
                var ar1n = i * (a1 / vertical);
                var cosb1 = Math.Cos(ar1n);
                var sinb1 = Math.Sin(ar1n);
                for (var j = 0; j <= edges - 1; j++)
                {
                    var a = j * (2 * Math.PI / edges);
                    var cos = Math.Cos(a);
                    var sin = Math.Sin(a);
                    // Ring point: the arc point at ar1n, pushed out in the arc plane by d1 / 2 *
                    // cos and along Z by d1 / 2 * sin * ar1. This makes the cross-section elliptic
                    // when ar1 differs from 1.
                    m.VerticesAdd(new Vector3D(sinb1 * (r1 + d1 / 2 * cos),
                        -cosb1 * (r1 + d1 / 2 * cos) + r1, -d1 / 2 * sin * ar1), new Vector3D(sinb1 * cos, -cosb1 * cos, -sin),
                        t);
                }
            }

            // Repeats the position formula but emits only the first and last rings, with normals
            // -X and (cos a1, sin a1, 0) to match the cap centres.
            for (var i = 0; i <= vertical; i++)
            {
                var ar1n = i * (a1 / vertical);
                var cosb1 = Math.Cos(ar1n);
                var sinb1 = Math.Sin(ar1n);

                for (var j = 0; j <= edges - 1; j++)
                {
                    var a = j * (2 * Math.PI / edges);
                    var cos = Math.Cos(a);
                    var sin = Math.Sin(a);
                    if (i == 0)
                    {
                        m.VerticesAdd(new Vector3D(sinb1 * (r1 + d1 / 2 * cos), -cosb1 * (r1 + d1 / 2 * cos) + r1,
                            -d1 / 2 * sin * ar1), new Vector3D(-1, 0, 0), t);
                        continue;
                    }
                    if (i == vertical)
                    {
                        m.VerticesAdd(new Vector3D(sinb1 * (r1 + d1 / 2 * cos), -cosb1 * (r1 + d1 / 2 * cos) + r1,
                                -d1 / 2 * sin * ar1),
                            new Vector3D(cosb1, sinb1, 0),
                            t);
                    }
                }
            }

            // Ring i starts at index 2 + i * edges. Each quad joins columns j and j + 1 of rings i
            // and i + 1, and the pair after the inner loop closes the seam from column edges - 1
            // back to column 0.
            if (!getBoundsOnly)
            {
                for (var i = 0; i <= vertical - 1; i++)
                {
                    for (var j = 0; j <= edges - 2; j++)
                    {
                        m.TrianglesAdd(2 + i * edges + j, 2 + i * edges + j + 1, 2 + (i + 1) * edges + j);
                        m.TrianglesAdd(2 + i * edges + j + 1, 2 + (i + 1) * edges + j + 1, 2 + (i + 1) * edges + j);
                    }

                    m.TrianglesAdd(2 + i * edges + (edges - 1), 2 + i * edges, 2 + (i + 1) * edges + (edges - 1));
                    m.TrianglesAdd(2 + i * edges, 2 + (i + 1) * edges, 2 + (i + 1) * edges + (edges - 1));
                }

                // n counts the ring vertices, so the start-cap copies begin at n + 2 and the
                // end-cap copies at n + 2 + edges.
                var n = (vertical + 1) * edges;
                for (var j = 0; j <= edges - 2; j++)
                {
                    // The start cap fans around vertex 0; the end cap below fans to vertex 1 with
                    // its vertex order reversed relative to this fan.
                    m.TrianglesAdd(0, n + 2 + j + 1, n + 2 + j);
                }

                // Closes the fan between the last copy, n + edges + 1 = n + 2 + (edges - 1), and
                // the first.
                m.TrianglesAdd(0, n + 2, n + edges + 1);

                for (var j = 0; j <= edges - 2; j++)
                {
                    m.TrianglesAdd(n + 2 + edges + j, n + 2 + edges + j + 1, 1);
                }

                m.TrianglesAdd(n + 2 + edges + edges - 1, n + 2 + edges, 1);
            }

            if (color.HasValue)
            {
                m.SetColors(color.Value);
            }

            return m;
        }
    

        public TorusShapeDefinition(int aspect, double angle, double diameter, double aspectRatio, double radius, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Angle = angle;
            Diameter = diameter;
            AspectRatio1 = aspectRatio;
            Radius = radius;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Takes the body's first angle, aspect ratio, diameter and radius slots, plus its display
        /// state.
        /// </summary>
        public TorusShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Angle = body.Angle1;
            AspectRatio1 = body.AspectRatio1;
            Diameter = body.Diameter1;
            Radius = body.Radius1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new TorusCollider(this);
        }

        public override IEnumerable<string> CommandString()
        {
            // Same parameter order as PlaceTorus, with the angles converted to degrees.
            var l = new List<double> { Helper.ToDeg(Angle), Diameter, AspectRatio1, Radius, Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z };
            yield return CommandString(Aspect, "PlaceTorus", l.ToArray());
        }
        /// <summary>
        /// Depends on quality alone; its 2 * quality term equals the two cap fans of PlaceTorus at
        /// edges = quality. Quality 16 gives 544.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 2 * quality * quality + 2 * quality;
        }

        #endregion
    }
}
