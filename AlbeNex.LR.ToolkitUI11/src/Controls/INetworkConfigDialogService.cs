using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUI11.Controls;

/// <summary>
/// A service that can show a network configuration message dialog to prompt the user
/// for changes to the SCU network configuration information.
/// </summary>
public interface INetworkConfigDialogService
{
  /// <summary>
  /// Takes the current settings as defaults. Completes with null when no new configuration is
  /// returned, otherwise with the four values entered.
  /// </summary>
  Task<(string ipAddress, string subnetMask, string gateway, bool linkSpeed)?> PromptForNewNetworkConfiguration(string ipAddress, string subnetMask, string gateway, bool linkSpeed);
}
