namespace AlbeNex.LR.Geom11
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using AlbeNex.LR.Common11;
    using AlbeNex.LR.Common11.Geom;

    /// <summary>
    /// Class for generating measurements of prismatic corner cubes using the trihedral method.
    /// </summary>
    internal class TrihedralSolver
    {
        private readonly TrihedralSolverSettings _settings;

        public int[] TransitionIndices { get; private set; } = Array.Empty<int>();

        public List<PlaneInfo> Planes = new List<PlaneInfo>();
        public Transform3D Transform { get; private set; } = Transform3D.Invalid;
        public double Rms { get; private set; } = double.NaN;
        public double[] PlaneRms { get; } = { double.NaN, double.NaN, double.NaN };
        public double Quality { get; private set; } = double.NaN;

        private readonly ILog _logger = LogManager.GetLogger(typeof(TrihedralSolver));


        public TrihedralSolver(IEnumerable<ScanPoint> aer, TrihedralSolverSettings? options = null)
        {
            _settings = options ?? new TrihedralSolverSettings();
            // The input is read once into an array so both projections below see the same points,
            // even if the sequence is lazy or single-pass.
            var aerList = aer as ScanPoint[] ?? aer.ToArray();
            ScanQ = aerList.Select(p => p.Quality).ToArray();
            ScanAer = aerList.Select(p => (AzElRange)p).ToArray();
            Fit();
        }

        public TrihedralSolver(IEnumerable<AzElRangeQualityIndex> aer, TrihedralSolverSettings? options = null)
        {
            _settings = options ?? new TrihedralSolverSettings();
            var aerList = aer as AzElRangeQualityIndex[] ?? aer.ToArray();
            ScanQ = aerList.Select(p => p.Quality).ToArray();
            ScanAer = aerList.Select(p => (AzElRange)p).ToArray();
            Fit();
        }

        public TrihedralSolver(IEnumerable<AzElRangeQuality> aer, TrihedralSolverSettings? options = null)
        {
            _settings = options ?? new TrihedralSolverSettings();
            var aerList = aer as AzElRangeQuality[] ?? aer.ToArray();
            ScanQ = aerList.Select(p => p.Quality).ToArray();
            ScanAer = aerList.Select(p => (AzElRange)p).ToArray();
            Fit();
        }

        public double[] ScanQ { get; set; }
        public AzElRange[] ScanAer { get; }

        /// <summary>
        /// Controller function for calculating a fit to scan data.
        /// </summary>
        private void Fit()
        {
            using var t = new Common11.Utils.ScopedTimer(_logger, LogLevel.Debug, "Fit");
            // The order matters: each step reads what the one before it stored (transition
            // indices, then four planes, then three planes, then the transform).
            DetectTransitions();
            SegmentPlanes();
            CombinePlanes();
            SolveTransform();
            CalcRms();
        }

        /// <summary>
        /// Detect transitions in the Quality data.  A transition is a point in the quality data whose filtered first derivative is maximal
        /// and whose filtered second derivative crosses 0.
        /// </summary>
        private void DetectTransitions(int numTransitions = 8)
        {
            // Calculate first deriviative (df[i] = f[i+1] - f[i-1])
            var q = ScanQ.GaussianSmoothPeriodic(_settings.QualitySmoothingWindowWidth).ToArray();
            // The absolute first difference peaks at a face edge whether quality rises or falls
            // across it. All convolutions wrap around, so the scan is treated as a closed loop.
            var df = q.ConvolvePeriodic(new[] {-1.0, 0.0, 1.0}).Select(Math.Abs).ToArray();

            // Calculate second derivative (ddf[i] = df[i+1] - df[i-1])
            var ddf = df.ConvolvePeriodic(new[] {-1.0, 0.0, 1.0}).ToArray()
                .Select(v => (double)Math.Sign(v)).ToArray()
                .ConvolvePeriodic(new[] {1.0, -1.0})
                .Select(t => t != 0.0)
                .ToArray();

            // Zip df and ddf, discarding points where ddf is 0
            var candidates = df.Zip(ddf)
                .Select((t, i) => new Tuple<int, double, bool>(i, t.Item1, t.Item2))
                .Where(t => t.Item3)
                .ToList();

            // Fewer candidates than requested means the edges cannot be placed, so the fit stops
            // here rather than guess.
            if (candidates.Count < numTransitions)
            {
                throw new Exception($"Not enough candidate transitions found in the scan data ({candidates.Count} < {numTransitions})");
            }

            // Candidates are sorted by descending df so the strongest edges are taken. The chosen
            // indices are then put back in scan order so neighbours in the array are neighbours on
            // the loop.
            candidates.Sort((a, b) => a.Item2 > b.Item2 ? -1 : a.Item2 < b.Item2 ? 1 : 0);
            var transitionIndices = candidates.Take(numTransitions).Select(t => t.Item1).ToArray();
            Array.Sort(transitionIndices);
            TransitionIndices = transitionIndices;
        }

        /// <summary>
        /// Segment the plane scan data points into 4 contiguous groups.
        /// </summary>
        private void SegmentPlanes()
        {
            var segIdxs = new List<Tuple<int, int>>();
            var numPts = ScanQ.Length;
            var numTransitions = TransitionIndices.Length;

            // Extract start and indices using the transition indices, with an optional offset where we discard the
            // buffer at the start and end of each plane segment
            for (var ti = 0; ti < numTransitions; ti++)
            {
                var i = TransitionIndices[ti];
                // The last transition pairs with the first, so the final segment wraps past the
                // end of the scan.
                var j = TransitionIndices[(ti + 1).Mod(numTransitions)];

                var diff = (j - i).Mod(numPts);
                // A fraction of each segment is trimmed from both ends to drop edge points. For
                // example, with a length of 100 and a buffer of 0.1, 10 points go from each end
                // and 80 remain.
                var diffBuffer = (int)(diff * _settings.TransitionEdgeBuffer);
                i = (i + diffBuffer).Mod(numPts);
                diff = ((j - diffBuffer).Mod(numPts) - i).Mod(numPts);

                segIdxs.Add(new Tuple<int, int>(i, diff));
            }

            // The scan request forms a sequence of plane,spinebar,plane,inversespinebar,plane,...
            // So we segment out every other one of these planes
            var maxSizeIdx = segIdxs.ArgMax((a, b) => a.Item2 > b.Item2);
            var planes = new PlaneInfo[4];
            try
            {
                // Each iteration writes only its own slot of the array, so the fits can run in
                // parallel without locking.
                Parallel.For(0, 4, i =>
                {
                    (var a, var b) = segIdxs[(i * 2 + maxSizeIdx).Mod(segIdxs.Count)];
                    try
                    {
                        var pts = new List<Vector3D>();
                        for (var j = 0; j < b; j++)
                        {
                            pts.Add(new Vector3D(ScanAer[(a + j).Mod(numPts)]));
                        }

                        planes[i] = new PlaneInfo(pts, _settings.PlaneFitInlierThreshold);
                    }
                    catch (Exception e)
                    {
                        throw new Exception($"Unable to fit plane to {b} data starting at index {a} because: {e.Message}", e);
                    }
                });
            }
            catch (AggregateException e)
            {
                // Errors from every failed face are joined into a single message so that no
                // failure is hidden by another.
                throw new Exception(string.Join("\n", e.InnerExceptions.Select(x => x.Message)), e);
            }

            Planes = planes.ToList();
        }

        /// <summary>
        /// Because of various holes in the data, we need to "stitch" together planes that are actually part of the same original plane
        /// that's been split up.  Because the RANSAC is being run on these segments of data with discontinuities, the details of the fit
        /// can be off, and trying to calculate the intersections later will fail.  So rather than just dropping planes that look like they're
        /// actually part of the same plane, we're going to first try to stitch them back together.
        /// </summary>
        private void CombinePlanes()
        {
            // Find two most aligned planes.  If they're not adjacent, choke
            var maxDotProduct = double.PositiveInfinity;
            // Acos turns the dot product into the angle between normals. The pair with the
            // smallest angle is kept, which is the most nearly parallel pair.
            var maybeSamePlaneIdxs = new[] {-1, -1};
            for (var i = 0; i < Planes.Count; i++)
            {
                for (var j = i + 1; j < Planes.Count; j++)
                {
                    var n = Planes[i].Plane.Normal;
                    var dotProduct = Math.Acos(Math.Clamp(n.Dot(Planes[j].Plane.Normal), -1.0, 1.0));
                    if (dotProduct >= maxDotProduct)
                    {
                        continue;
                    }

                    maxDotProduct = dotProduct;
                    maybeSamePlaneIdxs = new[] {i, j};
                }
            }

            // Only a pair with j == i + 1 passes this check. Because i < j, the wrap-around pair
            // (0, 3) is rejected as well.
            if ((maybeSamePlaneIdxs[0] + 1).Mod(Planes.Count) != maybeSamePlaneIdxs[1])
            {
                throw new Exception($"Could not merge planes because similar planes were not sequential (indices {maybeSamePlaneIdxs[0]} and {maybeSamePlaneIdxs[1]})");
            }

            // Combine them into one plane
            var pts = new List<Vector3D>();
            pts.AddRange(Planes[maybeSamePlaneIdxs[0]].ScanXyz);
            pts.AddRange(Planes[maybeSamePlaneIdxs[1]].ScanXyz);
            // The higher index is removed first so the lower index still names the same plane when
            // the merged fit is stored there.
            Planes.RemoveAt(maybeSamePlaneIdxs.Max());
            try
            {
                Planes[maybeSamePlaneIdxs.Min()] = new PlaneInfo(pts, _settings.PlaneFitInlierThreshold);
            }
            catch (Exception e)
            {
                throw new Exception($"Unable to fit merged plane to a single plane because: {e.Message}", e);
            }

            // Rearrange the planes so the combined plane is first, which is what is expected by the rest of the solve method
            var lastPlaneIdx = maybeSamePlaneIdxs[0];
            // With three planes left, the list is rotated so the merged plane comes first while
            // the cyclic order of the other two is kept.
            Planes = new List<PlaneInfo>
            {
                Planes[lastPlaneIdx],
                Planes[(lastPlaneIdx + 1) % 3],
                Planes[(lastPlaneIdx + 2) % 3]
            };
        }

        /// <summary>
        /// Solve the transform.
        /// </summary>
        private void SolveTransform()
        {
            try
            {
                // The nominal frame has the vertex at the origin plus a point one normal away
                // along each face. The scanned sets below mirror that layout.
                var nominalCoordinates = new List<Vector3D> {Vector3D.Origin};
                nominalCoordinates.AddRange(NominalTrihedralNormals(_settings.NominalTrihedralAngle));

                // There are 2 ways to align the cap fit planes with the nominal trihedral normals
                // Precalculate the permutations
                var pidx1 = new[] {0, 1, 2};
                // The merged face is fixed at index 0. Only the order of the other two is unknown,
                // so swapping them gives the two candidates.
                var pidx2 = new[] {0, 2, 1};

                // Find the intersection point of the three planes
                var scannedVertex = new List<Vector3D> {IntersectPlanes()};

                // Create matching sets of points for arbitrary coordinates that encode the three cap planes on our dut.
                // Because the planes are joined, we've already established that we probably found the edge, but we don't konw for
                // sure which cap plane is which.  So we test both ways to allow for the case what the data is labeled
                // backwards in the opposite way and we'll pick the one that works.
                var scannedCoordinates = new List<Vector3D> {scannedVertex[0]};
                for (var i = 0; i < 3; i++)
                {
                    scannedVertex.Add(scannedVertex[0] + Planes[pidx1[i]].Plane.Normal);
                    scannedCoordinates.Add(scannedVertex[0] + Planes[pidx2[i]].Plane.Normal);
                }

                var fit1 = new LeastSquaresTransform(nominalCoordinates, scannedVertex);
                var fit2 = new LeastSquaresTransform(nominalCoordinates, scannedCoordinates);

                // The candidate with the lower residual wins. The same test picks the nominal
                // normal for each plane below, so the transform and the nominal planes stay
                // consistent.
                Transform = fit1.Rms < fit2.Rms
                    ? fit1.Transform
                    : fit2.Transform;

                // Calculate nominal planes based on correct alignment
                for (var i = 0; i < 3; i++)
                {
                    Planes[i].NominalPlane = fit1.Rms < fit2.Rms
                        ? nominalCoordinates[pidx1[i] + 1]
                        : nominalCoordinates[pidx2[i] + 1];
                }
            }
            catch (Exception e)
            {
                throw new Exception($"Unable to fit 3 planes to a trihedral because: {e.Message}");
            }
        }

        /// <summary>
        /// Calculate the fit statistics.
        /// </summary>
        private void CalcRms()
        {
            try
            {
                var distances = new List<double>();
                for (var i = 0; i < 3; i++)
                {
                    var plane = Planes[i];
                    // Inlier points are moved into the nominal frame. Because each nominal face
                    // passes through the origin, the dot product with its nominal normal is the
                    // point's distance from that face.
                    var d = plane.Inliers.Select(j => Transform.InverseMultiply(plane.ScanXyz[j])).Select(p => plane.NominalPlane.Dot(p)).ToList();
                    distances.AddRange(d);
                    PlaneRms[i] = Util.Rms(d);
                }

                Rms = Util.Rms(distances);
                // Quality falls linearly with Rms and is clamped at 0. For example, Rms 0.0002
                // gives 80, and any Rms of 0.001 or more gives 0.
                Quality = Math.Max(0.0, (1.0 - Rms * 1000.0) * 100.0);
            }
            catch (Exception e)
            {
                throw new Exception($"Unable to calculate RMS of trihedral because: {e.Message}", e);
            }
        }

        // Given electronic focus angle, the angle between the normals to two planes of a trihedral, calculate the
        // nominal value of the three normal directions of the trihedral planes
        private static IReadOnlyList<Vector3D> NominalTrihedralNormals(double faceAngle)
        {
            // cosl is the cosine of the angle between any two of the normals returned.
            var cosl = Math.Cos(Math.PI - 2 * Math.Asin(1 / (2 * Math.Cos(faceAngle / 2))));
            // Each vector has unit length and all three share the same z component. Any pair has
            // dot product cosl; for example, n1·n2 = -(1-cosl)/3 + (1+2cosl)/3 = cosl.
            var n1 = new Vector3D(0.0,
                -Math.Sqrt(2 * (1 - cosl) / 3),
                Math.Sqrt((1 + 2 * cosl) / 3));
            var n2 = new Vector3D(Math.Sqrt((1 - cosl) / 2),
                Math.Sqrt((1 - cosl) / 6),
                Math.Sqrt((1 + 2 * cosl) / 3));
            var n3 = new Vector3D(-Math.Sqrt((1 - cosl) / 2),
                Math.Sqrt((1 - cosl) / 6),
                Math.Sqrt((1 + 2 * cosl) / 3));
            return new[] {n1, n2, n3};
        }

        /// <summary>
        /// Calculate the intersection along the coordinate axis based on fit planes for each trihedral.
        /// </summary>
        private Vector3D IntersectPlanes()
        {
            var a = new double[3, 3];
            var d = new double[3];
            for (var i = 0; i < 3; i++)
            {
                var p = Planes[i].Plane;
                Matrix.SetRow(a, i, p.Normal.Values);
                // Each row encodes n·x = n·p, so the solution is the point common to all three
                // planes. An SVD solve still returns a least-squares point when the planes are
                // nearly parallel.
                d[i] = p.Point.Dot(p.Normal);
            }

            return new Vector3D(a.SvdSolve(d));
        }

        private static void LogDataCsv(string filename, IReadOnlyList<double[]> data, IEnumerable<string> columnNames)
        {
            try
            {
                using var f = new StreamWriter(filename);
                f.WriteLine(string.Join(",", columnNames));
                // Every column is assumed to be at least as long as the first.
                for (var i = 0; i < data[0].Length; i++)
                {
                    var ii = i;
                    f.WriteLine(string.Join(",", data.Select(d => d[ii].ToString(System.Globalization.CultureInfo.InvariantCulture))));
                }
            }
            catch (Exception e)
            {
                LogManager.GetLogger().Warn($"Error logging verbose trihedral data: {e.Message}");
            }
        }

        public class PlaneInfo
        {
            public Vector3D NominalPlane = Vector3D.Invalid;

            public PlaneInfo(IReadOnlyList<Vector3D> pts, double inlierThreshold)
            {
                ScanXyz = pts;
                Ransac = LeastSquaresPlaneExtensions.RobustLeastSquaresPlane(ScanXyz, inlierThreshold);

                // A non-finite metric means no usable model was found, so construction fails
                // instead of leaving an unusable plane.
                if (double.IsFinite(Ransac.Metric) == false)
                {
                    throw new Exception("Unable to robustly fit data to plane");
                }

                // Ensure plane normal points towards origin
                if (Plane.Point.Dot(Plane.Normal) > 0)
                {
                    Plane.FlipNormal();
                }
            }

            public IReadOnlyList<Vector3D> ScanXyz { get; }
            public LeastSquaresPlane Plane => Ransac.Model ?? new LeastSquaresPlane();
            public IEnumerable<int> Inliers => Ransac.Inliers(ScanXyz);

            public double InlierThreshold => Ransac.InlierThreshold;
            public double InlierRatio => Ransac.InlierRatio;
            public double Rms => Ransac.Metric;
            private Ransac<LeastSquaresPlane, Vector3D> Ransac { get; }
        }
    }
}
