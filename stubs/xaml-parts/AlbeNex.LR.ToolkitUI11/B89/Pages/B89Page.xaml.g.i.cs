// Stand-in for the WinUI XAML compiler output of B89/Pages/B89Page.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.B89.Pages
{
    partial class B89Page : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.Button BtnReportFlyout;
        private global::Microsoft.UI.Xaml.Controls.Border BorderOperatorName;
        private global::Microsoft.UI.Xaml.Controls.TextBox TxtOperatorName;
        private global::Microsoft.UI.Xaml.Controls.RadioButton RadioButtonFullB89;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/B89/Pages/B89Page.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            BtnReportFlyout = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("BtnReportFlyout");
            BorderOperatorName = (global::Microsoft.UI.Xaml.Controls.Border)this.FindName("BorderOperatorName");
            TxtOperatorName = (global::Microsoft.UI.Xaml.Controls.TextBox)this.FindName("TxtOperatorName");
            RadioButtonFullB89 = (global::Microsoft.UI.Xaml.Controls.RadioButton)this.FindName("RadioButtonFullB89");
        }
    }
}
