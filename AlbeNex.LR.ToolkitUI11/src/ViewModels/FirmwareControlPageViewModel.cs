/*
 * Lets the user check, start and stop firmware on a device at a typed IPv4 address through
 * RestUtilityClient, showing the outcome in an info bar and in status text, glyph and colour
 * properties. The target address is taken from the connected controller when there is one,
 * otherwise from the last connection address in user preferences, on navigation and on each
 * Connecting-to-Ready transition. The parsed state lives in the plain field _firmwareStatus, so
 * every writer must raise the dependent property notifications itself. A status reply also records
 * the address and state as last confirmed, so typing that address again restores its state without
 * a new request.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.RestUtilityClient;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class FirmwareControlPageViewModel : ControllerViewModel, INavigationAware
{
    public readonly NmInfoBarViewModel InfoBar = new NmInfoBarViewModel();
    [ObservableProperty]
    private bool _isProduction = Context.Instance.CurrentUserLevel >= AlbeNex.LR.Common11.Settings.Config.UserLevel.Production;
    [ObservableProperty]
    private bool _isDeveloper = Context.Instance.CurrentUserLevel >= AlbeNex.LR.Common11.Settings.Config.UserLevel.Developer;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnableUpdateButton))]
    private string _targetIpAddress;
    public bool EnableUpdateButton
    {
        get
        {
            return IsIdle
                && IsStrictIPv4(TargetIpAddress)
                && IPAddress.TryParse(TargetIpAddress, out IPAddress ipAddress)
                && ipAddress.AddressFamily == AddressFamily.InterNetwork;
        }
    }
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnableUpdateButton))]
    [NotifyPropertyChangedFor(nameof(IsIdle))]
    [NotifyPropertyChangedFor(nameof(ShowUpdateStatus))]
    private bool _isEditing;
    [ObservableProperty]
    private bool _systemConnected;

    /// <summary>
    /// Command IsRunning changes are not tracked by the generated properties, so IsIdle and its
    /// dependents are re-raised through RefreshButtonState from the constructor's subscriptions.
    /// </summary>
    public bool IsIdle => !IsEditing && !UpdateCommand.IsRunning && !StartCommand.IsRunning && !StopCommand.IsRunning;

    /// <summary>
    /// Not an observable property, so each assignment must be followed by
    /// NotifyFirmwareStatusChanged or the equivalent notifications.
    /// </summary>
    private FirmwareStatus _firmwareStatus = FirmwareStatus.Unknown;

    public bool ShowStartButton => _firmwareStatus == FirmwareStatus.Off;
    public bool ShowStopButton => _firmwareStatus == FirmwareStatus.On;
    public bool ShowStartOrStopButton => ShowStartButton || ShowStopButton;
    public bool IsStartOrStopRunning => StartCommand.IsRunning || StopCommand.IsRunning;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowUpdateStatus))]
    private bool _validStatus = false;

    /// <summary>
    /// Address and state from the most recent status reply; OnTargetIpAddressChanged compares the
    /// new target against this address.
    /// </summary>
    private string _lastConfirmedIpAddress = string.Empty;
    private FirmwareStatus _lastConfirmedFirmwareStatus = FirmwareStatus.Unknown;

    public bool ShowUpdateStatus => ValidStatus && IsIdle;
    /// <summary>
    /// Any Unknown state, including after a failed request, shows "Connect" instead of "Update".
    /// </summary>
    public string UpdateButtonText => (_firmwareStatus == FirmwareStatus.Unknown) ? "Connect" : "Update";

    public string StatusText => _firmwareStatus switch
    {
        FirmwareStatus.On => "Firmware is on",
        FirmwareStatus.Off => "Firmware is off",
        FirmwareStatus.Starting or FirmwareStatus.Stopping => "Firmware is busy changing state",
        _ => "Firmware state is unknown"
    };

    public string StatusGlyph => _firmwareStatus switch
    {
        FirmwareStatus.On => "\xEA3B",
        FirmwareStatus.Off => "\xEA39",
        _ => "\xEA3A",
    };

    public SolidColorBrush StatusColor => _firmwareStatus switch
    {
        FirmwareStatus.On => new SolidColorBrush(Microsoft.UI.Colors.Green),
        FirmwareStatus.Off => new SolidColorBrush(Microsoft.UI.Colors.Red),
        _ => new SolidColorBrush(Microsoft.UI.Colors.Orange)
    };

    public FirmwareControlPageViewModel()
    {
        // Setting the target to empty raises OnTargetIpAddressChanged; since the last confirmed
        // address is also empty, the state becomes the last confirmed Unknown and ValidStatus
        // becomes true.
        TargetIpAddress = string.Empty;
        // Each of the three commands re-raises the button-state properties when its IsRunning flag
        // changes.
        UpdateCommand.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(UpdateCommand.IsRunning))
                RefreshButtonState();
        };
        StartCommand.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(StartCommand.IsRunning))
                RefreshButtonState();
        };
        StopCommand.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(StopCommand.IsRunning))
                RefreshButtonState();
        };
    }

    private void UpdateTargetIpAddresses()
    {
        TargetIpAddress = Context.Instance.ApplicationSettings.UserPreferences.LastConnectionAddress;
    }

    private bool TryUseConnectedControllerAddress()
    {
        string connectedAddress = Controller.Address?.ToString();
        // Returns false when disconnected or when the controller has no address, leaving the
        // target unchanged.
        if (!IsConnected || string.IsNullOrWhiteSpace(connectedAddress))
        {
            return false;
        }

        TargetIpAddress = connectedAddress;
        return true;
    }

    private static bool IsStrictIPv4(string s)
    {
        if (string.IsNullOrWhiteSpace(s))
            return false;

        var parts = s.Split('.');
        if (parts.Length != 4)
            return false;

        foreach (var p in parts)
        {
            if (p.Length == 0 || p.Length > 3)
                return false;

            if (!int.TryParse(p, out int val))
                return false;

            if (val < 0 || val > 255)
                return false;
        }

        return true;
    }

    public void OnNavigatedTo(object parameter)
    {
        base.OnActivated();
        // When the connected controller supplied the address, a status request is started at once;
        // Update is called without awaiting, so navigation returns before it completes.
        if (!TryUseConnectedControllerAddress())
        {
            UpdateTargetIpAddresses();
        }
        else
        {
            Update();
        }
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
    }

    public void OnNavigatedFrom()
    {
        base.OnDeactivated();
        Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
    }

    protected override void OnControllerStateChanged(AlbeNex.LR.Comm11.Core.DeviceState oldState, AlbeNex.LR.Comm11.Core.DeviceState newState)
    {
        // Reacts only to the Connecting-to-Ready transition, so the target follows a newly
        // connected controller.
        if (oldState == AlbeNex.LR.Comm11.Core.DeviceState.Connecting &&
            newState == AlbeNex.LR.Comm11.Core.DeviceState.Ready)
        {
            if (!TryUseConnectedControllerAddress())
            {
                UpdateTargetIpAddresses();
            }
            else
            {
                Update();
            }
        }
    }

    private void OnUserLevelChanged(object sender, ValueChangedEventArgs<AlbeNex.LR.Common11.Settings.Config.UserLevel> e)
    {
        IsProduction = Context.Instance.CurrentUserLevel >= AlbeNex.LR.Common11.Settings.Config.UserLevel.Production;
        IsDeveloper = Context.Instance.CurrentUserLevel >= AlbeNex.LR.Common11.Settings.Config.UserLevel.Developer;
    }

    private void UpdateUpdateSuccess(string message)
    {
        LogManager.GetLogger().Info(message);
        InfoBar.SetSuccess(message);
        InfoBar.Detail = null;
    }
    private void UpdateWarning(string message)
    {
        LogManager.GetLogger().Warn(message);
        InfoBar.SetWarning(message);
        InfoBar.Detail = null;
    }

    private void UpdateError(string message, string detail = null)
    {
        // The detail is appended directly after the message, with no separator before "Details: ".
        LogManager.GetLogger().Error(message + (detail != null ? "Details: " + detail : string.Empty));
        InfoBar.SetError(message);
        InfoBar.Detail = detail;
    }

    private async Task UpdateStatus(string successMessage)
    {
        StatusReply status = await RestUtilityClient.Status(TargetIpAddress);
        if (!status.Success)
        {
            _firmwareStatus = FirmwareStatus.Unknown;
            UpdateError("Unable to get status response from device at " + TargetIpAddress + ".");
        }
        else
        {
            // The last whitespace-separated word of the status text is parsed case-insensitively
            // into FirmwareStatus, so a reply ending in "off" yields Off; text ending in
            // whitespace gives an empty word and a warning.
            string receivedStatus = status.Status.Split().LastOrDefault();
            if (string.IsNullOrEmpty(receivedStatus) || !Enum.TryParse(receivedStatus, ignoreCase: true, out _firmwareStatus))
            {
                _firmwareStatus = FirmwareStatus.Unknown;
                UpdateWarning("Received invalid status response from device at " + TargetIpAddress + ".");
            }
            else
            {
                UpdateUpdateSuccess(successMessage);
            }
            // These are recorded whenever a reply arrives, even if its text was unparseable and
            // the state is Unknown.
            _lastConfirmedIpAddress = TargetIpAddress;
            _lastConfirmedFirmwareStatus = _firmwareStatus;
            SystemConnected = true;
        }
    }

    private void NotifyFirmwareStatusChanged()
    {
        // Set true after any attempt, failed or not, because every caller runs this from a finally
        // block.
        ValidStatus = true;
        OnPropertyChanged(nameof(StatusText));
        OnPropertyChanged(nameof(StatusGlyph));
        OnPropertyChanged(nameof(StatusColor));
        OnPropertyChanged(nameof(ShowStartButton));
        OnPropertyChanged(nameof(ShowStopButton));
        OnPropertyChanged(nameof(ShowStartOrStopButton));
        OnPropertyChanged(nameof(UpdateButtonText));
    }

    [RelayCommand]
    private async Task Update()
    {
        // Clearing ValidStatus first hides the status area via ShowUpdateStatus while the request
        // runs.
        InfoBar.Hide();
        ValidStatus = false;
        try
        {
            await UpdateStatus("Updated status for device at " + TargetIpAddress + ".");
        }
        catch (Exception e)
        {
            _firmwareStatus = FirmwareStatus.Unknown;
            UpdateError("Unable to confirm connection to device at " + TargetIpAddress + ".", e.Message);
        }
        finally
        {
            NotifyFirmwareStatusChanged();
        }
    }

    /// <summary>
    /// The Start or Stop reply is not inspected; the follow-up status query decides which message
    /// is shown and the resulting state.
    /// </summary>
    private async Task ChangeFirmwareState(bool start)
    {
        InfoBar.Hide();
        if (start)
        {
            await RestUtilityClient.Start(TargetIpAddress, default);
        }
        else
        {
            await RestUtilityClient.Stop(TargetIpAddress, default);
        }
        await UpdateStatus("Successfully " + (start ? "started" : "stopped") + " device at " + TargetIpAddress);
    }

    [RelayCommand]
    private async Task Start()
    {
        try
        {
            await ChangeFirmwareState(true);
        }
        catch (Exception e)
        {
            _firmwareStatus = FirmwareStatus.Unknown;
            UpdateError("Unable to start device at " + TargetIpAddress + ".", e.Message);
        }
        finally
        {
            NotifyFirmwareStatusChanged();
        }
    }

    [RelayCommand]
    private async Task Stop()
    {
        try
        {
            // If the controller is connected to the device being stopped, it is disconnected
            // before the stop request is sent.
            if (IsConnected && Controller.Address?.ToString() == TargetIpAddress)
            {
                await Controller.DisconnectAsync();
            }
            await ChangeFirmwareState(false);
        }
        catch (Exception e)
        {
            _firmwareStatus = FirmwareStatus.Unknown;
            UpdateError("Unable to stop device at " + TargetIpAddress + ".", e.Message);
        }
        finally
        {
            NotifyFirmwareStatusChanged();
        }
    }

    partial void OnTargetIpAddressChanged(string value)
    {
        // Returning to the last confirmed address restores its state and shows it; any other
        // address resets to Unknown and hides the status until Update succeeds.
        _firmwareStatus = value == _lastConfirmedIpAddress ? _lastConfirmedFirmwareStatus : FirmwareStatus.Unknown;
        ValidStatus = value == _lastConfirmedIpAddress;
        OnPropertyChanged(nameof(StatusText));
        OnPropertyChanged(nameof(StatusGlyph));
        OnPropertyChanged(nameof(StatusColor));
        OnPropertyChanged(nameof(ShowStartButton));
        OnPropertyChanged(nameof(ShowStopButton));
        OnPropertyChanged(nameof(ShowStartOrStopButton));
        OnPropertyChanged(nameof(UpdateButtonText));
    }

    /// <summary>
    /// Invoked whenever a command's IsRunning changes, so enablement and visibility follow command
    /// execution.
    /// </summary>
    private void RefreshButtonState()
    {
        OnPropertyChanged(nameof(IsIdle));
        OnPropertyChanged(nameof(EnableUpdateButton));
        OnPropertyChanged(nameof(ShowUpdateStatus));
        OnPropertyChanged(nameof(IsStartOrStopRunning));
    }
}
