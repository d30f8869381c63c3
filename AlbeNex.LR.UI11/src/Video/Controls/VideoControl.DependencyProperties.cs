/*
 * Declares the dependency properties of VideoControl: CLR wrappers over GetValue/SetValue plus
 * static registrations with their defaults. PmaAz and CrosshairImage carry change callbacks that
 * cast the sender back to VideoControl and forward the new value to instance methods in the other
 * partial part. The remaining properties only store values for bindings, and the control's own
 * code reads or writes them.
 */
using Microsoft.UI.Xaml;

namespace AlbeNex.LR.UI11.Video.Controls
{
    partial class VideoControl
    {
        /// <summary>
        /// Holds the text of the last start, capture or stream error. StartOrRestart resets it to
        /// empty before each attempt.
        /// </summary>
        public string VideoStreamErrorMessage
        {
            get => (string)GetValue(VideoStreamErrorMessageProperty);
            set => SetValue(VideoStreamErrorMessageProperty, value);
        }

        /// <summary>
        /// Both capture commands default to null, so any caller has to check for null before
        /// executing them.
        /// </summary>
        public System.Windows.Input.ICommand CaptureImageCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(CaptureImageCommandProperty);
            set => SetValue(CaptureImageCommandProperty, value);
        }

        public System.Windows.Input.ICommand CaptureRawImageCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(CaptureRawImageCommandProperty);
            set => SetValue(CaptureRawImageCommandProperty, value);
        }

        public double CrosshairOpacity
        {
            get => (double)GetValue(CrosshairOpacityProperty);
            set => SetValue(CrosshairOpacityProperty, value);
        }

        /// <summary>
        /// Default 0.0. The callback runs on every change, but ApplyBeamPosition does nothing until
        /// the drawing app exists. For that reason both start paths call ApplyBeamPosition again
        /// with the current PmaAz.
        /// </summary>
        public static readonly DependencyProperty PmaAzProperty =
            DependencyProperty.Register(nameof(PmaAz), typeof(double), typeof(VideoControl), new PropertyMetadata(0.0, PmaAzPropertyChangedCallback));

        private static void PmaAzPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VideoControl)d).ApplyBeamPosition((double)e.NewValue);
        }

        /// <summary>
        /// Default HalfInchTb. The callback only syncs the crosshair radio menu items, and the view
        /// model's CrosshairImage is what drives the Thin Board scale.
        /// </summary>
        public static readonly DependencyProperty CrosshairImageProperty =
            DependencyProperty.Register(nameof(CrosshairImage),
                                        typeof(VideoCrosshairImage),
                                        typeof(VideoControl),
                                        new PropertyMetadata(VideoCrosshairImage.HalfInchTb, CrosshairImagePropertyChangedCallback));

        private static void CrosshairImagePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VideoControl)d).OnCrosshairImagePropertyChanged((VideoCrosshairImage)e.NewValue);
        }

        /// <summary>
        /// Thickness (default 1.0) and opacity (default 0.7) have no callbacks, so changes reach
        /// the UI only through bindings.
        /// </summary>
        public static readonly DependencyProperty CrosshairThicknessProperty =
            DependencyProperty.Register(nameof(CrosshairThickness), typeof(double), typeof(VideoControl), new PropertyMetadata(1.0));

        public static readonly DependencyProperty CrosshairOpacityProperty =
            DependencyProperty.Register(nameof(CrosshairOpacity), typeof(double), typeof(VideoControl), new PropertyMetadata(0.7));

        public static readonly DependencyProperty VideoStreamErrorMessageProperty =
            DependencyProperty.Register(nameof(VideoStreamErrorMessage), typeof(string), typeof(VideoControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty CaptureImageCommandProperty =
            DependencyProperty.Register(nameof(CaptureImageCommand), typeof(System.Windows.Input.ICommand), typeof(VideoControl), new PropertyMetadata(null));

        public static readonly DependencyProperty CaptureRawImageCommandProperty =
            DependencyProperty.Register(nameof(CaptureRawImageCommand), typeof(System.Windows.Input.ICommand), typeof(VideoControl), new PropertyMetadata(null));
    }
}
