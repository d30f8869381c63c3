/*
 * Keeps three enable flags (azimuth, elevation, range) on a page in step with a device controller.
 * The flags change from four sources: disconnects clear them all; health codes 50002–50004 clear
 * or restore one flag each; a property read of AzEnabled, ElEnabled and FsEnabled runs on
 * navigation and after the device leaves Busy; and the relay commands write those properties. Each
 * command sets its flag from the value in the controller's response, not from the value it
 * requested. Activation and deactivation follow page navigation.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

internal partial class AmpControlPageViewModel : ControllerViewModel, INavigationAware
{
    private readonly INavigationService _navigationService;

    /// <summary>
    /// The toolkit generator turns this field and the two below into observable properties, such as
    /// AzimuthEnabled, which raise change notifications when set.
    /// </summary>
    [ObservableProperty]
    private bool azimuthEnabled;

    [ObservableProperty]
    private bool elevationEnabled;

    [ObservableProperty]
    private bool rangeEnabled;

    public AmpControlPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        switch (newState)
        {
            // Clears every flag so the page shows nothing enabled while no device is connected;
            // states other than Disconnected and Ready change nothing here.
            case DeviceState.Disconnected:
                AzimuthEnabled = false;
                ElevationEnabled = false;
                RangeEnabled = false;
                break;

            case DeviceState.Ready:
                // Only a return from Busy triggers a re-read. Other moves to Ready leave the
                // flags as they were.
                if (oldState == DeviceState.Busy)
                {
                    // The returned task is not awaited, so this handler returns at once and the
                    // flags change later, when ApplyAmpProperties runs.
                    this.GetAmpPropertiesAsync();
                }
                break;
        }
    }

    protected override void OnHealthCodeAdded(int code, string description, bool isError)
    {
        // Each of the three codes clears only its own flag; any other code is ignored, so an
        // unrelated health code leaves all flags untouched.
        switch (code)
        {
            case 50002:
                AzimuthEnabled = false;
                break;

            case 50003:
                ElevationEnabled = false;
                break;

            case 50004:
                RangeEnabled = false;
                break;
        }
    }

    protected override void OnHealthCodeRemoved(int code, string description, bool isError)
    {
        // Removing a code sets its flag to true directly, with no property read from the device.
        switch (code)
        {
            case 50002:
                AzimuthEnabled = true;
                break;

            case 50003:
                ElevationEnabled = true;
                break;

            case 50004:
                RangeEnabled = true;
                break;
        }
    }

    public void OnNavigatedTo(object parameter)
    {
        this.OnActivated();
        // The read runs only when the device is connected and available; otherwise the flags keep
        // their last values, for example all false after a disconnect.
        if (IsConnected && IsAvailable)
        {
            this.GetAmpPropertiesAsync();
        }
    }

    public void OnNavigatedFrom()
    {
        this.OnDeactivated();
    }

    private async Task GetAmpPropertiesAsync()
    {
        var propertyResponse = await Controller.GetPropertyAsync(new(["AzEnabled", "ElEnabled", "FsEnabled"]), null);
        // The await may resume off the UI thread, so the update is queued to the dispatcher there;
        // with no dispatcher, or already on its thread, it applies at once.
        if (DispatcherQueue is not null && !DispatcherQueue.HasThreadAccess)
        {
            DispatcherQueue.TryEnqueue(() =>
            {
                ApplyAmpProperties(propertyResponse);
            });
        }
        else
        {
            ApplyAmpProperties(propertyResponse);
        }
    }

    private void ApplyAmpProperties(Comm11.Messaging.GetPropertyResponse propertyResponse)
    {
        AzimuthEnabled = propertyResponse.GetValue<bool>("AzEnabled");
        ElevationEnabled = propertyResponse.GetValue<bool>("ElEnabled");
        RangeEnabled = propertyResponse.GetValue<bool>("FsEnabled");
        // Raises a change notification for IsAvailable, so bindings that depend on it re-evaluate
        // after the three flags are replaced.
        OnPropertyChanged(nameof(IsAvailable));
    }

    [RelayCommand]
    public async Task SetAzOn()
    {
        // The flag takes the AzEnabled value from the response, so it reads true only if the
        // response reports true.
        AzimuthEnabled = (await Controller.SetPropertyAsync(new("AzEnabled", true))).GetValue<bool>("AzEnabled");
    }

    [RelayCommand]
    public async Task SetAzOff()
    {
        AzimuthEnabled = (await Controller.SetPropertyAsync(new("AzEnabled", false))).GetValue<bool>("AzEnabled");
    }

    [RelayCommand]
    public async Task SetElOn()
    {
        ElevationEnabled = (await Controller.SetPropertyAsync(new("ElEnabled", true))).GetValue<bool>("ElEnabled");
    }

    [RelayCommand]
    public async Task SetElOff()
    {
        ElevationEnabled = (await Controller.SetPropertyAsync(new("ElEnabled", false))).GetValue<bool>("ElEnabled");
    }

    [RelayCommand]
    public async Task SetRangeOn()
    {
        RangeEnabled = (await Controller.SetPropertyAsync(new("FsEnabled", true))).GetValue<bool>("FsEnabled");
    }

    [RelayCommand]
    public async Task SetRangeOff()
    {
        RangeEnabled = (await Controller.SetPropertyAsync(new("FsEnabled", false))).GetValue<bool>("FsEnabled");
    }

    [RelayCommand]
    public async Task EnableAll()
    {
        var propertyDictionary = new Dictionary<string, object>
        {
            { "AzEnabled", true },
            { "ElEnabled", true },
            { "FsEnabled", true }
        };
        // One request writes all three keys, and each flag is then set from its own key in that
        // single response.
        var propertyResponse = await Controller.SetPropertyAsync(new(propertyDictionary));
        AzimuthEnabled = propertyResponse.GetValue<bool>("AzEnabled");
        ElevationEnabled = propertyResponse.GetValue<bool>("ElEnabled");
        RangeEnabled = propertyResponse.GetValue<bool>("FsEnabled");
    }

    [RelayCommand]
    public async Task DisableAll()
    {
        var propertyDictionary = new Dictionary<string, object>
        {
            { "AzEnabled", false },
            { "ElEnabled", false },
            { "FsEnabled", false }
        };
        var propertyResponse = await Controller.SetPropertyAsync(new(propertyDictionary));
        AzimuthEnabled = propertyResponse.GetValue<bool>("AzEnabled");
        ElevationEnabled = propertyResponse.GetValue<bool>("ElEnabled");
        RangeEnabled = propertyResponse.GetValue<bool>("FsEnabled");
    }
}
