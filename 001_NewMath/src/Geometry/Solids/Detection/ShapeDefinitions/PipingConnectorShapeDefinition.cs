/*
 * Builds the render mesh of a piping connector from dimensions read off a body. GetMesh picks a
 * profile by TerminationClass and writes it as a flat list of axial-position and radius pairs. It
 * sweeps that profile a full turn through RotationalSolidShapeDefinition.PlaceRotationalSolid and
 * places it with the stored Rotation and Translation. A class other than 5, 10, 15 or 100 gets a
 * fixed marker from PlaceDummyConnector, sized only by GlobalScale. Of the Supports flags only
 * mesh generation is true, and most other queries throw.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class PipingConnectorShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }
        /// <summary>
        /// Selects the profile in GetMesh; any value not matched there falls through to the dummy
        /// marker.
        /// </summary>
        private readonly int TerminationClass;
        /// <summary>
        /// Only the pipe and break-seal profiles read it, as an axial shift of some of their
        /// points.
        /// </summary>
        private readonly double axialOffset;
        private readonly double FlangeOrHubThickness;
        private readonly double PipingInsideDiameter;
        private readonly double FlangeProjectionOrSocketOffset;
        private readonly double FlangeOrHubOutsideDiameter;
        private readonly double PipingOutsideDiameter;
        private readonly double RaisedFaceOrSocketDiameter;
        private readonly double SeatingOrGrooveOrSocketDepth;
        private readonly double WallThicknessOrGrooveSetback;
        private readonly double FlangeOrMechanicalGrooveWidth;
        /// <summary>
        /// Taken from the body's Length1 and used as the far axial end of the flange and pipe
        /// profiles.
        /// </summary>
        private readonly double Length;
        /// <summary>
        /// Reads the dimensional parameters from the body; axialOffset is always zero here.
        /// </summary>
        public PipingConnectorShapeDefinition(Solids.Body body)
        {
            // Each dimension is converted from the body's NumericValue through Helper and kept as
            // a field, since GetMesh reads them later and the body itself is not kept.
            TerminationClass = Helper.ToInt(body.TerminationClass.NumericValue);
            axialOffset = 0;
            FlangeOrHubThickness = Helper.ToDouble(body.FlangeOrHubThickness.NumericValue);
            PipingInsideDiameter = Helper.ToDouble(body.PipingInsideDiameter.NumericValue);
            FlangeProjectionOrSocketOffset = Helper.ToDouble(body.FlangeProjectionOrSocketOffset.NumericValue);
            FlangeOrHubOutsideDiameter = Helper.ToDouble(body.FlangeOrHubOutsideDiameter.NumericValue);
            PipingOutsideDiameter = Helper.ToDouble(body.PipingOutsideDiameter.NumericValue);
            RaisedFaceOrSocketDiameter = Helper.ToDouble(body.RaisedFaceOrSocketDiameter.NumericValue);
            SeatingOrGrooveOrSocketDepth = Helper.ToDouble(body.SeatingOrGrooveOrSocketDepth.NumericValue);
            WallThicknessOrGrooveSetback = Helper.ToDouble(body.WallThicknessOrGrooveSetback.NumericValue);
            FlangeOrMechanicalGrooveWidth = Helper.ToDouble(body.FlangeOrMechanicalGrooveWidth.NumericValue);

            // Placement and appearance are copied from the body; Rotation and Translation are read
            // again on each GetMesh call, so setting them afterwards moves the next mesh.
            Name = body.Name;
            Path = body.Path;
            Length = body.Length1;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Rotation = body.Rotation;
            Translation = body.Translation;

        }

        /// <summary>
        /// The collider is built with no reference to this definition, so it receives none of the
        /// dimensions above.
        /// </summary>
        public override Collider GetCollider()
        {
            return new PipingConnectorCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.PipingConnector;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        /// <summary>
        /// Mesh generation is the only capability reported as true; the getters for circles, edges,
        /// handles, corner points, midpoints, path and centre below throw.
        /// </summary>
        public override bool SupportsMeshGeneration => true;

        public override bool SupportsCollider => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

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
            // Each profile is a flat array of (axial position, radius) pairs, passed whole to
            // PlaceRotationalSolid together with a sweep of 2π.
            double[] par;
            switch (TerminationClass)
            {
                // With d = FlangeProjectionOrSocketOffset − SeatingOrGrooveOrSocketDepth, the
                // profile starts on the axis at d and rises to the flange radius. It runs for the
                // flange thickness, drops back to the axis, rises to the pipe radius and runs to
                // Length + d. With d = 0, thickness 20, flange diameter 150, pipe diameter 60 and
                // length 100, that is a disc of radius 75 from 0 to 20, then a solid cylinder of
                // radius 30 from 20 to 100.
                case 5: // flange raised or flat face
                case 15: // flange raised or flat face
                    par = new[]
                    {
                        0+FlangeProjectionOrSocketOffset- SeatingOrGrooveOrSocketDepth, 0,
                        0+FlangeProjectionOrSocketOffset- SeatingOrGrooveOrSocketDepth, FlangeOrHubOutsideDiameter / 2,
                        FlangeOrHubThickness+FlangeProjectionOrSocketOffset- SeatingOrGrooveOrSocketDepth,
                        FlangeOrHubOutsideDiameter / 2,
                        FlangeOrHubThickness+FlangeProjectionOrSocketOffset- SeatingOrGrooveOrSocketDepth, 0,
                        FlangeOrHubThickness+FlangeProjectionOrSocketOffset- SeatingOrGrooveOrSocketDepth,
                        PipingOutsideDiameter/2,
                        Length + FlangeProjectionOrSocketOffset - SeatingOrGrooveOrSocketDepth, // Length
                        PipingOutsideDiameter/2,
                        Length + FlangeProjectionOrSocketOffset - SeatingOrGrooveOrSocketDepth,
                        0
                    };
                    return RotationalSolidShapeDefinition.PlaceRotationalSolid(Math.PI * 2, 1,
                        Rotation.X, Rotation.Y, Rotation.Z,
                        Translation.X, Translation.Y, Translation.Z, par, quality, Color);

                // Four points outline a wall between the inside and outside pipe radius, from 0 to
                // Length, so the sweep gives a hollow tube; with diameters 60 and 50 the wall is 5
                // thick.
                case 10: // pipe/branch
                    par = new[]
                    {
                        0,
                        PipingOutsideDiameter/2,
                        axialOffset+Length, // Length
                        PipingOutsideDiameter/2,
                        axialOffset+Length,
                        PipingInsideDiameter/2,
                        0,
                        PipingInsideDiameter/2
                    };
                    return RotationalSolidShapeDefinition.PlaceRotationalSolid(Math.PI * 2, 1,
                        Rotation.X, Rotation.Y, Rotation.Z,
                        Translation.X, Translation.Y, Translation.Z, par, quality, Color);

                // The profile goes at the start from the outside pipe radius in to half
                // WallThicknessOrGrooveSetback, slants out to the flange radius at the groove
                // width, then comes in to the inside pipe radius and back to the start.
                case 100: // break seal
                    // axialOffset is zero, so the seal runs axially from 0 to the groove width; with
                    // width 10 it is 10 thick.
                    par = new[]
                    {
                        0,
                        PipingOutsideDiameter/2,
                        axialOffset,
                        PipingOutsideDiameter/2,
                        axialOffset,
                        WallThicknessOrGrooveSetback/2,
                        axialOffset + FlangeOrMechanicalGrooveWidth,
                        FlangeOrHubOutsideDiameter/2,
                        axialOffset + FlangeOrMechanicalGrooveWidth,
                        PipingInsideDiameter/2,
                        0,
                        PipingInsideDiameter/2
                    };
                    return RotationalSolidShapeDefinition.PlaceRotationalSolid(Math.PI * 2, 1,
                        Rotation.X, Rotation.Y, Rotation.Z,
                        Translation.X, Translation.Y, Translation.Z, par, quality, Color);

                // Unmatched classes still produce a visible mesh, in the marker's fixed shape
                // rather than one built from the dimensions.
                default:
                    return PlaceDummyConnector(GlobalScale,
                        Rotation.X, Rotation.Y, Rotation.Z,
                        Translation.X, Translation.Y, Translation.Z, Color);
            }
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds a marker from a spherical segment and three cone pieces, all created at the
        /// origin, then moves every vertex by one shared transform and merges the parts into a
        /// single mesh.
        /// </summary>
        public static PseudoMesh PlaceDummyConnector(double scale, double rx, double ry, double rz, double tx, double ty, double tz, UnityEngine.Color32? color)
        {
            // The parts are built without translation, so this matrix places the marker as a whole
            // and is applied once per vertex below.
            Matrix4D transformation0 = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            PseudoMesh mesh = new PseudoMesh();
            PseudoMesh sphere = SphericalSegmentShapeDefinition.PlaceSphericalSegment(0, Helper.ToRad(90), Math.PI * 2, 0.5 * scale, 0.5 * scale / 2,
                0, 0, 0, 0, 0, 0, 12, color);
            // The three cone pieces share the 0.1 × scale leading arguments and differ in length,
            // at 2, 1 and 0.5 × scale; the second is turned 90° through its third rotation
            // argument and the third −90° through its second.
            PseudoMesh cone1 = ConeShapeDefinition.PlaceCone(0.1 * scale, 0.1 * scale,  2 * scale, 0, 0, 0, 0, 0, 0, 24, true, color);
            PseudoMesh cone2 = ConeShapeDefinition.PlaceCone(0.1 * scale, 0.1 * scale,  1 * scale, 0, 0, Helper.ToRad(90), 0, 0, 0, 24, true, color);
            PseudoMesh cone3 = ConeShapeDefinition.PlaceCone(0.1 * scale, 0.1 * scale,  0.5 * scale, 0, -Helper.ToRad(90), 0, 0, 0, 0, 24, true, color);
            IList<Vector3D> sv = sphere.GetVertices();
            IList<Vector3D> cone1v = cone1.GetVertices();
            IList<Vector3D> cone2v = cone2.GetVertices();
            IList<Vector3D> cone3v = cone3.GetVertices();
            // Each vertex is passed as its own normal, and vertices are appended in the order
            // sphere, cone1, cone2, cone3, which the index offsets below depend on.
            foreach (Vector3D vertex in sv)
            {
                mesh.VerticesAdd(vertex, vertex, transformation0);
            }
            foreach (Vector3D vertex in cone1v)
            {
                mesh.VerticesAdd(vertex, vertex, transformation0);
            }
            foreach (Vector3D vertex in cone2v)
            {
                mesh.VerticesAdd(vertex, vertex, transformation0);
            }
            foreach (Vector3D vertex in cone3v)
            {
                mesh.VerticesAdd(vertex, vertex, transformation0);
            }
            foreach (int t in sphere.Triangles)
            {
                mesh.Triangles.Add(t);
            }
            // Part indices are local to each part, so they are shifted by the vertex count of all
            // parts added before it; with 100 sphere and 50 cone1 vertices, cone2 index 0 becomes
            // 150.
            foreach (int t in cone1.Triangles)
            {
                mesh.Triangles.Add(sv.Count + t);
            }
            foreach (int t in cone2.Triangles)
            {
                mesh.Triangles.Add(sv.Count + cone1v.Count + t);
            }
            foreach (int t in cone3.Triangles)
            {
                mesh.Triangles.Add(sv.Count + cone1v.Count + cone2v.Count + t);
            }

            // The colour is applied to the merged mesh, so all four parts end up with the same
            // value.
            if (color != null) mesh.SetColors(color.Value);
            return mesh;
        }

        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }
    }
}
