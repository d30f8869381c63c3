namespace AlbeNex.LR.ToolkitUI11;

/// <summary>
/// Length conversion factors the scan-path settings use for their defaults.
/// </summary>
internal static class LrMath
{
    public const double MetersPerInch = 0.0254;
    public const double MetersPerMicrometer = 1e-6;
}
