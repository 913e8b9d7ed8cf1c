using NewMath.Algebra;
using NewMath.Geometry.Polygons;
using NewMath.Geometry.Solids;
using System;
using System.Collections.Generic;

namespace NewMath.Geometry.Triangles
{
    public class Triangles2D
	{
		private readonly List<Triangle2D> _triangleList = new List<Triangle2D>();

		/// <summary>
		/// Outlines judged concave go to ear clipping, which reads the Y and Z of its output as the
		/// 2D coordinates. All other outlines go to the leftmost-vertex splitter, which consumes
		/// the list passed in.
		/// </summary>
		public void LoadFromPolygon(List<Vector2D> polygon, List<List<Vector2D>> polygonsToSubtract)
		{
			_triangleList.Clear();
			if (IsConcave(polygon))
			{
				PolygonEarClipping polygonEarClipping = new PolygonEarClipping(polygon, Polygon.PolygonDirection.CountClockwise);
				polygonEarClipping.CutEar();
				foreach (List<Vector3D> item in polygonEarClipping.Triangles())
				{
					_triangleList.Add(new Triangle2D(item[0].Y, item[0].Z, false, item[1].Y, item[1].Z, false, item[2].Y, item[2].Z, false));
				}
			}
			else
			{
				Triangulate(polygon);
			}
		}

		public void LoadFromPolygon(List<Vector2D> polygon)
		{
			LoadFromPolygon(polygon, null);
		}

		public List<Triangle2D> Triangles => _triangleList;

		/// <summary>
		/// Looks for turn directions that disagree. Turns under 0.005 rad count as straight. The
		/// first real turn fixes a reference cross product, and any later cross more than 0.9π away
		/// from it means the outline is concave.
		/// </summary>
		private bool IsConcave(List<Vector2D> polygon)
		{
			Vector3D[] array = new Vector3D[polygon.Count];
			int num = 0;
			Vector3D vectorBefore = default(Vector3D);
			Vector3D left;
			Vector3D right;
			for (int i = 0; i <= polygon.Count - 1; i++)
			{
				array[i] = new Vector3D(polygon[i].X, polygon[i].Y, 0.0);
			}
			// Starts from the edge into vertex 0 from the second-to-last point, which assumes the
			// last point repeats the first.
			right = array[0] - array[array.Length - 2];
			for (int i = 0; i <= array.Length - 2; i++)
			{
				left = right;
				right = array[i + 1] - array[i];
				if (left.AngleTo(right) > 0.005 & num < 2)
				{
					Vector3D cross = left * right;
					if (num == 0)
					{
						vectorBefore = cross;
						num = 1;
					}
					else if (cross.AngleTo(vectorBefore) > Math.PI - 0.31415926535897931)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Repeatedly takes the leftmost vertex. If no other point falls inside its corner
		/// triangle, that ear is cut off. Otherwise the polygon is split at the offending point and
		/// both halves are recursed.
		/// </summary>
		private void Triangulate(List<Vector2D> polygon)
		{
			while (polygon.Count > 3)
			{
				int num = 0;
				int i = 0;
				do
				{
					if (polygon[num].X > polygon[i].X)
					{
						num = i;
					}
					i++;
				}
				while (i <= polygon.Count - 1);
				int num2 = num;
				int num3 = num2 - 1;
				int num4 = num2 + 1;
				if (num3 == -1)
				{
					num3 = polygon.Count - 1;
				}
				if (num4 == polygon.Count)
				{
					num4 = 0;
				}
				int leftmostPointInTriangle = GetLeftmostPointInTriangle(num2, num3, num4, polygon);
				if (leftmostPointInTriangle == num2)
				{
					_triangleList.Add(new Triangle2D(polygon[num2].X, polygon[num2].Y, true, polygon[num3].X, polygon[num3].Y, true, polygon[num4].X, polygon[num4].Y, true));
					polygon.Remove(polygon[num2]);
					continue;
				}
				List<Vector2D> list = new List<Vector2D>();
				int num5 = num2;
				int num6 = leftmostPointInTriangle + 1;
				if (num6 == polygon.Count)
				{
					num6 = 0;
				}
				i = num5;
				while (i != num6)
				{
					// Points are copied here but shared in the second half, and the recursion
					// removes points from the list it is given.
					list.Add(new Vector2D(polygon[i]));
					i++;
					if (i == polygon.Count)
					{
						i = 0;
					}
				}
				Triangulate(list);
				list = new List<Vector2D>();
				num6 = leftmostPointInTriangle;
				int num7 = num2 + 1;
				if (num7 == polygon.Count)
				{
					num7 = 0;
				}
				i = num6;
				while (i != num7)
				{
					list.Add(polygon[i]);
					i++;
					if (i == polygon.Count)
					{
						i = 0;
					}
				}
				Triangulate(list);
				// Both halves have already been emitted, so the loop ends here.
				polygon = new List<Vector2D>();
			}
			if (polygon.Count == 3)
			{
				_triangleList.Add(new Triangle2D(polygon[0].X, polygon[0].Y, true, polygon[1].X, polygon[1].Y, true, polygon[2].X, polygon[2].Y, true));
				polygon = new List<Vector2D>();
			}
		}

		/// <summary>
		/// Returns the point inside the wedge at mid that lies furthest toward the mid side, or mid
		/// when there is none. The wedge is the range of angles from mid whose asin lies between
		/// the angles of the two neighbours. A zero-length edge counts as 90 degrees.
		/// </summary>
		private static int GetLeftmostPointInTriangle(int mid, int previous, int nextOne, List<Vector2D> points)
		{
			double[] array = new double[2];
			double num = 0.0;
			if (points[previous].Y >= points[nextOne].Y)
			{
				int num2 = previous;
				previous = nextOne;
				nextOne = num2;
			}
			double num3 = (points[previous].X - points[mid].X) * (points[previous].X - points[mid].X);
			num3 += (points[previous].Y - points[mid].Y) * (points[previous].Y - points[mid].Y);
			num3 = Math.Sqrt(num3);
			double value = num3.Equals(0.0) ? Helper.ToRad(90.0) : Math.Asin((points[mid].Y - points[previous].Y) / num3);
			num3 = (points[nextOne].X - points[mid].X) * (points[nextOne].X - points[mid].X);
			num3 += (points[nextOne].Y - points[mid].Y) * (points[nextOne].Y - points[mid].Y);
			num3 = Math.Sqrt(num3);
			if (num3.Equals(0.0))
			{
				num = Helper.ToRad(90.0);
			}
			else
			{
				num = Math.Asin((points[mid].Y - points[nextOne].Y) / num3);
			}
			int num4 = mid;
			for (int num5 = 0; num5 <= points.Count - 1; num5++)
			{
				if (num5 != mid && num5 != previous && num5 != nextOne)
				{
					array[0] = points[num5].X;
					array[1] = points[num5].Y;
					num3 = (array[0] - points[mid].X) * (array[0] - points[mid].X);
					num3 += (array[1] - points[mid].Y) * (array[1] - points[mid].Y);
					num3 = Math.Sqrt(num3);
					double num6 = num3.Equals(0.0) ? Helper.ToRad(90.0) : Math.Asin((points[mid].Y - array[1]) / num3);
					if (num6 <= value && num6 >= num)
					{
						// A point inside the wedge counts only when it is left of the line between
						// the two neighbours. If that line is horizontal, the test is on X lying
						// between them.
						if (!points[previous].Y.Equals(points[nextOne].Y))
						{
							double num7 = array[1] - points[nextOne].Y;
							double num8 = points[nextOne].X + num7 * (points[previous].X - points[nextOne].X) / (points[previous].Y - points[nextOne].Y);
							if (num8 >= array[0])
							{
								num4 = num5;
							}
						}
						else
						{
							if (array[0] > points[nextOne].X && array[0] < points[previous].X)
							{
								num4 = num5;
							}
							if (array[0] < points[nextOne].X && array[0] > points[previous].X)
							{
								num4 = num5;
							}
						}
					}
				}
			}
			return num4;
		}
	}
}
