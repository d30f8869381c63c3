using System;
using System.Text;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// A vector of N doubles, used for solver unknowns, residuals and per-point fit errors.
	/// </summary>
	/// <remarks>
	/// A vector made with the default constructor has dimension 0; methods that fill a vector
	/// (Svd, FillLeastSquaresStats) size it themselves.
	/// </remarks>
	[Serializable]
	internal class AsiVectorN : ICloneable
	{
		internal double[] _dubs;

		#region Constructors

		public AsiVectorN()
		{
			_dubs = new double[0];
		}

		public AsiVectorN(int dimension)
		{
			_dubs = new double[dimension];
		}

		public AsiVectorN(AsiVectorN v)
		{
			_dubs = (double[])v._dubs.Clone();
		}

		public AsiVectorN(double[] values)
		{
			_dubs = (double[])values.Clone();
		}

		#endregion

		#region Properties

		public int Dimension
		{
			get { return _dubs.Length; }
		}

		public double this[int index]
		{
			get { return _dubs[index]; }
			set { _dubs[index] = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Resizes the vector to the given dimension; all elements become zero.
		/// </summary>
		public void SetDimension(int dimension)
		{
			_dubs = new double[dimension];
		}

		/// <summary>
		/// Changes the dimension. Elements that fit are kept (new ones are zero) unless
		/// <paramref name="clear"/> is true, which zeroes every element.
		/// </summary>
		public void ReDimension(int dimension, bool clear = false)
		{
			double[] d = new double[dimension];
			if (!clear)
			{
				Array.Copy(_dubs, d, Math.Min(dimension, _dubs.Length));
			}
			_dubs = d;
		}

		/// <summary>
		/// Sum of the squares of the elements.
		/// </summary>
		public double LengthSquared()
		{
			return Dot(this);
		}

		/// <summary>
		/// A copy scaled to unit length; a zero vector is returned unchanged.
		/// </summary>
		public AsiVectorN Unitize()
		{
			double len = Length();
			return (len == 0.0) ? new AsiVectorN(this) : this / len;
		}

		public static AsiVectorN Negate(AsiVectorN v)
		{
			return -v;
		}

		/// <summary>
		/// Least-squares polynomial fit y = c0 + c1*x + ... + cn*x^n; the coefficients, lowest
		/// power first, replace the contents of this vector.
		/// </summary>
		/// <returns>False if the points are too few or the fit is singular (this vector is then unchanged).</returns>
		public bool Polyfit(AsiVectorN x, AsiVectorN y, int degree)
		{
			AsiMatrix a = new AsiMatrix(x.Dimension, degree + 1);
			for (int i = 0; i < x.Dimension; i++)
			{
				double p = 1.0;
				for (int k = 0; k <= degree; k++)
				{
					a[i, k] = p;
					p *= x[i];
				}
			}
			AsiVectorN c = a.SolveQrDecomposition(y);
			if (c == null)
				return false;
			_dubs = c._dubs;
			return true;
		}

		/// <summary>
		/// Evaluates the polynomial whose coefficients (lowest power first) this vector holds,
		/// at every element of x.
		/// </summary>
		public AsiVectorN Polyval(AsiVectorN x)
		{
			AsiVectorN ret = new AsiVectorN(x.Dimension);
			for (int i = 0; i < x.Dimension; i++)
			{
				double sum = 0.0;
				for (int k = _dubs.Length - 1; k >= 0; k--)
					sum = sum * x[i] + _dubs[k];
				ret[i] = sum;
			}
			return ret;
		}

		/// <summary>
		/// Euclidean norm.
		/// </summary>
		public double Length()
		{
			return Math.Sqrt(Dot(this));
		}

		public double Dot(AsiVectorN v)
		{
			double sum = 0.0;
			for (int i = 0; i < _dubs.Length; i++)
			{
				sum += _dubs[i] * v._dubs[i];
			}
			return sum;
		}

		public double[] ToArray()
		{
			return (double[])_dubs.Clone();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < _dubs.Length; i++)
			{
				if (i > 0)
					sb.Append(',');
				sb.Append(_dubs[i]);
			}
			return sb.ToString();
		}

		#endregion

		#region Operators

		public static AsiVectorN operator +(AsiVectorN x, AsiVectorN y)
		{
			AsiVectorN ret = new AsiVectorN(x.Dimension);
			for (int i = 0; i < x.Dimension; i++)
				ret._dubs[i] = x._dubs[i] + y._dubs[i];
			return ret;
		}

		public static AsiVectorN operator -(AsiVectorN x, AsiVectorN y)
		{
			AsiVectorN ret = new AsiVectorN(x.Dimension);
			for (int i = 0; i < x.Dimension; i++)
				ret._dubs[i] = x._dubs[i] - y._dubs[i];
			return ret;
		}

		public static AsiVectorN operator -(AsiVectorN x)
		{
			AsiVectorN ret = new AsiVectorN(x.Dimension);
			for (int i = 0; i < x.Dimension; i++)
				ret._dubs[i] = -x._dubs[i];
			return ret;
		}

		public static AsiVectorN operator *(AsiVectorN x, double s)
		{
			AsiVectorN ret = new AsiVectorN(x.Dimension);
			for (int i = 0; i < x.Dimension; i++)
				ret._dubs[i] = x._dubs[i] * s;
			return ret;
		}

		public static AsiVectorN operator /(AsiVectorN x, double s)
		{
			AsiVectorN ret = new AsiVectorN(x.Dimension);
			for (int i = 0; i < x.Dimension; i++)
				ret._dubs[i] = x._dubs[i] / s;
			return ret;
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			return new AsiVectorN(this);
		}

		#endregion
	}
}
