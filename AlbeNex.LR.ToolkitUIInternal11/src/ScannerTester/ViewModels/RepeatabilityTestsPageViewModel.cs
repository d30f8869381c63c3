/*
 * Runs two autocollimator-based repeatability tests on the LR and shows their progress and
 * statistics. The home test homes Az, then El, then returns to a captured start position on each
 * iteration. The random test instead moves to a random offset and back. After returning, both
 * tests dwell, then record autocollimator readings and LR scan points over a timed pause, write
 * one CSV row, and refresh the displayed statistics. On completion each test replaces its result
 * in the active session and saves it. Run All chains the two tests under one token, and the three
 * running flags drive both the commands' CanExecute checks and the navigation guard.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.ViewModels;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

internal partial class RepeatabilityTestsPageViewModel : ControllerViewModel, INavigationAware, INavigationGuard
{
    #region Dependencies

    /// <summary>
    /// The parent is resolved from the host's service provider on first access, not in the
    /// constructor. Logger, Options and the autocollimator panel call all go through it.
    /// </summary>
    private readonly Lazy<ScannerTesterPageViewModel> _lazyParent = new(() => Host.Services.GetRequiredService<ScannerTesterPageViewModel>());
    private readonly AutocollimatorModel _acModel;
    private readonly PmaSessionService _sessionService;
    private readonly NavigationGuardService _guardService;

    /// <summary>
    /// Status messages go to the parent page, which serves as the logger.
    /// </summary>
    private IScannerTesterLogger Logger => _lazyParent.Value;
    /// <summary>
    /// Dwell and read times are read from the parent's options at every use, not copied once at the
    /// start of a run.
    /// </summary>
    private TestOptions Options => _lazyParent.Value.Options;

    #endregion

    #region INavigationGuard

    /// <summary>
    /// True while any of the three runs is active. Because it is computed, each run method raises
    /// its change notification by hand whenever it sets or clears a flag.
    /// </summary>
    public bool IsNavigationBlocked => IsRunningAll || IsHomeRunning || IsRandomRunning;
    public string? NavigationBlockedReason => "A repeatability test is currently running.";

    /// <summary>
    /// Requests cancellation through all three generated cancel commands. A running test then
    /// unwinds through its cancellation path, which tries to move the LR back to its start
    /// position.
    /// </summary>
    public void CancelBlockingOperations()
    {
        RunAllCancelCommand.Execute(null);
        RunHomeRepeatCancelCommand.Execute(null);
        RunRandomRepeatCancelCommand.Execute(null);
    }

    /// <summary>
    /// Each CanExecute depends on all three running flags and on other registered guards, so all
    /// three commands are refreshed together whenever one flag changes.
    /// </summary>
    internal void NotifyRunCommandsCanExecuteChanged()
    {
        RunAllCommand.NotifyCanExecuteChanged();
        RunHomeRepeatCommand.NotifyCanExecuteChanged();
        RunRandomRepeatCommand.NotifyCanExecuteChanged();
    }

    #endregion

    #region Auto-scroll event

    /// <summary>
    /// Raised with "Home" or "Random" just before Run All starts that phase. Single-test runs do
    /// not raise it.
    /// </summary>
    public event Action<string>? ScrollToTestRequested;

    #endregion

    #region Observable state

    /// <summary>
    /// Every CanExecute refuses to start a run while any of these three flags is set.
    /// </summary>
    [ObservableProperty] private bool isRunningAll;
    [ObservableProperty] private bool isHomeRunning;
    [ObservableProperty] private bool isRandomRunning;
    /// <summary>
    /// Run All progress moves in fixed steps: 0 at start, 50 after the home test, 100 after the
    /// random test.
    /// </summary>
    [ObservableProperty] private double masterProgressPercent;
    /// <summary>
    /// Step progress spans one iteration's dwell plus read, while iteration progress spans the
    /// whole loop.
    /// </summary>
    [ObservableProperty] private double homeStepProgress;
    [ObservableProperty] private double homeIterationProgress;
    [ObservableProperty] private double randomStepProgress;
    [ObservableProperty] private double randomIterationProgress;
    [ObservableProperty] private string statusText = string.Empty;

    // Home Repeatability parameters
    [ObservableProperty] private int homeIterations = 10;
    [ObservableProperty] private TestStatus homeStatus = TestStatus.NotExecuted;
    /// <summary>
    /// Stat strings hold the dash placeholder until a value exists. Values are kept in arcseconds
    /// and shown after Angle.ArcsecToUrad with three decimals.
    /// </summary>
    [ObservableProperty] private string homeXMean = "—";
    [ObservableProperty] private string homeYMean = "—";
    [ObservableProperty] private string homeXStd = "—";
    [ObservableProperty] private string homeYStd = "—";
    [ObservableProperty] private string homeAzMean = "—";
    [ObservableProperty] private string homeElMean = "—";
    [ObservableProperty] private string homeAzStd = "—";
    [ObservableProperty] private string homeElStd = "—";

    /// <summary>
    /// Stays false until the test has been started or restored from a session. OnHomeStatusChanged
    /// raises its notification.
    /// </summary>
    public bool ShowHomeStats => HomeStatus != TestStatus.NotExecuted;

    partial void OnHomeStatusChanged(TestStatus value) => OnPropertyChanged(nameof(ShowHomeStats));

    // Random Repeatability parameters
    [ObservableProperty] private int randomIterations = 10;
    [ObservableProperty] private TestStatus randomStatus = TestStatus.NotExecuted;
    /// <summary>
    /// Selects which axes the random test moves. Az or Dual draws an azimuth offset, El or Dual
    /// draws an elevation offset, and an unselected axis gets an offset of 0.
    /// </summary>
    [ObservableProperty] private RepeatMotionType randomMotionType = RepeatMotionType.Dual;
    /// <summary>
    /// Bounds are offsets in radians relative to the start position, not absolute targets. Config
    /// values arrive in degrees and are converted in LoadConfigDefaults.
    /// </summary>
    [ObservableProperty] private double randomMinAzRad = -Math.PI;
    [ObservableProperty] private double randomMaxAzRad = Math.PI;
    [ObservableProperty] private double randomMinElRad = -2.5 * Math.PI;
    [ObservableProperty] private double randomMaxElRad = 1.5 * Math.PI;
    [ObservableProperty] private string randomXMean = "—";
    [ObservableProperty] private string randomYMean = "—";
    [ObservableProperty] private string randomXStd = "—";
    [ObservableProperty] private string randomYStd = "—";
    [ObservableProperty] private string randomAzMean = "—";
    [ObservableProperty] private string randomElMean = "—";
    [ObservableProperty] private string randomAzStd = "—";
    [ObservableProperty] private string randomElStd = "—";

    public bool ShowRandomStats => RandomStatus != TestStatus.NotExecuted;

    partial void OnRandomMotionTypeChanged(RepeatMotionType value) => OnPropertyChanged(nameof(RandomMotionTypeIndex));
    /// <summary>
    /// Exposes RandomMotionType as its underlying integer. The setter casts back, and the enum's
    /// change hook raises the index notification when the enum itself is set.
    /// </summary>
    public int RandomMotionTypeIndex
    {
        get => (int)RandomMotionType;
        set { RandomMotionType = (RepeatMotionType)value; OnPropertyChanged(); }
    }
    partial void OnRandomStatusChanged(TestStatus value) => OnPropertyChanged(nameof(ShowRandomStats));

    #endregion

    /// <summary>
    /// Subscribes to the session service so result fields follow it. Config defaults are loaded
    /// before the page registers itself as a navigation guard.
    /// </summary>
    public RepeatabilityTestsPageViewModel(AutocollimatorModel acModel, PmaSessionService sessionService)
    {
        _acModel = acModel;
        _sessionService = sessionService;
        // A change to any property of the session service triggers a full resync, not only a
        // change of the active session.
        _sessionService.PropertyChanged += (_, _) => SyncFromSession();
        LoadConfigDefaults();
        _guardService = Host.Services.GetRequiredService<NavigationGuardService>();
        _guardService.Register(this);
    }

    private void LoadConfigDefaults()
    {
        // A missing config, or one without a Repeatability section, leaves the field initialisers
        // in place. Degree bounds become radians, e.g. 90 × π / 180 ≈ 1.5708 rad.
        var cfg = PmaTestsConfig.TryLoad();
        if (cfg?.Repeatability is { } rc)
        {
            HomeIterations = rc.HomeRepeat.Iterations;
            RandomIterations = rc.RandomRepeat.Iterations;
            RandomMotionType = rc.RandomRepeat.MotionType;
            RandomMinAzRad = rc.RandomRepeat.MinAzDeg * Math.PI / 180.0;
            RandomMaxAzRad = rc.RandomRepeat.MaxAzDeg * Math.PI / 180.0;
            RandomMinElRad = rc.RandomRepeat.MinElDeg * Math.PI / 180.0;
            RandomMaxElRad = rc.RandomRepeat.MaxElDeg * Math.PI / 180.0;
        }
    }

    // === Run All ===
    [RelayCommand(CanExecute = nameof(CanRunAll), IncludeCancelCommand = true)]
    private async Task RunAllAsync(CancellationToken ct)
    {
        // Progress is reset and the flag and commands are refreshed before the first await, so the
        // run commands disable at once.
        IsRunningAll = true;
        MasterProgressPercent = 0;
        NotifyRunCommandsCanExecuteChanged();
        OnPropertyChanged(nameof(IsNavigationBlocked));
        try
        {
            ScrollToTestRequested?.Invoke("Home");
            // The core methods catch their own non-cancellation errors and record Error status. A
            // failed home test therefore still lets Run All go on to the random test, and only
            // cancellation reaches the catch below.
            await RunHomeRepeatCoreAsync(ct);
            MasterProgressPercent = 50;
            // Catches a cancel that arrived after the home test returned without throwing, e.g.
            // when it stopped at a failed prerequisite check.
            ct.ThrowIfCancellationRequested();
            ScrollToTestRequested?.Invoke("Random");
            await RunRandomRepeatCoreAsync(ct);
            MasterProgressPercent = 100;
        }
        catch (OperationCanceledException)
        {
            StatusText = "Run All cancelled.";
            Logger.AddStatusMessage("Repeatability Run All cancelled.", "Repeatability", LogLevel.Warning);
        }
        finally
        {
            // Cleared whether the run completed, was cancelled or failed, so the run commands
            // become available again.
            IsRunningAll = false;
            NotifyRunCommandsCanExecuteChanged();
            OnPropertyChanged(nameof(IsNavigationBlocked));
        }
    }

    /// <summary>
    /// Also refused while another registered guard reports that it is blocking.
    /// </summary>
    private bool CanRunAll() => !IsRunningAll && !IsHomeRunning && !IsRandomRunning
        && !_guardService.IsAnyOtherGuardBlocking(this);

    // === Home Repeatability ===
    [RelayCommand(CanExecute = nameof(CanRunHome), IncludeCancelCommand = true)]
    private async Task RunHomeRepeatAsync(CancellationToken ct)
    {
        IsHomeRunning = true;
        NotifyRunCommandsCanExecuteChanged();
        OnPropertyChanged(nameof(IsNavigationBlocked));
        try
        {
            // Cancellation is swallowed here because the core has already set Stopped status,
            // logged it and tried to return to start.
            await RunHomeRepeatCoreAsync(ct);
        }
        catch (OperationCanceledException) { }
        finally
        {
            IsHomeRunning = false;
            NotifyRunCommandsCanExecuteChanged();
            OnPropertyChanged(nameof(IsNavigationBlocked));
        }
    }

    private bool CanRunHome() => !IsRunningAll && !IsHomeRunning && !IsRandomRunning
        && !_guardService.IsAnyOtherGuardBlocking(this);

    /// <summary>
    /// Returns early without touching HomeStatus when prerequisites fail. Otherwise it snapshots
    /// the settings, resets the display, captures the start position, opens the CSV and runs
    /// HomeIterations cycles of home Az, home El, return, dwell and read.
    /// </summary>
    private async Task RunHomeRepeatCoreAsync(CancellationToken ct)
    {
        if (!CheckPrerequisites("Home Repeat")) return;

        // Options are copied into the session as a settings snapshot before any status change.
        _sessionService.UpdateSettingsSnapshot(Options.ToSnapshot());

        HomeStatus = TestStatus.Executing;
        HomeXMean = HomeYMean = HomeXStd = HomeYStd = HomeAzMean = HomeElMean = HomeAzStd = HomeElStd = "—";
        HomeStepProgress = 0;
        HomeIterationProgress = 0;

        // The captured position is the reference for every return move and for the LR error
        // columns. A NaN on either axis ends the test as Error before any file is created.
        double startAz = Controller.CurrentPosition.Az;
        double startEl = Controller.CurrentPosition.El;

        if (double.IsNaN(startAz) || double.IsNaN(startEl))
        {
            Logger.AddStatusMessage("Home Repeat: invalid LR position.", "Repeatability", LogLevel.Error);
            HomeStatus = TestStatus.Error;
            return;
        }

        // One CSV per run goes into the host's log folder, named with the local start time to the
        // second.
        var folder = _sessionService.GetLogFolder(Controller.HostName);
        var csvFileName = $"HomeRepeat_{DateTime.Now:yyyyMMdd_HHmmss}.csv";
        var csvPath = Path.Combine(folder, csvFileName);
        var writer = new StreamWriter(csvPath);
        await writer.WriteLineAsync("Iteration,X(asec),StdDevX(asec),Y(asec),StdDevY(asec),AcN,ErrAz(asec),ErrEl(asec),StdDevAz(asec),StdDevEl(asec),LrN");

        // Per-iteration values collected across the run: AC means, LR errors, LR spreads and AC
        // spreads. They feed the live stats and the saved result.
        var allX = new List<double>();
        var allY = new List<double>();
        var allAz = new List<double>();
        var allEl = new List<double>();
        var allAzStd = new List<double>();
        var allElStd = new List<double>();
        var allXStd = new List<double>();
        var allYStd = new List<double>();

        try
        {
            for (int i = 0; i < HomeIterations; i++)
            {
                ct.ThrowIfCancellationRequested();
                // Set at the start of each iteration: with i = 3 of 10, it shows 30% while
                // iteration 4 runs. It reaches 100 only after the loop.
                HomeIterationProgress = 100.0 * i / HomeIterations;
                StatusText = $"Home Repeat: iteration {i + 1}/{HomeIterations} — homing";
                Logger.AddStatusMessage($"Home Repeat {i + 1}/{HomeIterations}: homing Az...", "Repeatability");

                // Az is homed before El. A failed response throws InvalidOperationException, which
                // the generic catch turns into Error status, ending the loop.
                var azResp = await Controller.HomeAsync(new HomeRequest(HomeCommand.HomeAz));
                if (!azResp.Success) throw new InvalidOperationException($"Home Repeat iteration {i + 1}: Az homing failed.");
                ct.ThrowIfCancellationRequested();
                Logger.AddStatusMessage($"Home Repeat {i + 1}/{HomeIterations}: homing El...", "Repeatability");

                var elResp = await Controller.HomeAsync(new HomeRequest(HomeCommand.HomeEl));
                if (!elResp.Success) throw new InvalidOperationException($"Home Repeat iteration {i + 1}: El homing failed.");
                ct.ThrowIfCancellationRequested();

                StatusText = $"Home Repeat: iteration {i + 1}/{HomeIterations} — returning to start";
                Logger.AddStatusMessage($"Home Repeat {i + 1}/{HomeIterations}: returning to start position...", "Repeatability");
                // Returning to the captured start means every reading is taken at the same
                // commanded position.
                await Controller.SetPositionAsync(startAz, startEl);
                ct.ThrowIfCancellationRequested();

                // Dwell: 0→dwellEnd percent of step bar
                double dwellEnd = 100.0 * Options.DwellTimeSec / (Options.DwellTimeSec + Options.ReadTimeSec);
                StatusText = $"Home Repeat: iteration {i + 1}/{HomeIterations} — dwelling {Options.DwellTimeSec}s";
                Logger.AddStatusMessage($"Home Repeat {i + 1}/{HomeIterations}: dwelling {Options.DwellTimeSec}s", "Repeatability");
                await DelayWithProgressAsync(p => HomeStepProgress = p, Options.DwellTimeSec, ct, 0, dwellEnd);

                // Data collection: dwellEnd→100 percent
                StatusText = $"Home Repeat: iteration {i + 1}/{HomeIterations} — reading {Options.ReadTimeSec}s";
                Logger.AddStatusMessage($"Home Repeat {i + 1}/{HomeIterations}: recording AC + LR position {Options.ReadTimeSec}s", "Repeatability");
                HomeStepProgress = dwellEnd;
                // AC readings and LR scan points are recorded concurrently for ReadTimeSec.
                var (readings, lrPoints) = await CollectReadingsWithLrAsync(
                    Options.ReadTimeSec, ct,
                    p => HomeStepProgress = p, dwellEnd, 100);
                HomeStepProgress = 100;

                // An iteration with no AC reading throws and ends the run as Error. LR points are
                // optional.
                if (readings.Count == 0) throw new InvalidOperationException("No autocollimator readings received.");

                double xMean = readings.Average(r => r.X);
                double yMean = readings.Average(r => r.Y);
                allX.Add(xMean); allY.Add(yMean);

                double? azErr = null, elErr = null, azStd = null, elStd = null;
                if (lrPoints.Count > 0)
                {
                    // LR error is the mean recorded position minus the start, in arcseconds. For
                    // example, a mean 1e-6 rad above start gives about 0.206 arcsec.
                    double lrAzAvg = lrPoints.Average(p => p.Az);
                    double lrElAvg = lrPoints.Average(p => p.El);
                    azErr = RadToArcsec(lrAzAvg - startAz);
                    elErr = RadToArcsec(lrElAvg - startEl);
                    allAz.Add(azErr.Value); allEl.Add(elErr.Value);

                    // LR spread needs at least two points. With a single point the spread columns
                    // stay null.
                    if (lrPoints.Count >= 2)
                    {
                        azStd = RadToArcsec(StdDev(lrPoints.Select(p => p.Az).ToList()));
                        elStd = RadToArcsec(StdDev(lrPoints.Select(p => p.El).ToList()));
                        allAzStd.Add(azStd.Value); allElStd.Add(elStd.Value);
                    }
                }

                if (writer != null)
                {
                    // With fewer than two readings the CSV gets 0 for AC spread, but those zeros
                    // are not added to the stability lists.
                    double xStdIter = readings.Count >= 2 ? StdDev(readings.Select(r => r.X).ToList()) : 0;
                    double yStdIter = readings.Count >= 2 ? StdDev(readings.Select(r => r.Y).ToList()) : 0;
                    if (readings.Count >= 2) { allXStd.Add(xStdIter); allYStd.Add(yStdIter); }
                    // Invariant formatting keeps '.' as the decimal mark so it cannot clash with
                    // the comma separator. Null LR values format as empty fields.
                    await writer.WriteLineAsync(FormattableString.Invariant($"{i + 1},{xMean:F4},{xStdIter:F4},{yMean:F4},{yStdIter:F4},{readings.Count},{azErr:F4},{elErr:F4},{azStd:F4},{elStd:F4},{lrPoints.Count}"));
                }

                // Stats refresh after every iteration, so partial results show during the run and
                // remain after a stop or error.
                UpdateHomeStats(allX, allY, allAz, allEl);
            }

            // Reached only when all iterations finish. The result is saved to the session only on
            // this path.
            HomeIterationProgress = 100;
            HomeStepProgress = 100;
            HomeStatus = TestStatus.Complete;
            StatusText = "Home Repeat complete.";
            Logger.AddStatusMessage($"Home Repeat complete: X mean={allX.Average():F3}\", std={StdDev(allX):F3}\"; Y mean={allY.Average():F3}\", std={StdDev(allY):F3}\"", "Repeatability");

            RecordHomeResult(allX, allY, allAz, allEl, allAzStd, allElStd, allXStd, allYStd, csvFileName);
        }
        catch (OperationCanceledException)
        {
            HomeStatus = TestStatus.Stopped;
            StatusText = "Home Repeat stopped.";
            Logger.AddStatusMessage("Home Repeat stopped. Returning to start position.", "Repeatability", LogLevel.Warning);
            // Moves back to start on a best-effort basis. Any error from that move is ignored, and
            // the cancellation is rethrown so Run All stops too.
            try { await Controller.SetPositionAsync(startAz, startEl); } catch { }
            throw;
        }
        catch (Exception ex)
        {
            // Non-cancellation errors end here and are not rethrown, so Run All goes on to the
            // next test.
            HomeStatus = TestStatus.Error;
            StatusText = $"Home Repeat error: {ex.Message}";
            Logger.AddStatusMessage($"Home Repeat error: {ex.Message}", "Repeatability", LogLevel.Error);
        }
        finally { if (writer != null) await writer.DisposeAsync(); }
    }

    /// <summary>
    /// Spread needs two iterations and shows the dash before that. The LR fields update only once
    /// an LR error exists, and the Az and El lists always grow together.
    /// </summary>
    private void UpdateHomeStats(List<double> allX, List<double> allY, List<double> allAz, List<double> allEl)
    {
        HomeXMean = $"{Angle.ArcsecToUrad(allX.Average()):F3}";
        HomeYMean = $"{Angle.ArcsecToUrad(allY.Average()):F3}";
        HomeXStd = allX.Count >= 2 ? $"{Angle.ArcsecToUrad(StdDev(allX)):F3}" : "—";
        HomeYStd = allY.Count >= 2 ? $"{Angle.ArcsecToUrad(StdDev(allY)):F3}" : "—";
        if (allAz.Count > 0)
        {
            HomeAzMean = $"{Angle.ArcsecToUrad(allAz.Average()):F3}";
            HomeElMean = $"{Angle.ArcsecToUrad(allEl.Average()):F3}";
            HomeAzStd = allAz.Count >= 2 ? $"{Angle.ArcsecToUrad(StdDev(allAz)):F3}" : "—";
            HomeElStd = allEl.Count >= 2 ? $"{Angle.ArcsecToUrad(StdDev(allEl)):F3}" : "—";
        }
    }

    /// <summary>
    /// Builds the saved summary: means and sample spreads across iterations, plus the average of
    /// the per-iteration spreads as stability figures, each null when its list lacks values. Motion
    /// type is recorded as Dual for the home test.
    /// </summary>
    private void RecordHomeResult(List<double> allX, List<double> allY, List<double> allAz, List<double> allEl,
        List<double> allAzStd, List<double> allElStd, List<double> allXStd, List<double> allYStd, string csvFileName)
    {
        var result = new RepeatabilitySubTestResults
        {
            TestName = "Home Repeatability",
            IterationsCompleted = allX.Count,
            MotionType = RepeatMotionType.Dual,
            XMeanArcsec = allX.Average(),
            YMeanArcsec = allY.Average(),
            AzMeanArcsec = allAz.Count > 0 ? allAz.Average() : null,
            ElMeanArcsec = allEl.Count > 0 ? allEl.Average() : null,
            XStdArcsec = StdDev(allX),
            YStdArcsec = StdDev(allY),
            AzStdArcsec = allAz.Count >= 2 ? StdDev(allAz) : null,
            ElStdArcsec = allEl.Count >= 2 ? StdDev(allEl) : null,
            SystemStabilityAzAsec = allAzStd.Count > 0 ? allAzStd.Average() : null,
            SystemStabilityElAsec = allElStd.Count > 0 ? allElStd.Average() : null,
            TestStabilityXAsec = allXStd.Count > 0 ? allXStd.Average() : null,
            TestStabilityYAsec = allYStd.Count > 0 ? allYStd.Average() : null,
            CsvFileName = csvFileName,
            Status = TestStatus.Complete
        };
        // Without an active session the summary is dropped, though the CSV stays on disk.
        // Otherwise any earlier home result is removed by name before adding the new one, and the
        // session is saved.
        var session = _sessionService.ActiveSession;
        if (session != null)
        {
            session.RepeatabilityResults.RemoveAll(r => r.TestName == "Home Repeatability");
            session.RepeatabilityResults.Add(result);
            _sessionService.SaveSession();
        }
    }

    // === Random Repeatability ===
    [RelayCommand(CanExecute = nameof(CanRunRandom), IncludeCancelCommand = true)]
    private async Task RunRandomRepeatAsync(CancellationToken ct)
    {
        // Mirrors RunHomeRepeatAsync: set the flag, refresh the commands and guard, and swallow
        // the cancellation the core has already handled.
        IsRandomRunning = true;
        NotifyRunCommandsCanExecuteChanged();
        OnPropertyChanged(nameof(IsNavigationBlocked));
        try
        {
            await RunRandomRepeatCoreAsync(ct);
        }
        catch (OperationCanceledException) { }
        finally
        {
            IsRandomRunning = false;
            NotifyRunCommandsCanExecuteChanged();
            OnPropertyChanged(nameof(IsNavigationBlocked));
        }
    }

    private bool CanRunRandom() => !IsRunningAll && !IsHomeRunning && !IsRandomRunning
        && !_guardService.IsAnyOtherGuardBlocking(this);

    /// <summary>
    /// Same sequence as the home test, except each iteration moves to a random offset from the
    /// start and back instead of homing. The offsets are written as the first CSV columns.
    /// </summary>
    private async Task RunRandomRepeatCoreAsync(CancellationToken ct)
    {
        if (!CheckPrerequisites("Random Repeat")) return;

        _sessionService.UpdateSettingsSnapshot(Options.ToSnapshot());

        RandomStatus = TestStatus.Executing;
        RandomXMean = RandomYMean = RandomXStd = RandomYStd = RandomAzMean = RandomElMean = RandomAzStd = RandomElStd = "—";
        RandomStepProgress = 0;
        RandomIterationProgress = 0;

        double startAz = Controller.CurrentPosition.Az;
        double startEl = Controller.CurrentPosition.El;

        if (double.IsNaN(startAz) || double.IsNaN(startEl))
        {
            Logger.AddStatusMessage("Random Repeat: invalid LR position.", "Repeatability", LogLevel.Error);
            RandomStatus = TestStatus.Error;
            return;
        }

        var folder = _sessionService.GetLogFolder(Controller.HostName);
        var csvFileName = $"RandomRepeat_{DateTime.Now:yyyyMMdd_HHmmss}.csv";
        var csvPath = Path.Combine(folder, csvFileName);
        var writer = new StreamWriter(csvPath);
        await writer.WriteLineAsync("Iteration,AzStep(rad),ElStep(rad),X(asec),StdDevX(asec),Y(asec),StdDevY(asec),AcN,ErrAz(asec),ErrEl(asec),StdDevAz(asec),StdDevEl(asec),LrN");

        var allX = new List<double>();
        var allY = new List<double>();
        var allAz = new List<double>();
        var allEl = new List<double>();
        var allAzStd = new List<double>();
        var allElStd = new List<double>();
        var allXStd = new List<double>();
        var allYStd = new List<double>();
        // Unseeded, so each run draws a different offset sequence.
        var rand = new Random();

        try
        {
            for (int i = 0; i < RandomIterations; i++)
            {
                ct.ThrowIfCancellationRequested();
                RandomIterationProgress = 100.0 * i / RandomIterations;

                // Uniform draw in [min, max): NextDouble 0.25 with the default Az range −π..π
                // gives 0.25 × 2π − π = −π/2.
                double randAz = (RandomMotionType == RepeatMotionType.Az || RandomMotionType == RepeatMotionType.Dual)
                    ? (rand.NextDouble() * (RandomMaxAzRad - RandomMinAzRad) + RandomMinAzRad) : 0;
                double randEl = (RandomMotionType == RepeatMotionType.El || RandomMotionType == RepeatMotionType.Dual)
                    ? (rand.NextDouble() * (RandomMaxElRad - RandomMinElRad) + RandomMinElRad) : 0;

                StatusText = $"Random Repeat: iteration {i + 1}/{RandomIterations} — moving to random pos";
                // The log shows the absolute target in degrees, while the CSV keeps the offsets in
                // radians.
                Logger.AddStatusMessage($"Random Repeat {i + 1}/{RandomIterations}: moving to ({(startAz + randAz) * 180 / Math.PI:F2}°, {(startEl + randEl) * 180 / Math.PI:F2}°)", "Repeatability");

                // Target is start plus offset, and the range bounds alone decide how far the LR
                // travels.
                await Controller.SetPositionAsync(startAz + randAz, startEl + randEl);
                ct.ThrowIfCancellationRequested();

                StatusText = $"Random Repeat: iteration {i + 1}/{RandomIterations} — returning to start";
                // Returning to start comes before the dwell, so readings are taken at the start
                // position after a random approach.
                await Controller.SetPositionAsync(startAz, startEl);
                ct.ThrowIfCancellationRequested();

                // Dwell
                double dwellEnd = 100.0 * Options.DwellTimeSec / (Options.DwellTimeSec + Options.ReadTimeSec);
                StatusText = $"Random Repeat: iteration {i + 1}/{RandomIterations} — dwelling {Options.DwellTimeSec}s";
                Logger.AddStatusMessage($"Random Repeat {i + 1}/{RandomIterations}: dwelling {Options.DwellTimeSec}s", "Repeatability");
                await DelayWithProgressAsync(p => RandomStepProgress = p, Options.DwellTimeSec, ct, 0, dwellEnd);

                // Data collection
                StatusText = $"Random Repeat: iteration {i + 1}/{RandomIterations} — reading {Options.ReadTimeSec}s";
                Logger.AddStatusMessage($"Random Repeat {i + 1}/{RandomIterations}: recording AC + LR position {Options.ReadTimeSec}s", "Repeatability");
                RandomStepProgress = dwellEnd;
                var (readings, lrPoints) = await CollectReadingsWithLrAsync(
                    Options.ReadTimeSec, ct,
                    p => RandomStepProgress = p, dwellEnd, 100);
                RandomStepProgress = 100;

                if (readings.Count == 0) throw new InvalidOperationException("No autocollimator readings received.");

                double xMean = readings.Average(r => r.X);
                double yMean = readings.Average(r => r.Y);
                allX.Add(xMean); allY.Add(yMean);

                double? azErr = null, elErr = null, azStd = null, elStd = null;
                if (lrPoints.Count > 0)
                {
                    double lrAzAvg = lrPoints.Average(p => p.Az);
                    double lrElAvg = lrPoints.Average(p => p.El);
                    azErr = RadToArcsec(lrAzAvg - startAz);
                    elErr = RadToArcsec(lrElAvg - startEl);
                    allAz.Add(azErr.Value); allEl.Add(elErr.Value);

                    if (lrPoints.Count >= 2)
                    {
                        azStd = RadToArcsec(StdDev(lrPoints.Select(p => p.Az).ToList()));
                        elStd = RadToArcsec(StdDev(lrPoints.Select(p => p.El).ToList()));
                        allAzStd.Add(azStd.Value); allElStd.Add(elStd.Value);
                    }
                }

                if (writer != null)
                {
                    double xStdIter = readings.Count >= 2 ? StdDev(readings.Select(r => r.X).ToList()) : 0;
                    double yStdIter = readings.Count >= 2 ? StdDev(readings.Select(r => r.Y).ToList()) : 0;
                    if (readings.Count >= 2) { allXStd.Add(xStdIter); allYStd.Add(yStdIter); }
                    // Offsets are written with seven decimals in radians, ahead of the same
                    // columns the home test writes.
                    await writer.WriteLineAsync(FormattableString.Invariant($"{i + 1},{randAz:F7},{randEl:F7},{xMean:F4},{xStdIter:F4},{yMean:F4},{yStdIter:F4},{readings.Count},{azErr:F4},{elErr:F4},{azStd:F4},{elStd:F4},{lrPoints.Count}"));
                }

                UpdateRandomStats(allX, allY, allAz, allEl);
            }

            RandomIterationProgress = 100;
            RandomStepProgress = 100;
            RandomStatus = TestStatus.Complete;
            StatusText = "Random Repeat complete.";
            Logger.AddStatusMessage($"Random Repeat complete: X mean={allX.Average():F3}\", std={StdDev(allX):F3}\"; Y mean={allY.Average():F3}\", std={StdDev(allY):F3}\"", "Repeatability");

            RecordRandomResult(allX, allY, allAz, allEl, allAzStd, allElStd, allXStd, allYStd, csvFileName);
        }
        catch (OperationCanceledException)
        {
            RandomStatus = TestStatus.Stopped;
            StatusText = "Random Repeat stopped.";
            Logger.AddStatusMessage("Random Repeat stopped. Returning to start position.", "Repeatability", LogLevel.Warning);
            try { await Controller.SetPositionAsync(startAz, startEl); } catch { }
            throw;
        }
        catch (Exception ex)
        {
            RandomStatus = TestStatus.Error;
            StatusText = $"Random Repeat error: {ex.Message}";
            Logger.AddStatusMessage($"Random Repeat error: {ex.Message}", "Repeatability", LogLevel.Error);
        }
        finally { if (writer != null) await writer.DisposeAsync(); }
    }

    private void UpdateRandomStats(List<double> allX, List<double> allY, List<double> allAz, List<double> allEl)
    {
        RandomXMean = $"{Angle.ArcsecToUrad(allX.Average()):F3}";
        RandomYMean = $"{Angle.ArcsecToUrad(allY.Average()):F3}";
        RandomXStd = allX.Count >= 2 ? $"{Angle.ArcsecToUrad(StdDev(allX)):F3}" : "—";
        RandomYStd = allY.Count >= 2 ? $"{Angle.ArcsecToUrad(StdDev(allY)):F3}" : "—";
        if (allAz.Count > 0)
        {
            RandomAzMean = $"{Angle.ArcsecToUrad(allAz.Average()):F3}";
            RandomElMean = $"{Angle.ArcsecToUrad(allEl.Average()):F3}";
            RandomAzStd = allAz.Count >= 2 ? $"{Angle.ArcsecToUrad(StdDev(allAz)):F3}" : "—";
            RandomElStd = allEl.Count >= 2 ? $"{Angle.ArcsecToUrad(StdDev(allEl)):F3}" : "—";
        }
    }

    /// <summary>
    /// Same as RecordHomeResult, but it stores the chosen motion type and the offset bounds used
    /// for the run.
    /// </summary>
    private void RecordRandomResult(List<double> allX, List<double> allY, List<double> allAz, List<double> allEl,
        List<double> allAzStd, List<double> allElStd, List<double> allXStd, List<double> allYStd, string csvFileName)
    {
        var result = new RepeatabilitySubTestResults
        {
            TestName = "Random Repeatability",
            IterationsCompleted = allX.Count,
            MotionType = RandomMotionType,
            XMeanArcsec = allX.Average(),
            YMeanArcsec = allY.Average(),
            AzMeanArcsec = allAz.Count > 0 ? allAz.Average() : null,
            ElMeanArcsec = allEl.Count > 0 ? allEl.Average() : null,
            XStdArcsec = StdDev(allX),
            YStdArcsec = StdDev(allY),
            AzStdArcsec = allAz.Count >= 2 ? StdDev(allAz) : null,
            ElStdArcsec = allEl.Count >= 2 ? StdDev(allEl) : null,
            SystemStabilityAzAsec = allAzStd.Count > 0 ? allAzStd.Average() : null,
            SystemStabilityElAsec = allElStd.Count > 0 ? allElStd.Average() : null,
            TestStabilityXAsec = allXStd.Count > 0 ? allXStd.Average() : null,
            TestStabilityYAsec = allYStd.Count > 0 ? allYStd.Average() : null,
            MinAzRad = RandomMinAzRad,
            MaxAzRad = RandomMaxAzRad,
            MinElRad = RandomMinElRad,
            MaxElRad = RandomMaxElRad,
            CsvFileName = csvFileName,
            Status = TestStatus.Complete
        };
        var session = _sessionService.ActiveSession;
        if (session != null)
        {
            session.RepeatabilityResults.RemoveAll(r => r.TestName == "Random Repeatability");
            session.RepeatabilityResults.Add(result);
            _sessionService.SaveSession();
        }
    }

    // === Prerequisites ===
    private bool CheckPrerequisites(string testName)
    {
        // The autocollimator must be both connected and streaming; otherwise the parent opens the
        // autocollimator panel. The LR must also be available. On either failure the caller
        // returns without changing test status.
        if (!_acModel.IsConnected || !_acModel.IsStreaming)
        {
            Logger.AddStatusMessage($"{testName}: Autocollimator not connected — opening panel.", "Repeatability", LogLevel.Warning);
            _lazyParent.Value.OpenAutocollimator();
            return false;
        }
        if (!IsAvailable)
        {
            Logger.AddStatusMessage($"{testName}: LR not available.", "Repeatability", LogLevel.Warning);
            return false;
        }
        return true;
    }

    // === Helpers ===
    private async Task DelayWithProgressAsync(Action<double> setProgress, int seconds, CancellationToken ct,
        double progressStart = 0, double progressEnd = 100)
    {
        // Counts 250 ms steps instead of measuring wall time. For seconds = 2 there are 8 steps
        // showing 0, 12.5, …, 87.5 % of the span, then progressEnd. For seconds ≤ 0 the loop is
        // skipped and progressEnd is set at once. Task.Delay throws on cancellation, ending the
        // wait.
        double totalMs = seconds * 1000.0;
        double elapsed = 0;
        while (elapsed < totalMs)
        {
            setProgress(progressStart + (progressEnd - progressStart) * (elapsed / totalMs));
            await Task.Delay(250, ct);
            elapsed += 250;
        }
        setProgress(progressEnd);
    }

    private async Task<(List<AutocollimatorReading> readings, IReadOnlyList<ScanPoint> lrPoints)> CollectReadingsWithLrAsync(
        int seconds, CancellationToken ct, Action<double>? setProgress = null,
        double progressStart = 0, double progressEnd = 100)
    {
        // Only readings raised between subscribe and unsubscribe land in this list.
        var readings = new List<AutocollimatorReading>();
        void OnReading(object? s, AutocollimatorReading r) => readings.Add(r);
        _acModel.ReadingReceived += OnReading;
        try
        {
            // The trajectory contains only a pause, so the LR stays still while the scan records
            // its position for the same number of seconds.
            var settlingPath = new TrajectoryRequestBuilder().Pause(seconds).ToTrajectoryRequest();
            var delayTask = setProgress is not null
                ? DelayWithProgressAsync(setProgress, seconds, ct, progressStart, progressEnd)
                : Task.CompletedTask;
            var scanTask = Controller.ScanPathAsync(settlingPath, null, new ScanPathAsyncOptions { ProgressPerSegment = false, EnableAdvancedFiltering = false });
            // Waits for both tasks. The progress delay only drives the bar, and the scan's point
            // list is read once it has completed.
            await Task.WhenAll(delayTask, scanTask);
            return (readings, scanTask.Result);
        }
        finally
        {
            // Unsubscribing in finally stops later readings from landing in a list already handed
            // back, even on cancellation or scan failure.
            _acModel.ReadingReceived -= OnReading;
        }
    }

    /// <summary>
    /// One radian is 180/π degrees × 3600 ≈ 206264.8 arcsec.
    /// </summary>
    private static double RadToArcsec(double rad) => rad * (180.0 / Math.PI) * 3600.0;

    /// <summary>
    /// Sample standard deviation with n − 1. For {1, 3}: mean 2, squared sum 2, √(2 / 1) ≈ 1.414.
    /// Fewer than two values give 0, which is what the saved X and Y spreads hold after a single
    /// iteration.
    /// </summary>
    private static double StdDev(List<double> values)
    {
        if (values.Count < 2) return 0;
        double mean = values.Average();
        double sumSq = values.Sum(v => Math.Pow(v - mean, 2));
        return Math.Sqrt(sumSq / (values.Count - 1));
    }

    // === Session sync ===
    private void SyncFromSession()
    {
        // With no session, both tests reset to NotExecuted and all stats to the dash. With a
        // session, a test whose result is missing keeps its current fields.
        var session = _sessionService.ActiveSession;
        if (session == null)
        {
            HomeStatus = TestStatus.NotExecuted;
            RandomStatus = TestStatus.NotExecuted;
            HomeXMean = HomeYMean = HomeXStd = HomeYStd = HomeAzMean = HomeElMean = HomeAzStd = HomeElStd = "—";
            RandomXMean = RandomYMean = RandomXStd = RandomYStd = RandomAzMean = RandomElMean = RandomAzStd = RandomElStd = "—";
            return;
        }

        // Results are matched by the same names RecordHomeResult and RecordRandomResult store, so
        // these strings must stay in step with them.
        var home = session.RepeatabilityResults.FirstOrDefault(r => r.TestName == "Home Repeatability");
        if (home is not null)
        {
            // Stored values are arcseconds and pass through Angle.ArcsecToUrad, as the live stats
            // do. Null fields show the dash.
            HomeStatus = home.Status;
            HomeXMean = home.XMeanArcsec is not null ? $"{Angle.ArcsecToUrad(home.XMeanArcsec.Value):F3}" : "—";
            HomeYMean = home.YMeanArcsec is not null ? $"{Angle.ArcsecToUrad(home.YMeanArcsec.Value):F3}" : "—";
            HomeXStd = home.XStdArcsec is not null ? $"{Angle.ArcsecToUrad(home.XStdArcsec.Value):F3}" : "—";
            HomeYStd = home.YStdArcsec is not null ? $"{Angle.ArcsecToUrad(home.YStdArcsec.Value):F3}" : "—";
            HomeAzMean = home.AzMeanArcsec is not null ? $"{Angle.ArcsecToUrad(home.AzMeanArcsec.Value):F3}" : "—";
            HomeElMean = home.ElMeanArcsec is not null ? $"{Angle.ArcsecToUrad(home.ElMeanArcsec.Value):F3}" : "—";
            HomeAzStd = home.AzStdArcsec is not null ? $"{Angle.ArcsecToUrad(home.AzStdArcsec.Value):F3}" : "—";
            HomeElStd = home.ElStdArcsec is not null ? $"{Angle.ArcsecToUrad(home.ElStdArcsec.Value):F3}" : "—";
        }

        var random = session.RepeatabilityResults.FirstOrDefault(r => r.TestName == "Random Repeatability");
        if (random is not null)
        {
            RandomStatus = random.Status;
            RandomXMean = random.XMeanArcsec is not null ? $"{Angle.ArcsecToUrad(random.XMeanArcsec.Value):F3}" : "—";
            RandomYMean = random.YMeanArcsec is not null ? $"{Angle.ArcsecToUrad(random.YMeanArcsec.Value):F3}" : "—";
            RandomXStd = random.XStdArcsec is not null ? $"{Angle.ArcsecToUrad(random.XStdArcsec.Value):F3}" : "—";
            RandomYStd = random.YStdArcsec is not null ? $"{Angle.ArcsecToUrad(random.YStdArcsec.Value):F3}" : "—";
            RandomAzMean = random.AzMeanArcsec is not null ? $"{Angle.ArcsecToUrad(random.AzMeanArcsec.Value):F3}" : "—";
            RandomElMean = random.ElMeanArcsec is not null ? $"{Angle.ArcsecToUrad(random.ElMeanArcsec.Value):F3}" : "—";
            RandomAzStd = random.AzStdArcsec is not null ? $"{Angle.ArcsecToUrad(random.AzStdArcsec.Value):F3}" : "—";
            RandomElStd = random.ElStdArcsec is not null ? $"{Angle.ArcsecToUrad(random.ElStdArcsec.Value):F3}" : "—";
        }
    }

    /// <summary>
    /// Navigation hooks forward to the base class's activation methods.
    /// </summary>
    public void OnNavigatedTo(object? parameter) => OnActivated();
    public void OnNavigatedFrom() => OnDeactivated();
}
