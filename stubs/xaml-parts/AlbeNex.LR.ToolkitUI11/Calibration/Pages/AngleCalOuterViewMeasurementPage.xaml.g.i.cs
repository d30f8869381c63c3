// Stand-in for the WinUI XAML compiler output of Calibration/Pages/AngleCalOuterViewMeasurementPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages
{
    partial class AngleCalOuterViewMeasurementPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.SafeDataGrid GridTb;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/Calibration/Pages/AngleCalOuterViewMeasurementPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            GridTb = (global::AlbeNex.LR.UI11.Controls.SafeDataGrid)this.FindName("GridTb");
        }
    }
}
