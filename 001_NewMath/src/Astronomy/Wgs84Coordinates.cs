/*
 * Holds a geodetic position on the WGS84 ellipsoid (longitude and latitude in radians, plus
 * height) and converts between it, Earth-centred Earth-fixed (ECEF) coordinates, and local
 * east-north-up (ENU) offsets around it. The position's own ECEF point is EnuToEcEf of a zero
 * offset, and EcEfToEnu subtracts that same point before rotating into the local frame.
 */
using System;

using NewMath.Algebra;

namespace NewMath.Astronomy
{
    /// <summary>
    ///  This structure describes the location on Earth relative to the WGS84 Cartesian Coordinate System.
    ///  See https://en.wikipedia.org/wiki/World_Geodetic_System
    ///  See https://de.wikipedia.org/wiki/World_Geodetic_System
    /// </summary>
    public struct Wgs84Coordinates
    {
        public double Longitude;
        public double Latitude;
        public double Height;

        /// <summary>
        ///  WGS84 major axis (in meters).
        ///  See http://en.wikipedia.org/wiki/WGS_84 or http://en.wikipedia.org/wiki/GPS#WGS_84_reference_system
        /// </summary>
        private const double _a = 6378137.0;

        /// <summary>
        ///  WGS84 minor axis (in meters).
        /// </summary>
        private const double _b = 6356752.314245;

        /// <summary>
        ///  WGS84 flattening.
        /// </summary>
        private const double _f = (_a - _b) / _a;

        /// <summary>
        ///  WGS84 squared versions of several parameters to avoid repeating the same calculations.
        /// </summary>
        private const double _eSq = 0.0066943799901975545;

        /// <summary>
        /// Derived from _eSq as _eSq / (1 - _eSq), and used only in the latitude formula of the
        /// ECEF constructor.
        /// </summary>
        private const double _eps = _eSq / (1 - _eSq);

        private double SinLatitude => Math.Sin(Latitude);

        private double CosLatitude => Math.Cos(Latitude);

        private double CosLongitude => Math.Cos(Longitude);

        private double SinLongitude => Math.Sin(Longitude);

        /// <summary>
        /// Radius of curvature in the prime vertical at this latitude; both conversions scale the
        /// origin by it.
        /// </summary>
        private double N => _a / Math.Sqrt(1 - _eSq * SinLatitude * SinLatitude);

        /// <summary>
        /// At latitude 0, longitude 0 and height 0, N equals _a, so this returns (6378137, 0, 0).
        /// </summary>
        public Vector3D ToEcEf() => EnuToEcEf(Vector3D.Zero);

        public Wgs84Coordinates(Vector3D ecEf)
        {
            var p = Math.Sqrt(ecEf.X * ecEf.X + ecEf.Y * ecEf.Y);

            // Latitude comes from a closed-form, non-iterative approximation through the auxiliary
            // angle th; height is p / cos(latitude) minus N, rounded to 6 decimals, which divides
            // by a cosine close to zero near the poles.
            var th = Math.Atan2(ecEf.Z * _a, p * _b);
            var sinTh = Math.Sin(th);
            var cosTh = Math.Cos(th);

            Latitude  = Math.Atan2(ecEf.Z + _eps * _b * (sinTh * sinTh * sinTh), p - _eSq * _a * (cosTh * cosTh * cosTh));
            Longitude = Math.Atan2(ecEf.Y, ecEf.X);
            Height    = Math.Round(p / Math.Cos(Latitude) - _a / Math.Sqrt(1 - _eSq * Math.Sin(Latitude) * Math.Sin(Latitude)), 6);
        }

        public Vector3D EcEfToEnu(Vector3D ecEf)
        {
            // box, boy and boz are the offset from this location's ECEF point; the result rows are
            // east, north and up, each rounded to 9 decimals.
            var box = ecEf.X - (Height + N) * CosLatitude * CosLongitude;
            var boy = ecEf.Y - (Height + N) * CosLatitude * SinLongitude;
            var boz = ecEf.Z - (Height + (1 - _eSq) * N) * SinLatitude;
            return new Vector3D(Math.Round(-SinLongitude * box + CosLongitude * boy, 9), Math.Round(-CosLongitude * SinLatitude * box - SinLatitude * SinLongitude * boy + CosLatitude * boz, 9), Math.Round(CosLatitude * CosLongitude * box + CosLatitude * SinLongitude * boy + SinLatitude * boz, 9));
        }

        public Vector3D EnuToEcEf(Vector3D enu)
        {
            // Applies the transpose of the EcEfToEnu rotation and adds this location's ECEF point,
            // without rounding.
            return new Vector3D(-SinLongitude * enu.X - CosLongitude * SinLatitude * enu.Y + CosLatitude * CosLongitude * enu.Z + (Height + N) * CosLatitude * CosLongitude,
                                CosLongitude * enu.X - SinLatitude * SinLongitude * enu.Y + CosLatitude * SinLongitude * enu.Z + (Height + N) * CosLatitude * SinLongitude,
                                CosLatitude * enu.Y + SinLatitude * enu.Z + (Height + (1 - _eSq) * N) * SinLatitude);
        }

        public Vector3D GeodeticToEnu(Wgs84Coordinates wgs84) => EcEfToEnu(wgs84.ToEcEf());
    }
}
