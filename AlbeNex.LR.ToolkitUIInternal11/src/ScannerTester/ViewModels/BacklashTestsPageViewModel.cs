/*
 * Runs backlash tests on the LR controller while an autocollimator watches, and shows each test as
 * a bindable card. Each test records a start position, then in every iteration overshoots past it
 * in the positive direction and returns, dwells, and reads; it then does the same from the
 * negative side. The difference between the forward and reverse autocollimator means is the
 * backlash. Per-iteration data goes to a CSV file, running averages go to the card, and final
 * statistics are stored in the active session through the session service. Run All executes the
 * cards in order, and a navigation guard blocks leaving the page while any run is active.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;
using AlbeNex.LR.UI11.Contracts.Services;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.ViewModels;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

/// <summary>
/// ViewModel for the Alignment/Backlash Tests tab (PMA-6).
/// Per-test entity <see cref="BacklashTestInfo"/> carries UI-bindable state;
/// this VM orchestrates the move sequence and autocollimator observation.
/// </summary>
internal partial class BacklashTestsPageViewModel : ControllerViewModel, INavigationGuard
{
    /// <summary>
    /// Raised with the index of the test in Tests just before Run All starts it, so the view can
    /// scroll that card into view.
    /// </summary>
    public event Action<int>? ScrollToTestRequested;

    private readonly AutocollimatorModel _acModel;
    private readonly PmaSessionService _sessionService;
    private readonly NavigationGuardService _guardService;
    /// <summary>
    /// Resolved from the host's service provider on first use, not in the constructor; the logger,
    /// options and Autocollimator panel all come through this parent.
    /// </summary>
    private readonly Lazy<ScannerTesterPageViewModel> _lazyParent = new(() => Lib.Host.Services.GetRequiredService<ScannerTesterPageViewModel>());

    private IScannerTesterLogger Logger => _lazyParent.Value;
    /// <summary>
    /// Dwell and read times are read from the parent at each use, so option changes apply to the
    /// next step that reads them.
    /// </summary>
    private TestOptions Options => _lazyParent.Value.Options;

    /// <summary>Configured backlash tests shown as cards in the UI.</summary>
    public ObservableCollection<BacklashTestInfo> Tests { get; } = new();

    /// <summary>True while "Run All" is executing.</summary>
    [ObservableProperty]
    private bool _isRunningAll;

    /// <summary>Run-All master progress percent, 0–100.</summary>
    [ObservableProperty]
    private double _masterProgressPercent;

    /// <summary>Status message shown in the Run-All footer.</summary>
    [ObservableProperty]
    private string _masterStatusText = string.Empty;

    /// <inheritdoc />
    public bool IsAnyTestRunning =>
        Tests.Any(t => t.Status == TestStatus.Executing);

    /// <inheritdoc />
    public bool IsNavigationBlocked => IsRunningAll || IsAnyTestRunning;

    /// <inheritdoc />
    public string NavigationBlockedReason => "A backlash test is currently running.";

    /// <inheritdoc />
    public void CancelBlockingOperations()
    {
        // Stops Run All first, then cancels every per-test command; each running test then returns
        // to its start position and ends as Stopped.
        RunAllCancelCommand.Execute(null);
        foreach (var test in Tests)
        {
            test.RunCommand?.Cancel();
        }
    }

    public BacklashTestsPageViewModel(AutocollimatorModel acModel, PmaSessionService sessionService)
    {
        _acModel        = acModel;
        _sessionService = sessionService;
        // Any session property change resets every card and reapplies stored results, so the cards
        // follow the session.
        _sessionService.PropertyChanged += (_, _) => SyncFromSession();
        // Tests and their commands must exist before registration, because the guard may query
        // IsAnyTestRunning at once; the can-execute lambdas read _guardService only when
        // evaluated.
        LoadTestsFromConfig();
        _guardService = Lib.Host.Services.GetRequiredService<NavigationGuardService>();
        _guardService.Register(this);
    }

    // ------------------------------------------------------------------
    // Run-All / Run command plumbing
    // ------------------------------------------------------------------

    partial void OnIsRunningAllChanged(bool value)
    {
        // Pushes the flag to every card and refreshes all can-execute states, so single-test
        // buttons are disabled while the suite runs.
        foreach (var test in Tests)
            test.IsRunningAll = value;
        NotifyRunCommandsCanExecuteChanged();
    }

    internal void NotifyRunCommandsCanExecuteChanged()
    {
        RunAllCommand.NotifyCanExecuteChanged();
        foreach (var test in Tests)
            test.RunCommand?.NotifyCanExecuteChanged();
    }

    /// <summary>Runs every configured test in sequence.</summary>
    [RelayCommand(IncludeCancelCommand = true, CanExecute = nameof(CanRunAll))]
    private async Task RunAllAsync(CancellationToken ct)
    {
        // Without a streaming autocollimator, the Autocollimator panel is opened and the method
        // returns before IsRunningAll is set, so no run state needs undoing.
        if (!_acModel.IsConnected || !_acModel.IsStreaming)
        {
            Logger.AddStatusMessage("Autocollimator not connected — opening Autocollimator panel.", "Backlash", LogLevel.Warning);
            _lazyParent.Value.OpenAutocollimator();
            return;
        }

        IsRunningAll = true;
        MasterProgressPercent = 0;
        // Copies the collection so the loop works on a fixed list, even if Tests changes during
        // the awaits.
        var enabledTests = Tests.ToList();
        // An empty list clears IsRunningAll right away, because this return happens before the
        // try/finally that normally resets it.
        if (enabledTests.Count == 0)
        {
            MasterStatusText = "No tests configured.";
            IsRunningAll = false;
            return;
        }

        // Stores the current options in the session so the results can be matched to the settings
        // used.
        _sessionService.UpdateSettingsSnapshot(Options.ToSnapshot());

        try
        {
            for (int i = 0; i < enabledTests.Count; i++)
            {
                // Cancellation is only checked between tests here; inside a test,
                // RunSingleTestAsync checks it itself.
                ct.ThrowIfCancellationRequested();

                var test = enabledTests[i];
                MasterStatusText       = $"Running {i + 1}/{enabledTests.Count}: {test.TestName}";
                // Progress counts finished tests: with 4 tests, the third (i = 2) starts at 100 ×
                // 2 / 4 = 50%.
                MasterProgressPercent  = 100.0 * i / enabledTests.Count;
                ScrollToTestRequested?.Invoke(Tests.IndexOf(test));

                // A test that fails with a normal exception is marked Error and does not throw, so
                // the suite goes on; only cancellation comes back out and ends the loop.
                await RunSingleTestAsync(test, ct);
            }

            MasterProgressPercent = 100;
            MasterStatusText = $"All {enabledTests.Count} test(s) complete.";
            Logger.AddStatusMessage($"Backlash suite complete ({enabledTests.Count} tests).", "Backlash", LogLevel.Notification);
        }
        catch (OperationCanceledException)
        {
            MasterStatusText = "Run cancelled.";
            Logger.AddStatusMessage("Backlash run cancelled.", "Backlash", LogLevel.Warning);
        }
        finally
        {
            // Resetting this flag also triggers OnIsRunningAllChanged, which re-enables the
            // single-test buttons.
            IsRunningAll = false;
        }
    }

    /// <summary>
    /// Run All needs no run in progress here and no other registered guard currently blocking.
    /// </summary>
    private bool CanRunAll()
        => !IsRunningAll && !IsAnyTestRunning && !_guardService.IsAnyOtherGuardBlocking(this);

    // ------------------------------------------------------------------
    // Single-test execution
    // ------------------------------------------------------------------

    private async Task RunSingleTestAsync(BacklashTestInfo test, CancellationToken ct)
    {
        // Checked again per test because the autocollimator may drop during a suite; this return
        // leaves the card's status unchanged.
        if (!_acModel.IsConnected || !_acModel.IsStreaming)
        {
            Logger.AddStatusMessage("Autocollimator not connected — opening Autocollimator panel.", "Backlash", LogLevel.Warning);
            _lazyParent.Value.OpenAutocollimator();
            return;
        }
        // IsAvailable comes from ControllerViewModel; when it is false the test is skipped and its
        // status is left as it was.
        if (!IsAvailable)
        {
            Logger.AddStatusMessage($"LR not available — cannot run {test.TestName}.", "Backlash", LogLevel.Warning);
            return;
        }

        // Setting Executing here makes IsAnyTestRunning true, and the Status handler refreshes
        // every command.
        test.Status           = TestStatus.Executing;
        test.CurrentIteration = 0;
        test.XAvgDiffDisplay  = "—";
        test.YAvgDiffDisplay  = "—";
        test.XStdDisplay      = "—";
        test.YStdDisplay      = "—";

        // Every move and every LR error is measured relative to this captured position, which is
        // in radians.
        double startAz = Controller.CurrentPosition.Az;
        double startEl = Controller.CurrentPosition.El;
        // A NaN start would make every target and error NaN, so the test ends as Error before
        // anything moves.
        if (double.IsNaN(startAz) || double.IsNaN(startEl))
        {
            Logger.AddStatusMessage($"{test.TestName}: invalid LR position.", "Backlash", LogLevel.Error);
            test.Status = TestStatus.Error;
            return;
        }

        // Only the selected axis moves: for an Elevation test azMotion is 0, so every azimuth
        // target equals startAz.
        double azMotion = test.MotionType is BacklashTestMotionType.Azimuth
                                          or BacklashTestMotionType.Both
            ? test.Movement : 0.0;
        double elMotion = test.MotionType is BacklashTestMotionType.Elevation
                                          or BacklashTestMotionType.Both
            ? test.Movement : 0.0;

        // Declared outside the try so the finally can dispose it, including when creating it
        // fails.
        StreamWriter? sw = null;

        // Per-iteration means and spreads, one entry per direction, kept so averages can be
        // computed across all iterations.
        var posX = new List<double>(); var posY = new List<double>();
        var negX = new List<double>(); var negY = new List<double>();
        var posXStdList = new List<double>(); var posYStdList = new List<double>();
        var negXStdList = new List<double>(); var negYStdList = new List<double>();
        // LR data lists grow only when the scan returned points, so they may be shorter than the
        // AC lists or stay empty.
        var azErrList   = new List<double>(); var elErrList   = new List<double>();
        var azJitterList = new List<double>(); var elJitterList = new List<double>();

        try
        {
            string csvDir      = _sessionService.GetLogFolder(Controller.HostName);
            // Removes characters that are not allowed in file names, e.g. "Az/El" becomes "AzEl".
            string safeTestName = string.Concat(test.TestName.Split(Path.GetInvalidFileNameChars()));
            string csvFileName  = $"{safeTestName}_{DateTime.Now:yyyyMMdd_HHmmss}.csv";
            string csvPath      = Path.Combine(csvDir, csvFileName);
            // An I/O failure here is caught by the general handler and marks the test as Error.
            sw = new StreamWriter(csvPath);
            // Twelve columns; each iteration writes one Pos row and one Neg row.
            await sw.WriteLineAsync(
                $"Iteration,Direction,X(asec),StdDevX(asec),Y(asec),StdDevY(asec),AcN,ErrAz(asec),ErrEl(asec),StdDevAz(asec),StdDevEl(asec),LrN");

            // Shared per-step weights for cumulative progress across a 2-step dwell/read process.
            // Dwell and Read are fixed-duration; waits for controller to reach target are excluded.
            double total      = Options.DwellTimeSec + Options.ReadTimeSec;
            // Fraction of each half-iteration given to dwelling: with 3 s dwell and 2 s read it is
            // 0.6, so the bar goes 0–30% dwell, 30–50% read, 50–80% dwell and 80–100% read.
            double dwellFrac  = (double)Options.DwellTimeSec / total;

            // --------------------------------------------------------
            // Iteration loop: move forward, dwell, read; move reverse, dwell, read
            // --------------------------------------------------------
            for (int iter = 0; iter < test.Iterations; iter++)
            {
                // Checked at the top of each iteration so a cancel never starts a new forward
                // move.
                ct.ThrowIfCancellationRequested();
                test.CurrentIteration = iter + 1;
                test.StepProgress     = 0.0;

                // ----- positive-direction approach -----
                Logger.AddStatusMessage(
                    $"{test.TestName}: iter {iter + 1}/{test.Iterations} — forward", "Backlash", LogLevel.Notification);
                // Overshoots by +Movement and comes back, so the start is always reached from the
                // positive side; this is what exposes backlash.
                await Controller.SetPositionAsync(startAz + azMotion, startEl + elMotion);
                ct.ThrowIfCancellationRequested();
                await Controller.SetPositionAsync(startAz, startEl);

                // Dwell: dwell share of the first half
                Logger.AddStatusMessage(
                    $"{test.TestName}: iter {iter + 1}/{test.Iterations} — dwelling {Options.DwellTimeSec}s (forward)",
                    "Backlash", LogLevel.Notification);
                double fwdDwellEnd = 50.0 * dwellFrac;
                // The first half of the bar ends at fwdDwellEnd; the wait covers settling only,
                // and the moves themselves add no progress.
                await DelayWithStepProgressAsync(test, Options.DwellTimeSec, ct, progressEnd: fwdDwellEnd);

                // Read: remainder → 50%
                Logger.AddStatusMessage(
                    $"{test.TestName}: iter {iter + 1}/{test.Iterations} — reading AC + LR position {Options.ReadTimeSec}s (forward)",
                    "Backlash", LogLevel.Notification);
                // Autocollimator samples and LR positions are captured over the same read period.
                var (fReadings, fLrPoints) = await CollectReadingsWithLrAsync(test, Options.ReadTimeSec, ct,
                    progressStart: fwdDwellEnd, progressEnd: 50.0);
                // Without readings the mean would be undefined; the throw ends the test as Error.
                if (fReadings.Count == 0)
                    throw new InvalidOperationException("No autocollimator readings received (forward approach).");

                double fX    = fReadings.Average(r => r.X);
                double fY    = fReadings.Average(r => r.Y);
                // Sample spread of the AC readings inside this one read window, kept for the
                // test-stability figure.
                double fXStd = StdDev(fReadings.Select(r => r.X).ToList());
                double fYStd = StdDev(fReadings.Select(r => r.Y).ToList());
                posX.Add(fX); posY.Add(fY);
                posXStdList.Add(fXStd); posYStdList.Add(fYStd);

                double? fErrAz = null, fErrEl = null, fAzStd = null, fElStd = null;
                if (fLrPoints.Count > 0)
                {
                    // LR pointing error: mean measured position minus the start, in arcsec; e.g. a
                    // mean offset of 1e-6 rad gives about 0.206 arcsec.
                    fErrAz = RadToArcsec(fLrPoints.Average(p => p.Az) - startAz);
                    fErrEl = RadToArcsec(fLrPoints.Average(p => p.El) - startEl);
                    azErrList.Add(fErrAz.Value);
                    elErrList.Add(fErrEl.Value);
                    // Spread needs at least two samples; otherwise these stay null and this
                    // iteration adds no jitter.
                    if (fLrPoints.Count >= 2)
                    {
                        fAzStd = RadToArcsec(StdDev(fLrPoints.Select(p => p.Az).ToList()));
                        fElStd = RadToArcsec(StdDev(fLrPoints.Select(p => p.El).ToList()));
                    }
                }

                // ----- reverse-direction approach -----
                ct.ThrowIfCancellationRequested();

                Logger.AddStatusMessage(
                    $"{test.TestName}: iter {iter + 1}/{test.Iterations} — reverse", "Backlash", LogLevel.Notification);
                // Mirror of the forward approach: overshoot by −Movement, then return, so the
                // start is reached from the negative side.
                await Controller.SetPositionAsync(startAz - azMotion, startEl - elMotion);
                ct.ThrowIfCancellationRequested();
                await Controller.SetPositionAsync(startAz, startEl);


                // Dwell: 50% → dwell share of the second half
                Logger.AddStatusMessage(
                    $"{test.TestName}: iter {iter + 1}/{test.Iterations} — dwelling {Options.DwellTimeSec}s (reverse)",
                    "Backlash", LogLevel.Notification);
                // Second half of the bar: with dwellFrac 0.6 the reverse dwell runs from 50% to
                // 80%.
                double revDwellEnd = 50.0 + 50.0 * dwellFrac;
                await DelayWithStepProgressAsync(test, Options.DwellTimeSec, ct, progressStart: 50.0, progressEnd: revDwellEnd);

                // Read: remainder → 100%
                Logger.AddStatusMessage(
                    $"{test.TestName}: iter {iter + 1}/{test.Iterations} — reading AC + LR position {Options.ReadTimeSec}s (reverse)",
                    "Backlash", LogLevel.Notification);
                var (bReadings, bLrPoints) = await CollectReadingsWithLrAsync(test, Options.ReadTimeSec, ct,
                    progressStart: revDwellEnd, progressEnd: 100.0);
                // Same rule as the forward read: no samples ends the test as Error.
                if (bReadings.Count == 0)
                    throw new InvalidOperationException("No autocollimator readings received (reverse approach).");

                double bX    = bReadings.Average(r => r.X);
                double bY    = bReadings.Average(r => r.Y);
                double bXStd = StdDev(bReadings.Select(r => r.X).ToList());
                double bYStd = StdDev(bReadings.Select(r => r.Y).ToList());
                negX.Add(bX); negY.Add(bY);
                negXStdList.Add(bXStd); negYStdList.Add(bYStd);

                // This iteration's backlash: the forward mean minus the reverse mean at the same
                // target.
                double diffX = fX - bX;
                double diffY = fY - bY;

                double? bErrAz = null, bErrEl = null, bAzStd = null, bElStd = null;
                if (bLrPoints.Count > 0)
                {
                    bErrAz = RadToArcsec(bLrPoints.Average(p => p.Az) - startAz);
                    bErrEl = RadToArcsec(bLrPoints.Average(p => p.El) - startEl);
                    azErrList.Add(bErrAz.Value);
                    elErrList.Add(bErrEl.Value);
                    if (bLrPoints.Count >= 2)
                    {
                        bAzStd = RadToArcsec(StdDev(bLrPoints.Select(p => p.Az).ToList()));
                        bElStd = RadToArcsec(StdDev(bLrPoints.Select(p => p.El).ToList()));
                    }
                }

                // Jitter is averaged only when both directions gave a spread, so every entry pairs
                // one forward and one reverse value.
                if (fAzStd.HasValue && bAzStd.HasValue)
                    azJitterList.Add((fAzStd.Value + bAzStd.Value) / 2.0);
                if (fElStd.HasValue && bElStd.HasValue)
                    elJitterList.Add((fElStd.Value + bElStd.Value) / 2.0);

                if (sw is not null)
                {
                    // Invariant formatting keeps the decimal point as '.', and null LR values are
                    // written as empty fields.
                    await sw.WriteLineAsync(
                        FormattableString.Invariant($"{iter + 1},Pos,{fX:F6},{fXStd:F6},{fY:F6},{fYStd:F6},{fReadings.Count},{fErrAz:F4},{fErrEl:F4},{fAzStd:F4},{fElStd:F4},{fLrPoints.Count}"));
                    await sw.WriteLineAsync(
                        FormattableString.Invariant($"{iter + 1},Neg,{bX:F6},{bXStd:F6},{bY:F6},{bYStd:F6},{bReadings.Count},{bErrAz:F4},{bErrEl:F4},{bAzStd:F4},{bElStd:F4},{bLrPoints.Count}"));
                }

                Logger.AddStatusMessage(
                    $"{test.TestName}: iter {iter + 1}/{test.Iterations} — backlash X={diffX:F3} Y={diffY:F3} arcsec",
                    "Backlash", LogLevel.Notification);

                // Cumulative averages (running)
                var posDiffsX = posX.Zip(negX, (p, n) => p - n).ToList();
                // Pairs each forward mean with the reverse mean of the same iteration, so the
                // averages include every finished iteration.
                var posDiffsY = posY.Zip(negY, (p, n) => p - n).ToList();
                double avgX = posDiffsX.Average();
                double avgY = posDiffsY.Average();
                // With a single iteration StdDev returns 0, so the first update shows a spread of
                // 0.
                double stdX = StdDev(posDiffsX);
                double stdY = StdDev(posDiffsY);

                // Displays go through Angle.ArcsecToUrad, while the stored results stay in arcsec.
                test.XAvgDiffDisplay = $"{Angle.ArcsecToUrad(avgX):F3}";
                test.YAvgDiffDisplay = $"{Angle.ArcsecToUrad(avgY):F3}";
                test.XStdDisplay     = $"{Angle.ArcsecToUrad(stdX):F3}";
                test.YStdDisplay     = $"{Angle.ArcsecToUrad(stdY):F3}";
            }

            // --------------------------------------------------------
            // Final averages across all iterations
            // --------------------------------------------------------
            var finalDiffsX = posX.Zip(negX, (p, n) => p - n).ToList();
            // If Iterations is 0 these lists are empty; Average then throws, and the test ends as
            // Error.
            var finalDiffsY = posY.Zip(negY, (p, n) => p - n).ToList();

            double xAvgDiffArcsec = finalDiffsX.Average();
            double yAvgDiffArcsec = finalDiffsY.Average();
            double xStdArcsec     = StdDev(finalDiffsX);
            double yStdArcsec     = StdDev(finalDiffsY);

            // Repeatability: average of per-step per-direction arcsec std-devs
            double testStabilityXAsec = posXStdList.Zip(negXStdList, (p, n) => (p + n) / 2.0).Average();
            double testStabilityYAsec = posYStdList.Zip(negYStdList, (p, n) => (p + n) / 2.0).Average();

            // Null when no read returned LR points, so the session can tell "no data" apart from
            // zero.
            double? azMeanArcsec = azErrList.Count > 0 ? azErrList.Average() : null;
            double? elMeanArcsec = elErrList.Count > 0 ? elErrList.Average() : null;
            double? systemStabilityAzAsec = azJitterList.Count > 0 ? azJitterList.Average() : null;
            double? systemStabilityElAsec = elJitterList.Count > 0 ? elJitterList.Average() : null;

            // Updates the card to Complete and stores the result in the session, if one is active.
            RecordSubTestResult(test.TestName, test.MotionType, test.Iterations, test.Movement,
                xAvgDiffArcsec, yAvgDiffArcsec, xStdArcsec, yStdArcsec,
                testStabilityXAsec, testStabilityYAsec,
                azMeanArcsec, elMeanArcsec, systemStabilityAzAsec, systemStabilityElAsec,
                csvFileName);

            Logger.AddStatusMessage(
                $"{test.TestName} complete: X avg={xAvgDiffArcsec:F3}\" Y avg={yAvgDiffArcsec:F3}\"",
                "Backlash", LogLevel.Notification);
        }
        catch (OperationCanceledException)
        {
            // Stopped, not Error; the return to start is best effort, and its own failure is
            // ignored.
            test.Status = TestStatus.Stopped;
            Logger.AddStatusMessage($"{test.TestName} stopped. Returning to start position.", "Backlash", LogLevel.Warning);
            try { await Controller.SetPositionAsync(startAz, startEl); }
            catch { /* ignore — best effort return to start */ }
            // Rethrown so Run All stops its loop; the per-test command swallows it.
            throw;
        }
        catch (Exception ex)
        {
            // Not rethrown, so Run All moves on to the next test.
            test.Status = TestStatus.Error;
            Logger.AddStatusMessage($"{test.TestName} error: {ex.Message}", "Backlash", LogLevel.Error);
        }
        finally
        {
            // Runs on success, error and cancel, so the CSV file is closed in every case.
            sw?.Dispose();
        }
    }

    // ------------------------------------------------------------------
    // Helpers
    // ------------------------------------------------------------------

    private async Task DelayWithStepProgressAsync(
        BacklashTestInfo test, int seconds, CancellationToken ct,
        double progressStart = 0.0, double progressEnd = 100.0)
    {
        // Progress is updated every 250 ms: 2 s gives 8 ticks, with progress at 0, 12.5 … 87.5% of
        // the range before each tick.
        const int    tickMs  = 250;
        double totalMs = seconds * 1000.0;
        double elapsed = 0.0;
        // With 0 seconds the loop is skipped and progress jumps straight to progressEnd.
        while (elapsed < totalMs)
        {
            test.StepProgress = progressStart + (progressEnd - progressStart) * (elapsed / totalMs);
            // Task.Delay throws OperationCanceledException on cancel, which ends the test through
            // its cancel handler.
            await Task.Delay(tickMs, ct);
            elapsed += tickMs;
        }
        // Sets the exact end value, since the last value set inside the loop falls one tick short
        // of it.
        test.StepProgress = progressEnd;
    }

    private async Task<(List<AutocollimatorReading> Readings, IReadOnlyList<ScanPoint> LrPoints)>
        CollectReadingsWithLrAsync(
            BacklashTestInfo test, int seconds, CancellationToken ct,
            double progressStart = 0.0, double progressEnd = 100.0)
    {
        var readings = new List<AutocollimatorReading>();
        // A local handler so the same delegate can be removed in finally; readings arriving
        // outside the window are not captured.
        void Handler(object? s, AutocollimatorReading r) => readings.Add(r);

        _acModel.ReadingReceived += Handler;
        try
        {
            // A trajectory made of one pause lasting the read time, so the LR holds position while
            // its positions are sampled.
            var trajectory = new TrajectoryRequestBuilder().Pause(seconds).ToTrajectoryRequest();
            // Run dwell (AC reading by timer) and LR path in parallel.
            var delayTask   = DelayWithStepProgressAsync(test, seconds, ct, progressStart, progressEnd);
            // The scan runs alongside the timed wait; its returned points are the LR positions
            // used for error and jitter.
            var scanTask    = Controller.ScanPathAsync(
                trajectory,
                null,
                new ScanPathAsyncOptions
                {
                    ProgressPerSegment        = false,
                    EnableAdvancedFiltering   = false,
                });
            // Returns only when both tasks have finished; after WhenAll, Result cannot block, and
            // a scan failure comes out of the await.
            await Task.WhenAll(delayTask, scanTask);
            return (readings, scanTask.Result);
        }
        finally
        {
            // Always detached, so later readings cannot grow a list that has already been
            // returned.
            _acModel.ReadingReceived -= Handler;
        }
    }

    /// <summary>
    /// Radians to arcsec by way of degrees: 1 rad ≈ 206 264.8 arcsec.
    /// </summary>
    private static double RadToArcsec(double rad) => rad * (180.0 / Math.PI) * 3600.0;

    /// <summary>
    /// Sample standard deviation (n − 1): [1, 3] has mean 2, variance (1 + 1) / 1 = 2, and result ≈
    /// 1.414.
    /// </summary>
    private static double StdDev(List<double> values)
    {
        // Below two values the spread is undefined, so 0 is returned instead of dividing by zero.
        if (values.Count < 2) return 0.0;
        double mean = values.Average();
        double variance = values.Sum(v => Math.Pow(v - mean, 2)) / (values.Count - 1);
        return Math.Sqrt(variance);
    }

    // ------------------------------------------------------------------
    // Session / config
    // ------------------------------------------------------------------

    private void LoadTestsFromConfig()
    {
        try
        {
            // A missing file, null section or empty list falls back to the four defaults.
            var configs = PmaTestsConfig.TryLoad()?.Backlash;
            if (configs is null || configs.Count == 0)
            {
                LoadDefaults();
                SetupPerTestCommands();
                return;
            }
            foreach (var c in configs)
                Tests.Add(new BacklashTestInfo
                {
                    TestName   = c.Name,
                    MotionType = c.MotionType,
                    Iterations = c.Iterations,
                    Movement   = c.MovementDeg * (Math.PI / 180.0)
                });
        }
        catch
        {
            // On a load failure the defaults are added, and the commands are set up after the
            // catch.
            LoadDefaults();
        }
        SetupPerTestCommands();
    }

    private void LoadDefaults()
    {
        // Only the first default sets iterations (75) and movement (π/2); the others use
        // BacklashTestInfo's own defaults.
        Tests.Add(new BacklashTestInfo { TestName = "Backlash 1", MotionType = BacklashTestMotionType.Azimuth,   Iterations = 75, Movement = Math.PI / 2 });
        Tests.Add(new BacklashTestInfo { TestName = "Backlash 2", MotionType = BacklashTestMotionType.Azimuth });
        Tests.Add(new BacklashTestInfo { TestName = "Backlash 3", MotionType = BacklashTestMotionType.Elevation });
        Tests.Add(new BacklashTestInfo { TestName = "Backlash 4", MotionType = BacklashTestMotionType.Both });
    }

    private void SetupPerTestCommands()
    {
        foreach (var test in Tests)
        {
            // Each card gets its own command; cancellation is swallowed here so a stopped single
            // test raises no error.
            var asyncRelay = new AsyncRelayCommand(
                async ct =>
                {
                    try { await RunSingleTestAsync(test, ct); }
                    catch (OperationCanceledException) { }
                },
                () => !IsRunningAll && !IsAnyTestRunning && !_guardService.IsAnyOtherGuardBlocking(this));

            test.RunCommand = asyncRelay;
            // Cancels through RunCommand, which triggers the cancel path inside
            // RunSingleTestAsync.
            test.RunCancelCommand = new RelayCommand(() => test.RunCommand?.Cancel());
            // A status change on any card re-evaluates every command, so the other buttons are
            // disabled while one test runs.
            test.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(test.Status))
                    NotifyRunCommandsCanExecuteChanged();
            };
        }
    }

    private void SyncFromSession()
    {
        foreach (var test in Tests)
        {
            // Every card is reset first, so cards with no stored result return to NotExecuted.
            test.Status           = TestStatus.NotExecuted;
            test.CurrentIteration = 0;
            test.XAvgDiffDisplay  = "—";
            test.YAvgDiffDisplay  = "—";
            test.XStdDisplay      = "—";
            test.YStdDisplay      = "—";
            test.CsvFileName      = null;
        }
        // Without an active session the cards stay reset.
        if (!_sessionService.IsSessionActive) return;

        foreach (var result in _sessionService.ActiveSession.BacklashResults)
        {
            // Results are matched by test name; results with no matching card are skipped.
            var test = Tests.FirstOrDefault(t => t.TestName == result.TestName);
            if (test is null) continue;
            test.CurrentIteration = result.IterationsCompleted;
            test.XAvgDiffDisplay  = result.XAvgDiffArcsec.HasValue ? $"{Angle.ArcsecToUrad(result.XAvgDiffArcsec.Value):F3}" : "—";
            test.YAvgDiffDisplay  = result.YAvgDiffArcsec.HasValue ? $"{Angle.ArcsecToUrad(result.YAvgDiffArcsec.Value):F3}" : "—";
            test.XStdDisplay      = result.XStdArcsec.HasValue     ? $"{Angle.ArcsecToUrad(result.XStdArcsec.Value):F3}" : "—";
            test.YStdDisplay      = result.YStdArcsec.HasValue     ? $"{Angle.ArcsecToUrad(result.YStdArcsec.Value):F3}" : "—";
            test.CsvFileName      = result.CsvFileName;
            // Status is set last, so the Status handler runs after all displays are filled in.
            test.Status           = result.Status;
        }
    }

    // ------------------------------------------------------------------
    // Result recording
    // ------------------------------------------------------------------

    public void RecordSubTestResult(
        string testName, BacklashTestMotionType motionType, int iterationsCompleted,
        double movementRad, double xAvgDiffArcsec, double yAvgDiffArcsec,
        double xStdArcsec, double yStdArcsec,
        double testStabilityXAsec, double testStabilityYAsec,
        double? azMeanArcsec, double? elMeanArcsec,
        double? systemStabilityAzAsec, double? systemStabilityElAsec,
        string? csvFileName)
    {
        // The card is found by name; an unknown name skips the card update but still records to
        // the session.
        var test = Tests.FirstOrDefault(t => t.TestName == testName);
        if (test is not null)
        {
            test.CurrentIteration = iterationsCompleted;
            test.XAvgDiffDisplay  = $"{Angle.ArcsecToUrad(xAvgDiffArcsec):F3}";
            test.YAvgDiffDisplay  = $"{Angle.ArcsecToUrad(yAvgDiffArcsec):F3}";
            test.XStdDisplay      = $"{Angle.ArcsecToUrad(xStdArcsec):F3}";
            test.YStdDisplay      = $"{Angle.ArcsecToUrad(yStdArcsec):F3}";
            test.CsvFileName      = csvFileName;
            test.Status           = TestStatus.Complete;
        }

        // Without an active session only the card is updated and nothing is stored.
        if (!_sessionService.IsSessionActive) return;
        var results = _sessionService.ActiveSession.BacklashResults.ToList();
        // One result per test name: a rerun overwrites the earlier entry instead of adding a
        // second one.
        var existing = results.FirstOrDefault(r => r.TestName == testName);
        if (existing is not null)
        {
            existing.MotionType        = motionType;
            existing.IterationsCompleted = iterationsCompleted;
            existing.MovementRad       = movementRad;
            existing.XAvgDiffArcsec    = xAvgDiffArcsec;
            existing.YAvgDiffArcsec    = yAvgDiffArcsec;
            existing.XStdArcsec        = xStdArcsec;
            existing.YStdArcsec        = yStdArcsec;
            existing.TestStabilityXAsec = testStabilityXAsec;
            existing.TestStabilityYAsec = testStabilityYAsec;
            existing.AzMeanArcsec      = azMeanArcsec;
            existing.ElMeanArcsec      = elMeanArcsec;
            existing.SystemStabilityAzAsec = systemStabilityAzAsec;
            existing.SystemStabilityElAsec = systemStabilityElAsec;
            existing.CsvFileName       = csvFileName;
            existing.Status            = TestStatus.Complete;
        }
        else
        {
            results.Add(new BacklashSubTestResults
            {
                TestName             = testName,
                MotionType           = motionType,
                IterationsCompleted  = iterationsCompleted,
                MovementRad          = movementRad,
                XAvgDiffArcsec       = xAvgDiffArcsec,
                YAvgDiffArcsec       = yAvgDiffArcsec,
                XStdArcsec           = xStdArcsec,
                YStdArcsec           = yStdArcsec,
                TestStabilityXAsec   = testStabilityXAsec,
                TestStabilityYAsec   = testStabilityYAsec,
                AzMeanArcsec         = azMeanArcsec,
                ElMeanArcsec         = elMeanArcsec,
                SystemStabilityAzAsec = systemStabilityAzAsec,
                SystemStabilityElAsec = systemStabilityElAsec,
                CsvFileName          = csvFileName,
                Status               = TestStatus.Complete
            });
        }
        // The whole list is handed back, including edits to an existing entry and any new one.
        _sessionService.UpdateBacklashResults(results);
    }
}
