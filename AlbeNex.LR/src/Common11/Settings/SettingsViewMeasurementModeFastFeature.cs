/*
 * Typed read-write view of the Fast Feature measurement mode settings, returned through
 * IMeasurementModeFilterSettings by GetFilterSettings. It has the same five properties as the
 * Balanced view, but its path prefix differs and its scan rate default is 6000.0 rather than
 * 4069.0. Enum-valued properties persist the member name as a string and recover it with a
 * case-insensitive parse that defaults to Standard.
 */
using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
  [ConfigNodeDescriptor("Application/Targets/Measurement Modes/Fast Feature", "Settings for the Fast Feature measurement mode")]
  internal class SettingsViewMeasurementModeFastFeature : SettingsViewBase, IMeasurementModeFilterSettings
  {
    public SettingsViewMeasurementModeFastFeature(IConfigRoot root) : base(root)
    {
    }

    /// <summary>
    /// The attribute's [100,20000] string declares the allowed span for this rate. The setter hands
    /// the value to HelperSet as given.
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Fast Feature/Scan Rate", 6000.0, typeof(double), "Scan rate in points per second", UnitType.None, "[100,20000]", UserLevel.Service,
      UserLevel.Service, "")]
    public double ScanRate
    {
      get { return HelperGet<double>(); }
      set { HelperSet(value); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Fast Feature/Filter Strength", "Standard", typeof(string), "Filter Strength",
      UnitType.None, "{Light|Standard|Strong}", UserLevel.Service, UserLevel.Service, "")]
    public FilterStrengthPreset FilterStrength
    {
      get
      {
        FilterStrengthPreset filterStrengthPreset;
        // With ignoreCase set, a stored "LIGHT" parses to Light. A value that names no member
        // returns Standard instead of throwing.
        if (Enum.TryParse(HelperGet<string>(), true, out filterStrengthPreset))
          return filterStrengthPreset;
        return FilterStrengthPreset.Standard;
      }
      // Stores the name rather than the numeric value, so the entry stays in the form the getter
      // parses.
      set { HelperSet(value.ToString()); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Fast Feature/Motion Break Sensitivity", "Standard", typeof(string), "Motion Break Sensitivity",
      UnitType.None, "{Conservative|Standard|Sensitive}", UserLevel.Service, UserLevel.Service, "")]
    public MotionBreakSensitivityPreset MotionBreakSensitivity
    {
      get
      {
        MotionBreakSensitivityPreset motionBreakSensitivityPreset;
        if (Enum.TryParse(HelperGet<string>(), true, out motionBreakSensitivityPreset))
        {
          return motionBreakSensitivityPreset;
        }
        return MotionBreakSensitivityPreset.Standard;
      }
      set { HelperSet(value.ToString()); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Fast Feature/Smoothing Level", "Standard", typeof(string), "Smoothing Level",
      UnitType.None, "{Minimal|Standard|High}", UserLevel.Service, UserLevel.Service, "")]
    public SmoothingLevelPreset SmoothingLevel
    {
      get
      {
        SmoothingLevelPreset smoothingLevelPreset;
        // Unrecognised text falls back to Standard, which is also the default the attribute
        // declares.
        if (Enum.TryParse(HelperGet<string>(), true, out smoothingLevelPreset))
        {
          return smoothingLevelPreset;
        }
        return SmoothingLevelPreset.Standard;
      }
      set { HelperSet(value.ToString()); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Fast Feature/Smooth Angle", true, typeof(bool), "Smooth Angle", UnitType.None, "", UserLevel.Service,
      UserLevel.Service, "")]
    public bool SmoothAngle
    {
      get { return HelperGet<bool>(); }
      set { HelperSet(value); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Fast Feature/Filter By Range", false, typeof(bool), "Filter By Range", UnitType.None, "", UserLevel.Service,
      UserLevel.Service, "")]
    public bool FilterByRange
    {
      get { return HelperGet<bool>(); }
      set { HelperSet(value); }
    }
  }
}
