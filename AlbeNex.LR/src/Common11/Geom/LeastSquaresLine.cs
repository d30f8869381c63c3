/*
 * Fits a straight line to 3D points: the centroid becomes Point and the principal direction of the
 * centered points becomes Vector. The Ransac wrapper uses the same constructor as its fit step,
 * Loss for per-point distances and Rms to score a candidate line against data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Common11.Geom;

internal static class LeastSquaresLineExtensions
{
    public static LeastSquaresLine LeastSquaresLine(this IReadOnlyList<Vector3D> pts)
    {
        return new LeastSquaresLine(pts);
    }

    /// <summary>
    /// inlierFitThreshold goes straight to Ransac; the three lambdas only adapt this class's
    /// constructor, Loss and Rms to Ransac's delegate types.
    /// </summary>
    public static Ransac<LeastSquaresLine, Vector3D> RobustLeastSquaresLine(this IReadOnlyList<Vector3D> pts,
        double inlierFitThreshold = 2e-4)
    {
        Ransac<LeastSquaresLine, Vector3D>.FitFunc fitter = p => new LeastSquaresLine(p);
        Ransac<LeastSquaresLine, Vector3D>.LossFunc loss =
            (plane, data) => plane.Loss(data);
        Ransac<LeastSquaresLine, Vector3D>.MetricFunc metric =
            (plane, data) => plane.Rms(data);

        return new Ransac<LeastSquaresLine, Vector3D>(pts, fitter, loss, metric, inlierFitThreshold);
    }
}

/// <summary>
/// Least Squares Line fitting
/// </summary>
internal class LeastSquaresLine
{
    public LeastSquaresLine(IReadOnlyList<Vector3D> pts)
    {
        Point = new Vector3D(
            pts.Sum(p => p.I) / pts.Count,
            pts.Sum(p => p.J) / pts.Count,
            pts.Sum(p => p.K) / pts.Count);

        // Points are shifted by the centroid first, so the decomposition sees only their spread
        // about the mean and not their offset from the origin.
        var matrix = GeomExtensions.ToMatrix(pts.Select(p => p - Point), pts.Count);

        var svd = Matrix.TransposeMultiply(matrix, matrix).Svd();
        // The largest singular value marks the direction of greatest spread, so its U column is
        // taken as the line direction.
        int indexMax = Util.ArgMax(svd.Sigma);
        Vector = new Vector3D(Matrix.GetCol(svd.U, indexMax));
    }

    /// <summary>
    /// Creates an invalid least squared line
    /// </summary>
    /// <remarks>
    /// If Loss is called, it will return NaN. This is really only useful as a default value.
    /// </remarks>
    public LeastSquaresLine()
    {
        Point = Vector3D.Invalid;
        Vector = Vector3D.Invalid;
    }

    public Vector3D Point { get; }
    public Vector3D Vector { get; private set; }

    public double Loss(Vector3D pt)
    {
        // Norm of the cross product of Vector with the offset to the point; when Vector has unit
        // length this equals the perpendicular distance from the point to the line.
        return Vector.Cross(Point - pt).Norm();
    }

    public IEnumerable<double> Loss(IEnumerable<Vector3D> pts)
    {
        return pts.Select(Loss);
    }

    public double Rms(IEnumerable<Vector3D> pts)
    {
        var res = Loss(pts);
        return Util.Rms(res);
    }

    public void FlipVector()
    {
        Vector = -Vector;
    }
}
