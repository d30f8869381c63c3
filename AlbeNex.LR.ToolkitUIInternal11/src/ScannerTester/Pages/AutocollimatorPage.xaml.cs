/*
 * Resolves the autocollimator view model from the toolkit service context and hands it this page's
 * dispatcher queue. A 250 ms timer redraws the chart only when the view model's update counter has
 * changed. Quick-save requests from the view model write a chart snapshot to the given path. Both
 * are stopped or unsubscribed when the page unloads.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using System;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages;

public sealed partial class AutocollimatorPage : Page
{
    internal AutocollimatorPageViewModel ViewModel { get; }
    private readonly DispatcherTimer _chartTimer;

    public AutocollimatorPage()
    {
        ViewModel = ToolkitToolProvider.TkContext.GetService<AutocollimatorPageViewModel>()!;
        ViewModel.DispatcherQueue = DispatcherQueue;
        InitializeComponent();
        ViewModel.QuickSaveRequested += OnQuickSaveRequested;
        Unloaded += (_, _) => ViewModel.QuickSaveRequested -= OnQuickSaveRequested;

        // The chart is redrawn only when the view model reports new data.
        var lastCounter = -1;
        _chartTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
        _chartTimer.Tick += (_, _) =>
        {
            // Since lastCounter starts at -1, a first tick that sees a counter of 0 redraws and
            // then stores 0.
            if (lastCounter == ViewModel.UpdateCounter)
            {
                return;
            }

            AcChart.Update();
            lastCounter = ViewModel.UpdateCounter;
        };
        _chartTimer.Start();
        Unloaded += (_, _) => _chartTimer.Stop();
    }

    private void OnPortComboBoxDropDownOpened(object sender, object e)
    {
        // The port list is rebuilt each time the dropdown opens.
        ViewModel.RefreshAvailablePorts();
    }

    private void OnQuickSaveRequested(object? sender, string filePath)
    {
        try
        {
            AcChart.SaveSnapshot(filePath);
        }
        catch (Exception ex)
        {
            // The failure is logged and also reported as a status message instead of leaving the
            // event handler.
            ex.Dismiss("Dismissing Exception", Common11.LogLevel.Error);
            ViewModel.StatusMessages.Add(new StatusMessage($"Quick Save failed: {ex.Message}", "Device", Common11.LogLevel.Error));
        }
    }
}
