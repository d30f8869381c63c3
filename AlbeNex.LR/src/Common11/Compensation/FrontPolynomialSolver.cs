/*
 * Fits front polynomial terms from flip data in two stages per Solve call: D1 against the Fs
 * residual column, then A2, A_Plus, B_Plus and D_Plus against elevation. El_ElS is zeroed for the
 * fit, and it and A2 are restored from the snapshot afterwards, so both leave Solve with their
 * earlier values. Outlier mode drops the row with the largest elevation residual; otherwise
 * convergence is the RSS change of A_Plus, B_Plus and D_Plus.
 */
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation;

internal class FrontPolynomialSolver : FlipCalibrationSolver
{
    public FrontPolynomialSolver(FlipData flipData)
        : base("FrontPolynomialSolver", flipData, (int)Math.Floor(0.1 * Matrix.NumRows(flipData.Front))) { }
    public override bool Solve(ScannerModel scannerModel, bool removeOutliers)
    {
        var done = true;

        var previousModel = new ScannerModel(scannerModel);

        scannerModel.SetValue("El_ElS", 0.0);
        this.ToSolve = ["D1"];
        this.Axes = [Axis.Fs];
        this.InternalSolve(scannerModel);

        this.ToSolve = ["A2", "A_Plus", "B_Plus", "D_Plus"];
        this.Axes = [Axis.El];
        this.InternalSolve(scannerModel);

        if (removeOutliers)
        {
            // Only the spread of the elevation column gates removal; done turns false so the
            // caller solves again without that row.
            if (this.OutlierCount < this.MaxOutliers && Matrix.StandardDeviation(this.AllResiduals(scannerModel))[1] > 3.272492347489368e-06)
            {
                this.OutlierCount++;
                var idxMax = this.MaxElevationResidualIdx(scannerModel);
                this.FlipData.Valid[idxMax] = false;
                done = false;
            }
        }
        else
        {
            if (scannerModel.RssDiff(previousModel, ["A_Plus", "B_Plus", "D_Plus"]) > 1.3089969389957473e-07)
            {
                done = false;
            }
        }

        scannerModel.SetValueFrom("A2", previousModel);
        scannerModel.SetValueFrom("El_ElS", previousModel);

        return done;
    }

    public override (string, double)[] Results(ScannerModel scannerModel)
    {
        var stds = Matrix.StandardDeviation(this.AllResiduals(scannerModel));
        return [("FrontPolynomialAzStd", stds[0]), ("FrontPolynomialElStd", stds[1]), ("FrontPolynomialRgStd", stds[2])];
    }


    private int MaxElevationResidualIdx(ScannerModel scannerModel)
    {
        var validIdx = -1;
        int maxIdx = -1;
        double maxDelta = double.MinValue;
        for (int r = 0; r < Matrix.NumRows(this.FlipData.Front); r++)
        {
            // validIdx rises on every row, skipped or not, so it equals r and indexes
            // FlipData.Valid directly; ties and NaN deltas replace the pick because the test is
            // negated, and -1 comes back when no row is valid.
            validIdx++;
            if (!this.FlipData.Valid[r])
            {
                continue;
            }

            var comp = scannerModel.Compensate(Matrix.GetRow(this.FlipData.Front, r));
            var flipped = FlipCalibrationSolver.FlipSight(scannerModel.Compensate(Matrix.GetRow(this.FlipData.Back, r)));
            var delta = Elementwise.Subtract(comp, flipped);
            if (!(Math.Abs(delta[1]) < maxDelta))
            {
                maxIdx = validIdx;
                maxDelta = Math.Abs(delta[1]);
            }
        }

        return maxIdx;
    }

}
