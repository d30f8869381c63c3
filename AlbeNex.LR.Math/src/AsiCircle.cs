using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.MathLib
{
    /// <summary>
    /// Class representing a circle in 3D space.
    /// </summary>
    class AsiCircle : GeomBase, ICloneable
    {
        #region Constants and Constructors

        // The maximum number of Newton-Raphson loop iterations executed during the current LSQ circle fit.
        // If this number is exceeded, the LSQ solution quits.
        private const int MAX_LOOPS = 200;

        // The change in the solution that will cause the LSNR loop to stop
        private const double CIRCLE_FIT_EPSILON = 1.0e-10;

        /// <summary>
        /// Default constructor
        /// </summary>
        public AsiCircle()
        {
            // The default circle is the unit circle in the global XY plane, centred at the origin.
            _pln = new AsiPlane(new AsiPoint3D(0.0, 0.0, 0.0), new AsiUnitVector3D(0.0, 0.0, 1.0));
            _rRadius = 1.0;
        }

        /// <summary>
        /// Three-part constructor
        /// </summary>
        /// <param name="ptCen">A <see cref="AsiPoint3D"/> representing the center.</param>
        /// <param name="vecNormal">A <see cref="AsiVector3D"/>  representing the circle's normal.</param>
        /// <param name="rRadius">The radius of the circle.</param>
        public AsiCircle(AsiPoint3D ptCen, AsiVector3D vecNormal, double rRadius)
        {
            // The normal is copied into a unit vector, so any nonzero length the caller passes
            // gives the same plane.
            _pln = new AsiPlane(ptCen, new AsiUnitVector3D(vecNormal));
            _rRadius = rRadius;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the circle's center point.
        /// </summary>
        public AsiPoint3D Center
        {
            get { return _pln.Point;  }
            set { _pln.Point = value; }
        }

        /// <summary>
        /// Gets or sets the circle's normal.
        /// </summary>
        public AsiUnitVector3D Normal
        {
            get { return _pln.Vector; }
            set { _pln.Vector = value; }
        }

        /// <summary>
        /// Gets or sets the circle's radius.
        /// </summary>
        /// <value>The radius.</value>
        public double Radius
        {
            get { return _rRadius; }
            set { _rRadius = value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>true if the instance is valid, false otherwise</returns>
        public override bool IsValid()
        {
            // A zero or negative radius is invalid; the cylinder and cone fits rely on this to
            // reject degenerate circle guesses.
            return _pln.IsValid() && Radius > 0.0;
        }

        /// <summary>
        /// Returns the distance from a point to a circle.
        /// </summary>
        /// <param name="pt">AsiPoint3D whose distance to the circle is to be calculated.</param>
        /// <returns>the distance from the point to the circle.</returns>
        public override double Distance(AsiPoint3D pt)
        {
            // find the point on the circle closest to "pt"
            AsiPoint3D ptC = _pln.Project(pt);

            // In-plane radial offset: the projected point's distance from the centre minus the
            // radius; negative inside the circle.
            double dxp = ptC.Distance(Center) - Radius;
            // Out-of-plane offset, the height of pt above the circle's plane.
            double dxp2 = pt.Distance(ptC);
            // The two offsets are orthogonal, so they combine by Pythagoras. Example: radial 3 and
            // height 4 give a distance of 5.
            return Math.Sqrt(dxp * dxp + dxp2 * dxp2);
        }

        /// <summary>
        /// Finds the closest point on the circle to a given point.
        /// </summary>
        /// <param name="pt">A <see cref="AsiPoint3D"/> for which closest point is to be found.</param>
        /// <returns>the <see cref="AsiPoint3D"/> representing the closest point on the circle.</returns>
        public override AsiPoint3D ClosestPoint(AsiPoint3D pt)
        {
            // find the point on the circle closest to "pt"
            AsiPoint3D ptC = _pln.Project(pt);

            // If pt projects exactly onto the centre this vector has zero length, and the
            // direction after unitizing depends on how AsiVector3D handles that case.
            AsiVector3D vecCp = new AsiVector3D(Center, ptC);
            vecCp.UnitizeThis();
            // Stepping Radius along the in-plane direction lands on the circle at the point
            // nearest pt.
            return Center + vecCp * Radius;
        }

        /// <summary>
        /// Reports a string description of the geometry.
        /// </summary>
        /// <returns></returns>
		public override string ToString()
        {
            return string.Format("Circle: cen {0}, normal {1}, radius {2}",
                                    Center.ToString(), Normal.ToString(),
                                    Radius.ToString());
        }

        /// <summary>
        /// Performs a deep copy
        /// </summary>
        /// <returns>A deep copy of this AsiCircle.</returns>
        public object Clone()
        {
            // The Clone starts from the default circle, so the plane is only replaced when the
            // source plane exists.
            AsiCircle circ = new AsiCircle();
            ICloneable plnSrc = _pln;
            if (plnSrc != null)
                circ._pln = plnSrc.Clone() as AsiPlane;
            // Radius is a double, so assigning it copies the value outright.
            circ.Radius = Radius;
            return circ;
        }

        /// <summary>
        /// Finds the least squares fit circle to a collection of points, in 2 steps.
        /// 
        /// Step 1: Find the best fitting plane to the points; Step 2. Project the points onto 
        /// that plane, and do a standard 2D circle fit.
        /// </summary>
        /// <param name="pts">A collection of <see cref="AsiPoint3D"/>s.</param>
        /// <param name="stats">The <see cref="AsiStat"/> object that will record statistics
        /// about the distances from the points to the fit circle.</param>
        /// <param name="vecErrs">The <see cref="AsiVectorN"/> object that will record the
        /// distance from each point to the fit circle.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public override bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN vecErrs)
        {
            // weights are all equal; there is no refinement step for circle fit,
            // so the weights won't change during the call
            List<double> weights = new List<double>();
            // Unit weights make the weighted fit an ordinary least-squares fit.
            for (int i = 0; i < pts.Count; ++i)
                weights.Add(1.0);
            return LeastSquares(pts, stats, vecErrs, weights);
        }

        /// <summary>
        /// Finds the weighted least squares fit circle to a collection of points, in 2 steps.
        /// 
        /// Step 1: Find the best fitting plane to the points; Step 2. Project the points onto 
        /// that plane, and do a standard 2D circle fit.
        /// </summary>
        /// <param name="pts">A collection of <see cref="AsiPoint3D"/>s.</param>
        /// <param name="stats">The <see cref="AsiStat"/> object that will record statistics
        /// about the distances from the points to the fit circle.</param>
        /// <param name="vecErrs">The <see cref="AsiVectorN"/> object that will record the
        /// distance from each point to the fit circle.</param>
        /// <param name="weights">The weights to apply to points.</param>
        /// <returns></returns>
        public bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN vecErrs, List<double> weights)
        {
            // Three points are the minimum for the three unknowns cx, cy and R; a weight list of a
            // different length would index out of step with the points.
            if (pts.Count < 3 || pts.Count != weights.Count)
                return false;

            // 1. Find the best fitting plane to the points
            AsiPlane planeFit = new AsiPlane();
            AsiUnitVector3D vecNormal = new AsiUnitVector3D();
            // Failure is reported before any member is changed, so this circle keeps its previous
            // state.
            if (!planeFit.LeastSquares(pts, vecNormal))
                return false;

            // create a transformation matrix from the global c.s. to a local c.s. where Z is normal
            // to the planeFit and X and Y are in the plane of the plane.
            AsiTransformationMatrix tfm = new AsiTransformationMatrix();
            tfm.Origin = planeFit.Point;

            // The seed axis must not be parallel to the plane normal, or the cross product below
            // vanishes; UnitK is the fallback when the normal lies along X.
            AsiUnitVector3D vecJ = AsiUnitVector3D.UnitI;
            if (planeFit.Vector.Cross(vecJ).Length() < 1.0e-6)
                vecJ = AsiUnitVector3D.UnitK;

            // vecX is perpendicular to the normal. Crossing again gives a third axis, so together
            // with the normal they form an orthonormal frame.
            AsiUnitVector3D vecX = planeFit.Vector.Cross(vecJ);
            vecJ = vecX.Cross(planeFit.Vector);
            tfm.Matrix.SetRow(0, vecJ);
            tfm.Matrix.SetRow(1, vecX);
            tfm.Matrix.SetRow(2, planeFit.Vector);
            // After the transpose the columns are the local axes, so Multiply maps local
            // coordinates to global ones and InverseMultiply maps global to local.
            tfm.Matrix = tfm.Matrix.Transpose(); // Transpose because I want columns equal to the unit vectors

            // 2. Project the points onto this plane; transform them into the planeFit's
            // c.s. where the Z axis is normal. The Z coordinates should all be zero (small).
            AsiPoint3DCollection ptsPlane = new AsiPoint3DCollection();
            foreach (AsiPoint3D pt in pts)
                ptsPlane.Add(tfm.InverseMultiply(planeFit.Project(pt)));

            // the planar circle fit has 3 parameters (I will solve for): cx, cy, R
            // Get an initial guess from pts centroid and average distance (could do better)
            double avgRadius = 0.0;
            // The starting centre is the local origin, which is the fitted plane's point, not the
            // centroid of the projected points.
            AsiPoint3D ptCenCirc = AsiPoint3D.Origin;

            foreach (AsiPoint3D pt in ptsPlane)
                avgRadius += ptCenCirc.Distance(pt);
            // The initial radius is the mean distance from that starting centre.
            avgRadius /= ptsPlane.Count;

            // Solving the fit via least squares iteractions 
            // Solution of A*x = b ==> A * dX = dB
            //     where A is the Jacobian matrix
            //
            //    Minimize the Distance_i = Radius_i - Radius_avg for each i
            // 
            //  The Jacobian A is:
            //   for each row i = 1 .. Number of Points:
            //  | -(Xi-Xcen) / Distan, -(Yi-Ycen) / Distan, 1.0 |
            //
            //  The constant vector B is:
            //   {Distan[i] - Radius_avg} for each i
            // 
            //
            //   x = the guess
            
            AsiPoint3D ptCenWorking = AsiPoint3D.Origin;
            int idx = 0;
            for (idx = 0; idx < MAX_LOOPS; ++idx)
            {
                // Build the A and B matrices
                AsiMatrix A = new AsiMatrix(ptsPlane.Count, 3);
                AsiVectorN b = new AsiVectorN(ptsPlane.Count);

                // fill them
                for (int i = 0; i < ptsPlane.Count; ++i)
                {
                    AsiVector3D vecRowA = new AsiVector3D(ptCenWorking, ptsPlane[i]);
                    // Z is zeroed before unitizing so the direction is taken in the plane only; K
                    // is then reused as the radius column, set to 1.
                    vecRowA.K = 0.0;
                    vecRowA.UnitizeThis();
                    vecRowA.K = 1.0;
                    A.SetRow(i, vecRowA);
                    // Each residual is scaled by its weight, but the row of A is not, so the
                    // weights act on b only.
                    b[i] = (ptCenWorking.Distance2D(ptsPlane[i]) - avgRadius) * weights[i];
                }

                // solve it
                AsiVectorN delt = new AsiVectorN(3);
                // The delt vector allocated on the line above is discarded; a null result means
                // the QR solve failed.
                delt = A.SolveQrDecomposition(b);
                if (delt == null)
                    return false;

                // update the solution
                ptCenWorking.X += delt[0];
                ptCenWorking.Y += delt[1];
                // The third unknown is the radius correction, so avgRadius ends the loop as the
                // fitted radius.
                avgRadius += delt[2];

                // check if we've converged
                if (delt.Length() < CIRCLE_FIT_EPSILON)
                    break;
            }

            // get back to the original c.s.
            Center = tfm.Multiply(ptCenWorking);
            Radius = avgRadius;
            Normal = planeFit.Vector;

            // fill the LSQ structure with the best fit results
            FillLeastSquaresStats(pts, stats, vecErrs);

            // This returns false only when every iteration ran without the step dropping below
            // CIRCLE_FIT_EPSILON.
            return idx != MAX_LOOPS;
        }

        /// <summary>
        /// Least Squares Circle fit to a collection of AsiPoint3D's, in 3-space; the residuals are computed as orthogonal distances.
        /// </summary>
        /// <param name="pts">A collection of AsiPoint3D's.</param>
        /// <param name="stats">if not null, the AsiStat object to which to add fit statistics</param>
        /// <param name="vecErrs">if not null, the AsiVectorN object to which to add the distances from the pts to the fit.</param>
        /// <returns>true if the fit was successful, false otherwise.</returns>
        /// <remarks>
        /// The approach is to set up the residuals as differences in the radial coordinate, and solve
        /// a downdated linear system of equations to minimize the sum of the squares of the ortho dists. 
        /// of the points to the circles. See document "3D LSQ fit to circle.pdf"
        /// </remarks>
        public bool LeastSquares3D(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN vecErrs)
        {
            // Unlike LeastSquares, this fits the centre, the normal and the radius together, using
            // full 3D residuals.
            CircleFit3D circFitter = new CircleFit3D(pts);
            // The solver writes its result into this circle even when it reports failure.
            bool bSolved = circFitter.Solve(this);

            // fill the LSQ structure with the best fit results (distance from pts to circle)
            FillLeastSquaresStats(pts, stats, vecErrs);

            return bSolved;
        }
        
        #endregion

        #region Member Variables

        // The plane containing the circle.
        private AsiPlane _pln;

        // The circle's radius.
        private double _rRadius;

        #endregion
    }
}
