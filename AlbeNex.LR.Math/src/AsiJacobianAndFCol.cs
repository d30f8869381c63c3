/*
 * Estimates the Jacobian numerically, one column at a time, using central differences with the
 * vector FillFunc(x), which returns every equation at once. Each column needs two callback calls,
 * plus one more for f, instead of two calls per element as the row-wise version needs. A null
 * vector from the callback, or a stop request from a progress handler, ends Calculate with false.
 */
using System;

namespace AlbeNex.LR.MathLib
{
    [Serializable]
    internal class AsiJacobianAndFCol : IAsiJacobianAndF
    {
        private AsiNewtonRaphsonSolver _solver;

        #region IJacobianAndF Members

        public bool Calculate(IAsiJacobianFillFunc fillFunc, AsiVectorN x, AsiMatrix jacobian, ref AsiVectorN f, 
            ref bool userAbort)
        {
            var xx = new AsiVectorN(x);
            for (var colCt = 0; colCt < jacobian.NbCols; ++colCt)
            {
                // Progress is reported once per column, at that column's first element: column 2
                // of a 3-row Jacobian reports 2*3+1 = 7.
                if (_solver != null && 
                    !_solver.FireProgressEvent(AsiProgressEventArgs.AsiProgressEventState.MatrixLoad, 0, 0,
                    colCt * jacobian.NbRows + 1, jacobian.NbRows * jacobian.NbCols, ref userAbort))
                    return false;
                var rowCt = 0;
                const double percentDelta = 1.0e-7;
                // Same step rule as the row-wise version: 1e-7 absolute below magnitude 1,
                // otherwise 1e-7 times |x|.
                var delta = (Math.Abs(x[colCt]) < 1.0) ? percentDelta : Math.Abs(x[colCt]) * percentDelta;
                xx[colCt] = x[colCt] + delta;
                var f1 = fillFunc.FillFunc(xx);
                if (f1 == null)
                    return false;
                xx[colCt] = x[colCt] - delta;
                var f2 = fillFunc.FillFunc(xx);
                if (f2 == null)
                    return false;
                xx[colCt] = x[colCt];
                // The whole difference vector divided by 2·delta becomes this column's derivatives
                // for every equation.
                jacobian.AssignPartOfCol(ref rowCt, colCt, (f1 - f2) / (2.0 * delta));
            }
            // f is evaluated last, after xx has been restored to x, and it replaces the caller's
            // vector through the ref parameter.
            f = fillFunc.FillFunc(xx);
            if (f == null)
                return false;
            return true;
        }

        public AsiNewtonRaphsonSolver Solver
        {
            set { _solver = value; }
        }

        #endregion
    }
}
