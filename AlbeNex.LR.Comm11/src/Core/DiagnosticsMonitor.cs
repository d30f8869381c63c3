/*
 * Regularly checks how long ago, and at what air temperature, the self test, flip test and
 * calibration last ran, and turns the results into toolkit health codes. Start saves the settings
 * and environment, subscribes to settings changes and starts a timer. Each timer tick, and each
 * change to a matching settings path, runs Evaluate. Evaluate runs every test type against one
 * temperature reading, stores a DiagnosticsReport and adds or removes the warn and critical code
 * pair for each result. All shared fields are guarded by one lock, and Stop clears them so that
 * any later Evaluate does nothing.
 */
using System;
using System.Globalization;
using System.Threading;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Comm11.Core
{
    /// <summary>
    /// Evaluates Self Test, Flip Test, and Calibration diagnostics and updates
    /// the health status based on warn/critical thresholds.
    /// </summary>
    internal class DiagnosticsMonitor
    {
        /// <summary>
        /// With InitialDelay, the first evaluation runs 5 seconds after Start and then every 60
        /// seconds.
        /// </summary>
        private static readonly TimeSpan TimerInterval = TimeSpan.FromSeconds(60);
        private static readonly TimeSpan InitialDelay = TimeSpan.FromSeconds(5);
        private readonly HealthStatus _healthStatus;
        private readonly ILog _logger = LogManager.GetLogger();
        private readonly object _lock = new();

        private Timer _timer;
        private DesktopSettings _desktopSettings;
        private Environment _environment;
        private DiagnosticsReport _lastReport;

        public DiagnosticsMonitor(HealthStatus healthStatus)
        {
            _healthStatus = healthStatus;
        }

        /// <summary>
        /// DiagnosticsReport is a struct, so callers get a copy taken under the lock. Before the
        /// first evaluation it holds default values.
        /// </summary>
        public DiagnosticsReport LastReport
        {
            get { lock (_lock) { return _lastReport; } }
        }

        /// <summary>
        /// The fields are set before the timer is created, so the first tick finds them in place.
        /// </summary>
        public void Start(DesktopSettings desktopSettings, Environment environment)
        {
            lock (_lock)
            {
                _desktopSettings = desktopSettings;
                _environment = environment;
                _desktopSettings.ConfigEntryChanged += OnConfigEntryChanged;
                _timer = new Timer(OnTimerTick, null, InitialDelay, TimerInterval);
            }
            _logger.Info("DiagnosticsMonitor started.");
        }

        /// <summary>
        /// References are swapped out under the lock, then unsubscribed and disposed outside it. A
        /// tick that is already running may still enter Evaluate, where the null check makes it
        /// return.
        /// </summary>
        public void Stop()
        {
            DesktopSettings dsToUnsubscribe;
            Timer timerToDispose;

            lock (_lock)
            {
                dsToUnsubscribe = _desktopSettings;
                _desktopSettings = null;
                _environment = null;
                timerToDispose = _timer;
                _timer = null;
            }

            if (dsToUnsubscribe != null)
            {
                dsToUnsubscribe.ConfigEntryChanged -= OnConfigEntryChanged;
            }
            timerToDispose?.Dispose();
            _logger.Info("DiagnosticsMonitor stopped.");
        }

        private void OnTimerTick(object state)
        {
            try
            {
                Evaluate();
            }
            catch (Exception ex)
            {
                ex.Dismiss("DiagnosticsMonitor timer tick failed.");
            }
        }

        /// <summary>
        /// Ordinal, case-sensitive substring test on the path. Changes to paths that do not match
        /// are only picked up by the next timer tick.
        /// </summary>
        private static bool IsDiagnosticsKey(string path)
        {
            return path.Contains("Self Test") || path.Contains("Flip Test") || path.Contains("Calibration");
        }

        /// <summary>
        /// Runs on the thread that raised the settings change, and Evaluate's lock serializes it
        /// with timer ticks. Exceptions are dismissed so they do not reach the code that made the
        /// change.
        /// </summary>
        private void OnConfigEntryChanged(object sender, Common11.Settings.Config.ConfigEntryChangedEventArgs e)
        {
            if (IsDiagnosticsKey(e.Path))
            {
                try
                {
                    Evaluate();
                }
                catch (Exception ex)
                {
                    ex.Dismiss("DiagnosticsMonitor config change evaluation failed.");
                }
            }
        }

        private void Evaluate()
        {
            lock (_lock)
            {
                var ds = _desktopSettings;
                var environment = _environment;
                // Null fields mean Stop has run, or Start never did.
                if (ds == null || environment == null)
                {
                    return;
                }

                // A single reading is shared by all test types, so their temperature deltas are
                // comparable within one report.
                var currentHeadTemp = environment.GetCurrentSensorValue("Temperature");

                var (timeSince, tempDelta, timeAdvisory, tempDeltaAdvisory) =
                    EvaluateTestType(ds, currentHeadTemp, DiagnosticsKeys.SelfTest);

                var (flipTimeSince, flipTempDelta, flipTimeAdvisory, flipTempAdvisory) =
                    EvaluateTestType(ds, currentHeadTemp, DiagnosticsKeys.FlipTest);

                var (calTimeSince, calTempDelta, calTimeAdvisory, calTempAdvisory) =
                    EvaluateTestType(ds, currentHeadTemp, DiagnosticsKeys.Calibration);

                _lastReport = new DiagnosticsReport
                {
                    TimeSinceLastSelfTest = timeSince,
                    AirTempDeltaSinceLastSelfTest = tempDelta,
                    SelfTestTimeAdvisoryLevel = timeAdvisory,
                    SelfTestTempAdvisoryLevel = tempDeltaAdvisory,
                    TimeSinceLastFlipTest = flipTimeSince,
                    AirTempDeltaSinceLastFlipTest = flipTempDelta,
                    FlipTestTimeAdvisoryLevel = flipTimeAdvisory,
                    FlipTestTempAdvisoryLevel = flipTempAdvisory,
                    TimeSinceLastCalibration = calTimeSince,
                    AirTempDeltaSinceLastCalibration = calTempDelta,
                    CalibrationTimeAdvisoryLevel = calTimeAdvisory,
                    CalibrationTempAdvisoryLevel = calTempAdvisory,
                };

                _logger.Debug(
                    $"DiagnosticsMonitor: Self time={timeAdvisory} temp={tempDeltaAdvisory} ({timeSince.TotalHours:F3}h, Δ{tempDelta:F2}°C), " +
                    $"Flip time={flipTimeAdvisory} temp={flipTempAdvisory} ({flipTimeSince.TotalHours:F3}h, Δ{flipTempDelta:F2}°C), " +
                    $"Cal time={calTimeAdvisory} temp={calTempAdvisory} ({calTimeSince.TotalDays:F3}d, Δ{calTempDelta:F2}°C)");

                // Update health codes: report under "Toolkit" when either time
                // or temp-delta are critical/warn. Remove them otherwise.
                UpdateHealthCodes(timeAdvisory, ToolkitHealthCode.SelfTestOverdueWarn, ToolkitHealthCode.SelfTestOverdueCritical);
                UpdateHealthCodes(tempDeltaAdvisory, ToolkitHealthCode.SelfTestTempDeltaWarn, ToolkitHealthCode.SelfTestTempDeltaCritical);
                UpdateHealthCodes(flipTimeAdvisory, ToolkitHealthCode.FlipTestOverdueWarn, ToolkitHealthCode.FlipTestOverdueCritical);
                UpdateHealthCodes(flipTempAdvisory, ToolkitHealthCode.FlipTestTempDeltaWarn, ToolkitHealthCode.FlipTestTempDeltaCritical);
                UpdateHealthCodes(calTimeAdvisory, ToolkitHealthCode.CalibrationOverdueWarn, ToolkitHealthCode.CalibrationOverdueCritical);
                UpdateHealthCodes(calTempAdvisory, ToolkitHealthCode.CalibrationTempDeltaWarn, ToolkitHealthCode.CalibrationTempDeltaCritical);
            }
        }

        /// <summary>
        /// Any exception yields zero elapsed time, a NaN delta and Unknown for both levels, so one
        /// failing test type does not stop the others from being evaluated.
        /// </summary>
        private (TimeSpan timeSince, double tempDelta, DiagnosticsAdvisoryLevel timeAdvisory, DiagnosticsAdvisoryLevel tempAdvisory)
            EvaluateTestType(DesktopSettings ds, double currentHeadTemp, DiagnosticsKeys.TestKeys keys)
        {
            try
            {
                var root = ds.Root;

                // Parse timestamp (ISO 8601)
                var timestampStr = root.GetValue<string>(keys.Timestamp, "");
                DateTime lastTime;
                // A missing or unparseable timestamp falls back to the Unix epoch. The elapsed
                // time then spans decades, so the time level becomes Critical whenever both of its
                // thresholds are set.
                if (string.IsNullOrEmpty(timestampStr))
                {
                    _logger.Info($"{keys.DisplayName} timestamp not set, defaulting to Unix epoch (1970-01-01)");
                    lastTime = DateTimeOffset.FromUnixTimeSeconds(0).UtcDateTime;
                }
                else if (!DateTime.TryParse(timestampStr, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out lastTime))
                {
                    _logger.Info($"{keys.DisplayName} timestamp parse failed ('{timestampStr}'), defaulting to Unix epoch (1970-01-01)");
                    lastTime = DateTimeOffset.FromUnixTimeSeconds(0).UtcDateTime;
                }

                // DateTime subtraction ignores Kind, so a timestamp without zone information is
                // treated as if it were UTC.
                var elapsed = DateTime.UtcNow - lastTime;

                // Parse air temp
                var lastTemp = root.GetValue<double>(keys.AirTemp, double.NaN);
                // Example: last temperature 21.5 and current 24.0 give a delta of 2.5. A drop from
                // 24.0 to 21.5 also gives 2.5. A missing value on either side gives NaN, and so
                // Unknown.
                var tempDelta = double.IsNaN(lastTemp) || double.IsNaN(currentHeadTemp)
                    ? double.NaN
                    : Math.Abs(currentHeadTemp - lastTemp);

                // Read thresholds and compute advisory
                var timeValue = keys.IsTimeInDays ? elapsed.TotalDays : elapsed.TotalHours;
                // A missing threshold reads as NaN, which makes the level Unknown rather than
                // Normal.
                var timeAdvisory = ComputeAdvisory(
                    timeValue,
                    root.GetValue<double>(keys.WarnTime, double.NaN),
                    root.GetValue<double>(keys.CriticalTime, double.NaN));

                var tempAdvisory = ComputeAdvisory(
                    tempDelta,
                    root.GetValue<double>(keys.WarnTempDelta, double.NaN),
                    root.GetValue<double>(keys.CriticalTempDelta, double.NaN));

                return (elapsed, tempDelta, timeAdvisory, tempAdvisory);
            }
            catch (Exception ex)
            {
                ex.Dismiss($"DiagnosticsMonitor: failed to evaluate {keys.DisplayName} diagnostics");
                return (TimeSpan.Zero, double.NaN, DiagnosticsAdvisoryLevel.Unknown, DiagnosticsAdvisoryLevel.Unknown);
            }
        }

        /// <summary>
        /// At most one code of each pair stays set. Normal and Unknown remove both codes.
        /// </summary>
        private void UpdateHealthCodes(DiagnosticsAdvisoryLevel current, ToolkitHealthCode warnCode, ToolkitHealthCode criticalCode)
        {
            if (current == DiagnosticsAdvisoryLevel.Warn)
                _healthStatus.AddToolkitCode(warnCode);
            else
                _healthStatus.RemoveToolkitCode(warnCode);

            if (current == DiagnosticsAdvisoryLevel.Critical)
                _healthStatus.AddToolkitCode(criticalCode);
            else
                _healthStatus.RemoveToolkitCode(criticalCode);
        }

        /// <summary>
        /// A NaN in the value or in either threshold gives Unknown.
        /// </summary>
        private static DiagnosticsAdvisoryLevel ComputeAdvisory(double value, double warnThreshold, double criticalThreshold)
        {
            if (double.IsNaN(value) || double.IsNaN(warnThreshold) || double.IsNaN(criticalThreshold))
                return DiagnosticsAdvisoryLevel.Unknown;
            // Critical is checked first and both checks include equality. For example, with warn
            // 24 and critical 48, a value of 30 gives Warn, 48 gives Critical and 10 gives Normal.
            if (value >= criticalThreshold)
                return DiagnosticsAdvisoryLevel.Critical;
            if (value >= warnThreshold)
                return DiagnosticsAdvisoryLevel.Warn;
            return DiagnosticsAdvisoryLevel.Normal;
        }
    }
}
