/*
 * Resolves the page's view model from the shared service container, gives it the page's dispatcher
 * queue, then loads the XAML and exposes the model through ViewModel.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.UI11.ViewModels;

using System;
using Microsoft.Extensions.DependencyInjection;

using AlbeNex.LR.Common11;


namespace AlbeNex.LR.UI11.Pages;

/// <summary>
/// LR settings page
/// </summary>
internal sealed partial class LrSettingsPage : Page
{
    /// <summary>
    /// Constructor
    /// </summary>
    public LrSettingsPage()
    {
        // A missing service registration throws a logged exception here, so ViewModel is never
        // null.
        ViewModel = Lib.CurrentServices.GetService<LrSettingsPageViewModel>() ?? throw ExceptionHelper.Log(new Exception("Improper initialization."));
        // This is set before InitializeComponent, so the model already has the queue when the XAML
        // loads.
        ViewModel.DispatcherQueue = DispatcherQueue;
        this.InitializeComponent();
    }

    /// <summary>
    /// Page model instance
    /// </summary>
    public LrSettingsPageViewModel ViewModel { get; }
}
