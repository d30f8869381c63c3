/*
 * Shows an element only when the bound count is zero.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using System;

namespace AlbeNex.LR.UI11.Converters;

public class VisibleWhenZeroConverter : IValueConverter
{
  /// <summary>
  /// Unboxes directly, so the value must be a boxed int.
  /// </summary>
  public object Convert(object v, Type t, object p, string l) =>
      (int)v == 0 ? Visibility.Visible : Visibility.Collapsed;

  public object ConvertBack(object v, Type t, object p, string l) => null!;
}
