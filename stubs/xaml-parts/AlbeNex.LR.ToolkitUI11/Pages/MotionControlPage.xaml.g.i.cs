// Stand-in for the WinUI XAML compiler output of Pages/MotionControlPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.Pages
{
    partial class MotionControlPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.ComboBox ScanTypeComboBox;
        private global::Microsoft.UI.Xaml.Controls.ContentControl ScanSettingsContainer;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/Pages/MotionControlPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            ScanTypeComboBox = (global::Microsoft.UI.Xaml.Controls.ComboBox)this.FindName("ScanTypeComboBox");
            ScanSettingsContainer = (global::Microsoft.UI.Xaml.Controls.ContentControl)this.FindName("ScanSettingsContainer");
        }
    }
}
