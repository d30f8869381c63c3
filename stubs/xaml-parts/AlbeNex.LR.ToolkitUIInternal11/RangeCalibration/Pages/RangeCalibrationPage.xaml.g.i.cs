// Stand-in for the WinUI XAML compiler output of RangeCalibration/Pages/RangeCalibrationPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages
{
    partial class RangeCalibrationPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::AlbeNex.LR.UI11.Controls.ChartControl Chart;
        private global::Microsoft.UI.Xaml.Controls.ComboBox ChartTypeCombo;
        private global::Microsoft.UI.Xaml.Controls.ComboBoxItem ChartTypeMeasurements;
        private global::Microsoft.UI.Xaml.Controls.ComboBoxItem ChartTypeMpe;
        private global::Microsoft.UI.Xaml.Controls.ComboBoxItem ChartTypeResiduals;
        private global::Microsoft.UI.Xaml.Controls.ComboBoxItem ChartTypeDeTrendedResiduals;
        private global::Microsoft.UI.Xaml.Controls.Primitives.Popup ChooseRangeVerPopup;
        private global::Microsoft.UI.Xaml.Controls.Button NewRangeCalButton;
        private global::Microsoft.UI.Xaml.Controls.TextBox OperatorNameTextBox;
        private global::Microsoft.UI.Xaml.Controls.RadioButton CustomRailPositionsRadioButton;
        private global::Microsoft.UI.Xaml.Controls.TextBox CustomRailFileTextBox;
        private global::Microsoft.UI.Xaml.Controls.Button CustomRailFileSelectButton;
        private global::Microsoft.UI.Xaml.Controls.Primitives.Popup ValidationFailedPopup;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.ToolkitUIInternal11/RangeCalibration/Pages/RangeCalibrationPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            Chart = (global::AlbeNex.LR.UI11.Controls.ChartControl)this.FindName("Chart");
            ChartTypeCombo = (global::Microsoft.UI.Xaml.Controls.ComboBox)this.FindName("ChartTypeCombo");
            ChartTypeMeasurements = (global::Microsoft.UI.Xaml.Controls.ComboBoxItem)this.FindName("ChartTypeMeasurements");
            ChartTypeMpe = (global::Microsoft.UI.Xaml.Controls.ComboBoxItem)this.FindName("ChartTypeMpe");
            ChartTypeResiduals = (global::Microsoft.UI.Xaml.Controls.ComboBoxItem)this.FindName("ChartTypeResiduals");
            ChartTypeDeTrendedResiduals = (global::Microsoft.UI.Xaml.Controls.ComboBoxItem)this.FindName("ChartTypeDeTrendedResiduals");
            ChooseRangeVerPopup = (global::Microsoft.UI.Xaml.Controls.Primitives.Popup)this.FindName("ChooseRangeVerPopup");
            NewRangeCalButton = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("NewRangeCalButton");
            OperatorNameTextBox = (global::Microsoft.UI.Xaml.Controls.TextBox)this.FindName("OperatorNameTextBox");
            CustomRailPositionsRadioButton = (global::Microsoft.UI.Xaml.Controls.RadioButton)this.FindName("CustomRailPositionsRadioButton");
            CustomRailFileTextBox = (global::Microsoft.UI.Xaml.Controls.TextBox)this.FindName("CustomRailFileTextBox");
            CustomRailFileSelectButton = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("CustomRailFileSelectButton");
            ValidationFailedPopup = (global::Microsoft.UI.Xaml.Controls.Primitives.Popup)this.FindName("ValidationFailedPopup");
        }
    }
}
