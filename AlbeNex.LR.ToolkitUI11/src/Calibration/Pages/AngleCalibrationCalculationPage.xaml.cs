#pragma warning disable 1591

using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages
{
    /// <summary>
    /// AngleCalibrationCalculationPage.
    /// </summary>
    public sealed partial class AngleCalibrationCalculationPage : global::Microsoft.UI.Xaml.Controls.Page
                                      , IGetPlotImageBytes
    {
        internal global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalCalcPageViewModel ViewModel { get; }
        private ScottPlot.Plot PlotPoseError3d => ChartPoseError3d.Plot;

        public AngleCalibrationCalculationPage()
        {
            ViewModel = AlbeNex.LR.UI11.Lib.Host.Services.GetService<global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalCalcPageViewModel>()
                        ?? throw AlbeNex.LR.Common11.ExceptionHelper.Log(new global::System.Exception("Improper initialization."));
            InitializeComponent();
            InitializeCharts();
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            Unloaded += (_, _) => ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.GetPlotImageBytesInterface = this;
        }

        private void ViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AngleCalCalcPageViewModel.PoseErrorDistance))
            {
                PlotPoseErrors();
            }
        }

        private void InitializeCharts()
        {
            ConfigurePoseError3dPlot(ChartPoseError3d.Plot, [], true);
            ChartPoseError3d.Refresh();
            ChartPoseError3d.Plot.PlotControl?.UserInputProcessor.Disable();

            InitializeHistogram(HistPoseErrorAz, "Az Pose Error", "Az Error, um");
            InitializeHistogram(HistPoseErrorEl, "El Pose Error", "El Error, um");
            InitializeHistogram(HistPoseErrorRg, "Rg Pose Error", "Rg Error, um");
        }

        private void PlotPoseErrors()
        {
            if (ViewModel.PoseErrorDistance is null || ViewModel.PoseErrorSpherical is null)
            {
                ClearPlots();
                return;
            }

            var err_pose = ViewModel.PoseErrorDistance.Select(e => e * 1e6).ToArray();

            ConfigurePoseError3dPlot(PlotPoseError3d, err_pose, true);
            ChartPoseError3d.Refresh();

            PlotHistogram(HistPoseErrorAz, ViewModel.PoseErrorSpherical?.GetCol(0).Select(e => e * 1e6).ToArray());
            PlotHistogram(HistPoseErrorEl, ViewModel.PoseErrorSpherical?.GetCol(1).Select(e => e * 1e6).ToArray());
            PlotHistogram(HistPoseErrorRg, ViewModel.PoseErrorSpherical?.GetCol(2).Select(e => e * 1e6).ToArray());
        }

        private static void InitializeHistogram(AlbeNex.LR.UI11.Controls.ChartControl chart, string title, string xLabel)
        {
            ConfigureHistogramPlot(chart.Plot, null, title, xLabel, true);
            chart.Refresh();
            chart.Plot.PlotControl?.UserInputProcessor.Disable();
        }

        private static void PlotHistogram(AlbeNex.LR.UI11.Controls.ChartControl chart, double[]? data)
        {
            ConfigureHistogramPlot(chart.Plot, data, "", "", true);
            chart.Refresh();
        }

        private static void ConfigurePoseError3dPlot(ScottPlot.Plot plot, double[] err, bool applyTheme)
        {
            plot.Clear();
            plot.Title("3D Pose Error");
            plot.Axes.Left.Label.Text = "3D Error, um";
            plot.Axes.Bottom.Label.Text = "Measurements in Measure Order";
            if (applyTheme)
            {
                AlbeNex.LR.UI11.Helpers.PlotExtensions.AdjustColorsForTheme(plot);
            }
            if (err.Length == 0)
            {
                return;
            }
            var x = Enumerable.Range(1, err.Length).Select(x => (double)x).ToArray();
            plot.Add.SignalXY(x, err);
            plot.Axes.SetLimitsX(0, err.Length);
            plot.Axes.AutoScaleY();
        }

        private static void ConfigureHistogramPlot(ScottPlot.Plot plot, double[]? data, string title, string xLabel, bool applyTheme)
        {
            plot.Clear();
            if (!string.IsNullOrEmpty(title))
            {
                plot.Title(title);
            }
            if (!string.IsNullOrEmpty(xLabel))
            {
                plot.Axes.Bottom.Label.Text = xLabel;
            }
            if (applyTheme)
            {
                AlbeNex.LR.UI11.Helpers.PlotExtensions.AdjustColorsForTheme(plot);
            }
            plot.Axes.AutoScaleY();
            if (data is null)
            {
                return;
            }
            var hist = ScottPlot.Statistics.Histogram.WithBinCount(50, data);
            var bars = plot.Add.Bars(hist.Bins, hist.Counts);
            foreach (var bar in bars.Bars)
            {
                bar.Size = hist.FirstBinSize * 0.8;
            }
            plot.Axes.AutoScaleX();
            plot.Axes.AutoScaleY();
            plot.Axes.SetLimitsY(0, plot.Axes.GetLimits().Top);
        }

        public byte[] GetPlotImageBytes(string name, int width, int height)
        {
            var posErrorDist = ViewModel.PoseErrorDistance?.Select(e => e * 1e6).ToArray() ?? [];
            var posErrorAz = ViewModel.PoseErrorSpherical?.GetCol(0).Select(e => e * 1e6).ToArray();
            var posErrorEl = ViewModel.PoseErrorSpherical?.GetCol(1).Select(e => e * 1e6).ToArray();
            var posErrorRg = ViewModel.PoseErrorSpherical?.GetCol(2).Select(e => e * 1e6).ToArray();
            var plot = new ScottPlot.Plot();
            switch (name)
            {
                case nameof(ChartPoseError3d): ConfigurePoseError3dPlot(plot, posErrorDist, false); break;
                case nameof(HistPoseErrorAz): ConfigureHistogramPlot(plot, posErrorAz, "Az Pose Error", "Az Error, um", false); break;
                case nameof(HistPoseErrorEl): ConfigureHistogramPlot(plot, posErrorEl, "El Pose Error", "El Error, um", false); break;
                case nameof(HistPoseErrorRg): ConfigureHistogramPlot(plot, posErrorRg, "Rg Pose Error", "Rg Error, um", false); break;
                default: return [];
            }
            return plot.GetImageBytes(width, height, ScottPlot.ImageFormat.Png);
        }


        private void ClearPlots()
        {
            PlotPoseError3d.Clear();
            PlotPoseError3d.Axes.AutoScaleY();
            HistPoseErrorAz.Plot.Clear();
            HistPoseErrorEl.Plot.Clear();
            HistPoseErrorRg.Plot.Clear();
            ChartPoseError3d.Refresh();
            HistPoseErrorAz.Refresh();
            HistPoseErrorEl.Refresh();
            HistPoseErrorRg.Refresh();
        }
    }
}

#pragma warning restore 1591
