/*
 * Runs a flip-and-rotate test that compares autocollimator readings before and after flipping the
 * LR at each azimuth step around a full circle. SetupTestAsync validates the step and the
 * autocollimator, captures the start pose and writes the CSV header. Optionally CenterLrToAcAsync
 * nudges the LR to null the reading. Each position then cycles FlipAndRotateAsync (averaged front
 * and back readings into the _last* fields), RecordMeas (stores the delta, updates plots,
 * statistics, CSV and session) and MoveToNextAsync (steps azimuth). Session changes reset the page
 * and reload saved results and CSV rows, except while RecordToSession itself pushes results.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;
using AlbeNex.LR.UI11.Contracts.Services;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

/// <summary>
/// ViewModel for the Alpha3 (Flip-and-Rotate) test tab.
/// Compares AC readings before and after a flip-and-rotate
/// at each azimuth position.
/// </summary>
internal partial class Alpha3TestsPageViewModel : ControllerViewModel, INavigationGuard
{
    /// <summary>
    /// Source of autocollimator readings; CollectAcReadingsAsync subscribes to its ReadingReceived
    /// event only for the length of each collection window.
    /// </summary>
    private readonly AutocollimatorModel _acModel;
    private readonly PmaSessionService _sessionService;
    private readonly NavigationGuardService _guardService;
    private readonly IUiService _uiService;
    /// <summary>
    /// The parent page is resolved from the host's service container on first use of Logger or
    /// Options, so constructing this view model doesn't need the parent; Options reads the parent's
    /// current options on every access.
    /// </summary>
    private readonly Lazy<ScannerTesterPageViewModel> _lazyParent = new(() => Host.Services.GetRequiredService<ScannerTesterPageViewModel>());
    private IScannerTesterLogger Logger => _lazyParent.Value;
    private TestOptions Options => _lazyParent.Value.Options;

    // ==================== Observable Properties ====================

    [ObservableProperty]
    private TestStatus _status = TestStatus.NotExecuted;

    /// <summary>
    /// Azimuth step in degrees; SetupTestAsync accepts only 1–90 values that divide 360 exactly,
    /// e.g. the default 30 gives 12 positions. LoadFromConfig may replace the default.
    /// </summary>
    [ObservableProperty]
    private double _stepSizeDeg = 30;

    /// <summary>
    /// Set by a successful setup and cleared by SyncFromSession; centering, flip-and-rotate and
    /// move-to-next all require it.
    /// </summary>
    [ObservableProperty]
    private bool _isTestSetUp;

    /// <summary>
    /// This flag and IsCenteringRunning feed the computed IsNavigationBlocked, so the commands
    /// raise that property's change notification themselves whenever they flip either flag.
    /// </summary>
    [ObservableProperty]
    private bool _isFlipAndRotateRunning;

    [ObservableProperty]
    private bool _isCenteringRunning;

    /// <summary>
    /// True while a flip-and-rotate result exists that has not been recorded; it enables RecordMeas
    /// and blocks MoveToNext so a result can't be skipped.
    /// </summary>
    [ObservableProperty]
    private bool _hasPendingResult;

    /// <summary>
    /// Set once the recorded count reaches the expected count; it stops centering and moving on,
    /// but flip-and-rotate and recording stay allowed so the last position can be redone.
    /// </summary>
    [ObservableProperty]
    private bool _isComplete;

    /// <summary>
    /// Percentage 0–100; FlipAndRotateAsync splits it into four 25-point phases.
    /// </summary>
    [ObservableProperty]
    private double _flipRotateProgress;

    /// <summary>
    /// Display strings use "—" to mean no value yet; they are reset by setup and session sync.
    /// </summary>
    [ObservableProperty]
    private string _azPositionDisplay = "—";

    [ObservableProperty]
    private string _deltaAzDisplay = "—";

    [ObservableProperty]
    private string _deltaElDisplay = "—";

    [ObservableProperty]
    private string _alpha3Display = "—";

    [ObservableProperty]
    private string _azSpreadDisplay = "—";

    [ObservableProperty]
    private string _elSpreadDisplay = "—";

    [ObservableProperty]
    private string _azAbsMaxDisplay = "—";

    [ObservableProperty]
    private string _progressDisplay = "—";

    /// <summary>
    /// Blocks a second MoveToNext until a measurement has been recorded at the new azimuth.
    /// </summary>
    [ObservableProperty]
    private bool _hasMovedToNext;

    // ==================== Measurements ====================

    public ObservableCollection<Alpha3Measurement> Measurements { get; } = [];
    /// <summary>
    /// The three plot lists stay index-aligned with Measurements; positions are stored normalized
    /// into (-180, 180] degrees.
    /// </summary>
    public List<double> PlotAzPositions { get; } = [];
    public List<double> PlotAzOffsets { get; } = [];
    public List<double> PlotElOffsets { get; } = [];

    /// <summary>
    /// Raised after the plot lists change (record, reset, reload) so a view can redraw.
    /// </summary>
    public event Action? PlotDataUpdated;

    // ==================== Measurement State ====================

    private double _startAz;
    /// <summary>
    /// Elevation captured at setup; returns to the front pose and moves to the next azimuth use it,
    /// and the flip elevation is derived from it rather than from the current elevation.
    /// </summary>
    private double _startEl;
    /// <summary>
    /// Azimuth in radians of the position under test: re-read from the controller at the start of
    /// each flip-and-rotate, advanced by MoveToNextAsync and stored by RecordMeas.
    /// </summary>
    private double _currentAzRad;
    /// <summary>
    /// Mean autocollimator X/Y of the latest front and back read windows; RecordMeas turns them
    /// into deltas, so they only make sense after a completed flip-and-rotate.
    /// </summary>
    private double _lastFrontX, _lastFrontY, _lastBackX, _lastBackY;
    private int _lastFrontN, _lastBackN;
    private double _lastFrontXStdDev, _lastFrontYStdDev, _lastBackXStdDev, _lastBackYStdDev;
    /// <summary>
    /// Full path created at setup; while it is null WriteCsv writes nothing.
    /// </summary>
    private string? _csvFilePath;
    private string? _csvFileName;
    /// <summary>
    /// Number of azimuth positions, 360 divided by the step.
    /// </summary>
    private int _expectedPositions;
    /// <summary>
    /// True only while RecordToSession pushes results, so a session change raised during that push
    /// doesn't make SyncFromSession wipe and reload the live data.
    /// </summary>
    private bool _suppressSync;
    /// <summary>
    /// Whether the current azimuth already has a recorded measurement; if so RecordMeas replaces
    /// the last entry instead of appending.
    /// </summary>
    private bool _hasRecordedCurrentPosition;

    // ==================== INavigationGuard ====================

    public bool IsNavigationBlocked => IsFlipAndRotateRunning || IsCenteringRunning;

    /// <summary>
    /// When both operations run, the centering message wins.
    /// </summary>
    public string NavigationBlockedReason => IsCenteringRunning
        ? "Center LR to AC is in progress."
        : "Alpha3 flip-and-rotate is in progress.";

    /// <summary>
    /// The cancel commands signal the token passed to the running async command; its catch and
    /// finally blocks then log and clear the running flags.
    /// </summary>
    public void CancelBlockingOperations()
    {
        if (IsCenteringRunning)
            CenterLrToAcCancelCommand.Execute(null);
        if (IsFlipAndRotateRunning)
            FlipAndRotateCancelCommand.Execute(null);
    }

    // ==================== Constructor ====================

    public Alpha3TestsPageViewModel(AutocollimatorModel acModel, PmaSessionService sessionService, IUiService uiService)
    {
        _acModel = acModel;
        _sessionService = sessionService;
        _uiService = uiService;

        // Any session property change resets this page and reloads from the session, unless
        // _suppressSync is set.
        _sessionService.PropertyChanged += (_, _) => SyncFromSession();

        LoadFromConfig();

        // Registering lets the guard service consult IsNavigationBlocked; the CanExecute methods
        // in turn ask whether any other registered guard is blocking.
        _guardService = Host.Services.GetRequiredService<NavigationGuardService>();
        _guardService.Register(this);
    }

    /// <summary>
    /// The CanExecute checks read observable flags that don't refresh the commands on their own, so
    /// this must be called after each state change.
    /// </summary>
    internal void NotifyCommandsCanExecuteChanged()
    {
        SetupTestCommand.NotifyCanExecuteChanged();
        CenterLrToAcCommand.NotifyCanExecuteChanged();
        FlipAndRotateCommand.NotifyCanExecuteChanged();
        RecordMeasCommand.NotifyCanExecuteChanged();
        MoveToNextCommand.NotifyCanExecuteChanged();
    }

    // ==================== Setup Test Command ====================

    [RelayCommand(CanExecute = nameof(CanSetupTest))]
    private async Task SetupTestAsync()
    {
        // The modulus works on doubles: 30 passes (12 positions), 7 fails because 360 % 7 is 3,
        // and 7.5 passes giving 48 positions.
        double stepDeg = StepSizeDeg;
        if (stepDeg < 1 || stepDeg > 90 || 360 % stepDeg != 0)
        {
            Logger.AddStatusMessage($"Invalid step size {stepDeg}°. Must be 1–90° and divide evenly into 360°.", "Alpha3", LogLevel.Error);
            return;
        }

        // Setup aborts after opening the panel; it has to be run again once streaming starts.
        if (!_acModel.IsConnected || !_acModel.IsStreaming)
        {
            Logger.AddStatusMessage("Autocollimator not connected — opening Autocollimator panel.", "Alpha3", LogLevel.Warn);
            _lazyParent.Value.OpenAutocollimator();
            return;
        }

        if (!IsAvailable)
        {
            Logger.AddStatusMessage("LR not available.", "Alpha3", LogLevel.Warn);
            return;
        }

        // Confirmation is only asked when data exists; declining leaves all data and state as they
        // were.
        if (Measurements.Count > 0)
        {
            bool confirmed = await _uiService.ConfirmationDialog("Reset Alpha3 Test", "Existing measurement data will be lost. Are you sure you want to continue?");
            if (!confirmed)
                return;
            Measurements.Clear();
            PlotAzPositions.Clear();
            PlotAzOffsets.Clear();
            PlotElOffsets.Clear();
            PlotDataUpdated?.Invoke();
        }

        // The start pose is the reference for azimuth wrapping in MoveToNextAsync and the fixed
        // elevation for the whole run.
        _startAz = Controller.CurrentPosition.Az;
        _startEl = Controller.CurrentPosition.El;

        if (double.IsNaN(_startAz) || double.IsNaN(_startEl))
        {
            Logger.AddStatusMessage("Alpha3: invalid LR position.", "Alpha3", LogLevel.Error);
            return;
        }

        _currentAzRad = _startAz;
        // E.g. 30° gives 12; validation ensures the division is exact, so the cast loses nothing.
        _expectedPositions = (int)(360.0 / stepDeg);

        _sessionService.UpdateSettingsSnapshot(Options.ToSnapshot());
        string logFolder = _sessionService.GetLogFolder(Controller.HostName);
        // Only the file name is saved into the session results; TryLoadMeasurementsFromCsv later
        // joins it with the session folder.
        _csvFileName = $"Alpha3_{DateTime.Now:yyyyMMdd_HHmmss}.csv";
        _csvFilePath = Path.Combine(logFolder, _csvFileName);

        // The header is written now so the file exists from setup; WriteCsv later rewrites the
        // whole file with the same header.
        await File.WriteAllTextAsync(
            _csvFilePath,
            "AzPosition(deg),AzOffset(mdeg),ElOffset(mdeg),FrontStdDevX(asec),FrontStdDevY(asec),FrontN,BackStdDevX(asec),BackStdDevY(asec),BackN\n");

        // Reset all per-run displays and flags so the previous run's state can't enable commands.
        AzPositionDisplay = $"{RadToDeg(_currentAzRad):F1}";
        DeltaAzDisplay = "—";
        DeltaElDisplay = "—";
        Alpha3Display = "—";
        AzSpreadDisplay = "—";
        ElSpreadDisplay = "—";
        AzAbsMaxDisplay = "—";
        ProgressDisplay = $"0 / {_expectedPositions}";
        Status = TestStatus.Executing;
        IsTestSetUp = true;
        HasPendingResult = false;
        HasMovedToNext = false;
        IsComplete = false;
        _hasRecordedCurrentPosition = false;
        NotifyCommandsCanExecuteChanged();

        Logger.AddStatusMessage($"Alpha3 test initialized. Step={stepDeg}°, {_expectedPositions} positions.", "Alpha3", LogLevel.Info);
    }

    private bool CanSetupTest() =>
        !IsFlipAndRotateRunning && !IsCenteringRunning && !_guardService.IsAnyOtherGuardBlocking(this);

    [RelayCommand(IncludeCancelCommand = true, CanExecute = nameof(CanCenterLrToAc))]
    private async Task CenterLrToAcAsync(CancellationToken ct)
    {
        // The flag is raised before the first await so commands are disabled and navigation is
        // blocked for the whole run.
        IsCenteringRunning = true;
        NotifyCommandsCanExecuteChanged();
        OnPropertyChanged(nameof(IsNavigationBlocked));

        try
        {
            double pos1Az = Controller.CurrentPosition.Az;
            double pos1El = Controller.CurrentPosition.El;

            if (double.IsNaN(pos1Az) || double.IsNaN(pos1El))
                throw new InvalidOperationException("Invalid LR position.");

            // Baseline: mean reading at the current pose, averaged over the configured read time.
            List<AutocollimatorReading> readings1 = await CollectAcReadingsAsync(Options.ReadTimeSec, ct);
            if (readings1.Count == 0)
                throw new InvalidOperationException("No AC readings received.");

            double initialAcX = readings1.Average(r => r.X);
            double initialAcY = readings1.Average(r => r.Y);
            Logger.AddStatusMessage($"Alpha3 center: initial AC offset X={initialAcX:F2} Y={initialAcY:F2} arcsec", "Alpha3", LogLevel.Info);

            // A small fixed offset is added to both axes so the reading's response to a known
            // positive move can be measured.
            await Controller.SetPositionAsync(pos1Az + 4.84813681109536E-05, pos1El + 4.84813681109536E-05);
            ct.ThrowIfCancellationRequested();

            double pos2Az = Controller.CurrentPosition.Az;
            double pos2El = Controller.CurrentPosition.El;

            List<AutocollimatorReading> readings2 = await CollectAcReadingsAsync(Options.ReadTimeSec, ct);
            if (readings2.Count == 0)
                throw new InvalidOperationException("No AC readings received.");

            double perturbedAcX = readings2.Average(r => r.X);
            double perturbedAcY = readings2.Average(r => r.Y);

            // Per axis, +1 if the reading rose with the positive nudge and -1 otherwise; this
            // picks the direction in which each correction is applied.
            int xSign = perturbedAcX > initialAcX ? 1 : -1;
            int ySign = perturbedAcY > initialAcY ? 1 : -1;

            double acX = perturbedAcX;
            double acY = perturbedAcY;

            // Refinement loop: re-drives LR until offset < 1 arcsec or max iterations exceeded.
            for (int iteration = 0; (Math.Abs(acX) > 1.0 || Math.Abs(acY) > 1.0) && iteration < 3; iteration++)
            {
                ct.ThrowIfCancellationRequested();

                // The arcsecond offset is converted to radians by π/648000 and subtracted with the
                // sign; e.g. acX = 5 and xSign = 1 move azimuth by about −2.42e-5 rad.
                double nextAz = pos2Az - xSign * acX * Math.PI / 648000.0;
                double nextEl = pos2El - ySign * acY * Math.PI / 648000.0;

                await Controller.SetPositionAsync(nextAz, nextEl);
                // The next correction starts from the position the controller reports after the
                // move, not from the requested one.
                pos2Az = Controller.CurrentPosition.Az;
                pos2El = Controller.CurrentPosition.El;

                List<AutocollimatorReading> readings = await CollectAcReadingsAsync(Options.ReadTimeSec, ct);
                if (readings.Count == 0)
                    throw new InvalidOperationException("No AC readings received.");

                acX = readings.Average(r => r.X);
                acY = readings.Average(r => r.Y);

                Logger.AddStatusMessage($"Alpha3 center: iteration {iteration + 1}, AC offset X={acX:F2} Y={acY:F2} arcsec", "Alpha3", LogLevel.Info);
            }

            // Convergence requires both offsets below 1 arcsec; ending on the three-iteration
            // limit is reported as a warning, not an error.
            bool converged = Math.Abs(acX) < 1.0 && Math.Abs(acY) < 1.0;
            Logger.AddStatusMessage(converged
                ? "Alpha3: Center LR to AC complete."
                : "Alpha3: Center LR to AC — could not converge within 3 iterations.",
                "Alpha3",
                converged ? LogLevel.Info : LogLevel.Warn);
        }
        catch (OperationCanceledException)
        {
            Logger.AddStatusMessage("Alpha3: Center LR to AC cancelled.", "Alpha3", LogLevel.Warn);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage("Alpha3: Center LR to AC failed: " + ex.Message, "Alpha3", LogLevel.Error);
        }
        finally
        {
            // Runs on success, cancel and failure, so the commands and navigation are always
            // released.
            IsCenteringRunning = false;
            NotifyCommandsCanExecuteChanged();
            OnPropertyChanged(nameof(IsNavigationBlocked));
        }
    }
    /// <summary>
    /// Centering is refused once the test is complete.
    /// </summary>
    private bool CanCenterLrToAc() =>
        IsTestSetUp && !IsFlipAndRotateRunning && !IsCenteringRunning && !IsComplete && !_guardService.IsAnyOtherGuardBlocking(this);

    // ==================== Flip-and-Rotate Command ====================

    [RelayCommand(IncludeCancelCommand = true, CanExecute = nameof(CanFlipAndRotate))]
    private async Task FlipAndRotateAsync(CancellationToken ct)
    {
        // Any previous unrecorded result is dropped as soon as a new run starts.
        IsFlipAndRotateRunning = true;
        FlipRotateProgress = 0;
        HasPendingResult = false;
        NotifyCommandsCanExecuteChanged();
        OnPropertyChanged(nameof(IsNavigationBlocked));

        // Re-reading the azimuth makes the measurement use the actual position, including any
        // change made by centering.
        _currentAzRad = Controller.CurrentPosition.Az;

        // The flip azimuth lies π away on the other side of zero: 0.5 rad gives about −2.64, −0.5
        // gives about 2.64, and exactly 0 gives +π.
        double azFlip = _currentAzRad > 0
            ? _currentAzRad - Math.PI
            : _currentAzRad + Math.PI;
        // E.g. _startEl = 0.1 rad gives elFlip = −(0.1 + π) ≈ −3.24 rad.
        double elFlip = -(_startEl + Math.PI);

        try
        {
            Logger.AddStatusMessage($"Alpha3: dwelling {Options.DwellTimeSec}s at front position", "Alpha3", LogLevel.Info);
            // Progress phases: front dwell 0–25, front read 25–50, flip dwell 50–75, back read
            // 75–100.
            await DelayWithProgressAsync(Options.DwellTimeSec, ct, progressStart: 0, progressEnd: 25);
            ct.ThrowIfCancellationRequested();

            Logger.AddStatusMessage($"Alpha3: reading AC {Options.ReadTimeSec}s (front)", "Alpha3", LogLevel.Info);
            List<AutocollimatorReading> frontReadings = await CollectAcReadingsAsync(Options.ReadTimeSec, ct, progressStart: 25, progressEnd: 50);
            if (frontReadings.Count == 0)
                throw new InvalidOperationException("No AC readings received (front).");

            // Means and sample standard deviations go into fields because RecordMeas, run later by
            // the user, builds the measurement from them.
            _lastFrontX = frontReadings.Average(r => r.X);
            _lastFrontY = frontReadings.Average(r => r.Y);
            _lastFrontN = frontReadings.Count;
            _lastFrontXStdDev = StdDev(frontReadings.Select(r => r.X));
            _lastFrontYStdDev = StdDev(frontReadings.Select(r => r.Y));

            ct.ThrowIfCancellationRequested();
            Logger.AddStatusMessage("Alpha3: moving to flip position", "Alpha3", LogLevel.Info);
            await Controller.SetPositionAsync(azFlip, elFlip);
            ct.ThrowIfCancellationRequested();

            Logger.AddStatusMessage($"Alpha3: dwelling {Options.DwellTimeSec}s at flip position", "Alpha3", LogLevel.Info);
            await DelayWithProgressAsync(Options.DwellTimeSec, ct, progressStart: 50, progressEnd: 75);
            ct.ThrowIfCancellationRequested();

            Logger.AddStatusMessage($"Alpha3: reading AC {Options.ReadTimeSec}s (back)", "Alpha3", LogLevel.Info);
            List<AutocollimatorReading> backReadings = await CollectAcReadingsAsync(Options.ReadTimeSec, ct, progressStart: 75, progressEnd: 100);
            if (backReadings.Count == 0)
                throw new InvalidOperationException("No AC readings received (back).");

            _lastBackX = backReadings.Average(r => r.X);
            _lastBackY = backReadings.Average(r => r.Y);
            _lastBackN = backReadings.Count;
            _lastBackXStdDev = StdDev(backReadings.Select(r => r.X));
            _lastBackYStdDev = StdDev(backReadings.Select(r => r.Y));

            Logger.AddStatusMessage("Alpha3: returning to front position", "Alpha3", LogLevel.Info);
            // The LR returns to the front pose at _startEl before results are published; this move
            // isn't given the token, so it can't be cancelled.
            await Controller.SetPositionAsync(_currentAzRad, _startEl);

            // Arcseconds to millidegrees: divide by 3600 for degrees, then multiply by 1000; e.g.
            // back X 12.6 minus front X 3.6 is 9 arcsec, which is 2.5 mdeg.
            double deltaAzMdeg = (_lastBackX - _lastFrontX) / 3600.0 * 1000.0;
            double deltaElMdeg = (_lastBackY - _lastFrontY) / 3600.0 * 1000.0;

            DeltaAzDisplay = $"{deltaAzMdeg:F2}";
            DeltaElDisplay = $"{deltaElMdeg:F2}";
            HasPendingResult = true;
            FlipRotateProgress = 100;

            Logger.AddStatusMessage($"Alpha3: ΔAz={deltaAzMdeg:F2} mdeg, ΔEl={deltaElMdeg:F2} mdeg", "Alpha3", LogLevel.Info);
        }
        catch (OperationCanceledException)
        {
            Logger.AddStatusMessage("Alpha3 flip-and-rotate cancelled. Returning to front position.", "Alpha3", LogLevel.Warn);
            // A best-effort return to the front pose; its errors are swallowed so the finally
            // block still clears the running state.
            try { await Controller.SetPositionAsync(_currentAzRad, _startEl); } catch { }
            HasPendingResult = false;
        }
        catch (Exception ex)
        {
            // On a non-cancel failure the LR is not moved back.
            Logger.AddStatusMessage("Alpha3 flip-and-rotate error: " + ex.Message, "Alpha3", LogLevel.Error);
            HasPendingResult = false;
        }
        finally
        {
            // Progress returns to 0 on every path, including after success.
            IsFlipAndRotateRunning = false;
            FlipRotateProgress = 0;
            NotifyCommandsCanExecuteChanged();
            OnPropertyChanged(nameof(IsNavigationBlocked));
        }
    }

    /// <summary>
    /// Unlike centering, this remains allowed after completion, so any position can be re-measured
    /// and its record overwritten.
    /// </summary>
    private bool CanFlipAndRotate() =>
        IsTestSetUp && !IsFlipAndRotateRunning && !IsCenteringRunning && !_guardService.IsAnyOtherGuardBlocking(this);

    // ==================== Record Meas Command ====================

    [RelayCommand(CanExecute = nameof(CanRecordMeas))]
    private void RecordMeas()
    {
        // Same conversion as FlipAndRotateAsync, recomputed from the stored means rather than from
        // the display strings.
        double deltaAzMdeg = (_lastBackX - _lastFrontX) / 3600.0 * 1000.0;
        double deltaElMdeg = (_lastBackY - _lastFrontY) / 3600.0 * 1000.0;
        double currentAzDeg = RadToDeg(_currentAzRad);

        Alpha3Measurement measurement = new()
        {
            AzPositionDeg = currentAzDeg,
            AzOffsetMdeg = deltaAzMdeg,
            ElOffsetMdeg = deltaElMdeg,
            FrontN = _lastFrontN,
            FrontXStdDev = _lastFrontXStdDev,
            FrontYStdDev = _lastFrontYStdDev,
            BackN = _lastBackN,
            BackXStdDev = _lastBackXStdDev,
            BackYStdDev = _lastBackYStdDev
        };

        // The flag is set only after a record and cleared by moving or syncing, so on overwrite
        // every collection has a last element to replace, keeping all four aligned.
        bool wasOverwrite = _hasRecordedCurrentPosition;

        if (wasOverwrite)
        {
            Measurements[Measurements.Count - 1] = measurement;
            PlotAzPositions[PlotAzPositions.Count - 1] = NormalizeAngleDeg(currentAzDeg);
            PlotAzOffsets[PlotAzOffsets.Count - 1] = deltaAzMdeg;
            PlotElOffsets[PlotElOffsets.Count - 1] = deltaElMdeg;
        }
        else
        {
            Measurements.Add(measurement);
            PlotAzPositions.Add(NormalizeAngleDeg(currentAzDeg));
            PlotAzOffsets.Add(deltaAzMdeg);
            PlotElOffsets.Add(deltaElMdeg);
        }

        // Order matters: plots redraw, statistics update, the CSV is rewritten, and then the
        // session receives the new summary.
        PlotDataUpdated?.Invoke();
        UpdateStatistics();
        WriteCsv();

        ProgressDisplay = $"{Measurements.Count} / {_expectedPositions}";
        HasPendingResult = false;
        HasMovedToNext = false;
        _hasRecordedCurrentPosition = true;

        Logger.AddStatusMessage(
            wasOverwrite
                ? $"Alpha3: overwrote position {Measurements.Count}/{_expectedPositions} at Az={currentAzDeg:F1}°"
                : $"Alpha3: recorded position {Measurements.Count}/{_expectedPositions} at Az={currentAzDeg:F1}°",
            "Alpha3",
            LogLevel.Info);

        // Completion is logged only on the first transition; later overwrites at the final
        // position keep IsComplete because the count is still at least the expected number.
        bool wasComplete = IsComplete;
        if (Measurements.Count >= _expectedPositions)
        {
            IsComplete = true;
            Status = TestStatus.Complete;
            if (!wasComplete)
                Logger.AddStatusMessage("Alpha3 measurements complete. Alpha3=" + Alpha3Display + " mdeg", "Alpha3", LogLevel.Info);
        }

        RecordToSession();
        NotifyCommandsCanExecuteChanged();
    }

    /// <summary>
    /// Only a pending result is needed; recording doesn't check IsTestSetUp.
    /// </summary>
    private bool CanRecordMeas() => HasPendingResult && !IsFlipAndRotateRunning && !IsCenteringRunning;

    // ==================== Move To Next Command ====================

    [RelayCommand(CanExecute = nameof(CanMoveToNext))]
    private async Task MoveToNextAsync()
    {
        // E.g. 30° becomes about 0.5236 rad.
        double stepRad = StepSizeDeg * (Math.PI / 180.0);
        double nextAzRad = _currentAzRad + stepRad;

        // Wraps to stay within about 185° of the start: with start 0 and step 30, positions go 0,
        // 30 … 180, then 210 exceeds 185 and becomes −150, then −120 … −30, giving 12 positions.
        if (RadToDeg(nextAzRad) > RadToDeg(_startAz) + 185)
            nextAzRad -= 2.0 * Math.PI;

        Logger.AddStatusMessage($"Alpha3: moving to Az={RadToDeg(nextAzRad):F1}°", "Alpha3", LogLevel.Info);
        try
        {
            // State changes only after a successful move; on failure _currentAzRad keeps the old
            // azimuth and the command stays available.
            await Controller.SetPositionAsync(nextAzRad, _startEl);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage("Alpha3: move to next position failed: " + ex.Message, "Alpha3", LogLevel.Error);
            return;
        }
        _currentAzRad = nextAzRad;

        AzPositionDisplay = $"{RadToDeg(_currentAzRad):F1}";
        DeltaAzDisplay = "—";
        DeltaElDisplay = "—";
        HasMovedToNext = true;
        // Cleared so the next RecordMeas appends a new row instead of overwriting.
        _hasRecordedCurrentPosition = false;
        NotifyCommandsCanExecuteChanged();
    }

    /// <summary>
    /// Moving needs at least one recorded position, no unrecorded result, and no earlier move that
    /// still lacks a record.
    /// </summary>
    private bool CanMoveToNext() =>
        IsTestSetUp && !IsFlipAndRotateRunning && !IsCenteringRunning && !HasPendingResult && !IsComplete
        && !HasMovedToNext && Measurements.Count > 0;

    // ==================== Statistics ====================

    private void UpdateStatistics()
    {
        if (Measurements.Count == 0) return;

        List<double> azOffsets = Measurements.Select(m => m.AzOffsetMdeg).ToList();
        List<double> elOffsets = Measurements.Select(m => m.ElOffsetMdeg).ToList();

        // Alpha3 is half the mean azimuth offset: offsets 2, 3 and 4 mdeg give mean 3 and Alpha3
        // 1.50; spread is max minus min (2.00); abs-max of −5 and 3 is 5.
        double alpha3 = azOffsets.Average() / 2.0;
        double azSpread = azOffsets.Max() - azOffsets.Min();
        double elSpread = elOffsets.Max() - elOffsets.Min();
        double azAbsMax = azOffsets.Max(Math.Abs);

        Alpha3Display = $"{alpha3:F2}";
        AzSpreadDisplay = $"{azSpread:F2}";
        ElSpreadDisplay = $"{elSpread:F2}";
        AzAbsMaxDisplay = $"{azAbsMax:F2}";
    }

    // ==================== CSV ====================

    private void WriteCsv()
    {
        if (_csvFilePath == null) return;
        try
        {
            // The whole file is rebuilt on every record, so an overwritten position replaces its
            // row. Invariant culture keeps '.' as the decimal point, matching the parser in
            // TryLoadMeasurementsFromCsv.
            StringBuilder sb = new();
            sb.Append("AzPosition(deg),AzOffset(mdeg),ElOffset(mdeg),FrontStdDevX(asec),FrontStdDevY(asec),FrontN,BackStdDevX(asec),BackStdDevY(asec),BackN\n");
            for (int i = 0; i < Measurements.Count; i++)
            {
                Alpha3Measurement row = Measurements[i];
                sb.Append(CultureInfo.InvariantCulture, $"{row.AzPositionDeg:F2},{row.AzOffsetMdeg:F4},{row.ElOffsetMdeg:F4},{row.FrontXStdDev:F6},{row.FrontYStdDev:F6},{row.FrontN},{row.BackXStdDev:F6},{row.BackYStdDev:F6},{row.BackN}\n");
            }
            File.WriteAllText(_csvFilePath, sb.ToString());
        }
        catch (Exception ex)
        {
            // A write failure is only logged as a warning; the in-memory measurements stay intact.
            Logger.AddStatusMessage("Alpha3: CSV write error: " + ex.Message, "Alpha3", LogLevel.Warn);
        }
    }

    // ==================== Async Helpers ====================

    private async Task DelayWithProgressAsync(int seconds, CancellationToken ct, double progressStart = 0, double progressEnd = 100)
    {
        // Waits in 250 ms ticks, updating progress before each one; e.g. 1 s gives progress at 0,
        // 25, 50 and 75 % of the range, then the end value. Zero seconds skips waiting. Time is
        // counted in ticks, not measured.
        double totalMs = seconds * 1000.0;
        double elapsed = 0;
        while (elapsed < totalMs)
        {
            FlipRotateProgress = progressStart + (progressEnd - progressStart) * (elapsed / totalMs);
            // Cancellation makes this throw an OperationCanceledException subtype, which the
            // calling commands catch.
            await Task.Delay(250, ct);
            elapsed += 250;
        }
        FlipRotateProgress = progressEnd;
    }

    private async Task<List<AutocollimatorReading>> CollectAcReadingsAsync(
        int seconds,
        CancellationToken ct,
        double progressStart = 0,
        double progressEnd = 100)
    {
        // Readings arrive through the event during the delay; the count depends on the stream rate
        // and may be zero, which every caller checks.
        List<AutocollimatorReading> readings = [];
        EventHandler<AutocollimatorReading>? handler = (_, r) => readings.Add(r);
        _acModel.ReadingReceived += handler;
        try
        {
            await DelayWithProgressAsync(seconds, ct, progressStart, progressEnd);
        }
        finally
        {
            // Unsubscribing in finally means no handler stays attached after a cancel or failure.
            _acModel.ReadingReceived -= handler;
        }
        return readings;
    }

    // ==================== Utility ====================

    private static double RadToDeg(double rad) => rad * (180.0 / Math.PI);

    /// <summary>
    /// Brings the angle into (-180, 180]: 190 becomes −170, and −180 becomes 180.
    /// </summary>
    private static double NormalizeAngleDeg(double deg)
    {
        while (deg > 180) deg -= 360;
        while (deg <= -180) deg += 360;
        return deg;
    }

    /// <summary>
    /// Sample standard deviation with n − 1; fewer than two values give 0. E.g. 1, 2, 3 have mean
    /// 2, squared sum 2, and result √(2/2) = 1.
    /// </summary>
    private static double StdDev(IEnumerable<double> values)
    {
        List<double> list = values.ToList();
        if (list.Count < 2) return 0;
        double mean = list.Average();
        double sumSq = list.Sum(v => (v - mean) * (v - mean));
        return Math.Sqrt(sumSq / (list.Count - 1));
    }

    // ==================== Session Sync ====================

    private void SyncFromSession()
    {
        if (_suppressSync) return;

        // All live state is reset before reloading; IsTestSetUp stays false afterwards, so loaded
        // data can be viewed but further measuring needs a new setup.
        Measurements.Clear();
        PlotAzPositions.Clear();
        PlotAzOffsets.Clear();
        PlotElOffsets.Clear();
        _hasRecordedCurrentPosition = false;

        Status = TestStatus.NotExecuted;
        IsTestSetUp = false;
        HasPendingResult = false;
        IsComplete = false;
        Alpha3Display = "—";
        AzSpreadDisplay = "—";
        ElSpreadDisplay = "—";
        AzAbsMaxDisplay = "—";
        AzPositionDisplay = "—";
        DeltaAzDisplay = "—";
        DeltaElDisplay = "—";
        ProgressDisplay = "—";

        // With no active session the page stays in its reset state.
        if (!_sessionService.IsSessionActive) return;

        Alpha3Results? results = _sessionService.ActiveSession!.Alpha3;
        if (results == null) return;

        Status = results.Status;

        if (results.Alpha3Mdeg.HasValue)
            Alpha3Display = $"{results.Alpha3Mdeg.Value:F2}";
        if (results.AzSpreadMdeg.HasValue)
            AzSpreadDisplay = $"{results.AzSpreadMdeg.Value:F2}";
        if (results.ElSpreadMdeg.HasValue)
            ElSpreadDisplay = $"{results.ElSpreadMdeg.Value:F2}";
        if (results.AzAbsMaxMdeg.HasValue)
            AzAbsMaxDisplay = $"{results.AzAbsMaxMdeg.Value:F2}";
        // The expected count is recomputed from the saved step size, e.g. 30° gives "n / 12".
        ProgressDisplay = $"{results.PositionsMeasured} / {(int)(360.0 / results.StepSizeDeg)}";

        if (results.Status == TestStatus.Complete)
            IsComplete = true;

        TryLoadMeasurementsFromCsv(results.CsvFileName);

        PlotDataUpdated?.Invoke();
        NotifyCommandsCanExecuteChanged();
    }

    /// <summary>
    /// Rebuilds measurements and plot lists from the saved CSV. Lines starting with '%' and the
    /// header are skipped, lines with fewer than three fields are ignored, and missing optional
    /// columns default to 0. Any parse error stops loading silently, keeping the rows read so far.
    /// </summary>
    private void TryLoadMeasurementsFromCsv(string? csvFileName)
    {
        if (csvFileName == null) return;
        string? sessionFolder = _sessionService.ActiveSession?.SessionFolder;
        if (sessionFolder == null) return;

        string csvPath = Path.Combine(sessionFolder, csvFileName);
        if (!File.Exists(csvPath)) return;

        try
        {
            foreach (string line in File.ReadLines(csvPath))
            {
                if (line.StartsWith('%') || line.StartsWith("AzPosition")) continue;
                string[] parts = line.Split(',');
                if (parts.Length < 3) continue;

                // Parsed with invariant culture to match how WriteCsv formats the numbers.
                double azDeg = double.Parse(parts[0], CultureInfo.InvariantCulture);
                double azOffset = double.Parse(parts[1], CultureInfo.InvariantCulture);
                double elOffset = double.Parse(parts[2], CultureInfo.InvariantCulture);
                PlotAzPositions.Add(NormalizeAngleDeg(azDeg));
                PlotAzOffsets.Add(azOffset);
                PlotElOffsets.Add(elOffset);
                Measurements.Add(new Alpha3Measurement
                {
                    AzPositionDeg = azDeg,
                    AzOffsetMdeg = azOffset,
                    ElOffsetMdeg = elOffset,
                    FrontXStdDev = parts.Length > 3 ? double.Parse(parts[3], CultureInfo.InvariantCulture) : 0,
                    FrontYStdDev = parts.Length > 4 ? double.Parse(parts[4], CultureInfo.InvariantCulture) : 0,
                    FrontN = parts.Length > 5 ? int.Parse(parts[5], CultureInfo.InvariantCulture) : 0,
                    BackXStdDev = parts.Length > 6 ? double.Parse(parts[6], CultureInfo.InvariantCulture) : 0,
                    BackYStdDev = parts.Length > 7 ? double.Parse(parts[7], CultureInfo.InvariantCulture) : 0,
                    BackN = parts.Length > 8 ? int.Parse(parts[8], CultureInfo.InvariantCulture) : 0,
                });
            }
        }
        catch { }
    }

    private void RecordToSession()
    {
        if (!_sessionService.IsSessionActive) return;

        List<double> azOffsets = Measurements.Select(m => m.AzOffsetMdeg).ToList();
        List<double> elOffsets = Measurements.Select(m => m.ElOffsetMdeg).ToList();
        // Per-position stability is the mean of the front and back standard deviations; these are
        // then averaged over all positions.
        List<double> xStdDevs = Measurements.Select(m => (m.FrontXStdDev + m.BackXStdDev) / 2.0).ToList();
        List<double> yStdDevs = Measurements.Select(m => (m.FrontYStdDev + m.BackYStdDev) / 2.0).ToList();

        // Suppression brackets the update, and finally clears it even if the update throws.
        _suppressSync = true;
        try
        {
            // Status is saved as Complete when IsComplete, Executing when any measurement exists,
            // otherwise NotExecuted; the statistics repeat UpdateStatistics' formulas over the
            // same data.
            _sessionService.UpdateAlpha3Results(new Alpha3Results
            {
                Alpha3Mdeg = azOffsets.Average() / 2.0,
                AzSpreadMdeg = azOffsets.Max() - azOffsets.Min(),
                ElSpreadMdeg = elOffsets.Max() - elOffsets.Min(),
                AzAbsMaxMdeg = azOffsets.Max(Math.Abs),
                TestStabilityXAsec = xStdDevs.Average(),
                TestStabilityYAsec = yStdDevs.Average(),
                StepSizeDeg = StepSizeDeg,
                PositionsMeasured = Measurements.Count,
                CsvFileName = _csvFileName,
                Status = IsComplete ? TestStatus.Complete : Measurements.Count > 0 ? TestStatus.Executing : TestStatus.NotExecuted,
            });
        }
        finally { _suppressSync = false; }
    }

    /// <summary>
    /// A configured step size replaces the default 30; a missing config or any load error keeps the
    /// default.
    /// </summary>
    private void LoadFromConfig()
    {
        try
        {
            PmaTestsConfig? config = PmaTestsConfig.TryLoad();
            if (config?.Alpha3 != null)
                StepSizeDeg = config.Alpha3.StepSizeDeg;
        }
        catch { }
    }
}
