namespace AlbeNex.LR.ToolkitUI11.Calibration.Controls;

/// <summary>
/// Interface to expose selecting target rows in the UI.
/// </summary>
internal interface ISelectTargetRowUi
{
  /// <summary>
  /// Lets a view model ask the UI to select the row holding a given item.
  /// </summary>
  void SelectTargetRow(object item);
}
