/*
 * Builds a multi-point test report as a PDF from a controller and two results grid view models.
 * GenerateReport adds, in order, a title naming the connected host, the jitter table, the
 * multi-point table and scanner info separated by eighth-inch spaces, then a disclaimer, and
 * finally writes the file. Each table helper fills a string grid and a color map for its result
 * column before handing both to AddTable.
 */
namespace AlbeNex.LR.ToolkitUI11.Reports;

using System;
using System.Linq;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUI11.ViewModels;

// ReSharper disable once InconsistentNaming
internal class MultiPointReport : BaseLrReport
{
    private readonly Controller _controller;
    private readonly JitterResultsGridControlViewModel _jitterVm;
    private readonly MultiPointResultsGridControlViewModel _resultsVm;

    public MultiPointReport(
        Controller controller,
        JitterResultsGridControlViewModel jitter,
        MultiPointResultsGridControlViewModel results)
    {
        _controller = controller;
        _jitterVm = jitter;
        _resultsVm = results;
    }

    /// <summary>
    /// Falls back to UNKNOWN when not connected, so the title can still be built.
    /// </summary>
    private string LrName => _controller.IsConnected ? _controller.HostName : "UNKNOWN";

    public override (bool Success, string ErrorMessage) GenerateReport(string pdfFilename)
    {
        try
        {
            SetTitle("Multi-Point Test Report for " + LrName);

            // ToArray copies the current entries, so their count fixes the row count of the table
            // grid.
            AddJitterTable(_jitterVm.ResultsEntries.Select(e => e).ToArray());

            AddSpace(MigraDocCore.DocumentObjectModel.Unit.FromInch(0.125));
            AddMultiPointTable(_resultsVm.ResultsEntries.Select(e => e).ToArray());

            AddSpace(MigraDocCore.DocumentObjectModel.Unit.FromInch(0.125));
            AddScannerInfoTable(_controller);

            AddDisclaimerText(null);

            WriteToFile(pdfFilename);

            return (true, string.Empty);
        }
        catch (Exception ex)
        {
            // Any failure while building or writing becomes a false result carrying the exception
            // message instead of being thrown.
            ex.Dismiss("Dismissing Exception");

            return (false, ex.Message);
        }
    }

    // ReSharper disable once InconsistentNaming
    private void AddJitterTable(JitterResultsEntry[] entries)
    {
        var data = new string[entries.Length, 4];
        // Cell colors are keyed by (row, column), and only the Result cell of each row gets one,
        // taken from its jitter result.
        var colors = new System.Collections.Generic.Dictionary<Tuple<int, int>, MigraDocCore.DocumentObjectModel.Color>();

        // Add the data
        var rowIdx = 0;
        foreach (var e in entries)
        {
            data[rowIdx, 0] = $"{e.Axis}";
            data[rowIdx, 1] = $"{e.StandardDeviation:F2}";
            data[rowIdx, 2] = $"{e.Range:F2}";
            data[rowIdx, 3] = $"{e.JitterResult}";

            colors[new Tuple<int, int>(rowIdx, 3)] = e.JitterResult.AsReportColor();
            ++rowIdx;
        }

        AddTable(
            [0.5, 2.00, 1.00, 1.00],
            ["Axis", "Standard Deviation [cnt]", "Range [cnt]", "Result"],
            data,
            true,
            colors);
    }

    // ReSharper disable once InconsistentNaming
    private void AddMultiPointTable(MultiPointResultsEntry[] entries)
    {
        var data = new string[entries.Length, 6];
        var colors = new System.Collections.Generic.Dictionary<Tuple<int, int>, MigraDocCore.DocumentObjectModel.Color>();

        // Add the data
        var rowIdx = 0;
        foreach (var e in entries)
        {
            data[rowIdx, 0] = $"{e.Id}";
            data[rowIdx, 1] = $"{e.Axis}";
            // Start and step are multiplied by 180/π, so a value of π/2 is shown as 90.000 in the
            // degree columns.
            data[rowIdx, 2] = $"{e.Start * 180 / Math.PI:F3}";
            data[rowIdx, 3] = $"{e.Step * 180 / Math.PI:F3}";
            // A missing time string leaves the cell empty rather than null.
            data[rowIdx, 4] = e.TimeStr ?? "";
            data[rowIdx, 5] = $"{e.MultiPointResult}";

            colors[new Tuple<int, int>(rowIdx, 5)] = e.MultiPointResult.AsReportColor();
            ++rowIdx;
        }

        AddTable(
            [0.75, 0.50, 1.00, 1.00, 1.00, 1.00],
            ["ID", "Axis", "Start [deg]", "Step [deg]", "Time [msec]", "Result"],
            data,
            true,
            colors);
    }
}
