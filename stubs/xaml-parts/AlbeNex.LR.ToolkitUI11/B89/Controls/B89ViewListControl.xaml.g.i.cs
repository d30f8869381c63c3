// Stand-in for the WinUI XAML compiler output of B89/Controls/B89ViewListControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.B89.Controls
{
    partial class B89ViewListControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.ListView ListViewViews;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/B89/Controls/B89ViewListControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            ListViewViews = (global::Microsoft.UI.Xaml.Controls.ListView)this.FindName("ListViewViews");
        }
    }
}
