// Stand-in for the WinUI XAML compiler output of AutoMeasure/Controls/AutoMeasurePlanControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls
{
    partial class AutoMeasurePlanControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.Button NewAutoMeasurePlanButton;
        private global::Microsoft.UI.Xaml.Controls.Button NewTargetButton;
        private global::Microsoft.UI.Xaml.Controls.Button NewScaleBarButton;
        private global::Microsoft.UI.Xaml.Controls.ComboBox CreateScaleBarTb1ComboBox;
        private global::Microsoft.UI.Xaml.Controls.ComboBox CreateScaleBarTb2ComboBox;
        private global::Microsoft.UI.Xaml.Controls.Button CreateScaleBarButton;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/AutoMeasure/Controls/AutoMeasurePlanControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            NewAutoMeasurePlanButton = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("NewAutoMeasurePlanButton");
            NewTargetButton = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("NewTargetButton");
            NewScaleBarButton = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("NewScaleBarButton");
            CreateScaleBarTb1ComboBox = (global::Microsoft.UI.Xaml.Controls.ComboBox)this.FindName("CreateScaleBarTb1ComboBox");
            CreateScaleBarTb2ComboBox = (global::Microsoft.UI.Xaml.Controls.ComboBox)this.FindName("CreateScaleBarTb2ComboBox");
            CreateScaleBarButton = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("CreateScaleBarButton");
        }
    }
}
