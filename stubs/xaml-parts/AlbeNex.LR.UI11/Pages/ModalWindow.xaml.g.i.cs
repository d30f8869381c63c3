// Stand-in for the WinUI XAML compiler output of Pages/ModalWindow.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Pages
{
    partial class ModalWindow : global::Microsoft.UI.Xaml.Window
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.Frame ModalFrame;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Pages/ModalWindow.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            ModalFrame = (global::Microsoft.UI.Xaml.Controls.Frame)((global::Microsoft.UI.Xaml.FrameworkElement)this.Content).FindName("ModalFrame");
        }
    }
}
