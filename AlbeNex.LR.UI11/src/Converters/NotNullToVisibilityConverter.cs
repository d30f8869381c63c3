/*
 * Hides an element when the bound value is null or an empty string, and shows it for any other
 * value.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using System;

namespace AlbeNex.LR.UI11.Converters;

/// <summary>
/// Converter from Null to visibility
/// </summary>
public class NotNullToVisibilityConverter : IValueConverter
{
  /// <inheritdoc />
  public object Convert(object value, Type targetType, object parameter, string language)
  {
    // A whitespace string, zero or false still counts as a value and gives Visible.
    return ((value == null) || (value is string t && t == "") ? true : false) == true ? Visibility.Collapsed : Visibility.Visible;
  }

  /// <inheritdoc />
  public object ConvertBack(object value, Type targetType, object parameter, string language)
  {
    // Binding is one-way only.
    throw new NotImplementedException();
  }
}
