/*
 * Exposes the Robust Filter tuning values as typed properties that are visible and editable only
 * at Developer user level, all grouped under one config node path. Every property getter and
 * setter passes its own name, taken from nameof, to the base class's HelperGet and HelperSet, so
 * the class keeps no values of its own. The attribute on each property declares its config path,
 * its default, its stored type, its display label, its unit, its allowed range and two user
 * levels. Most properties store their own type directly. SmoothingMode is the exception: it stores
 * text and converts it to and from the AdvancedFilterSmoothingMode enum.
 */
#nullable disable

using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings;

#pragma warning disable 1591

/// <summary>
/// Advanced settings for Robust Filter (SettingsViewTargetAdvancedFilterRobust)
/// </summary>
[ConfigNodeDescriptor(
    "Application/Targets/Measurement Modes/Robust Filter",
    "Robust Filter settings (Developer only)")]
internal class SettingsViewTargetAdvancedFilterRobust : SettingsViewBase
{
    /// <summary>
    /// The constructor only hands the config root to the base class, so every read and write below
    /// goes through that root.
    /// </summary>
    public SettingsViewTargetAdvancedFilterRobust(IConfigRoot root)
        : base(root)
    {
    }


    /// <summary>
    /// Filter points by range before velocity based filtering
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Filter By Range", false,
        typeof(bool), "Robust Filter - Filter By Range", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
    public bool FilterByRange
    {
        // Reads the flag by the name string "FilterByRange". Because getter and setter both use
        // nameof, renaming the property changes the name used on both sides together. The declared
        // default is false, so range filtering is off unless this is set.
        get => HelperGet<bool>(nameof(FilterByRange));
        // Writes the flag under the same name string the getter reads, so a set followed by a get
        // returns the new value from the shared config root.
        set => HelperSet<bool>(value, nameof(FilterByRange));
    }


    /// <summary>
    /// Range threshold for range based filtering
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Range Threshold", 0.25,
        typeof(double), "Robust Filter - Range Threshold", UnitType.Linear, "[0.0,12.0]", UserLevel.Developer, UserLevel.Developer)]
    public double RangeThreshold
    {
        // The declared default is 0.25 in linear units, and the declared range [0.0,12.0] includes
        // both ends, so a threshold of zero is inside it.
        get => HelperGet<double>(nameof(RangeThreshold));
        set => HelperSet<double>(value, nameof(RangeThreshold));
    }


    /// <summary>
    /// Velocity threshold for velocity based filtering
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Velocity Threshold", 5.0,
        typeof(double), "Robust Filter - Velocity Threshold", UnitType.None, "[0.0,500.0]", UserLevel.Developer, UserLevel.Developer)]
    public double RobustVelocityThreshold
    {
        // Unlike RangeThreshold, this threshold is declared with UnitType.None. Its default is 5.0
        // and its inclusive range is [0.0,500.0].
        get => HelperGet<double>(nameof(RobustVelocityThreshold));
        set => HelperSet<double>(value, nameof(RobustVelocityThreshold));
    }


    /// <summary>
    /// Global factor used for spike finder
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Detect Spikes Global Factor", 15.0,
        typeof(double), "Robust Filter - Detect Spikes Global Factor", UnitType.None, "(0.0,500.0]", UserLevel.Developer, UserLevel.Developer)]
    public double DetectSpikesGlobalFactor
    {
        // The range "(0.0,500.0]" opens with a parenthesis, which in interval notation leaves 0.0
        // out and keeps 500.0 in. The declared default is 15.0.
        get => HelperGet<double>(nameof(DetectSpikesGlobalFactor));
        set => HelperSet<double>(value, nameof(DetectSpikesGlobalFactor));
    }


    /// <summary>
    /// Global window used for spike finder
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Detect Spikes Global Window", 10,
        typeof(int), "Robust Filter - Detect Spikes Global Window", UnitType.None, "[1,200]", UserLevel.Developer, UserLevel.Developer)]
    public int DetectSpikesGlobalWindow
    {
        // Window sizes are ints with an inclusive range of [1,200], so a window of 0 lies outside
        // the declared range. The global default is 10.
        get => HelperGet<int>(nameof(DetectSpikesGlobalWindow));
        set => HelperSet<int>(value, nameof(DetectSpikesGlobalWindow));
    }


    /// <summary>
    /// Local factor used for spike finder
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Detect Spikes Local Factor", 4.0,
        typeof(double), "Robust Filter - Detect Spikes Local Factor", UnitType.None, "(0.0,500.0]", UserLevel.Developer, UserLevel.Developer)]
    public double DetectSpikesLocalFactor
    {
        // The local factor defaults to 4.0, against 15.0 for the global factor. Both share the
        // range "(0.0,500.0]".
        get => HelperGet<double>(nameof(DetectSpikesLocalFactor));
        set => HelperSet<double>(value, nameof(DetectSpikesLocalFactor));
    }


    /// <summary>
    /// Local window used for spike finder
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Detect Spikes Local Window", 31,
        typeof(int), "Robust Filter - Detect Spikes Local Window", UnitType.None, "[1,200]", UserLevel.Developer, UserLevel.Developer)]
    public int DetectSpikesLocalWindow
    {
        // The local window defaults to 31, larger than the global window's 10. The range is the
        // same [1,200].
        get => HelperGet<int>(nameof(DetectSpikesLocalWindow));
        set => HelperSet<int>(value, nameof(DetectSpikesLocalWindow));
    }


    /// <summary>
    /// Angular factor for Autonomous threshold
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Ang Factor", 10.0,
        typeof(double), "Robust Filter - Autonomous Angular Factor", UnitType.None, "(0.0,500.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousAngFactor
    {
        // The angular factor defaults to 10.0 with an exclusive lower bound, so 0.0 is outside
        // "(0.0,500.0]".
        get => HelperGet<double>(nameof(AutonomousAngFactor));
        set => HelperSet<double>(value, nameof(AutonomousAngFactor));
    }


    /// <summary>
    /// Linear factor for Autonomous threshold
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Lin Factor", 10.0,
        typeof(double), "Robust Filter - Autonomous Linear Factor", UnitType.None, "(0.0,500.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousLinFactor
    {
        // The linear factor has the same default, 10.0, and the same range as the angular factor.
        // Both are declared with UnitType.None.
        get => HelperGet<double>(nameof(AutonomousLinFactor));
        set => HelperSet<double>(value, nameof(AutonomousLinFactor));
    }


    /// <summary>
    /// Steps window for Autonomous threshold
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Steps Window", 9,
        typeof(int), "Robust Filter - Autonomous Steps Window", UnitType.None, "[1,200]", UserLevel.Developer, UserLevel.Developer)]
    public int AutonomousStepsWindow
    {
        // The steps window defaults to 9 within an inclusive range of [1,200].
        get => HelperGet<int>(nameof(AutonomousStepsWindow));
        set => HelperSet<int>(value, nameof(AutonomousStepsWindow));
    }


    /// <summary>
    /// Verification window for Autonomous
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Verification Window", 7,
        typeof(int), "Robust Filter - Autonomous Verification Window", UnitType.None, "[1,200]", UserLevel.Developer, UserLevel.Developer)]
    public int AutonomousVerificationWindow
    {
        // The verification window defaults to 7, also within [1,200].
        get => HelperGet<int>(nameof(AutonomousVerificationWindow));
        set => HelperSet<int>(value, nameof(AutonomousVerificationWindow));
    }


    /// <summary>
    /// Angular noise floor for Autonomous threshold
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Angular Noise Floor", 1e-6,
        typeof(double), "Robust Filter - Autonomous Angular Noise Floor", UnitType.None, "(0.0,1.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousAngularNoiseFloor
    {
        // The angular noise floor defaults to 1e-6 within "(0.0,1.0]", so it must be positive. It
        // is declared with UnitType.None.
        get => HelperGet<double>(nameof(AutonomousAngularNoiseFloor));
        set => HelperSet<double>(value, nameof(AutonomousAngularNoiseFloor));
    }


    /// <summary>
    /// Range noise floor for Autonomous threshold
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Range Noise Floor", 1e-6,
        typeof(double), "Robust Filter - Autonomous Range Noise Floor", UnitType.Linear, "(0.0,1.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousRangeNoiseFloor
    {
        // The range noise floor has the same default and range as the angular one, but it is
        // declared with UnitType.Linear.
        get => HelperGet<double>(nameof(AutonomousRangeNoiseFloor));
        set => HelperSet<double>(value, nameof(AutonomousRangeNoiseFloor));
    }


    /// <summary>
    /// Isolated spike minimum factor for Autonomous
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Isolated Spike Min Factor", 2.0,
        typeof(double), "Robust Filter - Autonomous Isolated Spike Min Factor", UnitType.None, "(0.0,50.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousIsolatedSpikeMinFactor
    {
        // The minimum factor defaults to 2.0 within "(0.0,50.0]", a smaller upper bound than the
        // 500.0 used by the spike finder factors.
        get => HelperGet<double>(nameof(AutonomousIsolatedSpikeMinFactor));
        set => HelperSet<double>(value, nameof(AutonomousIsolatedSpikeMinFactor));
    }


    /// <summary>
    /// Isolated spike threshold factor for Autonomous
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Isolated Spike Threshold Factor", 3.0,
        typeof(double), "Robust Filter - Autonomous Isolated Spike Threshold Factor", UnitType.None, "(0.0,50.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousIsolatedSpikeThresholdFactor
    {
        // The threshold factor defaults to 3.0, above the minimum factor's 2.0, in the same
        // "(0.0,50.0]" range.
        get => HelperGet<double>(nameof(AutonomousIsolatedSpikeThresholdFactor));
        set => HelperSet<double>(value, nameof(AutonomousIsolatedSpikeThresholdFactor));
    }


    /// <summary>
    /// Segment baseline noise factor for Autonomous
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Segment Baseline Factor", 0.5,
        typeof(double), "Robust Filter - Autonomous Segment Baseline Factor", UnitType.None, "(0.0,10.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousSegmentBaselineFactor
    {
        // The baseline factor defaults to 0.5 within "(0.0,10.0]".
        get => HelperGet<double>(nameof(AutonomousSegmentBaselineFactor));
        set => HelperSet<double>(value, nameof(AutonomousSegmentBaselineFactor));
    }


    /// <summary>
    /// Segment flatness factor for Autonomous
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Segment Flatness Factor", 0.8,
        typeof(double), "Robust Filter - Autonomous Segment Flatness Factor", UnitType.None, "(0.0,10.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousSegmentFlatnessFactor
    {
        // The flatness factor defaults to 0.8 in the same "(0.0,10.0]" range as the baseline
        // factor.
        get => HelperGet<double>(nameof(AutonomousSegmentFlatnessFactor));
        set => HelperSet<double>(value, nameof(AutonomousSegmentFlatnessFactor));
    }


    /// <summary>
    /// NMS cluster window for Autonomous
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Nms Cluster Window", 12,
        typeof(int), "Robust Filter - Autonomous NMS Cluster Window", UnitType.None, "[1,500]", UserLevel.Developer, UserLevel.Developer)]
    public int AutonomousNmsClusterWindow
    {
        // The cluster window defaults to 12. Its inclusive range is [1,500], wider than the
        // [1,200] used by the spike windows.
        get => HelperGet<int>(nameof(AutonomousNmsClusterWindow));
        set => HelperSet<int>(value, nameof(AutonomousNmsClusterWindow));
    }


    /// <summary>
    /// Minimum step threshold for Autonomous
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Min Step", 7.5e-4,
        typeof(double), "Robust Filter - Autonomous Min Step", UnitType.Linear, "(0.0,1.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousMinStep
    {
        // The minimum step defaults to 7.5e-4 in linear units within "(0.0,1.0]".
        // SmoothingRangeSigma has the same default.
        get => HelperGet<double>(nameof(AutonomousMinStep));
        set => HelperSet<double>(value, nameof(AutonomousMinStep));
    }


    /// <summary>
    /// Minimum gap threshold for Autonomous
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Min Gap", 2.0e-3,
        typeof(double), "Robust Filter - Autonomous Min Gap", UnitType.Linear, "(0.0,1.0]", UserLevel.Developer, UserLevel.Developer)]
    public double AutonomousMinGap
    {
        // The minimum gap defaults to 2.0e-3 in linear units, larger than the 7.5e-4 minimum step.
        // The range is the same "(0.0,1.0]".
        get => HelperGet<double>(nameof(AutonomousMinGap));
        set => HelperSet<double>(value, nameof(AutonomousMinGap));
    }


    /// <summary>
    /// Minimum segment length for Autonomous
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Min Segment Length", 15,
        typeof(int), "Robust Filter - Autonomous Min Segment Length", UnitType.None, "[1,500]", UserLevel.Developer, UserLevel.Developer)]
    public int AutonomousMinSegmentLength
    {
        // The minimum segment length defaults to 15 within [1,500], so a value of zero is outside
        // the declared range.
        get => HelperGet<int>(nameof(AutonomousMinSegmentLength));
        set => HelperSet<int>(value, nameof(AutonomousMinSegmentLength));
    }

    /// <summary>
    /// NMS (Non-Maximum Suppression) clustering for isolated spike screening
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Enable Nms", false,
        typeof(bool), "Robust Filter - Autonomous Enable NMS", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
    public bool AutonomousEnableNms
    {
        // The NMS switch defaults to false, so this clustering is off unless it is set.
        get => HelperGet<bool>(nameof(AutonomousEnableNms));
        set => HelperSet<bool>(value, nameof(AutonomousEnableNms));
    }

    /// <summary>
    /// Hard minimum segment length for isolated spike chain protection
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Autonomous Hard Min Length", 11,
        typeof(int), "Robust Filter - Autonomous Hard Min Length", UnitType.None, "[0,500]", UserLevel.Developer, UserLevel.Developer)]
    public int AutonomousHardMinLength
    {
        // Unlike AutonomousMinSegmentLength, this range is [0,500], so 0 is allowed. The default
        // of 11 is below that setting's default of 15.
        get => HelperGet<int>(nameof(AutonomousHardMinLength));
        set => HelperSet<int>(value, nameof(AutonomousHardMinLength));
    }


    /// <summary>
    /// Segmented factor used for spike finder when using Adaptive weighting mode
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Detect Spikes Segmented Factor", 3.5,
        typeof(double), "Robust Filter - Detect Spikes Segmented Factor", UnitType.None, "(0.0,500.0]", UserLevel.Developer, UserLevel.Developer)]
    public double DetectSpikesSegmentedFactor
    {
        // The segmented factor defaults to 3.5, between the local factor's 4.0 and the isolated
        // spike threshold factor's 3.0.
        get => HelperGet<double>(nameof(DetectSpikesSegmentedFactor));
        set => HelperSet<double>(value, nameof(DetectSpikesSegmentedFactor));
    }


    /// <summary>
    /// Segmented window used for spike finder when using Adaptive weighting mode
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Detect Spikes Segmented Window", 10,
        typeof(int), "Robust Filter - Detect Spikes Segmented Window", UnitType.None, "[1,200]", UserLevel.Developer, UserLevel.Developer)]
    public int DetectSpikesSegmentedWindow
    {
        // The segmented window defaults to 10, the same as the global window, within [1,200].
        get => HelperGet<int>(nameof(DetectSpikesSegmentedWindow));
        set => HelperSet<int>(value, nameof(DetectSpikesSegmentedWindow));
    }

    /// <summary>
    /// Smoothing guided filter filter mode
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Smoothing Mode",
        nameof(AdvancedFilterSmoothingMode.Adaptive),
        typeof(string), "Robust Filter - Smoothing Mode", UnitType.None, "{Adaptive|Poly1|Poly2|Bilateral|Median}", UserLevel.Developer, UserLevel.Developer)]
    public AdvancedFilterSmoothingMode SmoothingMode
    {
        // The config entry is declared as typeof(string), with a default of "Adaptive" taken from
        // nameof, so the stored value is text and this getter converts it to the enum.
        get
        {
            // Enum.TryParse with ignoreCase true accepts any letter case, so a stored "adaptive"
            // yields Adaptive. It also accepts numeric text such as "3" and casts it to the enum
            // even if no member has that value.
            if (!Enum.TryParse(HelperGet<string>(nameof(SmoothingMode)), true, out AdvancedFilterSmoothingMode result))
            {
                // When the text is null or matches no member, for example "Gaussian", the getter
                // returns Bilateral, not the declared default Adaptive.
                result = AdvancedFilterSmoothingMode.Bilateral;
            }
            // Returns either the parsed member or the Bilateral fallback. The getter never throws
            // on bad stored text.
            return result;
        }
        // Writes the enum as text through ToString, which gives the member name for a defined
        // value. A named value therefore round-trips through the getter unchanged, while an
        // undefined value is written as digits.
        set => HelperSet<string>(value.ToString(), nameof(SmoothingMode));
    }


    /// <summary>
    /// Smoothing guided filter filter window
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Smoothing Window", 31,
        typeof(int), "Robust Filter - Smoothing Window", UnitType.None, "[0,500]", UserLevel.Developer, UserLevel.Developer)]
    public int SmoothingWindow
    {
        // The smoothing window defaults to 31 within [0,500]. Unlike the spike finder windows, 0
        // is inside the declared range.
        get => HelperGet<int>(nameof(SmoothingWindow));
        set => HelperSet<int>(value, nameof(SmoothingWindow));
    }


    /// <summary>
    /// Smoothing guided filter filter spatial sigma
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Smoothing Spatial Sigma", 5.0,
        typeof(double), "Robust Filter - Smoothing Spatial Sigma", UnitType.None, "(0.0,500.0]", UserLevel.Developer, UserLevel.Developer)]
    public double SmoothingSpatialSigma
    {
        // The spatial sigma defaults to 5.0 within "(0.0,500.0]" and is declared with
        // UnitType.None.
        get => HelperGet<double>(nameof(SmoothingSpatialSigma));
        set => HelperSet<double>(value, nameof(SmoothingSpatialSigma));
    }


    /// <summary>
    /// Smoothing guided filter filter range sigma
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Smoothing Range Sigma", 7.5e-4,
        typeof(double), "Robust Filter - Smoothing Range Sigma", UnitType.Linear, "(0.0,1.0]", UserLevel.Developer, UserLevel.Developer)]
    public double SmoothingRangeSigma
    {
        // The range sigma defaults to 7.5e-4 in linear units within "(0.0,1.0]", matching the
        // AutonomousMinStep default.
        get => HelperGet<double>(nameof(SmoothingRangeSigma));
        set => HelperSet<double>(value, nameof(SmoothingRangeSigma));
    }


    /// <summary>
    /// Smoothing guided filter filter depth noise floor
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Smoothing Range Noise Floor", 1e-6,
        typeof(double), "Robust Filter - Smoothing Range Noise Floor", UnitType.Linear, "(0.0,1.0]", UserLevel.Developer, UserLevel.Developer)]
    public double SmoothingRangeNoiseFloor
    {
        // The range noise floor defaults to 1e-6 in linear units, the same as
        // AutonomousRangeNoiseFloor.
        get => HelperGet<double>(nameof(SmoothingRangeNoiseFloor));
        set => HelperSet<double>(value, nameof(SmoothingRangeNoiseFloor));
    }


    /// <summary>
    /// Smoothing bilateral filter factor
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Smoothing Factor", 4.0,
        typeof(double), "Robust Filter - Smoothing Factor", UnitType.None, "(0.0,500.0]", UserLevel.Developer, UserLevel.Developer)]
    public double SmoothingFactor
    {
        // The smoothing factor defaults to 4.0 within "(0.0,500.0]", the same as the local spike
        // factor.
        get => HelperGet<double>(nameof(SmoothingFactor));
        set => HelperSet<double>(value, nameof(SmoothingFactor));
    }


    /// <summary>
    /// Smoothing smooth angles
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Robust Filter/Smoothing Smooth Angles", true,
        typeof(bool), "Robust Filter - Smoothing Smooth Angles", UnitType.None, "", UserLevel.Developer, UserLevel.Developer)]
    public bool SmoothingSmoothAngles
    {
        // This is the only bool in the class whose declared default is true, so angle smoothing is
        // on unless it is cleared.
        get => HelperGet<bool>(nameof(SmoothingSmoothAngles));
        // Writes the flag under the name "SmoothingSmoothAngles", which is the same string the
        // getter above reads.
        set => HelperSet<bool>(value, nameof(SmoothingSmoothAngles));
    }
}
