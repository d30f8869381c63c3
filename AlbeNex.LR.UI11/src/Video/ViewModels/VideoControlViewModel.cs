/*
 * Binds a video pane to a laser radar Controller, turning controller events and settings changes
 * into observable properties for the overlays, crosshair and stream status, and exposing commands
 * to steer, zoom, autofocus, flip sight and open dialogs. OnNavigatedTo attaches the Controller
 * and a DispatcherQueue, subscribes to events and starts the stream through VideoControls, which
 * must be set beforehand for the stream to start. OnNavigatedFrom undoes those steps. Most updates
 * are queued on the DispatcherQueue and do nothing while it is null, so before OnNavigatedTo and
 * after OnNavigatedFrom they are no-ops.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Channels;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Operations;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Utils;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.UI11.Video.Controls;
using AlbeNex.LR.UI11.Video.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;

namespace AlbeNex.LR.UI11.Video.ViewModels
{
    internal partial class VideoControlViewModel : ObservableObject
    {
        /// <summary>
        /// Used only to open the modeless Beam Position and Environment dialogs next to the video
        /// window.
        /// </summary>
        private readonly IWindowManagerService _windowManagerService;

        private readonly ILog _logger = LogManager.GetLogger();
        private Controller? _controller;

        /// <summary>
        /// The position quality must be strictly above this value for the range readout to turn
        /// green. The default of 30 holds until OnNavigatedTo reads the setting.
        /// </summary>
        private double _droQualityThreshold = 30;

        public VideoControlViewModel(IWindowManagerService windowManagerService)
        {
            _windowManagerService = windowManagerService;
            // An unparseable setting falls back to FullCrosshair. Assigning the property also
            // writes the name back to the settings through OnCrosshairImageChanged whenever the
            // value differs from the field.
            CrosshairImage = Enum.TryParse(Context.Instance.ApplicationSettings.Video.CrosshairImage, out VideoCrosshairImage image)
                ? image
                : VideoCrosshairImage.FullCrosshair;
        }

        /// <summary>
        /// Set by InitOffsetsCore from the video quality, and used by SteerLaserToPixelDelta to
        /// turn a pixel offset into an angle.
        /// </summary>
        public double RadiansPerPixel { get; set; }

        /// <summary>
        /// The setter moves the position, PMA and environment subscriptions from the old controller
        /// to the new one. Desktop settings and video status subscriptions are handled separately,
        /// in OnNavigatedTo and OnNavigatedFrom.
        /// </summary>
        private Controller? Controller
        {
            get => _controller;
            set
            {
                // Returning early on the same instance keeps handlers from being subscribed twice.
                if (_controller == value)
                {
                    return;
                }

                if (_controller != null)
                {
                    _controller.OnPmaChanged -= Controller_OnPmaChanged;
                }

                if (_controller != null)
                {
                    _controller.OnPositionChanged -= Controller_OnPositionChanged;
                }

                if (_controller != null)
                {
                    _controller.Environment.OnEnvironmentValueChanged -= Controller_OnEnvironmentChanged;
                }

                _controller = value;

                if (_controller != null)
                {
                    _controller.OnPmaChanged += Controller_OnPmaChanged;
                    _controller.OnPositionChanged += Controller_OnPositionChanged;
                    _controller.Environment.OnEnvironmentValueChanged += Controller_OnEnvironmentChanged;

                    // These queue work only when DispatcherQueue is set. OnNavigatedTo assigns
                    // Controller before DispatcherQueue, so there they do nothing and
                    // OnNavigatedTo repeats them later.
                    InitOffsets();
                    UpdateBeamPositionOverlay();
                    UpdateEnvironmentOverlay();
                }
            }
        }

        /// <summary>
        /// Null before OnNavigatedTo and after OnNavigatedFrom. Every queued update checks it
        /// first.
        /// </summary>
        private DispatcherQueue? DispatcherQueue { get; set; }

        /// <summary>
        /// Set by OnControllerStateChanged. While it is false, UpdateVideoStatus leaves the status
        /// message untouched.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsVideoDisplayActive))]
        [NotifyPropertyChangedFor(nameof(ShowBeamPositionOverlay))]
        [NotifyPropertyChangedFor(nameof(ShowEnvironmentOverlay))]
        private bool isLrConnected = true;

        /// <summary>
        /// The video counts as active only when the stream is OK and the laser radar is connected.
        /// Both overlays depend on this.
        /// </summary>
        public bool IsVideoDisplayActive => VideoMonitorStreamOk && IsLrConnected;

        /// <summary>
        /// NaN until the first position arrives. IsBackSight reads NaN as false.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsBackSight))]
        [NotifyPropertyChangedFor(nameof(ShowStatusOverlay))]
        private double currentElevation = double.NaN;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowStatusOverlay))]
        private bool isSystemInverted;

        /// <summary>
        /// Builds an AzElRange from the elevation alone, with zero azimuth and range, and lets it
        /// decide whether the sight is a back sight.
        /// </summary>
        public bool IsBackSight
        {
            get
            {
                return double.IsFinite(CurrentElevation)
                    && new AzElRange(0, CurrentElevation, 0).IsBackSight;
            }
        }

        /// <summary>
        /// Shown when the system is inverted or aimed in back sight, the same two cases that flip
        /// the click-steering signs.
        /// </summary>
        public bool ShowStatusOverlay => IsSystemInverted || IsBackSight;

        [ObservableProperty]
        private bool showCurrentPosition;

        [ObservableProperty]
        private bool showCurrentEnvironment;

        public IVideoControls? VideoControls { get; set; }
        /// <summary>
        /// Each overlay needs both the user toggle and an active video display.
        /// </summary>
        public bool ShowBeamPositionOverlay => ShowCurrentPosition && IsVideoDisplayActive;
        public bool ShowEnvironmentOverlay => ShowCurrentEnvironment && IsVideoDisplayActive;
        /// <summary>
        /// Order matters here: the Controller is set first, then the DispatcherQueue, so the later
        /// refresh calls can queue work. Every call adds event handlers and must be paired with
        /// OnNavigatedFrom, or the handlers are added twice.
        /// </summary>
        public void OnNavigatedTo(Controller controller, DispatcherQueue dispatcherQueue)
        {
            Controller = controller;
            Controller.DesktopSettings.ConfigEntryChanged += DesktopSettings_ConfigEntryChanged;
            Controller.OnVideoStatusChanged += Controller_OnVideoStatusChanged;
            Context.Instance.ApplicationSettings.ConfigEntryChanged += ApplicationSettings_ConfigEntryChanged;
            DispatcherQueue = dispatcherQueue;
            InitCrosshair();
            // These assignments trigger the On…Changed hooks, which write the same values back to
            // the settings and raise the overlay visibility properties.
            ShowCurrentPosition = Context.Instance.ApplicationSettings.Video.ShowCurrentPosition;
            ShowCurrentEnvironment = Context.Instance.ApplicationSettings.Video.ShowCurrentEnvironment;
            _droQualityThreshold = Context.Instance.ApplicationSettings.Video.DroQualityThreshold;
            Controller.RestartVideoMonitor();
            // Passes nothing and starts no stream if VideoControls has not been set yet.
            VideoControls?.Start(Controller.VideoQuality, Controller.VideoSource, Controller.VideoIpAddress, Controller.VideoUdpPort);
            VideoControls?.SetZoom(ZoomFactor);
            InitOffsets();
            // Calls the handler directly to compute the first stream status, since no status event
            // has fired yet.
            Controller_OnVideoStatusChanged(this, EventArgs.Empty);
            UpdateBeamPositionOverlay();
            UpdateBeamPositionQuality();
            UpdateEnvironmentOverlay();
        }

        /// <summary>
        /// Copies the crosshair and virtual laser settings into the bound properties. Colors go
        /// through ParseColor, so a malformed string shows as red.
        /// </summary>
        private void InitCrosshair()
        {
            var video = Context.Instance.ApplicationSettings.Video;
            CrosshairThickness = video.CrosshairThickness;
            CrosshairOpacity = video.CrosshairOpacity;
            CrosshairColor = ParseColor(video.CrosshairColor);
            ShowVirtualLaser = video.ShowVirtualLaser;
            VirtualLaserSize = video.VirtualLaserSize;
            VirtualLaserColor = ParseColor(video.VirtualLaserColor);
            VirtualLaserOpacity = video.VirtualLaserOpacity;
        }

        /// <summary>
        /// Matches an optional '#' followed by exactly three two-digit hex groups. Alpha and the
        /// three-digit short form are not accepted.
        /// </summary>
        [GeneratedRegex(@"^#?([0-9A-Fa-f]{2})([0-9A-Fa-f]{2})([0-9A-Fa-f]{2})$")]
        private static partial Regex HexColorRegex();

        /// <summary>
        /// For example, "#1E90FF" gives r=30, g=144, b=255 with alpha fixed at 255, and "1E90FF"
        /// gives the same. "#FFF" fails, logs a warning and returns the fallback, or red when none
        /// is given.
        /// </summary>
        private static Windows.UI.Color ParseColor(string c, Windows.UI.Color? fallback = null)
        {
            var match = HexColorRegex().Match(c);
            if (match.Success)
            {
                var r = byte.Parse(match.Groups[1].Value, NumberStyles.HexNumber);
                var g = byte.Parse(match.Groups[2].Value, NumberStyles.HexNumber);
                var b = byte.Parse(match.Groups[3].Value, NumberStyles.HexNumber);
                return Windows.UI.Color.FromArgb(255, r, g, b);
            }
            LogManager.GetLogger().Warn($"Invalid color parse: {c} is not in the format '#RRGGBB'.");
            return fallback ?? Colors.Red;
        }

        /// <summary>
        /// Requires a prior OnNavigatedTo, because Controller is dereferenced without a check.
        /// VideoControls is shut down and cleared, so the next OnNavigatedTo needs a new one
        /// assigned.
        /// </summary>
        public void OnNavigatedFrom()
        {
            Controller.DesktopSettings.ConfigEntryChanged -= DesktopSettings_ConfigEntryChanged;
            Controller.OnVideoStatusChanged -= Controller_OnVideoStatusChanged;
            Context.Instance.ApplicationSettings.ConfigEntryChanged -= ApplicationSettings_ConfigEntryChanged;
            VideoControls?.Shutdown();
            VideoControls = null;
            Controller = null;
            // Runs while DispatcherQueue is still set. InitOffsetsCore checks DispatcherQueue
            // again, so a queued run that happens after it is cleared does nothing.
            InitOffsets();
            DispatcherQueue = null;
        }


        /// <summary>
        /// Controller events can arrive on any thread, so the PMA values are applied through the
        /// dispatcher queue.
        /// </summary>
        private void Controller_OnPmaChanged(object? sender, Common11.Utils.DataEventArgs<PmaValues> e)
        {
            if (DispatcherQueue == null)
            {
                return;
            }
            DispatcherQueue.TryRunOrEnqueue(() => UpdatePmaValuesCore(e.Data));
        }

        /// <summary>
        /// A position change updates both the readouts and the quality-colored background.
        /// </summary>
        private void Controller_OnPositionChanged(object? sender, EventArgs e)
        {
            UpdateBeamPositionOverlay();
            UpdateBeamPositionQuality();
        }

        /// <summary>
        /// The changed key is ignored. All three environment readouts are refreshed.
        /// </summary>
        private void Controller_OnEnvironmentChanged(object? sender, Common11.Utils.KeyValueEventArgs<string, double> e)
        {
            UpdateEnvironmentOverlay();
        }

        /// <summary>
        /// Reacts only to Connecting→Ready or to any change into Disconnected, and returns on every
        /// other transition. For example, Ready→Disconnected sets the message, clears IsLrConnected
        /// and stops the stream, while Connecting→Ready starts the stream if a Controller is
        /// attached.
        /// </summary>
        internal void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
        {
            if (!(oldState == DeviceState.Connecting && newState == DeviceState.Ready) && newState != DeviceState.Disconnected)
                return;
            var connected = newState != DeviceState.Disconnected;

            void OnUiThread()
            {
                if (!connected)
                {
                    VideoControls?.Stop();
                    return;
                }

                if (Controller != null)
                {
                    VideoControls?.Start(Controller.VideoQuality, Controller.VideoSource, Controller.VideoIpAddress, Controller.VideoUdpPort);
                }
            }

            if (!connected)
            {
                // Set before IsLrConnected becomes false. UpdateVideoStatus then returns early, so
                // this message is not overwritten.
                VideoMonitorStreamStatusMsg = "Connect to a Laser Radar to show video";
            }
            IsLrConnected = connected;

            // The stream is started or stopped on the UI thread. A call from any other thread
            // queues OnUiThread there.
            DispatcherQueue?.TryRunOrEnqueue(OnUiThread);
            // With the laser radar disconnected, this status refresh returns at once and keeps the
            // message above.
            Controller_OnVideoStatusChanged(null, EventArgs.Empty);
            InitOffsets();
        }

        /// <summary>
        /// Queues the calibration refresh on the UI thread, and does nothing before OnNavigatedTo
        /// or after OnNavigatedFrom.
        /// </summary>
        private void InitOffsets()
        {
            if (DispatcherQueue == null)
            {
                return;
            }
            DispatcherQueue.TryRunOrEnqueue(() => InitOffsetsCore());
        }

        /// <summary>
        /// Reads the crosshair calibration and azimuth offset when the controller is connected.
        /// Otherwise it uses all-zero coefficients and an offset of 0, not pi/2. The result goes to
        /// the bound property and back to the Controller, and RadiansPerPixel and the inverted flag
        /// are recomputed too.
        /// </summary>
        private void InitOffsetsCore()
        {
            if (DispatcherQueue == null)
            {
                return;
            }
            // Array order is Cx, Ax, Bx, Cy, Ay, By, matching the reads below.
            double[] coefficients = [0, 0, 0, 0, 0, 0];
            double offset = 0;
            if (Controller is { IsConnected: true })
            {
                coefficients[0] = GetSettingOrDefault("DesktopSettings/Video/Crosshair Cx Coefficient");
                coefficients[1] = GetSettingOrDefault("DesktopSettings/Video/Crosshair Ax Coefficient");
                coefficients[2] = GetSettingOrDefault("DesktopSettings/Video/Crosshair Bx Coefficient");
                coefficients[3] = GetSettingOrDefault("DesktopSettings/Video/Crosshair Cy Coefficient");
                coefficients[4] = GetSettingOrDefault("DesktopSettings/Video/Crosshair Ay Coefficient");
                coefficients[5] = GetSettingOrDefault("DesktopSettings/Video/Crosshair By Coefficient");
                // A missing or unreadable entry falls back to pi/2.
                offset = GetSettingOrDefault("DesktopSettings/Video/Azimuth Offset", Math.PI / 2);
            }
            // The coefficients are narrowed from double to float.
            CrosshairCenterCoefficients = new VideoCalibrationCoefficients(
                [.. coefficients.Select(static d => (float)d)]);
            // A controller that is attached but disconnected still receives the zero coefficients.
            if (Controller is not null)
            {
                var cal = CrosshairCenterCoefficients;
                Controller.CrosshairCoefficients = new VideoCrosshairCoefficients(
                    cal.C.X, cal.C.Y,
                    cal.A.X, cal.A.Y,
                    cal.B.X, cal.B.Y);
            }

            AzimuthOffset = offset;

            // False when disconnected or when any link in the settings chain is null.
            IsSystemInverted = Controller is { IsConnected: true } ? Controller?.DesktopSettings?.Properties?.SystemIsInverted ?? false : false;

            // With no controller, the default video quality is passed together with a null
            // controller.
            RadiansPerPixel = VideoClickSteeringCalibration.GetRadiansPerPixel(Controller?.VideoQuality ?? default, Controller);
        }

        /// <summary>
        /// Any exception, such as a missing path or a value that does not convert, returns
        /// defaultValue, and so does a null Controller through the null-coalescing operator.
        /// </summary>
        private double GetSettingOrDefault(string path, double defaultValue = 0)
        {
            try
            {
                return Controller?.DesktopSettings.Root.GetDescendantEntry(path).GetValue<double>() ?? defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Status events only queue UpdateVideoStatus, which does the work on the UI thread.
        /// </summary>
        private void Controller_OnVideoStatusChanged(object? sender, EventArgs e)
        {
            if (DispatcherQueue == null)
            {
                return;
            }

            DispatcherQueue.TryRunOrEnqueue(UpdateVideoStatus);
        }


        /// <summary>
        /// Returns without changing anything while the laser radar is disconnected. A source other
        /// than LaserRadar is always reported as OK, and only the laser radar stream status is
        /// interpreted.
        /// </summary>
        private void UpdateVideoStatus()
        {
            if (DispatcherQueue == null)
            {
                return;
            }
            if (!IsLrConnected)
            {
                return;
            }
            if (Controller != null && Controller.VideoSource != Comm11.Channels.VideoSource.LaserRadar)
            {
                VideoMonitorStreamOk = true;
                VideoMonitorStreamStatusMsg = "";
                return;
            }
            // A null Controller is treated as NotConnected with no video info.
            var (status, videoInfo) = Controller?.VideoStatus ?? (VideoMonitorStatus.NotConnected, null);
            switch (status)
            {
                // Connected counts as OK only when stream info exists and has no error message.
                case VideoMonitorStatus.Connected:
                    if (videoInfo == null)
                    {
                        VideoMonitorStreamOk = false;
                        VideoMonitorStreamStatusMsg = "Video device is available, but no stream information is available";
                        break;
                    }
                    if (!string.IsNullOrWhiteSpace(videoInfo.ErrorMessage))
                    {
                        VideoMonitorStreamOk = false;
                        VideoMonitorStreamStatusMsg = $"Video device is available, but streaming failed because: '{videoInfo.ErrorMessage}'";
                        break;
                    }

                    VideoMonitorStreamOk = true;
                    VideoMonitorStreamStatusMsg = string.Empty;
                    break;

                case VideoMonitorStatus.NotConnected:
                    VideoMonitorStreamOk = false;
                    VideoMonitorStreamStatusMsg = "No network connection to video device.";
                    break;

                case VideoMonitorStatus.TryingToConnect:
                    VideoMonitorStreamOk = false;
                    VideoMonitorStreamStatusMsg = "Unable to establish network connection to video device. Retrying...";
                    break;

                default:
                    VideoMonitorStreamOk = false;
                    VideoMonitorStreamStatusMsg = $"Unknown video device status {status}";
                    break;
            }
        }

        /// <summary>
        /// A missing position gives NaN, so the readouts show "N/A". PMA values and the focused
        /// range are refreshed here too, using NaN values and focus stage -1 when no controller
        /// values exist.
        /// </summary>
        private void UpdateBeamPositionOverlay()
        {
            if (DispatcherQueue == null)
            {
                return;
            }
            DispatcherQueue.TryRunOrEnqueue(() =>
            {
                var position = Controller?.CurrentPosition;
                CurrentElevation = position?.El ?? double.NaN;
                CurrentAzimuthDisplay = FormatOverlayValue(UnitType.Angular, position?.Az ?? double.NaN);
                CurrentElevationDisplay = FormatOverlayValue(UnitType.Angular, position?.El ?? double.NaN);
                UpdatePmaValuesCore(Controller?.CurrentPmaValues ?? new PmaValues { Az = double.NaN, El = double.NaN, FocusStage = -1 });
            });
        }

        private void UpdatePmaValues(PmaValues pmaValues)
        {
            if (DispatcherQueue == null)
            {
                return;
            }
            DispatcherQueue.TryRunOrEnqueue(() => UpdatePmaValuesCore(pmaValues));
        }

        /// <summary>
        /// Must run on the UI thread. The range is read from the Controller, not from pmaValues.
        /// </summary>
        private void UpdatePmaValuesCore(PmaValues pmaValues)
        {
            CurrentPmaAz = pmaValues.Az;
            CurrentPmaEl = pmaValues.El;
            CurrentFocusedRange = Controller?.CurrentFocusedRange ?? double.NaN;
            CurrentRangeDisplay = FormatOverlayValue(UnitType.Linear, CurrentFocusedRange);
        }

        /// <summary>
        /// For example, with a threshold of 30, a quality of 31 gives a lime green background and
        /// 30 gives transparent. A null controller makes the comparison false, so the background is
        /// transparent.
        /// </summary>
        private void UpdateBeamPositionQuality()
        {
            if (DispatcherQueue == null)
            {
                return;
            }

            DispatcherQueue.TryRunOrEnqueue(() =>
            {
                var quality = Controller?.CurrentPosition.Quality;
                BeamPositionRangeBackground = new Microsoft.UI.Xaml.Media.SolidColorBrush(
                    quality > _droQualityThreshold ? Colors.LimeGreen : Colors.Transparent);
            });
        }

        /// <summary>
        /// Sensor values are looked up by the keys "Temperature", "Pressure" and "Humidity".
        /// </summary>
        private void UpdateEnvironmentOverlay()
        {
            if (DispatcherQueue == null)
            {
                return;
            }
            DispatcherQueue.TryRunOrEnqueue(() =>
            {
                CurrentTemperatureDisplay = FormatEnvironmentValue("Temperature", UnitType.Temperature);
                CurrentPressureDisplay = FormatEnvironmentValue("Pressure", UnitType.Pressure);
                CurrentHumidityDisplay = FormatEnvironmentValue("Humidity", UnitType.Humidity);
            });
        }

        /// <summary>
        /// Non-finite values show as "N/A". Otherwise the value is converted to user units,
        /// formatted with that unit's format string, and followed by a space and the abbreviation,
        /// with "deg" replaced by "°". For example, 12.5 with a format of "{0:F2}" gives "12.50 °".
        /// </summary>
        private static string FormatOverlayValue(UnitType unitType, double value)
        {
            if (!double.IsFinite(value))
            {
                return "N/A";
            }

            var displayValue = UnitsHelper.SystemToUserUnits(unitType, value);
            var unitLabel = UnitsHelper.UnitsToAbbreviation(unitType);
            if (unitType == UnitType.Angular && unitLabel == "deg")
            {
                unitLabel = "°";
            }

            // An empty unit label adds no trailing space.
            return string.Format(UnitsHelper.FormatString(unitType), displayValue) +
                   (unitLabel.Length > 0 ? $" {unitLabel}" : string.Empty);
        }

        /// <summary>
        /// A null controller or a non-finite reading gives "N/A". Otherwise UnitsHelper does both
        /// the conversion and the formatting.
        /// </summary>
        private string FormatEnvironmentValue(
            string sensorKey,
            UnitType unitType)
        {
            var value = Controller?.Environment.GetCurrentSensorValue(sensorKey) ??
                        double.NaN;
            if (!double.IsFinite(value))
            {
                return "N/A";
            }

            return UnitsHelper.SystemToUserStr(unitType, value);
        }

        private static bool ContainsWildcard(string input, string pattern)
        {
            string regexPattern = "^" + Regex.Escape(pattern)
                .Replace("\\*", ".*")
                .Replace("\\?", ".") + "$";
            return Regex.IsMatch(input, regexPattern, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Any change under the video desktop settings reloads all calibration values, not only the
        /// one that changed.
        /// </summary>
        private void DesktopSettings_ConfigEntryChanged(object sender, Common11.Settings.Config.ConfigEntryChangedEventArgs e)
        {
            if (ContainsWildcard(e.Path, "DesktopSettings/Video/*"))
            {
                InitOffsets();
            }
        }

        /// <summary>
        /// Any change under the Units prefix, matched case-sensitively, re-formats the position and
        /// environment readouts. Other paths must match a case exactly, and unknown paths are
        /// ignored.
        /// </summary>
        private void ApplicationSettings_ConfigEntryChanged(object sender, Common11.Settings.Config.ConfigEntryChangedEventArgs e)
        {
            var video = Context.Instance.ApplicationSettings.Video;
            if (e.Path.StartsWith("Application/User Preferences/Units/", StringComparison.Ordinal))
            {
                UpdateBeamPositionOverlay();
                UpdateEnvironmentOverlay();
                return;
            }
            switch (e.Path)
            {
                // InitOffsets follows the restart because RadiansPerPixel depends on the video
                // quality.
                case "Application/User Preferences/Video/Quality":
                case "Application/User Preferences/Video/Source":
                    RestartVideo();
                    InitOffsets();
                    break;

                case "Application/User Preferences/Video/Crosshair Image":
                    // An unknown name leaves the current crosshair image as it is.
                    if (Enum.TryParse(video.CrosshairImage, out VideoCrosshairImage image))
                    {
                        CrosshairImage = image;
                    }
                    break;

                case "Application/User Preferences/Video/Crosshair Thickness":
                    CrosshairThickness = video.CrosshairThickness;
                    break;

                case "Application/User Preferences/Video/Crosshair Opacity":
                    CrosshairOpacity = video.CrosshairOpacity;
                    break;

                case "Application/User Preferences/Video/Crosshair Color":
                    CrosshairColor = ParseColor(video.CrosshairColor);
                    break;

                case "Application/User Preferences/Video/Show Virtual Laser":
                    ShowVirtualLaser = video.ShowVirtualLaser;
                    break;

                case "Application/User Preferences/Video/Virtual Laser Size":
                    VirtualLaserSize = video.VirtualLaserSize;
                    break;

                case "Application/User Preferences/Video/Virtual Laser Color":
                    VirtualLaserColor = ParseColor(video.VirtualLaserColor);
                    break;

                case "Application/User Preferences/Video/Virtual Laser Opacity":
                    VirtualLaserOpacity = video.VirtualLaserOpacity;
                    break;

                case "Application/User Preferences/Video/Show Current Position":
                    ShowCurrentPosition = video.ShowCurrentPosition;
                    break;

                case "Application/User Preferences/Video/Show Current Environment":
                    ShowCurrentEnvironment = video.ShowCurrentEnvironment;
                    break;
                case "Application/User Preferences/Video/Enable click to move":
                    // Makes the UI re-query CanSteerLaserToPixelDelta, which reads this setting.
                    SteerLaserToPixelDeltaCommand.NotifyCanExecuteChanged();
                    break;
                case "Application/User Preferences/Video/DRO Quality Threshold":
                    // The threshold is stored before the recolor so that the new value is used.
                    _droQualityThreshold = video.DroQualityThreshold;
                    UpdateBeamPositionQuality();
                    break;
            }
        }

        /// <summary>
        /// Restarts both the controller's video monitor and the local stream with the current
        /// parameters, then refreshes the status. It does nothing without a Controller or
        /// VideoControls.
        /// </summary>
        private void RestartVideo()
        {
            if (DispatcherQueue == null)
            {
                return;
            }
            DispatcherQueue.TryRunOrEnqueue(() =>
            {
                if (Controller is null || VideoControls is null)
                    return;

                Controller.RestartVideoMonitor();
                VideoControls.Restart(Controller.VideoQuality, Controller.VideoSource, Controller.VideoIpAddress, Controller.VideoUdpPort);
                Controller_OnVideoStatusChanged(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// For example, with RadiansPerPixel 0.0001 and a delta of (10, -20), dAz is 0.001 and dEl
        /// is 0.002. In back sight dAz becomes -0.001, and if the system is also inverted dAz
        /// returns to 0.001 while dEl becomes -0.002.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanSteerLaserToPixelDelta))]
        private async Task SteerLaserToPixelDelta(Point deltaPixel)
        {
            try
            {
                // deltaX and deltaY are pixel offsets in display coordinates. >0 X is right; >0 y is down.
                // Azimuth increments with measurement point moving left to right (sign flipped for inverted systems)
                // Elevation increments with measurement point moving bottom to top

                var dAz = deltaPixel.X * RadiansPerPixel;
                var dEl = -deltaPixel.Y * RadiansPerPixel;

                // If we are aiming at the "back" of the system, reverse the sign of the DX
                // vector because the camera FOV is reversed in Az.
                if ((Controller?.CurrentPosition.El ?? 0) < -Math.PI / 2)
                {
                    // With no controller the elevation counts as 0, so there is no flip.
                    dAz = -dAz;
                }

                // If the LR is inverted, need to reverse the sign of both the Az and El
                // vectors. The reason for this is slightly different.
                if (IsSystemInverted)
                {
                    dAz = -dAz;
                    dEl = -dEl;
                }

                _logger.Debug($"Click-to-point: px=({deltaPixel.X:F3},{deltaPixel.Y:F3}) radPerPx={RadiansPerPixel:E6} dAz={dAz:E6} dEl={dEl:E6}");

                // The null-forgiving operator relies on CanExecute having found the Controller
                // available.
                await Controller!.MoveIncrementAsync(dAz, dEl, null);
            }
            catch (SynchronizationLockException)
            {
                // A held lock or a cancellation is only logged. Other errors go to
                // ExceptionHelper.Dismiss.
                _logger.Info("Click-to-point suppressed because the LR is already locked");
            }
            catch (OperationCanceledException)
            {
                _logger.Info("Click-to-point cancelled");
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Click-to-point steering");
            }
        }
        /// <summary>
        /// All four conditions must hold. Non-finite pixel deltas are refused before any move is
        /// made.
        /// </summary>
        private bool CanSteerLaserToPixelDelta(Point deltaPixel)
        {
            return Controller is { IsAvailable: true } &&
                   Context.Instance.ApplicationSettings.Video.EnableClickToMove &&
                    VideoMonitorStreamOk &&
                   double.IsFinite(deltaPixel.X) && double.IsFinite(deltaPixel.Y);
        }

        [RelayCommand(CanExecute = nameof(CanZoomViaMouseWheel))]
        private void ZoomViaMouseWheel(int delta)
        {
            try
            {
                const int dpi = 120;

                var shiftCount = Math.Abs(delta / dpi);

                var zoomMultiplier = delta > 0 ? 1.1 : 1.0 / 1.1;
                var zoom = ZoomFactor;

                while (shiftCount-- > 0)
                {
                    zoom *= zoomMultiplier;
                }
                ZoomFactor = Math.Clamp(zoom, 1.0, 10.0);
            }
            catch (Exception ex)
            {
                _logger.Error($"Error zooming the video: {ex.Message}");
            }
        }

        /// <summary>
        /// Zoom is offered only while the stream is OK and the current factor is finite.
        /// </summary>
        private bool CanZoomViaMouseWheel(int delta) => VideoMonitorStreamOk && double.IsFinite(ZoomFactor);

        [RelayCommand(CanExecute = nameof(CanRunAutofocus))]
        private async Task RunAutofocus()
        {
            try
            {
                // Lock and cancellation exceptions are only logged. Any other error is passed to
                // ExceptionHelper.Dismiss.
                await Controller!.AutofocusAsync();
            }
            catch (System.Threading.SynchronizationLockException)
            {
                _logger.Info("Autofocus suppressed because the LR is already locked");
            }
            catch (OperationCanceledException)
            {
                _logger.Info("Autofocus cancelled");
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Video beam-position autofocus");
            }
        }

        private bool CanRunAutofocus()
        {
            return Controller is { IsAvailable: true } && VideoMonitorStreamOk;
        }

        [RelayCommand(CanExecute = nameof(CanFlipSight))]
        private async Task FlipSight()
        {
            try
            {
                // Moves the controller to the flipped sight of its current position. Every failure
                // is passed to ExceptionHelper.Dismiss.
                var current = (AzElRange)Controller!.CurrentPosition;
                await Controller.SetPositionAsync(current.FlipSight());
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Video flip sight");
            }
        }

        private bool CanFlipSight()
        {
            return Controller is { IsAvailable: true };
        }

        [RelayCommand(CanExecute = nameof(CanShowBeamPositionDialog))]
        private Task ShowBeamPositionDialog()
        {
            try
            {
                // Opens a modeless dialog for the controller, parented to the video client window
                // when one is found. The work is synchronous, so a completed task is returned.
                var clientHwnd = _windowManagerService.TryGetClientHwnd("Video", Controller);
                _windowManagerService.ShowModeless(
                    viewModelType: typeof(BeamPositionPageViewModel),
                    title: "Beam Position",
                    controller: Controller,
                    clientHwnd: clientHwnd);
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Video beam-position dialog");
            }
            return Task.CompletedTask;
        }

        private bool CanShowBeamPositionDialog()
        {
            return Controller is { IsAvailable: true };
        }

        [RelayCommand(CanExecute = nameof(CanShowEnvironmentDialog))]
        private Task ShowEnvironmentDialog()
        {
            try
            {
                var clientHwnd = _windowManagerService.TryGetClientHwnd("Video", Controller);
                _windowManagerService.ShowModeless(
                    viewModelType: typeof(EnvironmentPageViewModel),
                    title: "Environment",
                    controller: Controller,
                    clientHwnd: clientHwnd);
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Video environment dialog");
            }
            return Task.CompletedTask;
        }

        private bool CanShowEnvironmentDialog()
        {
            // Unlike the other commands, this needs only a connected controller, not an available
            // one.
            return Controller is { IsConnected: true };
        }

        /// <summary>
        /// These defaults hold until InitCrosshair overwrites them from the settings.
        /// </summary>
        [ObservableProperty]
        private bool showVirtualLaser = true;

        [ObservableProperty]
        private double virtualLaserSize = 2;

        [ObservableProperty]
        private Windows.UI.Color virtualLaserColor = Colors.Green;

        [ObservableProperty]
        private double virtualLaserOpacity = 0.5;

        /// <summary>
        /// Pi/2 until InitOffsetsCore replaces it, with the setting when connected and 0 when not.
        /// </summary>
        [ObservableProperty]
        private double azimuthOffset = Math.PI / 2;

        /// <summary>
        /// Persists the toggle and raises the overlay visibility, which also depends on the stream
        /// state.
        /// </summary>
        partial void OnShowCurrentPositionChanged(bool value)
        {
            Context.Instance.ApplicationSettings.Video.ShowCurrentPosition = value;
            OnPropertyChanged(nameof(ShowBeamPositionOverlay));
        }

        partial void OnShowCurrentEnvironmentChanged(bool value)
        {
            Context.Instance.ApplicationSettings.Video.ShowCurrentEnvironment = value;
            OnPropertyChanged(nameof(ShowEnvironmentOverlay));
        }

        [ObservableProperty]
        private string currentRangeDisplay = "N/A";

        [ObservableProperty]
        private string currentAzimuthDisplay = "N/A";

        [ObservableProperty]
        private string currentElevationDisplay = "N/A";

        [ObservableProperty]
        private string currentTemperatureDisplay = "N/A";

        [ObservableProperty]
        private string currentPressureDisplay = "N/A";

        [ObservableProperty]
        private string currentHumidityDisplay = "N/A";

        /// <summary>
        /// Replaced with a new brush on every quality update.
        /// </summary>
        [ObservableProperty]
        private Microsoft.UI.Xaml.Media.Brush beamPositionRangeBackground = new Microsoft.UI.Xaml.Media.SolidColorBrush(Colors.Transparent);

        [ObservableProperty]
        private double currentPmaAz = double.NaN;

        [ObservableProperty]
        private double currentPmaEl = double.NaN;

        [ObservableProperty]
        private double currentFocusedRange = double.NaN;

        [ObservableProperty]
        private VideoCrosshairImage crosshairImage;

        /// <summary>
        /// Stored as the enum name, which the constructor and the settings handler parse back.
        /// </summary>
        partial void OnCrosshairImageChanged(VideoCrosshairImage value)
        {
            Context.Instance.ApplicationSettings.Video.CrosshairImage = value.ToString();
        }

        [ObservableProperty]
        private Windows.UI.Color crosshairColor = Colors.Red;

        [ObservableProperty]
        private double crosshairThickness = 1;

        [ObservableProperty]
        private double crosshairOpacity = 0.5;

        /// <summary>
        /// Empty coefficients until InitOffsetsCore builds them from the settings.
        /// </summary>
        [ObservableProperty]
        private VideoCalibrationCoefficients crosshairCenterCoefficients = new();

        [ObservableProperty]
        private double zoomFactor = 1.0;
        partial void OnZoomFactorChanged(double value)
        {
            // Clamped again before it reaches the controls, so values set directly stay within
            // 1–10.
            VideoControls?.SetZoom(Math.Clamp(value, 1, 10));
        }

        [ObservableProperty]
        private bool videoMonitorStreamOk = false;
        /// <summary>
        /// The dependent properties are raised by hand here, covering both overlays and the
        /// active-display flag.
        /// </summary>
        partial void OnVideoMonitorStreamOkChanged(bool value)
        {
            OnPropertyChanged(nameof(ShowBeamPositionOverlay));
            OnPropertyChanged(nameof(ShowEnvironmentOverlay));
            OnPropertyChanged(nameof(IsVideoDisplayActive));
        }

        /// <summary>
        /// Shown until the first status update replaces it.
        /// </summary>
        [ObservableProperty]
        private string videoMonitorStreamStatusMsg = "Initializing video...";
    }
}
