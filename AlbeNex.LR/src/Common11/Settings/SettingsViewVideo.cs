/*
 * Declares the video window preferences under the node "Application/User Preferences/Video". Each
 * property carries a ConfigEntryDescriptor that gives its full path, default value, type,
 * description, limits and read/write user levels. The getters and setters hand the property name
 * to the base class helpers. Braced limits such as "{HD|4K}" list the allowed options; bracketed
 * ones such as "[0.1,1.0]" give a numeric range.
 */
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings;

[ConfigNodeDescriptor("Application/User Preferences/Video", "Video Window Settings")]
internal class SettingsViewVideo(IConfigRoot root) : SettingsViewBase(root)
{
    /// <summary>
    /// Read and write levels are UserLevel.None here, unlike the Normal levels used by most other
    /// video entries.
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/Show Current Position", true, typeof(bool), "Should video display the current position as an overlay?", UnitType.None, "", UserLevel.None, UserLevel.None)]
    public bool ShowCurrentPosition
    {
        get => HelperGet<bool>(nameof(ShowCurrentPosition));
        set => HelperSet(value, nameof(ShowCurrentPosition));
    }

    [ConfigEntryDescriptor("Application/User Preferences/Video/Show Current Environment", true, typeof(bool), "Should video display the current environment as an overlay?", UnitType.None, "", UserLevel.None, UserLevel.None)]
    public bool ShowCurrentEnvironment
    {
        get => HelperGet<bool>(nameof(ShowCurrentEnvironment));
        set => HelperSet(value, nameof(ShowCurrentEnvironment));
    }

    [ConfigEntryDescriptor("Application/User Preferences/Video/Enable click to move", true, typeof(bool), "Should mouse clicks in the Video window steer the LR to the clicked point?", UnitType.None, "", UserLevel.Normal, UserLevel.Normal)]
    public bool EnableClickToMove
    {
        get => HelperGet<bool>(nameof(EnableClickToMove));
        set => HelperSet(value, nameof(EnableClickToMove));
    }

    /// <summary>
    /// The braced limits make this an enumerated entry. The default "HalfInchTb" is one of the
    /// listed options.
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/Crosshair Image", "HalfInchTb", typeof(string), "Crosshair image", UnitType.None, "{X|Plus|Square|Circle|HalfInchTb|OneInchTb|OneAndHalfInchTb}", UserLevel.None, UserLevel.None)]
    public string CrosshairImage
    {
        get => HelperGet<string>(nameof(CrosshairImage));
        set => HelperSet(value, nameof(CrosshairImage));
    }

    /// <summary>
    /// The default .5 is a double literal, so the created token is Float and ValueType is double,
    /// matching HelperGet&lt;double&gt;. The default sits exactly on the lower bound of [0.5,10.0].
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/Crosshair Thickness", .5, typeof(double), "Crosshair thickness", UnitType.None, "[0.5,10.0]", UserLevel.Normal, UserLevel.Normal)]
    public double CrosshairThickness
    {
        get => HelperGet<double>(nameof(CrosshairThickness));
        set => HelperSet(value, nameof(CrosshairThickness));
    }

    /// <summary>
    /// The default .25 lies inside the [0.1,1.0] range.
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/Crosshair Opacity", .25, typeof(double), "Crosshair opacity", UnitType.None, "[0.1,1.0]", UserLevel.Normal, UserLevel.Normal)]
    public double CrosshairOpacity
    {
        get => HelperGet<double>(nameof(CrosshairOpacity));
        set => HelperSet(value, nameof(CrosshairOpacity));
    }

    /// <summary>
    /// Limits are empty, so IsEnum is false and the hex format is stated only in the description.
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/Crosshair Color", "#FF0000", typeof(string), "Color of crosshair in HEX format '#RRGGBB'", UnitType.None, "", UserLevel.Normal, UserLevel.Normal)]
    public string CrosshairColor
    {
        get => HelperGet<string>(nameof(CrosshairColor));
        set => HelperSet(value, nameof(CrosshairColor));
    }

    [ConfigEntryDescriptor("Application/User Preferences/Video/Show Virtual Laser", true, typeof(bool), "Display a virtual laser dot", UnitType.None, "", UserLevel.Normal, UserLevel.Normal)]
    public bool ShowVirtualLaser
    {
        get => HelperGet<bool>(nameof(ShowVirtualLaser));
        set => HelperSet(value, nameof(ShowVirtualLaser));
    }

    /// <summary>
    /// The default .5 lies within [0.1,10.0].
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/Virtual Laser Size", .5, typeof(double), "Size of virtual laser", UnitType.None, "[0.1,10.0]", UserLevel.Normal, UserLevel.Normal)]
    public double VirtualLaserSize
    {
        get => HelperGet<double>(nameof(VirtualLaserSize));
        set => HelperSet(value, nameof(VirtualLaserSize));
    }

    /// <summary>
    /// The description text is the same as the crosshair color's, but the path and default are
    /// separate.
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/Virtual Laser Color", "#00FF00", typeof(string), "Color of crosshair in HEX format '#RRGGBB'", UnitType.None, "", UserLevel.Normal, UserLevel.Normal)]
    public string VirtualLaserColor
    {
        get => HelperGet<string>(nameof(VirtualLaserColor));
        set => HelperSet(value, nameof(VirtualLaserColor));
    }

    [ConfigEntryDescriptor("Application/User Preferences/Video/Virtual Laser Opacity", .25, typeof(double), "Virtual Laser opacity", UnitType.None, "[0.1,1.0]", UserLevel.Normal, UserLevel.Normal)]
    public double VirtualLaserOpacity
    {
        get => HelperGet<double>(nameof(VirtualLaserOpacity));
        set => HelperSet(value, nameof(VirtualLaserOpacity));
    }

    /// <summary>
    /// Only "HD" or "4K" are listed in the limits, with "HD" as the default.
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/Quality", "HD", typeof(string), "HD = good quality/ low latency, 4K = highest quality / medium latency", UnitType.None, "{HD|4K}", UserLevel.Normal, UserLevel.Normal)]
    public string Quality
    {
        get => HelperGet<string>(nameof(Quality));
        set => HelperSet(value, nameof(Quality));
    }

    /// <summary>
    /// The default "LaserRadar" is the first of the three listed sources.
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/Source", "LaserRadar", typeof(string), "Video source to use", UnitType.None, "{LaserRadar|Webcam|TestPattern}", UserLevel.Normal, UserLevel.Normal)]
    public string Source
    {
        get => HelperGet<string>(nameof(Source));
        set => HelperSet(value, nameof(Source));
    }

    /// <summary>
    /// The default is written as 30.0 so the token is Float. An integer literal would give
    /// ValueType int, and reading with HelperGet&lt;double&gt; would fail the exact type match.
    /// Both levels are Service.
    /// </summary>
    [ConfigEntryDescriptor("Application/User Preferences/Video/DRO Quality Threshold", 30.0, typeof(double), "Minimum quality value for the DRO Range to display a green background", UnitType.None, "", UserLevel.Service, UserLevel.Service)]
    public double DroQualityThreshold
    {
        get => HelperGet<double>(nameof(DroQualityThreshold));
        set => HelperSet(value, nameof(DroQualityThreshold));
    }
}
