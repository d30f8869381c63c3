using Microsoft.UI.Xaml.Data;
using AlbeNex.LR.Comm11.Core;
using System;

namespace AlbeNex.LR.UI11.Converters;

/// <summary>
/// Converter from DeviceState to bool
/// </summary>
public class LrStateToBusyIndicatorBoolConverter : IValueConverter
{
  /// <inheritdoc />
  public object Convert(object value, Type targetType, object parameter, string language)
  {
    // Only a bool target is accepted; binding this converter to any other property type throws
    // instead of returning a fallback.
    if (!(targetType == typeof(bool)))
      throw new ArgumentException("The target must be of type bool");

    var state = ((DeviceState)value);
    // Only Busy and Scanning count as busy; Stopping is not busy here.
    return state is DeviceState.Busy or DeviceState.Scanning ? true : false;
  }

  /// <inheritdoc />
  public object ConvertBack(object value, Type targetType, object parameter, string language)
  {
    throw new NotImplementedException();
  }
}
