/*
 * Groups other shape definitions into a 2D union that is placed by a Z rotation and a 2D
 * translation. Its output is CommandString, which wraps the commands of every child, in order,
 * between a PlaceUnion2D opening command and an EndUnion2D closing one. All of its Supports flags
 * are false.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD
{
    public class Union2DShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// The sequence is kept as passed and is enumerated anew each time CommandString runs, so a
        /// lazy query is re-run and sees the current contents of its source.
        /// </summary>
        public IEnumerable<ShapeDefinition> Shapes { get; }

        public override Dimension Dimension => Dimension.TwoD;
        public override ShapeType ShapeType => ShapeType.Union2D;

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

        public Union2DShapeDefinition(int aspect, IEnumerable<ShapeDefinition> shapes, double rotation,
            Vector2D translation)
        {
            Aspect = aspect;
            Shapes = shapes;
            // Rotation holds only the Z angle, in whatever units the caller passes; CommandString
            // converts it to degrees.
            Rotation = new Vector3D(0, 0, rotation);
            Translation = (Vector3D)translation;
        }

        /// <summary>
        /// This is an iterator, so nothing is produced until it is enumerated. Nested unions expand
        /// recursively, because each child's own CommandString output is spliced in place.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            // Header values are 0, 0, the Z rotation in degrees (π/2 gives 90), then the three
            // translation components.
            yield return CommandString(Aspect, "PlaceUnion2D",
                0, 0, Rotation.Z * 180 / Math.PI, Translation.X, Translation.Y, Translation.Z);
            foreach (var shape in Shapes)
            foreach (var c in shape.CommandString())
                yield return c;
            // EndUnion2D follows the last child, so all child commands sit between the opening and
            // closing pair.
            yield return CommandString(Aspect, "EndUnion2D");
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
            throw new NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public override Colliders.Collider GetCollider()
        {
            throw new System.NotImplementedException();
        }
    }
}
