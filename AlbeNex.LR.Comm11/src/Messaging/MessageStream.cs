/*
 * Provides the shared receive side for TCP message streams. A background thread connects to the
 * port of the given StreamType, then repeatedly reads a SomeIpHeader and a MessageHeader and hands
 * each payload to the virtual OnReceivedPayload. Start blocks until the worker connects or fails,
 * turns a failed connect into an exception, and raises OnStreamStarted only on success. Stop and
 * Dispose are virtual so derived streams can tear down extra resources. The worker's own Stop call
 * on exit also reaches those overrides.
 */
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Messaging
{
    internal abstract class MessageStream : IDisposable
    {
        public event EventHandler<EventArgs>? OnStreamStarted;
        public event EventHandler<EventArgs>? OnStreamStopped;
        public IPAddress Address { get; }
        public StreamType StreamType { get; }
        public int Port => StreamTypeHelper.GetPort(StreamType);
        private TcpClient? TcpClient { get; set; }
        protected NetworkStream? NetStream { get; set; }
        protected ManualResetEvent EventStreamStarted { get; }
        protected ManualResetEvent EventStreamStopped { get; }
        protected ILog Logger;

        protected MessageStream(IPAddress address, StreamType streamType)
        {
            Address = address;
            StreamType = streamType;
            EventStreamStarted = new ManualResetEvent(false);
            EventStreamStopped = new ManualResetEvent(false);
            Logger = LogManager.GetLogger();
        }
        public bool IsStarted() => EventStreamStarted.WaitOne(0);
        public bool IsStopped() => EventStreamStopped.WaitOne(0);
        /// <summary>
        /// Lets callers wait for the worker to end, for example alongside their own events in
        /// WaitHandle.WaitAny.
        /// </summary>
        public WaitHandle StreamStoppedWaitHandle => EventStreamStopped;
        public bool IsRunning() => IsStarted() && !IsStopped();
        private Thread? WorkerThread { get; set; }
        private Exception? ThreadException { get; set; }
        public virtual void Start()
        {
            if (IsRunning())
            {
                throw new Exception("Already running");
            }
            try
            {
                EventStreamStarted.Reset();
                EventStreamStopped.Reset();
                WorkerThread =
                    new Thread(ReceiveStream) { IsBackground = true, Name = $"{StreamType} Stream" };
                ThreadException = null;
                WorkerThread.Start();
                // The worker sets ThreadException before EventStreamStopped, so a failed connect
                // is visible once this returns.
                WaitHandle.WaitAny([EventStreamStarted, EventStreamStopped]);
                if (ThreadException != null)
                {
                    throw new Exception("Unable to connect: " + ThreadException.Message, ThreadException);
                }
                OnStreamStarted?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // Stop is virtual, so a derived override's cleanup also runs on this failure path.
                Stop();
                throw ex.Log();
            }
        }
        public virtual void Stop()
        {
            NetStream?.Close();
            TcpClient?.Close();
            NetStream = null;
            TcpClient = null;
            // Raised on every Stop call, including the worker's own call on exit and the cleanup
            // after a failed Start. Handlers can therefore see it more than once per session.
            OnStreamStopped?.Invoke(this, EventArgs.Empty);
            // Reached when the worker's finally block calls Stop, where joining itself would never
            // return.
            if (Thread.CurrentThread == WorkerThread) return;
            if (WorkerThread is { IsAlive: true })
            {
                WorkerThread.Join(); // Make sure the server has actually quit.
            }
            WorkerThread = null;
        }
        internal bool IsStreaming => NetStream != null;

        /// <summary>
        /// Fills the whole span or throws, because Read can return short counts and zero means the
        /// peer closed. An empty span returns at once.
        /// </summary>
        private void ReadBytes(Span<byte> buffer)
        {
            int num = 0;
            while (num < buffer.Length)
            {
                int read = NetStream!.Read(buffer[num..buffer.Length]);
                if (read == 0)
                    throw new EndOfStreamException("Connection closed by remote host");
                num += read;
            }
        }

        private void ReceiveStream()
        {
            try
            {
                TcpClient = new TcpClient();
                TcpClient.Connect(Address, Port);
                NetStream = TcpClient.GetStream();
                EventStreamStarted.Set();
                // Both headers share one buffer, and the two header views stay bound to their
                // slices, so each ReadBytes call refreshes them in place.
                int total_header_size = SomeIpHeader.Size + MessageHeader.Size;
                byte[] tempBufferHeader = new byte[total_header_size];
                Span<byte> spanBufferHeader = new Span<byte>(tempBufferHeader);
                byte[] tempBufferPayload = [];
                Span<byte> spanBufferPayload = new Span<byte>(tempBufferPayload);
                SomeIpHeader ipHeader = new SomeIpHeader(spanBufferHeader[..SomeIpHeader.Size]);
                MessageHeader msgHeader = new MessageHeader(spanBufferHeader[SomeIpHeader.Size..total_header_size]);
                while (true)
                {
                    ReadBytes(spanBufferHeader);

                    // MessageLength counts the message header plus payload but not the
                    // SomeIpHeader, so MessageHeader.Size + 40 gives a 40-byte payload. The
                    // checked cast throws for lengths above int.MaxValue.
                    int payload_size = checked((int)(msgHeader.MessageLength) - MessageHeader.Size);
                    if (payload_size < 0)
                        throw new InvalidDataException("Message length is shorter than the message header");
                    // The payload buffer grows to the largest message seen and is reused, so only
                    // its first payload_size bytes belong to this message.
                    if (tempBufferPayload.Length < payload_size)
                    {
                        tempBufferPayload = new byte[payload_size];
                        spanBufferPayload = new Span<byte>(tempBufferPayload);
                    }

                    ReadBytes(spanBufferPayload[..payload_size]);

                    OnReceivedPayload(ipHeader, msgHeader, spanBufferPayload[..payload_size]);
                }
            }
            catch (IOException ex)
            {
                // An inner SocketException, when present, supplies the error code for the log.
                var socketEx = ex.InnerException as SocketException;
                if (socketEx != null)
                {
                    Logger.Warn($"[{StreamType}]: Socket error {socketEx.ErrorCode}");
                }
                else
                {
                    Logger.Warn($"[{StreamType}]: IO Error receiving stream");
                }
                ex.Log();
                ThreadException = ex;
            }
            catch (Exception ex)
            {
                Logger.Warn($"[{StreamType}]: Error receiving stream");
                ex.Log();
                ThreadException = ex;
            }
            finally
            {
                // Stop runs before EventStreamStopped is set, so anything woken by that event
                // finds the connection already closed.
                Stop();
                EventStreamStopped.Set();
            }
        }

        /// <summary>
        /// Runs on the worker thread for each message. The payload span points into the reused
        /// buffer and is overwritten by the next message. An exception thrown here ends the stream.
        /// </summary>
        protected virtual void OnReceivedPayload(SomeIpHeader ipHeader, MessageHeader msgHeader, Span<byte> payload)
        {
            Trace.WriteLine($"Received payload of type {ipHeader.StreamType} of size {payload.Length} (seq {ipHeader.SequenceId}).");
        }

        /// <summary>
        /// Clean up from the destructor.
        /// </summary>
        public virtual void Dispose()
        {
            // comm cleanup
            TcpClient?.Dispose();
            // Disposing the client and stream breaks a blocking Read, and the worker then exits
            // through its finally. The join lets that finish before the events it sets are
            // disposed.
            NetStream?.Dispose();
            var worker = WorkerThread;
            if (worker is { IsAlive: true } && Thread.CurrentThread != worker)
            {
                worker.Join();
            }
            EventStreamStarted.Dispose();
            EventStreamStopped.Dispose();
        }
    }
}
