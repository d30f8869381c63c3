using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace AlbeNex.LR.UI11.Converters;

/// <summary>true gives Visible, false Collapsed (the UI11 XAML's Bool2Vis).</summary>
public sealed class BooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language) =>
        value is true ? Visibility.Visible : Visibility.Collapsed;

    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        value is Visibility.Visible;
}

/// <summary>Negates a bool (the UI11 XAML's InvBool).</summary>
public sealed class InverseBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language) => value is not true;

    public object ConvertBack(object value, Type targetType, object parameter, string language) => value is not true;
}
