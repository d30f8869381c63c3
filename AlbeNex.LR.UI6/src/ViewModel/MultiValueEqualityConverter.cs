using System;
using System.Linq;
using System.Windows.Data;

namespace AlbeNex.LR.UI6.ViewModel
{
    /// <summary>Multi value equality class</summary>
    internal class MultiValueEqualityConverter : IMultiValueConverter
    {
        /// <summary>Multi value equality between all values as a method</summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The result is true when every value is non-null and equal to the first value, or
            // when every value is null. A mix of null and non-null values gives false, and so does
            // a null array. An empty array gives true.
            return (values != null && values.All(o => o != null && o.Equals(values[0])))
                || (values != null && values.All(o => o == null));
        }

        /// <summary>Multi value not implemented</summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
