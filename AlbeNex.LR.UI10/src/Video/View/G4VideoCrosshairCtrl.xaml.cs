using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AlbeNex.LR.UI10.Video.View
{
	/// <summary>
	/// Interaction logic for G4VideoCrosshairCtrl.xaml
	/// </summary>
	internal partial class G4VideoCrosshairCtrl : UserControl
	{
		private static readonly ILog _log = LogManager.GetLogger();

		private double _sysResolution;

		#region Properties
		public static readonly DependencyProperty CrosshairColorProperty = DependencyProperty.Register(
			"CrosshairColor",
			typeof(Color),
			typeof(G4VideoCrosshairCtrl),
			new PropertyMetadata(Colors.Red));

		public static readonly DependencyProperty VirtualLaserColorProperty = DependencyProperty.Register(
			"VirtualLaserColor",
			typeof(Color),
			typeof(G4VideoCrosshairCtrl),
			new PropertyMetadata(Colors.Red));

		public static readonly DependencyProperty CrosshairScaleProperty = DependencyProperty.Register(
			"CrosshairScale",
			typeof(double),
			typeof(G4VideoCrosshairCtrl),
			new PropertyMetadata(1.0d));

		public static readonly DependencyProperty TBCrosshairScaleProperty = DependencyProperty.Register(
			"TBCrosshairScale",
			typeof(double),
			typeof(G4VideoCrosshairCtrl),
			new PropertyMetadata(1.0d));

		public static readonly DependencyProperty VirtualLaserScaleProperty = DependencyProperty.Register(
			"VirtualLaserScale",
			typeof(double),
			typeof(G4VideoCrosshairCtrl),
			new PropertyMetadata(1.0d));

		public static readonly DependencyProperty CrosshairThicknessProperty = DependencyProperty.Register(
			"CrosshairThickness",
			typeof(double),
			typeof(G4VideoCrosshairCtrl),
			new PropertyMetadata(1.0d));

		public static readonly DependencyProperty CrosshairImageProperty = DependencyProperty.Register(
			"CrosshairImage",
			typeof(G4VideoCrosshairImage),
			typeof(G4VideoCrosshairCtrl),
			new PropertyMetadata(G4VideoCrosshairImage.X));

		/// <summary>
		/// The default point (1024, 1024) is the centre of the 2048 frame used in
		/// SetCrossHairLocation, so it produces no offset.
		/// </summary>
		public static readonly DependencyProperty CrosshairCalibrationPointProperty = DependencyProperty.Register(
			"CrosshairCalibrationPoint",
			typeof(Point),
			typeof(G4VideoCrosshairCtrl),
			new FrameworkPropertyMetadata(new Point(1024, 1024), FrameworkPropertyMetadataOptions.None,
				VideoDepPropertyChangedCallback));

		public static readonly DependencyProperty CalibrationAzOffsetProperty = DependencyProperty.Register(
			"CalibrationAzOffset",
			typeof(double),
			typeof(G4VideoCrosshairCtrl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None,
				VideoDepPropertyChangedCallback));

		/// <summary>
		/// CurrentZoom, CurrentAzimuth and IsInvertedVideo bind two-way by default.
		/// CalibrationAzOffset and CrosshairCalibrationPoint do not.
		/// </summary>
		public static readonly DependencyProperty CurrentZoomProperty = DependencyProperty.Register(
			"CurrentZoom",
			typeof(double),
			typeof(G4VideoCrosshairCtrl),
			new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				VideoDepPropertyChangedCallback));

		public static readonly DependencyProperty CurrentAzimuthProperty = DependencyProperty.Register(
			"CurrentAzimuth",
			typeof(double),
			typeof(G4VideoCrosshairCtrl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				VideoDepPropertyChangedCallback));

		public static readonly DependencyProperty IsInvertedVideoProperty = DependencyProperty.Register(
			"IsInvertedVideo",
			typeof(bool),
			typeof(G4VideoCrosshairCtrl),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				VideoDepPropertyChangedCallback));
		/// <summary>
		/// Normalized position of the crosshair as in the framed video, \f$\in [0,1]^2\f$ (percent position in the video)
		/// </summary>
		public Point NormalizedCrosshairCenter { get; set; } = new Point(0.5, 0.5);

		public G4VideoCrosshairCtrl()
		{
			InitializeComponent();
		}

		public double SysResolution
		{
			get { return _sysResolution; }
			set
			{
				// SysResolution is a plain property with no change callback. The setter is the
				// only place it triggers a recompute, and it does so only when the value actually
				// changes.
				if (_sysResolution != value)
				{
					_sysResolution = value;
					// Box size change need to be applied
					SetCrossHairLocation();
				}
			}
		}

		public Color CrosshairColor
		{
			get { return (Color)GetValue(CrosshairColorProperty); }
			set { SetValue(CrosshairColorProperty, value); }
		}

		public Color VirtualLaserColor
		{
			get { return (Color)GetValue(VirtualLaserColorProperty); }
			set { SetValue(VirtualLaserColorProperty, value); }
		}

		public double CrosshairScale
		{
			get { return (double)GetValue(CrosshairScaleProperty); }
			set { SetValue(CrosshairScaleProperty, value); }
		}

		public double TBCrosshairScale
		{
			get { return (double)GetValue(TBCrosshairScaleProperty); }
			set { SetValue(TBCrosshairScaleProperty, value); }
		}

		public double VirtualLaserScale
		{
			get { return (double)GetValue(VirtualLaserScaleProperty); }
			set { SetValue(VirtualLaserScaleProperty, value); }
		}

		public double CrosshairThickness
		{
			get { return (double)GetValue(CrosshairThicknessProperty); }
			set { SetValue(CrosshairThicknessProperty, value); }
		}

		internal G4VideoCrosshairImage CrosshairImage
		{
			get { return (G4VideoCrosshairImage)GetValue(CrosshairImageProperty); }
			set { SetValue(CrosshairImageProperty, value); }
		}

		public Point CrosshairCalibrationPoint
		{
			get { return (Point)GetValue(CrosshairCalibrationPointProperty); }
			set
			{
				// Bindings and styles call SetValue directly and skip this wrapper, so
				// VideoDepPropertyChangedCallback also recomputes the position. Setting the value
				// through this wrapper therefore recomputes twice.
				SetValue(CrosshairCalibrationPointProperty, value);
				SetCrossHairLocation();
			}
		}

		public double CalibrationAzOffset
		{
			get { return (double)GetValue(CalibrationAzOffsetProperty); }
			set
			{
				SetValue(CalibrationAzOffsetProperty, value);
				SetCrossHairLocation();
			}
		}

		public double CurrentAzimuth
		{
			get { return (double)GetValue(CurrentAzimuthProperty); }
			set
			{
				SetValue(CurrentAzimuthProperty, value);
				SetCrossHairLocation();
			}
		}

		public bool IsInvertedVideo
		{
			get { return (bool)GetValue(IsInvertedVideoProperty); }
			set
			{
				SetValue(IsInvertedVideoProperty, value);
				SetCrossHairLocation();
			}
		}

		public double CurrentZoom
		{
			get { return (double)GetValue(CurrentZoomProperty); }
			set
			{
				SetValue(CurrentZoomProperty, value);
				SetCrossHairLocation();
			}
		}
		#endregion

		/// <summary>
		/// Compute the crosshair position on the screen based on a calibration point and the well known spatial location of system center.
		/// The crosshair will always pass throught the video center (center of the _freezeFrame and change its position in the sreen, not its shape).
		/// </summary>
		public void SetCrossHairLocation()
		{
			// A zero resolution would make both divisions below infinite or NaN, so positioning is
			// skipped until SysResolution is set to a non-zero value. NormalizedCrosshairCenter
			// then keeps its previous value.
			if (SysResolution == 0.0)
			{
				return;
			}

			// The calibration point is measured on a 2048 × 2048 frame, so its offsets are taken
			// from the centre (1024, 1024). With the default calibration point both offsets are 0
			// and the crosshair stays at (0.5, 0.5).
			double w = 2048.0;
			double horizontalOffset = CrosshairCalibrationPoint.X - w / 2.0;
			double verticalOffset = CrosshairCalibrationPoint.Y - w / 2.0;
			double crosshairZoom = CurrentZoom;

			// The Azimuth is in mathematical convention (positive in direct (anti-clockwise) sens).On the other side, the _rotateTransform.Angle is also positive in the direct (anti-clockwise) sens if we represent the y axis in bottom to top (as in mathematics).
			// But when we represent the y axis from top to bottom, then _rotateTransform.Angle is positive in the indirect (clockwise) sens.
			// In UI, we will query tracker azimuth when getting a new image. Therefore:
			//		* In normal cam, the angle to apply to CrosshairCtrl.RenderTransform is the opposite of the system azimuth
			//		* In inverted cam, the angle to apply to CrosshairCtrl.RenderTransform is : (pi - (the opposite of the system azimuth))
			double rotationAngle = -CurrentAzimuth + CalibrationAzOffset + (IsInvertedVideo ? Math.PI : 0); // rad

			// The zoom scales the offset before rotation. For example, calibration point (1124,
			// 1024) at zoom 2 gives the vector (200, 0).
			var locationOnCenteredSquareInPixel = new Vector(horizontalOffset * crosshairZoom, verticalOffset * crosshairZoom);
			Matrix m = Matrix.Identity;
			// Matrix.Rotate takes degrees, while rotationAngle is in radians. For example, π/2 rad
			// becomes 90°.
			m.Rotate(rotationAngle * 180.0 / Math.PI);
			Vector locationOnRotatedSquareInPixel = m.Transform(locationOnCenteredSquareInPixel);
			// The rotated offset is divided by SysResolution, and the result is used below as the
			// fraction of the frame. For example, (200, 0) unrotated with SysResolution 400 gives
			// 0.5, so newX becomes 1.0.
			double horizontalShiftInMm = locationOnRotatedSquareInPixel.X / SysResolution;
			double verticalShiftInMm = locationOnRotatedSquareInPixel.Y / SysResolution;

			// Now relative position on the standardized frame frame (for notifying subscribers)
			var normalizedOffsetX = horizontalShiftInMm;
			var normalizedOffsetY = verticalShiftInMm;

			double newX = 0.5 + normalizedOffsetX;
			double newY = 0.5 + normalizedOffsetY;
			// This assignment raises no change notification, so readers must query it after a
			// recompute.
			NormalizedCrosshairCenter = new Point(newX, newY);

			// The frame is treated as a square that fits the control, so the smaller side converts
			// fractions to screen units. For example, an 800 × 600 control with offset 0.1 shifts
			// the crosshair 60 units.
			double displayedFrameSizeOnScreen = Math.Min(ActualWidth, ActualHeight);
			// This replaces any RenderTransform already on the control on every call.
			RenderTransform = new TranslateTransform(normalizedOffsetX * displayedFrameSizeOnScreen,
				normalizedOffsetY * displayedFrameSizeOnScreen);
		}

		private static void VideoDepPropertyChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			// The callback is registered only on this control's properties. A failed cast is
			// logged and the change is ignored rather than thrown.
			var ctrl = o as G4VideoCrosshairCtrl;
			if (ctrl == null)
			{
				_log.ErrorFormat("The G4VideoCrosshairControl object is null. The change is not applied to the crosshair.");
			}
			else
			{
				// Box size change need to be applied
				ctrl.SetCrossHairLocation();
			}
		}
	}
}
