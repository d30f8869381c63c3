/*
 * Holds one two-way keep-alive gRPC call to the LR. Each message carries this host's name, its
 * address, a timestamp and a rising counter, and the time to each reply is recorded.
 * StartWithRetry repeats Start with 5-second pauses between tries. Start launches a background
 * thread and blocks on StreamInitializedEvent, which InitiateStream sets in its finally whether or
 * not the handshake worked, after it has written any error into FailureMessage. Start treats a
 * non-empty FailureMessage as failure, joins the thread and throws, while Stop and Dispose cancel
 * the linked token and join the thread.
 */
using System.Diagnostics;
using System.Net;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Grpc;
using static AlbeNex.LR.Grpc.LrControl;

namespace AlbeNex.LR.Comm11.Channels;

internal partial class ConnectionKeepAliveStream
{
    /// <summary>
    /// Set by InitiateStream once the handshake has finished, whether it worked or not; Start
    /// blocks on it and IsConnected polls it.
    /// </summary>
    private ManualResetEvent StreamInitializedEvent { get; } = new(false);
    /// <summary>
    /// Once this is set, IsConnected reports false even while StreamInitializedEvent is still set.
    /// </summary>
    public ManualResetEvent StreamEndedEvent { get; } = new(false);

    private ManualResetEvent StopRequestedEvent { get; } = new(false);

    private readonly LrControlClient _control;
    private Thread? _thread;
    private CancellationTokenSource? _cancellationTokenSource;
    /// <summary>
    /// Sequence number placed in each outgoing message; Start resets it to 0, so the first message
    /// of a run carries 1.
    /// </summary>
    private int _counter = 0;

    private string _failureMessage = string.Empty;
    /// <summary>
    /// Guards _failureMessage, which Start reads after waiting on an event that InitiateStream sets
    /// only after writing the message.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// Running statistics of round-trip times in milliseconds; PingStream logs them and resets them
    /// after every 60 successful pings.
    /// </summary>
    private Stat PingResponseStat { get; } = new();
    /// <summary>
    /// Recent round-trip times in milliseconds, written to the log when a ping gets no reply in
    /// time.
    /// </summary>
    private CircularBuffer<double> PingResponseTimes { get; } = new(0, 60);

    public ConnectionKeepAliveStream(LrControlClient control)
    {
        _control = control;
        Hostname = Dns.GetHostName();
        // Uses the first address the host lookup returns, so the lookup must yield at least one
        // address.
        Ip = Dns.GetHostEntry(Hostname).AddressList[0].ToString();
        // Non-empty before any attempt is made; Start clears it before each attempt, so afterwards
        // a non-empty value means that attempt failed.
        FailureMessage = "No connection has been attempted yet.";
    }

    /// <summary>
    /// True only while the worker thread is alive and its token has not been cancelled; after Stop
    /// both the thread and the source are null, so this is false.
    /// </summary>
    public bool Running => _thread?.IsAlive is true && _cancellationTokenSource is { IsCancellationRequested: false };

    private string Hostname { get; }

    private string Ip { get; }

    public string FailureMessage
    {
        get
        {
            lock (_lock)
            {
                return _failureMessage;
            }
        }
        set
        {
            lock (_lock)
            {
                _failureMessage = value;
            }
        }
    }

    /// <summary>
    /// Calls Start up to numRetries times and rethrows the last failure if every attempt fails.
    /// Example: numRetries 3 gives at most three attempts with two 5-second waits between them.
    /// With numRetries 0 or less no attempt is made and a generic exception is thrown.
    /// </summary>
    public void StartWithRetry(int numRetries = 1, CancellationToken cancellationToken = default)
    {
        using var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, nameof(StartWithRetry));

        Exception? lastException = null;
        for (var i = 0; i < numRetries; ++i)
        {
            // If the caller cancels between attempts, the loop ends here with
            // OperationCanceledException instead of starting another attempt.
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                timer.Checkpoint($"Attempting to start ConnectionKeepAliveStream, iteration {i + 1}/{numRetries}");

                Start(cancellationToken);
                timer.Checkpoint($"Attempt to start ConnectionKeepAliveStream succeeded (iteration={i + 1}/{numRetries})");
                return;
            }
            catch (OperationCanceledException ex)
            {
                timer.Checkpoint($"Attempt to start ConnectionKeepAliveStream failed (iteration={i + 1}/{numRetries}) - Operation Cancelled");
                lastException = ex;
            }
            catch (Exception ex)
            {
                timer.Checkpoint($"Attempt to start ConnectionKeepAliveStream failed (iteration={i + 1}/{numRetries})");
                ex.Dismiss();
                lastException = ex;
            }

            if (i < numRetries - 1)
            {
                timer.Checkpoint("Sleeping for 5 sec before retry...");
                // Waiting on the token's handle rather than sleeping lets cancellation cut the
                // pause short.
                cancellationToken.WaitHandle.WaitOne(TimeSpan.FromSeconds(5));
                timer.Checkpoint("awoke from sleep, going to retry.");
            }
        }

        throw lastException ?? new Exception("Logic Error.");
    }

    /// <summary>
    /// Throws if a previous thread is still recorded; Stop and a failed attempt both clear _thread.
    /// </summary>
    private void Start(CancellationToken externalToken = default)
    {
        if (_thread is not null)
        {
            throw new Exception("ConnectionKeepAliveStream.Start(): Thread already running? Programmer error?");
        }

        _cancellationTokenSource?.Dispose();
        // Linked so that cancelling the caller's token also cancels the stream, while Stop and
        // InitiateStream can still cancel it on their own.
        _cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(externalToken);

        _thread = new Thread(ThreadFunc)
        {
            Name = "Connection Keep-Alive Stream",
            IsBackground = true
        };

        // Events and state are reset before the thread starts. Without this, a signal left by an
        // earlier run could release the wait below, or an old message could be taken as this
        // attempt's failure.
        StreamInitializedEvent.Reset();
        StopRequestedEvent.Reset();
        _counter = 0;
        FailureMessage = string.Empty;

        _thread.Start();

        StreamInitializedEvent.WaitOne(); // wait for the stream to be created before proceeding

        // InitiateStream writes a non-empty message on any failure; an empty one means the
        // handshake succeeded and the thread keeps running.
        if (FailureMessage.Length > 0)
        {
            _thread.Join();
            _thread = null;

            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = null;

            // If the caller cancelled, OperationCanceledException is thrown in place of the
            // failure message.
            externalToken.ThrowIfCancellationRequested();

            throw new Exception(FailureMessage);
        }
    }

    public bool IsConnected
    {
        get
        {
            // Zero-timeout waits check the events without blocking: connected means the handshake
            // event is set and the end event is not.
            return StreamInitializedEvent!.WaitOne(TimeSpan.Zero) && !StreamEndedEvent!.WaitOne(TimeSpan.Zero);
        }
    }

    public void Stop()
    {
        using var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, nameof(Stop));

        // Only a live thread is signalled and cancelled, then joined so it has finished before the
        // source is disposed; the cleanup below runs even if the thread had already exited.
        if (_thread is { IsAlive: true })
        {
            StopRequestedEvent.Set();

            _cancellationTokenSource?.Cancel();

            _thread.Join();
        }

        _thread = null;

        _cancellationTokenSource?.Dispose();
        _cancellationTokenSource = null;
    }

    public void Dispose()
    {
        using var timer = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, nameof(Dispose));

        // Stop joins the thread first, so the events are disposed only after it has finished.
        Stop();

        StreamInitializedEvent.Dispose();
        StopRequestedEvent.Dispose();
        StreamEndedEvent.Dispose();
    }

    /// <summary>
    /// Sends one message and waits up to KeepAliveTimeout seconds for the next reply. On timeout it
    /// logs the statistics and the buffered times, then throws.
    /// </summary>
    private void PingStream(AsyncDuplexStreamingCall<ConnectionMessage, ConnectionMessage> stream, CancellationToken cancellationToken)
    {
        var roundTripTime = Stopwatch.StartNew();

        stream.RequestStream.WriteAsync(new ConnectionMessage
        {
            Hostname = Hostname,
            IpAddress = Ip,
            Timestamp = Timestamp(),
            Counter = ++_counter
        }, cancellationToken)
        .Wait(cancellationToken);

        var timeout = TimeSpan.FromSeconds(Context.Instance.ApplicationSettings.Network.KeepAliveTimeout);

        // Task.Wait returns false only when the timeout passes; a true result says MoveNext
        // finished in time, not whether a message was read.
        if (!stream.ResponseStream.MoveNext(cancellationToken).Wait(timeout, cancellationToken))
        {
            LogManager.GetLogger().Info(
                $"No response received from ping to LR for {roundTripTime.Elapsed.TotalMilliseconds:F3}ms.");

            LogManager.GetLogger().Info(
                $"Keep-alive round-trip stats for last {PingResponseStat.NumSamples} pings: Mean: " +
                $"{PingResponseStat.Mean:F3}ms, Std: {PingResponseStat.StdDev:F3}ms, Min: {PingResponseStat.Min:F3}ms, " +
                $"Max: {PingResponseStat.Max:F3}ms");

            LogManager.GetLogger().Info("Most recent ping times:");
            var (responseTimes, timestamps, _) = PingResponseTimes.PopAllWithTimestamp();
            // Times are listed in the reverse of the order PopAllWithTimestamp returns them.
            foreach (var (responseTime, time) in responseTimes.Zip(timestamps).Reverse())
            {
                LogManager.GetLogger().Info($"  {time}: {responseTime:F3}ms");
            }

            throw new Exception($"No response received from ping to LR for {roundTripTime.Elapsed.TotalMilliseconds:F3}ms.");
        }

        PingResponseStat.Update(roundTripTime.Elapsed.TotalMilliseconds);
        PingResponseTimes.Add(roundTripTime.Elapsed.TotalMilliseconds);

        // Statistics are logged and reset per 60 samples, so each log line covers a window of 60
        // pings; for example, pings 61 to 120 form the second window.
        if (PingResponseStat.NumSamples >= 60)
        {
            LogManager.GetLogger().Info(
                $"Keep-alive round-trip stats for last {PingResponseStat.NumSamples} pings: Mean: " +
                $"{PingResponseStat.Mean:F3}ms, Std: {PingResponseStat.StdDev:F3}ms, Min: {PingResponseStat.Min:F3}ms, " +
                $"Max: {PingResponseStat.Max:F3}ms");

            PingResponseStat.Reset();
        }
    }

    /// <summary>
    /// Opens the duplex call, sends one greeting and blocks until the first reply. A negative
    /// Counter in that reply means the LR is held by the host it names, so the request stream is
    /// completed before throwing.
    /// </summary>
    private AsyncDuplexStreamingCall<ConnectionMessage, ConnectionMessage> InitiateStream(CancellationToken cancellationToken)
    {
        try
        {
            var stream = _control.StreamConnectionKeepAlive(cancellationToken: cancellationToken);

            stream.RequestStream.WriteAsync(new ConnectionMessage
            {
                Hostname = Hostname,
                IpAddress = Ip,
                Timestamp = Timestamp(),
                Counter = ++_counter
            }, cancellationToken)
            .Wait(cancellationToken);

            // .Result wraps failures in AggregateException, which is why the catch below looks for
            // the RpcException in InnerException.
            if (!stream.ResponseStream.MoveNext(cancellationToken).Result)
            {
                throw new Exception("No response received from LR");
            }

            var response = stream.ResponseStream.Current;

            if (response.Counter < 0)
            {
                stream.RequestStream.CompleteAsync().Wait(cancellationToken);
                throw new Exception($"LR is already in use by {response.Hostname} ({response.IpAddress})");
            }

            return stream;
        }
        catch (Exception ex)
        {
            if (ex.InnerException is RpcException rpcEx)
            {
                FailureMessage = $"Rpc error '{rpcEx.Message}' ({rpcEx.StatusCode})";
            }
            else
            {
                FailureMessage = ex.Message;
            }

            // Cancelling the shared source also makes Running false for this attempt.
            _cancellationTokenSource?.Cancel();
            throw;
        }
        finally
        {
            // Set in finally so that Start's wait is released on failure too; FailureMessage has
            // already been written by this point.
            StreamInitializedEvent.Set();
        }
    }

    private static ulong Timestamp()
    {
        // Nanoseconds between the Unix epoch and DateTime.Now, cast to an unsigned integer.
        return (ulong)(DateTime.Now - DateTime.UnixEpoch).TotalNanoseconds;
    }
}
