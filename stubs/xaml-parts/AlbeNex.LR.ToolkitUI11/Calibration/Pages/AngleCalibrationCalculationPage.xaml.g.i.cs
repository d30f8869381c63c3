// Stand-in for the WinUI XAML compiler output of Calibration/Pages/AngleCalibrationCalculationPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages
{
    partial class AngleCalibrationCalculationPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.ChartControl ChartPoseError3d;
        private global::AlbeNex.LR.UI11.Controls.ChartControl HistPoseErrorAz;
        private global::AlbeNex.LR.UI11.Controls.ChartControl HistPoseErrorEl;
        private global::AlbeNex.LR.UI11.Controls.ChartControl HistPoseErrorRg;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/Calibration/Pages/AngleCalibrationCalculationPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            ChartPoseError3d = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("ChartPoseError3d");
            HistPoseErrorAz = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("HistPoseErrorAz");
            HistPoseErrorEl = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("HistPoseErrorEl");
            HistPoseErrorRg = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("HistPoseErrorRg");
        }
    }
}
