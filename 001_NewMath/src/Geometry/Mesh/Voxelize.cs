using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewMath.Geometry.Mesh
{
    /// <summary>
    /// Integer grid cell. The default struct equality compares X, Y and Z, which lets HashSet treat
    /// equal cells as one.
    /// </summary>
    public struct IntVector3D
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }

        public IntVector3D(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public class IntVector3DWrapper : IEnumerable<IntVector3D>
    {
        private readonly IEnumerable<Vector3> _vertices;

        public IntVector3DWrapper(IEnumerable<Vector3> vertices)
        {
            _vertices = vertices;
        }

        public IEnumerator<IntVector3D> GetEnumerator()
        {
            foreach (var vertex in _vertices)
            {
                // Rounded down, so -0.5 lands in cell -1 and 0.5 in cell 0; values beyond int
                // range do not fit a cell.
                yield return new IntVector3D((int) Math.Floor(vertex.x), (int) Math.Floor(vertex.y), (int) Math.Floor(vertex.z));
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Counts distinct filled unit cells. Adding a point twice, or two points in the same cell,
    /// does not raise TotalVolume.
    /// </summary>
    public class VolumeCalculator
    {
        public HashSet<IntVector3D> FilledVolumeLocationHash { get; }
        public int TotalVolume => FilledVolumeLocationHash.Count;

        public VolumeCalculator()
        {
            FilledVolumeLocationHash = new HashSet<IntVector3D>();
        }

        /// <summary>
        /// Creates a new volume from the proided vertices. The passed vertex list will be casted to int values.
        /// </summary>
        /// <param name="vertices"></param>
        public void AddNewVolume(IList<Algebra.Vector3D> vertices)
        {
            foreach (var vertex in vertices)
            {
                // Rounded down: (1.9, -1.9, 0.2) becomes cell (1, -2, 0).
                AddNewVertex((int)Math.Floor(vertex.X), (int)Math.Floor(vertex.Y), (int)Math.Floor(vertex.Z));
            }
        }

        /// <summary>
        /// Creates a new volume from the proided vertices.
        /// </summary>
        /// <param name="vertices"></param>
        public void AddNewVolume(IEnumerable<IntVector3D> vertices)
        {
            foreach (var vertex in vertices)
            {
                FilledVolumeLocationHash.Add(vertex);
            }
        }

        private void AddNewVertex(int x, int y, int z)
        {
            var vertex = new IntVector3D(x, y, z);
            FilledVolumeLocationHash.Add(vertex);
        }
    }
}
