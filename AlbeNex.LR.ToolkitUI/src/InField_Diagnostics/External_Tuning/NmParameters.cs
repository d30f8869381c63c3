/*
 * Keeps one axis's PID, lead, low pass, five notch and feed forward filter settings in private
 * fields and exposes them as properties, whose category, display name, description and browsable
 * attributes decide how a property grid shows them. ImportParameters fills the fields from a keyed
 * config store for a chosen axis, and ExportParameters writes them back. Both get their group and
 * key names from SetupStringNames, and the key's index in that table is the only link between a
 * key and its field. The constructor creates five NotchFilter objects, and the numbered notch
 * properties, the NotchFilters property, comparison and copy all index into that same list.
 * CompareParameters and CopyParameters go field by field against another instance, and ToString
 * gives a one-line summary that leaves out notch filters 1 to 4.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using AlbeNex.LR.ToolkitUI.JRH.InFieldDiagnostics.Classes;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI.Properties;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// All state sits in private fields and every public property passes straight through to one of
    /// them, so what is edited in the grid is exactly what ExportParameters writes and
    /// CompareParameters checks.
    /// </summary>
    class NmParameters : IControlParameters
    {
        #region Variables

        /// <summary>
        /// Must match the highest sort index passed to CustomSortedCategory. There are nine groups:
        /// PID 1, Lead 2, Low Pass 3, Notch 0 to 4 as 4 to 8, and Feed Forward 9.
        /// </summary>
        private const int CategoryCount = 9;

        /// <summary>
        /// These backing fields are passed as out arguments in ImportParameters, so they have to
        /// stay fields. C# does not allow a property as an out argument.
        /// </summary>
        private bool _pidFilterEnable;
        private int _pidFilterP;
        private int _pidFilterI;
        private int _pidFilterD;

        /// <summary>
        /// Lead zero and pole are plain ints, and nothing checks how one relates to the other.
        /// Whatever the store holds is kept as it is.
        /// </summary>
        private bool _leadFilterEnable;
        private int _leadFilterZero;
        private int _leadFilterPole;

        /// <summary>
        /// The low pass cutoff is kept in the same integer units the store uses. Unlike the notch
        /// depths, it is not scaled on import or export.
        /// </summary>
        private bool _lowPassFilterEnable;
        private int _lowPassFilterCutoffFreq;
        /// <summary>
        /// Holds exactly five entries once the constructor has run. The numbered notch properties
        /// index 0 to 4 with no checks of their own, so a shorter list would make them throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private List<NotchFilter> _notchFilters;

        /// <summary>
        /// Feed forward values go to and from the store as unscaled integers, in the key order
        /// Enabled, Gravity, Friction, Velocity, Acc.
        /// </summary>
        private bool _feedForwardFilterEnable;
        private int _feedForwardFilterGravity;
        private int _feedForwardFilterFriction;
        private int _feedForwardFilterVelocity;
        private int _feedForwardFilterAcceleration;


        #endregion

        /// <summary>
        /// Settings for one notch filter. The public fields are written directly by
        /// ImportParameters through out arguments and by CopyParameters. The constants give the
        /// property grid labels that all five notch groups share.
        /// </summary>
        internal class NotchFilter
        {
            #region Notch Filter - Constants

            // Enable
            public const string EnableDisplayName = "Enable";
            /// <summary>
            /// These display name and description constants are used as attribute arguments on all
            /// five notch groups, which C# allows only because they are const. Editing one changes
            /// the grid label of every group at once.
            /// </summary>
            public const string EnableDescription = "Enables the Notch Filter.";

            // Low Cutoff Frequency
            public const string LowFreqDisplayName = "Low Cutoff Frequency";
            /// <summary>
            /// Notch frequencies are integers, so a fractional Hz value cannot be stored in a notch
            /// filter.
            /// </summary>
            public const string LowFreqDescription = "Low Cutoff Frequency. [Hz]";

            // High Cutoff Frequency
            public const string HighFreqDisplayName = "High Cutoff Frequency";
            public const string HighFreqDescription = "High Cutoff Frequency. [Hz]";

            // Low Depth
            public const string LowDepthDisplayName = "Low Depth";
            /// <summary>
            /// The two depths are stored, moved and compared separately. Nothing in this class
            /// works out their ratio.
            /// </summary>
            public const string LowDepthDescription = "Low Depth, the ratio of the low and high depth determines the width.";

            // High Depth
            public const string HighDepthDisplayName = "High Depth";
            public const string HighDepthDescription = "High Depth, the ratio of the low and high depth determines the width.";

            #endregion

            /// <summary>
            /// Enable, LowFreq and HighFreq are fields because ImportParameters passes them as out
            /// arguments on a list element. This compiles only while NotchFilter is a class: for a
            /// struct, the list indexer would return a copy, which cannot be passed by out.
            /// </summary>
            public bool Enable;
            public int LowFreq;
            public int HighFreq;
            /// <summary>
            /// Held as a fraction here. The store keeps it as an integer scaled by 100000.
            /// </summary>
            public double LowDepth;
            /// <summary>
            /// Like LowDepth, this is a fraction that ExportParameters multiplies by 100000 and
            /// rounds. For example, 0.5 is written as 50000.
            /// </summary>
            public double HighDepth;
        }

        /// <summary>
        /// With Browsable(false) the grid does not show the list itself. The numbered properties
        /// below reach the same objects field by field.
        /// </summary>
        [Browsable(false)]
        public List<NotchFilter> NotchFilters
        {
            get
            {
                // Returns a new list but the same NotchFilter objects, so callers can change
                // filter values through it but cannot add, remove or replace this instance's
                // entries.
                return new List<NotchFilter>(_notchFilters);
            }
            // A null value throws NullReferenceException at the Count check, so the current
            // filters stay in place.
            set
            {
                // A list whose count is not exactly five is ignored without any error, so the
                // Enable0..HighDepth4 properties can always index 0 to 4.
                if (value.Count != _notchFilterCount)
                    return;

                // The given NotchFilter objects are taken in as they are, not copied, so the
                // caller's list and this instance then share them.
                _notchFilters.Clear();
                // Because the objects are now shared, a later change made through the caller's own
                // list, or through a NotchFilters read on this instance, shows up in this
                // instance's numbered properties too.
                _notchFilters.AddRange(value);
            }
        }

        /// <summary>
        /// Creates one blank NotchFilter for each slot, so every notch property works before any
        /// import. All fields start at false or zero.
        /// </summary>
        public NmParameters()
        {
            // Make sure we have the right number of notch filters
            _notchFilters = new List<NotchFilter>();
            // _notchFilterCount is a static field that is set up before any instance is built, so
            // this loop runs five times even though the field is declared further down.
            for (int i = 0; i < _notchFilterCount; i++)
            {
                // Each slot gets its own object. If one object were shared by several slots, those
                // notch groups would all edit the same values.
                _notchFilters.Add(new NotchFilter());
            }
        }

        #region PID Filter

        // Enable
        [CustomSortedCategory("PID Filter", 1, CategoryCount)]
        [DisplayName("Enable")]
        [Description("Enables the PID Filter.")]
        [Browsable(true)]
        public bool PIDFilterEnable
        {
            get
            {
                return _pidFilterEnable;
            }
            set
            {
                _pidFilterEnable = value;
            }
        }

        // P
        [CustomSortedCategory("PID Filter", 1, CategoryCount)]
        [Description("Determines the overall response based on the position error.")]
        [Browsable(true)]
        public int P
        {
            // With no DisplayName attribute, the grid shows the property name P itself. The same
            // holds for I, D, Zero, Pole and the feed forward values.
            get
            {
                return _pidFilterP;
            }
            // There is no check here: a zero or negative gain is stored as given and exported
            // unchanged.
            set
            {
                _pidFilterP = value;
            }
        }

        // I
        [CustomSortedCategory("PID Filter", 1, CategoryCount)]
        [Description("Helps the system overcome static position errors based on summation of position error as a funciton of time.")]
        [Browsable(true)]
        public int I
        {
            get
            {
                // Read from and written to the store key I, at index 2 of the key table.
                return _pidFilterI;
            }
            set
            {
                _pidFilterI = value;
            }
        }

        // D
        [CustomSortedCategory("PID Filter", 1, CategoryCount)]
        [Description("Provides damping and stability based on the rate of change of the position error.")]
        [Browsable(true)]
        public int D
        {
            get
            {
                // Read from and written to the store key D, at index 3 of the key table.
                return _pidFilterD;
            }
            set
            {
                _pidFilterD = value;
            }
        }

        #endregion

        #region Lead Filter

        // Enable
        [CustomSortedCategory("Lead Filter", 2, CategoryCount)]
        [DisplayName("Enable")]
        [Description("Enables the Lead Filter.")]
        [Browsable(true)]
        public bool LeadFilterEnable
        {
            // Follows the PID pattern: the flag and the Zero and Pole values are stored, exported
            // and compared independently of one another.
            get
            {
                return _leadFilterEnable;
            }
            set
            {
                _leadFilterEnable = value;
            }
        }

        /// <summary>
        /// The property Zero maps to the store key Lead_Zero at index 5 in SetupStringNames. The
        /// names do not need to match; only the index links them.
        /// </summary>
        [CustomSortedCategory("Lead Filter", 2, CategoryCount)]
        [Description("Zero of Lead filter")]
        [Browsable(true)]
        public int Zero
        {
            get
            {
                return _leadFilterZero;
            }
            set
            {
                _leadFilterZero = value;
            }
        }

        /// <summary>
        /// Pole maps to the store key Lead_Pole at index 6.
        /// </summary>
        [CustomSortedCategory("Lead Filter", 2, CategoryCount)]
        [Description("Pole of Lead Filter")]
        [Browsable(true)]
        public int Pole
        {
            get
            {
                return _leadFilterPole;
            }
            set
            {
                _leadFilterPole = value;
            }
        }

        #endregion

        #region Low Pass Filter

        // Enable
        [CustomSortedCategory("Low Pass Filter", 3, CategoryCount)]
        [DisplayName("Enable")]
        [Description("Enables the Low Pass Filter.")]
        [Browsable(true)]
        public bool LowPassFilterEnable
        {
            get
            {
                // Read from LowPass_Filter_Enable, index 7.
                return _lowPassFilterEnable;
            }
            set
            {
                _lowPassFilterEnable = value;
            }
        }

        /// <summary>
        /// The property is CutoffFreq, while the store key is Cut_OFF_Freq at index 8. Only the
        /// table in SetupStringNames links the two.
        /// </summary>
        [CustomSortedCategory("Low Pass Filter", 3, CategoryCount)]
        [DisplayName("Cutoff Frequency")]
        [Description("Cutoff frequency for low pass filter. [Hz]")]
        [Browsable(true)]
        public int CutoffFreq
        {
            get
            {
                return _lowPassFilterCutoffFreq;
            }
            set
            {
                _lowPassFilterCutoffFreq = value;
            }
        }

        #endregion
        #region Notch Filter - 0

        // Enable
        [CustomSortedCategory("Notch Filter 0", 4, CategoryCount)]
        [DisplayName(NotchFilter.EnableDisplayName)]
        [Description(NotchFilter.EnableDescription)]
        [Browsable(true)]
        public bool Enable0
        {
            // Notch filter 0 is the only notch group marked Browsable(true). Notch filters 1 to 4
            // are hidden from the grid but still imported, exported, compared and copied.
            get
            {
                // Reads straight from the NotchFilter object at index 0. A value set through
                // NotchFilters, CopyParameters or ImportParameters is therefore seen here without
                // any extra step.
                return _notchFilters[0].Enable;
            }
            set
            {
                // Writes into the object at index 0. Any caller that kept that object from an
                // earlier NotchFilters read sees the change.
                _notchFilters[0].Enable = value;
            }
        }

        // Low Cutoff Frequency
        [CustomSortedCategory("Notch Filter 0", 4, CategoryCount)]
        [DisplayName(NotchFilter.LowFreqDisplayName)]
        [Description(NotchFilter.LowFreqDescription)]
        [Browsable(true)]
        public int LowFreq0
        {
            // Nothing checks that LowFreq0 stays below HighFreq0. The two bounds are stored
            // independently.
            get
            {
                return _notchFilters[0].LowFreq;
            }
            set
            {
                _notchFilters[0].LowFreq = value;
            }
        }

        // High Cutoff Frequency
        [CustomSortedCategory("Notch Filter 0", 4, CategoryCount)]
        [DisplayName(NotchFilter.HighFreqDisplayName)]
        [Description(NotchFilter.HighFreqDescription)]
        [Browsable(true)]
        public int HighFreq0
        {
            // Read from Notch0_HighFreq, index 11, and written back as an unscaled integer.
            get
            {
                return _notchFilters[0].HighFreq;
            }
            set
            {
                _notchFilters[0].HighFreq = value;
            }
        }

        // Low Depth
        [CustomSortedCategory("Notch Filter 0", 4, CategoryCount)]
        [DisplayName(NotchFilter.LowDepthDisplayName)]
        [Description(NotchFilter.LowDepthDescription)]
        [Browsable(true)]
        public double LowDepth0
        {
            // Held as a fraction. Entering 0.25 here exports as 25000, which imports back as 0.25.
            get
            {
                return _notchFilters[0].LowDepth;
            }
            // A value with more than five decimal places is accepted here but rounded on export,
            // so the extra places are lost in a round trip through the store.
            set
            {
                _notchFilters[0].LowDepth = value;
            }
        }

        // High Depth
        [CustomSortedCategory("Notch Filter 0", 4, CategoryCount)]
        [DisplayName(NotchFilter.HighDepthDisplayName)]
        [Description(NotchFilter.HighDepthDescription)]
        [Browsable(true)]
        public double HighDepth0
        {
            // Store key Notch0_HighDepth, index 13. The value is scaled by 100000 when it goes
            // into and comes out of the store.
            get
            {
                return _notchFilters[0].HighDepth;
            }
            set
            {
                _notchFilters[0].HighDepth = value;
            }
        }

        #endregion
        #region Notch Filter - 1

        // Enable
        [CustomSortedCategory("Notch Filter 1", 5, CategoryCount)]
        [DisplayName(NotchFilter.EnableDisplayName)]
        [Description(NotchFilter.EnableDescription)]
        [Browsable(false)]
        public bool Enable1
        {
            // Hidden from the grid. This value is changed only through the config store,
            // NotchFilters or code.
            get
            {
                return _notchFilters[1].Enable;
            }
            set
            {
                _notchFilters[1].Enable = value;
            }
        }

        // Low Cutoff Frequency
        [CustomSortedCategory("Notch Filter 1", 5, CategoryCount)]
        [DisplayName(NotchFilter.LowFreqDisplayName)]
        [Description(NotchFilter.LowFreqDescription)]
        [Browsable(false)]
        public int LowFreq1
        {
            get
            {
                // Each numbered group repeats notch 0's five properties against its own list
                // index. A property copied from another group must have its index changed, or it
                // will edit the wrong filter.
                return _notchFilters[1].LowFreq;
            }
            set
            {
                _notchFilters[1].LowFreq = value;
            }
        }

        // High Cutoff Frequency
        [CustomSortedCategory("Notch Filter 1", 5, CategoryCount)]
        [DisplayName(NotchFilter.HighFreqDisplayName)]
        [Description(NotchFilter.HighFreqDescription)]
        [Browsable(false)]
        public int HighFreq1
        {
            get
            {
                return _notchFilters[1].HighFreq;
            }
            set
            {
                _notchFilters[1].HighFreq = value;
            }
        }

        // Low Depth
        [CustomSortedCategory("Notch Filter 1", 5, CategoryCount)]
        [DisplayName(NotchFilter.LowDepthDisplayName)]
        [Description(NotchFilter.LowDepthDescription)]
        [Browsable(false)]
        public double LowDepth1
        {
            get
            {
                // Uses the same scaling as LowDepth0: held as a fraction and exported as the value
                // times 100000.
                return _notchFilters[1].LowDepth;
            }
            set
            {
                _notchFilters[1].LowDepth = value;
            }
        }

        // High Depth
        [CustomSortedCategory("Notch Filter 1", 5, CategoryCount)]
        [DisplayName(NotchFilter.HighDepthDisplayName)]
        [Description(NotchFilter.HighDepthDescription)]
        [Browsable(false)]
        public double HighDepth1
        {
            get
            {
                return _notchFilters[1].HighDepth;
            }
            set
            {
                _notchFilters[1].HighDepth = value;
            }
        }

        #endregion
        #region Notch Filter - 2

        // Enable
        [CustomSortedCategory("Notch Filter 2", 6, CategoryCount)]
        [DisplayName(NotchFilter.EnableDisplayName)]
        [Description(NotchFilter.EnableDescription)]
        [Browsable(false)]
        public bool Enable2
        {
            get
            {
                // Index 2 maps to the Notch2 store keys at indices 19 to 23 of the key table.
                return _notchFilters[2].Enable;
            }
            set
            {
                _notchFilters[2].Enable = value;
            }
        }

        // Low Cutoff Frequency
        [CustomSortedCategory("Notch Filter 2", 6, CategoryCount)]
        [DisplayName(NotchFilter.LowFreqDisplayName)]
        [Description(NotchFilter.LowFreqDescription)]
        [Browsable(false)]
        public int LowFreq2
        {
            get
            {
                return _notchFilters[2].LowFreq;
            }
            set
            {
                _notchFilters[2].LowFreq = value;
            }
        }

        // High Cutoff Frequency
        [CustomSortedCategory("Notch Filter 2", 6, CategoryCount)]
        [DisplayName(NotchFilter.HighFreqDisplayName)]
        [Description(NotchFilter.HighFreqDescription)]
        [Browsable(false)]
        public int HighFreq2
        {
            get
            {
                return _notchFilters[2].HighFreq;
            }
            set
            {
                _notchFilters[2].HighFreq = value;
            }
        }

        // Low Depth
        [CustomSortedCategory("Notch Filter 2", 6, CategoryCount)]
        [DisplayName(NotchFilter.LowDepthDisplayName)]
        [Description(NotchFilter.LowDepthDescription)]
        [Browsable(false)]
        public double LowDepth2
        {
            get
            {
                return _notchFilters[2].LowDepth;
            }
            set
            {
                _notchFilters[2].LowDepth = value;
            }
        }

        // High Depth
        [CustomSortedCategory("Notch Filter 2", 6, CategoryCount)]
        [DisplayName(NotchFilter.HighDepthDisplayName)]
        [Description(NotchFilter.HighDepthDescription)]
        [Browsable(false)]
        public double HighDepth2
        {
            get
            {
                return _notchFilters[2].HighDepth;
            }
            set
            {
                _notchFilters[2].HighDepth = value;
            }
        }

        #endregion
        #region Notch Filter - 3

        // Enable
        [CustomSortedCategory("Notch Filter 3", 7, CategoryCount)]
        [DisplayName(NotchFilter.EnableDisplayName)]
        [Description(NotchFilter.EnableDescription)]
        [Browsable(false)]
        public bool Enable3
        {
            get
            {
                // Index 3 maps to the Notch3 store keys at indices 24 to 28.
                return _notchFilters[3].Enable;
            }
            set
            {
                _notchFilters[3].Enable = value;
            }
        }

        // Low Cutoff Frequency
        [CustomSortedCategory("Notch Filter 3", 7, CategoryCount)]
        [DisplayName(NotchFilter.LowFreqDisplayName)]
        [Description(NotchFilter.LowFreqDescription)]
        [Browsable(false)]
        public int LowFreq3
        {
            get
            {
                return _notchFilters[3].LowFreq;
            }
            set
            {
                _notchFilters[3].LowFreq = value;
            }
        }

        // High Cutoff Frequency
        [CustomSortedCategory("Notch Filter 3", 7, CategoryCount)]
        [DisplayName(NotchFilter.HighFreqDisplayName)]
        [Description(NotchFilter.HighFreqDescription)]
        [Browsable(false)]
        public int HighFreq3
        {
            get
            {
                return _notchFilters[3].HighFreq;
            }
            set
            {
                _notchFilters[3].HighFreq = value;
            }
        }

        // Low Depth
        [CustomSortedCategory("Notch Filter 3", 7, CategoryCount)]
        [DisplayName(NotchFilter.LowDepthDisplayName)]
        [Description(NotchFilter.LowDepthDescription)]
        [Browsable(false)]
        public double LowDepth3
        {
            get
            {
                return _notchFilters[3].LowDepth;
            }
            set
            {
                _notchFilters[3].LowDepth = value;
            }
        }

        // High Depth
        [CustomSortedCategory("Notch Filter 3", 7, CategoryCount)]
        [DisplayName(NotchFilter.HighDepthDisplayName)]
        [Description(NotchFilter.HighDepthDescription)]
        [Browsable(false)]
        public double HighDepth3
        {
            get
            {
                return _notchFilters[3].HighDepth;
            }
            set
            {
                _notchFilters[3].HighDepth = value;
            }
        }

        #endregion
        #region Notch Filter - 4

        // Enable
        [CustomSortedCategory("Notch Filter 4", 8, CategoryCount)]
        [DisplayName(NotchFilter.EnableDisplayName)]
        [Description(NotchFilter.EnableDescription)]
        [Browsable(false)]
        public bool Enable4
        {
            get
            {
                // Index 4 is the highest slot. It maps to keys 29 to 33, the last notch keys
                // before feed forward.
                return _notchFilters[4].Enable;
            }
            set
            {
                _notchFilters[4].Enable = value;
            }
        }

        // Low Cutoff Frequency
        [CustomSortedCategory("Notch Filter 4", 8, CategoryCount)]
        [DisplayName(NotchFilter.LowFreqDisplayName)]
        [Description(NotchFilter.LowFreqDescription)]
        [Browsable(false)]
        public int LowFreq4
        {
            get
            {
                return _notchFilters[4].LowFreq;
            }
            set
            {
                _notchFilters[4].LowFreq = value;
            }
        }

        // High Cutoff Frequency
        [CustomSortedCategory("Notch Filter 4", 8, CategoryCount)]
        [DisplayName(NotchFilter.HighFreqDisplayName)]
        [Description(NotchFilter.HighFreqDescription)]
        [Browsable(false)]
        public int HighFreq4
        {
            get
            {
                return _notchFilters[4].HighFreq;
            }
            set
            {
                _notchFilters[4].HighFreq = value;
            }
        }

        // Low Depth
        [CustomSortedCategory("Notch Filter 4", 8, CategoryCount)]
        [DisplayName(NotchFilter.LowDepthDisplayName)]
        [Description(NotchFilter.LowDepthDescription)]
        [Browsable(false)]
        public double LowDepth4
        {
            get
            {
                return _notchFilters[4].LowDepth;
            }
            set
            {
                _notchFilters[4].LowDepth = value;
            }
        }

        // High Depth
        [CustomSortedCategory("Notch Filter 4", 8, CategoryCount)]
        [DisplayName(NotchFilter.HighDepthDisplayName)]
        [Description(NotchFilter.HighDepthDescription)]
        [Browsable(false)]
        public double HighDepth4
        {
            get
            {
                return _notchFilters[4].HighDepth;
            }
            set
            {
                _notchFilters[4].HighDepth = value;
            }
        }

        #endregion

        #region FeedForward Filter

        // Enable
        [CustomSortedCategory("Feed Forward Filter", 9, CategoryCount)]
        [DisplayName("Enable")]
        [Description("Enables the Feed Forward Filter.")]
        [Browsable(true)]
        public bool FeedForwardFilterEnable
        {
            // Feed forward uses sort index 9, the last category in the grid.
            get
            {
                return _feedForwardFilterEnable;
            }
            set
            {
                _feedForwardFilterEnable = value;
            }
        }

        // Gravity
        [CustomSortedCategory("Feed Forward Filter", 9, CategoryCount)]
        [Description("Force to counter effects of gravity.")]
        [Browsable(false)]
        public int Gravity
        {
            // Gravity, Friction and Velocity are hidden from the grid, while Enable and
            // Acceleration are shown. All five are still imported, exported, compared and copied.
            get
            {
                // Read from FeedFwd_Gravity, index 35.
                return _feedForwardFilterGravity;
            }
            set
            {
                _feedForwardFilterGravity = value;
            }
        }

        // Friction
        [CustomSortedCategory("Feed Forward Filter", 9, CategoryCount)]
        [Description("Force to counter effects of friction.")]
        [Browsable(false)]
        public int Friction
        {
            // Read from FeedFwd_Friction, index 36.
            get
            {
                return _feedForwardFilterFriction;
            }
            set
            {
                _feedForwardFilterFriction = value;
            }
        }

        // Velocity
        [CustomSortedCategory("Feed Forward Filter", 9, CategoryCount)]
        [Description("Changes output signal based on command velocity.")]
        [Browsable(false)]
        public int Velocity
        {
            // Read from FeedFwd_Velocity, index 37.
            get
            {
                return _feedForwardFilterVelocity;
            }
            set
            {
                _feedForwardFilterVelocity = value;
            }
        }

        // Acceleration
        [CustomSortedCategory("Feed Forward Filter", 9, CategoryCount)]
        [Description("Changes output signal based on command acceleration.")]
        [Browsable(true)]
        public int Acceleration
        {
            // Acceleration maps to FeedFwd_Acc at index 38, the last key that import and export
            // touch.
            get
            {
                return _feedForwardFilterAcceleration;
            }
            set
            {
                _feedForwardFilterAcceleration = value;
            }
        }
        #endregion

        /// <summary>
        /// Fixed at five. The constructor, the NotchFilters setter, the per-index properties and
        /// the config key table (Notch0 to Notch4) all depend on this count.
        /// </summary>
        private static int _notchFilterCount = 5;

        /// <summary>
        /// Reads every setting for one axis from the store. Returns true only if every value
        /// parsed. Single &amp; is used instead of &amp;&amp; so every key is still read and parsed
        /// after an earlier failure. A value that fails to parse is left at false or 0, as TryParse
        /// does.
        /// </summary>
        public bool ImportParameters(ICfgGeneric cfgScanParms, AxisType axis)
        {
            // Starts true and is only ever and-ed with parse results, so once it turns false it
            // stays false for the rest of the call.
            bool completeSuccess = true;

            // Depths are stored as integers and are parsed here first, then scaled into the notch
            // filter's double fields.
            int depth1 = 0, depth2 = 0;
            // Set again for each notch group, and decides whether that group's scaled depths are
            // applied.
            bool notchSuccess;
            string configGroup = string.Empty;
            // Has 42 slots because SetupStringNames writes indices 0 to 41. A shorter array would
            // make it throw IndexOutOfRangeException.
            string[] configParam = new string[42];
            // Fills the group name and the key table. Index n in configParam must match the field
            // read or written at index n below.
            SetupStringNames(ref configGroup, ref configParam, axis);

            #region PID Filter

            // Parse order follows the key table: index 0 is a bool and indices 1 to 3 are ints.
            // With NumberStyles.Integer, Int32.TryParse accepts surrounding spaces and a leading
            // sign but rejects decimals and anything outside the int range. So "12.5" or
            // "3000000000" fail and leave the field at 0.
            completeSuccess = completeSuccess &
                                bool.TryParse(cfgScanParms[configGroup, configParam[0]], out _pidFilterEnable) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[1]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _pidFilterP) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[2]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _pidFilterI) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[3]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _pidFilterD);
            #endregion
            #region Lead Filter

            // bool.TryParse accepts True or False in any letter case, which covers what
            // ExportParameters writes. A value like "1" or "yes" fails and leaves the flag false.
            completeSuccess = completeSuccess &
                                bool.TryParse(cfgScanParms[configGroup, configParam[4]], out _leadFilterEnable) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[5]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _leadFilterZero) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[6]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _leadFilterPole);
            #endregion
            #region Low Pass Filter

            // The cutoff is parsed straight into its field with no scaling, so the store value and
            // the grid value are the same number.
            completeSuccess = completeSuccess &
                                bool.TryParse(cfgScanParms[configGroup, configParam[7]], out _lowPassFilterEnable) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[8]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _lowPassFilterCutoffFreq);
            #endregion
            #region Notch Filter 0

            // out on a field of a list element works because the list returns the NotchFilter
            // reference and the field lives on that shared object. Enable, LowFreq and HighFreq
            // therefore change in place as each TryParse runs.
            notchSuccess =
                                bool.TryParse(cfgScanParms[configGroup, configParam[9]], out _notchFilters[0].Enable) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[10]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[0].LowFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[11]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[0].HighFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[12]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth1) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[13]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth2);
            // A notch failure lowers the overall result the same way a failure in any other group
            // does.
            completeSuccess = completeSuccess & notchSuccess;

            // The scaled depths are applied only when every key of this notch parsed. If one
            // failed, this notch keeps its previous depth values, while its other fields are
            // still overwritten.
            if (notchSuccess)
            {
                // Example: a stored value of 25000 gives 25000 / 100000.0 = 0.25. The .0 keeps the
                // division floating point, not integer.
                _notchFilters[0].LowDepth = depth1 / 100000.0;
                // Example: a stored 150000 gives 1.5. A negative stored value gives a negative
                // depth, since there is no range check.
                _notchFilters[0].HighDepth = depth2 / 100000.0;
            }
            #endregion
            #region Notch Filter 1

            // depth1 and depth2 are assigned by every TryParse, including failed ones, so a depth
            // read for notch 0 cannot carry over into notch 1.
            notchSuccess =
                                bool.TryParse(cfgScanParms[configGroup, configParam[14]], out _notchFilters[1].Enable) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[15]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[1].LowFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[16]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[1].HighFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[17]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth1) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[18]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth2);
            completeSuccess = completeSuccess & notchSuccess;

            // Same rule as notch 0: if any of keys 14 to 18 fails, notch 1 keeps the depths it had
            // before.
            if (notchSuccess)
            {
                _notchFilters[1].LowDepth = depth1 / 100000.0;
                _notchFilters[1].HighDepth = depth2 / 100000.0;
            }

            #endregion
            #region Notch Filter 2

            // Keys 19 to 23 feed notch 2 in the order Enable, LowFreq, HighFreq, LowDepth,
            // HighDepth.
            notchSuccess =
                                bool.TryParse(cfgScanParms[configGroup, configParam[19]], out _notchFilters[2].Enable) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[20]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[2].LowFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[21]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[2].HighFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[22]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth1) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[23]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth2);
            completeSuccess = completeSuccess & notchSuccess;

            if (notchSuccess)
            {
                _notchFilters[2].LowDepth = depth1 / 100000.0;
                _notchFilters[2].HighDepth = depth2 / 100000.0;
            }

            #endregion
            #region Notch Filter 3

            // Keys 24 to 28 feed notch 3 in the same five-field order.
            notchSuccess =
                                bool.TryParse(cfgScanParms[configGroup, configParam[24]], out _notchFilters[3].Enable) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[25]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[3].LowFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[26]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[3].HighFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[27]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth1) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[28]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth2);
            completeSuccess = completeSuccess & notchSuccess;

            if (notchSuccess)
            {
                _notchFilters[3].LowDepth = depth1 / 100000.0;
                _notchFilters[3].HighDepth = depth2 / 100000.0;
            }

            #endregion
            #region Notch Filter 4

            // Keys 29 to 33 feed notch 4, the last notch group.
            notchSuccess =
                                bool.TryParse(cfgScanParms[configGroup, configParam[29]], out _notchFilters[4].Enable) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[30]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[4].LowFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[31]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _notchFilters[4].HighFreq) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[32]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth1) &
                                 Int32.TryParse(cfgScanParms[configGroup, configParam[33]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out depth2);
            completeSuccess = completeSuccess & notchSuccess;

            // Notch 4's depth pair is applied only when all five of its keys parsed.
            if (notchSuccess)
            {
                _notchFilters[4].LowDepth = depth1 / 100000.0;
                _notchFilters[4].HighDepth = depth2 / 100000.0;
            }

            #endregion
            #region Feed Forward Filter

            // Feed-forward values are parsed even when a notch group failed, because & does not
            // short-circuit.
            completeSuccess = completeSuccess &
                                bool.TryParse(cfgScanParms[configGroup, configParam[34]], out _feedForwardFilterEnable) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[35]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _feedForwardFilterGravity) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[36]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _feedForwardFilterFriction) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[37]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _feedForwardFilterVelocity) &
                                Int32.TryParse(cfgScanParms[configGroup, configParam[38]], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out _feedForwardFilterAcceleration);

            #endregion
            // False means at least one key was missing or did not parse. Fields parsed before and
            // after that key have still been updated.
            return completeSuccess;
        }
        /// <summary>
        /// Writes every setting for one axis into the store with invariant culture, so
        /// ImportParameters can parse the values back on any locale.
        /// </summary>
        public void ExportParameters(ref ICfgGeneric cfgScanParms, AxisType axis)
        {
            // Temporary ints, reused for each notch group's scaled depths before they are turned
            // into strings.
            int depth1 = 0, depth2 = 0;
            string configGroup = string.Empty;
            // Uses the same 42-slot table as import, so each field is written under the key
            // ImportParameters reads it from.
            string[] configParam = new string[42];
            SetupStringNames(ref configGroup, ref configParam, axis);

            #region PID Filter
            // With a provider, bool.ToString still gives True or False. For the ints, invariant
            // culture keeps the digits and minus sign free of locale settings.
            cfgScanParms[configGroup, configParam[0]] = _pidFilterEnable.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[1]] = _pidFilterP.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[2]] = _pidFilterI.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[3]] = _pidFilterD.ToString(CultureInfo.InvariantCulture);
            #endregion
            #region Lead Filter
            // Lead values are written at indices 4 to 6, matching the import order.
            cfgScanParms[configGroup, configParam[4]] = _leadFilterEnable.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[5]] = _leadFilterZero.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[6]] = _leadFilterPole.ToString(CultureInfo.InvariantCulture);
            #endregion
            #region Low Pass Filter
            // The cutoff is written in the same integer units it was read in.
            cfgScanParms[configGroup, configParam[7]] = _lowPassFilterEnable.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[8]] = _lowPassFilterCutoffFreq.ToString(CultureInfo.InvariantCulture);
            #endregion
            #region Notch Filter 0
            // Notch 0's flag and frequencies go to keys 9 to 11. Its depths follow after scaling.
            cfgScanParms[configGroup, configParam[9]] = _notchFilters[0].Enable.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[10]] = _notchFilters[0].LowFreq.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[11]] = _notchFilters[0].HighFreq.ToString(CultureInfo.InvariantCulture);

            // Scales by 100000 and rounds to the nearest integer. Example: 0.123456
            // becomes 12346, so a round trip through the store keeps only five decimal places.
            depth1 = (int)Math.Round(_notchFilters[0].LowDepth * 100000);
            // Example: a HighDepth of 1.5 gives 150000. Math.Round with no mode given rounds an
            // exact halfway value to the even neighbour.
            depth2 = (int)Math.Round(_notchFilters[0].HighDepth * 100000);

            // Written as integer strings so that the import side can read them with
            // Int32.TryParse. A fractional string here would fail on import.
            cfgScanParms[configGroup, configParam[12]] = depth1.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[13]] = depth2.ToString(CultureInfo.InvariantCulture);
            #endregion
            #region Notch Filter 1
            // Notch 1 uses keys 14 to 18, with the same order and scaling as notch 0.
            cfgScanParms[configGroup, configParam[14]] = _notchFilters[1].Enable.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[15]] = _notchFilters[1].LowFreq.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[16]] = _notchFilters[1].HighFreq.ToString(CultureInfo.InvariantCulture);

            // Same steps as notch 0: multiply by 100000, round, then convert to int.
            depth1 = (int)Math.Round(_notchFilters[1].LowDepth * 100000);
            depth2 = (int)Math.Round(_notchFilters[1].HighDepth * 100000);

            cfgScanParms[configGroup, configParam[17]] = depth1.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[18]] = depth2.ToString(CultureInfo.InvariantCulture);
            #endregion
            #region Notch Filter 2
            // Notch 2 uses keys 19 to 23.
            cfgScanParms[configGroup, configParam[19]] = _notchFilters[2].Enable.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[20]] = _notchFilters[2].LowFreq.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[21]] = _notchFilters[2].HighFreq.ToString(CultureInfo.InvariantCulture);

            depth1 = (int)Math.Round(_notchFilters[2].LowDepth * 100000);
            depth2 = (int)Math.Round(_notchFilters[2].HighDepth * 100000);

            cfgScanParms[configGroup, configParam[22]] = depth1.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[23]] = depth2.ToString(CultureInfo.InvariantCulture);
            #endregion
            #region Notch Filter 3
            // Notch 3 uses keys 24 to 28.
            cfgScanParms[configGroup, configParam[24]] = _notchFilters[3].Enable.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[25]] = _notchFilters[3].LowFreq.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[26]] = _notchFilters[3].HighFreq.ToString(CultureInfo.InvariantCulture);

            depth1 = (int)Math.Round(_notchFilters[3].LowDepth * 100000);
            depth2 = (int)Math.Round(_notchFilters[3].HighDepth * 100000);

            cfgScanParms[configGroup, configParam[27]] = depth1.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[28]] = depth2.ToString(CultureInfo.InvariantCulture);
            #endregion
            #region Notch Filter 4
            // Notch 4 uses keys 29 to 33.
            cfgScanParms[configGroup, configParam[29]] = _notchFilters[4].Enable.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[30]] = _notchFilters[4].LowFreq.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[31]] = _notchFilters[4].HighFreq.ToString(CultureInfo.InvariantCulture);

            depth1 = (int)Math.Round(_notchFilters[4].LowDepth * 100000);
            depth2 = (int)Math.Round(_notchFilters[4].HighDepth * 100000);

            cfgScanParms[configGroup, configParam[32]] = depth1.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[33]] = depth2.ToString(CultureInfo.InvariantCulture);
            #endregion
            #region Feed Forward Filter
            // Feed forward is written last, at keys 34 to 38, with no scaling.
            cfgScanParms[configGroup, configParam[34]] = _feedForwardFilterEnable.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[35]] = _feedForwardFilterGravity.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[36]] = _feedForwardFilterFriction.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[37]] = _feedForwardFilterVelocity.ToString(CultureInfo.InvariantCulture);
            cfgScanParms[configGroup, configParam[38]] = _feedForwardFilterAcceleration.ToString(CultureInfo.InvariantCulture);
            #endregion
        }

        /// <summary>
        /// Sets the config group for the axis and the key name for each index. For an axis other
        /// than Azimuth, Elevation or Focus, cfgGroup keeps the value it had on entry.
        /// </summary>
        private void SetupStringNames(ref string cfgGroup, ref string[] cfgParam, AxisType axis)
        {
            // The switch sets only the group. The key names below are the same for every axis, so
            // the axes differ only by group.
            switch (axis)
            {
                case AxisType.Azimuth:
                    // Group names are exact store section names. The Azimuth group ends in
                    // upper-case AZ.
                    cfgGroup = "Control_Parameters_PID_AZ";
                    break;
                case AxisType.Elevation:
                    // This group name ends in "El", not "EL". Keys must match the store exactly.
                    cfgGroup = "Control_Parameters_PID_El";
                    break;
                case AxisType.Focus:
                    cfgGroup = "Control_Parameters_PID_Focus";
                    break;
            }
            // Index order here is the contract with ImportParameters and ExportParameters: 0-3
            // PID, 4-6 Lead, 7-8 Low Pass, 9-33 notch 0 to 4 (five keys each), 34-38 Feed Forward.
            cfgParam[0] = "PID_Filter_Enable";
            // The gains use one-letter keys that match the property names.
            cfgParam[1] = "P";
            cfgParam[2] = "I";
            cfgParam[3] = "D";
            cfgParam[4] = "Lead_Filter_Enable";
            cfgParam[5] = "Lead_Zero";
            cfgParam[6] = "Lead_Pole";
            cfgParam[7] = "LowPass_Filter_Enable";
            cfgParam[8] = "Cut_OFF_Freq";
            // Notch keys follow the pattern NotchN_Field, with N from 0 to 4. Each notch takes
            // five consecutive indices starting at 9 + 5 × N, so notch 3 starts at 24.
            cfgParam[9] = "Notch0_Enable";
            cfgParam[10] = "Notch0_LowFreq";
            cfgParam[11] = "Notch0_HighFreq";
            cfgParam[12] = "Notch0_LowDepth";
            cfgParam[13] = "Notch0_HighDepth";
            cfgParam[14] = "Notch1_Enable";
            cfgParam[15] = "Notch1_LowFreq";
            cfgParam[16] = "Notch1_HighFreq";
            cfgParam[17] = "Notch1_LowDepth";
            cfgParam[18] = "Notch1_HighDepth";
            cfgParam[19] = "Notch2_Enable";
            cfgParam[20] = "Notch2_LowFreq";
            cfgParam[21] = "Notch2_HighFreq";
            cfgParam[22] = "Notch2_LowDepth";
            cfgParam[23] = "Notch2_HighDepth";
            cfgParam[24] = "Notch3_Enable";
            cfgParam[25] = "Notch3_LowFreq";
            cfgParam[26] = "Notch3_HighFreq";
            cfgParam[27] = "Notch3_LowDepth";
            cfgParam[28] = "Notch3_HighDepth";
            cfgParam[29] = "Notch4_Enable";
            cfgParam[30] = "Notch4_LowFreq";
            cfgParam[31] = "Notch4_HighFreq";
            cfgParam[32] = "Notch4_LowDepth";
            cfgParam[33] = "Notch4_HighDepth";
            // The feed forward keys are spelled Enabled and Acc, not Enable and Acceleration as in
            // the property names.
            cfgParam[34] = "FeedFwd_Enabled";
            cfgParam[35] = "FeedFwd_Gravity";
            cfgParam[36] = "FeedFwd_Friction";
            cfgParam[37] = "FeedFwd_Velocity";
            cfgParam[38] = "FeedFwd_Acc";
            cfgParam[39] = "FeedBck_Option";
            cfgParam[40] = "Error_Limit";
            cfgParam[41] = "Drive_Limit";
        }
        /// <summary>
        /// Returns false for null or for any object that is not an NmParameters. Otherwise returns
        /// true only if every field matches. Depths are compared as exact doubles.
        /// </summary>
        public bool CompareParameters(object parameters)
        {
            // as gives null for a null argument or for another type, and the next line turns that
            // into false without throwing.
            NmParameters otherParams = parameters as NmParameters;
            // && stops at the first field that differs. Depths are compared with ==, so 0.1 + 0.2
            // and 0.3 count as different, and a NaN depth makes the result false even against the
            // same instance.
            if (otherParams == null)
                return false;

            // Each NotchFilters access on the other instance builds a new list. It reads the same
            // filter objects, so the values compared are the other instance's current ones.
            return (this._pidFilterEnable == otherParams.PIDFilterEnable &&
                    this._pidFilterP == otherParams.P &&
                    this._pidFilterI == otherParams.I &&
                    this._pidFilterD == otherParams.D &&

                    this._leadFilterEnable == otherParams.LeadFilterEnable &&
                    this._leadFilterZero == otherParams.Zero &&
                    this._leadFilterPole == otherParams.Pole &&

                    this._lowPassFilterEnable == otherParams.LowPassFilterEnable &&
                    this._lowPassFilterCutoffFreq == otherParams.CutoffFreq &&

                    this._notchFilters[0].Enable == otherParams.NotchFilters[0].Enable &&
                    this._notchFilters[0].LowFreq == otherParams.NotchFilters[0].LowFreq &&
                    this._notchFilters[0].HighFreq == otherParams.NotchFilters[0].HighFreq &&
                    this._notchFilters[0].LowDepth == otherParams.NotchFilters[0].LowDepth &&
                    this._notchFilters[0].HighDepth == otherParams.NotchFilters[0].HighDepth &&

                    this._notchFilters[1].Enable == otherParams.NotchFilters[1].Enable &&
                    this._notchFilters[1].LowFreq == otherParams.NotchFilters[1].LowFreq &&
                    this._notchFilters[1].HighFreq == otherParams.NotchFilters[1].HighFreq &&
                    this._notchFilters[1].LowDepth == otherParams.NotchFilters[1].LowDepth &&
                    this._notchFilters[1].HighDepth == otherParams.NotchFilters[1].HighDepth &&

                    this._notchFilters[2].Enable == otherParams.NotchFilters[2].Enable &&
                    this._notchFilters[2].LowFreq == otherParams.NotchFilters[2].LowFreq &&
                    this._notchFilters[2].HighFreq == otherParams.NotchFilters[2].HighFreq &&
                    this._notchFilters[2].LowDepth == otherParams.NotchFilters[2].LowDepth &&
                    this._notchFilters[2].HighDepth == otherParams.NotchFilters[2].HighDepth &&

                    this._notchFilters[3].Enable == otherParams.NotchFilters[3].Enable &&
                    this._notchFilters[3].LowFreq == otherParams.NotchFilters[3].LowFreq &&
                    this._notchFilters[3].HighFreq == otherParams.NotchFilters[3].HighFreq &&
                    this._notchFilters[3].LowDepth == otherParams.NotchFilters[3].LowDepth &&
                    this._notchFilters[3].HighDepth == otherParams.NotchFilters[3].HighDepth &&

                    this._notchFilters[4].Enable == otherParams.NotchFilters[4].Enable &&
                    this._notchFilters[4].LowFreq == otherParams.NotchFilters[4].LowFreq &&
                    this._notchFilters[4].HighFreq == otherParams.NotchFilters[4].HighFreq &&
                    this._notchFilters[4].LowDepth == otherParams.NotchFilters[4].LowDepth &&
                    this._notchFilters[4].HighDepth == otherParams.NotchFilters[4].HighDepth &&

                    this._feedForwardFilterEnable == otherParams.FeedForwardFilterEnable &&
                    this._feedForwardFilterGravity == otherParams._feedForwardFilterGravity &&
                    this._feedForwardFilterFriction == otherParams._feedForwardFilterFriction &&
                    this._feedForwardFilterVelocity == otherParams._feedForwardFilterVelocity &&
                    this._feedForwardFilterAcceleration == otherParams._feedForwardFilterAcceleration);
        }
        /// <summary>
        /// Copies every value from this instance into the target. Returns false and changes nothing
        /// if the target is not an NmParameters.
        /// </summary>
        public bool CopyParameters(object target)
        {
            // As in CompareParameters, null or any other type gives false before any field is
            // touched.
            NmParameters otherParameters = target as NmParameters;
            if (otherParameters == null)
                return false;

            // Values go through the target's public setters, which only store them, so the result
            // is the same as a direct field copy.
            otherParameters.PIDFilterEnable = this._pidFilterEnable;
            otherParameters.P = this._pidFilterP;
            otherParameters.I = this._pidFilterI;
            otherParameters.D = this._pidFilterD;

            otherParameters.LeadFilterEnable = this._leadFilterEnable;
            otherParameters.Zero = this._leadFilterZero;
            otherParameters.Pole = this._leadFilterPole;

            otherParameters.LowPassFilterEnable = this._lowPassFilterEnable;
            otherParameters.CutoffFreq = this._lowPassFilterCutoffFreq;

            // NotchFilters returns a new list holding the target's own filter objects, so these
            // assignments change the target itself, not a throwaway copy.
            otherParameters.NotchFilters[0].Enable = this._notchFilters[0].Enable;
            // Each field is copied by value, so unlike the NotchFilters setter, the two instances
            // do not end up sharing NotchFilter objects.
            otherParameters.NotchFilters[0].LowFreq = this._notchFilters[0].LowFreq;
            otherParameters.NotchFilters[0].HighFreq = this._notchFilters[0].HighFreq;
            // Depths are copied as doubles with no scaling or rounding, so a copy keeps more
            // precision than a round trip through the store.
            otherParameters.NotchFilters[0].LowDepth = this._notchFilters[0].LowDepth;
            otherParameters.NotchFilters[0].HighDepth = this._notchFilters[0].HighDepth;


            otherParameters.NotchFilters[1].Enable = this._notchFilters[1].Enable;
            otherParameters.NotchFilters[1].LowFreq = this._notchFilters[1].LowFreq;
            otherParameters.NotchFilters[1].HighFreq = this._notchFilters[1].HighFreq;
            otherParameters.NotchFilters[1].LowDepth = this._notchFilters[1].LowDepth;
            otherParameters.NotchFilters[1].HighDepth = this._notchFilters[1].HighDepth;

            otherParameters.NotchFilters[2].Enable = this._notchFilters[2].Enable;
            otherParameters.NotchFilters[2].LowFreq = this._notchFilters[2].LowFreq;
            otherParameters.NotchFilters[2].HighFreq = this._notchFilters[2].HighFreq;
            otherParameters.NotchFilters[2].LowDepth = this._notchFilters[2].LowDepth;
            otherParameters.NotchFilters[2].HighDepth = this._notchFilters[2].HighDepth;

            otherParameters.NotchFilters[3].Enable = this._notchFilters[3].Enable;
            otherParameters.NotchFilters[3].LowFreq = this._notchFilters[3].LowFreq;
            otherParameters.NotchFilters[3].HighFreq = this._notchFilters[3].HighFreq;
            otherParameters.NotchFilters[3].LowDepth = this._notchFilters[3].LowDepth;
            otherParameters.NotchFilters[3].HighDepth = this._notchFilters[3].HighDepth;

            // Notch 4 is the last slot copied. Adding a sixth slot would need matching lines here
            // as well as in import, export and compare.
            otherParameters.NotchFilters[4].Enable = this._notchFilters[4].Enable;
            otherParameters.NotchFilters[4].LowFreq = this._notchFilters[4].LowFreq;
            otherParameters.NotchFilters[4].HighFreq = this._notchFilters[4].HighFreq;
            otherParameters.NotchFilters[4].LowDepth = this._notchFilters[4].LowDepth;
            otherParameters.NotchFilters[4].HighDepth = this._notchFilters[4].HighDepth;

            // All five feed forward values are copied, including the three the grid hides.
            otherParameters.FeedForwardFilterEnable = this._feedForwardFilterEnable;
            otherParameters.Gravity = this._feedForwardFilterGravity;
            otherParameters.Friction = this._feedForwardFilterFriction;
            otherParameters.Velocity = this._feedForwardFilterVelocity;
            otherParameters.Acceleration = this._feedForwardFilterAcceleration;
            // True only means the target was an NmParameters. The copy itself has no step that can
            // fail.
            return true;
        }
        /// <summary>
        /// Lists only notch filter 0, the one notch group shown in the grid. Notch filters 1 to 4
        /// do not appear in this text.
        /// </summary>
        public override string ToString()
        {
            // Values are formatted with the current culture, so the decimal separator in the depth
            // values depends on locale.
            return string.Format("PIDFilterEnabled={0},P={1},I={2},D={3}" +
                                 ",LeadFilterEnabled={4},Zero={5},Pole={6}" +
                                 ",LowPassFilterEnabled={7},CutoffFreq={8}" +
                                 ",NotchFilter0Enabled={9},LowFreq0={10},HighFreq0={11},LowDepth0={12},HighDepth0={13}" +
                                 ",FeedForwardEnable={14},Gravity={15},Friction={16},Velocity={17},Acceleration={18}",
                                 this.PIDFilterEnable, this.P, this.I, this.D,
                                 this.LeadFilterEnable, this.Zero, this.Pole,
                                 this.LowPassFilterEnable, this.CutoffFreq,
                                 this.NotchFilters[0].Enable, this.NotchFilters[0].LowFreq,
                                 this.NotchFilters[0].HighFreq, this.NotchFilters[0].LowDepth,
                                 this.NotchFilters[0].HighDepth, this.FeedForwardFilterEnable,
                                 this.Gravity, this.Friction, this.Velocity, this.Acceleration);
        }
    }
}
