using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.Common11; // For logging
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels; // For the ViewModels
using System;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages;

/// <summary>
/// Page showing the AngleCal measurement targets of a view.
/// </summary>
internal sealed partial class AngleCalFbpViewMeasurementPage : Page, Controls.ISelectTargetRowUi {

    public static readonly DependencyProperty ViewProperty =
        DependencyProperty.Register(nameof(View), typeof(AngleCalViewVm), typeof(AngleCalFbpViewMeasurementPage), new PropertyMetadata(null, OnViewChanged));

    /// <summary>
    /// Keeps exactly one view model linked to this page: the previous View loses its row selector
    /// before the new one gains it, so a replaced view model can no longer drive selection on this
    /// grid.
    /// </summary>
    private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        if (e.OldValue is AngleCalViewVm oldVm) {
            oldVm.RowSelectorUi = null; // Clear the old link
        }

        if (e.NewValue is AngleCalViewVm newVm) {
            newVm.RowSelectorUi = d as Controls.ISelectTargetRowUi; // Set the new link
        }
    }

    public AngleCalViewVm? View {
        get => (AngleCalViewVm?)GetValue(ViewProperty);
        set => SetValue(ViewProperty, value);
    }

    public AngleCalFbpViewMeasurementPage() {
        InitializeComponent();
    }

    protected override void OnNavigatedTo(NavigationEventArgs e) {
        // The navigation parameter must be an AngleCalViewVm or null; any other type throws an
        // InvalidCastException here.
        View = (AngleCalViewVm?)e.Parameter;
        base.OnNavigatedTo(e);
    }

    /// <summary>
    /// Selects the given target in the DataGrid and scrolls its row into view.
    /// </summary>
    public void SelectTargetRow(object item) {
        // Selection is best-effort, so failures are logged as warnings and never reach the view
        // model caller.
        try {
            GridTb.SelectedItem = item;
            // Selecting alone does not bring an off-screen row into view, hence the scroll after
            // it.
            GridTb.ScrollIntoView(item);
        } catch (Exception ex) {
            LogManager.GetLogger().Warn($"Error selecting target in UI: {ex.Message}");
        }
    }
}
