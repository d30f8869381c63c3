/*
 * Runs the results step of an angle calibration. The collected data object arrives on navigation.
 * Calculate runs the solver on a background thread, grades the azimuth and elevation uncertainties
 * against a threshold, and shows a markdown summary in Status. After a solve it writes a PDF
 * report, plus the solved scanner model and the data as JSON log files named after the host name.
 * InfoBar reports outcomes and is read back while the report is built, so the order in which
 * messages are set matters. ApplyParameters is gated by CanApply, which needs a valid solve and is
 * cleared whenever the controller leaves the Ready state.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.Calibration.Pages;
using AlbeNex.LR.ToolkitUI11.Calibration.Reports;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;

[WinRT.GeneratedBindableCustomProperty]
internal partial class AngleCalCalcPageViewModel : ControllerViewModel, INavigationAware
{
    /// <summary>
    /// Shows the popup and the confirmation dialog in ApplyParameters before parameters are written
    /// to the controller.
    /// </summary>
    private readonly IUiService uiService;

    /// <summary>
    /// Holds the outcome messages. CreateReport also reads its current Message to decide whether an
    /// error text goes into the report.
    /// </summary>
    public readonly NmInfoBarViewModel InfoBar;
    /// <summary>
    /// These three paths stay empty until UpdateCurrentFileNames runs inside CreateReport.
    /// </summary>
    private string _pdfFilename = string.Empty;
    private string _paramFilename = string.Empty;
    private string _calFilename = string.Empty;

    public AngleCalCalcPageViewModel(IUiService uiService)
    {
        this.uiService = uiService;
        InfoBar = new NmInfoBarViewModel();
    }

    /// <summary>
    /// Assigned from the navigation parameter. It is null when the page was opened with anything
    /// other than an AngleCalDataVm.
    /// </summary>
    public AngleCalDataVm? AngleCalData { get; private set; }

    /// <summary>
    /// True only after a valid solve. It is forced to false when the controller state is not Ready.
    /// </summary>
    [ObservableProperty]
    private bool canApply;

    /// <summary>
    /// Computed on each read, so it is false whenever no data object is set.
    /// </summary>
    public bool CanCalculate => AngleCalData?.MeasurementsComplete ?? false;

    public bool CanModifyOperator => AngleCalData is not null;

    [ObservableProperty]
    private string status = "";

    /// <summary>
    /// These values are read from the ViewModel that is passed into the page
    /// </summary>
    public double[]? PoseErrorDistance { get; private set; }

    /// <summary>
    /// Spherical residual matrix copied from the data object after a valid solve. It is null when
    /// no residuals exist.
    /// </summary>
    public double[,]? PoseErrorSpherical { get; private set; }

    /// <summary>
    /// Must be set before a report can be built. When it is null, CreateReport stops with an error
    /// and ReportAvailable stays false.
    /// </summary>
    public IGetPlotImageBytes? GetPlotImageBytesInterface
    {
        get; set;
    }

    [ObservableProperty]
    private bool reportAvailable;

    /// <summary>
    /// Raises the change notification on the UI thread. When called from another thread it queues
    /// the call on the dispatcher; otherwise it raises it directly. PoseErrorDistance has a plain
    /// setter, so it relies on this explicit notification.
    /// </summary>
    private void FirePropertyChanged(string name)
    {
        if (DispatcherQueue != null && !DispatcherQueue.HasThreadAccess)
        {
            DispatcherQueue.TryEnqueue(
                () =>
                {
                    OnPropertyChanged(name);
                }
            );
        }
        else
        {
            OnPropertyChanged(name);
        }
    }

    [ObservableProperty]
    private bool isCalculating;

    /// <summary>
    /// Resets the visible results and hides the info bar. Any message that must survive has to be
    /// set after this runs.
    /// </summary>
    private void ClearResults()
    {
        Status = string.Empty;
        PoseErrorDistance = null;
        PoseErrorSpherical = null;
        ReportAvailable = false;

        FirePropertyChanged(nameof(PoseErrorDistance));
        InfoBar.Hide();
    }

    [RelayCommand]
    private async Task Calculate()
    {
        // The solved flag is reset before the solver runs, so Apply is disabled for the whole
        // calculation.
        ClearResults();

        if (AngleCalData == null)
        {
            InfoBar.SetError("Angle calibration data missing.");
            return;
        }

        if (string.IsNullOrEmpty(AngleCalData.Operator))
        {
            InfoBar.SetError("Operator field must be filled in, in order to proceed.");
            return;
        }

        IsCalculating = true;
        AngleCalData.IsSolvedValid = false;
        UpdateCanApply();

        try
        {
            // The solver runs on the thread pool so the UI stays responsive. A null return means
            // success; otherwise it is the error text.
            var errorMessage = await Task.Run(() => AngleCalData.SolveAngleCalibrationModel());

            AngleCalData.IsSolvedValid = (errorMessage == null);

            // Warn if the uncertainty is outside specifications.
            if (AngleCalData.IsSolvedValid)
            {
                var results = AngleCalData.Results.ToDictionary(e => e.Key, e => e.Value);
                // A missing key yields NaN, and any comparison with NaN is false, so absent
                // results always give the warning. The message is set before UpdateVmValues
                // because the report reads it: the warning text lacks "successful" and is copied
                // into the report.
                if (results.GetValueOrDefault("PoseErrorAzStd", double.NaN) < 3.6361026083215197e-06 &&
                    results.GetValueOrDefault("PoseErrorElStd", double.NaN) < 3.6361026083215197e-06)
                {
                    InfoBar.SetSuccess("Calibration solver was successful.");
                }
                else
                {
                    InfoBar.SetWarning("Uncertainty results are outside specifications.");
                }
            }

            await UpdateVmValues(AngleCalData.IsSolvedValid);

            // This error is set after UpdateVmValues because a failed solve makes that method call
            // ClearResults, which hides the info bar.
            if (!AngleCalData.IsSolvedValid)
            {
                InfoBar.SetError("Calibration solver failed: " + errorMessage);
            }
        }
        catch (CalibrationSolverException e)
        {
            InfoBar.SetError("Angle calibration failed to solve.", e.Message);
        }
        finally
        {
            IsCalculating = false;
            UpdateCanApply();
        }
    }

    /// <summary>
    /// Fills the displayed results from a valid solve, otherwise clears them. Only when
    /// createReport is true does it also write the report and the two JSON files.
    /// </summary>
    private async Task UpdateVmValues(bool createReport = false)
    {
        if (AngleCalData is {IsSolvedValid: true})
        {
            PoseErrorDistance = AngleCalData.Distance3DResiduals.Length != 0
                ? Elementwise.Copy(AngleCalData.Distance3DResiduals)
                : null;
            PoseErrorSpherical = AngleCalData.Distance3DResiduals.Length != 0
                ? Matrix.Copy(AngleCalData.SphericalResiduals)
                : null;

            var results = AngleCalData.Results.ToDictionary(e => e.Key, e => e.Value);

            FirePropertyChanged(nameof(PoseErrorDistance));
            // The std values are converted for display. Multiplying by 1E6 gives μm, and dividing
            // by π then multiplying by 180·3600 gives arc seconds. For example, 1e-6 shows as 0.21
            // asec and as 2.00 μm/m for the doubled column.
            Status = $"""
                      # Results

                      ##### Standard Deviation 3D Pose Error: {results.GetValueOrDefault("PoseError3dStd", double.NaN) * 1E6:F2} μm
                      &nbsp;
                      ##### Front-Sight and Back-Sight Pose Results
                      | Axis | Uncertainty | 2-Sigma Uncertainty |
                      |------|:-----------:|:-------------------:|
                      | Az | {results.GetValueOrDefault("PoseErrorAzStd", double.NaN) / Math.PI * 3600 * 180:F2} asec | {results.GetValueOrDefault("PoseErrorAzStd", double.NaN) * 2 * 1E6:F2} μm/m |
                      | El | {results.GetValueOrDefault("PoseErrorElStd", double.NaN) / Math.PI * 3600 * 180:F2} asec | {results.GetValueOrDefault("PoseErrorElStd", double.NaN) * 2 * 1E6:F2} μm/m |
                      | Rg | {results.GetValueOrDefault("PoseErrorRgStd", double.NaN) * 1E6:F2} μm | N/A |
                      """;

            if (createReport)
            {
                // CreateReport runs first because it calls UpdateCurrentFileNames, which sets the
                // paths these saves use.
                await CreateReport(results);

                // Save file to disk.
                FileIO.Save(_paramFilename, AngleCalData.SolvedScannerModel);
                AngleCalData.Save(_calFilename);
            }
        }
        else
        {
            ClearResults();
            InfoBar.Hide();
        }
    }

    private void UpdateCurrentFileNames()
    {
        if (AngleCalData == null)
        {
            return;
        }

        // Falls back to "Unknown" when the host name is absent. All three names share the
        // calibration type and the host name and differ in suffix and extension.
        string sn = AngleCalData.SystemInfo.GetValueOrDefault("Host Name", "Unknown");
        _pdfFilename = PathHelper.LrLogFileNameWithDate($"{AngleCalData.AngleCalType}Report", ".pdf", PathHelper.LrFilePath.Logs, sn);
        _paramFilename = PathHelper.LrLogFileNameWithDate($"{AngleCalData.AngleCalType}Param", ".json", PathHelper.LrFilePath.Logs, sn);
        _calFilename = PathHelper.LrLogFileNameWithDate($"{AngleCalData.AngleCalType}Data", ".json", PathHelper.LrFilePath.Logs, sn);
    }

    private async Task CreateReport(Dictionary<string, double> results)
    {
        try
        {
            if (GetPlotImageBytesInterface == null)
            {
                InfoBar.SetError("Page failed to initialize properly.");
                return;
            }

            if (AngleCalData == null)
            {
                InfoBar.SetError("Angle calibration data was not set properly for report.");
                return;
            }

            // Cleared up front so the open-report button stays off unless generation completes.
            ReportAvailable = false;

            UpdateCurrentFileNames();

            var report = new AngleCalibrateReport(results, AngleCalData, GetPlotImageBytesInterface);

            // if the solution was not successful add the solver message
            if (!InfoBar.Message.Contains("successful"))
            {
                report.ErrorMessage = InfoBar.Message;
            }

            // GenerateReport returns a tuple rather than throwing for ordinary failures. The
            // message is shown as an error and ReportAvailable remains false.
            var (success, message) = report.GenerateReport(_pdfFilename);

            if (!success)
            {
                InfoBar.SetError($"Unable to create report: {message}");
                return;
            }
        }
        catch //ignore report creation errors, the other file save is enough to indicate success
        {
            return;
        }

        // Reached only when no early return or exception occurred.
        ReportAvailable = true;
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task ApplyParameters()
    {
        if (AngleCalData == null)
        {
            InfoBar.SetError("Angle calibration data missing.");
            return;
        }

        // Do a last check and see if we are connected to make sure if the user has disconnected on the other page
        if (!AngleCalData.Controller.IsConnected)
        {
            InfoBar.SetError("Not connected to a system, unable to apply parameters.");
            return;
        }

        // check if current system during calibration is the same as current controller,
        // just as a sanity check to not overwrite valid parameters
        AngleCalData.SystemInfo.TryGetValue("Host Name", out var sn);
        // The host name recorded at collection time is compared with the one read from the
        // connected controller now.
        SystemInfo.SystemInfoItems(AngleCalData.Controller).TryGetValue("Host Name", out string? name);

        // If either name cannot be read, nothing is applied and the user is told why.
        if (sn is null || name is null)
        {
            uiService.PopupNotification("Unable to Apply Parameters", "Cannot confirm the system info.");
            return;
        }

        if (sn != name)
        {
            // A different host only asks for confirmation; declining leaves the controller
            // untouched.
            if (!await uiService.ConfirmationDialog("Possible Conflict",
                    $"Possible conflict between currently connected system and the system used to collect data.{Environment.NewLine}Do you want to continue?"))
            {
                return;
            }
        }

        if (await AngleCalData.ApplyParameters())
        {
            InfoBar.SetSuccess("Successfully applied parameters");
        }
        else
        {
            InfoBar.SetError("Unable to apply parameters.");
        }
    }

    [RelayCommand]
    private static void GoBack()
    {
        // Resolves the parent page's view model from the host's service container and sends it
        // back to the collect step. A missing service does nothing.
        var anglePageVm = Host.Services.GetService<AngleCalPageViewModel>();
        anglePageVm?.NavigateToCollect(true);
    }

    [RelayCommand]
    private async Task OpenReportFolder()
    {
        try
        {
            // The folder is derived from the controller's host name and opened with Windows
            // Explorer. Failures are shown and logged as warnings.
            var processInfo = new System.Diagnostics.ProcessStartInfo
            {
                Arguments = PathHelper.UserCalibrationFolder(Controller.HostName), FileName = "explorer.exe"
            };
            System.Diagnostics.Process.Start(processInfo);
        }
        catch (Exception e)
        {
            var errorMessage = "Unable to open calibration log folder: " + e.Message;
            InfoBar.SetError(errorMessage);
            ExceptionHelper.Dismiss(e, errorMessage, LogLevel.Warning);
        }

        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task OpenReportFile()
    {
        try
        {
            // UseShellExecute lets the shell open the PDF with its associated application.
            // _pdfFilename is only set once a report has been started.
            var processInfo = new System.Diagnostics.ProcessStartInfo
            {
                FileName = _pdfFilename, UseShellExecute = true
            };
            System.Diagnostics.Process.Start(processInfo);
        }
        catch (Exception e)
        {
            var errorMessage = "Unable to open report file: " + e.Message;
            InfoBar.SetError(errorMessage);
            ExceptionHelper.Dismiss(e, errorMessage, LogLevel.Warning);
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// UpdateVmValues is called without createReport, so arriving on the page only displays
    /// existing results and writes no files. Wait blocks until it finishes.
    /// </summary>
    public void OnNavigatedTo(object parameter)
    {
        OnActivated();
        AngleCalData = parameter as AngleCalDataVm;

        UpdateVmValues().Wait();
        UpdateCanApply();
    }

    public void OnNavigatedFrom()
    {
        OnDeactivated();
    }

    /// <summary>
    /// Any state other than Ready disables Apply. Returning to Ready re-enables it only if the
    /// current data holds a valid solve.
    /// </summary>
    protected override void OnControllerStateChanged(Comm11.Core.DeviceState oldState, Comm11.Core.DeviceState newState)
    {
        if (newState != Comm11.Core.DeviceState.Ready)
        {
            CanApply = false;
        }
        else
        {
            UpdateCanApply();
        }
    }

    private void UpdateCanApply()
    {
        // The pattern match is false both when no data is set and when the last solve was invalid.
        CanApply = AngleCalData is { IsSolvedValid: true };
    }
}
