// Stand-in for the WinUI XAML compiler output of Controls/StatusBarControl.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Controls
{
    partial class StatusBarControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.Primitives.Popup HoverPopup;
        private global::Microsoft.UI.Xaml.Controls.ItemsControl PanesControl;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Controls/StatusBarControl.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            HoverPopup = (global::Microsoft.UI.Xaml.Controls.Primitives.Popup)this.FindName("HoverPopup");
            PanesControl = (global::Microsoft.UI.Xaml.Controls.ItemsControl)this.FindName("PanesControl");
        }
    }
}
