using System;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Represents a 3-D direction vector with components I, J and K.
	/// </summary>
	/// <remarks>
	/// Arithmetic operators return new vectors; IJK, UnitizeThis and the component setters
	/// change this vector in place.
	/// </remarks>
	[Serializable]
	internal class AsiVector3D : ICloneable
	{
		internal double _i;
		internal double _j;
		internal double _k;

		#region Constructors

		/// <summary>
		/// Creates the zero vector.
		/// </summary>
		public AsiVector3D()
		{
		}

		/// <summary>
		/// Creates a vector from its components.
		/// </summary>
		public AsiVector3D(double i, double j, double k)
		{
			_i = i;
			_j = j;
			_k = k;
		}

		/// <summary>
		/// Creates the vector running from pt1 to pt2.
		/// </summary>
		public AsiVector3D(AsiPoint3D pt1, AsiPoint3D pt2)
		{
			_i = pt2.X - pt1.X;
			_j = pt2.Y - pt1.Y;
			_k = pt2.Z - pt1.Z;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public AsiVector3D(AsiVector3D v)
		{
			_i = v.I;
			_j = v.J;
			_k = v.K;
		}

		/// <summary>
		/// Creates the vector running from the origin to pt.
		/// </summary>
		public AsiVector3D(AsiPoint3D pt)
		{
			_i = pt.X;
			_j = pt.Y;
			_k = pt.Z;
		}

		#endregion

		#region Properties

		/// <summary>I component.</summary>
		public double I
		{
			get { return _i; }
			set { _i = value; }
		}

		/// <summary>J component.</summary>
		public double J
		{
			get { return _j; }
			set { _j = value; }
		}

		/// <summary>K component.</summary>
		public double K
		{
			get { return _k; }
			set { _k = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets the three components.
		/// </summary>
		public void IJK(double i, double j, double k)
		{
			_i = i;
			_j = j;
			_k = k;
		}

		/// <summary>
		/// Copies the components of another vector.
		/// </summary>
		public void IJK(AsiVector3D vec)
		{
			IJK(vec.I, vec.J, vec.K);
		}

		/// <summary>
		/// Euclidean length.
		/// </summary>
		public double Length()
		{
			return Math.Sqrt(LengthSquared());
		}

		/// <summary>
		/// Sum of the squares of the components.
		/// </summary>
		public double LengthSquared()
		{
			return _i * _i + _j * _j + _k * _k;
		}

		/// <summary>
		/// Scales this vector to unit length. A zero vector is left unchanged and false returned.
		/// </summary>
		public bool UnitizeThis()
		{
			double len = Length();
			if (len == 0.0 || double.IsNaN(len))
			{
				return false;
			}
			_i /= len;
			_j /= len;
			_k /= len;
			return true;
		}

		/// <summary>
		/// Returns a unit-length copy of this vector (zero stays zero); this vector is unchanged.
		/// </summary>
		public AsiVector3D Unitize()
		{
			AsiVector3D v = new AsiVector3D(_i, _j, _k);
			v.UnitizeThis();
			return v;
		}

		/// <summary>
		/// Returns this direction as a unit vector.
		/// </summary>
		public AsiUnitVector3D ToUnitVector()
		{
			return new AsiUnitVector3D(_i, _j, _k);
		}

		/// <summary>
		/// Dot product.
		/// </summary>
		public double Dot(AsiVector3D v)
		{
			return _i * v.I + _j * v.J + _k * v.K;
		}

		/// <summary>
		/// Cross product this x v.
		/// </summary>
		public AsiVector3D Cross(AsiVector3D v)
		{
			return new AsiVector3D(
				_j * v.K - _k * v.J,
				_k * v.I - _i * v.K,
				_i * v.J - _j * v.I);
		}

		/// <summary>
		/// Angle in radians between this vector and v, 0..pi.
		/// </summary>
		public double AngleTo(AsiVector3D v)
		{
			// atan2 of |a x b| and a.b stays accurate near 0 and pi, where acos loses digits.
			return Math.Atan2(Cross(v).Length(), Dot(v));
		}

		/// <summary>
		/// Angle in radians between this vector and v, 0..pi (same as AngleTo).
		/// </summary>
		public double AngleBetween(AsiVector3D v)
		{
			return AngleTo(v);
		}

		/// <summary>
		/// The point reached from the origin along this vector.
		/// </summary>
		public AsiPoint3D ToAsiPoint3D()
		{
			return new AsiPoint3D(_i, _j, _k);
		}

		/// <summary>
		/// Returns a unit vector perpendicular to this one. The axis least aligned with this
		/// vector is crossed with it, so the result is well conditioned.
		/// </summary>
		public AsiVector3D PerpendicularVector()
		{
			double ai = Math.Abs(_i), aj = Math.Abs(_j), ak = Math.Abs(_k);
			AsiVector3D axis;
			if (ai <= aj && ai <= ak)
				axis = new AsiVector3D(1, 0, 0);
			else if (aj <= ak)
				axis = new AsiVector3D(0, 1, 0);
			else
				axis = new AsiVector3D(0, 0, 1);
			return Cross(axis).Unitize();
		}

		/// <summary>
		/// Returns "I,J,K".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0},{1},{2}", _i, _j, _k);
		}

		#endregion

		#region Operators

		public static AsiVector3D operator +(AsiVector3D x, AsiVector3D y)
		{
			return new AsiVector3D(x.I + y.I, x.J + y.J, x.K + y.K);
		}

		public static AsiVector3D operator -(AsiVector3D x, AsiVector3D y)
		{
			return new AsiVector3D(x.I - y.I, x.J - y.J, x.K - y.K);
		}

		public static AsiVector3D operator -(AsiVector3D x)
		{
			return new AsiVector3D(-x.I, -x.J, -x.K);
		}

		public static AsiVector3D operator *(AsiVector3D x, double s)
		{
			return new AsiVector3D(x.I * s, x.J * s, x.K * s);
		}

		/// <summary>
		/// Division by zero gives the zero vector, as point division does.
		/// </summary>
		public static AsiVector3D operator /(AsiVector3D x, double s)
		{
			if (s == 0)
				return new AsiVector3D();
			return new AsiVector3D(x.I / s, x.J / s, x.K / s);
		}

		/// <summary>
		/// The three components as a vector of dimension 3.
		/// </summary>
		public static implicit operator AsiVectorN(AsiVector3D v)
		{
			AsiVectorN ret = new AsiVectorN(3);
			ret[0] = v.I;
			ret[1] = v.J;
			ret[2] = v.K;
			return ret;
		}

		#endregion

		#region ICloneable Members

		public virtual object Clone()
		{
			return new AsiVector3D(_i, _j, _k);
		}

		#endregion
	}
}
