/*
 * Turns a named view direction into a camera orientation. The constructor picks two angles in
 * degrees, a slope and an inter angle, plus a matching UnityEuler triple. It then builds Matrix as
 * the product of two matrices, one for slope and one for inter, both converted to radians. Each
 * matrix is made from an angle vector and a zero translation, the way the colliders build theirs
 * from Rotation and Translation. Depth is reset to a new vector on every construction.
 */
using System;
using Matrix4 = NewMath.Algebra.Matrix4D;
using Vector3 = NewMath.Algebra.Vector3D;


namespace NewMath.Geometry.Projections
{
    public class CameraInfo
    {
        public Matrix4 Matrix;
        public bool UseMatrix;
        public Vector3 Depth;
        /// <summary>
        /// In every case X equals slope (FromBottom writes -90 as 270) and Y equals (inter + 270)
        /// mod 360; for example, FromNorth has inter 270 and Y 180. A new direction should keep
        /// both in step.
        /// </summary>
        public Vector3 UnityEuler;

        public CameraInfo(ViewDirection viewDirection)
        {
            var slope = 0.0;
            var inter = 0.0;
            this.Depth = new Vector3();
            switch (viewDirection)
            {
                case ViewDirection.FromNorth: 
                    slope = 0;
                    inter = 270;
                    this.UnityEuler = new Vector3(0, 180, 0);
                    break;
                case ViewDirection.FromEast: 
                    slope = 0;
                    inter = 0;
                    this.UnityEuler = new Vector3(0, 270, 0);
                    break;
                case ViewDirection.FromSouth: 
                    slope = 0;
                    inter = 90;
                    this.UnityEuler = new Vector3(0, 0, 0);
                    break;
                case ViewDirection.FromWest: 
                    slope = 0;
                    inter = 180;
                    this.UnityEuler = new Vector3(0, 90, 0);
                    break;
                case ViewDirection.FromTop: 
                    slope = 90;
                    inter = 90;
                    this.UnityEuler = new Vector3(90, 0, 0);
                    break;
                case ViewDirection.FromBottom: 
                    slope = -90;
                    inter = 90;
                    this.UnityEuler = new Vector3(270,0,0);
                    break;
                case ViewDirection.FromTopSouthWest:
                    slope = 35.264;
                    inter = 135;
                    this.UnityEuler = new Vector3(35.264,45,0);
                    break;
                case ViewDirection.FromTopSouthEast:
                    slope = 35.264;
                    inter = 45;
                    this.UnityEuler = new Vector3(35.264,315,0);
                    break;
                case ViewDirection.FromTopNorthWest:
                    slope = 35.264;
                    inter = 225;
                    this.UnityEuler = new Vector3(35.264,135,0);
                    break;
                case ViewDirection.FromTopNorthEast:
                    slope = 35.264;
                    inter = 315;
                    this.UnityEuler = new Vector3(35.264,225,0);
                    break;
                case ViewDirection.FromBottomSouthWest:
                    slope = -35.264;
                    inter = 135;
                    this.UnityEuler = new Vector3(-35.264,45,0);
                    break;
                case ViewDirection.FromBottomSouthEast:
                    slope = -35.264;
                    inter = 45;
                    this.UnityEuler = new Vector3(-35.264,315,0);
                    break;
                case ViewDirection.FromBottomNorthWest:
                    slope = -35.264;
                    inter = 225;
                    this.UnityEuler = new Vector3(-35.264,135,0);
                    break;
                case ViewDirection.FromBottomNorthEast:
                    slope = -35.264;
                    inter = 315;
                    this.UnityEuler = new Vector3(-35.264,225,0);
                    break;
                // An unlisted direction leaves slope and inter at 0, so both matrices get zero
                // angle vectors, and UnityEuler is not assigned.
                default:
                    break;

            }
            // Slope goes in the second component of the first vector and inter in the third
            // component of the second; inter 270 becomes 270·π/180 ≈ 4.712. Matrix products don't
            // commute in general, so swapping the two factors changes Matrix.
            this.Matrix = 
                new Matrix4(new Vector3(0.0, slope * Math.PI / 180.0, 0.0), new Vector3(0.0, 0.0, 0.0)) 
                * 
                new Matrix4(new Vector3(0.0, 0.0, inter * Math.PI / 180.0), new Vector3(0.0, 0.0, 0.0));
        }
    }
}
