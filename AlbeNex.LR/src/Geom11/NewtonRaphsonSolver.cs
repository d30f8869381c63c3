using System;
using System.Linq;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// Implementation of Newton-Raphson algorithm.
    /// </summary>
    internal readonly struct NewtonRaphsonSolver
    {
        /// <summary>
        /// Given an initial guess x, try to refine to it a branch point to a zero.
        /// <paramref name="x"/> gets set to new estimate.
        /// </summary>
        public static NewtonRaphsonSolver Solve(double[] x,
                                                int numEquations,
                                                JacobianFunc jac)
        {
            return new NewtonRaphsonSolver(x, numEquations, jac);
        }

        private NewtonRaphsonSolver(double[] x, int numEquations, JacobianFunc jacFunc)
        {
            ConditionNumber = 0;

            // The Jacobian is numEquations by the number of unknowns, and jacFunc must fill it and
            // F on every iteration.
            var jac = new double[numEquations, x.Length];
            var F = new double[numEquations];
            var dX = new double[x.Length];

            int numLoops;
            for (numLoops = 0; numLoops < MaxNewtonLoops; numLoops++)
            {
                jacFunc(x, jac, F);

                // The SVD solve is called with solveEvenIfSingular set to true, so a
                // rank-deficient or non-square Jacobian still gives a least-squares step.
                Svd svd = jac.Svd();
                ConditionNumber = svd.ConditionNumber;
                svd.Solve(F, dX, true);

                // x is updated in place, so the caller's array holds the last estimate even when
                // the loop does not converge.
                Elementwise.Subtract(x, dX, x);

                // The loop stops once every component of the step is at most 1e-7.
                if (dX.All(p => Math.Abs(p) <= MaxLsqErr))
                    break;
            }

            Iterations = numLoops;
            // When all 200 loops run without a small enough step, numLoops equals MaxNewtonLoops
            // and the result reports failure.
            TerminationCriteriaAchieved = numLoops < MaxNewtonLoops;
        }

        private static int MaxNewtonLoops => 200;
        private const double MaxLsqErr = 1e-7;

        public int Iterations { get; }
        public double ConditionNumber { get; }
        public bool TerminationCriteriaAchieved { get; }

        /// <summary>
        /// Implement this as a stand-alone function or lambda to specify the equations 
        /// to optimize and their gradients. This mechanism is convenient as it does not
        /// require function evaluation in registered callbacks, but instead relies on
        /// the member function <see cref="Solve"/> for convergence.
        /// </summary>
        public delegate void JacobianFunc(double[] x, double[,] j, double[] f);
    }
}
