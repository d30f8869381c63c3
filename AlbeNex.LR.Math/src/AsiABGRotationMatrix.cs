using System;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Rotation matrix given by the ZYX Euler angles alpha, beta and gamma (radians), the
	/// convention of the scanner's frames and calibration transforms.
	/// </summary>
	/// <remarks>
	/// With ca = cos(alpha), sb = sin(beta) and so on the elements are
	/// <code>
	/// [ cb*cg              cb*sg             -sb    ]
	/// [ sa*sb*cg - ca*sg   sa*sb*sg + ca*cg   sa*cb ]
	/// [ ca*sb*cg + sa*sg   ca*sb*sg - sa*cg   ca*cb ]
	/// </code>
	/// i.e. the transpose of Rz(gamma)*Ry(beta)*Rx(alpha). The partial derivatives used by the
	/// calibration transform fits (CalCalculationData) are taken of exactly these elements.
	/// </remarks>
	[Serializable]
	internal class AsiABGRotationMatrix : AsiMatrix, ICloneable
	{
		private double _alpha;
		private double _beta;
		private double _gamma;

		#region Constructors

		/// <summary>
		/// Identity rotation (all angles zero).
		/// </summary>
		public AsiABGRotationMatrix() : this(0.0, 0.0, 0.0)
		{
		}

		public AsiABGRotationMatrix(double alpha, double beta, double gamma) : base(3, 3)
		{
			Set(alpha, beta, gamma);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Element access; read only, so the elements always match the angles.
		/// </summary>
		public new double this[int row, int col]
		{
			get { return _dubs[row, col]; }
		}

		public double Alpha
		{
			get { return _alpha; }
			set { Set(value, _beta, _gamma); }
		}

		public double Beta
		{
			get { return _beta; }
			set { Set(_alpha, value, _gamma); }
		}

		public double Gamma
		{
			get { return _gamma; }
			set { Set(_alpha, _beta, value); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets the three angles and recomputes the elements.
		/// </summary>
		public void Set(double alpha, double beta, double gamma)
		{
			_alpha = alpha;
			_beta = beta;
			_gamma = gamma;

			double sa = Math.Sin(alpha), ca = Math.Cos(alpha);
			double sb = Math.Sin(beta), cb = Math.Cos(beta);
			double sg = Math.Sin(gamma), cg = Math.Cos(gamma);

			_dubs[0, 0] = cb * cg;
			_dubs[0, 1] = cb * sg;
			_dubs[0, 2] = -sb;

			_dubs[1, 0] = sa * sb * cg - ca * sg;
			_dubs[1, 1] = sa * sb * sg + ca * cg;
			_dubs[1, 2] = sa * cb;

			_dubs[2, 0] = ca * sb * cg + sa * sg;
			_dubs[2, 1] = ca * sb * sg - sa * cg;
			_dubs[2, 2] = ca * cb;
		}

		/// <summary>
		/// Recovers alpha, beta and gamma from the elements (inverse of Set).
		/// </summary>
		internal void ComputeAngles()
		{
			_beta = Math.Atan2(-_dubs[0, 2], Math.Sqrt(_dubs[0, 0] * _dubs[0, 0] + _dubs[0, 1] * _dubs[0, 1]));
			_gamma = Math.Atan2(_dubs[0, 1], _dubs[0, 0]);
			_alpha = Math.Atan2(_dubs[1, 2], _dubs[2, 2]);
		}

		/// <summary>
		/// The inverse rotation.
		/// </summary>
		public new AsiABGRotationMatrix Transpose()
		{
			AsiABGRotationMatrix mat = new AsiABGRotationMatrix();
			for (int r = 0; r < 3; r++)
				for (int c = 0; c < 3; c++)
					mat._dubs[c, r] = _dubs[r, c];
			mat.ComputeAngles();
			return mat;
		}

		/// <summary>
		/// Rotates a point.
		/// </summary>
		public AsiPoint3D Multiply(AsiPoint3D pt)
		{
			return new AsiPoint3D(
				_dubs[0, 0] * pt.X + _dubs[0, 1] * pt.Y + _dubs[0, 2] * pt.Z,
				_dubs[1, 0] * pt.X + _dubs[1, 1] * pt.Y + _dubs[1, 2] * pt.Z,
				_dubs[2, 0] * pt.X + _dubs[2, 1] * pt.Y + _dubs[2, 2] * pt.Z);
		}

		public override string ToString()
		{
			return string.Format("ABG[{0},{1},{2}]", _alpha, _beta, _gamma);
		}

		#endregion

		#region ICloneable Members

		public new object Clone()
		{
			return new AsiABGRotationMatrix(_alpha, _beta, _gamma);
		}

		#endregion
	}
}
