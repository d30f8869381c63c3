using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AlbeNex.LR.UI10.VibrationAnalysis.View
{
    /// <summary>
    /// Gives each peak number its own colour (cycling through TheColors), as a brush for the view.
    /// </summary>
    internal class IntegerToColorConverter : IValueConverter
    {
        public static readonly Color[] TheColors =
        {
            Colors.Red, Colors.Green, Colors.Blue, Colors.Orange, Colors.Magenta, Colors.DarkCyan, Colors.Brown, Colors.Olive
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int i = System.Convert.ToInt32(value, culture);
            // peak numbers start at 1
            Color c = TheColors[((i - 1) % TheColors.Length + TheColors.Length) % TheColors.Length];
            if (targetType == typeof(Color))
            {
                return c;
            }
            return new SolidColorBrush(c);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
