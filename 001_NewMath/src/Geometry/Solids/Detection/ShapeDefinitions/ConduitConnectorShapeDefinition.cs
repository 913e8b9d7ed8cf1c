/*
 * Describes a conduit connector drawn as a placeholder connector mesh. The constructor copies
 * identification, display data, GlobalScale and placement from the Body. GetMesh hands scale,
 * rotation, translation and colour to PipingConnectorShapeDefinition.PlaceDummyConnector. The
 * shape has no dimensions of its own, so GlobalScale alone decides the mesh size. Among its
 * Supports flags, only mesh generation is enabled.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
	public class ConduitConnectorShapeDefinition : ShapeDefinition
	{
		/// <summary>
		/// Read-only after construction and passed unchanged as the connector's scale. The
		/// CentreOfGravity and ControlPoint definitions, by contrast, divide their GlobalScale by
		/// ten.
		/// </summary>
		public readonly double GlobalScale;

		public override Vector3D Rotation { get; set; }
		public override Vector3D Translation { get; set; }

		/// <summary>
		/// Takes placement and display data only; no diameter or length is read from the body.
		/// </summary>
		public ConduitConnectorShapeDefinition(Solids.Body body)
		{
			Name = body.Name;
			Path = body.Path;
			GlobalScale = body.GlobalScale;
			Aspect = body.Aspect;
			Color = body.Color;
			Rotation = body.Rotation;
			Translation = body.Translation;
		}

		/// <summary>
		/// Returns a new collider on every call, built without a reference to this definition.
		/// </summary>
		public override Collider GetCollider()
		{
			return new ConduitConnectorCollider();
		}

		public override Dimension Dimension => Dimension.ThreeD;
		public override ShapeType ShapeType => ShapeType.ConduitConnector;
		public override bool SupportsCircles => false;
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

		/// <summary>
		/// quality does not reach the placement call, so the connector's level of detail does not
		/// change with it. Only scale, placement and colour vary between instances.
		/// </summary>
		public override PseudoMesh GetMesh(int quality)
		{
			return PipingConnectorShapeDefinition.PlaceDummyConnector(
				scale: GlobalScale,
				rx: this.Rotation.X,
				ry: this.Rotation.Y,
				rz: this.Rotation.Z,
				tx: this.Translation.X,
				ty: this.Translation.Y,
				tz: this.Translation.Z,
				color: this.Color);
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
	}
}
