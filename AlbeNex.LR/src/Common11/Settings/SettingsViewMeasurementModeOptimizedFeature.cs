/*
 * Typed read-write view of the Optimized Feature measurement mode, returned by GetFilterSettings
 * for OptimizedFeature. It shares the 4069.0 scan rate default with Balanced and Optimized Scan,
 * whereas the two Fast modes use 6000.0. Presets are held in config as strings: each getter tries
 * a case-insensitive enum parse and otherwise returns Standard, and each setter stores the enum
 * name.
 */
using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
  [ConfigNodeDescriptor("Application/Targets/Measurement Modes/Optimized Feature", "Settings for the Optimized Feature measurement mode")]
  internal class SettingsViewMeasurementModeOptimizedFeature : SettingsViewBase, IMeasurementModeFilterSettings
  {
    public SettingsViewMeasurementModeOptimizedFeature(IConfigRoot root) : base(root)
    {
    }

    /// <summary>
    /// Scan rate in points per second, with the range [100,20000] declared in the attribute. At the
    /// 4069.0 default, one point arrives roughly every 0.246 ms.
    /// </summary>
    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Optimized Feature/Scan Rate", 4069.0, typeof(double), "Scan rate in points per second", UnitType.None, "[100,20000]",
      UserLevel.Service, UserLevel.Service, "")]
    public double ScanRate
    {
      get { return HelperGet<double>(); }
      set { HelperSet(value); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Optimized Feature/Filter Strength", "Standard", typeof(string), "Filter Strength",
      UnitType.None, "{Light|Standard|Strong}", UserLevel.Service, UserLevel.Service, "")]
    public FilterStrengthPreset FilterStrength
    {
      get
      {
        FilterStrengthPreset filterStrengthPreset;
        // With ignoreCase set, "light" parses to Light. Null or unknown text returns Standard
        // without throwing.
        if (Enum.TryParse(HelperGet<string>(), true, out filterStrengthPreset))
          return filterStrengthPreset;
        return FilterStrengthPreset.Standard;
      }
      set { HelperSet(value.ToString()); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Optimized Feature/Motion Break Sensitivity", "Standard", typeof(string), "Motion Break Sensitivity",
      UnitType.None, "{Conservative|Standard|Sensitive}", UserLevel.Service, UserLevel.Service, "")]
    public MotionBreakSensitivityPreset MotionBreakSensitivity
    {
      get
      {
        MotionBreakSensitivityPreset motionBreakSensitivityPreset;
        // Because of the fallback, a misspelt sensitivity reads as Standard rather than raising an
        // error.
        if (Enum.TryParse(HelperGet<string>(), true, out motionBreakSensitivityPreset))
        {
          return motionBreakSensitivityPreset;
        }
        return MotionBreakSensitivityPreset.Standard;
      }
      set { HelperSet(value.ToString()); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Optimized Feature/Smoothing Level", "Standard", typeof(string), "Smoothing Level",
      UnitType.None, "{Minimal|Standard|High}", UserLevel.Service, UserLevel.Service, "")]
    public SmoothingLevelPreset SmoothingLevel
    {
      get
      {
        SmoothingLevelPreset smoothingLevelPreset;
        if (Enum.TryParse(HelperGet<string>(), true, out smoothingLevelPreset))
        {
          return smoothingLevelPreset;
        }
        return SmoothingLevelPreset.Standard;
      }
      // Round trip: setting High stores "High", which the getter parses back to High.
      set { HelperSet(value.ToString()); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Optimized Feature/Smooth Angle", true, typeof(bool), "Smooth Angle", UnitType.None, "", UserLevel.Service,
      UserLevel.Service, "")]
    public bool SmoothAngle
    {
      get { return HelperGet<bool>(); }
      set { HelperSet(value); }
    }

    [ConfigEntryDescriptor("Application/Targets/Measurement Modes/Optimized Feature/Filter By Range", false, typeof(bool), "Filter By Range", UnitType.None, "", UserLevel.Service,
      UserLevel.Service, "")]
    public bool FilterByRange
    {
      get { return HelperGet<bool>(); }
      set { HelperSet(value); }
    }
  }
}
