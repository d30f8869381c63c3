/*
 * Drives a native video renderer from one dedicated background thread and presents it in a WinUI
 * SwapChainPanel. Callers on other threads never touch the renderer directly. They put
 * RenderCommand items on a concurrent queue and wake the loop through an auto-reset event.
 * Fire-and-forget commands carry snapshots of the transform or panel metrics, while start, restart
 * and snapshot capture block the caller until the render thread completes them. The loop ticks the
 * renderer while playback is active, and a timer watchdog marks the instance poisoned if a tick
 * hangs. Once poisoned, all later commands are rejected or dropped; Shutdown stops the loop and
 * releases native resources.
 */
using System.Runtime.InteropServices;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Comm11.Channels;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Mv5Video;
using AlbeNex.LR.UI11.Video.Models;
using VorticeWinUI = Vortice.WinUI;

namespace AlbeNex.LR.UI11.Video.Controls;

internal sealed partial class DrawVideoApp
{
    /// <summary>
    /// A unit of work for the render thread. A null completion makes it fire-and-forget; otherwise
    /// the waiting caller observes its outcome.
    /// </summary>
    private sealed class RenderCommand
    {
        private readonly TaskCompletionSource<object>? _completion;

        public RenderCommand(string operationName, Action<NativeVideoRenderer> action, TaskCompletionSource<object>? completion)
        {
            _completion = completion;
            OperationName = operationName;
            Action = action;
        }

        public string OperationName { get; }

        public Action<NativeVideoRenderer> Action { get; }

        public bool IsSynchronous => _completion != null;

        /// <summary>
        /// TrySet* is used so that completing a source twice does nothing instead of throwing; a
        /// drained or poisoned command may be completed from more than one path.
        /// </summary>
        public void TrySetResult()
        {
            _completion?.TrySetResult(null!);
        }

        public void TrySetException(Exception ex)
        {
            _completion?.TrySetException(ex);
        }
    }

    private static readonly TimeSpan TickTimeout = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan TickInterval = TimeSpan.FromMilliseconds(16);
    private static readonly TimeSpan OccludedTickInterval = TimeSpan.FromMilliseconds(200);
    private static readonly TimeSpan WatchdogPollInterval = TimeSpan.FromMilliseconds(250);
    private static readonly TimeSpan CommandPollInterval = TimeSpan.FromMilliseconds(50);
    private static readonly TimeSpan RenderThreadJoinTimeout = TimeSpan.FromSeconds(5);
    /// <summary>
    /// Shared by all instances; the first instance gets id 1. Used only to tell instances apart in
    /// log lines.
    /// </summary>
    private static int s_nextInstanceId;

    private readonly SwapChainPanel _panel;
    private readonly VorticeWinUI.ISwapChainPanelNative _panelNative;
    /// <summary>
    /// Guards the zoom, rotation, azimuth, calibration, computed transform and metrics, which
    /// UI-thread setters and event handlers rewrite together.
    /// </summary>
    private readonly Lock _stateLock = new();
    private readonly AutoResetEvent _renderSignal = new(false);
    private readonly ConcurrentQueue<RenderCommand> _renderCommands = new();
    private readonly NativeVideoRenderer _renderer;
    private readonly Thread _renderThread;
    private readonly Timer _tickWatchdog;
    private readonly int _instanceId;
    private RenderMetrics _currentMetrics;
    private double _zoom = 1.0;
    private double _rotation;
    private double _azimuthOffset = Math.PI / 2;
    private VideoCalibrationCoefficients _calibrationCoefficients;
    private Matrix4x4 _transform = Matrix4x4.Identity;
    private string? _poisonedReason;
    /// <summary>
    /// The int flags below act as booleans (0 or 1) so they can be read and written with Volatile
    /// and Interlocked across the UI, render and watchdog threads.
    /// </summary>
    private int _playbackActive;
    private int _poisoned;
    private int _shutdownRequested;
    private int _renderThreadExited;
    private int _tickInFlight;
    private long _tickStartedTimestamp;

    public event Action<string>? Error;

    public double Zoom
    {
        get => _zoom;
        set
        {
            Matrix4x4 transform;
            using (_stateLock.EnterScope())
            {
                // Values outside 1..10 are pinned, so 0.5 becomes 1.0 and 12 becomes 10.0.
                _zoom = Math.Clamp(value, 1.0, 10.0);
                UpdateTransformNoLock();
                _ = _currentMetrics;
                transform = _transform;
            }

            // The transform is copied while the lock is held, so the render thread gets a
            // consistent matrix even if another setter runs before the command executes.
            EnqueueFireAndForget(renderer => renderer.SetTransform(transform), "update native video transform");
        }
    }

    public double Rotation
    {
        get => _rotation;
        set
        {
            Matrix4x4 transform;
            using (_stateLock.EnterScope())
            {
                _rotation = value;
                UpdateTransformNoLock();
                transform = _transform;
            }

            EnqueueFireAndForget(renderer => renderer.SetTransform(transform), "update native video transform");
        }
    }

    public double AzimuthOffset
    {
        get => _azimuthOffset;
        set
        {
            Matrix4x4 transform;
            using (_stateLock.EnterScope())
            {
                _azimuthOffset = value;
                UpdateTransformNoLock();
                transform = _transform;
            }

            EnqueueFireAndForget(renderer => renderer.SetTransform(transform), "update native video transform");
        }
    }

    public VideoCalibrationCoefficients CrosshairCalibrationCoefficients
    {
        set
        {
            Matrix4x4 transform;
            using (_stateLock.EnterScope())
            {
                _calibrationCoefficients = value;
                UpdateTransformNoLock();
                transform = _transform;
            }

            EnqueueFireAndForget(renderer => renderer.SetTransform(transform), "update native video transform");
        }
    }

    /// <summary>
    /// Starts at the HD mode width and is replaced only after a start or restart succeeds.
    /// </summary>
    public double VideoWidth { get; private set; } = NativeVideoModeCatalog.AvailableVideoModes[VideoQuality.Hd].Width;

    public DrawVideoApp(SwapChainPanel panel)
    {
        _panel = panel;
        _instanceId = Interlocked.Increment(ref s_nextInstanceId);
        var iid = typeof(VorticeWinUI.ISwapChainPanelNative).GUID;
        // Queries the panel's native COM object for ISwapChainPanelNative; a failing HRESULT
        // becomes an exception, so the constructor never continues with a null interface.
        Marshal.ThrowExceptionForHR(((WinRT.IWinRTObject)_panel).NativeObject.TryAs(iid, out var abi));
        _panelNative = new VorticeWinUI.ISwapChainPanelNative(abi);
        _renderer = new NativeVideoRenderer(_panelNative.NativePointer);

        // The initial metrics and transform are applied on the constructing thread because the
        // render thread does not exist yet, so nothing else touches the renderer.
        using (_stateLock.EnterScope())
        {
            UpdateMetricsNoLock();
            UpdateTransformNoLock();
        }

        _renderer.UpdatePanelMetrics(_currentMetrics);
        _renderer.SetTransform(_transform);
        LogManager.GetLogger().Info(
            $"DrawVideoApp[{_instanceId}] created. Initial metrics={_currentMetrics.PixelWidth}x{_currentMetrics.PixelHeight} scale=({_currentMetrics.ScaleX:F3},{_currentMetrics.ScaleY:F3}).");

        // Both panel events recompute metrics and queue a resize; Shutdown unsubscribes them.
        _panel.SizeChanged += OnPanelMetricsChanged;
        _panel.CompositionScaleChanged += OnPanelCompositionScaleChanged;

        _renderThread = new Thread(RenderLoop)
        {
            IsBackground = true,
            Name = "UI11NativeVideoRender"
        };
        _renderThread.Start();
        // Fires every 250 ms on a thread-pool thread for the lifetime of the instance.
        _tickWatchdog = new Timer(OnTickWatchdog, null, WatchdogPollInterval, WatchdogPollInterval);
        LogManager.GetLogger().Info($"DrawVideoApp[{_instanceId}] render thread started.");
    }

    public void Start(VideoQuality resolution, VideoSource source, IPAddress sourceAddress, int udpPort = 9000)
    {
        StartOrRestart(resolution, source, sourceAddress, udpPort, restart: false);
    }

    public void Restart(VideoQuality resolution, VideoSource source, IPAddress sourceAddress, int udpPort = 9000)
    {
        StartOrRestart(resolution, source, sourceAddress, udpPort, restart: true);
    }

    /// <summary>
    /// Checks the quality and source before blocking on the render thread, so an unsupported mode
    /// fails fast with no queued work.
    /// </summary>
    private void StartOrRestart(
        VideoQuality resolution,
        VideoSource source,
        IPAddress sourceAddress,
        int udpPort,
        bool restart)
    {
        string operationName = restart ? "restart native UI11 video" : "start native UI11 video";
        ThrowIfPoisoned(operationName);

        if (!NativeVideoModeCatalog.AvailableVideoModes.TryGetValue(resolution, out var mode))
        {
            throw new InvalidOperationException($"Unsupported video quality: {resolution}");
        }

        string? pipelineDescription = NativeVideoModeCatalog.GetPipeline(resolution, source, udpPort);
        if (pipelineDescription == null)
        {
            throw new InvalidOperationException($"Unsupported video source: {source}");
        }

        RenderMetrics metrics;
        Matrix4x4 transform;
        // Metrics and transform are copied under the lock, and the render-thread lambda uses only
        // these copies.
        using (_stateLock.EnterScope())
        {
            metrics = _currentMetrics;
            transform = _transform;
        }

        ExecuteSynchronous(renderer =>
        {
            if (restart)
            {
                // Clears the playback flag before stopping, so if Start then throws, the loop sees
                // playback as inactive and waits instead of ticking a stopped renderer.
                Interlocked.Exchange(ref _playbackActive, 0);
                renderer.Stop();
            }

            renderer.UpdatePanelMetrics(metrics);
            renderer.Start(pipelineDescription, mode.Width, mode.Width);
            renderer.SetTransform(transform);
            // Playback is marked active only after every renderer call above succeeds; if any
            // throws, the exception reaches the caller through ExecuteSynchronous.
            Interlocked.Exchange(ref _playbackActive, 1);
        }, operationName);

        VideoWidth = mode.Width;
    }

    public void Stop()
    {
        // Cleared first, even when poisoned, so the render loop stops ticking before the queued
        // Stop runs.
        Interlocked.Exchange(ref _playbackActive, 0);

        if (IsPoisoned)
        {
            LogManager.GetLogger().Error("Skipping native UI11 video stop because the renderer is poisoned. " + GetPoisonedReason());
            return;
        }

        EnqueueFireAndForget(
            static renderer => renderer.Stop(),
            "stop native UI11 video");
    }

    /// <summary>
    /// Blocks the calling thread until the render thread has written the snapshot to the path or
    /// failed.
    /// </summary>
    public void CapturePresentedSnapshot(string path)
    {
        if (Volatile.Read(ref _playbackActive) == 0)
        {
            throw new InvalidOperationException("The video stream must be running before capturing a presented snapshot.");
        }

        ThrowIfPoisoned("capture the presented video frame");
        ExecuteSynchronous(renderer => renderer.CapturePresentedSnapshot(path), "capture the presented video frame");
    }

    public void Shutdown()
    {
        LogManager.GetLogger().Info($"DrawVideoApp[{_instanceId}] Shutdown requested.");
        _panel.SizeChanged -= OnPanelMetricsChanged;
        _panel.CompositionScaleChanged -= OnPanelCompositionScaleChanged;
        // Called from the calling thread before the loop is told to stop, not as a queued command.
        _renderer.DetachSwapChain();
        Interlocked.Exchange(ref _playbackActive, 0);
        Interlocked.Exchange(ref _shutdownRequested, 1);
        _renderSignal.Set();

        // Waits up to 5 s. If the thread is still inside a native tick, the instance is poisoned
        // and left behind rather than blocking shutdown.
        bool renderThreadExited = _renderThread.Join(RenderThreadJoinTimeout);
        if (!renderThreadExited)
        {
            if (!IsPoisoned)
            {
                // No error event is raised here; the shutdown flag is already set, so ReportError
                // would drop it anyway.
                MarkPoisoned("Timed out while waiting for the native UI11 video render thread to exit during shutdown.", reportError: false);
            }

            LogManager.GetLogger().Error("Native UI11 video render thread did not exit during shutdown; abandoning poisoned renderer.");
        }

        if (renderThreadExited)
        {
            using var watchdogDisposed = new ManualResetEvent(false);
            // Timer.Dispose(WaitHandle) signals once any running watchdog callback has finished,
            // so no callback reads state after shutdown completes; the wait is capped at 5 s.
            _tickWatchdog.Dispose(watchdogDisposed);
            watchdogDisposed.WaitOne(RenderThreadJoinTimeout);
        }
        else
        {
            _tickWatchdog.Dispose();
        }

        _panelNative.Dispose();

        if (renderThreadExited)
        {
            // Disposed only when the thread has exited; a still-running loop calls Set on this
            // event in its finally block.
            _renderSignal.Dispose();
        }
        else
        {
            LogManager.GetLogger().Warn("Leaving native UI11 video render signal undisposed because the render thread is still exiting.");
        }
    }

    private bool IsPoisoned => Volatile.Read(ref _poisoned) != 0;

    /// <summary>
    /// Builds the matrix the native renderer applies. Rotation angle is azimuth offset minus
    /// rotation, so the defaults (π/2 and 0) give π/2. The calibration offset is C +
    /// A·cos(rotation) + B·sin(rotation), scaled by 2/1080 with Y negated. For example C = (54, 54)
    /// with A = B = 0 gives X = 0.1 and Y = -0.1.
    /// </summary>
    private void UpdateTransformNoLock()
    {
        float angle = (float)(_azimuthOffset - _rotation);
        float zoomAmount = (float)_zoom;
        float angleC = (float)_rotation;
        float calibrationX = 2 * (_calibrationCoefficients.C.X +
                                  _calibrationCoefficients.A.X * MathF.Cos(angleC) +
                                  _calibrationCoefficients.B.X * MathF.Sin(angleC)) / 1080f;
        float calibrationY = -2 * (_calibrationCoefficients.C.Y +
                                   _calibrationCoefficients.A.Y * MathF.Cos(angleC) +
                                   _calibrationCoefficients.B.Y * MathF.Sin(angleC)) / 1080f;

        // The offsets sit in M14 and M24 and are multiplied by √2 (1.41421354), the same factor as
        // the diagonal scale below.
        var translationToZoom = new Matrix4x4(
            1, 0, 0, -1.41421354f * calibrationX,
            0, 1, 0, -1.41421354f * calibrationY,
            0, 0, 1, 0,
            0, 0, 0, 1);

        var translationFromZoom = new Matrix4x4(
            1, 0, 0, 1.41421354f * calibrationX,
            0, 1, 0, 1.41421354f * calibrationY,
            0, 0, 1, 0,
            0, 0, 0, 1);

        var zoomMatrix = Matrix4x4.CreateScale(zoomAmount);
        var diagonalScaleMatrix = Matrix4x4.CreateScale(1.41421354f);
        var rotationMatrix = Matrix4x4.CreateRotationZ(angle);

        // The zoom is placed between the opposite ±√2·calibration offsets, so it scales about the
        // calibrated point instead of the origin. The √2 scale and the rotation follow after it in
        // the product.
        _transform = translationFromZoom * zoomMatrix * translationToZoom * diagonalScaleMatrix * rotationMatrix;
    }

    /// <summary>
    /// Converts the panel's DIP size to pixels. A non-positive composition scale is treated as 1,
    /// and a zero size becomes 1 pixel. For example, 800.4 DIPs at scale 1.5 gives round(1200.6) =
    /// 1201.
    /// </summary>
    private void UpdateMetricsNoLock()
    {
        float scaleX = _panel.CompositionScaleX > 0 ? (float)_panel.CompositionScaleX : 1.0f;
        float scaleY = _panel.CompositionScaleY > 0 ? (float)_panel.CompositionScaleY : 1.0f;
        uint pixelWidth = Math.Max(1, (uint)Math.Round(_panel.ActualWidth * scaleX));
        uint pixelHeight = Math.Max(1, (uint)Math.Round(_panel.ActualHeight * scaleY));

        _currentMetrics = new RenderMetrics(pixelWidth, pixelHeight, scaleX, scaleY);
    }

    /// <summary>
    /// Runs on the UI thread. It recomputes under the lock and sends the snapshot to the renderer
    /// asynchronously.
    /// </summary>
    private void OnPanelMetricsChanged(object sender, SizeChangedEventArgs e)
    {
        RenderMetrics metrics;
        using (_stateLock.EnterScope())
        {
            UpdateMetricsNoLock();
            metrics = _currentMetrics;
        }

        LogManager.GetLogger().Debug(
            $"DrawVideoApp[{_instanceId}] panel metrics changed to {metrics.PixelWidth}x{metrics.PixelHeight} scale=({metrics.ScaleX:F3},{metrics.ScaleY:F3}).");
        if (IsPoisoned)
        {
            LogManager.GetLogger().Error("Skipping native UI11 video resize because the renderer is poisoned. " + GetPoisonedReason());
            return;
        }

        EnqueueFireAndForget(
            renderer => renderer.UpdatePanelMetrics(metrics),
            "resize native UI11 video renderer");
    }

    private void OnPanelCompositionScaleChanged(SwapChainPanel sender, object args)
    {
        RenderMetrics metrics;
        using (_stateLock.EnterScope())
        {
            UpdateMetricsNoLock();
            metrics = _currentMetrics;
        }

        LogManager.GetLogger().Debug(
            $"DrawVideoApp[{_instanceId}] panel composition scale changed to {metrics.PixelWidth}x{metrics.PixelHeight} scale=({metrics.ScaleX:F3},{metrics.ScaleY:F3}).");
        if (IsPoisoned)
        {
            LogManager.GetLogger().Error("Skipping native UI11 video composition-scale update because the renderer is poisoned. " + GetPoisonedReason());
            return;
        }

        EnqueueFireAndForget(renderer => renderer.UpdatePanelMetrics(metrics), "update native UI11 video composition scale");
    }

    /// <summary>
    /// Runs on the dedicated thread that owns the renderer from the moment the thread starts until
    /// it is disposed in the finally block.
    /// </summary>
    private void RenderLoop()
    {
        try
        {
            LogManager.GetLogger().Info($"DrawVideoApp[{_instanceId}] render loop entered.");
            while (Volatile.Read(ref _shutdownRequested) == 0)
            {
                // Commands run before each tick, so a queued start or restart takes effect before
                // the next frame.
                ProcessQueuedCommands(_renderer);

                if (Volatile.Read(ref _shutdownRequested) != 0)
                {
                    break;
                }

                // While idle or poisoned, the loop blocks with no timeout. Any enqueue,
                // MarkPoisoned or Shutdown sets the event and wakes it.
                if (Volatile.Read(ref _playbackActive) == 0 || IsPoisoned)
                {
                    _renderSignal.WaitOne();
                    continue;
                }

                // Marks the tick as in flight so the watchdog can time it; EndTick in the finally
                // clears it even when Tick throws.
                BeginTick();
                TickResult tickResult = TickResult.Occluded;
                try
                {
                    tickResult = _renderer.Tick();
                }
                catch (Exception ex)
                {
                    // A failed tick stops playback without poisoning, so the next iteration parks
                    // on the event until a new start.
                    Interlocked.Exchange(ref _playbackActive, 0);
                    ReportError(ex.Message);
                    LogManager.GetLogger().Error($"Native UI11 video tick failed on the render thread: {ex}");
                }
                finally
                {
                    EndTick();
                }

                // Drains commands queued during the tick before sleeping, so a Stop or resize does
                // not wait a full interval.
                ProcessQueuedCommands(_renderer);
                if (Volatile.Read(ref _shutdownRequested) != 0)
                {
                    break;
                }

                // Waits 16 ms between frames, or 200 ms while the output is occluded. Any new
                // command cuts the wait short.
                TimeSpan waitInterval = tickResult == TickResult.Occluded ? OccludedTickInterval : TickInterval;
                _renderSignal.WaitOne(waitInterval);
            }
        }
        catch (Exception ex)
        {
            Interlocked.Exchange(ref _playbackActive, 0);
            MarkPoisoned("Native UI11 video render thread failed during initialization: " + ex.Message, reportError: true);
            DrainPendingCommands(ex);
            LogManager.GetLogger().Error($"Native UI11 video render thread failed: {ex}");
        }
        finally
        {
            // Set before the renderer is disposed and the queue drained, so new synchronous calls
            // fail at once instead of queuing work that would never run.
            Volatile.Write(ref _renderThreadExited, 1);
            EndTick();
            try
            {
                _renderer.Dispose();
            }
            catch (Exception ex)
            {
                LogManager.GetLogger().Error($"Failed to dispose the native UI11 video renderer on the render thread: {ex}");
            }

            // Fails every command still queued so blocked callers are released with an exception.
            DrainPendingCommands(new InvalidOperationException("The native UI11 video render thread has exited."));
            // Wakes anything still waiting on the event after the loop has ended.
            _renderSignal.Set();
        }
    }

    /// <summary>
    /// Each command is checked against the poisoned flag, so poisoning part-way through a batch
    /// rejects the rest.
    /// </summary>
    private void ProcessQueuedCommands(NativeVideoRenderer renderer)
    {
        while (_renderCommands.TryDequeue(out RenderCommand? command))
        {
            if (IsPoisoned)
            {
                command.TrySetException(CreatePoisonedException(command.OperationName));
                continue;
            }

            try
            {
                command.Action(renderer);
                command.TrySetResult();
            }
            catch (Exception ex)
            {
                command.TrySetException(ex);
                // A synchronous failure goes back to its waiting caller. A fire-and-forget failure
                // has no caller, so it is raised through Error and logged.
                if (!command.IsSynchronous)
                {
                    ReportError(ex.Message);
                    LogManager.GetLogger().Error($"Native UI11 video command '{command.OperationName}' failed: {ex}");
                }
            }
        }
    }

    private void ExecuteSynchronous(Action<NativeVideoRenderer> action, string operationName)
    {
        ThrowIfPoisoned(operationName);
        if (Volatile.Read(ref _renderThreadExited) != 0)
        {
            throw new InvalidOperationException("Unable to " + operationName + " because the native UI11 video render thread has exited.");
        }

        // RunContinuationsAsynchronously keeps continuations of this task from running inline on
        // the render thread when it completes the command.
        var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        _renderCommands.Enqueue(new RenderCommand(operationName, action, completion));
        _renderSignal.Set();
        WaitForCompletion(completion.Task, operationName);
    }

    private void EnqueueFireAndForget(Action<NativeVideoRenderer> action, string operationName)
    {
        if (IsPoisoned || Volatile.Read(ref _renderThreadExited) != 0)
        {
            LogManager.GetLogger().Warn("Dropping native UI11 video command '" + operationName + "' because the renderer is unavailable. " + GetPoisonedReason());
            return;
        }

        _renderCommands.Enqueue(new RenderCommand(operationName, action, completion: null));
        _renderSignal.Set();
    }

    /// <summary>
    /// Polls every 50 ms instead of waiting indefinitely. This lets a poisoned renderer or an
    /// exited render thread end the wait with an exception, even if the command is never completed.
    /// </summary>
    private void WaitForCompletion(Task task, string operationName)
    {
        do
        {
            if (task.Wait(CommandPollInterval))
            {
                task.GetAwaiter().GetResult();
                return;
            }

            if (IsPoisoned)
            {
                throw CreatePoisonedException(operationName);
            }
        }
        while (Volatile.Read(ref _renderThreadExited) == 0);

        throw new InvalidOperationException("Unable to " + operationName + " because the native UI11 video render thread has exited.");
    }

    /// <summary>
    /// Poisons the renderer when a native tick has been running longer than <see cref="TickTimeout"/>.
    /// </summary>
    private void OnTickWatchdog(object? state)
    {
        if (Volatile.Read(ref _tickInFlight) == 0)
            return;
        // BeginTick writes the timestamp before the flag and EndTick clears the flag before the
        // timestamp. The zero check skips a read that lands between the two clearing writes.
        var started = Volatile.Read(ref _tickStartedTimestamp);
        if (started != 0 && StopwatchElapsed(started) > TickTimeout)
            MarkPoisoned($"The native UI11 video render tick did not finish within {TickTimeout.TotalSeconds:0} s.", reportError: true);
    }

    /// <summary>
    /// Converts the Stopwatch tick difference to seconds using Stopwatch.Frequency.
    /// </summary>
    private static TimeSpan StopwatchElapsed(long started)
    {
        return TimeSpan.FromSeconds((double)(Stopwatch.GetTimestamp() - started) / Stopwatch.Frequency);
    }

    private void BeginTick()
    {
        Volatile.Write(ref _tickStartedTimestamp, Stopwatch.GetTimestamp());
        Volatile.Write(ref _tickInFlight, 1);
    }

    private void EndTick()
    {
        Volatile.Write(ref _tickInFlight, 0);
        Volatile.Write(ref _tickStartedTimestamp, 0);
    }

    private void MarkPoisoned(string reason, bool reportError)
    {
        // Only the first call poisons, so the first reason is the one kept and only that call
        // reports an error.
        if (Interlocked.CompareExchange(ref _poisoned, 1, 0) != 0)
        {
            return;
        }

        // The flag is set before the reason is written, so a reader may briefly see no reason;
        // GetPoisonedReason falls back to a default message.
        Volatile.Write(ref _poisonedReason, reason);
        Interlocked.Exchange(ref _playbackActive, 0);
        if (reportError)
        {
            ReportError(reason);
        }

        // Wakes the render loop so it stops ticking and waits on the event with no timeout.
        _renderSignal.Set();
    }

    private void ReportError(string message)
    {
        if (Volatile.Read(ref _shutdownRequested) != 0)
        {
            return;
        }

        // Marshals the event to the panel's dispatcher queue so handlers run on the UI thread,
        // whichever thread hit the error.
        _panel.DispatcherQueue.TryEnqueue(() => Error?.Invoke(message));
    }

    private string GetPoisonedReason()
    {
        return Volatile.Read(ref _poisonedReason) ?? "The native UI11 video renderer is poisoned.";
    }

    private InvalidOperationException CreatePoisonedException(string operationName)
    {
        return new InvalidOperationException("Unable to " + operationName + " because the native UI11 video renderer is poisoned. " + GetPoisonedReason());
    }

    private void ThrowIfPoisoned(string operationName)
    {
        if (IsPoisoned)
        {
            throw CreatePoisonedException(operationName);
        }
    }

    /// <summary>
    /// Completes each remaining command with the given exception. Fire-and-forget commands have no
    /// completion source, so they are simply discarded.
    /// </summary>
    private void DrainPendingCommands(Exception ex)
    {
        while (_renderCommands.TryDequeue(out RenderCommand? command))
        {
            command.TrySetException(ex);
        }
    }
}
