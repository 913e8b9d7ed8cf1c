/*
 * Tests for the algebra types: vectors, bounds, circles, planes, lines, 2D pose matrices and prime
 * factorization. Each test builds its inputs directly, calls one or two library methods and
 * compares the results with values worked out by hand. AssertNear supplies component-wise vector
 * comparison, and CirclePoints supplies evenly spaced sample points on a circle. The tests share
 * no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids;
using Xunit;

namespace NewMath.Tests
{
    public class AlgebraTests
    {
        /// <summary>
        /// Compares the three components one by one, each to the given number of decimal places
        /// through xUnit's double overload, so differences below about 1e-9 pass by default.
        /// </summary>
        private static void AssertNear(Vector3D expected, Vector3D actual, int precision = 9)
        {
            Assert.Equal(expected.X, actual.X, precision);
            Assert.Equal(expected.Y, actual.Y, precision);
            Assert.Equal(expected.Z, actual.Z, precision);
        }

        /// <summary>
        /// Returns count points spaced 2π/count apart, of the given radius, in the plane z =
        /// center.Z, starting on the +X side; with count 12 they lie every 30°, the first at center
        /// + (radius, 0, 0).
        /// </summary>
        private static List<Vector3D> CirclePoints(Vector3D center, double radius, int count)
        {
            return Enumerable.Range(0, count)
                .Select(i => center + new Vector3D(radius * Math.Cos(i * 2 * Math.PI / count), radius * Math.Sin(i * 2 * Math.PI / count), 0))
                .ToList();
        }

        [Fact]
        public void BodyRotationOfAnUprightBodyRebuildsItsMatrix()
        {
            // Turned by π/2 about Y the X axis points straight down: only z - x is fixed there.
            var body = new Box { TransformationMatrix = new Matrix4D(0.5, Math.PI / 2, 0.2, 0, 0, 0) };

            // The body's matrix has zero translation, so a matrix rebuilt from the Rotation read
            // back and Vector3D.Zero must equal it entry by entry; the angles themselves are not
            // compared, only the matrix they produce.
            var rebuilt = new Matrix4D(body.Rotation, Vector3D.Zero);

            for (var i = 0; i < 16; i++)
                Assert.Equal(body.TransformationMatrix[i], rebuilt[i], 9);
        }

        [Fact]
        public void BoundsIntersectGivesTheOverlapAndEncapsulateGrows()
        {
            // BoundsD takes a centre and a size: a spans -1..1 on every axis and b spans 0..2, so
            // their overlap is [0, 1]³, centre 0.5 and size 1.
            var a = new BoundsD(Vector3D.Zero, new Vector3D(2, 2, 2));
            var b = new BoundsD(new Vector3D(1, 1, 1), new Vector3D(2, 2, 2));

            var overlap = a.Intersect(b);
            // Runs after Intersect, so the overlap uses the original a; the point lies inside a on
            // Y and Z, so only Max.X moves out to 3 and Min stays (-1, -1, -1).
            a.Encapsulate(new Vector3D(3, 0, 0));

            AssertNear(new Vector3D(0.5, 0.5, 0.5), overlap.Center);
            AssertNear(new Vector3D(1, 1, 1), overlap.Size);
            AssertNear(new Vector3D(-1, -1, -1), a.Min);
            AssertNear(new Vector3D(3, 1, 1), a.Max);
        }

        [Fact]
        public void Bounds2DEncapsulateAndIntersects()
        {
            var a = new Bounds2D(Vector2D.Zero, new Vector2D(2, 2));
            // a spans (-1, -1) to (1, 1) and this widens Max.X to 4; the box at (5, 0) of size 2
            // starts at X = 4 and only touches, which must count as intersecting, while the one at
            // (6, 0) of size 1 starts at 5.5.
            a.Encapsulate(new Vector2D(4, 0));

            Assert.Equal(4.0, a.Max.X, 9);
            Assert.True(a.Intersects(new Bounds2D(new Vector2D(5, 0), new Vector2D(2, 2))));
            Assert.False(a.Intersects(new Bounds2D(new Vector2D(6, 0), new Vector2D(1, 1))));
        }

        [Fact]
        public void CircleFromPointsFindsCentreRadiusAndNormal()
        {
            // Twelve points on a radius-2 circle around (1, 2, 3) in a plane parallel to XY; only
            // the size of the normal's Z part is checked, so either orientation passes.
            var circle = Circle3D.FromPoints(CirclePoints(new Vector3D(1, 2, 3), 2, 12), 0.01);

            Assert.Equal(2, circle.Radius, 9);
            AssertNear(new Vector3D(1, 2, 3), circle.Translation);
            Assert.Equal(1, Math.Abs(circle.Normal.Z), 9);

            // The second point lies opposite the first, so the normal comes from the third.
            var upright = Circle3D.FromPoints(new List<Vector3D> { new Vector3D(2, 0, 0), new Vector3D(-2, 0, 0), new Vector3D(0, 0, 2), new Vector3D(0, 0, -2) }, 0.01);
            // All four points have y = 0, so the normal must be ±Y.
            Assert.Equal(1, Math.Abs(upright.Normal.Y), 9);
        }

        [Fact]
        public void CircleFromPointsOffThePlaneIsNull()
        {
            var points = CirclePoints(Vector3D.Zero, 2, 12);
            // Lifting one of the twelve points by 1 takes it off the plane of the others, far
            // beyond 0.01, so no circle is returned.
            points[5] = points[5] + new Vector3D(0, 0, 1);

            Assert.Null(Circle3D.FromPoints(points, 0.01));
        }

        [Fact]
        public void CircleEqualsScoresTheSameCircle()
        {
            var c = new Circle3D(new Vector3D(1, 2, 3), new Vector3D(0, 0, 1), 2);

            // This Equals overload returns a number rather than a bool; a circle compared with
            // itself scores 1 for both argument sets tried.
            Assert.Equal(1, c.Equals(c, 1, 1, 0.5), 9);
            Assert.Equal(1, c.Equals(c, 0, 0, 1), 9);
        }

        [Fact]
        public void PlaneAreOnPlaneGivesTheNormalOrRejects()
        {
            // AreOnPlane writes the found normal through the ref argument; for the unit square in
            // z = 0 it is (0, 0, 1), while the bent list lifts one corner by 1 and is rejected.
            var normal = default(Vector3D);
            var flat = new List<Vector3D> { new(0, 0, 0), new(1, 0, 0), new(0, 1, 0), new(1, 1, 0) };
            var bent = new List<Vector3D> { new(0, 0, 0), new(1, 0, 0), new(0, 1, 0), new(1, 1, 1) };

            Assert.True(Plane.AreOnPlane(flat, 0.01, ref normal));
            AssertNear(new Vector3D(0, 0, 1), normal);
            Assert.False(Plane.AreOnPlane(bent, 0.01, ref normal));
        }

        [Fact]
        public void LineIntersectGivesTheClosestApproachOrNullWhenParallel()
        {
            // The X axis and a line parallel to Y at z = 1 pass over each other at x = 0 without
            // meeting; Intersect returns their shortest connecting segment, from (0, 0, 0) on this
            // line to (0, 0, 1) on the other, and null for the parallel line at y = 1.
            var line = new Line3D(new Vector3D(-1, 0, 0), new Vector3D(1, 0, 0));

            var segment = line.Intersect(new Line3D(new Vector3D(0, -1, 1), new Vector3D(0, 1, 1)));

            AssertNear(Vector3D.Zero, segment.StartVertex);
            AssertNear(new Vector3D(0, 0, 1), segment.EndVertex);
            Assert.Null(line.Intersect(new Line3D(new Vector3D(0, 1, 0), new Vector3D(2, 1, 0))));
        }

        [Fact]
        public void LineToleranceScalesWithLength()
        {
            // The same crossing as above at a scale of 0.05 must still give the segment from
            // (0.025, 0, 0) to (0.025, 0, 1).
            var segment = new Line3D(new Vector3D(0, 0, 0), new Vector3D(0.05, 0, 0)).Intersect(new Line3D(new Vector3D(0.025, -0.025, 1), new Vector3D(0.025, 0.025, 1)));

            AssertNear(new Vector3D(0.025, 0, 0), segment.StartVertex);
            AssertNear(new Vector3D(0.025, 0, 1), segment.EndVertex);
            // Three corners of a right angle with legs 0.05 must not be reported as collinear at
            // this small scale.
            Assert.False(Line3D.Collinear(new Vector3D(0, 0, 0), new Vector3D(0.05, 0, 0), new Vector3D(0, 0.05, 0)));
        }

        [Fact]
        public void Matrix3DPoseTurnsAndMovesAPoint()
        {
            // The pose turns first and then moves: (1, 0) turned by π/2 is (0, 1), plus (3, 4)
            // gives (3, 5).
            var v = new Matrix3D(Math.PI / 2, new Vector2D(3, 4)) * new Vector2D(1, 0);

            Assert.Equal(3, v.X, 9);
            Assert.Equal(5, v.Y, 9);
        }

        [Fact]
        public void FactorizeGivesBasesAndPowers()
        {
            // 360 = 2³ · 3² · 5, returned in ascending order of base as (base, power) pairs held
            // as doubles; 1 has no prime factors and gives an empty list.
            var factors = PrimeFactorization.Factorize(360);

            Assert.Equal(new[] { (2.0, 3.0), (3.0, 2.0), (5.0, 1.0) }, factors.Select(f => (f.Base, f.Power)));
            Assert.Empty(PrimeFactorization.Factorize(1));
        }

        [Fact]
        public void PrimeFactorizationHandlesNumbersNearIntMax()
        {
            // The digits of 6442450977 sum to 48, so it is divisible by 3; 2147483647 is
            // int.MaxValue and a prime, so it factorizes to itself with power 1.
            Assert.False(PrimeFactorization.IsPrime(6442450977));
            Assert.Equal(new[] { (2147483647.0, 1.0) }, PrimeFactorization.Factorize(2147483647).Select(f => (f.Base, f.Power)));
            Assert.Equal(new[] { (2.0, 1.0), (3.0, 2.0), (7.0, 1.0), (11.0, 1.0), (31.0, 1.0), (151.0, 1.0), (331.0, 1.0) }, PrimeFactorization.Factorize(2147483646).Select(f => (f.Base, f.Power)));
        }

        /// <summary>
        /// 1 counts as not prime, and 9 = 3² is composite though odd.
        /// </summary>
        [Theory]
        [InlineData(1, false)]
        [InlineData(2, true)]
        [InlineData(9, false)]
        [InlineData(13, true)]
        public void IsPrime(long number, bool expected)
        {
            Assert.Equal(expected, PrimeFactorization.IsPrime(number));
        }
    }
}
