/*
 * Talks to the controller's reconfig service over two TCP connections: requests go out on a fixed
 * send port, and replies come in through the receive loop inherited from MessageStream. Each
 * request is framed as SomeIpHeader, MessageHeader, ReconfigHeader and UTF-8 JSON, then written.
 * The calling thread then blocks in SendRaw until OnReceivedPayload, on the receive thread,
 * signals a matching reply, the receive side stops, or five seconds pass. The async entry points
 * run this blocking exchange on the thread pool. Shared fields carry the request mode and the
 * reply between the two threads.
 */
using System.Net;
using System.Net.Sockets;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging;

/// <summary>
/// Represents a connection to the controller reconfig stream, typically driven
/// by a web service host.
/// </summary>
internal class PrireriaReconfigStream : MessageStream
{
    #region Constructor

    public PrireriaReconfigStream(IPAddress address)
        : base(address, StreamType.Reconfig)
    {
    }

    #endregion Constructor

    #region Socket Gubbins and Lifecycle

    /// <summary>
    /// Requests use this fixed port, while the receive side gets its port from StreamTypeHelper for
    /// StreamType.Reconfig.
    /// </summary>
    private const int SendPort = 21901;
    private TcpClient? TcpSendClient { get; set; }
    private NetworkStream? NetSendStream { get; set; }

    /// <summary>
    /// Start the receiving nerworking stream but bot this derived class's sending network stream.
    /// </summary>
    public override void Start()
    {
        // Checked before any socket is opened, so a running stream is left as it is.
        if (IsRunning())
            throw new Exception("Already running");

        try
        {
            // initiate the sending socket blindly
            TcpSendClient = new TcpClient();
            // If this connect fails, Stop runs and the exception is rethrown before the receive
            // thread is started.
            TcpSendClient.Connect(Address, SendPort);
            NetSendStream = TcpSendClient.GetStream();
        }
        catch (Exception ex)
        {
            Stop();
            throw ex.Log();
        }

        // subscibe for received messages
        base.Start();

        // deal with host requests that need to be actioned posterior to the above startup steps
        try
        {
            // PostStartup runs only after both connections are up. If it throws, both are torn
            // down again.
            PostStartup();
        }
        catch (Exception ex)
        {
            Stop();
            throw ex.Log();
        }
    }

    private static void PostStartup()
    {
    }

    /// <summary>
    /// Terminate and clean up both sending and receiving network streams.
    /// </summary>
    public override void Stop()
    {
        // Because Stop is virtual, this override also runs from MessageStream.Start's failure path
        // and from the receive thread's exit, so a receive failure closes the send socket as well.
        NetSendStream?.Close();
        TcpSendClient?.Close();
        NetSendStream = null;
        TcpSendClient = null;
        base.Stop();
    }

    #endregion Socket Gubbins and Lifecycle

    #region Requests

    /// <summary>
    /// Request a config change.
    /// </summary>
    /// <param name="request">Request text.</param>
    /// <returns>
    /// True if the change was approved, otherwise false.
    /// </returns>
    public async Task<bool> SendChangeRequestAsync(string request)
    {
        // RunContinuationsAsynchronously keeps the awaiting code from running inline on the pool
        // thread that completes the task.
        TaskCompletionSource<bool> tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
        // SendRaw can block for up to five seconds, so it runs on a pool thread instead of the
        // caller's.
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                SendChangeRequest(request);
                // True only for ChangeApproved. On a timeout, disconnect or missing connection,
                // SendRaw throws and the task faults instead.
                tcs.SetResult(_responseType == ReconfigMessageType.ChangeApproved);
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
        });
        return await tcs.Task;
    }

    private ReconfigMessageType SendChangeRequest(string changeRequest)
    {
        // Switches OnReceivedPayload to matching change replies by type instead of manifest
        // replies by prefix.
        _changeRequested = true;
        // Preset so that a value left over from an earlier exchange is not returned; the reply
        // overwrites it.
        _responseType = ReconfigMessageType.ChangeIgnored;
        SendRaw(ReconfigMessageType.ChangeRequest, changeRequest);
        return _responseType;
    }

    /// <summary>
    ///  Supply the manifest request so that the manifest containing the relevant JSON response
    ///  is directed to this message stream.
    /// </summary>
    public async Task<String> GetManifestResponseAsync(String requestedHeader)
    {
        TaskCompletionSource<string> tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                // Send failures are logged and swallowed inside GetManifestResponse, so the task
                // completes with an empty string instead of faulting when no matching reply
                // arrives.
                GetManifestResponse(requestedHeader);
                tcs.SetResult(_jsonResponse);
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
        });
        return await tcs.Task;
    }

    private string GetManifestResponse(String requestedHeader)
    {
        _changeRequested = false;
        _jsonResponse = string.Empty;
        // OnReceivedPayload accepts only a reply whose JSON starts with this key. For example, a
        // header of abc needs a reply beginning {"abc":
        RequestedManifestResponseHeader = requestedHeader;
        try
        {
            // The request carries no JSON body; the requested key is used only to filter replies
            // locally.
            SendRaw(ReconfigMessageType.ManifestRequest, "");
        }
        catch (Exception ex)
        {
            ex.Log();
        }
        return _jsonResponse;
    }

    /// <summary>
    /// Blocking.
    /// </summary>
    private void SendRaw(ReconfigMessageType messageType, string json)
    {
        // A zero timeout makes this a try-lock, so a concurrent send fails at once instead of
        // queuing. A Mutex can be re-acquired by the thread that owns it, so this only rejects
        // calls from other threads. The throw comes before the try, so a failed acquire never
        // releases the mutex.
        if (!_reentrantGuard.WaitOne(TimeSpan.Zero))
            throw new Exception("Re-entrant violation: A Send call is already in-process right now.");
        try
        {
            // output message
            if (IsRunning())
            {
                var jsonLength = System.Text.Encoding.UTF8.GetByteCount(json);
                var buffer = new byte[SomeIpHeader.Size + MessageHeader.Size + ReconfigHeader.Size + jsonLength];
                var ipHeader = new SomeIpHeader(buffer.AsSpan(0, SomeIpHeader.Size))
                {
                    ServiceId = SomeIpHeader.PrireriaServiceId,
                    StreamType = StreamType,
                    MessageLength = (uint)(MessageHeader.Size + 12 + ReconfigHeader.Size + jsonLength),
                    ClientId = ClientId.Api,
                    Protocol = Protocol.Tcp,
                    InterfaceVersion = 1,
                    MessageType = MessageType.RequestNoReturn
                };
                // MessageLength counts the message header, the reconfig header and the JSON,
                // matching the receive loop's rule that payload size is MessageLength minus
                // MessageHeader.Size. Timestamps are Unix milliseconds scaled to nanoseconds, so
                // 1,500 ms gives 1,500,000,000; PublishTime adds one to a second clock reading.
                var msgHeader = new MessageHeader(buffer.AsSpan(SomeIpHeader.Size, MessageHeader.Size))
                {
                    Version = 1,
                    StreamType = StreamType,
                    MessageLength = (uint)(MessageHeader.Size + ReconfigHeader.Size + jsonLength),
                    AcquisitionTime = (ulong)(DateTimeOffset.Now.ToUnixTimeMilliseconds() * 1000000),
                    PublishTime = (ulong)(DateTimeOffset.Now.ToUnixTimeMilliseconds() * 1000000 + 1),
                };
                // RequestId comes from a counter that starts at 1 and goes up by one per send.
                var reconfigHeader =
                    new ReconfigHeader(buffer.AsSpan(SomeIpHeader.Size + MessageHeader.Size, ReconfigHeader.Size))
                    {
                        RequestId = _nextRequestId++,
                        MessageType = messageType,
                        EncodingType = ReconfigEncodingType.Json,
                        DataSize = (uint)jsonLength
                    };
                // Writes exactly jsonLength bytes after the three headers, which fills the rest of
                // the buffer.
                System.Text.Encoding.UTF8.GetBytes(json, 0, json.Length, buffer,
                    SomeIpHeader.Size + MessageHeader.Size + ReconfigHeader.Size);
                // Cleared before writing, so a signal left from an earlier reply cannot satisfy
                // this wait.
                _responseReceivedEvent.Reset();
                _activeRequestId = reconfigHeader.RequestId;
                NetSendStream?.Write(buffer, 0, SomeIpHeader.Size + MessageHeader.Size + ReconfigHeader.Size + jsonLength);
                // Index 0 means a reply arrived and index 1 means the receive thread ended. With
                // no matching reply within five seconds, the result is WaitTimeout.
                var event_id = WaitHandle.WaitAny([_responseReceivedEvent, EventStreamStopped],
                    TimeSpan.FromSeconds(5));
                switch (event_id)
                {
                    case 1:
                        throw new Exception("Disconnected");
                    case WaitHandle.WaitTimeout:
                        throw new Exception("Timeout");
                }
            }
            else
            {
                throw new Exception("No connection");
            }
        }
        catch (Exception ex)
        {
            // Any failure, timeout included, stops both connections, so the stream must be started
            // again before the next request.
            Stop();
            throw new Exception($"Error sending reconfig message: {ex.Message}", ex).Log();
        }
        finally
        {
            _activeRequestId = 0;
            // Released on the same thread that acquired it, as a Mutex requires.
            _reentrantGuard.ReleaseMutex();
        }
    }

    #endregion Requests

    #region Response

    /// <summary>
    /// Runs on the receive thread. The payload must hold at least a ReconfigHeader; a shorter one
    /// throws and ends the receive loop.
    /// </summary>
    protected override void OnReceivedPayload(SomeIpHeader ipHeader, MessageHeader msgHeader, Span<byte> payload)
    {
        var reconfigHeader = new ReconfigHeader(payload[..ReconfigHeader.Size]);
        // Stored for every reply, even one that does not release the waiting sender.
        _responseType = reconfigHeader.MessageType;
        var data = System.Text.Encoding.UTF8.GetString(payload[ReconfigHeader.Size..]);
        if (_changeRequested)
        {
            // In change mode, only these two reply types wake SendRaw; any other type leaves it
            // waiting.
            if (_responseType is
                ReconfigMessageType.ChangeApproved
                or ReconfigMessageType.ChangeIgnored)
            {
                _responseReceivedEvent.Set();
            }
        }
        else
        {
            // In manifest mode, a reply not beginning with the requested key leaves the sender
            // waiting, and it can time out.
            if (!data.StartsWith("{\"" + RequestedManifestResponseHeader + "\":"))
            {
                // ignore this reply because it's not for this stream
                return;
            }
            _jsonResponse = data;
            _responseReceivedEvent.Set();
        }
    }

    #endregion Response

    #region Members

    /// <summary>
    /// Auto-reset, so the wait it releases also consumes the signal.
    /// </summary>
    private readonly AutoResetEvent _responseReceivedEvent = new(false);
    private ulong _activeRequestId;
    private bool _changeRequested;
    private readonly Mutex _reentrantGuard = new(false);
    private ulong _nextRequestId = 1;
    private string _jsonResponse = "";
    private ReconfigMessageType _responseType = ReconfigMessageType.ManifestResponse;
    /// <summary>
    /// Key of the manifest reply being awaited, set by each manifest request.
    /// </summary>
    private string RequestedManifestResponseHeader { get; set; } = "";

    /// <summary>
    /// Clean up from the destructor.
    /// </summary>
    public override void Dispose()
    {
        // base.Dispose joins the receive thread first, so that thread no longer signals
        // _responseReceivedEvent by the time it is disposed.
        base.Dispose();
        TcpSendClient?.Dispose();
        NetSendStream?.Dispose();
        _responseReceivedEvent.Dispose();
        _reentrantGuard.Dispose();
    }

    #endregion Members
}
