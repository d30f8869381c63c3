/*
 * Connects over TCP to the debug FIFO port at a chosen address and hands each received block of
 * raw samples to OnStreamData subscribers. Start launches a background thread running
 * ReceiveStream, then blocks until that thread has either connected (EventStreamStarted) or failed
 * (EventStreamStopped). Each message is a 32-byte header, read through DebugFifoStreamHeader,
 * followed by a payload of 32-bit integers whose length the header sets. Stop closes the socket to
 * break the worker's blocking read. The worker also calls Stop when its loop ends, so either side
 * can end a session.
 */
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Buffers.Binary;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;  // this is needed for `ScopedTimer`

namespace AlbeNex.LR.Comm11.Messaging
{
    // define the FIFO header struct, which forms the start of the data sent to the server
    internal ref struct DebugFifoStreamHeader(Span<byte> buffer)
    {
        /// <summary>
        /// Every accessor reads or writes little-endian at a fixed offset in this span. The init
        /// setters write straight into it, so setting them in an object initializer encodes a
        /// header.
        /// </summary>
        public Span<byte> Buffer { get; init; } = buffer;

        public DebugFifoMode Mode
        {
            get => (DebugFifoMode)BinaryPrimitives.ReadUInt32LittleEndian(Buffer[..4]);
            init => BinaryPrimitives.WriteUInt32LittleEndian(Buffer[..4], (uint)value);
        }
        public uint DataSize
        {
            get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer[4..8]);
            init => BinaryPrimitives.WriteUInt32LittleEndian(Buffer[4..8], value);
        }
        public uint EntrySize
        {
            get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer[8..12]);
            init => BinaryPrimitives.WriteUInt32LittleEndian(Buffer[8..12], value);
        }
        public uint AxesCount
        {
            get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer[12..16]);
            init => BinaryPrimitives.WriteUInt32LittleEndian(Buffer[12..16], value);
        }
        public uint SequenceId
        {
            get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer[16..20]);
            init => BinaryPrimitives.WriteUInt32LittleEndian(Buffer[16..20], value);
        }
        /// <summary>
        /// Full header length on the wire. The accessors above use only bytes 0 to 19, and
        /// ReceiveStream reads all 32 bytes before decoding.
        /// </summary>
        public const int Size = 32;

    }

    /// <summary>
    /// Represents a debug data stream containing raw (unprocessed) samples.
    /// </summary>
    internal class DebugFifoStream : IDisposable
    {
        /// <summary>
        /// Set by Start before the worker starts, so the thread connects to the address of the
        /// current call.
        /// </summary>
        private IPAddress Address { get; set; } = IPAddress.Loopback;
        private int Port => StreamTypeHelper.GetPort(StreamType);
        private StreamType StreamType { get; } = StreamType.DebugFifo;
        private TcpClient? TcpClient { get; set; }
        private NetworkStream? NetStream { get; set; }
        /// <summary>
        /// Manual-reset pair: Started is set once connected and Stopped once the worker ends.
        /// IsRunning is true only between the two, and Start resets both.
        /// </summary>
        private ManualResetEvent EventStreamStarted { get; } = new(false);
        private ManualResetEvent EventStreamStopped { get; } = new(false);

        private readonly ILog _logger = LogManager.GetLogger();

        private bool IsStarted() => EventStreamStarted.WaitOne(0);
        private bool IsStopped() => EventStreamStopped.WaitOne(0);
        private bool IsRunning() => IsStarted() && !IsStopped();
        private Thread? WorkerThread { get; set; }
        /// <summary>
        /// Written by the worker when it fails and read by Start after its wait. This is how a
        /// connection failure becomes an exception on the caller's thread.
        /// </summary>
        private Exception? ThreadException { get; set; }

        // define the callback prototype and the event it is linked to
        public delegate void OnStreamDataCallback(DebugFifoStreamHeader header, Span<int> payload);
        /// <summary>
        /// Raised on the worker thread. The header and payload are views over buffers that the next
        /// message overwrites, so a handler must copy any data it keeps.
        /// </summary>
        public event OnStreamDataCallback? OnStreamData;

        public void Start(IPAddress address)
        {
            using (LogManager.GetLogger().ScopedTimer())
                if (IsRunning())
                {
                    // Thrown outside the try, so a second Start leaves the running session
                    // untouched.
                    throw new Exception("Already running");
                }
                else
                {
                    try
                    {
                        Address = address;
                        EventStreamStarted.Reset();
                        EventStreamStopped.Reset();
                        WorkerThread =
                            new Thread(ReceiveStream) { IsBackground = true, Name = "DebugFifoStream" };
                        ThreadException = null;
                        WorkerThread.Start(); // ReceiveStream is now called as the execution function
                        // Returns once the worker has connected or has already failed. On failure,
                        // ThreadException is set before EventStreamStopped, so the check below
                        // sees it.
                        WaitHandle.WaitAny([EventStreamStarted, EventStreamStopped]);
                        if (ThreadException != null)
                        {
                            throw new Exception("Unable to connect: " + ThreadException.Message, ThreadException);
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log(
                            "Error starting DebugFifoStream. Going to clean up and then re-throw the exception.");
                        // Stop closes any half-open socket and joins the worker before the
                        // exception propagates.
                        Stop();
                        throw;
                    }
                }
        }
        public void Stop()
        {
            using (LogManager.GetLogger().ScopedTimer())
                try
                {
                    // Closing the stream makes a blocking Read on the worker thread fail, which
                    // ends its loop.
                    NetStream?.Close();
                    TcpClient?.Close();
                    // The worker calls Stop from its own finally, and joining itself would never
                    // return. The finally block below still disposes and clears the socket.
                    if (Thread.CurrentThread == WorkerThread) return;
                    if (WorkerThread is { IsAlive: true })
                    {
                        WorkerThread.Join(); // Make sure the server has actually quit.
                    }

                    WorkerThread = null;
                }
                catch (Exception ex)
                {
                    ex.Dismiss("DebugFifoStream.Stop error.");
                }
                finally
                {
                    NetStream?.Dispose();
                    TcpClient?.Dispose();
                    NetStream = null;
                    TcpClient = null;
                }
        }
        /// <summary>
        /// True from a successful connect until Stop clears NetStream.
        /// </summary>
        internal bool IsStreaming => NetStream != null;

        private void ReceiveStream()
        {
            try
            {
                TcpClient = new TcpClient();
                TcpClient.Connect(Address, Port);
                NetStream = TcpClient.GetStream();
                EventStreamStarted.Set();
                // The header buffer is allocated once and the header struct stays bound to it, so
                // each header read refreshes fifoStreamHeader in place.
                byte[] tempBufferHeader = new byte[DebugFifoStreamHeader.Size];
                Span<byte> spanBufferHeader = new Span<byte>(tempBufferHeader);
                // Starts empty and is replaced only when a message needs more room; it never
                // shrinks.
                byte[] tempBufferData = [];
                Span<byte> spanBufferData = new Span<byte>(tempBufferData);
                var fifoStreamHeader = new DebugFifoStreamHeader(spanBufferHeader[..DebugFifoStreamHeader.Size]);
                while (true)
                {
                    int num = 0;
                    // Read may return fewer bytes than asked, so this loops until all 32 bytes are
                    // in. A return of zero means the peer closed.
                    while (num < DebugFifoStreamHeader.Size)
                    {
                        int read = NetStream!.Read(spanBufferHeader[num..DebugFifoStreamHeader.Size]);
                        if (read == 0)
                            throw new EndOfStreamException("Connection closed by remote host");
                        num += read;
                    }
                    // Four bytes per int for every data, entry and axis combination. For example,
                    // DataSize 100, EntrySize 2 and AxesCount 3 give 600 ints, or 2400 bytes. The
                    // checked context turns an overflowing product, or a total above int.MaxValue,
                    // into an OverflowException that ends the stream.
                    int raw_count = checked(4 * (int)(fifoStreamHeader.DataSize * fifoStreamHeader.EntrySize * fifoStreamHeader.AxesCount));
                    if (tempBufferData.Length < raw_count)
                    {
                        tempBufferData = new byte[raw_count];
                        spanBufferData = new Span<byte>(tempBufferData);
                    }
                    int num2 = 0;
                    while (num2 < raw_count)
                    {
                        int read = NetStream!.Read(spanBufferData[num2..raw_count]);
                        if (read == 0)
                            throw new EndOfStreamException("Connection closed by remote host");
                        num2 += read;
                    }
                    // Only the first raw_count bytes are passed, since the buffer may still be
                    // larger from an earlier message. The ints are reinterpreted in the machine's
                    // byte order, not decoded as little-endian like the header.
                    OnStreamData?.Invoke(fifoStreamHeader, MemoryMarshal.Cast<byte, int>(spanBufferData[..raw_count]));
                }
            }
            catch (Exception ex)
            {
                 // Every failure lands here and is kept for Start, including the Read error caused
                 // by Stop closing the socket.
                 _logger.Warn($"[{StreamType}]: Error receiving stream");
                ex.Log();
                ThreadException = ex;
            }
            finally
            {
                // Stop runs before EventStreamStopped is set, so a Start waiting on that event
                // finds the socket already cleaned up.
                Stop();
                EventStreamStopped.Set();
            }
        }

        /// <summary>
        /// Clean up from the destructor.
        /// </summary>
        public void Dispose()
        {
            // comm cleanup
            Stop();
            TcpClient?.Dispose();
            NetStream?.Dispose();
            // The events are disposed only after Stop has joined the worker that sets them.
            EventStreamStarted.Dispose();
            EventStreamStopped.Dispose();
        }
    }
}
