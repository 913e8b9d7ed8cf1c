/*
 * Holds an aspect number and a material name and turns them into one SetMaterial command line; it
 * has no geometry, so its mesh, point, edge, circle, handle, path and center methods throw, and
 * TriangleCount is 0.
 */
using System.Collections.Generic;
using System.Text;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions {
    public class MaterialShapeDefinition : ShapeDefinition {
        /// <summary>
        /// May be null or blank, in which case CommandString yields nothing.
        /// </summary>
        public readonly string MaterialName;

        public MaterialShapeDefinition(int aspect, string materialName) {
            Aspect = aspect;
            MaterialName = materialName;
        }

        public override Collider GetCollider() {
            return new ColorCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Material;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;
        /// <summary>
        /// The constructor does not set Rotation or Translation, so they keep their default values.
        /// </summary>
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override IEnumerable<Vector3D> GetCornerPoints() {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints() {
            throw new System.NotImplementedException();
        }

        public override PseudoMesh GetMesh(int quality) {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<Vector2D> GetPath(int quality) {
            throw new System.NotImplementedException();
        }

        public override Vector3D GetCenter() {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<Circle3D> GetCircles() {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<Polygon3D> GetEdges() {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles() {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles() {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Yields at most one line, built as aspect, then " SetMaterial ", then the name. Example:
        /// aspect 3 and the name Steel give "3 SetMaterial Steel". The name is appended unchanged,
        /// so any spaces inside it end up in the command.
        /// </summary>
        public override IEnumerable<string> CommandString() {
            if (string.IsNullOrWhiteSpace(MaterialName)) yield break;
            var s = new StringBuilder();
            s.Append(Aspect);
            s.Append(" SetMaterial ");
            s.Append(MaterialName);

            yield return s.ToString();
        }

        public override int TriangleCount(int quality) {
            return 0;
        }
    }
}
