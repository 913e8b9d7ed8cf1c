/*
 * Describes a linear handle: a marker mesh showing a parameter's length between a minimum and a
 * maximum. GetMesh builds it with PlaceDummyHandle, which creates three cylinders and a cone in
 * handle-local coordinates. MergedMesh then joins these into one mesh and applies the shape's
 * Rotation and Translation. A handle is built either from a Body, which supplies the parameter's
 * formula and evaluated value, or from explicit values. The edge, point, circle, handle, path,
 * center, command-string and triangle-count methods throw.
 */
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions {
    public class LinearHandleShapeDefinition : ShapeDefinition {
        /// <summary>
        /// Multiplies the radii of the markers and the cone in PlaceDummyHandle.
        /// </summary>
        public readonly double GlobalScale;
        public readonly double Length1Maximum;
        public readonly double Length1Minimum;
        /// <summary>
        /// Formula text of the driving parameter; _length holds its evaluated value.
        /// </summary>
        public readonly string UsesParameter;
        /// <summary>
        /// Length of the main cylinder. Together with the scale, it also sets the cone's placement
        /// value.
        /// </summary>
        private readonly double _length;

        public LinearHandleShapeDefinition(Solids.Body body) {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Length1Maximum = body.Length1Maximum;
            Length1Minimum = body.Length1Minimum;
            UsesParameter = body.UsesParameter.Formula;
            // The parameter is evaluated once, here. Later changes to the parameter do not alter
            // _length.
            _length = body.UsesParameter.NumericValue.ToDouble();
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        /// <summary>
        /// This constructor leaves Name, Path and Color at their defaults and sets GlobalScale to 1,
        /// so a mesh built from it has its marker radii at their unscaled sizes.
        /// </summary>
        public LinearHandleShapeDefinition(int aspect, double length1Minimum, double length1Maximum, double length, string usesParameter,
                                           Vector3D rotation, Vector3D translation) {
            GlobalScale = 1;
            Aspect = aspect;
            Length1Maximum = length1Maximum;
            Length1Minimum = length1Minimum;
            UsesParameter = usesParameter;
            Rotation = rotation;
            Translation = translation;
            _length = length;
        }

        public override Collider GetCollider() {
            return new LinearHandleCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.LinearHandle;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsCollider => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override IEnumerable<string> CommandString() {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<Circle3D> GetCircles() {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<Polygon3D> GetEdges() {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles() {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles() {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints() {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints() {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// quality is not passed on to the mesh builders.
        /// </summary>
        public override PseudoMesh GetMesh(int quality) {
            return PlaceDummyHandle(
                                    _length, Length1Minimum, Length1Maximum, GlobalScale,
                                    Rotation.X, Rotation.Y, Rotation.Z,
                                    Translation.X, Translation.Y, Translation.Z,
                                    Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality) {
            throw new System.NotImplementedException();
        }

        public override Vector3D GetCenter() {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Concatenates meshes, transforming each vertex by m and shifting triangle indices by the
        /// number of vertices added so far. If the first mesh has 10 vertices, the second mesh's
        /// index 0 becomes 10. Only vertices and triangles are copied, and when color is given,
        /// every vertex gets that single color.
        /// </summary>
        private static PseudoMesh MergedMesh(IEnumerable<PseudoMesh> meshes, Matrix4D m, Color? color) {
            var p = new PseudoMesh();
            var tPnt = 0;
            foreach (var mesh in meshes) {
                var pnts = mesh.GetVertices(false);
                foreach (var point in pnts) {
                    p.VerticesAdd(point, point, m);
                }

                foreach (var triangle in mesh.Triangles) {
                    p.Triangles.Add(tPnt + triangle);
                }

                tPnt += pnts.Count;
            }

            if (color != null) {
                var numVert = p.GetVertices(false).Count;
                for (var j = 0; j < numVert; j++) {
                    p.AddColor(color.Value);
                }
            }

            return p;
        }

        public static PseudoMesh PlaceDummyHandle(double length, double length1Minimum, double length1Maximum, double scale, double rx,
                                                  double ry, double rz, double tx, double ty,
                                                  double tz, Color32? color) {
            // q is applied once, in MergedMesh, so the parts below are built untransformed.
            var q = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var colRed = new Color(1f, 0, 0, 1f); //Red
            // Caps the maximum marker, so 250 becomes 100. The minimum and the length are not
            // capped.
            if (length1Maximum > 100) length1Maximum = 100;
            // The minimum and maximum markers take length1Minimum and length1Maximum as an
            // argument, and the main cylinder takes length. The cone takes length - 0.1 * scale,
            // so length 2 with scale 1 gives 1.9.
            var a = new List<PseudoMesh>() {
                                               CylinderShapeDefinition.PlaceCylinder(0.1 * scale, 0.001, 0, 0, 0, length1Minimum, 0, 0,12, true, color), //small cylinder for min length
                                               CylinderShapeDefinition.PlaceCylinder(0.01 * scale, length, 0, 0, 0, 0, 0, 0, 12, true, color), //main cylinder
                                               CylinderShapeDefinition.PlaceCylinder(0.1 * scale, 0.001, 0, 0, 0, length1Maximum, 0, 0, 12, true, color), //small cylinder for max length
                                               ConeShapeDefinition.PlaceCone(0.1 * scale,0,0.1* scale,0,0,0,-0.1 * scale + length,0,0,12,true,color) //cone
                                           };
            // colRed is passed here, not color. Because MergedMesh does not copy the parts'
            // colors, the merged handle is red whatever color the caller gives.
            return MergedMesh(a, q, colRed);
        }

        public override int TriangleCount(int quality) {
            throw new System.NotImplementedException();
        }
    }
}
