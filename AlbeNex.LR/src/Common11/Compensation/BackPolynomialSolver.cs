/*
 * Solves B_Minus, A_Minus and D_Minus against supplied truth data over every pair of distinct Info
 * column 1 values, and reports the residual standard deviation.
 */
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation
{
    internal class BackPolynomialSolver : DistCalibrationSolver
    {
        public BackPolynomialSolver(FrontData data, TruthData truthData) : 
            base("BackPolynomialSolver", data, data.Info.GetCol(1).Unique().GetAllPairs().ToArray(), truthData, 0.17453292519943295)
        {
            ToSolve = new List<string>
            {
                "B_Minus",
                "A_Minus",
                "D_Minus"
            };
            // This is 5% of data rows, truncated: 100 rows allow 5, and fewer than 20 rows allow
            // none.
            MaxOutliers = (int) (0.05 * data.Data.NumRows());
            DoneCheck = DoneCheckMethod.RssDiff;
            ParType = ParamType.Angular;
        }

        public override (string item, double result)[] Results(ScannerModel scannerModel)
        {
            return new[]
            {
                ("BackPolynomialIBStd", Residuals(scannerModel).StandardDeviation()),
            };
        }
    }
}
