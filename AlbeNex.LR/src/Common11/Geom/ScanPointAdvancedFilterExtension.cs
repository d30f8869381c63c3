/*
 * Turns a stream of scan samples (angles, range, quality, index, velocity) into a shorter, cleaned
 * and smoothed list appended to a caller's output list. AdvancedFilter stacks raw points into
 * fixed-rate windows, then works only on the newly appended tail: a running range median, removal
 * of points with non-finite quality, and a moving mean that skips windows touching a detected
 * jump. AdvancedFilterRobust instead rewrites rawPoints in place: it drops bad values, removes
 * spikes, finds range steps and angular gaps, downsamples, and smooths, then appends the result.
 * In that pipeline, event indices are segment boundaries: index i means a break between points i
 * and i+1. Each stage must use the indices produced by the stage before it, because removals and
 * downsampling renumber the points.
 */
namespace AlbeNex.LR.Common11.Geom;

using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Geom11;

internal static class ScanPointAdvancedFilterExtension
{
    /// <summary>
    /// Floor for divisors and weight sums, so a zero MAD or a zero total weight does not cause a
    /// division by zero.
    /// </summary>
    private const double MatlabEps = 0.00000000000000022204460492503131;
    /// <summary>
    /// A weight counts toward the minimum number of points that a polynomial fit needs only if it
    /// is above this value.
    /// </summary>
    private const double MinEffectiveWeight = 0.001;
    /// <summary>
    /// If the smallest singular value of the normal matrix is at most this fraction of the largest,
    /// the fit is treated as singular and the fallback value is returned.
    /// </summary>
    private const double SingularValueRatioFloor = 0.0000000001;
    /// <summary>
    /// In VerifyTrueSteps, a candidate's net step must be more than this multiple of the larger
    /// side MAD.
    /// </summary>
    private const double VerifyTrueStepsNoiseFactor = 3.0;
    /// <summary>
    /// In EvaluateJumps, a raw jump above this multiple of both the threshold and the median step
    /// marks one endpoint as an outlier.
    /// </summary>
    private const double EvaluateJumpsOutlierFactor = 2.0;
    /// <summary>
    /// Window length of the moving median that range samples are compared with when flagging
    /// isolated spikes.
    /// </summary>
    private const int IsolatedSpikeMedianWindow = 5;

    /// <summary>
    /// Global scores each residual against one MAD taken over the whole series. Local scores it
    /// against a moving median and moving MAD of the residuals.
    /// </summary>
    public enum SpikeDetectionMethod
    {
        Global,
        Local
    }

    /// <summary>
    /// Only filteredPoints entries from startIndex onward are processed, so earlier content is left
    /// alone. Interpolate also rewrites the angles in rawPoints in place before they are stacked.
    /// </summary>
    public static void AdvancedFilter(this List<ScanPoint> rawPoints, double nominalRange, double dataRate, double pointSpacing, List<int> interpolationStartIndices, List<ScanPoint> filteredPoints, AdvancedFilterSettings? settings = null)
    {
        settings ??= new AdvancedFilterSettings();
        // Records where this call's output begins, because Stack appends to filteredPoints.
        int startIndex = filteredPoints.Count;
        Interpolate(rawPoints, interpolationStartIndices);
        Stack(rawPoints, nominalRange, dataRate, filteredPoints, settings);
        // Without a usable point spacing, the jump test in MarkJumps has no distance scale, so
        // only the removal of invalid points runs.
        if (pointSpacing <= 0.0 || !double.IsFinite(pointSpacing))
        {
            RemoveInvalidPoints(filteredPoints, startIndex);
            return;
        }

        // The median runs before invalid points are removed, so its windows still span the stacked
        // positions, including placeholders for empty windows.
        OutlierFilter(filteredPoints, startIndex, settings);
        RemoveInvalidPoints(filteredPoints, startIndex);
        SmoothingFilter(filteredPoints, startIndex, pointSpacing, settings);
    }

    /// <summary>
    /// rawPoints is consumed: every stage replaces or shrinks it in place, and its final contents
    /// are appended to filteredPoints. Call it again only with fresh raw data.
    /// </summary>
    public static void AdvancedFilterRobust(this List<ScanPoint> rawPoints, double nominalRange, double dataRate, List<int> interpolationStartIndices, List<ScanPoint> filteredPoints, AdvancedFilterSettings? settings = null, bool interpolate = true)
    {
        settings ??= new AdvancedFilterSettings();

        if (interpolate)
        {
            Interpolate(rawPoints, interpolationStartIndices);
        }

        // Non-finite values in any field would corrupt the medians and MADs computed later, so
        // those points are removed first.
        rawPoints.RemoveAll(pt =>
            !double.IsFinite(pt.Az) ||
            !double.IsFinite(pt.El) ||
            !double.IsFinite(pt.Range) ||
            !double.IsFinite(pt.Quality) ||
            !double.IsFinite(pt.Velocity));

        // The range gate runs only if a finite nominal range is given and FilterByRange is on.
        // Points whose distance is exactly at the threshold are removed too.
        if (double.IsFinite(nominalRange) && settings.FilterByRange)
        {
            double rangeThreshold = settings.RobustRangeThreshold;
            rawPoints.RemoveAll(pt => Math.Abs(pt.Range - nominalRange) >= rangeThreshold);
        }

        // Quality spikes are removed against one global MAD. Removal shortens the list, and later
        // stages see the shorter list.
        rawPoints.DetectSpikesRobust(
            pt => pt.Quality,
            settings.DetectSpikesGlobalFactor,
            settings.DetectSpikesGlobalWindow,
            SpikeDetectionMethod.Global);

        // A hard velocity limit comes first, so the local spike test on velocity is not skewed by
        // gross values.
        double velocityThreshold = settings.RobustVelocityThreshold;
        rawPoints.RemoveAll(pt => Math.Abs(pt.Velocity) > velocityThreshold);

        rawPoints.DetectSpikesRobust(
            pt => pt.Velocity,
            settings.DetectSpikesLocalFactor,
            settings.DetectSpikesLocalWindow,
            SpikeDetectionMethod.Local);

        // Returns sorted break indices that refer to rawPoints after this call. The call itself
        // removes the points it classifies as outliers.
        List<int> validEvents = rawPoints.DetectAutonomousSteps3D(
            settings.AutonomousAngFactor,
            settings.AutonomousLinFactor,
            settings.AutonomousStepsWindow,
            settings.AutonomousVerificationWindow,
            settings.AutonomousAngularNoiseFloor,
            settings.AutonomousRangeNoiseFloor,
            settings.AutonomousIsolatedSpikeMinFactor,
            settings.AutonomousIsolatedSpikeThresholdFactor,
            settings.AutonomousSegmentBaselineFactor,
            settings.AutonomousSegmentFlatnessFactor,
            settings.AutonomousNmsClusterWindow,
            settings.AutonomousMinStep,
            settings.AutonomousMinGap,
            settings.AutonomousMinSegmentLength,
            settings.AutonomousEnableNms,
            settings.AutonomousHardMinLength);

        // Range spikes are replaced by their segment's moving median rather than removed. The
        // point count stays the same, so validEvents remains valid here.
        rawPoints.DetectSpikesSegmented(
            pt => pt.Range,
            (pt, newRange) => new ScanPoint(pt.Az, pt.El, newRange, pt.Quality, pt.Index, pt.Velocity),
            settings.DetectSpikesSegmentedFactor,
            settings.DetectSpikesSegmentedWindow,
            validEvents);

        // Downsampling renumbers the points. The returned segment ends are in the new numbering
        // and replace validEvents for smoothing.
        List<int> segmentEnds = rawPoints.DownsampleSymmetricAnchoredMean(dataRate, validEvents);

        rawPoints.SegmentedSmoothing(
            settings.SmoothingMode,
            settings.SmoothingWindow,
            settings.SmoothingSpatialSigma,
            settings.SmoothingRangeSigma,
            settings.SmoothingFactor,
            settings.SmoothingRangeNoiseFloor,
            settings.SmoothingSmoothAngles,
            segmentEnds);

        filteredPoints.AddRange(rawPoints);
    }

    /// <summary>
    /// For each pair of consecutive start indices, replaces the Az and El of the points strictly
    /// between them with a straight line between the two endpoints. Range and the other fields are
    /// kept. Example: starts 10 and 14 with Az 1.0 and 2.0 give dAz 0.25, so points 11, 12 and 13
    /// get 1.25, 1.5 and 1.75. With fewer than two start indices, nothing changes.
    /// </summary>
    public static void Interpolate(this List<ScanPoint> rawPoints, List<int> interpolationStartIndices)
    {
        if (rawPoints.Count == 0)
        {
            return;
        }

        for (int k = 0; k < interpolationStartIndices.Count - 1; k++)
        {
            int start = interpolationStartIndices[k];
            int num = interpolationStartIndices[k + 1] - start;
            // start + num is the next start index, which is used as the right endpoint, so it must
            // exist in the list.
            if (start + num >= rawPoints.Count)
            {
                throw new ArgumentException("interpolation start indices exceed number of points.");
            }

            double dAz = (rawPoints[start + num].Az - rawPoints[start].Az) / num;
            double dEl = (rawPoints[start + num].El - rawPoints[start].El) / num;

            for (int i = 1; i < num; i++)
            {
                int idx = start + i;
                rawPoints[idx] = new ScanPoint(new AzElRange(rawPoints[start].Az + (dAz * i), rawPoints[start].El + (dEl * i), rawPoints[idx].Range), rawPoints[idx].Quality, rawPoints[idx].Index, rawPoints[idx].Velocity);
            }
        }
    }

    /// <summary>
    /// Removes every point whose quality is non-finite. The loop runs backwards so RemoveAt never
    /// shifts an index that is still to be visited.
    /// </summary>
    public static void RemoveInvalidPoints(this List<ScanPoint> rawPoints)
    {
        for (int i = rawPoints.Count - 1; i >= 0; i--)
        {
            if (!double.IsFinite(rawPoints[i].Quality))
            {
                rawPoints.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Removes points whose selected value lies more than factor robust deviations from a
    /// moving-median trend. Residuals are taken from a moving median of the given window, then
    /// scored by the chosen method. Example with Global: residual median 0, scaled MAD 0.5 and
    /// factor 3 mean a residual of 2.0 scores 4 and is removed. Lists with fewer than three points
    /// are left unchanged.
    /// </summary>
    public static void DetectSpikesRobust(this List<ScanPoint> rawPoints, Func<ScanPoint, double> selector, double factor, int window, SpikeDetectionMethod method = SpikeDetectionMethod.Global)
    {
        int n = rawPoints.Count;
        if (n < 3)
        {
            return;
        }

        double[] values = rawPoints.Select(selector).ToArray();
        double[] med = MovingMedian(values, window);
        double[] residuals = new double[n];
        for (int i = 0; i < n; i++)
        {
            residuals[i] = values[i] - med[i];
        }

        double[] score;
        if (method == SpikeDetectionMethod.Local)
        {
            // Local mode re-centres the residuals on their own moving median, then divides by a
            // moving MAD scaled by 1.4826. This follows changes in noise level along the scan.
            double[] locMed = MovingMedian(residuals, window);
            double[] absDev = new double[n];
            for (int i = 0; i < n; i++)
            {
                absDev[i] = Math.Abs(residuals[i] - locMed[i]);
            }

            double[] locMad = MovingMedian(absDev, window);
            score = new double[n];
            for (int i = 0; i < n; i++)
            {
                // Where the local MAD is zero, the floor makes any nonzero deviation score very
                // large, so that point is removed.
                score[i] = Math.Abs(residuals[i] - locMed[i]) / Math.Max(1.4826 * locMad[i], MatlabEps);
            }
        }
        else
        {
            double gMad = Math.Max(MedianAbsoluteDeviation(residuals, out double center), MatlabEps);
            score = new double[n];
            for (int i = 0; i < n; i++)
            {
                score[i] = Math.Abs(residuals[i] - center) / gMad;
            }
        }

        var keep = new List<ScanPoint>(n);
        for (int i = 0; i < n; i++)
        {
            if (score[i] <= factor)
            {
                keep.Add(rawPoints[i]);
            }
        }

        // The list is rebuilt only if at least one point failed the test.
        if (keep.Count == n)
        {
            return;
        }

        rawPoints.Clear();
        rawPoints.AddRange(keep);
    }

    /// <summary>
    /// Finds range steps and angular gaps. It merges the outlier flags from several tests, unflags
    /// points next to events, and flags short implausible segments. It then removes the flagged
    /// points from rawPoints, remaps event indices to the shortened list, and rechecks each event
    /// against minStep or minGap in the cleaned data. Returns the sorted, distinct union of step
    /// and gap indices; each index i marks a break between points i and i+1. Fewer than two points
    /// gives an empty list.
    /// </summary>
    public static List<int> DetectAutonomousSteps3D(this List<ScanPoint> rawPoints, double angThreshold, double linThreshold, int window, int verificationWindow, double angularNoiseFloor, double rangeNoiseFloor, double isolatedSpikeMinFactor, double isolatedSpikeThresholdFactor, double segmentBaselineFactor, double segmentFlatnessFactor, int nmsClusterWindow, double minStep, double minGap, int minSegmentLength, bool enableNms, int hardMinLength)
    {
        int n = rawPoints.Count;
        if (n < 2)
        {
            return new List<int>();
        }

        var az = new double[n];
        var el = new double[n];
        var r = new double[n];
        for (int i = 0; i < n; i++)
        {
            az[i] = rawPoints[i].Az;
            el[i] = rawPoints[i].El;
            r[i] = rawPoints[i].Range;
        }

        var (dAng, dR, threshAng, threshLin, isolatedSpikes) = PrepareStepSignals(az, el, r, angThreshold, linThreshold, minStep, angularNoiseFloor, rangeNoiseFloor, isolatedSpikeMinFactor, isolatedSpikeThresholdFactor);
        var angularGaps = DetectAngularGapCandidates(r, dAng, threshAng, minGap);
        // EvaluateJumps takes the maximum with minStep again, so the range threshold is never
        // below minStep.
        double effLinThreshold = Math.Max(threshLin, minStep);
        var (linearSteps, linearOutliers) = DetectRangeCandidates(r, dR, effLinThreshold, minStep, window);

        // Points that stand out from the five-point range median count as outliers even if no jump
        // test flagged them.
        for (int i = 0; i < n; i++)
        {
            linearOutliers[i] = linearOutliers[i] || isolatedSpikes[i];
        }

        // Only range candidates go through the two-sided median check and clustering. Angular gaps
        // go straight into the event list.
        linearSteps = VerifyTrueSteps(r, linearSteps, minStep, enableNms, verificationWindow, nmsClusterWindow);
        List<int> rawEvents = angularGaps.Concat(linearSteps).Distinct().OrderBy(x => x).ToList();
        // If there are no events, RemoveAndMapOutliers still removes outliers but returns empty
        // event lists.
        bool hasValidRawEvents = rawEvents.Count > 0;

        // Points on either side of an event are kept unless they are isolated spikes, so a real
        // step is not erased by its own jump flags.
        bool[] outlierPoints = ProtectBoundaryPoints(linearOutliers, rawEvents, isolatedSpikes, n);
        outlierPoints = ClassifySegmentOutliers(r, rawEvents, minStep, minSegmentLength, hardMinLength, segmentBaselineFactor, segmentFlatnessFactor, outlierPoints);

        var (cleanedSteps, cleanedGaps) = RemoveAndMapOutliers(rawPoints, outlierPoints, linearSteps, angularGaps, hasValidRawEvents);

        // Removing points can merge neighbours across a break, so each remapped event is checked
        // again on the shortened list.
        var (finalSteps, finalGaps) = ValidateMappedEvents(rawPoints, cleanedSteps, cleanedGaps, minStep, minGap);

        return finalSteps.Concat(finalGaps).Distinct().OrderBy(x => x).ToList();
    }

    /// <summary>
    /// Builds the differences between neighbouring samples and the statistical thresholds. dAng[i]
    /// is the straight-line angular distance between samples i and i+1, and dR[i] is their absolute
    /// range difference. Each threshold is median + factor × scaled MAD + noise floor. Example: a
    /// dR median of 0.01, MAD 0.005, factor 4 and floor 0.02 give 0.05.
    /// </summary>
    private static (double[] dAng, double[] dR, double threshAng, double threshLin, bool[] isolatedSpikes) PrepareStepSignals(double[] az, double[] el, double[] r, double angThreshold, double linThreshold, double minStep, double angularNoiseFloor, double rangeNoiseFloor, double isolatedSpikeMinFactor, double isolatedSpikeThresholdFactor)
    {
        int n = r.Length;
        var dAng = new double[n - 1];
        var dR = new double[n - 1];
        for (int i = 0; i < n - 1; i++)
        {
            double daz = az[i + 1] - az[i];
            double del = el[i + 1] - el[i];
            dAng[i] = Math.Sqrt((daz * daz) + (del * del));
            dR[i] = Math.Abs(r[i + 1] - r[i]);
        }

        double angMad = MedianAbsoluteDeviation(dAng, out double angCenter);
        double threshAng = angCenter + (angThreshold * angMad) + angularNoiseFloor;
        double linMad = MedianAbsoluteDeviation(dR, out double linCenter);
        double threshLin = linCenter + (linThreshold * linMad) + rangeNoiseFloor;

        double[] rMed = MovingMedian(r, IsolatedSpikeMedianWindow);
        // A sample is an isolated spike if it differs from its five-point moving median by more
        // than the larger of two values: minStep times its factor, or the range threshold times
        // its factor.
        double isolatedThreshold = Math.Max(minStep * isolatedSpikeMinFactor, threshLin * isolatedSpikeThresholdFactor);
        bool[] isolatedSpikes = new bool[n];
        for (int i = 0; i < n; i++)
        {
            isolatedSpikes[i] = Math.Abs(r[i] - rMed[i]) > isolatedThreshold;
        }

        return (dAng, dR, threshAng, threshLin, isolatedSpikes);
    }

    /// <summary>
    /// Returns each index i where the angular difference between samples i and i+1 exceeds both the
    /// statistical threshold and minGap converted to an angle at the mean range of the two samples.
    /// </summary>
    private static List<int> DetectAngularGapCandidates(double[] r, double[] dAng, double threshAng, double minGap)
    {
        var candidates = new List<int>();
        for (int i = 0; i < dAng.Length; i++)
        {
            double midRange = (r[i] + r[i + 1]) / 2.0;
            // The gap distance becomes an angle as arc length divided by range. Example: minGap
            // 0.5 at mid range 100 gives 0.005. The epsilon floor covers zero or negative ranges.
            double angularGapThreshold = minGap / Math.Max(midRange, MatlabEps);
            double effThreshold = Math.Max(threshAng, angularGapThreshold);
            if (dAng[i] > effThreshold)
            {
                candidates.Add(i);
            }
        }

        return candidates;
    }

    /// <summary>
    /// Runs EvaluateJumps on the range sequence forwards and on its reverse, and returns the union
    /// of step indices and outlier flags. EvaluateJumps breaks ties toward the later point, so the
    /// reverse pass judges each jump from the other side too.
    /// </summary>
    private static (List<int> linearSteps, bool[] linearOutliers) DetectRangeCandidates(double[] r, double[] dR, double effThreshold, double minStep, int window)
    {
        int n = r.Length;
        List<int> forwardEvents = EvaluateJumps(r, dR, effThreshold, minStep, window, out bool[] forwardOutliers);

        double[] reverseR = new double[n];
        for (int i = 0; i < n; i++)
        {
            reverseR[i] = r[n - 1 - i];
        }

        var reverseDR = new double[n - 1];
        for (int i = 0; i < n - 1; i++)
        {
            reverseDR[i] = Math.Abs(reverseR[i + 1] - reverseR[i]);
        }

        // In the reversed sequence, gap idx lies between original points n-1-idx and n-2-idx, so
        // it maps back to original gap n-2-idx. Example: with n = 10, reverse gap 0 becomes gap 8.
        IEnumerable<int> reverseRaw = EvaluateJumps(reverseR, reverseDR, effThreshold, minStep, window, out bool[] reverseOutliersRev)
            .Select(idx => (n - 2) - idx);

        var reverseOutliers = new bool[n];
        for (int i = 0; i < n; i++)
        {
            // The outlier flags from the reverse pass are stored in reversed order and are flipped
            // back to original positions here.
            reverseOutliers[i] = reverseOutliersRev[n - 1 - i];
        }

        List<int> linearSteps = forwardEvents.Concat(reverseRaw).Distinct().OrderBy(x => x).ToList();

        var linearOutliers = new bool[n];
        for (int i = 0; i < n; i++)
        {
            linearOutliers[i] = forwardOutliers[i] || reverseOutliers[i];
        }

        return (linearSteps, linearOutliers);
    }

    /// <summary>
    /// If nothing is flagged, returns the input lists as they are. Otherwise removes flagged points
    /// from points in place. Each event index is shifted down by the number of flagged points at or
    /// before it. Example: outliers at 2 and 5 move an event at 6 to 4. Mapped indices that no
    /// longer have a following point are dropped.
    /// </summary>
    private static (List<int> mappedSteps, List<int> mappedGaps) RemoveAndMapOutliers(List<ScanPoint> points, bool[] outlierPoints, List<int> rawStepIndices, List<int> rawGapIndices, bool hasValidEvents)
    {
        int n = outlierPoints.Length;
        if (!outlierPoints.Any(o => o))
        {
            return (rawStepIndices, rawGapIndices);
        }

        var cumOutliers = new int[n];
        int running = 0;
        for (int i = 0; i < n; i++)
        {
            running += outlierPoints[i] ? 1 : 0;
            cumOutliers[i] = running;
        }

        var keptPoints = new List<ScanPoint>(n);
        for (int i = 0; i < n; i++)
        {
            if (!outlierPoints[i])
            {
                keptPoints.Add(points[i]);
            }
        }

        points.Clear();
        points.AddRange(keptPoints);

        if (!hasValidEvents)
        {
            return (new List<int>(), new List<int>());
        }

        int maxLen = points.Count;
        // An event needs points v and v+1, so only indices from 0 to Count-2 survive. Distinct
        // merges events that collapse onto the same position.
        var cleanedSteps = rawStepIndices.Select(idx => idx - cumOutliers[idx]).Distinct().Where(v => v >= 0 && v < (maxLen - 1)).OrderBy(v => v).ToList();
        var cleanedGaps = rawGapIndices.Select(idx => idx - cumOutliers[idx]).Distinct().Where(v => v >= 0 && v < (maxLen - 1)).OrderBy(v => v).ToList();
        return (cleanedSteps, cleanedGaps);
    }

    /// <summary>
    /// Keeps a step only if the 3D distance between its two points is at least minStep. Keeps a gap
    /// only if its angular separation times the mean range is at least minGap. Math.Sin and
    /// Math.Cos take radians, so Az and El are treated as radians here.
    /// </summary>
    private static (List<int> mappedSteps, List<int> mappedGaps) ValidateMappedEvents(List<ScanPoint> points, List<int> mappedSteps, List<int> mappedGaps, double minStep, double minGap)
    {
        var finalSteps = new List<int>();
        var finalGaps = new List<int>();
        if (points.Count < 2)
        {
            return (finalSteps, finalGaps);
        }

        double[,]? xyzRecon = null;
        if (mappedSteps.Count > 0)
        {
            // Cartesian coordinates are built only if there are steps to check. Azimuth is
            // measured from the z axis, and elevation lifts toward y.
            xyzRecon = new double[points.Count, 3];
            for (int i = 0; i < points.Count; i++)
            {
                double a = points[i].Az;
                double e = points[i].El;
                double rr = points[i].Range;
                xyzRecon[i, 0] = -rr * Math.Sin(a) * Math.Cos(e);
                xyzRecon[i, 1] = rr * Math.Sin(e);
                xyzRecon[i, 2] = rr * Math.Cos(a) * Math.Cos(e);
            }

            foreach (int idx in mappedSteps)
            {
                if (Distance3D(xyzRecon, idx + 1, xyzRecon, idx) >= minStep)
                {
                    finalSteps.Add(idx);
                }
            }
        }

        if (mappedGaps.Count > 0)
        {
            foreach (int idx in mappedGaps)
            {
                double daz = points[idx + 1].Az - points[idx].Az;
                double del = points[idx + 1].El - points[idx].El;
                double r = points[idx].Range;
                double rNext = points[idx + 1].Range;
                double angularDisplacement = Math.Sqrt((daz * daz) + (del * del)) * ((r + rNext) / 2.0);
                if (angularDisplacement >= minGap)
                {
                    finalGaps.Add(idx);
                }
            }
        }

        return (finalSteps, finalGaps);
    }

    /// <summary>
    /// Within each segment, replaces values whose residual from the moving median scores above
    /// factor against that segment's own MAD with the median itself. Segments shorter than three
    /// points are left unchanged. The point count never changes. updater rebuilds every point,
    /// including unchanged ones.
    /// </summary>
    public static void DetectSpikesSegmented(this List<ScanPoint> rawPoints, Func<ScanPoint, double> selector, Func<ScanPoint, double, ScanPoint> updater, double factor, int window, IReadOnlyList<int> segmentEndIndices)
    {
        int n = rawPoints.Count;
        if (n == 0)
        {
            return;
        }

        double[] values = rawPoints.Select(selector).ToArray();
        // Replacements go into a separate copy, so every score is computed from the original
        // values.
        double[] updated = (double[])values.Clone();

        foreach (var (start, end) in BuildSegments(segmentEndIndices, n))
        {
            if (end < start)
            {
                continue;
            }

            int len = (end - start) + 1;
            if (len < 3)
            {
                continue;
            }

            double[] seg = values[start..(end + 1)];
            double[] med = MovingMedian(seg, window);
            double[] residual = new double[len];
            for (int i = 0; i < len; i++)
            {
                residual[i] = seg[i] - med[i];
            }

            // The epsilon is added rather than used as a floor, so a perfectly flat segment still
            // gives finite scores.
            double localMad = MedianAbsoluteDeviation(residual, out double center) + MatlabEps;
            for (int i = 0; i < len; i++)
            {
                double score = Math.Abs(residual[i] - center) / localMad;
                if (score > factor)
                {
                    updated[start + i] = med[i];
                }
            }
        }

        for (int i = 0; i < n; i++)
        {
            rawPoints[i] = updater(rawPoints[i], updated[i]);
        }
    }

    /// <summary>
    /// Reduces each segment to roughly one point per sampleSpacing source points, without crossing
    /// segment boundaries. Centres are spread evenly from the first to the last point of the
    /// segment. Each output averages the points around its centre, clipped to the segment. The
    /// first and last outputs keep the angles of the endpoint. Returns the last output index of
    /// each segment except the final one.
    /// </summary>
    public static List<int> DownsampleSymmetricAnchoredMean(this List<ScanPoint> rawPoints, double dataRate, IReadOnlyList<int> segmentEndIndices)
    {
        // The exception message treats 24414 as the source rate, so sampleSpacing is the number of
        // source points per output point, and it must be at least 1.
        double sampleSpacing = 24414.0 / dataRate;
        if (sampleSpacing < 1.0)
        {
            throw new ArgumentException($"Downsample rate must be lower than source rate ({24414.0}).", nameof(dataRate));
        }

        var segmentEnds = new List<int>();
        int n = rawPoints.Count;
        if (n == 0)
        {
            return segmentEnds;
        }

        List<(int start, int end)> segments = BuildSegments(segmentEndIndices, n);
        // Example: spacing 4 gives leftRadius 2 and rightRadius 1, so each window covers four
        // points, from center-2 to center+1.
        int leftRadius = (int)Math.Floor(sampleSpacing / 2.0);
        int rightRadius = (int)Math.Floor((sampleSpacing - 1.0) / 2.0);
        var downsampled = new List<ScanPoint>(n);
        for (int i = 0; i < segments.Count; i++)
        {
            var (start, end) = segments[i];
            int approxCount = (int)Math.Floor((end - start) / sampleSpacing) + 1;
            double lastIdx = start + ((approxCount - 1) * sampleSpacing);
            // If the spacing grid does not land exactly on the segment end, one extra centre is
            // added. Example: segment 0..10 at spacing 4 gives approxCount 3 and lastIdx 8, so
            // count is 4.
            int count = approxCount + (Math.Abs(lastIdx - end) > 1e-9 ? 1 : 0);
            List<int> centers;
            if (count < 2)
            {
                // count is below 2 only for a single-point segment. Distinct then leaves that one
                // point as the only centre.
                centers = new List<int> { start, end }.Distinct().ToList();
            }
            else
            {
                centers = new List<int>(count);
                for (int idx = 0; idx < count; idx++)
                {
                    if (idx == count - 1)
                    {
                        centers.Add(end);
                    }
                    else
                    {
                        // Centres are evenly spaced and rounded. With count 4 over 0..10, this
                        // gives 0, 3, 7 and 10.
                        double raw = start + (idx * (double)(end - start) / (count - 1));
                        centers.Add((int)Math.Round(raw, MidpointRounding.AwayFromZero));
                    }
                }

                centers = centers.Distinct().ToList();
            }

            for (int k = 0; k < centers.Count; k++)
            {
                int center = centers[k];
                int left = Math.Max(start, center - leftRadius);
                int right = Math.Min(end, center + rightRadius);
                // At the segment endpoints only range is averaged, so the segment's angular extent
                // stays anchored to its real end samples. Quality, index and velocity always come
                // from the centre point.
                downsampled.Add((k == 0 || k == centers.Count - 1) ? AverageScanPointRangeOnly(rawPoints, center, left, right) : AverageScanPointRange(rawPoints, center, left, right));
            }

            // Segment ends are recorded after each segment's outputs are added, so they use the
            // downsampled numbering.
            if (i < segments.Count - 1)
            {
                segmentEnds.Add(downsampled.Count - 1);
            }
        }

        rawPoints.Clear();
        rawPoints.AddRange(downsampled);
        return segmentEnds;
    }

    /// <summary>
    /// Smooths each segment on its own. Range outliers are first repaired against a local median,
    /// then range is smoothed with bilateral weights and the fit chosen by mode. Angles get an
    /// optional weighted linear fit. Quality, index and velocity pass through unchanged. Segments
    /// shorter than three points are left unchanged.
    /// </summary>
    public static void SegmentedSmoothing(this List<ScanPoint> rawPoints, AdvancedFilterSmoothingMode mode, int window, double spatialSigma, double rangeSigma, double smoothingFactor, double rangeNoiseFloor, bool smoothAngles, IReadOnlyList<int> segmentEndIndices)
    {
        int n = rawPoints.Count;
        if (n == 0)
        {
            return;
        }

        // This works out to window / 2, so the kernel spans 2 × halfWindow + 1 points. Example:
        // window 7 or 8 gives half widths 3 and 4.
        int halfWindow = ((2 * (window / 2)) + 1) / 2;
        double[] spatialWeights = new double[(2 * halfWindow) + 1];
        for (int i = 0; i < spatialWeights.Length; i++)
        {
            int offset = i - halfWindow;
            // Gaussian spatial weight. Example: sigma 2 at offset 2 gives exp(-0.5), about 0.61.
            spatialWeights[i] = Math.Exp(-(offset * offset) / (2.0 * spatialSigma * spatialSigma));
        }

        List<(int start, int end)> segments = BuildSegments(segmentEndIndices, n);

        // The channels are stored by position: 0 Az, 1 El, 2 Range, 3 Quality, 4 Index, 5
        // Velocity. The code below depends on these positions.
        var arrays = new[]
        {
            rawPoints.Select(p => p.Az).ToArray(),
            rawPoints.Select(p => p.El).ToArray(),
            rawPoints.Select(p => p.Range).ToArray(),
            rawPoints.Select(p => p.Quality).ToArray(),
            rawPoints.Select(p => (double)p.Index).ToArray(),
            rawPoints.Select(p => p.Velocity).ToArray()
        };

        // Results are written into copies so every window reads unsmoothed source data. Segments
        // that are skipped keep their original values.
        double[][] working = arrays.Select(c => (double[])c.Clone()).ToArray();

        foreach (var (start, end) in segments)
        {
            int len = (end - start) + 1;
            if (len < 3)
            {
                continue;
            }

            double[] r = arrays[2][start..(end + 1)];
            double[] repairedR = (double[])r.Clone();
            for (int i = 0; i < len; i++)
            {
                // Range repair compares each sample with the median of up to 15 neighbours in the
                // same segment. Windows read the unrepaired values, so one repair does not affect
                // the next.
                int ws = Math.Max(0, i - 7);
                int we = Math.Min(len - 1, i + 7);
                // The noise floor keeps the tolerance above zero when the local MAD is zero.
                double s = MedianAbsoluteDeviation(r[ws..(we + 1)], out double center) + rangeNoiseFloor;
                if (Math.Abs(r[i] - center) > smoothingFactor * s)
                {
                    repairedR[i] = center;
                }
            }

            double[][] segSource = new double[arrays.Length][];
            for (int c = 0; c < arrays.Length; c++)
            {
                segSource[c] = c == 2 ? repairedR : arrays[c][start..(end + 1)];
            }

            double[][] output = new double[arrays.Length][];
            for (int c = 0; c < arrays.Length; c++)
            {
                output[c] = new double[len];
            }

            for (int i = 0; i < len; i++)
            {
                int ls = Math.Max(0, i - halfWindow);
                int le = Math.Min(len - 1, i + halfWindow);
                int count = (le - ls) + 1;
                double[] dist = new double[count];
                double[] localWeights = new double[count];

                for (int j = 0; j < count; j++)
                {
                    int global = ls + j;
                    // Offsets are relative to the centre sample, so the intercept c[0] of a fitted
                    // polynomial is its value at that sample.
                    dist[j] = global - i;
                    localWeights[j] = spatialWeights[global - i + halfWindow];
                }

                int edgeDist = Math.Min(i, len - 1 - i);
                // Equals 1 at a segment end and falls linearly to 0 at halfWindow samples in.
                // Example: halfWindow 4 at i = 1 gives 0.75. Adaptive mode uses it to favour the
                // linear fit near edges.
                double anchorWeight = halfWindow == 0 ? 0.0 : Math.Max(0.0, 1.0 - (edgeDist / (double)halfWindow));

                for (int c = 0; c < arrays.Length; c++)
                {
                    double center = segSource[c][i];
                    if (c == 2)
                    {
                        double[] localY = segSource[c][ls..(le + 1)];
                        // Range weights combine spatial closeness with closeness in value, so
                        // samples across a remaining step count for little.
                        double[] rangeWeights = BilateralWeights(localY, localWeights, center, rangeSigma);
                        double bilateralValue = BilateralAverage(localY, rangeWeights, center);
                        // Fits that cannot be solved fall back to the bilateral average. Median
                        // mode ignores weights and sorts a clone, so localY is not reordered.
                        output[c][i] =  mode switch
                        {
                            AdvancedFilterSmoothingMode.Poly1 => SolveWeightedPolyCenter(localY, rangeWeights, BuildPolyBasis(dist, order: 1), bilateralValue),
                            AdvancedFilterSmoothingMode.Poly2 => SolveWeightedPolyCenter(localY, rangeWeights, BuildPolyBasis(dist, order: 2), bilateralValue),
                            AdvancedFilterSmoothingMode.Adaptive => SolveAdaptivePolyCenter(localY, rangeWeights, BuildPolyBasis(dist, order: 1), BuildPolyBasis(dist, order: 2), anchorWeight, bilateralValue),
                            AdvancedFilterSmoothingMode.Median => Median((double[])localY.Clone()),
                            _ => bilateralValue
                        };
                    }
                    else if (c is 0 or 1)
                    {
                        if (!smoothAngles)
                        {
                            output[c][i] = center;
                        }
                        else
                        {
                            double[] localY = segSource[c][ls..(le + 1)];
                            // Angles use spatial weights only. A window of one sample keeps its
                            // value.
                            output[c][i] = localY.Length >= 2 ? SolveWeightedPolyCenter(localY, localWeights, BuildPolyBasis(dist, order: 1), center) : center;
                        }
                    }
                    else
                    {
                        output[c][i] = center;
                    }
                }
            }

            for (int c = 0; c < arrays.Length; c++)
            {
                Array.Copy(output[c], 0, working[c], start, len);
            }
        }

        for (int i = 0; i < n; i++)
        {
            // Index was carried as a double and is rounded back to an integer.
            rawPoints[i] = new ScanPoint(working[0][i], working[1][i], working[2][i], working[3][i], (int)Math.Round(working[4][i], MidpointRounding.AwayFromZero), working[5][i]);
        }
    }

    /// <summary>
    /// Groups consecutive points into windows that average sampleSpacing points each, and emits one
    /// averaged point per window. Only points passing the quality, velocity and range checks are
    /// averaged. A window with no accepted points emits an Invalid placeholder, so the output keeps
    /// one entry per window. A final partial window is emitted only if it has accepted points.
    /// </summary>
    public static void Stack(this IReadOnlyList<ScanPoint> points, double nominalRange, double dataRate, List<ScanPoint> stackedPoints, AdvancedFilterSettings? settings = null)
    {
        settings ??= new AdvancedFilterSettings();
        double qualityThreshold = settings.QualityThreshold / 0.3305;
        double velocityThreshold = settings.VelocityThreshold;
        double rangeThreshold = settings.RangeThreshold;
        double sampleSpacing = 24414.0 / dataRate;
        if (sampleSpacing < 1.0)
        {
            throw new ArgumentException("Data rate must be less than or equal to 24414", nameof(dataRate));
        }

        int pointCount = 0;
        int stackSize = 0;
        int validInWindow = 0;
        int windowSize = 0;
        double sumAz = 0.0;
        double sumEl = 0.0;
        double sumRange = 0.0;
        double sumQuality = 0.0;
        double sumVelocity = 0.0;
        double sumIndex = 0.0;

        foreach (ScanPoint pt in points)
        {
            if (stackSize == 0)
            {
                // Window sizes alternate so their running total tracks the spacing. Example:
                // spacing 2.5 gives sizes 2, 3, 2, 3. Since spacing is at least 1, each size is at
                // least 1.
                stackSize = (int)Math.Floor((pointCount + 1) * sampleSpacing) - (int)Math.Floor(pointCount * sampleSpacing);
                pointCount++;
                validInWindow = 0;
                windowSize = 0;
            }

            windowSize++;

            if (pt.Quality >= qualityThreshold &&
                Math.Abs(pt.Velocity) <= velocityThreshold &&
                (double.IsNaN(nominalRange) || Math.Abs(pt.Range - nominalRange) < rangeThreshold))
            {
                sumAz += pt.Az;
                sumEl += pt.El;
                sumRange += pt.Range;
                sumQuality += pt.Quality;
                sumVelocity += pt.Velocity;
                sumIndex += pt.Index;
                validInWindow++;
            }

            if (windowSize == stackSize)
            {
                stackedPoints.Add(
                    validInWindow > 0
                        ? new ScanPoint(new AzElRangeQualityIndex(sumAz / validInWindow, sumEl / validInWindow, sumRange / validInWindow, sumQuality / validInWindow, (int)Math.Ceiling(sumIndex / validInWindow)), sumVelocity / validInWindow)
                        : new ScanPoint(AzElRangeQuality.Invalid, -1, 0.0));

                sumAz = 0.0;
                sumEl = 0.0;
                sumRange = 0.0;
                sumQuality = 0.0;
                sumVelocity = 0.0;
                sumIndex = 0.0;
                validInWindow = 0;
                stackSize = 0;
                windowSize = 0;
            }
        }

        if (validInWindow > 0)
        {
            stackedPoints.Add(new ScanPoint(new AzElRangeQualityIndex(sumAz / validInWindow, sumEl / validInWindow, sumRange / validInWindow, sumQuality / validInWindow, (int)Math.Ceiling(sumIndex / validInWindow)), sumVelocity / validInWindow));
        }
    }

    /// <summary>
    /// Replaces each range in the new tail with the median of the finite ranges in its window. The
    /// window is centred for odd sizes and extends one point further left for even sizes. Windows
    /// are read from an unmodified copy, so replaced values do not feed later medians. Points too
    /// close to either end, and points whose range is NaN, are left as they are.
    /// </summary>
    public static void OutlierFilter(this List<ScanPoint> filteredPoints, int startIndex, AdvancedFilterSettings? settings = null)
    {
        settings ??= new AdvancedFilterSettings();
        int window = settings.OutlierFilterWindow;
        if (window < 2 || filteredPoints.Count - startIndex < window)
        {
            return;
        }

        List<ScanPoint> slice = filteredPoints.Slice(startIndex, filteredPoints.Count - startIndex);
        var src = new List<ScanPoint>(slice);
        int k = window / 2;
        // q is 1 for even windows. Example: window 4 gives k 2, so the window for point i covers
        // i-2 to i+1, and i runs up to Count-2.
        int q = Convert.ToInt32(window % 2 == 0);

        for (int i = k; i < slice.Count - k + q; i++)
        {
            if (double.IsNaN(src[i].Range))
            {
                continue;
            }

            double[] vals = src.Skip(i - k).Take(window).Select(sp => sp.Range).Where(double.IsFinite).ToArray();
            slice[i] = new ScanPoint(slice[i].Az, slice[i].El, Median(vals), slice[i].Quality, slice[i].Index, slice[i].Velocity);
        }

        for (int i = 0; i < slice.Count; i++)
        {
            filteredPoints[startIndex + i] = slice[i];
        }
    }

    /// <summary>
    /// Works like the overload above, but leaves entries before startIndex untouched.
    /// </summary>
    public static void RemoveInvalidPoints(this List<ScanPoint> filteredPoints, int startIndex)
    {
        for (int i = filteredPoints.Count - 1; i >= startIndex; i--)
        {
            if (!double.IsFinite(filteredPoints[i].Quality))
            {
                filteredPoints.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Replaces each point in the new tail with the mean of its window, but only if every point in
    /// the window has finite quality. MarkJumps sets NaN quality on points next to jumps in the
    /// copy only, so windows touching a jump stay unsmoothed while the points themselves are kept.
    /// </summary>
    public static void SmoothingFilter(this List<ScanPoint> filteredPoints, int startIndex, double pointSpacing, AdvancedFilterSettings? settings = null)
    {
        settings ??= new AdvancedFilterSettings();
        int window = settings.SmoothingFilterWindow;
        if (window < 2 || filteredPoints.Count - startIndex < window)
        {
            return;
        }

        List<ScanPoint> slice = filteredPoints.Slice(startIndex, filteredPoints.Count - startIndex);
        var src = new List<ScanPoint>(slice);
        MarkJumps(src, pointSpacing, settings);

        int k = window / 2;
        int q = Convert.ToInt32(window % 2 == 0);

        for (int i = k; i < slice.Count - k + q; i++)
        {
            if (double.IsNaN(src[i].Range))
            {
                continue;
            }

            // The averaged point takes the smallest index in the window, as set by
            // AverageScanPoint.
            ScanPoint[] pts = src.Skip(i - k).Take(window).Where(pt => double.IsFinite(pt.Quality)).ToArray();
            if (pts.Length == window)
            {
                slice[i] = AverageScanPoint(pts);
            }
        }

        for (int i = 0; i < slice.Count; i++)
        {
            filteredPoints[startIndex + i] = slice[i];
        }
    }

    /// <summary>
    /// Marks points on both sides of large position jumps by giving them NaN quality. A distance
    /// counts as a jump if it exceeds both the mean plus StepStdFactor standard deviations of the
    /// window-length run of distances next to it, and StepPsFactor times pointSpacing.
    /// </summary>
    private static void MarkJumps(this List<ScanPoint> filteredPoints, double pointSpacing, AdvancedFilterSettings settings)
    {
        int window = settings.StepWindow;
        if (window < 2 || filteredPoints.Count < window)
        {
            return;
        }

        double sigmaFactor = settings.StepStdFactor;
        double statFactor = settings.StepPsFactor;

        List<double> distance = filteredPoints.Take(filteredPoints.Count - 1).Zip(filteredPoints.Skip(1), (p, n) => ((AzElRange)p).DistanceTo((AzElRange)n)).ToList();
        // distance[j] is now the distance from point j-1 to point j, with a leading 0. The forward
        // pass therefore marks the point after a jump.
        distance.Insert(0, 0.0);

        for (int i = 0; i < distance.Count - window; i++)
        {
            double[] wnd = distance.Skip(i).Take(window).ToArray();
            double avg = wnd.Average();
            double std = Elementwise.StandardDeviation(wnd);

            if (distance[i + window] > avg + (std * sigmaFactor) && distance[i + window] > statFactor * pointSpacing)
            {
                ScanPoint pt = filteredPoints[i + window];
                filteredPoints[i + window] = new ScanPoint((AzElRange)pt, double.NaN, pt.Index, pt.Velocity);
                // Skips ahead so the jump does not become part of the next baseline window.
                i += window;
            }
        }

        // Shifted so that distance[j] is the distance from j to j+1. The backward pass compares
        // against the window after the jump and marks the point before it.
        distance.RemoveAt(0);
        distance.Add(0.0);

        for (int i = distance.Count - window; i > 0; i--)
        {
            double[] wnd = distance.Skip(i).Take(window).ToArray();
            double avg = wnd.Average();
            double std = Elementwise.StandardDeviation(wnd);

            if (distance[i - 1] > avg + (std * sigmaFactor) && distance[i - 1] > statFactor * pointSpacing)
            {
                ScanPoint pt = filteredPoints[i - 1];
                filteredPoints[i - 1] = new ScanPoint((AzElRange)pt, double.NaN, pt.Index, pt.Velocity);
                i -= window;
            }
        }
    }

    /// <summary>
    /// Each weight is the spatial weight times a Gaussian of the difference from the centre value.
    /// Example: rangeSigma 0.1 and a difference of 0.2 give a factor of exp(-2), about 0.135.
    /// </summary>
    private static double[] BilateralWeights(double[] localY, double[] spatialWeights, double center, double rangeSigma)
    {
        var w = new double[localY.Length];
        for (int i = 0; i < localY.Length; i++)
        {
            double d = localY[i] - center;
            w[i] = spatialWeights[i] * Math.Exp(-(d * d) / (2.0 * rangeSigma * rangeSigma));
        }

        return w;
    }

    /// <summary>
    /// Returns the centre value when the weights sum to almost nothing, which avoids a division by
    /// zero.
    /// </summary>
    private static double BilateralAverage(double[] localY, double[] w, double center)
    {
        double sw = w.Sum();
        if (sw <= MatlabEps)
        {
            return center;
        }

        return w.Zip(localY, (wi, y) => wi * y).Sum() / sw;
    }

    /// <summary>
    /// Sorts arr in place, so callers pass a copy when they still need the original order. Even
    /// lengths give the mean of the two middle values. Empty or null input throws.
    /// </summary>
    private static double Median(double[] arr)
    {
        if (arr == null || arr.Length == 0)
        {
            throw new ArgumentException("Median filter got an invalid array.");
        }

        Array.Sort(arr);
        int m = arr.Length / 2;
        return arr.Length % 2 == 0 ? (arr[m] + arr[m - 1]) / 2.0 : arr[m];
    }

    /// <summary>
    /// For each neighbour difference above the threshold, compares the median of the w samples
    /// ending at i with the median of up to w samples starting at i+1. A large median difference is
    /// a step event at i. A raw jump well above both is a spike, and the endpoint farther from its
    /// own side's median is flagged. Example with w 3: in 5, 5, 5, 5.8, 5, 5, both medians are 5,
    /// so there is no event and point 3 is flagged.
    /// </summary>
    private static List<int> EvaluateJumps(double[] rSeq, double[] dSeq, double statThreshold, double hardMinStep, int wSize, out bool[] outlierPoints)
    {
        double effectiveThreshold = Math.Max(statThreshold, hardMinStep);
        int n = rSeq.Length;
        var events = new List<int>();
        outlierPoints = new bool[n];

        for (int i = 0; i < n - 1; i++)
        {
            if (dSeq[i] <= effectiveThreshold)
            {
                continue;
            }

            int leftS = Math.Max(0, i - wSize + 1);
            int leftE = i;
            int rightS = Math.Min(n - 1, i + 1);
            int rightE = Math.Min(n - 1, i + wSize);

            double lLocal = Median(rSeq[leftS..(leftE + 1)]);
            double rLocal = Median(rSeq[rightS..(rightE + 1)]);
            double isolatedStep = Math.Abs(rLocal - lLocal);
            double ratioVal = dSeq[i];

            if (isolatedStep > effectiveThreshold)
            {
                events.Add(i);
            }

            if (ratioVal > Math.Max(effectiveThreshold * EvaluateJumpsOutlierFactor, isolatedStep * EvaluateJumpsOutlierFactor))
            {
                double leadErr = Math.Abs(rSeq[leftE] - lLocal);
                double trailErr = Math.Abs(rSeq[rightS] - rLocal);
                if (leadErr > trailErr)
                {
                    // Ties flag the later point, i+1.
                    outlierPoints[leftE] = true;
                }
                else
                {
                    outlierPoints[rightS] = true;
                }
            }
        }

        return events;
    }

    /// <summary>
    /// Keeps a candidate only if the medians of up to W samples on each side, excluding the
    /// candidate itself, differ by at least minStep and by more than three times the larger side
    /// MAD. Each side needs at least three samples, so candidates near the ends are dropped. If
    /// clustering is on, candidates are grouped and only the largest net step in each group is
    /// kept.
    /// </summary>
    private static List<int> VerifyTrueSteps(double[] r, List<int> rawCandidates, double minStep, bool enableNms, int verificationWindow, int nmsClusterWindow)
    {
        if (rawCandidates.Count == 0)
        {
            return new List<int>();
        }

        int n = r.Length;
        var verifiedSteps = new List<int>();
        var candidateScores = new List<double>();
        int W = verificationWindow;
        double noiseFactor = VerifyTrueStepsNoiseFactor;

        foreach (int candidate in rawCandidates)
        {
            int leftStart = Math.Max(0, candidate - W);
            int leftEnd = Math.Max(0, candidate - 1);
            int rightStart = Math.Min(n - 1, candidate + 1);
            int rightEnd = Math.Min(n - 1, candidate + W);

            if ((leftEnd - leftStart < 2) || (rightEnd - rightStart < 2))
            {
                continue;
            }

            double[] leftW = r[leftStart..(leftEnd + 1)];
            double[] rightW = r[rightStart..(rightEnd + 1)];
            double medLeft = Median((double[])leftW.Clone());
            double medRight = Median((double[])rightW.Clone());
            double netStep = Math.Abs(medRight - medLeft);

            if (netStep < minStep)
            {
                continue;
            }

            double madLeft = Median(leftW.Select(v => Math.Abs(v - medLeft)).ToArray());
            double madRight = Median(rightW.Select(v => Math.Abs(v - medRight)).ToArray());
            double noiseFloor = Math.Max(madLeft, madRight);
            if (!(netStep > noiseFactor * noiseFloor))
            {
                continue;
            }

            verifiedSteps.Add(candidate);
            candidateScores.Add(netStep);
        }

        if (verifiedSteps.Count == 0)
        {
            return new List<int>();
        }

        if (!enableNms)
        {
            return verifiedSteps.Distinct().OrderBy(x => x).ToList();
        }

        int[] sortedOrder = Enumerable.Range(0, verifiedSteps.Count).OrderBy(i => verifiedSteps[i]).ToArray();
        int[] sortedIndices = sortedOrder.Select(i => verifiedSteps[i]).ToArray();
        double[] sortedScores = sortedOrder.Select(i => candidateScores[i]).ToArray();
        var finalSteps = new List<int>();
        int idx = 0;
        while (idx < sortedIndices.Length)
        {
            int current = sortedIndices[idx];
            int clusterEnd = idx;
            for (int j = idx + 1; j < sortedIndices.Length; j++)
            {
                // A cluster is measured from its first index. Example: window 3 over 10, 12, 14
                // gives the cluster {10, 12}, then {14}.
                if (sortedIndices[j] - current > nmsClusterWindow)
                {
                    break;
                }

                clusterEnd = j;
            }

            if (clusterEnd > idx)
            {
                int bestLocal = idx;
                for (int j = idx + 1; j <= clusterEnd; j++)
                {
                    // The strict comparison keeps the earliest candidate when scores tie.
                    if (sortedScores[j] > sortedScores[bestLocal])
                    {
                        bestLocal = j;
                    }
                }

                finalSteps.Add(sortedIndices[bestLocal]);
                idx = clusterEnd + 1;
            }
            else
            {
                finalSteps.Add(current);
                idx++;
            }
        }

        return finalSteps.Distinct().OrderBy(x => x).ToList();
    }

    /// <summary>
    /// Clears the outlier flag on both points of every event, unless a point is an isolated spike.
    /// Modifies and returns the same array.
    /// </summary>
    private static bool[] ProtectBoundaryPoints(bool[] outlierPoints, List<int> validEventIndices, bool[] isolatedSpikes, int n)
    {
        foreach (int nextIdx in validEventIndices.Concat(validEventIndices.Select(idx => Math.Min(n - 1, idx + 1))).Distinct())
        {
            if (!isolatedSpikes[nextIdx])
            {
                outlierPoints[nextIdx] = false;
            }
        }

        return outlierPoints;
    }

    /// <summary>
    /// Splits the range series at the events, then flags whole segments as outliers. A segment is
    /// flagged if it is no longer than hardMinLength, or if it is a short interior excursion whose
    /// neighbours share a baseline. It is also flagged if it is short, outside its neighbours'
    /// range, and not flat. Expects event indices sorted and below n-1.
    /// </summary>
    private static bool[] ClassifySegmentOutliers(double[] r, List<int> validEventIndices, double minStep, int minSegmentLength, int hardMinLength, double segmentBaselineFactor, double segmentFlatnessFactor, bool[] outlierPoints)
    {
        // The boundary list starts at -1 so the first segment begins at 0. Segment k spans from
        // boundary k + 1 to boundary k+1.
        var segmentBoundaries = new List<int> { -1 };
        segmentBoundaries.AddRange(validEventIndices);
        segmentBoundaries.Add(r.Length - 1);
        int segmentCount = segmentBoundaries.Count - 1;
        var segmentMedians = new double[segmentCount];
        var segmentStds = new double[segmentCount];
        var segmentLengths = new int[segmentCount];

        for (int k = 0; k < segmentCount; k++)
        {
            int start = segmentBoundaries[k] + 1;
            int end = segmentBoundaries[k + 1];
            double[] segment = r[start..(end + 1)];
            segmentMedians[k] = Median((double[])segment.Clone());
            segmentStds[k] = SampleStdDev(segment);
            segmentLengths[k] = segment.Length;
        }

        double baselineTolerance = segmentBaselineFactor * minStep;
        double flatnessTolerance = segmentFlatnessFactor * minStep;
        for (int k = 0; k < segmentCount; k++)
        {
            int start = segmentBoundaries[k] + 1;
            int end = segmentBoundaries[k + 1];
            int len = segmentLengths[k];
            double std = segmentStds[k];
            bool isShort = len <= minSegmentLength;

            if (hardMinLength > 0 && len <= hardMinLength)
            {
                for (int i = start; i <= end; i++)
                {
                    outlierPoints[i] = true;
                }

                continue;
            }

            bool isPlausible = false;
            if (k > 0 && k < segmentCount - 1)
            {
                double prevMedian = segmentMedians[k - 1];
                double nextMedian = segmentMedians[k + 1];
                // Example: minStep 0.1 and baseline factor 0.5 give a tolerance of 0.05. Medians
                // of 10.00, 10.80 and 10.02, with a short middle segment, flag that middle
                // segment.
                if (Math.Abs(prevMedian - nextMedian) < (segmentBaselineFactor * minStep) && isShort)
                {
                    for (int i = start; i <= end; i++)
                    {
                        outlierPoints[i] = true;
                    }

                    continue;
                }

                // First and last segments are never plausible, so if they are short and noisy they
                // are flagged.
                isPlausible = segmentMedians[k] > Math.Min(prevMedian, nextMedian) - baselineTolerance && segmentMedians[k] < Math.Max(prevMedian, nextMedian) + baselineTolerance;
            }

            if (isShort && !isPlausible && std > flatnessTolerance)
            {
                for (int i = start; i <= end; i++)
                {
                    outlierPoints[i] = true;
                }
            }
        }

        return outlierPoints;
    }

    /// <summary>
    /// Sample standard deviation with an n-1 divisor. Returns 0 for fewer than two values.
    /// </summary>
    private static double SampleStdDev(double[] values)
    {
        if (values.Length < 2)
        {
            return 0.0;
        }

        double mean = values.Average();
        return Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / (values.Length - 1));
    }

    /// <summary>
    /// Returns the median absolute deviation scaled by 1.4826, which matches the standard deviation
    /// for normal data. The median itself is returned through the out parameter. values is not
    /// reordered.
    /// </summary>
    private static double MedianAbsoluteDeviation(double[] values, out double median)
    {
        double med = Median((double[])values.Clone());
        median = med;
        double[] dev = values.Select(v => Math.Abs(v - med)).ToArray();
        return 1.4826 * Median(dev);
    }

    private static double Distance3D(double[,] a, int i, double[,] b, int j)
    {
        double dx = a[i, 0] - b[j, 0];
        double dy = a[i, 1] - b[j, 1];
        double dz = a[i, 2] - b[j, 2];
        return Math.Sqrt((dx * dx) + (dy * dy) + (dz * dz));
    }

    /// <summary>
    /// Keeps only in-range end indices, sorted and distinct, and always ends at n-1. Example: ends
    /// 4 and 9 with n 15 give (0,4), (5,9) and (10,14). No ends give one segment covering
    /// everything.
    /// </summary>
    private static List<(int start, int end)> BuildSegments(IReadOnlyList<int> segmentEndIndices, int n)
    {
        var ends = segmentEndIndices.Where(e => e >= 0 && e < n).Distinct().OrderBy(e => e).ToList();
        if (ends.Count == 0 || ends[^1] != n - 1)
        {
            ends.Add(n - 1);
        }

        var segments = new List<(int start, int end)>(ends.Count);
        int start0 = 0;
        foreach (int end in ends)
        {
            segments.Add((start0, end));
            start0 = end + 1;
        }

        return segments;
    }

    /// <summary>
    /// Each row is 1, x, x², and so on up to the given order.
    /// </summary>
    private static double[,] BuildPolyBasis(double[] x, int order)
    {
        int m = x.Length;
        var basis = new double[m, order + 1];
        for (int i = 0; i < m; i++)
        {
            double v = 1.0;
            for (int j = 0; j <= order; j++)
            {
                basis[i, j] = v;
                v *= x[i];
            }
        }

        return basis;
    }

    /// <summary>
    /// Weighted least squares: forms the normal equations (JᵀWJ)c = JᵀWy and solves them through an
    /// SVD. Returns c[0], the fitted value at offset zero. Returns fallbackValue in several cases:
    /// mismatched lengths, non-finite or negative inputs, fewer effective weights than terms, a
    /// nearly singular matrix, or a non-finite result.
    /// </summary>
    private static double SolveWeightedPolyCenter(double[] localY, double[] w, double[,] basisJ, double fallbackValue)
    {
        int nPoints = basisJ.GetLength(0);
        int nTerms = basisJ.GetLength(1);
        if (nPoints != localY.Length || w.Length != localY.Length || localY.Any(v => !double.IsFinite(v)) || w.Any(v => !double.IsFinite(v) || v < 0.0) || w.Count(wi => wi > MinEffectiveWeight) < nTerms)
        {
            return fallbackValue;
        }

        var n = new double[nTerms, nTerms];
        var u = new double[nTerms];
        for (int a = 0; a < nTerms; a++)
        {
            for (int b = 0; b < nTerms; b++)
            {
                double sum = 0.0;
                for (int i = 0; i < nPoints; i++)
                {
                    sum += basisJ[i, a] * w[i] * basisJ[i, b];
                }

                n[a, b] = sum;
            }

            double rhs = 0.0;
            for (int i = 0; i < nPoints; i++)
            {
                rhs += basisJ[i, a] * w[i] * localY[i];
            }

            u[a] = rhs;
        }

        Svd svd = n.Svd();
        double maxSigma = svd.Sigma.Select(Math.Abs).Max();
        if (maxSigma == 0.0 || svd.Sigma.Select(Math.Abs).Min() / maxSigma <= SingularValueRatioFloor)
        {
            return fallbackValue;
        }

        var c = new double[nTerms];
        svd.Solve(u, c, true);
        return double.IsFinite(c[0]) ? c[0] : fallbackValue;
    }

    private static double SolveAdaptivePolyCenter(double[] localY, double[] w, double[,] jLinear, double[,] jQuad, double anchorWeight, double fallbackValue)
    {
        // Needs enough effective weights for the quadratic fit. Otherwise both fits would fall
        // back anyway.
        if (w.Count(wi => wi > MinEffectiveWeight) < jQuad.GetLength(1))
        {
            return fallbackValue;
        }

        double linearValue = SolveWeightedPolyCenter(localY, w, jLinear, fallbackValue);
        double quadValue = SolveWeightedPolyCenter(localY, w, jQuad, fallbackValue);
        // Blends the two fits, using the linear fit fully at a segment edge and the quadratic fit
        // fully at halfWindow or more from an edge.
        return (anchorWeight * linearValue) + ((1.0 - anchorWeight) * quadValue);
    }

    /// <summary>
    /// The window is clipped at both ends. For even windows it extends one sample further left.
    /// Example: window 4 covers i-2 to i+1. Each slice is a new array, so Median can sort it.
    /// </summary>
    private static double[] MovingMedian(double[] x, int window)
    {
        int n = x.Length;
        var result = new double[n];
        if (window <= 1)
        {
            Array.Copy(x, result, n);
            return result;
        }

        int leftRadius = window / 2;
        int rightRadius = window - 1 - leftRadius;
        for (int i = 0; i < n; i++)
        {
            int s = Math.Max(0, i - leftRadius);
            int e = Math.Min(n - 1, i + rightRadius);
            result[i] = Median(x[s..(e + 1)]);
        }

        return result;
    }

    /// <summary>
    /// Averages every field except Index, which takes the minimum in the group. A single point is
    /// copied.
    /// </summary>
    private static ScanPoint AverageScanPoint(ScanPoint[] pts)
    {
        if (pts == null || pts.Length == 0)
        {
            throw new ArgumentException("Moving mean filter got an invalid array.");
        }

        if (pts.Length == 1)
        {
            return new ScanPoint(pts[0]);
        }

        return new ScanPoint(
            pts.Average(v => v.Az),
            pts.Average(v => v.El),
            pts.Average(v => v.Range),
            pts.Average(v => v.Quality),
            pts.Min(v => v.Index),
            pts.Average(v => v.Velocity));
    }

    /// <summary>
    /// Averages Az, El and Range over start to end inclusive, and keeps quality, index and velocity
    /// from the centre point.
    /// </summary>
    private static ScanPoint AverageScanPointRange(List<ScanPoint> points, int centerIndex, int start, int end)
    {
        int count = (end - start) + 1;
        double sumAz = 0.0;
        double sumEl = 0.0;
        double sumRange = 0.0;
        for (int i = start; i <= end; i++)
        {
            sumAz += points[i].Az;
            sumEl += points[i].El;
            sumRange += points[i].Range;
        }

        ScanPoint center = points[centerIndex];
        return new ScanPoint(sumAz / count, sumEl / count, sumRange / count, center.Quality, center.Index, center.Velocity);
    }

    /// <summary>
    /// Keeps the centre point's angles and averages only Range, so segment endpoints keep their
    /// real angular position.
    /// </summary>
    private static ScanPoint AverageScanPointRangeOnly(List<ScanPoint> points, int centerIndex, int start, int end)
    {
        int count = (end - start) + 1;
        double sumRange = 0.0;
        for (int i = start; i <= end; i++)
        {
            sumRange += points[i].Range;
        }

        ScanPoint center = points[centerIndex];
        return new ScanPoint(center.Az, center.El, sumRange / count, center.Quality, center.Index, center.Velocity);
    }
}
