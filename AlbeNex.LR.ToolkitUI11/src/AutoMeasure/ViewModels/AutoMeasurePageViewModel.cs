/*
 * Drives the AutoMeasure page: it holds the plan and data view models, exposes the state flags and
 * commands the page binds to, and runs a measurement plan against the connected LR controller.
 * Start takes the controller lock and logs an IMU start entry. It then loops over iterations: it
 * waits until some target is due, measures each due target with timeout retries and optional
 * random moves, and saves the plan to an .am file on a thinning schedule. Stop cancels the shared
 * token source and stops the controller, and the loop's finally block clears IsExecuting, adds the
 * run time and logs an IMU stop entry. Other commands create targets, load and save plans, and
 * measure or clear a trihedral transform that maps nominal target locations to the position the LR
 * is sent to.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Models;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Messages;
using AlbeNex.LR.UI11.Utils;
using AlbeNex.LR.UI11.ViewModels;
using Windows.Storage.Pickers;
using AzElRange = AlbeNex.LR.Geom11.AzElRange;
using Env = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Environment;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;

internal partial class AutoMeasurePageViewModel
    : ControllerViewModel, INavigationAware, IAutoMeasureContext, IRecipient<UnitsChangedMessage>
{
    private readonly IUiService _uiService;
    /// <summary>
    /// Resolved from Host.Services in the constructor rather than passed in; BeamPosition uses it
    /// to open a modeless window.
    /// </summary>
    private readonly IWindowManagerService _windowManagerService;

    /// <summary>
    /// Read per target inside Start: while it is true, the remaining targets of the iteration get a
    /// cancelled result instead of a measurement. Start resets it both before and after a run.
    /// </summary>
    private bool _stopRequested;
    /// <summary>
    /// Holds CurrentIteration at the moment Start began, so the iteration stop condition counts
    /// only this run. For example, resuming at 7 with a limit of 3 stops once CurrentIteration
    /// reaches 10.
    /// </summary>
    private uint _iterationsAtStart;
    /// <summary>
    /// Start creates a new one for each run and disposes and nulls it in its finally block, so it
    /// is non-null only during a run. Stop cancels it, which ends the one-second waits and is
    /// passed as the token to each target's AutoMeasure.
    /// </summary>
    private CancellationTokenSource? _cancellationTokenSource;

    /// <summary>
    /// Supplies the random azimuth and elevation used by CheckDoRandomMove.
    /// </summary>
    private readonly Random _random = new();

    public AutoMeasureSettingsViewModel Settings { get; } = new();
    public NmInfoBarViewModel InfoBar { get; } = new();

    internal ElapsedTimeViewModel ElapsedTimer { get; } = new();

    /// <summary>
    /// Start sets this only when MeasuredTargetCount is zero, so a resumed run keeps appending to
    /// the same CSV. Until the first run it stays empty, which also keeps AmLogFileName empty and
    /// so turns auto-save off.
    /// </summary>
    public string CsvLogFileName { get; private set; } = string.Empty;

    public AutoMeasurePageViewModel(IUiService uiService)
    {
        _uiService = uiService;
        _windowManagerService = Host.Services.GetRequiredService<IWindowManagerService>();

        Plan = new AutoMeasurePlanViewModel(this);
        Data = new(this);

        // CanStart and the stop-condition display are computed properties that raise no
        // notifications of their own. These handlers re-raise them whenever the target list, the
        // stop condition or the elapsed time changes.
        Plan.Targets.CollectionChanged += (_, _) => OnPropertyChanged(nameof(CanStart));

        Plan.StopCondition.PropertyChanged += (_, _) =>
        {
            OnPropertyChanged(nameof(CanStart));
            OnPropertyChanged(nameof(ShowStopConditionProgress));
            OnPropertyChanged(nameof(StopConditionProgressStr));
        };

        ElapsedTimer.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(ElapsedTimeViewModel.ElapsedTime))
                OnPropertyChanged(nameof(StopConditionProgressStr));
        };
    }

    /// <summary>
    /// Explicit interface member that hands the base class's controller to code holding only an
    /// IAutoMeasureContext.
    /// </summary>
    Comm11.Controller IAutoMeasureContext.Controller => Controller;

    private int _navigations;

    public void OnNavigatedTo(object? parameter)
    {
        // Counts page visits. OnNavigatedFrom captures this count before waiting for a run to end,
        // and compares it afterward to detect that the page was shown again meanwhile.
        _navigations++;
        base.OnActivated();
        ElapsedTimer.OnNavigatedTo(parameter);
        // Gives the plan the current running state and controller, as OnIsExecutingChanged and
        // OnControllerStateChanged do on later changes.
        Plan.OnStateChanged(IsExecuting, Controller);
        // Registers Receive for UnitsChangedMessage; OnNavigatedFrom undoes this first. If no
        // messenger is registered, the null-conditional call skips registration.
        Host.Services.GetService<IMessenger>()?.RegisterAll(this);

        // Messages are not received while the page is away, so descriptions are refreshed on every
        // visit in case the units changed meanwhile.
        UpdateAllDescriptions();
    }

    public async void OnNavigatedFrom()
    {
        // Unregistering comes first so no unit message arrives while the method waits for the run
        // below to end.
        Host.Services.GetService<IMessenger>()?.UnregisterAll(this);

        // Stop and wait for execution to finish.
        Stop();
        // Stop only signals cancellation and tells the controller to stop; the run ends
        // asynchronously, so poll until IsExecuting drops. The poll awaits, so Start can still
        // continue on this thread.
        var navigation = _navigations;
        while (IsExecuting)
            await Task.Delay(250);
        // The page was shown again meanwhile: its timer stays, only this visit's handlers go.
        if (navigation != _navigations)
        {
            OnDeactivated();
            return;
        }

        // The wait above holds off the rest of this method until the Start loop's finally block
        // clears IsExecuting.
        ElapsedTimer.OnNavigatedFrom();
        OnDeactivated();
    }

    /// <summary>
    /// The base reacts to the controller's state, which feeds IsAvailable and IsConnected. CanStart
    /// and CanMeasureTransform read those, so they are re-raised here, and the plan is told of the
    /// new state.
    /// </summary>
    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        base.OnControllerStateChanged(oldState, newState);

        OnPropertyChanged(nameof(CanStart));
        OnPropertyChanged(nameof(CanMeasureTransform));

        Plan.OnStateChanged(IsExecuting, Controller);
    }

    internal AutoMeasurePlanViewModel Plan { get; }
    public AutoMeasurePlanDataViewModel Data { get; }

    /// <summary>
    /// Besides its own notification, the generated IsExecuting property raises one for each listed
    /// flag, because every one of those flags reads IsExecuting.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanClearData))]
    [NotifyPropertyChangedFor(nameof(CanStop))]
    [NotifyPropertyChangedFor(nameof(CanStart))]
    [NotifyPropertyChangedFor(nameof(CanMeasureTransform))]
    [NotifyPropertyChangedFor(nameof(CanClearTransform))]
    private bool isExecuting;

    /// <summary>
    /// Keeps the plan in step with every start and end of a run.
    /// </summary>
    partial void OnIsExecutingChanged(bool value) => Plan.OnStateChanged(value, Controller);

    /// <summary>
    /// Drops the last four characters of the CSV name (its ".csv"), appends ".am" and fills the
    /// target-type placeholder. For example, "AutoMeasure-$$TARGET_TYPE$$-X.csv" becomes
    /// "AutoMeasure-Data-X.am". It stays empty while no CSV name exists.
    /// </summary>
    public string AmLogFileName => CsvLogFileName == string.Empty
        ? string.Empty
        : $"{CsvLogFileName[..^4]}.am".Replace("$$TARGET_TYPE$$", "Data");

    /// <summary>
    /// Targets.Count counts disabled targets too, so Start checks separately for at least one
    /// enabled target.
    /// </summary>
    public bool CanStart => IsAvailable && !IsExecuting && Plan.Targets.Count > 0 && Plan.StopCondition.IsValid;

    public bool CanStop => IsExecuting;
    public bool CanClearData => !IsExecuting;

    /// <summary>
    /// Incremented for every target visited in a run, including ones given a cancelled result.
    /// While it is zero, the next Start creates a new CSV file name. ClearData resets it.
    /// </summary>
    [ObservableProperty]
    private int measuredTargetCount;

    /// <summary>
    /// Running total of the wall-clock time of finished runs, added in Start's finally block and
    /// zeroed by ClearData.
    /// </summary>
    [ObservableProperty]
    private TimeSpan previousTime;

    /// <summary>
    /// Set at each Start; the duration stop condition and its countdown measure from it.
    /// </summary>
    [ObservableProperty]
    private DateTime startTime = DateTime.Now;

    /// <summary>
    /// A trihedral can be measured only when the plan offers one, no run is active and the
    /// controller is connected.
    /// </summary>
    public bool CanMeasureTransform => Plan.IsTrihedralTransformAvailable && !IsExecuting && IsConnected;
    /// <summary>
    /// Clearing is offered only while a non-identity transform is active and no run is active.
    /// </summary>
    public bool CanClearTransform => !Plan.IsActiveTransformIdentity && !IsExecuting;

    [ObservableProperty]
    private string transformStatusStr = "There is not an active transform.";

    /// <summary>
    /// NaN until a trihedral measurement succeeds, and reset to NaN at the start of each new
    /// measurement.
    /// </summary>
    private double LastTrihedralQuality { get; set; } = double.NaN;

    /// <summary>
    /// Each property looks up the latest value of one named sensor in the controller's environment.
    /// CurrentEnv bundles all of them into one snapshot, as the random-move CSV row does.
    /// </summary>
    public double CurrentHeadTemp => Controller.Environment.GetCurrentSensorValue("Head");
    public double CurrentAirTemp => Controller.Environment.GetCurrentSensorValue("Temperature");
    public double CurrentAirPressure => Controller.Environment.GetCurrentSensorValue("Pressure");
    public double CurrentHumidity => Controller.Environment.GetCurrentSensorValue("Humidity");
    public double CurrentFiberTemp => Controller.Environment.GetCurrentSensorValue("Fiber Temperature");
    public double CurrentIoaBottomTemp => Controller.Environment.GetCurrentSensorValue("IOA Bottom");
    public double CurrentLrmModuleTemp => Controller.Environment.GetCurrentSensorValue("iCSM_module_temp_c");
    public double CurrentLrmTecBaseTemp => Controller.Environment.GetCurrentSensorValue("LRM TEC Base");

    /// <summary>
    /// Selects an entry of TbDiameterForIndex. Index 4 means the custom diameter, and the change
    /// handler re-raises IsTbCustom so the custom entry can be shown.
    /// </summary>
    [ObservableProperty]
    private int tbDiameterIndex = 0;

    partial void OnTbDiameterIndexChanged(int value)
    {
        OnPropertyChanged(nameof(IsTbCustom));
    }

    [ObservableProperty]
    private int ftTbDiameterIndex = 0;

    partial void OnFtTbDiameterIndexChanged(int value)
    {
        OnPropertyChanged(nameof(IsFtCustom));
    }

    /// <summary>
    /// Custom diameters are in metres and default to 12.7 mm, the same value as choice 0.
    /// </summary>
    [ObservableProperty]
    private double tbCustomDiameter = 12.7 / 1000;

    [ObservableProperty]
    private double ftCustomDiameter = 12.7 / 1000;

    public bool IsTbCustom => TbDiameterIndex == 4;
    public bool IsFtCustom => FtTbDiameterIndex == 4;

    public Env CurrentEnv() => new()
    {
        HeadTemp = CurrentHeadTemp,
        AirTemp = CurrentAirTemp,
        AirPressure = CurrentAirPressure,
        Humidity = CurrentHumidity,
        FiberTemp = CurrentFiberTemp,
        IoaBottomTemp = CurrentIoaBottomTemp,
        LrmModuleTemp = CurrentLrmModuleTemp,
        LrmTecBaseTemp = CurrentLrmTecBaseTemp
    };

    /// <summary>
    /// The value lives in the plan model, so it is saved with the .am file and restored when one is
    /// loaded. The setter raises notifications, including for the progress text, only when the
    /// value actually changes.
    /// </summary>
    public uint CurrentIteration
    {
        get => Plan.Model.Plan.CurrentIteration;
        set
        {
            if (Plan.Model.Plan.CurrentIteration != value)
            {
                Plan.Model.Plan.CurrentIteration = value;
                OnPropertyChanged(nameof(CurrentIteration));
                OnPropertyChanged(nameof(StopConditionProgressStr));
            }
        }
    }

    /// <summary>
    /// No progress is shown when the run ends only on a user stop.
    /// </summary>
    public bool ShowStopConditionProgress => Plan.StopCondition.Mode != StopConditionMode.UserStop;

    public string StopConditionProgressStr
    {
        get
        {
            switch (Plan.StopCondition.Mode)
            {
                case StopConditionMode.IterationCount:
                {
                    // Counts only this run's iterations and shows 0 while idle. Because Start
                    // increments CurrentIteration before measuring, the first iteration already
                    // reads "Iteration 1 of N".
                    var iterationsDone = IsExecuting ? CurrentIteration - _iterationsAtStart : 0;
                    return $"Iteration {iterationsDone} of {Plan.StopCondition.IterationCount}";
                }
                case StopConditionMode.Duration:
                {
                    // The remaining time is clamped at zero so the countdown never goes negative.
                    // For example, with a 1:00:00 duration and 1:10:00 elapsed, it shows 0:00:00.
                    var elapsed = IsExecuting ? DateTime.Now - StartTime : TimeSpan.Zero;
                    var remaining = Plan.StopCondition.Duration - elapsed;
                    if (remaining < TimeSpan.Zero) remaining = TimeSpan.Zero;
                    return remaining.FormatHms() + " remaining";
                }
                case StopConditionMode.UserStop:
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Snapshots the controller's environment, turns it into an IMU log entry, appends that entry
    /// to the plan and forces a save. Every failure becomes a warning in the info bar, so this
    /// method never throws to Start.
    /// </summary>
    private async Task LogImuEventAsync(ImuLogEventType eventType, ILrLock? lck = null)
    {
        try
        {
            var envData = await Controller.GetCurrentEnvironmentAsync(lck).ConfigureAwait(true);
            // The factory fails, or yields no entry, when the snapshot lacks an acceleration
            // value. In that case nothing is added to the plan and no save occurs.
            if (!ImuLogEntryFactory.TryCreate(envData, eventType, DateTime.UtcNow, out var entry) ||
                entry is null)
            {
                InfoBar.SetWarning(
                    "Could not log the LR's current orientation.",
                    "The environment snapshot did not contain all linear-acceleration values.");
                LogManager.GetLogger().Warn("The environment snapshot did not contain all linear-acceleration values.");
                return;
            }

            Plan.Model.Plan.ImuLogEntries.Add(entry);
            LogManager.GetLogger().Info(
                $"Added AutoMeasure IMU {eventType} entry: " +
                $"X={entry.LinearAccelerationXMps2} m/s2, " +
                $"Y={entry.LinearAccelerationYMps2} m/s2, " +
                $"Z={entry.LinearAccelerationZMps2} m/s2.");

            // Existing plans without an .am log path are protected by CheckAutoSave's
            // empty-path guard, so older plans are left untouched.
            CheckAutoSave(force: true);
        }
        catch (Exception e)
        {
            InfoBar.SetWarning("Could not log the LR's current orientation.", e.Message);
            LogManager.GetLogger().Warn("Could not log the LR's current orientation.", e);
        }
    }

    /// <summary>
    /// With no run active, the token source is null and IsExecuting is false, so the call does
    /// nothing. OnNavigatedFrom relies on this when it calls Stop unconditionally.
    /// </summary>
    [RelayCommand]
    private void Stop()
    {
        _cancellationTokenSource?.Cancel();

        if (IsExecuting)
            Controller.Stop();
    }

    /// <summary>
    /// Runs the plan until it is cancelled, a stop condition is met, no target is enabled, or an
    /// error occurs. Every path ends in the finally block, which clears the running state.
    /// </summary>
    [RelayCommand]
    private async Task Start()
    {
        // true if the run successfully transitioned to measuring and an IMU-start
        // event has therefore been logged (the Stop file always carries a matching Stop entry)
        var runStarted = false;
        try
        {
            // A new CSV name is made only at the first run after a clear, so repeated start/stop
            // cycles share one CSV and one .am file.
            if (MeasuredTargetCount == 0)
            {
                CsvLogFileName = PathHelper.LrLogFileNameWithDate("AutoMeasure-$$TARGET_TYPE$$", ".csv",
                    PathHelper.LrFilePath.Measurements, Controller.HostName);
            }

            // The lock is held for the whole run and passed to every controller call made here.
            // The using declaration disposes it when the try block exits, before finally runs.
            using var controllerLock = Controller.TryLock();
            if (!controllerLock.IsLocked)
            {
                InfoBar.SetWarning("Could not start because the LR is busy");
                LogManager.GetLogger().Warn("AutoMeasure could not start because the LR is busy.");
                return;
            }

            // Nothing has changed state yet, so returning here leaves no trace of a run:
            // runStarted is still false and no IMU entries are logged.
            if (!Plan.Targets.Any(t => t.IsEnabled))
            {
                InfoBar.SetWarning("Plan does not contain any enabled targets.");
                LogManager.GetLogger().Warn("AutoMeasure could not start because there are no enabled targets.");
                return;
            }

            ElapsedTimer.Start();
            StartTime = DateTime.Now;

            _stopRequested = false;
            IsExecuting = true;
            // The baseline is taken after IsExecuting is set. The iteration progress text reads it
            // from here on.
            _iterationsAtStart = CurrentIteration;

            InfoBar.Hide();

            // Any source left by an earlier run is disposed before this run's own source replaces
            // it.
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = new();

            // Record the point at which automatic measurements leave manual control.
            // CSV+AM auto-save is registered only after this line has been attempted,
            // so the initial save contains the IMU-start entry.
            runStarted = true;
            await LogImuEventAsync(ImuLogEventType.Start, controllerLock);

            while (!_cancellationTokenSource.IsCancellationRequested)
            {
                // The stop condition is tested before each increment. With a limit of 3 starting
                // from 0, the tests see 0, 1, 2 and 3, so exactly three iterations run.
                if (IsStopConditionReached())
                {
                    ReportStopConditionReached();
                    break;
                }

                ++CurrentIteration;
                // Non-forced save; CheckAutoSave decides from the new iteration number whether to
                // write.
                CheckAutoSave();

                // Plan may have changed, so need to recheck.
                if (!Plan.Targets.Any(t => t.IsEnabled))
                {
                    InfoBar.SetWarning("Plan does not contain any enabled targets. Stopping.");
                    LogManager.GetLogger().Warn("AutoMeasure could not start continue because there are no enabled targets.");
                    break;
                }

                TimeSpan timeTillNext;
                var stopConditionReachedDuringWait = false;
                // Polls once a second until some target is due. While waiting, the stop condition
                // and the set of enabled targets are rechecked, so a duration limit or a plan edit
                // can end the run without any measurement.
                while ((timeTillNext = CheckNextTargetExecutionTime()) > TimeSpan.Zero)
                {
                    if (IsStopConditionReached())
                    {
                        ReportStopConditionReached();
                        stopConditionReachedDuringWait = true;
                        break;
                    }

                    InfoBar.SetInfo($"Waiting {timeTillNext.FormatHms()} until next target is scheduled to execute...");
                    // Cancellation makes this delay throw OperationCanceledException, which the
                    // catch below reports as a user cancel.
                    await Task.Delay(TimeSpan.FromSeconds(1), _cancellationTokenSource.Token);

                    if (_cancellationTokenSource.IsCancellationRequested)
                        return;

                    // Plan may have changed, so need to recheck.
                    if (!Plan.Targets.Any(t => t.IsEnabled))
                    {
                        InfoBar.SetWarning("Plan does not contain any enabled targets. Stopping.");
                        LogManager.GetLogger().Warn("AutoMeasure could not start continue because there are no enabled targets.");
                        return;
                    }
                }

                if (stopConditionReachedDuringWait)
                    break;

                InfoBar.Hide();

                foreach (var t in Plan.Targets)
                {
                    // Selects each target in turn so the UI follows the run, even for targets that
                    // are skipped this iteration.
                    Plan.SelectedTarget = t;

                    // Once a stop is requested or the controller becomes unavailable, the targets
                    // left in the iteration are recorded as cancelled rather than dropped.
                    if (!_stopRequested && Controller.IsAvailable)
                    {
                        if (ShouldTargetMeasureThisIter(t))
                            await AutoMeasureTarget(t, controllerLock);
                    }
                    else
                    {
                        await t.AddCancelledResult(this);
                    }

                    ++MeasuredTargetCount;
                }

                // Thrown after the iteration so all targets received a result first. The general
                // catch turns this into an error in the info bar and ends the run.
                if (!Controller.IsAvailable)
                    throw new Exception($"LR is in {Controller.State} state. Cannot continue Automeasure");
            }
        }
        catch (OperationCanceledException)
        {
            InfoBar.SetInfo("User cancelled execution.");
            LogManager.GetLogger().Warn("Stopping. User cancelled execution.");
        }
        catch (Exception e)
        {
            InfoBar.SetError("Error occurred while executing Automeasure plan. Stopped.", e.Message);
            LogManager.GetLogger().Warn($"Stopping. Error during automeasure: {e.Message}");
        }
        finally
        {
            // Early exits such as a busy LR or no enabled targets never set runStarted, so they
            // add no time and log no Stop entry.
            if (runStarted)
                PreviousTime += DateTime.Now - StartTime;

            _stopRequested = false;
            IsExecuting = false;
            ElapsedTimer.Stop();

            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = null;

            // The lock from the try block has already been disposed at this point, so the Stop
            // entry is fetched without one.
            if (runStarted)
                await LogImuEventAsync(ImuLogEventType.Stop);
        }

        // Forced save so the final iteration and the IMU Stop entry reach the .am file, provided a
        // log name exists.
        CheckAutoSave(true);
    }

    /// <summary>
    /// Compares against the run's own baseline and StartTime, so earlier runs do not count toward
    /// the limit. User-stop and unknown modes never end the run by themselves.
    /// </summary>
    private bool IsStopConditionReached()
    {
        switch (Plan.StopCondition.Mode)
        {
            case StopConditionMode.UserStop:
                return false;
            case StopConditionMode.IterationCount:
                return CurrentIteration - _iterationsAtStart >= Plan.StopCondition.IterationCount;
            case StopConditionMode.Duration:
                return DateTime.Now - StartTime >= Plan.StopCondition.Duration;
            default:
                return false;
        }
    }

    private void ReportStopConditionReached()
    {
        var msg = Plan.StopCondition.Mode switch
        {
            StopConditionMode.IterationCount => $"Stopping: reached {Plan.StopCondition.IterationCount} iteration(s).",
            StopConditionMode.Duration => $"Stopping: reached duration {Plan.StopCondition.Duration.FormatHms()}.",
            _ => "Stopping.",
        };

        InfoBar.SetInfo(msg);
        LogManager.GetLogger().Info(msg);
    }

    /// <summary>
    /// Returns how long until the soonest enabled target is due, or zero as soon as any one is due.
    /// Scale bars are skipped because they follow their tooling balls. For example, a target with a
    /// 10-minute frequency last measured 4 minutes ago gives 6 minutes, unless another target is
    /// already due. The times are compared with DateTime.UtcNow, so LastMeasurementTime is read as
    /// UTC.
    /// </summary>
    private TimeSpan CheckNextTargetExecutionTime()
    {
        var minTimeTillNextMeasure = TimeSpan.MaxValue;

        foreach (var t in Plan.Targets.Where(t => t.IsEnabled))
        {
            if (t is AutoMeasureTargetScaleBarViewModel)
                continue; // scale bars only trigger after their TBs have been measured

            if (t.MeasurementFrequency == TimeSpan.Zero)
                return TimeSpan.Zero; // this target has no delay - it will be attempted immediately this iteration

            var timeOfNextMeasure = t.LastMeasurementTime + t.MeasurementFrequency;
            if (timeOfNextMeasure <= DateTime.UtcNow)
                return TimeSpan.Zero; // this one target is ready for a measurement, don't need to check rest

            var timeTillNextTargetMeasure = timeOfNextMeasure - DateTime.UtcNow;
            if (minTimeTillNextMeasure > timeTillNextTargetMeasure)
                minTimeTillNextMeasure = timeTillNextTargetMeasure;
        }

        return minTimeTillNextMeasure;
    }

    /// <summary>
    /// A target measures when it has neither a time nor an iteration interval, when its time
    /// interval has passed, or when its iteration interval has passed. For every 3rd iteration,
    /// last measured at 4: iteration 7 gives 3 and measures, while iteration 6 gives 2 and does
    /// not. A negative last iteration means it was never measured, so it measures.
    /// </summary>
    private bool ShouldTargetMeasureThisIter(AutoMeasureTargetViewModel t)
    {
        if (!t.IsEnabled)
            return false;

        var noTimeMeasuringMode = t.MeasurementFrequency == TimeSpan.Zero && t.MeasureEveryNthIteration == 0;
        var (lastIterationOfMeasure, lastTimeOfMeasure) = t.LastMeasurementInfo;

        var timeElapsedMeasuringMode = t.MeasurementFrequency != TimeSpan.Zero &&
                                       DateTime.UtcNow - lastTimeOfMeasure >= t.MeasurementFrequency;
        var numberIterationsMeasuringMode = t.MeasureEveryNthIteration > 0 &&
                                 (lastIterationOfMeasure < 0 ||
                                  CurrentIteration - lastIterationOfMeasure >= t.MeasureEveryNthIteration);

        return noTimeMeasuringMode || timeElapsedMeasuringMode || numberIterationsMeasuringMode;
    }

    /// <summary>
    /// Thins saves as a run grows: every iteration below 100, every 10th below 1000, then every
    /// 100th, or always when forced. For example, 57, 250 and 1300 save, while 255 and 1350 do not.
    /// Nothing is written until Start has created a log name.
    /// </summary>
    private void CheckAutoSave(bool force = false)
    {
        if ((CurrentIteration < 100 ||
            (CurrentIteration < 1000 && CurrentIteration % 10 == 0) ||
            CurrentIteration % 100 == 0 ||
            force) &&
            AmLogFileName != string.Empty)
        {
            LogManager.GetLogger().Info($"Saved automeasure plan at iteration {CurrentIteration} to file {AmLogFileName}");
            // The elapsed time is copied into the model before saving, so loading the .am file can
            // restore the timer.
            Plan.Model.Plan.ElapsedTime = ElapsedTimer.ElapsedTime.TotalSeconds;
            Plan.SaveTo(AmLogFileName);
        }
    }

    /// <summary>
    /// Resets the counters and timer and empties the IMU event list, but keeps the targets. Because
    /// MeasuredTargetCount becomes zero, the next Start opens a new CSV and .am file.
    /// </summary>
    [RelayCommand]
    private async Task ClearData()
    {
        ElapsedTimer.Reset();
        PreviousTime = TimeSpan.Zero;
        StartTime = DateTime.Now;
        CurrentIteration = 0;
        MeasuredTargetCount = 0;

        // Preserve plan content, but start every new run/data session with
        // a clean IMU event list.
        Plan.Model.Plan.ImuLogEntries.Clear();

        // Data is reset after the counters, so the session starts clean while the plan content is
        // kept.
        Data.Reset();
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task MeasureTransform()
    {
        try
        {
            // Resetting first means a failed or cancelled measurement leaves the identity
            // transform, never the earlier one.
            Plan.ActiveTransform = Transform3D.Identity;
            LastTrihedralQuality = double.NaN;

            var loc = Controller.CurrentPosition;
            var (measuredTrihedralTransform, quality, failReason) =
                await Controller.MeasureTrihedralAsync(loc);

            if (failReason == string.Empty)
            {
                // An empty failReason marks success. The measured pose is composed with the
                // inverse of the plan's nominal trihedral transform to give the transform applied
                // to target locations.
                Plan.ActiveTransform = measuredTrihedralTransform * Plan.TrihedralTransform.Inverse;
                LastTrihedralQuality = quality;
            }
            else
            {
                _uiService.PopupNotification(
                    "Trihedral Failed",
                    $"Trihedral measurement failed: {failReason}.");
            }
        }
        catch (OperationCanceledException)
        {
            // User cancelled the measurement
        }
        catch (Exception e)
        {
            _uiService.PopupNotification(
                "Trihedral Failed",
                $"Trihedral measurement failed: {e.Message}.");
        }

        // Runs on every path, including failure and cancel, so the status text and
        // CanClearTransform match the transform now in place.
        UpdateTransformStatus();
    }

    /// <summary>
    /// Returns target moves to nominal locations; the status then reports no active transform.
    /// </summary>
    [RelayCommand]
    public async Task ClearTransform()
    {
        Plan.ActiveTransform = Transform3D.Identity;
        UpdateTransformStatus();
        await Task.CompletedTask;
    }

    [RelayCommand]
    private void BeamPosition()
    {
        // Opens the beam position page in its own window for the same controller.
        _windowManagerService.ShowModeless("Beam Position", typeof(BeamPositionPageViewModel), Controller, null);
    }

    /// <summary>
    /// When the plan has targets, the user must confirm; declining leaves everything as it was. An
    /// empty plan resets without asking.
    /// </summary>
    [RelayCommand]
    private async Task NewAutoMeasurePlan()
    {
        var discard = Plan.Targets.Count > 0;
        if (discard)
            discard = !await _uiService.ConfirmationDialog(
                "New AutoMeasure Plan",
                "This will discard the current AutoMeasure Plan. Are you sure you want to continue?");

        if (discard)
            return;

        Plan.Reset();
        Data.Reset();
    }


    /// <summary>
    /// An .am file restores plan, data, iteration and elapsed time. A JSON file holds either an
    /// AutoMeasure plan or a drive file converted into one. Failures show in the info bar and leave
    /// the current plan as it was.
    /// </summary>
    [RelayCommand]
    private async Task OpenAutoMeasurePlan()
    {
        var options = new OpenFileDialogOptions
        {
            Folder = Common11.Utils.PathHelper.UserMeasurementsFolder(Controller.HostName),
            Filters =
            [
                "Automeasure Files (*.am;*.json)|*.json;*.am"
            ]
        };

        var fileName = await _uiService.OpenFile(options);
        if (fileName == string.Empty)
            return;

        try
        {
            InfoBar.Hide();

            // Open the plan (.am) file and possibly associated (.json) measurement file
            if (Path.GetExtension(fileName).Equals(".am", StringComparison.OrdinalIgnoreCase))
            {
                // Load the Protobuf Am/Data file
                try
                {
                    // The file is parsed before anything is cleared, so a bad file throws into the
                    // inner catch and leaves the current plan untouched.
                    var model = new AutoMeasurePlan(fileName);

                    // Reset data since we are loading this file new
                    await ClearData();

                    // ClearData above acted on the previous model, so the loaded model keeps its
                    // own iteration count and IMU entries. CurrentIteration is re-raised because
                    // it now reads from this model.
                    Plan.Model = model;
                    Plan.Model.FileName = fileName;
                    ElapsedTimer.ElapsedTime = TimeSpan.FromSeconds(Plan.Model.Plan.ElapsedTime);
                    OnPropertyChanged(nameof(CurrentIteration));

                    SendMessage(new AutoMeasureDataChangedMessage(AutoMeasureDataChangedMessage.ChangeType.DataLoaded));
                }
                catch (Exception e)
                {
                    ExceptionHelper.Log(e, $"Error loading plan+data from '{fileName}. Error was: {e.Message}");
                    InfoBar.SetError("Error loading plan from file", e.Message);
                }
            }
            else
            {
                // Load JSON file and check it contains an AM Plan or legacy Drive file
                var (type, token) = Comm11.Utils.FileIO.Load(fileName);

                if (type is null || token is null)
                    throw ExceptionHelper.Log(new("Unknown data file type cannot be imported as an AutoMeasure Plan"));

                // Every unknown or unreadable type throws; the outer catch turns that into a
                // warning.
                Plan.Model = type switch
                {
                    "DriveFile" =>
                        new(token.ToObject<DriveFile>() ??
                            throw ExceptionHelper.Log(new Exception("Drive File could not be opened. Invalid or corrupt file."))),
                    "AutoMeasurePlan" =>
                        AutoMeasurePlan.FromJson(token) ??
                        throw ExceptionHelper.Log(new Exception("AutoMeasure Plan File could not be opened. Invalid or corrupt file.")),
                    _ =>
                        throw ExceptionHelper.Log(new($"Data file type '{type}' cannot be imported as an AutoMeasure Plan")),
                };

                OnPropertyChanged(nameof(CanMeasureTransform));
                OnPropertyChanged(nameof(CanClearTransform));
                // Here ClearData runs after the new model is assigned, so it zeroes the imported
                // plan's iteration count and IMU entries.
                await ClearData();
            }
        }
        catch (Exception e)
        {
            InfoBar.SetWarning("Loading AutoMeasure Plan failed.", e.Message);
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Writes the plan model as JSON to a file the user picks. The default name is the plan's
    /// current file name, or a dated "AutoMeasure" name when the plan has none. Cancelling the
    /// picker writes nothing.
    /// </summary>
    [RelayCommand]
    private async Task SaveAutoMeasurePlan()
    {
        var options = new PickerConfig
        {
            PreferredLocation = PickerLocationId.DocumentsLibrary,
            Filter = {".json"},
            FileName = string.IsNullOrEmpty(Plan.FileName)
                ? PathHelper.NameWithDate("AutoMeasure", ".json")
                : Path.GetFileName(Plan.FileName),
        };
        var fileName = await _uiService.SaveFile(options);

        // User cancelled, exit early without error
        if (fileName == string.Empty)
            return;

        // Proceed to write file
        try
        {
            InfoBar.Hide();
            await File.WriteAllTextAsync(fileName, Plan.Model.ToJson());
            // The plan takes the new file name only after a successful write.
            Plan.FileName = fileName;
            InfoBar.SetSuccess("Saved AutoMeasure Plan successfully.");
        }
        catch (Exception e)
        {
            InfoBar.SetWarning("Saving Automeasure Plan failed.", $"Error was: {e.Message}");
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Opens the controller's measurements folder in the Windows file explorer; a launch failure is
    /// dismissed with a logged message.
    /// </summary>
    [RelayCommand]
    private async Task OpenLogFolder()
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                ArgumentList = { PathHelper.UserMeasurementsFolder(Controller.HostName) },
                FileName = "explorer.exe",
            });
        }
        catch (Exception e)
        {
            ExceptionHelper.Dismiss(e, $"Unable to open measurements log folder: {e.Message}");
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Returns diameters in metres: 12.7 mm (0.5 in), 25.4 mm (1 in), 38.1 mm (1.5 in), 30 mm, or
    /// the custom value at index 4. Any other index throws.
    /// </summary>
    private double TbDiameterForIndex(int idx, double customDiameter) => idx switch
    {
        0 => 12.7 / 1000,
        1 => 25.4 / 1000,
        2 => 1.5 * 25.4 / 1000,
        3 => 30.0 / 1000,
        4 => customDiameter,
        _ => throw new ArgumentOutOfRangeException(
            nameof(idx),
            idx,
            "Unknown tooling ball diameter choice")
    };

    [RelayCommand]
    private async Task NewTargetToolingBall()
    {
        InfoBar.Hide();

        // The tooling ball starts with an invalid location, so MoveToTarget refuses it until a
        // measurement gives it one.
        var newTb = new AutoMeasureTargetToolingBallViewModel(Plan, new()
        {
            Name = Plan.GenerateUniqueTargetName("TB"),
            Id = Guid.NewGuid().ToString(),
            IsEnabled = true,
            Tb = new()
            {
                Diameter = TbDiameterForIndex(TbDiameterIndex, TbCustomDiameter),
                Location = AzElRange.Invalid.ToProtoAer()
            }
        });

        Plan.AddTarget(newTb);

        // The new target is measured at once only if the LR is available and no run is active;
        // otherwise it waits with no location.
        if (Controller.IsAvailable && !IsExecuting)
            await ReMeasureTarget(newTb);
    }

    /// <summary>
    /// Same flow as the tooling ball, using the flip-test diameter choice.
    /// </summary>
    [RelayCommand]
    private async Task NewTargetFlipTest()
    {
        InfoBar.Hide();

        var newFt = new AutoMeasureTargetFlipTestViewModel(Plan, new()
        {
            Name = Plan.GenerateUniqueTargetName("FT"),
            Id = Guid.NewGuid().ToString(),
            IsEnabled = true,
            Ft = new()
            {
                Diameter = TbDiameterForIndex(FtTbDiameterIndex, FtCustomDiameter),
                Location = AzElRange.Invalid.ToProtoAer()
            }
        });

        Plan.AddTarget(newFt);

        if (Controller.IsAvailable && !IsExecuting)
            await ReMeasureTarget(newFt);
    }

    /// <summary>
    /// Self-test targets need no location or file, so the target is just added without measuring.
    /// </summary>
    [RelayCommand]
    private async Task NewTargetSelfTest()
    {
        InfoBar.Hide();

        var newTarget = new AutoMeasureTargetSelfTestViewModel(Plan, new()
        {
            Name = Plan.GenerateUniqueTargetName("ST"),
            Id = Guid.NewGuid().ToString(),
            IsEnabled = true,
            St = new()
        });

        Plan.AddTarget(newTarget);

        await Task.CompletedTask;
    }

    /// <summary>
    /// Builds a trajectory target from a CSV file the user picks. The file must have a header with
    /// Az, El, Range and PointSpacing columns, and each row becomes one scan point. Any read or
    /// parse error shows in the info bar and adds no target.
    /// </summary>
    [RelayCommand]
    private async Task NewTargetTrajectoryMove()
    {
        InfoBar.Hide();

        var filters = new List<string>()
        {
            "CSV Files (*.csv)|*.csv"
        };

        var options = new OpenFileDialogOptions
        {
            Folder = PathHelper.UserRootFolder(Controller.HostName),
            Filters = filters
        };

        var fileName = await _uiService.OpenFile(options);
        if (fileName == string.Empty)
            return;

        try
        {
            var data = new Common11.Utils.CsvReader(fileName, true);

            if (data.Headers.Contains("Az") == false
                || data.Headers.Contains("El") == false
                || data.Headers.Contains("Range") == false
                || data.Headers.Contains("PointSpacing") == false)
                throw new Exception("Trajectory file must have columns 'Az,El,Range,PointSpacing'");

            var points = new List<Geom11.AzElRangeSpacing>();

            // Each row adds one point, in file order, taken from the four named columns.
            for (var row = 0; row < data.Count; ++row)
                points.Add(new Geom11.AzElRangeSpacing(data.DoubleCol("Az")[row],
                    data.DoubleCol("El")[row],
                    data.DoubleCol("Range")[row],
                    data.DoubleCol("PointSpacing")[row]));

            var newTask = new AutoMeasureTargetTrajectoryMotionViewModel(Plan, new()
            {
                Name = Plan.GenerateUniqueTargetName("TM"),
                Id = Guid.NewGuid().ToString(),
                IsEnabled = true,
                Tm = new()
            });

            newTask.Model.Tm.ScanPoints.AddRange(points.Select(p => p.ToProtoAerSpacing()));

            Plan.AddTarget(newTask);
        }
        catch (Exception e)
        {
            InfoBar.SetError($"Unable to read trajectory from {fileName}.", $"Error was: {e.Message}");
            return;
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Links two tooling balls by their Ids. The scheduler in CheckNextTargetExecutionTime never
    /// waits on a scale bar.
    /// </summary>
    public void NewTargetScaleBar(AutoMeasureTargetToolingBallViewModel tb1, AutoMeasureTargetToolingBallViewModel tb2)
    {
        InfoBar.Hide();

        var newSb = new AutoMeasureTargetScaleBarViewModel(Plan, new()
        {
            Name = Plan.GenerateUniqueTargetName("SB"),
            Id = Guid.NewGuid().ToString(),
            IsEnabled = true,
            Sb = new()
            {
                Tb1 = tb1.Model.Id,
                Tb2 = tb2.Model.Id,
            }
        }, tb1, tb2);

        Plan.AddTarget(newSb);
    }

    /// <summary>
    /// Moves to a target's nominal location after mapping it through the active transform. It
    /// refuses while a run is active, while the LR is unavailable, or while the target has no valid
    /// location.
    /// </summary>
    internal async Task MoveToTarget(AutoMeasureTargetViewModel target)
    {
        if (!Controller.IsAvailable || IsExecuting)
        {
            InfoBar.SetWarning($"Cannot move to target {target.Name} because LR is unavailable or busy");
            LogManager.GetLogger().Info($"Automeasure: Cannot move to target {target.Name} because LR is unavailable or busy");
            return;
        }

        if (((AzElRange)target.Location).IsValid() == false)
        {
            InfoBar.SetWarning($"Cannot move because {target.Name} doesn't have a nominal location");
            LogManager.GetLogger().Info($"Automeasure: Cannot move to target {target.Name} because this target does not have a valid nominal location");
            return;
        }

        // With the identity transform the nominal location is used as it is; after a trihedral
        // measurement it is corrected.
        var actual = Plan.ActiveTransform.Multiply((AzElRange)target.Location);

        try
        {
            await Controller.SetPositionAsync(actual);
            InfoBar.SetSuccess($"Successfully moved to target {target.Name}.");
        }
        catch (Exception e)
        {
            InfoBar.SetError($"Failed to move to target {target.Name}.", "Error detail: " + e.Message);
            ExceptionHelper.Dismiss(e, $"Automeasure: Exception while moving to target {target.Name} because move operation failed.");
        }
    }

    /// <summary>
    /// Same move and status handling as the overload above, but the caller supplies the location
    /// and no validity check is made.
    /// </summary>
    internal async Task MoveToTarget(AzElRange location, string targetName)
    {
        if (!Controller.IsAvailable || IsExecuting)
        {
            InfoBar.SetWarning($"Cannot move to target {targetName} because LR is unavailable or busy");
            LogManager.GetLogger().Info($"Automeasure: Cannot move to target {targetName} because LR is unavailable or busy");
            return;
        }

        var actual = Plan.ActiveTransform.Multiply(location);

        try
        {
            await Controller.SetPositionAsync(actual);
            InfoBar.SetSuccess($"Successfully moved to target {targetName}.");
        }
        catch (Exception e)
        {
            InfoBar.SetError($"Failed to move to target {targetName}.", "Error detail: " + e.Message);
            ExceptionHelper.Dismiss(e, $"Automeasure: Exception while moving to target {targetName} because move operation failed.");
        }
    }

    /// <summary>
    /// Manual re-measure of a single target, refused during a run. A cancel shows as info; any
    /// other error shows in the info bar and is dismissed, not rethrown.
    /// </summary>
    internal async Task ReMeasureTarget(AutoMeasureTargetViewModel target)
    {
        if (!Controller.IsAvailable || IsExecuting)
        {
            InfoBar.SetError($"Cannot remeasure target {target.Name} because the LR is unavailable or busy");
            LogManager.GetLogger().Info($"Automeasure: Cannot remeasure target {target.Name} because LR is unavailable or busy");
            return;
        }

        try
        {
            await target.ReMeasure(this);
        }
        catch (OperationCanceledException)
        {
            // User cancelled the measurement
            InfoBar.SetInfo($"Re-measuring {target.Name} was cancelled.");
        }
        catch (Exception e)
        {
            InfoBar.SetError($"Critical error re-measuring {target.Name}", $"Error detail: {e.Message}");
            ExceptionHelper.Dismiss(e, $"Automeasure: Exception while re-measuring {target.Name}: {e.Message}");
        }
    }

    /// <summary>
    /// A random move, when enabled, happens once before the attempts, not on each retry. Only
    /// TimeoutException is retried; any other exception goes straight to Start and ends the run.
    /// </summary>
    private async Task AutoMeasureTarget(AutoMeasureTargetViewModel target, ILrLock controllerLock)
    {
        if (target is AutoMeasureTargetToolingBallViewModel tb)
            await CheckDoRandomMove(tb, controllerLock);

        InfoBar.Hide();

        const int MaxRetries = 5;
        var curRetry = 0;
        var success = false;

        while (!success)
        {
            try
            {
                await target.AutoMeasure(this, controllerLock, _cancellationTokenSource!.Token);
                success = true;
            }
            catch (TimeoutException)
            {
                LogManager.GetLogger().Info($"Automeasure Target {target.Name} timed out on retry {curRetry}");
                InfoBar.SetWarning($"Measuring {target.Name} timed out on retry {curRetry}");

                // The first attempt plus five retries gives six attempts. On the sixth timeout
                // curRetry becomes 6, which exceeds 5, so a timed-out result is recorded and the
                // exception goes on to Start.
                if (++curRetry > MaxRetries)
                {
                    await target.AddTimedOutResult(this);
                    InfoBar.SetError($"Measuring {target.Name} failed after {MaxRetries} retries. Giving up.");
                    LogManager.GetLogger().Info($"Automeasure Target {target.Name} failed after {MaxRetries} retries. Giving up.");
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Moves to a random direction at the current range, reads where the LR ended up, and returns
    /// to the starting position. It then logs the random nominal point and the reached point to the
    /// CSV with a "-Random" suffix.
    /// </summary>
    private async Task CheckDoRandomMove(AutoMeasureTargetToolingBallViewModel target, ILrLock controllerLock)
    {
        if (Settings.RandomMoveBeforeEachMeasure)
        {
            var loc = Controller.CurrentPosition;
            // The azimuth is uniform over [-π, π) and the elevation over [-π/4, π/4) radians. The
            // range is kept so only the angles change.
            var aerNom = new AzElRange(_random.NextDouble() * Math.PI * 2 - Math.PI, _random.NextDouble() * Math.PI / 2 - Math.PI / 4, loc.Range);
            await Controller.SetPositionAsync(aerNom, controllerLock);
            var aerMeas = Controller.CurrentPosition;

            // Returning to the saved position leaves the LR where it was, so the target
            // measurement that follows starts from the same pose.
            await Controller.SetPositionAsync(loc, controllerLock);

            await target.CsvLog(CsvLogFileName,
                aerNom,
                new()
                {
                    Env = CurrentEnv(),
                    Error = string.Empty,
                    Iteration = CurrentIteration,
                    MeasuredLocation = new(aerMeas.Az, aerMeas.El, aerMeas.Range, double.NaN),
                    Time = DateTime.UtcNow.ToTimestamp()
                },
                "-Random");
        }
        else
        {
            await Task.CompletedTask;
        }
    }

    /// <summary>
    /// Sets the status text from whether the active transform is the identity. The quality is shown
    /// with two decimals, and CanClearTransform is re-raised because that flag has no notification
    /// of its own.
    /// </summary>
    private void UpdateTransformStatus()
    {
        TransformStatusStr = Plan.IsActiveTransformIdentity
            ? $"There is no active transform."
            : $"Active Transform via Trihedral (Q={LastTrihedralQuality:F2})";

        OnPropertyChanged(nameof(CanClearTransform));
    }

    /// <summary>
    /// Called through the messenger registration made in OnNavigatedTo, so target descriptions
    /// follow the new units.
    /// </summary>
    public void Receive(UnitsChangedMessage message) => UpdateAllDescriptions();

    private void UpdateAllDescriptions()
    {
        // Every target rebuilds its description, including disabled ones.
        foreach (var t in Plan.Targets)
            t.RefreshDescription();
    }
}
