/*
 * Tracks shell navigation state for the window frame. Each navigation raised by the navigation
 * service updates whether Back is enabled and which navigation menu entry appears selected. The
 * settings page maps to the view's dedicated settings item; other pages are looked up by page
 * type.
 */
using System.Reflection.Metadata;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

using AlbeNex.LR.Toolkit11.Contracts.Services;
using AlbeNex.LR.Toolkit11.Views;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.Toolkit11.ViewModels;

public class ShellViewModel : ObservableRecipient
{
    #region "Properties"

    public INavigationService NavigationService { get; }

    public INavigationViewService NavigationViewService { get; }

    private bool _isBackEnabled;

    public bool IsBackEnabled
    {
        get => _isBackEnabled;
        set => SetProperty(ref _isBackEnabled, value);
    }

    private object? _selected;

    public object? Selected
    {
        get => _selected;
        set => SetProperty(ref _selected, value);
    }

    #endregion

    #region "Constructors"

    public ShellViewModel(INavigationService navigationService, INavigationViewService navigationViewService)
    {
        NavigationService = navigationService;
        // Subscribed in the constructor and never removed, so the handler runs for every
        // navigation for as long as the service holds this view model.
        NavigationService.Navigated += OnNavigated;
        NavigationViewService = navigationViewService;
    }

    #endregion

    #region "Event Handlers"

    private void OnNavigated(object sender, NavigationEventArgs e)
    {
        IsBackEnabled = NavigationService.CanGoBack;

        // The settings item is handled separately, before the general lookup by page type.
        if (e.SourcePageType == typeof(SettingsPage))
        {
            Selected = NavigationViewService.SettingsItem;
            return;
        }

        // If the lookup finds no menu item for the page type, Selected keeps its previous value.
        if (NavigationViewService.GetSelectedItem(e.SourcePageType) is NavigationViewItem selectedItem)
        {
            Selected = selectedItem;
        }
    }

    #endregion
}
