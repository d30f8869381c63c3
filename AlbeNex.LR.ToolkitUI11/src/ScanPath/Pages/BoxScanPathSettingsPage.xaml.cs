/*
 * A settings page that replaces its default view model with the one passed as the navigation
 * parameter.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.Pages
{
    public sealed partial class BoxScanPathSettingsPage : Page
    {
        private BoxScanPathSettingsViewModel ViewModel { get; set; } = new BoxScanPathSettingsViewModel();

        public BoxScanPathSettingsPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // A parameter of another type throws InvalidCastException, and a null parameter leaves
            // ViewModel null.
            ViewModel = (BoxScanPathSettingsViewModel)e.Parameter;

            base.OnNavigatedTo(e);
        }
    }
}
