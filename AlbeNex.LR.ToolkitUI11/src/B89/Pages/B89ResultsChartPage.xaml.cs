/*
 * Redraws a ScottPlot chart each time the RefreshCounter dependency property changes. The change
 * callback calls OnRefresh, which clears the plot, applies theme colors, lets the B89DataVm in
 * DataContext draw onto it, then re-renders the control, sending any exception to
 * ExceptionHelper.Dismiss.
 */
using System;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.B89.ViewModels;
using AlbeNex.LR.UI11.Controls;
using AlbeNex.LR.UI11.Helpers;
using ScottPlot;

namespace AlbeNex.LR.ToolkitUI11.B89.Pages;

public sealed partial class B89ResultsChartPage : Page
{
    
    #region Dependency Property

        
    /// <summary>
    /// The callback runs only when the value really changes, so callers must set a new number (e.g.
    /// 3 to 4) to force a redraw; setting 3 again does nothing.
    /// </summary>
    public static readonly Microsoft.UI.Xaml.DependencyProperty RefreshCounterProperty = Microsoft.UI.Xaml.DependencyProperty.Register(
        "RefreshCounter", typeof(int), typeof(B89ResultsChartPage), new Microsoft.UI.Xaml.PropertyMetadata(0, OnRefreshCounterChanged));

    private static void OnRefreshCounterChanged(Microsoft.UI.Xaml.DependencyObject d, Microsoft.UI.Xaml.DependencyPropertyChangedEventArgs e)
    {
        ((B89ResultsChartPage)d).OnRefresh();
    }

    /// <summary>
    /// Properties to force refreshing from the outside
    /// </summary>
    public int RefreshCounter
    {
        get => (int)GetValue(RefreshCounterProperty);
        set => SetValue(RefreshCounterProperty, value);
    }
    
    #endregion Dependency Property
    
    
    #region Private Properties

    /// <summary>
    /// Null when DataContext is not a B89DataVm, in which case OnRefresh leaves an empty, themed
    /// plot.
    /// </summary>
    private B89DataVm Data => DataContext as B89DataVm;
    private Plot Plot => Chart.Plot;
    
    #endregion Private Properties
    
    
    #region Constructor
    
    /// <summary>
    /// Constructor
    /// </summary>
    public B89ResultsChartPage()
    {

        this.InitializeComponent();
    }   
    
    #endregion Constructor
    
    
    #region Private Implementation

    private void OnRefresh()
    {
        try
        {
            // Clearing first keeps series from earlier refreshes from piling up.
            Plot.Clear();
            PlotExtensions.AdjustColorsForTheme(Plot);
            Data?.RenderB89Chart(Plot);
            // Plot changes are not visible until the control re-renders.
            Chart.Refresh();
        }
        catch (Exception e1)
        {
            ExceptionHelper.Dismiss(e1);
        }
    }
    #endregion
    
  
}
