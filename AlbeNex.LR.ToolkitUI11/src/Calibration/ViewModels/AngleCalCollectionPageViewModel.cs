/*
 * Runs an angle calibration data collection page: it owns a data object (AngleCalDataVm) built
 * with a reference to this view model, and exposes commands to stop the controller, save, load or
 * restore that data, open the measurements folder and go on to the calculation page. Status text
 * goes through AddStatusMessage, which writes to a logger for a category and also adds to the
 * on-screen status list. IsService and IsDeveloper are set when the object is created and
 * recomputed each time the global user level changes. Entering the page activates the view model
 * before its data object, and leaving deactivates them in reverse order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUI11.Calibration.Pages;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.ViewModels;

#nullable enable

namespace AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;

internal partial class AngleCalCollectionPageViewModel : ControllerViewModel, INavigationAware
{
    private readonly IUiService _uiService;

    public AngleCalCollectionPageViewModel(INavigationService navigationService, IUiService uiService)
    {
        _uiService = uiService;

        AngleCalData = new AngleCalDataVm(this);

        // The subscription is on the shared context, so role changes made anywhere update this
        // page's flags.
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
    }

    internal AngleCalDataVm AngleCalData { get; }

    internal StatusMessageControlViewModel StatusMessageControl { get; } = new();

    [ObservableProperty]
    private bool isExecuting;

    public bool StopRequested { get; set; }

    [ObservableProperty]
    private bool isService = (int)Context.Instance.CurrentUserLevel >= (int)UserLevel.Service;

    [ObservableProperty]
    private bool isDeveloper = (int)Context.Instance.CurrentUserLevel >= (int)UserLevel.Developer;

    public IPopup? PopupInterface { get; set; }

    public string VerboseLogFolderName => AngleCalData.VerboseLogFolder;

    private void OnUserLevelChanged(object? sender, ValueChangedEventArgs<UserLevel> e)
    {
        // The level is read from the context rather than from the event args, using the same
        // comparison rule as the field initializers.
        IsService = (int)Context.Instance.CurrentUserLevel >= (int)UserLevel.Service;
        IsDeveloper = (int)Context.Instance.CurrentUserLevel >= (int)UserLevel.Developer;
    }

    [RelayCommand]
    private void Stop()
    {
        // A stop outside a run is ignored without a status message.
        if (!IsExecuting)
            return;

        // StopRequested is set here before the controller is stopped, and nothing in this class
        // resets it.
        StopRequested = true;
        AddStatusMessage("Stop requested", "AngleCal");
        Controller.Stop();
    }

    public async Task NewAngleCal(AngleCalType angleCalType, (int Dtheta, bool isForward, bool hasStops) angleCalInfo,
        string innerViewDriveFile, string fbpDriveFile)
    {
        try
        {
            // The FBB part of the message is added only when an FBB drive file path was given. For
            // example, with only an inner-view file, the text ends after that file's name.
            AddStatusMessage($"Creating {angleCalType.GetDescription()} using drive file {Path.GetFileNameWithoutExtension(innerViewDriveFile)}" +
                             $"{(!string.IsNullOrEmpty(fbpDriveFile) ? " and FBB drive file " + Path.GetFileNameWithoutExtension(fbpDriveFile) : "")}",
                             "AngleCal");
            AngleCalData.CreateNewAngleCal(angleCalType, angleCalInfo, innerViewDriveFile, fbpDriveFile,
                                      Controller.Compensator.ScannerModelParams,
                                      AlbeNex.LR.Comm11.SystemInfo.SystemInfoItems(Controller));
        }
        catch
        {
            // Any exception thrown while creating the data is reported as a drive file parse
            // failure, and the status entry is logged under the "FAC" category.
            _uiService.PopupNotification("Import Drive File", $"Drive file load failed.\n" + "Drive file format could not be parsed correctly.");
            AddStatusMessage("Drive file load failed: Drive file format could not be parsed correctly",
                             "FAC");
        }

        // The method awaits nothing else, and awaiting a completed task keeps it async without
        // changing its behaviour.
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task SaveAngleCal()
    {
        var fileName = await _uiService.SaveFile(new OpenFileDialogOptions
        {
            Folder = PathHelper.UserRootFolder(),
            FileName = AngleCalDataVm.DefaultFileName + ".json",
            Filters = ["JSON Drive Files (*.json)|*.json", ]
        });

        // An empty file name from the dialog ends the command with no message and no save.
        if (fileName == string.Empty) return;

        try
        {
            AddStatusMessage($"Saving Angle Calibration snapshot to file {Path.GetFileNameWithoutExtension(fileName)}",
                             "AngleCal");
            AngleCalData.Save(fileName);
        }
        catch (Exception ex)
        {
            // A failed save only shows a popup. Unlike a failed load, it adds no warning status
            // entry.
            _uiService.PopupNotification("Save Angle Calibration", $"Saving Angle Calibration data failed.\nError: {ex.Message}");
        }

        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task LoadAngleCal()
    {
        var fileName = await _uiService.OpenFile(new OpenFileDialogOptions
        {
            Folder = PathHelper.UserRootFolder(),
            Filters = ["JSON Drive Files (*.json)|*.json", ]
        });

        if (fileName == string.Empty)
            return;

        try
        {
            AddStatusMessage($"Loading Angle Calibration from file {Path.GetFileNameWithoutExtension(fileName)}",
                             "AngleCal");
            AngleCalData.Load(fileName);
        }
        catch (Exception ex)
        {
            AddStatusMessage("Loading Angle Calibration failed.",
                             "AngleCal", LogLevel.Warning);
            _uiService.PopupNotification("Load Angle Calibration", $"Loading Angle Calibration data failed.\nError: {ex.Message}");
        }

        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task RestoreLastAngleCal()
    {
        try
        {
            // Restore returns false when no recent collection file exists, which gives an Info
            // message rather than an error. Exceptions take the warning path below.
            AddStatusMessage(AngleCalData.Restore() ? "Restored state of most recent angle calibration data collection" :
                                                      "No most recent angle calibration data collection file was found.",
                             "AngleCal");
        }
        catch (Exception ex)
        {
            AddStatusMessage("Error restoring most recent angle calibration state state.",
                             "AngleCal", LogLevel.Warning);
            _uiService.PopupNotification("Restore Angle Cal", $"Restoring angle calibration data failed.\nError: {ex.Message}");
        }

        await Task.CompletedTask;
    }

    [RelayCommand]
    private void OpenLogFolder()
    {
        try
        {
            // Explorer is started with the host's measurements folder as its argument, so it opens
            // that folder.
            Process.Start(new ProcessStartInfo
            {
                Arguments = PathHelper.MeasurementsFolder(Controller.HostName),
                FileName = "explorer.exe"
            });
        }
        catch (Exception ex)
        {
            // Failures to start Explorer are passed to ExceptionHelper.Dismiss at Error level
            // instead of being rethrown.
            ExceptionHelper.Dismiss(ex, $"Unable to open measurements log folder: {ex.Message}", LogLevel.Error);
        }
    }

    [RelayCommand]
    private void GoToCalculatePage()
    {
        // The checks run in order: incomplete measurements block navigation first, then an Unknown
        // calibration type. If the page view model is not registered, GetService returns null and
        // nothing happens.
        if (!AngleCalData.MeasurementsComplete)
            _uiService.PopupNotification("Warning", "Cannot calculate parameters until all measurements have been completed.");
        else if (AngleCalData.AngleCalType == AngleCalType.Unknown)
            _uiService.PopupNotification("Warning", "There is no solver defined for the custom data collection.");
        else
            Host.Services.GetService<AngleCalPageViewModel>()?.NavigateToCalc(AngleCalData);
    }

    #region INavigationAware implementation

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();
        AngleCalData.OnActivated();
    }

    public void OnNavigatedFrom()
    {
        AngleCalData.OnDeactivated();
        OnDeactivated();
    }

    #endregion

    #region Window activation

    protected override void OnDispatcherQueueChanged()
    {
        // The data object is given the same dispatcher queue each time this one changes, so both
        // use the same queue.
        AngleCalData.DispatcherQueue = DispatcherQueue;
    }

    #endregion

    public void AddStatusMessage(string message, string category = "AngleCal", LogLevel level = LogLevel.Info, string additionalInfo = "")
    {
        // An empty message skips both the log and the status list. For example,
        // AddStatusMessage("", additionalInfo: "x") writes "x" only to the log.
        if (message != string.Empty)
        {
            LogManager.GetLogger(category).Log(level, message);
            StatusMessageControl.Add(new StatusMessage(message, category, level));
        }

        if (additionalInfo != string.Empty)
        {
            // The extra detail uses the same category and level as the message, but it never
            // appears in the status list.
            LogManager.GetLogger(category).Log(level, additionalInfo);
        }
    }
}
