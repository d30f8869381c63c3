using Newtonsoft.Json;
using AlbeNex.LR.UI11.Geom;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Type representing a point as acquired in a scan, having a 'quality', an index and a 'velocity'.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [RequiredPublicType("Used by the public UI11 AutofocusChartControl from Toolkit XAML.")]
    public readonly struct ScanPoint : IAsArray<double>
    {
        /// <summary>
        /// Instantiate a new scan point from its six constituent values.
        /// </summary>
        /// <param name="az">Azimuth angle.</param>
        /// <param name="el">Elevation angle.</param>
        /// <param name="range">Range distance.</param>
        /// <param name="quality">Quality measure.</param>
        /// <param name="index">Position in respective encapsulating data.</param>
        /// <param name="velocity">Velocity, if collected.</param>
        [JsonConstructor]
        public ScanPoint(double az, double el, double range, double quality, int index, double velocity)
        {
            Az = az;
            El = el;
            Range = range;
            Quality = quality;
            Index = index;
            Velocity = velocity;
        }

        /// <summary>
        /// Instantiate a new scan point from an <see cref="AzElRange"/> and the remaining values.
        /// </summary>
        /// <param name="aer">Azimuth, elevation and range.</param>
        /// <param name="quality">Quality measure.</param>
        /// <param name="index">Position in respective encapsulating data.</param>
        /// <param name="velocity">Velocity, if collected.</param>
        public ScanPoint(AzElRange aer, double quality, int index, double velocity) :
            this(aer.Az, aer.El, aer.Range, quality, index, velocity)
        {
        }

        /// <summary>
        /// Instantiate a new scan point from an <see cref="AzElRangeQuality"/> and the remaining values.
        /// </summary>
        /// <param name="aerq">Azimuth, elevation, range and quality.</param>
        /// <param name="index">Position in respective encapsulating data.</param>
        /// <param name="velocity">Velocity, if collected.</param>
        public ScanPoint(AzElRangeQuality aerq, int index, double velocity)
            : this(aerq.Az, aerq.El, aerq.Range, aerq.Quality, index, velocity)
        {
        }

        /// <summary>
        /// Instantiate a new scan point from an <see cref="AzElRangeQualityIndex"/> and a velocity.
        /// </summary>
        /// <param name="aerqi">Azimuth, elevation, range, quality and index.</param>
        /// <param name="velocity">Velocity, if collected.</param>
        public ScanPoint(AzElRangeQualityIndex aerqi, double velocity) :
            this(aerqi.Az, aerqi.El, aerqi.Range, aerqi.Quality, aerqi.Index, velocity)
        {
        }

        /// <summary>
        /// A copy ctor.
        /// </summary>
        /// <param name="scanPt"><see cref="ScanPoint"/>  to copy.</param>
        public ScanPoint(ScanPoint scanPt) :
            this(scanPt.Az, scanPt.El, scanPt.Range, scanPt.Quality, scanPt.Index, scanPt.Velocity)
        {
        }

        /// <summary>
        /// Instantiate a new scan point when the constituent values are already in
        /// a flat array, ordered as [Az, El, Range, Quality, Index, Velocity].
        /// </summary>
        /// <remarks>
        /// The array length is checked at run time; it must be at least 6.
        /// </remarks>
        /// <param name="arr">source array.</param>
        public ScanPoint(double[] arr)
        {
            // The array form is checked at run time because, unlike the typed constructors,
            // nothing fixes its shape.
            if (arr == null)
                throw new System.ArgumentNullException(nameof(arr));
            if (arr.Length < 6)
                throw new System.ArgumentException("array must have length >= 6");

            Az = arr[0];
            El = arr[1];
            Range = arr[2];
            Quality = arr[3];
            // The index is stored as a double in the array and is truncated back to an int here.
            Index = (int)arr[4];
            Velocity = arr[5];
        }

        /// <summary>
        /// Implicit conversion operator toward 'AzElRange'.
        /// </summary>
        /// <param name="scanPt"><see cref="ScanPoint"/> instance to convert.</param>
        public static implicit operator AzElRange(ScanPoint scanPt)
        {
            // Quality, Index and Velocity are dropped in this conversion.
            return new AzElRange(scanPt.Az, scanPt.El, scanPt.Range);
        }

        /// <summary>
        /// Implicit conversion operator toward 'AzElRangeQuality'.
        /// </summary>
        /// <param name="scanPt"><see cref="ScanPoint"/> instance to convert.</param>
        public static implicit operator AzElRangeQuality(ScanPoint scanPt)
        {
            return new AzElRangeQuality(scanPt.Az, scanPt.El, scanPt.Range, scanPt.Quality);
        }

        /// <summary>
        /// Implicit conversion operator toward 'AzElRangeQualityIndex'.
        /// </summary>
        /// <param name="scanPt"><see cref="ScanPoint"/> instance to convert.</param>
        public static implicit operator AzElRangeQualityIndex(ScanPoint scanPt)
        {
            return new AzElRangeQualityIndex(scanPt.Az, scanPt.El, scanPt.Range, scanPt.Quality, scanPt.Index);
        }

        /// <summary>
        /// Explicit conversion operator toward the cartesian point.
        /// </summary>
        /// <param name="scanPt"><see cref="ScanPoint"/> instance to convert.</param>
        public static explicit operator Vector3D(ScanPoint scanPt)
        {
            return new AzElRange(scanPt.Az, scanPt.El, scanPt.Range).ToPoint3D();
        }

        /// <summary>
        /// Gets the values of the point as an array [Az, El, Range, Quality, Index, Velocity].
        /// </summary>
        public double[] Values
        {
            // The index is widened to a double here, so this array round-trips through the array
            // constructor.
            get { return new[] { Az, El, Range, Quality, Index, Velocity }; }
        }

        /// <summary>
        /// Gets a copy of this point with the flipped sight applied to its azimuth, elevation and range.
        /// </summary>
        /// <returns>ScanPoint instance</returns>
        public ScanPoint FlipSight()
        {
            // Quality, Index and Velocity are carried over unchanged; only the azimuth, elevation
            // and range change.
            return new ScanPoint(((AzElRange)this).FlipSight(), Quality, Index, Velocity);
        }
        
        /// <summary>
        /// Native Azimuth angle of the point.
        /// </summary>
        [JsonProperty]
        public double Az { get; }

        /// <summary>
        /// Native Elevation angle of the point.
        /// </summary>
        [JsonProperty]
        public double El { get; }

        /// <summary>
        /// Native Range distance of the point.
        /// </summary>
        [JsonProperty]
        public double Range { get; }

        /// <summary>
        /// Quality measure of the point.
        /// </summary>
        [JsonProperty]
        public double Quality { get; }

        /// <summary>
        /// Position of the point in its encapsulating data.
        /// </summary>
        [JsonProperty]
        public int Index { get; }

        /// <summary>
        /// Velocity of the point, if collected.
        /// </summary>
        [JsonProperty]
        public double Velocity { get; }
    }
}
