/*
 * Reads a Wavefront OBJ text file into a PseudoMesh, keeping only vertex positions and triangle
 * corner indices; other record types are ignored.
 */
using System;
using System.IO;
using NewMath.Algebra;
using Color = UnityEngine.Color;

namespace NewMath.Geometry.Mesh
{
  public static class ObjFileLoader
  {
    public static PseudoMesh LoadFromObj(string fileName, Vector3D origin)
    {
      PseudoMesh pseudoMesh = new PseudoMesh {Origin = origin};

      using (StreamReader streamReader = new StreamReader(fileName, System.Text.Encoding.UTF8))
      {
        char[] delimiter = new[] {' '};

        string line;
        while ((line = streamReader.ReadLine()) != null)
        {
          // Blank lines are skipped, since splitting them would leave no first field to test.
          if (line.Trim() == "")
            continue;

          string[] splittedLine = line.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

          if (splittedLine[0] == "v") // vertex
          {
            Vector3D coordinate = new Vector3D(Helper.ToDouble(splittedLine[1]),
              Helper.ToDouble(splittedLine[2]), Helper.ToDouble(splittedLine[3]));

            // Each vertex normal is its position normalized, pointing away from the coordinate
            // origin, with black color and an identity matrix.
            Vector3D normal = coordinate.Normalized;

            pseudoMesh.VerticesAdd(coordinate, normal, Color.black, Matrix4D.Identity);
          }

          if (splittedLine[0] == "f") // face
          {
            // Corners written as v/vt/vn keep only the part before the first slash.
            if (splittedLine[1].Contains("/"))
            {
              // OBJ indices start at 1, so "f 1 2 3" becomes 0, 1, 2; only the first three corners
              // of a face are read.
              pseudoMesh.Triangles.AddRange(new[]
              {
                Helper.ToInt(splittedLine[1].Split('/')[0]) - 1,
                Helper.ToInt(splittedLine[2].Split('/')[0]) - 1,
                Helper.ToInt(splittedLine[3].Split('/')[0]) - 1
              });
            }
            else
            {
              pseudoMesh.Triangles.AddRange(new[]
              {
                Helper.ToInt(splittedLine[1]) - 1, Helper.ToInt(splittedLine[2]) - 1, Helper.ToInt(splittedLine[3]) - 1
              });
            }
          }
        }
      }

      return pseudoMesh;
    }
  }
}
