using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.Common11.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace AlbeNex.LR.Comm11.Operations
{
    /// <summary>
    /// Executes a LogTelemetryRequest for a fixed duration and logs interpolator telemetry data to a CSV file.
    /// </summary>
    /// <remarks>This class is responsible for initiating telemetry logging, monitoring for interpolator-specific data, 
    /// and writing it to a CSV file in the LR data logs directory. It ensures that only one operation  runs at a time 
    /// and logs its progress.</remarks>
    internal class InterpolatorLogOperation
    {
        /// <summary>
        /// Keys are fixed from the first interpolator callback of a run; later packets must carry
        /// every one of them or the callback throws and that packet is dropped.
        /// </summary>
        private List<string> _keysReceived;
        private string _filename;

        [DebuggerStepThrough]
        public InterpolatorLogOperation(Controller controller, TimeSpan duration)
        {
            Controller = controller;
            Duration = duration;
            _keysReceived = [];
            _filename = string.Empty;
        }

        public Controller Controller { get; }
        public TimeSpan Duration { get; }

        /// <summary>
        /// Static, so the single-run guard covers every instance and every controller, not just
        /// this one. The check and set are not atomic.
        /// </summary>
        private static bool Running { get; set; } = false;

        /// <summary>
        /// Built fresh on every read, so it is read once per run, on the first interpolator packet,
        /// and held in _filename.
        /// </summary>
        public string NewInterpolatorFileName => PathHelper.LrLogFileNameWithDate("InterpolatorTelemetry", ".csv", PathHelper.LrFilePath.LRDataLogs, HostName: Controller.HostName);
        
        public async Task ExecuteAsync()
        {
            bool started = false;
            try
            {
                var log = LogManager.GetLogger();

                if (Running)
                {
                    log.InfoFormat("InterpolatorLog already running");
                    return;
                }
                else
                {
                    Running = true;
                    started = true;
                    // Emptying the list makes the next interpolator packet take the setup path, so
                    // each run gets its own file and header.
                    _keysReceived.Clear();

                    log.InfoFormat($"Starting InterpolatorLog for to run for {Duration}");

                    Controller.OnTelemetryData += Controller_OnTelemetryData;
                    await Task.Delay(Duration);
                    // Unsubscribing here stops logging as soon as the delay ends; the finally
                    // repeats it for the error path, and removing a handler twice does nothing.
                    Controller.OnTelemetryData -= Controller_OnTelemetryData;

                    log.InfoFormat($"Stopping InterpolatorLog");
                    return;
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Error executing InterpolatorLogOperation", LogLevel.Error);
            }
            finally
            {
                // Also reached on the early return when a run is already active; only the caller
                // that started the run unsubscribes and clears the flag.
                if (started)
                {
                    Controller.OnTelemetryData -= Controller_OnTelemetryData;
                    Running = false;
                }
            }
        }

        private void Controller_OnTelemetryData(object? sender, DataEventArgs<TelemetryData> e)
        {
            try
            {
                TelemetryData data = e.Data;

                // Telemetry from every node arrives on this event; only the node named
                // "interpolator" is logged.
                if (data.NodeName != "interpolator")
                    return;

                //setup list of needed keys and filename if this is our first callback
                if (_keysReceived.Count == 0)
                {
                    _filename = NewInterpolatorFileName;
                    // Only double-array entries of exactly 4095 samples become columns. If none
                    // qualify, the list stays empty, so the next packet goes through setup again
                    // and writes a fresh header.
                    _keysReceived = data.Entries
                        .Where(k => k.Value.ValueCase == TelemetryEntry.ValueOneofCase.DoublesVal)
                        .Where(k => k.Value.DoublesVal.Array.Count == 4095)
                        .Select(k => k.Key).ToList();

                    // WriteAllText replaces any existing file of the same name, so the header is
                    // always the first line.
                    File.WriteAllText(_filename, string.Join(",", _keysReceived) + "\n");
                }

                //fail if expected data keys aren't present, this can happen if the command is already running and started 
                //fetching data before this command could send is request
                Dictionary<string, string[]> vals = [];
                foreach (string name in _keysReceived)
                {
                    // "R" with the invariant culture gives round-trippable values with '.'
                    // decimals, so a comma never splits a value.
                    vals[name] = data.Entries.First(k => k.Key == name).Value.DoublesVal.Array.Select(v => v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                }
                // Reached when no key qualified; nothing is written beyond the header.
                if (vals.Count == 0)
                    return;

                // Row count comes from the first column's length; all columns were chosen at 4095,
                // so this is 4095 rows per packet, one value per key in header order.
                var strings = Enumerable.Range(0, vals.First().Value.Length).Select(idx => string.Join(",", _keysReceived.Select(k => vals[k][idx]))).ToArray();
                File.AppendAllLines(_filename, strings);
            }
            catch(Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Error logging Interpolator telemetry.", LogLevel.Error);
            }
        }
    }
}
