// Stand-in for the WinUI XAML compiler output of ScannerTester/Pages/WobbleTestsPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages
{
    partial class WobbleTestsPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.ChartControl WobbleChart;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUIInternal11/ScannerTester/Pages/WobbleTestsPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            WobbleChart = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("WobbleChart");
        }
    }
}
