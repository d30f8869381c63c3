using System;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Extensions for SVD calculation.
    /// </summary>
    internal static class SvdExtensions
    {
        /// <summary>
        /// Extension method that returns an SVD of <paramref name="matrix"/>.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <returns>An SVD of <paramref name="matrix"/>.</returns>
        public static Svd Svd(this double[,] matrix)
        {
            // The SVD is built with its second argument set to true.
            return new Svd(matrix, true);
        }

        /// <summary>
        /// Extension method that computes and returns SVD of <paramref name="A"/> and then uses SVD to compute a solution to the linear 
        /// system of equations, AX = b. See summary of <see cref="AlbeNex.LR.Geom11.Svd.Solve" /> for a detailed description 
        /// of cases. If SVD is used to decompose a non-square matrix, like in method OffsetSphereFinder, then, one has to make sure that 
        /// number of rows in A (and b) is at least 2.
        /// </summary>
        /// <param name="A">Coefficient matrix.</param>
        /// <param name="b">Right-hand side vectors.</param>
        /// <param name="solveEvenIfSingular">If <paramref name="A"/> is singular and parameter <paramref name="solveEvenIfSingular"/> 
        /// is true, this function attempts to solve the overdetermined problem AX = b as best it can with respect to least squares.</param>
        /// <returns>Returns single dimension solution using SVD where B = Wt * Xt (see summary of <see cref="AlbeNex.LR.Geom11.Svd"/>)</returns>
        public static double[] SvdSolve(this double[,] A, double[] b, bool solveEvenIfSingular = true)
        {
            // A new SVD is computed on every call, so a caller that solves several right-hand
            // sides with the same A should call Svd once and reuse it.
            Svd svd = A.Svd();
            var x = new double[A.NumCols()];
            // When Solve reports failure, this method throws; the bool overload returns false
            // instead.
            if (!svd.Solve(b, x, solveEvenIfSingular))
                throw new Exception("Matrix is singular");
            return x;
        }

        /// <summary>
        /// Extension method that computes and SVD of <paramref name="A"/> and then uses SVD to compute a solution to the linear 
        /// system of equations, AX = b. See summary of <see cref="AlbeNex.LR.Geom11.Svd.Solve" /> for a detailed description 
        /// of cases.
        /// </summary>
        /// <param name="A">Coefficient matrix.</param>
        /// <param name="b">Right-hand side vectors.</param>
        /// <param name="x">A solution vector X, a vector of dimension A.NumCols.</param>
        /// <param name="solveEvenIfSingular">If <paramref name="A"/> is singular and parameter <paramref name="solveEvenIfSingular"/> 
        /// is true, this function attempts to solve the overdetermined problem AX = b as best it can with respect to least squares.</param>
        /// <returns>Returns True if success</returns>
        public static bool SvdSolve(this double[,] A, double[] b, double[] x, bool solveEvenIfSingular = true)
        {
            // The caller owns x, and it must have A.NumCols elements.
            return A.Svd().Solve(b, x, solveEvenIfSingular);
        }
    }
}
