/*
 * Reads the network configuration of a connected device and applies changes to it for the network
 * configuration page. Connect runs GetNetworkSettings, which reads eth0 addresses and gateway over
 * SSH on a background thread and then fetches the link speed settings over REST; success sets
 * DisplayConfig and reveals the data. Edit opens a dialog and passes its result to
 * SetNetworkSettings, which changes either the link speed through REST or the IP settings through
 * a detached remote script, never both at once. Either change disconnects the controller and
 * clears the shown values, so the user must reconnect. Button visibility is derived from
 * TargetIpAddress, the read values, IsEditing and DisplayConfig, and each of those notifies the
 * derived properties that depend on it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.RestUtilityClient;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUI11.Controls;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUI11.Models;
using AlbeNex.LR.UI11.ViewModels;
using Renci.SshNet;
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class NetworkConfigPageViewModel : ControllerViewModel, UI11.Contracts.ViewModels.INavigationAware
{
    /// <summary>
    /// Status banner shared by every command; each outcome replaces its message, and Edit hides it
    /// before opening the dialog.
    /// </summary>
    public readonly NmInfoBarViewModel InfoBar = new();

    /// <summary>
    /// Address the user wants to read or configure. It feeds both button predicates, so any change
    /// re-evaluates which button is enabled and shown.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnableEditButton))]
    [NotifyPropertyChangedFor(nameof(EnableConnectButton))]
    [NotifyPropertyChangedFor(nameof(ShowEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowConnectButton))]
    public partial string TargetIpAddress { get; set; }

    /// <summary>
    /// Seeded from the user level at construction and refreshed by OnUserLevelChanged while the
    /// page is navigated to.
    /// </summary>
    [ObservableProperty] public partial bool IsProduction { get; set; } = Context.Instance.CurrentUserLevel >= UserLevel.Production;

    [ObservableProperty] public partial bool IsDeveloper { get; set; } = Context.Instance.CurrentUserLevel >= UserLevel.Developer;

    /// <summary>
    /// Set only after a successful Connect and cleared on any read failure or applied change. It
    /// also gates the provisional-address case in EnableEditButton.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnableEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowConnectButton))]
    public partial bool DisplayConfig { get; set; } = false;

    /// <summary>
    /// True only while SetNetworkSettings runs from Edit. It disables Connect and makes
    /// OnControllerStateChanged ignore reconnects.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnableConnectButton))]
    [NotifyPropertyChangedFor(nameof(IsIdle))]
    [NotifyPropertyChangedFor(nameof(ShowEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowConnectButton))]
    public partial bool IsEditing { get; set; } = false;

    public bool IsIdle => !IsEditing;

    public bool EnableConnectButton => !IsEditing &&
                                        IsStrictIPv4(TargetIpAddress) &&
                                        IPAddress.TryParse(TargetIpAddress, out var address) && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;

    public bool EnableEditButton => IPAddress.TryParse(TargetIpAddress, out _) &&
                                     // Only allow edit button if TargetIpAddress is same as current IP Address config
                                     // OR currently connected via temporary provisional IP Address (e.g. on first connection to unconfigured camera)
                                     (TargetIpAddress == IpAddress || IsConnectedViaProvisionalIpAddress);

    /// <summary>
    /// ShowConnectButton is its negation, so exactly one of the two buttons is visible at any time.
    /// </summary>
    public bool ShowEditButton => EnableEditButton;

    public bool ShowConnectButton => !ShowEditButton;

    /// <summary>
    /// Holds the REST-side settings. SetNetworkSettings reuses every field except LinkSpeed when it
    /// sends a link speed change.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnableEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowConnectButton))]
    public partial LrNetworkConfig LrNetworkSettings { get; set; } = new();

    /// <summary>
    /// The "&lt;unknown&gt;" placeholder never equals a valid TargetIpAddress, so the Edit button
    /// stays hidden until a successful read replaces it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnableEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowConnectButton))]
    public partial string IpAddress { get; set; } = "<unknown>";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnableEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowConnectButton))]
    public partial string SubnetMask { get; set; } = "<unknown>";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnableEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowEditButton))]
    [NotifyPropertyChangedFor(nameof(ShowConnectButton))]
    [NotifyPropertyChangedFor(nameof(GatewayDisplayText))]
    public partial string Gateway { get; set; } = "";

    // Display help to user that gateway address is not set
    public string GatewayDisplayText => !string.IsNullOrEmpty(Gateway) ? Gateway : "<not set>";

    // ParmeterlessConstructor
    public NetworkConfigPageViewModel()
    {
        // Starts empty rather than null; IsStrictIPv4 rejects empty input, so Connect is disabled
        // until an address is loaded or typed.
        TargetIpAddress = string.Empty;
    }

    private void UpdateTargetIpAddresses()
    {
        // Falls back to the last address stored in user preferences when no live controller
        // address is available.
        TargetIpAddress = Context.Instance.ApplicationSettings.UserPreferences.LastConnectionAddress;
    }

    /// <summary>
    /// Covers a device still on its fixed provisional address: editing is allowed even though the
    /// address read from the device differs from TargetIpAddress.
    /// </summary>
    private bool IsConnectedViaProvisionalIpAddress => IsConnected && Context.Instance.ApplicationSettings.UserPreferences.LastConnectionAddress == "192.168.1.200" &&
                                                        DisplayConfig;

    private bool TryUseConnectedControllerAddress()
    {
        // Returns false, leaving TargetIpAddress untouched, when the controller is disconnected or
        // reports no address.
        var connectedAddress = Controller.Address?.ToString();

        if (!IsConnected || string.IsNullOrWhiteSpace(connectedAddress))
            return false;

        TargetIpAddress = connectedAddress;
        return true;
    }

    private static bool IsStrictIPv4(string s)
    {
        if (string.IsNullOrWhiteSpace(s)) return false;
        var parts = s.Split('.');
        if (parts.Length != 4) return false;
        foreach (var p in parts)
        {
            if (p.Length is > 3 or 0) return false;
            if (!int.TryParse(p, out int v)) return false;
            if (v is < 0 or > 255) return false;
        }
        return true;
    }

    public void OnNavigatedTo(object parameter)
    {
        // When a controller is already connected, the page reads its settings at once. Connect is
        // not awaited, and it catches its own errors.
        OnActivated();

        if (TryUseConnectedControllerAddress())
            Connect();
        else
            UpdateTargetIpAddresses();

        // Must stay paired with the removal in OnNavigatedFrom; otherwise repeated navigation
        // would add the handler more than once.
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
    }

    public void OnNavigatedFrom()
    {
        OnDeactivated();

        Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
    }

    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        // Reacts only to the Disconnected to Connecting transition, and never during an edit, when
        // the device is deliberately disconnected.
        if (IsEditing || oldState != DeviceState.Disconnected || newState != DeviceState.Connecting)
            return;

        if (TryUseConnectedControllerAddress())
            Connect();
        else
            UpdateTargetIpAddresses();
    }

    private void OnUserLevelChanged(object sender, ValueChangedEventArgs<UserLevel> e)
    {
        IsProduction = Context.Instance.CurrentUserLevel >= UserLevel.Production;
        IsDeveloper = Context.Instance.CurrentUserLevel >= UserLevel.Developer;
    }

    private async Task GetNetworkSettings()
    {
        try
        {
            // Use SSH
            var (gateway, ipAddress, subnetMask) = await Task.Run(() =>
            {
                // SSH goes to a different address than TargetIpAddress when the target is the
                // provisional address.
                var sshAddress = TargetIpAddress == "192.168.1.200" ? "192.168.1.201" : TargetIpAddress;

                // Before changing these settings, ensure SSH is working as expected!
                using var sshClient = RemoteFileTransfer.CreateSshClient(sshAddress, 22, TimeSpan.FromSeconds(5));

                // Each command first checks the remote short hostname and exits with status 2 on a
                // mismatch, so a wrong host becomes a thrown exception below.
                var command = sshClient.RunCommand(@"[ ""$(hostname -s)"" = ""cam-mv5"" ] || { echo ""not a cam"" >&2; exit 2; }; nmcli -t -f IP4.ADDRESS device show eth0");
                var gatewayCommand = sshClient.RunCommand(@"[ ""$(hostname -s)"" = ""cam-mv5"" ] || { echo ""not a cam"" >&2; exit 2; }; nmcli -t -f IP4.GATEWAY device show eth0");

                if (command.ExitStatus != 0)
                    throw new Exception($"Remote error {command.ExitStatus}: {command.Error}");

                if (gatewayCommand.ExitStatus != 0)
                    throw new Exception($"Remote error {gatewayCommand.ExitStatus}: {gatewayCommand.Error}");

                // Parse Gateway
                string parsedGateway = string.Empty;
                // Expects nmcli terse output lines of the form "IP4.GATEWAY:<addr>". An absent or
                // unparsable value leaves the gateway empty, which is shown as "<not set>".
                var gatewayLine = gatewayCommand.Result
                    .Split('\n', StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => s.Trim())
                    .FirstOrDefault(s => s.StartsWith("IP4.GATEWAY:", StringComparison.OrdinalIgnoreCase));

                if (gatewayLine != null)
                {
                    var gwString = gatewayLine.Substring("IP4.GATEWAY:".Length).Trim();
                    if (IPAddress.TryParse(gwString, out var gwAddr))
                    {
                        parsedGateway = gwAddr.ToString();
                    }
                }

                // Parse IP address/mask
                string parsedIpAddress = string.Empty;
                string parsedSubnetMask = string.Empty;

                // Every matching line overwrites the previous values, so the last ADDRESS entry
                // that is not excluded wins. With none, IP and mask stay empty.
                foreach (var line in command.Result.Split('\n', StringSplitOptions.RemoveEmptyEntries))
                {
                    var entry = line.Trim();
                    var match = Regex.Match(entry, @"^IP4\.ADDRESS\[\d+\]:(?<ip>\d{1,3}(\.\d{1,3}){3})/(?<prefix>\d{1,2})$", RegexOptions.IgnoreCase);

                    if (!match.Success)
                        continue;

                    var candidateIp = match.Groups["ip"].Value;
                    if (NetworkAddressRestrictions.IsExcludedCurrentAddress(candidateIp))
                        continue;

                    if (!IPAddress.TryParse(candidateIp, out var parsedIpAddressValue))
                        continue;

                    parsedIpAddress = parsedIpAddressValue.ToString();
                    // A prefix above 32 passes the regex but makes PrefixToMask throw, which
                    // reaches the catch below.
                    parsedSubnetMask = PrefixToMask(int.Parse(match.Groups["prefix"].Value)).ToString();
                }

                return (parsedGateway, parsedIpAddress, parsedSubnetMask);

            }).ConfigureAwait(true);

            // ConfigureAwait(true) returns here on the captured context, so these property setters
            // and their change notifications run where the awaiting caller started.
            Gateway = gateway;
            IpAddress = ipAddress;
            SubnetMask = subnetMask;

            // Use LR REST API to get LrNetworkConfig.
            var settings = await RestUtilityClient.GetNetworkSettings(TargetIpAddress);

            LrNetworkSettings = new LrNetworkConfig(settings);
        }
        catch (Exception)
        {
            // Clears any partial values read before the failure, then rethrows so Connect reports
            // the error.
            DisplayConfig = false;
            LrNetworkSettings = new LrNetworkConfig();
            IpAddress = string.Empty;
            SubnetMask = string.Empty;
            Gateway = string.Empty;
            throw;
        }
    }

    private static IPAddress PrefixToMask(int prefixLength)
    {
        if (prefixLength is < 0 or > 32)
            throw new ArgumentOutOfRangeException(nameof(prefixLength));

        // Prefix 0 is special-cased because a uint shift count is masked to five bits, so shifting
        // by 32 would leave all ones. Prefix 24 gives 0xFFFFFF00, which is 255.255.255.0.
        uint mask = prefixLength == 0 ? 0u : 0xffffffffu << (32 - prefixLength);

        return new IPAddress(new byte[]
        {
            (byte)((mask >> 24) & 0xff),
            (byte)((mask >> 16) & 0xff),
            (byte)((mask >> 8) & 0xff),
            (byte)(mask & 0xff),
        });
    }

    private async Task SetNetworkSettings((string IpAddress, string SubnetMask, string Gateway, bool LinkSpeed) result)
    {
        try
        {
            // Compares the dialog result with the values last read from the device; identical
            // input only shows an info message.
            var ipSettingsChanged = IpAddress != result.IpAddress || SubnetMask != result.SubnetMask || Gateway != result.Gateway;
            var linkSpeedChanged = !(LrNetworkSettings.LinkSpeed == result.LinkSpeed);

            if (!ipSettingsChanged && !linkSpeedChanged)
            {
                InfoBar.SetInfo("No network configuration changes were made.");
                return;
            }

            // LR settings are still changed through the REST API.
            if (linkSpeedChanged)
            {
                // A combined change is refused because each kind of change disconnects the device
                // on its own.
                if (ipSettingsChanged)
                {
                    UpdateError("Link speed must be changed separately from the IP configuration.");
                    return;
                }

                LogManager.GetLogger().Info($"Changing LR LinkSpeed from {LrNetworkSettings.LinkSpeed} => {result.LinkSpeed}");

                // Disconnection is required for rebooting eth0 inorder to apply the settings.
                await RestUtilityClient.SetNetworkSettings(TargetIpAddress,
                    new NetworkSettings(LrNetworkSettings.IpAddress, LrNetworkSettings.Gateway, LrNetworkSettings.SubnetMask,
                        LrNetworkSettings.TimeProtocol, LrNetworkSettings.TimeHost,
                        LrNetworkSettings.BackupTimeHost0, LrNetworkSettings.BackupTimeHost1, LrNetworkSettings.BackupTimeHost2,
                        result.LinkSpeed));

                // Disconnect from the device. The connection state is handled manually in order to
                // give a more specific information message when the user selected "Apply and reboot".
                Controller.Disconnect(false);
                ClearDisplayedConfiguration();
                DisplayConfig = false;
                UpdateInfo("LR link speed has been updated.");
                return;
            }

            // Changing Camera network settings
            if (ipSettingsChanged)
            {
                // Same provisional-address substitution as in GetNetworkSettings.
                var sshAddress = TargetIpAddress == "192.168.1.200" ? "192.168.1.201" : TargetIpAddress;

                // An empty gateway is allowed and omits the gateway flag; any non-empty value must
                // be a strict IPv4 address.
                if (!IsStrictIPv4(result.IpAddress) || !IsStrictIPv4(result.SubnetMask) ||
                    (!string.IsNullOrEmpty(result.Gateway) && !IsStrictIPv4(result.Gateway)))
                {
                    UpdateError("Unable to change network configuration.", "Invalid IP address, subnet mask or gateway.");
                    return;
                }

                // Update gateway and/or ip address and or subnet mask
                var scriptArguments =
                    $"sudo /home/bellerio/scripts/set_static_ip.sh {result.IpAddress} {result.SubnetMask}";

                if (!string.IsNullOrEmpty(result.Gateway))
                    scriptArguments += $" --gateway {result.Gateway}";

                scriptArguments += " --non-interactive";

                // nohup with a trailing & detaches the script with its output sent to a log file,
                // so the SSH command returns before the address change drops the session.
                var remoteCommand =
                    $"bash -lc 'nohup {scriptArguments} >/tmp/set_static_ip.log 2>&1 < /dev/null &'";

                var (succeeded, message) = await RemoteFileTransfer.RunCommand(
                        sshAddress,
                        22,
                        remoteCommand)
                    .ConfigureAwait(true);

                if (!succeeded)
                {
                    UpdateError($"Unable to change network configuration.", message);
                    return;
                }

                // Points TargetIpAddress at the new address so the next Connect reaches the
                // reconfigured device.
                TargetIpAddress = result.IpAddress;
                Controller.Disconnect(false);
                ClearDisplayedConfiguration();
                DisplayConfig = false;
                InfoBar.SetSuccess("Network configuration changes were applied. Reconnect to verify the device.");
                return;
            }
        }
        catch (Exception ex)
        {
            // Covers failures from both the REST call and the SSH command. No disconnect happens
            // on this path.
            UpdateError($"Unable to change LR network configuration.", ex.Message);
            return;
        }

        // This is not reached in practice, since every path, including the error path, returns
        // earlier.
        InfoBar.SetSuccess("Network configuration changes were successful.");
        return;
    }

    private void UpdateInfo(string message)
    {
        LogManager.GetLogger().Info(message);
        InfoBar.SetInfo(message);
    }

    private void UpdateError(string message, string detail = null)
    {
        // Logs the detail alongside the message, while the banner shows the message and keeps the
        // detail in its separate Detail field.
        LogManager.GetLogger().Error(message + (detail != null ? "Details: " + detail : string.Empty));
        InfoBar.SetError(message);
        InfoBar.Detail = detail;
    }

    private void ClearDisplayedConfiguration()
    {
        DisplayConfig = false;
        LrNetworkSettings = new LrNetworkConfig();
        IpAddress = string.Empty;
        SubnetMask = string.Empty;
        Gateway = string.Empty;
    }


    [RelayCommand]
    private async Task Connect()
    {
        try
        {
            // Yields once so a caller that does not await, such as OnNavigatedTo, gets control
            // back before the SSH work begins.
            await Task.Yield();

            await GetNetworkSettings(); // Get updated settings

            DisplayConfig = true;
            InfoBar.SetSuccess($"Confirmed connection to device at {TargetIpAddress}.");
            InfoBar.Detail = null;
        }
        catch (Exception ex)
        {
            // Any read failure ends up here, after GetNetworkSettings has already cleared the
            // displayed values and hidden the configuration.
            UpdateError($"Unable to confirm connection to device at {TargetIpAddress}.", ex.Message);
        }
    }

    public INetworkConfigDialogService NetworkDialogService { get; set; }

    [RelayCommand]
    private async Task Edit()
    {
        // The dialog service is injected through this property after construction; without it,
        // editing cannot proceed.
        if (NetworkDialogService is null)
        {
            UpdateError("Unable to open dialog to edit network configuration.");
            return;
        }

        // Avoid outdated banner status/details
        InfoBar.Hide();

        var result = await NetworkDialogService.PromptForNewNetworkConfiguration(IpAddress, SubnetMask, Gateway, LrNetworkSettings.LinkSpeed);
        // A null result means the dialog produced no new configuration, so nothing is sent.
        if (result is null)
        {
            InfoBar.SetInfo("No changes were made to the current configuration.");
            return;
        }

        IsEditing = true;
        try
        {
            await SetNetworkSettings(result.Value);
        }
        finally
        {
            // Reset in finally so the Connect button and reconnect handling recover even if
            // applying the settings throws.
            IsEditing = false;
        }
    }
}
