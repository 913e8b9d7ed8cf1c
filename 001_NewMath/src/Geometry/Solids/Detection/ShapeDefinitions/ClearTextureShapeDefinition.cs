/*
 * Stands for a ClearTexture command bound to an aspect rather than for any geometry. Its only
 * state is Aspect, set by the constructor, and its only output is the single line from
 * CommandString. Every Supports flag it overrides is false and TriangleCount is 0, so it adds
 * nothing to meshes or detection geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
	public class ClearTextureShapeDefinition : ShapeDefinition
	{
		public override Vector3D Rotation { get; set; }
		public override Vector3D Translation { get; set; }

		public override Dimension Dimension => Dimension.ThreeD;
		public override ShapeType ShapeType => ShapeType.ClearTexture;
		public override bool SupportsCircles => false;
		public override bool SupportsEdges => false;
		public override bool SupportsHandles => false;
		public override bool SupportsCornerPoints => false;
		public override bool SupportsMidPoints => false;
		public override bool SupportsMeshGeneration => false;
		public override bool SupportsBounds => false;
		public override bool SupportsCenter => false;


		/// <summary>
		/// Only Aspect is set here; Rotation, Translation, Color and Name are left unset.
		/// CommandString reads nothing but the aspect.
		/// </summary>
		public ClearTextureShapeDefinition(int aspect)
		{
			Aspect = aspect;
		}
		
		public override Collider GetCollider()
		{
			throw new NotImplementedException();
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
		/// Appends the aspect number and then the literal " ClearTexture". For example, aspect 3
		/// yields the one line "3 ClearTexture". The line is built directly with a StringBuilder
		/// rather than through the shared ShapeDefinition.CommandString helper.
		/// </summary>
		public override IEnumerable<string> CommandString()
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.Append(Aspect);
			stringBuilder.Append(" ClearTexture");
			yield return stringBuilder.ToString();
		}
		
		/// <summary>
		/// Zero triangles, in line with SupportsMeshGeneration being false; the shape never
		/// produces a mesh.
		/// </summary>
		public override int TriangleCount(int quality)
		{
			return 0;
		}

	}
}
