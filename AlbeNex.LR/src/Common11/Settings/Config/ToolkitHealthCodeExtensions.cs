/*
 * Maps each ToolkitHealthCode to a message for display, and falls back to the code's numeric value
 * as text when no message is listed. The lookup table is static and is only read after it is
 * built, and Description is the only way it is reached.
 */
using System.Collections.Generic;

namespace AlbeNex.LR.Common11.Settings.Config
{
    /// <summary>
    /// Helpers to convert a ToolkitHealthCode to a string description.
    /// </summary>
    internal static class ToolkitHealthCodeExtensions
    {
        /// <summary>
        /// Grouped as compensation and scan velocity notices first, then self test, flip test and
        /// calibration. Each of these last three has an overdue pair and a temperature change pair,
        /// where the Warn message suggests action ("Consider ...") and the Critical message demands
        /// it. A code added to the enum but left out here still gets a result, via the numeric
        /// fallback in Description.
        /// </summary>
        private static readonly Dictionary<ToolkitHealthCode, string> Descriptions = new()
        {
            { ToolkitHealthCode.CompensationRangeModelNotAvailable, "Range compensation not available. Accuracy may be degraded." },
            { ToolkitHealthCode.CompensationScannerModelNotAvailable, "Azimuth and Elevation compensation not available. Accuracy may be degraded." },
            { ToolkitHealthCode.CompensationScannerModelTemperatureNotAvailable, "Temperature compensation not available. Accuracy may be degraded." },
            { ToolkitHealthCode.CompensationDebugFlagsInEffect, "Developer debug settings have disabled some of the compensation model. Accuracy may be degraded." },
            { ToolkitHealthCode.CompensationUsingFallbackValue, "Compensation is using at least one sensor fallback value. Check Environment page and/or logs for failing/disconnected sensors." },
            { ToolkitHealthCode.ScanVelocityExceedsThreshold, "Slowing down detected scan line(s) that exceed max scan velocity threshold, point spacing will be maintained."},

            { ToolkitHealthCode.SelfTestOverdueWarn, "Self test may be overdue. Consider running a self test to ensure measurement accuracy." },
            { ToolkitHealthCode.SelfTestOverdueCritical, "Self test is overdue. Run a self test to ensure measurement accuracy." },
            { ToolkitHealthCode.SelfTestTempDeltaWarn, "Temperature has changed since the last self test. Consider running a self test to ensure measurement accuracy." },
            { ToolkitHealthCode.SelfTestTempDeltaCritical, "Temperature has changed significantly since the last self test. Run a self test to ensure measurement accuracy." },

            { ToolkitHealthCode.FlipTestOverdueWarn, "Flip test may be overdue. Consider running a flip test to ensure measurement accuracy." },
            { ToolkitHealthCode.FlipTestOverdueCritical, "Flip test is overdue. Run a flip test to ensure measurement accuracy." },
            { ToolkitHealthCode.FlipTestTempDeltaWarn, "Temperature has changed since the last flip test. Consider running a flip test to ensure measurement accuracy." },
            { ToolkitHealthCode.FlipTestTempDeltaCritical, "Temperature has changed significantly since the last flip test. Run a flip test to ensure measurement accuracy." },

            { ToolkitHealthCode.CalibrationOverdueWarn, "Calibration may be overdue. Consider recalibrating to ensure measurement accuracy." },
            { ToolkitHealthCode.CalibrationOverdueCritical, "Calibration is overdue. Recalibrate to ensure measurement accuracy." },
            { ToolkitHealthCode.CalibrationTempDeltaWarn, "Temperature has changed since the last calibration. Consider recalibrating to ensure measurement accuracy." },
            { ToolkitHealthCode.CalibrationTempDeltaCritical, "Temperature has changed significantly since the last calibration. Recalibrate to ensure measurement accuracy." },
        };

        public static string Description(this ToolkitHealthCode healthCode)
        {
            // GetValueOrDefault returns the listed message when the code is a key. Otherwise the
            // code is cast to uint and formatted, so a code with underlying value 42 that is not
            // in the table yields the string "42". The call does not throw for a missing key.
            return Descriptions.GetValueOrDefault(healthCode, ((uint)healthCode).ToString());
        }

    }
}
