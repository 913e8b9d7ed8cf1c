/*
 * Splits vertices at UV seams so that triangles whose texture coordinates wrap around no longer
 * stretch the texture across the whole map. The triangle index list is read in groups of three.
 * When a triangle's U or V values span more than the threshold, one corner's value is shifted by a
 * full map length, and that corner is replaced by a duplicate vertex that carries the shifted
 * coordinates. The duplicate keeps the original's position, normal and colour, and is appended to
 * the mesh.
 */
using NewMath.Algebra;
using System;
using System.Linq;

namespace NewMath.Geometry.Mesh
{
    public static class UvCalculator
    {
        /// <summary>
        /// Default threshold and shift lengths: U values are shifted by 1 and V values by 2.
        /// </summary>
        public const double LengthTreshold = 0.8;
        public const double MaxULength = 1;
        public const double MaxVLength = 2;

        public static void FixUVCoordsAtTheBoundaries(PseudoMesh pseudoMesh)
        {
            FixUVCoordsAtTheBoundaries(pseudoMesh, LengthTreshold, MaxULength, MaxVLength);
        }

        public static void FixUVCoordsAtTheBoundaries(PseudoMesh pseudoMesh, double lengthTreshold, double maxULength, double maxVLength)
        {
            var vertices = pseudoMesh.GetVertices();

            var triangles = pseudoMesh.Triangles;

            var uvs = pseudoMesh.GetUvs();

            var triCount = triangles.Count;

            var addNewVertexA = false;
            var addNewVertexB = false;
            var addNewVertexC = false;

            for (var index = 0; index < triangles.Count; index += 3)
            {
                // Stops at an incomplete group of fewer than three indices left at the end of the
                // list.
                if (triCount <= index + 2)
                {
                    break;
                }

                //textures are applied like triangles no quad uv-map allowed. 
                //(visually its a triangle with its edge belonging to the long way
                //suppose one texture is applied from (0; 0) to (1, 1) then when you have a quad like (0, 0), (10, 0), (0, 1) and (10, 1) the texture would get stretched lengthwise. (only u values bigger 1 are a problem because its cut 

                var indexA = triangles[index];
                var indexB = triangles[index + 1];
                var indexC = triangles[index + 2];

                var uvA = uvs[indexA].X;
                var uvB = uvs[indexB].X;
                var uvC = uvs[indexC].X;

                var vvA = uvs[indexA].Y;
                var vvB = uvs[indexB].Y;
                var vvC = uvs[indexC].Y;

                // The absolute differences between the corners; if any of them exceeds the
                // threshold, the triangle counts as wrapping.
                var longEdgeCuvAB = Math.Abs(uvA - uvB);
                var longEdgeCuvAC = Math.Abs(uvA - uvC);
                var longEdgeCuvBC = Math.Abs(uvC - uvB);

                var longEdgeCvvAB = Math.Abs(vvA - vvB);
                var longEdgeCvvAC = Math.Abs(vvA - vvC);
                var longEdgeCvvBC = Math.Abs(vvC - vvB);

                // The next vertex to be appended will get this index, because
                // AddNewVertexWithCorrectUv increments it after each append.
                var before = vertices.Count;

                //increment u if necessary
                TryFixUorV(lengthTreshold, maxULength, longEdgeCuvBC, longEdgeCuvAC, longEdgeCuvAB, ref uvA, ref uvB, ref uvC, ref addNewVertexA, ref addNewVertexB, ref addNewVertexC);
                //increment v if necessary
                TryFixUorV(lengthTreshold, maxVLength, longEdgeCvvBC, longEdgeCvvAC, longEdgeCvvAB, ref vvA, ref vvB, ref vvC, ref addNewVertexA, ref addNewVertexB, ref addNewVertexC);

                // The U and V passes share these flags, so a corner shifted in both gets a single
                // duplicate holding both new values.
                if (addNewVertexA)
                {
                    AddNewVertexWithCorrectUv(pseudoMesh, uvA, vvA, indexA, index, ref before);
                }

                if (addNewVertexB)
                {
                    AddNewVertexWithCorrectUv(pseudoMesh, uvB, vvB, indexB, index + 1, ref before);
                }

                if (addNewVertexC)
                {
                    AddNewVertexWithCorrectUv(pseudoMesh, uvC, vvC, indexC, index + 2, ref before);
                }

                // The flags are reset so that each triangle starts clean.
                addNewVertexA = false;
                addNewVertexB = false;
                addNewVertexC = false;
            }
        }

        /// <summary>
        /// If one corner is below the threshold, the first low corner is raised by the full length;
        /// if two are, the first corner at or above the threshold is lowered. Example: u = 0.1,
        /// 0.95, 0.9 raises the first to 1.1, while u = 0.05, 0.1, 0.95 lowers the third to -0.05.
        /// With zero or three low corners nothing changes.
        /// </summary>
        private static void TryFixUorV(double lengthTreshold, double maxUvLength, double edgeUvA, double edgeUvB, double edgeUvC, 
            ref double uva, ref double uvb, ref double uvc, 
            ref bool addNewVertexA, ref bool addNewVertexB, ref bool addNewVertexC)
        {
            if (HasAtLeastOneLongEdge(edgeUvA, edgeUvB, edgeUvC, lengthTreshold))
            {
                //is vertex edge or second edge?
                var lowUvCount = GetLowUvCount(uva, uvb, uvc, lengthTreshold);

                var increment = lowUvCount == 1 ? maxUvLength : -maxUvLength;

                if (lowUvCount == 1 || lowUvCount == 2)
                {
                    //set the first uv value that is low to the higher value.
                    if (TryIncrementUv(lengthTreshold, ref uva, increment))
                    {
                        addNewVertexA = true;
                    }

                    else if (TryIncrementUv(lengthTreshold, ref uvb, increment))
                    {
                        addNewVertexB = true;
                    }

                    else if (TryIncrementUv(lengthTreshold, ref uvc, increment))
                    {
                        addNewVertexC = true;
                    }
                    else
                    {
                        // Reached only if no corner can be moved in the chosen direction.
                        throw new Exception("there should be at least one value change.");
                    }
                }
            }
        }

        /// <summary>
        /// Refuses to raise a value above the threshold or to lower one below it. Only on success
        /// is the shift applied and true returned.
        /// </summary>
        private static bool TryIncrementUv(double lengthTreshold, ref double val, double increment)
        {
            if (increment > 0 && val > lengthTreshold)
            {
                return false;
            }

            if (increment < 0 && val < lengthTreshold)
            {
                return false;
            }

            val += increment;

            return true;
        }

        /// <summary>
        /// Appends a copy of the vertex with the new UV and points this triangle slot at it;
        /// indexTriangleNew must equal the index that the append produces.
        /// </summary>
        private static void AddNewVertexWithCorrectUv(PseudoMesh pseudoMesh, double u, double v, int indexVertex, int indexTriangle, ref int indexTriangleNew)
        {
            //create new u v coords
            var uv = new Vector2D(u, v);

            var vertice = pseudoMesh.GetVertices()[indexVertex];

            //the triangle should use that new vertex at this point
            pseudoMesh.Triangles[indexTriangle] = indexTriangleNew;

            if (pseudoMesh.HasNormals)
            {
                var normal = pseudoMesh.GetNormals()[indexVertex];
                pseudoMesh.VerticesAdd(vertice, normal, uv, Matrix4D.Identity);
            }
            else
            {
                pseudoMesh.VerticesAdd(vertice, new Vector3D(0, 0 , 0), uv, Matrix4D.Identity);
            }

            // VerticesAdd pads the colours with the last one; the copy takes its vertex's colour.
            var colors = pseudoMesh.GetColors();
            if (colors.Count > 0)
            {
                colors[indexTriangleNew] = colors[indexVertex];
            }
            
            // The next duplicate for this triangle then lands in the following slot.
            indexTriangleNew++;
        }

        /// <summary>
        /// Counts the values strictly below the threshold; a value equal to it does not count as
        /// low.
        /// </summary>
        private static int GetLowUvCount(double ua, double ub, double uc, double lengthTreshold )
        {
            var ret = 0;

            if (ua < lengthTreshold)
            {
                ret++;
            }

            if (ub < lengthTreshold)
            {
                ret++;
            }

            if (uc < lengthTreshold)
            {
                ret++;
            }

            return ret;
        }

        /// <summary>
        /// True if any span is strictly above the limit; the order of the arguments does not
        /// matter.
        /// </summary>
        private static bool HasAtLeastOneLongEdge(double edgeC, double edgeB, double edgeA, double diff)
        {
            var isCLong = edgeC > diff;

            var isBLong = edgeB > diff;

            var isALong = edgeA > diff;

            return isCLong || isBLong || isALong;
        }

        /// <summary>
        /// Weights each corner's UV by the magnitude of the product of the vectors from generatedA
        /// to the other two corners, divided by that of the whole triangle's product. Example: at
        /// generatedA equal to aTarget, the weight of A is 1 and the other two are 0, so A's UV is
        /// returned.
        /// </summary>
        public static Vector2D Interpolate(Vector3D aTarget, Vector2D aTargetUv, Vector3D bTarget, Vector2D bTargetUv, Vector3D cTarget, Vector2D cTargetUv, Vector3D generatedA)
        {
            //interpolates based on triangle of vertices and their uvs.

            var distATarget = aTarget - generatedA;
            var distBTarget = bTarget - generatedA;
            var distCTarget = cTarget - generatedA;

            var targetCross = (aTarget - bTarget) * (aTarget - cTarget);
            var targetCrossA = distBTarget * distCTarget;
            var targetCrossB = distCTarget * distATarget;
            var targetCrossC = distATarget * distBTarget;

            var targetCrossLength = targetCross.Magnitude;

            // Each weight takes a negative sign when its product points against the whole
            // triangle's product, as happens for points outside the triangle.
            var targetCrossAP = (targetCrossA.Magnitude / targetCrossLength) * Math.Sign(Vector3D.Dot(targetCross, targetCrossA));
            var targetCrossBP = (targetCrossB.Magnitude / targetCrossLength) * Math.Sign(Vector3D.Dot(targetCross, targetCrossB));
            var targetCrossCP = (targetCrossC.Magnitude / targetCrossLength) * Math.Sign(Vector3D.Dot(targetCross, targetCrossC));

            var uvA = aTargetUv * targetCrossAP + bTargetUv * targetCrossBP + cTargetUv * targetCrossCP;

            return uvA;
        }
    }
}
