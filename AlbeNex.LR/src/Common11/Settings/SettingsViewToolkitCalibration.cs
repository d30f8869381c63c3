using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    /// <summary>
    /// Configuration settings for the calibration toolkit
    /// </summary>
    [ConfigNodeDescriptor("Application/Calibration/Angle", "Angle Calibration Settings")]
    [ConfigNodeDescriptor("Application/Calibration/Range", "Range Calibration Settings")]
    internal class SettingsViewToolkitCalibration : SettingsViewBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">The root configuration node</param>
        public SettingsViewToolkitCalibration(IConfigRoot root)
            : base(root)
        {
        }
        /// <summary>
        /// Gets or sets whether or not to capture video snapshots after each measurement
        /// in angle calibration.
        /// </summary>
        [ConfigEntryDescriptor("Application/Calibration/Angle/Capture Video Snapshots", true, typeof(bool), "Capture a video snapshot of each tooling ball", UnitType.None, "", UserLevel.Service, UserLevel.Service)]
        public bool CaptureVideoSnapshots
        {
            // This entry sits under the Angle node, one of the two nodes this class declares.
            get { return HelperGet<bool>(); }
            set { HelperSet<bool>(value); }
        }

        /// <summary>
        /// Gets or sets the range calibration filter window size
        /// </summary>
        [ConfigEntryDescriptor("Application/Calibration/Range/Filter Window Size", 24, typeof(int), "Number of range samples to average in each fixed collection window", UnitType.None, "[1,1000]", UserLevel.Production, UserLevel.Production)]
        public int RangeCalibrationFilterWindowSize
        {
            // This entry sits under the Range node and needs Production level; the window holds 1
            // to 1000 samples, 24 by default.
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

    }
}
