using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Comm11.Operations;

/// <summary>
/// Track progress for the flip test.
/// </summary>
internal struct FlipTestStatus
{
    /// <summary>
    /// Lock for this class
    /// </summary>
    private readonly object _lock = new object();

    /// <summary>
    /// Gets or sets the name of the device associated with the current context.
    /// May be set by a Controller.
    /// </summary>
    public string DeviceName { readonly get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the radius of the tooling ball reported by the tracker.
    /// May be set by a Controller.
    /// </summary>
    public double ToolingBallRadius { readonly get; set; } = double.NaN;

    /// <summary>
    /// Measurement from the front measurement
    /// May be set by <c>Controller</c>.
    /// </summary>
    public AzElRangeQuality FrontMeasurement { readonly get; set; } = AzElRangeQuality.Invalid;

    /// <summary>
    /// If true, the front measurement failed
    /// May be set by a Controller.
    /// </summary>
    public bool FrontMeasurementError { readonly get; set; } = false;

    /// <summary>
    /// Measurement from the back measurement
    /// May be set by a Controller.
    /// </summary>
    public AzElRangeQuality BackMeasurement { readonly get; set; } = AzElRangeQuality.Invalid;

    /// <summary>
    /// If true, the back measurement failed
    /// May be set by a Controller.
    /// </summary>
    public bool BackMeasurementError { readonly get; set; } = false;

    /// <summary>
    /// Difference between the back and front measurements
    /// May be set by a Controller.
    /// </summary>
    public AzElRange DifferenceMeasurement { readonly get; set; } = AzElRange.Invalid;

    /// <summary>
    /// Controls whether the flip test operation is currently in progress.
    /// May be set by a Controller.
    /// </summary>
    public bool FlipTestRunning { readonly get; set; } = false;

    /// <summary>
    /// True if the flip test completed successfully and the returned measurement is valid (not NaN).
    ///
    /// Set in the struct by the Controller.
    /// </summary>
    public bool FlipTestSuccessful { readonly get; set; } = false;

    /// <summary>
    /// Set in the struct by the Controller.
    /// </summary>
    /// <remarks>This is when rl_fail_recovery should be enabled by the client</remarks>
    public bool AllowBackSightRetry { readonly get; set; } = false;

    /// <summary>
    /// The most recent error message returned from the flip test, if any.
    ///
    /// Set in the struct by the Controller.
    /// </summary>
    public string LastError { readonly get; set; } = string.Empty;

    /// <summary>
    /// Controls whether the tracker's elevation vertical angle offset is updated
    /// by the flip test. Generally you want to disable this if the tracker can't 
    /// clear the battery or elevation axis for the flip test.
    ///
    /// Set in the struct by the Controller.
    /// </summary>
    public bool ElOffsetUpdated { readonly get; set; } = false;

    /// <summary>
    /// The resulting new elevation vertical angle offset
    ///
    /// Set in the struct by the Controller.
    /// </summary>
    public double ElOffsetNewValue { readonly get; set; } = double.NaN;

    /// <summary>
    /// Gets the exact time when the flip test was started.
    /// </summary>
    public DateTime StartTime { readonly get; set; }

    /// <summary>
    /// Gets the exact time when the flip test ended.
    /// </summary>
    public DateTime EndTime { readonly get; set; }

    /// <summary>
    /// Gets the total elapsed time for the flip test.
    /// </summary>
    public TimeSpan ElapsedTime { readonly get; set; }

    /// <summary>
    /// Gets the list of log messages.
    /// </summary>
    public List<LogEntry> LogMessages { readonly get; set; } = new List<LogEntry>();

    /// <summary>
    /// An explicit parameterless constructor is needed so the field initializers, including the
    /// lock and log list, run; default(FlipTestStatus) leaves them null.
    /// </summary>
    public FlipTestStatus()
    {
    }

    /// <summary>
    /// Make a copy of the given FlipTestStatus, performing copies of the <c>LogMessages</c>
    /// collection.
    /// </summary>
    public FlipTestStatus(FlipTestStatus update)
    {
        // Lock `update` for the duration
        lock (update._lock)
        {
            // Only the source's lock is taken; this copy's fields are assigned without locking its
            // own new lock object.
            DeviceName = update.DeviceName;
            ToolingBallRadius = update.ToolingBallRadius;
            FrontMeasurement = update.FrontMeasurement;
            FrontMeasurementError = update.FrontMeasurementError;
            BackMeasurement = update.BackMeasurement;
            BackMeasurementError = update.BackMeasurementError;
            DifferenceMeasurement = update.DifferenceMeasurement;
            FlipTestRunning = update.FlipTestRunning;
            FlipTestSuccessful = update.FlipTestSuccessful;
            AllowBackSightRetry = update.AllowBackSightRetry;
            LastError = update.LastError;
            ElOffsetUpdated = update.ElOffsetUpdated;
            ElOffsetNewValue = update.ElOffsetNewValue;
            StartTime = update.StartTime;
            EndTime = update.EndTime;
            ElapsedTime = update.ElapsedTime;
            // Log entries are rebuilt one by one into this copy's own new list, so later additions
            // to the source list do not appear in the copy.
            LogMessages.AddRange(update.LogMessages.Select(e => new LogEntry(e)));
        }
    }

    /// <summary>
    /// Enqueue a log message along with its severity level. Same interface as <see cref="Common11.ILogger" />.
    /// Generally to be called by the Controller.
    /// </summary>
    public void AddLogMessage(string message, LogLevel level = LogLevel.Info)
    {
        // Copies of this struct share the same lock object and log list, so locking here
        // serializes adds across those copies.
        lock (_lock)
        {
            LogMessages.Add(new LogEntry(message, level));
        }
    }

    /// <summary>
    /// Represents an output log message. Same interface as <see cref="Common11.LogEntry"/>.
    /// </summary>
    public struct LogEntry
    {
        // Timestamp
        private readonly DateTime _time;

        /// <summary>
        /// Indicates the severity of the log message.
        /// </summary>
        public readonly LogLevel Level;
        /// <summary>
        /// The message to log.
        /// </summary>
        public readonly string Message;

        public LogEntry(string message, LogLevel level = LogLevel.Info, DateTime? time = null)
        {
            // A missing timestamp is taken as local time at creation; the copy constructor passes
            // the original time so it is preserved.
            _time = time ?? DateTime.Now;
            Level = level;
            Message = message;
        }

        public LogEntry(LogEntry e)
            : this(message: e.Message, level: e.Level, time: e._time)
        {
        }
    }

    /// <summary>
    /// Return a CSV-formatted representation of the current state.
    /// </summary>
    public string ToCsv()
    {
        lock (_lock)
        {
            // Numbers and the start time use the invariant culture so decimal commas never break
            // the CSV columns.
            string str = DeviceName + ","
                       + StartTime.ToString("O", CultureInfo.InvariantCulture) + ","
                       + $"{FrontMeasurement.Az.ToString(CultureInfo.InvariantCulture)},"
                       + $"{FrontMeasurement.El.ToString(CultureInfo.InvariantCulture)},"
                       + $"{FrontMeasurement.Range.ToString(CultureInfo.InvariantCulture)},"
                       + $"{FrontMeasurement.Quality.ToString(CultureInfo.InvariantCulture)},";
            str +=
            $"{BackMeasurement.Az.ToString(CultureInfo.InvariantCulture)},"
          + $"{BackMeasurement.El.ToString(CultureInfo.InvariantCulture)},"
          + $"{BackMeasurement.Range.ToString(CultureInfo.InvariantCulture)},"
          + $"{BackMeasurement.Quality.ToString(CultureInfo.InvariantCulture)},";
            str +=
            $"{DifferenceMeasurement.Az.ToString(CultureInfo.InvariantCulture)},"
          + $"{DifferenceMeasurement.El.ToString(CultureInfo.InvariantCulture)},"
          + $"{DifferenceMeasurement.Range.ToString(CultureInfo.InvariantCulture)},";
            // FlipTestSuccessful is written as True or False.
            str += $"{FlipTestSuccessful},";
            string reason;
            if (!FlipTestSuccessful)
            {
                // The reason is the latest warning or error message, with commas replaced by
                // spaces to keep the column count fixed; it is empty on success or when no such
                // message exists.
                reason = LogMessages
                    .Where(e => e.Level is LogLevel.Warning or LogLevel.Error)
                    .Select(e => e.Message.Replace(',', ' '))
                    .LastOrDefault() ?? string.Empty;
            }
            else
            {
                reason = string.Empty;
            }
            str += reason + "\n";
            return str;
        }
    }
}
