/*
 * Maps a measurement mode to its settings. GetFilterSettings builds a new view over the given root
 * on each call and returns it through IMeasurementModeFilterSettings. PathName gives the mode's
 * path segment. The two methods differ on values they do not list.
 */
using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
  [ConfigNodeDescriptor("Application/Targets/Measurement Modes", "Settings for measurement modes")]
  internal class SettingsViewMeasurementModes : SettingsViewBase
  {
    public SettingsViewMeasurementModes(IConfigRoot root) : base(root)
    {
    }

    public static IMeasurementModeFilterSettings GetFilterSettings(IConfigRoot root, MeasurementModeType mode)
    {
      switch (mode)
      {
        case MeasurementModeType.FastFeature:
        {
          return new SettingsViewMeasurementModeFastFeature(root);
        }

        case MeasurementModeType.OptimizedFeature:
        {
          return new SettingsViewMeasurementModeOptimizedFeature(root);
        }

        case MeasurementModeType.FastScan:
        {
          return new SettingsViewMeasurementModeFastScan(root);
        }

        case MeasurementModeType.OptimizedScan:
        {
          return new SettingsViewMeasurementModeOptimizedScan(root);
        }

        // Catches Balanced and any other value, such as a cast integer, so an unlisted mode yields
        // a Balanced view instead of an error.
        default: //balanced
        {
          return new SettingsViewMeasurementModeBalanced(root);
        }
      }
    }

    /// <summary>
    /// Returns the segment that follows "Application/Targets/Measurement Modes/" in each view's
    /// paths; for example, OptimizedScan gives "Optimized Scan".
    /// </summary>
    public static string PathName(MeasurementModeType mode)
    {
      switch (mode)
      {
        case MeasurementModeType.FastFeature:
          return "Fast Feature";
        case MeasurementModeType.OptimizedFeature:
          return "Optimized Feature";
        case MeasurementModeType.FastScan:
          return "Fast Scan";
        case MeasurementModeType.OptimizedScan:
          return "Optimized Scan";
        case MeasurementModeType.Balanced:
          return "Balanced";
        default:
          // Undefined values throw here, unlike GetFilterSettings, which falls back to Balanced.
          throw new ArgumentOutOfRangeException("mode");
      }
    }
  }
}
