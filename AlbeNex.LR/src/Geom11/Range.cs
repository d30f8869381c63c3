using System;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Conversions between range, fixed-point range and focus counts.
    /// </summary>
    internal class Range
    {
        /// <summary>
        /// Default tracker focus constants A, B and C.
        /// </summary>
        public static readonly double[] DefaultFocusConstants = { -51000d, -0.092, 130500d };

        /// <summary>
        /// Converts a fixed-point range value (scaled by 2^23) to range.
        /// </summary>
        /// <param name="cnt"></param>
        /// <returns></returns>
        public static double FixedToRg(uint cnt)
        {
            // 8388608 is 2^23, so a count of 8388608 means a range of 1.0.
            return cnt / 8388608.0;
        }

        /// <summary>
        /// Converts range to a fixed-point value scaled by 2^23.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static uint RgToFixed(double range)
        {
            // The cast truncates the value; for a negative range, or one of 512 or more, the
            // result is not defined by the conversion.
            return (uint)(range * 8388608.0);
        }

        /// <summary>
        /// Converts range to focus counts.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="focusConstants">Tracker focus constants.</param>
        /// <returns>Returns focus counts.</returns>
        public static int RgToCnt(double range, double[] focusConstants)
        {
            // focusConstants must hold at least the three values A, B and C, in that order.
            return RgToCnt(range, focusConstants[0], focusConstants[1], focusConstants[2]);
        }

        /// <summary>
        /// Converts range to focus counts.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="a">Tracker focus constant A.</param>
        /// <param name="b">Tracker focus constant B.</param>
        /// <param name="c">Tracker focus constant C.</param>
        /// <returns>Returns focus counts.</returns>
        public static int RgToCnt(double range, double a, double b, double c)
        {
            // A negative range gives 0 counts. With the defaults, range 10 gives -51000/9.908 +
            // 130500, which truncates to 125352.
            return range < 0 ? 0 : (int)(a / (b + range) + c);
        }

        /// <summary>
        /// Converts focus counts to range.
        /// </summary>
        /// <param name="counts">Focus counts.</param>
        /// <param name="focusConstants">Tracker focus constants.</param>
        /// <returns>Returns the range.</returns>
        public static double CntToRg(int counts, double[] focusConstants)
        {
            // The focus constants are read in the same A, B, C order as in RgToCnt.
            return CntToRg(counts, focusConstants[0], focusConstants[1], focusConstants[2]);
        }

        /// <summary>
        /// Converts focus counts to range.
        /// </summary>
        /// <param name="counts">Focus counts.</param>
        /// <param name="a">Tracker focus constant A.</param>
        /// <param name="b">Tracker focus constant B.</param>
        /// <param name="c">Tracker focus constant C.</param>
        /// <returns>Returns the range.</returns>
        public static double CntToRg(int counts, double a, double b, double c)
        {
            // This inverts RgToCnt, so range = A/(counts - C) - B. Negative counts give 0, and
            // counts equal to C divide by zero.
            return counts >= 0 ? a / (counts - c) - b : 0;
        }
    }
}
