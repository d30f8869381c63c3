/*
 * Shows live device readings and environment temperatures as two lists of named entries. The
 * device type chooses which entry names apply, as '|'-separated lists. RebuildEntries turns those
 * lists into entry objects and subscribes to position and environment events. Each event schedules
 * a refresh of its list on the dispatcher. OnNavigatedTo must run before any of this is live: it
 * activates the base, builds the entries, fills their values and starts watching for device type
 * changes. OnNavigatedFrom removes all three subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using CommunityToolkit.WinUI;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.UI11.ViewModels;

internal partial class SystemStatusControlViewModel: ControllerViewModel, INavigationAware
{
    [ObservableProperty]
    private string _deviceEntryList;

    [ObservableProperty]
    private string _envEntryList;

    public ObservableCollection<SystemStatusEntryViewModel> DeviceEntries { get; } = [];

    public ObservableCollection<SystemStatusEntryViewModel> EnvEntries { get; } = [];

    public SystemStatusControlViewModel()
    {
        // The shown set depends on the device type read at construction; later type changes
        // re-derive these lists for the new type before rebuilding.
        DeriveEntryLists();
    }

    /// <summary>
    /// For example, a DepthProbe gets Range and Intensity plus its two module temperatures, and any
    /// other type gets Azimuth, Elevation, Range, Intensity, Air Temp and Head Temp.
    /// </summary>
    private void DeriveEntryLists()
    {
        DeviceEntryList = SystemType == DeviceType.DepthProbe ? "Range|Intensity" : "Azimuth|Elevation|Range|Intensity";
        EnvEntryList = SystemType == DeviceType.DepthProbe ? "LRM Module Temp|LRM Driver Board Temp" : "Air Temp|Head Temp";
    }

    private DeviceType SystemType => Controller.FirmwareSettings.Properties.DeviceType;

    /// <summary>
    /// Removing the handlers before adding them again means a repeated rebuild never leaves a
    /// handler subscribed twice. That would happen on every device type change.
    /// </summary>
    private void RebuildEntries()
    {
        DeviceEntries.Clear();
        EnvEntries.Clear();

        Controller.OnPositionChanged -= Controller_OnPositionChanged;
        Controller.Environment.OnEnvironmentValueChanged -= Controller_OnEnvironmentChanged;

        UpdateEntryList(DeviceEntryList, DeviceEntries);
        UpdateEntryList(EnvEntryList, EnvEntries);

        Controller.OnPositionChanged += Controller_OnPositionChanged;
        Controller.Environment.OnEnvironmentValueChanged += Controller_OnEnvironmentChanged;
    }

    private static void UpdateEntryList(string entryList, ObservableCollection<SystemStatusEntryViewModel> entries)
    {
        // Trims names and drops empty pieces. So "Range| |Intensity" gives exactly two entries, in
        // list order.
        string[] entryArray = entryList.Split('|', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        foreach (string entry in entryArray)
        {
            switch (entry)
            {
                case "Azimuth":
                case "Elevation":
                    // Every entry starts at NaN until UpdateEntryValues gives it a real reading.
                    entries.Add(new SystemStatusEntryViewModel(entry, UnitType.Angular, double.NaN));
                    break;
                case "Range":
                    entries.Add(new SystemStatusEntryViewModel(entry, UnitType.Linear, double.NaN));
                    break;
                case "Intensity":
                case "Focus Stage":
                    entries.Add(new SystemStatusEntryViewModel(entry, UnitType.None, double.NaN));
                    break;
                case "Head Temp":
                case "Air Temp":
                case "LRM Module Temp":
                case "LRM Driver Board Temp":
                    entries.Add(new SystemStatusEntryViewModel(entry, UnitType.Temperature, double.NaN));
                    break;
                default:
                    // Unknown names are logged and skipped, so a bad name leaves that list shorter
                    // but still works.
                    LogManager.GetLogger().Warn($"SystemStatusControl encountered unknown entry request: {entry}. Skipping");
                    break;
            }
        }
    }

    private void Controller_OnPositionChanged(object sender, EventArgs e)
    {
        // The event may be raised off the UI thread, so the refresh is queued on the dispatcher.
        // If DispatcherQueue is null, the refresh is skipped.
        DispatcherQueue?.EnqueueAsync(() => UpdateEntryValues(DeviceEntries));
    }

    private void Controller_OnEnvironmentChanged(object sender, KeyValueEventArgs<string, double> e)
    {
        // Any single sensor change refreshes every environment entry, not only the one named in
        // the event arguments.
        DispatcherQueue?.EnqueueAsync(() => UpdateEntryValues(EnvEntries));
    }

    private void UpdateEntryValues(ObservableCollection<SystemStatusEntryViewModel> entries)
    {
        foreach (var entry in entries)
        {
            // Each name maps to a controller field or to a fixed sensor key. Any name not listed
            // here gets NaN.
            entry.Value = entry.Name switch
            {
                "Azimuth" => Controller.CurrentPosition.Az,
                "Elevation" => Controller.CurrentPosition.El,
                "Range" => Controller.CurrentPosition.Range,
                "Intensity" => Controller.CurrentPosition.Quality,
                "Focus Stage" => Controller.CurrentFocusStagePosition,
                "LRM Module Temp" => Controller.Environment.GetCurrentSensorValue("iCSM_module_temp_c"),
                "LRM Driver Board Temp" => Controller.Environment.GetCurrentSensorValue("iCSM_driver_brd_temp_c"),
                "Air Temp" => Controller.Environment.GetCurrentSensorValue("Temperature"),
                "Head Temp" => Controller.Environment.GetCurrentSensorValue("Head"),
                _ => double.NaN
            };
        }
    }

    protected override void OnControllerStateChanged(Comm11.Core.DeviceState oldState, Comm11.Core.DeviceState newState)
    {
        // A state change can make earlier readings stale, so both lists are read again directly.
        // This call is not queued on the dispatcher.
        UpdateEntryValues(DeviceEntries);
        UpdateEntryValues(EnvEntries);
    }

    public async void OnNavigatedTo(object parameter)
    {
        try
        {
            // The base must be activated first, so Controller is ready before the entries read it.
            OnActivated();
            RebuildEntries();
            UpdateEntryValues(DeviceEntries);
            UpdateEntryValues(EnvEntries);
            Controller.FirmwareSettings.ConfigEntryChanged += OnConfigEntryChanged;
            await System.Threading.Tasks.Task.CompletedTask;
        }
        catch (Exception ex)
        {
            // The await only makes the method async. Any exception is passed to Dismiss with its
            // message, so navigation goes on.
            ex.Dismiss($"Error occurred in OnNavigatedTo: {ex.Message}");
        }
    }

    /// <summary>
    /// Only a device type change rebuilds, since it alters which entries apply; the lists
    /// are re-derived for the new type first.
    /// </summary>
    private void OnConfigEntryChanged(object sender, ConfigEntryChangedEventArgs e)
    {
        if (e.Path.Contains("Device Type"))
        {
            DeriveEntryLists();
            RebuildEntries();
        }
    }

    public void OnNavigatedFrom()
    {
        // Undoes every subscription made in OnNavigatedTo and RebuildEntries before the base is
        // deactivated, so no handler fires for a page that has been left.
        Controller.FirmwareSettings.ConfigEntryChanged -= OnConfigEntryChanged;
        Controller.OnPositionChanged -= Controller_OnPositionChanged;
        Controller.Environment.OnEnvironmentValueChanged -= Controller_OnEnvironmentChanged;
        OnDeactivated();
    }
}
