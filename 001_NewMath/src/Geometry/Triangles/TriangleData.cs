/*
 * Stores a triangle as three vertex indices A, B and C plus an Index and answers questions about
 * them; GetEdgeAngle looks up positions in a LaserScanMesh's Vertices by those indices.
 */
using NewMath.Geometry.Mesh;

namespace NewMath.Geometry.Triangles
{
    public class TriangleData
	{
		public int A;

		public int B;

		public int C;

		public int Index;

		public TriangleData(TriangleData other)
		{
			A = other.A;
			B = other.B;
			C = other.C;
			Index = other.Index;
		}

		/// <summary>
		/// This constructor leaves Index at 0.
		/// </summary>
		public TriangleData(int index0, int index1, int index2)
		{
			A = index0;
			B = index1;
			C = index2;
		}

		public TriangleData(int index0, int index1, int index2, int index)
		{
			A = index0;
			B = index1;
			C = index2;
			Index = index;
		}

		public TriangleData()
		{
		}

		private bool HaveTwoVerticesSameIndex()
		{
			return A == B || B == C || A == C;
		}

		/// <summary>
		/// IsValid is false when any two corner indices match, for example (4, 7, 4).
		/// </summary>
		public bool IsValid => !HaveTwoVerticesSameIndex();

		public bool Contains(int i)
		{
			return A == i || B == i || C == i;
		}

		public double GetEdgeAngle(int vertex, LaserScanMesh mesh)
		{
			NewMath.Algebra.Vector3D position = mesh.Vertices[vertex].Position;
			// The corner checks run A, then B, then C, so the first match decides when an index
			// repeats; a vertex that is not a corner returns 0.0.
			if (vertex == A)
			{
				NewMath.Algebra.Vector3D positionB = mesh.Vertices[B].Position;
				NewMath.Algebra.Vector3D positionC = mesh.Vertices[C].Position;
				// The result is the angle at the given corner between the edges to the other two
				// corners, as AngleTo computes it.
				return (positionB - position).AngleTo(positionC - position);
			}
			if (vertex == B)
			{
				NewMath.Algebra.Vector3D positionA = mesh.Vertices[A].Position;
				NewMath.Algebra.Vector3D positionC = mesh.Vertices[C].Position;
				return (positionA - position).AngleTo(positionC - position);
			}
            if (vertex == C)
            {
                NewMath.Algebra.Vector3D positionA = mesh.Vertices[A].Position;
                NewMath.Algebra.Vector3D positionB = mesh.Vertices[B].Position;
                return (positionA - position).AngleTo(positionB - position);
            }
            return 0.0;
        }
	}
}
