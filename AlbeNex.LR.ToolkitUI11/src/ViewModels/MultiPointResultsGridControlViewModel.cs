/*
 * Collects graded motion results for display and can also append each one as a CSV line to a log
 * file. Setting LogFile arms a flag, so the next AddResult writes a title and a column header
 * before its row. SimpleResultString counts the entries by grade.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal class MultiPointResultsGridControlViewModel
{
    public ObservableCollection<MultiPointResultsEntry> ResultsEntries { get; } = new();
    private string? _logFile;
    private bool _writeHeader;
        
    public string? LogFile
    {
        set {
            // Any assignment, even of the same path, re-arms the header, so the next result starts
            // a new section in the file.
            _logFile = value;
            _writeHeader = true;
        }
        get => _logFile;
    }

    public async Task AddResult(MultiPointResultsEntry result)
    {  
        ResultsEntries.Add(result);
        if (LogFile != null) {
            // The file is opened in append mode for each result and disposed in finally, which
            // releases the handle even when a write throws.
            StreamWriter writer = new StreamWriter(LogFile, true);
            try {
                // Write header only once
                if (_writeHeader) {
                    await writer.WriteLineAsync("Motion Results");
                    await writer.WriteLineAsync("Motion ID,Axis,Start [deg],Step [deg],Time [msec],Result");
                    // The flag is cleared only after both header lines are written, so if writing
                    // them throws, the next result tries the header again.
                    _writeHeader = false;
                }
                await writer.WriteLineAsync(result.ToCsv());
            }
            finally {
                await writer.DisposeAsync();
            }
        }
    }

    public void ClearResults()
    {
        ResultsEntries.Clear();
    }
        
    public string SimpleResultString()
    {
        // Grades are taken once into an array and then counted per grade. With no entries, every
        // count is 0.
        MultiPointResult[] results = ResultsEntries.Select(e => e.MultiPointResult).ToArray();
        return $"Iterations: {results.Length}; " +
               $"Excellent: {results.Count(r => r == MultiPointResult.Excellent)}; " +
               $"Good: {results.Count(r => r == MultiPointResult.Good)}; " +
               $"OK: {results.Count(r => r == MultiPointResult.OK)}; " +
               $"Fail: {results.Count(r => r == MultiPointResult.Fail)}";
    }
}
