/*
 * Base class for the detectors, holding the Green and Red colors they export and a Jacobi eigen
 * solver for symmetric 3x3 matrices.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
  public class Detector
  {
    public static readonly Color Green = new Color(0, 1, 0, 1);
    public static readonly Color Red = new Color(1, 0, 0);

    /// <summary>
    /// Eigenvalues in ascending order and their unit eigenvectors of a symmetric 3x3 matrix, by
    /// Jacobi rotations.
    /// </summary>
    internal static void Eigen(double[,] matrix, out double[] values, out Vector3D[] vectors)
    {
      // Works on a copy, so the caller's matrix is left unchanged.
      var a = (double[,])matrix.Clone();
      var v = new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
      for (var sweep = 0; sweep < 50; sweep++)
      {
        var off = Math.Abs(a[0, 1]) + Math.Abs(a[0, 2]) + Math.Abs(a[1, 2]);
        // Stops once the summed off-diagonal magnitudes fall to 1e-15 of the summed diagonal
        // magnitudes, or after 50 sweeps. Only the upper triangle is read, so the input must be
        // symmetric.
        if (off <= 1e-15 * (Math.Abs(a[0, 0]) + Math.Abs(a[1, 1]) + Math.Abs(a[2, 2])))
          break;
        for (var p = 0; p < 2; p++)
        {
          for (var q = p + 1; q < 3; q++)
          {
            if (a[p, q] == 0)
              continue;
            // The rotation in the p-q plane that zeroes a[p, q].
            var theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
            // Taking the smaller root of t^2 + 2*theta*t - 1 = 0 keeps |t| at or below 1, which
            // limits each rotation to at most 45 degrees.
            var t = (theta >= 0 ? 1 : -1) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
            var c = 1 / Math.Sqrt(t * t + 1);
            var s = t * c;
            for (var k = 0; k < 3; k++)
            {
              var akp = a[k, p];
              a[k, p] = c * akp - s * a[k, q];
              a[k, q] = s * akp + c * a[k, q];
            }
            for (var k = 0; k < 3; k++)
            {
              var apk = a[p, k];
              a[p, k] = c * apk - s * a[q, k];
              a[q, k] = s * apk + c * a[q, k];
            }
            // v collects the rotations, so its column i ends up as the eigenvector for the
            // diagonal entry a[i, i].
            for (var k = 0; k < 3; k++)
            {
              var vkp = v[k, p];
              v[k, p] = c * vkp - s * v[k, q];
              v[k, q] = s * vkp + c * v[k, q];
            }
          }
        }
      }

      // For a final diagonal of 3, 1, 2 the order is 1, 2, 0, which gives values 1, 2, 3 with the
      // matching columns of v.
      var order = Enumerable.Range(0, 3).OrderBy(i => a[i, i]).ToArray();
      values = order.Select(i => a[i, i]).ToArray();
      vectors = order.Select(i => new Vector3D(v[0, i], v[1, i], v[2, i])).ToArray();
    }
  }
}
