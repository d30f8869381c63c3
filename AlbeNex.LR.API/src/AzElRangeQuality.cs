using System;
using System.Linq;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// A structure that stores azimuth, elevation, and range values, along with a quality value.
    /// </summary>
    /// <remarks>
    /// LRController.LevelToPoint() returns an LREventArgs parameter that contains the following
    /// measurements as an AzElRangeQuality.
    /// </remarks>
    public struct AzElRangeQuality
    {
        #region public properties
        /// <summary>
        /// Azimuth in radians.  Positive azimuth moves from the -Z axis to the -X axis.
        /// </summary>
        public Double Az { get; private set; }

        /// <summary>
        /// Elevation in radians.  Positive elevation moves from the X-Z plane towards the +Y axis.
        /// </summary>
        public Double El { get; private set; }

        /// <summary>
        /// Range in meters.
        /// </summary>
        public Double Range { get; private set; }

        /// <summary>
        /// Quality metric from 0.0 to 10.0.
        /// </summary>
        public Double Quality { get; private set; }
        #endregion

        #region constructors
        public AzElRangeQuality(double az, double el, double range, double quality)
            : this()
        {
            Az = az;
            El = el;
            Range = range;
            Quality = quality;
        }
        public AzElRangeQuality(double[] arr)
            : this()
        {
            // Unlike AzElRange, no parameter name is given here.
            if (arr == null) { throw new ArgumentNullException(); }
            // Only the first four elements are read.
            if (arr.Length < 4) { throw new ArgumentOutOfRangeException(); }
            Az = arr[0];
            El = arr[1];
            Range = arr[2];
            Quality = arr[3];
        }
        public AzElRangeQuality(AzElRangeQuality aerq)
            : this (aerq.Az, aerq.El, aerq.Range, aerq.Quality) { }
        #endregion

        /// <summary>
        /// The conversion drops Quality. It is implicit, so the loss is silent.
        /// </summary>
        public static implicit operator AzElRange(AzElRangeQuality aerq)
        {
            return new AzElRange(aerq.Az, aerq.El, aerq.Range);
        }

        internal AlbeNex.LR.Core.AzElRangeQuality ToInternalAERQ()
        {
            // The internal constructor takes range first, so the order here differs from this
            // struct's own (az, el, range).
            return new Core.AzElRangeQuality(this.Range, this.Az, this.El, this.Quality);
        }
    }
}
