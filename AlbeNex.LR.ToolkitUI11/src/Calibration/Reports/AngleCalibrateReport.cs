/*
 * Builds a PDF report for an angle calibration from three inputs: a dictionary of residual-error
 * statistics, the calibration data view model, and a source of plot images. It uses the layout
 * helpers inherited from BaseLrReport. GenerateReport adds the sections in a fixed order: title
 * and header, then the model parameters and shim heights for insertion-point calibrations only,
 * then residual errors, plots, environment, scanner info and disclaimer. Writing the file is the
 * last step. Any exception in that sequence goes to ExceptionHelper.Dismiss and comes back as a
 * false result carrying its message, instead of propagating to the caller.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MigraDocCore.DocumentObjectModel;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.Calibration.Pages;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;
using AlbeNex.LR.ToolkitUI11.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Reports
{
    internal partial class AngleCalibrateReport : BaseLrReport
    {
        /// <summary>
        /// Statistics are looked up by key with NaN as the fallback, so a missing key prints as NaN
        /// instead of throwing. The 3D and Rg entries are shown scaled by 1,000,000 as μm, while Az
        /// and El are treated as radians.
        /// </summary>
        private Dictionary<string, double> Results { get; set; }
        private AngleCalDataVm cdv { get; set; }
        /// <summary>
        /// Supplies rendered plots by name; a zero-length result means that plot is left out of the
        /// report.
        /// </summary>
        private IGetPlotImageBytes PlotImageGetter { get; }

        public AngleCalibrateReport(Dictionary<string, double> results, AngleCalDataVm angleCalData, IGetPlotImageBytes getPlotImageBytes)
        {
            Results = results;
            cdv = angleCalData;
            PlotImageGetter = getPlotImageBytes;
        }

        /// <summary>
        /// Printed under the residual error table only when non-empty, so it must be set before
        /// GenerateReport is called.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Falls back to "Unknown" when SystemInfo has no "Host Name" entry; used in both the title
        /// and the header table.
        /// </summary>
        private string LrName => cdv.SystemInfo.GetValueOrDefault("Host Name", "Unknown");

        private string Operator => cdv.Operator;

        public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename)
        {
            try
            {
                SetTitle($"{cdv.AngleCalType.GetDescription()} Report for {LrName}");

                AddHeaderInfo();

                // Insertion-point sections are placed ahead of the residual results and appear for
                // no other calibration type.
                if (cdv.AngleCalType == AngleCalType.InsertionPoint)
                {
                    AddInsertionPointResults();
                    AddShimInfo();
                }

                AddCalibrationResults();

                PageBreak();

                AddHeading2("Residual Error Plots");
                // Each name is requested from PlotImageGetter at 600 by 400; any plot that yields
                // no bytes is silently omitted.
                List<string> names = new() { "ChartPoseError3d", "HistPoseErrorAz", "HistPoseErrorEl", "HistPoseErrorRg" };
                foreach (var name in names)
                {
                    AddPlot(name, 600, 400);
                }

                PageBreak();

                AddEnvInfo();

                AddScannerInfoTable(cdv.SystemInfo);

                AddDisclaimerText();

                // Reached only after every section has been added; an exception in any earlier
                // step skips this call.
                WriteToFile(pdfFilename);

                return (true, string.Empty);
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e);
                return (false, e.Message);
            }
        }

        private void AddHeaderInfo()
        {
            // Only targets with a finite HeadTemp count toward the time range, and their times are
            // converted to local time before taking min and max.
            var measurementTimes = cdv.Views
                .SelectMany(view => view.Targets)
                .Where(d => double.IsFinite(d.HeadTemp))
                .Select(d => d.MeasurementTime.ToLocalTime())
                .ToList();
            // With no qualifying targets, both times fall back to DateTime.MinValue and are
            // printed as that date.
            DateTime startDate = measurementTimes.Count > 0 ? measurementTimes.Min() : DateTime.MinValue;
            DateTime endDate = measurementTimes.Count > 0 ? measurementTimes.Max() : DateTime.MinValue;

            string[,] data = new string[,]
            {
                { "System:", LrName },
                { "Measurement Start Time:", startDate.ToLongDateString() + " " + startDate.ToLongTimeString() },
                { "Measurement End Time:", endDate.ToLongDateString() + " " + endDate.ToLongTimeString() },
                { "Test Technician:",  Operator }
            };
            AddTable(new double[] { 2, 3 }, null, data, true, null);
            AddSpace(Unit.FromInch(0.125));
        }

        private void AddCalibrationResults()
        {
            AddHeading2("Residual Error Results");
            AddMessageText($"Standard Deviation 3D Pose Error: {Results.GetValueOrDefault("PoseError3dStd", double.NaN) * 1000 * 1000:F2} μm");
            AddSpace(Unit.FromInch(0.125));
            // Az and El are converted from radians to arcseconds (rad / π × 180 × 3600), and
            // doubled and scaled to μm/m for the 2-sigma column. For example, 1e-6 rad shows as
            // 0.21 asec and 2.00 μm/m.
            string[,] data = new string[,]
            {
                { "Az:", $"{Results.GetValueOrDefault("PoseErrorAzStd", double.NaN) / Math.PI * 3600 * 180:F2} asec", $"{Results.GetValueOrDefault("PoseErrorAzStd", double.NaN) * 2 * 1000 * 1000:F2} μm/m" },
                { "El:", $"{Results.GetValueOrDefault("PoseErrorElStd", double.NaN) / Math.PI * 3600 * 180:F2} asec", $"{Results.GetValueOrDefault("PoseErrorElStd", double.NaN) * 2 * 1000 * 1000:F2} μm/m" },
                { "Rg:", $"{Results.GetValueOrDefault("PoseErrorRgStd", double.NaN) * 1000 * 1000:F2} um",  "N/A" },
            };

            // Keys are (data row, column) pairs. An axis is marked with the warning color when it
            // exceeds 0.75 arcseconds, e.g. 4e-6 rad ≈ 0.83 asec. A NaN value compares false and
            // is never marked.
            var cellColorArray = new Dictionary<Tuple<int, int>, Color>();
            if (Results.GetValueOrDefault("PoseErrorAzStd", double.NaN) / Math.PI * 3600 * 180 > 0.75)
            {
                cellColorArray.Add(new Tuple<int, int>(0, 1), CellColorWarn); // Angle Column
                cellColorArray.Add(new Tuple<int, int>(0, 2), CellColorWarn); // Lateral Column
            }
            if (Results.GetValueOrDefault("PoseErrorElStd", double.NaN) / Math.PI * 3600 * 180 > 0.75)
            {
                cellColorArray.Add(new Tuple<int, int>(1, 1), CellColorWarn); // Angle Column
                cellColorArray.Add(new Tuple<int, int>(1, 2), CellColorWarn); // Lateral Column
            }

            AddHeading3("Front-Sight and Back-Sight Pose Results");
            AddTable(new double[] { 1, 2, 2 }, new string[] { "Axis", "Uncertainty", "2-Sigma Uncertainty" }, data, true, cellColorArray);
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                AddMessageText(ErrorMessage);
            }
            AddSpace(Unit.FromInch(0.125));
        }

        /// <summary>
        /// Returns without adding an image or spacing when the getter returns an empty array.
        /// </summary>
        private void AddPlot(string name, int width, int height)
        {
            var bytes = PlotImageGetter.GetPlotImageBytes(name, width, height);
            if(bytes.Length == 0)
            {
                return;
            }

            AddImage(width, height, bytes);
            AddSpace(Unit.FromInch(0.125));
        }

        /// <summary>
        /// Absolute temperature conversion: 20 °C gives 68 °F.
        /// </summary>
        private static double C2F(double c)
        {
            return (9 * c / 5) + 32;
        }

        /// <summary>
        /// Conversion for differences, so the +32 offset is dropped: a 10 °C change is 18 °F.
        /// </summary>
        private static double C2F_Delta(double c)
        {
            return (9 * c / 5);
        }

        private static string FormatTemp(double temp)
        {
            return $"{temp:F1} °C ({C2F(temp):F1} °F)";
        }

        private static string FormatTempDelta(double temp)
        {
            return $"{temp:F1} °C ({C2F_Delta(temp):F1} °F)";
        }

        /// <summary>
        /// An empty array yields NaN for all three values instead of letting Min or Max throw.
        /// </summary>
        private static (double Min, double Max, double Delta) GetStats(double[] data)
        {
            double min = data.Length == 0 ? double.NaN : data.Min();
            double max = data.Length == 0 ? double.NaN : data.Max();
            return (min, max, max - min);
        }

        /// <summary>
        /// Radians to millidegrees: 0.01° (about 1.745e-4 rad) becomes 10 mDeg.
        /// </summary>
        private static double RadToMDeg(double rad)
        {
            return Angle.R2D(rad) * 1000;
        }

        private static double MDegToRad(double mDeg)
        {
            return Angle.D2R(mDeg / 1000);
        }

        private static double UmToM(double um)
        {
            return um / 1000 / 1000;
        }

        private static double MToUm(double m)
        {
            return m * 1000 * 1000;
        }

        private void AddInsertionPointResults()
        {
            var model = cdv.SolvedScannerModel;

            AddHeading2("Insertion Point Results");
            AddMessageText($"Standard Deviation 3D Pose Error: {Results.GetValueOrDefault("PoseError3dStd", double.NaN) * 1000 * 1000:F2} μm");
            AddSpace(Unit.FromInch(0.125));

            // Specs are held in radians and metres so they compare directly with the model values;
            // they are converted back to mDeg and μm only for display.
            var a3Spec = MDegToRad(10);
            var a1a3Spec = MDegToRad(10);
            var angularRssSpec = MDegToRad(10);
            var d1Spec = UmToM(100);
            var lateralRssSpec = UmToM(500);

            var a1a3Diff = Math.Abs(model.A1 - model.A3);
            // Root-sum-square of the two tilts; for example, ax = 3 and ay = 4 give 5 in the same
            // unit.
            var angularRss = Math.Sqrt(Math.Pow(model.Ax, 2) + Math.Pow(model.Ay, 2));
            var lateralRss = Math.Sqrt(Math.Pow(model.X0, 2) + Math.Pow(model.Y0, 2));
            
            string[,] data = new string[,]
            {
                { "a1:",  $"{RadToMDeg(model.A1):F2}", "N/A", "mDeg" },
                { "a2:",  $"{RadToMDeg(model.A2):F2}", "N/A", "mDeg" },
                { "a3:",  $"{RadToMDeg(model.A3):F2}", $"{Angle.R2D(a3Spec) * 1000:F1}", "mDeg" },
                { "|a1-a3|:",  $"{RadToMDeg(a1a3Diff):F2}", $"{RadToMDeg(a1a3Spec):F1}", "mDeg" },
                { "ax:",  $"{RadToMDeg(model.Ax):F2}", "N/A", "mDeg" },
                { "ay:",  $"{RadToMDeg(model.Ay):F2}", "N/A", "mDeg" },
                { "Angular RSS:",  $"{RadToMDeg(angularRss):F2}", $"{RadToMDeg(angularRssSpec):F1}", "mDeg" },
                { "d1:",  $"{MToUm(model.D1):F2}", $"{MToUm(d1Spec):F1}", "um" },
                { "x0:",  $"{MToUm(model.X0):F2}", "N/A", "um" },
                { "y0:",  $"{MToUm(model.Y0):F2}", "N/A", "um" },
                { "Lateral RSS:",  $"{MToUm(lateralRss):F2}", $"{MToUm(lateralRssSpec):F1}", "um" },
            };
            // Row indices match the data array: 2 is a3, 3 is |a1-a3|, 6 is Angular RSS, 7 is d1
            // and 10 is Lateral RSS. Columns 1 and 2 are result and spec. Rows whose spec is "N/A"
            // get no color. For a3 and d1 the absolute value is compared against the spec.
            var cellColorArray = new Dictionary<Tuple<int, int>, Color>
            {
                { new Tuple<int, int>(2, 1), Math.Abs(model.A3) > a3Spec ? CellColorBad : CellColorGood },
                { new Tuple<int, int>(2, 2), Math.Abs(model.A3) > a3Spec ? CellColorBad : CellColorGood },
                { new Tuple<int, int>(3, 1), a1a3Diff > a1a3Spec ? CellColorBad : CellColorGood },
                { new Tuple<int, int>(3, 2), a1a3Diff > a1a3Spec ? CellColorBad : CellColorGood },
                { new Tuple<int, int>(6, 1), angularRss > angularRssSpec ? CellColorBad : CellColorGood },
                { new Tuple<int, int>(6, 2), angularRss > angularRssSpec ? CellColorBad : CellColorGood },
                { new Tuple<int, int>(7, 1), Math.Abs(model.D1) > d1Spec ? CellColorBad : CellColorGood },
                { new Tuple<int, int>(7, 2), Math.Abs(model.D1) > d1Spec ? CellColorBad : CellColorGood },
                { new Tuple<int, int>(10, 1), lateralRss > lateralRssSpec ? CellColorBad : CellColorGood },
                { new Tuple<int, int>(10, 2), lateralRss > lateralRssSpec ? CellColorBad : CellColorGood },
            };
            AddHeading3("Insertion Point Results");
            AddTable(new double[] { 1.25, 1, 1, 0.75 }, new string[] { "Param", "Result", "Spec", "Units" }, data, true, cellColorArray);
            AddSpace(Unit.FromInch(0.125));
        }

        private void AddShimInfo()
        {
            var model = cdv.SolvedScannerModel;

            var h = 0.150;
            var l = 0.1125;
            var z = 0.12990381057; // Distance between Shim A and BC pads
            // Ax feeds pads B and C with opposite signs, while Ay feeds pad A and also adds a
            // shared term to B and C.
            var shimRequiredInShim = model.Ax * z / 2;
            var shimRequiredInA = -model.Ay * h / 2;
            var shimRequiredInDE = model.Ay * (l - h / 2);
            var shimResults = new[] { shimRequiredInA, shimRequiredInShim + shimRequiredInDE, -shimRequiredInShim + shimRequiredInDE };
            // Subtracting the smallest value makes the lowest pad need zero shim and keeps the
            // others non-negative, e.g. [-2, 1, 3] becomes [0, 3, 5].
            var minShim = shimResults.Min();
            for (var i = 0; i < shimResults.Length; i++)
            {
                shimResults[i] -= minShim;
            }

            AddHeading3("Shim Calculator Results");
            // Metres are divided by 0.0254e-3 to get mils and rounded to the nearest half mil. For
            // example, 0.0001 m gives 3.937 mil, which doubled is 7.874, rounds to 8, and halves
            // to 4.00. Math.Round uses banker's rounding on exact .5 cases.
            var data = new string[,]
            {
                { "A:", $"{Math.Round(shimResults[0]/0.0254e-3*2)/2:F2}", "mil" },
                { "B:", $"{Math.Round(shimResults[1]/0.0254e-3*2)/2:F2}", "mil" },
                { "C:", $"{Math.Round(shimResults[2]/0.0254e-3*2)/2:F2}", "mil" },
            };
            AddTable(new double[] { 1, 1, 0.75 }, new string[] { "Pad", "Result", "Units" }, data, true, null);
            AddSpace(Unit.FromInch(0.125));
        }
    }
}
