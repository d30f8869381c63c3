/*
 * Sends JSON reconfiguration requests to a backend over a separate outgoing TCP connection and
 * waits for the matching reply, which arrives through the base stream's OnReceivedPayload
 * override. Each request is serialized, wrapped in a plugin_reconfig object and placed behind
 * three binary headers in a single buffer, then written to the socket. The sending thread blocks
 * until OnReceivedPayload stores the reply type and the unwrapped JSON in shared fields and
 * signals an event, or until the stream stops. A zero-timeout mutex refuses a concurrent send from
 * another thread, and the active request id ties each reply to its request.
 */
using AlbeNex.LR.Common11;
using System;
using System.Net.Sockets;
using System.Net;
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;
using System.Linq;
using System.Threading;

namespace AlbeNex.LR.Comm11.Messaging
{
    /// <summary>
    /// Interface for sending reconfig requests to the backend
    /// </summary>
    internal class ReconfigStream : MessageStream
    {
        /// <summary>
        /// Port of the outgoing request connection opened in Start.
        /// </summary>
        public const int SendPort = 21901;
        private TcpClient TcpSendClient { get; set; }
        protected NetworkStream NetSendStream { get; set; }
        /// <summary>
        /// Id of the request awaiting a reply, or 0 while none is pending; ids start at 1, so a
        /// stray reply fails the match.
        /// </summary>
        private ulong _activeRequestId = 0;
        private ulong _nextRequestId = 1;
        /// <summary>
        /// Reply fields written by OnReceivedPayload before it sets the event, and read by SendRaw
        /// after its wait returns.
        /// </summary>
        private string _jsonResponse = "";
        private ReconfigMessageType _responseType = ReconfigMessageType.ManifestResponse;
        /// <summary>
        /// Auto-reset: one Set releases one wait, then the event clears itself.
        /// </summary>
        private readonly AutoResetEvent _responseReceivedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Taken with a zero timeout in SendRaw, so a concurrent send from another thread throws
        /// instead of waiting its turn.
        /// </summary>
        private readonly Mutex _reentrantGuard = new Mutex(false);
        public ReconfigStream(IPAddress address) : base(address, StreamType.Reconfig)
        {
            // Nothing to do.
        }

        /// <summary>
        /// Connects the send socket first and starts the base stream only after that; a failure in
        /// either step stops whatever was opened and rethrows the logged exception.
        /// </summary>
        public override void Start()
        {
            if (IsRunning()) throw new Exception("Already running");
            try
            {
                TcpSendClient = new TcpClient();
                TcpSendClient.Connect(Address, SendPort);
                NetSendStream = TcpSendClient.GetStream();
            }
            catch (Exception ex)
            {
                Stop();
                throw ex.Log(null, LogLevel.Error);
            }

            base.Start();

            try
            {
                PostStartup();
            }
            catch (Exception ex)
            {
                Stop();
                throw ex.Log(null, LogLevel.Error);
            }
        }

        public void PostStartup()
        {
            // Nothing to do
        }

        /// <summary>
        /// The null-conditional closes let this run on a partly started stream, which the catch
        /// blocks in Start and SendRaw rely on.
        /// </summary>
        public override void Stop()
        {
            NetSendStream?.Close();
            TcpSendClient?.Close();
            NetSendStream = null;
            TcpSendClient = null;
            base.Stop();
        }

        /// <summary>
        /// Sends a reconfig request on a thread pool thread and returns the response type and parsed response.
        /// </summary>
        public async Task<Tuple<ReconfigMessageType, ReconfigResponse>> SendAsync(ReconfigMessageType messageType, ReconfigRequest request)
        {
            // RunContinuationsAsynchronously keeps the awaiting caller's continuation off the pool
            // thread that completes the source.
            var tcs = new TaskCompletionSource<Tuple<ReconfigMessageType, ReconfigResponse>>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Send blocks until a reply arrives or the stream stops, so it runs on a pool thread
            // while the caller awaits; its exceptions are moved onto the task.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    tcs.SetResult(Send(messageType, request));
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Serializes the request, sends it, and builds the response class named by the request
        /// type's attribute; serialization and parsing errors are logged and rethrown here, while
        /// send errors come from SendRaw.
        /// </summary>
        public Tuple<ReconfigMessageType, ReconfigResponse> Send(ReconfigMessageType messageType, ReconfigRequest request)
        {
            string requestJson;
            try
            {
                // Null properties are omitted, and the result is wrapped as
                // {"plugin_reconfig":...}, the same shape OnReceivedPayload strips from replies.
                requestJson = "{\"plugin_reconfig\":" + JsonConvert.SerializeObject(request, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }) + "}";
            }
            catch (Exception ex)
            {
                throw ex.Log("Unable to serialize reconfig request to json", LogLevel.Error);
            }
            var response = SendRaw(messageType, requestJson);
            try
            {
                var responseJson = response.Item2;
                var responseObject = ParseResponseObject(request, responseJson);
                // _responseType is the reply header's message type, the same value as
                // response.Item1.
                return new Tuple<ReconfigMessageType, ReconfigResponse>(_responseType, responseObject);
            }
            catch (Exception ex)
            {
                throw ex.Log("Unable to deserialize reconfig response from json", LogLevel.Error);
            }
        }

        /// <summary>
        /// Send a reconfig message. The json param is a sub-object inside a plugin_reconfig message.
        /// It will be wrapped in the required json wrapper to create a valid reconfig message.
        /// </summary>
        private Tuple<ReconfigMessageType, string> SendRaw(ReconfigMessageType messageType, string json, bool fireAndForget = false)
        {
            //Stop re-entrant calls from the QA. This is done via a re-entrancy guard
            bool reentrancyOk = _reentrantGuard.WaitOne(TimeSpan.Zero);
            if (!reentrancyOk)
            {
                throw new Exception("Re-entrant violation: A Send call is already in-process right now.");
            }

            //Build the buffer
            //Note, this is very similar to DataStream.Send, except it is adding no data while the DataStreams add data
            var ret = new Tuple<ReconfigMessageType, string>(ReconfigMessageType.Unknown, "");
            // Any failure here, including no connection or a stop during the wait, stops the
            // stream, so later calls fail with "No connection" until Start runs again.
            try
            {
                if (IsRunning())
                {

                    // The buffer is sized by byte count, not character count: "é" is one char but
                    // two UTF-8 bytes.
                    int jsonSize = Encoding.UTF8.GetByteCount(json);
                    // Layout is SomeIpHeader, MessageHeader, ReconfigHeader, then the JSON; each
                    // header object writes through a Span over its own slice of buf.
                    var buf = new byte[SomeIpHeader.Size + MessageHeader.Size + ReconfigHeader.Size + jsonSize];
                    var someIpHeader = new SomeIpHeader
                    {
                        Buffer = new Span<byte>(buf, 0, SomeIpHeader.Size),
                        ServiceId = SomeIpHeader.PrireriaServiceId,
                        StreamType = StreamType,
                        //Apparently message length does not include the first 8 bytes of the SomeIpHeader so: 16-8+12+payload
                        MessageLength = (uint)(MessageHeader.Size + 12 + ReconfigHeader.Size + jsonSize),
                        ClientId = ClientId.Api,
                        Protocol = Protocol.Tcp,
                        InterfaceVersion = 0x01,
                        MessageType = MessageType.RequestNoReturn,
                    };
                    // MessageLength here covers this header, the reconfig header and the JSON;
                    // both timestamps are millisecond Unix time scaled to nanoseconds, and the
                    // publish time is 1 ns later.
                    var messageHeader = new MessageHeader
                    {
                        Buffer = new Span<byte>(buf, SomeIpHeader.Size, MessageHeader.Size),
                        Version = 0x01,
                        StreamType = StreamType,
                        MessageLength = (uint)(MessageHeader.Size + ReconfigHeader.Size + jsonSize),
                        AcquisitionTime = (ulong)(DateTimeOffset.Now.ToUnixTimeMilliseconds() * 1000000), // ns
                        PublishTime = (ulong)(DateTimeOffset.Now.ToUnixTimeMilliseconds() * 1000000 + 1), // ns
                    };
                    // Post-increment gives the first request id 1 and advances the counter for the
                    // next call.
                    var reconfigHeader = new ReconfigHeader
                    {
                        Buffer = new Span<byte>(buf, SomeIpHeader.Size + MessageHeader.Size, ReconfigHeader.Size),
                        RequestId = _nextRequestId++,
                        MessageType = messageType,
                        EncodingType = ReconfigEncodingType.Json,
                        DataSize = (uint)jsonSize
                    };
                    // Encodes the JSON straight into the tail of buf, after the three headers.
                    Encoding.UTF8.GetBytes(json, 0, json.Length, buf, SomeIpHeader.Size + MessageHeader.Size + ReconfigHeader.Size);
                    //Use a wait event to notify request/response. this must be reset prior to Write.
                    _responseReceivedEvent.Reset();
                    // Recorded before the write, so a reply that arrives at once already matches
                    // in OnReceivedPayload.
                    _activeRequestId = reconfigHeader.RequestId;

                    // Debug logging shows at most the first 1024 characters of the request.
                    if (Logger.IsDebugEnabled)
                    {
                        string logJson = (json.Length > 1024) ? json.Substring(0, 1024) + "... (Truncated in log)" : json;
                        Logger.Debug($"Reconfig Request ({_activeRequestId}): " + logJson);
                    }

                    NetSendStream?.Write(buf, 0 /*offset*/, SomeIpHeader.Size + MessageHeader.Size + ReconfigHeader.Size + jsonSize);

                    // With fireAndForget set, the request is written without waiting, and
                    // TriggerScan with an empty string is returned.
                    if (fireAndForget)
                    {
                        ret = new(ReconfigMessageType.TriggerScan, string.Empty);
                    }
                    else
                    {
                        //Block waiting for the event
                        var which = WaitHandle.WaitAny(new WaitHandle[] { _responseReceivedEvent, EventStreamStopped });
                        // WaitAny returns the index of the signaled handle: 0 for the reply event,
                        // 1 for EventStreamStopped.
                        if (which == 1) throw new Exception("Disconnected"); // Client disconnected while waiting for a response.
                        ret = new(_responseType, _jsonResponse);
                    }
                }
                else
                {
                    throw new Exception("No connection");
                }
            }
            catch (Exception ex)
            {
                Stop();
                throw new Exception("Error sending reconfig message: " + ex.Message, ex).Log(null, LogLevel.Error);
            }
            finally
            {
                // Cleared after every attempt, so a late reply is rejected as a mismatch; the
                // mutex is released on the same thread that took it, as Mutex requires.
                _activeRequestId = 0;
                _reentrantGuard.ReleaseMutex();
            }

            //this is a little rough. higher level callers need a json string of the complete response object.
            // so instead of forcing them to deserialize the response string, the payload, then the plugin_reconfig subobject
            // to generically inspect the plugin_reconfig return type, return to the caller a tuple with messageType (same as
            // the 'return type', but available in the header of the response.
            return ret;
        }

        /// <summary>
        /// Reads ReconfigResponseTypeAttribute from the request's runtime type and creates its
        /// ResponseType, passing the reply JSON parsed by ConfigRoot.ParseWithoutDateParsing to the
        /// constructor; throws if the attribute is absent or the object is not a ReconfigResponse.
        /// </summary>
        private static ReconfigResponse ParseResponseObject(ReconfigRequest request, string jsonResponse)
        {
            return Activator.CreateInstance(
               ((request.GetType().GetCustomAttributes(typeof(ReconfigResponseTypeAttribute), false).Cast<ReconfigResponseTypeAttribute>().FirstOrDefault())
               ?? throw new Exception("Could not determine response type for request type " + request.GetType().Name + ".").Log(null, LogLevel.Error))
               .ResponseType,
               Common11.Settings.Config.ConfigRoot.ParseWithoutDateParsing(jsonResponse)) as ReconfigResponse
               ?? throw new Exception("Response type was not derived from ReconfigResponse (programming error?)").Log(null, LogLevel.Error);
        }

        /// <summary>
        /// A reply whose RequestId differs from the active one is only logged, so the waiting
        /// sender keeps waiting.
        /// </summary>
        protected override void OnReceivedPayload(SomeIpHeader ipHeader, MessageHeader msgHeader, Span<byte> payload)
        {
            var reconfigHeader = new ReconfigHeader { Buffer = payload.Slice(0, ReconfigHeader.Size) };
            if (reconfigHeader.RequestId != _activeRequestId)
            {
                Logger.Warn($"Reconfig RequestId/ResponseId mismatch. ({_activeRequestId}!={reconfigHeader.RequestId})");
                return;
            }
            _responseType = reconfigHeader.MessageType;
            // Bytes after the reconfig header are decoded as UTF-8; a payload without the
            // plugin_reconfig prefix returns without setting the event.
            string textPayload = Encoding.UTF8.GetString(payload.Slice(ReconfigHeader.Size));
            if (!textPayload.StartsWith("{\"plugin_reconfig\":")) return;
            int iFirstColon = textPayload.IndexOf(':');
            // Keeps the text after the first colon, minus the last character:
            // {"plugin_reconfig":{"ok":true}} has 31 chars with its colon at index 18, so the
            // substring from 19 of length 31-18-2=11 is {"ok":true}.
            _jsonResponse = textPayload.Substring(iFirstColon + 1, textPayload.Length - iFirstColon - 2);

            if (Logger.IsDebugEnabled)
            {
                string logJson = (_jsonResponse.Length > 1024) ? _jsonResponse.Substring(0, 1024) + "... (Truncated in log)" : _jsonResponse;
                Logger.Debug("Reconfig Response:" + logJson);
            }
            // Set last, after both reply fields are written, so the woken sender reads complete
            // values.
            _responseReceivedEvent.Set();
        }

        /// <summary>
        /// Base disposal runs first, then the send client, the stream and both wait handles are
        /// disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            TcpSendClient?.Dispose();
            NetSendStream?.Dispose();
            _responseReceivedEvent.Dispose();
            _reentrantGuard.Dispose();
        }
    }
}
