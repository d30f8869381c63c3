using AlbeNex.LR.Comm11.GE.GeImpl;
using AlbeNex.LR.Geom11;
using Xunit;

namespace Gen11.Tests;

/// <summary>
/// A GE hole target measured end to end: LibFel's drive points are scanned over a plate with a
/// round hole made here, and the extracted hole is compared with the plate's.
/// </summary>
public class LibFelHoleTests
{
    [Fact]
    public void HoleTargetExtractsTheHoleFromAScanOfItsDrivePoints()
    {
        var center = new Vector3D(0.05, 0.02, 3.0);
        var normal = new Vector3D(0.0, 0.0, -1.0);      // the plate faces the scanner
        const double trueRadius = 0.0085;

        var hole = new HoleTarget { NominalPoint = center + new Vector3D(0.0007, -0.0004, 0.0), NominalNormal = normal, NominalRadius = 0.008, QualityThreshold = 0.0 };

        // Scan each drive line: the beam returns from the plate except inside the hole.
        var drive = hole.GetDrivePoints();
        Assert.NotEmpty(drive);
        var scan = new List<ScanPoint>();
        for (int i = 1; i < drive.Count; i++)
        {
            if (!(drive[i].PointSpacing > 0))
                continue;
            var a = ((AzElRange)drive[i - 1]).ToPoint3D();
            var b = ((AzElRange)drive[i]).ToPoint3D();
            int steps = (int)Math.Ceiling(a.DistanceTo(b) / drive[i].PointSpacing);
            for (int s = 0; s <= steps; s++)
            {
                var dir = (a + (b - a) * ((double)s / steps)).Unit();
                var hit = dir * (normal.Dot(center) / normal.Dot(dir));
                if ((hit - center).Norm() < trueRadius)
                    continue;
                scan.Add(new ScanPoint(hit.ToAzElRange(), 500.0, scan.Count, 0.0));
            }
        }

        hole.AddScanData(scan);
        var result = (HoleTargetResult)hole.Extract();

        Assert.True(result.Success, result.Message);
        Assert.True(result.MeasuredPoint.DistanceTo(center) < 3e-4, $"centre off by {result.MeasuredPoint.DistanceTo(center)}");
        // The edge is found to within one point spacing (0.5 mm) of the scan.
        Assert.True(Math.Abs(result.MeasuredRadius - trueRadius) < 5e-4, $"radius {result.MeasuredRadius}");
        Assert.True(Math.Abs(result.MeasuredNormal.Dot(normal)) > 0.9999);
    }

    [Fact]
    public void HoleTargetReportsAFailureWhenNothingWasScanned()
    {
        var hole = new HoleTarget { NominalPoint = new Vector3D(0.0, 0.0, 2.0), NominalRadius = 0.008, QualityThreshold = 0.0 };

        var result = (HoleTargetResult)hole.Extract();

        Assert.False(result.Success);
        Assert.Contains("Too few points", result.Message);
    }

    [Fact]
    public void EachTargetOfAScanKeepsTheFirstPointOfItsSlice()
    {
        ScanPathTarget a = new() { ScanPathArray = new double[1, 4], QualityThreshold = 0 }, b = new() { ScanPathArray = new double[1, 4], QualityThreshold = 0 };
        var handler = new MeasureGeTargetsProgressHandler([a, b], [(0, 1), (1, 2)]);
        var results = new List<MeasureGeProgressEventArgs>();
        handler.OnGeProgress += (_, e) => results.Add(e);

        handler.Report([new ScanPoint(new AzElRange(0, 0, 2), 100, 1, 0), new ScanPoint(new AzElRange(0.1, 0, 2), 100, 2, 0)]);
        handler.Finished();

        Assert.Equal([1, 1], results.Where(r => !r.IsPartialResult).Select(r => r.Result.ScanData.Count));
    }
}
