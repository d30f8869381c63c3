// Stand-in for the WinUI XAML compiler output of Controls/SliderSpinnerControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Controls
{
    partial class SliderSpinnerControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.UserControl UserControl;
        private global::Microsoft.UI.Xaml.Controls.Slider Slider;
        private global::Microsoft.UI.Xaml.Controls.NumberBox NumberBox;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Controls/SliderSpinnerControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            UserControl = (global::Microsoft.UI.Xaml.Controls.UserControl)this.FindName("UserControl");
            Slider = (global::Microsoft.UI.Xaml.Controls.Slider)this.FindName("Slider");
            NumberBox = (global::Microsoft.UI.Xaml.Controls.NumberBox)this.FindName("NumberBox");
        }
    }
}
