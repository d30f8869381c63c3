/*
 * Acts as the view model for the scanner tester's main page. It mirrors the session held by
 * PmaSessionService as read-only properties, and lets the user start a session from an inline
 * form, load one from a JSON file or write a PDF report. Run-all commands and tab navigation are
 * forwarded to the parent page view model. Any PropertyChanged from the session service calls
 * RefreshSessionProperties, which re-raises every session-derived property and re-queries command
 * availability. Backlash, repeatability and accuracy statuses are aggregated from per-result
 * statuses, and the config loaded at construction sets the result counts that backlash and
 * accuracy need to count as complete.
 */
namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Reports;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.ViewModels;

internal partial class MainPageViewModel :
    ControllerViewModel,
    INavigationAware
{
    // Lazy resolution: ScannerTesterPageViewModel constructor takes MainPageViewModel as a
    // dependency, so eager GetRequiredService<ScannerTesterPageViewModel>() here would recurse.
    private readonly Lazy<ScannerTesterPageViewModel> _lazyParent = new(() => Host.Services.GetRequiredService<ScannerTesterPageViewModel>());

    private readonly PmaSessionService _sessionService;

    private readonly IUiService _uiService;

    /// <summary>
    /// Backs the serial number text box of the new-session form; each change re-runs
    /// CanBeginNewSession through OnNewSerialNumberChanged.
    /// </summary>
    [ObservableProperty]
    private string newSerialNumber = string.Empty;

    [ObservableProperty]
    private string newTechnicianName = string.Empty;

    /// <summary>
    /// Shown by ShowNewSessionForm and hidden again by BeginNewSession or CancelNewSession.
    /// </summary>
    [ObservableProperty]
    private bool isNewSessionFormVisible;

    public MainPageViewModel(
        PmaSessionService sessionService,
        IUiService uiService)
    {
        this._sessionService = sessionService;
        this._uiService = uiService;

        // The handler ignores which property changed, so any change on the service refreshes all
        // mirrored properties at once.
        this._sessionService.PropertyChanged += (_, _) => this.RefreshSessionProperties();
    }

    /// <summary>
    /// Falls back to a default config when TryLoad returns null; its Backlash and Accuracy counts
    /// are the thresholds used by ComputeBacklashStatus and ComputeAccuracyStatus.
    /// </summary>
    private readonly PmaTestsConfig _config =
        PmaTestsConfig.TryLoad() ?? new PmaTestsConfig();

    public bool IsSessionActive => this._sessionService.IsSessionActive;

    public string PmaSerialNumber => this._sessionService.ActiveSession?.SerialNumber ?? string.Empty;

    public string TechnicianName => this._sessionService.ActiveSession?.TechnicianName ?? string.Empty;

    public DateTime? SessionStartedAt => this._sessionService.ActiveSession?.StartedAt;

    public TestStatus HomingStatus => this._sessionService.ActiveSession?.Homing?.Status ?? TestStatus.NotExecuted;

    /// <summary>
    /// Recomputed on every read, so it only updates in the UI when RefreshSessionProperties raises
    /// its change notification.
    /// </summary>
    public TestStatus BacklashStatus => this.ComputeBacklashStatus();

    public TestStatus RepeatabilityStatus => this.ComputeRepeatabilityStatus();

    public TestStatus Alpha3Status => this._sessionService.ActiveSession?.Alpha3?.Status ?? TestStatus.NotExecuted;

    public TestStatus AccuracyStatus => this.ComputeAccuracyStatus();

    public TestStatus WobbleStatus => this._sessionService.ActiveSession?.Wobble?.Status ?? TestStatus.NotExecuted;

    /// <summary>
    /// Reading this resolves the parent on first access, so the page shares the parent's command
    /// instance and its running or cancel state.
    /// </summary>
    public IAsyncRelayCommand RunAllSuitesCommand => this._lazyParent.Value.RunAllSuitesCommand;

    public ICommand RunAllSuitesCancelCommand => this._lazyParent.Value.RunAllSuitesCancelCommand;

    /// <inheritdoc/>
    public void OnNavigatedTo(object parameter)
    {
        // The navigation parameter is not used; activation is delegated to the base view model.
        this.OnActivated();
    }

    /// <inheritdoc/>
    public void OnNavigatedFrom()
    {
        this.OnDeactivated();
    }

    /// <summary>
    /// The generated setter hook re-queries CanBeginNewSession, so the Begin button enables only
    /// once both fields hold non-blank text.
    /// </summary>
    partial void OnNewSerialNumberChanged(string value) => this.BeginNewSessionCommand.NotifyCanExecuteChanged();

    partial void OnNewTechnicianNameChanged(string value) => this.BeginNewSessionCommand.NotifyCanExecuteChanged();

    /// <summary>
    /// The mirrored properties have no backing fields, so this is the only way bindings learn of
    /// session changes; GenerateReportCommand is also re-queried because its CanExecute reads
    /// IsSessionActive.
    /// </summary>
    private void RefreshSessionProperties()
    {
        this.OnPropertyChanged(nameof(this.IsSessionActive));
        this.OnPropertyChanged(nameof(this.PmaSerialNumber));
        this.OnPropertyChanged(nameof(this.TechnicianName));
        this.OnPropertyChanged(nameof(this.SessionStartedAt));
        this.OnPropertyChanged(nameof(this.HomingStatus));
        this.OnPropertyChanged(nameof(this.BacklashStatus));
        this.OnPropertyChanged(nameof(this.RepeatabilityStatus));
        this.OnPropertyChanged(nameof(this.Alpha3Status));
        this.OnPropertyChanged(nameof(this.AccuracyStatus));
        this.OnPropertyChanged(nameof(this.WobbleStatus));
        this.BeginNewSessionCommand.NotifyCanExecuteChanged();
        this.LoadSessionCommand.NotifyCanExecuteChanged();
        this.GenerateReportCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Priority ladder: no results gives NotExecuted, any Error wins, then any Stopped, then all
    /// Complete. Example with config Backlash count 3: [Complete, Complete] gives Partial, three
    /// Completes give Complete, [Complete, Stopped, Error] gives Error. A mix such as [Complete,
    /// NotExecuted] falls through to NotExecuted.
    /// </summary>
    private TestStatus ComputeBacklashStatus()
    {
        var results = this._sessionService.ActiveSession?.BacklashResults;
        if (results is null || results.Count == 0)
        {
            return TestStatus.NotExecuted;
        }

        if (results.Any(static r => r.Status == TestStatus.Error))
        {
            return TestStatus.Error;
        }

        if (results.Any(static r => r.Status == TestStatus.Stopped))
        {
            return TestStatus.Stopped;
        }

        if (results.All(static r => r.Status == TestStatus.Complete))
        {
            // With a configured count of zero or less, all-complete results can only ever report
            // Partial.
            if (this._config.Backlash.Count <= 0
                || results.Count < this._config.Backlash.Count)
            {
                return TestStatus.Partial;
            }

            return TestStatus.Complete;
        }

        return TestStatus.NotExecuted;
    }

    /// <summary>
    /// Same ladder as backlash, but the threshold is fixed: one complete result is Partial and two
    /// or more are Complete.
    /// </summary>
    private TestStatus ComputeRepeatabilityStatus()
    {
        var results = this._sessionService.ActiveSession?.RepeatabilityResults;
        if (results is null || results.Count == 0)
        {
            return TestStatus.NotExecuted;
        }

        if (results.Any(static r => r.Status == TestStatus.Error))
        {
            return TestStatus.Error;
        }

        if (results.Any(static r => r.Status == TestStatus.Stopped))
        {
            return TestStatus.Stopped;
        }

        if (results.All(static r => r.Status == TestStatus.Complete))
        {
            if (results.Count < 2)
            {
                return TestStatus.Partial;
            }

            return TestStatus.Complete;
        }

        return TestStatus.NotExecuted;
    }

    /// <summary>
    /// Same ladder as backlash, with the threshold taken from the Accuracy entries of the config.
    /// </summary>
    private TestStatus ComputeAccuracyStatus()
    {
        var results = this._sessionService.ActiveSession?.AccuracyResults;
        if (results is null || results.Count == 0)
        {
            return TestStatus.NotExecuted;
        }

        if (results.Any(static r => r.Status == TestStatus.Error))
        {
            return TestStatus.Error;
        }

        if (results.Any(static r => r.Status == TestStatus.Stopped))
        {
            return TestStatus.Stopped;
        }

        if (results.All(static r => r.Status == TestStatus.Complete))
        {
            if (this._config.Accuracy.Count <= 0
                || results.Count < this._config.Accuracy.Count)
            {
                return TestStatus.Partial;
            }

            return TestStatus.Complete;
        }

        return TestStatus.NotExecuted;
    }

    [RelayCommand]
    private void ShowNewSessionForm()
    {
        // Clearing the fields each time the form opens keeps earlier entries from carrying over
        // and also disables Begin until both are filled again.
        this.NewSerialNumber = string.Empty;
        this.NewTechnicianName = string.Empty;
        this.IsNewSessionFormVisible = true;
    }

    [RelayCommand(CanExecute = nameof(CanBeginNewSession))]
    private void BeginNewSession()
    {
        // The session folder is rooted in the user folder for the connected controller's host
        // name.
        var userDocsFolder = PathHelper.UserRootFolder(this.Controller.HostName);
        // The session captures a snapshot of the parent's current options, so later option edits
        // do not change what this session recorded.
        this._sessionService.NewSession(
            this.NewSerialNumber,
            this.NewTechnicianName,
            userDocsFolder,
            this._lazyParent.Value.Options.ToSnapshot(),
            this.Controller);
        this.IsNewSessionFormVisible = false;

        // Read back from the service after NewSession, which is expected to have set
        // ActiveSession, so the message shows the stored values and file path.
        var session = this._sessionService.ActiveSession!;
        this._lazyParent.Value.AddStatusMessage(
            $"New test for PMA-{session.SerialNumber} started by {session.TechnicianName} at {session.JsonFilePath}", "Main");
    }

    /// <summary>
    /// Whitespace-only input counts as empty, so "  " for either field keeps the command disabled.
    /// </summary>
    private bool CanBeginNewSession() =>
        !string.IsNullOrWhiteSpace(this.NewSerialNumber) &&
        !string.IsNullOrWhiteSpace(this.NewTechnicianName);

    [RelayCommand]
    private void CancelNewSession()
    {
        this.IsNewSessionFormVisible = false;
    }

    [RelayCommand]
    private async Task LoadSessionAsync()
    {
        // With no active session, GetDirectoryName receives null and returns null, so the dialog
        // opens in the base tests folder, which is created if absent.
        var initialFolder = Path.GetDirectoryName(this._sessionService.ActiveSession?.JsonFilePath)
            ?? this.PmaTestsBaseFolder();

        var file = await this._uiService.OpenFile(new()
        {
            Folder = initialFolder,
            Filters = ["JSON Files (*.json)|*.json"],
        });

        // A cancelled dialog yields no path, and nothing is loaded.
        if (string.IsNullOrEmpty(file))
        {
            return;
        }

        // Load failures are reported as an error status message instead of escaping the async
        // command.
        try
        {
            this._sessionService.LoadSession(file);
            var session = this._sessionService.ActiveSession!;
            this._lazyParent.Value.AddStatusMessage(
                $"Loaded test for PMA-{session.SerialNumber} (started by {session.TechnicianName}) from {file}", "Main");
        }
        catch (Exception ex)
        {
            this._lazyParent.Value.AddStatusMessage($"Failed to load session: {ex.Message}", "Main", LogLevel.Error);
        }
    }

    /// <summary>
    /// Availability follows IsSessionActive, which RefreshSessionProperties re-queries whenever the
    /// session changes.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsSessionActive))]
    private async Task GenerateReportAsync()
    {
        // Takes the session into a local so every later step uses the same instance, and returns
        // quietly if none is active.
        if (this._sessionService.ActiveSession is not { } session)
        {
            return;
        }

        var suggestedFolder = Path.GetDirectoryName(session.JsonFilePath) ?? this.PmaTestsBaseFolder();
        var defaultName = $"PMA-{session.SerialNumber}-Report";

        var file = await this._uiService.SaveFile(new OpenFileDialogOptions()
        {
            Folder = suggestedFolder,
            FileName = defaultName,
            Filters = ["PDF Document (*.pdf)|*.pdf"],
        });

        if (string.IsNullOrEmpty(file))
        {
            return;
        }

        // The save dialog may return a name without the extension: "PMA-42-Report" becomes
        // "PMA-42-Report.pdf", while "a.PDF" is kept as is.
        if (!file.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
        {
            file += ".pdf";
        }

        // GenerateReport reports failure through its result object instead of throwing, so both
        // outcomes go to the status log.
        var result = new PmaTestReport(session, this.Controller).GenerateReport(file);
        // On success the PDF is handed to the shell; UseShellExecute is required because a
        // document, not an executable, is being started.
        if (result.Success)
        {
            this._lazyParent.Value.AddStatusMessage("Report generated successfully.", "Main");

            // To show the report we need to open it with the user's PDF viewer.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file) { UseShellExecute = true });
        }
        else
        {
            this._lazyParent.Value.AddStatusMessage($"Report generation failed: {result.ErrorMessage}", "Main", LogLevel.Error);
        }
    }

    /// <summary>
    /// Returns "PMA Tests" under the host's user root folder; CreateDirectory leaves an existing
    /// folder unchanged, so repeated calls are harmless.
    /// </summary>
    private string PmaTestsBaseFolder()
    {
        var userDocsFolder = PathHelper.UserRootFolder(this.Controller.HostName);
        var folder = Path.Combine(userDocsFolder, "PMA Tests");
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// Tab keys are plain strings that the parent's NavigateToTab must recognise, so renaming a
    /// page means updating these literals.
    /// </summary>
    [RelayCommand]
    private void GoToHoming() => this._lazyParent.Value.NavigateToTab("HomingTestsPage");

    [RelayCommand]
    private void GoToBacklash() => this._lazyParent.Value.NavigateToTab("BacklashTestsPage");

    [RelayCommand]
    private void GoToRepeatability() => this._lazyParent.Value.NavigateToTab("RepeatabilityTestsPage");

    [RelayCommand]
    private void GoToAlpha3() => this._lazyParent.Value.NavigateToTab("Alpha3TestsPage");

    [RelayCommand]
    private void GoToAccuracy() => this._lazyParent.Value.NavigateToTab("AccuracyTestsPage");

    [RelayCommand]
    private void GoToWobble() => this._lazyParent.Value.NavigateToTab("WobbleTestsPage");
}
