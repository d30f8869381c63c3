using System;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Detailed rotation matrix (and angle) support.
	/// </summary>
	/// <remarks>
	/// <para>The constructor that takes three angles as parameters defines a common CCW rotation
	/// around the X axis, followed by a CCW rotation around the Y axis, and then followed
	/// by a CCW rotation around the Z axis.  When applied as a transformation to a coordinate
	/// frame, this has the effect of Spinning around the X axis, followed by a Tilt about
	/// the Y then followed by Rotation about the Z axis.</para>
	/// <para>A positively oriented coordinate system is right handed.  The positive rotation direction
	/// can be determined by curling your right hand fingers     in the direction of the positive angle.  This defines
	/// a common positive angle rotational direction.</para>
	/// <para>So the rotation angle convention is consistent with other MetLib angle functions (ie
	/// positive rotation angles are counter-clockwise).  If you manually take any vector, in other
	/// words cause it to be rotated (and not the coordinate system) by any of these three rotations,
	/// it would also rotate positively (and counter-clockwise), consistent with other rotation
	/// described above and with the rule of the right-hand.</para>
	/// </remarks>
	[Serializable]
	[Guid("61169DA4-E86A-4815-8158-50C997CAC219")]
    internal class AsiRotationMatrix : AsiMatrix, ICloneable
	{
		#region Private Members

		/// <summary>
		/// Angles are in radians, since they go straight into Math.Sin and Math.Cos.
		/// </summary>
		private double _rx;
		private double _ry;
		private double _rz;
		/// <summary>
		/// Every element of _dubs carries this factor, so angle recovery and transposition divide
		/// it back out.
		/// </summary>
		private double _scale = 1.0;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a rotation matrix with identity.
		/// </summary>
		public AsiRotationMatrix() : base(3, 3)
		{
			_rx = 0;
			_ry = 0;
			_rz = 0;
			ComputeMatrix();
		}

		/// <summary>
		/// Creates a rotation matrix set with angles.
		/// </summary>
		/// <param name="rx">Rotation angle around X</param>
		/// <param name="ry">Rotation angle around Y</param>
		/// <param name="rz">Rotation angle around Z</param>
		public AsiRotationMatrix(double rx, double ry, double rz) : base(3, 3)
		{
			_rx = rx;
			_ry = ry;
			_rz = rz;
			ComputeMatrix();
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Sets the three angles of rotation.
		/// </summary>
		/// <param name="rx">Angle of rotation about the X-axis.</param>
		/// <param name="ry">Angle of rotation about the Y-axis.</param>
		/// <param name="rz">Angle of rotation about the Z-axis.</param>
		public void Set(double rx, double ry, double rz)
		{
			_rx = rx;
			_ry = ry;
			_rz = rz;
			ComputeMatrix();
		}

		/// <summary>
		/// Sets the three angles of rotation.
		/// </summary>
		/// <param name="rx">Angle of rotation about the X-axis.</param>
		/// <param name="ry">Angle of rotation about the Y-axis.</param>
		/// <param name="rz">Angle of rotation about the Z-axis.</param>
		/// <param name="scale">The scale value - multiplies through the rotation matrix.</param>
		public void Set(double rx, double ry, double rz, double scale)
		{
			_rx = rx;
			_ry = ry;
			_rz = rz;

			_scale = scale;
			ComputeMatrix();
		}

		/// <summary>
		/// Assigns a single row of the rotation matrix.
		/// </summary>
		/// <param name="row">Row to set, 0, 1 or 2</param>
		/// <param name="vec">Vector containing the row values</param>
		public void SetRow(int row, AsiVector3D vec)
		{
			// Unitizing a clone keeps the caller's vector unchanged.
			AsiVector3D v = vec.Clone() as AsiVector3D;

			// A zero-length row is ignored, leaving the previous row and angles in place.
			if (v.UnitizeThis())
			{
				_dubs[row,0] = v.I * _scale;
				_dubs[row,1] = v.J * _scale;
				_dubs[row,2] = v.K * _scale;

				// Angles are rederived after each row, so they only describe the matrix once all
				// three rows are set.
				ComputeAngles();
			}
		}

		/// <summary>
		/// Returns a new matrix with values of this matrix transposed
		/// </summary>
		/// <returns>Transposed matrix</returns>
		public AsiRotationMatrix Transpose()
		{
			AsiRotationMatrix mat = new AsiRotationMatrix();
			// The inverse of a scaled rotation R*s is R^T/s, so a scale of 2 becomes 0.5 here.
			mat._scale = 1.0/_scale;

			// this is the important part
			// transpose with deunitization first
			for (int row=0; row<3; row++)
			{
				for (int col=0; col<3; col++)
				{
					// Dividing by _scale gives the unscaled R, and multiplying by the new scale
					// gives R^T/s.
					mat._dubs[col,row] = (_dubs[row,col]/_scale) * mat._scale;
				}
			}
			mat.ComputeAngles();

			return mat;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Enables element access to the matrix
		/// </summary>
		public new double this[int row, int col]
		{
			// This indexer has no setter, so outside code cannot write the cached elements and
			// leave the angles stale.
			get { return _dubs[row,col]; }
		}

		/// <summary>
		/// Gets or sets the X rotation of this matrix.
		/// </summary>
		public double Rx
		{
			get { return _rx; }
			// Setting one angle rebuilds the whole matrix from all three angles, which drops any
			// rows written by SetRow.
			set { Set(value, _ry, _rz); }
		}
		/// <summary>
		/// Gets or sets the Y rotation of this matrix.
		/// </summary>
		public double Ry
		{
			get { return _ry; }
			set { Set(_rx, value, _rz); }
		}

		/// <summary>
		/// Gets or sets the Z rotation of this matrix.
		/// </summary>
		public double Rz
		{
			get { return _rz; }
			set { Set(_rx, _ry, value); }
		}

		/// <summary>
		/// Gets or sets the scale multiplier for this matrix.
		/// </summary>
		public double Scale
		{
			get { return _scale; }
			// The new scale multiplies freshly computed unit rows; it is not applied on top of the
			// old scale.
			set { Set(_rx, _ry, _rz, value); }
		}

		#endregion

		#region Operators

		/// <summary>
		/// Rotates a direction vector using this matrix.
		/// </summary>
		/// <param name="v">Input direction vector.</param>
		/// <returns>Rotated direction vector.</returns>
		public AsiVector3D Multiply(AsiVector3D v)
		{
			AsiVector3D outVec = new AsiVector3D();

			if (v != null)
			{
				// Fields start at zero on a new vector, so the sums add the row products into it;
				// a null input gives a zero vector.
				outVec.I += _dubs[0,0] * v.I;
				outVec.I += _dubs[0,1] * v.J;
				outVec.I += _dubs[0,2] * v.K;

				outVec.J += _dubs[1,0] * v.I;
				outVec.J += _dubs[1,1] * v.J;
				outVec.J += _dubs[1,2] * v.K;

				outVec.K += _dubs[2,0] * v.I;
				outVec.K += _dubs[2,1] * v.J;
				outVec.K += _dubs[2,2] * v.K;
			}

			return outVec;
		}

		/// <summary>
		/// Rotates a 3-space point using this matrix
		/// </summary>
		/// <param name="pt">Input point</param>
		/// <returns>Rotated point in 3-space</returns>
		public AsiPoint3D Multiply(AsiPoint3D pt)
		{
			AsiPoint3D outVec = new AsiPoint3D();

			if (pt != null)
			{
				outVec.X += _dubs[0,0] * pt.X;
				outVec.X += _dubs[0,1] * pt.Y;
				outVec.X += _dubs[0,2] * pt.Z;

				outVec.Y += _dubs[1,0] * pt.X;
				outVec.Y += _dubs[1,1] * pt.Y;
				outVec.Y += _dubs[1,2] * pt.Z;

				outVec.Z += _dubs[2,0] * pt.X;
				outVec.Z += _dubs[2,1] * pt.Y;
				outVec.Z += _dubs[2,2] * pt.Z;
			}

			return outVec;
		}

		/// <summary>
		/// Multiplies the matrix by another matrix.
		/// </summary>
		/// <param name="m">Matrix to multiply.</param>
		/// <returns>The product matrix.</returns>
		public AsiRotationMatrix Multiply(AsiRotationMatrix m)
		{
			AsiRotationMatrix ret = null;

			if (m != null)
			{
				// The returned matrix keeps a scale of 1, because each row is normalized below and
				// the inputs' scales drop out.
				ret = new AsiRotationMatrix();

				AsiMatrix mat = new AsiMatrix(3, 3);

				for (int i=0; i<3; i++)
				{
					for (int j=0; j<3; j++)
					{
						for (int k=0; k<3; k++)
						{
							mat._dubs[i, j] += this._dubs[i, k] * m._dubs[k, j];
						}
					}
				}

				// now do tests to see if there is a zero length
				double[] len = new double[3];

				len[0] = Math.Sqrt(
							mat._dubs[0, 0] * mat._dubs[0, 0] +
							mat._dubs[0, 1] * mat._dubs[0, 1] +
							mat._dubs[0, 2] * mat._dubs[0, 2]);

				len[1] = Math.Sqrt(
							mat._dubs[1, 0] * mat._dubs[1, 0] +
							mat._dubs[1, 1] * mat._dubs[1, 1] +
							mat._dubs[1, 2] * mat._dubs[1, 2]);

				len[2] = Math.Sqrt(
							mat._dubs[2, 0] * mat._dubs[2, 0] +
							mat._dubs[2, 1] * mat._dubs[2, 1] +
							mat._dubs[2, 2] * mat._dubs[2, 2]);

				// If any product row has zero length, the result stays the identity with zero
				// angles instead of dividing by zero.
				if (len[0] != 0 && len[1] != 0 && len[2] != 0)
				{
					ret._dubs[0, 0] = (mat._dubs[0, 0] / len[0]);
					ret._dubs[0, 1] = (mat._dubs[0, 1] / len[0]);
					ret._dubs[0, 2] = (mat._dubs[0, 2] / len[0]);

					ret._dubs[1, 0] = (mat._dubs[1, 0] / len[1]);
					ret._dubs[1, 1] = (mat._dubs[1, 1] / len[1]);
					ret._dubs[1, 2] = (mat._dubs[1, 2] / len[1]);

					ret._dubs[2, 0] = (mat._dubs[2, 0] / len[2]);
					ret._dubs[2, 1] = (mat._dubs[2, 1] / len[2]);
					ret._dubs[2, 2] = (mat._dubs[2, 2] / len[2]);

					ret.ComputeAngles();
				}
			}		

			return ret;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Gets the string representation of this object.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{
			return string.Format("R[{0},{1},{2}]", _rx, _ry, _rz);
		}

		#endregion

		#region Private/Internal Methods

		/// <summary>
		/// Elements are Rx(rx) * Ry(ry) * Rz(rz), times _scale. For example, with rx = rz = 0 and
		/// ry = pi/2, row 0 is (0, 0, 1).
		/// </summary>
		private void ComputeMatrix()
		{
			// calculate sine and cosine
			double sx = Math.Sin(_rx);
			double cx = Math.Cos(_rx);
			
			double sy = Math.Sin(_ry);
			double cy = Math.Cos(_ry);
			
			double sz = Math.Sin(_rz);
			double cz = Math.Cos(_rz);

			// fancy matrix calculation
			_dubs[0,0] =  cy * cz * _scale;
			_dubs[0,1] = -cy * sz * _scale;
			_dubs[0,2] =  sy * _scale;

			_dubs[1,0] =  (cx * sz + sx * sy * cz) * _scale;
			_dubs[1,1] =  (cx * cz - sx * sy * sz) * _scale;
			_dubs[1,2] = -sx * cy * _scale;

			_dubs[2,0] =  (sx * sz - cx * sy * cz) * _scale;
			_dubs[2,1] =  (sx * cz + cx * sy * sz) * _scale;
			_dubs[2,2] =  cx * cy * _scale;
		}

		/// <summary>
		/// This inverts ComputeMatrix: rx comes from -[1,2] and [2,2] (sx*cy and cx*cy), and rz
		/// comes from -[0,1] and [0,0] (cy*sz and cy*cz).
		/// </summary>
		internal void ComputeAngles()
		{
			// compute _rx
			_rx = Math.Atan2(-_dubs[1,2]/_scale, _dubs[2,2]/_scale);

			// compute _rz
			_rz = Math.Atan2(-_dubs[0,1]/_scale, _dubs[0,0]/_scale);

			// compute if this is a smoothing angle
			if (Math.Abs(Math.Sin(_rz)) > Math.Abs(Math.Cos(_rz)))
			{
				// ry takes cy from whichever of sin(rz) or cos(rz) is larger in magnitude, so it
				// never divides by a value near zero.
				_ry = Math.Atan2( (_dubs[0,2]/_scale), (-_dubs[0,1]/_scale)/Math.Sin(_rz));
			}
			else
			{
				_ry = Math.Atan2( (_dubs[0,2]/_scale), (_dubs[0,0]/_scale)/Math.Cos(_rz));
			}
		}

		#endregion

		#region Matrix Construction
		/// <summary>
		/// Computes the error between a rotation matrix base
		/// frame and target.
		/// </summary>
		/// <param name="frameAPt">Three fiducial points defining the base frame.</param>
		/// <param name="frameBPt">Three fiducial points defining the target frame.</param>
		public void CreateFromPoints(AsiPoint3D[] frameAPt, AsiPoint3D[] frameBPt)
		{
			// Any other point count leaves the matrix unchanged, with no error.
			if (frameAPt.Length == 3 && frameBPt.Length == 3)
			{
				AsiRotationMatrix mA = new AsiRotationMatrix();
				AsiRotationMatrix mB = new AsiRotationMatrix();

				// The X axis runs from point 0 to point 2, and Z is normal to the plane of the
				// three points. Collinear points give a zero Z, and SetRow then skips that row.
				AsiVector3D x = new AsiVector3D(frameAPt[0], frameAPt[2]);		// 0 to 2 is the X vector
				AsiVector3D tmp = x.Cross(new AsiVector3D(frameAPt[0], frameAPt[1]));

				AsiVector3D y = tmp.Cross(x);	// 0 to 1 forms creator for z axis

				// Each row is unitized before SetRow; the column order of the rows sets the
				// handedness.
				mA.SetRow(0, x.Unitize());		// x axis = x
				mA.SetRow(2, tmp.Unitize());	// z axis = y cross x
				mA.SetRow(1, y.Unitize());		// y axis = z cross x

				x = new AsiVector3D(frameBPt[0], frameBPt[2]);		// 0 to 2 is the X vector
				tmp = x.Cross(new AsiVector3D(frameBPt[0], frameBPt[1]));

				y = tmp.Cross(x);	// 0 to 1 forms creator for z axis

				mB.SetRow(0, x.Unitize());		// x axis = x
				mB.SetRow(2, tmp.Unitize());	// z axis = y cross x
				mB.SetRow(1, y.Unitize());		// y axis = z cross x

				// A^T * B is the rotation that takes frame A onto frame B.
				AsiRotationMatrix error = mA.Transpose().Multiply(mB);
				Set(error.Rx, error.Ry, error.Rz);
			}
		}

		/// <summary>
		/// Computes the error between a rotation matrix base
		/// frame and target.
		/// </summary>
		/// <param name="frameAPt">Three fiducial points defining the base frame.</param>
		/// <param name="frameBPt">Three fiducial points defining the target frame.</param>
		public void CreateFromPointsWithScale(AsiPoint3D[] frameAPt, AsiPoint3D[] frameBPt)
		{
			if (frameAPt.Length == 3 && frameBPt.Length == 3)
			{
				AsiRotationMatrix mA = new AsiRotationMatrix();
				AsiRotationMatrix mB = new AsiRotationMatrix();

				AsiVector3D x = new AsiVector3D(frameAPt[0], frameAPt[2]);		// 0 to 2 is the X vector
				AsiVector3D y = new AsiVector3D(frameAPt[0], frameAPt[1]);
				// Size is measured as the sum of the two edge lengths. For example, edges of 3 and
				// 4 in A and 6 and 8 in B give a scale of 14/7 = 2.
				double scaleA = x.Length() + y.Length();

				AsiVector3D z = x.Cross(y);
				AsiVector3D tv = z.Cross(x);	// 0 to 1 forms creator for z axis

				mA.SetRow(0, x.Unitize());		// x axis = x
				mA.SetRow(2, z.Unitize());		// z axis = y cross x
				mA.SetRow(1, tv.Unitize());		// y axis = z cross x

				x = new AsiVector3D(frameBPt[0], frameBPt[2]);		// 0 to 2 is the X vector
				y = new AsiVector3D(frameBPt[0], frameBPt[1]);
				double scaleB = x.Length() + y.Length();

				z = x.Cross(y);
				tv = z.Cross(x);	// 0 to 1 forms creator for z axis

				mB.SetRow(0, x.Unitize());		// x axis = x
				mB.SetRow(2, z.Unitize());		// z axis = y cross x
				mB.SetRow(1, tv.Unitize());		// y axis = z cross x

				AsiRotationMatrix error = mA.Transpose().Multiply(mB);
				Set(error.Rx, error.Ry, error.Rz, scaleB/scaleA);
			}
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Sets the matrix to the identity matrix (no rotation).
		/// </summary>
		public void SetIdentity()
		{
			base.SetIdentity();
			this.ComputeAngles();
		}

		/// <summary>
		/// Clones this object.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public object Clone()
		{
			AsiRotationMatrix m = new AsiRotationMatrix(_rx,_ry,_rz);
			m.Scale = _scale;
			return m;
		}

		#endregion
	}
}
