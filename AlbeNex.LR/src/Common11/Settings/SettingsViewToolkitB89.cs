using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    /// <summary>
    /// Configuration settings for the B89 Toolkit
    /// </summary>
    [ConfigNodeDescriptor("Application/Calibration/B89", "B89 Settings")]
    internal class SettingsViewToolkitB89 : SettingsViewBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">The root configuration node</param>
        public SettingsViewToolkitB89(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Gets or sets the number of end on repeats to do per tooling ball position
        /// </summary>
        [ConfigEntryDescriptor("Application/Calibration/B89/End On Measurement Count", 18, typeof(int), "Number of Measurements of the B89 End-On View Tb Pairs", UnitType.None, "[1,25]", UserLevel.Service, UserLevel.Service)]
        public int NumEndOnRepeats
        {
            // Only the Service level may read or change this count, which is kept between 1 and 25
            // with a default of 18.
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// Gets or sets the number of repeats to do for the standard view tooling ball pairs
        /// when running B89 toolkit
        /// </summary>
        [ConfigEntryDescriptor("Application/Calibration/B89/Standard View Repeats", 3, typeof(int), "Number of Repeats of the Tbs in B89 Standard Views", UnitType.None, "[1,10]", UserLevel.Service, UserLevel.Service)]
        public int NumStandardViewRepeats
        {
            // Standard view repeats are held to 1 to 10 with a default of 3, again at Service
            // level only.
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }
    }
}
