/*
 * Describes a rotation handle as a shape definition whose only working output is a mesh: an arc
 * and a sphere merged into one mesh, coloured red and placed by the stored rotation and
 * translation. It is filled either from a Solids.Body or from explicit values. GetMesh hands the
 * stored angle, limits, scale, rotation, translation and colour to the static PlaceDummyHandle,
 * which builds the two parts and joins them through MergedMesh. Of the Supports flags only
 * SupportsMeshGeneration is true, and most of the other query methods throw.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class AngularHandleShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;
        public readonly double Angle1Maximum;
        public readonly double Angle1Minimum;

        public readonly string UsesParameter;
        /// <summary>
        /// Read as radians: PlaceDummyHandle passes it to Math.Cos and Math.Sin when placing the
        /// sphere.
        /// </summary>
        private readonly double _angle;

        public override Vector3D Rotation { get; set; }

        public override Vector3D Translation { get; set; }

        /// <summary>
        /// The parameter is written as Solids.Body because inside this namespace a bare Body would
        /// resolve to NewMath.Geometry.Solids.Detection.Body, the detection class.
        /// </summary>
        public AngularHandleShapeDefinition(Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Angle1Maximum = body.Angle1Maximum;
            Angle1Minimum = body.Angle1Minimum;
            UsesParameter = body.UsesParameter.Formula;
            // The angle comes from the numeric value of the body's UsesParameter, while the
            // UsesParameter field keeps only its formula text.
            _angle = Helper.ToDouble(body.UsesParameter.NumericValue);
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        /// <summary>
        /// GlobalScale is set to 1 by this constructor, so the handle mesh has its unscaled sizes.
        /// </summary>
        public AngularHandleShapeDefinition(int aspect, double angle1Minimum, double angle1Maximum, double angle, string usesParameter, Vector3D rotation, Vector3D translation)
        {
            GlobalScale = 1;
            Aspect = aspect;
            Angle1Maximum = angle1Maximum;
            Angle1Minimum = angle1Minimum;
            UsesParameter = usesParameter;
            Rotation = rotation;
            Translation = translation;
            _angle = angle;
        }

        public override Collider GetCollider()
        {
            return new AngularHandleCollider();
        }

        public override Dimension Dimension
        {
            get
            {
                return Dimension.ThreeD;
            }
        }

        public override ShapeType ShapeType
        {
            get
            {
                return ShapeType.AngularHandle;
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

        /// <summary>
        /// This is the only capability reported as true, matching GetMesh being the one geometry
        /// method here that does not throw.
        /// </summary>
        public override bool SupportsMeshGeneration
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsCollider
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
            // Rotation and Translation are split into their components, and the shape's Color goes
            // only to the two parts; PlaceDummyHandle builds the placement matrix from the
            // components.
            return PlaceDummyHandle(_angle, Angle1Minimum, Angle1Maximum, GlobalScale, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        private static PseudoMesh MergedMesh(IEnumerable<PseudoMesh> meshes, Matrix4D m, Color color)
        {
            // Vertices of each mesh are appended in turn, so the triangle indices of later meshes
            // must be shifted by the vertices already added; with a 50-vertex first mesh, index 3
            // of the second mesh becomes 53.
            PseudoMesh pseudoMesh = new PseudoMesh();
            int count = 0;
            foreach (PseudoMesh mesh in meshes)
            {
                IList<Vector3D> vertices = mesh.GetVertices(false);
                foreach (Vector3D vertex in vertices)
                {
                    // Every vertex goes through VerticesAdd with the same matrix m and the same
                    // colour, so all parts are handled alike.
                    pseudoMesh.VerticesAdd(vertex, vertex, (Color32)color, m);
                }

                foreach (int triangle in mesh.Triangles)
                {
                    pseudoMesh.Triangles.Add(count + triangle);
                }

                // count grows only after the triangles are copied, so the offset applied to a mesh
                // is the number of vertices in the meshes before it.
                count += vertices.Count;
            }
            return pseudoMesh;
        }

        public static PseudoMesh PlaceDummyHandle(double angle, double angle1Minimum, double angle1Maximum, double scale, double rx, double ry, double rz, double tx, double ty, double tz, Color32? color)
        {
            // Rotation and translation form one matrix that is handed to MergedMesh, so the torus
            // and the sphere are built without any placement of their own.
            Matrix4D matrix = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            // The merged mesh gets this opaque red, not the color argument, which reaches only
            // PlaceTorus and PlaceSphere.
            Color col = new Color(1, 0, 0, 1);
            // Both parts grow with scale, through the arc's 0.01 factor and the sphere's 0.1
            // factor; the sphere also receives the cosine and sine of the angle.
            List<PseudoMesh> meshList = new List<PseudoMesh>
            {
                TorusShapeDefinition.PlaceTorus(angle, 0.01 * scale,1,1,0,-Helper.ToRad(90), Helper.ToRad(180), 0,1,0, 12, color, false),
                SphereShapeDefinition.PlaceSphere(0.1 * scale, 0, 0, 0, 0, Math.Cos(angle), Math.Sin(angle), 12, color),
            };
            return MergedMesh(meshList, matrix, col);
        }

        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }
    }
}
