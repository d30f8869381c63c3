/*
 * View model for a page that repeatedly measures a matte tooling ball with the controller and logs
 * each result. The repeat command resets the counters and the log folder, then starts an async
 * loop. That loop holds a controller lock, measures the sphere around the starting position,
 * appends to Results.csv, updates the stats and summary, copies each scan file, and finally moves
 * back to the start. Stop sets a flag that the loop checks after each measurement. IsExecuting
 * blocks a second start and is cleared on every exit path.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Geom;
using AlbeNex.LR.UI11.ViewModels;

using System.Diagnostics;
using System.Globalization;
using AlbeNex.LR.Comm11;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels; 

internal partial class ToolingBallStudyPageViewModel : ControllerViewModel, INavigationAware {
    public StatusMessageControlViewModel StatusMessageControl { get; }
    public StatTableControlViewModel StatTableControl { get; }

    [ObservableProperty]
    private int matteTbDiameterIndex;  // 0 == 1/2", 1 == 1"

    [ObservableProperty]
    private int matteTbRepeatCount;

    [ObservableProperty]
    private string matteTbLogFolder;

    [ObservableProperty]
    private int matteTbPercentComplete;

    [ObservableProperty]
    private bool isExecuting;

    [ObservableProperty]
    string summaryString;

    #region Constructor and methods called by base Page class

    public ToolingBallStudyPageViewModel() {
        StatusMessageControl = new StatusMessageControlViewModel();
        // These keys must match the ones UpdateStats sends, or the table's columns would not
        // receive values.
        StatTableControl = new StatTableControlViewModel(new Dictionary<string, UnitType>() {
            { "Azimuth", UnitType.Angular },
            { "Elevation", UnitType.Angular },
            { "Range", UnitType.Linear },
            { "Quality", UnitType.None }
        });

        // The field is set directly, so no change notification is raised during construction.
        matteTbRepeatCount = 10;
        summaryString = string.Empty;
        MatteTbLogFolder = PathHelper.MeasurementsFolder(Controller.HostName);
    }

    public void OnNavigatedTo(object parameter) {
        OnActivated();
    }

    public void OnNavigatedFrom() {
        OnDeactivated();
    }

    #endregion


    #region Stop

    [RelayCommand]
    private void Stop() {
        // The flag is read only after the current measurement has been logged, so the loop ends
        // after finishing that measurement.
        if (IsExecuting) {
            _stopRequested = true;
            AddStatusMessage("Stop requested");
            Controller.Stop();
        }
    }

    #endregion


    #region Matte Tb Open Log Folder

    [RelayCommand]
    private void MatteTbOpenLogFolder() {
        try {
            Process.Start(
                new ProcessStartInfo() {
                    Arguments = MatteTbLogFolder,
                    FileName = "explorer.exe",
                });
        } catch (Exception e) {
            // A failure to launch Explorer is logged rather than thrown out of the command.
            e.Dismiss($"Unable to open measurements log folder: {e.Message}", LogLevel.Error);
        }
    }

    #endregion


    #region Matte Tb Repeat

    /// <summary>
    /// These fields are shared between the repeat command, the async loop and Stop, and are reset
    /// at each start.
    /// </summary>
    int _successCount;
    int _failureCount;
    bool _stopRequested;

    [RelayCommand]
    private void MatteTbRepeat() {
        if (IsExecuting) {
            AddStatusMessage("Cannot start test because execution in progress already ???", LogLevel.Error);
            return;
        }
        // The folder is recomputed for each run, so Results.csv and the TbN.csv copies go to the
        // folder for this run.
        MatteTbLogFolder = PathHelper.LrFolderWithDate(PathHelper.LrFilePath.Logs, nameof(MatteTbRepeat), Controller.HostName);
        _stopRequested = false;
        SummaryString = string.Empty;
        _successCount = 0;
        _failureCount = 0;

        ClearStats();
        // The method is async void, so this call returns at its first await; its errors are
        // handled inside it rather than here.
        ExecuteMatteTbRepeatCommand();
    }

    private async void ExecuteMatteTbRepeatCommand() {
        // The radius is in meters: a 0.5 inch ball gives 0.5 × 2.54 / 100 / 2 = 0.00635 m, and a 1
        // inch ball gives 0.0127 m.
        double radius = ((MatteTbDiameterIndex == 0) ? 0.5 : 1.0) * 2.54 / 100 / 2;
        try {
            using ILrLock controllerLock = Controller.TryLock();
            MatteTbPercentComplete = 0;
            // If the lock is not acquired, no measurement runs and the finally block still clears
            // IsExecuting.
            if (!controllerLock.IsLocked) {
                AddStatusMessage("Test could not start because the LR is busy.", LogLevel.Error);
            } else {
                // The position is captured once; every measurement and the final return move use
                // it.
                AzElRangeQuality nominalPoint = Controller.CurrentPosition;
                string lastTbFilename = PathHelper.LrLogFileName("LastToolingBallMeasurement", ".csv", PathHelper.LrFilePath.Logs, Controller.HostName);
                IsExecuting = true;

                // Casting -1 sets every bit of the Compensations value.
                Compensations comp = unchecked((Compensations)(-1));

                int repeats = MatteTbRepeatCount;
                AddStatusMessage($"Starting Matte Tb Repeat Test ({repeats} measurement(s))");
                int count = 0;
                try {
                while (count < repeats) {
                    AddStatusMessage($"Measuring Tb {count + 1}/{repeats}...");
                    // Break if unrecoverable exception occurs.  All others will still count as a measurement
                    if (File.Exists(lastTbFilename)) {
                        // Deleting the previous file makes the existence check after the
                        // measurement see only a file written by this measurement.
                        File.Delete(lastTbFilename);
                    }

                    (AzElRangeQuality aerq, string error) = await Controller.MeasureMatteSphereAsync((AzElRange)nominalPoint, radius, controllerLock, comp);

                    // Failed measurements are also logged and added to the stats.
                    AddToResultsLog(count + 1, nominalPoint, aerq, radius, error);
                    UpdateStats(aerq);
                    if(error == string.Empty) {
                        AddStatusMessage($"Tb {count + 1} succeeded with quality {aerq.Quality:F2}");
                        AddStatusMessage($"  Tb{count + 1} Measurement: {aerq.ToCsv("F6")}");
                        _successCount++;
                    } else {
                        AddStatusMessage($"Tb {count + 1} failed with error {error}", LogLevel.Warning);
                        _failureCount++;
                    }

                    // For example, 4 measurements with 3 successes shows a 75 percent success
                    // rate.
                    SummaryString = $"{count + 1} Measurements, {_successCount} Success, {_failureCount} Failures: {(double)_successCount / (count + 1):P0} Success Rate";
                    if (File.Exists(lastTbFilename)) {
                        string dest = Path.Combine(MatteTbLogFolder, $"Tb{count + 1}.csv");
                        File.Copy(lastTbFilename, dest);
                        AddStatusMessage($"Saved Tb {count + 1} scan data to Tb{count + 1}.csv");
                    }
                    // This uses integer division, so measurement 3 of 7 gives 42; it reaches 100
                    // only on the last measurement.
                    MatteTbPercentComplete = (count + 1) * 100 / repeats;
                    // This is checked before count++, so a stop during measurement 3 leaves count
                    // at 2, which the final message reports.
                    if (_stopRequested) {
                        AddStatusMessage($"Stop acknowledged");
                        break;
                    }
                    count++;
                }
                } catch (OperationCanceledException) {
                    AddStatusMessage("Test cancelled.", LogLevel.Warning);
                }

                try {
                    // Only a timeout is handled here; any other error skips the final message and
                    // is reported as unrecoverable.
                    await Controller.SetPositionAsync((AzElRange)nominalPoint, controllerLock);
                } catch (TimeoutException) {
                    AddStatusMessage($"Unable to return to starting position - Timeout waiting for move to complete.", LogLevel.Warning);
                }

                string plugh = _stopRequested ? "Terminated" : "Finished";
                AddStatusMessage($"{plugh} executing Matte Tb Repeat Test ({count} measurements)");
            }
        } catch (OperationCanceledException) {
            AddStatusMessage("Test cancelled.", LogLevel.Warning);
            return;
        } catch (Exception e) {
            AddStatusMessage($"Unrecoverable error during test: {e.Message}", LogLevel.Error);
            return;
        } finally {
            IsExecuting = false;
        }
    }

    /// <summary>
    /// The header is written only when the file is missing. Each row holds the name TbN, the
    /// round-trip radius, the nominal and measured values as produced by ToCsv("R"), and either
    /// "Success" or the error text.
    /// </summary>
    private void AddToResultsLog(int i, AzElRange aerNom, AzElRangeQuality aerq, double radius, string error) {
        string resultsFilename = Path.Combine(MatteTbLogFolder, "Results.csv");
        if (!File.Exists(resultsFilename)) {
            string header = "Name,Radius,NomAz,NomEl,NomRange,Az,El,Range,Quality,Error\n";
            File.WriteAllText(resultsFilename, header);
        }

        string results = string.Format(CultureInfo.InvariantCulture, "Tb{0},{1:R},{2},{3},{4}\n",
            i, radius, aerNom.ToCsv("R"), aerq.ToCsv("R"), error == string.Empty ? "Success" : error);
        File.AppendAllText(resultsFilename, results);
    }

    #endregion


    #region Support methods (Common code in our ViewModels -- Needs to be refactored)

    /// <summary>
    /// Every message is tagged with the source "Matte Tb".
    /// </summary>
    public void AddStatusMessage(string message, LogLevel level = LogLevel.Info) {
        StatusMessageControl.Add(new StatusMessage(message, "Matte Tb", level));
    }

    private void UpdateStats(AzElRangeQuality aerq) {
        Dictionary<string, double> changes = new() {
            { "Azimuth", aerq.Az },
            { "Elevation", aerq.El },
            { "Range", aerq.Range },
            { "Quality", aerq.Quality },
        };
        
        StatTableControl.UpdateStat(changes);
    }

    private void ClearStats() {
        // Status messages are cleared here as well, so each new run starts with an empty message
        // list.
        StatusMessageControl.Clear();
        StatTableControl.Clear();
    }
    #endregion
}
