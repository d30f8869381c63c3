using System;
using System.Text;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// A dense rows x columns matrix of doubles with the decompositions the fits and solvers use:
	/// singular value decomposition, QR least squares and Gaussian elimination.
	/// </summary>
	[Serializable]
	internal class AsiMatrix : ICloneable
	{
		/// <summary>
		/// Elements, [row, column].
		/// </summary>
		internal double[,] _dubs;

		/// <summary>
		/// Pivots and singular values at or below this fraction of the largest are taken as zero.
		/// </summary>
		private const double SINGULAR_TOLERANCE = 1.0e-12;

		#region Constructors

		public AsiMatrix(int rows, int cols)
		{
			_dubs = new double[rows, cols];
		}

		public AsiMatrix(AsiMatrix m)
		{
			_dubs = (double[,])m._dubs.Clone();
		}

		#endregion

		#region Properties

		public int NbRows
		{
			get { return _dubs.GetLength(0); }
		}

		public int NbCols
		{
			get { return _dubs.GetLength(1); }
		}

		public double this[int row, int col]
		{
			get { return _dubs[row, col]; }
			set { _dubs[row, col] = value; }
		}

		#endregion

		#region Element Access

		/// <summary>
		/// Sets the matrix to the identity (ones on the diagonal, zeros elsewhere).
		/// </summary>
		public void SetIdentity()
		{
			for (int r = 0; r < NbRows; r++)
				for (int c = 0; c < NbCols; c++)
					_dubs[r, c] = (r == c) ? 1.0 : 0.0;
		}

		/// <summary>
		/// Copies the vector into row <paramref name="row"/>, starting at column 0.
		/// </summary>
		public void SetRow(int row, AsiVectorN vec)
		{
			int col = 0;
			AssignPartOfRow(row, ref col, vec);
		}

		/// <summary>
		/// Copies the vector into column <paramref name="col"/>, starting at row 0.
		/// </summary>
		public void SetColumn(int col, AsiVectorN vec)
		{
			int row = 0;
			AssignPartOfCol(ref row, col, vec);
		}

		/// <summary>
		/// Copies the vector into column <paramref name="col"/>, starting at row 0.
		/// </summary>
		public void AssignCol(int col, AsiVectorN vec)
		{
			SetColumn(col, vec);
		}

		public AsiVectorN ExtractCol(int col)
		{
			return GetColumn(col);
		}

		public AsiVectorN GetColumn(int col)
		{
			AsiVectorN v = new AsiVectorN(NbRows);
			for (int r = 0; r < NbRows; r++)
				v[r] = _dubs[r, col];
			return v;
		}

		/// <summary>
		/// Writes the vector along row <paramref name="row"/> starting at column
		/// <paramref name="colIdx"/>, which is advanced past the written elements.
		/// </summary>
		public void AssignPartOfRow(int row, ref int colIdx, AsiVectorN vec)
		{
			for (int i = 0; i < vec.Dimension; i++)
			{
				_dubs[row, colIdx++] = vec[i];
			}
		}

		/// <summary>
		/// Writes the vector down column <paramref name="col"/> starting at row
		/// <paramref name="rowIdx"/>, which is advanced past the written elements.
		/// </summary>
		public void AssignPartOfCol(ref int rowIdx, int col, AsiVectorN vec)
		{
			for (int i = 0; i < vec.Dimension; i++)
			{
				_dubs[rowIdx++, col] = vec[i];
			}
		}

		#endregion

		#region Arithmetic

		public AsiMatrix Transpose()
		{
			AsiMatrix t = new AsiMatrix(NbCols, NbRows);
			for (int r = 0; r < NbRows; r++)
				for (int c = 0; c < NbCols; c++)
					t._dubs[c, r] = _dubs[r, c];
			return t;
		}

		public AsiMatrix Multiply(AsiMatrix m)
		{
			AsiMatrix ret = new AsiMatrix(NbRows, m.NbCols);
			for (int r = 0; r < NbRows; r++)
				for (int c = 0; c < m.NbCols; c++)
				{
					double sum = 0.0;
					for (int k = 0; k < NbCols; k++)
						sum += _dubs[r, k] * m._dubs[k, c];
					ret._dubs[r, c] = sum;
				}
			return ret;
		}

		public AsiVectorN Multiply(AsiVectorN v)
		{
			AsiVectorN ret = new AsiVectorN(NbRows);
			for (int r = 0; r < NbRows; r++)
			{
				double sum = 0.0;
				for (int k = 0; k < NbCols; k++)
					sum += _dubs[r, k] * v[k];
				ret[r] = sum;
			}
			return ret;
		}

		/// <summary>
		/// A copy with every element multiplied by s.
		/// </summary>
		public AsiMatrix ScalarMultiply(double s)
		{
			AsiMatrix ret = new AsiMatrix(NbRows, NbCols);
			for (int r = 0; r < NbRows; r++)
				for (int c = 0; c < NbCols; c++)
					ret._dubs[r, c] = _dubs[r, c] * s;
			return ret;
		}

		#endregion

		#region Solvers

		/// <summary>
		/// Solves the square system this * x = b by Gaussian elimination with partial pivoting.
		/// The solution replaces the contents of <paramref name="b"/>; this matrix is unchanged.
		/// </summary>
		/// <returns>False when the matrix is not square, the sizes differ, or it is singular.</returns>
		public bool Solve(AsiVectorN b)
		{
			int n = NbRows;
			if (NbCols != n || b.Dimension != n)
				return false;

			double[,] a = (double[,])_dubs.Clone();
			double[] x = b.ToArray();
			double scale = MaxAbs(a);
			if (scale == 0.0)
				return false;

			for (int col = 0; col < n; col++)
			{
				int piv = col;
				for (int r = col + 1; r < n; r++)
					if (Math.Abs(a[r, col]) > Math.Abs(a[piv, col]))
						piv = r;
				if (Math.Abs(a[piv, col]) <= SINGULAR_TOLERANCE * scale)
					return false;
				if (piv != col)
				{
					for (int c = 0; c < n; c++)
					{
						double t = a[col, c]; a[col, c] = a[piv, c]; a[piv, c] = t;
					}
					double tb = x[col]; x[col] = x[piv]; x[piv] = tb;
				}
				for (int r = col + 1; r < n; r++)
				{
					double f = a[r, col] / a[col, col];
					if (f == 0.0)
						continue;
					for (int c = col; c < n; c++)
						a[r, c] -= f * a[col, c];
					x[r] -= f * x[col];
				}
			}
			for (int r = n - 1; r >= 0; r--)
			{
				double sum = x[r];
				for (int c = r + 1; c < n; c++)
					sum -= a[r, c] * x[c];
				x[r] = sum / a[r, r];
			}
			for (int i = 0; i < n; i++)
				b[i] = x[i];
			return true;
		}

		/// <summary>
		/// Inverse of a square matrix by Gauss-Jordan elimination.
		/// </summary>
		/// <returns>The inverse, or null when the matrix is not square or is singular.</returns>
		public AsiMatrix Inverse()
		{
			int n = NbRows;
			if (NbCols != n)
				return null;
			AsiMatrix inv = new AsiMatrix(n, n);
			inv.SetIdentity();
			for (int c = 0; c < n; c++)
			{
				AsiVectorN col = inv.GetColumn(c);
				if (!Solve(col))
					return null;
				inv.SetColumn(c, col);
			}
			return inv;
		}

		/// <summary>
		/// Least-squares solution of this * x = b (rows >= columns) by Householder QR.
		/// </summary>
		/// <returns>x, or null when the matrix is rank deficient or the sizes do not fit.</returns>
		public AsiVectorN SolveQrDecomposition(AsiVectorN b)
		{
			int m = NbRows, n = NbCols;
			if (m < n || b.Dimension != m)
				return null;

			double[,] a = (double[,])_dubs.Clone();
			double[] y = b.ToArray();
			double scale = MaxAbs(a);
			if (scale == 0.0 || double.IsNaN(scale) || double.IsInfinity(scale))
				return null;

			for (int k = 0; k < n; k++)
			{
				double norm = 0.0;
				for (int i = k; i < m; i++)
					norm = Hypot(norm, a[i, k]);
				if (norm <= SINGULAR_TOLERANCE * scale)
					return null;
				if (a[k, k] > 0)
					norm = -norm;
				// Householder vector v = a[k.., k] - norm * e_k, stored in place.
				for (int i = k; i < m; i++)
					a[i, k] /= -norm;
				a[k, k] += 1.0;
				for (int j = k + 1; j < n; j++)
				{
					double s = 0.0;
					for (int i = k; i < m; i++)
						s += a[i, k] * a[i, j];
					s = -s / a[k, k];
					for (int i = k; i < m; i++)
						a[i, j] += s * a[i, k];
				}
				double sy = 0.0;
				for (int i = k; i < m; i++)
					sy += a[i, k] * y[i];
				sy = -sy / a[k, k];
				for (int i = k; i < m; i++)
					y[i] += sy * a[i, k];
				// The diagonal of R is norm.
				a[k, k] = norm;
			}

			AsiVectorN x = new AsiVectorN(n);
			for (int k = n - 1; k >= 0; k--)
			{
				double sum = y[k];
				for (int j = k + 1; j < n; j++)
					sum -= a[k, j] * x[j];
				x[k] = sum / a[k, k];
			}
			return x;
		}

		/// <summary>
		/// Singular value decomposition a = U * diag(w) * V^T by one-sided Jacobi rotations.
		/// On return <paramref name="a"/> holds U (same size as a), <paramref name="w"/> the
		/// column count's singular values and <paramref name="v"/> the square matrix V.
		/// </summary>
		/// <returns>False if the rotations did not converge or the input is not finite.</returns>
		public bool Svd(AsiMatrix a, AsiVectorN w, AsiMatrix v)
		{
			int m = a.NbRows, n = a.NbCols;
			double[,] u = (double[,])a._dubs.Clone();
			double[,] vv = new double[n, n];
			for (int i = 0; i < n; i++)
				vv[i, i] = 1.0;

			double scale = MaxAbs(u);
			if (double.IsNaN(scale) || double.IsInfinity(scale))
				return false;

			bool converged = false;
			for (int sweep = 0; sweep < 60 && !converged; sweep++)
			{
				converged = true;
				for (int p = 0; p < n - 1; p++)
				{
					for (int q = p + 1; q < n; q++)
					{
						double alpha = 0.0, beta = 0.0, gamma = 0.0;
						for (int i = 0; i < m; i++)
						{
							alpha += u[i, p] * u[i, p];
							beta += u[i, q] * u[i, q];
							gamma += u[i, p] * u[i, q];
						}
						if (gamma == 0.0 || Math.Abs(gamma) <= 1.0e-15 * Math.Sqrt(alpha * beta))
							continue;
						converged = false;
						double zeta = (beta - alpha) / (2.0 * gamma);
						double t = Math.Sign(zeta) / (Math.Abs(zeta) + Math.Sqrt(1.0 + zeta * zeta));
						if (zeta == 0.0)
							t = 1.0;
						double c = 1.0 / Math.Sqrt(1.0 + t * t);
						double s = c * t;
						for (int i = 0; i < m; i++)
						{
							double up = u[i, p];
							u[i, p] = c * up - s * u[i, q];
							u[i, q] = s * up + c * u[i, q];
						}
						for (int i = 0; i < n; i++)
						{
							double vp = vv[i, p];
							vv[i, p] = c * vp - s * vv[i, q];
							vv[i, q] = s * vp + c * vv[i, q];
						}
					}
				}
			}

			w.SetDimension(n);
			for (int j = 0; j < n; j++)
			{
				double norm = 0.0;
				for (int i = 0; i < m; i++)
					norm = Hypot(norm, u[i, j]);
				w[j] = norm;
				if (norm != 0.0)
					for (int i = 0; i < m; i++)
						u[i, j] /= norm;
			}
			a._dubs = u;
			v._dubs = vv;
			return converged;
		}

		/// <summary>
		/// Least-squares solution of this * x = b through the singular value decomposition;
		/// singular values below 1e-12 of the largest are dropped.
		/// </summary>
		/// <param name="b">Right-hand side, one element per row.</param>
		/// <param name="x">Receives the solution, one element per column.</param>
		/// <param name="conditionNumber">Largest over smallest singular value.</param>
		/// <returns>False if the sizes do not fit, the decomposition fails or the matrix is zero.</returns>
		public bool SvdSolve(AsiVectorN b, AsiVectorN x, ref double conditionNumber)
		{
			int m = NbRows, n = NbCols;
			if (b.Dimension != m)
				return false;
			AsiMatrix u = new AsiMatrix(this);
			AsiVectorN w = new AsiVectorN();
			AsiMatrix v = new AsiMatrix(n, n);
			if (!Svd(u, w, v))
				return false;

			double wMax = 0.0, wMin = double.MaxValue;
			for (int j = 0; j < n; j++)
			{
				wMax = Math.Max(wMax, w[j]);
				wMin = Math.Min(wMin, w[j]);
			}
			if (wMax == 0.0)
				return false;
			conditionNumber = (wMin == 0.0) ? double.PositiveInfinity : wMax / wMin;

			double[] tmp = new double[n];
			for (int j = 0; j < n; j++)
			{
				if (w[j] <= SINGULAR_TOLERANCE * wMax)
					continue;
				double s = 0.0;
				for (int i = 0; i < m; i++)
					s += u._dubs[i, j] * b[i];
				tmp[j] = s / w[j];
			}
			if (x.Dimension != n)
				x.SetDimension(n);
			for (int i = 0; i < n; i++)
			{
				double s = 0.0;
				for (int j = 0; j < n; j++)
					s += v._dubs[i, j] * tmp[j];
				x[i] = s;
			}
			return true;
		}

		#endregion

		#region Helpers

		private static double MaxAbs(double[,] a)
		{
			double max = 0.0;
			foreach (double d in a)
			{
				if (double.IsNaN(d))
					return double.NaN;
				max = Math.Max(max, Math.Abs(d));
			}
			return max;
		}

		private static double Hypot(double a, double b)
		{
			a = Math.Abs(a);
			b = Math.Abs(b);
			if (a < b)
			{
				double t = a; a = b; b = t;
			}
			if (a == 0.0)
				return 0.0;
			double r = b / a;
			return a * Math.Sqrt(1.0 + r * r);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for (int r = 0; r < NbRows; r++)
			{
				sb.Append('[');
				for (int c = 0; c < NbCols; c++)
				{
					if (c > 0)
						sb.Append(',');
					sb.Append(_dubs[r, c]);
				}
				sb.Append(']');
			}
			return sb.ToString();
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			return new AsiMatrix(this);
		}

		#endregion
	}
}
