using System;
using System.Collections.Generic;
using System.Drawing;
using NewMath.Algebra;

namespace NewMath.Geometry.BezierSplines;

/// <summary>
/// Samples a B-spline of the given degree over uniform integer knots, with control points built
/// from the input points.
/// </summary>
public class BezierSpline
{
	public List<Vector2D> Points { get; } = new List<Vector2D>();

	/// <summary>
	/// Evaluates one point by de Boor's scheme in span index, X first and then Y. With knots 0, 1,
	/// 2, … each denominator equals degree - i + 1, so it is never zero.
	/// </summary>
	private static PointF DeBoor(int degree, ref PointF[] coefficients, ref double[] knots, double distance, int index)
	{
		PointF result = default(PointF);
		double[] array = new double[index + 2];
		int num = index - degree + 1;
		while (num <= index + 1)
		{
			array[num] = coefficients[num].X;
			num++;
		}
		for (int i = 1; i <= degree; i++)
		{
			for (int num2 = index + 1; num2 >= index - degree + i + 1; num2--)
			{
				double num3 = (knots[num2 + degree - i] - distance) / (knots[num2 + degree - i] - knots[num2 - 1]);
				double num4 = 1.0 - num3;
				array[num2] = num3 * array[num2 - 1] + num4 * array[num2];
			}
		}
		result.X = (float)array[index + 1];
		num = index - degree + 1;
		while (num <= index + 1)
		{
			array[num] = coefficients[num].Y;
			num++;
		}
		for (int j = 1; j <= degree; j++)
		{
			for (int num5 = index + 1; num5 >= index - degree + j + 1; num5--)
			{
				double num6 = (knots[num5 + degree - j] - distance) / (knots[num5 + degree - j] - knots[num5 - 1]);
				double num7 = 1.0 - num6;
				array[num5] = num6 * array[num5 - 1] + num7 * array[num5];
			}
		}
		result.Y = (float)array[index + 1];
		return result;
	}

	/// <summary>
	/// Each non-empty knot span yields dense + 1 samples including both ends, so neighbouring spans
	/// repeat their shared point.
	/// </summary>
	private static void BSplineToPoints(int degree, int parameterL, ref PointF[] coefficients, ref double[] knot, int dense, ref PointF[] points, out int numberOfPoints)
	{
		numberOfPoints = 0;
		for (int i = degree - 1; i <= parameterL - 1; i++)
		{
			if (knot[i + 1] > knot[i])
			{
				double num = (knot[i + 1] - knot[i]) / (double)dense;
				double num2 = knot[i];
				for (int j = 0; j <= dense; j++)
				{
					points[numberOfPoints] = DeBoor(degree, ref coefficients, ref knot, num2, i);
					numberOfPoints++;
					num2 += num;
				}
			}
		}
	}

	public BezierSpline(int degree, List<Vector2D> points, bool @switch)
	{
		if (degree > 1)
		{
			// Points are laid out as 3D triples, (X, 0, Y) with @switch and (0, X, Y) without. The
			// control points read X and Y back from the matching slots.
			double[] array = new double[points.Count * 3];
			for (int i = 0; i <= points.Count - 1; i++)
			{
				if (@switch)
				{
					array[i * 3] = points[i].X;
					array[i * 3 + 1] = 0.0;
					array[i * 3 + 2] = points[i].Y;
				}
				else
				{
					array[i * 3] = 0.0;
					array[i * 3 + 1] = points[i].X;
					array[i * 3 + 2] = points[i].Y;
				}
			}
			double[] array2 = null;
			int num = 0;
			PointF[] array3 = new PointF[21];
			switch (degree)
			{
			case 2:
				if (@switch)
				{
					array3[num].X = (float)array[0];
					array3[num].Y = (float)array[2];
				}
				else
				{
					array3[num].X = (float)array[array.GetUpperBound(0) - 1];
					array3[num].Y = (float)array[array.GetUpperBound(0)];
				}
				num++;
				break;
			case 3:
				if (@switch)
				{
					array3[num].X = (float)array[0];
					array3[num].Y = (float)array[2];
				}
				else
				{
					array3[num].X = (float)array[array.GetUpperBound(0) - 1];
					array3[num].Y = (float)array[array.GetUpperBound(0)];
				}
				num++;
				if (@switch)
				{
					array3[num].X = (float)array[0];
					array3[num].Y = (float)array[2];
				}
				else
				{
					array3[num].X = (float)array[array.GetUpperBound(0) - 1];
					array3[num].Y = (float)array[array.GetUpperBound(0)];
				}
				num++;
				break;
			}
			for (int j = 0; j <= array.GetUpperBound(0) - 2; j += 3)
			{
				Array.Resize(ref array3, num + 1);
				if (@switch)
				{
					array3[num].X = (float)array[j];
					array3[num].Y = (float)array[j + 2];
				}
				else
				{
					array3[num].X = (float)array[j + 1];
					array3[num].Y = (float)array[j + 2];
				}
				num++;
			}
			switch (degree)
			{
			case 2:
				Array.Resize(ref array3, num + 1);
				if (@switch)
				{
					array3[num].X = (float)array[array.GetUpperBound(0) - 2];
					array3[num].Y = (float)array[array.GetUpperBound(0)];
				}
				else
				{
					array3[num].X = (float)array[1];
					array3[num].Y = (float)array[2];
				}
				num++;
				Array.Resize(ref array3, num + 1);
				if (@switch)
				{
					array3[num].X = (float)array[array.GetUpperBound(0) - 2];
					array3[num].Y = (float)array[array.GetUpperBound(0)];
				}
				else
				{
					array3[num].X = (float)array[4];
					array3[num].Y = (float)array[5];
				}
				num++;
				num--;
				break;
			case 3:
				Array.Resize(ref array3, num + 1);
				if (@switch)
				{
					array3[num].X = (float)array[array.GetUpperBound(0) - 2];
					array3[num].Y = (float)array[array.GetUpperBound(0)];
				}
				else
				{
					array3[num].X = (float)array[1];
					array3[num].Y = (float)array[2];
				}
				num++;
				Array.Resize(ref array3, num + 1);
				if (@switch)
				{
					array3[num].X = (float)array[array.GetUpperBound(0) - 2];
					array3[num].Y = (float)array[array.GetUpperBound(0)];
				}
				else
				{
					array3[num].X = (float)array[4];
					array3[num].Y = (float)array[5];
				}
				num++;
				Array.Resize(ref array3, num + 1);
				if (@switch)
				{
					array3[num].X = (float)array[array.GetUpperBound(0) - 2];
					array3[num].Y = (float)array[array.GetUpperBound(0)];
					num++;
					Array.Resize(ref array3, num + 1);
					array3[num].X = (float)array[array.GetUpperBound(0) - 2];
					array3[num].Y = (float)array[array.GetUpperBound(0)];
				}
				else
				{
					array3[num].X = (float)array[7];
					array3[num].Y = (float)array[8];
				}
				num++;
				num--;
				break;
			}
			PointF[] splinePoints;
			// 22 samples per span, and there are fewer spans than the num control points.
			splinePoints = new PointF[num * 22];
			// Integer knots 0 … num + degree give every span a width of 1, sampled in steps of
			// 1/21.
			double[] array4 = new double[num + degree + 1];
			for (int k = 0; k <= array4.GetUpperBound(0); k++)
			{
				array4[k] = k;
			}
			int numberOfPoints;
			BSplineToPoints(degree, num - 1, ref array3, ref array4, 21, ref splinePoints, out numberOfPoints);
			for (int l = 0; l <= numberOfPoints - 1; l++)
			{
				if (l == 0)
				{
					array2 = new double[3];
				}
				else
				{
					// Grows by one x, y, 0 triple per sample; the third slot is dropped when
					// Points is filled.
					Array.Resize(ref array2, 2 + l * 3 + 1);
				}
				if (@switch)
				{
					array2[array2.GetUpperBound(0) - 2] = splinePoints[l].X;
					array2[array2.GetUpperBound(0) - 1] = splinePoints[l].Y;
					array2[array2.GetUpperBound(0)] = 0.0;
				}
				else
				{
					array2[array2.GetUpperBound(0) - 2] = splinePoints[l].X;
					array2[array2.GetUpperBound(0) - 1] = splinePoints[l].Y;
					array2[array2.GetUpperBound(0)] = 0.0;
				}
			}
			Points.Clear();
			if (array2 != null)
			{
				for (int m = 0; m <= array2.Length / 3 - 1; m++)
				{
					Points.Add(new Vector2D(array2[m * 3], array2[m * 3 + 1]));
				}
			}
		}
		else
		{
			Points = points;
		}
	}
}
