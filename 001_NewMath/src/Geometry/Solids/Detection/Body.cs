using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Detectors;
using UnityEngine;
using Color = UnityEngine.Color;

namespace NewMath.Geometry.Solids.Detection
{
    /// <summary>
    /// Turns input meshes into shape definitions, preferring fitted solids and falling back to raw
    /// ply meshes.
    /// </summary>
    public class Body
    {
        /// <summary>
        /// Modes combine three switches: flag1 runs solid detection (off for the Ply modes), flag2
        /// adds circles to fallback meshes, and flag3 is passed to every detector as makeGreen.
        /// </summary>
        public List<ShapeDefinition> DetectShape(IList<PseudoMesh> meshes, DetectionMode mode, Guid guid, string name, BoundsD bounds, double allowedRelativeDeviation = 0.1f, bool plyAddVertexColor = true)
        {
            bool flag1 = true;
            bool flag2 = false;
            bool flag3 = false;
            switch (mode)
            {
                case DetectionMode.Ply:
                    flag1 = false;
                    break;
                case DetectionMode.PlyAndCircles:
                    flag1 = false;
                    flag2 = true;
                    break;
                case DetectionMode.PrimitivesAndCircles:
                    flag2 = true;
                    break;
                case DetectionMode.PlyAndGreen:
                    flag1 = false;
                    flag3 = true;
                    break;
                case DetectionMode.PlyAndCirclesAndGreen:
                    flag1 = false;
                    flag2 = true;
                    flag3 = true;
                    break;
                case DetectionMode.PrimitivesAndGreen:
                    flag3 = true;
                    break;
                case DetectionMode.PrimitivesAndCirclesAndGreen:
                    flag2 = true;
                    flag3 = true;
                    break;
                case DetectionMode.Primitives:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }

            List<ShapeDefinition> shapeDefinitionList = new List<ShapeDefinition>();
            bool flag4 = false;
            // For names beginning with "pipe", the combined bounds of all meshes are collected
            // first and used later to reject a fitted pipe or bend that is much too large.
            bool flag5 = name.ToLowerInvariant().StartsWith("pipe");
            BoundsD pipeBounds = new BoundsD();
            bool flag6 = true;
            if (flag5)
            {
                foreach (PseudoMesh mesh in meshes)
                {
                    if (flag6)
                    {
                        pipeBounds = mesh.GetBounds(false);
                        flag6 = false;
                    }
                    else
                        pipeBounds.Add(mesh.GetBounds(false));
                }
            }
            bool flag7 = true;
            foreach (PseudoMesh mesh in meshes)
            {
                flag4 = false;
                // A single colour entry with index 1 is added ahead of the first mesh, taken from
                // that mesh; black is used when it has no colour.
                if (flag7)
                {
                    List<ShapeDefinition> shapeDefinitionList1 = shapeDefinitionList;
                    int index1 = 1;
                    Color32? color = mesh.Color;
                    Color32 color1 = color.HasValue ? color.GetValueOrDefault() : (Color32)Color.black;
                    ColorShapeDefinition shapeDefinition = new ColorShapeDefinition(index1, (Color)color1);
                    shapeDefinitionList1.Add(shapeDefinition);
                    flag7 = false;
                }
                bool flag8 = false;
                if (flag1)
                {
                    // Detectors run from most specific to most generic and stop at the first
                    // match, so changing the order changes which shape wins.
                    flag8 = RevitDetection(mesh, ref shapeDefinitionList, flag3, name, allowedRelativeDeviation);
                    // A fit from the revit detection on a name beginning with "revit" sets flag4,
                    // which skips the bounds check below for this mesh only; a later torus match
                    // clears it again.
                    if (flag8 && name.ToLowerInvariant().StartsWith("revit"))
                        flag4 = true;
                    if (!flag8)
                        flag8 = CylinderDetector.DetectCylinder(mesh, ref shapeDefinitionList, flag3, name.ToLowerInvariant() == "pipe");
                    if (!flag8)
                    {
                        flag8 = TorusDetector.DetectTorus(mesh, ref shapeDefinitionList, flag3);
                        if (flag8)
                            flag4 = false;
                    }
                    if (!flag8)
                    {
                        flag8 = TorusDetector.DetectSpecialTorus(mesh, ref shapeDefinitionList, flag3, false);
                        if (flag8)
                            flag4 = false;
                    }
                    if (!flag8)
                        flag8 = ConeDetector.DetectCone(mesh, ref shapeDefinitionList, flag3);
                    if (!flag8)
                        flag8 = CircleDetector.DetectCircle(mesh, ref shapeDefinitionList, flag3);
                    // The bounds check always reads the last list entry and removes it if it
                    // fails, so each detector that reports success must append its shape there.
                    if (flag8 && !flag4 && shapeDefinitionList.Count > 0)
                    {
                        BoundsD bounds1 = shapeDefinitionList[shapeDefinitionList.Count - 1].GetMesh(9).GetBounds(false);
                        if (flag5 && (shapeDefinitionList[shapeDefinitionList.Count - 1] is
                                CylinderShapeDefinition ||
                            shapeDefinitionList[shapeDefinitionList.Count - 1] is
                                RotationalSolidShapeDefinition))
                        {
                            double num1 = 2.0;
                            // Rejects the shape if it exceeds twice the combined pipe bounds on
                            // any axis.
                            if (bounds1.Size.X / pipeBounds.Size.X > num1 || bounds1.Size.Y / pipeBounds.Size.Y > num1 ||
                                bounds1.Size.Z / pipeBounds.Size.Z > num1)
                            {
                                shapeDefinitionList.RemoveAt(shapeDefinitionList.Count - 1);
                                flag8 = false;
                            }
                        }
                        else
                        {
                            BoundsD bounds2 = mesh.GetBounds(false);
                            // Each bound may be off by allowedRelativeDeviation times the mesh
                            // size on that axis; for example size 10 and 0.1 allows 1.
                            double num1 = Math.Abs(bounds2.Size.X) * allowedRelativeDeviation;
                            double num2 = Math.Abs(bounds2.Size.Y) * allowedRelativeDeviation;
                            double num3 = Math.Abs(bounds2.Size.Z) * allowedRelativeDeviation;
                            if (Math.Abs(bounds2.Min.X - bounds1.Min.X) > num1 || Math.Abs(bounds2.Min.Y - bounds1.Min.Y) > num2 || Math.Abs(bounds2.Min.Z - bounds1.Min.Z) > num3 || Math.Abs(bounds2.Max.X - bounds1.Max.X) > num1 || Math.Abs(bounds2.Max.Y - bounds1.Max.Y) > num2 || Math.Abs(bounds2.Max.Z - bounds1.Max.Z) > num3)
                            {
                                shapeDefinitionList.RemoveAt(shapeDefinitionList.Count - 1);
                                flag8 = false;
                            }
                        }
                    }
                }
                // Meshes that no detector matched, or that failed the bounds check, are kept as a
                // ply mesh.
                if (!flag8)
                {
                    if (plyAddVertexColor)
                    {
                        shapeDefinitionList.Add(new PlyShapeDefinition(1, mesh));
                    }
                    else
                    {
                        // Vertex colours are cleared on the input mesh itself, so the caller's
                        // mesh loses them too.
                        mesh.GetColors().Clear();
                        shapeDefinitionList.Add(new PlyShapeDefinition(1, mesh));
                    }

                    if (flag2)
                        mesh.Circles();
                }
            }
            return shapeDefinitionList;
        }

        /// <summary>
        /// Uses the caps of meshes named "revitpipe" or "revittorus". Any exception during
        /// detection, or a failed bounds check, makes it return false and removes the entries it
        /// appended.
        /// </summary>
        private bool RevitDetection(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen, string name, double allowedRelativeDeviation = 0.1f)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            bool flag = false;
            int count = export.Count;
            try
            {
                switch (name.ToLower())
                {
                    case "revitpipe":
                        flag = CylinderDetector.DetectCylinderFromCaps(mesh, ref export, makeGreen);
                        if (flag)
                        {
                            BoundsD bounds1 = mesh.GetBounds(false);
                            BoundsD bounds2 = export[export.Count - 1].GetMesh(9).GetBounds(false);
                            double num1 = Math.Abs(bounds1.Size.X) * allowedRelativeDeviation;
                            double num2 = Math.Abs(bounds1.Size.Y) * allowedRelativeDeviation;
                            double num3 = Math.Abs(bounds1.Size.Z) * allowedRelativeDeviation;
                            if (Math.Abs(bounds1.Min.X - bounds2.Min.X) > num1 || Math.Abs(bounds1.Min.Y - bounds2.Min.Y) > num2 || Math.Abs(bounds1.Min.Z - bounds2.Min.Z) > num3 || Math.Abs(bounds1.Max.X - bounds2.Max.X) > num1 || Math.Abs(bounds1.Max.Y - bounds2.Max.Y) > num2 || Math.Abs(bounds1.Max.Z - bounds2.Max.Z) > num3)
                            {
                                flag = false;
                            }
                        }
                        break;
                    case "revittorus":
                        flag = TorusDetector.DetectPvcTorus90FromCaps(mesh, ref export, makeGreen);
                        if (!flag)
                            flag = TorusDetector.DetectTorus90FromCaps(mesh, ref export, makeGreen);
                        if (flag)
                        {
                            BoundsD bounds3 = mesh.GetBounds(false);
                            double num1 = Math.Abs(bounds3.Size.X) * allowedRelativeDeviation;
                            double num2 = Math.Abs(bounds3.Size.Y) * allowedRelativeDeviation;
                            double num3 = Math.Abs(bounds3.Size.Z) * allowedRelativeDeviation;
                            BoundsD bounds4 = export[export.Count - 1].GetMesh(9).GetBounds(false);
                            // A bend may be exported as several entries, so the bounds of every
                            // non-colour entry this detection appended are merged before comparing
                            // them with the mesh.
                            for (int index = count; index < export.Count - 1; ++index)
                            {
                                if (!(export[index] is ColorShapeDefinition))
                                {
                                    BoundsD bounds5 = export[index].GetMesh(9).GetBounds(false);
                                    bounds4.Add(bounds5);
                                }
                            }
                            if (Math.Abs(bounds3.Min.X - bounds4.Min.X) > num1 || Math.Abs(bounds3.Min.Y - bounds4.Min.Y) > num2 || Math.Abs(bounds3.Min.Z - bounds4.Min.Z) > num3 || Math.Abs(bounds3.Max.X - bounds4.Max.X) > num1 || Math.Abs(bounds3.Max.Y - bounds4.Max.Y) > num2 || Math.Abs(bounds3.Max.Z - bounds4.Max.Z) > num3)
                            {
                                flag = false;
                            }
                        }

                        break;
                }
            }
            catch
            {
                flag = false;
            }

            if (!flag)
                export.RemoveRange(count, export.Count - count);
            return flag;
        }
    }
}
