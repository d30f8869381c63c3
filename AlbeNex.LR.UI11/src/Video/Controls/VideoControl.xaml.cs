/*
 * Shows a video stream that DrawVideoApp renders into a SwapChainPanel, and lays a crosshair,
 * elevation-limit bands and input handlers over it. The app exists only between the panel's Loaded
 * and Unloaded events. A Start or Restart that arrives before Loaded stores its parameters and
 * sets a flag, and the Loaded handler creates the app and runs the deferred start. After each
 * start, the crosshair's SysResolution is taken from the app's video width, and the overlay, scale
 * and tap math all treat a zero value as "not ready". The DataContext view model is subscribed to
 * for property changes, which drive beam rotation, the elevation bands and the Thin Board
 * crosshair scale. User gestures are forwarded to view model commands.
 */
using System;
using System.ComponentModel;
using System.Net;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using AlbeNex.LR.Comm11.Channels;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Mv5Video;
using AlbeNex.LR.UI11.Video.ViewModels;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;

namespace AlbeNex.LR.UI11.Video.Controls;

sealed partial class VideoControl : IVideoControls
{
    /// <summary>
    /// Bounds that the Zoom setter clamps to.
    /// </summary>
    public const double MinZoom = 1.0;
    public const double MaxZoom = 10.0;

    /// <summary>
    /// Maps linearly and extrapolates, with no clamping. For example, 5 in [0,10] to [1,3] gives
    /// 2/10*5+1 = 2. If fromMin equals fromMax, the double division yields infinity or NaN.
    /// </summary>
    public static double LinearMap(double value, 
                                   double fromMin, double fromMax, 
                                   double toMin, double toMax)
    {
        return (toMax - toMin) / (fromMax - fromMin) * (value - fromMin) + toMin;
    }

    /// <summary>
    /// Null until SwapChainPanel.Loaded and set back to null by Shutdown, so every use is guarded.
    /// </summary>
    private DrawVideoApp? _app;
    /// <summary>
    /// Set when a start request arrives before the app exists. Nothing resets it, so every later
    /// Loaded starts the stream again with the stored parameters.
    /// </summary>
    private bool _startOnSwapChainPanelLoaded;
    /// <summary>
    /// Kept so that the PropertyChanged handler can be detached when the DataContext changes.
    /// </summary>
    private VideoControlViewModel? _previousViewModel;
    /// <summary>
    /// These four fields hold the most recent stream parameters, which the deferred start in
    /// OnSwapChainPanelLoaded replays.
    /// </summary>
    private VideoQuality _videoResolution;
    private VideoSource _videoSource;

    /// <summary>
    /// Throws whenever the DataContext is not a VideoControlViewModel, including when it is some
    /// other type, not only when it is null.
    /// </summary>
    internal VideoControlViewModel ViewModel
    {
        get => this.DataContext as VideoControlViewModel
            ?? throw new InvalidOperationException("DataContext should be non-null");
    }

    public double PmaAz
    {
        get => (double)GetValue(PmaAzProperty);
        set => SetValue(PmaAzProperty, value);
    }

    /// <summary>
    /// A non-finite azimuth is treated as 0. The app's rotation gains π when the system is
    /// inverted, while the crosshair receives the uninverted value. For example, az 0.3 when
    /// inverted gives an app rotation of about 3.44 and a crosshair azimuth of 0.3.
    /// </summary>
    private void ApplyBeamPosition(double az)
    {
        if (_app == null) return;
        var rotation = double.IsFinite(az) ? az : 0;
        _app.Rotation = rotation + (ViewModel.IsSystemInverted ? Math.PI : 0.0);
        CrosshairControl.CurrentAzimuth = rotation;
        UpdateElevationLimitOverlay();
    }

    public VideoCrosshairImage CrosshairImage
    {
        get => (VideoCrosshairImage)GetValue(CrosshairImageProperty);
        set => SetValue(CrosshairImageProperty, value);
    }

    /// <summary>
    /// At most one item ends up checked. A value outside the seven listed cases leaves all of them
    /// unchecked.
    /// </summary>
    private void OnCrosshairImagePropertyChanged(VideoCrosshairImage ci)
    {
        CrosshairX.IsChecked = ci == VideoCrosshairImage.X;
        CrosshairPlus.IsChecked = ci == VideoCrosshairImage.Plus;
        CrosshairSquare.IsChecked = ci == VideoCrosshairImage.Square;
        CrosshairCircle.IsChecked = ci == VideoCrosshairImage.Circle;
        CrosshairTbHalfInch.IsChecked = ci == VideoCrosshairImage.HalfInchTb;
        CrosshairTbOneInch.IsChecked = ci == VideoCrosshairImage.OneInchTb;
        CrosshairTbOneAndHalfInch.IsChecked = ci == VideoCrosshairImage.OneAndHalfInchTb;
    }

    public double CrosshairThickness
    {
        get => (double)GetValue(CrosshairThicknessProperty);
        set => SetValue(CrosshairThicknessProperty, value);
    }

    /// <summary>
    /// Reads 1.0 and ignores writes while no app exists. Writes are clamped, so 12 becomes 10 and
    /// 0.5 becomes 1.
    /// </summary>
    public double Zoom
    {
        get => _app?.Zoom ?? 1.0;
        set
        {
            if (_app == null) return;
            _app.Zoom = Math.Clamp(value, MinZoom, MaxZoom);
            CrosshairControl.CurrentZoom = _app.Zoom;
        }
    }

    private IPAddress _videoSourceAddress = IPAddress.None;
    private int _videoUdpPort = 9000;

    /// <summary>
    /// The calibration callback is registered here rather than in XAML, so the coefficients reach
    /// the app whenever the crosshair control changes them.
    /// </summary>
    public VideoControl()
    {
        this.InitializeComponent();
        this.DataContextChanged += VideoControl_DataContextChanged;

        CrosshairControl.RegisterPropertyChangedCallback(
            VideoCrosshairControl.CrosshairCalibrationCoefficientsProperty,
            OnCrosshairCalibrationCoefficientsChanged);
    }

    /// <summary>
    /// Doing nothing before the app exists is harmless, because OnSwapChainPanelLoaded copies the
    /// current coefficients when it creates the app.
    /// </summary>
    private void OnCrosshairCalibrationCoefficientsChanged(DependencyObject d, DependencyProperty dp)
    {
        if (_app == null) return;
        _app.CrosshairCalibrationCoefficients = CrosshairControl.CrosshairCalibrationCoefficients;
    }

    /// <summary>
    /// Detaching from the previous view model first prevents duplicate handlers and updates from a
    /// stale model. The radio items are then synced to the new model's crosshair image.
    /// </summary>
    private void VideoControl_DataContextChanged(FrameworkElement sender, DataContextChangedEventArgs args)
    {
        if (_previousViewModel != null)
        {
            _previousViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            _previousViewModel = null;
        }

        if (this.DataContext != null)
        {
            OnCrosshairImagePropertyChanged(this.ViewModel.CrosshairImage);

            _previousViewModel = this.ViewModel;
            this.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }
    }

    // Propigate viewmodel changes.
    private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Applied only while the app exists. Loaded copies the offset into a newly created app.
        if (e.PropertyName == nameof(VideoControlViewModel.AzimuthOffset) && _app != null)
            _app.AzimuthOffset = ViewModel.AzimuthOffset;
        // Inversion changes the π added to the app's rotation, so the beam position is reapplied.
        // When the app exists, this also refreshes the elevation overlay a second time.
        if (e.PropertyName == nameof(VideoControlViewModel.IsSystemInverted))
            ApplyBeamPosition(this.PmaAz);
        if (e.PropertyName == nameof(VideoControlViewModel.CurrentPmaEl)
            || e.PropertyName == nameof(VideoControlViewModel.ZoomFactor)
            || e.PropertyName == nameof(VideoControlViewModel.CrosshairCenterCoefficients)
            || e.PropertyName == nameof(VideoControlViewModel.IsSystemInverted))
        {
            UpdateElevationLimitOverlay();
        }
        if (e.PropertyName == nameof(VideoControlViewModel.CurrentFocusedRange)
            || e.PropertyName == nameof(VideoControlViewModel.ZoomFactor)
            || e.PropertyName == nameof(VideoControlViewModel.CrosshairImage))
        {
            UpdateTbCrosshairScale();
        }
    }

    public void Start(VideoQuality resolution, VideoSource source, IPAddress sourceAddress, int udpPort)
        => StartOrRestart(resolution, source, sourceAddress, udpPort, restart: false);

    public void Restart(VideoQuality resolution, VideoSource source, IPAddress sourceAddress, int udpPort)
        => StartOrRestart(resolution, source, sourceAddress, udpPort, restart: true);

    /// <summary>
    /// Stores the parameters before checking for the app, so a deferred start uses the latest
    /// request. A deferred Restart becomes a plain Start on Loaded. Any exception is shown in
    /// VideoStreamErrorMessage and passed to ExceptionHelper.Dismiss.
    /// </summary>
    private void StartOrRestart(VideoQuality resolution, VideoSource source, IPAddress sourceAddress, int udpPort, bool restart)
    {
        try
        {
            var log = LogManager.GetLogger();
            log.Info($"VideoControl[{GetHashCode():X8}] {(restart ? "Restart" : "Start")} requested. " +
                     $"resolution={resolution} source={source} address={sourceAddress} udpPort={udpPort} " +
                     $"appReady={_app != null} deferUntilLoaded={_app == null}");

            VideoStreamErrorMessage = string.Empty;
            _videoResolution = resolution;
            _videoSource = source;
            _videoSourceAddress = sourceAddress;
            _videoUdpPort = udpPort;

            // Defer the start until the SwapChainPanel has raised Loaded.
            if (_app == null)
            {
                _startOnSwapChainPanelLoaded = true;
                LogManager.GetLogger().Info($"VideoControl[{GetHashCode():X8}] Deferring video start until SwapChainPanel.Loaded.");
                return;
            }

            if (restart) _app.Restart(resolution, source, sourceAddress, udpPort);
            else         _app.Start(resolution, source, sourceAddress, udpPort);

            // The video width is known only after Start or Restart, so it is refreshed first, and
            // the beam and scale updates that depend on it come after.
            CrosshairControl.SysResolution = _app.VideoWidth;
            ApplyBeamPosition(this.PmaAz);
            UpdateTbCrosshairScale();
        }
        catch (Exception e)
        {
            VideoStreamErrorMessage = e.Message;
            ExceptionHelper.Dismiss(e, restart ? "Video Restart Error" : "Video Start Error");
        }
    }

    /// <summary>
    /// Keeps the app alive for a later Start. Errors here are dismissed but not written to
    /// VideoStreamErrorMessage.
    /// </summary>
    public void Stop()
    {
        try
        {
            _app?.Stop();
        }
        catch (Exception e)
        {
            ExceptionHelper.Dismiss(e, "Video Stop Error");
        }
    }

    /// <summary>
    /// Clears the field before shutting down, so any code that runs during Shutdown sees no app.
    /// Setting SysResolution to 0 makes the overlay, scale and tap math fall back. The stored start
    /// parameters are kept.
    /// </summary>
    public void Shutdown()
    {
        var app = _app;
        _app = null;

        if (app == null) return;

        app.Error -= OnAppError;
        app.Shutdown();
        CrosshairControl.SysResolution = 0.0;
    }

    public void CapturePresentedSnapshot(string path)
    {
        try
        {
            _app?.CapturePresentedSnapshot(path);
        }
        catch (Exception e)
        {
            VideoStreamErrorMessage = e.Message;
            ExceptionHelper.Dismiss(e, "Video Capture Error");
        }
    }

    public void SetZoom(double zoomFactor)
    {
        this.Zoom = zoomFactor;
    }

    void OnAppError(string message)
    {
        VideoStreamErrorMessage = message;
    }

    /// <summary>
    /// Creates a fresh app on every load and copies the azimuth offset and calibration into it,
    /// because changes made while no app existed were dropped.
    /// </summary>
    private void OnSwapChainPanelLoaded(object sender, RoutedEventArgs e)
    {
        LogManager.GetLogger().Info($"VideoControl[{GetHashCode():X8}] SwapChainPanel loaded. Creating DrawVideoApp.");
        _app = new DrawVideoApp(VideoPanel);
        _app.Error += OnAppError;
        _app.AzimuthOffset = ViewModel.AzimuthOffset;
        _app.CrosshairCalibrationCoefficients = CrosshairControl.CrosshairCalibrationCoefficients;
        CrosshairControl.SysResolution = _app.VideoWidth;

        if (_startOnSwapChainPanelLoaded)
        {
            try
            {
                LogManager.GetLogger().Info($"VideoControl[{GetHashCode():X8}] Starting deferred video stream now that SwapChainPanel is loaded.");
                _app.Start(_videoResolution, _videoSource, _videoSourceAddress, _videoUdpPort);
                CrosshairControl.SysResolution = _app.VideoWidth;
                ApplyBeamPosition(this.PmaAz);
                UpdateTbCrosshairScale();
            }
            catch (Exception ex)
            {
                VideoStreamErrorMessage = ex.Message;
                ExceptionHelper.Dismiss(ex, "Video Start Error");
            }
        }
    }

    /// <summary>
    /// A later Loaded creates a new app, and because the start flag stays set, the stream starts
    /// again.
    /// </summary>
    private void OnSwapChainPanelUnloaded(object sender, RoutedEventArgs e)
    {
        LogManager.GetLogger().Info($"VideoControl[{GetHashCode():X8}] SwapChainPanel unloaded. Shutting down DrawVideoApp.");
        Shutdown();
    }

    /// <summary>
    /// For example, an 800×600 control gives every layer a 600×600 square, which keeps the
    /// normalized overlay coordinates consistent.
    /// </summary>
    void VideoControl_OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Enforce a square shape for the crosshair control using the smaller of width and height.
        var side = Math.Min(e.NewSize.Width, e.NewSize.Height);
        VideoPanel.Width = VideoPanel.Height = side;
        CrosshairControl.Width = CrosshairControl.Height = side;
        InteractionOverlay.Width = InteractionOverlay.Height = side;
        ElevationLimitCanvas.Width = ElevationLimitCanvas.Height = side;
        ElevationTopLimitRect.Width = side;
        ElevationBottomLimitRect.Width = side;
        UpdateElevationLimitOverlay();
        UpdateTbCrosshairScale();
    }

    /// <summary>
    /// The Tag must hold a boxed VideoCrosshairImage. Writing to the view model triggers the
    /// PropertyChanged path that updates the TB scale.
    /// </summary>
    void CrosshairSelect_OnClick(object sender, RoutedEventArgs e)
    {
        VideoCrosshairImage ci = (VideoCrosshairImage)((RadioMenuFlyoutItem)sender).Tag;
        this.ViewModel.CrosshairImage = ci;
    }

    /// <summary>
    /// The tap is dropped when the pixel delta can't be computed, for example before the app has
    /// set SysResolution.
    /// </summary>
    private void InteractionOverlay_OnTapped(object sender, TappedRoutedEventArgs e)
    {
        if (!TryGetSourcePixelDelta(e.GetPosition(this.InteractionOverlay), out var delta))
            return;

        if (this.ViewModel.SteerLaserToPixelDeltaCommand.CanExecute(delta))
            this.ViewModel.SteerLaserToPixelDeltaCommand.Execute(delta);
    }

    /// <summary>
    /// The event is marked handled only when the command runs, so otherwise the wheel event keeps
    /// routing.
    /// </summary>
    private void InteractionOverlay_OnPointerWheelChanged(object sender, PointerRoutedEventArgs e)
    {
        var delta = e.GetCurrentPoint(this.InteractionOverlay).Properties.MouseWheelDelta;
        if (this.ViewModel.ZoomViaMouseWheelCommand.CanExecute(delta))
        {
            this.ViewModel.ZoomViaMouseWheelCommand.Execute(delta);
            e.Handled = true;
        }
    }

    private void BeamRangeOverlay_OnDoubleTapped(object sender, DoubleTappedRoutedEventArgs e)
    {
        if (this.ViewModel.RunAutofocusCommand.CanExecute(null))
            this.ViewModel.RunAutofocusCommand.Execute(null);
        e.Handled = true;
    }

    /// <summary>
    /// Ctrl+double-tap flips the sight, and a plain double-tap opens the beam position dialog. The
    /// event is marked handled first so that parent elements don't react to it.
    /// </summary>
    private void BeamAnglesOverlay_OnDoubleTapped(object sender, DoubleTappedRoutedEventArgs e)
    {
        e.Handled = true;

        bool isCtrlPressed = (InputKeyboardSource
            .GetKeyStateForCurrentThread(VirtualKey.Control) & CoreVirtualKeyStates.Down) != 0;
        if (isCtrlPressed)
        {
            if (this.ViewModel.FlipSightCommand.CanExecute(null))
                this.ViewModel.FlipSightCommand.Execute(null);
            return;
        }

        // Defer opening the entry dialog until the DoubleTapped handler has returned.
        DispatcherQueue.TryEnqueue(() =>
        {
            if (this.ViewModel.ShowBeamPositionDialogCommand.CanExecute(null))
                this.ViewModel.ShowBeamPositionDialogCommand.Execute(null);
        });
    }

    private void EnvironmentOverlay_OnDoubleTapped(object sender, DoubleTappedRoutedEventArgs e)
    {
        e.Handled = true;

        // Deferred for the same reason as BeamAnglesOverlay_OnDoubleTapped.
        DispatcherQueue.TryEnqueue(() =>
        {
            if (this.ViewModel.ShowEnvironmentDialogCommand.CanExecute(null))
                this.ViewModel.ShowEnvironmentDialogCommand.Execute(null);
        });
    }

    /// <summary>
    /// Sizes two bands that cover the image outside elevations of ±π/4. Both bands collapse when
    /// the resolution, overlay size or elevation is unusable.
    /// </summary>
    private void UpdateElevationLimitOverlay()
    {
        if (this.DataContext is not VideoControlViewModel viewModel) return;

        double syspixels  = CrosshairControl.SysResolution;
        double overlaySize = this.ElevationLimitCanvas.Width;
        double currentEl  = viewModel.CurrentPmaEl;
        // The floor keeps the zoom positive even when the view model reports zero.
        double zoom       = Math.Max(viewModel.ZoomFactor, 1e-9);

        if (syspixels <= 0.0 || overlaySize <= 0.0 || !double.IsFinite(currentEl))
        {
            this.ElevationTopLimitRect.Height    = 0.0;
            this.ElevationBottomLimitRect.Height = 0.0;
            return;
        }

        double pmaAz = double.IsFinite(this.PmaAz) ? this.PmaAz : 0.0;

        // Fractional vertical position of the crosshair center in the overlay
        var center = viewModel.CrosshairCenterCoefficients;
        // The crosshair center's vertical offset varies with azimuth through the cos/sin
        // coefficients. It is negated when the system is inverted and divided by 1080 to give an
        // overlay fraction.
        double offset = center.C.Y + center.A.Y * Math.Cos(pmaAz) + center.B.Y * Math.Sin(pmaAz);
        if (viewModel.IsSystemInverted)
            offset = -offset;
        double yCenter = 0.5 + offset / 1080.0;

        // Gives the overlay fraction per radian of elevation. The sign is negative unless the
        // system is inverted, so a higher elevation maps to a smaller y, nearer the top.
        double slope = (viewModel.IsSystemInverted ? 1 : -1) * zoom / (viewModel.RadiansPerPixel * syspixels);
        // An elevation whose principal angle exceeds π/2 in magnitude is reflected through -el-π
        // back toward the forward hemisphere.
        double pPrincipal = Angle.Principal180(currentEl);
        double p = Math.Abs(pPrincipal) > (Math.PI / 2)
            ? Angle.Principal180(-currentEl - Math.PI)
            : pPrincipal;
        // Example: yCenter 0.5, slope -1, p 0.5 gives yPlus 0.215 and yMinus 1.785, which clamps
        // to 1. The top band is then 21.5% of the overlay and the bottom band is empty.
        double yPlus  = yCenter + ( Math.PI / 4 - p) * slope;
        double yMinus = yCenter + (-Math.PI / 4 - p) * slope;

        // Top rect occupies [0, gapTop], bottom occupies [gapBottom, height]
        double gapTop    = Math.Clamp(Math.Min(yPlus, yMinus), 0.0, 1.0);
        double gapBottom = Math.Clamp(Math.Max(yPlus, yMinus), 0.0, 1.0);

        this.ElevationTopLimitRect.Height = gapTop * overlaySize;
        Canvas.SetTop(this.ElevationTopLimitRect, 0.0);

        double bottomTop = gapBottom * overlaySize;
        this.ElevationBottomLimitRect.Height = overlaySize - bottomTop;
        Canvas.SetTop(this.ElevationBottomLimitRect, bottomTop);
    }

    /// <summary>
    /// Diameter of the Thin Board crosshair TargetOutline in meters.
    /// 0.0127 m = 1/2 inch; 0.0254 m = 1 inch; 0.0381 m = 1.5 inch.
    /// Returns NaN for the other crosshair images.
    /// </summary>
    private static double TbDiameterForCrosshairImage(VideoCrosshairImage ci) => ci switch
    {
        VideoCrosshairImage.HalfInchTb      => 0.0127,  // 1/2 inch to meter
        VideoCrosshairImage.OneInchTb       => 0.0254,  // 1inch to meter
        VideoCrosshairImage.OneAndHalfInchTb => 0.0381, // 1.5inch to meter
        _                                    => double.NaN
    };

    /// <summary>
    /// Recomputes the scale of the Thin Board crosshair TargetOutline from the focused range and zoom.
    /// Falls back to the zoom factor when the current crosshair image is not a Thin Board image,
    /// when SysResolution is not yet set, or when FocusedRange is invalid.
    /// </summary>
    private void UpdateTbCrosshairScale()
    {
        // Example: range 10 m, diameter 0.0254 m, RadiansPerPixel×syspixels = 0.1 rad. The field
        // width is 2×10.0254×tan(0.05) ≈ 1.003 m, so the scale is 0.0254/(0.2×1.003)×zoom ≈
        // 0.127×zoom.
        if (this.DataContext is not VideoControlViewModel viewModel) return;

        double diameter = TbDiameterForCrosshairImage(viewModel.CrosshairImage);
        double syspixels = CrosshairControl.SysResolution;
        double range = viewModel.CurrentFocusedRange;
        double zoom = viewModel.ZoomFactor;

        // Falls back to the zoom factor for non-TB images, before a resolution is known, or when
        // the range is not positive and finite.
        if (!double.IsFinite(diameter) || syspixels <= 0.0 || !double.IsFinite(range) || range <= 0.0)
        {
            CrosshairControl.TbCrosshairScale = zoom;
            return;
        }

        double nominalRange = range + diameter;
        double radiansPerPixel = this.ViewModel.RadiansPerPixel;
        double angularSize = 2.0 * nominalRange * Math.Tan(radiansPerPixel * syspixels / 2.0);
        CrosshairControl.TbCrosshairScale = diameter / (0.2 * angularSize) * zoom;
    }

    /// <summary>
    /// Example: a 600-wide overlay, a click at (450,300), crosshair center (0.5,0.5), syspixels
    /// 1920 and zoom 2 give the delta (240, 0). Both axes use the same syspixels. The zoom comes
    /// from the app rather than the view model.
    /// </summary>
    private bool TryGetSourcePixelDelta(Windows.Foundation.Point clickPosition, out Windows.Foundation.Point delta)
    {
        delta = default;

        double overlayRenderWidth = this.InteractionOverlay.ActualWidth;
        double overlayRenderHeight = this.InteractionOverlay.ActualHeight;
        double syspixels = this.CrosshairControl.SysResolution;
        // Undo the zoom so the delta is expressed in source pixels.
        double zoom = Math.Max(this.Zoom, 1e-9);

        if (overlayRenderWidth <= 0.0 || overlayRenderHeight <= 0.0 || syspixels <= 0.0 || !double.IsFinite(zoom))
            return false;

        Windows.Foundation.Point normalizedClickPosition = new(
            clickPosition.X / overlayRenderWidth,
            clickPosition.Y / overlayRenderHeight);

        double xDelta = (normalizedClickPosition.X - this.CrosshairControl.NormalizedCrosshairCenter.X) * syspixels / zoom;
        double yDelta = (normalizedClickPosition.Y - this.CrosshairControl.NormalizedCrosshairCenter.Y) * syspixels / zoom;
        if (!double.IsFinite(xDelta) || !double.IsFinite(yDelta))
            return false;

        delta = new Windows.Foundation.Point(xDelta, yDelta);
        return true;
    }
}
