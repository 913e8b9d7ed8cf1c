/*
 * Describes a control point shown as a small coarse sphere. The constructor copies name, path,
 * GlobalScale, aspect, colour and placement from a Body, and GetMesh feeds that state to
 * SphereShapeDefinition.PlaceSphere. Mesh generation is the only capability its Supports flags
 * enable.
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
	public class ControlPointShapeDefinition : ShapeDefinition
	{
		/// <summary>
		/// Set once from body.GlobalScale. It is the only size input the marker has, and GetMesh
		/// derives the sphere diameter from it.
		/// </summary>
		public readonly double GlobalScale;

		public override Vector3D Rotation { get; set; }
		public override Vector3D Translation { get; set; }

		/// <summary>
		/// No diameter or length is read from the body, because the marker's size depends on
		/// GlobalScale alone.
		/// </summary>
		public ControlPointShapeDefinition(Solids.Body body)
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
		/// Builds a new collider each call, passing it nothing from this definition.
		/// </summary>
		public override Collider GetCollider()
		{
			return new ControlPointCollider();
		}
		public override Dimension Dimension => Dimension.ThreeD;
		public override ShapeType ShapeType => ShapeType.ControlPoint;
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
		/// d1 is GlobalScale divided by ten; for example, a GlobalScale of 20 gives a sphere with
		/// d1 = 2. The edge count stays at 4 regardless of the requested quality, and the body's
		/// rotation and translation position the sphere.
		/// </summary>
		public override PseudoMesh GetMesh(int quality)
		{
			return SphereShapeDefinition.PlaceSphere(
				d1: this.GlobalScale / 10.0,
				rx: this.Rotation.X,
				ry: this.Rotation.Y,
				rz: this.Rotation.Z,
				tx: this.Translation.X,
				ty: this.Translation.Y,
				tz: this.Translation.Z,
				edges: 4,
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
