/*
 * Runs one self test on a connected device: it locks the controller, checks the current
 * compensation constants and head temperature, optionally runs a focus search, measures the
 * mirror, and filters and grades the points against the given thresholds. If every check passes,
 * it writes a new mirror offset. The single success flag `_successfulSelfTest` gates each stage,
 * so an earlier failure skips the later stages. Moving back to the start position and appending
 * the CSV result still happen whenever the lock was taken. Every progress message goes through
 * RaiseProgressEvent, which logs it, records it in the shared `_selfTestStatus`, saves a JSON
 * snapshot and raises SelfTestProgress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using static AlbeNex.LR.Common11.Utils.PathHelper;

namespace AlbeNex.LR.Comm11.Operations
{
    /// <summary>
    /// Holds the state of one self-test run at a time: ExecuteAsync resets every per-run field at
    /// its start, so one instance can be reused for later runs.
    /// </summary>
    internal class SelfTestOperation
    {
        #region Private Variables

        /// <summary>
        /// Gate for every stage of ExecuteAsync. It is set true only after the lock is held, and
        /// any failing step sets it false so the remaining gated stages are skipped.
        /// </summary>
        private bool _successfulSelfTest = false;

        #endregion
        #region Private Fields

        /// <summary>
        /// Read by each stage gate and by the final success check. It is reset to false at the
        /// start of ExecuteAsync.
        /// </summary>
        private bool _stopRequested = false;
        /// <summary>
        /// Replaced by a new object on each run, so a reference a caller took from SelfTestStatus
        /// earlier keeps describing the earlier run.
        /// </summary>
        private SelfTestStatus _selfTestStatus = new();
        /// <summary>
        /// Cleared after the first failed JSON snapshot save, so later snapshots in the same run
        /// are not attempted. ExecuteAsync sets it back to true.
        /// </summary>
        private bool _canSaveLatestStatus = true;
        /// <summary>
        /// Ensures AddDiagnosticLogWarning reports only the first diagnostic-file failure of a run.
        /// </summary>
        private bool _hasReportedDiagnosticFileFailure = false;

        #endregion

        /// <summary>
        /// Only stores the controller. The status object and save flag are set up again by each
        /// ExecuteAsync call.
        /// </summary>
        public SelfTestOperation(Controller controller)
        {
            Controller = controller;
            _selfTestStatus = new SelfTestStatus();
            _canSaveLatestStatus = true;
        }

        #region Public Data Members

        /// <summary>
        /// Raised for every RaiseProgressEvent message and once per run for a diagnostic-file
        /// warning. It is invoked on whatever thread is executing the run.
        /// </summary>
        public event EventHandler<SelfTestProgressEventArgs> SelfTestProgress;

        #endregion
        #region Public Properties

        private Controller Controller { get; }

        /// <summary>
        /// Changes are ignored while IsFinishing is true, so a stop requested during the return
        /// move does not alter the outcome. Only a change from false to true raises the "Stop
        /// requested." message; setting the same value again does nothing.
        /// </summary>
        public bool StopRequested
        {
            get { return _stopRequested; }
            set
            {
                if (IsFinishing) { return; }
                if (value == _stopRequested) { return; }
                _stopRequested = value;

                if (value)
                { RaiseProgressEvent("Stop requested."); }

            }
        }

        /// <summary>
        /// True only while ExecuteAsync is moving back to the original position. The finally block
        /// clears it even if the move throws.
        /// </summary>
        public bool IsFinishing { get; private set; }
        public SelfTestStatus SelfTestStatus { get { return _selfTestStatus; } }

        /// <summary>
        /// Each of these diagnostic paths is rebuilt on every access from the controller's
        /// HostName, so they follow that host if it changes.
        /// </summary>
        private string LastSelfTestLogFileName => LrLogFileName("LastSelfTest", ".json", LrFilePath.Diagnostic, Controller.HostName);
        private string LastSelfTestMeasurement => LrLogFileName("LastSelfTestMeasurement", ".csv", LrFilePath.Diagnostic, Controller.HostName);
        private string CsvSelfTestLogFileName => LrLogFileName("SelfTestLog", ".csv", LrFilePath.Diagnostic, Controller.HostName);
        private string LastSelfTestSearchLogFileName => LrLogFileName("LastSelfTestSearch", ".csv", LrFilePath.Diagnostic, Controller.HostName);
        private string LastSelfTestSearchStageLogFileName => LrLogFileName("LastSelfTestStage", ".csv", LrFilePath.Diagnostic, Controller.HostName);

        #endregion

        #region Private Methods

        /// <summary>
        /// Order matters: the message is logged, added to the status, and stored as LastError if it
        /// is a warning or error. Then the JSON snapshot is saved, so the file already contains the
        /// message when subscribers receive the event. LastError keeps the most recent warning or
        /// error until a successful run clears it.
        /// </summary>
        private void RaiseProgressEvent(string logMessage, LogLevel logLevel = LogLevel.Info)
        {
            LogManager.GetLogger().Log(logLevel, logMessage);

            _selfTestStatus.AddLogMessage(logMessage, logLevel);
            if (logLevel == LogLevel.Warning || logLevel == LogLevel.Error)
            {
                _selfTestStatus.LastError = logMessage;
            }
            LogLatest(_selfTestStatus);
            SelfTestProgress?.Invoke(this, new SelfTestProgressEventArgs(logMessage, _selfTestStatus, logLevel));
        }

        /// <summary>
        /// Main Execution Algorithm.
        /// Run Focus Search, perform mirror measurement, generate statistics,
        /// test statistics, update mirror offset, walk back to original position.
        /// </summary>
        public async Task ExecuteAsync(double mirrorOffsetSpreadThreshold, double mirrorOffsetStdDevThreshold, double meanQualityThreshold, double percentQualityThreshold, bool updateMirrorOffset = true)
        {
            // Times the whole run at Trace level. The timer covers the early returns as well.
            using (var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, nameof(ExecuteAsync)))
            {
                // Resets the per-run state before any check, so an early return still leaves a
                // fresh status with the given thresholds.
                StopRequested = false;
                _successfulSelfTest = false;

                _selfTestStatus = new SelfTestStatus
                {
                    DeviceName = Controller.HostName,
                    MirrorOffsetSpreadThreshold = mirrorOffsetSpreadThreshold,
                    MirrorOffsetStdDevThreshold = mirrorOffsetStdDevThreshold,
                    MeanQualityThreshold = meanQualityThreshold,
                    PercentQualityThreshold = percentQualityThreshold
                };
                _canSaveLatestStatus = true;
                _hasReportedDiagnosticFileFailure = false;

                // Without a connection the run ends here. SelfTestRunning is never set, no lock is
                // taken, and no CSV row is written.
                if (!Controller.IsConnected)
                {
                    LogLatest(_selfTestStatus);
                    RaiseProgressEvent("Self test failed, please ensure that you are currently connected.", LogLevel.Error);
                    return;
                }

                // The lock is held for the whole run, including the return move and the CSV
                // append, and is released when this block ends. Every controller call below
                // receives it.
                using (var controllerLock = Controller.TryLock())
                {

                    if (!controllerLock.IsLocked)
                    {
                        RaiseProgressEvent("Self test could not start because the LR is busy.", LogLevel.Error);
                        return;
                    }
                    // Captured before any motion so the final step can move back here, whichever
                    // stages ran or failed.
                    var originalPosition = Controller.CurrentPosition;

                    _selfTestStatus.SelfTestRunning = true;
                    // From this point the run counts as successful until some step clears the
                    // flag.
                    _successfulSelfTest = true;
                    _selfTestStatus.StartTime = DateTime.Now;

                    RaiseProgressEvent("Beginning self test.");

                    // based on data loaded at connection time
                    // new offset = origMirrorOffset + meas
                    var origMirrorOffset = double.NaN;
                    // Receives the filtered points above the quality threshold. It stays empty if
                    // the measurement stage is skipped, and the statistics helpers then return
                    // NaN.
                    List<ScanPoint> etalonPoints = new List<ScanPoint>();

                    // A failure leaves origMirrorOffset as NaN. It also clears the success flag,
                    // so the offset update that adds to it never runs.
                    try
                    {
                        RaiseProgressEvent($"Obtaining current self test compensation constants.");
                        origMirrorOffset = Controller.DesktopSettings.Root.GetDescendantEntry("DesktopSettings/Compensation/Range Model/Mirror Offset").GetValue<double>();
                    }
                    catch (Exception e)
                    {
                        LogManager.GetLogger().Error($"{nameof(SelfTestOperation)}::DoSelfTestTask(): {e.Message}");
                        RaiseProgressEvent($"Unable to obtain current self test compensation constants.", LogLevel.Error);
                        _successfulSelfTest = false;
                    }

                    // Both checks throw InvalidOperationException so they share one error message
                    // format. A failure does not return early; it only clears the flag, so the
                    // return move and the CSV row still happen.
                    try
                    {
                        _selfTestStatus.HeadTemp = Controller.Environment.GetCurrentSensorValue("Head");

                        if (!double.IsFinite(_selfTestStatus.HeadTemp))
                        { throw new InvalidOperationException("Unable to read head temperature."); }

                        RaiseProgressEvent($"Current head temperature is {_selfTestStatus.HeadTemp:F2}°C");

                        if (!Controller.Compensator.CanCompensateRangeModel)
                        { throw new InvalidOperationException("Unable to apply range model compensation. Check health codes."); }

                    }
                    catch (InvalidOperationException e)
                    {
                        e.Dismiss($"Error occurred in {nameof(SelfTestOperation)}");
                        RaiseProgressEvent($"{e.Message}. Cannot perform self test.", LogLevel.Error);
                        _successfulSelfTest = false;
                    }
                    catch (Exception e)
                    {
                        e.Dismiss($"Error occurred in {nameof(SelfTestOperation)}");
                        RaiseProgressEvent($"Cannot perform self test: {e.Message}", LogLevel.Error);
                        _successfulSelfTest = false;
                    }


                    // A failure reading the settings below also clears the success flag. The
                    // measurement stage is then skipped instead of running with these defaults.
                    var settlingDuration = 3.0;
                    var measDuration = 1.0;

                    #region Load self test measurement settings
                    try
                    {
                        settlingDuration = Controller.DesktopSettings.Root.GetDescendantEntry("DesktopSettings/Self Test/Pre-Measure Settling Duration").GetValue<double>();
                        measDuration = Controller.DesktopSettings.Root.GetDescendantEntry("DesktopSettings/Self Test/Mirror Measurement Duration").GetValue<double>();
                    }
                    catch (Exception e)
                    {
                        e.Dismiss($"Dismissing Exception", LogLevel.Error);
                        RaiseProgressEvent($"Unable to obtain current self test measurement settings.", LogLevel.Error);
                        _successfulSelfTest = false;
                    }

                    // Unlike the durations, a missing or unreadable window size is not a failure:
                    // it falls back to 6 and the run continues.
                    int filterWindowSize;
                    try
                    {
                        filterWindowSize = Controller.DesktopSettings.Root.GetDescendantEntry("DesktopSettings/Self Test/Filter Window Size").GetValue<int>();
                    }
                    catch (Exception ex)
                    {
                        ex.Dismiss("Could not read Self Test Filter Window Size. Defaulting to 6");
                        filterWindowSize = 6;
                    }
                    _selfTestStatus.FilterWindowSize = filterWindowSize;
                    #endregion

                    #region Run Focus Search
                    // The focus search runs by default when the "Perform Focus Search" setting is
                    // absent. A false return from the search fails the run just like an exception
                    // does.
                    if (!StopRequested && _successfulSelfTest && Controller.DesktopSettings.Root.GetValue<bool>("DesktopSettings/Self Test/Perform Focus Search", true))
                    {
                        try
                        {
                            RaiseProgressEvent("Self Test Performing Focus Search");
                            _successfulSelfTest = await UpdateMeasureMirrorFocusPosition(controllerLock);
                        }
                        catch (OperationCanceledException)
                        {
                            _successfulSelfTest = false;
                            RaiseProgressEvent("Measurement was cancelled.", LogLevel.Warning);
                        }
                        catch (Exception e)
                        {
                            _successfulSelfTest = false;
                            _selfTestStatus.MirrorMeasurementError = true;
                            RaiseProgressEvent($"Focus search was unable to determine or update focus position: {e.Message}", LogLevel.Error);
                        }
                    }
                    #endregion

                    #region Perform Mirror Measurement
                    if (!StopRequested && _successfulSelfTest)
                    {
                        RaiseProgressEvent($"Self Test Pre-Measure Settling Duration: {settlingDuration:F3} seconds");
                        RaiseProgressEvent($"Self Test Mirror Measurement Duration: {measDuration:F3} seconds");

                        // The trajectory has a settling pause, then a measurement pause, then a
                        // zero-length pause, all with the measure-mirror flag set.
                        var builder = new TrajectoryRequestBuilder()
                            .SetMeasureMirrorFlag()
                            .Pause(settlingDuration) // pause to settle
                            .Pause(measDuration)     // measure
                            .Pause(0);

                        var trajReq = builder.ToTrajectoryRequest();

                        RaiseProgressEvent("Measuring mirror.");
                        var scanPath = new List<ScanPoint>();


                        try
                        {
                            // Opening the raw log can fail and return null. The scan then runs
                            // without a raw log, and the failure is reported once through
                            // AddDiagnosticLogWarning.
                            StreamWriter? textWriter = DiagnosticFileIO.TryOpenTextWriter(
                                LastSelfTestMeasurement,
                                "write Self Test mirror-measurement diagnostic log",
                                AddDiagnosticLogWarning);
                            try
                            {
                                var points = await Controller.ScanPathAsync(
                                        trajReq,
                                        controllerLock,
                                        new ScanPathAsyncOptions { RawLog = textWriter, EnableAdvancedFiltering = false });

                                // Only points whose Index is 3 are kept. Every other point from
                                // the scan is dropped before filtering and statistics.
                                scanPath = points.Where(pt => pt.Index == 3).ToList();
                            }
                            finally
                            {
                                // The writer is disposed in finally so the raw log is closed even
                                // when the scan is cancelled or throws.
                                if (textWriter != null)
                                {
                                    await textWriter.DisposeAsync();
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            _successfulSelfTest = false;
                            RaiseProgressEvent("Measurement was cancelled.", LogLevel.Warning);
                        }
                        catch (Exception e)
                        {
                            _successfulSelfTest = false;
                            RaiseProgressEvent("LR movement failed.", LogLevel.Error);
                            // The exception text goes only into the status log. The raised event
                            // carries the generic "LR movement failed." message.
                            _selfTestStatus.AddLogMessage(e.Message, LogLevel.Error);
                        }

                        // Skips validation when a stop was requested or the scan failed, leaving
                        // the counts in the status unset.
                        if (!StopRequested && _successfulSelfTest) // stop requested or movement failed
                        {
                            if (scanPath.Count == 0)
                            {
                                _selfTestStatus.MirrorMeasurementError = true;
                                _successfulSelfTest = false;
                                RaiseProgressEvent("Mirror measurement returned no points.", LogLevel.Error);
                            }
                            else
                            {
                                // An empty filtered list is treated like an empty scan: the run is
                                // marked as a mirror measurement error and fails.
                                var filteredPoints = scanPath.ApplyFixedWindowAverage(filterWindowSize);
                                if (filteredPoints.Count == 0)
                                {
                                    _selfTestStatus.MirrorMeasurementError = true;
                                    _successfulSelfTest = false;
                                    RaiseProgressEvent($"Mirror measurement returned no complete windows (raw points: {scanPath.Count}, window size: {filterWindowSize}).", LogLevel.Error);
                                }
                                else
                                {
                                    // The raw scan points are stored, while every count and the
                                    // later statistics use the filtered points.
                                    _selfTestStatus.TotalMeasurements = scanPath;
                                    _selfTestStatus.TotalPointCount = filteredPoints.Count;
                                    // The comparison is strict, so a point whose quality equals
                                    // MeanQualityThreshold is counted as below it. The same
                                    // threshold is used here per point and later for the mean.
                                    etalonPoints.AddRange(filteredPoints.Where(p => p.Quality > _selfTestStatus.MeanQualityThreshold));
                                    _selfTestStatus.PointsAboveThreshold = etalonPoints.Count;
                                    _selfTestStatus.PointsBelowThreshold = filteredPoints.Count - etalonPoints.Count;
                                    // A fraction from 0 to 1, not a percent. For example, 45 of 50
                                    // filtered points gives 0.9. TotalPointCount is at least 1
                                    // here, because empty filter results were rejected above.
                                    _selfTestStatus.PercentAboveThreshold = (double)_selfTestStatus.PointsAboveThreshold / _selfTestStatus.TotalPointCount;

                                    if (!_selfTestStatus.PercentQualityInSpec)
                                    {
                                        _successfulSelfTest = false;
                                        _selfTestStatus.MirrorMeasurementError = true;
                                        RaiseProgressEvent($"Less than {_selfTestStatus.PercentQualityThreshold:P2} of measurements are above the quality threshold ({_selfTestStatus.PointsAboveThreshold}/{_selfTestStatus.TotalPointCount}).", LogLevel.Warning);
                                    }
                                }
                            }
                        }

                        // Releases the raw list reference once the stage ends. The status still
                        // holds the same list through TotalMeasurements when validation succeeded.
                        scanPath = null;
                    }
                    #endregion

                    #region Perform Statistics
                    // Every statistic is computed only from points above the quality threshold,
                    // not from all filtered points.
                    if (!StopRequested && _successfulSelfTest)
                    {
                        RaiseProgressEvent("Calculating statistics on measurements above the quality threshold.");
                        _selfTestStatus.MirrorOffset = AnalyzeMirrorOffset(etalonPoints);
                        _selfTestStatus.MirrorOffsetSpread = AnalyzeMirrorOffsetSpread(etalonPoints);
                        _selfTestStatus.MirrorOffsetStdDev = AnalyzeMirrorStdDev(etalonPoints);
                        _selfTestStatus.MeanQuality = AnalyzeMeanQuality(etalonPoints);

                        // Each failing check raises its own warning, so one run can report several
                        // reasons.
                        if (!_selfTestStatus.AllMeasurementsInSpec)
                        {
                            _successfulSelfTest = false;

                            if (!_selfTestStatus.PercentQualityInSpec)
                            {
                                RaiseProgressEvent($"Not enough points of sufficient quality ({_selfTestStatus.PercentAboveThreshold * 100:F0}% < {_selfTestStatus.PercentQualityThreshold * 100:F0}%)", LogLevel.Warning);
                            }

                            if (!_selfTestStatus.MirrorOffsetSpreadInSpec)
                            {
                                // Ranges are in metres and shown as micrometres by multiplying by
                                // 1e6. For example, a spread of 0.000012 prints as 12μm.
                                RaiseProgressEvent($"Measurement spread was too large ({_selfTestStatus.MirrorOffsetSpread * 1e6:F0}μm > {_selfTestStatus.MirrorOffsetSpreadThreshold * 1e6:F0}μm).", LogLevel.Warning);
                            }

                            if (!_selfTestStatus.MirrorOffsetStdDevInSpec)
                            {
                                RaiseProgressEvent($"Standard deviation of measurements was too large ({_selfTestStatus.MirrorOffsetStdDev * 1e6:F2}μm > {_selfTestStatus.MirrorOffsetStdDevThreshold * 1e6:F2}μm).", LogLevel.Warning);

                            }

                            if (!_selfTestStatus.MeanQualityInSpec)
                            {
                                RaiseProgressEvent($"Mean quality of measurements was too low ({_selfTestStatus.MeanQuality:F2} < {_selfTestStatus.MeanQualityThreshold}).", LogLevel.Warning);
                            }
                        }
                    }
                    #endregion

                    #region Update Mirror Offset
                    // Needs all three conditions. When updateMirrorOffset is false on an otherwise
                    // good run, neither branch's message is raised and the run can still count as
                    // successful.
                    if (!StopRequested && _successfulSelfTest && updateMirrorOffset)
                    {
                        RaiseProgressEvent("Updating Mirror offset.");
                        try
                        {
                            // The measured mean is a correction added to the stored offset. For
                            // example, 0.100000 + 0.000005 gives 0.100005.
                            var newOffset = origMirrorOffset + _selfTestStatus.MirrorOffset;

                            // Success is judged by the result entry for this key, not only by the
                            // absence of an exception.
                            if ((await Controller.SetConfigAsync(new SetConfigRequest("DesktopSettings/Compensation/Range Model/Mirror Offset", newOffset), controllerLock))
                                .GetSuccess("DesktopSettings/Compensation/Range Model/Mirror Offset"))
                            {
                                RaiseProgressEvent($"Mirror offset updated: {origMirrorOffset:F6}m + {_selfTestStatus.MirrorOffset:F6}m = {newOffset:F6}m");
                            }
                            else
                            {
                                _successfulSelfTest = false;
                                RaiseProgressEvent($"Failed to apply mirror offset.", LogLevel.Error);
                            }
                        }
                        catch (Exception e)
                        {
                            _successfulSelfTest = false;
                            RaiseProgressEvent($"Failed to apply new self test constants.", LogLevel.Error);
                            RaiseProgressEvent($"{e.Message}", LogLevel.Error);
                        }
                    }
                    else
                    {
                        if (StopRequested)
                        {
                            RaiseProgressEvent($"Mirror offset unchanged because a stop was requested");
                        }
                        if (!_successfulSelfTest)
                        {
                            RaiseProgressEvent($"Mirror offset unchanged because of errors described above.");
                        }
                    }
                    #endregion

                    // This is the recorded outcome. The later final message and the CSV row both
                    // depend on it.
                    _selfTestStatus.SelfTestSuccessful = !StopRequested && _successfulSelfTest;

                    _selfTestStatus.EndTime = DateTime.Now;
                    _selfTestStatus.ElapsedTime = _selfTestStatus.EndTime - _selfTestStatus.StartTime;

                    if (_selfTestStatus.SelfTestSuccessful)
                    {
                        // Clears the last error only on success, so a failed run keeps its last
                        // warning or error in the status and the CSV row.
                        _selfTestStatus.LastError = "";

                        try
                        {
                            // Records the completion time in UTC round-trip ("O") format with the
                            // ambient temperature. A failure here is dismissed and does not change
                            // the recorded success.
                            var envTemp = Controller.Environment.GetCurrentSensorValue("Temperature");

                            await Controller.SetConfigAsync(new SetConfigRequest(new Dictionary<string, object>
                            {
                                [DiagnosticsKeys.SelfTest.Timestamp] = DateTime.UtcNow.ToString("O"),
                                [DiagnosticsKeys.SelfTest.AirTemp] = envTemp,
                            }), controllerLock);
                        }
                        catch (Exception e)
                        {
                            e.Dismiss("Failed to record self test timestamp/temperature to DesktopSettings.");
                        }
                    }

                    // Runs whenever the lock was acquired, whether the earlier stages succeeded,
                    // failed or were stopped.
                    try
                    {
                        // Set before the message is raised, so StopRequested cannot change once
                        // the return move is announced.
                        IsFinishing = true;
                        RaiseProgressEvent("Returning to original position ...");
                        await Controller.SetPositionAsync(originalPosition, controllerLock);
                    }
                    catch (Exception e)
                    {
                        LogManager.GetLogger().Error($"Exception while returning to original position: {e.Message}");
                        RaiseProgressEvent($"Unable to return to original position.", LogLevel.Error);
                    }
                    finally { IsFinishing = false; }

                    // Cleared before the final message, so the snapshot saved with that message
                    // shows the run as finished.
                    _selfTestStatus.SelfTestRunning = false;

                    // The recorded result is checked first, so the message matches
                    // SelfTestSuccessful.
                    string logString = _selfTestStatus.SelfTestSuccessful ? "Self test completed successfully." : StopRequested ? "Self test was stopped." : "Self test did not complete successfully.";

                    RaiseProgressEvent(logString);

                    // One row per run is appended while the lock is still held, with the final
                    // status after the return move.
                    await LogCsvAsync(_selfTestStatus);


                }
            }
        }
        #endregion

        #region Statistical Analysis

        /// <summary>
        /// Arithmetic mean of Range. An empty list returns NaN instead of letting Average throw.
        /// </summary>
        private static double AnalyzeMirrorOffset(IReadOnlyCollection<ScanPoint> pts)
        {
            if (pts.Count == 0) { return double.NaN; }
            return pts.Average(p => p.Range);
        }

        /// <summary>
        /// Max minus min of Range. For example, ranges 1.0001 and 1.0003 give 0.0002. An empty list
        /// returns NaN.
        /// </summary>
        private static double AnalyzeMirrorOffsetSpread(IReadOnlyCollection<ScanPoint> pts)
        {
            if (pts.Count == 0) { return double.NaN; }
            var min = pts.Min(p => p.Range);
            var max = pts.Max(p => p.Range);
            return max - min;
        }

        /// <summary>
        /// Sample standard deviation, dividing by count minus one. For example, ranges 1, 2 and 3
        /// have mean 2, squared deviations 1, 0 and 1, sum/2 = 1, so the result is 1. A single
        /// point gives 0/0 and returns NaN.
        /// </summary>
        private static double AnalyzeMirrorStdDev(IReadOnlyCollection<ScanPoint> pts)
        {
            if (pts.Count == 0) { return double.NaN; }

            var vals = pts.Select(p => p.Range).ToList();
            var avg = vals.Average();
            return Math.Sqrt(vals.Sum(val => Math.Pow((val - avg), 2.0) / (pts.Count - 1)));
        }

        /// <summary>
        /// Mean Quality of the given points, or NaN when the list is empty.
        /// </summary>
        private static double AnalyzeMeanQuality(IReadOnlyCollection<ScanPoint> pts)
        {
            if (pts.Count == 0) { return double.NaN; }
            return pts.Average(p => p.Quality);
        }
        #endregion
        #region Logging
        /// <summary>
        /// Overwrites the JSON snapshot with the whole current status. After the first failed save,
        /// it stops trying until the next run resets `_canSaveLatestStatus`.
        /// </summary>
        private void LogLatest(SelfTestStatus selfTestUpdate)
        {
            if (!_canSaveLatestStatus)
            { return; }

            _canSaveLatestStatus = DiagnosticFileIO.TryExecute(
                LastSelfTestLogFileName,
                "write Self Test status log",
                () => FileIO.Save(LastSelfTestLogFileName, selfTestUpdate),
                AddDiagnosticLogWarning);
        }

        /// <summary>
        /// Writes a CSV of the generated focus stages, with the list position as StageIndex. For
        /// example, stages [10000, 9800] give rows "0,10000" and "1,9800".
        /// </summary>
        private async Task LogSearchStagesAsync(List<int> stageMap)
        {
            var logLines = new List<string> { "StageIndex,FocusPosition" };
            logLines.AddRange(stageMap.Select((position, stageIndex) => $"{stageIndex},{position}"));

            await DiagnosticFileIO.TryWriteAllLinesAsync(
                LastSelfTestSearchStageLogFileName,
                logLines,
                "write Self Test focus-search-stage diagnostic log",
                AddDiagnosticLogWarning);
        }

        /// <summary>
        /// Writes the header only when the file does not exist yet. If that header write fails, the
        /// data row is skipped instead of being written to a headerless file.
        /// </summary>
        private async Task LogCsvAsync(SelfTestStatus selfTestUpdate)
        {
            if (!File.Exists(CsvSelfTestLogFileName) &&
                !DiagnosticFileIO.TryWriteAllText(
                    CsvSelfTestLogFileName,
                    "DeviceName,StartTime,MirrorOffset,MirrorOffsetSpread,MirrorOffsetStdDev,MeanQuality,TotalPoints,QualityPoints,HeadTemp,Success,Error\n",
                    "write Self Test results-log header",
                    AddDiagnosticLogWarning))
            {
                return;
            }

            await DiagnosticFileIO.TryAppendAllTextAsync(
                CsvSelfTestLogFileName,
                selfTestUpdate.ToCsv(),
                "append Self Test results log",
                AddDiagnosticLogWarning);
        }

        #endregion
        #region Focus
        /// <summary>
        /// Sweeps the mirror focus position downward from the third firmware focus constant and
        /// keeps the point with the highest Quality. It writes the matching stage position back to
        /// firmware settings and returns false on any rejected setting or result. Exceptions and
        /// cancellation propagate to ExecuteAsync.
        /// </summary>
        private async Task<bool> UpdateMeasureMirrorFocusPosition(ILrLock controllerLock)
        {
            var focusSearchStart = (int)Controller.FirmwareSettings.Properties.FocusConstants[2];
            var focusSearchRange = Controller.DesktopSettings.Root.GetValue("DesktopSettings/Self Test/Focus Search Range", 5000);
            var focusSearchStep = Controller.DesktopSettings.Root.GetValue("DesktopSettings/Self Test/Focus Search Step Size", 200);
            var focusSearchDwell = Controller.DesktopSettings.Root.GetValue("DesktopSettings/Self Test/Focus Search Dwell Time", 0.020);//in seconds
            // Range and step must both be positive. A zero step would make the stage loop below
            // never end, and a zero range leaves nothing to search.
            if (focusSearchRange <= 0)
            {
                RaiseProgressEvent($"Focus Search Range must be > 0 (got {focusSearchRange}), cannot search for a focus position.", LogLevel.Error);
                return false;
            }

            if (focusSearchStep <= 0)
            {
                RaiseProgressEvent($"Focus Search Step Size must be > 0 (got {focusSearchStep}), cannot search for a focus position.", LogLevel.Error);
                return false;
            }

            //dwell times are limited to be x.xxx seconds in length
            focusSearchDwell = Math.Round(focusSearchDwell * 1000, MidpointRounding.AwayFromZero) / 1000;//in seconds, ensure mSecond resolution
            if (focusSearchDwell <= 0) //in seconds
            {
                RaiseProgressEvent("Focus Search Dwell Time rounds to 0ms, cannot search for a focus position.", LogLevel.Error);
                return false;
            }

            // Sets the focus position to the sweep start before the scan begins.
            await Controller.SetConfigAsync(new SetConfigRequest("FirmwareSettings/Scan Settings/Measure Mirror Focus Position", focusSearchStart), controllerLock);

            // The hint covers all the stage moves that follow, until EndGeometryHint. The
            // range-in-counts flag makes the TravelTo range values below stage counts.
            var builder = new TrajectoryRequestBuilder()
                .SetMeasureMirrorFlag()
                .SetRangeInCountsFlag()
                .BeginGeometryHint("FocusRange", "Range", Controller.CurrentPosition.Range, "Dof", 1.0);  //We want this motion to be 1DOF
            //We keep track of the stageMap to create a focus search report

            var stageMap = new List<int> { focusSearchStart };
            // Dwells at the start position first, so stageMap entry 0 is the start.
            builder.Pause(focusSearchDwell);

            #region Generate required stage points.
            // The sweep moves downward and always ends exactly at start minus range.
            var finalTarget = focusSearchStart - focusSearchRange;

            // A step that reaches or passes the range visits just the start and the final target.
            if (focusSearchStep >= focusSearchRange)
            {
                stageMap.Add(finalTarget);
                builder.TravelTo(double.NaN, double.NaN, finalTarget);
                builder.Pause(focusSearchDwell);
            }
            else
            {
                // Adds stages while they are still above the final target. For example, with start
                // 10000, range 5000 and step 200, the stages run from 9800 to 5200, then 5000 is
                // added below, for 26 stages in all.
                var nextStage = focusSearchStart - focusSearchStep;
                while (focusSearchStart - nextStage < focusSearchRange)
                {
                    stageMap.Add(nextStage);
                    builder.TravelTo(double.NaN, double.NaN, nextStage);
                    builder.Pause(focusSearchDwell);

                    nextStage -= focusSearchStep;
                }
                if (stageMap[^1] != finalTarget)
                {
                    stageMap.Add(finalTarget);
                    builder.TravelTo(double.NaN, double.NaN, finalTarget);
                    builder.Pause(focusSearchDwell);
                }
            }


            // The closing zero pause and the end of the geometry hint finish the trajectory.
            builder.Pause(0)
                .EndGeometryHint();
            #endregion

            //Search Stage Map is a log of the stage positions we generated to do the focus search
            //It will be used to convert a point's index (in the Etalon Hint) back to a stage position.
            await LogSearchStagesAsync(stageMap);

            #region Execute Focus Search.
            // May be null if the file cannot be opened. The scan still runs without a raw log.
            StreamWriter textWriter = DiagnosticFileIO.TryOpenTextWriter(
                LastSelfTestSearchLogFileName,
                "write Self Test focus-search diagnostic log",
                AddDiagnosticLogWarning);
            try
            {
                var focusSearchPoints = await Controller.ScanPathAsync(
                        builder.ToTrajectoryRequest(),
                        controllerLock,
                        new ScanPathAsyncOptions { EnableAdvancedFiltering = false, RawLog = textWriter });

                // Checked both before and after the index filter, with the same message for either
                // empty result.
                if (focusSearchPoints.Count == 0)
                {
                    RaiseProgressEvent("Measure Mirror Focus Position search returned no points.", LogLevel.Error);
                    return false;
                }
                //Filter out the etalon points
                focusSearchPoints = focusSearchPoints.Where(p => p.Index % 2 == 0).ToList();
                if (focusSearchPoints.Count == 0)
                {
                    RaiseProgressEvent("Measure Mirror Focus Position search returned no points.", LogLevel.Error);
                    return false;
                }

                #region Compute the Mirror focus position and apply.
                // Keeps the highest Quality. On a tie, the earlier point wins because of >=.
                var bestFocusPoint = focusSearchPoints.Aggregate((a, b) => a.Quality >= b.Quality ? a : b);
                // The peak is compared with the same threshold used later for individual points
                // and their mean.
                if (bestFocusPoint.Quality < _selfTestStatus.MeanQualityThreshold)
                {
                    _selfTestStatus.MirrorMeasurementError = true;
                    RaiseProgressEvent($"Measure Mirror Focus Position search peak quality ({bestFocusPoint.Quality:F2}) is below the quality threshold ({_selfTestStatus.MeanQualityThreshold:F2}).", LogLevel.Error);
                    return false;
                }

                // Maps even point indices to stage positions: index 2 gives stage 0 and index 6
                // gives stage 2. Index 0 gives -1 and is rejected below.
                var stageMapIndex = bestFocusPoint.Index / 2 - 1;
                if (stageMapIndex < 0 || stageMapIndex >= stageMap.Count)
                {
                    _selfTestStatus.MirrorMeasurementError = true;
                    RaiseProgressEvent($"Measure Mirror Focus Position search returned an out-of-range stage index ({stageMapIndex} of {stageMap.Count}).", LogLevel.Error);
                    return false;
                }

                // Only reached with a valid stage index, so the reported and written position are
                // the same stage.
                RaiseProgressEvent($"Focus search found optimal stage position at {stageMap[stageMapIndex]} with quality of {bestFocusPoint.Quality:F2} dB.");
                await Controller.SetConfigAsync(new SetConfigRequest("FirmwareSettings/Scan Settings/Measure Mirror Focus Position", stageMap[stageMapIndex]), controllerLock);
                #endregion
            }
            finally
            {
                // Closes the raw log on every exit path, including the early false returns and
                // exceptions.
                if (textWriter != null)
                {
                    await textWriter.DisposeAsync();
                }
            }
            #endregion

            return true;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Bypasses RaiseProgressEvent, so this warning is not written to the logger, does not set
        /// LastError, and does not start another JSON save.
        /// </summary>
        private void AddDiagnosticLogWarning(string message)
        {
            if (_hasReportedDiagnosticFileFailure)
            {
                return;
            }

            _hasReportedDiagnosticFileFailure = true;
            _selfTestStatus.AddLogMessage(message, LogLevel.Warning);
            SelfTestProgress?.Invoke(this, new SelfTestProgressEventArgs(
                message,
                _selfTestStatus,
                LogLevel.Warning));
        }
        #endregion
    }
}
