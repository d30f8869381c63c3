/*
 * Resolves the page's view model from the host's service container, gives it the page's dispatcher
 * queue and the page itself as its network dialog service, then builds the XAML. When the view
 * model calls back, the page shows a modal dialog seeded with the current settings and returns the
 * edited values, or null when the user cancels.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.Controls;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using static AlbeNex.LR.UI11.Lib;

namespace AlbeNex.LR.ToolkitUI11.Pages;

internal sealed partial class NetworkConfigPage : Page, INetworkConfigDialogService
{
    private NetworkConfigPageViewModel ViewModel { get; }

    public NetworkConfigPage()
    {
        // If no view model is registered, the error is logged and thrown, so the page never builds
        // without one.
        ViewModel = Host.Services.GetService<NetworkConfigPageViewModel>() ?? throw new Exception("Improper initialization.").Log();
        ViewModel.DispatcherQueue = DispatcherQueue;
        ViewModel.NetworkDialogService = this;

        InitializeComponent();
    }

    public async Task<(string ipAddress, string subnetMask, string gateway, bool linkSpeed)?> PromptForNewNetworkConfiguration(string ipAddress, string subnetMask, string gateway, bool linkSpeed)
    {
        var dialog = new NetworkConfigDialog(ipAddress, subnetMask, gateway, linkSpeed);
        // A WinUI content dialog needs a XamlRoot to be shown; without it ShowAsync fails.
        dialog.XamlRoot = XamlRoot;
        dialog.PrimaryButtonText = "Save";
        dialog.CloseButtonText = "Cancel";
        dialog.DefaultButton = ContentDialogButton.Primary;
        // Copies the page's current theme so the dialog matches it.
        dialog.RequestedTheme = ActualTheme;
        
        // Cancel or dismissal gives None and so null; Save returns the values as edited in the
        // dialog's view model.
        return (await dialog.ShowAsync()) switch
        {
            ContentDialogResult.None => null,
            _ => (dialog.ViewModel.IpAddress, dialog.ViewModel.SubnetMask, dialog.ViewModel.Gateway, dialog.ViewModel.LinkSpeed)
        };
    }
}
