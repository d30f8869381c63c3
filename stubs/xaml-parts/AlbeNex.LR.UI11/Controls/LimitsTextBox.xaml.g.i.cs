// Stand-in for the WinUI XAML compiler output of Controls/LimitsTextBox.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Controls
{
    partial class LimitsTextBox : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.TextBox TextBox;
        private global::Microsoft.UI.Xaml.Controls.TextBlock UnitBox;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Controls/LimitsTextBox.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            TextBox = (global::Microsoft.UI.Xaml.Controls.TextBox)this.FindName("TextBox");
            UnitBox = (global::Microsoft.UI.Xaml.Controls.TextBlock)this.FindName("UnitBox");
        }
    }
}
