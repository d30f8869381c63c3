// Stand-in for the WinUI XAML compiler output of Views/ShellPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.Toolkit11.Views
{
    partial class ShellPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.StatusBarControl AppStatusBar;
        private global::Microsoft.UI.Xaml.Controls.Grid AppTitleBar;
        private global::Microsoft.UI.Xaml.Controls.NavigationView NavigationViewControl;
        private global::Microsoft.UI.Xaml.Controls.Frame NavigationFrame;
        private global::Microsoft.UI.Xaml.Controls.TextBlock AppTitleBarText;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.Toolkit11/Views/ShellPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            AppStatusBar = (global::AlbeNex.LR.UI11.Controls.StatusBarControl)this.FindName("AppStatusBar");
            AppTitleBar = (global::Microsoft.UI.Xaml.Controls.Grid)this.FindName("AppTitleBar");
            NavigationViewControl = (global::Microsoft.UI.Xaml.Controls.NavigationView)this.FindName("NavigationViewControl");
            NavigationFrame = (global::Microsoft.UI.Xaml.Controls.Frame)this.FindName("NavigationFrame");
            AppTitleBarText = (global::Microsoft.UI.Xaml.Controls.TextBlock)this.FindName("AppTitleBarText");
        }
    }
}
