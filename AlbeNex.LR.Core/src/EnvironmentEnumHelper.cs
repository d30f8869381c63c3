using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using AlbeNex.LR.Core.Properties;

namespace AlbeNex.LR.Core
{
    /// <summary>
    /// "Evil" helpers to get things out of ClrEnvironment
    /// </summary>
    internal static class EnvironmentEnumHelper
    {
        /// <summary>
        /// The attribute value is the ID in the resource file
        /// </summary>
        public static string GetDescription(ClrEnvironment value)
        {
            // An undefined numeric value has no matching field, so its number text is returned as
            // it is.
            string str = value.ToString();
            var fieldInfo = value.GetType().GetField(str);
            if (fieldInfo == null)
                return str;
            
            // The Description holds a resource ID, not display text. The localized string is
            // looked up, and an ID with no resource entry gives null.
            var attribs = (DescriptionAttribute[]) fieldInfo.GetCustomAttributes(typeof (DescriptionAttribute), false);
            if (attribs.Length > 0)
                str = Resources.ResourceManager.GetString(attribs[0].Description);

            return str;
        }

        /// <summary>
        /// Searches the DescriptionAttributes to locate the one with the matching
        /// resource id.  Returns the enum with a link to it.
        /// 
        /// Warning - Throws an Exception if the X is not found.
        /// </summary>
        /// <param name="description">Description attribute full string description(ResourceID)</param>
        /// <returns>X the enum is X with the Description attrib ResourceID</returns>
        public static ClrEnvironment GetEnumFromDescription(string description)
        {
            // This matches the raw resource ID, not the translated text. SingleOrDefault throws
            // InvalidOperationException if two members share an ID, so IDs must be unique.
            var de = typeof(ClrEnvironment).GetFields()
                .SelectMany(f => f.GetCustomAttributes(typeof(DescriptionAttribute), false), (f, a) => new { Field = f, Att = a })
                .SingleOrDefault(a => ((DescriptionAttribute)a.Att).Description == description);

            if(de != null)
            {
                // The raw constant is the boxed underlying integer, and unboxing it straight to
                // the enum is allowed.
                return (ClrEnvironment) de.Field.GetRawConstantValue();
            }

            throw new ArgumentOutOfRangeException("ClrEnvironment entry not found for " + description);
        }

        /// <summary>
        /// Returns Unknown for an undefined value or for a member without an
        /// EnvironmentUnitAttribute.
        /// </summary>
        public static ClrEnvironmentUnit GetUnits(ClrEnvironment value)
        {
            ClrEnvironmentUnit units = ClrEnvironmentUnit.Unknown;

            var fieldInfo = value.GetType().GetField(value.ToString());
            if (fieldInfo == null)
                return units;

            var attribs = (EnvironmentUnitAttribute[]) fieldInfo.GetCustomAttributes(typeof (EnvironmentUnitAttribute), false);
            if (attribs != null && attribs.Length > 0)
                units = attribs[0].Unit;

            return units;
        }

        /// <summary>
        /// This method formats the supplied environmental value for display in the UI.
        /// This method introduces a level of dependency between the displayed environmental
        /// value and the units specified on the sensor level environmental attribute.
        /// The stated units MUST match the actual values displayed so that the correct
        /// conversion can occur for showing the user selected display units.
        /// </summary>
        public static string FormatEnvironmentValue(DisplayFormat df, ClrEnvironment sensor, double value)
        {
            // The value must already be in the base unit stated by the sensor's attribute. Only
            // pressure, temperature and angle are converted to the user's units. The output uses
            // the current culture.
            var units = GetUnits(sensor);
            switch (units)
            {
                case ClrEnvironmentUnit.Unknown:
                case ClrEnvironmentUnit.Unitless:
                    return String.Format("{0:F6}", value);

                case ClrEnvironmentUnit.Pressure:
                    return String.Format("{0:F2} {1}", df.FormatPressureToString(df.PressureUnitsToUserUnits(value)), df.PressureUnitsSuffix);
                case ClrEnvironmentUnit.Temperature:
                    return String.Format("{0:F2} {1}", df.FormatTemperatureToString(df.TemperatureUnitsToUserUnits(value)), df.TemperatureUnitsSuffix);
                case ClrEnvironmentUnit.Humidity:
                    // No conversion is done here, so the value must already be a percentage. For
                    // example, 45.27 is shown as "45.3%".
                    return String.Format("{0:F1}%", value);
                case ClrEnvironmentUnit.Angle:
                    return String.Format("{0:F6} {1}", df.FormatAngleToString(df.AngularUnitsToUserUnits(value)), df.AngularUnitsSuffix);

                case ClrEnvironmentUnit.Voltage:
                    return String.Format("{0:F3} V", value);

                case ClrEnvironmentUnit.Boolean:
                    // Any non-zero value counts as true, and NaN does too.
                    return (value != 0 ? Resources.True : Resources.False);
                case ClrEnvironmentUnit.Frequency:
                    // The value is scaled by 1000 before the kHz suffix is added. For example, 2.5
                    // is shown as "2500.00 kHz".
                    return String.Format("{0:F2} {1}", 1000*value, Resources.kHz);
                case ClrEnvironmentUnit.Acceleration:
                    return String.Format("{0:F6} {1}", value, Resources.gravity);
                case ClrEnvironmentUnit.DateTime:
                    return DoubleToDateTime(value).ToString();
                default:
                    return String.Format("{0:F6}", value);
            }
        }

        /// <summary>
        /// Used for logging variables - these operate in the CLR env
        /// so use non-user base units
        /// </summary>
        internal static string FormatEnvironmentValueForLog(ClrEnvironment sensor, double value)
        {
            // Invariant culture keeps the decimal separator the same in logs whatever the user's
            // locale is. Values stay in base units and have no suffix.
            var units = GetUnits(sensor);
            switch (units)
            {
                case ClrEnvironmentUnit.Unknown:
                case ClrEnvironmentUnit.Unitless:
                    return String.Format(CultureInfo.InvariantCulture, "{0:F6}", value);

                case ClrEnvironmentUnit.Pressure:
                    return String.Format(CultureInfo.InvariantCulture, "{0:F2}", value);
                case ClrEnvironmentUnit.Temperature:
                    return String.Format(CultureInfo.InvariantCulture, "{0:F2}", value);

                case ClrEnvironmentUnit.Humidity:
                    return String.Format(CultureInfo.InvariantCulture, "{0:F2}", value);
                case ClrEnvironmentUnit.Angle:
                    return String.Format(CultureInfo.InvariantCulture, "{0:F6}", value);
                case ClrEnvironmentUnit.Voltage:
                    return String.Format(CultureInfo.InvariantCulture, "{0:F3}", value);
                case ClrEnvironmentUnit.Boolean:
                    return (value != 0 ? "1" : "0");
                case ClrEnvironmentUnit.Frequency:
                    return String.Format(CultureInfo.InvariantCulture, "{0:F2}", 1000*value);
                case ClrEnvironmentUnit.Acceleration:
                    return String.Format(CultureInfo.InvariantCulture, "{0:F6}", value);
                case ClrEnvironmentUnit.DateTime:
                    return DoubleToDateTime(value).ToString(CultureInfo.InvariantCulture);
                default:
                    return String.Format(CultureInfo.InvariantCulture, "{0:F6}", value);
            }
        }

        internal static double DateTimeToDouble(DateTime dt)
        {
            // The value is not converted numerically. The 64-bit UTC file time is reinterpreted
            // bit for bit as a double, so the result has no arithmetic meaning. ToFileTime throws
            // for dates before 1601 UTC.
            long l = dt.ToFileTime();
            return BitConverter.ToDouble(BitConverter.GetBytes(l), 0);
        }
        internal static DateTime DoubleToDateTime(double dt)
        {
            // NaN is treated as no date.
            if (Double.IsNaN(dt))
            {
                return DateTime.MinValue;
            }

            // This reverses DateTimeToDouble and returns local time. A negative bit pattern makes
            // FromFileTime throw.
            return DateTime.FromFileTime(BitConverter.ToInt64(BitConverter.GetBytes(dt), 0));
        }
    }
}
