/*
 * Stores a plane-distance error quadric, a symmetric 4×4 matrix kept as its ten lower-triangle
 * entries. A plane (a, b, c, d) gives the outer product of that vector with itself. Quadrics of
 * several planes are summed with + and weighted with *, and multiplying by a point returns the
 * accumulated error there. MinError finds the position of least error by building a 4×4 system and
 * handing it to a pooled LinearEquationSystem. Every work array is rented from and returned to
 * per-thread pools, so repeated calls allocate little.
 */
using System;
using System.Threading;
using NewMath.Algebra;
using NewMath.Utils;

namespace NewMath.Geometry.Mesh.Simplification
{
    public struct Quality
    {
        /// <summary>
        /// _mRC is row R, column C; the upper triangle mirrors these entries.
        /// </summary>
        private double _m00, _m10, _m11, _m20, _m21, _m22, _m30, _m31, _m32, _m33;

        public Quality(Vector4D plane)
            : this(plane.X, plane.Y, plane.Z, plane.W)
        {
        }

        public Quality(double a, double b, double c, double d)
        {
            _m00 = a * a;
            _m10 = b * a;
            _m11 = b * b;
            _m20 = c * a;
            _m21 = c * b;
            _m22 = c * c;
            _m30 = d * a;
            _m31 = d * b;
            _m32 = d * c;
            _m33 = d * d;
        }

        public static Quality operator +(Quality q0, Quality q1)
        {
            return new Quality
            {
                _m00 = q0._m00 + q1._m00,
                _m10 = q0._m10 + q1._m10,
                _m11 = q0._m11 + q1._m11,
                _m20 = q0._m20 + q1._m20,
                _m21 = q0._m21 + q1._m21,
                _m22 = q0._m22 + q1._m22,
                _m30 = q0._m30 + q1._m30,
                _m31 = q0._m31 + q1._m31,
                _m32 = q0._m32 + q1._m32,
                _m33 = q0._m33 + q1._m33,
            };
        }

        public static Quality operator *(Quality q0, double multi)
        {
            return new Quality
            {
                _m00 = q0._m00 * multi,
                _m10 = q0._m10 * multi,
                _m11 = q0._m11 * multi,
                _m20 = q0._m20 * multi,
                _m21 = q0._m21 * multi,
                _m22 = q0._m22 * multi,
                _m30 = q0._m30 * multi,
                _m31 = q0._m31 * multi,
                _m32 = q0._m32 * multi,
                _m33 = q0._m33 * multi
            };
        }

        public static Quality operator *(double multi, Quality q0)
        {
            return q0 * multi;
        }

        /// <summary>
        /// Computes vᵀQv with v = (x, y, z, 1). For the plane z = 0, i.e. (0, 0, 1, 0), only _m22
        /// is 1, and the point (0, 0, 2) gives 2 × 2 = 4, the squared distance.
        /// </summary>
        public static double operator *(Quality q0, Vector3D p)
        {
            return p.X * (q0._m00 * p.X + q0._m10 * p.Y + q0._m20 * p.Z + q0._m30) +
                   p.Y * (q0._m10 * p.X + q0._m11 * p.Y + q0._m21 * p.Z + q0._m31) +
                   p.Z * (q0._m20 * p.X + q0._m21 * p.Y + q0._m22 * p.Z + q0._m32) +
                   (q0._m30 * p.X + q0._m31 * p.Y + q0._m32 * p.Z + q0._m33);
        }

        /// <summary> Returns the min error. </summary>
        /// <returns>Return Vector3D.Zero if failed.</returns>
        public Vector3D MinError()
        {   
            // Rented here and returned in the outermost finally, after the equation system that
            // reads it is done.
            var deriv = Derivative();

            try
            {
                var linearEquationSystem = _linearEquationSystemPool.Value.New();
                try
                {
                    linearEquationSystem.Init(deriv);

                    using (linearEquationSystem)
                    {
                        // Decompose fails when a pivot is below 1e-7, for example for the all-zero
                        // default Quality, and the caller then gets Vector3D.Zero.
                        if (!linearEquationSystem.Decompose())
                        {
                            return Vector3D.Zero;
                        }

                        // Solve the linear-equation system.
                        var xa = _solvePool.Value.New();
                        var b = _solvePool.Value.New();
                        try
                        {
                            // Pooled arrays keep their old values, so both are cleared before use.
                            for (int i = 0; i < xa.Length; ++i)
                            {
                                xa[i] = 0;
                                b[i] = 0;
                            }

                            // The right side (0, 0, 0, 1) and the last matrix row (0, 0, 0, 1)
                            // force w = 1, while the first three rows set the partial derivatives
                            // of the error to zero.
                            b[3] = 1.0f;

                            linearEquationSystem.Solve(b, ref xa);

                            return new Vector3D(xa[0], xa[1], xa[2]);
                        }
                        finally
                        {
                            _solvePool.Value.Store(xa);
                            _solvePool.Value.Store(b);
                        }
                    }
                }
                finally
                {
                    // The using block's Dispose has already returned the LU and pivot arrays; here
                    // the object itself goes back to its pool.
                    _linearEquationSystemPool.Value.Store(linearEquationSystem);
                }
            }
            finally
            {
                _derivatePool.Value.Store(deriv);
            }
        }

        double[] Derivative()
        {
            // Row-major layout: rows 0 to 2 are the first three rows of the full symmetric matrix,
            // and row 3 is (0, 0, 0, 1).
            var deriv = _derivatePool.Value.New();
            deriv[0] = _m00;
            deriv[1] = _m10;
            deriv[2] = _m20;
            deriv[3] = _m30;
            deriv[4] = _m10;
            deriv[5] = _m11;
            deriv[6] = _m21;
            deriv[7] = _m31;
            deriv[8] = _m20;
            deriv[9] = _m21;
            deriv[10] = _m22;
            deriv[11] = _m32;
            deriv[12] = 0;
            deriv[13] = 0;
            deriv[14] = 0;
            deriv[15] = 1;
            return deriv;
        }

        #region Array pools

        /// <summary>
        /// ThreadLocal gives each thread its own pool, and the arrays are sized for the fixed 4×4
        /// system.
        /// </summary>
        static readonly ThreadLocal<ObjectPool<double[]>> _derivatePool = new ThreadLocal<ObjectPool<double[]>>(
            valueFactory: () => new ObjectPool<double[]>(initialCapacity: 8, _ => { },
                allocator: () => new double[4 * 4]));

        static readonly ThreadLocal<ObjectPool<double[]>> _solvePool = new ThreadLocal<ObjectPool<double[]>>(
            valueFactory: () => new ObjectPool<double[]>(initialCapacity: 8, _ => { },
                allocator: () => new double[4]));

        static readonly ThreadLocal<ObjectPool<LinearEquationSystem>> _linearEquationSystemPool =
            new ThreadLocal<ObjectPool<LinearEquationSystem>>(
                valueFactory: () => new ObjectPool<LinearEquationSystem>(initialCapacity: 8, _ => { },
                    allocator: () => new LinearEquationSystem()));

        #endregion
    }
}
