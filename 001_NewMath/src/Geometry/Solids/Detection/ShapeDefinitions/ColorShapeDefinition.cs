/*
 * Carries a diffuse colour for one aspect and turns it into a SetDiffuseColor command. It has no
 * geometry: every Supports flag it overrides is false, TriangleCount is 0, and the geometric
 * queries throw. The constructor stores the aspect and colour, and CommandString is the only
 * method that reads them back.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
	public class ColorShapeDefinition : ShapeDefinition
	{
		public override Vector3D Rotation { get; set; }
		public override Vector3D Translation { get; set; }

		public override Dimension Dimension => Dimension.ThreeD;
		public override ShapeType ShapeType => ShapeType.Color;
		public override bool SupportsCircles => false;
		public override bool SupportsEdges => false;
		public override bool SupportsHandles => false;
		public override bool SupportsCornerPoints => false;
		public override bool SupportsMidPoints => false;
		public override bool SupportsMeshGeneration => false;
		public override bool SupportsBounds => false;
		public override bool SupportsCenter => false;

		/// <summary>
		/// Stores the Unity Color into the base Color member. CommandString later recovers it
		/// through Color.Value and an explicit cast back to Color.
		/// </summary>
		public ColorShapeDefinition(int aspect, Color color)
		{
			Aspect = aspect;
			Color = color;
		}
		
		public override Collider GetCollider()
		{
			return new ColorCollider();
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

		/// <summary>
		/// When no colour is set, the sequence is empty rather than an error. Otherwise it yields
		/// one line, built by the shared ShapeDefinition.CommandString helper, with the aspect,
		/// "SetDiffuseColor" and the r, g, b, a components in that order.
		/// </summary>
		public override IEnumerable<string> CommandString()
		{
			if (Color == null)
			{
				yield break;
			}

			var color = (Color) Color.Value;
			yield return CommandString(Aspect, "SetDiffuseColor",
				color.r, color.g, color.b, color.a);
		}
		
		/// <summary>
		/// No triangles, because the shape contributes only a colour command and no mesh.
		/// </summary>
		public override int TriangleCount(int quality)
		{
			return 0;
		}

	}
}
