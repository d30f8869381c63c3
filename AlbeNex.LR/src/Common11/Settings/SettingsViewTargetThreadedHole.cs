using AlbeNex.LR.Common11.Settings.Config;
using System.Linq;

namespace AlbeNex.LR.Common11.Settings
{
    /// <summary>
    /// Configuration settings for a threaded hole
    /// </summary>
    [ConfigNodeDescriptor("Application/Targets/ThreadedHole", "Advanced settings for the threaded hole target")]
    internal class SettingsViewTargetThreadedHole : SettingsViewBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">The root configuration node</param>
        public SettingsViewTargetThreadedHole(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Gets or sets the cylinder axis fixed flag
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/ThreadedHole/Fix Axis", false, typeof(bool), "Fix the cylinder axis during fitting", UnitType.None, "", UserLevel.Normal, UserLevel.Normal)]
        public bool FixAxis
        {
            // HelperGet and HelperSet take no key, so the entry is found by this member's
            // descriptor; renaming the property or its path breaks the link.
            get { return HelperGet<bool>(); }
            set { HelperSet<bool>(value); }
        }

        /// <summary>
        /// Gets or sets the cylinder radius fixed flag
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/ThreadedHole/Fix Radius", false, typeof(bool), "Fix the cylinder radius during fitting", UnitType.None, "", UserLevel.Normal, UserLevel.Normal)]
        public bool FixRadius
        {
            get { return HelperGet<bool>(); }
            set { HelperSet<bool>(value); }
        }

        /// <summary>
        /// Gets or sets the cylinder point spacing during a scan
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/ThreadedHole/Scan Point Spacing", 0.0001, typeof(double), "Point spacing used when scanning a threaded hole", UnitType.Linear, "[0.000001,0.01]", UserLevel.Normal, UserLevel.Normal)]
        public double ScanPointSpacing
        {
            // Default 0.0001 lies inside the allowed range of 0.000001 to 0.01 in linear units.
            get { return HelperGet<double>(); }
            set { HelperSet<double>(value); }
        }

        /// <summary>
        /// Gets or sets the cylinder line spacing during a scan
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/ThreadedHole/Scan Line Spacing", 0.0005, typeof(double), "Point spacing used when scanning a threaded hole", UnitType.Linear, "[0.000001,0.01]", UserLevel.Normal, UserLevel.Normal)]
        public double ScanLineSpacing
        {
            // Default 0.0005 is five times the default point spacing, so lines are sparser than
            // points along a line.
            get { return HelperGet<double>(); }
            set { HelperSet<double>(value); }
        }

        /// <summary>
        /// Gets or sets the quality threshold of a cylinder scan
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/ThreadedHole/Scan Quality Threshold", 75.0, typeof(double), "Quality threshold for scan points", UnitType.Decibel, "[0,255]", UserLevel.Normal, UserLevel.Normal)]
        public double ScanQualityThreshold
        {
            // The range of 0 to 255 in decibels bounds the threshold; the default is 75.
            get { return HelperGet<double>(); }
            set { HelperSet<double>(value); }
        }

        /// <summary>
        /// Gets or sets the cylinder radius tolerance
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/ThreadedHole/Radius Tolerance", 0.005, typeof(double), "The tolerance of the radius of the cylinder", UnitType.Linear, "[0.000001,1.0]", UserLevel.Normal, UserLevel.Normal)]
        public double RadiusTolerance
        {
            // Radius and plane tolerances share the range 0.000001 to 1.0; the defaults are 0.005
            // and 0.001.
            get { return HelperGet<double>(); }
            set { HelperSet<double>(value); }
        }

        /// <summary>
        /// Gets or sets the cylinder base plane tolerance
        /// </summary>
        [ConfigEntryDescriptor("Application/Targets/ThreadedHole/Plane Tolerance", 0.001, typeof(double), "The tolerance of the distance from the base plane", UnitType.Linear, "[0.000001,1.0]", UserLevel.Normal, UserLevel.Normal)]
        public double PlaneTolerance
        {
            get { return HelperGet<double>(); }
            set { HelperSet<double>(value); }
        }
    }
}
