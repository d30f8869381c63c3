/*
 * Runs a wobble measurement of the LR azimuth axis with an autocollimator (AC), then stores,
 * analyzes and plots the results. RunAsync checks the AC, the LR and the start position, then
 * sweeps Az through a full turn in MeasurementCount steps, once or in both directions. At each
 * step it dwells, collects AC readings while a pause trajectory records LR positions, and writes
 * one CSV row. Each direction's series goes through AnalyzeDirection and ComputeResidualPlot, and
 * the results are saved into the active PMA session. When the session changes, SyncFromSession
 * restores the settings and rebuilds the plot lists from the saved CSV.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using static System.Math;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;
using AlbeNex.LR.UI11.Contracts.Services;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

/// <summary>
/// ViewModel for the standalone "Wobble Tests" tab: configure, gate and run a wobble measurement.
/// </summary>
internal partial class WobbleTestsPageViewModel : ControllerViewModel, INavigationGuard
{
    private readonly AutocollimatorModel _acModel;
    private readonly PmaSessionService _sessionService;
    private readonly NavigationGuardService _guardService;
    /// <summary>
    /// The parent view model is resolved on first access to Logger, Options or OpenAutocollimator,
    /// not in the constructor. Status messages and the dwell and read times both come from it.
    /// </summary>
    private readonly Lazy<ScannerTesterPageViewModel> _lazyParent = new(() =>
        Host.Services.GetRequiredService<ScannerTesterPageViewModel>());

    private IScannerTesterLogger Logger => _lazyParent.Value;
    private TestOptions Options => _lazyParent.Value.Options;

    /// <summary>
    /// Nominal sweep span. AnalyzeDirection compares measured travel against it, and it is also the
    /// default MeasurementCount, which gives one step per degree.
    /// </summary>
    public const int TravelDeg = 360;
    /// <summary>
    /// Lower bound enforced by OnMeasurementCountChanged. It is above the 19 points
    /// ComputeResidualPlot needs, so a full sweep always has enough points to plot.
    /// </summary>
    private const int MinMeasurementCount = 36;

    /// <summary>
    /// The four plot lists are plain lists that are cleared and refilled in place, so
    /// PlotDataUpdated is raised after every change to tell the view to redraw.
    /// </summary>
    public List<double> PlotCwAngleDeg { get; } = new();
    public List<double> PlotCwResidualAsec { get; } = new();
    public List<double> PlotCcwAngleDeg { get; } = new();
    public List<double> PlotCcwResidualAsec { get; } = new();
    public event Action? PlotDataUpdated;

    public IList<WobbleInitialDirection> WobbleDirections { get; } =
        Enum.GetValues(typeof(WobbleInitialDirection)).Cast<WobbleInitialDirection>().ToList();

    [ObservableProperty] private WobbleInitialDirection _initialDirection = WobbleInitialDirection.Clockwise;

    [ObservableProperty]
    private int _measurementCount = TravelDeg;

    [ObservableProperty]
    private bool _bothDirections = true;

    [ObservableProperty] private TestStatus _status = TestStatus.NotExecuted;
    [ObservableProperty] private int _currentStep;
    [ObservableProperty] private double _stepProgress;
    [ObservableProperty] private string? _csvFileName;

    public bool IsExecuting => Status == TestStatus.Executing;
    public bool HasResults => Status is TestStatus.Complete or TestStatus.Pass or TestStatus.Fail;
    public string StepDisplay => $"{CurrentStep} / {TotalSteps}";
    public int TotalSteps => BothDirections ? MeasurementCount * 2 : MeasurementCount;

    /// <summary>
    /// While a run is executing, CurrentStep is the step in progress, so only CurrentStep - 1 steps
    /// count as done. Example: 720 total steps, executing step 1 gives 0%; after completion
    /// CurrentStep is 720, which gives 100%.
    /// </summary>
    public double ProgressPercent
    {
        get
        {
            if (TotalSteps <= 0) return 0;
            var completed = IsExecuting ? Max(CurrentStep - 1, 0) : CurrentStep;
            return 100.0 * completed / TotalSteps;
        }
    }

    private WobbleTestConfig _wobbleConfig = new();

    /// <summary>
    /// Any session property change triggers SyncFromSession. LoadFromConfig runs last, so config
    /// values override the field defaults.
    /// </summary>
    public WobbleTestsPageViewModel(AutocollimatorModel acModel, PmaSessionService sessionService)
    {
        _acModel = acModel;
        _sessionService = sessionService;

        _sessionService.PropertyChanged += (_, _) => SyncFromSession();

        _guardService = Host.Services.GetRequiredService<NavigationGuardService>();
        _guardService.Register(this);

        LoadFromConfig();
    }

    /// <summary>
    /// CanRun depends on other guards registered with the guard service, so outside code calls this
    /// when their state changes.
    /// </summary>
    internal void NotifyRunCommandsCanExecuteChanged() => RunCommand.NotifyCanExecuteChanged();
    #region INavigationGuard

    public bool IsNavigationBlocked => IsExecuting;
    public string NavigationBlockedReason => "A wobble test is currently running.";
    /// <summary>
    /// RunCancelCommand is generated by IncludeCancelCommand; it cancels the token passed to
    /// RunAsync.
    /// </summary>
    public void CancelBlockingOperations() => RunCancelCommand.Execute(null);

    #endregion

    #region Commands

    /// <summary>
    /// The generated RunCommand is gated by CanRun. On normal completion, cancellation or error,
    /// Status ends as Complete, Stopped or Error; the early precondition returns leave it
    /// unchanged.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanRun), IncludeCancelCommand = true)]
    private async Task RunAsync(CancellationToken ct)
    {
        // When the AC is not connected or not streaming, the run only opens the Autocollimator
        // panel and returns without changing Status.
        if (!_acModel.IsConnected || !_acModel.IsStreaming)
        {
            Logger.AddStatusMessage("Autocollimator not connected — opening Autocollimator panel.", "Wobble", AlbeNex.LR.Common11.LogLevel.Warn);

            _lazyParent.Value.OpenAutocollimator();

            return;
        }

        if (!IsAvailable)
        {
            Logger.AddStatusMessage("LR not available — cannot run wobble test.", "Wobble", AlbeNex.LR.Common11.LogLevel.Warn);
            return;
        }

        // Refresh measurement / dwell settings into the session for persistence.
        _sessionService.UpdateSettingsSnapshot(Options.ToSnapshot());

        // ----- execution state -----
        Status = TestStatus.Executing;
        // Resets progress and clears any previous plot before motion starts, so the view does not
        // show stale data during the run.
        CurrentStep = 0;
        StepProgress = 0;

        PlotCwAngleDeg.Clear();
        PlotCwResidualAsec.Clear();
        PlotCcwAngleDeg.Clear();
        PlotCcwResidualAsec.Clear();
        PlotDataUpdated?.Invoke();

        // The start pose is captured once. El stays at startEl for every move, and Az returns to
        // startAz at the end or on cancel.
        double startAz = Controller.CurrentPosition.Az;
        double startEl = Controller.CurrentPosition.El;

        // Checked before any motor command, so an unknown position never becomes a return target.
        if (double.IsNaN(startAz) || double.IsNaN(startEl))
        {
            Logger.AddStatusMessage("Invalid LR position.", "Wobble", AlbeNex.LR.Common11.LogLevel.Error);
            Status = TestStatus.Error;
            return;
        }

        // Auto-enable Az motor if disabled
        var azEnabled = await Controller.GetPropertyAsync(
            new AlbeNex.LR.Comm11.Messaging.GetPropertyRequest(["AzEnabled"]));
        if (!azEnabled.GetValue<bool>("AzEnabled"))
        {
            Logger.AddStatusMessage("Az motor disabled — enabling before starting wobble.", "Wobble", AlbeNex.LR.Common11.LogLevel.Warn);
            await Controller.SetPropertyAsync(
                new AlbeNex.LR.Comm11.Messaging.SetPropertyRequest("AzEnabled", true));
        }

        // Angular step in radians. Example: a count of 360 gives about 0.01745 rad (1°) per step.
        var stepRad = 2 * PI / MeasurementCount;

        // sign is +1 for clockwise and -1 for counter-clockwise. It flips both sweep formulas
        // below.
        int sign = InitialDirection == WobbleInitialDirection.Clockwise ? 1 : -1;

        // AzAt gives the first pass's Az targets and ElAt gives the second pass's Az targets (both
        // are sent as Az with startEl). For CW with a count of 36, AzAt runs from -π up to π minus
        // 10°, and ElAt runs from +π down to -π plus 10°. Each pass therefore covers 360° minus
        // one step.
        double AzAt(int i) => -sign * PI + i * sign * stepRad;
        double ElAt(int i) => sign * PI - i * sign * stepRad;

        // Declared outside the try so the finally block can close the file on every exit path; it
        // is still null if the failure happened before the file was opened.
        StreamWriter? sw = null;
        try
        {
            // Move to starting Az (-Math.PI for CW, Math.PI for CCW — continuous coordinates)
            await Controller.SetPositionAsync(AzAt(0), startEl);

            // CSV log
            string folder = _sessionService.GetLogFolder(Controller.HostName);
            string tsName = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            string csvName = $"Wobble_Az_{tsName}.csv";
            string csvPath = Path.Combine(folder, csvName);
            sw = new StreamWriter(csvPath);
            // TryLoadPlotFromCsv reads this column order back by index: Direction at 1, Az at 2, X
            // at 7, Y at 9.
            await sw.WriteLineAsync("Iteration,Direction,Az(rad),StdDevAz(asec),El(rad),StdDevEl(asec),LrN,X(asec),StdDevX(asec),Y(asec),StdDevY(asec),AcN");

            // Share of each step's progress bar given to the dwell. Example: a 3 s dwell and a 1 s
            // read give 0.75, so the dwell fills 0–75% and the read fills 75–100%.
            double dwellFrac = (double)Options.AccuracyDwellTimeSec /
                               (Options.AccuracyDwellTimeSec + Options.ReadTimeSec);

            string initialDirName = InitialDirection == WobbleInitialDirection.Clockwise ? "CW" : "CCW";
            string otherDirName = InitialDirection == WobbleInitialDirection.Clockwise ? "CCW" : "CW";

            // Pass 1: initial direction sweep
            var fwdLrAz = new List<double>();
            var fwdRss = new List<double>();
            var fwdXStd = new List<double>();
            var fwdYStd = new List<double>();
            var fwdAzStd = new List<double>();
            var fwdElStd = new List<double>();

            Logger.AddStatusMessage($"Starting {initialDirName} sweep.", "Wobble");
            for (int i = 0; i < MeasurementCount; i++)
            {
                // Checked at each step start. Task.Delay inside the dwell and read also throws on
                // cancellation.
                ct.ThrowIfCancellationRequested();
                CurrentStep = i + 1;
                StepProgress = 0;
                double cmdAz = AzAt(i);

                Logger.AddStatusMessage($"{initialDirName} step {i + 1}/{MeasurementCount} — dwelling {Options.AccuracyDwellTimeSec}s", "Wobble");
                double dwellEnd = 100.0 * dwellFrac;
                // The dwell comes before the read, so each reading is taken after the move to that
                // step's target has had time to settle.
                await DelayWithProgressAsync(Options.AccuracyDwellTimeSec, ct, progressStart: 0, progressEnd: dwellEnd);

                Logger.AddStatusMessage($"{initialDirName} step {i + 1}/{MeasurementCount} — reading AC {Options.ReadTimeSec}s", "Wobble");
                var (readings, lrPositions) = await CollectReadingsWithLrAsync(Options.ReadTimeSec, ct,
                    progressStart: dwellEnd, progressEnd: 100);

                // An empty read ends the whole run through the general catch, which sets Status to
                // Error.
                if (readings.Count == 0) throw new InvalidOperationException("No AC readings received.");

                double xMean = readings.Average(r => r.X);
                double yMean = readings.Average(r => r.Y);
                double xStd = StdDev([.. readings.Select(r => r.X)]);
                double yStd = StdDev([.. readings.Select(r => r.Y)]);

                // LR commanded position during this step's dwell+read
                double lrAzMean = lrPositions.Count > 0 ? lrPositions.Average(p => p.Az) : cmdAz;
                double lrElMean = lrPositions.Count > 0 ? lrPositions.Average(p => p.El) : startEl;
                double lrAzStdAsec = RadToArcsec(StdDev([.. lrPositions.Select(p => p.Az)]));
                double lrElStdAsec = RadToArcsec(StdDev([.. lrPositions.Select(p => p.El)]));

                // Invariant formatting keeps '.' as the decimal mark, so numbers never clash with
                // the comma separator and parse back with InvariantCulture on reload.
                await sw.WriteLineAsync(
                    FormattableString.Invariant($"{i + 1},{initialDirName},{lrAzMean:F8},{lrAzStdAsec:F4},{lrElMean:F8},{lrElStdAsec:F4},{lrPositions.Count},{xMean:F6},{xStd:F6},{yMean:F6},{yStd:F6},{readings.Count}"));
                // Flushing after every row keeps all completed steps on disk even if the run is
                // stopped or fails later.
                await sw.FlushAsync(ct);

                // Analysis uses LR commanded Az (unwrapped) vs RSS of AC X,Y — RSS handles AC sign flips
                fwdLrAz.Add(lrAzMean);
                // Magnitude of the mean AC vector. Example: X = 3 and Y = 4 give 5.
                fwdRss.Add(Sqrt(xMean * xMean + yMean * yMean));
                fwdXStd.Add(xStd);
                fwdYStd.Add(yStd);
                fwdAzStd.Add(lrAzStdAsec);
                fwdElStd.Add(lrElStdAsec);

                // Advance to next step
                if (i < MeasurementCount - 1)
                {
                    Logger.AddStatusMessage($"{initialDirName} step {i + 1}/{MeasurementCount} — moving", "Wobble");
                    await Controller.SetPositionAsync(AzAt(i + 1), startEl);
                    ct.ThrowIfCancellationRequested();
                }
            }

            var fwdResult = AnalyzeDirection(fwdLrAz, fwdRss, fwdXStd, fwdYStd, fwdAzStd, fwdElStd);

            // Pass 2: opposite direction sweep
            var revLrAz = new List<double>();
            var revRss = new List<double>();
            var revXStd = new List<double>();
            var revYStd = new List<double>();
            var revAzStd = new List<double>();
            var revElStd = new List<double>();

            if (BothDirections)
            {
                Logger.AddStatusMessage($"Starting {otherDirName} sweep.", "Wobble");
                // ElAt(0) is sign·π, one step beyond where the first pass ended. Example for CW:
                // the first pass ends at π minus one step, then moves to π.
                await Controller.SetPositionAsync(ElAt(0), startEl);
                for (int i = 0; i < MeasurementCount; i++)
                {
                    ct.ThrowIfCancellationRequested();
                    // Step numbering continues after the first pass, so StepDisplay and
                    // ProgressPercent span both passes.
                    CurrentStep = MeasurementCount + i + 1;
                    StepProgress = 0;
                    double cmdEl = ElAt(i);

                    Logger.AddStatusMessage($"{otherDirName} step {i + 1}/{MeasurementCount} — dwelling {Options.AccuracyDwellTimeSec}s", "Wobble");
                    double dwellEnd = 100.0 * dwellFrac;
                    await DelayWithProgressAsync(Options.AccuracyDwellTimeSec, ct, progressStart: 0, progressEnd: dwellEnd);

                    Logger.AddStatusMessage($"{otherDirName} step {i + 1}/{MeasurementCount} — reading AC {Options.ReadTimeSec}s", "Wobble");
                    var (readings, lrPositions) = await CollectReadingsWithLrAsync(Options.ReadTimeSec, ct,
                        progressStart: dwellEnd, progressEnd: 100);

                    if (readings.Count == 0) throw new InvalidOperationException("No AC readings received.");

                    double xMean = readings.Average(r => r.X);
                    double yMean = readings.Average(r => r.Y);
                    double xStd = StdDev([.. readings.Select(r => r.X)]);
                    double yStd = StdDev([.. readings.Select(r => r.Y)]);

                    // LR commanded position during this step's dwell+read.
                    // Swept axis is Az/unwrapped Az/RSS in the analysis.
                    double lrAzMeanRev = lrPositions.Count > 0 ? lrPositions.Average(p => p.Az) : cmdEl;
                    double lrElMeanRev = lrPositions.Count > 0 ? lrPositions.Average(p => p.El) : startEl;
                    double lrAzStdAsecRev = RadToArcsec(StdDev([.. lrPositions.Select(p => p.Az)]));
                    double lrElStdAsecRev = RadToArcsec(StdDev([.. lrPositions.Select(p => p.El)]));

                    await sw.WriteLineAsync(
                        FormattableString.Invariant($"{i + 1},{otherDirName},{lrAzMeanRev:F8},{lrAzStdAsecRev:F4},{lrElMeanRev:F8},{lrElStdAsecRev:F4},{lrPositions.Count},{xMean:F6},{xStd:F6},{yMean:F6},{yStd:F6},{readings.Count}"));
                    await sw.FlushAsync(ct);

                    revLrAz.Add(lrAzMeanRev);
                    revRss.Add(Sqrt(xMean * xMean + yMean * yMean));
                    revXStd.Add(xStd);
                    revYStd.Add(yStd);
                    revAzStd.Add(lrAzStdAsecRev);
                    revElStd.Add(lrElStdAsecRev);

                    if (i < MeasurementCount - 1)
                    {
                        Logger.AddStatusMessage($"{otherDirName} step {i + 1}/{MeasurementCount} — moving", "Wobble");
                        await Controller.SetPositionAsync(ElAt(i + 1), startEl);
                        ct.ThrowIfCancellationRequested();
                    }
                }
            }

            // Null for a single-direction run, so one of the recorded Cw/Ccw results is null.
            var revResult = BothDirections
                ? AnalyzeDirection(revLrAz, revRss, revXStd, revYStd, revAzStd, revElStd)
                : null;

            // Return to start
            await Controller.SetPositionAsync(startAz, startEl);

            Status = TestStatus.Complete;
            CsvFileName = csvName;
            Logger.AddStatusMessage($"Wobble test complete ({CurrentStep} steps).", "Wobble");

            // Store results into session and persist the session
            var initialRes = InitialDirection == WobbleInitialDirection.Clockwise ? fwdResult : revResult;
            var otherRes = InitialDirection == WobbleInitialDirection.Clockwise ? revResult : fwdResult;
            RecordResult(csvName, initialRes, otherRes);

            // Generate residual plot data for both directions (forward and reverse)
            var fwdPlot = fwdResult != null && !fwdResult.TravelOutOfTolerance
                ? ComputeResidualPlot(fwdLrAz, fwdRss) : null;
            var revPlot = revResult != null && !revResult.TravelOutOfTolerance
                ? ComputeResidualPlot(revLrAz, revRss) : null;

            var cwPlot = InitialDirection == WobbleInitialDirection.Clockwise ? fwdPlot : revPlot;
            var ccwPlot = InitialDirection == WobbleInitialDirection.Clockwise ? revPlot : fwdPlot;

            PlotCwAngleDeg.Clear();
            PlotCwResidualAsec.Clear();
            PlotCcwAngleDeg.Clear();
            PlotCcwResidualAsec.Clear();

            if (cwPlot != null)
            {
                PlotCwAngleDeg.AddRange(cwPlot.Value.AngleDeg);
                PlotCwResidualAsec.AddRange(cwPlot.Value.ResidualAsec);
            }
            if (ccwPlot != null)
            {
                PlotCcwAngleDeg.AddRange(ccwPlot.Value.AngleDeg);
                PlotCcwResidualAsec.AddRange(ccwPlot.Value.ResidualAsec);
            }

            PlotDataUpdated?.Invoke();
        }
        catch (OperationCanceledException)
        {
            // On cancel, the return move is best effort; any exception from it is swallowed so
            // Status stays Stopped.
            Status = TestStatus.Stopped;
            Logger.AddStatusMessage("Wobble test stopped. Returning to start position.", "Wobble", AlbeNex.LR.Common11.LogLevel.Warn);
            try { await Controller.SetPositionAsync(startAz, startEl); } catch { }
        }
        catch (Exception ex)
        {
            // Any other failure, including an empty AC read, sets Status to Error and logs the
            // message; no return move is made on this path.
            Status = TestStatus.Error;
            Logger.AddStatusMessage($"Wobble test error: {ex.Message}", "Wobble", AlbeNex.LR.Common11.LogLevel.Error);
        }
        finally
        {
            // Closes the CSV on every path once it has been opened.
            if (sw is not null) await sw.DisposeAsync();
        }
    }

    /// <summary>
    /// Blocks a second concurrent run and any run while another registered guard is blocking
    /// navigation.
    /// </summary>
    private bool CanRun() => !IsExecuting && !_guardService.IsAnyOtherGuardBlocking(this);

    #endregion

    #region Private helpers

    /// <summary>
    /// Waits in 250 ms ticks and raises StepProgress linearly from progressStart toward progressEnd
    /// before each tick. The total wait is rounded up to a whole number of ticks. Example: 1 s
    /// gives four ticks at 0, 25, 50 and 75% of the range, then progressEnd. Zero seconds skips the
    /// loop and jumps straight to progressEnd.
    /// </summary>
    private async Task DelayWithProgressAsync(int seconds, CancellationToken ct, double progressStart = 0, double progressEnd = 100)
    {
        double totalMs = seconds * 1000.0;
        double elapsed = 0;

        while (elapsed < totalMs)
        {
            double fraction = elapsed / totalMs;
            StepProgress = progressStart + (progressEnd - progressStart) * fraction;
            await Task.Delay(250, ct);
            elapsed += 250;
        }

        StepProgress = progressEnd;
    }

    /// <summary>
    /// Collects every AC reading raised while a pause trajectory of the given length runs on the
    /// LR. The scan returns the LR positions sampled during that pause. The progress delay runs
    /// alongside it, and the method returns only when both have finished.
    /// </summary>
    private async Task<(List<AutocollimatorReading> Readings, IReadOnlyList<AlbeNex.LR.Geom11.ScanPoint> LrPositions)> CollectReadingsWithLrAsync(
        int seconds, CancellationToken ct, double progressStart = 0, double progressEnd = 100)
    {
        var readings = new List<AutocollimatorReading>();

        void handler(object? s, AutocollimatorReading r) => readings.Add(r);
        // The handler is attached before the scan starts and detached in finally, so readings are
        // gathered only during this window, even on cancel or error.
        _acModel.ReadingReceived += handler;

        try
        {
            var pause = new AlbeNex.LR.Comm11.DataTypes.TrajectoryRequestBuilder();
            var path = pause.Pause(seconds).ToTrajectoryRequest();

            var delayTask = DelayWithProgressAsync(seconds, ct, progressStart, progressEnd);
            var scanTask = Controller.ScanPathAsync(path, options: new AlbeNex.LR.Comm11.ScanPathAsyncOptions
            {
                ProgressPerSegment = false,
                EnableAdvancedFiltering = false,
            });

            await Task.WhenAll(delayTask, scanTask);

            // scanTask has already completed after WhenAll, so reading Result does not block.
            return (readings, scanTask.Result);
        }
        finally
        {
            _acModel.ReadingReceived -= handler;
        }
    }

    /// <summary>
    /// Sample standard deviation with n - 1. Fewer than two values, including none, give 0.
    /// Example: [1, 3] has mean 2 and squared deviations summing to 2, giving √2 ≈ 1.414.
    /// </summary>
    private static double StdDev(List<double> values)
    {
        if (values.Count < 2) return 0;
        double mean = values.Average();
        return Math.Sqrt(values.Sum(v => Math.Pow(v - mean, 2)) / (values.Count - 1));
    }

    /// <summary>
    /// Example: π rad is 180° and gives 648000 arcsec.
    /// </summary>
    private static double RadToArcsec(double rad) => rad * (180.0 / PI) * 3600.0;

    /// <summary>
    /// Returns null for fewer than two points. Travel is the span of the unwrapped Az series in
    /// degrees. Expected travel is TravelDeg minus one step; for example, a count of 36 expects
    /// 350°, and with a 5° tolerance anything under 345° is out of tolerance. The stability values
    /// are means of the per-step std devs.
    /// </summary>
    private WobbleDirectionResults? AnalyzeDirection(List<double> lrAz, List<double> rss,
        List<double> xStd, List<double> yStd, List<double> azStd, List<double> elStd)
    {
        if (lrAz.Count < 2) return null;

        var unwrapped = Angle.Unwrap(lrAz.ToArray());
        double travelDeg = (unwrapped.Max() - unwrapped.Min()) * 180.0 / PI;
        double expectedDeg = TravelDeg - 360.0 / MeasurementCount;
        bool outOfTol = travelDeg < expectedDeg - _wobbleConfig.MinTravelToleranceDeg;

        var result = new WobbleDirectionResults
        {
            ActualTravelDeg = travelDeg,
            TravelOutOfTolerance = outOfTol,
            TestStabilityXAsec = xStd.Count > 0 ? xStd.Average() : null,
            TestStabilityYAsec = yStd.Count > 0 ? yStd.Average() : null,
            TestStabilityAzAsec = azStd.Count > 0 ? azStd.Average() : null,
            TestStabilityElAsec = elStd.Count > 0 ? elStd.Average() : null,
        };

        // When out of tolerance, the residual fields are left unset and the caller skips plotting.
        if (outOfTol) return result;

        // Fits RSS against unwrapped Az at orders 4, 6 and 9, and records the largest absolute
        // residual and the residual std dev for each order.
        var r4 = FourierFit.Residuals(unwrapped, rss, 4);
        result.MaxResidualOrder4Asec = r4.Max(Abs);
        result.StdResidualOrder4Asec = StdDev([.. r4]);

        var r6 = FourierFit.Residuals(unwrapped, rss, 6);
        result.MaxResidualOrder6Asec = r6.Max(Abs);
        result.StdResidualOrder6Asec = StdDev([.. r6]);

        var r9 = FourierFit.Residuals(unwrapped, rss, 9);
        result.MaxResidualOrder9Asec = r9.Max(Abs);
        result.StdResidualOrder9Asec = StdDev([.. r9]);

        return result;
    }

    /// <summary>
    /// Needs at least 19 points, otherwise null. The x axis is the absolute angle travelled from
    /// the first point in degrees. Example: a start of -π and a point at -π + 0.5 rad give about
    /// 28.65°. Residuals use the order-9 fit.
    /// </summary>
    private static (double[] AngleDeg, double[] ResidualAsec)? ComputeResidualPlot(List<double> az, List<double> rss)
    {
        if (az.Count < 19) return null;

        var unwrapped = Angle.Unwrap(az.ToArray());
        var residuals = FourierFit.Residuals(unwrapped, rss, 9);
        double start = unwrapped[0];

        return (unwrapped.Select(a => Abs(a - start) * 180.0 / PI).ToArray(), residuals);
    }

    #endregion

    /// <summary>
    /// With no active session or no stored wobble result, the view resets to NotExecuted. Otherwise
    /// the stored status, step, file name and settings are copied in. InitialDirection has to be
    /// set before TryLoadPlotFromCsv, because it decides which CSV rows are the first pass. A
    /// stored count below 36 is raised by OnMeasurementCountChanged.
    /// </summary>
    private void SyncFromSession()
    {
        if (!_sessionService.IsSessionActive)
        {
            Status = TestStatus.NotExecuted;
            CurrentStep = 0;
            CsvFileName = null;
            return;
        }

        var wob = _sessionService.ActiveSession.Wobble;
        if (wob is null)
        {
            Status = TestStatus.NotExecuted;
            CurrentStep = 0;
            CsvFileName = null;
            return;
        }

        Status = wob.Status;
        CurrentStep = wob.StepsCompleted;
        CsvFileName = wob.CsvFileName;

        MeasurementCount = wob.MeasurementCount;
        InitialDirection = wob.InitialDirection;
        BothDirections = wob.BothDirections;

        TryLoadPlotFromCsv(wob.CsvFileName);
    }

    /// <summary>
    /// Reloads wobble specs from the config file.
    /// </summary>
    internal void ReloadSpecsFromConfig()
    {
        try
        {
            var cfg = PmaTestsConfig.TryLoad();
            if (cfg?.Wobble is { } wob) _wobbleConfig = wob;
        }
        catch { /* keep existing config */ }
    }

    /// <summary>
    /// Also applies the config's count, direction and both-directions settings. A missing spec or
    /// any exception leaves the defaults in place.
    /// </summary>
    private void LoadFromConfig()
    {
        try
        {
            var cfg = PmaTestsConfig.TryLoad();
            var wob = cfg?.Wobble;
            if (wob is null) return;

            _wobbleConfig = wob;
            MeasurementCount = wob.MeasurementCount;
            InitialDirection = wob.InitialDirection;
            BothDirections = wob.BothDirections;
        }
        catch { /* file not found or parse error — use defaults */ }
    }

    /// <summary>
    /// Clears the plots first and raises PlotDataUpdated on every exit path, so the view redraws
    /// empty when there is no file, no session folder or no data.
    /// </summary>
    private void TryLoadPlotFromCsv(string? csvFileName)
    {
        PlotCwAngleDeg.Clear();
        PlotCwResidualAsec.Clear();
        PlotCcwAngleDeg.Clear();
        PlotCcwResidualAsec.Clear();

        if (string.IsNullOrEmpty(csvFileName))
        {
            PlotDataUpdated?.Invoke();
            return;
        }

        string? folder = _sessionService.ActiveSession?.SessionFolder;
        if (folder is null)
        {
            PlotDataUpdated?.Invoke();
            return;
        }

        string csvPath = Path.Combine(folder, csvFileName);
        if (!File.Exists(csvPath))
        {
            PlotDataUpdated?.Invoke();
            return;
        }

        try
        {
            // Reconstruct per-direction result series from CSV
            // Columns: Iteration,Direction,Az(rad),StdDevAz(asec),El(rad),StdDevEl(asec),LrN,X(asec),StdDevX(asec),Y(asec),StdDevY(asec),AcN
            string initialDirName = InitialDirection == WobbleInitialDirection.Clockwise ? "CW" : "CCW";

            var fwdLrAz = new List<double>();
            var fwdRss = new List<double>();
            var revLrAz = new List<double>();
            var revRss = new List<double>();

            foreach (var line in File.ReadLines(csvPath))
            {
                // Skips the header and rows with fewer than 12 columns, and skips a row whose Az
                // does not parse. An unparsable X or Y throws instead, which the catch absorbs
                // before any plot is filled.
                if (line.StartsWith("Iteration")) continue;
                var cols = line.Split(',');
                if (cols.Length < 12) continue;

                string dir = cols[1];
                if (!double.TryParse(cols[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double az)) continue;
                double x = double.Parse(cols[7], CultureInfo.InvariantCulture);
                double y = double.Parse(cols[9], CultureInfo.InvariantCulture);
                double rss = Sqrt(x * x + y * y);

                if (dir == initialDirName)
                {
                    fwdLrAz.Add(az);
                    fwdRss.Add(rss);
                }
                else
                {
                    revLrAz.Add(az);
                    revRss.Add(rss);
                }
            }

            // The stored per-direction results decide whether travel was within tolerance, which
            // is the same gate RunAsync uses.
            var wob = _sessionService.ActiveSession.Wobble;
            var fwdRes = InitialDirection == WobbleInitialDirection.Clockwise ? wob?.Cw : wob?.Ccw;
            var revRes = InitialDirection == WobbleInitialDirection.Clockwise ? wob?.Ccw : wob?.Cw;
            bool fwdOk = fwdRes is not null && !fwdRes.TravelOutOfTolerance;
            bool revOk = revRes is not null && !revRes.TravelOutOfTolerance;

            var fwdPlot = fwdOk ? ComputeResidualPlot(fwdLrAz, fwdRss) : null;
            var revPlot = revOk ? ComputeResidualPlot(revLrAz, revRss) : null;

            var cwPlot = InitialDirection == WobbleInitialDirection.Clockwise ? fwdPlot : revPlot;
            var ccwPlot = InitialDirection == WobbleInitialDirection.Clockwise ? revPlot : fwdPlot;

            if (cwPlot != null)
            {
                PlotCwAngleDeg.AddRange(cwPlot.Value.AngleDeg);
                PlotCwResidualAsec.AddRange(cwPlot.Value.ResidualAsec);
            }
            if (ccwPlot != null)
            {
                PlotCcwAngleDeg.AddRange(ccwPlot.Value.AngleDeg);
                PlotCcwResidualAsec.AddRange(ccwPlot.Value.ResidualAsec);
            }
        }
        catch { /* ignore */ }

        PlotDataUpdated?.Invoke();
    }

    /// <summary>
    /// Without an active session, nothing is stored or saved. Otherwise the session's wobble result
    /// is replaced with the current settings and results and saved at once.
    /// </summary>
    private void RecordResult(string csvFileName, WobbleDirectionResults? cw, WobbleDirectionResults? ccw)
    {
        if (!_sessionService.IsSessionActive) return;

        _sessionService.ActiveSession.Wobble = new WobbleSubTestResults
        {
            InitialDirection = InitialDirection,
            MeasurementCount = MeasurementCount,
            BothDirections = BothDirections,
            StepsCompleted = CurrentStep,
            Cw = cw,
            Ccw = ccw,
            CsvFileName = csvFileName,
            Status = TestStatus.Complete,
        };
        _sessionService.SaveSession();
    }

    /// <summary>
    /// A value below the minimum is raised to it. Example: entering 10 sets 36. That assignment
    /// re-enters this handler, which raises the notifications, so the return avoids raising them
    /// twice.
    /// </summary>
    partial void OnMeasurementCountChanged(int value)
    {
        if (value < MinMeasurementCount)
        {
            MeasurementCount = MinMeasurementCount;
            return;
        }
        OnPropertyChanged(nameof(TotalSteps));
        OnPropertyChanged(nameof(StepDisplay));
        OnPropertyChanged(nameof(ProgressPercent));
    }

    partial void OnBothDirectionsChanged(bool value)
    {
        OnPropertyChanged(nameof(TotalSteps));
        OnPropertyChanged(nameof(StepDisplay));
        OnPropertyChanged(nameof(ProgressPercent));
    }

    /// <summary>
    /// IsNavigationBlocked mirrors IsExecuting, so the guard state is announced with it.
    /// </summary>
    partial void OnStatusChanged(TestStatus value)
    {
        OnPropertyChanged(nameof(IsExecuting));
        OnPropertyChanged(nameof(HasResults));
        OnPropertyChanged(nameof(ProgressPercent));
        OnPropertyChanged(nameof(IsNavigationBlocked));
    }

    partial void OnCurrentStepChanged(int value)
    {
        OnPropertyChanged(nameof(StepDisplay));
        OnPropertyChanged(nameof(ProgressPercent));
    }
}
