/*
 * Fits inside-flip parameters from front and back sightings in two stages per Solve call: D1,
 * D_Plus and D2 against the Fs residual column, then A2, A_Plus and B_Plus against azimuth and
 * elevation together. Both stages refill the base ToSolve list after clearing it. In outlier mode,
 * the sighting whose compensated front and back points lie furthest apart is removed when any
 * residual spread exceeds its threshold. Otherwise, convergence needs both the angular and the
 * linear groups to change by less than their thresholds.
 */
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation;

internal class InsideFlipSolver : FlipCalibrationSolver
{
    private readonly List<string> _linearToSolve = ["D_Plus", "D2"];
    private readonly List<string> _angularToSolve = ["A2", "A_Plus", "B_Plus"];

    /// <summary>
    /// Up to 10% of the sightings, rounded down, may be dropped as outliers, as in the front
    /// polynomial solver.
    /// </summary>
    public InsideFlipSolver(FlipData flipData, AngleCalType angleCalType)
        : base("InsideFlipSolver", flipData, (int)Math.Floor(0.1 * Matrix.NumRows(flipData.Front))) { }

    public override bool Solve(ScannerModel scannerModel, bool removeOutliers)
    {
        var done = true;
        var previousModel = new ScannerModel(scannerModel);

        this.ToSolve.Clear();
        this.ToSolve.AddRange(["D1"]);
        this.ToSolve.AddRange(this._linearToSolve);
        this.Axes = [Axis.Fs];
        this.InternalSolve(scannerModel);

        this.ToSolve.Clear();
        this.ToSolve.AddRange(this._angularToSolve);
        this.Axes = [Axis.Az, Axis.El];
        this.InternalSolve(scannerModel);

        var stds = Matrix.StandardDeviation(this.AllResiduals(scannerModel));
        if (removeOutliers)
        {
            // Azimuth and elevation spreads share one threshold, and range has its own.
            if (this.OutlierCount < this.MaxOutliers
                && (stds[0] > 3.272492347489368e-06 || stds[1] > 3.272492347489368e-06 || stds[2] > 1.27e-05))
            {
                this.OutlierCount++;
                var idxMax = this.Max3dErrorIdx(scannerModel);
                this.FlipData.Valid[idxMax] = false;
                // A removal reports not done only while removals remain: with MaxOutliers 2, the
                // first removal returns false and the second returns true.
                done = this.OutlierCount >= this.MaxOutliers;
            }
        }
        else if (scannerModel.MaxAbsDiff(previousModel, this._angularToSolve) > 1.3089969389957473e-07
            || scannerModel.MaxAbsDiff(previousModel, this._linearToSolve) > 5.08e-07)
        {
            done = false;
        }

        return done;
    }

    public override (string, double)[] Results(ScannerModel scannerModel)
    {
        var stds = Matrix.StandardDeviation(AllResiduals(scannerModel));
        return [("InsideFlipAzStd", stds[0]), ("InsideFlipElStd", stds[1]), ("InsideFlipRgStd", stds[2])];
    }

    private int Max3dErrorIdx(ScannerModel scannerModel)
    {
        var validIdx = -1;
        int maxIdx = -1;
        double maxDelta = double.MinValue;
        for (var r = 0; r < Matrix.NumRows(this.FlipData.Front); r++)
        {
            // validIdx tracks r, including skipped rows, so the result indexes FlipData.Valid;
            // ties and NaN distances replace the pick, and -1 means no valid row.
            validIdx++;
            if (!this.FlipData.Valid[r])
            {
                continue;
            }

            var vector1 = new AzElRange(scannerModel.Compensate(
                Matrix.GetRow(this.FlipData.Front, r))).ToPoint3D();
            var vector2 = new AzElRange(scannerModel.Compensate(
                Matrix.GetRow(this.FlipData.Back, r))).ToPoint3D();

            var dist = vector1.DistanceTo(vector2);
            if (!(dist < maxDelta))
            {
                maxIdx = validIdx;
                maxDelta = dist;
            }
        }

        return maxIdx;
    }
}
