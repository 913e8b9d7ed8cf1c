using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Polygon object defined by two vertex lists whose coordinates are packed into one flat
    /// parameter array.
    /// </summary>
    public class PolygonObjectShapeDefinition : ShapeDefinition
    {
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

        public PolygonObjectShapeDefinition(int aspect, List<Vector3D> vertices1, List<Vector3D> vertices2)
        {
            Aspect = aspect;
            Vertices1 = vertices1;
            Vertices2 = vertices2;
        }

        /// <summary>
        /// This constructor leaves Vertices1 and Vertices2 null, so GetMesh, CommandString and
        /// TriangleCount would throw for such an instance.
        /// </summary>
        public PolygonObjectShapeDefinition(Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;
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
            // The array holds 6 doubles per Vertices1 entry: X, Y, Z of Vertices1 first, then
            // those of Vertices2 starting at index 3 × Vertices1.Count; Vertices2 must not be
            // longer than Vertices1 or writes run past the end.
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
            // quality is passed as the edge count parameter.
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

        public static PseudoMesh PlacePolygonObject(double[] vertices, int edges)
        {
            PseudoMesh mesh = new PseudoMesh();
            return mesh;
        }

        /// <summary>
        /// Packs the coordinates exactly as GetMesh does, so the command line carries the same
        /// layout.
        /// </summary>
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
            yield return CommandString(Aspect, "PlacePolygonObject", parameters);
        }

        /// <summary>
        /// Reports four triangles for each entry in Vertices1.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return Vertices1.Count * 4;
        }
    }

}
