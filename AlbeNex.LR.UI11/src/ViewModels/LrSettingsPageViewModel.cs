/*
 * Hosts the settings page: builds one settings view model over four combined config roots and
 * forwards navigation and controller state changes to it. Application settings are saved when the
 * page is left.
 */
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.UI11.ViewModels;

/// <summary>
/// A view model for the settings page
/// </summary>
internal class LrSettingsPageViewModel : ControllerViewModel, INavigationAware
{
    internal LrSettingsViewModel SettingsVM { get; set; }

    public LrSettingsPageViewModel(INavigationService navigationService)
    {
        SettingsVM = new(NamedConfigNode.ApplicationSettings | NamedConfigNode.FirmwareSettings | NamedConfigNode.DesktopSettings | NamedConfigNode.ScannerInfo);
    }

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();
        SettingsVM.OnNavigatedTo(parameter);
    }

    public void OnNavigatedFrom()
    {
        //
        // Must save the settings to disk.
        //
        Context.Instance.SaveApplicationSettings(false);

        SettingsVM.OnNavigatedFrom();
        OnDeactivated();
    }

    protected override void OnControllerStateChanged(Comm11.Core.DeviceState oldState, Comm11.Core.DeviceState newState)
    {
        SettingsVM.OnParentStateChanged(oldState, newState);
    }
}
