#nullable disable

using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
#pragma warning disable 1591

    /// <summary>
    /// Advanced settings for the Edge target
    /// </summary>
    [ConfigNodeDescriptor(
        "Application/Targets/Edge",
        "Advanced settings for the Edge target")]
    internal class SettingsViewTargetEdge : SettingsViewBase
    {
        /// <summary>
        /// Unlike the Robust Filter view, every entry here is readable and writable at Normal user
        /// level.
        /// </summary>
        public SettingsViewTargetEdge(IConfigRoot root)
            : base(root)
        {
        }


        /// <summary>
        /// Point spacing used when scanning an edge
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/Edge/Scan Point Spacing", 0.0001,
            typeof(double), "Point spacing used when scanning an edge", UnitType.Linear, "[0.000001,0.01]", UserLevel.Normal, UserLevel.Normal)]
        public double ScanPointSpacing
        {
            // The range [0.000001,0.01] is a linear distance. The default of 0.0001 gives 50
            // points across a 0.005 clearance zone.
            get => HelperGet<double>(nameof(ScanPointSpacing));
            set => HelperSet<double>(value, nameof(ScanPointSpacing));
        }


        /// <summary>
        /// Clearance zone to define when scanning an edge
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/Edge/Clearance Zone", 0.005,
            typeof(double), "Clearance zone to scan around the EdgePoint", UnitType.Linear, "[0.000010,0.10]", UserLevel.Normal, UserLevel.Normal)]
        public double ClearanceZone
        {
            // The range lower bound, 0.000010, is ten times the smallest allowed point spacing. At
            // that extreme the zone still spans at least 10 points.
            get => HelperGet<double>(nameof(ClearanceZone));
            set => HelperSet<double>(value, nameof(ClearanceZone));
        }


        /// <summary>
        /// Quality threshold for scan points
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/Edge/Scan Quality Threshold", 75.0,
            typeof(double), "Quality threshold for scan points", UnitType.Decibel, "[0,255]", UserLevel.Normal, UserLevel.Normal)]
        public double ScanQualityThreshold
        {
            // UnitType.Decibel, with a range of [0,255]. The same default (75.0) and range are
            // used by the Hole target.
            get => HelperGet<double>(nameof(ScanQualityThreshold));
            set => HelperSet<double>(value, nameof(ScanQualityThreshold));
        }


        /// <summary>
        /// Should the returned point be the same distance below the surface as nominal edge point is below the nominal surface point
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/Edge/Use Nominal Offset", false,
            typeof(bool), "Should the returned point be the same distance below the surface as nominal edge point is below the nominal surface point", UnitType.None, "", UserLevel.Normal, UserLevel.Normal)]
        public bool UseNominalOffset
        {
            // Off by default, in which case the nominal below-surface offset is not carried over
            // to the returned point.
            get => HelperGet<bool>(nameof(UseNominalOffset));
            set => HelperSet<bool>(value, nameof(UseNominalOffset));
        }
    }
}
