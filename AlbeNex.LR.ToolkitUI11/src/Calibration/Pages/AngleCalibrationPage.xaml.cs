/*
 * Hosts a two-step angle calibration flow in an inner frame, switching between a collection page
 * and a calculation page. The constructor resolves the view model from the service container,
 * gives it this page as its navigation service and the UI dispatcher queue, then shows the
 * collection page. A flag tracks the shown page so requests for the current page do nothing.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Animation;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using WinRT;

namespace AlbeNex.LR.ToolkitUI11.Calibration.Pages;

public sealed partial class AngleCalibrationPage : Page, IAngleCalNavigationService
{
    internal AngleCalPageViewModel ViewModel { get; }

    /// <summary>
    /// Starts true because the constructor opens the collection page.
    /// </summary>
    bool _isOnCollectPage = true;

    public AngleCalibrationPage()
    {
        // Logs and throws when the container returns no view model.
        ViewModel = Host.Services.GetService<AngleCalPageViewModel>()
            ?? throw ExceptionHelper.Log(new Exception("Improper initialization."));
        ViewModel.AngleCalNavService = this;
        ViewModel.DispatcherQueue = DispatcherQueue;
        // Must precede navigation, since NavigationFrame is created from the markup here.
        InitializeComponent();
        NavigationFrame.Navigate(typeof(AngleCalibrationCollectionPage), null);
    }

    public void NavigateToCalc()
    {
        if (!_isOnCollectPage) return;

        NavigationFrame.Navigate(
            typeof(AngleCalibrationCalculationPage),
            null,
            new SlideNavigationTransitionInfo { Effect = SlideNavigationTransitionEffect.FromRight });

        _isOnCollectPage = false;
    }

    public void NavigateToCollect()
    {
        if (_isOnCollectPage) return;

        NavigationFrame.Navigate(
            typeof(AngleCalibrationCollectionPage),
            null,
            new SlideNavigationTransitionInfo { Effect = SlideNavigationTransitionEffect.FromLeft });

        _isOnCollectPage = true;
    }
}
