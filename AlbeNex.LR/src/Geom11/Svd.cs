using System;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Singular value decomposition A = U·diag(Sigma)·Vᵀ of an m×n matrix (MathNet.Numerics does the
    /// decomposition), with a least-squares solver built on it.
    /// </summary>
    internal class Svd
    {
        private readonly Matrix<double> _u;
        private readonly Matrix<double> _vt;

        public Svd(double[,] matrix, bool computeVectors)
        {
            var a = Matrix<double>.Build.DenseOfArray(matrix);
            var svd = a.Svd(computeVectors);
            Sigma = svd.S.ToArray();
            Rows = a.RowCount;
            Cols = a.ColumnCount;
            if (computeVectors)
            {
                _u = svd.U;
                _vt = svd.VT;
            }
        }

        private int Rows { get; }
        private int Cols { get; }

        /// <summary>
        /// Singular values, largest first.
        /// </summary>
        public double[] Sigma { get; }

        /// <summary>
        /// Left singular vectors, one per column.
        /// </summary>
        public double[,] U => _u.ToArray();

        /// <summary>
        /// Ratio of the largest to the smallest singular value (infinite for a singular matrix).
        /// </summary>
        public double ConditionNumber
        {
            get
            {
                var min = Sigma.Length == 0 ? 0.0 : Sigma.Min();
                return min == 0.0 ? double.PositiveInfinity : Sigma.Max() / min;
            }
        }

        /// <summary>
        /// Singular values at or below this count as zero.
        /// </summary>
        private double Tolerance => Sigma.Length == 0 ? 0.0 : Sigma.Max() * Math.Max(Rows, Cols) * 2.220446049250313e-16;

        private bool IsSingular => Sigma.Length < Math.Min(Rows, Cols) || Sigma.Any(s => s <= Tolerance);

        /// <summary>
        /// Solves A·x = b in the least-squares sense: x = V·diag(1/Sigma)·Uᵀ·b. A singular A gives
        /// false unless solveEvenIfSingular, in which case the zero singular values are left out
        /// (minimum-norm solution). x must have Cols elements.
        /// </summary>
        public bool Solve(double[] b, double[] x, bool solveEvenIfSingular)
        {
            if (_u == null)
                throw new InvalidOperationException("SVD was computed without singular vectors");
            if (IsSingular && !solveEvenIfSingular)
                return false;

            var bv = Vector<double>.Build.DenseOfArray(b);
            var tol = Tolerance;
            var result = new double[Cols];
            for (int k = 0; k < Sigma.Length; k++)
            {
                if (Sigma[k] <= tol)
                    continue;
                var coef = _u.Column(k).DotProduct(bv) / Sigma[k];
                for (int j = 0; j < Cols; j++)
                    result[j] += coef * _vt[k, j];
            }

            Array.Copy(result, x, Cols);
            return true;
        }
    }
}
