using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Geom11;
using Xunit;

namespace Gen11.Tests;

/// <summary>
/// The inside-flip calibration solver recovers scanner-model parameters from front and back
/// sightings made with a known model.
/// </summary>
public class CalibrationSolverTests
{
    private const double HeadTemp = 21.5;

    /// <summary>
    /// Raw front and back readings of targets that a scanner with the given model would report.
    /// </summary>
    private static FlipData Sightings(ScannerModel truth)
    {
        double[] azs = { -1.1, -0.4, 0.3, 1.0 };
        double[] els = { -0.55, -0.2, 0.15, 0.45 };
        int n = azs.Length * els.Length;
        var front = new double[n, 4];
        var back = new double[n, 4];
        var info = new int[n, 2];
        int row = 0;
        foreach (var az in azs)
        foreach (var el in els)
        {
            var target = new AzElRange(az, el, 2.0 + 0.7 * row % 3.0);
            var rawFront = truth.UnCompensate(new[] { target.Az, target.El, target.Range, HeadTemp }, HeadTemp);
            var flipped = target.FlipSight();
            var rawBack = truth.UnCompensate(new[] { flipped.Az, flipped.El, flipped.Range, HeadTemp }, HeadTemp);
            for (int c = 0; c < 4; c++)
            {
                front[row, c] = rawFront[c];
                back[row, c] = rawBack[c];
            }

            info[row, 0] = 0;
            info[row, 1] = row;
            row++;
        }

        return new FlipData(front, back, info, Enumerable.Repeat(true, n).ToArray());
    }

    [Fact]
    public void InsideFlipSolverRecoversTheFlipParameters()
    {
        var truth = new ScannerModel { Tc = HeadTemp, D1 = 30e-6, D2 = -20e-6, A2 = 40e-6, A_Plus = 15e-6, B_Plus = -25e-6 };
        var solver = new InsideFlipSolver(Sightings(truth), AngleCalType.FullAngleCalibration);
        var model = new ScannerModel { Tc = HeadTemp };

        int passes = 0;
        while (!solver.Solve(model, false) && passes < 20)
            passes++;

        foreach (var name in new[] { "D1", "D2", "A2", "A_Plus", "B_Plus" })
            Assert.True(Math.Abs(model.GetValue(name) - truth.GetValue(name)) < 1e-9, $"{name}: {model.GetValue(name)} vs {truth.GetValue(name)}");
        Assert.All(solver.Results(model), r => Assert.True(r.Item2 < 1e-9, $"{r.Item1} = {r.Item2}"));
    }

    [Fact]
    public void OutlierPassDropsTheWorstSightingUntilTheBudgetIsSpent()
    {
        var truth = new ScannerModel { Tc = HeadTemp, A2 = 40e-6 };
        var data = Sightings(truth);
        // One back sighting is off by 2 mrad in elevation: the outlier pass must drop it.
        data.Back[5, 1] += 2e-3;
        var solver = new InsideFlipSolver(data, AngleCalType.FullAngleCalibration);
        var model = new ScannerModel { Tc = HeadTemp };

        var done = solver.Solve(model, true);

        // 16 sightings allow one outlier (10%), so the budget is spent after this drop.
        Assert.True(done);
        Assert.False(data.Valid[5]);
        Assert.Equal(15, data.Valid.Count(v => v));
    }
}
