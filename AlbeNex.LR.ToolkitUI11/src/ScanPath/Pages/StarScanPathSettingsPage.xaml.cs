/*
 * Page code-behind whose view model starts as a fresh instance and is swapped for the one passed
 * when the page is navigated to.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.Pages
{
    public sealed partial class StarScanPathSettingsPage : Page
    {
        /// <summary>
        /// Keeps the property non-null before navigation.
        /// </summary>
        private StarScanPathSettingsViewModel ViewModel { get; set; } = new();
        public StarScanPathSettingsPage() => InitializeComponent();
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Callers must pass this view model type as the navigation parameter, or the cast
            // throws; a null parameter leaves ViewModel null.
            ViewModel = (StarScanPathSettingsViewModel)e.Parameter;
            base.OnNavigatedTo(e);
        }
    }
}
