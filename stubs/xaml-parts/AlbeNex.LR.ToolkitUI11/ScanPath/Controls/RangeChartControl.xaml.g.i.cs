// Stand-in for the WinUI XAML compiler output of ScanPath/Controls/RangeChartControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.ScanPath.Controls
{
    partial class RangeChartControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.ChartControl Chart;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/ScanPath/Controls/RangeChartControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            Chart = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("Chart");
        }
    }
}
