/*
 * Handles UI events for a targets grid: it keeps the selected row visible, moves focus from a name
 * box to the grid on Enter, and opens a context flyout from a button.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;
using Windows.System;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Controls;

public sealed partial class AutoMeasurePlanTargetsControl : UserControl
{
    /// <summary>
    /// Null when DataContext is missing or is another type.
    /// </summary>
    internal AutoMeasurePageViewModel ViewModel => this.DataContext as AutoMeasurePageViewModel;

    public AutoMeasurePlanTargetsControl()
    {
        this.InitializeComponent();
    }

    private void TargetGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (TargetGrid.SelectedItem != null)
        {
            TargetGrid.ScrollIntoView(TargetGrid.SelectedItem);
        }
    }

    private void TargetName_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter && sender is TextBox tb)
        {
            // Shift focus to table
            TargetGrid.Focus(FocusState.Programmatic);
            // Marking the event handled stops the Enter key from routing further up the tree.
            e.Handled = true;
        }
    }

    private void OptionsButton_Click(object sender, RoutedEventArgs e)
    {
        if (sender is not Button button) return;
        if (button.Parent is not FrameworkElement host) return;
        // The button's parent's parent must be a Grid; with any other layout the click does
        // nothing.
        if (host.Parent is not Grid grid) return;

        grid.ContextFlyout?.ShowAt(button);
    }
}
