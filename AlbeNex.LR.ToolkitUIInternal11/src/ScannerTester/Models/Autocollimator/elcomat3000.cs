/*
 * Reads X/Y angle pairs from an Elcomat3000 autocollimator over a serial port and publishes them
 * as ReadingReceived events. Connect checks that the port exists, opens it at 19200 baud, 8N1,
 * with a 500 ms read timeout, and sends a start command. StartStreaming then runs a background
 * thread that scans the byte stream for a fixed header, reads the X and Y fields, parses them and
 * raises the event. Malformed data goes out through a throttled DiagnosticWarning, and repeated
 * timeouts through a single no-data warning. A closed or failed port raises one OnLostDevice and
 * ends the thread. StopStreaming and Disconnect join the thread before the port is released.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Threading;

using Common = AlbeNex.LR.Common11;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator
{
    internal class Elcomat3000 : IAutocollimator, IDisposable
    {
        /// <summary>
        /// The longest field text accepted. The same value is the byte that appears twice in the
        /// message header and the byte that ends the X field.
        /// </summary>
        private const int MaxFieldLength = 32;

        // port for the device
        private SerialPort _serialPort;

        // device lost flag
        private bool _lostDevice;

        // reading thread    
        private Thread _readingThread;
        /// <summary>
        /// Volatile so the reading thread sees the stop request from StopStreaming between reads.
        /// </summary>
        private volatile bool _stopReading;

        private static readonly Common.ILog Log = AlbeNex.LR.Common11.LogManager.GetLogger(typeof(Elcomat3000));

        /// <summary>
        /// Consecutive read timeouts needed before the no-data warning; with the 500 ms read
        /// timeout that is about 2.5 s of silence.
        /// </summary>
        private const int NoDataTimeoutThreshold = 5;

        private int _consecutiveTimeouts;
        /// <summary>
        /// Limits the no-data warning to one per silent stretch. A good reading clears it along
        /// with the timeout count.
        /// </summary>
        private bool _noDataWarningFired;

        public event EventHandler<AutocollimatorReading> ReadingReceived;
        public event EventHandler OnLostDevice;
        public event EventHandler<string> DiagnosticWarning;

        public bool IsConnected { get; private set; }

        public bool Connect(string port, out string errorMessage)
        {
            // First, close if we are already connected
            Disconnect();

            errorMessage = string.Empty;
            // Reset for each connection so a new port can raise OnLostDevice again.
            _lostDevice = false;

            // Do we have this port?
            string[] ports = SerialPort.GetPortNames();
            // The error lists the available ports, or "(none)" when the system reports none.
            if (!ports.Contains(port))
            {
                errorMessage = $"Port {port} not found. Available: {string.Join(", ", ports.Length > 0 ? ports : new[] { "(none)" })}";
                Log.Warn(errorMessage);
                return false;
            }

            // Try to open the port
            IsConnected = OpenPort(port, out errorMessage);
            // On failure, Disconnect disposes the half-opened port and leaves IsConnected false.
            if (!IsConnected)
                Disconnect();
            else
                Log.InfoFormat("Connected to Elcomat3000 on {0}", port);

            return IsConnected;
        }

        public bool StartStreaming()
        {
            if (!IsConnected)
                return false;

            // Stops any earlier thread so only one reader uses the port.
            StopStreaming();

            _readingThread = new Thread(ReadingThread)
            {
                IsBackground = true,
                Name = "Elcomat3000Communication"
            };

            _stopReading = false;
            _readingThread.Start();
            Log.Info("Elcomat3000 streaming started");
            return true;
        }

        public void StopStreaming()
        {
            if (_readingThread is null)
                return;

            _stopReading = true;
            // Blocks until the thread leaves its loop. The flag is checked once per pass, after a
            // message, a header mismatch or a read timeout.
            _readingThread.Join();
            _readingThread = null;
            _stopReading = false;
            Log.Info("Elcomat3000 streaming stopped");
        }

        // Disconnect from the device
        public void Disconnect()
        {
            // stop the thread if it's running
            StopStreaming();

            // A close error is logged, but the port is still disposed and the state reset.
            if (_serialPort is { IsOpen: true })
            {
                try
                {
                    _serialPort.Close();
                }
                catch (Exception ex)
                {
                    Log.Warn("Exception closing serial port", ex);
                }
            }

            _serialPort?.Dispose();
            _serialPort = null;
            IsConnected = false;
            Log.Info("Elcomat3000 disconnected");
        }

        /// <summary>
        /// Starts at MinValue so the first parse warning is always reported.
        /// </summary>
        private DateTime _lastParseWarning = DateTime.MinValue;

        /// <summary>
        /// Raises DiagnosticWarning at most once every 30 seconds to avoid
        /// flooding the UI with repeated messages from a noisy data stream.
        /// </summary>
        private void WarnParseProblem(string message)
        {
            // Warnings within 30 s of the last reported one are dropped, not queued, so only the
            // first message of a burst reaches the log and the event.
            if ((DateTime.Now - _lastParseWarning).TotalSeconds < 30.0)
                return;
            _lastParseWarning = DateTime.Now;
            Log.Warn($"Elcomat3000: {message}");
            DiagnosticWarning?.Invoke(this, $"Elcomat3000: {message}");
        }

        // Connect to the specified port.
        private bool OpenPort(string portName, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Create the serial port
            _serialPort = new SerialPort(portName, 19200, Parity.None, 8, StopBits.One)
            {
                ReadTimeout = 500 // Half a second
            };

            // Open it
            try
            {
                // If opening fails, _serialPort stays assigned, and the Disconnect call in Connect
                // disposes it.
                _serialPort.Open();
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to open {portName}: {ex.Message}";
                Log.Error($"Failed to open {portName}: {ex.Message}", ex);
                return false;
            }

            // start message to put device in transmitting state so that when
            // we start our read thread it will work
            return StartElcomat(out errorMessage);
        }

        private bool StartElcomat(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The start command is the character 'A' followed by the byte 0x0D.
            var buff = new byte[2] { (byte)'A', 0x0D };

            try
            {
                // Returns true even with no port, because the null-conditional skips the write.
                _serialPort?.Write(buff, 0, 2);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to send start command: {ex.Message}";
                Log.Error($"Failed to send start command: {ex.Message}", ex);
                return false;
            }
        }

        // This is the reading thread
        private void ReadingThread()
        {
            try
            {
                // Drops stale bytes so parsing starts on fresh data; any error here is ignored.
                _serialPort?.DiscardInBuffer();
            }
            catch { }

            // maybe the device wasn't streaming when we connected
            if (_serialPort?.BytesToRead <= 0)
            {
                // When no bytes are pending after the discard, the start command is sent again. If
                // that write fails, the thread ends without raising any event.
                if (!StartElcomat(out string errorMessage))
                {
                    Log.ErrorFormat("Elcomat3000 ReadingThread: could not start device: {0}", errorMessage);
                    return;
                }
            }

            // Counters start clean for each streaming session.
            _consecutiveTimeouts = 0;
            _noDataWarningFired = false;

            while (!_stopReading)
            {
                // Each message must begin with the six header bytes '3', MaxFieldLength, '0', '0',
                // '3', MaxFieldLength. Any mismatch restarts the loop at the next byte, so the
                // reader resynchronises after noise or a partial message.
                try
                {
                    // X field
                    if (_serialPort?.ReadByte() != '3')
                        continue;
                    if (_serialPort?.ReadByte() != MaxFieldLength)
                        continue;
                    if (_serialPort?.ReadByte() != '0')
                        continue;
                    if (_serialPort?.ReadByte() != '0')
                        continue;
                    if (_serialPort?.ReadByte() != '3')
                        continue;
                    if (_serialPort?.ReadByte() != MaxFieldLength)
                        continue;

                    // The X text runs up to the next MaxFieldLength byte and the Y text up to
                    // 0x0D. Bytes of a rejected field stay consumed, and the next pass searches
                    // for a new header.
                    if (!TryReadField(MaxFieldLength, out string xStrRaw))
                    {
                        WarnParseProblem("Malformed message — X field too long or missing delimiter");
                        continue;
                    }

                    // Y field
                    if (!TryReadField(0x0D, out string yStrRaw))
                    {
                        WarnParseProblem("Malformed message — Y field too long or missing delimiter");
                        continue;
                    }

                    // Invariant culture keeps '.' as the decimal separator whatever the machine's
                    // regional settings.
                    if (!double.TryParse(xStrRaw, NumberStyles.Float, CultureInfo.InvariantCulture, out double x))
                    {
                        Log.DebugFormat("Elcomat3000: failed to parse X value '{0}'", xStrRaw);
                        WarnParseProblem($"Failed to parse X value '{xStrRaw}'");
                        continue;
                    }
                    if (!double.TryParse(yStrRaw, NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                    {
                        Log.DebugFormat("Elcomat3000: failed to parse Y value '{0}'", yStrRaw);
                        WarnParseProblem($"Failed to parse Y value '{yStrRaw}'");
                        continue;
                    }
                    // Raised on the reading thread and stamped with the local receive time, so
                    // handlers must marshal to the UI themselves.
                    ReadingReceived?.Invoke(this, new AutocollimatorReading(x, y, DateTime.Now));
                    // Any good reading resets the silence tracking, so a later gap can warn again.
                    _consecutiveTimeouts = 0;
                    _noDataWarningFired = false;
                }
                catch (TimeoutException)
                {
                    Log.Debug("Elcomat3000: read timeout (no data from device)");
                    // Timeouts are counted only until the warning fires; after that they are only
                    // logged at debug level.
                    if (!_noDataWarningFired)
                    {
                        _consecutiveTimeouts++;
                        if (_consecutiveTimeouts >= NoDataTimeoutThreshold)
                        {
                            _noDataWarningFired = true;
                            const string msg = "No data received from Elcomat3000 — check device connection and streaming state";
                            Log.Warn(msg);
                            DiagnosticWarning?.Invoke(this, msg);
                        }
                    }
                }
                catch (InvalidOperationException ex)
                {
                    // A port failure raises OnLostDevice at most once per connection and ends the
                    // loop, but the port stays open and IsConnected stays true until Disconnect.
                    if (!_lostDevice)
                    {
                        _lostDevice = true;
                        Log.Error("Elcomat3000: device lost (port closed unexpectedly)", ex);
                        OnLostDevice?.Invoke(this, EventArgs.Empty);
                    }
                    break;
                }
                catch (System.IO.IOException ex)
                {
                    // I/O failures get the same once-only handling as the case above.
                    if (!_lostDevice)
                    {
                        _lostDevice = true;
                        Log.Error("Elcomat3000: device lost (physically disconnected)", ex);
                        OnLostDevice?.Invoke(this, EventArgs.Empty);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Reads bytes from the serial port until <paramref name="delimiter"/> is found.
        /// Returns false if the accumulated string exceeds <see cref="MaxFieldLength"/>
        /// (indicating a corrupt or misaligned message).
        /// </summary>
        private bool TryReadField(int delimiter, out string value)
        {
            value = string.Empty;
            // With no port, the delimiter itself is returned, so the field ends at once as empty.
            int ch = _serialPort?.ReadByte() ?? delimiter;
            while (ch != delimiter)
            {
                value += (char)ch;
                // Up to MaxFieldLength characters are accepted. For example, "12.345" followed by
                // the delimiter returns true, while a 33rd character before the delimiter returns
                // false.
                if (value.Length > MaxFieldLength)
                    return false;   // no delimiter found — abort
                ch = _serialPort?.ReadByte() ?? delimiter;
            }
            return true;
        }

        /// <summary>
        /// Disposing is the same as Disconnect, so the thread is joined and the port closed.
        /// </summary>
        public void Dispose() => Disconnect();
    }
}
