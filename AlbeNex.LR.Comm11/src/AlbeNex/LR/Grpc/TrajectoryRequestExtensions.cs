/*
 * Estimates how long a requested trajectory will take to run, and sorts each point into a travel,
 * move, pause or snapshot segment. The sort depends on which of azimuth, elevation and range are
 * NaN and on the point spacing. EstimateExecutionTime walks the points in order and turns each one
 * into an azimuth, elevation, range and focus target. It passes that target and the previous
 * segment's end position to EstimatePointToPointTime, and the end position it gets back becomes
 * the next start. EstimatorSettings supplies velocities and accelerations, read from firmware
 * settings when given and from built-in defaults otherwise.
 */
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.Mv5Video;
using System;
using System.Linq;

namespace AlbeNex.LR.Grpc
{
    static class TrajectoryRequestExtensions
    {
        /// <summary>
        /// A spacing of exactly zero marks a travel segment, which is timed with the travel
        /// velocity rather than the scan sampling model.
        /// </summary>
        public static bool IsSegmentTravelTo(this TrajectoryRequest t, int seg)
        {
            return t.Points[seg].PointSpacing == 0.0;
        }

        // Point spacing NaN will move to ...
        public static bool IsSegmentMoveTo(this TrajectoryRequest t, int seg)
        {
            // NaN never compares equal to anything, so IsNaN is the only way to detect this
            // marker.
            return Double.IsNaN(t.Points[seg].PointSpacing);
        }

        public static bool IsSegmentPause(this TrajectoryRequest t, int seg)
        {
            var a = t.Points[seg];
            // A pause has no target coordinates. Any spacing other than -1 qualifies, NaN
            // included, so a point with NaN spacing counts as both a pause and a move-to.
            return Double.IsNaN(a.Az) && Double.IsNaN(a.El) && Double.IsNaN(a.Range) && a.PointSpacing != -1.0;
        }

        public static bool IsSegmentSnapshot(this TrajectoryRequest t, int seg)
        {
            var a = t.Points[seg];
            // The same all-NaN coordinates with a spacing of exactly -1 mark a snapshot rather
            // than a pause.
            return Double.IsNaN(a.Az) && Double.IsNaN(a.El) && Double.IsNaN(a.Range) && a.PointSpacing == -1.0;
        }

        public static double SegmentAverageRange(this TrajectoryRequest t, int segment)
        {
            // The result is NaN for mirror-measure setups, count-based ranges, an index past the
            // end, or the first point; otherwise it is that point's own range.
            if (t.Flags.Contains("SetupMirrorMeasure"))
                return Double.NaN;
            if (t.Flags.Contains("RangeInCounts"))
                return Double.NaN;
            if (segment >= t.Points.Count)
                return Double.NaN;
            if (segment == 0)
                return Double.NaN;
            return t.Points[segment].Range;
        }

        public static TimeSpan EstimateExecutionTime(this TrajectoryRequest t, AzElRange startingPosition, FirmwareSettings settings, VideoQuality videoQuality = VideoQuality.Unspecified)
        {
            var estimatorSettings = new EstimatorSettings(settings);
            // Without settings, the library's default focus constants are used to turn ranges into
            // focus positions.
            var focusConstants = settings?.Properties.FocusConstants ?? Geom11.Range.DefaultFocusConstants;

            var rangeInCounts = t.Flags.Contains("RangeInCounts");

            // The starting focus is computed from the starting range, so the first segment's focus
            // distance has a reference.
            var finalStartingPosition = new AzElRangeFocus(startingPosition, focusConstants);
            var time = TimeSpan.Zero;
            if (t.Flags.Contains("SetupMirrorMeasure"))
            {
                // A mirror measurement first needs a move to azimuth 0, elevation -π/2 and this
                // focus offset. The offset defaults to 110000 when the settings or the key are
                // absent. The NaN spacing makes this a move-to segment.
                int offset = settings?.Root.GetValue<int>("FirmwareSettings/Scan Settings/Measure Mirror Focus Position", 110000) ?? 110000;
                var (duration, segmentFinalPosition) = EstimatePointToPointTime(finalStartingPosition, new AzElRangeFocus(0, -Math.PI / 2, offset), Double.NaN, estimatorSettings, focusConstants);

                finalStartingPosition = segmentFinalPosition;
                time += duration;
            }

            for (int i = 0; i < t.Points.Count; i++)
            {
                // A snapshot adds 750 ms for 4K video and 150 ms otherwise, and leaves the
                // position unchanged.
                if (t.IsSegmentSnapshot(i))
                    time += TimeSpan.FromMilliseconds(videoQuality == VideoQuality.Fourk ? 750 : 150);
                else
                {
                    var point = t.Points[i];
                    var finish = point.ToAzElRgFocus(rangeInCounts, focusConstants);
                    var (duration, segmentFinalPosition) = EstimatePointToPointTime(finalStartingPosition, finish, point.PointSpacing, estimatorSettings, focusConstants);

                    // Chaining the evaluated end position matters: a NaN coordinate in a later
                    // point inherits whatever an earlier segment actually reached.
                    finalStartingPosition = segmentFinalPosition;
                    time += duration;
                }
            }
            return time;
        }

        private static Tuple<TimeSpan, AzElRangeFocus> EstimatePointToPointTime(AzElRangeFocus start, AzElRangeFocus finish, double pointSpacing, EstimatorSettings settings, double[] focusConstants)
        {
            // NaN components inherit the start's values. For example, a finish of (NaN, 0.2, NaN)
            // from a start of (1.0, 0.5, 3.0) evaluates to (1.0, 0.2, 3.0).
            var finishEvaluated = new AzElRange(
               Double.IsNaN(finish.Az) ? start.Az : finish.Az,
               Double.IsNaN(finish.El) ? start.El : finish.El,
                Double.IsNaN(finish.Range) ? start.Range : finish.Range);

            // True when no range is given but a focus count is, as with count-based ranges. The
            // non-short-circuit & evaluates both sides, with the same result.
            bool rangeEvaluated = Double.IsNaN(finish.Range) & finish.Focus != Int32.MinValue;
            // The finish focus is kept when the range is still NaN or the focus was given
            // directly. Otherwise focus is recomputed from the evaluated range, so an inherited
            // range yields the start's focus.
            var finalAzElRgFocus = (Double.IsNaN(finishEvaluated.Range) || rangeEvaluated) ?
                new AzElRangeFocus(finishEvaluated, finish.Focus) :
                new AzElRangeFocus(finishEvaluated, focusConstants); // Using fit range

            try
            {
                TimeSpan estimatedMotionTime;
                // With no target at all this is a pause: the spacing is taken as a duration in
                // seconds, and a NaN spacing gives zero.
                if (
                    Double.IsNaN(finish.Az) &&
                    Double.IsNaN(finish.El) &&
                    Double.IsNaN(finish.Range) &&
                     finish.Focus == Int32.MinValue)
                {
                    estimatedMotionTime = Double.IsNaN(pointSpacing) ? TimeSpan.Zero : TimeSpan.FromSeconds(pointSpacing);
                }
                else if (Double.IsNaN(pointSpacing))
                {
                    // move to point
                    var azDistance = Math.Abs(start.Az - finalAzElRgFocus.Az);
                    // The axes move together, so the larger angular distance sets the
                    // azimuth/elevation time. A 150 ms settling time is added. Focus moves in
                    // parallel, so the longer of the two times wins.
                    var elDistance = Math.Abs(start.El - finalAzElRgFocus.El);
                    var focusDistance = Math.Abs(start.Focus - finalAzElRgFocus.Focus);

                    var azElMoveTime = Angle.MotionTime(Math.Max(azDistance, elDistance), settings.MoveVel, settings.MoveAcc) + TimeSpan.FromMilliseconds(150);
                    var focusMoveTime = Angle.MotionTime(focusDistance, settings.FocusSpeedFactor * EstimatorSettings.FocusVel, settings.FocusSpeedFactor * EstimatorSettings.FocusAcc);

                    estimatedMotionTime = focusMoveTime > azElMoveTime ? focusMoveTime : azElMoveTime;
                }
                else if (pointSpacing == 0.0)
                {
                    var azDistance = Math.Abs(start.Az - finalAzElRgFocus.Az);
                    var elDistance = Math.Abs(start.El - finalAzElRgFocus.El);
                    var focusDistance = Math.Abs(start.Focus - finalAzElRgFocus.Focus);

                    // Travel acceleration is the factor times the travel velocity; with the
                    // defaults, π/4 and 10 give 2.5π. Unlike the move branch, no settling time is
                    // added.
                    var azElMoveTime = Angle.MotionTime(Math.Max(azDistance, elDistance), settings.TravelVel, settings.TravelAccFactor * settings.TravelVel);
                    var focusMoveTime = Angle.MotionTime(focusDistance, settings.FocusSpeedFactor * EstimatorSettings.FocusVel, settings.FocusSpeedFactor * EstimatorSettings.FocusAcc);

                    estimatedMotionTime = focusMoveTime > azElMoveTime ? focusMoveTime : azElMoveTime;
                }
                else
                {
                    var startPoint = ((AzElRange)start).ToPoint3D();
                    var endPoint = ((AzElRange)finalAzElRgFocus).ToPoint3D();

                    var theta = startPoint.AngleTo(endPoint);

                    var numberOfSamples = Math.Max(Math.Ceiling(startPoint.DistanceTo(endPoint) / pointSpacing), 1);

                    // Despite its name, this holds the sampling time: the samples divided by the
                    // rate.
                    var effectiveDataRate = numberOfSamples / EstimatorSettings.EffectiveDataRate;

                    var finalVelocity = theta / effectiveDataRate;
                    estimatedMotionTime = (Angle.MotionTime(theta, finalVelocity, finalVelocity * settings.ScanAccFactor));
                }
                return new Tuple<TimeSpan, AzElRangeFocus>(estimatedMotionTime, finalAzElRgFocus);
            }
            catch (Exception ex)
            {
                // Any failure is logged and replaced by a fixed 5 seconds, so the whole estimate
                // still completes. The end position was built before the try block, so it is still
                // returned, and errors while building it are not caught here.
                ex.Dismiss($"Calculating point to point time for ({start}) to ({finish}). Exception:", Common11.LogLevel.Error);
                return new Tuple<TimeSpan, AzElRangeFocus>(TimeSpan.FromSeconds(5), finalAzElRgFocus);
            }
        }

        /// <summary>
        /// Motion parameters for the estimate; the constant fields are fixed, and the readonly
        /// fields can come from firmware settings.
        /// </summary>
        struct EstimatorSettings
        {
            public const double SampleRate = 4000.0;
            public const double SnapshotTimeHdMs = 150.0;
            public const double SnapshotTimeFourkMs = 750.0;
            public const double EffectiveDataRate = 4069.0;

            public readonly double MoveVel;
            public readonly double MoveAcc;

            public const double FocusVel = 400000.0;
            public const double FocusAcc = 4000000.0;
            public readonly double FocusSpeedFactor;

            public readonly double TravelVel;
            public readonly double TravelAccFactor;

            public readonly double ScanAccFactor;

            public const double SettlingMs = 150;

            public EstimatorSettings(FirmwareSettings settings)
            {
                // The defaults are π/2 for move velocity, ten times that for move acceleration,
                // and π/4 for travel velocity.
                MoveVel = 1.57079632679489661923;
                MoveAcc = 15.7079632679489661923;
                FocusSpeedFactor = 1.0;
                TravelVel = 0.785398163397448309565;
                TravelAccFactor = 10.0;
                ScanAccFactor = 100.0;

                // With null settings every field keeps its default.
                if (settings == null)
                    return;

                MoveVel = settings.Root.GetValue("FirmwareSettings/Axes Limits/Move Velocity", MoveVel);
                // Move acceleration is never read from the settings; it is always ten times the
                // move velocity actually used.
                MoveAcc = 10.0 * MoveVel;

                FocusSpeedFactor = settings.Root.GetValue("FirmwareSettings/Axes Limits/Focus Speed Factor", FocusSpeedFactor);

                TravelVel = settings.Root.GetValue("FirmwareSettings/Scan Settings/Travel Velocity", TravelVel);
                TravelAccFactor = settings.Root.GetValue("FirmwareSettings/Scan Settings/Travel Acceleration Factor", TravelAccFactor);

                ScanAccFactor = settings.Root.GetValue("FirmwareSettings/Scan Settings/Scan Acceleration Factor", ScanAccFactor);
            }
        }
    }

    static class TrajectoryPointExtensions
    {
        public static AzElRangeFocus ToAzElRgFocus(this TrajectoryPoint p, bool rangeInCounts, double[] focusConstants)
        {
            // Without count-based ranges, focus is derived from the range through the focus
            // constants.
            if (!rangeInCounts)
                return new AzElRangeFocus(p.Az, p.El, p.Range, focusConstants);
            // With count-based ranges, the range value is truncated to an integer focus count. NaN
            // becomes Int32.MinValue, the no-focus marker that EstimatePointToPointTime checks.
            return new AzElRangeFocus(p.Az, p.El, Double.IsNaN(p.Range) ? Int32.MinValue : (Int32)p.Range);
        }

        public static AzElRange ToAzElRange(this TrajectoryPoint p)
        {
            // Copies the three coordinates without any focus information.
            return new AzElRange(p.Az, p.El, p.Range);
        }
    }
}
