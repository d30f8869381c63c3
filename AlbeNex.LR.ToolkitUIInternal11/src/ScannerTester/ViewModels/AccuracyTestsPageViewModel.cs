/*
 * Runs interpolation accuracy tests of the LR against an autocollimator. Each test steps one axis
 * through a small arc, dwells at each point, then gathers autocollimator readings while the LR
 * reports its position, and turns the pairs into bias-corrected residuals. Tests come from the
 * config file or two built-in defaults, and each has its own run and cancel commands; RunAllAsync
 * runs them in list order through the same RunSingleTestAsync path. Every step is appended to a
 * CSV file, and results go to the active session through RecordSubTestResult. Any session change
 * triggers SyncFromSession, which resets the tests and repopulates them, plots included, from the
 * session results and their CSV files.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels
{
    internal partial class AccuracyTestsPageViewModel : ControllerViewModel, INavigationGuard
    {
        /// <summary>
        /// Source of the connection and streaming flags checked before each run, and of the
        /// ReadingReceived event that CollectReadingsWithLrAsync subscribes to.
        /// </summary>
        private readonly AutocollimatorModel _acModel;
        /// <summary>
        /// Supplies the log folder, the active session and its accuracy results; its
        /// PropertyChanged event drives SyncFromSession.
        /// </summary>
        private readonly PmaSessionService _sessionService;
        /// <summary>
        /// Resolved from the host in the constructor; used to register this page and, in both
        /// CanExecute checks, to ask whether another registered guard is blocking.
        /// </summary>
        private readonly NavigationGuardService _guardService;

        /// <summary>
        /// Raised by RunAllAsync, before each test starts, with that test's index in Tests.
        /// </summary>
        public event System.Action<int>? ScrollToTestRequested;

        /// <summary>
        /// Resolves the parent page view model from the host only on first use, so construction
        /// does not need it; it serves as both the logger and the source of TestOptions.
        /// </summary>
        private readonly Lazy<ScannerTesterPageViewModel> _lazyParent =
            new(() => Host.Services.GetRequiredService<ScannerTesterPageViewModel>());

        private IScannerTesterLogger Logger => _lazyParent.Value;
        private TestOptions Options => _lazyParent.Value.Options;

        /// <summary>
        /// True for the whole of RunAllAsync after the connection check; both CanExecute checks
        /// read it.
        /// </summary>
        [ObservableProperty]
        private bool _isRunningAll;

        /// <summary>
        /// Copies the flag to every test and refreshes CanExecute, so the suite and per-test
        /// buttons disable while a suite runs and re-enable when it ends.
        /// </summary>
        partial void OnIsRunningAllChanged(bool value)
        {
            foreach (var test in Tests) test.IsRunningAll = value;
            NotifyRunCommandsCanExecuteChanged();
        }

        /// <summary>
        /// Suite progress from 0 to 100, set before each test to the share of tests already
        /// started, e.g. 25 when the second of four begins, and set to 100 at the end.
        /// </summary>
        [ObservableProperty]
        private double _masterProgressPercent;

        [ObservableProperty]
        private string _masterStatusText = string.Empty;


        /// <summary>
        /// Filled once from the constructor; RunAllAsync, the guard and SyncFromSession all read
        /// it, and tests are matched to session results by TestName.
        /// </summary>
        public ObservableCollection<AccuracyTestInfo> Tests { get; } = new();

        // ================================================================
        // Computed blocking state
        // ================================================================

        public bool IsAnyTestRunning =>
            Tests.Any(t => t.Status == TestStatus.Executing);

        // ================================================================
        // INavigationGuard implementation
        // ================================================================

        public bool IsNavigationBlocked => IsRunningAll || IsAnyTestRunning;

        /// <summary>
        /// Reported alongside IsNavigationBlocked; it is the same text whether a suite or a single
        /// test is running.
        /// </summary>
        public string NavigationBlockedReason => "An accuracy test is currently running.";

        /// <summary>
        /// Cancels a suite run through the cancel command generated by IncludeCancelCommand, then
        /// asks every per-test command to cancel, so either kind of run stops at its next
        /// cancellation check.
        /// </summary>
        public void CancelBlockingOperations()
        {
            RunAllCancelCommand.Execute(null);
            foreach (var test in Tests)
                test.RunCommand?.Cancel();
        }

        /// <summary>
        /// Subscribes to session changes before the tests exist, so any later change resets and
        /// reloads them; the tests and their commands are created next, and the page registers as a
        /// guard last.
        /// </summary>
        public AccuracyTestsPageViewModel(AutocollimatorModel acModel, PmaSessionService sessionService)
        {
            _acModel = acModel;
            _sessionService = sessionService;

            // Any property change on the session service, whatever its name, triggers a full
            // resync.
            _sessionService.PropertyChanged += (_, _) => SyncFromSession();

            LoadTestsFromConfig();

            // Register as navigation guard
            _guardService = Host.Services.GetRequiredService<NavigationGuardService>();
            _guardService.Register(this);
        }

        /// <summary>
        /// Re-evaluates the CanExecute of the suite command and every per-test command; called when
        /// IsRunningAll changes and whenever a test's Status changes, since both feed those checks.
        /// </summary>
        internal void NotifyRunCommandsCanExecuteChanged()
        {
            RunAllCommand.NotifyCanExecuteChanged();
            foreach (var test in Tests)
                test.RunCommand?.NotifyCanExecuteChanged();
        }

        // ================================================================
        // Run All Tests command
        // ================================================================

        [RelayCommand(CanExecute = nameof(CanRunAll), IncludeCancelCommand = true)]
        private async Task RunAllAsync(CancellationToken ct)
        {
            // Without a connected, streaming autocollimator the suite does not start: the
            // autocollimator panel is opened instead and IsRunningAll stays false.
            if (!_acModel.IsConnected || !_acModel.IsStreaming)
            {
                Logger.AddStatusMessage("Autocollimator not connected — opening Autocollimator panel.", "Accuracy", LogLevel.Warning);
                _lazyParent.Value.OpenAutocollimator();
                return;
            }

            // Set before the empty check so the flag, and the commands it disables, cover the
            // whole run; every exit below clears it again.
            IsRunningAll = true;
            MasterProgressPercent = 0;
            // A snapshot of all tests, so the loop walks a fixed list even if Tests changes while
            // it awaits.
            var enabledTests = Tests.ToList();
            if (enabledTests.Count == 0)
            {
                MasterStatusText = "No tests configured.";
                IsRunningAll = false;
                return;
            }

            // Records the current options in the session before any test runs.
            _sessionService.UpdateSettingsSnapshot(Options.ToSnapshot());

            try
            {
                // Tests run one after another. A test that returns early or ends in error lets the
                // loop continue, but a cancellation rethrown by RunSingleTestAsync ends the whole
                // suite in the catch below.
                for (var i = 0; i < enabledTests.Count; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    var test = enabledTests[i];
                    MasterStatusText = $"Running {i + 1}/{enabledTests.Count}: {test.TestName}";
                    MasterProgressPercent = 100.0 * i / enabledTests.Count;
                    ScrollToTestRequested?.Invoke(Tests.IndexOf(test));

                    await RunSingleTestAsync(test, ct);
                }

                MasterProgressPercent = 100;
                MasterStatusText = $"All {enabledTests.Count} test(s) complete.";
                Logger.AddStatusMessage($"Accuracy suite complete ({enabledTests.Count} tests).", "Accuracy");
            }
            catch (OperationCanceledException)
            {
                MasterStatusText = "Run cancelled.";
                Logger.AddStatusMessage("Accuracy run cancelled.", "Accuracy", LogLevel.Warning);
            }
            finally
            {
                // Clears the flag on every path, which through OnIsRunningAllChanged re-enables
                // the run commands.
                IsRunningAll = false;
            }
        }

        /// <summary>
        /// The suite may start only when no suite or single test is running and no other registered
        /// guard is blocking; the per-test commands use the same three conditions.
        /// </summary>
        private bool CanRunAll() => !IsRunningAll && !IsAnyTestRunning && !_guardService.IsAnyOtherGuardBlocking(this);

        // ================================================================
        // Per-test execution
        // ================================================================

        private async Task RunSingleTestAsync(AccuracyTestInfo test, CancellationToken ct)
        {
            // Checked here as well because a single test can also be started from its own command,
            // not only from the suite.
            if (!_acModel.IsConnected || !_acModel.IsStreaming)
            {
                Logger.AddStatusMessage("Autocollimator not connected — opening Autocollimator panel.", "Accuracy", LogLevel.Warning);
                _lazyParent.Value.OpenAutocollimator();
                return;
            }

            // IsAvailable comes from the controller base class; without it the test is skipped and
            // its status is left unchanged.
            if (!IsAvailable)
            {
                Logger.AddStatusMessage("LR not available — cannot run " + test.TestName + ".", "Accuracy", LogLevel.Warning);
                return;
            }

            // The display is reset before the start position is read, so a test that then fails on
            // an invalid position shows Error with cleared results.
            test.Status = TestStatus.Executing;
            test.CurrentStep = 0;
            test.StepProgress = 0;
            test.MaxErrorDisplay = "—";
            test.RmsErrorDisplay = "—";
            test.ClearPlotData();

            // The start position is the centre of the scanned arc and the place the LR is sent
            // back to on success and on cancellation.
            var startAz = Controller!.CurrentPosition.Az;
            var startEl = Controller!.CurrentPosition.El;

            if (double.IsNaN(startAz) || double.IsNaN(startEl))
            {
                Logger.AddStatusMessage(test.TestName + ": invalid LR position.", "Accuracy", LogLevel.Error);
                test.Status = TestStatus.Error;
                return;
            }

            // Worked example: LinesPerDisk 18000 gives delta = 2π/18000 ≈ 3.49e-4 rad; MeasPerLine
            // 10 gives a sub-step of ≈ 3.49e-5 rad; LinesToMeas 4 gives offset = 2·delta ≈ 6.98e-4
            // rad, so the scan starts 6.98e-4 rad before the start angle.
            double delta = 2 * Math.PI / test.LinesPerDisk;       // angular step in radians
            double stepSize = delta / test.MeasPerLine;       // per-measurement sub-step
            // TotalSteps comes from the test; together with stepSize it sets how far past −offset
            // the last point lies.
            var totalSteps = test.TotalSteps;
            var offset = delta * test.LinesToMeas / 2;           // arc half-width in radians
            // Only the chosen axis moves; the other axis stays at its start value throughout.
            var isAz = test.MotionType == AccuracyMotionType.Azimuth;

            StreamWriter? sw = null;
            try
            {
                var logFolder = _sessionService.GetLogFolder(Controller.HostName);
                // Characters not allowed in file names are dropped from the test name, and the
                // local time to the second is appended so each run writes its own file.
                var safeName = string.Concat(test.TestName.Split(Path.GetInvalidFileNameChars()));
                var csvFileName = $"{safeName}_{DateTime.Now:yyyyMMdd_HHmmss}.csv";
                var csvPath = Path.Combine(logFolder, csvFileName);
                // The writer is created inside the try, so a failure to open the file lands in the
                // error catch, and the finally disposes the writer only when it exists.
                sw = new StreamWriter(csvPath);

                // Twelve columns; TryLoadPlotFromCsv reads them back by index, so their order must
                // not change.
                await sw.WriteLineAsync("Iteration,CommandedAngle(rad),Az(rad),StdDevAz(asec),El(rad),StdDevEl(asec),LrN,X(asec),StdDevX(asec),Y(asec),StdDevY(asec),AcN");

                // angles holds LR positions in arcsec, rawResiduals holds the uncorrected
                // residuals, and residuals holds the final bias-corrected ones.
                var angles = new List<double>();
                var rawResiduals = new List<double>();
                var residuals = new List<double>();

                // Per-step standard deviations, averaged at the end into the stability figures;
                // the LR lists gain entries only for steps with at least two LR positions.
                var acXStdList = new List<double>();
                var acYStdList = new List<double>();
                var lrAzStdList = new List<double>();
                var lrElStdList = new List<double>();
                // Becomes true if any step's mean LR position on the moving axis misses its target
                // by 5e-7 rad or more.
                bool stictionDetected = false;

                // The pre-scan point lies one sub-step before the first target at −offset, so the
                // first measured point, like every later one, is reached by a forward move of
                // stepSize.
                var preScanAz = startAz - offset - stepSize;
                var preScanEl = startEl;
                if (!isAz)
                {
                    preScanEl = startEl - offset - stepSize;
                    preScanAz = startAz;
                }

                // Move to pre-scan position
                Logger.AddStatusMessage(test.TestName + ": moving to pre-scan position", "Accuracy");
                await Controller.SetPositionAsync(preScanAz, preScanEl);
                ct.ThrowIfCancellationRequested();

                for (int i = 0; i < totalSteps; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    test.CurrentStep = i + 1;
                    test.StepProgress = 0;

                    // Step i is commanded to −offset + i·stepSize; with the numbers above, step 0
                    // is at −6.98e-4 rad and step 1 at −6.63e-4 rad relative to the start.
                    double commandedAngle = -offset + i * stepSize;
                    double targetAz = isAz ? startAz + commandedAngle : startAz;
                    double targetEl = isAz ? startEl : startEl + commandedAngle;

                    // Move to measurement position while AC is still streaming
                    await Controller.SetPositionAsync(targetAz, targetEl);
                    ct.ThrowIfCancellationRequested();

                    // Pure AC warmup dwell (no LR activity yet)
                    var dwellFrac = (double)Options.AccuracyDwellTimeSec / (Options.AccuracyDwellTimeSec + Options.ReadTimeSec);
                    var dwellEnd = 100.0 * dwellFrac;
                    await DelayWithStepProgressAsync(test, Options.AccuracyDwellTimeSec, ct, 0, dwellEnd);

                    // Run LR scan and AC reading collection in parallel
                    var (acReadings, lrPositions) = await CollectReadingsWithLrAsync(test, Options.ReadTimeSec, ct, dwellEnd, 100.0);

                    // A step with no autocollimator reading aborts the test through the general
                    // catch and marks it Error; a suite run then moves on to the next test.
                    if (acReadings.Count == 0)
                        throw new InvalidOperationException("No autocollimator readings received.");

                    // Autocollimator values are used as delivered (arcsec per the CSV header),
                    // while LR positions stay in radians and only their spreads are converted to
                    // arcsec.
                    var acXMean = acReadings.Average(r => r.X);
                    var acXStd = StdDev(acReadings.Select(r => r.X).ToList());
                    var acYMean = acReadings.Average(r => r.Y);
                    var acYStd = StdDev(acReadings.Select(r => r.Y).ToList());

                    // With no LR positions the means are NaN: they are still written to the CSV,
                    // but the step is left out of the residuals. With fewer than two positions the
                    // spread is 0.
                    double lrAzMean = lrPositions.Count > 0 ? lrPositions.Average(p => p.Az) : double.NaN;
                    double lrAzStd = lrPositions.Count > 1 ? RadToArcsec(StdDev(lrPositions.Select(p => p.Az).ToList())) : 0.0;
                    double lrElMean = lrPositions.Count > 0 ? lrPositions.Average(p => p.El) : double.NaN;
                    double lrElStd = lrPositions.Count > 1 ? RadToArcsec(StdDev(lrPositions.Select(p => p.El).ToList())) : 0.0;

                    acXStdList.Add(acXStd);
                    acYStdList.Add(acYStd);
                    if (lrPositions.Count > 1) { lrAzStdList.Add(lrAzStd); lrElStdList.Add(lrElStd); }

                    var lrActual = isAz ? lrAzMean : lrElMean;
                    var lrTarget = isAz ? targetAz : targetEl;
                    // Only the moving axis is compared, and a NaN mean never sets the flag.
                    if (!double.IsNaN(lrActual) && Math.Abs(lrActual - lrTarget) >= 5e-7)
                        stictionDetected = true;

                    // Invariant culture keeps '.' as the decimal separator, leaving ',' free as
                    // the field separator whatever the system locale.
                    await sw.WriteLineAsync(string.Create(CultureInfo.InvariantCulture,
                        $"{i + 1},{commandedAngle:G10},{lrAzMean:G10},{lrAzStd:F4},{lrElMean:G10},{lrElStd:F4},{lrPositions.Count},{acXMean:F6},{acXStd:F6},{acYMean:F6},{acYStd:F6},{acReadings.Count}"));
                    // Flushed after each step so rows already written survive a later failure or
                    // cancellation.
                    await sw.FlushAsync(ct);

                    // Residual relative to LR position (only when LR data is available)
                    if (!double.IsNaN(lrActual))
                    {
                        // Azimuth pairs autocollimator X with the LR azimuth; elevation pairs Y
                        // with the LR elevation and adds half the angle instead of subtracting it.
                        // TryLoadPlotFromCsv repeats this formula.
                        var relError = isAz ? acXMean : acYMean;
                        var requestedVal = RadToArcsec(lrActual);
                        var rawResidual = isAz ? relError - requestedVal : relError + requestedVal / 2;
                        // The recorded angle is the measured LR position converted to arcsec, not
                        // the commanded angle.
                        angles.Add(requestedVal);
                        rawResiduals.Add(rawResidual);

                        // Running max/RMS on bias-corrected residuals (current mean as bias, peak-to-peak is bias-invariant)
                        var runningMeanResidual = rawResiduals.Average();
                        // Subtracting the mean of the residuals so far removes any constant
                        // offset; e.g. raw residuals 10, 12, 14 become −2, 0, 2, giving a max of 2
                        // and an RMS of √(8/3) ≈ 1.63. With a single point the max is shown as 0.
                        var correctedSoFar = rawResiduals.Select(r => r - runningMeanResidual).ToList();
                        var runningMaxErr = correctedSoFar.Count > 1 ? correctedSoFar.Max(Math.Abs) : 0.0;
                        var runningRms = Math.Sqrt(correctedSoFar.Sum(e => e * e) / correctedSoFar.Count);
                        // Displayed values are converted from arcsec to microradians and shown
                        // with three decimals.
                        test.MaxErrorDisplay = $"{Angle.ArcsecToUrad(runningMaxErr):F3}";
                        test.RmsErrorDisplay = $"{Angle.ArcsecToUrad(runningRms):F3}";

                        // Live plot: deviation from requested, bias-corrected using running mean of deviations
                        var runningMeanDev = angles.Average();
                        // Each live point is placed against the means at that moment and is not
                        // moved when the means change later; the final pass below recomputes every
                        // point against the overall means and passes them to SetPlotData.
                        test.AddPlotPoint(requestedVal - runningMeanDev, rawResidual - runningMeanResidual);
                    }

                    // Logs steps 1, 51, 101 and so on.
                    if (i % 50 == 0)
                        Logger.AddStatusMessage($"{test.TestName}: step {i + 1}/{totalSteps}", "Accuracy");
                }

                // Build deviation-vs-requested plot
                var meanAngle = angles.Count > 0 ? angles.Average() : 0.0;
                var meanResidual = rawResiduals.Count > 0 ? rawResiduals.Average() : 0.0;
                var devX = new List<double>(rawResiduals.Count);
                for (int i = 0; i < rawResiduals.Count; i++)
                {
                    var corrected = rawResiduals[i] - meanResidual;
                    residuals.Add(corrected);
                    devX.Add(angles[i] - meanAngle);
                }
                test.SetPlotData(devX, residuals);

                // Return to start
                Logger.AddStatusMessage(test.TestName + ": returning to start position", "Accuracy");
                // The LR is sent back to its start position before the statistics are computed and
                // the result is recorded.
                await Controller.SetPositionAsync(startAz, startEl);

                // Final figures use the overall mean; e.g. corrected residuals −2, 0, 2 give max
                // 2, RMS ≈ 1.63 and range 4. With fewer than two residuals all three are 0.
                double maxErr = residuals.Count > 1 ? residuals.Max(Math.Abs) : 0.0;
                double rms = residuals.Count > 1 ? Math.Sqrt(residuals.Sum(e => e * e) / residuals.Count) : 0.0;
                double range = residuals.Count > 1 ? residuals.Max() - residuals.Min() : 0.0;

                // Each stability value is the mean of the per-step spreads, or null when no step
                // supplied one.
                double? testStabilityXAsec = acXStdList.Count > 0 ? acXStdList.Average() : null;
                double? testStabilityYAsec = acYStdList.Count > 0 ? acYStdList.Average() : null;
                double? testStabilityAzAsec = lrAzStdList.Count > 0 ? lrAzStdList.Average() : null;
                double? testStabilityElAsec = lrElStdList.Count > 0 ? lrElStdList.Average() : null;

                // totalSteps is passed as the number of steps completed, since reaching this line
                // means the loop ran every step.
                RecordSubTestResult(test.TestName, test.MotionType, test.MeasPerLine, test.LinesToMeas,
                    test.LinesPerDisk, totalSteps, maxErr, rms, range,
                    stictionDetected, testStabilityXAsec, testStabilityYAsec, testStabilityAzAsec, testStabilityElAsec, csvFileName);

                Logger.AddStatusMessage(
                    $"{test.TestName} complete: Range={range:F3}\" MaxErr={maxErr:F3}\" RMS={rms:F3}\"" +
                    (stictionDetected ? " — stiction potentially detected" : ""),
                    "Accuracy");
            }
            catch (OperationCanceledException)
            {
                // Cancellation marks the test Stopped, tries to return to start while ignoring any
                // error from that move, and rethrows so a suite run stops too; the per-test
                // command catches it.
                test.Status = TestStatus.Stopped;
                Logger.AddStatusMessage(test.TestName + " stopped. Returning to start position.", "Accuracy", LogLevel.Warning);
                try { await Controller.SetPositionAsync(startAz, startEl); } catch { }
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure marks the test Error and is not rethrown, so a suite run
                // continues with the next test.
                test.Status = TestStatus.Error;
                Logger.AddStatusMessage(test.TestName + " error: " + ex.Message, "Accuracy", LogLevel.Error);
            }
            finally
            {
                // Disposing flushes and closes the CSV on every path out of the try.
                if (sw != null)
                    await sw.DisposeAsync();
            }
        }

        /// <summary>
        /// Waits in 250 ms ticks, moving StepProgress linearly from progressStart toward
        /// progressEnd; elapsed counts ticks, not wall time. With 2 seconds there are 8 ticks; with
        /// 0 seconds the loop is skipped and progress jumps straight to progressEnd.
        /// </summary>
        private async Task DelayWithStepProgressAsync(AccuracyTestInfo test, int seconds, CancellationToken ct,
            double progressStart = 0, double progressEnd = 100)
        {
            var totalMs = seconds * 1000.0;
            var elapsed = 0.0;
            while (elapsed < totalMs)
            {
                test.StepProgress = progressStart + (progressEnd - progressStart) * (elapsed / totalMs);
                // The token cancels the delay, which throws OperationCanceledException to the
                // caller.
                await Task.Delay(250, ct);
                elapsed += 250;
            }
            test.StepProgress = progressEnd;
        }

        private async Task<(List<AutocollimatorReading> acReadings, IReadOnlyList<AlbeNex.LR.Geom11.ScanPoint> lrPositions)> CollectReadingsWithLrAsync(
            AccuracyTestInfo test, int seconds, CancellationToken ct,
            double progressStart = 0, double progressEnd = 100)
        {
            // Readings are gathered only while the handler is attached, that is, for the span of
            // the LR scan below.
            var readings = new List<AutocollimatorReading>();
            void Handler(object? s, AutocollimatorReading r) => readings.Add(r);
            // Detached in the finally so that later readings do not keep filling this list after
            // the method returns or throws.
            _acModel.ReadingReceived += Handler;
            try
            {
                // The request holds only a pause of the read time; the scan points that
                // ScanPathAsync returns become lrPositions.
                var req = new TrajectoryRequestBuilder()
                    .Pause(seconds)
                    .ToTrajectoryRequest();

                // The token reaches only the progress delay; the scan is started without it.
                // Because WhenAll waits for both tasks, a cancellation surfaces only after the
                // scan has also ended.
                var progressTask = DelayWithStepProgressAsync(test, seconds, ct, progressStart, progressEnd);
                var scanTask = Controller!.ScanPathAsync(req, null, new AlbeNex.LR.Comm11.ScanPathAsyncOptions
                {
                    ProgressPerSegment = false,
                    EnableAdvancedFiltering = false
                });

                await Task.WhenAll(progressTask, scanTask);
                return (readings, await scanTask);
            }
            finally { _acModel.ReadingReceived -= Handler; }
        }

        /// <summary>
        /// 1 rad = 180/π degrees ≈ 206264.8 arcsec.
        /// </summary>
        private static double RadToArcsec(double rad) => rad * (180.0 / Math.PI) * 3600.0;

        /// <summary>
        /// Sample standard deviation with n−1 in the denominator; fewer than two values give 0, and
        /// e.g. 1, 2, 3 gives 1.
        /// </summary>
        private static double StdDev(List<double> values)
        {
            if (values.Count < 2) return 0.0;
            var mean = values.Average();
            return Math.Sqrt(values.Sum(v => Math.Pow(v - mean, 2)) / (values.Count - 1));
        }

        // ================================================================
        // Helpers
        // ================================================================

        private void LoadTestsFromConfig()
        {
            // Any exception while loading or reading the config falls back to the defaults.
            try
            {
                var cfg = PmaTestsConfig.TryLoad();
                var accuracyTests = cfg?.Accuracy;
                // A null config, a null accuracy list or an empty one also falls back to the
                // defaults.
                if (accuracyTests == null || accuracyTests.Count == 0)
                {
                    LoadDefaults();
                    return;
                }

                // Only the five fields shown are copied from each config entry.
                foreach (var t in accuracyTests)
                    Tests.Add(new AccuracyTestInfo
                    {
                        TestName = t.Name,
                        MotionType = t.MotionType,
                        MeasPerLine = t.MeasPerLine,
                        LinesToMeas = t.LinesToMeas,
                        LinesPerDisk = t.LinesPerDisk
                    });
            }
            catch
            {
                LoadDefaults();
            }
            // Commands are created once the list is final, whichever path filled it.
            SetupPerTestCommands();
        }

        private void LoadDefaults()
        {
            // Only the name, motion type and LinesPerDisk are set here; the other parameters keep
            // AccuracyTestInfo's own defaults.
            Tests.Add(new AccuracyTestInfo { TestName = "Azimuth Interpolation Accuracy", MotionType = AccuracyMotionType.Azimuth, LinesPerDisk = 18000 });
            Tests.Add(new AccuracyTestInfo { TestName = "Elevation Interpolation Accuracy", MotionType = AccuracyMotionType.Elevation, LinesPerDisk = 8192 });
        }

        private void SetupPerTestCommands()
        {
            foreach (var test in Tests)
            {
                // Each test gets its own command; the OperationCanceledException that
                // RunSingleTestAsync rethrows is absorbed here, since no suite loop above would
                // catch it.
                var runCmd = new AsyncRelayCommand(async ct => {
                    try { await RunSingleTestAsync(test, ct); }
                    catch (OperationCanceledException) { }
                }, () => !IsRunningAll && !IsAnyTestRunning && !_guardService.IsAnyOtherGuardBlocking(this));
                test.RunCommand = runCmd;
                // Cancels only the run started by this test's own command, not a suite run.
                test.RunCancelCommand = new RelayCommand(() => test.RunCommand?.Cancel());
                // A Status change on any test re-evaluates every run command, which is how
                // IsAnyTestRunning reaches the buttons.
                test.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(AccuracyTestInfo.Status))
                        NotifyRunCommandsCanExecuteChanged();
                };
            }
        }

        /// <summary>
        /// Resets every test, then, if a session is active, applies each stored result whose
        /// TestName matches a test; results for unknown names are ignored. Status is set after the
        /// other fields, and that change refreshes the run commands.
        /// </summary>
        private void SyncFromSession()
        {
            foreach (var t in Tests)
            {
                t.Status = TestStatus.NotExecuted;
                t.CurrentStep = 0;
                t.MaxErrorDisplay = "—";
                t.RmsErrorDisplay = "—";
                t.CsvFileName = null;
                t.ClearPlotData();
            }

            // Without an active session all tests stay in their reset state.
            if (!_sessionService.IsSessionActive) return;

            foreach (var result in _sessionService.ActiveSession!.AccuracyResults)
            {
                var test = Tests.FirstOrDefault(t => t.TestName == result.TestName);
                if (test != null)
                {
                    test.CurrentStep = result.StepsCompleted;
                    test.MaxErrorDisplay = result.MaxErrorArcsec.HasValue ? $"{Angle.ArcsecToUrad(result.MaxErrorArcsec.Value):F3}" : "—";
                    test.RmsErrorDisplay = result.RmsErrorArcsec.HasValue ? $"{Angle.ArcsecToUrad(result.RmsErrorArcsec.Value):F3}" : "—";
                    test.CsvFileName = result.CsvFileName;
                    test.Status = result.Status;
                    // Plot points are not among the fields read from the result, so they are
                    // rebuilt from the CSV.
                    TryLoadPlotFromCsv(test);
                }
            }
        }

        /// <summary>
        /// Reads the CSV from the session folder and rebuilds the plot with the live run's residual
        /// formula, centred on the overall means; a missing name, folder or file leaves the plot
        /// empty.
        /// </summary>
        private void TryLoadPlotFromCsv(AccuracyTestInfo info)
        {
            if (string.IsNullOrEmpty(info.CsvFileName)) return;

            var sessionFolder = _sessionService.ActiveSession?.SessionFolder;
            if (sessionFolder == null) return;

            var csvPath = Path.Combine(sessionFolder, info.CsvFileName);
            if (!File.Exists(csvPath)) return;

            bool isAz = info.MotionType == AccuracyMotionType.Azimuth;

            try
            {
                var angles = new List<double>();
                var rawResiduals = new List<double>();
                foreach (var line in File.ReadLines(csvPath))
                {
                    // Skips the header and lines starting with '%', and ignores lines with fewer
                    // than ten fields.
                    if (line.StartsWith('%') || line.StartsWith("Iteration")) continue;
                    var parts = line.Split(',');
                    if (parts.Length < 10) continue;
                    // Cols: [2]=LrAz, [4]=LrEl, [7]=AcX, [9]=AcY
                    var lrAz = double.Parse(parts[2], CultureInfo.InvariantCulture);
                    var lrEl = double.Parse(parts[4], CultureInfo.InvariantCulture);
                    var acX = double.Parse(parts[7], CultureInfo.InvariantCulture);
                    var acY = double.Parse(parts[9], CultureInfo.InvariantCulture);
                    var lrActual = isAz ? lrAz : lrEl;
                    var relError = isAz ? acX : acY;
                    // Rows whose LR value was written as NaN are skipped, as in the live run; a
                    // field that fails to parse aborts the whole reload, and the catch logs it.
                    if (double.IsNaN(lrActual)) continue;
                    var requested = RadToArcsec(lrActual);
                    var rawResidual = isAz ? relError - requested : relError + requested / 2;
                    angles.Add(requested);
                    rawResiduals.Add(rawResidual);
                }

                if (rawResiduals.Count > 0)
                {
                    var meanAngle = angles.Average();
                    var meanResidual = rawResiduals.Average();
                    for (int i = 0; i < rawResiduals.Count; i++)
                        info.AddPlotPoint(angles[i] - meanAngle, rawResiduals[i] - meanResidual);
                }
            }
            catch (Exception ex)
            {
                Logger.AddStatusMessage($"{info.TestName}: failed to reload plot from CSV '{info.CsvFileName}': {ex.Message}", "Accuracy", LogLevel.Warning);
            }
        }

        /// <summary>
        /// Updates the matching test's display and marks it Complete, then, if a session is active,
        /// updates or appends the result by TestName and hands the whole list back through
        /// UpdateAccuracyResults.
        /// </summary>
        public void RecordSubTestResult(string testName, AccuracyMotionType motionType, int measPerLine,
            int linesToMeas, int linesPerDisk, int stepsCompleted,
            double maxErrorArcsec, double rmsErrorArcsec, double rangeResidualArcsec,
            bool stictionDetected,
            double? testStabilityXAsec, double? testStabilityYAsec,
            double? testStabilityAzAsec, double? testStabilityElAsec,
            string? csvFileName)
        {
            // Update UI
            var testInfo = Tests.FirstOrDefault(t => t.TestName == testName);
            if (testInfo != null)
            {
                testInfo.CurrentStep = stepsCompleted;
                testInfo.MaxErrorDisplay = $"{Angle.ArcsecToUrad(maxErrorArcsec):F3}";
                testInfo.RmsErrorDisplay = $"{Angle.ArcsecToUrad(rmsErrorArcsec):F3}";
                testInfo.CsvFileName = csvFileName;
                testInfo.Status = TestStatus.Complete;
            }

            // Without an active session only the on-screen values change.
            if (!_sessionService.IsSessionActive) return;

            // A new list is built from the session results, edited here and passed back whole to
            // the session service.
            var existing = _sessionService.ActiveSession!.AccuracyResults.ToList();
            var result = existing.FirstOrDefault(r => r.TestName == testName);

            if (result != null)
            {
                result.MotionType = motionType;
                result.MeasPerLine = measPerLine;
                result.LinesToMeas = linesToMeas;
                result.LinesPerDisk = linesPerDisk;
                result.StepsCompleted = stepsCompleted;
                result.MaxErrorArcsec = maxErrorArcsec;
                result.RmsErrorArcsec = rmsErrorArcsec;
                result.RangeResidualArcsec = rangeResidualArcsec;
                result.StictionDetected = stictionDetected;
                result.TestStabilityXAsec = testStabilityXAsec;
                result.TestStabilityYAsec = testStabilityYAsec;
                result.TestStabilityAzAsec = testStabilityAzAsec;
                result.TestStabilityElAsec = testStabilityElAsec;
                result.CsvFileName = csvFileName;
                result.Status = TestStatus.Complete;
            }
            else
            {
                existing.Add(new AccuracySubTestResults
                {
                    TestName = testName,
                    MotionType = motionType,
                    MeasPerLine = measPerLine,
                    LinesToMeas = linesToMeas,
                    LinesPerDisk = linesPerDisk,
                    StepsCompleted = stepsCompleted,
                    MaxErrorArcsec = maxErrorArcsec,
                    RmsErrorArcsec = rmsErrorArcsec,
                    RangeResidualArcsec = rangeResidualArcsec,
                    StictionDetected = stictionDetected,
                    TestStabilityXAsec = testStabilityXAsec,
                    TestStabilityYAsec = testStabilityYAsec,
                    TestStabilityAzAsec = testStabilityAzAsec,
                    TestStabilityElAsec = testStabilityElAsec,
                    CsvFileName = csvFileName,
                    Status = TestStatus.Complete
                });
            }

            // Called in both branches, so updated and newly added entries are stored the same way.
            _sessionService.UpdateAccuracyResults(existing);
        }
    }
}
