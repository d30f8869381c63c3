/*
 * Solves one offset parameter from the distance between a single pair of targets, measured against
 * truth data when present. The solve type picks D2 with a linear convergence threshold or C_Minus
 * with an angular one, and any other value falls back to C_Minus. Results reports the spread of
 * the fitted residuals and of the compensated truth distances for the same pair.
 */
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation;

internal class InsideOutsideSolver : DistCalibrationSolver
{
    public InsideOutsideSolver(FrontData data, TruthData truthData, (int, int) pair, InsideOutsideSolveType solveType)
        : base("InsideOutsideSolver", data, [pair], truthData)
    {
        this.ToSolve = solveType switch
        {
            InsideOutsideSolveType.OutOfPlaneOffset => ["D2"],
            InsideOutsideSolveType.AngularOffset => ["C_Minus"],
            _ => ["C_Minus"]
        };
        // The cap truncates 5% of the rows: 30 rows allow 1 removal, and 19 allow none.
        this.MaxOutliers = (int)(0.05 * Matrix.NumRows(data.Data));
        this.DoneCheck = DoneCheckMethod.RssDiff;
        this.ParType = solveType switch
        {
            InsideOutsideSolveType.OutOfPlaneOffset => ParamType.Linear,
            InsideOutsideSolveType.AngularOffset => ParamType.Angular,
            _ => ParamType.Angular,
        };
    }

    public override (string, double)[] Results(ScannerModel scannerModel)
        => [("Inside" + this.ToSolve[0] + "IBStd", this.Residuals(scannerModel).StandardDeviation()),
            ("Outside" + this.ToSolve[0] + "IBStd", this.TruthDistances(scannerModel).StandardDeviation())];
    private double[] TruthDistances(ScannerModel scannerModel)
    {
        if (this.Pairs.Length != 1)
        {
            return System.Array.Empty<double>();
        }

        List<Vector3D> truthClouds = [];
        if (Matrix.NumRows(this.TruthData.Data) > 0)
        {
            for (var j = 0; j < Matrix.NumRows(this.TruthData.Data); j++)
            {
                truthClouds.Add(new AzElRange(scannerModel.Compensate(Matrix.GetRow(this.TruthData.Data, j))).ToPoint3D());
            }
        }

        List<double> truthDists = [];
        // Truth rows are paired by position as in the base residuals, so the k-th sighting of the
        // first target meets the k-th sighting of the second.
        foreach (var (idxA, idxB) in Matrix.GetCol<int>(this.TruthData.Info, 1).Find(this.Pairs[0].Item1)
            .Zip(Matrix.GetCol<int>(this.TruthData.Info, 1).Find(this.Pairs[0].Item2)))
        {
            truthDists.Add(truthClouds[idxA].DistanceTo(truthClouds[idxB]));
        }

        return truthDists.ToArray();
    }
}
