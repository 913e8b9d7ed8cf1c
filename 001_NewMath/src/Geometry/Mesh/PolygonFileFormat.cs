namespace NewMath.Geometry.Mesh;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NewMath.Algebra;
using NewMath.OpenGl;

public class PolygonFileFormat
{
    private GlMesh _mesh;
    private List<String> _edgeStrings = new();

    public PolygonFileFormat(GlMesh mesh) { _mesh = mesh; }


    public String GetVertex(GlVertex vertex)
    {
        // Columns are x y z, nx ny nz, then a fixed white red green blue colour, with each float
        // rounded to four decimals and written with '.' whatever the machine locale.
        return Math.Round(vertex.Position.X,4).ToString(CultureInfo.InvariantCulture) + " " +
               Math.Round(vertex.Position.Y,4).ToString(CultureInfo.InvariantCulture) + " " +
               Math.Round(vertex.Position.Z,4).ToString(CultureInfo.InvariantCulture) + " " +
               Math.Round(vertex.Normal.X,4).ToString(CultureInfo.InvariantCulture) + " " +
               Math.Round(vertex.Normal.Y,4).ToString(CultureInfo.InvariantCulture) + " " +
               Math.Round(vertex.Normal.Z,4).ToString(CultureInfo.InvariantCulture) + " " +
               "255 255 255";
    }

    public String GetTriangle(GlTriangle triangle)
    {
        // A, B and C must already carry their positions in the vertex list, since the face line
        // refers to vertices by index.
        return "3 " + triangle.A.Index + " " + triangle.B.Index + " " + triangle.C.Index;
    }

    /// <summary>
    /// Writes an ASCII PLY file: the header, then one GetVertex line per vertex and one
    /// GetTriangle line per triangle.
    /// </summary>
    public void SaveAs(string fileName)
    {
        using StreamWriter writer = new(fileName);
        writer.WriteLine("ply");
        writer.WriteLine("format ascii 1.0");
        writer.WriteLine("element vertex " + _mesh.Vertices.Count);
        writer.WriteLine("property float x");
        writer.WriteLine("property float y");
        writer.WriteLine("property float z");
        writer.WriteLine("property float nx");
        writer.WriteLine("property float ny");
        writer.WriteLine("property float nz");
        writer.WriteLine("property uchar red");
        writer.WriteLine("property uchar green");
        writer.WriteLine("property uchar blue");
        writer.WriteLine("element face " + _mesh.Triangles.Count);
        writer.WriteLine("property list uchar int vertex_indices");
        writer.WriteLine("end_header");
        foreach (GlVertex vertex in _mesh.Vertices)
            writer.WriteLine(GetVertex(vertex));
        foreach (GlTriangle triangle in _mesh.Triangles)
            writer.WriteLine(GetTriangle(triangle));
    }
}
