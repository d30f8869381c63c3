/*
 * The view model runs the B89 page. Its commands start a new collection from a JSON drive file,
 * save, load or restore B89 data, stop a running collection, open the measurements folder and
 * write a PDF report. The data work goes to the B89DataVm built in the constructor, and outcomes
 * are reported through AddStatusMessage. Navigation activates the base before B89Data and
 * deactivates in the reverse order. Whenever the dispatcher queue changes, it is copied to
 * B89Data.
 */
using System.Diagnostics;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Data;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUI11.B89.Reports;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

using Windows.Storage.Pickers;

namespace AlbeNex.LR.ToolkitUI11.B89.ViewModels;

/// <summary>
/// ViewModel for the B89 page, which collects data for a B89 test.
/// </summary>
internal partial class B89PageViewModel : ControllerViewModel, INavigationAware
  {
    private readonly IUiService _uiService;

    /// <summary>
    /// Created once in the constructor with this view model as its owner, so it exists before any
    /// command or navigation hook runs.
    /// </summary>
    internal B89DataVm B89Data { get; }

    internal StatusMessageControlViewModel StatusMessageControl { get; } = new ();

    /// <summary>
    /// The generated IsExecuting property gates Stop: while it is false, Stop returns without doing
    /// anything.
    /// </summary>
    [ObservableProperty]
    private bool isExecuting;

    /// <summary>
    /// The generated ActionCounter property raises change notification. NewB89 bumps it after every
    /// attempt, while LoadB89 and RestoreLastB89 bump it whether or not they succeed.
    /// </summary>
    [ObservableProperty]
    private int actionCounter;

    /// <summary>
    /// Stop sets this to true before calling Controller.Stop; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool StopRequested { get; set; }

    /// <summary>
    /// Starts with the plain base name. After a successful load or any restore that does not throw,
    /// it is replaced by PathHelper.NameWithDate applied to the same base name.
    /// </summary>
    public string VerboseLogFolderName { get; private set; } = "B89RawDataLog";

    /// <summary>
    /// Constructor for the ViewModel
    /// </summary>
    public B89PageViewModel (IUiService uiService)
      {
        this._uiService = uiService;
        this.B89Data = new B89DataVm (this);
      }

    [RelayCommand]
    private void Stop ()
      {
        // With no collection running, a stop produces no status message and no controller call.
        if (!this.IsExecuting)
            return;

        this.StopRequested = true;
        this.AddStatusMessage("Stop requested", LogCategories.B89);
        this.Controller.Stop();
      }

    [RelayCommand]
    public async Task NewB89 (bool isFullB89)
      {
        try
          {
            // The picker opens in the host's user root folder. An empty filename is treated as no
            // selection, so CreateNew is skipped but ActionCounter is still incremented.
            string filename = await this._uiService.OpenFile(new OpenFileDialogOptions
              {
                Folder = PathHelper.UserRootFolder(this.Controller.HostName),
                Filters = ["JSON Drive Files (*.json)|*.json"]
              });
            if (filename != string.Empty)
                this.B89Data.CreateNew(filename, isFullB89);
          }
        catch
          {
            // Any exception from the picker or CreateNew ends here. It is logged under the FAC
            // category rather than B89.
            this._uiService.PopupNotification("Import Drive File", "Drive file load failed.\nDrive file format could not be parsed correctly.");
            this.AddStatusMessage("Drive file load failed: Drive file format could not be parsed correctly", LogCategories.FAC);
          }
        this.ActionCounter++;
        await Task.CompletedTask;
      }

    [RelayCommand]
    private async Task SaveB89 ()
      {
        string filename = await this._uiService.SaveFile(new PickerConfig
          {
            PreferredLocation = PickerLocationId.DocumentsLibrary,
            FileName = "B89",
            FileExtension = ".json"
          });
        // An empty filename skips saving entirely. A failure only shows a popup and adds no error
        // status message, and ActionCounter is not changed by saving.
        if (filename != string.Empty)
          {
            try
              {
                this.AddStatusMessage("Saving B89 snapshot to file " + Path.GetFileNameWithoutExtension(filename));
                this.B89Data.Save(filename);
              }
            catch (Exception ex)
              {
                this._uiService.PopupNotification("Save B89", "Saving B89 data failed.\nError: " + ex.Message);
              }
            await Task.CompletedTask;
          }
      }

    [RelayCommand]
    private async Task LoadB89 ()
      {
        string filename = await this._uiService.OpenFile(new OpenFileDialogOptions
          {
            Folder = PathHelper.UserRootFolder(this.Controller.HostName),
            Filters = ["JSON Drive Files (*.json)|*.json"]
          });
        // Returning here on an empty filename skips the ActionCounter increment, unlike NewB89.
        if (filename == string.Empty)
            return;

        // Load the B89 data
        try
          {
            this.AddStatusMessage(
              "Loading B89 from file " + Path.GetFileNameWithoutExtension(filename),
              LogCategories.B89);
            this.B89Data.Load(filename);
            // This runs only if Load did not throw, so a failed load keeps the previous folder
            // name.
            this.VerboseLogFolderName = PathHelper.NameWithDate("B89RawDataLog");
          }
        catch (Exception ex)
          {
            this.AddStatusMessage("Loading B89 failed.", LogCategories.B89, LogLevel.Error);
            this._uiService.PopupNotification("Load B89", "Loading B89 data failed.\nError: " + ex.Message);
          }
        this.ActionCounter++;
        await Task.CompletedTask;
      }

    [RelayCommand]
    private async Task RestoreLastB89 ()
      {
        try
          {
            // Restore's boolean result picks the message. A false result is not an error, so the
            // folder name below is still refreshed.
            this.AddStatusMessage(
              this.B89Data.Restore()
                ? "Restored state of most recent B89 data collection"
                : "No most recent log file of B89 data collection was found.",
              LogCategories.B89);
            this.VerboseLogFolderName = PathHelper.NameWithDate("B89RawDataLog");
          }
        catch (Exception ex)
          {
            this.AddStatusMessage("Error restoring most recent B89 state state.", LogCategories.B89, LogLevel.Error);
            this._uiService.PopupNotification("Restore B89", "Restoring B89 data failed.\nError: " + ex.Message);
          }
        this.ActionCounter++;
        await Task.CompletedTask;
      }

    /// <summary>
    /// Builds "{type}Report_{host}_{yyyyMMdd}_{HHmmss}.pdf". For example, a Lite collection with no
    /// connection gives "B89LiteReport_UNKNOWN_" followed by the local date and time.
    /// </summary>
    private string GenerateReportFilename ()
      {
        // Use host name of connected instrument
        string sphereSerial = this.Controller.IsConnected ? this.Controller.HostName : "UNKNOWN";

        // Determine B89 type (Full or Lite)
        string b89Type = this.B89Data.IsFull ? "B89" : "B89Lite";

        // Generate timestamp
        DateTime now = DateTime.Now;
        string dateStr = now.ToString("yyyyMMdd");
        string timeStr = now.ToString("HHmmss");

        // Create composed filename
        return $"{b89Type}Report_{sphereSerial}_{dateStr}_{timeStr}.pdf";
      }

    [RelayCommand]
    private void OpenLogFolder ()
      {
        try
          {
            // Hands the host's measurements folder path to Explorer. A failure is passed to
            // ExceptionHelper.Dismiss instead of being reported in the status list.
            Process.Start(new ProcessStartInfo
              {
                FileName = "explorer.exe",
                Arguments = PathHelper.MeasurementsFolder(this.Controller.HostName)
              });
          }
        catch (Exception ex)
          {
            ExceptionHelper.Dismiss(ex, "Unable to open measurements log folder: " + ex.Message);
          }
      }

    [RelayCommand]
    private async Task GenerateB89Report ()
      {
        try
          {
            // Auto-generate filename
            string defaultFilename = this.GenerateReportFilename();

            // Show file save picker with generated filename
            string filename = await this._uiService.SaveFile(new PickerConfig
              {
                PreferredLocation = PickerLocationId.DocumentsLibrary,
                FileDescriptor = new Dictionary<string, List<string>> { { "PDF Files", [".pdf"] } },
                FileName = defaultFilename,
                FileExtension = ".pdf"
              });

            if (filename != string.Empty)
              {
                // The report reads from both the controller and the B89 data, then writes the PDF
                // to the path chosen in the picker.
                B89Report report = new (this.Controller, this.B89Data);

                report.GenerateReport(filename);
                this.AddStatusMessage($"Report written to '{filename}'.", LogCategories.B89);
                
                // Open the report with explorer
                try
                  {
                    // This try is nested so that failing to open the finished PDF is dismissed
                    // separately and does not count as a report generation error.
                    Process.Start(new ProcessStartInfo
                      {
                        FileName = "explorer.exe",
                        Arguments = filename
                      });
                  }
                catch (Exception ex)
                  {
                    ExceptionHelper.Dismiss(ex, $"Unable to open report: {ex.Message}");
                  }
              }
          }
        catch (Exception ex)
          {
            // Exceptions from the picker, the report constructor or GenerateReport are only logged
            // to the status list; no popup is shown.
            this.AddStatusMessage($"Error generating report: {ex.Message}", LogCategories.B89, LogLevel.Error);
          }
      }

    public void OnNavigatedTo (object parameter)
      {
        // The base is activated before B89Data, and OnNavigatedFrom undoes this in the reverse
        // order.
        base.OnActivated();

        this.B89Data.OnActivated();
      }

    /// <summary>
    /// Resets variables when leaving this page.
    /// </summary>
    public void OnNavigatedFrom ()
      {
        this.B89Data.OnDeactivated();
        base.OnDeactivated();
      }

    /// <summary>
    /// Called when the dispatcher queue becomes available.
    /// </summary>
    protected override void OnDispatcherQueueChanged () =>
      this.B89Data.DispatcherQueue = this.DispatcherQueue;

    /// <summary>
    /// Writes to the category's logger and, for a non-empty message, to the on-screen status list.
    /// An empty message with additional info logs only the info.
    /// </summary>
    public void AddStatusMessage (
      string message,
      string category = LogCategories.B89,
      LogLevel level = LogLevel.Event,
      string additionalInfo = "")
      {
        if (message != string.Empty)
          {
            // Log message
            LogManager.GetLogger(category).Log(level, message);

            // Update status message collection
            // Ignore dialog results because OK to dismiss the message
            this.StatusMessageControl.Add(new StatusMessage(message, category, level));
          }

        // The additional info goes to the log at the same level but never appears in the status
        // list.
        if (additionalInfo != string.Empty)
            // Log additional info
            LogManager.GetLogger(category).Log(level, additionalInfo);
      }
  }
