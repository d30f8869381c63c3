using System;
using System.Numerics;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Windows.UI;

namespace AlbeNex.LR.UI11.Video.Controls;

public sealed partial class VideoCrosshairControl : UserControl
{
    public static readonly DependencyProperty CrosshairColorProperty = DependencyProperty.Register(
        nameof(CrosshairColor), typeof(Color), typeof(VideoCrosshairControl),
        new PropertyMetadata(Microsoft.UI.Colors.Red, VideoDepPropertyChangedCallback));

    /// <summary>
    /// CrosshairScale has no change callback and no binding in the markup, so setting it has no
    /// visible effect in this control.
    /// </summary>
    public static readonly DependencyProperty CrosshairScaleProperty = DependencyProperty.Register(
        nameof(CrosshairScale), typeof(double), typeof(VideoCrosshairControl),
        new PropertyMetadata(1.0));

    public static readonly DependencyProperty TbCrosshairScaleProperty = DependencyProperty.Register(
        nameof(TbCrosshairScale), typeof(double), typeof(VideoCrosshairControl),
        new PropertyMetadata(1.0));

    public static readonly DependencyProperty CrosshairThicknessProperty = DependencyProperty.Register(
        nameof(CrosshairThickness), typeof(double), typeof(VideoCrosshairControl),
        new PropertyMetadata(1.0));

    public static readonly DependencyProperty CrosshairOpacityProperty = DependencyProperty.Register(
        nameof(CrosshairOpacity), typeof(double), typeof(VideoCrosshairControl),
        new PropertyMetadata(1.0));

    /// <summary>
    /// Changing the mark only toggles visibility and does not move it, so this uses its own
    /// callback instead of the location one.
    /// </summary>
    public static readonly DependencyProperty CrosshairImageProperty = DependencyProperty.Register(
        nameof(CrosshairImage), typeof(VideoCrosshairImage), typeof(VideoCrosshairControl),
        new PropertyMetadata(VideoCrosshairImage.HalfInchTb, CrosshairImageChanged));

    /// <summary>
    /// This default instance is created once and shared by every control that does not set its own
    /// coefficients.
    /// </summary>
    public static readonly DependencyProperty CrosshairCalibrationCoefficientsProperty = DependencyProperty.Register(
        nameof(CrosshairCalibrationCoefficients), typeof(VideoCalibrationCoefficients), typeof(VideoCrosshairControl),
        new PropertyMetadata(new VideoCalibrationCoefficients(), VideoDepPropertyChangedCallback));

    public static readonly DependencyProperty ShowVirtualLaserProperty = DependencyProperty.Register(
        nameof(ShowVirtualLaser), typeof(bool), typeof(VideoCrosshairControl),
        new PropertyMetadata(true));

    public static readonly DependencyProperty VirtualLaserOpacityProperty = DependencyProperty.Register(
        nameof(VirtualLaserOpacity), typeof(double), typeof(VideoCrosshairControl),
        new PropertyMetadata(0.7));

    public static readonly DependencyProperty VirtualLaserSizeProperty = DependencyProperty.Register(
        nameof(VirtualLaserSize), typeof(double), typeof(VideoCrosshairControl),
        new PropertyMetadata(2.0));

    public static readonly DependencyProperty VirtualLaserColorProperty = DependencyProperty.Register(
        nameof(VirtualLaserColor), typeof(Color), typeof(VideoCrosshairControl),
        new PropertyMetadata(Microsoft.UI.Colors.Red));

    /// <summary>
    /// CalibrationAzOffset triggers a recompute but is not added to the angle, so only
    /// CurrentAzimuth moves the mark.
    /// </summary>
    public static readonly DependencyProperty CalibrationAzOffsetProperty = DependencyProperty.Register(
        nameof(CalibrationAzOffset), typeof(double), typeof(VideoCrosshairControl),
        new PropertyMetadata(0.0, VideoDepPropertyChangedCallback));

    /// <summary>
    /// CurrentZoom triggers a recompute but does not enter the position formula, so changing it
    /// leaves the mark where it was.
    /// </summary>
    public static readonly DependencyProperty CurrentZoomProperty = DependencyProperty.Register(
        nameof(CurrentZoom), typeof(double), typeof(VideoCrosshairControl),
        new PropertyMetadata(1.0, VideoDepPropertyChangedCallback));

    public static readonly DependencyProperty CurrentAzimuthProperty = DependencyProperty.Register(
        nameof(CurrentAzimuth), typeof(double), typeof(VideoCrosshairControl),
        new PropertyMetadata(0.0, VideoDepPropertyChangedCallback));

    public static readonly DependencyProperty IsInvertedVideoProperty = DependencyProperty.Register(
        nameof(IsInvertedVideo), typeof(bool), typeof(VideoCrosshairControl),
        new PropertyMetadata(false, VideoDepPropertyChangedCallback));

    /// <summary>
    /// Current crosshair position <b><i>INSIDE THE IMAGE</i></b>, i.e. inside the 1080p video.
    /// Values are between <c>0.0</c> and <c>1.0</c> normalized to the video image space
    /// (i.e. the bounds of <see cref="EmbeddedVideoControl"/>).
    /// </summary>
    /// <remarks>Just a test property</remarks>
    public Vector2 NormalizedCrosshairCenter { get; set; } = new(0.5f, 0.5f);

    private double _sysResolution;

    public VideoCrosshairControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The cast with ! assumes these callbacks are only registered on this control type; any other
    /// owner would throw here.
    /// </summary>
    private static void VideoDepPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as VideoCrosshairControl)!.SetCrossHairLocation();
    }

    private static void CrosshairImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as VideoCrosshairControl)!.UpdateCrosshairImageVisibilities();
    }

    /// <summary>
    /// Gets or sets the value representing the <see cref="Color"/> of the CrossHair of the VideoCrosshairControl
    /// </summary>
    public Color CrosshairColor
    {
        get => (Color)GetValue(CrosshairColorProperty);
        set => SetValue(CrosshairColorProperty, value);
    }

    /// <summary>
    /// Zooms the crosshair image in or out. Default is <c>1.0</c>, meaning no zoom.
    /// </summary>
    /// <remarks><c>0.5</c> will <i>make the image smaller</i>, <c>2.0</c> will <i>make the image bigger</i></remarks>
    public double CrosshairScale
    {
        get => (double)GetValue(CrosshairScaleProperty);
        set => SetValue(CrosshairScaleProperty, value);
    }

    /// <summary>
    /// Zooms the crosshair TB target image in or out. Default is <c>1.0</c>, meaning no zoom.
    /// </summary>
    /// <remarks><c>0.5</c> will <i>make the image smaller</i>, <c>2.0</c> will <i>make the image bigger</i></remarks>
    public double TbCrosshairScale
    {
        get => (double)GetValue(TbCrosshairScaleProperty);
        set => SetValue(TbCrosshairScaleProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the virtual cross
    /// should be shown on top of the Crosshair.
    /// </summary>
    public bool ShowVirtualLaser
    {
        get => (bool)GetValue(ShowVirtualLaserProperty);
        set => SetValue(ShowVirtualLaserProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating the size of the virtual cross
    /// when <see cref="ShowVirtualLaser"/> is set to true.
    /// </summary>
    public double VirtualLaserSize
    {
        get => (double)GetValue(VirtualLaserSizeProperty);
        set => SetValue(VirtualLaserSizeProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating the opacity of the virtual cross
    /// when <see cref="ShowVirtualLaser"/> is set to true.
    /// </summary>
    public double VirtualLaserOpacity
    {
        get => (double)GetValue(VirtualLaserOpacityProperty);
        set => SetValue(VirtualLaserOpacityProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating the color of the virtual cross
    /// when <see cref="ShowVirtualLaser"/> is set to true.
    /// </summary>
    public Color VirtualLaserColor
    {
        get => (Color)GetValue(VirtualLaserColorProperty);
        set => SetValue(VirtualLaserColorProperty, value);
    }

    public double CrosshairThickness
    {
        get => (double)GetValue(CrosshairThicknessProperty);
        set => SetValue(CrosshairThicknessProperty, value);
    }

    public double CrosshairOpacity
    {
        get => (double)GetValue(CrosshairOpacityProperty);
        set => SetValue(CrosshairOpacityProperty, value);
    }

    /// <summary>
    /// Sets a value indicating which of the crosshair images should be displayed?
    /// </summary>
    internal VideoCrosshairImage CrosshairImage
    {
        get => (VideoCrosshairImage)GetValue(CrosshairImageProperty);
        set => SetValue(CrosshairImageProperty, value);
    }

    /// <summary>
    /// Exactly one shape path is made visible for the selected mark; all three half-inch values
    /// share the same ring element, and any other value hides every shape.
    /// </summary>
    private void UpdateCrosshairImageVisibilities()
    {
        // Setting an element to visibility.collapsed will effectively hide it 
        // This will save some processing time in the rendering thread.
        CrosshairX.Visibility = CrosshairImage == VideoCrosshairImage.X ? Visibility.Visible : Visibility.Collapsed;
        CrosshairPlus.Visibility = CrosshairImage == VideoCrosshairImage.Plus
            ? Visibility.Visible
            : Visibility.Collapsed;
        CrosshairSquare.Visibility = CrosshairImage == VideoCrosshairImage.Square
            ? Visibility.Visible
            : Visibility.Collapsed;
        CrosshairCircle.Visibility = CrosshairImage == VideoCrosshairImage.Circle
            ? Visibility.Visible
            : Visibility.Collapsed;
        // The ring starts visible in markup because the default CrosshairImage is HalfInchTb,
        // whose change callback would never fire for the initial value.
        CrosshairTbCircle.Visibility = CrosshairImage is VideoCrosshairImage.HalfInchTb
            or VideoCrosshairImage.HalfInchWithTbIn
            or VideoCrosshairImage.HalfInchWithTbOut
            ? Visibility.Visible
            : Visibility.Collapsed;
    }

    /// <summary>
    /// Calibration coefficients that were used for the calibration of the user horns position on the image
    /// </summary>
    public VideoCalibrationCoefficients CrosshairCalibrationCoefficients
    {
        get => (VideoCalibrationCoefficients)GetValue(CrosshairCalibrationCoefficientsProperty);
        // SetValue already runs the change callback when the value differs, so this explicit call
        // recomputes a second time; it also recomputes when the same value is set again.
        set
        {
            SetValue(CrosshairCalibrationCoefficientsProperty, value);
            SetCrossHairLocation();
        }
    }

    /// <summary>
    /// Current azimuth calibration offset.
    /// </summary>
    public double CalibrationAzOffset
    {
        get => (double)GetValue(CalibrationAzOffsetProperty);
        set
        {
            SetValue(CalibrationAzOffsetProperty, value);
            SetCrossHairLocation();
        }
    }

    /// <summary>
    /// Current Azimuth rotary encoder value of the laser Gonio on which the laser is mounted (in rad).
    /// </summary>
    public double CurrentAzimuth
    {
        get => (double)GetValue(CurrentAzimuthProperty);
        set
        {
            SetValue(CurrentAzimuthProperty, value);
            SetCrossHairLocation();
        }
    }

    public bool IsInvertedVideo
    {
        get => (bool)GetValue(IsInvertedVideoProperty);
        set
        {
            SetValue(IsInvertedVideoProperty, value);
            SetCrossHairLocation();
        }
    }

    /// <summary>
    /// Value representing the zoom power of the metrology camera (*4, x*10, ...)
    /// </summary>
    public double CurrentZoom
    {
        get => (double)GetValue(CurrentZoomProperty);
        set
        {
            SetValue(CurrentZoomProperty, value);
            SetCrossHairLocation();
        }
    }

    /// <summary>
    /// mm on 1080p video, i.e. number of mm's a pixel represents on the 1080p video.
    /// </summary>
    public double SysResolution
    {
        get => _sysResolution;
        set
        {
            // Exact comparison stops a recompute when the same value is assigned again; there is
            // no change callback because this is a plain field, not a dependency property.
            if (_sysResolution == value)
            {
                return;
            }

            _sysResolution = value;
            SetCrossHairLocation();
        }
    }

    private Vector2 ComputeCrosshairLocation()
    {
        // CurrentAzimuth is taken as radians, since it goes straight into Math.Cos and Math.Sin.
        var azimuth = CurrentAzimuth;
        // Beam position follows an ellipse in the rotation angle: C + A·cos(az) + B·sin(az) per
        // axis. With az = 0 this is C + A; with az = π/2 it is C + B.
        var crosshairPosition = new Vector2(
            (float)(CrosshairCalibrationCoefficients.C.X + CrosshairCalibrationCoefficients.A.X * Math.Cos(azimuth) +
                    CrosshairCalibrationCoefficients.B.X * Math.Sin(azimuth)),
            (float)(CrosshairCalibrationCoefficients.C.Y + CrosshairCalibrationCoefficients.A.Y * Math.Cos(azimuth) +
                    CrosshairCalibrationCoefficients.B.Y * Math.Sin(azimuth)));
        // A flipped image mirrors the offset through the centre, so both axes change sign rather
        // than only one.
        return IsInvertedVideo ? -crosshairPosition : crosshairPosition;
    }

    private void SetCrossHairLocation()
    {
        // Until SysResolution is set to a non-zero value, no position is computed and the
        // translation and NormalizedCrosshairCenter keep their previous values (identity and
        // 0.5,0.5 at start).
        if (SysResolution == 0)
        {
            return;
        }

        var crosshairPosition = ComputeCrosshairLocation();
        // Offset in 1080-line units scaled by sqrt(2), then used as a fraction of the shorter
        // side; e.g. X = 100 gives 1.41421356237 * 100 / 1080 ≈ 0.131, about 13% of that side from
        // centre.
        var x = 1.41421356237 * crosshairPosition.X / 1080;
        var y = 1.41421356237 * crosshairPosition.Y / 1080;

        // We send the normalized position to the parent control for further processing/debug
        var normalizedX = 0.5 + x;
        var normalizedY = 0.5 + y;
        NormalizedCrosshairCenter = new Vector2((float)normalizedX, (float)normalizedY);

        // The shorter side is used for both axes so the mark moves by the same pixel amount
        // horizontally and vertically, keeping the offset's aspect regardless of the control's
        // shape.
        var smaller = Math.Min(ActualWidth, ActualHeight);

        // The whole control is translated, so every mark and the virtual laser shift together; the
        // elements themselves stay centred in the grid.
        RenderTransform = new TranslateTransform { X = x * smaller, Y = y * smaller };
    }

    /// <summary>
    /// The translation depends on ActualWidth and ActualHeight, so it must be recomputed on every
    /// resize or the mark drifts from the beam.
    /// </summary>
    private void VideoCrosshairControl_OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        SetCrossHairLocation();
    }
}
