using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Models;

/// <summary>
/// Describes an angle calibration target that moves.
/// </summary>
internal class AngleCalTarget
{
    /// <summary>
    /// Name of the target.
    /// </summary>
    public string Name { get; init; } = string.Empty;

    /// <summary>
    /// Iteration of the target.
    /// </summary>
    /// <remarks>
    /// To distinguish between multiple repeats of the same target in a view.
    /// </remarks>
    public int Iteration { get; init; }

    /// <summary>
    /// Whether this is a repeat of the same target.
    /// </summary>
    public bool IsBackSight { get; init; }

    /// <summary>
    /// Measured spherical position of this target; may be invalid.
    /// </summary>
    public AzElRangeQuality MeasuredValue { get; init; } = AzElRangeQuality.Invalid;

    /// <summary>
    /// Time of this point;
    /// </summary>
    public DateTime MeasurementTime { get; init; } = DateTime.MinValue;

    /// <summary>
    /// These are environment readings taken with the point; NaN means the reading was not recorded.
    /// </summary>
    public double HeadTemp { get; init; } = double.NaN;
    public double AirTemp { get; init; } = double.NaN;
    public double AirPressure { get; init; } = double.NaN;
    public double AirHumidity { get; init; } = double.NaN;
    public double FiberTemp { get; init; } = double.NaN;
    public double IoaBottomTemp { get; init; } = double.NaN;
    public double LrmModuleTemp { get; init; } = double.NaN;
    public double LrmTecBaseTemp { get; init; } = double.NaN;
}
