/*
 * Runs the laser-radar video panel. It listens to a ClrController's connection, position,
 * configuration, SNR, laser-intensity and preference events, turns them into bindable properties
 * for the view, and sends user commands back to the device through a G4VideoController. Assigning
 * Controller moves weak event subscriptions to the new controller and then starts or stops the
 * stream from its connection state. StartVideo queries the camera in one batched transaction under
 * the controller's lock and applies the results on the VideoServices dispatcher, so VideoServices
 * must be assigned before Controller or StartVideo, both of which throw without it. Overlay
 * settings are clamped and saved to the registry, a one-second timer refreshes environment rows,
 * and two 250 ms timers delay gamma and red-laser writes to the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using AlbeNex.LR.UI;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI10.Video.View;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Comm6;

namespace AlbeNex.LR.UI10.Video.ViewModel
{
    /// <summary>
    /// Provides the View Model for video control
    /// </summary>
    internal class G4VideoCtrlViewModel : ViewModelBase
    {
        #region Private membership fields

        /// <summary>
        /// Logger obtained in the constructor; it is used by most catch blocks in place of
        /// rethrowing, so most device failures end as a log line and not as an exception.
        /// </summary>
        private readonly ILog _log;
        /// <summary>
        /// Default collection view over _envStatusCollection, created once in the constructor and
        /// exposed to the view through ListView.
        /// </summary>
        private ICollectionView _envStatusView;

        private bool _isBusy;
        private IVideoServices _videoServices;
        public int _videoWidth;
        public int _videoHeight;
        private double _currentAzimuth;
        private double _currentElevation;
        private double _currentRange;
        /// <summary>
        /// Tri-state SNR flag: null until the first OnSNRUpdate event arrives, then true or false
        /// depending on the comparison against SNRIndicatorThreshold.
        /// </summary>
        private bool? _goodSNR;

        /// <summary>
        /// Calibration values are written only through SetCameraCalibration, which runs after
        /// StartVideo and after a matching configuration reply; they feed the rotation offset, TB
        /// crosshair scale and pointing math.
        /// </summary>
        private double _cameraCalibrationAzOffset;
        private double _cameraCalRangeMagSlope;

        private bool _isInvertedVideo;

        private string _lastErrorMessage;
        private bool _showStatistics;

        /// <summary>
        /// Preset shown in the exposure menu; it changes only after the device accepts the new
        /// exposure, or when StartVideo maps the camera's reported speed to a preset.
        /// </summary>
        private G4VideoShutterSpeed _shutterSpeed;
        /// <summary>
        /// Raw shutter speed last read from the camera by StartVideo; SetExposure sends this value
        /// back when the Manual_Custom preset is chosen.
        /// </summary>
        private double _customShutterSpeed;

        private AdviseStatusState _filterStatus;

        // Timers to delay applying gamma factor and red laser intensity
        private readonly System.Timers.Timer _gammaFactorTimer = new System.Timers.Timer();

        /// <summary>
        /// Started by the RedLaserIntensity setter and stopped by its own handler, so a user change
        /// reaches the device once, 250 ms later, carrying whatever value is current at that
        /// moment.
        /// </summary>
        private readonly System.Timers.Timer _redLaserIntensityTimer = new System.Timers.Timer();
        /// <summary>
        /// Holds the red laser intensity from both directions: device reports write it directly,
        /// and user edits go through the RedLaserIntensity setter, which starts the timer.
        /// </summary>
        private int _currentRedLaser;

        /// <summary>
        /// Ticks every second for the object's lifetime, refreshing the three environment rows and
        /// the filter status; the handler returns early while no controller is attached.
        /// </summary>
        private readonly System.Timers.Timer _environmentStatusTimer = new System.Timers.Timer();

        /// <summary>
        /// Index of the selected environment row; 0 is the linearization row and picks the
        /// linearization tooltip, any other index picks the weather station tooltip.
        /// </summary>
        private int _envvalsitemidx;

        #region Environment Values Fields

        /// <summary>
        /// Rows are added in the constructor at fixed positions: 0 linearization, 1 air
        /// temperature, 2 humidity. The timer handler writes to them by index, so inserting or
        /// reordering rows must change both places.
        /// </summary>
        private ObservableCollection<EnvironmentStatusListBoxItem> _envStatusCollection =
            new ObservableCollection<EnvironmentStatusListBoxItem>();

        /// <summary>
        /// Lock object used only by the IsBusy setter; no other state is guarded by it.
        /// </summary>
        private readonly object _obj = new object();

        #endregion

        /// <summary>
        /// Dialog for saving one raw frame; its InitialDirectory is replaced after each successful
        /// save, so the next save opens in the folder used last time.
        /// </summary>
        private readonly System.Windows.Forms.SaveFileDialog _saveRawFileDialog = new System.Windows.Forms.SaveFileDialog
        {
            Filter = "Bitmap files (*.bmp)|*.bmp|Portable Network Graphic files (*.png)|*.png|JPEG files (*.jpg)|*.jpg|TIFF files (*.tif)|*.tif",
            FilterIndex = 2, // png
            InitialDirectory = LRLogFiles.ApplicationLogFolder()
        };

        /// <summary>
        /// Dialog for saving a raw video segment; SaveVideoSegmentRawToFile presets a timestamped
        /// file name before each showing and remembers the chosen folder afterwards.
        /// </summary>
        private readonly System.Windows.Forms.SaveFileDialog _saveRawSegmentFileDialog = new System.Windows.Forms.SaveFileDialog
        {
            Filter = "Raw h264 (*.264)|*.264",
            FilterIndex = 2,
            InitialDirectory = LRLogFiles.ApplicationLogFolder()
        };

        /// <summary>
        /// Initial value comes from the registry; the IsCurrentPositionShown setter writes changes
        /// back under the same key.
        /// </summary>
        public bool _isCurrentPositionShown = LRRegistry.GetRegValueBool("VideoShowCurrentPosition", true);
        /// <summary>
        /// Identifier handed to both StartStream and StopStream, so a stopped stream matches the
        /// one that was started.
        /// </summary>
        private string _streamIdentifier = "stream0";

        /// <summary>
        /// Initial MCM overlay flag from the registry; IsMCMTextShown writes changes back to the
        /// registry and to the session preferences.
        /// </summary>
        public bool _showMCMText = LRRegistry.GetRegValueBool("DisplayMCMOverlay", false);

        private string _mcmText = string.Empty;

        private string _filterStatusTip = string.Empty;

        /// <summary>
        /// Default red until a controller is attached, at which point the session's CrosshairColor
        /// preference replaces it.
        /// </summary>
        private Color _crosshairColor = Colors.Red;

        private G4VideoCrosshairImage _crosshairImage = G4VideoCrosshairImage.X;

        /// <summary>
        /// Upper bound for the virtual laser color's alpha, kept in the range 0 to 1 by the
        /// constructor's clamp.
        /// </summary>
        private double _virtualLaserAlpha = 0.5;

        private double _crosshairScale = 1.0;

        /// <summary>
        /// Unzoomed TB crosshair scale: read from the registry at startup only when the saved image
        /// is TBCircle, otherwise 1.0, and recomputed by the TBCrosshairScale getter while
        /// streaming with a size selected.
        /// </summary>
        private double _tbcrosshairscale = 1.0;

        private double _virtualLaserScale = 1.0;

        private double _crosshairThickness = 1.0;

        private Point _cameraPt = new Point(0, 0);

        /// <summary>
        /// Starts from the default calibration offset so range magnification has a value before any
        /// calibration arrives from the device.
        /// </summary>
        private double _cameraCalRangeMagOffset = new G4CameraCalParameters().RangeMagOffset;

        /// <summary>
        /// StartVideo picks this from the stream source; in EnabledWindowsAzFromTxn mode position
        /// events push the azimuth to the video services.
        /// </summary>
        private G4VideoRotationMode _rotationMode = G4VideoRotationMode.EnabledWindowsAzInStream;

        /// <summary>
        /// Same default that StartVideo keeps when the camera's color temperature reply cannot be
        /// parsed.
        /// </summary>
        private int _colorTemp = 5000;

        private double _gammaFactor = 1.0;

        /// <summary>
        /// Selected TB crosshair size; it decides TBCrosshairDiameter, and None makes
        /// TBCrosshairScale skip the range-based calculation.
        /// </summary>
        private G4VideoTBCrosshairSizes _currenttbcrosshair;

        public bool _isEnvValsShown = LRRegistry.GetRegValueBool("VideoShowEnvironmentValues", false);

        private string _envvalstooltips = "L-DblClick: Linearization Dialog";

        /// <summary>
        /// Ascending stops cycled by double-click: 1 goes to 4, 4 goes to 10, and 10 wraps back to
        /// 1.
        /// </summary>
        private readonly double[] _zoomStops = { 1.0, 4.0, 10.0 };

        /// <summary>
        /// Current zoom; it divides pointing moves in PointLRToScreenLocation and multiplies the TB
        /// crosshair scale. Mouse-wheel changes keep it between 1 and 10.
        /// </summary>
        private double _zoomFactor = 1.0;

        #endregion // Private membership fields

        /// <summary>
        /// Indicates the video was stopped and notifies listeners.
        /// </summary>
        public event EventHandler OnVideoStopped;

        #region Command Properties

        /// <summary>
        /// Gets the ShowStatisticsCommand.
        /// </summary>
        public RelayCommand ShowStatisticsCommand { get; private set; }

        /// <summary>
        /// Gets the ToggleShowStatisticsCommand.
        /// </summary>
        public RelayCommand ToggleShowStatisticsCommand { get; private set; }

        /// <summary>
        /// Gets the ToggleShowEnvironmentValuesCommand.
        /// </summary>
        public RelayCommand ToggleShowEnvironmentValuesCommand { get; private set; }

        /// <summary>
        /// Gets the AdjustWhiteBalanceCommand.
        /// </summary>
        public RelayCommand AdjustWhiteBalanceCommand { get; private set; }

        /// <summary>
        /// Gets the SetVideoRotationModeCommand.
        /// </summary>
        public RelayCommand<G4VideoRotationMode> SetVideoRotationModeCommand { get; private set; }

        /// <summary>
        /// Gets the SetExposureCommand.
        /// </summary>
        public RelayCommand<G4VideoShutterSpeed> SetExposureCommand { get; private set; }

        /// <summary>
        /// Gets the SetCrosshairImageCommand.
        /// </summary>
        public RelayCommand<G4VideoCrosshairImage> SetCrosshairImageCommand { get; private set; }

        /// <summary>
        /// Gets the ClearLastErrorCommand.
        /// </summary>
        public RelayCommand ClearLastErrorCommand { get; private set; }

        /// <summary>
        /// Gets the PointLRToScreenLocationCommand.
        /// </summary>
        public RelayCommand<Point> PointLRToScreenLocationCommand { get; private set; }

        /// <summary>
        /// Gets the ZoomViaDblClickCommand.
        /// </summary>
        public RelayCommand ZoomViaDblClickCommand { get; private set; }

        /// <summary>
        /// Gets the ZoomViaMouseWheelCommand.
        /// </summary>
        public RelayCommand<int> ZoomViaMouseWheelCommand { get; private set; }

        /// <summary>
        /// Gets the SaveVideoFrameToClipboardCommand.
        /// </summary>
        public RelayCommand SaveVideoFrameToClipboardCommand { get; private set; }

        /// <summary>
        /// Gets the SaveVideoFrameRawToFileCommand.
        /// </summary>
        public RelayCommand SaveVideoFrameRawToFileCommand { get; private set; }

        /// <summary>
        /// Gets the SaveVideoSegmentRawToFileCommand.
        /// </summary>
        public RelayCommand SaveVideoSegmentRawToFileCommand { get; private set; }

        /// <summary>
        /// Gets the ToggleShowMCMTextCommand.
        /// </summary>
        public RelayCommand ToggleShowMCMTextCommand { get; private set; }

        /// <summary>
        /// Gets the ToggleShowCurrentPositionCommand.
        /// </summary>
        public RelayCommand ToggleShowCurrentPositionCommand { get; private set; }

        /// <summary>
        /// Gets the ToggleIsInvertedVideoCommand.
        /// </summary>
        public RelayCommand ToggleIsInvertedVideoCommand { get; private set; }

        /// <summary>
        /// Gets the SetColorTemperatureCommand.
        /// </summary>
        public RelayCommand<int> SetColorTemperatureCommand { get; private set; }

        /// <summary>
        /// Gets the ShowFocusLimitsDialogCommand.
        /// </summary>
        public RelayCommand ShowFocusLimitsDialogCommand { get; private set; }

        /// <summary>
        /// Gets the ShowBeamPositionDialogCommand.
        /// </summary>
        public RelayCommand ShowBeamPositionDialogCommand { get; private set; }

        /// <summary>
        /// Gets the ShowLinearizationDialogCommand.
        /// </summary>
        public RelayCommand ShowLinearizationDialogCommand { get; private set; }

        /// <summary>
        /// Gets the ShowEnvironmentDialogCommand.
        /// </summary>
        public RelayCommand ShowEnvironmentDialogCommand { get; private set; }
        /// <summary>
        /// Gets the SetTBCrosshairDiameterCommand.
        /// </summary>
        public RelayCommand<G4VideoTBCrosshairSizes> SetTBCrosshairDiameterCommand { get; private set; }

        /// <summary>
        /// Gets the SetCrosshairColorCommand.
        /// </summary>
        public RelayCommand SetCrosshairColorCommand { get; private set; }

        /// <summary>
        /// Gets the RunAutoFocusCommand.
        /// </summary>
        public RelayCommand RunAutoFocusCommand { get; private set; }

        /// <summary>
        /// Gets the ShowMCMDatabaseDialogCommand.
        /// </summary>
        public RelayCommand ShowMCMDatabaseDialogCommand { get; private set; }

        #endregion // Command Properties

        #region Construction

        /// <summary>
        /// Initializes a new instance of the G4VideoCtrlViewModel class.
        /// </summary>
        public G4VideoCtrlViewModel()
        {
            //-- Setup the commands
            ShowStatisticsCommand = new RelayCommand(
                () => { ShowStatistics = true; },
                () => !ShowStatistics);

            // Toggle commands without a CanExecute check are always enabled, even with no
            // controller attached.
            ToggleShowStatisticsCommand = new RelayCommand(
                () => { ShowStatistics = !ShowStatistics; });

            ToggleShowEnvironmentValuesCommand = new RelayCommand(
                () => { IsEnvironmentValuesShown = !IsEnvironmentValuesShown; });

            // Device-facing commands pair an action with a CanExecute check that requires an
            // attached controller with a live connection; the crosshair image, TB diameter and
            // crosshair color checks always return true.
            AdjustWhiteBalanceCommand = new RelayCommand(AdjustWhiteBalance, CanAdjustWhiteBalance);
            SetVideoRotationModeCommand = new RelayCommand<G4VideoRotationMode>(SetVideoRotationMode, CanSetVideoRotationMode);

            SetExposureCommand = new RelayCommand<G4VideoShutterSpeed>(SetExposure, CanSetExposure);

            SetCrosshairImageCommand = new RelayCommand<G4VideoCrosshairImage>(SetCrosshairImage, CanSetCrosshairImage);
            // Setting the message to null clears the error text the view binds to.
            ClearLastErrorCommand = new RelayCommand(() => { LastErrorMessage = null; });

            PointLRToScreenLocationCommand = new RelayCommand<Point>(PointLRToScreenLocation, CanPointLRToScreenLocation);

            ZoomViaDblClickCommand = new RelayCommand(ZoomViaDblClick, CanZoomViaDblClick);
            ZoomViaMouseWheelCommand = new RelayCommand<int>(ZoomViaMouseWheel, CanZoomViaMouseWheel);

            // The three save commands wrap methods that catch and log their own exceptions, so
            // running them does not propagate errors to the command.
            SaveVideoFrameToClipboardCommand = new RelayCommand(
                () => { CopyVideoFrameToClipboard(); });

            SaveVideoFrameRawToFileCommand = new RelayCommand(
                () => { SaveVideoFrameRawToFile(); });

            SaveVideoSegmentRawToFileCommand = new RelayCommand(
                () => { SaveVideoSegmentRawToFile(); });

            ToggleShowMCMTextCommand = new RelayCommand(
                () => { IsMCMTextShown = !IsMCMTextShown; });

            ToggleShowCurrentPositionCommand = new RelayCommand(
                () => { IsCurrentPositionShown = !IsCurrentPositionShown; });

            ToggleIsInvertedVideoCommand = new RelayCommand(
                () => { IsInvertedVideo = !IsInvertedVideo; });

            SetColorTemperatureCommand = new RelayCommand<int>(SetColorTemperature, CanSetColorTemperature);

            ShowBeamPositionDialogCommand = new RelayCommand(ShowBeamPositionDialog, CanShowBeamPositionDialog);
            ShowLinearizationDialogCommand = new RelayCommand(ShowLinearizationDialog, CanShowLinearizationDialog);
            ShowEnvironmentDialogCommand = new RelayCommand(ShowEnvironmentDialog, CanShowEnvironmentDialog);
            ShowFocusLimitsDialogCommand = new RelayCommand(ShowFocusLimitsDialog, CanShowFocusLimitsDialog);
            // The dialog checks also require ClrUI, because each dialog is opened through
            // ClrUI.ShowUIThreadSafe.
            ShowMCMDatabaseDialogCommand = new RelayCommand(ShowMCMDatabaseDialog, CanShowMCMDatabaseDialog);
            SetTBCrosshairDiameterCommand = new RelayCommand<G4VideoTBCrosshairSizes>(
                SetTBCrosshairDiameter, CanSetTBCrosshairDiameter);
            SetCrosshairColorCommand = new RelayCommand(SetCrosshairColor, CanSetCrosshairColor);

            RunAutoFocusCommand = new RelayCommand(RunAutoFocus, CanRunAutoFocusCommand);

            // Initialize video graphics from registry
            CrosshairImage = LRRegistry.GetRegValueEnum("CrosshairImage", G4VideoCrosshairImage.X);
            // The TB size and scale are loaded only when the saved image is TBCircle; otherwise
            // CurrentTBCrosshair keeps its default and _tbcrosshairscale stays 1.0. No controller
            // is attached yet, so these setters clamp and raise notifications but skip their
            // registry write-back.
            if (_crosshairImage == G4VideoCrosshairImage.TBCircle)
            {
                CurrentTBCrosshair = LRRegistry.GetRegValueEnum("TBCrosshairSize", G4VideoTBCrosshairSizes.None);
                // Clamped to 0.25 to 3; for example a stored 5.0 becomes 3.0 and a stored 0.1
                // becomes 0.25.
                _tbcrosshairscale = Math.Max(Math.Min(LRRegistry.GetRegValueDouble("TBCrosshairScale", 1.0), 3.0), 0.25);
            }
            // Alpha is clamped to 0 to 1, while the two scales are clamped to 0.25 to 3 before
            // their setters clamp again.
            VirtualLaserAlpha = Math.Max(Math.Min(LRRegistry.GetRegValueDouble("VirtualLaserAlpha", 0.5), 1.0), 0.0);
            CrosshairScale = Math.Max(Math.Min(LRRegistry.GetRegValueDouble("CrosshairScale", 1.0), 3.0), 0.25);
            VirtualLaserScale = Math.Max(Math.Min(LRRegistry.GetRegValueDouble("VirtualLaserScale", 1.0), 3.0), 0.25);
            // Not clamped here, but the CrosshairThickness setter clamps to 0.25 to 3 whenever the
            // value differs from 1.0; for example a stored 5 ends as 3.
            CrosshairThickness = LRRegistry.GetRegValueDouble("CrosshairThickness", 1.0);

            // create log file logger
            _log = LogManager.GetLogger();

            // Set the delay timer for gamma factor
            _gammaFactorTimer.Interval = 250;
            // System.Timers.Timer raises Elapsed on thread-pool threads, so the gamma and
            // red-laser handlers call the device off the dispatcher thread.
            _gammaFactorTimer.Elapsed += _gammaFactorTimer_OnElapsed;

            // Set the delay timer for red laser intensity
            _redLaserIntensityTimer.Interval = 250;
            _redLaserIntensityTimer.Elapsed += _redLaserIntensityTimer_OnElapsed;

            // Setup the environment status timer
            _environmentStatusTimer.Interval = 1000.0;
            // Started immediately and never stopped here; until a controller is attached each tick
            // does nothing.
            _environmentStatusTimer.Elapsed += _envStatusTimer_OnElapsed;
            // start timers
            _environmentStatusTimer.Start();

            // Threshold for GoodSignalNoiseRatio, defaulting to 30 when the registry has no value.
            SNRIndicatorThreshold = LRRegistry.GetRegValueDouble("APDISVideoSNRThreshold", 30.0);

            //Setup Environment List
            _envStatusView = CollectionViewSource.GetDefaultView(_envStatusCollection);
            // Values start empty; the environment timer fills them once a session is available.
            _envStatusCollection.Add(new EnvironmentStatusListBoxItem("Linearization:", string.Empty, EnvironmentValueType.Linearization));
            _envStatusCollection.Add(new EnvironmentStatusListBoxItem("Temperature (Air):", string.Empty, EnvironmentValueType.Temperature));
            _envStatusCollection.Add(new EnvironmentStatusListBoxItem("Humidity (Air):", string.Empty, EnvironmentValueType.Humidity));
        }

        #endregion // Construction

        #region Properties

        /// <summary>
        /// Gets or sets the UI.
        /// </summary>
        /// <value>The UI.</value>
        /// <remarks>The reference to the UI object is used when the UI needs to be accessed, i.e. to show the MCM Database Dialog or
        /// Focus Limits Dialog.</remarks>
        public IClrUI ClrUI { get; set; }

        /// <summary>
        /// Gets or sets the video controller.
        /// </summary>
        private G4VideoController VideoController { get; set; }

        /// <summary>
        /// Gets or sets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public ClrController Controller
        {
            // Derived from VideoController, so it is null whenever no video controller has been
            // built.
            get
            {
                return VideoController != null ? VideoController.Controller : null;
            }

            set
            {
                // Swaps the subscriptions and derived state; the outer setter runs it on the
                // VideoServices dispatcher.
                void OnControllerChanged(ClrController controller)
                {
                    // At this point this.Controller still returns the old controller, because
                    // VideoController is not replaced until further down, so the removals detach
                    // from the outgoing controller.
                    if (this.Controller != null)
                    {
                        WeakEventManager<IConnection, EventArgs>.RemoveHandler(this.Controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
                        WeakEventManager<IConnection, EventArgs>.RemoveHandler(this.Controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
                        WeakEventManager<IClrController, ClrEventArgsTxn<ITxnClrPosition>>.RemoveHandler(this.Controller, "OnPosition", Controller_OnPositionChanged);
                        WeakEventManager<ClrController, ClrEventArgsTxn<ITxnClrConfiguration>>.RemoveHandler(this.Controller, "OnConfiguration", Controller_OnConfiguration);
                        WeakEventManager<IPreferences, EventArgs>.RemoveHandler(this.Controller.Session.Prefs, "OnPreferencesInvertedSystenChanged", OnPreferencesChanged);
                        WeakEventManager<IPreferences, EventArgs>.RemoveHandler(this.Controller.Session.Prefs, "OnPreferencesDisplayMCMChanged", OnPreferencesChanged);
                        WeakEventManager<ISession, EventArgs>.RemoveHandler(this.Controller.Session, "OnMCMNameChanged", OnPreferencesChanged);
                        WeakEventManager<ISession, EventArgs>.RemoveHandler(this.Controller.Session, "OnBusy", Session_OnBusy);
                        WeakEventManager<ISession, EventArgs>.RemoveHandler(this.Controller.Session, "OnAvailable", Session_OnAvailable);
                        WeakEventManager<IClrController, ClrEventArgsTxn<ITxnLaserIntensity>>.RemoveHandler(this.Controller, "OnRedLaserIntensity", Controller_OnRedLaserIntensity);
                        WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.RemoveHandler(DisplayFormat.TheInstance, "DisplayFormatChanged", OnDisplayFormatChanged);
                        WeakEventManager<IClrController, SNREventArgs>.RemoveHandler(this.Controller, "OnSNRUpdate", Controller_OnSNRUpdate);
                    }

                    if (controller != null)
                    {
                        // After this assignment this.Controller returns the new controller, which
                        // is why the AddHandler calls below attach to it.
                        VideoController = new G4VideoController(controller);
                        // Passing through the CrosshairColor setter also writes the parsed color
                        // back to the preferences whenever it differs from the current color.
                        CrosshairColor = StrToColor(controller.Session.Prefs.CrosshairColor);

                        // update current position
                        this.CurrentAzimuth = ((Session)controller.Session).MostRecentPosition.Az;
                        this.CurrentEl = ((Session)controller.Session).MostRecentPosition.El;
                        this.CurrentRange = ((Session)controller.Session).MostRecentPosition.Range;
                        string mcmname = controller.Session.CurrentMCM;

                        // An empty or null MCM name is shown as "<No MCM>".
                        if (string.IsNullOrEmpty(mcmname))
                        {
                            mcmname = "<No MCM>";
                        }

                        MCMText = mcmname;
                        // The IsInvertedVideo setter also updates the rotation offset and syncs
                        // the preference only when it differs.
                        IsInvertedVideo = this.Controller.Session.Prefs.InvertedSystem;
                        IsBusy = this.Controller.Session.IsBusy;

                        // WeakEventManager subscriptions keep the connection, session and
                        // controller from holding this view model alive through its handlers.
                        WeakEventManager<IConnection, EventArgs>.AddHandler(this.Controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
                        WeakEventManager<IConnection, EventArgs>.AddHandler(this.Controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
                        WeakEventManager<IClrController, ClrEventArgsTxn<ITxnClrPosition>>.AddHandler(this.Controller, "OnPosition", Controller_OnPositionChanged);
                        WeakEventManager<ClrController, ClrEventArgsTxn<ITxnClrConfiguration>>.AddHandler(this.Controller, "OnConfiguration", Controller_OnConfiguration);
                        WeakEventManager<IPreferences, EventArgs>.AddHandler(this.Controller.Session.Prefs, "OnPreferencesInvertedSystenChanged", OnPreferencesChanged);
                        WeakEventManager<IPreferences, EventArgs>.AddHandler(this.Controller.Session.Prefs, "OnPreferencesDisplayMCMChanged", OnPreferencesChanged);
                        WeakEventManager<ISession, EventArgs>.AddHandler(this.Controller.Session, "OnMCMNameChanged", OnPreferencesChanged);
                        WeakEventManager<ISession, EventArgs>.AddHandler(this.Controller.Session, "OnBusy", Session_OnBusy);
                        WeakEventManager<ISession, EventArgs>.AddHandler(this.Controller.Session, "OnAvailable", Session_OnAvailable);
                        WeakEventManager<IClrController, ClrEventArgsTxn<ITxnLaserIntensity>>.AddHandler(this.Controller, "OnRedLaserIntensity", Controller_OnRedLaserIntensity);
                        WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.AddHandler(DisplayFormat.TheInstance, "DisplayFormatChanged", OnDisplayFormatChanged);
                        WeakEventManager<IClrController, SNREventArgs>.AddHandler(this.Controller, "OnSNRUpdate", Controller_OnSNRUpdate);
                    }
                    else
                    {
                        // Clearing VideoController makes Controller null; no handlers are
                        // attached, and the old ones were removed above.
                        VideoController = null;
                    }

                    RaisePropertyChanged(nameof(Controller));
                    RaisePropertyChanged(nameof(IsConnected));

                    // Trigger updates of current position string.
                    RaisePropertyChanged(nameof(CurrentPositionString));
                    RaisePropertyChanged(nameof(CurrentRangeString));
                    RaisePropertyChanged(nameof(CurrentAzimuthString));
                    RaisePropertyChanged(nameof(CurrentElevationString));

                    // Trigger update of IsBacksight
                    RaisePropertyChanged(nameof(IsBacksight));

                    // Called directly so that attaching to an already connected controller starts
                    // the video at once; with a null controller it only re-raises IsConnected.
                    Connection_OnConnectionStateChanged(this, null);
                }

                // Assigning the same controller again does nothing, so handlers are not subscribed
                // twice.
                if (this.Controller != value)
                {
                    // On the dispatcher thread the swap runs inline; from another thread it is
                    // queued with BeginInvoke, so the setter can return before Controller reports
                    // the new value.
                    if (VideoServices?.Dispatcher != null)
                    {
                        if (VideoServices.Dispatcher.CheckAccess())
                        {
                            OnControllerChanged(value);
                        }
                        else
                        {
                            VideoServices.Dispatcher.BeginInvoke(new Action<ClrController>(OnControllerChanged), value);
                        }
                    }
                    else
                    {
                        // Without VideoServices there is no dispatcher to run the swap, so the
                        // setter logs and throws, and the controller stays as it was.
                        throw ExceptionHelper.Log(new Exception("Video Services is null. Initialization error"));
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the OnConnect and OnDisconnect events and also called with null arguments; it
        /// reads the live Connected flag rather than the event arguments.
        /// </summary>
        private void Connection_OnConnectionStateChanged(object sender, EventArgs e)
        {
            ClrController controller = this.Controller;
            if (controller != null)
            {
                if (controller.Session.Connection.Connected)
                {
                    StartVideo();
                }
                else
                {
                    StopVideo();
                }
            }

            // IsConnected is raised on the dispatcher because connection events can arrive on
            // other threads.
            VideoServices?.Dispatcher?.BeginInvoke(new Action(() => { RaisePropertyChanged(nameof(IsConnected)); }));
        }

        private void Controller_OnPositionChanged(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Failed transactions and positions with zero range are dropped, so the overlay keeps
            // the last valid position.
            if (e.Success && (e.Txn.Range != 0))
            {
                VideoServices?.Dispatcher?.BeginInvoke((double az, double el, double range) =>
                {
                    CurrentAzimuth = e.Txn.Az;
                    CurrentEl = e.Txn.El;
                    CurrentRange = e.Txn.Range;

                    // Trigger updates of current position string.
                    RaisePropertyChanged(nameof(CurrentPositionString));
                    RaisePropertyChanged(nameof(CurrentRangeString));
                    RaisePropertyChanged(nameof(CurrentAzimuthString));
                    RaisePropertyChanged(nameof(CurrentElevationString));

                    // Only in EnabledWindowsAzFromTxn mode is the azimuth pushed to the video
                    // services from position events; in other modes this handler does not set it.
                    if (RotationMode == G4VideoRotationMode.EnabledWindowsAzFromTxn)
                    {
                        VideoServices.SetCurrentAzimuth(az);
                    }
                }, e.Txn.Az, e.Txn.El, e.Txn.Range);
            }
        }

        /// <summary>
        /// Loaded once in the constructor from the registry.
        /// </summary>
        private double SNRIndicatorThreshold { get; set; }

        // Check for APDIS SNR above the threshold
        private void Controller_OnSNRUpdate(object sender, SNREventArgs e)
        {
            // The comparison is strict: with threshold 30, an SNR of 30 gives false and 30.1 gives
            // true.
            _goodSNR = false;
            if (e.SNR > SNRIndicatorThreshold)
            {
                _goodSNR = true;
            }

            RaisePropertyChanged(nameof(GoodSignalNoiseRatio));
        }

        private void Controller_OnRedLaserIntensity(object sender, ClrEventArgsTxn<ITxnLaserIntensity> e)
        {
            // Written to the field directly, bypassing the RedLaserIntensity setter, so a device
            // report does not start the timer and is not sent back to the device.
            this._currentRedLaser = e.Txn.Intensity;
            RaisePropertyChanged(nameof(RedLaserIntensity));
        }

        private void Controller_OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            // Only a successful reply to a base-position-no-alignment configuration with
            // transaction id 0 and no error code refreshes the calibration.
            if (e.Success && e.Txn.ConfigData.ConfigType == ConfigType.BasePositionNoAlignment && e.TransID == 0 && e.Txn.ClrCode == ClrCode.Err_None)
            {
                VideoServices?.Dispatcher?.BeginInvoke((ICfgGeneric cfg) =>
                {
                    try
                    {
                        // Starts from defaults, so any key that is missing or fails to parse keeps
                        // its default value.
                        G4CameraCalParameters camCalib = new G4CameraCalParameters();
                        double dValue;

                        if (cfg.HasEntry("Calibration", "LaserPositionX") &&
                            double.TryParse(cfg["Calibration", "LaserPositionX"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue))
                        {
                            camCalib.LaserPositionX = dValue;
                        }

                        if (cfg.HasEntry("Calibration", "LaserPositionY") &&
                            double.TryParse(cfg["Calibration", "LaserPositionY"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue))
                        {
                            camCalib.LaserPositionY = dValue;
                        }

                        if (cfg.HasEntry("Calibration", "ImageSensorAngleOffset") &&
                            double.TryParse(cfg["Calibration", "ImageSensorAngleOffset"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue))
                        {
                            camCalib.ImageSensorAngleOffset = dValue;
                        }

                        if (cfg.HasEntry("Calibration", "RangeMagSlope") &&
                            double.TryParse(cfg["Calibration", "RangeMagSlope"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue))
                        {
                            camCalib.RangeMagSlope = dValue;
                        }

                        if (cfg.HasEntry("Calibration", "RangeMagOffset") &&
                            double.TryParse(cfg["Calibration", "RangeMagOffset"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue))
                        {
                            camCalib.RangeMagOffset = dValue;
                        }

                        // Applied on the dispatcher; setting the azimuth offset also updates the
                        // video rotation offset.
                        SetCameraCalibration(camCalib);
                    }
                    catch (Exception ex)
                    {
                        // On any error the previous calibration stays in effect; the exception is
                        // dismissed and logged.
                        ExceptionHelper.Dismiss(ex, "Error reading camera cal parameters for SET_CONFIG message.");
                        _log.Error("Error reading camera cal parameters for SET_CONFIG message. " + ex.Message);
                    }
                }, e.Txn.ConfigData);
            }
        }

        private void Session_OnBusy(object sender, EventArgs e)
        {
            // The busy and available events map straight onto IsBusy, whose setter takes the lock.
            IsBusy = true;
        }

        private void Session_OnAvailable(object sender, EventArgs e)
        {
            IsBusy = false;
        }

        /// <summary>
        /// Shared by the inverted-system, display-MCM and MCM-name events; each call re-reads all
        /// three values from the session rather than looking at which event fired.
        /// </summary>
        private void OnPreferencesChanged(object sender, EventArgs e)
        {
            void Func()
            {
                ClrController controller = this.Controller;
                if (controller != null)
                {
                    // The IsMCMTextShown setter writes back to the preferences only when they
                    // differ, so this re-read does not raise the preference event again.
                    IsMCMTextShown = controller.Session.Prefs.DisplayMCMName;
                    string mcmname = controller.Session.CurrentMCM;

                    if (string.IsNullOrEmpty(mcmname))
                    {
                        mcmname = "<No MCM>";
                    }

                    MCMText = mcmname;
                    IsInvertedVideo = controller.Session.Prefs.InvertedSystem;
                }
            }

            // With no VideoServices the change is ignored entirely, since there is no dispatcher
            // to apply it on.
            if (VideoServices != null)
            {
                if (!VideoServices.Dispatcher.CheckAccess())
                {
                    VideoServices.Dispatcher.BeginInvoke(new Action(Func));
                }
                else
                {
                    Func();
                }
            }
        }

        public ICollectionView ListView => _envStatusView;

        /// <summary>
        /// Gets or sets a value indicating whether the UI is busy.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }

            set
            {
                lock (_obj)
                {
                    // Set raises PropertyChanged while the lock is held, so handlers run inside
                    // the lock.
                    Set("IsBusy", ref _isBusy, value);
                }
            }
        }

        /// <summary>
        /// Gets whether the device is connected.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // False when no controller is attached; otherwise it reads the live connection
                // flag.
                return (VideoController != null) ? VideoController.Controller.Session.Connection.Connected : false;
            }
        }

        private void SetCameraCalibration(G4CameraCalParameters camCalib)
        {
            // A null calibration, as StartVideo passes when the query fails to produce one, falls
            // back to default parameters and logs that it did.
            if (camCalib == null)
            {
                camCalib = new G4CameraCalParameters();
                _log.Info("Unable to get camera calibration from the system. Initializing camera calibration using default settings.");
            }

            CameraCalibrationPoint = new Point(camCalib.LaserPositionX, camCalib.LaserPositionY);
            // The CameraCalibrationAzOffset setter also calls UpdateRotationOffset, so the video
            // rotation follows a new calibration immediately.
            CameraCalibrationAzOffset = camCalib.ImageSensorAngleOffset;
            CameraCalibrationRangeMagOffset = camCalib.RangeMagOffset;
            CameraCalibrationRangeMagSlope = camCalib.RangeMagSlope;
        }

        /// <summary>
        /// Stream address reported by the device; it is set by StartVideo, cleared by StopVideo,
        /// and used by the VideoServices setter to start a stream when services arrive after the
        /// address.
        /// </summary>
        private string VideoSource { get; set; }

        /// <summary>
        /// Starts the video.
        /// </summary>
        public void StartVideo()
        {
            // Fallback values: if the transaction fails they are unused because only the error is
            // shown, but temperature 5000 and gamma 1 survive when only those two replies fail to
            // parse.
            G4CameraExposureMode exposureMode = G4CameraExposureMode.ShutterPriority;
            double speed = 1.0 / 30.0;
            string lastErrMessage = null;
            G4CameraCalParameters calibration = null;
            int temperature = 5000;
            double gamma = 1;

            try
            {
                var cc = VideoController;
                // Eight commands travel in one transaction, and the replies are read back by index
                // 0 to 7 in the same order; adding or reordering commands must also change the
                // parsing below and the count check.
                var txn = new G4VideoTxn(new[]
                {
                    G4VideoCommand.BuildSetCameraOnCommand(true),
                    G4VideoCommand.BuildSetServerOnCommand(true),
                    G4VideoCommand.BuildGetServerStreamAddressCommand(),
                    G4VideoCommand.BuildGetCameraExposureModeCommand(),
                    G4VideoCommand.BuildGetCameraShutterSpeedCommand(),
                    G4VideoCommand.BuildGetCameraCalibrationCommand(),
                    G4VideoCommand.BuildGetCameraColorTemperature(),
                    G4VideoCommand.BuildGetCameraGammaFactor()
                });

                // Waits up to 5 seconds for the controller lock; a null result means the wait
                // failed, and the exception becomes the error text shown on the dispatcher.
                using (ILRLock mutex = Controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5.0), null))
                {
                    if (mutex == null)
                    {
                        throw new Exception("Unable to acquire lock for SendVideoCommand");
                    }

                    txn = cc.SendVideoCommand(txn, mutex);

                    if (txn.Commands.Count != 8)
                    {
                        throw new Exception("Did not receive expected number of command responses from LR.");
                    }

                    // The camera and the video server must both acknowledge being switched on,
                    // otherwise the start is aborted with that message.
                    if (!G4VideoCommand.ParseSetCameraOnCommand(txn.Commands[0]))
                    {
                        throw new Exception("Could not turn on camera.");
                    }

                    if (!G4VideoCommand.ParseSetServerOnCommand(txn.Commands[1]))
                    {
                        throw new Exception("Could not turn on video server.");
                    }

                    VideoSource = G4VideoCommand.ParseGetServerStreamAddressCommand(txn.Commands[2]);
                    exposureMode = G4VideoCommand.ParseGetCameraExposureModeCommand(txn.Commands[3]);
                    speed = G4VideoCommand.ParseGetCameraShutterSpeedCommand(txn.Commands[4]);
                    calibration = G4VideoCommand.ParseGetCameraCalibrationCommand(txn.Commands[5]);
                    // Color temperature and gamma are optional: a parse failure is logged and the
                    // default is kept, and the rest of the start still goes ahead.
                    try
                    {
                        temperature = G4VideoCommand.ParseGetCameraColorTemperature(txn.Commands[6]);
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Color Temperature feature not available: " + ex.Message);
                    }

                    try
                    {
                        gamma = G4VideoCommand.ParseGetCameraGammaFactor(txn.Commands[7]);
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Gamma Factor feature not available: " + ex.Message);
                    }

                    // Outside the Service user level, automatic exposure is switched to shutter
                    // priority in a second transaction under the same lock, and the mode the
                    // device reports replaces exposureMode.
                    if (exposureMode == G4CameraExposureMode.Auto && !IsUserLevelService)
                    {
                        txn = new G4VideoTxn(new[] { G4VideoCommand.BuildSetCameraExposureModeCommand(
                            G4CameraExposureMode.ShutterPriority, true) });
                        txn = cc.SendVideoCommand(txn, mutex);
                        if (txn.Commands.Count != 1)
                        {
                            throw new Exception("Did not receive expected number of command responses from LR.");
                        }

                        exposureMode = G4VideoCommand.ParseSetCameraExposureModeCommand(txn.Commands[0]);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.Log(e, "Unable to start video");
                lastErrMessage = "Unable to start video: " + e.Message;
            }

            // Applies the query results on the dispatcher; it receives plain values so that
            // nothing from the worker thread touches bound properties.
            var act = new Action<string, G4CameraExposureMode, double, G4CameraCalParameters, int, double>(
                (lstErr, expMode, shutterSpd, camCalib, colorTemp, gammaFactor) =>
                {
                    if (lstErr == null)
                    {
                        try
                        {
                            // A source starting with "file", in any letter case, selects
                            // EnabledWindowsAzFromTxn, so position events drive the azimuth; any
                            // other source selects EnabledWindowsAzInStream.
                            RotationMode = VideoSource.ToLower().StartsWith("file") ?
                                G4VideoRotationMode.EnabledWindowsAzFromTxn :
                                G4VideoRotationMode.EnabledWindowsAzInStream;

                            // FromSpeed maps the mode and raw speed to a menu preset, while the
                            // raw value is kept in CustomShutterSpeed for the Manual_Custom
                            // choice.
                            ShutterSpeed = G4VideoShutterSpeedExtension.FromSpeed(expMode, shutterSpd);
                            CustomShutterSpeed = shutterSpd;

                            SetCameraCalibration(camCalib);
                            ColorTemperature = colorTemp;
                            // Written to the field rather than through GammaFactor so the value
                            // just read from the camera does not start the timer and get sent
                            // back.
                            _gammaFactor = gammaFactor;
                            RaisePropertyChanged(nameof(GammaFactor));

                            // Seeded from the session's cached intensity without starting the red
                            // laser timer.
                            _currentRedLaser = this.Controller.Session.MostRecentRedLaserIntensity;

                            if (_videoServices != null)
                            {
                                // The stream is started first and then given the current azimuth,
                                // so the rotation is correct from the first frame.
                                _videoServices.StartStream(StreamIdentifier, VideoSource);
                                _videoServices.SetCurrentAzimuth(CurrentAzimuth);
                            }
                        }
                        catch (Exception eStart)
                        {
                            ExceptionHelper.Log(eStart, "Unable to start video");
                            LastErrorMessage = "Unable to start video: " + eStart.Message;
                        }
                    }
                    else
                    {
                        // When the query failed, the error is shown and the stream is not started.
                        LastErrorMessage = lstErr;
                    }
                });

            // Marshal to the UI thread to do the actual work of setting up the video
            if (_videoServices == null)
            {
                // This check comes after the device transaction, so the camera and server have
                // already been switched on when it throws.
                throw new ApplicationException("Video services not available. Make sure video control is loaded before calling video services.");
            }

            var dp = _videoServices.Dispatcher;

            // Runs inline on the dispatcher thread, otherwise queued; a queued start can finish
            // after StartVideo returns.
            if (!dp.CheckAccess())
            {
                dp.BeginInvoke(act, lastErrMessage, exposureMode, speed, calibration, temperature, gamma);
            }
            else
            {
                act(lastErrMessage, exposureMode, speed, calibration, temperature, gamma);
            }
        }

        /// <summary>
        /// Stops the video.
        /// </summary>
        public void StopVideo()
        {
            // The controller and its device event handlers stay attached, so a later connection
            // can start the stream again.
            if (_videoServices != null)
            {
                // Marshal to the UI thread to do the actual work of stopping the video
                Action act = () =>
                {
                    // Any earlier start error is cleared when the video stops.
                    LastErrorMessage = null;

                    try
                    {
                        // Checked again inside the action because a queued stop can run after
                        // services or streaming state have changed; OnVideoStopped is raised only
                        // when a stream was actually running.
                        if (_videoServices != null && _videoServices.IsStreaming)
                        {
                            _videoServices.StopStream(StreamIdentifier);
                            OnVideoStopped?.Invoke(this, null);
                        }

                        // Clearing the source keeps a later VideoServices assignment from
                        // restarting a stream that belongs to the old connection. No command is
                        // sent to the device here.
                        VideoSource = null;
                    }
                    catch (Exception eStart)
                    {
                        _log.Error("Error stopping video: " + eStart.Message);
                    }
                };

                if (!_videoServices.Dispatcher.CheckAccess())
                {
                    _videoServices.Dispatcher.BeginInvoke(act);
                }
                else
                {
                    act();
                }
            }
        }

        /// <summary>
        /// Gets or sets the video services.
        /// </summary>
        /// <value>The video services.</value>
        public IVideoServices VideoServices
        {
            get
            {
                return _videoServices;
            }

            set
            {
                // Only the change from no services to services can restart a stream; replacing one
                // set of services with another does not.
                bool startStream = _videoServices == null && value != null;
                Set("VideoServices", ref _videoServices, value);

                // Covers the case where StartVideo already learned a source before services were
                // attached.
                if (startStream && VideoSource != null)
                {
                    VideoServices.StartStream(StreamIdentifier, VideoSource);
                }
            }
        }

        /// <summary>
        /// Copies the video frame to Clipboard.
        /// </summary>
        public void CopyVideoFrameToClipboard()
        {
            try
            {
                // Raw frames are copied only for Service-level users with the registry flag set;
                // IsUserLevelService needs an attached controller, otherwise the exception is
                // caught and logged below.
                bool saveRaw = IsUserLevelService && LRRegistry.GetRegValueBool("VideoCaptureRawAlways", false);

                System.Windows.Forms.Clipboard.SetImage(saveRaw ? VideoServices.GetVideoFrameRaw() : VideoServices.GetVideoFrame());
                // The confirmation names the raw variant so the user knows which image went to the
                // clipboard.
                MessageBox.Show((saveRaw ? "Raw " : "") + "Video frame copied to clipboard.", "Laser Radar Video");
            }
            catch (Exception e)
            {
                _log.Error("Error copying video frame to clipboard: " + e.Message);
            }
        }

        /// <summary>
        /// Saves the current video raw frame to file selected by user.
        /// </summary>
        public void SaveVideoFrameRawToFile()
        {
            try
            {
                // The dialog is modal; a cancelled dialog saves nothing and leaves the folder
                // unchanged.
                if (_saveRawFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    VideoServices.SaveVideoFrameRawToDisk(_saveRawFileDialog.FileName);
                    // Remembers the folder so the next save opens where this one went.
                    _saveRawFileDialog.InitialDirectory = Path.GetDirectoryName(_saveRawFileDialog.FileName);
                }
            }
            catch (Exception e)
            {
                _log.Error("Error saving video frame to file: " + e.Message);
            }
        }

        public void SaveVideoSegmentRawToFile()
        {
            try
            {
                // Segment length in seconds from the registry, default 10, converted to
                // milliseconds below, so 10 becomes 10000.
                int seconds = LRRegistry.GetRegValueInt("G4VideoRawSegmentSaveDuration", 10);
                var now = DateTime.Now;
                // The suggested name has the pattern LRVideo_YYYYMMDD_HHMMSS.264, with every field
                // zero-padded to two digits except the year.
                _saveRawSegmentFileDialog.FileName = $"LRVideo_{now.Year}{now.Month:D2}{now.Day:D2}_{now.Hour:D2}{now.Minute:D2}{now.Second:D2}.264";

                if (_saveRawSegmentFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    VideoServices.SaveVideoSegmentRawToDisk(_saveRawSegmentFileDialog.FileName, seconds * 1000);
                    _saveRawSegmentFileDialog.InitialDirectory = Path.GetDirectoryName(_saveRawSegmentFileDialog.FileName);
                }
            }
            catch (Exception e)
            {
                _log.Error("Error saving video frame to file: " + e.Message);
            }
        }

        /// <summary>
        /// Gets or sets the video width.
        /// </summary>
        /// <value>The width of the video.</value>
        public int VideoWidth
        {
            get
            {
                return _videoWidth;
            }

            set
            {
                Set("VideoWidth", ref _videoWidth, value);
            }
        }

        /// <summary>
        /// Gets or sets the video height.
        /// </summary>
        /// <value>The height of the video.</value>
        public int VideoHeight
        {
            get
            {
                return _videoHeight;
            }

            set
            {
                Set("VideoHeight", ref _videoHeight, value);
            }
        }

        /// <summary>
        /// Gets or sets the current azimuth.
        /// </summary>
        public double CurrentAzimuth
        {
            get
            {
                return _currentAzimuth;
            }

            set
            {
                Set("CurrentAzimuth", ref _currentAzimuth, value);
            }
        }

        /// <summary>
        /// Gets or sets the current El.
        /// </summary>
        public double CurrentEl
        {
            get
            {
                return _currentElevation;
            }

            set
            {
                // Compared by hand rather than through Set so that IsBacksight, which depends on
                // elevation, can be raised together with CurrentEl.
                if (_currentElevation != value)
                {
                    this._currentElevation = value;
                    RaisePropertyChanged(nameof(CurrentEl));

                    // Trigger update of IsBacksight
                    RaisePropertyChanged(nameof(IsBacksight));
                }
            }
        }

        public bool IsBacksight
        {
            get
            {
                // Treats CurrentEl as radians and normalises it into the range -π to π; for
                // example 7.0 becomes about 0.717 and is not a backsight, while 3.0 stays as it is
                // and is one, since its magnitude exceeds π/2.
                double El = CurrentEl;
                while (El > Math.PI)
                {
                    El -= Math.PI * 2.0;
                }

                while (El < -Math.PI)
                {
                    El += Math.PI * 2.0;
                }

                return Math.Abs(El) > (Math.PI / 2);
            }
        }

        /// <summary>
        /// Gets or sets the current Rg.
        /// </summary>
        public double CurrentRange
        {
            get
            {
                return _currentRange;
            }

            set
            {
                // Range feeds the TB crosshair scale, so a range change raises TBCrosshairScale as
                // well.
                Set("CurrentRange", ref _currentRange, value);

                // this may change TB crosshair scale, so raise that
                RaisePropertyChanged(nameof(TBCrosshairScale));
            }
        }


        /// <summary>
        /// Gets or sets whether the current position should be shown on the video.
        /// </summary>
        public bool IsCurrentPositionShown
        {
            get
            {
                return _isCurrentPositionShown;
            }

            set
            {
                if (_isCurrentPositionShown != value)
                {
                    // Persisted under the same registry key the field is loaded from; the four
                    // position strings are raised because they return null while hidden.
                    Set("IsCurrentPositionShown", ref _isCurrentPositionShown, value);
                    LRRegistry.SetRegValueBool("VideoShowCurrentPosition", value);

                    // Trigger updates of current position string.
                    RaisePropertyChanged(nameof(CurrentPositionString));
                    RaisePropertyChanged(nameof(CurrentRangeString));
                    RaisePropertyChanged(nameof(CurrentAzimuthString));
                    RaisePropertyChanged(nameof(CurrentElevationString));
                }
            }
        }

        /// <summary>
        /// Gets the current position string.
        /// </summary>
        public string CurrentPositionString
        {
            get
            {
                // Null hides the overlay text when position display is off.
                if (!IsCurrentPositionShown)
                {
                    return null;
                }

                DisplayFormat df = DisplayFormat.TheInstance;

                string elString = df.FormatAngleToString(df.AngularUnitsToUserUnits(CurrentEl));
                string azString = df.FormatAngleToString(df.AngularUnitsToUserUnits(CurrentAzimuth));
                string rgstr = df.FormatLinearToString(df.LinearUnitsToUserUnits(CurrentRange));

                string azelSuffix = df.AngularUnitsSuffix;

                // Three lines, range then azimuth then elevation, each converted to user units and
                // followed by the display format's unit suffix.
                return $"Rg:{rgstr}{df.LinearUnitsSuffix}\nAz:{azString}{azelSuffix}\nEl:{elString}{azelSuffix}";
            }
        }

        /// <summary>
        /// Gets the current range string.
        /// </summary>
        public string CurrentRangeString
        {
            get
            {
                if (!IsCurrentPositionShown)
                {
                    return null;
                }

                DisplayFormat df = DisplayFormat.TheInstance;
                return df.FormatLinearToString(df.LinearUnitsToUserUnits(CurrentRange)) + df.LinearUnitsSuffix;
            }
        }

        /// <summary>
        /// Gets the current azimuth string.
        /// </summary>
        public string CurrentAzimuthString
        {
            get
            {
                if (!IsCurrentPositionShown)
                {
                    return null;
                }

                DisplayFormat df = DisplayFormat.TheInstance;
                // The " deg" suffix is replaced by a degree sign in the compact strings, so an
                // azimuth reads as a number followed by ° ; any other angular suffix is kept as it
                // is.
                string suf = (df.AngularUnitsSuffix == " deg") ? "°" : df.AngularUnitsSuffix;
                return df.FormatAngleToString(df.AngularUnitsToUserUnits(CurrentAzimuth)) + suf;
            }
        }

        /// <summary>
        /// Gets the current El string.
        /// </summary>
        public string CurrentElevationString
        {
            get
            {
                if (!IsCurrentPositionShown)
                {
                    return null;
                }

                DisplayFormat df = DisplayFormat.TheInstance;
                string suf = (df.AngularUnitsSuffix == " deg") ? "°" : df.AngularUnitsSuffix;
                return df.FormatAngleToString(df.AngularUnitsToUserUnits(CurrentEl)) + suf;
            }
        }

        /// <summary>
        /// Unit or format changes alter every position string, so all four are raised again.
        /// </summary>
        private void OnDisplayFormatChanged(object sender, DisplayFormatChangedEventArgs args)
        {
            // Trigger updates of current position string.
            RaisePropertyChanged(nameof(CurrentPositionString));
            RaisePropertyChanged(nameof(CurrentRangeString));
            RaisePropertyChanged(nameof(CurrentAzimuthString));
            RaisePropertyChanged(nameof(CurrentElevationString));
        }

        public string StreamIdentifier
        {
            get
            {
                return _streamIdentifier;
            }

            private set
            {
                Set("StreamIdentifier", ref _streamIdentifier, value);
            }
        }

        public bool IsInvertedVideo
        {
            get
            {
                return _isInvertedVideo;
            }

            set
            {
                if (value != _isInvertedVideo)
                {
                    // The preference is written only when it differs, which stops a loop with
                    // OnPreferencesChanged, which sets this property from the preference.
                    Set("IsInvertedVideo", ref _isInvertedVideo, value);

                    ClrController controller = this.Controller;
                    if (controller != null && controller.Session.Prefs.InvertedSystem != value)
                    {
                        controller.Session.Prefs.InvertedSystem = value;
                    }
                    // Inversion adds π to the rotation offset, so the offset must be recomputed on
                    // every change.
                    UpdateRotationOffset();
                }
            }
        }

        public bool IsMCMTextShown
        {
            get
            {
                return _showMCMText;
            }

            set
            {
                if (value != _showMCMText)
                {
                    // The registry and session preference are updated only on a real change, which
                    // avoids a loop through OnPreferencesChanged.
                    Set(nameof(IsMCMTextShown), ref _showMCMText, value);
                    LRRegistry.SetRegValueBool("DisplayMCMOverlay", value);

                    ClrController controller = this.Controller;
                    if (controller != null && controller.Session.Prefs.DisplayMCMName != value)
                    {
                        controller.Session.Prefs.DisplayMCMName = value;
                    }
                }
            }
        }

        public bool IsUserLevelService
        {
            get
            {
                // Reads the user level from the controller's session, so it needs an attached
                // controller.
                if (Controller.Session.CurrentUserLevel == UserLevel.Service)
                {
                    return true;
                }

                return false;
            }
        }

        public string MCMText
        {
            get
            {
                return _mcmText;
            }
            set
            {
                Set(nameof(MCMText), ref _mcmText, value);
            }
        }

        public string LastErrorMessage
        {
            get
            {
                return _lastErrorMessage;
            }
            set
            {
                Set(nameof(LastErrorMessage), ref _lastErrorMessage, value);
            }
        }

        public bool ShowStatistics
        {
            get
            {
                return _showStatistics;
            }
            set
            {
                Set(nameof(ShowStatistics), ref _showStatistics, value);
            }
        }

        public AdviseStatusState FilterStatus
        {
            get
            {
                return _filterStatus;
            }
            set
            {
                Set(nameof(FilterStatus), ref _filterStatus, value);
            }
        }

        public string FilterStatusTip
        {
            get
            {
                return _filterStatusTip;
            }
            set
            {
                Set(nameof(FilterStatusTip), ref _filterStatusTip, value);
            }
        }

        private static Color StrToColor(string strColor)
        {
            System.Drawing.Color color = System.Drawing.Color.Red;
            // An integer string is read as packed ARGB: "-65536" is 0xFFFF0000, which is opaque
            // red.
            if (Int32.TryParse(strColor, out int iColor))
            {
                color = System.Drawing.Color.FromArgb(iColor);
            }
            else
            {
                // Otherwise the string is read as a color name; a name that yields all-zero
                // components falls back to red.
                color = System.Drawing.Color.FromName(strColor);
                if (color.A == 0 && color.R == 0 && color.G == 0 && color.B == 0)
                {
                    color = System.Drawing.Color.Red;
                }
            }

            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        private static string ColorToStr(Color color)
        {
            // The integer form this produces can be read back by StrToColor's integer branch.
            System.Drawing.Color k_color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            if (k_color.IsNamedColor)
            {
                return k_color.Name;
            }

            return k_color.ToArgb().ToString();
        }

        public Color CrosshairColor
        {
            get
            {
                return _crosshairColor;
            }

            set
            {
                if (value != _crosshairColor)
                {
                    try
                    {
                        // VirtualLaserColor is derived from this color, so it is raised as well;
                        // the preference is written only while a controller is attached.
                        Set("CrosshairColor", ref _crosshairColor, value);

                        RaisePropertyChanged(nameof(VirtualLaserColor));

                        ClrController controller = this.Controller;
                        if (controller != null)
                        {
                            controller.Session.Prefs.CrosshairColor = ColorToStr(value);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error("Unable to set crosshair color: " + e.Message);
                    }
                }
            }
        }

        public Color VirtualLaserColor
        {
            get
            {
                var c = CrosshairColor;
                // The alpha is the smaller of the color's own alpha and VirtualLaserAlpha; for
                // opaque red and alpha 0.5, 0.5 × 255 = 127.5, which the byte cast truncates to
                // 127.
                double a = (double)c.A / 255.0;
                a = Math.Min(VirtualLaserAlpha, a);
                c.A = (byte)(a * 255.0);
                return c;
            }
        }

        public G4VideoCrosshairImage CrosshairImage
        {
            get
            {
                return _crosshairImage;
            }

            set
            {
                // The registry write is skipped while no controller is attached, which is the case
                // during construction.
                if (value != _crosshairImage)
                {
                    try
                    {
                        Set("CrosshairImage", ref _crosshairImage, value);

                        ClrController controller = this.Controller;
                        if (controller != null)
                        {
                            LRRegistry.SetRegValueEnum("CrosshairImage", value);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error("Unable to set crosshair image: " + e.Message);
                    }
                }
            }
        }

        public double VirtualLaserAlpha
        {
            get
            {
                return _virtualLaserAlpha;
            }

            set
            {
                if (value != _virtualLaserAlpha)
                {
                    try
                    {
                        Set("VirtualLaserAlpha", ref _virtualLaserAlpha, value);

                        RaisePropertyChanged(nameof(VirtualLaserColor));

                        ClrController controller = this.Controller;
                        if (controller != null)
                        {
                            LRRegistry.SetRegValueDouble("VirtualLaserAlpha", value);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error("Unable to set crosshair center dot alpha value: " + e.Message);
                    }
                }
            }
        }

        public double CrosshairScale
        {
            get
            {
                return _crosshairScale;
            }

            set
            {
                if (value != _crosshairScale)
                {
                    try
                    {
                        // The raw value is compared before clamping, then stored clamped to 0.25
                        // to 3; for example 4.0 is stored as 3.0.
                        double scale = Math.Max(Math.Min(value, 3.0), 0.25);

                        Set("CrosshairScale", ref _crosshairScale, scale);

                        ClrController controller = this.Controller;
                        if (controller != null)
                        {
                            LRRegistry.SetRegValueDouble("CrosshairScale", scale);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error("Unable to set crosshair scale: " + e.Message);
                    }
                }
            }
        }

        public double TBCrosshairScale
        {
            get
            {
                // Without a TB size, or while not streaming, the stored scale is returned
                // multiplied by the zoom without recalculation.
                if (CurrentTBCrosshair == G4VideoTBCrosshairSizes.None || !_videoServices.IsStreaming)
                {
                    return _tbcrosshairscale * ZoomFactor;
                }

                try
                {
                    // Range magnification is offset plus range times slope, the same formula
                    // PointLRToScreenLocation uses.
                    double rangeMag = CameraCalibrationRangeMagOffset + (CurrentRange * CameraCalibrationRangeMagSlope);
                    // The diameter is in metres, so the services turn the physical circle size
                    // into a screen scale at the current range.
                    double scale = _videoServices.GetTBCrosshairScale(rangeMag, CurrentRange, TBCrosshairDiameter);

                    // Capped at 1000; the result is stored and, while a controller is attached and
                    // the value is not 1.0, written to the registry on every evaluation of this
                    // getter.
                    _tbcrosshairscale = Math.Max(Math.Min(scale, 1000.0), double.MinValue);

                    ClrController controller = this.Controller;
                    if (controller != null && _tbcrosshairscale != 1.0)
                    {
                        LRRegistry.SetRegValueDouble("TBCrosshairScale", _tbcrosshairscale);
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Unable to set TBCrosshair Scale : " + e.Message);
                }

                // Zoom multiplies the unzoomed scale; for example a scale of 2.0 at zoom 4 returns
                // 8.0.
                return _tbcrosshairscale * ZoomFactor;
            }
        }

        public double VirtualLaserScale
        {
            get
            {
                return _virtualLaserScale;
            }

            set
            {
                if (value != _virtualLaserScale)
                {
                    try
                    {
                        // Clamped to 0.25 to 3 like the crosshair scale, and saved only while a
                        // controller is attached.
                        var scale = Math.Max(Math.Min(value, 3.0), 0.25);

                        Set("VirtualLaserScale", ref _virtualLaserScale, scale);

                        ClrController controller = this.Controller;
                        if (controller != null)
                        {
                            LRRegistry.SetRegValueDouble("VirtualLaserScale", scale);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error("Unable to set virtual laser scale: " + e.Message);
                    }
                }
            }
        }

        public double CrosshairThickness
        {
            get
            {
                return _crosshairThickness;
            }

            set
            {
                if (value != _crosshairThickness)
                {
                    try
                    {
                        // Thickness uses the same 0.25 to 3 clamp as the scales.
                        var scale = Math.Max(Math.Min(value, 3.0), 0.25);

                        Set("CrosshairThickness", ref _crosshairThickness, scale);

                        ClrController controller = this.Controller;
                        if (controller != null)
                        {
                            LRRegistry.SetRegValueDouble("CrosshairThickness", scale);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error("Unable to set crosshair thickness: " + e.Message);
                    }
                }
            }
        }

        public double CameraCalibrationAzOffset
        {
            get
            {
                return _cameraCalibrationAzOffset;
            }

            private set
            {
                Set("CameraCalibrationAzOffset", ref _cameraCalibrationAzOffset, value);
                // The rotation offset combines this value with inversion, so each change is pushed
                // to the video services.
                UpdateRotationOffset();
            }
        }

        public Point CameraCalibrationPoint
        {
            get
            {
                return _cameraPt;
            }

            private set
            {
                Set("CameraCalibrationPoint", ref _cameraPt, value);
            }
        }

        public double CameraCalibrationRangeMagSlope
        {
            get
            {
                return _cameraCalRangeMagSlope;
            }

            private set
            {
                Set("CameraCalibrationRangeMagSlope", ref _cameraCalRangeMagSlope, value);
            }
        }

        public double CameraCalibrationRangeMagOffset
        {
            get
            {
                return _cameraCalRangeMagOffset;
            }

            private set
            {
                Set("CameraCalibrationRangeMagOffset", ref _cameraCalRangeMagOffset, value);
            }
        }

        public G4VideoRotationMode RotationMode
        {
            get
            {
                return _rotationMode;
            }

            private set
            {
                // Set by StartVideo from the stream source and by SetVideoRotationMode.
                Set("RotationMode", ref _rotationMode, value);
            }
        }

        public G4VideoShutterSpeed ShutterSpeed
        {
            get
            {
                return _shutterSpeed;
            }

            private set
            {
                // Changes only after the device accepts an exposure, or when StartVideo reports
                // the camera's current setting.
                Set("ShutterSpeed", ref _shutterSpeed, value);
            }
        }

        public double CustomShutterSpeed
        {
            get
            {
                return _customShutterSpeed;
            }

            private set
            {
                Set("CustomShutterSpeed", ref _customShutterSpeed, value);
            }
        }

        public int ColorTemperature
        {
            get
            {
                return _colorTemp;
            }

            set
            {
                // Changes only the local value; SetColorTemperature is what sends a new
                // temperature to the camera.
                Set("ColorTemperature", ref _colorTemp, value);
            }
        }

        public double GammaFactor
        {
            get
            {
                return _gammaFactor;
            }

            set
            {
                if (this._gammaFactor != value)
                {
                    // Starts the delay timer; calling Start again while it runs does not restart
                    // it, so several changes within 250 ms lead to one device write carrying the
                    // latest value.
                    Set("GammaFactor", ref _gammaFactor, value);
                    this._gammaFactorTimer.Start();
                }
            }
        }

        public bool? GoodSignalNoiseRatio
        {
            get
            {
                return _goodSNR;
            }

            set
            {
                Set("GoodSignalNoiseRatio", ref _goodSNR, value);
            }
        }

        public int RedLaserIntensity
        {
            get
            {
                return _currentRedLaser;
            }

            set
            {
                // A value equal to the current one, or exactly one less, is ignored; for example
                // with the current value 50, 49 is ignored and 48 is stored and starts the timer.
                if (_currentRedLaser != value && _currentRedLaser != value + 1)
                {
                    Set("RedLaserIntensity", ref _currentRedLaser, value);
                    this._redLaserIntensityTimer.Start();
                }
            }
        }

        public G4VideoTBCrosshairSizes CurrentTBCrosshair
        {
            get
            {
                return _currenttbcrosshair;
            }

            set
            {
                if (_currenttbcrosshair != value)
                {
                    Set("CurrentTBCrosshair", ref _currenttbcrosshair, value);
                    // A size change can switch TBCrosshairScale between the stored and the
                    // range-based value, so it is raised too.
                    RaisePropertyChanged(nameof(TBCrosshairScale));
                }
            }
        }

        public bool IsEnvironmentValuesShown
        {
            get
            {
                return _isEnvValsShown;
            }

            set
            {
                if (_isEnvValsShown != value)
                {
                    Set(nameof(IsEnvironmentValuesShown), ref _isEnvValsShown, value);
                    // Persisted so the panel's visibility survives a restart.
                    LRRegistry.SetRegValueBool("VideoShowEnvironmentValues", value);
                }
            }
        }

        public int EnvValsItemIdx
        {
            get
            {
                return _envvalsitemidx;
            }

            set
            {
                Set("EnvValsItemIdx", ref _envvalsitemidx, value);
                // Index 0 is the linearization row; any other index shows the weather station
                // tooltip.
                if (value == 0)
                {
                    EnvironmentValuesToolTips = "L-DblClick: Linearization Dialog";
                }
                else
                {
                    EnvironmentValuesToolTips = "L-DblClick: Weather Station Dialog";
                }
            }
        }

        public string EnvironmentValuesToolTips
        {
            get
            {
                return _envvalstooltips;
            }
            set
            {
                Set("EnvironmentValuesToolTips", ref _envvalstooltips, value);
            }
        }

        private void _redLaserIntensityTimer_OnElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Runs on a thread-pool thread and sends whatever value is current when the timer
                // fires, not the value that started it.
                this.Controller.SetRedLaserIntensity(this.RedLaserIntensity);
            }
            catch (Exception ex)
            {
                _log.Error("Error setting red laser intensity: " + ex.Message);
            }
            finally
            {
                // Stopping in finally makes each start produce exactly one send, even when the
                // call fails.
                this._redLaserIntensityTimer.Stop();
            }
        }

        private void _envStatusTimer_OnElapsed(object sender, ElapsedEventArgs e)
        {
            // No attached controller or session means nothing to show this tick.
            ISession session = this.Controller?.Session;
            if (session == null)
                return;

            try
            {
                // Linearization
                _envStatusCollection[0].Value = string.Format("{0:0.0#} kHz", (session?.MostRecentLinearity ?? 0.0) * 1000.0);

                // Temperature
                _envStatusCollection[1].Value = string.Format("{0:0.0#}{1}", session?.MostRecentEnvironment?.TemperatureAir ?? double.NaN,
                    DisplayFormat.TheInstance.TemperatureUnitsSuffix);

                // Humidity
                _envStatusCollection[2].Value = string.Format("{0:0.0#} %", session?.MostRecentEnvironment?.Humidity ?? double.NaN);

                // The cast requires the environment to be the MV300 type; any other type throws,
                // and the catch dismisses it, leaving the filter status unchanged for that tick.
                var env = (ITxnClrEnvironmentMV300)session?.MostRecentEnvironment;
                // Only an explicit false replaces both air readings with "N/A"; a null environment
                // leaves the NaN text in place.
                if (env?.HygroClipValid == false)
                {
                    _envStatusCollection[1].Value = "N/A";
                    _envStatusCollection[2].Value = "N/A";
                }

                string tooltip = "Filter status unknown";
                // When the session does not provide filter status, the status is Unknown and the
                // tooltip keeps its initial text, because the out argument is never assigned.
                this.FilterStatus = (session as ISessionMV300Internal)?.GetFilterStatus(out tooltip) ?? AdviseStatusState.Unknown;
                this.FilterStatusTip = tooltip;
            }
            catch (Exception exc)
            {
                ExceptionHelper.Dismiss(exc, "Exception formatting environment values for video: ");
            }
        }

        private void _gammaFactorTimer_OnElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Runs on a thread-pool thread and sends the gamma value current at firing time.
                this.VideoController.SetCameraGammaFactor(this.GammaFactor, true);
            }
            catch (Exception ex)
            {
                _log.Error("Error setting gamma factor: " + ex.Message);
            }
            finally
            {
                // Stopping in finally makes each GammaFactor change window end in one send.
                this._gammaFactorTimer.Stop();
            }
        }

        /// <summary>
        /// Adjusts the camera's white balance.
        /// </summary>
        public void AdjustWhiteBalance()
        {
            try
            {
                // Failures are logged only, so the user sees no error.
                this.VideoController.AdjustCameraWhiteBalance();
            }
            catch (Exception e)
            {
                _log.Error("Error adjusting white balance: " + e.Message);
            }
        }

        /// <summary>
        /// Determines whether the white balance can be adjusted.
        /// </summary>
        /// <returns>A value indicating whether adjust white balance can be done.</returns>
        public bool CanAdjustWhiteBalance()
        {
            // Requires a video controller and a live connection, the same check used by the
            // rotation, exposure and color temperature commands.
            return VideoController != null &&
                this.Controller != null &&
                this.Controller.Session.Connection.Connected;
        }

        /// <summary>
        /// Sets the video rotation mode.
        /// </summary>
        public void SetVideoRotationMode(G4VideoRotationMode rot)
        {
            try
            {
                // Don't send this command to LR. It changes the state of the video serivce.
                RotationMode = rot;
            }
            catch (Exception e)
            {
                _log.Error("Error setting video rotation mode: " + e.Message);
            }
        }

        /// <summary>
        /// Determines whether the video rotation mode can be changed.
        /// </summary>
        /// <returns>A value indicating whether setting the video rotation mode can be done.</returns>
        public bool CanSetVideoRotationMode(G4VideoRotationMode rot)
        {
            return VideoController != null &&
                this.Controller != null &&
                this.Controller.Session.Connection.Connected;
        }

        /// <summary>
        /// Sets the exposure.
        /// </summary>
        public void SetExposure(G4VideoShutterSpeed newSpeed)
        {
            try
            {
                // Selecting the preset already shown sends nothing.
                if (newSpeed != ShutterSpeed)
                {
                    // Automatic exposure
                    if (newSpeed == G4VideoShutterSpeed.Auto)
                    {
                        VideoController.SetCameraExposureMode(G4CameraExposureMode.Auto, true);
                    }
                    else if (newSpeed == G4VideoShutterSpeed.Manual_Custom)
                    {
                        // The shutter speed is sent before switching to shutter priority, so the
                        // camera takes the intended speed in that mode.
                        VideoController.SetCameraShutterSpeed(CustomShutterSpeed, true);
                        VideoController.SetCameraExposureMode(G4CameraExposureMode.ShutterPriority, true);
                    }
                    else
                    {
                        // Fixed presets send their own speed from ToSpeed instead of the custom
                        // value.
                        double speed = newSpeed.ToSpeed();

                        VideoController.SetCameraShutterSpeed(speed, true);
                        VideoController.SetCameraExposureMode(G4CameraExposureMode.ShutterPriority, true);
                    }

                    // Only reached when every device call succeeded; after a failure the old
                    // preset stays shown.
                    ShutterSpeed = newSpeed;
                }
            }
            catch (Exception e)
            {
                _log.Error("Error adjusting exposure: " + e.Message);
            }
        }

        /// <summary>
        /// Determines whether the exposure can be adjusted
        /// </summary>
        /// <returns>A value indicating whether exposure adjustment can be done.</returns>
        public bool CanSetExposure(G4VideoShutterSpeed speed)
        {
            return VideoController != null &&
                this.Controller != null &&
                this.Controller.Session.Connection.Connected;
        }

        /// <summary>
        /// Sets the color temperature.
        /// </summary>
        public void SetColorTemperature(int newTemp)
        {
            try
            {
                if (newTemp != ColorTemperature)
                {
                    // The camera is set first, so the local value changes only after the device
                    // call succeeds.
                    VideoController.SetCameraColorTemperature(newTemp, true);
                    ColorTemperature = newTemp;
                }
            }
            catch (Exception e)
            {
                _log.Error("Error setting color temperature: " + e.Message);
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }
        }

        /// <summary>
        /// Determines whether the color temperature can be changed.
        /// </summary>
        /// <returns>A value indicating whether setting the color temperature can be done.</returns>
        public bool CanSetColorTemperature(int temp)
        {
            return VideoController != null &&
                this.Controller != null &&
                this.Controller.Session.Connection.Connected;
        }

        private double TBCrosshairDiameter
        {
            get
            {
                // Diameters are in metres, 0.0254 per inch; None and unknown sizes fall back to
                // the half-inch value.
                switch (_currenttbcrosshair)
                {
                    case G4VideoTBCrosshairSizes.None:
                    case G4VideoTBCrosshairSizes.HalfInch:
                    default:
                        return 0.0127;

                    case G4VideoTBCrosshairSizes.OneInch:
                        return 0.0254;

                    case G4VideoTBCrosshairSizes.OneAndHalfInch:
                        return 0.0381;
                }
            }
        }

        public void SetTBCrosshairDiameter(G4VideoTBCrosshairSizes size)
        {
            // The image is switched to TBCircle first so that SetCrosshairImage does not reset the
            // size chosen on the next line.
            SetCrosshairImage(G4VideoCrosshairImage.TBCircle);

            CurrentTBCrosshair = size;

            try
            {
                ClrController controller = this.Controller;
                if (controller != null)
                {
                    // Saved only while a controller is attached, like the other overlay settings.
                    LRRegistry.SetRegValueEnum("TBCrosshairSize", size);
                }
            }
            catch (Exception e)
            {
                _log.Error("Unable to set TBCrosshair size : " + e.Message);
            }
        }

        public bool CanSetTBCrosshairDiameter(G4VideoTBCrosshairSizes size)
        {
            return true;
        }

        public void SetCrosshairColor()
        {
            try
            {
                Color initialColor = this.CrosshairColor;
                // The dialog receives the current color by reference and returns true only when
                // the user accepts, in which case the edited color is applied.
                if (_videoServices.ShowColorDialog("Crosshair color", ref initialColor))
                {
                    CrosshairColor = initialColor;
                }
            }
            catch (Exception e)
            {
                _log.Error("Error showing crosshair color selection dialog: " + e.Message);
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }
        }

        public bool CanSetCrosshairColor()
        {
            return true;
        }

        public void RunAutoFocus()
        {
            try
            {
                // Failures are dismissed and logged; no error message reaches the view.
                Controller.AutoFocus();
            }
            catch (Exception e)
            {
                _log.Error("Error autofocus: " + e.Message);
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }
        }

        public bool CanRunAutoFocusCommand()
        {
            ClrController controller = this.Controller;
            // Enabled only with an attached controller whose connection is live.
            return controller == null ? false : controller.Session?.Connection?.Connected == true;
        }

        public void ShowMCMDatabaseDialog()
        {
            try
            {
                // Opened through ClrUI, which handles the UI-thread switch; ClrUI must be set,
                // which the CanExecute check requires.
                ClrUI.ShowUIThreadSafe(FormToShowOnUIThread.DatabaseEditor);
            }
            catch (Exception e)
            {
                _log.Error("Error MCM Database Form: " + e.Message);
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }
        }

        public bool CanShowMCMDatabaseDialog()
        {
            ClrController controller = this.Controller;
            // Requires a live connection and a ClrUI instance; each dialog command below uses the
            // same rule.
            return controller == null ? false : controller.Session?.Connection?.Connected == true && ClrUI != null;
        }

        public void ShowFocusLimitsDialog()
        {
            try
            {
                ClrUI.ShowUIThreadSafe(FormToShowOnUIThread.FocusLimits);
            }
            catch (Exception e)
            {
                _log.Error("Error focus limits Form: " + e.Message);
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }
        }

        public bool CanShowFocusLimitsDialog()
        {
            ClrController controller = this.Controller;
            return controller == null ? false : controller.Session?.Connection?.Connected == true && ClrUI != null;
        }

        public void ShowBeamPositionDialog()
        {
            try
            {
                ClrUI.ShowUIThreadSafe(FormToShowOnUIThread.ServicePosition);
            }
            catch (Exception e)
            {
                _log.Error("Error showing beam position dialog: " + e.Message);
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }
        }

        public bool CanShowBeamPositionDialog()
        {
            ClrController controller = this.Controller;
            return controller == null ? false : controller.Session?.Connection?.Connected == true && ClrUI != null;
        }

        public void ShowLinearizationDialog()
        {
            try
            {
                ClrUI.ShowUIThreadSafe(FormToShowOnUIThread.Linearization);
            }
            catch (Exception e)
            {
                _log.Error("Error showing Linearization dialog: " + e.Message);
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }
        }

        public bool CanShowLinearizationDialog()
        {
            ClrController controller = this.Controller;
            return controller == null ? false : controller.Session?.Connection?.Connected == true && ClrUI != null;
        }

        public void ShowEnvironmentDialog()
        {
            try
            {
                ClrUI.ShowUIThreadSafe(FormToShowOnUIThread.EnvironmentAdvanced);
            }
            catch (Exception e)
            {
                _log.Error("Error showing Environment dialog: " + e.Message);
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
            }
        }

        public bool CanShowEnvironmentDialog()
        {
            ClrController controller = this.Controller;
            return controller == null ? false : controller.Session?.Connection?.Connected == true && ClrUI != null;
        }

        public void SetCrosshairImage(G4VideoCrosshairImage newImage)
        {
            try
            {
                if (newImage != CrosshairImage)
                {
                    CrosshairImage = newImage;
                    // Any image other than TBCircle clears the TB size, which also raises
                    // TBCrosshairScale.
                    if (CrosshairImage != G4VideoCrosshairImage.TBCircle)
                    {
                        CurrentTBCrosshair = G4VideoTBCrosshairSizes.None;
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Error setting crosshair image: " + e.Message);
            }
        }

        public bool CanSetCrosshairImage(G4VideoCrosshairImage newImage)
        {
            return true;
        }

        public void PointLRToScreenLocation(Point deltaPixel)
        {
            try
            {
                if (IsConnected)
                {
                    // Range magnification turns pixel offsets into angles at the current range,
                    // using the same offset plus range times slope formula as the TB crosshair.
                    double rangeMag = this.CameraCalibrationRangeMagOffset + (this.CurrentRange * this.CameraCalibrationRangeMagSlope);
                    // Azimuth is negated for inverted video and again for a backsight, so the two
                    // cancel; elevation flips only for inversion, and the minus sign turns
                    // screen-down into negative elevation.
                    double deltaAz = deltaPixel.X * rangeMag * (IsInvertedVideo ? -1.0 : 1.0) * (IsBacksight ? -1.0 : 1.0);
                    double deltaEl = -deltaPixel.Y * rangeMag * (IsInvertedVideo ? -1.0 : 1.0);

                    // Zoom divides both deltas; for example dx 10 and dy -5 with magnification
                    // 0.0001 at zoom 2 give 0.0005 azimuth and 0.00025 elevation.
                    int retVal = Controller.MoveIncrement(deltaAz / ZoomFactor, deltaEl / ZoomFactor);
                    // A negative return value is a ClrError code; it is thrown so the catch below
                    // logs it.
                    if (retVal < 0)
                    {
                        throw new Exception(string.Format("Error incrementing position: {0}", (ClrError)retVal));
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Dismissing Exception");
                _log.Error("Error moving the LR: " + e.Message);
            }
        }

        public bool CanPointLRToScreenLocation(Point pt)
        {
            // This returns false when no controller is attached, like the guarded checks above.
            ClrController controller = this.Controller;
            return controller == null ? false : controller.Session?.Connection?.Connected == true;
        }

        public void ZoomViaDblClick()
        {
            try
            {
                // Moves to the first stop above the current zoom; a wheel value such as 2.3 goes
                // to 4.
                foreach (double k_zoomLevel in _zoomStops)
                {
                    if (ZoomFactor < k_zoomLevel)
                    {
                        ZoomFactor = k_zoomLevel;
                        return;
                    }
                }

                // At or above the last stop, zoom wraps back to the first stop.
                ZoomFactor = _zoomStops[0];
            }
            catch (Exception e)
            {
                _log.Error("Error zooming the video: " + e.Message);
            }
        }

        public bool CanZoomViaDblClick()
        {
            ClrController controller = this.Controller;
            return controller == null ? false : controller.Session?.Connection?.Connected == true;
        }

        public void ZoomViaMouseWheel(int delta)
        {
            try
            {
                Trace.WriteLine($"Command.Delta={delta}");

                // Integer division by 120 counts whole wheel clicks, so a delta of 100 changes
                // nothing and a delta of 240 gives two clicks.
                int wheelClicks = Math.Abs(delta / 120);
                double step = delta > 0 ? 1.1 : 1.0 / (1.1);
                double zoomFactor = this.ZoomFactor;

                while (wheelClicks-- > 0)
                {
                    // Each click multiplies or divides by 1.1; for example two clicks up from 1.0
                    // give 1.21, and three down from 4.0 give about 3.005.
                    zoomFactor *= step;
                }

                // The result is clamped to 1 to 10, so the wheel can never zoom out below the
                // unzoomed view.
                ZoomFactor = Math.Max(Math.Min(zoomFactor, 10.0), 1.0);
            }
            catch (Exception e)
            {
                _log.Error("Error zooming the video: " + e.Message);
            }
        }

        public bool CanZoomViaMouseWheel(int delta)
        {
            ClrController controller = this.Controller;
            return controller == null ? false : controller.Session?.Connection?.Connected == true;
        }

        public double ZoomFactor
        {
            get
            {
                return _zoomFactor;
            }

            set
            {
                if (_zoomFactor != value)
                {
                    Set("ZoomFactor", ref _zoomFactor, value);

                    // The services receive the new zoom, and TBCrosshairScale is raised because it
                    // multiplies by the zoom.
                    VideoServices?.SetCurrentZoomFactor(value);

                    // this may change TB crosshair scale, so raise that
                    RaisePropertyChanged(nameof(TBCrosshairScale));
                }
            }
        }

        #endregion // Properties

        #region Private Helpers

        public void UpdateRotationOffset()
        {
            // The offset is the calibration azimuth plus π when inverted; for example 0.1 becomes
            // about 3.2416.
            _videoServices?.SetRotationOffset(this.CameraCalibrationAzOffset + (this.IsInvertedVideo ? Math.PI : 0.0));
        }

        #endregion
    }
}
