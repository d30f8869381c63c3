/*
 * Holds two observable automeasure option flags, whose change notifications come from the
 * toolkit's generated property code.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Models;
using Windows.UI.Core;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;

internal partial class AutoMeasureSettingsViewModel : ObservableObject
{
    [ObservableProperty]
    public partial bool RandomMoveBeforeEachMeasure { get; set; }

    /// <summary>
    /// Unlike the other flag, this one starts enabled.
    /// </summary>
    [ObservableProperty]
    public partial bool MeasureFromLastSuccess { get; set; } = true;

}
