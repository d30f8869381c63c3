/*
 * Gives XAML bindings a brush for a JitterResult by wrapping the colour from its AsColor method.
 * Any other value, null included, throws an ArgumentException, and converting back is not
 * supported.
 */
using System;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.ToolkitUI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Helpers;

/// <summary>
/// Converts a JitterResult to a SolidColorBrush
/// </summary>
/// <seealso cref="Microsoft.UI.Xaml.Data.IValueConverter" />
public class JitterResultToSolidColorBrushConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is JitterResult jitterResult)
        {
            // A new brush is created on every conversion.
            return new SolidColorBrush(jitterResult.AsColor());
        }

        throw new ArgumentException("ExceptionMultiPointResultToSolidColorBrushConverterParameterMustBeAMultiPointResult");
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language) => throw new NotSupportedException();
}
