/*
 * Displays a measurement view model passed in by navigation and lets that model drive row
 * selection in the page's grid. Navigation stores the model in the View dependency property. Its
 * change callback detaches the page from the previous model's RowSelectorUi and attaches it to the
 * new one. The model can then call SelectTargetRow.
 */
using System;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.ToolkitUI11.B89.ViewModels;
using AlbeNex.LR.ToolkitUI11.B89.Controls;
using CommunityToolkit.WinUI.UI.Controls;
using AlbeNex.LR.Common11;
using Microsoft.UI.Xaml;

namespace AlbeNex.LR.ToolkitUI11.B89.Pages
{
    internal sealed partial class B89ViewMeasurementPage : Page, ISelectTargetRowUi
    {
        public static readonly Microsoft.UI.Xaml.DependencyProperty ViewProperty =
            Microsoft.UI.Xaml.DependencyProperty.Register(
                "View",
                typeof(B89ViewVm),
                typeof(B89ViewMeasurementPage),
                new Microsoft.UI.Xaml.PropertyMetadata(null, OnViewChanged));

        /// <summary>
        /// Runs on every change of View, including a change to null. Clearing the old model first
        /// means a model no longer shown keeps no reference back to this page.
        /// </summary>
        private static void OnViewChanged(Microsoft.UI.Xaml.DependencyObject d, Microsoft.UI.Xaml.DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is B89ViewVm oldVm)
            {
                oldVm.RowSelectorUi = null;
            }

            if (e.NewValue is B89ViewVm newVm)
            {
                newVm.RowSelectorUi = (ISelectTargetRowUi)d;
            }
        }

        public B89ViewVm View
        {
            get => (B89ViewVm)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public B89ViewMeasurementPage()
        {
            this.InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The parameter must be a B89ViewVm or null; any other type makes this cast throw.
            View = (B89ViewVm)e.Parameter;
            base.OnNavigatedTo(e);
        }

        public void SelectTargetRow(object item)
        {
            // Any exception from selecting or scrolling is logged as a warning with its message
            // only, so it never reaches the calling view model.
            try
            {
                GridTb.SelectedItem = item;
                GridTb.ScrollIntoView(item);
            }
            catch (Exception ex)
            {
                LogManager.GetLogger().Warn("Error selecting target in UI: " + ex.Message);
            }
        }
    }
}
