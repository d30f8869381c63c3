/*
 * Fits scanner model parameters from the distances between pairs of targets seen in the same front
 * data. InternalResiduals compensates every sighting into a 3D point, measures each configured
 * pair's distance, and subtracts a reference: the mean compensated truth distance when truth rows
 * exist, otherwise the mean of the pair's own distances. Solve runs the base InternalSolve, then
 * either removes the two sightings behind the largest residual or tests how much the solved
 * parameters moved.
 */
namespace AlbeNex.LR.Common11.Compensation;

using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Geom11;

internal abstract class DistCalibrationSolver : CalibrationSolver
{
    protected DistCalibrationSolver(string name, FrontData data,
        (int, int)[] pairs, TruthData truthData, double elevationThreshold = 0.0) : base(name)
    {
        this.Data = data;
        this.TruthData = truthData;
        this.Pairs = pairs;
        this.ElevationThreshold = elevationThreshold;
    }

    private FrontData Data { get; }

    protected TruthData TruthData { get; }

    protected (int, int)[] Pairs { get; }

    protected int MaxOutliers { get; init; }

    private int OutlierCount { get; set; }

    protected DoneCheckMethod DoneCheck { get; init; }

    protected ParamType ParType { get; init; }

    private double ElevationThreshold { get; }

    public override bool Solve(ScannerModel scannerModel, bool removeOutliers)
    {
        var done = true;

        // Convergence is measured against this snapshot taken before InternalSolve; DoneCheck
        // chooses between RSS change and largest absolute change over the ToSolve parameters.
        var previousModel = new ScannerModel(scannerModel);
        this.InternalSolve(scannerModel);
        var invariant = this.DoneCheck == DoneCheckMethod.RssDiff
            ? previousModel.RssDiff(scannerModel, this.ToSolve)
            : previousModel.MaxAbsDiff(scannerModel, this.ToSolve);

        var (residual, (viewInfoIdxA, viewInfoIdxB1, viewInfoIdxB2)) = this.InternalResiduals(scannerModel);

        if (removeOutliers)
        {
            // In this branch, done depends only on whether a removal happened; parameter
            // convergence is not checked.
            if (this.OutlierRemovalAllowed && residual.StandardDeviation() > 1.27e-05)
            {
                this.OutlierCount++;
                // Info column 0 holds the view and column 1 the target id, so both sightings of
                // the worst distance in that view are marked invalid and later residuals skip
                // them.
                var infoPairs = Matrix.GetCol<int>(this.Data.Info, 0)
                    .Zip(Matrix.GetCol<int>(this.Data.Info, 1)).ToArray();
                this.Data.Valid[infoPairs
                    .IndexWhere(e => e.Item1 == viewInfoIdxA && e.Item2 == viewInfoIdxB1).First()] = false;
                this.Data.Valid[infoPairs
                    .IndexWhere(e => e.Item1 == viewInfoIdxA && e.Item2 == viewInfoIdxB2).First()] = false;
                done = false;
            }
        }
        else
        {
            // The change is compared with a linear or an angular threshold chosen by ParType; any
            // other ParType counts as converged.
            switch (this.ParType)
            {
                case ParamType.Linear when invariant > 5.08e-07:
                    done = false;
                    break;
                case ParamType.Angular
                    when invariant > 1.3089969389957473e-07:
                    done = false;
                    break;
                default:
                    break;
            }
        }

        return done;
    }

    public override double[] Residuals(ScannerModel scannerModel)
        => this.InternalResiduals(scannerModel).Item1;

    private Tuple<double[], Tuple<int, int, int>> InternalResiduals(ScannerModel scannerModel)
    {
        List<Vector3D> theoClouds = [];
        for (var i = 0; i < Matrix.NumRows(this.Data.Data); i++)
        {
            theoClouds.Add(new AzElRange(scannerModel.Compensate(Matrix.GetRow(this.Data.Data, i))).ToPoint3D());
        }

        List<Vector3D> truthClouds = [];
        if (Matrix.NumRows(this.TruthData.Data) > 0)
        {
            for (var i = 0; i < Matrix.NumRows(this.TruthData.Data); i++)
            {
                truthClouds.Add(
                    new AzElRange(scannerModel.Compensate(Matrix.GetRow(this.TruthData.Data, i))).ToPoint3D());
            }
        }

        var allDists = new List<double>();
        List<Tuple<int, int, int>> viewInfo = [];
        foreach (var (i, j) in this.Pairs)
        {
            var distsForPair = new List<double>();
            // Zip pairs the rows Find returns for target i with those for target j by position and
            // stops at the shorter list.
            var valuationPairIndices = Matrix.GetCol<int>(this.Data.Info, 1)
                .Find(i)
                .Zip(Matrix.GetCol<int>(this.Data.Info, 1).Find(j));
            foreach (var (idxA, idxB) in valuationPairIndices)
            {
                if (this.Data.Valid[idxA] && this.Data.Valid[idxB])
                {
                    // if not below the elevation threshold
                    if (!(Math.Abs(this.Data.Data[idxA, 1] - this.Data.Data[idxB, 1]) < this.ElevationThreshold))
                    {
                        // The elevation test uses raw Data column 1, not compensated values; with
                        // the default threshold of 0 no pair is skipped, and a NaN difference also
                        // passes because the test is negated.
                        distsForPair.Add(theoClouds[idxA].DistanceTo(theoClouds[idxB]));
                        viewInfo.Add(Tuple.Create(this.Data.Info[idxA, 0], this.Data.Info[idxA, 1],
                            this.Data.Info[idxB, 1]));
                    }
                }
            }

            double avgTruth = double.NaN;
            // Without truth, residuals are spreads about the pair's own mean: distances 2.001,
            // 1.999 and 2.003 average 2.001 and give 0, -0.002 and 0.002.
            if (Matrix.NumRows(this.TruthData.Data) == 0 || truthClouds.Count == 0)
            {
                if (distsForPair.Count != 0) // if dists do not take place on elevation threshold
                {
                    avgTruth = distsForPair.Average();
                }
            }
            else
            {
                List<double> truthDists = [];
                foreach (var (idxA, idxB) in Matrix.GetCol<int>(this.TruthData.Info, 1).Find(i)
                    .Zip(Matrix.GetCol<int>(this.TruthData.Info, 1).Find(j)))
                {
                    truthDists.Add(truthClouds[idxA].DistanceTo(truthClouds[idxB]));
                }

                if (truthDists.Count == 0)
                {
                    // Truth rows with no i-j pairing stop the solve instead of falling back to the
                    // self mean.
                    throw new CalibrationSolverException($"not enough data available for truth in {this.Name}");
                }

                avgTruth = truthDists.Average();
            }

            if (double.IsFinite(avgTruth))
            {
                allDists.AddRange(distsForPair.Select(d => d - avgTruth));
            }
        }

        var residuals = allDists.ToList().Select(Math.Abs).ToList();
        // Max throws on an empty list, so at least one distance must survive; for residuals 0.001
        // and -0.003, the second entry's view info is returned.
        return Tuple.Create(allDists.ToArray(), viewInfo[residuals.IndexOf(residuals.Max())]);
    }

    protected virtual bool OutlierRemovalAllowed => this.OutlierCount < this.MaxOutliers;
}
