/*
 * Wraps a triangle mesh, either supplied ready-made or parsed by PlacePly from PLY text, as a
 * shape definition. PlacePly reads lines after "end_header" and chooses the vertex layout by field
 * count. CommandString writes the mesh back as a "PlacePly" command followed by PlyFileSaver's
 * lines. GetMesh hands out the stored mesh directly, and Transform replaces it with a transformed
 * copy instead of keeping a separate placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class PlyShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// GetMesh, TriangleCount and CommandString all read this field; Transform swaps in a new
        /// instance, so a reference taken earlier keeps the old geometry.
        /// </summary>
        public PseudoMesh TriangleMesh;
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Ply;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;

        /// <summary>
        /// Only aspect and mesh are set here; Rotation, Translation, name and colour are not
        /// assigned.
        /// </summary>
        public PlyShapeDefinition(int aspect, PseudoMesh triangleMesh)
        {
            Aspect = aspect;
            TriangleMesh = triangleMesh;
        }

        public override Collider GetCollider()
        {
            // The collider is given this definition itself, so it can reach the current
            // TriangleMesh.
            return new PlyCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the stored instance rather than a copy and ignores quality; changes a caller
        /// makes to it show up in this definition.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return TriangleMesh;
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Bakes the transform into the vertices: rotate about the origin first, then add the
        /// translation. Normals are rotated; per-vertex colours and texture coordinates are carried
        /// over.
        /// </summary>
        public override void Transform(Vector3D rotation, Vector3D translation)
        {
            Matrix4D transformation0 = new Matrix4D(rotation, new Vector3D(0, 0, 0));
            IList<Vector3D> v = TriangleMesh.GetVertices();
            List<Vector3D> transformed = new List<Vector3D>();
            foreach (Vector3D vertex in v)
            {
                transformed.Add(transformation0.Transform(vertex) + translation);
            }
            // Normals go through Rotate on the same matrix, so they turn with the positions but
            // are not shifted by the translation; the Rotation and Translation properties are left
            // unchanged, so the transform lives only in the vertex data.
            TriangleMesh = new PseudoMesh(transformed, TriangleMesh.Triangles
                , TriangleMesh.GetNormals().Select(n => transformation0.Rotate(n)).ToList(), TriangleMesh.GetUvs(), TriangleMesh.GetColors());
        }

        public static PseudoMesh PlacePly(string ply)
        {
            // Splitting on both CR and LF and dropping empty entries gives LF and CRLF text the
            // same lines with no blanks.
            return PlacePly(ply.Split(new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
        }

        public static PseudoMesh PlacePly(IEnumerable<string> ply)
        {
            PseudoMesh mesh = new PseudoMesh();
            Matrix4D IdentityTransform = new Matrix4D(new Vector3D(0, 0, 0), new Vector3D(0, 0, 0));
            // The flag is set only after the current line has been checked, so the header line
            // itself is never read as data.
            bool end_header = false;
            foreach (string s in ply)
            {
                // Fields are split on single spaces; lines with fewer than two fields are skipped.
                string[] fields = s.Split(' ');
                if (fields.Length > 1)
                {
                    if (end_header)
                    {
                        // The field count alone decides how a line is read, and counts not listed
                        // here are dropped without error.
                        switch (fields.Length)
                        {
                            // Twelve fields are position, normal, a 2D texture coordinate and RGBA,
                            // as PlyFileSaver writes a mesh with uvs and colours.
                            case 12:
                                mesh.VerticesAdd(new Vector3D(Helper.ToDouble(fields[0]), Helper.ToDouble(fields[1]), Helper.ToDouble(fields[2])),
                                                 new Vector3D(Helper.ToDouble(fields[3]), Helper.ToDouble(fields[4]), Helper.ToDouble(fields[5])),
                                                 (UnityEngine.Color32)new UnityEngine.Color(Helper.ToFloat(fields[8]) / 255f, Helper.ToFloat(fields[9]) / 255f, Helper.ToFloat(fields[10]) / 255f, Helper.ToFloat(fields[11]) / 255f), IdentityTransform);
                                mesh.AddUv(new Vector2D(Helper.ToDouble(fields[6]), Helper.ToDouble(fields[7])));
                                break;
                            // Ten fields are position, normal and RGBA; each channel is divided by
                            // 255 into a Color and cast back to Color32, so 255 maps back to 255.
                            case 10:
                                mesh.VerticesAdd(new Vector3D(Helper.ToDouble(fields[0]), Helper.ToDouble(fields[1]), Helper.ToDouble(fields[2])),
                                                 new Vector3D(Helper.ToDouble(fields[3]), Helper.ToDouble(fields[4]), Helper.ToDouble(fields[5])),
                                                 (UnityEngine.Color32)new UnityEngine.Color(Helper.ToFloat(fields[6]) / 255f, Helper.ToFloat(fields[7]) / 255f, Helper.ToFloat(fields[8]) / 255f, Helper.ToFloat(fields[9]) / 255f), IdentityTransform);
                                break;
                            // Nine fields are position, normal and RGB; the three-channel Color
                            // constructor sets alpha to 1.
                            case 9:
                                mesh.VerticesAdd(new Vector3D(Helper.ToDouble(fields[0]), Helper.ToDouble(fields[1]), Helper.ToDouble(fields[2])),
                                                 new Vector3D(Helper.ToDouble(fields[3]), Helper.ToDouble(fields[4]), Helper.ToDouble(fields[5])),
                                                 (UnityEngine.Color32)new UnityEngine.Color(Helper.ToFloat(fields[6]) / 255f, Helper.ToFloat(fields[7]) / 255f, Helper.ToFloat(fields[8]) / 255f), IdentityTransform);
                                break;
                            // Eight fields are position, normal and a texture coordinate, with no
                            // colour.
                            case 8:
                                mesh.VerticesAdd(new Vector3D(Helper.ToDouble(fields[0]), Helper.ToDouble(fields[1]), Helper.ToDouble(fields[2])),
                                                 new Vector3D(Helper.ToDouble(fields[3]), Helper.ToDouble(fields[4]), Helper.ToDouble(fields[5])),
                                                 new Vector2D(Helper.ToDouble(fields[6]), Helper.ToDouble(fields[7])), IdentityTransform);
                                break;
                            case 6:
                                mesh.VerticesAdd(new Vector3D(Helper.ToDouble(fields[0]), Helper.ToDouble(fields[1]), Helper.ToDouble(fields[2])),
                                                 new Vector3D(Helper.ToDouble(fields[3]), Helper.ToDouble(fields[4]), Helper.ToDouble(fields[5])), IdentityTransform);
                                break;
                            // Three fields give a position only, stored with a zero normal.
                            case 3:
                                mesh.VerticesAdd(new Vector3D(Helper.ToDouble(fields[0]), Helper.ToDouble(fields[1]), Helper.ToDouble(fields[2])),
                                                 new Vector3D(), IdentityTransform);
                                break;
                            // Four fields are read as a face: the first field is skipped and the
                            // next three are vertex indices. Faces with more corners have more
                            // fields and are dropped.
                            case 4:
                                mesh.TrianglesAdd(Helper.ToInt(fields[1]), Helper.ToInt(fields[2]), Helper.ToInt(fields[3]));
                                break;
                        }
                    }
                }

                if (s == "end_header")
                    end_header = true;
            }

            return mesh;
        }

        public override IEnumerable<string> CommandString()
        {
            // The command line comes first, then PlyFileSaver's text for the current mesh,
            // produced lazily as the sequence is enumerated.
            yield return CommandString(Aspect, "PlacePly");
            foreach (string s in PlyFileSaver.PlyString(TriangleMesh))
            {
                yield return s;
            }
        }

        public override int TriangleCount(int quality)
        {
            // Triangles holds three indices per triangle, so 36 indices give 12 triangles; quality
            // is ignored.
            return TriangleMesh.Triangles.Count / 3;
        }
    }
}
