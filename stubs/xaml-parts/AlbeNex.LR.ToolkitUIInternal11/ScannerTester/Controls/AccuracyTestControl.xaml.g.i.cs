// Stand-in for the WinUI XAML compiler output of ScannerTester/Controls/AccuracyTestControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Controls
{
    partial class AccuracyTestControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.ChartControl ErrorChart;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUIInternal11/ScannerTester/Controls/AccuracyTestControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            ErrorChart = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("ErrorChart");
        }
    }
}
