// Stand-in for the WinUI XAML compiler output of Controls/DoubleTextBlock.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Controls
{
    partial class DoubleTextBlock : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.TextBlock TextBlock;
        private global::Microsoft.UI.Xaml.Controls.TextBlock UnitBlock;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Controls/DoubleTextBlock.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            TextBlock = (global::Microsoft.UI.Xaml.Controls.TextBlock)this.FindName("TextBlock");
            UnitBlock = (global::Microsoft.UI.Xaml.Controls.TextBlock)this.FindName("UnitBlock");
        }
    }
}
