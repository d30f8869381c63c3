/*
 * Dialog that seeds its view model with the given network settings and disposes that model when
 * closed.
 */
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Controls;

public sealed partial class NetworkConfigDialog : ContentDialog
{
    public NetworkConfigDialog(string ipAddress, string subnetMask, string gateway, bool linkSpeed)
    {
        // The field initializer has already created ViewModel, so values load before
        // InitializeComponent builds the XAML.
        ViewModel.LoadInitialConfiguration(ipAddress, subnetMask, gateway, linkSpeed);
        InitializeComponent();
        Closed += (_, _) => { ViewModel.Dispose(); };
    }

    public NetworkConfigViewModel ViewModel = new();
}
