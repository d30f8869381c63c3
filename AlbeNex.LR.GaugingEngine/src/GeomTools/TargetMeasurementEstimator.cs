/*
 * Estimates how long measuring a set of targets takes by simulating the instrument's moves between
 * points. EstimateTargets orders the targets from the start position, and for each one
 * EstimateTarget builds a list of points tagged with a spacing. ScanPath passes those points in
 * order to ScanTo, which returns a time and, for scanned legs, interpolated samples. EndPosition
 * is shared state: it carries the current pointing position from one ScanTo call to the next,
 * across targets, so points must be processed in path order. For LibFel targets the samples go
 * back to the feature, which may ask for more points until it reports completion.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.GaugingEngine.GeomTools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine.GeomTools
{
    using Feature = AlbeNex.LR.LibFel.Feature;

    internal class TargetMeasurementEstimator
    {
        /// <summary>
        /// Holds its own copy of the targets given to the constructor; a null sequence leaves it
        /// empty.
        /// </summary>
        private List<ITarget> _targets = new List<ITarget>();
        /// <summary>
        /// Per target: Item1 is the time of the first move to that target, Item2 is the summed time
        /// of every later move. It is never cleared, so a repeated call overwrites entries by key.
        /// </summary>
        private Dictionary<ITarget, Tuple<double, double>> _targetEstimates = new Dictionary<ITarget, Tuple<double, double>>();

        public TargetMeasurementEstimator(IEnumerable<ITarget> targets, AzElRange startingLoc)
        {
            if (targets != null)
            {
                _targets.AddRange(targets);
            }

            StartPosition = startingLoc;
            // NaN and Invalid mark that no estimate has been run yet.
            EstimatedTime = double.NaN;
            EndPosition = AzElRange.Invalid;
            // Spacing 0 moves use the travel speed and spacing -1 moves use the maximum speed;
            // both are divided into radian deltas in ScanTo.
            TravelAngularVelocity = 1;
            MaxAngularVelocity = Math.PI / 2;
        }

        public double TravelAngularVelocity { get; set; }

        public double MaxAngularVelocity { get; set; }

        /// <summary>
        /// Estimated time in seconds
        /// </summary>
        public double EstimatedTime { get; private set; }

        public IEnumerable<ITarget> Targets { get { return _targets; } }

        public Dictionary<ITarget, Tuple<double, double>> TargetEstimates { get { return _targetEstimates; } }

        public AzElRange StartPosition { get; private set; }

        public AzElRange EndPosition { get; private set; }

        /// <summary>
        /// Calculates the path for measuring a list of targets and adds estimated measurement transit times.
        /// </summary>
        public void EstimateTargets()
        {
            EstimatedTime = 0;
            // Resetting EndPosition makes the first target's approach move start from
            // StartPosition.
            EndPosition = StartPosition;
            if (_targets.Count == 0)
            {
                return;
            }

            IEnumerable<ITarget> targets = _targets.OptimizeOrder(StartPosition.ToPoint3D(), true);
            foreach (ITarget target in targets)
            {
                Tuple<double, double> targetEstimate = EstimateTarget(target);
                EstimatedTime += targetEstimate.Item1 + targetEstimate.Item2;
                // Item1 + Item2 is every time ScanPath produced for this target.
                TargetEstimates[target] = targetEstimate;
            }
        }

        private Tuple<double, double> EstimateTarget(ITarget target)
        {
            List<double> results = new List<double>();
            ILibFelTarget libFelTarget = target as ILibFelTarget;
            if (libFelTarget == null)
            {
                // We are a 'none' type target, without any feature specific scanning.
                Tuple<ScanPath,PointSpacing> scanPath = target.CreateScanPath();
                IEnumerable<AzElRangeSpacing> lst = FlattenScanPath(scanPath.Item1, scanPath.Item2);

                // Stacking 4 gives ScanTo 500 samples per second for scanned legs.
                Tuple<IList<AzElRangeQualityIndex>, IList<double>> scan = ScanPath(lst, 4);
                results.AddRange(scan.Item2);
            }
            else
            {
                using (Feature feature = ((LibFelFeatureBase)libFelTarget.Feature).LibFelFeatureDescriptor.Instantiate())
                {
                    IEnumerable<AzElRangeSpacing> pts = libFelTarget.CreateScanPath(feature);

                    // Get starting point and mark it as a travel move
                    AzElRangeSpacing startPt = pts.First();
                    // Spacing -1 makes ScanTo time the approach at MaxAngularVelocity and add no
                    // samples. First requires the path to hold at least one point.
                    List<AzElRangeSpacing> fixedPts = new List<AzElRangeSpacing>() { new AzElRangeSpacing(startPt.Az, startPt.El, startPt.Range, -1) };
                    fixedPts.AddRange(pts.Skip(1));
                    IEnumerable<AzElRangeSpacing> tryPts = fixedPts;
                    bool done = false;
                    // The feature receives each pass's samples and may return further points to
                    // scan. Their times are appended, so only the first pass's first move lands in
                    // Item1.
                    while (!done && tryPts != null && tryPts.Count() > 0)
                    {
                        Tuple<IList<AzElRangeQualityIndex>, IList<double>> scan = ScanPath(tryPts, 4);
                        results.AddRange(scan.Item2);
                        done = feature.SetRawData(scan.Item1, out tryPts);
                    }
                }
            }

            // For example, times [2, 0.5, 0.3] give (2, 0.8), and an empty list gives (0, 0).
            double calc = 0.0, feature_atr = 0.0;
            if(results.Count >= 1)
            {
                calc = results[0];
            }

            if (results.Count >= 2)
            {
                feature_atr = results.Skip(1).Sum();
            }

            return new Tuple<double, double>(calc, feature_atr);
        }

        private IEnumerable<AzElRangeSpacing> FlattenScanPath(ScanPath sp, PointSpacing ps)
        {
            List<AzElRangeSpacing> results = new List<AzElRangeSpacing>();
            for (int segIdx = 0; segIdx < sp.SegmentCount; ++segIdx)
            {
                int ptIdx = 0;
                foreach (AzElRange pt in sp.SegmentPointsAER(segIdx))
                {
                    double pointSpacing = 0;
                    // A spacing describes the gap from the previous point, so each segment's first
                    // point keeps 0 and is timed as a travel move.
                    if (ptIdx > 0)
                    {
                        switch (ps.PointSpacingType)
                        {
                            case PointSpacing.PointSpacingDefintion.Uniform:
                                pointSpacing = ps.UniformPointSpacing;
                                break;
                            case PointSpacing.PointSpacingDefintion.UniformPerSegment:
                                pointSpacing = ps.UniformPerSegmentPointSpacing[segIdx];
                                break;
                            case PointSpacing.PointSpacingDefintion.Custom:
                                // ptIdx - 1 because custom spacings are listed per gap, one fewer
                                // than the segment's points.
                                pointSpacing = ps.CustomPointSpacing[segIdx][ptIdx - 1];
                                break;
                            default:
                                break;
                        }
                    }

                    ++ptIdx;
                    // Only the very first point of the whole path becomes a -1 move. Later segment
                    // starts stay at 0, as does any point whose spacing type matches no case.
                    if(results.Count == 0)
                    {
                        pointSpacing = -1;
                    }

                    results.Add(new AzElRangeSpacing(pt.Az, pt.El, pt.Range, pointSpacing));
                }
            }

            return results;
        }

        private Tuple<IList<AzElRangeQualityIndex>, IList<double>> ScanPath(IEnumerable<AzElRangeSpacing> pts, int stacking)
        {
            List<AzElRangeQualityIndex> scanPath = new List<AzElRangeQualityIndex>();
            List<double> times = new List<double>();
            int idx = 0;
            foreach (AzElRangeSpacing pt in pts)
            {
                // Each scanned leg gets the next index, starting at 1. Travel moves reuse the
                // current index and add no samples.
                if (pt.PointSpacing > 0)
                    ++idx;
                Tuple<IList<AzElRangeQualityIndex>, double> result = ScanTo(pt, stacking, idx);
                scanPath.AddRange(result.Item1);
                times.Add(result.Item2);
            }

            return new Tuple<IList<AzElRangeQualityIndex>, IList<double>>(scanPath, times);
        }

        private Tuple<IList<AzElRangeQualityIndex>, double> ScanTo(AzElRangeSpacing pt, int stacking, int idx)
        {
            List<AzElRangeQualityIndex> scans = new List<AzElRangeQualityIndex>();
            double scanTime = 0.0;

            double angle = EndPosition.AngleTo(pt);
            // Non-positive spacing is a pure move that yields no samples. If either end is
            // invalid, it costs 0 seconds.
            if (pt.PointSpacing <= 0)
            {
                if (EndPosition.IsValid())
                {
                    if (pt.IsValid())
                    {
                        double currentAz = EndPosition.Az, currentEl = EndPosition.El;
                        double destAz = pt.Az, destEl = pt.El;

                        // For azimuths above -π this maps both values into [-π, π), so whole-turn
                        // offsets do not count as motion.
                        currentAz = ((currentAz + Math.PI) % (2 * Math.PI)) - Math.PI;
                        destAz = ((destAz + Math.PI) % (2 * Math.PI)) - Math.PI;

                        double azDelta = Math.Abs(currentAz - destAz);
                        double elDelta = Math.Abs(currentEl - destEl);

                        // The larger axis delta sets the time. For example, az 0 to 0.5 and el 0.2
                        // to 0.1 give 0.5, which takes 0.5 s at travel speed 1.
                        double delta = Math.Max(azDelta, elDelta);
                        scanTime = delta / (pt.PointSpacing == 0 ? TravelAngularVelocity : MaxAngularVelocity);
                    }
                }
            }
            else
            {
                // Point rate is about 4000 pts/s. Assume *x* stacking
                double pointRatePerSample = (4000 / (double)stacking) / 2;
                // For example, distance 0.25 with spacing 0.01 gives 25 samples, or 0.05 s at 500
                // per second. A zero distance still yields one sample.
                int samples = (int)Math.Ceiling(EndPosition.DistanceTo(pt) / pt.PointSpacing);
                if (samples < 1)
                    samples = 1;

                scanTime = samples / pointRatePerSample;
                Vector3D delta = (Vector3D)(pt.ToPoint3D() - EndPosition.ToPoint3D());
                double ratio = 1.0 / samples;
                Point3D cur = EndPosition.ToPoint3D();
                // Samples run from EndPosition up to but not including pt, each 1/samples of the
                // way further along the straight line.
                for (int i = 0; i < samples; i++)
                {
                    Point3D result = cur + delta * (i * ratio);
                    AzElRange scan = result.ToAzElRange();
                    // Every sample gets the same 98.6 value and the leg index assigned by
                    // ScanPath.
                    scans.Add(new AzElRangeQualityIndex(scan.Az, scan.El, scan.Range, 98.6, idx));
                }
            }

            // The next ScanTo call measures its move from this point.
            EndPosition = pt;
            return new Tuple<IList<AzElRangeQualityIndex>, double>(scans, scanTime);
        }
    }
}
