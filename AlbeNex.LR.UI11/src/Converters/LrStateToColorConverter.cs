using Microsoft.UI;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Comm11.Core;
using System;

namespace AlbeNex.LR.UI11.Converters;

/// <summary>
/// Converter from DeviceState to Brush color
/// </summary>
public class LrStateToColorConverter : IValueConverter
{
  /// <inheritdoc />
  public object Convert(object value, Type targetType, object parameter, string language)
  {
    // Only a Brush target is accepted; any other target type throws.
    if (!(targetType == typeof(Brush)))
      throw new ArgumentException("The target must be of type brush");

    // Busy, Stopping and Scanning share blue, and any state not listed falls back to red like
    // Error.
    return (DeviceState)value switch
    {
      DeviceState.Error => new SolidColorBrush(Colors.Red),
      DeviceState.Connecting => new SolidColorBrush(Colors.Orange),
      DeviceState.Ready => new SolidColorBrush(Colors.Green),
      DeviceState.Busy => new SolidColorBrush(Colors.Blue),
      DeviceState.Stopping => new SolidColorBrush(Colors.Blue),
      DeviceState.Scanning => new SolidColorBrush(Colors.Blue),
      _ => new SolidColorBrush(Colors.Red),
    };
  }

  /// <inheritdoc />
  public object ConvertBack(object value, Type targetType, object parameter, string language)
  {
    throw new NotImplementedException();
  }
}
