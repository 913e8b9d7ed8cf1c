/*
 * Writes a mesh as an OBJ file. When uvs are given, it also writes a companion material file that
 * names a JPEG texture with the same base name. Vertices are rounded and merged on position and
 * uv, face indices are remapped to the merged list, and faces that collapse after merging are
 * dropped. The PseudoMesh and LaserScanMesh overloads only fetch vertices, uvs and triangles and
 * pass them to the four-list overload.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace NewMath.Geometry.Mesh
{
  public static class ObjFileSaver
  {
    public static void SaveToObj(PseudoMesh pseudoMesh, string fileName, int roundBy = 6)
    {
      IList<Vector3D> vertices = pseudoMesh.GetVertices(invertX: false);
      IList<Vector2D> uvs = pseudoMesh.GetUvs();

      SaveToObj(vertices, uvs, pseudoMesh.Triangles, fileName, roundBy);
    }

    /// <summary>
    /// A LaserScanMesh is saved without uvs, so no material file is written.
    /// </summary>
    public static void SaveToObj(LaserScanMesh laserMesh, string fileName, int roundBy = 6)
    {
      IList<Vector3D> vertices = laserMesh.GetRawVertices();
      IList<int> triangles = laserMesh.GetRawTriangleIndices();
      SaveToObj(vertices, triangles, fileName, roundBy);
    }

    public static void SaveToObj(IList<Vector3D> vertices, IList<int> triangles, string fileName, int roundBy = 6) => SaveToObj(vertices, new List<Vector2D>(), triangles, fileName, roundBy);

    public static void SaveToObj(IList<Vector3D> vertices, IList<Vector2D> uvs, IList<int> triangles, string fileName, int roundBy = 6)
    {
      // Uvs are looked up by the same index as vertices, so a non-empty list needs an entry for
      // every vertex a triangle uses.
      bool hasTextureInformation = uvs.Count > 0;

      string mtlFileName = "";
      if (hasTextureInformation)
      {
        mtlFileName = Path.GetFileNameWithoutExtension(fileName) + ".mtl";

        // The material file goes beside the OBJ file; a path without a directory part writes it
        // relative to the current directory.
        using (StreamWriter streamWriter = new StreamWriter(Path.Combine(Path.GetDirectoryName(fileName) ?? String.Empty, mtlFileName)))
        {
          streamWriter.Write("newmtl material0\n");
          streamWriter.Write("Ka 1.000000 1.000000 1.000000\n");
          streamWriter.Write("Kd 1.000000 1.000000 1.000000\n");
          streamWriter.Write("Ks 0.000000 0.000000 0.000000\n");
          streamWriter.Write("d 1.000000\n");
          streamWriter.Write("illum 1\n");
          streamWriter.Write("Ns 0.000000\n");
          // The texture is expected under the OBJ base name, e.g. "room.obj" refers to "room.jpg".
          streamWriter.Write("map_Kd " + Path.GetFileNameWithoutExtension(fileName) + ".jpg\n");
        }
      }

      using (StreamWriter streamWriter = new StreamWriter(fileName))
      {
        if (hasTextureInformation)
          streamWriter.Write("mtllib " + mtlFileName + "\n");

        // Maps each input vertex index to its merged output index; an index used by several
        // triangles is overwritten with the same value each time.
        Dictionary<int, int> compacter = new Dictionary<int, int>();
        // Keyed on position and uv, so seam duplicates that share a position keep their own uv.
        Dictionary<(Vector3D, Vector2D), int> exportVertices = new Dictionary<(Vector3D, Vector2D), int>();
        int faces = triangles.Count / 3;

        for (int i = 0; i < faces; i++)
        {
          int v0Index = triangles[i * 3];
          int v1Index = triangles[i * 3 + 1];
          int v2Index = triangles[i * 3 + 2];

          // Rounding lets nearly equal positions merge: with roundBy 6, 1.0000004 and 0.9999996
          // both become 1.0 and share one output vertex.
          Vector3D vertex0Rounded = new Vector3D(Math.Round(vertices[v0Index].X, roundBy), Math.Round(vertices[v0Index].Y, roundBy), Math.Round(vertices[v0Index].Z, roundBy));
          Vector3D vertex1Rounded = new Vector3D(Math.Round(vertices[v1Index].X, roundBy), Math.Round(vertices[v1Index].Y, roundBy), Math.Round(vertices[v1Index].Z, roundBy));
          Vector3D vertex2Rounded = new Vector3D(Math.Round(vertices[v2Index].X, roundBy), Math.Round(vertices[v2Index].Y, roundBy), Math.Round(vertices[v2Index].Z, roundBy));

          // Without uvs every key uses Vector2D.Zero, so vertices merge on rounded position alone.
          compacter[v0Index] = TryToGetValue(exportVertices, (vertex0Rounded, hasTextureInformation ? uvs[v0Index] : Vector2D.Zero));
          compacter[v1Index] = TryToGetValue(exportVertices, (vertex1Rounded, hasTextureInformation ? uvs[v1Index] : Vector2D.Zero));
          compacter[v2Index] = TryToGetValue(exportVertices, (vertex2Rounded, hasTextureInformation ? uvs[v2Index] : Vector2D.Zero));
        }

        // Only vertices referenced by some triangle are written, one v line each, using invariant
        // culture so decimals always use a point.
        foreach ((Vector3D vertex, Vector2D _) in exportVertices.Keys)
        {
          streamWriter.Write("v ");
          streamWriter.Write(vertex.X.ToString(CultureInfo.InvariantCulture));
          streamWriter.Write(" ");
          streamWriter.Write(vertex.Y.ToString(CultureInfo.InvariantCulture));
          streamWriter.Write(" ");
          streamWriter.Write(vertex.Z.ToString(CultureInfo.InvariantCulture));
          streamWriter.Write("\n");
        }

        // The uvs go in the same merged order, one per written vertex.
        foreach ((Vector3D _, Vector2D uv) in hasTextureInformation ? exportVertices.Keys : Enumerable.Empty<(Vector3D, Vector2D)>())
        {
          streamWriter.Write("vt ");
          streamWriter.Write(uv.X.ToString(CultureInfo.InvariantCulture));
          streamWriter.Write(" ");
          streamWriter.Write(uv.Y.ToString(CultureInfo.InvariantCulture));
          streamWriter.Write("\n");
        }

        if (hasTextureInformation)
          streamWriter.Write("usemtl material0\n");

        for (int i = 0; i < faces; i++)
        {
          // OBJ counts vertices from 1, hence the + 1.
          int v0 = compacter[triangles[i * 3 + 0]] + 1;
          int v1 = compacter[triangles[i * 3 + 1]] + 1;
          int v2 = compacter[triangles[i * 3 + 2]] + 1;

          // Triangles whose corners merged into fewer than three distinct vertices are skipped,
          // e.g. when two corners round to the same point.
          if (v0 == v1 || v0 == v2 || v1 == v2)
            continue;

          streamWriter.Write("f ");
          streamWriter.Write(v0.ToString(CultureInfo.InvariantCulture));
          // The uv index repeats the vertex index, as vertices and uvs are merged together.
          streamWriter.Write(hasTextureInformation ? "/" + v0.ToString(CultureInfo.InvariantCulture) : "");
          streamWriter.Write(" ");
          streamWriter.Write(v1.ToString(CultureInfo.InvariantCulture));
          streamWriter.Write(hasTextureInformation ? "/" + v1.ToString(CultureInfo.InvariantCulture) : "");
          streamWriter.Write(" ");
          streamWriter.Write(v2.ToString(CultureInfo.InvariantCulture));
          streamWriter.Write(hasTextureInformation ? "/" + v2.ToString(CultureInfo.InvariantCulture) : "");
          streamWriter.Write("\n");
        }
      }
    }

    /// <summary>
    /// Returns the existing index for key, or gives it the next free index (the current count).
    /// </summary>
    private static int TryToGetValue(IDictionary<(Vector3D, Vector2D), int> vectors, (Vector3D, Vector2D) key)
    {
      if (vectors.TryGetValue(key, out int value))
        return value;

      // With three keys stored, a new key gets index 3, so indices run 0, 1, 2, ... with no gaps.
      int newIndex = vectors.Count;
      vectors[key] = newIndex;
      return newIndex;
    }
  }
}
