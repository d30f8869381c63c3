using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Reports
{
    /// <summary>
    /// The report's environment section: minimum, maximum and spread of each sensor over the
    /// measured targets of every view, as the B89 report shows it.
    /// </summary>
    internal partial class AngleCalibrateReport
    {
        private void AddEnvInfo()
        {
            AddHeading2("Environment During Measurement").Format.KeepWithNext = true;

            string[] headers = ["Sensor", "Minimum", "Maximum", "Spread"];
            var rows = new List<string[]>
            {
                TempRow("Air Temperature:", t => t.AirTemp),
                TempRow("Head Temperature:", t => t.HeadTemp),
                Row("Air Pressure:", t => t.AirPressure, v => string.Format(CultureInfo.InvariantCulture, "{0:F1} mbar", v / 1e2)),
                Row("Air Humidity:", t => t.AirHumidity, v => string.Format(CultureInfo.InvariantCulture, "{0:F1}%", v)),
                TempRow("IOA Bottom Air Temp.:", t => t.IoaBottomTemp),
                TempRow("Fiber Temperature:", t => t.FiberTemp),
                TempRow("LRM Module Temperature:", t => t.LrmModuleTemp),
                TempRow("LRM TEC Base Temperature:", t => t.LrmTecBaseTemp),
            };
            var data = new string[rows.Count, headers.Length];
            for (int r = 0; r < rows.Count; r++)
                for (int c = 0; c < headers.Length; c++)
                    data[r, c] = rows[r][c];

            var table = AddTable([1.5, 1.25, 1.25, 1.25], headers, data, true);
            table.Format.KeepTogether = true;
            AddSpace(Unit.FromInch(0.125));
        }

        private string[] TempRow(string name, Func<AngleCalTargetVm, double> f)
        {
            var (min, max, delta) = EnvDelta(f);
            return [name, FormatTemp(min), FormatTemp(max), $"{delta:F1} °C ({9.0 * delta / 5.0:F1} °F)"];
        }

        private string[] Row(string name, Func<AngleCalTargetVm, double> f, Func<double, string> format)
        {
            var (min, max, delta) = EnvDelta(f);
            return [name, format(min), format(max), format(delta)];
        }


        /// <summary>With no usable readings the three values are NaN.</summary>
        private (double Min, double Max, double Delta) EnvDelta(Func<AngleCalTargetVm, double> f)
        {
            var values = cdv.Views
                .SelectMany(v => v.Targets)
                .Where(t => t.IsMeasured && double.IsFinite(f(t)))
                .Select(f)
                .ToList();
            var min = values.Count > 0 ? values.Min() : double.NaN;
            var max = values.Count > 0 ? values.Max() : double.NaN;
            return (min, max, max - min);
        }
    }
}
