/*
 * Shows and moves the controller's focus stage and keeps its upper limit in step with the firmware
 * settings. The position is read when the controller goes from Connecting to Ready and each time
 * the page is navigated to. The maximum is read then as well, and again whenever the firmware
 * settings report a change to the focus stage limit entry. The commands read the position, move to
 * FocusValue, or step it by IncrementValue before moving. Navigating away unsubscribes the
 * settings handler.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class FocusStagePageViewModel : ControllerViewModel, INavigationAware
{
    private INavigationService _navigationService;

    [ObservableProperty]
    public partial int MinimumValue { get; set; }

    [ObservableProperty]
    public partial int MaximumValue { get; set; }

    /// <summary>
    /// MinimumValue is never assigned here and stays 0, so with the fallback maximum this reads
    /// "[0,150000]".
    /// </summary>
    public string FocusLimits => $"[{MinimumValue},{MaximumValue}]";

    [ObservableProperty]
    public partial int FocusValue { get; set; }

    [ObservableProperty]
    public partial int IncrementValue { get; set; } = 1;

    public FocusStagePageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        // Runs only on the Connecting-to-Ready transition, so the position and limits are read once
        // per new connection rather than on every state change.
        if (newState == DeviceState.Ready && oldState == DeviceState.Connecting)
        {
            SetFocusStageValue();

            InitializeConfigValues();

            if (Controller.FirmwareSettings != null)
            {
                Controller.FirmwareSettings.ConfigEntryChanged += OnFirmwareSettingsChanged;
            }
        }
    }

    #region INavigationAware implementation

    public void OnNavigatedTo(object parameter)
    {
        base.OnActivated();
        InitializeConfigValues();
        SetFocusStageValue();

        if (Controller.FirmwareSettings != null)
        {
            Controller.FirmwareSettings.ConfigEntryChanged += OnFirmwareSettingsChanged;
        }
    }

    public void OnNavigatedFrom()
    {
        base.OnDeactivated();

        if (Controller.FirmwareSettings != null)
        {
            Controller.FirmwareSettings.ConfigEntryChanged -= OnFirmwareSettingsChanged;
        }
    }

    #endregion INavigationAware implementation

    private void OnFirmwareSettingsChanged(object? sender, ConfigEntryChangedEventArgs e)
    {
        // This path must match the one read in InitializeConfigValues, or limit changes will not
        // be picked up.
        if (e.Path != "FirmwareSettings/Axes Limits/Focus Stage")
        {
            return;
        }

        InitializeConfigValues();
    }

    private void InitializeConfigValues()
    {
        // If Controller or FirmwareSettings is null, the null-conditional chain yields null.
        int? max = Controller?.FirmwareSettings?.Root
            .GetDescendantEntry("FirmwareSettings/Axes Limits/Focus Stage")
            .GetValue<int>();
        // In that case the limit falls back to 150000.
        MaximumValue = max ?? 150000;
    }

    private void SetFocusStageValue()
    {
        // When disconnected, FocusValue keeps its previous value.
        if (!Controller.IsConnected)
        {
            return;
        }

        try
        {
            // Reading the position can throw. The exception is logged and dismissed so it does not
            // escape the state-change or navigation handler that called this method.
            var z = Controller.CurrentFocusStagePosition;
            if (LogManager.GetLogger().IsInfoEnabled)
            {
                LogManager.GetLogger().Info($"{nameof(FocusStagePageViewModel)}::{nameof(SetFocusStageValue)}(): {z} in counts.");
            }

            FocusValue = z;

            // The generated setter raises PropertyChanged only when the value differs, so this
            // extra call refreshes bindings even when the position is unchanged.
            OnPropertyChanged(nameof(FocusValue));
        }
        catch (Exception e)
        {
            LogManager.GetLogger().Error(
                $"{nameof(FocusStagePageViewModel)}::{nameof(SetFocusStageValue)}(): {e.Message}");
            ExceptionHelper.Dismiss(e, "Dismissing Exception", LogLevel.Error);
        }
    }

    #region Data Binding

    [RelayCommand]
    public async Task GetPosition()
    {
        if (!Controller.IsConnected)
        {
            return;
        }

        // Unlike SetFocusStageValue, this read has no try/catch, so an exception reaches the
        // command.
        FocusValue = Controller.CurrentFocusStagePosition;

        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task SetPosition()
    {
        if (!Controller.IsConnected)
        {
            return;
        }

        using ILrLock? controllerLock = Controller.TryLock();
        // If another holder has the controller lock, the move is skipped without notice. The lock
        // is disposed when the method returns, after ScanPathAsync has finished.
        if (!controllerLock.IsLocked)
        {
            return;
        }

        LogManager.GetLogger().Info(
            $"{nameof(FocusStagePageViewModel)}::ProcessFocusStageChange(): FocusStage being set to {FocusValue} counts.");

        // The first two coordinates are NaN and only the third carries FocusValue. The counts flag
        // makes that value a count, matching the position read from CurrentFocusStagePosition.
        TrajectoryRequest trajectory = new TrajectoryRequestBuilder(double.NaN, double.NaN, FocusValue)
            .SetRangeInCountsFlag().ToTrajectoryRequest();

        await Controller.ScanPathAsync(trajectory, controllerLock);

        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task StepUp()
    {
        // The new value is not clamped to MinimumValue or MaximumValue. If disconnected,
        // FocusValue still changes but no move is sent. Example: 1000 with an increment of 1
        // becomes 1001.
        FocusValue += IncrementValue;
        await SetPosition();

        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task StepDown()
    {
        // Same as StepUp in reverse. A value of 0 with an increment of 1 becomes -1.
        FocusValue -= IncrementValue;
        await SetPosition();

        await Task.CompletedTask;
    }

    #endregion Data Binding
}
