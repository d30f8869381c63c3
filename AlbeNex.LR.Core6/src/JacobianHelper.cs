/*
 * Builds a numeric Jacobian for the calibration solver by central differences. Each column comes
 * from nudging one variable to solve up and down by a tiny step and differencing the solver's
 * residuals for the two offset parameter mappers.
 */
using System.Linq;

using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core6
{
   internal static class JacobianHelper
   {
      public static AsiMatrix CreateJacobian(HybridCalibrationSolver solver)
      {
         // Rows are residuals and columns follow the order of ToSolve.
         AsiMatrix jacobian = new AsiMatrix(solver.ResidualCount, solver.ToSolve.Count());
         var vars = solver.ToSolve;
         for(int i = 0; i < vars.Count; i++)
         {
            jacobian.AssignCol(i, CreateColumn(solver, vars[i]));
         }
         return jacobian;
      }

      private static AsiVectorN CreateColumn(HybridCalibrationSolver solver, string toSolve)
      {
         double h = 1e-8;
          // make sure step size doesn't cause representation error
          // example taken from page 46 of 1987 linpack guide for 3 digits
          // x=4.53 and delta = .111 then x+delta=4.64 => delta'=.110
          double temp = 1.0 + h;
          h = temp - 1.0;

         var positive = new HybridMapper(solver.Parameters);
         var negative = new HybridMapper(solver.Parameters);

         positive.OffsetValue(toSolve, h);
         negative.OffsetValue(toSolve, -h);

         var positiveResiduals = solver.GetResiduals(positive);
         var negativeResiduals = solver.GetResiduals(negative);

         // Each entry is (r(x+h) - r(x-h)) / 2h. Zip stops at the shorter list, so both residual
         // lists should match ResidualCount.
         return new AsiVectorN(positiveResiduals.Zip(negativeResiduals, (p, n) => (p - n) / (2.0 * h)).ToArray());
      }
   }
}
