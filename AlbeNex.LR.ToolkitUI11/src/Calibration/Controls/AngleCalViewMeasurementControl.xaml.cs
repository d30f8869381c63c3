/*
 * Shows the measurement page that matches the type of the bound angle-calibration view. Setting
 * the View dependency property fires OnViewChanged, which navigates the inner frame and passes the
 * view model as the navigation parameter.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.Calibration.Models;
using AlbeNex.LR.ToolkitUI11.Calibration.Pages;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Controls;

internal sealed partial class AngleCalViewMeasurementControl : UserControl
{
    public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
        nameof(View),
        typeof(AngleCalViewVm),
        typeof(AngleCalViewMeasurementControl),
        new PropertyMetadata(null, OnViewChanged));

    /// <summary>
    /// Dependency property callbacks are static, so this casts the sender and forwards the new
    /// value to the instance.
    /// </summary>
    private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (AngleCalViewMeasurementControl)d;
        control.HandleViewChanged(e.NewValue as AngleCalViewVm);
    }

    public AngleCalViewVm View
    {
        get => (AngleCalViewVm)GetValue(ViewProperty);
        set => SetValue(ViewProperty, value);
    }

    public AngleCalViewMeasurementControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A null view returns early and leaves the current page in place. An unrecognised type only
    /// logs a warning and does not navigate.
    /// </summary>
    private void HandleViewChanged(AngleCalViewVm? newView)
    {
        if (newView == null)
        {
            return;
        }

        switch (newView.ViewType)
        {
            case AngleCalView.AngleCalViewType.Inner:
                ViewMeasurementFrame.Navigate(typeof(AngleCalInnerViewMeasurementPage), newView);
                break;
            case AngleCalView.AngleCalViewType.Outer:
                ViewMeasurementFrame.Navigate(typeof(AngleCalOuterViewMeasurementPage), newView);
                break;
            case AngleCalView.AngleCalViewType.FlyingBallPipe:
                ViewMeasurementFrame.Navigate(typeof(AngleCalFbpViewMeasurementPage), newView);
                break;
            default:
                LogManager.GetLogger().Warn($"Unknown view type: {newView.ViewType}");
                break;
        }
    }
}
