using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Context = AlbeNex.LR.Comm11.Context;
using Microsoft.UI.Xaml.Data;
using Windows.UI.Text;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.UI11.Utils;
using Windows.UI.Popups;

namespace AlbeNex.LR.UI11.ViewModels;

/// <summary>
///     ViewModel for a single environment sensor, exposing its current value
///     and its state relative to the warning and operating limits.
/// </summary>
internal partial class SensorVM : ObservableObject
{
    public SensorVM(string key, string name, UnitType ut, double value, DateTime updateTime, string warningThreshold, string operatingSpec)
    {
        Key = key;
        Name = name;
        Units = ut;
        Value = value;
        UpdateTime = updateTime;

        WarningThreshold = warningThreshold;
        OperatingSpec = operatingSpec;
    }

    public string Key { get; }

    public string Name { get; }

    /// <summary>
    /// Generated property raises change notification so bound values update each tick; State is
    /// notified along with it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(State))]
    private double value;

    public DateTime UpdateTime { get; set; }

    public UnitType Units { get; }

    private bool Warning
    {
        // Value is kept in system units and the limit strings are in system units too, so both are
        // converted to user units before comparison; true when the value fails the warning limits.
        get => !ValidationHelper.TryValidateValue(
            UnitsHelper.SystemToUserUnits(Units, Value),
            UnitsHelper.FormatSystemToUserLimits(Units, WarningThreshold),
            out _
        );
    }

    private bool OutsideOperating
    {
        get => !ValidationHelper.TryValidateValue(
            UnitsHelper.SystemToUserUnits(Units, Value),
            UnitsHelper.FormatSystemToUserLimits(Units, OperatingSpec),
            out _
        );
    }

    public SensorState State
    {
        get
        {
            // Checked before Warning so a value outside the operating spec reports Critical even
            // though it also breaks the warning threshold.
            if (OutsideOperating) return SensorState.Critical;
            if (Warning) return SensorState.Warning;

            return SensorState.Normal;
        }
    }

    private string WarningThreshold { get; }

    private string OperatingSpec { get; }
}

/// <summary>
///     ViewModel that backs the Environment page, and exposes observable
///     properties for binding and view-callable commands for the page.
/// </summary>
internal partial class EnvironmentPageViewModel : ControllerViewModel, INavigationAware
{
    /// <summary>
    ///     Timer instance that is used to update the sensor values
    /// </summary>
    private readonly DispatcherTimer _timer = new()
    {
        Interval = TimeSpan.FromSeconds(1)
    };

    /// <summary>
    ///     Initializes a new instance of the EnvironmentPageViewModel class.
    /// </summary>
    public EnvironmentPageViewModel(INavigationService navigationService)
    {
    }

    /// <summary>
    ///     Gets an observable collection of sensor view models to be displayed.
    /// </summary>
    public ObservableCollection<SensorVM> SensorList { get; } = [];

    [ObservableProperty]
    private bool showHygroClipConnectedWarning;

    /// <summary>
    ///     Last known connection state of the controller.
    /// </summary>
    private bool _connected = false;

    /// <summary>
    ///     Invoked immediately after the component has navigated to a page.
    /// </summary>
    /// <param name="parameter">Navigation parameters.</param>
    public void OnNavigatedTo(object parameter)
    {
        OnActivated();

        // Unsubscribed in OnNavigatedFrom; without that, each visit would add another handler and
        // updates would repeat per tick.
        _timer.Tick += UpdateEnvironment;
        // Rebuilt on every visit so the list matches the current user level and connection.
        RefreshSensorList();
        if (Controller.IsConnected)
            _timer.Start();
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
    }

    /// <summary>
    ///     Invoked immediately before the component navigates to another page.
    /// </summary>
    public void OnNavigatedFrom()
    {
        Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
        _timer.Tick -= UpdateEnvironment;
        _timer.Stop();

        OnDeactivated();
    }

    private void OnUserLevelChanged(object sender, ValueChangedEventArgs<UserLevel> e)
    {
        RefreshSensorList();
    }

    private void UpdateEnvironment(object? source, object? args)
    {
        // Guards ticks that fire between a disconnect and the timer being stopped.
        if (!Controller.IsConnected) return;

        foreach (var sensor in SensorList)
        {
            sensor.Value = Controller.Environment.GetCurrentSensorValue(sensor.Key);
            sensor.UpdateTime = Controller.Environment.GetCurrentSensorUpdateTime(sensor.Key);
        }

        var wasConnected = Controller.Environment.GetCurrentSensorValue("HygroClip Connected");
        // A non-finite reading is treated as unknown and shows no warning; only an exact 0 raises
        // it.
        ShowHygroClipConnectedWarning = double.IsFinite(wasConnected) && wasConnected == 0;
    }

    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        // Only a change in connection matters here; other state transitions leave the list and
        // timer as they are.
        if (Controller.IsConnected == _connected)
            return;

        // Stopping right away keeps ticks from reading sensors after disconnect while the queued
        // refresh is still pending.
        if (!Controller.IsConnected)
        {
            _timer.Stop();
        }

        // The state change may arrive off the UI thread, so the collection rebuild and timer start
        // are marshalled to the dispatcher.
        DispatcherQueue?.TryEnqueue(() =>
        {
            RefreshSensorList();
            if (Controller.IsConnected)
                _timer.Start();
        });

        // Recorded immediately so a repeated notification before the queued refresh runs is
        // ignored.
        _connected = Controller.IsConnected;
    }

    private void RefreshSensorList()
    {
        SensorList.Clear();
        ShowHygroClipConnectedWarning = false;

        if (!Controller.IsConnected)
        {
            return;
        }

        foreach (var (key, sensor) in Controller.Environment.SensorDescriptions)
        {
            // Skip sensors not displayable for current user level
            if (Context.Instance.CurrentUserLevel < sensor.DisplayLevel) continue;

            // This entry is a connection flag rather than a measurement, so it drives the warning
            // banner instead of appearing in the list.
            if (key == "HygroClip Connected")
                continue;

            SensorList.Add(new SensorVM(key, sensor.Name, sensor.Units, Controller.Environment.GetCurrentSensorValue(key),
                Controller.Environment.GetCurrentSensorUpdateTime(key), sensor.WarningThreshold, sensor.OperatingSpec));
        }

        // Only reached when connected, which keeps the flag in step with the list after navigation
        // or a user level change.
        _connected = true;
    }
}
