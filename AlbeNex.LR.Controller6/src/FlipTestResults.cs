/*
 * Holds the outcome of a flip test: status text, state, cancel and timeout flags, an error
 * message, and the front, back and difference measurements. The public constructor sets only the
 * status fields, so the measurements keep their default values until assigned.
 */
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

internal class FlipTestResults : IFlipTestResults
{
    public string StatusMessage { get; set; }

    public bool UserCancel { get; set; }
    public bool TimedOut { get; set; }

    public AzElRangeQuality FrontMeasurement { get; set; }
    public AzElRangeQuality BackMeasurement { get; set; }
    public AzElRange FrontBackDifference { get; set; }

    public FlipTestResultsState CurrentState { get; set; } = FlipTestResultsState.Unknown;

    public string ErrorMessage { get; set; } = string.Empty;

    public FlipTestResults(string strMsg, FlipTestResultsState state, bool bUserCancel, bool bTimedOut, string errorMessage)
    {
        StatusMessage = strMsg;
        CurrentState = state;
        UserCancel = bUserCancel;
        TimedOut = bTimedOut;
        ErrorMessage = errorMessage;
    }

    /// <summary>
    /// Assigns every property from another IFlipTestResults, including the measurements that the
    /// public constructor leaves unset.
    /// </summary>
    internal FlipTestResults(IFlipTestResults from)
    {
        StatusMessage = from.StatusMessage;
        CurrentState = from.CurrentState;
        UserCancel = from.UserCancel;
        TimedOut = from.TimedOut;
        FrontMeasurement = from.FrontMeasurement;
        BackMeasurement = from.BackMeasurement;
        FrontBackDifference = from.FrontBackDifference;
        ErrorMessage = from.ErrorMessage;
    }

    /// <summary>
    /// Returns only the status message, so display and logging show that text.
    /// </summary>
    public override string ToString()
    {
        return StatusMessage;
    }
}
