/*
 * Redraws the page's ScottPlot chart from the B89 view model's end-on rendering, either when the
 * RefreshCounter dependency property changes or when a linear or angular units change message
 * arrives. Each redraw clears the plot, reapplies theme colours and asks the DataContext to draw
 * into it. The page is registered with the messenger only while it is loaded.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUI11.B89.ViewModels;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Xaml;
using AlbeNex.LR.UI11;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Messages;
using AlbeNex.LR.UI11.Helpers;
using ScottPlot;

namespace AlbeNex.LR.ToolkitUI11.B89.Pages;

/// <summary>
/// B89 End-On page.
/// </summary>
public sealed partial class B89EndOnResultsChartPage :
    Page,
    IRecipient<UnitsChangedMessage>
{
    public int RefreshCounter
    {
        get => (int)GetValue(RefreshCounterProperty);
        set => SetValue(RefreshCounterProperty, value);
    }

    /// <summary>
    /// A binding has to give this a new value to force a redraw, because the change callback runs
    /// only when the stored value actually changes.
    /// </summary>
    public static readonly DependencyProperty RefreshCounterProperty =
        DependencyProperty.Register(
            nameof(RefreshCounter),
            typeof(int),
            typeof(B89EndOnResultsChartPage),
            new PropertyMetadata(0, OnRefreshCounterChanged));

    private static void OnRefreshCounterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((B89EndOnResultsChartPage)d).OnRefresh();
    }
    
    public B89EndOnResultsChartPage()
    {
        InitializeComponent();
        // Registering on Loaded and unregistering on Unloaded limits message delivery to the time
        // the page is in the visual tree; with no messenger service, `?.` skips both calls.
        Loaded += (_, _) => Host.Services.GetService<IMessenger>()?.RegisterAll(this);
        Unloaded += (_, _) => Host.Services.GetService<IMessenger>()?.UnregisterAll(this);
    }

    private B89DataVm? Data => DataContext as B89DataVm;
    private Plot Plot => Chart.Plot;

    /// <summary>
    /// Clearing first keeps series from earlier renders from piling up. If the DataContext is not a
    /// B89DataVm, the chart is refreshed empty. Exceptions go to Dismiss and are not rethrown.
    /// </summary>
    private void OnRefresh()
    {
        try
        {
            Plot.Clear();
            Plot.AdjustColorsForTheme();

            Data?.RenderB89EndOnChart(Plot);
            Chart.Refresh();
        }
        catch (Exception e)
        {
            e.Dismiss();
        }
    }

    public void Receive(UnitsChangedMessage message)
    {
        // Other unit types leave the chart as it is.
        if (message.Unit is not UnitType.Linear and not UnitType.Angular)
        {
            return;
        }

        OnRefresh();
    }
}
