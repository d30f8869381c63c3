using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.Common11.Geom
{
    internal static class Filter
    {
        /// <summary>
        /// Makes a 1-dimensional Gaussian kernel. Follows ScipPy's gaussian_filter1d 'truncate' approach.
        /// </summary>
        /// <param name="sigma">Sigma.</param>
        /// <param name="truncate">Truncate.</param>
        public static double[] GaussianKernel1D(double sigma, double truncate = 4)
        {
            // Kernel width is 2·sigma·truncate, truncated and forced odd so it has a centre
            // sample; sigma=1.5 and truncate=4 give 12, which becomes 13.
            int n = (int)(2 * sigma * truncate);
            if (n % 2 == 0)
                ++n;

            // The centre index gives a symmetric kernel; for n=13 the mean is 6.
            double mean = (n - 1) / 2.0;
            double s = 2 * sigma * sigma;

            var result = new double[n];
            double tot = 0;

            for (int i = 0; i < n; ++i)
            {
                result[i] = Math.Exp((-(i - mean) * (i - mean)) / s);
                tot += result[i];
            }

            // normalize
            for (int i = 0; i < n; ++i)
                result[i] /= tot;

            return result;
        }

        /// <summary>
        /// Smooths signal using a gaussian kernel, periodic boundaries.
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="sigma"></param>
        /// <param name="truncate"></param>
        /// <returns></returns>
        public static IEnumerable<double> GaussianSmoothPeriodic(this IReadOnlyList<double> signal, double sigma, double truncate = 4)
        {
            var kernel = GaussianKernel1D(sigma, truncate);
            return signal.ConvolvePeriodic(kernel);
        }

        /// <summary>
        /// Convolve a kernel on a signal using periodic boundaries.
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="kernel"></param>
        /// <returns></returns>
        public static IEnumerable<double> ConvolvePeriodic(this IReadOnlyList<double> signal, IReadOnlyList<double> kernel)
        {
            // The offset centres an odd kernel on sample i; a 5-tap kernel reads from i-2 to i+2.
            int offset = (kernel.Count - 1) / 2;
            for (int i = 0; i < signal.Count; ++i)
            {
                // Indices wrap with Mod, so the last samples borrow from the start; for example
                // i=0 with offset 2 reads from Count-2.
                double sum = kernel
                    .Select((t, j) => signal[Util.Mod(i + j - offset, signal.Count)] * t)
                    .Sum();

                // Evaluation is lazy, so the signal is read again each time the result is
                // enumerated.
                yield return sum;
            }
        }

    }
}
