using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Xaml;

namespace AlbeNex.LR.UI11.Controls;

/// <summary>
///     Create our own DataGrid to avoid Datacontext being null when Page is navigated from
/// </summary>
public class SafeDataGrid : DataGrid
{
    public SafeDataGrid()
    {
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// Clearing ItemsSource on unload detaches the grid from its items while the page's DataContext
    /// is still in place.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        // stops DataContext being lost
        ItemsSource = null;
    }
}
