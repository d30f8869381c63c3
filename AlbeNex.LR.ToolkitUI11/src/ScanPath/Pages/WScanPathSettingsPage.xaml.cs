namespace AlbeNex.LR.ToolkitUI11.ScanPath.Pages
{
    /// <summary>
    /// WScanPathSettingsPage
    /// </summary>
    public sealed partial class WScanPathSettingsPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        /// <summary>
        /// WScanPathSettingsPage Constructor
        /// </summary>
        public WScanPathSettingsPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Takes the view model passed as the navigation parameter
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnNavigatedTo(global::Microsoft.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            ViewModel = (global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.WScanPathSettingsViewModel)e.Parameter;
            base.OnNavigatedTo(e);
        }

        private global::AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels.WScanPathSettingsViewModel ViewModel { get; set; } = new();
    }
}
