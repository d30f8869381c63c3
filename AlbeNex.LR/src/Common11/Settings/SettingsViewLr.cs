/*
 * Read-write typed view over the desktop video settings: an inverted-mounting flag and the
 * radians-per-pixel scale for HD and 4K video. Every property goes through HelperGet or HelperSet,
 * and its ConfigEntryDescriptor carries the path, the default and the user levels.
 */
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
  [ConfigNodeDescriptor("DesktopSettings/Video", "Desktop Video Settings")]
  internal class SettingsViewLr : SettingsViewBase
  {
    /// <summary>
    /// Attribute arguments must be compile-time constants, so these defaults live in const fields
    /// that other internal code can also reference.
    /// </summary>
    internal const double DefaultHdRadiansPerPixel = 0.000116;
    internal const double DefaultFourkRadiansPerPixel = 0.000052;

    public SettingsViewLr(IConfigRoot desktopSettingsConfig) : base(desktopSettingsConfig)
    {
    }

    [ConfigEntryDescriptor("DesktopSettings/Video/System is inverted", false, typeof(bool),
      "Whether the scanner is physically mounted upside-down", UnitType.None, "", UserLevel.Normal,
      UserLevel.Normal, "")]
    public bool SystemIsInverted
    {
      get { return HelperGet<bool>(); }
      set { HelperSet(value); }
    }

    [ConfigEntryDescriptor("DesktopSettings/Video/HD Radians Per Pixel", DefaultHdRadiansPerPixel,
      typeof(double), "Radians per pixel for HD video", UnitType.None, "", UserLevel.Normal, UserLevel.Normal, "")]
    public double HdRadiansPerPixel
    {
      // Worked example: at the HD default of 0.000116, a span of 1000 pixels covers 0.116 radians.
      get { return HelperGet<double>(); }
      set { HelperSet(value); }
    }
    
    [ConfigEntryDescriptor("DesktopSettings/Video/4K Radians Per Pixel", DefaultFourkRadiansPerPixel,
      typeof(double), "Radians per pixel for 4K video", UnitType.None, "", UserLevel.Normal, UserLevel.Normal, "")]
    public double FourkRadiansPerPixel
    {
      get { return HelperGet<double>(); }
      set { HelperSet(value); }
    }
  }
}
