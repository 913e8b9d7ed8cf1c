/*
 * Represents a duct connector body whose parameters are read from the body's numeric values in the
 * constructor and whose mesh depends on CrossSectionShape. For shapes 1, 3 and 4, GetMesh builds a
 * closed 2D outline of the duct section and a second outline widened by FlangeWidth. It extrudes
 * each with ExtrudedSolidShapeDefinition.PlaceExtrudedSolid and merges both into one PseudoMesh
 * transformed by Rotation and Translation. Any other shape value falls back to
 * PipingConnectorShapeDefinition.PlaceDummyConnector.
 */
using System.Collections.Generic;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids;
using NewMath.Algebra;
using System;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class HvacConnectorShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public readonly double CornerRadius;
        public readonly double CptOffset;
        public readonly int CrossSectionShape;
        public readonly double Depth;
        public readonly double DimensionBaseOuter;
        public readonly int EndPrep;
        public readonly double FlangeWidth;
        public readonly int FlowDirection;
        public readonly int ID;
        public readonly double Length;
        public readonly double PortDepth;
        public readonly int PortIndex;
        public readonly int PortStatus;
        public readonly int SymbolDefinition;
        public readonly double Thickness;
        public readonly double Width;

        public HvacConnectorShapeDefinition(Solids.Body body)
        {
            // Each parameter comes from the body's NumericValue converted to double or int; Length
            // instead takes body.Length1 directly.
            CornerRadius = body.CornerRadius.NumericValue.ToDouble();
            CrossSectionShape = body.CrossSectionShape.NumericValue.ToInt();
            Depth = body.Depth.NumericValue.ToDouble();
            DimensionBaseOuter = body.DimensionBaseOuter.NumericValue.ToDouble();
            EndPrep = body.EndPrep.NumericValue.ToInt();
            FlangeWidth = body.FlangeWidth.NumericValue.ToDouble();
            FlowDirection = body.FlowDirection.NumericValue.ToInt();
            Length = body.Length1;
            PortDepth = body.PortDepth.NumericValue.ToDouble();
            PortIndex = body.PortIndex.NumericValue.ToInt();
            PortStatus = body.PortStatus.NumericValue.ToInt();
            SymbolDefinition = body.SymbolDefinition.NumericValue.ToInt();
            Thickness = body.Thickness.NumericValue.ToDouble();
            Width = body.Width.NumericValue.ToDouble();

            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            // The collider is built without this definition, so none of the section parameters
            // reach it.
            return new HvacConnectorCollider();
        }

        public override Dimension Dimension
        {
            get { return Dimension.ThreeD; }
        }

        public override ShapeType ShapeType
        {
            get { return ShapeType.HvacConnector; }
        }

        public override bool SupportsCircles { get { return false; } }
        public override bool SupportsEdges { get { return false; } }
        public override bool SupportsHandles { get { return false; } }
        public override bool SupportsCornerPoints { get { return false; } }
        public override bool SupportsMidPoints { get { return false; } }
        public override bool SupportsMeshGeneration { get { return true; } }
        public override bool SupportsCollider { get { return false; } }
        public override bool SupportsBounds { get { return false; } }
        public override bool SupportsCenter { get { return false; } }

        public override IEnumerable<string> CommandString()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // steps = 36 gives 10° per step around a full turn, and steps / 4 = 9 marks where each
            // quarter, one per corner, begins.
            const int steps = 36;

            // Only shapes 1, 3 and 4 get a real profile; any other value returns the placeholder
            // connector before a profile is built.
            switch (CrossSectionShape)
            {
                case 1:
                case 3:
                case 4: break;

                default:
                    return PipingConnectorShapeDefinition.PlaceDummyConnector(
                   GlobalScale, Rotation.X, Rotation.Y, Rotation.Z,
                    Translation.X, Translation.Y, Translation.Z, Color);
            }

            // Depth spans the profile's X coordinate and Width its Y coordinate.
            var w = Width;
            var h = Depth;

            var matrix = new Matrix4D(Rotation, Translation);
            var mesh = new PseudoMesh();
            var wTot = w;
            // The 0.001 floor keeps the corner radius positive for shape 1 when CornerRadius is
            // zero or negative; shapes 3 and 4 overwrite it below.
            var r = Math.Max(CornerRadius, 0.001);
            // Shape 4 uses Depth for both extents and half of it as radius, so the straight sides
            // shrink to zero length and the outline is a circle of diameter Depth.
            if (CrossSectionShape == 4)
            {
                wTot = h;
                r = wTot / 2;
            }
            // Shape 3 keeps Width but rounds with radius Depth/2, giving semicircular ends at
            // ±Width/2 joined by straight sides of length Width − Depth.
            if (CrossSectionShape == 3)
            {
                r = h / 2;
            }

            var poly = new List<Vector2D>();
            var flan = new List<Vector2D>();
            // An exact zero radius on shape 1 gives a plain four-corner rectangle, with the flange
            // rectangle grown by FlangeWidth on every side.
            if (CornerRadius == 0 && CrossSectionShape == 1)
            {
                poly.Add(new Vector2D(-h / 2, -wTot / 2));
                poly.Add(new Vector2D(+h / 2, -wTot / 2));
                poly.Add(new Vector2D(+h / 2, +wTot / 2));
                poly.Add(new Vector2D(-h / 2, +wTot / 2));
                flan.Add(new Vector2D(-h / 2 - FlangeWidth, -wTot / 2 - FlangeWidth));
                flan.Add(new Vector2D(+h / 2 + FlangeWidth, -wTot / 2 - FlangeWidth));
                flan.Add(new Vector2D(+h / 2 + FlangeWidth, +wTot / 2 + FlangeWidth));
                flan.Add(new Vector2D(-h / 2 - FlangeWidth, +wTot / 2 + FlangeWidth));
            }
            else
            {
                // n holds the center of the corner arc being drawn and changes at the start of
                // each quarter.
                var n = new Vector2D();

                for (var i = 0; i < steps; i++)
                {
                    // At each quarter start one extra point goes in first: at i = 0 it begins the
                    // right straight side, and at i = 9, 18 and 27 it is the 90°, 180° or 270°
                    // point finishing the previous arc, whose own steps stop at 80° past its
                    // start.
                    if (i == 0)
                    {
                        poly.Add(new Vector2D(h / 2, -wTot / 2 + r));
                        flan.Add(new Vector2D(h / 2 + FlangeWidth, -wTot / 2 + r));
                        n = new Vector2D(h / 2 - r, wTot / 2 - r);
                    }
                    if (i == steps / 4)
                    {
                        poly.Add(new Vector2D(h / 2 - r, wTot / 2));
                        flan.Add(new Vector2D(h / 2 - r, wTot / 2 + FlangeWidth));
                        n = new Vector2D(-h / 2 + r, wTot / 2 - r);
                    }
                    if (i == steps / 4 * 2)
                    {
                        poly.Add(new Vector2D(-h / 2, wTot / 2 - r));
                        flan.Add(new Vector2D(-h / 2 - FlangeWidth, wTot / 2 - r));
                        n = new Vector2D(-h / 2 + r, -wTot / 2 + r);
                    }
                    if (i == steps / 4 * 3)
                    {
                        poly.Add(new Vector2D(-h / 2 + r, -wTot / 2));
                        flan.Add(new Vector2D(-h / 2 + r, -wTot / 2 - FlangeWidth));
                        n = new Vector2D(h / 2 - r, -wTot / 2 + r);
                    }

                    // Arc point at angle i·10° around n; e.g. i = 3 around the first center gives
                    // (h/2 − r + r·cos 30°, wTot/2 − r + r·sin 30°). After the last point at 350°
                    // the outline closes on its first point, and each list ends with 40 points.
                    poly.Add(new Vector2D(Math.Cos(i * Math.PI / (steps / 2)) * r, Math.Sin(i * Math.PI / (steps / 2)) * r) + n);
                    // The flange arc uses radius r + FlangeWidth around the same centers, keeping
                    // the flange outline FlangeWidth outside the duct outline.
                    flan.Add(new Vector2D(Math.Cos(i * Math.PI / (steps / 2)) * (r + FlangeWidth), Math.Sin(i * Math.PI / (steps / 2)) * (r + FlangeWidth)) + n);
                }
            }

            // Coordinates are flattened as x, y pairs; poly and flan always hold the same number
            // of points, which lets one loop fill both arrays.
            var arrP = new double[poly.Count * 2];
            var arrF = new double[flan.Count * 2];

            for (var i = 0; i < poly.Count; i++)
            {
                arrP[i * 2] = poly[i].X;
                arrP[i * 2 + 1] = poly[i].Y;
                arrF[i * 2] = flan[i].X;
                arrF[i * 2 + 1] = flan[i].Y;
            }

            // The flange passes Thickness and −Thickness, the duct Length − Thickness and −Length;
            // e.g. Length 100 and Thickness 5 give 5 with −5 and 95 with −100.
            var meshF = ExtrudedSolidShapeDefinition.PlaceExtrudedSolid(1, Thickness, 0, 0, 0, -Thickness, 0, 0, arrF, 0, null, true, Color);
            var meshP = ExtrudedSolidShapeDefinition.PlaceExtrudedSolid(1, Length - Thickness, 0, 0, 0, -Length, 0, 0, arrP, 0, null, true, Color);

            var vF = meshF.GetVertices(false);
            var vP = meshP.GetVertices(false);

            var nF = meshF.GetNormals(false);
            var nP = meshP.GetNormals(false);

            // Vertices and normals of both parts go through the connector's pose matrix, flange
            // first, so the duct's vertices start at index vF.Count.
            for (var i = 0; i < vF.Count; i++)
            {
                mesh.VerticesAdd(vF[i], nF[i], matrix);
            }
            for (var i = 0; i < vP.Count; i++)
            {
                mesh.VerticesAdd(vP[i], nP[i], matrix);
            }

           
            foreach (var ind in meshF.Triangles)
            {
                mesh.Triangles.Add(ind);
            }
            // Duct triangle indices refer to the duct's own vertex list and are shifted past the
            // flange vertices; with 80 flange vertices, duct index 0 becomes 80.
            foreach (var ind in meshP.Triangles)
            {
                mesh.Triangles.Add(vF.Count + ind);
            }

            // One color entry is added per merged vertex, and only when Color is set; this runs
            // after both parts are merged so the count covers all vertices.
            if (Color.HasValue)
            {
                var c = mesh.GetVertices(false).Count;
                for (var i = 0; i < c; i++)
                {
                    mesh.AddColor(Color.Value);
                }
            }

            return mesh;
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
            throw new NotImplementedException();
        }
    }
}
