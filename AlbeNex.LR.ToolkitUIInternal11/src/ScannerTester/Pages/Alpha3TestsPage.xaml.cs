/*
 * Shows Alpha3 test results as a chart with two Y axes: azimuth offset on the left and elevation
 * offset on the right, both plotted against azimuth position over a fixed -180 to 180 range. The
 * view model comes from the host's service provider when the page is built. While loaded, the page
 * listens for the view model's PlotDataUpdated event. Each update removes the previous pair of
 * scatters and rebuilds them from three parallel view-model lists.
 */
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Controls;
using AlbeNex.LR.UI11.Helpers;
using ScottPlot;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages;

public sealed partial class Alpha3TestsPage : Page
{
    #region Properties

    internal ScannerTesterPageViewModel ScannerTesterViewModel { get; }
    internal Alpha3TestsPageViewModel ViewModel { get; }

    #endregion
    #region Fields

    private ScottPlot.Plottables.Scatter? _azScatter;
    private ScottPlot.Plottables.Scatter? _elScatter;

    #endregion
    #region Constructor

    public Alpha3TestsPage()
    {
        // Logs and throws if Lib.Host is null or the view model is not registered, so the page
        // cannot be created before the host is set up.
        ScannerTesterViewModel = Lib.Host?.Services.GetService<ScannerTesterPageViewModel>() ?? throw ExceptionHelper.Log(new Exception("Improper initialization."), null!, LogLevel.Error);
        ViewModel = ScannerTesterViewModel.Alpha3Tests!;
        InitializeComponent();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Subscribing here and unsubscribing in OnUnloaded keeps one handler attached per load, so
        // the view model does not keep redrawing a page that is off screen.
        ViewModel.PlotDataUpdated += OnPlotDataUpdated;
        InitializePlot();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        ViewModel.PlotDataUpdated -= OnPlotDataUpdated;
    }

    #endregion
    #region Methods

    /// <summary>
    /// Initializes the plot with title, axis labels, and legend settings.
    /// </summary>
    private void InitializePlot()
    {
        Plot plot = Alpha3Chart.Plot;
        plot.Clear();
        plot.AdjustColorsForTheme();

        plot.Axes.SetLimitsX(-180, 180);
        plot.Title("Alpha3 Results");
        plot.XLabel("Azimuth Position (\u00b0)");
        plot.YLabel("Az Offset (mdeg)");
        plot.Axes.Right.Label.Text = "El Offset (mdeg)";
        plot.ShowLegend(Edge.Right);

        // Draws any data the view model already holds, so results gathered before the page loaded
        // appear at once.
        OnPlotDataUpdated();
    }

    /// <summary>
    /// Rebuilds the plot scatter plots from the ViewModel's plot data collections.
    /// </summary>
    private void OnPlotDataUpdated()
    {
        Plot plot = Alpha3Chart.Plot;

        // Remove existing scatter plots
        if (_azScatter is not null)
            plot.Remove(_azScatter);
        if (_elScatter is not null)
            plot.Remove(_elScatter);
        // Clearing both fields also covers the empty-data path, which returns before new scatters
        // are created.
        _azScatter = null;
        _elScatter = null;

        // With no data, the spread figures are dropped from the title and the X range is reset.
        if (ViewModel.PlotAzPositions.Count == 0)
        {
            plot.Axes.SetLimitsX(-180, 180);
            plot.Title("Alpha3 Results");
            Alpha3Chart.Refresh();
            return;
        }

        // Sort by Az position for clean line plot
        var indices = ViewModel.PlotAzPositions
            .Select((az, i) => (az, i))
            .OrderBy(t => t.az)
            .Select(t => t.i)
            .ToArray();

        // The three lists are parallel by index, so each offset follows its position through the
        // sort. For example, positions [90, -30, 10] give indices [1, 2, 0]. The offset lists must
        // be at least as long as PlotAzPositions, or indexing throws.
        double[] azPositions = indices.Select(i => ViewModel.PlotAzPositions[i]).ToArray();
        double[] azOffsets = indices.Select(i => ViewModel.PlotAzOffsets[i]).ToArray();
        double[] elOffsets = indices.Select(i => ViewModel.PlotElOffsets[i]).ToArray();

        // Az scatter on left axis (Blue)
        _azScatter = plot.Add.Scatter(azPositions, azOffsets);
        _azScatter.LegendText = "Az Offset";
        _azScatter.LineWidth = 1;
        _azScatter.MarkerSize = 6;
        _azScatter.Color = ScottPlot.Colors.Blue;
        // Binding each series to its own Y axis lets the two offsets scale independently.
        _azScatter.Axes.YAxis = plot.Axes.Left;

        // El scatter on right axis (Red)
        _elScatter = plot.Add.Scatter(azPositions, elOffsets);
        _elScatter.LegendText = "El Offset";
        _elScatter.LineWidth = 1;
        _elScatter.MarkerSize = 6;
        _elScatter.Color = ScottPlot.Colors.Red;
        _elScatter.Axes.YAxis = plot.Axes.Right;

        // Axis label colors to match their respective series
        plot.Axes.Left.Label.ForeColor = _azScatter.Color;
        // Update title with spread info
        double azSpread = azOffsets.Max() - azOffsets.Min();
        // For example, Az offsets [-2, 1.5] give a spread of 3.5, shown as 3.500.
        double elSpread = elOffsets.Max() - elOffsets.Min();
        plot.Title($"Alpha3 Results  (Az spread: {azSpread:F3} mdeg, El spread: {elSpread:F3} mdeg)");

        plot.Axes.Right.Label.ForeColor = _elScatter.Color;


        plot.Axes.AutoScale();
        // AutoScale fits both Y axes to the data, then X is pinned back to the full azimuth circle
        // rather than the data range.
        plot.Axes.SetLimitsX(-180, 180);
        Alpha3Chart.Refresh();
    }

    #endregion
}
