#nullable disable

using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings;

#pragma warning disable 1591

/// <summary>
/// Advanced settings for the Hole target
/// </summary>
[ConfigNodeDescriptor(
    "Application/Targets/Hole",
    "Advanced settings for the Hole target")]
internal class SettingsViewTargetHole : SettingsViewBase
{
    /// <summary>
    /// The Hole view mirrors the Edge view's clearance, spacing and quality entries, using the same
    /// defaults and ranges. These settings are stored under separate Hole paths, so changing one
    /// target does not affect the other.
    /// </summary>
    public SettingsViewTargetHole(IConfigRoot root)
        : base(root)
    {
    }


    /// <summary>
    /// Clearance zone to define when scanning a hole
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Hole/Clearance Zone", 0.005,
        typeof(double), "Clearance zone to scan around the hole", UnitType.Linear, "[0.000010,0.10]", UserLevel.Normal, UserLevel.Normal)]
    public double ClearanceZone
    {
        // The default of 0.005 and range [0.000010,0.10] are identical to the Edge clearance zone.
        get => HelperGet<double>(nameof(ClearanceZone));
        set => HelperSet<double>(value, nameof(ClearanceZone));
    }


    /// <summary>
    /// Number of scan lines to take when scanning for a hole
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Hole/Number of Scan Lines", 4,
        typeof(int), "Number of scan lines", UnitType.None, "[2,100]", UserLevel.Normal, UserLevel.Normal)]
    public int NumberOfScanLines
    {
        // At least 2 scan lines are required; values of 0 or 1 are outside the range. The default
        // is 4.
        get => HelperGet<int>(nameof(NumberOfScanLines));
        set => HelperSet<int>(value, nameof(NumberOfScanLines));
    }


    /// <summary>
    /// Point spacing used when scanning a hole
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Hole/Scan Point Spacing", 0.0001,
        typeof(double), "Point spacing used when scanning a hole", UnitType.Linear, "[0.000001,0.01]", UserLevel.Normal, UserLevel.Normal)]
    public double ScanPointSpacing
    {
        get => HelperGet<double>(nameof(ScanPointSpacing));
        set => HelperSet<double>(value, nameof(ScanPointSpacing));
    }


    /// <summary>
    /// Quality threshold for scan points
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Hole/Scan Quality Threshold", 75.0,
        typeof(double), "Quality threshold for scan points", UnitType.Decibel, "[0,255]", UserLevel.Normal, UserLevel.Normal)]
    public double ScanQualityThreshold
    {
        // The default of 75.0 and the range [0,255] match the Edge quality threshold.
        get => HelperGet<double>(nameof(ScanQualityThreshold));
        set => HelperSet<double>(value, nameof(ScanQualityThreshold));
    }


    /// <summary>
    /// Depth of the chamfer
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Hole/Chamfer Depth", 0.0,
        typeof(double), "Depth of the chamfer", UnitType.Linear, "[0,1.0]", UserLevel.Normal, UserLevel.Normal)]
    public double ChamferDepth
    {
        // The default of 0.0 is at the bottom of the closed range.
        get => HelperGet<double>(nameof(ChamferDepth));
        set => HelperSet<double>(value, nameof(ChamferDepth));
    }


    /// <summary>
    /// Angle of the chamfer
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Hole/Chamfer Angle", 0.785,
        typeof(double), "Angle of the chamfer", UnitType.Angular, "[0,1.57]", UserLevel.Normal, UserLevel.Normal)]
    public double ChamferAngle
    {
        // Angular unit. The default of 0.785 and the upper bound of 1.57 are close to pi/4 and
        // pi/2 respectively.
        get => HelperGet<double>(nameof(ChamferAngle));
        set => HelperSet<double>(value, nameof(ChamferAngle));
    }
}
