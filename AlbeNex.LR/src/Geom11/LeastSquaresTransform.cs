/*
 * Estimates the rigid transform that carries a list of nominal 3D points onto a matching list of
 * measured points, and reports the per-point error vectors, their RMS and their largest norm. The
 * constructor picks its method by point count: identity for none, a pure translation for one, and
 * a frame alignment along the joining line for two. For three or more it runs a Newton-Raphson
 * solve over six parameters, warm-started from GenerateInitialGuess. The solver calls back into
 * Jacobian, which perturbs the parameters through Residuals to build finite-difference
 * derivatives. Nominal and Measured are set before either runs, because both read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.Geom11
{
    [SuppressMessage("Major Code Smell", "S1698:Objects should be compared using Equals, not using ==", Justification = "Cases where equality with reference types is checked, to keep compatibility with double example, and still recommend references by overloading a reference-reference comparison along with a disregarded warning.")]
    [SuppressMessage("Minor Code Smell", "S2325:Methods and properties that don\'t access instance data should be static", Justification = "Required for compatibility with external consumer code that does not reference Geometry directly.")]
    internal readonly struct LeastSquaresTransform
    {
        public LeastSquaresTransform(IEnumerable<Vector3D> nominal, IEnumerable<Vector3D> measured, Transform3D? initialGuess = null)
        {
            // Assigned first so Error is an empty list rather than null when no points are given;
            // the other cases replace it.
            Error = new();
            var noms = nominal.ToList();
            var meas = measured.ToList();
            Nominal = noms;
            Measured = meas;
            // Unequal counts throw, because every later step pairs nominal and measured points by
            // index.
            if (Measured.Count != Nominal.Count)
                throw new Exception("Measured and Nominal point lists must have the same size.");
            switch (Measured.Count)
            {
                case 0:
                    {
                        // With no points, Rms, MaxError and the solver statistics keep their
                        // default of zero.
                        Transform = Transform3D.Identity;
                        return;
                    }
                case 1:
                    {
                        // A single pair fixes only the offset, so the transform is a translation
                        // from the nominal point to the measured point and the error is exactly
                        // zero.
                        Transform = new(meas[0] - noms[0]);
                        Error.Add(Vector3D.Zero);
                        return;
                    }
                case 2:
                    {
                        // Two points fix the direction of the line between them. The rotation
                        // about that line is set by each PerpendicularVector choice, not by the
                        // data.
                        Vector3D nDif = (noms[1] - noms[0]).Unit(), mDif = (meas[1] - meas[0]).Unit();
                        Transform3D n2o = new(noms[0]), nf = new(Vector3D.Origin, nDif, nDif.PerpendicularVector()), mf = new(Vector3D.Origin, mDif, mDif.PerpendicularVector()),
                                    m2o = new(meas[0]), tfm = m2o * mf * nf.Inverse * n2o.Inverse;
                        Transform = tfm;
                        Error = Measured.Select((m, i) => (m - tfm * noms[i])).ToList();
                        // Each e * e gives one double per error vector, and Rms is the square root
                        // of their mean.
                        Rms = Math.Sqrt(Error.Select(e => e * e).Average());
                        MaxError = Error.Select(v => v.Norm()).Max();
                        return;
                    }
                default:
                    {
                        // A caller's guess replaces the computed warm start; whichever is used is
                        // kept in InitialGuess.
                        InitialGuess = initialGuess ?? GenerateInitialGuess();
                        var initialState = InitialGuess.XyzRxRyRz;
                        var solveTimer = Stopwatch.StartNew();
                        // Six parameters and three residual components per point give meas.Count *
                        // 3 equations; Jacobian fills its rows in that same layout.
                        var result = NewtonRaphsonSolver.Solve(initialState, meas.Count * 3, Jacobian);
                        Iterations = result.Iterations;
                        ConditionNumber = result.ConditionNumber;
                        solveTimer.Stop();
                        SolveTime = solveTimer.Elapsed;
                        // Rebuilds the transform from initialState as it stands after Solve, using
                        // a translation made from the array and the angles in entries 3 to 5, the
                        // same decoding Residuals uses.
                        Transform3D tfm = Transform3D.FromRxRyRz(new Vector3D(initialState), initialState[3], initialState[4], initialState[5]);
                        Error = Measured.Select((m, i) => (m - tfm * noms[i])).ToList();
                        Rms = Error.Count > 0 ? Math.Sqrt(Error.Select(e => e * e).Average()) : 0;
                        MaxError = Error.Count > 0 ? Error.Select(v => v.Norm()).Max() : 0;
                        Transform = tfm;
                        return;
                    }
            }
        }

        /// <summary>
        /// Treats each nominal point in turn as an apex and measures the angle between its vectors
        /// to every pair of other points. Each angle is folded into 0 to pi/2, so 170 degrees
        /// counts as 10, and the largest folded angle is returned. A result near 0 means the points
        /// are almost collinear, and pi/2 means some triple forms a right angle. With fewer than
        /// three points no pair qualifies and the result is -1.
        /// </summary>
        public double MaxAngularSeparation
        {
            get
            {
                double maxAngle = -1;
                for (int i = 0; i < Nominal.Count; ++i)
                    for (int j = 0; j < Nominal.Count - 1; ++j)
                    {
                        if (i == j)
                            continue;
                        Vector3D first = Nominal[j] - Nominal[i];
                        for (int k = j + 1; k < Nominal.Count; ++k)
                        {
                            if (k == i)
                                continue;
                            double angle = first.AngleTo(Nominal[k] - Nominal[i]);
                            maxAngle = Math.Max(maxAngle, angle < (Math.PI / 2) ? angle : (Math.PI - angle));
                        }
                    }
                return maxAngle;
            }
        }

        private Transform3D InitialGuess { get; }
        private IReadOnlyList<Vector3D> Nominal { get; }
        private IReadOnlyList<Vector3D> Measured { get; }
        public Transform3D Transform { get; }
        private List<Vector3D> Error { get; }
        public double Rms { get; init; }
        public double MaxError { get; init; }
        public double ConditionNumber { get; init; }
        public int Iterations { get; init; }
        public TimeSpan SolveTime { get; init; }

        /// <summary>
        /// Builds a warm start from consecutive triples of points, wrapping at the end of the list,
        /// so n points give n triples to try. Each usable triple aligns a frame built from two
        /// edges of the nominal triangle with the matching measured one. The implied translations
        /// are averaged arithmetically and the three angles as circular means. Returns identity if
        /// every triple is rejected.
        /// </summary>
        private Transform3D GenerateInitialGuess()
        {
            Vector3D t = Vector3D.Origin;
            double sinX = 0, cosX = 0, sinY = 0, cosY = 0, sinZ = 0, cosZ = 0;
            int usedTriples = 0;

            for (int step = 0; step < Nominal.Count; ++step)
            {
                int second = (step + 1) % Nominal.Count, third = (step + 2) % Nominal.Count;
                Vector3D[] sourcePoints = [Nominal[step], Nominal[second], Nominal[third]];
                Vector3D[] sinkPoints = [Measured[step], Measured[second], Measured[third]];

                Vector3D nDif = sourcePoints[1] - sourcePoints[0],
                         nDif2 = sourcePoints[2] - sourcePoints[0],
                         nDif3 = sourcePoints[2] - sourcePoints[1],
                         mDif = sinkPoints[1] - sinkPoints[0],
                         mDif2 = sinkPoints[2] - sinkPoints[0],
                         mDif3 = sinkPoints[2] - sinkPoints[1];

                // Skip triples that are numerically degenerate; otherwise they can
                // distort the rotation average and produce an unstable warm start.
                if (nDif.Norm() < 1e-2 || nDif2.Norm() < 1e-2 || nDif3.Norm() < 1e-2 || mDif.Norm() < 1e-2 || mDif2.Norm() < 1e-2 || mDif3.Norm() < 1e-2)
                    continue;

                double sourceAngle = nDif.AngleTo(nDif2), sinkAngle = mDif.AngleTo(mDif2);
                // Rejects triples whose angle at the first point lies within 0.002 rad of 0 or pi,
                // since nearly collinear points give no stable second frame axis.
                if (sourceAngle < (1.0 / 500.0) || sourceAngle > (Math.PI - (1.0 / 500.0)) ||
                    sinkAngle < (1.0 / 500.0) || sinkAngle > (Math.PI - (1.0 / 500.0)))
                    continue;

                // Both frames sit at the origin, so fixedMotion carries rotation only; the
                // translation is recovered on the next step from the first point pair.
                Transform3D nf = new(Vector3D.Origin, nDif2, nDif),
                            mf = new(Vector3D.Origin, mDif2, mDif),
                            fixedMotion = mf * nf.Inverse;

                t += sinkPoints[0] - (fixedMotion * sourcePoints[0]);
                // Each angle adds its cosine to the sin* sums and its sine to the cos* sums, and
                // the Atan2 calls below pass them back in matching order, giving a circular mean.
                // For angles of 179 and -179 degrees this yields 180 degrees, where a plain
                // average would give 0.
                sinX += Math.Cos(fixedMotion.Rx);
                cosX += Math.Sin(fixedMotion.Rx);
                sinY += Math.Cos(fixedMotion.Ry);
                cosY += Math.Sin(fixedMotion.Ry);
                sinZ += Math.Cos(fixedMotion.Rz);
                cosZ += Math.Sin(fixedMotion.Rz);
                ++usedTriples;
            }

            return usedTriples > 0
                ? Transform3D.FromRxRyRz(t / usedTriples, Math.Atan2(cosX, sinX), Math.Atan2(cosY, sinY), Math.Atan2(cosZ, sinZ))
                : Transform3D.Identity;
        }

        /// <summary>
        /// Returns the error vector of every measured point against the transform decoded from x,
        /// in point order. The Select is lazy, but the transform is built before it returns.
        /// </summary>
        private static IEnumerable<Vector3D> Residuals(IReadOnlyList<Vector3D> measured, IReadOnlyList<Vector3D> nominal, double[] x)
        {
            Transform3D tfm = Transform3D.FromRxRyRz(new Vector3D(x), x[3], x[4], x[5]);
            return measured.Select((m, i) => (m - tfm * nominal[i]));
        }

        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "Explicit try-catch.")]
        [SuppressMessage("Performance", "HAA0502:Explicit new reference type allocation", Justification = "Type is explicitly defined.")]
        [SuppressMessage("Style", "IDE0059:Unnecessary assignment of a value", Justification = "Assignment optimized out at runtime.")]
        [SuppressMessage("Usage", "CA1806:Do not ignore method results", Justification = "Assingment optimized out at runtime.")]
        [SuppressMessage("Bug", "S2219:Runtime type checking should be simplified", Justification = "Type-check at runtime.")]
        private void Jacobian(double[] x, double[,] J, double[] f)
        {
            // Takes one central difference per parameter: shift x[v] down and up by eps, take both
            // residual sets, then restore x[v] so later columns and the final residual pass see
            // the unmodified state.
            for (int v = 0; v < x.Length; ++v)
            {
                // The step is an absolute 1e-8 for magnitudes below 1 and relative above that, so
                // x = 250 uses a step of 2.5e-6.
                double eps = Math.Abs(x[v]) < 1.0 ? 1e-8 : Math.Abs(x[v]) * 1e-8,
                     left = x[v];

                x[v] = left - eps;
                Vector3D[] leftValue = Residuals(Measured, Nominal, x).ToArray();
                x[v] = left + eps;
                Vector3D[] rightValue = Residuals(Measured, Nominal, x).ToArray();
                x[v] = left;

                int j = 0;
                // Each point's derivative fills three consecutive rows in I, J, K order, so point
                // p occupies rows 3p to 3p+2 of column v.
                foreach (var diff in rightValue.Zip(leftValue).Select(d => (d.Item1 - d.Item2) / (2 * eps)))
                {
                    J[j++, v] = diff.I;
                    J[j++, v] = diff.J;
                    J[j++, v] = diff.K;
                }
            }

            // f receives the residuals at the restored x, in the same row layout as J.
            int i2 = 0;
            foreach (Vector3D diff in Residuals(Measured, Nominal, x))
            {
                f[i2++] = diff.I;
                f[i2++] = diff.J;
                f[i2++] = diff.K;
            }
        }
    }
}
