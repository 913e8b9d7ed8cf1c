/*
 * Handles a flat shape given by a list of points, in two directions. The first constructor turns
 * points and a colour into a placement command text. The second parses such point text back and
 * renders it through a Renderer into OpenGL-style lines. Either way the result ends up in the
 * public string field ToString.
 */
using NewMath.Algebra;
using NewMath.Smart3D;
using System;
using UnityEngine;

namespace NewMath.Geometry.Solids
{
    public class Shape : Body
    {
        private Renderer _render;

        public string ToString = "";

        public Shape(Smart3D.Aspects aspect, Vector3D[] points, Color32 color)
        {
            Color = color;

            double[] arguments = new double[points.Length * 3];

            int i = 0;
            foreach (Vector3D point in points)
            {
                arguments[i] = point.X;
                arguments[i + 1] = point.Y;
                arguments[i + 2] = point.Z;
                i += 3;
            };

            // Colour bytes are concatenated with no separator, e.g. a = 255, r = 10, g = 20, b =
            // 30 gives "'Color: 255102030".
            ToString = "'Color: " + Color.a + Color.r + Color.g + Color.b + Environment.NewLine + CommandString(aspect.ToString() + " PlaceShape", ref arguments);
        }

        public Shape(string input)
        {
            // Expects the text after " PlaceShape" to be coordinates separated by single spaces,
            // three per point.
            int loc = input.IndexOf(" PlaceShape");
            input = input.Substring(loc + " PlaceShape".Length).Trim();

            string[] pointValues = input.Split(' ');

            Vector3D[] points = new Vector3D[pointValues.Length / 3];

            for (int i = 0; i <= pointValues.Length - 1; i += 3)
            {
                points[i / 3] = new Vector3D(
                    Helper.ToDouble(pointValues[i]),
                    Helper.ToDouble(pointValues[i + 1]),
                    Helper.ToDouble(pointValues[i + 2]));
            };

            Create(points);

            ToString = string.Join("\n", _render.OpenGlBuffer.ToArray());
        }

        private void Create(Vector3D[] points)
        {
            _render = new Renderer(1);
            _render.PushMatrix();
            // Fewer than four points emit only the push/pop pair. Exactly four points use separate
            // triangles and more use a fan. Either way the last point is left out, so four points
            // give one triangle.
            if (points.Length >= 4)
            {
                if (points.Length == 4)
                {
                    _render.Begin(Renderer.Triangles);
                }
                else
                {
                    _render.Begin(Renderer.TriangleFan);
                }
                for (int i = 0; i <= points.Length - 2; i++)
                {
                    _render.Vertex3(points[i].X, points[i].Y, points[i].Z);
                }
                _render.WriteEnd();
            }
            _render.PopMatrix();
        }
    }
}
