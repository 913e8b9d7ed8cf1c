/*
 * Turns a 2D polygon into Triangle2D objects, kept in one list that Triangles exposes and that
 * each load clears. LoadFromPolygon asks IsConcave first. Concave outlines go through
 * PolygonEarClipping, whose 3D results are read as (Y, Z) pairs. Convex ones go to Triangulate,
 * which clips the leftmost vertex as an ear or splits the polygon along a diagonal and recurses,
 * with GetLeftmostPointInTriangle deciding between those two cases.
 */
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
				// Triangulate removes clipped vertices from the list it receives, so this call can
				// shorten the caller's polygon.
				Triangulate(polygon);
			}
		}

		public void LoadFromPolygon(List<Vector2D> polygon)
		{
			LoadFromPolygon(polygon, null);
		}

		public List<Triangle2D> Triangles => _triangleList;

		private bool IsConcave(List<Vector2D> polygon)
		{
			Vector3D[] corners = new Vector3D[polygon.Count];
			int referenceCount = 0;
			Vector3D vectorBefore = default(Vector3D);
			Vector3D left;
			Vector3D right;
			for (int i = 0; i <= polygon.Count - 1; i++)
			{
				corners[i] = new Vector3D(polygon[i].X, polygon[i].Y, 0.0);
			}
			// The seed edge runs from corners[Count - 2] to corners[0], and the loop's last edge
			// ends at corners[Count - 1]; this matches a list whose last point repeats the first.
			// Fewer than two points make the index out of range.
			right = corners[0] - corners[corners.Length - 2];
			for (int i = 0; i <= corners.Length - 2; i++)
			{
				left = right;
				right = corners[i + 1] - corners[i];
				// Only turns sharper than 0.005, as AngleTo measures them, count; the first such
				// turn stores its left * right as the reference direction.
				if (left.AngleTo(right) > 0.005 & referenceCount < 2)
				{
					Vector3D cross = left * right;
					if (referenceCount == 0)
					{
						vectorBefore = cross;
						referenceCount = 1;
					}
					else if (cross.AngleTo(vectorBefore) > Math.PI - 0.31415926535897931)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void Triangulate(List<Vector2D> polygon)
		{
			while (polygon.Count > 3)
			{
				int leftmost = 0;
				int i = 0;
				// The strict > keeps the first vertex with the smallest X when several tie.
				do
				{
					if (polygon[leftmost].X > polygon[i].X)
					{
						leftmost = i;
					}
					i++;
				}
				while (i <= polygon.Count - 1);
				int mid = leftmost;
				int previous = mid - 1;
				int next = mid + 1;
				if (previous == -1)
				{
					previous = polygon.Count - 1;
				}
				if (next == polygon.Count)
				{
					next = 0;
				}
				int leftmostPointInTriangle = GetLeftmostPointInTriangle(mid, previous, next, polygon);
				// When no other vertex lies in the triangle at mid, mid is clipped as an ear and
				// the loop repeats on the shorter list.
				if (leftmostPointInTriangle == mid)
				{
					_triangleList.Add(new Triangle2D(polygon[mid].X, polygon[mid].Y, true, polygon[previous].X, polygon[previous].Y, true, polygon[next].X, polygon[next].Y, true));
					polygon.Remove(polygon[mid]);
					continue;
				}
				// Otherwise the polygon is split along the diagonal from mid to the found vertex.
				// With 6 points, mid = 2 and found = 4, the first list holds indices 2, 3, 4 and
				// the second holds 4, 5, 0, 1, 2; both share that diagonal.
				List<Vector2D> list = new List<Vector2D>();
				int start = mid;
				int boundary = leftmostPointInTriangle + 1;
				if (boundary == polygon.Count)
				{
					boundary = 0;
				}
				i = start;
				while (i != boundary)
				{
					list.Add(new Vector2D(polygon[i]));
					i++;
					if (i == polygon.Count)
					{
						i = 0;
					}
				}
				Triangulate(list);
				list = new List<Vector2D>();
				boundary = leftmostPointInTriangle;
				int stop = mid + 1;
				if (stop == polygon.Count)
				{
					stop = 0;
				}
				i = boundary;
				while (i != stop)
				{
					list.Add(polygon[i]);
					i++;
					if (i == polygon.Count)
					{
						i = 0;
					}
				}
				Triangulate(list);
				// Both halves have already been triangulated recursively, so emptying polygon ends
				// the loop.
				polygon = new List<Vector2D>();
			}
			if (polygon.Count == 3)
			{
				_triangleList.Add(new Triangle2D(polygon[0].X, polygon[0].Y, true, polygon[1].X, polygon[1].Y, true, polygon[2].X, polygon[2].Y, true));
				polygon = new List<Vector2D>();
			}
		}

		private static int GetLeftmostPointInTriangle(int mid, int previous, int nextOne, List<Vector2D> points)
		{
			double[] point = new double[2];
			double nextAngle = 0.0;
			// After this swap, previous has the smaller or equal Y of the two neighbours.
			if (points[previous].Y >= points[nextOne].Y)
			{
				int swap = previous;
				previous = nextOne;
				nextOne = swap;
			}
			double distance = (points[previous].X - points[mid].X) * (points[previous].X - points[mid].X);
			distance += (points[previous].Y - points[mid].Y) * (points[previous].Y - points[mid].Y);
			distance = Math.Sqrt(distance);
			// Each angle is the asin of (mid.Y - point.Y) over the distance from mid, so lower
			// points give larger angles; a point on top of mid gets 90 degrees through
			// Helper.ToRad.
			double previousAngle = distance.Equals(0.0) ? Helper.ToRad(90.0) : Math.Asin((points[mid].Y - points[previous].Y) / distance);
			distance = (points[nextOne].X - points[mid].X) * (points[nextOne].X - points[mid].X);
			distance += (points[nextOne].Y - points[mid].Y) * (points[nextOne].Y - points[mid].Y);
			distance = Math.Sqrt(distance);
			if (distance.Equals(0.0))
			{
				nextAngle = Helper.ToRad(90.0);
			}
			else
			{
				nextAngle = Math.Asin((points[mid].Y - points[nextOne].Y) / distance);
			}
			int result = mid;
			for (int candidate = 0; candidate <= points.Count - 1; candidate++)
			{
				if (candidate != mid && candidate != previous && candidate != nextOne)
				{
					point[0] = points[candidate].X;
					point[1] = points[candidate].Y;
					distance = (point[0] - points[mid].X) * (point[0] - points[mid].X);
					distance += (point[1] - points[mid].Y) * (point[1] - points[mid].Y);
					distance = Math.Sqrt(distance);
					double angle = distance.Equals(0.0) ? Helper.ToRad(90.0) : Math.Asin((points[mid].Y - point[1]) / distance);
					// A candidate inside the wedge between the two edges at mid is then tested
					// against the line from previous to nextOne. lineX is that line's x at the
					// candidate's Y, and the candidate counts only when it is not to the right of
					// that line.
					if (angle <= previousAngle && angle >= nextAngle)
					{
						if (!points[previous].Y.Equals(points[nextOne].Y))
						{
							double dy = point[1] - points[nextOne].Y;
							double lineX = points[nextOne].X + dy * (points[previous].X - points[nextOne].X) / (points[previous].Y - points[nextOne].Y);
							if (lineX >= point[0])
							{
								result = candidate;
							}
						}
						else
						{
							// When previous and nextOne share the same Y, the candidate's x must
							// lie strictly between theirs.
							if (point[0] > points[nextOne].X && point[0] < points[previous].X)
							{
								result = candidate;
							}
							if (point[0] < points[nextOne].X && point[0] > points[previous].X)
							{
								result = candidate;
							}
						}
					}
				}
			}
			// Returns the last qualifying index in list order, or mid when no candidate qualifies.
			return result;
		}
	}
}
