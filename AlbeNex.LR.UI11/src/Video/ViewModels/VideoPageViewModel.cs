/*
 * Backs the video page by forwarding navigation and controller state changes to a
 * VideoControlViewModel it owns, and by exposing two commands that capture a controller video
 * frame and save it as a JPEG. On arrival, activation runs before the video view model gets the
 * controller and dispatcher queue. On leaving, the video view model is told before deactivation.
 */
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Models;
using AlbeNex.LR.UI11.Utils;
using AlbeNex.LR.UI11.ViewModels;
using Windows.Storage.Pickers;

namespace AlbeNex.LR.UI11.Video.ViewModels;

#pragma warning disable CS9113 // Parameter is unread.
internal partial class VideoPageViewModel : ControllerViewModel, INavigationAware
{
    private readonly IUiService _uiService;

    public VideoPageViewModel(INavigationService navigationService, IUiService uiService, IWindowManagerService windowManagerService)
    {
        _uiService = uiService;
        // Created once and kept for this view model's lifetime; VideoControls only passes through
        // to it.
        VideoControlVm = new(windowManagerService);
    }

    public VideoControlViewModel VideoControlVm { get; }

    public IVideoControls VideoControls
    {
        get => VideoControlVm.VideoControls;
        set => VideoControlVm.VideoControls = value;
    }

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();

        // Controller is used with the null-forgiving operator, so it must be set once OnActivated
        // returns.
        VideoControlVm.OnNavigatedTo(Controller!, DispatcherQueue);
    }

    public void OnNavigatedFrom()
    {
        VideoControlVm.OnNavigatedFrom();

        OnDeactivated();
    }

    
    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        base.OnControllerStateChanged(oldState, newState);

        // Base handling runs first, then the video view model sees the same old and new states.
        VideoControlVm.OnControllerStateChanged(oldState, newState);
    }

    #region Capture Commands
    [RelayCommand]
    private async Task CaptureRawSnapshot()
    {
        // The raw flag picks which frame the controller returns; prefix and description only
        // affect the file name and error text.
        await CaptureSnapshotAsync(raw: true, filePrefix: "RawMv5xxVideoFrame", snapshotDescription: "raw");
    }

    [RelayCommand]
    private async Task CapturePresentedSnapshot()
    {
        await CaptureSnapshotAsync(raw: false, filePrefix: "Mv5xxVideoFrame", snapshotDescription: "presented");
    }

    private async Task CaptureSnapshotAsync(bool raw, string filePrefix, string snapshotDescription)
    {
        try
        {
            using var _ = new ScopedTimer(LogManager.GetLogger(), LogLevel.Trace, "CaptureSnapshotAsync");

            var snapshot = await Controller!.CaptureRawVideoSnapshotAsync(raw);
            // A null or zero-length capture is thrown so that the catch reports it and no save
            // picker opens.
            if (snapshot == null || snapshot.Length == 0)
                throw new Exception($"Capture {snapshotDescription} video snapshot failed.");

            var saveFileName = await _uiService.SaveFile(new PickerConfig()
            {
                PreferredLocation = PickerLocationId.PicturesLibrary,
                FileName = PathHelper.NameWithDate(filePrefix, ".jpg"),
                FileExtension = ".jpg",
                FileDescriptor = new()
                {
                    { "JPEG Image", [".jpg"] }
                }
            });

            // Nothing is written when SaveFile returns an empty string.
            if (saveFileName != string.Empty)
                await File.WriteAllBytesAsync(saveFileName, snapshot);
        }
        catch (Exception ex)
        {
            // Errors from capture, picker or write all end here, so the command task never faults.
            ex.Dismiss($"Error capturing {snapshotDescription} video snapshot");
        }
    }
    #endregion
}
#pragma warning restore CS9113 // Parameter is unread.
