/*
 * Keeps a gRPC subscription that asks a video control service to send periodic status reports to a
 * UDP port that this instance reserves at construction and releases on Dispose. Start, Stop, the
 * retry timer callback, EnsureControlClient and Dispose all work on the run state under
 * _lockLifecycle. StartNoLock works out the source settings, rebuilds the control channel when
 * those settings change, and launches a background worker thread running ThreadFunc with a fresh
 * cancellation source. StopNoLock cancels that source and joins the thread. Status and
 * LastStatusResponse are guarded by a separate _lockStatus and raise OnStatusChanged after that
 * lock is released.
 */
using System.Buffers.Binary;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using Grpc.Core;
using Grpc.Net.Client;
using AlbeNex.LR.Common11;
using ProtoStatusResponse = AlbeNex.LR.Mv5Video.StatusResponse;
using ProtoSubscribeRequest = AlbeNex.LR.Mv5Video.SubscribeRequest;
using ProtoVideoControl = AlbeNex.LR.Mv5Video.VideoControl;
using ProtoVideoQuality = AlbeNex.LR.Mv5Video.VideoQuality;

namespace AlbeNex.LR.Comm11.Channels;

// Managing the recurring UDP status reports
internal partial class VideoMonitorStream : IDisposable
{
    /// <summary>
    /// 32 * 1024 * 1024 = 33,554,432 bytes, applied as MaxReceiveMessageSize on both paths that
    /// create the control channel.
    /// </summary>
    private const int MaxGrpcReceiveBytes = 32 * 1024 * 1024;
    private static readonly Lock UdpPortAllocationLock = new();
    /// <summary>
    /// Shared by every instance in the process under UdpPortAllocationLock, so two streams are
    /// never handed the same port number at the same time.
    /// </summary>
    private static readonly HashSet<int> AllocatedUdpPorts = [];
    private Thread _thread;
    private CancellationTokenSource _cancellationTokenSource;
    private readonly Func<CancellationTokenSource> _cancellationTokenSourceFactory;
    private readonly int _udpReceivePort;
    /// <summary>
    /// 0 means live, 1 means disposing and 2 means disposed. IsDisposingOrDisposed is true for both
    /// 1 and 2.
    /// </summary>
    private int _disposeState;
    private readonly Lock _lockLifecycle = new();

    public event EventHandler<EventArgs> OnStatusChanged;

    private readonly Session _session;
    private readonly TimeSpan _retryTimeout;
    private readonly Timer _retryTimer;
    private int _numRetries;
    private DateTime _lastRetryTime;
    private GrpcChannel ControlChannel { get; set; }
    internal ProtoVideoControl.VideoControlClient ControlClient { get; private set; }
    public ProtoVideoQuality Quality { get; private set; }
    public IPAddress IpAddress { get; private set; } = IPAddress.None;
    public int Port { get; private set; } = ChannelTypeHelper.GetPort(ChannelType.VideoControl);
    public VideoSource Source { get; private set; } = VideoSource.TestPattern;
    public int UdpReceivePort => _udpReceivePort;

    private bool Running =>
        _thread is { IsAlive: true } &&
        _cancellationTokenSource is { IsCancellationRequested: false };

    private bool IsDisposingOrDisposed => Volatile.Read(ref _disposeState) != 0;


    private readonly Lock _lockStatus = new Lock();
    private VideoMonitorStatus _status;
    /// <summary>
    /// Stored as ticks and accessed with Volatile because the timer callback reads it on a
    /// thread-pool thread.
    /// </summary>
    private long _lastUpdateTicks = DateTime.MinValue.Ticks;
    private ProtoStatusResponse _lastStatusResponse = null;

    public VideoMonitorStatus Status
    {
        get
        {
            // Lock is re-entrant on the same thread, so a handler of OnStatusChanged can read
            // Status again.
            using (var lck = _lockStatus.EnterScope())
            {
                return _status;
            }
        }
        // The comparison and assignment happen under _lockStatus. The event fires only on a real
        // change and after the lock is released. Handler exceptions are dismissed, not thrown back
        // to the setter's caller.
        private set
        {
            var changed = false;

            using (var lck = _lockStatus.EnterScope())
            {
                if (_status != value)
                {
                    LogManager.GetLogger().Info($"VideoMonitorStream status changed to {value}");
                    _status = value;
                    _lastStatusResponse = null; // Clear last status response when the status changes
                    changed = true;
                }
            }

            if (!changed)
            {
                return;
            }

            try
            {
                OnStatusChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                ex.Dismiss("Exception firing VideoMonitorStatus.OnStatusChanged");
            }
        }
    }

    public ProtoStatusResponse LastStatusResponse
    {
        get
        {
            using (var lck = _lockStatus.EnterScope())
            {
                // Returns a copy made with the protobuf copy constructor, so callers cannot change
                // the stored message.
                return _lastStatusResponse != null ? new ProtoStatusResponse(_lastStatusResponse) : null;
            }
        }
        private set
        {
            var changed = false;
            using (var lck = _lockStatus.EnterScope())
            {
                // Suppress change notifications when value is set to the same values to reduce UI refreshing
                if ((_lastStatusResponse is null && value is not null) || (_lastStatusResponse is not null && value is null))
                {
                    changed = true;
                }
                else if (_lastStatusResponse != null && value != null)
                {
                    changed = !_lastStatusResponse.Equals(value);
                }
                if (changed)
                {
                    _lastStatusResponse = value;
                }
            }

            if (!changed)
            {
                return;
            }

            // No logging of every status change... There may be many.

            try
            {
                OnStatusChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                ex.Dismiss("Exception firing VideoMonitorStatus.OnStatusChanged");
            }
        }
    }

    public VideoMonitorStream(Session s, Func<CancellationTokenSource> cancellationTokenSourceFactory = null)
    {
        _session = s;
        // The optional factory replaces the default new CancellationTokenSource() for each run.
        _cancellationTokenSourceFactory = cancellationTokenSourceFactory ??
                                          (() => new CancellationTokenSource());

        // Each stream owns its UDP listener port for the lifetime of the object.
        _udpReceivePort = AllocateFreeUdpPort();

        _retryTimeout = TimeSpan.FromSeconds(5);
        if (_retryTimeout != Timeout.InfiniteTimeSpan)
        {
            if (Debugger.IsAttached)
            {
                LogManager.GetLogger().Warn(
                    "Video Monitor Stream: A debugger is detected, but retries remain enabled for video recovery scenarios.");
            }
        }
        LogManager.GetLogger().Info($"Video Monitor Stream: This stream will retry if a periodic update is not received within {_retryTimeout.TotalMilliseconds} milliseconds");
        // Created with infinite due time and period, so the timer does not fire until something
        // calls Change on it.
        _retryTimer = new Timer(OnRetryTimeout, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Runs on a thread-pool thread. It does nothing unless the worker is alive and not cancelled
    /// and the last update is at least 5 s old. For example, 3 s since the last update returns at
    /// once, while 6 s logs a retry, stops and starts again.
    /// </summary>
    private void OnRetryTimeout(object state)
    {
        using var lck = _lockLifecycle.EnterScope();

        var now = DateTime.Now;
        var elapsed = now - new DateTime(Volatile.Read(ref _lastUpdateTicks));
        if (_retryTimeout == Timeout.InfiniteTimeSpan ||
            !RunningNoLock() ||
            elapsed < _retryTimeout)
        {
            return;
        }

        LogManager.GetLogger().Warn($"Video Monitor Stream: Did not receive an update for " +
                                    $"{elapsed.TotalMilliseconds}ms. Retrying... (Retry number " +
                                    $"{++_numRetries} since the application started. Last retry was at " +
                                    $"{_lastRetryTime} ({(DateTime.Now - _lastRetryTime).TotalSeconds:F2} seconds ago))");
        _lastRetryTime = DateTime.Now;
        // StopNoLock disarms the retry timer before StartNoLock builds a new run.
        StopNoLock(true);
        StartNoLock();
    }

    public void Start()
    {
        using var logger = new Common11.Utils.ScopedTimer(LogManager.GetLogger());
        using var lck = _lockLifecycle.EnterScope();
        StartNoLock(logger);
    }

    /// <summary>
    /// Builds the channel lazily from the current settings only when none exists. An existing
    /// channel is returned as-is, even if settings have changed; StartNoLock is what rebuilds it.
    /// No worker thread is started here.
    /// </summary>
    internal ProtoVideoControl.VideoControlClient EnsureControlClient()
    {
        using var lck = _lockLifecycle.EnterScope();
        if (ControlChannel == null)
        {
            var (quality, source, ipaddress, port) = DetermineVideoSource();
            Quality = quality;
            Source = source;
            IpAddress = ipaddress;
            Port = port;
            ControlChannel = GrpcChannel.ForAddress($"http://{IpAddress}:{Port}",
                new GrpcChannelOptions()
                {
                    MaxReceiveMessageSize = MaxGrpcReceiveBytes,
                });
            ControlClient = new ProtoVideoControl.VideoControlClient(ControlChannel);
        }
        return ControlClient;
    }

    private void StartNoLock(Common11.Utils.ScopedTimer logger = null)
    {
        // Clears a dead thread and its cancellation source, so wasRunning reflects only a live
        // worker.
        CleanupStaleRunStateNoLock();

        var wasRunning = _thread is { IsAlive: true };
        var (quality, videoSource, ipaddress, port) = DetermineVideoSource( /* perform TryParse always*/);
        // IPAddress.Equals compares address values, so two equal addresses parsed separately do
        // not count as a change. For example, changing only the Quality setting from Hd to Fourk
        // with a live thread stops it, waits 200 ms, disposes the channel and rebuilds everything.
        var settingsChanged = quality != Quality || videoSource != Source ||
                              !ipaddress.Equals(IpAddress) || port != Port;

        if (wasRunning && !settingsChanged)
        {
            logger?.Checkpoint("VideoStreamMonitor already running with requested settings.");
            return;
        }

        if (wasRunning)
        {
            StopNoLock(false);
            Thread.Sleep(200);
        }

        if (settingsChanged)
        {
            logger?.Checkpoint(
                $"Reconfiguring video stream. Quality: {Quality}=>{quality}, Source: {Source}=>{videoSource}, " +
                $"IpAddress: {IpAddress}=>{ipaddress}, Port: {Port}=>{port}");
            // The old channel points at the old address and port, so it is disposed before the new
            // settings are stored.
            ControlChannel?.Dispose();
            ControlChannel = null;
            ControlClient = null;
            Quality = quality;
            Source = videoSource;
            IpAddress = ipaddress;
            Port = port;
        }

        if (ControlChannel == null)
        {
            logger?.Checkpoint("Instantiating ControlChannel");
            ControlChannel = GrpcChannel.ForAddress($"http://{IpAddress}:{Port}",
                new GrpcChannelOptions()
                {
                    MaxReceiveMessageSize = MaxGrpcReceiveBytes,
                });
            ControlClient = new ProtoVideoControl.VideoControlClient(ControlChannel);
        }

        _cancellationTokenSource = _cancellationTokenSourceFactory();
        // Resets the last-update time so the retry check measures from this start rather than from
        // an earlier run.
        Volatile.Write(ref _lastUpdateTicks, DateTime.Now.Ticks);

        logger?.Checkpoint("Starting VideoStreamMonitor thread");
        // A background thread does not keep the process alive on exit.
        _thread = new Thread(ThreadFunc) { Name = "VideoStreamMonitor", IsBackground = true };
        _thread.Start();
    }

    /// <summary>
    /// Requests a status report every 1000 ms, sent to "&lt;local address&gt;:&lt;UDP port&gt;".
    /// Any quality other than Fourk is sent as Hd. The local address comes from GetBestIpAddress.
    /// </summary>
    private AsyncServerStreamingCall<ProtoStatusResponse> InitiateStream(CancellationToken cancellationToken)
    {
        // Use the local IP address that shares a subnet with the video source.
        var request = new ProtoSubscribeRequest
        {
            StatusUpdatePeriodMs = 1000,
            Client = $"{GetBestIpAddress(IpAddress)}:{UdpReceivePort}",
            Quality = Quality == ProtoVideoQuality.Fourk ? ProtoVideoQuality.Fourk : ProtoVideoQuality.Hd,
        };
        LogManager.GetLogger().Info("VideoMonitorStream, subscribing to monitor stream with client IP address " +
                                    request.Client + ".");
        return ControlClient.Subscribe(request, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Disposal is checked before taking the lock and again inside it, so a Stop that races with
    /// Dispose does nothing once disposal has begun.
    /// </summary>
    public void Stop()
    {
        if (IsDisposingOrDisposed)
        {
            return;
        }

        using var lck = _lockLifecycle.EnterScope();
        if (IsDisposingOrDisposed)
        {
            return;
        }

        StopNoLock(retrying: false);
    }

    /// <summary>
    /// Steps run in this order: disarm the timer, cancel, wait for the thread, clear the fields,
    /// dispose the source. The source is disposed only after Join, while the thread may still be
    /// observing its token. The locals hold a snapshot for the lambdas. Every step is attempted,
    /// and the first failure is rethrown at the end with its original stack.
    /// </summary>
    private void StopNoLock(bool retrying)
    {
        ExceptionDispatchInfo cleanupFailure = null;

        CaptureCleanupException(() => _retryTimer.Change(
            Timeout.InfiniteTimeSpan,
            Timeout.InfiniteTimeSpan), ref cleanupFailure, "Unable to stop the video monitor retry timer.");

        var thread = _thread;
        var cancellationTokenSource = _cancellationTokenSource;

        CaptureCleanupException(() => cancellationTokenSource?.Cancel(), ref cleanupFailure,
            "Unable to cancel the video monitor stream.");
        CaptureCleanupException(() =>
            {
                if (thread is { IsAlive: true })
                {
                    // Join has no timeout, so this waits until the worker thread ends.
                    thread.Join();
                }
            }, ref cleanupFailure,
            "Unable to join the video monitor stream thread.");

        _thread = null;
        _cancellationTokenSource = null;
        CaptureCleanupException(() => cancellationTokenSource?.Dispose(), ref cleanupFailure,
            "Unable to dispose the video monitor cancellation source.");
        cleanupFailure?.Throw();
    }

    private void CleanupStaleRunStateNoLock()
    {
        if (_thread is { IsAlive: false })
        {
            _thread = null;
        }

        if (_thread is null && _cancellationTokenSource is not null)
        {
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = null;
        }
    }

    private bool RunningNoLock() =>
        _thread is { IsAlive: true } &&
        _cancellationTokenSource is { IsCancellationRequested: false };

    public void Dispose()
    {
        // Only the call that moves the state from 0 to 1 proceeds. Repeated or concurrent calls
        // return at once, even while the first is still cleaning up.
        if (Interlocked.CompareExchange(ref _disposeState, 1, 0) != 0)
        {
            return;
        }

        ExceptionDispatchInfo cleanupFailure = null;
        try
        {
            using var logger = new Common11.Utils.ScopedTimer(LogManager.GetLogger());

            using (var lck = _lockLifecycle.EnterScope())
            {
                CaptureCleanupException(() => StopNoLock(false), ref cleanupFailure,
                    "Unable to stop the video monitor stream during disposal.");
                CaptureCleanupException(() => _retryTimer.Dispose(), ref cleanupFailure,
                    "Unable to dispose the video monitor retry timer.");

                var controlChannel = ControlChannel;
                ControlChannel = null;
                ControlClient = null;

                CaptureCleanupException(() => controlChannel?.Dispose(), ref cleanupFailure,
                    "Unable to dispose the video monitor control channel.");
            }

            // The port is released outside _lockLifecycle because the port set uses its own static
            // lock.
            CaptureCleanupException(() => ReleaseUdpPort(_udpReceivePort), ref cleanupFailure,
                "Unable to release the video monitor UDP port.");
        }
        finally
        {
            // The state becomes 2 even if cleanup throws.
            Volatile.Write(ref _disposeState, 2);
        }

        cleanupFailure?.Throw();
    }

    /// <summary>
    /// Keeps the first exception for a later rethrow. Each later exception is dismissed with the
    /// given message, so one failed cleanup step never skips the others.
    /// </summary>
    private static void CaptureCleanupException(
        Action action,
        ref ExceptionDispatchInfo failure,
        string message)
    {
        try
        {
            action();
        }
        catch (Exception ex)
        {
            if (failure is null)
            {
                failure = ExceptionDispatchInfo.Capture(ex);
            }
            else
            {
                ex.Dismiss(message);
            }
        }
    }

    /// <summary>
    /// Binding to port 0 makes the OS choose a free ephemeral UDP port. The probe socket is closed
    /// when the loop iteration ends. The loop retries until it gets a port not already in
    /// AllocatedUdpPorts.
    /// </summary>
    private static int AllocateFreeUdpPort()
    {
        using var _ = UdpPortAllocationLock.EnterScope();

        while (true)
        {
            using var probeSocket = new Socket(
                AddressFamily.InterNetwork,
                SocketType.Dgram,
                ProtocolType.Udp);
            probeSocket.Bind(new IPEndPoint(IPAddress.Any, 0));
            var allocatedPort = ((IPEndPoint)probeSocket.LocalEndPoint).Port;
            if (AllocatedUdpPorts.Add(allocatedPort))
            {
                return allocatedPort;
            }
        }
    }

    private static void ReleaseUdpPort(int port)
    {
        using var _ = UdpPortAllocationLock.EnterScope();
        AllocatedUdpPorts.Remove(port);
    }

    private static string GetBestIpAddress(IPAddress targetAddress, IPAddress targetMask = null)
    {
        LogManager.GetLogger().Info($"Finding best IP Address to connect to {targetAddress}...");
        foreach (var ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                     .Where(ni => ni.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up))
        {
            foreach (var info in ni.GetIPProperties().UnicastAddresses)
            {
                if (info.Address.AddressFamily != AddressFamily.InterNetwork)
                {
                    continue;
                }

                var address = info.Address;
                var mask = info.IPv4Mask;
                if (IsInSameSubnet(address, mask, targetAddress, targetMask))
                {
                    LogManager.GetLogger()
                        .Info($"...IP Address {address} has subnet mask {mask} and WAS in the same subnet as {targetAddress}...");
                    return address.ToString();
                }
                else
                {
                    LogManager.GetLogger()
                        .Info(
                            $"...IP Address {address} has subnet mask {mask} and was NOT in the same subnet as {targetAddress}...");
                }
            }
        }

        // No best address was found... Fallback to localhost.
        LogManager.GetLogger().Warn($"...Could not find a suitable IP Address to connect to {targetAddress}.");
        return IPAddress.Loopback.ToString();
    }

    // https://stackoverflow.com/questions/1499269/how-to-check-if-an-ip-address-is-within-a-particular-subnet
    private static bool IsInSameSubnet(IPAddress ip1, IPAddress mask1, IPAddress ip2, IPAddress mask2)
    {
        var ipBytes = ip1.GetAddressBytes();
        var ip2Bytes = ip2.GetAddressBytes();
        var maskBytes = mask1.GetAddressBytes();
        if (mask2 is null)
        {
            maskBytes = mask1.GetAddressBytes();
        }
        else if (!mask1.Equals(mask2))
        {
            for (var i = 0; i < maskBytes.Length; i++)
            {
                maskBytes[i] = (byte)(mask1.GetAddressBytes()[i] & mask2.GetAddressBytes()[i]);
            }
        }

        return !ipBytes
            .Where((t, i) => (t & maskBytes[i]) != (ip2Bytes[i] & maskBytes[i])).Any();
    }

    /// <summary>
    /// Quality is Fourk only for the exact setting text "4K", otherwise Hd. An unparsable Source
    /// setting becomes TestPattern. A LaserRadar source is kept only when the session is connected
    /// and an address is resolved; otherwise the method falls back to TestPattern.
    /// </summary>
    private Tuple<ProtoVideoQuality, VideoSource, IPAddress, int> DetermineVideoSource()
    {
        var quality = Context.Instance.ApplicationSettings.Video.Quality == "4K"
            ? ProtoVideoQuality.Fourk
            : ProtoVideoQuality.Hd;

        var ipaddress = IPAddress.None;
        var port = ChannelTypeHelper.GetPort(ChannelType.VideoControl);
        if (!Enum.TryParse(Context.Instance.ApplicationSettings.Video.Source, out VideoSource vs))
        {
            vs = VideoSource.TestPattern;
        }

        var connection = _session;

        if (connection is { IsConnected: true })
        {
            if (vs == VideoSource.LaserRadar)
            {
                var overiddenIpAddress = _session.DesktopSettings.Root
                    .GetDescendantEntry("DesktopSettings/Video/Video IP Address Override").GetValue<string>();
                if (string.IsNullOrEmpty(overiddenIpAddress))
                {
                    ipaddress = _session.Address ?? IPAddress.None;
                    if (Equals(ipaddress, IPAddress.None))
                    {
                        vs = VideoSource.TestPattern;
                        LogManager.GetLogger().Warn("Unable to parse Video source IP Address");
                    }
                    // Current LR software swaps the video IP address
                    else if (ipaddress.Equals(IPAddress.Parse("192.168.1.200")))
                    {
                        ipaddress = IPAddress.Parse("192.168.1.201");
                    }
                }
                else
                {
                    var lastColon = overiddenIpAddress.LastIndexOf(':');
                    var addressPart = lastColon >= 0
                        ? overiddenIpAddress.Substring(0, lastColon)
                        : overiddenIpAddress;

                    if (lastColon >= 0 && int.TryParse(overiddenIpAddress.Substring(lastColon + 1), out var parsedPort))
                    {
                        port = parsedPort;
                    }

                    if (!IPAddress.TryParse(addressPart, out ipaddress))
                    {
                        ipaddress = IPAddress.None;
                        vs = VideoSource.TestPattern;
                        LogManager.GetLogger().Warn("Unable to parse Video source IP Address");
                    }
                }
            }

            // testpattern case can share the below code path
            if (vs != VideoSource.LaserRadar || !Equals(ipaddress, IPAddress.None))
            {
                return new Tuple<ProtoVideoQuality, VideoSource, IPAddress, int>(quality, vs, ipaddress, port);
            }

            LogManager.GetLogger().Warn(
                "IP Address for LR Video source cannot be none. Switching to Test video source");
        }
        else
        {
            if (vs != VideoSource.LaserRadar)
            {
                return new Tuple<ProtoVideoQuality, VideoSource, IPAddress, int>(quality, vs, ipaddress, port);
            }

            LogManager.GetLogger().Warn(
                "IP Address for LR Video cannot be determined because you are not connected to an LR. Switching to Test video source");
        }

        // Reached when LaserRadar was requested without a connected session. The returned address
        // stays IPAddress.None and the port stays the default.
        vs = VideoSource.TestPattern;
        return new Tuple<ProtoVideoQuality, VideoSource, IPAddress, int>(quality, vs, ipaddress, port);
    }
}
