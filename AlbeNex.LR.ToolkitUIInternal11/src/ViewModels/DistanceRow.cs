namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

/// <summary>
/// A single labeled distance measurement, shown in a small table in the Robot Test Report page view.
/// </summary>
internal sealed record DistanceRow(string Label, double DistanceMeters);
