/*
 * WinUI page for spiral scan-path settings that swaps its default view model for the one passed as
 * the navigation parameter.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.Pages;

public sealed partial class SpiralScanPathSettingsPage : Page
{
    private SpiralScanPathSettingsViewModel ViewModel { get; set; } = new();

    public SpiralScanPathSettingsPage()
    {
        InitializeComponent();
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        // A parameter of another type throws here; a null parameter leaves ViewModel null.
        ViewModel = (SpiralScanPathSettingsViewModel)e.Parameter;
        base.OnNavigatedTo(e);
    }
}
