/*
 * Gives XAML bindings a brush for a MultiPointResult by wrapping the colour that AsColor returns.
 * A value of any other type, or null, throws an ArgumentException, and ConvertBack always throws
 * NotSupportedException.
 */
using System;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.ToolkitUI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Helpers;

/// <summary>
/// Converts a MultiPointResult to a SolidColorBrush
/// </summary>
/// <seealso cref="Microsoft.UI.Xaml.Data.IValueConverter" />
public class MultiPointResultToSolidColorBrushConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is MultiPointResult multiPointResult)
        {
            // Each call builds a new SolidColorBrush.
            return new SolidColorBrush(multiPointResult.AsColor());
        }

        throw new ArgumentException("ExceptionMultiPointResultToSolidColorBrushConverterParameterMustBeAMultiPointResult");
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language) => throw new NotSupportedException();
}
