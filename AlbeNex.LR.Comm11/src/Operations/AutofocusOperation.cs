using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.Comm11.Operations
{
    internal class AutofocusOperation
    {
        public AutofocusOperation(Controller controller)
        {
            Controller = controller;
        }

        public Controller Controller { get; }

        /// <summary>
        /// Backup logfile receiving <see cref="ScanPathAsyncOptions.RawLog"/> values
        /// written during the autofocus scan.
        /// </summary>
        public string LastAutofocusLogFileName => PathHelper.LrLogFileName("LastAutofocus", ".csv", PathHelper.LrFilePath.Logs, Controller.HostName);

        /// <summary>
        /// Asynchronously starts a new task to perform an autofocus operation and
        /// returns its result.
        /// </summary>
        /// <remarks>The autofocus task is executed on a background thread.</remarks>
        /// <returns>A task whose <c>Result</c> property returns the current focus value as a double. The value represents the
        /// focus position after the autofocus operation completes.</returns>
        public async Task<double> ExecuteAsync()
        {
            return await Task.Run(DoAutofocusTask);
        }

        /// <summary>
        /// This task is started by ExecuteAsync()
        /// </summary>
        private async Task<double> DoAutofocusTask()
        {
            // Measure timing points
            ScopedTimer logger = new(LogManager.GetLogger(), LogLevel.Detail, "DoAutofocusTask");

            using ILrLock lrLock = Controller.Lock();
            // The start range prefers the last commanded range, then the measured range, then 2.0;
            // it is captured before scanning so cancellation can return to it.
            double initialRange =
                (Controller.IsValidRange(Controller.LastSetPosition.Range) ? Controller.LastSetPosition.Range :
                (Controller.IsValidRange(Controller.CurrentPosition.Range) ? Controller.CurrentPosition.Range : 2.0)
                );
            try
            {
                // Get the trajectory parameters for autofocus
                TrajectoryRequest traj = BuildTrajectory();

                logger.Checkpoint("begin ScanPath");
                TextWriter? textWriter = DiagnosticFileIO.TryOpenTextWriter(
                    LastAutofocusLogFileName,
                    "write Autofocus diagnostic log");

                try
                {
                    // Scan the path
                    IReadOnlyList<ScanPoint> pts = await Controller.ScanPathAsync(traj, lrLock, new()
                    {
                        RawLog = textWriter,
                        EnableAdvancedFiltering = false,
                    });

                    // The writer is closed before analysis and the final move; the finally block
                    // still disposes it if the scan throws.
                    textWriter?.Close();

                    // Analyze the points to find the best range
                    // We assume the best point is within +/- 5 m/s of zero and has the highest quality.
                    logger.Checkpoint("begin AnalyzePoints");
                    (double bestRange, _) = AnalyzePoints(pts);

                    // We should have a range because we capped the range, but just in case...
                    if (double.IsNaN(bestRange))
                    {
                        bestRange = initialRange;
                    }

                    // Now go back to the best focus range
                    logger.Checkpoint($"Begin SetPositionAsync to range {bestRange:F6}");
                    // NaN azimuth and elevation move only the range axis.
                    await Controller.SetPositionAsync(new(double.NaN, double.NaN, bestRange), lrLock);

                    return bestRange;
                }
                finally
                {
                    if (textWriter is not null)
                        await textWriter.DisposeAsync();
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown after the restore attempts so the caller still sees it,
                // and it bypasses the generic wrapper below.
                logger.Checkpoint($"OperationCanceledException — returning to initial range ({initialRange:F6}m)");

                // Try to return to initial range while holding ILrLock.
                // This is because in tests it sometimes gets set wrong.
                try
                {
                    // The delay and second attempt are both best-effort; each failure is logged
                    // and dismissed so the cancellation, not the move error, reaches the caller.
                    await Task.Delay(500);
                    await Controller.SetPositionAsync(new(double.NaN, double.NaN, initialRange), lrLock);
                    logger.Checkpoint($"OperationCanceledException — returned to initial range ({initialRange:F6}m)");
                }
                catch (Exception ex)
                {
                    logger.Checkpoint("OperationCanceledException — Unable to return to initial range");
                    ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Error);
                }

                // Try to return a second time
                try
                {
                    await Controller.SetPositionAsync(new(double.NaN, double.NaN, initialRange), lrLock);
                    logger.Checkpoint($"OperationCanceledException — returned to initial range ({initialRange:F6}m)");
                }
                catch (Exception ex)
                {
                    logger.Checkpoint("OperationCanceledException — Unable to return to initial range");
                    ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Error);
                }

                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, including one from the final move, is replaced by a new
                // exception carrying only the message, so the original stack trace is not kept
                // here.
                throw ExceptionHelper.Log(
                    ex: new Exception("Autofocus failed: " + ex.Message),
                    logLevel: LogLevel.Error);
            }
        }

        /// <summary>
        /// Builds the Protobuf structure for autofocus
        /// </summary>
        private TrajectoryRequest BuildTrajectory()
        {
            double range = Controller.DesktopSettings.Root.GetValue("DesktopSettings/Autofocus/Max Range", 10.0);
            int nSteps = Controller.DesktopSettings.Root.GetValue("DesktopSettings/Autofocus/Number of Steps", 2);
            double dwell = Controller.DesktopSettings.Root.GetValue("DesktopSettings/Autofocus/Dwell Time", 0.0);

            // In this situation you should only run one step
            if (Math.Abs(range - 0.5) < 1E-9)
            {
                // A max range of 0.5 equals the start range, so dividing by nSteps - 1 would only
                // produce repeated stops at 0.5.
                nSteps = 1;
            }

            double delta = 0;
            if (nSteps > 1)
            {
                // Steps are spaced evenly from 0.5 to the max range, e.g. max 10.0 with 4 steps
                // gives delta 9.5/3, about 3.167, and stops near 3.667, 6.833 and 10.0.
                delta = (range - 0.5) / (nSteps - 1);
            }
            else
            {
                // With one step the delta is unused, since the step list below is empty and the
                // sweep only dwells at 0.5.
                delta = range - 0.5;
            }

            // Build the step list
            IEnumerable<double> ranges = Enumerable.Range(1, nSteps - 1).Select(i => 0.5 + delta * i);

            // Every sweep starts at range 0.5, so the step list starts at index 1 to avoid
            // travelling to 0.5 twice.
            TrajectoryRequestBuilder traj = new(double.NaN, double.NaN, 0.5);
            traj.BeginGeometryHint("FocusRange", "Range", Controller.CurrentPosition.Range, "Dof", 1.0);
            foreach (double r in ranges)
            {
                traj.Pause(dwell);
                traj.TravelTo(double.NaN, double.NaN, r);
            }
            // The final pause gives the last range its dwell, matching the pause before each
            // earlier travel.
            traj.Pause(dwell);
            traj.EndGeometryHint();

            return traj.ToTrajectoryRequest();
        }

        /// <summary>
        /// Find the best range in the specified collection of <see cref="ScanPoint"/>s.
        /// We want to minimize velocity while maximizing quality, while avoiding
        /// short ranges.
        /// </summary>
        public static (double range, int ptIndex) AnalyzePoints(
            IReadOnlyList<ScanPoint> pts,
            double velocityThreshold = 5.0,
            double rangeThreshold = 0.25)
        {
            // If there are no points for some reason, return NaN
            if (pts.Count == 0)
            {
                return (double.NaN, -1);
            }

            // Indices are kept before filtering so the returned index refers to the caller's list.
            var indexed = pts.Select((p, i) => (p, i)).ToArray();

            // Filter indexed points using velocity and minimum range criteria
            List<(ScanPoint p, int i)> filtered = [.. indexed
                .Where(t => Math.Abs(t.p.Velocity) <= velocityThreshold
                         && t.p.Range >= rangeThreshold)];

            // If that yielded nothing, try the second selection criteria, dropping velocity.
            if (filtered.Count == 0)
            {
                // The fallback drops the velocity limit but still rejects ranges below
                // rangeThreshold.
                filtered = [.. indexed.Where(t => t.p.Range >= rangeThreshold)];
            }

            // If that still yielded nothing, return NaN
            if (filtered.Count == 0)
            {
                // Returning NaN and -1 lets the caller fall back to the start range.
                return (double.NaN, -1);
            }

            // Now pick the point with the highest quality
            var best = filtered.Aggregate((a, b) => a.p.Quality > b.p.Quality ? a : b);

            // Return the range and index of the best point
            return (best.p.Range, best.i);
        }
    }
}
