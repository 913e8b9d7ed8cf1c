/*
 * Builds a solid of revolution whose profile joins two circular arcs sized from Diameter, Length
 * and the EndType choice. GetMesh samples that profile, flattens it into coordinate pairs and
 * hands it to RotationalSolidShapeDefinition.PlaceRotationalSolid together with this shape's
 * rotation, translation, quality and color. The Supports flags allow only meshes and bounds; the
 * edge, handle, circle and point queries throw, and GetCollider returns a VesselEndCollider over
 * this definition.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class VesselEndShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// In GetMesh, 0 selects one set of profile factors and any other value selects the other
        /// set.
        /// </summary>
        public readonly int EndType;

        public readonly double Diameter;

        public readonly double Length;

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.VesselEnd;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        public VesselEndShapeDefinition(int aspect, int endType, double diameter, double length, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Diameter = diameter;
            EndType = endType;
            Length = length;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Diameter comes from Diameter1 and Length from Length1, and EndType is read from a
        /// numeric value through Helper.ToInt.
        /// </summary>
        public VesselEndShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Diameter = body.Diameter1;
            EndType = Helper.ToInt(body.EndType.NumericValue);
            Length = body.Length1;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new VesselEndCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            double r1;
            double r2;
            double h;
            // r1 and r2 enter the arc radii as r1 + Length and r2 + Length, and h shifts the
            // second arc along the axis; all three are scaled from Diameter, and h also from
            // Length.
            if (EndType == 0)
            {
                r1 = 1 * Diameter;
                r2 = 0.1 * Diameter;
                h = 0.1935 * Diameter - 0.455 * Length;
            }
            else
            {
                r1 = 0.8 * Diameter;
                r2 = 0.154 * Diameter;
                h = 0.255 * Diameter - 0.635 * Length;
            }

            var points = new List<Vector2D>();
            var last = false;
            double lastDiff = double.PositiveInfinity;
            // Samples 90 radial positions d from 0 up to 89/90 of the radius; Diameter 900 gives
            // steps of 5 and a last d of 445. Since sin(acos(u)) * R equals R * sqrt(1 - u²), a is
            // the height of a circle of radius Length + r2 centred at d = Diameter / 2 - (Length +
            // r2), and b is the height of a circle of radius r1 + Length, shifted by h - r1.
            for (int i = 0; i < 90; i++)
            {
                var d = i * (Diameter / 2 / 90);
                var a = Math.Sin(Math.Acos((d + Length + r2 - Diameter / 2) / (Length + r2))) * (Length + r2);
                var b = Math.Sin(Math.Acos(d / (r1 + Length))) * (r1 + Length) + (h - r1);
                // lastDiff starts at infinity, so the switch fires only once the gap between the
                // arcs starts to grow after its smallest value. From then on last stays true and
                // every sample takes arc a; before that, only every sixth sample (i = 0, 6, 12, …)
                // is kept, taken from arc b.
                if (Math.Abs(a - b) > lastDiff) last = true;
                lastDiff = Math.Abs(a - b);
                if (last)
                {
                    points.Add(new Vector2D(a, d));
                }
                else if (i % 6 == 0)
                {
                    points.Add(new Vector2D(b, d));
                }
            }
            // Closes the profile at height 0 on the full radius.
            points.Add(new Vector2D(0, Diameter / 2));

            // Flattens the points into x, y pairs with x negated, so three points give six doubles
            // ordered -x0, y0, -x1, y1, -x2, y2.
            var pts = new double[points.Count * 2];
            int j = 0;
            foreach (var p in points)
            {
                pts[j * 2] = -p.X;
                pts[j * 2 + 1] = p.Y;
                j++;
            }
            
            // Passes 2 * Math.PI and 1 along with the frame, the profile, quality and Color.
            return RotationalSolidShapeDefinition.PlaceRotationalSolid(2 * Math.PI, 1, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, pts, quality, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<string> CommandString()
        {
            throw new NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            // Grows with the square of quality, so quality 10 gives 200.
            return 2 * quality * quality;
        }
    }
}
