/*
 * Turns an enum value into Visible when it equals the member named by the binding parameter and
 * Hidden otherwise, and turns back by parsing the parameter alone.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AlbeNex.LR.UI10.Video.View
{
    /// <summary>
    /// Converter that converts an enum value to a Visibility.  If the value matches the parameter
    /// Visible will be returned, otherwise Hidden
    /// </summary>
    internal class EnumVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string enumString = parameter as string;
            if (enumString == null)
                return DependencyProperty.UnsetValue;

            // A value that is not a defined member, such as a combined flags value, yields
            // UnsetValue rather than Hidden.
            if (!Enum.IsDefined(value.GetType(), value))
                return DependencyProperty.UnsetValue;

            // Parsing uses the value's own enum type, so the parameter must name a member of that
            // type or Enum.Parse throws.
            return Enum.Parse(value.GetType(), enumString).Equals(value) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string enumString = parameter as string;
            if (enumString == null)
                return DependencyProperty.UnsetValue;

            // The incoming value is ignored; the result is always the member of targetType named
            // by the parameter.
            return Enum.Parse(targetType, enumString);
        }
    }


}
