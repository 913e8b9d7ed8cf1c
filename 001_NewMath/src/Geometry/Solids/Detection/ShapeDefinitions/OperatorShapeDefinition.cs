/*
 * Represents an operator body whose only geometry is a fixed marker mesh of one torus and two
 * cones, sized by GlobalScale and placed by the body's Rotation and Translation. Mesh generation
 * is the only supported query: GetMesh calls PlaceDummyOperator, and every other geometry query
 * throws. PlaceDummyOperator merges the three sub-meshes into one PseudoMesh. It copies their
 * vertices in a fixed order and shifts their triangle indices to match that order.
 */
#define QUAD
#define SHOW_PATH
#define OPTIMIZE_MESH
#define GENERATE_RADIAL
#define USE_CACHE

using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class OperatorShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Scale factor applied to the sizes and offsets of the marker parts in PlaceDummyOperator.
        /// </summary>
        public readonly double GlobalScale;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// Reads no dimension fields from the body, only name, path, scale, aspect, color and
        /// placement.
        /// </summary>
        public OperatorShapeDefinition(NewMath.Geometry.Solids.Body body)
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
            // The collider is built without a reference to this definition, so it gets no scale or
            // placement from it.
            return new OperatorCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Operator;

        public override bool SupportsCircles => false;

        /// <summary>
        /// Every flag except SupportsMeshGeneration is false, matching the query methods below that
        /// throw.
        /// </summary>
        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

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
            // Handle queries throw NotSupportedException; the other unsupported queries throw
            // NotImplementedException.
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
            // quality is not passed on; each marker part is always built with 24 segments.
            return PlaceDummyOperator(GlobalScale, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public static PseudoMesh PlaceDummyOperator(double scale, double rx, double ry, double rz, double tx, double ty, double tz, Color32? color)
        {
            // The parts are built without this rotation and translation; the matrix is applied
            // vertex by vertex during the merge, so the marker moves and turns as one rigid piece.
            Algebra.Matrix4D matrix = new Algebra.Matrix4D(new Algebra.Vector3D(rx, ry, rz), new Algebra.Vector3D(tx, ty, tz));

            PseudoMesh mesh = new PseudoMesh();

            // Opaque red is given to every merged vertex; it stays only when color is null,
            // because SetColors below replaces it otherwise.
            Color localColor = new Color(1, 0, 0, 1);
            PseudoMesh meshTorus = TorusShapeDefinition.PlaceTorus(2 * Math.PI, 0.1 * scale, 1, 0.5 * scale, 0, Helper.ToRad(90), 0, scale, -0.5 * scale, 0, 24, color, false);
            PseudoMesh meshCone1 = ConeShapeDefinition.PlaceCone(0.1 * scale, 0.1 * scale, 1 * scale, 0, 0, 0, 0, 0, 0, 24, true, color);
            PseudoMesh meshCone2 = ConeShapeDefinition.PlaceCone(0.1 * scale, 0.1 * scale, 0.3 * scale, 0, 0, 0, scale, 0.5 * scale, 0, 24, true, color);

            // Each part's vertex list is fetched once, so the counts used for index offsets match
            // the vertices actually copied.
            IList<Algebra.Vector3D> verticesTorus = meshTorus.GetVertices(false);
            IList<Algebra.Vector3D> verticesCone1 = meshCone1.GetVertices(false);
            IList<Algebra.Vector3D> verticesCone2 = meshCone2.GetVertices(false);

            // The copy order is torus, first cone, second cone, and the triangle offsets below
            // depend on exactly this order.
            foreach(Algebra.Vector3D vertex in verticesTorus)
            {
                mesh.VerticesAdd(vertex, vertex, localColor, matrix);
            }
            foreach (Algebra.Vector3D vertex in verticesCone1)
            {
                mesh.VerticesAdd(vertex, vertex, localColor, matrix);
            }
            foreach (Algebra.Vector3D vertex in verticesCone2)
            {
                mesh.VerticesAdd(vertex, vertex, localColor, matrix);
            }

            // Torus indices need no shift because its vertices were added first.
            foreach (int triangle in meshTorus.Triangles)
            {
                mesh.Triangles.Add(triangle);
            }
            foreach (int triangle in meshCone1.Triangles)
            {
                // Cone indices are shifted past the vertices added before them; e.g. with 600
                // torus and 50 first-cone vertices, index 3 of the second cone becomes 653.
                mesh.Triangles.Add(verticesTorus.Count + triangle);
            }
            foreach (int triangle in meshCone2.Triangles)
            {
                mesh.Triangles.Add(verticesTorus.Count + verticesCone1.Count + triangle);
            }

            // A null color keeps the red set above, and a value recolors the whole merged mesh.
            if (color != null)
            {
                mesh.SetColors(color.Value);
            }

            return mesh;
        }

        public override int TriangleCount(int quality)
        {
            // No triangle count is given, so any call throws, whatever the quality.
            throw new NotImplementedException();
        }
    }
}
