/*
 * View-model for a page that moves a motion controller to stored positions or along generated scan
 * paths, while optionally capturing a debug data stream into a motion profile view and a CSV log.
 * Each motion command follows the same sequence. It resets settling times and starts streaming
 * unless continuous streaming mode is on; starting streaming takes a controller lock. It then
 * waits 50 ms, sends the trajectory under that lock, and waits 100 ms. Finally it stops streaming
 * and releases the lock, unless streaming mode is on. StartStreaming and StopStreaming share the
 * _lck field and the Streaming flag, and streaming also stops on leaving the page, on
 * disconnection or when streaming mode is switched off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.Controls;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.ViewModels;
using Windows.Storage.Pickers;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>
/// The <see cref="MotionControlPageViewModel"/> is the view-model of the motion control page. 
/// It handles interaction between the display and the LR C++ core; this is arguably better implemented in the core, 
/// but for the time being it is being implemented here. We can move it to the C++ core once the GUI is more firmed up.
/// </summary>
[SuppressMessage("ReSharper", "MemberCanBePrivate.Local")]
// ReSharper disable once ClassNeverInstantiated.Global
internal partial class MotionControlPageViewModel : ControllerViewModel, INavigationAware, IDisposable
{
    private readonly DebugFifoStream _debugFifoStream;
    private readonly IUiService _uiService;
    /// <summary>
    /// Per-axis settling times indexed by the Axis value cast to int, 0 to 2; TimeSpan.MaxValue
    /// marks an axis as not settled or not yet computed.
    /// </summary>
    private TimeSpan[] _settlingTime;
    
    /// <summary>
    /// Lock taken by StartStreaming and passed to ScanPathAsync so the motion runs under the same
    /// hold; StopStreaming releases it, as does StartStreaming when the controller has no address.
    /// </summary>
    private ILrLock? _lck;

    public ICommand ScanPathCommand { get; }
    public ICommand OpenLogFolderCommand { get; }

    internal PositionGridControlViewModel PositionsVm { get; }
    internal LrSettingsViewModel SettingsVm { get; }
    internal MotionProfileDataViewModel MotionProfileDataVm { get; }
    

    [ObservableProperty] private MotionScanType _selectedScanType;

    internal ObservableCollection<MotionScanType> ScanTypes { get; }
    
    [ObservableProperty] private bool _streaming;
    [ObservableProperty]
    private bool _isStreamingModeOn;
    /// <summary>
    /// Builds one entry per shown axis that has captured samples. For example, a settling time of
    /// 12.3456 ms is printed as "12.346 ms" with F3 rounding; an axis still at MaxValue prints
    /// "&lt;Not Settled&gt;". Returns empty when no axis qualifies.
    /// </summary>
    public string SettlingTimeStr
    {
        get
        {
            var lst = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                if (!MotionProfileDataVm.IsAxisShown((Axis)i))
                    continue;
                // Axes without captured actual samples are skipped, so the text stays empty until
                // a stream has delivered data.
                if (MotionProfileDataVm.Actual[i].Count == 0)
                    continue;
                lst.Add($"{(Axis)i}: " + (SettlingTime[i] != TimeSpan.MaxValue
                               ? $"{SettlingTime[i].TotalMilliseconds:F3} ms"
                               : "<Not Settled>"));
            }
            return lst.Count > 0 ? "Settling Time: " + string.Join(", ", lst) : string.Empty;
        }
    }

    private TimeSpan[] SettlingTime
    {
        get => _settlingTime;
        // The setter raises the change for SettlingTimeStr because that string is derived from
        // this array. ResetSettlingTimes writes the field directly and so raises no notification.
        set
        {
            _settlingTime = value;
            base.OnPropertyChanged(nameof(SettlingTimeStr));
        }
    }

    private void ResetSettlingTimes()
    {
        _settlingTime = [TimeSpan.MaxValue, TimeSpan.MaxValue, TimeSpan.MaxValue];
    }

    public MotionControlPageViewModel(INavigationService navigationService, IUiService uiService)
    {
        // Each scan type pairs a display name, the control type to show and its own view-model;
        // the first entry is selected by default further down.
        ScanTypes =
        [
            new MotionScanType("Box Scan", typeof(MotionBoxScanControl), new MotionBoxScanViewModel()),
            new MotionScanType("Star Scan", typeof(MotionStarScanControl), new MotionStarScanViewModel())
        ];
        _settlingTime = [TimeSpan.MaxValue, TimeSpan.MaxValue, TimeSpan.MaxValue];
        _uiService = uiService;
        PositionsVm = new PositionGridControlViewModel(this);
        SettingsVm = new LrSettingsViewModel(NamedConfigNode.Tuning);
        MotionProfileDataVm = new MotionProfileDataViewModel();
        SelectedScanType = ScanTypes[0];

        _debugFifoStream = new DebugFifoStream();
        // The profile view-model receives every stream packet; Dispose removes this handler again.
        _debugFifoStream.OnStreamData += MotionProfileDataVm.OnStreamData;

        ScanPathCommand = new RelayCommand(OnScanPathCommand);
        OpenLogFolderCommand = new RelayCommand(OnOpenLogFolderCommand);
    }

    protected override void OnDispatcherQueueChanged()
    {
        base.OnDispatcherQueueChanged();
        // Child view-models share this page's dispatcher queue.
        PositionsVm.DispatcherQueue = DispatcherQueue;
        SettingsVm.DispatcherQueue = DispatcherQueue;
    }

    public void OnNavigatedTo(object parameter)
    {
        base.OnActivated();
        PositionsVm.OnNavigatedTo(parameter);
        SettingsVm.OnNavigatedTo(parameter);
    }
    public void OnNavigatedFrom()
    {
        // Clearing the mode runs OnIsStreamingModeOnChanged, which stops an active stream.
        // StopStreaming returns early when nothing is streaming, so calling it again is harmless.
        IsStreamingModeOn = false;
        StopStreaming();
        SettingsVm.OnNavigatedFrom();
        PositionsVm.OnNavigatedFrom();
        base.OnDeactivated();
    }


    public string ControllerState => Controller.State.ToString();

    public async void OnMoveToPositionCommand(MotionControlPositionEntry position)
    {
        try
        {
            // Plain move: no streaming and no lock are passed, unlike the scan commands.
            await Controller.ScanPathAsync(new TrajectoryRequestBuilder(position.Az, position.El, position.Fs)
                .SetRangeInCountsFlag()
                .ToTrajectoryRequest()
            );
        }
        catch (Exception e)
        {
            e.Dismiss("Could not move to desired location");
        }
    }
    public async void OnScanToPositionCommand(MotionControlPositionEntry position)
    {
        try
        {
            using var st = new ScopedTimer(LogManager.GetLogger(), LogLevel.Debug1, nameof(OnScanToPositionCommand));
            ResetSettlingTimes();
            // In streaming mode the stream is already running and the lock already held, so
            // neither is started here.
            if (!IsStreamingModeOn)
            {
                // Returns silently when the lock can't be taken or the controller has no address.
                if (!StartStreaming())
                    return;
            }

            st.Checkpoint("Before Delay(50)");
            bool scanSucceeded = false;
            try
            {
                // The stream starts capturing 50 ms before the move is sent and keeps capturing
                // for 100 ms after ScanPathAsync returns.
                await Task.Delay(50);
                st.Checkpoint("Before SetPositionAsync");
                await Controller.ScanPathAsync(new TrajectoryRequestBuilder(position.Az, position.El, position.Fs)
                    .SetRangeInCountsFlag()
                    .ToTrajectoryRequest(), _lck);
                st.Checkpoint("Before Delay(100)");
                await Task.Delay(100);
                scanSucceeded = true;
            }
            catch (Exception e)
            {
                e.Dismiss("Dismissing Exception");
            }
            finally
            {
                st.Checkpoint("Before StopStreaming");
                // If we had been in streaming mode, don't stop streaming
                if (!IsStreamingModeOn)
                    StopStreaming();
            }

            st.Checkpoint("After StopStreaming");
            // Settling times are computed only after a successful one-shot stream. In streaming
            // mode data keeps flowing, so no calculation is made.
            if (scanSucceeded && !IsStreamingModeOn)
                SettlingTime = MotionProfileDataVm.CalcSettlingTimes(Controller);
        }
        catch (Exception e)
        {
            e.Dismiss("Dismissing Exception");
        }
    }
    [RelayCommand] private async Task RunScan()
    {
        var curPos = Controller.CurrentPosition;
        // Uses the last commanded range when it is finite, otherwise the measured one. For
        // example, a NaN last range falls back to curPos.Range.
        double range = double.IsFinite(Controller.LastSetPosition.Range) 
                       ? Controller.LastSetPosition.Range 
                       : curPos.Range;
        var center = new AzElRange(curPos.Az, curPos.El, range);
        ResetSettlingTimes();
        IMotionScanViewModel scanVm = SelectedScanType.ViewModel;

        AlbeNex.LR.Grpc.TrajectoryRequest traj;
        try
        {
            // A build failure is logged and returns before streaming starts, so no lock is taken.
            traj = scanVm.BuildTrajectory(center);
        }
        catch (Exception ex)
        {
            ex.Log("Unable to build scan trajectory - check the scan settings (e.g. clearance zone).");
            return;
        }

        if (!IsStreamingModeOn)
        {
            if (!StartStreaming())
                return;
        }

        try
        {
            await Task.Delay(50);
            await Controller.ScanPathAsync(traj, _lck);
            await Task.Delay(100);
        }
        catch (Exception e)
        {
            e.Dismiss("Dismissing Exception");
        }
        finally
        {
            if (!IsStreamingModeOn)
                StopStreaming();
        }

        // Returning to the centre happens after streaming has stopped. The lock is passed only
        // while still held, as in streaming mode; otherwise null is passed.
        if (scanVm.ReturnToCenter)
        {
            try
            {
                await Controller.SetPositionAsync(center, _lck?.IsLocked == true ? _lck : null);
            }
            catch (Exception e)
            {
                e.Dismiss("Dismissing Exception");
            }
        } 
    }
    [RelayCommand] private async Task SavePositions()
    {
        var fileName = await _uiService.SaveFile(new PickerConfig
        {
            PreferredLocation = PickerLocationId.DocumentsLibrary,
            FileName = "MotionControlPositions", FileExtension = ".json"
        });
        // An empty name means the dialog returned no file, so nothing is saved.
        if (fileName == string.Empty)
            return;
        PositionsVm.SavePositions(fileName);
    }
    [RelayCommand]
    private async Task LoadPositions()
    {
        string fileName = await _uiService.OpenFile(
            new OpenFileDialogOptions
            {
                FileName = "MotionControlPosition.json",
                Folder = PathHelper.UserRootFolder(),
                Filters = ["JSON Files (*.json)|*.json"]
            });
        if (fileName == String.Empty)
            return;

        PositionsVm.LoadPositions(fileName);
    }
    private async void OnScanPathCommand()
    {
        try
        {
            // This might be fun one day - "scan path" that's generated from a list of 
            // control positions.
            ResetSettlingTimes();
            // Returns when the list is empty or no entry is active, so path[0] below always
            // exists.
            if (PositionsVm.PositionEntries.Count == 0 || PositionsVm.PositionEntries.All(p => !p.Active))
                return;
            var path = PositionsVm.PositionEntries.Where(p => p.Active).ToList();
            // Only active entries form the path, in list order. For example, entries A (active), B
            // (inactive) and C (active) give a trajectory starting at A that moves to C.
            var tr = new TrajectoryRequestBuilder(path[0].Az, path[0].El, path[0].Fs)
                .SetRangeInCountsFlag();
            for (var i = 1; i < path.Count; ++i)
                tr.MoveTo(path[i].Az, path[i].El, path[i].Fs);

            if (!IsStreamingModeOn)
            {
                if (!StartStreaming())
                    return;
            }
            try
            {
                await Task.Delay(50);
                await Controller.ScanPathAsync(tr.ToTrajectoryRequest(), _lck);
                await Task.Delay(100);
                // Selects the last entry of the full list, not the last active one.
                PositionsVm.SelectedIndex = PositionsVm.PositionEntries.Count - 1;
            }
            catch (Exception e)
            {
                e.Dismiss(e.Message ?? "");
            }
            finally
            {
                if (!IsStreamingModeOn)
                    StopStreaming();
            }
        }
        catch (Exception e)
        {
            e.Dismiss(e.Message ?? "");
        }
    }

    private void OnOpenLogFolderCommand()
    {
        try
        {
            // Opens Windows Explorer on the measurements folder for the controller's host name.
            System.Diagnostics.Process.Start(
                new System.Diagnostics.ProcessStartInfo
                {
                    Arguments = PathHelper.MeasurementsFolder(Controller.HostName)
                    , FileName = @"explorer.exe"
                }
            );
        }
        catch (Exception e)
        {
            e.Dismiss("Unable to open measurements log folder: " + e.Message);
        }
    }

    private string StreamLogFileName => PathHelper.LrLogFileName("LastMotionControlStream", ".csv", PathHelper.LrFilePath.Measurements, Controller.HostName);

    // Should be used in preference to _debugFifoStream.Start() to ensure that the logging code is also enabled
    private bool StartStreaming()
    {
        // The lock is taken first; if it can't be acquired, streaming does not start and false is
        // returned.
        _lck = Controller.TryLock();
        if (!_lck.IsLocked)
            return false;

        using var _ = LogManager.GetLogger().ScopedTimer(LogLevel.Debug1, nameof(StartStreaming));
        // Without an address there is nothing to stream from, so the lock just taken is released
        // before failing.
        if (Controller.Address == null)
        {
            _lck.Release();
            return false;
        }

        if (Streaming)
            return true; // Not sure what to do if we are told to start streaming again - probably error... anyway - silently succeed.

        // Clears earlier profile data before the new log and stream begin, so the display and CSV
        // hold only this capture.
        MotionProfileDataVm.Clear();
        MotionProfileDataVm.StartLog(StreamLogFileName);
        _debugFifoStream.Start(Controller.Address);
        Streaming = true;
        OnPropertyChanged(nameof(Streaming));

        return true;
    }
    /// <summary>
    /// Should be used in preference to _debugFifoStream.Stop() to ensure that the logging code is also disabled
    /// </summary>
    private void StopStreaming()
    {
        using var _ = LogManager.GetLogger().ScopedTimer(LogLevel.Debug1, nameof(StopStreaming));
        // When nothing is streaming this returns before the lock release below.
        if (!Streaming)
            return;

        MotionProfileDataVm.StopLog();
        _debugFifoStream.Stop();
        Streaming = false;
        OnPropertyChanged(nameof(Streaming));
        // Releases the lock taken in StartStreaming, ending the hold for one-shot commands.
        if (_lck?.IsLocked == true)
            _lck.Release();
    }
    
    partial void OnIsStreamingModeOnChanged(bool value)
    {
        // The mode is pushed to the profile view-model first. If StartStreaming fails, assigning
        // false re-enters this handler with false; Streaming is still false, so nothing is stopped
        // and the toggle simply reverts.
        MotionProfileDataVm.IsStreamingModeOn = value;
        if (value)
        {
            if (Streaming)
                return;
            ResetSettlingTimes();
            IsStreamingModeOn = StartStreaming();
        }
        else 
        {
            if (Streaming)
                StopStreaming();
        }
    }

    /// <summary>
    /// Settings are told of every state change. On disconnection, streaming mode is cleared and any
    /// stream stopped, which releases the lock.
    /// </summary>
    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        SettingsVm.OnParentStateChanged(oldState, newState);
        if (newState == DeviceState.Disconnected)
        {
            IsStreamingModeOn = false;
            StopStreaming();
        }
        OnPropertyChanged(nameof(ControllerState));
    }

    /// <summary>
    /// Unsubscribes the profile handler before disposing the stream.
    /// </summary>
    public void Dispose()
    {
        _debugFifoStream.OnStreamData -= MotionProfileDataVm.OnStreamData;
        _debugFifoStream.Dispose();
    }
}
