/*
 * Turns a list of 2D points into a denser polyline by sampling a uniform B-spline whose control
 * points are the input points, padded at both ends. The constructor packs the points into triples,
 * builds the padded control list and integer knots, and hands them to BSplineToPoints, which calls
 * DeBoor once per sample. DeBoor evaluates X and Y separately. The samples replace the contents of
 * Points; for degree 1 or lower the input list is used as it is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NewMath.Algebra;

namespace NewMath.Geometry.BezierSplines;

public class BezierSpline
{
	public List<Vector2D> Points { get; } = new List<Vector2D>();

	/// <summary>
	/// De Boor evaluation at parameter distance inside knot span index. d holds control coordinates
	/// index−degree+1 … index+1, and each round blends neighbours in place from the top down, so
	/// d[m−1] still holds the previous round's value; d[index+1] ends as the result. With the
	/// integer knots built by the constructor the denominator is degree−i+1, for example 2 in the
	/// first round of degree 2, so it is never zero.
	/// </summary>
	private static PointF DeBoor(int degree, ref PointF[] coefficients, ref double[] knots, double distance, int index)
	{
		PointF result = default(PointF);
		double[] d = new double[index + 2];
		int k = index - degree + 1;
		while (k <= index + 1)
		{
			d[k] = coefficients[k].X;
			k++;
		}
		for (int i = 1; i <= degree; i++)
		{
			for (int m = index + 1; m >= index - degree + i + 1; m--)
			{
				double alpha = (knots[m + degree - i] - distance) / (knots[m + degree - i] - knots[m - 1]);
				double oneMinusAlpha = 1.0 - alpha;
				d[m] = alpha * d[m - 1] + oneMinusAlpha * d[m];
			}
		}
		result.X = (float)d[index + 1];
		k = index - degree + 1;
		while (k <= index + 1)
		{
			d[k] = coefficients[k].Y;
			k++;
		}
		for (int j = 1; j <= degree; j++)
		{
			for (int m = index + 1; m >= index - degree + j + 1; m--)
			{
				double alpha = (knots[m + degree - j] - distance) / (knots[m + degree - j] - knots[m - 1]);
				double oneMinusAlpha = 1.0 - alpha;
				d[m] = alpha * d[m - 1] + oneMinusAlpha * d[m];
			}
		}
		result.Y = (float)d[index + 1];
		return result;
	}

	/// <summary>
	/// Walks spans degree−1 … parameterL−1, skipping zero-width ones, and writes dense+1 samples
	/// per span into points, counting them in numberOfPoints. Both ends of a span are sampled, so
	/// neighbouring spans repeat their shared knot, and points must have room for every sample.
	/// </summary>
	private static void BSplineToPoints(int degree, int parameterL, ref PointF[] coefficients, ref double[] knot, int dense, ref PointF[] points, out int numberOfPoints)
	{
		numberOfPoints = 0;
		for (int i = degree - 1; i <= parameterL - 1; i++)
		{
			if (knot[i + 1] > knot[i])
			{
				double step = (knot[i + 1] - knot[i]) / dense;
				double t = knot[i];
				for (int j = 0; j <= dense; j++)
				{
					points[numberOfPoints] = DeBoor(degree, ref coefficients, ref knot, t, i);
					numberOfPoints++;
					// t grows by repeated addition, so the last sample of a span lands on
					// knot[i+1] only up to rounding.
					t += step;
				}
			}
		}
	}

	public BezierSpline(int degree, List<Vector2D> points, bool @switch)
	{
		if (degree > 1)
		{
			// Triples are (x, 0, y) with @switch and (0, x, y) without; the reads below take x and
			// y from the matching slots, so both layouts yield the same control coordinates.
			double[] coordinates = new double[points.Count * 3];
			for (int i = 0; i <= points.Count - 1; i++)
			{
				if (@switch)
				{
					coordinates[i * 3] = points[i].X;
					coordinates[i * 3 + 1] = 0.0;
					coordinates[i * 3 + 2] = points[i].Y;
				}
				else
				{
					coordinates[i * 3] = 0.0;
					coordinates[i * 3 + 1] = points[i].X;
					coordinates[i * 3 + 2] = points[i].Y;
				}
			}
			double[] sampleCoordinates = null;
			int controlPointCount = 0;
			// The 21 slots only hold the one or two front pads; the first Resize in the loop below
			// trims the array to the points written so far.
			PointF[] controlPoints = new PointF[21];
			switch (degree)
			{
			case 2:
				if (@switch)
				{
					controlPoints[controlPointCount].X = (float)coordinates[0];
					controlPoints[controlPointCount].Y = (float)coordinates[2];
				}
				else
				{
					controlPoints[controlPointCount].X = (float)coordinates[coordinates.GetUpperBound(0) - 1];
					controlPoints[controlPointCount].Y = (float)coordinates[coordinates.GetUpperBound(0)];
				}
				controlPointCount++;
				break;
			case 3:
				if (@switch)
				{
					controlPoints[controlPointCount].X = (float)coordinates[0];
					controlPoints[controlPointCount].Y = (float)coordinates[2];
				}
				else
				{
					controlPoints[controlPointCount].X = (float)coordinates[coordinates.GetUpperBound(0) - 1];
					controlPoints[controlPointCount].Y = (float)coordinates[coordinates.GetUpperBound(0)];
				}
				controlPointCount++;
				if (@switch)
				{
					controlPoints[controlPointCount].X = (float)coordinates[0];
					controlPoints[controlPointCount].Y = (float)coordinates[2];
				}
				else
				{
					controlPoints[controlPointCount].X = (float)coordinates[coordinates.GetUpperBound(0) - 1];
					controlPoints[controlPointCount].Y = (float)coordinates[coordinates.GetUpperBound(0)];
				}
				controlPointCount++;
				break;
			}
			// Adds every input point in order; each Resize keeps one slot free for the point about
			// to be written.
			for (int j = 0; j <= coordinates.GetUpperBound(0) - 2; j += 3)
			{
				Array.Resize(ref controlPoints, controlPointCount + 1);
				if (@switch)
				{
					controlPoints[controlPointCount].X = (float)coordinates[j];
					controlPoints[controlPointCount].Y = (float)coordinates[j + 2];
				}
				else
				{
					controlPoints[controlPointCount].X = (float)coordinates[j + 1];
					controlPoints[controlPointCount].Y = (float)coordinates[j + 2];
				}
				controlPointCount++;
			}
			switch (degree)
			{
			case 2:
				Array.Resize(ref controlPoints, controlPointCount + 1);
				if (@switch)
				{
					controlPoints[controlPointCount].X = (float)coordinates[coordinates.GetUpperBound(0) - 2];
					controlPoints[controlPointCount].Y = (float)coordinates[coordinates.GetUpperBound(0)];
				}
				else
				{
					controlPoints[controlPointCount].X = (float)coordinates[1];
					controlPoints[controlPointCount].Y = (float)coordinates[2];
				}
				controlPointCount++;
				Array.Resize(ref controlPoints, controlPointCount + 1);
				if (@switch)
				{
					controlPoints[controlPointCount].X = (float)coordinates[coordinates.GetUpperBound(0) - 2];
					controlPoints[controlPointCount].Y = (float)coordinates[coordinates.GetUpperBound(0)];
				}
				else
				{
					controlPoints[controlPointCount].X = (float)coordinates[4];
					controlPoints[controlPointCount].Y = (float)coordinates[5];
				}
				break;
			case 3:
				Array.Resize(ref controlPoints, controlPointCount + 1);
				if (@switch)
				{
					controlPoints[controlPointCount].X = (float)coordinates[coordinates.GetUpperBound(0) - 2];
					controlPoints[controlPointCount].Y = (float)coordinates[coordinates.GetUpperBound(0)];
				}
				else
				{
					controlPoints[controlPointCount].X = (float)coordinates[1];
					controlPoints[controlPointCount].Y = (float)coordinates[2];
				}
				controlPointCount++;
				Array.Resize(ref controlPoints, controlPointCount + 1);
				if (@switch)
				{
					controlPoints[controlPointCount].X = (float)coordinates[coordinates.GetUpperBound(0) - 2];
					controlPoints[controlPointCount].Y = (float)coordinates[coordinates.GetUpperBound(0)];
				}
				else
				{
					controlPoints[controlPointCount].X = (float)coordinates[4];
					controlPoints[controlPointCount].Y = (float)coordinates[5];
				}
				controlPointCount++;
				Array.Resize(ref controlPoints, controlPointCount + 1);
				if (@switch)
				{
					controlPoints[controlPointCount].X = (float)coordinates[coordinates.GetUpperBound(0) - 2];
					controlPoints[controlPointCount].Y = (float)coordinates[coordinates.GetUpperBound(0)];
					controlPointCount++;
					Array.Resize(ref controlPoints, controlPointCount + 1);
					controlPoints[controlPointCount].X = (float)coordinates[coordinates.GetUpperBound(0) - 2];
					controlPoints[controlPointCount].Y = (float)coordinates[coordinates.GetUpperBound(0)];
				}
				else
				{
					controlPoints[controlPointCount].X = (float)coordinates[7];
					controlPoints[controlPointCount].Y = (float)coordinates[8];
				}
				break;
			}
			PointF[] splinePoints;
			// 22 samples per span, and there are fewer spans than control points.
			splinePoints = new PointF[controlPointCount * 22];
			// Integer knots 0 … controlPointCount + degree give every span a width of 1, sampled in steps of
			// 1/21.
			double[] knots = new double[controlPointCount + degree + 1];
			for (int k = 0; k <= knots.GetUpperBound(0); k++)
			{
				knots[k] = k;
			}
			int numberOfPoints;
			// parameterL = controlPointCount − 1 limits the spans to degree−1 …
			// controlPointCount−2; for example, degree 2 with 6 counted points evaluates spans 1
			// to 4, giving 4 × 22 = 88 samples.
			BSplineToPoints(degree, controlPointCount - 1, ref controlPoints, ref knots, 21, ref splinePoints, out numberOfPoints);
			// Repacks the samples as (x, y, 0) triples, growing the array by three per sample;
			// both branches store the same layout.
			for (int l = 0; l <= numberOfPoints - 1; l++)
			{
				if (l == 0)
				{
					sampleCoordinates = new double[3];
				}
				else
				{
					Array.Resize(ref sampleCoordinates, 2 + l * 3 + 1);
				}
				if (@switch)
				{
					sampleCoordinates[sampleCoordinates.GetUpperBound(0) - 2] = splinePoints[l].X;
					sampleCoordinates[sampleCoordinates.GetUpperBound(0) - 1] = splinePoints[l].Y;
					sampleCoordinates[sampleCoordinates.GetUpperBound(0)] = 0.0;
				}
				else
				{
					sampleCoordinates[sampleCoordinates.GetUpperBound(0) - 2] = splinePoints[l].X;
					sampleCoordinates[sampleCoordinates.GetUpperBound(0) - 1] = splinePoints[l].Y;
					sampleCoordinates[sampleCoordinates.GetUpperBound(0)] = 0.0;
				}
			}
			Points.Clear();
			if (sampleCoordinates != null)
			{
				// Each triple becomes one Vector2D built from its first two entries, so Points
				// ends with numberOfPoints entries.
				for (int m = 0; m <= sampleCoordinates.Length / 3 - 1; m++)
				{
					Points.Add(new Vector2D(sampleCoordinates[m * 3], sampleCoordinates[m * 3 + 1]));
				}
			}
		}
		else
		{
			// The caller's list object itself becomes Points, so later changes made through either
			// reference show in both.
			Points = points;
		}
	}
}
