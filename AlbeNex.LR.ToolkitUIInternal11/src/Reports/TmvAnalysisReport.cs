/*
 * Builds a temperature model verification PDF from result counts and flip data: a header table, a
 * pass or fail results table, then two chart images. The first chart plots azimuth and elevation
 * flip values against head temperature, one series per unique name, with plus and minus spec
 * lines. The second plots LR and room sensor series over time. Both charts are rendered to BMP
 * bytes through the Multiplot extensions and embedded as images. Exceptions are dismissed and
 * reported as (false, message).
 */
using System;
using System.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUIInternal11.Reports
{
    internal class TmvAnalysisReport : LR.ToolkitUI11.Helpers.BaseReport
    {
        private readonly ViewModels.TmvAnalysisPageViewModel.TmvResults results;
        private readonly ViewModels.TmvAnalysisPageViewModel.FlipData data;

        public TmvAnalysisReport(ViewModels.TmvAnalysisPageViewModel.TmvResults results,
            ViewModels.TmvAnalysisPageViewModel.FlipData data)
        {
            this.results = results;
            this.data = data;
        }

        public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename)
        {
            try
            {
                SetTitle("Temperature Model Verification Report");

                AddHeaderInfo();

                AddResults();

                AddHeading2("Temperature Model Verification Plots");
                AddDeltaVsTempPlots();

                AddLrVsRoomEnvPlots();

                AddDisclaimerText();

                WriteToFile(pdfFilename);

                return (true, string.Empty);
            }
            catch (Exception e)
            {
                LR.Common11.ExceptionHelper.Dismiss(e, "Dismissing Exception");
                return (false, e.Message);
            }
        }

        private void AddHeaderInfo()
        {
            // Analysis time is the local clock at report generation, separate from the collection
            // start and stop times that follow.
            var createdAt = DateTime.Now;
            string[,] sensorData =
            {
                {"System:", results.LrName},
                {"Test Technician:", results.OperatorName},
                {"Analysis Performed On:", createdAt.ToLongDateString() + " " + createdAt.ToLongTimeString()},
                {"Measurement Start Time:", results.DataCollectionStart.ToLongDateString() + " " + results.DataCollectionStart.ToLongTimeString()},
                {"Measurement End Time:", results.DataCollectionStop.ToLongDateString() + " " + results.DataCollectionStop.ToLongTimeString()}
            };
            AddTable(new[] {2.0, 3.0}, null, sensorData, true);

            AddSpace(MigraDocCore.DocumentObjectModel.Unit.FromInch(0.125));
        }

        private void AddResults()
        {
            const double fraction = 0.01;

            // Both axes must stay below 1%, where failed flips count against each axis. Example
            // with 1000 total flips and 3 failures: 5 azimuth points out gives 0.008 and passes,
            // but 8 elevation points out gives 0.011 and fails. A total of 0 divides to NaN or
            // infinity, so both comparisons are false and the result is Fail.
            var tmvPass = (double)(results.AzOutSpecCount + results.FlipFailCount) / results.FlipTotalCount <
                          fraction &&
                          (double)(results.ElOutSpecCount + results.FlipFailCount) / results.FlipTotalCount < fraction;

            // The collected count subtracts failed flips, but the percentages still divide by the
            // full FlipTotalCount.
            string[,] resultData =
            {
                {"Total Data Collection Time:", $"{(results.DataCollectionStop - results.DataCollectionStart).TotalHours:F2} h"},
                {"Percent Az Points Out or Failed:", $"{(double) (results.AzOutSpecCount + results.FlipFailCount)/(results.FlipTotalCount)*100:F1} %"},
                {"Percent El Points Out or Failed:", $"{(double) (results.ElOutSpecCount + results.FlipFailCount)/(results.FlipTotalCount)*100:F1} %"},
                {"Total Flip Points Collected:", $"{results.FlipTotalCount - results.FlipFailCount}"},
                {"TMV Results:", tmvPass ? "Pass" : "Fail"}
            };

            AddHeading2("Temperature Model Verification Results");
            AddTable(new[] {3.0, 1.0}, null, resultData, true);

            AddSpace(MigraDocCore.DocumentObjectModel.Unit.FromInch(0.125));
        }

        private void AddDeltaVsTempPlots()
        {
            var multiPlot = new ScottPlot.Multiplot();

            // Subplots come back in creation order, so index 0 gets azimuth and index 1 elevation.
            multiPlot.AddPlots(2);

            AddDeltaVsTempPlot(multiPlot.GetPlot(0), "Azimuth");
            AddDeltaVsTempPlot(multiPlot.GetPlot(1), "Elevation");

            var imageBytes = multiPlot.GetImageBytes(1200, 550, ScottPlot.ImageFormat.Bmp);
            AddImage(1200, 650, imageBytes);
        }

        private void AddLrVsRoomEnvPlots()
        {
            var multiPlot = new ScottPlot.Multiplot();

            multiPlot.AddPlots(3);

            AddLrVsRoomEnvPlot(multiPlot.GetPlot(0), "Temperature", "C",
                new LrVsEnvPlotInfo(
                    ViewModels.TmvAnalysisPageViewModel.SensorLocation.LR,
                    ViewModels.TmvAnalysisPageViewModel.SensorType.AirTemperature, "LR Air",
                    false, "Air Temperature"),
                new LrVsEnvPlotInfo(
                    ViewModels.TmvAnalysisPageViewModel.SensorLocation.Room,
                    ViewModels.TmvAnalysisPageViewModel.SensorType.AirTemperature, "Room Air",
                    false, "Air Temperature"),
                new LrVsEnvPlotInfo(
                    ViewModels.TmvAnalysisPageViewModel.SensorLocation.LR,
                    ViewModels.TmvAnalysisPageViewModel.SensorType.HeadTemperature, "LR Head",
                    true, "Head Temperature"));

            AddLrVsRoomEnvPlot(multiPlot.GetPlot(1), "Air Pressure", "hPa", 
                new LrVsEnvPlotInfo(
                    ViewModels.TmvAnalysisPageViewModel.SensorLocation.LR,
                    ViewModels.TmvAnalysisPageViewModel.SensorType.Pressure, "LR",
                    false, "Pressure"),
                new LrVsEnvPlotInfo(
                    ViewModels.TmvAnalysisPageViewModel.SensorLocation.Room,
                    ViewModels.TmvAnalysisPageViewModel.SensorType.Pressure, "Room",
                    false, "Pressure"));

            AddLrVsRoomEnvPlot(multiPlot.GetPlot(2), "Air Humidity", "%",
                new LrVsEnvPlotInfo(
                    ViewModels.TmvAnalysisPageViewModel.SensorLocation.LR,
                    ViewModels.TmvAnalysisPageViewModel.SensorType.Humidity, "LR",
                    false, "Humidity"),
                new LrVsEnvPlotInfo(
                    ViewModels.TmvAnalysisPageViewModel.SensorLocation.Room,
                    ViewModels.TmvAnalysisPageViewModel.SensorType.Humidity, "Room",
                    false, "Humidity"));

            // Columns layout places the three environment subplots side by side.
            multiPlot.Layout = new ScottPlot.MultiplotLayouts.Columns();

            var imageBytes = multiPlot.GetImageBytes(1200, 550, ScottPlot.ImageFormat.Bmp);
            AddImage(1200, 650, imageBytes);
        }

        /// <summary>
        /// X values come from Env column 0, labelled as head temperature; the axis name picks both
        /// the flip series and the labels.
        /// </summary>
        private void AddDeltaVsTempPlot(ScottPlot.Plot plot, string axis)
        {
            plot.XLabel("Head Temperature, C");
            plot.YLabel(axis + " Flip, µrad");
            plot.Title(axis + " Flip vs Head Temperature");

            // Each unique name becomes its own series: idx is used as the set of row positions to
            // keep, and the temperature and flip arrays are filtered to those rows so the pairs
            // stay aligned.
            foreach (var name in data.Names.Unique())
            {
                var idx = data.Names.Find(name);
                double[] x = data.Env.GetCol(0).Where((_, i) => idx.Contains(i)).ToArray();
                double[] y = data.FlipResult(axis).Where((_, i) => idx.Contains(i)).ToArray();

                var s = plot.Add.Scatter(x, y);
                s.LegendText = "Flip " + name;
            }

            // The spec lines span the minimum to maximum head temperature over all rows; an empty
            // column makes Min throw, which GenerateReport turns into a failed result.
            double[] col = data.Env.GetCol(0);

            const double spec = 34.90658503988659;
            var sUpperSpec = plot.Add.Scatter(new[] {col.Min(), col.Max()}, new[] {spec, spec}, ScottPlot.Color.FromColor(System.Drawing.Color.Red));
            // Marker size 0 draws the spec as a plain line; only the upper line gets legend text,
            // so "Spec" is listed once.
            sUpperSpec.MarkerSize = 0;
            sUpperSpec.LegendText = "Spec";

            var sLowerSpec = plot.Add.Scatter(new[] {col.Min(), col.Max()}, new[] {-spec, -spec}, ScottPlot.Color.FromColor(System.Drawing.Color.Red));
            sLowerSpec.MarkerSize = 0;

            plot.Axes.AutoScale();

            plot.ShowLegend();
        }

        /// <summary>
        /// Every series shares the time axis and picks the left or right Y axis. Each side's label
        /// is set by the last item on that side. In the temperature chart the left axis ends as
        /// "Air Temperature, C" and the right as "Head Temperature, C".
        /// </summary>
        private void AddLrVsRoomEnvPlot(ScottPlot.Plot plot, string envTitle, string units, params LrVsEnvPlotInfo[] items)
        {
            plot.XLabel("Time, h");
            plot.Title("LR vs Room " + envTitle);

            // Each sensor array is paired with these hours by position, so both must have the same
            // length.
            var c = data.TimestampHours;

            foreach (var item in items)
            {
                double[] d = data.SensorData(item.Location, item.Sensor);

                var s = plot.Add.Scatter(c, d);
                s.LegendText = item.Legend;

                if (item.RightAxis)
                {
                    // Moving the series to the right axis makes it scale independently of the
                    // left-axis series during AutoScale.
                    s.Axes.YAxis = plot.Axes.Right;
                    plot.Axes.Right.Label.Text = item.YAxisEnv + ", " + units;
                }
                else
                    plot.Axes.Left.Label.Text = item.YAxisEnv + ", " + units;
            }

            plot.Axes.AutoScale();

            plot.ShowLegend();
        }
        
        /// <summary>
        /// Describes one environment series: which sensor at which location, its legend text,
        /// whether it uses the right Y axis, and the text that prefixes the axis label before the
        /// units.
        /// </summary>
        private struct LrVsEnvPlotInfo
        {
            public readonly ViewModels.TmvAnalysisPageViewModel.SensorLocation Location;
            public readonly ViewModels.TmvAnalysisPageViewModel.SensorType Sensor;
            public readonly string Legend;
            public readonly bool RightAxis;
            public readonly string YAxisEnv;

            public LrVsEnvPlotInfo(ViewModels.TmvAnalysisPageViewModel.SensorLocation location,
                ViewModels.TmvAnalysisPageViewModel.SensorType sensor, string legend, bool rightAxis,
                string yAxisEnv)
            {
                Location = location;
                Sensor = sensor;
                Legend = legend;
                RightAxis = rightAxis;
                YAxisEnv = yAxisEnv;
            }
        }
    }
}
