/*
 * Holds ten integer servo tuning values for one axis and moves them between these fields and a
 * generic config. Attributes expose the values to a property grid, with ILimit, Offset and
 * DACLimit hidden from it. ImportParameters and ExportParameters both call SetupStringNames to map
 * the axis to a config group and ten keys indexed 0 to 9, always in the order P, I, D, Aff, Vff,
 * ILimit, Offset, DACLimit, Shift, Fff. Export first clamps every field into the Int16 range and
 * keeps the clamped values. CompareParameters and CopyParameters work field by field against
 * another MeiParameters, including the hidden values.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
  class MeiParameters : IControlParameters
  {
    /// <summary>
    /// Declared in the same order as the config key indexes 0 to 9 used by import and export.
    /// </summary>
    private int _proportional;
    private int _integration;
    private int _derivative;
    private int _accelerationFeedForward;
    private int _velocityFeedForward;
    private int _integrationLimit;
    private int _offset;
    private int _dacLimit;
    private int _shift;
    private int _frictionFeedForward;

    /// <summary>
    /// Browsable(true) lists the property in a property grid under the given category and
    /// description.
    /// </summary>
    [Category("Tuning Parameters"), Description("Determines the overall response based on the position error."), Browsable(true)]
    public int P
    {
      get { return _proportional; }
      set { _proportional = value; }
    }

    [Category("Tuning Parameters"), Description("Helps the system overcome static position errors based on summation of position error as a funciton of time."), Browsable(true)]
    public int I
    {
      get { return _integration; }
      set { _integration = value; }
    }

    [Category("Tuning Parameters"), Description("Provides damping and stability based on the rate of change of the position error."), Browsable(true)]
    public int D
    {
      get { return _derivative; }
      set { _derivative = value; }
    }

    [Category("Tuning Parameters"), Description("Changes output signal based on acceleration rate."), Browsable(true)]
    public int Aff
    {
      get { return _accelerationFeedForward; }
      set { _accelerationFeedForward = value; }
    }

    [Category("Tuning Parameters"), Description("Changes output signal based on command velocity. [typically used for velocity controlled servos and closed loop step motors]"), Browsable(true)]
    public int Vff
    {
      get { return _velocityFeedForward; }
      set { _velocityFeedForward = value; }
    }


    /// <summary>
    /// Browsable(false) hides it from the grid, but it is still imported, exported, compared and
    /// copied.
    /// </summary>
    [Category("Tuning Parameters"), Description("Limits integrator, preventing buildup of large position error summations."), Browsable(false)]
    public int ILimit
    {
      get { return _integrationLimit; }
      set { _integrationLimit = value; }
    }

    [Category("Tuning Parameters"), Description("Adds/Subtracts a fixed value to output signal. [always zero]"), Browsable(false)]
    public int Offset
    {
      get { return _offset; }
      set { _offset = value; }
    }

    [Category("Tuning Parameters"), Description("Sets the maximum output of the DAC. [Always set to max]"), Browsable(false)]
    public int DACLimit
    {
      get { return _dacLimit; }
      set { _dacLimit = value; }
    }

    [Category("Tuning Parameters"), Description("Scales the output signal to adjust resolution."), Browsable(true)]
    public int Shift
    {
      get { return _shift; }
      set { _shift = value; }
    }

    [Category("Tuning Parameters"), Description("Adds a constant value to the output signal when velocity is non-zero. [typically used for torque-controlled motors]"), Browsable(true)]
    public int Fff
    {
      get { return _frictionFeedForward; }
      set { _frictionFeedForward = value; }
    }
    
    /// <summary>
    /// Uses &amp;= rather than &amp;&amp; so every key is attempted after an earlier failure; a
    /// failed TryParse writes 0 into its field. Returns false if any key failed: "12" gives 12,
    /// while "1.5" fails and leaves the field at 0. NumberStyles.Integer accepts surrounding
    /// whitespace and a leading sign but no decimal point or thousands separator.
    /// </summary>
    public bool ImportParameters(ICfgGeneric cfgScanParms, AxisType axis)
    {
      bool success = true;
      string cfgGroup = String.Empty;
      // Filled by SetupStringNames; index i holds the key for the field of the same position.
      string[] cfgParam = new string[10];

      // For an axis other than Focus, Azimuth or Elevation, cfgGroup stays empty and every key
      // stays null.
      SetupStringNames(ref cfgGroup, ref cfgParam, axis);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[0]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _proportional);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[1]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _integration);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[2]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _derivative);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[3]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _accelerationFeedForward);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[4]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _velocityFeedForward);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[5]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _integrationLimit);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[6]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _offset);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[7]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _dacLimit);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[8]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _shift);
      success &= Int32.TryParse(cfgScanParms[cfgGroup, cfgParam[9]], NumberStyles.Integer, CultureInfo.InvariantCulture, out _frictionFeedForward);
      return success;
    }

    /// <summary>
    /// Clamps before writing and so changes this object: P of 40000 is written as 32767 and stays
    /// 32767 afterwards.
    /// </summary>
    public void ExportParameters(ref ICfgGeneric cfgScanParms, AxisType axis)
    {
      CoerceParameters();
      string cfgGroup = String.Empty;
      string[] cfgParam = new string[10];

      SetupStringNames(ref cfgGroup, ref cfgParam, axis);
      // Invariant culture writes integers such as -5 in a form that ImportParameters reads back
      // unchanged.
      cfgScanParms[cfgGroup, cfgParam[0]] = _proportional.ToString(CultureInfo.InvariantCulture);
      cfgScanParms[cfgGroup, cfgParam[1]] = _integration.ToString(CultureInfo.InvariantCulture);
      cfgScanParms[cfgGroup, cfgParam[2]] = _derivative.ToString(CultureInfo.InvariantCulture);
      cfgScanParms[cfgGroup, cfgParam[3]] = _accelerationFeedForward.ToString(CultureInfo.InvariantCulture);
      cfgScanParms[cfgGroup, cfgParam[4]] = _velocityFeedForward.ToString(CultureInfo.InvariantCulture);
      cfgScanParms[cfgGroup, cfgParam[5]] = _integrationLimit.ToString(CultureInfo.InvariantCulture);
      cfgScanParms[cfgGroup, cfgParam[6]] = _offset.ToString(CultureInfo.InvariantCulture);
      cfgScanParms[cfgGroup, cfgParam[7]] = _dacLimit.ToString(CultureInfo.InvariantCulture);
      cfgScanParms[cfgGroup, cfgParam[8]] = _shift.ToString(CultureInfo.InvariantCulture);
      cfgScanParms[cfgGroup, cfgParam[9]] = _frictionFeedForward.ToString(CultureInfo.InvariantCulture);

    }

    /// <summary>
    /// Keys are the axis prefix plus the index: Azimuth index 3 gives "Az3" in group
    /// "Control_Parameters_AZ", and Focus index 0 gives "Focus0".
    /// </summary>
    private void SetupStringNames(ref string cfgGroup, ref string[] cfgParam, AxisType axis)
    {
      switch (axis)
      {
        case AxisType.Focus:
          cfgGroup = "Control_Parameters_Focus";
          for (int i = 0; i < 10; ++i )
          {
            cfgParam[i] = "Focus" + i;
          }
          break;
        case AxisType.Azimuth:
          cfgGroup = "Control_Parameters_AZ";
          for (int i = 0; i < 10; ++i)
          {
            cfgParam[i] = "Az" + i;
          }
          break;
        case AxisType.Elevation:
          cfgGroup = "Control_Parameters_EL";
          for (int i = 0; i < 10; ++i)
          {
            cfgParam[i] = "El" + i;
          }
          break;
      }
    }

    /// <summary>
    /// Returns false for null or any other type; otherwise true only when all ten values match,
    /// hidden ones included.
    /// </summary>
    public bool CompareParameters(Object parameters)
    {
      MeiParameters comparisonSource = parameters as MeiParameters;
      if (comparisonSource == null)
        return false;
      return (_proportional == comparisonSource.P && _integration == comparisonSource.I &&
          _derivative == comparisonSource.D && _accelerationFeedForward == comparisonSource.Aff &&
          _velocityFeedForward == comparisonSource.Vff && _integrationLimit == comparisonSource.ILimit &&
          _offset == comparisonSource.Offset && _dacLimit == comparisonSource.DACLimit &&
          _shift == comparisonSource.Shift && _frictionFeedForward == comparisonSource.Fff);
    }

    /// <summary>
    /// Writes all ten values into the target through its setters and returns true; a null or
    /// non-MeiParameters target is left untouched and gives false.
    /// </summary>
    public bool CopyParameters(Object target)
    {
      MeiParameters comparisonTarget = target as MeiParameters;
      if (comparisonTarget == null)
        return false;
      comparisonTarget.P = _proportional;
      comparisonTarget.I = _integration;
      comparisonTarget.D = _derivative;
      comparisonTarget.Aff = _accelerationFeedForward;
      comparisonTarget.Vff = _velocityFeedForward;
      comparisonTarget.ILimit = _integrationLimit;
      comparisonTarget.Offset = _offset;
      comparisonTarget.DACLimit = _dacLimit;
      comparisonTarget.Shift = _shift;
      comparisonTarget.Fff = _frictionFeedForward;

      return true;
    }

    /// <summary>
    /// Brings every field into the short range before export.
    /// </summary>
    private void CoerceParameters()
    {
      _proportional = ClampInt16(_proportional);
      _integration = ClampInt16(_integration);
      _derivative = ClampInt16(_derivative);
      _accelerationFeedForward = ClampInt16(_accelerationFeedForward);
      _velocityFeedForward = ClampInt16(_velocityFeedForward);
      _integrationLimit = ClampInt16(_integrationLimit);
      _offset = ClampInt16(_offset);
      _dacLimit = ClampInt16(_dacLimit);
      _shift = ClampInt16(_shift);
      _frictionFeedForward = ClampInt16(_frictionFeedForward);
    }
    /// <summary>
    /// Clamps the value with the range of the Int16 (and corresponding short)
    /// </summary>
    private int ClampInt16(int val)
    {
      // Example: -40000 becomes -32768, 40000 becomes 32767, and 100 is unchanged.
      return Math.Min( Math.Max(val, short.MinValue ), short.MaxValue);
    }

    public override string ToString()
    {
      // Lists the values in the same order as the config key indexes.
      return string.Format("P={0},I={1},D={2},Aff={3},Vff={4},ILimit={5},Offset={6},DACLimit={7},Shift={8},Fff={9}", P, I, D, Aff, Vff, ILimit, Offset, DACLimit, Shift, Fff);
    }
  }
}
