/*
 * Describes a datum point, which is only drawn as a small cone marker. Its size comes from the
 * body's GlobalScale, and the body's rotation and translation place it. Mesh generation is the
 * only capability it reports as supported, and each Supports flag for the other features is false,
 * so callers that check those flags first never reach the other queries.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class DatumPointShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Size factor copied from the body. It sets both the height of the marker cone and its
        /// base diameter.
        /// </summary>
        public readonly double GlobalScale;

        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        /// <summary>
        /// Takes name, path, scale, aspect, colour and placement from the body.
        /// </summary>
        public DatumPointShapeDefinition(Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }
        public override Colliders.Collider GetCollider()
        {
            return new Colliders.DatumPointCollider();
        }

        public override Dimension Dimension { get { return Dimension.ThreeD; } }
        public override ShapeType ShapeType { get { return ShapeType.DatumPoint; } }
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
            throw new System.NotImplementedException();
        }
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new System.NotImplementedException();
        }
        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new System.NotImplementedException();
        }
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            // Handles are reported as unsupported, which matches SupportsHandles returning false.
            throw new NotSupportedException();
        }
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new System.NotImplementedException();
        }
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new System.NotImplementedException();
        }
        public override Mesh.PseudoMesh GetMesh(int quality)
        {
            // Cone with base diameter GlobalScale/2 and tip diameter 0, GlobalScale long. With
            // GlobalScale 4 that gives a base of 2 and a height of 4. It always uses 12 segments,
            // whatever quality is passed in.
            return ConeShapeDefinition.PlaceCone(GlobalScale / 2, 0, GlobalScale,
                        Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z,
                        12, true, Color);
        }
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotImplementedException();
        }
        public override Vector3D GetCenter()
        {
            throw new System.NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            throw new System.NotImplementedException();
        }
    }
}
