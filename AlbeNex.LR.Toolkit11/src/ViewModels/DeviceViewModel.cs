/*
 * Runs the device page: relay commands either pass work to the Controller from the base class
 * (disconnect, stop, autofocus, calibration import and export, interpolator logging) or open the
 * connect, beam position and video pages. The constructor creates the health and system status
 * child view models. They get this view model's dispatcher queue whenever it changes, and they are
 * navigated to and from along with it. Video calibration import reads six crosshair coefficients
 * from a JSON file. It keeps those the desktop Video node declares as active and sends them to the
 * firmware in a single SetConfigRequest, but only when all six are present.
 */
namespace AlbeNex.LR.Toolkit11.ViewModels;

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;

using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Pages;
using AlbeNex.LR.UI11.Video.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Newtonsoft.Json.Linq;

using Microsoft.UI.Xaml.Controls;

internal partial class DeviceViewModel : ControllerViewModel, INavigationAware
{
    private INavigationService navigationService;
    private IUiService uiService;
    private IWindowManagerService windowManagerService;

    private Exception? lastError;

    public DeviceViewModel(INavigationService navigationService, IUiService uiService, IWindowManagerService windowManagerService)
    {
        this.navigationService = navigationService;
        this.uiService = uiService;
        this.windowManagerService = windowManagerService;
        this.HealthStatusVm = new HealthStatusViewModel();
        this.SystemStatusVm = new SystemStatusControlViewModel();

        // Both flags are set once from the user level at construction, and nothing in this class
        // updates them afterwards.
        this.isService = Context.Instance.CurrentUserLevel >= UserLevel.Service;
        this.isDeveloper = Context.Instance.CurrentUserLevel >= UserLevel.Developer;
    }

    internal HealthStatusViewModel HealthStatusVm { get; }

    internal SystemStatusControlViewModel SystemStatusVm { get; }

    /// <summary>
    /// The toolkit generates a public IsService property with change notification from this field;
    /// isDeveloper below works the same way.
    /// </summary>
    [ObservableProperty]
    private bool isService;

    [ObservableProperty]
    private bool isDeveloper;

    /// <summary>
    /// The toolkit generates ConnectCommand from this method. The command does not connect anything
    /// itself; it only navigates to the connect page view model.
    /// </summary>
    [RelayCommand]
    private async Task Connect()
    {
        this.navigationService.NavigateTo(typeof(ConnectPageViewModel));
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task Disconnect()
    {
        await this.Controller.DisconnectAsync();
    }

    /// <summary>
    /// On success LastError is cleared so an earlier message disappears. On failure the exception
    /// is stored so LastErrorMessage can show it, and then it is dismissed.
    /// </summary>
    [RelayCommand]
    private async Task Stop()
    {
        try
        {
            this.Controller.Stop();
            await Task.CompletedTask;
            this.LastError = null;
        }
        catch (Exception ex)
        {
            this.LastError = ex;
            ExceptionHelper.Dismiss(ex);
        }
    }

    [RelayCommand]
    private async Task BeamPosition()
    {
        // The controller is passed as the window parameter so the beam position page works on this
        // same device.
        this.windowManagerService.ShowModeless("Beam Position", typeof(BeamPositionPageViewModel), this.Controller, null);
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task Autofocus()
    {
        try
        {
            // Autofocus failures are dismissed without touching LastError, so they do not appear
            // in LastErrorMessage the way Stop failures do.
            await this.Controller.AutofocusAsync();
        }
        catch (Exception ex)
        {
            ExceptionHelper.Dismiss(ex);
        }
    }

    [RelayCommand]
    private async Task Video()
    {
        this.windowManagerService.ShowModeless("Video", typeof(VideoPageViewModel), this.Controller, null);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Raising the notification makes bindings read CurrentMotionStatus again, which derives its
    /// text from CurrentScanFlag.
    /// </summary>
    protected override void OnPositionChanged()
    {
        this.OnPropertyChanged(nameof(CurrentMotionStatus));
    }

    [RelayCommand]
    private async Task ExportConfig()
    {
        // When IsAvailable is false the command does nothing and no picker opens.
        if (this.IsAvailable)
        {
            // The suggested name is built from the prefix Calibration and the .json extension; the
            // user can change it in the picker.
            var fileName = PathHelper.NameWithDate("Calibration", ".json");
            var path = await this.uiService.SaveFile(new PickerConfig() { PreferredLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary, FileName = fileName });
            // An empty path is treated as no selection, so nothing is exported and no popup is
            // shown.
            if (path != string.Empty)
            {
                // Export returns a bool, and that value picks the success or failure text.
                this.uiService.PopupNotification("Export Calibration", this.Controller.CalibrationIo.Export(path) ? "Calibration successfully exported to file." : "Exporting calibration to file failed");
                await Task.CompletedTask;
            }
        }
    }

    [RelayCommand]
    private async Task ImportConfig()
    {
        if (this.IsAvailable)
        {
            var path = await this.uiService.OpenFile(new OpenFileDialogOptions
            {
                Folder = PathHelper.UserRootFolder(this.Controller.HostName),
                Filters = new()
                {
                    "JSON Calibration File (*.json)|*.json"
                }
            });
            if (path != string.Empty)
            {
                // Item1 holds the error text and is empty on success; Item2 is placed before the
                // success sentence. For example, with Item1 empty and Item2 "Note. ", the message
                // reads "Note. Calibration successfully imported from file."
                var result = await this.Controller.CalibrationIo.Import(path);
                this.uiService.PopupNotification(result.Item1 == string.Empty ? "Import Calibration Succeeded" : "Import Calibration Failed", result.Item1 == string.Empty ? result.Item2 + "Calibration successfully imported from file." : result.Item1);
                await Task.CompletedTask;
            }
        }
    }

    /// <summary>
    /// ImportVideoConfig calls this once per coefficient name, and each call adds at most one entry
    /// to the caller's dictionary.
    /// </summary>
    private void VideoCalJsonToConfig(Common11.Settings.Config.IConfigNode videoNode, string cfgItem, JToken json, Dictionary<string, object> videoCalibrationEntries)
    {
        // A coefficient is staged only if the desktop video node declares it, it is not
        // inactive and the JSON holds it; otherwise the item is skipped and the later count check fails.
        if (videoNode.Entries.ContainsKey($"Crosshair {cfgItem} Coefficient") && videoNode.Entries[$"Crosshair {cfgItem} Coefficient"].Inactive == false && json[cfgItem] != null)
        {
            // A key absent from the JSON is skipped, so a file lacking "Bx" leaves a slot empty
            // and nothing is sent. The key is the node path plus
            // the entry name, such as "<path>/Crosshair Cx Coefficient".
            videoCalibrationEntries[$"{videoNode.Path}/Crosshair {cfgItem} Coefficient"] = json[cfgItem]!.Value<double>();
        }
    }

    [RelayCommand]
    private async Task ImportVideoConfig()
    {
        if (this.IsAvailable)
        {
            var path = await this.uiService.OpenFile(new OpenFileDialogOptions
            {
                Folder = PathHelper.UserRootFolder(this.Controller.HostName),
                Filters = new()
                {
                    "JSON Video Calibration File (*.json)|*.json"
                }
            });

            if (path != string.Empty)
            {
                try
                {
                    // Staging dictionary keyed by full config path, filled by VideoCalJsonToConfig
                    // and sent only as a whole.
                    Dictionary<string, object> videoCalibrationEntries = [];
                    // A malformed file makes Parse throw here, and the catch below reports it as a
                    // failed import.
                    var json = JToken.Parse(await File.ReadAllTextAsync(path));

                    Common11.Settings.Config.IConfigNode? videoNode = this.Controller.DesktopSettings.Root.Nodes["Video"];
                    if (videoNode is null)
                    {
                        throw new Exception("Unable to get desktop video settings.");
                    }

                    // Only the number of staged entries is compared with these six names. For
                    // example, if By is inactive on the desktop node, five entries are staged, 5
                    // does not equal 6, and nothing is sent.
                    List<string> configItems = ["Cx", "Ax", "Bx", "Cy", "Ay", "By"];
                    foreach (var cfgItem in configItems)
                    {
                        VideoCalJsonToConfig(videoNode, cfgItem, json, videoCalibrationEntries);
                    }

                    if (videoCalibrationEntries.Count == configItems.Count)
                    {
                        // The cast expects a ReconfigResponse. Any other response type throws
                        // InvalidCastException, which the catch below turns into a failure popup.
                        var reconfigResponse = (ReconfigResponse)await this.Controller.SetConfigAsync(new SetConfigRequest(videoCalibrationEntries));

                        // A rejected change is raised as an exception so the shared catch shows
                        // the same failure popup.
                        if (reconfigResponse.Success == false)
                        {
                            throw new InvalidOperationException("DesktopSettings did not set correctly on firmware.");
                        }
                        this.uiService.PopupNotification("Import Video Calibration Succeeded", "Successfully imported video calibration parameters.");
                    }
                    else
                    {
                        this.uiService.PopupNotification("Import Video Calibration Failed", "Either Json parameter file was not formatted properly or firmware needs to be updated.");
                    }
                }
                catch (Exception ex)
                {
                    // The popup shows the exception message to the user before the exception is
                    // passed to ExceptionHelper.
                    this.uiService.PopupNotification("Import Video Calibration Failed", "Exception encountered: " + ex.Message + '.');
                    ExceptionHelper.Dismiss(ex);
                }
            }
        }
    }

    [RelayCommand]
    private async Task LogInterpolator()
    {
        if (this.IsAvailable)
        {
            // The operation is built with a five-second TimeSpan, and the command waits until it
            // completes.
            await (new InterpolatorLogOperation(this.Controller, TimeSpan.FromSeconds(5))).ExecuteAsync();
        }
    }

    [RelayCommand]
    private async Task ResetRobustFilterDefaults()
    {
        // Resets application settings rather than anything on the device, which is why IsAvailable
        // is not checked.
        Context.Instance.ApplicationSettings.ResetRobustFilterToDefaults();
        await Task.CompletedTask;
    }

    /// <summary>
    /// The command parameter is the parent page for the modal dialog. Unlike BeamPosition, this
    /// shows BeamPositionPage modally and awaits the call.
    /// </summary>
    [RelayCommand]
    private async Task ModalBeamPosition(Page parentPage)
    {
        if (this.IsAvailable)
        {
            await this.windowManagerService.ShowModalPageAsync<BeamPositionPage>(parentPage, "Beam Position");
        }
    }

    /// <summary>
    /// The setter compares by reference and raises change notifications for both LastError and
    /// LastErrorMessage, because the message is derived and has no field of its own.
    /// </summary>
    private Exception? LastError
    {
        get => this.lastError;
        set
        {
            if (this.lastError != value)
            {
                this.lastError = value;
                this.OnPropertyChanged(nameof(LastError));
                this.OnPropertyChanged(nameof(LastErrorMessage));
            }
        }
    }

    public string ConnectedMessage
    {
        get
        {
            // The controller must be connected and have a non-empty host name. The address in
            // parentheses comes from the saved user preference, not from the controller.
            if (this.Controller?.IsConnected == true && !string.IsNullOrEmpty(this.Controller.HostName))
            {
                return $"Connected to {this.Controller.HostName} ({Context.Instance.ApplicationSettings.UserPreferences.LastConnectionAddress}).";
            }
            else
            {
                return "Not connected.";
            }
        }
    }

    public string CurrentMotionStatus
    {
        get
        {
            if (this.CurrentScanFlag)
            {
                return "Scanning";
            }
            else
            {
                return "Idle";
            }
        }
    }

    public string? LastErrorMessage => this.LastError?.Message;

    /// <summary>
    /// Joins the firmware version and build date strings from the scanner properties into one line,
    /// such as "Firmware v&lt;version&gt; (&lt;build date&gt;)".
    /// </summary>
    public string FirmwareVersionStr => $"Firmware v{this.Controller!.ScannerInfo.Properties.FirmwareVersionStr} ({this.Controller.ScannerInfo.Properties.FirmwareBuildDateStr})";

    /// <summary>
    /// The base handling runs first, then the queue is copied to both child view models so all
    /// three use the same queue.
    /// </summary>
    protected override void OnDispatcherQueueChanged()
    {
        base.OnDispatcherQueueChanged();

        this.HealthStatusVm.DispatcherQueue = this.DispatcherQueue;
        this.SystemStatusVm.DispatcherQueue = this.DispatcherQueue;
    }

    /// <summary>
    /// Exceptions from activation or from the child view models are caught and dismissed here,
    /// because an async void method cannot pass them on to its caller.
    /// </summary>
    public async void OnNavigatedTo(object parameter)
    {
        try
        {
            this.OnActivated();
            this.HealthStatusVm.OnNavigatedTo(parameter);
            this.SystemStatusVm.OnNavigatedTo(parameter);

            await Task.CompletedTask;
        }
        catch (Exception ex)
        {
            ExceptionHelper.Dismiss(ex, "Error occurred in OnNavigatedTo: " + ex.Message);
        }
    }

    /// <summary>
    /// Tears down in the reverse order of OnNavigatedTo: the children go first, then this view
    /// model is deactivated.
    /// </summary>
    public void OnNavigatedFrom()
    {
        this.SystemStatusVm.OnNavigatedFrom();
        this.HealthStatusVm.OnNavigatedFrom();
        this.OnDeactivated();
    }
}
