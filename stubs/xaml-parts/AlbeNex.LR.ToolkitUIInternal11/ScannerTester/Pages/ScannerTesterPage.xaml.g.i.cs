// Stand-in for the WinUI XAML compiler output of ScannerTester/Pages/ScannerTesterPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages
{
    partial class ScannerTesterPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.NavigationView NavView;
        private global::Microsoft.UI.Xaml.Controls.Frame ContentFrame;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUIInternal11/ScannerTester/Pages/ScannerTesterPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            NavView = (global::Microsoft.UI.Xaml.Controls.NavigationView)this.FindName("NavView");
            ContentFrame = (global::Microsoft.UI.Xaml.Controls.Frame)this.FindName("ContentFrame");
        }
    }
}
