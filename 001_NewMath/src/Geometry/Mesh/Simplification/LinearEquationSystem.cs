/*
 * Solves a 4×4 linear system, held as a 16-element row-major array, by LU decomposition with
 * partial pivoting. Callers call Init with the matrix, then Decompose, and call Solve only if
 * Decompose returns true. Solve may then be called more than once. Dispose returns the working
 * arrays to per-thread pools. The input matrix is only read and stays owned by the caller. The LU
 * and pivot arrays are rented in Init and released in Dispose, so an instance can be reused by
 * calling Init again after Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NewMath.Geometry.Triangles;
using NewMath.Utils;

namespace NewMath.Geometry.Mesh.Simplification
{
    public class LinearEquationSystem : IDisposable
    {
        private const double _epsilon = 1.0e-7;
        private const int _n = 4;
        /// <summary>
        /// The caller's matrix is read but never written, and it must stay unchanged until
        /// Decompose finishes.
        /// </summary>
        private double[] _a;
        /// <summary>
        /// Holds L below the diagonal, with a unit diagonal implied, and U on and above the
        /// diagonal, both for the row-permuted matrix.
        /// </summary>
        private double[] _lu;
        /// <summary>
        /// pivot[k] is the row of the input matrix that ends up as row k of the factorization.
        /// </summary>
        private int[] _pivot;

        public void Init(double[] a)
        {
            _a = a;
            // Pooled arrays keep their earlier contents, so lu is zeroed and pivot is reset to the
            // identity permutation below.
            _lu = LuPool.Value.New();

            for (var i = 0; i < _n * _n; i++) _lu[i] = 0;

            _pivot = PivotPool.Value.New();
            for (var i = 0; i < _n; i++) _pivot[i] = i;
        }

        /// <summary> Decompose the Quality. </summary>
        /// <returns> True when the Quality decomposed. </returns>
        public bool Decompose()
        {
            for (var column = 0; column < _n; column++)
            {
                // Computes the entries of U above the diagonal in this column from the L rows
                // already computed.
                for (var row = 0; row < column; row++)
                {
                    var s = _a[GetIndex(_pivot[row], column)];

                    for (var i = 0; i < row; i++)
                    {
                        s -= _lu[GetIndex(row, i)] *
                             _lu[GetIndex(i, column)];
                    }

                    _lu[GetIndex(row, column)] = s;
                }

                var maxValue = 0.0;
                var pivot = column;

                // Computes a candidate diagonal value for each remaining row and picks the one
                // with the largest magnitude as pivot, which limits rounding error.
                for (var row = column; row < _n; row++)
                {
                    var s = _a[GetIndex(_pivot[row], column)];

                    for (var i = 0; i < column; i++)
                    {
                        s -= _lu[GetIndex(row, i)] *
                             _lu[GetIndex(i, column)];
                    }

                    s = Math.Abs(s);

                    if (maxValue < s)
                    {
                        maxValue = s;
                        pivot = row;
                    }
                }

                // A column whose best pivot is below 1e-7 is treated as singular; lu is then left
                // partly filled and Solve must not be used.
                if (maxValue < _epsilon) return false;

                // Pivoting
                int swap;

                swap = _pivot[column];
                _pivot[column] = _pivot[pivot];
                _pivot[pivot] = swap;

                // Swapping whole lu rows also moves the L entries already computed for earlier
                // columns, which keeps them matched with the swapped pivot entries.
                SwapRow(_lu, column, pivot, _n);

                var row2 = column;
                // The diagonal entry is recomputed after the swap because the chosen row now sits
                // at position column.
                var s2 = _a[GetIndex(_pivot[row2], column)];

                for (var i = 0; i < row2; i++)
                {
                    s2 -= _lu[GetIndex(row2, i)] *
                          _lu[GetIndex(i, column)];
                }

                // Apply the linear-equation.
                _lu[GetIndex(row2, column)] = s2;

                for (var row = column + 1; row < _n; row++)
                {
                    var s = _a[GetIndex(_pivot[row], column)];

                    for (var i = 0; i < column; i++)
                    {
                        s -= _lu[GetIndex(row, i)] *
                             _lu[GetIndex(i, column)];
                    }

                    // L entries are divided by the U diagonal, which is nonzero because the pivot
                    // passed the epsilon test.
                    _lu[GetIndex(row, column)] =
                        s / _lu[GetIndex(column, column)];
                }
            }

            return true;
        }

        /// <summary> Solve the Quality. </summary>
        public void Solve(double[] b, ref double[] x)
        {
            for (var row = 0; row < _n; row++)
            {
                // Forward substitution with the unit-diagonal L on b reordered by pivot; x
                // temporarily holds the intermediate vector.
                var s = b[_pivot[row]];

                for (var i = 0; i < row; i++)
                {
                    s -= _lu[GetIndex(row, i)] * x[i];
                }

                x[row] = s;
            }

            // Back substitution with U runs from the last row up and overwrites x in place. For a
            // diagonal matrix (2, 2, 2, 1) and b = (0, 0, 0, 1), x becomes (0, 0, 0, 1).
            for (var row = _n - 1; row >= 0; row--)
            {
                var s = x[row];

                var alpha = 1.0 / _lu[GetIndex(row, row)];

                for (var i = row + 1; i < _n; i++)
                {
                    s -= _lu[GetIndex(row, i)] * x[i];
                }

                x[row] = s * alpha;
            }
        }

        private int GetIndex(int i, int j)
        {
            return i * _n + j;
        }

        private static void SwapRow(IList<double> a, int row0, int row1, int n)
        {
            var idx0 = row0 * n;
            var idx1 = row1 * n;

            for (var column = 0; column < n; column++)
            {
                var s0 = a[idx0 + column];
                a[idx0 + column] = a[idx1 + column];
                a[idx1 + column] = s0;
            }
        }

        #region LU Pool

        static readonly ThreadLocal<ObjectPool<double[]>> LuPool = new ThreadLocal<ObjectPool<double[]>>(
            valueFactory: () => new ObjectPool<double[]>(initialCapacity: 8, _ => { },
                allocator: () => new double[_n * _n]));

        #endregion

        #region Pivot Pool

        static readonly ThreadLocal<ObjectPool<int[]>> PivotPool = new ThreadLocal<ObjectPool<int[]>>(
            valueFactory: () => new ObjectPool<int[]>(initialCapacity: 8, _ => { },
                allocator: () => new int[_n]));

        #endregion

        #region Disposing

        public void Dispose()
        {
            // Both fields are set to null, so calling Dispose a second time does not store the
            // same array twice.
            StoreInPool(PivotPool.Value, ref _pivot);
            StoreInPool(LuPool.Value, ref _lu);
        }

        private static void StoreInPool<T>(ObjectPool<T[]> pool, ref T[] instance)
        {
            if (instance != null)
            {
                pool.Store(instance);
                instance = null;
            }
        }

        #endregion
    }
}
