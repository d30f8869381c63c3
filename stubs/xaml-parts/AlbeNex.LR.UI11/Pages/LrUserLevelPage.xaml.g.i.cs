// Stand-in for the WinUI XAML compiler output of Pages/LrUserLevelPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Pages
{
    partial class LrUserLevelPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.PasswordBox UserLevelPasswordBox;
        private global::AlbeNex.LR.UI11.Controls.EnumComboBox UserLevelComboBox;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Pages/LrUserLevelPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            UserLevelPasswordBox = (global::Microsoft.UI.Xaml.Controls.PasswordBox)this.FindName("UserLevelPasswordBox");
            UserLevelComboBox = (global::AlbeNex.LR.UI11.Controls.EnumComboBox)this.FindName("UserLevelComboBox");
        }
    }
}
