/*
 * Picks which of six DataTemplates renders a ConfigEntryVM by testing the entry's flags, value
 * type, limits text and current value in a fixed order, where the first match wins and anything
 * unmatched falls back to the string template. Three value converters sit alongside for bindings,
 * and each returns its input unchanged from ConvertBack.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.UI11.Controls
{
    /// <summary>
    /// Each template is a settable property; any left unset makes the selector return null for the
    /// entries that map to it.
    /// </summary>
    public class ConfigEntryTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StringEntryTemplate { get; set; }

        public DataTemplate DoubleEntryTemplate { get; set; }

        public DataTemplate BooleanEntryTemplate { get; set; }

        public DataTemplate EnumEntryTemplate { get; set; }

        public DataTemplate LimitsEntryTemplate { get; set; }

        public DataTemplate IntegerEntryTemplate { get; set; }

        protected override DataTemplate SelectTemplateCore(object item)
        {
            // The direct cast means only ConfigEntryVM items are supported, and any other item
            // throws InvalidCastException.
            var itemControl = (ConfigEntryVM)item;
            if (itemControl.IsEnum)
            {
                return EnumEntryTemplate;
            }
            // The array check comes before the value-type checks, so an array whose ValueType is
            // int still gets the string template.
            if (itemControl.IsArray)
            {
                return StringEntryTemplate;
            }
            if (itemControl.ValueType == typeof(bool))
            {
                return BooleanEntryTemplate;
            }
            if (itemControl.ValueType == typeof(double))
            {
                return DoubleEntryTemplate;
            }
            if (itemControl.ValueType == typeof(int))
            {
                return IntegerEntryTemplate;
            }
            // A string entry with non-empty Limits reuses the enum template, and this check runs
            // ahead of the regex test below.
            if (itemControl.ValueType == typeof(string) && itemControl.Limits != string.Empty)
            {
                return EnumEntryTemplate;
            }
            // This test is reached only when Limits is empty; a null Value is matched as "".
            if (itemControl.ValueType == typeof(string) && !itemControl.IsArray && (ValidationHelper.LimitsRegex.Match(itemControl.Value as string ?? "").Success))
            {
                return LimitsEntryTemplate;
            }
            // fall back string entry type
            return StringEntryTemplate;
        }
    }

    class ObjToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Any non-double input, including a boxed int, becomes NaN.
            if (value is double)
            {
                return (double)value;
            }
            return Double.NaN;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value;
        }
    }

    class ObjToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            int intValue;
            // The value must be a string: "12" becomes 12, while "1.5" or "abc" throws
            // ArgumentException.
            if (int.TryParse((string)value, out intValue))
            {
                return intValue;
            }

            throw new ArgumentException("Value should be an integer");
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value;
        }
    }

    class ObjToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is bool)
            {
                return value;
            }
            bool boolValue;
            // bool.TryParse accepts "True" or "false" in any casing; any other text yields null.
            if (bool.TryParse(value.ToString(), out boolValue))
            {
                return boolValue;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value;
        }
    }
}
