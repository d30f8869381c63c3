// Stand-in for the WinUI XAML compiler output of Pages/ConnectPage.xaml (written by stubs/xaml-parts/gen_xaml_parts.py;
// the compiler cannot run on the build machine). Named fields and InitializeComponent only.
namespace AlbeNex.LR.UI11.Pages
{
    partial class ConnectPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;
        private global::Microsoft.UI.Xaml.Controls.RelativePanel RootGrid;
        private global::Microsoft.UI.Xaml.Controls.RadioButton SelectFromListRadioButton;
        private global::AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl OnlineLrsList;
        private global::Microsoft.UI.Xaml.Controls.StackPanel ErrorPanel;
        private global::Microsoft.UI.Xaml.Controls.RadioButton ConnectByIpRadioButton;
        private global::Microsoft.UI.Xaml.Controls.TextBox IpAddressTextBox;
        private global::Microsoft.UI.Xaml.Controls.StackPanel ValidationErrorPanel;
        private global::Microsoft.UI.Xaml.Controls.SymbolIcon ErrorIcon;
        private global::Microsoft.UI.Xaml.Controls.StackPanel ConnectionCommands;
        private global::Microsoft.UI.Xaml.Controls.Button ConnectButton;
        private global::Microsoft.UI.Xaml.Controls.Button CancelButton;
        private global::Microsoft.UI.Xaml.Controls.Button StopConnectButton;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Microsoft.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///AlbeNex.LR.UI11/Pages/ConnectPage.xaml"), global::Microsoft.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Nested);
            RootGrid = (global::Microsoft.UI.Xaml.Controls.RelativePanel)this.FindName("RootGrid");
            SelectFromListRadioButton = (global::Microsoft.UI.Xaml.Controls.RadioButton)this.FindName("SelectFromListRadioButton");
            OnlineLrsList = (global::AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl)this.FindName("OnlineLrsList");
            ErrorPanel = (global::Microsoft.UI.Xaml.Controls.StackPanel)this.FindName("ErrorPanel");
            ConnectByIpRadioButton = (global::Microsoft.UI.Xaml.Controls.RadioButton)this.FindName("ConnectByIpRadioButton");
            IpAddressTextBox = (global::Microsoft.UI.Xaml.Controls.TextBox)this.FindName("IpAddressTextBox");
            ValidationErrorPanel = (global::Microsoft.UI.Xaml.Controls.StackPanel)this.FindName("ValidationErrorPanel");
            ErrorIcon = (global::Microsoft.UI.Xaml.Controls.SymbolIcon)this.FindName("ErrorIcon");
            ConnectionCommands = (global::Microsoft.UI.Xaml.Controls.StackPanel)this.FindName("ConnectionCommands");
            ConnectButton = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("ConnectButton");
            CancelButton = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("CancelButton");
            StopConnectButton = (global::Microsoft.UI.Xaml.Controls.Button)this.FindName("StopConnectButton");
        }
    }
}
