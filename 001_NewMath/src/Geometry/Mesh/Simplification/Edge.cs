using System;
using System.Collections.Generic;

namespace NewMath.Geometry.Mesh.Simplification
{
    /// <summary>
    /// Undirected edge between two vertex indices, kept ordered so that Start &lt;= End. Equality
    /// and hashing rely on this order, so (3, 1) and (1, 3) are the same key.
    /// </summary>
    public class Edge : IEquatable<Edge>
    {
        /// <summary> Gets or sets the start vertex index. </summary>
        public int Start { get; set; }

        /// <summary> Gets the end vertex index. </summary>
        public int End;

        /// <summary> Gets a value indicating whether this instance is deleted. </summary>
        public bool IsDeleted { get; private set; }

        /// <summary> Gets or sets whether the edge is locked. </summary>
        public bool IsLocked;

        /// <summary> Initializes a new instance of the <see cref="Edge"/> class. </summary>
        /// <param name="v0">The v0.</param>
        /// <param name="v1">The v1.</param>
        public Edge(int v0, int v1)
        {
            Start = v0 < v1 ? v0 : v1;
            End = v0 < v1 ? v1 : v0;
            IsDeleted = false;
            // New edges start locked.
            IsLocked = true;
        }

        /// <summary> Set this object as deleted. </summary>
        public void SetDeleted()
        {
            IsDeleted = true;
        }

        /// <summary>
        /// Check if there is already exists a edge containing this two vertex indices. If not, a new edge is returned.
        /// </summary>
        /// <param name="edges">The edges.</param>
        /// <param name="edgeToIndexMap">Dictionary containing the edge and there index in edges.</param>
        /// <param name="a">Vertex index of a.</param>
        /// <param name="b">Vertex index of b.</param>
        /// <param name="isNew">Out value representing if the edge was created by this method.</param>
        /// <param name="index">Out value for the edge index. If the edge already exist then the edges index is stored in this variable, else 0.</param>
        public static Edge GetOrCreateEdge(List<Edge> edges, Dictionary<Edge, int> edgeToIndexMap, int a, int b, out bool isNew, out int index)
        {
            // The temporary edge normalizes (a, b) so that the lookup matches in either order.
            // When the edge is new it is not added to edges or the map; the caller must do that.
            var newEdge = new Edge(a, b);

            if (edgeToIndexMap.TryGetValue(newEdge, out index))
            {
                isNew = false;
                // Returns the stored instance rather than the probe so that changes reach the
                // shared edge.
                return edges[index];
            }
            else
            {
                isNew = true;
                return newEdge;
            }
        }

        /// <summary> Replaces a vertex of the edge, if present. </summary>
        /// <param name="oldIndex">The vertex index to replace.</param>
        /// <param name="newIndex">The new vertex index.</param>
        public void TryReplaceAny(int oldIndex, int newIndex)
        {
            // Both checks run, so a degenerate edge (v, v) has both ends replaced.
            if (Start == oldIndex)
                ReplaceEdgeStart(newIndex);

            if (End == oldIndex)
                ReplaceEdgeEnd(newIndex);
        }

        /// <summary> Replaces the edge start and sets it accordingly to start &lt; end. </summary>
        /// <param name="newIndex">The new index.</param>
        public void ReplaceEdgeStart(int newIndex)
        {
            // Keeps Start <= End: replacing Start of (2, 5) with 7 gives (5, 7).
            if (newIndex > End)
            {
                Start = End;
                End = newIndex;
            }
            else
            {
                Start = newIndex;
            }
        }

        /// <summary> Replaces the edge end and sets it accordingly to start &lt; end. </summary>
        /// <param name="newIndex">The new index.</param>
        public void ReplaceEdgeEnd(int newIndex)
        {
            // Replacing End of (2, 5) with 1 gives (1, 2).
            if (newIndex < Start)
            {
                End = Start;
                Start = newIndex;
            }
            else
            {
                End = newIndex;
            }
        }

        /// <summary> Check for presence of a vertex index. </summary>
        /// <param name="v">The vertex index to check for.</param>
        /// <returns>bool if the vertex index if an endpoint of this edge.</returns>
        public bool Contains(int v)
        {
            return Start == v || End == v;
        }

        #region ToString

        public override string ToString()
        {
            return $"Edge({Start},{End})";
        }

        #endregion

        #region Equality compararion

        /// <summary> Check the equality. </summary>
        /// <param name="other">The other object.</param>
        /// <returns>bool for equality of both edges.</returns>
        public bool Equals(Edge other)
            => !(other is null) && Start == other.Start && End == other.End;

        /// <summary> Check the equality. </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>bool for equality of both edges.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            return obj is Edge other && Equals(other);
        }

        /// <summary> The hashcode representing edge indices. </summary>
        /// <returns>int the hashcode.</returns>
        public override int GetHashCode()
        {
            // Hash mixes both ordered indices. Changing Start or End while the edge is a
            // dictionary key makes the key unfindable, so replace endpoints only on edges that are
            // not used for lookup.
            return Start * 397 ^ End;
        }

        /// <summary>Checks whether both edge are equal.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>bool for equality of both edges.</returns>
        public static bool operator ==(Edge left, Edge right)
            => left is null ? right is null : left.Equals(right);

        /// <summary>Checks whether both edge are not equal.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>bool for equality of both edges.</returns>
        public static bool operator !=(Edge left, Edge right)
            => !(left == right);

        #endregion
    }
}
