// Replaces the Clipper polygon clipping library (version 6 API, integer coordinates) that the
// tesselator uses under NewMath.Geometry.Polygons.Clipper. Only the members the tesselator calls
// are here; the clipping itself is handed on to the Clipper2 package.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace NewMath.Geometry.Polygons.Clipper
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        /// <summary>
        /// The values are cut to whole numbers; callers round them first.
        /// </summary>
        public IntPoint(double x, double y)
        {
            X = (long)x;
            Y = (long)y;
        }
    }

    public enum ClipType { ctIntersection, ctDifference }

    public enum PolyType { ptSubject, ptClip }

    public enum PolyFillType { pftNonZero }

    public class Clipper
    {
        private readonly Paths64 _subjects = new Paths64();
        private readonly Paths64 _clips = new Paths64();

        /// <summary>
        /// Only closed paths are taken; an open path throws NotSupportedException.
        /// </summary>
        public bool AddPath(List<IntPoint> path, PolyType polyType, bool closed)
        {
            if (!closed) throw new NotSupportedException("Open paths are not supported.");
            var path64 = new Path64(path.Count);
            foreach (var point in path)
                path64.Add(new Point64(point.X, point.Y));
            (polyType == PolyType.ptSubject ? _subjects : _clips).Add(path64);
            return true;
        }

        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            foreach (var path in paths)
                AddPath(path, polyType, closed);
            return true;
        }

        /// <summary>
        /// Clears solution and fills it with the result: outer contours run counter-clockwise
        /// (positive area), holes clockwise.
        /// </summary>
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            var clipper = new Clipper64();
            clipper.AddSubject(_subjects);
            clipper.AddClip(_clips);
            var result = new Paths64();
            // pftNonZero is the only fill type, so subject and clip share Clipper2's single rule.
            var succeeded = clipper.Execute(clipType == ClipType.ctIntersection ? Clipper2Lib.ClipType.Intersection : Clipper2Lib.ClipType.Difference,
                FillRule.NonZero, result);

            solution.Clear();
            foreach (var path64 in result)
            {
                var path = new List<IntPoint>(path64.Count);
                foreach (var point in path64)
                    path.Add(new IntPoint(point.X, point.Y));
                solution.Add(path);
            }
            return succeeded;
        }
    }
}
