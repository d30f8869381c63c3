/*
 * Stands in for a real autocollimator by producing synthetic X/Y readings on a background thread.
 * Connect accepts any port name and always succeeds. StartStreaming then starts a thread that
 * raises ReadingReceived about every 100 ms. StopStreaming or Disconnect joins that thread before
 * returning.
 */
using System;
using System.Threading;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator
{
    internal class Simulator : IAutocollimator, IDisposable
    {
        // reading thread
        private Thread _readingThread;
        /// <summary>
        /// Volatile so the reading thread sees the stop request from StopStreaming without reusing
        /// a cached value.
        /// </summary>
        private volatile bool _stopReading;

        // oscillation parameters
        private const double Amplitude = 0.5; // Amplitude of the oscillation.
        private const double TRate = 0.5;     // Angular rate of the (x,y) rotation in rad/sec.
        private DateTime _streamStart;

        public event EventHandler<AutocollimatorReading> ReadingReceived;
        public event EventHandler OnLostDevice;
        public event EventHandler<string> DiagnosticWarning;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// The port name is ignored: any earlier stream is stopped, and then the simulator reports
        /// itself connected.
        /// </summary>
        public bool Connect(string portName, out string errorMessage)
        {
            Disconnect();
            errorMessage = string.Empty;
            IsConnected = true;
            return IsConnected;
        }

        public void Disconnect()
        {
            StopStreaming();
            IsConnected = false;
        }

        public bool StartStreaming()
        {
            if (!IsConnected)
                return false;

            // Keeps at most one reading thread; calling StartStreaming again restarts the stream
            // and resets its time origin.
            StopStreaming();

            _readingThread = new Thread(ReadingThread)
            {
                IsBackground = true,
                Name = "AutocollimatorSimulator"
            };
            _stopReading = false;
            _readingThread.Start();

            return true;
        }

        public void StopStreaming()
        {
            if (_readingThread != null)
            {
                _stopReading = true;
                _readingThread.Join();
                _readingThread = null;
                _stopReading = false;
            }
        }

        private void ReadingThread()
        {
            // The time origin is set when the thread starts, so each new stream begins at t = 0
            // with X at 0.5 and Y at 0.
            _streamStart = DateTime.Now;
            while (!_stopReading)
            {
                var now = DateTime.Now;
                var t = (now - _streamStart).TotalSeconds * TRate;
                // Frequencies 3 and 4 trace a Lissajous figure within ±0.5. After 2 s, t is 1,
                // giving X ≈ -0.495 and Y ≈ -0.378.
                var x = Amplitude * Math.Cos(3 * t);
                var y = Amplitude * Math.Sin(4 * t);
                // Raised on the reading thread, so handlers that touch the UI must marshal to it
                // themselves.
                ReadingReceived?.Invoke(this, new AutocollimatorReading(x, y, now));
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
