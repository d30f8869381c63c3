/*
 * Fits a truncated Fourier series in x to y by least squares and returns what the fit leaves
 * unexplained at each sample. Residuals builds the design matrix and solves it with the SvdSolve
 * extension on a two-dimensional array. It then evaluates the series at the same x values and
 * subtracts it from y.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

namespace AlbeNex.LR.Geom11
{
    internal static class FourierFit
    {
        public static double[] Residuals(IReadOnlyList<double> x, IReadOnlyList<double> y, int order)
        {
            if (x.Count != y.Count)
                throw new ArgumentException($"{nameof(x)} and {nameof(y)} must be the same length.");

            int rows = x.Count;
            // One constant column plus a cosine and a sine column per harmonic. For order 2 the
            // columns are 1, cos x, sin x, cos 2x and sin 2x, so cols is 5.
            int cols = 2 * order + 1;
            double[,] design = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                design[i, 0] = 1.0;
                for (int k = 1; k <= order; k++)
                {
                    design[i, 2 * k - 1] = Math.Cos(k * x[i]);
                    design[i, 2 * k] = Math.Sin(k * x[i]);
                }
            }

            double[] coeffs = design.SvdSolve(y.ToArray(), true);
            double[] residuals = new double[rows];
            for (int i = 0; i < rows; i++)
            {
                // Evaluates the series with the same column layout as the design matrix, so
                // coeffs[2k-1] pairs with cos(kx) and coeffs[2k] with sin(kx).
                double fit = coeffs[0];
                for (int k = 1; k <= order; k++)
                    fit += coeffs[2 * k - 1] * Math.Cos(k * x[i]) + coeffs[2 * k] * Math.Sin(k * x[i]);
                residuals[i] = y[i] - fit;
            }

            return residuals;
        }
    }
}
