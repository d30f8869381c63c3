using System.Collections.Generic;
using System.Threading.Tasks;
using AlbeNex.LR.ToolkitUI11.Firmware;

namespace AlbeNex.LR.ToolkitUI11.Controls;

/// <summary>
/// A service that can show a message dialog to prompt what firmware components were selected
/// to install.
/// </summary>
internal interface IFirmwareInstallSelectDialogService
{
  /// <summary>
  /// Completes with the names of the components the user picked from the given items.
  /// </summary>
  Task<List<string>> PromptForComponentSelection(IEnumerable<FirmwareComponentSelectionItem> items);
}
