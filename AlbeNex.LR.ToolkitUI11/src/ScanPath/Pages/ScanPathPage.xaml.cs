/*
 * Resolves the page's view model from the host services, gives it this page's dispatcher queue,
 * then loads the markup. Picking a scan path type in the combo box makes the settings frame
 * navigate to that type's settings page, with its view model as the navigation parameter.
 */
using CommunityToolkit.WinUI;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using System;
namespace AlbeNex.LR.ToolkitUI11.ScanPath.Pages;
public sealed partial class ScanPathPage : Page
{
    internal ScanPathPageViewModel ViewModel { get; }
    /// <summary>Creates an instance of <see cref="ScanPathPage"/>.</summary>
    public ScanPathPage()
    {
        // If no view model is registered, construction stops with a logged exception.
        ViewModel = Host.Services.GetService<ScanPathPageViewModel>() ?? throw ExceptionHelper.Log(new Exception("Improper initialization."));
        // Set before InitializeComponent.
        ViewModel.DispatcherQueue = DispatcherQueue;
        this.InitializeComponent();
    }

    private void OnScanPathTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var selected = (ScanPathType)ScanPathTypeComboBox.SelectedItem;
        var pageType = selected.SettingsPageType;
        ScanPathSettingsFrame.Navigate(pageType, selected.SettingsPageViewModel);
    }
}
