using System.Linq;

namespace AlbeNex.LR.MathLib
{
    // A class for performing least squares fit of a circle to 3D points.
    class CircleFit3D : AsiNewtonRaphsonSolver
    {
        /// <summary>
        /// The convergence tolerance handed to the base Newton–Raphson solver.
        /// </summary>
        const double STOP_CONDITION = 1.0e-7;
        const int MAX_NEWTON_LOOPS = 200;

        AsiPoint3DCollection _pts;

        // solving for dX:
        //  A * dX = dC
        // where A is the Jacobian matrix (4n+1)-by-7, where n is the number of points. For each
        // point, i, there are 4 rows; the last row constrains the length of the normal.
        //
        //  7 Parameters:
        //   -- (3): center point of circle
        //   -- (3): axis of circle normal
        //   -- (1): radius of circle
        //
        // The "constant" vector holds, for each point i:
        //
        //  | B |
        //  | C |
        //  | D |
        //  | E |
        // 
        // B = distance from point_i to the circle
        // C = point_i.X - ptCenter.X - U_i.I * Radius
        // D = point_i.Y - ptCenter.Y - U_i.J * Radius
        // E = point_i.Z - ptCenter.Z - U_i.K * Radius
        //
        // where U_i is the unit vector from the center towards point_i projected onto the circle's plane,
        // followed by the length of the normal minus 1.

        public CircleFit3D(AsiPoint3DCollection pts) :
            base(pts.Count * 4 + 1, 7, STOP_CONDITION, MAX_NEWTON_LOOPS, true, new AsiJacobianAndFCol()) 
        {
            _pts = pts;
        }

        public bool Solve(AsiCircle circ)
        {
            AsiVectorN vecGuess = GenerateGuess();
            // The guess vector is passed by ref and holds the solution afterward. The meaning of
            // the two integer arguments is defined by the base solver.
            bool bSolved = Solve(ref vecGuess, 1, 1);

            circ.Center = new AsiPoint3D(vecGuess[0], vecGuess[1], vecGuess[2]);
            // The normal is rebuilt as a unit vector, so any drift in its length is removed when
            // it is stored.
            circ.Normal = new AsiUnitVector3D(vecGuess[3], vecGuess[4], vecGuess[5]);
            circ.Radius = vecGuess[6];

            return bSolved;
        }

        AsiVectorN GenerateGuess()
        {
            // generate an initial guess for the circle fit

            // best fit plane gives the normal
            AsiPlane planeFit = new AsiPlane();
            AsiUnitVector3D unitVec = new AsiUnitVector3D();
            // The return value is ignored; a failed plane fit leaves whatever normal planeFit
            // holds by default.
            planeFit.LeastSquares(_pts, unitVec);

            // create the guess
            AsiVectorN vecGuess = new AsiVectorN(7);

            // center point guess = centroid
            AsiPoint3D ptCentroid = new AsiPoint3D();

            for (int i = 0; i < _pts.Count; ++i)
                ptCentroid += _pts[i];
            // This divides by the point count, so an empty collection yields NaN coordinates.
            ptCentroid /= _pts.Count;

            // get the average radius

            double radiusAvg = 0.0;

            for (int i = 0; i < _pts.Count; ++i)
                radiusAvg += ptCentroid.Distance(_pts[i]);
            radiusAvg /= _pts.Count;

            vecGuess[0] = ptCentroid.X;
            vecGuess[1] = ptCentroid.Y;
            vecGuess[2] = ptCentroid.Z;
            vecGuess[3] = planeFit.Vector.I;
            vecGuess[4] = planeFit.Vector.J;
            vecGuess[5] = planeFit.Vector.K;
            vecGuess[6] = radiusAvg;

            return vecGuess;
        }

        public override AsiVectorN FillFunc(AsiVectorN x)
        {
            // The layout must match the base constructor: four entries per point, then one last
            // entry.
            AsiVectorN rhs = new AsiVectorN(NumberOfEquations);

            int cnter = 0;
            AsiPoint3D ptCen = new AsiPoint3D(x[0], x[1], x[2]);
            // Building a unit vector here normalizes the trial normal. That is why the length
            // constraint is needed as its own residual.
            AsiPlane plnCirc = new AsiPlane(ptCen, new AsiUnitVector3D(x[3], x[4], x[5]));
            double radius = x[6];

            foreach (AsiPoint3D pt in _pts)
            {
                AsiPoint3D ptC = plnCirc.Project(pt);

                AsiVector3D vecR = new AsiVector3D(ptCen, ptC);
                // A point that projects onto the centre has no radial direction; the result
                // depends on how UnitizeThis handles a zero vector.
                vecR.UnitizeThis();

                AsiPoint3D ptIRTrue = ptCen + vecR * radius;
                double distToCir2 = ptIRTrue.Distance(pt);

                // The distance equals the length of the next three components and is always
                // nonnegative.
                rhs[cnter++] = distToCir2;
                rhs[cnter++] = (pt.X - ptIRTrue.X);
                rhs[cnter++] = (pt.Y - ptIRTrue.Y);
                rhs[cnter++] = (pt.Z - ptIRTrue.Z);
            }
            // the last element of the vector is the deviation of the length of the
            // circle's normal from 1.
            AsiVector3D vecNormal = new AsiVector3D(x[3], x[4], x[5]);
            // This constraint pins the normal to unit length; without it the normal's scale would
            // be left undetermined.
            rhs[cnter++] =  vecNormal.Length() - 1.0; 

            return rhs;
        }
}
}
