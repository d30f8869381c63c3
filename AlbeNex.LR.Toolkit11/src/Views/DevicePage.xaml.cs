/*
 * Keeps a text block showing when the device connection was made and how long ago, refreshing it
 * once a second while this page is displayed. The constructor registers for the UI shutdown
 * message, hands the page's dispatcher queue to the view model and creates the one-second timer on
 * that queue. Navigating to the page paints the text and starts the timer. Navigating away or a
 * shutdown message stops it.
 */
using System;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Toolkit11.ViewModels;
using AlbeNex.LR.UI11.Core;
using AlbeNex.LR.UI11.Messages;

namespace AlbeNex.LR.Toolkit11.Views;

internal sealed partial class DevicePage : IRecipient<UiShutdownMessage>
{
    private readonly DispatcherQueueTimer _uptimeRefresh;
    public DeviceViewModel ViewModel { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DevicePage"/> class.
    /// </summary>
    public DevicePage()
    {
        App.GetService<IMessenger>().Register<UiShutdownMessage>(this);

        ViewModel = App.GetService<DeviceViewModel>();
        ViewModel.DispatcherQueue = DispatcherQueue;
        InitializeComponent();

        _uptimeRefresh = DispatcherQueue.CreateTimer();
        _uptimeRefresh.Interval = TimeSpan.FromSeconds(1);
        _uptimeRefresh.Tick += _uptimeRefresh_Tick;

        var uiController = App.GetService<UiController>();
        uiController.KeyboardHook.Enabled = uiController.KeyboardHook.Enabled;
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        // Painted at once so the text is filled in on arrival rather than after the first
        // one-second interval.
        _uptimeRefresh_Tick(null, null);
        _uptimeRefresh.Start();
        base.OnNavigatedTo(e);
    }

    protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
    {
        _uptimeRefresh.Stop();
        base.OnNavigatingFrom(e);
    }

    /// <inheritdoc/>
    public void Receive(UiShutdownMessage e)
    {
        LogManager.GetLogger().Info(nameof(DevicePage) + ".Receive(UiShutdownMessage)");
        // Stops the refresh during shutdown even if the page is still displayed.
        _uptimeRefresh.Stop();
    }

    private void _uptimeRefresh_Tick(DispatcherQueueTimer? sender, object? args)
    {
        // A null connection time means there is no connection, and the text is cleared below.
        var s = ViewModel.ConnectionTime;
        if (s.HasValue)
        {
            var connectionTime = s.Value;
            var elapsed = DateTime.Now - connectionTime;

            string connectedMessage;
            // Units coarsen as the span grows: 59m 10s stays in minutes and seconds, 5h 20m
            // switches to hours and minutes, and 2 days 3 hours adds the date and reads "2d 3h
            // 0m".
            if (elapsed <= TimeSpan.FromHours(1))
            {
                connectedMessage = $"Connection established at {connectionTime.ToShortTimeString()} ({elapsed.Minutes}m {elapsed.Seconds}s ago).";
            }
            else if (elapsed <= TimeSpan.FromDays(1))
            {
                connectedMessage = $"Connection established at {connectionTime.ToShortTimeString()} ({elapsed.Hours}h {elapsed.Minutes}m ago).";
            }
            else
            {
                connectedMessage = $"Connection established at {connectionTime.ToShortDateString()} {connectionTime.ToShortTimeString()} ({elapsed.Days}d {elapsed.Hours}h {elapsed.Minutes}m ago).";
            }

            TxtConnectedTime.Text = connectedMessage;
        }
        else
        {
            TxtConnectedTime.Text = string.Empty;
        }
    }

    private void DisconnectFlyout_Click(object sender, RoutedEventArgs e)
    {
        FlyoutDisconnect.Hide();
    }
}
