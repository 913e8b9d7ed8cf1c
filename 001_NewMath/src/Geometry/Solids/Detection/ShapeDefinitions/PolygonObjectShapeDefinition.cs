/*
 * Describes a band between two 3D outlines, paired point by point. The body constructor reads both
 * outlines from flat coordinate lists and transforms them to final positions, so no separate
 * Rotation or Translation is applied later. GetMesh and CommandString pack the outlines into one
 * array, the first outline's points followed by the second's. PlacePolygonObject unpacks that same
 * layout into a double-sided strip.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class PolygonObjectShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Points of the first and second outline in final coordinates; index i of one is paired
        /// with index i of the other when the band is built.
        /// </summary>
        public readonly List<Vector3D> Vertices1;
        public readonly List<Vector3D> Vertices2;
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }
        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.PolygonObject;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;

        /// <summary>
        /// Stores the given lists themselves, so later changes the caller makes to them change this
        /// shape.
        /// </summary>
        public PolygonObjectShapeDefinition(int aspect, List<Vector3D> vertices1, List<Vector3D> vertices2)
        {
            Aspect = aspect;
            Vertices1 = vertices1;
            Vertices2 = vertices2;
        }

        /// <summary>
        /// Unlike the list constructor, this one also copies visibility, colour, name and path from
        /// the body.
        /// </summary>
        public PolygonObjectShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
            Vertices1 = new List<Vector3D>();
            Vertices2 = new List<Vector3D>();
            // body.Vertices and body.Vertices2 are flat X,Y,Z sequences; as in Solids/PolygonObject
            // the first outline is moved by TransformationMatrix3 and the second by
            // TransformationMatrix2, and both then by the body's TransformationMatrix.
            for (var i = 0; i < body.Vertices.Count / 3; i++)
                Vertices1.Add(body.TransformationMatrix.Transform(body.TransformationMatrix3.Transform(new Vector3D(Helper.ToDouble(body.Vertices[i * 3].NumericValue),
                    Helper.ToDouble(body.Vertices[i * 3 + 1].NumericValue), Helper.ToDouble(body.Vertices[i * 3 + 2].NumericValue)))));
            // As with the first outline, the count is divided by 3 with integer division, so seven
            // values give two points and the last value is dropped.
            for (var i = 0; i < body.Vertices2.Count / 3; i++)
                Vertices2.Add(body.TransformationMatrix.Transform(body.TransformationMatrix2.Transform(new Vector3D(Helper.ToDouble(body.Vertices2[i * 3].NumericValue),
                    Helper.ToDouble(body.Vertices2[i * 3 + 1].NumericValue), Helper.ToDouble(body.Vertices2[i * 3 + 2].NumericValue)))));
        }

        public override Collider GetCollider()
        {
            return new PolygonObjectCollider(this);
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
            // The array holds six values per point of the first outline, and the second outline's
            // points start at slot 3 × Vertices1.Count. The second outline must not have more
            // points than the first, or the writes below go out of range.
            double[] parameters = new double[Vertices1.Count * 6];
            if (Vertices1.Count > 0)
            {
                for (int i = 0; i <= Vertices1.Count - 1; i++)
                {
                    parameters[i * 3] = Vertices1[i].X;
                    parameters[1 + i * 3] = Vertices1[i].Y;
                    parameters[2 + i * 3] = Vertices1[i].Z;
                }
            }
            if (Vertices2.Count > 0)
            {
                for (int i = 0; i <= Vertices2.Count - 1; i++)
                {
                    parameters[3 * Vertices1.Count + i * 3] = Vertices2[i].X;
                    parameters[1 + 3 * Vertices1.Count + i * 3] = Vertices2[i].Y;
                    parameters[2 + 3 * Vertices1.Count + i * 3] = Vertices2[i].Z;
                }
            }
            // Quality is passed in as the edges argument, which PlacePolygonObject does not read,
            // so it does not change the mesh.
            return PlacePolygonObject(parameters, quality);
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
        /// Builds the band of Solids/PolygonObject: one strip alternating the first and second
        /// outline point by point, closed by repeating the first pair from three points on. Each
        /// strip triangle is added in both windings, so the band shows from both sides. The edges
        /// parameter is not used.
        /// </summary>
        public static PseudoMesh PlacePolygonObject(double[] vertices, int edges)
        {
            PseudoMesh mesh = new PseudoMesh();
            // Layout as GetMesh packs it: n points of the first outline, then n of the second.
            int n = vertices.Length / 6;
            // With n = 4 there are 5 pairs, 10 strip vertices and 8 strip triangles, each added
            // twice, giving 16 triangles. With n = 0 both loops are skipped and the mesh is empty.
            int pairs = n > 2 ? n + 1 : n;
            for (int k = 0; k < pairs; k++)
            {
                // On the extra pair i wraps to 0, and j is the following point of the first
                // outline, wrapping to the first.
                int i = k % n;
                int j = (i + 1) % n;
                Vector3D p1 = new Vector3D(vertices[i * 3], vertices[1 + i * 3], vertices[2 + i * 3]);
                Vector3D p2 = new Vector3D(vertices[3 * n + i * 3], vertices[1 + 3 * n + i * 3], vertices[2 + 3 * n + i * 3]);
                Vector3D next = new Vector3D(vertices[j * 3], vertices[1 + j * 3], vertices[2 + j * 3]);
                // One normal per pair, across the band towards the next point.
                Vector3D normal = ((next - p1) * (p2 - p1)).Normalized;
                mesh.VerticesAdd(p1, normal, Matrix4D.Identity);
                mesh.VerticesAdd(p2, normal, Matrix4D.Identity);
            }

            // Strip triangle t joins strip vertices t, t + 1, t + 2; odd ones are flipped as in a
            // GL triangle strip.
            for (int t = 0; t < 2 * pairs - 2; t++)
            {
                // For t = 1 this adds (2, 1, 3) and then the reversed (2, 3, 1).
                int a = t % 2 == 0 ? t : t + 1;
                int b = t % 2 == 0 ? t + 1 : t;
                mesh.TrianglesAdd(a, b, t + 2);
                mesh.TrianglesAdd(a, t + 2, b);
            }

            return mesh;
        }

        public override IEnumerable<string> CommandString()
        {
            double[] parameters = new double[Vertices1.Count * 6];
            if (Vertices1.Count > 0)
            {
                for (int i = 0; i <= Vertices1.Count - 1; i++)
                {
                    parameters[i * 3] = Vertices1[i].X;
                    parameters[1 + i * 3] = Vertices1[i].Y;
                    parameters[2 + i * 3] = Vertices1[i].Z;
                }
            }
            if (Vertices2.Count > 0)
            {
                for (int i = 0; i <= Vertices2.Count - 1; i++)
                {
                    parameters[3 * Vertices1.Count + i * 3] = Vertices2[i].X;
                    parameters[1 + 3 * Vertices1.Count + i * 3] = Vertices2[i].Y;
                    parameters[2 + 3 * Vertices1.Count + i * 3] = Vertices2[i].Z;
                }
            }
            // Emits one command whose parameters use the same packing as GetMesh, which is the
            // layout PlacePolygonObject reads.
            yield return CommandString(Aspect, "PlacePolygonObject", parameters);
        }

        public override int TriangleCount(int quality)
        {
            // Four triangles per first-outline point, matching the 16 that PlacePolygonObject
            // makes for four points; quality is ignored.
            return Vertices1.Count * 4;
        }
    }

}
