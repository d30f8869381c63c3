/*
 * Runs a repeated power-cycle test on the connected LR device, switching its power through a relay
 * reached over SNMP, and reports the results. InitializePowerRelay reads the relay state first,
 * and that read gates TestRunnable. RunTest then checks its preconditions, creates a dated log
 * folder and runs RunIteration once per iteration on the thread pool. Each iteration disconnects,
 * powers off, waits, powers on, then runs two checks side by side: a video-board ping, and the LR
 * leaving, rejoining and becoming Available in the broadcast list, followed by connect,
 * health-code checks and the optional self and flip tests. Per-stage timings and a tuple of
 * success counters feed Report.txt after every iteration and a PDF report at the end. StopTest
 * cancels the shared TokenSource and waits on _testDoneTcs, which RunTest completes only after its
 * cleanup.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.BroadcastListener;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUIInternal11.Reports;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

internal partial class PowerCycleControlPageViewModel : ControllerViewModel, INavigationAware
{
    private readonly INavigationService _navigationService;

    /// <summary>
    /// True only after a relay-state read over SNMP has succeeded; any later SNMP failure clears it
    /// through UpdatePowerRelayStateString(false), which also turns TestRunnable off.
    /// </summary>
    private bool DeviceInitialized { get; set; }

    [ObservableProperty]
    private bool _deviceAvailable;

    [ObservableProperty]
    private string _powerRelayStateString = "Unknown state";

    /// <summary>
    /// Editable text value; it is parsed into ActivePowerRelaySwitchIpAddress only by
    /// InitializePowerRelay, so edits have no effect until the relay is initialized again.
    /// </summary>
    [ObservableProperty]
    private string _powerRelaySwitchIpAddress = "192.168.0.3";

    [GeneratedRegex(@"^(?:[0-9]{1,3}\.){3}[0-9]{1,3}$")]
    private static partial Regex IpChecker();
    
    private bool IsDeviceIpValid()
        => IpChecker().IsMatch(PowerRelaySwitchIpAddress) && IPAddress.TryParse(PowerRelaySwitchIpAddress, out _);

    /// <summary>
    /// Null until the first successful parse in InitializePowerRelay; while it is null, both SNMP
    /// helpers return false without touching the network.
    /// </summary>
    private IPAddress? ActivePowerRelaySwitchIpAddress { get; set; }
    /// <summary>
    /// RunTest replaces this with Controller.VideoIpAddress when SaveVideo is set, before the first
    /// ping.
    /// </summary>
    private IPAddress _videoIpAddress = IPAddress.Parse("192.168.0.10");

    /// <summary>
    /// Cached result of the last successful SNMP read; TogglePowerRelay inverts this cached value
    /// rather than reading the relay first.
    /// </summary>
    private bool PowerRelaySwitchState { get; set; }
    
    [ObservableProperty]
    private bool _testRunning;

    [ObservableProperty]
    private bool _testRunnable;

    [ObservableProperty]
    private int _iterations = 25;

    [ObservableProperty]
    private string _currentIterationString = string.Empty;

    /// <summary>
    /// Seconds; RunIteration multiplies it by 1000 for Task.Delay, so 5 gives a 5000 ms off period.
    /// </summary>
    [ObservableProperty]
    private int _offTime = 5;

    [ObservableProperty]
    private bool _disconnect = true;

    [ObservableProperty]
    private bool _performSelfTest = true;

    [ObservableProperty]
    private bool _performFlipTest = true;

    [ObservableProperty]
    private bool _saveVideo = true;

    [ObservableProperty]
    private bool _stopOnError = true;

    [ObservableProperty]
    private string _linearUnits = UnitsHelper.LinearAbbrev;

    [ObservableProperty]
    private double _matteSphereRadius = 0.00635;

    /// <summary>
    /// These three timeouts are in seconds and RunIteration reads them at each power-on, so a
    /// change during a test applies from the next iteration.
    /// </summary>
    [ObservableProperty]
    private int _videoPingTimeout = 90;

    [ObservableProperty]
    private int _lrBroadcastingTimeout = 90;

    [ObservableProperty]
    private int _lrAvailableTimeout = 240;

    [ObservableProperty]
    private string _totalTestTimeElapsed = string.Empty;

    [ObservableProperty]
    private string _iterationTimeElapsed = string.Empty;

    /// <summary>
    /// Refreshes the two elapsed-time strings while a test runs; StartTimer and StopTimer attach
    /// and detach its handler.
    /// </summary>
    private DispatcherTimer UpdateElapsedTimer { get; } = new();
    /// <summary>
    /// Both stopwatches start at construction but RunTest restarts them. Every "elapsed time" log
    /// line and every stored stage time is measured on IterationStopwatch.
    /// </summary>
    private Stopwatch TestStopwatch { get; } =  Stopwatch.StartNew();
    private Stopwatch IterationStopwatch { get; } = Stopwatch.StartNew();

    /// <summary>
    /// Null until a run passes its preconditions; UpdateReportFile and GetVideoCaptureAsync do
    /// nothing when it is null.
    /// </summary>
    private string? TestLogFolder { get; set; }
    private string PdfFilename { get; set; } = string.Empty;

    /// <summary>
    /// Reset to all zeros with new() at the start of each run and incremented by the stage methods.
    /// Because it is a value tuple, assigning it to results.SuccessCounters copies it.
    /// </summary>
    private (int VideoPingSuccesses, int VideoCaptureSuccesses, int BroadcastTimeSuccesses, int AvailableTimeSuccesses, int ConnectSuccesses, int SelfTestSuccesses, int FlipTestSuccesses, int CompensationCodesCleared, int CompensationCodesNotCleared, int HomingErrors) _successCounters;
    /// <summary>
    /// Each list gets one NaN per iteration at power-on, and a stage that succeeds overwrites that
    /// last entry ([^1]) with seconds since power-on. For example, power-on at 12.0 s and a
    /// broadcast seen at 47.5 s stores 35.5. Failed or skipped stages stay NaN, and the report code
    /// filters them out with double.IsFinite.
    /// </summary>
    private readonly List<double> _videoPingTimes = [];
    private readonly List<double> _broadcastTimes = [];
    private readonly List<double> _availableTimes = [];

    /// <summary>
    /// RunContinuationsAsynchronously keeps StopTest's await continuation from running inline
    /// inside RunTest's TrySetResult call.
    /// </summary>
    private TaskCompletionSource<bool> _testDoneTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

    private void StartTimer()
    {
        UpdateElapsedTimer.Tick += DispatcherTimerTick;
        UpdateElapsedTimer.Start();
    }

    private void StopTimer()
    {
        UpdateElapsedTimer.Stop();
        UpdateElapsedTimer.Tick -= DispatcherTimerTick;
    }

    private void DispatcherTimerTick(object? sender, object e)
    {
        // The backslashes escape the separators in the TimeSpan custom format, so 1 h 2 min 3.456
        // s shows as "01:02:03.456". hh is the hours component only, so whole days are not shown.
        TotalTestTimeElapsed = TestStopwatch.Elapsed.ToString(@"hh\:mm\:ss\.fff");
        IterationTimeElapsed = IterationStopwatch.Elapsed.ToString(@"hh\:mm\:ss\.fff");
    }
    
    [ObservableProperty] 
    private bool _reportAvailable;
    /// <summary>
    /// Measured once in RunTest before the loop. Each flip test uses it, and a failed flip test
    /// moves the device back to it.
    /// </summary>
    private AzElRange _toolingBallPosition;

    public readonly StatusMessageControlViewModel LogMessages =
        new()
        {
            ShowLogFileButtons = false, ShowAutoscrollButton = false
        };
    /// <summary>
    /// Set per iteration to a new dated file; UpdateStatus appends to it only while it is non-null.
    /// </summary>
    private string? IterationLogFile { get; set; }

    /// <summary>
    /// IterationStopwatch reading taken right after the relay reports power on; later stage
    /// timestamps subtract it.
    /// </summary>
    private double PowerOnTime { get; set; }

    public PowerCycleControlPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    /// <summary>
    /// Any controller state change re-evaluates TestRunnable, because TestRunnable depends on the
    /// base class's IsAvailable.
    /// </summary>
    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
        => UpdateTestRunnable();

    private void UpdateTestRunnable()
    {
        // A test can start only when the controller is available, no run is active and the relay
        // has been read successfully. DeviceAvailable drops while a test runs, even if the relay
        // is initialized.
        TestRunnable = IsAvailable && !TestRunning && DeviceInitialized;
        DeviceAvailable = DeviceInitialized && !TestRunning;
    }

    private CancellationTokenSource TokenSource { get; set; } = new();
    private CancellationToken Token => TokenSource.Token;
    
    private void UpdateStatus(string msg)
    {
        // RunIteration and its stages call this from thread-pool threads, so the call is re-posted
        // to the UI queue and LogMessages and the file append run there. With no DispatcherQueue,
        // it runs on the calling thread.
        if (DispatcherQueue is not null && !DispatcherQueue.HasThreadAccess)
        {
            DispatcherQueue.TryEnqueue(() => UpdateStatus(msg));
            return;
        }

        var logMessage = new StatusMessage(msg, "Power Cycle Test");
        LogMessages.Add(logMessage);
        
        // Outside a test run, messages go only to the on-screen log.
        if (IterationLogFile is null) return;
        
        // The file is opened in append mode for each message and closed by using; the first
        // message of an iteration creates the file.
        using var sw = File.AppendText(IterationLogFile);
        sw.WriteLine($"{logMessage.Time:yyyy-MM-dd HH:mm:ss.fff} {logMessage.Message}");
    }

    /// <summary>
    /// Failure paths pass false, which clears DeviceInitialized and disables testing until
    /// InitializePowerRelay succeeds again.
    /// </summary>
    private void UpdatePowerRelayStateString(bool deviceInitialized = true)
    {
        if (DispatcherQueue is not null && !DispatcherQueue.HasThreadAccess)
        {
            DispatcherQueue.TryEnqueue(() => UpdatePowerRelayStateString(deviceInitialized));
            return;
        }

        DeviceInitialized = deviceInitialized;
        UpdateTestRunnable();
        PowerRelayStateString = !DeviceInitialized ? "Unknown state" : PowerRelaySwitchState ? "Power is on" : "Power is off";
    }
    
    /// <summary>
    /// Performs an SNMP v1 GET on UDP port 161 with a 2000 ms timeout. The return value reports
    /// whether the read succeeded, not whether power is on; the state itself lands in
    /// PowerRelaySwitchState.
    /// </summary>
    private bool GetPowerRelayState()
    {
        if (ActivePowerRelaySwitchIpAddress is null) return false;
        try
        {
            var results = Messenger.Get(VersionCode.V1,
                        new IPEndPoint(ActivePowerRelaySwitchIpAddress, 161),
                        new OctetString("public"), [new Variable(new ObjectIdentifier("1.3.6.1.4.1.1620.1.1.1.1.0"))], 2000);
            // The request carries a single variable, so results[0] is its value; "1" means on and
            // any other value means off.
            PowerRelaySwitchState = results[0].Data.ToString() == "1";
        }
        catch
        {
            UpdatePowerRelayStateString(false);
            UpdateStatus("Communication error occurred while getting power relay switch state, connection needs to be re-initialized.");
            return false;
        }
        UpdatePowerRelayStateString();
        return true;
    }
    
    /// <summary>
    /// Performs an SNMP v1 SET, then reads the state back through GetPowerRelayState. The cached
    /// state and the status string therefore come from the device, and the result is true only when
    /// both calls succeeded.
    /// </summary>
    private bool SetPowerRelay(bool on)
    {
        if (ActivePowerRelaySwitchIpAddress is null) return false;
        try
        {
            Messenger.Set(VersionCode.V1,
                        new IPEndPoint(ActivePowerRelaySwitchIpAddress, 161),
                        new OctetString("public"), [
                            new Variable(new ObjectIdentifier("1.3.6.1.4.1.1620.1.1.1.1.0"), on ? new Integer32(1) : new Integer32(0))
                        ], 2000);
        }
        catch
        {
            UpdatePowerRelayStateString(false);
            UpdateStatus("Communication error occurred while getting power relay switch state, connection needs to be re-initialized.");
            return false;
        }
        return GetPowerRelayState();
    }

    /// <summary>
    /// The return value is discarded; failures are reported to the log by SetPowerRelay itself.
    /// </summary>
    [RelayCommand]
    private void TogglePowerRelay()
        => SetPowerRelay(!PowerRelaySwitchState);
    
    /// <summary>
    /// Returns false on any stage failure and true on full success. It also returns true when
    /// cancellation is seen at a check point, which leaves RunTest's loop to notice the cancelled
    /// token and report it.
    /// </summary>
    private async Task<bool> RunIteration(IPAddress address)
    {
        if (Disconnect)
        {
            try
            {
                UpdateStatus("Disconnecting...");
                await Controller!.DisconnectAsync();
                UpdateStatus($"Disconnect completed, elapsed time = {IterationStopwatch.Elapsed.TotalSeconds:F4}s");
            }
            catch (Exception e)
            {
                UpdateStatus($"Unable to disconnect: {e.Message}.");
                return false;
            }
        }

        UpdateStatus("Powering off...");
        if (!SetPowerRelay(false))
        {
            UpdateStatus("Unable to toggle power relay switch.");
            return false;
        }
        UpdateStatus($"Power off completed, elapsed time = {IterationStopwatch.Elapsed.TotalSeconds:F4}s");
        
        UpdateStatus($"Waiting {OffTime}s before power on...");
        // If the token is cancelled during the delay, Task.Delay throws
        // OperationCanceledException, which reaches RunTest's catch. The check below covers
        // cancellation that lands just as the delay finishes.
        await Task.Delay(OffTime * 1_000, Token);
        if (Token.IsCancellationRequested)
        {
            UpdateStatus("Test was stopped.");
            // Returning true here keeps this from counting as an error; RunTest then sees the
            // cancelled token and logs "Test was cancelled." instead of an error stop.
            return true;
        }
        UpdateStatus($"Finished wait before power on, elapsed time = {IterationStopwatch.Elapsed.TotalSeconds:F4}s");
        UpdateStatus($"Powering on...");
        if (!SetPowerRelay(true))
        {
            UpdateStatus("Unable to toggle power relay switch.");
            return false;
        }
        PowerOnTime = IterationStopwatch.Elapsed.TotalSeconds;
        UpdateStatus($"Power on complete, elapsed time = {PowerOnTime:F4}");

        // Placeholders for this iteration; the stage methods overwrite them by index ^1 when they
        // succeed.
        _videoPingTimes.Add(double.NaN);
        _broadcastTimes.Add(double.NaN);
        _availableTimes.Add(double.NaN);
        // The video ping and the LR wait run side by side on the thread pool, so a slow video
        // board does not delay the LR timings. A token that is already cancelled makes Task.Run
        // cancel, and the await then throws.
        var confirmVideoTask = SaveVideo ? 
                                Task.Run(() => ConfirmVideo(TimeSpan.FromSeconds(VideoPingTimeout)), Token) :
                                null;
        var confirmLrTask = Task.Run(() => ConfirmLr(address, TimeSpan.FromSeconds(LrBroadcastingTimeout), TimeSpan.FromSeconds(LrAvailableTimeout)), Token);

        // Counts as passed when video is not checked; a null result from ConfirmVideo (cancelled)
        // counts as failed.
        var confirmVideoResult = true;
        if (confirmVideoTask is not null)
        {
            var result = await confirmVideoTask;
            confirmVideoResult = result.HasValue && result.Value;
        }

        var confirmLrResult = await confirmLrTask;
        // Null means the LR wait was cancelled; the iteration returns true so RunTest handles the
        // cancellation.
        if (confirmLrResult is null) return true;
        // The capture is reached only when SaveVideo is on and the ping succeeded; the final
        // result still requires both the capture and the LR outcome.
        if (!SaveVideo || !confirmVideoResult) return confirmVideoResult && confirmLrResult.Value;
        
        confirmVideoResult = await GetVideoCaptureAsync();
        if (!confirmVideoResult) UpdateStatus("Unable to capture video image.");
        return confirmVideoResult && confirmLrResult.Value;
    }
    
    /// <summary>
    /// Blocking ping loop run via Task.Run. It returns null on cancellation, false on timeout and
    /// true on the first reply, and records the reply time relative to power-on.
    /// </summary>
    private bool? ConfirmVideo(TimeSpan videoPingTimeout)
    {
        #region Wait for the video board to Ping

        UpdateStatus("Waiting for video board ping...");
        var videoPing = PingAddress(_videoIpAddress, videoPingTimeout, Token);
        if (videoPing is null) return null;
        if (!videoPing.Value)
        {
            UpdateStatus("Timed out waiting for a ping response from the video board.");
            return false;
        }
        var videoPingDurationSeconds = IterationStopwatch.Elapsed.TotalSeconds;
        UpdateStatus($"Video board ping received, elapsed time = {videoPingDurationSeconds:F4}s");
        _successCounters.VideoPingSuccesses += 1;
        _videoPingTimes[^1] = videoPingDurationSeconds - PowerOnTime;

        #endregion

        return true;
    }

    /// <summary>
    /// Stages run in order: leave the broadcast list, reappear, become Available, connect, clear
    /// health codes, then the optional self and flip tests. Each stage returns null on cancellation
    /// and false on timeout or failure, and each success bumps its own counter.
    /// </summary>
    private async Task<bool?> ConfirmLr(IPAddress lrAddress, TimeSpan lrBroadcastingTimeout, TimeSpan lrAvailableTimeout)
    {
        #region Wait for the LR system to not be in the broadcast list

        UpdateStatus($"Ensuring LR has been cleared from broadcast list...");
        // Waiting for the old entry to drop out first makes the next "broadcasting" detection
        // reflect a fresh broadcast after power-on, not a leftover entry from before power-off.
        var clearedLrBroadcast = await WaitForLrNotBroadcastingAsync(lrAddress);
        if (clearedLrBroadcast is null) return null;
        if (!clearedLrBroadcast.Value)
        {
            UpdateStatus($"Timed out waiting for LR clear from broadcast list.");
            return false;
        }
        UpdateStatus($"LR has been cleared from broadcast list.");

        #endregion

        #region Wait for the LR system to be in the broadcast list
        
        UpdateStatus($"Waiting for LR to start broadcasting...");
        var hasBroadcast = await WaitForLrBroadcastingAsync(lrAddress, lrBroadcastingTimeout);
        if (hasBroadcast is null) return null;
        if (!hasBroadcast.Value)
        {
            UpdateStatus($"Timed out waiting for LR to start broadcasting.");
            return false;
        }
        {
            // The extra braces only scope the local; the stored value is seconds since power-on,
            // such as 47.5 − 12.0 = 35.5.
            var broadcastDuration = IterationStopwatch.Elapsed.TotalSeconds;
            UpdateStatus($"LR started broadcasting, elapsed time = {broadcastDuration:F4}s");
            _successCounters.BroadcastTimeSuccesses += 1;
            _broadcastTimes[^1] = broadcastDuration - PowerOnTime;
        }

        #endregion

        #region Wait for the LR system to be available to connect

        UpdateStatus("Waiting for LR to become available...");
        var becameAvailable = await WaitForLrAvailableAsync(lrAddress, lrAvailableTimeout);
        if (becameAvailable is null) return null;
        if (!becameAvailable.Value)
        {
            UpdateStatus($"Timed out waiting for LR to become available.");
            return false;
        }
        {
            var availableDuration = IterationStopwatch.Elapsed.TotalSeconds;
            UpdateStatus($"LR became available, elapsed time = {availableDuration:F4}s");
            _successCounters.AvailableTimeSuccesses += 1;
            _availableTimes[^1] = availableDuration - PowerOnTime;
        }

        #endregion

        #region Connect to the LR system

        UpdateStatus("Connecting to LR...");
        try
        {
            // The IsConnected check covers ConnectAsync returning without throwing but not
            // connected. Cancellation here is caught by the catch below and reported as false, not
            // null.
            await Controller!.ConnectAsync(lrAddress, Token);
            if (!Controller.IsConnected)
            {
                UpdateStatus("Unable to connect to LR.");
                return false;
            }
        }
        catch (Exception e)
        {
            UpdateStatus($"Unable to connect to LR: {e.Message}");
            return false;
        }
        UpdateStatus($"Connected to LR, elapsed time = {IterationStopwatch.Elapsed.TotalSeconds:F4}s");
        _successCounters.ConnectSuccesses += 1;

        #endregion

        #region Wait for Active Health Codes to Clear

        // Logged as comma-separated fields so the iteration log can be parsed line by line.
        UpdateStatus($"Active LR Health Codes (On Connect):");
        var activeCodes = Controller!.HealthStatus.GetActiveCodes().ToArray();
        if (activeCodes.Length == 0)
        {
            UpdateStatus(" None");
        }
        foreach (var code in activeCodes)
        {
            UpdateStatus($" HealthCode,{code.Code},IsError{code.IsError},Description,{code.Description}");
        }

        // Homing codes are checked first; when homing and compensation codes are both active, the
        // iteration fails at once without waiting.
        if (HasBadHomeHealthCodes())
        {
            UpdateStatus($"Error occurred during homing.");
            _successCounters.HomingErrors += 1;
            return false;
        }
        // Polls every 100 ms for up to 30 s. Exactly one of CompensationCodesCleared and
        // CompensationCodesNotCleared is incremented per wait.
        if (HasBadCompensationHealthCodes())
        {
            UpdateStatus($"Found health code(s) affecting measurements, waiting for codes to clear ...");
            var sw = new Stopwatch();
            sw.Start();
            var codesCleared = false;
            while (sw.Elapsed < TimeSpan.FromSeconds(30))
            {
                if (!HasBadCompensationHealthCodes())
                {
                    _successCounters.CompensationCodesCleared += 1;
                    UpdateStatus($"Health code(s) affecting measurements have cleared.");
                    codesCleared = true;
                    break;
                }
                // Cancellation seen between polls returns null. Cancellation during the delay
                // below throws OperationCanceledException instead.
                if (TokenSource?.Token.IsCancellationRequested == true) return null; 
                await Task.Delay(100, Token);
            }
            if (!codesCleared)
            {
                _successCounters.CompensationCodesNotCleared += 1;
                UpdateStatus($"Health code(s) affecting measurements never cleared");
                return false;
            }
        }

        #endregion

        // Defaults to true so that a disabled self-test does not fail the iteration; the flip test
        // follows the same rule.
        var selfTestSuccessful = true;
        if (PerformSelfTest)
        {
            #region Perform a Self-Test

            IConfigNode? selfTestSettings;
            // When the "Self Test" node is absent, selfTestSettings stays null and each threshold
            // falls back to the literal after ??.
            Controller.DesktopSettings.Root.Nodes.TryGetValue("Self Test", out selfTestSettings);
            var selfTestOp = new SelfTestOperation(Controller);
            await selfTestOp.ExecuteAsync(selfTestSettings?.Entries["Mirror Offset Spread Threshold"].GetValue<double>() ?? 75e-6,
                selfTestSettings?.Entries["Mirror Offset Std Dev Threshold"].GetValue<double>() ?? 10e-6,
                selfTestSettings?.Entries["Mirror Mean Quality Threshold"].GetValue<double>() ?? 200.0,
                selfTestSettings?.Entries["Mirror Percent Quality Threshold"].GetValue<double>() ?? 0.8);

            var selfTestResults = selfTestOp.SelfTestStatus;
            selfTestSuccessful = selfTestResults.SelfTestSuccessful;
            UpdateStatus($"Self Test completed, elapsed time = {IterationStopwatch.Elapsed.TotalSeconds:F4}s");
            UpdateStatus(selfTestSuccessful ? "Self Test was successful." : "Self Test was not successful.");
            if (selfTestSuccessful)
            {
                _successCounters.SelfTestSuccesses += 1;
            }

            UpdateStatus("Self Test Results:");
            UpdateStatus($" ElapsedTime,{selfTestResults.ElapsedTime.TotalSeconds}");
            UpdateStatus($" MirrorOffset,{selfTestResults.MirrorOffset}");
            UpdateStatus($" MirrorOffsetSpread,{selfTestResults.MirrorOffsetSpread}");
            UpdateStatus($" MirrorOffsetStdDev,{selfTestResults.MirrorOffsetStdDev}");
            UpdateStatus($" MeanQuality,{selfTestResults.MeanQuality}");
            UpdateStatus($" HeadTemp,{selfTestResults.HeadTemp}");

            #endregion
        }

        var flipTestSuccessful = true;
        if (PerformFlipTest)
        {
            #region Perform a Flip-Test

            // On failure the device is moved back to the tooling-ball position measured in
            // RunTest, so the next iteration starts from the same aim.
            var flipTestOp = new FlipTestOperation(Controller);
            await flipTestOp.ExecuteAsync(MatteSphereRadius, _toolingBallPosition);
            var flipTestResults = flipTestOp.FlipTestStatus;
            flipTestSuccessful = flipTestResults.FlipTestSuccessful;
            UpdateStatus($"Flip Test completed, elapsed time = {IterationStopwatch.Elapsed.TotalSeconds:F4}s");
            UpdateStatus(flipTestSuccessful ? "Flip Test was successful." : "Flip Test was not successful.");
            if (flipTestSuccessful)
            {
                _successCounters.FlipTestSuccesses += 1;
            }
            else
            {
                await Controller.SetPositionAsync(_toolingBallPosition);
            }

            UpdateStatus("Flip Test Results:");
            UpdateStatus($" ElapsedTime,{flipTestResults.ElapsedTime.TotalSeconds}");
            UpdateStatus($" FrontMeasurement.Az,{flipTestResults.FrontMeasurement.Az}");
            UpdateStatus($" FrontMeasurement.El,{flipTestResults.FrontMeasurement.El}");
            UpdateStatus($" FrontMeasurement.Range,{flipTestResults.FrontMeasurement.Range}");
            UpdateStatus($" DifferenceMeasurement.Az,{flipTestResults.DifferenceMeasurement.Az}");
            UpdateStatus($" DifferenceMeasurement.El,{flipTestResults.DifferenceMeasurement.El}");
            UpdateStatus($" DifferenceMeasurement.Range,{flipTestResults.DifferenceMeasurement.Range}");

            #endregion
        }
        
        // Disabled tests count as passed, so with both off an iteration succeeds once the
        // health-code stage passes.
        return selfTestSuccessful && flipTestSuccessful;
    }

    private bool HasBadCompensationHealthCodes()
    {
        // Only code 55001 counts here; the caller waits for it to clear.
        return Controller!.HealthStatus.GetActiveCodes().Any(static code => code.Code == 55001);
    }

    private bool HasBadHomeHealthCodes()
    {
        // Half-open range: 50201 and 50217 match, 50218 does not.
        return Controller!.HealthStatus.GetActiveCodes().Any(static code => code.Code is >= 50201 and < 50218);
    }

    /// <summary>
    /// Synchronous loop in which each Send waits up to 1000 ms. Failed replies are retried until
    /// the overall timeout, so the 2 s check in RunTest allows about two attempts. Cancellation is
    /// checked only after a failed attempt, and the default token never cancels, so that call
    /// returns only true or false.
    /// </summary>
    private bool? PingAddress(IPAddress address, TimeSpan timeout, CancellationToken ct = default)
    {
        var pinger = new Ping();
        var sw = new Stopwatch();
        sw.Start();
        while (sw.Elapsed < timeout)
        {
            var result = pinger.Send(address, 1000);
            if (result.Status == IPStatus.Success)
                return true;
            if (ct.IsCancellationRequested)
                return null;
        }
        
        return false;
    }

    private async Task<bool> GetVideoCaptureAsync()
    {
        // Without a log folder there is nowhere to save the image, so the capture counts as
        // failed.
        if (TestLogFolder is null) return false;
        var newImageFilename = Path.Combine(TestLogFolder!, PathHelper.NameWithDate("CapturedImage", ".jpg"));
        try
        {
            var imageData = await Controller!.CaptureRawVideoSnapshotAsync(false, Token);
            // A null or empty snapshot counts as failed and nothing is written.
            if (imageData is { Length: > 0 })
            {
                // Save the valid image capture
                await File.WriteAllBytesAsync(newImageFilename, imageData, Token);
                UpdateStatus("Acquired video image: " + newImageFilename + ".");
                UpdateStatus($"Video image captured, elapsed time = {IterationStopwatch.Elapsed.TotalSeconds:F4}s");
                _successCounters.VideoCaptureSuccesses += 1;
                return true;
            }
            else
            {
                UpdateStatus($"Unable to acquire video image.");
                return false;
            }
        }
        catch (Exception exc)
        {
            // Removes a partly written image so a failed capture leaves no file behind.
            if (File.Exists(newImageFilename))
                File.Delete(newImageFilename);
            UpdateStatus("Exception occurred while getting video capture: " + exc.Message);
            return false;
        }
    }
    
    /// <summary>
    /// Compares the string form of the address with each entry's IpAddress in a snapshot taken by
    /// CurrentList().
    /// </summary>
    private static bool IsLrInBroadcastList(IPAddress address)
        => Context.Instance.LrBroadcastInfoListener.OnlineLrs.CurrentList()
            .Any(lr => lr.IpAddress == address.ToString());

    /// <summary>
    /// This is true only when the first matching entry is Available. If there is no
    /// entry at all, FirstOrDefault gives false.
    /// </summary>
    private static bool LrAvailableForConnect(IPAddress address) =>
        Context.Instance.LrBroadcastInfoListener.OnlineLrs.CurrentList()
                .Where(lr => lr.IpAddress == address.ToString())
                .Select(lr => lr.Status is LrStatus.Available)
                .FirstOrDefault() is true;

    /// <summary>
    /// Polls every 100 ms for up to twice LrBroadcastInfoList.StaleEntryTimeLimit; a 5 s limit, for
    /// instance, would allow 10 s. It returns null on cancellation and false if the entry never
    /// drops out.
    /// </summary>
    private async Task<bool?> WaitForLrNotBroadcastingAsync(IPAddress address)
    {
        var sw = new Stopwatch();
        sw.Start();
        while (sw.Elapsed < 2 * LrBroadcastInfoList.StaleEntryTimeLimit)
        {
            if (!IsLrInBroadcastList(address))
                return true;
            if (TokenSource?.Token.IsCancellationRequested is true) return null;
            await Task.Delay(100, Token);
        }
        return false;
    }
    
    /// <summary>
    /// Same polling pattern with the caller's timeout; true as soon as any entry with this address
    /// appears.
    /// </summary>
    private async Task<bool?> WaitForLrBroadcastingAsync(IPAddress address, TimeSpan timeout)
    {
        var sw = new Stopwatch();
        sw.Start();
        while (sw.Elapsed < timeout)
        {
            if (IsLrInBroadcastList(address))
                return true;
            if (TokenSource?.Token.IsCancellationRequested is true) return null;
            await Task.Delay(100, Token);
        }
        return false;
    }
    
    /// <summary>
    /// Same pattern, but it needs the matching entry to report LrStatus.Available rather than
    /// merely be present.
    /// </summary>
    private async Task<bool?> WaitForLrAvailableAsync(IPAddress address, TimeSpan timeout)
    {
        var sw = new Stopwatch();
        sw.Start();
        while (sw.Elapsed < timeout)
        {
            if (LrAvailableForConnect(address))
                return true;
            if (TokenSource?.Token.IsCancellationRequested is true) return null;
            await Task.Delay(100, Token);
        }
        return false;
    }
    
    /// <summary>
    /// File.CreateText truncates, so Report.txt is rewritten after every iteration and always shows
    /// the totals so far. Every count is out of the iterations run so far, not out of Iterations.
    /// </summary>
    private void UpdateReportFile(int iteration)
    {
        if (TestLogFolder is null) return;
        
        var reportFilename = Path.Combine(TestLogFolder, "Report.txt");
        using var sw = File.CreateText(reportFilename);

        sw.WriteLine($@"Iterations {iteration} of {Iterations} completed");
        sw.WriteLine($@"System started broadcasting {_successCounters.BroadcastTimeSuccesses} of {iteration} times.");
        // double.IsFinite drops the NaN placeholders, so [30.1, NaN, 31.3] averages to 30.7. The
        // average and deviation lines are omitted when no stage time succeeded.
        var nonNanBroadcastTimes = _broadcastTimes.Where(double.IsFinite).ToArray();
        if (nonNanBroadcastTimes.Length > 0)
        {
            sw.WriteLine($@"System started broadcasting on average {nonNanBroadcastTimes.Average():F4}s after power up (Std Dev of {nonNanBroadcastTimes.StandardDeviation():F4}s).");
        }

        sw.WriteLine($@"System became available {_successCounters.AvailableTimeSuccesses} of {iteration} times.");
        var nonNanAvailableTimes = _availableTimes.Where(double.IsFinite).ToArray();
        if (nonNanAvailableTimes.Length > 0)
        {
            sw.WriteLine($@"System became available on average {nonNanAvailableTimes.Average():F4}s after power up (Std Dev of {nonNanAvailableTimes.StandardDeviation():F4}s).");
        }

        sw.WriteLine($@"System connected {_successCounters.ConnectSuccesses} of {iteration} times.");
        if (SaveVideo)
        {
            sw.WriteLine($@"System successfully received a ping from the video board {_successCounters.VideoPingSuccesses} of {iteration} times.");
            var nonNanVideoTimes = _videoPingTimes.Where(double.IsFinite).ToArray();
            if (nonNanVideoTimes.Length > 0)
            {
                sw.WriteLine($@"System successfully received a ping from the video board on average {nonNanVideoTimes.Average():F4}s after power up (Std Dev of {nonNanVideoTimes.StandardDeviation():F4}s).");
            }

            sw.WriteLine($@"System successfully capture the video {_successCounters.VideoCaptureSuccesses} of {iteration} times.");
        }

        if (PerformSelfTest)
        {
            sw.WriteLine($@"System successfully performed a self-test {_successCounters.SelfTestSuccesses} of {iteration} times.");
        }

        if (PerformFlipTest)
        {
            sw.WriteLine($@"System successfully performed a flip-test {_successCounters.FlipTestSuccesses} of {iteration} times.");            
        }
        sw.Close();
    }
    
    /// <summary>
    /// Copies the run settings and counters into results, computes the stage-time statistics the
    /// same way as UpdateReportFile, and generates the PDF at PdfFilename.
    /// </summary>
    private void CreateReportFile(
        PowerCycleResults results)
    {
        results.DataCollectionStop = DateTime.Now;
        results.DisconnectBeforePowerOff = Disconnect;
        results.StopOnError = StopOnError;
        results.PerformSelfTest = PerformSelfTest;
        results.PerformFlipTest = PerformFlipTest;
        results.SaveVideo = SaveVideo;
        results.OffTime = OffTime;
        results.MatteSphereRadius = MatteSphereRadius;
        results.VideoBoardPingTimeout = VideoPingTimeout;
        results.LrBroadcastingPingTimeout = LrBroadcastingTimeout;
        results.LrAvailablePingTimeout = LrAvailableTimeout;
        results.SuccessCounters = _successCounters;
        
        var nonNanBroadcastTimes = _broadcastTimes.Where(double.IsFinite).ToArray();
        // When no finite times exist, the average and deviation are left unassigned on results.
        if (nonNanBroadcastTimes.Length > 0)
        {
            results.BroadcastTimeAverage = nonNanBroadcastTimes.Average();
            results.BroadcastTimeStandardDeviation = nonNanBroadcastTimes.StandardDeviation();
        }
        
        var nonNanAvailableTimes = _availableTimes.Where(double.IsFinite).ToArray();
        if (nonNanAvailableTimes.Length > 0)
        {
            results.AvailableTimeAverage = nonNanAvailableTimes.Average();
            results.AvailableTimeStandardDeviation = nonNanAvailableTimes.StandardDeviation();
        }

        if (SaveVideo)
        {
            var nonNanVideoTimes = _videoPingTimes.Where(double.IsFinite).ToArray();
            if (nonNanVideoTimes.Length > 0)
            {
                results.VideoTimeAverage = nonNanVideoTimes.Average();
                results.VideoTimeStandardDeviation = nonNanVideoTimes.StandardDeviation();
            }
        }

        var (report, _) = new PowerCycleReport(results).GenerateReport(PdfFilename);
        ReportAvailable = report;
    }
    
    [RelayCommand]
    private async Task RunTest()
    {
        // Early returns below leave every other piece of run state untouched, because TestRunning
        // is set only after all precondition checks pass.
        ReportAvailable = false;
        #region Confirm LR to start

        // Extract the IP Address
        var controllerAddress = Controller!.Address;
        if (controllerAddress is null)
        {
            UpdateStatus("Device IP address is unknown, test cannot be run.");
            return;
        }

        // With the controller IP Address known, do some additional health checks...
        if (!IsLrInBroadcastList(controllerAddress))
        {
            UpdateStatus("Device is not in broadcast list, test cannot be run.");
            return;
        }

        // Uses the controller's video address and a 2 s ping; without a token this ping returns
        // only true or false.
        if (SaveVideo)
        {
            _videoIpAddress = Controller!.VideoIpAddress;
            if (PingAddress(_videoIpAddress, TimeSpan.FromSeconds(2)) == false)
            {
                UpdateStatus("Could not get a response from the video board, test cannot be run.");
                return;
            }
        }

        if (PerformFlipTest)
        {
            // The lock covers both the initial measurement and the move back onto the ball, and it
            // is released at the end of this block, before the iterations start.
            using var lrLock = Controller.TryLock();
            try
            {
                var flipTestToolingBallPosition = await Controller.MeasureMatteSphereAsync(new AzElRange(Controller.CurrentPosition.Az, Controller.CurrentPosition.El, Controller.CurrentPosition.Range), MatteSphereRadius, lrLock, Compensations.All);
                // A measurement quality below 50 aborts the run before any folder or state is
                // created.
                if (flipTestToolingBallPosition.Item1.Quality < 50)
                {
                    UpdateStatus("Unable to preform initial tooling ball measurement, test cannot be run.");
                    UpdateStatus(" Please confirm tooling ball can be measured for flip test.");
                    return;
                }
                _toolingBallPosition = (AzElRange)flipTestToolingBallPosition.Item1;
            }
            catch (OperationCanceledException)
            {
                UpdateStatus("Initial tooling ball measurement was cancelled.");
                return;
            }
            await Controller.SetPositionAsync(_toolingBallPosition, lrLock);
        }
        #endregion

        // One dated folder per run, named with the host; the iteration logs, images, Report.txt
        // and the PDF all go here.
        TestLogFolder = PathHelper.LrFolderWithDate(PathHelper.LrFilePath.Test, "Test", Controller.HostName);
        Directory.CreateDirectory(TestLogFolder);
        PdfFilename = Path.Combine(TestLogFolder, PathHelper.NameWithDate("PowerCycleTest_" + Controller.HostName, ".pdf"));
        
        var results = new PowerCycleResults(Iterations, Controller.HostName, SystemInfo.SystemInfoItems(Controller));

        var testComplete = true;
        try
        {
            #region Initialize
            // A fresh completion source and token source for each run, so StopTest cancels and
            // waits on this run and not an earlier one.
            _testDoneTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            TokenSource = new CancellationTokenSource();
            TestRunning = true;
            UpdateTestRunnable();
            StartTimer();
            TestStopwatch.Restart();
            _successCounters = new();
            _videoPingTimes.Clear();
            _broadcastTimes.Clear();
            _availableTimes.Clear();
            #endregion

            for (var i = 0; i < Iterations; i++)
            {
                #region Perform an iteration
                CurrentIterationString = $"Currently running iteration {i + 1} of {Iterations}";
                IterationStopwatch.Restart();
                // Each iteration writes to its own dated log file.
                IterationLogFile = Path.Combine(TestLogFolder, PathHelper.NameWithDate("LogFile", ".txt"));
                UpdateStatus($"Starting iteration {i + 1}");
                // RunIteration runs on the thread pool, which is why UpdateStatus and
                // UpdatePowerRelayStateString marshal back to the UI queue.
                var iterationSuccessful = await Task.Run(() => RunIteration(controllerAddress!), Token);
                UpdateStatus($"Iteration {i + 1} complete in {IterationStopwatch.Elapsed.TotalSeconds:F4}s.");
                IterationStopwatch.Stop();
                UpdateReportFile(i + 1);
                results.IterationsComplete = i + 1;
                // The loop continues when the iteration passed or errors are ignored, and no
                // cancel has been requested. A failure with StopOnError on stops with the error
                // message, and any cancel stops with "Test was cancelled."
                if (iterationSuccessful || !StopOnError)
                {
                    if (Token.IsCancellationRequested is false) continue;
                }
                
                testComplete = false;
                var updateMessage = !iterationSuccessful && StopOnError ? "Test was stopped due to an error." : "Test was cancelled.";
                UpdateStatus(updateMessage);
                CurrentIterationString = updateMessage;
                results.Result = updateMessage;
                break;
                #endregion
            }
        }
        catch (OperationCanceledException)
        {
            UpdateStatus("Test was cancelled.");
            testComplete = false;
            CurrentIterationString = "Test was cancelled.";
            results.Result = "Test was cancelled.";
        }
        catch (Exception e)
        {
            // Cleared first so the error message goes only to the on-screen log and not to the
            // iteration file.
            IterationLogFile = null;
            UpdateStatus($"Test was stopped due to an error: {e.Message}");
            testComplete = false;
            CurrentIterationString = "Test was stopped due to an error.";
            results.Result = "Test was stopped due to an error.";
        }
        
        // A PDF is produced only when at least one iteration finished, including runs that were
        // stopped or cancelled.
        if (results.IterationsComplete > 0)
        {
            CreateReportFile(results);
            ReportAvailable = true;
        }
        if (testComplete)
            CurrentIterationString = "Test Complete";
            
        TestStopwatch.Stop();
        StopTimer();
        IterationLogFile = null;
        // Cleanup runs on every exit from the loop; completing _testDoneTcs last means StopTest
        // resumes only after TestRunning is false.
        TokenSource.Dispose();
        TestRunning = false;
        UpdateTestRunnable();
        
        _testDoneTcs.TrySetResult(true);
    }

    /// <summary>
    /// Does nothing when no test is running. Otherwise it cancels, then waits until RunTest has
    /// finished cleanup and built any report.
    /// </summary>
    [RelayCommand]
    private async Task StopTest()
    {
        if (!TestRunning) return;
        await TokenSource.CancelAsync();
        await _testDoneTcs.Task;
    }

    [RelayCommand]
    private void InitializePowerRelay()
    {
        // Cleared first so no test can start while the relay is being set up or after an invalid
        // address.
        DeviceInitialized = false;
        UpdateTestRunnable();
        if (!IsDeviceIpValid())
        {
            UpdateStatus("Invalid IP address specified, power relay switch could not be initialized.");
            return;
        }
        UpdateStatus("Initializing power relay switch...");
        // Replaced only when the text is valid, so an invalid entry keeps the previous address but
        // leaves DeviceInitialized false.
        ActivePowerRelaySwitchIpAddress = IPAddress.Parse(PowerRelaySwitchIpAddress);
        DeviceInitialized = true;
        DeviceInitialized = GetPowerRelayState();
        UpdateTestRunnable();
        UpdateStatus(DeviceInitialized ? "Power relay switch initialized." : "Power relay switch could not be initialized.");
    }
    
    [RelayCommand]
    private async Task OpenReportFolder()
    {
        // Opens File Explorer on the test folder, quoted so paths with spaces work; before any run
        // it gets no arguments.
        try
        {
            Process.Start(
                new ProcessStartInfo()
                {
                    Arguments = TestLogFolder is null ? null : $"\"{TestLogFolder}\"",
                    FileName = "explorer.exe"
                }
            );
        }
        catch (Exception e)
        {
            ExceptionHelper.Dismiss(e, "Unable to open test log folder: " + e.Message);
        }
        // Awaits a completed task only to satisfy the async command signature.
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task OpenReportFile()
    {
        try
        {
            // Shell execute opens the PDF with its associated application. Before any run
            // PdfFilename is empty, Process.Start throws, and the error is dismissed through
            // ExceptionHelper.
            Process.Start(new ProcessStartInfo()
            {
                FileName = PdfFilename,
                UseShellExecute = true
            });
        }
        catch (Exception e)
        {
            ExceptionHelper.Dismiss(e, "Unable to open report file: " + e.Message);
        }
        await Task.CompletedTask;
    }

    public void OnNavigatedTo(object parameter) => OnActivated();

    public void OnNavigatedFrom()
    {
        // StopTest is started without being awaited, so deactivation proceeds while the running
        // test winds down.
        StopTest();
        OnDeactivated();
    }
}
