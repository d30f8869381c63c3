// Stand-in for the WinUI XAML compiler output of Controls/FrequencySpectrumChartControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Controls
{
    partial class FrequencySpectrumChartControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.ChartControl Chart;
        private global::Microsoft.UI.Xaml.Controls.TextBlock Laser1Text;
        private global::Microsoft.UI.Xaml.Controls.TextBlock Laser2Text;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Controls/FrequencySpectrumChartControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            Chart = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("Chart");
            Laser1Text = (global::Microsoft.UI.Xaml.Controls.TextBlock)this.FindName("Laser1Text");
            Laser2Text = (global::Microsoft.UI.Xaml.Controls.TextBlock)this.FindName("Laser2Text");
        }
    }
}
