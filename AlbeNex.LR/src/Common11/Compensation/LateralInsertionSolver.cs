/*
 * Fits X0 and Y0 without truth data, so each distance of the chosen pair is compared with the
 * pair's mean across views. The pair is picked once, at construction, from the raw data of the
 * first view whose rows are all valid.
 */
using System.Linq;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation;

internal class LateralInsertionSolver : DistCalibrationSolver
{
    public LateralInsertionSolver(FrontData data)
        : base("LateralInsertionSolver", data, BestLateralPair(data), new TruthData())
    {
        this.ToSolve = ["X0", "Y0"];
        this.MaxOutliers = 1;
        this.DoneCheck = DoneCheckMethod.MaxAbsDiff;
        this.ParType = ParamType.Linear;
    }

    public override (string, double)[] Results(ScannerModel scannerModel)
        => [("LateralInsertionIBStd", Residuals(scannerModel).StandardDeviation())];

    private static (int, int)[] BestLateralPair(FrontData data)
    {
        var maxesPair = (-1, -1);
        var foundViewPerturbation = false;
        IEnumerable<int> viewIndices = [];
        // viewIndices keeps the rows of the view where the loop stopped.
        foreach (var viewNumber in Matrix.GetCol<int>(data.Info, 0).Unique())
        {
            viewIndices = Matrix.GetCol<int>(data.Info, 0).Find(viewNumber).ToList();
            foundViewPerturbation = data.Valid.
                Where((_, i) => viewIndices.Contains(i)).All(b => b);
            if (foundViewPerturbation)
            {
                break;
            }
        }

        if (!foundViewPerturbation)
        {
            throw new CalibrationSolverException("could not find candidate view for lateral pair");
        }

        var max = double.MinValue;
        foreach (var (indexA, indexB) in viewIndices.ToArray().GetAllPairs())
        {
            var delta = Elementwise.Subtract(Matrix.GetRow(data.Data, indexA), Matrix.GetRow(data.Data, indexB));
            var absDeltaAEL = Math.Abs(Angle.Principal180(delta[0]));
            // Pairs whose azimuth difference reaches the threshold are skipped; the score is the
            // range difference times the sine of the elevation difference, so Δrange 0.5 and
            // Δelevation 0.2 score 0.5 × 0.199 = 0.099.
            if (absDeltaAEL >= 0.2617993877991494)
            {
                continue;
            }

            var absDeltaOppComp = Math.Abs(delta[2] * Math.Sin(delta[1]));
            if (!(absDeltaOppComp <= max))
            {
                max = absDeltaOppComp;
                // The negated test lets a tie or a NaN score replace the best pair, which is
                // stored as target ids from Info column 1.
                maxesPair = (data.Info[indexA, 1], data.Info[indexB, 1]);
            }
        }

        if (maxesPair is (-1, -1))
        {
            throw new CalibrationSolverException("could not find lateral pair");
        }

        return [maxesPair];
    }
}
