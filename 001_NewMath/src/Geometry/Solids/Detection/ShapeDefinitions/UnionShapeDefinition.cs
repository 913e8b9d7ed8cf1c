/*
 * Groups child shape definitions under one rotation and translation. The only output it produces
 * is CommandString, which places the children's command lines between a PlaceUnion line and an
 * EndUnion line. All Supports flags are false, and every geometry query and GetCollider throw.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class UnionShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Stored as passed, not copied, so every CommandString run enumerates it again.
        /// </summary>
        public IEnumerable<ShapeDefinition> Shapes { get; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Union;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        public override Vector3D Rotation { get; set; }

        public override Vector3D Translation { get; set; }

        public UnionShapeDefinition(int aspect, IEnumerable<ShapeDefinition> shapes, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Shapes = shapes;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// Writes the header, then each child's lines in Shapes order, then the footer, so nested
        /// unions give nested blocks and an empty Shapes gives just the two lines. Rotation is
        /// converted by multiplying by 180 / PI, so PI / 2 becomes 90.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            yield return CommandString(Aspect, "PlaceUnion", new[] { Rotation.X * 180 / Math.PI, Rotation.Y * 180 / Math.PI, Rotation.Z * 180 / Math.PI, Translation.X, Translation.Y, Translation.Z });
            foreach (var s in Shapes)
            {
                foreach (var line in s.CommandString())
                {
                    yield return line;
                }
            }
            // The closing line carries no values.
            yield return CommandString(Aspect, "EndUnion", new double[0]);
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
            throw new NotSupportedException();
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
            throw new NotSupportedException();
        }

        public override Collider GetCollider()
        {
            throw new NotSupportedException();
        }
    }
}
