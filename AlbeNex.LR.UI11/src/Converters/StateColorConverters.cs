using Microsoft.UI;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.ViewModels;
using System;

namespace AlbeNex.LR.UI11.Converters;

/// <summary>
/// Border of a settings entry (the UI11 XAML's StateToColor): none while unchanged, orange while
/// an edit is staged, red while it is invalid.
/// </summary>
public class EntryStateToColorConverter : IValueConverter
{
  public object Convert(object value, Type targetType, object parameter, string language) =>
    (ConfigEntryVM.EntryState)value switch
    {
      ConfigEntryVM.EntryState.Staged => new SolidColorBrush(Colors.Orange),
      ConfigEntryVM.EntryState.Invalid => new SolidColorBrush(Colors.Red),
      _ => new SolidColorBrush(Colors.Transparent),
    };

  public object ConvertBack(object value, Type targetType, object parameter, string language) =>
    throw new NotImplementedException();
}

/// <summary>
/// Status-bar text, glyph and badge colour of an info-bar severity (the UI11 XAML's
/// SeverityToBrush); no severity gives no colour.
/// </summary>
public class InfoBarSeverityToBrushConverter : IValueConverter
{
  public object Convert(object value, Type targetType, object parameter, string language) =>
    value switch
    {
      InfoBarSeverity.Success => new SolidColorBrush(Colors.Green),
      InfoBarSeverity.Warning => new SolidColorBrush(Colors.Orange),
      InfoBarSeverity.Error => new SolidColorBrush(Colors.Red),
      InfoBarSeverity.Informational => new SolidColorBrush(Colors.Gray),
      _ => new SolidColorBrush(Colors.Transparent),
    };

  public object ConvertBack(object value, Type targetType, object parameter, string language) =>
    throw new NotImplementedException();
}

/// <summary>
/// Row background of a status message by its log level (the UI11 XAML's LevelToColor): errors
/// tinted red, warnings orange, the rest plain.
/// </summary>
public class LogLevelToColorConverter : IValueConverter
{
  public object Convert(object value, Type targetType, object parameter, string language) =>
    (LogLevel)value switch
    {
      LogLevel.Fatal or LogLevel.Error => new SolidColorBrush(ColorHelper.FromArgb(0x40, 0xFF, 0x00, 0x00)),
      LogLevel.Warn => new SolidColorBrush(ColorHelper.FromArgb(0x40, 0xFF, 0xA5, 0x00)),
      _ => new SolidColorBrush(Colors.Transparent),
    };

  public object ConvertBack(object value, Type targetType, object parameter, string language) =>
    throw new NotImplementedException();
}
