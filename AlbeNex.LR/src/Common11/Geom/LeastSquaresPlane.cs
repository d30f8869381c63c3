using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Common11.Geom
{
    // Extensions for easy access
    static class LeastSquaresPlaneExtensions
    {
        /// <summary>
        /// Fits once to every point given, with no outlier rejection.
        /// </summary>
        public static LeastSquaresPlane LeastSquaresPlane(this IReadOnlyList<Vector3D> pts) =>
            new LeastSquaresPlane(pts);

        /// <summary>
        /// The default threshold is compared with the absolute plane residual in Ransac, which keeps
        /// indices whose loss is below the threshold.
        /// </summary>
        public static Ransac<LeastSquaresPlane, Vector3D> RobustLeastSquaresPlane(this IReadOnlyList<Vector3D> pts, double inlierFitThreshold = .0002) {
            Ransac<LeastSquaresPlane, Vector3D>.FitFunc fn1 = p => new LeastSquaresPlane(p);
            Ransac<LeastSquaresPlane, Vector3D>.LossFunc fn2 = (m,data) => m.Loss(data);
            Ransac<LeastSquaresPlane, Vector3D>.MetricFunc fn3 = (m,data) => m.Rms(data);
            return new Ransac<LeastSquaresPlane, Vector3D>(pts, fn1, fn2, fn3, inlierFitThreshold);
        }
    }

    class LeastSquaresPlane
    {
        public LeastSquaresPlane(IReadOnlyList<Vector3D> pts)
        {
            // The centroid lies on the least-squares plane, so the residuals are measured from it.
            Point = new Vector3D(pts.Sum(p => p.I) / pts.Count(), pts.Sum(p => p.J) / pts.Count(), pts.Sum(p => p.K) / pts.Count());
            double[,] A = pts.Select(p => p - Point).ToMatrix(pts.Count);
            // The plane normal is the direction of least scatter. This is the singular vector of
            // AᵀA with the smallest singular value.
            var svd = Matrix.TransposeMultiply(A, A).Svd();
            int idx = Util.ArgMin(svd.Sigma); // The normal is the matching left eigenvector
            Normal = new Vector3D(svd.U.GetCol(idx));
        }

        public LeastSquaresPlane()
        {
            Point = Vector3D.Invalid;
            Normal = Vector3D.Invalid;
        }

        public Vector3D Point { get; }
        public Vector3D Normal { get; private set; }

        /// <summary>
        /// Absolute residual: points on either side of the plane get a non-negative distance.
        /// </summary>
        public double Loss(Vector3D pt) =>
            Math.Abs(Normal.Dot(pt - Point));

        public IEnumerable<double> Loss(IEnumerable<Vector3D> pts) =>
            pts.Select(p => Loss(p));

        public double Rms(IEnumerable<Vector3D> pts) =>
            Loss(pts).Rms();

        /// <summary>
        /// Flipping the normal keeps the plane and every residual.
        /// </summary>
        public void FlipNormal() =>
            Normal = -Normal;

    }

}
