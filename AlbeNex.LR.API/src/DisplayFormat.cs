/*
 * Exposes the display unit and precision settings held by the shared
 * Core.DisplayFormat.TheInstance to API callers, translating between the API's UnitType/UnitValue
 * enums and the core's per-quantity unit enums. Getters read that instance and setters write into
 * it, so a change made through one DisplayFormat object is seen by every reader of the same core
 * instance. Angular, linear, temperature and pressure units are configurable. Humidity, voltage
 * and frequency are pinned to percent, volts and MHz, with precision 0, 3 and 3, and their values
 * pass through conversion unchanged. FormatToUserUnits combines conversion, rounding and the unit
 * suffix into one display string, while the private region holds the paired enum mappings that the
 * public getters and setters dispatch to.
 */
using System;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.API
{
    public class DisplayFormat
    {
        IClrController IController { get; set; }

        /// <summary>
        /// Internal, so instances are created only within this assembly.
        /// </summary>
        internal DisplayFormat(IClrController controller)
        {
            IController = controller;
        }

        /// <summary>
        /// Reads the current core setting and maps it to the API enum. A core unit with no API
        /// counterpart comes back as Custom for angular, linear and pressure, but as Celsius for
        /// temperature.
        /// </summary>
        public UnitValue GetUnitsFor(UnitType unitType)
        {
            // Kept for any unitType that has no case below, so unlisted types such as Unitless
            // yield None.
            UnitValue result = UnitValue.None;

            switch (unitType)
            {
                case UnitType.Angular:
                    result = this.AngularToAPIUnits(Core.DisplayFormat.TheInstance.AngularUnits);
                    break;
                case UnitType.Linear:
                    result = this.LinearToAPIUnits(Core.DisplayFormat.TheInstance.LinearUnits);
                    break;
                case UnitType.Temperature:
                    result = this.TemperatureToAPIUnits(Core.DisplayFormat.TheInstance.TemperatureUnits);
                    break;
                case UnitType.Pressure:
                    result = this.PressureToAPIUnits(Core.DisplayFormat.TheInstance.PressureUnits);
                    break;
                case UnitType.Humidity:
                    result = UnitValue.Percent;
                    break;
                case UnitType.Voltage:
                    result = UnitValue.Volts;
                    break;
                case UnitType.Frequency:
                    result = UnitValue.MHz;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns whether the request was accepted. customFactor is read only for Custom angular,
        /// linear and pressure units, and customAbbreviation only for Custom angular and linear
        /// units. For the fixed types nothing is stored: SetUnitsFor(Voltage, Volts) returns true,
        /// while SetUnitsFor(Voltage, MHz) returns false.
        /// </summary>
        public bool SetUnitsFor(UnitType unitType, UnitValue units, double customFactor = 1.0, string customAbbreviation = null)
        {
            // Every case reassigns this, and the default branch turns unlisted unit types into
            // false.
            bool result = true; // success by default

            switch (unitType)
            {
                case UnitType.Angular:
                    result = this.APIUnitsToAngular(units, customFactor, customAbbreviation);
                    break;
                case UnitType.Linear:
                    result = this.APIUnitsToLinear(units, customFactor, customAbbreviation);
                    break;
                case UnitType.Temperature:
                    result = this.APIUnitsToTemperature(units);
                    break;
                case UnitType.Pressure:
                    result = this.APIUnitsToPressure(units, customFactor, customAbbreviation);
                    break;
                case UnitType.Humidity:
                    result = (units == UnitValue.Percent);
                    break;
                case UnitType.Voltage:
                    result = (units == UnitValue.Volts);
                    break;
                case UnitType.Frequency:
                    result = (units == UnitValue.MHz);
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The returned count is the number of decimal places that FormatToUserUnits rounds and
        /// pads to for the same unit type.
        /// </summary>
        public int GetPrecisionFor(UnitType unitType)
        {
            // Used only for unit types that have no case below.
            int result = 6; // default to #.#####(6)

            switch (unitType)
            {
                case UnitType.Angular:
                    result = Core.DisplayFormat.TheInstance.AngularPrecision;
                    break;
                case UnitType.Linear:
                    result = Core.DisplayFormat.TheInstance.LinearPrecision;
                    break;
                case UnitType.Temperature:
                    result = Core.DisplayFormat.TheInstance.TemperaturePrecision;
                    break;
                case UnitType.Pressure:
                    result = Core.DisplayFormat.TheInstance.PressurePrecision;
                    break;
                case UnitType.Humidity:
                    result = 0;
                    break;
                case UnitType.Voltage:
                    result = 3;
                    break;
                case UnitType.Frequency:
                    result = 3;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The argument is checked before anything is written, so a negative value leaves every
        /// stored precision untouched. The exception is passed to ExceptionHelper.Log, and the
        /// result of that call is what gets thrown.
        /// </summary>
        public int SetPrecisionFor(UnitType unitType, int decimalPlaces)
        {
            if (decimalPlaces < 0)
            {
                throw ExceptionHelper.Log(new ArgumentException("Decimal places cannot be negative!"));
            }

            // Returned as-is for unit types without a case. The fixed types ignore decimalPlaces
            // and return their constant: SetPrecisionFor(Humidity, 4) returns 0 and stores
            // nothing.
            int result = 6; // default to #.#####(6)

            switch (unitType)
            {
                case UnitType.Angular:
                    // The chained assignment evaluates to decimalPlaces as passed, not to a
                    // re-read of the property, so the return value is the requested count.
                    result = Core.DisplayFormat.TheInstance.AngularPrecision = decimalPlaces;
                    break;
                case UnitType.Linear:
                    result = Core.DisplayFormat.TheInstance.LinearPrecision = decimalPlaces;
                    break;
                case UnitType.Temperature:
                    result = Core.DisplayFormat.TheInstance.TemperaturePrecision = decimalPlaces;
                    break;
                case UnitType.Pressure:
                    result = Core.DisplayFormat.TheInstance.PressurePrecision = decimalPlaces;
                    break;
                case UnitType.Humidity:
                    result = 0;
                    break;
                case UnitType.Voltage:
                    result = 3;
                    break;
                case UnitType.Frequency:
                    result = 3;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Converts from the API's own units into whatever the core instance currently holds as
        /// user units, delegating to its per-quantity methods. Humidity, voltage, frequency and any
        /// unlisted type return the input unchanged.
        /// </summary>
        public double ConvertToUserUnits(UnitType unitType, double value)
        {
            double result = value;

            switch (unitType)
            {
                case UnitType.Angular:
                    result = Core.DisplayFormat.TheInstance.AngularUnitsToUserUnits(value);
                    break;
                case UnitType.Linear:
                    result = Core.DisplayFormat.TheInstance.LinearUnitsToUserUnits(value);
                    break;
                case UnitType.Temperature:
                    result = Core.DisplayFormat.TheInstance.TemperatureUnitsToUserUnits(value);
                    break;
                case UnitType.Pressure:
                    result = Core.DisplayFormat.TheInstance.PressureUnitsToUserUnits(value);
                    break;
                case UnitType.Humidity:
                    break;
                case UnitType.Voltage:
                    break;
                case UnitType.Frequency:
                    break;
            }

            return result;
        }

        /// <summary>
        /// This is the reverse direction of ConvertToUserUnits: a user-unit value goes back to API
        /// units through the core instance. The same types pass through untouched.
        /// </summary>
        public double ConvertToAPIUnits(UnitType unitType, double value)
        {
            double result = value;

            switch (unitType)
            {
                case UnitType.Angular:
                    result = Core.DisplayFormat.TheInstance.UserUnitsToAngularUnits(value);
                    break;
                case UnitType.Linear:
                    result = Core.DisplayFormat.TheInstance.UserUnitsToLinearUnits(value);
                    break;
                case UnitType.Temperature:
                    result = Core.DisplayFormat.TheInstance.UserUnitsToTemperatureUnits(value);
                    break;
                case UnitType.Pressure:
                    result = Core.DisplayFormat.TheInstance.UserUnitsToPressureUnits(value);
                    break;
                case UnitType.Humidity:
                    break;
                case UnitType.Voltage:
                    break;
                case UnitType.Frequency:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Each case picks three things from the same source so that they stay consistent: the
        /// converted value, the precision and the suffix. For example, Voltage with 12.34567 gives
        /// precision 3 and suffix " V", which produces "12.346 V".
        /// </summary>
        public string FormatToUserUnits(UnitType unitType, double value, IFormatProvider provider = null)
        {
            // Read once into a local so that all three lookups in the switch come from the same
            // instance reference.
            var currentFormat = Core.DisplayFormat.TheInstance;
            double valueConvert = value;
            int precision = 6;
            string suffix = String.Empty;

            switch (unitType)
            {
                case UnitType.Angular:
                    valueConvert = currentFormat.AngularUnitsToUserUnits(value);
                    precision = currentFormat.AngularPrecision;
                    suffix = currentFormat.AngularUnitsSuffix;
                    break;
                case UnitType.Linear:
                    valueConvert = currentFormat.LinearUnitsToUserUnits(value);
                    precision = currentFormat.LinearPrecision;
                    suffix = currentFormat.LinearUnitsSuffix;
                    break;
                case UnitType.Temperature:
                    valueConvert = currentFormat.TemperatureUnitsToUserUnits(value);
                    precision = currentFormat.TemperaturePrecision;
                    suffix = currentFormat.TemperatureUnitsSuffix;
                    break;
                case UnitType.Pressure:
                    valueConvert = currentFormat.PressureUnitsToUserUnits(value);
                    precision = currentFormat.PressurePrecision;
                    suffix = currentFormat.PressureUnitsSuffix;
                    break;
                case UnitType.Humidity:
                    valueConvert = value;
                    precision = 0;
                    // The fixed suffixes start with a space, which is the same form the custom
                    // angular and linear suffixes are normalised to.
                    suffix = " %";
                    break;
                case UnitType.Voltage:
                    valueConvert = value;
                    precision = 3;
                    suffix = " V";
                    break;
                case UnitType.Frequency:
                    valueConvert = value;
                    precision = 3;
                    suffix = " MHz";
                    break;
                // Unlisted unit types get 6 decimals and no suffix.
                default:
                    valueConvert = value;
                    precision = 6;
                    break;
            }

            // Convert.ToDecimal throws OverflowException for NaN, infinities and magnitudes beyond
            // decimal's range. Math.Round(decimal, int) throws for precision above 28.
            // Math.Round(decimal, int) rounds midpoints to even, so Humidity 42.5 at precision 0
            // becomes 42 and is shown as "42 %".
            decimal valueRound = Math.Round(Convert.ToDecimal(valueConvert), precision);
            // The value has already been rounded to precision digits, so the F specifier only pads
            // it: with precision 3, 12.3 is written as "12.300".
            string format = "{0:F" + precision.ToString() + "}{1}";
            // When no provider is given, string.Format uses the current culture, which decides the
            // decimal separator.
            if (provider == null)
            {
                return string.Format(format, valueRound, suffix);
            }
            else
            {
                return string.Format(provider, format, valueRound, suffix);
            }
        }



        #region ====================== Private Methods =======================

        /// <summary>
        /// Core.AngularUnits.Custom and any other value without a case map to UnitValue.Custom.
        /// </summary>
        private UnitValue AngularToAPIUnits(Core.AngularUnits units)
        {
            UnitValue result = UnitValue.Custom;

            switch (units)
            {
                case Core.AngularUnits.Degrees:
                    result = UnitValue.Degrees;
                    break;
                case Core.AngularUnits.Radians:
                    result = UnitValue.Radians;
                    break;
                case Core.AngularUnits.MicroRadians:
                    result = UnitValue.Microradians;
                    break;
                case Core.AngularUnits.ArcSeconds:
                    result = UnitValue.ArcSeconds;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Writes the chosen unit into the core instance. Any non-angular API unit, such as Meters,
        /// returns false and changes nothing.
        /// </summary>
        private bool APIUnitsToAngular(UnitValue units, double customFactor, string customAbbrev)
        {
            bool result = true; // success by default

            switch (units)
            {
                case UnitValue.Radians:
                    Core.DisplayFormat.TheInstance.AngularUnits = Core.AngularUnits.Radians;
                    break;
                case UnitValue.Degrees:
                    Core.DisplayFormat.TheInstance.AngularUnits = Core.AngularUnits.Degrees;
                    break;
                case UnitValue.ArcSeconds:
                    Core.DisplayFormat.TheInstance.AngularUnits = Core.AngularUnits.ArcSeconds;
                    break;
                case UnitValue.Microradians:
                    Core.DisplayFormat.TheInstance.AngularUnits = Core.AngularUnits.MicroRadians;
                    break;
                case UnitValue.Custom:
                    {
                        // The unit is switched to Custom first; the factor and suffix written next
                        // are what give that Custom unit its scale and label.
                        Core.DisplayFormat.TheInstance.AngularUnits = Core.AngularUnits.Custom;
                        // The factor is stored exactly as given and is not range-checked here.
                        // When SetUnitsFor is called without it, it is 1.0.
                        Core.DisplayFormat.TheInstance.AngularConversionToUserUnits = customFactor;
                        string sCustomSuffix = customAbbrev;
                        // This ensures that a non-empty abbreviation starts with a space: "mil" is
                        // stored as " mil", " mil" is kept as-is, and null or empty is stored
                        // unchanged.
                        if (!string.IsNullOrEmpty(sCustomSuffix) && sCustomSuffix.Substring(0, 1) != " ")
                        {
                            sCustomSuffix = " " + sCustomSuffix;
                        }
                        Core.DisplayFormat.TheInstance.CustomAngularUnitsSuffix = sCustomSuffix;
                    }
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Core.LinearUnits.Custom and any other value without a case map to UnitValue.Custom.
        /// </summary>
        private UnitValue LinearToAPIUnits(Core.LinearUnits units)
        {
            UnitValue result = UnitValue.Custom;

            switch (units)
            {
                case Core.LinearUnits.Meters:
                    result = UnitValue.Meters;
                    break;
                case Core.LinearUnits.Centimeters:
                    result = UnitValue.Centimeters;
                    break;
                case Core.LinearUnits.Millimeters:
                    result = UnitValue.Millimeters;
                    break;
                case Core.LinearUnits.Feet:
                    result = UnitValue.Feet;
                    break;
                case Core.LinearUnits.Inches:
                    result = UnitValue.Inches;
                    break;
                case Core.LinearUnits.Yards:
                    result = UnitValue.Yards;
                    break;
                case Core.LinearUnits.Microns:
                    result = UnitValue.Microns;
                    break;
            }

            return result;
        }

        /// <summary>
        /// This mirrors APIUnitsToAngular for the linear setting. Non-linear API units return false
        /// without writing.
        /// </summary>
        private bool APIUnitsToLinear(UnitValue units, double customFactor, string customAbbrev)
        {
            bool result = true; // success by default

            switch (units)
            {
                case UnitValue.Meters:
                    Core.DisplayFormat.TheInstance.LinearUnits = Core.LinearUnits.Meters;
                    break;
                case UnitValue.Centimeters:
                    Core.DisplayFormat.TheInstance.LinearUnits = Core.LinearUnits.Centimeters;
                    break;
                case UnitValue.Millimeters:
                    Core.DisplayFormat.TheInstance.LinearUnits = Core.LinearUnits.Millimeters;
                    break;
                case UnitValue.Feet:
                    Core.DisplayFormat.TheInstance.LinearUnits = Core.LinearUnits.Feet;
                    break;
                case UnitValue.Yards:
                    Core.DisplayFormat.TheInstance.LinearUnits = Core.LinearUnits.Yards;
                    break;
                case UnitValue.Inches:
                    Core.DisplayFormat.TheInstance.LinearUnits = Core.LinearUnits.Inches;
                    break;
                case UnitValue.Microns:
                    Core.DisplayFormat.TheInstance.LinearUnits = Core.LinearUnits.Microns;
                    break;
                case UnitValue.Custom:
                    {
                        Core.DisplayFormat.TheInstance.LinearUnits = Core.LinearUnits.Custom;
                        // This is the linear counterpart of the angular conversion factor, again
                        // stored without validation.
                        Core.DisplayFormat.TheInstance.LinearConversionToUserUnits = customFactor;
                        string sCustomSuffix = customAbbrev;
                        // The same leading-space normalisation as the angular suffix: "thou"
                        // becomes " thou".
                        if (!string.IsNullOrEmpty(sCustomSuffix) && sCustomSuffix.Substring(0, 1) != " ")
                        {
                            sCustomSuffix = " " + sCustomSuffix;
                        }
                        Core.DisplayFormat.TheInstance.CustomLinearUnitsSuffix = sCustomSuffix;
                    }
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Core.PressureUnits.Custom and any value without a case map to UnitValue.Custom.
        /// </summary>
        private UnitValue PressureToAPIUnits(Core.PressureUnits units)
        {
            UnitValue result = UnitValue.Custom;

            switch (units)
            {
                case Core.PressureUnits.MMHG:
                    result = UnitValue.MmHg;
                    break;
                case Core.PressureUnits.INMHG:
                    result = UnitValue.InHg;
                    break;
                case Core.PressureUnits.Mbar:
                    result = UnitValue.Mbar;
                    break;
                case Core.PressureUnits.Pascal:
                    result = UnitValue.Pascal;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Non-pressure API units return false without writing.
        /// </summary>
        private bool APIUnitsToPressure(UnitValue units, double customFactor, string customAbbrev)
        {
            bool result = true; // success by default

            switch (units)
            {
                case UnitValue.MmHg:
                    Core.DisplayFormat.TheInstance.PressureUnits = Core.PressureUnits.MMHG;
                    break;
                case UnitValue.InHg:
                    Core.DisplayFormat.TheInstance.PressureUnits = Core.PressureUnits.INMHG;
                    break;
                case UnitValue.Mbar:
                    Core.DisplayFormat.TheInstance.PressureUnits = Core.PressureUnits.Mbar;
                    break;
                case UnitValue.Pascal:
                    Core.DisplayFormat.TheInstance.PressureUnits = Core.PressureUnits.Pascal;
                    break;
                // The Custom branch stores the unit and the conversion factor only. No suffix is
                // written in this method.
                case UnitValue.Custom:
                    Core.DisplayFormat.TheInstance.PressureUnits = Core.PressureUnits.Custom;
                    Core.DisplayFormat.TheInstance.PressureConversionToUserUnits = customFactor;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        //--------------------------------------------------------------------------
        private UnitValue TemperatureToAPIUnits(Core.TemperatureUnits units)
        {
            // Celsius is the fallback for core values without a case, so this mapping never yields
            // Custom.
            UnitValue result = UnitValue.Celsius; 

            switch (units)
            {
                case Core.TemperatureUnits.Fahrenheit:
                    result = UnitValue.Fahrenheit;
                    break;
                case Core.TemperatureUnits.Celsius:
                    result = UnitValue.Celsius;
                    break;
                case Core.TemperatureUnits.Kelvin:
                    result = UnitValue.Kelvin;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Temperature has no Custom branch. Only the three named scales are accepted, which is why
        /// SetUnitsFor does not pass a factor or abbreviation here.
        /// </summary>
        private bool APIUnitsToTemperature(UnitValue units)
        {
            bool result = true; // success by default

            switch (units)
            {
                case UnitValue.Celsius:
                    Core.DisplayFormat.TheInstance.TemperatureUnits = Core.TemperatureUnits.Celsius;
                    break;
                case UnitValue.Fahrenheit:
                    Core.DisplayFormat.TheInstance.TemperatureUnits = Core.TemperatureUnits.Fahrenheit; ;
                    break;
                case UnitValue.Kelvin:
                    Core.DisplayFormat.TheInstance.TemperatureUnits = Core.TemperatureUnits.Kelvin;
                    break;

                // Any other API unit, including Custom, returns false and leaves the temperature
                // setting unchanged.
                default:
                    result = false;
                    break;
            }

            return result;
        }

        #endregion
    }
}
