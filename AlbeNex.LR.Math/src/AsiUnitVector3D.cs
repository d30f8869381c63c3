using System;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Represents a 3-D unit vector.
	/// </summary>
	/// <remarks>
	/// In a Unit vector the sum of the squares of components is
	/// always exactly 1.0, in this regard, this is the speed implementation
	/// of what is done in the AsiVector3D 'new from Unitization feature' with
	/// a small switch or two in behaviors and members.
	/// </remarks>
	[Serializable]
    internal class AsiUnitVector3D: AsiVector3D
	{
		#region Constructor

		/// <summary>
		/// Constructor accepting Unit specified vector components.
		/// </summary>
		/// <param name="i">I coordinate</param>
		/// <param name="j">J coordinate</param>
		/// <param name="k">K coordinate</param>
		/// <remarks>
		/// <para>In copies or usages of this constructor, IJK are immediately
		/// unitized, that is, to ensure the sum of squares remains one. </para>
		/// </remarks>
		public AsiUnitVector3D(double i, double j, double k) : base(i,j,k)
		{
			// Unitizing in each constructor and setter keeps the unit-length rule.
			this.MakeUnit();
		}

		/// <summary>
		/// Constructor accepting two points that will make up a Unit Vector.
		/// </summary>
		/// <param name="pt1">Starting point.</param>
		/// <param name="pt2">Ending point.</param>
		/// <remarks>
		/// <para>In copies or usages of this constructor, IJK are immediately
		/// unitized, that is, to ensure the sum of squares remains one. </para>
		/// </remarks>
		public AsiUnitVector3D(AsiPoint3D pt1, AsiPoint3D pt2): base(pt1,pt2)
		{
			MakeUnit();
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="v">Original vector to copy from.</param>
		/// <remarks>
		/// <para>In copies or usages of this constructor, IJK are immediately
		/// unitized, that is, to ensure the sum of squares remains one. </para>
		/// </remarks>
		public AsiUnitVector3D(AsiVector3D v)
		{
			// This constructor takes no base call with arguments, so the components are set and
			// then unitized here.
			base.IJK(v.I, v.J, v.K);
			MakeUnit();
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public AsiUnitVector3D()
		{
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Sets the components of the vector.
		/// </summary>
		/// <param name="i">I coordinate</param>
		/// <param name="j">J coordinate</param>
		/// <param name="k">K coordinate</param>
		/// <remarks>
		/// <para>In copies or usages of this constructor, IJK are immediately
		/// unitized, that is, to ensure the sum of squares remains one. </para>
		/// </remarks>
		public new void IJK(double i, double j, double k)
		{
			base.IJK(i,j,k);
			this.MakeUnit();
		}

		/// <summary>
		/// Copys the contents of a base vector to this object.
		/// </summary>
		/// <param name="vec">Vector to copy from.</param>
		public new void IJK(AsiVector3D vec)
		{
			base.IJK(vec.I, vec.J, vec.K);
			this.MakeUnit();
		}

		/// <summary>
		/// Returns the string representation of the I, J, K convention
		/// of defining a vector.
		/// </summary>
		/// <returns>I, J, K vector string.</returns>
		public override string ToString()
		{
			return base.ToString();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the I component of this unit vector.
		/// </summary>
		public new double I { get { return base.I; } }

		/// <summary>
		/// Gets the J component of this unit vector.
		/// </summary>
		public new double J { get { return base.J; } }

		/// <summary>
		/// Gets the K component of this unit vector.
		/// </summary>
		public new double K { get { return base.K; } }

		#endregion

		#region Utility Methods

		/// <summary>
		/// Determines if the unit vector makes sense, based on whether its
		/// length is not exactly zero. This method is generally used as 
		/// a form of idiot check.
		/// </summary>
		/// <returns>True if the length is greater than exactly zero.</returns>
		public bool IsValid()
		{
			bool bRet = false;

			// This only checks for an exact zero, which happens when the source vector had zero
			// length.
			if (this.Length() != 0.0)
			{
				bRet = true;
			}
			return bRet;
		}

		/// <summary>
		/// Computes the cross product of this unit vector and another one
		/// returning the result as a normalized unit vector. This method
		/// forms a vector perpendicular to both.
		/// </summary>
		/// <param name="v">Vector to cross with this vector.</param>
		/// <returns>
		/// Normalized Unit vector with the cross product of 'this' and the
		/// vector passed in.
		/// </returns>
		public AsiUnitVector3D Cross(AsiVector3D v)
		{
			// A null argument gives the default vector, not an exception.
			AsiUnitVector3D vecRet = new AsiUnitVector3D();
			// bail if idiot
			if (v != null)
			{
				// The base cross product is unitized through IJK; parallel inputs give a
				// zero-length result.
				AsiVector3D tmp = base.Cross(v);
				vecRet.IJK(tmp.I, tmp.J, tmp.K);
			}
			return vecRet;
		}

		#endregion

		#region Multiplication Methods

		/// <summary>
		/// Multiplies a unit vector by a scalar value.
		/// </summary>
		/// <param name="x">Unit vector to scale.</param>
		/// <param name="s">Scale to multiply the vector by.</param>
		/// <returns>A scaled Vector3D.</returns>
		public static AsiVector3D Multiply(AsiUnitVector3D x, double s)
		{
			// The result is typed as AsiVector3D, because scaling no longer keeps unit length.
			return ((AsiVector3D) x) * s;
		}

		/// <summary>
		/// Multiply accessor used to multiply in scalar values.
		/// </summary>
		/// <param name="x">Unit vector to scale.</param>
		/// <param name="s">Scale to multiply the vector by.</param>
		/// <returns>A scaled Vector3D.</returns>
		public static AsiVector3D operator *(AsiUnitVector3D x, double s)
		{
			return ((AsiVector3D) x) * s;
		}

		/// <summary>
		/// Divides a unit vector by a scalar value.
		/// </summary>
		/// <param name="x">Vector to divide.</param>
		/// <param name="y">Scalar value to divide vector by.</param>
		/// <returns>A scaled vector.</returns>
		public static AsiVector3D Divide(AsiUnitVector3D x, double y)
		{
			return ((AsiVector3D) x) / y;
		}

		/// <summary>
		/// Divide accessor used to divide in scalar values.
		/// </summary>
		/// <param name="x">Vector to divide.</param>
		/// <param name="y">Scalar value to divide vector by.</param>
		/// <returns>A scaled vector.</returns>
		public static AsiVector3D operator /(AsiUnitVector3D x, double y)
		{
			return ((AsiVector3D) x) / y;
		}
		#endregion

		#region Private Methods

		private void MakeUnit()
		{
			this.UnitizeThis();
		}
		#endregion

		#region Overrides for '-' Operator

		/// <summary>
		/// Negates the direction of this vector.
		/// 
		/// Note:  This is an unary operator.
		/// </summary>
		/// <param name="x">Negated vector.</param>
		/// <returns>A vector with direction opposite prior.</returns>
		public static AsiUnitVector3D operator-(AsiUnitVector3D x)
		{
			AsiUnitVector3D vecRet = new AsiUnitVector3D();

			if (x != null)
			{
				vecRet.IJK(-x.I, - x.J, - x.K);
			}
			return vecRet;
		}

		#endregion

		#region Static Unit Vector Properties

		/// <summary>
		/// Gets the i unit vector
		/// </summary>
		public static AsiUnitVector3D UnitI
		{
			get
			{
				return new AsiUnitVector3D(1, 0, 0);
			}
		}

		/// <summary>
		/// Gets the j unit vector
		/// </summary>
		public static AsiUnitVector3D UnitJ
		{
			get
			{
				return new AsiUnitVector3D(0, 1, 0);
			}
		}

		/// <summary>
		/// Gets the k unit vector.
		/// </summary>
		public static AsiUnitVector3D UnitK
		{
			get
			{
				return new AsiUnitVector3D(0, 0, 1);
			}
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Clones this vector.
		/// </summary>
		/// <returns>A complete copy of this vector.</returns>
		public override object Clone()
		{
			AsiUnitVector3D vecRet = new AsiUnitVector3D();
			// Components are reset through IJK, so the clone is unitized again.
			vecRet.IJK(this.I, this.J, this.K);
			return vecRet;
		}
		#endregion
	}
}
