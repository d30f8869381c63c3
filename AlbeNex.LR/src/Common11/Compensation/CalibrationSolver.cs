using System;
using System.Collections.Generic;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation
{
    /// <summary>
    /// Base class for a group of parameters in ToSolve that are fitted by least squares against
    /// Residuals.
    /// </summary>
    internal abstract class CalibrationSolver
    {
        protected CalibrationSolver(string name)
        {
            Name = name;
            ToSolve = new List<string>();
        }

        protected string Name { get; }
        public List<string> ToSolve { get; protected set; }

        /// <summary>
        ///     Returns a vector of the residuals for the solver.
        /// </summary>
        /// <param name="scannerModel">The scanner model.</param>
        /// <returns>Returns a vector of the residuals for the solver.</returns>
        public abstract double[] Residuals(ScannerModel scannerModel);

        /// <summary>
        ///     Solves the model passed in.
        /// </summary>
        /// <param name="scannerModel">The model to be solved.</param>
        /// <param name="removeOutliers">Whether outliers may be removed.</param>
        /// <returns>Was solved.</returns>
        public abstract bool Solve(ScannerModel scannerModel, bool removeOutliers);

        /// <summary>
        ///     Returns the named results of the solver.
        /// </summary>
        /// <param name="scannerModel">Final model.</param>
        /// <returns>Returns the named results of the solver.</returns>
        public abstract (string item, double result)[] Results(ScannerModel scannerModel);

        /// <summary>
        ///     Updates the model's parameters in ToSolve until the difference in RMS between
        ///     iterations is less than 1e-8, or ten iterations have been completed.
        /// </summary>
        /// <param name="scannerModel">The model to be solved.</param>
        protected void InternalSolve(ScannerModel scannerModel)
        {
            var solved = false;
            var lastResiduals = Residuals(scannerModel);
            var lastRms = Util.Rms(lastResiduals);

            const int maxIterations = 10;
            for (var i = 0; i < maxIterations; i++)
            {
                // A Gauss-Newton step. The SVD solution is subtracted because the residuals are
                // measured minus modelled values driven toward zero.
                var jacobian = JacobianHelper.CreateJacobian(this, lastResiduals.Length, scannerModel);
                var stat = SvdExtensions.SvdSolve(jacobian, lastResiduals, true);

                // Apply the parameter offsets
                for (var j = 0; j < stat.Length; j++)
                    scannerModel.OffsetValue(ToSolve[j], -stat[j]);

                // Check for convergence
                var residuals = Residuals(scannerModel);
                var rms = Util.Rms(residuals);

                // The solve fails if RMS rises by more than 1e-7. Smaller rises are accepted as
                // noise.
                if (rms > lastRms && Math.Abs(lastRms - rms) > 0.0000001)
                    throw new CalibrationSolverException(Name + " solver did not converge: RMS was growing.");

                // Stop once the RMS has converged
                if (Math.Abs(lastRms - rms) < 0.00000001)
                {
                    solved = true;
                    break;
                }

                lastResiduals = residuals;
                lastRms = rms;
            }

            if (!solved) 
                throw new CalibrationSolverException($"{Name} solver did not converge after {maxIterations} iterations.");
        }
    }
}
