using AlbeNex.LR.MathLib;
using System.Collections.Generic;

namespace AlbeNex.LR.Core5
{
    /// <summary>
    /// Derived from AsiNewtonRaphsonSolver, this object is a solver that
    /// attempts to find the root of several non-linear equations by using the
    /// Newton-Raphson method.  The equations are the error values of each
    /// calibration control point.
    /// </summary>
    class CalibrationRelativeMCMNewtonRaphson : AsiNewtonRaphsonSolver
    {

        #region Attributes
        const double CALIBRATION_STOP_CONDITION = 1E-7;
        const int CALIBRATION_MAX_NEWTON_LOOPS = 200;
        private List<CalibrationRelativeMCMControlPt> _controlPtList;
        private CalibrationRelativeMCMParameters _parameters;
        #endregion

        #region Constructor and Methods

        /// <summary>
        /// numEqns must equal the number of values FillFunc writes: one per control point plus
        /// three more for each point that has a partner.
        /// </summary>
        public CalibrationRelativeMCMNewtonRaphson(int numEqns, CalibrationRelativeMCMParameters parameters, List<CalibrationRelativeMCMControlPt> controlPtList)
            : base(numEqns, parameters.NbSolves(), CALIBRATION_STOP_CONDITION, CALIBRATION_MAX_NEWTON_LOOPS, true, new AsiJacobianAndFCol())
        {
            _controlPtList = controlPtList;
            _parameters = parameters;
        }

        /// <summary>
        /// Uses the same equations as FillFunc with the parameters as they currently stand, so call
        /// it after the solve to get the residual of the final fit.
        /// </summary>
        public double RMS()
        {
            AsiStat stat = new AsiStat();
            AsiVectorN dist = new AsiVectorN(_parameters.NbSolves());
            for (int k = 0; k < _controlPtList.Count; k++)
            {
                double distError;
                double dx;
                double dy;
                double dz;
                if (_controlPtList[k].CalculateErrorValues(_parameters, out distError, out dx, out dy, out dz))
                {
                    stat.AddValue(dx);
                    stat.AddValue(dy);
                    stat.AddValue(dz);
                }
                stat.AddValue(distError);
            }
            return stat.RMS;
        }

        public List<CalibrationRelativeMCMControlPt> ControlPtList
        {
            get { return _controlPtList; }
        }
        #endregion

        #region Method Used by Solver

        /// <summary>
        /// Calculate the delta X, Y, Z and distance error for each control point by using
        /// the uncompensated data
        /// </summary>
        /// <param name="x">calibration parameters</param>
        /// <returns>error values</returns>
        public override AsiVectorN FillFunc(AsiVectorN x)
        {
            AsiVectorN equations = new AsiVectorN(NumberOfEquations);
            // The trial vector from the solver is written into the shared parameters before any
            // error is computed, so every control point sees the same trial values.
            _parameters.SetDeltas(x);
            int index = 0;

            for (int ptIdx = 0; ptIdx < _controlPtList.Count; ptIdx++)
            {
                double distError;
                double dx;
                double dy;
                double dz;
                // Order per point is dx, dy, dz, then distError; the Jacobian columns depend on
                // this order staying fixed from call to call.
                if (_controlPtList[ptIdx].CalculateErrorValues(_parameters, out distError, out dx, out dy, out dz))
                {
                    equations[index] = dx;
                    index++;
                    equations[index] = dy;
                    index++;
                    equations[index] = dz;
                    index++;
                }
                equations[index] = distError;
                index++;
            }
            return equations;
        }
        #endregion
    }

}
