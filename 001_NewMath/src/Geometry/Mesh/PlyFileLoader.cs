/*
 * Loads a PLY text file into a PseudoMesh by dropping blank or whitespace-only lines, handing the
 * rest to PlyShapeDefinition.PlacePly and then setting the origin.
 */
using System.IO;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;

namespace NewMath.Geometry.Mesh
{
  public static class PlyFileLoader
  {
    public static PseudoMesh LoadFromPly(string fileName, Vector3D origin)
    {
      PseudoMesh pseudoMesh = PlyShapeDefinition.PlacePly(File.ReadAllLines(fileName, System.Text.Encoding.UTF8)
          .Where(x => !string.IsNullOrWhiteSpace(x)));
      pseudoMesh.Origin = origin;

      return pseudoMesh;
    }
  }
}
