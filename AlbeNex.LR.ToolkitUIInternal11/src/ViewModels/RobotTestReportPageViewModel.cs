/*
 * Drives the Robot Test Report page. It keeps a list of selected session files and a table of the
 * certified distances held in the application settings, and turns both into a timestamped PDF.
 * OnNavigatedTo fills the distance table and subscribes to list changes, so that CanGenerate
 * tracks whether any files are listed and whether distances have been imported. Importing a text
 * file converts its millimetre values to metres and saves them with the source path and the UTC
 * time, then refreshes the table. GenerateReport writes the PDF into the measurements folder,
 * keeps its path in _pdfFilename and then opens it through OpenReportFile.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.ToolkitUIInternal11.Reports;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

/// <summary>
/// View model for the Robot Test Report page.
/// </summary>
internal partial class RobotTestReportPageViewModel : ControllerViewModel, INavigationAware
{
    private readonly IUiService _uiService;

    /// <summary>
    /// Number of inter-segment distances defined by this scanner model.
    /// </summary>
    private const int NumSegments = 12;

    /// <summary>
    /// Filter in "description|patterns" form, used only by AddAmFiles, accepting both .am and .json
    /// sessions.
    /// </summary>
    private const string AmFileFilter = "Automeasure Files (*.am;*.json)|*.am;*.json";

    /// <summary>
    /// Path of the last PDF written by GenerateReport, empty until then; OpenReportFile launches
    /// whatever path it holds.
    /// </summary>
    private string _pdfFilename;

    /// <summary>
    /// The navigation service argument is discarded; only the UI service is kept, for the file
    /// dialogs.
    /// </summary>
    public RobotTestReportPageViewModel(INavigationService _, IUiService uiService)
    {
        _uiService = uiService;
        InfoBar = new();
        CertifiedDistancesImportInfo = string.Empty;
        AmFiles = [];
        CertifiedDistancesRows = [];
        _pdfFilename = string.Empty;
    }

    /// <summary>
    /// Gets the info bar view model for displaying report messages and errors.
    /// </summary>
    public NmInfoBarViewModel InfoBar { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the report can be generated.
    /// </summary>
    [ObservableProperty]
    public partial bool CanGenerate { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the report is available.
    /// </summary>
    [ObservableProperty]
    public partial bool ReportAvailable { get; set; }

    /// <summary>
    /// Gets or sets a detail line describing when/where the certified distances were last imported from.
    /// </summary>
    [ObservableProperty]
    public partial string CertifiedDistancesImportInfo { get; set; }

    /// <summary>
    /// Gets the list of recorded sessions (.am / .json) selected for this report.
    /// </summary>
    public ObservableCollection<AmFileRow> AmFiles { get; }

    /// <summary>
    /// Gets the currently stored certified inter-segment distances, displayed in a small table.
    /// </summary>
    public ObservableCollection<DistanceRow> CertifiedDistancesRows { get; }

    // ---------- Navigation ---------- //

    public void OnNavigatedTo(object parameter)
    {
        base.OnActivated();

        // Rebuilds the distance table and import line from settings, which may have changed while
        // the page was away.
        RefreshCertifiedDistancesSummary();

        // Recompute generate-enabled whenever the AM file list changes.
        AmFiles.CollectionChanged += (_, _) => UpdateCanGenerate();

        // Evaluated once here, because the handler above fires only on later changes to the list.
        UpdateCanGenerate();
    }

    public void OnNavigatedFrom()
    {
        base.OnDeactivated();
    }

    // ---------- Local helpers ---------- //

    private void UpdateCanGenerate()
    {
        var settings = Context.Instance.ApplicationSettings.RobotTestReport;
        // Both conditions are needed: for example, two listed files with nothing imported yet give
        // false, and an import with an empty list also gives false.
        CanGenerate = AmFiles.Count > 0 && !string.IsNullOrEmpty(settings.ImportedFromFile);
    }

    private void RefreshCertifiedDistancesSummary()
    {
        var settings = Context.Instance.ApplicationSettings.RobotTestReport;

        // Cleared first so that repeated refreshes, on each navigation or import, do not append
        // duplicate rows.
        CertifiedDistancesRows.Clear();

        var distances = settings.Distances;
        for (var i = 0; i < distances.Length; i++)
        {
            // Labels come from the index, so index 0 gives "0-1" and index 11 gives "11-12". The
            // row count follows the stored array's length, not NumSegments.
            CertifiedDistancesRows.Add(new DistanceRow($"{i}-{i + 1}", distances[i]));
        }

        // The table is still filled from the stored distances even when nothing has been imported;
        // only the info line reports that state.
        if (string.IsNullOrEmpty(settings.ImportedFromFile))
        {
            CertifiedDistancesImportInfo = "Not yet imported.";
            return;
        }

        string importedLabel;
        // RoundtripKind keeps the stored UTC kind, so ToLocalTime shifts the value to local time,
        // shown in the short "g" format of the current culture; an unparsable value is shown raw.
        if (DateTime.TryParse(settings.ImportedDate, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var utc))
        {
            importedLabel = utc.ToLocalTime().ToString("g");
        }
        else
        {
            importedLabel = settings.ImportedDate;
        }

        CertifiedDistancesImportInfo = $"Imported from '{settings.ImportedFromFile}' on {importedLabel}.";
    }

    [RelayCommand]
    private async Task AddAmFiles()
    {
        var settings = Context.Instance.ApplicationSettings.RobotTestReport;

        string folder;
        if (string.IsNullOrEmpty(settings.LastAmFolder))
        {
            // With no remembered folder, the dialog starts in the measurements folder for the
            // connected controller's host.
            folder = PathHelper.UserMeasurementsFolder(Controller.HostName);
        }
        else
        {
            folder = settings.LastAmFolder;
        }

        var options = new OpenFileDialogOptions
        {
            Folder = folder,
            Filters = [AmFileFilter],
        };

        var filePaths = await _uiService.OpenFiles(options);
        // An empty selection means the dialog was cancelled, so neither settings nor the list
        // change.
        if (filePaths.Count == 0)
        {
            return;
        }

        // Remember the folder of the first selected file for next time.
        var firstFolder = Path.GetDirectoryName(filePaths[0]);
        // Only the first file's folder is remembered, and settings are saved straight away, even
        // though the files themselves are not persisted.
        if (!string.IsNullOrEmpty(firstFolder) && firstFolder != settings.LastAmFolder)
        {
            settings.SetLastAmFolder(firstFolder);
            Context.Instance.SaveApplicationSettings();
        }

        foreach (var filePath in filePaths)
        {
            // Skip duplicates.
            if (AmFiles.All(row => row.FilePath != filePath))
            {
                // Each row gets RemoveAmFile as its callback, so a row's Remove command takes it
                // out of this list. Duplicates are detected by exact, case-sensitive path
                // comparison.
                AmFiles.Add(new AmFileRow(filePath, RemoveAmFile));
            }
        }
    }

    private void RemoveAmFile(AmFileRow row)
    {
        // Removing a row raises CollectionChanged, which re-runs UpdateCanGenerate through the
        // OnNavigatedTo subscription.
        AmFiles.Remove(row);
    }

    [RelayCommand]
    private void RemoveAllAmFiles()
    {
        AmFiles.Clear();
    }

    [RelayCommand]
    private async Task ImportCalibratedNominalLengths()
    {
        var settings = Context.Instance.ApplicationSettings.RobotTestReport;

        string folder;
        // Shares LastAmFolder with AddAmFiles, so both dialogs open where the user last picked a
        // file.
        if (string.IsNullOrEmpty(settings.LastAmFolder))
        {
            folder = PathHelper.UserMeasurementsFolder(Controller.HostName);
        }
        else
        {
            folder = settings.LastAmFolder;
        }

        var options = new OpenFileDialogOptions
        {
            Folder = folder,
            Filters = ["Text File (*.txt)|*.txt"],
        };

        var filePath = await _uiService.OpenFile(options);
        // A null or empty path means the dialog was cancelled.
        if (string.IsNullOrEmpty(filePath))
        {
            return;
        }

        try
        {
            // 12 values (one per line, in millimeters), in nominal segment order ("0-1", "1-2", ...).
            var lines = await File.ReadAllLinesAsync(filePath);

            // Non-blank values, in file order.
            var values = lines
                .Select(l => l.Trim())
                .Where(l => l.Length > 0)
                .ToArray();
            
            // Blank lines are dropped before counting, so surrounding empty lines are allowed, but
            // 11 or 13 values are rejected and nothing is saved.
            if (values.Length != NumSegments)
            {
                InfoBar.SetError(
                    $"Calibrated nominal lengths file must contain exactly {NumSegments} numeric values (one per line, in millimeters), one for each of the {NumSegments} segments.",
                    $"Found {values.Length} non-blank line(s) in '{filePath}'.");
                return;
            }

            var millimeters = new double[NumSegments];
            for (var i = 0; i < NumSegments; i++)
            {
                // Uses the invariant culture without thousands separators, so "1234.5" parses and
                // "1234,5" fails. The reported line number counts non-blank values, not physical
                // lines.
                if (!double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var mm))
                {
                    InfoBar.SetError(
                        "Calibrated nominal lengths file contains an invalid numeric value.",
                        $"Line {i + 1} ('{values[i]}') in '{filePath}' could not be parsed as a number.");
                    return;
                }

                millimeters[i] = mm;
            }

            // Remember the folder of the selected file for next time.
            var importFolder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(importFolder) && importFolder != settings.LastAmFolder)
            {
                // The folder is only set here; it is persisted by the save below, after every
                // value has parsed.
                settings.SetLastAmFolder(importFolder);
            }

            // Converts millimetres to metres, for example 1000.0 becomes 1.0.
            var distances = millimeters.Select(mm => mm / 1000.0).ToArray();
            // Stores the source path and UTC time that RefreshCertifiedDistancesSummary later
            // reads for the info line.
            settings.SetDistances(distances, filePath, DateTime.UtcNow);
            Context.Instance.SaveApplicationSettings();

            RefreshCertifiedDistancesSummary();
            // A successful import may be the missing condition that enables generation.
            UpdateCanGenerate();
            InfoBar.SetSuccess("Calibrated nominal lengths imported successfully.");
        }
        catch (Exception ex)
        {
            // Read errors, such as a missing or locked file, end up here with nothing saved.
            ExceptionHelper.Log(ex);
            InfoBar.SetError("Unable to import calibrated nominal lengths.", ex.Message);
        }
    }

    [RelayCommand]
    private async Task GenerateReport()
    {
        // Cleared first so that a failed attempt never leaves an earlier report offered as
        // available.
        ReportAvailable = false;
        try
        {
            var settings = Context.Instance.ApplicationSettings.RobotTestReport;

            // The import is checked again here independently of CanGenerate, so the command fails
            // with a message instead of producing a report without reference distances.
            if (string.IsNullOrEmpty(settings.ImportedFromFile))
            {
                InfoBar.SetError(
                    "Calibrated nominal lengths have not been imported yet.",
                    "Use \"Import Calibrated Nominal Lengths...\" below before generating the report.");
                return;
            }

            // save to user measurement folder
            var folder = PathHelper.UserMeasurementsFolder(Controller.HostName);
            Directory.CreateDirectory(folder);
            // Local time to the second, giving names such as
            // "RobotTestReport_yyyyMMdd_HHmmss.pdf".
            var timestamp = $"{DateTime.Now:yyyyMMdd_HHmmss}";
            _pdfFilename = Path.Combine(folder, $"RobotTestReport_{timestamp}.pdf");
        
            // Passes a snapshot of the listed paths, the stored distances in metres, and the
            // import info line shown on the page.
            var (success, message) = new RobotTestReport([.. AmFiles.Select(af => af.FilePath)], settings.Distances, CertifiedDistancesImportInfo).GenerateReport(_pdfFilename);
            if (!success)
            {
                InfoBar.SetError("Unable to generate Robot Test Report.", message);
                return;
            }
            ReportAvailable = true;
            InfoBar.SetSuccess("Robot Test Report generated successfully."); 
            // The report is opened right away; OpenReportFile relies on _pdfFilename having just
            // been set.
            await OpenReportFile();
        }
        catch (Exception ex)
        {
            ExceptionHelper.Log(ex);
            InfoBar.SetError("Unable to generate Robot Test Report.", ex.Message);
        }
    }

    [RelayCommand]
    private async Task OpenReportFolder()
    {
        try
        {
            // Launches Windows Explorer with the measurements folder as its argument, the same
            // folder that GenerateReport writes to.
            var startInfo = new ProcessStartInfo
            {
                Arguments = PathHelper.UserMeasurementsFolder(Controller.HostName),
                FileName = "explorer.exe",
            };
            Process.Start(startInfo);
        }
        catch (Exception ex)
        {
            InfoBar.SetError($"Unable to open report folder: {ex.Message}");
            ExceptionHelper.Log(ex, $"Unable to open report folder: {ex.Message}");
            return;
        }

        // Awaits nothing real; it only keeps the method in the Task form that the async command
        // needs.
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task OpenReportFile()
    {
        try
        {
            // Shell execution lets the operating system open the PDF with its associated
            // application.
            var startInfo = new ProcessStartInfo
            {
                FileName = _pdfFilename,
                UseShellExecute = true
            };
            Process.Start(startInfo);
        }
        catch (Exception ex)
        {
            InfoBar.SetError($"Unable to open report file: {ex.Message}");
            ExceptionHelper.Log(ex, $"Unable to open report file: {ex.Message}");
            return;
        }

        await Task.CompletedTask;
    }

}
