/*
 * Holds the user's display settings: the linear, angular, temperature and pressure units to show,
 * the factors that scale internal values into them, decimal places, unit suffixes and an active
 * coordinate system. Callers convert with the *ToUserUnits and UserUnitsTo* pairs, format with the
 * Format* methods and append a suffix. Every setter that changes a value raises
 * DisplayFormatChanged through FireEvent. Choosing a unit sets its factor property first, so one
 * unit change can raise two events. State is copied with CopyFrom or Clone and is persisted in
 * part through XmlSerialize and XmlDeserialize.
 */
namespace AlbeNex.LR.Core
{
  using System;
  using System.ComponentModel;
  using System.Xml;
  using System.Globalization;
  using AlbeNex.LR.MathLib;
  using AlbeNex.LR.Common;

  internal sealed class DisplayFormat : ICloneable, IDisplayFormat
  {
    public event EventHandler<DisplayFormatChangedEventArgs> DisplayFormatChanged;

    /// <summary>
    /// Pressure factors are multiples of one millibar, so stored pressures are taken as millibars;
    /// for example, 1 mbar is 100 Pa.
    /// </summary>
    public static readonly double CONVERSION_MBAR = 1.0;
    public static readonly double CONVERSION_MMHG = 0.75006;
    public static readonly double CONVERSION_INHG = 0.02953;
    public static readonly double CONVERSION_PA   = 100.0;

    /// <summary>
    /// Linear factors scale from meters; for example, 1 m is 1000 mm.
    /// </summary>
    public static readonly double CONVERSION_METERS      = 1.0;
    public static readonly double CONVERSION_CENTIMETERS = 100.0;
    public static readonly double CONVERSION_MILLIMETERS = 1000.0;
    public static readonly double CONVERSION_MICRONS     = 1e6;
    /// <summary>
    /// The feet, inches and yards factors are the reciprocals of 0.3048, 0.0254 and 0.9144 meters.
    /// </summary>
    public static readonly double CONVERSION_FEET        = 3.280839895;
    public static readonly double CONVERSION_INCHES      = 39.37007874;
    public static readonly double CONVERSION_YARDS       = 1.093613298;

    public static readonly double CONVERSION_RADIANS      = 1.0;
    /// <summary>
    /// 180/π; the arcsecond factor below is 3600 times this.
    /// </summary>
    public static readonly double CONVERSION_DEGREES      = 57.29577951308232;
    public static readonly double CONVERSION_MICRORADIANS = 1e6;
    public static readonly double CONVERSION_ARCSECONDS   = 206264.80624709636;

    /// <summary>
    /// Gives one fixed decimal place for the fractional minutes or seconds in the DM and DMS
    /// strings, independent of AngularPrecision.
    /// </summary>
    public static readonly string DMS_DECIMAL_FORMAT_STRING = "F1";

    // Singleton
    public static readonly DisplayFormat TheInstance = new DisplayFormat();

    /// <summary>
    /// XmlDeserialize rejects documents whose Version attribute is above this number.
    /// </summary>
    internal const int XmlSerializeVersion = 1;

    /// <summary>
    /// Has no initializer, so it starts at the enum's zero value while the linear factor starts at
    /// 1.0.
    /// </summary>
    private LinearUnits           _linearUnitType;
    private AngularUnits          _angularUnitType          = AngularUnits.Radians;
    private PressureUnits         _pressureUnitType         = PressureUnits.Mbar;
    /// <summary>
    /// Each factor is multiplied into internal values on output and divided out on input; the
    /// property setters refuse 0.0, which keeps those divisions finite.
    /// </summary>
    private double                _conversionFromLinearToUserUnits        = 1.0;
    private double                _conversionFromAngularToUserUnits       = 1.0;
    private double _conversionFromPressureToUserUnits = 1.0;
    /// <summary>
    /// Precisions are digit counts for the "F" formats; these starting values match the ones Reset
    /// restores.
    /// </summary>
    private int                   _linearPrecision                        = 4;
    private int                   _angularPrecision                       = 6;
    private int                   _vectorPrecision                        = 6;
    private int                   _temperaturePrecision                   = 2;
    private int                   _pressurePrecision                      = 1;
    private TemperatureUnits      _tempUnits                              = TemperatureUnits.Celsius;
    private string                _strCustomLinearUnitsSuffix             = "";
    private string                _strCustomAngularUnitsSuffix            = "";

    /// <summary>
    /// Not written by XmlSerialize; a new instance starts with a default-constructed matrix.
    /// </summary>
    [NonSerialized]
    private AsiTransformationMatrix _activeTransform = new AsiTransformationMatrix();

    public DisplayFormat() { }
    /// <summary>
    /// Events are not copied, so the new instance has no subscribers and CopyFrom raises nothing
    /// here.
    /// </summary>
    public DisplayFormat(DisplayFormat other)
    {
      this.CopyFrom(other);
    }


    #region Private Functions
    /// <summary>
    /// Uses an absolute tolerance of 1e-6, the same for every magnitude.
    /// </summary>
    private bool ApproxEq(double r1, double r2)
    {
      return Math.Abs(r1-r2) < 0.000001;
    }
    #endregion


    #region DisplayFormat properties
    [Category("Linear")]
    [Description("Current linear units")]
    public LinearUnits LinearUnits
    {
      get { return this._linearUnitType; }
      set
      {
        // Returns early when the unit is unchanged, so re-selecting the current unit does not
        // restore a factor that was set directly through LinearConversionToUserUnits.
        if (value == _linearUnitType)
          return;

        // Assigning through the property raises its own change event before the one fired below;
        // an enum value not listed here keeps the current factor.
        switch (value)
        {
        case LinearUnits.Meters       : LinearConversionToUserUnits = CONVERSION_METERS;      break;
        case LinearUnits.Centimeters  : LinearConversionToUserUnits = CONVERSION_CENTIMETERS; break;
        case LinearUnits.Millimeters  : LinearConversionToUserUnits = CONVERSION_MILLIMETERS; break;
        case LinearUnits.Microns      : LinearConversionToUserUnits = CONVERSION_MICRONS;     break;
        case LinearUnits.Feet         : LinearConversionToUserUnits = CONVERSION_FEET;        break;
        case LinearUnits.Inches       : LinearConversionToUserUnits = CONVERSION_INCHES;      break;
        case LinearUnits.Yards        : LinearConversionToUserUnits = CONVERSION_YARDS;       break;
        }

        this._linearUnitType = value;
        FireEvent(DisplayFormatChangedAction.LinearConversionChanged);
      }
    }

    [Category("Angular")]
    [Description("Current angular units")]
    public AngularUnits AngularUnits
    {
      get { return this._angularUnitType; }
      set
      {
        // Follows the same pattern as LinearUnits: the factor property is set first, then the unit
        // is stored and one more event fires.
        if (value == this.AngularUnits)
          return;

        switch (value)
        {
        case AngularUnits.Radians      : AngularConversionToUserUnits = CONVERSION_METERS; break;
        case AngularUnits.Degrees      : AngularConversionToUserUnits = CONVERSION_DEGREES; break;
        case AngularUnits.Microradians : AngularConversionToUserUnits = CONVERSION_MICRORADIANS; break;
        case AngularUnits.ArcSeconds   : AngularConversionToUserUnits = CONVERSION_ARCSECONDS; break;
        }

        this._angularUnitType = value;
        FireEvent(DisplayFormatChangedAction.LinearConversionChanged);
      }
    }

    [Category("Pressure")]
    [Description("Current pressure units")]
    public PressureUnits PressureUnits
    {
      get { return this._pressureUnitType; }
      set
      {
        if (value == this.PressureUnits)
          return;

        switch (value)
        {
        case PressureUnits.MmHg : PressureConversionToUserUnits = CONVERSION_MMHG; break;
        case PressureUnits.InHg : PressureConversionToUserUnits = CONVERSION_INHG; break;
        case PressureUnits.Mbar : PressureConversionToUserUnits = CONVERSION_MBAR; break;
        case PressureUnits.Pa   : PressureConversionToUserUnits = CONVERSION_PA; break;
        }

        this._pressureUnitType = value;
        FireEvent(DisplayFormatChangedAction.LinearConversionChanged);
      }
    }

    [Category("Linear")]
    [Description("Scaling factor from meters to the current linear units (i.e. millimeters = 1000)")]
    public double LinearConversionToUserUnits
    {
      get { return this._conversionFromLinearToUserUnits; }
      set
      {
        // Equal values and 0.0 are ignored silently, so no event fires and the previous factor
        // stays.
        if (value != _conversionFromLinearToUserUnits && value != 0.0)
        {
          _conversionFromLinearToUserUnits = value;
          FireEvent(DisplayFormatChangedAction.LinearConversionChanged);
        }
      }
    }

    /// <summary>
    /// Coordinate system to use at time of linear input (length or vector entry) and output (report or vector entry)
    /// </summary>
    [Browsable(false)]
    public AsiTransformationMatrix CoordinateSystem
    {
      get { return this._activeTransform; }
      set { this._activeTransform = value; }
    }

    /// <summary>
    /// Transforms a point in MU to User Units in the current active coordinat system.
    /// </summary>
    public AsiPoint3D PointUnitsToUserUnits(AsiPoint3D point)
    {
      // Order matters: the point is first taken into the active coordinate system with the inverse
      // transform and then scaled; with a null system only the scaling applies. For example, an
      // identity system, factor 1000 and (0.5, 0, 0) give (500, 0, 0).
      AsiPoint3D conv = (this.CoordinateSystem != null) ? this.CoordinateSystem.InverseMultiply(point) : point;
      conv.X *= this._conversionFromLinearToUserUnits;
      conv.Y *= this._conversionFromLinearToUserUnits;
      conv.Z *= this._conversionFromLinearToUserUnits;
      return conv;
    }

    /// <summary>
    /// Transforms a point in User Units in the current active coordinat system to MU.
    /// </summary>
    public AsiPoint3D UserUnitsToPointUnits(AsiPoint3D userUnit)
    {
      // Undoes PointUnitsToUserUnits in reverse order: it divides out the factor, then transforms
      // back to internal coordinates.
      AsiPoint3D point = userUnit / this._conversionFromLinearToUserUnits;
      return (this.CoordinateSystem != null) ? this.CoordinateSystem.Multiply(point) : point;
    }

    /// <summary>
    /// Transforms a vector in MU to vector in User Units in the current active coordinat system.
    /// </summary>
    public AsiVector3D VectorUnitsToUserUnits(AsiVector3D vector)
    {
      // Only the matrix part is applied, through its transpose, so vectors are rotated but are
      // neither translated nor scaled by the linear factor.
      return (this.CoordinateSystem != null) ? this.CoordinateSystem.Matrix.Transpose().Multiply(vector) : vector;
    }

    /// <summary>
    /// Transforms a vector in User Units to vector in MU in the current active coordinat system.
    /// </summary>
    public AsiVector3D UserUnitsToVectorUnits(AsiVector3D userUnit)
    {
      // The inverse of VectorUnitsToUserUnits: it applies the matrix itself where the other method
      // applies its transpose.
      return (this.CoordinateSystem != null) ? this.CoordinateSystem.Matrix.Multiply(userUnit) : userUnit;
    }

    [Category("Angular")]
    [Description("Scaling factor from radians to the current angular units (i.e. degrees = 57.2957...)")]
    public double AngularConversionToUserUnits
    {
      get { return this._conversionFromAngularToUserUnits; }
      set
      {
        // Uses the same guard as the linear factor: equal values and 0.0 are ignored.
        if (value != _conversionFromAngularToUserUnits && value != 0.0)
        {
          _conversionFromAngularToUserUnits = value;
          FireEvent(DisplayFormatChangedAction.AngularConversionChanged);
        }
      }
    }

    [Category("Temperature/Pressure")]
    [Description("Current temperature units")]
    public TemperatureUnits TemperatureUnits
    {
      get { return this._tempUnits; }
      set 
      {
        // Changing temperature units rescales nothing stored; the conversions read _tempUnits each
        // time they are called.
        if (this._tempUnits != value)
        {
          this._tempUnits = value;
          FireEvent(DisplayFormatChangedAction.TemperatureUnitsChanged);          
        }
      }
    }

    [Category("Temperature/Pressure")]
    [Description("Current pressure scaling factor from mmHg to current pressure units")]
    public double PressureConversionToUserUnits
    {
      get { return _conversionFromPressureToUserUnits; }
      set
      {
        if (value != _conversionFromPressureToUserUnits && value != 0.0)
        {
          this._conversionFromPressureToUserUnits = value;
          FireEvent(DisplayFormatChangedAction.PressureConversionChanged);
        }
      }
    }

    [Category("Linear")]
    [Description("Number of decimal places to show for linear values")]
    public int LinearPrecision
    {
      get { return this._linearPrecision; }
      set
      {
        // No range check is made; the value goes straight into the "F" format string built by
        // FormatLinearToString.
        if (this._linearPrecision != value)
        {
          this._linearPrecision = value;
          FireEvent(DisplayFormatChangedAction.LinearPrecisionChanged);
        }
      }
    }

    [Category("Angular")]
    [Description("Number of decimal places to show for angular values")]
    public int AngularPrecision
    {
      get { return this._angularPrecision; }
      set
      {
        if (this._angularPrecision != value)
        {
          this._angularPrecision = value;
          FireEvent(DisplayFormatChangedAction.AngularPrecisionChanged);
        }
      }
    }

    [Category("Linear")]
    [Description("Number of decimal places to show for vector values")]
    public int VectorPrecision
    {
      get { return this._vectorPrecision; }
      set
      {
        if (this._vectorPrecision != value)
        {
          this._vectorPrecision = value;
          FireEvent(DisplayFormatChangedAction.VectorPrecisionChanged);
        }
      }
    }

    [Category("Temperature/Pressure")]
    [Description("Number of decimal places to show for temperature values")]
    public int TemperaturePrecision
    {
      get { return this._temperaturePrecision; }
      set
      {
        if (this._temperaturePrecision != value)
        {
          this._temperaturePrecision = value;
          FireEvent(DisplayFormatChangedAction.TemperaturePrecisionChanged);
        }
      }
    }

    [Category("Temperature/Pressure")]
    [Description("Number of decimal places to show for pressure values")]
    public int PressurePrecision
    {
      get { return this._pressurePrecision; }
      set
      {
        if (this._pressurePrecision != value)
        {
          this._pressurePrecision = value;
          FireEvent(DisplayFormatChangedAction.PressurePrecisionChanged);
        }
      }
    }
    #endregion


    #region User Units Formatting Functions
    // DO NOT call this function before looking at the CoordinateSystem spec'd in DisplayFormat,
    // this function assumes that linear is world coordinates...
    public double LinearUnitsToUserUnits(double linear)
    {
      // For example, 0.25 with the millimeter factor 1000 gives 250.
      return linear * this._conversionFromLinearToUserUnits;
    }

    public double UserUnitsToLinearUnits(double userUnit)
    {
      return userUnit / this._conversionFromLinearToUserUnits;
    }

    public double AngularUnitsToUserUnits(double angular)
    {
      return angular * this._conversionFromAngularToUserUnits;
    }

    public double UserUnitsToAngularUnits(double userUnit)
    {
      return userUnit / this._conversionFromAngularToUserUnits;
    }

    /// <summary>
    /// Internal temperatures are Celsius: 100 becomes 212 in Fahrenheit and 373.15 in Kelvin.
    /// </summary>
    public double TemperatureUnitsToUserUnits(double temperature)
    {
      switch (this._tempUnits)
      {
        case TemperatureUnits.Celsius    : return temperature;
        case TemperatureUnits.Fahrenheit : return temperature * 9.0 / 5.0 + 32;
        case TemperatureUnits.Kelvin     : return temperature + 273.15;
      }
      // Any enum value not matched above passes through unchanged; the reverse method does the
      // same.
      return temperature;
    }

    public double UserUnitsToTemperatureUnits(double userUnit)
    {
      switch (this._tempUnits)
      {
        case TemperatureUnits.Celsius    : return userUnit;
        case TemperatureUnits.Fahrenheit : return (userUnit - 32) * 5.0 / 9.0;
        case TemperatureUnits.Kelvin     : return userUnit - 273.15;
      }
      return userUnit;
    }

    /// <summary>
    /// Multiplies an internal millibar value by the factor; for example, 1013.25 with the inHg
    /// factor 0.02953 gives about 29.92.
    /// </summary>
    public double PressureUnitsToUserUnits(double userUnit)
    {
      return userUnit * this._conversionFromPressureToUserUnits;
    }

    public double UserUnitsToPressureUnits(double userUnit)
    {
      return userUnit / this._conversionFromPressureToUserUnits;
    }

    /// <summary>
    /// Returns signed degrees and decimal minutes; 1 radian gives "57° 17.7'".
    /// </summary>
    public string AngleToDMString(double radians)
    {
      string s = "";
      double degrees = radians * 180.0 / Math.PI;
      int sign = 0;
      // The sign is removed before truncating and written back as a prefix, so angles between -1°
      // and 0° still show "-0°" instead of losing their sign.
      if (degrees < 0.0)
      {
        degrees = -degrees;
        sign = 1;
      }
      // The cast truncates toward zero to give whole degrees; the remainder times 60 is the
      // minutes, so 57.2958° leaves 0.2958 × 60 ≈ 17.75.
      int iDegrees = (int)degrees;
      double fMinutes = (degrees - iDegrees) * 60.0;
      if (sign != 0)
        s += "-";
      s += iDegrees.ToString() + "° ";
      s += fMinutes.ToString(DMS_DECIMAL_FORMAT_STRING) + "'";
      return s;
    }

    /// <summary>
    /// Works like AngleToDMString but splits the minutes into whole minutes and one-decimal
    /// seconds; 1 radian gives 57° 17' 44.8".
    /// </summary>
    public string AngleToDMSString(double radians)
    {
      string s = "";
      double degrees = radians * 180.0 / Math.PI;
      int sign = 0;
      if (degrees < 0.0)
      {
        degrees = -degrees;
        sign = 1;
      }
      int iDegrees = (int)degrees;
      double fMinutes = (degrees - iDegrees) * 60.0;
      int iMinutes = (int)fMinutes;
      double fSeconds = (fMinutes - iMinutes) * 60.0;
      if (sign != 0)
        s += "-";
      s += iDegrees.ToString() + "° ";
      s += iMinutes.ToString() + "' ";
      s += fSeconds.ToString(DMS_DECIMAL_FORMAT_STRING) + "\"";
      return s;
    }

    /// <summary>
    /// Builds a fixed-point format such as "F4" from the precision, so 1.23456 becomes "1.2346";
    /// like the other Format methods, it uses the current culture's decimal separator.
    /// </summary>
    public string FormatLinearToString(double linear)
    {
      string format = "F";
      format += this._linearPrecision.ToString();
      return linear.ToString(format);
    }

    public string FormatAngleToString(double angular)
    {
      string format = "F";
      format += this._angularPrecision.ToString();
      return angular.ToString(format);
    }

    public string FormatVectorToString(double vector)
    {
      string format = "F";
      format += this._vectorPrecision.ToString();
      return vector.ToString(format);
    }

    public string FormatTemperatureToString(double temperature)
    {
      string format = "F";
      format += this._temperaturePrecision.ToString();
      return temperature.ToString(format);
    }

    public string FormatPressureToString(double pressure)
    {
      string format = "F";
      format += this._pressurePrecision.ToString();
      return pressure.ToString(format);
    }
    #endregion


    #region User Units Suffix Helpers
    [Category("Temperature/Pressure")]
    [Description("Suffix applied to temperature values")]
    public string TemperatureUnitsSuffix
    {
      get
      {
        switch (TemperatureUnits)
        {
          case TemperatureUnits.Celsius    : return " °C";
          case TemperatureUnits.Fahrenheit : return " °F";
          case TemperatureUnits.Kelvin     : return " K";
        }
        return "";
      }
    }

    [Category("Temperature/Pressure")]
    [Description("Suffix applied to pressure values")]
    public string PressureUnitsSuffix
    {
      get
      {
        // Chooses the suffix by exact equality of the current factor with the constants, not by
        // PressureUnits, so a factor set to any other value yields an empty suffix.
        if (PressureConversionToUserUnits == CONVERSION_MMHG) return " mmHg";
        if (PressureConversionToUserUnits == CONVERSION_INHG) return " inHg";
        if (PressureConversionToUserUnits == CONVERSION_MBAR) return " mbar";
        if (PressureConversionToUserUnits == CONVERSION_PA  ) return " Pa";
        return "";
      }
    }

    [Category("Linear")]
    [Description("Suffix applied to pressure values")]
    public string LinearUnitsSuffix
    {
      get
      {
        if (LinearUnits == LinearUnits.Meters)      return " m";
        if (LinearUnits == LinearUnits.Centimeters) return " cm";
        if (LinearUnits == LinearUnits.Millimeters) return " mm";
        if (LinearUnits == LinearUnits.Microns    ) return " microns";
        if (LinearUnits == LinearUnits.Feet       ) return " ft";
        if (LinearUnits == LinearUnits.Inches     ) return " in";
        if (LinearUnits == LinearUnits.Yards      ) return " yards";
        // Enum values not listed above fall back to the custom suffix; AngularUnitsSuffix does the
        // same.
        return _strCustomLinearUnitsSuffix;
      }
    }

    [Category("Angular")]
    [Description("Suffix applied to angular values")]
    public string AngularUnitsSuffix
    {
      get
      {
        if (AngularUnits == AngularUnits.Degrees)      return " deg";
        if (AngularUnits == AngularUnits.Radians)      return " rad";
        if (AngularUnits == AngularUnits.Microradians) return " µrad";
        if (AngularUnits == AngularUnits.ArcSeconds)   return " arcs";
        return _strCustomAngularUnitsSuffix;
      }
    }

    public string CustomLinearUnitsSuffix
    {
      get 
      { 
        return this._strCustomLinearUnitsSuffix;
      }
      set
      {
        if (this._strCustomLinearUnitsSuffix != value)
        {
          this._strCustomLinearUnitsSuffix = value;
          FireEvent(DisplayFormatChangedAction.CustomLinear);
        }
      }
    }

    public string CustomAngularUnitsSuffix
    {
      get
      {
        return this._strCustomAngularUnitsSuffix;
      }
      set
      {
        if (this._strCustomAngularUnitsSuffix != value)
        {
          this._strCustomAngularUnitsSuffix = value;
          FireEvent(DisplayFormatChangedAction.CustomAngular);
        }
      }
    }
    #endregion


    #region Public Functions
    /// <summary>
    /// Calls each subscriber in turn; a subscriber that throws is unsubscribed, the rest still run,
    /// and the exception goes no further.
    /// </summary>
    private void FireEvent(DisplayFormatChangedAction a)
    {
      if (this.DisplayFormatChanged == null)
        return;
      
      // GetInvocationList returns a copy, so removing a throwing handler inside the loop does not
      // disturb the iteration.
      var enumerator = this.DisplayFormatChanged.GetInvocationList().GetEnumerator();
      while (enumerator.MoveNext())
      {
        EventHandler<DisplayFormatChangedEventArgs> del = (EventHandler<DisplayFormatChangedEventArgs>)enumerator.Current;
        try
        {
          del(this, new DisplayFormatChangedEventArgs(a));
        }
        catch (Exception)
        {
          // Delegate may originate in foreign code and is dangerous
          this.DisplayFormatChanged -= del;
        }
      }
    }

    /// <summary>
    /// Sets the factors directly and leaves LinearUnits, AngularUnits, PressureUnits and the custom
    /// suffixes unchanged; each assignment that alters a value raises its own event.
    /// </summary>
    public void Reset()
    {
      LinearConversionToUserUnits    = 1.0;
      AngularConversionToUserUnits   = 1.0;
      PressureConversionToUserUnits  = 1.0;
      TemperatureUnits               = TemperatureUnits.Celsius;
      LinearPrecision                = 4;
      AngularPrecision               = 6;
      VectorPrecision                = 6;
      PressurePrecision              = 1;
      TemperaturePrecision           = 2;
    }

    // when we are trying to save/restore our in-memory state MAKE SURE we aren't getting OnChanged events
    public void ClearChangedEventHandlers()
    {
      this.DisplayFormatChanged = null;
    }

    /// <summary>
    /// Uses the same formula as the Fahrenheit case of TemperatureUnitsToUserUnits, independent of
    /// the current setting; 37 gives 98.6.
    /// </summary>
    public static double CelsiusToFahrenheit(double rC)
    {
      return rC * 9.0 / 5.0 + 32; 
    }

    public static double FahrenheitToCelsius(double rF)
    {
      return (rF - 32) * 5.0 / 9.0;
    }
    #endregion

    #region ICloneable methods

    /// <summary>
    /// The copy gets its own coordinate system matrix through CopyFrom.
    /// </summary>
    public object Clone()
    {
      return new DisplayFormat(this);
    }
    #endregion


    #region Xml Serialize/Deserialize
    public void CopyFrom(DisplayFormat other)
    {
      // Each assignment goes through the property setters, so changes raise events on this
      // instance and a 0.0 factor in other is not copied.
      LinearConversionToUserUnits   = other.LinearConversionToUserUnits;
      AngularConversionToUserUnits  = other.AngularConversionToUserUnits;
      PressureConversionToUserUnits = other.PressureConversionToUserUnits;
      LinearPrecision               = other.LinearPrecision;
      AngularPrecision              = other.AngularPrecision;
      VectorPrecision               = other.VectorPrecision;
      TemperaturePrecision          = other.TemperaturePrecision;
      PressurePrecision             = other.PressurePrecision;
      CustomLinearUnitsSuffix       = other.CustomLinearUnitsSuffix;
      CustomAngularUnitsSuffix      = other.CustomAngularUnitsSuffix;
      // Because the unit setters return early when the unit is equal, the factor copied above
      // survives only when this instance already has the same unit; otherwise that unit's standard
      // factor replaces it.
      LinearUnits                   = other.LinearUnits;  // do these last as these cause the conversion factor to change in user units
      AngularUnits                  = other.AngularUnits;
      TemperatureUnits              = other.TemperatureUnits;
      PressureUnits                 = other.PressureUnits;
		  // A new matrix is built from the other's, so the two instances hold separate matrix
		  // objects.
		  CoordinateSystem              = new AsiTransformationMatrix(other.CoordinateSystem);
    }

    /// <summary>
    /// Writes one element with attributes only; the linear, angular and pressure unit enums and the
    /// coordinate system are not written, so those units come back only as factors.
    /// </summary>
    public void XmlSerialize(XmlWriter xw)
    {
      xw.WriteStartElement("DisplayFormat");
      xw.WriteAttributeString("Version", DisplayFormat.XmlSerializeVersion.ToString());
      // "R" with the invariant culture keeps the full double and a '.' separator, so the value
      // parses back exactly on any machine.
      xw.WriteAttributeString("LinearConversionToUserUnits", LinearConversionToUserUnits.ToString("R", CultureInfo.InvariantCulture));
      xw.WriteAttributeString("AngularConversionToUserUnits", AngularConversionToUserUnits.ToString("R", CultureInfo.InvariantCulture));
      xw.WriteAttributeString("PressureConversionToUserUnits", PressureConversionToUserUnits.ToString("R", CultureInfo.InvariantCulture));
      xw.WriteAttributeString("LinearPrecision", LinearPrecision.ToString(CultureInfo.InvariantCulture));
      xw.WriteAttributeString("AngularPrecision", AngularPrecision.ToString(CultureInfo.InvariantCulture));
      xw.WriteAttributeString("VectorPrecision", VectorPrecision.ToString(CultureInfo.InvariantCulture));
      xw.WriteAttributeString("TemperaturePrecision", TemperaturePrecision.ToString(CultureInfo.InvariantCulture));
      xw.WriteAttributeString("PressurePrecision", PressurePrecision.ToString(CultureInfo.InvariantCulture));
      xw.WriteAttributeString("CustomLinearUnitsSuffix", CustomLinearUnitsSuffix);
      xw.WriteAttributeString("CustomAngularUnitsSuffix", CustomAngularUnitsSuffix);
      // The enum name is written here and read back case-insensitively by Enum.Parse.
      xw.WriteAttributeString("TemperatureUnits", TemperatureUnits.ToString());
      xw.WriteEndElement();
    }

    /// <summary>
    /// Expects the reader positioned on the DisplayFormat start element, as XmlSerialize writes it.
    /// </summary>
    public void XmlDeserialize(XmlReader xr)
    {
      if (xr.NodeType != XmlNodeType.Element || xr.Name != "DisplayFormat")
        MError.Throw("Invalid XML Encountered in DisplayFormat");

      // Files of a newer version are refused; older or equal versions are read, with the defaults
      // below used for any missing attribute.
      xr.MoveToAttribute("Version");
      if (int.Parse(xr.Value, CultureInfo.InvariantCulture) > DisplayFormat.XmlSerializeVersion)
        MError.Throw("Deserialize DisplayFormat, file version too new");

      // A missing factor falls back to 1.0; a 0.0 in the file is dropped by the setter and the
      // current factor stays.
      LinearConversionToUserUnits = xr.MoveToAttribute("LinearConversionToUserUnits") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 1.0;
      AngularConversionToUserUnits = xr.MoveToAttribute("AngularConversionToUserUnits") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 1.0;
      PressureConversionToUserUnits = xr.MoveToAttribute("PressureConversionToUserUnits") ? double.Parse(xr.Value, CultureInfo.InvariantCulture) : 1.0;
      // Missing precisions default to 3, which differs from the field initializers and from Reset.
      LinearPrecision = xr.MoveToAttribute("LinearPrecision") ? int.Parse(xr.Value, CultureInfo.InvariantCulture) : 3;
      AngularPrecision = xr.MoveToAttribute("AngularPrecision") ? int.Parse(xr.Value, CultureInfo.InvariantCulture) : 3;
      VectorPrecision = xr.MoveToAttribute("VectorPrecision") ? int.Parse(xr.Value, CultureInfo.InvariantCulture) : 3;
      TemperaturePrecision = xr.MoveToAttribute("TemperaturePrecision") ? int.Parse(xr.Value, CultureInfo.InvariantCulture) : 3;
      PressurePrecision = xr.MoveToAttribute("PressurePrecision") ? int.Parse(xr.Value, CultureInfo.InvariantCulture) : 3;
      CustomLinearUnitsSuffix = xr.MoveToAttribute("CustomLinearUnitsSuffix") ? xr.Value : "";
      CustomAngularUnitsSuffix = xr.MoveToAttribute("CustomAngularUnitsSuffix") ? xr.Value : "";
      // A missing attribute resets the units to Celsius; an unknown name makes Enum.Parse throw.
      TemperatureUnits = xr.MoveToAttribute("TemperatureUnits") ? (TemperatureUnits)Enum.Parse(typeof(TemperatureUnits), xr.Value, true) : TemperatureUnits.Celsius;

      // Moves the reader off the attribute it was left on to the next node, so the caller
      // continues after this element.
      xr.Read();
    }
    #endregion
  }
}
