using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.Toolkit11.Contracts.Services;

/// <summary>The shell's navigation pane: its items and the page each opens.</summary>
public interface INavigationViewService
{
    IList<object>? MenuItems { get; }

    object? SettingsItem { get; }

    void Initialize(NavigationView navigationView);

    void UnregisterEvents();

    NavigationViewItem? GetSelectedItem(Type pageType);
}
