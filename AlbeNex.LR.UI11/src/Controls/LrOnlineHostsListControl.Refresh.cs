using Microsoft.UI.Xaml;

namespace AlbeNex.LR.UI11.Controls;

/// <summary>
/// The connect page asks for the list's refresh button. The list follows the broadcast listener
/// by itself and the control's XAML holds no refresh button, so the flag is only kept.
/// </summary>
public sealed partial class LrOnlineHostsListControl
{
    public static readonly DependencyProperty IsRefreshButtonVisibleProperty =
        DependencyProperty.Register(nameof(IsRefreshButtonVisible), typeof(bool), typeof(LrOnlineHostsListControl),
            new PropertyMetadata(false));

    public bool IsRefreshButtonVisible
    {
        get => (bool)GetValue(IsRefreshButtonVisibleProperty);
        set => SetValue(IsRefreshButtonVisibleProperty, value);
    }
}
