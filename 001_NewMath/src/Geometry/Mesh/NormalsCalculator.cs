using NewMath.Algebra;
using System;
using System.Collections.Generic;

namespace NewMath.Geometry.Mesh
{
  public class NormalsCalculator
  {
    /// <summary>
    /// Normals are summed into result, so result must already hold at least as many entries as
    /// there are vertices.
    /// </summary>
    public static void CalculateNormals(LaserScanMesh laserScanMesh, IList<Vector3D> result)
    {
      IList<Vector3D> rawVertices = laserScanMesh.GetRawVertices();
      IList<int> rawIndices = laserScanMesh.GetRawTriangleIndices();

      CalculateNormals(rawVertices, laserScanMesh.GetRawTriangleIndices(), 0, rawVertices.Count, 0, rawIndices.Count, 0, result);
    }

    public static void CalculateNormals(IList<Vector3D> vertices, IList<int> indices, IList<Vector3D> result) => CalculateNormals(vertices, indices, 0, vertices.Count, 0, indices.Count, 0, result);

    /// <summary>
    /// Calculate normales on a triangle mesh
    /// </summary>
    /// <param name="vertices">Array of vertices of the mesh</param>
    /// <param name="indices">Array of indices of the mesh</param>
    /// <param name="verticesStartIndex">The start index in the vertices array for normals calculation</param>
    /// <param name="verticesCount">The number of vertices starting at verticesStartIndex for normals calculation</param>
    /// <param name="indicesStartIndex">The start index in the indices array for normals calculation</param>
    /// <param name="normalsStartIndex">The start index in the result normals array for normals calculation</param>
    /// <param name="indicesCount">The number of indices starting at indicesStartIndex for normals calculation</param>
    /// <param name="result">Array of normals of the mesh</param>
    public static void CalculateNormals(IList<Vector3D> vertices, IList<int> indices, int verticesStartIndex, int verticesCount, int indicesStartIndex, int indicesCount, int normalsStartIndex, IList<Vector3D> result)
    {
      // Holds, per vertex, the last face normal written to it, used when the summed normal cancels
      // to near zero.
      List<Vector3D> faceNormals = new List<Vector3D>(); // only for fallback

      for (int i = 0; i < verticesCount; i++)
        faceNormals.Add(new Vector3D(0, 0, 0));

      int indicesEnd;
      int verticesEnd;
      indicesEnd = indicesStartIndex + indicesCount;
      for (int i = indicesStartIndex; i < indicesEnd; i += 3)
      {
        int index1 = indices[i];
        int index2 = indices[i + 1];
        int index3 = indices[i + 2];
        // The cross product is left unnormalised, so larger triangles weigh more in the sum.
        Vector3D faceNormal = (vertices[index2] - vertices[index1]) * (vertices[index3] - vertices[index1]);
        // Indices are shifted by verticesStartIndex and normalsStartIndex; each index must lie
        // inside the vertex range.
        result[index1 - verticesStartIndex + normalsStartIndex] += faceNormal;
        result[index2 - verticesStartIndex + normalsStartIndex] += faceNormal;
        result[index3 - verticesStartIndex + normalsStartIndex] += faceNormal;
        faceNormals[index1 - verticesStartIndex] = faceNormal;
        faceNormals[index2 - verticesStartIndex] = faceNormal;
        faceNormals[index3 - verticesStartIndex] = faceNormal;
      }
      verticesEnd = verticesStartIndex + verticesCount;
      for (int vertex = verticesStartIndex; vertex < verticesEnd; vertex++) //empty normals fallback to faceNormals
      {
        int normalIndex = vertex - verticesStartIndex + normalsStartIndex;
        Vector3D normal = result[normalIndex];
        // A near-zero sum, including a vertex used by no triangle, falls back to its face normal,
        // which for unused vertices stays zero.
        if (Math.Abs(normal.X) < 1e-5f && Math.Abs(normal.Y) < 1e-5f && Math.Abs(normal.Z) < 1e-5f)
          normal = faceNormals[vertex - verticesStartIndex];
        result[normalIndex] = normal.Normalized;
      }
    }

    /// <summary>
    /// Calculates the face normales of triangles
    /// </summary>
    /// <param name="vertices">The vertices of the triangles</param>
    /// <param name="indices">The indices of the triangles - arrangement [triangle0Vertix0, triangle0Vertix1, triangle0Vertix2, triangle1Vertix0, triangle1Vertix1, triangle1Vertix2 ...]</param>
    /// <param name="result">The face normales of the triangles</param>
    public static void CalculateFaceNormals(IList<Vector3D> vertices, IList<int> indices, out IList<Vector3D> result) => CalculateFaceNormals(vertices, indices, 0, indices.Count / 3, out result);

    /// <summary>
    /// Calculates the face normales of triangles
    /// </summary>
    /// <param name="vertices">The vertices of the triangles</param>
    /// <param name="indices">The indices of the triangles - arrangement [triangle0Vertix0, triangle0Vertix1, triangle0Vertix2, triangle1Vertix0, triangle1Vertix1, triangle1Vertix2 ...]</param>
    /// <param name="faceStartIndex">The index of the first triangle for normals calculations</param>
    /// <param name="faceEndIndex">The index of the one after the last triangle for normals calculations</param>
    /// <param name="result">The face normales of the triangles</param>
    public static void CalculateFaceNormals(IList<Vector3D> vertices, IList<int> indices, int faceStartIndex, int faceEndIndex, out IList<Vector3D> result)
    {
      result = new List<Vector3D>();

      // faceEndIndex is exclusive; results are not normalised.
      for (int triangle = faceStartIndex; triangle < faceEndIndex; ++triangle)
      {
        int index1 = indices[3 * triangle + 0];
        int index2 = indices[3 * triangle + 1];
        int index3 = indices[3 * triangle + 2];

        // via normal = (pos2 - pos1) x (pos3 - pos1)
        Vector3D normal = (vertices[index2] - vertices[index1]) * (vertices[index3] - vertices[index1]);

        result.Add(normal);
      }
    }

    /// <summary>
    /// normals is changed in place and also returned; it needs at least as many entries as points.
    /// </summary>
    public static IList<Vector3D> OrientNormals(List<Vector3D> points, IList<Vector3D> normals, Vector3D pointSetCenter, bool orientTowardsPointSetCenter = true)
    {
      for (int i = 0; i < points.Count; i++)
      {
        double angleTo = (points[i] - pointSetCenter).AngleTo(normals[i]);

        if (orientTowardsPointSetCenter)
        {
          // A normal within 90 degrees of the outward direction is flipped to face the centre.
          if (angleTo < System.Math.PI / 2.0)
          {
            normals[i] = new Vector3D(-normals[i].X, -normals[i].Y, -normals[i].Z);
          }
        }
        else
        {
          if (angleTo > System.Math.PI / 2.0)
          {
            normals[i] = new Vector3D(-normals[i].X, -normals[i].Y, -normals[i].Z);
          }
        }
      }

      return normals;
    }
  }
}
