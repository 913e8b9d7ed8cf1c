namespace NewMath.Geometry.Mesh;

using System;
using System.Collections.Generic;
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
        // rounded to four decimals.
        return Math.Round(vertex.Position.X,4) + " " +
               Math.Round(vertex.Position.Y,4) + " " +
               Math.Round(vertex.Position.Z,4) + " " +
               Math.Round(vertex.Normal.X,4) + " " +
               Math.Round(vertex.Normal.Y,4) + " " +
               Math.Round(vertex.Normal.Z,4) + " " +
               "255 255 255";
    }

    public String GetTriangle(GlTriangle triangle)
    {
        // A, B and C must already carry their positions in the vertex list, since the face line
        // refers to vertices by index.
        return "3 " + triangle.A.Index + " " + triangle.B.Index + " " + triangle.C.Index;
    }

    public void SaveAs(string fileName)
    {
      
    }
}
