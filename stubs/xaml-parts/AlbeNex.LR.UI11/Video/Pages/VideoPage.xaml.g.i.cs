// Stand-in for the WinUI XAML compiler output of Video/Pages/VideoPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Video.Pages
{
    partial class VideoPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Video.Controls.VideoControl VideoControl;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Video/Pages/VideoPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            VideoControl = (global::AlbeNex.LR.UI11.Video.Controls.VideoControl)this.FindName("VideoControl");
        }
    }
}
