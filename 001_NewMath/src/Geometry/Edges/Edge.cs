/*
 * Undirected edge between two vertex indices: A and B hold the pair sorted, so Edge(3, 1) equals
 * Edge(1, 3) and hashes alike, while OriginalA and OriginalB keep the given order.
 */
using System;

namespace NewMath.Geometry.Edges;

public readonly struct Edge : IEquatable<Edge>
{
	public readonly int A;

	public readonly int B;

	public readonly int OriginalA;

	public readonly int OriginalB;

	public Edge(int a, int b)
	{
		if (a <= b)
		{
			A = a;
			B = b;
		}
		else
		{
			A = b;
			B = a;
		}
		OriginalA = a;
		OriginalB = b;
	}

	/// <summary>
	/// An edge that joins a vertex to itself is not valid.
	/// </summary>
	public bool IsValid => A != B;

	public override bool Equals(object obj)
	{
		if (obj is Edge edge)
		{
			return Equals(edge);
		}
		return false;
	}

	public bool Equals(Edge other)
	{
		if (A == other.A)
		{
			return B == other.B;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return (A * 397) ^ B;
	}
}
