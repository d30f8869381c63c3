namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;

/// <summary>
/// Asks the range-calibration page to redraw its plots; NewDatSet means a new data set replaced
/// the old one (the page then resets its axes).
/// </summary>
public sealed class RefreshRangeCalPlotMessage
{
    public enum RefreshReason
    {
        Update,
        NewDatSet,
    }

    public RefreshReason Reason { get; init; } = RefreshReason.Update;
}
