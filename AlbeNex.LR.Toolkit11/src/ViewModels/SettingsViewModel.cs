/*
 * Backs the settings page. It shows the app name and assembly version, and lets the user pick a
 * theme. The theme is read from the theme selector service at construction, and it is written back
 * through that service only when a different theme is chosen.
 */
using System.Reflection;
using System.Windows.Input;

using CommunityToolkit.Mvvm.Input;

using Microsoft.UI.Xaml;

using AlbeNex.LR.Toolkit11.Contracts.Services;
using AlbeNex.LR.Toolkit11.Helpers;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.Toolkit11.ViewModels;

internal class SettingsViewModel : ControllerViewModel, INavigationAware
{
    private readonly IThemeSelectorService _themeSelectorService;
    private ElementTheme _elementTheme;
    private string _versionDescription = string.Empty;
    private ICommand _switchThemeCommand;

    public ElementTheme ElementTheme { get => _elementTheme; set => SetProperty(ref _elementTheme, value); }

    public string VersionDescription { get => _versionDescription; set => SetProperty(ref _versionDescription, value); }

    public ICommand SwitchThemeCommand
    {
        get
        {
            // Created on first access and reused, so bindings always receive the same command
            // instance.
            _switchThemeCommand ??= new RelayCommand<ElementTheme>(Execute);
            return _switchThemeCommand;
        }
    }

    public SettingsViewModel(IThemeSelectorService themeSelectorService)
    {
        _themeSelectorService = themeSelectorService;
        _elementTheme = _themeSelectorService.Theme;
        // Computed once at construction; the text does not change afterwards.
        VersionDescription = GetVersionDescription();
    }

    private static string GetVersionDescription()
    {
        var appName = "AppDisplayName".GetLocalized();
        var version = Assembly.GetExecutingAssembly().GetName().Version;
        return $"{appName} - {version?.Major}.{version?.Minor}.{version?.Build}.{version?.Revision}";
    }

    public async void OnNavigatedTo(object parameter) 
    { 
        // Activation and deactivation are delegated to the base view model's hooks, paired with
        // navigating to and from the page.
        OnActivated();

        await Task.CompletedTask;
    }

    public void OnNavigatedFrom()
    {
        OnDeactivated();
    }

    private async void Execute(ElementTheme param)
    {
        // Choosing the current theme again does nothing, so the service is not asked to reapply
        // it.
        if (ElementTheme == param)
        {
            return;
        }

        // The property updates before the service call completes, so the bound view reflects the
        // choice immediately.
        ElementTheme = param;
        await _themeSelectorService.SetThemeAsync(param);
    }
}
