/*
 * Links three shared mesh Vertex objects into a face and keeps their adjacency in step. The
 * three-vertex constructor adds the face to each vertex's Faces and links every pair of corners in
 * Neighbors without duplicates. ReplaceVertex moves a corner to another vertex and rebuilds those
 * links, and Dispose unregisters the face. Normal is recomputed after construction and after each
 * replacement; the parameterless constructor leaves the corners null and sets no links.
 */
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using System;
using System.Collections.Generic;

namespace NewMath.Geometry.Triangles
{
    public class Triangle3D : IDisposable
	{
		private bool _disposedValue;

		public Vertex[] Vertex = new Vertex[3];

		public Vector3D Normal = new Vector3D(0.0, 0.0, 0.0);

		public Triangle3D(Vertex vertex0, Vertex vertex1, Vertex vertex2)
		{
			Vertex[0] = vertex0;
			Vertex[1] = vertex1;
			Vertex[2] = vertex2;
			ComputeNormal();
			for (int i = 0; i <= 2; i++)
			{
				Vertex[i].Faces.Add(this);
				for (int j = 0; j <= 2; j++)
				{
					if (i != j && !Vertex[i].Neighbors.Contains(Vertex[j]))
					{
						Vertex[i].Neighbors.Add(Vertex[j]);
					}
				}
			}
		}

		public Triangle3D()
		{
		}

		public void ComputeNormal()
		{
			Vector3D v0 = Vertex[0].Position;
			Vector3D v1 = Vertex[1].Position;
			Vector3D v2 = Vertex[2].Position;
            Vector3D left = v1 - v0;
            Vector3D right = v2 - v1;
            // Normal is left * right for the edges v1 - v0 and v2 - v1. Only a nonzero result is
            // normalized, so a degenerate triangle keeps a zero Normal rather than calling
            // Normalize on a zero vector.
            Normal = left * right;
			if (!Normal.Magnitude.Equals(0.0))
			{
				Normal.Normalize();
			}
		}

		public void ReplaceVertex(Vertex oldVertex, Vertex newVertex)
		{
			if (oldVertex == Vertex[0])
			{
				Vertex[0] = newVertex;
			}
			else if (oldVertex == Vertex[1])
			{
				Vertex[1] = newVertex;
			}
			else
			{
				Vertex[2] = newVertex;
			}
			oldVertex.Faces.Remove(this);
			newVertex.Faces.Add(this);
			// After the swap, oldVertex and each current corner call RemoveIfNonNeighbor on each
			// other; then the current corners are linked pairwise again, as in the constructor.
			int i = 0;
			do
			{
				oldVertex.RemoveIfNonNeighbor(Vertex[i]);
				Vertex[i].RemoveIfNonNeighbor(oldVertex);
				i++;
			}
			while (i <= 2);
			for (i = 0; i <= 2; i++)
			{
				for (int j = 0; j <= 2; j++)
				{
					if (i != j && !Vertex[i].Neighbors.Contains(Vertex[j]))
					{
						Vertex[i].Neighbors.Add(Vertex[j]);
					}
				}
			}
			ComputeNormal();
		}

		public bool HasVertex(Vertex vertex)
		{
			return vertex == Vertex[0] || vertex == Vertex[1] || vertex == Vertex[2];
		}

		public bool Collinear()
		{
			Vector3D edge01 = new Vector3D(Vertex[0].Position.X - Vertex[1].Position.X, Vertex[0].Position.Y - Vertex[1].Position.Y, Vertex[0].Position.Z - Vertex[1].Position.Z);
			Vector3D edge02 = new Vector3D(Vertex[0].Position.X - Vertex[2].Position.X, Vertex[0].Position.Y - Vertex[2].Position.Y, Vertex[0].Position.Z - Vertex[2].Position.Z);
			Vector3D edge12 = new Vector3D(Vertex[1].Position.X - Vertex[2].Position.X, Vertex[1].Position.Y - Vertex[2].Position.Y, Vertex[1].Position.Z - Vertex[2].Position.Z);
			List<double> list = new List<double>
			{
				edge01.Magnitude,
				edge02.Magnitude,
				edge12.Magnitude
			};
			// Sorting puts the longest edge last, and the points count as collinear when it equals
			// the sum of the other two. Edges of 1, 2 and 3 give 0 (collinear), while 3, 4 and 5
			// give -2 (not collinear).
			list.Sort();
			// Rounding to 2 places sets the tolerance: a gap of 0.004 rounds to 0 and counts as
			// collinear, while 0.006 rounds to 0.01 and does not.
			return Math.Abs(Math.Round(list[2] - list[1] - list[0], 2)) < 0.0001;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				// Null corners, as left by the parameterless constructor, are skipped; a second
				// Dispose does nothing because _disposedValue is already set.
				if (disposing)
				{
					int i = 0;
					do
					{
						if (Vertex[i] != null)
						{
							Vertex[i].Faces.Remove(this);
						}
						i++;
					}
					while (i <= 2);
					i = 0;
					do
					{
						// next wraps 2 to 0, so the edges 0-1, 1-2 and 2-0 are each visited once,
						// in both directions.
						int next = (i + 1) % 3;
						if (Vertex[i] != null && Vertex[next] != null)
						{
							Vertex[i].RemoveIfNonNeighbor(Vertex[next]);
							Vertex[next].RemoveIfNonNeighbor(Vertex[i]);
						}
						i++;
					}
					while (i <= 2);
				}
			}
			_disposedValue = true;
		}

		public void Dispose()
		{
			Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}
