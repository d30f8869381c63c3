/*
 * Exposes the unit through one object that wraps a Session (connection, telemetry, settings,
 * video, locks) and a device-state tracker. Most commands follow one pattern: take a
 * NestedLockHelper, move the state to Busy, call Session with a token from the shared cancellation
 * source, then return to Ready. Cancellation and timeouts also return to Ready; other failures
 * move to Error and are rethrown wrapped. Connect must succeed before commands are used. Stop and
 * Disconnect cancel the shared source. The measurement methods build trajectory requests, run them
 * through ScanPathAsync, filter the returned points and pass them to geometry solvers.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Channels;
using AlbeNex.LR.Comm11.Channels;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.GE.GeImpl;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using Grpc.Core;
using AlbeNex.LR.Mv5Video;
using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Comm11;

/// <summary>
///     API for controlling every aspect of the LR.
/// </summary>
/// <remarks>
///     To use this class:
///     <list type="number">
///         <item>Construct it</item>
///         <item>Connect using the IP address of the unit</item>
///     </list>
/// </remarks>
internal class Controller : IDisposable, ILockable
{
    /// <summary>
    /// Guards Dispose so the Session is disposed at most once, however many times Dispose is
    /// called.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Shared by all commands. Each command takes its token from AllocateNew on this source. Stop
    /// calls Cancel(true) on it and Disconnect calls Cancel(false).
    /// </summary>
    private readonly SafeCancellationTokenSource _cancellationTokenSource = new();

    /// <summary>
    /// Starts at azimuth 0, elevation 0, range 2. ResetLastSetPosition restores these same values
    /// on every successful connect.
    /// </summary>
    private AzElRange _lastSetPosition = new(0, 0, 2);
    /// <summary>
    /// Constructed with this controller, so it can reach the controller's session state and
    /// commands.
    /// </summary>
    public readonly CalibrationIO CalibrationIo;

    /// <summary>
    /// Casting the tracker to DeviceState gives its current state. All transitions in this class go
    /// through TransitionTo or TryTransitionTo on it.
    /// </summary>
    private readonly DeviceStateTracker<Controller> _deviceState;

    private readonly ILog _logger;

    /// <summary>
    /// Created with the controller and owned by it. Dispose disposes it.
    /// </summary>
    private Session Session { get; } = new();

    /// <summary>
    ///     Initializes the Controller class.
    ///     <para />
    /// </summary>
    public Controller()
    {
        // Subscribed first, so a disconnect raised by the session moves the tracker to
        // Disconnected through Session_OnSessionDisconnected.
        Session.OnSessionDisconnected += Session_OnSessionDisconnected;
        _logger = LogManager.GetLogger();
        CalibrationIo = new CalibrationIO(this);
        _deviceState = new DeviceStateTracker<Controller>(this);
        // The lambda reads Address each time the REST service asks for it, so the service follows
        // the session's current address rather than the value at construction.
        RestService = new RestUtilityClient.RestService(() => Address);
    }

    /// <summary>Gets the current position.</summary>
    public AzElRangeQuality CurrentPosition => Session.CurrentPosition;

    /// <summary>Gets the current scan flag from State.</summary>
    public bool CurrentScanFlag => Session.CurrentScanFlag;

    public int CurrentFocusStagePosition => Session.CurrentFocusStagePosition;

    /// <summary>
    /// Derived from the focus-stage counts via the session's Compensator. It changes whenever
    /// Session reports a new stage position.
    /// </summary>
    public double CurrentFocusedRange => Compensator.FocusCountsToUncompensatedRange(CurrentFocusStagePosition);

    public PmaValues CurrentPmaValues => Session.CurrentPmaValues;
    
    public Core.Environment Environment => Session.Environment;

    public ScannerInfo ScannerInfo => Session.ScannerInfo;

    public DesktopSettings DesktopSettings => Session.DesktopSettings;

    public FirmwareSettings FirmwareSettings => Session.FirmwareSettings;

    public bool IsConnected
    {
        get
        {
            var sessionConnected = Session.IsConnected;
            // Only Ready, Busy, Scanning and Stopping count as connected. Connecting, Disconnected
            // and Error make this false, even while the session link is up.
            var stateConnected = (DeviceState) _deviceState == DeviceState.Ready
                                 || (DeviceState) _deviceState == DeviceState.Busy
                                 || (DeviceState) _deviceState == DeviceState.Scanning
                                 || (DeviceState) _deviceState == DeviceState.Stopping;
            // A mismatch is only logged. The property still returns false, because both sides must
            // agree.
            if (!sessionConnected && stateConnected)
                _logger.Warn(
                    $"Controller state machine out of sync: Session.IsConnected={sessionConnected}, DeviceState={_deviceState}. " +
                    "The Watchdog should have triggered a disconnect and state transition.");
            return sessionConnected && stateConnected;
        }
    }

    /// <summary>
    ///     Returns true if the device is connected and available for commands.
    /// </summary>
    public bool IsAvailable => (DeviceState) _deviceState == DeviceState.Ready;

    /// <summary>
    ///     Returns true if the device is a simulator.
    /// </summary>
    public bool IsSimulator => Session.ScannerInfo.IsSimulator;

    /// <summary>
    ///     Returns the time at connection has been established with a controller.
    /// </summary>
    public DateTime? ConnectionTime => Session.ConnectionTime;

    /// <summary>
    /// Handlers are attached straight to the Session event, so subscribers see whatever sender and
    /// timing Session uses.
    /// </summary>
    public event EventHandler OnPositionChanged
    {
        add => Session.OnPositionChanged += value;
        remove => Session.OnPositionChanged -= value;
    }

    public event EventHandler<ValueChangedEventArgs<DeviceState>> OnDeviceStateChanged
    {
        // State-change notifications come from the tracker, not from Session, so every transition
        // made in this class raises them.
        add => _deviceState.DeviceStateChanged += value;
        remove => _deviceState.DeviceStateChanged -= value;
    }

    public event EventHandler<DataEventArgs<AlbeNex.LR.Grpc.TelemetryData>>? OnTelemetryData
    {
        add => Session.OnTelemetryData += value;
        remove => Session.OnTelemetryData -= value;
    }

    public event EventHandler<DataEventArgs<PmaValues>>? OnPmaChanged
    {
        add => Session.OnPmaChanged += value;
        remove => Session.OnPmaChanged -= value;
    }

    public event EventHandler<EventArgs>? OnVideoStatusChanged
    {
        add => Session.OnVideoStatusChanged += value;
        remove => Session.OnVideoStatusChanged -= value;
    }

    public event EventHandler<NotificationEventArgs>? OnNotification
    {
        add => Session.OnNotification += value;
        remove => Session.OnNotification -= value;
    }

    /// <summary>
    /// Forwards to Session, so the message reaches OnNotification subscribers the same way
    /// session-raised notifications do.
    /// </summary>
    public void FireNotification(NotificationLevel level, string message)
    {
        Session.FireNotification(level, message);
    }

    public HealthStatus HealthStatus => Session.HealthStatus;

    public IPAddress Address => Session.Address;

    /// <summary>The unit's REST utility server (firmware start/stop and package installs).</summary>
    public RestUtilityClient.RestService RestService { get; }

    /// <summary>
    /// Used below to build per-unit folders and file names for measurement logs, GE snapshots and
    /// diagnostic CSV files.
    /// </summary>
    public string HostName => Session.FirmwareSettings.Properties.HostName;

    public string DeviceType => Session.FirmwareSettings.Properties.DeviceType.ToString();

    /// <summary>
    /// Same cast as used inside this class. It reads the tracker's state at the moment of the call.
    /// </summary>
    public DeviceState State => (DeviceState) _deviceState;

    public Compensator Compensator => Session.Compensator;

    /// <summary>
    ///     Validates that a simple position input value is valid.
    /// </summary>
    public static bool IsValidRange(double range)
    {
        // Zero counts as valid. Negative values, NaN and infinities are rejected. For example, 0
        // gives true, while -1 and NaN give false.
        return double.IsFinite(range) && range >= 0;
    }

    public AzElRange LastSetPosition
    {
        get => _lastSetPosition;
        private set
        {
            // Each component is filtered separately, and a rejected one keeps its previous value.
            // Example: previous (10, 5, 3) and new (NaN, 7, -1) give (10, 7, 3), because NaN is
            // not finite and -1 fails IsValidRange.
            var newAz = double.IsFinite(value.Az) ? value.Az : _lastSetPosition.Az;
            var newEl = double.IsFinite(value.El) ? value.El : _lastSetPosition.El;
            var newRange = IsValidRange(value.Range) ? value.Range : _lastSetPosition.Range;
            _lastSetPosition = new AzElRange(newAz, newEl, newRange);
        }
    }

    private void ResetLastSetPosition()
    {
        // Bypasses the property setter on purpose. The filtering there would keep old components,
        // and this must overwrite all three.
        _lastSetPosition = new AzElRange(0, 0, 2);
    }

#region Commands

    /// <summary>
    ///     Connects to an LR/AD/AS.
    /// </summary>
    /// <param name="address">IP address of the unit.</param>
    /// <param name="cancellationToken"></param>
    public void Connect(IPAddress address, CancellationToken cancellationToken = new())
    {
        // The order is PreConnect (Connecting state, address check), then Session.Connect, a
        // cancellation check, and PostConnect (Ready). Any failure leaves the controller
        // disconnected without parking.
        _logger.Info($"Connect({address})");
        try
        {
            PreConnect(address);
            Session.Connect(address, cancellationToken);
            // Session.Connect may return normally after the token was cancelled. This check makes
            // sure a cancelled connect never reaches PostConnect and Ready.
            cancellationToken.ThrowIfCancellationRequested();
            PostConnect();
        }
        catch (OperationCanceledException)
        {
            // parkFirmware is false because no working link can be assumed. The original
            // cancellation exception is rethrown unchanged.
            Disconnect(parkFirmware: false);
            throw;
        }
        catch (Exception e)
        {
            Disconnect(parkFirmware: false);
            // Other failures, including the null-address ArgumentException from PreConnect, are
            // wrapped with a "Connection failed" prefix and logged.
            throw new Exception("Connection failed: " + e.Message, e).Log();
        }
    }

    public async Task ConnectAsync(IPAddress address, CancellationToken cancellationToken = new())
    {
        _logger.Info($"Connect({address})");
        try
        {
            PreConnect(address);
            // Runs the blocking Session.Connect on the thread pool. The token passed to Task.Run
            // only stops the work from starting if it is already cancelled; Session.Connect
            // receives the token itself.
            await Task.Run(() => Session.Connect(address, cancellationToken), cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            PostConnect();
        }
        catch (OperationCanceledException)
        {
            Disconnect(parkFirmware: false);
            throw;
        }
        catch (Exception e)
        {
            Disconnect(parkFirmware: false);
            throw new Exception("Connection failed: " + e.Message, e).Log();
        }
    }

    private void PreConnect([NotNull] IPAddress? address)
    {
        // A controller left in Error is first taken through a full Disconnect, which always ends
        // in Disconnected. Connecting then starts from there.
        if (State == DeviceState.Error) Disconnect(parkFirmware: false);

        _deviceState.TransitionTo(DeviceState.Connecting);
        // The null check comes after the move to Connecting. The throw therefore lands in
        // Connect's general catch, which disconnects and wraps the message.
        if (address == null) throw new ArgumentException("Address cannot be null").Log();
    }

    private void PostConnect()
    {
        _logger.Info(
            @"------------------------------------------------------------");
        // Clears the target left by any earlier session, so LastSetPosition starts at (0, 0, 2)
        // for the new connection.
        ResetLastSetPosition();
        _logger.Info("OnConnect Scanner Info:");
        _logger.Info("Prireria FW Version: " + Session.ScannerInfo.Properties.PrireriaFirmwareVersion);
        _logger.Info("Prireria Link Speed: " + Session.ScannerInfo.Properties.PrireriaLinkSpeed);
        _logger.Info("FW Library Version: " + Session.ScannerInfo.Properties.FirmwareVersionStr);
        _logger.Info("FW Library Details: " + Session.ScannerInfo.Properties.FirmwareVersionDetailsStr);
        _logger.Info("FW Library Build Date: " + Session.ScannerInfo.Properties.FirmwareBuildDateStr);
        _logger.Info("FW Library Release Date: " + Session.ScannerInfo.Properties.FirmwareReleaseDateStr);
        _logger.Info("Scanner Type: " + Session.ScannerInfo.Properties.ScannerType);
        _logger.Info("FPGA MD5: " + Session.ScannerInfo.Properties.FpgaMd5);
        _logger.Info("FPGA SHA: " + Session.ScannerInfo.Properties.FpgaSha);
        // Reads the FPGA build date through ScannerInfo and converts it from its uint32 string
        // form before logging.
        _logger.Info("FPGA Build Date: " + ConvertFpgaBuildDate.FromUint32String(ScannerInfo.Properties.FpgaBuildDate));
        _logger.Info(
            @"------------------------------------------------------------");
        // Ready is set only after all session information has been read. A failure while reading
        // it leaves Connect to disconnect instead.
        _deviceState.TransitionTo(DeviceState.Ready);
    }

    /// <summary>
    ///     Disconnects from the hardware.
    /// </summary>
    public void Disconnect(bool parkFirmware = true)
    {
        // The order is: cancel the running command, optionally park the firmware, close the
        // session. The finally always sets Disconnected, even when Session.Disconnect throws.
        _logger.Info("Disconnect()");
        try
        {
            {
                try
                {
                    // A failed cancel is dismissed, so parking and disconnecting still happen.
                    _cancellationTokenSource.Cancel(false);
                }
                catch (Exception e)
                {
                    ExceptionHelper.Dismiss(e, "Unable to cancel the active controller operation during disconnect.");
                }
            }

            if (parkFirmware)
            {
                _logger.Info("Parking firmware ...");
                try
                {
                    // Park errors are dismissed, so Session.Disconnect still runs when the unit
                    // cannot be parked.
                    Session.ParkFirmware();
                }
                catch (Exception e)
                {
                    ExceptionHelper.Dismiss(e, "Unable to park firmware during disconnect.");
                }
            }

            Session.Disconnect();
        }
        catch (Exception ex)
        {
            // Only Session.Disconnect failures normally reach here, because cancel and park errors
            // are dismissed above. They are wrapped and logged before the finally runs.
            throw new Exception("Error disconnecting from LR: " + ex.Message, ex).Log();
        }
        finally
        {
            _deviceState.TransitionTo(DeviceState.Disconnected);
        }
    }

    /// <summary>
    /// Unlike Disconnect, this path always parks and does not cancel the shared token source first.
    /// ParkFirmwareAsync dismisses its own errors, so a failed park does not block
    /// Session.Disconnect.
    /// </summary>
    public async Task DisconnectAsync()
    {
        _logger.Info("Disconnect()");
        try
        {
            await ParkFirmwareAsync();
            Session.Disconnect();
        }
        catch (Exception ex)
        {
            throw new Exception("Error disconnecting from LR: " + ex.Message, ex).Log();
        }
        finally
        {
            _deviceState.TransitionTo(DeviceState.Disconnected);
        }
    }

    /// <summary>
    ///     Stops a long running operation.
    /// </summary>
    /// <exception cref="Exception"></exception>
    public void Stop()
    {
        // Stop works only through the state tracker and the shared token source. It neither waits
        // for the running command nor moves the state back to Ready; the cancelled command's catch
        // does that.
        _logger.Info("Stop()");
        try
        {
            // Moving to Stopping first is also the guard. A refused transition lands in the catch
            // below.
            _deviceState.TransitionTo(DeviceState.Stopping);
        }
        catch (StateTransitionException ex)
        {
            // In these states nothing is running, or a stop is already under way, so Stop quietly
            // does nothing. A refusal from any other state, such as Connecting, is wrapped and
            // thrown.
            if (ex.CurrentState is DeviceState.Disconnected or
                DeviceState.Ready or
                DeviceState.Stopping or
                DeviceState.Error) return;
            throw new Exception("Error stopping: " + ex.Message, ex).Log();
        }

        try
        {
            // Cancels the token handed out by AllocateNew to the running command. That command's
            // OperationCanceledException catch then calls TryTransitionTo(Ready).
            _cancellationTokenSource.Cancel(true);
            _logger.Info("Stop requested.");
            // Blocks the calling thread for half a second before logging completion. The state can
            // still be Stopping when Stop returns.
            Thread.Sleep(500);
            _logger.Info("Stop completed.");
        }
        catch (Exception ex)
        {
            // A failure to cancel leaves the device in Error. The next Connect will then
            // disconnect it first.
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Stop() failed: " + ex.Message, ex).Log();
        }
    }

    /// <summary>
    /// Returns Session's result unchanged. No state transition or lock is involved.
    /// </summary>
    public bool AddHealthCode(ToolkitHealthCode code)
    {
        return Session.AddHealthCode(code);
    }

    public bool RemoveHealthCode(ToolkitHealthCode code)
    {
        return Session.RemoveHealthCode(code);
    }

    /// <summary>
    ///     Move to a relative position a distance from the current position.
    /// </summary>
    /// <param name="az">Azimuth increment.</param>
    /// <param name="el">Elevation increment.</param>
    /// <param name="lck">An optional lock to use instead of creating a new one</param>
    public async Task MoveIncrementAsync(double az, double el, ILrLock? lck = null)
    {
        // The timer variable is named with an underscore but is still used for the cancellation
        // checkpoint below.
        using var _ = _logger.ScopedTimer();
        // Uses the caller's lock if one is given. The helper itself is passed to Session, so
        // anything nested inside runs under the same lock.
        using var lh = new NestedLockHelper(this, lck);
        _logger.Info($"MoveIncrementAsync({az},{el})");
        // Called before the try. If the tracker refuses Busy, the exception leaves unwrapped and
        // the state is not changed to Error.
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            await Session.ExecuteSetPositionDeltaAsync(az, el, lh, _cancellationTokenSource.AllocateNew());
            _deviceState.TransitionTo(DeviceState.Ready);
        }
        catch (OperationCanceledException)
        {
            _.Checkpoint(nameof(OperationCanceledException));
            // The Try variant is used because Stop may already have moved the state to Stopping or
            // elsewhere by the time cancellation arrives.
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (TimeoutException)
        {
            // A timeout is not treated as a device fault. The controller returns to Ready and the
            // TimeoutException is rethrown as is.
            _deviceState.TransitionTo(DeviceState.Ready);
            throw;
        }
        catch (Exception e)
        {
            // Any other failure leaves Error. IsAvailable stays false and commands that need Busy
            // are refused until a reconnect.
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Error incrementing position: " + e.Message, e).Log();
        }
    }


    /// <summary>
    ///     Moves the LR to the specified azimuth and elevation at the current range.
    /// </summary>
    /// <param name="az">Azimuth.</param>
    /// <param name="el">Elevation.</param>
    /// <param name="lck">An optional lock to use instead of creating a new one</param>
    public async Task SetPositionAsync(double az, double el, ILrLock? lck = null)
    {
        // Keeps the current measured range, so only azimuth and elevation change. The range is
        // read at call time from CurrentPosition.
        using var _ = new ScopedTimer(_logger, LogLevel.Debug, $"SetPositionAsync({{{az},{el}}})");
        await SetPositionAsync(az, el, CurrentPosition.Range, lck);
    }

    /// <summary>
    ///     Moves the LR to the specified position.
    /// </summary>
    public async Task SetPositionAsync(AzElRange aer, ILrLock? lck = null)
    {
        // The log text includes both the target and the position at the start, so the timer shows
        // where each move began.
        using var st = new ScopedTimer(_logger, LogLevel.Debug,
            $"SetPositionAsync({{{aer.ToCsv()}}}) (starting from {{{CurrentPosition.ToCsv()}}})");
        using var lh = new NestedLockHelper(this, lck);
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            await Session.ExecuteSetPositionAsync(aer, lh, _cancellationTokenSource.AllocateNew());
            // Updated only after the move succeeds. The setter then keeps the previous component
            // for any non-finite azimuth or elevation or invalid range in aer.
            LastSetPosition = aer;
            _deviceState.TransitionTo(DeviceState.Ready);
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (TimeoutException)
        {
            st.Checkpoint(nameof(TimeoutException));
            _deviceState.TransitionTo(DeviceState.Ready);
            throw;
        }
        catch (Exception e)
        {
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Error setting position: " + e.Message, e).Log();
        }
    }

    /// <summary>
    ///     This method moves the LR to the specified point in space.
    /// </summary>
    /// <param name="az">Azimuth.</param>
    /// <param name="el">Elevation.</param>
    /// <param name="range">Range.</param>
    /// <param name="lck">An optional lock to use instead of creating a new one</param>
    public async Task SetPositionAsync(double az, double el, double range, ILrLock? lck = null)
    {
        // Packs the three values into an AzElRange and delegates, so all three overloads share one
        // state and error path.
        await SetPositionAsync(new AzElRange(az, el, range), lck);
    }

    public async Task<IReadOnlyList<ScanPoint>> ScanPathAsync(TrajectoryRequest trajectory, ILrLock? lck = null,
        ScanPathAsyncOptions? options = null)
    {
        // The timer is created before the lock is taken, so its elapsed time includes any wait for
        // the lock.
        using var st = new ScopedTimer(_logger);
        st.Checkpoint($"ScanPath({trajectory})");
        // ScanPathAsyncOptions.Default is used when the caller gives no options.
        options ??= ScanPathAsyncOptions.Default;
        using var lh = new NestedLockHelper(this, lck);
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            // One token covers the whole trajectory. Stop cancels it through the shared source.
            var ct = _cancellationTokenSource.AllocateNew();
            var ret = await Session.ExecuteTrajectoryAsync(trajectory, options, ct, lh);
            // Checked again after the results return, so a cancel that arrives while the points
            // are collected is still raised and the results are dropped.
            ct.ThrowIfCancellationRequested();
            // Unlike the single-request commands, success here uses TryTransitionTo. That is
            // because Stop may have moved the state during a long scan.
            _deviceState.TryTransitionTo(DeviceState.Ready);
            return ret;
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (TimeoutException)
        {
            st.Checkpoint(nameof(TimeoutException));
            // Timeouts also use the Try variant, since the state may have moved while the scan
            // ran.
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (Exception e)
        {
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Error executing Scan Path: " + e.Message, e).Log();
        }
    }

    /// <summary>
    ///     Builds a GE scan trajectory from the supplied targets and executes it
    ///     through <see cref="ScanPathAsync"/>. When a per-target callback is
    ///     supplied, it is invoked with per-target progress as samples arrive.
    /// </summary>
    /// <param name="targets">Targets with nominal positions.</param>
    /// <param name="measurementMode">The measurement mode that maps to the scan rate.</param>
    /// <param name="captureSnapshotPerTarget">Per-target snapshot override for measured GE targets.</param>
    /// <param name="onProgress">Optional callback fired with per-target progress.</param>
    /// <param name="lck">An optional lock to use instead of creating a new one.</param>
    public async Task MeasureGeTargetsAsync(IReadOnlyList<ITarget> targets,
        MeasurementModeType measurementMode,
        bool? captureSnapshotPerTarget = null,
        Action<MeasureGeProgressEventArgs>? onProgress = null,
        ILrLock? lck = null)
    {
        // Any mode not listed, including new enum values, falls back to the Balanced rate.
        var app = Context.Instance.ApplicationSettings;
        var rate = measurementMode switch
        {
            MeasurementModeType.FastFeature => app.MeasurementModeFastFeature.ScanRate,
            MeasurementModeType.Balanced => app.MeasurementModeBalanced.ScanRate,
            MeasurementModeType.OptimizedFeature => app.MeasurementModeOptimizedFeature.ScanRate,
            MeasurementModeType.FastScan => app.MeasurementModeFastScan.ScanRate,
            MeasurementModeType.OptimizedScan => app.MeasurementModeOptimizedScan.ScanRate,
            _ => app.MeasurementModeBalanced.ScanRate
        };
        // The targets are changed in place. Every target gets the same rate and the same
        // measurements log folder for this host.
        foreach (var target in targets)
        {
            target.EffectiveDataRate = rate;
            target.MeasurementsLogFolder = PathHelper.MeasurementsFolder(HostName);
        }

        // GeScan fills this with one pair per GE segment: a start index that is included and an
        // end index that is not. Scaling and progress both read it.
        var segmentRanges = new List<(int StartInc, int EndEx)>();
        var geScanBuilder = new TrajectoryRequestBuilder();
        var snapshotSettings = app.TargetSnapshots;
        GeSnapshotOptions? snapshotOptions = null;
        GeSnapshotSaver? snapshotProgress = null;
        var globalSnapshot = snapshotSettings.CaptureSnapshotPerFeature;
        // A per-target flag always requests a snapshot. Otherwise the caller's override decides,
        // and the global setting is used only when the override is null. Example: with the
        // override false, only targets flagged true are captured; with it null and the global
        // setting true, all are.
        var anySnapshot = targets.Any(t => t.CaptureSnapshot || (captureSnapshotPerTarget ?? globalSnapshot));
        if (anySnapshot)
        {
            // Snapshots go in a GeSnapshots subfolder of the user measurements folder for this
            // host. The folder is emptied or created before the scan starts.
            var snapFolder = Path.Combine(PathHelper.UserMeasurementsFolder(HostName), "GeSnapshots");
            _logger.Info("GE Snapshots will be saved to: " + snapFolder);
            // Delete any snapshots left over from a previous run.
            if (Directory.Exists(snapFolder))
            {
                foreach (var oldFile in Directory.GetFiles(snapFolder))
                    File.Delete(oldFile);
            }
            else
            {
                Directory.CreateDirectory(snapFolder);
            }

            // ShouldSnapshot repeats the anySnapshot test for each target, so the builder decides
            // per target with the same rule.
            snapshotOptions = new GeSnapshotOptions
            {
                SettleTime = snapshotSettings.PreSnapshotSettleTime,
                CropFactor = (float)snapshotSettings.CropFactor,
                ShouldSnapshot = t => t.CaptureSnapshot || (captureSnapshotPerTarget ?? globalSnapshot)
            };
            // The saver keeps the options' index-to-name map and reads it only when snapshots are
            // reported during the scan. That happens after GeScan has run.
            snapshotProgress = new GeSnapshotSaver(snapshotOptions.TrajectoryIndexToName, snapFolder);
        }

        // Builds the GE trajectory into the builder and records the segment ranges. When
        // snapshotOptions is null, no snapshot steps are requested.
        geScanBuilder.GeScan(targets, segmentRanges, snapshotOptions);

        // Scale the point spacing of the scan points in each GE segment by the
        // inverse of the data-rate multiplier of the measurement mode.
        var drm = ScanPathAsyncOptions.DataRateMultiplierFor(measurementMode);
        if (drm > 0)
        {
            foreach (var (startIndex, endIndex) in segmentRanges)
            {
                for (var i = startIndex; i < endIndex; i++)
                {
                    // Only scan entries inside a segment are scaled. Other entries in the same
                    // range keep their values.
                    if (geScanBuilder.IsIndexScan(i))
                        geScanBuilder.ScalePointSpacing(i, 1.0 / drm);
                }
            }
        }

        var trajectory = geScanBuilder.ToTrajectoryRequest();
        // Maps scan progress onto individual targets through segmentRanges. It must be created
        // after GeScan has filled the ranges.
        var progress = new MeasureGeTargetsProgressHandler(targets, segmentRanges);
        // The caller's callback is wrapped, so it receives only the event arguments, not the
        // sender.
        if (onProgress != null) progress.OnGeProgress += (_, e) => onProgress(e);
        // An empty trajectory skips the scan and the log files, but still reports Finished so
        // progress listeners are closed.
        if (trajectory.Points.Count > 0)
        {
            // Set only after ScanPathAsync returns. Any exception, including cancellation, leaves
            // it false, and progress is reported as cancelled.
            var measurementCompleted = false;
            try
            {
                StreamWriter? filteredLog = null;
                StreamWriter? rawLog = null;
                StreamWriter? trajectoryLog = null;
                // Dated files are kept only when the setting is on and the user level is Developer
                // or higher. Otherwise the three logs use undated names.
                if (app.Targets.SaveDatedGeScanLogs && Context.Instance.CurrentUserLevel >= UserLevel.Developer)
                {
                    // One timestamp is shared, so the three dated files from the same run carry
                    // the same time.
                    var datedTime = DateTime.Now;
                    // Each writer may come back null if the file cannot be opened. Every later use
                    // checks for null, so the scan runs without that log.
                    filteredLog = DiagnosticFileIO.TryOpenTextWriter(
                        PathHelper.LrLogFileNameWithDate("LastGeScan", ".csv", HostName: HostName, timeStamp: datedTime),
                        "write GE filtered-scan diagnostic log");
                    rawLog = DiagnosticFileIO.TryOpenTextWriter(
                        PathHelper.LrLogFileNameWithDate("LastGeScanRaw", ".csv", HostName: HostName, timeStamp: datedTime),
                        "write GE raw-scan diagnostic log");
                    trajectoryLog = DiagnosticFileIO.TryOpenTextWriter(
                        PathHelper.LrLogFileNameWithDate("LastGeTraj", ".csv", HostName: HostName, timeStamp: datedTime),
                        "write GE scan-trajectory diagnostic log");
                }
                else
                {
                    filteredLog = DiagnosticFileIO.TryOpenTextWriter(
                        PathHelper.LrLogFileName("LastGeScan", ".csv", HostName: HostName),
                        "write GE filtered-scan diagnostic log");
                    rawLog = DiagnosticFileIO.TryOpenTextWriter(
                        PathHelper.LrLogFileName("LastGeScanRaw", ".csv", HostName: HostName),
                        "write GE raw-scan diagnostic log");
                    trajectoryLog = DiagnosticFileIO.TryOpenTextWriter(
                        PathHelper.LrLogFileName("LastGeTraj", ".csv", HostName: HostName),
                        "write GE scan-trajectory diagnostic log");
                }
                // The nested finally blocks dispose the trajectory, raw and filtered writers in
                // that order. Each is disposed even if an earlier dispose throws.
                try
                {
                    try
                    {
                        try
                        {
                            // The planned trajectory is written before the scan starts, so it is
                            // on disk even if the scan fails.
                            if (trajectoryLog is not null)
                                await trajectoryLog.WriteTrajectoryPoints(trajectory.Points, true);

                            // The progress handler, snapshot saver, log writers and multiplier all
                            // travel in the options object. The lock is forwarded, so the scan
                            // runs under the caller's lock.
                            await ScanPathAsync(trajectory, lck,
                                new ScanPathAsyncOptions
                                {
                                    FilteredLog = filteredLog,
                                    RawLog = rawLog,
                                    Progress = progress,
                                    DataRateMultiplier = new List<double> { drm },
                                    SnapshotProgress = snapshotProgress,
                                    MeasurementMode = measurementMode
                                });
                            measurementCompleted = true;
                        }
                        finally
                        {
                            if (trajectoryLog is not null) await trajectoryLog.DisposeAsync();
                        }
                    }
                    finally
                    {
                        if (rawLog is not null) await rawLog.DisposeAsync();
                    }
                }
                finally
                {
                    if (filteredLog is not null) await filteredLog.DisposeAsync();
                }
            }
            finally
            {
                // Runs after the writers are disposed. Exactly one of the two completion calls is
                // made for a non-empty trajectory.
                if (measurementCompleted) progress.Finished();
                else progress.FinishedCancelled();
            }
        }
        else
        {
            progress.Finished();
        }
    }

    /// <summary>Saves GE target snapshots as JPEG files named after the target.</summary>
    private sealed class GeSnapshotSaver(Dictionary<int, string> trajectoryIndexToName, string folder)
        : IProgress<SnapshotData>
    {
        /// <summary>
        /// Called once per snapshot reported during the scan. It writes one JPEG per target name.
        /// </summary>
        public void Report(SnapshotData data)
        {
            // Snapshots whose trajectory index has no target name are ignored without logging.
            if (!trajectoryIndexToName.TryGetValue(data.TrajectoryIndex, out var targetName)) return;
            // Failed or empty images are logged with the device's error message and not written.
            if (!data.Success || data.ImageData.IsEmpty)
            {
                LogManager.GetLogger().Warn(
                    $"GeSnapshotSaver: snapshot for '{targetName}' (traj index {data.TrajectoryIndex}) " +
                    $"was unsuccessful or empty. {data.ErrorMessage}");
                return;
            }

            try
            {
                // Invalid file-name characters become separators: the name is split on them, empty
                // pieces are dropped and the rest is joined with underscores. Example: "A/B" and
                // "A//B" both give "A_B", so such targets write the same file, and the later write
                // replaces the earlier one.
                var safeName = string.Join("_", targetName.Split(Path.GetInvalidFileNameChars(), StringSplitOptions.RemoveEmptyEntries));
                var path = Path.Combine(folder, safeName + ".jpg");
                File.WriteAllBytes(path, data.ImageData.ToByteArray());
                // Stamp both timestamps with the current time.
                var now = DateTime.Now;
                File.SetCreationTime(path, now);
                File.SetLastWriteTime(path, now);
            }
            catch (Exception e)
            {
                // Write and timestamp errors are logged and dismissed, so they never propagate to
                // the code reporting progress.
                LogManager.GetLogger().Error("GeSnapshotSaver: failed to save snapshot for '" + targetName + "': " + e.Message);
                ExceptionHelper.Dismiss(e);
            }
        }
    }

    /// <summary>
    ///     Matte Sphere command
    /// </summary>
    /// <param name="nominal">Nominal starting position, normally is the position of the matte sphere.</param>
    /// <param name="radius">Nominal radius of the matte sphere.</param>
    /// <param name="lck">An optional lock to use instead of creating a new one</param>
    /// <param name="compensations">Which motion compensations to apply during the scan.</param>
    /// <returns></returns>
    public async Task<Tuple<AzElRangeQuality, string>> MeasureMatteSphereAsync(AzElRange nominal, double radius,
        ILrLock? lck = null, Compensations compensations = Compensations.All)
    {
        // Exceptions become an error string in the result, except cancellation, which is rethrown.
        // On failure the position and quality are NaN.
        using var st = new ScopedTimer(_logger, LogLevel.Debug, $"MeasureMatteSphereAsync({{{nominal.ToCsv()}}}, {radius})");

        using var lh = new NestedLockHelper(this, lck);

        // NaN defaults are what the caller receives when the scan or the solver fails.
        var retLoc = new[] { double.NaN, double.NaN, double.NaN };
        var retQ = double.NaN;
        var retError = string.Empty;

        try
        {
            var settings = Context.Instance.ApplicationSettings.TargetMatteSphere;
            // For a backsight the path is built as a front-sight path and every drive point is
            // flipped. The results are flipped back before solving.
            var isBackSight = nominal.IsBackSight;

            // Pattern, scan-line direction, box ratio, line count and point spacing all come from
            // the application's matte-sphere settings.
            var drivePts = TrajectoryRequestBuilder.SphereScan(nominal, radius, settings.ScanPattern == MatteSphereTargetScanPattern.Star,
                                                               settings.WscanDirection == MatteSphereTargetWscanDirection.Elevation,
                                                               settings.BoxDimensionRatio, settings.NumberOfScanLines,
                                                               settings.PointSpacing);
            if (isBackSight) drivePts = drivePts.Select(p => p.FlipSight()).ToList();

            // Starts from the current position, so the move to the sphere is part of the request.
            // The geometry hint carries the center and radius around the scan points.
            var request = new TrajectoryRequestBuilder()
                                .SetCurrentPosition(CurrentPosition)
                                .BeginGeometryHint("Sphere", "CenterAz", nominal.Az, "CenterEl", nominal.El,
                                    "CenterRange", nominal.Range, "Radius", radius)
                                .Scan(drivePts)
                                .EndGeometryHint()
                                .ToTrajectoryRequest();

            // Write a diagnostic copy of the tooling-ball scan data.
            await using var textWriter = DiagnosticFileIO.TryOpenTextWriter(
                PathHelper.LrLogFileName("LastToolingBallMeasurement", ".csv", HostName: HostName),
                "write tooling-ball diagnostic log");
            // Passes the requested motion compensations and the raw diagnostic writer, which may
            // be null. The lock helper is forwarded as the lock.
            var results = await ScanPathAsync(request, lh,
                new ScanPathAsyncOptions { Compensations = compensations, RawLog = textWriter });
            // Closed early so the raw log is complete before filtering. The await using disposes
            // it again at the end of the scope.
            textWriter?.Close();

            var capturedCount = results.Count;
            // Index is treated as 1-based into drivePts. Points are kept only if they map to a
            // drive point with positive spacing and lie within 4 × radius of the nominal range.
            // Example: radius 0.02 and nominal range 5 keep ranges between 4.92 and 5.08, not
            // inclusive.
            results = results
                .Where(p => p.Index <= drivePts.Count && drivePts[p.Index - 1].PointSpacing > 0)
                .Where(p => Math.Abs(p.Range - nominal.Range) < 4 * radius)
                .ToList();

            // The "after" count uses the quality threshold only for logging. The list passed to
            // the solver is not filtered by quality here.
            st.Checkpoint($"Scan Finished. Range & Quality filtering complete. Num points before={capturedCount}, after={results.Count(p => p.Quality > settings.ScanQualityThreshold)}");

            // Write the filtered points diagnostic log.
            await using var tw = DiagnosticFileIO.TryOpenTextWriter(
                PathHelper.LrLogFileName("LastTbFilteredPoints", ".csv", HostName: HostName),
                "write tooling-ball filtered-points diagnostic log");
            // The filtered-points CSV is written only if the file opened. Its header matches the
            // columns written by ToCsv.
            if (tw is not null)
            {
                await tw.WriteLineAsync("Az,El,Range,Quality,Index,Velocity");
                await tw.WriteAsync(results.ToCsv());
            }

            // Undoes the flip made to the drive points, so the solver sees front-sight
            // coordinates.
            if (isBackSight) results = results.Select(p => p.FlipSight()).ToArray();

            try
            {
                // A solver failure only sets retError and leaves the NaN defaults. For a backsight
                // the solved position is flipped back before its values are taken.
                var s = new MatteSphereSolver(results, nominal, radius);
                (retLoc, retQ) = ((isBackSight ? s.Result.FlipSight() : s.Result).Values, s.Quality);
            }
            catch (Exception e)
            {
                retError = e.Message;
            }

            st.Checkpoint($"Measured MatteSphere: Aer={{{retLoc[0]}, {retLoc[1]}, {retLoc[2]}}}, Q={retQ}, Err='{retError}'");
        }
        catch (TimeoutException e)
        {
            // Timeouts are logged and turned into a fixed error message instead of being thrown.
            ExceptionHelper.Log(e, "Timeout measuring MatteSphere");
            retError = "Timeout occurred while waiting for scan of the Matte Sphere to complete.";
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            throw;
        }
        catch (Exception ex)
        {
            // Other failures are logged and reported through the error string with the exception
            // message.
            ExceptionHelper.Log(ex, "Error measuring MatteSphere");
            retError = "Error issuing command: " + ex.Message;
        }

        return new Tuple<AzElRangeQuality, string>(new AzElRangeQuality(retLoc[0], retLoc[1], retLoc[2], retQ), retError);
    }

    /// <summary>
    ///     Trihedral command
    /// </summary>
    /// <param name="nominal">Nominal starting point</param>
    /// <param name="lck">An optional lock to use instead of creating a new one</param>
    public async Task<Tuple<Transform3D, double, string>> MeasureTrihedralAsync(AzElRange nominal, ILrLock? lck = null)
    {
        // Radius 0.04 and point spacing 0.00005 are used. The lock helper is passed down, so the
        // inner overload nests under the same lock.
        using var lh = new NestedLockHelper(this, lck);
        return await MeasureTrihedralAsync(nominal, 0.04, 0.00005, lh);
    }

    /// <summary>
    ///     Trihedral command
    /// </summary>
    /// <param name="nominal">Nominal starting point</param>
    /// <param name="radius">Nominal radius of trihedral</param>
    /// <param name="pointSpacing">Nominal point spacing between measurements</param>
    /// <param name="lck">An optional lock to use instead of creating a new one</param>
    public async Task<Tuple<Transform3D, double, string>> MeasureTrihedralAsync(AzElRange nominal, double radius,
        double pointSpacing, ILrLock? lck = null)
    {
        using var st = new ScopedTimer(_logger, LogLevel.Debug, "MeasureTrihedralAsync({" + nominal.ToCsv() + "})");

        using var lh = new NestedLockHelper(this, lck);

        var retLoc = Transform3D.Invalid;
        var retQ = double.NaN;

        // Starts as the nominal point, so the final move goes back to the nominal when solving
        // fails, and to the solved position when it succeeds.
        var postMoveLoc = nominal;
        var retError = "";

        try
        {
            // Starts from the current position and scans a polygon path around the nominal inside
            // a Trihedral geometry hint carrying the center.
            var request = new TrajectoryRequestBuilder()
                                .SetCurrentPosition(CurrentPosition)
                                .BeginGeometryHint("Trihedral", "CenterAz", nominal.Az, "CenterEl", nominal.El,
                                    "CenterRange", nominal.Range)
                                .Polygon(nominal, 16, radius, pointSpacing, 0d)
                                .EndGeometryHint()
                                .ToTrajectoryRequest();

            await using var textWriter = DiagnosticFileIO.TryOpenTextWriter(
                PathHelper.LrLogFileName("LastTrihedralMeasurement", ".csv", HostName: HostName),
                "write trihedral diagnostic log");
            var results = await ScanPathAsync(request, lh, new ScanPathAsyncOptions { RawLog = textWriter });
            // Closed before the filtering, so the raw log is complete even if solving later fails.
            // The await using disposes it again.
            textWriter?.Close();
            st.Checkpoint("Controller.MeasureTrihedralAsync scan finished");

            // Points with index 1 are excluded before counting. The difference logged below
            // therefore counts only points removed by the velocity and range tests.
            var decimatedCount = results.Count(p => p.Index > 1);
            // Keeps points past index 1 with absolute velocity at most 1.0 and range within 0.075
            // of nominal. Example: nominal 5.0 keeps 4.925 to 5.075 inclusive.
            var results2 = results.Where(p => p.Index > 1 &&
                                              Math.Abs(p.Velocity) <= 1.0 &&
                                              Math.Abs(p.Range - nominal.Range) <= 0.075).ToArray();
            st.Checkpoint(
                $"Trihedral velocity filter (<=1.0) removed {decimatedCount - results2.Length} point(s).");

            (retLoc, retQ, retError) = SolveTrihedral(results2);
            // An empty error string means success. Only then does the final move target the solved
            // translation.
            if (retError == string.Empty) postMoveLoc = retLoc.Translation.ToAzElRange();

            // After this log entry the LR is moved to postMoveLoc under the same lock. A failure
            // of that move is caught below like a scan failure.
            st.Checkpoint(
                $"Trihedral solution: {{{retLoc.ToString()}}}, {retQ}, Err='{retError}'");

            // Move the LR to the trihedral.
            await SetPositionAsync(postMoveLoc, lh);
        }
        catch (TimeoutException e)
        {
            // Timeouts are logged and reported through the error string. The transform stays
            // Invalid unless solving had already succeeded.
            ExceptionHelper.Log(e, "Timeout measuring Trihedral");
            retError = "Timeout occurred while waiting for scan of the Trihedral to complete.";
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            throw;
        }
        catch (Exception ex)
        {
            ExceptionHelper.Log(ex, "Error measuring Trihedral");
            retError = ex.Message;
        }

        return new Tuple<Transform3D, double, string>(retLoc, retQ, retError);
    }

    /// <summary>
    /// Turns any solver exception into an Invalid transform, NaN quality and the exception message.
    /// Callers therefore check the string rather than catching.
    /// </summary>
    internal static Tuple<Transform3D, double, string> SolveTrihedral(IEnumerable<ScanPoint> aerq)
    {
        try
        {
            var solver = new TrihedralSolver(aerq);
            return new Tuple<Transform3D, double, string>(solver.Transform, solver.Quality, string.Empty);
        }
        catch (Exception ex)
        {
            return new Tuple<Transform3D, double, string>(Transform3D.Invalid, double.NaN, ex.Message);
        }
    }

    /// <summary>
    ///     Mirror command
    /// </summary>
    public async Task<Tuple<AzElRangeQuality, string>> MeasureMirrorAsync(ILrLock? lck = null)
    {
        // Measures for one second with a quality threshold of 128. The raw points are discarded
        // from the result.
        var (retAer, _, retError) = await MeasureMirrorAsync(TimeSpan.FromSeconds(1), 128d, lck);

        return new Tuple<AzElRangeQuality, string>(retAer, retError);
    }

    public async Task<Tuple<AzElRangeQuality, IReadOnlyList<AzElRangeQuality>, string>>
        MeasureMirrorAsync(TimeSpan duration, double qualityThreshold = 128, ILrLock? lck = null)
    {
        var retAer = AzElRangeQuality.Invalid;
        IReadOnlyList<AzElRangeQuality> rawPts = Array.Empty<AzElRangeQuality>();
        var retError = string.Empty;

        try
        {
            // Sets the mirror flag, pauses for the given duration, then moves to the current
            // position. The duration decides how long the device collects.
            var request = new TrajectoryRequestBuilder()
                        .SetMeasureMirrorFlag()
                        .Pause(duration)
                        .MoveTo(CurrentPosition)
                        .ToTrajectoryRequest();
                
            // The optional lock is passed straight to ScanPathAsync, which creates the nested
            // helper itself.
            var result = await ScanPathAsync(request, lck);
            // Only points with index 2 are kept and converted. These are also returned to the
            // caller as the raw points.
            rawPts = result
                     .Where(pt => pt.Index == 2)
                     .Select(pt => (AzElRangeQuality) pt)
                     .ToList();

            (retAer, var mirrorPtsCount, var noScanPtsCount) = rawPts.Average(qualityThreshold);
            // Average reports how many points passed the threshold. Zero sets the error while
            // still returning whatever position Average produced.
            if (mirrorPtsCount == 0) retError = "Error measuring mirror: No points above quality threshold returned";
        }
        catch (TimeoutException e)
        {
            ExceptionHelper.Log(e, "Timeout measuring Mirror");
            retError = "Timeout occurred while waiting for Mirror Measurement to complete.";
        }
        catch (Exception ex)
        {
            // There is no separate cancellation catch, so a Stop here returns an error string
            // instead of throwing. The error is dismissed rather than logged as a failure.
            ExceptionHelper.Dismiss(ex, "Error measuring mirror.");
            retError = "Error measuring mirror: " + ex.Message;
        }

        return new Tuple<AzElRangeQuality, IReadOnlyList<AzElRangeQuality>, string>(retAer, rawPts, retError);
    }

    /// <summary>
    ///     Requests the specifed Configuration file
    /// </summary>
    /// <returns>A response containing the requested configuration file, as well as error and status messages.</returns>
    public async Task<IConfigRoot> GetConfigAsync(RootConfigName whichConfig, ILrLock? lck = null)
    {
        // Follows the common command pattern. A device error leaves the controller in Error and is
        // rethrown with a "Request Config" prefix.
        using var st = new ScopedTimer(_logger, LogLevel.Debug, $"GetConfigAsync({whichConfig})");
        using var lh = new NestedLockHelper(this, lck);
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            var resp = await Session.GetConfigAsync(new GetConfigRequest(whichConfig), lh, _cancellationTokenSource.AllocateNew());
            _deviceState.TransitionTo(DeviceState.Ready);
            return resp;
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (Exception e)
        {
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Error executing Request Config: " + e.Message, e).Log();
        }
    }

    /// <summary>
    ///     Sets the specified parameters
    /// </summary>
    /// <returns>A response containing an indication of whether the parameters were set successfully, as well as error and status messages.</returns>
    public async Task<SetConfigResponse> SetConfigAsync(SetConfigRequest configRequest, ILrLock? lck = null)
    {
        using var st = new ScopedTimer(_logger, LogLevel.Debug, $"SetConfigAsync({configRequest})");
        using var lh = new NestedLockHelper(this, lck);
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            var rsp = await Session.SetConfigAsync(configRequest, lh, _cancellationTokenSource.AllocateNew());
            // Only config paths the response marks as successful are copied into the local
            // settings trees. Failed paths leave local values unchanged.
            foreach (var configPath in rsp.Config.Where(rsp.GetSuccess))
                ApplySetConfig(configPath, rsp);
            _deviceState.TransitionTo(DeviceState.Ready);
            return rsp;
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (Exception e)
        {
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Error executing Set Config: " + e.Message, e).Log();
        }
    }

    /// <summary>
    /// Returns the diagnostics monitor's last stored report. No request is sent and no lock is
    /// taken.
    /// </summary>
    public DiagnosticsReport QueryDiagnostics() => Session.DiagnosticsMonitor.LastReport;

    /// <summary>
    /// Gets the current environment snapshot from the active session.
    /// </summary>
    public async Task<EnvironmentData?> GetCurrentEnvironmentAsync(ILrLock? lck = null, CancellationToken cancellationToken = default)
    {
        // Takes the lock but makes no state transition. It uses the caller's token, not the shared
        // source, so Stop does not cancel it.
        using var lh = new NestedLockHelper(this, lck);
        return await Session.GetCurrentEnvironmentAsync(lh, cancellationToken);
    }

    /// <summary>
    ///     Requests Odometer Info
    /// </summary>
    /// <returns>A response containing the odometer info</returns>
    public async Task<GetOdometerInfoResponse> GetOdometerInfoAsync(ILrLock? lck = null)
    {
        _logger.Info("GetOdometerInfoAsync()");
        using var lh = new NestedLockHelper(this, lck);
        // Busy is left for Ready in the finally on both success and failure, so errors here never
        // put the controller in Error.
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            return await Session.GetOdometerInfoAsync(lh, _cancellationTokenSource.AllocateNew());
        }
        catch (Exception e)
        {
            throw new Exception("Error executing Get Odometer Info: " + e.Message, e).Log();
        }
        finally
        {
            _deviceState.TransitionTo(DeviceState.Ready);
        }
    }

    /// <summary>
    ///     Requests the LR Park Firmware
    /// </summary>
    private async Task ParkFirmwareAsync(ILrLock? lck = null)
    {
        _logger.Info("ParkFirmwareAsync()");
        using var lh = new NestedLockHelper(this, lck);
        // Nothing can be parked without a connection, so this returns quietly.
        if (_deviceState.CurrentState == DeviceState.Disconnected)
        {
            _logger.Info("ParkFirmwareAsync: already disconnected, nothing to park.");
            return;
        }

        var enteredBusy = false;
        // In Error the Busy transition is skipped and parking is still attempted. A refused
        // transition is dismissed and enteredBusy stays false.
        if (_deviceState.CurrentState != DeviceState.Error)
        {
            try
            {
                enteredBusy = _deviceState.TransitionTo(DeviceState.Busy);
            }
            catch (StateTransitionException e)
            {
                ExceptionHelper.Dismiss(e);
            }
        }

        try
        {
            // Park errors are dismissed, so callers such as DisconnectAsync continue to
            // Session.Disconnect.
            await Session.ParkFirmwareAsync(lh, _cancellationTokenSource.AllocateNew());
        }
        catch (Exception e)
        {
            ExceptionHelper.Dismiss(e, "Error executing park firmware: " + e.Message);
        }
        finally
        {
            // Returns to Ready only if this call entered Busy. An Error or another state is left
            // as it was.
            if (enteredBusy) _deviceState.TryTransitionTo(DeviceState.Ready);
        }
    }

    /// <summary>
    ///     Requests the Factory Config File
    /// </summary>
    /// <returns>A response containing the factory configuration</returns>
    public async Task<UpdateFactoryConfigResponse> UpdateFactoryConfigAsync(ILrLock? lck = null)
    {
        _logger.Info("UpdateFactoryConfigAsync()");
        using var lh = new NestedLockHelper(this, lck);
        // Like odometer reads, the finally returns to Ready even after an error, and the wrapped
        // exception still reaches the caller.
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            return await Session.UpdateFactoryConfigAsync(lh, _cancellationTokenSource.AllocateNew());
        }
        catch (Exception e)
        {
            throw new Exception("Error executing Updating Factory Config: " + e.Message, e).Log();
        }
        finally
        {
            _deviceState.TransitionTo(DeviceState.Ready);
        }
    }

    /// <summary>
    /// Applies the values in the response to the settings entry identified by configPath.
    /// </summary>
    /// <param name="configPath"></param>
    /// <param name="response"></param>
    private void ApplySetConfig(string configPath, SetConfigResponse response)
    {
        // The first path segment picks the settings tree, and the full path is looked up inside
        // it. Example: "FirmwareSettings/…" searches FirmwareSettings.Root. An unknown first
        // segment, or a path not found, throws.
        var configEntry = configPath.Split("/")[0] switch
        {
            nameof(DesktopSettings) => DesktopSettings.Root.GetDescendantEntry(configPath),
            nameof(ScannerInfo)     => ScannerInfo.Root.GetDescendantEntry(configPath),
            nameof(FirmwareSettings) => FirmwareSettings.Root.GetDescendantEntry(configPath),
            _               => null
        } ?? throw new InvalidOperationException("Entry to update should not be null here.");

        // Arrays and single values are handled apart. Only string, int, double and bool are
        // copied; entries of any other value type are left unchanged.
        if (configEntry.IsArray)
        {
            if (configEntry.ValueType == typeof(string))
                configEntry.SetValues(response.GetValue<string[]?>(configEntry.Path));
            else if (configEntry.ValueType == typeof(int))
                configEntry.SetValues(response.GetValue<int[]?>(configEntry.Path));
            else if (configEntry.ValueType == typeof(double))
                configEntry.SetValues(response.GetValue<double[]?>(configEntry.Path));
            else if (configEntry.ValueType == typeof(bool)) configEntry.SetValues(response.GetValue<bool[]?>(configEntry.Path));
        }
        else
        {
            if (configEntry.ValueType == typeof(string))
                configEntry.SetValue(response.GetValue<string?>(configEntry.Path));
            else if (configEntry.ValueType == typeof(int))
                configEntry.SetValue(response.GetValue<int>(configEntry.Path));
            else if (configEntry.ValueType == typeof(double))
                configEntry.SetValue(response.GetValue<double>(configEntry.Path));
            else if (configEntry.ValueType == typeof(bool)) configEntry.SetValue(response.GetValue<bool>(configEntry.Path));
        }
    }

    /// <summary>
    ///     Requests the value of a property as a T (general purpose, not for simple types)
    /// </summary>
    /// <returns>If the property is a simple type, returns the response cast as a T</returns>
    public async Task<T?> GetPropertyAsync<T>(string propertyKey, ILrLock? lck = null)
    {
        // Reads one property and returns it converted to T. A key the device reports as
        // unsuccessful becomes an exception.
        using var st = new ScopedTimer(_logger, LogLevel.Debug, $"GetPropertyAsync<T>({propertyKey})");
        using var lh = new NestedLockHelper(this, lck);
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            var rsp = await Session.GetPropertyAsync(new GetPropertyRequest(propertyKey), lh, _cancellationTokenSource.AllocateNew());
            // Ready is set before the success check. The throw for an unsuccessful key is caught
            // by the general catch below, which moves the state to Error and wraps the message a
            // second time.
            _deviceState.TransitionTo(DeviceState.Ready);
            return rsp.GetSuccess(propertyKey)
                ? rsp.GetValue<T>(propertyKey)
                : throw new Exception($@"Request configuration command not successful: " + $"{propertyKey} was not successfully retrieved.").Log();
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (Exception e)
        {
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Error executing Request Config: " + e.Message, e).Log();
        }
    }


    /// <summary>
    ///     Requests the specified property
    /// </summary>
    /// <returns>A response containing the requested property, as well as error and status messages.</returns>
    public async Task<GetPropertyResponse> GetPropertyAsync(GetPropertyRequest configRequest, ILrLock? lck = null)
    {
        // Returns the raw response for the caller to inspect. Per-key success is not checked here.
        using var st = new ScopedTimer(_logger, LogLevel.Debug, $"GetPropertyAsync({configRequest})");
        using var lh = new NestedLockHelper(this, lck);
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            var resp = await Session.GetPropertyAsync(configRequest, lh, _cancellationTokenSource.AllocateNew());
            _deviceState.TransitionTo(DeviceState.Ready);
            return resp;
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (Exception e)
        {
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Error executing Request Property: " + e.Message, e).Log();
        }
    }

    /// <summary>
    ///     Sets the specified property
    /// </summary>
    /// <returns>A response containing the result, as well as error and status messages.</returns>
    public async Task<SetPropertyResponse> SetPropertyAsync(SetPropertyRequest configRequest, ILrLock? lck = null)
    {
        // Sends the request and returns the response as is. Unlike SetConfigAsync, nothing is
        // copied into the local settings trees.
        using var st = new ScopedTimer(_logger, LogLevel.Debug, $"SetPropertyAsync({configRequest})");
        using var lh = new NestedLockHelper(this, lck);
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            var resp = await Session.SetPropertyAsync(configRequest, lh, _cancellationTokenSource.AllocateNew());
            _deviceState.TransitionTo(DeviceState.Ready);
            return resp;
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (Exception e)
        {
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Error executing Request Property: " + e.Message, e).Log();
        }
    }

    /// <summary>
    /// Uses the common command pattern. Cancellation through Stop returns to Ready, and other
    /// failures leave Error.
    /// </summary>
    public async Task<HomeResponse> HomeAsync(HomeRequest homeRequest, ILrLock? lck = null)
    {
        using var st = new ScopedTimer(_logger, LogLevel.Debug, $"HomeAsync({homeRequest})");
        using var lh = new NestedLockHelper(this, lck);
        _deviceState.TransitionTo(DeviceState.Busy);
        try
        {
            var resp = await Session.HomeAsync(homeRequest, lh, _cancellationTokenSource.AllocateNew());
            _deviceState.TransitionTo(DeviceState.Ready);
            return resp;
        }
        catch (OperationCanceledException)
        {
            st.Checkpoint(nameof(OperationCanceledException));
            _deviceState.TryTransitionTo(DeviceState.Ready);
            throw;
        }
        catch (Exception e)
        {
            _deviceState.TransitionTo(DeviceState.Error);
            throw new Exception("Error executing Request Property: " + e.Message, e).Log();
        }
    }
#endregion // Commands

    /// <summary>
    /// The video members pass through to Session without locks or state changes.
    /// </summary>
    public VideoQuality VideoQuality => Session.VideoQuality;

    public IPAddress VideoIpAddress => Session.VideoIpAddress;

    public int VideoUdpPort => Session.VideoUdpPort;

    public VideoSource VideoSource => Session.VideoSource;

    public (VideoMonitorStatus Status, StatusResponse Response) VideoStatus =>
        Session.VideoStatus;

    public void RestartVideoMonitor()
    {
        Session.RestartVideoMonitor();
    }

    public Task<CaptureSnapshotResponse> CaptureVideoSnapshotAsync(bool raw = false,
        ImageFormat format = ImageFormat.Jpg,
        bool metadataOnly = false,
        CancellationToken cancellationToken = new())
    {
        return Session.CaptureVideoSnapshotAsync(raw, format, metadataOnly, cancellationToken);
    }

    public Task<byte[]> CaptureRawVideoSnapshotAsync(bool raw = false, CancellationToken cancellationToken = new())
    {
        return Session.CaptureRawVideoSnapshotAsync(raw, cancellationToken);
    }

    /// <summary>
    /// Both get and set go to Session, so the coefficients are stored there, not in the controller.
    /// </summary>
    public VideoCrosshairCoefficients CrosshairCoefficients
    {
        get => Session.CrosshairCoefficients;
        set => Session.CrosshairCoefficients = value;
    }

    /// <summary>
    /// Raised by Session. A link lost outside Disconnect still leaves the tracker in Disconnected.
    /// </summary>
    private void Session_OnSessionDisconnected(object? sender, EventArgs e)
    {
        _deviceState.TransitionTo(DeviceState.Disconnected);
    }

#region ILockable

    /// <summary>
    /// NestedLockHelper receives this controller as its ILockable, and both methods hand out locks
    /// owned by the Session.
    /// </summary>
    public ILrLock Lock()
    {
        return Session.Lock();
    }

    public ILrLock? TryLock()
    {
        return Session.TryLock();
    }

#endregion

#region IDisposable

    /// <summary>
    /// Disposes only the Session. It neither parks the firmware nor changes the device state, so
    /// Disconnect must be called first for an orderly shutdown.
    /// </summary>
    public void Dispose()
    {
        if (!_disposed)
        {
            _disposed = true;
            _logger.Info("Dispose()");
            Session.Dispose();
        }
    }

#endregion
}
