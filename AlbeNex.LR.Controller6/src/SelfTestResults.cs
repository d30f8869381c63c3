/*
 * Holds the outcome of a self test: status, state, cancel and timeout flags, reference-arm and
 * mirror statistics, and four nullable pass flags. Each property is a plain wrapper over a private
 * field. A null pass flag means that check has no verdict yet, and PassedOverall combines the four
 * flags, staying null until all four are set.
 */
using System;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

internal class SelfTestResults : ISelfTestResults
{
    private string _StatusMessage = "";

    private SelfTestResultsState _CurrentState;


    private bool _UserCancel;
    private bool _TimedOut;
    private string _ErrorMessage;

    // for reference arm
    private double _RefArmLength = Double.NaN;
    /// <summary>
    /// Like the length above, starts as NaN to mark that no value has been assigned; NaN compares
    /// unequal to everything, itself included, so test it with double.IsNaN.
    /// </summary>
    private double _RefArmQuality = Double.NaN;
    private AsiStat _MirrorRangeStat;
    private AsiStat _MirrorQualityStat;
    private SelfTestConstants _Constants;

    // Stats
    private bool? _PassedRefArmQuality;            // did reference arm quality stat pass

    private bool? _PassedMirrorOffsetDelta;        // did mirror offset delta pass
    private bool? _PassedMirrorOffsetStdDev;       // did range stddev pass

    private bool? _PassedMirrorMeanQuality;        // did mirror mean quality pass

    public SelfTestResults(string strMsg, SelfTestResultsState state, bool bUserCancel, bool bTimedOut, string errorMessage)
    {
        StatusMessage = strMsg;
        CurrentState = state;
        UserCancel = bUserCancel;
        TimedOut = bTimedOut;
        // On a user cancel, the status message also becomes the error message and the errorMessage
        // argument is ignored; ("Cancelled", state, true, false, "x") stores "Cancelled" in both.
        ErrorMessage = bUserCancel == true ? strMsg : errorMessage;
    }
    /// <summary>
    /// Copies status, flags, pass results and error message, but not RefArmLength, RefArmQuality,
    /// the mirror stats or Constants, so in the copy those keep their initial values (NaN for the
    /// two ref-arm doubles).
    /// </summary>
    internal SelfTestResults(ISelfTestResults from)
    {
        StatusMessage = from.StatusMessage;
        CurrentState = from.CurrentState;
        UserCancel = from.UserCancel;
        TimedOut = from.TimedOut;
        PassedRefArmQuality = from.PassedRefArmQuality;
        PassedMirrorOffsetDelta = from.PassedMirrorOffsetDelta;
        PassedMirrorOffsetStdDev = from.PassedMirrorOffsetStdDev;
        PassedMirrorMeanQuality = from.PassedMirrorMeanQuality;
        ErrorMessage = from.ErrorMessage;
    }

    public string StatusMessage 
    {
        get { return _StatusMessage; }
        set { _StatusMessage = value; }
    }

    public SelfTestResultsState CurrentState 
    {
        get { return _CurrentState; }
        set { _CurrentState = value; }
    }

    public bool UserCancel 
    {
        get { return _UserCancel; }
        set { _UserCancel = value; }
    }
    public bool TimedOut
    {
        get { return _TimedOut; }
        set { _TimedOut = value; }
    }
    public string ErrorMessage 
    {
        get { return _ErrorMessage; }
        set { _ErrorMessage = value; }
    }


    // for ref arm
    public double RefArmLength
    {
        get { return _RefArmLength; }
        set { _RefArmLength = value; }
    }

    public double RefArmQuality 
    {
        get { return _RefArmQuality; }
        set { _RefArmQuality = value; }
    }

    public AsiStat MirrorRangeStat
    {
        get { return _MirrorRangeStat; }
        set { _MirrorRangeStat = value; }
    }

    public AsiStat MirrorQualityStat
    {
        get { return _MirrorQualityStat; }
        set { _MirrorQualityStat = value; }
    }

    public SelfTestConstants Constants
    {
        get { return _Constants; }
        set { _Constants = value; }
    }

    public bool? PassedRefArmQuality 
    {
        get { return _PassedRefArmQuality; }
        set { _PassedRefArmQuality = value; }
    }

    public bool? PassedMirrorOffsetDelta 
    {
        get { return _PassedMirrorOffsetDelta; }
        set { _PassedMirrorOffsetDelta = value; }
    }

    public bool? PassedMirrorOffsetStdDev
    {
        get { return _PassedMirrorOffsetStdDev; }
        set { _PassedMirrorOffsetStdDev = value; }
    }

    public bool? PassedMirrorMeanQuality 
    {
        get { return _PassedMirrorMeanQuality; }
        set { _PassedMirrorMeanQuality = value; }
    }

    /// <summary>
    /// Three-valued result: null if any flag is null, true only if all four are true, otherwise
    /// false. The null test comes first, so true, true, false, true gives false, while true, null,
    /// false, true gives null.
    /// </summary>
    public bool? PassedOverall => (PassedRefArmQuality == null || PassedMirrorOffsetDelta == null ||
                PassedMirrorOffsetStdDev == null || PassedMirrorMeanQuality == null) ? null : 
                (PassedRefArmQuality == true && PassedMirrorOffsetDelta == true &&
                PassedMirrorOffsetStdDev == true && PassedMirrorMeanQuality == true) ? true : false;

    /// <summary>
    /// Returns the status message, which is null if a constructor was given null.
    /// </summary>
    public override string ToString()
    {
        return StatusMessage;
    }
}
