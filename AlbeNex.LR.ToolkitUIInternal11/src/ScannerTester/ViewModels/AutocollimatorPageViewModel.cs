/*
 * Connects to an autocollimator (a hardware unit or a simulator), shows its live X/Y readings as a
 * chart, and saves chart snapshots. Readings arrive as model events and are marshalled onto the
 * dispatcher queue. Each one is appended to a 20-second rolling buffer, and the display lists are
 * then sliced from that buffer using HistorySeconds. Setting IsAcConnected is what actually
 * connects or disconnects the model, and the property is then written back from the model's real
 * state. Model events are handled only between OnNavigatedTo and OnNavigatedFrom, and while
 * DispatcherQueue is null the handlers drop their work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

internal partial class AutocollimatorPageViewModel : ObservableObject, INavigationAware
{
    private readonly AutocollimatorModel _model;
    private readonly PmaSessionService _sessionService;

    /// <summary>
    /// The field keyword makes the command lazily created on first access and reused afterwards.
    /// </summary>
    public ICommand ResetAcChartCommand => field ??= new RelayCommand(OnResetAcChart);
    /// <summary>
    /// Carries the full target path of the PNG; this class writes no file itself, so any saving is
    /// left to subscribers.
    /// </summary>
    public event EventHandler<string>? QuickSaveRequested;
    public ICommand QuickSaveCommand => field ??= new RelayCommand(OnQuickSave);

    public DispatcherQueue? DispatcherQueue { get; set; }

    public StatusMessageControlViewModel StatusMessages { get; } = new StatusMessageControlViewModel();

    // --- Configuration ---------------------------------------------------

    [ObservableProperty]
    public partial bool IsAcElcomat { get; set; } = true;

    [ObservableProperty]
    public partial string AcErrorMessage { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string[] AvailablePorts { get; set; } = [];

    [ObservableProperty]
    public partial string SelectedPort { get; set; } = string.Empty;

    /// <summary>
    /// Not display-only: a change runs OnIsAcConnectedChanged, which connects or disconnects the
    /// model.
    /// </summary>
    [ObservableProperty]
    public partial bool IsAcConnected { get; set; } = false;

    // --- Live reading ----------------------------------------------------

    [ObservableProperty]
    public partial double AcX { get; set; } = double.NaN;

    [ObservableProperty]
    public partial double AcY { get; set; } = double.NaN;

    // Incremented to force chart refresh.
    public int UpdateCounter { get; private set; } = 0;

    // --- Chart configuration ---------------------------------------------

    [ObservableProperty]
    public partial int PlotTypeIndex { get; set; } = 1; // 0 = Time Series, 1 = XY

    /// <summary>
    /// Convenience property, true when time-series plot is selected.
    /// </summary>
    public bool IsTimeSeriesPlot => PlotTypeIndex == 0;

    /// <summary>
    /// Width of the displayed window; values above BufferMaxSeconds cannot show more than the 20
    /// seconds kept in the buffer.
    /// </summary>
    [ObservableProperty]
    public partial double HistorySeconds { get; set; } = 5.0;

    // --- Display data ----------------------------------------------------

    [ObservableProperty]
    public partial List<double> XValues { get; set; } = new();

    [ObservableProperty]
    public partial List<double> YValues { get; set; } = new();

    [ObservableProperty]
    public partial List<double> TValues { get; set; } = new();

    // 20-second rolling buffer (always kept, display is derived)
    private readonly List<double> _allX = new();
    /// <summary>
    /// _allX, _allY and _allDt are parallel lists where index i is the same reading, so every add
    /// and remove must touch all three alike.
    /// </summary>
    private readonly List<double> _allY = new();
    private readonly List<DateTime> _allDt = new();

    private const double BufferMaxSeconds = 20.0;

    // -------------------------------------------------------------------

    public AutocollimatorPageViewModel(AutocollimatorModel model, PmaSessionService sessionService)
    {
        _model = model;
        _sessionService = sessionService;
        AvailablePorts = model.AvailablePorts;
        // Falls back to an empty string when no ports exist.
        SelectedPort = AvailablePorts.FirstOrDefault() ?? string.Empty;
    }

    private void OnResetAcChart()
    {
        _allX.Clear();
        _allY.Clear();
        _allDt.Clear();
        // The display lists are cleared in place, so their references do not change and
        // UpdateCounter is bumped to make the chart notice.
        XValues.Clear();
        YValues.Clear();
        TValues.Clear();
        UpdateCounter++;
    }

    private void OnQuickSave()
    {
        // HostName is null when no controller is focused, and that null is passed to GetLogFolder
        // unchanged.
        var ccs = Host.Services.GetRequiredService<IControllerMonitorService>();
        string? controller = ccs.FocusedController?.HostName;
        string dir = _sessionService.GetLogFolder(controller);
        // The name only goes down to the second, so two saves within the same second get the same
        // name.
        string filename = $"AC_Snapshot_{DateTime.Now:yyyyMMdd_HHmmss}.png";
        string target = System.IO.Path.Combine(dir, filename);

        QuickSaveRequested?.Invoke(this, target);

        // Peak-to-peak over the currently displayed window, not the whole buffer; for example X
        // values 1.2, 0.8 and 1.5 give 0.7. An empty list gives 0.
        double rangeX = XValues.Count > 0 ? XValues.Max() - XValues.Min() : 0.0;
        double rangeY = YValues.Count > 0 ? YValues.Max() - YValues.Min() : 0.0;
        _sessionService.AddA1A3Snapshot(filename, rangeX, rangeY);

        StatusMessages.Add(new StatusMessage($"Saved chart snapshot: {filename}", "Device", LogLevel.Info));
    }

    private void RebuildDisplayData()
    {
        if (_allDt.Count == 0)
        {
            XValues.Clear();
            YValues.Clear();
            TValues.Clear();
            return;
        }

        DateTime cutoff = DateTime.Now.AddSeconds(-HistorySeconds);
        int startIdx = 0;

        // Stops at Count - 1, so the newest reading is always shown even if it is older than the
        // cutoff. With HistorySeconds 5 and readings 7, 6, 3 and 1 seconds old, startIdx ends at
        // 2.
        while (startIdx < _allDt.Count - 1 && _allDt[startIdx] < cutoff)
        {
            startIdx++;
        }

        XValues.Clear();
        XValues.AddRange(_allX.Skip(startIdx));

        YValues.Clear();
        YValues.AddRange(_allY.Skip(startIdx));

        TValues.Clear();
        var displayedDt = _allDt.Skip(startIdx).ToList();
        DateTime mostRecent = displayedDt.Last();
        // Times are relative to the newest sample, which sits at 0; a sample 3 seconds older plots
        // at -3.
        TValues.AddRange(displayedDt.Select(d => -(mostRecent - d).TotalSeconds));
    }

    private void OnReadingReceived(object? sender, AutocollimatorReading reading)
    {
        // Marshal to the UI thread for ObservableProperty updates.
        DispatcherQueue?.TryEnqueue(() =>
        {
            // Runs on the dispatcher thread, so the buffer and the bound properties are updated
            // there.
            AcX = reading.X;
            AcY = reading.Y;

            _allX.Add(reading.X);
            _allY.Add(reading.Y);
            _allDt.Add(reading.Timestamp);

            // Trim to last 20 seconds
            DateTime cutoff = DateTime.Now.AddSeconds(-BufferMaxSeconds);
            int removeCount = 0;

            // Scans from the front, so readings are assumed to arrive in timestamp order. Like the
            // display slice, it always keeps at least one entry.
            while (removeCount < _allDt.Count - 1 && _allDt[removeCount] < cutoff)
            {
                removeCount++;
            }

            if (removeCount > 0)
            {
                _allX.RemoveRange(0, removeCount);
                _allY.RemoveRange(0, removeCount);
                _allDt.RemoveRange(0, removeCount);
            }

            // Rebuilt after trimming, so the display slice never refers to removed entries.
            RebuildDisplayData();
            UpdateCounter++;
        });
    }

    private void OnDiagnosticWarning(object? sender, string message)
    {
        DispatcherQueue?.TryEnqueue(() =>
        {
            StatusMessages.Add(new StatusMessage(message, "Device", LogLevel.Warn));
        });
    }

    private void OnDeviceLost(object? sender, EventArgs e)
    {
        DispatcherQueue?.TryEnqueue(() =>
        {
            IsAcConnected = false;
            StatusMessages.Add(new StatusMessage($"Autocollimator device lost (unexpected disconnection)", "Device", LogLevel.Error));
        });
    }

    private void OnModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Sync button state when the model auto-disconnects (device lost).
        if (e.PropertyName == nameof(AutocollimatorModel.IsConnected))
        {
            // Writing false here runs OnIsAcConnectedChanged, which calls Disconnect on the model
            // again.
            DispatcherQueue?.TryEnqueue(() => IsAcConnected = _model.IsConnected);
        }
    }

    public void OnNavigatedTo(object parameter)
    {
        // These subscriptions are undone in OnNavigatedFrom; the two calls must stay paired to
        // avoid duplicate handlers.
        _model.ReadingReceived += OnReadingReceived;
        _model.DeviceLost += OnDeviceLost;
        _model.DiagnosticWarning += OnDiagnosticWarning;

        _model.PropertyChanged += OnModelPropertyChanged;

        // Refresh port list on each visit so hot-plugged/replugged devices appear.
        RefreshAvailablePorts();
    }

    /// <summary>
    /// Re-enumerate available COM ports. Skipped while connected to avoid
    /// overwriting the selection with an empty list or triggering a
    /// disconnect via the derived-info round-trip.
    /// </summary>
    public void RefreshAvailablePorts()
    {
        if (IsAcConnected)
        {
            return;
        }

        AvailablePorts = _model.AvailablePorts;

        // A selection that is still present is kept; otherwise the first port, or an empty string,
        // is selected.
        if (!((ReadOnlySpan<string>)AvailablePorts).Contains(SelectedPort))
        {
            SelectedPort = AvailablePorts.FirstOrDefault() ?? string.Empty;
        }
    }

    public void OnNavigatedFrom()
    {
        _model.ReadingReceived -= OnReadingReceived;
        _model.DeviceLost -= OnDeviceLost;
        _model.DiagnosticWarning -= OnDiagnosticWarning;
        _model.PropertyChanged -= OnModelPropertyChanged;
        // Do NOT disconnect — device stays alive across tab switches.
        DispatcherQueue = null;
    }

    partial void OnIsAcElcomatChanged(bool value)
    {
    }

    partial void OnIsAcConnectedChanged(bool value)
    {
        // The device type is read only at connect time; because OnIsAcElcomatChanged is empty,
        // changing IsAcElcomat while connected has no effect until the next connect.
        var type = IsAcElcomat
            ? AutocollimatorType.Elcomat3000
            : AutocollimatorType.Simulator;

        string deviceName = IsAcElcomat ? "Elcomat3000" : "Simulator";

        if (!value)
        {
            _model.Disconnect();
        }
        else
        {
            // An empty error string is treated as success everywhere below.
            _model.Connect(SelectedPort, type, out var error);
            AcErrorMessage = error;

            if (error == string.Empty)
            {
                // Streaming starts only after a successful connect.
                _model.StartStreaming();
            }

            string msg = error == string.Empty
                ? $"Connected to {deviceName} autocollimator"
                : $"Error connecting to {deviceName}: {error}";
            LogLevel level = error == string.Empty ? LogLevel.Info : LogLevel.Error;

            DispatcherQueue?.TryEnqueue(() => StatusMessages.Add(new StatusMessage(msg, "Device", level)));
        }

        // Syncs the flag to the model's real state. After a failed connect this writes false,
        // which re-enters this method and calls Disconnect. After success the value is unchanged,
        // so the property raises no change and the method is not re-entered.
        DispatcherQueue?.TryEnqueue(() => IsAcConnected = _model.IsConnected);
    }

    partial void OnPlotTypeIndexChanged(int value)
    {
        // IsTimeSeriesPlot is computed, so its change has to be raised by hand.
        OnPropertyChanged(nameof(IsTimeSeriesPlot));
        UpdateCounter++; // force chart re-evaluation
    }

    partial void OnHistorySecondsChanged(double value)
    {
        // Rebuilt at once, so a new window width shows without waiting for the next reading.
        RebuildDisplayData();
        UpdateCounter++;
    }
}
