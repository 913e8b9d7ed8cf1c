/*
 * Stores a line through two 3D vertices; the two-point constructor also derives coefficients of
 * its XY-plane equation Equa·x + Equb·y + Equc = 0, with Z ignored. Intersect returns a new Line3D
 * for the shortest segment joining this line and another, both taken as infinite. Collinear tests
 * three points within a tolerance scaled by their spacing, and ClosestPointOnLine projects a point
 * onto the line.
 */
using System.Runtime.CompilerServices;
using System;

namespace NewMath.Algebra
{
    public class Line3D
    {
        private Vector3D _startVertex;
        private Vector3D _endVertex;
        public Vector3D StartVertex
        {
            get => _startVertex;
            // Vertex setters leave Equa, Equb and Equc as the constructor computed them.
            set
            {
                _startVertex = new Vector3D(value.X,value.Y,value.Z);
            }
        }
        
        public Vector3D EndVertex
        {
            get => _endVertex;
            set
            {
                _endVertex = new Vector3D(value.X,value.Y,value.Z);
            }
        }
        public double Equa;
        public double Equb;
        public double Equc;
        public double Equd;
        
        public Line3D(Vector3D startVertex, Vector3D endVertex)
        {
            _startVertex = new Vector3D(startVertex.X,startVertex.Y,startVertex.Z);
            _endVertex = new Vector3D(endVertex.X,endVertex.Y,endVertex.Z);
            // For start (x1,y1) and end (x2,y2): a = y1 − y2, b = x2 − x1, c = x1·y2 − x2·y1. From
            // (0,0) to (1,1) this gives −x + y = 0.
            Equa = _startVertex.Y - endVertex.Y;
            Equb = endVertex.X - _startVertex.X;
            Equc = _startVertex.X * endVertex.Y - endVertex.X * _startVertex.Y;
        }
        
        /// <summary>
        /// t and u are not clamped, so the closest points may lie past the vertices, and crossing
        /// lines give a zero-length result.
        /// </summary>
        public Line3D Intersect(Line3D line2)
        {
            const double epsilon = 1e-5;
            Vector3D a = line2.StartVertex;
            Vector3D l = line2.EndVertex;
            Vector3D d = this.StartVertex - a;
            Vector3D d2 = l - a;
            // A line shorter than epsilon has no usable direction.
            if (d2.Magnitude < epsilon) return null;
        
            // 计算当前线段向量
            Vector3D d1 = this.EndVertex - this.StartVertex;
            if (d1.Magnitude < epsilon) return null;
        
            // 计算点积和分母
            double dot_d_d2 = d.X * d2.X + d.Y * d2.Y + d.Z * d2.Z;
            double dot_d1_d2 = d2.X * d1.X + d2.Y * d1.Y + d2.Z * d1.Z;
            double dot_d_d1 = d.X * d1.X + d.Y * d1.Y + d.Z * d1.Z;
            double dot_d2_d2 = d2.X * d2.X + d2.Y * d2.Y + d2.Z * d2.Z;
            double denominator = (d1.X * d1.X + d1.Y * d1.Y + d1.Z * d1.Z) * dot_d2_d2 - dot_d1_d2 * dot_d1_d2;

            // 处理平行线段
            if (Math.Abs(denominator) < 1e-10 * d1.Magnitude * d1.Magnitude * dot_d2_d2) return null;
            // 计算参数t
            double t = (dot_d_d2 * dot_d1_d2 - dot_d_d1 * dot_d2_d2) / denominator;
            
            // 计算参数u
            double u = (dot_d_d2 + dot_d1_d2 * t) / dot_d2_d2;

            Vector3D pointOnThis = new Vector3D(
                this.StartVertex.X + t * d1.X,
                this.StartVertex.Y + t * d1.Y,
                this.StartVertex.Z + t * d1.Z);

            Vector3D pointOnOther = new Vector3D(
                a.X + u * d2.X,
                a.Y + u * d2.Y,
                a.Z + u * d2.Z);
            return new Line3D(pointOnThis,pointOnOther);
        }
        /// <summary>
        /// Sets only the coefficients; the vertices are not assigned.
        /// </summary>
        public Line3D(double eQua, double eQub, double eQuc)
        {
            Equa = eQua;
            Equb = eQub;
            Equc = eQuc;
        }
        public static bool Collinear(Vector3D v1, Vector3D v2, Vector3D v3)
        {
            // A repeated v1 and v2 makes the tolerance zero, which the strict comparison below
            // could never pass.
            if (v1.Equals(v2) || v2.Equals(v3) || v1.Equals(v3))
                return true;
            double vectorBax = (v2.X - v1.X);
            double vectorBay = (v2.Y - v1.Y);
            double vectorBaz = (v2.Z - v1.Z);
            double vectorBcx = (v3.X - v1.X);
            double vectorBcy = (v3.Y - v1.Y);
            double vectorBcz = (v3.Z - v1.Z);
            double xe = vectorBay * vectorBcz - vectorBcy * vectorBaz;
            double xf = vectorBcx * vectorBaz - vectorBax * vectorBcz;
            double xg = vectorBax * vectorBcy - vectorBcx * vectorBay;
            // The cross product's length is |v2 - v1| times the distance of v3 from the line
            // through v1 and v2, so v3 counts as collinear within 0.01 of that line: (0,0,0),
            // (1,0,0), (0,0.005,0) is collinear, (0,0,0), (0.05,0,0), (0,0.05,0) is not.
            return Math.Sqrt(Math.Pow(xe, 2) + Math.Pow(xf, 2) +
                             Math.Pow(xg, 2)) < 0.01 * (v2 - v1).Magnitude;
        }

        /// <summary>
        /// Projection is unclamped: start (0,0,0), end (2,0,0) and point (5,3,0) give (5,0,0).
        /// </summary>
        public Vector3D ClosestPointOnLine(Vector3D point)
        {
            Vector3D lineDirection = (EndVertex - StartVertex).Normalized;
            return StartVertex + lineDirection * Vector3D.Dot(point - StartVertex, lineDirection);
        }
    }
}
