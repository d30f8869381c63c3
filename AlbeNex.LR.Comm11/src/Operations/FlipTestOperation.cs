/*
 * Runs a front-sight/back-sight flip test on a locked controller and records how far the two
 * measurements of one tooling ball disagree. ExecuteAsync measures the ball at the target, moves
 * to the flipped target, measures again, flips that result back and subtracts it from the front
 * measurement. One FlipTestStatus object collects the results and messages, and each message
 * passes through RaiseProgressEvent, which logs it, saves the status as JSON and raises
 * FlipTestProgress. When a back-sight measurement fails and retry is allowed, the test pauses in
 * back-sight. RetryBacksight then resumes it, or ResetToFrontSight or the next ExecuteAsync
 * returns it to front-sight. FinishFlipTest moves back to the front-sight position, decides
 * success and appends a CSV row.
 */
using Grpc.Core;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace AlbeNex.LR.Comm11.Operations
{
    internal class FlipTestOperation
    {
        #region Fields

        /// <summary>
        /// Set true only once the lock is held. Any failed or cancelled move or measurement clears
        /// it, and each later step of a run checks it before doing anything.
        /// </summary>
        private bool _successfulFlipTest;
        /// <summary>
        /// Backing field for StopRequested.
        /// </summary>
        private bool StopRequestedInternal;
        /// <summary>
        /// Set when a run pauses after a failed back-sight measurement. It tells ExecuteAsync and
        /// ResetToFrontSight that the instrument is still in back-sight and that the paused status
        /// has not yet been appended to the CSV log.
        /// </summary>
        private bool _backsightMeasurementFailed;
        /// <summary>
        /// Position FinishFlipTest and ResetToFrontSight move back to. It starts Invalid, so
        /// ResetToFrontSight does not move before a front-sight step has run. It is then set to the
        /// measured front position, or to the requested target when that measurement was invalid.
        /// </summary>
        private AzElRange _frontSightPos;
        private FlipTestStatus _flipTestStatus;
        /// <summary>
        /// Cleared once a JSON status write fails, so later progress events in the same run stop
        /// retrying the write. Each ExecuteAsync resets it.
        /// </summary>
        private bool _canSaveLatestStatus;
        /// <summary>
        /// Limits diagnostic-file warnings to the first one per run.
        /// </summary>
        private bool _hasReportedDiagnosticFileFailure;
        #endregion // Fields

        #region Properties

        private Controller Controller { get; }
        public bool StopRequested
        {
            get { return StopRequestedInternal; }
            set
            {
                // While FinishFlipTest runs, any change is ignored. This keeps the stop state it
                // reads for the success flag and the final message consistent.
                if (IsFinishing)
                {
                    return;
                }

                if (value != StopRequestedInternal)
                {
                    StopRequestedInternal = value;
                    // Only a change from false to true produces a message; setting the same value
                    // again does nothing.
                    if (value) RaiseProgressEvent("Stop requested.");
                }
            }
        }
        /// <summary>
        /// When true, an invalid back-sight measurement pauses the run for repositioning instead of
        /// ending it as a failure.
        /// </summary>
        public bool AllowBacksightRetryOnFailure { get; set; }

        public bool IsFinishing { get; private set; }

        /// <summary>
        /// Retrieves the FlipTestStatus object where the values from the flip test will be passed.
        /// </summary>
        public FlipTestStatus FlipTestStatus
        {
            get { return _flipTestStatus; }
        }
        #endregion // Properties

        #region Constructors
        public FlipTestOperation(Controller controller)
        {
            Controller = controller;
            _frontSightPos = AzElRange.Invalid;
            AllowBacksightRetryOnFailure = true;
            _flipTestStatus = new FlipTestStatus();
            _canSaveLatestStatus = true;
        }
        #endregion

        #region Events
        public event EventHandler<FlipTestProgressEventArgs> FlipTestProgress;
        /// <summary>
        /// Each file name includes the controller host name and lives in the measurement-results
        /// folder. The tooling-ball file is copied to the front-sight or back-sight file after each
        /// measurement.
        /// </summary>
        private string LastFlipTestLogFileName => PathHelper.LrLogFileName("LastFlipTest", ".json", PathHelper.LrFilePath.MeasurementResults, Controller.HostName);
        private string CsvFlipTestLogFileName => PathHelper.LrLogFileName("FlipTestLog", ".csv", PathHelper.LrFilePath.MeasurementResults, Controller.HostName);
        private string LastToolingBallMeasureFileName => PathHelper.LrLogFileName("LastToolingBallMeasurement", ".csv", PathHelper.LrFilePath.MeasurementResults, Controller.HostName);
        private string LastFrontSightMeasureFileName => PathHelper.LrLogFileName("LastFlipTestFrontSightMeasurement", ".csv", PathHelper.LrFilePath.MeasurementResults, Controller.HostName);
        private string LastBackSightMeasureFileName => PathHelper.LrLogFileName("LastFlipTestBackSightMeasurement", ".csv", PathHelper.LrFilePath.MeasurementResults, Controller.HostName);

        #endregion // Events

        #region Methods

        /// <summary>
        /// The steps run in order: the logger, the status message list, LastError for errors, the
        /// JSON snapshot, and then the event. Because the snapshot is taken on every message, the
        /// saved file always reflects the latest state.
        /// </summary>
        private void RaiseProgressEvent(string logMessage, LogLevel logLevel = LogLevel.Info)
        {
            LogManager.GetLogger().Log(logLevel, logMessage);
            _flipTestStatus.AddLogMessage(logMessage, logLevel);
            if (logLevel == LogLevel.Error)
            {
                SetLastError(logMessage);
            }

            LogLatest(_flipTestStatus);
            FlipTestProgress?.Invoke(this, new FlipTestProgressEventArgs(logMessage, _flipTestStatus, logLevel));
        }

        /// <summary>
        /// Performs the following steps to signal completion of the Elevation Home Offset Update:
        /// 1) Marks the new offset value
        /// 2) Raises progress event
        /// </summary>
        /// <param name="newOffsetValue"></param>
        public void MarkElevationOffsetUpdated(double newOffsetValue)
        {
            _flipTestStatus.ElOffsetUpdated = true;
            _flipTestStatus.ElOffsetNewValue = newOffsetValue;
            RaiseProgressEvent("Elevation home offset updated.");
        }

        private void SetLastError(string message)
        {
            _flipTestStatus.LastError = message;
        }

        public async Task RetryBacksight()
        {
            // Runs the retry on the thread pool; the returned task completes when the retry,
            // including FinishFlipTest when it is reached, has finished.
            await Task.Run(RetryBacksightMeasurement);
        }

        public async Task ExecuteAsync(double toolingBallRadius, AzElRange targetAer)
        {
            // A paused run's status was never written to the CSV log, so it is appended here
            // before a new status object replaces it.
            if (_backsightMeasurementFailed)
            {
                await LogCsvAsync(_flipTestStatus);
            }

            StopRequested = false;
            _successfulFlipTest = false;
            // A fresh status object per run; subscribers holding the previous instance keep the
            // old results.
            _flipTestStatus = new FlipTestStatus { DeviceName = Controller.HostName, LastError = string.Empty, ElOffsetUpdated = false };
            _canSaveLatestStatus = true;
            _hasReportedDiagnosticFileFailure = false;

            using (new ScopedTimer(LogManager.GetLogger(), LogLevel.Debug, nameof(ExecuteAsync)))
            {
                // Ends without a lock, a move or a CSV row; the run is reported only through the
                // error message and the JSON snapshot.
                if (!Controller.IsConnected)
                {
                    LogLatest(_flipTestStatus);
                    RaiseProgressEvent("Flip test failed, please ensure that you are currently connected.", LogLevel.Error);
                    return; 
                }

                using (ILrLock controllerLock = Controller.TryLock())
                {
                    // When the lock is not obtained, the run stops with an error and
                    // _successfulFlipTest stays false.
                    if (!controllerLock.IsLocked)
                    {
                        RaiseProgressEvent("Flip test could not start because the LR is busy.", LogLevel.Error);
                        return;
                    }

                    _successfulFlipTest = true;
                    _flipTestStatus.FlipTestRunning = true;
                    _flipTestStatus.StartTime = DateTime.Now;
                    _flipTestStatus.ToolingBallRadius = toolingBallRadius;

                    RaiseProgressEvent("Beginning flip test");

                    // Resuming after a paused back-sight: the saved front-sight position replaces
                    // the passed target for the rest of this run.
                    if (_backsightMeasurementFailed)
                    {
                        RaiseProgressEvent("LR is currently in back-sight. Flipping to front-sight.");
                        targetAer = _frontSightPos;
                        await Move(targetAer, "front", controllerLock);
                        _backsightMeasurementFailed = false;
                    }

                    // If a step fails, it clears _successfulFlipTest, and the remaining steps are
                    // skipped, but FinishFlipTest below still runs.
                    if (!StopRequested && _successfulFlipTest)
                    {
                        AzElRangeQuality frontPosition =
                            await MeasureSight(targetAer, toolingBallRadius, "front", controllerLock);

                        _flipTestStatus.FrontMeasurement = frontPosition;
                        _flipTestStatus.FrontMeasurementError = !frontPosition.IsValid();

                        // Copy failures do not stop the test; they are reported once through
                        // AddDiagnosticLogWarning.
                        DiagnosticFileIO.TryCopy(
                            LastToolingBallMeasureFileName,
                            LastFrontSightMeasureFileName,
                            "copy Flip Test front-sight diagnostic log",
                            AddDiagnosticLogWarning);

                        // Return position: the measured ball when valid, otherwise the commanded
                        // target.
                        _frontSightPos = frontPosition.IsValid()
                            ? frontPosition
                            : targetAer;
                    }

                    if (!StopRequested && _successfulFlipTest)
                    {
                        await Move(targetAer.FlipSight(), "back", controllerLock); // move to ball on the back-sight
                    }

                    if (!StopRequested && _successfulFlipTest)
                    {
                        AzElRangeQuality backsightMeasurement =
                            await MeasureSight(targetAer.FlipSight(), toolingBallRadius, "back", controllerLock);
                        _flipTestStatus.BackMeasurement = backsightMeasurement;

                        // A stop requested during the measurement skips evaluation; FinishFlipTest
                        // then marks the run as stopped.
                        if (!StopRequested)
                        {
                            if (!backsightMeasurement.IsValid())
                            {
                                _flipTestStatus.BackMeasurementError = true;
                                // Pausing returns without FinishFlipTest. The using block releases
                                // the lock, the instrument stays in back-sight, and the CSV row is
                                // deferred.
                                if (AllowBacksightRetryOnFailure)
                                {
                                    _flipTestStatus.AllowBackSightRetry = true;
                                    _flipTestStatus.FlipTestRunning = false;
                                    _backsightMeasurementFailed = true;
                                    RaiseProgressEvent("Flip Test paused to allow repositioning of beam on backsight tooling ball.");
                                    return;
                                }
                                else
                                {
                                    // Without retry, the run is marked failed but still falls
                                    // through to the copy and difference below before finishing.
                                    _successfulFlipTest = false;
                                    RaiseProgressEvent("Backsight measurement failed. Finishing flip test as failure.", LogLevel.Error);
                                }
                            }
                            DiagnosticFileIO.TryCopy(
                                LastToolingBallMeasureFileName,
                                LastBackSightMeasureFileName,
                                "copy Flip Test back-sight diagnostic log",
                                AddDiagnosticLogWarning);

                            // Example: front (45.0010, 30.0005, 5.2000) and flipped back (45.0000,
                            // 30.0000, 5.1998) give a difference of (0.0010, 0.0005, 0.0002).
                            AzElRange inverseBaclSight = ((AzElRange)backsightMeasurement).FlipSight();

                            double differenceAz = _flipTestStatus.FrontMeasurement.Az - inverseBaclSight.Az;
                            double differenceEl = _flipTestStatus.FrontMeasurement.El - inverseBaclSight.El;
                            double differenceRange = _flipTestStatus.FrontMeasurement.Range - inverseBaclSight.Range;

                            _flipTestStatus.DifferenceMeasurement = new AzElRange(differenceAz, differenceEl, differenceRange);
                        }
                    }

                    // Reached by every run that got the lock and did not pause, including stopped
                    // and failed ones.
                    await FinishFlipTest(controllerLock);
                }
            }
        }

        /// <summary>
        /// Measures at the instrument's current position, so a beam repositioned by the user is
        /// used instead of a computed target. The radius and front measurement come from the paused
        /// status.
        /// </summary>
        private async Task RetryBacksightMeasurement()
        {
            using (ILrLock controllerLock = Controller.TryLock())
            {
                if (!controllerLock.IsLocked)
                {
                    RaiseProgressEvent("Flip test could not resume because the LR is busy.", LogLevel.Error);
                    return;
                }

                RaiseProgressEvent("Retrying backsight measurement.");
                _successfulFlipTest = true;
                _flipTestStatus.FlipTestRunning = true;
                AzElRange lastPosition = new AzElRange(Controller.CurrentPosition.Az, Controller.CurrentPosition.El, Controller.CurrentPosition.Range);
                if (!StopRequested && _successfulFlipTest)
                {
                    AzElRangeQuality backsightMeasurement = await MeasureSight(lastPosition, _flipTestStatus.ToolingBallRadius, "back", controllerLock);
                    _flipTestStatus.BackMeasurement = backsightMeasurement;
                    // MeasureSight returns AzElRangeQuality.Invalid on each of its failure paths.
                    // A repeated failure pauses again without finishing.
                    if (backsightMeasurement.Equals(AzElRangeQuality.Invalid))
                    {
                        _flipTestStatus.AllowBackSightRetry = true;
                        _flipTestStatus.BackMeasurementError = true;
                        _flipTestStatus.FlipTestRunning = false;
                        RaiseProgressEvent("Allow backsight retry.");
                        return;
                    }
                    // Clears the error left by the earlier failed attempt so the final status does
                    // not report it.
                    SetLastError(string.Empty);
                    _flipTestStatus.AllowBackSightRetry = false;
                    _flipTestStatus.BackMeasurementError = false;
                    DiagnosticFileIO.TryCopy(
                        LastToolingBallMeasureFileName,
                        LastBackSightMeasureFileName,
                        "copy Flip Test back-sight diagnostic log",
                        AddDiagnosticLogWarning);
                    var inverseBaclSight = ((AzElRange)backsightMeasurement).FlipSight();

                    double differenceAz = _flipTestStatus.FrontMeasurement.Az - inverseBaclSight.Az;
                    double differenceEl = _flipTestStatus.FrontMeasurement.El - inverseBaclSight.El;
                    double differenceRange = _flipTestStatus.FrontMeasurement.Range - inverseBaclSight.Range;

                    _flipTestStatus.DifferenceMeasurement = new AzElRange(differenceAz, differenceEl, differenceRange);
                }

                // Also reached when a stop was requested before measuring; FinishFlipTest then
                // reports the run as stopped.
                await FinishFlipTest(controllerLock);
            }
        }

        private async Task FinishFlipTest(ILrLock controllerLock)
        {
            // Blocks StopRequested changes until the finally block clears the flag, even if an
            // exception occurs.
            IsFinishing = true;
            try
            {
                RaiseProgressEvent("Returning to original position.");
                await Move(_frontSightPos, "front", controllerLock, true);
                // Move reports completion only while FlipTestRunning is true, so this is cleared
                // after the return move.
                _flipTestStatus.FlipTestRunning = false;
                if (StopRequested)
                {
                    _successfulFlipTest = false;
                }
                _backsightMeasurementFailed = false;
                _flipTestStatus.FlipTestSuccessful = _successfulFlipTest;
                _flipTestStatus.EndTime = DateTime.Now;
                // Both times are local; a start of 10:00:00 and an end of 10:03:30 give 3 minutes
                // 30 seconds.
                TimeSpan elapsedTime = _flipTestStatus.EndTime - _flipTestStatus.StartTime;
                _flipTestStatus.ElapsedTime = elapsedTime;

                // Only successful runs store the UTC timestamp, in round-trip "O" format, and the
                // air temperature. A failure here is logged and dismissed so it does not change
                // the outcome.
                if (_successfulFlipTest)
                {
                    try
                    {
                        double airTempC = Controller.Environment.GetCurrentSensorValue("Temperature");
                        await Controller.SetConfigAsync(new Messaging.SetConfigRequest(new Dictionary<string, object>
                        {
                            { DiagnosticsKeys.FlipTest.Timestamp, DateTime.UtcNow.ToString("O") },
                            { DiagnosticsKeys.FlipTest.AirTemp, airTempC }
                        }), controllerLock);
                    }
                    catch (Exception x)
                    {
                        ExceptionHelper.Dismiss(x, "Failed to record flip test timestamp/temperature to DesktopSettings.", LogLevel.Error);
                    }
                }

                // Success takes priority; otherwise the message tells a stopped run from a failed
                // one.
                string message = _successfulFlipTest
                    ? "Flip test completed successfully."
                    : StopRequested
                        ? "Flip test was stopped."
                        : "Flip test did not complete successfully.";
                RaiseProgressEvent(message);
                await LogCsvAsync(_flipTestStatus);
            }
            catch (Exception x)
            {
                // Exceptions are reported but not rethrown, so the caller's task completes
                // normally.
                ExceptionHelper.Dismiss(x, "Unexpected error while finishing flip test.", LogLevel.Error);
                RaiseProgressEvent("Unexpected error while finishing flip test.", LogLevel.Error);
            }
            finally
            {
                IsFinishing = false;
            }
        }

        /// <summary>
        /// Typically used after a pause. It writes the pending status to the CSV log and moves back
        /// only when a front-sight position has been recorded.
        /// </summary>
        public async Task ResetToFrontSight()
        {
            using (ILrLock controllerLock = Controller.TryLock())
            {
                if (!controllerLock.IsLocked)
                {
                    // Logged only; no progress event or status message is produced.
                    LogManager.GetLogger().Info("Could not retrieve lock on LR, leaving in backsight.");
                    return;
                }

                if (_backsightMeasurementFailed)
                {
                    await LogCsvAsync(_flipTestStatus);
                    _backsightMeasurementFailed = false;
                }

                if (_frontSightPos.IsValid())
                {
                    RaiseProgressEvent("Returning to original position.");
                    await Move(_frontSightPos, "front", controllerLock);
                    RaiseProgressEvent("LR has returned to the original position.");
                }
            }
        }

        /// <summary>
        /// Each failure path (cancellation, exception or a non-empty error text) clears
        /// _successfulFlipTest and returns AzElRangeQuality.Invalid instead of throwing.
        /// </summary>
        private async Task<AzElRangeQuality> MeasureSight(AzElRange azElRange, double toolingBallRadius, string side, ILrLock lck)
        {
            RaiseProgressEvent($"Measuring tooling ball from {side}sight.");
            Tuple<AzElRangeQuality, string> measureResult;
            try
            {
                measureResult = await Controller.MeasureMatteSphereAsync(azElRange, toolingBallRadius, lck, Core.Compensations.All);
            }
            catch (OperationCanceledException)
            {
                _successfulFlipTest = false;
                RaiseProgressEvent($"Measurement of {side}sight tooling ball was cancelled.", LogLevel.Warn);
                return AzElRangeQuality.Invalid;
            }
            catch (Exception x)
            {
                _successfulFlipTest = false;
                RaiseProgressEvent($"Measurement of {side}sight tooling ball failed: {x.Message}", LogLevel.Error);
                return AzElRangeQuality.Invalid;
            }

            // Only an exactly empty error text counts as success; a null one takes the failure
            // branch.
            if (measureResult.Item2 == string.Empty)
            {
                RaiseProgressEvent($"Completed measuring tooling ball from the {side}sight.");
                return measureResult.Item1;
            }
            else
            {
                RaiseProgressEvent($"Measurement of {side}-sight tooling ball failed: {measureResult.Item2}", LogLevel.Error);
                LogManager.GetLogger().Error($"ExecuteFlipTest: {measureResult.Item2}");
                _successfulFlipTest = false;
                return AzElRangeQuality.Invalid;
            }
        }

        /// <summary>
        /// Move failures are converted into progress messages and a cleared success flag rather
        /// than rethrown, so callers continue and check _successfulFlipTest.
        /// </summary>
        private async Task Move(AzElRange targetAer, string side, ILrLock lck, bool finalOperation = false)
        {
            RaiseProgressEvent($"Moving to the {side}-sight position.");
            TrajectoryRequest requestToTarget = new TrajectoryRequestBuilder(targetAer.Az, targetAer.El, targetAer.Range).ToTrajectoryRequest();
            try
            {
                await Controller.ScanPathAsync(requestToTarget, lck);
                // Suppressed once the run is no longer running, for example during
                // ResetToFrontSight after a pause, which raises its own messages.
                if (_flipTestStatus.FlipTestRunning)
                {
                    RaiseProgressEvent("Movement complete.");
                    if (finalOperation)
                    {
                        RaiseProgressEvent("LR has returned to the original position.");
                    }
                }
            }
            catch (OperationCanceledException)
            {
                _successfulFlipTest = false;
                RaiseProgressEvent($"Movement to {side}-sight tooling ball was cancelled.", LogLevel.Warn);
            }
            catch (Exception x)
            {
                _successfulFlipTest = false;
                RaiseProgressEvent($"Movement to {side}-sight tooling ball failed: {x.Message}", LogLevel.Error);
            }
        }

        private void LogLatest(FlipTestStatus flipTestUpdate)
        {
            if (!_canSaveLatestStatus)
            {
                return;
            }

            // The result of the attempt decides whether later calls in this run try again.
            _canSaveLatestStatus = DiagnosticFileIO.TryExecute(
                LastFlipTestLogFileName,
                "write Flip Test status log",
                () => FileIO.Save(LastFlipTestLogFileName, flipTestUpdate),
                AddDiagnosticLogWarning);
        }

        private void AddDiagnosticLogWarning(string message)
        {
            // This does not go through RaiseProgressEvent, because that would re-enter LogLatest
            // before a failed write has cleared _canSaveLatestStatus.
            if (_hasReportedDiagnosticFileFailure)
            {
                return;
            }

            _hasReportedDiagnosticFileFailure = true;
            _flipTestStatus.AddLogMessage(message, LogLevel.Warn);
            FlipTestProgress?.Invoke(this, new FlipTestProgressEventArgs(message, _flipTestStatus, LogLevel.Warn));
        }

        private async Task LogCsvAsync(FlipTestStatus flipTestUpdate)
        {
            // The header is written only when the file does not exist yet. If writing it fails,
            // the row is skipped so no headerless file is started.
            if (!File.Exists(CsvFlipTestLogFileName) &&
                !DiagnosticFileIO.TryWriteAllText(CsvFlipTestLogFileName, "DeviceName,StartTime,FrontAz,FrontEl,FrontRg,FrontQ,BackAz,BackEl,BackRg,BackQ,DiffAz,DiffEl,DiffRg,Success,Error\n", "write Flip Test results-log header", AddDiagnosticLogWarning))
            {
                return;
            }

            await DiagnosticFileIO.TryAppendAllTextAsync(
                CsvFlipTestLogFileName,
                flipTestUpdate.ToCsv(),
                "append Flip Test results log",
                AddDiagnosticLogWarning);
        }
        #endregion
    }

    internal static class ControllerInterpolatorLogExtension
    {
        /// <summary>
        /// Creates an interpolator-log operation for the given duration and awaits its execution.
        /// </summary>
        public static async Task CollectInterpolatorLogAsync(this Controller controller, TimeSpan duration)
        {
            InterpolatorLogOperation interpolatorLogOperation = new InterpolatorLogOperation(controller, duration);
            await interpolatorLogOperation.ExecuteAsync();
        }
    }
}
