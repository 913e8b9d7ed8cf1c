/*
 * Exercises mesh simplification: PseudoMeshSimplifier on grids from MeshTests.Grid,
 * SimplifyNormalDeviation on a LaserScanMesh built from grid data, and the Edge and Vertex helpers
 * beneath them. Each test builds its input, runs one call and then checks counts, carried
 * attributes and index consistency, and for the simplifier that the source mesh is left untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Mesh.Simplification;
using NewMath.Geometry.Triangles;
using UnityEngine;
using Xunit;

namespace NewMath.Tests
{
    public class SimplificationTests
    {
        [Fact]
        public void PseudoMeshSimplifier_HalvesAGridAndLeavesTheSourceIntact()
        {
            PseudoMesh grid = MeshTests.Grid(9);
            // Triangles and vertices are copied before simplifying, so the last two asserts can
            // show that the source grid did not change.
            List<int> triangles = grid.Triangles.ToList();
            List<Vector3D> vertices = grid.GetVertices().ToList();
            grid.Origin = new Vector3D(1, 2, 3);

            PseudoMesh simplified = new PseudoMeshSimplifier(grid).Simplify(1e-3);

            // The index count must keep at least one triangle (3 indices) and fall to half the
            // source's count or fewer.
            Assert.InRange(simplified.Triangles.Count, 3, triangles.Count / 2);
            Assert.All(simplified.GetVertices(), v => Assert.Equal(0, v.Z, 9));
            // The origin was set on the source after the copies were taken, and it must reach the
            // result.
            Assert.Equal(new Vector3D(1, 2, 3), simplified.Origin);
            Assert.Equal(triangles, grid.Triangles);
            Assert.Equal(vertices, grid.GetVertices());
        }

        [Fact]
        public void PseudoMeshSimplifier_CarriesUvsAndColoursPerVertex()
        {
            PseudoMesh grid = MeshTests.Grid(6);
            foreach (Vector3D v in grid.GetVertices())
                grid.AddUv(new Vector2D(v.X / 10, v.Y / 10));
            grid.SetColors(new Color32(10, 20, 30, 255));

            PseudoMesh simplified = new PseudoMeshSimplifier(grid).Simplify(1e-3, fixBoundaryUvs: true);

            int count = simplified.GetVertices().Count;
            Assert.True(count < grid.GetVertices().Count);
            // UVs and colours must shrink with the vertices, one of each per kept vertex. The
            // green value of 20 shows that colours are carried over, not reset.
            Assert.Equal(count, simplified.GetUvs().Count);
            Assert.Equal(count, simplified.GetColors().Count);
            Assert.All(simplified.GetColors(), c => Assert.Equal(20, c.g));
        }

        [Theory]
        [InlineData(1e-3, 0)]
        [InlineData(1e-9, 55)]
        public void PseudoMeshSimplifier_RefusesBadSettings(double quality, int iterations)
        {
            var simplifier = new PseudoMeshSimplifier(MeshTests.Grid(3));

            // xUnit's Assert.Throws matches the exact type, so each bad setting must raise
            // System.Exception itself and not a subclass.
            Assert.Throws<Exception>(() => simplifier.Simplify(quality, false, iterations));
        }

        [Fact]
        public void SimplifyNormalDeviation_RemovesFlatInnerVertices()
        {
            PseudoMesh grid = MeshTests.Grid(8);
            var normals = grid.GetNormals().ToList();
            // One tilted normal in a corner gives a mean gradient the flat inner vertices stay
            // well below.
            normals[0] = new Vector3D(1, 0, 1).Normalized;
            // An unused vertex has no neighbours and so a gradient of 0.
            var vertices = grid.GetVertices().Append(new Vector3D(20, 20, 0)).ToList();
            normals.Add(new Vector3D(0, 0, 1));
            var mesh = new LaserScanMesh(vertices, grid.Triangles, normals);
            // This count is taken after the unused vertex is added: 64 + 1 = 65, so the range
            // checked below is 52 to 64.
            int before = mesh.Vertices.Count;

            SimplifyNormalDeviation.Simplify(ref mesh, 80);

            Assert.InRange(mesh.Vertices.Count, (int)(before * 0.8), before - 1);
            for (int i = 0; i < mesh.Triangles.Count; i++)
            {
                // Triangle and vertex Index fields must be renumbered to their list positions
                // after removal. Every corner index must stay inside the shortened vertex list.
                Assert.Equal(i, mesh.Triangles[i].Index);
                Assert.True(mesh.Triangles[i].IsValid);
                Assert.InRange(new[] { mesh.Triangles[i].A, mesh.Triangles[i].B, mesh.Triangles[i].C }.Max(), 0, mesh.Vertices.Count - 1);
            }
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                Assert.Equal(i, mesh.Vertices[i].Index);
                Assert.All(mesh.Vertices[i].NeighborTriangleIndices, t => Assert.True(mesh.Triangles[t].Contains(i)));
            }
            // The grid border is kept whole.
            Assert.Equal(28, mesh.Vertices.Count(v => v.Position.X == 0 || v.Position.Y == 0 || v.Position.X == 7 || v.Position.Y == 7));
        }

        [Fact]
        public void SimplifyNormalDeviation_SimplifiesAGridWithEqualNormals()
        {
            PseudoMesh grid = MeshTests.Grid(8);
            var mesh = new LaserScanMesh(grid.GetVertices(), grid.Triangles, grid.GetNormals());

            SimplifyNormalDeviation.Simplify(ref mesh, 80);

            // Every gradient is 0, so each lies at half the mean and inner vertices go until 80%
            // (51 of 64) are left.
            Assert.Equal(51, mesh.Vertices.Count);
        }

        [Fact]
        public void Edge_IsFoundInEitherOrderAndComparesWithNull()
        {
            var edges = new List<Edge> { new Edge(3, 1) };
            var map = new Dictionary<Edge, int> { { edges[0], 0 } };

            // The edge stored as (3, 1) is found from (1, 3), and the stored instance is returned,
            // not a new one.
            Assert.Same(edges[0], Edge.GetOrCreateEdge(edges, map, 1, 3, out bool isNew, out int index));
            Assert.False(isNew);
            Assert.False(edges[0] == null);
            Assert.True(edges[0] != null);
            Assert.False(edges[0].Equals((Edge)null));
        }

        [Fact]
        public void Vertex_FlatNeighbourhoodCostsNothingDespiteANullFace()
        {
            var v = new[] { new Vertex(new Vector3D(0, 0, 0)), new Vertex(new Vector3D(2, 0, 0)), new Vertex(new Vector3D(0, 2, 0)), new Vertex(new Vector3D(2, 2, 0)) };
            // Both triangles are built only for their effect on the vertices; nothing keeps the
            // results. All four vertices lie at Z = 0.
            new Triangle3D(v[0], v[1], v[2]);
            new Triangle3D(v[1], v[3], v[2]);
            // A null entry among the faces of v[1] must be passed over by the cost computation
            // without breaking it.
            v[1].Faces.Add(null);

            v[1].ComputeEdgeCost();

            Assert.Equal(0, v[1].Distance);
        }
    }
}
