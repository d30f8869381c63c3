/*
 * Switches the angle-calibration host between its collection page and its calculation page. The
 * navigation service changes the visible page, and the two child view models are fetched from
 * Host.Services so that their OnNavigatedFrom and OnNavigatedTo hooks can be called directly.
 * Arriving on this page always opens collection. The host's DispatcherQueue is copied to both
 * children whenever it changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.ToolkitUI11.Calibration.Pages;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Models;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;

/// <summary>
/// view model for the angle calibration page.
/// </summary>
internal class AngleCalPageViewModel : ControllerViewModel, INavigationAware
{
    public IAngleCalNavigationService? AngleCalNavService { get; set; }

    public void OnNavigatedTo(object parameter)
    {
        // Passing false skips calling OnNavigatedFrom on the calculation view model when this page
        // is entered.
        NavigateToCollect(false);
    }

    public void OnNavigatedFrom()
    {
    }

    public void NavigateToCollect(bool fireFrom = true)
    {
        AngleCalNavService?.NavigateToCollect();

        // The default of true assumes the calculation page is the one being left.
        if (fireFrom)
        {
            var sourceVm = Host.Services.GetService<AngleCalCalcPageViewModel>();
            sourceVm?.OnNavigatedFrom();
        }
        var targetVm = Host.Services.GetService<AngleCalCollectionPageViewModel>();
        targetVm?.OnNavigatedTo(null);
    }

    public void NavigateToCalc(AngleCalDataVm angleCalData)
    {
        AngleCalNavService?.NavigateToCalc();

        var sourceVm = Host.Services.GetService<AngleCalCollectionPageViewModel>();
        sourceVm?.OnNavigatedFrom();

        var targetVm = Host.Services.GetService<AngleCalCalcPageViewModel>();
        // The collected data reaches the calculation view model only through this call.
        targetVm?.OnNavigatedTo(angleCalData);
    }

    /// <summary>
    /// Called by the ViewModel when DispatcherQueue is set.
    /// Propagates DispatcherQueue to child PageViewModels.
    /// </summary>
    protected override void OnDispatcherQueueChanged()
    {
        // GetRequiredService throws if a child is not registered, whereas the navigation methods
        // tolerate a null GetService result.
        Host.Services.GetRequiredService<AngleCalCollectionPageViewModel>().DispatcherQueue = DispatcherQueue;
        Host.Services.GetRequiredService<AngleCalCalcPageViewModel>().DispatcherQueue = DispatcherQueue;
    }
}
