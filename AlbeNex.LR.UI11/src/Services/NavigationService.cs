/*
 * Drives page navigation in a WinUI Frame and tells view models when they are navigated to and
 * from. NavigateTo maps a view model type to its page through IPageService and stores in the
 * frame's Tag whether the back stack should be cleared. After a successful navigation it calls
 * OnNavigatedFrom on the outgoing view model. The frame's Navigated handler then clears the stack
 * if asked, calls OnNavigatedTo on the incoming view model and raises Navigated.
 */
using CommunityToolkit.WinUI.Animations;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.Toolkit11.Helpers;
using System;

namespace AlbeNex.LR.UI11.Services;

public class NavigationService : INavigationService
{
    private readonly IPageService _pageService;
    private Frame? _frame;

    public NavigationService(IPageService pageService) => _pageService = pageService;

    public event NavigatedEventHandler Navigated;

    public Frame Frame
    {
        get
        {
            if (_frame == null)
            {
                // On first access the main window's content is taken as the frame, and the handler
                // is attached only if that content is a Frame.
                _frame = Lib.AppMainWindow.Content as Frame;
                RegisterFrameEvents();
            }

            return _frame ?? throw new Exception("Frame cannot be null here");
        }

        // Replacing the frame moves the Navigated handler from the old frame to the new one, so
        // only one frame reports to this service.
        set
        {
            UnregisterFrameEvents();
            _frame = value;
            RegisterFrameEvents();
        }
    }

    /// <summary>
    /// Reading Frame here can trigger the lazy lookup above.
    /// </summary>
    public bool CanGoBack => Frame.CanGoBack;
    

    private void RegisterFrameEvents()
    {
        if (_frame != null)
        {
            _frame.Navigated += OnNavigated;
        }
    }

    private void UnregisterFrameEvents()
    {
        if (_frame != null)
        {
            _frame.Navigated -= OnNavigated;
        }
    }

    public bool GoBack()
    {
        if (CanGoBack && _frame != null)
        {
            // The view model is captured before navigating, because afterwards the frame shows the
            // previous page.
            var vmBeforeNavigation = _frame.GetPageViewModel();
            _frame.GoBack();

            if (vmBeforeNavigation is INavigationAware navigationAware)
            {
                navigationAware.OnNavigatedFrom();
            }

            return true;
        }

        return false;

    }

    public bool NavigateTo(Type pageKey, object? parameter = null, bool clearNavigation = false)
    {
        var pageType = _pageService.GetPageType(pageKey);

        // Uses the field, not the property. Navigating to the page already shown, or before any
        // frame is set, returns false and changes nothing.
        if (_frame?.Content?.GetType() != pageType
            && _frame != null)
        {
            // OnNavigated reads this flag to decide whether to clear the back stack once the new
            // page is in place.
            _frame.Tag = clearNavigation;
            var vmBeforeNavigation = _frame.GetPageViewModel();
            var navigated = _frame.Navigate(pageType, parameter);

            // The outgoing view model is notified only when the frame accepted the navigation.
            if (navigated)
            {
                if (vmBeforeNavigation is INavigationAware navigationAware)
                {
                    navigationAware.OnNavigatedFrom();
                }
            }

            return navigated;
        }

        return false;
    }

    private void OnNavigated(object sender, NavigationEventArgs e)
    {
        if (sender is Frame frame)
        {
            // When the flag set by NavigateTo is true, the back stack is emptied, so GoBack cannot
            // return to earlier pages.
            var clearNavigation = (bool)frame.Tag;
            if (clearNavigation)
            {
                frame.BackStack.Clear();
            }

            if (frame.GetPageViewModel() is INavigationAware navigationAware)
            {
                navigationAware.OnNavigatedTo(e.Parameter);
            }

            // Subscribers hear of the navigation after the view model has received its parameter.
            Navigated?.Invoke(sender, e);
        }
    }

    /// <summary>
    /// A null item is ignored. Otherwise the Frame property is used, which may perform the lazy
    /// lookup.
    /// </summary>
    public void SetListDataItemForNextConnectedAnimation(object? item)
    {
        if (item != null)
        {
            Frame.SetListDataItemForNextConnectedAnimation(item);
        }
    }

}
