/*
 * Runs a flip test through FlipTestOperation and shows its front, back and difference readings on
 * the page. StartFlipTest passes the controller's current position to the operation. Progress
 * events are moved onto the UI dispatcher, and each status snapshot is copied into the observable
 * values, which then re-raise the derived visibility and enabled flags. When both sides are
 * measured without error, the elevation home offset in the controller's config can be corrected by
 * half the elevation difference. When navigated to with true, the page runs in auto mode: after a
 * run it applies that correction when it can, then raises AutoCloseRequested. CompleteResult hands
 * the latest snapshot back to whoever supplied the TaskCompletionSource.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Utils;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Messaging;

namespace AlbeNex.LR.UI11.ViewModels
{
    partial class FlipTestPageViewModel : ControllerViewModel, INavigationAware, IPageResultProvider<FlipTestStatus>
    {
        /// <summary>
        /// NaN means "no reading yet". The visibility and enabled checks test for NaN rather than
        /// zero, so a real 0 reading still counts as measured.
        /// </summary>
        [ObservableProperty]
        private double frontRange = Double.NaN;

        [ObservableProperty]
        private double backRange = Double.NaN;

        [ObservableProperty]
        private double differenceRange = Double.NaN;

        [ObservableProperty]
        private double frontAzimuth = Double.NaN;

        [ObservableProperty]
        private double backAzimuth = Double.NaN;

        [ObservableProperty]
        private double differenceAzimuth = Double.NaN;

        [ObservableProperty]
        private double frontElevation = Double.NaN;

        [ObservableProperty]
        private double backElevation = Double.NaN;

        [ObservableProperty]
        private double differenceElevation = Double.NaN;

        /// <summary>
        /// Quality is only part of FrontVisible. FrontMeasured ignores it, so the offset update
        /// does not wait for a quality value.
        /// </summary>
        [ObservableProperty]
        private double frontQuality = Double.NaN;

        [ObservableProperty]
        private double backQuality = Double.NaN;

        /// <summary>
        /// A set error flag makes the front section visible even while all its readings are still
        /// NaN.
        /// </summary>
        [ObservableProperty]
        private bool frontMeasurementError;

        [ObservableProperty]
        private bool backMeasurementError;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the section shows when all four readings are set,
        /// or whenever an error was reported. For example, all NaN with the error flag set gives
        /// true.
        /// </summary>
        public bool FrontVisible => !Double.IsNaN(FrontAzimuth) && !Double.IsNaN(FrontElevation) &&
                                    !Double.IsNaN(FrontRange) && !Double.IsNaN(FrontQuality) ||
                                    FrontMeasurementError;

        public bool BackVisible => !Double.IsNaN(BackAzimuth) && !Double.IsNaN(BackElevation) &&
                                   !Double.IsNaN(BackRange) && !Double.IsNaN(BackQuality) ||
                                   BackMeasurementError;

        /// <summary>
        /// The difference has no quality or error flag, so only its three readings decide
        /// visibility.
        /// </summary>
        public bool DifferenceVisible => !Double.IsNaN(DifferenceAzimuth) && !Double.IsNaN(DifferenceElevation) &&
                                         !Double.IsNaN(DifferenceRange);

        /// <summary>
        /// ExecuteAsync receives half of this property, so the default 0.0127 is passed as 0.00635.
        /// </summary>
        [ObservableProperty]
        private double toolingBallDiameter = 25.4e-3 / 2;

        /// <summary>
        /// Hand-written instead of [ObservableProperty] because a change must also refresh the
        /// Start, Stop, Close and offset-update flags, which all depend on it.
        /// </summary>
        private bool FlipTestRunning
        {
            get => field;
            set
            {
                if (SetProperty(ref field, value))
                {
                    RaiseEnabledPropertyChanges();
                }
            }
        }

        [ObservableProperty]
        private bool elevOffsetUpdateSuccess = false;

        [ObservableProperty]
        private bool backsightRetryVisible = false;

        [ObservableProperty]
        private bool closeButtonVisible;

        /// <summary>
        /// Clearing the flag also clears ElevOffsetUpdateSuccess, even when the flag was already
        /// false, so a new run never shows the previous run's success.
        /// </summary>
        public bool ElOffsetUpdateAttempted
        {
            get;
            set
            {
                if (!value)
                {
                    ElevOffsetUpdateSuccess = false;
                }

                if (SetProperty(ref field, value))
                {
                    OnPropertyChanged(nameof(ElOffsetUpdateEnabled));
                }
            }
        }

        /// <summary>
        /// Stop is also refused once the operation is finishing, so no stop request can arrive
        /// while it winds up.
        /// </summary>
        public bool StartEnabled   => Controller is { IsConnected: true, IsAvailable: true } && !FlipTestRunning;
        public bool StopEnabled    => Controller.IsConnected && FlipTestRunning        && !_flipTestOperation.IsFinishing;

        /// <summary>
        /// The same measurement conditions that StartFlipTest checks in auto mode, plus a live
        /// connection and no run in progress.
        /// </summary>
        public bool ElOffsetUpdateEnabled =>
            Controller.IsConnected  &&
            !FlipTestRunning        &&
            FrontMeasured           &&
            BackMeasured            &&
            !FrontMeasurementError  &&
            !BackMeasurementError   &&
            !ElOffsetUpdateAttempted    &&
            !Double.IsNaN(DifferenceElevation);

        public bool CloseEnabled => !FlipTestRunning;

        /// <summary>
        /// Plain property with a private setter. UpdateFlipTestProgress raises its change
        /// notification by hand, and only when the value actually changes.
        /// </summary>
        public bool BacksightRetryEnabled { get; private set; } = false;

        public bool IsAutoStart { get; private set; }

        public event EventHandler? AutoCloseRequested;

        public readonly StatusMessageControlViewModel LogMessages = new();

        private readonly FlipTestOperation _flipTestOperation;
        /// <summary>
        /// Calling CompleteResult before any progress arrives reports this "Not executed" status.
        /// </summary>
        private FlipTestStatus _latestStatus = new() { LastError = "Not executed" };

        /// <summary>
        /// Supplied by the caller. TrySetResult in CompleteResult means only the first completion
        /// takes effect.
        /// </summary>
        private TaskCompletionSource<FlipTestStatus>? _resultSource;

        public void SetResultSource(TaskCompletionSource<FlipTestStatus> resultSource)
        {
            _resultSource = resultSource;
        }

        /// <summary>
        /// Unlike FrontVisible and BackVisible, these ignore quality and the error flags; the
        /// callers test the error flags separately.
        /// </summary>
        private bool FrontMeasured => !Double.IsNaN(FrontAzimuth) && !Double.IsNaN(FrontElevation) && !Double.IsNaN(FrontRange);
        private bool BackMeasured => !Double.IsNaN(BackAzimuth) && !Double.IsNaN(BackElevation) && !Double.IsNaN(BackRange);
            

        public FlipTestPageViewModel(INavigationService navigationService)
        {
            _flipTestOperation = new FlipTestOperation(Controller);
            // Every progress event, from any thread, arrives through OnFlipTestProgress.
            _flipTestOperation.FlipTestProgress += OnFlipTestProgress;

            LogMessages.ShowLogFileButtons = false;
            LogMessages.ShowAutoscrollButton = false;
        }

        /// <summary>
        /// A parameter of true switches on auto mode. Nothing in this class sets IsAutoStart back
        /// to false, so it lasts for this instance.
        /// </summary>
        public void OnNavigatedTo(object parameter)
        {
            OnActivated();

            if (parameter is true)
            {
                IsAutoStart = true;
                // In auto mode a failed backsight is not offered for retry, since no one is there
                // to press the button.
                _flipTestOperation.AllowBacksightRetryOnFailure = false;
            }
        }

        public void OnNavigatedFrom()
        {
            OnDeactivated();

            // The reset command is sent only while connected.
            if (Controller.IsConnected)
            {
                _flipTestOperation.ResetToFrontSight();
            }
        }

        [RelayCommand]
        private async Task StartFlipTest()
        {
            // Guards against re-entry when the command fires again during a run.
            if (FlipTestRunning)
            {
                return;
            }

            // Old readings and log lines are cleared first, so the flags raised when
            // FlipTestRunning turns true reflect an empty result.
            ResetProperties();

            FlipTestRunning = true;

            // Awaits the whole operation. FlipTestRunning goes back to false only through a
            // progress status, not here.
            await _flipTestOperation.ExecuteAsync(ToolingBallDiameter / 2, new AzElRange(Controller.CurrentPosition.Az,
                Controller.CurrentPosition.El,
                Controller.CurrentPosition.Range));

            // In auto mode the page asks to close after every run, whether or not the offset was
            // applied.
            if (IsAutoStart)
            {
                if (!ElOffsetUpdateAttempted &&
                    FrontMeasured &&
                    BackMeasured &&
                    !FrontMeasurementError &&
                    !BackMeasurementError &&
                    !Double.IsNaN(DifferenceElevation))
                {
                    await ElevOffsetUpdateCommand.ExecuteAsync(null);
                }

                AutoCloseRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        [RelayCommand]
        private void StopFlipTest()
        {
            // Ignored when idle or while the operation is already finishing.
            if (!FlipTestRunning || _flipTestOperation.IsFinishing)
            {
                return;
            }

            // The operation's stop flag is set before the controller is stopped, so the operation
            // sees the request when the controller stops.
            _flipTestOperation.StopRequested = true;
            Controller.Stop();
        }

        [RelayCommand]
        private async Task ElevOffsetUpdate()
        {
            // With no elevation difference there is nothing to apply.
            if (Double.IsNaN(DifferenceElevation))
                return;

            // Set before the request so the button disables at once and a second attempt is
            // blocked even if this one fails.
            ElOffsetUpdateAttempted = true;

            try
            {
                double currentOffset = Controller.DesktopSettings.Root.GetValue<double>(
                    "DesktopSettings/Compensation/Scanner Model/Elevation Home Offset",
                    0);
                // Half the difference is added to the stored offset. For example, a current offset
                // of 0.001 and a difference of 0.0004 give 0.0012.
                double offsetValue = currentOffset + DifferenceElevation / 2;

                var response = (ReconfigResponse)await Controller.SetConfigAsync(
                    new SetConfigRequest("DesktopSettings/Compensation/Scanner Model/Elevation Home Offset", offsetValue), 
                    null);

                OnPropertyChanged(nameof(ElOffsetUpdateAttempted));
                if (response.Success)
                {
                    AddLogMessage(
                        $"Home elevation offset updated to {UnitsHelper.AngularToUserStr(offsetValue)}.");
                    // The operation is told the new offset once the controller has accepted it.
                    _flipTestOperation.MarkElevationOffsetUpdated(offsetValue);
                }
                else
                {
                    AddLogMessage("Failed to apply home elevation offset.", LogLevel.Error);
                }

                // Set only after the response, so a rejected request leaves the success flag
                // false.
                ElevOffsetUpdateSuccess = response.Success;
            }
            catch (Exception e)
            {
                OnPropertyChanged(nameof(ElOffsetUpdateAttempted));
                AddLogMessage("Failed to apply home elevation offset.", LogLevel.Error);
                AddLogMessage(e.Message, LogLevel.Error);
                ElevOffsetUpdateSuccess = false;
            }
            await Task.CompletedTask;
        }

        [RelayCommand]
        private async Task RetryBacksightMeasurement()
        {
            await _flipTestOperation.RetryBacksight();
        }

        protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
        {
            // On disconnect the operation is only flagged to stop; the controller is not asked to
            // stop.
            if (newState == DeviceState.Disconnected)
            {
                _flipTestOperation.StopRequested = true;
            }

            RaiseEnabledPropertyChanges();
        }

        private void OnFlipTestProgress(object sender, FlipTestProgressEventArgs flipTestProgress)
        {
            // Without a dispatcher the progress update is dropped and only logged.
            if (DispatcherQueue == null)
            {
                AddLogMessage("OnFlipTestProgress() => DispatcherQueue is null.", LogLevel.Error);
                return;
            }

            // Progress can arrive off the UI thread. TryRunOrEnqueue runs the update inline when
            // already on the dispatcher thread, otherwise it queues it.
            DispatcherQueue.TryRunOrEnqueue(() =>
            {
                UpdateFlipTestProgress(flipTestProgress);
            });
        }

        private void UpdateFlipTestProgress(FlipTestProgressEventArgs flipTestProgress)
        {
            // Each progress message goes only to the on-page panel, not to the app logger the way
            // AddLogMessage does.
            LogMessages.Add(new StatusMessage(flipTestProgress.Message, "Flip Test", flipTestProgress.Level));

            var status = flipTestProgress.Status;

            // The whole snapshot is kept so CompleteResult can return it.
            _latestStatus = status;
            FlipTestRunning = status.FlipTestRunning;

            FrontAzimuth = status.FrontMeasurement.Az;
            FrontElevation = status.FrontMeasurement.El;
            FrontRange = status.FrontMeasurement.Range;
            FrontQuality = status.FrontMeasurement.Quality;
            FrontMeasurementError = status.FrontMeasurementError;

            BackAzimuth = status.BackMeasurement.Az;
            BackElevation = status.BackMeasurement.El;
            BackRange = status.BackMeasurement.Range;
            BackQuality = status.BackMeasurement.Quality;
            BackMeasurementError = status.BackMeasurementError;

            DifferenceAzimuth = status.DifferenceMeasurement.Az;
            DifferenceElevation = status.DifferenceMeasurement.El;
            DifferenceRange = status.DifferenceMeasurement.Range;

            if (BacksightRetryEnabled != status.AllowBackSightRetry)
            {
                BacksightRetryEnabled = status.AllowBackSightRetry;
                OnPropertyChanged(nameof(BacksightRetryEnabled));
            }

            BacksightRetryVisible = status.AllowBackSightRetry;

            // These computed properties have no automatic notification, so they are raised after
            // every snapshot.
            OnPropertyChanged(nameof(FrontVisible));
            OnPropertyChanged(nameof(BackVisible));
            OnPropertyChanged(nameof(DifferenceVisible));

            RaiseEnabledPropertyChanges();

            // The summary lines are added only once the status reports success.
            if (!status.FlipTestSuccessful)
                return;

            AddLogMessage("Results of the Flip Test:");
            AddLogMessage($"Az Difference: {UnitsHelper.AngularToUserStr(DifferenceAzimuth)}");
            AddLogMessage($"El Difference: {UnitsHelper.AngularToUserStr(DifferenceElevation)}");
        }

        public void CompleteResult()
        {
            // Does nothing when no result source was set.
            _resultSource?.TrySetResult(_latestStatus);
        }

        private void AddLogMessage(string message, LogLevel logLevel = LogLevel.Info)
        {
            // Each message goes to both the application log and the on-page panel.
            LogManager.GetLogger().Log(logLevel, message);

            LogMessages.Add(new StatusMessage(message, "Flip Test", logLevel));
        }

        private void ResetProperties()
        {
            FrontRange = Double.NaN;
            FrontAzimuth = Double.NaN;
            FrontElevation = Double.NaN;

            BackRange = Double.NaN;
            BackAzimuth = Double.NaN;
            BackElevation = Double.NaN;

            DifferenceAzimuth = Double.NaN;
            DifferenceElevation = Double.NaN;
            DifferenceRange = Double.NaN;

            LogMessages.Clear();

            // Resetting the attempt and error flags lets the offset-update button become available
            // again after the new run.
            ElOffsetUpdateAttempted = false;
            FrontMeasurementError = false;
            BackMeasurementError = false;

            OnPropertyChanged(nameof(FrontVisible));
            OnPropertyChanged(nameof(BackVisible));
            OnPropertyChanged(nameof(DifferenceVisible));

            RaiseEnabledPropertyChanges();
        }

        /// <summary>
        /// The single place that refreshes every flag depending on FlipTestRunning or the
        /// controller's state.
        /// </summary>
        private void RaiseEnabledPropertyChanges()
        {
            OnPropertyChanged(nameof(StartEnabled));
            OnPropertyChanged(nameof(StopEnabled));
            OnPropertyChanged(nameof(ElOffsetUpdateEnabled));
            OnPropertyChanged(nameof(CloseEnabled));
            OnPropertyChanged(nameof(BacksightRetryEnabled));
        }

        [RelayCommand]
        private void OpenLogFolder()
        {
            try
            {
                // Opens Explorer at the measurements folder for the controller's host. Failures
                // are reported through Dismiss instead of being thrown.
                Process.Start(new ProcessStartInfo
                    { FileName = "explorer.exe", Arguments = PathHelper.MeasurementsFolder(Controller.HostName) });
            }
            catch (Exception e)
            {
                e.Dismiss("Unable to open measurements log folder: " + e.Message, LogLevel.Error);
            }
        }
    }
}
