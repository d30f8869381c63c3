// Stand-in for the WinUI XAML compiler output of B89/Controls/B89ResultsControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.B89.Controls
{
    partial class B89ResultsControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.SelectorBar SelectorBarResults;
        private global::Microsoft.UI.Xaml.Controls.SelectorBarItem ViewResultsPage;
        private global::Microsoft.UI.Xaml.Controls.SelectorBarItem EndOnResultsPage;
        private global::Microsoft.UI.Xaml.Controls.Frame ResultsContentFrame;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/B89/Controls/B89ResultsControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            SelectorBarResults = (global::Microsoft.UI.Xaml.Controls.SelectorBar)this.FindName("SelectorBarResults");
            ViewResultsPage = (global::Microsoft.UI.Xaml.Controls.SelectorBarItem)this.FindName("ViewResultsPage");
            EndOnResultsPage = (global::Microsoft.UI.Xaml.Controls.SelectorBarItem)this.FindName("EndOnResultsPage");
            ResultsContentFrame = (global::Microsoft.UI.Xaml.Controls.Frame)this.FindName("ResultsContentFrame");
        }
    }
}
