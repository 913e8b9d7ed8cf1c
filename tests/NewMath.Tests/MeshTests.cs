/*
 * Tests for mesh handling: OBJ and PLY saving and loading, normal and UV calculation, an octree, a
 * cell-counting volume calculator, Bézier sampling, camera matrices, edge classification and
 * splitting of point files. Each test instance creates its own temporary directory in the
 * constructor, and xUnit calls Dispose after the test, which deletes it with everything inside.
 * Grid builds the small flat mesh both round-trip tests use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.BezierSplines;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Projections;
using NewMath.OpenGl;
using UnityEngine;
using Xunit;

namespace NewMath.Tests
{
    public class MeshTests : IDisposable
    {
        /// <summary>
        /// A new guid per instance gives each test its own folder, as xUnit creates a fresh
        /// instance for every test.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "meshtests-" + Guid.NewGuid().ToString("N"));

        public MeshTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// n x n vertices on the unit-spaced XY grid, normals +Z, two counter-clockwise triangles
        /// per cell.
        /// </summary>
        internal static PseudoMesh Grid(int n)
        {
            var mesh = new PseudoMesh();
            for (int y = 0; y < n; y++)
                for (int x = 0; x < n; x++)
                    mesh.VerticesAdd(new Vector3D(x, y, 0), new Vector3D(0, 0, 1), Matrix4D.Identity);
            for (int y = 0; y < n - 1; y++)
                for (int x = 0; x < n - 1; x++)
                {
                    // i is a cell's lower-left corner, i + 1 its right neighbour, i + n the one
                    // above and i + n + 1 the diagonal; for n = 3 the 4 cells give 8 triangles.
                    int i = y * n + x;
                    mesh.TrianglesAdd(i, i + 1, i + n + 1);
                    mesh.TrianglesAdd(i, i + n + 1, i + n);
                }
            return mesh;
        }

        [Fact]
        public void ObjSaveThenLoad_KeepsPositionsAndFaces()
        {
            PseudoMesh mesh = Grid(3);
            string file = Path.Combine(_dir, "grid.obj");

            ObjFileSaver.SaveToObj(mesh, file);
            // The loader stores the given origin on the mesh; faces are compared by the positions
            // of their corners, so any vertex numbering passes if every face keeps its corners in
            // order.
            PseudoMesh loaded = ObjFileLoader.LoadFromObj(file, new Vector3D(1, 2, 3));

            Assert.Equal(mesh.GetVertices().Count, loaded.GetVertices().Count);
            Assert.Equal(mesh.Triangles.Select(i => mesh.GetVertices()[i]), loaded.Triangles.Select(i => loaded.GetVertices()[i]));
            Assert.Equal(new Vector3D(1, 2, 3), loaded.Origin);
        }

        [Fact]
        public void ObjSave_MergesCoincidentVerticesAndDropsCollapsedFaces()
        {
            var vertices = new List<Vector3D> { new(0, 0, 0), new(1, 0, 0), new(0, 1, 0), new(0.0000001, 0, 0) };
            string file = Path.Combine(_dir, "merge.obj");

            // Vertex 3 lies 1e-7 from vertex 0 and merges with it, leaving 3 v lines; face (3, 1,
            // 2) becomes a second "f 1 2 3" in OBJ's 1-based indices, and face (0, 3, 1) collapses
            // to two equal corners and is dropped.
            ObjFileSaver.SaveToObj(vertices, new List<int> { 0, 1, 2, 3, 1, 2, 0, 3, 1 }, file);
            string[] lines = File.ReadAllLines(file);

            Assert.Equal(3, lines.Count(l => l.StartsWith("v ")));
            Assert.Equal(new[] { "f 1 2 3", "f 1 2 3" }, lines.Where(l => l.StartsWith("f ")));
        }

        [Fact]
        public void ObjSave_SeamDuplicatesKeepTheirOwnUv()
        {
            // Vertex 3 sits on vertex 0 with another uv, as UvCalculator makes at a seam.
            var vertices = new List<Vector3D> { new(0, 0, 0), new(1, 0, 0), new(0, 1, 0), new(0, 0, 0) };
            var uvs = new List<Vector2D> { new(0.9, 0), new(0.95, 0), new(0.9, 1), new(0.1, 0) };
            var triangles = new List<int> { 0, 1, 2, 3, 2, 1 };
            string file = Path.Combine(_dir, "seam.obj");

            // Saving with uvs also writes a .mtl file beside the .obj, and every face corner is
            // written as position/uv index.
            ObjFileSaver.SaveToObj(vertices, uvs, triangles, file);
            string[] lines = File.ReadAllLines(file);
            List<string> vt = lines.Where(l => l.StartsWith("vt ")).ToList();
            string[] corners = lines.Where(l => l.StartsWith("f ")).SelectMany(l => l.Split(' ').Skip(1)).ToArray();

            Assert.True(File.Exists(Path.Combine(_dir, "seam.mtl")));
            for (int i = 0; i < triangles.Count; i++)
            {
                int uvIndex = int.Parse(corners[i].Split('/')[1]) - 1;
                Vector2D uv = uvs[triangles[i]];
                // Each corner's 1-based uv index must point at its own uv, so vertex 3 keeps 0.1
                // although its position equals vertex 0's with 0.9.
                Assert.Equal(FormattableString.Invariant($"vt {uv.X} {uv.Y}"), vt[uvIndex]);
            }
        }

        [Fact]
        public void PlyString_WritesColumnsForNormalsUvsAndColours()
        {
            var mesh = new PseudoMesh();
            // This matrix moves the vertex by 1 along X, as the 2.5 in the written row shows.
            mesh.VerticesAdd(new Vector3D(1.5, 2, 3), new Vector3D(0, 0, 1), new Vector2D(0.25, 1), new Matrix4D(0, 0, 0, 1, 0, 0));
            mesh.VerticesAdd(new Vector3D(0, 0, 0), new Vector3D(0, 0, 1), new Vector2D(0, 0), Matrix4D.Identity);
            mesh.VerticesAdd(new Vector3D(0, 1, 0), new Vector3D(0, 0, 1), new Vector2D(0, 1), Matrix4D.Identity);
            mesh.TrianglesAdd(0, 1, 2);
            mesh.SetColors(new Color32(255, 0, 0, 255));

            List<string> lines = PlyFileSaver.PlyString(mesh).ToList();

            Assert.Equal("element vertex 3", lines[2]);
            Assert.Contains("property float v", lines);
            Assert.Contains("property uchar alpha", lines);
            Assert.Contains("element face 1", lines);
            int end = lines.IndexOf("end_header");
            // A vertex row holds position, normal, uv and red, green, blue, alpha; the face row
            // follows the three vertex rows, at end + 4.
            Assert.Equal("2.5 2 3 0 0 1 0.25 1 255 0 0 255", lines[end + 1]);
            Assert.Equal("3 0 1 2", lines[end + 4]);
        }

        [Fact]
        public void PlySaveThenLoad_GivesTheMeshBack()
        {
            PseudoMesh mesh = Grid(3);
            string file = Path.Combine(_dir, "grid.ply");

            PlyFileSaver.SaveToPly(mesh, file);
            PseudoMesh loaded = PlyFileLoader.LoadFromPly(file, new Vector3D(1, 2, 3));

            // The file holds exactly the lines of PlyString, and loading gives back vertices,
            // normals and triangle indices unchanged.
            Assert.Equal(PlyFileSaver.PlyString(mesh), File.ReadAllLines(file));
            Assert.Equal(mesh.GetVertices(), loaded.GetVertices());
            Assert.Equal(mesh.GetNormals(), loaded.GetNormals());
            Assert.Equal(mesh.Triangles, loaded.Triangles);
            Assert.Equal(new Vector3D(1, 2, 3), loaded.Origin);
        }

        [Fact]
        public void PolygonFileFormatSaveAs_WritesInvariantPly()
        {
            var a = new GlVertex { Position = new Vector3D(0.5, 1.23456, 0), Normal = new Vector3D(0, 0, 1), Index = 0 };
            var b = new GlVertex { Position = new Vector3D(1, 0, 0), Normal = new Vector3D(0, 0, 1), Index = 1 };
            var c = new GlVertex { Position = new Vector3D(0, 1, 0), Normal = new Vector3D(0, 0, 1), Index = 2 };
            var mesh = new GlMesh();
            mesh.Vertices.AddRange(new[] { a, b, c });
            mesh.Triangles.Add(new GlTriangle { A = a, B = b, C = c });
            string file = Path.Combine(_dir, "gl.ply");
            CultureInfo culture = CultureInfo.CurrentCulture;

            try
            {
                // German culture uses a decimal comma; the file must still use points, and the
                // finally restores the culture even if SaveAs throws.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                new PolygonFileFormat(mesh).SaveAs(file);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            string[] lines = File.ReadAllLines(file);

            Assert.Equal(new[] { "ply", "format ascii 1.0", "element vertex 3" }, lines.Take(3));
            Assert.Contains("element face 1", lines);
            int end = Array.IndexOf(lines, "end_header");
            // 1.23456 is written with four decimals as 1.2346, and three 255s follow the normal
            // although no colour was set on the vertices.
            Assert.Equal("0.5 1.2346 0 0 0 1 255 255 255", lines[end + 1]);
            Assert.Equal("3 0 1 2", lines[end + 4]);
            // Nothing follows the single face line.
            Assert.Equal(end + 5, lines.Length);
        }

        [Fact]
        public void NormalsCalculator_CubeNormalsPointOutwards()
        {
            var vertices = new List<Vector3D>();
            for (int i = 0; i < 8; i++)
                vertices.Add(new Vector3D(i & 1, (i >> 1) & 1, (i >> 2) & 1));
            // Two counter-clockwise (seen from outside) triangles per face.
            var triangles = new List<int>
            {
                0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6, 0, 1, 5, 0, 5, 4,
                2, 6, 7, 2, 7, 3, 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5
            };
            // One normal slot per vertex, nine in all; vertex 8 belongs to no triangle and its
            // normal must stay zero.
            var normals = Enumerable.Repeat(Vector3D.Zero, 9).ToList();
            vertices.Add(new Vector3D(5, 5, 5)); // used by no triangle

            NormalsCalculator.CalculateNormals(vertices, triangles, normals);

            var center = new Vector3D(0.5, 0.5, 0.5);
            for (int i = 0; i < 8; i++)
            {
                Assert.Equal(1, normals[i].Magnitude, 9);
                // Each corner normal must be unit length and within 45° of the direction from the
                // cube centre to that corner.
                Assert.True(normals[i].AngleTo(vertices[i] - center) < Math.PI / 4);
            }
            Assert.Equal(Vector3D.Zero, normals[8]);
        }

        [Fact]
        public void NormalsCalculator_FaceNormalFollowsTheWindingAsCalculateNormalsDoes()
        {
            var vertices = new List<Vector3D> { new(0, 0, 0), new(1, 0, 0), new(0, 1, 0) };

            NormalsCalculator.CalculateFaceNormals(vertices, new List<int> { 0, 1, 2 }, out IList<Vector3D> faces);

            // Counter-clockwise seen from +Z.
            Assert.Equal(new Vector3D(0, 0, 1), Assert.Single(faces));
        }

        [Fact]
        public void UvCalculator_GivesTheWrappedCornerItsOwnVertex()
        {
            var mesh = new PseudoMesh();
            mesh.VerticesAdd(new Vector3D(0, 0, 0), new Vector3D(0, 0, 1), new Vector2D(0.1, 0), Matrix4D.Identity);
            mesh.VerticesAdd(new Vector3D(1, 0, 0), new Vector3D(0, 0, 1), new Vector2D(0.9, 0), Matrix4D.Identity);
            mesh.VerticesAdd(new Vector3D(1, 1, 0), new Vector3D(0, 0, 1), new Vector2D(0.95, 0.5), Matrix4D.Identity);
            mesh.VerticesAdd(new Vector3D(0, 1, 0), new Vector3D(0, 0, 1), new Vector2D(0.2, 0.5), Matrix4D.Identity);
            mesh.TrianglesAdd(0, 1, 2);
            mesh.TrianglesAdd(0, 2, 3);
            // Red values 0 to 3 tag the vertices, so the colours added for new vertices show which
            // vertex they copied: 4 copies 0 and 5 copies 2.
            for (byte i = 0; i < 4; i++)
                mesh.AddColor(new Color32(i, 2, 3, 4));

            UvCalculator.FixUVCoordsAtTheBoundaries(mesh);

            // Triangle 0 (u 0.1, 0.9, 0.95) raises corner 0 to 1.1 on a new vertex 4; triangle 1
            // (u 0.1, 0.95, 0.2: two low corners) lowers corner 2 to -0.05 on a new vertex 5.
            Assert.Equal(new[] { 4, 1, 2, 0, 5, 3 }, mesh.Triangles);
            Assert.Equal(1.1, mesh.GetUvs()[4].X, 9);
            Assert.Equal(-0.05, mesh.GetUvs()[5].X, 9);
            Assert.Equal(mesh.GetVertices()[0], mesh.GetVertices()[4]);
            Assert.Equal(mesh.GetVertices()[2], mesh.GetVertices()[5]);
            Assert.Equal(new byte[] { 0, 1, 2, 3, 0, 2 }, mesh.GetColors().Select(c => c.r));
            Assert.Equal(6, mesh.GetNormals().Count);
        }

        [Fact]
        public void Octree_FindsOnlyOverlappingItems()
        {
            // The tree covers [0, 10]³; a spans 0.5..1.5, b 7.5..8.5 and c 0.5..9.5, so the query
            // box 8..9 overlaps only b and c, and adding items has split the root.
            var octree = new Octree<string>(new BoundsD(new Vector3D(5, 5, 5), new Vector3D(10, 10, 10)));
            octree.AddItem(new OctreeBoundingBox<string>("a", new BoundsD(new Vector3D(1, 1, 1), new Vector3D(1, 1, 1))));
            octree.AddItem(new OctreeBoundingBox<string>("b", new BoundsD(new Vector3D(8, 8, 8), new Vector3D(1, 1, 1))));
            octree.AddItem(new OctreeBoundingBox<string>("c", new BoundsD(new Vector3D(5, 5, 5), new Vector3D(9, 9, 9))));

            var found = octree.FindOverlappingItemsByBounds(new BoundsD(new Vector3D(8.5, 8.5, 8.5), new Vector3D(1, 1, 1)));

            Assert.Equal(new[] { "b", "c" }, found.Select(i => i.Item).OrderBy(s => s));
            Assert.True(octree.HasChildren());
        }

        [Fact]
        public void Octree_OptimizeDropsEmptyNodesAndThenRefusesChanges()
        {
            var items = new List<OctreeBoundingBox<int>>
            {
                new(1, new BoundsD(new Vector3D(0.5, 0.5, 0.5), new Vector3D(1, 1, 1))),
                new(2, new BoundsD(new Vector3D(7.5, 0.5, 0.5), new Vector3D(1, 1, 1)))
            };
            // Items span [0, 1]³ and [7, 8] × [0, 1] × [0, 1]; Optimize must cut the node count,
            // keep both items, shrink the bounds to (0, 0, 0)..(8, 1, 1) and make later AddItem
            // and FillUpToLimit calls throw.
            var octree = new Octree<int>(items);
            int before = octree.GetAllNodes().Count();

            octree.Optimize();

            Assert.True(octree.GetAllNodes().Count() < before);
            Assert.Equal(2, octree.GetAllNodes().Sum(n => n.Items.Count));
            Assert.Equal(new Vector3D(0, 0, 0), octree.Bounds.Min);
            Assert.Equal(new Vector3D(8, 1, 1), octree.Bounds.Max);
            Assert.Throws<InvalidOperationException>(() => octree.AddItem(items[0]));
            Assert.Throws<InvalidOperationException>(() => octree.FillUpToLimit(5, c => c.Count));
        }

        [Fact]
        public void VolumeCalculator_CountsDistinctUnitCells()
        {
            var calculator = new VolumeCalculator();
            var cube = new VolumeCalculator();
            // Eight steps from -1.75 to 1.75; rounded down they give -2, -2, -1, -1, 0, 0, 1, 1,
            // four distinct cells per axis.
            var steps = Enumerable.Range(0, 8).Select(i => -1.75f + 0.5f * i).ToList();

            calculator.AddNewVolume(new List<Vector3D> { new(1.9, -1.9, 0.2), new(1.1, -1.2, 0.9), new(-0.5, 0.5, 0.5), new(0.5, 0.5, 0.5) });
            cube.AddNewVolume(new IntVector3DWrapper(from x in steps from y in steps from z in steps select new Vector3(x, y, z)));

            // Cells are rounded down: (1, -2, 0) twice, (-1, 0, 0), (0, 0, 0); the cube [-2, 2]³
            // sampled every 0.5 fills 4 x 4 x 4 cells.
            Assert.Equal(3, calculator.TotalVolume);
            Assert.Equal(64, cube.TotalVolume);
        }

        [Fact]
        public void BezierSpline_SamplesFromFirstToLastPointInsideTheHull()
        {
            var points = new List<Vector2D> { new(0, 0), new(1, 2), new(2, 0) };

            // Degree 2 on three points gives y = 4t(1 − t), which peaks at 1 at t = 0.5, so
            // samples stay within 0..2 and some exceed 0.5; degree 1 returns the input list
            // itself.
            List<Vector2D> samples = new BezierSpline(2, points, true).Points;

            Assert.True(samples.Count > 20);
            Assert.Equal(0, samples[0].X, 5);
            Assert.Equal(0, samples[0].Y, 5);
            Assert.Equal(2, samples[^1].X, 5);
            Assert.Equal(0, samples[^1].Y, 5);
            Assert.All(samples, p => Assert.InRange(p.Y, 0, 2));
            Assert.Contains(samples, p => p.Y > 0.5);
            Assert.Same(points, new BezierSpline(1, points, true).Points);
        }

        [Fact]
        public void CameraInfo_TurnsByInterThenSlopeAndGivesTheUnityAngles()
        {
            var camera = new CameraInfo(ViewDirection.FromTop);

            // inter (90° about Z) turns +Y to -X, then the slope (90° about Y) turns -X to +Z.
            Vector3D v = camera.Matrix.Transform(new Vector3D(0, 1, 0));

            Assert.Equal(0, v.X, 9);
            Assert.Equal(0, v.Y, 9);
            Assert.Equal(1, v.Z, 9);
            Assert.Equal(new Vector3D(90, 0, 0), camera.UnityEuler);
            // A value outside the enum gives zero Euler angles instead of throwing.
            Assert.Equal(Vector3D.Zero, new CameraInfo((ViewDirection)99).UnityEuler);

            // From below, inter turns +Y to -X and the slope (-90°) turns -X to -Z: south is at
            // the top of the image, as Unity's (270, 0, 0) shows it.
            Vector3D north = new CameraInfo(ViewDirection.FromBottom).Matrix.Transform(new Vector3D(0, 1, 0));
            Assert.Equal(-1, north.Z, 9);
        }

        [Fact]
        public void EdgeList_ClassifiesEachEdgeOnce()
        {
            var list = new EdgeList();
            var up = new Vector3D(0, 0, 1);
            // AddEdges registers a triangle's three edges with that triangle's normal; EdgeLine
            // classifies the edge between two vertex indices by the triangles that share it.
            list.AddEdges(up, 0, 1, 2);
            list.AddEdges(up, 2, 1, 3);
            list.AddEdges(new Vector3D(-1, 0, 0.2), 10, 11, 12);
            list.AddEdges(up, 11, 10, 13);
            list.AddEdges(new Vector3D(1, 0, 0), 4, 5, 6);
            list.AddEdges(new Vector3D(-1, 0, 0), 5, 4, 7);

            Assert.Equal(0, list.EdgeLine(1, 2));   // flat
            Assert.Equal(1, list.EdgeLine(0, 1));   // border
            Assert.Equal(0, list.EdgeLine(1, 0));   // already reported
            Assert.Equal(-1, list.EdgeLine(10, 11)); // crease, first normal X < 0
            Assert.Equal(2, list.EdgeLine(5, 4));   // silhouette
            Assert.Throws<KeyNotFoundException>(() => list.EdgeLine(0, 9));
        }

        [Fact]
        public void NavVisSplitPts_WritesOneFilePerBlock()
        {
            string file = Path.Combine(_dir, "scan.pts");
            // Each block is a count line followed by that many point rows; the row before the
            // first count goes into no file.
            File.WriteAllLines(file, new[] { "1 2 3 4 5 6 7", "2", "1 2 3 4 5 6 7", "1 2 3 4 5 6 8", "1", "3 3 3 3 3 3 3" });

            NavVisRemesher.SplitPts(file);

            // Block files are named by appending 1, 2 and so on to the source path, each keeping
            // its count line; two blocks give no third file.
            Assert.Equal(new[] { "2", "1 2 3 4 5 6 7", "1 2 3 4 5 6 8" }, File.ReadAllLines(file + "1"));
            Assert.Equal(new[] { "1", "3 3 3 3 3 3 3" }, File.ReadAllLines(file + "2"));
            Assert.False(File.Exists(file + "3"));
        }
    }
}
