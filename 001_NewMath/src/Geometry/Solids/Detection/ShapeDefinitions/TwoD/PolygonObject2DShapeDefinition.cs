/*
 * Describes a flat polygon by its local 2D vertices plus a rotation and translation, and writes it
 * out as one PlacePolygonObject2D command. Corner points and the drawing path both send each local
 * vertex through a Matrix4D built from Rotation and Translation; the path then keeps only X and Y.
 * It can be built from explicit values or from a Body whose Vertices hold flat x, y pairs. Of the
 * Supports flags, only SupportsCornerPoints is true.
 */
using System;
using System.Collections.Generic;
using NewMath.Geometry.Mesh;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;
using Body = NewMath.Geometry.Solids.Body;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD
{
    public class PolygonObject2DShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// The first constructor stores the caller's list itself rather than a copy, so later
        /// changes to that list alter this polygon.
        /// </summary>
        public readonly List<Vector2D> Vertices;

        public override Dimension Dimension => Dimension.TwoD;
        public override ShapeType ShapeType => ShapeType.PolygonObject2D;

        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => false;
        public override bool SupportsBounds => false;
        public override bool SupportsCenter => false;

        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public PolygonObject2DShapeDefinition(int aspect, List<Vector2D> vertices, double rotation, Vector3D translation)
        {
            Aspect = aspect;
            Vertices = vertices;
            // Only a Z rotation is kept and the translation's Z is set to 0, which keeps the
            // polygon in the XY plane.
            Rotation = new Vector3D(0, 0, rotation);
            Translation = new Vector3D(translation.X, translation.Y, 0);
        }

        public PolygonObject2DShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Vertices = new List<Vector2D>();
            // Body values are read as x, y pairs, and an odd count drops the last value; for
            // example, 5 values give 2 vertices.
            for (int i = 0; i < body.Vertices.Count / 2; i++)
            {
                Vertices.Add(new Vector2D(
                    Helper.ToDouble(body.Vertices[i * 2].NumericValue),
                    Helper.ToDouble(body.Vertices[i * 2 + 1].NumericValue)));
            }

            // Unlike the other constructor, this one takes the body's rotation and translation
            // whole, Z parts included.
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override IEnumerable<string> CommandString()
        {
            // Layout is a leading 0, the three rotation angles converted by Helper.ToDeg, the
            // translation, then x and y for each vertex; 3 vertices fill 7 + 6 = 13 slots.
            var vertexPoints = new double[7 + Vertices.Count * 2];
            vertexPoints[0] = 0;
            vertexPoints[1] = Helper.ToDeg(Rotation.X);
            vertexPoints[2] = Helper.ToDeg(Rotation.Y);
            vertexPoints[3] = Helper.ToDeg(Rotation.Z);
            vertexPoints[4] = Translation.X;
            vertexPoints[5] = Translation.Y;
            vertexPoints[6] = Translation.Z;
            if (Vertices.Count > 0)
            {
                for (var i = 0; i <= Vertices.Count - 1; i++)
                {
                    vertexPoints[7 + (i * 2)] = Vertices[i].X;
                    vertexPoints[8 + (i * 2)] = Vertices[i].Y;
                }
            }

            // All values go into a single command under the current Aspect.
            yield return CommandString(Aspect, "PlacePolygonObject2D", vertexPoints);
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
            throw new NotImplementedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            var matrix = new Matrix4D(Rotation, Translation);
            // Corner points come out in the same order as Vertices.
            foreach (var vector in Vertices) yield return matrix.Transform((Vector3D)vector);
        }

        /// <summary>
        /// Enumerates GetEdges, so iterating it throws NotImplementedException; SupportsMidPoints
        /// says so.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (var polygon in GetEdges()) yield return (polygon.Vertices[0] + polygon.Vertices[1]) / 2;
        }

        public override PseudoMesh GetMesh(int quality)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// quality is not used; the path is the transformed vertices in their stored order.
        /// </summary>
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            var matrix = new Matrix4D(Rotation, Translation);
            foreach (var vector in Vertices)
            {
                var v = matrix.Transform((Vector3D)vector);
                yield return new Vector2D(v.X, v.Y);
            }
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            // Reports zero triangles for any quality, in line with SupportsMeshGeneration being
            // false.
            return 0;
        }

        public override Colliders.Collider GetCollider()
        {
            // The collider is built from this instance itself.
            return new PolygonObject2DCollider(this);
        }
    }
}
