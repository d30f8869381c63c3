/*
 * Fits calibration parameters by Newton-Raphson so that compensated control points match their
 * true positions. FillFunc loads a candidate vector into the shared CalibrationParameters and
 * returns the stacked x, y, z residuals of every control point, which the base solver drives
 * toward zero. RMS then summarizes the residuals under whatever values the parameters currently
 * hold.
 */
using System.Collections.Generic;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    class CalibrationNewtonRaphson : AsiNewtonRaphsonSolver
    {
        List<CalibrationControlPt> _controlPtList;
        const double CALIBRATION_STOP_CONDITION = 1e-7;
        const int CALIBRATION_MAX_NEWTON_LOOPS = 200;
        CalibrationParameters _parameters;

        /// <summary>
        /// The number of unknowns comes from parameters.NbSolves(). numEqns has to match the three
        /// rows FillFunc writes per control point. The base receives a stop condition of 1e-7 and a
        /// limit of 200 loops.
        /// </summary>
        public CalibrationNewtonRaphson(int numEqns, CalibrationParameters parameters, List<CalibrationControlPt> controlPtList)
            : base(numEqns, parameters.NbSolves(), CALIBRATION_STOP_CONDITION, CALIBRATION_MAX_NEWTON_LOOPS, true, new AsiJacobianAndFCol())
        {
            _controlPtList = controlPtList;
            _parameters = parameters;
        }
        /// <summary>
        /// Pools all three axis errors of every point into one statistic, so four points feed
        /// twelve values. It uses the parameters' current state, which after solving holds the
        /// deltas from the last FillFunc call.
        /// </summary>
        public double RMS()
        {
            AsiStat stat = new AsiStat(); ;
            AsiVectorN parms = new AsiVectorN(_parameters.NbSolves());
            for (int i = 0; i < _controlPtList.Count; i++)
            {
                double e1 = 0, e2 = 0, e3 = 0;
                _controlPtList[i].CalculateErrorValues(_parameters, out e1, out e2, out e3);
                stat.AddValue(e1);
                stat.AddValue(e2);
                stat.AddValue(e3);
            }
            return stat.RMS;
        }
        public List<CalibrationControlPt> ControlPtList
        {
            get
            {
                return _controlPtList;
            }
        }
        public override AsiVectorN FillFunc(AsiVectorN x)
        {
            AsiVectorN F = new AsiVectorN(NumberOfEquations);

            // Must come before the loop, because the residuals below are computed from the
            // parameters as modified by x.
            _parameters.SetDeltas(x);
            int eqn = 0;
            // Rows are laid out point by point as x, y, z, so point i occupies entries 3i to 3i+2.
            // Four points fill entries 0 to 11.
            for (int i = 0; i < _controlPtList.Count; i++)
            {
                double e1 = 0, e2 = 0, e3 = 0;
                _controlPtList[i].CalculateErrorValues(_parameters, out e1, out e2, out e3);
                F[eqn++] = e1;
                F[eqn++] = e2;
                F[eqn++] = e3;
            }
            return F;
        }
    }
}
