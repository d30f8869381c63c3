using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.UI10.VibrationAnalysis.ViewModel
{
    /// <summary>
    /// Finds the strongest peaks of a spectrum and places each between its bins by fitting a
    /// parabola through the peak bin and its two neighbours.
    /// </summary>
    internal static class FFTPeakInterpolator
    {
        internal enum Algorithm
        {
            Quadratic
        }

        /// <summary>
        /// A local maximum counts as a peak when it rises above the lower of its neighbouring
        /// valleys by at least this fraction of the spectrum's span (max - min).
        /// </summary>
        public static double TruePeakThreshold { get; set; } = 0.15;

        /// <summary>
        /// Returns up to numPeaks (frequency, magnitude) pairs, strongest first. The magnitudes
        /// searched are sampleMagnitudes, or fftMagnitudes when those are not given.
        /// </summary>
        public static Tuple<double, double>[] InterpolateTopN(double[] fftMagnitudes, double[] sampleMagnitudes, double[] xValues, int numPeaks, Algorithm interp)
        {
            double[] m = sampleMagnitudes ?? fftMagnitudes;
            if (m == null || xValues == null || numPeaks <= 0)
            {
                return new Tuple<double, double>[0];
            }
            int n = System.Math.Min(m.Length, xValues.Length);
            if (n < 3)
            {
                return new Tuple<double, double>[0];
            }
            double max = m.Take(n).Max();
            double min = m.Take(n).Min();
            double minRise = TruePeakThreshold * (max - min);

            var peaks = new List<Tuple<double, double>>();
            for (int k = 1; k < n - 1; k++)
            {
                if (!(m[k] > m[k - 1] && m[k] >= m[k + 1]))
                {
                    continue;
                }
                // the valleys on both sides of the peak
                double left = m[k];
                for (int j = k - 1; j >= 0 && m[j] <= left; j--)
                {
                    left = m[j];
                }
                double right = m[k];
                for (int j = k + 1; j < n && m[j] <= right; j++)
                {
                    right = m[j];
                }
                if (m[k] - System.Math.Max(left, right) < minRise)
                {
                    continue;
                }
                peaks.Add(Quadratic(m[k - 1], m[k], m[k + 1], xValues[k], xValues[k + 1] - xValues[k]));
            }
            return peaks.OrderByDescending(p => p.Item2).Take(numPeaks).ToArray();
        }

        private static Tuple<double, double> Quadratic(double a, double b, double c, double x, double dx)
        {
            double denom = a - 2 * b + c;
            double p = denom == 0 ? 0 : 0.5 * (a - c) / denom;
            return Tuple.Create(x + p * dx, b - 0.25 * (a - c) * p);
        }
    }
}
