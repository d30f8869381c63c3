// Stand-in for the WinUI XAML compiler output of ScannerTester/Pages/RepeatabilityTestsPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages
{
    partial class RepeatabilityTestsPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.Border HomeCard;
        private global::Microsoft.UI.Xaml.Controls.Border RandomCard;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUIInternal11/ScannerTester/Pages/RepeatabilityTestsPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            HomeCard = (global::Microsoft.UI.Xaml.Controls.Border)this.FindName("HomeCard");
            RandomCard = (global::Microsoft.UI.Xaml.Controls.Border)this.FindName("RandomCard");
        }
    }
}
