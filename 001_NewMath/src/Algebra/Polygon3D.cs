/*
 * Holds a polygon's vertex list with a detection edge type, which defaults to
 * DetectionEdgeType.Default.
 */
using System.Collections.Generic;

namespace NewMath.Algebra {

	public readonly struct Polygon3D {
		public readonly IList<Vector3D> Vertices;

		public readonly DetectionEdgeType Type;

		public Polygon3D(IList<Vector3D> vertices) : this(vertices, DetectionEdgeType.Default) { }

		/// <summary>
		/// The cast binds to the IList overload instead of this one.
		/// </summary>
		public Polygon3D(params Vector3D[] vertices) : this((IList<Vector3D>)vertices) { }
		
		public Polygon3D(IList<Vector3D> vertices, DetectionEdgeType type) {
			Vertices = vertices;
			Type = type; 
		}
	}

}
