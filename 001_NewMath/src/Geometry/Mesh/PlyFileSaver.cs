/*
 * Turns a PseudoMesh into the lines of an ASCII PLY file and can write them to disk. PlyString
 * yields the header, then one line per vertex, then one line per triangle. SaveToPly just
 * enumerates those lines into a file in that order.
 */
namespace NewMath.Geometry.Mesh;

using OpenGl;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class PlyFileSaver
{
    /// <summary>
    /// Creates or overwrites fileName and writes each line PlyString yields. The using declaration
    /// disposes the writer when the method returns, even if enumeration throws.
    /// </summary>
    public static void SaveToPly(PseudoMesh pseudoMesh, string fileName, int roundBy = 6)
    {
        // Construct PLY file here and save it.
        using StreamWriter outputFile = new(fileName);
        foreach (string line in PlyString(pseudoMesh))
        {
            outputFile.WriteLine(line);
        }

        outputFile.Flush();
    }

    /// <summary>
    /// As an iterator, this reads nothing from pseudoMesh until the result is first enumerated, and
    /// each new enumeration reads the mesh again.
    /// </summary>
    public static IEnumerable<string> PlyString(PseudoMesh pseudoMesh)
    {
        IList<Algebra.Vector3D> vertices = pseudoMesh.GetVertices(false);
        IList<Algebra.Vector3D> normals = pseudoMesh.GetNormals(false);
        IList<Algebra.Vector2D> uvs = pseudoMesh.GetUvs();
        IList<Color32> colors = pseudoMesh.GetColors();

        // header
        yield return "ply";
        yield return "format ascii 1.0";
        yield return "element vertex " + vertices.Count;
        yield return "property float x";
        yield return "property float y";
        yield return "property float z";
        // Optional blocks are declared only when the mesh supplies that data. The vertex loop uses
        // the same Count > 0 tests, so each vertex line matches the header's columns.
        if (normals.Count > 0)
        {
            yield return "property float nx";
            yield return "property float ny";
            yield return "property float nz";
        }

        if (uvs.Count > 0)
        {
            yield return "property float u";
            yield return "property float v";
        }

        if (colors.Count > 0)
        {
            yield return "property uchar red";
            yield return "property uchar green";
            yield return "property uchar blue";
            yield return "property uchar alpha";
        }

        // Triangles is a flat index list with three entries per face, so 12 entries declare 4
        // faces.
        yield return "element face " + (pseudoMesh.Triangles.Count / 3);
        yield return "property list uchar int vertex_indices";
        // The edge element is declared with zero entries, so no edge lines follow the faces.
        yield return "element edge 0";
        yield return "property int vertex1";
        yield return "property int vertex2";
        yield return "end_header";

        StringBuilder stringBuilder = new();
        // Normals, UVs and colours are looked up by vertex index, so any list that is present
        // needs at least as many entries as there are vertices.
        for (int index = 0; index < vertices.Count; index++)
        {
            Algebra.Vector3D vertex = vertices[index];
            // One builder is reused for every line, and setting Length to 0 clears the previous
            // line.
            stringBuilder.Length = 0;
            // The format gives up to six decimals with trailing zeros dropped and a '.' separator
            // in any locale. For example, 1.5 prints as 1.5, 2.0 as 2 and 0.1234567 as 0.123457.
            stringBuilder.Append(vertex.X.ToString("0.######",
                System.Globalization.CultureInfo.InvariantCulture));
            stringBuilder.Append(" ");
            stringBuilder.Append(vertex.Y.ToString("0.######",
                System.Globalization.CultureInfo.InvariantCulture));
            stringBuilder.Append(" ");
            stringBuilder.Append(vertex.Z.ToString("0.######",
                System.Globalization.CultureInfo.InvariantCulture));

            if (normals.Count > 0)
            {
                Algebra.Vector3D normal = normals[index];
                stringBuilder.Append(" ");
                stringBuilder.Append(normal.X.ToString("0.######",
                    System.Globalization.CultureInfo.InvariantCulture));
                stringBuilder.Append(" ");
                stringBuilder.Append(normal.Y.ToString("0.######",
                    System.Globalization.CultureInfo.InvariantCulture));
                stringBuilder.Append(" ");
                stringBuilder.Append(normal.Z.ToString("0.######",
                    System.Globalization.CultureInfo.InvariantCulture));
            }

            if (uvs.Count > 0)
            {
                Algebra.Vector2D uv = uvs[index];
                stringBuilder.Append(" ");
                stringBuilder.Append(uv.X.ToString("0.######",
                    System.Globalization.CultureInfo.InvariantCulture));
                stringBuilder.Append(" ");
                stringBuilder.Append(uv.Y.ToString("0.######",
                    System.Globalization.CultureInfo.InvariantCulture));
            }

            if (colors.Count > 0)
            {
                Color32 color = colors[index];
                stringBuilder.Append(" ");
                // Casting to int prints each byte as a number from 0 to 255, as the uchar
                // properties expect.
                stringBuilder.Append((int)color.r);
                stringBuilder.Append(" ");
                stringBuilder.Append((int)color.g);
                stringBuilder.Append(" ");
                stringBuilder.Append((int)color.b);
                stringBuilder.Append(" ");
                stringBuilder.Append((int)color.a);
            }

            yield return stringBuilder.ToString();
        }

        // Looking up triangle definitions from our staging area.
        for (int index = 0; index <= pseudoMesh.Triangles.Count - 1; index += 3)
        {
            stringBuilder.Length = 0;
            // A face line starts with its vertex count, 3, then the three indices, so entries 0, 1
            // and 2 give "3 0 1 2".
            stringBuilder.Append("3 ");
            stringBuilder.Append(pseudoMesh.Triangles[index]);
            stringBuilder.Append(" ");
            stringBuilder.Append(pseudoMesh.Triangles[index + 1]);
            stringBuilder.Append(" ");
            stringBuilder.Append(pseudoMesh.Triangles[index + 2]);

            yield return stringBuilder.ToString();
        }
    }
}
