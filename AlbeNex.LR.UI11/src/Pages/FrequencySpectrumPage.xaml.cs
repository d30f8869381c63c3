/*
 * Code-behind for a WinUI page that gets its view model from the shared service provider, gives it
 * the page's dispatcher queue, and then loads the XAML.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.UI11.Pages {
    
    
    /// <summary>
    /// FrequencySpectrumPage
    /// </summary>
    internal sealed partial class FrequencySpectrumPage : Page
    {
        public global::AlbeNex.LR.UI11.ViewModels.FrequencySpectrumPageViewModel ViewModel { get; }
        public FrequencySpectrumPage()
        {
            // If the view model is not registered, GetService returns null, so an exception passed
            // through ExceptionHelper.Log is thrown and the page is never built with a null
            // ViewModel.
            ViewModel = Lib.CurrentServices.GetService<global::AlbeNex.LR.UI11.ViewModels.FrequencySpectrumPageViewModel>() ?? throw global::AlbeNex.LR.Common11.ExceptionHelper.Log(new Exception("Improper initialization."));
            ViewModel.DispatcherQueue = this.DispatcherQueue;
            this.InitializeComponent();
        }
    }
}
