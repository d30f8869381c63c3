// Stand-in for the WinUI XAML compiler output of B89/Pages/B89EndOnResultsChartPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.B89.Pages
{
    partial class B89EndOnResultsChartPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.ChartControl Chart;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/B89/Pages/B89EndOnResultsChartPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            Chart = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("Chart");
        }
    }
}
