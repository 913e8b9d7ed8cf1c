/*
 * Represents a flat circle built from a Body's Diameter1 and placement, and exposes it in three
 * forms. GetCircles yields it as one Circle3D of radius Diameter/2. GetMidPoints and GetCenter
 * both report Translation as its centre. GetMesh draws it as a zero-length capped cone whose two
 * ends have the same diameter. Rotation and Translation are the state every form reads, so
 * changing them moves all three together.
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
	public class CircleShapeDefinition : ShapeDefinition
	{
		/// <summary>
		/// Copied from body.Diameter1. GetCircles halves it into a radius, while GetMesh passes it
		/// whole as both end diameters of the cone.
		/// </summary>
		public readonly double Diameter;

		public override Vector3D Rotation { get; set; }
		public override Vector3D Translation { get; set; }

		/// <summary>
		/// Of the body's size fields, only Diameter1 is read. Any second diameter or length on the
		/// body plays no part in this shape.
		/// </summary>
		public CircleShapeDefinition(Solids.Body body)
		{
			Name = body.Name;
			Path = body.Path;
			Aspect = body.Aspect;
			Color = body.Color;
			Diameter = body.Diameter1;
			Rotation = body.Rotation;
			Translation = body.Translation;
		}

		public override Collider GetCollider()
		{
			return new CircleCollider();
		}

		public override Dimension Dimension => Dimension.ThreeD;
		public override ShapeType ShapeType => ShapeType.Circle;
		public override bool SupportsCircles => true;
		public override bool SupportsEdges => false;
		public override bool SupportsHandles => false;
		public override bool SupportsCornerPoints => false;
		public override bool SupportsMidPoints => true;
		public override bool SupportsMeshGeneration => true;
		public override bool SupportsCollider => false;
		public override bool SupportsBounds => false;
		public override bool SupportsCenter => true;

		public override IEnumerable<string> CommandString()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Yields exactly one circle; a Diameter of 10 gives radius 5. The arguments here are
		/// radius, rotation, translation, whereas ConeShapeDefinition builds its circles from
		/// centre, normal and radius.
		/// </summary>
		public override IEnumerable<Circle3D> GetCircles()
		{
			yield return new Circle3D(Diameter / 2.0, Rotation, Translation);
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

		/// <summary>
		/// The single midpoint is the circle's centre, the same value GetCenter returns.
		/// </summary>
		public override IEnumerable<Vector3D> GetMidPoints()
		{
			yield return Translation;
		}

		/// <summary>
		/// l: 0 collapses the cone to a disc, da = db keeps it untapered, and zero yDev/zDev keeps
		/// both ends concentric. showCaps: true is what makes the disc faces appear, because a
		/// zero-length side wall has no area. quality becomes the number of edges around the rim.
		/// </summary>
		public override PseudoMesh GetMesh(int quality)
		{
			return EccentricCircularConeShapeDefinition.PlaceEccentricCircularCone(
				angleA: 0, angleB: 0,
				da: Diameter,
				db: Diameter,
				stepA: 1,
				stepB: 1,
				l: 0,
				yDev: 0, zDev: 0,
				rx: Rotation.X, ry: Rotation.Y, rz: Rotation.Z,
				tx: Translation.X, ty: Translation.Y, tz: Translation.Z,
				edges: quality,
				showCaps: true,
				color: Color);
		}

		public override IEnumerable<Vector2D> GetPath(int quality)
		{
			throw new NotImplementedException();
		}

		public override Vector3D GetCenter()
		{
			return Translation;
		}

		public override int TriangleCount(int quality)
		{
			throw new NotImplementedException();
		}

	}
}
