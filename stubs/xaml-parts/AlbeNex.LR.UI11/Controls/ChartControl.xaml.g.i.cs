// Stand-in for the WinUI XAML compiler output of Controls/ChartControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Controls
{
    partial class ChartControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::ScottPlot.WinUI.WinUIPlot Chart;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Controls/ChartControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            Chart = (global::ScottPlot.WinUI.WinUIPlot)this.FindName("Chart");
        }
    }
}
