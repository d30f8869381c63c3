using System;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Native mathematics lib sphere object.
	/// </summary>
    internal class AsiSphere : GeomBase, ICloneable
	{
		#region Private Members

		private AsiPoint3D	_ptCen;
		private double	_rRadius;
		private const int MAX_LOOPS = 50;
		private const double SPHERE_FIT_EPSILON = 1.0e-10;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a sphere with origin center and radius one.
		/// </summary>
		public AsiSphere()
		{
			_ptCen = AsiPoint3D.Origin;
			_rRadius = 1.0;
		}

		/// <summary>
		/// Creates a sphere with a specific center and radius.
		/// </summary>
		/// <param name="ptCen">Point specifying center.</param>
		/// <param name="rRadius">Radius of the sphere.</param>
		public AsiSphere(AsiPoint3D ptCen, double rRadius)
		{
			// The center is cloned, so later changes to the caller's point do not move the sphere.
			_ptCen = (AsiPoint3D)ptCen.Clone();
			_rRadius = rRadius;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the center point of this sphere.
		/// </summary>
		public AsiPoint3D Center
		{
			get { return _ptCen; }
			// Unlike the constructor, this setter keeps the caller's reference and does not copy
			// it.
			set { _ptCen = value; }
		}

		/// <summary>
		/// Gets or sets the radius of this sphere.
		/// </summary>
		public double Radius
		{
			get { return _rRadius; }
			set { _rRadius = value; }
		}

		#endregion

		#region GeomeBase Interface

		/// <summary>
		/// Checks if a sphere is valid.  Validity depends on a
		/// positive radius.
		/// </summary>
		/// <returns>Boolean indicating validity.</returns>
		public override bool IsValid()
		{
			return this.Radius > 0.0;
		}

		/// <summary>
		/// Computes the distance from a point to the sphere.
		/// </summary>
		/// <param name="pt">Point to find distance.</param>
		/// <returns>Distance from sphere surface to point</returns>
		public override double Distance(AsiPoint3D pt)
		{
			double dist = this.Center.Distance(pt) - this.Radius;
					
			// Points inside the sphere also give a positive distance.
			return Math.Abs(dist);
		}

		/// <summary>
		/// Returns the closest point on the surface of the
		/// sphere to the incoming point.
		/// </summary>
		/// <param name="pt">Test point.</param>
		/// <returns>Nearest point on surface of sphere.</returns>
		public override AsiPoint3D ClosestPoint(AsiPoint3D pt)
		{
			AsiVector3D vec = new AsiVector3D(this.Center, pt);
			vec.UnitizeThis();
			// If pt is the center, the direction has zero length and the result depends on how
			// UnitizeThis handles that case.
			return (this.Center + vec * this.Radius);
		}

		/// <summary>
		/// Gets the string representation of this sphere.
		/// </summary>
		/// <returns>The string representation.</returns>
		public override string ToString()
		{
			return string.Format("Sphere: cen {0}, radius {1}",
				this.Center.ToString(),
				this.Radius.ToString());
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Clones this sphere.
		/// </summary>
		/// <returns>An identical sphere.</returns>
		public object Clone()
		{
			return new AsiSphere(this.Center, this.Radius);
		}

		#endregion

		#region Least Squares Fitting

		/// <summary>
		/// Fit a sphere to a point set using least squares.
		/// </summary>
		/// <param name="pts">Point set to be fit.</param>
		/// <param name="stats">Statistics to be returned.</param>
		/// <param name="vecErrs">Vector of errors.</param>
		/// <returns>True if sphere fit was successful.</returns>
		public override bool LeastSquares(
			AsiPoint3DCollection pts,
			AsiStat stats,
			AsiVectorN vecErrs)
		{
			// need at minimum 4 points to fit a sphere
			if (pts.Count < 4)
			{
				return false;
			}

			// first guess at the least squares center x,y,z of the sphere
			AsiPoint3D cen = new AsiPoint3D();
			// This starting center comes from AsiPoint3D.LeastSquares, and the Gauss-Newton steps
			// below start from it.
			cen.LeastSquares(pts);

			// make a crude guess at the radius by computing the average
			// distance to the initial center point
			double radius = 0.0;
			foreach (AsiPoint3D pt in pts)
			{
				radius+= cen.Distance(pt);
			}

			radius/= (double)pts.Count;

			// OK now iterate on further to an optimal least-square sphere fit
			// since this is a non-linear least-squares problem we are using the
			// iterative Gauss-Newton method.
			int nCnt = 0;
			// Each pass is one Gauss-Newton step. The Jacobian row for point i is the unit vector
			// from the center to the point, with -1 for the radius.
			for (nCnt = 0; nCnt < MAX_LOOPS; nCnt++)
			{
				// partial derivatives matrix, actually 'cept for the
				// the column of -1's for radius, they should be the
				// components of the unit vector along the sphere
				// centered to our Ith fiducal
				AsiMatrix m = new AsiMatrix(pts.Count, 4);
				AsiVectorN b = new AsiVectorN(pts.Count);

				for (int i=0; i<pts.Count; i++)
				{
					AsiVector3D vec = new AsiVector3D(cen, pts[i]);
					vec.UnitizeThis();

					// add row to least-squares matrix
					int nColIdx = 0;
					m.AssignPartOfRow(i, ref nColIdx, (AsiVectorN)vec);
					m[i,3] = -1;

					// add element to fit error
					b[i] = (cen.Distance(pts[i]) - radius);
				}

				AsiVectorN deltaX = new AsiVectorN(4);

				// compute least squares estimation for deltaX
				deltaX = m.SolveQrDecomposition(b);

				// QR decomp will return null if matrix is singular
				if (deltaX == null)
				{
					return false;
				}

				// adjust our assumed x,y,z of sphere center
				cen.X+= deltaX[0];
				cen.Y+= deltaX[1];
				cen.Z+= deltaX[2];

				// adjust our assumed sphere radius
				radius-= deltaX[3];

				// check deltaX for iteration termination
				if (deltaX.Length() < SPHERE_FIT_EPSILON)
				{
					// good enough we can iterate no more
					break;
				}
			}

			// Center and radius are stored even when the loop fails to converge, so the caller can
			// see the last estimate.
			this.Center = cen;
			this.Radius = radius;

			// nCnt only reaches MAX_LOOPS when the step never fell below SPHERE_FIT_EPSILON.
			if (nCnt == MAX_LOOPS)
			{
				return false;
			}

			// Statistics are filled only after a converged fit.
			FillLeastSquaresStats(pts, stats, vecErrs);

			return true;
		}

		#endregion
	}
}
