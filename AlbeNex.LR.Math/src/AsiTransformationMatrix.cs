using System;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Holds a rotation matrix in a form that is useful to robot programming.
	/// </summary>
	[Serializable]
	[Guid("90D140C5-45E4-44c0-BC43-9D01710A4E1C")]
    internal class AsiTransformationMatrix
	{
		#region Private Members

		private AsiPoint3D		    _origin;
		private AsiRotationMatrix	  _matrix;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a transformation matrix with zero origin and zero angles.
		/// </summary>
		public AsiTransformationMatrix()
		{
			_origin = new AsiPoint3D();
			_matrix = new AsiRotationMatrix();
		}

		/// <summary>
		/// Creates a transformation matrix with the given origin and three angles defining
		/// a rotation matrix.
		/// </summary>
		/// <param name="x">X origin.</param>
		/// <param name="y">Y origin.</param>
		/// <param name="z">Z origin.</param>
		/// <param name="rx">Rotation about X.</param>
		/// <param name="ry">Rotation about Y.</param>
		/// <param name="rz">Rotation about Z.</param>
		public AsiTransformationMatrix(double x, double y, double z, double rx, double ry, double rz)
		{
			_origin = new AsiPoint3D(x, y, z);
			_matrix = new AsiRotationMatrix(rx, ry, rz);
		}

		/// <summary>
		/// Copy constructor for transformation matrix.
		/// </summary>
		/// <param name="tfmIn">Transformation matrix to copy from.</param>
		public AsiTransformationMatrix(AsiTransformationMatrix tfmIn)
		{
			// Only the angles are copied, so the copy's matrix has a scale of 1 whatever the
			// source's scale was.
			_origin = new AsiPoint3D(tfmIn.Origin);
			_matrix = new AsiRotationMatrix(tfmIn.Matrix.Rx, tfmIn.Matrix.Ry, tfmIn.Matrix.Rz);
		}

		/// <summary>
		/// Constructor for building a transformation matrix from
		/// scratch, works with AtlPoint3D and AtlVector3D objects.
		/// </summary>
		/// <param name="ptOrigin">New origin, specified in the old coordinate system.</param>
		/// <param name="vecXAxis">X axis.</param>
		/// <param name="vecYAxis">Y axis.</param>
		public AsiTransformationMatrix(AsiPoint3D ptOrigin, AsiVector3D vecXAxis, AsiVector3D vecYAxis):this()
		{
			SetTransform(ptOrigin, vecXAxis, vecYAxis);
		}
		#endregion

		#region Static Properties

		/// <summary>
		/// Gets the coordinate transformation from polyworks to lr world.
		/// </summary>
		internal static AsiTransformationMatrix PolyWorksToLR
		{
			get
			{
				if (_transformPolyWorksToLR == null)
				{
					// Built on first use and shared. Callers get the same instance, so any change
					// to it is seen everywhere.
					_transformPolyWorksToLR = new AsiTransformationMatrix(0, 0, 0, -Math.PI / 2, 0, -Math.PI / 2);
				}
				return _transformPolyWorksToLR;
			}
		}

		/// <summary>
		/// Gets the coordinate transformation from lr to polyworks.
		/// </summary>
		internal static AsiTransformationMatrix LRToPolyWorks
		{
			get
			{
				if (_transformLRToPolyWorks == null)
				{
					_transformLRToPolyWorks = new AsiTransformationMatrix(0, 0, 0, 0, Math.PI / 2, Math.PI / 2);
				}
				return _transformLRToPolyWorks;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Method for building a transformation matrix from
		/// scratch, works with AtlPoint3D and AtlVector3D objects.
		/// </summary>
		/// <param name="ptOrigin">New origin, specified in the old coordinate
		/// system.</param>
		/// <param name="vecXAxis">X axis.</param>
		/// <param name="vecYAxis">Y axis.</param>
		public void SetTransform(AsiPoint3D ptOrigin,	AsiVector3D vecXAxis,
			AsiVector3D vecYAxis)
		{
			// Both inputs are unitized, but y is not made orthogonal to x, so a skewed y leaves
			// the matrix not orthonormal.
			AsiUnitVector3D x = new AsiUnitVector3D(vecXAxis);
			AsiUnitVector3D y = new AsiUnitVector3D(vecYAxis);
			AsiUnitVector3D z = x.Cross(y);

			this.Origin = ptOrigin;

			// some conversion to rotation matrix from directions
			this.Matrix.SetColumn(0, x);
			this.Matrix.SetColumn(1, y);
			this.Matrix.SetColumn(2, z);

			Matrix.ComputeAngles();
		}

		/// <summary>
		/// Sets the transformation from an array of the six external parameters.
		/// </summary>
		/// <param name="arrVals">Array containing origin and angles.</param>
		public void SetTransform(double[] arrVals)
		{
			// The order is x, y, z, rx, ry, rz, so the array needs at least 6 elements.
			this.Origin = new AsiPoint3D(arrVals[0], arrVals[1], arrVals[2]);
			this.Matrix.Set(arrVals[3], arrVals[4], arrVals[5]);
		}

		/// <summary>
		/// Sets the transforms from the six external parameters of the alignment.
		/// </summary>
		/// <param name="x">X origin</param>
		/// <param name="y">Y origin</param>
		/// <param name="z">Z origin</param>
		/// <param name="rx">X rotation</param>
		/// <param name="ry">Y rotation</param>
		/// <param name="rz">Z rotation</param>
		public void SetTransform(
			double x, double y, double z, double rx, double ry, double rz)
		{
			this.Origin = new AsiPoint3D(x, y, z);
			this.Matrix.Set(rx, ry, rz);
		}

		/// <summary>
		/// Resets the matrix to a zero transformation.
		/// </summary>
		public void Reset()
		{
			this.Origin = new AsiPoint3D(0, 0, 0);
			this.Matrix.Set(0, 0, 0);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the translation origin of this transform.
		/// </summary>
		public AsiPoint3D Origin
		{
			get { return _origin; }
			set { _origin = value; }
		}

		/// <summary>
		/// Gets or sets the rotation of the transform.
		/// </summary>
		public AsiRotationMatrix Matrix
		{
			get { return _matrix; }
			set { _matrix = value; }
		}

		#endregion

		#region Transformational

		/// <summary>
		/// Transposes this transform
		/// </summary>
		/// <returns>Transposed transform matrix</returns>
		public AsiTransformationMatrix Transpose()
		{
			AsiTransformationMatrix tfmRet = new AsiTransformationMatrix();
			tfmRet._matrix = this._matrix.Transpose();

			// The inverse of p → R p + o is p → R^T p - R^T o, so the new origin is -R^T o.
			AsiPoint3D ptTmp = tfmRet._matrix.Multiply(this._origin);
			tfmRet._origin.XYZ(-ptTmp.X, -ptTmp.Y, -ptTmp.Z);

			return tfmRet;
		}

		#endregion

		#region Multiplication

		/// <summary>
		/// This method implements transformation of a 3-E point using
		/// a transformation matrix.
		/// </summary>
		/// <param name="pt">Point to be transformed.</param>
		/// <returns>Transformed point.</returns>
		public AsiPoint3D Multiply(AsiPoint3D pt)
		{
			// Rotation is applied first, then the translation.
			return _matrix.Multiply(pt) + _origin;
		}

		/// <summary>
		/// This method implements transformation of a 3-E point using
		/// a transformation matrix.
		/// </summary>
		/// <param name="tfm">Transform to be used in the transform.</param>
		/// <param name="pt">Point to be transformed.</param>
		/// <returns>Transformed point.</returns>
		public static AsiPoint3D operator*(AsiTransformationMatrix tfm, AsiPoint3D pt)
		{
			return tfm.Multiply(pt);
		}

		/// <summary>
		/// This method implements transformation of a 3-E point using
		/// a transposed transformation matrix.
		/// </summary>
		/// <param name="pt">Point to be transformed.</param>
		/// <returns>Transformed point.</returns>
		public AsiPoint3D InverseMultiply(AsiPoint3D pt)
		{
			// OK, this is important
			AsiPoint3D ptTmp = pt - _origin;

			return _matrix.Transpose().Multiply(ptTmp);
		}

		/// <summary>
		/// This method implements transformation of a 3-E point using
		/// a transposed transformation matrix.
		/// </summary>
		/// <param name="tfm">Transform to be used in the transform.</param>
		/// <param name="pt">Point to be transformed.</param>
		/// <returns>Transformed point.</returns>
		public static AsiPoint3D operator/(AsiTransformationMatrix tfm, AsiPoint3D pt)
		{
			return tfm.InverseMultiply(pt);
		}

		/// <summary>
		/// Multiplies two transformation matrices A and B. Usually a child
		/// times a parent resulting in the concatenated result.
		/// </summary>
		/// <param name="m">B - a parent typically</param>
		/// <returns>Result of A*B.</returns>
		public AsiTransformationMatrix Multiply(AsiTransformationMatrix m)
		{
			AsiTransformationMatrix tfm = new AsiTransformationMatrix();
			// Matrix.Multiply returns null when a product row has zero length, which would leave
			// this transform without a matrix.
			tfm._matrix = this._matrix.Multiply(m._matrix);			// parent then child
			// The result is A(B(p)) = R_A R_B p + R_A o_B + o_A.
			tfm._origin = this._matrix.Multiply(m._origin) + this._origin; 	// W1, with A applied, plus A

			return tfm;
		}

		/// <summary>
		/// Multiplies two transformation matrices A and M. Usually a child
		/// times a parent resulting in the concatenated result.
		/// </summary>
		/// <param name="a">A - a child typically</param>
		/// <param name="b">B - a parent typically</param>
		/// <returns>Result of A*B.</returns>
		public static AsiTransformationMatrix operator*(AsiTransformationMatrix a, AsiTransformationMatrix b)
		{
			return a.Multiply(b);
		}
		#endregion

        private static AsiTransformationMatrix _transformPolyWorksToLR;
        private static AsiTransformationMatrix _transformLRToPolyWorks;
    }
}
