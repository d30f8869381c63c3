namespace AlbeNex.LR.UI11.Models;

/// <summary>State of an environment sensor reading against its warning and operating limits.</summary>
internal enum SensorState
{
    Normal,
    Warning,
    Critical,
}
