/*
 * Draws autocollimator readings in a ScottPlot chart, either as Y against X or as X and Y traces
 * against time, and can export a light-themed PNG. Data comes in through the XValues, YValues and
 * TValues dependency properties. Only a change of TimeSeries redraws the chart by itself, so after
 * assigning new data a caller must invoke Update. Update clears the plot and hands off to the
 * builder for the current mode. Both builders add series only when the list lengths agree, so
 * empty or mismatched data gives titled, labelled but empty axes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Controls;
using AlbeNex.LR.UI11.Helpers;
using ScottPlot;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls
{
    public sealed partial class AutocollimatorChartControl : UserControl
    {
        /// <summary>
        /// X angle samples in arcseconds. The property starts as an empty list and has no change
        /// callback, so assigning it does not repaint the chart.
        /// </summary>
        public static readonly DependencyProperty XValuesProperty = DependencyProperty.Register(
            nameof(XValues), typeof(IReadOnlyList<double>), typeof(AutocollimatorChartControl),
            new PropertyMetadata(new List<double>()));

        public static readonly DependencyProperty YValuesProperty = DependencyProperty.Register(
            nameof(YValues), typeof(IReadOnlyList<double>), typeof(AutocollimatorChartControl),
            new PropertyMetadata(new List<double>()));

        /// <summary>
        /// Sample times in seconds, used only in time-series mode, where each entry pairs with the
        /// X and Y sample at the same index.
        /// </summary>
        public static readonly DependencyProperty TValuesProperty = DependencyProperty.Register(
            nameof(TValues), typeof(IReadOnlyList<double>), typeof(AutocollimatorChartControl),
            new PropertyMetadata(new List<double>()));

        /// <summary>
        /// Selects the chart mode, and its change callback rebuilds the plot at once through
        /// Update.
        /// </summary>
        public static readonly DependencyProperty TimeSeriesProperty = DependencyProperty.Register(
            nameof(TimeSeries), typeof(bool), typeof(AutocollimatorChartControl),
            new PropertyMetadata(false, OnTimeSeriesChanged));

        public IReadOnlyList<double> XValues
        {
            get => (IReadOnlyList<double>)GetValue(XValuesProperty);
            set => SetValue(XValuesProperty, value);
        }

        public IReadOnlyList<double> YValues
        {
            get => (IReadOnlyList<double>)GetValue(YValuesProperty);
            set => SetValue(YValuesProperty, value);
        }

        public IReadOnlyList<double> TValues
        {
            get => (IReadOnlyList<double>)GetValue(TValuesProperty);
            set => SetValue(TValuesProperty, value);
        }

        private static void OnTimeSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AutocollimatorChartControl)d).Update();
        }

        public bool TimeSeries
        {
            get => (bool)GetValue(TimeSeriesProperty);
            set => SetValue(TimeSeriesProperty, value);
        }

        public AutocollimatorChartControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Re-renders on resize so the plot is redrawn at the control's new size.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Chart.Refresh();
        }

        /// <summary>
        /// Saves a high-resolution PNG snapshot of the chart for inclusion in reports.
        /// Temporarily switches to white background / dark text / 1200×800 px, captures, then restores the interactive theme.
        /// </summary>
        public void SaveSnapshot(string filePath)
        {
            // The current theme colours are saved first so the finally block can put the
            // interactive look back.
            var plot = Plot;
            var savedFigureBg = plot.FigureBackground.Color;
            var savedDataBg = plot.DataBackground.Color;
            // Only the bottom axis frame colour is read, and on restore it is applied to every
            // axis through Axes.Color.
            var savedAxisColor = plot.Axes.Bottom.FrameLineStyle.Color;
            var savedLegendBg = plot.Legend.BackgroundColor;
            var savedLegendFont = plot.Legend.FontColor;
            var savedLegendOutline = plot.Legend.OutlineColor;

            try
            {
                plot.FigureBackground.Color = Colors.White;
                plot.DataBackground.Color = Colors.White;
                plot.Axes.Color(Colors.Black);
                plot.Legend.BackgroundColor = Colors.White;
                plot.Legend.FontColor = Colors.Black;
                plot.Legend.OutlineColor = Colors.Black;
                // Renders at a fixed 1200 by 800 pixels, whatever the on-screen size of the
                // control.
                Chart.SaveToFile(filePath, 1200, 800);
            }
            finally
            {
                // Runs even when saving throws, so a failed export never leaves the chart in
                // report colours, and the refresh redraws it with the restored theme.
                plot.FigureBackground.Color = savedFigureBg;
                plot.DataBackground.Color = savedDataBg;
                plot.Axes.Color(savedAxisColor);
                plot.Legend.BackgroundColor = savedLegendBg;
                plot.Legend.FontColor = savedLegendFont;
                plot.Legend.OutlineColor = savedLegendOutline;
                Chart.Refresh();
            }
        }

        private ScottPlot.Plot Plot => Chart.Plot;

        public void Update()
        {
            // Clearing removes every earlier series, so each call rebuilds the chart from the full
            // current lists instead of appending to it.
            Plot.Clear();
            Plot.AdjustColorsForTheme();

            if (TimeSeries)
                UpdateTimeSeries();
            else
                UpdateXvsY();
        }

        private void UpdateXvsY()
        {
            try
            {
                // Spread is max minus min for each axis: for X values 1.0, 1.5 and 0.8 the title
                // shows an X spread of 0.700 asec. The same length check guards the scatter below,
                // and Max and Min would throw on an empty list.
                if (XValues.Count > 0 && XValues.Count == YValues.Count)
                {
                    var xSpread = XValues.Max() - XValues.Min();
                    var ySpread = YValues.Max() - YValues.Min();
                    Plot.Title($"Autocollimator X vs Y  (X spread: {xSpread:F3} asec, Y spread: {ySpread:F3} asec)");
                }
                else
                {
                    Plot.Title("Autocollimator X vs Y");
                }

                Plot.XLabel("X (asec)");
                Plot.YLabel("Y (asec)");

                if (XValues.Count > 0 && XValues.Count == YValues.Count)
                {
                    var xArr = XValues.ToArray();
                    var yArr = YValues.ToArray();
                    Plot.Add.Scatter(xArr, yArr);
                    // Overlays the final sample as one large red marker so the newest reading
                    // stands out from the trail.
                    var lastPt = Plot.Add.Scatter(
                        new[] { XValues.Last() },
                        new[] { YValues.Last() });
                    lastPt.MarkerSize = 15;
                    lastPt.Color = Colors.Red;
                }

                Plot.Axes.AutoScale();
                Chart.Refresh();
            }
            catch (Exception ex)
            {
                // Any exception while building the plot is caught and handed to
                // ExceptionHelper.Dismiss instead of reaching the property callback or the caller
                // of Update.
                ExceptionHelper.Dismiss(ex);
            }
        }

        private void UpdateTimeSeries()
        {
            try
            {
                Plot.Title("Autocollimator X,Y vs Time");
                Plot.XLabel("Time (sec)");
                Plot.YLabel("Angle (asec)");

                // Both traces share the time array, and series are added only when there is data
                // and the X and T counts agree.
                if (XValues.Count > 0 && TValues.Count == XValues.Count)
                {
                    var tArr = TValues.ToArray();
                    var sigX = Plot.Add.SignalXY(tArr, XValues.ToArray());
                    sigX.LegendText = "X";
                    var sigY = Plot.Add.SignalXY(tArr, YValues.ToArray());
                    sigY.LegendText = "Y";
                }

                // The legend shows the X and Y labels set on the two traces.
                Plot.ShowLegend();
                Plot.Axes.AutoScale();
                Chart.Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex);
            }
        }
    }
}
