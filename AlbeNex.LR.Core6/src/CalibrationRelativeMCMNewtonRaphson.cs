/*
 * Fits relative MCM calibration deltas with a Newton-Raphson solver over a list of control points.
 * On each FillFunc call the trial vector is written into the shared parameters object, and then
 * every control point returns its residuals. A point with a partner adds three coordinate
 * differences, and every point adds one distance error. RMS reads the same residuals using
 * whatever deltas the parameters object holds at that time.
 */
using System.Collections.Generic;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core6
{
    internal class CalibrationRelativeMCMNewtonRaphson : AsiNewtonRaphsonSolver
    {
        List<CalibrationRelativeMCMControlPt> _controlPtList;
        private const double CALIBRATION_STOP_CONDITION = 1.0e-7;	// 0.0001 micron
        private const int CALIBRATION_MAX_NEWTON_LOOPS = 200;
        private CalibrationRelativeMCMParameters _parameters;

        public CalibrationRelativeMCMNewtonRaphson(int numEqns, CalibrationRelativeMCMParameters parameters, List<CalibrationRelativeMCMControlPt> controlPtList)
            : base(numEqns, parameters.NbSolves(),
            CALIBRATION_STOP_CONDITION, CALIBRATION_MAX_NEWTON_LOOPS, true, new AsiJacobianAndFCol())
        {
            _controlPtList = controlPtList;
            _parameters = parameters;
        }

        /// <summary>
        /// Does not call SetDeltas, so the result reflects the deltas set by the last FillFunc
        /// call.
        /// </summary>
        public double RMS()
        {
            AsiStat stat = new AsiStat();
            for (int i = 0; i < _controlPtList.Count; ++i)
            {
                double distError = 0.0;
                double dx = 0.0;
                double dy = 0.0;
                double dz = 0.0;
                if (_controlPtList[i].CalculateErrorValues(_parameters, out distError, out dx, out dy, out dz))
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

        public override AsiVectorN FillFunc(AsiVectorN x)
        {   // solution equations - the xData and yData meansurements
            // numEqns must equal three times the number of partnered points plus the number of all
            // points; for example, 4 points with 2 partners give 10.
            AsiVectorN Y = new AsiVectorN(this.NumberOfEquations);

            // Must run before the loop, because CalculateErrorValues computes compensated points
            // from these deltas.
            _parameters.SetDeltas(x);

            int equationNum = 0;
            for (int ctlIndx = 0; ctlIndx < _controlPtList.Count; ++ctlIndx)
            {
                double distError = 0.0;
                double dx = 0.0;
                double dy = 0.0;
                double dz = 0.0;
                if (_controlPtList[ctlIndx].CalculateErrorValues(_parameters, out distError, out dx, out dy, out dz))
                {
                    Y[equationNum] = dx;      // x_actual - x_partner
                    ++equationNum;

                    Y[equationNum] = dy;      // y_actual - y_partner
                    ++equationNum;

                    Y[equationNum] = dz;      // z_actual - z_partner
                    ++equationNum;
                }
                // Every control point contributes a distance residual, whether or not it has a
                // partner.
                Y[equationNum] = distError; // distance error
                ++equationNum;
            }
            return Y;  
        }
    }
}
