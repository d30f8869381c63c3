/*
 * Lets callers ask the UI to select the row for an item.
 */
namespace AlbeNex.LR.ToolkitUI11.B89.Controls;

internal interface ISelectTargetRowUi
{
  void SelectTargetRow(object item);
}
