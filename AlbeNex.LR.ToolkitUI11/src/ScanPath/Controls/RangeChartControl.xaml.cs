/*
 * Plots the range values of the bound scan path data as a signal chart in the user's linear units.
 * Data change messages only raise a locked flag, and a 250 ms timer, running while a scan is
 * active, turns that flag into at most one redraw per tick, coalescing bursts of new data.
 * Starting and stopping messages switch the timer on the UI thread.
 */
namespace AlbeNex.LR.ToolkitUI11.ScanPath.Controls;

using System;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Controls;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;
using ScottPlot;
using ToolkitUI11.ScanPath.ViewModels;

/// <summary>
/// Chart control for use with ScanPath family.
/// </summary>
public sealed partial class RangeChartControl : UserControl, IRecipient<UnitsChangedMessage>, IRecipient<ScanPathDataChangedMessage>
{
    private readonly object _lockObj = new();

    /// <summary>
    /// ScanPath Data.
    /// </summary>
    internal IScanPathData? ScanPathData => DataContext as IScanPathData;

    /// <summary>
    /// Initializes a new instance of the <see cref="RangeChartControl"/> class.
    /// </summary>
    public RangeChartControl()
    {
        this.InitializeComponent();

        // Registration happens on load and is undone on unload, so a detached control stops
        // receiving messages.
        Loaded += (_, _) =>
        {
            if (Host.Services.GetService<IMessenger>() is { } messenger)
            {
                messenger.RegisterAll(this);
            }
        };

        Unloaded += (_, _) =>
        {
            Host.Services.GetService<IMessenger>()?.UnregisterAll(this);
            // Stopping the timers also runs one final tick, drawing any data that arrived since
            // the last one.
            EnableUpdateTimers(false);
        };

        // Draws once at construction; without IScanPathData in the DataContext this gives an empty
        // chart titled with 0 points.
        Update();
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e) => Chart.Refresh();

    private Plot Plot => Chart.Plot;

    private bool _newDataArrived;
    private readonly DispatcherTimer _timerUpdate = new()
    {
        Interval = TimeSpan.FromMilliseconds(250),
    };

    private void EnableUpdateTimers(bool start)
    {
        if (start)
        {
            _timerUpdate.Tick += OnUpdateTick;
            _timerUpdate.Start();
        }
        else
        {
            OnUpdateTick(this, new());
            _timerUpdate.Tick -= OnUpdateTick;
            _timerUpdate.Stop();
        }
    }

    private void OnUpdateTick(object? sender, object e)
    {
        bool shouldUpdate;
        // The flag is read and cleared in one locked step, so a message arriving in between is
        // kept for the next tick.
        lock (_lockObj)
        {
            shouldUpdate = _newDataArrived;
            _newDataArrived = false;
        }

        if (shouldUpdate)
        {
            Update();
        }
    }

    /// <summary>
    /// Update data.
    /// </summary>
    public void Update()
    {
        try
        {
            Plot.Clear();
            Plot.AdjustColorsForTheme();

            var data = Array.Empty<double>();

            if (ScanPathData is { } scanData)
            {
                // Values are copied and scaled while holding the data's own lock; with a factor of
                // 1000, a stored 0.5 is plotted as 500.
                lock (scanData.DataLock)
                {
                    var scale = UnitsHelper.LinearToUserFactor;
                    data = scanData.RangeValues.Select(r => r * scale).ToArray();
                }
            }

            Plot.Title($"Last Scan - Range ({data.Length} Points)");
            Plot.XLabel("Point Number");
            Plot.YLabel($"Range ({UnitsHelper.LinearAbbrev})");

            if (data.Length > 0)
            {
                Plot.Add.Signal(data);
            }

            Plot.Axes.AutoScale();
            Chart.Refresh();
        }
        catch (Exception ex)
        {
            ex.Dismiss("Dismissing Exception");
        }
    }

    public void Receive(UnitsChangedMessage message)
    {
        // Redraws only when the message carries linear (range) units.
        if (message.Unit == AlbeNex.LR.Common11.Settings.Config.UnitType.Linear)
        {
            Update();
        }
    }

    public void Receive(ScanPathDataChangedMessage message)
    {
        // Every reason except Stopping marks data as pending; NewData ends here and waits for the
        // timer tick.
        if (message.Reason is not ScanPathDataChangedMessage.ChangeType.Stopping)
        {
            lock (_lockObj)
            {
                _newDataArrived = true;
            }

            if (message.Reason is ScanPathDataChangedMessage.ChangeType.NewData)
            {
                return;
            }
        }

        // Timer changes must run on the UI thread, so calls from other threads are queued to the
        // dispatcher; Starting enables the timer and every other reason disables it after a final
        // tick.
        if (!DispatcherQueue.HasThreadAccess)
        {
            _ = DispatcherQueue.TryEnqueue(() =>
                EnableUpdateTimers(message.Reason is ScanPathDataChangedMessage.ChangeType.Starting));
        }
        else
        {
            EnableUpdateTimers(message.Reason is ScanPathDataChangedMessage.ChangeType.Starting);
        }
    }
}
