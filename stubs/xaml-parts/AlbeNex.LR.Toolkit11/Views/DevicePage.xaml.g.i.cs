// Stand-in for the WinUI XAML compiler output of Views/DevicePage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.Toolkit11.Views
{
    partial class DevicePage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.TextBlock TxtConnectedTime;
        private global::Microsoft.UI.Xaml.Controls.Flyout FlyoutDisconnect;
        private global::Microsoft.UI.Xaml.Controls.ProgressRing BusyIndicator;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.Toolkit11/Views/DevicePage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            TxtConnectedTime = (global::Microsoft.UI.Xaml.Controls.TextBlock)this.FindName("TxtConnectedTime");
            FlyoutDisconnect = (global::Microsoft.UI.Xaml.Controls.Flyout)this.FindName("FlyoutDisconnect");
            BusyIndicator = (global::Microsoft.UI.Xaml.Controls.ProgressRing)this.FindName("BusyIndicator");
        }
    }
}
