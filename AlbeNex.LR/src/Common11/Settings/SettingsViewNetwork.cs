/*
 * Exposes the firmware keep-alive timing as two double settings. Each is read by its key through
 * HelperGet and written through HelperSet on the base view over the supplied config root.
 */
namespace AlbeNex.LR.Common11.Settings;

using AlbeNex.LR.Common11.Settings.Config;

[ConfigNodeDescriptor("Application/Network","Network related settings")]
internal class SettingsViewNetwork : SettingsViewBase
{
    public SettingsViewNetwork(IConfigRoot root) : base(root)
    {
    }

    [ConfigEntryDescriptor("Application/Network/Keep Alive Period", 1.0, typeof(double), "Duration (in seconds) between keep-alive pings to firmware", UnitType.None, "[1,60]", UserLevel.Service, UserLevel.Service, "")]
    public double KeepAlivePeriod
    {
        get => HelperGet<double>("KeepAlivePeriod");
        set => HelperSet(value);
    }

    /// <summary>
    /// With both defaults, 1 s between pings and a 10 s timeout, about ten ping intervals pass
    /// before a missed response resets the connection.
    /// </summary>
    [ConfigEntryDescriptor("Application/Network/Keep Alive Timeout", 10.0, typeof(double), "if a keep-alive ping response is not received in this duration (in seconds), connection will be reset", UnitType.None, "[1,86400]", UserLevel.Service, UserLevel.Service, "")]
    public double KeepAliveTimeout
    {
        get => HelperGet<double>("KeepAliveTimeout");
        set => HelperSet(value);
    }
}
