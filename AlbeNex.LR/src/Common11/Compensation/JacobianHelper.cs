/*
 * Builds a numerical Jacobian of a solver's residuals by central differences, with one column per
 * ToSolve parameter in list order, each holding the derivative of every residual with respect to
 * that parameter.
 */
namespace AlbeNex.LR.Common11.Compensation;

using AlbeNex.LR.Geom11;

internal static class JacobianHelper
{
    public static double[,] CreateJacobian(CalibrationSolver solver, int numEquations, ScannerModel scannerModel)
    {
        double[,] jacobian = new double[numEquations, solver.ToSolve.Count];
        for (var j = 0; j < solver.ToSolve.Count; j++)
        {
            var jCol = JacobianHelper.CreateColumn(solver, scannerModel, solver.ToSolve[j]);
            Matrix.SetCol(jacobian, j, jCol);
        }

        return jacobian;
    }

    private static double[] CreateColumn(CalibrationSolver solver, ScannerModel scannerModel, string toSolve)
    {
        const double h = 1e-8;
        // Rounding 1 + h and subtracting 1 gives a step that is exactly representable; that step
        // is used both for the offsets and in the divisor.
        var x = 1.0 + h;
        var h2 = x - 1.0;

        var forward_scannerModel = new ScannerModel(scannerModel);
        var backward_scannerModel = new ScannerModel(scannerModel);

        forward_scannerModel.OffsetValue(toSolve, h2);
        backward_scannerModel.OffsetValue(toSolve, -h2);

        var rp = solver.Residuals(forward_scannerModel);
        var rn = solver.Residuals(backward_scannerModel);

        return rp.Zip(rn, (p, n) => (p - n) / (2 * h2)).ToArray();
    }
}
