/*
 * Maps three preset enums to fixed numeric tuples and writes them, together with two boolean
 * flags, into the robust advanced-filter settings of a config root. Each Apply method builds a
 * SettingsViewTargetAdvancedFilterRobust over the root and assigns through its properties, so the
 * values land in the root's entries. ApplyMode runs the five writes for one mode's selections. The
 * reset path first reflects over the robust view's attributed properties and writes each entry's
 * declared default straight to the entry, then calls ApplyMode, so preset-controlled fields end at
 * preset values and every other attributed robust field ends at its default.
 */
using AlbeNex.LR.Common11.Settings.Config;
using System;
using System.Linq;

namespace AlbeNex.LR.Common11.Settings
{
    /// <summary>
    /// Translates the filter preset selections in <see cref="IMeasurementModeFilterSettings"/>
    /// into the underlying robust advanced-filter settings.
    ///
    /// Precedence: <see cref="ApplyMode"/> writes the current measurement-mode filter presets;
    /// <see cref="ResetToDefaultsAndReapplyMode"/> first restores the robust-filter
    /// settings to their declared defaults, then re-applies the same presets.
    /// </summary>
    internal static class AdvancedFilterPresetApplier
    {
        /// <summary>
        /// Returns the global, local and segmented spike-detection factors; the values fall as
        /// strength rises, e.g. Light gives 20.0/5.5/4.5 and Strong gives 10.0/3.0/2.75.
        /// </summary>
        public static (double globalFactor, double localFactor, double segmentedFactor) FilterStrengthValues(FilterStrengthPreset preset)
        {
            switch (preset)
            {
                case FilterStrengthPreset.Light:    return (20.0, 5.5, 4.5);
                case FilterStrengthPreset.Standard: return (15.0, 4.0, 3.5);
                case FilterStrengthPreset.Strong:   return (10.0, 3.0, 2.75);
                // An enum value outside the named cases, such as a cast integer, throws before any
                // field of this group is written; inside ApplyMode, groups applied earlier stay
                // written.
                default: throw new ArgumentOutOfRangeException(nameof(preset));
            }
        }

        /// <summary>
        /// Tuple order is angular factor, linear factor, minimum step, minimum gap, hard minimum
        /// length; Sensitive lowers every value, e.g. the hard minimum length goes 15, 11, 7 from
        /// Conservative to Sensitive.
        /// </summary>
        public static (double ang, double lin, double minStep, double minGap, int hard) MotionBreakSensitivityValues(MotionBreakSensitivityPreset preset)
        {
            switch (preset)
            {
                case MotionBreakSensitivityPreset.Conservative: return (14.0, 14.0, 1.0e-3,    3.0e-3,    15);
                case MotionBreakSensitivityPreset.Standard:     return (10.0, 10.0, 7.5e-4,    2.0e-3,    11);
                case MotionBreakSensitivityPreset.Sensitive:    return ( 7.0,  7.0, 5.0e-4,    1.5e-3,     7);
                default: throw new ArgumentOutOfRangeException(nameof(preset));
            }
        }

        /// <summary>
        /// Returns window size, spatial sigma and range sigma; all three grow from Minimal to High,
        /// with the window going 15, 31, 45.
        /// </summary>
        public static (int window, double spatialSigma, double rangeSigma) SmoothingLevelValues(SmoothingLevelPreset preset)
        {
            switch (preset)
            {
                case SmoothingLevelPreset.Minimal: return (15, 3.0, 5.0e-4);
                case SmoothingLevelPreset.Standard: return (31, 5.0, 7.5e-4);
                case SmoothingLevelPreset.High: return (45, 8.0, 1.0e-3);
                default: throw new ArgumentOutOfRangeException(nameof(preset));
            }
        }

        /// <summary>
        /// The tuple is looked up before the view is touched, so an unknown preset leaves these
        /// three fields unchanged.
        /// </summary>
        public static void ApplyFilterStrength(IConfigRoot root, FilterStrengthPreset preset)
        {
            var f = new SettingsViewTargetAdvancedFilterRobust(root);
            var v = FilterStrengthValues(preset);
            f.DetectSpikesGlobalFactor = v.globalFactor;
            f.DetectSpikesLocalFactor = v.localFactor;
            f.DetectSpikesSegmentedFactor = v.segmentedFactor;
        }

        public static void ApplyMotionBreakSensitivity(IConfigRoot root, MotionBreakSensitivityPreset preset)
        {
            var f = new SettingsViewTargetAdvancedFilterRobust(root);
            var v = MotionBreakSensitivityValues(preset);
            f.AutonomousAngFactor = v.ang;
            f.AutonomousLinFactor = v.lin;
            f.AutonomousMinStep = v.minStep;
            f.AutonomousMinGap = v.minGap;
            f.AutonomousHardMinLength = v.hard;
        }

        public static void ApplySmoothingLevel(IConfigRoot root, SmoothingLevelPreset preset)
        {
            var f = new SettingsViewTargetAdvancedFilterRobust(root);
            var v = SmoothingLevelValues(preset);
            f.SmoothingWindow = v.window;
            f.SmoothingSpatialSigma = v.spatialSigma;
            f.SmoothingRangeSigma = v.rangeSigma;
        }

        public static void ApplySmoothAngle(IConfigRoot root, bool smoothAngle)
        {
            new SettingsViewTargetAdvancedFilterRobust(root).SmoothingSmoothAngles = smoothAngle;
        }

        public static void ApplyFilterByRange(IConfigRoot root, bool filterByRange)
        {
            new SettingsViewTargetAdvancedFilterRobust(root).FilterByRange = filterByRange;
        }

        /// <summary>
        /// Writes in a fixed order: strength, motion break, smoothing, smooth angle, filter by
        /// range; each step reads one member of mode, so a null mode throws at the first call.
        /// </summary>
        public static void ApplyMode(IConfigRoot root, IMeasurementModeFilterSettings mode)
        {
            ApplyFilterStrength(root, mode.FilterStrength);
            ApplyMotionBreakSensitivity(root, mode.MotionBreakSensitivity);
            ApplySmoothingLevel(root, mode.SmoothingLevel);
            ApplySmoothAngle(root, mode.SmoothAngle);
            ApplyFilterByRange(root, mode.FilterByRange);
        }

        public static void ResetToDefaultsAndReapplyMode(IConfigRoot root, IMeasurementModeFilterSettings mode)
        {
            // The reset must come first; in the reverse order the defaults would overwrite the
            // preset values just applied.
            ResetRobustSettingsToDefault(root);
            ApplyMode(root, mode);
        }

        private static void ResetRobustSettingsToDefault(IConfigRoot root)
        {
            // Reflects over the public properties of the robust view type; those without a
            // ConfigEntryDescriptorAttribute, such as the inherited Root, are skipped.
            foreach (var property in typeof(SettingsViewTargetAdvancedFilterRobust).GetProperties())
            {
                var attribute = property.GetCustomAttributes(typeof(ConfigEntryDescriptorAttribute), false).FirstOrDefault() as ConfigEntryDescriptorAttribute;
                if (attribute is null)
                    continue;

                // An entry absent from root is skipped, not created.
                if (!root.TryGetDescendantEntry(attribute.Path, out var entry))
                    continue;

                SetEntryToDefault(entry, attribute);
            }
        }

        private static void SetEntryToDefault(IConfigEntry entry, ConfigEntryDescriptorAttribute attribute)
        {
            // The declared default is converted to EntryType first, so a default declared as the
            // int 3 can still be written to a double entry as 3.0.
            var value = Convert.ChangeType(attribute.DefaultValue, attribute.EntryType);
            // Only int, double, bool and string are handled; any other EntryType throws
            // NotSupportedException, which ends the reset loop with earlier properties already
            // reset and ApplyMode not run.
            if (attribute.EntryType == typeof(int))
                entry.SetValue((int)value);
            else if (attribute.EntryType == typeof(double))
                entry.SetValue((double)value);
            else if (attribute.EntryType == typeof(bool))
                entry.SetValue((bool)value);
            else if (attribute.EntryType == typeof(string))
                entry.SetValue((string)value);
            else
                throw new NotSupportedException($"Unsupported entry type '{attribute.EntryType}' for '{attribute.Path}'.");
        }
    }
}
