using System;
using System.Globalization;
using System.Linq;
using System.Text;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Core;


namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
  /// <summary>
  /// This class contains functions for querying the LR for the methodology configuration properties relevant to range calibration
  /// </summary>
  class RangeCalProperties
  {
    private ICfgGeneric _cfgScanParams;
    private CfgCompensation _cfgComp;
    private ITxnClrScannerInfo _scannerInfo;

    private ScannerType _scannerType = ScannerType.Unk;
    public ScannerType ScannerType {
      get { return _scannerType; }
      set { _scannerType = value; }
    }

    /// <summary>Set of fiber LO Lengths for this LR.  The array is NumOfLOs long</summary>
    public double[] LOLengths
    {
      get {
        double[] ret = new double[NumOfLOs];
        // FiberLengths holds the reference arm at index 0 and the LOs from index 1, so this skips
        // the reference entry; e.g. with 2 LOs it copies elements 1 and 2.
        Array.Copy(_cfgComp.FiberLengths, 1, ret, 0, NumOfLOs);
        return ret;
      }
    }

    /// <summary>Get the LO Length for one of the LOs in this LR</summary>
    public double GetLOLength(LONum which)
    {
      // Only the LR800 has six LOs; on other types any LO past the second is rejected before
      // indexing.
      if( (NumOfLOs == 2) && ((int)which > 1) ) { MError.Throw("InvalidLO"); }
      // LONum is zero based while index 0 of FiberLengths is the reference arm, hence the +1
      // offset.
      return _cfgComp.FiberLengths[(int)which + 1];
    }

    /// <summary>Set the LO Length for one of the LOs in this LR</summary>
    public void SetLOLength(LONum which, double newLength)
    {
      if( (NumOfLOs == 2) && ((int)which > 1) ) { MError.Throw("InvalidLO"); }
      // The array is read, changed and assigned back so the change always goes through the
      // FiberLengths setter rather than relying on the getter returning live storage.
      double[] lens = _cfgComp.FiberLengths;
      lens[(int)which + 1] = newLength;
      _cfgComp.FiberLengths = lens;
    }

    /// <summary>Reference Arm Length in Meters</summary>
    public double RefArmLength
    {
      get { return _cfgComp.FiberLengths[0]; }
      set {
        // Same read, modify and assign pattern as SetLOLength, so the setter sees the new
        // reference length.
        double[] lens = _cfgComp.FiberLengths;
        lens[0] = value;
        _cfgComp.FiberLengths = lens;
      }
    }

    /// <summary>Reference Arm Frequency in MHz</summary>
    public double RefArmFrequency
    {
      get { return _cfgComp.ReferenceArmFrequency; }
      set { _cfgComp.ReferenceArmFrequency = value; }
    }

    /// <summary>Mirror Offset in meters</summary>
    public double MirrorOffset
    {
      get { return _cfgComp.SelfTestConstants.MirrorOffset; }
      set { _cfgComp.SelfTestConstants.MirrorOffset = value; }
    }

    /// <summary>Get or Set the Hz per Meter for this LR</summary>
    public double HzPerMeter {
      get { return _cfgComp.HzPerMeter; }
      set { _cfgComp.HzPerMeter = value; }
    }


    /// <summary>Number of LO Fibers for this LR: 6 for the LR800, otherwise 2</summary>
    public int NumOfLOs { get { return LRType != ScannerType.LR800 ? 2 : 6; } }

    /// <summary>This LR controller's Type (GUI Type)</summary>
    public ScannerType LRType { get { return _scannerInfo.ScannerType; } }

    /// <summary>IR Focus Constant, 3rd order term.  The value is constant on a per LR basis
    /// so really just useful for querying purposes.</summary>
    public double FocusConstantIR_C { get { return double.Parse(_cfgScanParams["Focus", "IrFocusConst3"], CultureInfo.InvariantCulture); } }

    /// <summary>Max Focus stage of this LR.  Save Scan must be limited to this</summary>
    public int MaxFocusStage { get { return int.Parse(_cfgScanParams["Focus", "MaxStage"]); } }
    
    /// <summary>Environment pressure used for Range Cal in Pascals</summary>
    public double CalibrationPressure { get { return _cfgComp.CalibrationPressure; } }

    /// <summary>Environment humidity used for Range Cal in %, 0-100%</summary>
    public double CalibrationHumidity { get { return _cfgComp.CalibrationHumidity; } }

    /// <summary>Environment Temperature used for Range Cal in Celcius</summary>
    public double CalibrationTemperature { get { return _cfgComp.CalibrationTemperature; } }

    /// <summary>Environment head Temperature used for Range Cal in Celcius</summary>
    public double CalibrationHeadTemperature { get { return _cfgComp.CalibrationHeadTemperature; } }
    

    /// <summary>Load Properties for the passed LR Controller into internal variables</summary>
    /// <param name="controller">The controller to be loaded</param>
    public void Load(IClrControllerInternal controller, ILRLock lockLR = null)
    {
      // Load must run before any other member, since every property reads the configs fetched
      // here.
      ISynchronousCallWrapperInternal cw = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
      try
      {
        _cfgScanParams = cw.GetConfig(ConfigType.ScanCConfiguration, null, lockLR);
        // The compensation config is cast to CfgCompensation; other members use it directly.
        _cfgComp = cw.GetConfig(ConfigType.Compensation, null, lockLR) as CfgCompensation;
        _scannerInfo = cw.GetScannerInfo(null, lockLR);
      }
      catch (Exception ex) { MError.Cascade("RetrievingLRPropertiesForRangeCal", ex); }
    }

    /// <summary>Set the compensation environment from the environment object about the range calibration</summary>
    public void SetCompensationEnvironment(ITxnClrEnvironment env)
    {
      // Load the environment values which go into compensation
      _cfgComp.CalibrationTemperature = env.TemperatureAir;
      _cfgComp.CalibrationHumidity = env.Humidity;
      _cfgComp.CalibrationPressure = env.AirPressure;
      _cfgComp.CalibrationHeadTemperature = env.TemperatureHead;

      // Environment data array, written as space separated values
      double[] envData = env.GetEnvironmentDataArray();
      StringBuilder sb = new StringBuilder();
      string space = "";
      // Values are joined with single spaces and no trailing separator; e.g. 20.5 and 45 become
      // "20.500 45.000". An empty array writes an empty string.
      foreach(double val in envData)
      {
        sb.Append(space);
        // Invariant culture keeps the decimal separator a point regardless of the PC locale.
        sb.Append(string.Format(CultureInfo.InvariantCulture, "{0:F3}", val));
        space = " ";
      }
      _cfgComp["Range Calibration Information", "Environment"] = sb.ToString();
    }

    public void SetRangeCalDate(DateTime tm)
    {
      // The date and time are wrapped in double quotes and use the current culture's long formats.
      _cfgComp["Range Calibration Information", "Date"] = "\"" + tm.ToLongDateString() + " " + tm.ToLongTimeString() + "\"";
    }

    /// <summary>
    /// Changes the max focus stage and writes the scan configuration to the controller at once,
    /// without a lock.
    /// </summary>
    public void UpdateMaxFocusStage(IClrControllerInternal controller, int newMaxStage)
    {
      ISynchronousCallWrapperInternal cw = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
      try
      {
        // Stored in the format that MaxFocusStage parses back.
        _cfgScanParams["Focus", "MaxStage"] = newMaxStage.ToString();
        cw.SetConfig(_cfgScanParams, null, null);
      }
      catch (Exception ex) { MError.Cascade("UpdatingMaxFocusStage", ex); }
    }

    /// <summary>
    /// Writes every pending compensation change, including the environment and date, to the
    /// controller.
    /// </summary>
    public void SaveCompensationCfg(IClrControllerInternal controller, ILRLock lockLR=null)
    {
      ISynchronousCallWrapperInternal cw = controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
      try
      {
        cw.SetConfig(_cfgComp, null, lockLR);
      }
      catch (Exception ex) { MError.Cascade("UpdatingCompensationCfg", ex); }
    }
  }
}
