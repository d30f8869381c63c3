using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Geom11
{
    internal static class AzElRangeExtensions
    {
        /// <summary>
        /// Line-of-sight frame at the point: origin at the point, X along increasing azimuth, Y along
        /// increasing elevation and Z along the beam, away from the scanner. A pattern laid out in its
        /// XY plane lies square to the beam.
        /// </summary>
        public static Transform3D ToLosTransform(this AzElRange aer)
        {
            double sa = Math.Sin(aer.Az), ca = Math.Cos(aer.Az), se = Math.Sin(aer.El), ce = Math.Cos(aer.El);
            var xAxis = new Vector3D(-ca, 0.0, -sa);
            var yAxis = new Vector3D(se * sa, ce, -se * ca);
            return new Transform3D(aer.ToPoint3D(), xAxis, yAxis);
        }

        /// <summary>
        /// Mean of the points whose quality is at least the threshold (Invalid when there are none),
        /// with the number of points used and the number left out.
        /// </summary>
        public static (AzElRangeQuality average, int usedCount, int rejectedCount) Average(this IEnumerable<AzElRangeQuality> points, double qualityThreshold)
        {
            var all = points.ToList();
            var used = all.Where(p => p.Quality >= qualityThreshold && p.IsValid()).ToList();
            if (used.Count == 0)
                return (AzElRangeQuality.Invalid, 0, all.Count);

            var avg = new AzElRangeQuality(used.Average(p => p.Az), used.Average(p => p.El), used.Average(p => p.Range), used.Average(p => p.Quality));
            return (avg, used.Count, all.Count - used.Count);
        }

        /// <summary>
        /// CSV text with one line per value.
        /// </summary>
        public static string ToCsv<T>(this IEnumerable<T> values, string format = "R", char delimiter = ',') where T : IAsArray<double> =>
            string.Join(Environment.NewLine, values.Select(v => v.ToCsv(format, delimiter)));
    }
}
