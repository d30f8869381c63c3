/*
 * A WinUI page that shows an angle-calibration view model and lets that model select a row in the
 * GridTb grid. Navigation passes the view model as its parameter, which sets View; the change
 * callback then registers the page as that model's RowSelectorUi so the model can call
 * SelectTargetRow.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;
using WinRT;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages
{
    internal sealed partial class AngleCalInnerViewMeasurementPage : Page, Controls.ISelectTargetRowUi
    {
        private static readonly ILog _log = LogManager.GetLogger();

        public AngleCalInnerViewMeasurementPage()
        {
            InitializeComponent();
        }
        
        public static readonly Microsoft.UI.Xaml.DependencyProperty ViewProperty =
            Microsoft.UI.Xaml.DependencyProperty.Register(
                nameof(View),
                typeof(AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm),
                typeof(AngleCalInnerViewMeasurementPage),
                new Microsoft.UI.Xaml.PropertyMetadata(null, OnViewChanged));

        /// <summary>
        /// The old model's RowSelectorUi is cleared first so a replaced model no longer reaches
        /// this page; casting d holds because the property is registered only on this page type.
        /// </summary>
        private static void OnViewChanged(Microsoft.UI.Xaml.DependencyObject d, Microsoft.UI.Xaml.DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is AngleCalViewVm oldView)
            {
                oldView.RowSelectorUi = null;
            }
            if (e.NewValue is AngleCalViewVm newView)
            {
                newView.RowSelectorUi = (AlbeNex.LR.ToolkitUI11.Calibration.Controls.ISelectTargetRowUi)d;
            }
        }

        public AngleCalViewVm View
        {
            get => (AngleCalViewVm)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // A null parameter leaves View null and only detaches the previous model; any other
            // type makes the cast throw.
            View = (AngleCalViewVm)e.Parameter;
            base.OnNavigatedTo(e);
        }
        /// <summary>
        /// Selection or scrolling failures are logged as warnings and swallowed, so the calling
        /// view model never sees them.
        /// </summary>
        public void SelectTargetRow(object item)
        {
            try
            {
                GridTb.SelectedItem = item;
                GridTb.ScrollIntoView(item);
            }
            catch (Exception ex)
            {
                _log.Warn($"Error selecting target in UI: {ex.Message}");
            }
        }
    }
}
