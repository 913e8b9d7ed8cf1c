/*
 * Runs mesh shape detection and returns the results either as command strings or as shape
 * definitions. The constructor builds the detector list once, holding a single Detection.Body.
 * GetPrimitives passes whole meshes to it and collects each definition's CommandString lines.
 * DetectGeometry first wraps raw vertices and triangle indices into one PseudoMesh and returns the
 * definitions themselves.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection;

namespace NewMath.Geometry.Solids
{
    public class SolidGeometryImprover
    {
        private readonly IList<Detection.Body> _detectors;

        public SolidGeometryImprover()
        {
            _detectors = new List<Detection.Body>
                            {
                                new Detection.Body(),
                            };
        }

        public List<string> GetPrimitives(List<PseudoMesh> triangleMeshes, DetectionMode mode, Guid guid, string name, BoundsD bounds, double allowedRelativeDeviation, bool plyAddVertexColor = true)
        {
            List<Detection.ShapeDefinitions.ShapeDefinition> shapeDefinitions = null;
            // shapeDefinitions is overwritten on each pass, so only the last detector's result is
            // used.
            foreach (Detection.Body detector in _detectors)
            {
                shapeDefinitions = detector.DetectShape(triangleMeshes, mode, guid, name, bounds, allowedRelativeDeviation, plyAddVertexColor);
            }

            List<string> commandStrings = new List<string>();
            if (shapeDefinitions != null)
            {
                foreach (var shapeDefinition in shapeDefinitions)
                {
                    // AddRange appends every line a definition yields, in definition order.
                    commandStrings.AddRange(shapeDefinition.CommandString());
                }
            }

            return commandStrings;
        }


        public List<string> GetPrimitives(List<PseudoMesh> triangleMeshes,
                                          DetectionMode mode,
                                          double allowedRelativeDeviation,
                                          bool plyAddVertexColor = true)
        {
            // Fills guid and bounds with their default values and name with an empty string.
            return GetPrimitives(triangleMeshes, mode, default, "", default, allowedRelativeDeviation, plyAddVertexColor);
        }

        public List<Detection.ShapeDefinitions.ShapeDefinition> DetectGeometry(List<Vector3D> vertices, List<int> triangleIndices, DetectionMode mode, double allowedRelativeDeviation, bool plyAddVertexColor = true)
        {
            var shapes = new List<Detection.ShapeDefinitions.ShapeDefinition>();
            foreach (var detector in _detectors)
            {
                List<PseudoMesh> triangleMeshes = new List<PseudoMesh>();
                List<Vector3D> normals = new List<Vector3D>();
                // Every vertex gets the same normal (0, 1, 0), so the normal list matches the
                // vertex count.
                for (int i = 0; i < vertices.Count; i++)
                {
                    normals.Add(new Vector3D(0, 1, 0));
                }
                triangleMeshes.Add(new PseudoMesh(vertices, triangleIndices, normals));
                
                shapes = detector.DetectShape(triangleMeshes, mode, default, "", default, allowedRelativeDeviation, plyAddVertexColor);

                // Stops at the first detector that returns a list; a null result moves on to the
                // next detector.
                if (shapes != null)
                {
                    break;
                }
            }
            

            // Returns null when the last detector tried returned null.
            if (shapes != null)
            {
                return shapes;
            }

            return null;
        }
    }
}
