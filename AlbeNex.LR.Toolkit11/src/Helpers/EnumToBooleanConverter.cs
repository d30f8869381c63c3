/*
 * Converts between an ElementTheme value and a bool for binding, with an enum member name passed
 * as the converter parameter. Convert returns true only when the value equals the parsed
 * parameter, and ConvertBack returns the parsed member whatever value comes in.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace AlbeNex.LR.Toolkit11.Helpers;

public class EnumToBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (parameter is string parameterString)
        {
            // A value that is not a defined ElementTheme member throws here, and a parameter
            // naming no member makes Enum.Parse throw.
            if (!Enum.IsDefined(typeof(ElementTheme), value))
            {
                throw new ArgumentException("ExceptionEnumToBooleanConverterValueMustBeAnEnum");
            }
            return Enum.Parse(typeof(ElementTheme), parameterString).Equals(value);
        }
        throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        if (parameter is string parameterString)
        {
            return Enum.Parse(typeof(ElementTheme), parameterString);
        }
        throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");
    }
}
