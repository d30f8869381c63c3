/*
 * Supplies residuals for a Newton-Raphson fit of a transform mapping control points onto measured
 * points. The problem has three rows per point pair and six parameters, or seven with scale. Each
 * row-wise FillFunc call rebuilds the transform from the parameter vector [tX, tY, tZ, rX, rY, rZ,
 * scale] and returns one coordinate of one point's residual.
 */
namespace AlbeNex.LR.MathLib
{
    internal class AsiTransformationSolver : AsiNewtonRaphsonSolver
    {

        #region Constructors
        // constructor
        public AsiTransformationSolver(AsiPoint3DCollection controlPts,
                                       AsiPoint3DCollection measurePts,
                                       bool fitWithScale) : base(controlPts.Count * 3,
                                                                 fitWithScale ? 7 : 6,
                                                                 TRANSFORM_STOP_CONDITION,
                                                                 TRANSFORM_MAX_NEWTON_LOOPS,
                                                                 true,
                                                                 new AsiJacobianAndF())

        {
            // The collections are held by reference, so the roles seen here are whichever ones the
            // caller had in place when constructing the solver.
            this._controlPts = controlPts;
            this._measurePts = measurePts;
            this._bFitWithScale = fitWithScale;
        }

        #endregion

        #region Methods

        public override double FillFunc(int row, AsiVectorN x)
        {
            AsiTransformationMatrix current = new AsiTransformationMatrix();
            current.Origin.XYZ(x[0], x[1], x[2]);
            current.Matrix.Rx = x[3]; current.Matrix.Ry = x[4]; current.Matrix.Rz = x[5];
            if( _bFitWithScale )
            {
                current.Matrix.Scale = x[6];
            }
            // Row r maps to point r / 3 and axis r % 3; for example, row 7 is the Y residual of
            // point 2.
            int i = row / 3;
            int j = row % 3;
            AsiPoint3D measPt = _measurePts[i];
            AsiPoint3D cntrlPt = _controlPts[i];
            // The residual is measured minus transformed control, the same difference CalcMetric
            // measures, so a perfect fit drives every row to zero.
            AsiPoint3D pos = measPt - current.Multiply(cntrlPt);
            double z = pos.Z;
            if (j == 0)
            {
                z = pos.X;
            }
            else if (j == 1)
            {
                z = pos.Y;
            }
            return z;
        }

        public override AsiVectorN FillFunc(AsiVectorN x)
        {
            return null;
        }
        #endregion

        #region Data Members

        /// <summary>
        /// Convergence threshold and iteration cap passed to the base solver.
        /// </summary>
        private static double TRANSFORM_STOP_CONDITION = 0.0000001;
        private static int TRANSFORM_MAX_NEWTON_LOOPS = 200;

        private AsiPoint3DCollection _controlPts;
        private AsiPoint3DCollection _measurePts;
        private bool _bFitWithScale;
        #endregion
    }
}
