// Stand-in for the WinUI XAML compiler output of Calibration/Pages/AngleCalibrationPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages
{
    partial class AngleCalibrationPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.Frame NavigationFrame;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/Calibration/Pages/AngleCalibrationPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            NavigationFrame = (global::Microsoft.UI.Xaml.Controls.Frame)this.FindName("NavigationFrame");
        }
    }
}
