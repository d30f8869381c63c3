/*
 * Shows a wobble-test page whose chart plots clockwise and counterclockwise Fourier residual
 * curves from the wobble-test view model. The page gets its view model from the host service
 * container when it is constructed. While loaded, it listens for the view model's plot-update
 * event and rebuilds both series on each notification. Residuals arrive in arcseconds and are
 * converted to microradians, then plotted against angle traveled in degrees.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;
using ScottPlot.Plottables;
using ScottPlot;
using Angle = AlbeNex.LR.Geom11.Angle;


namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages
{
    public sealed partial class WobbleTestsPage : Page
    {
        internal ScannerTesterPageViewModel ScannerTesterViewModel { get; }
        internal WobbleTestsPageViewModel ViewModel { get; }

        private Scatter? _cwScatter;
        private Scatter? _ccwScatter;

        public WobbleTestsPage()
        {
            // Construction fails with a logged exception when the host is missing or has no
            // ScannerTesterPageViewModel registered.
            ScannerTesterViewModel = Lib.Host?.Services.GetService(typeof(ScannerTesterPageViewModel)) as ScannerTesterPageViewModel
                ?? throw ExceptionHelper.Log(new Exception("Improper initialization."));
            ViewModel = ScannerTesterViewModel.WobbleTests;
            this.InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Subscribing on load and unsubscribing on unload stops the view model from calling
            // into a page that is no longer shown, and avoids a second handler if the page loads
            // again.
            ViewModel.PlotDataUpdated += OnPlotDataUpdated;
            InitializePlot();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.PlotDataUpdated -= OnPlotDataUpdated;
        }

        private void InitializePlot()
        {
            var plot = WobbleChart.Plot;
            plot.Clear();
            plot.AdjustColorsForTheme();
            plot.Title("Wobble Test — Order-9 Fourier Residual (AC RSS)");
            plot.XLabel("Angle Traveled (°)");
            plot.YLabel("Residual (urad)");
            plot.Axes.Bottom.TickGenerator = new ScottPlot.TickGenerators.NumericAutomatic();

            // Draws any data the view model already holds, so results from an earlier run appear
            // at once.
            OnPlotDataUpdated();
        }

        private void OnPlotDataUpdated()
        {
            var plot = WobbleChart.Plot;

            // Only this page's two series are removed, so the title, labels and tick generator
            // from InitializePlot stay; nulling the fields stops a later call from removing them
            // twice.
            if (_cwScatter != null)
                plot.Remove(_cwScatter);
            if (_ccwScatter != null)
                plot.Remove(_ccwScatter);

            _cwScatter = null;
            _ccwScatter = null;

            // With no data in either direction, the chart is refreshed empty and the legend and
            // autoscale are skipped.
            if (!ViewModel.PlotCwAngleDeg.Any() && !ViewModel.PlotCcwAngleDeg.Any())
            {
                WobbleChart.Refresh();
                return;
            }

            if (ViewModel.PlotCwAngleDeg.Any())
            {
                // Each converted residual is plotted against the angle at the same index in
                // PlotCwAngleDeg.
                var cwYUrad = ViewModel.PlotCwResidualAsec.Select(v => Angle.ArcsecToUrad(v)).ToArray();
                _cwScatter = plot.Add.Scatter(ViewModel.PlotCwAngleDeg.ToArray(), cwYUrad);
                _cwScatter.LegendText = "CW Residual (Order 9)";
                _cwScatter.LineWidth = 1f;
                _cwScatter.MarkerSize = 0;
                _cwScatter.Color = Colors.Blue;
            }

            if (ViewModel.PlotCcwAngleDeg.Any())
            {
                var ccwYUrad = ViewModel.PlotCcwResidualAsec.Select(v => Angle.ArcsecToUrad(v)).ToArray();
                _ccwScatter = plot.Add.Scatter(ViewModel.PlotCcwAngleDeg.ToArray(), ccwYUrad);
                _ccwScatter.LegendText = "CCW Residual (Order 9)";
                _ccwScatter.LineWidth = 1f;
                _ccwScatter.MarkerSize = 0;
                _ccwScatter.Color = Colors.DarkRed;
            }

            plot.ShowLegend();
            plot.Axes.AutoScale();
            WobbleChart.Refresh();
        }
    }
}
