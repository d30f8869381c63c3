// Stand-in for the WinUI XAML compiler output of Video/Controls/VideoCrosshairControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Video.Controls
{
    partial class VideoCrosshairControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Shapes.Path VirtualLaser;
        private global::Microsoft.UI.Xaml.Shapes.Path CrosshairX;
        private global::Microsoft.UI.Xaml.Shapes.Path CrosshairPlus;
        private global::Microsoft.UI.Xaml.Shapes.Path CrosshairSquare;
        private global::Microsoft.UI.Xaml.Shapes.Path CrosshairCircle;
        private global::Microsoft.UI.Xaml.Shapes.Path CrosshairTbCircle;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Video/Controls/VideoCrosshairControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            VirtualLaser = (global::Microsoft.UI.Xaml.Shapes.Path)this.FindName("VirtualLaser");
            CrosshairX = (global::Microsoft.UI.Xaml.Shapes.Path)this.FindName("CrosshairX");
            CrosshairPlus = (global::Microsoft.UI.Xaml.Shapes.Path)this.FindName("CrosshairPlus");
            CrosshairSquare = (global::Microsoft.UI.Xaml.Shapes.Path)this.FindName("CrosshairSquare");
            CrosshairCircle = (global::Microsoft.UI.Xaml.Shapes.Path)this.FindName("CrosshairCircle");
            CrosshairTbCircle = (global::Microsoft.UI.Xaml.Shapes.Path)this.FindName("CrosshairTbCircle");
        }
    }
}
