/*
 * Runs a repeated trihedral measurement test on the controller and reports progress through a
 * status message list, a statistics table and CSV log files. The repeat command picks a dated log
 * folder, resets counters and stats, then starts an async loop. That loop locks the controller,
 * takes the current position as the nominal, measures the set number of times and moves back to
 * the nominal. Each measurement appends a row to Results.csv, updates the stats table and summary,
 * and copies the controller's latest scan file to a numbered file. The stop command and the loop
 * communicate through the _stopRequested flag and IsExecuting.
 */
namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.UI.Xaml.Data;

using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.UI11.Geom;

[WinRT.GeneratedBindableCustomProperty]
internal partial class TrihedralStudyPageViewModel : ControllerViewModel, INavigationAware
{
    public StatusMessageControlViewModel StatusMessageControl { get; } = new StatusMessageControlViewModel();

    [ObservableProperty] private double trihedralRadius = 0.04;
    [ObservableProperty] private double trihedralPointSpacing = 0.00005; // 5e-5;
    [ObservableProperty] private int trihedralRepeatCount = 10;
    [ObservableProperty] private string summaryString = string.Empty;

    /// <summary>
    /// The keys here must match the keys passed in UpdateStats, since each update is matched to a
    /// column by name.
    /// </summary>
    public StatTableControlViewModel StatTableControl { get; } = new StatTableControlViewModel(new Dictionary<string, UnitType>
    {
        { "Tx", UnitType.Linear },
        { "Ty", UnitType.Linear },
        { "Tz", UnitType.Linear },
        { "Rx", UnitType.Linear },
        { "Ry", UnitType.Linear },
        { "Rz", UnitType.Linear },
        { "Quality", UnitType.None },
    });

    public TrihedralStudyPageViewModel()
    {
        // Sets an initial folder so the open-folder command has a target before any test has run;
        // each new run replaces it with a dated folder.
        TrihedralLogFolder = PathHelper.MeasurementsFolder(Controller.HostName);
    }

    public void OnNavigatedTo(object parameter) => base.OnActivated();

    public void OnNavigatedFrom() => base.OnDeactivated();

    [RelayCommand]
    private void Stop()
    {
        if (IsExecuting)
        {
            // The loop reads this flag only after the current measurement has been logged, so a
            // stop lets that measurement finish; Controller.Stop is also called directly.
            _stopRequested = true;
            AddStatusMessage("Stop requested");
            Controller.Stop();
        }
    }

    [RelayCommand]
    private void OnTrihedralLogFolder()
    {
        try
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = TrihedralLogFolder
            });
        }
        catch (Exception ex)
        {
            ex.Dismiss("Unable to open measurements log folder: " + ex.Message, LogLevel.Error);
        }
    }

    #region TrihedralRepeatTest

    private int _successCount;
    private int _failureCount;
    private bool _stopRequested;

    [ObservableProperty] private int trihedralPercentComplete;
    [ObservableProperty] private string trihedralLogFolder;

    [RelayCommand]
    private void TrihedralRepeat()
    {
        if (IsExecuting)
        {
            // Rejected here so that a second start cannot reset the counters, stats or log folder
            // of the run in progress.
            AddStatusMessage("Cannot start test because execution in progress already ???", LogLevel.Error);
            return;
        }

        // Every run gets its own folder, and Results.csv and the numbered Tri files are written
        // into it.
        TrihedralLogFolder = PathHelper.LrFolderWithDate(PathHelper.LrFilePath.MeasurementsLogsFolder, "TrihedralRepeat", Controller.HostName);

        // Reset after the busy check, so a rejected start leaves the running test untouched.
        _stopRequested = false;
        _successCount = _failureCount = 0;

        ClearStats();

        // This is an async void method, so the command returns at its first await and the test
        // continues in the background.
        ExecuteTrihedralRepeatCommand();
    }

    [ObservableProperty] private bool isExecuting;

    private async void ExecuteTrihedralRepeatCommand()
    {
        // Radius and spacing are read once, so edits made during the run do not affect
        // measurements already under way.
        var radius = TrihedralRadius;
        var pointSpacing = TrihedralPointSpacing;

        try
        {
            // Lock the LaserTracker since we are going to use it
            using (var controllerLock = Controller.TryLock())
            {
                TrihedralPercentComplete = 0;

                // The using block releases the lock on every exit path, including this early
                // return and any exception.
                if (!controllerLock.IsLocked)
                {
                    AddStatusMessage("Test could not start because the LR is busy.", LogLevel.Error);
                    return;
                }

                var nominal = Controller.CurrentPosition;
                // The loop deletes this file before each measurement, so if it exists afterwards
                // it came from that measurement and can be copied to a numbered file.
                string lastTrihedralFilename = PathHelper.LrLogFileName("LastTrihedralMeasurement", ".csv", PathHelper.LrFilePath.MeasurementsLogsFolder, Controller.HostName);

                IsExecuting = true;

                // ...and go
                int repeats = TrihedralRepeatCount;
                AddStatusMessage($"Starting Trihedral Repeat Test ({repeats} measurement(s))");

                int i = 0;
                try
                {
                for (; i < repeats; ++i)
                {
                    AddStatusMessage($"Measuring Tri {i + 1}/{repeats}...");

                    // If the file already exists, replace it
                    if (File.Exists(lastTrihedralFilename))
                        File.Delete(lastTrihedralFilename);

                    // Do the measurement and store away the results
                    var (transform, quality, error) = await Controller.MeasureTrihedralAsync((AzElRange)nominal, radius, pointSpacing, controllerLock);

                    AddToResultsLog(i + 1, (AzElRange)nominal, transform, quality, radius, error);
                    // An empty error string means success; any other text counts as a failure and
                    // is written to the log as the error.
                    if (error == string.Empty)
                    {
                        AddStatusMessage($"Tri {i + 1} succeeded with quality {quality:F2}");
                        AddStatusMessage($"  Tri{i + 1} Measurement: {transform.ToString()}");
                        ++_successCount;
                    }
                    else
                    {
                        AddStatusMessage($"Tri {i + 1} failed with error {error}", LogLevel.Warning);
                        ++_failureCount;
                    }

                    // Failed measurements also feed the stats, using whatever transform and
                    // quality the controller returned.
                    UpdateStats(transform, quality);

                    // For example, after 4 measurements with 3 successes the rate is 3/4 = 0.75,
                    // which P0 formats as a whole percentage of about 75%.
                    SummaryString = $"{i + 1} Measurements, {_successCount} Success, {_failureCount} Failures: {(double)_successCount / (i + 1):P0} Success Rate";

                    // Copy to numbered file name
                    if (File.Exists(lastTrihedralFilename))
                    {
                        string numberedTriFilename = Path.Combine(TrihedralLogFolder, $"Tri{i + 1}.csv");
                        // Copy is called without overwrite, so it throws if the numbered file
                        // already exists. The outer handler then ends the run, and the return move
                        // is skipped.
                        File.Copy(lastTrihedralFilename, numberedTriFilename);
                        AddStatusMessage($"Saved Tri {i + 1} scan data to Tri{i + 1}.csv");
                    }

                    // Integer arithmetic: with 3 repeats, the first measurement gives 1*100/3 = 33
                    // and the last gives exactly 100.
                    TrihedralPercentComplete = (i + 1) * 100 / repeats;

                    // Stop switch
                    if (_stopRequested)
                    {
                        AddStatusMessage("Stop acknowledged");
                        break;
                    }
                }
                }
                catch (OperationCanceledException)
                {
                    AddStatusMessage($"Test cancelled.", LogLevel.Warning);
                }

                // Go back to where we were
                try
                {
                    // This return move runs after a normal finish, a stop or a cancellation inside
                    // the loop. Only timeouts are caught here; any other exception goes to the
                    // outer handlers.
                    await Controller.SetPositionAsync((AzElRange)nominal, controllerLock);
                }
                catch (TimeoutException)
                {
                    AddStatusMessage($"Unable to return to starting position - Timeout waiting for move to complete.", LogLevel.Warning);
                }

                // Finish it up
                var cancelled = _stopRequested ? "Terminated" : "Finished";
                // The stop flag decides the wording, so a stop requested during the final
                // measurement still reports Terminated.
                AddStatusMessage($"{cancelled} executing Trihedral Repeat Test ({i} measurements)");
            }
        }
        catch (OperationCanceledException)
        {
            // Handles cancellation raised outside the measurement loop, for example during the
            // return move.
            AddStatusMessage($"Test cancelled.", LogLevel.Warning);
            return;
        }
        catch (Exception ex)
        {
            AddStatusMessage("Unrecoverable error during test: " + ex.Message, LogLevel.Error);
            return;
        }
        finally
        {
            // Cleared on every exit so the busy check in TrihedralRepeat allows the next run. It
            // is also cleared after the early "LR is busy" return, which never set it.
            IsExecuting = false;
        }
    }

    private void AddToResultsLog(
        int i,
        AzElRange aerNom,
        Transform3D transform,
        double quality,
        double radius,
        string error)
    {
        // The header is written only when the file is missing, so each run folder gets one header
        // line and later rows are appended below it.
        var resultsFilename = Path.Combine(TrihedralLogFolder, "Results.csv");
        if (!File.Exists(resultsFilename))
            File.WriteAllText(resultsFilename, "Name,Radius,NomAz,NomEl,NomRange,Tx,Ty,Tz,Rx,Ry,Rz,Quality,Error\n");

        // InvariantCulture keeps decimal points out of the comma separators whatever the user's
        // locale, and "R" writes round-trippable values.
        File.AppendAllText(resultsFilename, string.Format(CultureInfo.InvariantCulture, "Tri{0},{1:R},{2},{3},{4},{5}\n",
            i,
            radius,
            aerNom.ToCsv("R"),
            transform.ToString("R", ","),
            quality,
            error == string.Empty ? "Success" : error));
    }
    #endregion

    #region Status Message
    /// <summary>
    /// Adds status message
    /// </summary>
    /// <param name="message"></param>
    /// <param name="level"></param>
    public void AddStatusMessage(string message, LogLevel level = LogLevel.Information)
    {
        // Every message is tagged with the "Trihedral" source; the level defaults to Information.
        StatusMessageControl.Add(new StatusMessage(message, "Trihedral", level));
    }
    #endregion

    #region Stats

    private void UpdateStats(Transform3D transform, double quality)
    {
        // Each call adds one sample per column, for successes and failures alike.
        StatTableControl.UpdateStat(new Dictionary<string, double>
        {
            { "Tx", transform.Tx },
            { "Ty", transform.Ty },
            { "Tz", transform.Tz },
            { "Rx", transform.Rx },
            { "Ry", transform.Ry },
            { "Rz", transform.Rz },
            {"Quality", quality },
        });
    }

    private void ClearStats()
    {
        // Called at the start of each run so the stats cover only that run's measurements.
        StatTableControl.Clear();
    }
    #endregion
}
