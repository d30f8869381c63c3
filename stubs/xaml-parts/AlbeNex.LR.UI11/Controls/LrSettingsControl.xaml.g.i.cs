// Stand-in for the WinUI XAML compiler output of Controls/LrSettingsControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Controls
{
    partial class LrSettingsControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.UserControl RootControl;
        private global::Microsoft.UI.Xaml.Controls.TreeView TreeNodes;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Controls/LrSettingsControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            RootControl = (global::Microsoft.UI.Xaml.Controls.UserControl)this.FindName("RootControl");
            TreeNodes = (global::Microsoft.UI.Xaml.Controls.TreeView)this.FindName("TreeNodes");
        }
    }
}
