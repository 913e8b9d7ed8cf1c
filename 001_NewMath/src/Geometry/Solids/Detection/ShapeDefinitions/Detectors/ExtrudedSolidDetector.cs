using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    internal class ExtrudedSolidDetector : Detector
    {
        /// <summary>
        /// Collects the vertex indices of the two ends of a mesh along mainDirection: left holds
        /// those at the minimum projection, right those at the maximum, each within 1% of the
        /// mesh's length along the direction.
        /// </summary>
        public static void IdentifyLeftAndRight(PseudoMesh mesh, Vector3D mainDirection, ref List<int> left, ref List<int> right)
        {
            var vertices = mesh.GetVertices();
            if (vertices.Count == 0) return;
            var direction = mainDirection.Normalized;
            var projections = vertices.Select(v => Vector3D.Dot(v, direction)).ToList();
            var min = projections.Min();
            var max = projections.Max();
            var tolerance = (max - min) * 0.01;
            for (var i = 0; i < projections.Count; i++)
            {
                if (projections[i] - min <= tolerance)
                    left.Add(i);
                else if (max - projections[i] <= tolerance)
                    right.Add(i);
            }
        }
    }
}
