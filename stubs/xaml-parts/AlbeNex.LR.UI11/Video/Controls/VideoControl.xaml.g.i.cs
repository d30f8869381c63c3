// Stand-in for the WinUI XAML compiler output of Video/Controls/VideoControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Video.Controls
{
    partial class VideoControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem CrosshairX;
        private global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem CrosshairPlus;
        private global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem CrosshairSquare;
        private global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem CrosshairCircle;
        private global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem CrosshairTbHalfInch;
        private global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem CrosshairTbOneInch;
        private global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem CrosshairTbOneAndHalfInch;
        private global::Microsoft.UI.Xaml.Controls.SwapChainPanel VideoPanel;
        private global::Microsoft.UI.Xaml.Controls.Canvas ElevationLimitCanvas;
        private global::Microsoft.UI.Xaml.Shapes.Rectangle ElevationTopLimitRect;
        private global::Microsoft.UI.Xaml.Shapes.Rectangle ElevationBottomLimitRect;
        private global::AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl CrosshairControl;
        private global::Microsoft.UI.Xaml.Controls.Grid InteractionOverlay;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Video/Controls/VideoControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            CrosshairX = (global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem)this.FindName("CrosshairX");
            CrosshairPlus = (global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem)this.FindName("CrosshairPlus");
            CrosshairSquare = (global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem)this.FindName("CrosshairSquare");
            CrosshairCircle = (global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem)this.FindName("CrosshairCircle");
            CrosshairTbHalfInch = (global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem)this.FindName("CrosshairTbHalfInch");
            CrosshairTbOneInch = (global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem)this.FindName("CrosshairTbOneInch");
            CrosshairTbOneAndHalfInch = (global::Microsoft.UI.Xaml.Controls.RadioMenuFlyoutItem)this.FindName("CrosshairTbOneAndHalfInch");
            VideoPanel = (global::Microsoft.UI.Xaml.Controls.SwapChainPanel)this.FindName("VideoPanel");
            ElevationLimitCanvas = (global::Microsoft.UI.Xaml.Controls.Canvas)this.FindName("ElevationLimitCanvas");
            ElevationTopLimitRect = (global::Microsoft.UI.Xaml.Shapes.Rectangle)this.FindName("ElevationTopLimitRect");
            ElevationBottomLimitRect = (global::Microsoft.UI.Xaml.Shapes.Rectangle)this.FindName("ElevationBottomLimitRect");
            CrosshairControl = (global::AlbeNex.LR.UI11.Video.Controls.VideoCrosshairControl)this.FindName("CrosshairControl");
            InteractionOverlay = (global::Microsoft.UI.Xaml.Controls.Grid)this.FindName("InteractionOverlay");
        }
    }
}
