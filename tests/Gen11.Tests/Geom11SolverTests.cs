using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using Xunit;

namespace Gen11.Tests;

/// <summary>
/// Sphere and trihedral solves of Geom11 on scans made here from known geometry.
/// </summary>
public class Geom11SolverTests
{
    // Small deterministic "noise" so the fits are not handed perfect data.
    private static double Noise(int i, double amplitude) => amplitude * Math.Sin(i * 12.9898) * Math.Cos(i * 4.1414);

    /// <summary>
    /// Points on the cap of a 1-inch sphere facing the scanner, 400 of them.
    /// </summary>
    private static List<ScanPoint> SphereCap(Vector3D center, double radius, int n = 20)
    {
        var toScanner = (-center).Unit();
        var e1 = toScanner.PerpendicularVector().Unit();
        var e2 = toScanner.Cross(e1).Unit();
        var pts = new List<ScanPoint>();
        for (int i = 0; i < n; i++)
        for (int j = 0; j < n; j++)
        {
            var theta = Angle.D2R(50.0) * (i + 0.5) / n;
            var phi = 2 * Math.PI * j / n;
            var dir = toScanner * Math.Cos(theta) + (e1 * Math.Cos(phi) + e2 * Math.Sin(phi)) * Math.Sin(theta);
            var p = center + dir * (radius + Noise(i * n + j, 5e-6));
            pts.Add(new ScanPoint(p.ToAzElRange(), 200.0, pts.Count, 0.0));
        }

        return pts;
    }

    [Fact]
    public void MatteSphereSolverFindsTheCentreOfAScannedSphere()
    {
        var center = new Vector3D(0.10, 0.05, 4.0);
        const double radius = 0.0254;
        var nominal = new AzElRange(center.ToAzElRange().Az, center.ToAzElRange().El, center.Norm() - radius);

        var solver = new MatteSphereSolver(SphereCap(center, radius), nominal, radius);

        Assert.True(solver.Result.ToPoint3D().DistanceTo(center) < 2e-5);
        Assert.True(solver.Quality > 0);
    }

    [Fact]
    public void MatteSphereSolverRejectsAScanWithTooFewPointsNearTheSphere()
    {
        var center = new Vector3D(0.0, 0.0, 3.0);
        var pts = SphereCap(center, 0.0254, n: 8); // 64 points, fewer than the 100 the fit needs

        var ex = Assert.Throws<Exception>(() => new MatteSphereSolver(pts, center.ToAzElRange(), 0.0254));
        Assert.Contains("Not enough data", ex.Message);
    }

    [Fact]
    public void TransformOfTwoPointPairsReportsTheirResidual()
    {
        var fit = new LeastSquaresTransform(new[] { Vector3D.Origin, new Vector3D(1.0, 0.0, 0.0) }, new[] { Vector3D.Origin, new Vector3D(0.0, 1.2, 0.0) });

        Assert.Equal(0.2, fit.MaxError, 9);
        Assert.Equal(Math.Sqrt(0.02), fit.Rms, 9);
    }

    /// <summary>
    /// Circular scan around the vertex of a trihedral (three faces whose normals are 110° apart in
    /// the solver's nominal sense), with the quality dipping where the beam crosses an edge, plus
    /// one dip inside the longest face as a scan seam does.
    /// </summary>
    [Fact]
    public void TrihedralSolverLocatesTheVertex()
    {
        var vertex = new Vector3D(0.02, -0.01, 3.0);
        // The nominal normals of the solver (face angle 110°), turned to face the scanner.
        var faceAngle = 110.0 * Math.PI / 180.0;
        var cosl = Math.Cos(Math.PI - 2 * Math.Asin(1 / (2 * Math.Cos(faceAngle / 2))));
        var nominal = new[]
        {
            new Vector3D(0.0, -Math.Sqrt(2 * (1 - cosl) / 3), Math.Sqrt((1 + 2 * cosl) / 3)),
            new Vector3D(Math.Sqrt((1 - cosl) / 2), Math.Sqrt((1 - cosl) / 6), Math.Sqrt((1 + 2 * cosl) / 3)),
            new Vector3D(-Math.Sqrt((1 - cosl) / 2), Math.Sqrt((1 - cosl) / 6), Math.Sqrt((1 + 2 * cosl) / 3)),
        };
        var normals = nominal.Select(n => new Vector3D(-n.X, n.Y, -n.Z)).ToArray();

        const int count = 1200;
        var face = new int[count];
        var pts = new Vector3D[count];
        for (int i = 0; i < count; i++)
        {
            // Beam aimed at a circle of 8 mm around a point just off the vertex.
            var t = 2 * Math.PI * i / count;
            var aim = vertex + new Vector3D(0.008 * Math.Cos(t) + 0.002, 0.008 * Math.Sin(t), 0.0);
            var d = aim.Unit();
            // The beam stops at the first face it meets.
            var hits = normals.Select(n => n.Dot(vertex) / n.Dot(d)).ToArray();
            var k = Array.IndexOf(hits, hits.Where(h => h > 0).Min());
            face[i] = k;
            pts[i] = d * (hits[k] + Noise(i, 2e-6));
        }

        // Quality falls near each edge crossing, and at a seam 60% of the way through the longest
        // face run (the solver merges the two halves of that face again).
        var dips = Enumerable.Range(0, count).Where(i => face[i] != face[(i + count - 1) % count]).ToList();
        var runs = dips.Select((start, k) => (start, length: ((k + 1 < dips.Count ? dips[k + 1] : dips[0] + count) - start))).ToList();
        var longest = runs.OrderByDescending(r => r.length).First();
        dips.Add((longest.start + (int)(0.6 * longest.length)) % count);
        var scan = new List<ScanPoint>();
        for (int i = 0; i < count; i++)
        {
            var dist = dips.Min(c => Math.Min(Math.Abs(i - c), count - Math.Abs(i - c)));
            var q = 200.0 - 150.0 * Math.Exp(-dist * dist / 50.0);
            scan.Add(new ScanPoint(pts[i].ToAzElRange(), q, i, 0.0));
        }

        var solver = new TrihedralSolver(scan);

        Assert.True(solver.Transform.Translation.DistanceTo(vertex) < 5e-5, $"vertex off by {solver.Transform.Translation.DistanceTo(vertex)}");
        Assert.True(solver.Rms < 2e-5);
    }
}
