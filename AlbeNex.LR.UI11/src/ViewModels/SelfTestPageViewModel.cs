/*
 * Runs a device self-test from a page and shows its live results. Four pass/fail thresholds are
 * read from the connected controller's "Self Test" settings, or built-in defaults are used, and
 * they are passed to a SelfTestOperation. Each progress report is moved onto the UI dispatcher and
 * then copied into bindable properties. SelfTestRunning and the controller state drive the Start,
 * Stop and Close enabled flags. The latest reported status is kept so CompleteResult can hand it
 * to the TaskCompletionSource supplied through SetResultSource. In auto-start mode,
 * AutoCloseRequested is raised when a report says the test is no longer running.
 */
using System.Diagnostics;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Models;
using AlbeNex.LR.UI11.Utils;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.UI11.ViewModels;

internal partial class SelfTestPageViewModel : ControllerViewModel, INavigationAware, IPageResultProvider<SelfTestStatus>
{
    private readonly SelfTestOperation _selfTestOperation;
    /// <summary>
    /// Stays null until SetResultSource is called, and CompleteResult does nothing while it is
    /// null.
    /// </summary>
    private TaskCompletionSource<SelfTestStatus>? _resultSource;

    /// <summary>
    /// NaN means no thresholds are loaded; if the controller is never connected, these NaN values
    /// are what ExecuteAsync receives.
    /// </summary>
    [ObservableProperty]
    private double mirrorOffsetSpreadThreshold = double.NaN;

    [ObservableProperty]
    private double mirrorOffsetStdDevThreshold = double.NaN;

    [ObservableProperty]
    private double meanQualityThreshold = double.NaN;

    [ObservableProperty]
    private double percentQualityThreshold = double.NaN;

    [ObservableProperty]
    private string mirrorOffsetSpreadThresholdString = "No thresholds loaded.";

    [ObservableProperty]
    private string mirrorOffsetStdDevThresholdString = "No thresholds loaded.";

    [ObservableProperty]
    private string meanQualityThresholdString = "No thresholds loaded.";

    [ObservableProperty]
    private string percentQualityThresholdString = "No thresholds loaded.";

    [ObservableProperty]
    private double mirrorOffset = double.NaN;

    [ObservableProperty]
    private double mirrorOffsetSpread = double.NaN;

    [ObservableProperty]
    private double mirrorOffsetStandardDev = double.NaN;

    [ObservableProperty]
    private double mirrorMeanQuality = double.NaN;

    [ObservableProperty]
    private int pointsAboveThreshold = 0;

    [ObservableProperty]
    private int pointsBelowThreshold = 0;

    [ObservableProperty]
    private double percentAboveThreshold = double.NaN;

    [ObservableProperty]
    private bool mirrorMeasurementError = false;

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when all three values are numbers or when
    /// a measurement error was reported. For example, a spread of 4e-5 with a NaN std dev and no
    /// error gives false. It is not generated, so it is raised by hand after updates.
    /// </summary>
    public bool MeasurementsVisible => !double.IsNaN(MirrorOffsetSpread) &&
                                       !double.IsNaN(MirrorOffsetStandardDev) &&
                                       !double.IsNaN(MirrorMeanQuality) || MirrorMeasurementError;

    [ObservableProperty]
    private bool mirrorOffsetSpreadInSpec = false;

    [ObservableProperty]
    private bool mirrorOffsetStdDevInSpec = false;

    [ObservableProperty]
    private bool mirrorMeanQualityInSpec = false;

    [ObservableProperty]
    private bool percentQualityInSpec = false;

    [ObservableProperty]
    private bool closeButtonVisible = false;

    /// <summary>
    /// SetProperty returns true only on a real change, so the enabled flags are re-raised only when
    /// the running state actually flips.
    /// </summary>
    private bool SelfTestRunning
    {
        get;
        set
        {
            if (SetProperty(ref field, value))
            {
                RaiseEnabledPropertyChanges();
            }
        }
    } = false;

    public bool StartEnabled => Controller is { IsConnected: true, IsAvailable: true } && !SelfTestRunning;

    /// <summary>
    /// Stop is disabled once the operation is finishing, matching the early return in StopSelfTest.
    /// </summary>
    public bool StopEnabled => Controller.IsConnected && SelfTestRunning && !_selfTestOperation.IsFinishing;

    public bool CloseEnabled => !SelfTestRunning;

    public bool IsAutoStart { get; private set; } = false;

    public event EventHandler? AutoCloseRequested;

    /// <summary>
    /// Seeded with "Not executed" so CompleteResult still delivers a status if no test has run.
    /// </summary>
    private SelfTestStatus _latestStatus = new SelfTestStatus()
    {
        LastError = "Not executed"
    };

    public readonly StatusMessageControlViewModel LogMessages = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="SelfTestPageViewModel"/> class.
    /// </summary>
    public SelfTestPageViewModel(INavigationService navigationService)
    {
        // Init Operation
        _selfTestOperation = new SelfTestOperation(Controller);
        // Progress reports arrive here and may come from a non-UI thread, hence the dispatcher hop
        // in OnSelfTestProgress.
        _selfTestOperation.SelfTestProgress += OnSelfTestProgress;

        LogMessages.ShowLogFileButtons = false;
        LogMessages.ShowAutoscrollButton = false;

        // Init thresholds
        InitializeThresholds();
    }

    public void OnNavigatedTo(object? parameter)
    {
        OnActivated();
        // Only a boxed true switches auto-start on; any other parameter leaves IsAutoStart as it
        // was, and nothing here sets it back to false.
        if (parameter is bool isAutoStart && isAutoStart)
        {
            IsAutoStart = true;
        }
    }

    public void OnNavigatedFrom()
    {
        OnDeactivated();
    }

    public void SetResultSource(TaskCompletionSource<SelfTestStatus> resultSource)
    {
        _resultSource = resultSource;
    }

    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        // A controller error only raises the stop flag so the running operation can wind down;
        // Controller.Stop is not called here.
        if (newState == DeviceState.Error)
        {
            _selfTestOperation.StopRequested = true;
        }

        // Controller state feeds StartEnabled and StopEnabled, so every transition re-raises them.
        RaiseEnabledPropertyChanges();

        // Update thresholds on change to connected state
        if (oldState == DeviceState.Connecting && newState == DeviceState.Ready)
            InitializeThresholds();
    }

    [RelayCommand]
    private async Task StartSelfTest()
    {
        // Guards against a second start, for example from a double click, while a run is active.
        if (SelfTestRunning)
        {
            return;
        }

        // Old readings and the log are cleared first, and the running flag is set before awaiting,
        // so Start is disabled at once. After that, SelfTestRunning is driven only by progress
        // reports.
        ResetProperties();
        SelfTestRunning = true;
        await _selfTestOperation.ExecuteAsync(
            MirrorOffsetSpreadThreshold,
            MirrorOffsetStdDevThreshold,
            MeanQualityThreshold,
            PercentQualityThreshold,
            true); // Enable mirror center offset burst
    }

    [RelayCommand]
    private void StopSelfTest()
    {
        if (!SelfTestRunning || _selfTestOperation.IsFinishing)
        {
            return;
        }

        // The operation is flagged before the controller is told to stop, so the operation can
        // tell a requested stop from a failure.
        _selfTestOperation.StopRequested = true;
        Controller.Stop();
    }

    private void OnSelfTestProgress(object? sender, SelfTestProgressEventArgs selfTestProgress)
    {
        // With no dispatcher the report is logged and dropped, so the displayed status stays
        // stale.
        if (DispatcherQueue is null)
        {
            AddLogMessage("OnSelfTestProgress() => DispatcherQueue is null.", LogLevel.Error);
            return;
        }

        DispatcherQueue.TryRunOrEnqueue(() => UpdateSelfTestProgress(selfTestProgress));
    }

    private void UpdateSelfTestProgress(SelfTestProgressEventArgs selfTestProgress)
    {
        LogMessages.Add(new StatusMessage(selfTestProgress.Message, "Self Test", selfTestProgress.Level));
        var status = selfTestProgress.Status;
        _latestStatus = status;

        // A report with SelfTestRunning false is what ends a run and re-enables Start and Close.
        SelfTestRunning = status.SelfTestRunning;
        MirrorOffset = status.MirrorOffset;
        MirrorOffsetSpread = status.MirrorOffsetSpread;
        MirrorOffsetStandardDev = status.MirrorOffsetStdDev;
        MirrorMeanQuality = status.MeanQuality;
        MirrorMeasurementError = status.MirrorMeasurementError;
        PointsAboveThreshold = status.PointsAboveThreshold;
        PointsBelowThreshold = status.PointsBelowThreshold;
        PercentAboveThreshold = status.PercentAboveThreshold;
        // A measurement error forces every in-spec flag to false, whatever the status says.
        MirrorOffsetSpreadInSpec = status.MirrorOffsetSpreadInSpec && !MirrorMeasurementError;
        MirrorOffsetStdDevInSpec = status.MirrorOffsetStdDevInSpec && !MirrorMeasurementError;
        MirrorMeanQualityInSpec = status.MeanQualityInSpec && !MirrorMeasurementError;
        PercentQualityInSpec = status.PercentQualityInSpec && !MirrorMeasurementError;

        OnPropertyChanged(nameof(MeasurementsVisible));

        // In auto-start mode, each report of a finished test raises the event.
        if (IsAutoStart && !status.SelfTestRunning)
        {
            AutoCloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }

    public void CompleteResult()
    {
        // TrySetResult completes the task only once, and any later calls are ignored.
        _resultSource?.TrySetResult(_latestStatus);
    }

    private void ResetProperties()
    {
        // Back to NaN so MeasurementsVisible turns false until a new report fills them.
        MirrorOffset = double.NaN;
        MirrorOffsetSpread = double.NaN;
        MirrorOffsetStandardDev = double.NaN;
        MirrorMeanQuality = double.NaN;
        PercentAboveThreshold = double.NaN;
        MirrorOffsetSpreadInSpec = false;
        MirrorOffsetStdDevInSpec = false;
        MirrorMeanQualityInSpec = false;
        MirrorMeasurementError = false;

        LogMessages.Clear();
        OnPropertyChanged(nameof(MeasurementsVisible));

        RaiseEnabledPropertyChanges();
    }

    private void RaiseEnabledPropertyChanges()
    {
        OnPropertyChanged(nameof(StartEnabled));
        OnPropertyChanged(nameof(StopEnabled));
        OnPropertyChanged(nameof(CloseEnabled));
    }

    private void AddLogMessage(string message, LogLevel logLevel = LogLevel.Display)
    {
        // Add message to the log queue
        LogManager.GetLogger().Log(logLevel, message);
        // Written both to the application logger and to the page's own message list.
        LogMessages.Add(new StatusMessage(message, "Self Test", logLevel));
    }

    private void InitializeThresholds()
    {
        // When disconnected the current thresholds are kept; they are still NaN until the first
        // load.
        if (!Controller.IsConnected)
            return;

        var settingsNode = Controller.DesktopSettings.Root.Nodes["Self Test"];

        // Each default applies when its entry is missing or marked inactive.
        MirrorOffsetSpreadThreshold = GetEntry(settingsNode, "Mirror Offset Spread Threshold", 0.00004690);
        MirrorOffsetStdDevThreshold = GetEntry(settingsNode, "Mirror Offset Std Dev Threshold", 0.000006391);

        MeanQualityThreshold = GetEntry(settingsNode, "Mirror Mean Quality Threshold", 211.5);
        PercentQualityThreshold = GetEntry(settingsNode, "Mirror Percent Quality Threshold", 0.8);

        // Offset limits are upper bounds (<) and quality limits are lower bounds (>=). P2 shows
        // 0.8 as 80.00 %, and F1 shows 211.5 dB.
        MirrorOffsetSpreadThresholdString = "Threshold: < " + UnitsHelper.LinearToUserStr(MirrorOffsetSpreadThreshold);
        MirrorOffsetStdDevThresholdString = "Threshold: < " + UnitsHelper.LinearToUserStr(MirrorOffsetStdDevThreshold);
        MeanQualityThresholdString = $"Threshold: >= {MeanQualityThreshold:F1} dB";
        PercentQualityThresholdString = $"Threshold: >= {PercentQualityThreshold:P2}";
    }

    private static double GetEntry(IConfigNode node, string key, double defaultValue)
    {
        // An entry is used only when it is present and not marked Inactive.
        if (node.Entries.ContainsKey(key) && !node.Entries[key].Inactive)
            return node.Entries[key].GetValue<double>();

        return defaultValue;
    }

    [RelayCommand]
    private async Task OpenLogFolder()
    {
        // Open Explorer shell in log folder
        string filepath = PathHelper.MeasurementsFolder(Controller.HostName);

        // The path is quoted so spaces stay one argument, and failures go to
        // ExceptionHelper.Dismiss instead of propagating.
        try
        {
            ProcessStartInfo startInfo = new()
            {
                Arguments = $"\"{filepath}\"",
                FileName = "explorer.exe"
            };

            Process.Start(startInfo);
        }
        catch (Exception ex)
        {
            const LogLevel defaultErrorLevel = LogLevel.Error;
            ExceptionHelper.Dismiss(ex, $"Unable to open measurements log folder: {ex.Message}", defaultErrorLevel);
        }

        // Keeps the async Task signature that the generated relay command expects.
        await Task.CompletedTask;
    }
}
