using System.Net;
using System.Net.Sockets;
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>
/// Edits a new LR network configuration in the network dialog. The values are accepted only when
/// the address, subnet mask and gateway are all IPv4 addresses.
/// </summary>
public partial class NetworkConfigViewModel : ObservableObject, IDisposable
{
    [ObservableProperty]
    private string _ipAddress = string.Empty;

    [ObservableProperty]
    private string _subnetMask = string.Empty;

    [ObservableProperty]
    private string _gateway = string.Empty;

    /// <summary>True selects 1000 Mbps.</summary>
    [ObservableProperty]
    private bool _linkSpeed;

    [ObservableProperty]
    private bool _isValid;

    [ObservableProperty]
    private string _errorMessage = string.Empty;

    public bool ShowError => !IsValid;

    /// <summary>The link speed can be chosen at production level and above.</summary>
    public bool IsProduction => Context.Instance.CurrentUserLevel is UserLevel.Production or UserLevel.Developer;

    public void LoadInitialConfiguration(string ipAddress, string subnetMask, string gateway, bool linkSpeed)
    {
        IpAddress = ipAddress;
        SubnetMask = subnetMask;
        Gateway = gateway;
        LinkSpeed = linkSpeed;
        Validate();
    }

    partial void OnIpAddressChanged(string value) => Validate();

    partial void OnSubnetMaskChanged(string value) => Validate();

    partial void OnGatewayChanged(string value) => Validate();

    partial void OnIsValidChanged(bool value) => OnPropertyChanged(nameof(ShowError));

    private void Validate()
    {
        string? error =
            !IsIPv4(IpAddress) ? "The IP address is not a valid IPv4 address." :
            !IsIPv4(SubnetMask) ? "The subnet mask is not a valid IPv4 address." :
            !IsIPv4(Gateway) ? "The gateway is not a valid IPv4 address." :
            null;
        ErrorMessage = error ?? string.Empty;
        IsValid = error is null;
    }

    private static bool IsIPv4(string text) =>
        text.Count(c => c == '.') == 3
        && IPAddress.TryParse(text, out IPAddress? address)
        && address.AddressFamily == AddressFamily.InterNetwork;

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
