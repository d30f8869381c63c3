using System;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Maximum Permissible Error for LR laser trackers.
    /// </summary>
    internal static class Mpe
    {
        /// <summary>
        /// Computes the maximum permissible error in microns at the given average range.
        /// </summary>
        /// <param name="avgRangeMeters">Average range in meters.</param>
        /// <returns>Maximum permissible error in microns.</returns>
        public static double MicronsAtRange(double avgRangeMeters)
        {
            // Combines a range-proportional term (20 + 5r) and a term of 13.6r, each counted
            // twice. For example, at 1 m this gives sqrt(2*625 + 2*184.96), which is about 40.2
            // microns.
            return Math.Sqrt(2 * Math.Pow(20 + 5 * avgRangeMeters, 2)
                + 2 * Math.Pow(13.6 * avgRangeMeters, 2));
        }
    }
}
