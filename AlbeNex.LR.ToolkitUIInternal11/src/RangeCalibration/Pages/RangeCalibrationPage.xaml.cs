/*
 * The page's code-behind draws one of four range-calibration charts on a ScottPlot control and
 * lets the user start, open or report on range calibrations and verifications. The constructor
 * resolves the view model, hands it the page's dispatcher queue, ties messenger subscription to
 * Loaded and Unloaded, and then picks a chart type before the first draw. Unit-change messages,
 * new-plot-data messages and combo selection changes all lead to Refresh. Refresh chooses a render
 * call on the view model's status for the selected combo item and runs it through RefreshChart.
 * Button handlers open file dialogs and pass the chosen paths to the view model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.ViewModels;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;
using static AlbeNex.LR.UI11.Lib;

namespace AlbeNex.LR.ToolkitUIInternal11.RangeCalibration.Pages
{
    public sealed partial class RangeCalibrationPage : Page, IRecipient<UnitsChangedMessage>,
        IRecipient<RefreshRangeCalPlotMessage>
    {
        internal RangeCalibrationPageViewModel ViewModel { get; }

        public RangeCalibrationPage()
        {
            ViewModel = ToolkitToolProvider.TkContext.GetService<RangeCalibrationPageViewModel>();
            ViewModel.DispatcherQueue = DispatcherQueue;
            // Subscribing on Loaded and unsubscribing on Unloaded means both Receive methods run
            // only while the page is loaded. With no IMessenger service, the null-conditional call
            // skips registration.
            Loaded += (_, _) => UI11.Lib.Host.Services.GetService<IMessenger>()?.RegisterAll(this);
            Unloaded += (_, _) => UI11.Lib.Host.Services.GetService<IMessenger>()?.UnregisterAll(this);
            InitializeComponent();
            // Measurements is selected before UpdateAvailableChartTypes runs, and that item stays
            // enabled in both modes, so the first Refresh draws the measurement chart.
            ChartTypeCombo.SelectedItem = ChartTypeMeasurements;
            UpdateAvailableChartTypes();
            Refresh();
        }

        private RangeCalibrationStatus Status => ViewModel.Status;

        private ScottPlot.Plot Plot => Chart.Plot;

        public void Receive(UnitsChangedMessage message)
        {
            Refresh();
        }

        public void Receive(RefreshRangeCalPlotMessage message)
        {
            // For a new data set, the enabled chart types are recomputed and the selection is
            // reset: measurements in calibration mode, residuals otherwise.
            if (message.Reason == RefreshRangeCalPlotMessage.RefreshReason.NewDatSet)
            {
                UpdateAvailableChartTypes();
                ChartTypeCombo.SelectedItem = ViewModel.Status.IsCalibration ? ChartTypeMeasurements : ChartTypeResiduals;
            }
            // We only want to redraw the chart if the plotted data has changed.
            var numMeasurements = ViewModel.Status.NumMeasurements;
            // A redraw happens when the measurement count has changed or is zero. For example,
            // counts 5 then 5 skip the redraw, 5 then 6 redraw, and 0 then 0 redraw each time.
            if (numMeasurements == 0 || _numMeasurements != numMeasurements)
            {
                Refresh();
            }
            _numMeasurements = numMeasurements;
        }

        /// <summary>
        /// Holds the count seen by the previous Receive call. It starts at 0.
        /// </summary>
        private int _numMeasurements;

        /// <summary>
        /// If the selection matches none of the four items, for example when it is null, nothing is
        /// cleared or drawn.
        /// </summary>
        private void Refresh()
        {
            if (ChartTypeCombo.SelectedItem == ChartTypeMeasurements)
            {
                RefreshChart(() => Status.RenderMeasurementChart(Plot));
            }
            else if (ChartTypeCombo.SelectedItem == ChartTypeResiduals)
            {
                RefreshChart(() => Status.RenderResidualChart(Plot, false));
            }
            else if (ChartTypeCombo.SelectedItem == ChartTypeDeTrendedResiduals)
            {
                RefreshChart(() => Status.RenderResidualChart(Plot, true));
            }
            else if (ChartTypeCombo.SelectedItem == ChartTypeMpe)
            {
                RefreshChart(() => Status.RenderMpeChart(Plot));
            }
        }

        /// <summary>
        /// The plot is cleared and re-themed before the render action runs, and the control is
        /// refreshed last. Any exception from these steps is passed to Dismiss, and the chart stays
        /// as far as it got.
        /// </summary>
        private void RefreshChart(Action refreshFunc)
        {
            try
            {
                Plot.Clear();
                Plot.AdjustColorsForTheme();
                refreshFunc();
                Chart.Refresh();
            }
            catch (Exception ex)
            {
                ex.Dismiss("Dismissing Exception");
            }
        }

        private void UpdateAvailableChartTypes()
        {
            // Calibration mode disables residuals and MPE, moving the selection off them first.
            // De-trended residuals and measurements stay enabled in both modes.
            if (ViewModel.IsCalibration)
            {
                if (ChartTypeCombo.SelectedItem == ChartTypeResiduals || ChartTypeCombo.SelectedItem == ChartTypeMpe)
                { ChartTypeCombo.SelectedItem = ChartTypeMeasurements; }

                ChartTypeMeasurements.IsEnabled = true;
                ChartTypeResiduals.IsEnabled = false;
                ChartTypeDeTrendedResiduals.IsEnabled = true;
                ChartTypeMpe.IsEnabled = false;
            }
            else
            {
                ChartTypeMeasurements.IsEnabled = true;
                ChartTypeResiduals.IsEnabled = true;
                ChartTypeDeTrendedResiduals.IsEnabled = true;
                ChartTypeMpe.IsEnabled = true;
            }
        }

        private void ChartTypeCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Refresh();
        }

        private async void NewRangeCalButton_Clicked(object sender, RoutedEventArgs e)
        {
            string operatorName = OperatorNameTextBox.Text;
            // Only an exactly empty name is rejected: the popup opens and the flyout stays open. A
            // whitespace-only name passes.
            if (operatorName == string.Empty)
            {
                ValidationFailedPopup.IsOpen = true;
                return;
            }
            NewRangeCalButton.Flyout.Hide();
            await ViewModel.CreateNewRangeCal();
            // The operator name is set only after CreateNewRangeCal has completed.
            ViewModel.OperatorName = operatorName;
        }

        private async void RailPositionsButton_Click(object sender, RoutedEventArgs e)
        {
            var filePath = await UI11.Lib.Host.Services.GetRequiredService<IUiService>().OpenFile(new OpenFileDialogOptions
            {
                Folder = PathHelper.UserRootFolder(null),
                Filters = new() { "Rail Position Files (*.csv)|*.csv" }
            });
            // An empty path or a file that does not exist ends the handler and leaves the view
            // model unchanged.
            if ((filePath == string.Empty) || !File.Exists(filePath))
            { return; }
            ViewModel.NewCustomRailPositionsFile = filePath;
            // After the path is stored, the new-calibration flyout is shown again at its button.
            NewRangeCalButton.Flyout.ShowAt(NewRangeCalButton);
        }

        private void RailPositionsRadioButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateCustomRailFileEnabled();
        }

        /// <summary>
        /// Opening the flyout brings the custom-file controls in line with the radio button's
        /// current state.
        /// </summary>
        private void FlyoutBase_OnOpened(object sender, object e)
        {
            UpdateCustomRailFileEnabled();
        }

        private void UpdateCustomRailFileEnabled()
        {
            // IsChecked is nullable, and null counts as unchecked, which disables both controls.
            CustomRailFileTextBox.IsEnabled = CustomRailPositionsRadioButton.IsChecked ?? false;
            CustomRailFileSelectButton.IsEnabled = CustomRailPositionsRadioButton.IsChecked ?? false;
        }

        private async void OpenPreviousRangeCalButton_Click(object sender, RoutedEventArgs e)
        {
            // Both calibration and verification files are accepted, browsed from the measurements
            // folder for the view model's LrName.
            var filters = new List<string>
            {
                "Range Cal/Ver Files (*.rgcal,*.rgver)|*.rgcal;*.rgver"
            };
            var filePath = await UI11.Lib.Host.Services.GetRequiredService<IUiService>().OpenFile(new OpenFileDialogOptions
            {
                Folder = PathHelper.UserMeasurementsFolder(ViewModel.LrName),
                Filters = filters
            });
            if ((filePath == string.Empty) || !File.Exists(filePath))
            { return; }
            ViewModel.OpenExistingRangeCal(filePath);
        }

        private async void GenerateReportButton_Click(object sender, RoutedEventArgs e)
        {
            // A calibration report needs no other file. For a verification, the popup lets the
            // user pick a .rgcal file or go on without one.
            if (ViewModel.IsCalibration)
            {
                await ViewModel.GenerateReport(null);
            }
            else
            {
                ChooseRangeVerPopup.IsOpen = true;
            }
        }

        private async void SelectRangeCalForReportButton_Click(object sender, RoutedEventArgs e)
        {
            var filters = new List<string>
            {
                "RangeCal Files (*.rgcal)|*.rgcal"
            };
            // Browsing starts in the user root folder for the controller's host name.
            var filePath = await UI11.Lib.Host.Services.GetRequiredService<IUiService>().OpenFile(new OpenFileDialogOptions
            {
                Folder = PathHelper.UserRootFolder(ViewModel.Controller.HostName),
                Filters = filters
            });
            if ((filePath == string.Empty) || !File.Exists(filePath))
            { return; }
            await ViewModel.GenerateReport(filePath);
        }

        private async void NoRangeCalForReportButton_Click(object sender, RoutedEventArgs e)
        {
            // This report runs without a calibration file, just as the calibration branch of
            // GenerateReportButton_Click does.
            await ViewModel.GenerateReport(null);
        }

        private void CloseValidationFailedPopup_Clicked(object sender, RoutedEventArgs e)
        {
            ValidationFailedPopup.IsOpen = false;
        }
    }
}
