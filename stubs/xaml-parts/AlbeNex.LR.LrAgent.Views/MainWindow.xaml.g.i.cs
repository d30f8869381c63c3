// Stand-in for the WinUI XAML compiler output of MainWindow.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.LrAgent.Views
{
    partial class MainWindow : global::Microsoft.UI.Xaml.Window
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.TabView ConnectionTabs;
        private global::AlbeNex.LR.UI11.Controls.StatusBarControl AppStatusBar;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.LrAgent.Views/MainWindow.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            ConnectionTabs = (global::Microsoft.UI.Xaml.Controls.TabView)((global::Microsoft.UI.Xaml.FrameworkElement)this.Content).FindName("ConnectionTabs");
            AppStatusBar = (global::AlbeNex.LR.UI11.Controls.StatusBarControl)((global::Microsoft.UI.Xaml.FrameworkElement)this.Content).FindName("AppStatusBar");
        }
    }
}
