/*
 * Exposes a command that asks the connected controller to update its factory configs and reports
 * the outcome in an info bar, plus an IsService flag that is true when the current user level is
 * at least Service. The flag is computed when the object is created, again on each navigation to
 * the page, and again whenever the context raises a user-level change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Comm11.RestUtilityClient;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using System;
using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class ConfigCheckerViewModel : ControllerViewModel, INavigationAware
{
    public NmInfoBarViewModel InfoBar { get; } = new NmInfoBarViewModel();
    [ObservableProperty]
    private bool _isService = Context.Instance.CurrentUserLevel >= AlbeNex.LR.Common11.Settings.Config.UserLevel.Service;

    public ConfigCheckerViewModel(IUiService uiService)
    {
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
    }

    public void OnNavigatedTo(object parameter)
    {
        base.OnActivated();
        IsService = Context.Instance.CurrentUserLevel >= AlbeNex.LR.Common11.Settings.Config.UserLevel.Service;
    }

    public void OnNavigatedFrom()
    {
        base.OnDeactivated();
    }

    private void OnUserLevelChanged(object sender, ValueChangedEventArgs<AlbeNex.LR.Common11.Settings.Config.UserLevel> e)
    {
        IsService = Context.Instance.CurrentUserLevel >= AlbeNex.LR.Common11.Settings.Config.UserLevel.Service;
    }

    [RelayCommand]
    private async Task UpdateFactoryConfigs()
    {
        try
        {
            UpdateFactoryConfigResponse response = await Controller.UpdateFactoryConfigAsync(null);
            // A null response is treated like an unsuccessful one.
            if (response is not null && response.Success)
            {
                InfoBar.SetSuccess("Updated factory configs.");
            }
            else
            {
                InfoBar.SetError("Unable to update factory configs.");
            }
        }
        catch (Exception ex)
        {
            InfoBar.SetError("Unable to update factory configs, feature is unavailable.");
            // The exception is handed to Dismiss after the error is shown and is not rethrown, so
            // the command always completes normally.
            ex.Dismiss("Dismissing Exception");
        }
        await Task.CompletedTask;
    }
}
