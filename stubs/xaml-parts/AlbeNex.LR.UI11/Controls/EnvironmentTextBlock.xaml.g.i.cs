// Stand-in for the WinUI XAML compiler output of Controls/EnvironmentTextBlock.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Controls
{
    partial class EnvironmentTextBlock : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.Border TbBorder;
        private global::Microsoft.UI.Xaml.Controls.TextBlock UnitBlock;
        private global::Microsoft.UI.Xaml.Controls.TextBlock TextBlockValue;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Controls/EnvironmentTextBlock.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            TbBorder = (global::Microsoft.UI.Xaml.Controls.Border)this.FindName("TbBorder");
            UnitBlock = (global::Microsoft.UI.Xaml.Controls.TextBlock)this.FindName("UnitBlock");
            TextBlockValue = (global::Microsoft.UI.Xaml.Controls.TextBlock)this.FindName("TextBlockValue");
        }
    }
}
