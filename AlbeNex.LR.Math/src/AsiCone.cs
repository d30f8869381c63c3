using System;
using System.Linq;

namespace AlbeNex.LR.MathLib
{
    /// <summary>
    /// Class representing a cone in 3D space.
    /// </summary>
    class AsiCone : GeomBase, ICloneable
    {
        #region Constants and Constructors

        // The maximum number of Newton-Raphson loop iterations executed during the current LSQ cone fit.
        // If this number is exceeded, the LSQ solution quits.
        private const int MAX_LOOPS = 2000;

        // The change in the solution that will cause the LSNR loop to stop
        private const double CONE_FIT_EPSILON = 1.0e-10;

        /// <summary>
        /// Constructor
        /// </summary>
        public AsiCone()
        {
            // The default cone has its apex at the origin and opens along +Z with a 45 degree half
            // angle.
            _line = new AsiLine(AsiPoint3D.Origin, AsiUnitVector3D.UnitK);
            // Pi/4 lies inside the valid range [0, pi/2).
            _rPsi = Math.PI / 4.0;  // 45 degree half angle
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ptApex">The point of the cone.</param>
        /// <param name="vecAxis">The axis vector of the cone.</param>
        /// <param name="rPsi">The half angle in radians of the cone.</param>
        public AsiCone(AsiPoint3D ptApex, AsiVector3D vecAxis, double rPsi)
        {
            _line = new AsiLine(ptApex, new AsiUnitVector3D(vecAxis));
            _rPsi = rPsi;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the cone's apex point.
        /// </summary>
        public AsiPoint3D Apex
        {
            get { return _line.Point; }
            set { _line.Point = value; }
        }

        /// <summary>
        /// Gets or sets the cone's axis.
        /// </summary>
        public AsiUnitVector3D Axis
        {
            get { return _line.Vector; }
            set { _line.Vector = value; }
        }

        /// <summary>
        /// Gets or sets the cone's psi angle [in radians].
        /// </summary>
        public double Psi
        {
            get { return _rPsi; }
            set
            {
                // The Psi setter keeps the half angle in [0, pi/2). LSQSolve folds the angle into
                // this range before assigning it, because a value outside it would throw here.
                if (value < 0 || value >= Math.PI / 2.0)
                    throw new ArithmeticException("half cone angle must be between 0 and PI/2");
                _rPsi = value;
            }
        }
        #endregion Properties

        #region Functions

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>true if the instance is valid, false otherwise</returns>
        public override bool IsValid()
        {
            // This checks _rPsi directly, so it agrees with the Psi setter's range.
            return _line.IsValid() && _rPsi >= 0 && _rPsi < (Math.PI / 2.0);
        }

        /// <summary>
        /// Returns the shortest distance from the cone to a given point.
        /// </summary>
        /// <param name="pt">A <see cref="AsiPoint3D"/> whose distance to the cone is to be calculated.</param>
        /// <returns>the distance from the point to the cone.</returns>
        public override double Distance(AsiPoint3D pt)
        {
            // An invalid cone gives NaN rather than a distance.
            if (!IsValid()) return double.NaN;
            return System.Math.Abs(SignedDistance(pt));
        }

        /// <summary>
        /// Returns the signed distance from the cone to a given point. Positive when the
        /// point is outside the cone.
        /// </summary>
        /// <param name="pt">A <see cref="AsiPoint3D"/> whose distance to the cone is to be calculated.</param>
        /// <returns>the signed distance from the point to the cone.</returns>
        public double SignedDistance(AsiPoint3D pt)
        {
            if (!IsValid()) return double.NaN;
            double rDistLine = _line.Distance(pt);
            AsiPlane pln = new AsiPlane(Apex, Axis);
            double rDistPlane = pln.Distance(pt);
            // The distance to the axis is scaled by cos(psi) and the height above the apex plane
            // by sin(psi). Example: psi = 45 degrees, axis distance 2, height 2 gives 0, a point
            // on the surface.
            return rDistLine * Math.Cos(Psi) - rDistPlane * Math.Sin(Psi);
        }

        /// <summary>
        /// Finds the closest point on the cone to a given point.
        /// </summary>
        /// <param name="pt">A <see cref="AsiPoint3D"/> for which closest point is to be found.</param>
        /// <returns>the <see cref="AsiPoint3D"/> representing the closest point on the cone.</returns>
        public override AsiPoint3D ClosestPoint(AsiPoint3D pt)
        {
            if (!IsValid()) return null;
            // At the apex the direction from the apex is undefined, so the apex itself is
            // returned.
            if (pt.Distance(Apex) < 10.0e-9)
                return new AsiPoint3D(Apex);

            AsiUnitVector3D vecAp = new AsiUnitVector3D(Apex, pt);
            AsiUnitVector3D vecPerp = vecAp.Cross(Axis);

            // if the point is above (or below the apex) then the resulting cross product
            // will be bad
            if (vecPerp.Length() < 10.0e-9)
            {
                if (Axis.Cross(AsiUnitVector3D.UnitI).Length() < 10.0e-9)
                    vecPerp = Axis.Cross(AsiUnitVector3D.UnitK);
                else
                    vecPerp = Axis.Cross(AsiUnitVector3D.UnitI);
            }

            AsiPlane plane = new AsiPlane(pt, vecPerp); // perpendicular to line AP
            // vecPerpL is perpendicular to the axis and lies in the plane containing the axis and
            // pt.
            AsiUnitVector3D vecPerpL = Axis.Cross(plane.Vector);
            AsiVector3D vecPsiDAxis = new AsiVector3D(Axis);
            AsiVector3D vecPerp2 = new AsiVector3D(vecPerpL);
            vecPsiDAxis *= Math.Cos(Psi);
            vecPerp2 *= Math.Sin(Psi);
            // The two generators in that plane lie at +psi and -psi from the axis.
            AsiUnitVector3D vec1 = new AsiUnitVector3D(vecPerp2.I + vecPsiDAxis.I, vecPerp2.J + vecPsiDAxis.J, vecPerp2.K + vecPsiDAxis.K);
            vecPerp2 = -vecPerpL;
            vecPerp2 *= Math.Sin(Psi);
            AsiUnitVector3D vec2 = new AsiUnitVector3D(vecPerp2.I + vecPsiDAxis.I, vecPerp2.J + vecPsiDAxis.J, vecPerp2.K + vecPsiDAxis.K);
            // lines from the apex along the two cone surface lines in the plane
            // containing the axis and the point 'pt' - this is psuedo 1
            AsiLine pseudo1 = new AsiLine(Apex, vec1);
            // psuedo2
            AsiLine pseudo2 = new AsiLine(Apex, vec2);

            // Only the nearer of the two generators is used, and pt is projected onto it as an
            // infinite line.
            return pseudo1.Distance(pt) < pseudo2.Distance(pt) ? pseudo1.Project(pt) : pseudo2.Project(pt);
        }

        /// <summary>
        /// Reports a string description of the geometry.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("Cone: apex{0}, axis {1}, psi {2:R}",
                                    Apex.ToString(), Axis.ToString(), Psi.ToString());
        }

        /// <summary>
        /// Performs a deep copy
        /// </summary>
        /// <returns>A deep copy of this AsiCone.</returns>
        public object Clone()
        {
            AsiCone con = new AsiCone();
            ICloneable lineSrc = _line;
            if (lineSrc != null)
                con._line = lineSrc.Clone() as AsiLine;
            // Psi goes through its range-checked setter, so the source angle must already be
            // valid.
            con.Psi = Psi;
            return con;
        }
        /// <summary>
        /// Calculates the least squares fit of a cone vto a collection of points, and returns the cone created. In the event of a failed
        /// fit, the cone created is returned with a bad apex point.
        /// </summary>
        /// <param name="pts">The collection of points to which to fit a cone.</param>
        /// <returns>an AsiCone.</returns>
        public static AsiCone LSQ(AsiPoint3DCollection pts)
        {
            
            AsiCone cone = new AsiCone();

            // if we've failed, return a cone that is invalid
            if (cone.LeastSquares(pts))
                return cone;

            // A failed fit is marked by a NaN apex. That makes _line invalid, assuming
            // AsiLine.IsValid rejects NaN coordinates.
            cone._line.Point = new AsiPoint3D(double.NaN, double.NaN, double.NaN);

            return cone;
        }


        #endregion

        #region Member Variables

        // The geometric building blocks of a cone
        AsiLine _line;  // axis of cone; and a point on it
        double _rPsi;    // the angle of the cone

        #endregion

        #region Least Squares

        /// <summary>
        /// Least squares fit of a cone to 3D data points
        /// </summary>
        /// <param name="pts">A <see cref="AsiPoint3DCollection"/> containing the points.</param>
        /// <param name="stats">The <see cref="AsiStat"/> that maintains the statistics about how well we fit the points.</param>
        /// <param name="vecErrs">A vector that will contain the distance from each point to the cone.</param>
        /// <returns>whether the fit was successful.</returns>
        /// <remarks>
        /// <para>The linear sets of equations intuitively result from "continuing" the math
        /// introduced for the cylinder LSQ fit. That is, there are additional unknowns representing
        /// the half-angle of the cone, and the z-component of the axis of the cone (after transformation
        /// that moves the point that represents the closest pt on the current approximating cone
        /// to the origin, and then rotates the cone such that this point lies on the z-axis.) 
        /// At convergence, and back in the original c.s., X/Y/Z will be the point on the current 
        /// surface closest to the approximating
        /// cone's axis. Also, it seems we must initialize the cone differently for different
        /// data. Generate initial guesses, do the LSQ fits on several cones, and choose the 
        /// one with the smallest std. dev.
        /// </para>
        /// <para>
        /// Special note: this procedure does not always result in convergence. In some cases
        /// the solver may produce something that looks like a solution and declares convergence,
        /// but the result is wrong (e.g. a negative Z value for the apex when the data shows a positive
        /// Z value for the apex.). Because of this, we run 3 different LSQ fits; one with different
        /// normals for the starting cone axis; and pick the cone with the smallest error. Seems to work.
        /// </para>
        /// </remarks>
        public override bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN vecErrs)
        {
            // At least five points are required; the iteration solves for six parameters per step.
            if (pts.Count < 5)
                return false;

            // generate an 3 initial guess for the cone axis
            AsiCone[] cones = GenInitialGuesses(pts);
            AsiStat[] statsF = new AsiStat[cones.Length];
            bool[] bResults = new bool[cones.Length];

            // fit each of the cones; make a note of the fitted axis vector; it should be different
            // for all 3 of the cones
            for (int i = 0; i < cones.Length; ++i)
            {
                bResults[i] = false;
                statsF[i] = new AsiStat();
                // Perform a least squares fit of the initial estimate using the queued data points.
                // Make sure that you have no more than 2000 iterations during the iteration, and be sure to stop
                // when the computed result is found to vary from the preceeding iteration by less than or equal to
                // 1E-10.
                if (cones[i] != null)
                {
                    // Each guess is solved in place, so the array ends up holding the fitted
                    // cones.
                    bResults[i] = cones[i].LSQSolve(pts);
                    if (bResults[i])
                        cones[i].FillLeastSquaresStats(pts, statsF[i], null);
                }
            }

            // figure out which one is best
            AsiCone lsqC = null;
            double min = double.MaxValue;
            for (int i = 0; i < cones.Length; ++i)
            {
                // The lowest sum of squares among the fits that converged wins. If every fit
                // fails, lsqC stays null.
                if (bResults[i] && statsF[i].SSQ < min)
                {
                    lsqC = cones[i];
                    min = statsF[i].SSQ;
                }
            }

            // if the LSQ solution failed, return false
            if (lsqC == null) return false;

            // move the data from lsqC into this cone
            Apex = lsqC.Apex;
            Axis = lsqC.Axis;
            // Psi is assigned last through its checked setter; LSQSolve has already folded it into
            // range.
            Psi = lsqC.Psi;

            FillLeastSquaresStats(pts, stats, vecErrs);
            return true;
        }

        bool LSQSolve(AsiPoint3DCollection pts)
        {
            // Guess is the centroid of the data
            AsiPoint3D ptCenWorking = AsiPoint3D.LSQ(pts);
            int ctr = 0;

            // fit the cone to the data; iterate until the solution changes by
            // less than CONE_FIT_EPSILON or until MAX_LOOPS is exceeded

            for (ctr = 0; ctr < MAX_LOOPS; ++ctr)
            {
                AsiTransformationMatrix matTfm;
                double favg = 0.0;

                // find the closest point to PtCenWorking on the line; this point in the original c.s.
                // becomes the point we work with going forward. At convergence, this point is the closest 
                // point to ptCenWorking on the cone. A cone's apex cannot be its closest point.
                AsiPoint3D ptX = _line.Project(ptCenWorking);

                // c.s. move: move everything so that PtX is at the origin
                // and move the cone axis so that its direction is (0,0,-1)
                // do the same thing to the data
                AsiPoint3DCollection ptsWorking = TransformToOrigin(pts, ptX, out matTfm, out favg);

                // Set up the A and B matrices for the least squares fit
                AsiMatrix A = new AsiMatrix(pts.Count, 6);   // 6 parameters
                AsiVectorN b = new AsiVectorN(pts.Count);

                // A and b are sized to match the number of data pts
                for (int i = 0; i < pts.Count; ++i)
                {
                    // Compute each row and entry of the matrix using the following 6 parameters:
                    // 
                    // F   Average distance to the Z axis - found in TransformToOrigin
                    // E   The Z coordinate for the current row.
                    // D   Square root of the sum of the squares of the X and Y coordinates for the current row.
                    double distToCone = 0.0;
                    AsiVectorN vecrow = LSQFillRow(ptsWorking[i], favg, out distToCone);
                    A.SetRow(i, vecrow);
                    // The right-hand side is the negated residual, so the solve yields a
                    // correction that drives the residuals toward zero.
                    b[i] = -distToCone; 
                }

                // solve the equations
                AsiVectorN delt = new AsiVectorN(6);
                delt = A.SolveQrDecomposition(b);
                if (delt == null)
                    return false;

                // just in case, don't let the max delt magnitude go 
                // beyond some point
                if (delt.Length() > 1.0e+6)
                    return false;

                // Return to the original coordinate system, using the transformation Matrix computed above.

                // New point to apex vector is given by 
                //  __                 __
                //  |           0       |
                //  | Px + d * (bo + b1)|
                //  | Py + d * (ao + a1)|
                //  | Pz - a0 * X       |
                //  | - a1 * Y          |
                //  |__       0        __|
                //
                double spa = Math.Tan(Psi);
                AsiPoint3D pTemp = new AsiPoint3D(
                       delt[0] + favg * delt[2] * spa
                     , delt[1] + favg * delt[3] * spa
                     , -delt[0] * delt[2] - delt[1] * delt[3]);
                // The corrected axis point is mapped from the working frame back to global
                // coordinates.
                pTemp = matTfm.Multiply(pTemp);

                // New normal is given by vector
                //  __    __
                //  | a0  |
                //  | a1  |
                //  |__ 1__|
                //
                AsiVector3D vTemp = new AsiVector3D(-delt[2], -delt[3], -1.0);

                // new angle is given by
                // psi_i+1 = psi_i + a4
                double psiNew = Psi + delt[4];

                // move the point along the new axis to the apex of the cone with the new angle
                double magAp = -favg / Math.Tan(psiNew);
                Axis = new AsiUnitVector3D(matTfm.Matrix.Multiply(vTemp));
                // The apex is moved along the new axis before psi is folded, so a folded cone
                // keeps the same apex.
                Apex = pTemp + new AsiVector3D(Axis) * magAp;

                // bring psi into the range [0, 2 * PI)
                while (psiNew < 0)
                    psiNew += 2 * Math.PI;
                while (psiNew >= 2 * Math.PI)
                    psiNew -= 2 * Math.PI;

                // make sure the value of psi is ok; if not, fix it.
                if (psiNew > Math.PI)
                    psiNew -= Math.PI;
                if (psiNew > Math.PI / 2)
                {
                    psiNew = Math.PI - psiNew;
                    Axis = -Axis; // no change to the line's origin, since that is the apex of the cone.
                }
                // The setter would throw if psiNew were still pi/2 or more. The folding above
                // leaves it in [0, pi/2], so exactly pi/2 remains possible.
                Psi = psiNew;

                // The loop stops early if the cone has become invalid, for example through a NaN
                // apex.
                if (!IsValid() || delt.Length() < CONE_FIT_EPSILON)
                    break;
            }
            // The fit succeeds only if it converged within MAX_LOOPS and the cone is still valid.
            return IsValid() && ctr != MAX_LOOPS;
        }

        AsiPoint3DCollection TransformToOrigin(AsiPoint3DCollection pts, AsiPoint3D ptX, out AsiTransformationMatrix matTfm, out double favg)
        {
            // build a constant transformation matrix to be used throughout the iteration that
            // takes the point onto the origin ("ptX")
            // This is a 3-step transformation:
            //
            // Step 1: translate global origin to ptX
            // Step 2: rotate so that the negative z axis lies along the original cone's axis
            //         1) rotate about the z axis until the x-axis is aligned with the 
            //            new x-axis
            //         2) rotate about the x axis so that the z axis is aligned with the
            //            cone axis
            //
            matTfm = new AsiTransformationMatrix();
            matTfm.Origin = new AsiPoint3D(ptX);

            // This statement is used to prevent Step 1 from choosing
            // a new I vector that is parallel to the old I vector.

            AsiUnitVector3D vecJ = AsiUnitVector3D.UnitI;
            // The seed axis is swapped when it is nearly parallel to the axis, so the cross
            // product below stays nonzero.
            if (Axis.Cross(vecJ).Length() < 1.0e-6)
                vecJ = AsiUnitVector3D.UnitK;

            AsiUnitVector3D vecX = Axis.Cross(vecJ); // x-axis of this
            vecJ = vecX.Cross(Axis);                        // y-axis of this
            matTfm.Matrix.SetRow(0, vecX);
            matTfm.Matrix.SetRow(1, vecJ);
            // The local +Z is the negated axis, so in working coordinates the cone axis points
            // along -Z.
            matTfm.Matrix.SetRow(2, -Axis);
            matTfm.Matrix = matTfm.Matrix.Transpose();  // Transpose: I want the columns to be the unit vectors

            AsiPoint3DCollection ptsWorking = new AsiPoint3DCollection();
            favg = 0.0;
            foreach (AsiPoint3D pt in pts)
            {
                AsiPoint3D ptT = matTfm.InverseMultiply(pt);
                ptsWorking.Add(ptT);
                // favg is the mean radial distance from the working Z axis; LSQFillRow uses it as
                // the reference radius.
                favg += Math.Sqrt(ptT.X * ptT.X + ptT.Y * ptT.Y);
            }

            // Dividing by a zero count would give NaN, but LeastSquares rejects fewer than five
            // points.
            favg = favg / pts.Count;

            return ptsWorking;
        }

        AsiVectorN LSQFillRow(AsiPoint3D pt, double favg, out double rDistToCone)
        {
            AsiVectorN vec = new AsiVectorN(6);
            // cos psi
            double cp = Math.Cos(Psi);
            // sin psi
            double sp = Math.Sin(Psi);
            // distance from the z axis
            double htD = Math.Sqrt(pt.X * pt.X + pt.Y * pt.Y);
            // point's z component
            double ht = pt.Z;
            // common distance between the working cone and the working point
            rDistToCone = (htD - favg) * cp + ht * sp;
            // common factor use to fill in some of the entries in the matrix row
            double po = ht * cp - (htD - favg) * sp;
            // A point lying on the working Z axis gives htD = 0, and these entries become NaN or
            // infinite.
            vec[0] = -pt.X / htD * cp;
            vec[1] = -pt.Y / htD * cp;
            vec[2] = -pt.X * po / htD;
            vec[3] = -pt.Y * po / htD;
            vec[4] = po;
            // The last column carries the constant offset term.
            vec[5] = -1.0;

            return vec;
        }

        AsiCone[] GenInitialGuesses(AsiPoint3DCollection pts)
        {
            // compute the plane that best fits the data
            AsiPlane plnFit = new AsiPlane();
            AsiUnitVector3D unitVec = new AsiUnitVector3D();
            // The returned unitVec is used as a second axis candidate alongside the plane normal.
            plnFit.LeastSquares(pts, unitVec);

            AsiCone[] aCone = new AsiCone[3];
            aCone[0] = new AsiCone();
            aCone[0].Axis = plnFit.Vector;

            aCone[1] = new AsiCone();
            aCone[1].Axis = unitVec;

            aCone[2] = new AsiCone();
            // The third candidate is perpendicular to the first two; if they are parallel, this
            // axis degenerates.
            aCone[2].Axis = aCone[1].Axis.Cross(aCone[0].Axis);

            for (int i = 0; i < 3; ++i)
            {
                AsiPlane pTemp = new AsiPlane(plnFit.Point, aCone[i].Axis);
                // Each candidate axis is replaced by a cone built from the points seen in a plane
                // normal to that axis.
                aCone[i] = GenGuessFromPlane(pTemp, pts);
            }

            return aCone;
        }

        AsiCone GenGuessFromPlane(AsiPlane pln, AsiPoint3DCollection pts)
        {
            // make a temp list of the points but projected onto the
            // best fit plane; update avgRadius while doing it
            AsiPoint3DCollection ptsPlane = new AsiPoint3DCollection();
            double avgRadius = 0.0;
            foreach (AsiPoint3D pt in pts)
            {
                AsiPoint3D ptPlane = pln.Project(pt);
                ptsPlane.Add(ptPlane);
                // The average radius is kept as a fallback in case the circle fit fails.
                avgRadius += pln.Point.Distance(ptPlane);
            }

            // now fit a circle to the points on the surface of the plane.
            // if the fit is reasonable use it; otherwise use a high school geometry method
            AsiCircle cir = new AsiCircle();
            // A circle fit that fails, or a huge or NaN radius (which fails the less-than test),
            // falls back to a circle of the mean radius about the plane point.
            if (!cir.LeastSquares(ptsPlane) || !(cir.Radius < 1.0e+10))
            {
                avgRadius /= pts.Count;
                return GenGuessFromCircle(new AsiCircle(pln.Point, pln.Vector, avgRadius), pts);
            }

            return GenGuessFromCircle(cir, pts);
        }

        AsiCone GenGuessFromCircle(AsiCircle cir, AsiPoint3DCollection pts)
        {
            // there's always a chance that pln will intersect the cone along a couple of lines.
            // figure out if that's the case - the ratio of the average distance that the points are away 
            // from the cir will be skewed by the presence of the other line.

            // From a high school geometry text, a cone has an axis and a circular base. In this case,
            // the base is a circle; and all lines from the apex to points on the surface are tangent to 
            // a line that is coincident with the axis of the cone. The trick is to find the tangent line,
            // which can be found by projecting the data onto the cone. We can then fit a point and a vector
            // to the set of derived lines. This entire process sucks time, but hopefully it is less time
            // then iterating... we'll see.

            double psi; // half-angle of the cone
            AsiUnitVector3D unitVec; // axis of the cone
            AsiPoint3D apex;
            AsiStat stat = new AsiStat();

            foreach (AsiPoint3D pt in pts)
            {
                AsiPoint3D ptPlane = cir.ClosestPoint(pt);
                AsiVector3D vec = new AsiVector3D(ptPlane, pt);
                double mag1 = cir.Normal.Dot(vec);
                double mag2 = new AsiVector3D(cir.Center, ptPlane).Unitize().Dot(vec);

                // check for points too close to plnar circle (within 0.1 times
                // the radius) and reject
                if (Math.Abs(mag1) > cir.Radius * 0.1)
                    stat.AddValue(mag2 / mag1);
            }

            if (stat.Count == 0)
            {
                psi = System.Math.PI / 4.0;
                // With no usable points, this defaults to a 45 degree cone whose apex sits one
                // radius below the centre along the normal.
                apex = cir.Center - new AsiVector3D(cir.Normal) * cir.Radius; // points in the direction of smaller z
                unitVec = cir.Normal;
            }
            else
            {
                if (stat.Mean < 0)
                    unitVec = -cir.Normal;
                else
                    unitVec = cir.Normal;

                psi = Math.Atan(Math.Abs(stat.Mean));
                // The apex lies at a distance of radius / tan(psi) from the centre. Example:
                // radius 2 and a mean ratio of 0.5 put it 4 away along the axis.
                apex = cir.Center - new AsiVector3D(unitVec) * cir.Radius / Math.Abs(stat.Mean);
            }

            return new AsiCone(apex, unitVec, psi);
        }
        #endregion Least Squares
    }
}
