using System;
using System.Linq;

namespace AlbeNex.LR.MathLib
{
    /// <summary>
    /// Class representing a cylinder in 3D space.
    /// </summary>
    class AsiCylinder : GeomBase, ICloneable
    {
        #region Constants and Constructors

        // The maximum number of Newton-Raphson loop iterations executed during the current LSQ cylinder fit.
        // If this number is exceeded, the LSQ solution quits.
        private const int MAX_LOOPS = 200;

        // The change in the solution that will cause the LSNR loop to stop
        private const double CYLINDER_FIT_EPSILON = 1.0e-10;

        /// <summary>
        /// Constructor
        /// </summary>
        public AsiCylinder()
        {
            // The default cylinder has unit radius and its axis along Z through the origin.
            _line = new AsiLine(AsiPoint3D.Origin, AsiUnitVector3D.UnitK);
            _rRadius = 1.0; 

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ptOnAxis">A random point on the cylinder's axis.</param>
        /// <param name="vecAxis">The axis vector of the cylinder.</param>
        /// <param name="rRadius">The cylinder's radius.</param>
        public AsiCylinder(AsiPoint3D ptOnAxis, AsiVector3D vecAxis, double rRadius)
        {
            _line = new AsiLine(ptOnAxis, new AsiUnitVector3D(vecAxis));
            _rRadius = rRadius;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a random point on the cylinder's axis.
        /// </summary>
        public AsiPoint3D Point
        {
            get { return _line.Point; }
            set { _line.Point = value; }
        }

        /// <summary>
        /// Gets or sets the cylinder's axis.
        /// </summary>
        public AsiUnitVector3D Axis
        {
            get { return _line.Vector; }
            set { _line.Vector = value; }
        }

        /// <summary>
        /// Gets or sets the cylinder's radius.
        /// </summary>
        public double Radius
        {
            get { return _rRadius; }
            set { _rRadius = value; }
        }

        #endregion Properties

        #region Functions

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>true if the instance is valid, false otherwise</returns>
        public override bool IsValid()
        {
             return _line.IsValid() && Radius > 0.0;
      }

        /// <summary>
        /// Returns the shortest distance from the cylinder to a given point.
        /// </summary>
        /// <param name="pt">A <see cref="AsiPoint3D"/> whose distance to the cylinder is to be calculated.</param>
        /// <returns>the distance from the point to the cylinder.</returns>
        public override double Distance(AsiPoint3D pt)
        {
            if (!IsValid()) return double.NaN;
            // The distance is the absolute difference between the axis distance and the radius.
            return System.Math.Abs(_line.Distance(pt) - Radius);
        }

        /// <summary>
        /// Returns the signed distance from the cylinder to a given point. Positive when the
        /// point is outside the cylinder.
        /// </summary>
        /// <param name="pt">A <see cref="AsiPoint3D"/> whose distance to the cylinder is to be calculated.</param>
        /// <returns>the signed distance from the point to the cylinder.</returns>
        public double SignedDistance(AsiPoint3D pt)
        {
            if (!IsValid()) return double.NaN;
            return _line.Distance(pt) - Radius;
        }

        /// <summary>
        /// Finds the closest point on the cylinder's surface to a given point.
        /// </summary>
        /// <param name="pt">A <see cref="AsiPoint3D"/> for which closest point is to be found.</param>
        /// <returns>the <see cref="AsiPoint3D"/> representing the closest point on the cylinder.</returns>
        public override AsiPoint3D ClosestPoint(AsiPoint3D pt)
        {
            if (!IsValid()) return null;
            AsiPoint3D ptLin = _line.Project(pt);

            // create a vector from the point on the line to pt; unitize it;
            // find the closest point by moving Radius units in that direction
            AsiVector3D vecL2P = new AsiVector3D(ptLin, pt);
            vecL2P.UnitizeThis();
            // A point lying on the axis has no radial direction; the result then depends on how
            // UnitizeThis handles a zero vector.
            return ptLin + vecL2P * Radius;
        }

        /// <summary>
        /// Reports a string description of the geometry.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("Cylinder: point {0}, axis {1}, radius {2}",
                                    Point.ToString(), Axis.ToString(), Radius.ToString());
        }

        /// <summary>
        /// Performs a deep copy
        /// </summary>
        /// <returns>A deep copy of this AsiCylinder.</returns>
        public object Clone()
        {
            AsiCylinder cyl = new AsiCylinder();
            ICloneable lineSrc = _line;
            if (lineSrc != null)
                cyl._line = lineSrc.Clone() as AsiLine;
            cyl.Radius = Radius;
            return cyl;
        }

        /// <summary>
        /// Calculates the least squares fit of a cylinder to a collection of points, and returns the cylinder created.  In the event of a failed
        /// fit, the cylinder created is returned with a radius -1.0.
        /// </summary>
        /// <param name="pts">The collection of points to which to fit a cylinder.</param>
        /// <returns>an AsiCylinder.</returns>
        public static AsiCylinder LSQ(AsiPoint3DCollection pts)
        {
            AsiCylinder cyl = new AsiCylinder();

            // if we've failed, return a cylinder that is invalid
            if (cyl.LeastSquares(pts))
                return cyl;

            // if the LSQ solution failed, set the radius to -1.0
            cyl.Radius = -1.0;

            return cyl;
        }

        /// <summary>
        /// Least squares fit of a cylinder to 3D data points
        /// </summary>
        /// <param name="pts">A <see cref="AsiPoint3DCollection"/> containing the points.</param>
        /// <returns>true if the fit was successful, false otherwise. </returns>
        public override bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN vecErrs)
        {
            if (pts.Count < 3) 
                return false;

            // if the number of pts is 3; just do a standard circumcenter fit
            if (pts.Count == 3)
            {
                // Three points: the axis is taken as their plane normal and the cylinder as their
                // circumscribed circle.
                AsiUnitVector3D usr = new AsiUnitVector3D(pts[0], pts[1]);
                AsiUnitVector3D svr = new AsiUnitVector3D(pts[0], pts[2]);
                Axis = usr.Cross(svr);
                // lines in the direction of usr * Axis and svr * Axis, through
                // the centroid of pts[0] and pts[i]. Intersect both lines; 
                AsiLine slnUsr = new AsiLine((pts[0] + pts[1]) / 2.0, usr.Cross(Axis));
                AsiLine slnSvr = new AsiLine((pts[0] + pts[2]) / 2.0, svr.Cross(Axis));
                // Intersect may return null for collinear points; then the radius is left
                // unchanged.
                Point = slnUsr.Intersect(slnSvr);
                if (Point != null)
                    Radius = Point.Distance(pts[0]);

                if (IsValid())
                    FillLeastSquaresStats(pts, stats, vecErrs);
                return IsValid();
            }

            // first, let's get an initial guess for the cylinder axis/circle center. 3 methods
            // are used to find the axis: a) The axis is the best fit circle's normal; b) The axis
            // is the vector from the centroid to the best fit line; c) The axis is the normal to
            // the resulting plane. 2 new initial guesses are attempted based on the solutions for 
            // a and c
            bool[] bResults = new bool[3];
            AsiCylinder[] cyls = new AsiCylinder[3];

            // fill the first pt of the array with the best fit circle.
            AsiCircle cirBestFit = new AsiCircle();
            int numCyls = 0;
                // The success flag is ignored; an unusable circle is caught later by the validity
                // checks.
                cirBestFit.LeastSquares(pts);   // get an initial guess for the operations
                cyls[numCyls++] = new AsiCylinder(cirBestFit.Center, cirBestFit.Normal, cirBestFit.Radius);

            AsiLine lineBestFit = new AsiLine();
            lineBestFit.LeastSquares(pts);

            // project all the points onto that line; find the best fit circle and use the 
            // vector from the centroid of pts to the center of the best fit circle as the cylinder axis.
            AsiPoint3D ptCloudCen = new AsiPoint3D();
            ptCloudCen.LeastSquares(pts);  // find the centroid of the data set
            AsiPlane bestFitPlane = new AsiPlane(ptCloudCen, lineBestFit.Vector);       

            // now create a set of all the points, projected onto the plane.
            AsiPoint3DCollection ptsPlane = new AsiPoint3DCollection();
            foreach (AsiPoint3D pt in pts)
                ptsPlane.Add(bestFitPlane.Project(pt));

            // get the best fit circle
            AsiCircle cirBestFitV2 = new AsiCircle();
            cirBestFitV2.LeastSquares(ptsPlane);
            // A centre at 1e8 or more from the centroid is treated as a failed circle fit and not
            // used.
            if (cirBestFitV2.Center.Distance(ptCloudCen) < 1.0e+8)
                cyls[numCyls++] = new AsiCylinder(cirBestFitV2.Center, lineBestFit.Vector, cirBestFitV2.Radius);

            // find the axis for the cylinder - the normal to the plane through the
            // centroid of all 3 circles
            if (cirBestFit.IsValid())
            {
                // The third candidate axis is perpendicular to both the line direction and the
                // circle normal.
                AsiUnitVector3D normTest = lineBestFit.Vector.Cross(cirBestFit.Normal);
                if (normTest.IsValid())
                    cyls[numCyls++] = new AsiCylinder(cirBestFit.Center, normTest, cirBestFit.Radius);
            }

            AsiStat[] statsF = new AsiStat[numCyls];
            for (int i = 0; i < numCyls; ++i)
            {
                statsF[i] = new AsiStat();
                // Perform a least squares fit of the initial estimate using the queued data points.
                // Make sure that you have no more than MAX_LOOPS iterations during the iteration, and be sure to stop
                // when the computed result is found to vary from the preceeding iteration by less than or equal to
                // CYLINDER_FIT_EPSILON.
                if (cyls[i] != null)
                {
                    bResults[i] = cyls[i].LSQSolve(pts);
                    if (bResults[i])
                        cyls[i].FillLeastSquaresStats(pts, statsF[i], null);
                }
            }

            // figure out which one is best
            AsiCylinder lsqC = null;
            double min = double.MaxValue;
            for (int i = 0; i < numCyls; ++i)
            {
                // Only indices below numCyls are considered, so unfilled slots are skipped.
                if (bResults[i] && statsF[i].SSQ < min)
                {
                    lsqC = cyls[i];
                    min = statsF[i].SSQ;
                }
            }

            // if the LSQ solution failed, return false
            if (lsqC == null)
                return false;

            // move the data from lsqC into this cylinder
            Point = lsqC.Point;
            Axis = lsqC.Axis;
            Radius = lsqC.Radius;

            FillLeastSquaresStats(pts, stats, vecErrs);

            return true;
        }

        bool LSQSolve(AsiPoint3DCollection pts) // there is no LSQ fit weighting used by this class.
        {
            AsiTransformationMatrix matTfm;

            int ctr = 0;
            // loop until the delta is small enough, or until too many iterations of the loop expire 
            for (ctr = 0; ctr < MAX_LOOPS; ++ctr)
            {
                // transform colCloud and the current cylinder so that the cylinder axis is aligned with the
                // z axis and passes through (0,0,0). Use this to fill the rows of the downdated matrices.

                // This is a 2-step transformation:
                //
                // Step 1: translate global origin to the cylinders point
                // Step 2: use the cylinder axis, g2, and the global Z axis, g3, as a pivot axis,
                //         and rotate the global c.s. about g2 x g3 until the cylinder axis aligns
                //         with the global z axis; then transform the translation origin to the
                //         "new" global c.s.
                //
                AsiCylinder cylTfm;
                AsiPoint3DCollection ptsTfm = TransformToOrigin(pts, this, out cylTfm, out matTfm);

                // Step 3: Fill up the matrices for solving the problem.
                // Set up the A and B matrices for the least squares fit
                AsiMatrix matLSA = new AsiMatrix(pts.Count, 5);   // 5 parameters for a cylinder
                AsiVectorN vecLSb = new AsiVectorN(pts.Count);

                // A and b are sized to match the number of data pts
                for (int i = 0; i < pts.Count; ++i)
                {
                    AsiVectorN vecRow = LSQFillRow(cylTfm, ptsTfm[i]);
                    matLSA.SetRow(i, vecRow);
                    // The negated signed distance is the residual that the correction step drives
                    // toward zero.
                    vecLSb[i] = -(cylTfm.SignedDistance(ptsTfm[i]));
                }

                // solve these equations
                AsiVectorN vecLSDelta = new AsiVectorN(5);
                vecLSDelta = matLSA.SolveQrDecomposition(vecLSb);
                if (vecLSDelta == null)
                    return false;

                // Update the current working Cylinder; not worrying about convergence meanwhile
                // (remember, we're working in the transformed c.s. so the orientation is not where
                // it needs to be.) Update some of the cylinders properties

                AsiPoint3D Ac1 = new AsiPoint3D(vecLSDelta[0], vecLSDelta[1], -vecLSDelta[0] * vecLSDelta[2] -
                                                            vecLSDelta[1] * vecLSDelta[3]);
                Point = matTfm.Multiply(Ac1);
                AsiVector3D Ac2 = new AsiVector3D(vecLSDelta[2], vecLSDelta[3], 1.0);
                Axis = new AsiUnitVector3D(matTfm.Matrix.Multiply(Ac2));
                // Point, Axis and Radius of this cylinder are overwritten every pass, even if the
                // fit fails later.
                Radius = Radius + vecLSDelta[4];

                if (!IsValid() || vecLSDelta.Length() < CYLINDER_FIT_EPSILON)
                    break;
            }
            // reset the origin to be the point on the axis closest to the centroid
            if (IsValid())
                Point = _line.Project(AsiPoint3D.LSQ(pts));

            return IsValid() && ctr != MAX_LOOPS;
        }

        AsiPoint3DCollection TransformToOrigin(AsiPoint3DCollection pts, AsiCylinder cylWorking, out AsiCylinder cylTfm 
            ,out AsiTransformationMatrix matTfm)
        {
            // build a constant transformation matrix to be used throughout the iteration that
            // takes the Cylinder's axis point onto the origin and rotates it (the cylinder's axis)
            // so that it points down a z axis.
            // This is a two-step transformation:
            //
            // Step 1: translate global origin to cylWorking location
            // Step 2: rotate so that the positive z axis lies along the original cylinder's axis
            //         1) rotate about the z axis until the x-axis is aligned with the 
            //            new x-axis
            //         2) rotate about the x axis so that the z axis is aligned with the
            //            cyl axis
            //
            matTfm = new AsiTransformationMatrix();
            matTfm.Origin = cylWorking.Point;

            // This statement is used to prevent Step 1 from choosing
            // a new I vector that is parallel to the old I vector.
            AsiUnitVector3D vecJ = AsiUnitVector3D.UnitI;
            // The seed axis is swapped when nearly parallel to the cylinder axis, so the cross
            // product below stays nonzero.
            if (cylWorking.Axis.Cross(vecJ).Length() < 1.0e-6)
                vecJ = AsiUnitVector3D.UnitK;
 
            AsiUnitVector3D vecX = cylWorking.Axis.Cross(vecJ); // x-axis of this
            vecJ = vecX.Cross(cylWorking.Axis);                        // y-axis of this
            matTfm.Matrix.SetRow(0, vecJ);
            matTfm.Matrix.SetRow(1, vecX);
            // The local +Z is the cylinder axis, unlike the cone, which uses the negated axis.
            matTfm.Matrix.SetRow(2, cylWorking.Axis);
            matTfm.Matrix = matTfm.Matrix.Transpose();  // TRanspose: I want the columns to be the unit vectors

            // transform all the data so that the Z axis aligns with this cylinder axis
            // and the origin is that point
            AsiPoint3DCollection ptsTfm = new AsiPoint3DCollection();
            foreach (AsiPoint3D pt in pts)
            {
                ptsTfm.Add(matTfm.InverseMultiply(pt));
            }

            // create a cylinder that is equivalent to the working cylinder
            cylTfm = new AsiCylinder();
            cylTfm.Point = matTfm.InverseMultiply(cylWorking.Point);
            // In working coordinates the axis comes out along +Z and the point at the origin.
            cylTfm.Axis = new AsiUnitVector3D(matTfm.Matrix.Transpose().Multiply(cylWorking.Axis));  // z-axis vector of this
            cylTfm.Radius = cylWorking.Radius;

            return ptsTfm;
        }

        AsiVectorN LSQFillRow(AsiCylinder cyl, AsiPoint3D pt)
        {
            AsiVectorN vec = new AsiVectorN(5);
            double rDistToCyl = cyl._line.Distance(pt);
            // A data point on the working axis has zero distance and yields non-finite entries
            // here.
            vec[0] = -pt.X / rDistToCyl;
            vec[1] = -pt.Y / rDistToCyl;
            vec[2] = -pt.X * pt.Z / rDistToCyl;
            vec[3] = -pt.Y * pt.Z / rDistToCyl;
            vec[4] = -1.0;

            return vec;
        }

        #endregion

        #region Member Variables

        AsiLine _line;  // axis of cylinder; and a point on it
        double _rRadius;    // the radius of the cylinder

        #endregion
    }
}
