/*
 * Hosts the polygon perimeter scan path settings view and takes its view model from the navigation
 * parameter, replacing the one created with the page.
 */
#pragma warning disable CS1573 // Parameter has no matching param tag in the XML comment (but other parameters do)
#pragma warning disable CS1591

using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.Pages
{
    /// <summary>
    /// Page for editing the settings of a polygon perimeter scan path.
    /// </summary>
    public sealed partial class PolygonPerimeterScanPathSettingsPage : Page
    {
        /// <summary>
        /// Starts as a fresh instance so the property is set before any navigation.
        /// </summary>
        private ToolkitUI11.ScanPath.ViewModels.PolygonPerimeterScanPathSettingsViewModel ViewModel { get; set; } = new();
        public PolygonPerimeterScanPathSettingsPage()
        {
			InitializeComponent();
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The cast throws if the parameter is of another type.
            ViewModel = (ToolkitUI11.ScanPath.ViewModels.PolygonPerimeterScanPathSettingsViewModel)e.Parameter;
            base.OnNavigatedTo(e);
        }
	}
}
