/*
 * Manages one client connection to a laser radar over gRPC. Connect builds a control channel and
 * client, starts a keep-alive stream watched by a Watchdog, waits for the scan flag to clear and
 * loads ScannerInfo, DesktopSettings and FirmwareSettings. It then starts the position, PMA,
 * environment, telemetry, health and video streams and waits for a valid position, while
 * Disconnect tears the same objects down once per connection and is also triggered by the
 * Watchdog. Motion requests, trajectories and every JSON command share one busy flag, so only one
 * of them runs at a time. Trajectory packets are split into segments, compensated, optionally
 * filtered and logged, and reported through progress callbacks.
 */
namespace AlbeNex.LR.Comm11
{
    using AlbeNex.LR.Grpc;
    using System;
    using System.Collections.Generic;
    using AlbeNex.LR.Common11;
    using AlbeNex.LR.Common11.Settings.Config;
    using AlbeNex.LR.Common11.Utils;
    using AlbeNex.LR.Geom11;
    using global::AlbeNex.LR.Comm11.Channels;
    using global::AlbeNex.LR.Comm11.Utils;
    using global::AlbeNex.LR.Comm11.Messaging;
    using global::AlbeNex.LR.Comm11.Core;
    using global::AlbeNex.LR.Common11.Settings;
    using global::AlbeNex.LR.Common11.Geom;
    using global::Grpc.Core;
    
    
    using global::System.Diagnostics;
    using global::System.Net;
    using global::System.Threading;
    using global::System.Linq;
    using global::System.IO;
    using System.Threading.Tasks;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using Google.Protobuf;
    

    /// <summary>
    /// Implements IDisposable by disconnecting and ILockable by delegating Lock and TryLock to a
    /// LockableImpl; the session object itself is handed to Compensator and the stream
    /// constructors.
    /// </summary>
    internal class Session : IDisposable, ILockable
    {
        /// <summary>
        /// Seconds allowed for a SetPosition or SetPositionDelta call before its gRPC deadline, and
        /// also the lower bound for a trajectory timeout.
        /// </summary>
        private const double MaxSetPositionTimeSec = 12.0;
        /// <summary>
        /// Set by the first Disconnect after a connection and cleared again by Connect; it makes
        /// later Disconnect calls, from the Watchdog, failed Connect phases or Dispose, return
        /// after a warning instead of tearing down twice.
        /// </summary>
        private bool _disconnectDone = false;
        /// <summary>
        /// Guards _disconnectDone and the whole teardown in Disconnect, so concurrent callers
        /// cannot interleave stream shutdowns.
        /// </summary>
        private readonly System.Threading.Lock _disconnectLock = new System.Threading.Lock();
        private readonly AlbeNex.LR.Common11.ILog _logger;
        private readonly AlbeNex.LR.Comm11.Utils.LockableImpl _lockImpl;
        /// <summary>
        /// Protects reads and writes of _currentPosition and _currentPmaValues; the change events
        /// are raised after the lock is released, so handlers run without holding it.
        /// </summary>
        private readonly System.Threading.Lock _lockPositionUpdate;
        /// <summary>
        /// Busy flag shared by SetPosition, SetPositionDelta, ExecuteTrajectoryAsync and
        /// ExecuteLrCommandAsync; a false result from Set() is treated as another of these
        /// operations still running, and each path clears it in finally or before throwing. Because
        /// every config, property, home and park request goes through ExecuteLrCommandAsync, those
        /// requests fail while a trajectory is running.
        /// </summary>
        private readonly AlbeNex.LR.Common11.Utils.TestAndSetBool _executingTrajectoryOrCommand = new AlbeNex.LR.Common11.Utils.TestAndSetBool(false);
        /// <summary>
        /// Last azimuth and elevation in radians kept by ExtendPointListWithData; NaN marks that
        /// the next point starts a new interpolation run, and the values carry over from one
        /// response packet to the next.
        /// </summary>
        private double _prevAz;
        private double _prevEl;
        /// <summary>
        /// Starts as AzElRangeQuality.Invalid and is reset to it on Disconnect; Connect waits for
        /// it to become valid before returning.
        /// </summary>
        private AzElRangeQuality _currentPosition;
        private PmaValues _currentPmaValues;

        /// <summary>
        /// This is the focus stage position for the last trajectory that was executed
        /// </summary>
        public int CurrentFocusStagePosition { get; set; } = -1;

        /// <summary>
        /// Initialized from the firmware settings root during Connect, fed by the environment
        /// stream and GetCurrentEnvironmentAsync, and told about Disconnect.
        /// </summary>
        public AlbeNex.LR.Comm11.Core.Environment Environment { get; } = new AlbeNex.LR.Comm11.Core.Environment();

        /// <summary>
        /// Filled during Connect from the ScannerInfo config root and cleared on Disconnect.
        /// </summary>
        public ScannerInfo ScannerInfo { get; } = new ScannerInfo();

        /// <summary>
        /// Reset from the DesktopSettings config during Connect; its inversion flag and video
        /// azimuth offset drive the snapshot rotation.
        /// </summary>
        public DesktopSettings DesktopSettings { get; } = new DesktopSettings();

        /// <summary>
        /// Reset from the FirmwareSettings config during Connect; ExecuteTrajectoryAsync reads the
        /// max scan velocity from it.
        /// </summary>
        public FirmwareSettings FirmwareSettings { get; } = new FirmwareSettings();

        /// <summary>
        /// Holds toolkit and firmware health codes; DiagnosticsMonitor gets this same object, and
        /// both code sets are reset on Disconnect.
        /// </summary>
        public HealthStatus HealthStatus { get; } = new HealthStatus();

        /// <summary>
        /// Leaves the session in a disconnected state: no address, an invalid position and NaN PMA
        /// angles with focus stage -1, so GetCurrentRawAzimuth falls through to its later fallbacks
        /// until real data arrives.
        /// </summary>
        internal Session()
        {
            _currentPosition = AzElRangeQuality.Invalid;
            _currentPmaValues = new PmaValues { 
                Az = double.NaN,
                El = double.NaN,
                FocusStage = -1
            };
            _lockImpl = new AlbeNex.LR.Comm11.Utils.LockableImpl();
            _lockPositionUpdate = new System.Threading.Lock();
            _logger = LogManager.GetLogger();
            Address = IPAddress.None;
            // Compensator receives the session itself, and DiagnosticsMonitor receives this
            // session's HealthStatus object.
            Compensator = new AlbeNex.LR.Comm11.Core.Compensator(this);
            DiagnosticsMonitor = new AlbeNex.LR.Comm11.Core.DiagnosticsMonitor(HealthStatus);
        }

        /// <summary>
        /// Event tha fires if the connection is unexpectedly lost
        /// </summary>
        public event EventHandler OnSessionDisconnected;

        /// <summary>
        /// Raised by the CurrentPosition setter on every assignment, including the reset to Invalid
        /// during Disconnect.
        /// </summary>
        public event EventHandler OnPositionChanged;

        /// <summary>
        /// Re-raised from TelemetryStream with this session as sender; handler exceptions are
        /// logged and dismissed.
        /// </summary>
        public event EventHandler<DataEventArgs<AlbeNex.LR.Grpc.TelemetryData>> OnTelemetryData;
        /// <summary>
        /// Raised by the CurrentPmaValues setter; handler exceptions are logged and dismissed
        /// rather than returned to the code that set the value.
        /// </summary>
        public event EventHandler<DataEventArgs<PmaValues>> OnPmaChanged;

        /// <summary>
        /// Forwarded from the video monitor stream's status changes with empty arguments; read
        /// VideoStatus to get the new state.
        /// </summary>
        public event EventHandler<EventArgs> OnVideoStatusChanged;

        public event EventHandler<NotificationEventArgs> OnNotification;

        /// <summary>
        /// Lets other components raise OnNotification through the session; with no subscribers the
        /// message is dropped.
        /// </summary>
        public void FireNotification(NotificationLevel level, string message)
        {
            OnNotification?.Invoke(this, new NotificationEventArgs(level, message));
        }

        /// <summary>
        /// Set to the local time once the channel and keep-alive stream are up, and back to null on
        /// Disconnect.
        /// </summary>
        public DateTime? ConnectionTime { get; private set; }


        /// <summary>
        /// Assignments raise OnPositionChanged even when the value is unchanged; unlike
        /// CurrentPmaValues, exceptions from those handlers propagate to the code that set the
        /// value, such as the trajectory loop.
        /// </summary>
        public AzElRangeQuality CurrentPosition
        {
            get
            {
                using (_lockPositionUpdate.EnterScope())
                {
                    return _currentPosition;
                }
            }
            set
            {
                using (_lockPositionUpdate.EnterScope())
                {
                    _currentPosition = value;
                }
                OnPositionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Read by GetCurrentRawAzimuth, which prefers its Az over CurrentPosition whenever it is
        /// finite.
        /// </summary>
        public PmaValues CurrentPmaValues
        {
            get
            {
                using (_lockPositionUpdate.EnterScope())
                {
                    return _currentPmaValues;
                }
            }
            set
            {
                using (_lockPositionUpdate.EnterScope())
                {
                    _currentPmaValues = value;
                }
                try
                {
                    OnPmaChanged?.Invoke(this, new DataEventArgs<PmaValues>(value));
                }
                catch (Exception ex)
                {
                    ex.Dismiss("Exception raising OnPmaChanged event", AlbeNex.LR.Common11.LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// Polled by WaitForUnParking during Connect; while it stays true the LR is treated as not
        /// yet un-parked.
        /// </summary>
        public bool CurrentScanFlag { get; set; }
        public AlbeNex.LR.Comm11.Core.Compensator Compensator { get; }
        internal AlbeNex.LR.Comm11.Core.DiagnosticsMonitor DiagnosticsMonitor { get; }
        /// <summary>
        /// IPAddress.None until a connection succeeds; Connect compares against it to decide
        /// whether a repeated Connect is a no-op.
        /// </summary>
        public IPAddress Address { get; private set; }

        /// <summary>
        /// Gets a value indicating whether th Laser Radar is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnected
        {
            get
            {
                // Connection state comes only from the keep-alive stream; the other streams are
                // not checked, which is why the motion and command methods also test ControlClient
                // for null. It is already true during the later phases of Connect, so GetConfig
                // works there.
                return ConnectionStream?.IsConnected == true;
            }
        }

        /// <summary>
        /// Keep-alive stream started first in Connect; its StreamEndedEvent is what the Watchdog
        /// waits on.
        /// </summary>
        private AlbeNex.LR.Comm11.Channels.ConnectionKeepAliveStream ConnectionStream { get; set; }

        private AlbeNex.LR.Comm11.Channels.CurrentPositionStream CurrentPositionStream { get; set; }
        private AlbeNex.LR.Comm11.Channels.CurrentPmaStream CurrentPmaStream { get; set; }

        private AlbeNex.LR.Comm11.Channels.EnvironmentStream EnvironmentStream { get; set; }

        private AlbeNex.LR.Comm11.Channels.TelemetryStream TelemetryStream { get; set; }

        private AlbeNex.LR.Comm11.Channels.HealthStream ActiveHealthCodesStream { get; set; }

        private AlbeNex.LR.Comm11.Channels.VideoMonitorStream VideoMonitorStream { get; set; }
 
        /// <summary>
        /// The gRPC channel behind ControlClient; Disconnect shuts it down and blocks until the
        /// shutdown completes.
        /// </summary>
        private global::Grpc.Net.Client.GrpcChannel ControlChannel { get; set; }

        public LrControl.LrControlClient ControlClient { get; private set; }

        /// <summary>
        /// Recreated on each Connect after disposing the previous one, and stopped on Disconnect;
        /// its OnNotify leads to Disconnect.
        /// </summary>
        private Watchdog Watchdog { get; set; }

        /// <summary>
        /// These video properties fall back to fixed defaults when no video monitor stream exists,
        /// for example before Connect reaches its final phase or after Disconnect.
        /// </summary>
        public AlbeNex.LR.Mv5Video.VideoQuality VideoQuality => VideoMonitorStream?.Quality ?? AlbeNex.LR.Mv5Video.VideoQuality.Unspecified;

        public IPAddress VideoIpAddress => VideoMonitorStream?.IpAddress ?? IPAddress.None;

        public int VideoUdpPort => VideoMonitorStream?.UdpReceivePort ?? 9000;

        public VideoSource VideoSource => VideoMonitorStream?.Source ?? VideoSource.TestPattern;

        public (VideoMonitorStatus, AlbeNex.LR.Mv5Video.StatusResponse) VideoStatus => (VideoMonitorStream?.Status ?? VideoMonitorStatus.NotConnected, VideoMonitorStream?.LastStatusResponse);

        /// <summary>
        /// Restarts the video monitor if one exists; does nothing while disconnected.
        /// </summary>
        public void RestartVideoMonitor()
        {
            VideoMonitorStream?.Start();
        }

        /// <summary>
        /// Connects to a Laser Radar.
        /// </summary>
        /// <param name="address">The IP address.</param>
        public void Connect(IPAddress address, CancellationToken cancellationToken = default)
        {
            // Connect runs in ordered phases: build the channel and keep-alive, wait for
            // un-parking, load configuration, start the data streams, then wait for a valid
            // position. Every failure path calls Disconnect before rethrowing; cancellation is
            // rethrown as OperationCanceledException, and other errors are wrapped with a message
            // naming the phase.
            using (new ScopedTimer(LogManager.GetLogger(), AlbeNex.LR.Common11.LogLevel.Info, "Connect"))
            {
                // A second Connect to the same address returns at once; a different address while
                // connected is refused rather than switching.
                if (IsConnected)
                {
                    if (address.Equals(Address))
                    {
                        return;
                    }
                    throw new Exception("Already connected to different address");
                }
                try
                {
                    // Warning. If these lines get changed, MUST make sure that all exit paths also clean these values up
                    _executingTrajectoryOrCommand.Clear();
                    // Resetting _disconnectDone under its lock re-arms Disconnect for this new
                    // connection; without it the teardown after a failure in a later phase would
                    // be skipped as redundant.
                    using (_disconnectLock.EnterScope())
                    {
                        _disconnectDone = false;
                    }
                    // Lets SocketsHttpHandler speak HTTP/2 without TLS, which Grpc.Net.Client
                    // needs for a channel to a plain http address; it is set before the channel is
                    // created.
                    AppContext.SetSwitch("System.Net.Http.SocketsHttpHandler.Http2UnencryptedSupport", true);
                    ControlChannel = global::Grpc.Net.Client.GrpcChannel.ForAddress(ChannelTypeHelper.GetStringAddress(ChannelType.LrControl, address));
                    ControlClient = new LrControl.LrControlClient(ControlChannel);
                    ConnectionStream = new ConnectionKeepAliveStream(ControlClient);
                    // The keep-alive stream is started before any other stream exists, with
                    // numRetries: 1; a failure or cancellation here lands in the catch blocks
                    // below.
                    ConnectionStream.StartWithRetry(numRetries: 1, cancellationToken: cancellationToken);
                    // The remaining streams are only constructed here; they are started in a later
                    // phase, after configuration has been read.
                    CurrentPositionStream = new AlbeNex.LR.Comm11.Channels.CurrentPositionStream(this, ControlClient);
                    CurrentPmaStream = new AlbeNex.LR.Comm11.Channels.CurrentPmaStream(this, ControlClient);
                    EnvironmentStream = new AlbeNex.LR.Comm11.Channels.EnvironmentStream(this, ControlClient);
                    EnvironmentStream.OnEnvironmentData += EnvironmentStream_OnEnvironmentData;
                    TelemetryStream = new AlbeNex.LR.Comm11.Channels.TelemetryStream(this, ControlClient);
                    TelemetryStream.OnTelemetryData += TelemetryStream_OnTelemetryData;
                    ActiveHealthCodesStream = new AlbeNex.LR.Comm11.Channels.HealthStream(this, ControlClient);
                    Watchdog?.Dispose();
                    // The Watchdog is armed with the keep-alive stream's end event, so losing that
                    // stream leads to Watchdog_OnNotify and a full Disconnect.
                    Watchdog = new Watchdog(new[] { ConnectionStream.StreamEndedEvent });
                    Watchdog.OnNotify += Watchdog_OnNotify;
                    Watchdog.Start();
                    // Address and ConnectionTime are only set once the channel and keep-alive are
                    // up.
                    Address = address;
                    ConnectionTime = DateTime.Now;
                    _logger.Info($"Connection established to {address} at {ConnectionTime?.ToShortTimeString()}.");
                }
                catch (OperationCanceledException)
                {
                    Disconnect();
                    throw;
                }
                catch (Exception ex)
                {
                    Disconnect();
                    throw new Exception("Unable to establish connection because " + ex.Message, ex).Log();
                }
                try
                {
                    // Polls CurrentScanFlag for up to 20 s; a false result means the LR stayed
                    // busy, which ends the connection attempt.
                    if (!WaitForUnParking(cancellationToken))
                    {
                        Disconnect();
                        throw new Exception("LR never became available while waiting for un-parking").Log();
                    }
                }
                catch (OperationCanceledException)
                {
                    Disconnect();
                    throw;
                }
                
                try
                {
                    // Configuration is fetched synchronously through GetConfig, which depends on
                    // IsConnected already being true from the keep-alive stream.
                    var r = GetConfig(new GetConfigRequest(RootConfigName.ScannerInfo), cancellationToken: cancellationToken);
                    ScannerInfo.Reset(r);
                    r = GetConfig(new GetConfigRequest(RootConfigName.DesktopSettings), cancellationToken: cancellationToken);
                    DesktopSettings.Reset(r);
                    r = GetConfig(new GetConfigRequest(RootConfigName.FirmwareSettings), cancellationToken: cancellationToken);
                    FirmwareSettings.Reset(r);
                    // Environment is initialized from the FirmwareSettings root, since r still
                    // holds that response here; DiagnosticsMonitor then starts with the desktop
                    // settings and the environment.
                    Environment.Initialize(r);
                    DiagnosticsMonitor.Start(DesktopSettings, Environment);
                }
                catch (OperationCanceledException)
                {
                    Disconnect();
                    throw;
                }
                catch (Exception ex)
                {
                    Disconnect();
                    throw new Exception("Unable to initialize connection because " + ex.Message, ex).Log();
                }
                try
                {
                    // A cancellation requested while configuration was loading is honoured before
                    // any data stream starts.
                    cancellationToken.ThrowIfCancellationRequested();
                    CurrentPositionStream.Start();
                    CurrentPmaStream.Start();
                    EnvironmentStream.Start();
                    TelemetryStream.Start();
                    ActiveHealthCodesStream.Start();
                    // The video monitor is the only stream both created and started in this phase;
                    // its status changes are forwarded as OnVideoStatusChanged.
                    VideoMonitorStream = new AlbeNex.LR.Comm11.Channels.VideoMonitorStream(this);
                    VideoMonitorStream.OnStatusChanged += VideoMonitorStream_OnStatusChanged;
                    VideoMonitorStream.Start();
                }
                catch (OperationCanceledException)
                {
                    Disconnect();
                    throw;
                }
                catch (Exception ex)
                {
                    Disconnect();
                    throw new Exception("Unable to finalize new connection because " + ex.Message, ex).Log();
                }

                // At this point, all of the connection streams have been started and are receiving firmware data, but it
                // could  take a few milliseconds for the first of them to be received. Instead of proceeding, we will
                // wait for up to 10 seconds until we receive the first position update. If the firmware is returning good
                // health information (and other streams are behaving as well), this will execute quickly and we will
                // never hit the 10 second timeout. If the user cancels this operation, we'll close the connection.
                int ms = 0;
                // ms counts polls, not milliseconds: each pass waits up to 100 ms on the
                // cancellation handle, so 100 passes give about 10 s. A signalled handle means
                // cancellation, which disconnects and throws.
                while (ms++ < 100 && !CurrentPosition.IsValid())
                {
                    if (cancellationToken.WaitHandle.WaitOne(TimeSpan.FromMilliseconds(100)))
                    {
                        Disconnect();
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                }
                // Reaching 100 polls is treated as never having seen a valid position, and the
                // connection is torn down.
                if (ms >= 100)
                {
                    Disconnect();
                    throw new Exception("Unable to get a valid current position of the LR").Log();
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    Disconnect();
                    cancellationToken.ThrowIfCancellationRequested();
                }
                // The address and the firmware host name are stored in user preferences only after
                // a valid position has been seen.
                Context.Instance.ApplicationSettings.UserPreferences.LastConnectionAddress = address.ToString();
                Context.Instance.ApplicationSettings.UserPreferences.LastConnectionHostName = FirmwareSettings.Properties.HostName;
                // Compensator.OnConnect runs last; a cancellation that arrives during it still
                // disconnects and throws.
                Compensator.OnConnect();
                if (cancellationToken.IsCancellationRequested)
                {
                    Disconnect();
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
        }

        /// <summary>
        /// Re-raises the stream's status change with this session as sender.
        /// </summary>
        private void VideoMonitorStream_OnStatusChanged(object sender, EventArgs args)
        {
            OnVideoStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards telemetry with this session as sender; exceptions from subscribers are logged
        /// and dismissed so they do not reach the telemetry stream.
        /// </summary>
        private void TelemetryStream_OnTelemetryData(object sender, DataEventArgs<AlbeNex.LR.Grpc.TelemetryData> e)
        {
            try
            {
                OnTelemetryData?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                ex.Dismiss("Exception raising OnTelemetryData event", AlbeNex.LR.Common11.LogLevel.Error);
            }
        }

        /// <summary>
        /// Returns true as soon as CurrentScanFlag reads false, and false after it stays true for
        /// 20 s; it checks about every 100 ms and throws OperationCanceledException when the token
        /// is cancelled, either at the top of a pass or while waiting.
        /// </summary>
        private bool WaitForUnParking(CancellationToken cancellationToken)
        {
            const int maxWaitMs = 20000; // 20 seconds max

            // During parking-lid close transitions, after doors open the ScanMode is still Scan with no motion.
            // Wait long enough for that transition to occur
            var stopwatch = Stopwatch.StartNew();
            while (stopwatch.ElapsedMilliseconds < maxWaitMs)
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (!CurrentScanFlag)
                {
                    LogManager.GetLogger().Info($"Waited {stopwatch.ElapsedMilliseconds}ms for LR to un-park");
                    return true;
                }
                // WaitOne returns true only when the token is cancelled, so the throw inside is
                // reached only on cancellation; otherwise the call acts as a 100 ms pause.
                if (cancellationToken.WaitHandle.WaitOne(100))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                }
            }
            LogManager.GetLogger().Error($"Waited {stopwatch.ElapsedMilliseconds}ms for LR to un-park and it was still busy!");
            return false;
        }

        /// <summary>
        /// Called when the Watchdog reports that the keep-alive stream ended; the connection is
        /// torn down completely and OnSessionDisconnected fires.
        /// </summary>
        private void Watchdog_OnNotify(object sender, EventArgs e)
        {
            _logger.Warn("Watchdog detected stream termination. Disconnecting.");
            Disconnect();
        }

        /// <summary>
        /// Tears down everything Connect built, once per connection: the first call does the work
        /// and marks _disconnectDone, later calls only log a warning. Each member is null-checked
        /// because Disconnect also runs after a Connect that failed part way.
        /// </summary>
        public void Disconnect()
        {
            using (new ScopedTimer(LogManager.GetLogger(), AlbeNex.LR.Common11.LogLevel.Info, nameof(Disconnect)))
            {
                using (_disconnectLock.EnterScope())
                {
                    if (_disconnectDone)
                    {
                        _logger.Warn("Disconnect() called redundantly — already disconnected.");
                        return;
                    }
                    _disconnectDone = true;

                    ConnectionTime = null;
                    // The Watchdog is stopped before the keep-alive stream it watches.
                    Watchdog?.Stop();
                    CurrentPositionStream?.Stop();
                    CurrentPositionStream?.Dispose();
                    CurrentPositionStream = null;
                    CurrentPmaStream?.Stop();
                    CurrentPmaStream?.Dispose();
                    CurrentPmaStream = null;
                    // Event handlers are detached before each stream is stopped, so data raised by
                    // a stopping stream no longer reaches this session's handlers.
                    if (TelemetryStream != null)
                    {
                        TelemetryStream.OnTelemetryData -= TelemetryStream_OnTelemetryData;
                    }
                    TelemetryStream?.Stop();
                    TelemetryStream?.Dispose();
                    TelemetryStream = null;
                    ActiveHealthCodesStream?.Stop();
                    ActiveHealthCodesStream?.Dispose();
                    ActiveHealthCodesStream = null;
                    DiagnosticsMonitor.Stop();
                    if (VideoMonitorStream != null)
                    {
                        VideoMonitorStream.OnStatusChanged -= VideoMonitorStream_OnStatusChanged;
                    }
                    VideoMonitorStream?.Stop();
                    VideoMonitorStream?.Dispose();
                    VideoMonitorStream = null;
                    if (EnvironmentStream != null)
                    {
                        EnvironmentStream.OnEnvironmentData -= EnvironmentStream_OnEnvironmentData;
                    }
                    EnvironmentStream?.Stop();
                    EnvironmentStream?.Dispose();
                    EnvironmentStream = null;
                    // Environment and then the keep-alive stream are shut down after the data
                    // streams; ControlClient is cleared before the channel shutdown, which blocks
                    // this thread until it completes.
                    Environment.OnDisconnect();
                    ConnectionStream?.Stop();
                    ConnectionStream?.Dispose();
                    ConnectionStream = null;
                    ControlClient = null;
                    ControlChannel?.ShutdownAsync().Wait();
                    ControlChannel = null;
                    // Setting CurrentPosition here raises OnPositionChanged with the invalid
                    // value.
                    CurrentPosition = AzElRangeQuality.Invalid;
                    CurrentFocusStagePosition = -1;
                    // Compensator, health codes and ScannerInfo are reset so values from this
                    // connection do not carry into the next one.
                    Compensator.OnDisconnect();
                    HealthStatus.ResetToolkitCodes();
                    HealthStatus.ResetFirmwareCodes();
                    ScannerInfo.Clear();
                    _logger.Info("Disconnected from LR.");
                    // OnSessionDisconnected is raised while _disconnectLock is still held.
                    OnSessionDisconnected?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Moves by a relative az/el offset with a 12 s deadline. It needs a live connection and an
        /// idle busy flag, and clears the flag in finally whatever the outcome. Deadline expiry
        /// becomes TimeoutException, gRPC cancellation becomes OperationCanceledException, and any
        /// other error is wrapped with a SetPositionDelta message.
        /// </summary>
        public async Task ExecuteSetPositionDeltaAsync(double az, double el, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using var t = new ScopedTimer(LogManager.GetLogger(), AlbeNex.LR.Common11.LogLevel.Info, "ExecuteSetPositionDeltaAsync");
            using (var lh = new NestedLockHelper(this, lck))
            {
                if (!IsConnected || ControlClient == null)
                {
                    throw new Exception("SetPositionDelta command not successful: No connection").Log();
                }
                if (!_executingTrajectoryOrCommand.Set())
                {
                    throw new Exception("SetPositionDelta command not successful: Already executing trajectory").Log();
                }
                var sw = Stopwatch.StartNew();
                try
                {
                    // The deltas are sent as given, without the angle normalization and
                    // uncompensation that ExecuteSetPositionAsync applies.
                    var posDelta = new AlbeNex.LR.Grpc.PositionDelta
                    {
                        DeltaAz = az,
                        DeltaEl = el,
                    };
                    await ControlClient.SetPositionDeltaAsync(posDelta,
                        deadline: DateTime.UtcNow.AddSeconds(MaxSetPositionTimeSec),
                        cancellationToken: cancellationToken);
                }
                catch (RpcException x) when (x.StatusCode == StatusCode.DeadlineExceeded)
                {
                    string msg = $"Ending SetPositionDelta because it is taking longer than expected ({sw.ElapsedMilliseconds}ms > {MaxSetPositionTimeSec * 1000}ms).";
                    LogManager.GetLogger().Info(msg);
                    throw new TimeoutException(msg, x).Log();
                }
                catch (RpcException x) when (x.StatusCode == StatusCode.Cancelled)
                {
                    LogManager.GetLogger().Info("Ending SetPositionDelta because user cancelled");
                    throw new OperationCanceledException("User cancelled", x, cancellationToken);
                }
                catch (Exception x)
                {
                    throw new Exception("SetPositionDelta command not successful: " + x.Message, x).Log();
                }
                finally
                {
                    _executingTrajectoryOrCommand.Clear();
                }
            }
        }

        /// <summary>
        /// Requests one environment reading with a 5 s deadline and pushes it into Environment
        /// before returning it. It does not touch the busy flag, so it can run during a trajectory.
        /// Unimplemented maps to NotSupportedException, deadline expiry to TimeoutException,
        /// cancellation to OperationCanceledException and other RPC failures to an exception
        /// carrying the status detail; non-RPC exceptions pass through unwrapped.
        /// </summary>
        public async Task<EnvironmentData> GetCurrentEnvironmentAsync(ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using (var lh = new NestedLockHelper(this, lck))
            {
                if (!IsConnected || ControlClient == null)
                {
                    throw new Exception("Get current environment request not successful: No connection").Log();
                }
                try
                {
                    var data = await ControlClient.GetEnvironmentAsync(new EmptyMessage(),
                        deadline: DateTime.UtcNow.AddSeconds(5),
                        cancellationToken: cancellationToken);
                    Environment.OnEnvironmentData(data);
                    return data;
                }
                catch (RpcException x) when (x.StatusCode == StatusCode.Unimplemented)
                {
                    throw new NotSupportedException("The connected firmware does not support immediate environment queries.", x).Log();
                }
                catch (RpcException x) when (x.StatusCode == StatusCode.DeadlineExceeded)
                {
                    throw new TimeoutException("Get current environment request timed out.", x).Log();
                }
                catch (RpcException x) when (x.StatusCode == StatusCode.Cancelled)
                {
                    throw new OperationCanceledException("Get current environment request was cancelled.", x, cancellationToken);
                }
                catch (RpcException x)
                {
                    throw new Exception("Get current environment request failed: " + x.Status.Detail, x).Log();
                }
            }
        }

        /// <summary>
        /// Moves to an absolute az/el/range after normalizing the angles and removing compensation
        /// relative to CurrentPosition; the busy flag, the 12 s deadline and the exception mapping
        /// are the same as in ExecuteSetPositionDeltaAsync.
        /// </summary>
        public async Task ExecuteSetPositionAsync(AzElRange aer, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using var t = new ScopedTimer(LogManager.GetLogger(), AlbeNex.LR.Common11.LogLevel.Info, "ExecuteSetPositionAsync");
            using (var lh = new NestedLockHelper(this, lck))
            {
                if (!IsConnected || ControlClient == null)
                {
                    throw new Exception("SetPosition command not successful: No connection").Log();
                }
                if (!_executingTrajectoryOrCommand.Set())
                {
                    throw new Exception("SetPosition command not successful: Already executing trajectory").Log();
                }
                var sw = Stopwatch.StartNew();
                try
                {
                    // Radar receiver considers valid azimuth range as just slightly larger than -PI to PI. When
                    // GeoComp provides an AER in the opposite domain, we see COMM error. Thus, for safety sake we
                    // normalize.
                    if (Math.Abs(aer.Az) > Angle.D2R(185.0))
                    {
                        // Only azimuths beyond ±185° are wrapped with Angle.Principal180; for
                        // example 190° is rewritten while 183° is sent unchanged.
                        aer = new AzElRange(Angle.Principal180(aer.Az), aer.El, aer.Range);
                    }
                    if (Math.Abs(aer.El) > Angle.D2R(365.0))
                    {
                        // Elevation is wrapped only beyond ±365°, and halving it before
                        // Principal180 and doubling afterwards makes the wrap range twice the one
                        // used for azimuth.
                        aer = new AzElRange(aer.Az, 2.0 * Angle.Principal180(aer.El / 2.0), aer.Range);
                    }
                    // Normalization happens before uncompensation, so Compensator sees the wrapped
                    // angles; CurrentPosition is the reference it uncompensates against.
                    aer = Compensator.UncompensatePoint(aer, CurrentPosition);
                    await ControlClient.SetPositionAsync(new AlbeNex.LR.Grpc.Position
                    {
                        Az = aer.Az,
                        El = aer.El,
                        Range = aer.Range
                    },  deadline: DateTime.UtcNow.AddSeconds(MaxSetPositionTimeSec),
                        cancellationToken: cancellationToken);
                }
                catch (RpcException x) when (x.StatusCode == StatusCode.DeadlineExceeded)
                {
                    string msg = $"Ending SetPosition because it is taking longer than expected ({sw.ElapsedMilliseconds}ms > {MaxSetPositionTimeSec * 1000}ms).";
                    LogManager.GetLogger().Info(msg);
                    throw new TimeoutException(msg, x).Log();
                }
                catch (RpcException x) when (x.StatusCode == StatusCode.Cancelled)
                {
                    LogManager.GetLogger().Info("Ending SetPosition because user cancelled");
                    throw new OperationCanceledException("User cancelled", x, cancellationToken);
                }
                catch (Exception x)
                {
                    throw new Exception("SetPosition command not successful: " + x.Message, x).Log();
                }
                finally
                {
                    _executingTrajectoryOrCommand.Clear();
                }
            }
        }
        /// <summary>
        /// Runs a trajectory and collects its scan points. It validates options, lowers point
        /// spacing and raises data-rate multipliers wherever a segment would exceed the firmware's
        /// max scan velocity, sets a deadline of twice the estimated duration, then reads the
        /// response stream packet by packet. Each finished segment is compensated, logged,
        /// optionally filtered and reported through options.Progress. The trajectory's point
        /// spacing and compensation are changed in place, and the busy flag is cleared in finally.
        /// </summary>
        public async Task<IReadOnlyList<ScanPoint>> ExecuteTrajectoryAsync(TrajectoryRequest trajectory, ScanPathAsyncOptions options, CancellationToken cancellationToken = default, ILrLock lck = null)
        {
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected || ControlClient == null)
            {
                throw new Exception("Trajectory command not successful: No connection").Log();
            }
            if (!_executingTrajectoryOrCommand.Set())
            {
                throw new Exception("Trajectory command not successful: Already executing trajectory or command").Log();
            }
            // Advanced filtering is only supported per segment; this check runs before options is
            // defaulted, so null options never fail it. The busy flag is cleared by hand because
            // these throws happen outside the try/finally.
            if (options != null && options.EnableAdvancedFiltering && !options.ProgressPerSegment)
            {
                _executingTrajectoryOrCommand.Clear();
                throw new Exception("Incompatible options specified: EnableAdvancedFiltering=true requires ProgressPerSegment=true");
            }
            options ??= ScanPathAsyncOptions.Default;
            // Without per-segment progress only a trajectory with at most one point is accepted.
            if (!options.ProgressPerSegment && trajectory.Points.Count > 1)
            {
                _executingTrajectoryOrCommand.Clear();
                throw new Exception("Incompatible options specified: ProgressPerSegment=false is only supported for single-point trajectories.");
            }
            // Get the max scan velocity from the firmware setting
            double maxScanVelocity = FirmwareSettings.Root.GetValue("FirmwareSettings/Scan Settings/Max Scan Velocity", 0.785398);

            // Declare the data rate multiplier. The firmware will automatically adjust the data rate down so that
            // it can meet the point spacing request. If needed, we'll adjust the point spacing so that the
            // requested data rate is always met. When this happens, we'll track the number of points lost along
            // each trajectory segment so that we can adjust the scan timeout appropriately.

            double[] multipliers;
            // One multiplier per trajectory point: null gives all 1.0, a single value is repeated,
            // and a shorter list is padded with its last value, so [2.0, 3.0] for four points
            // becomes [2.0, 3.0, 3.0, 3.0]. A list longer than the point count is kept as is.
            if (options?.DataRateMultiplier == null)
            {
                multipliers = Enumerable.Repeat(1.0, trajectory.Points.Count).ToArray();
            }
            else if (options.DataRateMultiplier.Count() == 1)
            {
                multipliers = Enumerable.Repeat(options.DataRateMultiplier[0], trajectory.Points.Count).ToArray();
            }
            else
            {
                // Create a copy of the original options multipliers since we might need to change
                // the multipliers due to a maximum scan velocity adjustment.
                multipliers = options.DataRateMultiplier.ToArray();
                if (multipliers.Length > 0 && multipliers.Length < trajectory.Points.Count)
                {
                    multipliers = multipliers.Concat(Enumerable.Repeat(multipliers[^1], trajectory.Points.Count - multipliers.Length)).ToArray();
                }
            }

            // Determine if we need to adjust the multipliers because of the scan velocity
            bool maxScanVelocityChanged;
            // Trajectories flagged RangeInCounts skip the velocity check entirely, so their
            // spacing and multipliers stay as given.
            if (trajectory.Flags.Contains("RangeInCounts"))
            {   
                maxScanVelocityChanged = false;
            }
            else
            {
                bool changed = false;
                // startPos begins at the scanner's current position and follows each positioned
                // point, so every distance and angle is measured from the previous point; points
                // whose az, el and range are all NaN are skipped without moving it.
                AzElRange startPos = CurrentPosition;

                for (int i = 0; i < trajectory.Points.Count; i++)
                {
                    // Convert the curr trajectory point to an AzElRange
                    var currPt = trajectory.Points[i].ToAzElRange();

                    // Is this point a coordinate pair point of NaN or Null specification.
                    if (double.IsNaN(currPt.Az) && double.IsNaN(currPt.El) && double.IsNaN(currPt.Range))
                    {
                        // Skip this point since it has no Position 
                        continue;
                    }

                    // Is the point spacing bigger than zero
                    if (!double.IsNaN(trajectory.Points[i].PointSpacing) && trajectory.Points[i].PointSpacing > 0)
                    {
                        // Compute the distance between this point and the previous
                        var distance = startPos.ToPoint3D().DistanceTo(currPt.ToPoint3D());

                        // Compute the time to travel between these two points at the max scan velocity
                        // between the points. The number 4069 represents 4069 samples/sec which is the base
                        // keyline data rate.
                        var timeOfTravel = Math.Ceiling(distance / trajectory.Points[i].PointSpacing) / 4069.0;

                        // The travel angle is the larger of the az and el differences in radians,
                        // so the check compares the faster-moving axis against maxScanVelocity.
                        var angle = Math.Max(Math.Abs(startPos.Az - currPt.Az), Math.Abs(startPos.El - currPt.El));

                        // Is the angle that we need to travel divided by the time had to travel bigger than the max scan velocity? 
                        if (angle / timeOfTravel > maxScanVelocity)
                        {
                            // Example: distance 0.5 and spacing 0.0001 give ceil(5000) / 4069 ≈
                            // 1.229 s; an angle of 1.2 rad then needs about 0.977 rad/s, above
                            // 0.785398. The new spacing is 0.5 / ceil(1.2 / 0.785398 × 4069) = 0.5
                            // / 6217 ≈ 8.04e-5, and the multiplier grows by 6217 / 5000 ≈ 1.243.
                            changed = true;

                            // Log the oversized data rate settings
                            _logger.Debug($"Scan exceeds max velocity of {maxScanVelocity}, adjusting effective data rate and point spacing.");

                            // Adjust the point spacing so that the keyline velocity can be met at the data rate. The number 4069 represents 4069 samples/sec which is the base
                            // keyline data rate.
                            double newPointSpacing = distance / Math.Ceiling(angle / maxScanVelocity * 4069.0);

                            // Log the updated point spacing
                            _logger.Debug($" Point spacing adjusted from {trajectory.Points[i].PointSpacing} to {newPointSpacing}.");

                            // Log the updated multiplier
                            _logger.Debug($" Changing multiplier from {multipliers[i]} to {(multipliers[i] * trajectory.Points[i].PointSpacing / newPointSpacing)}.");

                            // Adjust the multiplier to account for the lost points that we are going to gain through the point spacing adjustment.
                            multipliers[i] *= trajectory.Points[i].PointSpacing / newPointSpacing;

                            // Adjust the trajectory's individual point spacing.
                            trajectory.Points[i].PointSpacing = newPointSpacing;
                        }
                    }

                    // A point with NaN spacing moves startPos to its full az/el/range, while a
                    // point with a spacing keeps the previous range and only takes the new az and
                    // el.
                    startPos = double.IsNaN(trajectory.Points[i].PointSpacing)
                        ? currPt
                        : new AzElRange(currPt.Az, currPt.El, startPos.Range); // Just target Az,El points change the end position for traveling at the max velocity
                }

                maxScanVelocityChanged = changed;
            }
            // DataRateUnattainable stays raised for the duration of the scan and is removed again
            // in the finally block.
            if (maxScanVelocityChanged)
            {
                AddHealthCode(ToolkitHealthCode.DataRateUnattainable);
            }
            // The deadline is twice the estimate with a 12 s floor: an estimate of 20 s gives 40
            // s, while 3 s gives 6 s, which is raised to 12 s.
            TimeSpan expectedScanDuration = trajectory.EstimateExecutionTime(CurrentPosition, FirmwareSettings, VideoQuality);
            TimeSpan timeout = expectedScanDuration * 2.0;
            if (timeout < TimeSpan.FromSeconds(MaxSetPositionTimeSec))
            {
                timeout = TimeSpan.FromSeconds(MaxSetPositionTimeSec);
            }

            LogManager.GetLogger().Info($"ExecuteTrajectoryAsync: Scan expected to take {expectedScanDuration}, setting a timeout deadline of {timeout} (by {DateTime.Now + timeout})");

            // Determine which output list to use, raw or filtered.
            var ptsRaw = new List<ScanPoint>();
            var ptsFiltered = new List<ScanPoint>();
            // ptsOutgoing aliases one of the two lists, so clearing it after a Progress report
            // also empties that list.
            var ptsOutgoing = options.EnableAdvancedFiltering ? ptsFiltered : ptsRaw;

            // The progress per segment takes precedence over the progress per point option.
            int curSegmentIndex = options.ProgressPerSegment?0:1;
            
            // Each log header is written only with the first write of its kind, after which the
            // flag is cleared. curSegmentIndex, set just above, starts at 0 with per-segment
            // progress, a placeholder before the first segment, and at 1 otherwise, where it never
            // changes.
            bool writeRawHeader = options.WriteRawLogHeader;
            bool writeFilteredHeader = options.WriteFilteredLogHeader;
            // These mark how far ptsRaw and ptsFiltered have already been compensated, logged and
            // filtered, so each EndOfScanPath works only on new points.
            int curRawLogIndex = 0;
            int curFilteredLogIndex = 0;
            // Positions in ptsRaw where az or el changed; ExtendPointListWithData fills it, the
            // raw log and filters read it, and it is cleared after every finished segment.
            var interpolationStartIndices = new List<int>();
            var sw = Stopwatch.StartNew();
            try
            {
                // Compensation is removed from the trajectory in place before sending, so the
                // caller's trajectory object is left uncompensated after the call.
                Compensator.UncompensateTrajectory(trajectory, CurrentPosition);
                // The call is a server stream; the deadline and the cancellation token apply to
                // the whole scan, not to each packet.
                using var response = ControlClient.ExecuteTrajectory(trajectory, deadline: DateTime.UtcNow + timeout, cancellationToken: cancellationToken);
                while (await response.ResponseStream.MoveNext())
                {
                    var currentPacket = response.ResponseStream.Current;
                    int curPointIndex = 0;
                    // The scanner position is updated from the last sample of every packet before
                    // the points are split into segments.
                    ProcessCurrentScannerPositions(currentPacket);
                    // Process a single response packet by iterating through all data for each loop segment
                    while (curPointIndex < currentPacket.Az.Count)
                    {
                        // Move along the current response packet and pull in all data for the current segment
                        // A returned index short of the packet end indicates the current segment is done, so call our callback
                        if ((curPointIndex = ExtendPointListWithData(currentPacket, curPointIndex, curSegmentIndex, ptsRaw, options.ProgressPerSegment)) < currentPacket.Az.Count ||
                            !options.ProgressPerSegment)
                        {
                            // Reached when ExtendPointListWithData stopped short of the packet end
                            // because a later segment began, or after every packet when
                            // per-segment progress is off. Segment 0 is only stepped past; with
                            // per-segment progress, points of segment 1 are flushed through
                            // EndOfScanPath(1, multipliers[0]) when the first point of segment 2
                            // appears.
                            if (curSegmentIndex != 0)
                            {
                                var index = Math.Min(curSegmentIndex - 1, multipliers.Length - 1);
                                await EndOfScanPath(curSegmentIndex, multipliers[index]);
                            }

                            // Without per-segment progress the index stays at 1, so every packet
                            // is finalized as segment 1.
                            if ((curSegmentIndex == 0) || options.ProgressPerSegment)
                            {
                                curSegmentIndex++; // Update the current segment index
                            }

                            interpolationStartIndices.Clear(); // fresh start
                        }
                    }
                    // Snapshots carried in a packet are reported as they arrive, independent of
                    // segment boundaries.
                    foreach (var snapshot in currentPacket.Snapshots)
                    {
                        options.SnapshotProgress?.Report(snapshot);
                    }
                }

                // Finalize the data for whatever the last segment was and call our callback
                var index2 = Math.Max(0, Math.Min(curSegmentIndex - 1, multipliers.Length - 1));
                // After the stream ends, the last open segment is finalized; the index is clamped
                // to at least 0 so a stream that ended on segment 0 uses multipliers[0].
                // EndOfScanPath returns at once when nothing is pending.
                await EndOfScanPath(curSegmentIndex, multipliers[index2]);
            }
            catch (RpcException x) when (x.StatusCode == StatusCode.DeadlineExceeded)
            {
                // The message compares the elapsed time with the estimate, not with the doubled
                // deadline.
                string msg = $"Ending trajectory because it is taking longer than expected ({sw.ElapsedMilliseconds}ms > {(long)expectedScanDuration.TotalMilliseconds}ms).";
                LogManager.GetLogger().Info(msg);
                throw new TimeoutException(msg, x).Log();
            }
            catch (RpcException x) when (x.StatusCode == StatusCode.Cancelled)
            {
                LogManager.GetLogger().Info("Ending trajectory because user cancelled");
                throw new OperationCanceledException("User cancelled", x, cancellationToken);
            }
            catch (Exception x)
            {
                throw new Exception("Trajectory command not successful: " + x.Message, x).Log();
            }
            finally
            {
                // Runs on success and failure alike, so neither the health code nor the busy flag
                // outlives the call.
                RemoveHealthCode(ToolkitHealthCode.DataRateUnattainable);
                _executingTrajectoryOrCommand.Clear();
            }
            // When options.Progress is set each reported batch is cleared, so this list holds only
            // points gathered after the last report; without Progress it holds every included
            // point, raw or filtered.
            return ptsOutgoing;

            // Maps a segment number from the response to a trajectory point by subtracting one;
            // number 0, numbers past the last point and, depending on options, pause, travel and
            // move segments are excluded, and their points are dropped.
            bool IsSegmentIncluded(int segmentIndex)
            {
                segmentIndex--;
                if ((segmentIndex < 0) || (segmentIndex >= trajectory.Points.Count))
                {
                    return false;
                }
                if (options.OmitPauseSegments && trajectory.IsSegmentPause(segmentIndex))
                {
                    return false;
                }
                if (options.OmitTravelSegments && trajectory.IsSegmentTravelTo(segmentIndex) )
                {
                    return false;
                }
                if (options.OmitMoveSegments && trajectory.IsSegmentMoveTo(segmentIndex))
                {
                    return false;
                }
                return true;
            }

            // Move points into output lists from current response packet starting at curPointIndex.              
            // Returns index of next unprocessed point.
            int ExtendPointListWithData(TrajectoryData pc, int curPointIndex, int segmentIndex, List<ScanPoint> pts, bool perSegment)
            {
                // Converts samples from counts and fixed-point values into ScanPoints, starting at
                // curPointIndex. In per-segment mode it stops at the first sample whose segment
                // number exceeds segmentIndex and returns that index; otherwise it consumes the
                // whole packet and returns the sample count.
                int ptCount = pc.Az.Count;
                int currentSegment = -1;
                bool currentSegmentIncluded = true;
                // After a segment break the previous angles are NaN, so the packet's first sample
                // seeds them and index 0 is recorded as an interpolation start.
                if (double.IsNaN(_prevAz) || double.IsNaN(_prevEl))
                {
                    _prevAz = Angle.CntToRad(AlbeNex.LR.Geom11.Axis.Az, pc.Az[0]);
                    _prevEl = Angle.CntToRad(AlbeNex.LR.Geom11.Axis.El, pc.El[0]);
                    interpolationStartIndices.Add(0);
                }
                for (int i = curPointIndex; i < ptCount; ++i)
                {
                    // Returning here leaves the remaining samples for the next segment; the
                    // previous angles are cleared so that segment starts a new interpolation run.
                    if (perSegment && pc.Index[i] > segmentIndex)
                    {
                        // pass last point so that filter can interpolate subsequent part of scan
                        _prevAz = double.NaN;
                        _prevEl = double.NaN;
                        return i;
                    }
                    // Inclusion is looked up only when the segment number changes, not for every
                    // sample.
                    if (currentSegment != pc.Index[i])
                    {
                        currentSegment = pc.Index[i];
                        currentSegmentIncluded = IsSegmentIncluded(currentSegment);
                    }
                    if (currentSegmentIncluded)
                    {
                        var p = new[]
                        {
                                Angle.CntToRad(AlbeNex.LR.Geom11.Axis.Az, pc.Az[i]),
                                Angle.CntToRad(AlbeNex.LR.Geom11.Axis.El, pc.El[i]),
                                AlbeNex.LR.Geom11.Range.FixedToRg(pc.Range[i])
                            };
                        pts.Add(new ScanPoint(p[0], p[1], p[2], pc.Quality[i], pc.Index[i], Velocity.FixedToVel(pc.Velocity[i])));
                        // A new interpolation start is recorded whenever az or el differs from the
                        // last kept sample; consecutive samples with equal angles and different
                        // ranges add no new start.
                        if ((p[0] != _prevAz) || (p[1] != _prevEl))
                        {
                            _prevAz = p[0];
                            _prevEl = p[1];
                            interpolationStartIndices.Add(pts.Count - 1);
                        }
                    }
                }
                return ptCount;
            }

            async Task EndOfScanPath(int curSegIndex, double dataRateMultiplier)
            {
                // Finalizes points gathered since the last call: returns at once if none are
                // pending, otherwise compensates them in place, writes the raw log, runs the
                // advanced filter when enabled, writes the filtered log and reports to
                // options.Progress, then moves both indices to the ends of their lists.
                int remainingCount = ptsRaw.Count - curRawLogIndex;
                if (remainingCount <= 0)
                {
                    return;
                }
                // Segment n takes its point spacing from Points[n - 1]; a segment number outside
                // the list gives NaN.
                double pointSpacing = curSegIndex >= 1 && curSegIndex - 1 < trajectory.Points.Count
                    ? trajectory.Points[curSegIndex - 1].PointSpacing
                    : double.NaN;

                // Compensate all ptsRaw points in place, from the last written index to the end.
                Compensator.Compensate(ptsRaw, curRawLogIndex, options.Compensations, true);
                if (options.RawLog != null)
                {
                    await options.RawLog.WriteScanPoints(ptsRaw.Slice(curRawLogIndex, ptsRaw.Count - curRawLogIndex), interpolationStartIndices.ToArray(), writeRawHeader);
                    writeRawHeader = false;
                }

                if (options.EnableAdvancedFiltering)
                {
                    var settings = Context.Instance.ApplicationSettings;

                    // Select the advanced filter settings
                    MeasurementModeType measurementMode = options.MeasurementMode ?? settings.Targets.DefaultMeasurementMode;
                    // The default measurement mode uses the stored target filter settings alone;
                    // any other mode also passes that mode's filter settings.
                    var advanceFilterSettings = measurementMode == settings.Targets.DefaultMeasurementMode
                        ? new AdvancedFilterSettings(settings.TargetAdvancedFilter, settings.TargetAdvancedFilterRobust)
                        : new AdvancedFilterSettings(settings.TargetAdvancedFilter, settings.TargetAdvancedFilterRobust,
                            SettingsViewMeasurementModes.GetFilterSettings(settings.Root, measurementMode));

                    // Process output points
                    if (Context.Instance.ApplicationSettings.Targets.AdvancedFilterMode == AdvancedFilterMode.Robust)
                    {
                        // dataRate is 4069 divided by the segment's multiplier, so a multiplier of
                        // 2 gives 2034.5; filtered output is appended to ptsFiltered.
                        ptsRaw.Slice(curRawLogIndex, ptsRaw.Count - curRawLogIndex).AdvancedFilterRobust(
                            nominalRange: trajectory.SegmentAverageRange(curSegIndex),
                            dataRate: 4069.0 / dataRateMultiplier,
                            interpolationStartIndices: interpolationStartIndices,
                            filteredPoints: ptsFiltered,
                            advanceFilterSettings,
                            true);
                    }
                    else
                    {
                        // The standard filter also receives the spacing scaled by the multiplier,
                        // so spacing 0.0001 with multiplier 2 gives 0.0002.
                        ptsRaw.Slice(curRawLogIndex, ptsRaw.Count - curRawLogIndex).AdvancedFilter(
                            nominalRange: trajectory.SegmentAverageRange(curSegIndex),
                            dataRate: 4069.0 / dataRateMultiplier,
                            pointSpacing * dataRateMultiplier,
                            interpolationStartIndices: interpolationStartIndices,
                            filteredPoints: ptsFiltered,
                            advanceFilterSettings);
                    }
                    // Raw points are dropped once filtered, so in this mode curRawLogIndex returns
                    // to 0 below and ptsRaw only ever holds the current segment.
                    ptsRaw.Clear();

                    // Output the filtered data
                    if (options.FilteredLog != null)
                    {
                        await options.FilteredLog.WriteScanPoints(ptsFiltered.Slice(curFilteredLogIndex, ptsFiltered.Count - curFilteredLogIndex), writeFilteredHeader);
                        writeFilteredHeader = false;
                    }
                }

                // Invoke the progress event using the appropriate points.
                if ((options.Progress != null) && (ptsOutgoing.Count > 0))
                {
                    // Progress receives the outgoing list object itself, and it is cleared right
                    // after the call.
                    options.Progress.Report(ptsOutgoing);
                    ptsOutgoing.Clear();
                }

                // When ptsRaw has just been cleared, by filtering or by a Progress report in raw
                // mode, this sets the index back to 0.
                curRawLogIndex = ptsRaw.Count;
                curFilteredLogIndex = ptsFiltered.Count;
            }

            // Update the current position from the last point of the packet.
            void ProcessCurrentScannerPositions(TrajectoryData data)
            {
                // Uses only the packet's last sample, compensates it and assigns it to
                // CurrentPosition, which raises OnPositionChanged; an empty packet leaves the
                // position unchanged.
                int count = data.Az.Count;
                if (count <= 0)
                {
                    return;
                }
                var position = new AzElRangeQuality(
                    Angle.CntToRad(AlbeNex.LR.Geom11.Axis.Az, data.Az[count - 1]),
                    Angle.CntToRad(AlbeNex.LR.Geom11.Axis.El, data.El[count - 1]),
                    AlbeNex.LR.Geom11.Range.FixedToRg(data.Range[count - 1]),
                    data.Quality[count - 1]);
                Compensator.Compensate(ref position);
                CurrentPosition = position;
            }
        }

        /// <summary>
        /// Sends a ReconfigRequest as JSON through ExecuteCommand and builds TResponse from the
        /// JSON reply. It shares the busy flag with motion and trajectories, uses a 10 s deadline
        /// unless timeout is given, and uses one hour when a debugger is attached. Deadline expiry
        /// becomes TimeoutException, cancellation becomes OperationCanceledException, other errors
        /// are wrapped, and the flag is cleared in finally.
        /// </summary>
        public async Task<TResponse> ExecuteLrCommandAsync<TResponse>(ReconfigRequest request, ILrLock lck = null, CancellationToken cancellationToken = default, TimeSpan? timeout = null) where TResponse : class
        {
            using var t = new ScopedTimer(LogManager.GetLogger(), AlbeNex.LR.Common11.LogLevel.Info, "ExecuteLrCommandAsync");
            if (!IsConnected || ControlClient == null)
            {
                throw new Exception("Command not successful: No connection").Log();
            }
            if (!_executingTrajectoryOrCommand.Set())
            {
                throw new Exception("Command not successful: Already executing command or trajectory").Log();
            }
            var maxDuration = timeout ?? TimeSpan.FromSeconds(10);
            if (Debugger.IsAttached)
            {
                LogManager.GetLogger().Debug($"Detected debugger so extending deadline of {request.Command} execution from {maxDuration} to {maxDuration}.");
                maxDuration = TimeSpan.FromHours(1);
            }
            var sw = Stopwatch.StartNew();
            try
            {
                var request2 = new CommandRequest
                {
                    Command = request.ToJson()
                };
                LogManager.GetLogger().Debug("ExecuteLrCommand: " + request2.Command);
                var deadline = DateTime.UtcNow + maxDuration;
                var response = await ControlClient.ExecuteCommandAsync(request2, cancellationToken: cancellationToken, deadline: deadline);
                var cs = ParseResponseObject<TResponse>(request, response.Response);
                // Logs the round-trip time next to the firmware's own execution time, which
                // arrives in seconds and is shown in milliseconds.
                LogManager.GetLogger().Debug($"ExecuteCommand {request.Command} took {sw.Elapsed.TotalMilliseconds:F3}ms. Firmware execution time was {response.ExecutionDuration * 1000.0:F3}ms");
                return cs;
            }
            catch (RpcException x) when (x.StatusCode == StatusCode.DeadlineExceeded)
            {
                string msg = $"Ending command because it is taking longer than expected ({sw.ElapsedMilliseconds}ms > {maxDuration.TotalMilliseconds}ms).";
                LogManager.GetLogger().Info(msg);
                throw new TimeoutException(msg, x).Log();
            }
            catch (RpcException x) when (x.StatusCode == StatusCode.Cancelled)
            {
                LogManager.GetLogger().Info("Ending command because user cancelled");
                throw new OperationCanceledException("User cancelled", x, cancellationToken);
            }
            catch (Exception x)
            {
                throw new Exception("Command not successful: " + x.Message, x).Log();
            }
            finally
            {
                _executingTrajectoryOrCommand.Clear();
            }
        }

        /// <summary>
        /// The request type must carry ReconfigResponseTypeAttribute, but the object is built from
        /// TResponse, which needs a constructor taking the config root parsed from the JSON reply.
        /// </summary>
        private static TResponse ParseResponseObject<TResponse>(ReconfigRequest request, string jsonResponse) where TResponse : class
        {
            var attr = Enumerable.Cast<ReconfigResponseTypeAttribute>(request.GetType().GetCustomAttributes(typeof(ReconfigResponseTypeAttribute),inherit: false)).FirstOrDefault();
            if (attr == null)
            {
                throw new Exception("Could not determine response type for request type " + request.GetType().Name + ".").Log();
            }
            if (Activator.CreateInstance(typeof(TResponse), ConfigRoot.ParseWithoutDateParsing(jsonResponse)) is not TResponse result)
            {
                throw new Exception("Response type was not derived from ReconfigResponse (programming error?)").Log();
            }
            return result;
        }

        /// <summary>
        /// Returns the result of HealthStatus.AddToolkitCode; ExecuteTrajectoryAsync uses this for
        /// DataRateUnattainable.
        /// </summary>
        public bool AddHealthCode(ToolkitHealthCode code)
        {
            return HealthStatus.AddToolkitCode(code);
        }

        public bool RemoveHealthCode(ToolkitHealthCode code)
        {
            return HealthStatus.RemoveToolkitCode(code);
        }

        /// <summary>
        /// Synchronous form that runs ExecuteLrCommandAsync on the thread pool and blocks until it
        /// completes, passing its NestedLockHelper on as the lock. Cancellation is rethrown
        /// unchanged; a response without Success, or any other failure, becomes an exception with a
        /// configuration message. Connect uses it while loading settings.
        /// </summary>
        public IConfigRoot GetConfig(GetConfigRequest configRequest, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            _logger.Info($"GetConfig({configRequest})");
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected)
            {
                throw new Exception("Request configuration command not successful: No connection").Log();
            }
            try
            {
                var response = Task.Run(async () => await ExecuteLrCommandAsync<GetConfigResponse>(configRequest, lh, cancellationToken), cancellationToken).GetAwaiter().GetResult();
                return response?.Success == true ? response.Config : throw new Exception($"{response.Error} ({response.ErrorCode})");
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new Exception("Request configuration command not successful: " + ex.Message, ex).Log();
            }
        }

        /// <summary>
        /// Async form of GetConfig with the same connection check, Success test and exception
        /// handling.
        /// </summary>
        public async Task<IConfigRoot> GetConfigAsync(GetConfigRequest configRequest, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            _logger.Info($"GetConfigAsync({configRequest})");
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected)
            {
                throw new Exception("Request configuration command not successful: No connection").Log();
            }
            try
            {
                var response = await ExecuteLrCommandAsync<GetConfigResponse>(configRequest, lh, cancellationToken);
                return response.Success ? response.Config : throw new Exception($"{response.Error} ({response.ErrorCode})");
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new Exception("Request configuration command not successful: " + ex.Message, ex).Log();
            }
        }

        /// <summary>
        /// Blocks on SetConfigAsync through the thread pool; no cancellation token is passed.
        /// </summary>
        public SetConfigResponse SetConfig(SetConfigRequest configRequest, ILrLock lck = null)
        {
            _logger.Info($"SetConfig({configRequest})");
            return Task.Run(async () => await SetConfigAsync(configRequest, lck)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// A response is accepted when Error is null; unlike the Get methods Success is not
        /// checked, and cancellation is wrapped together with other failures rather than rethrown
        /// unchanged.
        /// </summary>
        public async Task<SetConfigResponse> SetConfigAsync(SetConfigRequest configRequest, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            _logger.Info($"SetConfigAsync({configRequest})");
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected)
            {
                throw new Exception("Request configuration command not successful: No connection").Log();
            }
            try
            {
                var response = await ExecuteLrCommandAsync<SetConfigResponse>(configRequest, lh, cancellationToken);
                return (response.Error == null) ? response : throw new Exception($"{response.Error} ({response.ErrorCode})");
            }
            catch (Exception ex)
            {
                throw new Exception("Request configuration command not successful: " + ex.Message, ex).Log();
            }
        }

        /// <summary>
        /// Blocks on GetPropertyAsync through the thread pool without a cancellation token.
        /// </summary>
        public GetPropertyResponse GetProperty(GetPropertyRequest configRequest, ILrLock lck = null)
        {
            _logger.Info($"GetProperty({configRequest})");
            return Task.Run(async () => await GetPropertyAsync(configRequest, lck)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets the value of a property in the LR
        /// </summary>
        /// <param name="configRequest">Request message including the path of the property to get and optional field to extract</param>
        /// <param name="lck">Optional Session lock</param>
        public async Task<GetPropertyResponse> GetPropertyAsync(GetPropertyRequest configRequest, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            _logger.Info($"GetPropertyAsync({configRequest})");
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected)
            {
                throw new Exception("Request configuration command not successful: No connection").Log();
            }
            try
            {
                var response = await ExecuteLrCommandAsync<GetPropertyResponse>(configRequest, lh, cancellationToken);
                // Accepted only when Success is true; otherwise the error text and code become the
                // exception message.
                return response.Success ? response : throw new Exception($"{response.Error} ({response.ErrorCode})");
            }
            catch (Exception ex)
            {
                throw new Exception("Request configuration command not successful: " + ex.Message, ex).Log();
            }
        }

        /// <summary>
        /// Blocks on SetPropertyAsync through the thread pool without a cancellation token.
        /// </summary>
        public SetPropertyResponse SetProperty(SetPropertyRequest configRequest, ILrLock lck = null)
        {
            _logger.Info($"GetProperty({configRequest})");
            return Task.Run(async () => await SetPropertyAsync(configRequest, lck)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Sets the value of a property in the LR
        /// </summary>
        /// <param name="configRequest">Request message including the path of the property to get and the new field value</param>
        /// <param name="lck">Optional Session lock</param>
        public async Task<SetPropertyResponse> SetPropertyAsync(SetPropertyRequest configRequest, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            _logger.Info($"SetPropertyAsync({configRequest})");
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected)
            {
                throw new Exception("Request configuration command not successful: No connection").Log();
            }
            try
            {
                var response = await ExecuteLrCommandAsync<SetPropertyResponse>(configRequest, lh, cancellationToken);
                // As in SetConfigAsync, acceptance depends only on Error being null.
                return (response.Error == null) ? response : throw new Exception($"{response.Error} ({response.ErrorCode})");
            }
            catch (Exception ex)
            {
                throw new Exception("Request configuration command not successful: " + ex.Message, ex).Log();
            }
        }


        /// <summary>
        /// Blocks on UpdateFactoryConfigAsync through the thread pool.
        /// </summary>
        public UpdateFactoryConfigResponse UpdateFactoryConfig(ILrLock lck = null)
        {
            _logger.Info($"UpdateFactoryConfig()");
            return Task.Run(async () => await UpdateFactoryConfigAsync(lck)).GetAwaiter().GetResult();
        }

        public async Task<UpdateFactoryConfigResponse> UpdateFactoryConfigAsync(ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            _logger.Info($"UpdateFactoryConfigAsync()");
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected)
            {
                throw new Exception("Update factory configuration command not successful: No connection").Log();
            }
            try
            {
                var request = new UpdateFactoryConfigRequest();
                var response = await ExecuteLrCommandAsync<UpdateFactoryConfigResponse>(request, lh, cancellationToken);
                // A response without Success becomes a fixed message; the response's own error
                // text is not included.
                return response.Success ? response : throw new Exception("Unable to update all of the factory configurations on the laser radar.");
            }
            catch (Exception ex)
            {
                throw new Exception("Update factory configuration command not successful: " + ex.Message, ex).Log();
            }
        }

        /// <summary>
        /// Blocks on GetOdometerInfoAsync through the thread pool.
        /// </summary>
        public GetOdometerInfoResponse GetOdometerInfo(ILrLock lck = null)
        {
            _logger.Info($"GetOdometerInfo()");
            return Task.Run(async () => await GetOdometerInfoAsync(lck)).GetAwaiter().GetResult();
        }

        public async Task<GetOdometerInfoResponse> GetOdometerInfoAsync(ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            _logger.Info($"GetOdometerInfoAsync()");
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected)
            {
                throw new Exception("Get odometer info command not successful: No connection").Log();
            }
            try
            {
                var request = new GetOdometerInfoRequest();
                var response = await ExecuteLrCommandAsync<GetOdometerInfoResponse>(request, lh, cancellationToken);
                return response.Success ? response : throw new Exception("Unable to get odometer info.");
            }
            catch (Exception ex)
            {
                throw new Exception("Get odometer info command not successful: " + ex.Message, ex).Log();
            }
        }

        /// <summary>
        /// Unlike ParkFirmwareAsync, failures here are logged through Dismiss and not rethrown, so
        /// the caller cannot tell whether parking succeeded.
        /// </summary>
        public void ParkFirmware(ILrLock lck = null)
        {
            _logger.Info($"ParkFirmware()");
            try
            {
                Task.Run(async () => await CoreParkFirmwareAsync(lck)).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                ex.Dismiss("Dismissing Exception", AlbeNex.LR.Common11.LogLevel.Error);
            }
        }

        /// <summary>
        /// Propagates failures from CoreParkFirmwareAsync; ConfigureAwait(false) resumes off the
        /// caller's synchronization context.
        /// </summary>
        public async Task ParkFirmwareAsync(ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            _logger.Info($"ParkFirmwareAsync");
            await CoreParkFirmwareAsync(lck, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Stops the position stream before sending the park command with a 20 s timeout; the
        /// stream is not restarted here, so CurrentPosition stops updating even if the command
        /// fails.
        /// </summary>
        private async Task CoreParkFirmwareAsync(ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected)
            {
                throw new Exception("Parking firmware command not successful: No connection").Log();
            }
            try
            {
                CurrentPositionStream?.Stop();
                var request = new ParkFirmwareRequest();
                await ExecuteLrCommandAsync<ParkFirmwareResponse>(request, lh, cancellationToken, timeout: TimeSpan.FromSeconds(20)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new Exception("Parking firmware command not successful: " + ex.Message, ex).Log();
            }
        }

        /// <summary>
        /// Blocks on HomeAsync through the thread pool.
        /// </summary>
        public HomeResponse Home(HomeRequest homeRequest, ILrLock lck = null)
        {
            _logger.Info($"Home({homeRequest})");
            return Task.Run(async () => await HomeAsync(homeRequest, lck)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Homing gets a one-minute command timeout, and a response is accepted when Error is null.
        /// </summary>
        public async Task<HomeResponse> HomeAsync(HomeRequest homeRequest, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            _logger.Info($"HomeAsync({homeRequest})");
            using var lh = new NestedLockHelper(this, lck);
            if (!IsConnected)
            {
                throw new Exception("Home command not successful: No connection").Log();
            }
            try
            {
                var response = await ExecuteLrCommandAsync<HomeResponse>(homeRequest, lh, cancellationToken, timeout: TimeSpan.FromMinutes(1));
                return (response.Error == null) ? response : throw new Exception($"{response.Error} ({response.ErrorCode})");
            }
            catch (Exception ex)
            {
                throw new Exception("Home command not successful: " + ex.Message, ex).Log();
            }
        }

        /// <summary>
        /// Passes each environment reading from the stream to Environment, the same path
        /// GetCurrentEnvironmentAsync uses.
        /// </summary>
        private void EnvironmentStream_OnEnvironmentData(object sender, DataEventArgs<EnvironmentData> e)
        {
            Environment.OnEnvironmentData(e.Data);
        }

        /// <summary>
        /// Captures the latest video snapshot.
        /// </summary>
        /// <returns> The image data.</returns>
        public async Task<AlbeNex.LR.Mv5Video.CaptureSnapshotResponse> CaptureVideoSnapshotAsync(bool raw = false, AlbeNex.LR.Mv5Video.ImageFormat format = AlbeNex.LR.Mv5Video.ImageFormat.Jpg, bool metadataOnly = false, CancellationToken cancellationToken = default)
        {
            // Returns a synthetic frame when the video source is not the laser radar. Otherwise it
            // asks the video control client for a snapshot with a 3 s deadline and, unless raw is
            // set, asks for rotation, a crosshair, the presented azimuth and crop factor 1. It
            // returns null when there is no control client or the reply reports failure;
            // exceptions are logged and rethrown.
            try
            {
                if (VideoSource != VideoSource.LaserRadar)
                {
                    LogManager.GetLogger().Info($"Video source is {VideoSource}; returning synthetic placeholder frame (not a real camera image).");
                    return Channels.SyntheticVideoFrame.Generate(VideoQuality, raw, format, metadataOnly, VideoSource);
                }

                var request = new AlbeNex.LR.Mv5Video.CaptureSnapshotRequest()
                {
                    Format = format,
                    MetadataOnly = metadataOnly,
                };
                if (!raw)
                {
                    request.Rotate = true;
                    // Crosshair and rotation are both derived from the azimuth at the moment the
                    // request is built.
                    request.Crosshair = ComputeCrosshairCenterNdc();
                    request.Azimuth = (float)GetCurrentPresentedSnapshotRotation();
                    request.CropFactor = 1.0f;
                }
                var videoControlClient = VideoMonitorStream?.EnsureControlClient();
                if (videoControlClient == null) 
                {
                    return null;
                }
                // Empirically time for request should be about 15-30ms like this. But we give it 3 seconds to timeout.
                var response = await videoControlClient.CaptureSnapshotAsync(request, deadline: DateTime.UtcNow.AddSeconds(3), cancellationToken: cancellationToken).ResponseAsync.ConfigureAwait(false);
                if (response.Success)
                {
                    return response;
                }
                LogManager.GetLogger().Info("Unable to get static video image: " + response.ErrorMessage);
                return null;
            }
            catch (Exception ex) 
            { 
                ex.Log("Error capturing video snapshot: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Captures the latest video snapshot.
        /// </summary>
        /// <returns> The image data.</returns>
        public async Task<byte[]> CaptureRawVideoSnapshotAsync(bool raw = false, CancellationToken cancellationToken = default)
        {
            // Returns the image bytes, or null when no snapshot came back or it carries no image
            // data.
            return (await CaptureVideoSnapshotAsync(raw, format: AlbeNex.LR.Mv5Video.ImageFormat.Jpg, cancellationToken: cancellationToken).ConfigureAwait(false))?.ImageData?.ToByteArray();
        }

        /// <summary>
        /// Coefficients read by ComputeCrosshairCenterNdc for every non-raw snapshot.
        /// </summary>
        public VideoCrosshairCoefficients CrosshairCoefficients { get; set; }

        /// <summary>
        /// For azimuth a, X = 2 × (Cx + Ax·cos a + Bx·sin a) / 1080, and Y uses the y coefficients
        /// with the sign flipped. A sum of 270 gives X = 0.5 or Y = -0.5, and a sum of 0 gives 0.
        /// </summary>
        private AlbeNex.LR.Mv5Video.NdcPoint2f ComputeCrosshairCenterNdc()
        {
            float currentAzimuth = (float)GetCurrentRawAzimuth();
            var co = CrosshairCoefficients;
            return new AlbeNex.LR.Mv5Video.NdcPoint2f
            {
                X = 2 * (co.Cx + co.Ax * MathF.Cos(currentAzimuth) + co.Bx * MathF.Sin(currentAzimuth)) / 1080,
                Y = -2 * (co.Cy + co.Ay * MathF.Cos(currentAzimuth) + co.By * MathF.Sin(currentAzimuth)) / 1080
            };
        }

        /// <summary>
        /// Prefers the PMA azimuth, then CurrentPosition's azimuth, then 0 with a warning; each is
        /// used only if finite, so the NaN PMA values set at construction fall through.
        /// </summary>
        private double GetCurrentRawAzimuth()
        {
            double rawValue = CurrentPmaValues.Az;
            if (double.IsFinite(rawValue))
            {
                return rawValue;
            }

            double positionValue = CurrentPosition.Az;
            if (double.IsFinite(positionValue))
            {
                return positionValue;
            }

            _logger.Warn("Video snapshot capture is using the renderer's zero-angle fallback because no valid session azimuth is available.");
            return 0;
        }

        /// <summary>
        /// Rotation is the raw azimuth, plus π when the system is inverted, minus the configured
        /// video azimuth offset, with π/2 used when that entry cannot be read. For a raw azimuth of
        /// 1.0 rad, an inverted system and the default offset: 1.0 + 3.1416 − 1.5708 ≈ 2.571 rad.
        /// </summary>
        private double GetCurrentPresentedSnapshotRotation()
        {
            double inversionOffset = DesktopSettings.Properties.SystemIsInverted ? Math.PI : 0;
            double azimuthOffset;
            try
            {
                azimuthOffset = DesktopSettings.Root.GetDescendantEntry("DesktopSettings/Video/Azimuth Offset").GetValue<double>();
            }
            catch
            {
                azimuthOffset = Math.PI / 2.0;
            }

            return GetCurrentRawAzimuth() + inversionOffset - azimuthOffset;
        }

        /// <summary>
        /// Delegates to LockableImpl; the returned ILrLock can be passed as lck to the operations
        /// above.
        /// </summary>
        public ILrLock Lock()
        {
            _logger.Debug("Session.Lock()");
            return _lockImpl.Lock();
        }

        /// <summary>
        /// Delegates to LockableImpl.TryLock, which decides what is returned when the lock is
        /// already held.
        /// </summary>
        public ILrLock TryLock()
        {
            _logger.Debug("Session.TryLock()");
            return _lockImpl.TryLock();
        }

        /// <summary>
        /// Disposing disconnects; a later Dispose or Disconnect only logs the redundant-disconnect
        /// warning.
        /// </summary>
        public void Dispose()
        {
            _logger.Info("Dispose()");
            Disconnect();
            CurrentPositionStream?.Dispose();
            TelemetryStream?.Dispose();
        }
    }    
}
