// Stand-in for the WinUI XAML compiler output of Calibration/Pages/AngleCalibrationCollectionPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages
{
    partial class AngleCalibrationCollectionPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.Primitives.Popup StandardPopup;
        private global::Microsoft.UI.Xaml.Controls.RadioButton RadioButtonFac;
        private global::Microsoft.UI.Xaml.Controls.NumberBox NumberBoxCustomNumViews;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUI11/Calibration/Pages/AngleCalibrationCollectionPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            StandardPopup = (global::Microsoft.UI.Xaml.Controls.Primitives.Popup)this.FindName("StandardPopup");
            RadioButtonFac = (global::Microsoft.UI.Xaml.Controls.RadioButton)this.FindName("RadioButtonFac");
            NumberBoxCustomNumViews = (global::Microsoft.UI.Xaml.Controls.NumberBox)this.FindName("NumberBoxCustomNumViews");
        }
    }
}
