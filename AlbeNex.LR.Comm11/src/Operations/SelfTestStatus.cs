using AlbeNex.LR.Common11;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Comm11.Operations
{
    /// <summary>
    /// Represents the status of a self-test operation, including progress, log messages, and measurement data.
    /// </summary>
    /// <remarks>This structure provides detailed information about the state and results of a self-test
    /// process, such as the start and end times, elapsed time, log messages, and measurement results. All
    /// measurement values are initialized to <see cref="double.NaN"/> to indicate that they are not
    /// specified.</remarks>
    [StructLayout(LayoutKind.Auto)]
    internal struct SelfTestStatus
    {
        /// <summary>
        /// Every member is read and written under _lock by the copy constructor, AddLogMessage and
        /// ToCsv. Because this is a struct, copies share the same _lock object and the same
        /// LogMessages list unless they were made with the copy constructor.
        /// </summary>
        public string DeviceName { readonly get; set; }
        public List<LogEntry> LogMessages { readonly get; set; }
        public string LastError { readonly get; set; }
        public bool SelfTestRunning { readonly get; set; }
        public bool SelfTestSuccessful { readonly get; set; }
        public DateTime StartTime { readonly get; set; }
        public DateTime EndTime { readonly get; set; }
        public TimeSpan ElapsedTime { readonly get; set; }

        // --- Percent data quality ---
        public int PointsAboveThreshold { readonly get; set; }
        public int PointsBelowThreshold { readonly get; set; }
        public int TotalPointCount { readonly get; set; }

        /// <summary>
        /// Gets or sets the percentage of points above a threshold.
        /// </summary>
        public double PercentAboveThreshold { readonly get; set; }

        /// <summary>
        /// Gets or sets the minimum percentage required for points above a threshold.
        /// </summary>
        public double PercentQualityThreshold { readonly get; set; }

        /// <summary>
        /// Gets a value indicating whether the percentage of quality points is within acceptable bounds.
        /// </summary>
        public bool PercentQualityInSpec => PercentAboveThreshold >= PercentQualityThreshold;

        /// <summary>
        /// Gets the collection of all measurements recorded for the self-test operation.
        /// </summary>
        public IReadOnlyList<ScanPoint> TotalMeasurements { readonly get; set; }

        // --- Mirror Offset data ---
        /// <summary>
        /// Gets or sets the offset of the mirror from its reference position.
        /// </summary>
        public double MirrorOffset { readonly get; set; }
        /// <summary>
        /// Spread passes only when strictly below this; a NaN threshold or spread always fails.
        /// </summary>
        public double MirrorOffsetSpreadThreshold { readonly get; set; }

        /// <summary>
        /// Gets or sets the spread of mirror offsets across all measurements.
        /// </summary>
        public double MirrorOffsetSpread { readonly get; set; }

        /// <summary>
        /// Gets a value indicating whether the mirror offset spread is within the acceptable specification.
        /// </summary>
        public bool MirrorOffsetSpreadInSpec => MirrorOffsetSpread < MirrorOffsetSpreadThreshold;
        /// <summary>
        /// Strictly below passes here too, so a std dev equal to the threshold fails.
        /// </summary>
        public double MirrorOffsetStdDevThreshold { readonly get; set; }

        /// <summary>
        /// Gets or sets the standard deviation of the mirror offset.
        /// </summary>
        public double MirrorOffsetStdDev { readonly get; set; }

        /// <summary>
        /// Gets a value indicating whether the mirror offset standard deviation is within the allowed specification.
        /// </summary>
        public bool MirrorOffsetStdDevInSpec => MirrorOffsetStdDev < MirrorOffsetStdDevThreshold;

        // --- Mean Quality data ---
        /// <summary>
        /// Gets or sets the threshold value used to determine quality metrics.
        /// </summary>
        public double MeanQualityThreshold { readonly get; set; }

        /// <summary>
        /// Gets or sets the mean quality score.
        /// </summary>
        public double MeanQuality { readonly get; set; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="MeanQuality"/> is greater than or equal to the <see
        /// cref="MeanQualityThreshold"/>.
        /// </summary>
        public bool MeanQualityInSpec => MeanQuality >= MeanQualityThreshold;

        /// <summary>
        /// Gets a value indicating whether all measurements are within their respective specifications.
        /// </summary>
        public bool AllMeasurementsInSpec => 
            PercentQualityInSpec && MirrorOffsetSpreadInSpec && MirrorOffsetStdDevInSpec && MeanQualityInSpec;

        /// <summary>
        /// Gets a value indicating whether an error occurred during mirror measurement operations.
        /// </summary>
        public bool MirrorMeasurementError { readonly get; set; }

        public double HeadTemp { readonly get; set; }
        public int FilterWindowSize { readonly get; set; }

        /// <summary>
        /// Measurement doubles start as NaN, and every comparison with NaN is false, so each
        /// in-spec check and AllMeasurementsInSpec read false until real values and thresholds are
        /// set.
        /// </summary>
        public SelfTestStatus()
        {
            StartTime = default;
            EndTime = default;
            ElapsedTime = default;
            DeviceName = string.Empty;
            LogMessages = [];
            LastError = string.Empty;
            SelfTestRunning = false;
            SelfTestSuccessful = false;
            PointsAboveThreshold = 0;
            PointsBelowThreshold = 0;
            TotalPointCount = 0;
            PercentAboveThreshold = double.NaN;
            PercentQualityThreshold = double.NaN;
            TotalMeasurements = Array.Empty<ScanPoint>() ;
            MirrorOffset = double.NaN;
            MirrorOffsetSpreadThreshold = double.NaN;
            MirrorOffsetSpread = double.NaN;
            MirrorOffsetStdDevThreshold = double.NaN;
            MirrorOffsetStdDev = double.NaN; 
            MeanQualityThreshold = double.NaN;
            MeanQuality = double.NaN;
            MirrorMeasurementError = false;
            HeadTemp = double.NaN;
            FilterWindowSize = 0;
            // Without this the lock object is null; default(SelfTestStatus) skips this
            // constructor, and locking on it throws.
            _lock = new();
        }

        /// <summary>
        /// Snapshot copy: scalars are copied under the source lock, and log entries go into a new
        /// list so later AddLogMessage calls on the source don't show up here. TotalMeasurements is
        /// still the same reference.
        /// </summary>
        public SelfTestStatus(SelfTestStatus update)
        {
            DeviceName = string.Empty;
            LogMessages = [];
            LastError = string.Empty;
            SelfTestRunning = false;
            SelfTestSuccessful = false;
            PointsAboveThreshold = 0;
            PointsBelowThreshold = 0;
            TotalPointCount = 0;
            PercentAboveThreshold = double.NaN;
            PercentQualityThreshold = double.NaN;
            TotalMeasurements = Array.Empty<ScanPoint>();
            MirrorOffset = double.NaN;
            MirrorOffsetSpreadThreshold = double.NaN;
            MirrorOffsetSpread = double.NaN;
            MirrorOffsetStdDevThreshold = double.NaN;
            MirrorOffsetStdDev = double.NaN;
            MeanQualityThreshold = double.NaN;
            MeanQuality = double.NaN;
            MirrorMeasurementError = false;
            HeadTemp = double.NaN;
            FilterWindowSize = 0;
            // A fresh lock is given to the copy, so the snapshot and its source never block each
            // other.
            _lock = new();

            lock (update._lock)
            {
                DeviceName = update.DeviceName;
                SelfTestRunning = update.SelfTestRunning;
                SelfTestSuccessful = update.SelfTestSuccessful;
                StartTime = update.StartTime;
                EndTime = update.EndTime;
                ElapsedTime = update.ElapsedTime;
                PointsAboveThreshold = update.PointsAboveThreshold;
                PointsBelowThreshold = update.PointsBelowThreshold;
                TotalPointCount = update.TotalPointCount;
                TotalMeasurements = update.TotalMeasurements;
                PercentAboveThreshold = update.PercentAboveThreshold;
                MirrorOffset = update.MirrorOffset;
                MirrorOffsetSpreadThreshold = update.MirrorOffsetSpreadThreshold;
                MirrorOffsetSpread = update.MirrorOffsetSpread;
                MirrorOffsetStdDevThreshold = update.MirrorOffsetStdDevThreshold;
                MirrorOffsetStdDev = update.MirrorOffsetStdDev;
                MeanQualityThreshold = update.MeanQualityThreshold;
                MeanQuality = update.MeanQuality;
                PercentQualityThreshold = update.PercentQualityThreshold;
                MirrorMeasurementError = update.MirrorMeasurementError;
                HeadTemp = update.HeadTemp;
                FilterWindowSize = update.FilterWindowSize;
                LastError = update.LastError;
                LogMessages.AddRange(update.LogMessages.Select(e => new LogEntry(e)));
            }
            
        }      


        //Many classes of errors previously could "Break" upon seeing any "error" message
        //The code to produce error messages was inconsistent though. In one case an error report
        //was produced but did not cause this code to break.
        //Intentionally adding new messages while displaying the last error is not ideal since 
        //"AddLogMessage" is not equal to "SetSelfTestErrorMessage". The error messages had to be
        //removed from the main UI since these would give the false impression that a message
        //was produced by us instead of by the API. To make error messages not produced by us
        //without causing break conditions a different state is needed to display them.
        public void AddLogMessage(string message, LogLevel level = LogLevel.Info)
        {
            // Warnings count as errors here too, so LastError holds the latest Warning or Error
            // message.
            lock (_lock)
            {
                LogMessages.Add(new LogEntry(message, level, null));
                if (level == LogLevel.Error || level == LogLevel.Warning)
                {
                    LastError = message;
                }
            }
        }

        public string ToCsv()
        {
            lock (_lock)
            {
                // Column order: name, ISO-8601 start, offset, spread, std dev, mean quality, total
                // points, points above, head temp, success, last error. NaN is written as "NaN".
                // Commas in the message become spaces so the column count stays the same.
                string statusCsvString =
                    $"{DeviceName}" + "," +
                    $"{StartTime.ToString("O", System.Globalization.CultureInfo.InvariantCulture)}" + "," +
                    $"{($"{MirrorOffset.ToString(System.Globalization.CultureInfo.InvariantCulture)},{MirrorOffsetSpread.ToString(System.Globalization.CultureInfo.InvariantCulture)},{MirrorOffsetStdDev.ToString(System.Globalization.CultureInfo.InvariantCulture)},{MeanQuality.ToString(System.Globalization.CultureInfo.InvariantCulture)},")}" +
                    $"{($"{TotalPointCount},{PointsAboveThreshold},{HeadTemp.ToString(System.Globalization.CultureInfo.InvariantCulture)},")}" +
                    $"{($"{SelfTestSuccessful},")}" +
                    $"{(SelfTestSuccessful ? string.Empty : LogMessages.Where(e => e.Level == LogLevel.Error || e.Level == LogLevel.Warning).Select(e => e.Message.Replace(',', ' ')).LastOrDefault() ?? string.Empty)}" +
                    "\n";

                return statusCsvString;
            }
            
        }

        private readonly object _lock;

        [StructLayout(LayoutKind.Auto)]
        public struct LogEntry
        {
            private readonly DateTime _time;
            /// <summary>
            /// Message may be null, and ToCsv's Replace would then throw on an Error or Warning
            /// entry.
            /// </summary>
            public readonly LogLevel Level;
            public readonly string Message;
            public LogEntry(string message, LogLevel level = LogLevel.Info, DateTime? time = null)
            {
                // A null time gets the local clock; the copy constructor passes the original time
                // so copies keep the timestamp.
                _time = time ?? DateTime.Now;
                Level = level;
                Message = message;
            }

            public LogEntry(LogEntry e)
                : this(e.Message, e.Level, e._time) { }
        }
    }
}
