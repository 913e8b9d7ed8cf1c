/*
 * Represents a mesh vertex for edge-collapse simplification, linked to its neighbouring vertices
 * and to the triangles that use it. ComputeEdgeCost scores each neighbour and keeps the cheapest
 * as CollapseCandidate, with its cost in Distance. Dispose removes the vertex from its neighbours'
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Triangles;

namespace NewMath.Geometry.Mesh
{
    public class Vertex : IDisposable
    {
        public Vector3D Position = new Vector3D(0, 0, 0);
        public int Id;

        public List<Vertex> Neighbors = new List<Vertex>();
        public List<Triangle3D> Faces = new List<Triangle3D>();
        /// <summary>
        /// -0.01 marks a vertex with no neighbours and therefore no collapse cost.
        /// </summary>
        public double Distance = -0.01f;
        public Vertex CollapseCandidate;

        public Vertex(Vector3D position, int id)
        {
            Position = position;
            Id = id;
        }

        public Vertex(Vector3D position)
        {
            Position = position;
        }

        public Vertex()
        {
        }

        public void RemoveIfNonNeighbor(Vertex vertex)
        {
            // A neighbour is kept while any non-null face still contains it.
            if (!Neighbors.Contains(vertex) || Faces.Where(f => f != null).Any(f => f.HasVertex(vertex)))
            {
                return;
            }

            Neighbors.Remove(vertex);
        }

        public void ComputeEdgeCost()
        {
            CollapseCandidate = null;

            if (Neighbors.Count == 0)
            {
                Distance = -0.01f;
                return;
            }
            // Starting value; a neighbour whose cost is 1,000,000 or more is never chosen, and
            // CollapseCandidate then stays null.
            Distance = 1000000;
            foreach (var c in Neighbors)
            {
                double distance = ComputeEdgeCollapseCost(c);
                if (distance < Distance)
                {
                    CollapseCandidate = c;
                    Distance = distance;
                }
            }
        }

        private double ComputeEdgeCollapseCost(Vertex vertex1)
        {
            // if we collapse edge uv by moving u to v then how 
            // much different will the model change, i.e. how much "error".

            var edgeLength = (vertex1.Position - Position).Magnitude;
            double curvature = 0;

            // find the "sides" triangles that are on the edge uv
            var sideFaces = new List<Triangle3D>();
            foreach (var f in Faces)
            {
                if (f != null && f.HasVertex(vertex1))
                {
                    sideFaces.Add(f);
                }
            }

            // use the triangle facing most away from the sides
            // to determine our curvature term
            foreach (var face in Faces.Where(f => f != null))
            {
                // For each face, keeps the smallest term against the faces shared with vertex1.
                // With unit normals, a face parallel to a side face gives (1 - 1) / 2 = 0 and an
                // opposite-facing one gives (1 + 1) / 2 = 1. With no shared faces the term stays
                // 1.
                double minCurvature = 1;
                foreach (var sideFace in sideFaces)
                {
                    if (face != null)
                    {
                        minCurvature = Math.Min(minCurvature,
                            (1 - Vector3D.Dot(face.Normal, sideFace.Normal)) / 2.0);
                    }
                }

                // Curvature is the largest such term, so a vertex with no non-null faces has cost
                // 0.
                curvature = Math.Max(curvature, minCurvature);
            }

            // the more coplanar the lower the curvature term   

            return edgeLength * curvature;
        }

        #region Dispose 
        bool _disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Also removes this vertex from each neighbour's list, so neither keeps a link
                    // to the other.
                    while (Neighbors.Count > 0)
                    {
                        Neighbors[0].Neighbors.Remove(this);
                        Neighbors.Remove(Neighbors[0]);
                    }
                }
            }
            // Set even when disposing is false.
            _disposedValue = true;
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
