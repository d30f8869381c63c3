/*
 * Holds the outcome of a device self-test and decides whether it met its limits. An instance is
 * built with defaults, copied from a SelfTestStatus, or copied from another SelfTestResults. The
 * raw values and their thresholds are stored side by side. The computed InSpec properties compare
 * each pair, and AllMeasurementsInSpec requires all four checks to pass.
 */
using AlbeNex.LR.Comm11.Operations;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Models;

internal struct SelfTestResults
{
    /// <summary>
    /// Sets numbers to NaN, counts to zero and DeviceName to empty, so a fresh result reads as not
    /// measured. Calling new() runs this body. default(SelfTestResults) skips it and leaves
    /// DeviceName null and every double at 0.
    /// </summary>
    public SelfTestResults()
    {
        StartTime = default;
        EndTime = default;
        ElapsedTime = default;
        DeviceName = String.Empty;
        SelfTestSuccessful = false;
        PointsAboveThreshold = 0;
        PointsBelowThreshold = 0;
        TotalPointCount = 0;
        PercentAboveThreshold = Double.NaN;
        PercentQualityThreshold = Double.NaN;
        MirrorOffset = Double.NaN;
        MirrorOffsetSpreadThreshold = Double.NaN;
        MirrorOffsetSpread = Double.NaN;
        MirrorOffsetStdDevThreshold = Double.NaN;
        MirrorOffsetStdDev = Double.NaN;
        MeanQualityThreshold = Double.NaN;
        MeanQuality = Double.NaN;
        MirrorMeasurementError = false;
        HeadTemp = Double.NaN;
    }

    /// <summary>
    /// Copies each value from the device status into settable properties that the calibration data
    /// can keep.
    /// </summary>
    public SelfTestResults(SelfTestStatus status)
    {
        DeviceName = status.DeviceName;
        SelfTestSuccessful = status.SelfTestSuccessful;
        StartTime = status.StartTime;
        EndTime = status.EndTime;
        ElapsedTime = status.ElapsedTime;
        PointsAboveThreshold = status.PointsAboveThreshold;
        PointsBelowThreshold = status.PointsBelowThreshold;
        TotalPointCount = status.TotalPointCount;
        PercentAboveThreshold = status.PercentAboveThreshold;
        MirrorOffset = status.MirrorOffset;
        MirrorOffsetSpreadThreshold = status.MirrorOffsetSpreadThreshold;
        MirrorOffsetSpread = status.MirrorOffsetSpread;
        MirrorOffsetStdDevThreshold = status.MirrorOffsetStdDevThreshold;
        MirrorOffsetStdDev = status.MirrorOffsetStdDev;
        MeanQualityThreshold = status.MeanQualityThreshold;
        MeanQuality = status.MeanQuality;
        PercentQualityThreshold = status.PercentQualityThreshold;
        MirrorMeasurementError = status.MirrorMeasurementError;
        HeadTemp = status.HeadTemp;
    }

    /// <summary>
    /// Copies field by field. The result is equal to plain struct assignment, since every member is
    /// a value type or an immutable string.
    /// </summary>
    public SelfTestResults(SelfTestResults results)
    {
        DeviceName = results.DeviceName;
        SelfTestSuccessful = results.SelfTestSuccessful;
        StartTime = results.StartTime;
        EndTime = results.EndTime;
        ElapsedTime = results.ElapsedTime;
        PointsAboveThreshold = results.PointsAboveThreshold;
        PointsBelowThreshold = results.PointsBelowThreshold;
        TotalPointCount = results.TotalPointCount;
        PercentAboveThreshold = results.PercentAboveThreshold;
        MirrorOffset = results.MirrorOffset;
        MirrorOffsetSpreadThreshold = results.MirrorOffsetSpreadThreshold;
        MirrorOffsetSpread = results.MirrorOffsetSpread;
        MirrorOffsetStdDevThreshold = results.MirrorOffsetStdDevThreshold;
        MirrorOffsetStdDev = results.MirrorOffsetStdDev;
        MeanQualityThreshold = results.MeanQualityThreshold;
        MeanQuality = results.MeanQuality;
        PercentQualityThreshold = results.PercentQualityThreshold;
        MirrorMeasurementError = results.MirrorMeasurementError;
        HeadTemp = results.HeadTemp;
    }

    /// <summary>
    /// Name of the device this test was performed on.
    /// An (empty) device name has been set if a 'SelfTest' has been performed prior to an angle cal,
    /// so this property should not be bound to visibility or similar.
    /// </summary>
    public string DeviceName { get; set; }

    public bool SelfTestSuccessful { get; set; }

    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public TimeSpan ElapsedTime { get; set; }

    public int PointsAboveThreshold { get; set; }
    public int PointsBelowThreshold { get; set; }
    public int TotalPointCount { get; set; }
    public double PercentAboveThreshold { get; set; }
    public double PercentQualityThreshold { get; set; }
    /// <summary>
    /// An equal value counts as passing. For example, 90.0 against a threshold of 90.0 gives true.
    /// If either value is NaN, as after the default constructor, the comparison gives false.
    /// </summary>
    public bool PercentQualityInSpec => PercentAboveThreshold >= PercentQualityThreshold;

    public double MirrorOffset { get; set; } // ignore, not relevant (it's always in spec).
    public double MirrorOffsetSpreadThreshold { get; set; }
    public double MirrorOffsetSpread { get; set; }
    /// <summary>
    /// Uses a strict comparison, so a spread exactly equal to its threshold fails. A NaN on either
    /// side also fails.
    /// </summary>
    public bool MirrorOffsetSpreadInSpec => MirrorOffsetSpread < MirrorOffsetSpreadThreshold;
    public double MirrorOffsetStdDevThreshold { get; set; }
    public double MirrorOffsetStdDev { get; set; }
    /// <summary>
    /// Same strict rule as the spread check. For example, a deviation of 0.5 against a threshold of
    /// 0.5 is out of spec.
    /// </summary>
    public bool MirrorOffsetStdDevInSpec => MirrorOffsetStdDev < MirrorOffsetStdDevThreshold;

    public double MeanQualityThreshold { get; set; }
    public double MeanQuality { get; set; }
    /// <summary>
    /// Like the percent check, an equal value passes and a NaN on either side fails.
    /// </summary>
    public bool MeanQualityInSpec => MeanQuality >= MeanQualityThreshold;

    /// <summary>
    /// MirrorOffset and MirrorMeasurementError play no part in this result. Because NaN comparisons
    /// are false, a default instance always reports false here.
    /// </summary>
    public bool AllMeasurementsInSpec => PercentQualityInSpec && MirrorOffsetSpreadInSpec && MirrorOffsetStdDevInSpec && MeanQualityInSpec;

    public bool MirrorMeasurementError { get; set; }
    public double HeadTemp { get; set; }
}
