// Stand-in for the WinUI XAML compiler output of Controls/StatTableControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Controls
{
    partial class StatTableControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.UserControl StatTable;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Controls/StatTableControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            StatTable = (global::Microsoft.UI.Xaml.Controls.UserControl)this.FindName("StatTable");
        }
    }
}
