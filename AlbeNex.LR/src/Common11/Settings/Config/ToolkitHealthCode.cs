/*
 * Lists toolkit health codes as unsigned numbers counting up by one from Base, 55000, so each name
 * maps to a fixed code.
 */
namespace AlbeNex.LR.Common11.Settings.Config;

internal enum ToolkitHealthCode : uint
{
    Base = 55000,                       // Toolkit(01) | Master Health Code (50) | 000
    /// <summary>
    /// Codes run from 55001 here to 55019 at DataRateUnattainable; inserting a member shifts every
    /// later value.
    /// </summary>
    CompensationRangeModelNotAvailable = Base + 1,
    CompensationScannerModelNotAvailable,
    CompensationScannerModelTemperatureNotAvailable,
    CompensationDebugFlagsInEffect,
    CompensationUsingFallbackValue,
    ScanVelocityExceedsThreshold,
    SelfTestOverdueWarn,
    SelfTestOverdueCritical,
    SelfTestTempDeltaWarn,
    SelfTestTempDeltaCritical,
    FlipTestOverdueWarn,
    FlipTestOverdueCritical,
    FlipTestTempDeltaWarn,
    FlipTestTempDeltaCritical,
    CalibrationOverdueWarn,
    CalibrationOverdueCritical,
    CalibrationTempDeltaWarn,
    CalibrationTempDeltaCritical,
    DataRateUnattainable
}
