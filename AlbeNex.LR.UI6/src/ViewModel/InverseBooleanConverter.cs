using System;
using System.Windows.Data;

namespace AlbeNex.LR.UI6.ViewModel
{
    /// <summary>
    /// Inverse boolean
    /// </summary>
    internal class InverseBooleanConverter : IValueConverter
    {
        /// <summary>Convert the nullable boolean to it's inverse</summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a nullable-boolean target is accepted, such as RadioButton.IsChecked; any other
            // target type throws.
            if (targetType != typeof(bool?))
            {
                throw new InvalidOperationException("The target must be a nullable boolean");
            }

            var nullableBool = (bool?)value;
            // Null converts to false, so an indeterminate source leaves the paired radio button
            // unchecked.
            return nullableBool.HasValue && !nullableBool.Value;
        }

        /// <summary>Convert the expected boolean to it's inverse</summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? b = value as bool?;
            // Null passes back as null; otherwise the value is inverted, so checking "Show all"
            // sets IsSelectDistinct to false.
            return b == null ? null : new bool?(!b.Value);
        }
    }
}
