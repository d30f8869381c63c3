/*
 * Registers an attached string property, NavigateTo, which is set on and read from
 * NavigationViewItem elements through the static getter and setter, with a default of null.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;

namespace AlbeNex.LR.Toolkit11.Helpers;

public class NavigationHelper
{
    public static readonly DependencyProperty NavigateToProperty =
        DependencyProperty.RegisterAttached("NavigateTo", typeof(string), typeof(NavigationHelper), new PropertyMetadata(null));

    public static string GetNavigateTo(NavigationViewItem item)
        => (string)item.GetValue(NavigateToProperty);

    public static void SetNavigateTo(NavigationViewItem item, string value)
        => item.SetValue(NavigateToProperty, value);
}
