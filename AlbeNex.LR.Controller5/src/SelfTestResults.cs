using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller;

/// <summary>
/// Data returned to UI by Camera Test Fixture Program
/// </summary>
/// <remarks>
/// The class has a constructor which sets members to default values. You should always call a constructor for this class instead of allocating
/// uninitialized instances which can contain random data.
/// </remarks>
internal class SelfTestResults : ISelfTestResults
{
  private SelfTestResultsState _CurrentState;
  private string _StatusMessage = "";

  private bool _UserCancel;
  private bool _TimedOut;

  private string _ErrorMessage;

  /// <summary>
  /// NaN marks a measurement that has not been taken.
  /// </summary>
  private double _RefArmLength = double.NaN;
  private double _RefArmQuality = double.NaN;
  private AsiStat _MirrorRangeStat;
  private AsiStat _MirrorQualityStat;

  private SelfTestConstants _Constants;

  private bool? _PassedRefArmQuality = null;
  private bool? _PassedMirrorOffsetDelta = null;
  private bool? _PassedMirrorOffsetStdDev = null;
  private bool? _PassedMirrorMeanQuality = null;


  public SelfTestResults(string strMsg, SelfTestResultsState state, bool bUserCancel, bool bTimedOut, string errorMessage)
  {
    StatusMessage = strMsg;
    CurrentState = state;
    UserCancel = bUserCancel;
    TimedOut = bTimedOut;
    ErrorMessage = errorMessage;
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



  /// <summary>
  /// returns true if the ref arm quality measurement was within the bounds of Sys.cfg:[SelfTest]:RefArmMaxStdDev
  /// Returns null if the test did not measure ref arm quality
  /// </summary>
  public bool? PassedRefArmQuality
  {
    get { return _PassedRefArmQuality; }
    set { _PassedRefArmQuality = value; }
  }

  /// <summary>
  /// returns true if the Selftest measured mirror range was within the bounds of Sys.cfg:[SelfTest]:MaxMirrorOffsetDelta for each 
  /// mirror orientation.
  /// Returns null if the self test did not measure mirror range
  /// </summary>
  public bool? PassedMirrorOffsetDelta
  {
    get { return _PassedMirrorOffsetDelta; }
    set { _PassedMirrorOffsetDelta = value; }
  }

  /// <summary>
  /// returns true if the Selftest measured mirror range was within the bounds of Sys.cfg:[SelfTest]:MaxMirrorOffsetStDev
  /// Returns null if the self test did not measure mirror range
  /// </summary>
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

  public bool? PassedOverall
  {
    get
    {
      // Null means not every subtest reported, so there is no overall verdict; a single false
      // would otherwise decide it.
      if (PassedRefArmQuality == null || PassedMirrorOffsetDelta == null || PassedMirrorOffsetStdDev == null || PassedMirrorMeanQuality == null)
        return null; // one of the subtests didn't perform for some reason, so we can't say test passed or not

      // True only when all four subtests passed.
      if (((bool)PassedRefArmQuality) && ((bool)PassedMirrorOffsetDelta) && ((bool)PassedMirrorOffsetStdDev) && ((bool)PassedMirrorMeanQuality))
        return true;

      return false;
    }
  }

  public override string ToString()
  {
    return StatusMessage;
  }
}
