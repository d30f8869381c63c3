namespace AlbeNex.LR.Common11.Geom;

using System;
using System.Linq;
using AlbeNex.LR.Common11.Settings;

/// <summary>
/// Defines advanced filter settings that can be serialized alongside legacy configuration.
/// </summary>
internal class AdvancedFilterSettings
{
    // ---------------------------------------------------------------------------------
    // AutonomousAdaptive (Legacy Range Strategy)
    // ---------------------------------------------------------------------------------
    /// <summary>Reference quality threshold used by autonomous adaptive filtering.</summary>
    public double QualityThreshold { get; } = 40.0;
    /// <summary>Velocity threshold used by autonomous adaptive filtering.</summary>
    public double VelocityThreshold { get; } = 0.75;
    /// <summary>Range threshold used by autonomous adaptive filtering.</summary>
    public double RangeThreshold { get; } = 0.25;
    /// <summary>Median window used to remove outlier spikes.</summary>
    public int OutlierFilterWindow { get; } = 3;
    /// <summary>Median window used after outlier removal.</summary>
    public int SmoothingFilterWindow { get; } = 3;

    /// <summary>Median window used by the legacy step detector.</summary>
    public int StepWindow { get; } = 3;
    /// <summary>Threshold factor on normalized velocity standard deviation.</summary>
    public double StepStdFactor { get; } = 1.0;
    /// <summary>Threshold factor on normalized velocity power spectrum.</summary>
    public double StepPsFactor { get; } = 2.0;

    // ---------------------------------------------------------------------------------
    // Robust Motion Filter (NG Strategy)
    // ---------------------------------------------------------------------------------

    /// <summary>Gets a value indicating whether the range term is used by the NG strategy path.</summary>
    public bool FilterByRange { get; }
    /// <summary>Gets the role of the robust range factor in the optional NG strategy path.</summary>
    public double RobustRangeThreshold { get; } = 0.25;
    /// <summary>Gets the role of the robust velocity factor in the optional NG strategy path.</summary>
    public double RobustVelocityThreshold { get; } = 5.0;

    /// <summary>Global k factor for spike detection (TD-LR30-062, FR-2.1.1).</summary>
    public double DetectSpikesGlobalFactor { get; } = 15.0;
    /// <summary>Global sliding window size.</summary>
    public int DetectSpikesGlobalWindow { get; } = 10;
    /// <summary>Local k factor for spike detection relative to global baseline.</summary>
    public double DetectSpikesLocalFactor { get; } = 4.0;
    /// <summary>Local neighborhood window size (must be odd).</summary>
    public int DetectSpikesLocalWindow { get; } = 31;

    // Autonomous Route Parameters
    /// <summary>Angular multiplier (higher = more tolerant of angular noise).</summary>
    public double AutonomousAngFactor { get; } = 10.0;
    /// <summary>Linear multiplier (higher = more tolerant of linear noise).</summary>
    public double AutonomousLinFactor { get; } = 10.0;
    /// <summary>Minimum rolling-relation length; shorter runs are rejected as noise.</summary>
    public int AutonomousStepsWindow { get; } = 9;
    /// <summary>Verification sample count: cluster merge distance and strict detached minimum.</summary>
    public int AutonomousVerificationWindow { get; } = 7;
    /// <summary>Minimum detectable angular jump; absolute floor under MAD noise.</summary>
    public double AutonomousAngularNoiseFloor { get; } = 1e-6;
    /// <summary>Minimum detectable range step; absolute floor under MAD noise.</summary>
    public double AutonomousRangeNoiseFloor { get; } = 1e-6;

    // SegAlpha Algorithm Parameters
    /// <summary>Minimum relative step magnitude for segment boundary detection (red path).</summary>
    public double AutonomousIsolatedSpikeMinFactor { get; } = 2.0;
    /// <summary>Threshold factor for isolated spike removal (red path).</summary>
    public double AutonomousIsolatedSpikeThresholdFactor { get; } = 3.0;
    /// <summary>Segment baseline factor for plateau detection.</summary>
    public double AutonomousSegmentBaselineFactor { get; } = 0.5;
    /// <summary>Segment flatness factor for plateau detection.</summary>
    public double AutonomousSegmentFlatnessFactor { get; } = 0.8;

    // NMS Clustering
    /// <summary>Proximity window for grouping steps into clusters. Keeps only strongest NMS representative.</summary>
    public int AutonomousNmsClusterWindow { get; } = 12;
    /// <summary>Gets the absolute minimum step magnitude; small-jump cluster 1 rejected when cluster 2 is off-center.</summary>
    public double AutonomousMinStep { get; } = 0.00075;
    /// <summary>Safety margin beyond step distance for stationary detection.</summary>
    public double AutonomousMinGap { get; } = 0.002;
    /// <summary>Minimum data points per segment.</summary>
    public int AutonomousMinSegmentLength { get; } = 15;
    /// <summary>Gets a value indicating whether NMS clustering is enabled.</summary>
    public bool AutonomousEnableNms { get; }
    /// <summary>Bootstrap candidate minimum length; short candidates are checked against detached neighbor windows.</summary>
    public int AutonomousHardMinLength { get; } = 11;

    // Segmented Filter Parameters
    /// <summary>MAD factor for segment-relative spike detection.</summary>
    public double DetectSpikesSegmentedFactor { get; } = 3.5;
    /// <summary>Sliding window local average window.</summary>
    public int DetectSpikesSegmentedWindow { get; } = 10;

    // ---------------------------------------------------------------------------------
    // Robust Smooth Filter (SG/BL Strategy)
    // ---------------------------------------------------------------------------------

    /// <summary>MAD scaling factor k: a sample is a spike if |error| > k * 1.4826 * MAD.</summary>
    public double SmoothingFactor { get; } = 4.0;
    /// <summary>Savitzky-Golay window size. Must be odd. Overrides SmoothingFilterWindow.</summary>
    public int SmoothingWindow { get; } = 31;
    /// <summary>Sets gaussian spatial sigma; larger values smooth more broadly across neighbors.</summary>
    public double SmoothingSpatialSigma { get; } = 5.0;
    /// <summary>Sets gaussian range sigma for amplitude similarity; larger values blend more across local amplitude changes.</summary>
    public double SmoothingRangeSigma { get; } = 7.5e-4;
    /// <summary>Sets absolute range-term noise floor for gaussian filtering; it must scale with the data type or units: millimeter-scale range, not degree-scale angle.</summary>
    public double SmoothingRangeNoiseFloor { get; } = 1e-6;
    /// <summary>Determines whether ContinuityMode.SmoothAngle should trigger unwrapped angular SG output.</summary>
    public bool SmoothingSmoothAngles { get; } = true;
    /// <summary>FR-2.1.1: Optional direct Autonomous smoothing selector (Savitzky-Golay or Gaussian).</summary>
    public AdvancedFilterSmoothingMode SmoothingMode { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdvancedFilterSettings"/> class.
    /// </summary>
    public AdvancedFilterSettings()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdvancedFilterSettings"/> class by copying
    /// values from an existing <see cref="SettingsViewTargetAdvancedFilter"/> instance.
    /// </summary>
    /// <param name="legacy">The source <see cref="SettingsViewTargetAdvancedFilter"/> whose values are copied.</param>
    /// <param name="robust">Robust tuning section.</param>
    public AdvancedFilterSettings(
        SettingsViewTargetAdvancedFilter legacy,
        SettingsViewTargetAdvancedFilterRobust robust)
    {
        // The legacy section supplies only the eight older thresholds and step-detector factors.
        // Every other field comes from the robust section, so each source has to be kept in step
        // with its own half of the class.
        this.QualityThreshold = legacy.QualityThreshold;
        this.VelocityThreshold = legacy.VelocityThreshold;
        this.RangeThreshold = legacy.RangeThreshold;
        this.OutlierFilterWindow = legacy.OutlierFilterWindow;
        this.SmoothingFilterWindow = legacy.SmoothingFilterWindow;
        this.StepWindow = legacy.StepWindow;
        this.StepStdFactor = legacy.StepStdFactor;
        this.StepPsFactor = legacy.StepPsFactor;

        // Legacy range-term gate.
        this.FilterByRange = robust.FilterByRange;
        // Only the robust section's RangeThreshold is stored here. The legacy RangeThreshold above
        // goes to a different property, so the two range values stay independent.
        this.RobustRangeThreshold = robust.RangeThreshold;

        // Robust Velocity Threshold (Z-score based).
        this.RobustVelocityThreshold = robust.RobustVelocityThreshold;

        // TD-LR30-062 (FR-2.1.1): Granularity-aware detection (Global vs Local)
        this.DetectSpikesGlobalFactor = robust.DetectSpikesGlobalFactor;
        // DetectSpikesLocalWindow must stay odd according to its property comment. It is copied
        // without any check, so an even value in the profile reaches the filter unchanged.
        this.DetectSpikesGlobalWindow = robust.DetectSpikesGlobalWindow;
        this.DetectSpikesLocalFactor = robust.DetectSpikesLocalFactor;
        this.DetectSpikesLocalWindow = robust.DetectSpikesLocalWindow;

        // TD-LR30-062 (FR-2.1.1 + FR-2.1.2): Rolling median and step-ratio detection
        this.AutonomousAngFactor = robust.AutonomousAngFactor;
        this.AutonomousLinFactor = robust.AutonomousLinFactor;
        // AutonomousStepsWindow and AutonomousVerificationWindow are sample counts, and nothing
        // here clamps them. A zero or negative profile value is carried through as it is.
        this.AutonomousStepsWindow = robust.AutonomousStepsWindow;
        this.AutonomousVerificationWindow = robust.AutonomousVerificationWindow;
        // The noise floors are absolute values in data units. The angular floor applies to angle
        // data and the range floor to range data, so rescaling either kind of input means
        // rescaling the matching floor too.
        this.AutonomousAngularNoiseFloor = robust.AutonomousAngularNoiseFloor;
        this.AutonomousRangeNoiseFloor = robust.AutonomousRangeNoiseFloor;

        // TD-LR30-062 (FR-2.1.2 SegAlpha): SegAlpha algorithm parameters
        this.AutonomousIsolatedSpikeMinFactor = robust.AutonomousIsolatedSpikeMinFactor;
        this.AutonomousIsolatedSpikeThresholdFactor = robust.AutonomousIsolatedSpikeThresholdFactor;
        this.AutonomousSegmentBaselineFactor = robust.AutonomousSegmentBaselineFactor;
        this.AutonomousSegmentFlatnessFactor = robust.AutonomousSegmentFlatnessFactor;

        // TD-LR30-062 (FR-2.1.2): NMS clustering
        this.AutonomousNmsClusterWindow = robust.AutonomousNmsClusterWindow;
        // AutonomousMinStep is an absolute step magnitude in data units, while AutonomousAngFactor
        // and AutonomousLinFactor are relative multipliers. Changing the data's units affects only
        // the absolute one.
        this.AutonomousMinStep = robust.AutonomousMinStep;
        this.AutonomousMinGap = robust.AutonomousMinGap;
        this.AutonomousMinSegmentLength = robust.AutonomousMinSegmentLength;
        // AutonomousEnableNms defaults to false when the parameterless constructor is used, so
        // clustering only runs when the profile turns it on.
        this.AutonomousEnableNms = robust.AutonomousEnableNms;
        this.AutonomousHardMinLength = robust.AutonomousHardMinLength;

        // TD-LR30-062 (FR-2.1.3): Segmented filter parameters
        this.DetectSpikesSegmentedFactor = robust.DetectSpikesSegmentedFactor;
        this.DetectSpikesSegmentedWindow = robust.DetectSpikesSegmentedWindow;

        // FR-2.1.1: Preserve direct Autonomous smoothing selections from the robust profile node.
        this.SmoothingMode = robust.SmoothingMode;
        this.SmoothingWindow = robust.SmoothingWindow;
        this.SmoothingSpatialSigma = robust.SmoothingSpatialSigma;
        // SmoothingRangeSigma is in the same units as the range data. The default of 7.5e-4 fits a
        // millimeter-scale range, and angle-scale data would need a different value.
        this.SmoothingRangeSigma = robust.SmoothingRangeSigma;
        this.SmoothingRangeNoiseFloor = robust.SmoothingRangeNoiseFloor;
        // This is the k in |error| > k * 1.4826 * MAD. For example, with k = 4 and MAD = 0.001,
        // samples whose error exceeds about 0.0059 count as spikes.
        this.SmoothingFactor = robust.SmoothingFactor;
        // Without this copy, the property would keep its initializer value of true instead of the
        // profile value.
        this.SmoothingSmoothAngles = robust.SmoothingSmoothAngles;
    }

    /// <summary>
    /// FR-2.3.1, FR-2.4.1, FR-2.6: Preset-aware overload honoring spec segment precedence.
    /// </summary>
    /// <remarks>
    /// Applies the filter strength, motion break sensitivity and smoothing level presets
    /// after the values copied from the legacy and robust sections.
    /// </remarks>
    /// <param name="legacy">Legacy thresholds section.</param>
    /// <param name="robust">Robust tuning section.</param>
    /// <param name="modePresets">FilterChain.Autonomous row supplying QuickPreset input values.</param>
    public AdvancedFilterSettings(
        SettingsViewTargetAdvancedFilter legacy,
        SettingsViewTargetAdvancedFilterRobust robust,
        IMeasurementModeFilterSettings modePresets)
        : this(legacy, robust)
    {
        // FR-2.3.1 / FR-2.4.1: FilterStrength column overrides the three relative detector multipliers.
        (double global, double local, double segmented) filterStrengthValues =
            AdvancedFilterPresetApplier.FilterStrengthValues(modePresets.FilterStrength);
        // Each preset call runs after the chained copy from the legacy and robust sections, so a
        // preset always wins over the profile value for the same field. Moving these assignments
        // above the chained copy would let the profile silently take precedence.
        this.DetectSpikesGlobalFactor = filterStrengthValues.global;
        this.DetectSpikesLocalFactor = filterStrengthValues.local;
        this.DetectSpikesSegmentedFactor = filterStrengthValues.segmented;

        // FR-2.6.1: motion-break values override absolute floors.
        (double ang, double lin, double minStep, double minGap, int hardMinLen) motionBreakValues =
            AdvancedFilterPresetApplier.MotionBreakSensitivityValues(modePresets.MotionBreakSensitivity);
        // Five motion-break fields are replaced together as one group. AutonomousStepsWindow,
        // AutonomousVerificationWindow and the two noise floors are not in the tuple, so they keep
        // the values copied from the robust section.
        this.AutonomousAngFactor = motionBreakValues.ang;
        this.AutonomousLinFactor = motionBreakValues.lin;
        // AutonomousMinStep and AutonomousMinGap are absolute magnitudes rather than multipliers,
        // so a preset that sets them replaces the profile's scale as well as its sensitivity.
        this.AutonomousMinStep = motionBreakValues.minStep;
        this.AutonomousMinGap = motionBreakValues.minGap;
        this.AutonomousHardMinLength = motionBreakValues.hardMinLen;

        // FR-2.6.2: SmoothingLevel expands (Window, Spatial, Range) triple.
        (int window, double spatial, double range) smoothingExpansion =
            AdvancedFilterPresetApplier.SmoothingLevelValues(modePresets.SmoothingLevel);
        // SmoothingLevel sets only the window and the two sigmas. SmoothingFactor,
        // SmoothingRangeNoiseFloor and SmoothingMode stay as copied from the robust profile, so a
        // level preset changes how broadly the data is smoothed but not how spikes are judged or
        // which smoother is selected.
        this.SmoothingWindow = smoothingExpansion.window;
        this.SmoothingSpatialSigma = smoothingExpansion.spatial;
        this.SmoothingRangeSigma = smoothingExpansion.range;

        // FR-1.14.4 SmoothAngle: independent Row column.
        this.SmoothingSmoothAngles = modePresets.SmoothAngle;

        // FilterByRange is an independent Row column, similar to SmoothAngle.
        this.FilterByRange = modePresets.FilterByRange;
    }
}
