/*
 * Estimates the Jacobian numerically, one row at a time, using central differences, and fills the
 * residual vector f from the per-row FillFunc(row, x) callback. Each element is perturbed and
 * evaluated separately, and progress is reported through the owning solver. Calculate returns
 * false as soon as a progress handler sets StopExecution.
 */
using System;

namespace AlbeNex.LR.MathLib
{
    [Serializable]
    internal class AsiJacobianAndF : IAsiJacobianAndF
    {
        /// <summary>
        /// Null means no progress events are fired; the solver's constructors set this back to
        /// themselves.
        /// </summary>
        private AsiNewtonRaphsonSolver _solver;
        public bool Calculate(IAsiJacobianFillFunc fillFunc, AsiVectorN x, AsiMatrix jacobian, ref AsiVectorN f, 
            ref bool userAbort)
        {
            var xx = new AsiVectorN(x);
            for (var rowCt = 0; rowCt < jacobian.NbRows; ++rowCt)
            {
                // The residual at the unperturbed point, because xx is restored after every
                // column.
                f[rowCt] = fillFunc.FillFunc(rowCt, xx);
                for (var colCt = 0; colCt < jacobian.NbCols; ++colCt)
                {
                    // The element counter is one-based across the whole matrix: row 1, column 2 of
                    // a 3x4 Jacobian reports 1*4+2+1 = 7 of 12.
                    if (_solver != null && 
                        !_solver.FireProgressEvent(AsiProgressEventArgs.AsiProgressEventState.MatrixLoad, 0, 0,
                        rowCt * jacobian.NbCols + colCt + 1, jacobian.NbRows*jacobian.NbCols, ref userAbort))
                        return false;
                    const double percentDelta = 1.0e-7;
                    // Absolute step of 1e-7 for values below 1 in magnitude, otherwise relative: x
                    // = 250 gives delta 2.5e-5. xx[colCt] still equals x[colCt] here.
                    var delta = (Math.Abs(x[colCt]) < 1.0) ? percentDelta : Math.Abs(xx[colCt])*percentDelta;
                    xx[colCt] = x[colCt] + delta;
                    var f1 = fillFunc.FillFunc(rowCt, xx);
                    xx[colCt] = x[colCt] - delta;
                    var f2 = fillFunc.FillFunc(rowCt, xx);
                    // Restoring the value ensures the next column perturbs only its own variable.
                    xx[colCt] = x[colCt];
                    // Central difference (f(x+d) - f(x-d)) / 2d, with error of order d squared.
                    jacobian[rowCt, colCt] = (f1 - f2)/(2.0*delta);
                }
            }
            return true;
        }

        public AsiNewtonRaphsonSolver Solver
        {
            set { _solver = value; }
        }
    }
}
