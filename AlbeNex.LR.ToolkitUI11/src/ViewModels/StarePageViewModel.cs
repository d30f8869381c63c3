/*
 * Runs a stare recording on the connected controller and shows its progress and statistics.
 * StartRecording builds a StareOperation from the logging flags and window sizes, starts a 250 ms
 * dispatcher timer and awaits the operation. On each tick, change notifications are raised for the
 * read-only status properties, which read directly from the current operation, and its statistics
 * are copied into the four Stats entries. Stopping, leaving the page, disposal and a controller
 * disconnect or error all stop the timer and clear the operation, so the status properties fall
 * back to zero, false or empty values.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;
internal partial class StarePageViewModel : 
    ControllerViewModel, 
    INavigationAware, IDisposable
{
    #region Construction

    public StarePageViewModel(
    )
    {
        // UpdateStats addresses these entries by index, so this order (window range, window
        // quality, total range, total quality) must match it.
        Stats = new ObservableCollection<StareStatsEntry>
        {
            new StareStatsEntry("Window Range", AlbeNex.LR.Common11.Settings.Config.UnitType.Linear),
            new StareStatsEntry("Window Quality", AlbeNex.LR.Common11.Settings.Config.UnitType.None),
            new StareStatsEntry("Total Range", AlbeNex.LR.Common11.Settings.Config.UnitType.Linear),
            new StareStatsEntry("Total Quality", AlbeNex.LR.Common11.Settings.Config.UnitType.None)
        };

        _timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(250)
        };
        _timer.Tick += OnTimer;

        // The saved setting is written through the field, so the setter's range check and its save
        // back to settings are skipped here.
        _windowSize = Context.Instance.ApplicationSettings.Stare.WindowSize;
    }

    #endregion

    #region RelowCommands

    [RelayCommand]
    async Task StartRecording()
    {
        try
        {
            // LogToFile, LogToFileAverage and WindowSize are passed by value at this point, so
            // changing them during a recording does not affect the running operation.
            _stareOperation = new StareOperation(
                Controller!, 
                LogToFile, 
                LogToFileAverage, 
                WindowSize,
                Context.Instance.ApplicationSettings.Stare.FilterWindowSize);
            
            // The timer starts before Stare is awaited so the bound properties refresh while the
            // operation runs.
            _timer.Start();

            await _stareOperation.Stare();
        }
        catch (Exception ex)
        {
            // On failure the operation is disposed and cleared, so IsRecording and
            // CanStartRecording report idle again.
            _stareOperation?.Dispose();
            _stareOperation = null;
            ExceptionHelper.Dismiss(ex, $"Error starting stare recording", Common11.LogLevel.Error);
        }
        // This runs once Stare returns or fails, refreshing whether recording can be started.
        OnPropertyChanged(nameof(CanStartRecording));
    }

    [RelayCommand]
    void StopRecording()
    {
        _timer.Stop();
        // The operation is stopped before its reference is cleared; afterwards the bound
        // properties return their defaults.
        _stareOperation?.Stop();
        _stareOperation = null;
        OnPropertyChanged(nameof(CanStartRecording));
        OnPropertyChanged(nameof(IsRecording));
    }

    [RelayCommand]
    void ResetStats()
    {
        // Both resets do nothing when no operation exists; UpdateStats then pushes the current
        // values, or null, into the entries.
        _stareOperation?.ResetTotalStats();
        _stareOperation?.ResetWindowStats();
        UpdateStats();
    }

    [RelayCommand]
    void OpenLogFolder()
    {
        try
        {
            var process = new System.Diagnostics.Process();
            process.StartInfo.FileName = "explorer.exe";
            // A null Controller or a failed process start ends up in the catch block and is
            // reported, not thrown.
            process.StartInfo.Arguments = Common11.Utils.PathHelper.MeasurementsFolder(Controller!.HostName);
            process.Start();
        }
        catch (Exception ex)
        {
            ExceptionHelper.Dismiss(ex, $"Unable to open measurements log folder: {ex.Message}", Common11.LogLevel.Error);
        }
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// The polled properties raise no change notifications of their own, so the timer raises them
    /// every 250 ms.
    /// </summary>
    void OnTimer(object? sender, object e)
    {
        OnPropertyChanged(nameof(CanStartRecording));
        OnPropertyChanged(nameof(IsRecording));
        OnPropertyChanged(nameof(NumPointsRecorded));
        OnPropertyChanged(nameof(LogFileSize));
        OnPropertyChanged(nameof(ElapsedTimeStr));
        OnPropertyChanged(nameof(LogFileFull));

        UpdateStats();
    }

    void UpdateStats()
    {
        // When no operation exists, each entry is given null.
        Stats![0].CopyFrom(_stareOperation?.WindowRangeStats);
        Stats![1].CopyFrom(_stareOperation?.WindowQualityStats);
        Stats![2].CopyFrom(_stareOperation?.TotalRangeStats);
        Stats![3].CopyFrom(_stareOperation?.TotalQualityStats);
    }

    #endregion

    #region INavigationAware Implementation

    public async void OnNavigatedTo(object parameter)
    {
        // Called when navigating to our page
        OnActivated();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Leaving the page ends any running recording before deactivation.
    /// </summary>
    public void OnNavigatedFrom()
    {
        // Called when leaving page
        StopRecording();
        OnDeactivated();
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
        StopRecording();
    }

    #endregion

    #region ViewModel implementation

    /// <summary>
    /// Get the number of points recorded
    /// </summary>
    public int NumPointsRecorded => _stareOperation?.NumPointsLogged ?? 0;

    /// <summary>
    /// Get the log file size
    /// </summary>
    public string LogFileSize
    {
        get
        {
            var bytes = _stareOperation?.NumBytesLogged ?? 0;

            // The thresholds are inclusive: 1024 gives "1024 bytes", 1536 gives "1.500 kb", and
            // 3145728 gives "3.000 Mb".
            var result = bytes switch
            {
                <= 1024 => $"{bytes} bytes",
                <= 1024 * 1024 => $"{bytes / 1024.0:F3} kb",
                <= 1024 * 1024 * 1024 => $"{bytes / 1048576.0:F3} Mb",
                _ => $"{bytes / 1073741824.0:F3} Gb"
            };

            return result;
        }
    }

    /// <summary>
    /// Get the elapsed time
    /// </summary>
    public TimeSpan ElapsedTime => _stareOperation?.ElapsedTime ?? TimeSpan.Zero;

    /// <summary>
    /// Get whether recording can be started
    /// </summary>
    public bool CanStartRecording => IsConnected && !IsRecording;

    /// <summary>
    /// Get whether recording is in progress
    /// </summary>
    public bool IsRecording => _stareOperation?.IsRunning ?? false;

    #endregion

    #region Not bound ViewModel properties

    /// <summary>
    /// Get/set whether logging should be done
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(LogFileFull))]
    bool logToFile;

    /// <summary>
    /// Get/set whether only average measurements should be logged
    /// </summary>
    [ObservableProperty]
    bool logToFileAverage;

    /// <summary>
    /// Get the statistics
    /// </summary>
    [ObservableProperty]
    ObservableCollection<StareStatsEntry>? stats;

    private int _windowSize;
    /// <summary>
    /// The averaging window size
    /// </summary>
    public int WindowSize
    {
        get => _windowSize;
        set
        {
            // Values outside 1 to 10000 throw instead of being clamped.
            if (value < 1 || value > 10000)
                throw new ArgumentOutOfRangeException(nameof(value), @"Window size must be between 1 and 10000.");

            // The setting is saved only when the value actually changes.
            if (SetProperty(ref _windowSize, value))
                Context.Instance.ApplicationSettings.Stare.WindowSize = value;
        }
    }

    /// <summary>
    /// Get whether the log file is full
    /// </summary>
    public bool LogFileFull => _stareOperation?.LogFileFull ?? false;

    /// <summary>
    /// Get the elapsed time as text
    /// </summary>
    public string ElapsedTimeStr => $"{Math.Floor(ElapsedTime.TotalHours)}h {ElapsedTime.Minutes}m {ElapsedTime.Seconds}s";

    #endregion

    #region IController events

    /// <summary>
    /// Any state change refreshes CanStartRecording, which depends on IsConnected; a disconnect or
    /// error also stops an active recording.
    /// </summary>
    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        // CanRecord / IsConnected
        OnPropertyChanged(nameof(CanStartRecording));

        if (newState == DeviceState.Disconnected || newState == DeviceState.Error)
        {
            StopRecording();
        }
    }

    #endregion

    #region Data members

    StareOperation? _stareOperation;
    readonly DispatcherTimer _timer;

    #endregion
}
