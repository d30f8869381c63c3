using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;
using AlbeNex.LR.UI11.Controls;
using AlbeNex.LR.UI11.Helpers;
using ScottPlot;
using Angle = AlbeNex.LR.Geom11.Angle;
using ScottPlot.Plottables;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls
{
    public sealed partial class AccuracyTestControl : UserControl
    {
        // Holds all test-specific data and drives plot updates via the PlotDataUpdated event
        private AccuracyTestInfo _testInfo;

        // The single Scatter plottable plotting scanner error vs LR angle; recreated on each data update
        private Scatter _scatterPlot;

        public AccuracyTestControl()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Wires up only when the DataContext is already an AccuracyTestInfo at load time. A
            // DataContext set later is not picked up.
            if (DataContext is not AccuracyTestInfo info)
                return;
            _testInfo = info;
            _testInfo.PlotDataUpdated += OnPlotDataUpdated;
            InitializePlot();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_testInfo != null)
                _testInfo.PlotDataUpdated -= OnPlotDataUpdated;
        }

        // Sets up chart title, axis labels, fixed axis limits, and LR index tick lines.
        // Called once when the control loads.
        private void InitializePlot()
        {
            if (_testInfo == null)
                return;

            var plot = ErrorChart.Plot;
            plot.Clear();
            plot.AdjustColorsForTheme();

            // 1,296,000 is the number of arcseconds in a full turn, so this is one line pitch. For
            // example, 3600 lines gives 360 asec ≈ 1745 urad.
            var angleStepArcsec = Angle.ArcsecToUrad(1_296_000.0 / _testInfo.LinesPerDisk);
            // The X range is centred on zero to match the mean-normalized angles.
            var span = angleStepArcsec * _testInfo.LinesToMeas;
            plot.Axes.SetLimitsX(-span / 2, span / 2);

            plot.Title(_testInfo.TestName);
            plot.XLabel("LR Actual Angle, mean-normalized (urad)");
            plot.YLabel("Error (urad)");

            // Marks the interior line boundaries only. LinesToMeas lines give LinesToMeas-1 dashed
            // markers.
            for (var k = 1; k < _testInfo.LinesToMeas; k++)
            {
                var x = angleStepArcsec * k - span / 2;
                var vl = plot.Add.VerticalLine(x);
                vl.Color = Colors.Gray.WithAlpha(80);
                vl.LinePattern = LinePattern.Dashed;
                vl.LineWidth = 1f;
            }

            OnPlotDataUpdated();
        }

        // Rebuilds the scatter plot from the latest PlotAngles and PlotErrors pair and triggers a re-render
        private void OnPlotDataUpdated()
        {
            if (_testInfo == null)
                return;
            // An empty set keeps the previous scatter instead of clearing it.
            if (_testInfo.PlotAngles.Count == 0)
                return;

            var plot = ErrorChart.Plot;
            // Only the scatter is replaced, so the title, limits and tick lines from
            // InitializePlot stay.
            if (_scatterPlot != null)
                plot.Remove(_scatterPlot);

            var xVals = _testInfo.PlotAngles.Select(Angle.ArcsecToUrad).ToArray();
            var yVals = _testInfo.PlotErrors.Select(Angle.ArcsecToUrad).ToArray();

            _scatterPlot = plot.Add.Scatter(xVals, yVals);
            _scatterPlot.LineWidth = 1.5f;
            _scatterPlot.MarkerSize = 0;
            _scatterPlot.Color = Colors.Blue;
            // Only Y is rescaled; the X limits stay fixed to the measured span.
            plot.Axes.AutoScaleY();

            ErrorChart.Refresh();
        }
    }
}
