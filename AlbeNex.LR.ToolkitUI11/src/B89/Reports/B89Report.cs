/*
 * Builds a B89 or B89 Lite PDF report from a B89DataVm and a Controller, using the BaseLrReport
 * helpers to add headings, tables and images in a fixed order before writing the file. Charts are
 * drawn offscreen with the same view-model rendering methods the pages use and embedded as JPEG
 * bytes. Header counts and view statistics leave out the Initial view. The environment table takes
 * the minimum and maximum over every measured target in all views. A failure at any step is turned
 * into a false result carrying the exception message.
 */
using System.Globalization;
using MigraDocCore.DocumentObjectModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.B89.Models;
using AlbeNex.LR.ToolkitUI11.B89.ViewModels;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.UI11.Helpers;
using ScottPlot;
using Color = MigraDocCore.DocumentObjectModel.Color;

namespace AlbeNex.LR.ToolkitUI11.B89.Reports;

/// <summary>
/// Generate B89 PDF report.
/// </summary>
internal class B89Report : BaseLrReport
{
    private readonly Controller _controller;
    private readonly B89DataVm _data;
    
    public B89Report(Controller controller, B89DataVm data)
    {
        _controller = controller;
        _data = data;
    }

    /// <summary>
    /// Both names fall back to "UNKNOWN" so the header never shows an empty operator or host.
    /// </summary>
    private string Operator => string.IsNullOrEmpty(_data.OperatorName) ? "UNKNOWN" : _data.OperatorName;
    private string LrName => _controller.IsConnected ? _controller.HostName : "UNKNOWN";

    /// <summary>
    /// Sections appear in the PDF in the order they are added here. On success this returns (true,
    /// ""); any exception while building or writing returns (false, message) and is not rethrown.
    /// </summary>
    public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename)
    {
        try
        {
            var title = _data.IsFull ? "B89" : "B89 Lite";
            SetTitle($"{title} Report for {LrName}");
            AddHeaderInfo();
            // KeepWithNext keeps each heading on the same page as the content that follows it.
            AddHeading2("View Summary").Format.KeepWithNext = true;
            AddMeasurementPlot();
            AddHeading2("View Statistics").Format.KeepWithNext = true;
            AddMeasurementStats();
            AddHeading2("End-On Measurement").Format.KeepWithNext = true;
            AddEndOnPlot();
            AddEndOnStats();
            AddEnvInfo();
            AddScannerInfoTable(_controller);
            AddDisclaimerText();
            WriteToFile(pdfFilename);
            return new(true, string.Empty);
        }
        catch (Exception e)
        {
            e.Dismiss();
            return new(false, e.Message);
        }
    }

    /// <summary>
    /// Applies f to measured targets across all views and drops non-finite readings. For example,
    /// 20.1, 21.4 and 20.8 give (20.1, 21.4, 1.3). With no readings, all three values come out NaN.
    /// </summary>
    private (double Min, double Max, double Delta) EnvDelta(Func<B89TargetVm, double> f)
    {
        var temps = new List<double>();
        foreach (var view in _data.Views)
        {
            temps.AddRange(view.Targets
                .Where(t => t.IsMeasured && double.IsFinite(f(t)))
                .Select(f));
        }
        var min = temps.Count > 0 ? temps.Min() : double.NaN;
        var max = temps.Count > 0 ? temps.Max() : double.NaN;
        var delta = max - min;
        return new(min, max, delta);
    }
    
    private string FormatTemp(double temp)
    {
        return $"{temp:F1} °C ({C2F(temp):F1} °F)";
    }
    
    /// <summary>
    /// A spread has no 32-degree offset, so it is only scaled: a 1.3 °C spread prints as 2.3 °F,
    /// not 34.3 °F.
    /// </summary>
    private string FormatTempDelta(double temp)
    {
        return $"{temp:F1} °C ({C2F_Delta(temp):F1} °F)";
    }

    private void AddEnvInfo()
    {
        AddHeading2("Environment During Measurement").Format.KeepWithNext = true;

        var (minPressure, maxPressure, deltaPressure) = EnvDelta(env => env.AirPressure);
        var (minHumidity, maxHumidity, deltaHumidity) = EnvDelta(env => env.Humidity);
        var (minAirTemp, maxAirTemp, deltaAirTemp) = EnvDelta(env => env.AirTemp);
        var (minHeadTemp, maxHeadTemp, deltaHeadTemp) = EnvDelta(env => env.HeadTemp);
        var (minFiberTemp, maxFiberTemp, deltaFiberTemp) = EnvDelta(env => env.FiberTemp);
        var (minIoaTemp, maxIoaTemp, deltaIoaTemp) = EnvDelta(env => env.IoaBottomTemp);
        var (minModuleTemp, maxModuleTemp, deltaModuleTemp) = EnvDelta(env => env.LrmModuleTemp);
        var (minBaseTemp, maxBaseTemp, deltaBaseTemp) = EnvDelta(env => env.LrmTecBaseTemp);

        string[] headers = ["Sensor", "Minimum", "Maximum", "Spread"];
        // Pressure is divided by 100 before printing, so 101325 becomes "1013.3 mbar". Humidity is
        // printed unscaled. Both use the invariant culture, so the decimal point is a dot in every
        // locale, while FormatTemp uses the current culture.
        string[,] data =
        {
            { 
                "Air Temperature:",
                FormatTemp(minAirTemp),
                FormatTemp(maxAirTemp),
                FormatTempDelta(deltaAirTemp)
            },
            { 
                "Head Temperature:",
                FormatTemp(minHeadTemp),
                FormatTemp(maxHeadTemp),
                FormatTempDelta(deltaHeadTemp)
            },
            {
                "Air Pressure:",
                string.Format(CultureInfo.InvariantCulture, "{0:F1} mbar", minPressure / 1e2),
                string.Format(CultureInfo.InvariantCulture, "{0:F1} mbar", maxPressure / 1e2),
                string.Format(CultureInfo.InvariantCulture, "{0:F1} mbar", deltaPressure / 1e2)
            },
            {
                "Air Humidity:",
                string.Format(CultureInfo.InvariantCulture, "{0:F1}%", minHumidity),
                string.Format(CultureInfo.InvariantCulture, "{0:F1}%", maxHumidity),
                string.Format(CultureInfo.InvariantCulture, "{0:F1}%", deltaHumidity)
            },
            { 
                "IOA Bottom Air Temp.:",
                FormatTemp(minIoaTemp),
                FormatTemp(maxIoaTemp),
                FormatTempDelta(deltaIoaTemp)
            },
            { 
                "Fiber Temperature:",
                FormatTemp(minFiberTemp),
                FormatTemp(maxFiberTemp),
                FormatTempDelta(deltaFiberTemp)
            },
            { 
                "LRM Module Temperature:",
                FormatTemp(minModuleTemp),
                FormatTemp(maxModuleTemp),
                FormatTempDelta(deltaModuleTemp)
            },
            { 
                "LRM TEC Base Temperature:",
                FormatTemp(minBaseTemp),
                FormatTemp(maxBaseTemp),
                FormatTempDelta(deltaBaseTemp)
            },
        };
        // KeepTogether keeps the whole sensor table on one page.
        var table = AddTable([1.5, 1.25, 1.25, 1.25], headers, data, true);
        table.Format.KeepTogether = true;
        AddSpace(Unit.FromInch(0.125));
    }

    private static double C2F(double c)
    {
        // For example, 20 °C gives 9·20/5 + 32 = 68 °F.
        return 9.0 * c / 5.0 + 32;
    }

    private static double C2F_Delta(double c)
    {
        return 9.0 * c / 5.0;
    }

    private void AddHeaderInfo()
    {
        // DateTime.MinValue serves as the "no time" marker: such targets are skipped, and an empty
        // set prints "UNKNOWN".
        var times = new List<DateTime>();
        foreach (var view in _data.Views)
        {
            times.AddRange(view.Targets
                .Where(t => t.IsMeasured && t.Time > DateTime.MinValue)
                .Select(t => t.Time)
            );
        }
        var min = times.Count > 0 ? times.Min() : DateTime.MinValue;
        var max = times.Count > 0 ? times.Max() : DateTime.MinValue;
        var startTime = min > DateTime.MinValue ? $"{min.ToLongDateString()} {min.ToLongTimeString()}" : "UNKNOWN";
        var endTime = max > DateTime.MinValue ? $"{max.ToLongDateString()} {max.ToLongTimeString()}" : "UNKNOWN";

        // nTotal counts every error percentage in non-Initial views, and nValid counts only the
        // finite ones. The buckets use the absolute value as a fraction of MPE. For example, -0.6,
        // 0.2, NaN and 1.1 give 3/4 valid, with one value each in <50%, 50–75% and >100%. Exactly
        // 0.5 falls in 50–75%, and exactly 1.0 falls in over 100%.
        int nValid = 0, nTotal = 0;
        int nLtHalf = 0, nHalfTo3Quar = 0, nThreeQuarTo1 = 0, nGt1 = 0;
        foreach (var view in _data.Views.Where(v => v.ViewType != B89View.B89ViewType.Initial))
        {
            foreach (var error in view.ErrorPercentages.Select(Math.Abs))
            {
                nTotal++;
                if (!double.IsFinite(error)) continue;
                nValid++;
                if (error < 0.5)
                {
                    nLtHalf++;
                }
                else if (error < 0.75)
                {
                    nHalfTo3Quar++;
                }
                else if (error < 1.0)
                {
                    nThreeQuarTo1++;
                }
                else
                {
                    nGt1++;
                }
            }
        }

        string[,] data =
        {
            { "System:", LrName },
            { "Measurement Start Time:", startTime },
            { "Measurement End Time:", endTime },
            { "Test Technician:", Operator },
            { "# of measurements:", $"{nValid}/{nTotal}" },
            { "# of meas. less than 50% MPE:", $"{nLtHalf}/{nValid}" },
            { "# of meas. between 50% and 75% MPE:", $"{nHalfTo3Quar}/{nValid}" },
            { "# of meas. between 75% and 100% MPE:", $"{nThreeQuarTo1}/{nValid}" },
            { "# of meas. over 100% MPE:", $"{nGt1}/{nValid}" },
        };

        // Keys are (row, column) indices into data above, so rows 4 and 6–8 must be updated if
        // rows are reordered. The under-50% row is never coloured.
        var colors = new Dictionary<Tuple<int, int>, Color>();
        if (nValid < nTotal) colors[new Tuple<int, int>(4, 1)] = CellColorBad;
        if (nHalfTo3Quar > 0) colors[new Tuple<int, int>(6, 1)] = CellColorWarn;
        if (nThreeQuarTo1 > 0) colors[new Tuple<int, int>(7, 1)] = CellColorWarn;
        if (nGt1 > 0) colors[new Tuple<int, int>(8, 1)] = CellColorBad;
        
        AddTable([3, 3], null, data, true, colors);
        AddSpace(Unit.FromInch(0.125));
    }

    private void AddMeasurementStats()
    {
        // The row count uses the same Initial-view filter as the loop, so index stays inside the
        // array.
        var report = new string[_data.Views.Count(v => v.ViewType != B89View.B89ViewType.Initial), 2];
        var index = 0;
        var colors = new Dictionary<Tuple<int, int>, Color>();
        foreach (var view in _data.Views.Where(v => v.ViewType != B89View.B89ViewType.Initial))
        {
            report[index, 0] = view.Name;
            // A view with no error percentages also passes All and is shown as "--" in bad colour.
            if (view.ErrorPercentages.All(double.IsNaN))
            {
                report[index, 1] = "--";
                colors[new Tuple<int, int>(index, 1)] = CellColorBad;
            }
            else
            {
                // Values above 0.5 up to and including 1.0 are a warning, above 1.0 are bad, and
                // 0.5 or less are uncoloured. For example, 0.82 prints "82.0%" as a warning.
                var maxAbs = view.MaxAbsViewErrorPercentage;
                report[index, 1] = $"{view.MaxAbsViewErrorPercentage*100:F1}%";
                colors[new Tuple<int, int>(index, 1)] =
                    (maxAbs > 0.50) ? (maxAbs <= 1.0) ? CellColorWarn : CellColorBad : CellColorNone;
            }
            index++;
        }

        AddTable([2, 1.25], ["View", "Max Abs MPE"], report, true, colors);
        AddSpace(Unit.FromInch(0.125));
    }

    private void AddMeasurementPlot()
    {
        // force plot offscreen for rendering using same class as in B89 page
        var plot = new Plot();
        _data.RenderB89Chart(plot);

        var bytes = plot.GetImageBytes(1200, 550, ImageFormat.Jpeg);
        AddImage(1200, 650, bytes);
    }

    private void AddEndOnPlot()
    {
        // force plot offscreen for rendering using same class as in B89 page
        var plot = new Plot();
        _data.RenderB89EndOnChart(plot);
        var bytes = plot.GetImageBytes(1200, 450, ImageFormat.Jpeg);
        AddImage(1200, 550, bytes);
    }

    private void AddEndOnStats()
    {
        // Without an Initial view, the end-on statistics table is left out, although the end-on
        // plot above is still added. Distances are shown in the user's current linear unit.
        if (_data.Views.FirstOrDefault(v => v.ViewType == B89View.B89ViewType.Initial) == null) return;
        string[,] data =
        {
            { "Mean distance:", UnitsHelper.LinearToUserStr(_data.IntraBallDistance) },
            { "Standard deviation:", UnitsHelper.LinearToUserStr(_data.IntraBallDistanceStdDev) },
            { "# of measurements:", _data.IntraBallN.ToString() },
        };
        AddTable([2, 3], null, data, true);
        AddSpace(Unit.FromInch(0.125));
    }
}
