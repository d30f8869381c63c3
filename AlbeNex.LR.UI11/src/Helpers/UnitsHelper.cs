using system = AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Geom11;
using System.Globalization;
using System.Text.RegularExpressions;

namespace AlbeNex.LR.UI11.Helpers;

/// <summary>
/// Static helper that reads the current unit settings from Context.Instance on every call. A
/// settings change takes effect on the next conversion, and no value is cached here except inside
/// the sequence extensions.
/// </summary>
internal static class UnitsHelper
{
#pragma warning disable SA1008
    #region Unit to abbreviations

    ///<summary>Dictionary of units to their abbreviations</summary>
    private static readonly Dictionary<system.LinearUnit, string> LinearToAbb = new()
    {
        {system.LinearUnit.Meter, "m"},
        {system.LinearUnit.Millimeter, "mm"},
        {system.LinearUnit.Micron, "μm"},
        {system.LinearUnit.Inch, "in"}
    };

    ///<summary>Dictionary of units to their abbreviations</summary>
    private static readonly Dictionary<system.AngularUnit, string> AngularToAbb = new()
    {
        {system.AngularUnit.Degrees, "deg"},
        {system.AngularUnit.Radians, "rad"},
    };

    ///<summary>Dictionary of units to their abbreviations</summary>
    private static readonly Dictionary<system.TemperatureUnit, string> TemperatureToAbb = new()
    {
        {system.TemperatureUnit.Celsius, "°C"},
        {system.TemperatureUnit.Fahrenheit, "°F"}
    };

    ///<summary>Dictionary of units to their abbreviations</summary>
    private static readonly Dictionary<system.PressureUnit, string> PressureToAbb = new()
    {
        {system.PressureUnit.mbar, "mbar"},
        {system.PressureUnit.Pascal, "Pa"},
        {system.PressureUnit.Kilopascal, "kPa"},
        {system.PressureUnit.mmHg, "mmHg"},
        {system.PressureUnit.inHg, "inHg"},
        {system.PressureUnit.psi, "psi"}
    };

    ///<summary>Dictionary of units to their abbreviations</summary>
    private static readonly Dictionary<system.FrequencyUnit, string> FrequencyToAbb = new()
    {
        {system.FrequencyUnit.Hertz, "Hz"},
        {system.FrequencyUnit.Kilohertz, "kHz"},
        {system.FrequencyUnit.Megahertz, "MHz"}
    };

    ///<summary>Dictionary of units to their abbreviations</summary>
    private static readonly Dictionary<system.LinearAccelerationUnit, string> LinearAccelerationToAbb = new()
    {
        {system.LinearAccelerationUnit.MeterPerSecondSquared, "m·s⁻²"},
        {system.LinearAccelerationUnit.g, "g"},
    };
    ///<summary>Dictionary of units to their abbreviations</summary>
    private static readonly Dictionary<system.AngularVelocityUnit, string> AngularVelocityToAbb = new()
    {
        {system.AngularVelocityUnit.RadPerSecond, "rad·s⁻¹"},
        {system.AngularVelocityUnit.DegreePerSecond, "deg·s⁻¹"},
    };

#pragma warning restore SA1008
    #endregion

    ///<summary>Format type specifier for the given unit type</summary>
    private static string FormatSpecifier(system.UnitType inputType) => "F" + (inputType switch
    {
        system.UnitType.Linear => Context.Instance.ApplicationSettings.Units.LinearPrecision,
        system.UnitType.Angular => Context.Instance.ApplicationSettings.Units.AngularPrecision,
        system.UnitType.Temperature => Context.Instance.ApplicationSettings.Units.TemperaturePrecision,
        system.UnitType.Pressure => Context.Instance.ApplicationSettings.Units.PressurePrecision,
        system.UnitType.Frequency => Context.Instance.ApplicationSettings.Units.FrequencyPrecision,
        system.UnitType.Humidity => Context.Instance.ApplicationSettings.Units.HumidityPrecision,
        system.UnitType.Decibel => 1, // Decibels are not set through the settings so set manually to 1
        system.UnitType.Voltage => Context.Instance.ApplicationSettings.Units.VoltagePrecision,
        system.UnitType.LinearAcceleration => Context.Instance.ApplicationSettings.Units.LinearAccelerationPrecision,
        system.UnitType.AngularVelocity => Context.Instance.ApplicationSettings.Units.AngularVelocityPrecision,
        system.UnitType.None => Context.Instance.ApplicationSettings.Units.UnitlessPrecision,
        _ => throw new ArgumentException("Unexpected unit type")
    });

    /// <summary>
    /// Produces a format string with the corresponding precision override for the input type
    /// </summary>
    /// <param name="inputType">The input unit type</param>
    /// <param name="formatOverride">The format string override. Uses settings precision for the input type if an empty string</param>
    /// <returns>Format string for the specific input type and precision override</returns>
    public static string FormatString(system.UnitType inputType, string formatOverride = "") =>
        (formatOverride != string.Empty)
        ? $"{{0:{formatOverride}}}"
        : "{0:F" + (inputType switch
        {
            system.UnitType.Linear => Context.Instance.ApplicationSettings.Units.LinearPrecision,
            system.UnitType.Angular => Context.Instance.ApplicationSettings.Units.AngularPrecision,
            system.UnitType.Temperature => Context.Instance.ApplicationSettings.Units.TemperaturePrecision,
            system.UnitType.Pressure => Context.Instance.ApplicationSettings.Units.PressurePrecision,
            system.UnitType.Frequency => Context.Instance.ApplicationSettings.Units.FrequencyPrecision,
            system.UnitType.Humidity => Context.Instance.ApplicationSettings.Units.HumidityPrecision,
            system.UnitType.Decibel => Context.Instance.ApplicationSettings.Units.DecibelPrecision,
            system.UnitType.Voltage => Context.Instance.ApplicationSettings.Units.VoltagePrecision,
            system.UnitType.LinearAcceleration => Context.Instance.ApplicationSettings.Units.LinearAccelerationPrecision,
            system.UnitType.AngularVelocity => Context.Instance.ApplicationSettings.Units.AngularVelocityPrecision,
            system.UnitType.None => Context.Instance.ApplicationSettings.Units.UnitlessPrecision,
            _ => throw new ArgumentException("Unexpected unit type")
        }) + "}";

    /// <summary>
    /// Helper method to format a limits string in system units to a user string with the appropriate units
    /// </summary>
    /// <param name="inputType">The input unit type of the limits string</param>
    /// <param name="limits">String in the format of "[start-end]", e.g. Inline Power tool trigger</param>
    /// <returns>String formatted in user units, other wise just the input limitsstring</returns>
    public static string FormatSystemToUserLimits(system.UnitType inputType, string limits)
    {
        Match limitsMatch = ValidationHelper.LimitsRegex.Match(limits);

        // A string that does not match the limits pattern is passed through as is, with no
        // conversion and no exception.
        if (!limitsMatch.Success)
        {
            return limits;
        }

        // Group 0 is the whole match and group 1 is skipped. The four groups kept are used as
        // opening delimiter, start value, end value and closing delimiter, in that order, so the
        // regex's group layout must keep this order.
        List<Group> limitsGroups = [.. limitsMatch.Groups.Skip<Group>(2).Take(4)];

        // This throws ArgumentException for an unrecognized unit type, before the match groups are
        // used.
        string fStr = FormatSpecifier(inputType);

        // The two placeholders index the start (0) and end (1) arguments of the string.Format call
        // below. With precision 3, fStr is "F3" and these become "{0:F3}" and "{1:F3}".
        string fWithSpaces = "{0:" + fStr + "}";
        string f = "{1:" + fStr + "}";

        // Unitless and humidity limits are returned unchanged. This check comes after
        // FormatSpecifier, so an unrecognized unit type has already thrown by this point.
        if (inputType is system.UnitType.None or system.UnitType.Humidity)
        {
            return limits; // should not do innap power formatting
        }

        // "pi" and "-pi" are accepted as literal tokens and map to ±π before conversion. Any other
        // text goes to double.Parse, which throws if it is not a number in invariant format.
        double start = limitsGroups[1].Value switch
        {
            "pi" => Math.PI,
            "-pi" => -Math.PI,
            _ => double.Parse(limitsGroups[1].Value, CultureInfo.InvariantCulture)
        };

        double end = limitsGroups[2].Value switch
        {
            "pi" => Math.PI,
            "-pi" => -Math.PI,
            _ => double.Parse(limitsGroups[2].Value, CultureInfo.InvariantCulture)
        };

        // The delimiters are copied verbatim and only the two numbers are converted. For example,
        // with millimeters at precision 2, "[0.001,0.002]" becomes "[1.00,2.00]". Invariant
        // culture keeps '.' as the decimal separator, matching the invariant parse above, so the
        // output can be parsed again.
        return string.Format(
            CultureInfo.InvariantCulture,
            $"{limitsGroups[0].Value}{fWithSpaces},{f}{limitsGroups[3].Value}",
            SystemToUserUnits(inputType, start),
            SystemToUserUnits(inputType, end)
        );
    }

    /// <summary>
    /// Helper method to format a limits string in user units to a string in system units
    /// </summary>
    /// <param name="inputType">The input unit type of the limits string</param>
    /// <param name="limits">String in the format of "[start-end]", e.g. Inline Power tool trigger</param>
    /// <returns>String formatted in system units, other wise just the input limitsstring</returns>
    public static string FormatUserToSystemLimits(system.UnitType inputType, string limits)
    {
        Match limitsMatch = ValidationHelper.LimitsRegex.Match(limits);

        // A string that does not match the limits pattern is passed through as is, with no
        // conversion and no exception.
        if (!limitsMatch.Success)
        {
            return limits;
        }

        List<Group> limitsGroups = [.. limitsMatch.Groups.Skip<Group>(2).Take(4)];

        string fStr = FormatSpecifier(inputType);

        // The two placeholders index the start (0) and end (1) arguments of the string.Format call
        // below.
        string fWithSpaces = "{0:" + fStr + "}";
        string f = "{1:" + fStr + "}";

        // Unitless and humidity limits are returned unchanged. An unrecognized unit type has
        // already thrown in FormatSpecifier above.
        if (inputType is system.UnitType.None or system.UnitType.Humidity)
        {
            return limits; // should not do innap power formatting
        }

        // Only numeric bounds are parsed here. Both bounds are converted and written back with the
        // same delimiters and precision as the system-to-user direction.
        return string.Format(
            CultureInfo.InvariantCulture,
            $"{limitsGroups[0].Value}{fWithSpaces},{f}{limitsGroups[3].Value}",
            UserToSystemUnits(inputType, double.Parse(limitsGroups[1].Value, CultureInfo.InvariantCulture)),
            UserToSystemUnits(inputType, double.Parse(limitsGroups[2].Value, CultureInfo.InvariantCulture))
        );
    }

    /// <summary>
    /// Gets the abbreviation of the unit type
    /// </summary>
    /// <param name="type">Unit type</param>
    /// <returns>abbreviation</returns>
    public static string UnitsToAbbreviation(system.UnitType type)
    {
        // Humidity, decibels and volts have fixed abbreviations. Unitless and any unlisted type
        // give an empty string instead of throwing, so callers can append the result
        // unconditionally.
        return type switch
        {
            system.UnitType.Linear => LinearToAbbrev(Context.Instance.ApplicationSettings.Units.LinearUnits),
            system.UnitType.Angular => AngularToAbbrev(Context.Instance.ApplicationSettings.Units.AngularUnits),
            system.UnitType.Temperature => TemperatureToAbbrev(Context.Instance.ApplicationSettings.Units.TemperatureUnits),
            system.UnitType.Pressure => PressureToAbbrev(Context.Instance.ApplicationSettings.Units.PressureUnits),
            system.UnitType.Frequency => FrequencyToAbbrev(Context.Instance.ApplicationSettings.Units.FrequencyUnits),
            system.UnitType.Humidity => "%",
            system.UnitType.Decibel => "dB",
            system.UnitType.Voltage => "V",
            system.UnitType.LinearAcceleration => LinearAccelerationToAbbrev(Context.Instance.ApplicationSettings.Units.LinearAccelerationUnits),
            system.UnitType.AngularVelocity => AngularVelocityToAbbrev(Context.Instance.ApplicationSettings.Units.AngularVelocityUnits),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Converts a value measured with current user unit settings to its equivalent in system units
    /// </summary>
    /// <param name="type">Unit type</param>
    /// <param name="value">Value to be converted</param>
    /// <returns>value converted to system units</returns>
    public static double UserToSystemUnits(system.UnitType type, double value)
    {
        // Humidity, decibels, volts and unitless values have a single unit, so they pass through
        // unchanged. Unlisted types throw.
        return type switch
        {
            system.UnitType.Linear => LinearToSystem(value),
            system.UnitType.Angular => AngularToSystem(value),
            system.UnitType.Temperature => TemperatureToSystem(value),
            system.UnitType.Pressure => PressureToSystem(value),
            system.UnitType.Frequency => FrequencyToSystem(value),
            system.UnitType.Humidity => value,
            system.UnitType.Decibel => value,
            system.UnitType.Voltage => value,
            system.UnitType.LinearAcceleration => LinearAccelerationToSystem(value),
            system.UnitType.AngularVelocity => AngularVelocityToSystem(value),
            system.UnitType.None => value,
            _ => throw new ArgumentException("Unexpected unit type")
        };
    }

    /// <summary>
    /// Converts a value measured with system units to its equivalent with current user unit settings
    /// </summary>
    /// <param name="type">Unit type</param>
    /// <param name="value">Value to be converted</param>
    /// <returns>value converted to current user unit settings</returns>
    public static double SystemToUserUnits(system.UnitType type, double value)
    {
        // Humidity, decibels, volts and unitless values pass through unchanged, mirroring
        // UserToSystemUnits so that a round trip returns the input.
        return type switch
        {
            system.UnitType.Linear => LinearToUser(value),
            system.UnitType.Angular => AngularToUser(value),
            system.UnitType.Temperature => TemperatureToUser(value),
            system.UnitType.Pressure => PressureToUser(value),
            system.UnitType.Frequency => FrequencyToUser(value),
            system.UnitType.Humidity => value,
            system.UnitType.Decibel => value,
            system.UnitType.Voltage => value,
            system.UnitType.LinearAcceleration => LinearAccelerationToUser(value),
            system.UnitType.AngularVelocity => AngularVelocityToUser(value),
            system.UnitType.None => value,
            _ => throw new ArgumentException("Unexpected unit type")
        };
    }

    /// <summary>
    /// Converts a value measured with system units to its equivalent with current user unit settings
    /// in a string with abbreviation
    /// </summary>
    /// <param name="type">Unit type</param>
    /// <param name="value">Value to be converted</param>
    /// <returns>value converted to current user unit settings in a string with abbreviation</returns>
    public static string SystemToUserStr(system.UnitType type, double value)
    {
        // Humidity is written with no space before "%", while every other unit has a space before
        // its abbreviation. Unitless values get no suffix at all.
        return type switch
        {
            system.UnitType.Linear => LinearToUserStr(value),
            system.UnitType.Angular => AngularToUserStr(value),
            system.UnitType.Temperature => TemperatureToUserStr(value),
            system.UnitType.Pressure => PressureToUserStr(value),
            system.UnitType.Frequency => FrequencyToUserStr(value),
            system.UnitType.Humidity => $"{value.ToString(FormatSpecifier(system.UnitType.Humidity))}%",
            system.UnitType.Decibel => $"{value.ToString(FormatSpecifier(system.UnitType.Decibel))} dB",
            system.UnitType.Voltage => $"{value.ToString(FormatSpecifier(system.UnitType.Voltage))} V",
            system.UnitType.LinearAcceleration => LinearAccelerationToUserStr(value),
            system.UnitType.AngularVelocity => AngularVelocityToUserStr(value),
            system.UnitType.None => value.ToString(FormatSpecifier(system.UnitType.None)),
            _ => throw new ArgumentException("Unexpected unit type")
        };
    }

    #region <Linear>

    ///<summary>Gets the abbreviation string for the current settings base adjustment</summary>
    private static string LinearToAbbrev(system.LinearUnit unit) => LinearToAbb[unit];

    /// <summary>
    /// The abbreviation comes from the current setting. A unit value missing from LinearToAbb makes
    /// the dictionary lookup throw KeyNotFoundException.
    /// </summary>
    public static string LinearAbbrev => LinearToAbbrev(Context.Instance.ApplicationSettings.Units.LinearUnits);

    ///<summary>Gets the factor to convert to user settings using inputs in meters</summary>
    public static double LinearToUserFactor =>
        (Context.Instance.ApplicationSettings.Units.LinearUnits switch
        {
            system.LinearUnit.Inch => 1 / 0.0254,
            system.LinearUnit.Meter => 1,
            system.LinearUnit.Millimeter => 1e3,
            system.LinearUnit.Micron => 1e6,
            _ => throw new ArgumentException("Unexpected linear unit")
        });

    ///<summary>Converts a number in system units to an abbreviated string to display in user inputs</summary>
    public static string LinearToUserStr(double value) => $"{LinearToUser(value).ToString(FormatSpecifier(system.UnitType.Linear))} {LinearAbbrev}";

    /// <summary>
    /// Converts a number in system linear units to user linear units
    /// </summary>
    /// <param name="value">Value in meters</param>
    /// <returns>Value in user units</returns>
    public static double LinearToUser(double value) => value * LinearToUserFactor;

    ///<summary>Converts a number input by the user in the settings to a value in system units</summary>
    private static double LinearToSystem(double value) => value / LinearToUserFactor;

    ///<summary>Converts a collection of numbers in system units to user units</summary>
    ///<param name="values">Enumurables of doubles in units of system</param>
    ///<returns>Enumurables of doubles converted to the units set by the user</returns>
    public static IEnumerable<double> LinearToUser(this IEnumerable<double> values)
    {
        // The factor is read once when the method is called. Because Select runs lazily, a unit
        // change made before the sequence is enumerated is not reflected in the results.
        double factor = LinearToUserFactor;
        return values.Select(x => x * factor);
    }

    #endregion

    #region <Angular>

    ///<summary>Gets the abbreviation string for the current settings base adjustment</summary>
    private static string AngularToAbbrev(system.AngularUnit unit) => AngularToAbb[unit];

    /// <summary>
    /// The system unit is radians. With degrees selected, the factor is 180/π, so π/2 rad is shown
    /// as 90 deg.
    /// </summary>
    public static string AngularAbbrev => AngularToAbbrev(Context.Instance.ApplicationSettings.Units.AngularUnits);

    ///<summary>Gets the factor to convert to user settings using inputs in rads</summary>
    public static double AngularToUserFactor =>
        Context.Instance.ApplicationSettings.Units.AngularUnits switch
        {
            system.AngularUnit.Radians => 1,
            system.AngularUnit.Degrees => 180 / Math.PI,
            _ => throw new ArgumentException("Unexpected angular unit")
        };

    ///<summary>Converts a number input from the settings to the system value</summary>
    private static double AngularToSystem(double value) => value / AngularToUserFactor;

    ///<summary>Converts a number in system units to units set in the settings</summary>
    private static double AngularToUser(double value) => value * AngularToUserFactor;

    ///<summary>Converts a number in system units to units set in the settings and returns its string abbreviation</summary>
    ///<param name="value">Value in system angular units for conversion</param>
    public static string AngularToUserStr(double value) => $"{AngularToUser(value).ToString(FormatSpecifier(system.UnitType.Angular))} {AngularAbbrev}";

    ///<summary>Converts a collection of numbers in system units to user units</summary>
    ///<param name="values">Enumurables of doubles in units of system</param>
    ///<returns>Enumurables of doubles converted to the units set by the user</returns>
    public static IEnumerable<double> AngularToUser(this IEnumerable<double> values)
    {
        // The factor is captured at call time. The lazily enumerated results keep the unit setting
        // that was active when this method was called.
        double factor = AngularToUserFactor;
        return values.Select(x => x * factor);
    }

    #endregion

    #region <Temperature>

    ///<summary>Gets the abbreviation string for the current settings base adjustment</summary>
    private static string TemperatureToAbbrev(system.TemperatureUnit unit) => TemperatureToAbb[unit];

    /// <summary>
    /// The system unit is Celsius. Fahrenheit uses an offset as well as a scale (25 °C → 77 °F), so
    /// differences must go through TemperatureDeltaToUser instead: a 10 °C rise is 18 °F, not 50
    /// °F.
    /// </summary>
    public static string TemperatureAbbrev => TemperatureToAbbrev(Context.Instance.ApplicationSettings.Units.TemperatureUnits);

    ///<summary>Converts a number in the settings base adjustment to system units</summary>
    private static double TemperatureToSystem(double value) => Context.Instance.ApplicationSettings.Units.TemperatureUnits switch
    {
        system.TemperatureUnit.Celsius => value,
        system.TemperatureUnit.Fahrenheit => (value - 32) / 1.8,
        _ => throw new ArgumentException("Unexpected temperature unit")
    };

    ///<summary>Converts a number in sytem units to the settings base adjustment</summary>
    ///<returns>A string with the converted number along with its units</returns>
    private static string TemperatureToUserStr(double value) => $"{TemperatureToUser(value).ToString(FormatSpecifier(system.UnitType.Temperature))} {TemperatureAbbrev}";

    /// <summary>
    /// Converts a unit of temperature from degrees celsius
    /// to the user settings
    /// </summary>
    /// <param name="value">Value to convert in celsius</param>
    /// <returns>value converted to user system unit</returns>
    public static double TemperatureToUser(double value) => Context.Instance.ApplicationSettings.Units.TemperatureUnits switch
    {
        system.TemperatureUnit.Celsius => value,
        system.TemperatureUnit.Fahrenheit => (value * 1.8) + 32,
        _ => throw new ArgumentException("Unexpected temperature unit")
    };

    /// <summary>
    /// Converts a temperature difference (delta) from degrees Celsius
    /// to the user's temperature unit setting.
    /// </summary>
    /// <param name="deltaCelsius">Temperature difference in Celsius</param>
    /// <returns>Temperature difference converted to the user's unit</returns>
    public static double TemperatureDeltaToUser(double deltaCelsius) =>
        Context.Instance.ApplicationSettings.Units.TemperatureUnits switch
        {
            system.TemperatureUnit.Celsius => deltaCelsius,        // 1°C == 1°C difference
            system.TemperatureUnit.Fahrenheit => deltaCelsius * 1.8, // 1°C == 1.8°F difference
            _ => throw new ArgumentException("Unexpected temperature unit")
        };

    #endregion

    #region <Pressure>

    ///<summary>Gets the abbreviation string for the current settings base adjustment</summary>
    private static string PressureToAbbrev(system.PressureUnit unit) => PressureToAbb[unit];

    /// <summary>
    /// The system unit is pascals. For example, 1013.25 mbar converts to 101325 Pa, and 1 psi to
    /// 6894.76 Pa. The divisors in PressureToUser match the multipliers in PressureToSystem, so
    /// conversions round-trip.
    /// </summary>
    private static string PressureAbbrev => PressureToAbbrev(Context.Instance.ApplicationSettings.Units.PressureUnits);

    ///<summary>Converts a number in the settings base adjustment to system units</summary>
    private static double PressureToSystem(double value) => Context.Instance.ApplicationSettings.Units.PressureUnits switch
    {
        system.PressureUnit.mbar => value * 100,
        system.PressureUnit.Pascal => value,
        system.PressureUnit.Kilopascal => value * Math.Pow(10, 3),
        system.PressureUnit.mmHg => value * 133.3223684,
        system.PressureUnit.inHg => value * 3386.389,
        system.PressureUnit.psi => value * 6894.76,
        _ => throw new ArgumentException("Unexpected pressure unit")
    };

    ///<summary>Converts a number in sytem units to the settings base adjustment</summary>
    ///<returns>A string with the converted number along with its units</returns>
    private static string PressureToUserStr(double value) => $"{PressureToUser(value).ToString(FormatSpecifier(system.UnitType.Pressure))} {PressureAbbrev}";

    ///<summary>Converts a number in sytem units to the settings base adjustment</summary>
    ///<returns>A number converted to the settings value</returns>
    private static double PressureToUser(double value) => Context.Instance.ApplicationSettings.Units.PressureUnits switch
    {
        system.PressureUnit.mbar => value / 100,
        system.PressureUnit.Pascal => value,
        system.PressureUnit.Kilopascal => value / Math.Pow(10, 3),
        system.PressureUnit.mmHg => value / 133.3223684,
        system.PressureUnit.inHg => value / 3386.389,
        system.PressureUnit.psi => value / 6894.76,
        _ => throw new ArgumentException("Unexpected pressure unit")
    };

    #endregion

    #region <Frequency>

    ///<summary>Gets the abbreviation string for the current frequency settings</summary>
    private static string FrequencyToAbbrev(system.FrequencyUnit unit) => FrequencyToAbb[unit];

    /// <summary>
    /// The system unit is hertz. For example, 2.5 kHz is stored as 2500 Hz and 3 000 000 Hz is
    /// shown as 3 MHz.
    /// </summary>
    private static string FrequencyAbbrev => FrequencyToAbbrev(Context.Instance.ApplicationSettings.Units.FrequencyUnits);

    ///<summary>Converts a number in units set in the settings to the system value</summary>
    ///<param name="value">Value to convert from user settings</param>
    private static double FrequencyToSystem(double value) => Context.Instance.ApplicationSettings.Units.FrequencyUnits switch
    {
        system.FrequencyUnit.Hertz => value,
        system.FrequencyUnit.Kilohertz => value * Math.Pow(10, 3),
        system.FrequencyUnit.Megahertz => value * Math.Pow(10, 6),
        _ => throw new ArgumentException("Unexpected frequency unit")
    };

    ///<summary>Converts a number in system units to units set in the settings and returns its string abbreviation</summary>
    ///<param name="value">Value to convert from system units</param>
    ///<returns>Converted value in settings units, complete with abbreviation</returns>
    private static string FrequencyToUserStr(double value) => $"{FrequencyToUser(value).ToString(FormatSpecifier(system.UnitType.Frequency))} {FrequencyAbbrev}";

    ///<summary>Converts a number in system units to units set in the settings</summary>
    ///<param name="value">Value to convert from system units</param>
    ///<returns>Converted value in settings units</returns>
    private static double FrequencyToUser(double value) => Context.Instance.ApplicationSettings.Units.FrequencyUnits switch
    {
        system.FrequencyUnit.Hertz => value,
        system.FrequencyUnit.Kilohertz => value / Math.Pow(10, 3),
        system.FrequencyUnit.Megahertz => value / Math.Pow(10, 6),
        _ => throw new ArgumentException("Unexpected frequency unit")
    };

    #endregion

    #region <LinearAccel>

    ///<summary>Gets the abbreviation string for the current settings base adjustment</summary>
    private static string LinearAccelerationToAbbrev(system.LinearAccelerationUnit unit) => LinearAccelerationToAbb[unit];

    /// <summary>
    /// The system unit is m·s⁻². In g, 9.80665 m·s⁻² is shown as 1 g.
    /// </summary>
    private static string LinearAccelerationAbbrev => LinearAccelerationToAbbrev(Context.Instance.ApplicationSettings.Units.LinearAccelerationUnits);

    ///<summary>Converts a number in units set in the settings to the system value</summary>
    ///<param name="value">Value to convert from user settings</param>
    private static double LinearAccelerationToSystem(double value) => Context.Instance.ApplicationSettings.Units.LinearAccelerationUnits switch
    {
        system.LinearAccelerationUnit.MeterPerSecondSquared => value,
        // Standard Gravity
        system.LinearAccelerationUnit.g => value * 9.80665,
        _ => throw new ArgumentException("Unexpected linear acceleration unit")
    };

    ///<summary>Converts a number in system units to units set in the settings and returns its string abbreviation</summary>
    ///<param name="value">Value to convert from system units</param>
    ///<returns>Converted value in settings units, complete with abbreviation</returns>
    private static string LinearAccelerationToUserStr(double value) => $"{LinearAccelerationToUser(value).ToString(FormatSpecifier(system.UnitType.LinearAcceleration))} {LinearAccelerationAbbrev}";

    ///<summary>Converts a number in system units to different acceleration units set in the settings</summary>
    ///<param name="value">Value to convert from system units</param>
    ///<returns>Converted value in settings units</returns>
    private static double LinearAccelerationToUser(double value) => Context.Instance.ApplicationSettings.Units.LinearAccelerationUnits switch
    {
        system.LinearAccelerationUnit.MeterPerSecondSquared => value,
        // Standard Gravity
        system.LinearAccelerationUnit.g => value / 9.80665,
        _ => throw new ArgumentException("Unexpected linear acceleration unit")
    };

    #endregion

    #region <AngularVelocity>

    ///<summary>Gets the abbreviation string for the current settings base adjustment</summary>
    private static string AngularVelocityToAbbrev(system.AngularVelocityUnit unit) => AngularVelocityToAbb[unit];

    /// <summary>
    /// The system unit is rad·s⁻¹. With deg·s⁻¹ selected, 1 rad·s⁻¹ is shown as about 57.3 deg·s⁻¹.
    /// </summary>
    private static string AngularVelocityAbbrev => AngularVelocityToAbbrev(Context.Instance.ApplicationSettings.Units.AngularVelocityUnits);

    ///<summary>Gets the factor to convert to user settings using inputs in rads</summary>
    private static double AngularVelocityToUserFactor => Context.Instance.ApplicationSettings.Units.AngularVelocityUnits switch
    {
        system.AngularVelocityUnit.RadPerSecond => 1,
        system.AngularVelocityUnit.DegreePerSecond => 180 / Math.PI,
        _ => throw new ArgumentException("Unexpected angular velocity unit")
    };

    ///<summary>Converts a number input from the settings to the system value</summary>
    private static double AngularVelocityToSystem(double value) => value / AngularVelocityToUserFactor;

    ///<summary>Converts a number in system units to units set in the settings</summary>
    private static double AngularVelocityToUser(double value) => value * AngularVelocityToUserFactor;

    ///<summary>Converts a number in system units to units set in the settings and returns its string abbreviation</summary>
    ///<param name="value">Value in system angular velocity units for conversion</param>
    private static string AngularVelocityToUserStr(double value) => $"{AngularVelocityToUser(value).ToString(FormatSpecifier(system.UnitType.AngularVelocity))} {AngularVelocityAbbrev}";

    #endregion

    /// <summary>
    /// Conversion of AzElRange to string in user units
    ///</summary>
    public static string AerToUserStr(AzElRange aer)
    {
        // Azimuth and elevation use the angular unit and precision, and range uses the linear
        // unit. For example, in degrees and meters at precision 1, the result looks like "[90.0
        // deg 45.0 deg 12.5 m]".
        return $"[{AngularToUserStr(aer.Az)} {AngularToUserStr(aer.El)} {LinearToUserStr(aer.Range)}]";
    }
}
