/*
 * Maps each view model type to the page type shown for it, so that navigation can be requested by
 * view model. The constructor registers the app's fixed pairs. Both Configure overloads keep the
 * map one-to-one, so a view model maps to one page and a page to one view model. GetPageType and
 * Configure lock the dictionary, so pairs can be added and looked up from different threads.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Pages;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.UI11.Video.Pages;
using AlbeNex.LR.UI11.Video.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.UI11.Services;

public class PageService : IPageService
{
    private readonly Dictionary<Type, Type> _pages = new();

    public PageService()
    {
        // Each pair must be unique in both directions, so a repeated view model or page here makes
        // the constructor throw.
        Configure<LrSettingsPageViewModel, LrSettingsPage>();
        Configure<LrUserLevelPageViewModel, LrUserLevelPage>();
        Configure<FrequencySpectrumPageViewModel, FrequencySpectrumPage>();
        Configure<FlipTestPageViewModel, FlipTestPage>();
        Configure<SelfTestPageViewModel, SelfTestPage>();
        Configure<EnvironmentPageViewModel, EnvironmentPage>();
        Configure<BeamPositionPageViewModel, BeamPositionPage>();
        Configure<AboutPageViewModel, AboutPage>();
        Configure<ConnectPageViewModel, ConnectPage>();
        Configure<ControlTestPageViewModel, ControlTestPage>();
        Configure<DriveFilePageViewModel, DriveFilePage>();
        Configure<McmPageViewModel, McmPage>();
        Configure<VideoPageViewModel, VideoPage>();
    }

    /// <summary>
    /// Lookup uses the exact view model type, so a base or derived type of a registered view model
    /// is not found.
    /// </summary>
    public Type GetPageType(Type key)
    {
        Type? pageType;
        lock (_pages)
        {
            if (!_pages.TryGetValue(key, out pageType))
            {
                throw ExceptionHelper.Log(
                    new ArgumentException($"Page not found: {key}. Did you forget to call PageService.Configure?")
                );
            }
        }

        return pageType;
    }

    /// <summary>
    /// The constraints require an ObservableObject view model and a Page, and they are checked at
    /// compile time.
    /// </summary>
    public void Configure<TVM, TV>()
        where TVM : ObservableObject
        where TV : Page
    {
        lock (_pages)
        {
            if (_pages.ContainsKey(typeof(TVM)))
            {
                throw new ArgumentException($"The key {typeof(TVM).FullName} is already configured in PageService");
            }

            var type = typeof(TV);
            // This reverse check scans every pair. For example, registering AboutPage again under
            // another view model reports AboutPageViewModel as its existing key.
            if (_pages.Any(p => p.Value == type))
            {
                throw new ArgumentException($"This type is already configured with key {_pages.First(p => p.Value == type).Key}");
            }

            _pages.Add(typeof(TVM), type);
        }
    }

    /// <summary>
    /// For types known only at run time. It makes the same duplicate checks but does not enforce
    /// the ObservableObject and Page constraints.
    /// </summary>
    public void Configure(Type vm, Type v)
    {
        lock (_pages)
        {
            if (_pages.ContainsKey(vm))
            {
                throw new ArgumentException($"The key {vm.FullName} is already configured in PageService");
            }

            if (_pages.Any(p => p.Value == v))
            {
                throw new ArgumentException($"This type is already configured with key {_pages.First(p => p.Value == v).Key}");
            }

            _pages.Add(vm, v);
        }
    }
}
