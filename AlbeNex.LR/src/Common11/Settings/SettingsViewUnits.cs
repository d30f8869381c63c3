/*
 * Exposes the user's unit and display-precision preferences as typed properties over one
 * configuration node, each attribute declaring the entry's path, default, type and allowed range
 * or choices. Every property reads and writes through the base class's HelperGet and HelperSet.
 * Precision entries are plain ints, while each unit entry is kept as a string, so its getter
 * parses the stored text into the matching enum and its setter writes the enum's name back. Each
 * getter's fallback equals the default string in its own descriptor, so an unreadable stored value
 * behaves like an untouched setting.
 */
using AlbeNex.LR.Common11.Settings.Config;
using System;

namespace AlbeNex.LR.Common11.Settings
{
    /// <summary>
    /// Configuration settings for the Units and Display of the application
    /// Unit of measure values should use these settings when determining
    /// conversion
    /// </summary>
    [ConfigNodeDescriptor("Application/User Preferences/Units", "Units and Display Settings")]
    internal class SettingsViewUnits : SettingsViewBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">The root configuration node</param>
        public SettingsViewUnits(IConfigRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Linear Precision
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Units/Linear Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int LinearPrecision
        {
            // Declared default is 3 and allowed range [0,12], the count of digits shown after the
            // decimal point; the other precision properties below follow the same pattern.
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// LinearUnit Unit
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Units/Linear Units", "Millimeter", typeof(string), "Linear measurement units", UnitType.None, "{Millimeter|Meter|Micron|Inch}", UserLevel.Normal, UserLevel.Normal)]
        public LinearUnit LinearUnits
        {
            // Converts the stored string to LinearUnit on every read rather than caching it, so a
            // change made through the configuration root shows up on the next get.
            get 
            {
                // The descriptor types this entry as string, so it is read as text and not as the
                // enum.
                string linearUnitStr = HelperGet<string>();
                Object outEnum;
                // This Enum.TryParse overload matches names case-sensitively, so "Inch" parses but
                // "inch" does not; a numeric string also parses, giving the enum member with that
                // underlying value.
                if (Enum.TryParse(typeof(LinearUnit), linearUnitStr, out outEnum))
                {
                    return (LinearUnit)outEnum;
                }
                else
                {
                    // Any text the parse rejects, such as a misspelled name, reads as Millimeter,
                    // the same value the descriptor gives as default.
                    return LinearUnit.Millimeter;
                }

            }
            // ToString writes the member name, for example LinearUnit.Inch becomes "Inch", one of
            // the choices the descriptor lists, and it parses back to the same member on the next
            // get.
            set { HelperSet<string>(value.ToString()); }
        }

        /// <summary>
        /// Angular Precision
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Units/Angular Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int AngularPrecision
        {
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// Angular Unit
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Units/Angular Units", "Degrees", typeof(string), "Angular measurement units", UnitType.None, "{Degrees|Radians}", UserLevel.Normal, UserLevel.Normal)]
        public AngularUnit AngularUnits
        {
            // Same string-to-enum conversion as LinearUnits, here for angles.
            get
            {
                string angUnitStr = HelperGet<string>();
                Object outEnum;
                if (Enum.TryParse(typeof (AngularUnit), angUnitStr, out outEnum))
                {
                    return (AngularUnit)outEnum;
                }
                else
                {
                    // Fallback matches the descriptor default "Degrees".
                    return AngularUnit.Degrees;
                }
            }
            // Stores the name, for example "Radians", so the getter's parse round-trips it.
            set { HelperSet<string>(value.ToString()); }
        }

        /// <summary>
        /// Temperature Precision
        /// </summary>    
        [ConfigEntryDescriptor("Application/User Preferences/Units/Temperature Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int TemperaturePrecision
        {
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// Temperature Unit
        /// </summary>    
        [ConfigEntryDescriptor("Application/User Preferences/Units/Temperature Units", "Celsius", typeof(string), "Temperature measurement units", UnitType.None, "{Celsius|Fahrenheit}", UserLevel.Normal, UserLevel.Normal)]
        public TemperatureUnit TemperatureUnits
        {
            get
            {
                string tempUnitStr = HelperGet<string>();
                Object outEnum;
                // Stored "Fahrenheit" gives TemperatureUnit.Fahrenheit; "fahrenheit" fails the
                // case-sensitive match and falls through to Celsius.
                if (Enum.TryParse(typeof(TemperatureUnit), tempUnitStr, out outEnum))
                {
                    return (TemperatureUnit)outEnum;
                }
                else
                {
                    // Matches the descriptor default "Celsius".
                    return TemperatureUnit.Celsius;
                }
            }
            set { HelperSet<string>(value.ToString()); }
        }

        /// <summary>
        /// Pressure Precision
        /// </summary>    
        [ConfigEntryDescriptor("Application/User Preferences/Units/Pressure Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int PressurePrecision
        {
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// Pressure Unit
        /// </summary>    
        [ConfigEntryDescriptor("Application/User Preferences/Units/Pressure Units", "mbar", typeof(string), "Pressure measurement units", UnitType.None, "{mbar|Pascal|Kilopascal|mmHg|inHg|psi}", UserLevel.Normal, UserLevel.Normal)]
        public PressureUnit PressureUnits
        {
            get
            {
                string pressnUnitStr = HelperGet<string>();
                Object outEnum;
                // The descriptor's choices mix spellings such as "mbar", "mmHg" and "Kilopascal";
                // each must match the enum member name exactly for this parse to succeed.
                if (Enum.TryParse(typeof(PressureUnit), pressnUnitStr, out outEnum))
                {
                    return (PressureUnit)outEnum;
                }
                else
                {
                    // Rejected text reads as mbar, the descriptor default.
                    return PressureUnit.mbar;
                }
            }
            set { HelperSet<string>(value.ToString()); }
        }

        /// <summary>
        /// Frequency Precision
        /// </summary>    
        [ConfigEntryDescriptor("Application/User Preferences/Units/Frequency Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int FrequencyPrecision
        {
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// Frequency Unit
        /// </summary>    
        [ConfigEntryDescriptor("Application/User Preferences/Units/Frequency Units", "Hertz", typeof(string), "Frequency measurement units", UnitType.None, "{Hertz|Kilohertz|Megahertz}", UserLevel.Normal, UserLevel.Normal)]
        public FrequencyUnit FrequencyUnits
        {
            get
            {
                string freqUnitStr = HelperGet<string>();
                Object outEnum;
                // Stored "Kilohertz" parses to FrequencyUnit.Kilohertz; anything unmatched goes to
                // the branch below.
                if (Enum.TryParse(typeof(FrequencyUnit), freqUnitStr, out outEnum))
                {
                    return (FrequencyUnit)outEnum;
                }
                else
                {
                    // Matches the descriptor default "Hertz".
                    return FrequencyUnit.Hertz;
                }
            }
            set { HelperSet<string>(value.ToString()); }
        }

        /// <summary>
        /// Humidity Precision
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Units/Humidity Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int HumidityPrecision
        {
            // Humidity has only a precision setting here; this class has no humidity unit property
            // to pair with it.
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// Decibel Precision
        /// </summary>   
        [ConfigEntryDescriptor("Application/User Preferences/Units/Decibel Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int DecibelPrecision
        {
            // Like humidity, decibel values get a precision but no unit property in this class.
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// Voltage Precision
        /// </summary>   
        [ConfigEntryDescriptor("Application/User Preferences/Units/Voltage Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int VoltagePrecision
        {
            // Voltage also has a precision only, with the same default 3 and range [0,12].
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// LinearAcceleration Precision
        /// </summary>   
        [ConfigEntryDescriptor("Application/User Preferences/Units/LinearAcceleration Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int LinearAccelerationPrecision
        {
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// Linear Acceleration Unit
        /// </summary>   
        [ConfigEntryDescriptor("Application/User Preferences/Units/LinearAcceleration Units", "g", typeof(string), "Linear acceleration measurement units", UnitType.None, "{MeterPerSecondSquared|g}", UserLevel.Normal, UserLevel.Normal)]
        public LinearAccelerationUnit LinearAccelerationUnits
        {
            get
            {
                string linaccUnitStr = HelperGet<string>();
                Object outEnum;
                // Choices are "MeterPerSecondSquared" and "g"; the lower-case "g" must match the
                // member name exactly.
                if (Enum.TryParse(typeof(LinearAccelerationUnit), linaccUnitStr, out outEnum))
                {
                    return (LinearAccelerationUnit)outEnum;
                }
                else
                {
                    // Falls back to g, which is also the descriptor default, not to the SI unit.
                    return LinearAccelerationUnit.g;
                }
            }
            set { HelperSet<string>(value.ToString()); }
        }

        /// <summary>
        /// Angular Velocity Precision
        /// </summary>   
        [ConfigEntryDescriptor("Application/User Preferences/Units/AngularVelocity Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int AngularVelocityPrecision
        {
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

        /// <summary>
        /// Angular Velocity Unit
        /// </summary>  
        [ConfigEntryDescriptor("Application/User Preferences/Units/AngularVelocity Units", "DegreePerSecond", typeof(string), "Angular velocity measurement units", UnitType.None, "{RadPerSecond|DegreePerSecond}", UserLevel.Normal, UserLevel.Normal)]
        public AngularVelocityUnit AngularVelocityUnits
        {
            get
            {
                string angvelUnitStr = HelperGet<string>();
                Object outEnum;
                // Accepts "RadPerSecond" or "DegreePerSecond" as stored.
                if (Enum.TryParse(typeof(AngularVelocityUnit), angvelUnitStr, out outEnum))
                {
                    return (AngularVelocityUnit)outEnum;
                }
                else
                {
                    // Matches the descriptor default "DegreePerSecond".
                    return AngularVelocityUnit.DegreePerSecond;
                }
            }
            // Writes the member name so the getter above can parse it back.
            set { HelperSet<string>(value.ToString()); }
        }


        /// <summary>
        /// Unitless Precision
        /// </summary>
        [ConfigEntryDescriptor("Application/User Preferences/Units/Unitless Precision", 3, typeof(int), "Number of digits to display after the decimal place", UnitType.None, "[0,12]", UserLevel.Normal, UserLevel.Normal)]
        public int UnitlessPrecision
        {
            // Precision for values that carry no unit, with the same default and range as the
            // others.
            get { return HelperGet<int>(); }
            set { HelperSet<int>(value); }
        }

    }
}
