using System;
using System.Globalization;

namespace AlbeNex.LR.ToolkitUIInternal11.Reports;

internal partial class RobotTestReport
{
    /// <summary>
    /// The certified (nominal) distance of each ball, in ball order, in millimetres. Balls without
    /// a certified distance show a dash.
    /// </summary>
    private void AddCertifiedDistancesTable(string[] ballNames)
    {
        string[] headers = ["Ball", "Nominal distance (mm)"];
        var data = new string[ballNames.Length, headers.Length];
        for (int i = 0; i < ballNames.Length; i++)
        {
            data[i, 0] = ballNames[i];
            data[i, 1] = i < certifiedDistancesMeters.Length
                ? (certifiedDistancesMeters[i] * 1000.0).ToString("F4", CultureInfo.InvariantCulture)
                : "-";
        }
        AddTable([1.5, 2.0], headers, data, true);
    }
}
