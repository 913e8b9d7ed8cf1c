/*
 * Recognises cylinders in a mesh in two ways and appends cylinder definitions to export.
 * DetectCylinder uses ExtrudedSolidDetector.IdentifyLeftAndRight to split the vertices into two
 * end rings along mesh.MainDirection. It requires both rings to fit circles of matching radius and
 * picks a capped or uncapped cylinder from HasCaps. DetectCylinderFromCaps instead uses
 * GetCirclesFromMesh to group triangles by rounded face normal and fit a circle to the vertices of
 * each large group, then joins the two largest circles through CreateCylinderFromCaps.
 * GetVectorKey and CalculateSurfaceNormal supply the grouping keys and normals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using UnityEngine;

// ReSharper disable CompareOfFloatsByEqualityOperator

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
  class CylinderDetector : Detector
  {
    /// <summary>
    /// Reads mesh.Triangles as index triples and returns true at the third triangle whose face
    /// normal lies within 0.1 radians of cylinderDirection or of its reverse.
    /// </summary>
    static bool HasCaps(PseudoMesh mesh, NewMath.Algebra.Vector3D cylinderDirection)
    {
      var triangleCount = 0;
      var vertices = mesh.GetVertices();
      for (int i = 0; i < mesh.Triangles.Count; i += 3)
      {
        var v1 = vertices[mesh.Triangles[i]];
        var v2 = vertices[mesh.Triangles[i + 1]];
        var v3 = vertices[mesh.Triangles[i + 2]];

        var normal = (v1 - v2) * (v1 - v3);
        normal.Normalize();
        var ang1 = normal.AngleTo(cylinderDirection);
        // ang2 measures how far the normal is from pointing exactly opposite the direction, so
        // faces wound either way count.
        var ang2 = Math.Abs(normal.AngleTo(cylinderDirection) - Math.PI);
        if (ang1 < 0.1 || ang2 < 0.1)
        {
          triangleCount++;
          if (triangleCount == 3)
            return true;
        }
      }
      return false;
    }

    public static bool DetectCylinder(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen, bool isPipe)
    {
      Vector3D mainDirection = mesh.MainDirection();
      List<int> left = new List<int>();
      List<int> right = new List<int>();
      ExtrudedSolidDetector.IdentifyLeftAndRight(mesh, mainDirection, ref left, ref right);
      var vertices = mesh.GetVertices();

      // Both end rings must be the same size and together hold at least as many indices as there
      // are vertices; otherwise the mesh is rejected.
      if (left.Count != right.Count || (left.Count + right.Count) < vertices.Count)
        return false;

      // Unless isPipe is set, each ring needs more than six vertices.
      if (!isPipe && ((left.Count <= 6) || (left.Count != right.Count)))
        return false;
      var leftV = left.Select(index => vertices[index]).ToList();
      var rightV = right.Select(index => vertices[index]).ToList();

      var center1 = Helper.GetCoG(leftV);
      double radius = 0;
      // The radius is the distance to the first left vertex farther than 0.005 from the left
      // centroid; if there is no such vertex, radius stays 0.
      foreach (var vertex in leftV)
      {
        if (Math.Abs(vertex.DistanceTo(center1)) > 0.005)
        {
          radius = Math.Abs(vertex.DistanceTo(center1));
          break;
        }
      }

      // Both ends must fit a circle within 0.01, and their radii must agree within 0.01.
      var lc = Circle3D.FromPoints(leftV, 0.01);
      var rc = Circle3D.FromPoints(rightV, 0.01);

      if (lc == null || rc == null || Math.Abs(lc.Radius - rc.Radius) > 0.01)
        return false;

      // A near-zero main direction is rejected because its length becomes the cylinder height and
      // its direction feeds the rotation.
      if (Math.Abs(mainDirection.Magnitude ) < 0.001)
        return false;
      var rot = new Vector3D(0, Math.Round(-Math.Asin(mainDirection.Normalized.Z), 4), Helper.SafeAtan2(mainDirection.Y, mainDirection.X));

      if (makeGreen) export.Add(new ColorShapeDefinition(1, Green));

      if (HasCaps(mesh, mainDirection))
      {
        // The cylinder is placed at the centroid of the left ring.
        export.Add(new CylinderShapeDefinition(1, 2 * radius, mainDirection.Magnitude, rot, center1));
      }
      else
      {
        export.Add(CylinderShapeDefinition.CreateNoCapCylinder(1, 2 * radius, mainDirection.Magnitude, rot, center1));
      }

      return true;
    }

    public static bool DetectCylinderFromCaps(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
    {
      // Null and zero-radius circles are dropped and the rest are sorted largest first, so only
      // the two largest circles are tried as caps.
      var circles = GetCirclesFromMesh(mesh)
        .Where(c => c != null && c.Radius > 0)
        .OrderByDescending(d => d.Radius)
        .ToList();

      if (circles.Count < 2)
        return false;

      // withCap is not passed, so this path always produces the uncapped variant.
      var cyl = CreateCylinderFromCaps(circles[0], circles[1]);
      if (cyl == null)
        return false;

      if (makeGreen)
        export.Add(new ColorShapeDefinition(1, Green));
      export.Add(cyl);
      return true;
    }
    public static ShapeDefinition CreateCylinderFromCaps(Circle3D circle1, Circle3D circle2, bool withCap = false)
    {
      // First check shapes, they must fit together
      if (Math.Abs(circle1.Radius - circle2.Radius) > 0.02)
        return null;
      // The normals must be parallel or opposite within 0.03 radians; for example, d = 3.13 passes
      // as opposite, while d = 1.0 fails both tests and returns null.
      var d = circle1.Normal.AngleTo(circle2.Normal);
      if (Math.Abs(Math.Abs(d) - Math.PI) > 0.03 &&
          Math.Abs(d) > 0.03)
        return null;

      // Now create a new shape, containing both shapes here
      var direction = circle2.Translation - circle1.Translation;
      // Coincident centers give no axis, so no cylinder is made.
      if (Math.Abs(direction.Magnitude) < 0.001)
        return null;

      var rot = new Vector3D(0, Math.Round(-Math.Asin(direction.Normalized.Z), 4), Helper.SafeAtan2(direction.Y, direction.X));
      if (withCap)
        return new CylinderShapeDefinition(1, 2 * circle1.Radius, direction.Magnitude, rot, circle1.Translation);
      else
      {
        // Diameter and placement come from circle1 only, although the two radii may differ by up
        // to 0.02.
        return CylinderShapeDefinition.CreateNoCapCylinder(1, 2 * circle1.Radius, direction.Magnitude, rot, circle1.Translation);
      }


    }

    /// <summary>
    /// Rounding to three decimals lets nearly equal vectors share a key when grouped. Adding 0.0
    /// turns a rounded -0 into 0, which .NET would otherwise write as "-0" and split a group.
    /// </summary>
    public static string GetVectorKey(Vector3D v)
    {
      // For (0.12345, -0.0001, 1) the parts round to 0.123, -0 and 1, and the -0 becomes 0.
      return (Math.Round(v.X, 3) + 0.0) + " " + (Math.Round(v.Y, 3) + 0.0) + " " + (Math.Round(v.Z, 3) + 0.0);
    }

    public static Vector3D CalculateSurfaceNormal(Vector3D a, Vector3D b, Vector3D c)
    {
      // The result depends on the winding a, b, c, because it is built from the edges b - a and c
      // - a.
      var v1 = b - a;
      var v2 = c - a;

      var s = v1 * v2;

      return s.Normalized;
    }

    public static List<Circle3D> GetCirclesFromMesh(PseudoMesh mesh)
    {
      List<Circle3D> circles = new List<Circle3D>();
      var vertices = mesh.GetVertices();
      var normals = new Dictionary<int, Vector3D>();
      for (int i = 0; i < mesh.Triangles.Count; i += 3)
      {
        var v1 = vertices[mesh.Triangles[i]];
        var v2 = vertices[mesh.Triangles[i+1]];
        var v3 = vertices[mesh.Triangles[i+2]];
        // Keys are running triangle numbers, so key k stands for the triangle at Triangles[3k] to
        // Triangles[3k + 2].
        normals.Add(normals.Count, CalculateSurfaceNormal(v1, v2, v3));
      }
      // A group needs more than 10 triangles sharing a rounded normal, so a cap fanned from 12
      // triangles qualifies; with fewer than two such groups, the threshold drops to more than 5.
      var capsNormals = normals.GroupBy(n => GetVectorKey(n.Value)).Where(g => g.Count() > 10).ToList();
      if (capsNormals.Count < 2)
        capsNormals = normals.GroupBy(n => GetVectorKey(n.Value)).Where(g => g.Count() > 5).ToList();
      if (capsNormals.Count > 1)
      {
        // lastReturn is true for every group when exactly two groups exist. Otherwise it turns
        // true at the first group whose points span less than 0.05 and stays true for all later
        // groups, since it is never reset. Its negation is passed to FromPoints.
        var lastReturn = capsNormals.Count == 2;
        for (int i = 0; i < capsNormals.Count; i++)
        {
          var dict = new Dictionary<string, Vector3D>();
          var cap = capsNormals[i];
          cap.ToList().ForEach(g => { 
            for (int k = 0; k < 3; k++)
            {
              // g.Key * 3 + k indexes the k-th corner of triangle g.Key; corners are deduplicated
              // by rounded position, so shared vertices count once.
              var key = GetVectorKey(vertices[mesh.Triangles[g.Key * 3 + k]]);
              if (!dict.ContainsKey(key))
              {
                dict.Add(key, vertices[mesh.Triangles[g.Key * 3 + k]]);
              }
            }
          });
          var points = dict.Values.ToList();
          var first = points[0];
          // distance is the largest distance from the first point and serves as a rough span of
          // the group.
          var distance = points.Max(p => p.DistanceTo(first));
          if (!lastReturn)
            lastReturn = distance < 0.05;
          var circle = Circle3D.FromPoints(points, 0.02, !lastReturn);
          
          if (circle != null)
          {
            // A zero radius is retried with tighter tolerances, 0.01 and then 0.0025; a retry
            // that finds no fit drops the group.
            if (circle.Radius == 0)
            {
              circle = Circle3D.FromPoints(points, 0.01, !lastReturn);
              if (circle != null && circle.Radius == 0)
              {
                circle = Circle3D.FromPoints(points, 0.0025, !lastReturn);
              }
            }
          }
          else
          {
            // When the fit at 0.02 returns null, the tolerance scales with that span; a span of
            // 2.0 gives a tolerance of 0.2.
            circle = Circle3D.FromPoints(points, distance * 0.1, !lastReturn);
          }

          // A circle still at radius 0 after the retries is kept here; DetectCylinderFromCaps
          // filters it out.
          if (circle != null)
            circles.Add(circle);
        }
      }

      return circles;
    }
  }
}
