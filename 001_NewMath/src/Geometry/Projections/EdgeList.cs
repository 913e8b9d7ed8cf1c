/*
 * Records the face normals of every triangle that uses each undirected edge, with triangles given
 * as three vertex indices, then classifies each edge once. AddEdges must run first, and EdgeLine
 * marks an edge Done so any later call for it returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vector = NewMath.Algebra.Vector3D;

namespace NewMath.Geometry.Projections
{
    public class EdgeListEdge
    {
        public List<Vector> Normals;
        public bool Done;

        public EdgeListEdge()
        {
            this.Normals = new List<Vector>();
        }
    }
    public class EdgeList
    {
        private readonly Dictionary<string, EdgeListEdge> _edges;

        public void AddEdges(Vector normal, int a, int b, int c)
        {
            // The smaller index goes first, so (7, 3) and (3, 7) share the key "3 7".
            var edgeAb= Math.Min(a, b).ToString() + " " + Math.Max(a, b);
            var edgeBc= Math.Min(b, c).ToString() + " " + Math.Max(b, c);
            var edgeCa= Math.Min(c, a).ToString() + " " + Math.Max(c, a);

            if (!this._edges.Keys.Contains(edgeAb))
            {
                this._edges[edgeAb] = new EdgeListEdge();
            }
            if (!this._edges.Keys.Contains(edgeBc))
            {
                this._edges[edgeBc] = new EdgeListEdge();
            }
            if (!this._edges.Keys.Contains(edgeCa))
            {
                this._edges[edgeCa] = new EdgeListEdge();
            }

            // Adding the same triangle twice stores its normal twice. An edge used only by that
            // triangle then has two equal normals, and EdgeLine returns 0 for it, not 1.
            this._edges[edgeAb].Normals.Add(normal);
            this._edges[edgeBc].Normals.Add(normal);
            this._edges[edgeCa].Normals.Add(normal);
        }

        public int EdgeLine(int a, int b)
        {
            var ab = Math.Min(a, b).ToString() + " " + Math.Max(a, b);
            // An edge never passed to AddEdges makes the dictionary indexer throw
            // KeyNotFoundException.
            if (this._edges[ab].Done) return 0;
            if (this._edges[ab].Normals.Count == 0) return 0;
            if (this._edges[ab].Normals.Count == 1)
            {
                this._edges[ab].Done = true;
                return 1;
            }
            var normal1 = this._edges[ab].Normals[0];
            var normal2 = this._edges[ab].Normals[1];
            // With (1,0,0) and (-1,0,0) the X product is -1, giving 2. A zero X gives product 0
            // and falls through to the angle test.
            if (this._edges[ab].Normals.Count == 2 && normal1.X * normal2.X < 0)
            {
                this._edges[ab].Done = true;
                return 2;
            }
            if (this._edges[ab].Normals.Count > 2)
            {
                this._edges[ab].Done = true;
                return 2;
            }
            // Only pairs reach this point. Normals more than π/4 apart give -1 when the first
            // normal's X is negative, else 1; (1,0,0) and (0,1,0) give 1.
            if ((normal1.AngleTo(normal2) > (Math.PI / 4)))
            {
                if (normal1.X < 0)
                {
                    this._edges[ab].Done = true;
                    return -1;
                }
                this._edges[ab].Done = true;
                return 1;
            }
            this._edges[ab].Done = true;
            return 0;
        }

        public EdgeList()
        {
            this._edges = new Dictionary<string, EdgeListEdge>();
        }
    }
}
