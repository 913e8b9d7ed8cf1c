/*
 * Turns a mesh whose vertices fit one circle into a flat cylinder definition with height 0.0001
 * and a diameter of twice the fitted radius.
 */
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    internal class CircleDetector : Detector
    {
        public static bool DetectCircle(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            var p = mesh.GetVertices();
            var c = Circle3D.FromPoints(p, 0.005);

            // Eight or fewer vertices, or a null result from FromPoints at tolerance 0.005, leave
            // export untouched and return false.
            if (p.Count <= 8 || c == null) return false;

            if (makeGreen) export.Add(new ColorShapeDefinition(1, Green));
            
            if (p.Count > 8)
                export.Add(new CylinderShapeDefinition(1, c.Radius * 2, 0.0001, c.Rotation, c.Translation));

            return true;
        }
    }
}
