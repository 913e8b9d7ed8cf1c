/*
 * Runs mesh simplification on a PseudoMesh and returns the result as a new PseudoMesh. The
 * constructor copies the source mesh's vertices, UVs, colours and triangle list into a
 * Simplification instance and keeps the origin. Simplify reduces that data, replays it into a
 * fresh mesh, restores the origin and, if asked, splits vertices at UV seams.
 */
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh.Simplification;

namespace NewMath.Geometry.Mesh
{
    public class PseudoMeshSimplifier
    {
        private readonly Simplification.Simplification _simplification;
        private readonly Vector3D _meshOrigin;

        public PseudoMeshSimplifier(PseudoMesh pseudoMesh)
        {
            // Simplification rewrites the triangle list it is given, so it gets a copy and the
            // source mesh stays intact.
            _simplification = new Simplification.Simplification(
                pseudoMesh.GetVertices(),
                pseudoMesh.GetUvs(),
                pseudoMesh.GetColors(), 
                new List<int>(pseudoMesh.Triangles));

            _meshOrigin = pseudoMesh.Origin;
        }

        //boundaries generate artifacts if not preserved.
        public PseudoMesh Simplify(double targetQuality, bool fixBoundaryUvs = false, int iterationCount = Simplification.Simplification.DefaultIterationCount)
        {
            _simplification.Simplify(targetQuality, iterationCount);

            var newMesh = new PseudoMesh();

            // ToMesh passes each vertex, UV, colour and triangle to these callbacks, and each
            // vertex is added with a zero vector and an identity matrix.
            _simplification.ToMesh(v => newMesh.VerticesAdd(v, Vector3D.Zero, Matrix4D.Identity), u => newMesh.AddUv(u), c => newMesh.AddColor(c), (a, b, c) => newMesh.TrianglesAdd(a, b, c));

            newMesh.Origin = _meshOrigin;

            if (newMesh.HasUvs && fixBoundaryUvs)
            {
                UvCalculator.FixUVCoordsAtTheBoundaries(newMesh);
            }

            return newMesh;
        }
    }
}
