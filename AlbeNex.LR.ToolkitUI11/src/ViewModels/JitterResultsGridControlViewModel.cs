/*
 * Grades jitter measurements and shows them in a grid, optionally appending each one to a CSV log.
 * Each entry derives its Pass, Warn or Fail grade from its range, and the grade maps to a screen
 * color and a report color. AddResult adds the entry to the bound collection and, when LogFile is
 * set, opens the file in append mode for that one write. A header is written before the first row
 * after each assignment to LogFile.
 */
using System.Collections.ObjectModel;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;


internal enum JitterResult
{
    Pass,
    Warn,
    Fail
}

internal static class JitterResultExtensions
{
    public static Windows.UI.Color AsColor(this JitterResult result)
    {
        return result switch
        {
            JitterResult.Pass => Microsoft.UI.Colors.Lime,
            JitterResult.Warn => Microsoft.UI.Colors.LightYellow,
            JitterResult.Fail => Microsoft.UI.Colors.LightSalmon,
            _ => throw new ArgumentException("Invalid result for color conversion.")
        };
    }

    internal static MigraDocCore.DocumentObjectModel.Color AsReportColor(this JitterResult result)
    {
        return result switch
        {
            JitterResult.Pass => MigraDocCore.DocumentObjectModel.Colors.LimeGreen,
            JitterResult.Warn => MigraDocCore.DocumentObjectModel.Colors.LightYellow,
            JitterResult.Fail => MigraDocCore.DocumentObjectModel.Colors.LightSalmon,
            _ => throw new ArgumentException("Invalid result for color conversion.")
        };
    }
}

internal partial class JitterResultsEntry(Axis axis, double standardDeviation, double range) :
    CommunityToolkit.Mvvm.ComponentModel.ObservableObject
{
    public Axis Axis { get; } = axis;

    public double StandardDeviation { get; } = standardDeviation;
    public double Range { get; } = range;

    /// <summary>
    /// Recomputed from Range on every read and never stored.
    /// </summary>
    public JitterResult JitterResult => SetResult(Range);

    /// <summary>
    /// Half the range is graded against 50 and 75. A range of 90 gives 45 (Pass), 120 gives 60
    /// (Warn), and 150 gives 75 (Fail).
    /// </summary>
    private static JitterResult SetResult(double range)
    {
        double value = range / 2;
        return value switch
        {
            < 50 => JitterResult.Pass,
            < 75 => JitterResult.Warn,
            _ => JitterResult.Fail
        };
    }

    public string ToCsv()
    {
        return $"{Axis},{StandardDeviation:F2},{Range:F2},{JitterResult}";
    }
}

internal partial class JitterResultsGridControlViewModel
{
    private string? _logFile;
    private bool _writeLogHeader;

    public ObservableCollection<JitterResultsEntry> ResultsEntries { get; } = [];

    public string? LogFile
    {
        get => _logFile;
        set
        {
            _logFile = value;
            // Any assignment, even of the same path, writes the header again on the next
            // AddResult.
            _writeLogHeader = true;
        }
    }

    public async Task AddResult(JitterResultsEntry result)
    {
        ResultsEntries.Add(result);

        if (LogFile is not null)
        {
            // The file is opened and closed on each call, so nothing stays locked between results.
            await using StreamWriter writer = new(LogFile, append: true);
            if (_writeLogHeader)
            {
                await writer.WriteLineAsync("Jitter Results");
                await writer.WriteLineAsync("Axis,Standard Deviation [cnt],Range [cnt],Result");
                _writeLogHeader = false;
            }

            await writer.WriteLineAsync(result.ToCsv());
        }
    }

    /// <summary>
    /// Only clears the grid. The log file and the header flag are left unchanged.
    /// </summary>
    public void ClearResults()
    {
        ResultsEntries.Clear();
    }
}
