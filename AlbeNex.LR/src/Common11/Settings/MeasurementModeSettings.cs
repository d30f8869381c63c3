namespace AlbeNex.LR.Common11.Settings;

/// <summary>
/// Measurement modes a GE measurement can run in; each has its own settings node under
/// Application/Targets/Measurement Modes.
/// </summary>
internal enum MeasurementModeType
{
    FastFeature,
    OptimizedFeature,
    FastScan,
    OptimizedScan,
    Balanced,
}

/// <summary>
/// Spike-detection strength of the robust filter.
/// </summary>
internal enum FilterStrengthPreset
{
    Light,
    Standard,
    Strong,
}

/// <summary>
/// Smoothing window and sigmas of the robust filter.
/// </summary>
internal enum SmoothingLevelPreset
{
    Minimal,
    Standard,
    High,
}

/// <summary>
/// How readily the robust filter splits a scan at motion breaks.
/// </summary>
internal enum MotionBreakSensitivityPreset
{
    Conservative,
    Standard,
    Sensitive,
}

/// <summary>
/// Scan-point filtering pipeline.
/// </summary>
internal enum AdvancedFilterMode
{
    Original,
    Robust,
}

/// <summary>
/// Local fit used by the robust filter's segmented smoothing.
/// </summary>
internal enum AdvancedFilterSmoothingMode
{
    Adaptive,
    Poly1,
    Poly2,
    Bilateral,
    Median,
}

/// <summary>
/// Scan pattern over a matte sphere.
/// </summary>
internal enum MatteSphereTargetScanPattern
{
    Star,
    W,
}

/// <summary>
/// Direction of the lines of a W scan over a matte sphere.
/// </summary>
internal enum MatteSphereTargetWscanDirection
{
    Elevation,
    Azimuth,
}

/// <summary>
/// The filter knobs every measurement-mode settings view offers; AdvancedFilterPresetApplier turns
/// them into robust-filter settings.
/// </summary>
internal interface IMeasurementModeFilterSettings
{
    FilterStrengthPreset FilterStrength { get; set; }
    MotionBreakSensitivityPreset MotionBreakSensitivity { get; set; }
    SmoothingLevelPreset SmoothingLevel { get; set; }
    bool SmoothAngle { get; set; }
    bool FilterByRange { get; set; }
}
