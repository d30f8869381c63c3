/*
 * Builds a PDF range verification report from a verification status object and an optional
 * calibration data set, and can also save the MPE chart as its own PNG. GenerateReport drives the
 * whole document: it sets the title, then appends the header, results, environment tables, three
 * charts, the calibration section and scanner info in that order, and writes the file last.
 * Headings, tables, images and spacing go through helpers inherited from the base report class, so
 * sections appear in the order they are called. Environment figures come from min/max scans over
 * each data set's measurements, and any exception along the way becomes a failed result tuple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;
using AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto;
using System.Runtime.InteropServices;
using ScottPlot;
using System.Globalization;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Reports
{
    internal class RangeVerificationReport : BaseLrReport
    {
        private readonly Controller _controller;
        private readonly RangeCalibrationStatus _verificationData;
        /// <summary>
        /// May be null; only the sections inside the null check in GenerateReport read it, so code
        /// that uses it must stay there.
        /// </summary>
        private readonly RangeCalDataSet? _calibrationData;

        public RangeVerificationReport(Controller controller, RangeCalibrationStatus verificationData, RangeCalDataSet? calibrationData)
        {
            _controller = controller;
            _verificationData = verificationData;
            _calibrationData = calibrationData;
        }

        /// <summary>
        /// Falls back to "UNKNOWN" when the operator name is null or empty; shown as the technician
        /// in the header table.
        /// </summary>
        public string? Operator => !string.IsNullOrEmpty(_verificationData.DataSet.OperatorName) ? _verificationData.DataSet.OperatorName : "UNKNOWN";

        /// <summary>
        /// Same "UNKNOWN" fallback; used in both the report title and the header table.
        /// </summary>
        public string? LrName => !string.IsNullOrEmpty(_verificationData.LrName) ? _verificationData.LrName : "UNKNOWN";

        /// <summary>
        /// Renders the same MPE chart that the PDF embeds, but saves it as a standalone 1024x768
        /// PNG at the given path without touching the report document.
        /// </summary>
        public void GenerateMpeImageForCertificate(string mpeFilename)
        {
            var plot = new Plot();
            _verificationData.RenderMpeChart(plot);
            plot.SavePng(mpeFilename, 1024, 768);
        }

        /// <summary>
        /// Each Add call appends to the document in sequence, so reordering calls reorders the PDF.
        /// On success it returns (true, empty string); any exception is logged through Dismiss at
        /// error level and returned as (false, message).
        /// </summary>
        public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename)
        {
            try
            {
                SetTitle("Range Verification Report for " + LrName);

                AddHeaderInfo();
                AddVerificationResults();
                // Passing false makes this a top-level section under a level-2 heading.
                AddEnvInfo_InitialVsFinal("Verification", _verificationData.DataSet, false);


                AddHeading2("Range Verification Data");
                AddMpePlot();
                AddDeTrendedResidualsPlot();
                AddResidualsPlot();

                var calTitle = $"Associated Range Calibration Data";
                AddHeading2(calTitle);
                // AddRangeCalSummary and both environment methods read _calibrationData without
                // their own null checks, so this guard is their precondition.
                if (_calibrationData != null)
                {
                    AddRangeCalSummary();
                    // Passing true nests this table under the calibration heading as a level-3
                    // subsection.
                    AddEnvInfo_InitialVsFinal("Calibration", _calibrationData, true);
                    AddEnvInfo_CalToVer();
                }
                else
                {
                    AddText("No calibration data was selected to associate with this report.").Format.SpaceAfter = Unit.FromInch(0.25);
                }


                AddScannerInfoTable(_controller);
                AddDisclaimerText();

                // Writing comes last, so an exception in any earlier section returns before the
                // file is written.
                WriteToFile(pdfFilename);
                return (true, string.Empty);
            }
            catch (Exception e)
            {
                e.Dismiss("Dismissing Exception", LogLevel.Error);
                return (false, e.Message);
            }
        }

        #region Range Calibration Section
        /// <summary>
        /// Start and end are the earliest and latest measurement timestamps converted to local
        /// time; an empty measurement list makes Min throw, which fails the whole report.
        /// </summary>
        private void AddRangeCalSummary()
        {
            var startTime = _calibrationData.Measurements.Min(m => m.Time.ToDateTime().ToLocalTime());
            var endTime = _calibrationData.Measurements.Max(m => m.Time.ToDateTime().ToLocalTime());

            var slope = _calibrationData.Analysis.FitSlope;

            // The scale factor uses eight decimals in invariant culture, so a slope of 1.0000023
            // prints as "1.00000230" with a '.' separator on any machine.
            string[,] values =
            {
                { "Calibration Start Time:", $"{startTime.ToLongDateString()} {startTime.ToLongTimeString()}" },
                { "Calibration End Time:", $"{endTime.ToLongDateString()} {endTime.ToLongTimeString()}" },
                { "Test Technician:", $"{(!string.IsNullOrEmpty(_calibrationData.OperatorName) ? _calibrationData.OperatorName : "UNKNOWN")}" },
                { "Calculated Scale Factor:", string.Create(CultureInfo.InvariantCulture, $"{slope:F8}")},
                { "Number of Rail Positions:", $"{_calibrationData.Measurements.Count}"}
            };
            AddTable(new[] {2.0, 3.0}, null, values, true);
            AddSpace(Unit.FromInch(0.125));
        }


        /// <summary>
        /// Scans the measurements twice with the selector. For head temperatures 20.1, 20.6 and
        /// 20.4 it returns (20.1, 20.6, 0.5). It throws on an empty measurement list.
        /// </summary>
        private (double min, double max, double spread) EnvDelta(RangeCalDataSet data, Func<RangeCalEnvironment, double> f)
        {
            var min = data.Measurements.Min(m => f(m.Environment));
            var max = data.Measurements.Max(m => f(m.Environment));
            var spread = max - min;
            return (min, max, spread);
        }
        /// <summary>
        /// Uses the current culture, unlike the pressure and humidity cells. For example, 20
        /// becomes "20.0 °C (68.0 °F)".
        /// </summary>
        string FormatTemp(double temp) => $"{temp:F1} °C ({C2F(temp):F1} °F)";
        /// <summary>
        /// Spreads use the delta conversion because a temperature difference has no 32-degree
        /// offset, so 2.0 becomes "2.0 °C (3.6 °F)" and not 35.6 °F.
        /// </summary>
        string FormatTempDelta(double temp) => $"{temp:F1} °C ({C2F_Delta(temp):F1} °F)"; // delta temp
        /// <summary>
        /// Builds one row per sensor, with minimum, maximum and spread taken across every
        /// measurement of the single data set passed in.
        /// </summary>
        void AddEnvInfo_InitialVsFinal(string type, RangeCalDataSet dataSet, bool isSubsection)
        {
            var environmentTitle = $"Environment During {type}";
            var heading = isSubsection ? AddHeading3(environmentTitle) : AddHeading2(environmentTitle);
            // KeepWithNext stops the heading from being stranded at the bottom of a page apart
            // from its table.
            heading.Format.KeepWithNext = true;

            var (minP, maxP, spreadP) = EnvDelta(dataSet, env => env.AirPressure);
            var (minH, maxH, spreadH) = EnvDelta(dataSet, env => env.Humidity);

            var (minAir, maxAir, spreadAir) = EnvDelta(dataSet, env => env.HygroTemp);
            var (minHead, maxHead, spreadHead) = EnvDelta(dataSet, env => env.HeadTemp);
            
            var (minFiber, maxFiber, spreadFiber) = EnvDelta(dataSet, env => env.Fiber1Temp);
            var (minIoa, maxIoa, spreadIoa) = EnvDelta(dataSet, env => env.IoaBottomTemp);
            var (minLrm, maxLrm, spreadLrm) = EnvDelta(dataSet, env => env.IcsmModuleTemp);
            var (minTec, maxTec, spreadTec) = EnvDelta(dataSet, env => env.IcsmTecBaseTemp);


            string[] headers = { "Sensor", "Minimum", "Maximum", "Spread" };
            // Pressure is divided by 100 before it is labelled mbar, so 101325 prints as "1013.3
            // mbar". Humidity is shown unscaled with a percent sign.
            string[,] values =
            {
                { "Air Temperature:", $"{FormatTemp(minAir)}", $"{FormatTemp(maxAir)}", $"{FormatTempDelta(spreadAir)}" },
                { "Head Temperature:", $"{FormatTemp(minHead)}", $"{FormatTemp(maxHead)}", $"{FormatTempDelta(spreadHead)}" },
                { "Air Pressure:", string.Create(CultureInfo.InvariantCulture, $"{minP /  100.0:F1} mbar"), string.Create(CultureInfo.InvariantCulture, $"{maxP / 100.0:F1} mbar"), string.Create(CultureInfo.InvariantCulture, $"{spreadP / 100.0:F1} mbar")},
                { "Air Humidity:", string.Create(CultureInfo.InvariantCulture, $"{minH:F1}%"), string.Create(CultureInfo.InvariantCulture, $"{maxH:F1}%"), string.Create(CultureInfo.InvariantCulture, $"{spreadH:F1}%")},
                { "IOA Bottom Air Temp.:", $"{FormatTemp(minIoa)}", $"{FormatTemp(maxIoa)}", $"{FormatTempDelta(spreadIoa)}" },
                { "Fiber Temperature:", $"{FormatTemp(minFiber)}", $"{FormatTemp(maxFiber)}", $"{FormatTempDelta(spreadFiber)}" },
                { "LRM Module Temperature:", $"{FormatTemp(minLrm)}", $"{FormatTemp(maxLrm)}", $"{FormatTempDelta(spreadLrm)}" },
                { "TEC Base Temperature:", $"{FormatTemp(minTec)}", $"{FormatTemp(maxTec)}", $"{FormatTempDelta(spreadTec)}" },
            };
            // KeepTogether stops the sensor table from splitting across a page break.
            AddTable(new[] { 1.5, 1.25, 1.25, 1.25 }, headers, values, true).Format.KeepTogether = true;
            AddSpace(Unit.FromInch(0.125));
        }
        /// <summary>
        /// Reports one combined range spanning both runs: each sensor's minimum is the lower of the
        /// two set minimums, its maximum the higher of the two maximums, and the spread is
        /// recomputed from those.
        /// </summary>
        void AddEnvInfo_CalToVer()
        {
            var heading = AddHeading3("Environment From Calibration to Verification");
            heading.Format.KeepWithNext = true;

            var (cMinP, cMaxP, _) = EnvDelta(_verificationData.DataSet, env => env.AirPressure);
            var (cMinH, cMaxH, _) = EnvDelta(_verificationData.DataSet, env => env.Humidity);
            
            var (cMinAir, cMaxAir, _) = EnvDelta(_verificationData.DataSet, env => env.HygroTemp);
            var (cMinHead, cMaxHead, _) = EnvDelta(_verificationData.DataSet, env => env.HeadTemp);
            
            var (cMinFiber, cMaxFiber, _) = EnvDelta(_verificationData.DataSet, env => env.Fiber1Temp);
            var (cMinIoa, cMaxIoa, _) = EnvDelta(_verificationData.DataSet, env => env.IoaBottomTemp);
            var (cMinLrm, cMaxLrm, _) = EnvDelta(_verificationData.DataSet, env => env.IcsmModuleTemp);
            var (cMinTec, cMaxTec, _) = EnvDelta(_verificationData.DataSet, env => env.IcsmTecBaseTemp);

            var (vMinP, vMaxP, _) = EnvDelta(_calibrationData, env => env.AirPressure);
            var (vMinH, vMaxH, _) = EnvDelta(_calibrationData, env => env.Humidity);

            var (vMinAir, vMaxAir, _) = EnvDelta(_calibrationData, env => env.HygroTemp);
            var (vMinHead, vMaxHead, _) = EnvDelta(_calibrationData, env => env.HeadTemp);
            
            var (vMinFiber, vMaxFiber, _) = EnvDelta(_calibrationData, env => env.Fiber1Temp);
            var (vMinIoa, vMaxIoa, _) = EnvDelta(_calibrationData, env => env.IoaBottomTemp);
            var (vMinLrm, vMaxLrm, _) = EnvDelta(_calibrationData, env => env.IcsmModuleTemp);
            var (vMinTec, vMaxTec, _) = EnvDelta(_calibrationData, env => env.IcsmTecBaseTemp);

            // Per-set spreads are discarded because the combined spread can't be built from them.
            // Example: one set's air temperatures run 20.0–20.5 and the other's 21.0–21.4, giving
            // min 20.0, max 21.4 and spread 1.4.
            double minP = Double.Min(cMinP, vMinP), maxP= Double.Max(cMaxP, vMaxP);
            double spreadP = maxP-minP;
            double minH = Double.Min(cMinH, vMinH), maxH = Double.Max(cMaxH, vMaxH);
            double spreadH = maxH - minH;
            
            double minAir = Double.Min(cMinAir, vMinAir), maxAir = Double.Max(cMaxAir, vMaxAir);
            double spreadAir = maxAir - minAir;
            double minHead = Double.Min(cMinHead, vMinHead), maxHead = Double.Max(cMaxHead, vMaxHead);
            double spreadHead = maxHead - minHead;
            
            double minFiber = Double.Min(cMinFiber, vMinFiber), maxFiber = Double.Max(cMaxFiber, vMaxFiber);
            double spreadFiber = maxFiber - minFiber;
            double minIoa = Double.Min(cMinIoa, vMinIoa), maxIoa = Double.Max(cMaxIoa, vMaxIoa);
            double spreadIoa = maxIoa - minIoa;
            double minLrm = Double.Min(cMinLrm, vMinLrm), maxLrm = Double.Max(cMaxLrm, vMaxLrm);
            double spreadLrm = maxLrm - minLrm;
            double minTec = Double.Min(cMinTec, vMinTec), maxTec = Double.Max(cMaxTec, vMaxTec);
            double spreadTec = maxTec - minTec;

            string[] headers = { "Sensor", "Minimum", "Maximum", "Spread" };
            string[,] values =
            {
                { "Air Temperature:", $"{FormatTemp(minAir)}", $"{FormatTemp(maxAir)}", $"{FormatTempDelta(spreadAir)}" },
                { "Head Temperature:", $"{FormatTemp(minHead)}", $"{FormatTemp(maxHead)}", $"{FormatTempDelta(spreadHead)}" },
                { "Air Pressure:", string.Create(CultureInfo.InvariantCulture, $"{minP / 100.0:F1} mbar"), string.Create(CultureInfo.InvariantCulture, $"{maxP / 100.0:F1} mbar"), string.Create(CultureInfo.InvariantCulture, $"{spreadP / 100.0:F1} mbar")},
                { "Air Humidity:", string.Create(CultureInfo.InvariantCulture, $"{minH:F1}%"), string.Create(CultureInfo.InvariantCulture, $"{maxH:F1}%"), string.Create(CultureInfo.InvariantCulture, $"{spreadH:F1}%")},
                { "IOA Bottom Air Temp.:", $"{FormatTemp(minIoa)}", $"{FormatTemp(maxIoa)}", $"{FormatTempDelta(spreadIoa)}" },
                { "Fiber Temperature:", $"{FormatTemp(minFiber)}", $"{FormatTemp(maxFiber)}", $"{FormatTempDelta(spreadFiber)}" },
                { "LRM Module Temperature:", $"{FormatTemp(minLrm)}", $"{FormatTemp(maxLrm)}", $"{FormatTempDelta(spreadLrm)}" },
                { "TEC Base Temperature:", $"{FormatTemp(minTec)}", $"{FormatTemp(maxTec)}", $"{FormatTempDelta(spreadTec)}" },
            };
            AddTable(new[] { 1.5, 1.25, 1.25, 1.25 }, headers, values, true).Format.KeepTogether = true;
            AddSpace(Unit.FromInch(0.125));
        }

        #endregion

        /// <summary>
        /// 20 °C gives 9·20/5 = 36, plus 32, which is 68 °F.
        /// </summary>
        private static double C2F(double c) => (9*c/5.0) + 32;
        /// <summary>
        /// A scale-only conversion for differences, so a 1 °C spread becomes 1.8 °F.
        /// </summary>
        private static double C2F_Delta(double c) => (9*c/5.0); // delta temp

        private void AddHeaderInfo()
        {
            // The header times span the verification measurements only; an empty set throws here,
            // before any other section is added.
            var startTime = _verificationData.DataSet.Measurements.Min(m => m.Time.ToDateTime().ToLocalTime());
            var endTime = _verificationData.DataSet.Measurements.Max(m => m.Time.ToDateTime().ToLocalTime());

            string[,] values =
            {
                { "System:", $"{LrName}" },
                { "Measurement Start Time:", $"{startTime.ToLongDateString()} {startTime.ToLongTimeString()}" },
                { "Measurement End Time:", $"{endTime.ToLongDateString()} {endTime.ToLongTimeString()}" },
                { "Test Technician:", $"{Operator}"}
            };
            // Passes default as the fourth argument where the other tables pass true.
            AddTable(new[] { 2.0, 3.0 }, null, values, default);
            AddSpace(Unit.FromInch(0.125));
        }

        /// <summary>
        /// Recomputes every residual from the stored fit, then derives scale error, RMS and a
        /// 2-sigma figure and colours each measured cell against its limit.
        /// </summary>
        void AddVerificationResults()
        {
            var slope = _verificationData.DataSet.Analysis.FitSlope;
            var offset = _verificationData.DataSet.Analysis.FitOffset;
            var residuals = new List<double>();
            foreach (var m in _verificationData.DataSet.Measurements)
            {
                var actual = m.InterferometerRange;
                // Each residual is the fitted range minus the interferometer reference, times 1e6
                // and shown in µm. With slope 1.000001, offset 0, range 10 and actual 10.000005,
                // the residual is 5.0.
                var r = m.RangeData.Select(p => (slope * p.Range + offset - actual) * 1.0e+6);
                residuals.AddRange(r);
            }

            // A slope of 1.000002 gives -2.00 ppm. The colour check compares the absolute value,
            // so this passes the 2.5 ppm limit.
            var ppm = (1.0 - slope) * 1.0e+6;
            var rms = residuals.Rms();
            // The certificate value is twice the RMS, so an RMS of 3.1 µm gives 6.2 µm, within the
            // 10 µm limit.
            var spec = rms * 2;
            // The limits 2.5, 5.0 and 10.0 appear both in these spec strings and in the colour
            // checks below, so a limit change has to touch both places.
            string[] header = { string.Empty, "Measured", "Spec" };
            string[,] values =
            {
                { "Scale Error of Overall Data:", string.Create(CultureInfo.InvariantCulture, $"{ppm:F2} ppm"), string.Create(CultureInfo.InvariantCulture, $"≤ {2.5:F2} ppm") },
                { "Residual Error (RMS):", string.Create(CultureInfo.InvariantCulture, $"{rms:F2} µm"), string.Create(CultureInfo.InvariantCulture, $"≤ {5.0:F2} µm") },
                { "2-Sigma Value for Certificate:", string.Create(CultureInfo.InvariantCulture, $"{spec:F2} µm"), string.Create(CultureInfo.InvariantCulture, $"≤ {10.0:F2} µm")},

            };

            // The tuple keys line up with the Measured column of each row in values, and each
            // colour comes from the same comparison as the spec text.
            var cellColors = new Dictionary<Tuple<int, int>, MigraDocCore.DocumentObjectModel.Color>()
            {
                { new Tuple<int, int>(0, 1), Math.Abs(ppm) <= 2.5 ? CellColorGood : CellColorBad },
                { new Tuple<int, int>(1, 1), rms <= 5.0 ? CellColorGood : CellColorBad },
                { new Tuple<int, int>(2, 1), spec <= 10.0 ? CellColorGood : CellColorBad },

            };
            // The heading is added only after the figures are computed, so it sits directly above
            // the results table.
            AddHeading2("Range Verification Results");
            AddTable(new[] { 2.0, 1.0, 1.0 }, header, values, true, cellColors);
            AddSpace(Unit.FromInch(0.125));

        }

        void AddMpePlot()
        {
            // The chart is rendered to 1200x550 PNG bytes in memory and embedded in the PDF, not
            // saved to disk.
            var plot = new ScottPlot.Plot();
            _verificationData.RenderMpeChart(plot);
            var imageBytes = plot.GetImageBytes(1200, 550, ImageFormat.Png);
            AddImage(1200, 650, imageBytes);
        }

        void AddDeTrendedResidualsPlot()
        {
            var plot = new Plot();
           
            // true selects the de-trended residual chart; AddResidualsPlot passes false for the
            // plain one, and both follow the same render-and-embed steps.
            _verificationData.RenderResidualChart(plot, true);
            var imageBytes = plot.GetImageBytes(1200, 550, ImageFormat.Png);
            AddImage(1200, 650, imageBytes);

        }
        void AddResidualsPlot()
        {
            var plot = new Plot();

            _verificationData.RenderResidualChart(plot, false);
            var imageBytes = plot.GetImageBytes(1200, 550, ImageFormat.Png);
            AddImage(1200, 650, imageBytes);

        }

        public (bool, string) WriteCalibrationReportToFile(string pdfFilename)
        {
            return (false, "Not implemented.");
        }
    }
}
