using AlbeNex.LR.API;
using System;
using System.Linq;
using System.Threading;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// A direction vector, specified in spherical coordinates, with a non-zero magnitude, and
    /// optionally the range from LR to the target along that direction vector.
    /// </summary>
    public struct AzElRange
    {
        #region statics
        /// <summary>
        /// The origin has zero range, so it has no direction and ToPoint3D gives (0, 0, 0).
        /// </summary>
        static public readonly AzElRange Origin = new AzElRange(0.0, 0.0, 0.0);
        /// <summary>
        /// IsValid returns false for this value because every component is NaN.
        /// </summary>
        static public readonly AzElRange Invalid = new AzElRange(Double.NaN, Double.NaN, Double.NaN);
        #endregion

        /// <summary>
        /// Azimuth in radians.  Positive azimuth moves from the -Z axis to the -X axis.
        /// </summary>
        public double Az { get; private set; }

        /// <summary>
        /// Elevation in radians.  Positive elevation moves from the X-Z plane towards the +Y axis.
        /// </summary>
        public double El { get; private set; }

        /// <summary>
        /// Range in meters.
        /// </summary>
        public double Range { get; private set; }

        /// <summary>
        /// Constructs and AzElRange out of three doubles.
        /// </summary>
        /// <param name="az">azimuth value in radians</param>
        /// <param name="el">elevation value in radians</param>
        /// <param name="range">range value in meters</param>
        public AzElRange(double az, double el, double range) : this() { Az = az; El = el; Range = range; }

        /// <summary>
        /// Constructs another AzElRange out of an existing one
        /// </summary>
        /// <param name="other">already existing AzElRange</param>
        public AzElRange(AzElRange other) : this() { Az = other.Az; El = other.El; Range = other.Range; }

        /// <summary>
        /// Converts a Point3D into an AzElRange
        /// </summary>
        /// <param name="pt">A 3D cartesian point</param>
        public AzElRange(Point3D pt) : this () { this = pt.ToAzElRange(); }

        /// <summary>
        /// Gets an array view of the AzElRange.
        /// </summary>
        /// <returns>a double array of size 3</returns>
        public double[] ToArray() { return new double[] { Az, El, Range }; }

        /// <summary>
        /// Converts an AzElRange into a Point3D
        /// </summary>
        /// <returns>a 3d cartesian point</returns>
        public Point3D ToPoint3D()
        {
            // This is the range projected onto the X-Z plane.
            double yzplaneRange = Range * Math.Cos(El);
            // X is negated so that a positive azimuth turns toward -X. For example, Az = π/2 with
            // El = 0 and Range = 1 gives x = -1.
            double x = -yzplaneRange * Math.Sin(Az);
            double y = Range * Math.Sin(El);
            // With Az = El = 0, the point (0, 0, Range) is on +Z.
            double z = yzplaneRange * Math.Cos(Az);
            return new Point3D(x, y, z);
        }

        /// <summary>
        /// Constructs an AzElRange from the array of doubles.
        /// </summary>
        /// <param name="arr">Array of doubles, must be length greater than or equal to 3, any extra values beyond first 3 are ignored</param>
        public AzElRange(double[] arr) : this()
        {
            if (arr == null) throw new ArgumentNullException("arr");
            // Only the first three elements are read, and anything beyond them is ignored.
            if (arr.Length < 3) throw new ArgumentException("array must have length >= 3");
            Az = arr[0];
            El = arr[1];
            Range = arr[2];
        }

        internal AzElRange(AlbeNex.LR.MathLib.AzElRange from) : this ()
        {
            Az = from.Az;
            El = from.El;
            Range = from.Range;
        }

        internal AlbeNex.LR.MathLib.AzElRange ToInternalAER()
        {
            return new MathLib.AzElRange(Az, El, Range);
        }

        /// <summary>
        /// Determines if all the elements of the instance of AzElRange are valid.
        /// </summary>
        /// <returns>returns false if any element is NaN</returns>
        public bool IsValid() { return !(Double.IsNaN(Az) || Double.IsNaN(El) || Double.IsNaN(Range)); }

        /// <summary>
        /// Computes the distance between another AzElRange instance.
        /// </summary>
        /// <param name="other">The other point we need to measure the distance to.</param>
        /// <returns>The distance in meters.</returns>
        public double DistanceTo(AzElRange other) { return this.ToPoint3D().DistanceTo(other.ToPoint3D()); }

        /// <summary>
        /// Computes the angular difference between another AzElRange instance.
        /// </summary>
        /// <param name="other">The other point you want to measure the angle to.</param>
        /// <returns>The angular difference in radians.</returns>
        public double AngleTo(AzElRange other) { return ((Vector3D)this.ToPoint3D()).AngleTo((Vector3D)other.ToPoint3D()); }

        /// <summary>
        /// Computes the distance between two instances of AzElRange.
        /// </summary>
        /// <param name="aer1">First AzElRange instance.</param>
        /// <param name="aer2">Second AzElRange instance.</param>
        /// <returns>The distance in meters.</returns>
        public static double Distance(AzElRange aer1, AzElRange aer2) { return aer1.DistanceTo(aer2); }

        /// <summary>
        /// Parse an AzElRange from a string containing three doubles separate by delimeters.
        /// </summary>
        /// <param name="s">The string to parse.</param>
        /// <param name="delimeters">The delimeters, defaults to space, tab and comma.</param>
        /// <param name="provider">The IFormatProider, defaults to local culture.</param>
        /// <returns>An AzElRange instance.</returns>
        public static AzElRange Parse(string s, string[] delimeters = null, IFormatProvider provider = null)
        {
            // With RemoveEmptyEntries, runs of delimiters such as ", " count as one separator.
            var _delimeters = delimeters ?? new string[]{" ", "\t", ","};
            // By default the current culture is used, so "1,5" may parse as 1.5 and a comma
            // delimiter can clash with the decimal separator.
            var _provider = provider ?? Thread.CurrentThread.CurrentCulture;
            // This throws NullReferenceException when s is null.
            string[] split = s.Split(_delimeters, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 3)
                throw new FormatException("input must contain 3 delimeted fields");
            return new AzElRange(double.Parse(split[0].Trim(), _provider),
                                 double.Parse(split[1].Trim(), _provider),
                                 double.Parse(split[2].Trim(), _provider));
        }
    }
}
