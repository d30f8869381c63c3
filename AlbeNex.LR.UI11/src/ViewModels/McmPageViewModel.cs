/*
 * Backs the page that saves, loads and deactivates the scanner model MCM delta held by the
 * controller's compensator, and reports each outcome in a popup through the UI service. Entering
 * and leaving the page call the base class activation and deactivation hooks. The [RelayCommand]
 * attributes generate bindable commands for the three actions.
 */
using System;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.Input;

using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.UI11.ViewModels;

internal partial class McmPageViewModel : ControllerViewModel, INavigationAware
{
    // Private
    private IUiService jq;

    // Public
    public McmPageViewModel(IUiService uiService)
    {
        jq = uiService;
    }

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();
    }

    public void OnNavigatedFrom()
    {
        OnDeactivated();
    }

    [RelayCommand]
    public async Task SaveMcm()
    {
        PickerConfig config = new()
        {
            PreferredLocation = Windows.Storage.Pickers.PickerLocationId.Downloads,
            Filter = new() { ".json" },
            FileName = "McmDelta"
        };
        // An empty path from the save picker ends the command with no file written and no popup
        // shown.
        String path = await jq.SaveFile(config);
        if (path == String.Empty)
            return;

        try
        {
            // When no delta is active, an empty default instance is saved instead, so a file is
            // still written.
            ScannerModelMcmDelta delta = Controller.Compensator.ScannerModelParams.McmDelta ?? new();
            FileIO.Save(path, delta);
            jq.PopupNotification("MCM Saved", "MCM successfully saved.");
        }
        catch (Exception e)
        {
            // Any exception from the save is caught here and its message shown in the popup.
            jq.PopupNotification("MCM Failed to Save", $"MCM failed to save.\n{e.Message}.");
        }

        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task LoadMcm()
    {
        OpenFileDialogOptions options = new()
        {
            Folder = PathHelper.UserRootFolder(),
            Filters = new() { "JSON Files (*.json)|*.json" }
        };
        String path = await jq.OpenFile(options);
        if (path == String.Empty)
            return;

        try
        { 
            // The loaded delta goes straight to the compensator. The log entry and success popup
            // follow only if reading and activating both succeed; otherwise the catch below
            // reports the error.
            ScannerModelMcmDelta? mcmDelta = FileIO.Load<ScannerModelMcmDelta>(path!);
            Controller.Compensator.ActivateMcm(mcmDelta);
            LogManager.GetLogger().Info($"MCM loaded from {path}.");
            jq.PopupNotification("MCM Loaded", "MCM successfully loaded.");
        }
        catch (Exception e)
        {
            jq.PopupNotification("MCM Failed to Load", $"MCM failed to load.\n{e.Message}.");
        }

        await Task.CompletedTask;
    }

    [RelayCommand]
    public void DeactivateMcm()
    {
        // Unlike save and load, this call is not wrapped in a try, so an exception from it skips
        // the popup and propagates.
        Controller.Compensator.DeactivateMcm();
        jq.PopupNotification("MCM Deactivated", "MCM successfully deactivated.");
    }
}
