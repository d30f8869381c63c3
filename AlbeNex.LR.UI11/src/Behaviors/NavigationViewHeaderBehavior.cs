using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Xaml.Interactivity;

namespace AlbeNex.LR.UI11.Behaviors;

/// <summary>
/// Shows <see cref="DefaultHeader"/> (the shell binds the selected navigation item's text) as the
/// header of the NavigationView it is attached to, and follows it when it changes.
/// </summary>
internal sealed class NavigationViewHeaderBehavior : Behavior<NavigationView>
{
    public static readonly DependencyProperty DefaultHeaderProperty =
        DependencyProperty.Register(nameof(DefaultHeader), typeof(object), typeof(NavigationViewHeaderBehavior),
            new PropertyMetadata(null, (d, _) => ((NavigationViewHeaderBehavior)d).UpdateHeader()));

    public object? DefaultHeader
    {
        get => GetValue(DefaultHeaderProperty);
        set => SetValue(DefaultHeaderProperty, value);
    }

    protected override void OnAttached() => UpdateHeader();

    private void UpdateHeader()
    {
        if (AssociatedObject is { } navigationView)
            navigationView.Header = DefaultHeader;
    }
}
