using System;
using System.Linq;
using System.Threading;

namespace AlbeNex.LR.MathLib.Struct
{
    /// <summary> Defines Azimuth, Elevation and Range.</summary>
    public struct AzElRange
    {
        /// <summary> Azimuth in radians </summary>
        public double Az { get; private set; }
        /// <summary> Elevation in radians </summary>
        public double El { get; private set; }
        /// <summary> Range. </summary>
        public double Range { get; private set; }

        /// <summary>
        /// Chaining to this() zero-fills the struct first, which C# requires before auto-property
        /// setters can run in a struct constructor.
        /// </summary>
        public AzElRange(double az, double el, double range) : this() { Az = az; El = el; Range = range; }
        public AzElRange(AzElRange other) : this() { Az = other.Az; El = other.El; Range = other.Range; }
        public AzElRange(Point3D pt) : this() { this = pt.ToAzElRange(); }
        /// <summary>
        /// Reads Az, El and Range from the first three elements. Any further elements are ignored.
        /// </summary>
        public AzElRange(double[] arr) : this()
        {
            if (arr == null) throw new ArgumentNullException("arr");
            if (arr.Length < 3) throw new ArgumentException("array must have length >= 3");

            Az = arr[0]; El = arr[1]; Range = arr[2];
        }

        /// <summary>
        /// Uses the same order the array constructor reads, so the two round-trip.
        /// </summary>
        public double[] ToArray()
        {
            return new double[] { Az, El, Range };
        }
        /// <summary>
        /// Y points up, Z lies along Az 0, and positive Az turns toward -X. For example, Range 10,
        /// El 0, Az π/2 gives (-10, 0, ≈0), and El π/2 gives (0, 10, 0) for any Az.
        /// </summary>
        public Point3D ToPoint3D()
        {
            double xyproj = Range * Math.Cos(El);
            double x = -xyproj * Math.Sin(Az);
            double y = Range * Math.Sin(El);
            double z = xyproj * Math.Cos(Az);
            return new Point3D( x, y, z );
        }


        /// <summary>
        /// MathLib.AzElRange is a different type with the same name in the enclosing namespace,
        /// hence the qualified name.
        /// </summary>
        internal AzElRange(MathLib.AzElRange from)
        {
            this.Az = from.Az;
            this.El = from.El;
            this.Range = from.Range;
        }

        internal MathLib.AzElRange ToInternalAER()
        {
            return new MathLib.AzElRange(this.Az, this.El, this.Range);
        }

        /// <summary>
        /// Both ends are converted to Cartesian first, so azimuths that differ by 2π give zero
        /// distance.
        /// </summary>
        public double DistanceTo(AzElRange other)
        { // 3D distance between two AzElRanges.
            return  this.ToPoint3D().DistanceTo( other.ToPoint3D() );
        }
        public static double Distance(AzElRange aer1, AzElRange aer2)
        { // 3D distance between two AzElRanges.
            return aer1.DistanceTo( aer2 );
        }

        /// <summary>
        /// The defaults are space, tab and comma as delimiters, and the current thread culture for
        /// numbers. Where that culture uses a decimal comma, "1,3" splits into two fields, so pass
        /// a provider or delimiters. A null s throws NullReferenceException from Split.
        /// </summary>
        public static AzElRange Parse(string s, string[] delimeters = null, IFormatProvider provider = null)
        {
            //  Three parameters  "1.3, 1.4, 1.5"
            string[] _delimeters = delimeters ?? new string[] { " ", "\t", "," };
            IFormatProvider _provider = provider ?? Thread.CurrentThread.CurrentCulture;
            string[] sa = s.Split(_delimeters, StringSplitOptions.RemoveEmptyEntries);

            // Exactly three fields are required. A trailing quality value or a missing field both
            // raise FormatException.
            if (sa.Length != 3)
                throw new FormatException("input must contain 3 delimeted fields");

            // Trim removes whitespace the delimiters leave behind, such as a line break, or spaces
            // when only commas split.
            return new AzElRange(double.Parse(sa[0].Trim(), _provider), double.Parse(sa[1].Trim(), _provider), double.Parse(sa[2].Trim(), _provider));
        }

    }

    /// <summary>   Az, El, Range and Quality. </summary>
    public struct AzElRangeQuality
    {
        /// <summary> Azimuth in radians </summary>
        public double Az { get; private set; }
        /// <summary> Elevation in radians </summary>
        public double El { get; private set; }
        /// <summary> Range </summary>
        public double Range { get; private set; }
        /// <summary> Quality</summary>
        public double Quality { get; private set; }

        public AzElRangeQuality(double az, double el, double range, double quality) : this() { Az = az; El = el; Range = range; Quality = quality; }
        public AzElRangeQuality(double[] arr) : this()
        {
            if (arr == null) { throw new ArgumentNullException(); }
            // Short arrays raise ArgumentOutOfRangeException here, not the ArgumentException that
            // AzElRange uses.
            if (arr.Length < 4) { throw new ArgumentOutOfRangeException(); }
            Az = arr[0]; El = arr[1]; Range = arr[2]; Quality = arr[3];
        }
        public AzElRangeQuality(AzElRangeQuality aerq) : this(aerq.Az, aerq.El, aerq.Range, aerq.Quality) { }

        /// <summary>
        /// The conversion is implicit, yet Quality is dropped.
        /// </summary>
        public static implicit operator AzElRange(AzElRangeQuality aerq)
        {
            return new AzElRange(aerq.Az, aerq.El, aerq.Range);
        }
    }

    /// <summary>   Az, El, Range, Quality and integer Index. </summary>
    public struct AzElRangeQualityIndex
    {
        /// <summary> Azimuth in radians </summary>
        public double Az { get; private set; }
        /// <summary> Elevation in radians </summary>
        public double El { get; private set; }
        /// <summary> Range </summary>
        public double Range { get; private set; }
        /// <summary> Quality </summary>
        public double Quality { get; private set; }
        /// <summary> An integer index. </summary>
        public int Index { get; private set; }

        public AzElRangeQualityIndex(double az, double el, double range, double quality, int index) : this()
        {
            Az = az; El = el; Range = range; Quality = quality; Index = index;
        }

        public AzElRangeQualityIndex(AzElRange aer, double quality, int index) :
            this(aer.Az, aer.El, aer.Range, quality, index) { }

        public AzElRangeQualityIndex(AzElRangeQuality aerq, int index) :
            this(aerq.Az, aerq.El, aerq.Range, aerq.Quality, index) { }

        public AzElRangeQualityIndex(AzElRangeQualityIndex aerqi) :
            this(aerqi.Az, aerqi.El, aerqi.Range, aerqi.Quality, aerqi.Index) { }

        /// <summary>
        /// Drops Quality and Index.
        /// </summary>
        public static implicit operator AzElRange(AzElRangeQualityIndex aerqi)
        {
            return new AzElRange(aerqi.Az, aerqi.El, aerqi.Range);
        }

        /// <summary>
        /// Drops Index.
        /// </summary>
        public static implicit operator AzElRangeQuality(AzElRangeQualityIndex aerqi)
        {
            return new AzElRangeQuality(aerqi.Az, aerqi.El, aerqi.Range, aerqi.Quality);
        }
    }

    /// <summary> Az, El, Range and PointSpacing.</summary>
    public struct AzElRangeSpacing
    {
        /// <summary> Azimuth in radians </summary>
        public double Az { get; set; }
        /// <summary> Elevation in radians </summary>
        public double El { get; set; }
        /// <summary> Range </summary>
        public double Range { get; set; }
        /// <summary> PointSpacing</summary>
        public double PointSpacing { get; set; }

        /// <summary>
        /// Unlike the other records, these properties have public setters. Because this is a
        /// struct, changing a copy leaves the original unchanged.
        /// </summary>
        public AzElRangeSpacing(double az, double el, double range, double spacing) : this() { Az = az; El = el; Range = range; PointSpacing = spacing; }
        public AzElRangeSpacing(AzElRangeSpacing aers) : this(aers.Az, aers.El, aers.Range, aers.PointSpacing) { }

        /// <summary>
        /// Drops PointSpacing.
        /// </summary>
        public static implicit operator AzElRange(AzElRangeSpacing aers)
        {
            return new AzElRange(aers.Az, aers.El, aers.Range);
        }
    }


    /// <summary>   Structure that defines a pair of Azel Range vector. </summary>
    public struct AzElRangeVector
    {
        /// <summary>   The 1st point of the AER vector pair </summary>
        public AzElRange Point { get; private set; }
        /// <summary>   The 2nd point of the AER vector pair </summary>
        /// <remarks>   This AER points should not be equal to the first AER point but not enforced </remarks>
        public AzElRange Point2 { get; private set; }

        public AzElRangeVector(AzElRange point1, AzElRange point2) : this() { Point = point1; Point2 = point2; }
        public AzElRangeVector(AzElRangeVector vec) : this(vec.Point, vec.Point2) { }
    }

    /// <summary>   Structure that defines an Azel Range vector and its quality. </summary>
    public struct AzElRangeVectorQuality
    {
        /// <summary>   The 1st point of the AER vector pair </summary>
        public AzElRange Point { get; private set; }
        /// <summary>   The 2nd point of the AER vector pair</summary>
        /// <remarks>   This AER points should not be equal to the first AER point but not enforced </remarks>
        public AzElRange Point2 { get; private set; }
        /// <summary> Vector quality </summary>
        public double Quality { get; private set; }

        public AzElRangeVectorQuality(AzElRange point1, AzElRange point2, double quality) : this() { Point = point1; Point2 = point2; Quality = quality; }

        /// <summary>
        /// Drops Quality.
        /// </summary>
        public static implicit operator AzElRangeVector(AzElRangeVectorQuality aervq)
        {
            return new AzElRangeVector(aervq.Point, aervq.Point2);
        }
    }

    /// <summary>   Structure that defines an Azel Range vector, its quality and an index. </summary>
    public struct AzElRangeVectorQualityIndex
    {
        /// <summary>   The 1st point of the AER vector pair </summary>
        public AzElRange Point { get; private set; }
        /// <summary>   The 2nd point of the AER vector pair </summary>
        /// <remarks>   This AER points should not be equal to the first AER point but not enforced </remarks>
        public AzElRange Point2 { get; private set; }
        /// <summary> Vector quality</summary>
        public double Quality { get; private set; }
        /// <summary> Vector index</summary>
        public int Index { get; private set; }

        public AzElRangeVectorQualityIndex(AzElRange point1, AzElRange point2, double quality, int index) : this()
        {
            Point = point1; Point2 = point2; Quality = quality; Index = index;
        }

        public AzElRangeVectorQualityIndex(AzElRangeVectorQuality aervq, int index) :
            this(aervq.Point, aervq.Point2, aervq.Quality, index) { }

        public AzElRangeVectorQualityIndex(AzElRangeVector aerv, double quality, int index) :
            this(aerv.Point, aerv.Point2, quality, index) { }

        public AzElRangeVectorQualityIndex(AzElRangeVectorQualityIndex aervqi) :
            this(aervqi.Point, aervqi.Point2, aervqi.Quality, aervqi.Index) { }

        /// <summary>
        /// Drops Quality and Index.
        /// </summary>
        public static implicit operator AzElRangeVector(AzElRangeVectorQualityIndex aervqi)
        {
            return new AzElRangeVector(aervqi.Point, aervqi.Point2);
        }

        /// <summary>
        /// Drops Index.
        /// </summary>
        public static implicit operator AzElRangeVectorQuality(AzElRangeVectorQualityIndex aervqi)
        {
            return new AzElRangeVectorQuality(aervqi.Point, aervqi.Point2, aervqi.Quality);
        }
    }
}
