/*
 * Turns a list of meshes into a list of shape definitions: a single colour entry taken from the
 * first mesh, then for each mesh either a fitted primitive from a chain of detectors or a ply
 * entry that wraps the mesh itself. DetectShape decodes the mode, tries the detectors in a fixed
 * order and keeps the first hit only if the mesh rebuilt from it matches the source mesh's bounds.
 * RevitDetection is the first link of that chain and undoes its own appends when it fails. All
 * detectors write into the same list passed by ref, and both methods treat the newest entry as the
 * last one in that list.
 */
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
    public class Body
    {
        /// <summary>
        /// Modes combine three switches: detectSolids runs solid detection (off for the Ply modes),
        /// addCircles adds circles to fallback meshes, and makeGreen is passed to every detector.
        /// </summary>
        public List<ShapeDefinition> DetectShape(IList<PseudoMesh> meshes, DetectionMode mode, Guid guid, string name, BoundsD bounds, double allowedRelativeDeviation = 0.1f, bool plyAddVertexColor = true)
        {
            // The three flags start at the plain Primitives settings, and each case only flips
            // switches away from that default; an undefined enum value throws.
            bool detectSolids = true;
            bool addCircles = false;
            bool makeGreen = false;
            switch (mode)
            {
                case DetectionMode.Ply:
                    detectSolids = false;
                    break;
                case DetectionMode.PlyAndCircles:
                    detectSolids = false;
                    addCircles = true;
                    break;
                case DetectionMode.PrimitivesAndCircles:
                    addCircles = true;
                    break;
                case DetectionMode.PlyAndGreen:
                    detectSolids = false;
                    makeGreen = true;
                    break;
                case DetectionMode.PlyAndCirclesAndGreen:
                    detectSolids = false;
                    addCircles = true;
                    makeGreen = true;
                    break;
                case DetectionMode.PrimitivesAndGreen:
                    makeGreen = true;
                    break;
                case DetectionMode.PrimitivesAndCirclesAndGreen:
                    addCircles = true;
                    makeGreen = true;
                    break;
                case DetectionMode.Primitives:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }

            // Rebuilt for every call, so results never mix between calls; an empty meshes list
            // returns an empty list with no colour entry.
            List<ShapeDefinition> shapeDefinitionList = new List<ShapeDefinition>();
            bool skipBoundsCheck = false;
            // A name starting with "pipe", in any case, changes the later check for cylinders and
            // rotational solids from a per-mesh bounds match to a size comparison against all
            // meshes together.
            bool isPipe = name.ToLowerInvariant().StartsWith("pipe");
            BoundsD pipeBounds = new BoundsD();
            bool firstPipeMesh = true;
            if (isPipe)
            {
                foreach (PseudoMesh mesh in meshes)
                {
                    // The first mesh's bounds replace the default BoundsD rather than being added
                    // to it, so the union never includes whatever box a default BoundsD holds.
                    if (firstPipeMesh)
                    {
                        pipeBounds = mesh.GetBounds(false);
                        firstPipeMesh = false;
                    }
                    else
                        pipeBounds.Add(mesh.GetBounds(false));
                }
            }
            bool firstMesh = true;
            foreach (PseudoMesh mesh in meshes)
            {
                // Reset for every mesh so that a skip granted to one mesh never carries over to
                // the next.
                skipBoundsCheck = false;
                // Only the first mesh's colour is recorded, as one ColorShapeDefinition at the
                // head of the list; a mesh with no colour gives black.
                if (firstMesh)
                {
                    Color32? color = mesh.Color;
                    Color32 meshColor = color.HasValue ? color.GetValueOrDefault() : (Color32)Color.black;
                    shapeDefinitionList.Add(new ColorShapeDefinition(1, (Color)meshColor));
                    firstMesh = false;
                }
                bool detected = false;
                // Detectors are tried in a fixed order and the first one that reports success
                // wins; each appends to shapeDefinitionList, which is why the checks below look at
                // its last entry. With detectSolids false this block is skipped, so every mesh
                // becomes a ply entry.
                if (detectSolids)
                {
                    detected = RevitDetection(mesh, ref shapeDefinitionList, makeGreen, name, allowedRelativeDeviation);
                    // A fit from the revit detection on a name beginning with "revit" skips the
                    // bounds check below for this mesh only; a later torus match
                    // clears it again.
                    if (detected && name.ToLowerInvariant().StartsWith("revit"))
                        skipBoundsCheck = true;
                    // The last argument is true only when the whole name is "pipe" in any case,
                    // not merely when it starts with it.
                    if (!detected)
                        detected = CylinderDetector.DetectCylinder(mesh, ref shapeDefinitionList, makeGreen, name.ToLowerInvariant() == "pipe");
                    if (!detected)
                    {
                        detected = TorusDetector.DetectTorus(mesh, ref shapeDefinitionList, makeGreen);
                        if (detected)
                            skipBoundsCheck = false;
                    }
                    if (!detected)
                    {
                        detected = TorusDetector.DetectSpecialTorus(mesh, ref shapeDefinitionList, makeGreen, false);
                        if (detected)
                            skipBoundsCheck = false;
                    }
                    if (!detected)
                        detected = ConeDetector.DetectCone(mesh, ref shapeDefinitionList, makeGreen);
                    if (!detected)
                        detected = CircleDetector.DetectCircle(mesh, ref shapeDefinitionList, makeGreen);
                    // A fit is checked by rebuilding the newest entry's mesh at quality 9 and
                    // taking its bounds. A failed check removes only that last entry and lets the
                    // mesh fall through to the ply fallback.
                    if (detected && !skipBoundsCheck && shapeDefinitionList.Count > 0)
                    {
                        BoundsD shapeBounds = shapeDefinitionList[shapeDefinitionList.Count - 1].GetMesh(9).GetBounds(false);
                        if (isPipe && (shapeDefinitionList[shapeDefinitionList.Count - 1] is
                                CylinderShapeDefinition ||
                            shapeDefinitionList[shapeDefinitionList.Count - 1] is
                                RotationalSolidShapeDefinition))
                        {
                            // Example: pipe meshes that together span 1.0 in X and a fitted
                            // cylinder 2.5 wide in X give 2.5 > 2.0, so the cylinder is dropped;
                            // at 1.8 it would be kept. Only growth is limited, so a shape much
                            // smaller than the pipe passes.
                            double maxSizeRatio = 2.0;
                            if (shapeBounds.Size.X / pipeBounds.Size.X > maxSizeRatio || shapeBounds.Size.Y / pipeBounds.Size.Y > maxSizeRatio ||
                                shapeBounds.Size.Z / pipeBounds.Size.Z > maxSizeRatio)
                            {
                                shapeDefinitionList.RemoveAt(shapeDefinitionList.Count - 1);
                                detected = false;
                            }
                        }
                        else
                        {
                            BoundsD meshBounds = mesh.GetBounds(false);
                            // Each face of the shape's box must lie within
                            // allowedRelativeDeviation of the mesh's size on that axis. A mesh 2.0
                            // long in X with the default gives a tolerance of about 0.2, so a
                            // shape whose Min.X is 0.25 away is rejected. An axis on which the
                            // mesh is flat gets zero tolerance, so any difference there rejects
                            // the shape.
                            double toleranceX = Math.Abs(meshBounds.Size.X) * allowedRelativeDeviation;
                            double toleranceY = Math.Abs(meshBounds.Size.Y) * allowedRelativeDeviation;
                            double toleranceZ = Math.Abs(meshBounds.Size.Z) * allowedRelativeDeviation;
                            if (Math.Abs(meshBounds.Min.X - shapeBounds.Min.X) > toleranceX || Math.Abs(meshBounds.Min.Y - shapeBounds.Min.Y) > toleranceY || Math.Abs(meshBounds.Min.Z - shapeBounds.Min.Z) > toleranceZ || Math.Abs(meshBounds.Max.X - shapeBounds.Max.X) > toleranceX || Math.Abs(meshBounds.Max.Y - shapeBounds.Max.Y) > toleranceY || Math.Abs(meshBounds.Max.Z - shapeBounds.Max.Z) > toleranceZ)
                            {
                                shapeDefinitionList.RemoveAt(shapeDefinitionList.Count - 1);
                                detected = false;
                            }
                        }
                    }
                }
                if (!detected)
                {
                    // The fallback wraps the mesh itself; with plyAddVertexColor false, the list
                    // returned by GetColors is emptied before the ply entry is made.
                    if (plyAddVertexColor)
                    {
                        shapeDefinitionList.Add(new PlyShapeDefinition(1, mesh));
                    }
                    else
                    {
                        mesh.GetColors().Clear();
                        shapeDefinitionList.Add(new PlyShapeDefinition(1, mesh));
                    }

                    // Circles are requested only for meshes that ended as ply entries, and only
                    // after the entry has been added.
                    if (addCircles)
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
            bool detected = false;
            // count marks where this call's entries begin, so the RemoveRange at the end drops
            // exactly what the detectors appended, whether they failed, threw or failed the bounds
            // check.
            int count = export.Count;
            try
            {
                // Any other name leaves detected false; RemoveRange then removes nothing, because
                // no entry was appended.
                switch (name.ToLower())
                {
                    case "revitpipe":
                        detected = CylinderDetector.DetectCylinderFromCaps(mesh, ref export, makeGreen);
                        if (detected)
                        {
                            BoundsD meshBounds = mesh.GetBounds(false);
                            // The same per-axis test as in DetectShape, applied to the cylinder
                            // fitted from the caps.
                            BoundsD shapeBounds = export[export.Count - 1].GetMesh(9).GetBounds(false);
                            double toleranceX = Math.Abs(meshBounds.Size.X) * allowedRelativeDeviation;
                            double toleranceY = Math.Abs(meshBounds.Size.Y) * allowedRelativeDeviation;
                            double toleranceZ = Math.Abs(meshBounds.Size.Z) * allowedRelativeDeviation;
                            if (Math.Abs(meshBounds.Min.X - shapeBounds.Min.X) > toleranceX || Math.Abs(meshBounds.Min.Y - shapeBounds.Min.Y) > toleranceY || Math.Abs(meshBounds.Min.Z - shapeBounds.Min.Z) > toleranceZ || Math.Abs(meshBounds.Max.X - shapeBounds.Max.X) > toleranceX || Math.Abs(meshBounds.Max.Y - shapeBounds.Max.Y) > toleranceY || Math.Abs(meshBounds.Max.Z - shapeBounds.Max.Z) > toleranceZ)
                            {
                                detected = false;
                            }
                        }
                        break;
                    case "revittorus":
                        // Two cap-based torus fits are tried in turn, and the bounds test below
                        // applies to whichever one succeeded.
                        detected = TorusDetector.DetectPvcTorus90FromCaps(mesh, ref export, makeGreen);
                        if (!detected)
                            detected = TorusDetector.DetectTorus90FromCaps(mesh, ref export, makeGreen);
                        if (detected)
                        {
                            BoundsD meshBounds = mesh.GetBounds(false);
                            double toleranceX = Math.Abs(meshBounds.Size.X) * allowedRelativeDeviation;
                            double toleranceY = Math.Abs(meshBounds.Size.Y) * allowedRelativeDeviation;
                            double toleranceZ = Math.Abs(meshBounds.Size.Z) * allowedRelativeDeviation;
                            // shapeBounds starts from the last entry, so the loop below stops
                            // before Count - 1 to avoid adding that entry twice.
                            BoundsD shapeBounds = export[export.Count - 1].GetMesh(9).GetBounds(false);
                            // A bend may be exported as several entries, so the bounds of every
                            // non-colour entry this detection appended are merged before comparing
                            // them with the mesh.
                            for (int index = count; index < export.Count - 1; ++index)
                            {
                                if (!(export[index] is ColorShapeDefinition))
                                {
                                    BoundsD entryBounds = export[index].GetMesh(9).GetBounds(false);
                                    shapeBounds.Add(entryBounds);
                                }
                            }
                            if (Math.Abs(meshBounds.Min.X - shapeBounds.Min.X) > toleranceX || Math.Abs(meshBounds.Min.Y - shapeBounds.Min.Y) > toleranceY || Math.Abs(meshBounds.Min.Z - shapeBounds.Min.Z) > toleranceZ || Math.Abs(meshBounds.Max.X - shapeBounds.Max.X) > toleranceX || Math.Abs(meshBounds.Max.Y - shapeBounds.Max.Y) > toleranceY || Math.Abs(meshBounds.Max.Z - shapeBounds.Max.Z) > toleranceZ)
                            {
                                detected = false;
                            }
                        }

                        break;
                }
            }
            catch
            {
                // An exception from a detector or from GetMesh or GetBounds counts as no fit and
                // does not reach DetectShape.
                detected = false;
            }

            if (!detected)
                export.RemoveRange(count, export.Count - count);
            return detected;
        }
    }
}
