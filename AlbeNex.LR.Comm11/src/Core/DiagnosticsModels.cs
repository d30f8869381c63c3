/*
 * Builds the settings paths that diagnostics read for each test type, and defines the report
 * struct that holds one evaluation's results. The paths are made once into static TestKeys
 * instances, and DiagnosticsMonitor reads settings through them. It then fills a DiagnosticsReport
 * with the elapsed time, the temperature delta and the two advisory levels for each test type.
 */
using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Comm11.Core
{
    internal static class DiagnosticsKeys
    {
        internal class TestKeys
        {
            /// <summary>
            /// Timestamp and AirTemp use the display name as given, while the four threshold paths
            /// use its lower-case form. For example, SelfTest gets "DesktopSettings/Self Test/Last
            /// Self Test Time" and "DesktopSettings/Self Test/Hours since last self test - Warn".
            /// </summary>
            public TestKeys(string basePath, string displayName, string timeUnit = "Hours")
            {
                DisplayName = displayName;
                Timestamp = $"{basePath}/Last {displayName} Time";
                AirTemp = $"{basePath}/Last {displayName} Air Temp";
                WarnTime = $"{basePath}/{timeUnit} since last {displayName.ToLowerInvariant()} - Warn";
                CriticalTime = $"{basePath}/{timeUnit} since last {displayName.ToLowerInvariant()} - Critical";
                WarnTempDelta = $"{basePath}/Air temp delta since last {displayName.ToLowerInvariant()} - Warn";
                CriticalTempDelta = $"{basePath}/Air temp delta since last {displayName.ToLowerInvariant()} - Critical";
                // Only the exact, case-sensitive string "Days" selects days; any other unit string
                // means elapsed time is compared in hours.
                IsTimeInDays = timeUnit == "Days";
            }

            public string DisplayName { get; }
            public string Timestamp { get; }
            public string AirTemp { get; }
            public string WarnTime { get; }
            public string CriticalTime { get; }
            public string WarnTempDelta { get; }
            public string CriticalTempDelta { get; }
            public bool IsTimeInDays { get; }
        }

        /// <summary>
        /// Calibration is the only instance that reads its thresholds in days, and its base path
        /// does not contain its display name.
        /// </summary>
        public static readonly TestKeys SelfTest = new TestKeys("DesktopSettings/Self Test", "Self Test", "Hours");
        public static readonly TestKeys FlipTest = new TestKeys("DesktopSettings/Flip Test", "Flip Test", "Hours");
        public static readonly TestKeys Calibration = new TestKeys("DesktopSettings/Compensation", "Calibration", "Days");
    }

    /// <summary>
    /// Init-only snapshot built in one step by DiagnosticsMonitor.Evaluate; the time and
    /// temperature levels for each test type are judged separately.
    /// </summary>
    internal struct DiagnosticsReport
    {
        public TimeSpan TimeSinceLastSelfTest { get; init; }
        public double AirTempDeltaSinceLastSelfTest { get; init; }
        public DiagnosticsAdvisoryLevel SelfTestTimeAdvisoryLevel { get; init; }
        public DiagnosticsAdvisoryLevel SelfTestTempAdvisoryLevel { get; init; }

        public TimeSpan TimeSinceLastFlipTest { get; init; }
        public double AirTempDeltaSinceLastFlipTest { get; init; }
        public DiagnosticsAdvisoryLevel FlipTestTimeAdvisoryLevel { get; init; }
        public DiagnosticsAdvisoryLevel FlipTestTempAdvisoryLevel { get; init; }

        public TimeSpan TimeSinceLastCalibration { get; init; }
        public double AirTempDeltaSinceLastCalibration { get; init; }
        public DiagnosticsAdvisoryLevel CalibrationTimeAdvisoryLevel { get; init; }
        public DiagnosticsAdvisoryLevel CalibrationTempAdvisoryLevel { get; init; }
    }
}
