using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Toolkit11.Contracts.Services;
using AlbeNex.LR.Toolkit11.Helpers;
using AlbeNex.LR.Toolkit11.ViewModels;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.Toolkit11.Services;

/// <summary>
/// The shell's navigation pane. Initialize fills it with the Device, Measure, Health and Tools
/// items (each names its view model through NavigationHelper.NavigateTo); invoking an item, or the
/// pane's settings item, navigates to its page.
/// </summary>
internal class NavigationViewService : INavigationViewService
{
    private static readonly (string Content, Symbol Icon, Type ViewModel)[] ShellItems =
    [
        ("Device", Symbol.Home, typeof(DeviceViewModel)),
        ("Measure", Symbol.Target, typeof(MeasureViewModel)),
        ("Health", Symbol.Repair, typeof(HealthViewModel)),
        ("Tools", Symbol.AllApps, typeof(ToolsViewModel)),
    ];

    private readonly INavigationService _navigationService;
    private readonly IPageService _pageService;
    private NavigationView? _navigationView;

    public NavigationViewService(INavigationService navigationService, IPageService pageService)
    {
        _navigationService = navigationService;
        _pageService = pageService;
    }

    public IList<object>? MenuItems => _navigationView?.MenuItems;

    public object? SettingsItem => _navigationView?.SettingsItem;

    public void Initialize(NavigationView navigationView)
    {
        _navigationView = navigationView;
        if (_navigationView.MenuItems.Count == 0)
        {
            foreach (var (content, icon, viewModel) in ShellItems)
            {
                var item = new NavigationViewItem { Content = content, Icon = new SymbolIcon(icon) };
                NavigationHelper.SetNavigateTo(item, viewModel.FullName!);
                _navigationView.MenuItems.Add(item);
            }
        }
        _navigationView.BackRequested += OnBackRequested;
        _navigationView.ItemInvoked += OnItemInvoked;
    }

    public void UnregisterEvents()
    {
        if (_navigationView != null)
        {
            _navigationView.BackRequested -= OnBackRequested;
            _navigationView.ItemInvoked -= OnItemInvoked;
        }
    }

    public NavigationViewItem? GetSelectedItem(Type pageType)
    {
        return _navigationView != null ? GetSelectedItem(_navigationView.MenuItems, pageType) : null;
    }

    private void OnBackRequested(NavigationView sender, NavigationViewBackRequestedEventArgs args) => _navigationService.GoBack();

    private void OnItemInvoked(NavigationView sender, NavigationViewItemInvokedEventArgs args)
    {
        if (args.IsSettingsInvoked)
        {
            _navigationService.NavigateTo(typeof(SettingsViewModel));
        }
        else if (args.InvokedItemContainer is NavigationViewItem selectedItem
                 && NavigationHelper.GetNavigateTo(selectedItem) is { } pageKey
                 && Type.GetType(pageKey) is { } viewModelType)
        {
            _navigationService.NavigateTo(viewModelType);
        }
    }

    private NavigationViewItem? GetSelectedItem(IEnumerable<object> menuItems, Type pageType)
    {
        foreach (var item in menuItems.OfType<NavigationViewItem>())
        {
            if (IsMenuItemForPageType(item, pageType))
                return item;

            var selectedChild = GetSelectedItem(item.MenuItems, pageType);
            if (selectedChild != null)
                return selectedChild;
        }

        return null;
    }

    private bool IsMenuItemForPageType(NavigationViewItem menuItem, Type sourcePageType)
    {
        return NavigationHelper.GetNavigateTo(menuItem) is { } pageKey
               && Type.GetType(pageKey) is { } viewModelType
               && _pageService.GetPageType(viewModelType) == sourcePageType;
    }
}
