// Stand-in for the WinUI XAML compiler output of AutoMeasure/Pages/AutoMeasureResultsDeviationPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages
{
    partial class AutoMeasureResultsDeviationPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.ChartControl Chart;
        private global::Microsoft.UI.Xaml.Controls.CheckBox AirTempCheckBox;
        private global::Microsoft.UI.Xaml.Controls.CheckBox HeadTempCheckBox;
        private global::Microsoft.UI.Xaml.Controls.ToggleSwitch XAxisIsTimeToggle;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/AutoMeasure/Pages/AutoMeasureResultsDeviationPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            Chart = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("Chart");
            AirTempCheckBox = (global::Microsoft.UI.Xaml.Controls.CheckBox)this.FindName("AirTempCheckBox");
            HeadTempCheckBox = (global::Microsoft.UI.Xaml.Controls.CheckBox)this.FindName("HeadTempCheckBox");
            XAxisIsTimeToggle = (global::Microsoft.UI.Xaml.Controls.ToggleSwitch)this.FindName("XAxisIsTimeToggle");
        }
    }
}
