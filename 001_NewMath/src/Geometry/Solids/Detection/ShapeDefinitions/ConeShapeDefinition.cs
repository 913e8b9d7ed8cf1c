/*
 * Models a straight cone or frustum along the local X axis. Diameter1 is the end at the local
 * origin and Diameter2 the end at x = Length, and Rotation/Translation place that local frame in
 * the world through Matrix4D. From this one state it derives end circles, five axial edge lines,
 * apex corner points, three linear resize handles, a mesh built by PlaceCone and a PlaceCone
 * command line. It can be built from explicit values or copied from a Body, whose Length1 becomes
 * Length.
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
	public class ConeShapeDefinition : ShapeDefinition
	{
		/// <summary>
		/// Diameter at the local-origin end. Below 0.001 this end counts as an apex: it gets no
		/// circle and is reported as a corner point instead.
		/// </summary>
		public readonly double Diameter1;
		/// <summary>
		/// Diameter at the x = Length end, with the same 0.001 apex threshold as Diameter1.
		/// </summary>
		public readonly double Diameter2;
		/// <summary>
		/// Distance along local X from the Diameter1 end to the Diameter2 end. It also feeds the
		/// length handle and the mesh.
		/// </summary>
		public readonly double Length;

		public override Vector3D Rotation { get; set; }
		public override Vector3D Translation { get; set; }

		public override Dimension Dimension => Dimension.ThreeD;
		public override ShapeType ShapeType => ShapeType.Cone;
		public override bool SupportsCircles => true;
		public override bool SupportsEdges => true;
		public override bool SupportsHandles => true;
		public override bool SupportsCornerPoints => true;
		public override bool SupportsMidPoints => false;
		public override bool SupportsMeshGeneration => true;
		public override bool SupportsBounds => true;
		public override bool SupportsCenter => false;

		/// <summary>
		/// Sets only aspect and geometry; Name, Path, Color and Visible are not assigned, unlike in
		/// the Body constructor.
		/// </summary>
		public ConeShapeDefinition(int aspect, double diameter1, double diameter2, double length,
			Vector3D rotation, Vector3D translation)
		{
			Aspect = aspect;
			Diameter1 = diameter1;
			Diameter2 = diameter2;
			Length = length;
			Rotation = rotation;
			Translation = translation;
		}
		
		/// <summary>
		/// Length comes from body.Length1. This constructor also copies body.Visible, which the
		/// other Body-based definitions in this folder do not.
		/// </summary>
		public ConeShapeDefinition(Solids.Body body)
		{
			Visible = body.Visible;
			Color =  body.Color;
			Name = body.Name;
			Path = body.Path;
			Aspect = body.Aspect;
			
			Diameter1 = body.Diameter1;
			Diameter2 = body.Diameter2;
			Length = body.Length1;
			
			Rotation = body.Rotation;
			Translation = body.Translation;
		}

		/// <summary>
		/// The collider is constructed with this definition itself, unlike the marker shapes, whose
		/// colliders take no arguments.
		/// </summary>
		public override Collider GetCollider()
		{
			return new ConeCollider(this);
		}

		/// <summary>
		/// The axis direction is local +X turned by a matrix built from Rotation alone. The
		/// Diameter1 circle sits at Translation facing -normal, and the Diameter2 circle at
		/// Translation + Length·normal facing +normal. For example, with no rotation, Length 10,
		/// Diameter1 4 and Diameter2 0, only one circle is yielded: centre at Translation, normal
		/// (-1,0,0), radius 2.
		/// </summary>
		public override IEnumerable<Circle3D> GetCircles()
		{
			var normal = new Vector3D(1, 0, 0);
			var matrix = new Matrix4D(this.Rotation, default(Vector3D));
			normal = matrix.Transform(normal);
			if (this.Diameter1 >= 0.001)
				yield return new Circle3D(this.Translation, -normal, this.Diameter1 / 2.0);

			if (this.Diameter2 >= 0.001)
				yield return new Circle3D(this.Translation + this.Length * normal, normal, this.Diameter2 / 2.0);
		}

		/// <summary>
		/// Maps local points to world space: the axis endpoints a and b, plus four rim points at ±Y
		/// and ±Z radius on each end. It yields the axis as a CenterLine polygon, then four side
		/// lines joining matching rim points, so the lines follow the cone surface even when the
		/// two diameters differ. With Diameter2 0, all four b points coincide with b and the side
		/// lines meet at the apex.
		/// </summary>
		public override IEnumerable<Polygon3D> GetEdges()
		{
			var trafo = new Matrix4D(this.Rotation, this.Translation);
			var a = trafo.Transform(new Vector3D(0, 0, 0));
			var a1 = trafo.Transform(new Vector3D(0, -this.Diameter1 / 2.0, 0));
			var a2 = trafo.Transform(new Vector3D(0, this.Diameter1 / 2.0, 0));
			var a3 = trafo.Transform(new Vector3D(0, 0, -this.Diameter1 / 2.0));
			var a4 = trafo.Transform(new Vector3D(0, 0, this.Diameter1 / 2.0));

			var b = trafo.Transform(new Vector3D(this.Length, 0, 0));
			var b1 = trafo.Transform(new Vector3D(this.Length, -this.Diameter2 / 2.0, 0));
			var b2 = trafo.Transform(new Vector3D(this.Length, this.Diameter2 / 2.0, 0));
			var b3 = trafo.Transform(new Vector3D(this.Length, 0, -this.Diameter2 / 2.0));
			var b4 = trafo.Transform(new Vector3D(this.Length, 0, this.Diameter2 / 2.0));

			yield return new Polygon3D(new[] { a, b }, DetectionEdgeType.CenterLine);
			yield return new Polygon3D(new[] {a1,b1});
			yield return new Polygon3D(new[] {a2,b2});
			yield return new Polygon3D(new[] {a3,b3});
			yield return new Polygon3D(new[] {a4,b4});
		}

		/// <summary>
		/// Returns an empty sequence instead of throwing, so enumerating handles on a cone simply
		/// yields no angular ones.
		/// </summary>
		public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
		{
			yield break;
		}

		/// <summary>
		/// Yields three handles in this order: Diameter1, Diameter2, Length. Each is given 0,
		/// positive infinity and the current value. Each diameter handle combines the cone's
		/// rotation with a 90° turn about z and sits on the -Y rim point of its end. The length
		/// handle uses the cone's own rotation and sits at Translation, which is the Diameter1 end.
		/// </summary>
		public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
		{
			var trafo = new Matrix4D(Rotation, Translation);
			var rot = new Matrix4D(Rotation, Vector3D.Zero);
			yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Diameter1, "",
				(rot * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), // Rotate 90° around z
				trafo.Transform(new Vector3D(0, -Diameter1 / 2, 0))
				);
			yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Diameter2, "",
				(rot * new Matrix4D(new Vector3D(0, 0, Helper.ToRad(90)), Vector3D.Zero)).Angles(), // Rotate 90° around z
				trafo.Transform(new Vector3D(Length, -Diameter2 / 2, 0))
				);
			yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length, "",
				Rotation,
				Translation);
		}

		/// <summary>
		/// Only degenerate ends count. Each end with diameter below 0.001 is yielded as a
		/// world-space point, so a frustum yields none, a cone one and a shape with both ends
		/// degenerate two.
		/// </summary>
		public override IEnumerable<Vector3D> GetCornerPoints()
		{
			var trafo = new Matrix4D(Rotation, Translation);
			if (Diameter1 < 0.001)
				yield return new Vector3D(trafo.Transform(new Vector3D(0, 0, 0)));
			if (Diameter2 < 0.001)
				yield return new Vector3D(trafo.Transform(new Vector3D(Length, 0, 0)));
		}

		public override IEnumerable<Vector3D> GetMidPoints()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// quality becomes the number of edges around the circumference, and caps are always shown.
		/// </summary>
		public override PseudoMesh GetMesh(int quality)
		{
			return PlaceCone(Diameter1, Diameter2, Length, this.Rotation.X, this.Rotation.Y, this.Rotation.Z, this.Translation.X, this.Translation.Y, this.Translation.Z, edges: quality, showCaps: true, color: this.Color);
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
		/// Delegates to the eccentric-cone routine with both angles 0, both steps 1, and yDev =
		/// zDev = (d1 - d2)/2. For d1 = 10 and d2 = 4 that gives 3 in each. Equal diameters give
		/// zero deviation, matching what CircleShapeDefinition passes directly.
		/// </summary>
		public static PseudoMesh PlaceCone(double d1, double d2, double l1, double rx, double ry, double rz, double tx,
			double ty, double tz, int edges, bool showCaps, Color32? color)
		{
			return EccentricCircularConeShapeDefinition.PlaceEccentricCircularCone(0, 0, d1, d2, 1,
				1, l1, (d1-d2)/2, (d1-d2)/2, rx, ry, rz, tx, ty, tz, edges, showCaps, color);
		}
		

		/// <summary>
		/// Rotation is held in radians and converted to degrees for the command, so π/2 about X is
		/// written as 90. The order is Diameter1, Diameter2, Length, the three angles, then the
		/// three translation components.
		/// </summary>
		public override IEnumerable<string> CommandString()
		{
			Func<double, double> rad2deg = Helper.ToDeg;
			yield return ShapeDefinition.CommandString(Aspect, "PlaceCone", Diameter1, Diameter2, Length, rad2deg(Rotation.X), rad2deg(Rotation.Y), rad2deg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
		}

		/// <summary>
		/// Four triangles per edge step; for example, quality 16 gives 64.
		/// </summary>
		public override int TriangleCount(int quality)
		{
			return quality*4;
		}

	}

}
