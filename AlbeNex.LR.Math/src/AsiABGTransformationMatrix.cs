using System;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// A frame: an origin and an alpha/beta/gamma rotation. Multiply maps a point p to
	/// Matrix * p + Origin; InverseMultiply undoes it.
	/// </summary>
	[Serializable]
	internal class AsiABGTransformationMatrix : ICloneable
	{
		private AsiPoint3D _origin;
		private AsiABGRotationMatrix _matrix;

		#region Constructors

		/// <summary>
		/// Identity transform.
		/// </summary>
		public AsiABGTransformationMatrix()
		{
			_origin = new AsiPoint3D();
			_matrix = new AsiABGRotationMatrix();
		}

		public AsiABGTransformationMatrix(double x, double y, double z, double alpha, double beta, double gamma)
		{
			_origin = new AsiPoint3D(x, y, z);
			_matrix = new AsiABGRotationMatrix(alpha, beta, gamma);
		}

		/// <summary>
		/// Frame whose origin is given in Az/El/Range.
		/// </summary>
		public AsiABGTransformationMatrix(AzElRange aer, double alpha, double beta, double gamma)
		{
			_origin = aer.ToAsiPoint3D();
			_matrix = new AsiABGRotationMatrix(alpha, beta, gamma);
		}

		/// <summary>
		/// Copy constructor (deep copy).
		/// </summary>
		public AsiABGTransformationMatrix(AsiABGTransformationMatrix tfm)
		{
			_origin = new AsiPoint3D(tfm.Origin);
			_matrix = new AsiABGRotationMatrix(tfm.Matrix.Alpha, tfm.Matrix.Beta, tfm.Matrix.Gamma);
		}

		#endregion

		#region Properties

		public AsiPoint3D Origin
		{
			get { return _origin; }
			set { _origin = value; }
		}

		public AsiABGRotationMatrix Matrix
		{
			get { return _matrix; }
			set { _matrix = value; }
		}

		#endregion

		#region Methods

		public void SetTransform(double x, double y, double z, double alpha, double beta, double gamma)
		{
			_origin = new AsiPoint3D(x, y, z);
			_matrix.Set(alpha, beta, gamma);
		}

		/// <summary>
		/// Sets origin and angles from x, y, z, alpha, beta, gamma.
		/// </summary>
		public void SetTransform(double[] arrVals)
		{
			SetTransform(arrVals[0], arrVals[1], arrVals[2], arrVals[3], arrVals[4], arrVals[5]);
		}

		/// <summary>
		/// Copies origin and angles of another transform.
		/// </summary>
		public void SetTransform(AsiABGTransformationMatrix tfm)
		{
			SetTransform(tfm.Origin.X, tfm.Origin.Y, tfm.Origin.Z, tfm.Matrix.Alpha, tfm.Matrix.Beta, tfm.Matrix.Gamma);
		}

		/// <summary>
		/// Sets the frame from its origin and its X and Y axis directions (in the outer frame);
		/// Z is X cross Y. As in AsiTransformationMatrix, the axes become the matrix columns.
		/// </summary>
		public void SetTransform(AsiPoint3D ptOrigin, AsiVector3D vecXAxis, AsiVector3D vecYAxis)
		{
			AsiUnitVector3D x = new AsiUnitVector3D(vecXAxis);
			AsiUnitVector3D y = new AsiUnitVector3D(vecYAxis);
			AsiUnitVector3D z = x.Cross(y);

			_origin = ptOrigin;
			_matrix.SetColumn(0, x);
			_matrix.SetColumn(1, y);
			_matrix.SetColumn(2, z);
			_matrix.ComputeAngles();
		}

		/// <summary>
		/// Resets to the identity transform.
		/// </summary>
		public void Reset()
		{
			SetTransform(0, 0, 0, 0, 0, 0);
		}

		/// <summary>
		/// Transforms a point: Matrix * pt + Origin.
		/// </summary>
		public AsiPoint3D Multiply(AsiPoint3D pt)
		{
			return _matrix.Multiply(pt) + _origin;
		}

		/// <summary>
		/// Inverse transform of a point: Matrix^T * (pt - Origin).
		/// </summary>
		public AsiPoint3D InverseMultiply(AsiPoint3D pt)
		{
			return _matrix.Transpose().Multiply(pt - _origin);
		}

		public override string ToString()
		{
			return string.Format("{0}, {1}", _origin, _matrix);
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			return new AsiABGTransformationMatrix(this);
		}

		#endregion
	}
}
