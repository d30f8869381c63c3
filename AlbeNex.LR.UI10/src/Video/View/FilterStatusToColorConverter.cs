/*
 * Maps a filter advise status to a background brush for warning indicators: half-transparent
 * yellow for Warning, half-transparent red for Error, and transparent for null or any other state.
 * Conversion is one-way; ConvertBack always throws.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.UI10.Video.View
{
    /// <summary>
    /// Converts a camera filter status enum value to a color fore filter warning indicators.
    /// </summary>
    [ValueConversion(typeof(AdviseStatusState), typeof(Brushes))]
    internal class FilterStatusToColorConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Brushes.Transparent;

            // The unboxing cast throws InvalidCastException if the bound value is not an
            // AdviseStatusState.
            switch ((AdviseStatusState)value)
            {
                case AdviseStatusState.Warning:
                    // Alpha 128 of 255 makes the tint about half opaque; a new brush is created on
                    // each call.
                    return new SolidColorBrush(Color.FromArgb(128, 255, 255, 0));
                case AdviseStatusState.Error:
                    return new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
                default:
                    return Brushes.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
