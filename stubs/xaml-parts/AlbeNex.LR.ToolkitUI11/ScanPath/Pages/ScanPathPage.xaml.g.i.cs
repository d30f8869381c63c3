// Stand-in for the WinUI XAML compiler output of ScanPath/Pages/ScanPathPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.ScanPath.Pages
{
    partial class ScanPathPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.Frame ScanPathSettingsFrame;
        private global::Microsoft.UI.Xaml.Controls.ComboBox ScanPathTypeComboBox;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/ScanPath/Pages/ScanPathPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            ScanPathSettingsFrame = (global::Microsoft.UI.Xaml.Controls.Frame)this.FindName("ScanPathSettingsFrame");
            ScanPathTypeComboBox = (global::Microsoft.UI.Xaml.Controls.ComboBox)this.FindName("ScanPathTypeComboBox");
        }
    }
}
