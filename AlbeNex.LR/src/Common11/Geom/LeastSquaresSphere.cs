/*
 * Fits a sphere to 3D points by linear least squares, and wraps that fit in RANSAC with a radius
 * gate. The fitting constructor turns the sphere equation into a 3x3 linear system for the centre,
 * taken about the centroid. It then sets the radius as the RMS distance of the points from that
 * centre. The RANSAC wrapper rejects candidates whose radius strays from the nominal one, and
 * refits whose RMS is not well inside the tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Geom
{
    // Extensions for easy access
    static class LeastSquaresSphereExtensions {
        public static LeastSquaresSphere LeastSquaresSphere(this IReadOnlyList<Vector3D> pts) =>
            new LeastSquaresSphere(pts);

        public static Ransac<LeastSquaresSphere, Vector3D> RobustLeastSquaresSphere(this IReadOnlyList<Vector3D> pts, double nominalRadius, double fitTolerance) {
            Ransac<LeastSquaresSphere, Vector3D>.FitFunc fn1 = p => new LeastSquaresSphere(p);
            // A candidate whose radius differs from nominal by 0.35 × tolerance or more gets an
            // empty loss list, so it has no inliers and RANSAC drops it. With fitTolerance 0.01,
            // the radius must lie within 0.0035 of nominal.
            Ransac<LeastSquaresSphere, Vector3D>.LossFunc fn2 = (m, data) => m.Loss(data, nominalRadius, 0.35 * fitTolerance);
            // Returning NaN makes Ransac treat the refit as not valid, so only fits with RMS below
            // a quarter of the tolerance can be kept.
            Ransac<LeastSquaresSphere, Vector3D>.MetricFunc fn3 = (m, data) => { var val = m.Rms(data); return val < fitTolerance / 4.0 ? val : double.NaN; };
            return new Ransac<LeastSquaresSphere, Vector3D>(pts, fn1, fn2, fn3, fitTolerance, n: 5, k: 500, d: 0.35, breakEarly: true);
        }
    }

    class LeastSquaresSphere
    {
        public LeastSquaresSphere(IReadOnlyList<Vector3D> pts)
        {
            Point = pts.Average();
            // If the average is not valid, the constructor stops here and Radius stays at its
            // default of 0.
            if(!Point.IsValid())
                return;
            // Only the upper triangle is filled. Adding the transpose afterwards makes A symmetric
            // and doubles the diagonal, so every entry becomes 2 × the covariance sum (deviations
            // from the mean sum to zero, so x·(y−ȳ) sums like (x−x̄)(y−ȳ)).
            var A = new double[3,3];
            A.SetRow(0, new []
            {
                pts.Sum(p => p.X * (p.X - Point.X))/pts.Count,
                2 * pts.Sum(p => p.X * (p.Y - Point.Y))/pts.Count,
                2 * pts.Sum(p => p.X * (p.Z - Point.Z))/pts.Count

            });
            A.SetRow(1, new[]
            {
                0.0,
                pts.Sum(p => p.Y * (p.Y - Point.Y))/pts.Count,
                2 * pts.Sum(p => p.Y * (p.Z - Point.Z))/pts.Count
            });
            A.SetRow(2, new[]
            {
                0.0, 0.0, pts.Sum(p => p.Z*(p.Z - Point.Z))/pts.Count
            });
            A = Matrix.Add(A, Matrix.Transpose(A));

            // b is the mean of |p|²·(p − centroid). Solving A·c = b gives the centre c that
            // minimises the algebraic sphere error.
            var data = pts.Select(p => p.NormSquared()).Zip(pts).ToArray();
            var b = new double[] {
                data.Sum(p => p.Item1 * (p.Item2.X - Point.X))/pts.Count, 
                data.Sum(p => p.Item1 * (p.Item2.Y - Point.Y))/pts.Count,
                data.Sum(p => p.Item1 * (p.Item2.Z - Point.Z))/pts.Count
            };

            Point = new Vector3D(A.SvdSolve(b, true));
            // For example, points at distances 1 and 3 from the centre give a radius of
            // sqrt((1+9)/2) ≈ 2.24.
            Radius = Math.Sqrt(pts.Sum(p => (p - Point).NormSquared()) / pts.Count);
        }

        public LeastSquaresSphere()
        {
            Point = Vector3D.Invalid;
            Radius = double.NaN;
        }

        public LeastSquaresSphere(Vector3D point, double radius)
        {
            Point = point;
            Radius = radius;
        }

        public Vector3D Point { get; }
        public double Radius { get; }

        public IEnumerable<double> Loss(IEnumerable<Vector3D> pts, double nominalRadius, double radiusThreshold)
        {
            // The negated comparison also rejects a NaN radius, because any comparison with NaN is
            // false.
            if (!(Math.Abs(Radius - nominalRadius) < radiusThreshold))
                return Array.Empty<double>();
            return pts.Select(p => Math.Abs((p - Point).Norm() - Radius));
        }


        /// <summary>
        /// The signed error is positive outside the sphere and negative inside, unlike the absolute
        /// values that Loss returns.
        /// </summary>
        public IEnumerable<double> Err(IEnumerable<Vector3D> pts) =>
            pts.Select(p => (p - Point).Norm() - Radius);

        public double StandardDeviation(IEnumerable<Vector3D> pts) =>
            Err(pts).ToArray().StandardDeviation();

        public double Rms(IEnumerable<Vector3D> pts) =>
            Err(pts).ToArray().Rms();

    }
}
