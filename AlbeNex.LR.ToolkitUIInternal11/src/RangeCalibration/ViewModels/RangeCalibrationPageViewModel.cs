using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.WinUI;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using MigraDocCore.DocumentObjectModel.Tables;
using AlbeNex.LR.AriesClient.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.KeysightClient.Core;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto;
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Operations;
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Reports;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.ViewModels;
using Renci.SshNet.Common;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Windows.Media.Miracast;
using Windows.System;
using Microsoft.UI.Xaml;
using CommunityToolkit.Mvvm.Input;
using Google.Protobuf;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels
{
    internal partial class RangeCalibrationPageViewModel : ControllerViewModel, INavigationAware
    {
        #region private members
        // The RangeCalibrationOperation and status object. The Status object is the place where bindable properties
        // relating to the data are stored.
        private readonly RangeCalibrationOperation _rangeCalOperation;

        // Controllers for external devices.
        private readonly ICalibrationRailController _ariesController = ToolkitToolProvider.TkContext.GetService<AriesController>();
        private readonly ICalibrationInterferometerController _keysightController = ToolkitToolProvider.TkContext.GetService<KeysightController>();

        // A timer for checking connectivity state
        private readonly DispatcherTimer _timer = new();

        /// <summary>
        /// Config path for mirror offset
        /// </summary>
        private const string MirrorOffsetPath = "DesktopSettings/Compensation/Range Model/Mirror Offset";

        /// <summary>
        /// The mirror offset, read from the desktop settings
        /// </summary>
        private double MirrorOffset { get; set; }

        #endregion

        #region public members

        /// <summary>
        /// Model for holding all information about the status/data of the range cal/ver
        /// </summary>
        public RangeCalibrationStatus Status = new();

        /// <summary>
        /// Public Bindable property for the info bar
        /// </summary>
        public NmInfoBarViewModel InfoBar = new NmInfoBarViewModel();

        /// <summary>
        /// The Log Message Control
        /// </summary>
        public StatusMessageControlViewModel LogMessages;

        /// <summary>
        /// CanStart property indicates if range cal is ready to begin
        /// </summary>
        public bool CanStart => IsAvailable && !RangeCalibrationRunning && (Status.NumSteps > 0);

        /// <summary>
        /// CanStop property indicated if range cal can be stopped
        /// </summary>
        public bool CanStop => RangeCalibrationRunning;

        /// <summary>
        /// CanApply property indicates if the range cal results can be applied 
        /// </summary>
        public bool CanApply => SuccessfulCompletion && IsCalibration;

        /// <summary>
        /// CanReport property indicates if the range cal results are valid enough to generate a report
        /// </summary>
        public bool CanReport => SuccessfulCompletion;

        /// <summary>
        /// Bindable property for rail wait time in milliseconds
        /// </summary>
        public double RailWaitTime => Status.RailWaitTimeMs;

        /// <summary>
        /// Bindable property for rail velocity
        /// </summary>
        public double RailVelocity => Status.RailVelocity;

        public int MeasurementFocusStage => Status.MeasurementFocusStage;

        /// <summary>
        /// Public Bindable property for number of rail positions
        /// </summary>
        public int NumRailPositions => Status.NumSteps;

        /// <summary>
        /// Public Bindable property if auto the rail is configured to auto home 
        /// </summary>
        public bool AutoHomeRailEnabled => Status.AutoHomeEnabled;

        /// <summary>
        /// Public bindable pointer to ip address of aries rail
        /// </summary>
        public string AriesRailAddress
        {
            get => Status.DataSet.RailIpAddress;
            set
            {
                Status.DataSet.RailIpAddress = value;
                OnPropertyChanged(nameof(AriesRailAddress));
            }
        }

        /// <summary>
        /// Public bindable pointer to operators name (used by Report)
        /// </summary>
        public string OperatorName
        {
            get => Status.OperatorName;
            set
            {
                Status.OperatorName = value;
                OnPropertyChanged(nameof(OperatorName));
            }
        }

        /// <summary>
        /// Public bindable pointer to value of LR name
        /// </summary>
        public string LrName => this.Controller.IsConnected ? this.Controller.HostName : string.Empty;

        /// <summary>
        /// Public holder of bindable property for progress value
        /// </summary>
        public double ProgressBarValue => (Status.NumSteps == 0) ? 0 : Status.CurrentStep * 100.0 / Status.NumSteps;

        /// <summary>
        /// public holder of range cal running state
        /// </summary>
        public bool RangeCalibrationRunning => Status.IsRunning;

        /// <summary>
        /// public holder of successful completion state
        /// </summary>
        public bool SuccessfulCompletion => Status.Success;

        /// <summary>
        /// Public holder of data search type (calibration/verification)
        /// </summary>
        public bool IsCalibration => Status.IsCalibration;

        /// <summary>
        /// Public holder of data search type (calibration/verification) string
        /// </summary>
        public string CalibrationTypeStr => IsCalibration ? "Calibration" : "Verification";

        #endregion
        #region private bindable props:
        // Note that these values are exposed to the UI and they should be changed only on the UI thread. The operation
        // is on the other thread and will not touch these values directly.

        /// <summary>
        /// IsCalibration/Verification bindable property for new range cal process
        /// </summary>
        [ObservableProperty]
        private bool _newIsCalibration = true;

        /// <summary>
        /// Rail velocity
        /// </summary>
        [ObservableProperty]
        private double _newRailVelocity = 50.0;

        /// <summary>
        /// Wait time after moving rail, in milliseconds
        /// </summary>
        [ObservableProperty]
        private int _newRailWaitTimeMs = 1000;

        /// <summary>
        /// Bindable proper for if we should use standard rail location generation or read them from a file
        /// </summary>
        [ObservableProperty]
        private bool _newUseStandardRailPositions = true;

        /// <summary>
        /// File name for loading in custom rail positions
        /// </summary>
        [ObservableProperty]
        private string _newCustomRailPositionsFile = string.Empty;

        /// <summary>
        /// stage displacement target for focus operation (currently only used for keysight focus)
        /// </summary>
        [ObservableProperty]
        private int _newFocusStage = 130000;

        /// <summary>
        ///  whether the rail should be auto-homed before the measurements are taken or not at all
        /// </summary>
        [ObservableProperty]
        private bool _newAutoHomeRail = true;

        /// <summary>
        /// Property to represent if Aries is connected
        /// </summary>
        [ObservableProperty]
        private bool _ariesConnected;

        /// <summary>
        /// Property to represent if the keysight is connected
        /// </summary>
        [ObservableProperty]
        private bool _keysightConnected;

        #endregion
        /// <summary>
        /// Constructor for RangeCalibrationPageViewModel
        /// </summary>
        public RangeCalibrationPageViewModel() : base()
        {
            // Create the status block and set up the specific aspects the UI uses. 
            Status.Reset();
            LogMessages = new();
            LogMessages.Clear();

            // The rail address starts at this default and the user can change it through
            // AriesRailAddress.
            Status.DataSet.RailIpAddress = "192.168.0.1"; //default rail ip

            // Create an Operation
            _rangeCalOperation = new(this.Controller, _keysightController, _ariesController);
            // This operation uses a progress event to update some indicators in the UI.
            _rangeCalOperation.RangeCalibrationProgress += this.OnRangeCalProgress;
        }

        /// <summary>
        /// Called automatically by XAML Navigation. Becomes 
        /// Active from an Inactive state
        /// </summary>
        /// <param name="parameter">Contains passed in information - not implemented</param>
        public void OnNavigatedTo(object parameter)
        {
            base.OnActivated();
            // Connection flags are polled every 0.5 s only while the page is shown. Tick is
            // removed on leave so a return visit does not subscribe twice.
            this._timer.Interval = TimeSpan.FromSeconds(0.5);
            this._timer.Tick += this.TimerOnTick;
            this._timer.Start();
        }

        /// <summary>
        /// Called automatically by XAML Navigation. Becomes Deactivated
        /// from Activated state.
        /// </summary>
        public void OnNavigatedFrom()
        {
            base.OnDeactivated();
            this._timer.Stop();
            this._timer.Tick -= this.TimerOnTick;
            // Leaving the page stops a running measurement, so the rail and interferometer are not
            // left running unattended.
            if(this.RangeCalibrationRunning)
            {
                this._rangeCalOperation.Stop();
            }
        }
        /// <summary>
        /// Called when the controller state changes
        /// </summary>
        /// <param name="oldState">Old state, of type DeviceState</param>
        /// <param name="newState">New state, of type DeviceState</param>
        protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
        {
            base.OnControllerStateChanged(oldState, newState);
            if(newState == DeviceState.Ready)
            {
                // The offset is read only while it is unset, non-finite or non-positive. A stored
                // value of zero or less is re-read every time the controller becomes available.
                if(!double.IsFinite(this.MirrorOffset) || (this.MirrorOffset <= 0))
                {
                    this.UpdateMirrorOffset();
                }
            }

            // Simulate CanStart changed, because this depends on NumRailPositions, IsRunning, IsAvailable
            this.OnPropertyChanged(nameof(this.CanStart));
        }

        private void UpdateMirrorOffset()
        {
            // A missing setting yields 0.0, so the read is retried on the next Available
            // transition.
            this.MirrorOffset = this.Controller.DesktopSettings.Root.GetValue<double>(MirrorOffsetPath, 0.0);
        }

        /// <summary>
        /// Called when the timer ticks, we want to update the connection status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerOnTick(object sender, object e)
        {
            this.KeysightConnected = this._keysightController.Connected;
            this.AriesConnected = this._ariesController.Connected;
        }

        /// <summary>
        /// The range calibration operation reports its progress via an event. This method is called by that event and
        /// is responsible for refreshing the UI.
        /// </summary>
        /// <param name="sender">Operation object that generated the event</param>
        /// <param name="progress">Data that indicated progress of this operation, of type RangeCalibrationProgressEventArgs </param>
        private void OnRangeCalProgress(object sender, RangeCalibrationProgressEventArgs progress)
        {
            // 1. Check if running on a background thread
            if (!DispatcherQueue.HasThreadAccess)
            {
                // 2. If so, enqueue call on dispatcher thread
                DispatcherQueue.TryEnqueue(() =>
                {
                    // TryEnqueue's result is ignored, so if the queue refuses the item, this
                    // progress update is simply dropped.
                    OnRangeCalProgress(sender, progress);
                });

                return; // done, we are on a background thread
            }

            // Log message for UI log and info bar.
            this.AddLogMessage(progress.Message, progress.Level, null, skipDataSetLog: false, updateInfoBar: true);
            this.SendMessage(new RefreshRangeCalPlotMessage());

            // Update UI control properties
            this.RefreshUi();
        }

        /// <summary>
        /// Command to create a brand new range calibration/verification
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        public async Task CreateNewRangeCal()
        {
            this.InfoBar.Hide();

            try
            {
                // Steps are resolved before Reset, so a bad custom file throws and skips the
                // re-initialisation. The catch then empties RailLocations, which leaves NumSteps
                // at zero and CanStart false.
                var steps =
                    this.NewUseStandardRailPositions ? (this.NewIsCalibration ? RangeCalibrationStatus.StandardRangeCalSteps : RangeCalibrationStatus.StandardRangeVerSteps) : LoadStepFile(this.NewCustomRailPositionsFile);

                // Initialize Data
                this.Status.Reset();
                this.LogMessages.Clear();
                Status.IsCalibration = this.NewIsCalibration;
                Status.RailVelocity = this.NewRailVelocity;
                Status.RailWaitTimeMs = this.NewRailWaitTimeMs;
                Status.RailLocationsFileName = this.NewUseStandardRailPositions ? string.Empty : NewCustomRailPositionsFile;
                Status.RailLocations = steps;
                Status.FocusStagePosition = this.NewFocusStage;
                Status.AutoHomeEnabled = this.NewAutoHomeRail;
                // ClearData runs after RailLocations is assigned, so the new step list is kept and
                // only measured data is discarded.
                Status.ClearData();
                // CalibrationTypeStr and NumRailPositions already read the new Status values here.
                var logMsg = $"New Range {CalibrationTypeStr} ready to measure with {NumRailPositions} rail positions.";
                AddLogMessage(logMsg, updateInfoBar: true);
            }
            catch (Exception ex)
            {
                this.InfoBar.SetError($"Unable to initialize new Range {CalibrationTypeStr}.", ex.Message);
                Status.RailLocations = Array.Empty<double>();
            }
            // Update user control
            this.RefreshUi();
            this.SendMessage(new RefreshRangeCalPlotMessage { Reason = RefreshRangeCalPlotMessage.RefreshReason.NewDatSet });
            // This command is synchronous; the completed task only satisfies the RelayCommand
            // async signature.
            await Task.CompletedTask;
        }

        private void RefreshUi()
        {
            this.OnPropertyChanged(nameof(this.SuccessfulCompletion));
            this.OnPropertyChanged(nameof(this.CanStart));
            this.OnPropertyChanged(nameof(this.CanStop));
            this.OnPropertyChanged(nameof(this.CanApply));
            this.OnPropertyChanged(nameof(this.CanReport));
            this.OnPropertyChanged(nameof(this.IsCalibration));
            this.OnPropertyChanged(nameof(this.CalibrationTypeStr));
            this.OnPropertyChanged(nameof(this.RailVelocity));
            this.OnPropertyChanged(nameof(this.RailWaitTime));
            this.OnPropertyChanged(nameof(this.NumRailPositions));
            this.OnPropertyChanged(nameof(this.MeasurementFocusStage));
            this.OnPropertyChanged(nameof(this.AutoHomeRailEnabled));
            this.OnPropertyChanged(nameof(this.ProgressBarValue));
        }

        /// <summary>
        /// Open existing range cal legacy CSV or Protobuf format data file
        /// </summary>
        /// <param name="fileName">Full path of the data file</param>
        public void OpenExistingRangeCal(string fileName)
        {
            try
            {
                string ext = Path.GetExtension(fileName);
                // Extensions other than .csv, .rgcal and .rgver fall through silently and only
                // trigger the final plot refresh.
                if(ext.Equals(".csv", StringComparison.OrdinalIgnoreCase))
                {
                    this.Status.ClearData();
                    this.Status.LoadFromLegacyFile(fileName);

                    RefreshUi();
                    SendMessage(new RefreshRangeCalPlotMessage());

                    var logMsg = $"Loaded legacy Range {CalibrationTypeStr} file {fileName}";
                    AddLogMessage(logMsg, updateInfoBar: false);
                    this.InfoBar.SetInfo(logMsg, fileName);
                }
                else if (ext.Equals(".rgcal", StringComparison.OrdinalIgnoreCase) ||
                         ext.Equals(".rgver", StringComparison.OrdinalIgnoreCase))
                {
                    this.Status.ClearData();
                    this.Status.LoadFromFile(fileName);
                    // The saved log is replayed into the UI list with its original timestamps. It
                    // is skipped from the data set log because it is already there.
                    foreach (var logEntry in Status.DataSet.Log)
                    {
                        AddLogMessage(logEntry.Message, logEntry.Level.ToLogLevel(), logEntry.Time.ToDateTime(), skipDataSetLog: true, updateInfoBar: false);
                    }

                    RefreshUi();
                    SendMessage(new RefreshRangeCalPlotMessage());

                    var logMsg = $"Loaded Range {CalibrationTypeStr} file {fileName}";
                    AddLogMessage(logMsg, updateInfoBar: false);
                    this.InfoBar.SetInfo(logMsg, fileName);
                }
            }
            catch (Exception ex)
            {
                InfoBar.SetError($"Error loading previous Range Calibration/Verification File {fileName}", ex.Message);
                Status.ClearData();
                RefreshUi();
            }
            // The plot is reset as a new data set whether the load succeeded or failed.
            SendMessage(new RefreshRangeCalPlotMessage { Reason = RefreshRangeCalPlotMessage.RefreshReason.NewDatSet });
        }

        /// <summary>
        /// Command for beginning a range calibration (UI visible Command)
        /// </summary>
        [RelayCommand]
        public async Task Start()
        {
            // The report needs an operator name; a null name passes this check.
            if (this.OperatorName == string.Empty)
            {
                this.InfoBar.SetWarning("Operator name must be set to start measurements.");
                return;
            }

            // Data is cleared and the plot refreshed before starting, so old points never mix with
            // the new run.
            this.Status.LrName = this.Controller.HostName;
            Status.ClearData();
            SendMessage(new RefreshRangeCalPlotMessage());

            // Start the backend process running on another thread
            try
            {
                // ExecuteAsync runs on the thread pool. Its progress events come back through
                // OnRangeCalProgress, which marshals them onto the UI thread.
                await Task.Run(() => _rangeCalOperation.ExecuteAsync(Status));
            }
            catch (Exception ex)
            {
                InfoBar.SetError($"Error starting Range {CalibrationTypeStr}.", ex.Message);
                ex.Dismiss("Error starting range cal", Common11.LogLevel.Error);
            }
        }

        /// <summary>
        /// Command for stopping Range calibration (UI Visible command)
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        public async Task Stop()
        {
            this._rangeCalOperation.Stop();

            await Task.CompletedTask;
        }

        /// <summary>
        /// Command for applying the range cal to LR (UI visible command)
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        public async Task ApplyResults()
        {
            if (!PreApplyChecks())
            {
                this.AddLogMessage($"Range Calibration values NOT applied.", Common11.LogLevel.Warning, updateInfoBar: true);
                return;
            }

            // Collect the environmental conditions of all measurements
            var average_env = this.Status.DataSet.Measurements.Select(meas => meas.Environment).ToArray();

            // Define the parameters to be set in LR
            var vals = new Dictionary<string, object>
            {
                { "DesktopSettings/Compensation/Range Model/LRM Scale Factor", Status.DataSet.Analysis.FitSlope },
                { "DesktopSettings/Compensation/Range Model/Calibration Temperature", average_env.Average(e=>e.HygroTemp) },
                { "DesktopSettings/Compensation/Range Model/Calibration Pressure", average_env.Average(e => e.AirPressure) },
                { "DesktopSettings/Compensation/Range Model/Calibration Humidity", average_env.Average(e => e.Humidity) },
                { "DesktopSettings/Compensation/Range Model/Calibration Head Temperature", average_env.Average(e => e.HeadTemp) },
                { "DesktopSettings/Compensation/Range Model/Calibration IOA Bottom Temperature", average_env.Average(e => e.IoaBottomTemp) },
                { "DesktopSettings/Compensation/Range Model/Calibration Fiber Temperature", average_env.Average(e => e.Fiber1Temp) }
            };

            // Tracking values go in a separate request so that a failure there cannot stop the
            // required values above from being applied. Their failures only produce warnings.
            var trackingVals = new Dictionary<string, object>
            {
                { "DesktopSettings/Compensation/Range Model/Calibration LRM Module Temperature", average_env.Average(e => e.IcsmModuleTemp) },
                { "DesktopSettings/Compensation/Range Model/Calibration LRM TEC Base Temperature", average_env.Average(e => e.IcsmTecBaseTemp) },
            };

            // Associate the correct decimal precision with the various quantities we set the `vals`. This is just for nicely formatting the numbers in the log.
            var logPrecision = new Dictionary<string, int>
            {
                { "DesktopSettings/Compensation/Range Model/LRM Scale Factor", 8 },
                { "DesktopSettings/Compensation/Range Model/Calibration Temperature", 3 },
                { "DesktopSettings/Compensation/Range Model/Calibration Pressure", 2 },
                { "DesktopSettings/Compensation/Range Model/Calibration Humidity", 2 },
                { "DesktopSettings/Compensation/Range Model/Calibration Head Temperature", 3 },
                { "DesktopSettings/Compensation/Range Model/Calibration IOA Bottom Temperature", 3 },
                { "DesktopSettings/Compensation/Range Model/Calibration Fiber Temperature", 3 },
                { "DesktopSettings/Compensation/Range Model/Calibration LRM Module Temperature", 3 },
                { "DesktopSettings/Compensation/Range Model/Calibration LRM TEC Base Temperature", 3 }
            };

            // Send the parameters to LR
            try
            {
                var response = await this.Controller.SetConfigAsync(new SetConfigRequest(vals));
                // On failure nothing is logged as set, the tracking values are skipped, and the
                // data set is not saved.
                if (!response.Success)
                {
                    this.AddLogMessage("Apply: Values were NOT successfully applied to LR. Check log file for details", Common11.LogLevel.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                this.AddLogMessage("Apply: Values were NOT successfully applied to LR. Check log file for details", Common11.LogLevel.Error);
                ex.Log("Error applying range calibration values", Common11.LogLevel.Error);
                return;
            }

            // Add to log
            foreach (var (item, val) in vals)
            {
                var name = item.Split('/').Last();
                // Each value is cast back to double for formatting, so anything placed in vals
                // must box a double.
                var str = ((double)val).ToString($"F{logPrecision[item]}", CultureInfo.InvariantCulture);
                AddLogMessage($"Apply: Successfully set {name} to {str}");
            }

            await this.ApplyTrackingValues(trackingVals, logPrecision);

            InfoBar.SetSuccess("Successfully applied range calibration values to LR");

            // Save runs only after the main values were accepted, so the saved file reflects what
            // the LR received.
            Status.Save();
        }

        /// <summary>
        /// Sets the tracking values on LR
        /// </summary>
        /// <param name="trackingVals"></param>
        /// <param name="logPrecision"></param>
        /// <returns></returns>
        private async Task ApplyTrackingValues(Dictionary<string, object> trackingVals, Dictionary<string, int> logPrecision)
        {
            if (trackingVals.Count == 0)
            {
                return;
            }
            try
            {
                var trackingResponse = await this.Controller.SetConfigAsync(new SetConfigRequest(trackingVals));
                foreach (var (path, val) in trackingVals)
                {
                    var name = path.Split('/').Last();
                    // Success is checked per path, so some tracking values can be set while others
                    // are only warned about.
                    if (trackingResponse.GetSuccess(path))
                    {
                        var str = ((double)val).ToString($"F{logPrecision[path]}", CultureInfo.InvariantCulture);
                        AddLogMessage($"Apply: Successfully set {name} to {str}");
                    }
                    else
                    {
                        AddLogMessage($"Apply: Unable to set tracking value {name}. {trackingResponse.GetErrorMessage(path)}", Common11.LogLevel.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                this.AddLogMessage("Apply: Unable to set tracking values. Check log file for details", Common11.LogLevel.Warning);
                ex.Log("Error applying range calibration tracking values", Common11.LogLevel.Error);
            }
        }

        /// <summary>
        /// Command for generating report (UI Visible Command)
        /// </summary>
        /// <param name="rangeCalFileName">Optional: file name of range calibration measurements. This is only needed for range verification</param>
        /// <returns>Task</returns>
        public async Task GenerateReport(string? rangeCalFileName = null)
        {
            string reportFile;

            try
            {
                var fileName = Status.DataFileName;
                if (fileName == String.Empty)
                {
                    InfoBar.SetWarning("Data File Name is empty. Cannot generate report");
                    return;
                }

                RangeCalDataSet? rangeCal = null;

                // The calibration data set is needed only for verification reports. The first data
                // set in the file is used; an empty file leaves it null.
                if (!IsCalibration && !string.IsNullOrEmpty(rangeCalFileName))
                {
                    var dataBytes = await File.ReadAllBytesAsync(rangeCalFileName);
                    var calData = AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.RangeCalData.Parser.ParseFrom(dataBytes);
                    if (calData.DataSets.Count > 0)
                    {
                        rangeCal = calData.DataSets[0];
                    }
                }

                // Cleanup filename
                string dataFileNoExt = fileName.Substring(0, fileName.Length - Path.GetExtension(fileName).Length);
                reportFile = PathHelper.MakeFilenameUnique(dataFileNoExt + "_Report.pdf");
                BaseLrReport report;
                if (IsCalibration)
                {
                    report = new RangeCalibrationReport(this.Controller, this.Status);
                }
                else
                {
                    var verReport = new RangeVerificationReport(this.Controller, this.Status, rangeCal);
                    // Removes ".pdf" (4 characters) so the image becomes X_Report_Mpe.png. It must
                    // be written before GenerateReport, which uses it.
                    verReport.GenerateMpeImageForCertificate(reportFile.Substring(0, reportFile.Length - 4) + "_Mpe.png");
                    report = verReport;
                }
                report.GenerateReport(reportFile);
                AddLogMessage($"Report written to '{reportFile}'.");

                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    // The path is quoted so that explorer receives paths containing spaces as a
                    // single argument.
                    startInfo.Arguments = $"\"{reportFile}\"";
                    startInfo.FileName = "explorer.exe";
                    Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    ex.Dismiss($"Unable to open measurements log folder: {ex.Message}", Common11.LogLevel.Error);
                }

            }
            catch (Exception ex)
            {
                InfoBar.SetWarning("Error generating report.", ex.Message);
            }
        }

        /// <summary>
        /// Checks to see suitability of data to be applied to Lr
        /// </summary>
        /// <returns></returns>
        private bool PreApplyChecks()
        {
            if (!this.Controller.IsAvailable)
            {
                AddLogMessage("PreApply Check: LR is not available.", Common11.LogLevel.Warning, updateInfoBar: true);
                return false;
            }

            if (Status.IsRunning)
            {
                AddLogMessage("PreApply Check: Range Cal still seems to be running. This shouldn't be.", Common11.LogLevel.Warning, updateInfoBar: true);
                return false;
            }

            if (!Status.IsCalibration)
            {
                AddLogMessage("PreApply Check: Cannot 'apply' when doing a Range Verification.", Common11.LogLevel.Warning, updateInfoBar: true);
                return false;
            }

            var ds = Status.DataSet;
            // Each rail location must have exactly one measurement. Otherwise the fit slope and
            // the averaged conditions would describe an incomplete run.
            if (ds.RailLocations.Count != ds.Measurements.Count)
            {
                AddLogMessage($"PreApply Check: There are {ds.RailLocations.Count} rail locations but {ds.Measurements.Count} measurements.", Common11.LogLevel.Warning, updateInfoBar: true);
                return false;
            }

            var stats = ds.Analysis;

            // This takes the index of the largest max-min spread, not a minimum. It assumes
            // MeasurementMaxs and MeasurementMins have the same length, and it throws if the
            // analysis holds no measurements.
            var imin = Util.ArgMax(Enumerable.Range(0, stats.MeasurementMaxs.Count).Select(i => stats.MeasurementMaxs[i] - stats.MeasurementMins[i]));
            // Spreads are in meters and are multiplied by 1e6 to print microns: a 0.0000025 m
            // spread prints as 2.500. The index is printed one-based.
            AddLogMessage($"PreApply Check: Maximum measurement spread: {(stats.MeasurementMaxs[imin]-stats.MeasurementMins[imin])*1e6:F3} microns at measurement {imin+1} (range={stats.MeasurementMeans[imin]:F6} meters).", updateInfoBar: true);

            var istdev = Util.ArgMax(stats.MeasurementStdDevs);
            AddLogMessage($"PreApply Check: Maximum measurement standard deviation: {stats.MeasurementStdDevs[istdev]*1e6:F3} microns at measurement {istdev+1} (range={stats.MeasurementMeans[istdev]:F6} meters).", updateInfoBar: true);

            // Limits are in the units shown in the log: lower bound, upper bound, and maximum
            // allowed max-min spread across all measurements. The first failure logs a warning and
            // rejects the whole apply.
            bool checkEnvRange(string name, string units, double[] vals, double limLower, double limUpper, double limSpread) // in native units of sensor
            {
                // Any NaN or infinity rejects the data before the min, max and spread tests, which
                // would otherwise compare as false and let the data through.
                if (!vals.All(double.IsFinite))
                {
                    this.AddLogMessage($"PreApply Check: Not all measurements have a valid value for {name}.", Common11.LogLevel.Warning, updateInfoBar: true);
                    return false;
                }

                var imin = Util.ArgMin(vals);
                var min = vals[imin];
                var imax = Util.ArgMax(vals);
                var max = vals[imax];
                var spread = max - min;

                if (min < limLower)
                {
                    this.AddLogMessage($"PreApply Check: Measurement {imin+1} had a {name} value below the lower limit ({min:F2}{units} < {limLower:F2}{units}).", Common11.LogLevel.Warning, updateInfoBar: true);
                    return false;
                }
                if (max > limUpper)
                {
                    this.AddLogMessage($"PreApply Check: Measurement {imax+1} had a {name} value above the upper limit ({max:F2}{units} > {limUpper:F2}{units}).", Common11.LogLevel.Warning, updateInfoBar: true);
                    return false;
                }
                if (spread > limSpread)
                {
                    this.AddLogMessage($"PreApply Check: Sensor {name} had a spread above the allowable spread ({spread:F2}{units} > {limSpread:F2}{units}).", Common11.LogLevel.Warning, updateInfoBar: true);
                    return false;
                }

                this.AddLogMessage($"PreApply Check: Sensor {name} was acceptable (Mean={vals.Average():F2}{units}, StdDev={vals.StandardDeviation():F2}{units}, Spread={vals.Spread():F2}{units}).", updateInfoBar: true);
                return true;
            }

            var averageEnv = ds.Measurements.Select(m => m.Environment).ToArray();
            // The sensors are checked in this order and the first failure stops the checks, so
            // only one environmental problem is reported per attempt.
            if (!checkEnvRange("Air Temperature", "°C", averageEnv.Select(e => e.HygroTemp).ToArray(), 0.0, 100.0, 100.0)) return false;
            // AirPressure is divided by 100 so the 900–1100 mbar limits apply, which means the raw
            // reading is in pascals. For example, 101325 becomes 1013.25 mbar.
            if (!checkEnvRange("Air Pressure", "mbar", averageEnv.Select(e => e.AirPressure / 100.0).ToArray(), 900.0, 1100.0, 200.0)) return false;
            if (!checkEnvRange("Humidity", "%", averageEnv.Select(e => e.Humidity).ToArray(), 0.0, 100.0, 100.0)) return false;
            if (!checkEnvRange("Head Temperature", "°C", averageEnv.Select(e => e.HeadTemp).ToArray(), 0.0, 100.0, 100.0)) return false;
            if (!checkEnvRange("Fiber Temperature", "°C", averageEnv.Select(e => e.Fiber1Temp).ToArray(), 0.0, 100.0, 100.0)) return false;
            if (!checkEnvRange("IOA Bottom Temperature", "°C", averageEnv.Select(e => e.IoaBottomTemp).ToArray(), 0.0, 100.0, 100.0)) return false;
            if (!checkEnvRange("LRM Module Temperature", "°C", averageEnv.Select(e => e.IcsmModuleTemp).ToArray(), 0.0, 100.0, 100.0)) return false;
            if (!checkEnvRange("LRM TEC Base Temperature", "°C", averageEnv.Select(e => e.IcsmTecBaseTemp).ToArray(), 0.0, 100.0, 100.0)) return false;

            return true;
        }

        #region private members and support functions

        /// <summary>
        /// Function loads a sets of series of rail targets from a file.
        /// </summary>
        /// <param name="filename">Full path to a text file with the step coordinates targets in it. Files may have spaces or
        /// commas separating the numbers, axis should be in meters</param>
        /// <exception cref="Exception">I/O exception or FormatException thrown if there is a problem</exception>
        private double[] LoadStepFile(string filename)
        {
            try
            {
                // Numbers may be separated by commas, spaces or newlines. A "\r" left over from
                // CRLF endings is trimmed by double.Parse, because trailing whitespace is allowed.
                var result = File.ReadAllText(filename)
                    .Split(new char[] { ',', '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(t => double.Parse(t, CultureInfo.InvariantCulture))
                    .ToArray();
                // An empty file is treated as an error so a run cannot start with zero steps.
                if (result.Length == 0)
                {
                    throw new Exception("No range targets found in the selected file.");
                }
                return result;
            }
            catch (Exception ex)
            {
                AddLogMessage($"Error loading drive points: {ex.Message}", Common11.LogLevel.Warning, updateInfoBar: true);
                // The error is rethrown after logging so that CreateNewRangeCal abandons the new
                // data set.
                throw;
            }
        }

        /// <summary>
        /// Command for opening measurement logs folder (UI visible command)
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        private async Task OpenLogFolder()
        {
            // Custom attempt to open the directory that calls the day grouped folders.
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.Arguments = $"\"{PathHelper.MeasurementsFolder(this.Controller.HostName)}\"";
                startInfo.FileName = "explorer.exe";
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                ex.Dismiss($"Unable to open measurements log folder: {ex.Message}", Common11.LogLevel.Error);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Command for opening keysight control UI
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        public async Task OpenKeysightControl()
        {
            Host.Services.GetRequiredService<IWindowManagerService>().ShowModeless<KeysightControlViewModel>("Keysight Control", this.Controller);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Command for opening Aries control UI
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        public async Task OpenAriesControl()
        {
            Host.Services.GetRequiredService<IWindowManagerService>().ShowModeless<AriesControlViewModel>("Aries Control", this.Controller);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Small helper function to add a log message to the log info-bar for the workflow
        /// </summary>
        /// <param name="msg">message to log </param>
        /// <param name="level">severity level of message: Info, Warning, Error</param>
        /// <param name="tm">time at which event occurs, optional</param>
        /// <param name="skipDataSetLog">If true, do not save this message to output data set log</param>
        /// <param name="updateInfoBar">If true, put this log message as user feedback into UI</param>
        private void AddLogMessage(string msg, LogLevel level = Common11.LogLevel.Info, DateTime? tm = null, bool skipDataSetLog=false, bool updateInfoBar=false)
        {
            var ts = tm ?? DateTime.Now;
            // The same clock reading is stamped Local for the UI list and Utc for the data set
            // log, with no conversion between them. The stored Timestamp therefore holds local
            // wall-clock time labelled as UTC, and reloading with ToDateTime() hands it back
            // unchanged.
            var ts_local = DateTime.SpecifyKind(ts, DateTimeKind.Local);
            var sm = new StatusMessage(msg, "Range Cal", level, ts_local);
            this.LogMessages.Add(sm);

            if (!skipDataSetLog)
            {
                // Messages replayed from a loaded file pass skipDataSetLog: true so they are not
                // appended to the data set log a second time.
                Status.DataSet.Log.Add(new AlbeNex.LR.ToolkitUIInternal11.RangeCal.Proto.LogEntry
                {
                    Time = DateTime.SpecifyKind(ts, DateTimeKind.Utc).ToTimestamp(),
                    Level = level.ToLogMessageLevel(),
                    Message = msg
                });
            }

            if (updateInfoBar)
            {
                switch (level)
                {
                    case LogLevel.All:
                    case LogLevel.Info:
                        this.InfoBar.SetInfo(msg);
                        break;
                    case LogLevel.Warning:
                        this.InfoBar.SetWarning(msg);
                        break;
                    case LogLevel.Error:
                    case LogLevel.Fatal:
                        this.InfoBar.SetError(msg);
                        break;
                }
            }
        }

        #endregion

    }
}
