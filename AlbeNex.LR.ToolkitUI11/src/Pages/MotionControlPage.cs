/*
 * Resolves the page's view model from the host's services, builds one settings control for each of
 * the first two scan types, and shows the control matching the selected scan type.
 */
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUI11.Controls;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using static AlbeNex.LR.UI11.Lib;

namespace AlbeNex.LR.ToolkitUI11.Pages;

/// <summary>
///     Motion Control page. XAML lives in Pages/MotionControlPage.xaml.
/// </summary>
internal sealed partial class MotionControlPage : Page
{
    /// <summary>
    /// Keyed by the view model's own scan type objects, so lookups match only when SelectedScanType
    /// returns one of those objects.
    /// </summary>
    private readonly Dictionary<MotionScanType, UserControl> _scanControls;

    public MotionControlPage()
    {
        ViewModel = Host.Services.GetRequiredService<MotionControlPageViewModel>();
        ViewModel.DispatcherQueue = DispatcherQueue;

        InitializeComponent();

        var boxScan = new MotionBoxScanControl();
        var starScan = new MotionStarScanControl();
        // Requires at least two scan types, with a box view model first and a star view model
        // second, or the indexing or casts throw.
        boxScan.Initialize((MotionBoxScanViewModel)ViewModel.ScanTypes[0].ViewModel);
        starScan.Initialize((MotionStarScanViewModel)ViewModel.ScanTypes[1].ViewModel);

        _scanControls = new Dictionary<MotionScanType, UserControl>
        {
            [ViewModel.ScanTypes[0]] = boxScan,
            [ViewModel.ScanTypes[1]] = starScan
        };

        // Throws if the initial selection is not one of the two mapped scan types.
        ScanSettingsContainer.Content = _scanControls[ViewModel.SelectedScanType];
    }

    public MotionControlPageViewModel ViewModel { get; }

    private void OnScanTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // An unmapped selection leaves the current control showing.
        if (_scanControls.TryGetValue(ViewModel.SelectedScanType, out var ctrl))
            ScanSettingsContainer.Content = ctrl;
    }
}
