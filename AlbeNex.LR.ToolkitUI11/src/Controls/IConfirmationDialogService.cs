namespace AlbeNex.LR.ToolkitUI11.Controls;

using System.Threading.Tasks;

/// <summary>
/// A service that asks the user to confirm an action.
/// </summary>
internal interface IConfirmationDialogService
{
  /// <summary>
  /// Completes with true when the user confirms the action.
  /// </summary>
  Task<bool> Confirm(string title, string message);
}
