/*
 * Base for server-streaming gRPC readers that run on a background thread; subclasses open the call
 * in InitiateStream and handle each message in OnServerResponse. A watchdog timer, created
 * disarmed, calls OnRetryTimeout, which stops the stream with retrying set and then starts it
 * again. OnStopped and its resets therefore run only on a normal Stop. Stop disarms the timer,
 * cancels the token and joins the thread before disposing the source.
 */
using System.Diagnostics;
using Grpc.Core;
using Google.Protobuf;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using static AlbeNex.LR.Grpc.LrControl;

namespace AlbeNex.LR.Comm11.Channels;

internal abstract partial class ServerStreamCallBase<TReply> : IDisposable
    where TReply : class, IMessage<TReply>
{
    private Thread? _thread;
    private CancellationTokenSource? _cancellationTokenSource;
    private readonly TimeSpan _retryTimeout;
    private readonly Timer _retryTimer;
    private int _numRetries;
    private DateTime _lastRetryTime;

    private DateTime _lastUpdate = DateTime.MinValue;

    protected ServerStreamCallBase(string streamName, Session session, LrControlClient control, TimeSpan? retryTimeout)
    {
        StreamName = streamName;
        Session = session;
        Control = control;
        // A null timeout means no retries. Example: FromSeconds(1) is logged below as 1000
        // milliseconds, while an infinite timeout is logged as -1.
        _retryTimeout = retryTimeout ?? Timeout.InfiniteTimeSpan;
        if (_retryTimeout != Timeout.InfiniteTimeSpan && Debugger.IsAttached)
        {
            LogManager.GetLogger().Warn($"{StreamName} Stream: Disabling stream retries because a debugger is detected.");
            _retryTimeout = Timeout.InfiniteTimeSpan;
        }
        else
        {
            LogManager.GetLogger().Info($"{StreamName} Stream: This stream will retry if a periodic update is not received within {_retryTimeout.TotalMilliseconds} milliseconds");
        }
        // An infinite due time and period leave the timer disarmed until it is changed.
        _retryTimer = new Timer(OnRetryTimeout, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    public string StreamName { get; }
    protected Session Session { get; private set; }
    protected LrControlClient Control { get; private set; }
    
    public bool Running => _thread?.IsAlive is true && _cancellationTokenSource is { IsCancellationRequested: false };

    /// <summary>
    /// Start the stream
    /// </summary>
    public void Start()
    {
        // Start does nothing while a thread is recorded; a new token source is made each time
        // because a cancelled one cannot be reset.
        if (_thread is not null)
        {
            return;
        }
        _cancellationTokenSource?.Dispose();
        _cancellationTokenSource = new CancellationTokenSource();

        _thread = new Thread(ThreadFunc)
        {
            Name = StreamName + "Stream",
            IsBackground = true
        };

        _thread.Start();
    }

    protected abstract AsyncServerStreamingCall<TReply> InitiateStream(CancellationToken cancellationToken);
    protected abstract void OnServerResponse(TReply reply);

    /// <summary>
    /// Called after the stream is stopped, except when it is stopped in order to retry
    /// </summary>
    protected virtual void OnStopped()
    {
    }

    /// <summary>
    /// Callback function for the retry timeout timer
    /// </summary>
    private void OnRetryTimeout(object? state)
    {
        // Runs on a timer thread. _lastRetryTime is DateTime.MinValue before the first retry, so
        // the first message shows a very large interval.
        LogManager.GetLogger().Warn($"{StreamName} Stream: Did not receive an update for " +
                                    $"{(DateTime.Now - _lastUpdate).TotalMilliseconds}ms. Retrying... (Retry number " +
                                    $"{++_numRetries} since the application started. Last retry was at " +
                                    $"{_lastRetryTime} ({(DateTime.Now - _lastRetryTime).TotalSeconds:F2} seconds ago))");

        _lastRetryTime = DateTime.Now;
        Stop(retrying: true);
        Start();
    }

    public void Stop()
    {
        Stop(retrying: false);
    }

    private void Stop(bool retrying)
    {
        // Disarmed first so the watchdog cannot fire and restart the stream while it is being
        // stopped.
        _retryTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

        if (_thread is { IsAlive: true })
        {
            _cancellationTokenSource?.Cancel();

            _thread.Join();
        }
        _thread = null;
        _cancellationTokenSource?.Dispose();
        _cancellationTokenSource = null;

        // Retry restarts skip OnStopped, so subclasses keep their published values across the
        // restart.
        if (!retrying)
        {
            OnStopped();
        }
    }

    /// <summary>
    /// Cancel if running and do a final cleanup
    /// </summary>
    public void Dispose()
    {
        using var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, "Dispose() "+StreamName);

        // Stop runs before the timer is disposed, so the timer is already disarmed when it is
        // disposed.
        Stop();
        _retryTimer.Dispose();
    }
}
