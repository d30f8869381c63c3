/*
 * Shows an angle-calibration measurement view whose view model arrives as the navigation parameter
 * and is stored in the View dependency property. Each time View changes, the page detaches itself
 * from the old view model and registers itself as the new one's row-selector UI. The view model
 * can then call SelectTargetRow to select and scroll to a row in GridTb.
 */
namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages
{
    using Microsoft.UI.Xaml;
    using Microsoft.UI.Xaml.Controls;
    using Microsoft.UI.Xaml.Navigation;
    using AlbeNex.LR.Common11;
    using AlbeNex.LR.ToolkitUI11.Calibration;
    using AlbeNex.LR.ToolkitUI11.Calibration.Controls;
    using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;
    using System;

    internal sealed partial class AngleCalOuterViewMeasurementPage : Microsoft.UI.Xaml.Controls.Page, ISelectTargetRowUi
    {
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register(
                nameof(View),
                typeof(AngleCalViewVm),
                typeof(AngleCalOuterViewMeasurementPage),
                new PropertyMetadata(null, OnViewChanged));

        /// <summary>
        /// Clearing the old model's RowSelectorUi stops a model that is no longer displayed from
        /// driving this grid; the cast of d holds because the property is registered only on this
        /// page type.
        /// </summary>
        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is AngleCalViewVm oldVm)
            {
                oldVm.RowSelectorUi = null;
            }

            if (e.NewValue is AngleCalViewVm newVm)
            {
                newVm.RowSelectorUi = (ISelectTargetRowUi)d;
            }
        }

        public AngleCalViewVm View
        {
            get => (AngleCalViewVm)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public AngleCalOuterViewMeasurementPage()
        {
            this.InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // A null parameter sets View to null, which detaches the previous model; a parameter
            // of another type throws InvalidCastException.
            this.View = (AngleCalViewVm)e.Parameter;
            base.OnNavigatedTo(e);
        }

        public void SelectTargetRow(object item)
        {
            try
            {
                this.GridTb.SelectedItem = item;
                this.GridTb.ScrollIntoView(item);
            }
            catch (Exception ex)
            {
                // Failures are logged as a warning and swallowed, so a bad item never propagates
                // back to the calling view model.
                LogManager.GetLogger().Warn($"Error selecting target in UI: {ex.Message}");
            }
        }
    }
}
