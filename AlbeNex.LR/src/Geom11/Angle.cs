using System;
using System.Linq;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Angle conversions and wrapping. Angles are in radians unless a name says otherwise.
    /// </summary>
    internal static class Angle
    {
        private const double TwoPi = 2.0 * Math.PI;

        /// <summary>
        /// Encoder counts of one turn: a signed 32-bit count spans the full circle.
        /// </summary>
        private const double CountsPerTurn = 4294967296.0;

        public static double D2R(double degrees) => degrees * Math.PI / 180.0;

        public static double R2D(double radians) => radians * 180.0 / Math.PI;

        public static double ArcsecToUrad(double arcsec) => arcsec * Math.PI / 648000.0 * 1e6;

        public static double UradToArcsec(double urad) => urad * 1e-6 * 648000.0 / Math.PI;

        /// <summary>
        /// The angle wrapped into [0, 2π).
        /// </summary>
        public static double Principal(double a)
        {
            var r = a % TwoPi;
            return r < 0 ? r + TwoPi : r;
        }

        /// <summary>
        /// The angle wrapped into (-π, π].
        /// </summary>
        public static double Principal180(double a)
        {
            var r = Principal(a);
            return r > Math.PI ? r - TwoPi : r;
        }

        /// <summary>
        /// Removes the 2π jumps between successive angles, so the sequence changes by less than π
        /// per step.
        /// </summary>
        public static double[] Unwrap(double[] angles)
        {
            var result = angles.ToArray();
            for (int i = 1; i < result.Length; i++)
                result[i] = result[i - 1] + Principal180(angles[i] - angles[i - 1]);
            return result;
        }

        /// <summary>
        /// True when the short path from a1 to a2 passes through the boundary (strictly: starting or
        /// ending on it does not count).
        /// </summary>
        public static bool CrossesThrough(double a1, double a2, double boundary) =>
            CrossesThrough(a1, boundary, a2, boundary);

        /// <summary>
        /// True when a1, taken relative to boundary1, and a2, taken relative to boundary2, lie on
        /// opposite sides and the path between them passes the boundary rather than its opposite.
        /// </summary>
        public static bool CrossesThrough(double a1, double boundary1, double a2, double boundary2)
        {
            var d1 = Principal180(a1 - boundary1);
            var d2 = Principal180(a2 - boundary2);
            return d1 != 0 && d2 != 0 && (d1 > 0) != (d2 > 0) && Math.Abs(d1) + Math.Abs(d2) < Math.PI;
        }

        /// <summary>
        /// Time of a move over the given distance with a trapezoidal velocity profile (a triangle when
        /// the distance is too short to reach the velocity).
        /// </summary>
        public static TimeSpan MotionTime(double distance, double velocity, double acceleration)
        {
            distance = Math.Abs(distance);
            double seconds = distance * acceleration < velocity * velocity
                ? 2.0 * Math.Sqrt(distance / acceleration)
                : distance / velocity + velocity / acceleration;
            return TimeSpan.FromSeconds(seconds);
        }

        public static double CntToRad(Axis axis, int counts) => counts * TwoPi / CountsPerTurn;

        public static int RadToCnt(Axis axis, double radians) =>
            (int)Math.Round(Principal180(radians) / TwoPi * CountsPerTurn);
    }
}
