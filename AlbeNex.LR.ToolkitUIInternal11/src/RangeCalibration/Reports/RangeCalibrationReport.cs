/*
 * Builds a PDF range calibration report for one LR from a RangeCalibrationStatus, using the
 * section helpers inherited from BaseLrReport. GenerateReport is the only public entry point. It
 * appends the sections in a fixed order: header, fit results, three charts, an environment min/max
 * table, the apply log, scanner info and a disclaimer. It then writes the file. Every section
 * reads the same DataSet, and the charts are drawn by the status object into ScottPlot plots that
 * are embedded as image bytes.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto;
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;
using ScottPlot;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Reports;

class RangeCalibrationReport(Controller controller, RangeCalibrationStatus calibrationData) : BaseLrReport
{
    /// <summary>
    /// The controller is used only for the scanner info table near the end of the report.
    /// </summary>
    private readonly Controller _controller = controller;
    private readonly RangeCalibrationStatus _calibrationData = calibrationData;

    /// <summary>
    /// Both the operator name and the LR name fall back to "UNKNOWN" when the stored value is null
    /// or empty.
    /// </summary>
    public string Operator => string.IsNullOrEmpty(_calibrationData.DataSet.OperatorName) ? "UNKNOWN" : _calibrationData.DataSet.OperatorName;
    public string LrName => string.IsNullOrEmpty(_calibrationData.LrName) ? "UNKNOWN" : _calibrationData.LrName;

    public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename)
    {
        // Each Add call appends to the document, so the call order here is the section order in
        // the PDF. An exception from any step, including Min/Max over an empty Measurements list,
        // is caught below and returned as (false, message) instead of being thrown.
        try
        {
            SetTitle($"Range Calibration Report for {LrName}");

            AddHeaderInfo();

            AddCalibrationResults();

            AddHeading2($"Range Calibration Data");
            // The three charts share the single heading above, and appear as measurements, then
            // de-trended residuals, then MPE.
            AddMeasurementPlot();
            AddDeTrendedResidualsPlot();
            AddMpePlot();

            AddEnvInfo_InitialVsFinal("Calibration", _calibrationData.DataSet);
            AddApplyLog();
            
            AddScannerInfoTable(_controller);
            AddDisclaimerText();
            WriteToFile(pdfFilename);
            return (true, string.Empty);
        }
        catch (Exception e)
        {
            e.Dismiss();
            return (false, e.Message);
        }
    }

    private void AddApplyLog()
    {
        AddHeading2($"Applied Values Log");
        // Only log entries whose message begins with "Apply:" are listed; other log entries are
        // ignored.
        var applyLogs = _calibrationData.DataSet.Log.Where(e => e.Message.StartsWith("Apply:")).ToArray();
        if (applyLogs.Length == 0)
        {
            AddLogText("[There is no record of this calibration being applied to an LR.]");
        }
        else
        {
            foreach (var entry in applyLogs)
            {
                var time = entry.Time.ToDateTime().ToLocalTime();
                // Substring(7) drops the six-character "Apply:" prefix plus one more character, so
                // "Apply: scale 1.00000200" prints as "scale 1.00000200". Each such message must
                // be at least seven characters long.
                var text = $"{time.ToShortDateString()} {time.ToShortTimeString()}\t{entry.Message.Substring(7)}";
                AddLogText(text);
            }
        }
    }

    /// <summary>
    /// Applies the selector to every measurement's environment and returns the extremes and their
    /// difference. For example, head temperatures 20.1, 21.4 and 20.7 give Min 20.1, Max 21.4 and
    /// Spread 1.3.
    /// </summary>
    private (double Min, double Max, double Spread) EnvDelta(RangeCalDataSet data, Func<RangeCalEnvironment, double> f)
    {
        double min = data.Measurements.Min(m => f(m.Environment));
        double max = data.Measurements.Max(m => f(m.Environment));
        double del = max - min;
        return (Min: min, Max: max, Spread: del);
    }

    private string FormatTemp(double temp) => $"{temp:F1} °C ({C2F(temp):F1} °F)";
    /// <summary>
    /// Spreads use C2F_Delta because a temperature difference converts without the +32 offset: 1.3
    /// °C prints as 2.3 °F, while an absolute 20.1 °C prints as 68.2 °F.
    /// </summary>
    private string FormatTempDelta(double temp) => $"{temp:F1} °C ({C2F_Delta(temp):F1} °F)";

    private void AddEnvInfo_InitialVsFinal(string type, RangeCalDataSet? dataSet)
    {
        var paragraph = AddHeading2($"Environment During {type}");
        // Keeps the heading on the same page as the table or the placeholder text that follows it.
        paragraph.Format.KeepWithNext = true;
        if (dataSet is null)
        {
            AddText("No calibration data was provided for generating this report.", false, 8).Format.SpaceAfter = Unit.FromInch(0.25);
            return;
        }

        // Each call scans the whole measurement list once for one sensor. The table rows below
        // follow their own order, and the HygroTemp reading is the row labelled as air
        // temperature.
        var (pressureMin, pressureMax, pressureDel) = EnvDelta(dataSet, env => env.AirPressure);
        var (humidityMin, humidityMax, humidityDel) = EnvDelta(dataSet, env => env.Humidity);
        var (hygrometerMin, hygrometerMax, hygrometerDel) = EnvDelta(dataSet, env => env.HygroTemp);
        var (headMin, headMax, headDel) = EnvDelta(dataSet, env => env.HeadTemp);
        var (fiberMin, fiberMax, fiberDel) = EnvDelta(dataSet, env => env.Fiber1Temp);
        var (ioaBottomMin, ioaBottomMax, ioaBottomDel) = EnvDelta(dataSet, env => env.IoaBottomTemp);
        var (icsmMin, icsmMax, icsmDel) = EnvDelta(dataSet, env => env.IcsmModuleTemp);
        var (tecMin, tecMax, tecDel) = EnvDelta(dataSet, env => env.IcsmTecBaseTemp);

        string[] headings = ["Sensor", "Minimum", "Maximum", "Spread"];
        // The pressure rows divide by 100 and are labelled mbar, so a reading of 101325 prints as
        // 1013.3 mbar. Pressure and humidity use the invariant culture, while the temperature
        // strings use the current culture.
        var content = new string[,] {
            //======================================================================================
            { "Air Temperature:",               $"{FormatTemp(hygrometerMin)}",                 $"{FormatTemp(hygrometerMax)}",         $"{FormatTempDelta(hygrometerDel)}" },
            { "Head Temperature:",              $"{FormatTemp(headMin)}",                       $"{FormatTemp(headMax)}",               $"{FormatTempDelta(headDel)}" },
            { "Air Pressure:",                  string.Create(CultureInfo.InvariantCulture, $"{pressureMin / 100.0:F1} mbar"),  string.Create(CultureInfo.InvariantCulture, $"{pressureMax / 100.0:F1} mbar"),  string.Create(CultureInfo.InvariantCulture, $"{pressureDel / 100.0:F1} mbar") },
            { "Air Humidity:",                  string.Create(CultureInfo.InvariantCulture, $"{humidityMin:F1}%"),              string.Create(CultureInfo.InvariantCulture, $"{humidityMax:F1}%"),              string.Create(CultureInfo.InvariantCulture, $"{humidityDel:F1}%") },
            { "IOA Bottom Air Temp.:",          $"{FormatTemp(ioaBottomMin)}",                  $"{FormatTemp(ioaBottomMax)}",          $"{FormatTempDelta(ioaBottomDel)}" },
            { "Fiber Temperature:",             $"{FormatTemp(fiberMin)}",                      $"{FormatTemp(fiberMax)}",              $"{FormatTempDelta(fiberDel)}" },
            { "LRM Module Temperature:",        $"{FormatTemp(icsmMin)}",                       $"{FormatTemp(icsmMax)}",               $"{FormatTempDelta(icsmDel)}" },
            { "TEC Base Temperature:",          $"{FormatTemp(tecMin)}",                        $"{FormatTemp(tecMax)}",                $"{FormatTempDelta(tecDel)}" },
            //======================================================================================
        };
        // There are four widths, one for each heading, and KeepTogether stops the table from
        // splitting across pages.
        AddTable([1.5, 1.25, 1.25, 1.25], headings, content).Format.KeepTogether = true;
        AddSpace(Unit.FromInch(0.125));
    }

    private static double C2F(double c) => 9.0 * c / 5.0 + 32;
    private static double C2F_Delta(double c) => 9.0 * c / 5.0;

    private void AddHeaderInfo()
    {
        // The start and end times are the earliest and latest measurement timestamps converted to
        // local time, not the order in which measurements are stored.
        var startTime = _calibrationData.DataSet.Measurements.Min(m => m.Time.ToDateTime().ToLocalTime());
        var endTime = _calibrationData.DataSet.Measurements.Max(m => m.Time.ToDateTime().ToLocalTime());
        var headerInfos = new string[,] {
            //======================================
            { "System:",                    LrName },
            { "Measurement Start Time:",    $"{startTime.ToLongDateString()} {startTime.ToLongTimeString()}" },
            { "Measurement End Time:",      $"{endTime.ToLongDateString()} {endTime.ToLongTimeString()}" },
            { "Test Technician:",           Operator },
            //======================================
        };
        AddTable([2.0, 3.0], null, headerInfos);
        AddSpace(Unit.FromInch(0.125));
    }

    private void AddCalibrationResults()
    {
        // Each range reading is mapped through the fitted line and compared with that position's
        // interferometer reference. The factor 1e6 matches the µm label. For example, slope
        // 1.000002, offset 0, range 10.0 and actual 10.00001 give an error of 10 µm.
        double slope = _calibrationData.DataSet.Analysis.FitSlope;
        double offset = _calibrationData.DataSet.Analysis.FitOffset;

        List<double> errors = [];
        foreach (RangeCalMeasurement meas in _calibrationData.DataSet.Measurements)
        {
            double actual = meas.InterferometerRange;
            var errs = meas.RangeData.Select(p => ((slope * p.Range + offset) - actual) * 1e6);
            // Readings from all rail positions go into one list, so a position with more readings
            // weighs more in the RMS.
            errors.AddRange(errs);
        }
        var rms = Util.Rms(errors);

        var info = new string[,] {
            //======================================
            { "Calculated Scale Factor:",                   string.Create(CultureInfo.InvariantCulture, $"{slope:F8}") },
            { "Residual Error (RMS):",                      string.Create(CultureInfo.InvariantCulture, $"{rms:F2} µm") },
            { "Number of Rail Positions:",                  null },
            //======================================
        };
        // The count of measurements is reported as the number of rail positions, formatted with
        // the current culture.
        info[2, 1] = _calibrationData.DataSet.Measurements.Count.ToString();

        AddHeading2($"Range Calibration Results");
        AddTable([2.0, 1.0], null, info);
        AddSpace(Unit.FromInch(0.125));
    }

    private void AddMeasurementPlot()
    {
        var plot = new ScottPlot.Plot();
        _calibrationData.RenderMeasurementChart(plot);
        // The plot is rendered into PNG-style image bytes at 1200×550 pixels and then handed to
        // AddImage with the dimensions shown; the MPE and residual charts below follow the same
        // steps.
        var bytes = plot.GetImageBytes(1200, 550);
        AddImage(1200, 650, bytes);
    }

    private void AddMpePlot()
    {
        var plot = new ScottPlot.Plot();
        _calibrationData.RenderMpeChart(plot);
        var bytes = plot.GetImageBytes(1200, 550);
        AddImage(1200, 650, bytes);
    }

    private void AddDeTrendedResidualsPlot()
    {
        var plot = new ScottPlot.Plot();
        _calibrationData.RenderResidualChart(plot, true);
        var bytes = plot.GetImageBytes(1200, 550);
        AddImage(1200, 650, bytes);
    }
}
